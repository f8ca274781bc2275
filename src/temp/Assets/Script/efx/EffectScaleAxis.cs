/*
 * Changes localScale by scaleSpeed each physics step, clamped per axis between scaleMin and
 * scaleMax, and starts again from scaleMin when enabled.
 */
using UnityEngine;

[AddComponentMenu("BlastBreaker/Effect/Scale Axis")]
public class EffectScaleAxis : MonoBehaviour {

	public Vector3 scaleSpeed = Vector3.zero;
	public Vector3 scaleMin = Vector3.one;
	public Vector3 scaleMax = new Vector3(3, 3, 3);

	// Use this for initialization
	void Start () {
		transform.localScale = scaleMin;
	}

	void OnEnable(){
		transform.localScale = scaleMin;
	}
	
	void FixedUpdate () {
		 // The speed is applied per fixed step, not per second: x speed 0.1 takes 20 steps to go
		 // from 1 to the cap of 3.
		 transform.localScale = new Vector3(Mathf.Clamp(transform.localScale.x + scaleSpeed.x, scaleMin.x, scaleMax.x),
		                                    Mathf.Clamp(transform.localScale.y + scaleSpeed.y, scaleMin.y, scaleMax.y),
		                                    Mathf.Clamp(transform.localScale.z + scaleSpeed.z, scaleMin.z, scaleMax.z));
	}
}
