/*
 * Plain record of one friend; ID -1 and "n/a" mark an unset entry.
 */
using UnityEngine;

[System.Serializable]
public class DataStateFriend {
	public long		ID;
	public string	nickName;
	
	public DataStateFriend() {
		ID = -1;
		nickName = "n/a";
	}
}
