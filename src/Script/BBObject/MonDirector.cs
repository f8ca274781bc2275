/*
 * Runs one pooled monster unit on a CharacterController: Awake caches sibling components,
 * CreateMonster loads its attacks, AI conditions and flight settings from the monster database,
 * and returnToPool resets it for reuse. Incoming rec calls (move, turn, jump, attack, damage,
 * bounce, pull, raise, stat updates) only set state flags, timers and blend values. FixedUpdate
 * then reads those flags in a fixed priority order to build a single moveForce per physics step,
 * passes it to CharacterController.Move, and turns the body toward rolMoveQuaternion. Attack
 * effects are spawned at once or by delayed coroutines that check the action id is still current,
 * and the AI wait window set through setAIWaitTime and setAIEndWait is shared by the jump, bounce,
 * pull, raise and awake paths.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

[AddComponentMenu("BlastBreaker/Unit/Monster/Director")]
public class MonDirector : UnitDirector
{
    /// <summary>
    /// Signature shared by normalRol, linearRol and linearRolCutoff, so rolFx can hold whichever
    /// rotation rule a caller picks.
    /// </summary>
    public delegate Quaternion rolDelgate(float speed);

#region monster 屬性 Basic
    //---------------------monster 屬性 Basic----------------------
    public MonCustom monCustom;
    /// <summary>
    /// Awake does not look this up; getMonAnimation assigns it, and nearly every state change here
    /// plays a clip or reads a clip length through it.
    /// </summary>
    public MonAnimation monAnimation;
    public MonStats monStats;
    public MonEffect monEffect;
    public MonDamageControl monDamageControl;
    public MonAI monAI;
    public string monActorTag = string.Empty;
    public Component monEvent;
    public MonsterPool monPool;
    public bool isFlyOnGround;
    public bool isFlyThrough;
    /// <summary>
    /// Backing field for isWaiting; setAIWaitTime sets it and setAIEndWait clears it, and while it
    /// is true and no higher-priority state applies, FixedUpdate only keeps a trace of last step's
    /// horizontal force.
    /// </summary>
    public bool isWaiting_ = false;
    public string WaitingLog = string.Empty;
    /// <summary>
    /// Separate action ids for event-driven and normal actions; actCurrent_Id reads and writes one
    /// or the other depending on isEvent, so an event action does not overwrite the normal one.
    /// </summary>
    public int actCurrent_Id_Event = -1;
    public int actCurrent_Id_Normal = -1;
    /// <summary>
    /// Gate for FixedUpdate and most of LateUpdate; TimelineActorChange sets it false while a
    /// timeline controls the actor.
    /// </summary>
    public bool isReady = false;
    public bool isEvent = false;
    /// <summary>
    /// When true, LateUpdate forces z to 0 each frame and calExt gives plain attack keys a zero
    /// effect direction, which makes effects face along the last scroll direction.
    /// </summary>
    public bool isSnapWaypoint = true;
    /// <summary>
    /// Database key for this monster; -1 until CreateMonster sets it, and every DataBaseMonster
    /// lookup here depends on it.
    /// </summary>
    public int MonId = -1;

    public bool isWaiting
    {
        get
        {
            return isWaiting_;
        }
        set
        {
            isWaiting_ = value;
        }
    }

    /// <summary>
    /// The slot is chosen at the moment of each get or set, so if isEvent changes between a write
    /// and a read, the read returns the other slot's value.
    /// </summary>
    public int actCurrent_Id
    {
        get
        {
            if (isEvent)
            {
                return actCurrent_Id_Event;
            }
            else
            {
                return actCurrent_Id_Normal;
            }
        }
        set
        {
            if (isEvent)
            {
                actCurrent_Id_Event = value;
            }
            else
            {
                actCurrent_Id_Normal = value;
            }
        }
    }
#endregion

#region monster 屬性 Movement
    //---------------------monster 屬性 Movement----------------------
    protected static readonly float moveTurnSpeed = 18.0f;
    /// <summary>
    /// Selects the rate getTurnSpeed returns for the per-step rotation lerp in FixedUpdate.
    /// </summary>
    public UnitDirector.rotationSyncSpeedMode TurnMode;
    public float moveTurnSpeedCustom = 18;
    
    /// <summary>
    /// Turn rate multiplier written by EventTurn; it only takes effect while isEvent is true.
    /// </summary>
    public float EventTurnSpeed_ = 1f;

    /// <summary>
    /// Outside an event the getter returns 1 whatever was stored, so an event turn speed left
    /// behind does not slow normal turning; the setter always stores the value.
    /// </summary>
    public float EventTurnSpeed
    {
        get
        {
            return !isEvent ? 1f : EventTurnSpeed_;
        }
        set
        {
            EventTurnSpeed_ = value;
        }
    }

    /// <summary>
    /// recMove and recMoveStop write only its x and z; y keeps whatever it held.
    /// </summary>
    protected Vector3 moveDestination = Vector3.zero;
    /// <summary>
    /// Added to the walking speed in applyMove, for both normal and max speed.
    /// </summary>
    public float MoveAddForce;

    /// <summary>
    /// Copy of the previous step's force, taken before moveForce is zeroed; the waiting branch
    /// scales it by 0.01 so a waiting monster keeps a small drift instead of stopping dead.
    /// </summary>
    public Vector3 moveForce_prev = Vector3.zero;
    public bool rolQuaUpdate = true;
    /// <summary>
    /// Target facing; FixedUpdate lerps the transform toward it every step until they match, and
    /// rolUpdateQuaternion, EventMove and EventTurn rewrite it.
    /// </summary>
    public Quaternion rolMoveQuaternion = Quaternion.identity;
    /// <summary>
    /// When true, recMove and recTurn play a turn clip on a direction change, and getTurnSpeed in
    /// Normal mode uses moveTurnSpeedCustom instead of the static rate.
    /// </summary>
    public bool haveTurnAnim = false;
#endregion

#region monster 屬性 Jump
    //---------------------monster 屬性 Jump----------------------
    protected static readonly float jumpSpeed = 16.0f;
    /// <summary>
    /// Rate used both to advance jumpBlend each step and to advance BounceFallBlend while bouncing.
    /// </summary>
    protected static readonly float jumpSpeedBlend = 3.2f;
    /// <summary>
    /// x is the progress value fed to the jump sine blends; y is written as 1 when a rise starts
    /// and 0 when the fall phase starts, and FixedUpdate moves the pair through MathX.Fade01 each
    /// step.
    /// </summary>
    public Vector2 jumpBlend = Vector2.zero;
    /// <summary>
    /// Colliders that a flying monster must not treat as ground: a downward ray hitting one of them
    /// clears isFlyOnGround.
    /// </summary>
    protected Collider[] jumpIgnoreCollider;
    /// <summary>
    /// Vertical controller velocity captured at the moment a jump, hurt or bounce changes phase; it
    /// is the end value of the fall sine blends, so a fall continues from the current vertical
    /// speed instead of restarting.
    /// </summary>
    public float additiveFallingVelocity = 0;
#endregion

#region monster 屬性 Action
    public Dictionary<string, IntervalX> IntervalKeyList = new Dictionary<string, IntervalX>();
    protected Element.types currentAtkElement;
    /// <summary>
    /// Data of the attack started by recAttack; landing, multi-hit limits and every reaction path
    /// read it, so it stays set after the attack ends.
    /// </summary>
    public DataBaseMonster.ActionData actData;
    public float actSkipTime;
    /// <summary>
    /// Timing window of the current action in seconds: actEnd = actStart + actLenght, and when the
    /// action has no animation name a length of 10 seconds is used.
    /// </summary>
    public float actLenght, actStart, actEnd;
#endregion

#region monster 屬性 Damage
    //monster  屬性 Damage
    public IntervalX HurtIntervalX = new IntervalX();
    public IntervalX HurtToIdleDelayX = new IntervalX();
    /// <summary>
    /// Set to 4 seconds together with HurtToIdleDelayX.lastTime, but only when a hurt starts while
    /// not already hurting.
    /// </summary>
    public float HurtToIdleDelay = 0;
    public Vector3 HurtDirection = Vector3.zero;
    /// <summary>
    /// Hurt duration in seconds, reset to 0.165 on each hurt; applyHurtMove also divides elapsed
    /// time by it to drive the airborne vertical blend.
    /// </summary>
    public float HurtLenght = 0.165f;
#endregion

#region monster 屬性 Bounce
    //---------------------monster 屬性 Bounce----------------------

    public float BouncemoveScrollDirection = 1;
    /// <summary>
    /// Each bounce profile holds x and y as the start and end horizontal speeds, smooth-stepped by
    /// BounceBlend.x, and z and w as the start and end vertical speeds of the rising phase; w is
    /// also the end value of the later fall blend. BounceApplyMove picks one profile from
    /// BounceStyle, Bounce2Wait, Bounce2Fall, DeadFlag and FlyAble.
    /// </summary>
    protected static readonly Vector4 BounceSpeedCrush = new Vector4(3, 5, -25, -20);
    protected static readonly Vector4 BounceSpeedCombo = new Vector4(4, 0.25f, 14, -2.6f);
    protected static readonly Vector4 BounceSpeedDead0Fall0 = new Vector4(6.4f, 1.2f, 2.5f,-2f);
    protected static readonly Vector4 BounceSpeedDead0Fall1 = new Vector4(3.5f, 1.5f, 4.5f,-6.5f);
    protected static readonly Vector4 BounceSpeedDead1Fall0 = new Vector4(3f, 1f,1, -2f);
    protected static readonly Vector4 BounceSpeedDead1Fall1 = new Vector4(5f, 2, 4f, -1.5f);
    protected static readonly Vector4 BounceSpeedDead1Fall1Fly = new Vector4(4f, 2, 5, -8.5f);

    //--Effect

    protected GameObject CrushEfx;
   

    //--BlendProgress
    protected Vector2 BounceBlend = new Vector2(1, 1);
    /// <summary>
    /// Rate at which FixedUpdate advances BounceBlend; the finish checks wait for BounceBlend.x to
    /// pass 0.3 and end most bounces once it reaches 1.
    /// </summary>
    protected static readonly float BounceBlendSpeed = 6.4f;
    protected static readonly float BounceBlendSpeedCombo = 3.5f;
    /// <summary>
    /// Fall-phase blend of a bounce; held at (1, 0) while the rising phase runs and advanced
    /// afterwards at jumpSpeedBlend.
    /// </summary>
    protected Vector2 BounceFallBlend = new Vector2(1, 1);

    /// <summary>
    /// Captured in recBounce from whether the bounce pushes along the current facing; the finish
    /// checks pass it to Dead so the death fall matches the bounce.
    /// </summary>
    protected bool isBounceForward = false;

    /// <summary>
    /// Blocking objects tied to this monster: returnToPool reactivates them and enables their
    /// CapsuleCollider, while death disables their colliders and deactivates them.
    /// </summary>
    public List<GameObject> obstructNode = new List<GameObject>();

    /// <summary>
    /// recBounce turns an incoming 0 into 1, and chkBounceFinish sends any style other than 2 and 3
    /// to the normal bounce finish.
    /// </summary>
    public int BounceStyle = 0; //0 shot//1 NormalBounce //2 Crush //3 Combo


    /// <summary>
    /// Set as the complement of Bounce2Wait in recBounce; when true the bounce ends in a knockdown
    /// followed by a delayed awake rather than a short wait.
    /// </summary>
    protected bool Bounce2Fall = false;
    /// <summary>
    /// Token regenerated by each setAwake call; a pending awake coroutine acts only if the token is
    /// unchanged when its delay ends, so a newer knockdown cancels the older awake.
    /// </summary>
    public int AwakeCallBack = 0;
    public bool haveFallLoop = false;

    public bool Bounce2Wait = false;
    /// <summary>
    /// Absolute time the AI wait runs to; checkWaitTime compares Time.time with it.
    /// </summary>
    protected float WaitEndTime = 0;
    /// <summary>
    /// Priority of the current wait; setAIWaitTime moves the end time only for a request with equal
    /// or higher priority, and setAIEndWait resets it to 0.
    /// </summary>
    protected int waitPiority = 0;

    /// <summary>
    /// Mirrors isWaiting: both are set together by setAIWaitTime and cleared together by
    /// setAIEndWait.
    /// </summary>
    public bool AIWait = false;
    public bool DeadFlag_ = false;

    /// <summary>
    /// Setting true also wipes all abnormal states and their aura effects, so a dying monster drops
    /// its status effects at once; setting false only stores the flag.
    /// </summary>
    public bool DeadFlag
    {
        get
        {
            return DeadFlag_;
        }
        set
        {
            if (value)
            {
                monStats.abnormalStates.Clear();
                // The dictionary is replaced after being cleared, so any other holder of the old
                // instance sees it empty and the monster gets a fresh one.
                monStats.abnormalStates = new Dictionary<int, AbnormalState>();
                monEffect.efxAura.clearAbnormalAll();
            }

            DeadFlag_ = value;
        }
    }
#endregion

    #region monster 屬性 Core Coal
    //---------------------monster 屬性 Core Coal----------------------
        
    public GameObject AttachCoreNode;

#endregion

#region monster 屬性 Fly
    //---------------------monster 屬性 Fly----------------------
    public IntervalX checkisFlyOnGroundInterval = new IntervalX(0.06f);
    /// <summary>
    /// Height above land measured by the throttled raycast in FixedUpdate, less a small offset;
    /// GravityForce compares it with monStats.FlyHigh to hold hover height.
    /// </summary>
    public float FlyDistance = 0;
    /// <summary>
    /// Scales both the rising jump speed and the rate jumpBlend advances, so a factor of 2 makes
    /// the rise start twice as fast and finish in about half the time.
    /// </summary>
    public float jumpFactor = 1f;
    /// <summary>
    /// For flying monsters x is the vertical speed GravityForce returns and y is the target
    /// GravityForce sets for the current state; FixedUpdate eases x toward y with SmoothDamp.
    /// </summary>
    public Vector2 blendGForce = new Vector2(gravityForce, gravityForce);
    /// <summary>
    /// Velocity reference that Mathf.SmoothDamp keeps between steps for blendGForce.x.
    /// </summary>
    public float blendGForceSpeed = 1;
    /// <summary>
    /// Takeoff countdown in seconds; -1 means idle. recAwake sets it to monStats.TakeOffTime, and
    /// GravityForce counts it down and ramps lift once it passes 0.
    /// </summary>
    protected float delayfly = -1f;
#endregion

#region monster 屬性 Dead
    //---------------------monster 屬性 Dead----------------------
    public bool haveDeadAnim = false;
    /// <summary>
    /// With playDeadImmediately, a lethal bounce or DeadExt calls Dead() directly instead of
    /// playing a bounce first.
    /// </summary>
    public PreSetupMonster.DeadTypes DeadType;
#endregion

#region monster 屬性 Weapon
    //---------------------monster 屬性 Weapon----------------------
    public PreSetupMonster.MonWeapon[] monsterWeapon;
#endregion

#region monster 屬性 EventMove2

    //--Monster 加入 Event 飛行控制
    public Vector3 MoveEventDirection = Vector3.zero;
    /// <summary>
    /// Used by applyEventMove only while isMoving is true; otherwise event movement has no
    /// horizontal part.
    /// </summary>
    public float MoveEventSpeed = 0;
    public string EventAnim = string.Empty;
#endregion

#region monster 屬性 LoadEfx
    /// <summary>
    /// Static per-index effect mask handed to trigger effects, enabling effect indices 0 to 3.
    /// </summary>
    protected static bool[] loadAllEfx = { true, true, true, true };
#endregion

    /// <summary>
    /// Supplies the damage display point that getDamagePosition returns for index 0.
    /// </summary>
    public MonDamageExtendControl.DisplayDamage DisplayDamagePoint = new MonDamageExtendControl.DisplayDamage();
    public Vector3 snapSpeed = Vector3.zero;

    [HideInInspector]
    public Transform LabelNode;
    [HideInInspector]
    public Transform DropItemNode;
    #region Debug

    public string debugString = string.Empty;

    /// <summary>
    /// Accumulates the time spent turning toward rolMoveQuaternion; it is never reset in this
    /// class.
    /// </summary>
    protected float t = 0;
    protected string temps = string.Empty;
    /// <summary>
    /// Position captured at the start of FixedUpdate, and again in LateUpdate before the z snap;
    /// the raycast, effect spawns, pull and raise forces and the character push all work from it.
    /// </summary>
    private Vector3 inFramePosition = Vector3.zero;
#endregion


    /// <summary>
    /// Holds one of the rotation functions matching rolDelgate.
    /// </summary>
    public rolDelgate rolFx;
    /// <summary>
    /// Angle in degrees above which linearRolCutoff switches from a fixed-degree step to a
    /// fractional lerp.
    /// </summary>
    public float rolCutoff = 20;


    //--------------Core要收起來，需要的Node
    public Transform _coreParent;

    /// <summary>
    /// Facing that EventMove uses when it is told not to rotate toward the move direction.
    /// </summary>
    public Quaternion csRotate = Quaternion.identity;

    /// <summary>
    /// When true, OnDestroy removes this monster from the shared Unit registry by instance id.
    /// </summary>
    public bool removeFromMonsterList = true;


    /// <summary>
    /// Caches the transform, collider, CharacterController and monster components once, marks the
    /// unit as a monster and stores itself as extendMon for base-class code.
    /// </summary>
    protected void Awake()
    {
        extendMon = this;
        thisTransform = transform;
        thisCollider = GetComponent<Collider>();
        unitControl = gameObject.GetComponent(typeof(CharacterController)) as CharacterController;
        monCustom = gameObject.GetComponent(typeof(MonCustom)) as MonCustom;
        monStats = gameObject.GetComponent(typeof(MonStats)) as MonStats;
        monEffect = gameObject.GetComponent(typeof(MonEffect)) as MonEffect;
        monAI = gameObject.GetComponent(typeof(MonAI)) as MonAI;
        monDamageControl = gameObject.GetComponent(typeof(MonDamageControl)) as MonDamageControl;
        unitType = UnitDirector.types.Monster;
    }

    void Start()
    {

    }

    /// <summary>
    /// Builds this step's movement: the first matching state in the chain below supplies moveForce,
    /// then flight sensing, the push away from the main character and the boss catch-up are added,
    /// the controller moves, and landing, fall start and turning are evaluated from the new contact
    /// flags.
    /// </summary>
    void FixedUpdate()
    {
        if (isReady)
        {
            inFramePosition = thisTransform.position;

            // moveForce is rebuilt from zero each step, so every state branch must supply its own
            // vertical component or the monster stops falling.
            moveForce_prev = moveForce;
            moveForce = Vector3.zero;

            // Only the first true flag in this chain applies; a monster that is both hurt and
            // pulled, for example, moves only by the hurt branch until isHurting clears.
            if (isDead)
            {
                moveForce = Vector3.up * GravityForce();
            }
            else if (isBouncing)
            {
                // Both bounce blends advance before the move is applied, so BounceApplyMove and
                // chkBounceFinish see this step's progress.
                BounceBlend = MathX.FadeOne(BounceBlend, BounceBlendSpeed);
                BounceFallBlend = MathX.FadeOne(BounceFallBlend, jumpSpeedBlend);

                BounceApplyMove();
                chkBounceFinish();
            }
            else if (isRaise)
            {
                ApplyRaise();
            }
            else if (isHurting)
            {
                applyHurtMove();
                chkHurtFinish();
            }
            else if (isPulling)
            {
                ApplyPull();
            }
            else if (isWaiting)
            {
                moveForce = moveForce_prev * 0.01f;
                moveForce.y = GravityForce();
            }
            else if (isEvent)
            {
                applyEventMove();
            }
            else if (isCharging)
            {
                applyAtkMove();
            }
            else if (isActing)
            {
                applyAtkMove();
            }
            else if (isMoving || isJumping)
            {
                applyMove();
            }
            else
            {
                // An idle flier adds only a tenth of its GravityForce value, so hover corrections
                // are gentle; a walker gets the full gravity value.
                if (monStats.FlyAble)
                {
                    moveForce += Vector3.up * GravityForce() * 0.1f;
                }
                else
                {
                    moveForce.y = GravityForce();
                }
            }

            #region fly vertical offset
            //fly  vertical offset
            if (monStats.FlyAble)
            {
                // With smoothTime equal to one step, x reaches the target set by GravityForce
                // within a few steps rather than at once.
                blendGForce.x = Mathf.SmoothDamp(blendGForce.x, blendGForce.y, ref blendGForceSpeed, Time.deltaTime);

                // The ground probe runs only when the interval allows it, every 0.06 seconds, so
                // isFlyOnGround and FlyDistance can be up to that old between probes.
                if (checkisFlyOnGroundInterval.Check(Time.time))
                {
                    RaycastHit hit;
                    // Casts from 0.2 above the step's start position straight down up to 10 units
                    // against land layers.
                    if (Physics.Raycast(inFramePosition + Vector3.up * 0.2f, Vector3.down, out hit, 10, LayerMaskX.land()))
                    {
                        // A hit within FlyHigh + 0.5 counts as hovering over ground: with FlyHigh
                        // 2, a hit at 2.3 gives isFlyOnGround true and FlyDistance 2.1, while a
                        // hit at 3 gives false and FlyDistance 2.9.
                        if (hit.distance <= monStats.FlyHigh + 0.5f)
                        {
                            isFlyOnGround = true;
                            FlyDistance = hit.distance - 0.2f;
                        }
                        else
                        {
                            isFlyOnGround = false;
                            FlyDistance = hit.distance - 0.1f;
                        }

                        // Any hit on an ignored collider overrides the height test, so the flier
                        // behaves as airborne above it.
                        if (jumpIgnoreCollider != null)
                        {
                            for (int i = 0; i < jumpIgnoreCollider.Length; i++)
                            {
                                if (hit.collider.GetInstanceID() == jumpIgnoreCollider[i].GetComponent<Collider>().GetInstanceID())
                                {
                                    isFlyOnGround = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // With no land within 10 units, any current collision flag is taken as
                        // ground contact.
                        if (unitControl.collisionFlags != CollisionFlags.None)
                        {
                            isFlyOnGround = true;
                        }
                        else
                        {
                            isFlyOnGround = false;
                        }
                    }
                }

                // Fliers refresh lastGroundedPosition every step, walkers only when the controller
                // reports grounded.
                lastGroundedPosition = inFramePosition;
            }
            else
            {
                isFlyOnGround = false;

                if (unitControl.isGrounded)
                {
                    lastGroundedPosition = inFramePosition;
                }
            }
            #endregion

            // While alive the monster is pushed along +x near the main character: +8.4 when the
            // character's x is greater than the monster's, otherwise +2.4 while the character's
            // right edge (x plus radius) is past the monster's left edge (x minus radius).
            if (!isDead)
            {
                if (ChaDirector.main != null && ChaDirector.main.thisTransform.position.x > inFramePosition.x)
                {
                    moveForce.x += 8.4f;
                }
                else if (ChaDirector.main != null && ChaDirector.main.thisTransform.position.x + ChaDirector.main.unitControl.radius > inFramePosition.x - unitControl.radius)
                {
                    moveForce.x += 2.4f;
                }

                #region BossMove
                // A boss that is behind the camera target in x and not attacking gets extra +x
                // speed equal to the gap, at least 1; a gap of 3.5 adds 3.5 and a gap of 0.2 adds
                // 1.
                if (DataManager.monsterState.ContainsKey(uniqueId) && DataManager.monsterState[uniqueId].isBoss)
                {
                    if (inFramePosition.x < CameraControl.targetNode.position.x)
                    {
                        if (!isActing)
                        {
                            moveForce.x += Mathf.Max(CameraControl.targetNode.position.x - inFramePosition.x, 1);
                        }
                    }

                }
                #endregion
            }

            // The force is a velocity, so it is scaled by the step time before Move.
            unitControl.Move(moveForce * Time.deltaTime);

            // Checked after Move so isGrounded and isFlyOnGround reflect this step's motion; a
            // jump ends only after its rising phase and not while slipping.
            if (isJumping)
            {
                if (unitControl.isGrounded || isFlyOnGround)
                {
                    if (!isJumpingUp && !isSlipping)
                    {
                        setJumpFinish();
                    }
                }
            }

            //chk falling start
            if (unitControl.collisionFlags == CollisionFlags.None || unitControl.collisionFlags == CollisionFlags.Above || unitControl.collisionFlags == CollisionFlags.Sides)
            {
                if (!isJumping && !isBouncing && !isActing)
                {
                    if(monStats.FlyAble)
                    {
                        if(!isFlyOnGround)
                        {
                            setFall();
                        }
                    }
                    else
                    {
                        setFall();
                    }
                }
            }

            // Each step covers a fraction of the remaining angle equal to step time × turn speed ×
            // event multiplier; in Align mode getTurnSpeed returns 10000, so the turn completes in
            // one step.
            if (thisTransform.rotation != rolMoveQuaternion)
            {
                t += Time.deltaTime;
                thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, rolMoveQuaternion, Time.deltaTime * getTurnSpeed(TurnMode) * EventTurnSpeed);
            }

            // Advanced after the move and landing checks, so applyMove next step sees the new
            // progress.
            jumpBlend = MathX.Fade01(jumpBlend, jumpSpeedBlend * jumpFactor);
        }
    }

    /// <summary>
    /// Lerps toward the target facing with speed as the fraction of the remaining angle.
    /// </summary>
    public Quaternion normalRol(float speed)
    {
        return Quaternion.Lerp(thisTransform.rotation, rolMoveQuaternion, speed);
    }

    /// <summary>
    /// Steps toward the target facing by at most speed degrees.
    /// </summary>
    public Quaternion linearRol(float speed)
    {
        return Quaternion.RotateTowards(thisTransform.rotation, rolMoveQuaternion, speed);
    }

    /// <summary>
    /// Above rolCutoff degrees the same speed value is used as a lerp fraction, below it as a
    /// degree step; with rolCutoff 20, a 45 degree gap lerps and a 10 degree gap steps.
    /// </summary>
    public Quaternion linearRolCutoff(float speed)
    {
        if (Mathf.Abs(Quaternion.Angle(thisTransform.rotation, rolMoveQuaternion)) > rolCutoff)
        {
            return normalRol(speed);
        }
        else
        {
            return linearRol(speed);
        }
    }

    /// <summary>
    /// Runs after animation each frame: keeps the unit on the z = 0 plane when waypoint snapping is
    /// on, updates weapon visibility, and pins a living monster's core to its parent's origin.
    /// </summary>
    void LateUpdate()
    {
        if (isReady)
        {
            if (isSnapWaypoint)
            {
                inFramePosition = thisTransform.position;
                thisTransform.position = new Vector3(inFramePosition.x, inFramePosition.y, 0);
            }

            UpdateWeaponHide();
        }


        // The core only leaves its parent's origin after death, when ReleaseCore unparents it and
        // gives it physics.
        if (AttachCoreNode != null && !isDead)
        {
            AttachCoreNode.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Sets the unit type again before the shared creation path.
    /// </summary>
    public void recCreateMonster(Vector3 position, int nUniqueId, int nId, System.Collections.Hashtable CustomStatsData, bool isAI)
    {
        unitType = UnitDirector.types.Monster;
        CreateMonster(position, nUniqueId, nId, CustomStatsData, isAI);
    }

    /// <summary>
    /// Initialises a pooled monster for a new spawn: ids come first because the attack list,
    /// condition list and flight settings all read the database by MonId. The facing is computed
    /// while moveScrollDirection is -1, then the direction is set to 0 so the next recMove of
    /// either sign counts as a change.
    /// </summary>
    public void CreateMonster(Vector3 position, int nUniqueId, int nId, System.Collections.Hashtable CustomStatsData, bool isAI)
    {
        moveScrollDirection = -1;
        moveScrollDirectionLast = -1;

        monAI.PatrolPoint = null;
        monAI.PatrolAtSpawpoint = false;
        MonId = nId;

        uniqueId = nUniqueId;

        InitAtkList();
        InitConList();

        monCustom.CreateMonster();

        rolUpdateQuaternion();
        thisTransform.rotation = rolMoveQuaternion;

        moveScrollDirection = 0;

        // Adds a child detector object wired to this director and its stats.
        GameObject detecterObj = new GameObject("Monster Detecter");
        detecterObj.transform.parent = thisTransform;
        detecterObj.transform.localPosition = Vector3.zero;
        detecterObj.transform.localRotation = Quaternion.identity;
        MonDetecter detecter = detecterObj.AddComponent(typeof(MonDetecter)) as MonDetecter;
        detecter.monDir = this;
        detecter.monstats = monStats;

        lastGroundedPosition = thisTransform.position;

        // Flight ability and fatal-attack settings come from the database entry, reading the
        // second entry of Behav_Diff.
        monStats.FlyAble = DataBase.AccessData<DataBaseMonster>(MonId).Behav_Base.flyable;

        monStats.havefatal = DataBaseMonster.AccessData(MonId).Behav_Diff[1].useFatalAtk;
        monStats.fatalInterval = new IntervalX(DataBaseMonster.AccessData(MonId).Behav_Diff[1].FatalInterval);
        // Starting the fatal interval now delays any fatal attack by a full interval after spawn.
        monStats.fatalInterval.lastTime = Time.time;
    }

    /// <summary>
    /// Restores a dead or despawned monster before handing it back to its pool: the core goes back
    /// under its parent, blocking objects and dead-replacement objects are reactivated, state flags
    /// are cleared and the AI is re-enabled.
    /// </summary>
    public void returnToPool()
    {
        if (monCustom.haveCore)
        {
            coreReturn();
        }

        obstructNode.ForEach(os =>
        {
            os.SetActive(true);
            os.GetComponent<CapsuleCollider>().enabled = true;
        });

        monEffect.DeadReplaceObj.ForEach(dObj =>
        {
            if (dObj != null)
                dObj.gameObject.SetActive(true);
        });

        isDead = false;
        isFalling = false;
        isWaiting = false;
        // Setting DeadFlag false only stores the flag; abnormal states were already cleared when
        // it became true.
        DeadFlag = false;

        monEffect.StartDeadBlend = false;
        monEffect.DeadBlend = 1;
        monAI.recEnableAI();
        monPool.returnToPool(this);
    }

    /// <summary>
    /// Loads this monster's attack table from the database and mirrors it into an array in the
    /// dictionary's enumeration order, using the index ForEach_ supplies.
    /// </summary>
    public void InitAtkList()
    {
        DataBaseMonster _data = DataBase.AccessData<DataBaseMonster>(MonId);
        monStats.MonAtk = _data.GetMonAtkData(1);

        monStats.DebugMonAtk = new DataBaseMonster.ActionData[monStats.MonAtk.Count];
        monStats.MonAtk.ForEach_((atk, i) =>
        {
            monStats.DebugMonAtk[i] = atk.Value;
        });
    }

    /// <summary>
    /// Loads the AI condition list and runs every condition once with the true flag so its initial
    /// state is evaluated at spawn.
    /// </summary>
    public void InitConList()
    {
        monStats.monCondition = DataBase.AccessData<DataBaseMonster>(MonId).getAICondition(1);
        monStats.monCondition.CheckAllCondition(monStats, true);
    }

#region Monster call action

    #region Movement

    /// <summary>
    /// Starts walking toward a side: any direction of 0 or below becomes -1, anything else 1, so 0
    /// walks in the -1 direction. A turn clip plays only when the monster was already moving the
    /// other way, not when starting from standstill, and the facing target is recomputed on every
    /// change.
    /// </summary>
    public virtual void recMove(int direction, bool speedMax, float posX, float posZ)
    {
        if (!DeadFlag)
        {
            moveDestination.x = posX;
            moveDestination.z = posZ;
            Debug.DrawRay(moveDestination, Vector3.up, Color.green, 10f);
            float newDirection = direction <= 0 ? -1 : 1;

            moveScrollDirectionLast = newDirection;

            if (moveScrollDirection != newDirection)
            {
                if (haveTurnAnim)
                {
                    if (moveScrollDirection != 0)
                        monAnimation.actTurn((int)moveScrollDirectionLast);
                }

                moveScrollDirection = newDirection;

                if (moveScrollDirection != 0)
                {
                    rolUpdateQuaternion();
                }
            }

            isMoving = true;
            isMovingMax = speedMax;
        }
    }

    /// <summary>
    /// Turns without moving; a static monster set to face the center ignores it. The turn clip is
    /// chosen from the previous last direction, and the facing is recomputed only if the current
    /// forward does not already point that way.
    /// </summary>
    public void recTurn(int direction)
    {
               if (!monStats.StaticMonster || monStats.StaticMonster && !monStats.StaticMonsterFaceToCenter)
        {
            float newDirection = direction <= 0 ? -1 : 1;
            float lastdir = moveScrollDirectionLast;

          
            moveScrollDirectionLast = newDirection;

            if (moveScrollDirection != newDirection)
            {
                if (haveTurnAnim)
                {
                    if (lastdir != newDirection)
                        monAnimation.actTurn((int)lastdir);
                }

                moveScrollDirection = newDirection;

                if (moveScrollDirection != 0 && getmoveScrollDirectionFromDirection(thisTransform.forward) != moveScrollDirection)
                {
                    rolUpdateQuaternion();
                }
            }
        }
    }

    /// <summary>
    /// Stops walking, clears the move flags and direction, and plays idle; ignored once the monster
    /// is marked dead.
    /// </summary>
    public virtual void recMoveStop(float posX, float posZ)
    {
        if (!DeadFlag)
        {
            moveDestination.x = posX;
            moveDestination.z = posZ;

            MoveReset(string.Empty, string.Empty);
            monAnimation.actIdle();
        }
    }
    /// <summary>
    /// Adds walking or jumping force for this step. Horizontal speed is normal or max speed plus
    /// MoveAddForce, zeroed on the blocked side unless jumping. While jumping a small drift of 0.35
    /// along the last direction is always added; the rise eases from jumpSpeed × jumpFactor (16
    /// with factor 1) to 0 by jumpBlend.x, then the fall eases from GravityForce toward the
    /// captured falling velocity.
    /// </summary>
    public virtual void applyMove()
    {

        Vector3 newMoveForce = Vector3.zero;

        float moveSpeed = !isMovingMax ? monStats.MoveSpeed : monStats.MoveSpeedMax;
        moveSpeed += MoveAddForce;

        if (moveScrollDirection == 1 && obstructRight && !isJumping)
        {
            moveSpeed = 0;
        }
        else if (moveScrollDirection == -1 && obstructLeft && !isJumping)
        {
            moveSpeed = 0;
        }

        newMoveForce.x = moveWorldDirection.x * moveSpeed * moveScrollDirection;
        newMoveForce.z = moveWorldDirection.z * moveSpeed * moveScrollDirection;

        bool addfallingflag = false;
        if (isJumping)
        {
            //飛行的浮動力道
            newMoveForce += moveWorldDirection * moveScrollDirectionLast * 0.35f;

            addfallingflag = true;
            if (isJumpingUp)
            {
                // When the rise blend completes, the fall phase starts by setting the blend target
                // to 0.
                if (jumpBlend.x >= 1)
                {
                    jumpBlend.y = 0;
                    isJumpingUp = false;
                }

                newMoveForce.y = MathX.Sinerp(jumpSpeed * jumpFactor, 0 ,jumpBlend.x);
            }
            else
            {
                newMoveForce.y = MathX.Sinerp(GravityForce(), 0 + additiveFallingVelocity, jumpBlend.x);
            }

            if (monStats.StaticMonster)
            {
            }
            else
            {
                if (monStats.FlyAble)
                {
                    monAnimation.jumpFly();
                }
                else
                {
                    monAnimation.jump(jumpBlend.x);
                }
            }
        }
        else
        {
            //地面時垂直重力
            newMoveForce.y = GravityForce();

            if (!monStats.StaticMonster)
            {
                monAnimation.moveRun();
            }
        }

        // Capturing the controller's vertical velocity every jumping step makes the next fall
        // blend end at the velocity actually reached.
        if (addfallingflag)
        {
            additiveFallingVelocity = unitControl.velocity.y;
        }

        moveForce += newMoveForce;
    }

    /// <summary>
    /// The note arguments are ignored; clearing the direction to 0 makes the next recMove count as
    /// a direction change and recompute the facing.
    /// </summary>
    public void MoveReset(string MoveNote, string AtkNote)
    {
        isMoving = false;
        isMovingMax = false;
        moveScrollDirection = 0;
    }

        /// <summary>
        /// Faces along moveWorldDirection times the scroll direction; with a direction of 0 it
        /// keeps whichever side the current forward points to.
        /// </summary>
        public virtual void rolUpdateQuaternion()
    {
        rolMoveQuaternion = Quaternion.LookRotation(moveWorldDirection * (moveScrollDirection != 0 ? moveScrollDirection : getmoveScrollDirectionFromDirection(thisTransform.forward)), Vector3.up);
    }
    #endregion

    #region Jump

    /// <summary>
    /// With a jump-start clip the rise is deferred: the AI waits for the clip length at priority
    /// 10, and JumpCallBackFromAnimation starts the rise later. Static monsters cannot jump; others
    /// rise at once and end any AI wait.
    /// </summary>
    public virtual void recJump()
    {
        if (!DeadFlag)
        {
            if (monStats.haveJumpStart)
            {
                setAIWaitTime(monAnimation.myAnimation["JumpStart"].length, 10);
                monAnimation.jumpStart();
            }
            else if (monStats.StaticMonster)
            {
                Debug.Log("Deny : static mon can't jump");
            }
            else
            {
                setAIEndWait();

                isJumping = true;
                isJumpingUp = true;
                jumpBlend.y = 1;
            }
        }
    }

    /// <summary>
    /// Starts the rising phase after the jump-start clip; the same three settings as an immediate
    /// jump.
    /// </summary>
    public void JumpCallBackFromAnimation()
    {
        setAIEndWait();

        isJumping = true;
        isJumpingUp = true;
        jumpBlend.y = 1;
    }
    /// <summary>
    /// Runs when a jump lands. An acting monster with a landing option plays its landing clip,
    /// spawns landing effects from Resources facing the last direction, and fires a landing
    /// reaction, chaining an attack for combo reactions. A bouncing monster keeps its bounce pose,
    /// a walker plays the land clip and makes the AI wait for it, and an idle one lands or idles
    /// unless its start clip is running.
    /// </summary>
    public void setJumpFinish()
    {
        isJumping = false;

        if (!monStats.StaticMonster)
        {
            if (isDead)
            {

            }
            else
            {

                if (isActing)
                {
                    if (actData.Option_Landing)
                    {
                        monAnimation.jumpActionEnd(actData.haveAnim_Land ? actData.animation_land : string.Empty);

                        for (int i = 0; i < actData.Efx_Landing.Length; i++)
                        {
                            Quaternion rotate = Quaternion.LookRotation(moveScrollDirectionLast * moveWorldDirection, Vector3.up);
                            Object efxObject = Resources.Load(actData.Efx_Landing[i]);

                            if (efxObject != null)
                            {
                                GameObject obj = Instantiate(efxObject, inFramePosition, rotate) as GameObject;
                                obj.transform.parent = ClientManager.EffectRoot;
                            }
                        }

                        if (actData.Reaction_Type != Action.reactionType.None)
                        {
                            if (actData.Reaction_Event == Action.reactionEvent.OnLanding)
                            {
                                if (actData.Reaction_Type == Action.reactionType.Combo)
                                {
                                    monAI.thinkChainAtk(1);
                                }

                                reactionApply();
                            }
                        }
                        else
                        {
                            monAnimation.jumpActionEnd(actData.haveAnim_Land ? actData.animation_land : string.Empty);
                        }
                    }
                }
                else if (isBouncing)
                {
                    //jump中 掉落到 bouncing 不要 idle
                }
                else if (isMoving)
                {
                    if (!monStats.FlyAble && !isPulling)
                    {
                        monAnimation.jumpEnd();

                        setAIWaitTime(monAnimation.myAnimation["JumpLand"].length, 10);
                    }
                }
                else
                {
                    if (monCustom.isPlayStartAnim)
                    {
                        //no evnt
                    }
                    else
                    {
                        if (!monStats.FlyAble)
                        {
                            monAnimation.jumpEnd();
                        }
                        else
                        {
                            monAnimation.idleApply();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Forces the fall phase of a jump from full progress, used when hurt, bounce or raise leave
    /// the monster airborne.
    /// </summary>
    public void jumpResetUpPhase()
    {
        isJumpingUp = false;
        jumpBlend = new Vector2(1, 0);
        isJumping = true;
    }

    /// <summary>
    /// Switches to falling when ground contact is lost; outside an event this also ends any attack
    /// in progress.
    /// </summary>
    protected void setFall()
    {
        isJumping = true;
        isJumpingUp = false;
        jumpBlend = new Vector2(1, 0);

        if (!isEvent)
        {
            atkFinish();
        }
    }

    #endregion

    #region Attack

    /// <summary>
    /// Starts an attack. calExt splits atkKey into the action id and clip suffix, then the action
    /// data, clip, timing and effects are set up. The '#'-separated targetData holds the
    /// once-effect targets first and the trigger-effect targets second. playPreAtk is false when
    /// the action forces the pre-attack, otherwise it follows isCombo, and it decides how the skip
    /// time shifts effects, sound and voice.
    /// </summary>
    public virtual void recAttack(int atkKey, int serialNumber, float timeStamp, string targetData, bool isCombo)
    {
        if (!DeadFlag)
        {
            // Checked before calExt, so it compares against the id of the action already running.
            if (isActing && actCurrent_Key == Action.convertMonsterIdToKey(MonId, actCurrent_Id) && !isCombo)
            {
                Debug.LogWarning("Warning recAtk When Atk " + atkKey);
            }

            // Uses the last two digits of the key, so keys 3, 103 and 203 all look up entry 3.
            if (DataBaseMonster.AccessData(MonId).monAllAtkID[atkKey % 100].FatalAtk)
            {
                try
                {
                    UIPlay.main.dangerShow();
                }
                catch (System.Exception)
                {
                }
            }

            isActing = true;
            isCharging = false;

            //強制停止移動
            MoveReset("stop by Atk", string.Empty);
            actScrollDirection = moveScrollDirectionLast;

            damageTargetHits.Clear();
            Bounce2Fall = false;
            Bounce2Wait = false;
            BounceStyle = 0;

            //中斷皆反
            isRaise = false;
            RaiseStyle = 0;

            monEffect.efxAura.clearSkillActive();
            monEffect.efxAura.clearSkillCharge();

            string AnimationSuffix;
            Vector3 extDir;
            // Must run before actCurrent_Key is built because it writes actCurrent_Id, for example
            // 203 becomes id 3 with suffix "_R".
            calExt(atkKey, out AnimationSuffix, actScrollDirection, out extDir);
            actCurrent_Key = Action.convertMonsterIdToKey(MonId, actCurrent_Id);

            bool playPreAtk = monStats.MonAtk[actCurrent_Key].Option_ForcePlayPreAtk ? false : isCombo;

            actData = monStats.MonAtk[actCurrent_Key];

            monStats.monCondition.CheckCondition(monStats, AICondition.Conditions.UseSkillStart);

            actCurrent_Speed = actData.State_Speed;
            string actAnimationState = actData.animation;
            actAnimationState += AnimationSuffix;

            // An action with an event only records its id in the event slot and asks the animation
            // for a callback id; no clip, effects or sound start here, and a second event while
            // one runs is dropped.
            if (actData.haveEvent)
            {
                if (isEvent)
                {
                    Debug.Log("drop event " + atkKey);
                }
                else
                {
                    actCurrent_Id_Event = atkKey;
                    monAnimation.getCurrentCallbackId();
                }
            }
            else
            {
                if (actAnimationState != string.Empty)
                {
                    monAnimation.Atk(actAnimationState, playPreAtk);
                    actStart = Time.time;
                    actLenght = monAnimation.myAnimation[actAnimationState].length;
                    actEnd = actStart + actLenght;
                    // Skip time is the clip's pre-attack trigger time if one is registered,
                    // otherwise 0.
                    actSkipTime = monAnimation.atkAnimationPreAtkTriggerTime.ContainsKey(actAnimationState) ? monAnimation.atkAnimationPreAtkTriggerTime[actAnimationState] : 0f;
                    monAnimation.skillSystemSrl = string.Empty;
                    monAnimation.skillSystemActSrl = serialNumber.ToString();
                }
                else
                {
                    actStart = Time.time;
                    actLenght = 10.0f;
                    actEnd = actStart + actLenght;
                    actSkipTime = 0;
                    monAnimation.skillSystemSrl = string.Empty;
                    monAnimation.skillSystemActSrl = serialNumber.ToString();
                }


                string[] targetDataArray = targetData.Split('#');

                // With playPreAtk all once-effects fire now under the Efx_Once_At mask. Otherwise
                // the reverse mask fires now and the Efx_Once_At mask is scheduled at the skip
                // time; the serial number advanced by reference goes to the scheduled call.
                if (actData.haveEfx_once)
                {
                    if (playPreAtk)
                    {
                        actLoadEfx_Apply(actCurrent_Id, actData, actData.Efx_Once, 0f, ref serialNumber, timeStamp, targetDataArray[0], actData.Efx_Once_At, extDir);
                    }
                    else
                    {
                        actLoadEfx_Apply(actCurrent_Id, actData, actData.Efx_Once, 0f, ref serialNumber, timeStamp, targetDataArray[0], actData.Efx_Once_At_Rev, extDir);
                        StartCoroutine(recAction_LaunchTrigger(actSkipTime, actCurrent_Id, actData, actData.Efx_Once, 0,
                        serialNumber, timeStamp + actSkipTime, targetDataArray[0], actData.Efx_Once_At, extDir));
                    }

                    
                }

                // Trigger effects fire at the clip's registered trigger time, shortened by the
                // skip time when the pre-attack plays; a missing entry falls back to the full clip
                // length and a negative result skips them.
                if (actData.haveEfx_trig)
                {
                    float triggerTime;
                    if (monAnimation.actEfxTriggerTime.ContainsKey(actAnimationState))
                    {
                        triggerTime = monAnimation.actEfxTriggerTime[actAnimationState];

                        if (playPreAtk)
                        {
                            triggerTime -= actSkipTime;
                        }
                    }
                    else
                    {
                        triggerTime = monAnimation.myAnimation[actAnimationState].length;
                        Debug.LogWarning("Not found bullet trigger time for animation clip " + actAnimationState);
                    }

                    if (triggerTime >= 0)
                    {
                        StartCoroutine(recAction_LaunchTrigger(triggerTime, actCurrent_Id, actData, actData.Efx_Trigger, 0,
                        serialNumber, timeStamp + triggerTime, targetDataArray[1], loadAllEfx, extDir));
                    }
                    else
                    {
                        Debug.LogWarning("Trigger Time  < 0");
                    }
                }

                if (actData.haveSfx)
                {
                    // Unlike the trigger time, sound and voice delays are shortened by the skip
                    // time when the pre-attack does not play.
                    actLoadSfx_Apply(actData.sfx, playPreAtk ? actData.sfx_delay : actData.sfx_delay - actSkipTime);
                }

                if (actData.haveVoice)
                {
                    actLoadVoice_Apply(actData.voice, playPreAtk ? actData.voice_delay : actData.voice_delay - actSkipTime);
                }

                actCurrent_TotalHit = 0;
                actCurrent_ReactionFlag = false;

                // Records the last use time and copies the attack's delay into the stats for the
                // AI.
                if (monStats.MonAtk.ContainsKey(actCurrent_Key))
                {
                    monStats.MonAtk[actCurrent_Key].LastTimeUse = Time.time;
                    monStats.AtkDelay = monStats.MonAtk[actCurrent_Key].Delay;
                }
                else
                {
                    Debug.LogWarning("no key act \" " + actCurrent_Key + " \" ");
                }
            }
        }
    }

    /// <summary>
    /// Captures vertical velocity only while airborne, so the fall blend continues smoothly after
    /// an attack phase.
    /// </summary>
    protected void AddFallVelocity()
    {
        if (isJumping)
        {
            additiveFallingVelocity = unitControl.velocity.y;
        }
    }

    /// <summary>
    /// Handles a skill-system position message: the '#'-separated string must match the current
    /// action serial through SkillSystem.chkSrl and the skill serial or a fixed literal, and then a
    /// chain attack is considered if the action allows one.
    /// </summary>
    public void recSkillSysAtkPos(string skillSerieal)
    {
        string[] serStr = skillSerieal.Split('#');

        if (SkillSystem.chkSrl(monAnimation.skillSystemActSrl, serStr[0]))
        {
            if (monAnimation.skillSystemSrl == serStr[1] || serStr[1] == "-3_0_0_0_-2")
            {
                AddFallVelocity();

                if (monStats.MonAtk.ContainsKey(actCurrent_Key) && monStats.MonAtk[actCurrent_Key].CheckChain(0))
                {
                    monAI.thinkChainAtk(0);
                }
            }
        }
    }

    /// <summary>
    /// Handles the end of a skill-system action under the same serial match: it chains if allowed,
    /// otherwise it finishes the attack, lets the AI decide again after a random 0.1 to 0.5 seconds
    /// and returns to idle.
    /// </summary>
    public void recSkillSysAtkEnd(string skillSerieal)
    {
        string[] serStr = skillSerieal.Split('#');

        if (SkillSystem.chkSrl(monAnimation.skillSystemActSrl, serStr[0]))
        {
            if (monAnimation.skillSystemSrl == serStr[1] || serStr[1] == "-3_0_0_0_-2")
            {
                AddFallVelocity();

                if (monStats.MonAtk.ContainsKey(actCurrent_Key))
                {
                    monAnimation.AddLastActTime();

                    if (monStats.MonAtk[actCurrent_Key].CheckChain(0))
                    {
                        monAI.thinkChainAtk(0);
                    }
                    else
                    {
                        atkFinish();
                        monAI.AtkDecide = false;
                        monAI.AtkIntervalX.lastTime = Time.time + Random.Range(0.1f, 0.5f);
                        monAnimation.idleApply();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Polls at each end of frame and clears isActing once the clip stops or its normalized time
    /// reaches 1.
    /// </summary>
    protected IEnumerator ThreadDisableIsAtking(string anim)
    {
        while (isActing)
        {
            yield return new WaitForEndOfFrame();

            isActing = monAnimation.myAnimation.IsPlaying(anim) && monAnimation.myAnimation[anim].normalizedTime < 1.0f;
        }
    }

    /// <summary>
    /// Waits, then spawns the effects only if the same action is still running, so an interrupted
    /// or replaced attack drops its pending effects.
    /// </summary>
    protected IEnumerator recAction_LaunchTrigger(float nWaitTime, int nActionId, DataBaseMonster.ActionData nActionData, string[] nEfxPaths,
    float nChargeRate, int nSerialNumber, float nTimeStampInSeconds, string nTargetData, bool[] loadEfx, Vector3 EfxDir)
    {

        yield return new WaitForSeconds(nWaitTime);

        if (isActing && actCurrent_Id == nActionId)
        {
            actLoadEfx_Apply(nActionId, nActionData, nEfxPaths, nChargeRate, ref nSerialNumber, nTimeStampInSeconds, nTargetData, loadEfx, EfxDir);
        }
    }

    /// <summary>
    /// Spawns each effect in nEfxPaths whose loadEfx flag is set. Serial numbers are handed out in
    /// order: the effect gets one, then each '&amp;'-separated target gets the next. With serial 10
    /// and targets "a&amp;b,na", effect 0 gets 10 with targets 11 and 12, effect 1 gets 13 with a
    /// target of 14 marked "x0" and no target, and the caller's serial ends at 15. The comma-split
    /// targets and the mask need an entry for every effect index.
    /// </summary>
    protected void actLoadEfx_Apply(int nActionId, DataBaseMonster.ActionData nActionData, string[] nEfxPaths, float nChargeRate,
        ref int nSerialNumber, float nTimeStampInSeconds, string nTargetData, bool[] loadEfx, Vector3 EfxDir)
    {
        string[] targetArray = nTargetData.Split(',');

        for (int i = 0; i < nEfxPaths.Length; i++)
        {
            int NowKey = nSerialNumber;
            nSerialNumber++;

            string[] targetString = targetArray[i].Split('&');
            List<SkillControl.targetInfo> targetInfo = new List<SkillControl.targetInfo>();

            for (int _t = 0; _t < targetString.Length; _t++)
            {
                bool haveTarget = targetString[_t] != "na";
                targetInfo.Add(new SkillControl.targetInfo(haveTarget, haveTarget ? targetString[_t] : "x0", nSerialNumber));
                nSerialNumber++;
            }

            if (loadEfx[i])
            {
                if (nEfxPaths[i] != string.Empty)
                {
                    // Paths containing this marker go through SkillSystem with the AI target's
                    // transform; the parsed target list is used only by the SkillControl branch.
                    if (nEfxPaths[i].Contains("sysEfx"))
                    {
                        SkillSystem.SkillInfo skillInfo = new SkillSystem.SkillInfo(uniqueId, UnitDirector.types.Monster, nActionId,
                            null, monAI.Target != null ? monAI.Target.transform : null, thisTransform, NowKey, nTimeStampInSeconds, nChargeRate);
                        SkillRootObject prob = actLoadEfx_SkillSystem(nEfxPaths[i], EfxDir);
                        actCurrent_SkillSystem.Add(prob);
                        prob.StartSkill(skillInfo);
                    }
                    else
                    {
                        SkillControl.SkillInfo skillInfo =  new SkillControl.SkillInfo(uniqueId,nActionId,targetInfo.ToArray(), thisTransform, NowKey, nTimeStampInSeconds, nChargeRate);
                        SkillControl prob = actLoadEfx_SkillControl(nEfxPaths[i], EfxDir);
                        // A failed load still adds null to the list; actClearEmptySkill removes
                        // such entries later.
                        actCurrent_SkillControl.Add(prob);
                        if (prob != null)
                        {
                            if (prob.BoneSnap)
                            {
                                // Bone-snapped effects start at the named bone instead of the
                                // monster's origin.
                                prob.transform.position = unitBones[unitBonesHash[prob.BoneName]].position;
                            }
                            prob.SetInfo(skillInfo);
                        }
                    }
                }

            }
        }
    }

    /// <summary>
    /// Loads the effect prefab by file name from this monster's assets and spawns it under the
    /// effect root, facing the last scroll direction when EfxDir is zero. A load or spawn failure
    /// is logged and returns null.
    /// </summary>
    public SkillControl actLoadEfx_SkillControl(string nEfxPath, Vector3 EfxDir)
    {
        Quaternion rotate;
        if (EfxDir == Vector3.zero)
            rotate = Quaternion.LookRotation(moveScrollDirectionLast * moveWorldDirection, Vector3.up);
        else
            rotate = Quaternion.LookRotation(EfxDir, Vector3.up);

        GameObject obj;
        SkillControl com;

        try
        {
            GameObject efxParticle = DataBaseMonster.assetLoad<GameObject>(MonId, Path.GetFileName(nEfxPath), ".prefab");
            obj = Instantiate(efxParticle
               , thisTransform.position, rotate) as GameObject;
            obj.transform.parent = ClientManager.EffectRoot;
            com = obj.GetComponent(typeof(SkillControl)) as SkillControl;
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            Debug.Log(nEfxPath);
            com = null;
        }

        return com;
    }

    /// <summary>
    /// Same placement rule as the SkillControl loader, but builds a SkillSystem asset and returns
    /// its root object; there is no exception handling here.
    /// </summary>
    public SkillRootObject actLoadEfx_SkillSystem(string nEfxPath, Vector3 EfxDir)
    {
        Quaternion rotate;
        if (EfxDir == Vector3.zero)
            rotate = Quaternion.LookRotation(moveScrollDirectionLast * moveWorldDirection, Vector3.up);
        else
            rotate = Quaternion.LookRotation(EfxDir, Vector3.up);

        SkillSystem efxParticle = DataBaseMonster.assetLoad<SkillSystem>(MonId, Path.GetFileName(nEfxPath), ".asset");
        GameObject obj = SkillSystem.createSkillSystem(efxParticle, thisTransform.position, rotate);
        obj.transform.parent = ClientManager.EffectRoot;

        return obj.GetComponent<SkillRootObject>();
    }

    /// <summary>
    /// Spawns a prefab with no action: action id and serial are -1, the time is now and there are
    /// no targets.
    /// </summary>
    public void loadSkillControl(string Path, Vector3 EfxDir)
    {
        Quaternion rotate;
        if (EfxDir == Vector3.zero)
            rotate = Quaternion.LookRotation(moveScrollDirectionLast * moveWorldDirection, Vector3.up);
        else
            rotate = Quaternion.LookRotation(EfxDir, Vector3.up);

        GameObject efxParticle = DataBaseMonster.assetLoad<GameObject>(MonId, System.IO.Path.GetFileName(Path), ".prefab");
        GameObject obj = Instantiate(efxParticle
            , thisTransform.position, rotate) as GameObject;
        obj.transform.parent = ClientManager.EffectRoot;

        obj.GetComponent<SkillControl>().SetInfo(new SkillControl.SkillInfo(
                uniqueId, -1, nullTargetInfo, transform, -1, Time.time, 0f));

    }

    /// <summary>
    /// Same as the path overload but instantiates a given prefab and passes thisTransform as the
    /// owner.
    /// </summary>
    public void loadSkillControl(GameObject efx, Vector3 EfxDir)
    {
        Quaternion rotate;
        if (EfxDir == Vector3.zero)
            rotate = Quaternion.LookRotation(moveScrollDirectionLast * moveWorldDirection, Vector3.up);
        else
            rotate = Quaternion.LookRotation(EfxDir, Vector3.up);

        GameObject efxParticle = efx;
        GameObject obj = Instantiate(efxParticle
            , thisTransform.position, rotate) as GameObject;
        obj.transform.parent = ClientManager.EffectRoot;

        obj.GetComponent<SkillControl>().SetInfo(new SkillControl.SkillInfo(
                uniqueId, -1, nullTargetInfo, thisTransform, -1, Time.time, 0f));

    }

    /// <summary>
    /// Starts a SkillSystem not tied to any attack, as the crush and raise effects do.
    /// </summary>
    public void loadSkillSys(SkillSystem sys, Vector3 EfxDir)
    {
        Quaternion rotate;
        if (EfxDir == Vector3.zero)
            rotate = Quaternion.LookRotation(moveScrollDirectionLast * moveWorldDirection, Vector3.up);
        else
            rotate = Quaternion.LookRotation(EfxDir, Vector3.up);

        GameObject obj = SkillSystem.createSkillSystem(sys, thisTransform.position, rotate);
        obj.transform.parent = ClientManager.EffectRoot;

        obj.GetComponent<SkillRootObject>().StartSkill(new SkillSystem.SkillInfo(
                uniqueId, UnitDirector.types.Monster, 0, null, thisTransform, -1, Time.time));
    }
    /// <summary>
    /// Decides whether a skill aura stays: an active-skill aura is kept for the action length while
    /// attacking and cleared at once otherwise, and a charge aura is kept only while charging.
    /// </summary>
    protected void actLoadEfx_GetAura(SkillAura auraNode)
    {
        if (auraNode.Type == SkillAura.AuraTypes.skillActive)
        {
            if (isActing)
            {
                monEffect.efxAura.addSkillActive(auraNode);
                auraNode.SendMessage("Clear", Mathf.Max(0, actLenght), SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                auraNode.SendMessage("Clear", 0.0f, SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (auraNode.Type == SkillAura.AuraTypes.skillCharge)
        {
            if (isCharging)
            {
                DebugX.Log("is charging");
                monEffect.efxAura.addSkillCharge(auraNode);
            }
            else
            {
                DebugX.Log("is not charging");
                auraNode.SendMessage("Clear", 0.0f, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Moves the monster by the attack clip's motion curve: speed is the curve value times the
    /// action speed, the direction comes from the clip's angle curve, and gravity is added. When
    /// the action has the obstruct option, movement toward a blocked side is zeroed; the option
    /// comes from this monster's table, or the full table when the key is not in it.
    /// </summary>
    protected void applyAtkMove()
    {
        Vector3 newMoveForce = Vector3.zero;
        float moveSpeed = getClipMoveSpeed() * actCurrent_Speed;

        /***阻擋force檢查***/
        if (monStats.MonAtk.ContainsKey(actCurrent_Key))
        {
            if (monStats.MonAtk[actCurrent_Key].Option_Obstruct)
            {
                if (actScrollDirection * getClipMoveSpeed() > 0 && obstructRight)
                {
                    moveSpeed = 0;
                }
                else if (actScrollDirection * getClipMoveSpeed() < 0 && obstructLeft)
                {
                    moveSpeed = 0;
                }
            }
        }
        else if (DataBase.AccessData<DataBaseMonster>(MonId).monAllAtk[actCurrent_Key].Option_Obstruct)
        {
            if (actScrollDirection * getClipMoveSpeed() > 0 && obstructRight)
            {
                moveSpeed = 0;
            }
            else if (actScrollDirection * getClipMoveSpeed() < 0 && obstructLeft)
            {
                moveSpeed = 0;
            }
        }
        /************/

        newMoveForce = actGetClipMoveDirection() * moveSpeed;
        newMoveForce.y += GravityForce();

        moveForce += newMoveForce;

        // A jump attack that leaves the ground switches to the fall phase so the landing logic
        // runs.
        if (monStats.MonAtk[actCurrent_Key].Option_JumpAtk)
        {
            if (!unitControl.isGrounded && !isJumping)
            {
                isJumping = true;
                jumpBlend = new Vector2(1, 0);
            }
        }
    }

    /// <summary>
    /// Marks the monster as jumping only while it is off the ground.
    /// </summary>
    public void EnebleJump()
    {
        isJumping = !unitControl.isGrounded;
    }

    /// <summary>
    /// Maps the clip's 0 to 360 degree angle onto a vertical circle: 0 is the attack direction, 90
    /// straight down, 180 backward, 270 straight up and 360 forward again; 45 blends halfway
    /// between forward and down.
    /// </summary>
    public Vector3 actGetClipMoveDirection()
    {
        Vector3 actDirection = moveWorldDirection * actScrollDirection;

        if (getClipMoveDirection() <= 90)
        {
            return Vector3.Slerp(actDirection, Vector3.down, Mathf.InverseLerp(0, 90, getClipMoveDirection()));
        }
        else if (getClipMoveDirection() <= 180)
        {
            DebugX.Log(getClipMoveDirection());
            return Vector3.Slerp(Vector3.down, -actDirection, Mathf.InverseLerp(90, 180, getClipMoveDirection()));
        }
        else if (getClipMoveDirection() <= 270)
        {
            return Vector3.Slerp(-actDirection, Vector3.up, Mathf.InverseLerp(180, 270, getClipMoveDirection()));
        }
        else
        {
            return Vector3.Slerp(Vector3.up, actDirection, Mathf.InverseLerp(270, 360, getClipMoveDirection()));
        }
    }

    /// <summary>
    /// Ends an attack normally: sounds fade, the UseSkillEnd condition is checked, flags and
    /// serials clear, a fatal attack hides the danger display and restarts the fatal interval, and
    /// idle plays only on ground. Running skill systems are ended and the list replaced;
    /// SkillControl entries only lose their nulls.
    /// </summary>
    public void atkFinish()
    {
        if (actCurrent_sfx != null)
        {
            actCurrent_sfx.SendMessage("fadeOut", null, SendMessageOptions.DontRequireReceiver);
        }

        if (actCurrent_voice != null)
        {
            actCurrent_voice.SendMessage("fadeOut", null, SendMessageOptions.DontRequireReceiver);
        }

        monStats.monCondition.CheckCondition(monStats, AICondition.Conditions.UseSkillEnd);
        isActing = false;
        isCharging = false;

        monAnimation.skillSystemSrl = string.Empty;
        monAnimation.skillSystemActSrl = string.Empty;

        if (monStats.havefatal)
        {
            if (monStats.MonAtk.ContainsKey(actCurrent_Key) && monStats.MonAtk[actCurrent_Key].FatalAtk)
            {
                try
                {
                    UIPlay.main.dangerHide();
                }
                catch (System.Exception)
                {

                }

                monStats.fatalInterval.lastTime = Time.time;
            }
        }

        if (unitControl.isGrounded || isFlyOnGround)
        {
            monAnimation.actIdle();
        }

        actCurrent_SkillSystem.ForEach(s =>
        {
            if (s != null)
            {
                s.EndAction();
            }
        });

        actClearEmptySkill();
        actCurrent_SkillSystem = new List<SkillRootObject>();
    }

    /// <summary>
    /// Cuts an attack short: sounds fade, flags clear, the AI may decide again, every running skill
    /// is interrupted and cleared, and damage-cancellable auras are removed.
    /// </summary>
    public void atkInterupt()
    {
        if (actCurrent_sfx != null)
        {
            actCurrent_sfx.SendMessage("fadeOut", null, SendMessageOptions.DontRequireReceiver);
        }

        if (actCurrent_voice != null)
        {
            actCurrent_voice.SendMessage("fadeOut", null, SendMessageOptions.DontRequireReceiver);
        }


        isActing = false;
        isCharging = false;

        if (!chkUnstopAct())
        {
            actCurrent_Key = string.Empty;
        }

        monAI.AtkDecide = false;


        actSkillInterrupt();
        actClearEmptySkill();
        monEffect.efxAura.clearSkill_ByDamage();
    }

    /// <summary>
    /// Drops entries whose objects were destroyed or never loaded.
    /// </summary>
    public void actClearEmptySkill()
    {
        actCurrent_SkillControl.RemoveAll(s => s == null);
        actCurrent_SkillSystem.RemoveAll(s => s == null);
    }

    /// <summary>
    /// Sends the interrupt to every live SkillControl and SkillSystem root, then starts both lists
    /// empty.
    /// </summary>
    public void actSkillInterrupt()
    {
        actCurrent_SkillControl.ForEach(s => { if (s != null)s.SendMessage("InterruptSkill", null, SendMessageOptions.DontRequireReceiver); });
        actCurrent_SkillControl.Clear();
        actCurrent_SkillControl = new List<SkillControl>();

        actCurrent_SkillSystem.ForEach(s => { if (s != null)s.Interrupt(); });
        actCurrent_SkillSystem = new List<SkillRootObject>();
    }

    /// <summary>
    /// Counts hits per target instance for the current attack and damages only Player colliders. A
    /// single-hit attack hits each target once; a multi-hit one up to State_MulHitPerTarget times,
    /// so with a limit of 3 the first three contacts count and later ones are ignored. The counter
    /// rises even when applyDamage is false, and recAttack clears it.
    /// </summary>
    public void atkApplyDamage(Collider targetCollider, bool applyDamage, Action.ReactionInfo reactInfo)
    {
        if (targetCollider.CompareTag("Player"))
        {
            if (actData.isMultiHit)
            {
                if (damageTargetHits.ContainsKey(targetCollider.gameObject.GetInstanceID()))
                {
                    if (damageTargetHits[targetCollider.gameObject.GetInstanceID()] < actData.State_MulHitPerTarget)
                    {
                        damageTargetHits[targetCollider.gameObject.GetInstanceID()]++;

                        if (applyDamage)
                        {
                            reqApplyDamage(targetCollider, reactInfo);
                        }
                    }
                }
                else
                {
                    damageTargetHits.Add(targetCollider.gameObject.GetInstanceID(), 1);

                    if (applyDamage)
                    {
                        reqApplyDamage(targetCollider, reactInfo);
                    }
                }
            }
            else
            {
                if (!damageTargetHits.ContainsKey(targetCollider.gameObject.GetInstanceID()))
                {
                    damageTargetHits.Add(targetCollider.gameObject.GetInstanceID(), 1);

                    if (applyDamage)
                    {
                        reqApplyDamage(targetCollider, reactInfo);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reports the hit with the side the target is on, then counts it; an OnHit reaction keyed to
    /// this hit count either switches to the reaction clip and speed or asks the AI for a chain
    /// attack.
    /// </summary>
    protected void reqApplyDamage(Collider targetCollider, Action.ReactionInfo reactInfo)
    {
        if (targetCollider.CompareTag("Player"))
        {
            ProcessManager.characterDamage(MonId, uniqueId, actCurrent_Id, getmoveScrollDirectionFromDirection(thisTransform, targetCollider.transform));
        }
        else if (targetCollider.CompareTag("Prop"))
        {
            Debug.LogWarning("prop hit");
        }

        actCurrent_TotalHit++;

        if (actData.CheckReactionEvent(Action.reactionEvent.OnHit, actCurrent_TotalHit))
        {
            if (actData.Reaction_Type == Action.reactionType.Animation)
            {
                actCurrent_Speed = actData.Reaction_Speed;
                monAnimation.Atk(actData.Reaction_Animation, !monStats.MonAtk[actCurrent_Key].Option_ForcePlayPreAtk);
            }
            else if (actData.Reaction_Type == Action.reactionType.Combo)
            {
                monAI.thinkChainAtk(1);
                Debug.LogWarning("think chain on hit");
            }
        }
    }

    /// <summary>
    /// Stores the dealt damage and the attack used, then evaluates the conditions checked on
    /// attacking.
    /// </summary>
    public void recAtkResult(int Damage)
    {
        monStats.DoDamage = Damage;
        monStats.UseAtk = actCurrent_Key;
        monStats.monCondition.CheckAllCondition(monStats, AICondition.CheckWhens.DoAtk, true);
    }

    /// <summary>
    /// Records a hit for the AI and decides the reaction. Hits within 2.5 seconds of the previous
    /// hit add to the count: hits at 0, 1 and 2 seconds give 3, and one at 5 seconds restarts at 1;
    /// criticals use a 1 second window. A raising hit launches the monster unless it is in an
    /// unstoppable attack, static or in ambush; a hit while raised extends the raise; otherwise an
    /// allowed hurt plays and interrupts the attack.
    /// </summary>
    public void recDamage(Vector3 newHurtDirection, bool playHurt, Element.types element, int Damage, ClientManager.damagePointTypes DamageType, int attackerHitCount, int damageOnPartIndex,int isRaising)
    {
        if (!isDead)
        {

            if (DamageType == ClientManager.damagePointTypes.monsterCriticalDamage || 
                DamageType == ClientManager.damagePointTypes.monsterDamage)
            {
                monStats.ReciveAHit = true;
                monStats.ReciveDamageElement = element;


                if (Time.time - monStats.ReciveHitLastTime <= 2.5f)
                {
                    monStats.ReciveHitCount++;
                }
                else
                {
                    monStats.ReciveHitCount = 1;
                    monStats.ReciveHitStartTime = Time.time;
                }

                monStats.ReciveDamage = Damage;
                monStats.ReciveHitLastTime = Time.time;
            }
            else
            {
                monStats.ReciveAHit = false;
            }

            if (DamageType == ClientManager.damagePointTypes.monsterCriticalDamage)
            {
                monStats.ReciveACri = true;

                if (Time.time - monStats.ReciveCriLastTime <= 1.0f)
                {
                    monStats.ReciveCriCount++;
                }
                else
                {
                    monStats.ReciveCriCount = 1;
                }

                monStats.ReciveCriLastTime = Time.time;
            }
            else
            {
                monStats.ReciveACri = false;
            }
            // Always 0 here, so raises and extensions use only their base durations.
            float extTime = 0.0f;
            if (isRaising != 0)//空中被擊
            {
                if (isRaising == 3) DebugX.Log("elona raise");

                if (!chkUnstopAct() && !monStats.StaticMonster && monAI.State != MonAI.States.Ambush)
                {
                    BounceInterupt();
                    initRaise(isRaising, newHurtDirection, extTime);
                }
            }
            else if (isRaise)
            {
                calRaiseExtTime(extTime);
                monEffect.efxShakeMon(0.6f, 1f);
            }
            else if (playHurt && chkHurtException())
            {
                RaiseStyle = 0;
                recDamage(newHurtDirection);
                monEffect.efxAura.clearSkill_ByDamage();

                if (isCharging)
                {
                    isCharging = false;
                }

                if (!chkUnstopAct())
                {
                    atkInterupt();
                }

                monEffect.efxAura.clearSkill_ByDamage();
            }

            monAI.thinkRecDamage();

            monStats.monCondition.CheckAllCondition(monStats, AICondition.CheckWhens.ReciveAtk, true);
        }
    }
    /// <summary>
    /// True when a hurt may play: not bouncing, fallen, getting up, in an unstoppable attack or in
    /// ambush.
    /// </summary>
    protected bool chkHurtException()
    {
        return !isBouncing && !isFalling && monAnimation.state != MonAnimation.states.AwakeBack && monAnimation.state != MonAnimation.states.AwakeForward && !chkUnstopAct() && monAI.State != MonAI.States.Ambush;
    }

    /// <summary>
    /// True only while acting with an action flagged unstoppable in this monster's table.
    /// </summary>
    public virtual bool chkUnstopAct()
    {
        if (isActing)
        {
            if (monStats.MonAtk.ContainsKey(actCurrent_Key))
            {
                return monStats.MonAtk[actCurrent_Key].Option_UnStopAble;
            }
        }

        return false;
    }

    /// <summary>
    /// Starts a hurt. Direction and the idle delay are set only when the monster is not already
    /// hurting, with y clamped to zero. When airborne, the current vertical velocity is stored in
    /// the direction's y and the jump moves to its fall phase. A static monster picks a front or
    /// back hurt clip from the hit side.
    /// </summary>
    public virtual void recDamage(Vector3 newHurtDirection)
    {
        if (!isHurting)
        {
            HurtToIdleDelayX.lastTime = Time.time;
            HurtToIdleDelay = 4f;
            HurtDirection = newHurtDirection;
            HurtDirection = VectorX.ClampYtoZero(HurtDirection);
            moveForce += HurtDirection * 0.01f;
        }

        isActing = false;

        MoveReset("Stop by Damage", "Stop by Damage");

        if (isJumping)
        {
            additiveFallingVelocity = unitControl.velocity.y;
            HurtDirection.y = additiveFallingVelocity;
            jumpResetUpPhase();
        }

        if (monStats.StaticMonster)
        {
            monAnimation.actHurt(Vector3.Dot(newHurtDirection, moveWorldDirection * moveScrollDirectionLast) > 0);
        }
        else
        {
            monAnimation.actHurt();
        }

        isHurting = true;
        HurtIntervalX.lastTime = Time.time;
        HurtLenght = 0.165f;
    }

    /// <summary>
    /// Pushes along 1.2 times the hurt direction each step unless static; airborne, the vertical
    /// force eases from gravity toward the captured velocity over the hurt length, and on ground it
    /// is plain gravity.
    /// </summary>
    public void applyHurtMove()
    {
        if (!monStats.StaticMonster)
        {
            moveForce += HurtDirection * 1.2f;
        }

        if (isJumping)
        {
            moveForce.y = MathX.Sinerp(UnitDirector.gravityForce, additiveFallingVelocity, (Time.time - HurtIntervalX.lastTime) / HurtLenght);
        }
        else
        {
            moveForce.y = GravityForce();
        }
    }

    /// <summary>
    /// After the hurt length, lets the AI attack again almost at once but sets a random reaction
    /// delay between the stats' minimum and maximum, then idles.
    /// </summary>
    public void chkHurtFinish()
    {
        if (HurtIntervalX.CheckWithoutUpdate(Time.time, HurtLenght))
        {
            isHurting = false;
            monAI.AtkIntervalX.lastTime = Time.time + Random.Range(0.01f, 0.05f);
            monStats.AtkDelay = Random.Range(monStats.HurtReactMin, monStats.HurtReactMax);

            monAnimation.idleApply();
        }
    }

    /// <summary>
    /// Starts a knockback. The fall and wait flags and DeadFlag are taken from the caller, a lethal
    /// bounce disables the AI, movement stops and attacks are interrupted unless unstoppable. An
    /// immediate death type dies now, a static monster ignores the bounce, and others bounce unless
    /// in an unstoppable attack or ambush, where a lethal bounce always goes through. The clip
    /// direction and isBounceForward both come from whether the push is along the current facing.
    /// </summary>
    public virtual void recBounce(float bounceDirection, bool FallFlag, bool nDeadFlag, int nBounceStyle)
    {
        if (DeadFlag || isDead)
        {
            Debug.LogWarning("rec bounce when dead");
        }

        if (!isDead)
        {
            Bounce2Fall = FallFlag;
            Bounce2Wait = !FallFlag;
            DeadFlag = nDeadFlag;
            BounceStyle = nBounceStyle == 0 ? 1 : nBounceStyle;

            if (DeadFlag)
            {
                monAI.recDiableAI();
            }

            //開始反彈特效
            MoveReset("Stop by Bouncing", "Stop by Bouncing");

            if (isJumping)
            {
                jumpResetUpPhase();
                additiveFallingVelocity = unitControl.velocity.y;
            }

            if (!chkUnstopAct() || DeadFlag)
            {
                atkInterupt();
            }
            //中斷皆反
            if (isRaise) RaiseInterupt();

            if (DeadFlag && DeadType == PreSetupMonster.DeadTypes.playDeadImmediately)
            {
                Dead();
            }
            else if (monStats.StaticMonster)
            {
                BounceStyle = 0;//不會動的NPC 中斷反彈
            }
            else
            {
                isHurting = false;

                if ((!DeadFlag && !chkUnstopAct() && monAI.State != MonAI.States.Ambush) || DeadFlag)
                {
                    isBouncing = true;

                    BounceBlend = new Vector2(0, 1);

                    BouncemoveScrollDirection = (float)bounceDirection;
                    monAnimation.actBounce(Vector3.Dot(thisTransform.forward, (float)bounceDirection * moveWorldDirection) >= 0 ? MonAnimation.bounceDirections.Forward : MonAnimation.bounceDirections.Back);
                    isBounceForward = Vector3.Dot(thisTransform.forward, (float)bounceDirection * moveWorldDirection) >= 0 ? true : false;
                }

            }
        }

    }

    /// <summary>
    /// Replaces this step's force with the bounce motion: horizontal speed eases between the
    /// profile's x and y by BounceBlend.x, 4 if no profile matched. Until the blend reaches 1 the
    /// vertical speed moves from z toward w and the fall blend is held at its start; afterwards it
    /// eases from gravity toward w by the fall blend.
    /// </summary>
    public void BounceApplyMove()
    {
        float speed = 4;
        Vector2 vertical = Vector2.zero;
        Vector3 newMoveForce = Vector3.zero;

        if (BounceStyle == 3)
        {
            speed = MathX.SmoothStep(BounceSpeedCombo.x, BounceSpeedCombo.y, BounceBlend.x);
            vertical = new Vector2(BounceSpeedCombo.z, BounceSpeedCombo.w);
        }
        else if (BounceStyle == 2)
        {
            speed = MathX.SmoothStep(BounceSpeedCrush.x, BounceSpeedCrush.y, BounceBlend.x);
            vertical = new Vector2(BounceSpeedCrush.z, BounceSpeedCrush.w);
        }
        else if (Bounce2Wait && !DeadFlag)
        {
            speed = MathX.SmoothStep(BounceSpeedDead0Fall0.x, BounceSpeedDead0Fall0.y, BounceBlend.x);
            vertical = new Vector2(BounceSpeedDead0Fall0.z, BounceSpeedDead0Fall0.w);
        }
        else if (Bounce2Fall && !DeadFlag)
        {
            speed = MathX.SmoothStep(BounceSpeedDead0Fall1.x, BounceSpeedDead0Fall1.y, BounceBlend.x);
            vertical = new Vector2(BounceSpeedDead0Fall1.z, BounceSpeedDead0Fall1.w);
        }
        else if (Bounce2Wait && DeadFlag)
        {
            speed = MathX.SmoothStep(BounceSpeedDead1Fall0.x, BounceSpeedDead1Fall0.y, BounceBlend.x);
            vertical = new Vector2(BounceSpeedDead1Fall0.z, BounceSpeedDead1Fall0.w);
        }
        else if (Bounce2Fall && DeadFlag)
        {
            speed = MathX.SmoothStep(BounceSpeedDead1Fall1.x, BounceSpeedDead1Fall1.y, BounceBlend.x);

            if (monStats.FlyAble)
            {
                vertical = new Vector2(BounceSpeedDead1Fall1Fly.z, BounceSpeedDead1Fall1Fly.w);
            }
            else
            {
                vertical = new Vector2(BounceSpeedDead1Fall1.z, BounceSpeedDead1Fall1.w);
            }
        }

        //水平力道
        newMoveForce.x = moveWorldDirection.x * speed * BouncemoveScrollDirection;
        newMoveForce.z = moveWorldDirection.z * speed * BouncemoveScrollDirection;

        //垂直Sin插值
        if (BounceBlend.x >= 1)
        {
            newMoveForce.y = MathX.Sinerp(GravityForce(), vertical.y, BounceFallBlend.x);
        }
        else
        {
            newMoveForce.y = MathX.Lerp(vertical.x, vertical.y, BounceBlend.x);
            BounceFallBlend = new Vector2(1, 0);
        }

        moveForce = newMoveForce;
    }

    /// <summary>
    /// Finish checks start only after the bounce is 30 percent through, so a bounce on the ground
    /// is not ended in its first step.
    /// </summary>
    public void chkBounceFinish()
    {
        if (BounceBlend.x > 0.3f)
        {
            if (BounceStyle == 1)
            {
                chkBounceFinish_NormalBounce();
            }
            else if (BounceStyle == 2)
            {
                chkBounceFinish_Crush();
            }
            else if (BounceStyle == 3)
            {
                chkBounceFinish_Combo();
            }
            else
            {
                chkBounceFinish_NormalBounce();
            }
        }
    }

    /// <summary>
    /// A combo bounce ends when its blend completes: dead monsters wait for the ground and then
    /// die, living ones on ground wait briefly and idle, and living ones in the air fall.
    /// </summary>
    public void chkBounceFinish_Combo()
    {
        bool bounceShouldEnd = false;

        if (BounceBlend.x >= 1)
        {
            bounceShouldEnd = true;
        }

        if (bounceShouldEnd)
        {
            if (DeadFlag)
            {
                if (unitControl.isGrounded)
                {
                    BounceStyle = 0;
                    isBouncing = false;
                    Bounce2Fall = false;
                    Bounce2Wait = false;

                    obstructNode.ForEach(n =>
                    {
                        n.GetComponent<Collider>().enabled = false;
                    });
                    Dead(isBounceForward);
                }
            }
            else
            {
                isBouncing = false;
                Bounce2Fall = false;
                Bounce2Wait = false;
                BounceStyle = 0;

                if (unitControl.isGrounded)//不才會被飛的NPC 要飛
                {
                    if (DeadFlag)
                    {
                        obstructNode.ForEach(n => { n.GetComponent<Collider>().enabled = false; });

                        Dead(isBounceForward);
                    }
                    else
                    {
                        setWaitFromBounce();

                        monAnimation.actIdle();
                    }
                }
                else
                {
                    isJumping = true;
                    jumpResetUpPhase();
                    additiveFallingVelocity = unitControl.velocity.y;
                }


            }


        }
    }

    /// <summary>
    /// With Bounce2Fall the bounce ends on ground contact: a living monster is knocked down and
    /// gets up after 1.5 seconds, a dying one dies. Otherwise it ends when the blend completes (a
    /// dying one must also be grounded) or earlier once speed drops below about 0.087 units per
    /// second, the square root of 0.0075. A living monster then waits if grounded or hovering, else
    /// falls.
    /// </summary>
    public void chkBounceFinish_NormalBounce()
    {
        bool bounceShouldEnd = false;
        if (Bounce2Fall)//只是要攝飛!
        {
            if (unitControl.isGrounded)
            {
                isFalling = true;
                Bounce2Fall = false;
                isBouncing = false;
                BounceStyle = 0;
                if (!DeadFlag)
                {
                    monAnimation.actFall(false);
                    StartCoroutine(setAwake(1.5f));
                }
                else
                {
                    obstructNode.ForEach(n => { n.GetComponent<Collider>().enabled = false; });
                    Dead(isBounceForward);
                }
            }
        }
        else
        {
            if (BounceBlend.x >= 1)
            {
                if (DeadFlag)
                {
                    if (unitControl.isGrounded)
                    {
                        bounceShouldEnd = true;
                    }
                }
                else
                {
                    bounceShouldEnd = true;
                }
            }
            else
            {
                Vector3 currentVelocty = unitControl.velocity;
                if (currentVelocty.sqrMagnitude < 0.0075f)
                {
                    bounceShouldEnd = true;
                }
            }

            if (bounceShouldEnd)
            {
                isBouncing = false;
                BounceStyle = 0;
                if (DeadFlag)
                {
                    obstructNode.ForEach(n => { n.GetComponent<Collider>().enabled = false; });
                    Dead(isBounceForward);
                }
                else
                {
                    if (unitControl.isGrounded)//不才會被飛的NPC 要飛
                    {
                        setWaitFromBounce();
                    }
                    else
                    {

                        if (monStats.FlyAble && isFlyOnGround)
                        {
                            setWaitFromBounce();
                        }
                        else
                        {
                            isJumping = true;
                            jumpResetUpPhase();
                            additiveFallingVelocity = unitControl.velocity.y;
                        }
                    }

                }


            }
        }


    }

    /// <summary>
    /// A crush ends on ground contact with the crush effect; the monster dies, or is knocked down
    /// and gets up after 4 seconds, or in the wait case after its fall clip plus 0.5 seconds, or 2
    /// seconds if the current clip is not a fall clip.
    /// </summary>
    public void chkBounceFinish_Crush()
    {
        if (unitControl.isGrounded)
        {
            loadSkillSys(monEffect.CrushEffectSys, Vector3.zero);
            isBouncing = false;
            BounceStyle = 0;
            if (DeadFlag)
            {
                obstructNode.ForEach(n => { n.GetComponent<Collider>().enabled = false; });
                Bounce2Fall = false;
                Bounce2Wait = false;
                Dead(isBounceForward);
            }
            else if (Bounce2Fall)
            {
                isFalling = true;
                Bounce2Fall = false;
                monAnimation.actFall(true);
                StartCoroutine(setAwake(4));
            }
            else if (Bounce2Wait)
            {
                isFalling = true;
                isJumpingUp = false;
                Bounce2Wait = false;

                monAnimation.actFall(true);

                if (monAnimation.currentClip.StartsWith("ActFall"))
                {
                    StartCoroutine(setAwake(monAnimation.myAnimation[monAnimation.currentClip].length + 0.5f));
                }
                else
                {
                    StartCoroutine(setAwake(2));
                }

            }

        }
    }

    /// <summary>
    /// Stops a bounce in place without the finish logic.
    /// </summary>
    public void BounceInterupt()
    {
        if (isBouncing)
        {
            isBouncing = false;
            BounceStyle = 0;
        }
    }

    /// <summary>
    /// Settles after a bounce: movement stops, the AI waits 1.5 seconds at priority 10, and the
    /// land or idle clip plays depending on flight.
    /// </summary>
    public void setWaitFromBounce()
    {
        MoveReset(string.Empty, string.Empty);

        isJumpingUp = false;
        Bounce2Wait = false;

        setAIWaitTime(1.5f, 10);

        if (!monStats.FlyAble)
        {
            monAnimation.jumpEnd();
        }
        else
        {
            monAnimation.idleApply();
        }
    }

    /// <summary>
    /// Same as the delayed overload with a fixed 2 second delay.
    /// </summary>
    public IEnumerator setAwake()
    {
        AwakeCallBack = Callback.GenerateId(AwakeCallBack, 300);
        int newCallBackid = AwakeCallBack;
        yield return new WaitForSeconds(2f);
        if (newCallBackid == AwakeCallBack)
            if (!DeadFlag || isDead)
                recAwake();
    }

    /// <summary>
    /// Takes a new token, waits, and calls recAwake only if no later setAwake replaced the token.
    /// </summary>
    public IEnumerator setAwake(float delay)
    {
        AwakeCallBack = Callback.GenerateId(AwakeCallBack, 300);
        int newCallBackid = AwakeCallBack;
        yield return new WaitForSeconds(delay);
        if (newCallBackid == AwakeCallBack)
            if (!DeadFlag || isDead)
                recAwake();
            else
                DebugX.LogWarning("recive awake on dead");
    }

    /// <summary>
    /// Kills a monster not already marked dead: interrupts its skills, then dies by its death type.
    /// </summary>
    public void DeadExt(bool fallForward)
    {
        if (!DeadFlag)
        {
            DeadFlag = true;
            actSkillInterrupt();

            if (DeadType == PreSetupMonster.DeadTypes.playDeadImmediately)
            {
                Dead();
            }
            else
            {
                Dead(fallForward);
            }
        }
    }

    /// <summary>
    /// Dies with a fall direction: stops movement and attack, disables the AI, stops any event
    /// component, plays the death or fall clip and starts the death effects.
    /// </summary>
    public void Dead(bool isFallForward)
    {
        MoveReset("Is Dead!!", "Is Dead!!");

        isActing = false;
        isDead = true;

        monAI.recDiableAI();

        if (monEvent != null)
        {
            monEvent.SendMessage("StopAllEvent");
        }

        if (haveDeadAnim)
        {
            monAnimation.actDead();
            fxDeadCal(isFallForward, true);
        }
        else
        {
            monAnimation.actFall_frw(isFallForward);
            fxDeadCal(isFallForward, true);
        }
    }

    /// <summary>
    /// Dies without a fall direction; without a death clip it falls back to the backward fall.
    /// </summary>
    public void Dead()
    {
        if (haveDeadAnim)
        {
            if (monEvent != null)
            {
                monEvent.SendMessage("StopAllEvent");
            }

            MoveReset("Is Dead!!", "Is Dead!!");

            isActing = false;
            isDead = true;

            monAI.recDiableAI();
            monAnimation.actDead();
            fxDeadCal(false, true);
        }
        else
        {
            Dead(false);
        }
    }

    /// <summary>
    /// Throws the core forward along the last direction, backward against it, or straight up for a
    /// static monster, hides blocking objects and starts the death effect for the current clip.
    /// </summary>
    protected void fxDeadCal(bool isFallForward, bool synMonDestroy)
    {
        ReleaseCore(monStats.StaticMonster ? 0 : (isFallForward ? moveScrollDirectionLast : -moveScrollDirectionLast));

        foreach (GameObject obj in obstructNode)
        {
            obj.SetActive(false);
        }

        StartCoroutine(monEffect.DeadEfx(monAnimation.currentClip));
    }

    public void recSycnMonsterDestroy(Vector3 DeadPos, int DeadTimeStamp)
    {
    }

    /// <summary>
    /// Frees the core as a physics object: a velocity change of 3 upward plus 2 units along the
    /// normalized mix of 1.1 times the move direction and a random unit vector, scaled by
    /// ForceDirection; with 0 it only goes straight up.
    /// </summary>
    public void ReleaseCore(float ForceDirection)
    {
        if (AttachCoreNode != null)
        {
            AttachCoreNode.GetComponent<Collider>().enabled = true;
            AttachCoreNode.GetComponent<Collider>().isTrigger = false;
            AttachCoreNode.GetComponent<Rigidbody>().useGravity = true;
            AttachCoreNode.transform.parent = null;
            AttachCoreNode.GetComponent<Rigidbody>().AddForce(Vector3.up * 3f + (ForceDirection * (moveWorldDirection * 1.1f + Random.onUnitSphere).normalized * 2f), ForceMode.VelocityChange);
        }
    }

    /// <summary>
    /// Reverses ReleaseCore: reparents the core to its origin and turns its collider back into a
    /// disabled trigger without gravity.
    /// </summary>
    public void coreReturn()
    {
        AttachCoreNode.transform.parent = _coreParent;
        AttachCoreNode.transform.localPosition = Vector3.zero;
        AttachCoreNode.GetComponent<Collider>().enabled = false;
        AttachCoreNode.GetComponent<Collider>().isTrigger = true;
        AttachCoreNode.GetComponent<Rigidbody>().useGravity = false;
    }

    /// <summary>
    /// Gets up from a knockdown: the takeoff countdown starts and, for forward or back falls, the
    /// AI waits for the matching get-up clip plus 0.1 seconds. The clip plays only if the monster
    /// is alive and not bouncing.
    /// </summary>
    public void recAwake()
    {
        isFalling = false;
        delayFly();

        switch (monAnimation.state)
        {
            case MonAnimation.states.FallForward:
                {
                    setAIWaitTime(monAnimation.myAnimation["ActAwakeForward"].length + 0.1f, 10);
                    break;
                }
            case MonAnimation.states.FallBack:
                {
                    setAIWaitTime(monAnimation.myAnimation["ActAwakeBack"].length + 0.1f, 10);
                    break;
                }
        }

        if (isDead || DeadFlag)
        {
            Debug.LogWarning("rec Awake when dead");
        }
        else if (isBouncing)
        {
            Debug.LogWarning("rec Awake when isBouncing");
        }
        else
        {
            monAnimation.actAwake();
        }
    }

    /// <summary>
    /// Starts the takeoff countdown GravityForce uses for fliers.
    /// </summary>
    protected void delayFly()
    {
        delayfly = monStats.TakeOffTime;
    }

    /// <summary>
    /// Resolves a hit against the current action before damage. An attack with an on-damage
    /// reaction, or a charge with an on-charge reaction, may absorb the hit on the matching side
    /// once per action and start the immune window. The result is sent back to the attacker's
    /// weapon node; a part index that is a multiple of 1000, such as 0 or 2000, is a base hit and
    /// is answered only when base collider damage is used, while 1003 is always answered.
    /// </summary>
    public virtual void recReaction_Unit(Action.ReactionInfo reactInfo)
    {
        if (!isDead)
        {
            bool _applyDamage = true;

            if (!damageImmueInterval.CheckWithoutUpdate(Time.time))
            {
                _applyDamage = false;
            }

            if (!actCurrent_ReactionFlag)
            {
                if (isActing)
                {
                    if (actData == null)
                    {
                        Debug.LogWarning("act data = null");
                    }

                    if (actData != null && actData.haveReact)
                    {
                        if (actData.Reaction_Event == Action.reactionEvent.OnDamage ||
                            actData.Reaction_Event == Action.reactionEvent.OnDamageNearOnly ||
                            actData.Reaction_Event == Action.reactionEvent.OnDamageFarOnly)
                        {
                            if (Action.reactionDamageCheck(reactInfo, actData.Reaction_Event))
                            {
                                if (reactionSideCheck(reactInfo, actData.Reaction_Side))
                                {
                                    _applyDamage = false;
                                    actCurrent_ReactionFlag = true;
                                    damageImmueInterval.lastTime = Time.time;

                                    reactionOnDamageApply();
                                }
                            }
                        }
                    }
                }
                else if (isCharging && actData.haveReact)
                {
                    if (actData == null)
                    {
                        Debug.LogWarning("act data = null");
                    }

                    if (actData.Reaction_Event == Action.reactionEvent.OnCharge)
                    {
                        if (reactionSideCheck(reactInfo, actData.Reaction_Side))
                        {
                            _applyDamage = false;
                            actCurrent_ReactionFlag = true;
                            damageImmueInterval.lastTime = Time.time;

                            reactionOnDamageApply();
                        }
                    }
                }
            }

            reactInfo.damageApply = _applyDamage;
            reactInfo.reactorCollisionFlag = unitControl.collisionFlags;

            if (((reactInfo.damageOnPartIndex) - Mathf.Floor(reactInfo.damageOnPartIndex * 0.001f) * 1000f) == 0)
            {
                if (monDamageControl.useBaseColliderCastDamage)
                {
                    reactInfo.attackerWeaponNode.SendMessage("recReaction_UnitBack", reactInfo, SendMessageOptions.DontRequireReceiver);
                }
            }
            else
            {
                reactInfo.attackerWeaponNode.SendMessage("recReaction_UnitBack", reactInfo, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Applies an on-damage reaction: switches to the reaction clip and speed and spawns its
    /// effects from Resources, or asks the AI for a chain attack.
    /// </summary>
    protected void reactionOnDamageApply()
    {
        if (actData.Reaction_Type == Action.reactionType.Animation)
        {
            actCurrent_Speed = actData.Reaction_Speed;
            monAnimation.Atk(actData.Reaction_Animation, !monStats.MonAtk[actCurrent_Key].Option_ForcePlayPreAtk);

            for (int i = 0; i < actData.Reaction_Efx.Length; i++)
            {
                Quaternion rotate = Quaternion.LookRotation(moveScrollDirectionLast * moveWorldDirection, Vector3.up);
                Object efxObject = Resources.Load(actData.Reaction_Efx[i]);

                if (efxObject != null)
                {
                    GameObject obj = Instantiate(efxObject, inFramePosition, rotate) as GameObject;
                    obj.transform.parent = ClientManager.EffectRoot;
                }
            }
        }
        else if (actData.Reaction_Type == Action.reactionType.Combo)
        {
            monAI.thinkChainAtk(1);
        }
    }

    /// <summary>
    /// Same reaction as on damage but guarded by the per-action flag, so it fires at most once per
    /// attack.
    /// </summary>
    public void reactionApply()
    {
        if (!actCurrent_ReactionFlag)
        {
            actCurrent_ReactionFlag = true;

            if (actData.Reaction_Type == Action.reactionType.Animation)
            {
                actCurrent_Speed = actData.Reaction_Speed;
                monAnimation.Atk(actData.Reaction_Animation, !monStats.MonAtk[actCurrent_Key].Option_ForcePlayPreAtk);

                for (int i = 0; i < actData.Reaction_Efx.Length; i++)
                {
                    Quaternion rotate = Quaternion.LookRotation(moveScrollDirectionLast * moveWorldDirection, Vector3.up);
                    Object efxObject = Resources.Load(actData.Reaction_Efx[i]);

                    if (efxObject != null)
                    {
                        GameObject obj = Instantiate(efxObject, inFramePosition, rotate) as GameObject;
                        obj.transform.parent = ClientManager.EffectRoot;
                    }
                }
            }
            else if (actData.Reaction_Type == Action.reactionType.Combo)
            {
                monAI.thinkChainAtk(1);
            }
        }
    }

#endregion

    #region Pull

    /// <summary>
    /// Adds a pull source. The AI waits indefinitely at priority 5 until the pull ends; a repeated
    /// source is ignored, and the first source sets the starting force and pull clip.
    /// </summary>
    public void recPull(MathX.PullPoint nPullNode)
    {
        isPulling = true;
        setAIWaitTime(float.PositiveInfinity, 5);

        if (!PullNode.Contains(nPullNode))
        {
            PullNode.Add(nPullNode);

            if (PullNode.Count == 1)
            {
                pullForce = PullNode[0].calPullForce(inFramePosition);
                pullForcePrev = pullForce;

                monAnimation.actPull();
            }
        }
    }

    /// <summary>
    /// Sums the forces of all unexpired pull sources, iterating a copy because expired ones are
    /// removed during the loop. The sum changes by at most 1 per step from the previous force. A
    /// clearly horizontal pull above about 2.24 units, the square root of 5, turns the monster to
    /// the side opposite the pull's sign, and with no sources left the AI wait ends and idle plays.
    /// </summary>
    protected void ApplyPull()
    {
        pullForce = Vector3.zero;

        if (PullNode.Count > 0)
        {
            new List<MathX.PullPoint>(PullNode).ForEach(node =>
            {
                if (Time.time < node.EndTime)
                {
                    pullForce += node.calPullForce(inFramePosition);
                }
                else
                {
                    pullEnd(node);
                }
            });

            float toDot = Vector3.Dot(moveWorldDirection, VectorX.ClampYtoZero(pullForce.normalized));
            pullForce = Vector3.MoveTowards(pullForcePrev, pullForce, 1f);

            if (toDot >= 0.1f || toDot <= -0.1f)
            {
                if (pullForce.sqrMagnitude > 5)
                {
                    recTurn(-(int)Mathf.Sign(toDot));
                }
            }

            moveForce += pullForce;
            pullForcePrev = pullForce;
        }

        if (PullNode.Count <= 0)
        {
            isPulling = false;
            setAIEndWait();

            monAnimation.actIdle();
        }
    }

    protected void pullEnd(MathX.PullPoint nPullNode)
    {
        if (PullNode.Contains(nPullNode))
        {
            PullNode.Remove(nPullNode);
        }
    }

    #endregion

    #region Raise
    /// <summary>
    /// Lifts the monster toward a point: the AI waits indefinitely at priority 5, and the raise
    /// lasts 0.55 seconds plus extTime.
    /// </summary>
    public virtual void recRaise(Vector3 raiseTarget, float extTime)
    {
        isRaise = true;
        isFalling = false;
        isActing = false;

        setAIWaitTime(float.PositiveInfinity, 5);
        RaiseNode.changeCenter(raiseTarget, Time.time + 0.55f + extTime);
        RaiseForce = RaiseNode.calPullForce(inFramePosition);
        RaiseForcePrev = RaiseForce;

        monAnimation.actPull();
    }
    /// <summary>
    /// Restarts the raise timer from now, 0.6 seconds for styles 1 and 3 and 0.5 seconds for style
    /// 2, plus extTime.
    /// </summary>
    public void calRaiseExtTime(float extTime)
    {
        if (RaiseStyle == 1)
        {
            RaiseNode.EndTime = Time.time + 0.6f + extTime;
        }
        else if (RaiseStyle == 2)
        {
            RaiseNode.EndTime = Time.time + 0.5f + extTime;
        }
        else if (RaiseStyle == 3)
        {
            RaiseNode.EndTime = Time.time + 0.6f + extTime;
        }
    }
    /// <summary>
    /// Type 1 lifts 2.4 units and nudges a quarter unit along the hit, type 2 holds almost in place
    /// 0.05 up, and type 3 moves to 1.85 above the main character and 1.8 units horizontally toward
    /// the monster. Hovering fliers subtract their height in types 1 and 2, and each type clears
    /// auras and interrupts the attack.
    /// </summary>
    public void initRaise(int Type, Vector3 newHurtDirection, float extTime)
    {
        RaiseStyle = Type;
        if (Type == 1)
        {

            loadSkillSys(monEffect.RaiseEffectSys, Vector3.zero);
            recRaise(inFramePosition + Vector3.up * 2.4f + Vector3.down * (monStats.FlyAble && isFlyOnGround ? FlyDistance : 0) + newHurtDirection * 0.25f, extTime);
            monEffect.efxAura.clearSkill_ByDamage();
            atkInterupt();
        }
        else if (Type == 2)
        {
            recRaise(inFramePosition + Vector3.up * 0.05f + Vector3.down * (monStats.FlyAble && isFlyOnGround ? FlyDistance : 0), extTime);
            monEffect.efxAura.clearSkill_ByDamage();
            atkInterupt();
        }
        else if (Type == 3)
        {
            recRaise(ChaDirector.main.thisTransform.position + Vector3.up * 1.85f + VectorX.DirectionYtoZero(ChaDirector.main.thisTransform.position, inFramePosition).normalized * 1.8f, extTime + 0.1f);
            monEffect.efxAura.clearSkill_ByDamage();
            atkInterupt();
        }
    }

    /// <summary>
    /// Returns the attacker's transform from the shared unit tables, or null for props and unknown
    /// types.
    /// </summary>
    protected Transform getAttacker(UnitDirector.types AttackerType, int attkerID)
    {
        switch (AttackerType)
        {
            case UnitDirector.types.Monster:
                return Unit.monsters[attkerID].transform;
            case UnitDirector.types.Character:
                return Unit.characters[attkerID].transform;
            case UnitDirector.types.Prop:
                return null;
            default:
                return null;
        }
    }

    /// <summary>
    /// While the raise lasts, moves toward the raise point with the force changing by at most 4 per
    /// step.
    /// </summary>
    protected void ApplyRaise()
    {
        if (RaiseNode.EndTime > Time.time)
        {
            RaiseForce = RaiseNode.calPullForce(inFramePosition);
            RaiseForce = Vector3.MoveTowards(RaiseForcePrev, RaiseForce, 4f);
            moveForce += RaiseForce;
            RaiseForcePrev = RaiseForce;
        }
        else
        {
            RaiseEnd();
        }
    }
    /// <summary>
    /// Ends a finished raise by carrying the current vertical velocity into a fall and returning
    /// control to the AI.
    /// </summary>
    protected void RaiseEnd()
    {
        isRaise = false;
        RaiseStyle = 0;
        additiveFallingVelocity = unitControl.velocity.y;
        jumpResetUpPhase();

        moveForce.x = 0;
        isMoving = false;
        setAIEndWait();
    }
    /// <summary>
    /// Cancels a raise at once, expiring its timer and stopping horizontal motion without starting
    /// a fall.
    /// </summary>
    protected void RaiseInterupt()
    {
        RaiseStyle = 0;
        isRaise = false;
        RaiseNode.EndTime = Time.time;

        moveForce.x = 0;
        isMoving = false;
        setAIEndWait();
    }
    //只有一個animatin 所以不用檢查動畫
    protected void getMonAnimation(MonAnimation newMonAnimation)
    {
        // Awake does not look the animation component up, so this is where it gets assigned.
        monAnimation = newMonAnimation;
    }

    #endregion

    #region Obstruct

    /// <summary>
    /// Blocking is taken into account only while standing or hovering.
    /// </summary>
    public void recMessageObstruct(UnitObstruct otherCollider)
    {
        if (unitControl.isGrounded || isFlyOnGround)
        {
            applyObstruct(otherCollider);
        }
    }

    /// <summary>
    /// Marks the side the blocking object's parent is on as blocked for 0.24 seconds; each new
    /// contact takes a new id so only the latest coroutine clears the flag.
    /// </summary>
    protected void applyObstruct(UnitObstruct obsCollider)
    {
        float colliderDirecrion = getmoveScrollDirectionFromDirection(thisTransform, obsCollider.transform.parent);

        if (colliderDirecrion == 1)
        {
            obstructRight = true;
            obstructRightCallbackId = getObstructRightCallbackId();
            StartCoroutine(obstructRightClear(obstructRightCallbackId));
        }
        else
        {
            obstructLeft = true;
            obstructLeftCallbackId = getObstructLeftCallbackId();
            StartCoroutine(obstructLeftClear(obstructLeftCallbackId));
        }
    }

    protected IEnumerator obstructRightClear(int callbackId)
    {
        yield return new WaitForSeconds(0.24f);

        if (callbackId == obstructRightCallbackId)
        {
            obstructRight = false;
        }
    }
    protected IEnumerator obstructLeftClear(int callbackId)
    {
        yield return new WaitForSeconds(0.24f);

        if (callbackId == obstructLeftCallbackId)
        {
            obstructLeft = false;
        }
    }

    /// <summary>
    /// Counts up by 1 and returns 0 once the next value would pass 100000.
    /// </summary>
    protected int getObstructRightCallbackId()
    {
        if (obstructRightCallbackId + 1 > 100000)
        {
            return 0;
        }
        else
        {
            return obstructRightCallbackId += 1;
        }
    }
    protected int getObstructLeftCallbackId()
    {
        if (obstructLeftCallbackId + 1 > 100000)
        {
            return 0;
        }
        else
        {
            return obstructLeftCallbackId += 1;
        }
    }

    #endregion

    #region fly

    /// <summary>
    /// Vertical speed for the current state. Walkers always get the base gravity. Fliers set a
    /// target and get the smoothed current value. The hover rule compares FlyHigh with FlyDistance:
    /// more than 0.15 too low climbs at gap × 3.5 + 0.6, so FlyHigh 2 at 1.5 gives 2.35; more than
    /// 0.05 too high descends at gap × 2 − 0.6; within that band the target is 0.
    /// </summary>
    public virtual float GravityForce()
    {
        if (monStats.FlyAble)
        {
            if (isDead)
            {
                blendGForce.y = UnitDirector.gravityForce;
            }
            else if (isFlyThrough)
            {
                blendGForce.y = 0;
            }
            else if (isActing)
            {
                // An attacking hoverer climbs back only for a gap above 0.3 and not during a jump
                // attack, so normal attacks keep their height.
                if (isFlyOnGround)
                {
                    if (monStats.FlyHigh - FlyDistance > 0.3f &&
                       monStats.MonAtk.ContainsKey(actCurrent_Key) && !monStats.MonAtk[actCurrent_Key].Option_JumpAtk)
                    {
                        blendGForce.y = (monStats.FlyHigh - FlyDistance) * 3.5f + 0.6f;
                    }
                    else
                    {
                        blendGForce.y = 0;
                    }
                }
                else
                {
                    blendGForce.y = 0;
                }
            }
            else if (isBouncing)
            {
                blendGForce.y = UnitDirector.gravityForce * 0.7f;
            }
            else if (isFalling)
            {
                blendGForce.y = UnitDirector.gravityForce * 0.7f;
            }
            else if (isJumping && !isJumpingUp)
            {
                blendGForce.y = UnitDirector.gravityForce * 0.3f;
            }
            else if (delayfly > -1)
            {
                delayfly -= Time.deltaTime;
                if (delayfly < 0)
                {
                    blendGForce.y = MathX.Lerp(0, (monStats.FlyHigh - FlyDistance) * 3.5f + 0.5f, Mathf.Abs(delayfly));
                }
            }
            else if (isFlyOnGround)
            {
                if (monStats.FlyHigh - FlyDistance > 0.15f)
                {
                    blendGForce.y = (monStats.FlyHigh - FlyDistance) * 3.5f + 0.6f;
                }
                else if (monStats.FlyHigh - FlyDistance < -0.05f)
                {
                    blendGForce.y = (monStats.FlyHigh - FlyDistance) * 2f - 0.6f;
                }
                else
                {
                    blendGForce.y = 0;
                }
            }
            else
            {
                blendGForce.y = 0;
            }

            return blendGForce.x;
        }
        else
        {
            return UnitDirector.gravityForce;
        }
    }

    #endregion

    #region update stat from query
    /// <summary>
    /// Applies a numbered stat update. Cases 1 and 2 split param1 / 1000 into a slot number, where
    /// a value over 99 deletes and subtracts 100: 3000 sets slot 3 to param2, 102000 zeroes slot 2,
    /// and below 1000 no slot changes, though stamina or its maximum is still set from param3. Case
    /// 4 sets an attack's delay and cooldown, 5 a combo chance, 10 adds or replaces an abnormal
    /// state, 11 removes one, 12 clears all, and 20 forces an attack; the other listed cases do
    /// nothing.
    /// </summary>
    public void recUpdateStat(int Case, int param1, int param2, int param3)
    {
        int param;
        bool toDelete = false;

        switch (Case)
        {
            case 1:
                {
                    param = Mathf.FloorToInt(param1 * 0.001f);
                    if (param > 99)
                    {
                        param -= 100;
                        toDelete = true;
                    }

                    if (param == 0)
                    {

                    }
                    else if (monStats.HaveHpExtend)
                    {
                        if (toDelete)
                        {
                            monStats.HpExtend[param - 1] = 0;
                        }
                        else
                        {
                            monStats.HpExtend[param - 1] = param2;
                        }

                    }
                    monStats.Stamina = param3;
                    break;
                }
            case 2:
                {
                    param = Mathf.FloorToInt(param1 * 0.001f);
                    if (param > 99)
                    {
                        param -= 100;
                        toDelete = true;
                    }

                    if (param == 0)
                    {

                    }
                    else if (monStats.HaveHpExtend)
                    {
                        if (toDelete)
                        {
                            monStats.HpExtendMax[param - 1] = 0;
                        }
                        else
                            monStats.HpExtendMax[param - 1] = param2;
                    }
                    monStats.StaminaMax = param3;
                    break;
                }
            case 3:
                {
                    break;
                }
            case 4:
                {
                    monStats.MonAtk[Action.convertMonsterIdToKey(MonId, param1)].Delay = param2;
                    monStats.MonAtk[Action.convertMonsterIdToKey(MonId, param1)].CoolDown = param3;
                    break;
                }
            case 5:
                {
                    monStats.MonAtk[Action.convertMonsterIdToKey(MonId, param1)].combo[param2].chance = param3;
                    break;
                }
            case 6:
                {
                    break;
                }
            case 7:
                {
                    break;
                }
            case 8:
                {
                    break;
                }
            case 9:
                {
                    break;
                }
            case 10:
                {
                    // Ignored once the monster is marked dead; the state is keyed by its number,
                    // so a repeat replaces the earlier one.
                    if (!DeadFlag)
                    {
                        DebugX.LogWarning("recive " + (AbnormalState.states)param1 + " ");
                        AbnormalState _abnormal = new AbnormalState((AbnormalState.states)param1, param2, param3, false, false);

                        if (monStats.abnormalStates.ContainsKey(param1))
                        {
                            monStats.abnormalStates[param1] = _abnormal;
                        }
                        else
                        {
                            monStats.abnormalStates.Add(param1, _abnormal);
                        }

                        // On-screen style states get no aura on the monster.
                        if (_abnormal.effectStyle != AbnormalState.effectStyles.Onscreen)
                        {
                            monEffect.efxAura.addAbnormal((AbnormalState.states)param1, param2, param3);
                        }

                        if (param1 == (int)AbnormalState.states.bleedStop && !monAI.chkAbnormalAtk((AbnormalState.states)param1))
                        {
                            monAI.atkRandom();
                        }

                        if (monAI.chkAbnormalMove((AbnormalState.states)param1))
                        {
                            monAI.reqStopMove("Abnormal StopMove");
                        }

                        if (monAI.chkAbnormalRun((AbnormalState.states)param1))
                        {
                            isMovingMax = false;
                        }
                    }
                    break;
                }
            case 11:
                {
                    if (monStats.abnormalStates.ContainsKey(param1))
                    {
                        monStats.abnormalStates.Remove(param1);
                    }

                    monEffect.efxAura.clearAbnormal((AbnormalState.states)param1);
                    break;
                }
            case 12:
                {
                    monStats.abnormalStates.Clear();
                    monStats.abnormalStates = new Dictionary<int, AbnormalState>();

                    monEffect.efxAura.clearAbnormalAll();
                    break;
                }
            case 20:
                {
                    DebugX.Log("fource atk");
                    if (!monAI.chkAbnormalAtk((AbnormalState.states)param1))
                    {
                        monAI.OverWrite_ForeceAtk(Action.convertMonsterIdToKey(MonId, param1));
                    }
                    break;
                }
            case 21:
                {
                    break;
                }
            case 22:
                {
                    break;
                }
            case 23:
                {
                    break;
                }
            case 24:
                {
                    break;
                }
            case 25:
                {
                    break;
                }
            default:
                {
                    Debug.LogWarning("Unknow case " + Case);
                    break;
                }
        }
    }

    /// <summary>
    /// Runs the AI conditions registered for the given check time.
    /// </summary>
    public void recCheckConditionAI(AICondition.CheckWhens nCheckCondition, bool SendData)
    {
        monStats.monCondition.CheckAllCondition(monStats, nCheckCondition, SendData);
    }

    public void recCheckConditionAI(bool SendData)
    {
        monStats.monCondition.CheckAllCondition(monStats, SendData);
    }
    #endregion
#endregion

    /// <summary>
    /// Reciver deny.
    /// </summary>
    /// <param name="reason">Reason.</param>
    public void recDeny(int reason)
    {
    }

    /// <summary>
    /// Returns 1 when the target is on the positive move side, with exactly sideways counting as 1,
    /// else -1.
    /// </summary>
    public float getmoveScrollDirectionFromDirection(Transform local, Transform target)
    {
        return Vector3.Dot(Vector3.Normalize(target.position - local.position), moveWorldDirection) >= 0 ? 1.0f : -1.0f;
    }

    public float getmoveScrollDirectionFromDirection(Vector3 local, Vector3 target)
    {
        return Vector3.Dot(Vector3.Normalize(target - local), moveWorldDirection) >= 0 ? 1.0f : -1.0f;
    }

    public float getmoveScrollDirectionFromDirection(Vector3 direction)
    {
        return Vector3.Dot(direction, moveWorldDirection) >= 0 ? 1.0f : -1.0f;
    }

    /// <summary>
    /// Custom mode and Normal with a turn clip use the custom speed, Align returns 10000 for an
    /// immediate turn, and other modes use the static 18.
    /// </summary>
    public float getTurnSpeed(UnitDirector.rotationSyncSpeedMode speedMode)
    {
        if (speedMode == UnitDirector.rotationSyncSpeedMode.Custom)
        {
            return moveTurnSpeedCustom;
        }
        else if (speedMode == UnitDirector.rotationSyncSpeedMode.Normal)
        {
            if (haveTurnAnim)
            {
                return moveTurnSpeedCustom;
            }
            else
            {
                return moveTurnSpeed;
            }
        }
        else if (speedMode == UnitDirector.rotationSyncSpeedMode.Align)
        {
            return 10000.0f;
        }
        else
        {
            return moveTurnSpeed;
        }
    }

    /// <summary>
    /// World direction of the last requested move or turn.
    /// </summary>
    public Vector3 getCurrentDirection()
    {
        return moveScrollDirectionLast * moveWorldDirection;
    }

    /// <summary>
    /// True only once Time.time is past the wait end.
    /// </summary>
    public bool checkWaitTime()
    {
        if (Time.time > WaitEndTime)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Always marks the monster as waiting, but moves the end time only for an equal or higher
    /// priority; a priority 5 request during a priority 10 wait sets the flags and keeps the old
    /// end time.
    /// </summary>
    public void setAIWaitTime(float time, int piority)
    {
        isWaiting = true;
        AIWait = true;
        if (piority >= waitPiority)
        {
            WaitEndTime = Time.time + time;
        }
    }

    /// <summary>
    /// Ends any wait now and resets the priority so any request may set the next one.
    /// </summary>
    public void setAIEndWait()
    {
        isWaiting = false;
        AIWait = false;
        WaitEndTime = Time.time;
        waitPiority = 0;
    }

    /// <summary>
    /// Keys 200 and up give id key − 200 with suffix "_R" and effects pointing against the action
    /// direction; 100 to 199 give id key − 100 with "_L" along it. Lower keys are used unchanged
    /// with no suffix, and their effect direction is zero when snapping to waypoints, or the
    /// current forward otherwise.
    /// </summary>
    protected void calExt(int atkKey, out string extString, float actScroll, out Vector3 extDir)
    {
        if (atkKey >= 200)
        {
            actCurrent_Id = atkKey - 200;
            extString = "_R";
            extDir = moveWorldDirection * (-actScroll);
        }
        else if (atkKey >= 100)
        {
            actCurrent_Id = atkKey - 100;
            extString = "_L";
            extDir = moveWorldDirection * actScroll;
        }
        else
        {
            actCurrent_Id = atkKey;
            extString = string.Empty;

            if (isSnapWaypoint)
            {
                extDir = Vector3.zero;
            }
            else
            {
                extDir = thisTransform.forward;
            }
        }
    }

    /// <summary>
    /// Copies this object's layer to the core and to every renderer object the custom component
    /// lists, skipping destroyed ones.
    /// </summary>
    public void setOverAllMonsterLayer()
    {
        if (AttachCoreNode != null)
        {
            AttachCoreNode.layer = gameObject.layer;
        }

        if (monCustom.monRenderer != null)
        {
            monCustom.monRenderer.gameObject.layer = gameObject.layer;
        }

        monCustom.monOverAllRenderer_noPr.ForEach(r =>
        {
            if (r != null && r.gameObject != null)
            {
                r.gameObject.layer = gameObject.layer;
            }
        });
    }
    /// <summary>
    /// The clip queries below sample the current clip's curves at the time since it started, and
    /// treat switch curves above 0.5 as on.
    /// </summary>
    public bool getClipPosActionTrigger()
    {
        return monAnimation.CurrentAnimCurve.getSwitchPosAction(Time.time - monAnimation.StartAnimTime) > 0.5f;
    }

    /// <summary>
    /// Writes the sampled rotation into nodeMotion as a side effect and returns its x angle wrapped
    /// to 0 to 360.
    /// </summary>
    public float getClipMoveDirection()
    {
        nodeMotion.localRotation = monAnimation.CurrentAnimCurve.getMotionQuaternion(Time.time - monAnimation.StartAnimTime);
        return Mathf.Repeat(nodeMotion.localRotation.eulerAngles.x, 360f);
    }

    public bool getClipTurningTrigger()
    {
        return Mathf.Abs(monAnimation.CurrentAnimCurve.getSwitchTurning(Time.time - monAnimation.StartAnimTime)) > 0.5f;
    }

    /// <summary>
    /// Curve values with magnitude under 0.005 count as 0 so a clip at rest does not creep.
    /// </summary>
    public float getClipMoveSpeed()
    {
        return Mathf.Abs(monAnimation.CurrentAnimCurve.getMoveSpeed(Time.time - monAnimation.StartAnimTime)) < 0.005f ? 0 : monAnimation.CurrentAnimCurve.getMoveSpeed(Time.time - monAnimation.StartAnimTime);
    }

    public bool getClipRWeaponTrailTrigger()
    {
        return monAnimation.CurrentAnimCurve.getSwitchRTrail(Time.time - monAnimation.StartAnimTime) > 0.5f;
    }

    public bool getClipLWeaponTrailTrigger()
    {
        return monAnimation.CurrentAnimCurve.getSwitchLTrail(Time.time - monAnimation.StartAnimTime) > 0.5f;
    }

    /// <summary>
    /// Returns the raw right-trail curve value for event use, not a switch.
    /// </summary>
    public float getClipMonseterEventYTrigger()
    {
        return monAnimation.CurrentAnimCurve.getSwitchRTrail(Time.time - monAnimation.StartAnimTime);
    }

    public float getClipMonseterEventZTrigger()
    {
        return monAnimation.CurrentAnimCurve.getSwitchLTrail(Time.time - monAnimation.StartAnimTime);
    }

    /// <summary>
    /// The weapon shows while the hide curve's magnitude is under 0.5.
    /// </summary>
    public bool getClipRWeaponRenderTrigger()
    {
        return Mathf.Abs(monAnimation.CurrentAnimCurve.getHideRWeapon(Time.time - monAnimation.StartAnimTime)) < 0.5f;
    }

    public bool getClipLWeaponRenderTrigger()
    {
        return Mathf.Abs(monAnimation.CurrentAnimCurve.getHideLWeapon(Time.time - monAnimation.StartAnimTime)) < 0.5f;
    }

    public bool getClipRDamageTrigger()
    {
        return monAnimation.CurrentAnimCurve.getSwitchRDamage(Time.time - monAnimation.StartAnimTime) > 0.5f;
    }

    public bool getClipLDamageTrigger()
    {
        return monAnimation.CurrentAnimCurve.getSwitchLDamage(Time.time - monAnimation.StartAnimTime) > 0.5f;
    }

    /// <summary>
    /// Part indices of 1000 and up are reduced modulo 1000; 1 and up pick extend node index − 1, so
    /// 1002 uses the second node, and 0 uses the general display point.
    /// </summary>
    public Vector3 getDamagePosition(int index)
    {
        if (index >= 1000)
        {
            index = index % 1000;
        }

        if (index > 0)
        {
            Vector3 v = (monDamageControl.ExtendNode[index - 1].getDamageRandomPos());
            return v;
        }
        else
        {
            Vector3 v = DisplayDamagePoint.getDamagePoint(this);
            return v;
        }
    }

    /// <summary>
    /// Outside attacks each weapon shows unless it is hidden by default; during attacks hand
    /// weapons follow the clip's hide curves, and other grab types keep their last state.
    /// </summary>
    public void UpdateWeaponHide()
    {
        for (int r = 0; r < monsterWeapon.Length; r++)
        {
            if (!isActing)
            {
                monsterWeapon[r].MeshRender.enabled = !monsterWeapon[r].defultHide;
            }
            else
            {
                switch (monsterWeapon[r].GrapType)
                {
                    case Weapon.grabTypes.LeftHand:
                        monsterWeapon[r].MeshRender.enabled = getClipLWeaponRenderTrigger();
                        break;
                    case Weapon.grabTypes.RightHand:
                        monsterWeapon[r].MeshRender.enabled = getClipRWeaponRenderTrigger();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Strips every extend part mapped to the HP index, passing the direction with y clamped to
    /// zero.
    /// </summary>
    public void ArmorBreak(int hpIndex, Vector3 Dir)
    {
        if (monDamageControl.ExtendNode != null && monDamageControl.ExtendNode.Length > 0)
        {
            if (monDamageControl.IndexHp2MonExtend.ContainsKey(hpIndex))
            {
                for (int i = 0; i < monDamageControl.IndexHp2MonExtend[hpIndex].Count; i++)
                {
                    monDamageControl.IndexHp2MonExtend[hpIndex][i].Stript(VectorX.ClampYtoZero(Dir));
                }
            }
        }
    }

    /// <summary>
    /// Looks the key up in this monster's attack table first, then in the full table; null if
    /// neither has it.
    /// </summary>
    public DataBaseMonster.ActionData getActionData(string key)
    {
        if (monStats.MonAtk.ContainsKey(key))
        {
            return monStats.MonAtk[key];
        }
        else
        {
            Dictionary<string, DataBaseMonster.ActionData> allAtk = DataBaseMonster.AccessData(MonId).monAllAtk;

            if (allAtk.ContainsKey(key))
            {
                return allAtk[key];
            }
        }

        return null;
    }

    /// <summary>
    /// Sets event movement direction and speed; the facing becomes the move direction or csRotate,
    /// and the run clip plays unless hurting, bouncing or being pulled.
    /// </summary>
    public void EventMove(Vector3 dir, float speed, string anim, bool moveRotate)
    {
        rolMoveQuaternion = !moveRotate ? csRotate : Quaternion.LookRotation(dir, Vector3.up);
        MoveEventDirection = dir;
        MoveEventSpeed = speed;

        if (!isHurting && !isBouncing && !isPulling)
        {
            monAnimation.moveRun(anim);
        }
    }

    /// <summary>
    /// Sets the event facing and turn rate; FixedUpdate applies the rate only while isEvent is
    /// true.
    /// </summary>
    public void EventTurn(Vector3 dir, float nEventTurnSpeed, bool sync)
    {
        rolMoveQuaternion = Quaternion.LookRotation(dir, Vector3.up);
        EventTurnSpeed = nEventTurnSpeed;
    }
    public void EventTurn(Vector3 dir, bool sync)
    {
        EventTurn(dir, 1, sync);
    }




    /// <summary>
    /// Event move with the slow run clip and rotation toward the direction.
    /// </summary>
    public void EventMove(Vector3 dir, float speed)
    {
        EventMove(dir, speed, "MoveRunMin", true);
    }

    /// <summary>
    /// Replaces this step's force with event motion plus gravity; there is no horizontal part
    /// unless isMoving.
    /// </summary>
    public void applyEventMove()
    {
        moveForce = MoveEventDirection * (!isMoving ? 0 : MoveEventSpeed) + new Vector3(0, GravityForce(), 0);
    }

    /// <summary>
    /// Plays the effects and sound of an event action as recAttack would, without a pre-attack
    /// skip: once-effects fire now, trigger effects after the clip's trigger time or full length,
    /// and sound plays with no delay. It uses actCurrent_Id, which reads the event slot while
    /// isEvent is true.
    /// </summary>
    public void EventLoadEfx(int EventKey, int serialNumber, int timeStamp, string targetData, bool playEfxOnce, bool playEfxTrig, bool[] LoadEfx, Vector3 EfxDir)
    {
        string EventID = Action.convertMonsterIdToKey(MonId, EventKey);
        DataBaseMonster.ActionData _data = monStats.MonAtk[EventID];
        string AnimationSuffix = _data.animation;

        actStart = Time.time;
        actLenght = monAnimation.myAnimation[AnimationSuffix].length;
        actEnd = actStart + actLenght;

        string[] targetDataArray = targetData.Split('#');

        if (_data.haveEfx_once)
        {
            if (playEfxOnce)
            {
                actLoadEfx_Apply(actCurrent_Id, _data, _data.Efx_Once, 0, ref serialNumber, timeStamp, targetDataArray[0], LoadEfx, EfxDir);
            }
        }

        if (_data.haveEfx_trig)
        {
            if (playEfxTrig)
            {
                float triggerTime;

                if (monAnimation.actEfxTriggerTime.ContainsKey(AnimationSuffix))
                {
                    triggerTime = monAnimation.actEfxTriggerTime[AnimationSuffix];
                }
                else
                {
                    triggerTime = monAnimation.myAnimation[AnimationSuffix].length;
                    Debug.Log("Not found bullet trigger time for animation clip " + AnimationSuffix);
                }

                StartCoroutine(recAction_LaunchTrigger(triggerTime, actCurrent_Id, _data, _data.Efx_Trigger, 0,
                    serialNumber, timeStamp + triggerTime, targetDataArray[1], LoadEfx, EfxDir));
            }
        }

        if (_data.haveSfx)
        {
            actLoadSfx_Apply(_data.sfx, 0);
        }

        actCurrent_TotalHit = 0;
        actCurrent_ReactionFlag = false;

        if (monStats.MonAtk.ContainsKey(EventID))
        {
            monStats.MonAtk[EventID].LastTimeUse = Time.time;
            monStats.AtkDelay = monStats.MonAtk[EventID].Delay;
        }
        else
        {
            Debug.LogWarning("no key event \" " + EventID + " \" ");
        }
    }

    /// <summary>
    /// Stores whether facing updates are wanted.
    /// </summary>
    public void UpdateRolQua(bool updateRol)
    {
        rolQuaUpdate = updateRol;
    }

    protected Vector3 v3ReSizeStart;
    protected Vector3 v3ReSizeEnd;

    /// <summary>
    /// Sets the visual model's scale at once.
    /// </summary>
    public void Resize(Vector3 nSize)
    {
        monAnimation.transform.localScale = nSize;
    }

    /// <summary>
    /// Animates the model scale to the xyz part over w seconds.
    /// </summary>
    public void Resize(Vector4 nSize)
    {
        v3ReSizeStart = monAnimation.transform.localScale;
        v3ReSizeEnd = nSize;

        StartCoroutine(animResize(nSize.w));
    }

    /// <summary>
    /// Lerps by the elapsed share of the duration: with 2 seconds, after 0.5 seconds the factor is
    /// 0.25. The final scale is set at the end, and a duration of 0 or less sets it at once.
    /// </summary>
    protected IEnumerator animResize(float time)
    {
        float _clock = 0;
        float _part = 1.0f / time;
        float _total = time;

        while (time > 0)
        {
            yield return new WaitForEndOfFrame();

            time -= Time.deltaTime;
            _clock = (_total - time) * _part;

            monAnimation.transform.localScale = Vector3.Lerp(v3ReSizeStart, v3ReSizeEnd, _clock);
        }

        monAnimation.transform.localScale = v3ReSizeEnd;
        yield break;
    }

    /// <summary>
    /// Starts the death effect for the clip the monster dies with, the death clip or the forward
    /// fall clip.
    /// </summary>
    public void callDeadEfx(float L)
    {
        StartCoroutine(monEffect.DeadEfx(haveDeadAnim ? "ActDead" : "ActFallForward"));
    }

    /// <summary>
    /// Offsets the visual model 2000 units below the unit.
    /// </summary>
    public void moveLocalBRoot()
    {
        moveLocalBRoot(Vector3.down * 2000);
    }

    /// <summary>
    /// Moves the visual model and records the same offset for the effect component.
    /// </summary>
    public void moveLocalBRoot(Vector3 Target)
    {
        monAnimation.transform.localPosition = Target;
        monEffect.extPos = Target;
    }

    public void _moveLocalBRoot(Vector3 Target)
    {
        moveLocalBRoot(Target);
    }

    public void callCtrlEfx(string s)
    {
        monAnimation.SendMessage("callCtrlEfx", s);
    }

    public void AiThink(bool think)
    {
        monAI.EnableThink = think;
    }

    public void FadeIn()
    {
    }

    public void FadeInT(float waitTime)
    {
    }

    public void FadeInV3(Vector3 V3)
    {
    }

    public void FadeInV3_CoreOnly(Vector3 V3)
    {
    }

    public void FadeInV3_WithOutCore(Vector3 V3)
    {
    }

    public void CsnFadeIn(float fadeTime)
    {
    }

    /// <summary>
    /// When a timeline takes the actor, physics and the late update stop and the renderer keeps
    /// updating off screen; releasing reverses both, and a missing renderer is ignored.
    /// </summary>
    protected void TimelineActorChange(bool ActorActive)
    {
        if (ActorActive)
        {
            isReady = false;

            try
            {
                monCustom.monRenderer.updateWhenOffscreen = true;
            }
            catch
            {

            }
        }
        else
        {
            isReady = true;

            try
            {
                monCustom.monRenderer.updateWhenOffscreen = false;
            }
            catch
            {

            }
        }
    }

    /// <summary>
    /// Clears action and fall flags, turns the AI off and plays the opening act; returns the clip
    /// length so the caller can wait for it.
    /// </summary>
    public float playOpenAct()
    {
        monAI.EnableAI = false;
        isActing = false;
        isBouncing = false;
        isJumping = false;
        isFalling = false;
        setAIEndWait();

        StartCoroutine(playUnscaleOpenAct());

        return monAnimation.myAnimation["OpenAct"].length;
    }

    /// <summary>
    /// Drives the clip time from real time since start and samples it each frame, so the clip plays
    /// at normal speed whatever the time scale; the loop exits the frame after the time passes the
    /// clip length.
    /// </summary>
    public IEnumerator playUnscaleOpenAct()
    {
        monAnimation.myAnimation.Play("OpenAct", PlayMode.StopAll);
        var openAct = monAnimation.myAnimation["OpenAct"];
        bool PlayNow = true;
        var t = Time.realtimeSinceStartup;
        openAct.time = 0;

        while (PlayNow)
        {
            if (openAct.time > openAct.length)
            {
                PlayNow = false;
            }

            openAct.time = Time.realtimeSinceStartup - t;
            monAnimation.myAnimation.Sample();

            yield return new WaitForEndOfFrame();
        }

        endOpenAct();
    }

    /// <summary>
    /// Restores AI and flags after the opening act and returns to idle.
    /// </summary>
    public void endOpenAct()
    {
        monAI.EnableAI = true;
        isActing = false;
        isBouncing = false;
        isJumping = false;
        isFalling = false;
        setAIEndWait();

        monAnimation.actIdle();
    }

    /// <summary>
    /// Unregisters the monster from the shared unit list when flagged, using the same instance id
    /// the registry is keyed by.
    /// </summary>
    void OnDestroy()
    {
        if(removeFromMonsterList)
        {
            Unit.clearUnit_Monster(gameObject.GetInstanceID());
        }
    }
}
