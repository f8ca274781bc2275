/*
 * Drives a character's legacy Animation component: it chooses and plays clips for gameplay, lobby
 * and costume states, sets clip layers, swaps face textures, adds procedural hair torque and plays
 * landing and foot-step sounds. Most public act/move/jump/attack methods set `state` and
 * `currentClip`, then play or cross-fade the clip. Many of them also regenerate
 * `currentCallbackId` and start a coroutine that, after the clip length, runs a follow-up method
 * by name only if the state and id are unchanged, so a newer action drops the older pending
 * transition. Start removes clips depending on lobby or field, assigns layers and plays the first
 * idle clip. FixedUpdate picks face textures per director mode, and createAnimation must fill the
 * face textures before it does.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("BlastBreaker/Unit/Character/Animation")]
public class ChaAnimation : MonoBehaviour
{
	/// <summary>
	/// Numeric values are grouped into ranges that FixedUpdate compares with &gt;= and &lt;: 50 up
	/// to 59 shows the hurt face, 60 up to 69 and Dead show closed eyes. A new member must be
	/// placed in the matching range. For example, BounceBackward gets 55 by implicit numbering, so
	/// it shows the hurt face, and RaiseEnd gets 65, so it shows closed eyes.
	/// </summary>
	public enum states
	{
		Relax				= 0,
		Emotion				= 1,
		
		Idle				= 5,
		
		// Move
		RunMin				= 10,
		/// <summary>
		/// Implicit numbering gives RunMax the value 11 and MoveBreak 12. Jump members become 21 to
		/// 23, and LandTouch becomes 26.
		/// </summary>
		RunMax,
		MoveBreak,
		
		// Jump
		Jump				= 20,
		JumpUp,
		JumpMiddle,
		JumpDown,
		
		Landing				= 25,
		LandTouch,
		
		// Action
		Action				= 30,
		
		// Special Action
		Dodge				= 40,
		Block				= 41,
		
		// Damaged
		Hurt				= 50,
		HurtGround,
		HurtAir,
		Bounce,
		BounceForward,
		BounceBackward,
		BounceEnd,
		BounceForwardEnd,
		BounceBackwardEnd,
		
		Fall				= 60,
		FallForward,
		FallBackward,
		FallForwardImpact,
		FallBackwardImpact,
		RaiseEnd,

		Awake				= 70,
		AwakeForward,
		AwakeBackward,
		
		Dead				= 100,
		
		AwakeIframe			= 150,
		
		
		// Event
		Inspect				= 200,
		
		MissionComplete		= 300,
		
		
		// Special Move
		SpecialMoveSprint	= 400,
		SpecialMoveDoubleJump,
		SpecialMoveFloatStart,
		SpecialMoveFloat,
		SpecialMoveFloatEnd,

		Event				= 1000,
		Sit					= 2001,
		LiftWeapon			= 2002,
		SayHi				= 2003,
		Clap				= 2004,
		Laugh				= 2005,
		Agree				= 2006,
		Bow					= 2007,
		Happy				= 2008,
		Try					= 2009,
		No					= 2010,
		Angry				= 2011,
		Facepalm			= 2012
	}	
	/// <summary>
	/// Awake overwrites this with the Animation on the same GameObject, so an inspector value does
	/// not survive.
	/// </summary>
	public Animation myAnimation = null;
	/// <summary>
	/// Read for isGrounded in actHurt and attackCallback to choose the ground or air branch.
	/// </summary>
	public CharacterController chaControl = null;
	/// <summary>
	/// Supplies mode, readiness, jump and surface data and clip curves, and receives sync
	/// timestamps and the acting flags; most methods dereference it without a null check.
	/// </summary>
	public ChaDirector chaDirector = null;
	public ChaCustom chaCustom = null;
	public Animation hairAnimation = null;
	/// <summary>
	/// Target of the efxBounceEnd message sent by animationEffectCallback during actBounceEnd.
	/// </summary>
	public ChaEffect chaEffect = null;

	/// <summary>
	/// Start sets this to "_" in the lobby and to empty in the field. Idle, relax, run, break,
	/// float and jump clip names are built as prefix plus base name, so one method serves both
	/// "_ActIdle" and "ActIdle".
	/// </summary>
	public string animationPrefix = "_";
	
	/// <summary>
	/// actBounce builds the clip name from ToString of this value ("ActBounceForward" or
	/// "ActBounceBackward"), so member names must match clip names.
	/// </summary>
	public enum bounceDirections
	{
		Forward = 0,
		Backward = 1
	}
	public enum fallDirections
	{
		Forward = 0,
		Backward = 1
	}
		
	/// <summary>
	/// Default cross-fade length. Several relax and inspect callbacks fire at clip length minus
	/// this value, so the fade back to idle overlaps the clip's end.
	/// </summary>
	private static readonly float timeBlendAnim = 0.2f;
	
	/// <summary>
	/// Public backing field; assigning it directly skips the emotion clean-up done by the `state`
	/// setter.
	/// </summary>
	public states state_	= states.Idle;
	public states state {
		// Leaving Emotion asks actEmotionClear to drop the emotion clips after 0.25 s. Passing
		// None means the clips are removed unless the current emotion's type is itself None.
		set	{
			if(state_ == states.Emotion && value != states.Emotion)
			{
				actEmotionClear(Emotion.Types.None, 0.25f);
			}
			state_ = value;
		}	
		get	{	return state_;	}
	}
	
	/// <summary>
	/// Name of the clip treated as current; the curve getters and foot-step checks compare against
	/// it.
	/// </summary>
	private string currentClip_ = string.Empty;
	/// <summary>
	/// Time.time when currentClip was last assigned; every getClip* query samples its curve at
	/// Time.time minus this value.
	/// </summary>
	private float currentClipStartTime = 0.0f;
	private UnitMotionCurve currentClipCurves = null;
	/// <summary>
	/// Token shared by all scheduled follow-ups. Each new schedule regenerates it, and each
	/// coroutine compares its own copy before acting, so only the latest schedule fires.
	/// </summary>
	private int currentCallbackId = 0;
	
	/// <summary>
	/// Must be set by the caller before actEmotion; actEmotionClear and actEmotionClearClip read it
	/// but never clear it.
	/// </summary>
	public dbEmotionElement	currentEmotionData = null;
	
	/// <summary>
	/// Seconds the Idle clip must run before FixedUpdate starts a relax clip. It is re-randomized
	/// each time: 6–9 s in Play mode and 4–7 s in Guest mode.
	/// </summary>
	private float relaxDuration = 0.8f;
	
	public Dictionary<string, float> actChainTriggerTime = new Dictionary<string, float>();
	public Dictionary<string, float> actEfxTriggerTime = new Dictionary<string, float>();
	
	public string currentClip {
		// Assigning a name also restarts the curve clock. Curves are loaded only outside the
		// lobby, in Play mode, for names not starting with "Emo"; in every other case the
		// previously loaded curves stay in currentClipCurves.
		set	{
			this.currentClip_	= value;
			this.currentClipStartTime	= Time.time;
			if(ClientManager.stayInLobby == false && this.chaDirector.mode == ChaDirector.modes.Play && value.StartsWith("Emo") == false)
			{
				this.currentClipCurves = this.chaDirector.getClipCurves(value);
			}
		}	
		get	{	return this.currentClip_;	}
	}
	
	/// <summary>
	/// Keys 0–3 hold the Normal, Blink1, Blink2 and CloseEye textures, filled by createAnimation.
	/// setEmotionBlink indexes them directly, and setEmotion falls back to key 0.
	/// </summary>
	private Dictionary<int, Texture2D> faceEmotionTextures = new Dictionary<int, Texture2D>();
	/// <summary>
	/// Last face applied. It lets setEmotion and setEmotionBlink skip setting a texture that is
	/// already shown.
	/// </summary>
	private DataBaseCharacter.emotions emotion = DataBaseCharacter.emotions.Normal;
	/// <summary>
	/// Random phase added to the blink curve time, so characters that start together do not blink
	/// at the same moment.
	/// </summary>
	private float faceBlinkOffsetTime = 0.0f;
	
	
	void Awake()
	{
		this.myAnimation = this.GetComponent<Animation>() as Animation;
	}
	
	
	public bool syncLandingFlag = false;
	public string syncLandingClipName = string.Empty;
	public bool syncLandingEfxFlag = false;
	public string[] syncLandingEfxData = new string[0];
	public bool syncLandTouchEfxFlag = false;
	
	/// <summary>
	/// Cache key for sfxLandingClip; the clip is loaded again whenever the director's surface
	/// differs from this value.
	/// </summary>
	private LandControl.surfaceTypes sfxLandingSurface;
	private AudioClip sfxLandingClip = null;
	
	/// <summary>
	/// Time of the previous hair step; the elapsed time since then converts displacements into
	/// per-second velocities.
	/// </summary>
	private float hairRootLastTime = 0.0f;
	private float hairRootElapsedTime = 0.0f;
	public Vector3 hairRootLastPos = Vector3.zero;
	/// <summary>
	/// Previous positions of the hair root's forward, right and up points. Their change between
	/// steps forms the rotational velocity.
	/// </summary>
	public Vector3 hairRootPrevF;
	public Vector3 hairRootPrevR;
	public Vector3 hairRootPrevU;
	public Vector3 hairRootRotationVelocity;
	private Vector3 hairRootDirection;
	public Vector3 hairRootVelocity = Vector3.zero;
	/// <summary>
	/// Upper bound on the rotational part of the hair swing magnitude.
	/// </summary>
	private static readonly float hairRootClampMagnitude = 0.35f;
	/// <summary>
	/// Scale applied to the rotational velocity before it joins the linear velocity.
	/// </summary>
	private static readonly float hairRootRotationEffect = 0.3f;
	private float _deltaT = 0.0f;
	private float _magnitude = 0.0f;
	private Vector3 hairRoot_LocalPosition = Vector3.zero;
	private Vector3 hairRoot_Forward = Vector3.zero;
	private Vector3 hairRoot_Right = Vector3.zero;
	private Vector3 hairRoot_Up = Vector3.zero;
	/// <summary>
	/// In Guest mode hairProcedural overwrites this each step, based on the distance to the main
	/// character.
	/// </summary>
	public bool calculateHairProcedural = true;
	
	/// <summary>
	/// Strips clips not needed in the current context, assigns layers by name, sets a random blink
	/// phase, plays the first idle clip for the director's mode and picks the first relax delay.
	/// </summary>
	void Start()
	{
		// Lobby case: removes the unprefixed gameplay clips. Prefixed ones like "_ActIdle" survive
		// because StartsWith("Act") does not match a leading underscore.
		if(ClientManager.stayInLobby == true)
		{
			this.animationPrefix = "_";
			List<string> removeClipNames = new List<string>();
			foreach (AnimationState animationState in this.myAnimation) 
			{
		        if(animationState.name.StartsWith("Atk") || 
					animationState.name.StartsWith("Act") ||
					animationState.name.StartsWith("Jump") ||
					animationState.name.StartsWith("Mission") ||
					animationState.name.StartsWith("MoveRun") ||
					animationState.name.StartsWith("MoveBreak") ||
					animationState.name.StartsWith("Ex"))
				{
					removeClipNames.Add(animationState.name);
				}
			}
			// Names are collected first and removed afterwards, because the Animation is being
			// enumerated in the loop above.
			for (int i = 0 ; i < removeClipNames.Count ; ++i) 
			{
				this.myAnimation.RemoveClip(removeClipNames[i]);
			}
		}
		else
		{
			// Field case: removes only the "_"-prefixed Act, Jump and Move clips, leaving the
			// unprefixed gameplay set.
			this.animationPrefix = string.Empty;
			List<string> removeClipNames = new List<string>();
			foreach (AnimationState animationState in this.myAnimation) 
			{
				if(animationState.name.StartsWith("_Act") || 
					animationState.name.StartsWith("_Jump") ||
					animationState.name.StartsWith("_Move"))
				{
					removeClipNames.Add(animationState.name);
				}
			}
			for (int i = 0 ; i < removeClipNames.Count ; ++i) 
			{
				this.myAnimation.RemoveClip(removeClipNames[i]);
			}
		}
		
		// Layers are matched with Contains, so prefixed and unprefixed variants get the same
		// layer. Order matters: ActIdle is checked before the general Act case. A higher layer
		// takes weight before lower ones, so a hurt clip (50) overrides a combo attack (30). Atk
		// clips without "Combo" keep their existing layer.
		foreach(AnimationState animState in myAnimation)
		{
			if(animState.name.Contains("Act"))
			{
				if(animState.name.Contains("ActIdle"))
				{
					animState.layer = 1;
				}
				else if(animState.name.Contains("ActDodge") || animState.name.Contains("ActBlock"))
				{
					animState.layer = 40;
				}
				else if(animState.name.Contains("ActHurt"))
				{
					animState.layer = 50;
				}
				else if(animState.name.Contains("ActBounce"))
				{
					// For example, "ActBounceForwardEnd" goes to 55 and "ActBounceForward" to 56.
					if(animState.name.Contains("End"))
					{
						animState.layer = 55;
					}
					else
					{
						animState.layer = 56;
					}
				}
				else if(animState.name.Contains("ActFall"))
				{
					animState.layer = 60;
				}
				else if(animState.name.Contains("ActAwake"))
				{
					animState.layer = 70;
				}
				else
				{
					animState.layer = 2;
				}
			}
			else if(animState.name.Contains("Move"))
			{
				if(animState.name.Contains("MoveBreak"))
				{
					animState.layer = 10;
				}
				else
				{
					animState.layer = 11;
				}
			}
			else if(animState.name.Contains("Jump"))
			{
				if(animState.name.Contains("JumpLand"))
				{
					animState.layer = 20;
				}
				else
				{
					animState.layer = 21;
				}
			}
			else if(animState.name.Contains("Atk") && animState.name.Contains("Combo"))
			{
				animState.layer = 30;
			}
		}
		this.myAnimation.SyncLayer(5);
		
		this.faceBlinkOffsetTime = UnityEngine.Random.Range(0.0f, 3.0f);
		
		// Clips keep advancing while renderers are off screen, so clip time stays aligned with the
		// real-time coroutines that wait for clip lengths.
		this.myAnimation.cullingType = AnimationCullingType.AlwaysAnimate;
		// Preview and any other mode have no case here, so they start with no clip and keep the
		// default Idle state.
		switch(this.chaDirector.mode)
		{
			case ChaDirector.modes.Play:
				this.myAnimation.Play(this.animationPrefix + "ActIdle");
				this.currentClip = this.animationPrefix + "ActIdle";
				this.state = ChaAnimation.states.Idle;
				break;
			case ChaDirector.modes.Guest:
				this.myAnimation.Play(this.animationPrefix + "ActIdle");
				this.currentClip = this.animationPrefix + "ActIdle";
				this.state = ChaAnimation.states.Idle;
				break;
			case ChaDirector.modes.SelectStage:
				this.myAnimation.Play("LobbySSIdle");
				this.currentClip = "LobbySSIdle";
				this.state = ChaAnimation.states.Idle;
				break;
			case ChaDirector.modes.CostumeStage:
				this.myAnimation.Play("CostumeIdlePS");
				this.currentClip = "CostumeIdlePS";
				this.state = ChaAnimation.states.Idle;
				break;
		}
		
		this.relaxDuration = UnityEngine.Random.Range(6.0f, 9.0f);
	}
	
	/// <summary>
	/// Runs nothing until the director reports ready. In Play mode it chooses the face from the
	/// state range; in Guest mode it only times lobby relaxes; in Preview mode it only blinks.
	/// </summary>
	void FixedUpdate()
	{
		if(this.chaDirector.mode == ChaDirector.modes.Play)
		{
			if(this.chaDirector.isReady == false)
			{
				return;
			}
			// Only Idle blinks. Relax clips start only when this character is also in the lobby
			// and has idled past relaxDuration.
			if(this.state == ChaAnimation.states.Idle)
			{
				this.setEmotionBlink();
				if(ClientManager.stayInLobby == true && ((Time.time - this.currentClipStartTime) > this.relaxDuration))
				{
					this.relaxDuration = UnityEngine.Random.Range(6.0f, 9.0f);
					this.actRelax();
				}
			}
			else if(this.state >= ChaAnimation.states.Hurt && this.state < ChaAnimation.states.Fall)
			{
				this.setEmotion(DataBaseCharacter.emotions.Hurt);
			}
			else if((this.state >= ChaAnimation.states.Fall && this.state < ChaAnimation.states.Awake) || this.state == ChaAnimation.states.Dead)
			{
				this.setEmotion(DataBaseCharacter.emotions.CloseEye);
			}
			else
			{
				this.setEmotion(DataBaseCharacter.emotions.Normal);
			}
			return;
		}
		else if(this.chaDirector.mode == ChaDirector.modes.Guest)
		{
			if(this.chaDirector.isReady == false)
			{
				return;
			}
			// Guest mode never changes the face texture. Outside the lobby it returns without any
			// animation work.
			if(this.state == ChaAnimation.states.Idle)
			{
				if(ClientManager.stayInLobby == false)
				{
					return;
				}
				if((Time.time - this.currentClipStartTime) > this.relaxDuration)
				{
					this.relaxDuration = UnityEngine.Random.Range(4.0f, 7.0f);
					this.actRelax();
					return;
				}
			}
		}
		else if(this.chaDirector.mode == ChaDirector.modes.CostumeStage)
		{
			if(this.chaDirector.isReady == false)
			{
				return;
			}
			return;
		}
		else if(this.chaDirector.mode == ChaDirector.modes.Preview)
		{
			if(this.chaDirector.isReady == false)
			{
				return;
			}
			this.setEmotionBlink();
		}
	}
	
	/// <summary>
	/// Plays the stage-select idle clip at once, with no blend and no scheduled follow-up.
	/// </summary>
	public void actLobbySSIdle()
	{
		this.state = ChaAnimation.states.Idle;
		this.currentClip = "LobbySSIdle";
		this.myAnimation.Play(this.currentClip, PlayMode.StopAll);
	}
	
	/// <summary>
	/// After the full length of the selected clip, sends actLobbySSIdle if the state is still Idle
	/// and no newer schedule has replaced the id.
	/// </summary>
	public void actLobbySSSelect()
	{
		this.state = ChaAnimation.states.Idle;
		this.currentClip = "LobbySSSelected";
		this.myAnimation.Play(this.currentClip, PlayMode.StopAll);
		this.currentCallbackId = Callback.GenerateId(this.currentCallbackId, 1000000);
		base.StartCoroutine(this.animationCallback((this.myAnimation[this.currentClip]).length, "actLobbySSIdle", ChaAnimation.states.Idle, this.currentCallbackId));
	}
	
	public void actLobbyOSIdle()
	{
		this.state = ChaAnimation.states.Idle;
		this.currentClip = "LobbyOSIdle";
		this.myAnimation.CrossFade(this.currentClip, ChaAnimation.timeBlendAnim, PlayMode.StopAll);
	}
	
	/// <summary>
	/// Returns to LobbyOSIdle one blend time before the clip ends. For example, a 3 s clip
	/// schedules the return at 2.8 s.
	/// </summary>
	public void actLobbyOSRelax()
	{
		this.state = ChaAnimation.states.Relax;
		this.currentClip = "LobbyOSRelax";
		this.myAnimation.CrossFade(this.currentClip, ChaAnimation.timeBlendAnim, PlayMode.StopAll);
		this.currentCallbackId = Callback.GenerateId(this.currentCallbackId, 1000000);
		base.StartCoroutine(this.animationCallback((this.myAnimation[this.currentClip]).length - ChaAnimation.timeBlendAnim, "actLobbyOSIdle", ChaAnimation.states.Relax, this.currentCallbackId));
	}
	
	/// <summary>
	/// Repeat calls while Inspect is active are ignored, so the clip is not restarted by repeated
	/// input.
	/// </summary>
	public void actLobbyOSInspect()
	{
		if(this.state == ChaAnimation.states.Inspect)
		{
			return;
		}
		this.state = ChaAnimation.states.Inspect;
		this.currentClip = "LobbyOSInspect";
		bool isPlaying = this.myAnimation.IsPlaying(this.currentClip);
		// CrossFade on a clip that is already playing would continue it. Queuing with PlayNow
		// starts a fresh copy from the beginning instead.
		if(isPlaying == true)
		{
			this.myAnimation.CrossFadeQueued(this.currentClip, ChaAnimation.timeBlendAnim, QueueMode.PlayNow);
		}
		else
		{
			this.myAnimation.CrossFade(this.currentClip, ChaAnimation.timeBlendAnim, PlayMode.StopAll);
		}
		
		this.currentCallbackId = Callback.GenerateId(this.currentCallbackId, 1000000);
		base.StartCoroutine(this.animationCallback((this.myAnimation[this.currentClip]).length - ChaAnimation.timeBlendAnim, "actLobbyOSIdle", ChaAnimation.states.Inspect, this.currentCallbackId));
	}
	
	public void actCostumeIdle()
	{
		this.state = ChaAnimation.states.Idle;
		this.currentClip = "CostumeIdlePS";
		this.myAnimation.CrossFade(this.currentClip, ChaAnimation.timeBlendAnim, PlayMode.StopAll);
	}
	
	public void actCostumeRelax()
	{
		this.state = ChaAnimation.states.Relax;
		this.currentClip = "CostumeRelax";
		this.myAnimation.CrossFade(this.currentClip, ChaAnimation.timeBlendAnim, PlayMode.StopAll);
		this.currentCallbackId = Callback.GenerateId(this.currentCallbackId, 1000000);
		base.StartCoroutine(this.animationCallback((this.myAnimation[this.currentClip]).length - ChaAnimation.timeBlendAnim, "actCostumeIdle", ChaAnimation.states.Relax, this.currentCallbackId));
	}
	
	public void playCostumeIdleMercenary()
	{
		this.state = ChaAnimation.states.Idle;
		this.currentClip = "CostumeIdleMerc";
		this.myAnimation.Play(this.currentClip, PlayMode.StopAll);
	}
	
	public void playCostumeIdle()
	{
		this.state = ChaAnimation.states.Idle;
		this.currentClip = "CostumeIdlePS";
		this.myAnimation.Play(this.currentClip, PlayMode.StopAll);
	}
	
	/// <summary>
	/// Random.Range with ints excludes the upper bound, so the clip is "MissionComplete1" or
	/// "MissionComplete2". Returns that clip's length and sends actIdle when it ends if the state
	/// is still MissionComplete.
	/// </summary>
	public float actMissionComplete()
	{
		float playTime = 0f;
		this.state = ChaAnimation.states.MissionComplete;
		this.currentClip = "MissionComplete" + Convert.ToString(UnityEngine.Random.Range(1, 3));
		this.currentCallbackId = Callback.GenerateId(this.currentCallbackId, 1000000);
		this.myAnimation.CrossFade(this.currentClip, ChaAnimation.timeBlendAnim, PlayMode.StopAll);
		base.StartCoroutine(this.animationCallback((this.myAnimation[this.currentClip]).length, "actIdle", ChaAnimation.states.MissionComplete, this.currentCallbackId));
		return playTime = (this.myAnimation[this.currentClip]).length;
	}
	
	/// <summary>
	/// Only resets the curve clock and curves for the named clip; nothing is played here.
	/// </summary>
	public void actorPlayAnimation(string animationClipName)
	{
		this.currentClip = animationClipName;
	}
	
	/// <summary>
	/// Coroutine that the caller must start. It plays idle at once, then after 0.4 s cross-fades
	/// the same clip.
	/// </summary>
	public IEnumerator actIdleFirstAppear()
	{
		this.state = ChaAnimation.states.Idle;
		this.chaDirector.syncStationaryStartTime = Time.time;
		this.currentClip = this.animationPrefix + "ActIdle";
		this.myAnimation.Play(this.currentClip, PlayMode.StopAll);
		yield return new UnityEngine.WaitForSeconds(0.4f);
		this.myAnimation.CrossFade(this.currentClip, ChaAnimation.timeBlendAnim, PlayMode.StopAll);
	}
	
	public void actIdle()
	{
		this.actIdle(0.0f);
	}
	/// <summary>
	/// Does nothing except clear isWaiting when already Idle. The stationary timestamp is not reset
	/// when coming from Emotion. The fade lasts 0.2 s plus the extra time; for example,
	/// actIdle(0.1f) fades over 0.3 s.
	/// </summary>
	public void actIdle(float additiveBlendTime)
	{
		this.chaDirector.isWaiting = false;
		if(this.state != ChaAnimation.states.Idle)
		{
			if(this.state != ChaAnimation.states.Emotion)
			{
				this.chaDirector.syncStationaryStartTime = Time.time;
			}
			// Leaving Emotion through this setter schedules removal of the emotion clips.
			this.state = ChaAnimation.states.Idle;
			this.currentClip = this.animationPrefix + "ActIdle";
			this.myAnimation.CrossFade(this.currentClip, (ChaAnimation.timeBlendAnim + additiveBlendTime), PlayMode.StopAll);
		}
	}
	
	/// <summary>
	/// Like actIdle, but it always resets the stationary timestamp and switches without a blend.
	/// </summary>
	public void actRespawn()
	{
		this.chaDirector.isWaiting = false;
		if(this.state != ChaAnimation.states.Idle)
		{
			this.chaDirector.syncStationaryStartTime = Time.time;
			this.state = ChaAnimation.states.Idle;
			this.currentClip = this.animationPrefix + "ActIdle";
			this.myAnimation.Play(this.currentClip, PlayMode.StopAll);
		}
	}
	
	public void actRelax()
	{
		this.state = ChaAnimation.states.Relax;
		// Random.Range(0, 4) gives 0 to 3, so the clip is one of "ActRelax0" to "ActRelax3" with
		// the current prefix.
		this.currentClip = this.animationPrefix + "ActRelax" + Convert.ToString(UnityEngine.Random.Range(0, 4));
		this.currentCallbackId = Callback.GenerateId(this.currentCallbackId, 1000000);
		bool isPlaying = this.myAnimation.IsPlaying(this.currentClip);
		if(isPlaying == true)
		{
			// Same clip already playing: a queued copy with zero fade restarts it at once.
			this.myAnimation.CrossFadeQueued(this.currentClip, 0f, QueueMode.PlayNow);
		}
		else
		{
			this.myAnimation.CrossFade(this.currentClip, ChaAnimation.timeBlendAnim, PlayMode.StopAll);
		}
		// Returns to idle after the full clip length, only if the state is still Relax.
		base.StartCoroutine(this.animationCallback((this.myAnimation[this.currentClip]).length, "actRelaxToIdle", ChaAnimation.states.Relax, this.currentCallbackId));
	}
	
	public void actRelaxToIdle()
	{
		this.state = ChaAnimation.states.Idle;
		this.currentClip = this.animationPrefix + "ActIdle";
		this.myAnimation.CrossFade(this.currentClip, ChaAnimation.timeBlendAnim, PlayMode.StopAll);
	}

	/// <summary>
	/// Does nothing when the new type equals the current emotion's type. Otherwise it removes the
	/// pre and loop clips after the delay and moves a weapon held in Ready back to carry.
	/// currentEmotionData is left as it is.
	/// </summary>
	public void actEmotionClear(Emotion.Types newEmotion, float removeClipDelay)
	{
		if(!(currentEmotionData == null))
		{
			if(newEmotion== currentEmotionData.type)
			{
				return;
			}
			
			if(!(currentEmotionData.preAnimation == null))
			{
				StartCoroutine(actEmotionClearClip(currentEmotionData.preAnimation.name, removeClipDelay, currentEmotionData.type));
			}
			
			if(!(currentEmotionData.loopAnimation == null))
			{
				StartCoroutine(actEmotionClearClip(currentEmotionData.loopAnimation.name, removeClipDelay, currentEmotionData.type));
			}
			
			if(currentEmotionData.weaponAttachType == ChaCustom.weaponAttachTypes.Ready)
			{
				chaCustom.attachWeaponSwapToCarry();
			}
		}
	}

	/// <summary>
	/// After the delay, removes the clip unless the current emotion now has the cleared type again;
	/// this keeps a clip that was just re-selected. The null lookup skips clips that are already
	/// gone.
	/// </summary>
	private IEnumerator actEmotionClearClip(string clipName, float delay, Emotion.Types type)
	{
		yield return new WaitForSeconds(delay);
		if(currentEmotionData != null)
		{
			if(currentEmotionData.type != type)
			{
				if(myAnimation[clipName] != null)
				{
					myAnimation.RemoveClip(clipName);
				}
			}
		}
		else
		{
			if(myAnimation[clipName] != null)
			{
				myAnimation.RemoveClip(clipName);
			}
		}
	}
	
	/// <summary>
	/// Requires currentEmotionData to be non-null. Missing clips are added to the Animation first.
	/// Once mode plays the pre clip and sends actIdle 0.2 s before its end. With a pre clip, it
	/// plays that clip and then actEmotionToLoop. Otherwise it plays only the loop clip, with no
	/// follow-up.
	/// </summary>
	public void actEmotion()
	{
		this.state = ChaAnimation.states.Emotion;
		if(this.currentEmotionData.preAnimation != null && this.myAnimation[this.currentEmotionData.preAnimation.name] == null)
		{
			this.myAnimation.AddClip(this.currentEmotionData.preAnimation, this.currentEmotionData.preAnimation.name);
		}
		if(this.currentEmotionData.loopAnimation != null && this.myAnimation[this.currentEmotionData.loopAnimation.name] == null)
		{
			this.myAnimation.AddClip(this.currentEmotionData.loopAnimation, this.currentEmotionData.loopAnimation.name);
		}
		// Once mode reads preAnimation.name without a null check, so emotions in this mode need a
		// pre clip.
		if(this.currentEmotionData.animationMode == Emotion.Modes.Once)
		{
			this.currentClip = this.currentEmotionData.preAnimation.name;
			this.currentCallbackId = Callback.GenerateId(this.currentCallbackId, 1000000);
			// With the weapon Ready, clips switch instantly instead of cross-fading.
			if(this.currentEmotionData.weaponAttachType == ChaCustom.weaponAttachTypes.Ready)
			{
				bool isPlaying = this.myAnimation.IsPlaying(this.currentClip);
				if(isPlaying == true)
				{
					this.myAnimation.PlayQueued(this.currentClip, QueueMode.PlayNow, PlayMode.StopAll);
				}
				else
				{
					this.myAnimation.Play(this.currentClip, PlayMode.StopAll);
				}
			}
			else
			{
				bool isPlaying = this.myAnimation.IsPlaying(this.currentClip);
				if(isPlaying == true)
				{
					this.myAnimation.CrossFadeQueued(this.currentClip, ChaAnimation.timeBlendAnim, QueueMode.PlayNow, PlayMode.StopAll);
				}
				else
				{
					this.myAnimation.CrossFade(this.currentClip, ChaAnimation.timeBlendAnim, PlayMode.StopAll);
				}
			}
			base.StartCoroutine(this.animationCallback((this.myAnimation[this.currentClip].length - 0.2f), "actIdle", ChaAnimation.states.Emotion, this.currentCallbackId));
		}
		else if(this.currentEmotionData.preAnimation != null)
		{
			this.currentClip = this.currentEmotionData.preAnimation.name;
			this.currentCallbackId = Callback.GenerateId(this.currentCallbackId, 1000000);
			if(this.currentEmotionData.weaponAttachType == ChaCustom.weaponAttachTypes.Ready)
			{
				bool isPlaying = this.myAnimation.IsPlaying(this.currentClip);
				if(isPlaying == true)
				{
					this.myAnimation.PlayQueued(this.currentClip, QueueMode.PlayNow, PlayMode.StopAll);
				}
				else
				{
					this.myAnimation.Play(this.currentClip, PlayMode.StopAll);
				}
			}
			else
			{
				bool isPlaying = this.myAnimation.IsPlaying(this.currentClip);
				if(isPlaying == true)
				{
					this.myAnimation.CrossFadeQueued(this.currentClip, ChaAnimation.timeBlendAnim, QueueMode.PlayNow, PlayMode.StopAll);
				}
				else
				{
					this.myAnimation.CrossFade(this.currentClip, ChaAnimation.timeBlendAnim, PlayMode.StopAll);
				}
			}
			// Hands over to the loop clip at the pre clip's full length, provided the state is
			// still Emotion and the id is unchanged.
			base.StartCoroutine(this.animationCallback((this.myAnimation[this.currentClip].length), "actEmotionToLoop", ChaAnimation.states.Emotion, this.currentCallbackId));
		}
		else
		{
			this.currentClip = this.currentEmotionData.loopAnimation.name;
			if(this.currentEmotionData.weaponAttachType == ChaCustom.weaponAttachTypes.Ready)
			{
				bool isPlaying = this.myAnimation.IsPlaying(this.currentClip);
				if(isPlaying == true)
				{
					this.myAnimation.PlayQueued(this.currentClip, QueueMode.PlayNow, PlayMode.StopAll);
				}
				else
				{
					this.myAnimation.Play(this.currentClip, PlayMode.StopAll);
				}
			}
			else
			{
				bool isPlaying = this.myAnimation.IsPlaying(this.currentClip);
				if(isPlaying == true)
				{
					this.myAnimation.CrossFadeQueued(this.currentClip, ChaAnimation.timeBlendAnim, QueueMode.PlayNow, PlayMode.StopAll);
				}
				else
				{
					this.myAnimation.CrossFade(this.currentClip, ChaAnimation.timeBlendAnim, PlayMode.StopAll);
				}
			}
		}
	}
	
	/// <summary>
	/// Reached only through SendMessage from animationCallback. It requires a loop clip on the
	/// current emotion.
	/// </summary>
	private void actEmotionToLoop()
	{
		this.state = ChaAnimation.states.Emotion;
		this.currentClip = this.currentEmotionData.loopAnimation.name;
		if(this.currentEmotionData.weaponAttachType == ChaCustom.weaponAttachTypes.Ready)
		{
			bool isPlaying = this.myAnimation.IsPlaying(this.currentClip);
			if(isPlaying == true)
			{
				this.myAnimation.PlayQueued(this.currentClip, QueueMode.PlayNow);
			}
			else
			{
				this.myAnimation.Play(this.currentClip, PlayMode.StopAll);
			}
		}
		else
		{
			bool isPlaying = this.myAnimation.IsPlaying(this.currentClip);
			if(isPlaying == true)
			{
				this.myAnimation.CrossFadeQueued(this.currentClip, ChaAnimation.timeBlendAnim, QueueMode.PlayNow);
			}
			else
			{
				this.myAnimation.CrossFade(this.currentClip, ChaAnimation.timeBlendAnim, PlayMode.StopAll);
			}
		}
	}
	
	/// <summary>
	/// Returns early while already RunMax, so repeated calls leave the running clip alone.
	/// </summary>
	public void moveRun()
	{
		if(this.state == ChaAnimation.states.RunMax)
		{
			return;
		}
		this.state = ChaAnimation.states.RunMax;
		this.currentClip = this.animationPrefix + "MoveRunMax";
		this.myAnimation.CrossFade(this.currentClip, ChaAnimation.timeBlendAnim, PlayMode.StopAll);
	}
	
	/// <summary>
	/// Sets the stationary timestamp and uses a slower 0.28 s fade. Sends actIdle after the clip
	/// length if the state is still MoveBreak.
	/// </summary>
	public void moveBreak()
	{
		this.state = ChaAnimation.states.MoveBreak;
		this.chaDirector.syncStationaryStartTime = Time.time;
		this.currentClip = this.animationPrefix + "MoveBreak";
		this.currentCallbackId = Callback.GenerateId(this.currentCallbackId, 1000000);
		bool isClipPlaying = this.myAnimation.IsPlaying(this.currentClip);
		// Stopping first makes the cross-fade restart the break clip from its beginning instead of
		// continuing it.
		if(isClipPlaying == true)
		{
			this.myAnimation.Stop(this.currentClip);
			this.myAnimation.CrossFade(this.currentClip, 0.28f, PlayMode.StopAll);
		}
		else
		{
			this.myAnimation.CrossFade(this.currentClip, 0.28f, PlayMode.StopAll);
		}
		base.StartCoroutine(this.animationCallback((this.myAnimation[this.currentClip]).length, "actIdle", ChaAnimation.states.MoveBreak, this.currentCallbackId));
	}
	
	/// <summary>
	/// Uses no prefix and no blend, and schedules nothing.
	/// </summary>
	public void moveSprint()
	{
		this.state = ChaAnimation.states.SpecialMoveSprint;
		this.currentClip = "MoveSprint";
		this.myAnimation.Play(this.currentClip, PlayMode.StopAll);
	}
	
	public void moveFloat()
	{
		this.state = ChaAnimation.states.SpecialMoveFloat;
		this.currentClip = this.animationPrefix + "MoveFloat";
		this.myAnimation.CrossFade(this.currentClip, ChaAnimation.timeBlendAnim, PlayMode.StopAll);
	}
	
	public void jumpStart()
	{
		this.state = ChaAnimation.states.Jump;
		this.myAnimation.CrossFade(this.animationPrefix + "JumpUpMax", 0.12f, PlayMode.StopAll);
	}
	
	/// <summary>
	/// Called repeatedly with blendFactor between 0 and 1; weights are applied with zero fade.
	/// Rising: Up gets 1−b, Mid gets b, Down gets 0. Falling: Up gets 0, Mid gets b, Down gets 1−b.
	/// For example, b = 0.3 while falling gives Mid 0.3 and Down 0.7.
	/// </summary>
	public void jump(float blendFactor)
	{
		// The first frame of a jump from Action or one of the listed states fades the previous
		// clip out over 0.12 s.
		if(this.state != ChaAnimation.states.Jump)
		{
			if(this.state == ChaAnimation.states.Action)
			{
				base.StartCoroutine(this.jumpClearPreAnimation(this.currentClip, 0.12f));
			}
			else if(this.state == ChaAnimation.states.Idle || 
				this.state == ChaAnimation.states.Landing || 
				this.state == ChaAnimation.states.Hurt || 
				this.state == ChaAnimation.states.BounceForward || 
				this.state == ChaAnimation.states.BounceBackward || 
				this.state == ChaAnimation.states.Dodge || 
				this.state == ChaAnimation.states.SpecialMoveFloat)
			{
				base.StartCoroutine(this.jumpClearPreAnimation(this.currentClip, 0.12f));
			}
		}
		this.state = ChaAnimation.states.Jump;
		// On the second jump step while rising, only JumpUp2 is set to full weight; the other
		// weights keep their last values.
		if(this.chaDirector.jumpStep == 2 && this.chaDirector.isJumpingUp == true)
		{
			this.myAnimation.Blend(this.animationPrefix + "JumpUp2", 1f, 0f);
		}
		else
		{
			if(this.chaDirector.jumpStep == 2)
			{
				this.myAnimation.Blend(this.animationPrefix + "JumpUp2", 0f, 0f);
			}
			if(this.chaDirector.isJumpingUp == true)
			{
				this.myAnimation.Blend(this.animationPrefix + "JumpUpMax", 1f - blendFactor, 0f);
				this.myAnimation.Blend(this.animationPrefix + "JumpMidMax", blendFactor, 0f);
				this.myAnimation.Blend(this.animationPrefix + "JumpDownMax", 0f, 0f);
			}
			else
			{
				this.myAnimation.Blend(this.animationPrefix + "JumpUpMax", 0f, 0f);
				this.myAnimation.Blend(this.animationPrefix + "JumpMidMax", blendFactor, 0f);
				this.myAnimation.Blend(this.animationPrefix + "JumpDownMax", 1f - blendFactor, 0f);
			}
		}
	}
	
	/// <summary>
	/// Stops the faded clip only if the state is still Jump. If another action took over during the
	/// fade, that action may be using this clip, so it is left playing.
	/// </summary>
	private IEnumerator jumpClearPreAnimation(string clipName, float clearTime)
	{
		this.myAnimation.Blend(clipName, 0f, clearTime);
		yield return new UnityEngine.WaitForSeconds(clearTime);
		if(this.state == ChaAnimation.states.Jump)
		{
			this.myAnimation.Stop(clipName);
		}
	}
	
	/// <summary>
	/// Only the player hears the landing sound, at 30% of the configured effects volume. The clip
	/// is loaded from Resources on first use and whenever the surface changes.
	/// </summary>
	public void jumpLanding()
	{
		this.jumpLandingApply(this.animationPrefix + "JumpLand");
		if(this.chaDirector.isPlayer == true)
		{
			if(this.sfxLandingClip == null || this.sfxLandingSurface != this.chaDirector.surface)
			{
				this.sfxLandingSurface = this.chaDirector.surface;
				AudioClip landingClip = Resources.Load("Efx/Move/SFX/sfxMove_Landing") as AudioClip;
				this.sfxLandingClip = landingClip;
			}
			AudioSource.PlayClipAtPoint(this.sfxLandingClip, this.chaDirector.transform.position, (Config.userConfig.sfxVolume * 0.3f));
		}
	}
	
	public void jumpActionLanding(string landingOverrideAnimationName)
	{
		string animationName = this.animationPrefix + "JumpLand";
		// An empty override falls back to the prefixed "JumpLand" clip.
		if(landingOverrideAnimationName != String.Empty)
		{
			animationName = landingOverrideAnimationName;
		}
		this.jumpLandingApply(animationName);
	}
	
	/// <summary>
	/// Sends actIdle after the landing clip's length if the state is still Landing and the id is
	/// unchanged.
	/// </summary>
	public void jumpLandingApply(string animationName)
	{
		this.state = ChaAnimation.states.Landing;
		this.chaDirector.syncStationaryStartTime = Time.time;
		this.currentClip = animationName;
		this.currentCallbackId = Callback.GenerateId(this.currentCallbackId, 1000000);
		bool isClipPlaying = this.myAnimation.IsPlaying(this.currentClip);
		// A landing that is already playing is rewound to 0 and played without a blend, so
		// back-to-back landings restart it.
		if(isClipPlaying == true)
		{
			this.myAnimation[this.currentClip].normalizedTime = 0.0f;
			this.myAnimation.Play(this.currentClip, PlayMode.StopAll);
		}
		else
		{
			this.myAnimation.CrossFade(this.currentClip, ChaAnimation.timeBlendAnim, PlayMode.StopAll);
		}
		base.StartCoroutine(this.animationCallback((this.myAnimation[this.currentClip]).length, "actIdle", ChaAnimation.states.Landing, this.currentCallbackId));
	}
	
	/// <summary>
	/// The clip must exist in the Animation. The post phase lasts length minus actPreDuration,
	/// floored at 0. For example, a 1.2 s clip with 0.5 s pre gives 0.7 s; a 1.5 s pre gives 0.
	/// </summary>
	public void attack(string animationClipName, float actPreDuration, bool enableChainCombo)
	{
		this.state = ChaAnimation.states.Action;
		this.chaDirector.syncStationaryStartTime = Time.time;
		this.currentClip = animationClipName;
		bool isPlaying = this.myAnimation.IsPlaying(this.currentClip);
		if(isPlaying == true)
		{
			this.myAnimation.PlayQueued(this.currentClip, QueueMode.PlayNow);
		}
		else
		{
			this.myAnimation.Play(this.currentClip, PlayMode.StopAll);
		}
		base.StopCoroutine("attackCallback");
		base.StopCoroutine("attackEndingCallback");
		// Regenerating the id makes any earlier attack or animation callback stale, whether or not
		// the StopCoroutine calls above caught it.
		this.currentCallbackId = Callback.GenerateId(this.currentCallbackId, 1000000);
		base.StartCoroutine(this.attackCallback(animationClipName, actPreDuration, Math.Max(0f, (this.myAnimation[this.currentClip]).length - actPreDuration), this.currentCallbackId, enableChainCombo));
	}
	
	/// <summary>
	/// Two-phase timer. After the pre phase it opens the action queue, and for a player with
	/// chaining it requests queued execution. It then takes a new id and waits the post phase. If
	/// nothing consumed the queue and no newer schedule exists, it either plays the action's end
	/// clip or resets to idle, and calls actFinish in both cases.
	/// </summary>
	private IEnumerator attackCallback(string clipName, float actPreDuration, float actPostDuration, int callbackId, bool enableChainCombo)
	{
		yield return new WaitForSeconds(actPreDuration);
		if(callbackId == this.currentCallbackId)
		{
			this.chaDirector.actQueueUsed = false;
			if(this.chaDirector.isPlayer == true && enableChainCombo == true)
			{
				this.chaDirector.actQueueExecute = true;
			}
			// This new id cancels other follow-ups scheduled with the previous id during the post
			// wait.
			this.currentCallbackId = Callback.GenerateId(this.currentCallbackId, 1000000);
			callbackId = this.currentCallbackId;
			yield return new UnityEngine.WaitForSeconds(actPostDuration);
			if(this.chaDirector.actQueueUsed == false && callbackId == this.currentCallbackId)
			{
				if(this.chaDirector.isActing == true)
				{
					// The end clip is used only when grounded and the action data flags one; its
					// own timer then returns to idle.
					if(this.chaControl.isGrounded == true && this.chaDirector.actCurrentData.animEndFlag == true)
					{
						this.currentClip = this.chaDirector.actCurrentData.animEnd;
						bool isClipPlaying = this.myAnimation.IsPlaying(this.currentClip);
						if(isClipPlaying == true)
						{
							this.myAnimation.CrossFadeQueued(this.currentClip, 0f, QueueMode.PlayNow);
						}
						else
						{
							this.myAnimation.CrossFade(this.currentClip, 0f, PlayMode.StopAll);
						}
						this.currentCallbackId = Callback.GenerateId(this.currentCallbackId, 1000000);
						base.StartCoroutine(this.attackEndingCallback(this.currentClip, (this.myAnimation[this.currentClip]).length, this.currentCallbackId));
					}
					else
					{
						this.chaDirector.moveReset();
						// Run clips are looked up without a prefix, so only the field-named
						// variants are stopped.
						bool isPlayingRunMin = this.myAnimation.IsPlaying("MoveRunMin");				
						bool isPlaying = this.myAnimation.IsPlaying("MoveRunMax");
						if(isPlayingRunMin || isPlaying)
						{
							this.myAnimation.Stop("MoveRunMin");
							this.myAnimation.Stop("MoveRunMax");
						}
						if(this.chaDirector.isPlayer == true || this.chaDirector.isMercenary == true)
						{
							this.chaDirector.idleApply(0.1f);
						}
					}
				}
				this.chaDirector.actFinish();
			}
		}
	}
	
	/// <summary>
	/// After the end clip's length, returns to idle with an extra 0.1 s blend, but only if no newer
	/// schedule exists and the state is still Action.
	/// </summary>
	private IEnumerator attackEndingCallback(string animationClipName, float waitTime, int callbackId)
	{
		yield return new WaitForSeconds(waitTime);
		if(callbackId == this.currentCallbackId)
		{
			if(this.state != ChaAnimation.states.Action)
			{
				yield break;
			}
			this.chaDirector.moveReset();
			this.chaDirector.idleApply(0.1f);
		}
	}
	
	/// <summary>
	/// Starts or restarts the charge clip but schedules no follow-up; the caller must move on to
	/// another action.
	/// </summary>
	public void attackCharge(string animationClipName)
	{
		this.state = ChaAnimation.states.Action;
		this.chaDirector.syncStationaryStartTime = Time.time;
		this.currentClip = animationClipName;
		bool isPlaying = this.myAnimation.IsPlaying(this.currentClip);
		if(isPlaying == true)
		{
			this.myAnimation.PlayQueued(this.currentClip, QueueMode.PlayNow);
		}
		else
		{
			this.myAnimation.Play(this.currentClip, PlayMode.StopAll);
		}
	}
	
	/// <summary>
	/// Plays instantly with no follow-up; actDodgeEnd finishes the dodge.
	/// </summary>
	public void actDodge()
	{
		this.currentClip = "ActDodge";
		this.state = ChaAnimation.states.Dodge;
		this.myAnimation.Play(this.currentClip, PlayMode.StopAll);
	}
	
	/// <summary>
	/// Uses the BounceEnd state so that FixedUpdate shows the hurt face. actIdle fires at 80% of
	/// the JumpDownMax length; for example, a 0.5 s clip returns at 0.4 s.
	/// </summary>
	public void actDodgeEnd()
	{
		this.currentClip = this.animationPrefix + "JumpDownMax";
		this.state = ChaAnimation.states.BounceEnd;
		this.chaDirector.syncStationaryStartTime = Time.time;
		this.currentCallbackId = Callback.GenerateId(this.currentCallbackId, 1000000);
		this.myAnimation.CrossFade(this.currentClip, ChaAnimation.timeBlendAnim, PlayMode.StopAll);
		base.StartCoroutine(this.animationCallback((this.myAnimation[this.currentClip]).length * 0.8f, "actIdle", ChaAnimation.states.BounceEnd, this.currentCallbackId));
	}
	
	public void actBlockGround()
	{
		this.currentClip = "ActBlockGround";
		this.state = ChaAnimation.states.Block;
		this.myAnimation.CrossFade(this.currentClip, 0.125f, PlayMode.StopAll);
	}
	
	public void actBlockAir()
	{
		this.currentClip = "ActBlockAir";
		this.state = ChaAnimation.states.Block;
		this.myAnimation.CrossFade(this.currentClip, 0.125f, PlayMode.StopAll);
	}
	
	/// <summary>
	/// For the player, the state is always Hurt and the clip follows the controller's grounded
	/// flag. For others, only flags exactly equal to Below choose the ground clip, so combined
	/// flags such as Below with Sides take the air branch.
	/// </summary>
	public void actHurt(CollisionFlags collisionFlags)
	{
		if(this.chaDirector.isPlayer == true)
		{
			this.state = ChaAnimation.states.Hurt;
			bool isGrounded = this.chaControl.isGrounded;
			if(isGrounded == true)
			{
				this.currentClip = "ActHurtGround";
				bool isPlaying = this.myAnimation.IsPlaying(this.currentClip);
				if(isPlaying == true)
				{
					this.myAnimation.PlayQueued(this.currentClip, QueueMode.PlayNow);
				}
				else
				{
					this.myAnimation.Play(this.currentClip, PlayMode.StopAll);
				}
			}
			else
			{
				this.currentClip = "ActHurtAir";
				bool isPlaying = this.myAnimation.IsPlaying(this.currentClip);
				if(isPlaying == true)
				{
					this.myAnimation.PlayQueued(this.currentClip, QueueMode.PlayNow);
				}
				else
				{
					this.myAnimation.Play(this.currentClip, PlayMode.StopAll);
				}
			}
		}
		else
		{
			if(collisionFlags == CollisionFlags.Below)
			{
				this.state = ChaAnimation.states.HurtGround;
				this.currentClip = "ActHurtGround";
				bool isPlaying = this.myAnimation.IsPlaying(this.currentClip);
				if(isPlaying == true)
				{
					this.myAnimation.PlayQueued(this.currentClip, QueueMode.PlayNow);
				}
				else
				{
					this.myAnimation.Play(this.currentClip, PlayMode.StopAll);
				}
			}
			else
			{
				this.state = ChaAnimation.states.HurtAir;
				this.currentClip = "ActHurtAir";
				bool isPlaying = this.myAnimation.IsPlaying(this.currentClip);
				if(isPlaying == true)
				{
					this.myAnimation.PlayQueued(this.currentClip, QueueMode.PlayNow);
				}
				else
				{
					this.myAnimation.Play(this.currentClip, PlayMode.StopAll);
				}
			}
		}
	}
	
	public void actBounce(bounceDirections direction)
	{
		if(direction == bounceDirections.Forward)
		{
			this.state = ChaAnimation.states.BounceForward;
		}
		else
		{
			this.state = ChaAnimation.states.BounceBackward;
		}
		this.currentClip = "ActBounce" + direction.ToString();
		bool isPlaying = this.myAnimation.IsPlaying(this.currentClip);
		if(isPlaying == true)
		{
			this.myAnimation.PlayQueued(this.currentClip, QueueMode.PlayNow);
		}
		else
		{
			this.myAnimation.Play(this.currentClip, PlayMode.StopAll);
		}
	}
	
	/// <summary>
	/// A previous state of BounceForward picks the forward end clip; any other previous state picks
	/// the backward one. Both timers share one id: the effect fires at 20% of the length and idle
	/// at 80%. For example, a 1 s clip gives 0.2 s and 0.8 s.
	/// </summary>
	public void actBounceEnd()
	{
		ChaAnimation.states previousState = this.state;
		if(previousState == ChaAnimation.states.BounceForward)
		{
			this.currentClip = "ActBounceForwardEnd";
		}
		else
		{
			this.currentClip = "ActBounceBackwardEnd";
		}
		this.state = ChaAnimation.states.BounceEnd;
		this.chaDirector.syncStationaryStartTime = Time.time;
		this.currentCallbackId = Callback.GenerateId(this.currentCallbackId, 1000000);
		this.myAnimation.CrossFade(this.currentClip, ChaAnimation.timeBlendAnim, PlayMode.StopAll);
		base.StartCoroutine(this.animationEffectCallback((this.myAnimation[this.currentClip]).length * 0.2f, "efxBounceEnd", ChaAnimation.states.BounceEnd, this.currentCallbackId));
		base.StartCoroutine(this.animationCallback((this.myAnimation[this.currentClip]).length * 0.8f, "actIdle", ChaAnimation.states.BounceEnd, this.currentCallbackId));
	}
	
	/// <summary>
	/// Regenerates the id first, so pending follow-ups are dropped before the backward bounce clip
	/// plays.
	/// </summary>
	public void actRaise()
	{
		this.currentCallbackId = Callback.GenerateId(this.currentCallbackId, 1000000);
		this.state = ChaAnimation.states.BounceBackward;
		this.currentClip = "ActBounceBackward";
		bool isPlaying = this.myAnimation.IsPlaying(this.currentClip);
		if(isPlaying == true)
		{
			this.myAnimation.PlayQueued(this.currentClip, QueueMode.PlayNow);
		}
		else
		{
			this.myAnimation.Play(this.currentClip, PlayMode.StopAll);
		}
	}
	
	/// <summary>
	/// The direction follows the previous state: BounceForward falls forward, anything else
	/// backward. fallCallback is not tied to the callback id or the state.
	/// </summary>
	public void actFall(int fallFromBounceStyle)
	{
		ChaAnimation.states previousState = this.state;
		if(previousState == ChaAnimation.states.BounceForward)
		{
			this.state = ChaAnimation.states.FallForward;
			this.currentClip = "ActFallForward";
		}
		else
		{
			this.state = ChaAnimation.states.FallBackward;
			this.currentClip = "ActFallBackward";
		}
		this.myAnimation.CrossFade(this.currentClip, ChaAnimation.timeBlendAnim, PlayMode.StopAll);
		base.StartCoroutine(this.fallCallback(this.currentClip, (this.myAnimation[this.currentClip]).length, fallFromBounceStyle));
	}
	
	/// <summary>
	/// After the fall clip, either marks the director dead and starts the continue prompt on
	/// UIPlay.main, or waits fallDelay and only logs an error if the director is dead. It does not
	/// call actAwake.
	/// </summary>
	private IEnumerator fallCallback(string clipName, float delayTime, int fallFromBounceStyle)
	{
		yield return new WaitForSeconds(delayTime);
		if(this.chaDirector.bounceDeadFlag == true)
		{
			this.chaDirector.isDead = true;
			this.chaDirector.isFalling = false;
			this.chaDirector.syncStationaryStartTime = Time.time;
			UIPlay.main.StartCoroutine(UIPlay.main.continueTrigger(true));
		}
		else
		{
			if(fallFromBounceStyle == 2)
			{
				yield return new WaitForSeconds(ChaDirector.fallDelay);
				if(this.chaDirector.isDead == true)
				{
					DebugX.LogError("Request Fall -> Awake on isDead State");
				}
			}
			else
			{
				yield return new WaitForSeconds(ChaDirector.fallDelay);
				if(this.chaDirector.isDead == true)
				{
					DebugX.LogError("Request Fall -> Awake on isDead State");
				}
			}
		}
	}
	
	/// <summary>
	/// Falls forward with no timer, so a later actAwake chooses the forward wake-up.
	/// </summary>
	public void actSleep()
	{
		this.state = ChaAnimation.states.FallForward;
		this.currentClip = "ActFallForward";
		this.myAnimation.CrossFade(this.currentClip, ChaAnimation.timeBlendAnim, PlayMode.StopAll);
	}
	
	/// <summary>
	/// FallForward wakes forward; any other previous state wakes backward.
	/// </summary>
	public void actAwake()
	{
		ChaAnimation.states previousState = this.state;
		if(previousState == ChaAnimation.states.FallForward)
		{
			this.state = ChaAnimation.states.AwakeForward;
			this.currentClip = "ActAwakeForward";
		}
		else
		{
			this.state = ChaAnimation.states.AwakeBackward;
			this.currentClip = "ActAwakeBackward";
		}
		this.myAnimation.CrossFade(this.currentClip, ChaAnimation.timeBlendAnim, PlayMode.StopAll);
		base.StartCoroutine(this.animationAwakeCallback((this.myAnimation[this.currentClip]).length));
	}
	
	/// <summary>
	/// Runs after the wake clip regardless of later actions. It restores obstruct, marks waiting,
	/// clears falling and dead, returns the camera to side scroll and idles.
	/// </summary>
	private IEnumerator animationAwakeCallback(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		this.chaDirector.obstruct.enabled = true;
		this.chaDirector.isWaiting = true;
		this.chaDirector.isFalling = false;
		this.chaDirector.isDead = false;
		CameraControl.main.mode = CameraControl.modes.SideScroll;
		this.actIdle();
		CameraControl.main.ClearDeadView();
	}
	
	/// <summary>
	/// Sets RunMax, so a following moveRun returns early and the dash clip keeps playing.
	/// </summary>
	public void actMoveMercenaryOffset(bool forwardDirection)
	{
		this.state = ChaAnimation.states.RunMax;
		if(forwardDirection == true)
		{
			this.currentClip = "ActMercDashForward";
		}
		else
		{
			this.currentClip = "ActMercDashBackward";
		}
		this.myAnimation.Play(this.currentClip, PlayMode.StopAll);
	}
	
	public void hairProceduralStart()
	{
		base.StopCoroutine("hairProcedural");
		base.StartCoroutine(this.hairProcedural());
	}
	
	/// <summary>
	/// Steps every 0.04 s. Velocity is displacement divided by elapsed time; for example, 0.1 units
	/// in 0.04 s gives 2.5 units/s. The magnitude is linear speed plus rotational speed capped at
	/// 0.35. With linear 2.5 and rotational 0.5, that gives 2.85. Each hair control gets an impulse
	/// torque around the cross of the reversed direction and its right axis.
	/// </summary>
	private IEnumerator hairProcedural()
	{
		while(true)
		{
			yield return new WaitForSeconds(0.04f);
			// Guest characters compute hair only while within 6 units along x of the main
			// character.
			if(this.chaDirector.mode == ChaDirector.modes.Guest && ChaDirector.main != null)
			{
				this.calculateHairProcedural = UnityEngine.Mathf.Abs(ChaDirector.main.thisTransform.position.x - this.chaDirector.thisTransform.position.x) < 6f;
			}
			if(this.calculateHairProcedural == true)
			{
				this.hairRoot_LocalPosition = this.chaCustom.hairRootBone.localPosition;
				this.hairRoot_Forward = this.hairRoot_LocalPosition + this.chaCustom.hairRootBone.forward;
				this.hairRoot_Right = this.hairRoot_LocalPosition + this.chaCustom.hairRootBone.right;
				this.hairRoot_Up = this.hairRoot_LocalPosition + this.chaCustom.hairRootBone.up;
				this.hairRootElapsedTime = Time.time - this.hairRootLastTime;
				this._deltaT = 1f / this.hairRootElapsedTime;
				this.hairRootVelocity = (this.chaCustom.hairRootBone.position - this.hairRootLastPos) * this._deltaT;
				this.hairRootLastPos = this.chaCustom.hairRootBone.position;
				this.hairRootRotationVelocity = this.hairRoot_Forward - this.hairRootPrevF;
				this.hairRootRotationVelocity += this.hairRoot_Right - this.hairRootPrevR;
				this.hairRootRotationVelocity += this.hairRoot_Up - this.hairRootPrevU;
				this.hairRootRotationVelocity = this.hairRootRotationVelocity * this._deltaT;
				this.hairRootPrevF = this.hairRoot_Forward;
				this.hairRootPrevR = this.hairRoot_Right;
				this.hairRootPrevU = this.hairRoot_Up;
				this.hairRootRotationVelocity *= ChaAnimation.hairRootRotationEffect;
				this.hairRootLastTime = Time.time;
				this.hairRootDirection = this.hairRootVelocity + this.hairRootRotationVelocity;
				this._magnitude = this.hairRootVelocity.magnitude + UnityEngine.Mathf.Min(this.hairRootRotationVelocity.magnitude, ChaAnimation.hairRootClampMagnitude);
				for(int i = 0 ; i < this.chaCustom.hairControls.Length ; ++i)
				{
					this.chaCustom.hairControls[i].AddTorque(UnityEngine.Vector3.Cross(-this.hairRootDirection.normalized, this.chaCustom.hairControls[i].transform.right) * this._magnitude * HairBoneControl.swingForceMaximum, ForceMode.Impulse);
				}
			}
			else
			{
				// While disabled, every hair control is stopped on each step.
				for(int i = 0 ; i < this.chaCustom.hairControls.Length ; ++i)
				{
					this.chaCustom.hairControls[i].Stop();
				}
			}
		}
	}
	
	public void hairProceduralDisable()
	{
		for(int i = 0 ; i < this.chaCustom.hairControls.Length ; ++i)
		{
			this.chaCustom.hairControls[i].Disable();
		}
	}
	
	/// <summary>
	/// Central guard for scheduled transitions. After the delay, it runs the named method by
	/// SendMessage on this GameObject, so private methods like actEmotionToLoop are reachable. It
	/// does so only if the state still equals requireState and no newer id replaced callbackId.
	/// </summary>
	private IEnumerator animationCallback(float delayTime, string callbackFunction, ChaAnimation.states requireState, int callbackId)
	{
		yield return new WaitForSeconds(delayTime);
		if(this.state != requireState)
		{
			yield break;
		}
		if(callbackId != this.currentCallbackId)
		{
			yield break;
		}
		this.SendMessage(callbackFunction);
	}
	
	/// <summary>
	/// Same guard as animationCallback, but the message goes to the ChaEffect component.
	/// </summary>
	private IEnumerator animationEffectCallback(float delayTime, string callbackFunction, ChaAnimation.states requireState, int callbackId)
	{
		yield return new WaitForSeconds(delayTime);
		if(this.state != requireState)
		{
			yield break;
		}
		if(callbackId != this.currentCallbackId)
		{
			yield break;
		}
		this.chaEffect.SendMessage(callbackFunction);
	}
	
	/// <summary>
	/// Unlike the trail and render getters, this reads currentClipCurves without a null check. It
	/// is true when the turning curve's absolute value exceeds 0.5.
	/// </summary>
	public bool getClipTurningTrigger()
	{
		return (Math.Abs(this.currentClipCurves.getSwitchTurning(Time.time - this.currentClipStartTime))) > 0.5f;
	}
	
	/// <summary>
	/// Writes the curve's rotation into the director's motion node as a side effect, then returns
	/// its x Euler angle wrapped into [0, 360).
	/// </summary>
	public float getClipMoveDirection()
	{
		float result = 0;
		this.chaDirector.nodeMotion.localRotation = this.currentClipCurves.getMotionQuaternion(Time.time - this.currentClipStartTime);
		result = Mathf.Repeat(this.chaDirector.nodeMotion.localRotation.eulerAngles.x, 360f);
		return result;
	}
	
	/// <summary>
	/// Speeds below 0.005 in magnitude count as zero; for example, 0.003 returns 0 and −0.01
	/// returns −0.01.
	/// </summary>
	public float getClipMoveSpeed()
	{
		float result = 0;
		float clipMoveSpeed = this.currentClipCurves.getMoveSpeed(Time.time - this.currentClipStartTime);
		if(Math.Abs(clipMoveSpeed) < 0.005f)
		{
			result = 0;
		}
		else
		{
			result = clipMoveSpeed;
		}
		return result;
	}
	
	/// <summary>
	/// Returns false when no curves are loaded; otherwise true while the right trail curve is above
	/// 0.5.
	/// </summary>
	public bool getClipRWeaponTrailTrigger()
	{
		bool result = false;
		if(this.currentClipCurves == null)
		{
			return result;
		}
		if(this.currentClipCurves.getSwitchRTrail(Time.time - this.currentClipStartTime) > 0.5f)
		{
			result = true;
		}
		return result;
	}
	
	public bool getClipLWeaponTrailTrigger()
	{
		bool result = false;
		if(this.currentClipCurves == null)
		{
			return result;
		}
		if(this.currentClipCurves.getSwitchLTrail(Time.time - this.currentClipStartTime) > 0.5f)
		{
			result = true;
		}
		return result;
	}
	
	/// <summary>
	/// True while the absolute hide curve is below 0.5, meaning the weapon should render; false
	/// when no curves are loaded.
	/// </summary>
	public bool getClipRWeaponRenderTrigger()
	{
		return this.currentClipCurves != null && (Mathf.Abs(this.currentClipCurves.getHideRWeapon(Time.time - this.currentClipStartTime))) < 0.5f;
	}
	
	public bool getClipLWeaponRenderTrigger()
	{
		return this.currentClipCurves != null && (Mathf.Abs(this.currentClipCurves.getHideLWeapon(Time.time - this.currentClipStartTime))) < 0.5f;
	}
	
	/// <summary>
	/// Reads currentClipCurves without a null check; true while the right damage curve is above
	/// 0.5.
	/// </summary>
	public bool getClipRDamageTrigger()
	{
		return (this.currentClipCurves.getSwitchRDamage(Time.time - this.currentClipStartTime)) > 0.5f;
	}
	
	public bool getClipLDamageTrigger()
	{
		return (this.currentClipCurves.getSwitchLDamage(Time.time - this.currentClipStartTime)) > 0.5f;
	}
	
	/// <summary>
	/// Uses the emotion's integer value as the texture key, falling back to key 0 when it is
	/// missing. Returns early when that emotion is already applied.
	/// </summary>
	private void setEmotion(DataBaseCharacter.emotions newEmotion)
	{
		if(newEmotion == this.emotion)
		{
			return;
		}
		if(true == this.faceEmotionTextures.ContainsKey(((int)(newEmotion))))
		{
			this.setFaceMaterialTexture(this.faceEmotionTextures[(int)newEmotion]);
		}
		else
		{
			this.setFaceMaterialTexture(this.faceEmotionTextures[0]);
		}
		this.emotion = newEmotion;
	}

	/// <summary>
	/// Samples the character's blink curve at 1.2 times Time.time plus the random phase. Below 0.4
	/// gives Normal, below 0.6 Blink1, below 0.8 Blink2, otherwise CloseEye. For example, 0.65
	/// shows Blink2.
	/// </summary>
	private void setEmotionBlink()
	{
		float blinkTime = Time.time;
		blinkTime = (blinkTime * 1.2f) + this.faceBlinkOffsetTime;
		float blinkValue = this.chaCustom.faceBlinkCurve.Evaluate(blinkTime);
		if(blinkValue < 0.4f)
		{
			if(this.emotion != DataBaseCharacter.emotions.Normal)
			{
				this.setFaceMaterialTexture(this.faceEmotionTextures[0]);
				this.emotion = DataBaseCharacter.emotions.Normal;
			}
		}
		else if(blinkValue < 0.6f)
		{
			if(this.emotion != DataBaseCharacter.emotions.Blink1)
			{
				this.setFaceMaterialTexture(this.faceEmotionTextures[1]);
				this.emotion = DataBaseCharacter.emotions.Blink1;
			}
		}
		else if(blinkValue < 0.8f)
		{
			if(this.emotion != DataBaseCharacter.emotions.Blink2)
			{
				this.setFaceMaterialTexture(this.faceEmotionTextures[2]);
				this.emotion = DataBaseCharacter.emotions.Blink2;
			}
		}
		else if(this.emotion != DataBaseCharacter.emotions.CloseEye)
		{
			this.setFaceMaterialTexture(this.faceEmotionTextures[3]);
			this.emotion = DataBaseCharacter.emotions.CloseEye;
		}
	}
	
	/// <summary>
	/// Writes the face texture into the "_HeadTex" slot of the character material.
	/// </summary>
	private void setFaceMaterialTexture(Texture2D faceTexture)
	{
		this.chaCustom.chaMaterial.SetTexture("_HeadTex", faceTexture);
	}
	
	/// <summary>
	/// Rebuilds the four face textures for this character and type. It must run before FixedUpdate
	/// reaches setEmotion or setEmotionBlink, because both index the dictionary directly.
	/// </summary>
	public void createAnimation()
	{
		this.faceEmotionTextures = new Dictionary<int, Texture2D>();
		this.faceEmotionTextures.Add(0, ClientManager.getChaFace(this.chaDirector.chaPerson, chaDirector.chaType, DataBaseCharacter.emotions.Normal));
		this.faceEmotionTextures.Add(1, ClientManager.getChaFace(this.chaDirector.chaPerson, chaDirector.chaType, DataBaseCharacter.emotions.Blink1));
		this.faceEmotionTextures.Add(2, ClientManager.getChaFace(this.chaDirector.chaPerson, chaDirector.chaType, DataBaseCharacter.emotions.Blink2));
		this.faceEmotionTextures.Add(3, ClientManager.getChaFace(this.chaDirector.chaPerson, chaDirector.chaType, DataBaseCharacter.emotions.CloseEye));
	}
	
	/// <summary>
	/// 0 means no step is pending; 1 means a first step has sounded and its second step is
	/// scheduled, so overlapping events are ignored.
	/// </summary>
	private int sfxFootStep_Toggle = 0;
	
	/// <summary>
	/// Swordsman, Archer and Magician get a step event at 0.0333 s on both run clip variants, with
	/// the second step 0.2667 s later; other types get none. Each call adds further events to the
	/// clips.
	/// </summary>
	public void efxFootStep_Create()
	{
		string methodName = "sfxFootStep_Play";
		switch(this.chaDirector.chaType)
		{
			case DataBaseCharacter.types.Swordsman:
				this.createFootStepEvent("_MoveRunMax", 0.0333f, 0.2667f, methodName);
				this.createFootStepEvent("MoveRunMax", 0.0333f, 0.2667f, methodName);
				return;
			case DataBaseCharacter.types.Archer:
				this.createFootStepEvent("_MoveRunMax", 0.0333f, 0.2667f, methodName);
				this.createFootStepEvent("MoveRunMax", 0.0333f, 0.2667f, methodName);
				return;
			case DataBaseCharacter.types.Magician:
				this.createFootStepEvent("_MoveRunMax", 0.0333f, 0.2667f, methodName);
				this.createFootStepEvent("MoveRunMax", 0.0333f, 0.2667f, methodName);
				return;
			default:
				return;
		}
	}
	
	/// <summary>
	/// DontRequireReceiver prevents an error when the event fires and no component handles
	/// methodName.
	/// </summary>
	private void createFootStepEvent(string animationName, float time, float offsetToNextStep, string methodName)
	{
		var animationEvent = new UnityEngine.AnimationEvent();
		animationEvent.time = time;
		animationEvent.floatParameter = offsetToNextStep;
		animationEvent.functionName = methodName;
		animationEvent.messageOptions = SendMessageOptions.DontRequireReceiver;
		this.myAnimation[animationName].clip.AddEvent(animationEvent);
	}
	
	/// <summary>
	/// Player only. It plays the first step sound at 20% of the effects volume if effects are
	/// enabled, then schedules the second step against the current clip name.
	/// </summary>
	private void sfxFootStep_Play(float offsetToNextStep)
	{
		if(this.chaDirector.isPlayer == false)
		{
			return;
		}
		if(this.sfxFootStep_Toggle != 0)
		{
			return;
		}
		this.sfxFootStep_Toggle = 1;
		if(Config.userConfig.sfxEnabled == true)
		{
			UnityEngine.AudioSource.PlayClipAtPoint(this.chaDirector.moveStepSFX[0], this.chaDirector.transform.position, (Config.userConfig.sfxVolume * 0.2f));
		}
		base.StartCoroutine(this.sfxFootStep_PlayNextStep(offsetToNextStep, this.currentClip));
	}
	
	/// <summary>
	/// Always clears the toggle after the delay. The second sound plays only if the same clip is
	/// still current and the state is still RunMax.
	/// </summary>
	private IEnumerator sfxFootStep_PlayNextStep(float delay, string requireAnimationName)
	{
		yield return new WaitForSeconds(delay);
		if(this.sfxFootStep_Toggle == 1)
		{
			this.sfxFootStep_Toggle = 0;
			if(requireAnimationName == (this.currentClip) && this.state == ChaAnimation.states.RunMax)
			{
				if(Config.userConfig.sfxEnabled == true)
				{
					UnityEngine.AudioSource.PlayClipAtPoint(this.chaDirector.moveStepSFX[1], this.chaDirector.transform.position, (Config.userConfig.sfxVolume * 0.2f));
				}
			}
		}
	}
	
	/// <summary>
	/// Removes every gameplay clip, both prefixed and unprefixed, leaving only the lobby and
	/// costume clips.
	/// </summary>
	public void collapeAnimationForCostumeMode()
	{
		List<string> removeClipNames = new List<string>();
		foreach (AnimationState animationState in this.myAnimation) 
		{
			if(animationState.name.StartsWith("Atk") || 
				animationState.name.StartsWith("Act") ||  
				animationState.name.StartsWith("_Act") || 
				animationState.name.StartsWith("Jump") || 
				animationState.name.StartsWith("_Jump") || 
				animationState.name.StartsWith("Mission") ||  
				animationState.name.StartsWith("Move") || 
				animationState.name.StartsWith("_Move") ||  
				animationState.name.StartsWith("Ex") )
			{
				removeClipNames.Add(animationState.name);
			}
		}
		for (int i = 0 ; i < removeClipNames.Count ; ++i) 
		{
			this.myAnimation.RemoveClip(removeClipNames[i]);
		}
	}
	
}
