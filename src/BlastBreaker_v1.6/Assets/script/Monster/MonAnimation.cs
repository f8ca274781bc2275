/*
 * Drives a monster's legacy Animation component and keeps a `state` value that mirrors the motion
 * being shown. At startup, clips are sorted onto layers by name. Action methods set `state` and
 * `currentClip`, cross-fade the clip, and often start a coroutine that fires when the clip ends.
 * Each such coroutine captures a callback id and acts only if `currentCallbackId` still matches,
 * so any newer action cancels older timed follow-ups. Attack callbacks hand control back to
 * `monDirector` and `monAI` to chain, finish, set attack intervals or return to idle. The hitbox
 * coroutines save the damage-receiving flags, switch them off for a while and then restore them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("BlastBreaker/Unit/Monster/Animation")]
public class MonAnimation : MonoBehaviour
{
    public MonDirector monDirector;
    public MonAI monAI;
    public Animation myAnimation;

    /// <summary>
    /// 일반 동작 블렌딩 시간입니다.
    /// </summary>
    float timeBlendAnim = 0.2f;

    /// <summary>
    /// Cross-fade length used when starting attack clips and attack end clips.
    /// </summary>
    public float fadeInAtk = 0.1f;

    /// <summary>
    /// 애니메이션 인덱스의 스트링 키값.
    /// </summary>
    public Dictionary<string, int> atkAnimationString2Int = new Dictionary<string,int>();

    /// <summary>
    /// 애니메이션의 키값 인덱스를 스트링으로 변경.
    /// </summary>
    public Dictionary<int, string> atkAnimationInt2String = new Dictionary<int,string>();

    /// <summary>
    /// 연계 발생 시점.
    /// </summary>
    public Dictionary<string, float> atkAnimationChainTriggerTime = new Dictionary<string, float>();

    /// <summary>
    /// 미리 선행되어 발생해야하는 행동(degree리스트).
    /// </summary>
    public Dictionary<string, float> atkAnimationPreAtkTriggerTime = new Dictionary<string, float>();

    /// <summary>
    /// 행동 이펙트 (이펙트 연출 시간)
    /// </summary>
    public Dictionary<string, float> actEfxTriggerTime = new Dictionary<string, float>();

    /// <summary>
    /// Read by most action methods to decide whether to restart, skip or redirect a clip. It is
    /// also checked by the timed callbacks before they act.
    /// </summary>
    public states state = states.Idle;
    public states stateSyncPrev;
    public string currentClip_ = string.Empty;
    /// <summary>
    /// Setting a clip also stamps `StartAnimTime` and loads that clip's motion curve for this
    /// monster's id. If the lookup throws, for example because the clip has no curve entry, only a
    /// warning is logged and `CurrentAnimCurve` keeps its previous value.
    /// </summary>
    public string currentClip {
        set {
            StartAnimTime = Time.time;
            currentClip_ = value;
            try{
                CurrentAnimCurve = DataBase.AccessData<DataBaseMonster>(monDirector.MonId).MonMontionCurve[currentClip_];
            }catch{
                Debug.LogWarning("no current clip "+currentClip_);
            }
        }
        get { return currentClip_; }
    }
    /// <summary>
    /// Time the current clip was set. `Atk` moves it back by the skipped pre-attack time, so
    /// elapsed time since this value matches the clip's playback time.
    /// </summary>
    public float StartAnimTime;
    public UnitMotionCurve CurrentAnimCurve;

    /// <summary>
    /// Cancellation token for timed callbacks. Each new action bumps it through
    /// `getCurrentCallbackId`, and coroutines compare it with the value they captured.
    /// </summary>
    public int currentCallbackId;
    public bool syncLandingFlag;
    public string syncLandingClipName = string.Empty;
    public bool syncLandingEfxFlag;
    public string[] syncLandingEfxData = new string[]{};
    /// <summary>
    /// Weight given to `JumpMid` in `jump`; the remainder goes to `JumpUp` or `JumpDown`.
    /// </summary>
    float tempBlendF;

    /// <summary>
    /// Set on every full `Atk` call, so a plain attack clears them to empty strings.
    /// </summary>
    public string skillSystemSrl = string.Empty;
    public string skillSystemActSrl = string.Empty;

    public enum bounceDirections
    {
        Forward,
        Back
    }

    public enum states
    {
        //기본
        Idle = 0,
        Ambush = 1,

        //이동
        RunMin = 10,
        RunMax = 11,
        Turn_L = 12,
        Turn_R = 13,

        //자력부상
        JumpStart = 20,
        Jump = 21,
        JumpUp = 22,
        JumpMid = 23,
        JumpDown = 24,
        JumpEnd = 25,


        //전투
        Attack = 30,
        HurtGround = 50,
        HurtAir = 51,
        BounceForward = 52,
        BounceBack = 53,
        FallBack = 54,
        FallForward = 55,
        CrushBack = 56,
        CrushForward = 57,

        //타격부상
        Pull = 60,
        Raise = 61,
        RaiseEnd = 62,

        //기상 
        AwakeForward = 71,
        AwakeBack = 72,

        //사망
        Dead = 100
    }

    /// <summary>
    /// Caches the Animation component on this GameObject; every other method depends on it.
    /// </summary>
    void Awake(){
        myAnimation = GetComponent<Animation>();
    }

    /// <summary>
    /// Assigns each clip a layer from substrings of its name; in the legacy system, higher layers
    /// take weight before lower ones. The later checks override the first chain. "JumpLand" gets 11
    /// and other Jump clips 10. An "Atk" or "ActSkill" clip with an underscore, such as "Atk01_2",
    /// gets 31, otherwise 30. Clips matching no rule keep their default layer.
    /// </summary>
    void Start()
    {
        foreach (AnimationState animState in myAnimation)
        {
            if (animState.name.Contains("ActIdle"))
            {
                animState.layer = 1;
            }
            else if (animState.name.Contains("ActHurt"))
            {
                animState.layer = 40;
            }
            else if (animState.name.Contains("ActBounce"))
            {
                animState.layer = 55;
            }
            else if (animState.name.Contains("ActFall"))
            {
                animState.layer = 60;
            }
            else if (animState.name.Contains("ActAwake"))
            {
                animState.layer = 70;
            }
            else if (animState.name.Contains("ActDead"))
            {
                animState.layer = 100;
            }

            if (animState.name.Contains("Turn"))
            {
                animState.layer = 6;
            }

            if (animState.name.Contains("MoveRun"))
            {
                animState.layer = 5;
            }

            if (animState.name.Contains("Jump"))
            {
                if (animState.name.Contains("Land")) { animState.layer = 11; }
                else                                 { animState.layer = 10; }
            }
            
            if (animState.name.Contains("Atk") || animState.name.Contains("ActSkill"))
            {
                if (animState.name.Contains("_")) { animState.layer = 31; }
                else                              { animState.layer = 30; }
            }
        }
        // Keeps the run clips on layer 5 in step so cross-fading between MoveRunMin and MoveRunMax
        // does not jump phase.
        myAnimation.SyncLayer(5);
    }
    void Update()
    {
        
    }
    public void actIdle()
    {
        // Marks the stationary start so the director can time how long the monster has stood
        // still.
        state = states.Idle;
        currentClip = "ActIdle";
        monDirector.syncStationaryStartTime = Time.time;
        myAnimation.CrossFade(currentClip, timeBlendAnim,PlayMode.StopAll);
    }

    /// <summary>
    /// Shifts the standard blend by `addtimeblend`, clamped at 0. For example, -0.2 gives an
    /// instant switch and 0.1 gives 0.3 seconds.
    /// </summary>
    public void actIdle(float addtimeblend)
    {
        state = states.Idle;
        currentClip = "ActIdle";
        monDirector.syncStationaryStartTime = Time.time;
        myAnimation.CrossFade(currentClip, Mathf.Max(0f, timeBlendAnim + addtimeblend), PlayMode.StopAll);
    }

    public void idleApply()
    {
        idleApply(0f);
    }

    /// <summary>
    /// Closes any attack still marked as acting before choosing a pose. A ground unit must be
    /// grounded, and a flyer must be on the ground, to idle. Otherwise control goes back to the
    /// director's jump phase.
    /// </summary>
    public void idleApply(float additiveBlendTime)
    {
        if (monDirector.isActing)
        {
            monDirector.atkFinish();
        }
        if ((monDirector.unitControl.isGrounded && !monDirector.monStats.FlyAble) || (monDirector.isFlyOnGround && monDirector.monStats.FlyAble))
        {
            actIdle(additiveBlendTime);
        }
        else {
            monDirector.jumpResetUpPhase();
        }
    }

    /// <summary>
    /// A `moveScroll` of -1 picks the right turn; any other value picks the left. Turns are ignored
    /// during attacks. The callback is scheduled one blend length before the turn clip ends, so a
    /// run or idle clip can fade back in on time.
    /// </summary>
    public void actTurn(int moveScroll)
    {
        if (state != states.Attack)
        {
            currentClip = "Turn" + ((moveScroll != -1) ? "_L" : "_R");
            state = (moveScroll != -1) ? states.Turn_L : states.Turn_R;
            myAnimation.CrossFade(currentClip, 0.01f);
            StartCoroutine(turnCallBack(currentClip, myAnimation[currentClip].length-timeBlendAnim, getCurrentCallbackId()));
        }
    }

    /// <summary>
    /// The turn clip plays on a higher layer over whatever was already playing, and this checks
    /// which clip that was. `state` is reset to Idle first because `moveRun` refuses to act while
    /// in a turn state. The turn clip is then faded out instead of stopped abruptly.
    /// </summary>
    public IEnumerator turnCallBack(string turnAnim, float delay, int callbackID) {
        yield return new WaitForSeconds(delay);
        if (currentCallbackId == callbackID) {
            if (myAnimation.IsPlaying("MoveRunMin"))
            {
                DebugX.Log("to moverun min");
                state = states.Idle;
                StartCoroutine(clearBlendAnim(turnAnim, timeBlendAnim));
                moveRun();
            }
            else if (myAnimation.IsPlaying("MoveRunMax"))
            {
                DebugX.Log("to moverun max");
                state = states.Idle;
                StartCoroutine(clearBlendAnim(turnAnim, timeBlendAnim));
                moveRun();
            }
            else if (myAnimation.IsPlaying("ActIdle"))
            {
                DebugX.Log("to Idle");
                actIdle();
            }
        }
    }
    /// <summary>
    /// Fades the clip's weight to 0 over `time`, then stops it once it no longer contributes.
    /// </summary>
    public IEnumerator clearBlendAnim(string anim, float time) {
        myAnimation.Blend(anim, 0, time);
        yield return new WaitForSeconds(time);
        myAnimation.Stop(anim);
    }

    public void actAmbush()
    {
        state = states.Ambush;
        // Plays the ambush clip at once without blending. The AI wait is set afterwards so the AI
        // holds off while the ambush pose shows.
        myAnimation.Play("Ambush",PlayMode.StopAll);
        currentClip = "Ambush";
        monDirector.setAIWaitTime(0.2f, 10);
    }

    /// <summary>
    /// Re-crossfades only when the run speed actually changes. Calling this every frame therefore
    /// does not restart the clip. It does nothing during turns, leaving the turn callback to hand
    /// over.
    /// </summary>
    public void moveRun()
    {
        if (monDirector.isMovingMax)
        {
            if (state != states.RunMax && state != states.Turn_L && state != states.Turn_R)
            {
                state = states.RunMax;
                currentClip = "MoveRunMax";
                myAnimation.CrossFade(currentClip, timeBlendAnim, PlayMode.StopAll);
            }
        }
        else
        {
            if (state != states.RunMin && state != states.Turn_L && state != states.Turn_R)
            {
                state = states.RunMin;
                currentClip = "MoveRunMin";
                myAnimation.CrossFade(currentClip, timeBlendAnim, PlayMode.StopAll);
            }
        }
    }
    /// <summary>
    /// Plays a caller-chosen run clip without touching `state`, so the next `moveRun` call may
    /// still replace it.
    /// </summary>
    public void moveRun(string anim)
    {
        currentClip = anim;
        myAnimation.CrossFade(currentClip, timeBlendAnim, PlayMode.StopAll);
    }

    /// <summary>
    /// After the clip's full length, `jumpCallBack` runs through SendMessage, but only if no other
    /// action has replaced the jump start in the meantime.
    /// </summary>
    public void jumpStart()
    {
        state = states.JumpStart;
        currentClip = "JumpStart";
        myAnimation.CrossFade(currentClip, timeBlendAnim, PlayMode.StopAll);
        currentCallbackId = getCurrentCallbackId();
        StartCoroutine(animationCallback(myAnimation["JumpStart"].length, "jumpCallBack", states.JumpStart, currentCallbackId));
    }
    public void jumpCallBack()
    {
        monDirector.JumpCallBackFromAnimation();
    }

    /// <summary>
    /// Blends the three jump poses by `blendFactor`. Below 0.35 `tempBlendF` is 0 and the up or
    /// down clip gets full weight. At 0.5 it is (0.5-0.35)*1.57 = 0.2355, so `JumpMid` gets 0.2355
    /// and the other clip 0.7645. Entering from idle, hurt, bounce, pull, crush or landing fades
    /// the previous clip out over 0.12 seconds.
    /// </summary>
    public void jump(float blendFactor)
    {
        tempBlendF = Mathf.Max(0f, blendFactor - 0.35f) * 1.57f;
        if (state != states.Jump)
        {
            if (state == states.Idle || state == states.HurtGround || state == states.HurtAir || state == states.BounceForward || state == states.BounceBack || state == states.Pull || state == states.CrushBack || state == states.CrushForward || state == states.JumpEnd)
            {
                StartCoroutine(jumpClearPreAnimation(currentClip, 0.12f));
            }
        }
        else if(currentClip == "JumpStart")
        {
            StartCoroutine(jumpClearPreAnimation(currentClip, 0.1f));
        }
        
        state = states.Jump;
        if (monDirector.isJumpingUp)
        {
            myAnimation.Blend("JumpDown", 0f, 0f);
            myAnimation.Blend("JumpMid", tempBlendF, 0f);
            myAnimation.Blend("JumpUp",  1f - tempBlendF, 0f);
        }
        else
        {
            // Debug rays in the Scene view show the `JumpUp` and `JumpDown` weights for 5 seconds.
            Debug.DrawRay(new Vector3(1f - blendFactor + 3f, 0.5f, 1f), Vector3.up * myAnimation["JumpUp"].weight, Color.blue, 5);
            Debug.DrawRay(new Vector3(1f - blendFactor + 3f, 0.5f, 2f), Vector3.up * myAnimation["JumpDown"].weight, Color.red, 5);
            
            // `JumpUp` fades out over 0.25 seconds on the way down instead of being cut, which
            // smooths the apex.
            myAnimation.Blend("JumpUp", 0f, 0.25f);
            myAnimation.Blend("JumpMid", tempBlendF, 0f);
            myAnimation.Blend("JumpDown",  1f - tempBlendF, 0f);
        }
    }

    /// <summary>
    /// The clip is stopped only if the monster is still jumping after the fade. If another action
    /// has started meanwhile, that action owns the clip.
    /// </summary>
    IEnumerator jumpClearPreAnimation(string clipName, float clearTime)
    {
        myAnimation.Blend(clipName, 0f, clearTime);
        yield return new WaitForSeconds(clearTime);
        if (state == states.Jump)
        {
            myAnimation.Stop(clipName);
        }
    }

    /// <summary>
    /// Used for the airborne up/down poses. It cross-fades only on a change of direction, and only
    /// if that clip is not already playing.
    /// </summary>
    public void jumpFly()
    {
        if (monDirector.isJumpingUp)
        {
            if (state != states.JumpUp)
            {
                state = states.JumpUp;
                if(!myAnimation.IsPlaying("JumpUp"))
                    myAnimation.CrossFade("JumpUp", 0.2f, PlayMode.StopAll);
            }
        }
        else
        {
            if (state != states.JumpDown)
            {
                state = states.JumpDown;
                if(!myAnimation.IsPlaying("JumpDown"))
                    myAnimation.CrossFade("JumpDown", 0.2f, PlayMode.StopAll);
            }
        }
    }
    public void jumpEnd()
    {
        jumpEndApply("JumpLand");
    }

    /// <summary>
    /// An empty override falls back to the default landing clip.
    /// </summary>
    public void jumpActionEnd(string landingOverrideAnimationName)
    {
        jumpEndApply(landingOverrideAnimationName != string.Empty ? landingOverrideAnimationName : "JumpLand");
    }

    /// <summary>
    /// Takes a fresh callback id, so any pending attack or turn callback is dropped. The landing
    /// then resolves after the clip's length.
    /// </summary>
    public void jumpEndApply(string animationName)
    {
        state = states.JumpEnd;
        currentCallbackId = getCurrentCallbackId();
        monDirector.syncStationaryStartTime = Time.time;
        currentClip = animationName;
        myAnimation.CrossFade(currentClip, timeBlendAnim, PlayMode.StopAll);
        StartCoroutine(jumpEndCallBack(myAnimation[currentClip].length, currentCallbackId));
    }
    /// <summary>
    /// If the landing completes, the attack decision is cleared and the attack is finished. The
    /// next-attack timer gets 0.01–0.5 seconds of jitter so several monsters do not act in step. If
    /// another action took over, the timer is reset and the delay shortened to 0.01 so the AI can
    /// decide again almost at once.
    /// </summary>
    public IEnumerator jumpEndCallBack(float delay, int callbackId)
    {
        yield return new WaitForSeconds(delay);
        if (currentCallbackId == callbackId)
        {
            monAI.AtkDecide = false;
            monDirector.monAI.AtkIntervalX.lastTime = Time.time + Random.Range(0.01f, 0.5f);
            monDirector.atkFinish();
        }
        else
        {
            monDirector.monAI.AtkIntervalX.lastTime = Time.time; //재계산 하
            monDirector.monStats.AtkDelay = 0.01f;
        }
    }

    /// <summary>
    /// Shortcut that always schedules the end-of-attack callback and clears the skill serials.
    /// </summary>
    public void Atk(string anim, bool skipPreAtk) { 
        Atk(anim,skipPreAtk,true, string.Empty, string.Empty);
    }

    /// <summary>
    /// 공격.
    /// </summary>
    /// <param name="anim">Animation.</param>
    /// <param name="callback">Callback?</param>
    public void Atk(string anim, bool skipPreAtk, bool callback, string skillSystemActSrl, string skillSystemSrl)
    {
        this.skillSystemSrl = skillSystemSrl;
        this.skillSystemActSrl = skillSystemActSrl;

        currentClip = anim;
        currentCallbackId = getCurrentCallbackId();
        state = states.Attack;

        // Restarting a clip that is already playing needs an explicit rewind. Cross-fading to a
        // playing clip does not reset its time.
        if (myAnimation.IsPlaying(currentClip))
        {
            myAnimation.CrossFade(anim, fadeInAtk, PlayMode.StopAll);
            myAnimation[anim].time = 0;
        }
        else
        {
            myAnimation.CrossFade(anim, fadeInAtk, PlayMode.StopAll);
        }

        // Starts the clip at its pre-attack trigger time, or at 0 if none is listed. With a
        // trigger of 0.3 and a start at time 10, the clip starts at 0.3 and `StartAnimTime`
        // becomes 9.7.
        if (skipPreAtk)
        {
           myAnimation[anim].time = atkAnimationPreAtkTriggerTime.ContainsKey(anim) ? atkAnimationPreAtkTriggerTime[anim] : 0;
           StartAnimTime -= myAnimation[anim].time;
        }

        if (callback)
        {
            StartCoroutine(animationAtkCallback(myAnimation[anim].length,skipPreAtk, currentCallbackId));
        }
    }

    /// <summary>
    /// Ends the current attack at once. The new callback id stops the pending attack callback, and
    /// the attack's timing is recorded. It then follows the same order as a natural end: end clip,
    /// then chain index 0, then finish and idle.
    /// </summary>
    public void ForceAtkEnd()
    {
        currentCallbackId = getCurrentCallbackId();
        AddLastActTime();
        if (monDirector.actData.haveAnim_End)
        {
            AtkEnd(monDirector.actData.animation_end);
        }
        else
        {
            if (monDirector.monStats.MonAtk[monDirector.actCurrent_Key].CheckChain(0))
            {
                monAI.thinkChainAtk(0);
            }
            else
            {
                monDirector.atkFinish();
                monAI.AtkDecide = false;
                monDirector.monAI.AtkIntervalX.lastTime = Time.time + Random.Range(0.1f, 0.5f);
                idleApply();
            }
        }
    }

    /// <summary>
    /// Stamps the attack's last-use time and the AI's interval start. The monster-wide attack delay
    /// is taken from the attack's own `Delay`. An unknown key only logs a warning and changes
    /// nothing.
    /// </summary>
    public void AddLastActTime()
    {
        if (monDirector.monStats.MonAtk.ContainsKey(monDirector.actCurrent_Key))
        {
            monDirector.monAI.AtkIntervalX.lastTime = Time.time;
            monDirector.monStats.MonAtk[monDirector.actCurrent_Key].LastTimeUse = Time.time;
            monDirector.monStats.AtkDelay = monDirector.monStats.MonAtk[monDirector.actCurrent_Key].Delay;
        }
        else
        {
            Debug.LogWarning("no key \" " + monDirector.actCurrent_Key + " \" ");
        }
    }

    /// <summary>
    /// Plays a charge-up clip, then switches to `loopAnim` after the charge clip's length. If the
    /// clip is already playing, the queued PlayNow cross-fade starts a fresh copy instead of
    /// continuing the old one.
    /// </summary>
    public void atkCharge(string anim, string loopAnim)
    { 
        state = states.Attack;
        currentCallbackId = getCurrentCallbackId();
        monDirector.syncStationaryStartTime = Time.time;
        currentClip = anim;
        if (myAnimation.IsPlaying(currentClip))
        {
            myAnimation.CrossFadeQueued(currentClip, 0.1f, QueueMode.PlayNow);
        }
        else
        {
            myAnimation.CrossFade(currentClip, 0.1f, PlayMode.StopAll);
        }
        StartCoroutine(atkChargeLoop(myAnimation[currentClip].length, loopAnim,currentCallbackId));
    }

    /// <summary>
    /// Runs only if no other action has replaced the charge, so a cancelled charge never enters its
    /// loop.
    /// </summary>
    public IEnumerator atkChargeLoop(float waitTime, string loopAnim, int callbackID)
    {
        yield return new WaitForSeconds(waitTime);
        if (currentCallbackId == callbackID)
        {
            currentClip = loopAnim;
            monDirector.syncStationaryStartTime = Time.time;
            if (myAnimation.IsPlaying(currentClip))
            {
                myAnimation.CrossFadeQueued(currentClip, 0.1f, QueueMode.PlayNow);
            }
            else
            {
                myAnimation.CrossFade(currentClip, 0.1f, PlayMode.StopAll);
            }
        }
    }

    /// <summary>
    /// Publishes the end clip's start, length and end time to the director, then finishes the
    /// attack and idles once the clip has played, unless a newer action intervenes.
    /// </summary>
    public void AtkEnd(string animEnd)
    {
        currentClip = animEnd;
        monDirector.actStart = Time.time;
        monDirector.actLenght = myAnimation[animEnd].length;
        monDirector.actEnd = monDirector.actStart + monDirector.actLenght;
        if (myAnimation.IsPlaying(animEnd))
        {
            myAnimation.CrossFadeQueued(animEnd, fadeInAtk, QueueMode.PlayNow);
        }
        else
        {
            myAnimation.CrossFade(animEnd, fadeInAtk, PlayMode.StopAll);
        }
        StartCoroutine(animationEndAtkCallback(myAnimation[animEnd].length, getCurrentCallbackId()));
    }
    public void actHurt(){
        actHurt(true);
    }
    /// <summary>
    /// Flyers always use the air hurt clip. A static monster that faces the centre uses `_L` when
    /// hit from the front and `_R` otherwise. Other monsters choose by whether they are grounded.
    /// The pending attack decision is dropped, and the fresh callback id cancels timed callbacks.
    /// </summary>
    public void actHurt(bool front)
    {
        currentCallbackId = getCurrentCallbackId();
        if (monDirector.monStats.FlyAble)
        {
            currentClip = "ActHurtAir"; //공중 몬스터 전용
            state = states.HurtAir;
        }
        else
        {
            if(monDirector.monStats.StaticMonster && monDirector.monStats.StaticMonsterFaceToCenter){
                currentClip = "ActHurtGround" +((!front)?"_R":"_L");
                state = states.HurtGround;
            }else if (monDirector.unitControl.isGrounded)
            {
                currentClip = "ActHurtGround";
                state = states.HurtGround;
            }
            else
            {
                currentClip = "ActHurtAir";
                state = states.HurtAir;
            }
        }
        monAI.AtkDecide = false;
        // Rewinding makes a repeated hit restart the flinch instead of continuing it.
        if (myAnimation.IsPlaying(currentClip))
        {
            myAnimation.CrossFade(currentClip, 0.1f, PlayMode.StopAll);
            myAnimation[currentClip].time = 0;
        }
        else
        {
            myAnimation.CrossFade(currentClip, 0.1f, PlayMode.StopAll);
        }
    }
    /// <summary>
    /// Takes a new callback id so that no earlier callback can pull the monster back to idle after
    /// death.
    /// </summary>
    public void actDead()
    {
        currentCallbackId = getCurrentCallbackId();
        currentClip = "ActDead";
        monDirector.syncStationaryStartTime = Time.time;
        myAnimation.CrossFade(currentClip, timeBlendAnim, PlayMode.StopAll);
    }

    public void actBounce(bounceDirections direction)
    {
        currentCallbackId = getCurrentCallbackId();
        // The clip name comes from the enum name, giving "ActBounceForward" or "ActBounceBack". It
        // plays without blending.
        currentClip = "ActBounce" + direction.ToString();
        myAnimation.Play(currentClip, PlayMode.StopAll);
    }

    /// <summary>
    /// Reuses the backward bounce clip under the Pull state and restarts it if it is already
    /// playing.
    /// </summary>
    public void actPull()
    {
        currentCallbackId = getCurrentCallbackId();
        state = states.Pull;
        currentClip = "ActBounceBack";
        if (myAnimation.IsPlaying(currentClip))
        {
            myAnimation.Play(currentClip, PlayMode.StopAll);
            myAnimation[currentClip].time = 0;
        }
        else
        {
            myAnimation.Play(currentClip, PlayMode.StopAll);
        }
    } 
    /// <summary>
    /// The fall direction follows the previous bounce: a forward bounce falls forward, and any
    /// other state falls back.
    /// </summary>
    public void actFall(bool Crush)
    {
        currentCallbackId = getCurrentCallbackId();
        string fallAnim = string.Empty;
        switch (state)
        {
            case states.BounceForward:
                state = states.FallForward;
                fallAnim = "ActFallForward";
                break; 
            case states.BounceBack:
                    state = states.FallBack;
                    fallAnim = "ActFallBack";
                    break;
            default:
                state = states.FallBack;
                fallAnim = "ActFallBack";
                break; 
        }

        currentClip = fallAnim;
        monDirector.syncStationaryStartTime = Time.time;
        myAnimation.CrossFade(currentClip, timeBlendAnim, PlayMode.StopAll);
    }
    /// <summary>
    /// `true` picks the forward fall and `false` the backward fall.
    /// </summary>
    public void actFall_frw(bool isFallForward)
    {
        bool forward = true;
        currentCallbackId = getCurrentCallbackId();
        string fallAnim = string.Empty;
        bool checkFallForward = isFallForward;
        if(!checkFallForward){
            state = states.FallBack;
            fallAnim = "ActFallBack";
        }else if(checkFallForward == forward) {
            state = states.FallForward;
            fallAnim = "ActFallForward";
        }

        currentClip = fallAnim;
        monDirector.syncStationaryStartTime = Time.time;
        myAnimation.CrossFade(currentClip, timeBlendAnim, PlayMode.StopAll);
    }
    
    /// <summary>
    /// Same direction rule as `actFall_frw`, but plays the clip the caller names instead of the
    /// default fall clip.
    /// </summary>
    public void actFall(bool isFallForward, string FallAnim)
    {
        bool forward = true;
        currentCallbackId = getCurrentCallbackId();
        string fallAnim = FallAnim;
        bool checkFallForward = isFallForward;
        if (!checkFallForward)
        {
            state = states.FallBack;
        }
        else if (checkFallForward == forward)
        {
            state = states.FallForward;
        }

        currentClip = fallAnim;
        monDirector.syncStationaryStartTime = Time.time;
        myAnimation.CrossFade(currentClip, timeBlendAnim, PlayMode.StopAll);
    }

    /// <summary>
    /// Changes only the clip, so `state` keeps the fall direction that `actAwake` needs.
    /// </summary>
    public void actFallLoop()
    {
        currentClip = "ActFallLoop";
        myAnimation.CrossFade(currentClip, timeBlendAnim, PlayMode.StopAll);
    }
    /// <summary>
    /// A wake-up is chosen only from FallForward or FallBack. In any other state nothing plays.
    /// After the clip, the monster idles, provided it is still in that awake state and no other
    /// action has started.
    /// </summary>
    public void actAwake()
    {
        currentCallbackId = getCurrentCallbackId();
        string wakeupAnim = string.Empty;
        switch (state)
        {
            case states.FallForward:
                state = states.AwakeForward;
                wakeupAnim = "ActAwakeForward";
                break;
            case states.FallBack:
                state = states.AwakeBack;
                wakeupAnim = "ActAwakeBack";
                break;
        }
        if (wakeupAnim != string.Empty)
        {
            currentClip = wakeupAnim;
            myAnimation.CrossFade(currentClip, timeBlendAnim, PlayMode.StopAll);
            currentCallbackId = getCurrentCallbackId();
            StartCoroutine(animationAwakeCallBack(myAnimation[currentClip].length, state, currentCallbackId));
        }
    }

    /// <summary>
    /// Generic delayed callback. The method named by `callbackFunction` is invoked through
    /// SendMessage on this GameObject, and only if both `state` and the callback id are unchanged.
    /// </summary>
    IEnumerator animationCallback(float delayTime, string callbackFunction, states requireState, int callbackId)
    {
        yield return new WaitForSeconds(delayTime);
        if (state == requireState && currentCallbackId == callbackId)
        {
            SendMessage(callbackFunction);
        }
    }

    IEnumerator animationAwakeCallBack(float delayTime, states requireState, int callbackId)
    {
        yield return new WaitForSeconds(delayTime);
        if (state == requireState && currentCallbackId == callbackId)
        {
            SendMessage("actIdle");
        }
    }

    /// <summary>
    /// `StartCoroutine` runs this body up to the first yield at once, so `currentClip` here is
    /// still the attack clip. With a length of 2.0, chain time 1.2, pre-attack 0.3 and skipping on,
    /// it waits 0.9, then checks for a chain, then waits 0.8 more. Without a chain entry it waits
    /// 1.7, and the second wait is 0.
    /// </summary>
    IEnumerator animationAtkCallback(float AnimTime,bool skipPreAtk, int callbackId)
    {
        float chainAnimationTime = 0;
        float afterChainAnimationTime = 0;
        float preAtkTime = atkAnimationPreAtkTriggerTime.ContainsKey(currentClip) ? atkAnimationPreAtkTriggerTime[currentClip] : 0;
        AnimTime = (skipPreAtk) ? 
          AnimTime - preAtkTime : 
          AnimTime             ;

        #region 진입
        if (atkAnimationChainTriggerTime.ContainsKey(currentClip))
        {
            chainAnimationTime = atkAnimationChainTriggerTime[currentClip];
            chainAnimationTime = (skipPreAtk) ? 
                chainAnimationTime - 
                preAtkTime                                          :
                chainAnimationTime                                  ;

            //   * 자연 공격을 위한 시간계산
            afterChainAnimationTime =
                AnimTime - 
                chainAnimationTime;
        }
        else
        {
            chainAnimationTime = AnimTime;
            afterChainAnimationTime = 0;
        }

        yield return new WaitForSeconds(chainAnimationTime);
        // At the chain point, chain index 0 of the current attack takes over if available.
        // Otherwise the rest of the clip plays out.
        if (state == states.Attack && currentCallbackId == callbackId)
        {
            if (monDirector.monStats.MonAtk[monDirector.actCurrent_Key].CheckChain(0))
            {
                monAI.thinkChainAtk(0);
            }
            else
            {
                    yield return new WaitForSeconds(afterChainAnimationTime);
                    // Fall velocity and last-use time are recorded even if the attack was
                    // interrupted. Only the ending steps below require the attack to still be
                    // current.
                    AddFallVelocity();
                    AddLastActTime();
                    if (state == states.Attack && currentCallbackId == callbackId)
                    {
                        if (monDirector.actData.haveAnim_End)
                        {
                            AtkEnd(monDirector.actData.animation_end);
                        }
                        else
                        {
                            monDirector.atkFinish();
                            monAI.AtkDecide = false;
                            monDirector.monAI.AtkIntervalX.lastTime = Time.time + Random.Range(0.1f, 0.5f);
                            // The negative extra blend gives max(0, 0.2-0.2) = 0, so idle takes
                            // over at once at the clip's end.
                            idleApply(-timeBlendAnim);
                        }
                    }
            }
        }

        #endregion
    }

    /// <summary>
    /// Vertical velocity is carried over whether or not the callback is still current. Finishing
    /// and idling happen only when it is.
    /// </summary>
    IEnumerator animationEndAtkCallback(float delayTime, int callbackId)
    {
        yield return new WaitForSeconds(delayTime);
        AddFallVelocity();
        if (callbackId == currentCallbackId)
        {
            monDirector.atkFinish();
            monAI.AtkDecide = false;
            monDirector.monAI.AtkIntervalX.lastTime = Time.time + Random.Range(0.01f, 0.3f);
            idleApply();
        }
    }

    /// <summary>
    /// Increments and returns the id, wrapping to 0 once it passes 100000, so 100000 is followed by
    /// 0. Callers that store the return value in `currentCallbackId` are simply storing the
    /// already-incremented field.
    /// </summary>
    public int getCurrentCallbackId()
    {
        currentCallbackId++;
        if (currentCallbackId > 100000)
        {
            currentCallbackId = 0;
        }
        return currentCallbackId;
    }

    /// <summary>
    /// While jumping, the current vertical velocity is handed to the director, so the fall after an
    /// attack continues from the current speed.
    /// </summary>
    private void AddFallVelocity()
    {
        if (monDirector.isJumping)
        {
            monDirector.additiveFallingVelocity = monDirector.unitControl.velocity.y;
        }
    }

    /// <summary>
    /// Holds the running hitbox coroutine so that a later call can stop it.
    /// </summary>
    private System.Collections.IEnumerator treadDisHitbox;
    bool _oldCastDamage;
    bool[] _oldCastDamageAry;
    /// <summary>
    /// Records whether the running coroutine also disabled the extend nodes, which tells
    /// `resetHitBox` what to restore.
    /// </summary>
    bool _treadDisAll;

    /// <summary>
    /// A stopped coroutine never reaches its restore step. The previous flags are therefore
    /// restored first, then the new timed disable starts from the true values.
    /// </summary>
    private void DisMainHitbox(float time)
    {
        if(treadDisHitbox != null){
            StopCoroutine(treadDisHitbox);
            resetHitBox(_treadDisAll);
        } 
        treadDisHitbox = waitEnableMainCollider(time);
        _treadDisAll = false;
        StartCoroutine(treadDisHitbox);
    }

    private void DisAllHitbox(float time)
    {
        if (treadDisHitbox != null)
        {
            StopCoroutine(treadDisHitbox);
            resetHitBox(_treadDisAll);
        } 
        treadDisHitbox = waitEnableAllCollider(time);
        _treadDisAll = true;
        StartCoroutine(treadDisHitbox);
    }

    /// <summary>
    /// Restores the saved base flag, and the per-node flags when the extend nodes were disabled.
    /// Only nodes with `HpIndex &gt;= 0` are restored, the same nodes that were saved.
    /// </summary>
    private void resetHitBox(bool disExtend)
    {
        monDirector.monDamageControl.useBaseColliderCastDamage = _oldCastDamage;
        if (disExtend)
        {
            monDirector.monDamageControl.ExtendNode.ForEach_((e, i) => { 
                if(e.HpIndex >= 0)
                    e.CurrentRecDamage = _oldCastDamageAry[i];
                });
        }
    }

    private System.Collections.IEnumerator waitEnableMainCollider(float time)
    {
        _oldCastDamage = monDirector.monDamageControl.useBaseColliderCastDamage;
        monDirector.monDamageControl.useBaseColliderCastDamage = false;
        yield return new WaitForSeconds(time);
        monDirector.monDamageControl.useBaseColliderCastDamage = _oldCastDamage;
    }

    /// <summary>
    /// The saved array matches `ExtendNode` index for index. Nodes with a negative `HpIndex` are
    /// neither saved nor switched off.
    /// </summary>
    private System.Collections.IEnumerator waitEnableAllCollider(float time)
    {
        _oldCastDamage = monDirector.monDamageControl.useBaseColliderCastDamage;
        _oldCastDamageAry = new bool[monDirector.monDamageControl.ExtendNode.Length];
        monDirector.monDamageControl.useBaseColliderCastDamage = false;
        monDirector.monDamageControl.ExtendNode.ForEach_((e, i) => {
            if (e.HpIndex >= 0)
            {
                _oldCastDamageAry[i] = e.CurrentRecDamage;
                e.CurrentRecDamage = false;
            }
        });
        yield return new WaitForSeconds(time);
        monDirector.monDamageControl.useBaseColliderCastDamage = _oldCastDamage;
        monDirector.monDamageControl.ExtendNode.ForEach_((e, i) =>
        {
            if (e.HpIndex >= 0)
                e.CurrentRecDamage = _oldCastDamageAry[i];
        });
    }
}
