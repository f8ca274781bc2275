/*
 * Drives a light and a lens flare from static enable and power values shared by every lantern.
 * Start records the inspector intensity and brightness as maxima. Each fixed step then either
 * turns the sources on and sets them with MathX.Lerp between zero and those maxima at power, or
 * turns them off. reverseResult flips the condition, lighting the lantern while enable is false,
 * with the Lerp ends swapped.
 */
using UnityEngine;

public class LightLanternControl : MonoBehaviour
{
	public static bool enable;
	public static float power;

	public Light lightSource;
	private float lightMaxIntensity = 0f;

	public LensFlare flareSource;
	private float flareMaxBrightness = 0f;

	public bool reverseResult;

	void Start () {
		// Either source may be unassigned; every later use is behind the same null check.
		if(lightSource) lightMaxIntensity = lightSource.intensity;
		if(flareSource) flareMaxBrightness = flareSource.brightness;
	}

	void FixedUpdate (){
		if(!reverseResult)
		{
			if(enable)
			{
				if(lightSource) { lightSource.enabled = true; lightSource.intensity = MathX.Lerp(0f, lightMaxIntensity, power); }
				if(flareSource) { flareSource.enabled = true; flareSource.brightness = MathX.Lerp(0f, flareMaxBrightness, power); }
			} else {
				if(lightSource) { lightSource.enabled = false; }
				if(flareSource) { flareSource.enabled = false; }
			}
		}
		else
		{
			if(!enable)
			{
				if(lightSource) { lightSource.enabled = true; lightSource.intensity = MathX.Lerp(lightMaxIntensity, 0f, power); }
				if(flareSource) { flareSource.enabled = true; flareSource.brightness = MathX.Lerp(flareMaxBrightness, 0f, power); }
			} else {
				if(lightSource) { lightSource.enabled = false; }
				if(flareSource) { flareSource.enabled = false; }
			}
		}
	}
}
