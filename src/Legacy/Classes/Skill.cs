/*
 * Builds a skill record from server and localization tables and exposes it through getters. The
 * constructor derives the type and Xceed flag from the id and loads the icon. It unboxes the
 * server numbers and builds the GUI labels once, so drawing code can reuse them. The static
 * helpers classify ids and find icons without needing an instance.
 */
using UnityEngine;
using System.Collections;

public class Skill  {

	int version;
	int id;
	Texture2D icon;
	types type;
	string name;
	bool unlocked;
	int level = 1;
	int levelMax = 1;
	float levelRate;
	GUIContent levelContent = GUIContent.none;
	int lxpCurrent;
	int lxpNext;
	GUIContent lxpNextContent = GUIContent.none;
	// costs
	int cooldown;
	int consumeHP;
	int consumeGauge;
	GUIContent consumeGauge_Content = GUIContent.none;
	int consumeHPPerSec;
	int consumeGaugePerSec;
	
	// Params
	int[] descParam = new int[0];
	int[] nextLevelParam = new int[0];
	int[] maxLevelParam = new int[0];
	
	bool isXceed;
	

	/// <summary>
	/// Server numbers must arrive boxed as double, because (int)(double) first unboxes and then
	/// truncates; any other boxed type throws InvalidCastException. Keys n2 to n4 are optional,
	/// while n1 and its lv, max, lxpc, lxpn, cd and c1 to c4 entries are read without checks.
	/// </summary>
	public Skill (int newId, Hashtable newServerData, Hashtable newLocalizeData, int newVersion) {
		
		version = newVersion;
		
		id = newId;
		
		type = checkType(newId);
		
		// Only ids whose last two digits are 80 to 99 qualify. For example, 10085 gives 85, which
		// is also Active, so it is Xceed, while 10079 is not.
		isXceed = (id % 100 > 79) && (type == types.Active);
		

		icon = findIcon(newId, type);

		name = newLocalizeData["name"].ToString();
		
		Hashtable serverData = newServerData["n1"] as Hashtable;
		
		level = (int)((double)serverData["lv"]);
		
		levelMax = (int)((double)serverData["max"]);
		
		// Uses float division, so level 3 of max 5 gives 0.6. A max of 0 gives Infinity or NaN
		// instead of throwing.
		levelRate = (float)level / (float)levelMax;
		
		levelContent = new GUIContent("Level: " + level + "/" + levelMax);
		
		lxpCurrent = (int)((double)serverData["lxpc"]);
		
		lxpNext = (int)((double)serverData["lxpn"]);
		
		// Groups thousands, e.g. 1234567 shows as 1,234,567 with the culture's group separator.
		lxpNextContent = new GUIContent(string.Format("{0:#,##0}", lxpNext));
		
		cooldown = (int)((double)serverData["cd"]);
		
		consumeHP = (int)((double)serverData["c1"]);
		
		consumeGauge = (int)((double)serverData["c2"]);
		
		consumeGauge_Content = new GUIContent("GP: " + consumeGauge);
		
		consumeHPPerSec = (int)((double)serverData["c3"]);
		
		consumeGaugePerSec = (int)((double)serverData["c4"]);
		
		// A missing unlk key counts as unlocked; when the key is present, only the value 1
		// unlocks.
		if (serverData.ContainsKey("unlk")) {
			unlocked = (int)((double)serverData["unlk"]) == 1;
		} else {
			unlocked = true;
		}
		
		// Without n2, n3 or n4, the matching array stays empty rather than null.
		if (newServerData.ContainsKey("n2")) {
			ArrayList list = newServerData["n2"] as ArrayList;
			descParam = new int[list.Count];
			for (int i = 0; i < list.Count; i++) {
				descParam[i] = (int)((double)list[i]);
			}
		}
		
		if (newServerData.ContainsKey("n3")) {
			ArrayList list = newServerData["n3"] as ArrayList;
			nextLevelParam = new int[list.Count];
			for (int i = 0; i < list.Count; i++) {
				nextLevelParam[i] = (int)((double)list[i]);
			}
		}
		
		if (newServerData.ContainsKey("n4")) {
			ArrayList list = newServerData["n4"] as ArrayList;
			maxLevelParam = new int[list.Count];
			for (int i = 0; i < list.Count; i++) {
				maxLevelParam[i] = (int)((double)list[i]);
			}
		}
		
	}
							
	public int getVersion() { return version; }
	public int getId() { return id; }
	public Texture2D getIcon() { return icon; }
	public types getType() { return type; }
	public string getName() { return name; }
	public bool getUnlocked() { return unlocked; }
	public int getLevel() { return level; }
	public int getLevelMax() { return levelMax; }
	public GUIContent getLevelContent() { return levelContent; }
	public float getLevelRate() { return levelRate; }
	public int getLXPCurrent() { return lxpCurrent; }
	public int getLXPNext() { return lxpNext; }
	public GUIContent getLXPNext_Content() { return lxpNextContent; }
	public int getCooldown() { return cooldown; }
	public int getConsumeHP() { return consumeHP; }
	public int getConsumeGauge() { return consumeGauge; }
	public GUIContent getConsumeGauge_Content() { return consumeGauge_Content; }
	public int getConsumeHPPerSec() { return consumeHPPerSec; }
	public int getConsumeGaugePerSec() { return consumeGaugePerSec; }
	public int[] getDescParam() { return descParam; }
	public int[] getNextLevelParam() { return nextLevelParam; }
	public int[] getMaxLevelParam() { return maxLevelParam; }
	public bool getIsXceed() { return isXceed; }

	

	// Utility
	
	public static Texture2D findIcon(int id, types nType) {
		Texture2D result = null;
        // Pads the id to six digits, e.g. 10045 becomes 010045, and its first four characters
        // (0100) pick the folder. If no icon is found there, the type name (Passive or Active)
        // picks a default icon; if that also yields null, null is returned.
        string idString = string.Format("{0:000000}", id);
        result = AssetBundleLoader.LoadBundle<Texture2D>("bb_ui_ico.unity3d", "texIcon_Skill" + idString, "Assets/Bundles/GUI/Icons/Skills/" + idString.Substring(0, 4) + "/texIcon_Skill" + idString + ".tga") as Texture2D;
        if (result == null) {
            result = AssetBundleLoader.LoadBundle<Texture2D>("bb_ui_ico.unity3d", "texIcon_Skill" + nType.ToString(), "Assets/Bundles/GUI/Icons/Skills/Default/texIcon_Skill" + nType.ToString() + ".tga") as Texture2D;
        }
		return result;
	}
	
	/// <summary>
	/// Last two digits of 40 or more mean Active, e.g. 10045; anything lower, e.g. 10012, means
	/// Passive. None is never returned.
	/// </summary>
	public static types checkType(int skillId) {
		if (skillId % 100 >= 40) {
			return types.Active;
		}
		return types.Passive;
	}

	/// <summary>
	/// Matches only these three exact ids. Their last two digits are 79, so they are Active but not
	/// Xceed.
	/// </summary>
	public static bool IsClassSpecialSkill(int skillId) {
		if (skillId == 10079 || skillId == 20079 || skillId == 30079)
		{
			return true;
		}
		return false;
	}

	public enum types {
		None = -1,
		Passive,
		Active
	}
	
	public enum targetTypes {
		None = -1,
		Allie = 2,
		Enemy = 3
	}
}
