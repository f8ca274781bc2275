/*
 * Describes one emote: its type, icon and localized name. The constructor loads the icon from a
 * bundle using the type number padded to three digits, so Clap (4) loads texIcon_Emo004, and it
 * takes the name from Client.
 */
using UnityEngine;

public class Emotion
{
    #region Variable(s)
    public enum Modes
    {
        Once,
        Stance
    }

    public enum Types
    {
        None,
        Sit,
        LiftWeapon,
        SayHi,
        Clap,
        Laugh,
        Agree,
        Bow,
        Happy,
        Try,
        No,
        Angry,
        Facepalm
    }

    /// <summary>
    /// Chat commands listed in the same order as Types, 13 entries each, so commands[(int)type]
    /// gives a type's command.
    /// </summary>
    public static readonly string[] commands = { "/na", "/sit", "/act", "/hi", "/clap", "/lol", "/yes", "/bow", "/happy", "/try", "/no", "/angry", "/facepalm" };
    
    public Types type;
    public Texture2D icon;
    public string name = string.Empty;
    #endregion

    public Emotion(Types newType)
    {
        type = newType;
        string texName = "texIcon_Emo"+ string.Format("{0:000}", (int)type);
        icon        = AssetBundleLoader.LoadBundle<Texture2D>("bb_ui_ico.unity3d", texName, "Assets/Bundles/GUI/Icons/Emotions/texIcon_Emo" + string.Format("{0:000}", (int)type) + ".png") as Texture2D; ;
        name        = Client.getEmotionLocalizeName(type);
    }

    public void updateName()
    {   name = Client.getEmotionLocalizeName(type); }
}
