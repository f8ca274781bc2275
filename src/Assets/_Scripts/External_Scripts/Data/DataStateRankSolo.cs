/*
 * One solo ranking row: nickname, character name, rank position, and a long array read back
 * through typed getters, several narrowed to int.
 */
using UnityEngine;

[System.Serializable]
public class DataStateRankSolo {
	public string	nname;	// Nickname
	public string	cname;	// Character name
	public int		no;
	
	public long[]	data;	// 0 = accID, 1 = chaSlot, 2 = chaLevel, 3 = chaClass, 4 = score, 5 = time, 6 = wave
	
	// Constructor
	public DataStateRankSolo() {
		nname = string.Empty;
		cname = string.Empty;
		
		data = new long[7];
	}
	
	// Method
	public long	getAccountID() {
		return data[0];
	}
	public int	getCharacterSlot() {
		return (int)data[1];
	}
	public int	getCharacterLevel() {
		return (int)data[2];
	}
	public DataBaseCharacter.types getCharacterClass() {
		return (DataBaseCharacter.types)data[3];
	}
	public int	getScore() {
		return (int)data[4];
	}
	public float getTimeSecond() {
		// The time is stored in milliseconds: 65432 becomes about 65.432 seconds.
		return data[5] * 0.001f;
	}
	public int	getWave() {
		return (int)data[6];
	}
}
