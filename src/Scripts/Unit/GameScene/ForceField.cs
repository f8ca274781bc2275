/*
 * Scales ground, horizontal-air and vertical-air forces by distance from the field's center. It
 * also sends forceFieldEnter and forceFieldExit, passing itself, to Player- or Monster-tagged
 * colliders crossing its trigger.
 */
using UnityEngine;

public class ForceField : MonoBehaviour {
	
	public float forceRadius = 1f;
	public AnimationCurve forceData;
	
	public float forceOnGround;
	public float forceOnAirHorizontal;
	public float forceOnAirVertical;
	
	void Start () {
		
	}
	
	void Update () {

	}
	
	/// <summary>
	/// InverseLerp from forceRadius to 0 gives 0 at the rim and 1 at the center, clamped; radius 2
	/// and distance 0.5 give 0.75 for the curve. Negative strength applies at any distance, and
	/// positive strength returns 0 within 0.1.
	/// </summary>
	public float getForceGround( float distance ) {
		
		// negative
		if( this.forceOnGround < 0 )
			return forceData.Evaluate(Mathf.Clamp01(Mathf.InverseLerp( this.forceRadius, 0f ,distance))) * this.forceOnGround;
		
		// positive
		return (distance>0.1f) ? forceData.Evaluate(Mathf.Clamp01(Mathf.InverseLerp( this.forceRadius, 0f ,distance))) * this.forceOnGround : 0f;
	}
	
	public float getForceAirHorizontal( float distance ) {
		
		// negative
		if( this.forceOnAirHorizontal < 0 )
			return forceData.Evaluate(Mathf.Clamp01(Mathf.InverseLerp( this.forceRadius, 0f ,distance))) * this.forceOnAirHorizontal;
		
		// positive
		return (distance>0.1f) ? forceData.Evaluate(Mathf.Clamp01(Mathf.InverseLerp( this.forceRadius, 0f ,distance))) * this.forceOnAirHorizontal : 0f;
	}
	
	public float getForceAirVertical( float distance ) {
		
		// The sign test is reversed here: positive vertical strength applies at any distance,
		// while zero or negative strength returns 0 within 0.1.
		if( this.forceOnAirVertical > 0 )
			return forceData.Evaluate(Mathf.Clamp01(Mathf.InverseLerp( this.forceRadius, 0f ,distance))) * this.forceOnAirVertical;
		
		return (distance>0.1f) ? forceData.Evaluate(Mathf.Clamp01(Mathf.InverseLerp( this.forceRadius, 0f ,distance))) * this.forceOnAirVertical : 0f;
	}
	
	void OnTriggerEnter(Collider otherCollider) {
		
		if( otherCollider.CompareTag("Player") || otherCollider.CompareTag("Monster") )
			otherCollider.transform.SendMessage("forceFieldEnter", this, SendMessageOptions.DontRequireReceiver);
	}
	
	void OnTriggerExit(Collider otherCollider) {
		
		if( otherCollider.CompareTag("Player") || otherCollider.CompareTag("Monster") )
			otherCollider.transform.SendMessage("forceFieldExit", this, SendMessageOptions.DontRequireReceiver);
	}
		
}
