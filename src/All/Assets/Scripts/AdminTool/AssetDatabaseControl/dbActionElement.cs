/*
 * Holds one action's settings as public serializable fields grouped by topic: animation, sound,
 * effects, state, options, reaction, charge and combo. Every string starts as string.Empty and
 * every list and nested object starts allocated, so a fresh element reads as "none" everywhere
 * without null checks. Combo links name other actions by key and carry a
 * dbActionParametric.ComboStyleTypes chain style.
 */
using UnityEngine;
using System.Collections.Generic;

// One action of a character class, read field by field by DataBaseCharacter.ActionData.
// An empty string or list means "none".
[System.Serializable]
public class dbActionElement
{
	// The action that a reaction chains to
	[System.Serializable]
	public class ReactionCombo
	{
		public string targetKey = string.Empty;
	}

	// A combo link: the action key that leads on, and how it is chained
	[System.Serializable]
	public class Combo
	{
		public string targetName = string.Empty;
		public dbActionParametric.ComboStyleTypes styleType = dbActionParametric.ComboStyleTypes.Normal;
	}

	public string paramKey = string.Empty;
	public string paramName = string.Empty;

	// Animation
	public string paramAnimation = string.Empty;
	public string paramAnimation_End = string.Empty;
	public string paramAnimation_Landing = string.Empty;

	// Sound
	public string paramSFX = string.Empty;
	public float paramSFX_DelayTime;
	public bool paramSFX_OverrideDamageSFX;
	public bool paramSFX_OverrideDamageSFXOnElement;
	public string paramVoice = string.Empty;
	public float paramVoice_DelayTime;

	// Efx
	public List<string> paramEfx_Start = new List<string>();
	public List<string> paramEfx_Trigger = new List<string>();
	public List<string> paramEfx_Landing = new List<string>();
	/// <summary>
	/// Unlike the other effect lists, this one holds ints rather than effect names.
	/// </summary>
	public List<int> paramEfx_OnDamage = new List<int>();
	public bool paramEfx_TrailEnabled;
	public string paramEfx_TrailCustomMaterial = string.Empty;
	public bool paramEfx_ScreenSplashHard;
	public bool paramEfx_ScreenSplashSoft;
	public bool paramEfx_CameraShake;
	/// <summary>
	/// Defaults to None; the duration and time fields below default to 0.
	/// </summary>
	public CameraControl.OnDamageCameraViews paramEfx_OnDamageCameraView = CameraControl.OnDamageCameraViews.None;
	public float paramEfx_OnDamageCameraViewDuration;
	public bool paramEfx_ApplyCameraViewByTime;
	public float paramEfx_ApplyCameraViewAtTime;

	// State
	public int paramState_MulHitPerTarget = 1;
	public bool paramState_SplitCalculateSubHit;
	public dbActionParametric.ComboTypes paramState_ComboType = dbActionParametric.ComboTypes.Normal;
	public bool paramState_ConsumeOverdriveGauge;
	/// <summary>
	/// Defaults to 1 rather than the 0 an unset float would get; paramReaction_Speed does the same.
	/// </summary>
	public float paramState_Speed = 1f;
	public float paramState_Delay;
	public float paramState_MercenaryOffsetX;

	// Option
	public bool paramOption_Obstruct;
	public bool paramOption_StopToLanding;

	// Reaction
	public Action.reactionEvent paramReaction_Event = Action.reactionEvent.None;
	public Action.reactionSide paramReaction_Side = Action.reactionSide.All;
	public Action.reactionType paramReaction_Type = Action.reactionType.None;
	public int paramReaction_OnHit;
	public string paramReaction_Animation = string.Empty;
	public float paramReaction_Speed = 1f;
	public List<string> paramReaction_Efx = new List<string>();
	/// <summary>
	/// Allocated up front so the reaction's chain target can be read without a null check; an empty
	/// targetKey chains to nothing.
	/// </summary>
	public ReactionCombo paramReaction_Combo = new ReactionCombo();

	// Charge
	public Action.chargeType paramCharge_Type = Action.chargeType.None;
	public int paramCharge_MaxTime;
	public string paramCharge_Animation_ChargingGround = string.Empty;
	public string paramCharge_Animation_ChargingAir = string.Empty;
	public string paramCharge_Animation_LaunchingGround = string.Empty;
	public string paramCharge_Animation_LaunchingAir = string.Empty;
	public List<string> paramCharge_Efx_ChargingGround = new List<string>();
	public List<string> paramCharge_Efx_ChargingAir = new List<string>();
	public List<string> paramCharge_Efx_LaunchingGround = new List<string>();
	public List<string> paramCharge_Efx_LaunchingAir = new List<string>();

	// Combo
	public bool paramCombo_OverrideCombineTypeToJump;
	/// <summary>
	/// An empty list means the action links to no other action; each link's targetName is matched
	/// against another element's paramKey.
	/// </summary>
	public List<Combo> combos = new List<Combo>();
}
