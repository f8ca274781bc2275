using UnityEngine;

/// <summary>
/// Script element core class
/// Containing element type enum variable and other element related stuff.
/// </summary>
public class Element : MonoBehaviour
{
    #region Variable(s)
    /// <summary>
    /// Element type enum (can be indexed)
    /// </summary>
    public enum types
    {   All = -1,
        Physical = 0,
        Spiritual = 1,
        Thunder = 2,
        Water = 3,
        Fire = 4,
        Earth = 5,
        Wind = 6,
        Wood = 7,
        Poison = 8,
        Light = 9,
        Dark = 10,
        None = 11
    }

    /// <summary>
    /// Combine data with the element type rock-scissor-paper system
    /// multipled value on 100 to process as integer
    /// 0:string ID, 1:small effect value, 2:big effect value, 3:string ID, 4:small effect value, 5:big effect value, 6:string ID, 7:small effect value, 8:big effect value
    /// </summary>
    public static readonly int[][] dmgUIInfo = {    new int [] {},
                                                    new int [] {},
                                                    new int [] {3, 70, 100, 7, 30, 60, 6, 70, 100, 5, 30, 60},
                                                    new int [] {4, 70, 100, 5, 30, 60, 2, 70, 100, 8, 30, 60},
                                                    new int [] {7, 70, 100, 8, 30, 60, 3, 70, 100, 6, 30, 60},
                                                    new int [] {8, 70, 100, 2, 30, 60, 7, 70, 100, 3, 30, 60},
                                                    new int [] {2, 70, 100, 4, 30, 60, 8, 70, 100, 7, 30, 60},
                                                    new int [] {5, 70, 100, 6, 30, 60, 4, 70, 100, 2, 30, 60},
                                                    new int [] {6, 70, 100, 3, 30, 60, 5, 70, 100, 4, 30, 60},
                                                    new int [] {},
                                                    new int [] {},
                                                    new int [] {} };
    #endregion

}
