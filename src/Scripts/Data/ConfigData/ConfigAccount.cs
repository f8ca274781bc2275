using System;

[Serializable]
public class ConfigAccount
{
    public string group;

    // account setting
    public int friendMax;               // max number of friends in the friend list
    public int recentRecord;            // max number of player in the recent player list
        
    // default account setting
    public DataStateAccount defaultData;
        
    // constructor
    public ConfigAccount ()
    {
        group = "account";
        friendMax = 40;
        recentRecord = 200;
        defaultData = new DataStateAccount();
    }
        
    /// <summary>
    /// Starting state for a new account: one character slot, 60 inventory slots, 1000 beru, 300
    /// tokens, 25 of usable item 6 and one empty character.
    /// </summary>
    public static ConfigAccount GetData()
    {
        ConfigAccount result = new ConfigAccount();
            
        // default slot
        result.defaultData.chaPlayingSlot   = 0;
        result.defaultData.chaSlotTotal     = 1;
        result.defaultData.inventorySlot    = 60;
            
        // default resource
        result.defaultData.beru             = 1000;
        result.defaultData.token            = 300;
            
        // init items
        DataStateItemUsable usableItem = new DataStateItemUsable();
        usableItem.id               = 6;
        usableItem.quan                 = 25;
        result.defaultData.dataItemUsable.Add(usableItem);
            
        // init character
        result.defaultData.dataCharacters.Add(ConfigCharacter.GetData().defaultEmpty);
            
        return result;
    }

}
