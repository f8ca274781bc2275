/*
 * Runs the combat math and its effects for a battle between the player's character or mercenary
 * and monsters. Damage in either direction goes through the nested DamageCalculator, which turns
 * attack, multiplier, critical rate, flat bonus and defence into one randomized integer.
 * characterDamage and monsterDamage fill that calculator, then push the result to ClientManager
 * and update shared state in DataManager (HP, overdrive, hit counters, per-monster damage scores).
 * The characterGetParameter_* methods build the character's stats from base growth, equipment,
 * passive skills, mercenary passive and boosters. A kill feeds score and time drops and
 * battleCheckProgress, which clears the field when a boss falls.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProcessManager
{
    /// <summary>
    /// Holds one hit's inputs in public fields; callers set them all before GetDamage, which also
    /// writes isCriticalDamage for the caller to read afterwards.
    /// </summary>
    public class DamageCalculator
    {
        public int attacker_AttackPower = 0;
        /// <summary>
        /// Percent value: 100 means the attack power is used as is, 150 means one and a half times.
        /// </summary>
        public float attacker_AttackMultiplierPercentage = 0f;
        /// <summary>
        /// Percent chance from 0 to 100, compared against a roll in GetDamage.
        /// </summary>
        public float attacker_CriticalPercentage = 0f;
        public int attacker_AdditionalDamage = 0;
        /// <summary>
        /// Percent of the defender's defence that is removed before the defence curve is applied.
        /// </summary>
        public float attacker_IgnoreDefencePercentage = 0f;

        public int defender_DefencePower = 0;

        /// <summary>
        /// Output field, overwritten on every GetDamage call, so read it before calling GetDamage
        /// again on the same instance.
        /// </summary>
        public bool isCriticalDamage = false;

        /// <summary>
        /// Example: attack power 1000 and multiplier 150 give 1500, rolled between 1350 and 1650;
        /// defence 650 gives a scale of 650/1300 = 0.5, so the hit lands between 675 and 825 plus
        /// the flat bonus, times 1.5 on a critical, then floored.
        /// </summary>
        public int GetDamage()
        {
            float attack = (float)attacker_AttackPower * (attacker_AttackMultiplierPercentage * 0.01f); 
            // The attack is rolled uniformly within plus or minus ten percent of its scaled value.
            float attackRandomFloor = attack * 0.90f;
            float attackRandomCeiling = attack * 1.10f;

            float defence = (float)defender_DefencePower * (1f - attacker_IgnoreDefencePercentage * 0.01f);
            // Defence follows a diminishing curve with a constant of 650: zero defence gives 0 and
            // no reduction, and the scale only nears 1 as defence grows far past that constant.
            float defenceScale = defence / (defence + 650f);

            // The flat additional damage is added after the defence reduction, so defence never
            // lowers it, and it is also multiplied by the critical factor below.
            float damageFinal = (Random.Range(attackRandomFloor, attackRandomCeiling) * (1f - defenceScale)) + attacker_AdditionalDamage;
            // Unity's float Random.Range includes both ends, so a critical rate of 100 always
            // crits.
            if (Random.Range(0f, 100f) <= attacker_CriticalPercentage)
            {
                damageFinal *= 1.50f;
                isCriticalDamage = true;
            }
            else
            {
                isCriticalDamage = false;
            }

			// FloorToInt rounds toward negative infinity, so 824.9 becomes 824.
			return Mathf.FloorToInt(damageFinal);
        }
}

    /// <summary>
    /// These two multipliers only take effect when running in the Unity editor; _Cha scales damage
    /// dealt to monsters and _Mon scales damage taken by the character.
    /// </summary>
    public static int testDmgMultiplier_Cha = 1;
    public static int testDmgMultiplier_Mon = 1;

    //data
    static DataStateMonster monsterEliminateTemp;
    /// <summary>
    /// Scratch references reused by the two eliminate loops instead of locals.
    /// </summary>
    static DataStateMonster minionEliminateTemp;

    //to character
    public static void characterDamage(int monsterBaseId, int monsterUniqueId, int actionID, float damageScrollDirection)
    {
        // A fresh calculator per hit keeps isCriticalDamage from leaking between hits.
        DamageCalculator processor = new DamageCalculator();

        DataStateMonster monsterState = DataManager.monsterState[monsterUniqueId];
        DataBaseMonster monsterData = DataBase.AccessData<DataBaseMonster>(monsterBaseId);
        // actionID indexes the monster's attack list, so it must be a valid index into
        // monAllAtkID.
        DataBaseMonster.ActionData actionData = monsterData.monAllAtkID[actionID];

        processor.attacker_AttackPower = monsterState.Attack;
        processor.attacker_AttackMultiplierPercentage = actionData.stat_DmgMultiply;
        // The critical rate comes from the monster's base data, while attack comes from its live
        // state.
        processor.attacker_CriticalPercentage = monsterData.statSettingData.CriticalRate;
        processor.attacker_AdditionalDamage = 0;
        processor.attacker_IgnoreDefencePercentage = 0f;

        // The character's current battle defence is used, so buffs already applied to
        // characterBattleParameter count here.
        processor.defender_DefencePower = DataManager.characterBattleParameter.Defence;

        int damageResult = processor.GetDamage();
        if (Application.isEditor) { damageResult *= testDmgMultiplier_Mon; }

        //ajust and apply
        ClientManager.main.characterDamage(monsterUniqueId, actionID, damageScrollDirection, Element.types.Physical, damageResult, processor.isCriticalDamage ? ClientManager.damagePointTypes.playerCriticalDamage : ClientManager.damagePointTypes.playerDamage, true, 0);
        // HP is clamped to zero rather than going negative; the knock-out is only triggered if the
        // character is not already dead, so repeated hits on a dead character do not knock it
        // again.
        if ((DataManager.characterBattleParameter.HP - damageResult) <= 0)
        {
            DataManager.characterBattleParameter.HP = 0;

            if (!ChaDirector.main.isDead)
            {
                ClientManager.main.recCharacterKnock(true, true, 1);
            }
        }
        else { DataManager.characterBattleParameter.HP -= damageResult; }
    }

    /// <summary>
    /// Convenience overload that takes the equipment and passive skill sets from characterState
    /// itself; the other overload lets callers pass alternative sets.
    /// </summary>
    public static int characterGetParameter_HPMax(bool includeMercPassive, DataBaseCharacter characterData, DataStateCharacter characterState, DataStateItemEquipment[] equipmentState, int[] booster) {
        return characterGetParameter_HPMax(includeMercPassive, characterData, characterState, equipmentState, characterState.equipmentSet, characterState.equipmentSetBase, characterState.skillPassiveSet, booster);
    }
    /// <summary>
    /// Example of the base growth: base 100, constant growth 10, percentage growth 5 at level 11
    /// gives 100 + 10*10 = 200 plus floor(100 * 0.05 * 10) = 50, so 250. Each bonus below is
    /// computed from this base value, not from a running total, so bonuses do not compound.
    /// </summary>
    public static int characterGetParameter_HPMax(bool includeMercPassive, DataBaseCharacter characterData, DataStateCharacter characterState, DataStateItemEquipment[] equipmentState, int[] equipmentSet, int[] equipmentSetBase, int[] skillPassiveSet, int[] booster)
    {
        //base growth
        int ResultHPMax = (characterData.statusBaseHP + (characterData.statusGrowthHPConstant * (characterState.lv - 1)))
                        + Mathf.FloorToInt((float)characterData.statusBaseHP * (characterData.statusGrowthHPPercentage * 0.01f) * (characterState.lv - 1));
        //equipment +
        int levelupBonus = 0;
        DataBaseItemEquipment itemEquipment;
        int[] equipmentParameter = new int[4];

        // Six equipment slots are read, so equipmentSet, equipmentSetBase and equipmentState must
        // each have at least six entries; a slot value of -1 or lower means empty.
        for (int i = 0; i < 6; i++) {
            if (equipmentSet[i] > -1) {
                itemEquipment = DataBase.AccessData<DataBaseItemEquipment>(equipmentSetBase[i]);
                if (itemEquipment != null) {
                    //parameter return base on the DataBase.BaseValue
                    levelupBonus += Mathf.FloorToInt(itemEquipment.GetParameterOperationValue(ResultHPMax, DataBaseItemEquipment.Effect.Parameters.HP));
                    // Upgrade value is only added for items whose uc is above zero and whose state
                    // entry exists.
                    if (equipmentState[i] != null && equipmentState[i].uc > 0) {
                        levelupBonus += Mathf.FloorToInt((float)equipmentState[i].getUpgradeValue(DataBaseItemEquipment.Effect.Parameters.HP));
                    }
                }
            }
        }
        //skill +
        int skillPassiveBonus = 0;
        DataBaseSkill skillData;
        // Three passive skill slots are read; each skill's bonus uses that skill's current level
        // on the character.
        for (int i = 0; i < 3; i++) {
            if (skillPassiveSet[i] > -1) {
                skillData = DataBase.AccessData<DataBaseSkill>(skillPassiveSet[i]);
                if (skillData != null) {
                    skillPassiveBonus += Mathf.FloorToInt(skillData.GetPassiveBasicParameterOperationValue(ResultHPMax, DataBaseSkill.PassiveEffect.BasicParameters.HP, characterState.GetSkillLevel(skillPassiveSet[i])));
                }
            }
        }
        //merc passive
        int mercPassiveBonus = 0;
        // The mercenary's single passive skill only counts when the caller asks for it and a
        // mercenary is enabled.
        if (includeMercPassive && DataManager.mercenaryEnabled && DataManager.mercenary.mercSkillPassiveSet > -1)
        { 
            skillData = DataBase.AccessData<DataBaseSkill>(DataManager.mercenary.mercSkillPassiveSet);
            if (skillData != null)
            {
                mercPassiveBonus = Mathf.FloorToInt(skillData.GetPassiveBasicParameterOperationValue(ResultHPMax, DataBaseSkill.PassiveEffect.BasicParameters.HP, DataManager.mercenary.GetSkillLevel(DataManager.mercenary.mercSkillPassiveSet)));
            }
        }
        //boosters
        int boosterValue = 0;
        DataBaseItemUsable boostData;
        // Booster values 1 and 2 are fixed HP boosts of 15 and 25 percent of the base (250 gives
        // 37 and 62); any other value is looked up as a usable item id and ignored if not found.
        for (int i = 0; i < booster.Length; i++ ) {
            if (booster[i] == 1) {
                boosterValue += Mathf.FloorToInt(ResultHPMax * 0.15f);
            } else if (booster[i] == 2) {
                boosterValue += Mathf.FloorToInt(ResultHPMax * 0.25f);
            } else {
                boostData = DataBase.AccessData<DataBaseItemUsable>(booster[i]);
                if (boostData != null) boosterValue += Mathf.FloorToInt(boostData.GetBoostValue(ResultHPMax, DataBaseItemUsable.Effect.Boosts.HP));
            }
        }
        //return total
        return ResultHPMax + levelupBonus + skillPassiveBonus + mercPassiveBonus + boosterValue;
    }
    /// <summary>
    /// Same two-overload pattern as HP max, for attack.
    /// </summary>
    public static int characterGetParameter_Attack(bool includeMercPassive, DataBaseCharacter characterData, DataStateCharacter characterState, DataStateItemEquipment[] equipmentState, int[] booster)
    {
        return characterGetParameter_Attack(includeMercPassive, characterData, characterState, equipmentState, characterState.equipmentSet, characterState.equipmentSetBase, characterState.skillPassiveSet, booster);
    }
    /// <summary>
    /// Same pipeline as HP max with the attack growth fields; all bonuses are computed from the
    /// base attack Result.
    /// </summary>
    public static int characterGetParameter_Attack(bool includeMercPassive, DataBaseCharacter characterData, DataStateCharacter characterState, DataStateItemEquipment[] equipmentState, int[] equipmentSet, int[] equipmentSetBase, int[] skillPassiveSet, int[] booster) {
       
        //base growth
        int Result = (characterData.statusBaseAttack + (characterData.statusGrowthAttackConstant * (characterState.lv - 1)))
                        + Mathf.FloorToInt((float)characterData.statusBaseAttack * (characterData.statusGrowthAttackPercentage * 0.01f) * (characterState.lv - 1));
        //equipment +
        int levelupBonus = 0;
        DataBaseItemEquipment itemEquipment;
        int[] equipmentParameter = new int[4];

        for (int i = 0; i < 6; i++) {
            if (equipmentSet[i] > -1) {
                itemEquipment = DataBase.AccessData<DataBaseItemEquipment>(equipmentSetBase[i]);
                if (itemEquipment != null) {
                    //parameter return base on the DataBase.BaseValue
                    levelupBonus += Mathf.FloorToInt(itemEquipment.GetParameterOperationValue(Result, DataBaseItemEquipment.Effect.Parameters.Attack));
                    if (equipmentState[i] != null && equipmentState[i].uc > 0) {
                        levelupBonus += Mathf.FloorToInt((float)equipmentState[i].getUpgradeValue(DataBaseItemEquipment.Effect.Parameters.Attack));
                    }
                }
            }
        }
        //skill +
        int skillPassiveBonus = 0;
        DataBaseSkill skillData;
        for (int i = 0; i < 3; i++) {
            if (skillPassiveSet[i] > -1) {
                skillData = DataBase.AccessData<DataBaseSkill>(skillPassiveSet[i]);
                if (skillData != null) {
                    skillPassiveBonus += Mathf.FloorToInt(skillData.GetPassiveBasicParameterOperationValue(Result, DataBaseSkill.PassiveEffect.BasicParameters.Attack, characterState.GetSkillLevel(skillPassiveSet[i])));
                }
            }
        }
        //merc passive
        int mercPassiveBonus = 0;
        if (includeMercPassive && DataManager.mercenaryEnabled && DataManager.mercenary.mercSkillPassiveSet > -1)
        {
            skillData = DataBase.AccessData<DataBaseSkill>(DataManager.mercenary.mercSkillPassiveSet);
            if (skillData != null)
            {
                mercPassiveBonus = Mathf.FloorToInt(skillData.GetPassiveBasicParameterOperationValue(Result, DataBaseSkill.PassiveEffect.BasicParameters.Attack, DataManager.mercenary.GetSkillLevel(DataManager.mercenary.mercSkillPassiveSet)));
            }
        }
        //boosters
        int boosterValue = 0;
        DataBaseItemUsable boostData;
        for (int i = 0; i < booster.Length; i++) {
            // Booster values 1 and 2 are HP-only boosts, so they are skipped here; other values
            // are usable item ids.
            if (booster[i] == 1) { continue; } else if (booster[i] == 2) { continue; } else {
                boostData = DataBase.AccessData<DataBaseItemUsable>(booster[i]);
                if (boostData != null) boosterValue += Mathf.FloorToInt(boostData.GetBoostValue(Result, DataBaseItemUsable.Effect.Boosts.Attack));
            }
        }
        //return total
        return Result + levelupBonus + skillPassiveBonus + mercPassiveBonus + boosterValue;
    }
    /// <summary>
    /// Same two-overload pattern, for defence.
    /// </summary>
    public static int characterGetParameter_Defend(bool includeMercPassive, DataBaseCharacter characterData, DataStateCharacter characterState, DataStateItemEquipment[] equipmentState, int[] booster)
    {
        return characterGetParameter_Defend(includeMercPassive, characterData, characterState, equipmentState, characterState.equipmentSet, characterState.equipmentSetBase, characterState.skillPassiveSet, booster);
    }
    /// <summary>
    /// Same pipeline as attack, using the defence growth fields and defence effect parameters.
    /// </summary>
    public static int characterGetParameter_Defend(bool includeMercPassive, DataBaseCharacter characterData, DataStateCharacter characterState, DataStateItemEquipment[] equipmentState, int[] equipmentSet, int[] equipmentSetBase, int[] skillPassiveSet, int[] booster) {
      
        //base growth
        int Result = (characterData.statusBaseDefense + (characterData.statusGrowthDefenseConstant * (characterState.lv - 1)))
                        + Mathf.FloorToInt((float)characterData.statusBaseDefense * (characterData.statusGrowthDefensePercentage * 0.01f) * (characterState.lv - 1));
        //equipment +
        int levelupBonus = 0;
        DataBaseItemEquipment itemEquipment;
        int[] equipmentParameter = new int[4];

        for (int i = 0; i < 6; i++) {
            if (equipmentSet[i] > -1) {
                itemEquipment = DataBase.AccessData<DataBaseItemEquipment>(equipmentSetBase[i]);
                if (itemEquipment != null) {
                    //parameter return base on the DataBase.BaseValue
                    levelupBonus += Mathf.FloorToInt(itemEquipment.GetParameterOperationValue(Result, DataBaseItemEquipment.Effect.Parameters.Defence));
                    if (equipmentState[i] != null && equipmentState[i].uc > 0) {
                        levelupBonus += Mathf.FloorToInt((float)equipmentState[i].getUpgradeValue(DataBaseItemEquipment.Effect.Parameters.Defence));
                    }
                }
            }
        }
        //skill +
        int skillPassiveBonus = 0;
        DataBaseSkill skillData;
        for (int i = 0; i < 3; i++) {
            if (skillPassiveSet[i] > -1) {
                skillData = DataBase.AccessData<DataBaseSkill>(skillPassiveSet[i]);
                if (skillData != null) {
                    skillPassiveBonus += Mathf.FloorToInt(skillData.GetPassiveBasicParameterOperationValue(Result, DataBaseSkill.PassiveEffect.BasicParameters.Defence, characterState.GetSkillLevel(skillPassiveSet[i])));
                }
            }
        }
        //merc passive
        int mercPassiveBonus = 0;
        if (includeMercPassive && DataManager.mercenaryEnabled && DataManager.mercenary.mercSkillPassiveSet > -1)
        {
            skillData = DataBase.AccessData<DataBaseSkill>(DataManager.mercenary.mercSkillPassiveSet);
            if (skillData != null)
            {
                mercPassiveBonus = Mathf.FloorToInt(skillData.GetPassiveBasicParameterOperationValue(Result, DataBaseSkill.PassiveEffect.BasicParameters.Defence, DataManager.mercenary.GetSkillLevel(DataManager.mercenary.mercSkillPassiveSet)));
            }
        }
        //boosters
        int boosterValue = 0;
        DataBaseItemUsable boostData;
        for (int i = 0; i < booster.Length; i++) {
            // As with attack, the fixed HP boosters 1 and 2 give no defence.
            if (booster[i] == 1) { continue; } else if (booster[i] == 2) { continue; } else {
                boostData = DataBase.AccessData<DataBaseItemUsable>(booster[i]);
                if (boostData != null) boosterValue += Mathf.FloorToInt(boostData.GetBoostValue(Result, DataBaseItemUsable.Effect.Boosts.Defence));
            }
        }
        //return total
        return Result + levelupBonus + skillPassiveBonus + mercPassiveBonus + boosterValue;
    }
    /// <summary>
    /// Same two-overload pattern, for critical rate.
    /// </summary>
    public static int characterGetParameter_CriticalRate(bool includeMercPassive, DataBaseCharacter characterData, DataStateCharacter characterState, DataStateItemEquipment[] equipmentState, int[] booster)
    {
        return characterGetParameter_CriticalRate(includeMercPassive, characterData, characterState, equipmentState, characterState.equipmentSet, characterState.equipmentSetBase, characterState.skillPassiveSet, booster);
    }
    /// <summary>
    /// Critical rate has no level growth; it starts from the character's base value and only
    /// equipment, passives and boosters add to it.
    /// </summary>
    public static int characterGetParameter_CriticalRate(bool includeMercPassive, DataBaseCharacter characterData, DataStateCharacter characterState, DataStateItemEquipment[] equipmentState, int[] equipmentSet, int[] equipmentSetBase, int[] skillPassiveSet, int[] booster) {
       
        //base
        int Result = characterData.statusBaseCriticalRate;
        //equipment +
        int levelupBonus = 0;
        DataBaseItemEquipment itemEquipment;
        int[] equipmentParameter = new int[4];
        for (int i = 0; i < 6; i++) {
            if (equipmentSet[i] > -1) {
                itemEquipment = DataBase.AccessData<DataBaseItemEquipment>(equipmentSetBase[i]);
                if (itemEquipment != null) {
                    //parameter return base on the DataBase.BaseValue
                    levelupBonus += Mathf.FloorToInt(itemEquipment.GetParameterOperationValue(Result, DataBaseItemEquipment.Effect.Parameters.CriticalRate));
                    if (equipmentState[i] != null && equipmentState[i].uc > 0) {
                        levelupBonus += Mathf.FloorToInt((float)equipmentState[i].getUpgradeValue(DataBaseItemEquipment.Effect.Parameters.CriticalRate));
                    }
                }
            }
        }
        //skill +
        int skillPassiveBonus = 0;
        DataBaseSkill skillData;
        for (int i = 0; i < 3; i++) {
            if (skillPassiveSet[i] > -1) {
                skillData = DataBase.AccessData<DataBaseSkill>(skillPassiveSet[i]);
                if (skillData != null) {
                    skillPassiveBonus += Mathf.FloorToInt(skillData.GetPassiveBasicParameterOperationValue(Result, DataBaseSkill.PassiveEffect.BasicParameters.CriticalRate, characterState.GetSkillLevel(skillPassiveSet[i])));
                }
            }
        }
        //merc passive
        int mercPassiveBonus = 0;
        if (includeMercPassive && DataManager.mercenaryEnabled && DataManager.mercenary.mercSkillPassiveSet > -1) { 
            skillData = DataBase.AccessData<DataBaseSkill>(DataManager.mercenary.mercSkillPassiveSet);
            if (skillData != null) {
                mercPassiveBonus = Mathf.FloorToInt(skillData.GetPassiveBasicParameterOperationValue(Result, DataBaseSkill.PassiveEffect.BasicParameters.CriticalRate, DataManager.mercenary.GetSkillLevel(DataManager.mercenary.mercSkillPassiveSet)));
            }
        }
        //boosters
        int boosterValue = 0;
        DataBaseItemUsable boostData;
        for (int i = 0; i < booster.Length; i++) {
            // The fixed HP boosters 1 and 2 are skipped; other ids may add critical rate.
            if (booster[i] == 1) { continue; } else if (booster[i] == 2) { continue; } else {
                boostData = DataBase.AccessData<DataBaseItemUsable>(booster[i]);
                if (boostData != null) boosterValue += Mathf.FloorToInt(boostData.GetBoostValue(Result, DataBaseItemUsable.Effect.Boosts.CriticalRate));
            }
        }
        //return total
        return Result + levelupBonus + skillPassiveBonus + mercPassiveBonus + boosterValue;
    }
    /// <summary>
    /// Starts from the skill's own cooldown at the character's level for that skill, then adds the
    /// cooldown-parameter contributions of the three passives and the mercenary passive. The values
    /// stay float and are not floored, unlike the integer stats.
    /// </summary>
    public static float characterGetParameter_Cooldown(bool includeMercPassive, DataBaseSkill baseSkillData, DataStateCharacter characterState)
    {
        float Result = baseSkillData.GetCooldown(characterState.GetSkillLevel(baseSkillData.accessId));
        //skill +
        float skillPassiveBonus = 0f;
        DataBaseSkill skillData;
        for (int i = 0; i < 3; i++) {
            if (characterState.skillPassiveSet[i] > -1) {
                skillData = DataBase.AccessData<DataBaseSkill>(characterState.skillPassiveSet[i]);
                if (skillData != null) {
                    skillPassiveBonus += skillData.GetPassiveBasicParameterOperationValue(Result, DataBaseSkill.PassiveEffect.BasicParameters.Cooldown, characterState.GetSkillLevel(characterState.skillPassiveSet[i]));
                }
            }
        }
        //merc passive
        float mercPassiveBonus = 0f;
        if (includeMercPassive && DataManager.mercenaryEnabled && DataManager.mercenary.mercSkillPassiveSet > -1) {
            skillData = DataBase.AccessData<DataBaseSkill>(DataManager.mercenary.mercSkillPassiveSet);
            if (skillData != null) {
                mercPassiveBonus = skillData.GetPassiveBasicParameterOperationValue(Result, DataBaseSkill.PassiveEffect.BasicParameters.Cooldown, DataManager.mercenary.GetSkillLevel(DataManager.mercenary.mercSkillPassiveSet));
            }
        }
        //return total
        return Result + (skillPassiveBonus + mercPassiveBonus);
    }
    /// <summary>
    /// There is no base value here: the result is the sum of FinalDamage additive values from the
    /// three passives and, optionally, the mercenary passive, each floored separately.
    /// </summary>
    public static int characterGetParameter_AdditionalDamage(bool includeMercPassive, DataStateCharacter characterState)
    {
        //skill +
        int skillPassiveBonus = 0;
        DataBaseSkill skillData;
        for (int i = 0; i < 3; i++) {
            if (characterState.skillPassiveSet[i] > -1) {
                skillData = DataBase.AccessData<DataBaseSkill>(characterState.skillPassiveSet[i]);
                if (skillData != null) {
                    skillPassiveBonus += Mathf.FloorToInt(skillData.GetPassiveBattleParameterAdditiveValue(DataBaseSkill.PassiveEffect.BattleParameters.FinalDamage, characterState.GetSkillLevel(characterState.skillPassiveSet[i])));
                }
            }
        }
        //merc passive
        int mercPassiveBonus = 0;
        if (includeMercPassive && DataManager.mercenaryEnabled && DataManager.mercenary.mercSkillPassiveSet > -1) {
            skillData = DataBase.AccessData<DataBaseSkill>(DataManager.mercenary.mercSkillPassiveSet);
            if (skillData != null)
            {
                mercPassiveBonus = Mathf.FloorToInt(skillData.GetPassiveBattleParameterAdditiveValue(DataBaseSkill.PassiveEffect.BattleParameters.FinalDamage, DataManager.mercenary.GetSkillLevel(DataManager.mercenary.mercSkillPassiveSet)));
            }
        }
        //return total
        return skillPassiveBonus + mercPassiveBonus;
    }
    /// <summary>
    /// Like AdditionalDamage, the total is only passive contributions; the character passives are
    /// summed as floats, while the mercenary passive value is floored to a whole number before
    /// being added.
    /// </summary>
    public static float characterGetParameter_IgnoreDefencePercentage(bool includeMercPassive, DataStateCharacter characterState)
    {
        //skill +
        float skillPassiveBonus = 0;
        DataBaseSkill skillData;
        for (int i = 0; i < 3; i++) {
            if (characterState.skillPassiveSet[i] > -1) {
                skillData = DataBase.AccessData<DataBaseSkill>(characterState.skillPassiveSet[i]);
                if (skillData != null) {
                    skillPassiveBonus += skillData.GetPassiveBattleParameterAdditiveValue(DataBaseSkill.PassiveEffect.BattleParameters.IgnoreDefencePercentage, characterState.GetSkillLevel(characterState.skillPassiveSet[i]));
                }
            }
        }
        //merc passive
        int mercPassiveBonus = 0;
        if (includeMercPassive && DataManager.mercenaryEnabled && DataManager.mercenary.mercSkillPassiveSet > -1) {
            skillData = DataBase.AccessData<DataBaseSkill>(DataManager.mercenary.mercSkillPassiveSet);
            if (skillData != null) {
                mercPassiveBonus = Mathf.FloorToInt(skillData.GetPassiveBattleParameterAdditiveValue(DataBaseSkill.PassiveEffect.BattleParameters.IgnoreDefencePercentage, DataManager.mercenary.GetSkillLevel(DataManager.mercenary.mercSkillPassiveSet)));
            }
        }
        //return total
        return skillPassiveBonus + mercPassiveBonus;
    }

    /// <summary>
    /// Each skill getter is base + (level - 1) * growth, so level 1 returns the base; base 120 with
    /// growth 5 at level 4 gives 135.
    /// </summary>
    public static float characterGetSkill_AttackMultiplierPercentage(DataBaseSkill skillData, int skillLevel)
    {
        return skillData.damagePercentageBase + ((skillLevel - 1) * skillData.damagePercentageGrowth);
    }
    public static int characterGetSkill_AdditionalDamage(DataBaseSkill skillData, int skillLevel)
    {
        return skillData.finalDamageBase + ((skillLevel - 1) * skillData.finalDamageGrowth);
    }
    public static float characterGetSkill_IgnoreDefencePercentage(DataBaseSkill skillData, int skillLevel)
    {
        return skillData.ignoreDefPercentageBase + ((skillLevel - 1) * skillData.ignoreDefPercentageGrowth);
    }
    public static float characterGetSkill_AdditionalCriticalRate(DataBaseSkill skillData, int skillLevel)
    {
        return skillData.addCriticalRateBase + ((skillLevel - 1) * skillData.addCriticalRateGrowth);
    }

    /// <summary>
    /// Revives the character: wakes it on the client, refills HP to HPMax, and pushes back nearby
    /// monsters so it does not resume in their reach.
    /// </summary>
    public static void characterContinue() {
        ClientManager.main.recCharacterAwake();
        DataManager.characterBattleParameter.HP = DataManager.characterBattleParameter.HPMax;
        //monster moves back
        foreach (KeyValuePair<int, MonDirector> currentMon in ClientManager.monsters) {
            if (currentMon.Value != null) {
                Vector3 cha_pos = ChaDirector.main.thisTransform.position;
                // A monster is bounced if its x is at most 3 units right of the character, which
                // includes every monster to the character's left.
                if ((cha_pos.x + 3f) >= currentMon.Value.thisTransform.position.x) {
                    currentMon.Value.recBounce(1f, false, false, 1);
                }
            }
        }
    }

    //to monster
    public static void monsterDamage(int monsterUniqueId, int characterUniqueId, int actionID, float damageScrollDirection, int damageOnPartIndex)
    {
        // The attacker is picked by characterUniqueId: any value above -1 means the current
        // character of the account, and exactly -1 means the mercenary. In both branches actionID
        // is used as a skill id and the skill level adds to the stats.
        DamageCalculator processor = new DamageCalculator();
        DataBaseSkill skillData = null;
        if (characterUniqueId > -1) {
            DataStateCharacter characterState = DataManager.dataAccount.getCurrentCharacter();
            int skillLevel = characterState.GetSkillLevel(actionID);
            skillData = DataBase.AccessData<DataBaseSkill>(actionID);

            processor.attacker_AttackPower = DataManager.characterBattleParameter.Attack;
            processor.attacker_AttackMultiplierPercentage = characterGetSkill_AttackMultiplierPercentage(skillData, skillLevel);
            // Skill bonuses for critical rate, flat damage and defence ignore are added on top of
            // the attacker's battle parameters.
            processor.attacker_CriticalPercentage = DataManager.characterBattleParameter.CriticalRate + characterGetSkill_AdditionalCriticalRate(skillData, skillLevel);
            processor.attacker_AdditionalDamage = DataManager.characterBattleParameter.FinalDamage + characterGetSkill_AdditionalDamage(skillData, skillLevel);
            processor.attacker_IgnoreDefencePercentage = DataManager.characterBattleParameter.IgnoreDefencePercentage + characterGetSkill_IgnoreDefencePercentage(skillData, skillLevel);
        } else if (characterUniqueId == -1) {
            int skillLevel = DataManager.mercenary.GetSkillLevel(actionID);
            skillData = DataBase.AccessData<DataBaseSkill>(actionID);

            processor.attacker_AttackPower = DataManager.mercenaryBattleParameter.Attack;
            processor.attacker_AttackMultiplierPercentage = characterGetSkill_AttackMultiplierPercentage(skillData, skillLevel);
            processor.attacker_CriticalPercentage = DataManager.mercenaryBattleParameter.CriticalRate + characterGetSkill_AdditionalCriticalRate(skillData, skillLevel);
            processor.attacker_AdditionalDamage = DataManager.mercenaryBattleParameter.FinalDamage + characterGetSkill_AdditionalDamage(skillData, skillLevel);
            processor.attacker_IgnoreDefencePercentage = DataManager.mercenaryBattleParameter.IgnoreDefencePercentage + characterGetSkill_IgnoreDefencePercentage(skillData, skillLevel);
        }

        DataStateMonster monsterState = DataManager.monsterState[monsterUniqueId];
        DataBaseMonster monsterData = DataBase.AccessData<DataBaseMonster>(monsterState.baseId);

        // The monster's live defence is used as the defender value.
        processor.defender_DefencePower = monsterState.Defence;

        int damageResult = processor.GetDamage();
                //add charge damage bonus
                damageResult += Mathf.FloorToInt( damageResult * (DataManager.characterBattleParameter.damageChargeStack * DataManager.characterBattleParameter.damageChargePerStack *.01f));

        if (Application.isEditor) { damageResult *= testDmgMultiplier_Cha; }

        //overdrive point + hit count
        DataManager.characterBattleParameter.hitCount += 1;
        DataManager.characterBattleParameter.hitLastTime = Time.time;
        // Only the remainder of actionID modulo 1000000 is checked, and only hits whose remainder
        // is below 50000 or at least 400000 build overdrive.
        int finalSkillID = actionID % 1000000;
        if (finalSkillID < 50000 || finalSkillID >= 400000) {
            // Points gained per hit are floored after the multiplier, so 10 points times 1.5 gives
            // 15.
            DataManager.characterBattleParameter.overdrivePointCurrent += Mathf.FloorToInt(DataManager.characterBattleParameter.overdrivePointGainPerHit * DataManager.characterBattleParameter.overdrivePointGainMultiplier);
            if (DataManager.characterBattleParameter.overdrivePointCurrent > DataManager.characterBattleParameter.overdrivePointMax) {
                DataManager.characterBattleParameter.overdrivePointCurrent = DataManager.characterBattleParameter.overdrivePointMax;
            }
            float overdrivePoint = (float)DataManager.characterBattleParameter.overdrivePointCurrent / (float)DataManager.characterBattleParameter.overdrivePointMax;
            // The gauge level is floor(ratio * gaugeMax); 450 of 1000 points with a three-step
            // gauge gives floor(1.35) = 1.
            int overdriveLevel = Mathf.FloorToInt(overdrivePoint / (1f / DataManager.characterBattleParameter.overdriveGaugeMax));
            if (DataManager.characterBattleParameter.overdriveGauge != overdriveLevel) {
                DataManager.characterBattleParameter.overdriveGauge = overdriveLevel;
            }
        }

        //hit count
        bool monIsDamaged = (Time.time < monsterState.UnhurtEndTime);
        if (monIsDamaged)
        {
            monsterState.DamagedTime = 0;
        }
        else
        {
            // Outside the window the counter grows, and on the fifth hit it opens a new window of
            // UnhurtDuration, so from then on hits do no hurt, bounce or raise until it ends.
            monsterState.DamagedTime += 1;
            if (monsterState.DamagedTime > 4)
            {
                monIsDamaged = true;
                monsterState.UnhurtEndTime = Time.time + DataStateMonster.UnhurtDuration;
            }
        }

        // Skills flagged to override this clear the window and counter so their reactions always
        // apply.
        if (skillData.damageOverrideToUnhurt)
        {
            if (monIsDamaged)
            {
                monsterState.UnhurtEndTime = 0f;
                monsterState.DamagedTime = 0;
                monIsDamaged = false;
            }
        }

        bool enableHurt = false;
        DataBaseSkill.BounceStyles enableBounce = DataBaseSkill.BounceStyles.None;
        int enableRaise = 0;
        // Each reaction only happens when the skill's value beats the monster's resistance: hurt
        // and raise need a strictly higher value, and an equal bounce value also gives no bounce.
        if (!monIsDamaged) {
            enableHurt = (skillData.damageHurt > monsterData.statSettingData.HurtResist);
            enableBounce = (skillData.damageBounce <= monsterData.statSettingData.BounceResist) ? DataBaseSkill.BounceStyles.None : skillData.damageBounceStyle;
            enableRaise = (int)((skillData.damageRaise <= monsterData.statSettingData.RaiseResist) ? DataBaseSkill.RaiseStyles.None : skillData.damageRaiseStyle);
        }

        //ajust and apply
        ClientManager.main.monsterDamage(monsterUniqueId, actionID, characterUniqueId, Element.types.Physical, damageResult,
            processor.isCriticalDamage ? ClientManager.damagePointTypes.monsterCriticalDamage : ClientManager.damagePointTypes.monsterDamage,
            damageScrollDirection, 1, damageOnPartIndex, enableHurt, enableRaise);

        // score keeper //
        if (DataManager.monsterDamageScore.ContainsKey(monsterUniqueId))
        {
            DataManager.monsterDamageScore[monsterUniqueId] += damageResult;
        }
        else
        {
            DataManager.monsterDamageScore.Add(monsterUniqueId, damageResult);
        }

        //battleInfoBossGaugeShakeEndTime
        if (monsterState.isBoss)
        {
            // Boss hits shake the boss gauge for 0.24 seconds after the latest hit.
            UIPlay.main.battleInfoBossGaugeShakeEndTime = Time.time + 0.24f;
        }
        monsterState.Hp -= damageResult;

        // killed //
        bool isKilled = (monsterState.Hp <= 0);
        if (isKilled)
        {
            ClientManager.main.recMonsterKnock(monsterUniqueId, damageScrollDirection, true, true, DataBaseSkill.BounceStyles.Normal);
            // The total must be read before the entry is removed below; battleCheckProgress may
            // also clear every monster when a boss dies.
            int scorePerMon = DataManager.monsterDamageScore[monsterUniqueId];

			// Score and time are passed as zero because they are given out through the drops
			// below.
			battleCheckProgress (monsterState.isBoss, 0, 0);

            DataManager.monsterDamageScore.Remove(monsterUniqueId);

            //score count //
            int randomDropQuantity = 0;
            if (!monsterState.isBoss)
            {
                // The integer Random.Range excludes its upper bound, so a normal monster gives 2
                // or 3 drops and a boss 16 to 19.
                randomDropQuantity = Random.Range(2, 4);
            }
            else
            {
                randomDropQuantity = Random.Range(16, 20);
            }

            // Example: total 1000 over 3 drops gives 333 each with a remainder of 1, and the last
            // drop carries 334, so the drops add up to the exact total.
            int scoreRemain = scorePerMon % randomDropQuantity;
            int scoreDivide = (scorePerMon - scoreRemain) / randomDropQuantity;
            float timePerMon = 0f;
            if (monsterState.isBoss)
            {
                // The current group's time reward is split evenly over the drops.
                timePerMon = DataManager.battleData.groups[DataManager.battleProgress.groupDataCurrentIndex].timeRewardBoss / (float)randomDropQuantity;
            }
            else
            {
                timePerMon = DataManager.battleData.groups[DataManager.battleProgress.groupDataCurrentIndex].timeRewardUnit / (float)randomDropQuantity;
            }

            for (int i = 0; i < randomDropQuantity; i++)
            {
                ClientManager.main.monsterDefeatEfx(monsterUniqueId, scoreDivide + ((i != (randomDropQuantity - 1)) ? 0 : scoreRemain), timePerMon);
            }
        }
        else if (enableBounce != DataBaseSkill.BounceStyles.None)
        {
            // A surviving monster is only knocked when the skill's bounce beat its resistance.
            ClientManager.main.recMonsterKnock(monsterUniqueId, damageScrollDirection, false, false, enableBounce);
        }
    }
    /// <summary>
    /// Knocks every monster still alive and sets all their HP to zero; only monsters present in
    /// both ClientManager.monsters and DataManager.monsterState are touched.
    /// </summary>
    public static void monsterEliminateAll() {
        int monKnocking = 0;
        foreach (KeyValuePair<int, MonDirector> currentMon in ClientManager.monsters) {
            if (DataManager.monsterState.ContainsKey(currentMon.Key)) {
                monsterEliminateTemp = DataManager.monsterState[currentMon.Key];
                if (monsterEliminateTemp.Hp > 0) {
                    ClientManager.main.recMonsterKnock(currentMon.Key, 1f, true, true, DataBaseSkill.BounceStyles.Normal);
                    monKnocking++;
                }
                // HP is zeroed even for monsters already at or below zero, so no monster is left
                // with negative HP.
                monsterEliminateTemp.Hp = 0;
            }
        }
    }
    /// <summary>
    /// Same as monsterEliminateAll but boss monsters keep their HP and are not knocked.
    /// </summary>
    public static void monsterMinionEliminateAll() {
        int monKnocking = 0;
        foreach (KeyValuePair<int, MonDirector> currentMon in ClientManager.monsters) {
            if (DataManager.monsterState.ContainsKey(currentMon.Key)) {
                minionEliminateTemp = DataManager.monsterState[currentMon.Key];
                if (minionEliminateTemp.Hp > 0 && !minionEliminateTemp.isBoss) {
                    ClientManager.main.recMonsterKnock(currentMon.Key, 1f, true, true, DataBaseSkill.BounceStyles.Normal);
                    monKnocking++;
                }
                if (!minionEliminateTemp.isBoss) {
                    minionEliminateTemp.Hp = 0;
                }
            }
        }
    }
    /// <summary>
    /// Stops movement and turns off the AI of every monster in ClientManager.monsters; unlike
    /// characterContinue, it does not skip null entries.
    /// </summary>
    public static void monsterStopAll() {
        foreach (KeyValuePair<int, MonDirector> currentMon in ClientManager.monsters) {
            currentMon.Value.monAI.reqStopMove("");
            currentMon.Value.monAI.EnableAI = false;
        }
    }

    //score
    public static int getWaveScore(int wave, int timeRemain) {
        ConfigBattle configData = ConfigBattle.GetData();
        int returnValue = Mathf.FloorToInt(configData.BeruConstant * (1f + ((wave - 1) * (configData.BeruWavePercentage * .01f))));
        returnValue += Mathf.FloorToInt((timeRemain * 0.001f) * configData.BeruWaveTimeDigit);
        return returnValue;
    }
    /// <summary>
    /// The reward is the score divided by BeruWaveScoreDivider and floored.
    /// </summary>
    public static int getWaveReward(int score) {
        ConfigBattle configData = ConfigBattle.GetData();
        return Mathf.FloorToInt(score / configData.BeruWaveScoreDivider);
    }

    /// <summary>
    /// Does nothing once the battle has ended, so late kills add no time and cannot trigger the
    /// boss sequence twice.
    /// </summary>
    public static void battleCheckProgress(bool bossDefeated, int addScore, float addTime) {
        if (DataManager.battleProgress.battleEnd) { return; }
        DataManager.battleProgress.AddTimeStock(addTime);

        // When a boss dies, every remaining monster is eliminated before the battle progress is
        // marked and the client starts waiting for the boss death.
        if (bossDefeated) {
            monsterEliminateAll();
            DataManager.battleProgress.bossDefeated();
            ClientManager.main.battleWaitingBossDie();
        }
    }
}
