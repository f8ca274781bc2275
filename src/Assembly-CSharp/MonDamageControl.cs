/*
 * Records, for each HP index, which attacker and receiver transform pairs are currently touching a
 * monster's damage parts, stored in IndexHpTrStay as strings of the form "attackerID#receiverID".
 * Extend parts call TrEnter after handling a hit, call TrExit when the attacker leaves, and call
 * TrCheck to decide whether a hit is a repeat. For SingleHit indices, a coroutine also clears the
 * pair once the attacker's rigidbody stops detecting collisions. IndexHpTrStay and IndexHpType
 * must already hold an entry for an index before any of these methods use it, because they read
 * the dictionaries directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

[AddComponentMenu("BlastBreaker/Unit/Monster/DamageControl")]
public class MonDamageControl: MonoBehaviour
{
	public bool useBaseCollider = true;
	public bool useBaseColliderCastDamage = true;
	public MonDamageExtendControl[] ExtendNode;
	public Dictionary<int, List<MonDamageExtendControl>> IndexHp2MonExtend = new Dictionary<int, List<MonDamageExtendControl>>();
    public Dictionary<int, MonDamageExtendControl.ExtendType> IndexHpType = new Dictionary<int, MonDamageExtendControl.ExtendType>();
    public Dictionary<int, List<String>> IndexHpTrStay = new Dictionary<int, List<String>>();

	public MonDirector mondirector;
	// Use this for initialization
	void Awake () {
		mondirector = transform.GetComponent<MonDirector>();
	}
	
	// Update is called once per frame
	void Update () {

	}
	public void ChangeLayer(){
		foreach(MonDamageExtendControl extNode in ExtendNode){
			// Copies the director's layer and tag onto every extend node, so the parts collide and
			// are filtered like the monster body.
			extNode.gameObject.layer = mondirector.gameObject.layer;
			extNode.gameObject.tag = mondirector.gameObject.tag;
		}
	}

    public float ArmorBreakForce;

    public void TrEnter(int index, Transform AtkTr, Transform recAtkTr) {
        // The key joins the two instance IDs: attacker 120 and receiver -40 give "120#-40". Add
        // does not check for duplicates, and each Remove takes out only one copy.
        IndexHpTrStay[index].Add(AtkTr.GetInstanceID() + "#" + recAtkTr.GetInstanceID());
        
        if (IndexHpType[index] == MonDamageExtendControl.ExtendType.SingleHit) {
            StartCoroutine(checkTrExitByDisable(index, AtkTr, recAtkTr));
        }
    }

    public IEnumerator checkTrExitByDisable(int index, Transform AtkTr, Transform recAtkTr) {
        Rigidbody rigidBall = AtkTr.GetComponent<Rigidbody>();

        if (rigidBall != null) {
            // Runs once per physics step while the pair is still recorded and the rigidbody exists
            // with collisions on; a destroyed Rigidbody compares equal to null in Unity, which
            // also ends the loop.
            while (TrCheck(index, AtkTr, recAtkTr) && (rigidBall != null && rigidBall.detectCollisions == true)) {
                yield return new WaitForFixedUpdate();
            }
            if (TrCheck(index, AtkTr, recAtkTr)) {
                IndexHpTrStay[index].Remove(AtkTr.GetInstanceID() + "#" + recAtkTr.GetInstanceID());
            }
        }
    }

    public void TrExit(int index, Transform AtkTr, Transform recAtkTr) {
        IndexHpTrStay[index].Remove(AtkTr.GetInstanceID() + "#" + recAtkTr.GetInstanceID());
    }

    public bool TrCheck(int index, Transform AtkTr, Transform recAtkTr) {
        return IndexHpTrStay[index].Contains(AtkTr.GetInstanceID() + "#" + recAtkTr.GetInstanceID());
    }

    public bool TrCheck(int index, Transform AtkTr) {
        bool b = false;
        // Compares only the attacker part before '#', so a pair with any receiver of this index
        // counts; attacker 120 matches both "120#-40" and "120#77".
        IndexHpTrStay[index].ForEach(s => { if (s.Split('#')[0] == AtkTr.GetInstanceID().ToString()) { b = true; } });
        return b;
    }

}
