/*
 * Puts the object at startPos in local space on start or enable, then moves it to targetPos after
 * delay seconds, or at once when delay is not positive; disabling puts it back at startPos.
 */
using UnityEngine;

public class EffectTogglePosition : MonoBehaviour {
	
	public Vector3 startPos = Vector3.one;
	public Vector3 targetPos = Vector3.one;
	public float delay = 0;
	
	
	void Start() {
		Initialize();
	}
	
	void OnEnable() {
		Initialize();
	}
	
	void Initialize() {
		transform.localPosition = startPos;
		if(delay > 0f) {
			Invoke("setToTarget", delay);
		} else {
			setToTarget();
		}
	}
	
	void setToTarget() {
		transform.localPosition = targetPos;
	}
	
	void OnDisable() {
		transform.localPosition = startPos;
	}
}
