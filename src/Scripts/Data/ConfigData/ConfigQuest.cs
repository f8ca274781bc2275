/*
 * Supplies the default quest list. GetData adds six DataStateQuest entries, each with a five-value
 * param array whose first value runs from 1 to 6, and sets the skip cost.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ConfigQuest
{
    public string group;
	public List<DataStateQuest> quests;		// Quest data container
    public int unlockCost;					// Cost to skip quest
        
    // constructor
    public ConfigQuest()
    {
        group = "quest";						// refer to configs
		quests = new List<DataStateQuest>();	// init quest list container
        // GetData sets this again to the same value, 1.
        unlockCost = 1;							// default cost
    }
        
    public static ConfigQuest GetData()
    {
        ConfigQuest result = new ConfigQuest();

		// Defining all default quests.
		DataStateQuest DefaultQuest = new DataStateQuest();
		DefaultQuest.param = new int[]{1, 3, 0, 5000, 0};
		result.quests.Add(DefaultQuest);

		// A new DataStateQuest is made before each Add; reusing one object would leave every list
		// slot pointing at the last param that was set.
		DefaultQuest = new DataStateQuest();
		DefaultQuest.param = new int[]{2, 3, 0, 5000, 0};
		result.quests.Add(DefaultQuest);

		DefaultQuest = new DataStateQuest();
		DefaultQuest.param = new int[]{3, 10, 0, 5000, 0};
		result.quests.Add(DefaultQuest);

		DefaultQuest = new DataStateQuest();
		DefaultQuest.param = new int[]{4, 5, 0, 5000, 0};
		result.quests.Add(DefaultQuest);

		DefaultQuest = new DataStateQuest();
		DefaultQuest.param = new int[]{5, 2, 0, 5000, 0};
		result.quests.Add(DefaultQuest);

		DefaultQuest = new DataStateQuest();
		// Only this last entry has a different fourth value: 1000 instead of 5000.
		DefaultQuest.param = new int[]{6, 2, 0, 1000, 0};
		result.quests.Add(DefaultQuest);

        // Setting quest unlock cost
        result.unlockCost = 1;
            
        return result;
    }
}
