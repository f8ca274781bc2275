/*
 * Holds upgrade tuning for each equipment group: success chances, beru costs and two parameter
 * tables, all filled with fixed defaults by the constructor. GetData just returns a fresh
 * instance. The static getUpgradeBeruCost builds one on every call, picks a cost table from the
 * equipment type and indexes it by the current upgrade count.
 */
using System;

[Serializable]
public class ConfigUpgrade
{
    public enum CategoryGroup { Weapon, Equipment, Accessory }     // defines categories for the upgrade setting. upgrade is different according to group of equipment

    public string group;

    // maximum value of upgrade level
    public int maxUpgrade;
    /// <summary>
    /// Has sixteen entries, one more than maxUpgrade, so indices 0 through 15 are valid; the last
    /// entry is 0.
    /// </summary>
    public int[] chance;        // chance to succesfully upgrade the equipment

    /// <summary>
    /// Each cost table has 16 entries and is indexed directly by upCount in getUpgradeBeruCost; its
    /// last value repeats the one before it.
    /// </summary>
    public int[] costWeapon;    // Element 0-14
    public int[] costArmor;     // Element 0-14
    public int[] costHeadgear;
    public int[] costAccessory;

    public int[] prmtWeapon;     // {min,max}
    public int[] prmtArmor;      // 0-0
    public int[] prmtHeadgear;   // 0-0
    public int[] prmtAccessory;  // 0-0

    /// <summary>
    /// Each prmv table holds 64 values, which is 16 blocks of four, the same count as the entries
    /// in chance.
    /// </summary>
    public int[] prmvWeapon;    // Element {0-1,2-3,4-5} x 20
    public int[] prmvArmor;     // Element {0-1,2-3,4-5} x 15
    public int[] prmvHeadgear;   // Element {0-1,2-3,4-5} x 15
    public int[] prmvAccessory;  // Element {0-1,2-3,4-5} x 15

    // constructor
    public ConfigUpgrade()
    {
        // default setting value constructor
        group = "upgrade";
        maxUpgrade = 15;
        chance = new int[] { 100, 100, 100, 75, 75, 75, 50, 35, 20, 10, 10, 10, 10, 10, 10, 0 };

        costWeapon = new int[] {7000, 10000, 13000, 16000, 19000, 22000, 25000, 28000, 31000, 34000, 37000, 40000, 43000, 46000, 49000, 49000};
        costArmor = new int[] {7000, 10000, 13000, 16000, 19000, 22000, 25000, 28000, 31000, 34000, 37000, 40000, 43000, 46000, 49000, 49000};
        costHeadgear = new int[] {2500, 4000, 5500, 7000, 8500, 10000, 11500, 13000, 14500, 16000, 17500, 19000, 20500, 22000, 23500, 23500};
        costAccessory = new int[] {2500, 4000, 5500, 7000, 8500, 10000, 11500, 13000, 14500, 16000, 17500, 19000, 20500, 22000, 23500, 23500};

        prmtWeapon = new int[] { 1, 3 };
        prmtArmor = new int[] { 0, 2 };
        prmtHeadgear = new int[] { 0, 2 };
        prmtAccessory = new int[] { 1, 3 };

        prmvWeapon = new int[] { 3, 6, 1, 2, 6, 12, 1, 2, 9, 18, 1, 2, 12, 24, 1, 2, 15, 30, 1, 4, 18, 36, 1, 4, 21, 42, 1, 4, 24, 48, 1, 4, 27, 54, 2, 6, 30, 60, 2, 6, 33, 66, 2, 6, 36, 72, 2, 6, 39, 78, 2, 8, 42, 84, 2, 8, 45, 99, 3, 10, 45, 99, 3, 10 };
        prmvArmor = new int[] { 4, 10, 2, 5, 8, 20, 4, 10, 12, 30, 6, 15, 16, 40, 8, 20, 20, 50, 10, 25, 24, 60, 12, 30, 28, 70, 14, 35, 32, 80, 16, 40, 36, 90, 18, 45, 40, 100, 20, 50, 44, 110, 22, 55, 48, 120, 24, 60, 52, 130, 26, 65, 56, 140, 28, 70, 60, 150, 30, 75, 60, 150, 30, 75};
        prmvHeadgear = new int[] { 2, 4, 1, 2, 2, 4, 1, 2, 4, 8, 1, 4, 4, 8, 2, 4, 6, 12, 2, 6, 6, 12, 2, 6, 8, 16, 3, 8, 8, 16, 3, 8, 10, 20, 3, 10, 10, 20, 4, 10, 12, 24, 4, 12, 12, 24, 4, 12, 14, 28, 5, 14, 14, 28, 5, 14, 17, 35, 5, 15, 17, 35, 5, 15};
        prmvAccessory = new int[] { 1, 2, 0, 0, 1, 2, 0, 0, 2, 4, 0, 0, 2, 4, 0, 0, 3, 6, 0, 0, 3, 6, 1, 1, 4, 8, 1, 1, 4, 8, 1, 1, 5, 10, 1, 1, 5, 10, 1, 1, 6, 12, 1, 2, 6, 12, 1, 2, 7, 14, 1, 2, 7, 14, 1, 2, 8, 20, 1, 2, 8, 20, 1, 2 };
    }

    public static ConfigUpgrade GetData()
    {
        ConfigUpgrade result = new ConfigUpgrade();
        return result;
    }
    
    // static functions
    // ###################################################################################
    // obtain upgrade beru cost
    public static int getUpgradeBeruCost(DataBaseItemEquipment.Types equipmentType, int upCount)
    {
        // A new instance is built on every call, so costs always come from the constructor
        // defaults.
        ConfigUpgrade result = GetData();

        // These branches rely on the declared order of DataBaseItemEquipment.Types: every type
        // before Armor counts as a weapon, and Armor up to but not including Headgear counts as
        // armor.
        if (equipmentType < DataBaseItemEquipment.Types.Armor) //weapon
        {
            // An upCount outside 0 to 15 throws IndexOutOfRangeException in this or any of the
            // later lookups.
            return result.costWeapon[upCount];
        }
        else if (equipmentType >= DataBaseItemEquipment.Types.Armor && equipmentType < DataBaseItemEquipment.Types.Headgear)//equipment
        {
            return result.costArmor[upCount];
        }
        else if (equipmentType == DataBaseItemEquipment.Types.Headgear) //headgear
        {
            // Example: Headgear with upCount 3 returns costHeadgear[3], which is 7000.
            return result.costHeadgear[upCount];
        }
        else if (equipmentType == DataBaseItemEquipment.Types.Talisman
              || equipmentType == DataBaseItemEquipment.Types.Ring
              || equipmentType == DataBaseItemEquipment.Types.Amulet) //accessory
        {
            return result.costAccessory[upCount];
        }

        // Any type not matched above, such as one after Headgear that is not Talisman, Ring or
        // Amulet, costs 0.
        return 0;
    }
}
