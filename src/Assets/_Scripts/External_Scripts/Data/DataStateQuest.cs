/*
 * A quest stored as five ints: param[0] selects the objective, from which the title and
 * description are chosen, and param[1] is filled into the description.
 */
using UnityEngine;

[System.Serializable]
public class DataStateQuest {
	public enum Objectives {
		None = 0,
		PlayBattle,
		UpgradeItem,
		UseSkill,
		UseOverdrive,
		UseXceed,
		UseBooster
	}
	/// <summary>
	/// These values are positions in param: 1 goal, 2 current, 3 reward, 4 reset; position 0 holds
	/// the objective.
	/// </summary>
	public enum Types {GOAL = 1, CURRENT = 2, REWARD = 3, RESET = 4}
	
	public int[] param;
	
	public DataStateQuest() {
		param = new int[5];
	}
	
	public Objectives getObjectiveType() {
		// The cast does not check the range, so a value outside Objectives comes back as a plain
		// number.
		return (Objectives) param[0];
	}
	public string getNameContent() {
		switch (param[0]) {
			case 1: return "All out battle!";
			case 2: return "Upgrades needed";
			case 3: return "Skill user";
			case 4: return "Over your limits";
			case 5: return "Exceeding power";
			case 6: return "A little boost";
			default: return "Untitle";
		}
	}
	public string getDescriptionContent() {
		switch (param[0]) {
			// Example: param[0] = 2 and param[1] = 5 gives "Upgrade any equipment for 5 times.";
			// unknown objectives give an empty description.
			case 1: return string.Format("Enter into battle for {0} times.", param[1]);
			case 2: return string.Format("Upgrade any equipment for {0} times.", param[1]);
			case 3: return string.Format("Enter battle and use any Skills for {0} times.", param[1]);
			case 4: return string.Format("Enter battle and use Overdrive attack for {0} times.", param[1]);
			case 5: return string.Format("Enter battle and use Xceed attack for {0} times.", param[1]);
			case 6: return string.Format("Enter battle and use {0} of any Booster item.", param[1]);
			default: return string.Empty;
		}
	}
}
