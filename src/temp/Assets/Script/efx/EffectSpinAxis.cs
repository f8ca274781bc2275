/*
 * After an optional delay, adds spinDirection times spinSpeed degrees to the local Euler angles on
 * every physics step.
 */
using UnityEngine;

/// <summary>
/// Effect spin axis.
/// </summary>
[AddComponentMenu("BlastBreaker/Effect/Spin Axis(old)")]
public class EffectSpinAxis : MonoBehaviour {
	
	public Vector3 spinDirection = Vector3.forward;
	public float spinSpeed = 1;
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
		// The step is per fixed step, not per second: direction (0,0,1) at speed 2 turns 2 degrees
		// each step, so the rate follows the fixed timestep.
		if(start)
			thisTransform.localRotation = Quaternion.Euler (
				new Vector3(thisTransform.localEulerAngles.x + (spinDirection.x * spinSpeed), thisTransform.localEulerAngles.y + (spinDirection.y * spinSpeed), thisTransform.localEulerAngles.z + (spinDirection.z * spinSpeed))
				);

	}
	
	void StartSpin(){
		start = true;
	}
}
