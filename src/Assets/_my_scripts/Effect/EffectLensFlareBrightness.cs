/*
 * Drives the LensFlare brightness from curve, starting offsetTime into it and scaled by
 * multiplyValue, advancing a constant 0.02 per fixed step.
 */
using UnityEngine;

public class EffectLensFlareBrightness : MonoBehaviour 
{
	public AnimationCurve curve;
	public float offsetTime=1f;
	public float multiplyValue=1f;
	private float time;
	private LensFlare lensFlare;

	void Start () 
	{
		lensFlare=transform.GetComponent<LensFlare>();
	}
	
	void FixedUpdate () 
	{
		lensFlare.brightness=curve.Evaluate(time+offsetTime)*multiplyValue;
		time+=0.02f;
	}
}
