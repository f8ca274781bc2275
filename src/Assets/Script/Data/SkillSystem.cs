/*
 * Defines a skill as a graph of processes and runs it. A process is a launch, move or search step,
 * and its events fire lists of actions such as spawning pooled effects, playing sounds, spawning
 * further processes or casting damage. The root behaviour copies the asset, runs setupSkillSystem
 * to build id lookups and animation timings, then spawns the start process on its own GameObject.
 * Each such object, in Start, binds its process copy's movement callbacks, schedules timed and
 * animation events against the info timestamp, adds a trigger collider and turns trigger contacts
 * into OnHit events. Spawned processes are clones of the template with their own SkillInfo copy
 * and a serial built from the calling process, event and action ids plus a per-action counter.
 * Effect objects come from a static pool dictionary shared by every skill.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class SkillSystem : ScriptableObject
{
	/// <summary>
	/// When true, fxCallObject clears the pool on every spawn and callObj actions run debugObj on
	/// their fade component.
	/// </summary>
	public static bool debugSkillSystem = false;
	/// <summary>
	/// Vertical acceleration passed to VectorX for every projectile path and arc length; it is
	/// negative so arcs fall back down.
	/// </summary>
	public static readonly float gravityForce = -14f;

	/// <summary>
	/// Process ids kept index-aligned with AllProcess: entry i is the id of AllProcess[i].
	/// AddProcess, RemoveProcess and CloneProcess change both lists together, and setupSkillSystem
	/// pairs them by index when it builds AllProcessDict.
	/// </summary>
	public List<int> AllProcessID = new List<int>();
	public List<skillProcess> AllProcess = new List<skillProcess>();
	/// <summary>
	/// Lookup from prcID to process, including -2 for StartProcess. It is built only while null;
	/// StartAction and fxCallProcess resolve processes through it by id.
	/// </summary>
	public Dictionary<int,skillProcess> AllProcessDict;
	/// <summary>
	/// Next id handed out by AddProcess and CloneProcess; it only grows, so the id of a removed
	/// process is not reused.
	/// </summary>
	public int unqIDGen;
	/// <summary>
	/// Effect pools keyed by prefab or by surface variant, static and so shared by every
	/// SkillSystem; ObjPoolReset drops all entries at once.
	/// </summary>
	public static Dictionary<GameObject,ObjectPool> ObjPool = new Dictionary<GameObject, ObjectPool>();
	/// <summary>
	/// Entry process with the fixed id -2; srObject.StartSkill clones it as the first skill object,
	/// and both getProcess and AllProcessDict map -2 to it.
	/// </summary>
	public skillProcess StartProcess = new skillProcess(-2,50f,50f);
	public SkillInfo info;
	/// <summary>
	/// Copied from info.timestamp in setupSkillSystem; currentTime measures from it.
	/// </summary>
	public float StartTime;
	public actEndType ActEndType;
	/// <summary>
	/// Positions in AllProcess, read through getProcess rather than by prcID, whose animation
	/// timings calAnimTime chains when ActEndType is AnimSqen.
	/// </summary>
	public List<int> AnimSqen;
	public float SkillTimeOut = -1f;
	public string CurrentAnim;
	/// <summary>
	/// Serial of the launch process that last claimed the caster animation. callAnimEvent fires an
	/// animation event only while its own serial still equals this value, so a newer launch process
	/// silences older pending animation events.
	/// </summary>
	public string CurrentAnimSerial = string.Empty;
	public float CurrentAnimMoveSpeed;
	/// <summary>
	/// Sequence timings written by calAnimTime: the pre time comes from the first process, and the
	/// post and end times are summed over the whole sequence.
	/// </summary>
	public float CurrentAnimSquPreTime;
	public float CurrentAnimSquPosTime;
	public float CurrentAnimSquEndTime;
	public GameObject[] ObjList;
	public static skillProcess PrcTempCopy;

	public enum actEndType
	{
		TimeOut,
		AnimSqen
	}

	/// <summary>
	/// Creates a bare root object carrying the template asset; nothing runs until
	/// srObject.StartSkill is called on it with a SkillInfo.
	/// </summary>
	public static GameObject createSkillSystem(SkillSystem skillSys){
		GameObject root = new GameObject("skilRoot");
		root.AddComponent<SkillRootObject>().templateData = skillSys;
		return root;
	}
	/// <summary>
	/// Same as the overload above but also places the root, whose pose srObject.StartSkill copies
	/// to the start process object.
	/// </summary>
	public static GameObject createSkillSystem(SkillSystem skillSys,Vector3 position,Quaternion rotation){
		GameObject root = new GameObject("skilRoot");
		root.AddComponent<SkillRootObject>().templateData = skillSys;
		root.transform.position = position;
		root.transform.rotation = rotation;
		return root;
	}
	public static void ObjPoolReset(){
		ObjPool = new Dictionary<GameObject, ObjectPool>();
	}
	public float currentTime{
		get{
			return Time.time - StartTime;
		}
	}
	/// <summary>
	/// Must run before any process spawns. It builds the id lookup once per instance and fills each
	/// launch process's animation times from the owner's animation data. It then sets StartTime and
	/// sums the sequence timings. calEventDict runs for every process here, so the event and action
	/// dictionaries exist for StartAction's lookups by id. A repeated id in AllProcessID makes
	/// Dictionary.Add throw.
	/// </summary>
	public void setupSkillSystem(SkillInfo info){
		this.info = info;
		if(AllProcessDict == null){
			AllProcessDict = new Dictionary<int, skillProcess>();
			AllProcessDict.Add(-2,StartProcess);
			StartProcess.calEventDict();
			for(int index = 0; index < AllProcessID.Count; index++){
				AllProcessDict.Add(AllProcessID[index],AllProcess[index]);
				AllProcess[index].calEventDict();
			}
		}
		// findPrePosEnd reads info, so info has to be assigned first.
		findPrePosEnd(StartProcess);
		AllProcess.ForEach(prc=>findPrePosEnd(prc));
		StartTime = info.timestamp;
		// calAnimTime sums the animation times that findPrePosEnd has just written.
		calAnimTime();
	}
	/// <summary>
	/// Appends the prefab of each callObj action that has one, and the clip of each callSfx action
	/// that has one, to the caller's lists in process, event, action order. Repeats are appended
	/// again. The loop walks AllProcess.
	/// </summary>
	public void preload(ref List<GameObject> preload,ref List<AudioClip> preSfx){
		for(int prc = 0; prc < AllProcess.Count; prc++){
			for(int ev = 0; ev < AllProcess[prc].Events.Count; ev++){
				for(int act = 0; act < AllProcess[prc].Events[ev].Actions.Count; act++){
					skillAction action = AllProcess[prc].Events[ev].Actions[act];
					if(action.ActionType == skillAction.aType.callObj){
						if(action.callObj != null) preload.Add(action.callObj);
					}else if(action.ActionType == skillAction.aType.callSfx && action.callSfx != null){
						preSfx.Add(action.callSfx);
					}
				}
			}
		}
	}
	/// <summary>
	/// Rebuilds AllProcessID from each process's own prcID in list order, then pushes each id down
	/// to that process's events and actions so the copies match.
	/// </summary>
	public void Reload(){
		AllProcessID = new List<int>();
		StartProcess.ReFixPrcID();
		AllProcess.ForEach(prc=>{
			AllProcessID.Add(prc.prcID);
			prc.ReFixPrcID();
		});
	}
	public void ReFixAllPrcID(){
		AllProcess.ForEach(prc=>prc.ReFixPrcID());
	}
	/// <summary>
	/// Prewarms a pool for every ObjList entry not yet keyed. An object with an EffectSurfaceLoader
	/// gets one pool per surface variant (Ground, Snow, Solid, Stone, Water), each keyed by the
	/// variant object, because fxCallObject resolves the variant before it looks up the pool. Other
	/// objects are pooled under themselves. Every pool is created with the count 10 and
	/// ClientManager.EffectRoot.
	/// </summary>
	public void CreatePool(){
		ObjList.ForEach_(obj=>{
			if(!ObjPool.ContainsKey(obj)){
				EffectSurfaceLoader loader = getSurfaceLoader(obj);
				if(loader){
					if(!ObjPool.ContainsKey(getSurfaceLoader(loader,LandControl.surfaceTypes.Ground)))ObjPool.Add(getSurfaceLoader(loader,LandControl.surfaceTypes.Ground),new ObjectPool(getSurfaceLoader(loader,LandControl.surfaceTypes.Ground),10,true,true,false,ClientManager.EffectRoot));
					if(!ObjPool.ContainsKey(getSurfaceLoader(loader,LandControl.surfaceTypes.Snow)))ObjPool.Add(getSurfaceLoader(loader,LandControl.surfaceTypes.Snow),new ObjectPool(getSurfaceLoader(loader,LandControl.surfaceTypes.Snow),10,true,true,false,ClientManager.EffectRoot));
					if(!ObjPool.ContainsKey(getSurfaceLoader(loader,LandControl.surfaceTypes.Solid)))ObjPool.Add(getSurfaceLoader(loader,LandControl.surfaceTypes.Solid),new ObjectPool(getSurfaceLoader(loader,LandControl.surfaceTypes.Solid),10,true,true,false,ClientManager.EffectRoot));
					if(!ObjPool.ContainsKey(getSurfaceLoader(loader,LandControl.surfaceTypes.Stone)))ObjPool.Add(getSurfaceLoader(loader,LandControl.surfaceTypes.Stone),new ObjectPool(getSurfaceLoader(loader,LandControl.surfaceTypes.Stone),10,true,true,false,ClientManager.EffectRoot));
					if(!ObjPool.ContainsKey(getSurfaceLoader(loader,LandControl.surfaceTypes.Water)))ObjPool.Add(getSurfaceLoader(loader,LandControl.surfaceTypes.Water),new ObjectPool(getSurfaceLoader(loader,LandControl.surfaceTypes.Water),10,true,true,false,ClientManager.EffectRoot));
				}else{
					ObjPool.Add(obj,new ObjectPool(obj,10,true,true,false,ClientManager.EffectRoot));
				}
			}
		});
	}
	/// <summary>
	/// A Unity object converts to bool, so this is true exactly when obj has an EffectSurfaceLoader
	/// component.
	/// </summary>
	public static bool chkSurfaceLoader(GameObject obj){
		return obj.GetComponent<EffectSurfaceLoader>();
	}
	public static EffectSurfaceLoader getSurfaceLoader(GameObject obj){
		return obj.GetComponent<EffectSurfaceLoader>();
	}
	/// <summary>
	/// Throws when obj has no EffectSurfaceLoader, so callers test with chkSurfaceLoader first.
	/// </summary>
	public static GameObject getSurfaceLoader(GameObject obj,LandControl.surfaceTypes surface){
		return obj.GetComponent<EffectSurfaceLoader>().getObject(surface);
	}
	public static GameObject getSurfaceLoader(EffectSurfaceLoader loader,LandControl.surfaceTypes surface){
		return loader.getObject(surface);
	}
	/// <summary>
	/// Rebuilds ObjList from the callObj prefabs of the start process and of every process. Entries
	/// can repeat, which CreatePool handles by checking ContainsKey before it adds a pool.
	/// </summary>
	public void ReloadObjList(){
		List<GameObject> res = new List<GameObject>();
		res.AddRange(StartProcess.FindAllObj());
		AllProcess.ForEach(P=>res.AddRange(P.FindAllObj()));
		ObjList = res.ToArray();
	}
	/// <summary>
	/// The new process takes the current unqIDGen as its id and a 150 by 25 rect at (x, y); the id
	/// list and the process list grow together.
	/// </summary>
	public void AddProcess(float x,float y){
		AllProcessID.Add(unqIDGen);
		AllProcess.Add(new skillProcess(unqIDGen,x,y));
		unqIDGen++;
	}
	/// <summary>
	/// Removes by list position from both parallel lists.
	/// </summary>
	public void RemoveProcess(int index){
		AllProcess.RemoveAt(index);
		AllProcessID.RemoveAt(index);
	}
	/// <summary>
	/// Appends a deep copy placed 10 units below the source rect: a source at y 100 with height 125
	/// lands at y 235. The copy then gets a fresh id, and ReFixPrcID rewrites the copied events'
	/// and actions' prcID to match it.
	/// </summary>
	public void CloneProcess(int index){
		AllProcess.Add(AllProcess[index].exDeepClone());
		skillProcess prc = AllProcess[AllProcess.Count-1];
		prc.rect.y = prc.rect.y + prc.rect.height + 10f;
		prc.prcID = unqIDGen;
		prc.ReFixPrcID();
		AllProcessID.Add(unqIDGen);
		unqIDGen++;
	}
	/// <summary>
	/// For AnimSqen, each process except the last adds its timeout (when positive) or its end time
	/// to EndTime, and its post time to PosTime; the last process adds its timeout or end time to
	/// both. For a sequence [a, b], where a has end 1.2, post 0.8 and no timeout and b has timeout
	/// 0.5, EndTime is 1.7, PosTime is 1.3 and PreTime comes from a. The sums are added to the
	/// fields' current values. For TimeOut, the pre time is 0 and the post and end times equal
	/// SkillTimeOut.
	/// </summary>
	public void calAnimTime(){
		if(ActEndType == actEndType.AnimSqen){
			for(int index = 0; index < AnimSqen.Count; index++){
				skillProcess prc = getProcess(AnimSqen[index]);
				if(index == 0) CurrentAnimSquPreTime = prc.AnimationPreTime;
				if(index < AnimSqen.Count-1){
					if(prc.AnimetionTimeOut > 0f) CurrentAnimSquEndTime += prc.AnimetionTimeOut;
					else CurrentAnimSquEndTime += prc.AnimationEndTime;
					CurrentAnimSquPosTime += prc.AnimationPosTime;
				}else if(prc.AnimetionTimeOut > 0f){
					CurrentAnimSquEndTime += prc.AnimetionTimeOut;
					CurrentAnimSquPosTime += prc.AnimetionTimeOut;
				}else{
					CurrentAnimSquEndTime += prc.AnimationEndTime;
					CurrentAnimSquPosTime += prc.AnimationEndTime;
				}
			}
		}else if(ActEndType == actEndType.TimeOut){
			CurrentAnimSquPreTime = 0f;
			CurrentAnimSquPosTime = SkillTimeOut;
			CurrentAnimSquEndTime = SkillTimeOut;
		}
	}
	/// <summary>
	/// Takes a list position, not a prcID: -2 gives StartProcess, 0 to Count-1 give AllProcess
	/// entries, and anything else gives null.
	/// </summary>
	public skillProcess getProcess(int index){
		if(index == -2) return StartProcess;
		if(index >= 0 && index < AllProcess.Count) return AllProcess[index];
		return null;
	}
	/// <summary>
	/// Touches launch processes only. Monsters take the pre-attack and chain trigger times stored
	/// for casterAnimation in their animation tables; characters get a pre time of 0 and only a
	/// chain time. The end time is the clip length when the owner's animation has a state of that
	/// name. Other owner types keep the -1 defaults.
	/// </summary>
	public void findPrePosEnd(skillProcess prc){
		if(prc.ProcessType == skillProcess.pType.Lunch){
			if(info.OwnerType == UnitDirector.types.Monster){
				info.OwnerDirector.extendMon.monAnimation.atkAnimationPreAtkTriggerTime.ContainKeyDo(prc.casterAnimation,(d,key)=>{prc.AnimationPreTime = d[key];});
				info.OwnerDirector.extendMon.monAnimation.atkAnimationChainTriggerTime.ContainKeyDo(prc.casterAnimation,(d,key)=>{prc.AnimationPosTime = d[key];});
				if(info.OwnerDirector.extendMon.monAnimation.myAnimation[prc.casterAnimation] != null){
					prc.AnimationEndTime = info.OwnerDirector.extendMon.monAnimation.myAnimation[prc.casterAnimation].length;
				}
			}else if(info.OwnerType == UnitDirector.types.Character){
				prc.AnimationPreTime = 0f;
				info.OwnerDirector.extendCha.chaAnimation.actChainTriggerTime.ContainKeyDo(prc.casterAnimation,(d,key)=>{prc.AnimationPosTime = d[key];});
				if(info.OwnerDirector.extendCha.chaAnimation.myAnimation[prc.casterAnimation] != null){
					prc.AnimationEndTime = info.OwnerDirector.extendCha.chaAnimation.myAnimation[prc.casterAnimation].length;
				}
			}
		}
	}
	/// <summary>
	/// Compares two serials after dropping the last two characters of each non-empty one, so "ab12"
	/// and "ab34" match. A non-empty input needs at least two characters, since Remove cannot start
	/// at a negative index.
	/// </summary>
	public static bool chkSrl(string srl1,string srl2){
		if(srl1 != string.Empty) srl1 = srl1.Remove(srl1.Length-2);
		if(srl2 != string.Empty) srl2 = srl2.Remove(srl2.Length-2);
		return srl1 == srl2;
	}
	/// <summary>
	/// True when the owner node carries the Player or the Monster tag.
	/// </summary>
	public bool chkOwnerHost(){
		return info.OwnerNode.CompareTag("Player") || info.OwnerNode.CompareTag("Monster");
	}

	/// <summary>
	/// One node of the skill graph: it holds the settings for a launch, move or search step, its
	/// trigger collider and its events, plus the runtime state of one running copy. Templates live
	/// in the asset, and each skill object works on its own Clone.
	/// </summary>
	[Serializable()]
	public class skillProcess
	{ 
		/// <summary>
		/// Id of this process; events and actions carry copies of it, which ReFixPrcID keeps in
		/// step.
		/// </summary>
		[ProcessFieldType]public int prcID;		
		/// <summary>
		/// Runtime serial set at spawn: "prcID_evtID_actID_callUnq_ID" of the calling action, or
		/// "-3_0_0_0_-2" for the start process. Animation events and sync requests are matched
		/// against it.
		/// </summary>
		public string Serial;	
		/// <summary>
		/// When false, AdjChargeRate leaves every value as configured.
		/// </summary>
		[ProcessFieldType]public bool haveChargeRate;
		//==============
		// conf
		//==============
		[ProcessFieldType]public string name;
		/// <summary>
		/// Seconds the skill object lives. recEnable subtracts the start delay and destroys the
		/// object at once if the result is negative.
		/// </summary>
		[ProcessFieldType]public float LifeTime = 10f;
		[ProcessFieldType(isCharge=true)]public float LifeTimeMax = 10f;
		public enum pType{Lunch,Move,Search}
		[ProcessFieldType]public pType ProcessType;
		public delegate void evManage();
		public evManage EventManage;		
		public delegate void ObjFx(GameObject g);
		/// <summary>
		/// Per-object callbacks invoked from the skill object's Start, Update, FixedUpdate,
		/// LateUpdate and after-physics loop; StartSkill and recEnable attach methods to them.
		/// </summary>
		public ObjFx UpdateFx,FixedUpdateFx,LateUpdateFx,LateFixed,StartFx;
		public SkillInfo info;
		public float StartTime;
		public bool OwnerInterrupt;
		[ProcessFieldType(pType.Lunch,Header="Lunch Param")]public string casterAnimation;
		/// <summary>
		/// When positive, this replaces the clip end time, both in calAnimTime and when OnEndAnim
		/// events are scheduled.
		/// </summary>
		[ProcessFieldType(pType.Lunch)]public float AnimetionTimeOut = -1f;
		[ProcessFieldType(pType.Lunch)]public bool skipPreAnim;
		
		/// <summary>
		/// Filled by findPrePosEnd; -1 marks a time that was not found.
		/// </summary>
		public float AnimationPreTime = -1f,AnimationPosTime = -1f,AnimationEndTime = -1f;		
		[ProcessFieldType(pType.Lunch)]public float AnimationMoveSpeed = 1f;
		[ProcessFieldType(pType.Lunch,isCharge=true)]public float AnimationMoveSpeedMax = 1f;

		//==============
		//move
		//==============		
		public enum mType{Straight,Projectile,Curve}				
		[ProcessFieldType(pType.Move,Header="Move Param")]public mType MoveType;
		[ProcessFieldType(pType.Move)]public float speed;
		[ProcessFieldType(pType.Move,isCharge=true)]public float speedMax;
		public float currentSpeed;
		[ProcessFieldType(pType.Move)]public bool isLookAt;	
		[ProcessFieldType(pType.Move)]public bool moveToLockTarget;
		/// <summary>
		/// Private motion state: the SmoothDamp velocity, the current goal, and the start positions
		/// in local and world space.
		/// </summary>
		Vector3 SmoothVeloctiy,TargetPos,StartLPos,StartWPos;
		float SmoothTime;
		float smoothFactor;
		/// <summary>
		/// Positions from the last two fixed steps, in local and world space, used for the look-at
		/// direction and the curve exit speed.
		/// </summary>
		public Vector3 posLPrev,posLCurt,posWPrev,posWCurt;
		//==============
		//straight
		//==============		
		[ProcessFieldType(mType.Straight,Header="Straight Param")]public float ms_Acceleration;		
		[ProcessFieldType(mType.Straight,isCharge=true)]public float ms_AccelerationMax;		
		/// <summary>
		/// Rotation applied through the Rotate extension to the base direction of a straight shot.
		/// </summary>
		[ProcessFieldType(mType.Straight)]public Vector2 ms_BulletLocalRotation = Vector2.zero;		
		[ProcessFieldType(mType.Straight)]public bool ms_RelateLocalDirection;
		public Vector3 BulletLocalDirection = Vector3.zero;
		/// <summary>
		/// Bounds on the end speed in ms_CalMove: x is the minimum and y the maximum.
		/// </summary>
		[ProcessFieldType(mType.Straight)]public Vector2 ms_ClampSpeed = new Vector2(0f,100f);
		//==============
		//curve
		//==============		
		public Vector3 mc_startPos		= Vector3.zero;
		[ProcessFieldType(mType.Curve,Header="Curve Param")]public Vector3 mc_startPosTan	= new Vector3(0f,3f,0f);
		[ProcessFieldType(mType.Curve)]public Vector3 mc_targetPosTan	= new Vector3(0f,3f,3f);
		[ProcessFieldType(mType.Curve,CurveEditor=true)]public Vector3 mc_targetPos	= new Vector3(0f,0f,3f);
		/// <summary>
		/// Cubic Bezier control points: start, start tangent point, target tangent point, target.
		/// </summary>
		public Vector3[] mc_P = new Vector3[4];			
		float mc_curveBlend;
		float mc_factorTime;	
		Vector3 mc_ExceedDir;
		float mc_exceedSpeed;
		float mc_PredictTime;
		float mc_CurrentTime;
		/// <summary>
		/// Set once the curve parameter reaches 0.999; the first step past that point captures the
		/// exit speed.
		/// </summary>
		bool mc_OutOfTarget;			
		//==============
		//projectile
		//==============				
		[ProcessFieldType(mType.Projectile)]public Vector2 mp_RangeDefault = Vector2.one;		
		[ProcessFieldType(mType.Projectile)]public float mp_RangeOffsetTarget;
		[ProcessFieldType(mType.Projectile)]public Vector2 mp_Angle = new Vector2(30f,30f);
		float mp_Velocity;
		float mp_calAngle;
		float mp_factorTime;	
		float mp_Range;
		float mp_PredictTime;
		float mp_CurrentTime;
		Vector3 mp_StartPos;
		//==============
		//Search
		//==============		
		public enum sType{OnEnter,Timmer}
		[ProcessFieldType(pType.Search,Header="Search Param")]public sType SearchType;
		/// <summary>
		/// none (-1) leaves the hit list in its existing order.
		/// </summary>
		public enum sOrderType{none=-1,near,random,far}
		[ProcessFieldType(pType.Search)]public bool SearchFrontOnly;
		[ProcessFieldType(pType.Search)]public sOrderType SearchOrder;	
		[ProcessFieldType(pType.Search)]public float SearchInterval;
		/// <summary>
		/// Counts accepted hits; OnHit events whose onHitCount equals this count fire.
		/// </summary>
		public int Hitcount;
		public IntervalX SearchIntervalX;
		[ProcessFieldType(pType.Search)]public bool ResetHitCountEachInterval;
		[ProcessFieldType(pType.Search)]public float SearchStart;
		/// <summary>
		/// Window, in seconds after StartTime, in which hits are accepted; recEnable resets it to
		/// 0..Infinity for processes that are not searches.
		/// </summary>
		[ProcessFieldType(pType.Search)]public float SearchEnd=1000;

		//==============
		//collider
		//==============				
		public enum cType{None,Box,Sphere,Capsule,Mesh}		
		[ProcessFieldType(Header="Collider Param")]public cType ColliderType;
		//==============
		//Box 
		//==============			
		[ProcessFieldType(cType.Box)]public Vector3 boxCenter = Vector3.zero;
		[ProcessFieldType(cType.Box)]public Vector3 boxSize = Vector3.one;
		//==============
		//sphere
		//==============		
		[ProcessFieldType(cType.Sphere)]public Vector3 sphereCenter = Vector3.zero;
		[ProcessFieldType(cType.Sphere)]public float sphereRadius = 0.5f;
		//==============
		//capsule
		//==============		
		[ProcessFieldType(cType.Capsule)]public Vector3 capsuleCenter = Vector3.zero;
		[ProcessFieldType(cType.Capsule)]public float capsuleRadius = 0.5f;
		[ProcessFieldType(cType.Capsule)]public float capsuleHigh = 1f;
		
		public enum capsuleDir{x_Axis,y_Axis,z_Axis}
		[ProcessFieldType(cType.Capsule)]public capsuleDir capsuleDirection = capsuleDir.y_Axis;
		//==============
		//mesh
		//==============		
		[ProcessFieldType(cType.Mesh)]public bool meshCovex;
		[ProcessFieldType(cType.Mesh)]public bool meshSmoothSphere;
		[ProcessFieldType(cType.Mesh)]public Mesh meshMesh;
		public Collider currentHitCollider;
		/// <summary>
		/// Colliders already reported by LateTriggerEnter, so each is reported only once;
		/// recTriggerExit can forget one again.
		/// </summary>
		public List<Collider> SearchRecord = new List<Collider>();
		//==============
		//simple
		//==============		
		public enum simpleTag{Allie=1,Enemy,prop,land,self}
		/// <summary>
		/// An OR of tagFlag bits that calTag tests. The attribute keys it to a collider type of -1,
		/// which lies outside the named members.
		/// </summary>
		[ProcessFieldType((cType)(-1))]public simpleTag collisionTag;	

		/// <summary>
		/// Seconds since StartTime, refreshed by calSearchTime.
		/// </summary>
		float curTime;
		//==============
		//local process
		//==============			
		public List<skillEvent> Events = new List<skillEvent>();
		/// <summary>
		/// Lookup from evtID to event; StartAction reads the triggering event's type through it,
		/// and calEventDict rebuilds it.
		/// </summary>
		public Dictionary<int,skillEvent> EventDict= new Dictionary<int, skillEvent>();
		//visual
		public Rect rect;
		/// <summary>
		/// Layout values used by calRec.
		/// </summary>
		public float Width = 155f;
		public float HighEvent = 25f;		
		public skillEvent.eType newEventType;
		/// <summary>
		/// Next event id handed out by addEvent.
		/// </summary>
		public int unq=0;
		public bool hide;
		public int selectEventIndex;
		/// <summary>
		/// Labels built by calEventList.
		/// </summary>
		public string[] eventList = {string.Empty};
		public int removeEventIndex;
		
		public skillProcess(){}
		/// <summary>
		/// Starts with a 150 by 25 rect at (x, y).
		/// </summary>
		public skillProcess(int id,float x,float y){	
			prcID = id;	
			rect = new Rect(x, y ,150f,25f);			
		}	
		/// <summary>
		/// Makes a shallow copy with MemberwiseClone, then gives it fresh per-copy state: a new
		/// control point array, deep-cloned events, an empty SearchRecord and cleared update
		/// callbacks. Motion state and hits are therefore not shared with the template. EventDict
		/// still points at the source's dictionary and events, and references such as info and
		/// meshes are shared.
		/// </summary>
		public skillProcess Clone(){				
			//s copy info
			skillProcess s = MemberwiseClone() as skillProcess;
			//s ref info
			s.mc_P = new Vector3[4];
			s.Events = new List<skillEvent>();
			Events.ForEach(ev => s.Events.Add(ev.Clone()));
			s.EventDict = EventDict;
			s.SearchRecord = new List<Collider>();
			s.UpdateFx = null;
			s.FixedUpdateFx = null;
			s.LateUpdateFx = null;
			s.LateFixed = null;
			return s;	
		}
		/// <summary>
		/// Prepares one running copy: it resets the hit list, applies the charge rate and stamps
		/// StartTime. For move processes it attaches m_PreCal and m_getPosRec ahead of the move
		/// type's own methods, so the start position is recorded before the movement is set up and
		/// each fixed step records the position before moving. A launch process with an animation
		/// claims CurrentAnim and CurrentAnimSerial. recEnable calls it and passes this same
		/// instance as ProcessData.
		/// </summary>
		public void StartSkill(SkillSystem skillData,skillProcess ProcessData){
			if(info!=null)info.hitUnit = new List<Collider>();
			// AdjChargeRate overwrites the configured values, so it has to run on a clone and only
			// once per copy.
			AdjChargeRate(info.ChargeRate);
			StartTime = Time.time;
			switch(ProcessType){
				case pType.Move:
					StartFx += ProcessData.m_PreCal;
					FixedUpdateFx += ProcessData.m_getPosRec;
					switch(MoveType){
						case mType.Straight:
							StartFx += ProcessData.ms_calPre;
							FixedUpdateFx += ProcessData.ms_calFixed;
							break;
						case mType.Projectile:
							StartFx += ProcessData.mp_calPre;
							FixedUpdateFx += ProcessData.mp_calFixed;
							break;
						case mType.Curve:
							StartFx += ProcessData.mc_calPre;
							FixedUpdateFx += ProcessData.mc_calFixed;
							break;	
					}					
					break;
			}
			//anim
			if(ProcessType == pType.Lunch && casterAnimation != string.Empty){
				// Claiming the serial here makes pending animation events from earlier launches
				// stop matching in callAnimEvent.
				skillData.CurrentAnim = casterAnimation;
				skillData.CurrentAnimSerial = Serial;
				switch(info.OwnerType){
					case UnitDirector.types.Monster:
						if(info.OwnerDirector.isDead)return;
						// The monster's attack animation starts only when its stored skill serial
						// matches this cast's ActSerieal under chkSrl.
						if(chkSrl(info.OwnerDirector.extendMon.monAnimation.skillSystemActSrl,info.ActSerieal.ToString()))info.OwnerDirector.extendMon.monAnimation.Atk(casterAnimation,skipPreAnim,false,info.ActSerieal.ToString(),Serial);
						break;
					case UnitDirector.types.Character :
						break;
				}				
			}

		}
		/// <summary>
		/// Seconds since info.timestamp. The move methods derive position from it, so a process
		/// that starts late jumps to where it should be now.
		/// </summary>
		float timeCalCurrent{
			get{					
					if(debugSkillSystem) return Time.time - info.timestamp;
					
					return Time.time - info.timestamp;
			}
		}
		//update pos
		public void m_PreCal(GameObject obj){
			StartLPos = obj.transform.localPosition;
			m_getPosLRec(obj.transform.position);
			StartWPos = obj.transform.position;
			m_getPosWRec(obj.transform.position);
		}
		public void m_getPosLRec(Vector3 posL){
			posLPrev = posL;
			posLCurt = posL;
		}
		public void m_getPosWRec(Vector3 posW){
			posWPrev = posW;
			posWCurt = posW;
		}
		
		/// <summary>
		/// Shifts current to previous and reads the new position. It runs before the move methods
		/// in FixedUpdateFx, so the difference is the motion of the last step.
		/// </summary>
		public void m_getPosRec(GameObject obj){
			posLPrev = posLCurt;
			posLCurt = obj.transform.localPosition;
			posWPrev = posWCurt;
			posWCurt = obj.transform.position;
		}
		public string m_debugSpeed(Transform tr){
			posLPrev = posLCurt;
			posLCurt = tr.position;	
			return ((posLPrev - posLCurt).magnitude / Time.deltaTime).ToString();
		}
		/// <summary>
		/// Faces along the last recorded world movement, keeping tr.up. It is skipped when the
		/// object did not move, because LookRotation of a zero vector has no direction.
		/// </summary>
		public void m_calLookAt(Transform tr){
			if(posWCurt - posWPrev != Vector3.zero){
				tr.rotation = Quaternion.LookRotation(posWCurt - posWPrev,tr.up);
			}
		}
		//straight
		public void ms_calFixed(GameObject obj){
			TargetPos = ms_CalMove(timeCalCurrent);					
			smoothFactor = Mathf.Max(Mathf.Lerp(-0.1f,0.15f,timeCalCurrent*2f),0f);
			obj.transform.localPosition = Vector3.SmoothDamp(obj.transform.localPosition, TargetPos, ref SmoothVeloctiy,smoothFactor,Mathf.Infinity,Time.fixedDeltaTime);			
		}
		/// <summary>
		/// Seeds the damping velocity, picks the flight direction and applies the first position.
		/// The direction is one of three: toward the locked target's center (in parent space when
		/// parented), the object's forward in parent space rotated by ms_BulletLocalRotation, or
		/// local forward rotated the same way. With isLookAt the object turns to face that
		/// direction in world space.
		/// </summary>
		public void ms_calPre(GameObject obj){
			SmoothVeloctiy = ExMethode.DirectionWithVal(obj.transform.localPosition,ms_CalMove(Time.fixedDeltaTime))*10f;						
			if(moveToLockTarget && info.Target!=null){
				if(obj.transform.parent!= null) BulletLocalDirection = obj.transform.parent.InverseTransformDirection(ExMethode.Direction(obj.transform.position,info.getTargetCenter()));
				else BulletLocalDirection = ExMethode.Direction(obj.transform.position,info.getTargetCenter());
			}else if(ms_RelateLocalDirection){
				BulletLocalDirection = obj.transform.parent.InverseTransformDirection(obj.transform.forward).Rotate(ms_BulletLocalRotation);
			}else{
				BulletLocalDirection = Vector3.forward.Rotate(ms_BulletLocalRotation);
			}
			if(isLookAt) {
				if(obj.transform.parent!= null) obj.transform.rotation = Quaternion.LookRotation(obj.transform.parent.TransformDirection(BulletLocalDirection.normalized));	
				else obj.transform.rotation = Quaternion.LookRotation(BulletLocalDirection.normalized);	
			}
			ms_calFixed(obj);
		}
		/// <summary>
		/// Trapezoid distance under linear acceleration with a clamped end speed. With speed 10,
		/// acceleration 4 and time 2, the end speed is 18 and the distance is (10 + 18) x 2 x 0.5 =
		/// 28 along BulletLocalDirection from StartLPos. Only the end speed is clamped.
		/// </summary>
		public Vector3 ms_CalMove(float time){
			float acTime = Mathf.Clamp(speed + ms_Acceleration*time,ms_ClampSpeed.x,ms_ClampSpeed.y);
			float DisTime = (speed+acTime)*time*0.5f;
			return StartLPos + BulletLocalDirection*DisTime;
		}
		//curve 		
		public Vector3[] mc_SamplePath(Vector3 StartPos){
			mc_P[0] = StartPos;
			mc_P[1] = StartPos + mc_startPosTan;
			mc_P[2] = StartPos + mc_targetPosTan;
			mc_P[3] = StartPos + mc_targetPos;
			List<Vector3> path = new List<Vector3>();
			for(float index = 0; index < 1; index+=0.02f)path.Add(mc_calPos(index));
			return path.ToArray();
		}
		/// <summary>
		/// Cubic Bezier at t; at t = 0.5 the four weights are 0.125, 0.375, 0.375 and 0.125.
		/// </summary>
		public Vector3 mc_calPos(float t){
			return (1.0f-t)*(1.0f-t)*(1.0f-t)*mc_P[0]
				 + 3*(1.0f-t)*(1.0f-t)*t*mc_P[1]
				 + 3*(1.0f-t)*t*t*mc_P[2]
				 + t*t*t*mc_P[3];
		}
		/// <summary>
		/// Direction of the curve's final stretch, which mc_calFixed keeps following after the end
		/// is reached.
		/// </summary>
		public Vector3 mc_calExceedDir(){
			return VectorX.Direction(mc_calPos(0.99f),mc_calPos(1f));
		}
		public float mc_calExceedSpeed(Vector3 current,Vector3 Prev){
			return Vector3.Distance(current,Prev);
		}
		/// <summary>
		/// Approximates the arc length with ten chords taken every 0.1 of t; mc_calPre divides
		/// speed by it to get the parameter rate.
		/// </summary>
		public float mc_calLength(){
			float mc_length = 0;
			for(float index = 0; index < 1; index+=0.1f)mc_length+= Vector3.Distance(mc_calPos(index),mc_calPos(index+0.1f));		
			return mc_length;
		}
		/// <summary>
		/// Advances a predicted curve parameter at the speed-derived rate and smooths the actual
		/// parameter toward it. Below 0.999 the object moves toward the curve point at that
		/// parameter, at most speed x step per step. Past it, the object keeps going along
		/// mc_ExceedDir. The step length blends from the speed measured on the first frame past the
		/// end toward speed x step as the parameter grows beyond 0.8.
		/// </summary>
		public void mc_calFixed(GameObject obj){		
			if(isLookAt) m_calLookAt(obj.transform);
			mc_PredictTime+=Time.fixedDeltaTime*mc_factorTime;
			mc_CurrentTime = mc_curveBlend + Time.fixedDeltaTime*mc_factorTime;
			mc_curveBlend = Mathf.SmoothDamp(mc_CurrentTime, mc_PredictTime, ref SmoothTime,0.15f,Mathf.Infinity,Time.fixedDeltaTime);
			if(mc_curveBlend < 0.999f){
				obj.transform.localPosition = Vector3.MoveTowards(obj.transform.localPosition,mc_calPos(mc_curveBlend),speed*Time.fixedDeltaTime);
				mc_OutOfTarget = false;
			}else{
				if(!mc_OutOfTarget)mc_exceedSpeed = mc_calExceedSpeed(posLCurt,posLPrev);
				obj.transform.localPosition = Vector3.MoveTowards(obj.transform.localPosition, obj.transform.localPosition + mc_ExceedDir*MathX.Lerp(mc_exceedSpeed, speed*Time.fixedDeltaTime ,Mathf.Clamp01(mc_curveBlend-0.8f)) ,speed*Time.deltaTime);
				mc_OutOfTarget = true;
			}
		}
		/// <summary>
		/// Builds the curve for one running copy. The target tangent is made relative to the target
		/// by subtracting mc_targetPos in place, so this must run only once per clone. The target
		/// is the locked target's center in parent space, or the start plus mc_targetPos.
		/// mc_factorTime is parameter per second: speed 6 over a length of 3 gives 2, a half-second
		/// flight. mc_PredictTime starts at elapsed time x rate, so a late start catches up.
		/// </summary>
		public void mc_calPre(GameObject obj){
			StartLPos = obj.transform.localPosition;
			mc_targetPosTan = mc_targetPosTan-mc_targetPos;
			Debug.Log(obj.transform.parent);
			if(moveToLockTarget && info.Target!=null){								
				TargetPos = obj.transform.parent.InverseTransformPoint(info.getTargetCenter());
			}else{
				TargetPos = obj.transform.localPosition + mc_targetPos;	
			}						
			mc_P[0] = StartLPos;
			mc_P[1] = StartLPos + mc_startPosTan;
			mc_P[2] = TargetPos + mc_targetPosTan;
			mc_P[3] = TargetPos;
			mc_ExceedDir = mc_calExceedDir();					
			mc_factorTime = speed/mc_calLength();	
			mc_PredictTime = Mathf.Max(timeCalCurrent*mc_factorTime,0f);
			// Places the object at the curve point for the current blend (the start on a fresh
			// copy) before the position records are seeded.
			obj.transform.localPosition = mc_calPos(mc_curveBlend);
			m_PreCal(obj);
			m_getPosRec(obj);			
			if(isLookAt) obj.transform.rotation = Quaternion.LookRotation(VectorX.Direction(mc_calPos(0f),mc_calPos(0.01f)));
			if(mc_PredictTime > 0.1f)Debug.Log("curve lag "+mc_PredictTime);
			else Debug.Log("pre "+mc_PredictTime+" time "+(1f/mc_factorTime));
		}

		//Projectile
		public float mp_calLength(){
			float mp_length = 0;
			for(float index = 0f; index <1f;index+=0.1f)mp_length+= Vector3.Distance(VectorX.Projectile(mp_StartPos,TargetPos, mp_Range, mp_Angle.x, mp_Velocity,index, gravityForce)  + mp_StartPos
				,VectorX.Projectile(mp_StartPos,TargetPos, mp_Range, mp_Angle.x, mp_Velocity,index+0.1f, gravityForce)+ mp_StartPos);
			return mp_length;
		}
		public void mp_calPos(float t,Transform tr){
			tr.position = VectorX.Projectile(mp_StartPos,TargetPos, mp_Range, mp_Angle.x, mp_Velocity,t, gravityForce)  + mp_StartPos;
		}
		/// <summary>
		/// Advances the path parameter by rate x frame time, smooths it toward elapsed time x rate
		/// with a 0.3 s smoothing time, and writes the world position directly.
		/// </summary>
		public void mp_calFixed(GameObject obj){
			if(isLookAt) m_calLookAt(obj.transform);
			mp_CurrentTime+=mp_factorTime*Time.deltaTime;
			mp_PredictTime = Mathf.Max(timeCalCurrent*mp_factorTime,0f);
			mp_CurrentTime = Mathf.SmoothDamp(mp_CurrentTime, mp_PredictTime, ref SmoothTime,0.3f,Mathf.Infinity,Time.deltaTime);
			mp_calPos(mp_CurrentTime,obj.transform);
		}
		/// <summary>
		/// Chooses the angle, range and target for one arc. When the angle bounds differ, the angle
		/// is random between them and clamped to 5..85. With a locked target, the range is the
		/// distance to its center plus a random offset within plus or minus mp_RangeOffsetTarget,
		/// at least 0.5; a larger angle returned by VectorX replaces the chosen one, capped at 85.
		/// Otherwise the range comes from mp_RangeDefault (random between x and y when they
		/// differ), at least 0.5, aimed straight ahead. The rate is speed over the arc length.
		/// </summary>
		public void mp_calPre(GameObject obj){
			mp_StartPos = obj.transform.position;
			if(mp_Angle.x != mp_Angle.y)mp_Angle.x = Mathf.Clamp(UnityEngine.Random.Range(mp_Angle.x,mp_Angle.y),5,85);
			if(moveToLockTarget && info.Target!=null){
				mp_Range = Vector3.Distance(obj.transform.position,info.getTargetCenter());
				if(mp_RangeOffsetTarget >0) mp_Range += UnityEngine.Random.Range(mp_RangeOffsetTarget,-mp_RangeOffsetTarget);
				mp_Range = Mathf.Max(0.5f,mp_Range);
				TargetPos = info.Target.position;
				mp_Velocity = VectorX.ProjectileInitialVelocity(mp_StartPos,TargetPos, mp_Range, mp_Angle.x, out mp_calAngle, gravityForce);					
				if(mp_calAngle > mp_Angle.x) {
					mp_Angle.x = mp_calAngle;
				
				}
				mp_Angle.x = Mathf.Min(mp_Angle.x,85f);
			}else{
				if(mp_RangeDefault.x != mp_RangeDefault.y)mp_Range = Mathf.Max(0.5f,UnityEngine.Random.Range(mp_RangeDefault.x,mp_RangeDefault.y));
				else mp_Range = Mathf.Max(0.5f,mp_RangeDefault.x);
				TargetPos = obj.transform.position + obj.transform.forward*mp_Range;
				mp_Velocity = VectorX.ProjectileInitialVelocity(mp_StartPos,TargetPos, mp_Range, mp_Angle.x, out mp_calAngle, gravityForce);	
			}
			mp_factorTime = speed/mp_calLength();			
		}		
		/// <summary>
		/// True while the seconds since StartTime lie in [SearchStart, SearchEnd], both ends
		/// included.
		/// </summary>
		public bool calSearchTime()
		{
			curTime = Time.time-StartTime;
			return curTime >= SearchStart && curTime <= SearchEnd;	
		}
		/// <summary>
		/// Lays out the node. Events stack every HighEvent units starting at 37.5, below a 25-unit
		/// header, and the height leaves room for one extra row. Three events with HighEvent 25 get
		/// offsets 37.5, 62.5 and 87.5 and a height of 125.
		/// </summary>
		public void calRec(){		
			rect.width = Width;
			rect.height = 25f;
			float OffsetHigh = rect.height+12.5f;
			Events.ForEach(e=>{
				e.EventOffset = new Vector2(Width,OffsetHigh);
				OffsetHigh +=HighEvent;	
			});
			rect.height+= (Events.Count+1)*HighEvent;
		}
		/// <summary>
		/// Builds one label per event from its id, name, type and action count.
		/// </summary>
		public void calEventList(){
			eventList = new string[Events.Count];
			for(int index =0; index < Events.Count ; index++){ 
				eventList[index] = Events[index].evtID+" "+Events[index].name+" ("+Events[index].EventType+") Action "+Events[index].Actions.Count;
			}			
		}
		/// <summary>
		/// Adds one trigger collider of the chosen type (none for cType.None). If the object has no
		/// Rigidbody, one is added with gravity off and all motion frozen, since Unity needs a
		/// Rigidbody on one side to raise trigger events. The object goes on the Damage layer. The
		/// capsule enum casts directly to Unity's axis index 0, 1 or 2.
		/// </summary>
		public void AddCollider(GameObject g){
			switch(ColliderType){
				case cType.Box:
					BoxCollider box =g.AddComponent<BoxCollider>();
					box.isTrigger = true;
					box.center = boxCenter;
					box.size = boxSize;
					break;
				case cType.Sphere:
					SphereCollider sphere = g.AddComponent<SphereCollider>();
					sphere.isTrigger = true;
					sphere.center = sphereCenter;
					sphere.radius = sphereRadius;			
					break;
				case cType.Capsule:
					CapsuleCollider capsule = g.AddComponent<CapsuleCollider>();					
					capsule.isTrigger = true;
					capsule.center = capsuleCenter;
					capsule.radius = capsuleRadius;
					capsule.height= capsuleHigh;
					capsule.direction = (int)capsuleDirection;
					break;
				case cType.Mesh:
					MeshCollider mesh = g.AddComponent<MeshCollider>();
					mesh.isTrigger = true;
					mesh.convex = meshCovex;
					mesh.sharedMesh = meshMesh;		
					break;
			}
			if(g.GetComponent<Rigidbody>()){}
			else {
				Rigidbody rig = g.AddComponent<Rigidbody>();
				rig.useGravity =false;
				rig.constraints = RigidbodyConstraints.FreezeAll;
			}
			g.layer = LayerMask.NameToLayer("Damage");
		}
		public void RemoveCollider(GameObject g){
			Destroy(g.GetComponent<Collider>());
		}
		public void EventCall(SkillRootObject skillRoot,SkillObject skillObj,skillEvent.eType EventType){
			Events.ForEach(e=>{
				if(e.EventType == EventType)e.StartEvent(skillRoot,skillObj);
			});
		}
		/// <summary>
		/// Like the overload above, except each event must also pass fx; recTriggerEnter uses this
		/// to fire only the OnHit events whose onHitCount matches the hit count.
		/// </summary>
		public void EventCall(SkillRootObject skillRoot,SkillObject skillObj,skillEvent.eType EventType,Func<skillEvent,bool> fx){
			for(int index = 0; index < Events.Count;index++){
				if(Events[index].EventType == EventType && fx(Events[index])){
					Events[index].StartEvent(skillRoot,skillObj);
				}
			}
		}
		public List<skillEvent> getEvent(skillEvent.eType E){
			List<skillEvent> res = new List<skillEvent>();
			Events.ForEach(e=>{
				if(e.EventType == E)res.Add(e);
			});
			return res;
		}
		/// <summary>
		/// Maps a simpleTag member to its bit: prop (3) becomes 1 &lt;&lt; 2 = 4.
		/// </summary>
		static simpleTag tagFlag(simpleTag tag){
			return (simpleTag)(1 << ((int)tag - 1));
		}
		/// <summary>
		/// Returns true at the first category in collisionTag that the collider matches. Self means
		/// the collider's transform is the owner's. Allies are Player or Character for a character
		/// owner and Monster or Creature for a monster owner. Enemies are Monster or Creature for a
		/// character, and only the main character's transform for a monster. Prop and Land match by
		/// tag. Allie and Enemy are compared with their raw values 1 and 2, which equal their
		/// tagFlag bits.
		/// </summary>
		public bool calTag(UnitDirector ownerDir,Collider hit){
			bool self = ownerDir.transform == hit.transform;

			if(self){
				if((collisionTag & tagFlag(simpleTag.self)) ==  tagFlag(simpleTag.self))
					return true;				
			}else{
				if((collisionTag & simpleTag.Allie) ==  simpleTag.Allie){
					if(ownerDir.unitType == UnitDirector.types.Character){
						if(hit.CompareTag("Player") || hit.CompareTag("Character"))
							return true;
					}else if(ownerDir.unitType == UnitDirector.types.Monster){
						if(hit.CompareTag("Monster")|| hit.CompareTag("Creature"))
							return true;
					}
				}
				if((collisionTag & simpleTag.Enemy) ==  simpleTag.Enemy){
					if(ownerDir.unitType == UnitDirector.types.Character){
						if(hit.CompareTag("Monster") || hit.CompareTag("Creature"))
							return true;
					}else if(ownerDir.unitType == UnitDirector.types.Monster){						
						if(ChaDirector.main != null && hit.transform == ChaDirector.main.transform)
							return true;
					}
				}
				
				if((collisionTag & tagFlag(simpleTag.prop)) ==  tagFlag(simpleTag.prop)){
					if(hit.CompareTag("Prop"))
							return true;
				}
				
				if((collisionTag & tagFlag(simpleTag.land)) ==  tagFlag(simpleTag.land)){
					if(hit.CompareTag("Land"))
							return true;
				}	
			}			
			return false;
		}
		/// <summary>
		/// Same team only when both directors exist and their team values are equal.
		/// </summary>
		public bool calSameTeam(UnitDirector ownerDir,UnitDirector targetDir){
			if(ownerDir!=null && targetDir != null && ownerDir.team == targetDir.team)
				return true;
				return false;
		}
		/// <summary>
		/// Rebuilds the id lookup and each event's action lookup; a repeated evtID makes
		/// Dictionary.Add throw.
		/// </summary>
		public void calEventDict(){
			EventDict = new Dictionary<int, SkillSystem.skillEvent>();
			Events.ForEach(e=>{
				EventDict.Add(e.evtID,e);
				e.calActionDict();
			});
		}
		/// <summary>
		/// Removes by list position, not by id, then refreshes the labels and resets the selection
		/// to 0.
		/// </summary>
		public void removeEvent(){						
			Events.RemoveAt(removeEventIndex);
			calEventList();
			selectEventIndex = 0;
		}
		/// <summary>
		/// The new event takes unq as its id and unq then grows, so ids stay unique within the
		/// process even after removals.
		/// </summary>
		public void addEvent(){	
			Debug.Log(newEventType+" "+prcID+" "+unq);
			Events.Add(new skillEvent(newEventType,prcID,unq));
			calEventList();
			unq++;
		}
		/// <summary>
		/// OnInterrupt events run their actions; the actions of every other event are told to
		/// interrupt, which stops or removes what they spawned.
		/// </summary>
		public void Interrupt(SkillRootObject skillRoot,SkillObject skillObj){
			Events.ForEach(ev=>{
				if(ev.EventType == skillEvent.eType.OnInterrupt)ev.StartEvent(skillRoot,skillObj);
				else ev.Actions.ForEach(act=>{act.Interrupt();});
			});
		}
		/// <summary>
		/// Tells each spawned object that carries skillOnEndAction to end its unit action.
		/// </summary>
		public void EndAction(){			
			Events.ForEach(ev=>{
				ev.Actions.ForEach(act=>{
					if(act.objInScn!=null && act.objInScn.GetComponent<skillOnEndAction>()){
						act.objInScn.GetComponent<skillOnEndAction>().EndUnitAction();
					}
				});
			});
		}
		/// <summary>
		/// Moves each charged value from its base toward its Max field by cr; Mathf.Lerp clamps cr
		/// to 0..1. With LifeTime 2, LifeTimeMax 6 and cr 0.5 the result is 4. Hit counts are
		/// rounded to whole numbers. The base value is overwritten, so a second run starts from the
		/// already charged value.
		/// </summary>
		public void AdjChargeRate(float cr){
			if(haveChargeRate){
				LifeTime = Mathf.Lerp(LifeTime,LifeTimeMax,cr);
				switch(ProcessType){
					case pType.Lunch:
						AnimationMoveSpeed = Mathf.Lerp(AnimationMoveSpeed,AnimationMoveSpeedMax,cr);
						break;
					case pType.Move:
						speed = Mathf.Lerp(speed,speedMax,cr);
						switch(MoveType){
							case mType.Straight:
								ms_Acceleration = Mathf.Lerp(ms_Acceleration,ms_AccelerationMax,cr);
								break;
						}
						break;
				}
				Events.ForEach(ev=>{
					switch(ev.EventType){
						case skillEvent.eType.OnHit:
							ev.onHitCount = Mathf.RoundToInt(Mathf.Lerp(ev.onHitCount,ev.onHitCountMax,cr));
							break;
						case skillEvent.eType.OnTime:
							ev.time = Mathf.Lerp(ev.time,ev.timeMax,cr);
							break;
						case skillEvent.eType.OnTimeInterval:
							ev.startTime = Mathf.Lerp(ev.startTime,ev.startTimeMax,cr);
							ev.endTime = Mathf.Lerp(ev.endTime,ev.endTimeMax,cr);
							ev.intervalTime = Mathf.Lerp(ev.intervalTime,ev.intervalTimeMax,cr);
							break;
					}
				});
			}
		}
		/// <summary>
		/// Lists the prefab of every callObj action and logs a warning for each action whose fade
		/// settings fail chkFadeError.
		/// </summary>
		public List<GameObject> FindAllObj(){
			List<GameObject> objList = new List<GameObject>();
			Events.ForEach(ev=>{ev.Actions.ForEach(act=>{
				if(act.ActionType == skillAction.aType.callObj){
					objList.Add(act.callObj);
					if(act.chkFadeError())Debug.LogWarning("Fade Eror @ prc "+this.prcID+", ev "+ev.evtID+", act "+act.actID);
				}
			});});
			return objList;
		}
		/// <summary>
		/// Destroys the scene object of every callObj action, removing its ObjectPoolSaveChild
		/// component first.
		/// </summary>
		public void DestroyAllObjInScn(){
			Events.ForEach(ev=>{ev.Actions.ForEach(act=>{
				if(act.ActionType == skillAction.aType.callObj){
					if(act.objInScn.GetComponent<ObjectPoolSaveChild>()){
						GameObject.Destroy(act.objInScn.GetComponent<ObjectPoolSaveChild>());
					}
					GameObject.Destroy(act.objInScn);
				}
			});});
		}
		/// <summary>
		/// Writes this process's id into every event and action, and each event's id into its
		/// actions. Run it after an id changes, because StartAction looks up events through these
		/// copies and fxCallProcess builds serials from them.
		/// </summary>
		public void ReFixPrcID(){
			Events.ForEach(ev=>{
				ev.prcID = prcID;
				ev.Actions.ForEach(act=>{
					act.prcID = prcID;
					act.evtID = ev.evtID;
				});
			});
		}
	}	
	//====================================
	//attribute
	//====================================
	[AttributeUsage(AttributeTargets.Field, Inherited=true, AllowMultiple=true)]
	public class ProcessFieldTypeAttribute:Attribute{
		/// <summary>
		/// Records which constructor built the attribute: 0 none, 1 process type, 2 collider type,
		/// 3 process type with a sub field, 4 move type (which also sets AtbType to Move).
		/// </summary>
		public int showType;
		public SkillSystem.skillProcess.pType AtbType;
		public SkillSystem.skillProcess.cType cType;
		public SkillSystem.skillProcess.mType mType;
		public string subDataName;
		public int subData=-10;
		public bool CurveEditor;
		/// <summary>
		/// Marks the Max fields that AdjChargeRate lerps toward.
		/// </summary>
		public bool isCharge;
		public string Header=string.Empty;
		public ProcessFieldTypeAttribute(){
			showType=0;
		}
		public ProcessFieldTypeAttribute(SkillSystem.skillProcess.pType pType){		
			AtbType = pType;
			showType=1;
		}
		public ProcessFieldTypeAttribute(SkillSystem.skillProcess.cType cType){		
			this.cType = cType;
			showType=2;
		}
		public ProcessFieldTypeAttribute(SkillSystem.skillProcess.pType pType,string fieldName,int subData){		
			AtbType = pType;
			showType=3;
			subDataName = fieldName;
			this.subData=subData;
		}
		public ProcessFieldTypeAttribute(SkillSystem.skillProcess.mType mType){		
			AtbType = SkillSystem.skillProcess.pType.Move;
			this.mType = mType;
			showType=4;
		}
	}
	/// <summary>
	/// A trigger inside a process. Its type decides when the skill object runs its actions: on
	/// enable or disable, at a time, at intervals, on hits, at animation marks or on interrupt. The
	/// fields tagged for that type hold its timing or hit count.
	/// </summary>
	[Serializable()]
	public class skillEvent{
		public int prcID;
		public int evtID;
		public string name;

		/// <summary>
		/// Kinds are numbered in groups of ten.
		/// </summary>
		public enum eType{OnEnable=10,OnDisable=11,OnTime=20,OnTimeInterval=21,OnHit=30,OnAnyHit=31,OnPreAnim=40,OnPosAnim=41,OnEndAnim=42,OnInterrupt=100}
		
		public eType EventType;

		/// <summary>
		/// The hit number that fires this OnHit event; 0 fires it when a timed search reports
		/// nothing.
		/// </summary>
		[EventFieldType(eType.OnHit)]public int onHitCount;
		[EventFieldType(eType.OnHit,isCharge=true)]public int onHitCountMax;
		[EventFieldType(eType.OnTime)]public float time;
		[EventFieldType(eType.OnTime,isCharge=true)]public float timeMax;
		/// <summary>
		/// Together with endTime and intervalTime this forms a range: recEnable schedules one run
		/// per step from startTime, with endTime excluded.
		/// </summary>
		[EventFieldType(eType.OnTimeInterval)]public float startTime;
		[EventFieldType(eType.OnTimeInterval,isCharge=true)]public float startTimeMax;
		[EventFieldType(eType.OnTimeInterval)]public float endTime;
		[EventFieldType(eType.OnTimeInterval,isCharge=true)]public float endTimeMax;
		[EventFieldType(eType.OnTimeInterval)]public float intervalTime;
		[EventFieldType(eType.OnTimeInterval,isCharge=true)]public float intervalTimeMax;
		public Vector2 EventOffset;
		public bool hide;
		/// <summary>
		/// Next action id handed out by addAction.
		/// </summary>
		public int unq;
		public skillAction.aType nActionType;
		public Dictionary<int,skillAction> ActionDict = new Dictionary<int, skillAction>();
		public List<skillAction> Actions = new List<skillAction>();	
		public int removeActionIndex;	
		/// <summary>
		/// When 0 or more, the next addAction writes it into the new action's callProcessID and
		/// resets it to -1.
		/// </summary>
		public int addProcessID = -1;
		public skillEvent(eType EventType, int prcID, int evtID){
			this.prcID = prcID;
			this.evtID = evtID;
			this.EventType = EventType;
		}
		public skillEvent(){}
		/// <summary>
		/// Runs every action in list order.
		/// </summary>
		public void StartEvent(SkillRootObject skillRoot,SkillObject skillObj){		
			for(int index = 0; index < Actions.Count; index++)Actions[index].StartAction(skillRoot,skillObj);
		}
		/// <summary>
		/// Copies the event with cloned actions but keeps the source's ActionDict, so lookups by
		/// action id return the source's actions.
		/// </summary>
		public skillEvent Clone(){
			skillEvent s = MemberwiseClone() as skillEvent;
			s.Actions = new List<skillAction>();
			s.ActionDict = ActionDict;
			Actions.ForEach(act=>s.Actions.Add(act.Clone()));
			
			return s;		
		}
		/// <summary>
		/// Rebuilds the action lookup; a repeated actID makes Dictionary.Add throw.
		/// </summary>
		public void calActionDict(){
			ActionDict = new Dictionary<int, skillAction>();
			Actions.ForEach(act=>{
				ActionDict.Add(act.actID,act);
			});
		}
		/// <summary>
		/// Removes by list position.
		/// </summary>
		public void removeAction(){						
			Actions.RemoveAt(removeActionIndex);
		}
		public void addAction(){	
			Actions.Add(new skillAction(prcID,evtID,unq,nActionType));
			if(addProcessID>-1){
				Actions[Actions.Count-1].callProcessID = addProcessID;
				addProcessID = -1;
			}
			unq++;
		}
		public void addAction(int callPrcID){					
			Actions.Add(new skillAction(prcID,evtID,unq,callPrcID));
			unq++;
		}
	}
	/// <summary>
	/// Ties an event field to the event type it belongs to; isCharge marks the Max fields that
	/// AdjChargeRate lerps toward.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited=true, AllowMultiple=true)]
	public class EventFieldTypeAttribute:Attribute{
		public skillEvent.eType AtbType;
		public bool isCharge;
		public bool isMultiEnumVal;	
		public EventFieldTypeAttribute(skillEvent.eType nType){		
			AtbType = nType;	
		}	
	}
	//====================================
	//action
	//==================================== 
	[Serializable()]
	public class skillAction{	
		/// <summary>
		/// Owning process and event ids. StartAction looks up the triggering event through them,
		/// and fxCallProcess builds spawned serials from them together with actID.
		/// </summary>
		public int prcID;
		public int evtID;
		public int actID;
		/// <summary>
		/// The per-action spawn count used in the last spawned serial, read from
		/// skillRoot.skillUnqAction.
		/// </summary>
		public int callUnq;

		public enum aType{callObj,callSfx,callProcess,destroySelf,castDamage,StopCall,SendMsgPosAct,SendMsgEndAct,ChangeOwnerTint,stopMove}
		public aType ActionType;
		
		[ActionFieldType(aType.callObj)]public GameObject callObj;
		[ActionFieldType(aType.callObj)]public float ObjLifeTime=10f;
		/// <summary>
		/// Fade settings passed to SkillObjFade.StartFade and compared by chkFadeError.
		/// </summary>
		[ActionFieldType(aType.callObj)]public Vector2 ObjFadeIn = new Vector2(-1,-1);
		[ActionFieldType(aType.callObj)]public Vector2 ObjFadeOut = new Vector2(-1,-1);	
		[ActionFieldType(aType.callProcess)]public int callProcessID = -1;
		
		[ActionFieldType(aType.callSfx)]public AudioClip callSfx;
		[ActionFieldType(aType.callSfx)]public float minDistance = 3;
		[ActionFieldType(aType.callSfx)]public float maxDistance = 7;
		[ActionFieldType(aType.callSfx)]public Vector2 sfxFadeIn = new Vector2(0,-1);
		[ActionFieldType(aType.callSfx)]public Vector2 sfxFadeOut = new Vector2(0,-1);
		
		[ActionFieldType(aType.ChangeOwnerTint)]public Color tintColor = Color.white;
		[ActionFieldType(aType.ChangeOwnerTint)]public float tintSpeed = 2.6f;
		[ActionFieldType(aType.ChangeOwnerTint)]public float tintDelay;
		

		/// <summary>
		/// Reference transforms resolved by getRefObj: ParentNode picks the final parent, and
		/// Relative picks the space in which offsets are applied.
		/// </summary>
		public enum parent {world=-1,ProcessRoot,thisProcess,owner,ownerBone,hitObj,hitObjBone}
		public enum offsetType{world=-1,ProcessRoot,thisProcess,owner,ownerBone,hitObj,hitObjBone}


		public bool hide;
		public parent ParentNode=parent.thisProcess;
		public offsetType Relative=offsetType.thisProcess;
		
		public Transform refObjPra;
		public Transform refObjRel;	
		
		[ActionFieldType(aType.castDamage)]public bool calDirFromOwner;
		[ActionFieldType(aType.castDamage)]public int overideActID;
		
		/// <summary>
		/// Set by Interrupt; together with Interrupt_Stop it blocks further StartAction runs.
		/// </summary>
		public bool interrupt_Current;	
		public bool Interrupt_Stop = true;
		public bool Interrupt_Destroy = true;
		public string boneSnapOwner = string.Empty;
		public string boneSnapTarget = string.Empty;
		public Vector3 offSetPosition;
		public Vector3 offSetRotation;
		public enum offsetRotationTypes{RelativeRotation,RootRotation}
		public offsetRotationTypes RotationRelative;	
		public bool snapGround;
		public Vector2 snapData = new Vector2(0.01f,5f);
		public Vector3 offSetScale = Vector3.one;
		/// <summary>
		/// The object or sound this action last spawned; Interrupt and EndAction act on it.
		/// </summary>
		public GameObject objInScn;
		/// <summary>
		/// Launch point for sounds before StartAction moves them to their reference transform.
		/// </summary>
		private readonly Vector3 tempCallPos = new Vector3(0f,-1000f,0f);
		
		public skillAction(int prcID,int evtID,int actID,aType Type){
			this.actID = actID;
			this.evtID = evtID;
			this.prcID = prcID;		
			ActionType = Type;
		}
		public skillAction(int prcID,int evtID,int actID,int callPrcID){
			this.actID = actID;
			this.evtID = evtID;
			this.prcID = prcID;		
			ActionType = aType.callProcess;
			callProcessID =callPrcID;
		}
		public skillAction(int prcID,int evtID,int actID,GameObject obj){
			this.actID = actID;
			this.evtID = evtID;
			this.prcID = prcID;		
			ActionType = aType.callObj;
			callObj = obj;		
		}
		public skillAction(){}
		/// <summary>
		/// Runs one action unless it was interrupted while Interrupt_Stop is set. The spawning
		/// types (callProcess, callObj, callSfx) produce an object, which the shared block below
		/// places. Offsets apply in the Relative transform's space, and the object is then
		/// reparented under ParentNode's transform while keeping its world pose.
		/// </summary>
		public void StartAction(SkillRootObject SkillRoot,SkillObject skillObj){		
			if(interrupt_Current!=true  || Interrupt_Stop!=true){
				GameObject actObj  = null;
				switch(ActionType){
					case aType.callProcess:	
						
						// Hit-triggered events and other events spawn the process the same way;
						// the lookup only reads the triggering event's type.
						switch(SkillRoot.skillData.AllProcessDict[prcID].EventDict[evtID].EventType){						
							case skillEvent.eType.OnHit:
							case skillEvent.eType.OnAnyHit:
								actObj = fxCallProcess(callProcessID,skillObj.ProcessData.info,SkillRoot.skillData,SkillRoot,getRefObj((int)ParentNode,SkillRoot,skillObj));
								break;	
							default:			
								actObj = fxCallProcess(callProcessID,skillObj.ProcessData.info,SkillRoot.skillData,SkillRoot,getRefObj((int)ParentNode,SkillRoot,skillObj));
								break;		
						}
						break;
					case aType.callObj:
						// A temporary empty object is placed with the action's offsets so the
						// pooled object can be taken out at that pose; the temporary object is
						// destroyed once used.
						GameObject nActObj = new GameObject();					
						calCallObj(SkillRoot, skillObj,ref nActObj);
						actObj = fxCallObject(skillObj,nActObj);
						SkillObjFade objFade = actObj.GetComponent<SkillObjFade>();
						if (objFade == null) objFade = actObj.AddComponent<SkillObjFade>();
						objFade.GetRenderer();
						if (debugSkillSystem)
						{
							objFade.debugObj();
						}
						objFade.StartFade(ObjFadeIn, ObjFadeOut);
						SkillObjTrig trig = actObj.GetComponent<SkillObjTrig>();
						// Lets the effect's trigger helper report back to this skill object.
						if (trig != null) { trig.skillObj = skillObj; }
						GameObject.Destroy(nActObj);
						break;	
					case aType.callSfx:
						actObj = fxCallSfx();
						SkillObjFade objFadeSfx = actObj.GetComponent<SkillObjFade>();
						if (objFadeSfx == null) objFadeSfx = actObj.AddComponent<SkillObjFade>();
						objFadeSfx.GetAudio(actObj.GetComponent<AudioSource>());
						objFadeSfx.StartFade(sfxFadeIn, sfxFadeOut);					
						break;
					case aType.destroySelf:
						// Extensions hear onDestroy before deactivation stops the object; Destroy
						// then runs after 10 seconds.
						sendExtObjMsg(SkillObjExtFx.Ev.onDestroy,skillObj);
						skillObj.gameObject.SetActive(false);
						GameObject.Destroy(skillObj.gameObject,10);
						break;
					case aType.castDamage:
						// For a timer search, damage lands only while the current hit collider is
						// still in hitUnit.
						if(skillObj.ProcessData.ProcessType == skillProcess.pType.Search && skillObj.ProcessData.SearchType == skillProcess.sType.Timmer ){
							if(skillObj.ProcessData.info.hitUnit.Contains(skillObj.ProcessData.currentHitCollider))
								castDamage(skillObj);
						}else{					
							castDamage(skillObj);
						}
						sendExtObjMsg(SkillObjExtFx.Ev.onCastDamage,skillObj);
						break;		
					case aType.SendMsgPosAct:			
						// The owner receives "ActSerieal#Serial".
						SkillRoot.skillData.info.OwnerNode.SendMessage("recSkillSysAtkPos",skillObj.ProcessData.info.ActSerieal+"#"+skillObj.ProcessData.Serial);
						break;	
					case aType.SendMsgEndAct:			
						SkillRoot.skillData.info.OwnerNode.SendMessage("recSkillSysAtkEnd",skillObj.ProcessData.info.ActSerieal+"#"+skillObj.ProcessData.Serial);
						break;	
					case aType.ChangeOwnerTint:
						if(SkillRoot.skillData.info.OwnerDirector.extendCha!=null)SkillRoot.skillData.info.OwnerDirector.extendCha.chaEffect.efxAuraTint(new EffectAuraTint.Data(tintColor,tintSpeed,tintDelay));
						if(SkillRoot.skillData.info.OwnerDirector.extendMon!=null)SkillRoot.skillData.info.OwnerDirector.extendMon.monEffect.efxAuraTint(new EffectAuraTint.Data(tintColor,tintSpeed,tintDelay));
						break;
					case aType.stopMove:
						// Clears every fixed-step callback, including position recording and any
						// search interval hook, not only the move.
						skillObj.ProcessData.FixedUpdateFx=null;
						
						sendExtObjMsg(SkillObjExtFx.Ev.onStopMove,skillObj);
						break;
				}
				if(actObj != null){						
					refObjPra = getRefObj((int)ParentNode,SkillRoot,skillObj);
					refObjRel = getRefObj((int)Relative,SkillRoot,skillObj);
					// Parenting under the Relative transform first makes the zeroed local position
					// and the offsets relative to it; snapGround applies Yto0 to the world
					// position before the offset is added.
					actObj.transform.parent = refObjRel;
					actObj.transform.localPosition = Vector3.zero;
					if(snapGround)actObj.transform.position = actObj.transform.position.Yto0();
					actObj.transform.localPosition += offSetPosition;
					actObj.transform.localScale = offSetScale;
					// RootRotation briefly parents the object under the skill root so the Euler
					// offset is relative to the root, then returns it to the Relative parent.
					if((int)RotationRelative == (int)offsetRotationTypes.RootRotation){
						actObj.transform.parent = getRefObj((int)parent.ProcessRoot,SkillRoot,skillObj);
						actObj.transform.localEulerAngles = offSetRotation;
						actObj.transform.parent = refObjRel;
					}else{
						actObj.transform.localEulerAngles = offSetRotation;									
					}				
					// Assigning a parent keeps the world pose, so the object stays where it was
					// placed but now follows ParentNode's transform.
					actObj.transform.parent = refObjPra;
					if(ActionType == aType.callObj){
						// For any parent other than the effect root, an ObjectPoolSaveChild on the
						// parent records pooled children and the enabled state of each Behaviour
						// on the spawned object. Entries that are gone or no longer children are
						// dropped.
						if(refObjPra != ClientManager.EffectRoot){
							ObjectPoolSaveChild refPo = refObjPra.gameObject.GetComponent<ObjectPoolSaveChild>();
							if(refPo == null){
								refPo = refObjPra.gameObject.AddComponent<ObjectPoolSaveChild>();
							}
							if(actObj.GetComponent<ObjectPoolMember>() != null && !refPo.Child.Contains(actObj.GetComponent<ObjectPoolMember>())){
								refPo.Child.Add(actObj.GetComponent<ObjectPoolMember>());	
								refPo.Child.RemoveAll(c=>c == null);
							}
							actObj.GetComponents<Behaviour>().ForEach_(behave=>{
								if(behave.GetType() != typeof(Transform) && !refPo.ChildBehavEnabled.ContainsKey(behave)){
									refPo.ChildBehavEnabled.Add(behave,behave.enabled);
								}							
							});
							refPo.ChildBehavEnabled.RemoveAll((k,v)=>k == null || k.transform.parent != refPo.transform);
						}
						objInScn = actObj;
					}else if(ActionType == aType.callSfx){					
						objInScn = actObj;					
					}	
					// Extension components on spawned objects join the skill object's list so that
					// sendExtObjMsg reaches them.
					if(actObj.GetComponent<SkillObjExtFx>())skillObj.objExt.Add(actObj.GetComponent<SkillObjExtFx>());
				}
			}
		}
		/// <summary>
		/// Places a helper object with the same steps StartAction uses for spawned objects, so the
		/// pooled object can be taken at that pose.
		/// </summary>
		public void calCallObj(SkillRootObject SkillRoot,SkillObject skillObj,ref GameObject actObj) {
			refObjPra = getRefObj((int)ParentNode, SkillRoot, skillObj);
			refObjRel = getRefObj((int)Relative, SkillRoot, skillObj);
			actObj.transform.parent = refObjRel;
			actObj.transform.localPosition = Vector3.zero;
			if (snapGround)actObj.transform.position = actObj.transform.position.Yto0();
			actObj.transform.localPosition += offSetPosition;
			actObj.transform.localScale = offSetScale;
			if ((int)RotationRelative == (int)offsetRotationTypes.RootRotation) {
				actObj.transform.parent = getRefObj((int)parent.ProcessRoot, SkillRoot, skillObj);
				actObj.transform.localEulerAngles = offSetRotation;
				actObj.transform.parent = refObjRel;
			} else {
				actObj.transform.localEulerAngles = offSetRotation;
			}
			actObj.transform.parent = refObjPra;
		}
		/// <summary>
		/// Copies world position, rotation and parent from tempObj.
		/// </summary>
		public void setObjTr(ref GameObject actObj,GameObject tempObj) {
			actObj.transform.position = tempObj.transform.position;
			actObj.transform.rotation = tempObj.transform.rotation;
			actObj.transform.parent = tempObj.transform.parent;
		}
		/// <summary>
		/// Sends the reaction to the current hit collider: Prop and Land colliders get
		/// recReaction_Prop, all others recReaction_Unit. DontRequireReceiver means a collider
		/// without a handler is skipped without an error.
		/// </summary>
		public void castDamage(SkillObject skillObj){		
			if(skillObj.ProcessData.currentHitCollider.CompareTag("Prop") || skillObj.ProcessData.currentHitCollider.CompareTag("Land"))
				skillObj.ProcessData.currentHitCollider.SendMessage("recReaction_Prop",new Action.ReactionInfo(skillObj.ProcessData.info.ActSerieal,skillObj.ProcessData.info.OwnerNode,skillObj.transform,skillObj.ProcessData.currentHitCollider.transform,true,calDirFromOwner,overideActID),SendMessageOptions.DontRequireReceiver);
			else
				skillObj.ProcessData.currentHitCollider.SendMessage("recReaction_Unit",new Action.ReactionInfo(skillObj.ProcessData.info.ActSerieal,skillObj.ProcessData.info.OwnerNode,skillObj.transform,skillObj.ProcessData.currentHitCollider.transform,true,calDirFromOwner,overideActID),SendMessageOptions.DontRequireReceiver);
		}
		/// <summary>
		/// Spawns a process as a new object under ParentNode, holding a clone of the target
		/// process. Its serial is "prcID_evtID_actID_n_ID", where n counts this action's spawns on
		/// the root. The second call of process 5 by action 3 of event 1 in process 0 gives
		/// "0_1_3_1_5". The clone gets its own SkillInfo copy stamped with the current time and
		/// starts running when the object's Start runs.
		/// </summary>
		public GameObject fxCallProcess(int ID,SkillInfo info,SkillSystem SkillSystem,SkillRootObject SkillRoot,Transform ParentNode){			
			GameObject nprc = new GameObject("Process"+ID);		
			nprc.transform.parent = ParentNode;
			SkillObject nSkillObj = nprc.AddComponent<SkillObject>();
			nSkillObj.skillRoot = SkillRoot;
			nSkillObj.ProcessData = SkillSystem.AllProcessDict[ID].Clone();
			string nserial = prcID+"_"+evtID+"_"+actID;
			if(!SkillRoot.skillUnqAction.ContainsKey(nserial)) SkillRoot.skillUnqAction.Add(nserial,0);	
			callUnq = SkillRoot.skillUnqAction[nserial];
			nSkillObj.ProcessData.Serial = nserial+"_"+callUnq+"_"+ID;
			SkillRoot.skillUnqAction[nserial]++;
			SkillInfo nInfo = info.Clone();
			nInfo.timestamp = Time.time;
			nSkillObj.ProcessData.info = nInfo;
			return nprc;
		}
		public void fxCallProcessSync(SkillInfo info,int ID,Vector3 pos,Vector3 rot,string srcSerial) {
			string nserial = prcID+"_"+evtID+"_"+actID+"_"+callUnq+"_"+ID;		
			string targetsrl = string.Empty;
			UnitDirector unit=null;
			if(info.Target!=null)unit = info.Target.GetComponent<UnitDirector>();
			if(unit!=null){
				if(unit.extendMon)targetsrl = "M"+unit.uniqueId;
				else if(unit.extendCha)targetsrl = "P"+unit.uniqueId;
			}	
		}	
		/// <summary>
		/// Spawns the process as fxCallProcess does, then sets the given world pose and assigns the
		/// parent again, which keeps that pose.
		/// </summary>
		public GameObject fxCallProcessSync(int ID,SkillInfo info,SkillSystem SkillSystem,SkillRootObject SkillRoot,SkillObject SkillObj,Vector3 pos,Vector3 rot) {
			GameObject res = fxCallProcess(ID, info, SkillSystem, SkillRoot, getRefObj((int)ParentNode,SkillRoot,SkillObj));
			res.transform.position = pos;
			res.transform.rotation = Quaternion.Euler(rot);
			res.transform.parent = getRefObj((int)ParentNode,SkillRoot,SkillObj);
			return res;
		}
		/// <summary>
		/// Launches the clip at tempCallPos under the sound group; StartAction then moves it to its
		/// place.
		/// </summary>
		public GameObject fxCallSfx(){
			return AudioSFXLaunch.launchSFX(tempCallPos,Level.parentGroup_Sfx,callSfx,1f,true,minDistance,maxDistance);	
		}
		/// <summary>
		/// Resolves the surface variant for the owner's surface when callObj has a loader, creates
		/// a pool for it if missing, and takes an object at refObj's pose for ObjLifeTime seconds.
		/// An exception from an existing pool is logged, and a placeholder named errorCallObj is
		/// returned instead.
		/// </summary>
		public GameObject fxCallObject(SkillObject sklObj,GameObject refObj){	
			GameObject callRtAll = callObj;
			if(SkillSystem.chkSurfaceLoader(callRtAll))callRtAll = SkillSystem.getSurfaceLoader(callRtAll,sklObj.ProcessData.info.OwnerDirector.surface);

			if(debugSkillSystem){
				if(!SkillSystem.ObjPool.ContainsKey(callRtAll))SkillSystem.ObjPool.Add(callRtAll,new ObjectPool(callRtAll,10,true,true,false,ClientManager.EffectRoot));
				SkillSystem.ObjPool[callRtAll].ClearPool();
			}

			if(SkillSystem.ObjPool.ContainsKey(callRtAll)==false){SkillSystem.ObjPool.Add(callRtAll,new ObjectPool(callRtAll,10,true,true,false,ClientManager.EffectRoot));
				return SkillSystem.ObjPool[callRtAll].UseObj(refObj.transform.position, refObj.transform.rotation,ObjLifeTime);
			}
			try{
				return SkillSystem.ObjPool[callRtAll].UseObj(refObj.transform.position, refObj.transform.rotation,ObjLifeTime);
			}catch(Exception ex){
				Debug.LogError(callRtAll.name+" "+ refObj.transform.position);
				Debug.LogException(ex);
				return new GameObject("errorCallObj");
			}
		}
		/// <summary>
		/// Resolves a parent choice to a transform. Bone choices look up the named bone in the
		/// unit's bone table and fall back to the unit itself when the name is empty or not found.
		/// hitObj choices use info.Target, which may be null. Values outside the enum return null.
		/// </summary>
		public Transform getRefObj(int Case,SkillRootObject SkillRoot,SkillObject SkillObj){
			switch((parent)Case){
				case parent.world:
					return ClientManager.EffectRoot; 
				case parent.ProcessRoot:
					return SkillRoot.transform;
				case parent.thisProcess:
					return SkillObj.transform;
				case parent.owner:
					return SkillRoot.skillData.info.OwnerNode;
				case parent.ownerBone:				
					if(boneSnapOwner == string.Empty){					 
						return SkillRoot.skillData.info.OwnerNode;
					}
					if(SkillRoot.skillData.info.OwnerDirector.unitBonesHash.ContainsKey(boneSnapOwner)){
						return SkillRoot.skillData.info.OwnerDirector.unitBones[SkillRoot.skillData.info.OwnerDirector.unitBonesHash[boneSnapOwner]];
					}
					DebugX.Log("no Owner bone :"+boneSnapOwner+" \n Snap Owner");
					return SkillRoot.skillData.info.OwnerNode;  
				case parent.hitObj:
					return SkillObj.ProcessData.info.Target;
				case parent.hitObjBone:
					if(boneSnapTarget == string.Empty){
						return SkillObj.ProcessData.info.Target;
					}
					
					UnitDirector unitDirsnap = SkillObj.ProcessData.info.Target.GetComponent<UnitDirector>();
					if(unitDirsnap != null){
						if(unitDirsnap.unitBonesHash.ContainsKey(boneSnapTarget)){
							return unitDirsnap.unitBones[unitDirsnap.unitBonesHash[boneSnapTarget]];
						}
						DebugX.Log("no Target bone :"+boneSnapTarget+" \nSnap Target");
						return SkillObj.ProcessData.info.Target;
					}
					DebugX.Log("target no UnitDirector \nSnapTarget");
					return SkillObj.ProcessData.info.Target;
			} return null;
		}
		/// <summary>
		/// Blocks further runs. The spawned object is removed only when both Interrupt_Destroy and
		/// Interrupt_Stop are set: pooled members are set inactive and other objects are destroyed.
		/// </summary>
		public void Interrupt(){	
			interrupt_Current = true;
			if(Interrupt_Destroy)if(Interrupt_Stop)if(objInScn != null){
				if(objInScn.GetComponent<ObjectPoolMember>()){	
					objInScn.GetComponent<ObjectPoolMember>().setInactive();
				}else{
					GameObject.Destroy(objInScn);
				}						
			}						
		}
		/// <summary>
		/// Shallow copy, so references such as objInScn and the prefab are shared.
		/// </summary>
		public skillAction Clone(){
			skillAction s = MemberwiseClone() as skillAction;
			return s;
		}	
		public bool chkFadeError(){
			if(this.ActionType == aType.callObj)return chkFadeError(ObjFadeIn,ObjFadeOut);	
			if(this.ActionType == aType.callSfx)return chkFadeError(sfxFadeIn,sfxFadeOut);
			return false;
		}
		/// <summary>
		/// True when both fade y values are positive and FadeIn.x + FadeIn.y exceeds FadeOut.x;
		/// (0.5, 1) against (1.2, 0.5) gives 1.5 &gt; 1.2, so true.
		/// </summary>
		bool chkFadeError(Vector2 FadeIn,Vector2 FadeOut){
			if(FadeOut.y>0f){
			if(FadeIn.y>0f){
			if(FadeIn.x+FadeIn.y > FadeOut.x){
			return true;
			}}}
			return false;
		}
		/// <summary>
		/// Forwards the event to every extension registered on the skill object.
		/// </summary>
		public void sendExtObjMsg(SkillObjExtFx.Ev ev,sObject sObj){		
			sObj.objExt.ForEach(ext=>ext.recEvent(ev));
		}
	}
	/// <summary>
	/// Ties an action field to its action type, to being always shown, or to a parent choice
	/// through ParentShow.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited=true, AllowMultiple=true)]
	public class ActionFieldTypeAttribute:Attribute{
		public skillAction.aType AtbType;
		public bool normalShow;
		public bool ParentExt;
		public int ParentShow=-10;
		public ActionFieldTypeAttribute(skillAction.aType nType){	
			AtbType = nType;	
			normalShow = false;
			ParentExt = false;
		}
		public ActionFieldTypeAttribute(){		
			normalShow = true;
			ParentExt = false;
		}
		public ActionFieldTypeAttribute(skillAction.parent Parent){		
			ParentExt = true;
			ParentShow = (int)Parent;
		}
	}
	/// <summary>
	/// Root behaviour of one cast. It copies the template, spawns the start process, hands out
	/// spawn counters and tracks every live skill object. It also forwards interrupts, end actions
	/// and synced spawns to those objects.
	/// </summary>
	public class srObject : MonoBehaviour{
		public SkillSystem templateData;
		public SkillSystem skillData;
		/// <summary>
		/// Spawn counters per "prcID_evtID_actID" key, read and incremented by fxCallProcess.
		/// </summary>
		public Dictionary<string,int> skillUnqAction = new Dictionary<string, int>();
		public List<SkillObject> AllSkillObject = new List<SkillObject>();
		/// <summary>
		/// Instantiate copies the template, so setup and runtime sums land on the copy. The start
		/// object is a child placed at the root's pose, with serial "-3_0_0_0_-2", the caller's
		/// info and a Rigidbody without gravity. For TimeOut skills the end message is scheduled,
		/// and a monster owner's skill serial is set to the start serial. The cast's effect is
		/// registered under ActSerieal unless that is -1 or already registered.
		/// </summary>
		public void StartSkill(SkillInfo info){
			skillData = Instantiate(templateData);	
			skillData.setupSkillSystem(info);
			GameObject nSkillObj = new GameObject("ProcessStart");
			nSkillObj.transform.position = transform.position;
			nSkillObj.transform.rotation = transform.rotation;
			nSkillObj.transform.parent = gameObject.transform;	
			SkillObject sObject = nSkillObj.AddComponent<SkillObject>();
			sObject.ProcessData = skillData.StartProcess.Clone();
			sObject.ProcessData.Serial = "-3_0_0_0_-2";
			sObject.ProcessData.info = info;
			sObject.skillRoot = (SkillRootObject)this;
			nSkillObj.AddComponent<Rigidbody>().useGravity=false;
			if(skillData.ActEndType == SkillSystem.actEndType.TimeOut){
				if(info.OwnerType == UnitDirector.types.Monster){
					info.OwnerDirector.extendMon.monAnimation.skillSystemSrl  = "-3_0_0_0_-2";
				}
				StartCoroutine(waitCallAnimEnd(skillData.SkillTimeOut,info.ActSerieal));
			}
			if(info.ActSerieal!=-1){
				if(ClientManager.skillEffects.ContainsKey(info.ActSerieal)){
					DebugX.LogWarning("Unit.skillEffects containt "+info.ActSerieal);
				}else{
					Unit.addSkillEffect(info.ActSerieal,transform);
				}
			}
		}
		public void AddSkillObject(SkillObject sObj){
			AllSkillObject.Add(sObj);
		}
		/// <summary>
		/// Moves pooled members under the effect root, when one exists, out of this object's
		/// hierarchy.
		/// </summary>
		public void RemoveSkillObject(SkillObject sObj){		
			AllSkillObject.Remove(sObj);
			sObj.GetComponentsInChildren<ObjectPoolMember>().ForEach_(o=>{					
						if(ClientManager.EffectRoot!=null)o.transform.SetParent(ClientManager.EffectRoot);
					});
		}
		public void ClearImmediately(int timeStamp){
			clearRoot(-1f);
		}


		/// <summary>
		/// Parses a '#'-separated sync message into a process number, '_'-separated numbers,
		/// comma-separated position and rotation, and two strings, then hands them to the overload.
		/// Any parse or index failure is logged as a warning together with the exception.
		/// </summary>
		public void CreateSkillProcess(string data){
			string[] eqSep = data.Split('#');		
			try{
				int fProcess = eqSep[0].ToInt32_();
				int[] ActSerieals = eqSep[1].Split('_').ToInt32_();
				float[] pos = eqSep[2].Split(',').ToFloat_();
				float[] rot = eqSep[3].Split(',').ToFloat_();
				
				Vector3 Pos = new Vector3(pos[0],pos[1],pos[2]);
				Vector3 Rot = new Vector3(rot[0],rot[1],rot[2]);
				CreateSkillProcess(fProcess,ActSerieals[0],ActSerieals[1],ActSerieals[2],Pos,Rot,eqSep[4],eqSep[5]);
			}catch(Exception ex){
				Debug.LogWarning("skill process sync CreateProcess fail ");
				Debug.LogException(ex);
			}
		}
		/// <summary>
		/// Finds a live instance of process fProcess, preferring the one whose Serial equals
		/// srcSerial and otherwise taking the first; with none it warns and returns. It then spawns
		/// the process that the referenced action calls, at the given pose, with a cloned info
		/// stamped with timeStamp. newInfo "M12" targets Unit.monsters[12] and "P3" targets
		/// Unit.characters[3]; any other string keeps the cloned target.
		/// </summary>
		public void CreateSkillProcess(int timeStamp, int fProcess, int fEvent,int fAction,Vector3 pos,Vector3 rot,string newInfo,string srcSerial){
			List<SkillObject> RefInstance = AllSkillObject.FindAll(sObj=>sObj.ProcessData.prcID == fProcess);
			SkillObject RawReference = RefInstance.Find(sObj=>sObj.ProcessData.Serial == srcSerial);		
			if(RawReference == null){
				if(RefInstance.Count<=0){
					DebugX.LogWarning("not found prc  from process "+fProcess+" src "+srcSerial);return;
				}else RawReference = RefInstance[0];
			}
			int callProcess = RawReference.ProcessData.EventDict[fEvent].ActionDict[fAction].callProcessID;
			SkillInfo newSkillInfo = RawReference.ProcessData.info.Clone();
			newSkillInfo.timestamp = timeStamp;
			if(newInfo.StartsWith("M"))newSkillInfo.Target = Unit.monsters[newInfo.Remove(0,1).ToInt32_()].transform;
			else if(newInfo.StartsWith("P"))newSkillInfo.Target = Unit.characters[newInfo.Remove(0,1).ToInt32_()].transform;
			RawReference.ProcessData.EventDict[fEvent].ActionDict[fAction].fxCallProcessSync(callProcess,newSkillInfo,skillData,(SkillRootObject)this,RawReference,pos,rot);
		}
		public void clearRoot(float time){
		}

		/// <summary>
		/// Removes the cast's registered effect unless ActSerieal is -1.
		/// </summary>
		public void OnDestroy(){
			if(skillData!=null && skillData.info!=null && skillData.info.ActSerieal!= -1){
				Unit.removeSkillEffect(skillData.info.ActSerieal);
			}
		}
		public void Interrupt(){
			AllSkillObject.ForEach(obj=>{obj.Interrupt();});
		}
		public void EndAction(){
			AllSkillObject.ForEach(prc=>{prc.ProcessData.EndAction();});
		}
		/// <summary>
		/// After time seconds, tells the owner that the start process ended, as
		/// "Serieal#-3_0_0_0_-2"; a negative time sends nothing.
		/// </summary>
		public IEnumerator waitCallAnimEnd(float time,int Serieal){		
			if(time>=0){
				yield return new WaitForSeconds(time);
				skillData.info.OwnerNode.SendMessage("recSkillSysAtkEnd",Serieal+"#"+"-3_0_0_0_-2");		
			}
		}
	}
	/// <summary>
	/// Runs one process copy on its GameObject. It drives the copy's callbacks from Unity's update
	/// loops, routes trigger contacts into hit events, schedules timed events and applies damage
	/// reactions.
	/// </summary>
	public class sObject : MonoBehaviour{
		
		//====================================
		//data
		//====================================
		public SkillRootObject skillRoot;
		/// <summary>
		/// Must be set, together with skillRoot, before Start runs, because Start calls recEnable
		/// on it.
		/// </summary>
		public skillProcess ProcessData;

		public List<SkillObjExtFx> objExt = new List<SkillObjExtFx>();
		public void Awake(){
		}

		#region attachment
		/// <summary>
		/// The process is set up before the object registers with the root and starts its
		/// after-physics loop and delayed search hook.
		/// </summary>
		public void Start () {	
			recEnable();
			skillRoot.AddSkillObject((SkillObject)this);
			StartCoroutine(LateFixed());
			StartCoroutine(initStartSearch());
		}
		public void Update () {
			if(ProcessData.UpdateFx!=null)ProcessData.UpdateFx(gameObject);
		}
		public void FixedUpdate () {
			if(ProcessData.FixedUpdateFx!=null)ProcessData.FixedUpdateFx(gameObject);
		}
		public void LateUpdate () {
			if(ProcessData.LateUpdateFx!=null)ProcessData.LateUpdateFx(gameObject);
		}
		/// <summary>
		/// Runs LateFixed after every physics step, after that step's trigger callbacks, for the
		/// object's lifetime.
		/// </summary>
		public IEnumerator LateFixed () {
			while(true){
				yield return new WaitForFixedUpdate();
				if(ProcessData.LateFixed!=null)ProcessData.LateFixed(gameObject);
			}
		}
		/// <summary>
		/// After SearchStart seconds, hooks LateTriggerEnter once to handle contacts that arrived
		/// before the window opened; removing it first prevents a double subscription.
		/// </summary>
		public IEnumerator initStartSearch(){
			if(ProcessData.SearchStart>0){
				yield return new WaitForSeconds(ProcessData.SearchStart);
				ProcessData.LateFixed -= LateTriggerEnter;
				ProcessData.LateFixed += LateTriggerEnter;
			}
		}
		
		/// <summary>
		/// Search processes collect passing contacts in hitUnit and handle them after the physics
		/// step, so the sort sees every contact from that step; other processes report the hit
		/// right away.
		/// </summary>
		public void OnTriggerEnter(Collider HitCollider){
			if(ProcessData.ProcessType == skillProcess.pType.Search){						
				if(ProcessData.calTag(ProcessData.info.OwnerDirector,HitCollider)){
					if(!ProcessData.info.hitUnit.Contains(HitCollider)) ProcessData.info.hitUnit.Add(HitCollider);				
					ProcessData.LateFixed -= LateTriggerEnter;
					ProcessData.LateFixed += LateTriggerEnter;
				}
			}else{
				recTriggerEnter(HitCollider);
			}
		}
		public void OnTriggerExit(Collider HitCollider){ 
			recTriggerExit(HitCollider);
		}
		List<Collider> tempCollider;
		Vector3 RefPos;
		/// <summary>
		/// Works on a snapshot of hitUnit. It drops targets behind the owner when SearchFrontOnly
		/// is set and orders the rest; OrderByDescending followed by Reverse gives nearest first.
		/// It then reports each target not yet in SearchRecord while the search window is open, and
		/// finally unhooks itself.
		/// </summary>
		public void LateTriggerEnter(GameObject g){
			tempCollider = new List<Collider>(ProcessData.info.hitUnit);
			RefPos = (ProcessData.info.OwnerNode!=null) ? ProcessData.info.OwnerNode.position : g.transform.position ;
			if(ProcessData.SearchFrontOnly) 
				tempCollider.RemoveAll(c=>Vector3.Dot(ExMethode.Direction(RefPos,c.transform.position).normalized,ProcessData.info.OwnerNode.forward) < 0);
			switch(ProcessData.SearchOrder){			
				case skillProcess.sOrderType.near:		
					tempCollider = tempCollider.OrderByDescending(c=>ExMethode.DirectionWithVal(RefPos,c.transform.position).sqrMagnitude).Reverse().ToList();
					break;
				case skillProcess.sOrderType.far:
					tempCollider = tempCollider.OrderByDescending(c=>ExMethode.DirectionWithVal(RefPos,c.transform.position).sqrMagnitude).ToList();
					break;
				case skillProcess.sOrderType.random:
					tempCollider = tempCollider.OrderByDescending(c=>UnityEngine.Random.value).ToList();
					break;
			}
			tempCollider.ForEach(c=>{
				if(ProcessData.calSearchTime() && !ProcessData.SearchRecord.Contains(c)){
					recTriggerEnter(c);	
					ProcessData.SearchRecord.Add(c);					
				}			
			});		
			ProcessData.LateFixed -= LateTriggerEnter;
		}
		#endregion

		/// <summary>
		/// Labels left in CoroutineList belong to timed or delayed callbacks that had not finished;
		/// they are logged as warnings.
		/// </summary>
		public void OnDestroy(){
			recDisable();
			if(skillRoot!=null)
				skillRoot.RemoveSkillObject((SkillObject)this);
			if(CoroutineList.Count>0){
				CoroutineList.ForEach(crl=>{DebugX.LogWarning(crl);});		
			}
		}
		/// <summary>
		/// StartSkill attaches the callbacks and StartFx runs them once. Non-search processes get a
		/// window that is always open. Timer searches get an interval hook, plus a check one
		/// physics step later that fires zero-hit OnHit events when nothing was found. Times are
		/// shifted by the start delay: with timestamp 10.0 and now 10.3, a 1.0 s OnTime event waits
		/// 0.7 s and LifeTime loses 0.3.
		/// </summary>
		public void recEnable(){					
			ProcessData.StartSkill(skillRoot.skillData,ProcessData);
			if(ProcessData.StartFx!=null)ProcessData.StartFx(gameObject);
			
			//search init
			if(ProcessData.ProcessType != skillProcess.pType.Search){
				
				ProcessData.SearchStart = 0;
				ProcessData.SearchEnd = Mathf.Infinity;
			}
			if(ProcessData.ProcessType == skillProcess.pType.Search)if(ProcessData.SearchType == skillProcess.sType.Timmer){
				ProcessData.FixedUpdateFx += SearchIntervalFx;
				ProcessData.SearchIntervalX = new IntervalX(ProcessData.SearchInterval);
				ProcessData.SearchIntervalX.lastTime = Time.time  + ProcessData.SearchStart;
				StartCoroutine(waitEndFixed(gameObject,(g)=>{
						
				if(ProcessData.info.hitUnit.Count == 0){
					ProcessData.EventCall(skillRoot,(SkillObject)this,skillEvent.eType.OnHit,ev=>ev.onHitCount == 0);
				}else if(ProcessData.SearchFrontOnly){
					bool callHit0 = true;
					ProcessData.info.hitUnit.ForEach(c=>{
						RefPos = (ProcessData.info.OwnerNode!=null) ? ProcessData.info.OwnerNode.position : g.transform.position ;
						if(Vector3.Dot(ExMethode.Direction(RefPos,c.transform.position).normalized,ProcessData.info.OwnerNode.forward) >= 0){callHit0 = false;}
					});
					if(callHit0){ProcessData.EventCall(skillRoot,(SkillObject)this,skillEvent.eType.OnHit,ev=>ev.onHitCount == 0);}
				}
				}));
			}
			ProcessData.info.timeDelay = Mathf.Max(Time.time - ProcessData.info.timestamp,0f);		
			ProcessData.LifeTime -= ProcessData.info.timeDelay;
			ProcessData.Events.ForEach(ev=>{
				switch(ev.EventType){
					case skillEvent.eType.OnTime:						
						StartCoroutine(callOnTimeEvent(ev.time - ProcessData.info.timeDelay,ev));
						break;
					case skillEvent.eType.OnTimeInterval:
						// Schedules one run per step from startTime up to but not including
						// endTime: start 0, end 1 and interval 0.25 give runs at 0, 0.25, 0.5 and
						// 0.75. A non-positive interval schedules none.
						for(float evTime = ev.startTime; ev.intervalTime > 0f && evTime< ev.endTime; evTime+=ev.intervalTime){					    
							StartCoroutine(callOnTimeEvent(evTime - ProcessData.info.timeDelay,ev));
						}
						break;
					case skillEvent.eType.OnPreAnim:
						StartCoroutine(callAnimEvent(ProcessData.AnimationPreTime - ProcessData.info.timeDelay,ProcessData.Serial,ev));
						break;
					case skillEvent.eType.OnPosAnim:
						StartCoroutine(callAnimEvent(ProcessData.AnimationPosTime - ProcessData.info.timeDelay,ProcessData.Serial,ev));
						break;
					case skillEvent.eType.OnEndAnim:
						if(ProcessData.AnimetionTimeOut > 0)StartCoroutine(callAnimEvent(ProcessData.AnimetionTimeOut - ProcessData.info.timeDelay,ProcessData.Serial,ev));
						else StartCoroutine(callAnimEvent(ProcessData.AnimationEndTime - ProcessData.info.timeDelay,ProcessData.Serial,ev));
						break;
				}
			});
			ProcessData.EventCall(skillRoot,(SkillObject)this,skillEvent.eType.OnEnable);
			// A negative remaining life destroys the object at once; Destroy takes effect at the
			// end of the frame, so the collider step below still runs.
			if(ProcessData.LifeTime >= 0)StartCoroutine(waitDisable(ProcessData.LifeTime));
			else{
				if(skillRoot!=null)
				skillRoot.RemoveSkillObject((SkillObject)this);
				Destroy(gameObject);
			}
			ProcessData.AddCollider(gameObject);
		}
		public void recDisable(){
			ProcessData.EventCall(skillRoot,(SkillObject)this,skillEvent.eType.OnDisable);			
			ProcessData.RemoveCollider(gameObject);
		}
		/// <summary>
		/// With a time of 0 or less, the object is destroyed without waiting.
		/// </summary>
		public IEnumerator waitDisable(float time){
			if(time>0)yield return new WaitForSeconds(time);
			if(skillRoot!=null)
				skillRoot.RemoveSkillObject((SkillObject)this);
			Destroy(gameObject);
		}
		/// <summary>
		/// Labels of pending coroutines, checked in OnDestroy.
		/// </summary>
		List<string> CoroutineList=new List<string>();
		public IEnumerator waitEndFixed<T>(T item,Action<T> fx){
			CoroutineList.Add("waitEndFixed"+item);
			yield return new WaitForFixedUpdate();
			fx(item);
			CoroutineList.Remove("waitEndFixed"+item);
		}
		public IEnumerator callOnTimeEvent(float time,skillEvent e){
			CoroutineList.Add("callOnTimeEvent"+time+e.EventType+e.prcID);
			yield return new WaitForSeconds(time);
			e.StartEvent(skillRoot,(SkillObject)this);
			CoroutineList.Remove("callOnTimeEvent"+time+e.EventType+e.prcID);
		}
		/// <summary>
		/// Fires only if this process's serial still owns the caster animation when the wait ends.
		/// </summary>
		public IEnumerator callAnimEvent(float time,string seriel,skillEvent e){
			CoroutineList.Add("callAnimEvent"+time+e.EventType+ProcessData.prcID);
			yield return new WaitForSeconds(time);

			if(seriel == skillRoot.skillData.CurrentAnimSerial)e.StartEvent(skillRoot,(SkillObject)this);
			CoroutineList.Remove("callAnimEvent"+time+e.EventType+ProcessData.prcID);
		}
		public void Clear(float time){
			Destroy(gameObject,time);
		}
		/// <summary>
		/// On each interval tick it optionally resets the hit count and reorders hitUnit in place.
		/// It then reports every target (only those in front when SearchFrontOnly is set) and fires
		/// zero-hit OnHit events when none was reported. RefPos is refreshed only by the near and
		/// far orderings.
		/// </summary>
		public void SearchIntervalFx(GameObject g){//check time limit
			if(ProcessData.SearchIntervalX.Check(Time.time)){
				if(ProcessData.ResetHitCountEachInterval){
					ProcessData.Hitcount = 0;
				}
				switch(ProcessData.SearchOrder){			
					case skillProcess.sOrderType.near:						
						RefPos = (ProcessData.info.OwnerNode!=null) ? ProcessData.info.OwnerNode.position : g.transform.position ;
						ProcessData.info.hitUnit = ProcessData.info.hitUnit.OrderByDescending(c=>ExMethode.DirectionWithVal(RefPos,c.transform.position).sqrMagnitude).Reverse().ToList();
						break;
					case skillProcess.sOrderType.far:
						RefPos = (ProcessData.info.OwnerNode!=null) ? ProcessData.info.OwnerNode.position : g.transform.position ;
						ProcessData.info.hitUnit = ProcessData.info.hitUnit.OrderByDescending(c=>ExMethode.DirectionWithVal(RefPos,c.transform.position).sqrMagnitude).ToList();
						break;
					case skillProcess.sOrderType.random:
						ProcessData.info.hitUnit = ProcessData.info.hitUnit.OrderByDescending(c=>UnityEngine.Random.value).ToList();
						break;
				}
				bool callHit0 = true;
				ProcessData.info.hitUnit.ForEach(c=>{
					if(ProcessData.SearchFrontOnly){
						if(Vector3.Dot(ExMethode.Direction(RefPos,c.transform.position).normalized,ProcessData.info.OwnerNode.forward) >= 0){
							recTriggerEnter(c);
							callHit0 = false;
						}
					}else{
						recTriggerEnter(c);
						callHit0 = false;
					}
				});
				if(callHit0){
					ProcessData.EventCall(skillRoot,(SkillObject)this,skillEvent.eType.OnHit,ev=>ev.onHitCount == 0);
				}
			}
		}
		/// <summary>
		/// Inside the search window, a collider that passes calTag becomes the current hit and the
		/// target. It raises the hit count and fires the OnHit events for that count (onHitCount 2
		/// fires on the second hit) plus every OnAnyHit event. Colliders inside the window join
		/// hitUnit even when calTag rejects them.
		/// </summary>
		public void recTriggerEnter(Collider c){
			if(ProcessData.calSearchTime()){
				if(ProcessData.calTag(ProcessData.info.OwnerDirector,c)){
					ProcessData.currentHitCollider = c;
					ProcessData.info.Target = c.transform;
					ProcessData.Hitcount+=1;
					ProcessData.EventCall(skillRoot,(SkillObject)this,skillEvent.eType.OnHit,ev=>ev.onHitCount == ProcessData.Hitcount);				
					ProcessData.EventCall(skillRoot,(SkillObject)this,skillEvent.eType.OnAnyHit);					
				}
				if(!ProcessData.info.hitUnit.Contains(c)) ProcessData.info.hitUnit.Add(c);
			}
		}
		/// <summary>
		/// Leaving removes the collider from hitUnit. For OnEnter searches with
		/// ResetHitCountEachInterval, it is also dropped from SearchRecord so a re-entry can hit
		/// again.
		/// </summary>
		public void recTriggerExit(Collider c){
			if(ProcessData.info.hitUnit.Contains(c)){
				ProcessData.info.hitUnit.Remove(c);
				if(ProcessData.SearchType == skillProcess.sType.OnEnter  && ProcessData.SearchRecord.Contains(c) && ProcessData.ResetHitCountEachInterval)
					ProcessData.SearchRecord.Remove(c);
			}
		}
		/// <summary>
		/// Applies the reaction only while the reacting unit is alive.
		/// </summary>
		public void recReaction_UnitBack(Action.ReactionInfo ReactionInfo){
			if(!ReactionInfo.reactorNode.GetComponent<UnitDirector>().isDead){
				ReactApply(ReactionInfo);			
			}
		}
		/// <summary>
		/// Acts only for owners tagged Player, Character or Monster and for reactions with
		/// damageApply. Characters are damaged through characterDamage with the owner's MonId, and
		/// monsters through monsterDamage with the hit part index. A positive overideActID replaces
		/// the action id. The direction flag is measured from this object or, with
		/// calDamgeFromOwner, from the owner.
		/// </summary>
		public void ReactApply(Action.ReactionInfo ReactionInfo){
			if(ProcessData.info.OwnerNode.CompareTag("Player") || ProcessData.info.OwnerNode.CompareTag("Character") || ProcessData.info.OwnerNode.CompareTag("Monster")){
				if(ReactionInfo.damageApply){
					if(ReactionInfo.reactorNode.gameObject.CompareTag("Player") || ReactionInfo.reactorNode.gameObject.CompareTag("Character")){
						ChaDirector c = ReactionInfo.reactorNode.GetComponent(typeof(ChaDirector)) as ChaDirector;
						if(ReactionInfo.overideActID >0){
							ProcessManager.characterDamage((ProcessData.info.OwnerDirector as MonDirector).MonId,ProcessData.info.ownerId,ReactionInfo.overideActID,getMoveAlternateFromDirection(!ReactionInfo.calDamgeFromOwner?this.transform:ProcessData.info.OwnerDirector.transform,ReactionInfo.reactorNode,c.moveWorldDirection));
						}else{
							ProcessManager.characterDamage((ProcessData.info.OwnerDirector as MonDirector).MonId,ProcessData.info.ownerId,ProcessData.info.actionId,getMoveAlternateFromDirection(!ReactionInfo.calDamgeFromOwner?this.transform:ProcessData.info.OwnerDirector.transform,ReactionInfo.reactorNode,c.moveWorldDirection));
						}
					}
					else if(ReactionInfo.reactorNode.gameObject.CompareTag("Creature") || ReactionInfo.reactorNode.gameObject.CompareTag("Monster")){										
						MonDirector c = (ReactionInfo.reactorNode.GetComponent(typeof(MonDirector)) as MonDirector);
						if(ReactionInfo.overideActID >0){
							ProcessManager.monsterDamage(c.uniqueId,ProcessData.info.ownerId,ReactionInfo.overideActID,getMoveAlternateFromDirection(!ReactionInfo.calDamgeFromOwner?this.transform:ProcessData.info.OwnerDirector.transform,ReactionInfo.reactorNode,c.moveWorldDirection),ReactionInfo.damageOnPartIndex);
						}else{
							ProcessManager.monsterDamage(c.uniqueId,ProcessData.info.ownerId,ProcessData.info.actionId,getMoveAlternateFromDirection(!ReactionInfo.calDamgeFromOwner?this.transform:ProcessData.info.OwnerDirector.transform,ReactionInfo.reactorNode,c.moveWorldDirection),ReactionInfo.damageOnPartIndex);
						}
					}
				}
			}
		}
		public void Interrupt(){		
			ProcessData.Interrupt(skillRoot,(SkillObject)this);
		}
		//================================================
		//pfx
		//================================================
		
		public void delayParticle(ParticleSystem pr){
			StartCoroutine(delayParticles(pr));
		}
		/// <summary>
		/// Waits one frame, then clears the system, re-enables emission and plays it with its
		/// children.
		/// </summary>
		public IEnumerator delayParticles(ParticleSystem pr){
			yield return null;
			pr.Clear(true);
			var em = pr.emission;
			em.enabled=true;					
			pr.Play(true);	
		}
		/// <summary>
		/// Returns 1 when the target lies ahead of local along moveWorldDirection (a dot product of
		/// at least 0), and 0 otherwise.
		/// </summary>
		private int getMoveAlternateFromDirection(Transform local,Transform target,Vector3 moveWorldDirection){
			return (Vector3.Dot(Vector3.Normalize(target.position-local.position),moveWorldDirection) >= 0f)?1:0;
		}
	}
	/// <summary>
	/// Context of one cast, passed down the process chain: owner, targets, hit list, serial and
	/// timing. fxCallProcess and the sync path give each spawned process its own clone.
	/// </summary>
	[Serializable()]
	public class SkillInfo {
		public UnitDirector.types OwnerType = UnitDirector.types.NPC;
		public UnitDirector OwnerDirector;
		public Transform Target;
		public Transform OwnerTarget;
		public Transform[] TargetAll;
		/// <summary>
		/// Colliders currently inside the search; StartSkill replaces it with a new list for each
		/// running copy.
		/// </summary>
		public List<Collider> hitUnit;

		public Transform OwnerNode;
		public int ActSerieal = -1;
		/// <summary>
		/// Time the cast or spawn counts from; move paths and event delays are measured against it.
		/// </summary>
		public float timestamp;
		/// <summary>
		/// Seconds between timestamp and the object's start, set in recEnable and never negative.
		/// </summary>
		public float timeDelay;
		
		/// <summary>
		/// Weight from 0 to 1 for AdjChargeRate.
		/// </summary>
		public float ChargeRate;

		public int ownerId = -1;
		public int actionId = -1;
		
		public SkillInfo(){
			ownerId = -1;
			actionId = -1;
			hitUnit = new List<Collider>();
		}
		public SkillInfo(int newOwnerId,UnitDirector.types ownerType,int newActionId,Transform OwnerTarget,Transform nOwnerNode,int Serieal,float nTimeStampInSec){
			ownerId = newOwnerId;
			OwnerType = ownerType;
			actionId = newActionId;
			Target = null;	
			OwnerNode = nOwnerNode;
			timestamp = nTimeStampInSec;
			OwnerDirector = getOwnerDir(OwnerNode);
			this.OwnerTarget = OwnerTarget;					
			hitUnit = new List<Collider>();	
			ActSerieal = Serieal;
		}
		public SkillInfo(int newOwnerId,UnitDirector.types ownerType,int newActionId,Transform newTarget,Transform OwnerTarget,Transform nOwnerNode,int Serieal,float nTimeStampInSec,float ChargeRate){
			ownerId = newOwnerId;
			OwnerType = ownerType;
			actionId = newActionId;
			Target = newTarget;	
			OwnerNode = nOwnerNode;
			timestamp = nTimeStampInSec;
			OwnerDirector = getOwnerDir(OwnerNode);
			this.OwnerTarget = OwnerTarget;					
			hitUnit = new List<Collider>();	
			ActSerieal = Serieal;
			this.ChargeRate = ChargeRate;
		}
		/// <summary>
		/// Shallow copy with its own hitUnit list, so hits recorded by a spawned process do not
		/// appear in its parent's list.
		/// </summary>
		public SkillInfo Clone(){
			SkillInfo n = MemberwiseClone() as SkillInfo;
			if(hitUnit!=null)n.hitUnit = new List<Collider>(hitUnit);
			return n;
		}
		/// <summary>
		/// Returns null when source is null.
		/// </summary>
		public UnitDirector getOwnerDir(Transform source){
			return (source!=null)?source.GetComponent<UnitDirector>():null;
		}
		/// <summary>
		/// Needs a Target that has a UnitDirector, and returns that unit's nodeCenter position.
		/// </summary>
		public Vector3 getTargetCenter(){
			return Target.GetComponent<UnitDirector>().nodeCenter.position;
		}
	}
}
