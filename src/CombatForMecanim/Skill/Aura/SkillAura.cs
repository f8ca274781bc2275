/*
 * Runs an area-of-effect skill volume that stays on its owner, tracks colliders inside its trigger
 * and damages them over a timed window. StartSkill fixes the charged size and tick interval,
 * records StartTime and shifts the window by any cast delay. The trigger callbacks keep DetectUnit
 * current, and a unit that enters while the window is open gets one immediate hit. FixedUpdate
 * then fires a first volley when the window opens and further volleys on each interval tick until
 * it closes. Two editor context-menu commands copy this setup into the SkillSystem data format.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("BlastBreaker/Skill/Aura")]
public class SkillAura : SkillBullet
{
    public enum AuraTypes
    {
        skillActive,
        skillCharge,
        efxOnly,
    }
	
    public AuraTypes Type;
    public bool isFollowOwner = true;

    /// <summary>
    /// Only z is used at run time: StartSkill derives it from x, y and the charge rate and passes
    /// it to ResizeCollinder.
    /// </summary>
    public Vector3 AuraSize = Vector3.one;
    /// <summary>
    /// Same pattern as AuraSize: z is the charged tick interval that FixedUpdate passes to
    /// AoeInterval.Check, and x is what the editor copy exports.
    /// </summary>
    public Vector3 Interval = Vector3.one;
    public IntervalX AoeInterval = new IntervalX();

    /// <summary>
    /// Damage window in seconds after StartTime: x is when it opens and y is when it closes.
    /// </summary>
    public Vector2 AoeTime = Vector2.one;

    public bool StartAoeDamage;
    public float StartTime;
    /// <summary>
    /// Seconds after StartTime before LateUpdate stops snapping to the owner; the default of 10000
    /// keeps it following for the aura's practical life.
    /// </summary>
    public float unFollowAuraDelay = 10000;

    /// <summary>
    /// Colliders currently inside the trigger that passed the tag and team filter; each volley
    /// damages these.
    /// </summary>
    public List<Collider> DetectUnit = new List<Collider>();
    /// <summary>
    /// Instance IDs of colliders already hit on entry, so re-entering does not trigger a second
    /// immediate hit.
    /// </summary>
    public List<int> HitUnit = new List<int>();


    private void FixedUpdate()
    {
        if (EnebleSkill)
        {
            UpdateFade();

            if (!StartAoeDamage)
            {
                // The first volley is not fired when AoeTime.x is zero or less, but the flag and
                // lastTime are still set so interval ticks start counting from here.
                if (Time.time > (StartTime + AoeTime.x))
                {
                    StartAoeDamage = true;

                    if (AoeTime.x > 0)
                    {
                        ApplyAoeDamage();
                    }

                    AoeInterval.lastTime = Time.time;
                }
            }
            else
            {
                if (AoeInterval.Check(Time.time, Interval.z))
                {
                    // Ticks after the window closes are ignored, but the interval check still runs
                    // every step.
                    if (Time.time < (StartTime + AoeTime.y))
                    {
                        ApplyAoeDamage();
                    }
                }
            }

            spinBullet();
        }
    }

    void LateUpdate()
    {
        if (EnebleSkill && isFollowOwner)
        {
            // Runs in LateUpdate so it uses the owner's position after that frame's movement.
            transform.position = info.OwnerNode.position;
            if (Time.time>StartTime+unFollowAuraDelay)
            {
                isFollowOwner = false;
            }
        }
    }

    public void OnTriggerEnter(Collider c)
    {
        recTriggerEnter(c);
    }

    private void OnTriggerExit(Collider c)
    {
        recTriggerExit(c);
    }
    
	public void recTriggerEnter(Collider c)
	{
		UnitDirector.types checkType;
		int ownerTeam = 0;
		int cTarget = 0;
		// cTarget stays 0 when the collider has no UnitDirector, and that value is what the team
		// check receives.
		ownerTeam = info.OwnerDirector.team;
		
		if (c.GetComponent<UnitDirector>())
		{
			cTarget = c.GetComponent<UnitDirector>().team;
		}
		
		if (c.CompareTag("Player") || c.CompareTag("Character"))
		{	
			checkType = UnitDirector.types.Character;
			if (chkHitCondition(info.targetType, info.ownerType, checkType, ownerTeam, cTarget))
			{
				// Entry damage fires only inside the [x, y] window and only once per instance ID.
				// DetectUnit is updated even outside the window, so later volleys can still reach
				// the unit.
				if (!HitUnit.Contains(c.GetInstanceID()) &&
					Time.time >= StartTime+AoeTime.x &&
					Time.time <= StartTime+AoeTime.y)
				{
					HitUnit.Add(c.GetInstanceID());
					AOETrigger(c);
				}
				
				if (!DetectUnit.Contains(c))
				{
					DetectUnit.Add(c);
				}
			}
		}
		else if (c.CompareTag("Creature") || c.CompareTag("Monster"))
		{
			checkType = UnitDirector.types.Monster;

			if (chkHitCondition(info.targetType, info.ownerType, checkType, ownerTeam, cTarget))
			{
				if (!HitUnit.Contains(c.GetInstanceID()) &&
					Time.time >= StartTime+AoeTime.x &&
					Time.time <= StartTime+AoeTime.y)
				{
					HitUnit.Add(c.GetInstanceID());
					AOETrigger(c);
				}
				
				if (!DetectUnit.Contains(c))
				{
					DetectUnit.Add(c);
				}
			}
		}
		else if (c.CompareTag("Prop") || c.CompareTag("Land"))
		{
			// Props and land skip the team check and are hit on the same window and once-only
			// rules.
			if (!HitUnit.Contains(c.GetInstanceID()) &&
				Time.time >= StartTime+AoeTime.x &&
				Time.time <= StartTime+AoeTime.y)
			{
				HitUnit.Add(c.GetInstanceID());
				AOETrigger(c);
			}
			
			if (!DetectUnit.Contains(c))
			{
				DetectUnit.Add(c);
			}
		}
	}
	
	/// <summary>
	/// Colliders that leave the trigger stop receiving volleys. Their HitUnit entry remains.
	/// </summary>
	public void recTriggerExit(Collider c)
	{
		if (DetectUnit.Contains(c))
		{
			DetectUnit.Remove(c);
		}
	}

    public void DetectUnitClearNull()
    {
        // Uses Unity's overloaded null comparison, so destroyed colliders are dropped before
        // AOETrigger is called on them.
        if (DetectUnit.Contains(null))
        {
            DetectUnit.RemoveAll(none => none == null);
        }
    }

    public void ApplyAoeDamage()
    {
        DetectUnitClearNull();
        DetectUnit.ForEach((c) =>
        {
            if (c != null)
            {
                AOETrigger(c);
            }
        });
        // Resets the interval timer so the next tick is measured from this volley.
        AoeInterval.lastTime = Time.time;
    }

    public override void StartSkill(SkillControl.SkillInfo newInfo)
    {
        // Set before the base call, so the flag is already in place while base.StartSkill runs.
        isAoeAura = true;

        base.StartSkill(newInfo);

        transform.position = info.OwnerNode.position;
        // Charged values are kept in z so the authored x and y ranges stay untouched.
        AuraSize.z = MathX.Lerp(AuraSize.x, AuraSize.y, info.ChargeRate);
        Interval.z = MathX.Lerp(Interval.x, Interval.y, info.ChargeRate);
        // Moves the window earlier by the cast delay. For example, AoeTime (1, 5) with DelayTime
        // 0.5 becomes (0.5, 4.5).
        if (newInfo.DelayTime > 0)
        {
            AoeTime.x -= newInfo.DelayTime;
            AoeTime.y -= newInfo.DelayTime;
        }

        DetectUnitClearNull();

        // StartTime is stamped after the window shift; every timing check in FixedUpdate,
        // LateUpdate and the trigger handlers measures from it.
        StartTime = Time.time;
        // The owner may handle this message to attach effects to the aura. DontRequireReceiver
        // avoids an error when none does.
        info.OwnerNode.SendMessage("actLoadEfx_GetAura", this, SendMessageOptions.DontRequireReceiver);
        ResizeCollinder(AuraSize.z);
    }

    public void spinBullet()
    {
        if (isSpin)
        {
            // SpinSpeed.z is in turns per second. For example, 0.5 gives 0.5 × 360 = 180 degrees
            // per second around the world up axis. Because the call comes from FixedUpdate,
            // Time.deltaTime there is the fixed step.
            transform.RotateAround(transform.position, Vector3.up, SpinSpeed.z * 360 * Time.deltaTime);
        }
    }

    /// <summary>
    /// Expects a parent with SkillControl. It collects renderers, audio, animations, particle
    /// systems and tints from this object and its active children into the inherited arrays.
    /// </summary>
    public void PreSetup()
    {
        Root = transform.parent.GetComponent(typeof(SkillControl)) as SkillControl;

        childObj = gameObject.GetComponentsInChildren(typeof(Transform));
        var rs = new List<Renderer>();
        var aus = new List<AudioSource>();
        var As = new List<Animation>();
        var ps = new List<ParticleSystem>();
        TintData = new List<EffectAuraTint>();
        for (int i = 0; i < childObj.Length; i++)
        {
            if ((childObj[i]as Transform).GetComponent<Renderer>())
            {
                rs.Add((childObj[i] as Transform).GetComponent<Renderer>());
            }
            if (childObj[i].GetComponent<AudioSource>())
            {
                aus.Add(childObj[i].GetComponent<AudioSource>());
            }
            if (childObj[i].GetComponent<Animation>())
            {
                As.Add(childObj[i].GetComponent<Animation>());
            }
            if (childObj[i].GetComponent<ParticleSystem>())
            {
                ps.Add(childObj[i].GetComponent<ParticleSystem>());
            }
            if (childObj[i].GetComponent<EffectAuraTint>())
            {
                TintData.Add(childObj[i].GetComponent<EffectAuraTint>());
            }
        }

        BulletRenderer = rs.ToArray();
        BulletAudio = aus.ToArray();
        BulletAnimation = As.ToArray();
        BulletParticleSystem = ps.ToArray();
    }

    private void recReaction_PropLocal(PropDamageControl propTarget)
    {
        StartCoroutine(returnPropReact(propTarget));
    }

    /// <summary>
    /// Delays prop damage by the window's start offset so it lines up with when the aura begins
    /// hitting.
    /// </summary>
    IEnumerator returnPropReact(PropDamageControl propTarget)
    {
        yield return new WaitForSeconds(AoeTime.x);
        propTarget.recApplyDamage(transform);
    }


    [ContextMenu("Copy to SkillSys Editor(aura)")]
    private void copytoPrcDataTemp()
    {
        SkillSystem.skillProcess temp = new SkillSystem.skillProcess();
        // Only the first collider type found is exported. Without a collider, the timing and the
        // OnAnyHit damage event are not written, but the effect events below still are.
        if (GetComponent<Collider>())
        {
            if (GetComponent<BoxCollider>())
            {
                BoxCollider col = GetComponent<BoxCollider>();
                temp.ColliderType = SkillSystem.skillProcess.cType.Box; // Type of Collider
                temp.boxCenter = col.center; // for box
                temp.boxSize = col.size;
            }
            else if (GetComponent<SphereCollider>())
            {
                SphereCollider col = GetComponent<SphereCollider>();
                temp.ColliderType = SkillSystem.skillProcess.cType.Sphere;

                temp.sphereCenter = col.center; // for sphere
                temp.sphereRadius = col.radius;
            }
            else if (GetComponent<CapsuleCollider>())
            {
                CapsuleCollider col = GetComponent<CapsuleCollider>();
                temp.ColliderType = SkillSystem.skillProcess.cType.Capsule;

                temp.capsuleCenter = col.center; // for capsule
                temp.capsuleDirection = (SkillSystem.skillProcess.capsuleDir)col.direction;
                temp.capsuleHigh = col.height;
                temp.capsuleRadius = col.radius;
            }
            else if (GetComponent<MeshCollider>())
            {
                MeshCollider col = GetComponent<MeshCollider>();
                temp.ColliderType = SkillSystem.skillProcess.cType.Mesh;

                temp.meshCovex = col.convex; //for mesh collider
                temp.meshMesh = col.sharedMesh;
            }


            temp.ProcessType = SkillSystem.skillProcess.pType.Search;

            temp.LifeTime = LifeTime.x;

            temp.SearchStart = AoeTime.x;
            temp.SearchEnd = AoeTime.y;
            // Exports the uncharged interval, because the charged z only exists at run time.
            temp.SearchInterval = Interval.x;

            SkillSystem.skillEvent e = new SkillSystem.skillEvent();
            e.EventType = SkillSystem.skillEvent.eType.OnAnyHit;
            SkillSystem.skillAction a = new SkillSystem.skillAction();
            a.ActionType = SkillSystem.skillAction.aType.castDamage;

            e.Actions.Add(a);
            temp.Events.Add(e);

        }
        EfxData.ForEach((efx) =>
        {
            // Effects whose StartTime matches exactly share one OnTime event; any other time gets
            // a new event.
            SkillSystem.skillEvent ev = temp.Events.Find(k => k.EventType == SkillSystem.skillEvent.eType.OnTime && k.time == efx.StartTime);
            SkillSystem.skillAction a = new SkillSystem.skillAction();
            a.ActionType = SkillSystem.skillAction.aType.callObj;
            a.callObj = efx.Obj;
            a.offSetPosition = efx.position;
            a.offSetRotation = efx.rotation;
            a.offSetScale = efx.scale;
            a.snapGround = efx.SnapGround;
            a.ParentNode = SkillSystem.skillAction.parent.thisProcess;


            switch (efx.SnapType)
            {
                case SkillControl.SkillEfxData.Snap.StartPoint:
                    a.Relative = SkillSystem.skillAction.offsetType.ProcessRoot;

                    if (efx.Follow)
                    {
                        a.ParentNode = SkillSystem.skillAction.parent.ProcessRoot;
                    }
                    break;
                case SkillControl.SkillEfxData.Snap.OwnerPoint:
                    a.Relative = SkillSystem.skillAction.offsetType.owner;

                    if (efx.Follow)
                    {
                        a.ParentNode = SkillSystem.skillAction.parent.owner;
                    }
                    break;
                case SkillControl.SkillEfxData.Snap.SnapBone:
                    a.Relative = SkillSystem.skillAction.offsetType.ownerBone;
                    a.boneSnapOwner = efx.SnapBone;
                    if (efx.Follow)
                    {
                        a.ParentNode = SkillSystem.skillAction.parent.ownerBone;
                    }
                    break;
                // SnapTransfrom ignores Follow and keeps the default ParentNode of thisProcess.
                case SkillControl.SkillEfxData.Snap.SnapTransfrom:
                    a.Relative = SkillSystem.skillAction.offsetType.thisProcess;
                    break;
            }

            if (ev != null)
            {
                ev.Actions.Add(a);
            }
            else
            {
                SkillSystem.skillEvent e = new SkillSystem.skillEvent();
                e.EventType = SkillSystem.skillEvent.eType.OnTime;
                e.time = efx.StartTime;
                e.Actions.Add(a);
                temp.Events.Add(e);
            }

        });

        // Numbers events and actions by index. Each event's unq ends at twice its action count;
        // for example, three actions give unq 6.
        temp.unq = temp.Events.Count;
        for (int i = 0; i < temp.Events.Count; i++)
        {
            temp.Events[i].evtID = i;
            temp.Events[i].unq = temp.Events[i].Actions.Count;
            for (int k = 0; k < temp.Events[i].Actions.Count; k++)
            {
                temp.Events[i].Actions[k].actID = k;
                temp.Events[i].unq++;
            }
        }
        SkillSystem.PrcTempCopy = temp;
    }

    [ContextMenu("Create SkillSys Obj")]
    private void createSysObj()
    {
        GameObject temp = GameObject.Instantiate(gameObject);
        if (gameObject.transform.parent.gameObject.name.Contains("objEfxCha"))
        {
            temp.name = gameObject.transform.parent.gameObject.name + "_Ae";
        }
        else if (gameObject.transform.parent.gameObject.name.Contains("objefx_mon"))
        {

            // Insert puts the text after the first 16 characters of the parent name. A shorter
            // name makes Insert throw.
            temp.name = gameObject.transform.parent.gameObject.name.Insert(16, "x_Au");
        }
        DestroyImmediate(temp.GetComponent<SkillAura>());
    }



}
