/*
 * Turns a monster's hand-held weapon into a hit detector. Update turns rigidbody collision
 * detection on or off to follow the director's damage trigger for the matching hand. While the
 * monster is acting or charging, OnTriggerEnter sends a reaction message to units and props that
 * it touches. Each message carries a new callbackId, and the matching reply methods accept only
 * the latest id. An accepted reply applies damage through the director, updates the hit counters,
 * which reset after a 1-second gap, and can fire the action's on-hit reaction.
 */
using UnityEngine;

[AddComponentMenu("BlastBreaker/Unit/Monster/WeaponControl")]
public class MonWeaponControl : MonoBehaviour 
{
	public MonDirector monDirector;
	public Weapon.grabTypes grabType = Weapon.grabTypes.Empty;
    /// <summary>
    /// Goes up by one on each message sent. A reply counts only if it carries the current value, so
    /// a reply to an earlier send that arrives after a newer send is dropped.
    /// </summary>
    private int callbackId;
	private Rigidbody myRigidbody;
	
	
	
	void Start(){
		myRigidbody = GetComponent<Rigidbody>();
		IgnorSelfCollider();
	}
	
	void Update(){
		
		// The toggle is applied only once the director is ready; until then detectCollisions keeps
		// its last value.
		if(monDirector.isReady){
			//damageTrigger is collider's enabled.
			if(grabType == Weapon.grabTypes.RightHand){
				myRigidbody.detectCollisions = monDirector.getClipRDamageTrigger();
			}
			else if(grabType == Weapon.grabTypes.LeftHand){
				myRigidbody.detectCollisions = monDirector.getClipLDamageTrigger();
			}
		}

	}
	

	private int targetInstID;
	void OnTriggerEnter(Collider targetCollider){
		if(monDirector.isActing || monDirector.isCharging){
			targetInstID = targetCollider.gameObject.GetInstanceID();
			if(targetCollider.CompareTag("Player") || targetCollider.CompareTag("Character")){
				// A unit already in the director's damageControlList gets no message. Props have
				// no such check.
				if(!monDirector.damageControlList.Contains(targetInstID)){
                    callbackId++;
					// DontRequireReceiver makes the send do nothing if the target has no
					// recReaction_Unit handler.
					targetCollider.SendMessage("recReaction_Unit", new Action.ReactionInfo(callbackId, monDirector.transform, transform, targetCollider.transform,true,0,targetInstID,CollisionFlags.None,true,-1), SendMessageOptions.DontRequireReceiver);
				}
			}
			else if(targetCollider.CompareTag("Prop")){
                callbackId++;
				targetCollider.SendMessage("recReaction_Prop", new Action.ReactionInfo(callbackId, monDirector.transform, transform, targetCollider.transform, true, 0, targetInstID, CollisionFlags.None, true, -1), SendMessageOptions.DontRequireReceiver);
			}
		}
	}
    /// <summary>
    /// 接到Enemy,Actor的回傳; 
    /// 附註: GroundCollider的回傳由monDirector直接偵測, MonSkill不用處理。
    /// </summary>
    void recReaction_UnitBack(Action.ReactionInfo reactInfo)
    {
        if (reactInfo.callbackId == callbackId)
        {
            monDirector.atkApplyDamage(reactInfo.reactorNode.GetComponent<Collider>(), reactInfo.damageApply, reactInfo);
            monDirector.monStats.DoAHit = true;
            //以1秒為HitCount檢查時間，記數器加一。
            if ((Time.time - monDirector.monStats.DoHitLastTime) <= 1f)
            {
                monDirector.monStats.DoHitCount += 1;
                monDirector.monStats.DoHitLastTime = Time.time;
            }
            else
            {
                monDirector.monStats.DoHitCount = 1;
                monDirector.monStats.DoHitLastTime = Time.time;
            }
            // The same 1-second count is kept separately for the current action in MonAtk.
            if ((Time.time - monDirector.monStats.MonAtk[monDirector.actCurrent_Key].DoHitLastime) <= 1f)
            {
                monDirector.monStats.MonAtk[monDirector.actCurrent_Key].DoHitCount += 1;
                monDirector.monStats.MonAtk[monDirector.actCurrent_Key].DoHitLastime = Time.time;
            }
            else
            {
                monDirector.monStats.MonAtk[monDirector.actCurrent_Key].DoHitCount = 1;
                monDirector.monStats.MonAtk[monDirector.actCurrent_Key].DoHitLastime = Time.time;
            }
            //如果haveReact, 並且是OnHit 並且達到目標數, 就ReactionApply
            if (monDirector.actData.haveReact && monDirector.actData.Reaction_Event == Action.reactionEvent.OnHit)
            {
                if (reactInfo.reactorNode.CompareTag("Player") || reactInfo.reactorNode.CompareTag("Character")){
                    // Equality makes the reaction fire once, when the streak reaches exactly
                    // Reaction_OnHit. Later hits in the same streak do not fire it again.
                    if (monDirector.monStats.MonAtk[monDirector.actCurrent_Key].DoHitCount == monDirector.actData.Reaction_OnHit)
                    {
                        monDirector.reactionApply();
                    }
                }
            }
        }
    }
    void recReaction_PropBack(Action.ReactionInfo reactInfo)
    {
        if (reactInfo.callbackId == callbackId)
        {
            monDirector.atkApplyDamage(reactInfo.reactorNode.GetComponent<Collider>(), reactInfo.damageApply, reactInfo);
            monDirector.monStats.DoAHit = true;
            if ((Time.time - monDirector.monStats.DoHitLastTime) <= 1f)
            {
                monDirector.monStats.DoHitCount += 1;
                monDirector.monStats.DoHitLastTime = Time.time;
            }
            else
            {
                monDirector.monStats.DoHitCount = 1;
                monDirector.monStats.DoHitLastTime = Time.time;
            }
            if ((Time.time - monDirector.monStats.MonAtk[monDirector.actCurrent_Key].DoHitLastime) <= 1f)
            {
                monDirector.monStats.MonAtk[monDirector.actCurrent_Key].DoHitCount += 1;
                monDirector.monStats.MonAtk[monDirector.actCurrent_Key].DoHitLastime = Time.time;
            }
            else
            {
                monDirector.monStats.MonAtk[monDirector.actCurrent_Key].DoHitCount = 1;
                monDirector.monStats.MonAtk[monDirector.actCurrent_Key].DoHitLastime = Time.time;
            }
            // For props the check is Reaction_Type rather than haveReact, and the reactor's tag is
            // not checked.
            if (monDirector.actData.Reaction_Type != Action.reactionType.None)
            {
                if (monDirector.actData.Reaction_Event == Action.reactionEvent.OnHit)
                {
                    if (monDirector.monStats.MonAtk[monDirector.actCurrent_Key].DoHitCount == monDirector.actData.Reaction_OnHit)
                    {
                        monDirector.reactionApply();
                    }
                }
            }
        }
    }
    //IgnorSelfCollider
	void IgnorSelfCollider(){
		// Stops the weapon's collider from hitting each damage-extend collider belonging to the
		// same monster.
		foreach(MonDamageExtendControl dmgNode in monDirector.monDamageControl.ExtendNode){
			Physics.IgnoreCollision(GetComponent<Collider>(),dmgNode.GetComponent<Collider>(),true);
		}
	}
}
