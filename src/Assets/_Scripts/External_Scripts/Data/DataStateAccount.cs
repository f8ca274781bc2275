/*
 * Account-level save data built on DataStateUnit: account kind, currencies, inventory size, usable
 * items, mail, friends and guild. The constructor fills every list and the guild, so a new account
 * starts with empty lists rather than nulls, and the helpers scan those lists one by one.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DataStateAccount : DataStateUnit {
	
	public enum AccountTypes {
		Guest = 0,
		Verified
	}
	public enum VerifiedTypes {
		None = 0,
		Facebook
	}
	
	public AccountTypes accountType;
	public VerifiedTypes verifiedType;
	
	public string accName;
	public int beru;
	public int token;
	public int inventorySlot;
	
	public List<DataStateItemUsable> dataItemUsable;
	public List<DataStateMail> dataMails;
	public List<DataStateFriend> dataFriend;
	public DataStateGuild dataGuild;
	
	public DataStateAccount() {
		accName = "n/a";
		beru = 100;
		inventorySlot = 60;
		
		dataItemUsable = new List<DataStateItemUsable>();
		dataMails = new List<DataStateMail>();
		dataFriend = new List<DataStateFriend>();
		dataGuild = new DataStateGuild();
	}
	
	/// <summary>
	/// Adds up quan over every entry with this id, so split stacks count together; an id with no
	/// entries gives 0.
	/// </summary>
	public int GetItemUsable_Quantity(int baseID) {
		int result = 0;
		for (int i = 0; i < dataItemUsable.Count; i ++)
			if (baseID == dataItemUsable[i].id)
				result += dataItemUsable[i].quan;
		return result;
	}
	
	public bool isFriend(long unitID) {
		for (int i = 0; i < dataFriend.Count; i ++)
			if (unitID == dataFriend[i].ID)
				return true;
		return false;
	}
	
	/// <summary>
	/// Guild ID -1 means no guild, so an account without a guild is never leader, even when its
	/// uniqueID matches guildLeader.
	/// </summary>
	public bool isGuildLeader() {
		return (dataGuild.ID != -1 && uniqueID == dataGuild.guildLeader);
	}
}
