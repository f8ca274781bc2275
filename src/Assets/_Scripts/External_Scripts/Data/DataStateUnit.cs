/*
 * Player unit shared by accounts and guild members: ID, nickname, character slots and owned
 * equipment. getCurrentCharacter returns the character in chaPlayingSlot only when that slot
 * exists and is Active, otherwise null. getItemEquipment returns the first item whose uid matches,
 * or null.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DataStateUnit {
	public long uniqueID;
	
	public string NickName;
	
	public int chaSlotTotal; // Singular Server : 5, Guild Server : 15
	public int chaPlayingSlot;
	
	public List<DataStateCharacter> dataCharacters;
    
	public List<DataStateItemEquipment> dataItemEquipment;
	
	// Constructor
	public DataStateUnit() {
		NickName = "Unnamed";
		
		chaSlotTotal = 1;
		
		dataCharacters = new List<DataStateCharacter>();
		
		dataItemEquipment = new List<DataStateItemEquipment>();
	}
	
	// Method
	public DataStateCharacter getCurrentCharacter() {
		if (chaPlayingSlot < dataCharacters.Count)
			return dataCharacters[chaPlayingSlot].State == DataStateCharacter.States.Active ? dataCharacters[chaPlayingSlot] : null;
		return null;
	}
	public DataStateItemEquipment getItemEquipment(int uniqueId) {
		for (int i = 0; i < dataItemEquipment.Count; i ++)
			if (dataItemEquipment[i].uid == uniqueId)
				return dataItemEquipment[i];
		return null;
	}
}
