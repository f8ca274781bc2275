/*
 * Per-character save record covering appearance, level, equipment, skills, quests, booster, battle
 * progress and guild ranking. The constructor marks each empty slot with -1. Equipment base IDs
 * are looked up in the item database, quests are judged by month and slot, and guild score counts
 * only inside a given event window.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DataStateCharacter {
	/// <summary>
	/// Empty is 0, so a character that was never set up reads as Empty;
	/// DataStateUnit.getCurrentCharacter returns only Active ones.
	/// </summary>
	public enum States {
		Empty = 0,
		Active, Invalid, Unknown, Locked
	}
	
	
	// Public
	public States	State;
	
	public long		markID;
	public int		markIndex;
	
	public string	Name;
	public DataBaseCharacter.types	classType;
	public int		lv;
	public int		exp;
	public int		stv;
	public long		stt;
	public int		storyProgress;
	public int		hairStyle;
	public int		hairColor;

	public int[]	equipmentSet;			// 0 = Head   	, 1 = Neck   , 2 = Rigth Hand 	, 3 = Left Hand 	, 4 = Chest  	, 5 = Belt
	/// <summary>
	/// Base item IDs per slot, looked up in DataBase by equipmentAvatarAvailable; -1 is an empty
	/// slot.
	/// </summary>
	public int[]	equipmentSetBase;		// 0 = Head   	, 1 = Neck   , 2 = Rigth Hand 	, 3 = Left Hand 	, 4 = Chest  	, 5 = Belt
	public List<DataStateSkill>
					dataSkill;
	public int[]	skillActiveSet;			// 0 = A1 (hotkey), 1 = A3 (random)
	public int[]	skillPassiveSet;		// 0 = Attack   , 1 = Critical , 2 = Result of skill & item
	public int		itemSet;

	// Quest
	public int						questTime;
	public int						questUnlock;
	public List<DataStateQuest>		dataQuests;
    public int mercSkillActiveSet, mercSkillPassiveSet;

    // Booster
    public int	boostIndex;
	public int	boostState;

	// Battle
	public DataStateBattle	dataBattle;
	public DataManager.BattleSave	saveBattle;

    // Guild
    public long[] guildRank;	// 0 = Guild ID	, 1 = Wave score   , 2 = Wave reach time stamp

    // Constructor
	public DataStateCharacter() {
		markID = -1;
		markIndex = -1;
		
		Name = "Unnamed";
		classType = DataBaseCharacter.types.Swordsman;
		lv = 1;
		
		equipmentSet = new int[6];
		for (int i = 0; i < equipmentSet.Length; i ++)
			equipmentSet[i] = -1;
		
		equipmentSetBase = new int[6];
		for (int i = 0; i < equipmentSetBase.Length; i ++)
			equipmentSetBase[i] = -1;
		
		dataSkill = new List<DataStateSkill>();
		skillActiveSet = new int[2];
		for (int i = 0; i < skillActiveSet.Length; i ++)
			skillActiveSet[i] = -1;
		
		skillPassiveSet = new int[3];
		for (int i = 0; i < skillPassiveSet.Length; i ++)
			skillPassiveSet[i] = -1;
		
		itemSet = -1;
		
		questTime = -1;
		dataQuests = new List<DataStateQuest>();
        mercSkillActiveSet = -1;
        mercSkillPassiveSet = -1;
        dataBattle = new DataStateBattle();
		saveBattle = new DataManager.BattleSave();

        // Guild
        guildRank = new long[3];
        guildRank[0] = -1;
    }

    // Method
    public bool equipmentAvatarAvailable() {
        // Checks only the head, neck and right-hand base slots; any filled one whose database
        // entry is an avatar returns true, and each filled ID must resolve in DataBase.
        if (equipmentSetBase[0] != -1 && DataBase.AccessData<DataBaseItemEquipment>(equipmentSetBase[0]).isAvatar) return true;
        if (equipmentSetBase[1] != -1 && DataBase.AccessData<DataBaseItemEquipment>(equipmentSetBase[1]).isAvatar) return true;
        if (equipmentSetBase[2] != -1 && DataBase.AccessData<DataBaseItemEquipment>(equipmentSetBase[2]).isAvatar) return true;
        return false;
    }

	/// <summary>
	/// The first entry with this ID wins, and levels of 1 or below read as 1; a skill not in the
	/// list also gives 1, so callers can't tell it apart from level 1.
	/// </summary>
	public int GetSkillLevel(int skillID) {
		for (int i = 0; i < dataSkill.Count; i ++)
			if (dataSkill[i].id == skillID)
				return (dataSkill[i].lv <= 1) ? 1 : dataSkill[i].lv;
		return 1;
	}

	// Quest
	public bool isQuestAvailable() {
		// questTime starts at -1, so a new character has no quests until a positive time and a
		// filled list are both set.
		return (questTime > 0 && dataQuests.Count != 0);
	}
	/// <summary>
	/// True means the quests should be refreshed: when none are available, or when the month string
	/// of questTime differs from the current one, e.g. a stamp from one month checked in the next.
	/// </summary>
	public bool ChkRefreshQuest() {
		// Unavailable condition
		if (!isQuestAvailable()) return true;
		
		// Time (Same Month condition)
		string datePresent = TimeX.GetDateMonthFromUnix(questTime);
		string dateCurrent = TimeX.GetDateMonthFromUnix(TimeX.GetUnixTimestamp());
		if (datePresent != dateCurrent) return true;
		
		return false;
	}
	/// <summary>
	/// Counts the three slots whose quest has param[4] other than 1. For slot i, when the base
	/// quest has param[4] at 1 and bit i of questUnlock is set, the quest at i+3 is checked
	/// instead, so that index must exist. Example: slot 0 at 1, bit 0 set and quest 3 at 0 adds 1.
	/// </summary>
	public int getActiveQuest() {
		int result = 0;
		if (isQuestAvailable())
			for (int i = 0; i < 3; i ++) {
				DataStateQuest q; bool isMonthly = false;
				if (dataQuests[i].param[4] == 1 && MathX.checkIntBit(questUnlock, i)) {
					q = dataQuests[i+3];
					isMonthly = true;
				} else
					q = dataQuests[i];
	
				if (!isMonthly) {
					if (q.param[4] != 1)
						result += 1;
				} else {
					if (q.param[4] != 1)
						result += 1;
				}
			}
		return result;
	}

    // Battle
	public bool saveBattleAvailable() {
		return (saveBattle.wave > 0);
	}
	public void saveBattleClear() {
		// Replaces the record with a fresh BattleSave rather than resetting its fields.
		saveBattle = new DataManager.BattleSave();
	}

    // Guild
    public int getGuildRankID() {
        return (int)guildRank[0];
    }
    public int getGuildRankScore() {
        return (int)guildRank[1];
    }
    public long getGuildRankTimeStamp() {
        return guildRank[2];
    }
    public int getGuildRankScoreByEvent(int requireGuildID, long requireEventTimeStart, long requireEventTimeEnd) {
        if (requireGuildID == getGuildRankID()) {
            // Score counts only for this guild inside the inclusive window: with start 100 and end
            // 200, a stamp of 200 returns the score and 201 returns 0.
            if (requireEventTimeStart <= getGuildRankTimeStamp() && requireEventTimeEnd >= getGuildRankTimeStamp())
                return getGuildRankScore();
            else
                return 0;
        } else {
            return 0;
        }
    }
}
