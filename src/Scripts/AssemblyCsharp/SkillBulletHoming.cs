/*
 * Drives a skill bullet through its Rigidbody velocity and turns it toward LockTargetTranform for
 * a charge-scaled number of passes before it flies straight. StartSkill scales acceleration, turn
 * factor and pass count by info.ChargeRate and launches the body forward. Each FixedUpdate then
 * runs calHomingPos, which chooses between MoveHoming and MoveNormal from the distances to the
 * target and to the launch point and from flags kept across frames. Both movers change Speed.z by
 * the acceleration and clamp it to ClampSpeed. The editor helpers match the curve bullet's, apart
 * from the clone suffix.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[AddComponentMenu("BlastBreaker/Skill/Bullet Homing")]
public class SkillBulletHoming : SkillBullet {
	public Vector3 Acceleration;
	public Vector2 ClampSpeed;
	
	public Vector3 StartPosition;
	
	public Vector3 homingFacter;
	public Vector3 TrackDirection;
	
	public Transform LockTargetTranform;
	
	/// <summary>
	/// World-unit radii around the target and the launch point inside which steering is switched
	/// off.
	/// </summary>
	private float unTrackWhenNearTarget = 1.5f;
	private float unTrackWhenNearStart = 1.5f;
	public float AccelerationWhenNearTarget;
	public float AccelerationWhenNearStart;
	
	public Vector3 HomingAmountCharge;
	public int HomingAmount = 1;
	
	/// <summary>
	/// isHoming against isHomingPrev detects the frame the bullet enters the target radius; isStart
	/// stays true only while every frame so far was inside the launch radius and outside the target
	/// radius.
	/// </summary>
	private bool isHoming = true;
	private bool isHomingPrev = true;
	private bool isStart = true;

	private void FixedUpdate () {
		if (EnebleSkill) {
			UpdateFade();
			PosWPrev = PosWCurrent;
			PosWCurrent = transform.position;
			DebugSpeed = "" + ((PosWPrev - PosWCurrent).magnitude / Time.deltaTime);
			calHomingPos();
			LookAt();
			spinBullet();
		}
	}

	public override void StartSkill (SkillControl.SkillInfo newInfo) {
		base.StartSkill(newInfo);
		StartPosition = transform.position;
		Acceleration.z = MathX.Lerp(Acceleration.x, Acceleration.y, info.ChargeRate);
		homingFacter.z = MathX.Lerp(homingFacter.x, homingFacter.y, info.ChargeRate);
		// Floor truncates, so an interpolated 2.9 gives 2 passes.
		HomingAmount = (int)Mathf.Floor(MathX.Lerp(HomingAmountCharge.x, HomingAmountCharge.y, info.ChargeRate));
		GetComponent<Rigidbody>().velocity = transform.forward*Speed.z;
	}

	private void MoveHoming (float newAcceleration, float Factor) {
		if (LockTargetTranform != null) {
			Speed.z += newAcceleration * Time.deltaTime;
			Speed.z = Mathf.Clamp(Speed.z, ClampSpeed.x, ClampSpeed.y);
			// Vector3.Lerp clamps its weight to 1, so with dt 0.02, Factor 2 and speed 10 the
			// heading moves 40% toward TrackDirection this step; faster bullets turn harder.
			GetComponent<Rigidbody>().velocity = Vector3.Lerp(Vector3.Normalize(GetComponent<Rigidbody>().velocity), TrackDirection, Time.deltaTime * Factor * Speed.z) * Speed.z;
		}else {
			MoveNormal(newAcceleration);
		}
	}

	private void MoveNormal (float newAcceleration) {
		Speed.z += newAcceleration * Time.deltaTime;
		Speed.z = Mathf.Clamp(Speed.z, ClampSpeed.x, ClampSpeed.y);
		// Keeps the current heading; a body with zero velocity stays still because the normalized
		// vector is zero.
		GetComponent<Rigidbody>().velocity = Vector3.Normalize(GetComponent<Rigidbody>().velocity) * Speed.z;
	}

	/// <summary>
	/// Checks in order: inside the target radius, inside the launch radius, homing passes left,
	/// none left.
	/// </summary>
	private void calHomingPos() {
		if (LockTargetTranform != null) {
			TrackDirection = Vector3.Normalize(LockTargetTranform.position - transform.position);
			isHomingPrev = isHoming;
			if (VectorX.stayInRange(LockTargetTranform.position, transform.position, unTrackWhenNearTarget)) {
				isStart = false;
				isHoming = false;
				// Only the entering frame counts a pass. With HomingAmount 2, the first arrival
				// leaves 1 and homing resumes after the bullet overshoots; the second leaves 0 and
				// it flies straight from then on. If no passes remain on that frame, velocity is
				// left unchanged.
				if (isHomingPrev != isHoming) {
					HomingAmount--;
					if (HomingAmount > 0) {
						if(homingFacter.z < 1) { MoveHoming(Acceleration.z, MathX.Lerp(homingFacter.z, 1+homingFacter.z*0.05f, 0.5f)); } else { MoveHoming(Acceleration.z, homingFacter.z*1.5f); }
					}
				}else {
					// While still inside the target radius the bullet keeps its heading, using
					// AccelerationWhenNearTarget.
					MoveNormal(AccelerationWhenNearTarget);
				}
			}else if (VectorX.stayInRange(StartPosition, transform.position, unTrackWhenNearStart)) {
				// Right after launch the bullet flies straight out of the launch radius; if it
				// comes back there later, it homes as usual.
				if (isStart) {
					isHoming = false;
					MoveNormal(AccelerationWhenNearStart);
				}else {
					isHoming = true;
					MoveHoming(Acceleration.z, homingFacter.z);
				}
			}else if (HomingAmount > 0) {
				isStart = false;
				isHoming = true;
				MoveHoming(Acceleration.z, homingFacter.z);
			}else {
				isStart = false;
				isHoming = false;
				MoveNormal(Acceleration.z);
			}
		}else {
			MoveNormal(Acceleration.z);
		}
	}
	
	/// <summary>
	/// Rolls the bullet about its last world motion at SpinSpeed.z turns per second.
	/// </summary>
	public void spinBullet () {
		if (isSpin) {
			transform.RotateAround(transform.position, (PosWCurrent - PosWPrev).normalized, SpinSpeed.z * 360 * Time.deltaTime);
		}
	}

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
		
		// Events and actions take their list index as ID; an event's unq ends at twice its action
		// count.
		temp.unq = temp.Events.Count;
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
		// The clone gets an _Hm or x_Hm suffix from the parent's name. Insert at 16 needs a parent
		// name of at least 16 characters, and this component is then removed from the clone.
		GameObject efx = Instantiate(gameObject) as GameObject;
		if(gameObject.transform.parent.gameObject.name.Contains("objEfxCha")) {
			efx.name = gameObject.transform.parent.gameObject.name + "_Hm";
		}else if (gameObject.transform.parent.gameObject.name.Contains("objefx_mon")) {
			efx.name = gameObject.transform.parent.gameObject.name.Insert(16, "x_Hm");
		}
		DestroyImmediate(efx.GetComponent<SkillBulletHoming>());
	}
}
