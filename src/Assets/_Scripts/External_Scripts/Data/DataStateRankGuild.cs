/*
 * One guild ranking row: name, rank position, and an int array read by getters for guild ID, score
 * and member count.
 */
using UnityEngine;

[System.Serializable]
public class DataStateRankGuild {
	public string	name;
	public int		no;
	
	public int[]	data;	// 0 = ID, 1 = score, 2 = member
	
	// Constructor
	public DataStateRankGuild() {
		name = string.Empty;
		
		data = new int[4];
	}
	
	// Method
	public int		getID() {
		return data[0];
	}
	public int		getScore() {
		return data[1];
	}
	public int		getMember() {
		return data[2];
	}
}
