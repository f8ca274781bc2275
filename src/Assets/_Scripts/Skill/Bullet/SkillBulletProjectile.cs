/*
 * Moves a bullet along a ballistic arc and handles its landing. StartSkill fixes the start point,
 * target, range, angle and launch velocity, then sets FactorTime, the rate at which the curve
 * parameter advances, from Speed.z and the sampled arc length. Each FixedUpdate, setPosition moves
 * the bullet and PosWPrev/PosWCurrent record the step. isDown latches once the bullet starts
 * falling. BulletTrigger reacts to "Land" colliders by setting stopMove, which makes setPosition
 * slide toward hitPos instead of following the arc, and it may spawn a landing effect. Two
 * context-menu methods copy collider and effect settings into SkillSystem data and clone the
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("BlastBreaker/Skill/Bullet Projectile")]
public class SkillBulletProjectile : SkillBullet 
{
    /// <summary>
    /// Shared downward acceleration passed to every VectorX arc call; the static constructor sets
    /// it to -14.
    /// </summary>
    public static readonly float gravityForce;
    public bool ManualProjectile = true;						//if true. Target is exact position. if false. Target is lock target's position.

    public Vector3 TargetPos = Vector3.zero;					//Target Position
    public float Range = 1;										//Range of Projectile.
    public float Velocity = 1;									//Initial velocity of the projectile.
    public float Angle = 30;									//Launch angle of the projectile.

    private Vector3 StartPosition = Vector3.zero;				//Projectile Start.
    /// <summary>
    /// Angle returned by VectorX.ProjectileInitialVelocity; only auto mode uses it, raising Angle
    /// when it is larger.
    /// </summary>
    private float calAngle;

    /// <summary>
    /// Curve parameter advanced per second: Speed.z divided by the sampled arc length, so the
    /// bullet covers the arc at roughly Speed.z units per second.
    /// </summary>
    private float FactorTime;

    public bool RandomAngle;									//if true. random angle every time.
    public Vector2 RandomAngleRange = Vector2.zero;				//random angle's range
    public bool RandomRange;									//if true. random range every time.
    public Vector2 RandomRangeInManual = Vector2.zero;			//random range's range in manual mode
    public float RandomRangeInAuto;								//random range's range in auto mode

    public float CurrentTime = 0f;								//Current time in projectile moving.
    public float PredictTime = 0f;								//Need time in Projectile moving for start anywhere.
    public float SmoothVeloctiy = 0f;							//Smooth between 2 state.

    public bool hitLand = false;								//when the hit land.
    public bool hitDown = false;								//when the down land, boom.
    private bool isDown = false;								//for the down detection (velocity < 0).
    public snapDir snapType = snapDir.none;						//the shot raycast shot to land's hit point.
    public float snapRange = 1f;								//the raycast shoting range.
    public float snapSpeed = 5f;								//snapping move speed.
    public GameObject hitLandEfx;								//hit land's efx.

    private float t;											//snap move time.
    /// <summary>
    /// Snap destination: the bullet position at the land hit, replaced by the raycast point when a
    /// snap ray finds land.
    /// </summary>
    private Vector3 hitPos = Vector3.zero;
    /// <summary>
    /// Bullet position at the land hit, used as the start point of the snap Lerp.
    /// </summary>
    private Vector3 xPos = Vector3.zero;
    private Quaternion hitRor;
    private GameObject newObj;
    private RaycastHit hit;

    /// <summary>
    /// Set by a land hit; it switches setPosition from the arc to the snap Lerp, and nothing in
    /// this private scope resets it.
    /// </summary>
    private bool stopMove = false;

	private float curDpos;
	private float tarDpos;

    private void Update() 
	{
    }
    /// <summary>
    /// Runs only while EnebleSkill is set. Movement happens before PosWPrev/PosWCurrent are
    /// shifted, so the pair holds the step just taken, which isDown, spinBullet and the Velocity
    /// snap ray read.
    /// </summary>
    private void FixedUpdate()
    {
        if (EnebleSkill)
        {
            UpdateFade();
            setPosition();

            PosWPrev = PosWCurrent;
            PosWCurrent = transform.position;
            // Speed is logged only while the curve parameter is below 0.1, the start of the
            // flight.
            if (CurrentTime < 0.1f) DebugSpeed = "time " + CurrentTime + " ,speed " + (PosWPrev - PosWCurrent).magnitude / Time.deltaTime + " velocity " + Velocity;
            // Latches true on the first step whose height drops and is never cleared here, so
            // later upward steps do not undo it.
            if (!isDown) isDown = (PosWCurrent.y - PosWPrev.y < 0f);

            LookAt();
            spinBullet();
        }
    }

    static SkillBulletProjectile()
    {
        gravityForce = -14;
    }

    /// <summary>
    /// Approximates arc length by summing chord lengths between points sampled at parameter steps
    /// of 0.1, from 0 up to about 1. It needs StartPosition, TargetPos, Range, Angle and Velocity
    /// already set, which is why StartSkill calls it last.
    /// </summary>
    public float CalLengthInProjectile()
    {
        float leng = 0f;

        for (float t = 0f; t < 1f; t += 0.1f)
        {
            leng += Vector3.Distance(VectorX.Projectile(StartPosition, TargetPos, Range, Angle, Velocity, t, gravityForce) + StartPosition,
                                         VectorX.Projectile(StartPosition, TargetPos, Range, Angle, Velocity, t + 0.1f, gravityForce) + StartPosition);
        }

        return leng;
    }

    /// <summary>
    /// Order matters: StartPosition is captured first, TargetPos and Range are derived, Velocity is
    /// solved from the final Range and Angle, and FactorTime is computed last from the finished
    /// arc.
    /// </summary>
    public override void StartSkill(SkillControl.SkillInfo newInfo)
    {
        base.StartSkill(newInfo);

        StartPosition = transform.position;

        // A random angle is clamped to 5-85 degrees; for example, a roll of 92 becomes 85.
        if (RandomAngle) Angle = Mathf.Clamp(Random.Range(RandomAngleRange.x, RandomAngleRange.y), 5f, 85f);

        // Manual mode aims at a point Range units straight ahead. With RandomRange the range is
        // rolled first and floored at 0, so a roll of -2 gives Range 0 and a TargetPos at the
        // start point.
        if (ManualProjectile == true)
        {
            if (RandomRange) {
                Range = Mathf.Max(0f,Random.Range(RandomRangeInManual.x, RandomRangeInManual.y));
                TargetPos = transform.position + transform.forward * Range;
            }
            else
            {
                TargetPos = transform.position + transform.forward * Range;
			}

            Velocity = VectorX.ProjectileInitialVelocity(StartPosition, TargetPos, Range, Angle, out calAngle, gravityForce);
        }
        else
        {
            // Auto mode aims at the lock target, or at a point 2 units ahead when there is none,
            // and Range defaults to the straight distance to that point.
            if (newInfo.LockTarget != null) TargetPos = newInfo.LockTarget.position;
            else TargetPos = transform.position + transform.forward * 2f;

            // RandomRange jitters that distance by up to plus or minus RandomRangeInAuto and
            // floors it at 0. For example, a distance of 10 with RandomRangeInAuto 3 gives a Range
            // in 7..13, while TargetPos stays on the target.
            if (RandomRange) Range = Mathf.Max(Vector3.Distance(transform.position, TargetPos) + Random.Range(-RandomRangeInAuto, RandomRangeInAuto), 0);
            else Range = Vector3.Distance(transform.position, TargetPos);

            Velocity = VectorX.ProjectileInitialVelocity(StartPosition, TargetPos, Range, Angle, out calAngle, gravityForce);

            // Only auto mode adopts the solver's angle, and only when it is steeper than the
            // configured Angle.
            if (calAngle > Angle) Angle = calAngle;
        }

        // Example: Speed.z 10 over a sampled length of 20 gives FactorTime 0.5, so the parameter
        // reaches 1 after about 2 seconds. The sampled length must be non-zero for FactorTime to
        // stay finite.
        FactorTime = Speed.z / CalLengthInProjectile(); 
    }

    /// <summary>
    /// In the arc branch, CurrentTime is advanced by FactorTime per second. SmoothDamp (0.3 s) then
    /// pulls it toward PredictTime, the parameter implied by the time since info.reqTimeStampInSec,
    /// so a bullet started late catches up instead of jumping. Example: FactorTime 0.5 and a
    /// request 1 s old give PredictTime 0.5.
    /// </summary>
    private void setPosition()
    {
        if (!stopMove)
        {
            CurrentTime += FactorTime * Time.deltaTime;
            PredictTime = Mathf.Max((Time.time - info.reqTimeStampInSec) * FactorTime, 0f);
            CurrentTime = Mathf.SmoothDamp(CurrentTime, PredictTime, ref SmoothVeloctiy, 0.3f, Mathf.Infinity, Time.deltaTime);
            transform.position = VectorX.Projectile(StartPosition, TargetPos, Range, Angle, Velocity, CurrentTime, gravityForce) + StartPosition;
        }
        else
        {
            // Snap branch: t grows by snapSpeed per second and Lerp clamps it at 1, so with
            // snapSpeed 5 the bullet reaches hitPos after 0.2 s and stays there.
            t += Time.deltaTime * snapSpeed;
            transform.position = Vector3.Lerp(xPos, hitPos, t);
        }
    }

	/// <summary>
	/// Base handling runs first on every trigger, before any land check.
	/// </summary>
	public override void BulletTrigger (Collider HitCollider)
	{
		base.BulletTrigger(HitCollider);

		//for land hit
		if (hitLand && HitCollider.CompareTag("Land")) {
			// With hitDown set, a land contact stops the bullet only once isDown has latched, so
			// land touched while rising is passed through. Without hitDown, any land contact stops
			// it.
			if ((hitDown && isDown) || !hitDown)
		    {
				Clear(0f);
				stopMove = true;
			}

			// The landing effect is spawned on land contact whenever EnebleSkill and hitLandEfx
			// are set, independent of the hitDown check above. The snap points are set only inside
			// this block.
			if (EnebleSkill && hitLandEfx != null) {
				hitPos = transform.position;
				xPos = transform.position;

				// none keeps hitPos at the bullet. Down and Velocity cast up to snapRange against
				// LayerMaskX.land() and keep the current position when the ray misses.
				switch (snapType) {
				case snapDir.Down:
				    if (Physics.Raycast (transform.position, Vector3.down, out hit, snapRange, LayerMaskX.land ())) {
					    hitPos = hit.point;
				    }
				    break;

				case snapDir.Velocity:
				    // Casts along the last movement step recorded in FixedUpdate.
				    if (Physics.Raycast (transform.position, ExMethode.Direction(PosWPrev,PosWCurrent).normalized, out hit,snapRange,LayerMaskX.land())) {
					    hitPos = hit.point;
				    }
				    break;
				}

				hitRor = transform.rotation;
				// The effect uses the snapped position and the bullet's current rotation, and is
				// parented under ClientManager.EffectRoot.
				newObj = Instantiate (hitLandEfx, hitPos, hitRor) as GameObject;
				newObj.transform.parent = ClientManager.EffectRoot;
			 }
		}
	}
    //update rotation base on velocity
    public void spinBullet()
    {
        // Rotates about the direction of the last step at SpinSpeed.z turns per second; for
        // example, 2 gives 720 degrees per second.
        if (isSpin) transform.RotateAround(transform.position, (PosWCurrent - PosWPrev).normalized, SpinSpeed.z * 360 * Time.deltaTime);
    }

    public enum snapDir { none, Down, Velocity }

    /// <summary>
    /// Caches SkillControl from the parent, so a parent is required. It then collects, from this
    /// object and its active children, one Renderer, AudioSource, Animation and ParticleSystem per
    /// transform where present, into the base-class arrays.
    /// </summary>
    public void PreSetup()
    {
        Root = transform.parent.GetComponent(typeof(SkillControl)) as SkillControl;
        childObj = gameObject.GetComponentsInChildren(typeof(Transform));
        List<Renderer> BulletRendererTemp = new List<Renderer>();
        List<AudioSource> BulletAudioTemp = new List<AudioSource>();
        List<Animation> BulletAnimationTemp = new List<Animation>();
        List<ParticleSystem> BulletParticleSystemTemp = new List<ParticleSystem>();

        for (int i = 0; i < childObj.Length; i++)
        {
            if ((childObj[i] as Transform).GetComponent<Renderer>()) BulletRendererTemp.Add((childObj[i] as Transform).GetComponent<Renderer>());
            if (childObj[i].GetComponent<AudioSource>()) BulletAudioTemp.Add(childObj[i].GetComponent<AudioSource>());
            if (childObj[i].GetComponent<Animation>()) BulletAnimationTemp.Add(childObj[i].GetComponent<Animation>());
            if (childObj[i].GetComponent<ParticleSystem>()) BulletParticleSystemTemp.Add(childObj[i].GetComponent<ParticleSystem>());
        }

        BulletRenderer = BulletRendererTemp.ToArray();
        BulletAudio = BulletAudioTemp.ToArray();
        BulletAnimation = BulletAnimationTemp.ToArray();
        BulletParticleSystem = BulletParticleSystemTemp.ToArray();
    }

    /// <summary>
    /// Editor context-menu action: converts this bullet into a SkillSystem.skillProcess and stores
    /// it in SkillSystem.PrcTempCopy.
    /// </summary>
    [ContextMenu("Copy to SkillSys Editor")]
    private void copytoPrcDataTemp()
    {
        SkillSystem.skillProcess temp = new SkillSystem.skillProcess();

        // Only the first matching collider kind is copied, checked in the order Box, Sphere,
        // Capsule, Mesh. Any collider also makes this a Search process over 0..1000 with an
        // OnAnyHit castDamage event.
        if (GetComponent<Collider>())
        {
            if (GetComponent<BoxCollider>())
            {
                BoxCollider col = GetComponent<BoxCollider>();
                temp.ColliderType = SkillSystem.skillProcess.cType.Box;
                temp.boxCenter = col.center;
                temp.boxSize = col.size;
            }
            else if (GetComponent<SphereCollider>())
            {
                SphereCollider col = GetComponent<SphereCollider>();
                temp.ColliderType = SkillSystem.skillProcess.cType.Sphere;
                temp.sphereCenter = col.center;
                temp.sphereRadius = col.radius;
            }
            else if (GetComponent<CapsuleCollider>())
            {
                CapsuleCollider col = GetComponent<CapsuleCollider>();
                temp.ColliderType = SkillSystem.skillProcess.cType.Capsule;
                temp.capsuleCenter = col.center;
                temp.capsuleDirection = (SkillSystem.skillProcess.capsuleDir)col.direction;
                temp.capsuleHigh = col.height;
                temp.capsuleRadius = col.radius;
            }
            else if (GetComponent<MeshCollider>())
            {
                MeshCollider col = GetComponent<MeshCollider>();
                temp.ColliderType = SkillSystem.skillProcess.cType.Mesh;
                temp.meshCovex = col.convex;
                temp.meshMesh = col.sharedMesh;
            }

            temp.ProcessType = SkillSystem.skillProcess.pType.Search;
            temp.LifeTime = LifeTime.x;
            temp.SearchStart = 0f;
            temp.SearchEnd = 1000f;
            temp.SearchInterval = 0f;

            SkillSystem.skillEvent tev = new SkillSystem.skillEvent();
            tev.EventType = SkillSystem.skillEvent.eType.OnAnyHit;
            SkillSystem.skillAction tact = new SkillSystem.skillAction();
            tact.ActionType = SkillSystem.skillAction.aType.castDamage;
            tev.Actions.Add(tact);
            temp.Events.Add(tev);
        }

        EfxData.ForEach(efx =>
        {
            // Effects sharing an exact StartTime are grouped under one OnTime event; a new event
            // is made for the first effect at each time.
            SkillSystem.skillEvent ev = temp.Events.Find(tev => (tev.EventType == SkillSystem.skillEvent.eType.OnTime) && (tev.time == efx.StartTime));
            SkillSystem.skillAction act = new SkillSystem.skillAction();
            act.ActionType = SkillSystem.skillAction.aType.callObj;
            act.callObj = efx.Obj;
            act.offSetPosition = efx.position;
            act.offSetRotation = efx.rotation;
            act.offSetScale = efx.scale;
            act.snapGround = efx.SnapGround;
            act.ParentNode = SkillSystem.skillAction.parent.thisProcess;

            // Each snap kind maps to an offset node. Follow re-parents to that same node, and
            // SnapTransfrom stays parented to thisProcess.
            switch (efx.SnapType)
            {
                case SkillControl.SkillEfxData.Snap.StartPoint:
                    act.Relative = SkillSystem.skillAction.offsetType.ProcessRoot;
                    if (efx.Follow) act.ParentNode = SkillSystem.skillAction.parent.ProcessRoot;
                    break;
                case SkillControl.SkillEfxData.Snap.OwnerPoint:
                    act.Relative = SkillSystem.skillAction.offsetType.owner;
                    if (efx.Follow) act.ParentNode = SkillSystem.skillAction.parent.owner;
                    break;
                case SkillControl.SkillEfxData.Snap.SnapBone:
                    act.Relative = SkillSystem.skillAction.offsetType.ownerBone;
                    act.boneSnapOwner = efx.SnapBone;
                    if (efx.Follow) act.ParentNode = SkillSystem.skillAction.parent.ownerBone;
                    break;
                case SkillControl.SkillEfxData.Snap.SnapTransfrom:
                    act.Relative = SkillSystem.skillAction.offsetType.thisProcess;
                    break;
            }

            if (ev != null) ev.Actions.Add(act);
            else
            {
                SkillSystem.skillEvent nev = new SkillSystem.skillEvent();
                nev.EventType = SkillSystem.skillEvent.eType.OnTime;
                nev.time = efx.StartTime;
                nev.Actions.Add(act);
                temp.Events.Add(nev);
            }
        });

        // IDs are assigned after all events exist: evtID is the event index and actID the action
        // index. Each event's unq ends at twice its action count, so 3 actions give 6.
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

    /// <summary>
    /// Clones this object and names the clone after the parent. A parent name containing
    /// "objEfxCha" gets "_Pr" appended; one containing "objefx_mon" gets "x_Pr" inserted at index
    /// 16, so it must be at least 16 characters long. Other names keep the clone's default name.
    /// This component is then removed from the clone.
    /// </summary>
    [ContextMenu("Create SkillSys Obj")]
    private void createSysObj()
    {
        GameObject obj = Object.Instantiate(gameObject) as GameObject;
        Debug.Log(gameObject.transform.parent.gameObject.name);
        if (gameObject.transform.parent.gameObject.name.Contains("objEfxCha")) obj.name = gameObject.transform.parent.gameObject.name + "_Pr";
        else if (gameObject.transform.parent.gameObject.name.Contains("objefx_mon")) obj.name = gameObject.transform.parent.gameObject.name.Insert(16, "x_Pr");

        DestroyImmediate(obj.GetComponent<SkillBulletProjectile>());
    }
}
