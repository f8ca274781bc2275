/*
 * Controls lobby lighting for character select. Each of the three persons has lists of lights and
 * lens flares, plus a blend vector. Every fixed step, each vector is advanced with
 * MathX.FadeBetween. Its x is then run through csLightIntensityCurve and csFlareBrightnessCurve to
 * set every light's intensity and every flare's brightness in that person's lists. csFadeIn and
 * csFadeOut change the blend vectors, and callers reach this instance through the static main, set
 * in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneLobbyControl : MonoBehaviour
{
	public static SceneLobbyControl main;

	public List<Light> csAlanLights = new List<Light>();
	public List<Light> csElonaLights = new List<Light>();
	public List<Light> csStellaLights = new List<Light>();

	public List<LensFlare> csAlanLensFlares = new List<LensFlare>();
	public List<LensFlare> csElonaLensFlares = new List<LensFlare>();
	public List<LensFlare> csStellaLensFlares = new List<LensFlare>();

	public AnimationCurve csLightIntensityCurve = new AnimationCurve();
	public AnimationCurve csFlareBrightnessCurve = new AnimationCurve();

	private static readonly float csLightBlendSpeed = 1.2f;
	/// <summary>
	/// Only x feeds the curves. csFadeIn resets a vector to (0, 1), while csFadeOut sets only y to
	/// 2 and leaves x where it is.
	/// </summary>
	private Vector2 csAlanLightBlend = Vector2.zero;
	private Vector2 csElonaLightBlend = Vector2.zero;
	private Vector2 csStellaLightBlend = Vector2.zero;

	void Awake () {
		main = this;
	}
	
	void Start () {
	}
	
	void FixedUpdate () {
		csAlanLightBlend = MathX.FadeBetween(csAlanLightBlend, csLightBlendSpeed);
		csElonaLightBlend = MathX.FadeBetween(csElonaLightBlend, csLightBlendSpeed);
		csStellaLightBlend = MathX.FadeBetween(csStellaLightBlend, csLightBlendSpeed);

		// These values are written every fixed step, so intensities and brightnesses set elsewhere
		// on these lights and flares are overwritten.
		for(var i=0;i<csAlanLights.Count;i++) { csAlanLights[i].intensity = csLightIntensityCurve.Evaluate(csAlanLightBlend.x); }
		for(var i=0;i<csElonaLights.Count;i++) { csElonaLights[i].intensity = csLightIntensityCurve.Evaluate(csElonaLightBlend.x); }
		for(var i=0;i<csStellaLights.Count;i++) { csStellaLights[i].intensity = csLightIntensityCurve.Evaluate(csStellaLightBlend.x); }

		for(var i=0;i<csAlanLensFlares.Count;i++) { csAlanLensFlares[i].brightness = csFlareBrightnessCurve.Evaluate(csAlanLightBlend.x); }
		for(var i=0;i<csElonaLensFlares.Count;i++) { csElonaLensFlares[i].brightness = csFlareBrightnessCurve.Evaluate(csElonaLightBlend.x); }
		for(var i=0;i<csStellaLensFlares.Count;i++) { csStellaLensFlares[i].brightness = csFlareBrightnessCurve.Evaluate(csStellaLightBlend.x); }
	}

	#region charSelect
	public void csFadeIn(DataBaseCharacter.persons person)
	{
		// Persons other than these three fall through the switch and change nothing.
		switch(person)
		{
			case DataBaseCharacter.persons.Alan: csAlanLightBlend = new Vector2(0f, 1f); break;
			case DataBaseCharacter.persons.Elona: csElonaLightBlend = new Vector2(0f, 1f); break;
			case DataBaseCharacter.persons.Stella: csStellaLightBlend = new Vector2(0f, 1f); break;
		}
	}

	public void csFadeOut(DataBaseCharacter.persons person)
	{
		switch(person)
		{
			case DataBaseCharacter.persons.Alan: csAlanLightBlend.y = 2f; break;
			case DataBaseCharacter.persons.Elona: csElonaLightBlend.y = 2f; break;
			case DataBaseCharacter.persons.Stella: csStellaLightBlend.y = 2f; break;
		}
	}
	#endregion
}
