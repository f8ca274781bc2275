/*
 * Holds player progression tables for experience and stamina, and computes maximum stamina as a
 * base value plus the stamina growth added up over every level up to the given one.
 */
using UnityEngine;


//##### Database Player ######
[System.Serializable]
[DataBase.Setting("DataBase/Player/", "dbPlayer{0:0}", false, 1)]
public class DataBasePlayer : DataBase
{
    public AnimationCurve expCurve;
    public int expBase;
    public int expGrowthMax;
    public int[] exp;

    public int staminaBase;
    public int[] staminaGrowth;
    public DataBasePlayer()
        : base()
    {
        expCurve = new AnimationCurve();
        // Both per-level tables hold 120 entries, indexed 0 to 119.
        exp = new int[120];
        staminaGrowth = new int[120];
        expGrowthMax = 100;
    }


    public int GetStaminaMax(int level)
    {
        int additive = 0;
        // Sums growth from index level down to 0 inclusive, so level 2 gives staminaBase +
        // staminaGrowth[2] + staminaGrowth[1] + staminaGrowth[0]; a level outside 0 to 119 indexes
        // past the table.
        for (int i = level; i >= 0; i--)
            additive += staminaGrowth[i];

        return staminaBase + additive;
    }
    

    [System.Serializable]
    public class ExpData
    {
        public int accessId;
        public int exp;
        public ExpData()
        {
            accessId = -1;
        }
    }
    [System.Serializable]
    public class StaminaData
    {
        public int accessId;
        public int stm;
        public StaminaData()
        {
            accessId = -1;
        }
    }

}
