/*
 * Spawns a copy of each Obj prefab. When follow is set, the copy is parented to snapTranform at
 * local offset with no local rotation; otherwise it is placed once at that transform's world
 * position plus offset.
 */
using UnityEngine;

public class MonAnimEventInstanceObj : MonoBehaviour {
    public GameObject[] Obj;
    public bool follow;
    public Transform snapTranform;
    public Vector3 offset = Vector3.zero;

    public void InstantiateObj() {
        foreach (GameObject g in Obj) {
            GameObject o = (GameObject)Instantiate(g);
            // Falls back to this object's own transform and keeps it for later calls.
            if (snapTranform == null)
                snapTranform = this.transform;
            if (follow) {
                o.transform.parent = snapTranform;
                o.transform.localPosition = offset;
                o.transform.localRotation = Quaternion.identity;
            }
            else
                o.transform.position = snapTranform.position + offset;
        }
    }
}
