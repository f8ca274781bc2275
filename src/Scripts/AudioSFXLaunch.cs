/*
 * Spawns temporary audio objects. On Start the component plays each of its clips at its own
 * position, and the static launchSFX overloads and launchVoice each create one source on demand.
 * Every spawned AudioSource multiplies the user's SFX volume by the requested volume and is
 * destroyed after its clip ends. Nothing is spawned while SFX are disabled in the user config.
 */
using UnityEngine;

public class AudioSFXLaunch : MonoBehaviour {

	public bool autoDestroy = false;
	
	public float volume = 1;
	public AudioClip[] audioClips;

	void Start () 
	{
		if(Config.userConfig.sfxEnabled)
		{
			// One child object per clip, each destroyed after its own clip length; an empty array
			// spawns nothing.
			for(int i=0; i<audioClips.Length; i++)
			{
				GameObject newAudioObj = new GameObject("sfx");
				newAudioObj.transform.parent = Level.parentGroup_Sfx;
				newAudioObj.transform.position = this.transform.position;
				newAudioObj.transform.rotation = Quaternion.identity;
				
				AudioSource newAudio = newAudioObj.AddComponent(typeof(AudioSource)) as AudioSource;
				newAudio.clip = audioClips[i];
				newAudio.volume = Config.userConfig.sfxVolume * this.volume * Process.globalSoundSFXFade.x;
				newAudio.minDistance = 1.5f;
				newAudio.maxDistance = 5;
				newAudio.Play();
				Destroy(newAudioObj,this.audioClips[i].length);
			}
		}
		
		// Runs whether or not SFX are enabled, removing this launcher 2 s after start.
		if(autoDestroy)
			Destroy(this.gameObject,2);
	}
	
	/// <summary>
	/// Launchs the SFX.
	/// </summary>
	public static GameObject launchSFX(Transform parentNode, AudioClip clip, float volume, bool autoDestroyObj)
	{
		return launchSFX(Vector3.zero,parentNode,clip,volume,autoDestroyObj);
	}
	
	public static GameObject launchSFX(Vector3 position, AudioClip clip, float volume, bool autoDestroyObj)
	{
		return launchSFX(position,null,clip,volume,autoDestroyObj);
	}

	public static GameObject launchSFX(Vector3 position, Transform parentNode, AudioClip clip, float volume, bool autoDestroyObj)
	{
		// Overloads without distances use 1.5 and 5 as the linear rolloff range.
		return launchSFX(position,parentNode,clip,volume,autoDestroyObj,1.5f,5f);
	}

	public static GameObject launchSFX(Vector3 position, Transform parentNode, AudioClip clip, float volume, bool autoDestroyObj, float minDistance, float maxDistance)
	{
		if(Config.userConfig.sfxEnabled)
		{
			GameObject newAudioObj = new GameObject("sfx");
			
			// Without a parent the object sits at the given world position in the shared SFX
			// group. With a parent it is snapped to the parent's origin, and the position argument
			// is not used.
			if(parentNode == null)
			{
				newAudioObj.transform.parent = Level.parentGroup_Sfx;
				newAudioObj.transform.position = position;
				newAudioObj.transform.rotation = Quaternion.identity;
			}
			else
			{
				newAudioObj.transform.parent = parentNode;
				newAudioObj.transform.localPosition = Vector3.zero;
				newAudioObj.transform.rotation = Quaternion.identity;
			}
			
			AudioSource newAudio = newAudioObj.AddComponent(typeof(AudioSource)) as AudioSource;
			newAudio.clip = clip;
			newAudio.volume = Config.userConfig.sfxVolume * volume * Process.globalSoundSFXFade.x;
			newAudio.rolloffMode = AudioRolloffMode.Linear;
			newAudio.minDistance = minDistance;
			newAudio.maxDistance = maxDistance;
			newAudio.Play();
			Destroy(newAudioObj,clip.length + 0.1f);

			return newAudioObj;
		}

		// Callers get null when SFX are disabled, so the result must be checked.
		return null;
	}





	public static void launchVoice(Vector3 position, AudioClip clip, float volume, bool autoDestroyObj)
	{
		if(Config.userConfig.sfxEnabled)
		{
			GameObject newAudioObj = new GameObject("sfx");
			
			newAudioObj.transform.parent = Level.parentGroup_Sfx;
			newAudioObj.transform.position = position;
			newAudioObj.transform.rotation = Quaternion.identity;
			
			AudioSource newAudio = newAudioObj.AddComponent(typeof(AudioSource)) as AudioSource;
			newAudio.clip = clip;
			// Unlike launchSFX, the global SFX fade factor is not applied here.
			newAudio.volume = Config.userConfig.sfxVolume * volume;
			newAudio.rolloffMode = AudioRolloffMode.Linear;
			newAudio.minDistance = 1.5f;
			newAudio.maxDistance = 5;
			newAudio.Play();
			Destroy(newAudioObj,clip.length + 0.1f);
		}
	}

}
