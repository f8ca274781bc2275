using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A key-to-text table of one localize group (UI, Skill, ItemEquip, ItemUse, ItemValue, Story)
/// in one language, loaded from Resources "DataBase/Localize/localize{group}@{language}".
/// Keys look like "000001>name", "merc_select>info" or "{storyId}>{index:00}".
/// </summary>
public class LocalizeManager : ScriptableObject
{
    [Serializable]
    public class Content
    {
        public string key = string.Empty;
        public string text = string.Empty;
    }

    // Text given for a key the table does not hold.
    private const string notAvailable = "N/A";

    public List<Content> contents = new List<Content>();

    // Built from contents on the first look-up.
    private Dictionary<string, Content> lookup;

    public Content getContent(string key)
    {
        if (lookup == null)
        {
            lookup = new Dictionary<string, Content>();
            for (int i = 0; i < contents.Count; i++)
            {
                lookup[contents[i].key] = contents[i];
            }
        }

        Content content;
        if (key != null && lookup.TryGetValue(key, out content))
        {
            return content;
        }
        return new Content { key = key, text = notAvailable };
    }

    public string getText(string key)
    {
        return getContent(key).text;
    }
}
