using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Class for item equipment-type database
/// </summary>
[Serializable]
[DataBase.Setting("DataBase/ItemEquip/", "dbItemEquip{0:000000}", false, 1)]
public class DataBaseItemEquipment : DataBaseItem {

    #region ITEM TIERING
    /// <summary>Defines item tier limitation</summary>
    public enum Tiers : int {
        Tier1 = 1,
        Tier2 = 2,
        Tier3 = 3,
        Tier4 = 4,
        Tier5 = 5
    }
    #endregion ITEM TIERING

    #region EFFECT CLASS
    /// <summary>Defines item equipment effect class</summary>
    [Serializable]
    public class Effect {

        #region VARIABLE CLASS
        public enum Parameters : int {
            HP = 0,
            Attack = 1,
            Defence = 2,
            CriticalRate = 3
        }
        public enum Values : int {
            Point = 0,
            Percentage = 1
        }
        public enum Operations : int {
            Increase = 0,
            Decrease = 1
        }
        public enum Types : int{
            ParameterOperation = 0
        }
        #endregion VARIABLE CLASS

        #region MAIN CLASS
        /// <summary>Caching items effect values</summary>
        public Types type;

        /// <summary>Parameter to be modified by the item</summary>
        public Parameters parameterDefine;

        /// <summary>Operation to be applied to the target parameter of modification effect</summary>
        public Operations operationDefine;

        /// <summary>Defines how to process value of the effect before gonna be applied to target parameter. (point or percentage?)</summary>
        public Values valueDefine;

        /// <summary>Level of modification effect</summary>
        public float value;

        /// <summary>
        /// Only the effect type is set here; the other fields keep their defaults (HP, Increase,
        /// Point, value 0) until assigned.
        /// </summary>
        public Effect(Types newType) {
            this.type = newType;
        }
        #endregion MAIN CLASS

        #region RESOURCE REQUEST FORM
        /// <summary>Provide resource interpretation of that parameter define to be displayed in equipment menu</summary>
        public string getParameterDefineShort() {
            return getParameterDefineShort(this.parameterDefine);
        }

        /// <summary>Provide resource interpretation of that parameter define to be displayed in equipment menu</summary>
        public static string getParameterDefineShort(Parameters param) {
            // Used for the short labels in the equipment menu. A parameter value outside the four
            // cases returns an empty string.
            switch (param) {
                case Parameters.HP:
                    return "HP";
                case Parameters.Attack:
                    return "Atk";
                case Parameters.Defence:
                    return "Def";
                case Parameters.CriticalRate:
                    return "Cri";
            }
            return string.Empty;
        }

        public string getParameterDefineNormal() {
            switch(this.parameterDefine) {
                case Parameters.HP:
                    return "HP";
                case Parameters.Attack:
                    return "Attack";
                case Parameters.Defence:
                    return "Defend";
                case Parameters.CriticalRate:
                    return "Critical";
            }
            return string.Empty;
        }

        private string getOperationDefine() {
            switch(this.operationDefine) {
                case Operations.Increase:
                    return "+";
                case Operations.Decrease:
                    return "-";
            }
            return string.Empty;
        }

        /// <summary>Provide resource interpretation of value define to be displayed in equipment menu</summary>
        private string getValueDefine() {
            switch(this.valueDefine) {
                case Values.Percentage:
                    return "%";
            }
            return string.Empty;
        }

        /// <summary>Get effect parameters to be displayed on related window or not</summary>
        public bool[] GetEffectParameterUsage() {
            switch (this.type) {
                case Types.ParameterOperation:
                    // Callers read the flags by position: parameter define, value define,
                    // operation define.
                    return new bool[] { 
                        true,   /* parameter define */
                        true,   /* value define */
                        true    /* operation define */
                    };
            }
            // Any other effect type gets three false flags, so no field is shown.
            return new bool[3];
        }

        /// <summary>Get and merge an effect details in StringBuilder object</summary>
        public StringBuilder getAttribteString() {
            StringBuilder sb = new StringBuilder(50);
            // Builds text like "Atk +10%" (Attack, Increase, 10, Percentage) or "Def -5" (Defence,
            // Decrease, 5, Point). The float is formatted with the current culture.
            sb.Append(this.getParameterDefineShort()).Append(" ").Append(this.getOperationDefine()).Append(this.value).Append(this.getValueDefine());
            return sb;
        }
        #endregion RESOURCE REQUEST FORM
    }
    #endregion EFFECT CLASS

    #region EQUIPMENT ATTRIBUTE
    /// <summary>Equipment slot type. for limiting slot usage</summary>
    public enum Slots : int {
        Weapon = 0,
        Armor = 1,
        Headgear = 2,
        Talisman = 3,
        Amulet = 4,
        Ring = 5
    }

    /// <summary>Equipment type. can be detected by code</summary>
    public enum Types : int {
        // weapon
        Sword = 0,
        Bow = 1,
        Staff = 2,
        Knuckle = 3,

        // armor
        Armor = 50,
        Suit = 51,
        Robe = 52,
        Vestment = 53,

        // headgear
        Headgear = 70,

        // accesories
        Talisman = 80,
        Amulet = 81,
        Ring = 82
    }

    /// <summary>used for item usage checking. can eqquip to used by only rgb character class</summary>
    public DataBaseCharacter.types requireClass;

    /// <summary>item tier level for rarity impres</summary>
    public Tiers tier = Tiers.Tier1;

    /// <summary>Item type, can be read by code</summary>
    public Types type;

    /// <summary>is equipment avatar?</summary>
    public bool isAvatar;

    /// <summary>effect list of item</summary>
    public List<Effect> effect = new List<Effect>();
    #endregion EQUIPMENT ATTRIBUTE

    #region DATA REQUEST METHOD
    /// <summary>Get value of parameter operation effect</summary>
    public float GetParameterOperationValue(float baseValue, Effect.Parameters parameter) {
        // Returns only the total change, not baseValue plus the change. Only ParameterOperation
        // effects on the requested parameter count. An empty effect list gives 0.
        float value = 0f;
        for (int i = 0; i < this.effect.Count; i++) {
            if (this.effect[i].type == Effect.Types.ParameterOperation && this.effect[i].parameterDefine == parameter) {
                if (this.effect[i].valueDefine == Effect.Values.Point) {
                    // Any operation other than Increase is treated as a subtraction.
                    value += this.effect[i].value * ((this.effect[i].operationDefine != Effect.Operations.Increase) ? -1F : 1F);
                }
                else {
                    // Percentages always apply to the unmodified baseValue, so they add rather
                    // than compound. With baseValue 200, +10%, +10% and -5 points, the result is
                    // 20 + 20 - 5 = 35.
                    value += baseValue * ((this.effect[i].value * 0.01f) * ((this.effect[i].operationDefine != Effect.Operations.Increase) ? -1F : 1F));
                }
            }
        }
        return value;
    }
    #endregion DATA REQUEST METHOD
}
