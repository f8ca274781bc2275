using UnityEngine;
using System.Collections.Generic;

// The actions of one character class (LocalData/Actions/dbAction{class:0000}).
// ClientManager turns each element into a DataBaseCharacter.ActionData keyed by its paramKey.
public class dbActionParametric : ScriptableObject
{
	// Combo kind of an action. Normal is an ordinary action.
	public enum ComboTypes
	{
		Normal,
		OverdriveCombo,		// Invincible while it plays; may consume the overdrive gauge
		XceedCombo			// Invincible while it plays
	}

	// How a combo link is chained. Normal links wait for the action key in the chain time;
	// Auto and Xceed links are chained by the play screen (ChaDirector.actAutoChain_AutoKey / _XceedKey).
	public enum ComboStyleTypes
	{
		Normal,
		Auto,
		Xceed
	}

	public List<dbActionElement> actions = new List<dbActionElement>();
}
