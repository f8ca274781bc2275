/*
 * Waits one frame at a time until the object has a parent, then multiplies that parent's scale by
 * Scale, once per enable.
 */
using UnityEngine;
using System.Collections;

public class EffectScaleParent : MonoBehaviour {

	public float Scale = 1;


	void OnEnable () {
		StartCoroutine(waitParent());
	}
	
	public IEnumerator waitParent () {
		while(transform.parent == null) {
			yield return null;
		}
		if(transform.parent != null)
        {
        	transform.parent.localScale *= Scale;
        }
	}
}
