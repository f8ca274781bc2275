/*
 * At Start, casts a ray from the object along snapDirection, or straight down when that is zero,
 * and moves the object to the first hit within snapRange on snapLayer; without a hit it stays
 * where it is.
 */
using UnityEngine;

public class EffectSnapGroundOnStart : MonoBehaviour {

	public float snapRange = 1;
	public Vector3 snapDirection;
	public LayerMask snapLayer = LayerMaskX.land();

	private RaycastHit hit;
	private Ray ray;
	private Vector3 dir;

	// Use this for initialization
	void Start () {
		dir = (snapDirection == Vector3.zero) ? Vector3.down : snapDirection ;
		ray = new Ray(transform.position, dir);
		
		if(Physics.Raycast(ray, out hit, snapRange, snapLayer)) {
			transform.position = hit.point;
		}
	}
}
