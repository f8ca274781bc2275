using UnityEngine;

public class EffectRotateToDir : MonoBehaviour {
	private Vector3 PrevPos,dir;
	// Use this for initialization
	void Start () {
		PrevPos=transform.position;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		dir=PrevPos.DirectionYto0(transform.position);
		// Zero when the object hasn't moved. The last facing is kept, and a zero look rotation is
		// avoided.
		if(dir!=Vector3.zero)
			transform.rotation=Quaternion.LookRotation(dir, Vector3.up);
		PrevPos=transform.position;
	}
}
