/*
 * Replace waits time seconds, then spawns ReplaceObj at this object's position and rotation,
 * optionally under the same parent, and deactivates this object.
 */
using UnityEngine;
using System.Collections;

public class MonDeadReplaceObj : MonoBehaviour {

    public GameObject ReplaceObj;
    public float time;
    public bool followParent;
    GameObject obj;
    void Start() {

    }

    void Update() {

    }

    public void Replace() {
        StartCoroutine(StartReplace());
    }

    IEnumerator StartReplace() {
        yield return new WaitForSeconds(time);
        if (ReplaceObj != null) {
            obj = (GameObject)Instantiate(ReplaceObj);
            obj.transform.position = transform.position;
            obj.transform.rotation = transform.rotation;
            if (followParent)
                obj.transform.parent = transform.parent;
            
        }
        // Runs even when ReplaceObj is null, so the object is hidden after the delay in every
        // case.
        gameObject.SetActive(false);

    }
}
