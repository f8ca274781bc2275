/*
 * Opens a timed trigger window. The Collider is switched off on start or enable, switched on after
 * enableTriggerOnTime seconds (with no wait when that is zero or less), and switched off again
 * disableTriggerOnTime seconds later. For example, values of 0.5 and 1 give a window from 0.5 s to
 * 1.5 s.
 */
using UnityEngine;
using System.Collections;

public class TriggerOnTime : MonoBehaviour {

    public float enableTriggerOnTime;
    public float disableTriggerOnTime = 1;

    void Start () {
        this.GetComponent<Collider>().enabled = false;
        StartCoroutine(triggerProcess());
	}

    void OnEnable()
    {
        this.GetComponent<Collider>().enabled = false;
        StartCoroutine(triggerProcess());
    }

    IEnumerator triggerProcess()
    {
        if (enableTriggerOnTime > 0)
        {
            yield return new WaitForSeconds(enableTriggerOnTime);
        }
        this.GetComponent<Collider>().enabled = true;
        yield return new WaitForSeconds(disableTriggerOnTime);
        this.GetComponent<Collider>().enabled = false;
    }
}
