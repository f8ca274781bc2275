/*
 * Adds to the local Euler angles on every physics step, by spinDirection times the curve value at
 * the elapsed seconds times spinPower.
 */
using UnityEngine;

public class EffectSpinAxisCurve : MonoBehaviour {

	public Vector3 spinDirection = Vector3.forward;
    public AnimationCurve spinCurve = new AnimationCurve();
    public float spinPower = 1; 
    
    float startTime;

    void Start() {
      startTime = Time.time;  
    }

    void FixedUpdate() {
        // t is in degrees per physics step, not per second: a curve value of 1 with spinPower 2
        // turns the object 2 degrees each fixed step.
        float t = (spinCurve.Evaluate(Time.time - startTime)) * spinPower;
        transform.localRotation = Quaternion.Euler(new Vector3( 
                                    transform.localEulerAngles.x + (spinDirection.x * t),
                                    transform.localEulerAngles.y + (spinDirection.y * t),
                                    transform.localEulerAngles.z + (spinDirection.z * t)
                                    ));
    }
}
