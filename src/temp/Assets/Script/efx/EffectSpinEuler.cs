/*
 * After an optional delay, multiplies the local rotation by spinDirection, read as Euler degrees,
 * on every physics step, so the turn happens about the object's own axes.
 */
using UnityEngine;

/// <summary>
/// Effect spin Euler.
/// </summary>
[AddComponentMenu("BlastBreaker/Effect/Spin Euler")]
public class EffectSpinEuler : MonoBehaviour {

	public Vector3 spinDirection = Vector3.forward;
	public float delayTime;
	private bool start;
	Transform thisTransform;
	// Use this for initialization
	void Start () {
		thisTransform = transform;
		if(delayTime>0)
			Invoke ( "StartSpin", delayTime);
		else
			start = true;
	}
	
	void FixedUpdate () {
		if(start)
			thisTransform.localRotation*= Quaternion.Euler(spinDirection);
	}
	
	void StartSpin(){
		start = true;
	}
}
