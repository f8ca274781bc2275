/*
 * Represents one timed status effect on a character and derives its display data from the numeric
 * state code. The constructor can pull a localized name and description from Client. It records
 * the level and the start and end times, builds the effect prefab path from the code, and asks the
 * static getAbnormalStateEfxStyle for a display style. When icons are requested, it also loads the
 * icon from an asset bundle and gives the instance its own copy of a HUD material, which is loaded
 * once into a static field shared by every instance.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AbnormalState
{
    #region Variable(s)
    /// <summary>
    /// The numeric values are used directly in asset names and in the range checks of
    /// getAbnormalStateEfxStyle, so changing one points the effect at other assets or moves it to
    /// another style bucket. bleedStop has no explicit value and therefore takes 307, one more than
    /// WitchSpecialSkill.
    /// </summary>
    public enum states
    {   None                = 0,
        Flashed             = 1,
        Cursed              = 2,
        Burnt               = 3,
        Tangled             = 4,
        Earthlocked         = 5,
        Venomed             = 6,
        Windcutted          = 7,
        Shocked             = 8,
        Frozen              = 9,
        Frostbitten         = 20,
        Injured             = 21,
        Confused            = 22,
        Silenced            = 23,
        Blinded             = 24,
        Slept               = 25,
        Frenzy              = 26,
        Petrified           = 27,
        Pierced             = 28,
        Aged                = 29,
        Bleeding            = 30,
        Immobile            = 31,
        Stunned             = 32,
        Strained            = 33,
        MoveSlow            = 34,
        Fractured           = 35,
        Weaken              = 36,
        DefDown             = 37,
        AtkDown             = 38,
        NoDown              = 39,
        Float               = 40,
        Heavy               = 41,
        AtkUp               = 42,
        DefUp               = 43,
        RageMode            = 44,
        FocusedDefense      = 45,
        UnHurt              = 99,
        AssaultCommand      = 101,
        DefensiveCommand    = 102,
        Perseverance        = 103,
        FinalFortune        = 104,
        Bloodlust           = 105,
        BladeFlow           = 106,
        Aiming              = 203,
        ScoutSpecialSkill   = 204,
        FocusBurst          = 205,
        ElementOverflow     = 303,
        FlowSpark           = 304,
        MagicalAffinity     = 305,
        WitchSpecialSkill   = 306,
        bleedStop,
    }
    public states state;

    public enum effectStyles
    {   None,
        Emoticon,
        Overhead,
        Aura,
        Onground,
        Onscreen
    }

    public string name;
    public string description;
    public int level            = 0;
    /// <summary>
    /// Both timestamps are in seconds: startTimeStamp is filled from Time.time at construction,
    /// while endTimeStamp is stored exactly as the caller passes it.
    /// </summary>
    public float startTimeStamp = 0;
    public float endTimeStamp   = 0;

    public string effect;
    /// <summary>
    /// The default is effectStyles.None (value 0); the constructor always replaces it.
    /// </summary>
    public effectStyles effectStyle = new effectStyles();
    public Texture2D icon;
    public Material material;
    #endregion

    /// <summary>
    /// Shared source for every instance's HUD material; the first constructor call with loadIcon
    /// set loads it, and later calls reuse it while it is not null.
    /// </summary>
    private static Material sourceMaterial;

    public AbnormalState(states newState, int newLevel, float newEndTimeStamp, bool loadLocalizeData, bool loadIcon)
    {
        // Without localization, name and description stay null; with it, the table must hold both
        // keys, because ToString fails on a missing one.
        if (loadLocalizeData)
        {
            Hashtable data = Client.getAbnormalLocalizeData((int)newState);
            name = data["name"].ToString();
            description = data["description"].ToString();
        }
        state = newState;
        level = newLevel;
        startTimeStamp = Time.time;
        endTimeStamp = newEndTimeStamp;
        // The code is zero-padded to at least three digits: Burnt (3) gives objEfxAbn_003 and
        // Bloodlust (105) gives objEfxAbn_105.
        effect = "Efx/AbnormalState/Prefabs/objEfxAbn_"+string.Format("{0:000}", (int)newState);
        effectStyle = getAbnormalStateEfxStyle(state);
        if (loadIcon)
        {
            // Icon names use the same padding, so Shocked (8) becomes texIcon_Abn008 in the
            // abnormal icon folder.
            string texName = "texIcon_Abn" + string.Format("{0:000}", (int)state);
            icon = AssetBundleLoader.LoadBundle<Texture2D>("bb_ui_ico.unity3d", texName, "Assets/Bundles/GUI/Icons/Abnormal/" + texName + ".tga") as Texture2D;
            if (sourceMaterial == null)
            {
                sourceMaterial = Resources.Load("GUI/Materials/HUDAbnormal/matHUDAbnormal_SlotTime") as Material;
            }
            // Copying the cached source means property changes on this instance's material leave
            // the shared source and other instances untouched.
            material = new Material(sourceMaterial);
        }
    }

    /// <summary>
    /// Buckets codes by numeric range (below 20, 20-29, 30-39, 40-99, 100-199, 200-299, 300-399),
    /// then matches individual states inside the bucket; a code that matches nothing in its bucket
    /// falls through to None. For example, Blinded (24) lands in the second bucket and returns
    /// Onscreen, and Stunned (32) returns Overhead.
    /// </summary>
    public static effectStyles getAbnormalStateEfxStyle(states state)
    {
        // Every code below 20 maps to Onground without further checks, including None (0).
        if ((int)state < 20)
        {// debuff type1 ---------------------------------
            return effectStyles.Onground;
        }
        else if ((int)state < 100)
        {
            if ((int)state < 30)
            {// debuff type2 ---------------------------------
                if (state == states.Frostbitten)
                {   return effectStyles.Onground;       }
                else if (state == states.Injured)
                {   return effectStyles.Emoticon;       }
                else if (state == states.Confused)
                {   return effectStyles.Overhead;       }
                else if (state == states.Silenced)
                {   return effectStyles.Emoticon;       }
                else if (state == states.Blinded)
                {   return effectStyles.Onscreen;       }
                else if (state == states.Slept)
                {   return effectStyles.Emoticon;       }
                else if (state == states.Frenzy)
                {   return effectStyles.Aura;       }
                else if (state == states.Petrified)
                {   return effectStyles.Aura;       }
                else if (state == states.Pierced)
                {   return effectStyles.Aura;       }
                else if (state == states.Aged)
                {   return effectStyles.Aura;       }
            }
            else if ((int)state < 40)
            {// debuff type3 ---------------------------------
                if (state == states.Bleeding)
                {   return effectStyles.Aura;       }
                else if (state == states.Immobile)
                {   return effectStyles.Onground;       }
                else if (state == states.Stunned)
                {   return effectStyles.Overhead;       }
                else if (state == states.Strained)
                {   return effectStyles.Onground;       }
                else if (state == states.MoveSlow)
                {   return effectStyles.Onground;       }
                else if (state == states.Fractured)
                {   return effectStyles.Emoticon;       }
                else if (state == states.Weaken)
                {   return effectStyles.Emoticon;       }
                else if (state == states.DefDown)
                {   return effectStyles.Emoticon;       }
                else if (state == states.AtkDown)
                {   return effectStyles.Emoticon;       }
                else if (state == states.NoDown)
                {   return effectStyles.Emoticon;       }
                
            } else
            {// cc type ---------------------------------
                // This branch covers codes 40 to 99, so UnHurt (99) is matched here alongside the
                // 40-45 states, and all of them use Emoticon.
                if (state == states.Float)
                {   return effectStyles.Emoticon;       }
                else if (state == states.Heavy)
                {   return effectStyles.Emoticon;       }
                else if (state == states.AtkUp)
                {   return effectStyles.Emoticon;       }
                else if (state == states.DefUp)
                {   return effectStyles.Emoticon;       }
                else if (state == states.RageMode)
                {   return effectStyles.Emoticon;       }
                else if (state == states.FocusedDefense)
                {   return effectStyles.Emoticon;       }
                else if (state == states.UnHurt)
                {   return effectStyles.Emoticon;       }
            }
        }
        else if ((int)state < 200)
        {// buff1 ---------------------------------
            if (state == states.AssaultCommand)
            {   return effectStyles.Aura;       }
            else if (state == states.DefensiveCommand)
            {   return effectStyles.Aura;       }
            else if (state == states.Perseverance)
            {   return effectStyles.None;       }
            else if (state == states.FinalFortune)
            {   return effectStyles.None;       }
            else if (state == states.Bloodlust)
            {   return effectStyles.None;       }
            else if (state == states.BladeFlow)
            {   return effectStyles.None;       }
        }
        else if ((int)state < 300)
        {// buff2 ---------------------------------
            if (state == states.Aiming)
            {   return effectStyles.None;       }
            else if (state == states.ScoutSpecialSkill)
            {   return effectStyles.None;       }
            else if (state == states.FocusBurst)
            {   return effectStyles.Aura;       }
        }
        else if ((int)state < 400)
        {
            // Every named state in the 300 range returns None, the same as the fall-through, so
            // bleedStop (307) also ends up with None.
            if (state == states.ElementOverflow)
            { return effectStyles.None; }
            else if (state == states.FlowSpark)
            { return effectStyles.None; }
            else if (state == states.MagicalAffinity)
            { return effectStyles.None; }
            else if (state == states.WitchSpecialSkill)
            { return effectStyles.None; }
        }
        // Reached for codes of 400 and above, and for codes inside a bucket that no branch names,
        // such as 46 to 98.
        return effectStyles.None;
    }
}
