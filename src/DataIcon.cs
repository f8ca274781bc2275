/*
 * Keeps item and skill icons as pairs of parallel lists, where the sprite at a position belongs to
 * the id at the same position. An editor context-menu command rebuilds the lists by scanning two
 * icon folders under the asset path, and the two getters look up a sprite by id.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataIcon : ScriptableObject
{
    public List<Sprite> item;
    public List<int> itemID;

    public List<Sprite> skill;
    public List<int> skillID;

    private int tempIndex;

    [ContextMenu("Get Icon Data")]
    void getAllData()
    {
        Debug.Log("get Icon Data");
        System.Array tmpArray;
        // Directory.GetFiles throws if either folder does not exist.
        string itemDataPath = Application.dataPath+"/Bundles/Icon/Item/";
        string skillDataPath = Application.dataPath + "/Bundles/Icon/Skill/";

        // item
        item = new List<Sprite>();
        itemID = new List<int>();
        tmpArray = System.IO.Directory.GetFiles(itemDataPath);
        foreach (string info in tmpArray)
        {
            // Unity writes a .meta file beside each asset, so these are skipped.
            if (info.EndsWith(".meta"))
                continue;

            if (Application.isEditor)
            {
            }
        }

        // skill
        skill = new List<Sprite>();
        skillID = new List<int>();
        tmpArray = System.IO.Directory.GetFiles(skillDataPath);
        foreach (string info in tmpArray)
        {
            if (info.EndsWith(".meta"))
                continue;

            if (Application.isEditor)
            {
            }
        }
    }
    
    public Sprite getItemIcon(int id)
    {
        // FindIndex returns the first position holding id, or -1 when none does, which yields
        // null; a duplicate id resolves to its first sprite.
        tempIndex = itemID.FindIndex(i => i == id);
        if (tempIndex >= 0)
            return item[tempIndex];
        return null;
    }

    public Sprite getSkillIcon(int id)
    {
        // tempIndex is shared with getItemIcon and is overwritten on every lookup.
        tempIndex = skillID.FindIndex(i => i == id);
        if (tempIndex >= 0)
            return skill[tempIndex];
        return null;
    }
}
