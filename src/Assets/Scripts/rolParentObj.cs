/*
 * Rotates the parent object by three animation curves over time, starting from the parent's local
 * rotation at enable time. If there is no parent yet, a coroutine waits for one before the start
 * rotation and time are recorded.
 */
using UnityEngine;
using System.Collections;

public class rolParentObj : MonoBehaviour {
	public AnimationCurve RolX;
	public AnimationCurve RolY;
	public AnimationCurve RolZ;
	public float mulX = 1,mulY= 1,mulZ= 1;
	Quaternion startRol;
	bool startRolSet;
	float startTime, t;
	// Use this for initialization
	void Start () {
	
	}
	/// <summary>
	/// Every enable records a new start pose and time, so the curves restart from t = 0.
	/// </summary>
	void OnEnable()
	{
		if (transform.parent != null) {
				startRol = transform.parent.localRotation;
				startTime = Time.time;
				startRolSet = true;
		} else {
			startRolSet = false;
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
			startRolSet = true;
		}
	}
	// Update is called once per frame
	void Update () {
		if (transform.parent != null && startRolSet) {
						t = Time.time - startTime;
						// The curve angles, scaled by mulX/mulY/mulZ, are applied on top of the
						// stored start rotation.
						transform.parent.localRotation = startRol * Quaternion.Euler(new Vector3 (RolX.Evaluate (t) * mulX, RolY.Evaluate (t) * mulY, RolZ.Evaluate (t) * mulZ));
				}
	}
}
