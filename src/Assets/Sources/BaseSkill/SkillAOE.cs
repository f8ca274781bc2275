/*
 * Runs an area-of-effect skill on top of the bullet skill base. StartSkill scales the trigger and
 * repeat period by charge rate, shifts the timing window by the cast delay, stamps the start time
 * and places the object by snap mode. Trigger callbacks filter colliders by tag and hit condition,
 * give each new collider one entry hit inside the window, and track it in DetectUnit until it
 * exits. FixedUpdate opens the window after AoeTime.x and then sweeps damage over DetectUnit on an
 * interval until AoeTime.y. Two context-menu commands export the setup to skill system data or
 * clone the object without this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("BlastBreaker/Skill/AOE")]
public class SkillAOE : SkillBullet {
    /// <summary>
    /// x and y are the charge-rate bounds lerped in StartSkill; z holds the result that sizes the
    /// collider.
    /// </summary>
    public Vector3 AoeSize = Vector3.one;
    /// <summary>
    /// Same layout as AoeSize; z is the repeat period passed to AoeInterval.Check in FixedUpdate.
    /// </summary>
    public Vector3 Interval = Vector3.one;
    /// <summary>
    /// Seconds after StartTime when the damage window opens (x) and closes (y); StartSkill
    /// subtracts the cast delay from both.
    /// </summary>
    public Vector2 AoeTime = new Vector2(0, 1);
    /// <summary>
    /// lastTime is set to the current time when the window opens and after every sweep, so the
    /// period counts from the last damage.
    /// </summary>
    public IntervalX AoeInterval = new IntervalX();
    public float StartTime;
    /// <summary>
    /// Colliders that passed the filters and have not exited; these receive every periodic sweep.
    /// </summary>
    public List<Collider> DetectUnit = new List<Collider>();
    /// <summary>
    /// Instance IDs that already took the entry hit, so a collider that leaves and re-enters gets
    /// no second entry hit.
    /// </summary>
    public List<int> HitUnit = new List<int>();
    /// <summary>
    /// Local position used by snap_Point.
    /// </summary>
    public Vector3 snap_P_pos;
    /// <summary>
    /// Forward distance from the reference point to where the ground ray starts.
    /// </summary>
    public float snap_G_range;
    /// <summary>
    /// Height above the reference point at which the ground ray starts.
    /// </summary>
    public float snap_G_YposUp = 1.5f;
    /// <summary>
    /// Bone name looked up through the owner's unitBonesHash for snap_OwnerBone.
    /// </summary>
    public string snapBone = string.Empty;

    /// <summary>
    /// False while waiting for AoeTime.x; once true, FixedUpdate switches to the repeating phase.
    /// </summary>
    public bool StartAoeDamage;
    public bool lockRotate = true;
    public snapTypes snapType;
    public enum snapTypes
    {
        /// <summary>
        /// none is -1, so snap_Point is 0; none has no case in snapAOE, which leaves the position
        /// untouched.
        /// </summary>
        none=-1,snap_Point,snap_Ground_at_StartPoint,snap_Target,snap_Owner,snap_Ground_at_Owner,snap_Ground_at_Target,snap_OwnerBone
    }

    void Update()
    {
   

    }
    void FixedUpdate()
    {
        // Nothing runs, spin included, until the skill is enabled.
        if (EnebleSkill)
        {
            UpdateFade();
            if (!StartAoeDamage)
            {
                if (Time.time > StartTime + AoeTime.x)
                {
                    StartAoeDamage = true;
                    // The opening sweep only runs when the window starts after a delay; with x at
                    // 0 or below, entry hits from recTriggerEnter already cover units present at
                    // start.
                    if (AoeTime.x > 0)
                        ApplyAoeDamage();
                    // Set even when no sweep ran, so the first repeat is one period after opening.
                    AoeInterval.lastTime = Time.time;
                }
            }
            else
            {
                // The strict upper bound ends sweeps once AoeTime.y has passed; after that only
                // fade and spin continue.
                if (AoeInterval.Check(Time.time, Interval.z) && Time.time < StartTime + AoeTime.y)
                {
                    ApplyAoeDamage();
                }
            }
            spinBullet();
        }
	}
    public void OnTriggerEnter(Collider c)
    {
        // Forwarding lets other code feed colliders in through recTriggerEnter directly.
        recTriggerEnter(c);
	}
    public void OnTriggerExit(Collider c)
    {
        recTriggerExit(c);
    }
    public void recTriggerEnter(Collider c)
    {
        UnitDirector.types Type;
        int OwnerCamp = 0,TargetCamp =0;

        // info.OwnerDirector must be set before any trigger arrives; TargetCamp stays 0 for
        // colliders without a UnitDirector.
        OwnerCamp = info.OwnerDirector.team;
        if (c.GetComponent<UnitDirector>() != null)
            TargetCamp = c.GetComponent<UnitDirector>().team;

        if (c.CompareTag("Player") || c.CompareTag("Character"))
        {
            Type = UnitDirector.types.Character;
            // chkHitCondition decides from target and owner types and both teams whether a
            // character may be hit.
            if (chkHitCondition(info.targetType,info.ownerType,Type,OwnerCamp,TargetCamp))
            {
                if (!HitUnit.Contains(c.GetInstanceID()))
                {
                    // Inclusive bounds here, unlike the strict upper bound in FixedUpdate.
                    if (Time.time >= StartTime + AoeTime.x && Time.time <= StartTime + AoeTime.y)
                    {
                        HitUnit.Add(c.GetInstanceID());
                        AOETrigger(c);
                    }
                }
                // Tracking happens even outside the window, so a unit that entered early is still
                // reached by later sweeps.
                if (!DetectUnit.Contains(c))
                {
                    DetectUnit.Add(c);
                }
            }
        }
        else if (c.CompareTag("Creature") || c.CompareTag("Monster"))
        {
                Type = UnitDirector.types.Monster;
            if (chkHitCondition(info.targetType,info.ownerType,Type,OwnerCamp,TargetCamp))
            {
            if (!HitUnit.Contains(c.GetInstanceID()))
            {
                if (Time.time >= StartTime + AoeTime.x && Time.time <= StartTime + AoeTime.y)
                {
                    HitUnit.Add(c.GetInstanceID());
                    AOETrigger(c);
                }
            }
                if (!DetectUnit.Contains(c))
                {
                    DetectUnit.Add(c);
                }
            }
        }
        else if (c.CompareTag("Prop") || c.CompareTag("Land"))
        {
            if (!HitUnit.Contains(c.GetInstanceID()))
            {
                if (Time.time >= StartTime + AoeTime.x && Time.time <= StartTime + AoeTime.y)
                {
                    HitUnit.Add(c.GetInstanceID());
                    AOETrigger(c);
                }
            }
            if (!DetectUnit.Contains(c))
            {
                DetectUnit.Add(c);
            }
        }
    }
    /// <summary>
    /// Only stops the periodic sweeps for this collider; its ID stays in HitUnit.
    /// </summary>
    public void recTriggerExit(Collider c)
    {
            if (DetectUnit.Contains(c))
            {
                DetectUnit.Remove(c);

            }
    }
    /// <summary>
    /// Destroyed colliders compare equal to null through Unity's overloaded equality, so they are
    /// purged before iteration.
    /// </summary>
    public void DetectUnitClearNull()
    {
        if (DetectUnit.Contains(null))
            DetectUnit.RemoveAll(delegate(Collider none) { return none == null; });
    }
    public override void StartSkill(SkillControl.SkillInfo newInfo)
    {
        // Must be set before base.StartSkill runs so the base setup sees this skill as an aura.
        isAoeAura = true;
        base.StartSkill(newInfo);
        // Reads info after base.StartSkill, so these lerps depend on that call coming first.
        AoeSize.z = MathX.Lerp(AoeSize.x, AoeSize.y, info.ChargeRate);
        Interval.z = MathX.Lerp(Interval.x, Interval.y, info.ChargeRate);
        if (newInfo.DelayTime > 0)
        {
            // Both bounds move earlier by the delay: AoeTime (1, 3) with DelayTime 0.4 becomes
            // (0.6, 2.6), measured from the StartTime stamped below.
            AoeTime.x -= newInfo.DelayTime;
            AoeTime.y -= newInfo.DelayTime;
        }
        DetectUnitClearNull();
        StartTime = Time.time;
        // The collider is resized before snapping, so the final placement uses the charged size.
        ResizeCollinder(AoeSize.z);
        snapAOE();
    }
    /// <summary>
    /// Ground modes cast straight down against LayerMaskX.solid() from a point snap_G_range ahead
    /// and snap_G_YposUp above the reference, e.g. position (0,0,0) facing +z with range 2 and
    /// height 1.5 casts from (0,1.5,2).
    /// </summary>
    public void snapAOE()
    {
        Vector3 G_Ray_P = Vector3.zero;
        RaycastHit AOE_G_hit;
        switch (snapType)
        {
            case snapTypes.snap_Point:
                // Local, so the point is relative to the parent transform.
                transform.localPosition = snap_P_pos;
                break;
            case snapTypes.snap_Ground_at_StartPoint:
                 G_Ray_P = transform.position + (transform.forward * snap_G_range) + (Vector3.up * snap_G_YposUp);
                if (Physics.Raycast(G_Ray_P, Vector3.down, out AOE_G_hit, float.PositiveInfinity,LayerMaskX.solid()))
                {
                    transform.position = AOE_G_hit.point;
                }
                else
                {
                    // With no ground under the ray the area is dropped 10000 units down, where its
                    // trigger cannot reach units standing on the ground.
                    transform.position = transform.position + Vector3.down * 10000;
                }
                break;
            case snapTypes.snap_Target:
                if (info.LockTarget != null)
                {
                    transform.position = info.LockTarget.position;
                }
                break;
            // Falls back to this object's own start point when there is no lock target.
            case snapTypes.snap_Ground_at_Target:
                if (info.LockTarget != null)
                {
                    G_Ray_P = info.LockTarget.position + (info.LockTarget.forward * snap_G_range) + (Vector3.up * snap_G_YposUp);
                    if (Physics.Raycast(G_Ray_P, Vector3.down, out AOE_G_hit, float.PositiveInfinity,LayerMaskX.solid()))
                    {
                        transform.position = AOE_G_hit.point;
                    }
                    else
                    {
                        // The miss offset is applied to this object's position, not the target's.
                        transform.position = transform.position + Vector3.down * 10000;
                    }
                }
                else
                {
                    G_Ray_P = transform.position + (transform.forward * snap_G_range) + (Vector3.up * snap_G_YposUp);
                    if (Physics.Raycast(G_Ray_P, Vector3.down, out AOE_G_hit, float.PositiveInfinity, LayerMaskX.solid()))
                    {
                        transform.position = AOE_G_hit.point;
                    }
                    else
                    {
                        transform.position = transform.position + Vector3.down * 10000;
                    }
                }
                break;
            case snapTypes.snap_Owner:
                if (info.OwnerNode != null)
                {
                    transform.position = info.OwnerNode.position;
                }
                break;
            case snapTypes.snap_Ground_at_Owner:
                // The object moves onto the owner first, but the ray offset still uses this
                // object's forward.
                if (info.OwnerNode != null)
                {
                    transform.position = info.OwnerNode.position;
                    G_Ray_P = transform.position + (transform.forward * snap_G_range) + (Vector3.up * snap_G_YposUp);
                    if (Physics.Raycast(G_Ray_P, Vector3.down, out AOE_G_hit, float.PositiveInfinity,LayerMaskX.solid()))
                    {
                        transform.position = AOE_G_hit.point;
                    }
                    else
                    {
                        transform.position = transform.position + Vector3.down * 10000;
                    }
                }
                break;
            case snapTypes.snap_OwnerBone:
                if (info.OwnerNode != null)
                {
                    // Requires a UnitDirector on the owner node and snapBone present in its
                    // unitBonesHash.
                    UnitDirector TempO = info.OwnerNode.GetComponent<UnitDirector>();
                    transform.position = TempO.unitBones[TempO.unitBonesHash[snapBone]].position;
                }
                break;

        }
    }
    public void spinBullet()
    {
        if (isSpin)
        {
            // SpinSpeed.z is turns per second: 0.5 gives 180 degrees per second about world up
            // through the object's own position; called from FixedUpdate, Time.deltaTime returns
            // the fixed step.
            transform.RotateAround(transform.position, Vector3.up, SpinSpeed.z*360 * Time.deltaTime);
        }
    }

    /// <summary>
    /// Hits every tracked collider regardless of HitUnit, so entry hits and sweeps can both land on
    /// one unit.
    /// </summary>
    public void ApplyAoeDamage()
    {
        DetectUnitClearNull();
        DetectUnit.ForEach(delegate(Collider c) {
            if (c != null) {
                AOETrigger(c);

            }
        });
        AoeInterval.lastTime = Time.time;
    }

    public void PreSetup()
    {
        // Requires the parent to carry a SkillControl; Root is null otherwise.
        Root = this.transform.parent.GetComponent(typeof(SkillControl)) as SkillControl;
        // GetComponentsInChildren includes this object, so its own components are gathered too.
        childObj = this.gameObject.GetComponentsInChildren(typeof(Transform));
        List<Renderer> tempRenderer = new List<Renderer>();
        List<AudioSource> tempAudio = new List<AudioSource>();
        List<Animation> tempAni = new List<Animation>();
        List<ParticleSystem> tempPs = new List<ParticleSystem>();
        // Rebuilt on each call so repeated setup does not duplicate tint entries.
        TintData = new List<EffectAuraTint>();

        for (int i = 0; i < childObj.Length; i++)
        {
            if (((childObj[i] as Transform).GetComponent<Renderer>()) != null)
            {
                tempRenderer.Add((childObj[i] as Transform).GetComponent<Renderer>());
            }
            if (childObj[i].GetComponent<AudioSource>() != null)
            {
                tempAudio.Add(childObj[i].GetComponent<AudioSource>());
            }
            if (childObj[i].GetComponent<Animation>() != null)
            {
                tempAni.Add(childObj[i].GetComponent<Animation>());
            }
            if (childObj[i].GetComponent<ParticleSystem>() != null)
            {
                tempPs.Add(childObj[i].GetComponent<ParticleSystem>());
            }
            if (childObj[i].GetComponent<EffectAuraTint>() != null)
            {
                TintData.Add(childObj[i].GetComponent<EffectAuraTint>());
            }
        }
        BulletRenderer = tempRenderer.ToArray();
        BulletAudio = tempAudio.ToArray();
        BulletAnimation = tempAni.ToArray();
        BulletParticleSystem = tempPs.ToArray();
    }
    /// <summary>
    /// Defers prop damage by the window's opening delay instead of applying it on contact.
    /// </summary>
    void recReaction_PropLocal(PropDamageControl propTarget)
    {
        StartCoroutine(returnPropReact(propTarget));
    }
    IEnumerator returnPropReact(PropDamageControl propTarget)
    {
        yield return new WaitForSeconds(AoeTime.x);
        propTarget.recApplyDamage(transform);
    }
    /// <summary>
    /// Collider shape is copied from the first type found in the order Box, Sphere, Capsule, Mesh;
    /// without any Collider no search or damage event is produced, only effect events.
    /// </summary>
    [ContextMenu("Copy to SkillSys Editor(aoe)")]
    void copytoPrcDataTemp()
    {
        SkillSystem.skillProcess temp = new SkillSystem.skillProcess();
        if (GetComponent<Collider>())
        {
            if (GetComponent<BoxCollider>())
            {
                var boxTemp = GetComponent<BoxCollider>();
                temp.ColliderType = SkillSystem.skillProcess.cType.Box;
                temp.boxCenter = boxTemp.center;
                temp.boxSize = boxTemp.size;
            }
            else if (GetComponent<SphereCollider>())
            {
                var sphereTemp = GetComponent<SphereCollider>();
                temp.ColliderType = SkillSystem.skillProcess.cType.Sphere;
                temp.sphereCenter = sphereTemp.center;
                temp.sphereRadius = sphereTemp.radius;
            }
            else if (GetComponent<CapsuleCollider>())
            {
                var capsuleTemp = GetComponent<CapsuleCollider>();
                temp.ColliderType = SkillSystem.skillProcess.cType.Capsule;
                temp.capsuleCenter = capsuleTemp.center;
                // The cast relies on capsuleDir values matching Unity's direction codes (0 X, 1 Y,
                // 2 Z).
                temp.capsuleDirection = (SkillSystem.skillProcess.capsuleDir)capsuleTemp.direction;
                temp.capsuleHigh = capsuleTemp.height;
                temp.capsuleRadius = capsuleTemp.radius;
            }
            else if (GetComponent<MeshCollider>())
            {
                var meshTemp = GetComponent<MeshCollider>();
                temp.ColliderType = SkillSystem.skillProcess.cType.Mesh;
                temp.meshCovex = meshTemp.convex;
                temp.meshMesh = meshTemp.sharedMesh;
            }
            temp.ProcessType = SkillSystem.skillProcess.pType.Search;

            temp.LifeTime = this.LifeTime.x;
            temp.SearchStart = this.AoeTime.x;
            temp.SearchEnd = this.AoeTime.y;
            // Interval.x, the uncharged bound, is exported rather than the charge-scaled z.
            temp.SearchInterval = this.Interval.x;

            SkillSystem.skillEvent tempEvent = new SkillSystem.skillEvent();
            tempEvent.EventType = SkillSystem.skillEvent.eType.OnAnyHit;
            SkillSystem.skillAction tempAction = new SkillSystem.skillAction();
            tempAction.ActionType = SkillSystem.skillAction.aType.castDamage;

            tempEvent.Actions.Add(tempAction);
            temp.Events.Add(tempEvent);
        }
        // Each effect becomes a callObj action; effects with the same StartTime share one OnTime
        // event.
        EfxData.ForEach(efx =>
        {
            SkillSystem.skillEvent SearchSameEvent = temp.Events.Find(ev => { return ev.EventType == SkillSystem.skillEvent.eType.OnTime && ev.time == efx.StartTime; });
            SkillSystem.skillAction tempAction = new SkillSystem.skillAction();
            tempAction.ActionType = SkillSystem.skillAction.aType.callObj;
            tempAction.callObj = efx.Obj;
            tempAction.offSetPosition = efx.position;
            tempAction.offSetRotation = efx.rotation;
            tempAction.offSetScale = efx.scale;
            tempAction.snapGround = efx.SnapGround;
            tempAction.ParentNode = SkillSystem.skillAction.parent.thisProcess;
            // Follow parents the effect to the same reference it is offset from; otherwise it
            // stays parented to this process.
            switch (efx.SnapType)
            {
                case SkillControl.SkillEfxData.Snap.StartPoint:
                    tempAction.Relative = SkillSystem.skillAction.offsetType.ProcessRoot;
                    if (efx.Follow)
                        tempAction.ParentNode = SkillSystem.skillAction.parent.ProcessRoot;
                    break;
                case SkillControl.SkillEfxData.Snap.OwnerPoint:
                    tempAction.Relative = SkillSystem.skillAction.offsetType.owner;
                    if (efx.Follow)
                        tempAction.ParentNode = SkillSystem.skillAction.parent.owner;
                    break;
                case SkillControl.SkillEfxData.Snap.SnapBone:
                    tempAction.Relative = SkillSystem.skillAction.offsetType.ownerBone;
                    tempAction.boneSnapOwner = efx.SnapBone;
                    if (efx.Follow)
                        tempAction.ParentNode = SkillSystem.skillAction.parent.ownerBone;
                    break;
                case SkillControl.SkillEfxData.Snap.SnapTransfrom:
                    tempAction.Relative = SkillSystem.skillAction.offsetType.thisProcess;

                    break;
            }
            if (SearchSameEvent != null)
            {
                SearchSameEvent.Actions.Add(tempAction);
            }
            else
            {
                SkillSystem.skillEvent tempEvent = new SkillSystem.skillEvent();
                tempEvent.EventType = SkillSystem.skillEvent.eType.OnTime;
                tempEvent.time = efx.StartTime;
                tempEvent.Actions.Add(tempAction);
                temp.Events.Add(tempEvent);
            }
        });

        // Events and actions are numbered by index; an event's unq starts at its action count and
        // gains one per action, so three actions end at 6.
        temp.unq = temp.Events.Count;
        for (int i = 0; i < temp.Events.Count; i++)
        {
            temp.Events[i].evtID = i;
            temp.Events[i].unq = temp.Events[i].Actions.Count;
            for (int c = 0; c < temp.Events[i].Actions.Count; c++)
            {
                temp.Events[i].Actions[c].actID = c;
                temp.Events[i].unq++;
            }
        }

        // The finished process is stored in the static SkillSystem.PrcTempCopy.
        SkillSystem.PrcTempCopy = temp;
    }
    [ContextMenu("Create SkillSys Obj")]
    void createSysObj()
    {
        // Instantiate without a parent puts the clone at the scene root under the default clone
        // name.
        var clone = GameObject.Instantiate(this.gameObject) as GameObject;
        if (this.gameObject.transform.parent.gameObject.name.Contains("objEfxCha"))
        {
            clone.name = this.gameObject.transform.parent.gameObject.name + "_Ae";
        }
        else if (this.gameObject.transform.parent.gameObject.name.Contains("objefx_mon"))
        {

            // The parent name must be at least 16 characters long or Insert throws; names matching
            // neither pattern keep the default name.
            clone.name = this.gameObject.transform.parent.gameObject.name.Insert(16, "x_Ae");
        }
        // DestroyImmediate is needed because this runs from an editor menu, outside play mode; the
        // clone keeps every other component.
        GameObject.DestroyImmediate(clone.GetComponent<SkillAOE>());
    }
}
