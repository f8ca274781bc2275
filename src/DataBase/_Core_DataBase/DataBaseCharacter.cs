/*
 * Holds one character class's data asset: base stats, weapon trigger shapes and string-keyed
 * action and motion tables, together with static lookup tables per class. ActionData is built from
 * a dbActionElement. It copies that element's settings and pairs each optional resource with a
 * boolean flag, so runtime code can test the flag instead of checking for empty values. The static
 * helpers map a types value to a key string, an icon texture, a persons value or fixed ID lists.
 * The ID-list helpers return an empty array for any class value they do not handle.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
[DataBase.Setting("DataBase/Character/", "dbCharacter{0:0000}", false, 1)]
public class DataBaseCharacter : DataBase
{
    // All data classes that manage characters's data.
    public static readonly string[] shortNames = new string[]{"None","Ala","Elo","Ste","Nen","Luk","Kar","Syn"};

    // Hair Colors
    public static readonly Color[] hairColors =
        {
            new Color (1.0f, 1.0f, 1.0f, 1.0f),
            new Color (0.1f, 0.1f, 0.1f, 1.0f),
            new Color (0.5f, 0.5f, 0.5f, 1.0f),
            new Color (1.0f, 0.784f, 0.313f, 1.0f),
            new Color (1.0f, 0.901f, 0.686f, 1.0f),
            new Color (1.0f, 0.392f, 0.117f, 1.0f),
            new Color (1.0f, 0.705f, 0.392f, 1.0f),
            new Color (0.831f, 0.0f, 0.0f, 1.0f),
            new Color (1.0f, 0.27f, 0.27f, 1.0f),
            new Color (0.89f, 0.282f, 0.478f, 1.0f),
            new Color (1.0f, 0.447f, 0.643f, 1.0f),
            new Color (0.705f, 0.0f, 1.0f, 1.0f),
            new Color (0.847f, 0.486f, 1.0f, 1.0f),
            new Color (0.0f, 0.4f, 1.0f, 1.0f),
            new Color (0.47f, 0.682f, 1.0f, 1.0f),
            new Color (0.0f, 0.796f, 0.662f, 1.0f),
            new Color (0.129f, 0.925f, 0.792f, 1.0f),
            new Color (0.392f, 0.258f, 0.176f, 1.0f),
            new Color (0.568f, 0.454f, 0.384f, 1.0f),
            new Color (0.215f, 0.784f, 0.039f, 1.0f),
            new Color (0.482f, 0.976f, 0.329f, 1.0f)
        };

    /// <summary>
    /// Both dictionaries start empty in the constructor, and nothing in this class adds to them.
    /// </summary>
    public Dictionary<string, ActionData> actions;
    public Dictionary<string, UnitMotionCurve> motionCurves;

    // Stats.
    public types statusType;

    /// <summary>
    /// Base stats, each defaulting to 1 in the constructor, except critical rate, which starts at
    /// 10.
    /// </summary>
    public int statusBaseHP;
    public float statusBaseHPRegeneration;
    public int statusBaseAttack;
    public int statusBaseDefense;
    public int statusBaseCriticalRate;
    /// <summary>
    /// Growth settings come in constant and percentage pairs for HP, attack and defense, and all of
    /// them default to 1.
    /// </summary>
    public int statusGrowthHPConstant;
    public float statusGrowthHPPercentage;
    public int statusGrowthAttackConstant;
    public float statusGrowthAttackPercentage;
    public int statusGrowthDefenseConstant;
    public float statusGrowthDefensePercentage;

    // Combat.
    public bool configCombatRWpn;

    /// <summary>
    /// The right-hand weapon trigger is described by a centre, radius and height; the constructor
    /// resets only the centre, to Vector3.zero.
    /// </summary>
    public Vector3 configCombatRWpn_TriggerCenter;
    public float configCombatRWpn_TriggerRadius;
    public float configCombatRWpn_TriggerHeight;
    public bool configCombatLWpn;
    /// <summary>
    /// Left-hand counterpart of the right weapon trigger fields; only its centre is set by the
    /// constructor.
    /// </summary>
    public Vector3 configCombatLWpn_TriggerCenter;
    public float configCombatLWpn_TriggerRadius;
    public float configCombatLWpn_TriggerHeight;

    /// <summary>
    /// These fields are static, so every instance and every caller see the same three-entry ID
    /// tables.
    /// </summary>
    public static int[] defaultWeapon = { 300000, 301000, 302000 };
    public static int[] defaultEquipment = { 350000, 351000, 352000 };
    public static int[] defaultWeaponAvatar = { 300009, 301009, 302009 };
    public static int[] defaultEquipmentAvatar = { 350009, 351009, 352009 };

    /// <summary>
    /// Sets only the collections and numeric defaults; the combat flags and trigger sizes keep
    /// their type defaults until the asset data overwrites them.
    /// </summary>
    public DataBaseCharacter()
    {
        actions = new Dictionary<string, ActionData>();
        motionCurves = new Dictionary<string, UnitMotionCurve>();
        statusBaseHP = 1;
        statusBaseHPRegeneration = 1.0f;
        statusBaseAttack = 1;
        statusBaseDefense = 1;
        statusBaseCriticalRate = 10;
        statusGrowthHPConstant = 1;
        statusGrowthHPPercentage = 1.0f;
        statusGrowthAttackConstant = 1;
        statusGrowthAttackPercentage = 1.0f;
        statusGrowthDefenseConstant = 1;
        statusGrowthDefensePercentage = 1.0f;
        configCombatRWpn_TriggerCenter = Vector3.zero;
        configCombatLWpn_TriggerCenter = Vector3.zero;
    }

    /// <summary>
    /// Runtime copy of one action's settings. Arrays for effects, reactions, charges and combos
    /// stay null whenever their matching flag is false, so code that reads them must test the flag
    /// first.
    /// </summary>
    [Serializable]
    public class ActionData
    {
        /// <summary>
        /// One outgoing combo link: the key of the target action and the style of the link. It is
        /// stored by value in the combo dictionary under that same key.
        /// </summary>
        public struct comboData
        {
            public string key;
            public dbActionParametric.ComboStyleTypes style;
        }

        public string name;
        public string anim;
        public string animEnd;
        public bool animEndFlag;
        public string animLanding;
        public bool animLandingFlag;
        public string sfx;
        public bool sfxFlag;
        public float sfxDelayTime;
        public string voice;
        public bool voiceFlag;
        public float voiceDelayTime;
        public bool overrideDamageSFX;
        public bool overrideDamageSFXOnElement;
        public string[] efxOnce;
        public bool efxOnceFlag;
        public string[] efxTrigger;
        public bool efxTriggerFlag;
        public string[] efxLanding;
        public bool efxLandingFlag;
        public int[] efxOnDmg;
        public bool efxOnDmgFlag;
        public string efxTrail;
        public bool efxTrailFlag;
        public bool efxScreenSplashHard;
        public bool efxScreenSplashSoft;
        public bool efxCameraShake;
        /// <summary>
        /// Paired with multiHitPerTarget_Flag, which the constructor sets from this value.
        /// </summary>
        public int multiHitPerTarget;
        public bool multiHitPerTarget_Flag;
        public int multiDamagePerHit;
        public bool multiDamagePerHit_Flag;
        public bool splitCalculateSubHit;
        /// <summary>
        /// Copied straight from the element's combo type; it is separate from the combo dictionary
        /// below, which lists the actual links.
        /// </summary>
        public dbActionParametric.ComboTypes comboType;
        public bool consumeOverdriveGauge;
        public float speed;
        public float delay;
        public float mercenaryOffsetX;

        public bool obstruct;
        public bool landing;
        public bool trail;

        /// <summary>
        /// The fields from here to reactionCombo are meaningful only when reactionAvailable is
        /// true.
        /// </summary>
        public bool reactionAvailable;
        public Action.reactionEvent reactionEvent;
        public Action.reactionSide reactionSide;
        public Action.reactionType reactionType;
        public int reactionOnHit;
        public string reactionAnimation;
        public float reactionSpeed;
        public string[] reactionEfx;
        public bool reactionEfxFlag;
        public string reactionCombo;

        /// <summary>
        /// The charge fields that follow are filled only when chargeAvailable is true.
        /// </summary>
        public bool chargeAvailable;
        public Action.chargeType chargeType;
        public int chargeMaxTime;
        public string chargeAnimChargingGround;
        public string chargeAnimChargingAir;
        public string chargeAnimLaunchingGround;
        public string chargeAnimLaunchingAir;
        public string[] chargeEfxChargingGround;
        public bool chargeEfxChargingGroundFlag;
        public string[] chargeEfxChargingAir;
        public bool chargeEfxChargingAirFlag;
        public string[] chargeEfxLaunchingGround;
        public bool chargeEfxLaunchingGroundFlag;
        public string[] chargeEfxLaunchingAir;
        public bool chargeEfxLaunchingAirFlag;

        /// <summary>
        /// Camera settings are copied unconditionally, whatever the reaction or charge state.
        /// </summary>
        public CameraControl.OnDamageCameraViews onDamageCameraView;
        public float onDamageCameraViewDuration;
        public bool applyCameraViewByTime;
        public float applyCameraViewAtTime;

        public bool comboJumpEnabled;
        public bool comboOverrideCombineTypeToJump;
        public bool comboAvailable;
        /// <summary>
        /// The dictionary is null when comboAvailable is false.
        /// </summary>
        public Dictionary<string, comboData> combo;

        /// <summary>
        /// Copies fields from act in this order: names and audio, effect lists, hit and state
        /// options, reaction, charge, camera and finally combo settings.
        /// </summary>
        public ActionData(int chaType, dbActionElement act)
        {
            name = act.paramName;
            anim = act.paramAnimation;
            animEnd = act.paramAnimation_End;
            // The flag is true for any value other than the empty string. An empty animation name
            // therefore turns the optional end animation off, and animLanding, sfx and voice
            // follow the same rule.
            animEndFlag = animEnd != string.Empty;
            animLanding = act.paramAnimation_Landing;
            animLandingFlag = animLanding != string.Empty;
            sfx = act.paramSFX;
            sfxFlag = sfx != string.Empty;
            sfxDelayTime = act.paramSFX_DelayTime;
            voice = act.paramVoice;
            voiceFlag = voice != string.Empty;
            voiceDelayTime = act.paramVoice_DelayTime;
            overrideDamageSFX = act.paramSFX_OverrideDamageSFX;
            overrideDamageSFXOnElement = act.paramSFX_OverrideDamageSFXOnElement;

            // Efx.
            if (act.paramEfx_Start.Count > 0)
            {
                // ToArray makes a new array, so later changes to act's list do not reach this
                // action.
                efxOnce = act.paramEfx_Start.ToArray();
                efxOnceFlag = true;
            }
            else
            {
                // efxOnce stays null here; the false flag is the only signal that there is nothing
                // to play. The other effect lists below follow the same pattern.
                efxOnceFlag = false;
            }

            if (act.paramEfx_Trigger.Count > 0)
            {
                efxTrigger = act.paramEfx_Trigger.ToArray();
                efxTriggerFlag = true;
            }
            else
            {
                efxTriggerFlag = false;
            }

            if (act.paramEfx_Landing.Count > 0)
            {
                efxLanding = act.paramEfx_Landing.ToArray();
                efxLandingFlag = true;
            }
            else
            {
                efxLandingFlag = false;
            }

            if (act.paramEfx_OnDamage.Count > 0)
            {

                efxOnDmg = act.paramEfx_OnDamage.ToArray();
                efxOnDmgFlag = true;
            }
            else
            {
                efxOnDmgFlag = false;
            }

            // The trail material uses the empty-string test instead of a count, because it is a
            // single string rather than a list.
            if (act.paramEfx_TrailCustomMaterial != string.Empty)
            {
                efxTrail = act.paramEfx_TrailCustomMaterial;
                efxTrailFlag = true;
            }
            else
            {
                efxTrailFlag = false;
            }

            efxScreenSplashHard = act.paramEfx_ScreenSplashHard;
            efxScreenSplashSoft = act.paramEfx_ScreenSplashSoft;
            efxCameraShake = act.paramEfx_CameraShake;

            multiHitPerTarget = act.paramState_MulHitPerTarget;
            // For example, 3 hits per target sets the flag, while 1 or 0 leaves it false.
            multiHitPerTarget_Flag = (multiHitPerTarget > 1);
            splitCalculateSubHit = act.paramState_SplitCalculateSubHit;

            comboType = act.paramState_ComboType;

            consumeOverdriveGauge = act.paramState_ConsumeOverdriveGauge;

            speed = act.paramState_Speed;
            delay = act.paramState_Delay;

            mercenaryOffsetX = act.paramState_MercenaryOffsetX;

            obstruct = act.paramOption_Obstruct;
            landing = act.paramOption_StopToLanding;
            trail = act.paramEfx_TrailEnabled;

            // Reaction fields are copied only when an event is set. With
            // Action.reactionEvent.None, only reactionAvailable is written and the other reaction
            // fields keep their defaults.
            if (act.paramReaction_Event != Action.reactionEvent.None)
            {
                reactionAvailable = true;

                reactionEvent = act.paramReaction_Event;
                reactionSide = act.paramReaction_Side;
                reactionType = act.paramReaction_Type;
                reactionOnHit = act.paramReaction_OnHit;
                reactionAnimation = act.paramReaction_Animation;
                reactionSpeed = act.paramReaction_Speed;

                if (act.paramReaction_Efx.Count > 0)
                {
                    reactionEfx = act.paramReaction_Efx.ToArray();
                    reactionEfxFlag = true;
                }
                else
                {
                    reactionEfxFlag = false;
                }

                // Only the target key of the reaction combo is kept, not the rest of that combo
                // object.
                reactionCombo = act.paramReaction_Combo.targetKey;
            }
            else
            {
                reactionAvailable = false;
            }

            // Read Charge.
            if (act.paramCharge_Type != Action.chargeType.None)
            {
                // Charge data works like the reaction block: a chargeType of None turns the whole
                // block off.
                chargeAvailable = true;

                chargeType = act.paramCharge_Type;
                chargeMaxTime = act.paramCharge_MaxTime;
                chargeAnimChargingGround = act.paramCharge_Animation_ChargingGround;
                chargeAnimChargingAir = act.paramCharge_Animation_ChargingAir;
                chargeAnimLaunchingGround = act.paramCharge_Animation_LaunchingGround;
                chargeAnimLaunchingAir = act.paramCharge_Animation_LaunchingAir;

                if (act.paramCharge_Efx_ChargingGround.Count > 0)
                {
                    chargeEfxChargingGround = act.paramCharge_Efx_ChargingGround.ToArray();
                    chargeEfxChargingGroundFlag = true;
                }
                else
                {
                    chargeEfxChargingGroundFlag = false;
                }

                if (act.paramCharge_Efx_ChargingAir.Count > 0)
                {
                    chargeEfxChargingAir = act.paramCharge_Efx_ChargingAir.ToArray();
                    chargeEfxChargingAirFlag = true;
                }
                else
                {
                    chargeEfxChargingAirFlag = false;
                }

                if (act.paramCharge_Efx_LaunchingGround.Count > 0)
                {
                    chargeEfxLaunchingGround = act.paramCharge_Efx_LaunchingGround.ToArray();
                    chargeEfxLaunchingGroundFlag = true;
                }
                else
                {
                    chargeEfxLaunchingGroundFlag = false;
                }

                if (act.paramCharge_Efx_LaunchingAir.Count > 0)
                {
                    chargeEfxLaunchingAir = act.paramCharge_Efx_LaunchingAir.ToArray();
                    chargeEfxLaunchingAirFlag = true;
                }
                else
                {
                    chargeEfxLaunchingAirFlag = false;
                }
            }
            else
            {
                // Unlike the reaction branch, this path also stores the None type itself alongside
                // the false availability flag.
                chargeType = Action.chargeType.None;
                chargeAvailable = false;
            }

            // Read OnDamage camera view settings.
            onDamageCameraView = act.paramEfx_OnDamageCameraView;
            onDamageCameraViewDuration = act.paramEfx_OnDamageCameraViewDuration;

            // Read ApplyCameraViewByTime settings.
            applyCameraViewByTime = act.paramEfx_ApplyCameraViewByTime;
            applyCameraViewAtTime = act.paramEfx_ApplyCameraViewAtTime;

            // This option is copied even when act has no combos.
            comboOverrideCombineTypeToJump = act.paramCombo_OverrideCombineTypeToJump;
            // The combo dictionary is created only when act has combos; otherwise combo stays null
            // and comboAvailable is false.
            if (act.combos.Count > 0)
            {
                comboAvailable = true;

                combo = new Dictionary<string, comboData>();
                for (int i = 0; i < act.combos.Count; ++i)
                {
                    comboData cm;
                    cm.key = act.combos[i].targetName;
                    cm.style = act.combos[i].styleType;

                    // A repeated target name is logged together with the action name and skipped,
                    // so the first link to a key wins. If two combos target the same key, only the
                    // first one's style is kept.
                    if (combo.ContainsKey(cm.key))
                    {
                        DebugX.LogError(name + " " + cm.key);
                    }
                    else
                    {
                        combo.Add(cm.key, cm);
                    }
                }
            }
            else
            {
                comboAvailable = false;
            }
        }

        /// <summary>
        /// Splits data on commas and returns the pieces in order. For example, "a,b" gives [a, b],
        /// "a,,b" keeps an empty middle entry, and an empty string gives one empty entry.
        /// </summary>
        private string[] getEfxArray(string classKey, string data)
        {
            string[] dMain = data.Split(',');

            List<string> dSub = new List<string>();
            for (int k = 0; k < dMain.Length; ++k)
            {
                dSub.Add(dMain[k]);
            }

            return dSub.ToArray();
        }

        /// <summary>
        /// Splits the same way as getEfxArray; an input with no comma, such as "x", yields a
        /// one-element array.
        /// </summary>
        private string[] getDamageEfxArray(string classKey, string data)
        {
            string[] dMain = data.Split(',');

            List<string> dSub = new List<string>();
            for (int k = 0; k < dMain.Length; ++k)
            {
                dSub.Add(dMain[k]);
            }

            return dSub.ToArray();
        }

    }

    /// <summary>
    /// Only the three base classes have keys; None and the All* group values fall through to
    /// "0000".
    /// </summary>
    public static string getTypeKey(types type)
    {
        switch (type)
        {
            case types.Swordsman:
                return "0100";
            case types.Archer:
                return "0200";
            case types.Magician:
                return "0300";
        }

        return "0000";
    }

    public static Texture2D getTypeIcon(types chaType)
    {
        // The class value is zero-padded to four digits, so Archer (200) loads
        // GUI/Icons/Class/texClassIcon_0200. The result is null if no asset exists at that path or
        // if the asset is not a Texture2D.
        return Resources.Load("GUI/Icons/Class/texClassIcon_" + string.Format("{0:0000}", ((int)chaType))) as Texture2D;
    }

    public enum abilityMoves
    {
        None,
        Sprint,
        DoubleJump,
        Float,
        HighJump,
        Warp,
        Slide,
        AirDash
    }

    /// <summary>
    /// The values are explicit, which places Hurt at 100, apart from the 0 to 3 run.
    /// </summary>
    public enum emotions
    {
        Normal = 0,
        Blink1 = 1,
        Blink2 = 2,
        CloseEye = 3,
        Hurt = 100
    }

    public enum exitTypes
    {
        Disappear,
        Warp,
    }

    public enum locateTypes
    {
        Position,
        StartPoint,
    }


    /// <summary>
    /// Character names.
    /// Can only be Alan Elona Stella Nene Luke Karl Syne All.
    /// DO NOT MODIFY !!
    /// </summary>
    public enum persons
    {
        None = 0,
        Alan = 1,
        Elona = 2,
        Stella = 3,
        Nene = 4,
        Luke = 5,
        Karl = 6,
        Syne = 7,
        All = 99,
    }

    /// <summary>
    /// Relies on types being laid out in blocks of 100. Archer (200) is not below 200 but is below
    /// 300, so it maps to Elona. None (0) passes the first test and maps to Alan, and AllClass
    /// (9900) fails every test and maps to All.
    /// </summary>
    public static persons getPersonByType(types type)
    {
        if ((int)type < 200) return persons.Alan;
        else if ((int)type < 300) return persons.Elona;
        else if ((int)type < 400) return persons.Stella;
        else if ((int)type < 500) return persons.Nene;
        else if ((int)type < 600) return persons.Luke;
        else if ((int)type < 700) return persons.Karl;
        else if ((int)type < 800) return persons.Syne;
        else return persons.All;
    }

    /// <summary>
    /// Character class.
    /// </summary>
    public enum types
    {
        None = 0,
        /// <summary>
        /// Each base class is a multiple of 100, with its All* group at the same hundred plus 99.
        /// Range checks such as getPersonByType therefore put both into one block; for example,
        /// AllSwordsmanClass (199) maps to Alan, like Swordsman.
        /// </summary>
        Swordsman = 100,
        AllSwordsmanClass = 199,
        Archer = 200,
        AllArcherClass = 299,
        Magician = 300,
        AllMagicianClass = 399,
        AllClass = 9900,
    }

    public enum parts
    {
        Head,
        Body
    }

    /// <summary>
    /// A new array is returned on each call, so callers may change it freely; None and the All*
    /// values get an empty array.
    /// </summary>
    public static int[] getAttackCombos(types classType)
    {
        
        if (classType == types.Swordsman) { return new int[] { 100000000, 100010000 }; }
        else if (classType == types.Archer) { return new int[] { 200000000, 200010000 }; }
        else if (classType == types.Magician) { return new int[] { 300000000, 300010000 }; }
        return new int[0];
    }

    public static int[] getOverdriveCombos(types classType)
    {
        if (classType == types.Swordsman) { return new int[] { 100050000, 100050010 }; }
        else if (classType == types.Archer) { return new int[] { 200050000, 200050010 }; }
        else if (classType == types.Magician) { return new int[] { 300050000, 300050010 }; }
        return new int[0];
    }

    /// <summary>
    /// Each base class gets two ranges, the same count as getAttackCombos returns for it; any other
    /// value gives an empty array.
    /// </summary>
    public static float[] getAttackCombosRange(types classType)
    {
        
        if (classType == types.Swordsman) { return new float[] { 2.0f, 2.0f }; }
        else if (classType == types.Archer) { return new float[] { 1.5f, 1.5f }; }
        else if (classType == types.Magician) { return new float[] { 1.25f, 1.25f }; }
        return new float[0];
    }

    public static int[] getDamagePoolList(types newChaType) 
    {
        // r starts as an empty array, so an unmatched class returns a zero-length array rather
        // than null. The list length differs by class: 4, 9 and 5 IDs.
        int[] r = new int[] { };
        if (newChaType == types.Swordsman)
        {
            r = new int[]
            {
                10000,10001,10002,10003
            };
        }
        else if (newChaType == types.Archer)
        {
            r = new int[]
            {
                1020000,
                1020020,
                1020025,
                1020026,
                20000,
                20020,
                20025,
                20026,
                20090
            };
        }
        else if (newChaType == types.Magician)
        {
            r = new int[]
            {
                1030000,
                1030020,
                30000,
                30020,
                30090
            };
        }

        return r;
    }

    public static int[] getSkillPassiveList(types classType)
    {
        // Seven passive IDs per base class; getSkillActiveList below returns six per class.
        if (classType == types.Swordsman) { return new int[] { 100100000, 100110000, 100120000, 100130000, 100140000, 100150000, 100160000 }; }
        else if (classType == types.Archer) { return new int[] { 200100000, 200110000, 200120000, 200130000, 200140000, 200150000, 200160000 }; }
        else if (classType == types.Magician) { return new int[] { 300100000, 300110000, 300120000, 300130000, 300140000, 300150000, 300160000 }; }
        return new int[0];
    }

    public static int[] getSkillActiveList(types classType)
    {
        if (classType == types.Swordsman) { return new int[] { 100400000, 100420000, 100430000, 100440000, 100450000, 100460000 }; }
        else if (classType == types.Archer) { return new int[] { 200400000, 200410000, 200420000, 200430000, 200440000, 200450000 }; }
        else if (classType == types.Magician) { return new int[] { 300400000, 300410000, 300420000, 300430000, 300440000, 300450000 }; }
        return new int[0];
    }

    /// <summary>
    /// Takes no class argument and returns the same six IDs to every caller.
    /// </summary>
    public static int[] getMercenarySkillPassiveList() { return new int[] { 900100000, 900110000, 900120000, 900130000, 900140000, 900150000 }; }

}
