/*
 * Defines the action vocabulary as enums for combo, charge, combine and reaction kinds, a
 * ReactionInfo record carrying attacker, weapon, reactor and damage settings, and static helpers
 * over packed action ids. An action id packs four decimal fields: the class from the millions
 * digit up, a two-digit action in the ten-thousands, a two-digit combine type in the hundreds and
 * a two-digit hit in the ones. Its text key lays these out as six digits, an underscore, two
 * digits, an underscore and two digits. convertKeyToId and convertIdToKey share one pair of
 * parallel static lists as a cache, so a result found in either direction is reused by both.
 * Monster keys use a separate layout of six digits, an underscore and two digits.
 */
using UnityEngine;
using System.Collections.Generic;


public class Action
{
	
	//	Static variables
	public static readonly string [] combineKeys		= new string[] { "_00", "_01", "_02", "_03", "_04", "_05", "_06", "_07", "_08", "_09", "_10", "_11", "_12", "_13", "_14", "_15" };
	
    public enum comboType
    {
        Normal,
        Reaction
    }

   
    public enum chargeType
    {
        None,
        Static,
        Movable
    }

    /// <summary>
    /// Values 0 to 15 are also the two-digit combine field of an action id, its hundreds and
    /// thousands digits, which getCombineType reads back.
    /// </summary>
    public enum combineTypes
    {
        None = -1,
        Stand,			//	0
        Stand_Hold_Down,

        Move,			// 2
        Move_Hold_Down,
        Dash,			// 4
        Dash_Hold_Down,

        Jump,			// 6
        Jump_Hold_Up,
        Jump_Hold_Down,	// 8

        Jump_Move,		// 9
        Jump_Move_Hold_Up,
        Jump_Move_Hold_Down,

        Jump_Dash,		// 12
        Jump_Dash_Hold_Up,
        Jump_Dash_Hold_Down,

		Special_Move	// 15
    }

    public enum reactionSide
    {
        All,
        Forward,
        Backward
    }

    public enum reactionType
    {
        None,
        Animation,
        Combo
    }

    public enum reactionEvent
    {
        None,
        OnHit,
        OnDamage,
        OnDamageNearOnly,		// Reaction if damaged within certain distance
        OnDamageFarOnly,		// Reaction if distance is far enough
        OnCharge,
        OnLanding
    }

    //--------------------------------------------------
    // ReactionInfo
    //--------------------------------------------------
    public class ReactionInfo
    {
        public int callbackId;
        public Transform attackerNode;
		public Transform attackerWeaponNode;
        public Transform reactorNode;
		public CollisionFlags reactorCollisionFlag = CollisionFlags.None;
        public bool damageApply;

        public int damageOnPartIndex;
        public int damageOnPartInstanceID = -1;

        public MonDamageExtendControl.ExtendType extType = MonDamageExtendControl.ExtendType.MultiHit;
        public bool calDamgeFromOwner = false;

        /// <summary>
        /// hit, damageOnPartInstanceID and overideActID start at -1, and a constructor that does
        /// not take a value leaves its default in place.
        /// </summary>
        public int hit = -1;

        public int overideActID = -1;
        



        public ReactionInfo(int newCallbackId, Transform newAttackerNode, Transform newAttackerWeaponNode, Transform newReactorNode, bool newDamageApply,bool calDamgeFromOwner)
        {
            callbackId = newCallbackId;
            attackerNode = newAttackerNode;
            attackerWeaponNode = newAttackerWeaponNode;
            reactorNode = newReactorNode;
            damageApply = newDamageApply;

            this.calDamgeFromOwner = calDamgeFromOwner;
        }
        public ReactionInfo(int newCallbackId, Transform newAttackerNode, Transform newAttackerWeaponNode, Transform newReactorNode, bool newDamageApply, bool calDamgeFromOwner, int overideActID)
        {
            callbackId = newCallbackId;
            attackerNode = newAttackerNode;
            attackerWeaponNode = newAttackerWeaponNode;
            reactorNode = newReactorNode;
            damageApply = newDamageApply;

            this.calDamgeFromOwner = calDamgeFromOwner;

            this.overideActID = overideActID;
        }

