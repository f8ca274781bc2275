using UnityEngine;
using System.Collections;

public class rolParentObj : MonoBehaviour {
	public AnimationCurve RolX;
	public AnimationCurve RolY;
	public AnimationCurve RolZ;
	public float mulX = 1,mulY= 1,mulZ= 1;
	Quaternion startRol;
	float startTime, t;
	// Use this for initialization
	void Start () {
	
	}
	void OnEnable()
	{
		if (transform.parent != null) {
				startRol = transform.parent.localRotation;
				startTime = Time.time;
		} else {
			StartCoroutine(waitParent());
		}
	}
	IEnumerator waitParent()
	{
		while (transform.parent == null)
			yield return null;
		if(transform.parent != null){
			startRol = transform.parent.localRotation;
			startTime = Time.time;
		}
	}
	// Update is called once per frame
	void Update () {
		if (transform.parent != null) {
						t = Time.time - startTime;
						transform.parent.localRotation = Quaternion.Euler(startRol * (new Vector3 (RolX.Evaluate (t) * mulX, RolY.Evaluate (t) * mulY, RolZ.Evaluate (t) * mulZ)));
				}
	}
}
