/*
 * Keeps one ObjectPool of hit effects per effect id, loading each effect's prefab from Resources
 * on first use. Load creates a missing pool on demand, takes an object at the hit position, and
 * sends it a start message chosen by the critical and sound-override flags, with the element as
 * the argument. The pools live in one static dictionary shared across the process until Clear
 * empties it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 受擊特效的物件池，以特效id區分
/// Create(id) 預先建立一個特效的池 (ClientManager 依職業的 getDamagePoolList)
/// Load(...) 從池中取出特效，放在受擊位置，並傳送 "startNormal"/"startCritical"（覆蓋音效時加上 "SFX"）與屬性
/// </summary>
public static class EffectDamagePool
{
    private const string effectPathFormat = "Efx/Damage/Pool/objEfxDamage_{0:0000000}";    //特效路徑
    private const int createCapacity = 4;                                                   //每個池的初始容量
    private const float effectActiveTime = 1f;                                              //特效顯示時間，時間到回收

    private static Dictionary<int, ObjectPool> pools = new Dictionary<int, ObjectPool>();

    /// <summary>
    /// 建立特效id的物件池，找不到特效時不建立
    /// </summary>
    public static void Create(int id)
    {
        // A second Create for the same id returns at once, so a preload and Load's on-demand
        // Create never build the pool twice.
        if (pools.ContainsKey(id))
        {
            return;
        }

        GameObject source = Resources.Load(string.Format(effectPathFormat, id)) as GameObject;
        // No pool is added for a missing prefab, so every later Load of that id calls Create again
        // and logs the warning again.
        if (source == null)
        {
            Debug.LogWarning("Not found damage effect " + string.Format(effectPathFormat, id));
            return;
        }

        pools.Add(id, new ObjectPool(source, createCapacity, true, true, true, ClientManager.EffectRoot));
    }

    /// <summary>
    /// 取出特效；尚未建立的id先建立，找不到特效時回傳null
    /// </summary>
    public static GameObject Load(int id, Vector3 position, Quaternion rotation, bool overrideSfx, bool critical, Element.types element)
    {
        if (!pools.ContainsKey(id))
        {
            Create(id);
            if (!pools.ContainsKey(id))
            {
                return null;
            }
        }

        GameObject effect = pools[id].UseObj(position, rotation, effectActiveTime, overrideSfx);
        if (effect == null)
        {
            return null;
        }

        // Example: critical with overrideSfx sends "startCriticalSFX"; neither flag sends
        // "startNormal". DontRequireReceiver keeps an effect without a handler from raising an
        // error.
        string message = !critical ? "startNormal" : "startCritical";
        if (overrideSfx)
        {
            message = message + "SFX";
        }
        effect.transform.SendMessage(message, element, SendMessageOptions.DontRequireReceiver);

        return effect;
    }

    /// <summary>
    /// 清除所有物件池
    /// </summary>
    public static void Clear()
    {
        foreach (KeyValuePair<int, ObjectPool> pool in pools)
        {
            pool.Value.ClearPool();
        }
        // After clearing, the next Load of any id rebuilds its pool from Resources.
        pools.Clear();
    }
}
