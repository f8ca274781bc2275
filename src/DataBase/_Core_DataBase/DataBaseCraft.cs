/*
 * Empty data type; its format has no placeholder, so every id loads DataBase/Craft/CraftData.
 */
using System;
using UnityEngine;

[Serializable]
[DataBase.Setting("DataBase/Craft/", "CraftData", false, 1)]
public class DataBaseCraft : DataBase
{
    public DataBaseCraft()
    { }
}
