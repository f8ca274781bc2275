/*
 * Each physics step, sets a sibling AudioSource's volume from a fade vector and the user's SFX
 * volume, muting it when SFX are off. Play starts the source after a delay.
 */
using UnityEngine;
using System.Collections;

public class AudioVoiceFadeOut : MonoBehaviour {
	
	public Vector2 fade = Vector3.one;
	private AudioSource myAudio;
	
	// Use this for initialization
	void Start () {
		myAudio = GetComponent<AudioSource>();
	}
	
	void FixedUpdate () 
	{

		fade = MathX.Fade01(fade,4);
		if(Config.userConfig.sfxEnabled)
		{
			myAudio.mute = false;
			myAudio.volume = fade.x * Config.userConfig.sfxVolume;
		}
		else
			myAudio.mute = true;
		
	}
	
	public IEnumerator Play(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		myAudio.Play();
	}
	
	private void fadeOut()
	{
		fade.y = 0;
		Destroy(gameObject,2);
	}
}
