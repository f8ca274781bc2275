/*
 * Holds the local player's client-side state in static fields, so every caller shares one copy and
 * no instance is ever created. Server values arrive through the rec* methods. Most of them store
 * the value as given, but the HP, GP, Exp and XP setters also refresh a derived percentage, and
 * recType derives Person from type. Hotkey cooldowns are routed by slot-index range into either
 * the active-skill arrays or the item arrays. Clear returns equipment, skills, hotkey setups and
 * emotions to their unassigned state, with -1 as the empty marker in every slot array.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;

public class Player
{
    public static int Id = 0;
    public static string Name = "Tester";
    public static DataBaseCharacter.persons Person = DataBaseCharacter.persons.Alan;
    public static DataBaseCharacter.types type = DataBaseCharacter.types.Swordsman;
    public static string Title = string.Empty;
    public static int Team = 0;

    public static int appearEyeColor = 0;
    public static int appearHairStyle = 0;
    public static int appearHairColor = 0;

    public static int Lv = 1;
    public static int Exp = 1;
    public static int ExpNext = 1;
    /// <summary>
    /// ExpPercent, HPPercent and GPPercent use a 0-100 scale, while XPPercent is a 0-1 fraction;
    /// see updateXPPercent.
    /// </summary>
    public static float ExpPercent = 0;
    public static float Lxp = 0;

    public static int HP = 1;
    public static int HPMax = 1;
    public static float HPPercent = 0;

    public static int GP = 100;
    public static int GPMax = 100;
    public static float GPPercent = 1;

    public static int XP = 0;
    public static int XPLevel = 0;
    public static float XPPercent = 0;

    public static int Stamina = 0;

    // 기본 배틀 스테터스 (스탯포인트로 조정 가능한 부분)
    public static int statusAttackMin = 1;
    public static int statusAttackMax = 1;
    public static int statusDefence = 1;
    public static int statusHitRate = 1;
    public static int statusCriticalRate = 1;
    public static int statusCriticalDamage = 1;
    public static int statusCriticalResist = 1;

    // 기본 배틀 스테터스 상승치
    public static int statusAttackPlus = 0;
    public static int statusDefencePlus = 0;
    public static int statusHitRatePlus = 0;
    public static int statusCriticalRatePlus = 0;
    public static int statusCriticalDamagePlus = 0;
    public static int statusCriticalResistPlus = 0;

    // 콤보스타일 계수
    public static int comboStyle_StrongLevel = 3;
    public static int comboStyle_RapidLevel = 3;
    public static int comboStyle_TechLevel = 3;

    #region Params
    // 파라미터 (특성치를 조합해 나온 값) 

    // HP
    public static int paramHPMax = 0;
    public static int paramHPBase = 0;
    public static float paramHPBonusPercent = 0;
    public static int paramHPBonusConstant = 0;
    public static int paramHPBonusTotal = 0;

    // GP
    public static int paramGPMax = 0;
    public static int paramGPBase = 0;
    public static float paramGPBonusPercent = 0;
    public static int paramGPBonusConstant = 0;
    public static int paramGPBonusTotal = 0;
    public static int paramGPRegenRate = 0;

    // 집계 : 저장용
    public static int paramAtkMin = 0;
    public static int paramAtkMax = 0;

    // Atk
    public static int paramAtkBaseMin = 0;
    public static int paramAtkBaseMax = 0;
    public static int paramAtkWpnBase = 0;
    public static float paramAtkWpnBonusPercent = 0;
    public static int paramAtkWpnTotal = 0;
    public static float paramAtkOptBonusPercent = 0;
    public static int paramAtkOptBonusConstant = 0;
    public static int paramAtkOptBonusTotal = 0;
    public static float paramAtkPassiveBonusPercent = 0;
    public static int paramAtkPassiveBonusConstant = 0;
    public static int paramAtkPassiveBonusTotal = 0;
    public static float paramAtkBuffBonusPercent = 0;
    public static int paramAtkBuffBonusConstant = 0;
    public static int paramAtkBuffBonusTotal = 0;

    // 원소 : 주변 레벨중 가장 높은 레벨의 타입과 레벨
    public static Element.types paramAtkElementType = Element.types.Physical;
    public static int paramAtkElementLevel = 0;

    // 명중
    public static int paramHitRate = 0;

    // 크리티컬
    public static int paramCriticalRate = 0;
    public static float paramCriticalDamage = 0;

    // DEF
    public static int paramDef = 0;
    public static int paramDefBase = 0;
    public static int paramDefEqmBase = 0;
    public static float paramDefEqmBonusPercent = 0;
    public static int paramDefEqmTotal = 0;
    public static float paramDefOptBonusPercent = 0;
    public static int paramDefOptBonusConstant = 0;
    public static int paramDefOptBonusTotal = 0;
    public static float paramDefPassiveBonusPercent = 0;
    public static int paramDefPassiveBonusConstant = 0;
    public static int paramDefPassiveBonusTotal = 0;
    public static float paramDefBuffBonusPercent = 0;
    public static int paramDefBuffBonusConstant = 0;
    public static int paramDefBuffBonusTotal = 0;
    public static Element.types paramDefElementType = Element.types.Physical;
    public static int paramDefElementLevel = 0;

    // 크리티컬 저항
    public static int paramCriticalResist = 0;

    // 상태이상 저항
    public static float paramHurtResist = 0;
    public static float paramBounceResist = 0;
    public static float paramRaiseResist = 0;

    // Stamina
    public static float paramStamina = 0;
    #endregion

    // 회피 쿨다운
    public static int dodgeCooldownStart = 0;
    public static int dodgeCooldownEnd = 0;
    public static float dodgeCooldownPercent = 1f;

    // 아바타 장비 show / hide
    public static bool showAvatarWeapon = true;
    public static bool showAvatarArmor = true;
    public static bool showAvatarHeadgear = true;
    public static bool showAvatarFairy = true;
    public static bool showAvatarFaceUpper = true;
    public static bool showAvatarFaceLower = true;
    public static bool showAvatarBackpack = true;

    // 아이템 인벤토리
    public static int inventorySlots = 24;
    /// <summary>
    /// Fixed cap of 300 slots; being readonly, it cannot be reassigned at runtime.
    /// </summary>
    public static readonly int inventorySlotsMax = 300;
    // 재화
    public static int Beru = 0;
    public static int Cash = 0;
    public static int storageSlots = 20;
    /// <summary>
    /// Five storage groups, each starting as an empty int list.
    /// </summary>
    public static List<int>[] storageGroupSlotList = new List<int>[] { new List<int>(), new List<int>(), new List<int>(), new List<int>(), new List<int>() };

	public static Dictionary<int, Skill> skillData = new Dictionary<int, Skill>();
	/// <summary>
	/// Two int lists of skill ids; Clear rebuilds both and puts skillExceedIndex back to 100000.
	/// </summary>
	public static List<int>[] skillList = new List<int>[] { new List<int>(), new List<int>() };
    public static int skillExceedIndex = 100000;

    // 스킬 구슬 재사용시간
    public static int specialSkillCooldownStart = 0;
    public static int specialSkillCooldownEnd = 0;

    // 스킬셋, 핫키셋 
    public static int setupSkillPassiveLimit = 6;
    public static int setupSkillActiveLimit = 6;
    public static int setupItemLimit = 6;

    /// <summary>
    /// Each setup array has six entries, matching the three limits above, and -1 marks an empty
    /// slot.
    /// </summary>
    public static int[] setupSkillPassive = new int[6] { -1, -1, -1, -1, -1, -1 };
    public static int[] setupSkillActive = new int[6] { -1, -1, -1, -1, -1, -1 };
    public static int[] setupItem = new int[6] { -1, -1, -1, -1, -1, -1 };

    /// <summary>
    /// Cooldown start/end pairs, one pair per active-skill slot. recPlayerHotkeyCooldown writes
    /// them for slot indexes from 100 upward, and recPlayerHotkeyCooldownReset zeroes them.
    /// </summary>
    public static int[] setupSkillActiveCooldownStart = new int[6] { 0, 0, 0, 0, 0, 0 };
    public static int[] setupSkillActiveCooldownEnd = new int[6] { 0, 0, 0, 0, 0, 0 };

    public static int[] setupItemCooldownStart = new int[6] { 0, 0, 0, 0, 0, 0 };
    public static int[] setupItemCooldownEnd = new int[6] { 0, 0, 0, 0, 0, 0 };

    /// <summary>
    /// Twelve ids, 1 to 12, one for each entry of emoSetup.
    /// </summary>
    private static readonly int[] emoDefaultList = new int[12] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
    public static Dictionary<int, Emotion> emoDatas = new Dictionary<int, Emotion>();
    public static List<int> emoList = new List<int>();
    /// <summary>
    /// -1 marks an unassigned emotion slot.
    /// </summary>
    public static int[] emoSetup = new int[12] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };

    // 거래
    public static ChaDirector requestTradeWithCharacter;
    public static bool tradePlayer_ConfirmStep1 = false;
    public static bool tradeTarget_ConfirmStep1 = false;
    public static int tradeSen_Beru = 0;
    public static int tradeRec_Beru = 0;

    public static int battleStatistic_HitCount = 0;
    public static int battleStatistic_HitTimeStamp = 0;
    public static int battleStatistic_HitTotalDamage = 0;
    public static int battleStatistic_Score = 0;
    public static int battleStatistic_ScoreTimeStamp = 0;
    public static int battleStatistic_TimeTotal = 0;
    public static int battleStatistic_TimeStart = 0;

    // Credit : Continue
    public static int creditContinue_Daily = 0;
    public static int creditContinue_Daily_Max = 0;
    public static int creditContinue_Extra = 0;
    public static int creditContinue_Extra_Max = 0;

    // Credit : 돋보기 리젠
    public static int shopItemMagnifyReward = 0;

    // Credit : Labyrinth
    public static int creditLabyrinth_Daily = 0;
    public static int creditLabyrinth_Daily_Max = 0;
    public static int creditLabyrinth_Extra = 0;
    public static int creditLabyrinth_Extra_Max = 0;

    public static void recId(int value)
    {
        Id = value;
    }

    public static void recName(string value)
    {
        Name = value;
    }

    /// <summary>
    /// The int is cast straight to the types enum, and Person is looked up from that same type, so
    /// the two agree after this call.
    /// </summary>
    public static void recType(int value)
    {
        type = (DataBaseCharacter.types)value;
        Person = DataBaseCharacter.getPersonByType((DataBaseCharacter.types)value);
    }

    public static void recTitle(int value)
    {
        // Stores the localized title text, not the numeric id, so the stored text stays in
        // whatever language was active when this was called.
        Title = Client.getLocalizeCharacterTitle(value);
    }

    public static void recTeam(int value)
    {
        Team = value;
    }

    public static void recEyeColor(int value)
    {
        appearEyeColor = value;
    }

    public static void recHairStyle(int value)
    {
        appearHairStyle = value;
    }

    public static void recHairColor(int value)
    {
        appearHairColor = value;
    }

    public static void recLevel(int value)
    {
        Lv = value;
    }

    public static void recExp(int value)
    {
        // Exp and ExpNext may arrive in either order; each setter recomputes ExpPercent, so the
        // value is right once both have been stored.
        Exp = value;
        updateExpPercent();
    }

    public static void recExpNext(int value)
    {
        // Values below 1 are raised to 1 (0 becomes 1), so updateExpPercent never divides by zero.
        ExpNext = (value >= 1) ? value : 1;
        updateExpPercent();
    }

    public static void updateExpPercent()
    {
        // Exp 50 with ExpNext 200 gives 25. An Exp above ExpNext gives more than 100, since
        // nothing clamps the result.
        ExpPercent = ((float)Exp / (float)ExpNext) * (float)100;
    }

    public static void recLxp(int value)
    {
        Lxp = value;
    }

    public static void recHP(int value)
    {
        HP = value;
        updateHPPercent();
    }

    public static void recHPMax(int value)
    {
        // Uses the same floor of 1 as ExpNext to keep updateHPPercent's divisor positive.
        HPMax = (value >= 1) ? value : 1;
        updateHPPercent();
    }

    public static void updateHPPercent()
    {
        // HP 30 of HPMax 120 gives 25.
        HPPercent = ((float)HP / (float)HPMax) * (float)100;
    }

    public static void recSP(int value)
    {
        // The SP-named setters write the GP fields.
        GP = value;
        updateGPPercent();
    }

    public static void recSPMax(int value)
    {
        GPMax = (value >= 1) ? value : 1;
        updateGPPercent();
    }

    public static void updateGPPercent()
    {
        // Uses the same 0-100 scale as HPPercent: GP 40 of GPMax 160 gives 25.
        GPPercent = ((float)GP / (float)GPMax) * (float)100;
    }

    public static void recXP(int value)
    {
        XP = value;
        updateXPPercent();
    }

    public static void updateXPPercent()
    {
        // Every 3200 XP makes one XPLevel, and the remainder becomes a 0-1 fraction: XP 7000 gives
        // XPLevel 2 and XPPercent 600 / 3200 = 0.1875.
        XPLevel = Mathf.FloorToInt((float)XP / 3200);
        XPPercent = (XP % 3200) / 3200f;
    }

    public static void recStamina(int value)
    {
        Stamina = value;
    }

    public static void recStatusAttackMin(int value)
    {
        statusAttackMin = value;
    }

    public static void recStatusAttackMax(int value)
    {
        statusAttackMax = value;
    }

    public static void recStatusDefence(int value)
    {
        statusDefence = value;
    }

    public static void recStatusHitRate(int value)
    {
        statusHitRate = value;
    }

    public static void recStatusCriticalRate(int value)
    {
        statusCriticalRate = value;
    }

    public static void recStatusCriticalDamage(int value)
    {
        statusCriticalDamage = value;
    }

    public static void recStatusCriticalResist(int value)
    {
        statusCriticalResist = value;
    }

    public static void recStatusAttackPlus(int value)
    {
        statusAttackPlus = value;
    }

    public static void recStatusDefencePlus(int value)
    {
        statusDefencePlus = value;
    }

    public static void recStatusHitRatePlus(int value)
    {
        statusHitRatePlus = value;
    }

    public static void recStatusCriticalRatePlus(int value)
    {
        statusCriticalRatePlus = value;
    }

    public static void recStatusCriticalDamagePlus(int value)
    {
        statusCriticalDamagePlus = value;
    }

    public static void recStatusCriticalResistPlus(int value)
    {
        statusCriticalResistPlus = value;
    }

    public static void recPlayerOverallParameter(int index, int value)
    {
    }

    #region Abnormal States
    /// <summary>
    /// abnormalStates is keyed by the int value of an AbnormalState.states entry;
    /// abnormalStatesList is kept beside it as a plain int list.
    /// </summary>
    public static Dictionary<int, AbnormalState> abnormalStates = new Dictionary<int, AbnormalState>();
    public static List<int> abnormalStatesList = new List<int>();

    /// <summary>
    /// Returns true as soon as any listed state has an entry in abnormalStates, and returns false
    /// for an empty array.
    /// </summary>
    public static bool abnormalStatesAvailable(AbnormalState.states[] stateList)
    {        
        for (int a = 0; a < stateList.Length; a++)
        {
            if (abnormalStates.ContainsKey((int)stateList[a]))
            {
                return true;
            }
        }

        return false;
    }

    public static void abnormalStatesClear()
    {
        // New collections replace the old ones instead of emptying them, so any code still holding
        // the previous dictionary or list keeps its old contents.
        abnormalStates = new  Dictionary<int, AbnormalState>();
        abnormalStatesList = new List<int>();
    }
    #endregion

    #region Equipment Hierarchy
    /// <summary>
    /// Two parallel arrays of 17 equipment slots, one for unique ids and one for base ids, with -1
    /// meaning the slot is empty.
    /// </summary>
    public static int[] equipUniqueList = new int[17] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
    public static int[] equipBaseList = new int[17] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };

    public static void recEquip(int equipmentSlot, int uniqueId, int multiSlotOrElement)
    {
        
    }

    public static void recUnEquip(int equipmentSlot, int multiSlot)
    {
        
    }

    public static bool equipBaseContainId(int equipmentBaseId)
    {
        // Linear scan of all 17 slots. Because empty slots hold -1, asking for -1 returns true
        // whenever any slot is empty.
        for (int a = 0; a < equipBaseList.Length; a++)
        {
            if (equipBaseList[a] == equipmentBaseId)
                return true;
        }
        return false;
    }
    #endregion

    /*===============================================================*/

    #region Inventory & Storage Data
    public static void recInventorySlotTotal(int value)
    {
        inventorySlots = value;
    }

    public static void recBeru(int value)
    {
        Beru = value;
    }

    public static void recCash(int value)
    {
        Cash = value;
    }

    public static void recStorageSlotTotal(int value)
    {
    }

    public static void StorageGroupSlotUpdate(int newStorageSlot)
    {
        
    }
    #endregion

    /*===============================================================*/

    #region Skill & BarSlot & SpecialSkillCooldown
    public static void recSkill(int skillId, Hashtable newServerData)
    {
        
    }

    public static void recPlayerSpecialSkillCooldown(int startTime, int endTime)
    {
        // Start and end are stored as given; this pair is separate from the per-slot hotkey
        // cooldowns.
        specialSkillCooldownStart = startTime;
        specialSkillCooldownEnd = endTime;
    }

    public static void recPlayerHotkeyAssign(int slotIndex, int assignId)
    {

    }

    public static void recPlayerHotkeyRemove(int slotIndex)
    {

    }

    public static void recPlayerHotkeyCooldown(int slotIndex, int startTime, int endTime)
    {
        // Slot indexes encode their bar. Below 100 is ignored, 100-199 addresses active-skill slot
        // slotIndex - 100, and 200-299 addresses item slot slotIndex - 200. So 102 writes active
        // slot 2 and 204 writes item slot 4, while 300 and above is ignored.
        if (slotIndex < 100)
            return;
        else if (slotIndex < 200)
        {
            setupSkillActiveCooldownStart[slotIndex - 100] = startTime;
            setupSkillActiveCooldownEnd[slotIndex - 100] = endTime;
        }
        else if (slotIndex < 300)
        {
            setupItemCooldownStart[slotIndex - 200] = startTime;
            setupItemCooldownEnd[slotIndex - 200] = endTime;
        }

    }

    public static void recPlayerHotkeyCooldownReset(int slotIndex)
    {
        // Uses the same index ranges as recPlayerHotkeyCooldown and writes 0 to both start and
        // end; for example, 201 clears item slot 1.
        if (slotIndex < 100)
            return;
        else if (slotIndex < 200)
        {
            setupSkillActiveCooldownStart[slotIndex - 100] = 0;
            setupSkillActiveCooldownEnd[slotIndex - 100] = 0;
        }
        else if (slotIndex < 300)
        {
            setupItemCooldownStart[slotIndex - 200] = 0;
            setupItemCooldownEnd[slotIndex - 200] = 0;
        }
    }
    #endregion

    /*===============================================================*/

    #region Emoticon
    public static void recEmotionData(int newEmoType)
    {
        // A type already present is ignored, so repeated messages neither duplicate the entry nor
        // replace its Emotion object.
        if (emoDatas.ContainsKey(newEmoType) == false)
        {
            emoDatas.Add(newEmoType, new Emotion((Emotion.Types)newEmoType));
            emoList.Add(newEmoType);
            // Sorting after each add keeps emoList in ascending id order, whatever order the ids
            // arrive in.
            emoList.Sort();
        }
    }

    public static void setEmotionDefault()
    {
    }

    public static void emoUpdateLocalize()
    {
        // Calls updateName on every stored Emotion so their names follow the current language.
        foreach (KeyValuePair<int, Emotion> data in emoDatas)
        {
            data.Value.updateName();
        }
    }

    public static void recPlayerEmotionAssign(int slotIndex, int assignId)
    {
    }

    public static void recPlayerEmotionRemove(int slotIndex)
    {
    }
    #endregion

    /*===============================================================*/

    #region Trade
    public static void recTradeRequest(int characterId)
    {
        
    }

    private static void tradeDataReset()
    {
    }

    public static void recTradeConfirmStep1(int characterId, int beruAmount)
    {
        // Only a confirmation from the current trade partner counts, and any other character id is
        // ignored. A match sets the partner's first-step flag and records the Beru amount the
        // partner offers.
        if (requestTradeWithCharacter.uniqueId == characterId)
        {
            tradeTarget_ConfirmStep1 = true;
            tradeRec_Beru = beruAmount;
        }
    }
    #endregion

    /*===============================================================*/

    #region Battle Bonus
    public static void recScore(int totalScore, int addScore)
    {
        
    }
    #endregion

    #region Player Credit
    public static void playerCredit_UpdateDisplay()
    {
    }
    #endregion

    #region Clear & Reset
    public static void Clear()
    {
       
        // Only the weapon, armor and headgear show flags are reset to true; the fairy, face and
        // backpack flags keep their values.
        showAvatarWeapon = showAvatarArmor = showAvatarHeadgear = true;

        equipUniqueList = new int[17] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
        equipBaseList = new int[17] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };

        // Clearing before replacing empties the old dictionary for anything still holding it, and
        // the field then points to a fresh empty one.
        skillData.Clear();
        skillData = new Dictionary<int, Skill>();

        skillList = new List<int>[] { new List<int>(), new List<int>() };
        skillExceedIndex = 100000;

        setupSkillPassive = new int[6] { -1, -1, -1, -1, -1, -1 };
        setupSkillActive = new int[6] { -1, -1, -1, -1, -1, -1 };
        setupItem = new int[6] { -1, -1, -1, -1, -1, -1 };

        emoSetup = new int[12] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
        // As with skillData, the old emotion dictionary and list are emptied before new ones
        // replace them. setEmotionDefault then runs against the empty collections.
        emoDatas.Clear();
        emoDatas = new Dictionary<int, Emotion>();
        emoList.Clear();
        emoList = new List<int>();
        setEmotionDefault();

        // Puts the localization marker back to its declared value.
        lastPlayer_initialLocalization = "#"; 
    }

    public static void Reset()
    {
    }
    #endregion

    #region Localization
    /// <summary>
    /// Private marker that starts as "#"; Clear restores it to "#".
    /// </summary>
    static string lastPlayer_initialLocalization = "#";
    public static void initialLocalization(bool forceUpdate)
    {
    }
    #endregion
}
