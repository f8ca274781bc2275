using UnityEngine;

public class OffsetSyncAnimation : MonoBehaviour {

	private Animation anim;
	public float synceNormalizeSpeed = 1;

	// Use this for initialization
	void Start () {
		anim = GetComponent<Animation>();
	}
	
	// Update is called once per frame
	void LateUpdate () {
		// Time comes from global Time.time, so every instance stays in step no matter when it
		// spawned.
		anim[anim.clip.name].time = Mathf.Repeat(Time.time*synceNormalizeSpeed,anim[anim.clip.name].length);
	}
}
