/*
 * Stays active only when the current level's type and objective id match the configured ones. It
 * deactivates itself the first time a Player-tagged collider enters its trigger.
 */
using UnityEngine;

public class DialougePoint : MonoBehaviour {

    public Level.types activeByObjectiveType = Level.types.StoryField;
    public int activeByObjectiveId;

	// Use this for initialization
	void Start () {
        if (activeByObjectiveType != Client.level.getType() || activeByObjectiveId != Client.level.getObjectiveId())
        {
            this.gameObject.SetActive(false);
        }
	}

    void OnTriggerEnter(Collider collided)
    {
        if (collided.gameObject.CompareTag("Player"))
        {
            this.gameObject.SetActive(false);
        }
    }
}
