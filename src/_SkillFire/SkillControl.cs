/*
 * Drives one skill instance. SetInfo receives the cast's SkillInfo and scales the lifetime and
 * detection radius by the charge rate. It then resolves each child's target and hands every child
 * object its own copy of the info, either at once or after that child's start time, and schedules
 * the effect spawns. preFindTarget picks targets and encodes one token per child into an
 * "&"-joined string, in the form parsed by targetInfo's string constructor; setTempTarget turns
 * those tokens back into transforms on ChildData. Children and effects are started through
 * SendMessage and coroutines, and InterruptSkill sets a shared flag that pending coroutines check
 * before acting.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// do preLoad skillPrefab in the res
/// 
/// </summary>
[AddComponentMenu("BlastBreaker/Skill/Control")]
public class SkillControl : MonoBehaviour {
    /// <summary>
    /// When true, preFindTarget skips detection and reports "na" for every child.
    /// </summary>
    public bool NoDamage = false;

    /// <summary>
    /// Private and set to true, so SetInfo takes the branch that forces DelayTime to 0, and the
    /// lateness compensation based on reqTimeStampRoot is not applied.
    /// </summary>
    private bool DebugNoDelay = true;
    
    /// <summary>
    /// x and y are the interpolation endpoints, and z receives MathX.Lerp(x, y, charge rate); z is
    /// the radius passed to OverlapSphere.
    /// </summary>
    public Vector3 MaxDetectRadius = Vector3.zero;
    public bool haveLifeTime = false;
    /// <summary>
    /// Same x/y/z layout as MaxDetectRadius; z is the lifetime in seconds passed to DestoryRoot
    /// when haveLifeTime is set.
    /// </summary>
    public Vector3 LifeTime = Vector3.zero;

    /// <summary>
    /// Copied into every SkillInfo by SetInfo, and decides which filter rules preFindTarget
    /// applies.
    /// </summary>
    public UnitDirector.types UserType;

    /// <summary>
    /// Set at the end of SetInfo; FixedUpdate follows the bone only once it is true.
    /// </summary>
    [HideInInspector]
    public bool SkillReady = false;

    /// <summary>
    /// One entry per child object; index i here matches index i of the targetInfo array and of the
    /// "&amp;"-separated tokens built by preFindTarget.
    /// </summary>
    public List<SkillChildData> ChildData = new List<SkillChildData>();
    public List<SkillEfxData> EfxData = new List<SkillEfxData>();
    public string BoneName = string.Empty;
    public bool BoneSnap = false;
    public bool FollowBone = false;
    /// <summary>
    /// Backing field of Interrupt; once true, it is never reset in this class.
    /// </summary>
    public bool Interrupt_;

    /// <summary>
    /// Read by the SkillStart and EfxStart coroutines after their wait, so setting it through
    /// InterruptSkill cancels work that has not started yet.
    /// </summary>
    public bool Interrupt{
        get {
            return Interrupt_;
        }
        set {
            Interrupt_ = value;
        }
    }

    /// <summary>
    /// The SkillInfo given to SetInfo, kept so the effect coroutines and FixedUpdate can reach the
    /// owner's node and UnitDirector.
    /// </summary>
    public SkillInfo tempInfo;
    /// <summary>
    /// Reassigned with a new copy for each child in SetInfo's loop.
    /// </summary>
    public SkillInfo SendData;

    /// <summary>
    /// Selection rules used by FindTarget; None and any unhandled value give no target.
    /// </summary>
    public enum AutoTargetTypes
    {
        None = -1,
        FromSource = 0,
        NearestInFront = 1,
        NearestInSphere = 2,
        RandomInFront = 3,
        RandomInSphere = 4,
    }
    public enum AutoPlayerTargetTypes
    {
        None = -1,
        NearestInFront = 1,
        NearestInSphere = 2,
        RandomInFront = 3,
        RandomInSphere = 4,
    }
    public enum AutoMonsterTargetTypes
    {
        None = -1,
        FromAI = 0,
        NearestInFront = 1,
        NearestInSphere = 2,
        RandomInFront = 3,
        RandomInSphere = 4,
    }
    /// <summary>
    /// Lock target from the incoming SkillInfo, returned by FindTarget for FromSource.
    /// </summary>
    public Transform sourceTarget;
    public Skill.targetTypes TargetType = Skill.targetTypes.None;

    [Serializable]
    public class SkillInfo
    {
        public UnitDirector.types ownerType;
        public Skill.targetTypes targetType = Skill.targetTypes.None;

        /// <summary>
        /// One entry per child; SetInfo fills it with "no target" entries when it is null or empty.
        /// </summary>
        public targetInfo[] targetInfo;

        public enum ChainOption
        {
            LastTransformPoint,
            TargetTransformPoint,
            OnGroundPoint
        }

        public bool castDamage;
        public int UniqueRootId;
        public int UniqueSubId;
        public int ownerId = -1;
        public int actionId = -1;
        public bool isStartAtOwner;
        public Transform LockTarget;
        public Transform OwnerNode;
        public UnitDirector OwnerDirector;
        /// <summary>
        /// SkillStart and SkillPrepare replace ChainBullet and ChainBulletOption with the child's
        /// own lists, so these references are shared with ChildData rather than copied per info.
        /// </summary>
        public List<GameObject> ChainBullet = new List<GameObject>();
        public List<ChainOption> ChainBulletOption = new List<ChainOption>();
        /// <summary>
        /// Seconds by which the start is late; SetInfo caps it at 0.2, and SkillStart recomputes it
        /// as the part of a child's start time already passed.
        /// </summary>
        public float DelayTime;
        /// <summary>
        /// reqTimeStampRoot is compared against Time.time in SetInfo; reqTimeStampInSec is the root
        /// stamp plus a child's wait.
        /// </summary>
        public float reqTimeStampRoot;
        public float reqTimeStampInSec;
        public float ChargeRate;

        /// <summary>
        /// Both building constructors start UniqueSubId equal to the root id; SkillStart and
        /// SkillPrepare later overwrite it with the child's serial number.
        /// </summary>
        public SkillInfo(int newOwnerId, int newActionId, Transform newTarget, Transform nOwnerNode, int newUniqueRootId, float nTimeStampInSec, float nChargeRate)
        {
            UniqueSubId = newUniqueRootId;
            UniqueRootId = newUniqueRootId;
            ownerId = newOwnerId;
            actionId = newActionId;
            LockTarget = newTarget;
            OwnerNode = nOwnerNode;
            reqTimeStampRoot = nTimeStampInSec;
            ChargeRate = nChargeRate;
            
            OwnerDirector = getOwnerDir(OwnerNode);
        }
        public SkillInfo(int newOwnerId, int newActionId, targetInfo[] ntargetInfo, Transform nOwnerNode, int newUniqueRootId, float nTimeStampInSec, float nChargeRate)
        {
            UniqueSubId = newUniqueRootId;
            UniqueRootId = newUniqueRootId;
            ownerId = newOwnerId;
            actionId = newActionId;
            this.targetInfo = ntargetInfo;
            OwnerNode = nOwnerNode;
            reqTimeStampRoot = nTimeStampInSec;
            ChargeRate = nChargeRate;

            OwnerDirector = getOwnerDir(OwnerNode);
        }

        /// <summary>
        /// Per-child copy: UniqueSubId is reset to the root id, and targetInfo, DelayTime,
        /// isStartAtOwner and the chain lists are not taken from the source. The copy therefore
        /// starts with a null targetInfo and fresh empty chain lists.
        /// </summary>
        public SkillInfo(SkillInfo nInfo)
        {
            ownerType = nInfo.ownerType;
            targetType = nInfo.targetType;
            UniqueSubId = nInfo.UniqueRootId;
            UniqueRootId = nInfo.UniqueRootId;
            ownerId = nInfo.ownerId;
            actionId = nInfo.actionId;
            LockTarget = nInfo.LockTarget;
            OwnerNode = nInfo.OwnerNode;
            reqTimeStampInSec = nInfo.reqTimeStampInSec;
            reqTimeStampRoot = nInfo.reqTimeStampRoot;
            ChargeRate = nInfo.ChargeRate;

            // OwnerDirector is looked up again from OwnerNode rather than copied.
            OwnerDirector = getOwnerDir(OwnerNode); 
        }
        /// <summary>
        /// Returns null when source is null or has no UnitDirector.
        /// </summary>
        public UnitDirector getOwnerDir(Transform source)
        {
            if (source != null && source.GetComponent<UnitDirector>() != null)
            {
                return source.GetComponent<UnitDirector>();
            }
            else
            {
                return null;
            }
        }



    }
    /// <summary>
    /// 0=char 1=mon
    /// </summary>
    public class targetInfo{
        public bool haveTarget;
        public int TargetID;
        public int SerialNumber;
        public UnitDirector.types UnitType;
        public targetInfo(bool nHaveTarget, int nTargetID, int nSerialNumber, UnitDirector.types UnitType)
        {
            haveTarget = nHaveTarget;
            TargetID = nTargetID;
            SerialNumber = nSerialNumber;
            this.UnitType = UnitType;
        }

        /// <summary>
        /// Parses a token built by preFindTarget. The first character picks the unit type ('M'
        /// monster, 'P' character, anything else -1), and the rest is converted to the id, so "M42"
        /// gives Monster with TargetID 42.
        /// </summary>
        public targetInfo(bool nHaveTarget, string nTargetID, int nSerialNumber)
        {
            haveTarget = nHaveTarget;
            TargetID = nTargetID.Substring(1).ToInt32_();
            SerialNumber = nSerialNumber;
            if (nTargetID[0] == 'M')
            {
                UnitType = UnitDirector.types.Monster;
            }
            else if (nTargetID[0] == 'P')
            {
                UnitType = UnitDirector.types.Character;
            }
            else
            {
                UnitType = (UnitDirector.types)(-1);
            }
        }

    }
    [Serializable]
    public class SkillChildData
    {
        /// <summary>
        /// InterruptAble lets an interrupt replace this child's StartSkill with Clear;
        /// DestroyOnInterrupt also makes InterruptSkill call the bullet's ClearInterrupt.
        /// </summary>
        public bool InterruptAble = true;
        public bool DestroyOnInterrupt;
        public Type objType;
        public GameObject Obj = null;
        /// <summary>
        /// When true, the child is started by SkillStart after StartTime; when false, SkillPrepare
        /// sends it SetBulletInfo at once.
        /// </summary>
        public bool haveStartTime;
        public float StartTime = 0.0f;
        public AutoTargetTypes AutoTargetType = AutoTargetTypes.None;
        public bool isStartAtOwnerNode;
        public List<GameObject> ChainBullet = new List<GameObject>();
        public List<SkillInfo.ChainOption> ChainBulletOption = new List<SkillInfo.ChainOption>();
        /// <summary>
        /// Resolved by setTempTarget from the target list; null when no live unit was found.
        /// </summary>
        public Transform target;
        /// <summary>
        /// New entries default to a timed start.
        /// </summary>
        public SkillChildData(){
            haveStartTime = true;
        }
    }
    [Serializable]
    public class SkillEfxData{
        /// <summary>
        /// Decides where EfxStart spawns the effect and which transform it follows.
        /// </summary>
        public enum Snap {
            StartPoint = 0,
            OwnerPoint = 1,
            SnapBone = 2,
            SnapTransfrom = 3
        }
        public bool isStart;
        public float StartTime;
        public GameObject Obj;

        public Snap SnapType;
        public bool Follow;
        public string SnapBone = string.Empty;
        public bool SnapGround = false;

        /// <summary>
        /// With SnapBone or SnapTransfrom, EfxStart applies the offsets relative to this skill root
        /// before re-parenting to the follow transform.
        /// </summary>
        public bool refRoot = true;

        /// <summary>
        /// Filled in by EfxStart from SnapType.
        /// </summary>
        public Transform FollowTransform;

        public Vector3 position = Vector3.zero;
        public Vector3 rotation = Vector3.zero;
        public Vector3 scale = Vector3.one;
        /// <summary>
        /// Spawned instance, kept so InterruptSkill can destroy it.
        /// </summary>
        public GameObject ObjInScene;

        public bool DestroyOnInterrupt;

        /// <summary>
        /// Returns the prefab reference so preLoadEfx can gather it.
        /// </summary>
        public GameObject preLoadEfx ()
        {
            return Obj;
        }
    }

    void Start(){

    }
    void Update () {


    }
    void FixedUpdate(){
        // Only position is copied each physics step; the bone index is looked up through
        // unitBonesHash by BoneName.
        if (FollowBone && tempInfo != null && SkillReady)
        {
            transform.position = tempInfo.OwnerDirector.unitBones[tempInfo.OwnerDirector.unitBonesHash[BoneName]].position;
        }
    }
    void LateUpdate()
    {

    }
    /// <summary>
    /// Entry point that starts the skill: every child and effect is scheduled from here, and
    /// FixedUpdate's bone following waits for it.
    /// </summary>
    public void SetInfo(SkillInfo newInfo)
    {
        tempInfo = newInfo;
        
        sourceTarget = tempInfo.LockTarget;
        // Owner and target types come from this component's settings, overriding whatever the
        // caller set.
        tempInfo.ownerType = UserType;
        tempInfo.targetType = TargetType;
        LifeTime.z = MathX.Lerp(LifeTime.x, LifeTime.y, tempInfo.ChargeRate);
        MaxDetectRadius.z = MathX.Lerp(MaxDetectRadius.x, MaxDetectRadius.y, tempInfo.ChargeRate);

        // Without target data, each child gets a placeholder with haveTarget false, so
        // setTempTarget clears every ChildData target.
        if (newInfo.targetInfo == null || newInfo.targetInfo.Length == 0)
        {
            newInfo.targetInfo = new targetInfo[ChildData.Count];
            for (int i = 0; i < newInfo.targetInfo.Length; i++)
            {
                newInfo.targetInfo[i] = new targetInfo(false, -1, -1, (UnitDirector.types)(-1)); 
            }
        }
        
        setTempTarget(newInfo.targetInfo);

        if (!DebugNoDelay)
        {
            // Lateness since the root request is clamped to 0..0.2 s and subtracted from the
            // lifetime, which is kept at least 0.1 s. For example, 0.5 s late gives DelayTime 0.2,
            // and a 2.0 lifetime becomes 1.8.
            tempInfo.DelayTime = Mathf.Max(Time.time - tempInfo.reqTimeStampRoot, 0);
            if (tempInfo.DelayTime > 0.2f)
            {
                tempInfo.DelayTime = 0.2f;
            }
            LifeTime.z -= tempInfo.DelayTime;

            if (LifeTime.z < 0.1f)
            {
                LifeTime.z = 0.1f;
            }
        }
        else
        {
            tempInfo.DelayTime = 0;
        }
        if (tempInfo.DelayTime < 0)
        {
            Debug.LogWarning(tempInfo.DelayTime + " " + Time.time + " " + tempInfo.reqTimeStampRoot);
        }

        // A lifetime is enforced only when haveLifeTime is set. A non-positive value destroys the
        // root at once, though Unity defers Destroy to the end of the frame, so the loops below
        // still run in this call.
        if (haveLifeTime && LifeTime.z > 0)
        {
            StartCoroutine(DestoryRoot(LifeTime.z));
        }
        else if (haveLifeTime && LifeTime.z <= 0)
        {
            Destroy(gameObject);
        }

        // Each child gets its own copy, so the per-child edits in SkillStart or SkillPrepare do
        // not touch tempInfo.
        for (int i = 0; i < ChildData.Count; i++)
        {
            SendData = new SkillInfo(tempInfo);
            SendData.isStartAtOwner = ChildData[i].isStartAtOwnerNode;
            // Sent with SendMessage's default options, which log an error if Obj has no
            // setSkillInfo receiver.
            ChildData[i].Obj.SendMessage("setSkillInfo", SendData);

            if (ChildData[i].haveStartTime)
            {
                // The start time is reduced by the lateness, so a late request catches up.
                // StartCoroutine runs SkillStart up to its first yield before returning, so it
                // still sees this iteration's SendData.
                StartCoroutine(SkillStart(ChildData[i].StartTime - tempInfo.DelayTime, SendData, tempInfo.targetInfo[i].SerialNumber,
                ChildData[i].AutoTargetType, ChildData[i].Obj, i));
            }
            else
            {
                SkillPrepare(SendData, tempInfo.targetInfo[i].SerialNumber,
                ChildData[i].AutoTargetType, ChildData[i].Obj, i);
            }

        }
        // Effects use their raw StartTime without subtracting DelayTime.
        for (int j = 0; j < EfxData.Count; j++)
        {
            StartCoroutine(EfxStart(EfxData[j].StartTime, EfxData[j]));
        }
        SkillReady = true;
    }

    /// <summary>
    /// Fills the child's info with its target, serial number, chain data and request time, then
    /// waits WaitTime. It then sends StartSkill, or Clear when the child is interruptible and the
    /// skill has been interrupted; targetType is not read.
    /// </summary>
    IEnumerator SkillStart(float WaitTime, SkillInfo skillInfo, int nUniqueSub, AutoTargetTypes targetType, GameObject obj, int index)
    {
        if (obj != null)
        {
            skillInfo.LockTarget = ChildData[index].target;
            skillInfo.UniqueSubId = nUniqueSub;
            skillInfo.reqTimeStampInSec = skillInfo.reqTimeStampRoot + WaitTime;
            skillInfo.ChainBullet = ChildData[index].ChainBullet;
            skillInfo.ChainBulletOption = ChildData[index].ChainBulletOption;
            // Runs before the first yield, so SendData is still the copy SetInfo made for this
            // child.
            obj.SendMessage("setSkillInfo", SendData);
        }
        // A non-positive wait means the start is already late. For example, StartTime 0.1 with
        // DelayTime 0.15 gives WaitTime -0.05, so DelayTime becomes 0.05 and the child starts at
        // once.
        if (WaitTime > 0)
        {
            yield return new WaitForSeconds(WaitTime);
            skillInfo.DelayTime = 0;
        }
        else
        {
            skillInfo.DelayTime = -WaitTime;
        }
        if (obj != null)
        {
            if (ChildData[index].InterruptAble && Interrupt)
            {
                obj.SendMessage("Clear", -1, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                obj.SendMessage("StartSkill", skillInfo, SendMessageOptions.DontRequireReceiver);
            }
        }



        yield break;
    }
    /// <summary>
    /// Spawns one effect after its start time unless the skill was interrupted, then places,
    /// parents and offsets it according to the SnapType, SnapGround, refRoot and Follow settings.
    /// </summary>
    IEnumerator EfxStart(float WaitTime, SkillEfxData data)
    {
        yield return new WaitForSeconds(WaitTime);
        if (!Interrupt && data != null && data.Obj != null)
        {
            Vector3 position = transform.position;
            switch (data.SnapType){
                case SkillEfxData.Snap.StartPoint:
                    position = transform.position;
                    data.FollowTransform = transform;
                    break;
                // Uses the owner node's transform, so OwnerPoint needs tempInfo.OwnerNode set.
                case SkillEfxData.Snap.OwnerPoint:
                    position = tempInfo.OwnerNode.transform.position;
                    data.FollowTransform = tempInfo.OwnerNode.transform;
                    break;
                // The bone is found by name through unitBonesHash and read from unitBones.
                case SkillEfxData.Snap.SnapBone:
                    position = tempInfo.OwnerDirector.unitBones[tempInfo.OwnerDirector.unitBonesHash[data.SnapBone]].position;
                    data.FollowTransform = tempInfo.OwnerDirector.unitBones[tempInfo.OwnerDirector.unitBonesHash[data.SnapBone]];
                    break;
                case SkillEfxData.Snap.SnapTransfrom:
                    position = transform.position;
                    data.FollowTransform = transform;
                    break;
            }
            // A name ending in '#' marks a loader object; it is replaced by the variant for the
            // owner's surface, and the replacement is stored back in data.Obj.
            if (data.Obj.name.EndsWith("#"))
            {
                data.Obj = data.Obj.GetComponent<EffectSurfaceLoader>().getObject(tempInfo.OwnerDirector.surface);
            }
            if (data.SnapGround)
            {
                // The ray starts just above the point, so a surface exactly at it is still hit,
                // and looks up to 5 units down on the solid layers; with no hit, the position is
                // unchanged.
                Vector3 ray = position + Vector3.up * 0.01f;
                RaycastHit hit;
                if (Physics.Raycast(ray, Vector3.down, out hit, 5, LayerMaskX.solid()))
                {
                    position = hit.point;
                }
            }
            // Rotation is taken from the skill root regardless of SnapType.
            data.ObjInScene = (GameObject)Instantiate(data.Obj, position, transform.rotation);

            data.ObjInScene.SendMessage("GetUnitDer", tempInfo.OwnerDirector, SendMessageOptions.DontRequireReceiver);

            // Parenting to the root first makes the offsets below local to the skill root. The
            // later re-parent to FollowTransform keeps the resulting world pose, since Unity's
            // parent setter preserves world position.
            if (data.refRoot && (data.SnapType == SkillEfxData.Snap.SnapBone || data.SnapType == SkillEfxData.Snap.SnapTransfrom))
            {
                data.ObjInScene.transform.parent = transform;
            }
            else if (data.FollowTransform != null)
            {
                data.ObjInScene.transform.parent = data.FollowTransform;
            }
            else
            {
                Debug.LogWarning("no follow");
                data.ObjInScene.transform.parent = transform;
            }
            // position is added to the spawn's local position in its current parent, while
            // rotation and scale replace the local values.
            data.ObjInScene.transform.localPosition = data.ObjInScene.transform.localPosition + data.position;
            data.ObjInScene.transform.localEulerAngles = data.rotation;
            data.ObjInScene.transform.localScale = data.scale;

            if (data.refRoot && (data.SnapType == SkillEfxData.Snap.SnapBone || data.SnapType == SkillEfxData.Snap.SnapTransfrom))
            {
                data.ObjInScene.transform.parent = data.FollowTransform;
            }
            // Non-following effects are moved under ClientManager.EffectRoot, keeping their world
            // pose but no longer moving with the owner or skill.
            if (!data.Follow)
            {
                data.ObjInScene.transform.parent = ClientManager.EffectRoot;
            }
        }
        yield break;
    }
    /// <summary>
    /// Immediate counterpart of SkillStart for children without a start time: it sets the same
    /// per-child fields with no delay and sends SetBulletInfo instead of StartSkill; targetType is
    /// not read.
    /// </summary>
    void SkillPrepare(SkillInfo skillInfo, int nUniqueSub, AutoTargetTypes targetType, GameObject obj, int index)
    {

        skillInfo.LockTarget = ChildData[index].target;
        skillInfo.UniqueSubId = nUniqueSub;
        skillInfo.ChainBullet = ChildData[index].ChainBullet;
        skillInfo.ChainBulletOption = ChildData[index].ChainBulletOption;
        skillInfo.reqTimeStampInSec = skillInfo.reqTimeStampRoot;
        obj.SendMessage("SetBulletInfo", skillInfo, SendMessageOptions.DontRequireReceiver);

    }
    /// <summary>
    /// Picks one target per child and returns one token each, joined by "&amp;", such as
    /// "M12&amp;na&amp;P3" for three children. "M" or "P" followed by uniqueId marks a monster or
    /// character, and "na" marks no target. cRate sets the detection radius and team is the
    /// caster's team.
    /// </summary>
    public string preFindTarget(float cRate, int team){
        string str = string.Empty;
        MaxDetectRadius.z = MathX.Lerp(MaxDetectRadius.x, MaxDetectRadius.y, cRate);
        // Replaces the public list, so UnitInRange holds only the result of the latest call.
        UnitInRange = new List<Collider>();

        int ownerTeam = 0;
        // hitTeam lives outside the filter lambdas and is updated only for colliders with a
        // UnitDirector, so a collider without one is compared with the last team seen, or -1 for
        // the first.
        int hitTeam = -1;
        UnitDirector.types hitUnitType;
        
        
        ownerTeam = team;

        if (!NoDamage)
        {
            switch (TargetType)
            {
                // RemoveAll drops entries where the lambda returns true. Allie keeps only
                // character-layer units on the caster's team for a character caster, and only
                // monster-layer units for a monster caster; other caster types keep nothing.
                case Skill.targetTypes.Allie:
                    UnitInRange.AddRange(Physics.OverlapSphere(transform.position, MaxDetectRadius.z, LayerMaskX.units()));
                    UnitInRange.RemoveAll(u =>
                    {
                        hitUnitType = getUnitTypeFromLayer(u.gameObject.layer);
                        if (u.GetComponent<UnitDirector>())
                        {
                            hitTeam = u.GetComponent<UnitDirector>().team;
                        }
                        if (UserType == UnitDirector.types.Character)
                        {
                            if (hitUnitType == UserType)
                            {
                                if (ownerTeam == hitTeam)
                                {
                                    return false;
                                }
                                return true;
                            }
                            return true;
                        }
                        else if (UserType == UnitDirector.types.Monster)
                        {
                            if (hitUnitType == UserType)
                            {
                                return false;
                            }
                            return true;
                        }
                        return true;
                    });
                    break;
                // Enemy keeps, for a character caster, character-layer units on another team plus
                // every unit not on a character layer. For a monster caster it keeps everything
                // not on a monster layer; other caster types keep nothing.
                case Skill.targetTypes.Enemy:
                    UnitInRange.AddRange(Physics.OverlapSphere(transform.position, MaxDetectRadius.z, LayerMaskX.units()));
                    UnitInRange.RemoveAll(u =>
                    {
                        hitUnitType = getUnitTypeFromLayer(u.gameObject.layer);
                        if (u.GetComponent<UnitDirector>())
                        {
                            hitTeam = u.GetComponent<UnitDirector>().team;
                        }
                        if (UserType == UnitDirector.types.Character)
                        {
                            if (hitUnitType == UserType)
                            {
                                if (ownerTeam != hitTeam)
                                {
                                    return false;
                                }
                                return true;
                            }
                            return false;
                        }
                        else if (UserType == UnitDirector.types.Monster)
                        {
                            if (hitUnitType == UserType)
                            {
                                return true;
                            }
                            return false;
                        }
                        return true;
                    });
                    break;
            }

            // Any other TargetType leaves the list empty, so only FromSource children can get a
            // target.
            for (int i = 0; i < ChildData.Count; i++)
            {
                // Each child searches the same filtered list with its own AutoTargetType, so two
                // children may pick the same unit.
                Transform TargetTransform = FindTarget(ChildData[i].AutoTargetType, UnitInRange.ToArray());

                if (TargetTransform && TargetTransform.GetComponent<UnitDirector>())
                {
                    if (TargetTransform.GetComponent<MonDirector>())
                    {
                        str += "M" + TargetTransform.GetComponent<UnitDirector>().uniqueId;
                    }
                    else if (TargetTransform.GetComponent<ChaDirector>())
                    {
                        str += "P" + TargetTransform.GetComponent<UnitDirector>().uniqueId;
                    }
                    else
                    {
                        str += "na";
                    }
                }
                else
                {
                    str += "na";
                }
                // "&" goes only between tokens, so N children give N tokens and N-1 separators,
                // and zero children give an empty string.
                if (i + 1 < ChildData.Count)
                {
                    str += "&";
                }
            }
            
        }
        else
        {
            // With NoDamage, no detection happens and every child gets "na".
            for (int i = 0; i < ChildData.Count; i++)
            {
                str += "na";
                if (i + 1 < ChildData.Count)
                {
                    str += "&";
                }
            }
        }
        return str;
    }

    /// <summary>
    /// Maps each child index to a live unit transform: characters give their transform and monsters
    /// their nodeCenter. An entry beyond tInfo's length, without haveTarget, with an unknown type,
    /// or with an id missing or null in Unit.characters or Unit.monsters clears the target.
    /// </summary>
    public void setTempTarget(targetInfo[] tInfo)
    {
        for (int i = 0; i < ChildData.Count; i++)
        {
            if (tInfo.Length > i && tInfo[i].haveTarget)
            {
                if (tInfo[i].UnitType == UnitDirector.types.Character)
                {
                    if (Unit.characters.ContainsKey(tInfo[i].TargetID) && Unit.characters[tInfo[i].TargetID] != null)
                    {
                        ChildData[i].target = Unit.characters[tInfo[i].TargetID].transform;
                    }
                    else
                    {
                        ChildData[i].target = null;
                    }
                }
                else if (tInfo[i].UnitType == UnitDirector.types.Monster)
                {
                    if (Unit.monsters.ContainsKey(tInfo[i].TargetID) && Unit.monsters[tInfo[i].TargetID] != null)
                    {
                        ChildData[i].target = Unit.monsters[tInfo[i].TargetID].nodeCenter;
                    }
                    else
                    {
                        ChildData[i].target = null;
                    }
                }
                else
                {
                    ChildData[i].target = null;
                }

            }
            else
            {
                ChildData[i].target = null;
            }
        }
    }

    /// <summary>
    /// Acts only while Interrupt is false. It sets Interrupt, tells interruptible children with
    /// DestroyOnInterrupt to clear through SkillBullet.ClearInterrupt, and destroys spawned effects
    /// marked DestroyOnInterrupt.
    /// </summary>
    public void InterruptSkill()
    {
        if (!Interrupt)
        {
            Interrupt = true;
            // Children without a SkillBullet component are skipped here.
            ChildData.ForEach(s =>
                {
                    if (s.Obj != null && s.InterruptAble && s.DestroyOnInterrupt)
                    {
                        SkillBullet blt;
                        if (blt = s.Obj.GetComponent<SkillBullet>())
                        {
                            blt.ClearInterrupt();
                        }
                    }
                });

            EfxData.ForEach(efx =>
                {
                    if (efx.ObjInScene != null && efx.DestroyOnInterrupt)
                    {
                        Destroy(efx.ObjInScene);
                    }
                });
        }
    }

    /// <summary>
    /// Chooses one collider's transform by the given rule; an empty array yields sourceTarget for
    /// FromSource and null otherwise.
    /// </summary>
    public Transform FindTarget(AutoTargetTypes type, Collider[] c)
    {
        float closest = Mathf.Infinity;
        float sqrLen;
        int index = -1;

        List<Collider> list = new List<Collider>();

        if (c.Length > 0)
        {
            switch (type){
                case AutoTargetTypes.NearestInFront:

                    for (int i = 0; i < c.Length; i++)
                    {
                        // A positive dot product means the unit lies strictly in the skill root's
                        // forward half-space; squared distances are compared because they keep the
                        // same order as distances.
                        if (Vector3.Dot(transform.forward, VectorX.Direction(transform.position, c[i].transform.position)) > 0)
                        {
                            sqrLen = (transform.position - c[i].transform.position).sqrMagnitude;
                            if (sqrLen < closest)
                            {
                                closest = sqrLen;
                                index = i;
                            }
                        }
                    }
                    if (index > -1)
                    {
                        return c[index].transform;
                    }
                    else
                    {
                        return null;
                    }

                case AutoTargetTypes.NearestInSphere:
                    for (int i = 0; i < c.Length; i++)
                    {
                        sqrLen = (transform.position - c[i].transform.position).sqrMagnitude;
                        if (sqrLen < closest)
                        {
                            closest = sqrLen;
                            index = i;
                        }
                    }
                    if (index > -1)
                    {
                        return c[index].transform;
                    }
                    else
                    {
                        return null;
                    }

                case AutoTargetTypes.RandomInFront:
                    for (int i = 0; i < c.Length; i++)
                    {
                        if (Vector3.Dot(transform.forward, VectorX.Direction(transform.position, c[i].transform.position)) > 0)
                        {
                            list.Add(c[i]);
                        }
                    }
                    if (list.Count > 0)
                    {
                        // The int overload of Random.Range excludes the upper bound, so the index
                        // always falls within the list.
                        index = UnityEngine.Random.Range(0, list.Count);
                    }
                    if (index > -1)
                    {
                        return list[index].transform;
                    }
                    else
                    {
                        return null;
                    }
                case AutoTargetTypes.RandomInSphere:

                    // c is non-empty in this branch, so the index is always valid.
                    index = UnityEngine.Random.Range(0, c.Length);

                    if (index > -1)
                    {
                        return c[index].transform;
                    }
                    else
                    {
                        return null;
                    }
                case AutoTargetTypes.FromSource:
                    return sourceTarget;
                default:
                    return null;
                
            }
        }
        else
        {
            if (type == AutoTargetTypes.FromSource)
                return sourceTarget;
        }
        return null;
    }
    /// <summary>
    /// Counts children that reported themselves destroyed; once the count reaches ChildData.Count,
    /// the root tears itself down. With no children, the first report already does so, and each
    /// later report starts teardown again.
    /// </summary>
    int ChildDestoryCount = 0;
    public void reportChildDestory()
    {
        ChildDestoryCount++;
        if (ChildDestoryCount >= ChildData.Count)
        {
            StartCoroutine(DestoryRoot(0));
        }
    }

    /// <summary>
    /// Maps the unit's layer to a unit type by layer name; unmatched layers give -1.
    /// </summary>
    public UnitDirector.types getUnitTypeFromLayer(LayerMask layer)
    {
        if (layer == LayerMask.NameToLayer("Player") || layer == LayerMask.NameToLayer("Character"))
        {
            return UnitDirector.types.Character;
        }
        else if (layer == LayerMask.NameToLayer("Monster") || layer == LayerMask.NameToLayer("Creature"))
        {
            return UnitDirector.types.Monster;
        }
        else if (layer == LayerMask.NameToLayer("Land") || layer == LayerMask.NameToLayer("Prop"))
        {
            return UnitDirector.types.Prop;
        }
        return (UnitDirector.types)(-1);
    }

    /// <summary>
    /// Waits time seconds when positive, sends ClearChild(-1) to every child object, then destroys
    /// this root 0.1 s later.
    /// </summary>
    IEnumerator DestoryRoot(float time)
    {
        if (time > 0)
        {
            yield return new WaitForSeconds(time);
        }

        ChildData.ForEach(child =>
            {
                if (child.Obj)
                {
                    child.Obj.SendMessage("ClearChild", -1.0f, SendMessageOptions.DontRequireReceiver);
                }
            });
        //destroy eff
        Destroy(gameObject, 0.1f);
        yield break;
    }

    /// <summary>
    /// Returns 1 when the target lies ahead of local along moveWorldDirection or at a right angle
    /// to it (dot &gt;= 0), and -1 when it lies behind.
    /// </summary>
    int getMoveAlternateFromDirection(Transform local, Transform target, Vector3 moveWorldDirection)
    {
        float LAndT;
        float codoLMR;
        LAndT = Vector3.Dot(Vector3.Normalize(target.position - local.position), moveWorldDirection);

        codoLMR = LAndT >= 0 ? 1 : -1;

        return (int)codoLMR;
    }
    /// <summary>
    /// Filled by preFindTarget with the colliders that passed its team filter.
    /// </summary>
    public List<Collider> UnitInRange = new List<Collider>();
    /// <summary>
    /// Appends every effect prefab to resObj, then asks each child's SkillBullet to append its own;
    /// an effect entry is null when that effect has no Obj.
    /// </summary>
    public void preLoadEfx(ref List<GameObject> resObj)
    {
        foreach (SkillEfxData efx in EfxData)
        {
            resObj.Add(efx.preLoadEfx());
        }
        for (int i = 0; i < ChildData.Count; i++)
        {
            ChildData[i].Obj.GetComponent<SkillBullet>().preLoadEfx(ref resObj);
        }
    }

    /// <summary>
    /// Editor helper that converts EfxData into a SkillSystem.skillProcess and stores it in
    /// SkillSystem.PrcTempCopy.
    /// </summary>
    [ContextMenu("Copy to efxData to SkillSys Editor")]
    void copytoPrcDataTemp()
    {
        SkillSystem.skillProcess temp = new SkillSystem.skillProcess();
        //copy efx Data
        EfxData.ForEach(efx =>
            {
                SkillSystem.skillEvent findEv;
                // Effects whose StartTime is exactly equal share one OnTime event; otherwise a new
                // event is created.
                findEv = temp.Events.Find(ev =>
                    {
                        return ev.EventType == SkillSystem.skillEvent.eType.OnTime && ev.time == efx.StartTime;
                    });
                Debug.Log(efx.StartTime);
                SkillSystem.skillAction newAct = new SkillSystem.skillAction();
                newAct.ActionType = SkillSystem.skillAction.aType.callObj;
                newAct.callObj = efx.Obj;
                newAct.offSetPosition = efx.position;
                newAct.offSetRotation = efx.rotation;
                newAct.offSetScale = efx.scale;
                
                newAct.snapGround = efx.SnapGround;
                // The default parent is thisProcess; Follow switches it to the node the snap type
                // is relative to, except for SnapTransfrom, where Follow is not read.
                newAct.ParentNode = SkillSystem.skillAction.parent.thisProcess;
                switch (efx.SnapType){
                    case SkillEfxData.Snap.StartPoint:
                        newAct.Relative = SkillSystem.skillAction.offsetType.ProcessRoot;
                        if (efx.Follow){
                            newAct.ParentNode = SkillSystem.skillAction.parent.ProcessRoot;
                        }
                        break;
                    case SkillEfxData.Snap.OwnerPoint:
                        newAct.Relative = SkillSystem.skillAction.offsetType.owner;
                        if (efx.Follow)
                        {
                            newAct.ParentNode = SkillSystem.skillAction.parent.owner;
                        }
                        break;
                    case SkillEfxData.Snap.SnapBone:
                        newAct.Relative = SkillSystem.skillAction.offsetType.ownerBone;
                        newAct.boneSnapOwner = efx.SnapBone;
                        if (efx.Follow)
                        {
                            newAct.ParentNode = SkillSystem.skillAction.parent.ownerBone;
                        } 
                        break;
                    
                    case SkillEfxData.Snap.SnapTransfrom:
                        newAct.Relative = SkillSystem.skillAction.offsetType.thisProcess;
                        break;
                }
                
                
                if (findEv != null)
                {
                    Debug.Log("add efxStart Time " + efx.StartTime + " to  findEv " + findEv.time);
                    findEv.Actions.Add(newAct);
                }
                else
                {
                    Debug.Log("add new " + efx.StartTime);
                    SkillSystem.skillEvent newEv = new SkillSystem.skillEvent();
                    newEv.EventType = SkillSystem.skillEvent.eType.OnTime;
                    newEv.time = efx.StartTime;
                    newEv.startTime = efx.StartTime;
                    newEv.Actions.Add(newAct);
                    temp.Events.Add(newEv);
                }
            });


        // Numbers events by position and actions within each event by position; each event's unq
        // ends at twice its action count, so 3 actions give 6.
        temp.unq = temp.Events.Count;
        for (int i = 0; i < temp.Events.Count; i++)
        {
            temp.Events[i].evtID = i;
            temp.Events[i].unq = temp.Events[i].Actions.Count;
            for (int j = 0; j < temp.Events[i].Actions.Count; j++)
            {
                temp.Events[i].Actions[j].actID = j;
                temp.Events[i].unq++;
            }
        }
        SkillSystem.PrcTempCopy = temp;
    }
}
