/*
 * Holds a unit's shared state: status flags, movement, slip, pull and raise forces, current action
 * data, damage bookkeeping, obstruction flags and network position sync values. Its methods read
 * motion curves from the character or monster database according to unitType, and spawn positional
 * sound and voice sources under the unit that replace and fade out the previous one. They also
 * test which side an attack came from, manage a raise effect attached to nodeHead, and preview
 * skill targets by briefly instantiating a skill prefab.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class UnitDirector : MonoBehaviour {
	public	enum types {
		/// <summary>
		/// Prop is explicitly 5, so the values are 0, 1, 2 and 5.
		/// </summary>
		Character, Monster, NPC, Prop = 5
	}
	
	public	enum SoundHitTypes{
		None, SoftSkin, HardSkin, Metal, Stone, Wood
	}
	
	public	enum rotationSyncSpeedMode{
		Normal = 0, Custom = 100000, Align = 200000
	}
	
	public	CharacterController			unitControl;
	public	Transform					thisTransform;
	public	Collider					thisCollider;
	public	types						unitType						= types.Character;
	public	int							uniqueId						= -1;
	public	string						unitName						= "";
	/// <summary>
	/// getClipCurves reads only the director matching unitType, but both sound loaders always read
	/// extendMon.MonId, so extendMon must be set before they run.
	/// </summary>
	public	ChaDirector					extendCha;
	public	MonDirector					extendMon;
	public	int							team							= 0;
	public	int							teamMemberIndex					= 0;
	public	bool						isDead							= false;
	public	bool						isFalling						= false;
	public	bool						isBouncing						= false;
	public	bool						isHurting						= false;
	public	bool						isWaiting						= false;
	public	bool						isActing						= false;
	public	bool						isJumping						= false;
	public	bool						isJumpingUp						= false;
			/// <summary>
			/// Backing field for isMovingMax; write it through the property so isMovingMax_LastTime
			/// stays current.
			/// </summary>
			bool						_isMovingMax					= false;
	public	float						isMovingMax_LastTime			= 0;
	public	bool						isMoving						= false;
	public	bool						isSlipping						= false;
	public	bool						isPulling						= false;
	public	bool						isRaise							= false;
	public	bool						isCharging						= false;

	public	Transform					nodeHead;
	public	Transform					nodeCenter;
	public	Transform					nodeMotion;
	public	Transform					nodeDamage;
	[HideInInspector]
	public	Transform[]					unitBones;
	[HideInInspector]
	public	Dictionary<string, int>		unitBonesHash;

	public	LandControl.surfaceTypes	surface							=	LandControl.surfaceTypes.Solid;
	//	-14m/s^2
	public	static	readonly	float	gravityForce					=	-14f;
	public	Vector3						lastGroundedPosition			=	Vector3.zero;
	
	public	Vector3						moveForce						=	Vector3.zero;
	public	Vector3						moveForceAdd					=	Vector3.zero;
	public	Vector3						moveWorldDirection				=	Vector3.right;
	public	float						moveScrollDirection				=	-1;
	public	float						moveScrollDirectionLast			=	-1;
	protected	IntervalX				moveApplyInterval				=	new IntervalX(0.24f);
	
	protected	float					slipScrollDirection				=	0;
	protected	float					slipBlend						=	0;
	protected	IntervalX				slipInterval					=	new IntervalX(0.20f);
	protected	Ray						slipRay							=	new Ray(Vector3.zero, Vector3.down);
	protected	RaycastHit				slipRaycastHit					=	new RaycastHit();
	protected	Vector3					slipLastCheck_AtPosition		=	Vector3.zero;
	protected	Vector3					slipHighestY_Normal				=	Vector3.zero;
	protected	float					slipHighestY					=	-10000;
	protected	Vector3					slipSurfaceNormal				=	Vector3.zero;
	
	public    	int						actCurrent_Id					= -1;
	public    	string					actCurrent_Key_					= "";
	public		int						actCurrent_SerialNumber			= -1;
	public		int						actCurrent_SerialReference		= -1;
	public		int						actCurrent_TotalHit				= 0;
	protected	float					actCurrent_Speed				= 0;
	protected	bool					actCurrent_ReactionFlag			= false;
	public		bool					actCurrent_CalculateSubHit		= false;
	public		float					actScrollDirection				= 0;
	public		List<SkillControl>		actCurrent_SkillControl			= new List<SkillControl>();
	public		List<SkillRootObject>	actCurrent_SkillSystem			= new List<SkillRootObject>();
	/// <summary>
	/// One-element array shared by every unit, because it is static.
	/// </summary>
	public	static	readonly	SkillControl.targetInfo[]	nullTargetInfo	= new SkillControl.targetInfo[1]{
		new SkillControl.targetInfo(false, "x0", -1)
	};
	public	AudioSource					actCurrent_sfx;
	public	AudioSource					actCurrent_voice;
	public	CollisionFlags				actCurrent_CollisionFlags		= CollisionFlags.Below;
	public	AudioClip[]					sfxAttackHits					= new AudioClip[0];
	
	public	SoundHitTypes				SoundHitType					= SoundHitTypes.None;
	
	//	移動パラメータ
	public	List<MathX.PullPoint>		PullNode 						= new List<MathX.PullPoint>();
	public	Vector3						pullForce						= Vector3.zero;
	public	Vector3						pullForcePrev					= Vector3.zero;
	
	public	MathX.PullPoint				RaiseNode						= new MathX.PullPoint(Vector3.zero, 17.5f, 2.5f, 0);
	public	Vector3						RaiseForce						= Vector3.zero;
	public	Vector3						RaiseForcePrev					= Vector3.zero;
	public	int							RaiseStyle						= 0;
	public	bool						RaiseEfx_Active					= false;
	public	EffectAbnormalState			RaiseEfx_Obj					= null;
	
	protected	IntervalX				damageImmueInterval				= new IntervalX(0.25f);
	public		List<int>				damageControlList				= new List<int>();
	protected   Dictionary<int, int>	damageTargetHits				= new Dictionary<int, int>();
	
	public		bool					obstructRight					= false;
	public		UnitObstruct			obstructRightObj				= null;
	public		bool					obstructLeft					= false;
	public		UnitObstruct			obstructLeftObj					= null;
	protected	int						obstructRightCallbackId			= -1;
	protected	int						obstructLeftCallbackId			= -1;

	public		static	bool			waypointSnap					= true;
	
	protected	float					forceWaypointOnGround			= 0;
	protected	float					forceWaypointOnAirHorizontal	= 0;
	protected	float					forceWaypointOnAirVertical		= 0;
	
	protected	List<ForceField>		forceFieldList					= new List<ForceField>();


	public		float					syncStationaryStartTime			= 0;
	protected	Vector3					syncPosTarget					= Vector3.zero;
	public		Vector3					syncPosKey						= Vector3.zero;
	protected	bool					syncPosKeyFlag					= false;
	protected static	readonly	float	syncPosKeyOffset				= 0.05f;
	protected static	readonly	float	syncPosKeyMinimum				= 0.25f;
	public		float					syncMoveLastLatency				= 0;
	public		List<Vector3>			syncMoveLastPositions			= new List<Vector3>();
	protected	Vector3					syncBlendPosVelocity			= Vector3.zero;
	protected static	readonly	float	syncBlendPosSmooth				= 0.12f;
	protected static	readonly	float	syncBlendPosSpeed				= 1.2F;
	protected static	readonly	float	syncBlendPosSpeed_PosKeyMinimum	= 6.5F;
	
	/// <summary>
	/// Setting true stamps isMovingMax_LastTime with Time.time, while setting false leaves the
	/// stamp unchanged, so it records when the flag was last turned on.
	/// </summary>
	public	bool	isMovingMax
	{
		get
		{
			return _isMovingMax;
		}
		
		set
		{
			if( value ) isMovingMax_LastTime = Time.time;
			_isMovingMax = value;
		}
	}
	
	public	string	actCurrent_Key
	{
		get
		{
			return actCurrent_Key_;
		}
		
		set
		{
			actCurrent_Key_ = value;
		}
	}
	
	/// <summary>
	/// Characters look up the character table by chaType and monsters look up the monster table by
	/// MonId, then read the clip by name. NPC and Prop units get null.
	/// </summary>
	public	UnitMotionCurve	getClipCurves(string clipName)
	{
		if( unitType == types.Character ) return DataBase.AccessData<DataBaseCharacter>((int)extendCha.chaType).motionCurves[clipName];
		
		if( unitType == types.Monster ) return DataBase.AccessData<DataBaseMonster>(extendMon.MonId).MonMontionCurve[clipName];
		
		return null;
	}
	
	protected	void	actLoadSfx_Apply(string sfxPath, float delayTime)
	{
		// A negative delay plays nothing: no object is created and actCurrent_sfx keeps its
		// previous source.
		if( delayTime >= 0 )
		{
			GameObject		newGObj				= new GameObject("Action SFX");
			newGObj.transform.parent			= this.transform;
			newGObj.transform.localPosition		= Vector3.zero;
			newGObj.transform.localRotation		= Quaternion.identity;
			AudioSource		sfxSource		= newGObj.AddComponent(typeof(AudioSource)) as AudioSource;
			// The clip is always loaded from the monster's assets, using only the file name of the
			// given path with the .ogg extension.
			sfxSource.clip					= DataBaseMonster.assetLoad<AudioClip>(extendMon.MonId, Path.GetFileName(sfxPath), ".ogg");
			sfxSource.volume				= Config.userConfig.sfxVolume;
			sfxSource.minDistance			= 3;
			sfxSource.maxDistance			= 7;
			
			AudioSFXFadeOut		playScr		= newGObj.AddComponent(typeof(AudioSFXFadeOut)) as AudioSFXFadeOut;
			playScr.StartCoroutine(playScr.Play(delayTime));
			// Lifetime is clip length plus delay plus 0.1 s; for example, a 2 s clip with a 0.5 s
			// delay is destroyed after 2.6 s.
			Destroy(sfxSource.gameObject, sfxSource.clip.length + delayTime + 0.1f);
			// The previous source is asked to fade rather than being stopped, and
			// DontRequireReceiver avoids an error if nothing handles fadeOut. The new source then
			// takes its place.
			if( actCurrent_sfx != null ) actCurrent_sfx.SendMessage("fadeOut", null, SendMessageOptions.DontRequireReceiver);
			actCurrent_sfx					= sfxSource;
		}
	}
	
	/// <summary>
	/// Uses the same 3 to 7 unit distance range as action sound effects.
	/// </summary>
	protected	void	actLoadVoice_Apply(string voicePath, float delayTime)
	{
		actLoadVoice_Apply(voicePath, delayTime, 3, 7);
	}
	
	/// <summary>
	/// Follows the same flow as actLoadSfx_Apply, but uses linear rolloff, distances given by the
	/// caller, the voice fade-out player, and actCurrent_voice as the slot that is faded and
	/// replaced.
	/// </summary>
	protected	void	actLoadVoice_Apply(string voicePath, float delayTime, float minDistance, float maxDistance)
	{
		if( delayTime >= 0 )
		{
			GameObject		newGObj				= new GameObject("Action Voice SFX");
			newGObj.transform.parent			= this.transform;
			newGObj.transform.localPosition		= Vector3.zero;
			newGObj.transform.localRotation		= Quaternion.identity;
			AudioSource		sfxSource			= newGObj.AddComponent(typeof(AudioSource)) as AudioSource;
			sfxSource.clip						= DataBaseMonster.assetLoad<AudioClip>(extendMon.MonId, Path.GetFileName(voicePath), ".ogg");
			sfxSource.volume					= Config.userConfig.sfxVolume;
			sfxSource.rolloffMode				= AudioRolloffMode.Linear;
			sfxSource.minDistance				= minDistance;
			sfxSource.maxDistance				= maxDistance;
			
			AudioVoiceFadeOut		playScr		= newGObj.AddComponent(typeof(AudioVoiceFadeOut)) as AudioVoiceFadeOut;
			playScr.StartCoroutine(playScr.Play(delayTime));
			Destroy(sfxSource.gameObject, sfxSource.clip.length + delayTime + 0.1f);
			if( actCurrent_voice != null ) actCurrent_voice.SendMessage("fadeOut", null, SendMessageOptions.DontRequireReceiver);
			actCurrent_voice					= sfxSource;
		}
	}

	protected	bool	reactionSideCheck(Action.ReactionInfo reactInfo, Action.reactionSide reactionSide)
	{
		if( reactionSide == Action.reactionSide.All ) return true;
		
		// Facing is actScrollDirection times moveWorldDirection, and an attacker less than 90
		// degrees from it counts as in front. For example, with moveWorldDirection right and
		// actScrollDirection -1, an attacker to the left matches Forward and one to the right
		// matches Backward; exactly 90 degrees counts as behind.
		if( Vector3.Angle(actScrollDirection * moveWorldDirection, reactInfo.attackerNode.position - thisTransform.position) < 90 )
		{	//	ダメージ方向を判別
			if( reactionSide == Action.reactionSide.Forward )
				return true;
		}
		else
		{
			if( reactionSide == Action.reactionSide.Backward )
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Destroys any earlier raise effect first so only the new one is kept. It then instantiates
	/// the prefab, parents it under ClientManager.EffectRoot, applies it to nodeHead, and leaves it
	/// hidden until raiseActive(true).
	/// </summary>
	public	void	raiseSetup()
	{
		if( RaiseEfx_Obj != null ) Destroy(RaiseEfx_Obj.gameObject);
		RaiseEfx_Active					= false;
		GameObject newGObj				= Instantiate(Resources.Load("Efx/AbnormalState/Prefabs/objEfxAbn_032") as GameObject, Vector3.zero, Quaternion.identity) as GameObject;
		RaiseEfx_Obj					= newGObj.GetComponent<EffectAbnormalState>();
		RaiseEfx_Obj.transform.parent	= ClientManager.EffectRoot;
		RaiseEfx_Obj.Apply(nodeHead);
		RaiseEfx_Obj.setEfxActive(false);
	}
	
	public	void	raiseActive(bool state)
	{
		// Before raiseSetup has created the effect, this does nothing and RaiseEfx_Active stays
		// unchanged.
		if( RaiseEfx_Obj != null )
		{
			RaiseEfx_Active					= state;
			RaiseEfx_Obj.setEfxActive(state);
		}
	}

	public	string	getSkillTargetData(string EfxPath, Vector3 EfxPos, Quaternion EfxRotate, float chargeRate)
	{
		string			targetStr					= "";
		// The prefab is instantiated only to call preFindTarget with the charge rate and this
		// unit's team, then destroyed; it must have a SkillControl on its root object.
		GameObject		newGObj						= Instantiate(Resources.Load(EfxPath), EfxPos, EfxRotate) as GameObject;
		SkillControl	skillCon					= newGObj.GetComponent<SkillControl>();
		targetStr									+= skillCon.preFindTarget(chargeRate, team);
		Destroy(skillCon.gameObject);
		return targetStr;
	}
	
	public 	Transform	getUnitBone(string BoneName)
	{
		// A name missing from unitBonesHash throws KeyNotFoundException.
		return unitBones[unitBonesHash[BoneName]];
	}
}
