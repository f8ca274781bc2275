/*
 * Each LateUpdate snaps onto Follow's world position, then adds offset in parent-local space.
 */
using UnityEngine;

public class MonAnimFollowBone : MonoBehaviour {
    public Transform Follow;
    public Vector3 offset = Vector3.zero;
	
	void Start () {
	
	}
	
	void LateUpdate () {
        transform.position = Follow.transform.position;
        transform.localPosition += offset;
	}
}
