/*
 * Keeps the main player in monstats.DetectPlayer while they are within DetectRange plus 3 units,
 * and removes them otherwise. The check runs from FixedUpdate, paced by interval.Check on
 * Time.time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

[AddComponentMenu("BlastBreaker/Unit/Monster/Detecter")]
public class MonDetecter : MonoBehaviour {

	public MonStats monstats;
	public MonDirector monDir;
	public IntervalX interval = new IntervalX(0.1f);

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		if (interval.Check(Time.time)) {
			UpdateTarget();
		}		
	}
	void Update(){
	}


	public void UpdateTarget() {
		if (ChaDirector.main != null) {
			// Compares squared distances so no square root is needed; a DetectRange of 10 means
			// within 13 units, that is 169 squared.
			if ((ChaDirector.main.transform.position - transform.position).sqrMagnitude <= (monstats.DetectRange + 3) * (monstats.DetectRange + 3)) {
				// The Contains check keeps the player listed at most once from this detector.
				if (monstats.DetectPlayer.Contains(ChaDirector.main) == false) {
					monstats.DetectPlayer.Add(ChaDirector.main);
				}
			} else {
				if (monstats.DetectPlayer.Contains(ChaDirector.main) == true) {
					monstats.DetectPlayer.Remove(ChaDirector.main);
				}
			}
		}
	}

}
