using UnityEngine;

[System.Serializable]
public class DataStateItem {
	public int id;	// Base ID of DataBase
}
	
[System.Serializable]
public class DataStateItemEquipment : DataStateItem {
	public int uid;	// Unique ID of Player
	
	public int[] up;	// Upgrade Value
	// Index : 0 Hp, 1 Attack, 2 Defence, 3 CriticalRate
	
	public int uc;	// Uniq of total count collection up
	
	public DataStateItemEquipment() {
		// One slot per upgradable stat, each starting at 0.
		up = new int[4];
		// 0 = Hp, 1 = Attack, 2 = Defence, 3 = CriticalRate
	}
	
	/// <summary>
	/// Reads up in the order Hp, Attack, Defence, CriticalRate; any other parameter has no upgrade
	/// slot and gives 0.
	/// </summary>
	public int getUpgradeValue(DataBaseItemEquipment.Effect.Parameters parameter) {
		switch (parameter) {
			case DataBaseItemEquipment.Effect.Parameters.HP:
				return up[0];
			case DataBaseItemEquipment.Effect.Parameters.Attack:
				return up[1];
			case DataBaseItemEquipment.Effect.Parameters.Defence:
				return up[2];
			case DataBaseItemEquipment.Effect.Parameters.CriticalRate:
				return up[3];
			default:
				return 0;
		}
	}
}
	
[System.Serializable]
public class DataStateItemUsable : DataStateItem {
	public int quan;
}
