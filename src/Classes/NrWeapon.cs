/*
 * Declares weapon grab hands, with Empty as -1 for none.
 */
using UnityEngine;

public class Weapon {
		
	public enum grabTypes {
		Empty = -1,
		RightHand,
		LeftHand
	}
	
}
