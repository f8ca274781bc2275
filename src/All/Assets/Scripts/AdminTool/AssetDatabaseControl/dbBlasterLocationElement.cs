/*
 * Serializable entry pairing one int key with a list of ids.
 */
using UnityEngine;

[System.Serializable]
public class dbBlasterLocationElement {
	public int key;
	public int[] value = new int[0];
}
