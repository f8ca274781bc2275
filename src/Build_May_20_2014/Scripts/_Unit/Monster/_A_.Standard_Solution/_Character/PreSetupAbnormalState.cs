using UnityEngine;

/// <summary>
/// Holds no data; its Start and Update bodies are empty, so adding it changes nothing at runtime.
/// </summary>
public class PreSetupAbnormalState : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
