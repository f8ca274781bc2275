using System;

[Serializable]
public class ConfigGuild
{
    public string group;

    // guild setup and default data
    public int costBeru;
    public int costToken;
    public int memberMax;							// Maximum ammount of members allowed in zguild
    public DataStateGuild defaultData;
        
    // constructor
    public ConfigGuild()
    {
        // default setting value constructor
        group = "guild";
        costBeru = 1000;
        costToken = 30;
        defaultData = new DataStateGuild();
		memberMax = 30;								// Default constructor allows full members of 30.
    }
        
    /// <summary>
    /// Nothing is added beyond constructor defaults; each call returns a new instance.
    /// </summary>
    public static ConfigGuild GetData()
    {
        ConfigGuild result = new ConfigGuild();
            
        return result;
    }
}
