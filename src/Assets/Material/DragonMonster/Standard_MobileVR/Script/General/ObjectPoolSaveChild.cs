/*
 * When this object is destroyed, restores the recorded enabled state of behaviours still directly
 * under it. Its pooled child effects are deactivated and re-parented under
 * ClientManager.EffectRoot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolSaveChild : MonoBehaviour
{
    public List<ObjectPoolMember> Child = new List<ObjectPoolMember>();
    public Dictionary<Behaviour, bool> ChildBehavEnabled = new Dictionary<Behaviour, bool>();
    public void OnDestroy()
    {
        Action<KeyValuePair<Behaviour, bool>> ChangeComponetEnable = behav =>
        {
            if(behav.Key != null)
                behav.Key.enabled = behav.Value;
        };

        // Unity's bool conversion treats destroyed behaviours as false, so this selects destroyed
        // entries and any that are not direct children.
        Func<Behaviour, bool, bool> RemoveComponent =
            (k, v) => !k || k.transform.parent != transform;
        
        ChildBehavEnabled.RemoveAll(RemoveComponent);
        ChildBehavEnabled.ForEach_(ChangeComponetEnable);
        Child.ForEach(c =>
        {
            if (c != null && c.transform.parent == transform && ClientManager.EffectRoot != null)
            {
                c.setInactive();
                c.transform.SetParent(ClientManager.EffectRoot);
            }
        });
    }
}
