/*
 * Sets each scale axis from its own curve, evaluated at the seconds since the object was last
 * enabled, so the animation replays on every enable.
 */
using UnityEngine;

public class EffectScaleCurve : MonoBehaviour {

	public AnimationCurve scaleXCurve = new AnimationCurve();
	public AnimationCurve scaleYCurve = new AnimationCurve();
	public AnimationCurve scaleZCurve = new AnimationCurve();
	float startTime;


	void OnEnable(){
		startTime = Time.time;
	}

	void OnDisable () {
	
	}
	
	// Use this for initialization
	void Start () {
		startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		// Time.time is scaled time, so the curves freeze while timeScale is 0.
		float time = Time.time - startTime;
		transform.localScale = new Vector3(scaleXCurve.Evaluate(time),
		                                   scaleYCurve.Evaluate(time),
		                                   scaleZCurve.Evaluate(time));
	}
}
