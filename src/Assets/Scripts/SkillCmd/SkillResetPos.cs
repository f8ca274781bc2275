/*
 * Records the local pose and parent of this object and of its active descendants in Awake. Each
 * OnEnable restores them, so a pooled effect that moved or reparented its parts during use starts
 * again from its authored layout.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillResetPos : MonoBehaviour {
    
    [System.Serializable]
    public class ResetTr 
    {
        public Transform current;
        public bool isRootTr;
        public Vector3 ResetPos;
        public Quaternion ResetQua;
        public Vector3 ResetScl;
        public Transform ResetParent;
        public bool ResetParentIsWorld;

        public ResetTr(Transform current, bool isRootTr)
        {
            this.current = current;
            this.isRootTr = isRootTr;

            ResetPos = current.localPosition;
            ResetQua = current.localRotation;
            ResetScl = current.localScale;
            ResetParent = current.parent;
            // A null parent is stored as a separate flag. This lets Reset tell "was at world root"
            // apart from "the recorded parent has since been destroyed".
            ResetParentIsWorld = (current.parent == null);
        }

        public void Reset()
        {
            if (current != null)
            {
                // The root's parent is never restored, so whoever activates it keeps control of
                // where it is attached. A child whose recorded parent is gone keeps its current
                // parent.
                if (!isRootTr)
                {
                    if (ResetParentIsWorld)
                    {
                        current.parent = null;
                    }
                    else if (ResetParent != null)
                    {
                        current.parent = ResetParent;
                    }
                }
                // Local values are applied after reparenting because they are relative to the
                // restored parent.
                current.localPosition = ResetPos;
                current.localRotation = ResetQua;
                current.localScale = ResetScl;
            }
        }
    }

    public List<ResetTr> ResetNode = new List<ResetTr>();
	
    void Awake () {
        // The call uses GetComponentsInChildren without includeInactive, so children that are
        // inactive at Awake are never recorded or reset.
        gameObject.GetComponentsInChildren<Transform>().ForEach_(childTr =>
        {
            ResetNode.Add(new ResetTr(childTr, childTr == transform));
        });
	}
    void Update()
    {
    }

    void OnEnable()
    {
        // Awake runs before the first OnEnable, so the first reset reapplies the values that were
        // just captured.
        ResetNode.ForEach(r => r.Reset());
    }
}
