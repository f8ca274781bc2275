/*
 * Keeps this object on the same layer as its monster and lets the monster's collider pass through
 * floating land and fly-through blockers. Every second the coroutine takes the MonDirector from
 * the linked MonAnimation and copies its layer. When a trigger enters such a collider, collisions
 * between it and the monster's collider are switched off, and exit switches them back on.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MonIgnorCollider : MonoBehaviour {

    public MonDirector monDirector;
    public MonAnimation monAnimation;
    public List<Collider> IgnorCollider = new List<Collider>();

    // Use this for initialization
    void Start () {
        StartCoroutine(CheckMondir ());
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    // Hack tank moond - for make sure that this gameobject ignor collider from mon
    public IEnumerator CheckMondir()
    {
        while (true)
        {
            // The wait comes before the first sync, so monDirector keeps its editor value for the
            // first second; the loop has no exit.
            yield return new WaitForSeconds(1f);

            // Find & synchronize mon
            if (monAnimation.monDirector != monDirector) monDirector = monAnimation.monDirector;
            if (gameObject.layer != monDirector.gameObject.layer)
                gameObject.layer = monDirector.gameObject.layer;
        }
    }

    // Ignore for Bigmon float point
    void OnTriggerEnter(Collider c)
    {
        LandControl landControl = c.GetComponent<LandControl>();
        if (landControl != null && monDirector != null)
        {
            if (landControl.isFloat) Ignor(c, true);
        }
        
        Blocker blocker = c.GetComponent<Blocker>();
        if (blocker != null)
        {
            if (blocker.flyThrough) Ignor(c, true);
        }
    }

    void OnTriggerExit(Collider c)
    {
        LandControl landControl = c.GetComponent<LandControl>();
        if (landControl != null && monDirector != null)
        {
            if (landControl.isFloat) Ignor(c, false);
        }

        Blocker blocker = c.GetComponent<Blocker>();
        if (blocker != null)
        {
            if (blocker.flyThrough) Ignor(c, false);
        }
    }

    void Ignor(Collider c, bool ignor)
    {
        // Enter and exit call this with the same pair, so exit undoes enter. Remove drops only one
        // entry if a collider was added twice.
        Physics.IgnoreCollision(monDirector.thisCollider, c, ignor);
        if (ignor)
        {
            IgnorCollider.Add(c);
        }
        else
        {
            IgnorCollider.Remove(c);
        }
    
    }
}
