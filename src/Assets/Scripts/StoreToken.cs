/*
 * Pairs a name with an integer token value, stored by name in StoreList.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class StoreToken
{
	public string name;
	public int token;
}
