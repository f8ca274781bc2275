/*
 * Detaches the object from its parent after delay seconds, from Start, OnEnable or both depending
 * on the flags, keeping its world position.
 */
using UnityEngine;
using System.Collections;

public class EffectParentToGlobal : MonoBehaviour {

	public float delay;
	public bool onStart = true;
	public bool onEnable;

	// Use this for initialization
	void Start () {
		if(onStart)
			StartCoroutine ( moveToGlobal (delay));
	}

	void OnEnable(){
		if (onEnable) {
			StartCoroutine (moveToGlobal (delay));
		}
	}

	public IEnumerator moveToGlobal(float time){
		yield return new WaitForSeconds (time);
		transform.parent = null;
	}

}
