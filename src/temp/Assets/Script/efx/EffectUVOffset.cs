/*
 * Scrolls a texture offset from uvOffsetStart to uvOffsetEnd. runEffect restarts the blend after
 * delayTime, repeating every repeatTime when that is positive. It is triggered from Start,
 * OnEnable or both according to the flags. FixedUpdate advances the progress with MathX.Fade01;
 * with neither flag set, nothing ever runs.
 */
using UnityEngine;

[AddComponentMenu("BlastBreaker/Effect/UV Offset")]
public class EffectUVOffset : MonoBehaviour {
	public string propertyName = "_MainTex";
	public float uvSpeed = 1.0f;
	public Vector2 uvOffsetStart = Vector2.zero;
	public Vector2 uvOffsetEnd = Vector2.one;
	/// <summary>
	/// x is the blend progress, reset to 0 at each run.
	/// </summary>
	private Vector2 uvBlend = new Vector2(0,1);
	public float delayTime;
	public float repeatTime;
	private bool start;
	private Renderer ren;
	public bool onStart = true;
	public bool onEnable;
	
	// Use this for initialization
	void Start () {
		ren = GetComponent<Renderer>();
		if (onStart) {

			ren.material.SetTextureOffset (propertyName, uvOffsetStart);
			uvBlend.x = 0;
			if (repeatTime > 0)
				InvokeRepeating ("runEffect", delayTime, repeatTime);
			else
				Invoke ("runEffect", delayTime);
		}
	}

	void OnEnable(){
		if (onEnable) {
			// The renderer is fetched here as well, because OnEnable runs before Start on first
			// activation.
			ren = GetComponent<Renderer> ();
			ren.material.SetTextureOffset (propertyName, uvOffsetStart);
			uvBlend.x = 0;
			// Cancels any earlier schedule so that re-enabling does not stack repeating calls.
			CancelInvoke ("runEffect");
			if (repeatTime > 0)
				InvokeRepeating ("runEffect", delayTime, repeatTime);
			else
				Invoke ("runEffect", delayTime);
		}
	}
	
	private void runEffect(){
		start = false;
		ren.material.SetTextureOffset (propertyName, uvOffsetStart);
		uvBlend.x = 0;
		start = true;
	}
	
	void FixedUpdate () {
	
		if (start) {
			uvBlend= MathX.Fade01(uvBlend, uvSpeed);
			ren.material.SetTextureOffset (propertyName, VectorX.LerpV2 (uvOffsetStart, uvOffsetEnd, uvBlend.x));
		}
	}
}
