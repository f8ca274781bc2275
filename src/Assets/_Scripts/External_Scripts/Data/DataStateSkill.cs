/*
 * A learned skill: its base ID and a level that starts at 1.
 */
using UnityEngine;

[System.Serializable]
public class DataStateSkill {
	public int id;	// Base ID
	public int lv;	// 1-10
	
	public DataStateSkill() {
		lv = 1;
	}
}
