/*
 * Keeps a process-wide cache of ScriptableObject data assets loaded from Unity Resources, keyed
 * first by the concrete data type and then by integer access id. Each derived type carries a
 * Setting attribute that turns an id into a resource path. LoadData reads that attribute, loads
 * each id and files the result in the shared static dictionary. AccessData loads on a miss and
 * then returns the cached object cast to T. ClearData drops a whole type or chosen ids, so the
 * next access reloads them.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System;
using UnityEngine;
using Debug = UnityEngine.Debug;

[Serializable]
public class DataBase : ScriptableObject
{
    /// <summary>
    /// Placed on each data type to say where its assets live; LoadData uses the first instance it
    /// finds.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class Setting : Attribute
    {
        public string path = "DataBase/..";
        public string fileNameFormat = "prefix{0:000}";
        public bool useAccessId;
        /// <summary>
        /// Block size for id subfolders when useAccessId is set. It must be non-zero in that case,
        /// because getResourcePath takes a remainder by it and divides by it.
        /// </summary>
        public int splitFolderEveryAccessId = 100;

        public Setting(string newPath, string newFileNameFormat, bool newUseAccessId, int newSplitFolderEveryAccessId)
        {
            path = newPath;
            fileNameFormat = newFileNameFormat;
            useAccessId = newUseAccessId;
            splitFolderEveryAccessId = newSplitFolderEveryAccessId;
        }

        /// <summary>
        /// Without useAccessId, the path is the folder path plus the formatted id. With it, ids are
        /// grouped under a subfolder named after the first id of their block. For 1234 with a block
        /// of 100: 1234 % 100 = 34, (1234 − 34) / 100 = 12, and 12 × 100 = 1200. The result is path
        /// + "prefix1200/prefix1234" under the default format.
        /// </summary>
        public string getResourcePath(int accessId)
        {
            string rpath = path;
            if (useAccessId)
            {
                var sectorId = ((accessId - (accessId % splitFolderEveryAccessId)) / splitFolderEveryAccessId) * splitFolderEveryAccessId;
                rpath = rpath + string.Format(fileNameFormat, sectorId) + "/";
                rpath += string.Format(fileNameFormat, accessId);
            }
            else
            {
                rpath += string.Format(fileNameFormat, accessId);
            }
            return rpath;
        }
    }

    // All classes that derived from DataBase.

    public static Dictionary<Type, Dictionary<int, object>> database = new Dictionary<Type, Dictionary<int, object>>();

    public int accessId = -1;

    public string label = string.Empty;

    /// <summary>
    /// Loads each id in turn. Ids that are already cached must not be passed, because
    /// Dictionary.Add throws on a duplicate key; AccessData calls this only after checking.
    /// </summary>
    public static void LoadData<T>(params int[] accessId)
    {
        //custom setting
        object[] attrs = typeof(T).GetCustomAttributes(typeof(Setting), true);
        // A type without a Setting attribute, such as DataBaseItem, loads nothing, and the call
        // returns without a message.
        if (attrs != null && attrs.Length > 0)
        {
            Setting dSetting = (Setting)attrs[0];

            for (int i = 0; i < accessId.Length; i++)
            {
                var loadTarget = Resources.Load(dSetting.getResourcePath(accessId[i]));
                // A missing asset is logged only in the editor and is not cached, so a later
                // AccessData call tries the load again.
                if (loadTarget == null)
                {
                    //Debug error.
                    if (Application.isEditor)
                    {
                        Debug.LogError("Can't load database type " + typeof(T).ToString() + " accessId " + accessId[i] + " not available.");
                    }
                } else if (database.ContainsKey (typeof(T)) == false) {
                    
                    //Instantiate new database.
                    var newDict = new Dictionary<int, object>();
                    newDict.Add (accessId[i], loadTarget);
                    database.Add(typeof(T), newDict);
                } else {
                    
                    //Add to there is database to it.
                    database[typeof(T)].Add(accessId[i], loadTarget);
                }
            }
        }
    }

    /// <summary>
    /// Returns default(T), which is null for class types, when the asset cannot be loaded. The
    /// final cast throws if the stored asset is not a T.
    /// </summary>
    public static T AccessData<T>(int accessId)
    {
        //check class.
        if (database.ContainsKey(typeof(T)) == false)
        {
            //Load new data from resource.
            LoadData<T>(accessId);
        }
        else if (database[typeof(T)].ContainsKey(accessId) == false)
        {
            LoadData<T>(accessId);
        }

        // Both levels are checked again, because LoadData may have added nothing.
        return (database.ContainsKey(typeof(T)) == false || database[typeof(T)].ContainsKey(accessId) == false) ? default(T) : (T)database[typeof(T)][accessId];
    }

    /// <summary>
    /// Checks the cache only and never loads anything.
    /// </summary>
    public static bool CheckData<T>(int accessId)
    {
        Debug.Log(database.ContainsKey(typeof(T)));
        return (database.ContainsKey(typeof(T)) == true && database[typeof(T)].ContainsKey(accessId) == true);
    }

    /// <summary>
    /// Drops every cached id for T, so the next AccessData reloads from Resources.
    /// </summary>
    public static void ClearData<T>()
    {
        if (database.ContainsKey(typeof(T)))
        {
            database.Remove (typeof(T));
        }
    }

    /// <summary>
    /// Ids that are not cached are ignored. A call with no ids binds to the parameterless overload
    /// above and clears the whole type.
    /// </summary>
    public static void ClearData<T>(params int[] accessId)
    {
        if (database.ContainsKey(typeof(T)))
        {
            for (int i = 0; i < accessId.Length; ++i) {
                database[typeof(T)].Remove (accessId[i]);
            }
        }
    }
}
