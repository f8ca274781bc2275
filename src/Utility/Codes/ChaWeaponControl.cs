/*
 * Turns a held weapon's collider into a source of damage. On each Update, for right- or left-hand
 * grabs with applyDamage set, the Rigidbody's collision detection follows the animation's damage
 * trigger, and each new damage window increments subDamageHit. Trigger contacts during an action
 * are sent as ReactionInfo messages to monsters, creatures, props, or characters of another team,
 * each with a fresh callbackId. Replies come back through recReaction_UnitBack or
 * recReaction_PropBack, and only a reply matching the latest id applies damage through the
 * director, and only for players and mercenaries.
 */
using UnityEngine;

[AddComponentMenu("BlastBreaker/Unit/Character/Weapon Control")]
public class ChaWeaponControl : MonoBehaviour
{
    public ChaDirector chaDirector;
    public Weapon.grabTypes grabType = Weapon.grabTypes.Empty;

    /// <summary>
    /// Incremented before every reaction message; replies are matched against it.
    /// </summary>
    private int callbackId;

    // Damage #
    public bool applyDamage;
    /// <summary>
    /// -1 means no damage window has opened yet; the first window makes it 0.
    /// </summary>
    public int subDamageHit = -1;
    public GameObject frontControlObj;
    private Rigidbody rigid;

    void Start()
    {
        // Update and ResetSubDamageHit use this Rigidbody, so the weapon object needs one.
        rigid = GetComponent<Rigidbody>();
    }

    void Update()
    {
        if (chaDirector.isReady)
        {
            if (grabType == Weapon.grabTypes.RightHand)
            {
                if (applyDamage)
                {
                    bool clipRDamageTrigger = chaDirector.chaAnimation.getClipRDamageTrigger();

                    // Acting only on a change gives edge detection, so subDamageHit rises once per
                    // window rather than once per frame: -1 becomes 0 on the first swing and 1 on
                    // the second.
                    if (rigid.detectCollisions != clipRDamageTrigger)
                    {
                        if (clipRDamageTrigger)
                        {
                            subDamageHit++;
                        }
                        rigid.detectCollisions = clipRDamageTrigger;
                    }
                }
            }
            else if (grabType == Weapon.grabTypes.LeftHand)
            {
                if (applyDamage)
                {
                    bool clipLDamageTrigger = chaDirector.chaAnimation.getClipLDamageTrigger();
                    if (rigid.detectCollisions != clipLDamageTrigger)
                    {
                        if (clipLDamageTrigger)
                        {
                            subDamageHit++;
                        }
                        rigid.detectCollisions = clipLDamageTrigger;
                    }
                }
            }
        }
    }

    void OnTriggerEnter(Collider targetCollider)
    {
        TriggerEnter(targetCollider);
    }

    void recTriggerEnter(Collider targetCollider)
    {
    }

    public void ResetSubDamageHit()
    {
        // Returns to the no-window value and turns collisions off, so the next damage trigger
        // counts as a new window.
        subDamageHit = -1;

        if (applyDamage)
        {
            rigid.detectCollisions = false;
        }
    }

