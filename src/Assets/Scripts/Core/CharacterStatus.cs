/*
 * Holds a character's combat numbers and the abnormal states currently on it. The constructor
 * starts most values at 1, with Exp and GP at 0; Hit and the three critical fields keep the int
 * default of 0.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CharacterStatus
{
    #region Variable(s)
    public int Level;
    public int Exp;
    public int ExpNext;
    public int Lxp;
    public int HP;
    public int HPMax;
    public int GP;
    public int GPMax;
    public int Stamina;
    public int StaminaMax;
    public int AtkMin;
    public int AtkMax;
    public int Def;
    public int Hit;
    public int CriticalRate;
    public int CriticalDamage;
    public int CriticalResist;
    #endregion

    /// <summary>
    /// Keyed by the int value of AbnormalState.states, so each state appears at most once.
    /// </summary>
    public Dictionary<int, AbnormalState> abnormalStates = new Dictionary<int, AbnormalState>();
    public List<int> abnormalStatesList = new List<int>();

    #region Constructor
    public CharacterStatus()
    {
        this.Level          = 1;
        this.Exp            = 0;
        this.ExpNext        = 1;
        this.Lxp            = 1;
        this.HP             = 1;
        this.HPMax          = 1;
        this.GP             = 0;
        this.GPMax          = 1;
        this.Stamina        = 1;
        this.StaminaMax     = 1;
        this.AtkMin         = 1;
        this.AtkMax         = 1;
        this.Def            = 1;
    }
    #endregion
    #region Get/Set abnormal state object(s)
    /// <summary>
    /// Returns true as soon as any listed state is a key of abnormalStates; an empty array gives
    /// false, and abnormalStatesList is not consulted.
    /// </summary>
    public bool    abnormalStatesAvailable(AbnormalState.states[] stateList)
    {
        for (int i=0; i<stateList.Length; i++)
        {   if (abnormalStates.ContainsKey((int)stateList[i]))
            {   return true; } }
        return false;
    }
    #endregion
}
