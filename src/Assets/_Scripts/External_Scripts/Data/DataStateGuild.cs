/*
 * Guild record with ID, leader, name and member list. getActiveCharacterData resolves each member
 * to unit data. It takes the local account when the ID matches its own and otherwise searches
 * DataManager.unitData_Guild. It then counts that unit's qualifying characters and their event
 * scores; a member found in neither place adds nothing.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DataStateGuild {
	/// <summary>
	/// -1 means no guild; DataStateAccount.isGuildLeader depends on it.
	/// </summary>
	public int	ID;
	public long	guildLeader;
	public string	guildName;
	
	public List<DataStateGuildMember>	guildMember;
	
	public DataStateGuild() {
		ID = -1;
		guildLeader = -1;
		guildName = "n/a";
		
		guildMember = new List<DataStateGuildMember>();
	}

    /// <summary>
    /// Results come back through the ref parameters; a character qualifies when it is Active, at
    /// level 10 or more and has a battle wave of 3 or more.
    /// </summary>
    public void getActiveCharacterData(ref int activeCharacterTotal, ref int activeCharacterAverageLevel, ref int activeCharacterTotalScore) {
        int actCharTotal = 0;
        int actCharLevTotal = 0;
        int actCharScoreTotal = 0;
        DataStateUnit dataUnit = null;
        bool isDataUnitAvailable = false;
        for (int i = 0; i < guildMember.Count; i ++) {
            // Reset for each member, so a member that isn't found cannot reuse the previous
            // member's unit.
            isDataUnitAvailable = false;

            // Take data
            if (guildMember[i].ID == DataManager.dataAccount.uniqueID) {
                dataUnit = DataManager.dataAccount;
                isDataUnitAvailable = true;
            } else {
                if (DataManager.unitData_Guild.Count > 0) {
                    for (int o = 0; o < DataManager.unitData_Guild.Count; o ++)
                        if (guildMember[i].ID == DataManager.unitData_Guild[o].uniqueID) {
                            dataUnit = DataManager.unitData_Guild[o];
                            isDataUnitAvailable = true;
                            break;
                        }
                } else {
                    isDataUnitAvailable = false;
                }
            }

            // Get data
            if (isDataUnitAvailable) {
                for (int o = 0; o < dataUnit.dataCharacters.Count; o ++) {
                    DataStateBattle.Parameter sbp = dataUnit.dataCharacters[o].dataBattle.getParameter();
                    if (dataUnit.dataCharacters[o].State == DataStateCharacter.States.Active && dataUnit.dataCharacters[o].lv >= 10 && sbp.Wave >= 3) {
                        actCharTotal ++;
                        actCharLevTotal += dataUnit.dataCharacters[o].lv;
                        // Adds score only for this guild ID within the event window of
                        // DataManager.rankGuildData; characters without a score still count toward
                        // total and level.
                        actCharScoreTotal += dataUnit.dataCharacters[o].getGuildRankScoreByEvent(ID, DataManager.rankGuildData.timeStart, DataManager.rankGuildData.timeEnd);
                    }
                }
            }
        }
        activeCharacterTotal = actCharTotal;
        // Mathf.RoundToInt sends halves to the even number: levels 10 and 15 average 12.5 and give
        // 12; with no qualifying character the result is 0 and no division happens.
        activeCharacterAverageLevel = (actCharTotal != 0) ? Mathf.RoundToInt((float)actCharLevTotal / (float)actCharTotal) : 0;
        activeCharacterTotalScore = actCharScoreTotal;
    }
}
