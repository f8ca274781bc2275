using UnityEngine;

public class QuestEventPoint : MonoBehaviour {

    /// <summary>
    /// Identifier only; this component has no behaviour.
    /// </summary>
    public int Id;

    // Use this for initialization
    void Start ()
    {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
