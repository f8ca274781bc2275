/*
 * Drives one character on a CharacterController: the local player, a mercenary that follows the
 * player, or a character shown in lobby, creation and costume screens. The rec* and req* methods
 * mostly set state flags, timing windows and blend vectors and start animations. FixedUpdate then
 * picks one movement state by priority, adds its force into moveForce, moves the controller once,
 * and handles landing and ledge falls. Actions make a local round trip: reqAction builds a serial
 * number and target data, and recAction runs one frame later to set the chain, delay and effect
 * timings that Update and actGetId use to queue combos. Damage, knockback, raise, dodge and block
 * each end the current action, clear its timing and skills, and start their own blended motion.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("BlastBreaker/Unit/Character/Director")]
public class ChaDirector : UnitDirector {
	/// <summary>
	/// Static reference that mercMoveInput and moveMercOfsProcess treat as the character a
	/// mercenary follows and positions itself against.
	/// </summary>
	public static ChaDirector main;
	
	/// <summary>
	/// Set by recCreateCharacter whenever a character is created with id -1, so the most recent
	/// such character is the one kept here.
	/// </summary>
	public static ChaDirector mercenary;
	
	public static bool syncPosKeyEnabled = true;
	
	public ChaCustom chaCustom;
	
	public ChaAnimation chaAnimation;
	
	public ChaEffect chaEffect;
	
	/// <summary>
	/// The values are explicit and leave gaps. Indivisual, Lobby and Preview follow Guest and so
	/// take 12, 13 and 14. Only Play runs the per-frame movement code, and recCreateCharacter also
	/// gives Guest camera and rotation setup.
	/// </summary>
	public enum modes {
		SelectStage = 0,
		CreateStage = 1,
		CostumeStage = 5,
		Play = 10,
		Guest = 11,
		Indivisual, Lobby, Preview,
	}
	
	public ChaDirector.modes mode = ChaDirector.modes.Play;
	
	public bool isPlayer;
	
	public bool isMercenary;
	
	/// <summary>
	/// Gates FixedUpdate, LateUpdate and mercenary following; nothing in this class sets it, so
	/// movement stays off until it is set from outside.
	/// </summary>
	public bool isReady;
	
	/// <summary>
	/// The first landing after creation plays the actIdleFirstAppear coroutine instead of the
	/// normal landing animation and dust, then jumpFinish clears this flag.
	/// </summary>
	public bool isFirstAppear = true;

	/// <summary>
	/// Only FixedUpdate checks this, so while it is set, physics movement pauses but Update and
	/// LateUpdate keep running.
	/// </summary>
	public bool isStopping;

	public bool isTalking;
	
	public CharacterStatus chaStatus = new CharacterStatus();
	
	public DataBaseCharacter.persons chaPerson = DataBaseCharacter.persons.Alan;
	
	public DataBaseCharacter.types chaType = DataBaseCharacter.types.Swordsman;
	
	public Material chaIcon_AvatarMaterial;
	
	public Texture2D chaIcon_AvatrarTexture;
	
	[HideInInspector]
	public int hairStyle;
	
	[HideInInspector]
	public int hairStyleByHeadgear = -1;
	
	[HideInInspector]
	public int hairColor;
	
	/// <summary>
	/// Slot layout used by recCreateCharacter and recResetAppearance: 0 weapon, 1 armor, 2
	/// headgear. Slots 3 to 5 are only stored, because recEquip and recStrip update the model only
	/// for slots below 3.
	/// </summary>
	public int[] equipId = new int[] { -1, -1, -1, -1, -1, -1 };

	/// <summary>
	/// Only x is compared when moveFinish decides that a move has arrived; z is stored but never
	/// read here.
	/// </summary>
	public Vector3 moveDestination = Vector3.zero;
	
	/// <summary>
	/// x is the speed for a normal move (times 1.5 in the air) and y the speed for a max move;
	/// recAction also uses these values for the air drift of an action. Because x is 0, only
	/// max-speed moves produce horizontal force.
	/// </summary>
	private static readonly Vector2 moveSpeedMinMax = new Vector2(0, 3.4f);

	private float moveSpeedMultiply = 1;

	private float moveSpeed_ = 2.2f;
	
	/// <summary>
	/// Strength of the slide after a stop from max speed. It is set to 1 by moveFinish and reduced
	/// by 0.05 per physics step in moveBreakSlideApply, so a slide lasts about 20 steps.
	/// </summary>
	private float breakBlend;
	
	private float breakScrollDirection;
	
	/// <summary>
	/// Time of the last break animation, so a break plays at most once every 0.5 s.
	/// </summary>
	private float breakLastTime;
	
	/// <summary>
	/// Facing used while the character is in any motion state; rolUpdateQuaternion rebuilds it from
	/// the scroll direction.
	/// </summary>
	private Vector3 rolMovingTargetDirection = Vector3.right;
	
	private Quaternion rolMovingTargetQuaternion = Quaternion.identity;
	
	private static readonly float rolMovingBlendSpeed = 18f;
	
	/// <summary>
	/// Facing used after the character has been stationary for more than 3 s; in the lobby it
	/// points across the track instead of along it.
	/// </summary>
	private Vector3 rolStayTargetDirection = Vector3.right;
	
	public Quaternion rolStayTargetQuaternion = Quaternion.identity;
	
	private static readonly float rolStayBlendSpeed = 6f;
	
	public Quaternion rolTalkTargetQuaternion = Quaternion.identity;
	
	/// <summary>
	/// Upward speed at the start of a jump. moveApply blends it toward 0 as jumpBlend.x rises, and
	/// the rise ends once jumpBlend.x reaches 1.
	/// </summary>
	private static readonly float jumpSpeed = 16f;
	
	private static readonly float jumpSpeedBlend = 3.2f;
	
	/// <summary>
	/// x is the blend progress read by the movement code and y the value it is faded toward. A jump
	/// starts at (0, 1), and the fall phase starts at (1, 0), with x near 0.7 for an action that
	/// leaves its float phase.
	/// </summary>
	public Vector2 jumpBlend = Vector2.zero;
	
	/// <summary>
	/// Set to 1 whenever a jump or fall phase starts and to 0 on landing; this class only writes
	/// it.
	/// </summary>
	public int jumpStep;

	private Collider[] jumpIgnoreColliderList;
	
	/// <summary>
	/// Minimum spacing between jumps, in seconds. jumpFinish stamps lastTime on landing, so the
	/// 0.24 s counts from touchdown.
	/// </summary>
	private IntervalX jumpInterval = new IntervalX(0.24f);
	
	/// <summary>
	/// Vertical controller velocity captured when another state hands over to falling. Falling then
	/// starts from the current vertical speed and blends toward gravityForce, instead of snapping
	/// to gravity.
	/// </summary>
	public float additiveFallingVelocity;
	
	/// <summary>
	/// Remembers whether the character was moving at max speed when an action started, so
	/// moveChkRightMax and moveChkLeftMax keep max speed for 0.1 s after the action ends.
	/// </summary>
	private bool moveMaxBeforeAction;
	
	/// <summary>
	/// Fifteen key prefixes, indexed by input key value minus 4 in actGetBaseActionKey.
	/// recCreateCharacter fills them for the local player outside the lobby.
	/// </summary>
	public string[] actionKeyData = new String[15];
	
	/// <summary>
	/// Running counter for actGetSerialNumber. It steps by 1000 and wraps back to 1000 before
	/// reaching 1000000.
	/// </summary>
	public int actSerialNumberCount;
	
	public int actAuthorize_Serial;
	
	public float actAuthorize_Time;
	
	/// <summary>
	/// Built as serial, '#', and time by reqAction and also added to actAuthorize_LocalList;
	/// chkAction_IsLocalAuthorize consumes matching entries once.
	/// </summary>
	public string actAuthorize_LocalKey = string.Empty;
	
	private List<string> actAuthorize_LocalList = new List<string>();
	
	private int actReq_Id;
	
	private string actReq_TargetData = string.Empty;
	
	/// <summary>
	/// Filled by recAction from the current action's combo table with the key of an Auto-style
	/// entry, or left empty.
	/// </summary>
	public string actAutoChain_AutoKey = string.Empty;
	
	public string actAutoChain_XceedKey_ = string.Empty;
	
	/// <summary>
	/// Thin property over actAutoChain_XceedKey_; recAction clears and fills it from Xceed-style
	/// combo entries.
	/// </summary>
	public string actAutoChain_XceedKey {
		get { return this.actAutoChain_XceedKey_; }
		set {
            this.actAutoChain_XceedKey_ = value;
        }
    }
	
	public DataBaseCharacter.ActionData actCurrentData;
	
	/// <summary>
	/// Time from action start to the animation's chain trigger; it sets the start of the chain
	/// window and the post-action start.
	/// </summary>
	private float actCurrent_TriggerTime;

	/// <summary>
	/// Action key waiting to run. It is filled by actGetId, actSetQueueChain, reqActionByID and
	/// reqActionSkill, and reqAction reads it.
	/// </summary>
	public string actQueueKey = string.Empty;
	
	/// <summary>
	/// When the queue was filled; actIsQueueAvailable only accepts entries stamped inside the
	/// current chain window.
	/// </summary>
	public float actQueueTimeStamp;
	
	/// <summary>
	/// True when the queued key came from a combo entry; only chained entries fire from Update's
	/// queue execution.
	/// </summary>
	public bool actQueueChain;
	
	public bool actQueueExecute;
	
	public bool actQueueUsed;
	
	/// <summary>
	/// Order id of the queued entry. It must exceed actQueueOrderLast to be available, and
	/// recAction resets both (to 0 and -1).
	/// </summary>
	public int actQueueOrderId;
	
	public int actQueueOrderLast = -1;
	
	public Element.types actElement;

	/// <summary>
	/// Length in seconds of the current action or charge animation; it is 0 when the action has no
	/// animation name.
	/// </summary>
	public float actLenght;
	
	public float actStart;
	
	/// <summary>
	/// Time after which movement and jump commands may cancel the current action; recAction sets it
	/// equal to the start of the chain window.
	/// </summary>
	public float actPosActionStart;
	
	public float actEnd;
	
	/// <summary>
	/// Length in seconds of the combo window that opens at the animation's chain trigger time.
	/// </summary>
	public static readonly float actChainExtraTime = 0.32f;
	
	public float actChainBegin;
	
	public float actChainEnd;
	
	/// <summary>
	/// End of the action's delay, derived in recAction from actPosActionStart plus the data delay
	/// times actDelayMultiplyTime; actIsInDelayTime compares against it.
	/// </summary>
	public float actDelayEnd;
	
	public float actDelayMultiplyTime = 1f;
	
	/// <summary>
	/// True while an airborne action is in its float phase. actApplyMove ends it at actAirFloatEnd
	/// and switches to the normal fall blend.
	/// </summary>
	public bool actAirPrePhase;
	
	/// <summary>
	/// When true, the next airborne action captures the horizontal drift speed. recAction sets it
	/// false after capturing, and jumpFinish sets it true again, so one jump gets at most one
	/// drift.
	/// </summary>
	public bool actAirMoveForceClearFlag = true;
	
	/// <summary>
	/// Fade for the drift speed: set to (1, 0) when the drift is captured, and its x scales
	/// actAirMoveForce in actApplyMove.
	/// </summary>
	public Vector2 actAirMoveForceClear = Vector2.zero;
	
	private float actAirMoveForce;
	
	private float actAirFloatEnd;
	
	/// <summary>
	/// Tracks the animation turning trigger, so that each rising or falling edge flips the action's
	/// scroll direction once.
	/// </summary>
	private bool actToggleDirection;

	private int actChargingId = -1;

	private string actChargingKey = string.Empty;

	/// <summary>
	/// Input key that started the current charge; reqActionLaunch only proceeds for the same key.
	/// </summary>
	public InputX.keys actChargingInputKey = InputX.keys.None;

	public int actChargingInputKey_CurrentId;

	public int actChargingInputKey_CallbackId;
	
	public bool actLaunchingProcess;
	
	public DataBaseCharacter.ActionData actChargingData;

	private Collider[] actIgnoreColliderList;
	
	/// <summary>
	/// Set by recAction for actions whose action id is above 79. Such actions get only gravity in
	/// FixedUpdate, and recReaction_Unit does not apply damage during them.
	/// </summary>
	public bool isActingExceed;

	/// <summary>
	/// Horizontal hurt pushback speed: x at the start of the hurt blend and y at its end, doubled
	/// while airborne.
	/// </summary>
	private static readonly Vector2 hurtMoveSpeed = new Vector2(1f, 0.2f);
	
	private Vector2 hurtBlend = new Vector2(1, 1);
	
	private static readonly float hurtBlendSpeed = 3f;
	
	private float hurtScrollDirection;

	/// <summary>
	/// Limits the hurt voice to once per 0.8 s.
	/// </summary>
	private IntervalX hurtSFXInterval = new IntervalX(0.8f);

	/// <summary>
	/// Stamped on every recDamage call, even when the damage is ignored.
	/// </summary>
	public float damageLastTime;
	
	/// <summary>
	/// Each bounce vector holds (horizontal start, horizontal end, vertical start, vertical end)
	/// speeds. recKnock copies one of the four FallxDeadx variants into bounceSpeed_NormalStyle
	/// according to its fall and dead flags.
	/// </summary>
	private static readonly Vector4 bounceSpeedFall0Dead0 = new Vector4(9f, 2f, 2f, -2f);

	private static readonly Vector4 bounceSpeedFall1Dead0 = new Vector4(14f, 3f, 4f, -2f);

	private static readonly Vector4 bounceSpeedFall0Dead1 = new Vector4(2.25f, 0.5f, 0.5f, -2f);
	
	private static readonly Vector4 bounceSpeedFall1Dead1 = new Vector4(14f, 3f, 4f, -2f);
	
	/// <summary>
	/// 1 is normal, 2 is crush and 3 is combo; recKnock turns a 0 into 1. bounceApplyMove and
	/// bounceFinish_Normal choose their speeds and endings from it.
	/// </summary>
	private int bounceStyle;
	
	private Vector4 bounceSpeed_NormalStyle = new Vector4(18f, 4f, 4f, -2f);
	
	/// <summary>
	/// The crush style has large negative vertical speeds, so the character is driven down instead
	/// of launched up.
	/// </summary>
	private static readonly Vector4 bounceSpeed_CrushStyle = new Vector4(3f, 5f, -25f, -20f);
	
	private static readonly Vector4 bounceSpeed_ComboStyle = new Vector4(2.45f, 1.05f, 8.5f, -1.5f);
	
	private Vector2 bounceBlend = new Vector2(1, 1);
	
	private Vector2 bounceBlendFall = new Vector2(1, 1);
	
	private static readonly float bounceBlendSpeed = 3f;

	public float bounceScrollDirection;
	
	/// <summary>
	/// Set from recKnock's applyFall; while true, FixedUpdate does not end the jump on touchdown,
	/// so bounceFinish_Normal can turn the landing into a fall.
	/// </summary>
	private bool bounceFallFlag;

	public bool bounceDeadFlag;

	public static readonly float fallDelay = 1.2f;
	
	/// <summary>
	/// Seconds of invulnerability granted by recAwake through iframeEndTime.
	/// </summary>
	public static readonly float awakeIframeDuration = 6.4f;

	/// <summary>
	/// Disabled at the start of a dodge and enabled again in dodgeFinish.
	/// </summary>
	public UnitObstruct obstruct;

	public bool isPlayerPartyMember;

	public bool isDodging;
	
	/// <summary>
	/// Dodge horizontal speed blends from x to y. The vertical vector goes from x to y over the
	/// first half of the dodge and from y to z over the second.
	/// </summary>
	private Vector2 dodgeMoveSpeed_Horz = new Vector2(8.2f, 1.2f);

	private Vector3 dodgeMoveSpeed_Vert = new Vector3(8.4f, 0, -8f);
	
	private Vector2 dodgeBlend = new Vector2(1, 1);
	
	private Vector2 dodgeBlendFall = new Vector2(1, 1);
	
	private static readonly float dodgeBlendSpeed = 2.8f;

	public float dodgeScrollDirection;

	public static readonly float dodgeIframeDuration = 0.84f;
	
	/// <summary>
	/// recReaction_Unit withholds damage while Time.time is below this value; the -100 start means
	/// there is no invulnerability at spawn.
	/// </summary>
	public float iframeEndTime = -100;

	public AudioClip dodgeSFX_Voice;
	
	public AudioClip[] hurtSFX_Voices;
	
	public AudioClip bounceSFX_Voice;
	
	public AudioClip[] moveStepSFX;
	
	/// <summary>
	/// Bundle file name built in recCreateCharacter; the voice and sfx loaders for actions read
	/// from it.
	/// </summary>
	public string chaBundleName = string.Empty;

	/// <summary>
	/// Makes initialization run once, even though both Awake and OnEnable call it.
	/// </summary>
	private bool initialized;
	
	private float recEmotionLastTime;
	
	private Ray jumpRay = new Ray(Vector3.zero, Vector3.down);
	
	private RaycastHit jumpRaycastHit;
	
	/// <summary>
	/// Combine type of the last charge request; recActionCharge uses it to reject ground types
	/// while airborne and air types while grounded.
	/// </summary>
	private Action.combineTypes recNewActionByCombineType = Action.combineTypes.None;

	/// <summary>
	/// Hits counted toward the hurt limit. On the third hit recDamage resets it to 0 and starts a
	/// hurtImmueDuration-second window in which damage is ignored.
	/// </summary>
	private int hurtTime;

	private float hurtImmueStart;

	private float hurtImmueDuration = 3f;

	public bool isBlocking;

	/// <summary>
	/// -1 before any block, 0 for a ground block, 1 for an air block; blockApplyMove swaps the
	/// block animation only when this changes.
	/// </summary>
	private int blockState = -1;
	
	public float blockScrollDirection;
	
	private Vector2 blockBlend = Vector2.zero;
	
	/// <summary>
	/// Pushback speed along world x, scaled by blockBlend.x, which recReaction_Unit sets to 1 on
	/// each blocked hit.
	/// </summary>
	private readonly float blockForce = -6f;
	
	private readonly float blockBlendSpeed = 12f;

	/// <summary>
	/// Z depth that LateUpdate locks the mercenary to while waypointSnap is on, and the posZ that
	/// mercMoveInput passes to recMove.
	/// </summary>
	public static float mercenaryMoveDepth = 0.5f;
	
	public bool isMovingMercenaryOffset;
	
	/// <summary>
	/// Fade for the mercenary's offset move: set to (0, 1) at the start, and its x interpolates
	/// between the two moveMercOfsPositions.
	/// </summary>
	private Vector2 moveMercOfsFade = Vector2.zero;
	
	public float moveMercOfsSpeed = 6.4f;
	
	private Vector3[] moveMercOfsPositions = new Vector3[] { Vector3.zero, Vector3.zero };
	
	/// <summary>
	/// When enabled, moveMercOfsProcess uses moveMercOffsetX_Test instead of the action's mercenary
	/// offset.
	/// </summary>
	public bool moveMercOffsetX_TestEnabled;
	
	public float moveMercOffsetX_Test;

	/// <summary>
	/// Reads the base speed times moveSpeedMultiply, and writes only the base speed. With the
	/// multiplier at 1, a max move gives 3.4.
	/// </summary>
	private float moveSpeed {
		get { return moveSpeed_ * moveSpeedMultiply; }
		set { moveSpeed_ = value; }
	}
	
	void Awake () {
		initialization ();
	}
	
	void OnEnable () {
		initialization ();
	}

	/// <summary>
	/// Caches the transform, collider and CharacterController that the rest of the class uses, and
	/// registers this object's instance ID in damageControlList. The flag keeps a second call from
	/// OnEnable from adding the ID again.
	/// </summary>
	private void initialization () {
		if (!initialized) {
			
			extendCha = this;
			
			thisTransform = transform;
			
			thisCollider = base.GetComponent<Collider>();
			
			unitControl = thisTransform.GetComponent (typeof(CharacterController)) as CharacterController;

			damageControlList.Add(gameObject.GetInstanceID());
			
			initialized = true;
		}
	}
	
	/// <summary>
	/// Runs only in Play mode. The player fires a pending chained action here, and a mercenary
	/// either plays its offset move or follows the main character.
	/// </summary>
	void Update () {
		if (this.mode == modes.Play) {
			if (this.isPlayer) {
				if (this.actQueueExecute) {
					// A queued chain fires at the first frame in which it is available inside the
					// chain window. Once the window closes, the pending flag is dropped, so a late
					// chain never fires.
					if (Time.time < this.actChainEnd) {
						if (this.actIsQueueAvailable() && this.actQueueChain) {
							this.reqActionByChain();
							this.actQueueExecute = false;
							this.actQueueUsed = true;
						}
					} else {
						this.actQueueExecute = false;
					}
				}
			} else if (this.isMercenary) {
				if (this.isMovingMercenaryOffset) {
					// The offset move interpolates the position directly instead of going through
					// the controller, and moveMercOfsFinish then starts the queued action.
					this.moveMercOfsFade = MathX.Fade01(this.moveMercOfsFade, this.moveMercOfsSpeed);
					this.thisTransform.position = VectorX.LerpV3(this.moveMercOfsPositions[0], this.moveMercOfsPositions[1], this.moveMercOfsFade.x);
					if (this.moveMercOfsFade.x >= 1) {
						this.moveMercOfsFinish();
					}
				} else {
					this.mercMoveInput();
				}
			}
		}
	}
	
	/// <summary>
	/// Runs the physics step for the player and mercenary only. Exactly one state branch adds its
	/// force, ground and air transitions follow, rotation blends, and the controller moves once
	/// with the summed force.
	/// </summary>
	void FixedUpdate () {
		if (this.isReady && !this.isStopping && this.mode == modes.Play) {
			if (this.isPlayer || this.isMercenary) {
				// moveForce is rebuilt from zero each step. It acts as a velocity and is
				// multiplied by deltaTime at the Move call.
				this.moveForce = Vector3.zero;
				// determine which step need to do 
				if (this.isFalling) {
					this.fallApplyMove();
				} else if (this.isBouncing) {
					this.bounceBlend = MathX.Fade01(this.bounceBlend, ChaDirector.bounceBlendSpeed);
					this.bounceBlendFall = MathX.FadeOne(this.bounceBlendFall, ChaDirector.jumpSpeedBlend);
					this.bounceApplyMove();
					this.bounceFinish();
				} else if (this.isRaise) {
					this.raiseApply();
				} else if (this.isDodging) {
					this.dodgeBlend = MathX.Fade01(this.dodgeBlend, ChaDirector.dodgeBlendSpeed);
					this.dodgeBlendFall = MathX.FadeOne(this.dodgeBlendFall, ChaDirector.jumpSpeedBlend);
					this.dodgeApplyMove();
					this.dodgeFinish();
				} else if (this.isBlocking) {
					this.blockBlend = MathX.Fade01(this.blockBlend, this.blockBlendSpeed);
					this.blockApplyMove();
				} else if (this.isHurting) {
					this.hurtBlend = MathX.Fade01(this.hurtBlend, ChaDirector.hurtBlendSpeed);
					this.hurtApplyMove();
					this.hurtFinish();
				} else if (this.isCharging && this.actChargingData.chargeType == Action.chargeType.Static) {
					this.moveForce.y = ChaDirector.gravityForce;
				} else if (this.isActing) {
					// Exceed actions get no clip-driven movement, only gravity.
					if (this.isActingExceed) {
						this.moveForce.y = ChaDirector.gravityForce;
					} else {
						this.actApplyMove();
					}
				} else if (this.isMovingMercenaryOffset) {
					this.moveForce.y = ChaDirector.gravityForce;
				} else if (this.isMoving || this.isJumping) {
					this.moveApply();
					if (this.isMoving) {
						this.moveFinish();
					}
				} else {
					this.moveForce.y = ChaDirector.gravityForce;
				}
				// ground, slope, air apply force
				if (unitControl.isGrounded) {
					if (!this.isMoving) {
						this.moveBreakSlideApply();
					}
					if (this.isJumping) {
						if (this.isJumpingUp) {
						} else {
							if (!this.bounceFallFlag && !this.isSlipping && !this.isBlocking) {
								this.jumpFinish();
							}
						}
					}
				} else {
					if (!this.isJumping) {
						// The flags are compared exactly, so only None, Above or Sides alone count
						// as leaving the ground; a combined value such as Above|Sides does not
						// start a ledge fall.
						if (unitControl.collisionFlags == (CollisionFlags.CollidedNone)
						|| unitControl.collisionFlags == (CollisionFlags.CollidedAbove)
						|| unitControl.collisionFlags == (CollisionFlags.CollidedSides)) {
							if (!this.isBouncing && !this.isDodging && !this.isFalling && !this.isRaise) {
								if (this.isActing) {
									// While acting, walking off a ledge only counts if the clip
									// moves the character within 5 degrees of its facing along the
									// track. An action that moves it up or down, such as a dive,
									// is therefore not cancelled by the ledge check.
									if (Vector3.Angle((this.moveWorldDirection * this.actScrollDirection), this.actGetClipMoveDirection()) <= 5f) {
										this.jumpFallApply();
									}
								} else {
									this.jumpFallApply();
								}
							}
						}
					}
				}
				// calculate towards direction
				if (this.isMoving || this.isJumping || this.isHurting || this.isBouncing || this.isDodging || this.isFalling || this.isActing) {
					if (thisTransform.rotation != this.rolMovingTargetQuaternion) {
						// Acting turns at rate 14, other motion at 18, each scaled by deltaTime in
						// the Slerp factor.
						thisTransform.rotation = Quaternion.Slerp (
							thisTransform.rotation, 
							this.rolMovingTargetQuaternion, 
							Time.deltaTime * (!this.isActing ? ChaDirector.rolMovingBlendSpeed : 14f)
						);
					}
				} else {
					// After 3 s without motion, the character turns toward the stay facing at the
					// slower rate 6; before that, it keeps turning toward the moving facing.
					if (Time.time - this.syncStationaryStartTime > 3f) {
						if (thisTransform.rotation != this.rolStayTargetQuaternion) {
							thisTransform.rotation = Quaternion.Slerp (
								thisTransform.rotation, 
								this.rolStayTargetQuaternion,
								Time.deltaTime * ChaDirector.rolStayBlendSpeed
							);
						}
					} else {
						if (thisTransform.rotation != this.rolMovingTargetQuaternion) {
							thisTransform.rotation = Quaternion.Slerp (
								thisTransform.rotation, 
								this.rolMovingTargetQuaternion,
								Time.deltaTime * ChaDirector.rolMovingBlendSpeed
							);
						}
					}
				}
				if (this.isJumping || this.isActing) {
					if (this.isJumpingUp) {
						this.jumpBlend = MathX.Fade01(this.jumpBlend, ChaDirector.jumpSpeedBlend);
					} else {
						// While acting, the fall blend runs 1.2 times faster: 3.2 becomes 3.84.
						this.jumpBlend = MathX.Fade01(this.jumpBlend, ChaDirector.jumpSpeedBlend * (!this.isActing ? 1f : 1.2f));
					}
				}
				
				// Inside FixedUpdate, Unity's Time.deltaTime returns the fixed step, so moveForce
				// works as a velocity in units per second.
				unitControl.Move (this.moveForce * Time.deltaTime);
				
				// A landing during an action is detected by the flags changing from None on the
				// previous step to exactly Below now. An action with landing data ends through
				// jumpFinish; otherwise only its landing effects spawn.
				if (this.actCurrent_CollisionFlags == CollisionFlags.CollidedNone) {
					if (unitControl.collisionFlags == CollisionFlags.CollidedBelow) {
						if (!this.isBouncing && !this.isHurting) {
							if (this.isActing) {
								if (this.actCurrentData.landing) {
									this.jumpFinish();
								} else {
									this.actLoadEfx_Landing(true);
								}
							}
						}
					}
				}
				
				// Stored for the next step's landing test and for actGetCombineType's ground and
				// air classification.
				this.actCurrent_CollisionFlags = unitControl.collisionFlags;
			}
		}
	}
	
	/// <summary>
	/// Runs after all movement, so the depth lock overrides any z drift from the controller: z
	/// becomes 0 for the player and mercenaryMoveDepth for the mercenary.
	/// </summary>
	void LateUpdate () {
		if (this.isReady && this.mode == modes.Play) {
			if (this.isPlayer) {
				if (UnitDirector.waypointSnap) {
					this.thisTransform.position = new Vector3(this.thisTransform.position.x, this.thisTransform.position.y, 0);
				}
			} else {
				if (this.isMercenary) {
					if (UnitDirector.waypointSnap) {
						this.thisTransform.position = new Vector3(this.thisTransform.position.x, this.thisTransform.position.y, ChaDirector.mercenaryMoveDepth);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Sets up identity, appearance fields and mode-specific state, then builds the model. The
	/// model build comes last, so chaCustom sees the new hair and equipment values.
	/// </summary>
	public void recCreateCharacter (
		ChaDirector.modes newMode, 
		bool nIsPlayer, 
		float nStartScrollDirection, 
		int nId, 
		string nName, 
		DataBaseCharacter.persons nPerson,
		DataBaseCharacter.types nType,
		int nHairStyle, int nHairCol, int nWeapon, int nArmor, int nHeadgear
	) {
		this.mode = newMode;
		this.isPlayer = nIsPlayer;
		// The mercenary is recognized only by an id of -1, not by a separate argument.
		this.isMercenary = (nId == -1);
		if (isMercenary) {
			mercenary = this;
		}
		this.uniqueId = nId;
		this.unitType = UnitDirector.types.Character;
		this.unitName = nName;
		this.chaPerson = nPerson;
		this.chaType = nType;
		this.hairStyle = nHairStyle;
		this.hairColor = nHairCol;
		// The weapon, armor and headgear go to slots 0 to 2 and the remaining slots are marked
		// empty with -1.
		this.equipId = new int[] { nWeapon, nArmor, nHeadgear, -1, -1, -1 };
		this.chaBundleName = "asb_cha" + DataBaseCharacter.shortNames[(int)this.chaPerson].ToLower() + ".unity3d";
		if (this.mode == ChaDirector.modes.Play || this.mode == ChaDirector.modes.Guest) {
			if (this.isPlayer) {
				CameraControl.main.referenceNode = this.thisTransform;
				CameraControl.main.firstBlend = true;
			}
			if (this.mode == ChaDirector.modes.Play) {
				// Both scroll values are set so rolUpdateQuaternion and the immediate LookRotation
				// face the start direction. moveScrollDirection then returns to 0, so the
				// character starts standing while moveScrollDirectionLast keeps the facing.
				this.moveScrollDirection = nStartScrollDirection;
				this.moveScrollDirectionLast = nStartScrollDirection;
				this.rolUpdateQuaternion();
				this.thisTransform.rotation = Quaternion.LookRotation(this.moveScrollDirectionLast * this.moveWorldDirection, Vector3.up);
				this.moveScrollDirection = 0;
			} else if (this.mode == ChaDirector.modes.Guest) {
				// Guests get a random yaw between 135 and 225 degrees.
				this.thisTransform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(135f, 225f), 0);
			}
			if (this.isPlayer) {
				if (!ClientManager.stayInLobby) {
					CameraControl.main.xceedBGInitialize();
				}
				// Footstep clips are loaded from Resources for the player in both lobby and play.
				this.moveStepSFX = new AudioClip[] {
					Resources.Load("Efx/Move/SFX/sfxMove_FootStep0") as AudioClip,
					Resources.Load("Efx/Move/SFX/sfxMove_FootStep1") as AudioClip
				};
				if (!ClientManager.stayInLobby) {
					string bundlePath = "asb_cha" + DataBaseCharacter.shortNames[(int)chaPerson].ToLower() + ".unity3d";
					string fileNamePath = "voiCha" + DataBaseCharacter.getTypeKey(chaType);
					// In the asset path, the short name keeps its case, while the bundle name uses
					// the lowercase form.
					string filePath = "Assets/Bundles/Characters/cha" + DataBaseCharacter.shortNames[(int)chaPerson] + "/Voices/voiCha" + DataBaseCharacter.getTypeKey(chaType);
					
					this.dodgeSFX_Voice = DataManager.assetLoad<AudioClip> (bundlePath, fileNamePath + "_Dodge", filePath + "_Dodge.ogg");
					
					this.hurtSFX_Voices = new AudioClip[] {
						DataManager.assetLoad<AudioClip> (bundlePath, fileNamePath + "_Hurt1", filePath + "_Hurt1.ogg"),
						DataManager.assetLoad<AudioClip> (bundlePath, fileNamePath + "_Hurt2", filePath + "_Hurt2.ogg"),
						DataManager.assetLoad<AudioClip> (bundlePath, fileNamePath + "_Hurt3", filePath + "_Hurt3.ogg")
					};
					
					this.bounceSFX_Voice = DataManager.assetLoad<AudioClip> (bundlePath, fileNamePath + "_Bounce", filePath + "_Bounce.ogg");
				
					int typeBase = (int)chaType;
					DataStateCharacter chaDataState = DataManager.dataAccount.dataCharacters[DataManager.dataAccount.chaPlayingSlot];
					// Entries 0 to 2 are the type's base keys, made from the type value padded to
					// four digits plus a two-digit suffix; a type value of 200 gives 020000,
					// 020001 and 020002. Empty slots format -1 with the six-digit pattern, which
					// produces -000001.
					this.actionKeyData = new string[] {
						string.Format("{0:0000}", typeBase) + "00", // Prepare							-- 0
						string.Format("{0:0000}", typeBase) + "01", // Charge							-- 1
						string.Format("{0:0000}", typeBase) + "02", // Launch							-- 2
						string.Format("{0:000000}", chaDataState.skillActiveSet[0]), // Skill0					-- 3
						string.Format("{0:000000}", chaDataState.skillActiveSet[1]), // Skill1					-- 4
						string.Format("{0:000000}", -1), // Skill2												-- 5
						string.Format("{0:000000}", -1), // Skill3												-- 6
						string.Format("{0:000000}", -1), // Skill4												-- 7
						string.Format("{0:000000}", -1), // Skill5												-- 8
						string.Format("{0:000000}", chaDataState.itemSet), // Item								-- 9
						string.Format("{0:000000}", -1), // Supply0											-- 10
						string.Format("{0:000000}", -1), // Supply1											-- 11
						string.Format("{0:000000}", -1), // Supply2											-- 12
						string.Format("{0:000000}", -1), // Supply3											-- 13
						string.Format("{0:000000}", -1) // Supply4											-- 14
					};
				}
			}
		}

		this.chaCustom.createCharacter();
	}
	
	/// <summary>
	/// For each of the three visible slots, a non-negative id equips it; otherwise the slot is
	/// stripped, but only if something is currently equipped there.
	/// </summary>
	public void recResetAppearance (int nEyeCol, int nHairStyle, int nHairCol, int nWeapon, int nArmor, int nHeadgear) {
		this.recSetHair(nHairStyle, nHairCol);
		
		if (nWeapon > -1) {
			this.recEquipWeapon(nWeapon, 0, Element.types.Physical, 0);
		} else {
			if (this.equipId[0] != -1) {
				this.recStrip(0);
			}
		}
		
		if (nArmor > -1) {
			this.recEquip(nArmor, 1);
		} else {
			if (this.equipId[1] != -1) {
				this.recStrip(1);
			}
		}

		if (nHeadgear > -1) {
			this.recEquip(nHeadgear, 2);
		} else {
			if (this.equipId[2] != -1) {
				this.recStrip(2);
			}
		}
	}

	public void recLobbyOSInspect () {
		this.chaAnimation.actLobbyOSInspect();
	}

	public void recSetHair (int newHairStyle, int newHairColor) {
		this.hairStyle = newHairStyle;
		this.hairColor = newHairColor;
		this.chaCustom.setHeadDisplay(true);
	}

	/// <summary>
	/// Changes only the style and refreshes the head display. recSetHairColor only recolors.
	/// </summary>
	public void recSetHairStyle (int newHairStyle) {
		this.hairStyle = newHairStyle;
		this.chaCustom.setHeadDisplay(true);
	}
	
	public void recSetHairColor (int newHairColor) {
		this.hairColor = newHairColor;
		this.chaCustom.setHairColor();
	}
	
	public void recEquipWeapon (int equipmentId, int equipmentSlot, Element.types element, int upgradeLevel) {
		this.equipId[equipmentSlot] = equipmentId;
		this.chaCustom.equip(equipmentSlot);
	}
	
	/// <summary>
	/// Always records the id; slots 3 and above are not shown on the model.
	/// </summary>
	public void recEquip (int equipmentId, int equipmentSlot) {
		this.equipId[equipmentSlot] = equipmentId;
		if (equipmentSlot < 3) {
			this.chaCustom.equip(equipmentSlot);
		}
	}
	
	/// <summary>
	/// Stripping the weapon slot puts the type's default weapon back on the model. The default is
	/// indexed by type value / 100 - 1, so a type value of 300 reads entry 2.
	/// </summary>
	public void recStrip (int equipmentSlot) {
		this.equipId[equipmentSlot] = -1;
		if (equipmentSlot < 3) {
			this.chaCustom.strip(equipmentSlot);
			if (equipmentSlot == 0) {
				this.chaCustom.equipWeapon(ClientManager.getPathChaWeapon(DataBaseCharacter.defaultWeapon[((int)this.chaType) / 100 - 1]));
			}
		}
	}
	
	public void recUseItem (int itemId) {
		Effect.playItemEfx(itemId, this.thisTransform);
	}
	
	/// <summary>
	/// Emotions are throttled to one per 0.2 s. They play only while standing in Idle, Relax,
	/// Landing or MoveBreak, and a throttled or rejected call still updates the throttle time.
	/// </summary>
	public void recGuestEmotion (Emotion.Types emotionType) {
		if (Time.time - this.recEmotionLastTime > 0.2f) {
			this.recEmotionLastTime = Time.time;
			if (!this.isMoving && !this.isJumping) {
				if (this.chaAnimation.state == ChaAnimation.states.Idle || this.chaAnimation.state == ChaAnimation.states.Relax || this.chaAnimation.state == ChaAnimation.states.Landing || this.chaAnimation.state == ChaAnimation.states.MoveBreak) {
					this.chaAnimation.actEmotionClear(emotionType, 0);
					this.chaAnimation.currentEmotionData = ClientManager.getEmotionData(this.chaPerson, emotionType);
					if (this.chaAnimation.currentEmotionData != null) {
						// Emotions that want the weapon in its ready attachment swap it before the
						// animation starts.
						if (this.chaAnimation.currentEmotionData.weaponAttachType == ChaCustom.weaponAttachTypes.Ready) {
							this.chaCustom.attachWeaponSwapToReady();
						}
						this.chaAnimation.actEmotion();
					}
				}
			}
		}
	}
	
	public void idleApply () {
		this.idleApply(0f);
	}
	
	/// <summary>
	/// On the ground this plays idle. In the air it keeps the current vertical velocity and
	/// switches to the fall phase, so an idle request never floats the character.
	/// </summary>
	public void idleApply (float additiveBlendTime) {
		if (unitControl.isGrounded) {
			this.chaAnimation.actIdle(additiveBlendTime);
		} else {
			this.additiveFallingVelocity = unitControl.velocity.y;
			this.jumpResetUpPhase();
		}
	}
	
	public void recRelax () {
		if (this.mode == ChaDirector.modes.CostumeStage) {
			this.chaAnimation.actCostumeRelax();
		}
	}

	/// <summary>
	/// Ignored while dead, falling, waiting, bouncing, dodging or hurting. During an action the
	/// move is refused until actPosActionStart, and after that it cancels the action.
	/// </summary>
	public void recMove (float direction, bool speedMax, float posX, float posZ) {
		if (this.isDead || this.isFalling || this.isWaiting || this.isBouncing || this.isDodging || this.isHurting) {
			return;
		}
	
		if (this.isActing) {
			if (Time.time < this.actPosActionStart) {
				return;
			}
			this.actFinish();
		}
		
		this.moveDestination.x = posX;
		this.moveDestination.z = posZ;
		this.moveSetScrollDirection(direction);
		this.isMoving = true;
		this.isMovingMax = speedMax;
	}

	/// <summary>
	/// moveScrollDirectionLast is always updated. The facing quaternions are rebuilt only when the
	/// active direction actually changes.
	/// </summary>
	private void moveSetScrollDirection (float newScrollDirection) {
		this.moveScrollDirectionLast = newScrollDirection;
		if (this.moveScrollDirection != newScrollDirection) {
			this.moveScrollDirection = newScrollDirection;
			this.rolUpdateQuaternion();
		}
	}
	
	public void recMoveStop (float posX, float posZ) {
		this.moveDestination.x = posX;
		this.moveDestination.z = posZ;
	}
	
	/// <summary>
	/// Max speed applies on the ground if InputX.keyRight_HT is above 1, if the character was
	/// moving at max before an action that ended less than 0.1 s ago, or if isMovingMax_LastTime is
	/// less than 0.4 s old. moveChkLeftMax is the same check for the left key.
	/// </summary>
	public bool moveChkRightMax () {
		return this.unitControl.isGrounded 
			&& (
				InputX.keyRight_HT > 1 
				|| (this.moveMaxBeforeAction && (Time.time - this.actEnd < 0.1f))
				|| (Time.time - this.isMovingMax_LastTime < 0.4f)
			);
	}

	public bool moveChkLeftMax () {
		return this.unitControl.isGrounded 
			&& (
				InputX.keyLeft_HT > 1 
				|| (this.moveMaxBeforeAction && Time.time - this.actEnd < 0.1f)
				|| (Time.time - this.isMovingMax_LastTime < 0.4f)
			);
	}

	/// <summary>
	/// Adds the walk, run or jump force for this step. Horizontal speed follows the move direction,
	/// and vertical speed follows the jump phase or gravity.
	/// </summary>
	private void moveApply () {
		// For example, a max move gives 3.4, a normal grounded move gives 0, and a normal airborne
		// move gives 0 * 1.5 = 0.
		this.moveSpeed = (!this.isMovingMax) ? (!this.isJumping ? ChaDirector.moveSpeedMinMax.x : ChaDirector.moveSpeedMinMax.x * 1.5f) : ChaDirector.moveSpeedMinMax.y;
		
		// Moving into an obstruction on the same side zeroes the speed, so the character pushes
		// against it without passing.
		if (this.moveScrollDirection == 1 && this.obstructRight) {
			this.moveSpeed = 0;
		} else if (this.moveScrollDirection == -1 && this.obstructLeft) {
			this.moveSpeed = 0;
		}
		
		this.moveForceAdd = Vector3.zero;
		this.moveForceAdd.x = this.moveWorldDirection.x * this.moveSpeed * this.moveScrollDirection;
		this.moveForceAdd.z = this.moveWorldDirection.z * this.moveSpeed * this.moveScrollDirection;
		if (this.isJumping) {
			if (this.isJumpingUp) {
				// When the rise blend completes, the jump switches to its fall phase, starting at
				// x 1 with y 0 as the fade target.
				if (this.jumpBlend.x >= 1) {
					this.jumpBlend.x = 1;
					this.jumpBlend.y = 0;
					this.isJumpingUp = false;
				}
				this.moveForceAdd.y = MathX.Sinerp (
					ChaDirector.jumpSpeed,
					0f,
					this.jumpBlend.x
				);
			} else {
				// In the fall phase the vertical speed blends between gravityForce and the
				// captured falling velocity according to jumpBlend.x.
				this.moveForceAdd.y = MathX.Sinerp (
					ChaDirector.gravityForce,
					0f + this.additiveFallingVelocity,
					this.jumpBlend.x
				);
			}
		} else {
			if (this.isSlipping) {
				// The halving comes before y is set, so slipping slows horizontal movement only
				// and leaves gravity at full strength.
				this.moveForceAdd *= 0.5f;
			}
			this.moveForceAdd.y = ChaDirector.gravityForce;
			
			this.chaAnimation.moveRun();
		}
		
		this.moveForce += this.moveForceAdd;
		
		if (this.unitControl.isGrounded) {
			this.chaEffect.efxMoveDust();
		}
	}
	
	/// <summary>
	/// Arrival is tested on x only, and an overshoot also counts. Moving left ends at or below the
	/// destination x; moving right, or with no direction, ends at or above it.
	/// </summary>
	public void moveFinish () {
		bool finishFlag = false;
		
		if (this.moveScrollDirection < 0) {
			finishFlag = (this.thisTransform.position.x <= this.moveDestination.x);
		} else {
			finishFlag = (this.thisTransform.position.x >= this.moveDestination.x);
		}
		
		if (finishFlag) {
			this.isMoving = false;
			this.breakScrollDirection = this.moveScrollDirection;
			this.moveScrollDirection = 0;
			if (this.unitControl.isGrounded 
			&& !this.isJumping
			) {
				// Stopping from max speed plays the break animation and starts the slide, at most
				// once per 0.5 s; any other stop goes straight to idle.
				if (this.isMovingMax && Time.time - this.breakLastTime > 0.5f) {
					this.chaAnimation.moveBreak();
					this.breakBlend = 1;
					this.breakLastTime = Time.time;
				} else {
					this.chaAnimation.actIdle();
				}	
			}
			this.isMovingMax = false;
			
			// A mercenary always faces right again after it stops.
			if (this.isMercenary) {
				this.moveScrollDirection = 1f;
				this.moveScrollDirectionLast = 1f;
				this.rolUpdateQuaternion();
			}
		}
	}
	
	/// <summary>
	/// The slide force is the world direction times breakScrollDirection times breakBlend * 5, with
	/// gravity as y. It gives 5 on the first step and 4.75 on the next, and decays only while that
	/// side is free.
	/// </summary>
	private void moveBreakSlideApply () {
		if (this.breakBlend > 0f) {
			if (this.isJumping && this.isJumpingUp) {
				return; //prevent doing break blending during jump up phase
			}
			if ((this.breakScrollDirection ==  1 && (!this.obstructRight))
			||	(this.breakScrollDirection == -1 && (!this.obstructLeft))
			) {
				this.moveForceAdd = Vector3.zero;
				this.moveForceAdd = (this.moveWorldDirection * this.breakScrollDirection) * (this.breakBlend * 5f);
				this.moveForceAdd.y = ChaDirector.gravityForce;
				this.moveForce += this.moveForceAdd;
				this.breakBlend -= 0.05f;
			}
		}
	}
	
	/// <summary>
	/// Clears movement and the break slide but keeps moveScrollDirectionLast, so the facing
	/// survives.
	/// </summary>
	public void moveReset () {
		this.isMoving = false;
		this.isMovingMax = false;
		this.moveScrollDirection = 0;
		this.breakBlend = 0;
		this.breakScrollDirection = 0;
	}
	
	/// <summary>
	/// The facing direction comes from the active direction, or from the last one while standing.
	/// In the lobby the stay facing is Cross(world, down); for a world direction of (1, 0, 0) that
	/// is (0, 0, -1).
	/// </summary>
	private void rolUpdateQuaternion () {
		this.rolMovingTargetDirection = this.moveWorldDirection * ((this.moveScrollDirection != 0) ? this.moveScrollDirection : this.moveScrollDirectionLast);
		this.rolMovingTargetQuaternion = Quaternion.LookRotation(this.rolMovingTargetDirection, Vector3.up);
		if (ClientManager.stayInLobby) {
			this.rolStayTargetDirection = Vector3.Cross(this.moveWorldDirection, Vector3.down);
			this.rolStayTargetQuaternion = Quaternion.LookRotation(this.rolStayTargetDirection, Vector3.up);
		} else {
			this.rolStayTargetDirection = this.rolMovingTargetDirection;
			this.rolStayTargetQuaternion = this.rolMovingTargetQuaternion;
		}
	}
	
	/// <summary>
	/// A jump is allowed only on the ground and, during an action, only after actPosActionStart.
	/// The jump interval then limits it to once per 0.24 s after the last landing.
	/// </summary>
	public bool jumpChk () {
		if (this.unitControl.isGrounded 
		&& (!this.isActing || (this.isActing && Time.time > this.actPosActionStart))
		) {
            return this.jumpInterval.Check(Time.time);
		}
		return false;
	}

	/// <summary>
	/// A chained jump skips the interval while the character has a move direction.
	/// </summary>
	public bool jumpChainChk () {
		return this.unitControl.isGrounded 
		&& (this.moveScrollDirection != 0 || this.jumpInterval.Check(Time.time));
	}

	/// <summary>
	/// Starts the rise phase with jumpBlend at (0, 1). During an action the jump is refused before
	/// actPosActionStart and cancels the action after it.
	/// </summary>
	public void recJump () {
		if (this.unitControl.isGrounded) {
			if (this.isActing) {
				if (Time.time >= this.actPosActionStart) {
					this.actFinish();
				} else {
					return;
				}
			}
			
			this.isJumping = true;
			this.isJumpingUp = true;
			this.jumpStep = 1;
			this.jumpBlend.y = 1;
			this.jumpBlend.x = 0;
			this.chaAnimation.jumpStart();
			this.jumpRay.origin = this.thisTransform.position;
			
			// Leaving the ground releases side obstructions, except those marked to block jumps
			// too.
			if (this.obstructRight) {
				if (!this.obstructRightObj.obstOnJump) {
					this.obstructRight = false;
				}
			}
			if (this.obstructLeft) {
				if (!this.obstructLeftObj.obstOnJump) {
					this.obstructLeft = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Ends any jump or fall on touchdown. It resets the jump state, picks the landing animation
	/// and effects, optionally ends a landing action, and always interrupts active skills.
	/// </summary>
	public void jumpFinish () {
		this.additiveFallingVelocity = 0;
		this.breakBlend = 0; //prevent moveBreak condition
		this.isJumping = false;
		this.jumpStep = 0;
		// Stamping the landing time makes jumpChk's 0.24 s spacing count from touchdown.
		this.jumpInterval.lastTime = Time.time;
		this.jumpBlend = Vector2.zero;
		bool enableReqAction = false;
		if (this.isActing) {
			if (this.actCurrentData.landing) {
				enableReqAction = true;
			}
		}
		// Re-arms the one-drift-per-jump capture used by recAction.
		this.actAirMoveForceClearFlag = true;
		if (this.isFirstAppear) {
			StartCoroutine(this.chaAnimation.actIdleFirstAppear());
			this.isFirstAppear = false;
		} else {
			// Landing while moving keeps the run going and only spawns dust.
			if (this.isMoving) {
				this.chaEffect.efxLandingDust();
			} else {
				if (!this.isHurting && !this.isBouncing) {
					if (this.isActing) {
						if (this.actCurrentData.landing) {
							this.chaAnimation.jumpActionLanding(!this.actCurrentData.animLandingFlag ? string.Empty : this.actCurrentData.animLanding);
							this.actLoadEfx_Landing(false);
							// A landing action whose reaction is a combo on landing is not ended
							// here, so its combo can continue.
							if (this.actCurrentData.reactionAvailable) {
								if (this.actCurrentData.reactionEvent == Action.reactionEvent.OnLanding
								&& this.actCurrentData.reactionType == Action.reactionType.Combo) {
									enableReqAction = false;
								}
							}
						}
					} else {
						this.chaAnimation.jumpLanding();
					}
					this.chaEffect.efxLandingDust();
				}
			}
		}
		// The action ends after the landing animation and effects have been chosen, because they
		// read actCurrentData first.
		if (enableReqAction) {
			this.actFinish();
		}
		this.chaEffect.efxAura.clearSkill_ByDamage();
        this.actClearSkill();
    }
	
	/// <summary>
	/// Forces the fall phase from any state; x 1 with y 0 makes the fall start from
	/// additiveFallingVelocity.
	/// </summary>
	private void jumpResetUpPhase () {
		this.isJumpingUp = false;
		this.jumpBlend.x = 1;
		this.jumpBlend.y = 0;
		this.isJumping = true;
	}
	
	/// <summary>
	/// Used when the character walks off a ledge. It enters the fall phase and drops the current
	/// action and its queue, so nothing fires mid-air from a ground action.
	/// </summary>
	private void jumpFallApply () {
		this.isJumping = true;
		this.isJumpingUp = false;
		this.jumpStep = 1;
		this.jumpBlend = new Vector2(1, 0);
		// clear action behavior
		this.actFinish();
		this.actClearQueue();
	}

	/// <summary>
	/// Only the player reacts. Each obstruction applies only if its flag matches the current state:
	/// obstOnAtk while acting, obstOnMove on the ground, and obstOnJump while jumping in the air.
	/// Characters count only when they are on another team and not falling or dead. Unit types
	/// other than monster, character and prop always apply.
	/// </summary>
	public void recMessageObstruct (UnitObstruct obsCollider) {
		if (this.isPlayer) {
			if (this.unitControl.isGrounded) {
				if (obsCollider.unitType == UnitDirector.types.Monster) {
					if (this.isActing) {
						if (obsCollider.obstOnAtk) {
							this.applyObstruct(obsCollider);
						}
					} else {
						if (obsCollider.obstOnMove) {
							this.applyObstruct(obsCollider);
						}
					}
				} else if (obsCollider.unitType == UnitDirector.types.Character) {
					if (obsCollider.character.team != team) {
						if (!obsCollider.character.isFalling && !obsCollider.character.isDead) {
							if (this.isActing) {
								if (obsCollider.obstOnAtk) {
									this.applyObstruct(obsCollider);
								}
							} else {
								if (obsCollider.obstOnMove) {
									this.applyObstruct(obsCollider);
								}
							}
						}
					}
				} else if (obsCollider.unitType == UnitDirector.types.Prop) {
					if (this.isActing) {
						if (obsCollider.obstOnAtk) {
							this.applyObstruct(obsCollider);
						}
					} else {
						if (obsCollider.obstOnMove) {
							this.applyObstruct(obsCollider);
						}
					}
				} else {
					this.applyObstruct(obsCollider);
				}
			} else {
				if (obsCollider.unitType == UnitDirector.types.Monster) {
					if (this.isActing) {
						if (obsCollider.obstOnAtk) {
							this.applyObstruct(obsCollider);
						}
					} else if (this.isJumping) {
						if (obsCollider.obstOnJump) {
							this.applyObstruct(obsCollider);
						}
					}
				} else if (obsCollider.unitType == UnitDirector.types.Character) {
					if (obsCollider.character.team != team) {
						if (!obsCollider.character.isFalling && !obsCollider.character.isDead) {
							if (this.isActing) {
								if (obsCollider.obstOnAtk) {
									this.applyObstruct(obsCollider);
								}
							} else if (this.isJumping) {
								if (obsCollider.obstOnJump) {
									this.applyObstruct(obsCollider);
								}
							}
						}
					}
				} else if (obsCollider.unitType == UnitDirector.types.Prop) {
					if (this.isActing) {
						if (obsCollider.obstOnAtk) {
							this.applyObstruct(obsCollider);
						}
					} else if (this.isJumping) {
						if (obsCollider.obstOnJump) {
							this.applyObstruct(obsCollider);
						}
					}
				} else {
					this.applyObstruct(obsCollider);
				}
			}
		}
	}
	
	/// <summary>
	/// The side comes from the direction to the obstruction's parent transform. Force already built
	/// this step is zeroed only if the character is heading into that side.
	/// </summary>
	private void applyObstruct (UnitObstruct obsCollider) {
		if (this.getMoveScrollDirection(this.thisTransform, obsCollider.transform.parent) == 1) {
			this.obstructRight = true;
			this.obstructRightObj = obsCollider;
			if (this.moveScrollDirection == 1) {
				this.moveForce = Vector3.zero;
			}
			// Each contact takes a new id, so only the clear coroutine started by the latest
			// contact can lift the flag. Repeated contacts within 0.24 s therefore keep the side
			// blocked.
			this.obstructRightCallbackId = Callback.GenerateId(this.obstructRightCallbackId, 1000000);
			StartCoroutine(this.obstructRightClear(this.obstructRightCallbackId));
		} else {
			this.obstructLeft = true;
			this.obstructLeftObj = obsCollider;
			if (this.moveScrollDirection == -1) {
				this.moveForce = Vector3.zero;
			}
			this.obstructLeftCallbackId = Callback.GenerateId(this.obstructLeftCallbackId, 1000000);
			StartCoroutine(this.obstructLeftClear(this.obstructLeftCallbackId));
		}
	}
	
	private IEnumerator obstructRightClear (int callbackId) {
		yield return new WaitForSeconds(0.24f);
		if (callbackId == this.obstructRightCallbackId) {
			this.obstructRight = false;
		}
	}
	
	private IEnumerator obstructLeftClear (int callbackId) {
		yield return new WaitForSeconds(0.24f);
		if (callbackId == this.obstructLeftCallbackId) {
			this.obstructLeft = false;
		}
	}

	/// <summary>
	/// Queues the given action as a non-chained entry and requests it at once; in the air the
	/// request is dropped.
	/// </summary>
	public void reqActionByID (int actionID) {
		if (!this.unitControl.isGrounded) {
			return;
		}
		this.actQueueKey = Action.convertIdToKey(actionID);
		this.actQueueTimeStamp = Time.time;
		this.actQueueChain = false;
		this.actQueueOrderId = Callback.GenerateId(this.actQueueOrderId, 100000000);
		this.reqAction();
	}
	
	/// <summary>
	/// actGetId fills the queue as a side effect, so reqAction runs with the key it chose.
	/// </summary>
	public void reqActionByKey (InputX.keys key) {
        int actionId = this.actGetId(key);
		if (actionId >= 0) {
			this.reqAction();
		}
    }
	
	public void reqActionByChain () {
		// For a combo that turns into a jump action while airborne, the fall blend restarts from
		// zero with no carried velocity and no float phase.
		if (this.actCurrentData.comboOverrideCombineTypeToJump) {
			if (this.unitControl.isGrounded) {
			} else {
				this.isJumping = true;
				this.isJumpingUp = false;
				this.jumpBlend.x = 0;
				this.jumpBlend.y = 0;
				this.additiveFallingVelocity = 0f;
				this.actAirPrePhase = false;
			}
		}
		this.reqAction();
	}
	
	/// <summary>
	/// Refused in blocked states and while the current action id modulo 1000000 is above 390000.
	/// Otherwise it builds the skill key and queues it, and the return value reports whether the
	/// key exists.
	/// </summary>
	public bool reqActionSkill (int skillId) {
		if (this.isDead || this.isFalling || this.isWaiting || this.isBouncing || this.isHurting || this.isBlocking) {
			return false;
		} else {
			if (this.isActing && this.actCurrent_Id % 1000000 > 390000) {
				return false;
			}
			// skillId / 10000 is padded to six digits, and the middle part is 06 in the air and 00
			// on the ground; for example, skillId 1230000 on the ground gives 000123_00_00.
			string skillActionKey = string.Format("{0:000000}_{1:00}_00", (skillId / 10000), !this.unitControl.isGrounded ? 6 : 0);
			
			if (DataBase.AccessData<DataBaseCharacter>((int)this.chaType).actions.ContainsKey (skillActionKey)) {
				this.actQueueKey = skillActionKey;
				if (!this.isMercenary) {
					this.reqAction();
				} else {
					this.moveMercOfsProcess(DataBase.AccessData<DataBaseCharacter>((int)this.chaType).actions[skillActionKey].mercenaryOffsetX);
				}
				return true;
			} else {
				return false;
			}
			
		}
	}
	
	/// <summary>
	/// Looks up the queued key in the type's action table, so actQueueKey must name an existing
	/// action. It stamps a serial and local key, precomputes targets, and schedules recAction.
	/// </summary>
	public void reqAction () {
		DataBaseCharacter.ActionData tempActionData = DataBase.AccessData<DataBaseCharacter>((int)this.chaType).actions[this.actQueueKey];

		this.actAuthorize_Serial = this.actGetSerialNumber();
		this.actAuthorize_Time = Time.time;
		this.actAuthorize_LocalKey = this.actAuthorize_Serial + "#" + this.actAuthorize_Time;
		
		this.actReq_Id = Action.convertKeyToId(this.actQueueKey);
		// Targets are found now, at request time, and passed along, so recAction applies them
		// instead of searching again.
		this.actReq_TargetData = this.actGetSkillTargetData(tempActionData, 0f);

		this.actAuthorize_LocalList.Add(this.actAuthorize_LocalKey);
		this.StartCoroutine(this.reqAction_ByLocal(this.actReq_Id, this.actAuthorize_Serial, this.actAuthorize_Time, this.actReq_TargetData));
	}
	
	/// <summary>
	/// Waiting for the end of the frame runs recAction after the current frame's updates, with the
	/// values captured at request time.
	/// </summary>
	private IEnumerator reqAction_ByLocal (int newActionId, int serialNumber, float timeStamp, string targetData) {
		yield return new WaitForEndOfFrame();
		this.recAction(newActionId, 0f, serialNumber, timeStamp, targetData);
	}

	/// <summary>
	/// Removes only the first matching key, so each authorization can be consumed once.
	/// </summary>
	public bool chkAction_IsLocalAuthorize (string key) {
		for (int loop = 0; loop < this.actAuthorize_LocalList.Count; loop++) {
			if (this.actAuthorize_LocalList[loop] == key) {
				this.actAuthorize_LocalList.RemoveAt(loop);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Coroutine that resolves which launch action follows a charge. It runs only for the charging
	/// key and only once at a time, guarded by actLaunchingProcess.
	/// </summary>
	public IEnumerator reqActionLaunch(InputX.keys key) {
		if (this.actChargingInputKey == key && !this.actLaunchingProcess) {
			this.actLaunchingProcess = true;
			if (Time.time < this.actEnd) {
				// If the charge animation is still running, the wait is at least 0.5 s even when
				// less time remains.
				yield return new WaitForSeconds (Mathf.Max (0.5f, this.actEnd - Time.time));
			}
			if (this.actChargingKey != string.Empty) {
				// The first six characters of the charging key are kept and the current combine
				// type is appended; 000123_00_00 relaunched in the air with type 6 becomes
				// 000123_06_00.
				string skillActionKey = this.actChargingKey.Substring (0, 6) + "_";
				
				Action.combineTypes newActionType = this.actGetCombineType();
				string newActionKey = skillActionKey + string.Format("{0:00}", (int)newActionType) + "_00";
				
				if (DataBase.AccessData<DataBaseCharacter>((int)this.chaType).actions.ContainsKey(newActionKey)) {
					this.actChargingId = Action.convertKeyToId(newActionKey);
					this.actChargingKey = newActionKey;
				} else {
					// Compatible types are tried in order, and the first existing key that allows
					// charging wins. If none matches, the previous charging key and its data stay.
					Action.combineTypes[] compatibleType = Action.GetCompatibleType(newActionType);
					for (int loop = 0; loop < compatibleType.Length; loop++) {
						newActionKey = skillActionKey + string.Format("{0:00}", (int)compatibleType[loop]) + "_00";
						if (DataBase.AccessData<DataBaseCharacter>((int)this.chaType).actions.ContainsKey(newActionKey)) {
							if (DataBase.AccessData<DataBaseCharacter>((int)this.chaType).actions[newActionKey].chargeAvailable) {
								this.actChargingId = Action.convertKeyToId(newActionKey);
								this.actChargingKey = newActionKey;
								break;
							}
						}
					}
				}
				this.actChargingData = DataBase.AccessData<DataBaseCharacter>((int)this.chaType).actions[this.actChargingKey];
				this.actLaunchingProcess = false;
			} else {
				this.actLaunchingProcess = false;
			}
		}
	}
	
	/// <summary>
	/// Builds the target string for reqAction. A charge action gives one comma-separated entry per
	/// launch effect for the current ground or air state. Any other action gives the once-effects,
	/// a '#', then the trigger effects. Missing lists and sysEfx paths give "na".
	/// </summary>
	public string actGetSkillTargetData (DataBaseCharacter.ActionData tempActionData, float chargeRate) {
		string result = string.Empty;

		if (tempActionData.chargeAvailable) {
			if (this.unitControl.isGrounded) {
				if (tempActionData.chargeEfxLaunchingGroundFlag) {
					for (int loop = 0; loop < tempActionData.chargeEfxLaunchingGround.Length; loop++) {
						if (tempActionData.chargeEfxLaunchingGround[loop].Contains("sysEfx")) {
							result += ((loop > 0) ? "," : string.Empty) + "na";
						} else {
							result += ((loop > 0) ? "," : string.Empty);
							// Each effect is instantiated in preview mode only to find its
							// targets, and destroyed again in the same call.
							SkillControl tempSC = this.actLoadEfx_SkillControl(tempActionData.chargeEfxLaunchingGround[loop], true);
							result += tempSC.preFindTarget(chargeRate, this.team);
                            UnityEngine.Object.Destroy(tempSC.gameObject);
                        }
					}
				} else {
					result += "na";
				}
			} else {
				if (tempActionData.chargeEfxLaunchingAirFlag) {
					for (int loop = 0; loop < tempActionData.chargeEfxLaunchingAir.Length; loop++) {
						if (tempActionData.chargeEfxLaunchingAir[loop].Contains("sysEfx")) {
							result += ((loop > 0) ? "," : string.Empty) + "na";
						} else {
							result += ((loop > 0) ? "," : string.Empty);
							SkillControl tempSC = this.actLoadEfx_SkillControl(tempActionData.chargeEfxLaunchingAir[loop], true);
							result += tempSC.preFindTarget(chargeRate, this.team);
                            UnityEngine.Object.Destroy(tempSC.gameObject);
                        }
					}
				} else {
					result += "na";
				}
			}
			return result;
		} else {
			if (tempActionData.efxOnceFlag) {
				for (int loop = 0; loop < tempActionData.efxOnce.Length; loop++) {
					if (tempActionData.efxOnce[loop].Contains("sysEfx")) {
						result += ((loop > 0) ? "," : string.Empty) + "na";
					} else {
                        result += ((loop > 0) ? "," : string.Empty);
                        SkillControl tempSC = this.actLoadEfx_SkillControl(tempActionData.efxOnce[loop], true);
                        result += tempSC.preFindTarget(chargeRate, this.team);
						UnityEngine.Object.Destroy (tempSC.gameObject);
					}
				}
			} else {
				result += "na";
			}
			
			result += "#";
			
			if (tempActionData.efxTriggerFlag) {
				for (int loop = 0; loop < tempActionData.efxTrigger.Length; loop++) {
					if (tempActionData.efxTrigger[loop].Contains("sysEfx")) {
						result += ((loop > 0) ? "," : string.Empty) + "na";
					} else {
						result += ((loop > 0) ? "," : string.Empty);
						SkillControl tempSC = this.actLoadEfx_SkillControl(tempActionData.efxTrigger[loop], true);
						result += tempSC.preFindTarget(chargeRate, this.team);
						UnityEngine.Object.Destroy (tempSC.gameObject);
					}
				}
			} else {
				result += "na";
			}

			return result;
		}
	}
	
	/// <summary>
	/// Starts an action from its id, serial, timestamp and target data. Blocked states cancel
	/// instead. Otherwise it resets hit and queue counters, captures air drift, computes timing
	/// windows, spawns effects, sounds and camera triggers, and records the auto-chain keys.
	/// </summary>
	public void recAction (int newActionId, float chargeTime, int serialNumber, float timeStamp, string targetData) {
		// A blocked state ends any running action and clears the queue, so a late request cannot
		// leave stale keys behind.
		if (this.isDead || this.isFalling || this.isWaiting || this.isBouncing || this.isHurting || this.isBlocking) {
			this.actFinish();
			this.actClearQueue();
			return;
		}
		
		this.actCurrent_Id = newActionId;
		this.actCurrent_Key = Action.convertIdToKey(newActionId);
		this.actCurrent_SerialNumber = serialNumber;
		// The reference copy is advanced by actLoadEfx_Apply for each effect and target, while
		// actCurrent_SerialNumber keeps the original for later checks.
		this.actCurrent_SerialReference = serialNumber;
		this.actCurrent_TotalHit = 0;
		this.actCurrent_CalculateSubHit = false;
		this.actQueueOrderId = 0;
		this.actQueueOrderLast = -1;
		this.actCurrent_ReactionFlag = false;
		this.actQueueChain = false;
		
		if (this.isMercenary) {
			this.moveScrollDirection = 1f;
			this.moveScrollDirectionLast = 1f;
			this.rolUpdateQuaternion();
			this.thisTransform.rotation = rolMovingTargetQuaternion;
		}
		
		// The first airborne action of a jump drifts at 3.4 if the character was moving at max, at
		// 0 for a normal move, and at 0 when standing. Later actions in the same jump get no
		// drift.
		if (this.isJumping) {
			if (this.actAirMoveForceClearFlag) {
				if (this.isMoving) {
					this.actAirMoveForce = !this.isMovingMax ? ChaDirector.moveSpeedMinMax.x : ChaDirector.moveSpeedMinMax.y;
				} else {
					this.actAirMoveForce = 0;
				}
				this.actAirMoveForceClear = new Vector2(1, 0);
				this.actAirMoveForceClearFlag = false;
			} else {
				this.actAirMoveForce = 0;
			}
			this.jumpResetUpPhase();
		}
		
		// Saved before moveReset clears isMovingMax.
		this.moveMaxBeforeAction = this.isMovingMax;
		this.moveReset();
		this.actScrollDirection = this.moveScrollDirectionLast;
		this.actToggleDirection = false;
		
		// Per-target hit counts start fresh for each action.
		this.damageTargetHits.Clear();
		
		this.chaEffect.efxWeaponTrailClearOverride();

		this.actAirPrePhase = true;
		// Exceed actions only get their data and player voice here; they get no timings, effects
		// or animation in this method.
		if (Action.getActionId(newActionId) > 79) {
			if (DataBase.AccessData<DataBaseCharacter>((int)this.chaType).actions.ContainsKey(this.actCurrent_Key)) {
				this.isActing = true;
				
				this.isActingExceed = true;

				this.actCurrentData = DataBase.AccessData<DataBaseCharacter>((int)this.chaType).actions[this.actCurrent_Key];
				
				if (Config.userConfig.sfxEnabled) {
					if (this.isPlayer) {
						if (this.actCurrentData.voiceFlag) {
							StartCoroutine( this.actSFX_Apply(
								this.actSFX_GetVoiceClip(this.actCurrentData.voice),
								this.actCurrentData.voiceDelayTime
							));
						}
					}
				}
			} else {
				Debug.Log("Not found Action Key " + this.actCurrent_Key);
			}
		} else {
			if (DataBase.AccessData<DataBaseCharacter>((int)this.chaType).actions.ContainsKey(this.actCurrent_Key)) {
				this.isActing = true;

				this.actCurrentData = DataBase.AccessData<DataBaseCharacter>((int)this.chaType).actions[this.actCurrent_Key];
				this.actCurrent_Speed = this.actCurrentData.speed;
				this.actCurrent_CalculateSubHit = this.actCurrentData.splitCalculateSubHit;
				
				string actClipAnim = this.actUpdateActionTime();

				this.actCurrent_TriggerTime = 0;
				// Without a chain trigger time, the whole clip length is used, so the chain window
				// opens only at the clip's end.
				if (this.chaAnimation.actChainTriggerTime.ContainsKey(actClipAnim)) {
					this.actCurrent_TriggerTime = this.chaAnimation.actChainTriggerTime[actClipAnim];
				} else {
					this.actCurrent_TriggerTime = actLenght;
					DebugX.Log("Not found chain trigger time for animation clip " + actClipAnim);
				}
				// For example, with start 10, length 1.0 and trigger 0.4, the chain window is 10.4
				// to 10.72, the post-action start is 10.4, and a delay of 0.2 at multiplier 1 ends
				// at 10.6.
				this.actChainBegin = this.actStart + this.actCurrent_TriggerTime;
				this.actChainEnd = this.actStart + this.actCurrent_TriggerTime + ChaDirector.actChainExtraTime;
				this.actPosActionStart = this.actStart + this.actCurrent_TriggerTime;
				this.actDelayEnd = this.actPosActionStart + this.actCurrentData.delay * this.actDelayMultiplyTime;

				// The air float lasts a quarter of the time after the trigger; in the same
				// example, 10.4 + 0.6 * 0.25 = 10.55.
				this.actAirFloatEnd = this.actStart + this.actCurrent_TriggerTime + (this.actLenght - this.actCurrent_TriggerTime) * 0.25f;
				
				// Charge actions spawn their ground or air launch effects with the whole target
				// string, which has no '#' part.
				if (this.actCurrentData.chargeAvailable) {
					if (this.unitControl.isGrounded) {
						if (this.actCurrentData.chargeEfxLaunchingGroundFlag) {
							this.actLoadEfx_Apply(
								this.actCurrent_Id,
								this.actCurrentData,
								this.actCurrentData.chargeEfxLaunchingGround,
								chargeTime,
								ref this.actCurrent_SerialReference,
								timeStamp,
								targetData
							);
						}
					} else {
						if (this.actCurrentData.chargeEfxLaunchingAirFlag) {
							this.actLoadEfx_Apply(
								this.actCurrent_Id,
								this.actCurrentData,
								this.actCurrentData.chargeEfxLaunchingAir,
								chargeTime,
								ref this.actCurrent_SerialReference,
								timeStamp,
								targetData
							);
						}
					}
				} else {
					// calculate target from TargetData
					string[] dataTargets = targetData.Split('#');
					
					// pre-target
					if (this.actCurrentData.efxOnceFlag) {
						// dataTargets[0] holds the once-effect targets before the '#', and
						// dataTargets[1] those of the trigger effects after it.
						this.actLoadEfx_Apply(
							this.actCurrent_Id,
							this.actCurrentData, 
							this.actCurrentData.efxOnce,
							chargeTime,
							ref this.actCurrent_SerialReference,
							timeStamp,
							dataTargets[0]
						);
					}
					
					// trigger-target
					if (this.actCurrentData.efxTriggerFlag) {
						// Without an effect trigger time, trigger effects spawn at the clip's end.
						float tempTriggerTime;
						if (this.chaAnimation.actEfxTriggerTime.ContainsKey(actClipAnim)) {
							tempTriggerTime = this.chaAnimation.actEfxTriggerTime[actClipAnim];
						} else {
							tempTriggerTime = this.actLenght;
							Debug.Log("Not found bullet trigger time for animation clip " + actClipAnim);
						}
						StartCoroutine(
							this.recAction_LaunchTrigger(
								tempTriggerTime,
								this.actCurrent_Id,
								this.actCurrentData,
								this.actCurrentData.efxTrigger,
								chargeTime,
								this.actCurrent_SerialNumber,
								this.actCurrent_SerialReference,
								timeStamp, Time.time, dataTargets[1]
							)
						);
					}
				}
				

				// sfx
				if (Config.userConfig.sfxEnabled) {
					// Action sfx plays for every character, but the voice plays only for the
					// player.
					if (this.actCurrentData.sfxFlag) {
						StartCoroutine( this.actSFX_Apply(
								this.actSFX_GetSFXClip(this.actCurrentData.sfx),
								this.actCurrentData.sfxDelayTime
							));
					}
					
					if (this.isPlayer) {
						if (this.actCurrentData.voiceFlag) {
							StartCoroutine( this.actSFX_Apply(
								this.actSFX_GetVoiceClip(this.actCurrentData.voice),
								this.actCurrentData.voiceDelayTime
							));
						}
					}
				}
				
				this.chaEffect.efxWeaponTrailOverride(this.actCurrentData);
				// Both weapon controls, when present, restart their sub-hit tracking for the new
				// action.
				if (this.chaCustom.wprControl != null) {
					this.chaCustom.wprControl.ResetSubDamageHit();
				}
				if (this.chaCustom.wplControl != null) {
					this.chaCustom.wplControl.ResetSubDamageHit();
				}
				
				// camera trigger
				if (this.actCurrentData.applyCameraViewByTime) {
					StartCoroutine(this.actApplyCameraViewByTime(this.actCurrent_Id, this.actCurrentData.applyCameraViewAtTime, this.actCurrentData.onDamageCameraView, this.actCurrentData.onDamageCameraViewDuration));
				}
				
				// trigger with Overdrive Combo
				if (this.actCurrentData.comboType == dbActionParametric.ComboTypes.OverdriveCombo) {
					// Overdrive and Xceed combos make the character invulnerable for the clip plus
					// 0.2 s; a 1.5 s clip protects until now + 1.7.
					this.iframeEndTime = Time.time + this.chaAnimation.myAnimation[actClipAnim].length + 0.2f;
					if (this.actCurrentData.consumeOverdriveGauge) {
						DataManager.characterBattleParameter.overdriveGaugeConsume();
						this.actOverdriveStartEfx();
					}
				} else if (this.actCurrentData.comboType == dbActionParametric.ComboTypes.XceedCombo) {
					this.iframeEndTime = Time.time + this.chaAnimation.myAnimation[actClipAnim].length + 0.2f;
				}
				
				this.chaAnimation.attack(actClipAnim, this.actCurrent_TriggerTime, this.actCurrentData.comboAvailable || this.actCurrentData.comboJumpEnabled);
			} else {
				DebugX.Log("Not found Action Key " + this.actCurrent_Key);
			}
		}
		
		// auto checker
		if (this.actCurrentData.comboAvailable) {
			// Every combo entry is scanned, so if several have the same style, the last one wins.
			this.actAutoChain_AutoKey = string.Empty;
			this.actAutoChain_XceedKey = string.Empty;
			foreach (KeyValuePair<string, DataBaseCharacter.ActionData.comboData> pair in this.actCurrentData.combo) {
				switch (pair.Value.style) {
					case dbActionParametric.ComboStyleTypes.Auto:
						this.actAutoChain_AutoKey = pair.Value.key;
						break;
					case dbActionParametric.ComboStyleTypes.Xceed:
						this.actAutoChain_XceedKey = pair.Value.key;
						break;
				}
			}
		} else {
			this.actAutoChain_AutoKey = string.Empty;
			this.actAutoChain_XceedKey = string.Empty;
		}
	}
	
	public void actOverdriveStartEfx () {
		ClientManager.chaEfxPools_OverdriveStart.UseObj(this.thisTransform.position + Vector3.forward * -0.5f, Quaternion.identity, 3f);
		CameraControl.main.shakeEfxStart(0.072f, 0.64f);
		UISound.Play(UISound.Clips.OverdriveStart);
	}
	
	public void actXceedStartEfx () {
		// The Xceed effect is placed 0.5 units from the character's center toward the main camera.
		ClientManager.chaEfxPools_XceedStart.UseObj(this.nodeCenter.position + (CameraControl.main.transform.position - this.nodeCenter.position).normalized * 0.5f, Quaternion.identity, 0.75f);
		UISound.Play(UISound.Clips.OverdriveStart);
	}

	public void recCharacterActionClearChain () {
		this.actFinish();
	}

	/// <summary>
	/// Stamps the action start and end from the chosen clip. Charge actions use the ground or air
	/// launch clip, and an empty name gives length 0, so the action ends the moment it starts.
	/// </summary>
	private string actUpdateActionTime () {
		this.actStart = Time.time;
		
		string actionAnim = string.Empty;
		if (this.actCurrentData.chargeAvailable) {
			if (this.unitControl.isGrounded) {
				actionAnim = this.actCurrentData.chargeAnimLaunchingGround;
			} else {
				actionAnim = this.actCurrentData.chargeAnimLaunchingAir;
			}
		} else {
			actionAnim = this.actCurrentData.anim;
		}
		this.actLenght = (actionAnim == string.Empty) ? 0f : this.chaAnimation.myAnimation[actionAnim].length;
		this.actEnd = this.actStart + this.actLenght;
		return actionAnim;
	}
	
	/// <summary>
	/// Delayed spawn of trigger effects. It runs only if the same action with the same serial is
	/// still active, so an interrupted or replaced action never fires its triggers.
	/// </summary>
	private IEnumerator recAction_LaunchTrigger (
		float nWaitTime,
		int nActionId, 
		DataBaseCharacter.ActionData nActionData, 
		string[] nEfxPaths, 
		float nChargeTimeInSeconds, 
		int nCurrentSerialNumber, 
		int nReferenceSerialNumber, 
		float nTimeStampInSeconds,
		float startDelayTime,
		string nTargetData
	) {
		yield return new WaitForSeconds (nWaitTime);
		
		if (this.isActing && this.actCurrent_Id == nActionId && this.actCurrent_SerialNumber == nCurrentSerialNumber) {
			this.actLoadEfx_Apply(
				nActionId,
				nActionData,
				nEfxPaths,
				nChargeTimeInSeconds,
				ref nReferenceSerialNumber, 
				nTimeStampInSeconds + (Time.time - startDelayTime), 
				nTargetData
			);
		}
	}
	
	/// <summary>
	/// Starts charging an action. Except for Special_Move, combine types 0 to 5 are accepted only
	/// on the ground and 6 and above only in the air; a ground request with type 7 is ignored.
	/// </summary>
	public void recActionCharge (int newActionChargeId, int serialNumber, int timeStamp) {
		if (this.isDead || this.isFalling || this.isWaiting || this.isBouncing || this.isHurting) {
			return;
		}
		
		this.recNewActionByCombineType = Action.getCombineType(newActionChargeId);
		if (this.recNewActionByCombineType != Action.combineTypes.Special_Move) {
			if (this.unitControl.isGrounded) {
				if ((int)this.recNewActionByCombineType > 5) {
					return;
				}
			} else {
				if ((int)this.recNewActionByCombineType < 6) {
					return;
				}
			}
		}
		
		this.actChargingId = newActionChargeId;
		this.actChargingKey = Action.convertIdToKey(newActionChargeId);
		this.actChargingData = DataBase.AccessData<DataBaseCharacter>((int)this.chaType).actions[this.actChargingKey];
		
		this.actCurrent_ReactionFlag = false;
		// Any running action ends, because charging replaces it.
		this.actFinish();

		this.isCharging = true;

		// A static charge stops movement and plays the ground or air charge clip. In the air it
		// also enters the fall phase.
		if (this.actChargingData.chargeType == Action.chargeType.Static) {
			this.moveReset();
			
			if (this.unitControl.isGrounded) {
				this.actLenght = this.chaAnimation.myAnimation[this.actChargingData.chargeAnimChargingGround].length;
				this.actStart = Time.time;
				this.actEnd = this.actStart + this.actLenght;
				this.chaAnimation.attackCharge(this.actChargingData.chargeAnimChargingGround);
			} else {
				this.jumpResetUpPhase();
				
				this.actLenght = this.chaAnimation.myAnimation[this.actChargingData.chargeAnimChargingAir].length;
				this.actStart = Time.time;
				this.actEnd = this.actStart + this.actLenght;
				this.chaAnimation.attackCharge(this.actChargingData.chargeAnimChargingAir);
			}
		} else {
			// A moving charge while walking or jumping only sets timing from the ground charge
			// clip and leaves the movement animation playing.
			if (this.isMoving || this.isJumping) {
				this.actLenght = this.chaAnimation.myAnimation[this.actChargingData.chargeAnimChargingGround].length;
				this.actStart = Time.time;
				this.actEnd = this.actStart + this.actLenght;
			} else {
				this.actLenght = this.chaAnimation.myAnimation[this.actChargingData.chargeAnimChargingGround].length;
				this.actStart = Time.time;
				this.actEnd = this.actStart + this.actLenght;
				this.chaAnimation.attackCharge(this.actChargingData.chargeAnimChargingGround);
			}
		}
		
		bool setEfxNow = false;
		string[] efxData = new string[0];
		if (this.unitControl.isGrounded) {
			if (this.actChargingData.chargeEfxChargingGroundFlag) {
				efxData = this.actChargingData.chargeEfxChargingGround;
				setEfxNow = true;
			}
		} else {
			if (this.actChargingData.chargeEfxChargingAirFlag) {
				efxData = this.actChargingData.chargeEfxChargingAir;
				setEfxNow = true;
			}
		}
		
		// Charging effects get no targets and share the request's serial; effects that snap to a
		// bone move to that bone's position.
		if (setEfxNow) {
			for (int loop = 0; loop < efxData.Length; loop++) {
				int efxSerialNumber = serialNumber;
				SkillControl.SkillInfo skillInfo = new SkillControl.SkillInfo(
					this.uniqueId,
					this.actChargingId,
					new SkillControl.targetInfo[0],
					this.thisTransform,
					efxSerialNumber,
					timeStamp,
					0f
				);
				SkillControl tempSC = this.actLoadEfx_SkillControl(efxData[loop], false);
				this.actCurrent_SkillControl.Add(tempSC);
				if (tempSC.BoneSnap) {
					tempSC.transform.position = this.unitBones[this.unitBonesHash[tempSC.BoneName]].position;
				}
				tempSC.SetInfo(skillInfo);
			}
		}
	}

	/// <summary>
	/// Spawns one effect per path. Each effect takes the current serial and each of its targets the
	/// following ones, which advances the caller's reference. Target lists are split by ',' per
	/// effect and by '&amp;' per target.
	/// </summary>
	public void actLoadEfx_Apply (
		int nActionId,
		DataBaseCharacter.ActionData nActionData,
		string[] nEfxPaths,
		float nChargeTimeInSeconds,
		ref int nSerialNumber,
		float nTimeStampInSeconds,
		string nTargetData) 
	{
		string[] splitTargets = nTargetData.Split(',');

		for (int loop = 0; loop < nEfxPaths.Length; loop++) {
			// For example, with serial 7001000 and two effects with one target each, the first
			// effect takes 7001000 and its target 7001001, and the second effect takes 7001002 and
			// its target 7001003.
			int tempSerialNumber = nSerialNumber;
			nSerialNumber++;
			
			string[] tempTargetList = splitTargets[loop].Split('&');
			List<SkillControl.targetInfo> tempSCTargetList = new List<SkillControl.targetInfo>();
			for (int target = 0; target < tempTargetList.Length; target++) {
				// "na" marks a missing target; it becomes a disabled entry with the id "x0".
				bool tempSubEnable = (tempTargetList[target] != "na");
				
				tempSCTargetList.Add(new SkillControl.targetInfo(
					tempSubEnable,
					!tempSubEnable ? "x0" : tempTargetList[target],
					nSerialNumber
				));
				nSerialNumber++;
			}

			// An empty path spawns nothing but still uses its serial numbers, so later effects
			// keep their slots.
			if (nEfxPaths[loop] != string.Empty) {
				// Paths containing "sysEfx" go through the skill-system route, with null target
				// data; all other paths create a SkillControl.
				if (nEfxPaths[loop].Contains("sysEfx")) {
					SkillSystem.SkillInfo skillInfo = new SkillSystem.SkillInfo(
						this.uniqueId,
						UnitDirector.types.Character,
						nActionId,
						null,
						null,
						this.thisTransform,
						tempSerialNumber,
						nTimeStampInSeconds,
						actGetChargeRateFromDuration(nChargeTimeInSeconds, nActionData)
					);
					SkillRootObject tempSRO = this.actLoadEfx_SkillSystem(nEfxPaths[loop], Vector3.zero);
					this.actCurrent_SkillSystem.Add(tempSRO);
					tempSRO.StartSkill(skillInfo);
				} else {
					SkillControl.SkillInfo skillInfo = new SkillControl.SkillInfo(
						this.uniqueId,
						nActionId,
						tempSCTargetList.ToArray(),
						this.thisTransform,
						tempSerialNumber,
						nTimeStampInSeconds,
						actGetChargeRateFromDuration(nChargeTimeInSeconds, nActionData)
					);
					SkillControl tempSC = this.actLoadEfx_SkillControl(nEfxPaths[loop], false);
					this.actCurrent_SkillControl.Add(tempSC);
					if (tempSC != null) {
						if (tempSC.BoneSnap) {
							tempSC.transform.position = this.unitBones[this.unitBonesHash[tempSC.BoneName]].position;
						}
						tempSC.SetInfo(skillInfo);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Instantiates an effect at the character, facing its last direction, under
	/// ClientManager.EffectRoot. In preview mode the aura tint, voice and bullet hooks are skipped.
	/// The `as` cast returns null when the prefab has no SkillControl.
	/// </summary>
	public SkillControl actLoadEfx_SkillControl (string nEfxPath, bool isPreFindTarget) {
		Quaternion tempRotation = Quaternion.LookRotation(this.moveScrollDirectionLast * this.moveWorldDirection, Vector3.up);
		GameObject tempLoadPrefab = (GameObject)GameObject.Instantiate(Resources.Load(nEfxPath), this.thisTransform.position, tempRotation);
		if (!isPreFindTarget) {
			if (tempLoadPrefab.GetComponent<EffectAuraTint>()) {
				EffectAuraTint efxAuraTint = tempLoadPrefab.GetComponent<EffectAuraTint>();
				this.chaEffect.efxAuraTint(new EffectAuraTint.Data(efxAuraTint.tintColor, efxAuraTint.tintSpeed, efxAuraTint.delay));
			}
			if (this.isPlayer) {
				if (tempLoadPrefab.GetComponent<VoiceSoundControl>()) {
					tempLoadPrefab.GetComponent<VoiceSoundControl>().enabled = true;
				}
			}
			if (tempLoadPrefab.GetComponent<ChaWeaponBullet>()) {
				this.chaCustom.customBullet(tempLoadPrefab.GetComponent<ChaWeaponBullet>());
			}
		}
		tempLoadPrefab.transform.parent = ClientManager.EffectRoot;
		return (tempLoadPrefab.GetComponent(typeof(SkillControl)) as SkillControl);
	}
	
	public SkillRootObject actLoadEfx_SkillSystem (string nEfxPath, Vector3 EfxDir) {
		Quaternion tempRotation;
		// A zero direction means the effect faces along the character's last scroll direction.
		if (EfxDir == Vector3.zero) {
			tempRotation = Quaternion.LookRotation(this.moveScrollDirectionLast * this.moveWorldDirection, Vector3.up);
		} else {
			tempRotation = Quaternion.LookRotation(EfxDir, Vector3.up);
		}
		GameObject newSkillSys = SkillSystem.createSkillSystem(Resources.Load(nEfxPath) as SkillSystem, this.thisTransform.position, tempRotation);
		newSkillSys.transform.parent = ClientManager.EffectRoot;
		return newSkillSys.GetComponent<SkillRootObject>();
	}
	
	/// <summary>
	/// An active-skill aura lasts until the current action ends, or is cleared at once if no action
	/// is running. A charge aura is kept only while charging.
	/// </summary>
	private void actLoadEfx_GetAura (SkillAura auraNode) {
		if (auraNode.Type == SkillAura.AuraTypes.skillActive) {
			if (this.isActing) {
				this.chaEffect.efxAura.addSkillActive(auraNode);
				auraNode.SendMessage("Clear", Mathf.Max(0, this.actEnd - Time.time), SendMessageOptions.DontRequireReceiver);
			} else {
				auraNode.SendMessage("Clear", 0f, SendMessageOptions.DontRequireReceiver);
			}
		} else if (auraNode.Type == SkillAura.AuraTypes.skillCharge) {
			if (this.isCharging) {
				this.chaEffect.efxAura.addSkillCharge(auraNode);
			} else {
				auraNode.SendMessage("Clear", 0f, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	private void actLoadEfx_Landing (bool syncEffect) {
		if (this.actCurrentData.efxLandingFlag) {
			for (int loop = 0; loop < this.actCurrentData.efxLanding.Length; loop++) {
				string tempPath = this.actCurrentData.efxLanding[loop];
				Quaternion tempRotation = Quaternion.LookRotation(this.moveScrollDirectionLast * this.moveWorldDirection, Vector3.up);
				GameObject tempLoadPrefab = (GameObject)GameObject.Instantiate(Resources.Load(tempPath), this.thisTransform.position, tempRotation);
				tempLoadPrefab.transform.parent = ClientManager.EffectRoot;
			}
		}
	}
	
	/// <summary>
	/// Charge time as a fraction of the action's maximum, clamped to 0 to 1; 0.6 s of a 1.2 s
	/// maximum gives 0.5, and 2 s gives 1.
	/// </summary>
	private float actGetChargeRateFromDuration (float nChargeTimeInSeconds, DataBaseCharacter.ActionData nActionData) {
		return Mathf.Clamp((nChargeTimeInSeconds > 0f) ? (nChargeTimeInSeconds / nActionData.chargeMaxTime) : 0f, 0f, 1f);
	}
	
	/// <summary>
	/// The camera view applies only if the same action is still running after the delay.
	/// </summary>
	IEnumerator actApplyCameraViewByTime (int actionId, float delay, CameraControl.OnDamageCameraViews cameraView, float duration) {
		yield return new WaitForSeconds (delay);
		if (this.isActing && actionId == this.actCurrent_Id) {
			CameraControl.main.StartCoroutine(CameraControl.main.startOnDamageCameraView(cameraView, duration));
		}
	}
	
	/// <summary>
	/// Ends the current action and stamps actEnd, which the 0.1 s max-speed carry-over reads. It
	/// also clears the damage charge stack, fades action sounds, and drops destroyed skill controls
	/// from the list.
	/// </summary>
	public void actFinish () {
		this.isActing = false;
		this.actEnd = Time.time;
		DataManager.characterBattleParameter.damageChargeStackClear();
		if (this.actCurrent_sfx != null) {
			this.actCurrent_sfx.SendMessage("fadeOut", null, SendMessageOptions.DontRequireReceiver);
		}
		if (this.actCurrent_voice != null) {
			this.actCurrent_voice.SendMessage("fadeOut", null, SendMessageOptions.DontRequireReceiver);
		}
		this.chaEffect.efxWeaponTrailClearOverride();
		this.actClearEmptySkill();
    }

	public void actClearQueue () {
		this.actCurrent_Id = -1;
		this.actCurrent_Key = string.Empty;
		this.actQueueKey = string.Empty;
	}
	
	public void actClearEmptySkill () {
		// Destroyed Unity objects compare equal to null, so this removes controls whose effects
		// have already been destroyed.
		this.actCurrent_SkillControl.RemoveAll(s => s == null);
	}

	/// <summary>
	/// Interrupts every live skill control and empties the list. The loop runs over a copy, so the
	/// list can change during the SendMessage calls without breaking it.
	/// </summary>
	public void actClearSkill () {
		SkillControl[] actCurrent_SkillControlClone = this.actCurrent_SkillControl.ToArray();
		for (int loop = 0; loop < actCurrent_SkillControlClone.Length; loop++) {
			if (actCurrent_SkillControlClone[loop] != null) {
				actCurrent_SkillControlClone[loop].SendMessage("InterruptSkill", null, SendMessageOptions.DontRequireReceiver);
			}
		}
		this.actCurrent_SkillControl.Clear();
		this.actCurrent_SkillControl = new List<SkillControl>();
    }
	
	/// <summary>
	/// Chooses and queues the action for an input key. Inside the current action's chain window it
	/// first looks in the combo table; otherwise it uses the key's default action, trying
	/// compatible combine types as fallbacks. It returns -1 when nothing matches.
	/// </summary>
	public int actGetId (InputX.keys actionKey) {
		Action.combineTypes newActionType = this.actGetCombineType();
		if (newActionType == Action.combineTypes.None) {
			return -1;
		}

		bool chainFlag = false;
		
		string skillActionKey = string.Empty;
		string newActionKey = string.Empty;
		
		if (DataBase.AccessData<DataBaseCharacter>((int)this.chaType).actions.ContainsKey(this.actCurrent_Key) && actIsInChainTime()) {
			DataBaseCharacter.ActionData currentData = DataBase.AccessData<DataBaseCharacter>((int)this.chaType).actions[this.actCurrent_Key];
			if (currentData.comboAvailable) {
				// Combo tables are keyed by the base key without the "_00" suffix, and each entry
				// maps to a full action key.
				skillActionKey = actGetBaseActionKey(newActionType, actionKey);
				if (currentData.combo.ContainsKey(skillActionKey)) {
					DataBaseCharacter.ActionData.comboData comboData = currentData.combo[skillActionKey];
					newActionKey = comboData.key;
					chainFlag = true;
				} else {
					// This loop has no break, so when several compatible types match, the last one
					// wins.
					Action.combineTypes[] compatibleType = Action.GetCompatibleType(newActionType);
					for (int loop = 0; loop < compatibleType.Length; loop++) {
						skillActionKey = actGetBaseActionKey(compatibleType[loop], actionKey);
						if (currentData.combo.ContainsKey(skillActionKey)) {
							DataBaseCharacter.ActionData.comboData comboData = currentData.combo[skillActionKey];
							newActionKey = comboData.key;
							chainFlag = true;
						}
					}
				}
			}
		}

		bool newActionByDefaultFlag = false;
		if (!chainFlag) {
			// Default actions use the base key plus "_00". The compatible-type fallback below
			// stops at the first match.
			skillActionKey = actGetBaseActionKey(newActionType, actionKey) + "_00";
			if (DataBase.AccessData<DataBaseCharacter>((int)this.chaType).actions.ContainsKey(skillActionKey)) {
				newActionKey = skillActionKey;
				newActionByDefaultFlag = true;
			} else {
				Action.combineTypes[] compatibleType = Action.GetCompatibleType(newActionType);
				for (int loop = 0; loop < compatibleType.Length; loop++) {
					skillActionKey = actGetBaseActionKey(compatibleType[loop], actionKey) + "_00";
					if (DataBase.AccessData<DataBaseCharacter>((int)this.chaType).actions.ContainsKey(skillActionKey)) {
						newActionKey = skillActionKey;
						newActionByDefaultFlag = true;
						break;
					}
				}
			}
		}
		
		if (chainFlag) {
			this.actQueueKey = newActionKey;
			this.actQueueTimeStamp = Time.time;
			this.actQueueChain = true;
			this.actQueueOrderId = Callback.GenerateId(this.actQueueOrderId, 100000000);
			return Action.convertKeyToId(newActionKey);
		} else if (newActionByDefaultFlag) {
			this.actQueueKey = newActionKey;
			this.actQueueTimeStamp = Time.time;
			this.actQueueChain = false;
			this.actQueueOrderId = Callback.GenerateId(this.actQueueOrderId, 100000000);
			return Action.convertKeyToId(newActionKey);
		} else {
			return -1;
		}
	}

	public void actSetQueueChain (string newActionKey) {
		this.actQueueKey = newActionKey;
		this.actQueueTimeStamp = Time.time;
		this.actQueueChain = true;
		this.actQueueOrderId = Callback.GenerateId(this.actQueueOrderId, 100000000);
	}

	/// <summary>
	/// Serials are uniqueId * 1000000 plus a counter stepping by 1000. For uniqueId 7 the first
	/// serial is 7001000, and the counter wraps from 999000 back to 1000. The 999 numbers between
	/// serials hold the per-effect and per-target numbers.
	/// </summary>
	private int actGetSerialNumber () {
		this.actSerialNumberCount += 1000;
		if (this.actSerialNumberCount >= 1000000) {
			this.actSerialNumberCount = 1000;
		}
		return (this.uniqueId * 1000000) + this.actSerialNumberCount;
	}
	
	/// <summary>
	/// Classifies the input posture. Max comes from max movement or a long hold toward the facing
	/// side. Any movement or a hold counts as a direction. Air applies while jumping, with
	/// non-ground collision flags, or with a jump override. Up and down holds then pick the
	/// specific type.
	/// </summary>
	private Action.combineTypes actGetCombineType () {
		// Facing along the world direction means right is forward, otherwise left; held keys are
		// read relative to that facing.
		bool compareDirection = (Vector3.Dot(this.thisTransform.forward, this.moveWorldDirection) >= 0f);
		bool isPressDirection = false;
		bool isPressDirection_Max = false;
		
		if (this.isMoving && this.isMovingMax) {
			isPressDirection_Max = true;
		} else {
			if (compareDirection) {
				isPressDirection_Max = (InputX.keyRight_HT > 1 && InputX.GetCmdRight_KeyHold());
			} else {
				isPressDirection_Max = (InputX.keyLeft_HT > 1 && InputX.GetCmdLeft_KeyHold());
			}
		}
		
		if (this.isMoving) {
			isPressDirection = true;
		} else {
			if (compareDirection) {
				isPressDirection = InputX.GetCmdRight_KeyHold();
			} else {
				isPressDirection = InputX.GetCmdLeft_KeyHold();
			}
		}
		
		bool overrideFlag = false;
		if (this.isActing) {
			if (this.actCurrentData != null) {
				overrideFlag = this.actCurrentData.comboOverrideCombineTypeToJump;
			}
		}
		
		if (this.isJumping || (this.actCurrent_CollisionFlags != CollisionFlags.CollidedBelow && this.actCurrent_CollisionFlags != (CollisionFlags.CollidedBelow | CollisionFlags.CollidedSides)) || overrideFlag) {
			if (isPressDirection_Max) {
				return InputX.GetCmdDown_KeyHold() ? Action.combineTypes.Jump_Dash_Hold_Down : InputX.GetCmdUp_KeyHold() ? Action.combineTypes.Jump_Dash_Hold_Up : Action.combineTypes.Jump_Dash;
			} else if (isPressDirection) {
				return InputX.GetCmdDown_KeyHold() ? Action.combineTypes.Jump_Move_Hold_Down : InputX.GetCmdUp_KeyHold() ? Action.combineTypes.Jump_Move_Hold_Up : Action.combineTypes.Jump_Move;
			} else {
				return InputX.GetCmdDown_KeyHold() ? Action.combineTypes.Jump_Hold_Down : InputX.GetCmdUp_KeyHold() ? Action.combineTypes.Jump_Hold_Up : Action.combineTypes.Jump;
			}
		} else if (actCurrent_CollisionFlags == CollisionFlags.CollidedBelow || actCurrent_CollisionFlags == (CollisionFlags.CollidedBelow | CollisionFlags.CollidedSides)) {
			if (isPressDirection_Max) {
				return InputX.GetCmdDown_KeyHold() ? Action.combineTypes.Dash_Hold_Down : Action.combineTypes.Dash;
			} else if (isPressDirection) {
				return InputX.GetCmdDown_KeyHold() ? Action.combineTypes.Move_Hold_Down : Action.combineTypes.Move;
			} else {
				return InputX.GetCmdDown_KeyHold() ? Action.combineTypes.Stand_Hold_Down : Action.combineTypes.Stand;
			}
		}
        return Action.combineTypes.None;
	}
	
	private string actGetBaseActionKey (Action.combineTypes type, InputX.keys actionKey) {
		// The array index is the key's value minus 4, so a key with value 4 reads entry 0.
		return this.actionKeyData[(int)actionKey - 4] + Action.GetCombineKey(type);
	}

	/// <summary>
	/// The window includes its start and excludes its end.
	/// </summary>
	public bool actIsInChainTime () {
		return Time.time >= this.actChainBegin && Time.time < this.actChainEnd;
	}

	public bool actIsInDelayTime (float additionalDelay) {
		return Time.time < (this.actDelayEnd + additionalDelay);
	}
	
	/// <summary>
	/// Available means a key is queued, it was stamped inside the current chain window, and its
	/// order id is newer than the last one used.
	/// </summary>
	public bool actIsQueueAvailable () {
		return (this.actQueueKey != string.Empty) 
			&& (this.actQueueTimeStamp >= this.actChainBegin && this.actQueueTimeStamp < this.actChainEnd)
			&& (this.actQueueOrderId > this.actQueueOrderLast);
	}
	
	/// <summary>
	/// Builds the action's movement from the clip's speed and direction, the air drift, the float
	/// and fall phases, turning triggers and obstructions.
	/// </summary>
	private void actApplyMove () {
		float tempMoveSpeed = this.actCurrent_Speed * this.chaAnimation.getClipMoveSpeed();
		if (this.isJumping) {
			this.actAirMoveForceClear = MathX.Fade01(this.actAirMoveForceClear, 1.6f);
			tempMoveSpeed += (this.actAirMoveForce * this.actAirMoveForceClear.x);
		}
		
		this.moveForceAdd = Vector3.zero;
		this.moveForceAdd = this.actGetClipMoveDirection() * tempMoveSpeed;
		
		bool initialBlendAirPhase = false;
		
		if (this.isJumping) {
			if (this.actAirPrePhase) {
				if (Time.time < this.actAirFloatEnd) {
					// During the float phase, only 0.25% of gravity applies, so the character
					// hangs in the air.
					this.moveForceAdd.y += ChaDirector.gravityForce * 0.0025f;
				} else {
					this.actAirPrePhase = false;
					initialBlendAirPhase = true;
					// The fall blend starts at 0.7 instead of 1, and the current vertical velocity
					// is captured after this step's force is added.
					this.jumpBlend.x = 0.7f;
					this.jumpBlend.y = 0f;
					
					this.isJumpingUp = false;
				}
			} else {
				this.moveForceAdd.y += MathX.Sinerp (
					ChaDirector.gravityForce,
					this.additiveFallingVelocity,
					this.jumpBlend.x
				);
			}
		} else {
			this.moveForceAdd.y += ChaDirector.gravityForce;
		}

		// Each edge of the turning trigger flips the direction once. With a direction of 1, the
		// trigger turning on makes it -1, and turning off makes it 1 again.
		if (this.actToggleDirection) {
			if (!this.chaAnimation.getClipTurningTrigger()) {
				DebugX.Log("Action Turning Trigger");
				this.actToggleDirection = false;
				this.actScrollDirection *= -1;

				this.moveScrollDirection = this.actScrollDirection;
				this.moveScrollDirectionLast = this.actScrollDirection;
				this.rolUpdateQuaternion();
			}
		} else {
			if (this.chaAnimation.getClipTurningTrigger()) {
				DebugX.Log("Action Turning Trigger");
				this.actToggleDirection = true;
				this.actScrollDirection *= -1;
				
				this.moveScrollDirection = this.actScrollDirection;
				this.moveScrollDirectionLast = this.actScrollDirection;
				this.rolUpdateQuaternion();
			}
		}

		// Obstructions stop only horizontal action movement, and only for actions whose data asks
		// for it.
		if (this.actCurrentData.obstruct) {
			if (this.actScrollDirection == 1) {
				if (this.obstructRight) {
					this.moveForceAdd.x = 0;
					this.moveForceAdd.z = 0;
				}
			} else if (this.actScrollDirection == -1) {
				if (this.obstructLeft) {
					this.moveForceAdd.x = 0;
					this.moveForceAdd.z = 0;
				}
			}
		}
		
		this.moveForce += this.moveForceAdd;
		
		if (initialBlendAirPhase) {
			this.additiveFallingVelocity = unitControl.velocity.y;
		}
	}
	
	/// <summary>
	/// Maps the clip's move angle in degrees onto the track plane: 0 is forward, 90 down, 180
	/// backward, 270 up and 360 forward again. For example, 45 slerps halfway between forward and
	/// down.
	/// </summary>
	public Vector3 actGetClipMoveDirection () {
		Vector3 currentDirection = this.moveWorldDirection * this.actScrollDirection;
		if (this.chaAnimation.getClipMoveDirection() <= 90) {
			return Vector3.Slerp (currentDirection, Vector3.down, Mathf.InverseLerp (
				0, 90, this.chaAnimation.getClipMoveDirection()
			));
		} else if (this.chaAnimation.getClipMoveDirection() <= 180) {
			return Vector3.Slerp (Vector3.down, -currentDirection, Mathf.InverseLerp (
				90, 180, this.chaAnimation.getClipMoveDirection()
			));
		} else if (this.chaAnimation.getClipMoveDirection() <= 270) {
			return Vector3.Slerp (-currentDirection, Vector3.up, Mathf.InverseLerp (
				180, 270, this.chaAnimation.getClipMoveDirection()
			));
		} else {
			return Vector3.Slerp (Vector3.up, currentDirection, Mathf.InverseLerp (
				270, 360, this.chaAnimation.getClipMoveDirection()
			));
		}
	}
	
	/// <summary>
	/// In the editor, an asset path inside the character's voice folder is passed as well; in a
	/// build, only the bundle and file names are passed.
	/// </summary>
	private AudioClip actSFX_GetVoiceClip (string fileName) {
		if (Application.isEditor) {
			return DataManager.assetLoad<AudioClip> (this.chaBundleName, fileName, "Assets/Bundles/Characters/cha" + DataBaseCharacter.shortNames[(int)this.chaPerson] + "/Voices/" + fileName + ".ogg");
		} else {
			return DataManager.assetLoad<AudioClip> (this.chaBundleName, fileName, string.Empty);
		}
	}
	
	private AudioClip actSFX_GetSFXClip (string fileName) {
		if (Application.isEditor) {
			return DataManager.assetLoad<AudioClip> (this.chaBundleName, fileName, "Assets/Bundles/Characters/cha" + DataBaseCharacter.shortNames[(int)this.chaPerson] + "/SFX/" + fileName + ".ogg");
		} else {
			return DataManager.assetLoad<AudioClip> (this.chaBundleName, fileName, string.Empty);
		}
	}
	
	IEnumerator actSFX_Apply (AudioClip sfxClip, float delayTime) {
		yield return new WaitForSeconds(delayTime);
		// Plays a one-shot clip at full volume at the character's position as it was when the
		// delay ended.
		AudioSource.PlayClipAtPoint (sfxClip, this.thisTransform.position, 1f);
	}

	/// <summary>
	/// Counts hits per target part by instance ID. Multi-hit actions may hit each part up to
	/// multiHitPerTarget times, and other actions only once per action. The count rises even when
	/// applyDamage is false.
	/// </summary>
	public void actApplyDamage (Collider targetCollider, bool applyDamage, int damageOnPartIndex, int damageOnPartInstanceID, CollisionFlags collisionFlags, int hit) {
		if (targetCollider.CompareTag ("Monster") || targetCollider.CompareTag ("Creature") || targetCollider.CompareTag ("Prop")) {
			if (this.actCurrentData.multiHitPerTarget_Flag) {
				if (this.damageTargetHits.ContainsKey(damageOnPartInstanceID)) {
					if (this.damageTargetHits[damageOnPartInstanceID] < this.actCurrentData.multiHitPerTarget) {
						this.damageTargetHits[damageOnPartInstanceID] += 1;
						if (applyDamage) {
							this.reqApplyDamage(targetCollider, damageOnPartIndex, collisionFlags, hit);
						}
					}
				} else {
					this.damageTargetHits.Add(damageOnPartInstanceID, 1);
					if (applyDamage) {
						this.reqApplyDamage(targetCollider, damageOnPartIndex, collisionFlags, hit);
					}
				}
			} else {
				if (!this.damageTargetHits.ContainsKey(damageOnPartInstanceID)) {
					this.damageTargetHits.Add(damageOnPartInstanceID, 1);
					if (applyDamage) {
						this.reqApplyDamage(targetCollider, damageOnPartIndex, collisionFlags, hit);
					}
				}
			}
		} else if (targetCollider.CompareTag ("Player") || targetCollider.CompareTag ("Character") || targetCollider.CompareTag ("Prop")) {
			if (this.actCurrentData.multiHitPerTarget_Flag) {
				if (this.damageTargetHits.ContainsKey(damageOnPartInstanceID)) {
					if (this.damageTargetHits[damageOnPartInstanceID] < this.actCurrentData.multiHitPerTarget) {
						this.damageTargetHits[damageOnPartInstanceID] += 1;
						if (applyDamage) {
							this.reqApplyDamage(targetCollider, damageOnPartIndex, collisionFlags, hit);
						}
					}
				} else {
					this.damageTargetHits.Add(damageOnPartInstanceID, 1);
					if (applyDamage) {
						this.reqApplyDamage(targetCollider, damageOnPartIndex, collisionFlags, hit);
					}
				}
			} else {
				if (!this.damageTargetHits.ContainsKey(damageOnPartInstanceID)) {
					this.damageTargetHits.Add(damageOnPartInstanceID, 1);
					if (applyDamage) {
						this.reqApplyDamage(targetCollider, damageOnPartIndex, collisionFlags, hit);
					}
				}
			}
		} else if (targetCollider.CompareTag ("Prop")) {
			print("Hit the prop!!");
		}
	}
	
	/// <summary>
	/// Only monster targets are reported to ProcessManager. With split sub-hits, the hit index is
	/// added to the action id so each sub-hit stays distinct.
	/// </summary>
	private void reqApplyDamage (Collider targetCollider, int damageOnPartIndex, CollisionFlags collisionFlags, int hit) {
		if (targetCollider.CompareTag ("Monster")) {
			ProcessManager.monsterDamage (
				((targetCollider.transform).GetComponent(typeof(MonDirector)) as MonDirector).uniqueId,
				this.uniqueId,
				this.actCurrent_CalculateSubHit ? (this.actCurrent_Id + hit) : (this.actCurrent_Id),
				this.getScrollDirection(targetCollider.transform.position.x),
				damageOnPartIndex
			);
		}

		this.actCurrent_TotalHit++;
		if (this.actCurrentData.reactionAvailable) {
			if (this.actCurrentData.reactionEvent == Action.reactionEvent.OnHit) {
				// An on-hit reaction fires only at the exact hit count, so it plays once per
				// action.
				if (this.actCurrent_TotalHit == this.actCurrentData.reactionOnHit) {
					if (this.actCurrentData.reactionType == Action.reactionType.Animation) {
						this.actCurrent_Speed = this.actCurrentData.reactionSpeed;
						this.chaAnimation.attack(this.actCurrentData.reactionAnimation, 0f, false);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// A target exactly at the same x counts as on the right.
	/// </summary>
	private float getScrollDirection(float targetX) {
		return (this.thisTransform.position.x <= targetX) ? 1 : -1;
	}
	
	/// <summary>
	/// Decides whether an incoming hit lands and reports back to the attacker's weapon.
	/// Invulnerable states absorb the hit, and blocking also shows feedback. A matching damage or
	/// charge reaction also absorbs it and plays the reaction. The mercenary never answers.
	/// </summary>
	private void recReaction_Unit (Action.ReactionInfo reactInfo) {
		if (this.isMercenary) {
			return;
		}
		
		bool reactionRunning = true;
		if ((this.isActing && this.isActingExceed) || this.isBlocking || this.isDodging || this.iframeEndTime > Time.time || this.isDead) {
			reactionRunning = false;
			if (this.isBlocking) {
				this.blockBlend.x = 1f;
				CameraControl.main.shakeEfxStart(0.02f, 0.125f);
				ClientManager.chaEfxPools_Block.UseObj(this.thisTransform.position, Quaternion.identity, 1f);
				ClientManager.dmgShow(
					0, 
					ClientManager.damagePointTypes.Block, 
					Effect.getEfxCharacterDamagePos(this),
					Vector3.left
				);
			}
		} else {
			if (!this.actCurrent_ReactionFlag) {
				if (this.isActing) {
					if (this.actCurrentData.reactionAvailable) {
						if (this.actCurrentData.reactionEvent == Action.reactionEvent.OnDamage
						 || this.actCurrentData.reactionEvent == Action.reactionEvent.OnDamageNearOnly
						 || this.actCurrentData.reactionEvent == Action.reactionEvent.OnDamageFarOnly
						) {
							// Damage reactions also need the damage immunity interval to pass, the
							// hit to match the near or far event, and the hit to come from the
							// configured side.
							if (this.damageImmueInterval.Check(Time.time) && Action.reactionDamageCheck(reactInfo, this.actCurrentData.reactionEvent)
							&& this.reactionSideCheck(reactInfo, this.actCurrentData.reactionSide)) {
								reactionRunning = false;
								this.actCurrent_ReactionFlag = true;
								this.actReactionOnDamageApply();
							}
						}
					}
				} else {
					if (this.isCharging) {
						if (this.actChargingData.reactionAvailable) {
							if (this.actChargingData.reactionEvent == Action.reactionEvent.OnCharge
							&& this.damageImmueInterval.Check(Time.time) 
							&& this.reactionSideCheck(reactInfo, this.actChargingData.reactionSide)
							) {
								reactionRunning = false;
								this.actCurrent_ReactionFlag = true;
								this.actReactionOnDamageApply();
							}
						}
					}
				}
			}
		}
		
		// The collision flags go back with the result, so the attacker knows whether the hit
		// landed on the ground or in the air.
		reactInfo.damageApply = reactionRunning;
		
		reactInfo.reactorCollisionFlag = this.unitControl.collisionFlags;
		
		reactInfo.attackerWeaponNode.SendMessage("recReaction_UnitBack", reactInfo, SendMessageOptions.DontRequireReceiver);
	}
	
	private void actReactionOnDamageApply () {
		if (this.actCurrentData.reactionType == Action.reactionType.Animation) {
			this.actCurrent_Speed = this.actCurrentData.reactionSpeed;
			this.chaAnimation.attack(this.actCurrentData.reactionAnimation, 0f, false);
			
			if (this.actCurrentData.reactionEfxFlag) {
				for (int loop = 0; loop < this.actCurrentData.reactionEfx.Length; loop++) {
					Quaternion tempRotation = Quaternion.LookRotation(this.moveScrollDirectionLast * this.moveWorldDirection, Vector3.up);
					GameObject efxLoad = (GameObject)GameObject.Instantiate(Resources.Load(this.actCurrentData.reactionEfx[loop]), this.thisTransform.position, tempRotation);
					efxLoad.transform.parent = ClientManager.EffectRoot;
				}
			}
		}
	}
	
	public void recDamage (int attackerUniqueId, bool applyDamage, float damageScrollDirection, int nRaiseStyle) {
		// Applies a hit unless the character is immune, dead, falling or bouncing. It cancels
		// movement and actions, starts a raise, extends a raise, or plays a hurt, then plays
		// voice, clears skills and counts the hit.
		this.damageLastTime = Time.time;
		
		// check whether if damageable are ready
		if (this.hurtTime < 3 && Time.time - this.hurtImmueStart > this.hurtImmueDuration) {
			// pipelines for dead, fall, bounce
			if (!this.isDead && !this.isFalling && !this.isBouncing) {
				// 타격을 직접 적용할 때는
				if (applyDamage) {
					// Clearing every action time to now closes the chain, delay and post-action
					// windows at once.
					this.isHurting = true;
					
					this.moveReset();
					if (this.isJumping) {
						this.jumpResetUpPhase();
					}
					this.actFinish();
					this.actEnd = Time.time;
					this.actDelayEnd = Time.time;
					this.actChainBegin = Time.time;
					this.actChainEnd = Time.time;
					
					float addedHurtDuration = 0f;
					// determine whether play raise effect, should play raise with pull
					if (nRaiseStyle != 0) {
						// A raising hit cancels any bounce first, so FixedUpdate picks the raise
						// state.
						this.bounceClear();
						this.initialRaise(nRaiseStyle, attackerUniqueId, (this.moveWorldDirection * damageScrollDirection), addedHurtDuration);
					} else {
						// Hits during a raise extend its end time and shake the character instead
						// of starting a hurt.
						if (this.isRaise) {
							this.raiseExtTime(addedHurtDuration);
							this.chaEffect.efxShakeApply(0.6f, 1f);
							this.chaAnimation.actRaise();
						} else {
							this.RaiseStyle = 0;
							this.hurtBlend = new Vector2(0f, 1f);
							this.hurtScrollDirection = damageScrollDirection;
							this.chaAnimation.actHurt(this.unitControl.collisionFlags);
						}
						
					}
					
					// play voice sfx
					if (Config.userConfig.sfxEnabled) {
						if (this.isPlayer) {
							if (this.hurtSFXInterval.Check(Time.time)) {
								// A hurt voice is chosen at random from the three loaded clips
								// (index 0 to 2).
								AudioSFXLaunch.launchVoice(this.thisTransform.position, this.hurtSFX_Voices[UnityEngine.Random.Range(0, 3)], Config.userConfig.sfxVolume, true);
							}
						}
					}
					
					this.chaEffect.efxAura.clearSkill_ByDamage();
					this.actClearSkill();
					DataManager.characterBattleParameter.damageChargeStackClear();
				}
				
				// increment and refresh immuneable time
				this.hurtTime++;
				// After the third counted hit, the count resets and immunity starts. Hits at 0,
				// 0.5 and 1.0 s start immunity at 1.0, and damage is ignored until after 4.0 s.
				if (this.hurtTime >= 3) {
					this.hurtTime = 0;
					this.hurtImmueStart = Time.time;
				}
				
			}
		}
	}
	
	private void hurtApplyMove () {
		// With the blend at 0 the speed is 1, and it eases to 0.2 as the blend completes; in the
		// air it is doubled, so 2 falls to 0.4.
		float tempMoveSpeed = MathX.SmoothStep(ChaDirector.hurtMoveSpeed.x, ChaDirector.hurtMoveSpeed.y, this.hurtBlend.x);
		
		if (!this.unitControl.isGrounded) {
			tempMoveSpeed *= 2f;
		}
		
		Vector3 tempMoveForce = Vector3.zero;
		tempMoveForce.x = this.moveWorldDirection.x * tempMoveSpeed * this.hurtScrollDirection;
		tempMoveForce.z = this.moveWorldDirection.z * tempMoveSpeed * this.hurtScrollDirection;
		if (this.isJumping) {
			tempMoveForce.y = MathX.Sinerp (
				ChaDirector.gravityForce,
				this.additiveFallingVelocity,
				this.hurtBlend.x
			);
		} else {
			tempMoveForce.y = ChaDirector.gravityForce;
		}
		this.moveForce += tempMoveForce;
	}
	
	/// <summary>
	/// When the hurt blend completes, a grounded character enters the waiting state with a short
	/// idle blend, and an airborne one switches to falling with its current vertical velocity.
	/// </summary>
	private void hurtFinish () {
		if (this.hurtBlend.x >= 1) {
			if (this.unitControl.isGrounded) {
				this.isWaiting = true;
				this.isHurting = false;
				if (!this.isActing) {
					chaAnimation.actIdle(0.1f);
				} else {
					Debug.LogError("Hut callback to Idle when Acting");
				}
			} else {
				this.isHurting = false;
				this.jumpResetUpPhase();
				this.additiveFallingVelocity = unitControl.velocity.y;
			}
		}
	}
	
	/// <summary>
	/// Style 1 lifts 2.4 up and 0.25 along the hit direction, with a ground effect. Style 2 lifts
	/// only 0.05. Style 3 pulls to a point 1.85 above the attacker, offset 1.8 horizontally between
	/// the attacker and this unit, with 0.1 s extra.
	/// </summary>
	private void initialRaise (int raiseType, int attackerUniqueId, Vector3 newHurtDirection, float extTime) {
		this.RaiseStyle = raiseType;
		if (raiseType == 1) {
			this.loadEfx_ByGroundType("Efx/Move/Prefabs/objEfxMove_RaiseEfx_Medium", Vector3.zero);
			this.recRaise(this.thisTransform.position + Vector3.up * 2.4f + newHurtDirection * 0.25f, extTime);
		} else if (raiseType == 2) {
			this.recRaise(this.thisTransform.position + Vector3.up * 0.05f, extTime);
		} else if (raiseType == 3) {
			this.recRaise(this.raiseGetAttacker(attackerUniqueId).position + Vector3.up * 1.85f + VectorX.DirectionYtoZero(this.raiseGetAttacker(attackerUniqueId).position, this.transform.position).normalized * 1.8f, extTime + 0.1f);
		}
	}

	private Transform raiseGetAttacker (int attkerID) {
		// Looks up ClientManager.monsters, so style 3 raises need an attacker that is a monster.
		return ClientManager.monsters[attkerID].transform;
	}
	
	/// <summary>
	/// Styles 1 and 3 keep the raise for 0.6 s from now, and style 2 for 0.5 s, plus the extension.
	/// </summary>
	public void raiseExtTime (float extTime) {
		if (this.RaiseStyle == 1) {
			this.RaiseNode.EndTime = Time.time + 0.6f + extTime;
		} else if (this.RaiseStyle == 2) {
			this.RaiseNode.EndTime = Time.time + 0.5f + extTime;
		} else if (this.RaiseStyle == 3) {
			this.RaiseNode.EndTime = Time.time + 0.6f + extTime;
		}
	}
	
	private void recRaise (Vector3 raiseTarget, float extTime) {
		this.isRaise = true;
		this.isWaiting = true;
		// The raise node gets the target point and an end time 0.55 s from now plus the extension;
		// the initial pull force seeds the smoothing in raiseApply.
		this.RaiseNode.changeCenter(raiseTarget, Time.time + 0.55f + extTime);
		this.RaiseForce = this.RaiseNode.calPullForce(this.transform.position);
		this.RaiseForcePrev = this.RaiseForce;
		
		this.chaAnimation.actRaise();
	}
	
	private void raiseApply () {
		if (this.RaiseNode.EndTime > Time.time) {
			this.RaiseForce = this.RaiseNode.calPullForce(this.thisTransform.position);
			// The pull force may change by at most 4 per physics step, which avoids sudden jerks
			// when the node's pull changes.
			this.RaiseForce = Vector3.MoveTowards(this.RaiseForcePrev, this.RaiseForce, 4f);
			this.moveForce += this.RaiseForce;
			this.RaiseForcePrev = this.RaiseForce;
		} else {
			this.raiseEnd();
		}
	}
	
	/// <summary>
	/// When the raise ends, the character keeps its current vertical velocity and starts falling.
	/// </summary>
	private void raiseEnd () {
		this.isRaise = false;
		this.RaiseStyle = 0;
		this.additiveFallingVelocity = unitControl.velocity.y;
		this.jumpResetUpPhase();
		this.isWaiting = false;
	}
	
	private void raiseInterupt () {
		this.RaiseStyle = 0;
		this.isRaise = false;
		this.RaiseNode.EndTime = Time.time;
		this.isWaiting = false;
	}
	
	/// <summary>
	/// Starts a knockback that cancels movement, skills, actions, hurt and raise. It picks the
	/// style and speed table, handles death, and plays the bounce animation. Knocks that would fall
	/// or kill are rejected while already falling.
	/// </summary>
	public void recKnock (float newBounceScrollDirection, bool applyFall, bool applyDead, int nBounceStyle) {
		if (isFalling) {
			if (applyFall) {
				DebugX.LogError("Apply Fall on isFalling State !!!");
				return;
			}
			if (applyDead) {
				DebugX.LogError("Apply Dead on isFalling State !!!");
				return;
			}
		}

		this.moveReset();
		if (isJumping) {
			this.jumpResetUpPhase();
		}
		this.chaEffect.efxAura.clearSkill_ByDamage();
		this.actClearSkill();
		this.actFinish();
		this.actEnd = Time.time;
		this.actDelayEnd = Time.time;
		this.actChainBegin = Time.time;
		this.actChainEnd = Time.time;
		this.isHurting = false;
		
		this.bounceStyle = (nBounceStyle != 0) ? nBounceStyle : 1;
		if (this.isRaise) {
			this.raiseInterupt();
		}
		
		this.bounceBlend               = new Vector2(0, 1);
		this.bounceBlendFall           = new Vector2(0, 0);
		this.bounceScrollDirection     = newBounceScrollDirection;
		this.bounceFallFlag            = applyFall;
		this.bounceDeadFlag            = applyDead;
		
		// The fall and dead flags pick one of four speed tables, and only the normal style reads
		// the result.
		if (applyFall) {
			if (applyDead) {
				this.bounceSpeed_NormalStyle = ChaDirector.bounceSpeedFall1Dead1;
			} else {
				this.bounceSpeed_NormalStyle = ChaDirector.bounceSpeedFall1Dead0;
			}
		} else {
			if (applyDead) {
				this.bounceSpeed_NormalStyle = ChaDirector.bounceSpeedFall0Dead1;
			} else {
				this.bounceSpeed_NormalStyle = ChaDirector.bounceSpeedFall0Dead0;
			}
		}
		
		this.isBouncing = true;
		
		// A death resets the play controls, starts the death UI effect, gives 3 s of
		// invulnerability and switches the camera to the death view.
		if (applyDead) {
            UIX.groupPlayController.reset();
			UIPlay.main.StartCoroutine(UIPlay.main.dmgEfxDeadTrigger());
			this.iframeEndTime = Time.time + 3f;
			
			CameraControl.main.StartDeadView();
		}
		
		// Variant 0 plays when the knock direction matches the facing, and variant 1 when the
		// character is knocked backward.
		chaAnimation.actBounce((ChaAnimation.bounceDirections)((
			Vector3.Dot(this.thisTransform.forward, (this.bounceScrollDirection * this.moveWorldDirection)) >= 0f
		) ? 0 : 1));

		AudioSFXLaunch.launchVoice(this.thisTransform.position, this.bounceSFX_Voice, 1f, true);
	}
	
	/// <summary>
	/// Horizontal speed eases from the table's x to y over bounceBlend. Vertical speed goes
	/// linearly from z to w; with the table (9, 2, 2, -2) at a blend of 0.5, vertical speed is 0.
	/// After the blend completes, the fall blend continues from w toward gravity.
	/// </summary>
	private void bounceApplyMove () {
		float tempMoveSpeed = 0f;
		Vector2 fallSpeed = Vector2.zero;
		Vector3 tempMoveForce = Vector3.zero;
		switch (this.bounceStyle) {
			case 3:
				tempMoveSpeed = MathX.SmoothStep(ChaDirector.bounceSpeed_ComboStyle.x, ChaDirector.bounceSpeed_ComboStyle.y, this.bounceBlend.x);
				fallSpeed = new Vector2(ChaDirector.bounceSpeed_ComboStyle.z, ChaDirector.bounceSpeed_ComboStyle.w);
				break;
			case 2:
				tempMoveSpeed = MathX.SmoothStep(ChaDirector.bounceSpeed_CrushStyle.x, ChaDirector.bounceSpeed_CrushStyle.y, this.bounceBlend.x);
				fallSpeed = new Vector2(ChaDirector.bounceSpeed_CrushStyle.z, ChaDirector.bounceSpeed_CrushStyle.w);
				break;
			default:
				tempMoveSpeed = MathX.SmoothStep(this.bounceSpeed_NormalStyle.x, this.bounceSpeed_NormalStyle.y, this.bounceBlend.x);
				fallSpeed = new Vector2(this.bounceSpeed_NormalStyle.z, this.bounceSpeed_NormalStyle.w);
				break;
		}
		
		tempMoveForce.x = this.moveWorldDirection.x * tempMoveSpeed * this.bounceScrollDirection;
		tempMoveForce.z = this.moveWorldDirection.z * tempMoveSpeed * this.bounceScrollDirection;
		if (this.bounceBlend.x >= 1) {
			tempMoveForce.y = MathX.Sinerp(
				ChaDirector.gravityForce,
				fallSpeed.y,
				this.bounceBlendFall.x
			);
		} else {
			tempMoveForce.y = MathX.Lerp(
				fallSpeed.x,
				fallSpeed.y,
				this.bounceBlend.x
			);
			// Holding the fall blend at (1, 0) during the launch means the fall phase starts
			// exactly at the vertical end speed.
			this.bounceBlendFall = new Vector2(1, 0);
		}
		
		this.moveForce += tempMoveForce;
	}
	
	private void bounceFinish () {
		if (this.bounceBlend.x > 0.1f) {
			this.bounceFinish_Normal();
		}
	}
	
	/// <summary>
	/// Runs once the bounce blend has completed. With the fall flag, touchdown turns into a fall,
	/// and a crush also spawns a crush effect. Without it, touchdown ends the bounce, crushes still
	/// fall, and a normal bounce still in the air continues as a fall.
	/// </summary>
	private void bounceFinish_Normal () {
		if (this.bounceFallFlag) {
			if (this.bounceBlend.x >= 1 && this.unitControl.isGrounded) {
				switch (this.bounceStyle) {
					case 2:
						this.fall(2);
						this.loadEfx_ByGroundType("Efx/Move/Prefabs/objEfxMove_CrushEfx_Medium", Vector3.zero);
						break;
					default:
						this.fall(0);
						break;
				}
			}
		} else {
			if (this.bounceBlend.x >= 1) {
				if (this.unitControl.isGrounded) {
					switch (this.bounceStyle) {
						case 2:
							this.fall(2);
							this.loadEfx_ByGroundType("Efx/Move/Prefabs/objEfxMove_CrushEfx_Medium", Vector3.zero);
							break;
						default:
							this.isWaiting = true;
							this.isBouncing = false;
							if (!this.isActing) {
								chaAnimation.actBounceEnd();
							} else {
								DebugX.LogError("Bounce callback to endBounce when Acting");
							}
							break;
					}
					StartCoroutine(this.waitFor_ReqCharacterBounceEnd());
				} else {
					// continue fall from bounce to air
					if (this.bounceStyle != 2) {
						this.isBouncing = false;
						this.jumpResetUpPhase();
						this.additiveFallingVelocity = unitControl.velocity.y;
						
						StartCoroutine(this.waitFor_ReqCharacterBounceEnd());
					}

				}
			}
		}
	}
	
	IEnumerator waitFor_ReqCharacterBounceEnd () {
		yield return new WaitForSeconds (0.8f);
	}
	
	private void bounceClear () {
		if (this.isBouncing) {
			this.isBouncing = false;
			this.bounceStyle = 0;
		}
	}
	
	/// <summary>
	/// Falling takes priority over every other state in FixedUpdate, and the fall animation variant
	/// follows the bounce style.
	/// </summary>
	private void fall (int fallFromBounceStyle) {
		this.isJumping = false;
		this.isBouncing = false;
		this.bounceFallFlag = false;
		this.isFalling = true;
		
		this.chaAnimation.actFall(fallFromBounceStyle);
	}
	
	/// <summary>
	/// While falling, the character slides along the knock direction at the fall clip's speed, with
	/// full gravity.
	/// </summary>
	private void fallApplyMove () {
		float tempMoveSpeed = this.chaAnimation.getClipMoveSpeed();
		
		Vector3 tempMoveForce = Vector3.zero;
		tempMoveForce.x = this.moveWorldDirection.x * tempMoveSpeed * this.bounceScrollDirection;
		tempMoveForce.z = this.moveWorldDirection.z * tempMoveSpeed * this.bounceScrollDirection;
		tempMoveForce.y = ChaDirector.gravityForce;
		
		this.moveForce += tempMoveForce;
	}
	
	/// <summary>
	/// The prefab must carry a SkillControl. It gets this unit's id, with action id -1, no targets
	/// and serial -1.
	/// </summary>
	public void loadEfx_ByGroundType (string path, Vector3 EfxDir) {
		Quaternion tempRotation;
		if (EfxDir == Vector3.zero) {
			tempRotation = Quaternion.LookRotation(this.moveScrollDirectionLast * this.moveWorldDirection, Vector3.up);
		} else {
			tempRotation = Quaternion.LookRotation(EfxDir, Vector3.up);
		}
		GameObject fallEfx = (GameObject)GameObject.Instantiate((Resources.Load(path) as GameObject), base.transform.position, tempRotation);
		fallEfx.transform.parent = ClientManager.EffectRoot;
		fallEfx.GetComponent<SkillControl>().SetInfo(
			new SkillControl.SkillInfo(
				this.uniqueId,
				-1,
				UnitDirector.nullTargetInfo,
				base.transform,
				-1,
				Time.time,
				0f
			)
		);
	}
	
	public void recAwake () {
		ClientManager.chaEfxPools_Continue.UseObj(this.thisTransform.position + Vector3.down * 0.05f, Quaternion.identity, 2.2f);
		
		this.chaAnimation.actAwake();
		
		// After getting up, the character is invulnerable for 6.4 s.
		this.iframeEndTime = Time.time + ChaDirector.awakeIframeDuration;
	}
	
	/// <summary>
	/// Cancels movement, skills and actions, then starts a dodge with 0.84 s of invulnerability,
	/// facing the dodge direction. Obstruction is off until dodgeFinish.
	/// </summary>
	public void recDodge (float newDodgeScrollDirection) {
		this.moveReset();
		if (isJumping) {
			this.jumpResetUpPhase();
		}
		this.chaEffect.efxAura.clearSkill_ByDamage();
		this.actClearSkill();
		this.actFinish();
		this.isHurting = false;
		
		this.dodgeBlend = new Vector2(0, 1);
		this.dodgeBlendFall = new Vector2(0, 0);
		this.dodgeScrollDirection = newDodgeScrollDirection;
		
		this.isDodging = true;
		
		this.iframeEndTime = Time.time + ChaDirector.dodgeIframeDuration;
		
		this.moveSetScrollDirection(newDodgeScrollDirection);
        this.chaAnimation.actDodge();
		this.obstruct.enabled = false;
		if (this.isPlayer) {
			if (Config.userConfig.sfxEnabled) {
				AudioSFXLaunch.launchVoice(this.thisTransform.position, this.dodgeSFX_Voice, Config.userConfig.sfxVolume, true);
			}
		}
	}

	private void dodgeApplyMove () {
		// At a blend of 0.25, horizontal speed is 8.2 + (1.2 - 8.2) * 0.25 = 6.45, and vertical
		// speed is halfway from 8.4 to 0, which is 4.2. The second half of the dodge goes from 0
		// to -8.
		float tempMoveSpeed = MathX.Lerp(
			this.dodgeMoveSpeed_Horz.x,
			this.dodgeMoveSpeed_Horz.y, 
			this.dodgeBlend.x
		);
		
		Vector3 tempMoveForce = Vector3.zero;
		tempMoveForce.x = this.moveWorldDirection.x * tempMoveSpeed * this.dodgeScrollDirection;
		tempMoveForce.z = this.moveWorldDirection.z * tempMoveSpeed * this.dodgeScrollDirection;
		if (this.dodgeBlend.x >= 1) {
			tempMoveForce.y = MathX.Sinerp(
				ChaDirector.gravityForce,
				this.dodgeMoveSpeed_Vert.z,
				this.dodgeBlendFall.x
			);
		} else {
			if (this.dodgeBlend.x <= 0.5f) {
				tempMoveForce.y = MathX.Lerp(
					this.dodgeMoveSpeed_Vert.x,
					this.dodgeMoveSpeed_Vert.y,
					this.dodgeBlend.x * 2f
				);
			} else {
				tempMoveForce.y = MathX.Lerp(
					this.dodgeMoveSpeed_Vert.y,
					this.dodgeMoveSpeed_Vert.z,
					(this.dodgeBlend.x - 0.5f) * 2f
				);
			}
			this.dodgeBlendFall = new Vector2(1, 0);
		}
		
		this.moveForce += tempMoveForce;
	}
	
	/// <summary>
	/// Runs once the dodge blend has completed. A grounded dodge plays its end animation, and an
	/// airborne one switches to falling. Either way the character faces right again and obstruction
	/// is turned back on.
	/// </summary>
	private void dodgeFinish () {
		if (this.dodgeBlend.x > 0.1f) {
			if (this.dodgeBlend.x >= 1) {
				if (this.unitControl.isGrounded) {
					this.isDodging = false;
					if (!this.isActing) {
						chaAnimation.actDodgeEnd();
					} else {
						DebugX.LogError("Dodge callback to endDodge when Acting");
					}
				} else {
					this.isDodging = false;
					this.jumpResetUpPhase();
					this.additiveFallingVelocity = unitControl.velocity.y;
				}
				
				this.moveScrollDirection = 1;
				this.moveScrollDirectionLast = 1;
				this.rolUpdateQuaternion();
				
				this.obstruct.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Refused in blocked states. Otherwise it cancels movement, skills and actions, and blocks
	/// facing right, with the ground or air block animation.
	/// </summary>
	public void recBlock () {
		if (this.isDead || this.isFalling || this.isWaiting || this.isBouncing || this.isHurting) {
			return;
		}
		
		this.moveReset();

		if (isJumping) {
			this.jumpResetUpPhase();
		}
		this.chaEffect.efxAura.clearSkill_ByDamage();
		this.actClearSkill();
		this.actFinish();
		
		this.isHurting = false;
		
		this.blockScrollDirection = 1;
		this.isBlocking = true;
		this.moveSetScrollDirection(this.blockScrollDirection);
		
		if (this.unitControl.isGrounded) {
			this.blockState = 0;
			this.chaAnimation.actBlockGround();
		} else {
			this.blockState = 1;
			this.chaAnimation.actBlockAir();
		}
	}
	
	private void blockApplyMove () {
		Vector3 tempMoveForce = Vector3.zero;
		
		tempMoveForce.y = ChaDirector.gravityForce * 0.5f;
		// The pushback uses world x directly rather than the track direction, and gravity is
		// halved while blocking.
		tempMoveForce.x = this.blockBlend.x * this.blockForce;
		
		this.moveForce += tempMoveForce;
		
		if (this.unitControl.isGrounded && this.blockState != 0) {
			this.blockState = 0;
			this.isJumping = false;
			this.chaAnimation.actBlockGround();
		} else if (!this.unitControl.isGrounded && this.blockState != 1) {
			this.blockState = 1;
			this.chaAnimation.actBlockAir();
		}
	}
	
	/// <summary>
	/// Ends the block. On the ground idle plays only if no action is running, and in the air the
	/// character switches to falling. Both turn the character to face right.
	/// </summary>
	public void recBlockFinish () {
		if (this.isBlocking) {
			if (this.unitControl.isGrounded) {
				this.isBlocking = false;
				if (!this.isActing) {
					this.chaAnimation.actIdle();
				}
			} else {
				this.isBlocking = false;
				this.jumpResetUpPhase();
				this.additiveFallingVelocity = unitControl.velocity.y;
			}
			this.moveScrollDirection = 1;
			this.moveScrollDirectionLast = 1;
			this.rolUpdateQuaternion();
		}
	}

	/// <summary>
	/// Follows the main character. It runs right at max speed when more than 1.6 behind and left
	/// when more than 1.2 ahead, stopping 0.5 short on either side. For example, with main at 5 and
	/// the mercenary at 3, it moves right to 4.5.
	/// </summary>
	private void mercMoveInput () {
		if (CameraControl.main != null && this.isReady && !this.isActing && !this.isMovingMercenaryOffset) {
			if (main.thisTransform.position.x - this.thisTransform.position.x > 1.6f) {
				this.recMove (1f, true,
					main.thisTransform.position.x - 0.5f,
					ChaDirector.mercenaryMoveDepth);
			} else if (this.thisTransform.position.x - main.thisTransform.position.x > 1.2f) {
				this.recMove (-1f, true, 
					main.thisTransform.position.x + 0.5f,
					ChaDirector.mercenaryMoveDepth);
			}
		}
	}
	
	/// <summary>
	/// Chooses where the mercenary stands before a skill. The reference is the nearest left edge of
	/// any damageable monster, capped at 3.6 ahead, or main + 1 when there are none, and the
	/// action's offset is added to it.
	/// </summary>
	private void moveMercOfsProcess (float offsetX) {
		this.moveReset();
		this.moveMercOfsFade = new Vector2(0, 1);
		this.moveMercOfsPositions[0] = this.thisTransform.position;
		this.moveMercOfsPositions[1] = this.thisTransform.position;
		
		float offsetX_refer = Mathf.Infinity;
		bool offsetX_ferrable = false;
		foreach (KeyValuePair<int, MonDirector> mon in ClientManager.monsters) {
			if (DataManager.monsterState.ContainsKey(mon.Key)) {
				if (DataManager.monsterState[mon.Key].Damageable()) {
					// A monster at x 5 with radius 1 gives 4.5. With the mercenary at 0 this is
					// more than 3.6 ahead, so the reference becomes 3.6, and an offset of -1
					// places it at 2.6.
					offsetX_refer = Mathf.Min (offsetX_refer, mon.Value.transform.position.x - mon.Value.unitControl.radius * 0.5f);
					offsetX_ferrable = true;
				}
			}
		}
		
		if (!offsetX_ferrable) {
			offsetX_refer = ChaDirector.main.thisTransform.position.x + 1f;
		} else {
			if (offsetX_refer - this.thisTransform.position.x > 3.6f) {
				offsetX_refer = this.thisTransform.position.x + 3.6f;
			}
		}
		
		this.moveMercOfsPositions[1].x = offsetX_refer + (
			!this.moveMercOffsetX_TestEnabled ? offsetX : this.moveMercOffsetX_Test);

		if (this.isMercenary) {
			this.moveScrollDirection = 1f;
			this.moveScrollDirectionLast = 1f;
			this.rolUpdateQuaternion();
			this.thisTransform.rotation = rolMovingTargetQuaternion;
		}
		
		// Tells the animation whether the offset move goes forward (to a larger x) or backward.
		this.chaAnimation.actMoveMercenaryOffset(this.moveMercOfsPositions[1].x > this.moveMercOfsPositions[0].x);
		this.isMovingMercenaryOffset = true;
	}
	
	/// <summary>
	/// The skill key was queued by reqActionSkill, so the action starts once the mercenary has
	/// reached its position.
	/// </summary>
	private void moveMercOfsFinish () {
		this.isMovingMercenaryOffset = false;
		this.reqAction();
	}

	private float getMoveScrollDirection (Vector3 worldDirection) {
		return (Vector3.Dot(worldDirection, this.moveWorldDirection) >= 0f) ? 1 : -1;
	}
	
	/// <summary>
	/// 1 when the target lies ahead along the world direction, or at the same point, otherwise -1.
	/// </summary>
	public float getMoveScrollDirection (Transform localNode, Transform targetNode) {
		return (Vector3.Dot (Vector3.Normalize( targetNode.position - localNode.position ), this.moveWorldDirection) >= 0f) ? 1 : -1;
	}

	private void getChaAnimation (ChaAnimation newChaAnimation) {
		this.chaAnimation = newChaAnimation;
	}
	
	/// <summary>
	/// When the player is destroyed, waypointSnap returns to true and abnormal states are cleared.
	/// Every character removes its unit record by instance ID.
	/// </summary>
	void OnDestroy () {
		if (this.isPlayer) {
			UnitDirector.waypointSnap = true;
			
			Player.abnormalStatesClear();
		}
		Unit.clearUnit_Character(gameObject.GetInstanceID());
	}
}
