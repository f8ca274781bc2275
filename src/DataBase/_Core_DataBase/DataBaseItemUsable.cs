using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Class for item usable-type database
/// </summary>
[Serializable]
[DataBase.Setting("DataBase/ItemUse/", "dbItemUse{0:000000}", false, 1)]
public class DataBaseItemUsable : DataBaseItem {

    #region EFFECT CLASS
    /// <summary>Defines item effect class</summary>
    [Serializable]
    public class Effect {

        #region VARIABLE CLASS
        public enum Times : int {
            Once = 0,
            PerSecond = 1
        }
        public enum Boosts : int {
            Exp = 0,
            HP = 1,
            Attack = 2,
            Defence = 3,
            CriticalRate = 4,
            OverdriveGauge = 5,
            ChargeDamage = 6
        }
        public enum Types : int {
            HPRecovery = 0,
            ImmuneToDamage = 1,
            BoostStatus = 2,
            StaminaRecovery = 3
        }
        public enum Values : int {
            Point = 0,
            Percentage = 1
        }
        #endregion VARIABLE CLASS

        #region MAIN CLASS
        /// <summary>Caching items effect values</summary>
        public Types effectType;

        /// <summary>Defines how to process type of the effect before gonna be used (point or percentage?)</summary>
        public Values valueDefine;

        /// <summary>Level of item effect</summary>
        public float value;

        /// <summary>Defines how to process time of the effect before gonna be used</summary>
        public Times timeDefine;

        /// <summary>Length of time of effect time to called before gonna processing effect</summary>
        public float time;

        /// <summary>duration time, how long time of the effect to be achieved? in second. ex: immune for a, a = 10 seconds</summary>
        public float duration;

        /// <summary>boosting effect type define</summary>
        public Boosts boosterDefine;
        #endregion MAIN CLASS

        #region RESOURCE REQUEST FORM
        /// <summary>
        /// Only Percentage adds a "%" sign; Point values show a bare number.
        /// </summary>
        private string getValueDefineAtb() {
            switch (this.valueDefine) {
                case Values.Percentage:
                    return "%";
            }
            return string.Empty;
        }

        /// <summary>Get and merge an effect details in StringBuilder object</summary>
        public StringBuilder getAttribteString() {
            StringBuilder sb = new StringBuilder(50);
            switch (this.effectType) {
                case Types.HPRecovery:
                    // HPRecovery with value 50, Percentage, PerSecond and time 5 gives "50% for
                    // 5s". With Once it gives just "50%".
                    sb.Append(this.value).Append(this.getValueDefineAtb());
                    if(this.timeDefine == Times.PerSecond) {
                        sb.Append(" for ").Append(this.time).Append("s");
                    }
                    break;
                case Types.ImmuneToDamage:
                    // Immunity text shows duration only; value is not used here.
                    sb.Append("Immune damage ").Append(this.duration).Append("s");
                    break;
                case Types.BoostStatus:
                    // Shows the booster name and unit sign without the number, e.g. a Percentage
                    // Attack boost gives "Boost Attack%".
                    sb.Append("Boost ").Append(this.getBoostString(this.boosterDefine)).Append(this.getValueDefineAtb());
                    break;
                // StaminaRecovery and any other type leave the builder empty.
                default:
                    sb.Append(string.Empty);
                    break;
            }
            return sb;
        }

        private string getBoostString(Boosts boost) {
            switch(boost) {
                case Boosts.Exp:
                    return "Exp";
                case Boosts.HP:
                    return "HP";
                case Boosts.Attack:
                    return "Attack";
                case Boosts.Defence:
                    return "Defend";
                case Boosts.CriticalRate:
                    return "Critical";
                case Boosts.OverdriveGauge:
                    return "Overdrive Gauge";
                case Boosts.ChargeDamage:
                    return "Charge Damage";
            }
            return string.Empty;
        }

        /// <summary>Get effect parameters to be displayed on related window or not</summary>
        public bool[] GetEffectParameterUsage() {
            // Callers read the flags by position: value define, time, duration, booster define.
            switch (this.effectType) {
                case Types.HPRecovery:
                    return new bool[] { 
                        true,   /* value define */
                        true,   /* time */
                        false,   /* duration*/
                        false   /* booster define */
                    };
                case Types.ImmuneToDamage:
                    return new bool[] { 
                        false,  /* value define */
                        false,  /* time */
                        true,   /* duration*/
                        false   /* booster define */
                    };
                case Types.BoostStatus:
                    return new bool[] { 
                        true,   /* value define */
                        false,  /* time */
                        false,  /* duration*/
                        true    /* booster define */
                    };
                case Types.StaminaRecovery:
                    return new bool[] { 
                        true,   /* value define */
                        true,   /* time */
                        false,  /* duration*/
                        false   /* booster define */
                    };
            }
            // An unknown effect type gets four false flags, hiding every field.
            return new bool[4];
        }
        #endregion RESOURCE REQUEST FORM
    }
    #endregion EFFECT CLASS

    /// <summary>Item usage cooldown for ensuring the item usage once a time</summary>
    public float cooldown;

    /// <summary>How maximum of item can be stacked in one inventory slot? default is 1, set it to more than 1 for enable item stack</summary>
    public int stack = 1;

    /// <summary>item usable effect list</summary>
    public List<Effect> effects = new List<Effect>();

    #region DATA REQUEST METHOD
    /// <summary>get desctription of effect of item usable to be displayed in inventory desc</summary>
    public string getAttributeDesc() {
        // Joins the effect texts with ", ", e.g. "50%, Immune damage 10s". An empty list gives an
        // empty string. An effect with empty text still adds its separator.
        StringBuilder sb = new StringBuilder(200);
        for (int i = 0; i < effects.Count; i++) {
            sb.Append(effects[i].getAttribteString());
            if (i < (effects.Count - 1)) {
                sb.Append(", ");
            }
        }
        return sb.ToString();
    }

    /// <summary>Get value of boost effect for performing the boost action to the current character on battle</summary>
    public float GetBoostValue(float baseValue, Effect.Boosts boostType) {
        // Returns only the bonus, and every entry adds to it. There is no decrease operation here.
        // With baseValue 300, +20% and +15 points, the result is 60 + 15 = 75. Only BoostStatus
        // effects of the requested boost count.
        float value = 0f;
        for (int i = 0; i < this.effects.Count; i++) {
            if (this.effects[i].effectType == Effect.Types.BoostStatus && this.effects[i].boosterDefine == boostType) {
                if (this.effects[i].valueDefine == Effect.Values.Point) {
                    value += this.effects[i].value;
                }
                else {
                    value += baseValue * (this.effects[i].value * 0.01f);
                }
            }
        }
        return value;
    }
    #endregion DATA REQUEST METHOD
}