    void TriggerEnter(Collider targetCollider)
    {
        // Targets whose instance ID is already in the director's damageControlList are skipped,
        // and nothing is sent unless this weapon applies damage and the director is acting.
        if (!chaDirector.damageControlList.Contains(targetCollider.gameObject.GetInstanceID()) && applyDamage && chaDirector.isActing)
        {
            #region Monster or Creature.
            if (targetCollider.CompareTag("Monster") || targetCollider.CompareTag("Creature"))
            {
                callbackId++;
                // DontRequireReceiver lets the message go to objects that have no recReaction_Unit
                // handler without raising an error.
                targetCollider.SendMessage("recReaction_Unit",
                    new Action.ReactionInfo
                    (
                        callbackId,
                        chaDirector.transform,
                        transform,// Attacker node for damage effct.
                        targetCollider.transform,// Local target node.
                        true,
                        0,
                        targetCollider.gameObject.GetInstanceID(),
                        0,
                        true,
                        subDamageHit + 0
                    ), SendMessageOptions.DontRequireReceiver);
            }
            #endregion
            #region Prop.
            else if (targetCollider.CompareTag("Prop"))
            {
                callbackId++;
                targetCollider.SendMessage("recReaction_Prop", 
                    new Action.ReactionInfo
                    (
                        callbackId,
                        chaDirector.transform,
                        transform,// Attacker node for damage effct.
                        targetCollider.transform,// Local target node.
                        true,
                        0,
                        targetCollider.gameObject.GetInstanceID(),
                        0, // CollisionFlag for other body element.
                        true,
                        subDamageHit + 0
                    ),
                SendMessageOptions.DontRequireReceiver);
            }
            #endregion
            #region Character.
            else if (targetCollider.CompareTag("Player") || targetCollider.CompareTag("Character"))
            {
                // A character is only hit when its collider's object carries a ChaDirector and
                // belongs to another team.
                if (targetCollider.GetComponent<ChaDirector>() != null)
                {
                    if (targetCollider.GetComponent<ChaDirector>().team != chaDirector.team)
                    {
                        DebugX.Log("Hit Character Tag:" + targetCollider.tag + " Team:" + targetCollider.GetComponent<ChaDirector>().team);
                        callbackId++;
                        targetCollider.SendMessage("recReaction_Unit",
                            new Action.ReactionInfo
                            (
                                callbackId,
                                chaDirector.transform,
                                transform,// Attacker node for damage effct.
                                targetCollider.transform,// Local target node.
                                true, // Damage able.
                                0,// Damage Apply.
                                targetCollider.gameObject.GetInstanceID(),
                                0,
                                true,
                                subDamageHit + 0
                                ), SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
            #endregion
        }
    }

    void recReaction_UnitBack(Action.ReactionInfo reactInfo)
    {
        // A reply whose id differs from the latest one sent is ignored, so it only applies if no
        // newer message has gone out since.
        if (reactInfo.callbackId == callbackId)
        {
            #region Player.
            if (chaDirector.isPlayer || chaDirector.isMercenary)
            {
                // Only players and mercenaries apply the damage locally, using the collider on the
                // reacting node.
                chaDirector.actApplyDamage(
                    reactInfo.reactorNode.GetComponent<Collider>(),
                    reactInfo.damageApply,
                    reactInfo.damageOnPartIndex,
                    reactInfo.damageOnPartInstanceID,
                    reactInfo.reactorCollisionFlag,
                    reactInfo.hit
                    );
            }
            #endregion
        }
    }

    void recReaction_PropBack(Action.ReactionInfo reactInfo)
    {
        if (reactInfo.callbackId == callbackId)
        {
            #region Player apply takeDamage() to propDamageControl().
            if (chaDirector.isPlayer || chaDirector.isMercenary)
            {
                chaDirector.actApplyDamage(
                    reactInfo.reactorNode.GetComponent<Collider>(),
                    reactInfo.damageApply,
                    reactInfo.damageOnPartIndex,
                    reactInfo.damageOnPartInstanceID,
                    reactInfo.reactorCollisionFlag,
                    reactInfo.hit
                    );
            }
            #endregion
        }
    }

    public void createDamageTrigger(Vector3 triggerCenter, float triggerRadius, float triggerHeight)
    {
        CapsuleCollider addComponent = transform.gameObject.AddComponent(typeof(CapsuleCollider)) as CapsuleCollider;
        addComponent.isTrigger = true;
        addComponent.center = triggerCenter;
        addComponent.radius = triggerRadius;
        addComponent.height = triggerHeight;
        // Direction 2 aligns the capsule with the local Z axis; each call adds another trigger
        // collider to this object.
        addComponent.direction = 2;// Z.
    }

    void recReaction_PropLocal(PropDamageControl propTarget)
    {
        // Counts only while the director is acting, and passes this weapon's transform to the
        // prop.
        if (chaDirector.isActing)
        {
            // Player apply takeDamage() to propDamageControl().
            propTarget.recApplyDamage(transform);
        }
    }
}
