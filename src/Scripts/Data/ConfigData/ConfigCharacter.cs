using System;
using System.Collections.Generic;

[Serializable]
public class ConfigCharacter
{
    public string group;
    public int maxLv;		    // maximum level for user character
    public int staminaRegen;
    
    // default character template
	public DataStateCharacter defaultEmpty;
	public DataStateCharacter default100;
	public DataStateCharacter default200;
	public DataStateCharacter default300;
        
    // constructor
    public ConfigCharacter ()
    {
        group = "character";
        maxLv = 30;
        staminaRegen = 240;	// init default staminaRegen

        defaultEmpty = new DataStateCharacter();
        default100 = new DataStateCharacter();
        default200 = new DataStateCharacter();
        default300 = new DataStateCharacter();
    }
        
    /// <summary>
    /// Builds all templates fresh on each call; nothing is shared between calls.
    /// </summary>
    public static ConfigCharacter GetData()
    {
        ConfigCharacter result = new ConfigCharacter();
        
        ////////////// DEFAULT EMPTY CHARACTER ///////////////
        result.defaultEmpty.State = DataStateCharacter.States.Empty;
        result.defaultEmpty.classType = DataBaseCharacter.types.None;
        
        ////////////// DEFAULT INIT CHARACTER ///////////////
        DataStateCharacter[] DefaultCharacter =
        {
            result.default100,
            result.default200,
            result.default300
        };

        // Indexed by the same i as DefaultCharacter. This array, defaultWeapon and
        // defaultEquipment each need at least three entries.
        int[] HairColor = { 3, 17 , 11 };

        // assigning skill for each character
        for (int i = 0; i < DefaultCharacter.Length; i++)
        {
            // initializing the character type and state
            DataBaseCharacter.types CharacterType = (DataBaseCharacter.types)((i+1)*100);
            DefaultCharacter[i].State = DataStateCharacter.States.Active;
            DefaultCharacter[i].classType = CharacterType;
            DefaultCharacter[i].lv = 1;
            DefaultCharacter[i].exp = 0;
            DefaultCharacter[i].hairColor = HairColor[i];
            DefaultCharacter[i].storyProgress = 101;                                        // Defaults to chapter 1.1 which is stage 101

            // default setupment
            DefaultCharacter[i].equipmentSetBase[0] = DataBaseCharacter.defaultWeapon[i]; 
            DefaultCharacter[i].equipmentSetBase[1] = DataBaseCharacter.defaultEquipment[i];
                    
            // obtaining default skill by character type
            int[] skillSetActive = DataBaseCharacter.getSkillActiveList(CharacterType);
            int[] skillSetPassive = DataBaseCharacter.getSkillPassiveList(CharacterType);
            int[] skillMercPassive = DataBaseCharacter.getMercenarySkillPassiveList();

            // Creating a skill list in order to avoid duplicates.
            List<int> skillListCache = new List<int>();
            skillListCache.AddRange(skillSetActive);
            skillListCache.AddRange(skillSetPassive);
            skillListCache.AddRange(skillMercPassive);

            // Filling the skill set
            for(int j=0; j<skillListCache.Count; j++)
            {
                DataStateSkill newSetSlot = new DataStateSkill();
                newSetSlot.id = skillListCache[j];
                newSetSlot.lv = 1;
                DefaultCharacter[i].dataSkill.Add(newSetSlot);
            }

            // Defining Active Skill Set
            DefaultCharacter[i].skillActiveSet[0] = skillSetActive[0];
            DefaultCharacter[i].skillActiveSet[1] = -1;

            // Defining Passive Skill Set
            DefaultCharacter[i].skillPassiveSet[0] = skillSetPassive[0];
            DefaultCharacter[i].skillPassiveSet[1] = -1;
            DefaultCharacter[i].skillPassiveSet[2] = -1;

            // Defining Mercenary Skill Set
            DefaultCharacter[i].mercSkillActiveSet = skillSetActive[0];
            DefaultCharacter[i].mercSkillPassiveSet = skillMercPassive[0];
            
            // setting the default status for each character
            DefaultCharacter[i].dataBattle = new DataStateBattle();
        }

        return result;
    }
}
