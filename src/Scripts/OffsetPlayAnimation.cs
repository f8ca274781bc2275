/*
 * Sets the normalized time of the object's default animation clip once, at Start.
 */
using UnityEngine;

public class OffsetPlayAnimation : MonoBehaviour {

	public float normalizeTimeOffset;

	// Use this for initialization
	void Start () 
	{
		Animation anim = GetComponent<Animation>();
		anim[anim.clip.name].normalizedTime = normalizeTimeOffset;
	}

}
