/*
 * Plays background music on two 2D AudioSources that take turns, so a new track fades in on one
 * while the previous one fades out on the other. Shared static arrays hold the sources, a target
 * volume for each and a fade direction for each. playBGM and clearBGM set those directions, and
 * ClearProcess cancels any running fade before crossfadeBGM steps the volumes.
 */
using UnityEngine;
using System.Collections;

public class BGMControl : MonoBehaviour {
	
	public static BGMControl main;



	
	/// <summary>
	/// -1 means no source is current; otherwise this is the index of the source holding the latest
	/// track.
	/// </summary>
	public static int activeSourceControl = -1;
	public static AudioSource[] sourceControl = new AudioSource[0];
	public static float[] sourceControlVolume = new float[0];
	/// <summary>
	/// Per source: 1 fades in, 0 fades out, -1 is left alone.
	/// </summary>
	private static int[] sourceControlProcess = new int[]{-1,-1};
	
	void Awake()
	{
		main = this;
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	
	public void playBGM(Tracks BGMTrack,float crossFadeLength)
	{
		AudioClip clip = null;
		
		// Track01 and Track40 load from Resources. Any other track except None comes from
		// ClientManager.getBGM.
		if(BGMTrack == Tracks.Track01)
			clip = Resources.Load<AudioClip>("Sound/BGM/bgmTrack01_Login") as AudioClip;
		else if(BGMTrack == Tracks.Track40)
			clip = Resources.Load<AudioClip>("Sound/BGM/bgmTrack40_Reward") as AudioClip;
		else if(BGMTrack != Tracks.None)
			clip = ClientManager.getBGM(BGMTrack);
		
		
		
		
		// Both sources are created on the first call and survive scene loads.
		if(sourceControl.Length == 0)
		{
			sourceControl = new AudioSource[2];
			sourceControlVolume = new float[2];
			
			for(int i=0; i<2; i++)
			{
				GameObject newSource = new GameObject("BGM Source Control " + (i+1));
				newSource.transform.SetParent(transform);
				newSource.transform.position = Vector3.zero;
				
				DontDestroyOnLoad(newSource);
				
				sourceControl[i] = newSource.AddComponent<AudioSource>();
				sourceControl[i].bypassEffects = true;
				sourceControl[i].bypassListenerEffects = true;
				sourceControl[i].bypassReverbZones = true;
				sourceControl[i].volume = 0;
				sourceControlVolume[i] = 0;
				sourceControl[i].spatialBlend = 0;
				sourceControl[i].loop = true;
			}
		}
		
		
		// A null clip stops both sources and returns without changing activeSourceControl.
		if(clip == null)
		{
			sourceControl[0].Stop();
			sourceControl[1].Stop();
			return;
		}
		else 
		{
			if(activeSourceControl == -1)
			{
				sourceControlProcess = new int[]{1,-1};
				sourceControl[0].clip = clip;
				sourceControlVolume[0] = 0;
				sourceControl[0].Play();
				activeSourceControl = 0;
				
				// Track40 plays once; every other track loops.
				sourceControl[0].loop = !(BGMTrack == Tracks.Track40);
			}
			else if(activeSourceControl == 0)
			{
				// The new clip goes on the other source, and the previous one is marked to fade
				// out only if it is still playing. For example, with source 0 current and playing,
				// the process becomes {0,1} and source 1 becomes current.
				sourceControlProcess = new int[]{sourceControl[0].isPlaying?0:-1,1};
				sourceControl[1].clip = clip;
				sourceControlVolume[1] = 0;
				sourceControl[1].Play();
				activeSourceControl = 1;
				
				
				sourceControl[1].loop = !(BGMTrack == Tracks.Track40);
			}
			else 
			{
				sourceControlProcess = new int[]{1,sourceControl[1].isPlaying?0:-1};
				sourceControl[0].clip = clip;
				sourceControlVolume[0] = 0;
				sourceControl[0].Play();
				activeSourceControl = 0;
				
				sourceControl[0].loop = !(BGMTrack == Tracks.Track40);
			}
		}
		
		ClearProcess();
		StartCoroutine(crossfadeBGM(crossFadeLength));
	}
	
	public void clearBGM(float fadeLength)
	{
		if(sourceControl.Length == 0)
			return;
		
		
		// Any other state, including -1, is treated as source 1 being current.
		if(activeSourceControl == 0)
		{
			sourceControlProcess = new int[]{sourceControl[0].isPlaying ? 0 : -1,-1};
			activeSourceControl = -1;
		}
		else 
		{
			sourceControlProcess = new int[]{-1,sourceControl[1].isPlaying ? 0 : -1};
			activeSourceControl = -1;
		}
		
		ClearProcess();
		StartCoroutine(crossfadeBGM(fadeLength));
	}
	
	private IEnumerator crossfadeBGM(float crossFadeLength)
	{
		
		float realTimeStart = Time.realtimeSinceStartup;
		float realTimeEnd = realTimeStart + crossFadeLength;
		// Volume step per 0.05 s tick; a 2 s fade gives 40 ticks of 0.025. Real time is used, so
		// the fade ignores Time.timeScale.
		float volumePerTime = 1 / (crossFadeLength / 0.05f);
		
		while(Time.realtimeSinceStartup < realTimeEnd)
		{
			for(int i=0; i<2; i++)
			{
				if(sourceControlProcess[i] == 0)
				{
					sourceControlVolume[i] -= volumePerTime;
				}
				else if(sourceControlProcess[i] == 1)
				{
					sourceControlVolume[i] += volumePerTime;
				}
			}
			yield return new WaitForSecondsRealtime(0.05f);
		}
		
		
		// Final values snap to 0 or 1 and fading-out sources are stopped. This also covers a zero
		// length, where the loop never runs.
		for(int i=0; i<2; i++)
		{
			if(sourceControlProcess[i] == 0)
			{
				sourceControlVolume[i] = 0;
				sourceControl[i].Stop();
			}
			else if(sourceControlProcess[i] == 1)
			{
				sourceControlVolume[i] = 1;
			}
		}
		
	}
	
	
	void ClearProcess()
	{
		// Cancels any earlier crossfade, then stops the non-current source unless it is marked to
		// fade out.
		StopAllCoroutines();
		
		if(activeSourceControl == 0)
		{
			if(sourceControlProcess[1] != 0)
			{
				sourceControlVolume[1] = 0;
				sourceControl[1].Stop();
			}
		}
		else if(sourceControlProcess[0] != 0)
		{
			sourceControlVolume[0] = 0;
			sourceControl[0].Stop();
		}
	}
	
	public enum Tracks
	{
		None = 0,
		Track01 = 1,
		Track02 = 2,
		Track05 = 5,
		Track06 = 6,
		Track07 = 7,
		Track09 = 9,
		Track10 = 10,
		Track11 = 11,
		Track13 = 13,
		Track14 = 14,
		Track40 = 40
	}
	
}
