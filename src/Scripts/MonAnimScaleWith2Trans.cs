/*
 * Scales this object by how much the gap between tr1 and tr2, measured on local axes, has shrunk
 * since Start, weighted per axis by Multiply.
 */
using UnityEngine;

public class MonAnimScaleWith2Trans : MonoBehaviour {
    public Transform tr1, tr2;
    public Vector3 Multiply = Vector3.one;

    private Vector3 scale, refDist, curDist;

	void Start () {
        refDist = transform.InverseTransformDirection(tr1.position - tr2.position);
	}
	
	void Update () {
        curDist = transform.InverseTransformDirection(tr1.position - tr2.position);
        // With a starting x gap of 2, a current gap of 1.5 and Multiply 1, scale.x is 0.5 and
        // localScale.x is 1.5.
        scale = refDist - curDist;
        scale.Scale(Multiply);
        transform.localScale = Vector3.one + scale;
	}
}
