/*
 * Stores a monster's inspector-assigned setup: size and collision dimensions, renderer and core
 * material, vanish, death and element types, nodes for head, center, damage, motion, core,
 * attacks, item drops, weapons and armour, animation flags and tables, damage extend controls, hit
 * sounds, custom animation events and dead-replacement objects. Clear removes only this component
 * and leaves its GameObject. setupConvex, run from the inspector context menu, marks every
 * MeshCollider under this transform as convex.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("BlastBreaker/Pre Setup/Monster")]
public class PreSetupMonster : MonoBehaviour {

	[Header("General")]
	public float Height;
	public float Radius;
	
	public enum MonDirectorTypes
	{
		normal,
	}
	
	public MonDirectorTypes DirectorType;
	public SkinnedMeshRenderer Renderer;
	public Material coreMaterial;
	public Monster.Size Size = Monster.Size.Medium;
	public EffectMonVanish.VanishTypes VanishType;
	public Element.types element;
	public GameObject overrideDeadEfx;
	public GameObject objCore;
	public bool haveLabelNode;
	
	[Header("Efx")]
	public GameObject efxCoreBreake;
	
	[Header("Node")]
	public Transform headNode;
	public Transform centerNode;

	// Skill Move
	public Transform DamageNode;
	public Transform MotionNode;

	public Transform AttachCoreNode;
	
	public MonWeaponControl[] AtkNode;

	// BasePoint
	public Transform[] allBone;

	// Item Drop
	public Transform itemDropNode;
	public MonWeapon[] WeaponNode;

	public List<Transform> ArmourNode;
	
	public enum DeadTypes 
	{
		bounce2fall_Dead,
		playDeadImmediately, // Dead Directly
	}
	
	[Header("Animation")]
	public int xxx;
	public bool haveJumpStart;
	public bool haveOverrideJumpFactor;
	public float OverrideJumpFactor = 1f;

	public bool haveDeadAnim;
	public DeadTypes DeadType;
	public bool haveStartAnim;
	public bool haveFallLoop;
	public bool haveTurnAnim;
	public float turnSpeed = 18;

	public float fadeInAtk = 0.1f; // sec

	public Animation ChangeModeAnimetion;
	
	[Header("Extend Node")]
	public MonDamageExtendControl[] ExtendNode;
	/// <summary>
	/// ExtendType starts as an empty list rather than null, and DisplayDamagePoint likewise starts
	/// as a fresh instance.
	/// </summary>
	public List<MonDamageExtendControl.ExtendType> ExtendType = new List<MonDamageExtendControl.ExtendType>();
	public List<MonDamageExtendControl.ExtendCtrl_View> ExCtrls;
	public float ArmorBreakForce = 1.5f;
	public MonDamageExtendControl.DisplayDamage DisplayDamagePoint = new MonDamageExtendControl.DisplayDamage();

	public bool useBaseCollider = true;
	public bool useBaseColliderCastDamage = true;

	[Header("Animation Data")]
	public string[] atkAnimationName;
	public float[] atkAnimationChainTriggerTime; // combo frame
	public float[] atkAnimationBulletTriggerTime; // skill frame (display projectile / cast)
	public float[] atkAnimationPreAtkTriggerTime; // PreAttack Time
	public string[] AnimationName;
	public UnitMotionCurve[] AnimationMontionCurve;
	
	[Header("Sfx")]
	public UnitDirector.SoundHitTypes SoundHitType = UnitDirector.SoundHitTypes.HardSkin;
	public AudioClip[] sfxAtkHit;
	
	[Header("Custom")]
	public AnimetionEventCustom[] customEvent;
	public List<MonDeadReplaceObj> deadReplace;

	/// <summary>
	/// One weapon entry: where it attaches, the item object, hide flags with defultHide starting
	/// true, the grab hand (left hand by default) and its mesh renderer.
	/// </summary>
	[System.Serializable]
	public class MonWeapon
	{
		public Transform WeaponAttrachNode;
		public GameObject WeaponItem;
		public bool defultHide = true;
		public bool Hide;
		public Weapon.grabTypes GrapType = Weapon.grabTypes.LeftHand;

		public MeshRenderer MeshRender;
	}
	
	public void Clear(){
		Destroy(this);
	}

	/// <summary>
	/// One custom animation event: an animation name, a time, a function name and a float
	/// parameter. The strings start empty and the numbers start at zero, so a new entry is not
	/// null.
	/// </summary>
	[System.Serializable]
	public class AnimetionEventCustom {
		public string animetion = string.Empty;
		public float time = 0f;
		public string function = string.Empty;
		public float param = 0f;
	}

	[ContextMenu("setupConvex")]
	public void setupConvex(){
		// GetComponentsInChildren includes this transform's own MeshCollider and, by default,
		// skips inactive children.
		var array = this.transform.GetComponentsInChildren<MeshCollider>();
		array.ForEach_(delegate(MeshCollider m) {
			m.convex = true;
		});
	}
}
