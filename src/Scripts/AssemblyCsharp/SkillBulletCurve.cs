/*
 * Moves a skill bullet along a cubic Bezier curve in its parent's local space, from its spawn
 * point to a locked target or DefaultTargetPos. StartSkill fills the control points, measures the
 * curve and converts Speed.z into a rate for the curve parameter. Each FixedUpdate advances that
 * parameter and steers the transform toward the matching point, and past 0.99 the bullet keeps
 * going along the curve's end heading. The rest are editor helpers that cache child components,
 * export the collider and effect timing to SkillSystem.PrcTempCopy, or clone the object without
 * this component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[AddComponentMenu("BlastBreaker/Skill/Bullet Curve")]
public class SkillBulletCurve : SkillBullet {
	public Vector3 StartPos;
	public Vector3 StartDirTan;
	public Vector3 StartPosTan = new Vector3(0, 1, 0);

	public Vector3 targetPos;
	public Vector3 targetDirTan;
	public Vector3 targetPosTan = new Vector3(0, 1, 1);
	public Vector3 DefaultTargetPos = new Vector3(0, 0, 1);

	/// <summary>
	/// Control points in the parent's local space: start, start plus StartDirTan, target plus
	/// targetDirTan, target. StartSkill and SamplePath both overwrite them.
	/// </summary>
	public Vector3[] P = new Vector3[4];
	public Vector3[] PW = new Vector3[4];

	public Vector3 targetDir;

	private float CurveBlend;

	private float Distance;

	private bool OutOfTarget;
	private float TimeAtTarget;
	/// <summary>
	/// Curve parameter per second, Speed.z over curve length: a length of 10 at speed 5 gives 0.5,
	/// so the end is reached after 2 seconds.
	/// </summary>
	private float FactorTime;
	public float CurrentTime;
	public float PredictTime;

	public float SmoothVeloctiy;
	public Vector3[] sample = new Vector3[50];

	private Vector3 ExceedDir;
	private float ExceedSpeed;

	private void Update () {
	}

	private void FixedUpdate () {
		if (EnebleSkill) {
			UpdateFade();
			PosWPrev = PosWCurrent;
			PosWCurrent = transform.position;
			PosLPrev = PosLCurrent;
			PosLCurrent = transform.localPosition;
			DebugSpeed = "" + ((PosWPrev - PosWCurrent).magnitude / Time.deltaTime);
			LookAt();

			// PredictTime is the parameter that elapsed time calls for; SmoothDamp with a 0.15
			// second smooth time pulls CurveBlend toward it, starting one step ahead of the last
			// value, so a late start catches up gradually instead of jumping.
			PredictTime += Time.deltaTime * FactorTime;
			CurrentTime = CurveBlend + (Time.deltaTime * FactorTime);
			CurveBlend = Mathf.SmoothDamp(CurrentTime, PredictTime, ref SmoothVeloctiy, 0.15f, Mathf.Infinity, Time.deltaTime);
			if (CurveBlend < 0.99f) {
				// MoveTowards caps each step at Speed.z times dt, so a parameter that jumps ahead
				// never makes the bullet outrun its speed.
				transform.localPosition = Vector3.MoveTowards(transform.localPosition, calPos(CurveBlend), Speed.z * Time.deltaTime);
				if ((transform.localPosition - PosLCurrent).magnitude < Speed.z*Time.deltaTime*0.8f) {
					Debug.DrawRay(transform.position, VectorX.Direction(PosLCurrent, transform.localPosition), Color.red, 3);
				}
				OutOfTarget = false;
			}else {
				if(!OutOfTarget) {
					ExceedSpeed = CalExceedSpeed(PosLCurrent, PosLPrev);
				}
				// The step blends from ExceedSpeed toward Speed.z times dt with weight
				// Clamp01(CurveBlend-0.8), which is 0.19 at 0.99 and reaches 1 at 1.8, and it
				// stays capped at Speed.z times dt.
				transform.localPosition = Vector3.MoveTowards(transform.localPosition, transform.localPosition + ExceedDir * MathX.Lerp(ExceedSpeed, Speed.z * Time.deltaTime, Mathf.Clamp01(CurveBlend-0.8f)), Speed.z * Time.deltaTime);

				OutOfTarget = true;
			}
			spinBullet();
		}
	}

	public float CalExceedSpeed(Vector3 current, Vector3 Prev) {
		return Vector3.Distance(current, Prev);
	}

	/// <summary>
	/// Uses the last hundredth of the curve, t 0.99 to 1, so flight after the curve follows its end
	/// heading.
	/// </summary>
	public Vector3 CalExceedDir () {
		return VectorX.Direction(calPos(0.99f), calPos(1));
	}

	public Vector3 calPos(float t) {
		return	Mathf.Pow((1 - t), 3) * P[0] +
				3 * Mathf.Pow((1 - t), 2) * t * P[1] +
				3 * (1 - t) * t * t * P[2] +
				Mathf.Pow(t, 3) * P[3] ;
	}

	/// <summary>
	/// Sums chords over steps of 0.1 in t; a chord is never longer than its arc, so sharp bends
	/// read slightly short.
	/// </summary>
	public float CalLength() {
		float length = 0;
		for(float  i = 0; i < 1; i += 0.1f) {
			length += Vector3.Distance(calPos(i), calPos(i+0.1f));
		}
		return length;
	}

	/// <summary>
	/// Previews the path to DefaultTargetPos and ignores any locked target. It overwrites P, then
	/// samples t in 0.02 steps, about 50 points, in world space through the parent.
	/// </summary>
	public Vector3[] SamplePath () {
		P[0] = transform.localPosition;
		P[1] = transform.localPosition + StartDirTan;
		P[2] = DefaultTargetPos + targetDirTan;
		P[3] = DefaultTargetPos;
		
		List<Vector3> s = new List<Vector3>();

		for(float t = 0; t < 1; t+= 0.02f)
			s.Add(transform.parent.TransformPoint( calPos(t) )  );
		
		return  s.ToArray();
	}

	public override void StartSkill (SkillControl.SkillInfo newInfo) {
		base.StartSkill(newInfo);
		StartPos = transform.localPosition;
		if(info.LockTarget != null) {
			targetPos = transform.parent.InverseTransformPoint(info.LockTarget.position);
		}else {
			targetPos = DefaultTargetPos;
		}

		P[0] = StartPos;
		P[1] = StartPos + StartDirTan;
		P[2] = targetPos + targetDirTan;
		P[3] = targetPos;

		PW[0] = this.transform.transform.parent.TransformPoint( P[0]);
		PW[1] = this.transform.transform.parent.TransformPoint( P[1]);
		PW[2] = this.transform.transform.parent.TransformPoint( P[2]);
		PW[3] = this.transform.transform.parent.TransformPoint( P[3]);
		Distance = CalLength();
		FactorTime = Speed.z / Distance;
		TimeAtTarget = Distance / Speed.z;
		ExceedDir = CalExceedDir();
		
		// Seconds since the request, divided by flight time, give the starting parameter; a
		// timestamp in the future clamps to 0.
		PredictTime = Mathf.Max((Time.time - info.reqTimeStampInSec) / TimeAtTarget, 0);
		
		// CurveBlend is 0 on a fresh component, placing the bullet at P[0]; setting both local
		// positions equal makes the first measured step zero.
		transform.localPosition = calPos(CurveBlend);
		PosLCurrent = transform.localPosition;
		PosLPrev = transform.localPosition;

		if(PredictTime > 0.1f) {
			Debug.LogWarning("curve lag "+PredictTime);
		}
	}

	public void spinBullet () {
		if (isSpin) {
			transform.RotateAround(transform.position, (PosWCurrent - PosWPrev).normalized, SpinSpeed.z * 360 * Time.deltaTime);
		}
	}

	/// <summary>
	/// Caches the parent's SkillControl and, from this object and its children, the first Renderer,
	/// AudioSource, Animation and ParticleSystem on each transform.
	/// </summary>
	public void PreSetup () {
		Root = (transform.parent.GetComponent(typeof(SkillControl))) as SkillControl;
		childObj = gameObject.GetComponentsInChildren(typeof(Transform));
        List<Renderer> rnd = new List<Renderer>();
        List<AudioSource> aud = new List<AudioSource>();
		List<Animation> ani = new List<Animation>();
		List<ParticleSystem> system = new List<ParticleSystem>();
		
		for(int i = 0; i < childObj.Length; i++){
			if((childObj[i] as Transform).GetComponent<Renderer>()) rnd.Add((childObj[i] as Transform).GetComponent<Renderer>());
			if(childObj[i].GetComponent<AudioSource>()) aud.Add(childObj[i].GetComponent<AudioSource>());
			if(childObj[i].GetComponent<Animation>()) ani.Add(childObj[i].GetComponent<Animation>());
			if(childObj[i].GetComponent<ParticleSystem>()) system.Add (childObj[i].GetComponent<ParticleSystem>());
		}

		BulletRenderer = rnd.ToArray();
		BulletAudio = aud.ToArray();
		BulletAnimation = ani.ToArray();
		BulletParticleSystem = system.ToArray();
	}

	[ContextMenu("Copy to SkillSys Editor")]
	void copytoPrcDataTemp () {
		SkillSystem.skillProcess temp = new SkillSystem.skillProcess();
		if(GetComponent<Collider>()){
			// Match order is box, sphere, capsule, mesh; other collider types leave ColliderType
			// at its default.
			if(GetComponent<BoxCollider>()) {
				BoxCollider box = GetComponent<BoxCollider>();
				temp.ColliderType = SkillSystem.skillProcess.cType.Box;
				temp.boxCenter = box.center;
				temp.boxSize = box.size;
			}
			else if(GetComponent<SphereCollider>()) {
				SphereCollider sphere = GetComponent<SphereCollider>();
				temp.ColliderType = SkillSystem.skillProcess.cType.Sphere;
				temp.sphereCenter = sphere.center;
				temp.sphereRadius = sphere.radius;
			}
			else if(GetComponent<CapsuleCollider>()) {
				CapsuleCollider capsule = GetComponent<CapsuleCollider>();
				temp.ColliderType = SkillSystem.skillProcess.cType.Capsule;
				temp.capsuleCenter = capsule.center;
				temp.capsuleDirection = (SkillSystem.skillProcess.capsuleDir)capsule.direction;
				temp.capsuleHigh = capsule.height;
				temp.capsuleRadius = capsule.radius;
			}
			else if(GetComponent<MeshCollider>()) {
				MeshCollider mesh = GetComponent<MeshCollider>();
				temp.ColliderType = SkillSystem.skillProcess.cType.Mesh;
				temp.meshCovex = mesh.convex;
				temp.meshMesh = mesh.sharedMesh;
			}
				
			temp.ProcessType = SkillSystem.skillProcess.pType.Search;
			
			temp.LifeTime = LifeTime.x;
			temp.SearchStart = 0;
			temp.SearchEnd = 1000;
			temp.SearchInterval = 0;
			
			SkillSystem.skillEvent tmpEvt = new SkillSystem.skillEvent();
			tmpEvt.EventType = SkillSystem.skillEvent.eType.OnAnyHit;
			
			SkillSystem.skillAction tmpact = new SkillSystem.skillAction();
			tmpact.ActionType = SkillSystem.skillAction.aType.castDamage;
			tmpEvt.Actions.Add(tmpact);
			
			temp.Events.Add(tmpEvt);
		}
		
		EfxData.ForEach(
				delegate (SkillControl.SkillEfxData efx) {
					SkillSystem.skillEvent trigger = temp.Events.Find(delegate (SkillSystem.skillEvent ev) { return ev.EventType == SkillSystem.skillEvent.eType.OnTime && ev.time == efx.StartTime; } ); 
					SkillSystem.skillAction efxCall = new SkillSystem.skillAction();
					efxCall.ActionType = SkillSystem.skillAction.aType.callObj;
					efxCall.callObj = efx.Obj;
					efxCall.offSetPosition = efx.position;
					efxCall.offSetRotation = efx.rotation;
					efxCall.offSetScale = efx.scale;
					efxCall.snapGround = efx.SnapGround;
		
					efxCall.ParentNode = SkillSystem.skillAction.parent.thisProcess;
					
					// Snap type sets what the offset is measured from; Follow also parents the
					// spawned object there, except for SnapTransfrom, which keeps the process as
					// parent.
					switch(efx.SnapType) {
						case SkillControl.SkillEfxData.Snap.StartPoint:
							efxCall.Relative = SkillSystem.skillAction.offsetType.ProcessRoot;
							if(efx.Follow) efxCall.ParentNode = SkillSystem.skillAction.parent.ProcessRoot;
							break;
						case SkillControl.SkillEfxData.Snap.OwnerPoint:
							efxCall.Relative = SkillSystem.skillAction.offsetType.owner;
							if(efx.Follow) efxCall.ParentNode = SkillSystem.skillAction.parent.owner;
							break;
						case SkillControl.SkillEfxData.Snap.SnapBone:
							efxCall.Relative = SkillSystem.skillAction.offsetType.ownerBone;
							efxCall.boneSnapOwner = efx.SnapBone;
							if(efx.Follow) efxCall.ParentNode = SkillSystem.skillAction.parent.ownerBone;
							break;
						case SkillControl.SkillEfxData.Snap.SnapTransfrom:
							efxCall.Relative =  SkillSystem.skillAction.offsetType.thisProcess;
							break;
					}
		
					if(trigger != null) {
						trigger.Actions.Add(efxCall);
					}else {
						SkillSystem.skillEvent evt = new SkillSystem.skillEvent();
						evt.EventType = SkillSystem.skillEvent.eType.OnTime;
						evt.time = efx.StartTime;
						evt.Actions.Add(efxCall);
						temp.Events.Add(evt);
					}
				}
			);
		
		temp.unq = temp.Events.Count;
		// IDs are list indices; each event's unq starts at its action count and rises once per
		// action, so an event with 3 actions ends at 6.
		for(int i = 0; i < temp.Events.Count; i++) {
			temp.Events[i].evtID = i;
			temp.Events[i].unq = temp.Events[i].Actions.Count;
			for(int j = 0; j < temp.Events[i].Actions.Count; j++) {
				temp.Events[i].Actions[j].actID = j;
				temp.Events[i].unq++;
			}
		}
					
		SkillSystem.PrcTempCopy = temp;
	}

	[ContextMenu("Create SkillSys Obj")]
	void createSysObj () {
		// Clones this object, names the clone from the parent and strips this component from it.
		// Insert at index 16 throws when the parent's name is shorter than 16 characters, and a
		// name matching neither pattern keeps Unity's default clone name.
		GameObject efx = Instantiate(gameObject) as GameObject;
		if(gameObject.transform.parent.gameObject.name.Contains("objEfxCha")) {
			efx.name = gameObject.transform.parent.gameObject.name + "_Cr";
		}else if (gameObject.transform.parent.gameObject.name.Contains("objefx_mon")) {
			efx.name = gameObject.transform.parent.gameObject.name.Insert(16, "x_Cr");
		}
		DestroyImmediate(efx.GetComponent<SkillBulletCurve>());
	}
}
