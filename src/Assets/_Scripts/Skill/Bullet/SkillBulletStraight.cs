/*
 * Moves a bullet in a straight line in its parent's local space, optionally accelerating and
 * bobbing vertically. StartSkill resolves the acceleration from the charge rate, picks the
 * direction (toward the lock target when isAutoLock), orients the bullet and records StartPos.
 * Each FixedUpdate, CalPos turns the time since the request into a target local position, and
 * SmoothDamp eases toward it. PosWPrev and PosWCurrent keep the last world step for the speed
 * readout. Two context-menu methods copy collider and effect settings into SkillSystem data and
 * clone the object.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("BlastBreaker/Skill/Bullet Straight")]
public class SkillBulletStraight : SkillBullet
{
    /// <summary>
    /// x and y hold the acceleration range; StartSkill writes the chosen value into z, which CalPos
    /// uses.
    /// </summary>
    public Vector3 Acceleration = Vector3.zero;
    public Vector3 BulletLocalRotation = Vector3.zero;
    /// <summary>
    /// Travel direction in the parent's local space. CalPos does not normalize it, so its length
    /// scales the distance travelled.
    /// </summary>
    public Vector3 BulletLocalDirection = Vector3.zero;
    public Vector3 TargetPos = Vector3.zero;
    /// <summary>
    /// Minimum (x) and maximum (y) of the current forward speed in CalPos.
    /// </summary>
    public Vector2 ClampSpeed = new Vector2(0f, 100f);
    private Vector3 StartPos = Vector3.zero;
    public bool isSinWave;
    /// <summary>
    /// Scales the vertical offset, while sinLeng scales time inside MathX.SinPi.
    /// </summary>
    public float sinAmp;
    public float sinLeng = 1f;
    public bool isAutoLock;

    private Vector3 SmoothVeloctiy = Vector3.zero;

    private void Start()
    {
        spinBullet();
    }

    private void Update()
    {
    }
    /// <summary>
    /// Position is derived from elapsed time rather than accumulated step by step, so dropped or
    /// late steps add no drift. SmoothDamp (0.15 s) softens the move when the computed point is far
    /// off, such as for an old request.
    /// </summary>
    private void FixedUpdate()
    {
        if(EnebleSkill)
        {
            UpdateFade();
            spinBullet();
            TargetPos = CalPos(Time.time - info.reqTimeStampInSec);
            transform.localPosition = Vector3.SmoothDamp(transform.localPosition, TargetPos, ref SmoothVeloctiy, 0.15f, Mathf.Infinity, Time.deltaTime);
        
            PosWPrev = PosWCurrent;
            PosWCurrent = transform.position;
            DebugSpeed = ((PosWPrev - PosWCurrent).magnitude / Time.deltaTime).ToString();
        }
    }

    /// <summary>
    /// Distance uses the average of the start speed Speed.z and the clamped current speed. Example:
    /// Speed.z 10, Acceleration.z 2 and time 3 give vt 16 and s = (10+16)*3/2 = 39; with
    /// ClampSpeed.y 12, vt is 12 and s = 33. Negative time is treated as 0, so s is 0.
    /// </summary>
    public Vector3 CalPos(float time)
    {
        time = Mathf.Max(time, 0f);
        float vt = Mathf.Clamp(Speed.z + Acceleration.z * time, ClampSpeed.x, ClampSpeed.y);
        float s = (Speed.z + vt) * time * 0.5f;

        // The result is assigned to localPosition, so the Vector3.up bob follows the parent's up
        // axis.
        return isSinWave ? StartPos + BulletLocalDirection * s + Vector3.up * (sinAmp * MathX.SinPi(time * sinLeng)) : StartPos + BulletLocalDirection * s;
    }
        
    /// <summary>
    /// Order matters: the direction must be final before the LookAt rotation, and StartPos is
    /// captured last as the origin CalPos measures from.
    /// </summary>
    public override void StartSkill(SkillControl.SkillInfo newInfo)
    {
        base.StartSkill(newInfo);

        // Acceleration.x and .y act as a range, blended by info.ChargeRate.
        Acceleration.z = MathX.Lerp(Acceleration.x, Acceleration.y, info.ChargeRate);

        if (isAutoLock && info.LockTarget != null)
        {
            // The world direction to the target is converted into the parent's space, matching how
            // CalPos and spinBullet use BulletLocalDirection.
            BulletLocalDirection = transform.parent.InverseTransformDirection(VectorX.Direction(transform.position, info.LockTarget.position));
            Debug.DrawRay(transform.position, BulletLocalDirection, Color.red, 5f);
        }

        if (isLookAt) transform.rotation = Quaternion.LookRotation(transform.parent.TransformDirection(BulletLocalDirection.normalized));
        StartPos = transform.localPosition;
    }

    //update rotation base on velocity
    public void spinBullet()
    {
		// Spins about the travel direction, converted to world space, at SpinSpeed.z turns per
		// second; for example, 0.5 gives 180 degrees per second.
		if(isSpin) transform.RotateAround(transform.position,transform.parent.TransformDirection(BulletLocalDirection.normalized),SpinSpeed.z * 360 * Time.deltaTime);
    }

    /// <summary>
    /// Needs a parent with SkillControl. It collects one Renderer, AudioSource, Animation and
    /// ParticleSystem per active transform into the base arrays, then faces the bullet along
    /// BulletLocalDirection when isLookAt.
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

        if (isLookAt) transform.rotation = Quaternion.LookRotation(transform.parent.TransformDirection(BulletLocalDirection.normalized));
    }

    /// <summary>
    /// Editor context-menu action that builds a SkillSystem.skillProcess from this bullet's
    /// collider and effects, and stores it in SkillSystem.PrcTempCopy.
    /// </summary>
    [ContextMenu("Copy to SkillSys Editor")]
    private void copytoPrcDataTemp()
    {
        SkillSystem.skillProcess temp = new SkillSystem.skillProcess();

        // Only the first matching collider kind is copied, in the order Box, Sphere, Capsule,
        // Mesh. Any collider adds a Search process over 0..1000 with an OnAnyHit castDamage event.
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
            // Effects with exactly equal StartTime share one OnTime event; otherwise a new event
            // is appended.
            SkillSystem.skillEvent ev = temp.Events.Find(tev => (tev.EventType == SkillSystem.skillEvent.eType.OnTime) && (tev.time == efx.StartTime));
            SkillSystem.skillAction act = new SkillSystem.skillAction();
            act.ActionType = SkillSystem.skillAction.aType.callObj;
            act.callObj = efx.Obj;
            act.offSetPosition = efx.position;
            act.offSetRotation = efx.rotation;
            act.offSetScale = efx.scale;
            act.snapGround = efx.SnapGround;
            act.ParentNode = SkillSystem.skillAction.parent.thisProcess;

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

        // temp.unq counts events, and each event's unq ends at twice its action count.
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
    /// Clones this object and names the clone after the parent: "_Sr" is appended for names
    /// containing "objEfxCha", and "x_Sr" is inserted at index 16 for names containing
    /// "objefx_mon". This component is then removed from the clone.
    /// </summary>
    [ContextMenu("Create SkillSys Obj")]
    private void createSysObj()
    {
        GameObject obj = Object.Instantiate(gameObject) as GameObject;

        if (gameObject.transform.parent.gameObject.name.Contains("objEfxCha")) obj.name = gameObject.transform.parent.gameObject.name + "_Sr";
        else if (gameObject.transform.parent.gameObject.name.Contains("objefx_mon")) obj.name = gameObject.transform.parent.gameObject.name.Insert(16, "x_Sr");

        DestroyImmediate(obj.GetComponent<SkillBulletStraight>());
    }
}
