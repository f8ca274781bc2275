using UnityEngine;

public class SimpleMove : MonoBehaviour {
	Vector3 move = Vector3.zero;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Opposite keys cancel out. Two keys on different axes give a speed of about 7.07, not 5.
		move = Vector3.zero;
		if( Input.GetKey(KeyCode.UpArrow) ) move.y += 1;
		if( Input.GetKey(KeyCode.DownArrow) ) move.y += -1;
		if( Input.GetKey(KeyCode.LeftArrow) ) move.x += -1;
		if( Input.GetKey(KeyCode.RightArrow) ) move.x += +1;

		// Setting velocity every frame overrides any velocity physics built up, including gravity
		// on y.
		GetComponent<Rigidbody>().velocity	= move * 5;
	}
}
