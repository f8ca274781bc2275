/*
 * Relays trigger events from this collider to a SkillObject, but only while that object's
 * Rigidbody detects collisions. It records the colliders that are currently inside, so that
 * disabling this component can send matching exit events. It can also copy that detectCollisions
 * flag onto its own Rigidbody.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
public class SkillObjTrig : MonoBehaviour 
{
    private Rigidbody myRigid;
    public SkillObject skillObj;
    public bool syncDetecColision = false;
    public List<Collider> currentCollider = new List<Collider>();

	// Use this for initialization
	void Start () {
        myRigid = GetComponent<Rigidbody>();
	}
	
    void OnTriggerEnter(Collider enterCollider)
    {
        if (skillObj != null && skillObj.GetComponent<Rigidbody>().detectCollisions)
        {
            skillObj.recTriggerEnter(enterCollider);
            // Entered colliders are recorded so that OnDisable can report exits the physics engine
            // will no longer send. A collider that leaves while detection is off stays in the
            // list.
            currentCollider.Add(enterCollider);
        }
    }

    void OnTriggerExit(Collider exitCollider)
    {
        if (skillObj != null && skillObj.GetComponent<Rigidbody>().detectCollisions)
        {
            skillObj.recTriggerExit(exitCollider);
            currentCollider.Remove(exitCollider);
        }
    }

    void OnDisable()
    {
        if (skillObj != null && skillObj.GetComponent<Rigidbody>().detectCollisions)
        {
            // Every collider still inside gets a synthetic exit before the list is replaced by an
            // empty one. This is so the skill object does not keep targets that were inside when
            // this component was disabled.
            currentCollider.ForEach(c =>
            {
                skillObj.recTriggerExit(c);
            });
        }
        currentCollider = new List<Collider>();
    }

    void FixedUpdate()
    {
        if (syncDetecColision && skillObj != null)
        {
            // Assigned only when the values differ, with the skill object's flag as the source.
            if (myRigid.detectCollisions != skillObj.GetComponent<Rigidbody>().detectCollisions)
                myRigid.detectCollisions = skillObj.GetComponent<Rigidbody>().detectCollisions;
        }
    }
}
