/*
 * Builds Unity layer bitmasks for physics queries and camera culling. Most masks look up a layer
 * index by name on each call and shift 1 by it, and combined masks OR those single-layer bits
 * together.
 */
using UnityEngine;

/// <summary>
/// Layer工具类，增加了默认层的相关掩码
/// </summary>
public class LayerMaskX
{
    // 默认层
    public static readonly LayerMask layerLand = 1 << 8;

    /// <summary>
    /// LayerMask.NameToLayer returns -1 for an unknown name, and C# masks the shift count, so 1
    /// &lt;&lt; -1 yields bit 31 rather than an empty mask.
    /// </summary>
    public static LayerMask land() { return 1 << LayerMask.NameToLayer("Land"); }
    public static LayerMask prop() { return 1 << LayerMask.NameToLayer("Prop"); }
    public static LayerMask player() { return 1 << LayerMask.NameToLayer("Player"); }
    public static LayerMask character() { return 1 << LayerMask.NameToLayer("Character"); }
    public static LayerMask monster() { return 1 << LayerMask.NameToLayer("Monster"); }
    public static LayerMask creature() { return 1 << LayerMask.NameToLayer("Creature"); }
    public static LayerMask NPC() { return 1 << LayerMask.NameToLayer("NPC"); }
    public static LayerMask solid() { return (1 << LayerMask.NameToLayer("Land")) | (1 << LayerMask.NameToLayer("Prop")); }
    public static LayerMask characters() { return (1 << LayerMask.NameToLayer("Player")) | (1 << LayerMask.NameToLayer("Character")); }
    public static LayerMask monsters() { return (1 << LayerMask.NameToLayer("Monster")) | (1 << LayerMask.NameToLayer("Creature")); }
    public static LayerMask units() { return (1 << LayerMask.NameToLayer("Player")) | (1 << LayerMask.NameToLayer("Character")) | (1 << LayerMask.NameToLayer("Monster")) | (1 << LayerMask.NameToLayer("Creature")); }

    // Trig层
    public static LayerMask trigPlayer() { return 1 << LayerMask.NameToLayer("TrigPlayer"); }
    public static LayerMask trigMonster() { return 1 << LayerMask.NameToLayer("TrigMonster"); }
    public static LayerMask trigUnit() { return 1 << LayerMask.NameToLayer("TrigUnit"); }

    public static bool IsLayer(GameObject obj, string layerName)
    {
        // Compares layer names as strings, so callers need not know the layer index.
        return LayerMask.LayerToName(obj.layer) == layerName;
    }

    // 摄像机相关层级
    public static readonly int cameraBase_CullingMaskNormal = ~(1 << 28);
    public static readonly int cameraBase_CullingMaskExeed = (1 << 12) | (1 << 13) | (1 << 14) | (1 << 15) | (1 << 27);
    public static readonly int cameraSub_CullingMaskNormal = 1 << 28;
}
