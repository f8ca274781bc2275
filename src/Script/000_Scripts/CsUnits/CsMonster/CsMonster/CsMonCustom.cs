/*
 * Builds a monster's model and its runtime wiring when it spawns. CreateMonster loads the model
 * prefab for monDirector.MonId, instantiates it under this object and reads its PreSetupMonster
 * component. It copies that component's settings into MonDirector, MonAnimation, MonEffect, the
 * damage control and the CharacterController. It also creates obstruct triggers, per-monster
 * materials, animation events and the bone lookup, then sets the AI start state and starts either
 * the entry animation or idle. Awake must run first, because it caches the components and the
 * shared physic material that CreateMonster uses.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("BlastBreaker/Unit/Monster/Custom")]
public class MonCustom : MonoBehaviour
{
	/// <summary>
	/// Cached in Awake. CreateMonster sets its height, radius and center, and createObstructTrigger
	/// later sizes the base trigger from them, so the trigger must be created after those
	/// assignments.
	/// </summary>
	CharacterController monControl;

	public MonDirector monDirector;
	[HideInInspector]
	public GameObject monObj;
	[HideInInspector]
	public SkinnedMeshRenderer monRenderer;
	[HideInInspector]
	public MonEffect monEffect;
	public Material monMaterial;
	[HideInInspector]
	public int monMaterialStyle;//0:default 1:liqua 
	public Material monCoreMaterial;
	public bool haveCore;
	/// <summary>
	/// These four lists are filled at the end of CreateMonster from every non-skinned renderer
	/// under this object. Renderers with a ParticleSystem go to the _Pr lists and the rest go to
	/// the _noPr lists.
	/// </summary>
	public List<Material> monOverAllMaterial_noPr;
	public List<Renderer> monOverAllRenderer_noPr;
	public List<Material> monOverAllMaterial_Pr;
	public List<Renderer> monOverAllRenderer_Pr;

	/// <summary>
	/// Shared by all instances and loaded only by the first Awake that finds it null. CreateMonster
	/// assigns it to the core's collider.
	/// </summary>
	public static PhysicMaterial defaultPhyMat;

	/// <summary>
	/// Holds the MonIds whose custom script events were already added to clips. It is static, so
	/// only the first monster of each id created in this process adds them.
	/// </summary>
	static List<int> CsAnimEventList = new List<int>();
	/// <summary>
	/// The model is instantiated at this point and is moved to local zero near the end of
	/// CreateMonster.
	/// </summary>
	static Vector3 tempCreateMonPos = new Vector3(0, -2000, 0);

	/// <summary>
	/// True only while PlayStartAnim waits for the entry clip to finish.
	/// </summary>
	public bool isPlayStartAnim;

	void Awake()
	{
		monControl = transform.GetComponent(typeof(CharacterController)) as CharacterController;
		monDirector = transform.GetComponent(typeof(MonDirector)) as MonDirector;
		monEffect = transform.GetComponent<MonEffect>();

		// Loaded once, then reused by later instances.
		if (defaultPhyMat == null) {
			defaultPhyMat = Resources.Load("Units/Monsters/CoreMaterial") as PhysicMaterial;
		}
	}

	void Start()
	{

	}

	void Update()
	{
	}
		
	/// <summary>
	/// Precondition: monDirector.MonId must be set and Awake must have run. The steps depend on
	/// their order. Settings are copied before the obstruct triggers are sized from them, renderers
	/// are collected after the core and weapons exist, and preSetupMonster.Clear runs last, after
	/// every read.
	/// </summary>
	public void CreateMonster()
	{
		// MonId is zero-padded to six digits. For example, MonId 42 gives "asb_mon000042.unity3d",
		// "objMon000042" and "Assets/Bundles/Monsters/Mon000042/objMon000042.prefab".
		GameObject tempObj = DataManager.assetLoad<GameObject> (string.Format(
			"asb_mon{0:000000}.unity3d", monDirector.MonId),
			string.Format("objMon{0:000000}", monDirector.MonId),
			string.Format("Assets/Bundles/Monsters/Mon{0:000000}/objMon{0:000000}.prefab", monDirector.MonId));

		monObj = Instantiate(tempObj, tempCreateMonPos, Quaternion.identity) as GameObject;
		monObj.transform.parent = gameObject.transform;

		MonAnimation monAnimation = monObj.transform.GetComponent(typeof(MonAnimation)) as MonAnimation;
		monAnimation.monDirector = monDirector;
		monAnimation.monAI = transform.GetComponent(typeof(MonAI)) as MonAI;
		// The message reaches the components on this object before any later step reads
		// monDirector.monAnimation.
		transform.SendMessage("getMonAnimation", monAnimation, SendMessageOptions.DontRequireReceiver);

		PreSetupMonster preSetupMonster = monObj.transform.GetComponent(typeof(PreSetupMonster)) as PreSetupMonster;

		//怪物站立時身體曲線
		DataBaseMonster monAttr = DataBase.AccessData<DataBaseMonster> (monDirector.MonId);
		// The curve table lives in the shared database entry for this MonId, so only the first
		// monster of that id fills it. AnimationMontionCurve must be at least as long as
		// AnimationName.
		if (monAttr.MonMontionCurve.Count == 0) {
			for (int i = 0; i < preSetupMonster.AnimationName.Length; i++) {
				monAttr.MonMontionCurve.Add (preSetupMonster.AnimationName [i], preSetupMonster.AnimationMontionCurve [i]);
			}
		}

		monDirector.nodeHead = preSetupMonster.headNode;
		monDirector.nodeCenter = preSetupMonster.centerNode;
		monDirector.DisplayDamagePoint = preSetupMonster.DisplayDamagePoint;
		monDirector.haveDeadAnim = preSetupMonster.haveDeadAnim;
		monDirector.DeadType = preSetupMonster.DeadType;
		monDirector.haveFallLoop = preSetupMonster.haveFallLoop;
		monDirector.haveTurnAnim = preSetupMonster.haveTurnAnim;
		monDirector.monAnimation.fadeInAtk = preSetupMonster.fadeInAtk;
		// The prefab's turn speed is used only when the model has a turn animation. Otherwise
		// moveTurnSpeedCustom is left unchanged.
		if (monDirector.haveTurnAnim) {
			monDirector.moveTurnSpeedCustom = preSetupMonster.turnSpeed;
		}

		preSetupMonster.SendMessage("MoveScriptToParent",monDirector, SendMessageOptions.DontRequireReceiver);

		//設置碰撞範圍
		monControl.height = preSetupMonster.Height;
		monControl.radius = preSetupMonster.Radius;
		// The center is placed at half height when the capsule is taller than its diameter,
		// otherwise at the radius, so the capsule bottom stays at the root. For example, height 3
		// and radius 1 give (0,1.5,0), while height 1.5 and radius 1 give (0,1,0).
		monControl.center = (preSetupMonster.Height > (preSetupMonster.Radius * 2)) ? Vector3.up * preSetupMonster.Height * 0.5f : Vector3.up * preSetupMonster.Radius;

		if (preSetupMonster.haveOverrideJumpFactor) {
			monDirector.jumpFactor = preSetupMonster.OverrideJumpFactor;
		} else {
			// Without an override, flying monsters get 0.35 and all others get 1.
			monDirector.jumpFactor = monDirector.monStats.FlyAble ? 0.35f : 1f;
		}

		monEffect.efxAura = new Effect.Aura (monDirector.transform, monDirector.nodeHead, monDirector.nodeCenter);

		// 怪物血條模組建立
		monDirector.damageControlList.Add (monDirector.gameObject.GetInstanceID());
		for (int i = 0; i < preSetupMonster.ExtendNode.Length; i++) {
			monDirector.damageControlList.Add (preSetupMonster.ExtendNode [i].gameObject.GetInstanceID ());
		}

		for (int i = 0; i < preSetupMonster.AtkNode.Length; i++) {
			preSetupMonster.AtkNode [i].monDirector = monDirector;
		}

		//怪物有無出場動畫
		monDirector.monStats.haveJumpStart = preSetupMonster.haveJumpStart;

		//建立動作包含曲線之GameObject
		monDirector.nodeMotion = new GameObject("MontionNode_").transform;
		monDirector.nodeMotion.parent = monDirector.transform;
		monDirector.nodeMotion.transform.localPosition = Vector3.zero;
		monDirector.nodeMotion.transform.localRotation = Quaternion.identity;

		//建立存放傷害數值GameObject
		monDirector.nodeDamage = new GameObject("DamageNode_").transform;
		monDirector.nodeDamage.parent = monDirector.transform;
		monDirector.nodeDamage.transform.localPosition = Vector3.zero;
		monDirector.nodeDamage.transform.localRotation = Quaternion.identity;

		monDirector.monDamageControl.useBaseCollider = preSetupMonster.useBaseCollider;

		// Each ExtendType index gets its type and an empty string list, keyed by its position in
		// ExtendType.
		for (int i = 0; i < preSetupMonster.ExtendType.Count; i++) {
			monDirector.monDamageControl.IndexHpType.Add (i, preSetupMonster.ExtendType [i]);
			monDirector.monDamageControl.IndexHpTrStay.Add (i, new List<string> ());
		}

		monDirector.monDamageControl.ExtendNode = preSetupMonster.ExtendNode;

		for (int i = 0; i < monDirector.monDamageControl.ExtendNode.Length; i++) {
			monDirector.monDamageControl.ExtendNode [i].monDirector = monDirector;
		}

		//建立動畫事件
		for (int i = 0; i < preSetupMonster.atkAnimationName.Length; i++) {
			monDirector.monAnimation.atkAnimationChainTriggerTime.Add (preSetupMonster.atkAnimationName [i], preSetupMonster.atkAnimationChainTriggerTime [i]);
			monDirector.monAnimation.actEfxTriggerTime.Add (preSetupMonster.atkAnimationName [i], preSetupMonster.atkAnimationBulletTriggerTime [i]);
			monDirector.monAnimation.atkAnimationPreAtkTriggerTime.Add (preSetupMonster.atkAnimationName [i], preSetupMonster.atkAnimationPreAtkTriggerTime [i]);
		}

		// Each animation name maps both ways to its index plus 1000. For example, the third name
		// (i = 2) becomes 1002.
		for (int i = 0; i < preSetupMonster.AnimationName.Length; i++) {
			monDirector.monAnimation.atkAnimationString2Int.Add (preSetupMonster.AnimationName [i], i + 1000);
			monDirector.monAnimation.atkAnimationInt2String.Add (i + 1000, preSetupMonster.AnimationName [i]);
		}

		createBoneList(preSetupMonster.allBone);
        monDirector.monEffect.VanishType = preSetupMonster.VanishType;
		monDirector.monEffect.Element = preSetupMonster.element;
		monDirector.monEffect.size = preSetupMonster.Size;
		// The effect prefab path ends with the prefab's Size value, so a Size with no matching
		// prefab leaves the field null.
		monDirector.monEffect.CrushEffectSys = Resources.Load<SkillSystem>("Efx/Move/Prefabs/sysEfx_MoveGroundImpactEfx_" + preSetupMonster.Size);
		monDirector.monEffect.RaiseEffectSys = Resources.Load<SkillSystem>("Efx/Move/Prefabs/sysEfx_MoveRaise_" + preSetupMonster.Size);
		monDirector.SoundHitType = preSetupMonster.SoundHitType;


		GameObject tempCore = null;
		// A core is built only when both the attach node and the core prefab are set. haveCore is
		// never set back to false here.
		if (preSetupMonster.AttachCoreNode != null && preSetupMonster.objCore != null) {
			haveCore = true;
			// The core starts with gravity off and its collider disabled, then is parented to the
			// attach node at local zero.
			tempCore = Instantiate(preSetupMonster.objCore,preSetupMonster.AttachCoreNode.position,Quaternion.identity) as GameObject;
			tempCore.GetComponent<Rigidbody>().useGravity = false;
			tempCore.GetComponent<Collider>().enabled = false;
			tempCore.GetComponent<Collider>().material = defaultPhyMat;
			tempCore.transform.parent = preSetupMonster.AttachCoreNode;
			tempCore.transform.localRotation = Quaternion.identity;
			monDirector._coreParent = preSetupMonster.AttachCoreNode;
			tempCore.transform.localPosition = Vector3.zero;
			monDirector.AttachCoreNode = tempCore;
		}

		if (preSetupMonster.itemDropNode != null) {
			monDirector.DropItemNode = preSetupMonster.itemDropNode;
		}

		monEffect.efxCoreBreake = preSetupMonster.efxCoreBreake;
		monDirector.sfxAttackHits = preSetupMonster.sfxAtkHit;

		//隔間
		createObstructTrigger();
		monDirector.monDamageControl.useBaseColliderCastDamage = preSetupMonster.useBaseColliderCastDamage;

		if (preSetupMonster.Renderer != null) {
			monRenderer = preSetupMonster.Renderer;
		} else {
			monRenderer = new SkinnedMeshRenderer();
		}

		Material referenceMaterial = ClientManager.getMonMaterial (monDirector.MonId);

		if (referenceMaterial != null) {
			// The reference material is copied so that per-monster float changes do not touch the
			// shared one. _OffsetTime is (uniqueId % 10) * PI. For example, uniqueId 23 gives 3π,
			// about 9.42.
			monMaterial = new Material(referenceMaterial);
			monMaterialStyle = monMaterial.HasProperty ("_LiqAlpha") ? 1 : 0;
			monMaterial.SetFloat("_OffsetTime", (monDirector.uniqueId % 10) * Mathf.PI);
			monMaterial.shader = monDirector.monCustom.monMaterialStyle == 1 ?
			GameManager.shaMonster_Soliqua_AlphaTest : GameManager.shaMonster_AlphaTest;
			if (monRenderer != null) {
				monRenderer.material = monMaterial;
			}
		} else {
			DebugX.LogWarning("no material");
		}

		// The core material is cloned and starts fully transparent with _Alpha 0. It is applied
		// only when a core object was created above.
		if (preSetupMonster.coreMaterial) {
			if (haveCore) {
				monCoreMaterial = new Material (preSetupMonster.coreMaterial);
				monDirector.AttachCoreNode.GetComponent<Renderer> ().material = monCoreMaterial;
				monCoreMaterial.SetFloat ("_Alpha", 0f);
			} else {
				DebugX.LogWarning("have core material but no CoreObj");
			}
		} else {
			DebugX.LogWarning("no core material");
		}
			
		// Groups ExtendNodes by HpIndex. For example, nodes with HpIndex 0, 1, 0 give {0: [n0,
		// n2], 1: [n1]}, and each group is then added to IndexHp2MonExtend.
		Dictionary<int, List<MonDamageExtendControl>> tempReflectIndexExtendList = new Dictionary<int, List<MonDamageExtendControl>> ();

		//create MonsterData and ExtendNode
		for (int i = 0; i < monDirector.monDamageControl.ExtendNode.Length; i++) {
			// Each ExtendNode takes the root's tag and layer.
			monDirector.monDamageControl.ExtendNode [i].gameObject.tag = monDirector.gameObject.tag;
			monDirector.monDamageControl.ExtendNode [i].gameObject.layer = monDirector.gameObject.layer;
			// An ExtendNode with HaveObst needs a CapsuleCollider, because the extra trigger
			// copies its shape.
			createObstructTriggerExtend (monDirector.monDamageControl.ExtendNode [i].GetComponent (typeof(CapsuleCollider)) as CapsuleCollider, monDirector.monDamageControl.ExtendNode [i]);
			if (tempReflectIndexExtendList.ContainsKey (monDirector.monDamageControl.ExtendNode [i].HpIndex)) {
				tempReflectIndexExtendList [monDirector.monDamageControl.ExtendNode [i].HpIndex].Add (monDirector.monDamageControl.ExtendNode [i]);
			} else {
				tempReflectIndexExtendList.Add (monDirector.monDamageControl.ExtendNode [i].HpIndex, new List<MonDamageExtendControl> ());
				tempReflectIndexExtendList [monDirector.monDamageControl.ExtendNode [i].HpIndex].Add (monDirector.monDamageControl.ExtendNode [i]);
			}
		}

		foreach (KeyValuePair<int, List<MonDamageExtendControl>> entry in tempReflectIndexExtendList) {
			monDirector.monDamageControl.IndexHp2MonExtend.Add (entry.Key, entry.Value);
		}
			
		monDirector.monDamageControl.ArmorBreakForce = preSetupMonster.ArmorBreakForce;

		//create weapons
		monDirector.monsterWeapon = new PreSetupMonster.MonWeapon[preSetupMonster.WeaponNode.Length];
		// Each weapon's MeshRenderer is looked up on its WeaponItem and shown unless defultHide is
		// set.
		for (int i = 0; i < preSetupMonster.WeaponNode.Length; i++) {
			monDirector.monsterWeapon [i] = preSetupMonster.WeaponNode [i];
			monDirector.monsterWeapon [i].MeshRender = monDirector.monsterWeapon [i].WeaponItem.GetComponent<MeshRenderer> ();
			monDirector.monsterWeapon [i].MeshRender.enabled = !monDirector.monsterWeapon [i].defultHide;
		}
		//建立Script Function事件
		if (!CsAnimEventList.Contains (monDirector.MonId)) {
			// Each customEvent entry becomes a clip event whose function gets entry.param as its
			// float argument.
			foreach (var entry in preSetupMonster.customEvent) {
				AnimationEvent tempEvent = new AnimationEvent ();
				tempEvent.functionName = entry.function;
				tempEvent.time = entry.time;
				tempEvent.messageOptions = SendMessageOptions.DontRequireReceiver;
				tempEvent.floatParameter = entry.param;

				//因為static怪物有 AtkA,AtkB 的動畫；所以這邊要兩個都註冊，因為脚本端不知道怪物會轉向左邊或右邊。
				if (monDirector.monStats.StaticMonster) {
					// For these prefixes, both the "_L" and "_R" clips must exist because they are
					// read without a null check. Other names are added only when the state exists.
					if (entry.animetion.StartsWith ("Atk") || entry.animetion.StartsWith ("ActSkill") || entry.animetion.StartsWith ("ActHurtGround")) {
						monAnimation.myAnimation [entry.animetion + "_L"].clip.AddEvent (tempEvent);
						monAnimation.myAnimation [entry.animetion + "_R"].clip.AddEvent (tempEvent);
					} else {
						if (monAnimation.myAnimation [entry.animetion] != null) {
							monAnimation.myAnimation [entry.animetion].clip.AddEvent (tempEvent);
						}
					}
				} else {
					if (monAnimation.myAnimation [entry.animetion] != null) {
						monAnimation.myAnimation [entry.animetion].clip.AddEvent (tempEvent);
					}
				}
			}
			CsAnimEventList.Add (monDirector.MonId);
		}

		// Unlike the custom events, this runs on every creation. The same event object is reused,
		// with its time set to each clip's length before each AddEvent.
		if (monDirector.haveFallLoop == true) {
			AnimationEvent tempEvent = new AnimationEvent ();
			tempEvent.functionName = "actFallLoop";
			tempEvent.messageOptions = SendMessageOptions.DontRequireReceiver;

			if (monAnimation.myAnimation ["ActFallForward"] != null) {
				tempEvent.time = monAnimation.myAnimation ["ActFallForward"].length;
				monAnimation.myAnimation ["ActFallForward"].clip.AddEvent (tempEvent);
			}
			if (monAnimation.myAnimation ["ActFallBack"] != null) {
				tempEvent.time = monAnimation.myAnimation ["ActFallBack"].length;
				monAnimation.myAnimation ["ActFallBack"].clip.AddEvent (tempEvent);
			}
		}

		//兩種不同動作系統的怪物，有不同的出生面相設定
		if (monDirector.monStats.StaticMonster && monDirector.monStats.StaticMonsterFaceToCenter) {
			monDirector.monAnimation.transform.localRotation = Quaternion.Euler (Vector3.up * -90);
		} else {
			monObj.transform.localRotation = Quaternion.identity;
		}
		// Moves the model from the spawn point to the root.
		monObj.transform.localPosition = Vector3.zero;

		//怪物有無出場動畫
		if (preSetupMonster.haveStartAnim) {
			// Either the entry clip runs and then goes idle, or the monster idles at once with a
			// 0.5 AI wait.
			StartCoroutine (PlayStartAnim ("ActStartAnim"));
		} else {
			monDirector.monAnimation.actIdle ();
			monDirector.setAIWaitTime (0.5f, 5);
		}

		//血條的頭上label點
		if (preSetupMonster.haveLabelNode) {
			monDirector.LabelNode = monDirector.getUnitBone ("B_Label");
		}

		// This runs after the core and weapons are parented, so their renderers are included.
		// Reading rend.material creates a per-renderer material instance.
		foreach (Renderer rend in this.gameObject.GetComponentsInChildren<Renderer>()) {
			if (!rend.GetComponent<SkinnedMeshRenderer> ()) {
				if (rend.GetComponent<ParticleSystem> ()) {
					monOverAllMaterial_Pr.Add (rend.material);
					monOverAllRenderer_Pr.Add (rend);
				} else {
					monOverAllMaterial_noPr.Add (rend.material);
					monOverAllRenderer_noPr.Add (rend);
				}
			}
		}

		monDirector.setOverAllMonsterLayer ();
		monEffect.StartCoroutine (monEffect.efxSkipFadeIn ());

		monEffect.DeadReplaceObj = preSetupMonster.deadReplace;
		monEffect.overrideDeadEfx = preSetupMonster.overrideDeadEfx;

		monDirector.raiseSetup ();

		// Patrol keeps the default state. Runaway switches off every obstruct trigger created
		// above. Ambush uses the first attack as a fallback and then any attack whose animation is
		// "AmbushAtk", so the last match in iteration order wins.
		switch (DataBase.AccessData<DataBaseMonster> (monDirector.MonId).Behav_Base.aiStates) {
		case Monster.AIStartStates.Patrol:
			break;
		case Monster.AIStartStates.Runaway:
			monDirector.monAI.State = MonAI.States.Runaway;
			monDirector.monAI.StatePrev = MonAI.States.Runaway;
			monDirector.obstructNode.ForEach ((GameObject node) => {
				node.GetComponent<UnitObstruct> ().enable = false;
				node.GetComponent<Rigidbody> ().detectCollisions = false;
			});
			break;
		case Monster.AIStartStates.Ambush:
			monDirector.monAI.State = MonAI.States.Ambush;
			monDirector.monAI.StatePrev = MonAI.States.Ambush;
			monDirector.monAnimation.actAmbush ();
			monDirector.monStats.MonAtk.ForEach_ ((KeyValuePair<string, DataBaseMonster.ActionData> data) => {
				if(monDirector.monAI.AmbushAtkData == null)
				{//to ensure has a data
					monDirector.monAI.AmbushAtkData = data.Value;
				}
				if(data.Value.animation == "AmbushAtk")
				{
					monDirector.monAI.AmbushAtkData = data.Value;
				}
			});
			break;

		}
		monDirector.monAnimation.myAnimation.cullingType = AnimationCullingType.AlwaysAnimate;

        /// for sfx to check mon state
        monDirector.isReady = true;

        /// Clear Param
        preSetupMonster.Clear();

    }

	/// <summary>
	/// Sets the flag, plays the clip and holds the AI for the clip's length. After that wait it
	/// clears the flag and calls actIdle, even if another clip started in the meantime.
	/// </summary>
	public IEnumerator PlayStartAnim(string anim)
	{
		isPlayStartAnim = true;
		monDirector.monAnimation.myAnimation.Play (anim, PlayMode.StopAll);
		monDirector.monAnimation.currentClip = anim;
		monDirector.setAIWaitTime (monDirector.monAnimation.myAnimation [anim].length, 10);
		yield return new WaitForSeconds (monDirector.monAnimation.myAnimation [anim].length);
		isPlayStartAnim = false;
		monDirector.monAnimation.actIdle ();
	}

	/// <summary>
	/// Runs only when useBaseCollider is set. The trigger is 0.5 taller and 0.01 narrower than the
	/// controller, with its center at half height. For example, height 2 and radius 0.5 give a
	/// trigger of height 2.5, radius 0.49 and center y 1.
	/// </summary>
	void createObstructTrigger()
	{
		if (monDirector.monDamageControl.useBaseCollider) {
			GameObject temp = new GameObject ("Obstruct");
			temp.tag = "Obstruct";
			temp.layer = LayerMask.NameToLayer ("ObstructMonster");
			CapsuleCollider tempCol = temp.AddComponent (typeof(CapsuleCollider)) as CapsuleCollider;
			tempCol.isTrigger = true;
			tempCol.height = monControl.height + 0.5f;
			tempCol.radius = monControl.radius - 0.01f;
			tempCol.center = new Vector3 (0f, monControl.height * 0.5f, 0f);
			Rigidbody tempRig = temp.AddComponent (typeof(Rigidbody)) as Rigidbody;
			tempRig.useGravity = false;
			tempRig.isKinematic = true;
			UnitObstruct tempSType = temp.AddComponent (typeof(UnitObstruct)) as UnitObstruct;
			tempSType.unitType = UnitDirector.types.Monster;
			tempSType.monster = monDirector;

			temp.transform.parent = transform;
			temp.transform.localPosition = Vector3.zero;
			temp.transform.localRotation = Quaternion.identity;

			monDirector.obstructNode.Add (temp);

			// Static monsters that face the center block only during attacks, not while moving.
			if (monDirector.monStats.StaticMonster && monDirector.monStats.StaticMonsterFaceToCenter) {
				tempSType.obstOnMove = false;
				tempSType.obstOnAtk = true;
				tempSType.obstOnJump = false;
			} else {
				tempSType.obstOnMove = true;
				tempSType.obstOnAtk = true;
				tempSType.obstOnJump = false;
			}
		}
	}

	/// <summary>
	/// Runs only when HaveObst is set. It copies the collider's center and direction, shrinks its
	/// height and radius by 0.01, and takes the blocking flags from ExtendData. The trigger is
	/// parented to the collider's object and stored both in the director's obstruct list and in
	/// ExtendData.ObstNode.
	/// </summary>
	public static void createObstructTriggerExtend(CapsuleCollider ExtendCollider, MonDamageExtendControl ExtendData)
	{
		if (ExtendData.HaveObst) {
			GameObject temp = new GameObject ("Obstruct_Ext");
			temp.tag = "Obstruct";
			temp.layer = LayerMask.NameToLayer ("ObstructMonster");
			CapsuleCollider tempCol = temp.AddComponent (typeof(CapsuleCollider)) as CapsuleCollider;
			tempCol.isTrigger = true;
			tempCol.center = ExtendCollider.center;
			tempCol.height = ExtendCollider.height - 0.01f;
			tempCol.radius = ExtendCollider.radius - 0.01f;
			tempCol.direction = ExtendCollider.direction;
			Rigidbody tempRig = temp.AddComponent (typeof(Rigidbody)) as Rigidbody;
			tempRig.useGravity = false;
			tempRig.isKinematic = true;
			UnitObstruct tempSType = temp.AddComponent (typeof(UnitObstruct)) as UnitObstruct;
			tempSType.unitType = UnitDirector.types.Monster;
			tempSType.monster = ExtendData.monDirector;
			tempSType.obstOnAtk = ExtendData.HaveObstOnAtk;
			tempSType.obstOnMove = ExtendData.HaveObstOnMove;
			tempSType.obstOnJump = ExtendData.HaveObstOnJump;

			temp.transform.parent = ExtendCollider.transform;
			temp.transform.localPosition = Vector3.zero;
			temp.transform.localRotation = Quaternion.identity;

			ExtendData.monDirector.obstructNode.Add (temp);
			ExtendData.ObstNode = tempSType;
		}
	}

	/// <summary>
	/// Scans every child transform and keeps those whose names start with "B_" or that are tagged
	/// ExtraBone, numbering them in the order found. A repeated name makes Dictionary.Add throw.
	/// </summary>
	void createBoneList()
	{
		Transform[] tempAllObj = gameObject.GetComponentsInChildren<Transform> ();
		List<Transform> tempBones = new List<Transform> ();
		Dictionary<string, int> tempBonesDic = new Dictionary<string, int> ();
		int tempCnt = 0;
		for (int i = 0; i < tempAllObj.Length; i++) {
			if (tempAllObj [i].name.StartsWith ("B_")) {
				tempBones.Add (tempAllObj [i]);
				tempBonesDic.Add (tempAllObj [i].name, tempCnt);
				tempCnt++;
			} else if (tempAllObj [i].CompareTag ("ExtraBone")) {
				tempBones.Add (tempAllObj [i]);
				tempBonesDic.Add (tempAllObj [i].name, tempCnt);
				tempCnt++;
			}
		}

		monDirector.unitBones = tempBones.ToArray ();
		monDirector.unitBonesHash = tempBonesDic;
	}

	/// <summary>
	/// Uses the given array as the bone list, with each name mapped to its array index. A repeated
	/// name makes Dictionary.Add throw.
	/// </summary>
	void createBoneList(Transform[] allBone)
	{
		monDirector.unitBones = allBone;
		Dictionary<string, int> tempBonesDic = new Dictionary<string, int> ();
		for (int i = 0; i < allBone.Length; i++) {
			tempBonesDic.Add (allBone [i].name, i);
		}
		monDirector.unitBonesHash = tempBonesDic;
	}
}
