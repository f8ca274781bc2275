/*
 * Runs the end-of-skill steps set by its flags: stop the particle system, move to world space, or
 * return to its pool.
 */
using UnityEngine;

public class skillOnEndAction : MonoBehaviour {
	public bool chageParentToWorld = false;
	public bool stopParticle = false;
	public bool destorySelf = false;
	ParticleSystem tempParticle;
	// Use this for initialization
	void Start () {
		tempParticle = GetComponent<ParticleSystem> ();
	}
	void Update () {
	
	}
	public void EndUnitAction()
	{
		if(stopParticle && tempParticle != null)
		{tempParticle.Stop();}
		if(chageParentToWorld)
		{transform.parent =null;}
		// Deactivates the object through ObjectPoolMember instead of destroying it, and does
		// nothing when that component is absent.
		if(destorySelf && transform.GetComponent<ObjectPoolMember>() != null)
		{transform.GetComponent<ObjectPoolMember>().setInactive();}
	}
}
