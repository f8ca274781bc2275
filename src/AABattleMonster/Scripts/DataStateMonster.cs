/*
 * Holds one monster's battle stats and hit-effect timing; it counts as damageable only while Hp is
 * above zero, and baseId starts at -1.
 */
using UnityEngine;

public class DataStateMonster {
    public int baseId;

    public bool isBoss;
    public int Level;

    public int Hp;
    public int HpMax;
    public int Attack;
    public int Defence;

    // For damaged effect
    public int DamagedTime;     // Tick
    public float UnhurtEndTime;
    public static readonly float UnhurtDuration = 3.0f;  // 3 second
    
    // Constructor
    public DataStateMonster() {
        baseId = -1;
    }

    // Method

    public bool Damageable() {
        return (Hp > 0);
    }
}
