/*
 * Plain record of one guild member, matched by ID in DataStateGuild; -1 means unset.
 */
using UnityEngine;

[System.Serializable]
public class DataStateGuildMember {
	public long		ID;
	public string	nickName;
	
	public DataStateGuildMember() {
		ID = -1;
		nickName = string.Empty;
	}
}
