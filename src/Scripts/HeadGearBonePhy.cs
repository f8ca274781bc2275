/*
 * Pins a jointed bone to a stored local position after each frame's animation and records a
 * reference transform's position and rotation every physics step. Editor context-menu items fill
 * in the reference and the target position.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(ConfigurableJoint))]
public class HeadGearBonePhy : MonoBehaviour
{
	public float swingForcePower = 1;
	public static readonly float swingForceMaximum = 4;
	
	[ContextMenuItem("get Current Self Transform", "getTrans")]
	public Transform motionReferenceNode;

	private Vector3 motionReferenceNodeLastPos = Vector3.zero;
	private Quaternion motionReferenceNodeLastQua = Quaternion.identity;
	
	[ContextMenuItem("get Current Local Pos", "getLocalPos")]
	public Vector3 targetLocalPosition = Vector3.zero;

	public Transform WeightNode;

	private Rigidbody myRig;
	public Vector3 Torq;

	// Use this for initialization
	void Start () 
	{
		// motionReferenceNode must be assigned before Start, or these reads throw.
		motionReferenceNodeLastPos = motionReferenceNode.position;
		motionReferenceNodeLastQua = motionReferenceNode.rotation;
		myRig = GetComponent<Rigidbody>();
	}

	void LateUpdate()
	{
		transform.localPosition = targetLocalPosition;
	}
	
	void FixedUpdate () 
	{
		motionReferenceNodeLastPos = motionReferenceNode.position;
		motionReferenceNodeLastQua = motionReferenceNode.rotation;
	}

	public void getLocalPos()
	{
		targetLocalPosition = transform.localPosition;
	}

	public void getTrans()
	{
		motionReferenceNode = transform;
	}

	/// <summary>
	/// Folds each Euler angle of both rotations into 0..180 with PingPong and subtracts per axis.
	/// For example, x angles 270 and 30 fold to 90 and 30, giving V.x = 60.
	/// </summary>
	private Vector3 getTorq(Quaternion Q1, Quaternion Q2)
	{
		Vector3 V = Vector3.zero;
		V.x = Mathf.PingPong(Q1.eulerAngles.x,180) - Mathf.PingPong(Q2.eulerAngles.x,180);
		V.y = Mathf.PingPong(Q1.eulerAngles.y,180) - Mathf.PingPong(Q2.eulerAngles.y,180);
		V.z = Mathf.PingPong(Q1.eulerAngles.z,180) - Mathf.PingPong(Q2.eulerAngles.z,180);
		return V;
	}
}
