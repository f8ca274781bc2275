/*
 * Loads the UI sound effects once from Resources and plays them through a small pool of 2D
 * AudioSources parented to a root the caller supplies. Initialize must run before Play, because it
 * fills the static clip dictionary and creates the sources that Play reads. Play rotates through
 * the sources, so consecutive sounds land on different sources instead of all sharing one.
 */
using System.Collections.Generic;
using UnityEngine;

public class UISound
{
    /// <summary>
    /// The member name, not its number, forms the resource path: MainButton loads
    /// "Sound/SFX/sfxUI_MainButton". Renaming a member therefore needs the matching asset renamed
    /// too.
    /// </summary>
    public enum Clips : int {
		None = 0,
		MainButton = 1,
		SubButton = 2,
		MenuButton = 3,
		TabButton = 4,
		ListButton = 5,
		SlotButton = 6,
		EquipButton = 10,
		UnequipButton = 11,
		RewardBeru = 20,
		Craft = 30,
		Upgrade = 31,
		GetBeru = 35,
		QuestComplete = 40,
		OverdriveStart = 50,
		BossDead = 55,
		Notice = 100
	}
	
    /// <summary>
    /// Only Initialize fills this, and Play indexes it directly. Any clip passed to Play must have
    /// been added here, and None never is.
    /// </summary>
    public static Dictionary<Clips, AudioClip> sounds = new Dictionary<Clips, AudioClip>();

    static readonly int audioSourceTotal = 4;
    public static AudioSource[] audioSources;
    /// <summary>
    /// Index of the source the next Play uses; it cycles through 0 to 3.
    /// </summary>
    static int audioSourceCurrent = 0;

    /// <summary>
    /// Call this once: Dictionary.Add throws on a key that is already present, so a second call
    /// fails at the first clip.
    /// </summary>
    public static void Initialize(GameObject root)
    {
        sounds.Add(Clips.MainButton, Resources.Load<AudioClip>("Sound/SFX/sfxUI_" + Clips.MainButton.ToString()));
        sounds.Add(Clips.SubButton, Resources.Load<AudioClip>("Sound/SFX/sfxUI_" + Clips.SubButton.ToString()));
        sounds.Add(Clips.MenuButton, Resources.Load<AudioClip>("Sound/SFX/sfxUI_" + Clips.MenuButton.ToString()));
        sounds.Add(Clips.TabButton, Resources.Load<AudioClip>("Sound/SFX/sfxUI_" + Clips.TabButton.ToString()));
        sounds.Add(Clips.ListButton, Resources.Load<AudioClip>("Sound/SFX/sfxUI_" + Clips.ListButton.ToString()));
        sounds.Add(Clips.SlotButton, Resources.Load<AudioClip>("Sound/SFX/sfxUI_" + Clips.SlotButton.ToString()));
        sounds.Add(Clips.EquipButton, Resources.Load<AudioClip>("Sound/SFX/sfxUI_" + Clips.EquipButton.ToString()));
        sounds.Add(Clips.UnequipButton, Resources.Load<AudioClip>("Sound/SFX/sfxUI_" + Clips.UnequipButton.ToString()));

        sounds.Add(Clips.RewardBeru, Resources.Load<AudioClip>("Sound/SFX/sfxUI_" + Clips.RewardBeru.ToString()));
        sounds.Add(Clips.Craft, Resources.Load<AudioClip>("Sound/SFX/sfxUI_" + Clips.Craft.ToString()));
        sounds.Add(Clips.Upgrade, Resources.Load<AudioClip>("Sound/SFX/sfxUI_" + Clips.Upgrade.ToString()));
        sounds.Add(Clips.GetBeru, Resources.Load<AudioClip>("Sound/SFX/sfxUI_" + Clips.GetBeru.ToString()));
        sounds.Add(Clips.QuestComplete, Resources.Load<AudioClip>("Sound/SFX/sfxUI_" + Clips.QuestComplete.ToString()));
        sounds.Add(Clips.OverdriveStart, Resources.Load<AudioClip>("Sound/SFX/sfxUI_" + Clips.OverdriveStart.ToString()));
        sounds.Add(Clips.BossDead, Resources.Load<AudioClip>("Sound/SFX/sfxUI_" + Clips.BossDead.ToString()));

        sounds.Add(Clips.Notice, Resources.Load<AudioClip>("Sound/SFX/sfxUI_" + Clips.Notice.ToString()));

        // Each source bypasses effects, listener effects and reverb zones and has spatialBlend 0,
        // so it plays as flat 2D sound wherever root sits. Volume and mute are copied from the
        // user config when the source is created.
        audioSources = new AudioSource[audioSourceTotal];

        for (int i = 0; i < audioSourceTotal; i++)
        {
            GameObject objectAudio = new GameObject("UIsfx" + i);
            objectAudio.transform.SetParent(root.transform);
            objectAudio.transform.localPosition = Vector3.zero;
            audioSources[i] = objectAudio.AddComponent<AudioSource>();
            audioSources[i].bypassEffects = true;
            audioSources[i].bypassListenerEffects = true;
            audioSources[i].bypassReverbZones = true;
            audioSources[i].volume = Config.userConfig.sfxVolume;
            audioSources[i].mute = !Config.userConfig.sfxEnabled;
            audioSources[i].spatialBlend = 0f;
        }
    }

    public static void Play(Clips sfxClip)
    {
        // When sfx is disabled nothing plays, and the rotation index stays where it was.
        if (Config.userConfig.sfxEnabled)
        {
            audioSources[audioSourceCurrent].PlayOneShot(sounds[sfxClip], Config.userConfig.sfxVolume);

            // After playing on source 3 the index wraps back to 0.
            audioSourceCurrent++;
            if (audioSourceCurrent >= audioSourceTotal)
            {
                audioSourceCurrent = 0;
            }
        }
    }
}
