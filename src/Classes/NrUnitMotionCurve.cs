/*
 * Holds Unity animation curves for a unit's motion and damage reactions and samples them at a
 * given time. Each getter evaluates one curve. getMotionQuaternion combines four curves into one
 * rotation through a shared scratch field. The copying constructor reuses the source's curve
 * objects instead of cloning them, so an edit to a curve shows in both instances. Curves are set
 * only by that constructor or by Unity serializing the public fields; the parameterless
 * constructor leaves them null.
 */
using UnityEngine;

[System.Serializable]
public class UnitMotionCurve {
	
	public AnimationCurve SwitchTurning;
	public AnimationCurve Motion_Ypos;
	public AnimationCurve SwitchPosAction;
	public AnimationCurve MoveDirection;
	public AnimationCurve Motion_Xrotate;
	public AnimationCurve Motion_Yrotate;
	public AnimationCurve Motion_Zrotate;
	public AnimationCurve Motion_Wrotate;
	public AnimationCurve MoveSpeed;
	public AnimationCurve SwitchRTrail;
	public AnimationCurve SwitchLTrail;
	public AnimationCurve HideRWeapon;
	public AnimationCurve HideLWeapon;
	public AnimationCurve Damage_Zpos;
	public AnimationCurve Damage_Xrotate;
	public AnimationCurve Damage_Yrotate;
	public AnimationCurve Damage_Zrotate;
	public AnimationCurve Damage_Wrotate;
	public AnimationCurve SwitchRDamage;
	public AnimationCurve SwitchLDamage;
	public AnimationCurve SwitchXDamage;
	
	/// <summary>
	/// Scratch rotation reused by getMotionQuaternion, so each call fills the same struct instead
	/// of building a new one; both constructors reset it to identity.
	/// </summary>
	public Quaternion tempQ;
	
	/// <summary>
	/// Copies field by field; AnimationCurve is a reference type, so both objects then point at the
	/// same curves. tempQ is not copied but reset to identity.
	/// </summary>
	public UnitMotionCurve (UnitMotionCurve rawData) {
		
		tempQ = Quaternion.identity;
		
		
		this.SwitchTurning = rawData.SwitchTurning;
		this.Motion_Ypos = rawData.Motion_Ypos;
		this.SwitchPosAction = rawData.SwitchPosAction;
		this.MoveDirection = rawData.MoveDirection;
		this.Motion_Xrotate = rawData.Motion_Xrotate;
		this.Motion_Yrotate = rawData.Motion_Yrotate;
		this.Motion_Zrotate = rawData.Motion_Zrotate;
		this.Motion_Wrotate = rawData.Motion_Wrotate;
		this.MoveSpeed = rawData.MoveSpeed;
		this.SwitchRTrail = rawData.SwitchRTrail;
		this.SwitchLTrail = rawData.SwitchLTrail;
		this.HideRWeapon = rawData.HideRWeapon;
		this.HideLWeapon = rawData.HideLWeapon;
		this.Damage_Zpos = rawData.Damage_Zpos;
		this.Damage_Xrotate = rawData.Damage_Xrotate;
		this.Damage_Yrotate = rawData.Damage_Yrotate;
		this.Damage_Zrotate = rawData.Damage_Zrotate;
		this.Damage_Wrotate = rawData.Damage_Wrotate;
		this.SwitchRDamage = rawData.SwitchRDamage;
		this.SwitchLDamage = rawData.SwitchLDamage;
		this.SwitchXDamage = rawData.SwitchXDamage;
		
	}
	
	/// <summary>
	/// Leaves every curve null, so any getter called before the curves are assigned throws a
	/// NullReferenceException.
	/// </summary>
	public UnitMotionCurve () {
		
		tempQ = Quaternion.identity;
		
	}
	
	

	
	/// <summary>
	/// Each getter passes time straight to AnimationCurve.Evaluate, so a time outside the curve's
	/// keys follows that curve's wrap mode.
	/// </summary>
	public float getSwitchTurning (float time) { return SwitchTurning.Evaluate(time); }

	public float getMotion_Ypos (float time) { return Motion_Ypos.Evaluate(time); }

	public float getSwitchPosAction (float time) { return SwitchPosAction.Evaluate(time); }

	public float getMoveDirection (float time) { return MoveDirection.Evaluate(time); }

	public float getMotion_Yrotate (float time) { return Motion_Yrotate.Evaluate(time); }

	public float getMotion_Zrotate (float time) { return Motion_Zrotate.Evaluate(time); }

	public float getMoveSpeed (float time) { return MoveSpeed.Evaluate(time); }

	public float getSwitchRTrail (float time) { return SwitchRTrail.Evaluate(time); }

	public float getSwitchLTrail (float time) { return SwitchLTrail.Evaluate(time); }

	/// <summary>
	/// Writes the four curve values into tempQ as raw x, y, z and w components with no normalizing,
	/// so the curves must themselves keep the result a unit quaternion for it to be a valid
	/// rotation. Quaternion is a struct, so the caller gets a copy that a later call will not
	/// change.
	/// </summary>
	public Quaternion getMotionQuaternion (float time) {
		tempQ.x = Motion_Xrotate.Evaluate(time);
		tempQ.y = Motion_Yrotate.Evaluate(time);
		tempQ.z = Motion_Zrotate.Evaluate(time);
		tempQ.w = Motion_Wrotate.Evaluate(time);
		return tempQ;
	}
	
	public float getHideRWeapon (float time) { return HideRWeapon.Evaluate(time); }

	public float getHideLWeapon (float time) { return HideLWeapon.Evaluate(time); }

	public float getDamage_Zpos (float time) { return Damage_Zpos.Evaluate(time); }

	public float getDamage_Xrotate (float time) { return Damage_Xrotate.Evaluate(time); }

	public float getDamage_Yrotate (float time) { return Damage_Yrotate.Evaluate(time); }

	public float getDamage_Zrotate (float time) { return Damage_Zrotate.Evaluate(time); }
	
	public float getSwitchRDamage (float time) { return SwitchRDamage.Evaluate(time); }

	public float getSwitchLDamage (float time) { return SwitchLDamage.Evaluate(time); }

	public float getSwitchXDamage (float time) { return SwitchXDamage.Evaluate(time); }
	
	
}
