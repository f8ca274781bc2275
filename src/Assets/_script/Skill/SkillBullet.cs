/*
 * Drives one projectile or effect object of a skill. It stays inert from Awake until StartSkill
 * receives a SkillInfo. StartSkill then scales speed, lifetime, size, spin and hit limit by the
 * charge rate, enables the sound, animation and particles, schedules effect spawns and tint
 * messages, and starts the DestroyBullet countdown. A trigger contact sends a reaction message to
 * the hit object, and that object's reply comes back through recReaction_UnitBack or
 * recReaction_PropBack into ReactApply, which checks team rules, reports damage and counts hits.
 * When the object is destroyed, OnDestroy starts any chained bullets at a point chosen from the
 * last hit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("BlastBreaker/Skill/Bullet")]
public class SkillBullet : MonoBehaviour
{

    public bool ShowGizmo = false;

    public bool EfxToggle = false;

    /// <summary>
    /// Set by StartSkill, setSkillInfo or SetBulletInfo. Trigger, reaction and destroy code all
    /// dereference it, so it must be assigned before any contact or countdown runs; OnDestroy is
    /// the only place that tolerates null.
    /// </summary>
    protected SkillControl.SkillInfo info;

    // EFX
    public Component[] childObj;
    /// <summary>
    /// Each of these three vectors holds two values, x and y, which StartSkill blends by
    /// info.ChargeRate through MathX.Lerp. The blended result is stored in z, and later code reads
    /// only z.
    /// </summary>
    public Vector3 LifeTime = Vector3.one;
    public Vector3 Speed = Vector3.one;
    public Vector3 Scacle = Vector3.one;
    public bool InterruptAble = false;
    public bool haveStartTime = true;
    // FADE
    public bool isFading = false;
    public bool isFadeIn = false;
    public bool isFadeOut = false;
    public float FadeInTime;
    public float FadeOutTime;
    public Renderer[] BulletRenderer;
    public AudioSource[] BulletAudio;
    public Animation[] BulletAnimation;
    public ParticleSystem[] BulletParticleSystem;
    /// <summary>
    /// x is the value written to the shader alpha and multiplied into audio volume. StartFade and
    /// DestroyBullet set (0,1) for a fade in, (1,0) for a fade out and (1,1) for steady display
    /// before MathX.Fade01 moves it.
    /// </summary>
    public Vector2 FadeBlend = Vector2.zero;
    public bool isLookAt = false;

    /// <summary>
    /// Read by LookAt, which turns the object only when these two differ; StartSkill sets both to
    /// the same spawn position.
    /// </summary>
    protected Vector3 PosWCurrent = Vector3.zero;
    protected Vector3 PosWPrev = Vector3.zero;

    public bool calDirFromOwner = false;

    // SPIN
    public bool isSpin;
    public Vector3 SpinSpeed = Vector3.zero;

    // Trigger
    public Vector3 MaxHitCount = Vector3.one;
    public int MaxHits = 0;
    /// <summary>
    /// Incremented only in ReactApply, after a hit passes chkHitCondition, not when the trigger
    /// fires.
    /// </summary>
    public int HitCount = 0;
    public int HitCountDown = 1;
    /// <summary>
    /// Set by ClearImmediately. OnDestroy passes it to chained bullets as their request timestamp
    /// and starts them only when it is not negative; the default of 0 also allows the chain.
    /// </summary>
    public float TimeStampDestroy = 0;    
    /// <summary>
    /// BulletTrigger sets both fields to the same collider. OnDestroy uses LastHitCollinder to
    /// decide whether GetChainPoint is consulted.
    /// </summary>
    public Collider LastHitCollinder;
    public Collider LastHitUnit;

    public bool EnebleSkill = false;

    public SkillControl Root;
    public Vector3 PosLCurrent = Vector3.zero;
    public Vector3 PosLPrev = Vector3.zero;

    public string DebugSpeed;

    [HideInInspector]
    protected bool isAoeAura = false; 

    public enum DestroyTypes{
        Self = 0,
        Parent = 1, 
        Root = 2
    }

    public enum DamageDirTypes
    {
        UpToCollinder = 0,
        FollowZdir = 1,
        RevetZdir = 2
    }
    public DamageDirTypes DamageDirType = DamageDirTypes.UpToCollinder;

    /// <summary>
    /// Each entry is spawned by EfxStart. The spawned instance is kept in ObjInScene so the Clear
    /// methods can destroy it.
    /// </summary>
    public List<SkillControl.SkillEfxData> EfxData = new List<SkillControl.SkillEfxData>();

    public List<EffectAuraTint> TintData = new List<EffectAuraTint>();

    /// <summary>
    /// Starts disabled so a pooled or prefab bullet neither collides nor plays until StartSkill.
    /// This requires a Rigidbody and assigned renderer, animation and particle arrays.
    /// </summary>
    void Awake()
    {
        DisableThis();

    }

    // Use this for initialization
    void Start()
    {
        
    }

    public void setSkillInfo(SkillControl.SkillInfo newInfo) {
        
        info = newInfo;

    }

    /// <summary>
    /// The order of steps matters: the id is adjusted and registered first, then the charge-scaled
    /// values are computed, the countdown is started, the object is enabled, and finally effects
    /// are scheduled after the random seed is set.
    /// </summary>
    public virtual void StartSkill(SkillControl.SkillInfo newInfo)
    {

        info = newInfo;

        if (GetComponent<Collider>())
        {

            // newInfo and info are the same object, so the offset written here is what
            // Unit.addSkillEffect registers. For example, a non-player character's id 42 is
            // registered as 10000042, which keeps it apart from player ids.
            if (newInfo.OwnerDirector.unitType == UnitDirector.types.Character)
            {
                newInfo.UniqueSubId = !newInfo.OwnerDirector.GetComponent<ChaDirector>().isPlayer ? ((int)newInfo.UniqueSubId + 10000000) : ((int)newInfo.UniqueSubId);
            }
            else if (newInfo.OwnerDirector.unitType == UnitDirector.types.Monster)
            {

            }

            // Registration happens only for bullets with a collider. DestroyBullet and ClearChild
            // likewise clean up only when a collider is present.
            Unit.addSkillEffect(info.UniqueSubId, transform);
        }

        Speed.z = MathX.Lerp(Speed.x, Speed.y, info.ChargeRate);
        LifeTime.z = MathX.Lerp(LifeTime.x, LifeTime.y, info.ChargeRate);
        Scacle.z = MathX.Lerp(Scacle.x, Scacle.y, info.ChargeRate);

        SpinSpeed.z = MathX.Lerp(SpinSpeed.x,SpinSpeed.y,info.ChargeRate);

        MaxHits = Mathf.FloorToInt(MathX.Lerp(MaxHitCount.x, MaxHitCount.y, info.ChargeRate));

        // The delay has already passed before this call, so it is subtracted from the lifetime.
        // For example, a lifetime of 2 with DelayTime 0.5 destroys the bullet after 1.5 seconds. A
        // negative result takes the immediate path in DestroyBullet.
        LifeTime.z -= info.DelayTime;            

        StartCoroutine(DestroyBullet(LifeTime.z));

        PosWCurrent = transform.position;
        PosWPrev = PosWCurrent;

        PosLCurrent = transform.localPosition;
        PosLPrev = PosLCurrent;

        EnableThis();

        // Multiplies the current scale rather than setting it, so a second StartSkill on the same
        // object compounds the size.
        transform.localScale = transform.localScale * Scacle.z;

        // Seeds Unity's global generator from the request time in milliseconds, for example
        // 12.3456 s becomes 12345. Random draws made after this point then repeat for the same
        // timestamp.
        UnityEngine.Random.seed = (int)(info.reqTimeStampInSec * 1000);

        for (int i = 0; i < EfxData.Count; i++)
        {
            // Effect start times are shifted back by the same delay. Any start time that is
            // already due waits zero seconds instead of a negative time.
            StartCoroutine(EfxStart( EfxData[i].StartTime - newInfo.DelayTime, EfxData[i]));
        }
 
        TintData.ForEach((tint) => { StartCoroutine( TintStart(tint.getData(),info.OwnerNode) ); });        
        
    }

    /// <summary>
    /// Waits for the effect's start time, then picks an anchor position and follow target from
    /// SnapType. It can swap the prefab for a surface variant and drop the position onto the
    /// ground. It then instantiates the effect, applies the entry's local offset, rotation and
    /// scale, and sets the final parent.
    /// </summary>
    IEnumerator EfxStart(float WaitTime,SkillControl.SkillEfxData data) {

        if (WaitTime > 0)
        {
            yield return new WaitForSeconds(WaitTime);
        }
        else {
            yield return new WaitForSeconds(0);
        }
        

        if (data != null && data.Obj != null)
        {
            // Stays at the bullet's own position if no snap case matches or the bone lookup fails.
            Vector3 tmp = transform.position;
            switch (data.SnapType) {
                case SkillControl.SkillEfxData.Snap.StartPoint: { 
                    tmp = Root.transform.position;
                    data.FollowTransform = Root.transform;
                    break;
                }
                case SkillControl.SkillEfxData.Snap.OwnerPoint: { 
                    tmp = info.OwnerNode.transform.position;
                    data.FollowTransform = info.OwnerNode.transform;
                    break;
                }
                case SkillControl.SkillEfxData.Snap.SnapBone: {
                    // BONE Name for EFX
                    
                    try
                    {
                        // unitBonesHash maps the bone name to an index into unitBones. A missing
                        // name throws, is caught and logged, and leaves tmp and FollowTransform as
                        // they were.
                        tmp = info.OwnerDirector.unitBones[info.OwnerDirector.unitBonesHash[data.SnapBone]].position;
                        data.FollowTransform = info.OwnerDirector.unitBones[info.OwnerDirector.unitBonesHash[data.SnapBone]];
                    }
                    catch
                    {
                        DebugX.LogWarning(Root.gameObject.name + "-" + gameObject.name + " " + data.Obj + " " + data.SnapBone + " pos :" + data.position );
                    }

                    break;                    
                }
                case SkillControl.SkillEfxData.Snap.SnapTransfrom: {
                    tmp = transform.position;
                    data.FollowTransform = transform;
                    break;
                }
            }



            // Replaces data.Obj in the shared list entry, so every later spawn from this entry
            // uses the resolved surface prefab directly.
            if (data.Obj.name.Contains("#"))
            {
                data.Obj = data.Obj.GetComponent<EffectSurfaceLoader>().getObject(info.OwnerDirector.surface);                
            }

            if (data.SnapGround) {

                // Starts the ray 0.01 above the anchor so a point lying exactly on the ground is
                // still hit. It casts 5 units down against the solid mask and keeps tmp on a miss.
                Vector3 rayPos = tmp + (Vector3.up * 0.01f);
                RaycastHit hit;

                if (Physics.Raycast(rayPos, Vector3.down, out hit,5f, LayerMaskX.solid() )) {
                    tmp = hit.point;
                }

            }

            data.ObjInScene = (GameObject)GameObject.Instantiate(data.Obj, tmp, transform.rotation);
            data.ObjInScene.SendMessage("GetUnitDer", info.OwnerDirector, SendMessageOptions.DontRequireReceiver);
             

            if (data.refRoot && (data.SnapType == SkillControl.SkillEfxData.Snap.SnapBone || data.SnapType == SkillControl.SkillEfxData.Snap.SnapTransfrom))
            {
                data.ObjInScene.transform.parent = Root.transform;
            }
            else
            {
                // FollowTransform persists on the data object, so an earlier spawn can still
                // supply it. It falls back to the bullet's transform only when it is null.
                if (data.FollowTransform != null)
                {
                    data.ObjInScene.transform.parent = data.FollowTransform;
                }
                else {
                    Debug.LogWarning("no follow");
                    data.ObjInScene.transform.parent = transform;
                }
                
            }

            // The instance was created at tmp in world space, so adding the offset to
            // localPosition moves it relative to that anchor within the new parent.
            data.ObjInScene.transform.localPosition += data.position;
            data.ObjInScene.transform.localEulerAngles = data.rotation;
            data.ObjInScene.transform.localScale = data.scale;

            if (data.refRoot && (data.SnapType == SkillControl.SkillEfxData.Snap.SnapBone || data.SnapType == SkillControl.SkillEfxData.Snap.SnapTransfrom))
            {
                data.ObjInScene.transform.parent = data.FollowTransform;
            }
            

            // Non-following effects are detached to the global effect root after placement. They
            // keep the pose computed above but no longer move with the bone, Root or bullet.
            if (!data.Follow)
            {
                data.ObjInScene.transform.parent = ClientManager.EffectRoot;
            }            

        }

    }

    /// <summary>
    /// Sends the tint to the owner node after the tint's own delay. This SendMessage uses the
    /// default options, so Unity logs an error if no component on the owner receives efxAuraTint.
    /// </summary>
    IEnumerator TintStart(EffectAuraTint.Data tintData,Transform MsgObj) {

        yield return new WaitForSeconds(tintData.delay);

        MsgObj.SendMessage("efxAuraTint", tintData);

    }

    public void LookAt() {
        // Faces along the last movement step. It is skipped when there was no movement, because
        // LookRotation of a zero vector has no direction.
        if (isLookAt && PosWCurrent - PosWPrev != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(PosWCurrent - PosWPrev, transform.up);
        }
        
    }

    /// <summary>
    /// A fade in starts at alpha 0 and volume 0 and marks the bullet as fading. Otherwise full
    /// alpha and the configured effects volume are applied at once.
    /// </summary>
    public void StartFade() {

        if (isFadeIn)
        {
            FadeBlend = new Vector2(0f, 1f);

            for (int i = 0; i < BulletRenderer.Length; i++)
            {
                BulletRenderer[i].material.SetFloat(GameManager.shaPropId_SkillAlpha,FadeBlend.x);
            }

            for (int i = 0; i < BulletAudio.Length; i++)
            {
                BulletAudio[i].volume = FadeBlend.x * Config.userConfig.sfxVolume;
            }

            isFading = true;
        }
        else {

            FadeBlend = new Vector2(1f, 1f);

            for (int i = 0; i < BulletRenderer.Length; i++)
            {
                BulletRenderer[i].material.SetFloat(GameManager.shaPropId_SkillAlpha, FadeBlend.x);
            }

            for (int i = 0; i < BulletAudio.Length; i++)
            {
                BulletAudio[i].volume = FadeBlend.x * Config.userConfig.sfxVolume;
            }

            isFading = false;
        }

    }

    /// <summary>
    /// The step rate is the reciprocal of the fade time, so 0.5 s gives 2. Blend values are
    /// computed on every call but written to renderers and audio only while isFading is set.
    /// </summary>
    public void UpdateFade() {

        if (isFadeIn)
        {
            FadeBlend = MathX.Fade01(FadeBlend, (1f/(FadeInTime)) );

            // A finished fade in clears both flags. The else branch then drives the blend toward
            // the target that DestroyBullet sets for fade out.
            if (FadeBlend.x >= 1f) {
                isFadeIn = false;
                isFading = false;
            }
            
        }
        else
        {
            FadeBlend = MathX.Fade01(FadeBlend, (1f / (FadeOutTime)) );
        }


        if (isFading)
        {            

            for (int i = 0; i < BulletRenderer.Length; i++)
            {
                BulletRenderer[i].material.SetFloat(GameManager.shaPropId_SkillAlpha , FadeBlend.x);
            }

            for (int i = 0; i < BulletAudio.Length; i++)
            {
                BulletAudio[i].volume = FadeBlend.x * Config.userConfig.sfxVolume;
            }
        }
        
    }

    /// <summary>
    /// Negative time destroys at once. Because that branch has no yield, the destruction completes
    /// inside the StartCoroutine call itself. Otherwise it waits for the lifetime, optionally
    /// spending the last FadeOutTime seconds fading. Each path calls Root.reportChildDestory before
    /// Destroy.
    /// </summary>
    public IEnumerator DestroyBullet(float time) {

        if (time < 0)
        {

            if (GetComponent<Collider>())
            {
                Unit.removeSkillEffect(info.UniqueSubId);

                // For player or monster owners, the object registered under this id in
                // ClientManager.skillEffects is also told to clear immediately, with the current
                // time as its timestamp.
                if (info.OwnerNode.CompareTag("Player") || info.OwnerNode.CompareTag("Monster"))
                {
                    if (ClientManager.skillEffects.ContainsKey(info.UniqueSubId))
                    {                        
                        ClientManager.skillEffects[info.UniqueSubId].SendMessage("ClearImmediately", Time.time, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
            
            // the very important ***
            Root.reportChildDestory();

            Destroy(gameObject);

        }
        else
        {

            if (isFadeOut)
            {

                // With time 3 and FadeOutTime 1, the bullet stays fully visible for 2 s and then
                // fades over the final 1 s.
                yield return new WaitForSeconds(time - FadeOutTime);

                isFading = true;

                FadeBlend = new Vector2(1f, 0f);

                yield return new WaitForSeconds(FadeOutTime);

                if (GetComponent<Collider>())
                {

                    if (ClientManager.skillEffects.ContainsKey(info.UniqueSubId))
                    {
                        ClientManager.skillEffects.Remove(info.UniqueSubId);
                    }
                }


                // the very important ***
                Root.reportChildDestory();

                Destroy(gameObject);
            }
            else
            {
                // A lifetime of exactly 0 still waits one frame before the bullet is destroyed.
                if (time > 0) {
                    yield return new WaitForSeconds(time);
                }
                else {
                    yield return null;
                }

                if (GetComponent<Collider>())
                {
                    if (ClientManager.skillEffects.ContainsKey(info.UniqueSubId))
                    {
                        ClientManager.skillEffects.Remove(info.UniqueSubId);
                    }
                }
                

                // the very important ***
                Root.reportChildDestory();

                Destroy(gameObject);
            }
            
        }

    }

    /// <summary>
    /// Spawned effects are destroyed right away, even when the bullet itself still waits or fades
    /// out. Clear(0f) therefore removes effects this frame and the bullet on the next frame.
    /// </summary>
    public void Clear(float time) {

        StartCoroutine(DestroyBullet(time));

        EfxData.ForEach( (efx) =>{ if (efx.ObjInScene != null) { Destroy(efx.ObjInScene); } } );

    }

    /// <summary>
    /// Stores the timestamp that OnDestroy hands to chained bullets, then takes the immediate
    /// destroy path.
    /// </summary>
    public void ClearImmediately(float timeStamp ) {

        TimeStampDestroy = timeStamp; 
        Clear(-1);

    }

    /// <summary>
    /// Destroys the bullet immediately but removes only the effects flagged DestroyOnInterrupt; the
    /// others stay in the scene. TimeStampDestroy is left unchanged.
    /// </summary>
    public void ClearInterrupt()
    {

        StartCoroutine(DestroyBullet(-1f));

        EfxData.ForEach((efx) => { if (efx.ObjInScene != null && efx.DestroyOnInterrupt ) { Destroy(efx.ObjInScene); } });

    }

    /// <summary>
    /// Unregisters the id and destroys the object without calling Root.reportChildDestory and
    /// without touching spawned effects.
    /// </summary>
    public void ClearChild() {


        if (GetComponent<Collider>())
        {
            if (ClientManager.skillEffects.ContainsKey(info.UniqueSubId))
            {
                ClientManager.skillEffects.Remove(info.UniqueSubId);
            }
        }


        Destroy(gameObject);

    }

    public void OnTriggerEnter(Collider HitCollider)
    {

        recTriggerEnter(HitCollider);

    }

    /// <summary>
    /// Public so that another collider's script can forward its contacts into the same hit logic.
    /// </summary>
    public void recTriggerEnter(Collider HitCollider)
    {

        BulletTrigger(HitCollider);


    }

    public void recTriggerExit(Collider HitCollider)
    {

    }

    /// <summary>
    /// Scales only the first collider found, checking box, then sphere, then capsule. For example,
    /// a sphere of radius 0.5 resized by 2 becomes radius 1.
    /// </summary>
    public void ResizeCollinder(float size) {
        BoxCollider bc = gameObject.GetComponent<BoxCollider>();
        SphereCollider sc = gameObject.GetComponent<SphereCollider>();
        CapsuleCollider cc = gameObject.GetComponent<CapsuleCollider>();

        if (bc)
        {
            bc.size = bc.size * size;
        }
        else if (sc)
        {
            sc.radius = sc.radius * size;
        }
        else if (cc)
        {

            cc.radius = cc.radius * size;
            cc.height = cc.height * size;

        }

    }

    /// <summary>
    /// Ignores objects in the owner's damageControlList. It only sends reaction messages; the hit
    /// is counted later, when the target replies. Once HitCount reaches MaxHits, any further
    /// contact turns off collision detection on the Rigidbody.
    /// </summary>
    public virtual void BulletTrigger(Collider HitCollider)
    {

        if ( ! info.OwnerDirector.damageControlList.Contains(HitCollider.gameObject.GetInstanceID()) )
        {

            if (HitCollider.CompareTag("Prop") || HitCollider.CompareTag("Land") )
            {
                if (HitCount < MaxHits)
                {
                    LastHitCollinder = HitCollider;
                    LastHitUnit = HitCollider;

                    HitCollider.SendMessage("recReaction_Prop", new Action.ReactionInfo(info.UniqueSubId, info.OwnerNode, transform, HitCollider.transform, true, calDirFromOwner), SendMessageOptions.DontRequireReceiver);

                }
                else
                {
                    GetComponent<Rigidbody>().detectCollisions = false;
                }
            }
            else
            {

                if (HitCount < MaxHits)
                {

                    LastHitCollinder = HitCollider;
                    LastHitUnit = HitCollider;

                    if (HitCollider.CompareTag("Player") || HitCollider.CompareTag("Character"))
                    {

                        // A monster-owned bullet always reaches characters. A character-owned
                        // bullet reaches a character only when the two teams differ.
                        if (info.OwnerNode.GetComponent<MonDirector>())
                        {
                            HitCollider.SendMessage("recReaction_Unit", new Action.ReactionInfo(info.UniqueSubId, info.OwnerNode, transform, HitCollider.transform, true, calDirFromOwner), SendMessageOptions.DontRequireReceiver);
                        } else if (info.OwnerNode.GetComponent<ChaDirector>()) {

                            if ( HitCollider.GetComponent<ChaDirector>().team != info.OwnerDirector.extendCha.team ) { 
                                HitCollider.SendMessage("recReaction_Unit", new Action.ReactionInfo(info.UniqueSubId, info.OwnerNode, transform, HitCollider.transform, true, calDirFromOwner), SendMessageOptions.DontRequireReceiver);
                            }
                        }

                    }

                    if (HitCollider.CompareTag("Creature") || HitCollider.CompareTag("Monster"))
                    {

                        HitCollider.SendMessage("recReaction_Unit", new Action.ReactionInfo(info.UniqueSubId, info.OwnerNode, transform, HitCollider.transform, true, calDirFromOwner), SendMessageOptions.DontRequireReceiver);
                    }

                }
                else
                {
                    GetComponent<Rigidbody>().detectCollisions = false;
                }
            }
        }
    }

    /// <summary>
    /// The hit unit's reply to recReaction_Unit. Dead units are not counted or damaged, but the
    /// bullet is still cleared if the limit was already reached. A MaxHits of 0 never triggers the
    /// clear.
    /// </summary>
    public void recReaction_UnitBack(Action.ReactionInfo ReactionInfo)
    {
        if ( !  ReactionInfo.reactorNode.GetComponent< UnitDirector >().isDead ){
            ReactApply(ReactionInfo);
        }

        if (MaxHits != 0)
        {
            if (HitCount >= MaxHits)
            {
                Clear(0f);
            }
        }

    }

    /// <summary>
    /// Applies only when the owner is tagged Player, Character or Monster. hitTeam stays 0 for
    /// targets without a UnitDirector.
    /// </summary>
    public void ReactApply (Action.ReactionInfo ReactionInfo){

        // PLAYER
        if (info.OwnerNode.CompareTag("Player") || info.OwnerNode.CompareTag("Character") || info.OwnerNode.CompareTag("Monster"))

        {
            
            UnitDirector.types damageTypeTarget;
            int ownerTeam = 0;
            int hitTeam = 0;
            ownerTeam = info.OwnerDirector.team;
            
            if (ReactionInfo.reactorNode.GetComponent<UnitDirector>()) {
                hitTeam = ReactionInfo.reactorNode.GetComponent<UnitDirector>().team;
            }

            // CHARACTER
            if (ReactionInfo.reactorNode.gameObject.CompareTag("Player") || ReactionInfo.reactorNode.gameObject.CompareTag("Character"))
            {
                damageTypeTarget = UnitDirector.types.Character;

                if (chkHitCondition(info.targetType, info.ownerType, damageTypeTarget, ownerTeam, hitTeam)) {
                    // Character damage is reported only for monster owners. HitCount still rises
                    // for any hit that passes chkHitCondition, whether or not damage is applied.
                    if (ReactionInfo.damageApply && info.OwnerDirector is MonDirector)
                    {
                        ChaDirector cha = ReactionInfo.reactorNode.GetComponent(typeof(ChaDirector)) as ChaDirector;

                        ProcessManager.characterDamage(
                            (info.OwnerDirector as MonDirector).MonId,
                            info.ownerId,
                            info.actionId,
                            getScrollDirection(  calDirFromOwner ? info.OwnerDirector.transform : transform , ReactionInfo.reactorNode, cha.moveWorldDirection)
                            );
                    }

                    HitCount++;
                    
                }

            }
            // CREAUTRE
            else if (ReactionInfo.reactorNode.gameObject.CompareTag("Creature") || ReactionInfo.reactorNode.gameObject.CompareTag("Monster"))
            {
                damageTypeTarget = UnitDirector.types.Monster;

                if (chkHitCondition(info.targetType, info.ownerType, damageTypeTarget, ownerTeam, hitTeam)) {

                    if (ReactionInfo.damageApply)
                    {
                        MonDirector mon = ReactionInfo.reactorNode.GetComponent(typeof(MonDirector)) as MonDirector;
                        ProcessManager.monsterDamage(mon.uniqueId,
                            info.ownerId,
                            info.actionId,
                            getScrollDirection(calDirFromOwner ? info.OwnerDirector.transform : transform, ReactionInfo.reactorNode, mon.moveWorldDirection),
                            ReactionInfo.damageOnPartIndex
                        );
                    }

                    HitCount++;

                }

            }

        }

    }

    /// <summary>
    /// For Allie skills, both branches reduce to the same test: the teams must match. For Enemy
    /// skills, the target passes when the unit types differ or the teams differ. For example, a
    /// Character on team 1 hitting a Monster on team 1 with an Enemy skill passes because the types
    /// differ. Any other target type returns false.
    /// </summary>
    public bool chkHitCondition(Skill.targetTypes skillType, UnitDirector.types OwnerType, UnitDirector.types HitType, int ownerTeam, int HitTeam)
    {
        if (skillType == Skill.targetTypes.Allie)
        {
            if (OwnerType == HitType)
            {
                if (ownerTeam == HitTeam)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else {
                if (ownerTeam == HitTeam)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        } else if (skillType == Skill.targetTypes.Enemy)
        {
            if (OwnerType != HitType)
            {
                return true;
            }
            else {
                if (ownerTeam != HitTeam)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }


        return false;
    }

    public void recReaction_Bullet()
    {

    }

    /// <summary>
    /// Asks the prop to apply damage from this bullet's transform, but only when the bullet has a
    /// collider.
    /// </summary>
    protected void recReaction_PropLocal(PropDamageControl propTarget)
    {

        if (transform.GetComponent<Collider>() != null) {
            propTarget.recApplyDamage(transform);
        }

    }

    /// <summary>
    /// Private, but Unity's SendMessage still reaches it. Unlike the unit reply, it has no dead
    /// check.
    /// </summary>
    private void recReaction_PropBack(Action.ReactionInfo ReactionInfo)
    {

        ReactApply(ReactionInfo );

        if (MaxHits != 0)
        {
            if (HitCount >= MaxHits)
            {
                Clear(0f);
            }
        }
    }

    /// <summary>
    /// Sends the same reactions as BulletTrigger, but without the damageControlList filter, the hit
    /// limit or the team check.
    /// </summary>
    public void AOETrigger(Collider HitCollider)
    {

        if (HitCollider.CompareTag("Prop") || HitCollider.CompareTag("Land"))
        {

            HitCollider.SendMessage("recReaction_Prop", new Action.ReactionInfo(info.UniqueSubId, info.OwnerNode, transform, HitCollider.transform, true, calDirFromOwner), SendMessageOptions.DontRequireReceiver);

        }
        else {

            if (HitCollider.CompareTag("Player") || HitCollider.CompareTag("Character"))
            {
                HitCollider.SendMessage("recReaction_Unit", new Action.ReactionInfo(info.UniqueSubId, info.OwnerNode, transform, HitCollider.transform, true, calDirFromOwner), SendMessageOptions.DontRequireReceiver);
            }

            if (HitCollider.CompareTag("Creature") || HitCollider.CompareTag("Monster"))
            {
                
                HitCollider.SendMessage("recReaction_Unit", new Action.ReactionInfo(info.UniqueSubId, info.OwnerNode, transform, HitCollider.transform, true, calDirFromOwner), SendMessageOptions.DontRequireReceiver);
            }
        }

    }

    public void OnDestroy()
    {

        if (info != null) { 

        // Each chained bullet reuses its own SkillBullet info with the destroy timestamp, so its
        // StartSkill seeds Random from that time. It is placed at the chain point when something
        // was hit, and at this bullet's position otherwise.
        if (info.ChainBullet != null && info.ChainBullet.Count > 0 && TimeStampDestroy >= 0)
        {
            for (int i = 0; i < info.ChainBullet.Count; i++)
            {
                SkillControl.SkillInfo ni = info.ChainBullet[i].GetComponent<SkillBullet>().info;
                ni.reqTimeStampInSec = TimeStampDestroy;

                if (LastHitCollinder != null)
                {
                    info.ChainBullet[i].transform.position = GetChainPoint(i);
                }
                else
                {
                    info.ChainBullet[i].transform.position = transform.position;
                }

                info.ChainBullet[i].SendMessage("StartSkill", ni, SendMessageOptions.DontRequireReceiver);

            }
        }
        }

    }

    /// <summary>
    /// ChainBulletOption must have an entry for every chain index. OnGroundPoint casts 10 units
    /// down against the prop mask, and any miss or missing target falls back to this bullet's
    /// position.
    /// </summary>
    public Vector3 GetChainPoint(int index) {

        DebugX.Log(index);

        Vector3 pos = Vector3.zero;
        Ray ray;
        RaycastHit hit;
        int mask = 0;

        switch (info.ChainBulletOption[index]) {
            case SkillControl.SkillInfo.ChainOption.OnGroundPoint:
                ray = new Ray(transform.position, Vector3.down);
                mask = (int)LayerMaskX.prop();
                if (Physics.Raycast(ray, out hit,10f, mask))
                {
                    pos = hit.point;
                }
                else
                {
                    pos = transform.position;
                }
                break;
            case SkillControl.SkillInfo.ChainOption.LastTransformPoint:
                pos = transform.position;
                break;
            case SkillControl.SkillInfo.ChainOption.TargetTransformPoint: 
                if (LastHitCollinder != null)
                {
                    pos = LastHitCollinder.transform.position;
                }
                else {
                    pos = transform.position;
                }
                break;
            default:
                pos = transform.position;
                break;
        }

        return pos;

    }

    /// <summary>
    /// Assigns info in the same way as setSkillInfo.
    /// </summary>
    public void SetBulletInfo(SkillControl.SkillInfo nInfo) {
        info = nInfo;
    }

    /// <summary>
    /// Particles are cleared before playing so leftovers from an earlier run do not show. StartFade
    /// runs last and may lower the volume just set to 0 for a fade in.
    /// </summary>
    public void EnableThis() {

        EnebleSkill = true;

        GetComponent<Rigidbody>().detectCollisions = true;
        for (int i = 0; i < BulletAudio.Length; i++)
        {
            BulletAudio[i].volume = Config.userConfig.sfxVolume;
            BulletAudio[i].Play();
        }

        for (int i = 0; i < BulletAnimation.Length; i++)
        {
            BulletAnimation[i].Play();
        }

        for (int i = 0; i < BulletParticleSystem.Length; ++i)
        {
            BulletParticleSystem[i].Clear(true);
            var em = BulletParticleSystem[i].emission;
            em.enabled = true;
            BulletParticleSystem[i].Play();
        }

        StartFade();
        
    }

    /// <summary>
    /// Stops animations and particles, hides renderers through the shader alpha and turns off
    /// collisions; audio sources are not stopped here.
    /// </summary>
    public void DisableThis()
    {
        EnebleSkill = false;

        GetComponent<Rigidbody>().detectCollisions = false;
        for (int i = 0; i < BulletAnimation.Length; i++)
        {
            BulletAnimation[i].Stop();
        }

        for (int i = 0; i < BulletParticleSystem.Length; ++i)
        {
            BulletParticleSystem[i].Stop();
            BulletParticleSystem[i].Clear(true);
            var em = BulletParticleSystem[i].emission;
            em.enabled = false;
        }
        for (int i = 0; i < BulletRenderer.Length; i++)
        {
            BulletRenderer[i].material.SetFloat("_SkillAlpha", 0f);
        }

    }


    /// <summary>
    /// Returns 1 when the direction from local to target points along the target's movement, and -1
    /// otherwise. For example, a target at +x of the origin that is moving toward +x gives a dot of
    /// 1, which returns 1. A dot of exactly 0 also returns 1.
    /// </summary>
    float getScrollDirection(Transform local, Transform target, Vector3 moveWorldDirection)
    {
        return (Vector3.Dot(Vector3.Normalize(target.position - local.position), moveWorldDirection) >= 0 ? 1 : -1);
    }

    /// <summary>
    /// Uses the same test as getScrollDirection, but returns 1 or 0 instead of 1 or -1.
    /// </summary>
    int getMoveAlternateFromDirection(Transform local, Transform target, Vector3 moveWorldDirection)
    {
        return (Vector3.Dot(Vector3.Normalize(target.position - local.position), moveWorldDirection) >= 0 ? 1 : 0);
    }

    /// <summary>
    /// Appends every effect prefab, without checking for null or duplicate entries.
    /// </summary>
    public void preLoadEfx(ref List<GameObject> resObj) {

        for (int i = 0; i < EfxData.Count; i++)
        {
            resObj.Add(EfxData[i].Obj);
        }
    }

    /// <summary>
    /// OrderBy is a stable sort, so effects with equal start times keep their list order.
    /// </summary>
    public void sortEfx() {

        EfxData = EfxData.OrderBy((ord) => { return ord.StartTime; }).ToList();

    }

}
