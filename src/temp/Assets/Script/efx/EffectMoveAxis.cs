/*
 * Moves the object along moveDirection in local space each physics step, either at once or after
 * delayTime seconds.
 */
using UnityEngine;

/// <summary>
/// Effect move axis.
/// </summary>
public class EffectMoveAxis : MonoBehaviour {

	public Vector3 moveDirection = Vector3.forward;
	public float moveSpeed = 1;
	public float delayTime;
	private bool start;
	public bool useDeltaTime;

	// Use this for initialization
	void Start () {
		if(delayTime>0)
			Invoke ( "StartMove", delayTime);
		else
			start = true;
	}
	
	void FixedUpdate () {
		// Without useDeltaTime, each fixed step moves a full moveSpeed; inside FixedUpdate,
		// Time.deltaTime returns the fixed step length.
		if(start)
			transform.localPosition = transform.localPosition + moveDirection* moveSpeed*(useDeltaTime?Time.deltaTime:1);
	}

	void StartMove(){
		start = true;
	}
}
