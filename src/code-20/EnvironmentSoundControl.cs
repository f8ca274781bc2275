/*
 * Keeps an ambient AudioSource's mute and volume in step with the user's sound settings,
 * refreshing them every 0.025 seconds from a coroutine started in Start. The volume is the user
 * sfx volume times this object's volume, a fade multiplier and the global environment fade.
 * fadeOut lowers the fade target after a delay, and createAmbient builds a looping or one-shot
 * source with this component attached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnvironmentSoundControl : MonoBehaviour 
{
	public float timeOffset;
	public float volume = 1;
	
	AudioSource myAudio;

	Vector2 fadeOutVolume = Vector2.one;
	float fadeOutSpeed = 1;
	
	void Start ()
	{
		myAudio = GetComponent<AudioSource> ();
		// Without an AudioSource no refresh coroutine runs.
		if (myAudio) {
			myAudio.time = timeOffset;
			myAudio.mute = !Config.userConfig.sfxEnabled;
			myAudio.volume = getVolume ();
			StartCoroutine (environmentSfxUpdate ());
		}
	}

	IEnumerator environmentSfxUpdate ()
	{
		while (true) {
			yield return new WaitForSeconds (0.025f);

			myAudio.mute = !Config.userConfig.sfxEnabled;
			myAudio.volume = getVolume ();
		}
	}

	float getVolume ()
	{
		// The fade pair and speed go to MathX.Fade01 on every refresh; only the x of its result
		// scales the volume.
		fadeOutVolume = MathX.Fade01 (fadeOutVolume, fadeOutSpeed);
		// For example, sfxVolume 0.5, volume 1, fade x 1 and global fade x 0.8 give 0.4.
		return Config.userConfig.sfxVolume * volume * fadeOutVolume.x * Process.globalSoundEnvironmentFade.x;
	}

	public void fadeOut (Vector2 parameter)
	{
		// A source that is not playing ignores the fade request.
		if (myAudio.isPlaying) {
			fadeOutSpeed = parameter.y;
			StartCoroutine (fadeOut_Apply (parameter.x));
		}
	}

	IEnumerator fadeOut_Apply (float delay)
	{
		yield return new WaitForSeconds (delay);
		
		fadeOutVolume.y = 0;
	}

	public static AudioSource createAmbient (string objectName, AudioClip clip, bool isLoop)
	{
		GameObject g = new GameObject (objectName);
		AudioSource myAudio = g.AddComponent<AudioSource> ();
		myAudio.playOnAwake = false;
		EnvironmentSoundControl sfxControl = g.AddComponent <EnvironmentSoundControl> ();

		myAudio.volume = sfxControl.getVolume ();
		
		myAudio.clip = clip;
		myAudio.loop = isLoop;
		myAudio.Play ();

		if (!isLoop) {
			// Non-looping sources are destroyed 0.2 seconds after the clip's length.
			GameObject.Destroy (g, clip.length + 0.2f);
		}

		return myAudio;
	}
}
