/*
 * Moves a platform between two points set relative to its local position at Start. Each fixed step
 * picks a target by evaluating blendCurve at Time.time times blendSpeed and blending the two
 * points with VectorX.LerpV3. It then eases the local position toward that target with
 * Vector3.SmoothDamp, using a 0.5 second smoothing time.
 */
using UnityEngine;

public class PlatformAnimation : MonoBehaviour
{
	public Vector3 localOffsetPositionA = Vector3.zero;
	public Vector3 localOffsetPositionB = Vector3.zero;
	private Vector3[] localTargetPosition = new Vector3[]{Vector3.zero, Vector3.zero};
	public AnimationCurve blendCurve = new AnimationCurve();
	public float blendSpeed = 1f;

	private Vector3 newPosition = Vector3.zero;
	private Vector3 lastPosition = Vector3.zero;
	private float lastTime;
	public Vector3 lastVelocity = Vector3.zero;
	public Vector3 lastVelocity2 = Vector3.zero;

	void Start (){
		localTargetPosition = new Vector3[2];
		localTargetPosition[0] = transform.localPosition + localOffsetPositionA;
		localTargetPosition[1] = transform.localPosition + localOffsetPositionB;
		Move();
	}	

	void FixedUpdate (){
		Move();
	}

	void Move () {
		// Time.time is global game time, so platforms with the same curve and speed stay in phase
		// whenever they started. The curve's wrap mode decides what happens past its last key.
		newPosition = VectorX.LerpV3(localTargetPosition[0], localTargetPosition[1], blendCurve.Evaluate(Time.time * blendSpeed));

		//Update Platform Position
		transform.localPosition = Vector3.SmoothDamp(transform.localPosition, newPosition, ref lastVelocity2, 0.5f);
	
		lastVelocity = lastVelocity2;

		//Update Time
		lastPosition = newPosition;
		lastTime = Time.time;
	}
}
