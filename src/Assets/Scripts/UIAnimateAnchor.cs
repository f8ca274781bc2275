/*
 * Moves the anchored position, scale and rotation of several RectTransforms each frame between two
 * preset values. In None and RelativeToCanvasGroupAlpha modes the value comes from animationValue,
 * or from the canvas group's alpha, and goes through animationCurve. SinTime mode uses a sine wave
 * over time instead.
 */
using UnityEngine;

public class UIAnimateAnchor : MonoBehaviour {
	public enum Modes{
		None = 0,
		RelativeToCanvasGroupAlpha = 1,
		SinTime = 2
	}
	public RectTransform[] targetRects;
	public Modes mode = Modes.None;
	public bool useUnscaledTime = false;

	public float animationValue=0;
	public AnimationCurve animationCurve = new AnimationCurve();
	public CanvasGroup relativeCanvasGroup;
	public Vector2 anchorPosition0 = Vector2.zero, anchorPosition1 = Vector2.one;
	public float sinTimeSpeed = 1f;
	public float sinTimeOffset = 0f;
	public bool rotationEnabled = false;
	public Vector3 anchorRotation0 = Vector3.zero, anchorRotation1 = Vector3.zero;
	public bool scaleEnabled = false;
	public Vector3 anchorScale0 = Vector3.one, anchorScale1 = Vector3.one;
	/// <summary>
	/// Starts at -1 so the first frame differs from animationValue's default of 0 and the pose is
	/// applied once.
	/// </summary>
	float lastAnimateValue = -1;
	// Update is called once per frame
	void Update () {
		switch (mode) {
		case Modes.None:
		// None falls through to this branch, so it runs the same code but takes animationValue as
		// set from outside.
		case Modes.RelativeToCanvasGroupAlpha:
			if(mode == Modes.RelativeToCanvasGroupAlpha)
				animationValue = relativeCanvasGroup.alpha;
			
			
			// Only reapplies when the value changed; rotation is not applied in this branch.
			if (lastAnimateValue != animationValue) {
				for(int i = 0; i < targetRects.Length;i ++)				
					targetRects[i].anchoredPosition = VectorX.LerpV2(anchorPosition0,anchorPosition1,animationCurve.Evaluate(animationValue));
				if(scaleEnabled)
					for(int i = 0; i < targetRects.Length;i ++)				
						targetRects[i].localScale = VectorX.LerpV3(anchorScale0,anchorScale1,animationCurve.Evaluate(animationValue));
				lastAnimateValue = animationValue;
			}
		break;
		case Modes.SinTime:
			for(int i = 0; i < targetRects.Length;i ++)
			{
				// The sine wave maps to 0..1 with (sin + 1) × 0.5, for example sin = 0 gives 0.5.
				// This mode bypasses animationCurve and updates every frame.
				lastAnimateValue = (Mathf.Sin((((useUnscaledTime)?Time.unscaledTime:Time.time)+sinTimeOffset)*sinTimeSpeed)+1f)*0.5f;
				targetRects[i].anchoredPosition = VectorX.LerpV2(anchorPosition0,anchorPosition1,lastAnimateValue);
				if(rotationEnabled)
					targetRects[i].localRotation = Quaternion.Euler(VectorX.LerpV3(anchorRotation0,anchorRotation1,lastAnimateValue));
				if(scaleEnabled)
					targetRects[i].localScale = VectorX.LerpV3(anchorScale0,anchorScale1,lastAnimateValue);
			}
		break;
		}
	}
}
