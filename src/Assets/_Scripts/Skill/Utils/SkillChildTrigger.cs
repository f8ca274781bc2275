/*
 * Forwards trigger enter and exit events from this child collider to the bullet at SkillBulletTran
 * via SendMessage, but only while that bullet's Rigidbody detects collisions. Each physics step,
 * it also copies that detectCollisions flag onto this Rigidbody.
 */
using UnityEngine;

[AddComponentMenu("BlastBreaker/Skill/Child Trigger")]
[RequireComponent(typeof(Rigidbody))]
public class SkillChildTrigger : MonoBehaviour 
{
	/// <summary>
	/// Must carry a Rigidbody, whose detectCollisions flag gates forwarding.
	/// </summary>
	public  Transform SkillBulletTran;
	private Rigidbody myRigid;

	private void Start () {
		myRigid = GetComponent<Rigidbody> ();
	}

	private void OnTriggerEnter(Collider enterCollider)
	{
		if(SkillBulletTran.GetComponent<Rigidbody>().detectCollisions) SkillBulletTran.SendMessage("recTriggerEnter", enterCollider,  SendMessageOptions.DontRequireReceiver);
	}

	private void OnTriggerExit(Collider exitCollider)
	{
		if(SkillBulletTran.GetComponent<Rigidbody>().detectCollisions) SkillBulletTran.SendMessage("recTriggerExit",  exitCollider, SendMessageOptions.DontRequireReceiver);
	}

	private void FixedUpdate()
	{
		if (myRigid.detectCollisions != SkillBulletTran.GetComponent<Rigidbody>().detectCollisions) myRigid.detectCollisions = SkillBulletTran.GetComponent<Rigidbody>().detectCollisions;
	}
}
