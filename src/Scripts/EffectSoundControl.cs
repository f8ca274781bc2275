/*
 * Whenever the object starts or is enabled, seeks a sibling AudioSource to a time offset and
 * optionally plays it after a delay. Every 0.025 s it unmutes the source and sets its volume to 1,
 * or, with fadeIn set, to a curve sampled at the seconds since enabling.
 */
using UnityEngine;
using System.Collections;

public class EffectSoundControl : MonoBehaviour {

	public float timeOffset;

	public bool fadeIn;
	public AnimationCurve fadeInCurve = new AnimationCurve();
	private float startTime;
	public float delay = 0;

	private AudioSource myAudio;

	// Use this for initialization
	void Start () {
		myAudio = GetComponent<AudioSource>();
		Initialize();
	}

	void OnEnable()
	{
		myAudio = GetComponent<AudioSource>();
		Initialize();
	}

	private void Initialize()
	{
		startTime = Time.time;
		if(myAudio)
		{
			myAudio.time = timeOffset;
			myAudio.mute = false;
			myAudio.volume = 1 * (!fadeIn ? 1 : fadeInCurve.Evaluate(Time.time - startTime));
			if(delay > 0)
				Invoke("startSFX",delay);

			StartCoroutine(sfxUpdate());
		}
	}

	private IEnumerator sfxUpdate()
	{
		while(true)
		{
			yield return new WaitForSeconds(0.025f);
			myAudio.mute = false;
			myAudio.volume = 1 * (!fadeIn ? 1 : fadeInCurve.Evaluate(Time.time - startTime));
		}
	}

	private void startSFX()
	{
		// Skips playback if the object was deactivated during the delay.
		if(gameObject.activeInHierarchy)
			myAudio.Play();
	}

	/// <summary>
	/// Stopping the loop here means each enable restarts it with a fresh start time.
	/// </summary>
	void OnDisable()
	{
		StopAllCoroutines();
	}
}
