/*
 * Stops the Rigidbody from colliding for Delay seconds, then turns collisions on and switches
 * gravity from StartUseGravity to TrigUseGravity; a Rigidbody on the same object is required.
 */
using UnityEngine;

public class EffectDelayPhysic : MonoBehaviour
{
	public float Delay;
	public bool StartUseGravity;
	public bool TrigUseGravity;

	// Use this for initialization
	void Start () 
    {
		Rigidbody rig= GetComponent<Rigidbody>();
        rig.detectCollisions = false;
		rig.useGravity = StartUseGravity;
        Invoke("StartPhysic", Delay);	
	}

    public void StartPhysic()
    {
		Rigidbody rig= GetComponent<Rigidbody>();
        rig.detectCollisions = true;
        rig.useGravity = TrigUseGravity;
    }

}
