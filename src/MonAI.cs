/*
 * Per-monster AI that, on each physics step, turns what it sees and a set of timers into decisions
 * to move, jump and attack, then sends those decisions to the MonDirector on the same GameObject.
 * FixedUpdate runs in a fixed order: it first resets stuck animations, then handles waits, then
 * runs three throttled stages. Detection calls DetectCharacter, thinking calls ThinkAtk, ThinkMove
 * and ThinkJump, and doing calls reqDoAtk, reqDoMove and reqDoJump. The think methods only write
 * shared fields (MoveTarget, moveScrollDirection, AtkKey and the Decide flags), and the req
 * methods read those fields and call recMove, recJump or recAttack. The current States value picks
 * which detect and think routine runs, and StateChange resets timing and the chosen attack on each
 * change. Triggers, overwrite calls and the dummy methods steer the same fields from outside.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Needs MonStats and MonDirector on the same GameObject: Awake fetches both, and nearly every
/// method uses them without a null check.
/// </summary>
[AddComponentMenu("BlastBreaker/Unit/Monster/AI")]
public class MonAI : MonoBehaviour 
{
	//Editor 方便調試的開關
	public bool debugGizmo;
	/// <summary>
	/// When true and no direction override is pending, patrol picks a point within two units of
	/// PatrolPoint along the move axis. In that case PatrolPoint must be assigned, because both the
	/// patrol move and the patrol jump read its position.
	/// </summary>
	public bool PatrolAtSpawpoint = true;
	public Transform PatrolPoint;

	//偵測
	public bool DetecteEnemy;
	public bool DetecteEnemyPrev;

	//交給monDirector Read
	public bool MoveDecide_ = false;
	/// <summary>
	/// Think code sets these decision flags and the req methods consume them. reqDoJump clears
	/// JumpDecide on every call, reqStopMove clears MoveDecide, and AtkDecide is cleared once an
	/// attack is sent.
	/// </summary>
	public bool JumpDecide_ = false;
	public bool PassFloorDecide = false;
	public bool AtkDecide = false;
	/// <summary>
	/// Set by thinkAtkInterval so that reqDoAtk, outside the Fight state, still fires the chosen
	/// cooldown attack. It is cleared when that attack is sent.
	/// </summary>
	protected bool isAtkInterval = false;
	public bool SpecEventDecide = false;
	public bool SpecEventScriptBegin = false;
	public bool SpecEventScriptDoing = false;

	/// <summary>
	/// Static, so it is shared by every monster; while it is false, EnableThink reads false on all
	/// instances regardless of EnableThink_.
	/// </summary>
	public static bool GlobalAIThink=true;
	public bool EnableAI =true;
	public bool EnableThink_ = true;


	//References

	public MonDirector monDirector;

	//States
	public enum States
	{
		Patrol,
		Chase,
		Fight,
		Ambush,
		DoTrigger,
		SpecEvent,
		Runaway
	}
	/// <summary>
	/// StatePrev is written only by StateChange, so State equal to StatePrev means the last
	/// StateChange call did not change the state.
	/// </summary>
	public States State_;
	public States StatePrev;
	public ChaDirector Target_;
	/// <summary>
	/// While set, DetectTarget counts the target as inside detection range. The ChaseOutRang getter
	/// clears it lazily on the first read after endChaseOutRang_time.
	/// </summary>
	protected bool ChaseOutRang_ = false;
	public float endChaseOutRang_time=0;

	//固定目標 可能是個ＮＰＣ
	public Transform TargetEvent;

	//MoveTarget
	public float JumpArea = 3.0f;
	/// <summary>
	/// The Y value is kept at 0 by setMoveTarget. reqDoMove compares MoveTarget with MoveTargetPrev
	/// so that recMove is sent only when the target has changed.
	/// </summary>
	public Vector3 MoveTarget = Vector3.zero;
	public Vector3 MoveTargetPrev = Vector3.zero;
	
	/// <summary>
	/// Passed to recMove as the run flag, unless a run-blocking abnormal state is active, in which
	/// case false is sent.
	/// </summary>
	public bool isMoveMax = true;
	/// <summary>
	/// Default distance to the near side of the target, used by getOffsetPosFromChar() when moving
	/// into attack position.
	/// </summary>
	protected float DistanceFromPlayer = 0.4f;
	/// <summary>
	/// Either +1 or -1 along monDirector.moveWorldDirection. reqDoMove maps values of 0 or less to
	/// 0 and positive values to 1 for recMove.
	/// </summary>
	public int moveScrollDirection;
	protected float MoveRange = 0;

	//Area Offset Offset
	public bool isOutSideArea = false;
	public AIOffsetArea.OffsetData OffsetData;
	public Vector3 OutSideDir;
	/// <summary>
	/// 0 means no override. A value of ±1 forces the next patrol direction and skips the
	/// spawn-point patrol; thinkMoveWhenPatrol resets it to 0 after use.
	/// </summary>
	public int NextRandomMove = 0 ;
	protected Vector3 moveLastPos = Vector3.zero;
	/// <summary>
	/// Stuck detection: moveLastTimeX spaces out the no-progress checks in reqDoMove and
	/// StuckInAir, and moveAtkLastTimeX does the same for the movement check during attacks in
	/// checkAtkObst.
	/// </summary>
	protected IntervalX moveLastTimeX = new IntervalX(0.25f);
	protected IntervalX moveAtkLastTimeX = new IntervalX(0.5f);

	/// <summary>
	/// AtkKey is a key into monStats.MonAtk. extAtkKey is added to the converted action id:
	/// SetAtkKey sets it to 0, 100 or 200.
	/// </summary>
	public string AtkKey = string.Empty;
	public int extAtkKey = 0;
	/// <summary>
	/// Starts at 100; GetActSerialNumber adds 100 per call and wraps back to 100 at 100000.
	/// </summary>
	public int actCurrentSerialNumber = 100;

	/// <summary>
	/// Used by the Ambush state: State_maxrange limits which players can become the target, and
	/// actionKey is the attack that is fired.
	/// </summary>
	public DataBaseMonster.ActionData AmbushAtkData ;


	/// <summary>
	/// Throttle periods. Detection runs every 0.2 s and doing every 0.05 s. StateChange replaces
	/// ThinkInterval with 2 s in Patrol, 0.5 s in Chase and 0.2 s in Fight.
	/// </summary>
	protected IntervalX DetectIntervalX = new IntervalX();
	public float DetectInterval = 0.2f;
	public IntervalX ThinkIntervalX = new IntervalX();
	public float ThinkInterval = 2f;
	protected float ThinkPatrolInterval= 2f;
	protected float ThinkChaseInterval= 0.5f;
	protected float ThinkFightInterval= 0.2f;
	protected IntervalX DoIntervalX = new IntervalX();
	public float DoInterval = 0.05f;

	/// <summary>
	/// Paired with monStats.AtkDelay: in Fight, an attack is thought of and sent only after
	/// AtkDelay seconds have passed since lastTime.
	/// </summary>
	public IntervalX AtkIntervalX = new IntervalX();	// Delay + 隨機值
	public MonStats monStats;


	//trigger
	protected IntervalX TriggerDelayX = new IntervalX(2f);
	/// <summary>
	/// Set instead of acting when a trigger is marked as a struck trigger; recTriggerDisable clears
	/// it together with the other trigger flags.
	/// </summary>
	public bool StuckTrigger =false;
	public bool triggerJump = false;
	public bool triggerPassFloor = false;

	//SpecialEvent
	public float WaitEndTime;

	//condition
	public IntervalX ConditionIntervalX = new IntervalX(0.5f);

	/// <summary>
	/// While true, the patrol, chase and runaway think methods keep the current MoveTarget instead
	/// of choosing a new one. It is cleared on arrival (chkMoveStop) and in the stuck handling.
	/// </summary>
	public bool isOverWrite_MoveToTarget=false;
	/// <summary>
	/// While set, SetAtkKey ignores new keys, and the next attack uses OverWrite_NextAtkKey.
	/// </summary>
	public bool isOverWrite_NextAtk_ = false;  // for check atk
	public string OverWrite_NextAtkKey = string.Empty;  //for getatk
	public string DebugString = string.Empty; //debug string
	public string SetTargetNote = string.Empty;
	public float chargeEndtime;

	//think entity
	public float deadlockTime;

	protected IntervalX runAwayInterval = new IntervalX(1f);
	/// <summary>
	/// Set when a fleeing monster stops making progress, which reverses the direction chosen by
	/// thinkMoveWhenRunaway. It is cleared as soon as reqDoMove sees movement again.
	/// </summary>
	protected bool RunAwayStuckFlag;

	/// <summary>
	/// Reassigned on each RandomAtkKey call; holds the attacks that are eligible for the weighted
	/// pick.
	/// </summary>
	private List<DataBaseMonster.ActionData> tempRngAct = new List<DataBaseMonster.ActionData>();
	private DataBaseMonster.ActionData tempActData;

	/// <summary>
	/// Each array lists the abnormal states that block one kind of action. chkCurrentAbnormal
	/// reports true when any listed state is present in monStats.abnormalStates.
	/// </summary>
	private static readonly AbnormalState.states[] AbnormalDisAtk = new AbnormalState.states[]{
		AbnormalState.states.Slept, AbnormalState.states.Stunned, AbnormalState.states.Petrified};
	private static readonly AbnormalState.states[] AbnormalDisMove = new AbnormalState.states[]{
		AbnormalState.states.Slept, AbnormalState.states.Stunned, AbnormalState.states.Petrified, AbnormalState.states.Immobile};
	private static readonly AbnormalState.states[] AbnormalDisRun = new AbnormalState.states[]{
		AbnormalState.states.Bleeding, AbnormalState.states.Strained};
	private static readonly AbnormalState.states[] AbnormalDisJump = new AbnormalState.states[]{
		AbnormalState.states.Slept, AbnormalState.states.Stunned, AbnormalState.states.Petrified, AbnormalState.states.Immobile};
	private static readonly AbnormalState.states[] AbnormalDisPassDown = new AbnormalState.states[]{
		AbnormalState.states.Slept, AbnormalState.states.Stunned, AbnormalState.states.Petrified, AbnormalState.states.Immobile};

	//ex
	public bool JumpDecide
	{
		// Logs each time a jump is decided, then stores the value.
		set{
			if(value){ Debug.Log("jump");}
			JumpDecide_=value;
		}
		get{
			return JumpDecide_;
		}
	}
	public bool MoveDecide
	{
		set{
			MoveDecide_=value;
		}
		get{
			return MoveDecide_;
		}
	}
	/// <summary>
	/// Reads false whenever the global switch GlobalAIThink is off, whatever value was last set on
	/// this instance.
	/// </summary>
	public bool EnableThink{
		get{
			return EnableThink_ && GlobalAIThink;
		}
		set{
			EnableThink_ = value;
		}
	}
	/// <summary>
	/// Combines EnableAI, EnableThink, the director's ready state and its status flags into one
	/// read-only value.
	/// </summary>
	public bool currentThinkAI{
		get{
			return EnableAI && EnableThink && !monDirector.isReady && 
				!(monDirector.isDead && monDirector.isFalling && monDirector.isBouncing && 
				 monDirector.isHurting && monDirector.isWaiting && monDirector.isCharging);
		}
	}

	public States State
	{
		get{
			return State_;
		}
		set{
			State_ = value;
		}
	}

	public ChaDirector Target
	{
		get{
			return Target_;
		}
		set{
			Target_ = value;
		}
	}

	/// <summary>
	/// Expiry is applied on read. Example: SetTargetPlayer(t, note, true, 3.5f) at time 10 reads
	/// true until some read after time 13.5, which resets the flag and returns false.
	/// </summary>
	public bool ChaseOutRang
	{
		get{
			if(ChaseOutRang_ && endChaseOutRang_time < Time.time)
			{
				ChaseOutRang_ = false;
			}
			return ChaseOutRang_;
		}
		set{
			ChaseOutRang_ = value;
		}
	}

	public bool isOverWrite_NextAtk
	{
		get{
			return isOverWrite_NextAtk_;
		}
		set{
			isOverWrite_NextAtk_ = value;
		}
	}




	/// <summary>
	/// Caches the components that every other method relies on, so this must run before any AI
	/// step.
	/// </summary>
	public void Awake(){

		monStats = gameObject.GetComponent(typeof(MonStats)) as MonStats;	
		monDirector = gameObject.GetComponent(typeof(MonDirector)) as MonDirector;	
	}
		
	// Use this for initialization
	void Start () {

		// Picks a first move target immediately instead of waiting for the first think tick;
		// State_ starts as Patrol unless it was set in the inspector.
		if(EnableThink)
		if(monStats.MoveAble)
			ThinkMove();

	}

	void Update () {

	}

	/// <summary>
	/// The whole AI pipeline runs only while the director is ready and the monster is alive.
	/// DebugString is cleared at the end of every step.
	/// </summary>
	public void FixedUpdate() {
		if(monDirector.isReady)
		{
			if(!monDirector.isDead)
			{
				//檢查連玩家都沒有打時
				deadlockTime+=Time.deltaTime;
				// Watchdog. deadlockTime grows by the fixed step (Time.deltaTime inside
				// FixedUpdate) and returns to 0 only when the normal AI branch runs. After 6.5 s
				// without that, it checks for an Idle or JumpDown clip that has played for more
				// than 6 s, or an attack clip past 1.5 times its length. In any of those cases it
				// clears the motion flags and ends the AI wait.
				if(deadlockTime>6.5f)
				{
					// During events only the attack-clip check below applies; the idle and jump
					// clip resets are skipped.
					if(!monDirector.isEvent )
					{
						if(monDirector.monAnimation.myAnimation["ActIdle"]!=null )
						if(monDirector.monAnimation.myAnimation["ActIdle"].time>6f)
						{
							monDirector.isActing = false;
							monDirector.isBouncing = false;
							monDirector.isJumping = false;
							monDirector.isFalling = false;
							monDirector.setAIEndWait();
							Debug.LogWarning("aiReset Idle");
						}
						if(monDirector.monAnimation.myAnimation["JumpDown"]!=null )
						if(monDirector.monAnimation.myAnimation["JumpDown"].time>6f)
						{
							monDirector.isActing = false;
							monDirector.isBouncing = false;
							monDirector.isJumping = false;
							monDirector.isFalling = false;
							monDirector.setAIEndWait();
							Debug.LogWarning("aiReset JumpDown");
						}
					}
					// normalizedTime greater than 1.5 means the current clip has run half a length
					// past its end.
					if(monDirector.isActing)
						if(monDirector.monAnimation.myAnimation[monDirector.monAnimation.currentClip]!=null)
							if(monDirector.monAnimation.myAnimation[monDirector.monAnimation.currentClip].normalizedTime>1.5f)
						{
							monDirector.isActing = false;
							monDirector.isBouncing = false;
							monDirector.isJumping = false;
							monDirector.isFalling = false;
							monDirector.setAIEndWait();
							Debug.LogWarning("aiReset Atk");
						}
				}

				//判斷ＡＩ目前作動狀態
				if(!( monDirector.isFalling ||  monDirector.isBouncing || monDirector.isHurting ))
				{
					// A waiting monster does nothing else until the director reports AIWait with
					// its wait time elapsed; then the bounce-to-wait flag is cleared and the wait
					// ends.
					if( monDirector.isWaiting)
					{
						if(monDirector.AIWait && monDirector.checkWaitTime()){
							monDirector.Bounce2Wait = false;
							monDirector.setAIEndWait();
						}
					}
					else if( monDirector.isActing )
					{
						// While an action plays, only the check for a blocked attack movement
						// runs.
						checkAtkObst();
					}
					else
					{
						// Condition checks run even when EnableAI is off; only the block below
						// depends on it.
						checkConditionWhenInterval();

						if(EnableAI)
						{
							// Detection runs on its own throttle, ahead of thinking, so the state
							// and Target used by think are at most 0.2 s old.
							if(DetectIntervalX.Check(Time.time, DetectInterval))			
								DetectCharacter();

							if(EnableThink)
								thinkToggleStopMove();

							// Thinking is throttled by ThinkInterval, which depends on the state.
							// In the air, only the stuck check runs. On the ground, attack, move
							// and jump are each gated by a capability flag in MonStats and by the
							// matching abnormal-state list, in that order.
							if(ThinkIntervalX.Check(Time.time, ThinkInterval) && EnableThink)
							{
								if(monDirector.isJumping)
								{

									StuckInAir();
								}
								else{
									if( monStats.AtkAble && !chkAbnormalAtk()) ThinkAtk();
									if(monStats.MoveAble && !chkAbnormalMove()) ThinkMove();
									if(monStats.JumpAble && !chkAbnormalJump()) ThinkJump();

								}
							}	

							// The do stage runs every 0.05 s except during events; reqDoAtk(true,
							// false) lets an attack turn the monster toward its target first.
							if(DoIntervalX.Check(Time.time, DoInterval)
							   && !monDirector.isEvent
							   ){						
								if(monStats.AtkAble)  reqDoAtk(true, false);
								if(monStats.MoveAble) reqDoMove();
								if(monStats.JumpAble)  reqDoJump();
							}
							// Reaching this line proves the AI branch ran this step, so the
							// watchdog counter starts over.
							deadlockTime = 0;
						}
					}
				}
			}
		}

		DebugString = string.Empty;
	}


	/// <summary>
	/// Turns off detection, thinking and doing in FixedUpdate; condition checks keep running.
	/// </summary>
	public void recDiableAI(){

		EnableAI=false;
	}
	public void recEnableAI(){
		EnableAI=true;
	}

	/////////////// Think Move ///////////
	protected void ThinkMove()
	{
		// Only Patrol, Chase and Runaway choose targets here. In Fight, movement comes from
		// thinkAtkRandom and from the entry code in StateChange.
		switch(State)//Think Move
		{
		case States.Patrol:
			thinkMoveWhenPatrol();
			break;
		case States.Chase:
			thinkMoveWhenDetectEnemy();
			break;
		case States.Fight:
			break;
		case States.Ambush:
			break;
		case States.SpecEvent:
			break;
		case States.Runaway:
			thinkMoveWhenRunaway();
			break;
		};
	}


	/// <summary>
	/// Runs only after TriggerDelayX has elapsed since the last trigger move and when no
	/// overwritten target is active. Random.Range(0,2) returns 0 or 1, so the direction is -1 or 1
	/// with equal chance unless NextRandomMove forces it.
	/// </summary>
	public virtual void thinkMoveWhenPatrol()
	{
		if(TriggerDelayX.CheckWithoutUpdate(Time.time))//確認是否直接驅動
		if(!isOverWrite_MoveToTarget)
		{
			if(NextRandomMove!=0)
			{
				moveScrollDirection = NextRandomMove;
			}else{
				moveScrollDirection = UnityEngine.Random.Range(0,2) != 0 ? 1 : -1;
			}
			isMoveMax = false;
			///////決定移動範圍
			if(PatrolAtSpawpoint && NextRandomMove==0)  //往出生點走
			{
				// Example: PatrolPoint at x=10, moveWorldDirection (1,0,0) and MoveRange -1.5 give
				// a target at x=8.5. A monster at x=12 then gets direction -1.
				MoveRange =UnityEngine.Random.Range(-2f,2f);
				setMoveTarget(PatrolPoint.position + monDirector.moveWorldDirection *  MoveRange,
				              "move patol(to spawn)(random at "+Time.time+" )");
				moveScrollDirection = (int)getmoveScrollDirectionFromDirection(transform.position,MoveTarget); // For AI Animation
				// If the spawn target is within 0.3 of the monster, it is pushed 0.3 further along
				// the chosen direction, so chkMoveStop does not stop the move at once.
				if(VectorX.stayInRange(MoveTarget,transform.position,0.3f))
				{
					setMoveTarget(MoveTarget + monDirector.moveWorldDirection * 0.3f * moveScrollDirection,
					              "re move patol(to spawn)(random at "+Time.time+" )");
				}
				NextRandomMove = 0;
			}else{		//隨機移動
			
				// Random wander. Example: at x=5 with direction -1 and MoveRange 3, the target
				// becomes x=2.
				MoveRange =UnityEngine.Random.Range(monStats.MoveMin, monStats.MoveMax);
				setMoveTarget(transform.position + monDirector.moveWorldDirection * moveScrollDirection * MoveRange,
				              "move cause partol  (random at "+Time.time+" )");

				NextRandomMove = 0;
			}
			// When the monster is flagged as outside its offset area, this may force running back.
			checkOutside();
		}
		else if(isOverWrite_MoveToTarget){
			MoveDecide = true;
		}
	}
	
	
	
	
	
	/// <summary>
	/// Aims at a point 0.05 on the near side of Target's facing, runs if MoveMaxAble, and sets the
	/// direction from the sign of the dot product with the move axis. It needs a non-null Target
	/// when TriggerDelayX has elapsed.
	/// </summary>
	public virtual void thinkMoveWhenDetectEnemy()
	{
		checkOutside();
		if(TriggerDelayX.CheckWithoutUpdate(Time.time))//確認是否驅動 
		if(!isOverWrite_MoveToTarget)
		{
			setMoveTarget(getOffsetPosFromChar(0.05f),
			              " move cause detect enemy ( at "+Time.time+" )");
			if(monStats.MoveMaxAble)
				isMoveMax = true;
			else
				isMoveMax = false;

			if(Vector3.Dot(VectorX.DirectionYtoZero(transform.position, MoveTarget), monDirector.moveWorldDirection) >= 0)
				moveScrollDirection = 1;
			else
				moveScrollDirection = -1;
		}
	}
	
	
	/// <summary>
	/// Flees opposite to the target, or toward it while RunAwayStuckFlag is set, over 8 to 16
	/// units. Example: target ahead (+1) and Random.value 0.25 give direction -1 and a target 10
	/// units back. With no Target it falls back to patrol.
	/// </summary>
	protected void thinkMoveWhenRunaway()
	{
		if(TriggerDelayX.CheckWithoutUpdate(Time.time))//確認是否直接驅動
			if(!isOverWrite_MoveToTarget)
			{
				if(Target!=null)
				{
					moveScrollDirection = -(int)getmoveScrollDirectionFromDirection(transform,Target.transform) * (RunAwayStuckFlag  ? -1: 1);
					setMoveTarget(transform.position + monDirector.moveWorldDirection * 8 * (1 + UnityEngine.Random.value) *  moveScrollDirection,"move away");
					

					runAwayInterval.lastTime=Time.time;
				}else{
					thinkMoveWhenPatrol();
				}
			}
	}
	
	

	
	/// <summary>
	/// Calls the pause hooks only when the last StateChange kept the same state; Fight has no
	/// pause.
	/// </summary>
	protected void thinkToggleStopMove()
	{
		switch(State)//切換狀態造成　移動型態
		{
		case States.Patrol:
			if(State==StatePrev)
				thinkStopMovePatrolInterval();
			break;
		case States.Chase:
			if(State==StatePrev)
				thinkStopChaseInterval();
			break;
		case States.Fight:
			break;
		case States.Runaway:
			if(State==StatePrev)
				thinkStopMovePatrolInterval();
			break;

		};
	}
	
	
	
	//如果要有停頓就復寫這個Function
	protected void thinkStopMovePatrolInterval()
	{
	}
	
	protected void thinkStopChaseInterval()
	{
	}
	
	/// <summary>
	/// A stop on arrival takes priority. Otherwise, when a move is decided and no action is
	/// playing, it checks for progress. If the monster moved less than 0.01 while the director
	/// reports moving, and the stuck window has passed, it reacts to being stuck according to the
	/// state. If it did move, the position and time are recorded. recMove is sent only when
	/// MoveTarget has changed since the last call, because MoveTargetPrev is updated at the end of
	/// every call.
	/// </summary>
	public virtual void reqDoMove()//需要確認的動作
	{
		if( chkMoveStop())
		{
			isOverWrite_MoveToTarget = false;
			reqStopMove("Stop Move Cause Arrive Target"); 
		
		}else
			if(MoveDecide 
			   && !monDirector.isActing)
		{
			if(VectorX.stayInRange(moveLastPos, transform.position,0.01f) && monDirector.isMoving)
			{
				if(moveLastTimeX.CheckWithoutUpdate(Time.time))
				{
					// Pushes the next stuck check 1.5 s into the future, and moves the think timer
					// back 1 s so the next think comes sooner.
					moveLastTimeX.lastTime = Time.time  +  1.5f;
					ThinkIntervalX.lastTime = Time.time  -  1f;

					if( State==States.Fight||	State==States.Chase)
					{
						DetectStuck();
						
					}else if(State==States.Patrol){
						// A patrolling monster that is stuck reverses its next random direction
						// and stops. The stop is skipped in mid-jump, because a stop there would
						// break the turn.
						if(monDirector.moveScrollDirection == -1f)
						{
							OverrideNextRandomMove(1);
						}else if(monDirector.moveScrollDirection == 1f)
						{
							OverrideNextRandomMove(-1);
						}
						isOverWrite_MoveToTarget = false;
						if(!monDirector.isJumping)
							reqStopMove("Stop Move Cause Stuck");  //被ＳＴＵＣＫ＿ＳＯＭＥＴＨＩＮＧ 的動作卡住 迴轉會壞

					}else if(State==States.Runaway){
						RunAwayStuckFlag = true;
					}
				}else if (MoveTargetPrev != MoveTarget){
					// Inside the stuck window, a changed target is still sent, so that new orders
					// are not lost.
					monDirector.recMove(moveScrollDirection <= 0 ? 0 : 1 ,!chkAbnormalRun() ? isMoveMax : false,MoveTarget.x,0);
				}
			}else{
				RunAwayStuckFlag = false;

				moveLastPos = transform.position;
				moveLastTimeX.lastTime=Time.time;
				
				if (MoveTargetPrev != MoveTarget)
					monDirector.recMove(moveScrollDirection <= 0 ? 0 : 1 ,!chkAbnormalRun() ? isMoveMax : false,MoveTarget.x,0);
				
				
			}
		}
		
		MoveTargetPrev =MoveTarget;
	}
	
	
	/// <summary>
	/// True once the target lies behind the current move direction, meaning it has been reached or
	/// passed. Example: moving +1 along x toward x=5 and now at x=5.2, the direction to the target
	/// is -x, the dot product is below 0, and the move stops.
	/// </summary>
	public virtual bool chkMoveStop()
	{
			return Vector3.Dot(VectorX.DirectionYtoZero(transform.position, MoveTarget) , (float)moveScrollDirection * monDirector.moveWorldDirection) < 0 
								&& MoveDecide;
	}
	
	
	/// <summary>
	/// The target collapses to the current position with Y at 0, so chkMoveStop and reqDoMove stay
	/// quiet until a new target is set. recMoveStop is sent in server coordinates, and only if the
	/// director is moving.
	/// </summary>
	public virtual void reqStopMove(string cause)////
	{
		MoveDecide = false;
		MoveTarget =transform.position.Yto0();
		if(monDirector.isMoving)
			monDirector.recMoveStop(MathX.convertToPosServer(transform.position.x), MathX.convertToPosServer(transform.position.z));
	}

	public virtual void setMoveTarget(Vector3 newMoveTarget, string note)
	{

		
		// The target is always stored, but the move is armed only when no action is playing;
		// otherwise MoveDecide keeps its previous value.
		MoveTarget = VectorX.ClampYtoZero(newMoveTarget);

		if(!monDirector.isActing)
			MoveDecide =true;
	}
	

	public void  OverrideNextRandomMove(int NextRandom)////for   TargetFindObst
	{
		NextRandomMove = NextRandom;
	}

	/// <summary>
	/// Sets an external target and its direction, then locks out the think methods' own targets
	/// until chkMoveStop reports arrival or stuck handling clears the lock.
	/// </summary>
	public void OverWrite_MoveToTarget(Vector3 exTarget)
	{
		setMoveTarget(exTarget, "ex move target to " + exTarget);
		if(Vector3.Dot(VectorX.DirectionYtoZero(transform.position, MoveTarget), monDirector.moveWorldDirection) >= 0)
			moveScrollDirection = 1;
		else
			moveScrollDirection = -1;
		isOverWrite_MoveToTarget = true;
	}
	



	/////////////// Think Jump ///////////
	protected virtual void ThinkJump()
	{
		// Runaway has no case, so a fleeing monster never decides to jump here. In Fight, a
		// pending attack suppresses jumping.
		switch(State)
		{
		case States.Patrol:
			thinkJumpWhenPatrol();
			break;
		case States.Chase:
			thinkJumpWhenDetectEnemy();
			break;
		case States.Fight:
			if(AtkDecide)//準備要打之前 我們先不要跳
			{
			}else
			{
				thinkJumpWhenDetectEnemy();

			}

			break;
		case States.Ambush:
			break;
		case States.SpecEvent:
			break;
		}
		
	}
	
	
	protected void thinkJumpWhenPatrol()
	{
		if(PatrolAtSpawpoint)
		{
				// Example: a walker at y=0 with PatrolPoint at y=1 jumps, because 1 > 0.5. A flyer
				// with FlyHigh 2 at y=2 compares against 2+0.5-2, so it jumps toward the same
				// point too.
				if(PatrolPoint.position.y > transform.position.y + 0.5f - (!monStats.FlyAble? 0 :  monStats.FlyHigh))
				{
					JumpDecide = true;
				}else{
					JumpDecide = false;

				}
		}	
	}
	
	/// <summary>
	/// Requires a non-null Target. Horizontal reach is JumpArea (3); in Fight it is 0.75. The
	/// target must be more than 0.5 above, raised by FlyDistance+0.1 for flyers, and within the
	/// detect height limit. The land under the target must allow passing from below.
	/// </summary>
	protected virtual void thinkJumpWhenDetectEnemy()
	{
		float multiJump=1;
		if(State==States.Fight)	multiJump = 0.25f;
		
		if(VectorX.stayInRange(VectorX.ClampYtoZero(Target.transform.position),VectorX.ClampYtoZero(transform.position),JumpArea * multiJump)
		   && checkDetectHightUp(Target.transform.position)
		   )
		{
			if(Target.transform.position.y - transform.position.y + (!monStats.FlyAble? 0 :  monDirector.FlyDistance+0.1f) > 0.5f )
			if(checkUnderLandPassBottom( Target.transform.position ))
			{	
				// Casts down from the monster's column at the target's height to the monster.
				// Every LandControl hit must allow passing from below, and a line from that point
				// to the target must hit no land; only then does the monster jump and run at the
				// target.
				Vector3 LandCheck = new Vector3(transform.position.x,Target.transform.position.y, transform.position.z);
				RaycastHit[] Hit = Physics.RaycastAll(LandCheck, Vector3.down, Vector3.Distance(LandCheck, transform.position),  LayerMaskX.land());
				bool passLand=true;
				if(Hit.Length>0){
					for(int i=0;i<Hit.Length;i++)
					{
						if( Hit[i].transform.GetComponent(typeof(LandControl)) as LandControl != null)
						{
							if(!(Hit[i].transform.GetComponent(typeof(LandControl)) as LandControl).passableBottom)
								passLand = false;
						}
					}
				}

				if(
				    passLand
					&& !Physics.Linecast(LandCheck, Target.transform.position, LayerMaskX.land()))
				{

					JumpDecide=true;
					isMoveMax =true;

					setMoveTarget(Target.transform.position, "jump force move fw");
				}
			}
		}

	}
	
	protected void reqDoJump()
	{
		if(JumpDecide&& !monDirector.isActing && !monDirector.isJumping)
		{
			monDirector.recJump();
		}
		// The flag is always cleared, so a jump decided while acting or already jumping is dropped
		// rather than delayed.
		JumpDecide = false;
	}


	protected void ThinkPassFloor()
	{
		// Chase always considers dropping through the floor; Fight does so only while no attack is
		// pending.
		switch(State)
		{
		case States.Patrol:
			break;
		case States.Chase:
			thinkPassFloorWhenDetectEnemy();
			break;
		case States.Fight:
			if(AtkDecide )//準備要打之前 我們先不要跳
			{
			}else
			{
				thinkPassFloorWhenDetectEnemy();
			}
			break;
		case States.Ambush:
			break;
		case States.SpecEvent:
			break;
		}
		
	}


	/// <summary>
	/// The mirror of the jump check. Reach is JumpArea, halved in Fight. The monster must be more
	/// than 0.5 above the target, lowered by FlyHigh for flyers. The target must have a
	/// UnitDirector that is not jumping. Land under the monster and every LandControl hit down to
	/// the target's height must allow passing from below, and the target must be in line of sight
	/// from that height.
	/// </summary>
	protected void thinkPassFloorWhenDetectEnemy()
	{
		float multi=1;
		if(State==States.Fight) multi = 0.5f;
		if(VectorX.stayInRange(VectorX.ClampYtoZero(Target.transform.position),VectorX.ClampYtoZero(transform.position),JumpArea * multi)
		   && checkDetectHightDown(Target.transform.position)
		   )
		{
			if(transform.position.y - Target.transform.position.y  - (!monStats.FlyAble? 0 :  monStats.FlyHigh) > 0.5f )
			if(Target.GetComponent<UnitDirector>() && !Target.GetComponent<UnitDirector>().isJumping)
			{	
			if(checkUnderLandPassBottom(transform.position))
			{
				Vector3 LandCheck = new Vector3(transform.position.x,Target.transform.position.y, transform.position.z);
				RaycastHit[] Hit = Physics.RaycastAll(transform.position + Vector3.up*0.05f, Vector3.down, Vector3.Distance(LandCheck, transform.position),  LayerMaskX.land());
				bool passLand = true;
				if(Hit.Length>0){
					for(int i=0;i<Hit.Length;i++)
					{
						if( Hit[i].transform.GetComponent(typeof(LandControl)) as LandControl != null)
						{
							if(  !(Hit[i].transform.GetComponent(typeof(LandControl)) as LandControl).passableBottom)
								passLand = false;
						}
					
					}
				}
				
				if(
				   passLand
				   && !Physics.Linecast(LandCheck, Target.transform.position, LayerMaskX.land()))
				{
					
					PassFloorDecide = true;
				}
			}
			}
		}
		
	}
	
	
	protected void reqDoPassFloor()
	{
		// Only clears the decision; no floor-pass request is sent from this class.
		PassFloorDecide = false;
	}




	//-------------------DetectEntity-------------------------------
	public virtual void DetectCharacter()
	{
		// Null entries are removed first, and DetectEnemy may run when there is no target. Then
		// the state-specific detector runs; SpecEvent and DoTrigger have no detector here.
		RemoveNullPlayerInDetecter();

		switch(State)
		{
		case States.Patrol:
			DetectEnemy();
			break;
		case States.Chase:
			DetectTarget();
			break;
		case States.Fight:
			DetectTarget();
			break;
		case States.Ambush:
			DetectAmbush();
			break;
		case States.Runaway:
			DetectForRunaway();
			break;
		};
	}


	protected void RemoveNullPlayerInDetecter(){
		if(monStats.DetectPlayer.Contains(null))
		{
		monStats.DetectPlayer.RemoveAll((none)=> none==null);
	}
		// Only Patrol, Chase, Fight and DoTrigger re-acquire a target automatically; see
		// stateExcpection.
		if(Target==null && stateExcpection())
		{
			DetectEnemy();
		}
	}

	protected bool stateExcpection(){
		return State!=States.SpecEvent && State!=States.Runaway && State!=States.Ambush;

	}

	//Ambush : 不會攻擊偵測到的玩家
	//       : 需要瞬間攻擊 
	protected void DetectAmbush()
	{
		// Picks the nearest player whose flattened squared distance is within
		// AmbushAtkData.State_maxrange squared. The target is set but the state stays Ambush; the
		// attack itself comes from thinkAtkAmbush. AmbushAtkData must be set whenever players are
		// detected.
		Vector3 dirToEnemy = Vector3.zero;
		if(monStats.DetectPlayer.Count>0)
		{
			float SqrDis = 0;
			int index=-1;
			float distance = Mathf.Infinity;

			//找最近的目標
			for(int i=0;i<monStats.DetectPlayer.Count;i++)
			{
				dirToEnemy = VectorX.ClampYtoZero(monStats.DetectPlayer[i].transform.position - transform.position);
				SqrDis = dirToEnemy.sqrMagnitude;
				if(SqrDis <= AmbushAtkData.State_maxrange * AmbushAtkData.State_maxrange  && SqrDis<distance)
				{
					index = i;
					distance = SqrDis;
				}
				
				if (index != -1){
					SetTargetPlayer(monStats.DetectPlayer[index], "Ambush");
				}
			}
		}
	}




	protected void DetectEnemy()
	{
		Vector3 dirToEnemy = Vector3.zero;
		if(monStats.DetectPlayer.Count>0)
		{
			float SqrDis = 0;

			int index=-1;	
			float distance = Mathf.Infinity;
			//找最近的目標
			bool DisFlag = false;
			bool IgnoreFlag = false;
			// Scans every detected player. Ignored players are skipped. IgnoreFlag marks a player
			// that is the nearest in range so far, and index takes that player only if it also
			// passes the angle and height test and is alive. Example: A at 4 and B at 2 with range
			// 5 selects B; if B fails the angle test, A stays selected.
			for(int i=0;i<monStats.DetectPlayer.Count;i++)
			{
				dirToEnemy = VectorX.ClampYtoZero(monStats.DetectPlayer[i].transform.position - transform.position);
				SqrDis = dirToEnemy.sqrMagnitude;
				// RemoveIgnorePlayer returns false while the player's ignore time runs, and it
				// also expires old entries as a side effect.
				DisFlag = RemoveIgnorePlayer(monStats.DetectPlayer[i].uniqueId);

				float detectRange = monStats.DetectRange;

				if(DisFlag && SqrDis <  detectRange*detectRange && SqrDis<distance)
				{
					distance = SqrDis;
					IgnoreFlag = true;
				}
				
				if (DisFlag){
					if (IgnoreFlag && checkDetectAngleAndHigh(dirToEnemy, monStats.DetectPlayer[i].transform.position) &&!monStats.DetectPlayer[i].isDead){
						index = i;
					}
				}
				IgnoreFlag = false;
			}
			// No usable player sends the monster back to Patrol, which also clears its target.
			if(index > -1) {
				

				DetecteEnemy = true;

				// Uses the unflattened 3D distance, unlike the flattened distance in the scan.
				// StateChange runs before SetTargetPlayer, so entering Fight computes its
				// MoveTarget from the previous Target, or from two units ahead if there is none.
				if((monStats.DetectPlayer[index].transform.position - transform.position).sqrMagnitude < monStats.MaxAtkRange * monStats.MaxAtkRange )
				{
					StateChange(States.Fight);
					
				}else{
					StateChange(States.Chase);
				}

				SetTargetPlayer(monStats.DetectPlayer[index], "Detect Player at");
				DoIntervalX.Reset();
				monStats.targetID = Target.uniqueId;
			}else{
				DetecteEnemy = false;
				StateChange(States.Patrol);
			}
		}else{
			DetecteEnemy = false;
			StateChange(States.Patrol);
		}
	}
	
	/// <summary>
	/// Re-evaluates the current target on flattened distance. Within MaxAtkRange it goes to Fight,
	/// within DetectRange (or while the chase-out window is active) to Chase. Otherwise it drops to
	/// Patrol, but not while chase-out is active. A dead target is cleared and a new one searched
	/// first.
	/// </summary>
	protected void DetectTarget()
	{
		if(Target!=null){
		Vector3 dirToEnemy = Target.transform.position - transform.position;
		dirToEnemy = VectorX.ClampYtoZero(dirToEnemy);
		float SqrDis = dirToEnemy.sqrMagnitude;
		bool distanceMinFlag =	SqrDis < monStats.MaxAtkRange * monStats.MaxAtkRange ;
		// While chase-out is active, this test passes at any distance, so the target is kept as
		// long as the angle and height test holds.
		bool distanceMaxFlag = ChaseOutRang ?    true :   SqrDis <  monStats.DetectRange * monStats.DetectRange; //放棄追擊時
			bool AngleHightFlag = checkDetectAngleAndHigh(dirToEnemy,Target.transform.position);
		if(distanceMinFlag && AngleHightFlag && !Target.isDead)
		{
				StateChange(States.Fight);

		}else 
		if( distanceMaxFlag && AngleHightFlag && !Target.isDead )
		{
			if(State == States.Fight)
			{
				StateChange(States.Chase);
			}else{
				StateChange(States.Chase);
			}
		}else{
			if(!ChaseOutRang)
			{
				if(Target.isDead)
				{
					Target = null;
					DetectEnemy();
				}

				if(State == States.Chase || State == States.Fight)
				{
					StateChange(States.Patrol);
				}else{
					StateChange(States.Patrol);
				}
			}
		}


		}else{
			DetectEnemy();
		}
	}


	//Special Detect 
	public void DetectFrontEnemy(){ 	//stuck 的時候會用的那種  會限制角色必須 在附近情況下會直接改變方向

		// Like DetectEnemy, but only counts players in front of the monster, within 60 degrees of
		// its move direction. At exactly MaxAtkRange this picks Fight, where DetectEnemy would
		// pick Chase.
		Vector3 dirToEnemy = Vector3.zero;

		if(monStats.DetectPlayer.Count>0)
		{
			float SqrDis = 0;
			
			int index=-1;
			float distance = Mathf.Infinity;
			//找最近的目標
			bool DisFlag = false;
			bool IgnoreFlag = false;
			for(int i=0;i<monStats.DetectPlayer.Count;i++)
			{
				
				dirToEnemy = VectorX.ClampYtoZero(monStats.DetectPlayer[i].transform.position - transform.position);
				SqrDis = dirToEnemy.sqrMagnitude;
				DisFlag = RemoveIgnorePlayer(monStats.DetectPlayer[i].uniqueId);
				if(DisFlag && SqrDis <  monStats.DetectRange*monStats.DetectRange && SqrDis<distance)
				{
					distance = SqrDis;
					IgnoreFlag = true;
				}
				if (DisFlag == true){
					if (IgnoreFlag && checkDetectAngleFwAndHigh(dirToEnemy, monStats.DetectPlayer[i].transform.position) && !monStats.DetectPlayer[i].isDead){
							index = i;
					}
				}
				IgnoreFlag = false;
			}
			if(index > -1) {

				DetecteEnemy = true;
				
				if((monStats.DetectPlayer[index].transform.position - transform.position).sqrMagnitude >  monStats.MaxAtkRange * monStats.MaxAtkRange)
				{
					StateChange(States.Chase);
				}else{
					StateChange(States.Fight);
				}
				SetTargetPlayer(monStats.DetectPlayer[index],
				              "Detect Player at");
				DoIntervalX.Reset();
				monStats.targetID = Target.uniqueId;
			}else{
				DetecteEnemy = false;
				StateChange(States.Patrol);
			}
		}else{
			DetecteEnemy = false;
			StateChange(States.Patrol);
		}
	}



	/// <summary>
	/// Three outcomes. A blocked side that matches the last move direction re-targets toward a
	/// player in front. A hit within the last 1.5 s is not treated as stuck. Otherwise the monster
	/// is flagged stuck, the StuckSomething condition fires, and the current target is ignored for
	/// a while and dropped. A patrolling monster also reverses and stops.
	/// </summary>
	public void DetectStuck(){ 	//stuck 的時候會用的那種  會限制角色必須 在附近情況下會直接改變方向
		if(monDirector.moveScrollDirectionLast<0 && monDirector.obstructLeft  ||
		   monDirector.moveScrollDirectionLast>0 && monDirector.obstructRight)
		{
			DetectFrontEnemy();
			monStats.stuck = false;
		} else if(Time.time - monStats.ReciveHitLastTime <= 1.5f)
		{
			monStats.stuck = false;
		}else{

		DebugX.Log("Stuck Something");

		monStats.stuck = true;
			
			monStats.monCondition.CheckCondition(monStats,AICondition.Conditions.StuckSomething);
			isOverWrite_MoveToTarget = false;
			
			// Each recent ignore of this player lengthens the next one. Example: two entries in
			// the last minute give 0.5–1 + 2·2·(1–2) = 4.5–9 s, plus the base 1.5 s, for 6–10.5 s
			// in total.
			float additionIgn = (Target!=null) ? CalAdditionIgnor(Target.uniqueId) : 0;
			IgnorePlayer( 1.5f + additionIgn );
			
			
			// The target is cleared before DetectEnemy runs, and the ignore entry makes
			// DetectEnemy skip the player that was just dropped.
			SetTargetPlayer(null, "null case stuck something");
			DetectEnemy();
			if(State == States.Patrol)
			{
				if(monDirector.moveScrollDirection == -1f)
				{
					OverrideNextRandomMove(1);
				}else if(monDirector.moveScrollDirection == 1f)
				{
					OverrideNextRandomMove(-1);
				}
				reqStopMove("Stop Move Cause Stuck");
			}
			
		}
	}
	/// <summary>
	/// Uses the same nearest-so-far scan as DetectEnemy. The first time a player is found with no
	/// previous target, the flight starts at once. If no player qualifies, the target is cleared
	/// and the current direction is kept as the next random move. An empty list changes nothing.
	/// </summary>
	public void DetectForRunaway(){

		
		Vector3 LookUpDir = Vector3.zero;
		float Distance = 0;
		float L = Mathf.Infinity;

		bool checkDistance=false;
		
		//stop Runaway
		ChaDirector TargetPrev = Target;
		
		
		if(monStats.DetectPlayer.Count>0)
		{
			bool detected = false;
			monStats.DetectPlayer.ForEach((player)=>{
				LookUpDir = (player.transform.position - transform.position).Yto0();
				Distance = LookUpDir.sqrMagnitude;
				//找最近的目標

				if(Distance <  monStats.DetectRange*monStats.DetectRange && Distance<L)
				{
					L = Distance;
					checkDistance = true;
				}
					// DetecteEnemy is written for every player, but through the detected variable
					// it stays true once any player has qualified in this pass.
					if(checkDistance && checkDetectAngleAndHigh(LookUpDir, player.transform.position) && !player.isDead)
				{
					
					DetecteEnemy = true;
					detected = true;

					isMoveMax =true;
					SetTargetPlayer(player, "Detect for runaway Player at");

					//startRunaway
					if(TargetPrev==null)
					if(EnableAI&&EnableThink)
						thinkMoveWhenRunaway();
					monStats.targetID = Target.uniqueId;

				}else{

					DetecteEnemy = detected;
				}
				checkDistance = false;
			});

			if(!DetecteEnemy)
			{
				DetecteEnemy = false;
				isMoveMax =false;
				SetTargetPlayer(null, "unDetect for Runaway");
				NextRandomMove = moveScrollDirection;
			}

		}
	}
	
	
	
	/// <summary>
	/// Acts on the current Target only and does nothing without one. An existing entry is extended
	/// only after it has expired, so a running ignore is never shortened or lengthened.
	/// </summary>
	public void IgnorePlayer(float time){

		if(Target!=null)
		if(monStats.IgnoreList.ContainsKey(Target.uniqueId)){
			if(monStats.IgnoreList[Target.uniqueId] < Time.time){
				monStats.IgnoreList[Target.uniqueId]  = Time.time + time;
			}
		}else{
			monStats.IgnoreList.Add(Target.uniqueId,  Time.time + time);
		}
	}

	/// <summary>
	/// Only refreshes an existing, expired entry for this id; it never adds a new one.
	/// </summary>
	public void IgnorePlayer(int ChaID , float time){
		
		if(monStats.IgnoreList.ContainsKey(ChaID)){
			if(monStats.IgnoreList[ChaID] < Time.time){
				monStats.IgnoreList[ChaID]  = Time.time + time;
			}
		}
	}

	/// <summary>
	/// Returns whether a player may be considered. An active ignore returns false. An expired one
	/// is removed and its expiry time is logged in IgnoreAnly, where entries older than 60 s are
	/// pruned first, and the call returns true. A player that was never ignored returns true.
	/// </summary>
	public bool  RemoveIgnorePlayer(int ChaID){

		if(monStats.IgnoreList.ContainsKey(ChaID)){
			if(monStats.IgnoreList[ChaID] > Time.time){
				return false;
			}else{
				monStats.IgnoreList.Remove(ChaID);


				if(!monStats.IgnoreAnly.ContainsKey(ChaID))
				{
					monStats.IgnoreAnly.Add(ChaID, new List<float>());
				}else{

					for(int i = monStats.IgnoreAnly[ChaID].Count-1;i>=0; i--)
					{
						if(Time.time - monStats.IgnoreAnly[ChaID][i]>60 ){
							monStats.IgnoreAnly[ChaID].RemoveAt(i);
						}
					} 
				}

				monStats.IgnoreAnly[ChaID].Add(Time.time);

				return true;
			}
		}
		return true;
	}
	protected float CalAdditionIgnor(int ChaID){
		
		if(monStats.IgnoreAnly.ContainsKey(ChaID))
		{
			if(monStats.IgnoreAnly[ChaID].Count>0){
				// Random.Range(0.5f, 1f) plus 2·(1–2) seconds for each logged expiry. The history
				// is pruned only inside RemoveIgnorePlayer.
				return (UnityEngine.Random.Range(0.5f,1f) + monStats.IgnoreAnly[ChaID].Count * 2 * (UnityEngine.Random.value + 1));
			}
		}
		return 0;

	}
	
	
	
	public void ChangeTarget(int type)
	{
		switch(type)
		{
		case 0: //find bw player
			break;
		case 1: //find fw player
			break;
		}

	}

	/// <summary>
	/// Returns the first detected player within 60 degrees of the move direction on the flat plane
	/// that passes the height tests, or null if none does.
	/// </summary>
	protected ChaDirector CheckFwPlayer()
	{
		ChaDirector player=   monStats.DetectPlayer.Find(  (ChaDirector c)=>{
				
				Vector3 LookUpDir = VectorX.ClampYtoZero(c.transform.position - transform.position);
				
				float AngleFw = Vector3.Angle(monDirector.moveWorldDirection , VectorX.ClampYtoZero(LookUpDir.normalized));
				bool AngleFWFlag =   AngleFw < 60;
				
				bool DetectHightFlag = checkDetectHightUp(c.transform.position) || checkDetectHightDown(c.transform.position);
				return  AngleFWFlag&& AngleFWFlag && DetectHightFlag;
			});
		
		return player;
	}


	public void SetTargetPlayer(ChaDirector nTarget, string note)
	{

		SetTargetPlayer( nTarget,  note,  false,  0);
	}
	/// <summary>
	/// Every call sets the chase-out state; the two-argument form turns it off. targetID becomes -1
	/// when the target is null. The ChangeTarget conditions are checked on every call, even when
	/// the target is the same.
	/// </summary>
	public void SetTargetPlayer(ChaDirector nTarget, string note, bool chaseOutRang, float  time)
	{
		ChaseOutRang = chaseOutRang;
		endChaseOutRang_time = Time.time+time;

		Target = nTarget;
		if(Target!=null)
		{
			monStats.targetID = Target.uniqueId;
			SetTargetNote = note + " " + Target.uniqueId;
		}else{
			monStats.targetID = -1;
			SetTargetNote = note;

		}
		checkConditionWhenChangeTarget();
	}

	/// <summary>
	/// Forced targets get a chase-out window of 10 s, so DetectTarget keeps them even when they are
	/// out of range.
	/// </summary>
	public void OverWrite_ChangeTarget(int CharID, bool chaseOutRang)
	{
		SetTargetPlayer(Unit.characters[CharID], " exChange Target To",chaseOutRang, 10);
	}

	public void OverWrite_ChangeTarget(ChaDirector TargetChar, bool chaseOutRang)
	{
		SetTargetPlayer(TargetChar, " exChange Target To",chaseOutRang, 10);
	}
	public void OverWrite_ChangeTarget(int Type, float nRange)
	{
		Collider[] Targets = Physics.OverlapSphere(transform.position, nRange,LayerMaskX.characters());
		float AngleFw,AngleBw,dis=0;
		Vector3 dirToEnemy=Vector3.zero;
		float	distance = Mathf.Infinity;

		if(Targets.Length > 0)
		{
			bool[] detecteTarget = new bool[Targets.Length];
			bool AngleFlag = false;
			bool DetectHightFlag = false;
			for(int i=0;i<Targets.Length;i++)
			{
				dirToEnemy = Targets[i].transform.position-transform.position;
				dis = dirToEnemy.sqrMagnitude;
				AngleFw = Vector3.Angle(monDirector.moveWorldDirection , VectorX.ClampYtoZero(dirToEnemy.normalized));
				AngleBw = Vector3.Angle(-monDirector.moveWorldDirection , VectorX.ClampYtoZero(dirToEnemy.normalized));
				
				AngleFlag = checkDetectAngle(AngleFw,AngleBw, dis);
				DetectHightFlag = checkDetectHightUp(Targets[i].transform.position) || checkDetectHightDown(Targets[i].transform.position);
				
				detecteTarget[i] = (AngleFlag && DetectHightFlag);

				if(dis < distance)
				{
					distance = dis;
				}
			}
		}

	}



	
	
	/// -------------------------∇ Atk Think -------
	
	
	public virtual void ThinkAtk()
	{
		// A queued overwrite attack comes first in Patrol, Chase and Fight. Patrol and Chase
		// otherwise fire only cooldown attacks. Fight waits AtkDelay before choosing. Ambush uses
		// its own trigger. Runaway never attacks.
		switch(State)
		{
		case States.Patrol:
			if(isOverWrite_NextAtk){thinkAtkOverWrite(); }
			else if(checkAtkInterval()){thinkAtkInterval();}
			break;
		case States.Chase:
			if(isOverWrite_NextAtk){thinkAtkOverWrite(); }
			else if(checkAtkInterval()){thinkAtkInterval();}
			break;
		case States.Fight:

			if(isOverWrite_NextAtk){thinkAtkOverWrite(); }
			else
			if(AtkIntervalX.CheckWithoutUpdate(Time.time,monStats.AtkDelay)
			   )
				thinkAtkWhenFight();
			break;
		case States.Ambush:
			thinkAtkAmbush();
			break;
		}
	}
	
	
	/// <summary>
	/// Nothing is chosen while an attack is already pending; a ready cooldown attack takes priority
	/// over a random one.
	/// </summary>
	public virtual void thinkAtkWhenFight()
	{
		if(!AtkDecide)
		{
		if(checkAtkInterval())
		{
			thinkAtkInterval();
		}else{
			thinkAtkRandom();
		}}
	}
	
	public virtual void thinkAtkRandom()
	{
		checkOutside();

		if(Target!=null)
		{
			Vector3 ptarget = Target.transform.position;
			// The monster attacks only when the target is within 1.2 vertically of its base; a
			// flyer's base is lowered by FlyHigh. Example: a flyer at y=3 with FlyHigh 2 has its
			// base at 1, and a target at y=0.5 is 0.5 away, so it can attack.
			if(Mathf.Abs(ptarget.y - (transform.position.y - (!monStats.FlyAble ? 0 :  monStats.FlyHigh)))
				<= 1.2f)
			{
				string str = RandomAtkKey();
				// No eligible attack means the monster moves to the near side of the target
				// instead, unless the move is overwritten or the monster is static.
				if(str == "_NoAtkKey"){
					if(!isOverWrite_MoveToTarget && !monStats.StaticMonster ){
						turnToFaceEnemy();
						isMoveMax = true;
						setMoveTarget(getOffsetPosFromChar()," move to offset point from enemy ");
					}

				AtkIntervalX.Reset();
				}else{
				
					SetAtkKey(str, "Start atk");
				}
			}else{

				turnToFaceEnemy();
				isMoveMax = true;
				setMoveTarget(getOffsetPosFromChar()," move to offset point from enemy ");
			}
		}

	}

	/// <summary>
	/// Fires AmbushAtkData at once when the target is within 1.2 vertically. Because the state
	/// becomes Fight first, reqDoAtk takes the Fight path and still waits for AtkDelay and ground
	/// contact.
	/// </summary>
	public void thinkAtkAmbush()
	{
		
		if(Target!=null)
		{
			Vector3 ptarget = Target.transform.position;
			if(Mathf.Abs(ptarget.y - (transform.position.y - (!monStats.FlyAble ? 0 :  monStats.FlyHigh)))
			   <= 1.2f &&
			   AmbushAtkData!=null)
			{
				AtkDecide = true;
				MoveDecide = false;
				SetAtkKey(AmbushAtkData.actionKey, "Start Ambush atk");
				StateChange(States.Fight);
				reqDoAtk(false, false);
			}
		}
		
	}
	
	
	
	protected void thinkAtkOverWrite()
	{
		// The overwrite flag is cleared first because SetAtkKey ignores new keys while it is set.
		isOverWrite_NextAtk = false;
		SetAtkKey(OverWrite_NextAtkKey, string.Empty);
		AtkDecide = true;
		MoveDecide = false;

		reqDoAtk(true, false);

	}
	
	/// <summary>
	/// True when any cooldown attack in the director's IntervalKeyList is ready. lastTime is
	/// written by hand in thinkAtkInterval because CheckWithoutUpdate does not update it.
	/// </summary>
	protected bool checkAtkInterval()//同步AtkUse function是因為IntervalX不會記錄使用時間
	{
		monDirector.debugString = string.Empty;

		foreach(KeyValuePair<string, IntervalX> atk in monDirector.IntervalKeyList){
			if(atk.Value.CheckWithoutUpdate(Time.time))
			{
				return true;
			}
		}

		return false;
	}
	
	protected void thinkAtkInterval()
	{
		DebugX.Log("begin atk interval");
		string choice = string.Empty;
		
		//random Choice
		foreach(KeyValuePair<string, IntervalX> atk in monDirector.IntervalKeyList){
			// Each later ready key replaces the current choice with probability 0.5, so the pick
			// is not uniform. With ready keys A, B and C, C is chosen 50% of the time, B 25% and A
			// 25%.
			if(atk.Value.CheckWithoutUpdate(Time.time))
			{
				if(choice==string.Empty){
					choice=atk.Key;
				}else{
					if(UnityEngine.Random.value<0.5)
						choice = atk.Key;
				}

			}
		}
		
		if( choice != string.Empty ){
			
			SetAtkKey(choice, "atk interval");
			
			
			// Starts the chosen key's cooldown now, so checkAtkInterval will not offer it again
			// until its interval has passed.
			monDirector.IntervalKeyList[choice].lastTime=Time.time;
			AtkDecide = true;
			isAtkInterval = true;
			
			reqDoAtk(false,false   );
		}else{
			Debug.LogWarning("error no atk key");

		}
	}
	

	public void atkRandom()
	{
		thinkAtkRandom();
		reqDoAtk(true,false   );
	}

	/// while in atk key = chain
	/// this atk must create unallowed interval time or must can random interval time
	/// type 0 = prvAtk start pressed  
	///      1 = prvAtk key up 
	public void thinkChainAtk(int type)
	{
		// Called while an attack is in progress, with type 0 for a press and type 1 for a release.
		// A queued overwrite attack is chained first.
		if(isOverWrite_NextAtk)
		{
			isOverWrite_NextAtk = false;
			SetAtkKey(OverWrite_NextAtkKey, "OverWrite NextAtk");
			reqDoAtk(false,true);
		}else{

			// An unknown current action ends the attack phase with the current AtkDelay.
			if(!monStats.MonAtk.ContainsKey(monDirector.actCurrent_Key))
			{
				Debug.LogWarning(monDirector.actCurrent_Key+" not found");
				applyAtkInterval(monStats.AtkDelay);
				return;
			}
		
		DataBaseMonster.ActionData atkData = monStats.MonAtk[monDirector.actCurrent_Key] ;
		// CheckChain(type) decides whether this input can chain at all; failing it applies the
		// action's own Delay.
		if(atkData.CheckChain(type))
		{
			string tempAtkKey = string.Empty ;
			
			// With several combo entries, RandomNextAtk picks one using the squared distance to
			// the target, or -1 without a target. An empty result ends the chain.
			if(atkData.checkNumberOfCombo() > 1)  // 假如超過兩組已上 Ｃｈａｉｎ
			{
				tempAtkKey =  atkData.RandomNextAtk(monStats.MonAtk, type ,
			                                                    Target!=null ? (transform.position - Target.transform.position).sqrMagnitude : -1);
				if(tempAtkKey != string.Empty)
				{
					SetAtkKey(tempAtkKey, "atkChain");
					AtkDecide = true;
					// A chained attack sets AtkDelay to 0. Attacks that react on landing are sent
					// straight to the director as a combo; the rest go through reqDoAtk as combos.
					monStats.AtkDelay = 0;

					if(atkData.Reaction_Type != Action.reactionType.None
					   &&	atkData.Reaction_Event == Action.reactionEvent.OnLanding)
					{
						//pre find class for atk
						Debug.Log("atk chain "+ AtkKey);
						monDirector.recAttack(Action.convertMonsterKeyToId(AtkKey) + extAtkKey, GetActSerialNumber(),Time.time,prefindtarget(monStats.MonAtk[AtkKey],0),true);
					}else{
						reqDoAtk(   type                ==       0 &&
							 atkData.Reaction_Side ==      0 &&
						     atkData.Reaction_Side ==  Action.reactionSide.Backward,true);

					}
					
					
				}else{
					
					applyAtkInterval(atkData.Delay);
				}
				
			}else if( !atkData.combo[0].ForceCombo? monStats.MonAtk[ atkData.combo[0].ActionID].CheckRange(Target!=null ? (transform.position - Target.transform.position).sqrMagnitude : -1)
			           											:  true){
				
				SetAtkKey(atkData.combo[0].ActionID, "atkChain");
				AtkDecide = true;
				monStats.AtkDelay = 0;

				if(atkData.Reaction_Type != Action.reactionType.None
				   &&	atkData.Reaction_Event == Action.reactionEvent.OnLanding )
				{
					//pre find class for atk
					
					monDirector.recAttack(Action.convertMonsterKeyToId(AtkKey) + extAtkKey, GetActSerialNumber(),Time.time,prefindtarget(monStats.MonAtk[AtkKey],0),true);
				}else{
					reqDoAtk(   type                ==       0 &&
					         atkData.Reaction_Side ==      0 &&
					     atkData.Reaction_Side ==  Action.reactionSide.Backward   ,true);
				}
				
			}else{

					applyAtkInterval(atkData.Delay);
			}
		}else{
			applyAtkInterval(atkData.Delay);
		}}
	}



	/// <summary>
	/// Ends the attack phase. The attack timer restarts and AtkDelay becomes Delay, so Fight waits
	/// Delay seconds before thinking of the next attack.
	/// </summary>
	protected void applyAtkInterval( float Delay)
	{
		AtkIntervalX.lastTime = Time.time;
		monStats.AtkDelay = Delay;
		
		AtkDecide = false;
		monDirector.atkFinish();
	}
	
	
	//return _NoAtkKey then ff
	public virtual string RandomAtkKey()
	{
		// "_NoAtkKey" is the sentinel for no eligible attack; thinkAtkRandom tests for it.
		string	sendAtkKey= "_NoAtkKey" ;
		
		// -1 marks a missing target, and no attack is chosen then.
		float dis = Target!=null ? (transform.position - Target.transform.position).sqrMagnitude : -1;


		tempRngAct = new List<DataBaseMonster.ActionData>();
		
		float totalChance = 0;
		
		if(dis > -1){
			monStats.MonAtk.ForEach_(
			atk =>
			{
				// An attack is eligible when its Chance is positive, the target is inside its min
				// and max range, its cooldown is over and it passes the fatal filter.
				if(atk.Value.Chance > 0 && checkRange(dis, atk.Value.State_minrange, atk.Value.State_maxrange) && atk.Value.CheckCoolDown(Time.time)
				   &&  checkFatal(atk.Value)
				   ){
					totalChance += atk.Value.Chance;
					
					tempRngAct.Add(atk.Value);
				}
			});
		}
		
		
		if(totalChance > 0){
			AtkDecide = true;
			MoveDecide = false;
			// Weighted pick by Chance. Example: A with 1 and B with 3 give a total of 4; a roll of
			// 2.5 is not below 1, so 1 is subtracted, and 1.5 is below 3, so B is chosen. Any
			// candidate commits to attacking and cancels movement.
			float tempTotalChance = UnityEngine.Random.Range(0, totalChance);
			
			for(int i = 0; i < tempRngAct.Count; i++){
				
				if(tempTotalChance < tempRngAct[i].Chance){
					return tempRngAct[i].actionKey;
				}
				tempTotalChance -= tempRngAct[i].Chance;
			}
		}
		
		return sendAtkKey;
	}

	/// <summary>
	/// For monsters that have fatal attacks, only fatal attacks pass while fatalInterval is ready,
	/// and only non-fatal ones pass otherwise.
	/// </summary>
	private bool checkFatal(DataBaseMonster.ActionData atk){
		if(monStats.havefatal)
		{
			if(monStats.fatalInterval.CheckWithoutUpdate(Time.time))
			{
				return atk.FatalAtk;
			}else{
				return ! atk.FatalAtk;
			}
		}
		return true;
	}
	
	
	public virtual void reqDoAtk(bool turnToFaceEnemyFlag, bool iscombo)//需要甚麼條件才能使用某類某套技能　or固定時間戳
	{
		
		#region AtkMoment
		// Any decided attack ends an ambush.
		if(State == States.Ambush && AtkDecide)
		{
			Debug.Log("rec ReqDoAtk During Ambush , Change State to Fight");
			StateChange(States.Fight);
		}
		#endregion

		// Combos skip ground and timer checks: the director receives the attack at once and the
		// attack timer restarts.
		if(iscombo){


			if(!monDirector.isJumping)
			if(turnToFaceEnemyFlag)
				turnToFaceEnemy();	
			monDirector.recAttack(Action.convertMonsterKeyToId(AtkKey) + extAtkKey, GetActSerialNumber(),Time.time,prefindtarget(monStats.MonAtk[AtkKey],0),iscombo);
			AtkIntervalX.lastTime = Time.time;
			return;

		}




		// With thinking disabled, the monster is controlled from outside. A decided attack is sent
		// as soon as it is grounded or flying near the ground, with a queued overwrite key
		// replacing AtkKey.
		if(!EnableThink  )
		{
		if(AtkDecide){
					// Keys missing from the monster's own MonAtk are looked up in the full attack
					// table of this monster id, which is only used to prefind targets.
					tempActData = (!monStats.MonAtk.ContainsKey(AtkKey) ? 
				                                          DataBase.AccessData<DataBaseMonster>(monDirector.MonId).monAllAtk[AtkKey] : monStats.MonAtk[AtkKey]);
			
		#region AtkMoment

					if(AtkDecide)
					if((iscombo ? true: (monDirector.unitControl.isGrounded || (monDirector.isFlyOnGround))))
					{
							AtkDecide = false;   								
							
							//apply atk overwrite 
							if(isOverWrite_NextAtk)
							{
								isOverWrite_NextAtk = false;
								monDirector.recAttack(Action.convertMonsterKeyToId(OverWrite_NextAtkKey) + extAtkKey, GetActSerialNumber(),Time.time,prefindtarget(tempActData,0),iscombo);
							}else{
								monDirector.recAttack(Action.convertMonsterKeyToId(AtkKey) + extAtkKey, GetActSerialNumber(),Time.time,prefindtarget(tempActData,0),iscombo);
							}
							
							AtkIntervalX.lastTime = Time.time;
						
					}
			
		#endregion

		}
			
			return;
		}

		if( State==States.Fight)
		{

			// Fight sends the decided attack only after AtkDelay has passed and the monster is
			// grounded. The decision and the timer are spent there, and the director gets the
			// attack only if AtkKey is in MonAtk.
			if(AtkDecide && AtkIntervalX.CheckWithoutUpdate(Time.time, monStats.AtkDelay)  )
			{
            	tempActData = (!monStats.MonAtk.ContainsKey(AtkKey) ? 
				                                          DataBase.AccessData<DataBaseMonster>(monDirector.MonId).monAllAtk[AtkKey] : monStats.MonAtk[AtkKey]);


		#region AtkMoment

						if(!monDirector.isJumping)
						if(turnToFaceEnemyFlag)
							turnToFaceEnemy();
						
						if(AtkDecide)
							if(monDirector.unitControl.isGrounded || (monDirector.isFlyOnGround)){

								AtkDecide = false;   							
						if(monStats.MonAtk.ContainsKey(AtkKey))
						{
							//apply atk overwrite 
							if(isOverWrite_NextAtk)
							{
								isOverWrite_NextAtk = false;
								monDirector.recAttack(Action.convertMonsterKeyToId(OverWrite_NextAtkKey) + extAtkKey, GetActSerialNumber(),Time.time,prefindtarget(tempActData,0),iscombo);
							}else{
								monDirector.recAttack(Action.convertMonsterKeyToId(AtkKey) + extAtkKey, GetActSerialNumber(),Time.time,prefindtarget(tempActData,0),iscombo);
							}
						}
						AtkIntervalX.lastTime = Time.time;
					}
			
		#endregion

			}
		
		}
		else
		{

			// Outside Fight, only attacks chosen by thinkAtkInterval are sent, still only on the
			// ground.
			if(isAtkInterval)
			{
				#region AtkMoment
				if((iscombo ? true: (monDirector.unitControl.isGrounded || (monDirector.isFlyOnGround))))
				{
					tempActData = (!monStats.MonAtk.ContainsKey(AtkKey) ? 
				                                          DataBase.AccessData<DataBaseMonster>(monDirector.MonId).monAllAtk[AtkKey] : monStats.MonAtk[AtkKey]);

					AtkDecide = false;
					isAtkInterval = false;
					if(!monDirector.isJumping)
					if(turnToFaceEnemyFlag && Target!= null)
						turnToFaceEnemy();

					Debug.Log(AtkKey);
					monDirector.recAttack(Action.convertMonsterKeyToId(AtkKey) + extAtkKey, GetActSerialNumber(),Time.time,prefindtarget(tempActData,0),iscombo);
					AtkIntervalX.lastTime = Time.time;
				}
				#endregion
			}
			
		}
	}

	/// <summary>
	/// Builds "onceEffects#triggerEffects". Each list is comma-separated, and "na" stands for a
	/// system effect, an empty name or a missing list. Every other effect is spawned, asked to
	/// preFindTarget and destroyed at once. Example: once effects ["a", "sysEfx1"] and no trigger
	/// effects give "&lt;result for a&gt;,na#na".
	/// </summary>
	public string prefindtarget(DataBaseMonster.ActionData tempAtk, float chargeRate)
	 {
		string str=string.Empty;
		if(tempAtk.haveEfx_once)
		 {
			for(int i=0;i< tempAtk.Efx_Once.Length;i++)
			 {
				if(tempAtk.Efx_Once[i].Contains("sysEfx"))
				{
					str+= (i>0?",":string.Empty)+ "na";
				}else{

				
				str+= (i>0?",":string.Empty);
				if(tempAtk.Efx_Once[i] != string.Empty)
				{
					SkillControl CSkillControl = monDirector.actLoadEfx_SkillControl(tempAtk.Efx_Once[i],Vector3.zero);
					str += CSkillControl.preFindTarget(chargeRate,monDirector.team);
					GameObject.Destroy(CSkillControl.gameObject);
				}else
					str+= "na";

			}
		
			 }
		}else
		{
			str+= "na";
		}
		str += "#";
		 
		if(tempAtk.haveEfx_trig)
		 {
			for(int i=0;i< tempAtk.Efx_Trigger.Length;i++)
			 {
				if(tempAtk.Efx_Trigger[i].Contains("sysEfx"))
				{
					str+= (i>0?",":string.Empty)+ "na";
				}else{
				
				str+= (i>0?",":string.Empty);
				if(tempAtk.Efx_Trigger[i] != string.Empty)
				{
					SkillControl CSkillControl = monDirector.actLoadEfx_SkillControl(tempAtk.Efx_Trigger[i],Vector3.zero);
					str += CSkillControl.preFindTarget(chargeRate,monDirector.team);
					GameObject.Destroy(CSkillControl.gameObject);
				}else
					str+= "na";
				
			}
			
			 }
		}else
		{
			str+= "na";
		}
		return str;
	}
	
	//Atk Key Set By thinkAtk
	//AtkKey followed by DecideAtk
	public void SetAtkKey(string nAtkKey , string note)
	{
		// Ignored while an overwrite attack is queued, so the queued key is not replaced.
		if(!isOverWrite_NextAtk)
		{
			
			//turn to face enemy
			if(!monStats.StaticMonster  // had  overrride turn enemy monster
		   || ( monStats.StaticMonster && !monStats.StaticMonsterFaceToCenter ) )
			{
				// Normal monsters use the key unchanged. Static monsters that face the center
				// shift the action id by 200 when the target is behind them, and by 100 when it is
				// in front or absent.
				AtkKey = nAtkKey;
				extAtkKey= 0;
			}else{  //overwrite
				AtkKey = nAtkKey;
				if(Target!=null)
				if(!checkTargetFwOnly(Target.transform.position))
				{
					extAtkKey = 200;
				}else{
					extAtkKey = 100;
				}
				else{
					extAtkKey = 100;
				}
			}
			if(AtkKey != String.Empty)
			{
				if(note == "atk interval")
				{
					DebugX.LogWarning("interval atk "+ AtkKey);
				}
			}
		}
	}
	public void OverWrite_NextAtk(string nAtkKey)
	{
		isOverWrite_NextAtk = true;
		OverWrite_NextAtkKey = nAtkKey;
	}
	
	/// <summary>
	/// While acting or airborne, the attack is queued as the next overwrite. On the ground it is
	/// queued only if another is already queued; otherwise it is decided at once.
	/// </summary>
	public void OverWrite_ForeceAtk(string nAtkKey)
	{
		if(monDirector.isActing)
		{
			OverWrite_NextAtk(nAtkKey);
			DebugX.Log("oveerWriteNext Atk");
		}else if(monDirector.unitControl.isGrounded||monDirector.isFlyOnGround){
			if(isOverWrite_NextAtk)
			{
				OverWrite_NextAtk(nAtkKey);
				DebugX.Log("oveerWriteNext Atk");
			}else{
				DebugX.Log("Atk");
				AtkDecide = true;
				SetAtkKey(nAtkKey,"OverWrite AtkKey ");
			}
		}else{
			DebugX.Log("oveerWriteNext Atk");
			OverWrite_NextAtk(nAtkKey);
		}
	}
	
	

	
	


	#region obst feedback
	public void checkAtkObst()
	{
		// For actions with this option, an attack whose clip moves but whose body makes no
		// progress for 0.5 s is ended early. The next check is pushed 1 s out and thinking comes
		// sooner. This shares moveLastPos with reqDoMove.
		if(monDirector.actData.Option_ForceEndObst)
		{
			if(VectorX.stayInRange(moveLastPos, transform.position,0.01f)  && monDirector.getClipMoveSpeed()!=0)
			{
				if(moveAtkLastTimeX.CheckWithoutUpdate(Time.time))
				{
					moveAtkLastTimeX.lastTime = Time.time  +  1f;
					ThinkIntervalX.lastTime = Time.time  -  1f;
					
					monDirector.monAnimation.ForceAtkEnd();
				}
			}else{
				moveLastPos = transform.position;
				moveAtkLastTimeX.lastTime = Time.time;
			}
			
		}
		
	}
	#endregion







	
	//------------------ AI State -----
	protected virtual void recTrigger(AITrigger.TriggerData data)
	{
		// A trigger applies only in the states it lists. While an action plays, it is replayed
		// after the action ends; struck triggers only raise StuckTrigger.
		if(data.TrigWhen.Contains (State)){

			if(data.isStruckTrigger)
			{
				//額外判定才trigger
				StuckTrigger=true;

			}else if(monDirector.isActing){
				StartCoroutine (waitResendTrig(data));

			}else{


				applyTrigger( data);

			}
			
			if(data.DisableAtk)TriggerDisableAtk();
		}
	}

	void applyTrigger(AITrigger.TriggerData data){

		// Flyers take only the first matching option among fly-through, jump and pass-floor.
		// Walkers can both jump and pass the floor, and either one sets triggerPassFloor. The move
		// type applies in both cases.
		if(monDirector.monStats.FlyAble)
		{

			if(data.isFlyThrough) TriggerFlyThrough();
			else
			if(data.Jump) TriggerJump();
			else
			if(data.PassFloor) TriggerPassFloor();
	
		}else{
			if(data.Jump)
			{
				TriggerJump();
				triggerPassFloor = true;
			}
			if(data.PassFloor)
			{
				TriggerPassFloor();
				triggerPassFloor = true;
			}

		}
		switch(data.MoveType)
		{
		case AITrigger.MoveTypes.StopMove:
				TriggerStopMove();
				break;
			case AITrigger.MoveTypes.MoveL:
				TriggerMove(data,-1);
				break;
			case AITrigger.MoveTypes.MoveR:
				TriggerMove(data,1);
				break;
		}

	}


	public IEnumerator waitResendTrig(AITrigger.TriggerData data)
	{
		// Polls once per physics step until the action ends, then applies the trigger unchanged.
		while(monDirector.isActing)
		{
			yield return new WaitForFixedUpdate();

		}
		applyTrigger(data);

	}


	protected void recOffSetArea(AIOffsetArea.OffsetData nData)
	{
		isOutSideArea = true;
		OffsetData = nData;
	}



	//---------------ACT6 Trigger--------

	protected void TriggerJump()
	{
		// All trigger actions share TriggerDelayX (2 s). Because TriggerMove stamps it, other
		// triggers are ignored for 2 s after a trigger move.
		if(TriggerDelayX.CheckWithoutUpdate(Time.time)
		   && !monDirector.isActing
		   &&!monDirector.isHurting
		   )
		{
			JumpDecide = true;
		}
	}
	
	protected void TriggerPassFloor()
	{
		if(TriggerDelayX.CheckWithoutUpdate(Time.time)
		   && !monDirector.isActing
		   &&!monDirector.isHurting
		   )
		{	
			PassFloorDecide = true;
		}
	}
	
	protected void TriggerMove(AITrigger.TriggerData data,int nmonveScrollDir)
	{

		if(TriggerDelayX.CheckWithoutUpdate(Time.time)
		   && !monDirector.isActing
		   && !monDirector.isHurting
		   )
		{
			MoveDecide = true;
			moveScrollDirection= nmonveScrollDir;
			// cause ai interval move , cause combo crush
			isOverWrite_MoveToTarget = true;
			// The move is locked as an overwritten target MoveRange units along the forced
			// direction. The run flag follows the trigger only if the monster can run.
			setMoveTarget(transform.position + monDirector.moveWorldDirection * moveScrollDirection * data.MoveRange,"move from trigger");
			if(monStats.MoveMaxAble)
				isMoveMax = data.isMovingMax;
			// Stamping both timers delays the next think and the next trigger by a full interval,
			// so the forced move is not replaced at once.
			TriggerDelayX.lastTime =Time.time;
			ThinkIntervalX.lastTime = Time.time;

			if(data.MoveAddForce!=0)
			{
				monDirector.MoveAddForce=data.MoveAddForce;
				StartCoroutine(AddForce(data));
			}
		}
	}
	
	protected IEnumerator AddForce(AITrigger.TriggerData data)
	{
		//curve

		if(data.MoveAddForceCurve.keys.Length>0)
		{

			// With a curve, the force follows it against the time since the trigger until
			// TriggerDelayX.lastTime plus the curve's length; without a curve, it is constant for
			// one trigger interval. In both cases it ends at 0.
			while(Time.time <= TriggerDelayX.lastTime + data.MoveAddForceCurve.length)
			{
				monDirector.MoveAddForce =	data.MoveAddForceCurve.Evaluate(Time.time - TriggerDelayX.lastTime);
				yield return new WaitForFixedUpdate();
			}
		}else{
		//comp
			monDirector.MoveAddForce =	data.MoveAddForce;
			yield return new WaitForSeconds(TriggerDelayX.interval);
		}
		monDirector.MoveAddForce=0;
		
	}
	
	//+stay
	protected void TriggerStopMove()
	{
		if(TriggerDelayX.CheckWithoutUpdate(Time.time))
		{
			MoveDecide = false;
			reqStopMove("Stop Trigger");
		}
	}
	
	protected void TriggerDisableAtk()
	{

	}
	
	
	protected void recTriggerEnableAtk()
	{
		
	}

	
	protected void TriggerFlyThrough()
	{

		// Fly-through lasts one trigger interval; removeFlyThrough turns it off.
		monDirector.isFlyThrough=true;


		StartCoroutine(removeFlyThrough());

	}
	
	protected void recTriggerDisable()
	{
		StuckTrigger=false;
		triggerJump = false;
		triggerPassFloor= false;
	}
	
	protected IEnumerator removeFlyThrough(){

		yield return new WaitForSeconds(TriggerDelayX.interval);
		monDirector.isFlyThrough=false;
	}
	public int GetActSerialNumber()
	{
		
		// Yields 200, 300 and so on up to 99900; reaching 100000 restarts at 100. The director's
		// uniqueId is added, so a monster with id 5 gets 205 first.
		actCurrentSerialNumber+=100;
		if(actCurrentSerialNumber>=100000)
		{
			actCurrentSerialNumber=100;
		} 
		return monDirector.uniqueId + actCurrentSerialNumber;
		
	}
	

	protected void checkOutside()
	{
		if(isOutSideArea){
			OutSideDir = VectorX.ClampYtoZero(transform.position - OffsetData.OffsetPoint);
			
			
			if(chkOutsideArea())
			{
				// Outside its area, the monster runs with a chance that grows with distance: it
				// runs if the squared distance is at least a random fraction of OffsetRange
				// squared. Example: range 4 and distance 2 give 4 ≥ r·16, which holds 25% of the
				// time.
				if(OutSideDir.sqrMagnitude >= (UnityEngine.Random.value * OffsetData.OffsetRange * OffsetData.OffsetRange))
				isMoveMax=true;
			}
		}
	}
	
	
	
	
	//------ AI Information----
	

	protected  bool checkTargetFw(Vector3 nTarget)
	{
		// In front means within 60 degrees of the last move direction (dot product above 0.5), or
		// within 0.1 horizontally.
		return Vector3.Dot(monDirector.moveWorldDirection * monDirector.moveScrollDirectionLast  , VectorX.DirectionYtoZero(transform.position,nTarget))> 0.5f
			|| VectorX.ClampYtoZero(nTarget - transform.position).sqrMagnitude < 0.1f*0.1f;
	}

	protected  bool checkTargetFwOnly(Vector3 nTarget)
	{
		// True for anything not behind the last move direction, including targets exactly at the
		// side.
		return Vector3.Dot(monDirector.moveWorldDirection * monDirector.moveScrollDirectionLast  , VectorX.DirectionYtoZero(transform.position,nTarget))>=0;
	}

	
	
	
	protected  bool checkTargetBw(Vector3 nTarget)
	{
		return Vector3.Dot(monDirector.moveWorldDirection * -monDirector.moveScrollDirectionLast  , VectorX.DirectionYtoZero(transform.position,nTarget))> 0.5f
			|| VectorX.ClampYtoZero(nTarget - transform.position).sqrMagnitude < 0.1f*0.1f;
	}
	
	
	/// <summary>
	/// The angle arguments are dot products, not degrees: above 0.5 means within 60 degrees. A
	/// squared distance below 0.1 passes at any angle.
	/// </summary>
	protected bool checkDetectAngleFw(float fwAngle, float Distance)
	{
		return fwAngle > 0.5f || Distance < 0.1f;
	}
	
	
	
	protected bool checkDetectAngle(float fwAngle, float bwAngle, float Distance)
	{
		return fwAngle > 0.5f || bwAngle > 0.5f || Distance < 0.1f;
	}
	protected bool checkDetectAngle(float fwAngle, float bwAngle)
	{
		return fwAngle > 0.5f || bwAngle > 0.5f;
	}	
	
	/// <summary>
	/// Passes any target below the monster, and any target above it by at most DetectHighLimit.
	/// </summary>
	protected bool checkDetectHightUp(Vector3 TargetHigh)
	{
		return TargetHigh.y - transform.position.y <= monStats.DetectHighLimit;
	}
	
	protected bool checkDetectHightDown(Vector3 TargetHigh)
	{
		return transform.position.y - TargetHigh.y <= monStats.DetectHighLimit + (!monStats.FlyAble ? 0 :  monStats.FlyHigh);
	}

	public bool chkAbnormalAtk(){

		return   chkCurrentAbnormal(AbnormalDisAtk);

	}
	/// <summary>
	/// These overloads ask whether a given state belongs to the blocking list, not whether the
	/// monster currently has it.
	/// </summary>
	public bool chkAbnormalAtk(AbnormalState.states Abnormal){
		
		bool res=false;


		ExMethode.ForEach_(AbnormalDisAtk, abs=>{
			if(abs == Abnormal){ res = true;}
		});

		return res;
	}
	public bool chkAbnormalMove(){

		return   chkCurrentAbnormal(AbnormalDisMove);

	}
	
	public bool chkAbnormalMove(AbnormalState.states Abnormal){

		bool res = false;
		ExMethode.ForEach_(AbnormalDisMove, abs=>{
			if(abs == Abnormal){ res = true;}
		});
		return res;
	}
	public bool chkAbnormalRun(){
		
		return   chkCurrentAbnormal(AbnormalDisRun);

	}

	
	public bool chkAbnormalRun(AbnormalState.states Abnormal){
		bool res=false;

		ExMethode.ForEach_(AbnormalDisRun, abs=>{
			if(abs == Abnormal){ res = true;}
		});

		return res;
	}


	public bool chkAbnormalJump(){
		
		return   chkCurrentAbnormal(AbnormalDisJump);
		
	}
	

	public bool chkAbnormalPassDown(){
		
		return   chkCurrentAbnormal(AbnormalDisPassDown);
		
	}
	



	
	/// <summary>
	/// abnormalStates is keyed by the int value of the state.
	/// </summary>
	public  bool chkCurrentAbnormal(AbnormalState.states[] Abnormal)
	{
		bool res=false;
		for(int i=0;i<Abnormal.Length;i++)
		{
			if(monDirector.monStats.abnormalStates.ContainsKey((int)Abnormal[i]))
				res=true;
		}

		return res;
	}



	
	
	/// <summary>
	/// Accepts targets within 60 degrees of either end of the move axis, or very close ones.
	/// Example: with the axis along x, a flat direction of (1,0,1) gives a dot product of 0.707 and
	/// passes, while (0.3,0,1) gives 0.29 and passes only when very close.
	/// </summary>
	public virtual bool checkDetectAngleAndHigh(Vector3 Dir, Vector3 TargetPos){
		
		return (checkDetectHightUp(TargetPos) || checkDetectHightDown(TargetPos)) &&
			checkDetectAngle( Vector3.Dot(monDirector.moveWorldDirection, Dir.normalized) ,
			                 Vector3.Dot(-monDirector.moveWorldDirection, Dir.normalized),Dir.sqrMagnitude);
	}
	
	public virtual bool checkDetectAngleFwAndHigh(Vector3 Dir, Vector3 TargetPos){

		return (checkDetectHightUp(TargetPos) || checkDetectHightDown(TargetPos)) &&
			checkDetectAngleFw( Vector3.Dot(monDirector.moveWorldDirection, Dir.normalized) ,Dir.sqrMagnitude);
	}
	//Change State//
	public virtual void StateChange(States newState){

		// StatePrev is overwritten on every call, so calling again with the same state makes State
		// equal to StatePrev.
		StatePrev = State;
		State = newState;
		
		switch(newState)
		{
		// Patrol clears the target and the detection flag and re-rolls AtkDelay to 0.3–0.5 s on
		// every call. The think timer, the think interval, the pending attack and the attack key
		// are reset only when the state actually changes.
		case States.Patrol:
			if(State!=StatePrev)
			{
				ThinkIntervalX.Reset();
				ThinkInterval = ThinkPatrolInterval;
				AtkDecide = false;
			}
			
			SetTargetPlayer(null," Cancel target "
						+" cause shange state to Partrol ");
			DetecteEnemy = false;
			
			monDirector.monStats.AtkDelay = UnityEngine.Random.Range(0.3f,0.5f);
			
			if(StatePrev != States.Patrol)
			{
				SetAtkKey(string.Empty,"State Change Clear Atk Key");
			}
			break;
			
		// Chase keeps its target but also re-rolls AtkDelay; a real change resets the think timer
		// and the pending attack.
		case States.Chase:
			if(State!=StatePrev)
			{
				ThinkIntervalX.Reset();
				ThinkInterval = ThinkChaseInterval;
				AtkDecide = false;
			}

			monDirector.monStats.AtkDelay = UnityEngine.Random.Range(0.3f,0.5f);
			
			if(StatePrev != States.Chase)
			{
				SetAtkKey(string.Empty,"State Change Clear Atk Key");
			}
			break;
			
		case States.Fight:
			
			// Entering Fight moves toward the near side of the target unless an overwritten move
			// is active. ThinkInterval becomes 0.2 s on every call.
			if(StatePrev!=State)
			{


				if(!isOverWrite_MoveToTarget)
				{
					MoveTarget = getOffsetPosFromChar();
				}
				ThinkIntervalX.Reset();
			}
			
			ThinkInterval = ThinkFightInterval;
			break;
			
		// Ambush and SpecEvent, and the states without a case, only change State and keep the
		// previous ThinkInterval.
		case States.Ambush:
			break;
		case States.SpecEvent:
			break;
			}
	}


	protected bool checkUnderLandPassBottom(Vector3 targetPos)
	{
		RaycastHit hit;
		bool passable = false;
		// Casts from just above the point down 1 unit on the land layers; only the first land hit
		// counts, and it must allow passing from below.
		if(Physics.Raycast(targetPos + Vector3.up*0.05f, Vector3.down, out hit, 1f, LayerMaskX.land()))
		{
			LandControl land = hit.transform.GetComponent(typeof(LandControl)) as LandControl;
			if(land != null && land.passableBottom)
				passable = true;
		}
		return passable;
	}

	protected bool checkUnderLandPassFloor(Vector3 targetPos)
	{
		RaycastHit hit;
		bool passable = false;
		if(Physics.Raycast(targetPos + Vector3.up*0.05f, Vector3.down, out hit, 1f + (!monStats.FlyAble ? 0 : monStats.FlyHigh), LayerMaskX.land()))
		{
			LandControl land = hit.transform.GetComponent(typeof(LandControl)) as LandControl;
			if(land != null && land.passableFloor)
				passable = true;
		}
		return passable;
	}

	/// <summary>
	/// Compares squared values so no square root is needed. Example: a squared distance of 9 with
	/// range 2–4 passes, because 4 ≤ 9 ≤ 16.
	/// </summary>
	protected bool checkRange(float sqrDis, float minRange, float maxRange)
	{
		return sqrDis >= minRange * minRange && sqrDis <= maxRange * maxRange;
	}

	public virtual void turnToFaceEnemy()
	{
		if(Target!=null)
		{
			// A dead zone of ±0.05 leaves the facing unchanged when the target is almost directly
			// across the move axis.
			if(Vector3.Dot(monDirector.moveWorldDirection, VectorX.DirectionYtoZero(transform.position, Target.transform.position)) > 0.05f)
			{
				moveScrollDirection = 1;
				monDirector.recTurn(1);
			}else if(Vector3.Dot(monDirector.moveWorldDirection, VectorX.DirectionYtoZero(transform.position, Target.transform.position)) < -0.05f)
			{
				moveScrollDirection = -1;
				monDirector.recTurn(-1);
			}
		}
	}

	protected Vector3 getOffsetPosFromChar()
	{
		return getOffsetPosFromChar(DistanceFromPlayer);
	}

	/// <summary>
	/// Picks a point dis away from the target along the target's own facing, on the monster's side.
	/// Example: a target at x=10 facing +x with the monster at x=5 gives x=9.6; the monster at x=15
	/// gives 10.4. Without a target, it returns a point 2 units ahead with Y unchanged.
	/// </summary>
	protected Vector3 getOffsetPosFromChar(float dis)
	{
		if(Target==null)
		{
			return transform.position + monDirector.moveWorldDirection * monDirector.moveScrollDirectionLast * 2f;
		}
		Vector3 dirToTarget = VectorX.DirectionYtoZero(transform.position, Target.transform.position);
		float offset = Vector3.Dot(dirToTarget, Target.moveWorldDirection) > 0 ? -dis : dis;
		return VectorX.ClampYtoZero(Target.transform.position + Target.moveWorldDirection * offset);
	}
	
	protected  float getmoveScrollDirectionFromDirection(Transform local,Transform target)
	{
		// Vector3.Normalize of a zero vector is zero, so coincident positions give +1.
		return  Vector3.Dot(Vector3.Normalize(target.position -local.position) , monDirector.moveWorldDirection) >= 0 ? 
			1 : -1;
	}
	
	
	protected  float getmoveScrollDirectionFromDirection(Vector3 local,Vector3 target)
	{
		return  Vector3.Dot(Vector3.Normalize(target - local) , monDirector.moveWorldDirection) >= 0 ? 
			1 : -1;
	}
	
	protected  float getmoveScrollDirectionFromDirection(Vector3 direction)
	{
		return  Vector3.Dot(direction , monDirector.moveWorldDirection) >= 0 ? 
			1 : -1;
	}
	
	protected bool chkOutsideArea()
	{	
		OutSideDir = VectorX.ClampYtoZero(transform.position - OffsetData.OffsetPoint);
		
		// Stays outside while the offset from the area point lies on OffsetDir's side or within 3
		// units; otherwise the outside flag is cleared.
		if( getmoveScrollDirectionFromDirection(OutSideDir) == OffsetData.OffsetDir)
		{
			return true;
		}else 
		if(OutSideDir.sqrMagnitude <= 3 * 3)
		{
			return true;
		}else{
			isOutSideArea = false;
			return false ; 
		}
		
		
	}
	
	
	/// <summary>
	/// Throttled by ConditionIntervalX. Hit, critical and dealt-hit flags and their counters reset
	/// once a second has passed since the last such event.
	/// </summary>
	public void checkConditionWhenInterval(){
		//AI OverWrite condition
		if(ConditionIntervalX.Check(Time.time)){
			monStats.monCondition.CheckAllCondition(monStats,AICondition.CheckWhens.Interval, true);


			if(monStats.ReciveAHit && Time.time - monStats.ReciveHitLastTime >= 1)
			{
				monStats.ReciveAHit = false;
				monStats.ReciveHitCount = 0; 
			}
			if(monStats.ReciveACri  && Time.time - monStats.ReciveCriLastTime >= 1)
			{
				monStats.ReciveACri = false;
				monStats.ReciveCriCount = 0; 
			}
			if(monStats.DoAHit && Time.time - monStats.DoHitLastTime >= 1)
			{
				monStats.DoAHit = false;
				monStats.DoHitCount = 0; 
			}


		}


	}
	public void checkConditionWhenChangeTarget(){
		//AI OverWrite condition
		monStats.monCondition.CheckAllCondition(monStats,AICondition.CheckWhens.ChangeTarget,true);
	}


	public void StuckInAir(){
		if(VectorX.stayInRange(moveLastPos, transform.position,0.01f))
		{
			// An airborne monster that stays still past the stuck window gets the stuck reaction
			// and a new patrol move. The timer is not restarted, so this repeats on every think
			// tick until it moves.
			if(moveLastTimeX.CheckWithoutUpdate(Time.time))
			{
				DetectStuck();
				thinkMoveWhenPatrol();
			}

		}else{
			moveLastPos = transform.position;
			moveLastTimeX.lastTime=Time.time;
		}
	}
	//-------------- AI 反應

	public void thinkRecDamage(){
		// A hit with no detected enemy makes the monster chase ChaDirector.main with a 3.5 s
		// chase-out window. Otherwise it answers at once with a random attack and checks RudeAtk
		// with rudeAtk raised only during that check.
		if(EnableThink && stateExcpection()){
			if(!DetecteEnemy)
			{
				SetTargetPlayer(ChaDirector.main ,"move to Atkker" , true, 3.5f);
				StateChange(States.Chase);

			}else{
				
				thinkAtkRandom();
				monStats.rudeAtk = true;
				monStats.monCondition.CheckCondition(monStats, AICondition.Conditions.RudeAtk);
				monStats.rudeAtk = false;
			}

		}
	}
	

	///for debug/AI Control
	
	public void dummyAtk(string nAtkKey)
	{
		DebugX.Log("dummy atk "+ nAtkKey+" "+monDirector.uniqueId);
		monDirector.moveScrollDirection = monDirector.moveScrollDirectionLast;
		monDirector.actScrollDirection = monDirector.moveScrollDirectionLast;
		// Clears the overwrite flag so that SetAtkKey accepts the key; the next reqDoAtk sends it.
		isOverWrite_NextAtk = false;
		SetAtkKey(nAtkKey, "dummy atk");
		AtkDecide = true;
	}
	public void dummyFail(string nAtkKey)
	{
	}
	/// <summary>
	/// Clears every motion and status flag on the director, returning it to a neutral state.
	/// </summary>
	public void dummyReset()
	{
		monDirector.isActing = false;
		monDirector.isBouncing = false;
		monDirector.BounceStyle = 0;
		monDirector.isCharging = false;
		monDirector.isFalling = false;
		monDirector.isHurting = false;
		monDirector.isJumping = false;
		monDirector.isMoving = false;
		monDirector.isWaiting = false;
	}
	
	public void dummyArmorBreak()
	{
		for(int i=0;i<monDirector.monDamageControl.ExtendNode.Length;i++)
		{
			monDirector.monDamageControl.ExtendNode[i].Stript(-transform.forward);
		}
	}
	
	public void dummyArmorRecover()
	{
		for(int i=0;i<monDirector.monDamageControl.ExtendNode.Length;i++)
		{
			monDirector.monDamageControl.ExtendNode[i].Recover();
		}
	}
	
	public void dummyTurn(int dir)
	{
		monDirector.recTurn(dir);
	}
	
	public virtual void dummyMove(int moveType)//moveTo avalible 
	{
		// Type 0 stops, type 1 walks and type 2 runs toward a point 5 units along
		// transform.forward. It passes x and z, while reqDoMove passes the target x and 0.
		Vector3 vecTarget = transform.position + transform.forward * 5f;
		
		switch(moveType)
		{
		case 0:
			monDirector.recMoveStop(transform.position.x,transform.position.z);
			break;
		case 1:
			monDirector.recMove((int)monDirector.moveScrollDirectionLast ,false,vecTarget.x,vecTarget.z);
			break;
		case 2:
			monDirector.recMove((int)monDirector.moveScrollDirectionLast ,true,vecTarget.x,vecTarget.z);
			break;
		}
		
	}
	//for debug/AI Control
}