		/// <summary>
		/// This overload leaves calDamgeFromOwner at false and leaves hit, the part fields and
		/// overideActID at their defaults.
		/// </summary>
		public ReactionInfo(int newCallbackId, Transform newAttackerNode, Transform newAttackerWeaponNode, Transform newReactorNode, bool newDamageApply, CollisionFlags nCollisionFlags)
		{
			callbackId = newCallbackId;
			attackerNode = newAttackerNode;
			attackerWeaponNode = newAttackerWeaponNode;
			reactorNode = newReactorNode;
			reactorCollisionFlag = nCollisionFlags;			
			
			damageApply = newDamageApply;
		}

        /// <summary>
        /// The calDirFromOwner argument is stored in calDamgeFromOwner; overideActID keeps -1.
        /// </summary>
        public ReactionInfo(int newCallbackId, Transform newAttackerNode, Transform newAttackerWeaponNode, Transform newReactorNode, bool newDamageApply, int ndamageOnPartIndex, int ndamageOnPartInstanceID, CollisionFlags nCollisionFlags, bool calDirFromOwner, int nHit)
        {
            callbackId = newCallbackId;
            attackerNode = newAttackerNode;
            attackerWeaponNode = newAttackerWeaponNode;
            reactorNode = newReactorNode;
            reactorCollisionFlag = nCollisionFlags;
            damageApply = newDamageApply;
            damageOnPartIndex = ndamageOnPartIndex;
            damageOnPartInstanceID = ndamageOnPartInstanceID;
            calDamgeFromOwner = calDirFromOwner;
            hit = nHit;
        }
	}

	#region Action-key/id converion methods
	/// <summary>
	/// Parallel lists: entry i of each holds one key and its id. Both conversion methods append to
	/// them and search them linearly, and nothing clears them, so they grow by one for each new key
	/// or id seen.
	/// </summary>
	private static List<string> chaActList_Key = new List<string>();
	private static List<int> chaActList_Id = new List<int>();

    //	Convert from _08_01_01_00 string key to actionId
	public static int convertKeyToId(string key)
	{
		//	Comparing with previous results
		for (int i = 0; i < chaActList_Key.Count; i++)
		{
			// On a cache hit, the id stored with the first equal key is returned.
			if (key == chaActList_Key[i])
				return chaActList_Id[i];
		}
		
		//	Conversion
		int value = 0;
		int mul = 1;
		// Walks the twelve-character key from last to first, skipping indices 9 and 6 (the
		// underscores), so the ten digit positions take successive powers of ten. Example:
		// "000801_02_03" gives 3 + 2*100 + 1*10000 + 8*1000000 = 8010203. The key must be at least
		// twelve characters long.
		for (int i = 12; i > 0; i--)
		{
			if (i == 10 || i == 7)
				continue;
			
			// A non-digit character adds nothing but still advances mul, so it counts as a zero
			// digit.
			switch (key[i-1])
			{
			case '0':
				break;
                case '1': value += 1 * mul;
				break;
                case '2': value += 2 * mul;
				break;
                case '3': value += 3 * mul;
				break;
                case '4': value += 4 * mul;
				break;
                case '5': value += 5 * mul;
				break;
                case '6': value += 6 * mul;
				break;
                case '7': value += 7 * mul;
				break;
                case '8': value += 8 * mul;
				break;
                case '9': value += 9 * mul;
				break;
			}
			mul *= 10;
		}
		
		chaActList_Key.Add(key);
		chaActList_Id.Add(value);
		
		return value;
	}
	
