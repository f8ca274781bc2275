/*
 * Exposes a scene's main light through the static main, which Awake sets for an instance flagged
 * mainLight. blendShadow moves the light's shadow strength along a curve, one step per fixed
 * update, and does nothing unless started with StartCoroutine.
 */
using UnityEngine;

public class LightDirectControl : MonoBehaviour
{
	public static LightDirectControl main;
	public bool mainLight;
	public Light myLight;

	void Awake () {
		myLight = GetComponent<Light>();
		if(mainLight) main = this;
	}

	public System.Collections.IEnumerator blendShadow(float startVal, float endVal, float blendSpeed, AnimationCurve blendCurve)
	{
		var blend = new Vector2(0f, 1f);
		while(true)
		{
			yield return new WaitForFixedUpdate();
			blend = MathX.Fade01(blend, blendSpeed);
			myLight.shadowStrength = MathX.Lerp(startVal, endVal, blendCurve.Evaluate(blend.x));
			if(blend.x >= 1f) break;
		}
	}
}
