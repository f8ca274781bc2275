/*
 * Rotates the object from startRotation to endRotation along blendCurve, timed in seconds since it
 * was started or last enabled. Space chooses whether the local or the world rotation is driven.
 * Context-menu commands copy the current rotation into either end, or snap the object to either
 * end, for posing in the editor.
 */
using UnityEngine;

public class EffectRotationBlend : MonoBehaviour {

	public Quaternion startRotation = Quaternion.identity;
	public Quaternion endRotation = Quaternion.identity;
	public AnimationCurve blendCurve = new AnimationCurve();
	public Spaces space;

	private float startTime;

	public enum Spaces
	{
		Local,
		Global
	}
	
	// Use this for initialization
	void Start () {
		initialize();
	}

	void OnEnable()
	{
		initialize();
	}

	/// <summary>
	/// Resets the clock and snaps to the start, so each enable replays the blend from the
	/// beginning.
	/// </summary>
	void initialize()
	{
		startTime = Time.time;
		if(space == Spaces.Local)
			transform.localRotation = startRotation;
		else
			transform.rotation = startRotation;
	}
	
	// Update is called once per frame
	void Update () {
		// The curve is sampled at elapsed seconds and Lerp clamps its result to 0..1, so a curve
		// value of 0.5 at 1 s gives the halfway rotation.
		if(space == Spaces.Local)
			transform.localRotation = Quaternion.Lerp(startRotation, endRotation, blendCurve.Evaluate(Time.time - startTime));
		else
			transform.rotation = Quaternion.Lerp(startRotation, endRotation, blendCurve.Evaluate(Time.time - startTime));
	}

	[ContextMenu("Save to Start Rotation")]
	void saveStart()
	{
		if(space == Spaces.Local)
			startRotation = transform.localRotation;
		else
			startRotation = transform.rotation;
	}

	[ContextMenu("Save to End Rotation")]
	void saveEnd()
	{
		if(space == Spaces.Local)
			endRotation = transform.localRotation;
		else
			endRotation = transform.rotation;
	}

	[ContextMenu("Reset to Start")]
	void loadStart()
	{
		if(space == Spaces.Local)
			transform.localRotation = startRotation;
		else
			transform.rotation = startRotation;
	}

	[ContextMenu("Reset to End")]
	void loadEnd()
	{
		if(space == Spaces.Local)
			transform.localRotation = endRotation;
		else
			transform.rotation = endRotation;
	}
}