	//	Convert from actionId back to _08_01_00_00 string key
	public static string convertIdToKey(int id)
	{	
		//	Comparing with previous results
		for (int i = 0; i < chaActList_Id.Count; i++)
		{
			// If the id was first cached from a key, that stored key is returned as it was given.
			if (id == chaActList_Id[i])
				return chaActList_Key[i];
		}
		
		//	Conversion
		System.Text.StringBuilder result = new System.Text.StringBuilder();
		
		//	Fill 0 before key number less than 
		if (id < 1000000)				result.Append("0000");
        else if (id < 10000000) result.Append("000");
        else if (id < 100000000) result.Append("00");
        else if (id < 1000000000) result.Append("0");
		
		// Subtracting the low four digits (combine type and hit) and dividing by 10000 leaves
		// class and action together: 801 for 8010203.
		int charaIdTmp = id % 10000;		//	0008_0101
		result.Append((id - charaIdTmp)/10000);
		result.Append("_");
		
		// actIdTmp is the hit field. The combine type written next and the hit after it are each
		// zero-padded to two digits, so 8010203 ends in "_02_03".
		int actIdTmp = id % 100;			//	0008_****_01
		if (charaIdTmp < 1000)	result.Append("0");
		result.Append((charaIdTmp - actIdTmp)/100);
		result.Append("_");
		
		if (actIdTmp < 10)		result.Append("0");
		result.Append(actIdTmp);
		
		// Caches the built key under this id, so a later call here, or convertKeyToId with this
		// key, skips the arithmetic.
		chaActList_Key.Add(result.ToString());
		chaActList_Id.Add(id);
		
		return result.ToString();
	}
	#endregion
	
    public static DataBaseCharacter.types getClass(int actionId)
    {
        // Multiplying by 0.000001 and flooring keeps the digits from the millions up before the
        // cast: 8010203 gives 8.
        return (DataBaseCharacter.types)Mathf.FloorToInt((float)actionId * .000001f) ;
    }

	//	Gets the action part of an actionId
	public static int getActionId(int actionId)
	{
        // Keeps the ten-thousands and hundred-thousands digits: (10203 - 203) / 10000 = 1 for
        // 8010203.
        return (actionId % 1000000 - actionId % 10000) / 10000;
	}

    public static combineTypes getCombineType(int actionId)
    {
        // Takes the hundreds and thousands digits: 8010203 gives 2, which is Move.
        return (Action.combineTypes)((actionId % 10000 - actionId % 100) / 100);
    }

    public static int getHitId(int actionId)
    {
        // The last two digits: 3 for 8010203.
        return actionId % 100;
    }

    public static int getActionBaseId(int actionId)
    {
        // Drops the low four digits so class and action stay together: 801 for 8010203.
        return (actionId - (actionId % 10000)) / 10000;
    }

    public static int convertMonsterKeyToId(string key)
    {
        // Reads only characters 7 and 8, the two digits after the underscore in a key from
        // convertMonsterIdToKey, so the key must be at least nine characters long.
        if      (key[7] == '0')
        {
            // A leading zero takes this path; a non-digit second character returns 0.
            switch (key[8])
            {
                case '0': return 0;
                case '1': return 1;
                case '2': return 2;
                case '3': return 3;
                case '4': return 4;
                case '5': return 5;
                case '6': return 6;
                case '7': return 7;
                case '8': return 8;
                case '9': return 9;
                default: return 0;
            }
        }
        else
        {
            // Adds tens, then units; a non-digit in either place adds 0. For example, "000042_37"
            // gives 30 + 7 = 37.
            int res = 0;
            switch (key[7])
            {
                case '0': break;
                case '1': res = 10; break;
                case '2': res = 20; break;
                case '3': res = 30; break;
                case '4': res = 40; break;
                case '5': res = 50; break;
                case '6': res = 60; break;
                case '7': res = 70; break;
                case '8': res = 80; break;
                case '9': res = 90; break;
            }

            switch (key[8])
            {
                case '0': break;
                case '1': res += 1; break;
                case '2': res += 2; break;
                case '3': res += 3; break;
                case '4': res += 4; break;
                case '5': res += 5; break;
                case '6': res += 6; break;
                case '7': res += 7; break;
                case '8': res += 8; break;
                case '9': res += 9; break;
            }
            return res;
        }
    }

    public static string convertMonsterIdToKey(int monsterID, int id)
    {
        System.Text.StringBuilder result = new System.Text.StringBuilder();

        // Pads monsterID to six digits so the second field starts at index 7, where
        // convertMonsterKeyToId reads it; values of 100000 or more get no padding. Example: (42,
        // 5) gives "000042_05".
        if      (monsterID < 10)     		result.Append("00000");
        else if (monsterID < 100)	        result.Append("0000");
        else if (monsterID < 1000)		    result.Append("000");
        else if (monsterID < 10000)		    result.Append("00");
        else if (monsterID < 100000)		result.Append("0");

        result.Append(monsterID);
        result.Append("_");

        // Below 10, id gets one leading zero, so any id from 0 to 99 converts back to itself
        // through convertMonsterKeyToId.
        if (id < 10)    result.Append("0");
        result.Append(id);

        return result.ToString();
    }

