/*
 * Acts as one collider part of a monster: it passes hits on to MonDirector and, for SingleHit
 * indices, uses MonDamageControl's pair list to drop repeat hits. Stript breaks the part off: it
 * swaps or destroys the armor meshes, throws ArmorBreak debris with an impulse, fades and destroys
 * that debris through FadeArmor, and at end of frame moves the part to hpIndexAfter in
 * IndexHp2MonExtend. While the monster is alive, LateUpdate pins the current armor to its parent's
 * origin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

[AddComponentMenu("BlastBreaker/Unit/Monster/DamageExtend")]
public class MonDamageExtendControl : MonoBehaviour {

	public MonDirector monDirector;

	/// <summary>
	/// Combined with HpIndex to build damageOnPartIndex in recReaction_Unit.
	/// </summary>
	[HideInInspector]
	public int Index = -1;

	public int HpIndex_ = -1;

	public int hpIndexAfter = -1;

    public bool EnableOtherColliderAfterBreak = false;
    public bool EnableMainColliderAfterBreak = false;
    public MonDamageExtendControl[] EnableOther;
   

	public bool CanRecDamage = false;
	public bool CurrentRecDamage = false;
	
	public UnitObstruct ObstNode;
	public bool HaveObst;

    public bool HaveObstOnAtk = true;
    public bool HaveObstOnMove = true;
    public bool HaveObstOnJump;

    public bool canBeBreake  = true;
	bool isBreak = false;

	public GameObject[] ArmorNode;
	public GameObject[] ArmorRemain;
	public Mesh[] ArmorRemainMesh;
	public GameObject[] ArmorBreak;

	public Vector3 localCenter;
	public float CollinderRadius;

    public PhysicMaterial physMat;
	//======================以下為擊断時更換之數值============================================
	public GameObject[] currentArmor;

	public int HpIndex {
        get {
            return HpIndex_;
        }
        // Only a real change does anything. Moving to a negative index stops this part from taking
        // damage and replaces the pair list of the index being left with an empty list; for
        // example, going from 2 to -1 clears IndexHpTrStay[2].
        set {           
            if (value != HpIndex_) {
                if (value < 0) {
                    CurrentRecDamage = false;
                    monDirector.monDamageControl.IndexHpTrStay[HpIndex_] = new List<string>();
                }
                HpIndex_ = value;
            }
        }
    }

	[Serializable]
	public class DisplayDamage {

		public Transform ShowPoint;
        public float Radius = -0.1f;

        Vector3 ran;

		/// <summary>
		/// When ShowPoint is the animation root, the point is a random spot inside the unit
		/// controller's sphere; otherwise it lies around ShowPoint. The default Radius of -0.1
		/// mirrors the offset but still keeps it within 0.1 units.
		/// </summary>
		public Vector3 getDamagePoint(MonDirector mondir) {
			ran = UnityEngine.Random.insideUnitSphere;
			if (mondir.monAnimation.transform == ShowPoint) {
				return mondir.transform.TransformPoint(mondir.unitControl.center) + (ran * mondir.unitControl.radius);
			} else {
				return ShowPoint.position + (ran * Radius);
			}			
		}

        public Vector3 getDamagePoint(MonDamageExtendControl monExt) {
            ran = UnityEngine.Random.insideUnitSphere;
            if (monExt.transform == ShowPoint) {
                return monExt.transform.TransformPoint(monExt.localCenter) + (ran * monExt.CollinderRadius);
            } else {
                return ShowPoint.position + (ran * Radius);
            }
        }
	}

	public DisplayDamage DisplayDamagePoint = new DisplayDamage();

	// Use this for initialization
	void Start () {
		
		// currentArmor starts as the same array as ArmorNode, so LateUpdate pins the original
		// armor until Stript empties it.
		currentArmor = ArmorNode;

        for (int armorIndex = 0; armorIndex < ArmorNode.Length; armorIndex++) {
            // Each ArmorNode needs a Rigidbody, or this line throws.
            ArmorNode[armorIndex].GetComponent<Rigidbody>().useGravity = false;

            esw = ArmorNode[armorIndex].AddComponent<EffectSwapShader>();
        }
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    void LateUpdate() {
        if (monDirector.isDead == false) {
            // Resets each armor piece to its parent's local origin after animation, every frame.
            for (int armorIndex = 0; armorIndex < currentArmor.Length; armorIndex++) {
                currentArmor[armorIndex].transform.localPosition = Vector3.zero;
                currentArmor[armorIndex].transform.localRotation = Quaternion.identity;
            }
        }
    }

    /// <summary>
    /// Acts only when the value changes. With no ObstNode, turning the obstruction on creates a
    /// trigger from this part's CapsuleCollider, and turning it off does nothing.
    /// </summary>
    public void setObst(bool obst) {
        if (obst != HaveObst) {
            HaveObst = obst;
            if (ObstNode != null) {
                ObstNode.GetComponent<CapsuleCollider>().enabled = obst;
            } else if (obst) {
                MonCustom.createObstructTriggerExtend(GetComponent<CapsuleCollider>(), this);
            }
        }
    }

    private Transform lastAtkNode;

    /// <summary>
    /// Ignored unless the part can take damage and is currently enabled for it.
    /// </summary>
    public void recReaction_Unit(Action.ReactionInfo reactInfo) {
        if (CanRecDamage && CurrentRecDamage) {
            reactInfo.reactorNode = monDirector.transform;
            // Encodes part and HP index together: Index 3 with HpIndex 2 gives 2003, and a
            // negative HpIndex gives plain 3.
            reactInfo.damageOnPartIndex = Index + (HpIndex < 0 ? 0 : HpIndex * 1000);
            reactInfo.extType = monDirector.monDamageControl.IndexHpType[HpIndex];
            reactInfo.damageOnPartInstanceID = GetComponent<Collider>().gameObject.GetInstanceID();

            // For character or monster weapons, this part's own pair is dropped first. The hit is
            // then passed on only if the weapon still has a pair with another part of the same
            // index.
            if (monDirector.monDamageControl.IndexHpType[HpIndex] == ExtendType.SingleHit) {
                if (reactInfo.attackerWeaponNode.GetComponent<ChaWeaponControl>() || reactInfo.attackerWeaponNode.GetComponent<MonWeaponControl>()) {
                    if (monDirector.monDamageControl.TrCheck(HpIndex, reactInfo.attackerWeaponNode, transform)) {
                        monDirector.monDamageControl.TrExit(HpIndex, reactInfo.attackerWeaponNode, transform);
                    }
                    if (!monDirector.monDamageControl.TrCheck(HpIndex, reactInfo.attackerWeaponNode)) {

                        monDirector.SendMessage("recReaction_Unit", reactInfo, SendMessageOptions.DontRequireReceiver);
                    }
                } else {
                    // For any other attacker, a pair with this part removes all of that attacker's
                    // pairs on this index, so the hit passes; a pair only with another part still
                    // blocks it.
                    if (monDirector.monDamageControl.TrCheck(HpIndex, reactInfo.attackerWeaponNode, transform)) {
                        monDirector.monDamageControl.IndexHpTrStay[HpIndex].RemoveAll(s => { if (s.Split('#')[0] == reactInfo.attackerWeaponNode.GetInstanceID().ToString()) { return true; } else { return false; } });
                    }
                    if (!monDirector.monDamageControl.TrCheck(HpIndex, reactInfo.attackerWeaponNode)) {

                        monDirector.SendMessage("recReaction_Unit", reactInfo, SendMessageOptions.DontRequireReceiver);
                    }
                }
            } else {
                // MultiHit parts pass on every hit.
                monDirector.SendMessage("recReaction_Unit", reactInfo, SendMessageOptions.DontRequireReceiver);
            }
            // The pair is recorded after every handled call, even one that was blocked, which
            // keeps later touches of the same attacker filtered.
            lastAtkNode = reactInfo.attackerWeaponNode;
            monDirector.monDamageControl.TrEnter(HpIndex, lastAtkNode, transform);
        }
    }

    /// <summary>
    /// Moves the part between IndexHp2MonExtend lists after the frame ends; the list for the new
    /// non-negative index must already exist. Going through the HpIndex setter means a negative
    /// hpIndexAfter also disables damage on this part.
    /// </summary>
    private IEnumerator delayChangeIndex() {
        yield return new WaitForEndOfFrame();
        monDirector.monDamageControl.IndexHp2MonExtend[HpIndex].Remove(this);
        HpIndex = hpIndexAfter;

        if (HpIndex >= 0) {
            monDirector.monDamageControl.IndexHp2MonExtend[HpIndex].Add(this);
        }

        if (EnableOtherColliderAfterBreak == true) {
            for (int i = 0; i < EnableOther.Length; i++) {
                EnableOther[i].CurrentRecDamage = true;
            }
        }

        if (EnableMainColliderAfterBreak == true) {
            monDirector.monDamageControl.useBaseColliderCastDamage = true;
        }
    }

    public void Stript(Vector3 Dir) {
        // Runs at most once, because isBreak is set below, and only when breaking is allowed.
        if (isBreak == false && canBeBreake) {

            // One material is shared by all debris; with bounciness 0 and Multiply combining,
            // pieces never bounce off anything.
            physMat = new PhysicMaterial();
            physMat.bounciness = 0;
            physMat.bounceCombine = PhysicMaterialCombine.Multiply;
            physMat.dynamicFriction = 10;
            List<GameObject> delayFadeObj = new List<GameObject>();

            // Mesh choice comes in order: per-slot meshes from ArmorRemainMesh, then meshes taken
            // from ArmorRemain objects, and otherwise the armor is destroyed. The arrays are read
            // by ArmorNode index, so each needs at least as many entries as ArmorNode.
            if (ArmorRemainMesh.Length > 0) {
                for (int i = 0; i < ArmorNode.Length; i++) {
                    ArmorNode[i].GetComponent<MeshFilter>().mesh = ArmorRemainMesh[i];

                    esw = ArmorNode[i].AddComponent<EffectSwapShader>();
                }
                
            } else if (ArmorRemain.Length > 0) {
                for (int i = 0; i < ArmorNode.Length; i++) {
                    ArmorNode[i].GetComponent<MeshFilter>().mesh = ArmorRemain[i].GetComponent<MeshFilter>().mesh;

                    esw = ArmorNode[i].AddComponent<EffectSwapShader>();
                }
            } else if (ArmorRemain.Length == 0 &&  ArmorRemainMesh.Length == 0) {
                foreach (GameObject item in ArmorNode) {
                    Destroy(item);

                    // An empty currentArmor stops LateUpdate from touching the destroyed objects.
                    currentArmor = new GameObject[0];
                }
            }

            for (int i = 0; i < ArmorBreak.Length; i++) {
                GameObject item = Instantiate(ArmorBreak[i], transform.position, transform.rotation) as GameObject;

                Collider itemC = item.GetComponent<Collider>();
                Rigidbody itemR = item.GetComponent<Rigidbody>();
                itemR.useGravity = true;
                itemC.isTrigger = false;
                // The direction is the hit direction tilted up by 0.1 to 3, scaled to
                // ArmorBreakForce times 0.9 to 1.1. For example, Dir (1,0,0) with up 1, force 10
                // and factor 1 gives about (7.07,7.07,0).
                Vector3 Vel = (Dir.normalized + Vector3.up * UnityEngine.Random.Range(0.1f, 3f))
                    .normalized * monDirector.monDamageControl.ArmorBreakForce * UnityEngine.Random.Range(0.9f, 1.1f);
                
                itemC.material = physMat;

                // A threshold of zero keeps the debris from going to sleep, so drag and torque
                // keep acting on it.
                itemR.sleepThreshold = 0;
                itemR.angularDrag = 1;
                itemR.drag = 1;
                itemR.AddForce(Vel, ForceMode.Impulse);
                itemR.AddTorque(Vel);

                delayFadeObj.Add(item);
            }
            isBreak = true;

            StartCoroutine(FadeArmor(delayFadeObj.ToArray()));
            // Changing the index is deferred so hits handled in this frame still use the old
            // index.
            StartCoroutine(delayChangeIndex());
        }
    }

	public void FadeArmor() {
        
	}

	public void Recover() {
		
	}

    EffectShaderFloat esf;
    EffectSwapShader esw;

	/// <summary>
	/// After 3 seconds, each debris piece gets fade and shader-swap components for the monster
	/// alpha shaders. After 10 more seconds, 13 in total, the pieces are destroyed.
	/// </summary>
	public IEnumerator FadeArmor(GameObject[] FadeItem) {
        
        yield return new WaitForSeconds(3);

        foreach (GameObject item in FadeItem) {
            esf = item.AddComponent<EffectShaderFloat>();
            esf.blendSpeed = 0.5f;

            esw = item.AddComponent<EffectSwapShader>();
            esw.shaderOpaque = Client.shaMonster_AlphaTest;
            esw.shaderTransparent = Client.shaMonster_AlphaBlend;
        }


        yield return new WaitForSeconds(10);
        foreach (GameObject item in FadeItem) {
            Destroy(item);
        }
    }

	public Vector3 getDamageRandomPos() {
		return DisplayDamagePoint.getDamagePoint(this);
	}

	/// <summary>
	/// Copies the CapsuleCollider's center and radius, which getDamagePoint uses when ShowPoint is
	/// this part's own transform.
	/// </summary>
	public void setCenterRadius() {
		localCenter = transform.GetComponent<CapsuleCollider>().center;
		CollinderRadius = transform.GetComponent<CapsuleCollider>().radius;
	}

	[Serializable]
	public class ExtendCtrl_View {
		/// <summary>
		/// Serializable grouping of extend nodes with their hit type and HP index.
		/// </summary>
		public ExtendType exType = ExtendType.MultiHit;
		public MonDamageExtendControl[] exNode;
		public int HpIndex = 0;

		public ExtendCtrl_View(ExtendType nExType, MonDamageExtendControl[] nExNode, int nHpIndex) {
			exType = nExType;
			exNode = nExNode;
			HpIndex = nHpIndex;
		}
	}

    public enum ExtendType {
        SingleHit,
        MultiHit
    }

    /// <summary>
    /// Only colliders on the "Damage" layer count. A skill child trigger is resolved to its
    /// SkillBulletTran, so the key can match the attacker node recorded for the skill.
    /// </summary>
    public void OnTriggerExit(Collider c) {
        if (CanRecDamage && c.gameObject.layer == LayerMask.NameToLayer("Damage")) {
            Transform enterTran;

            if (c.GetComponent<SkillChildTrigger>()) {
                enterTran = c.GetComponent<SkillChildTrigger>().SkillBulletTran;
            } else {
                enterTran = c.transform;
            }
            // A negative index has no pair list to update, so it is skipped.
            if (HpIndex >= 0) {
                if (monDirector.monDamageControl.TrCheck(HpIndex, enterTran, transform)) {
                    monDirector.monDamageControl.TrExit(HpIndex, enterTran, transform);
                }
            }
        }
    }
}
