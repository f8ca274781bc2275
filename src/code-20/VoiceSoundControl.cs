/*
 * Plays this object's voice clip from timeOffset after an optional delay, and every 0.025 s
 * re-applies the user's sfx mute and volume, scaled by a fade-in curve timed from the last setup
 * when fadeIn is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VoiceSoundControl : MonoBehaviour 
{
	public float timeOffset;
	public bool fadeIn;
	public AnimationCurve fadeInCurve = new AnimationCurve ();
	float startTime = 0;
	public float delay;
	
	AudioSource myAudio;
	
	void Start ()
	{
		myAudio = GetComponent<AudioSource> ();
		initialize ();
		if (myAudio) {
			// A zero delay plays at once here; a positive delay was already scheduled by
			// initialize.
			if (delay == 0) {
				startVoice ();
			}
			StartCoroutine (voiceUpdate ());
		}
	}

	IEnumerator voiceUpdate ()
	{
		while (true) {
			yield return new WaitForSeconds (0.025f);

			myAudio.mute = !Config.userConfig.sfxEnabled;
			myAudio.volume = Config.userConfig.sfxVolume * (!fadeIn? 1 : fadeInCurve.Evaluate (Time.time - startTime));
		}
	}

	void startVoice ()
	{
		myAudio.Play ();
	}
	
	void OnEnable ()
	{
		// On first enable this precedes Start, so myAudio is still null and only startTime is set.
		initialize ();
		if (delay == 0 && myAudio) {
			startVoice ();
		}
	}

	void initialize ()
	{
		startTime = Time.time;
		if (myAudio) {
			// A clip named "hello@x" is replaced by the unit for "hello@".
			if (myAudio.clip.name.Contains ("@")) {
				myAudio.clip = Client.getVoiceUnit (myAudio.clip.name.Split ('@') [0] + "@");
			}
			myAudio.time = timeOffset;
			myAudio.mute = !Config.userConfig.sfxEnabled;
			myAudio.volume = Config.userConfig.sfxVolume * (!fadeIn? 1 : fadeInCurve.Evaluate (Time.time - startTime));
			
			if (delay > 0) {
				Invoke ("startVoice", delay);
			}
		}
	}
}