    /// <summary>
    /// OnDamage always passes. The near and far variants compare the attacker-to-reactor distance
    /// with 1.2 units, and every other event returns false.
    /// </summary>
    public static bool reactionDamageCheck(ReactionInfo reactInfo, reactionEvent reactionEvent)
    {
        if (reactionEvent == reactionEvent.OnDamage) return true;

        if (reactionEvent == reactionEvent.OnDamageNearOnly)
        {
            Vector3 diff = reactInfo.attackerNode.position - reactInfo.reactorNode.position;
            // Compares squared lengths, so no square root is needed. A distance of exactly 1.2
            // counts as near, so near and far never both hold. Both nodes must be non-null here.
            return diff.sqrMagnitude <= (1.2f * 1.2f);
        }
        if (reactionEvent == reactionEvent.OnDamageFarOnly)
        {
            Vector3 diff = reactInfo.attackerNode.position - reactInfo.reactorNode.position;
            return diff.sqrMagnitude > (1.2f * 1.2f);
        }
        return false;
    }

    public static string GetCombineKey(combineTypes type)
    {
        // None (-1), or any value outside 0 to 15, indexes outside combineKeys and throws.
        return combineKeys[(int)type];
    }

    /// <summary>
    /// Lists the simpler combine types compatible with the given one, most specific first with
    /// Stand or Jump last. For example, Dash_Hold_Down returns Dash, Move_Hold_Down, Move,
    /// Stand_Hold_Down, then Stand.
    /// </summary>
    public static combineTypes[] GetCompatibleType(combineTypes type)
    {
        switch (type)
        {
            case combineTypes.Stand_Hold_Down:          return new combineTypes[] { combineTypes.Stand };

            case combineTypes.Move:                     return new combineTypes[] { combineTypes.Stand };
            case combineTypes.Move_Hold_Down:           return new combineTypes[] { combineTypes.Move, combineTypes.Stand_Hold_Down, combineTypes.Stand };
            case combineTypes.Dash:                     return new combineTypes[] { combineTypes.Move, combineTypes.Stand };
            case combineTypes.Dash_Hold_Down:           return new combineTypes[] { combineTypes.Dash, combineTypes.Move_Hold_Down, combineTypes.Move, combineTypes.Stand_Hold_Down, combineTypes.Stand };

            case combineTypes.Jump_Hold_Up:             return new combineTypes[] { combineTypes.Jump };
            case combineTypes.Jump_Hold_Down:           return new combineTypes[] { combineTypes.Jump };

            case combineTypes.Jump_Move:                return new combineTypes[] { combineTypes.Jump };
            case combineTypes.Jump_Move_Hold_Up:        return new combineTypes[] { combineTypes.Jump_Move, combineTypes.Jump_Hold_Up, combineTypes.Jump };
            case combineTypes.Jump_Move_Hold_Down:      return new combineTypes[] { combineTypes.Jump_Move, combineTypes.Jump_Hold_Down, combineTypes.Jump };

            case combineTypes.Jump_Dash:                return new combineTypes[] { combineTypes.Jump_Move, combineTypes.Jump };
            case combineTypes.Jump_Dash_Hold_Up:        return new combineTypes[] { combineTypes.Jump_Dash, combineTypes.Jump_Move_Hold_Up, combineTypes.Jump_Move, combineTypes.Jump_Hold_Up, combineTypes.Jump };
            case combineTypes.Jump_Dash_Hold_Down:      return new combineTypes[] { combineTypes.Jump_Dash, combineTypes.Jump_Move_Hold_Down, combineTypes.Jump_Move, combineTypes.Jump_Hold_Down, combineTypes.Jump };

        }
        // None, Stand, Jump and Special_Move have no case and get an empty array; every call
        // allocates a new array.
        return new combineTypes[0];
    }
}
