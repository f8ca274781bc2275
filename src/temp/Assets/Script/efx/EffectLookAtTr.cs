using UnityEngine;

public class EffectLookAtTr : MonoBehaviour {

	[ContextMenuItem("setLookAt","LookAt")]
	public Transform trLookAt;

	/// <summary>
	/// Runs in LateUpdate so it aims after the target has moved this frame.
	/// </summary>
	void LateUpdate () {
		LookAt ();
	
	}

	public void LookAt(){
		transform.LookAt (trLookAt);
	}
}
