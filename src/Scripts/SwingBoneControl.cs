/*
 * Swings a jointed rigidbody bone by turning the reference node's movement since the last physics
 * step into an impulse torque. LateUpdate pins the bone back to its stored local position.
 */
using UnityEngine;

[AddComponentMenu("BlastBreaker/Prop/Swing Bone Control")]

[RequireComponent(typeof(ConfigurableJoint))]
[RequireComponent(typeof(Rigidbody))]
public class SwingBoneControl : MonoBehaviour {

	public float swingForcePower = 1;
	public static readonly float swingForceMaximum = 4;

	public Transform motionReferenceNode;

	private Vector3 motionReferenceNodeLastPos = Vector3.zero;

	public Vector3 targetLocalPosition = Vector3.zero;

	private Rigidbody myRig;

	// Use this for initialization
	void Start () 
	{
		motionReferenceNodeLastPos = motionReferenceNode.position;
		myRig = GetComponent<Rigidbody>();
	}

	void LateUpdate()
	{
		transform.localPosition = targetLocalPosition;
	}
	
	void FixedUpdate () 
	{
		// With power 1, a move of 0.25 on x gives 0.25*1*4 = 1; a move of 2 gives 8, which
		// Mathf.Min caps at 4.
		var force = ((motionReferenceNode.position-motionReferenceNodeLastPos)) * swingForcePower * swingForceMaximum;
		myRig.AddTorque(Mathf.Min(force.x,swingForceMaximum),Mathf.Min(force.y,swingForceMaximum),Mathf.Min(force.z,swingForceMaximum),ForceMode.Impulse);
		// Stored after the impulse so the next step measures only new movement.
		motionReferenceNodeLastPos = motionReferenceNode.position;
	}

	[ContextMenu("Get Local Position")]
	public void getLocalPos()
	{
		targetLocalPosition = transform.localPosition;
	}

	[ContextMenu("Get this Transform")]
	public void getTrans()
	{
		motionReferenceNode = transform;
	}
}
