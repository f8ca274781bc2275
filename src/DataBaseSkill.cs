/*
 * Describes one skill's settings and turns them into level-dependent numbers. Cooldown and each
 * passive effect grow linearly from level 1, where a skill gives exactly its base values. The two
 * passive lookups scan the same passiveEffect list but each picks effects of one type only,
 * summing every match so that several effects on one parameter stack. Static tables with ten
 * entries each sit beside the per-skill data.
 */
using UnityEngine;

using System.Collections.Generic;

//##### Database Skill ######
[System.Serializable]
[DataBase.Setting("DataBase/Skill/", "dbSkill{0:0000000000}", true, 100000000)]
public class DataBaseSkill : DataBase
{

    public Types type;

    public float cooldownBase;
    public float cooldownGrowth;

    //-- Damage data --
    public float damagePercentageBase = 100f; //attack percentage
    public float damagePercentageGrowth;

    public int finalDamageBase; //as the name it is
    public int finalDamageGrowth;

    public float ignoreDefPercentageBase;
    public float ignoreDefPercentageGrowth;

    public float addCriticalRateBase;
    public float addCriticalRateGrowth;
    //-------------------

    public List<PassiveEffect> passiveEffect;

    public int damageHurt;

    public BounceStyles damageBounceStyle;
    public int damageBounce;

    public RaiseStyles damageRaiseStyle;
    public int damageRaise;

    public bool damageOverrideToUnhurt;


    public DataBaseSkill()
        : base()
    {
        // Creating the list here lets the lookup loops run on a new skill without a null check.
        passiveEffect = new List<PassiveEffect>();
    }

    public float GetCooldown(int skillLevel)
    {
        // Level 1 gives cooldownBase; level 3 gives cooldownBase + 2 * cooldownGrowth, so a
        // negative growth shortens the cooldown as the level rises.
        return cooldownBase + (skillLevel - 1) * cooldownGrowth;
    }

    public float GetPassiveBasicParameterOperationValue(float baseValue, PassiveEffect.BasicParameters parameter, int skilLevel)
    {
        // With no matching effect, or an empty list, the sum stays 0.
        float value = 0f;

        for (int i = 0; i < passiveEffect.Count; i++)
        {
            if (passiveEffect[i].type == PassiveEffect.Types.BasicParameterOperation &&
                passiveEffect[i].basicParameterDefine == parameter)
            {
                if (passiveEffect[i].valueDefine == PassiveEffect.Values.Point)
                {
                    // Point effects add value plus growth per level above 1 and ignore baseValue;
                    // for value 50, growth 5 and level 3 this adds 60, or subtracts 60 when the
                    // operation is Decrease.
                    value += (passiveEffect[i].value + (skilLevel - 1) * passiveEffect[i].growthConstant) * ((passiveEffect[i].operationDefine == PassiveEffect.Operations.Decrease) ? -1 : 1);
                }
                else if (passiveEffect[i].valueDefine == PassiveEffect.Values.Percentage)
                {
                    // Percentage effects scale baseValue, so baseValue 200, value 10, growth 2 and
                    // level 3 give 14 percent, which adds 28, or subtracts 28 for Decrease.
                    value += (baseValue * ((passiveEffect[i].value + (skilLevel - 1) * passiveEffect[i].growthConstant) * 0.01f)) * ((passiveEffect[i].operationDefine == PassiveEffect.Operations.Decrease) ? -1 : 1);
                }
            }
        }

        return value;
    }

    public float GetPassiveBattleParameterAdditiveValue(PassiveEffect.BattleParameters parameter, int skilLevel)
    {
        float value = 0f;

        for (int i = 0; i < passiveEffect.Count; i++)
        {
        	if (passiveEffect[i].type == PassiveEffect.Types.BattleParameterAdditive && 
        		passiveEffect[i].battleParameterDefine == parameter){
                // This lookup reads the constant field rather than value, and never subtracts,
                // since battle effects carry no sign from the operation.
                value += passiveEffect[i].constant + (skilLevel - 1) * passiveEffect[i].growthConstant;
            }
        }

        return value;
    }

	[System.Serializable]
	public class PassiveEffect
	{
		public enum Types
		{
		    BasicParameterOperation, //Like HP+50% or Hp-100p. Is a BasicParameter operation that do not need a skill level
		    BattleParameterAdditive  //Like FinalDamage+100p or IgnoreDefPercentage+5%. Is a Extra combat parameter that is added to everything needing to calculate the amount of damage that will be dealt.
		}

		public enum BasicParameters
		{
			HP,
			HPRegeneration,
			Attack,
			Defence,
			CriticalRate,
			Cooldown,
		}

		public enum BattleParameters
		{
			FinalDamage,
			IgnoreDefencePercentage
		}

		public enum Operations
		{
			Increase,
			Decrease,
		}

		public enum Values
		{
			Point,
			Percentage,
		}

		public Types type;
		public BasicParameters basicParameterDefine;
		public BattleParameters battleParameterDefine;
		public Operations operationDefine;
		public Values valueDefine;

		public float value;

		public float constant;
		public float growthConstant;

		public PassiveEffect(Types newType)
		{
			type = newType;
		}

		/// <summary>
		/// Returns a six-entry flag array whose pattern is fixed for each effect type; any other
		/// type gets six false entries.
		/// </summary>
		public bool[] GetEffectParameterUsage()
		{
		    if (type == Types.BasicParameterOperation)
		        return new bool[] { true, false, true, true, false, true };
		    
		    if (type == Types.BattleParameterAdditive)
		        return new bool[] { false, true, false, false, true, true };

		    return new bool[6];
		}
	}

	public enum Types
	{
	    Action,
	    Active,
	    Passive
	}

	public enum BounceStyles
	{
	    None,
	    Normal,
	    GroundImpact,
	    LiftUp
	}

	public enum RaiseStyles
	{
	    None,
	    Normal,
	    Grab,
	    ElonaRaise
	}
	//--------------

    //UPGRADING
    public static int[] upgradeCost = new int[] { 0, 300, 700, 1500, 3100, 6000, 10800, 22000, 35000, 50000 };
    public static int[] upgradeCostMercenary = new int[] { 0, 350, 750, 1500, 3000, 5400, 8600, 13000, 16000, 20000 };
    /// <summary>
    /// The first seven entries are 100 and the last three fall to 50, 25 and 12.
    /// </summary>
    public static int[] upgradeChance = new int[] { 100, 100, 100, 100, 100, 100, 100, 50, 25, 12 };
    public class UpgradeData
    {
        public int accessId;
        public List<int> upCost;
        public List<int> upCostMerc;
        public List<int> upChance;

        public UpgradeData()
        {
            // Unlike the player and story records, which start accessId at -1, this record starts
            // it at 1.
            accessId = 1;
            upCost = new List<int>();
            upCostMerc = new List<int>();
            upChance = new List<int>();
        }
    }
}
