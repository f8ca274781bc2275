/*
 * A mail with sender, time, read flag, an optional friend or guild invitation and item
 * attachments; ChkAttachment is true when either attachment list has an entry.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DataStateMail {
	/// <summary>
	/// None is 0, so a mail that sets no invitation carries none.
	/// </summary>
	public enum InvitationType {
		None = 0,
		Friend,
		Guild
	}
	
	public int id;
	public bool read;
	public string title;
	public string content;
	public InvitationType invitation;
	public string from;
	public long fromID;
	public long time;
	
	public List<DataStateItemUsable> itemUsable;
	public List<DataStateItemEquipment> itemEquipment;
	
	public DataStateMail() {
		title = "n/a";
		content = "n/a";
		from = "n/a";
		
		itemUsable = new List<DataStateItemUsable>();
		itemEquipment = new List<DataStateItemEquipment>();
	}
	
	public bool ChkAttachment() {
		return (itemUsable.Count > 0 || itemEquipment.Count > 0);
	}
}
