/*
 * Lets a prop react to contact and hits. In Local mode, anything touching it by trigger or
 * collision is sent recReaction_PropLocal with this component. In Global mode, an incoming
 * recReaction_Prop spawns the damage effect toward the attacker's weapon node.
 */
using UnityEngine;

public class PropDamageControl : MonoBehaviour
{
	public enum modes{Global,Local};
	public modes mode;
	public GameObject damageEffect;
	public float damageLifeTime;

	void Start (){
	}

	void Update (){
	}

	void OnTriggerEnter(Collider otherCollider)
	{
		if(mode == modes.Local) otherCollider.transform.SendMessage("recReaction_PropLocal", this, SendMessageOptions.DontRequireReceiver);
	}

	void OnCollisionEnter(Collision otherCollision)
	{
		if(mode == modes.Local) otherCollision.transform.SendMessage("recReaction_PropLocal", this, SendMessageOptions.DontRequireReceiver);
	}

	// A Global prop's hit, sent by the attacker as "recReaction_Prop".
	void recReaction_Prop(Action.ReactionInfo reactInfo)
	{
		if(mode == modes.Global) recApplyDamage(reactInfo.attackerWeaponNode);
	}

	/// <summary>
	/// Places the effect at the prop's x and z but at the attack node's height. It faces the
	/// direction toward the attack node after VectorX.ClampYtoZero and normalizing, and is parented
	/// under ClientManager.EffectRoot.
	/// </summary>
	public void recApplyDamage(Transform attackNode)
	{
		var direction =  VectorX.ClampYtoZero(attackNode.position - transform.position).normalized;
		var effect = Instantiate(damageEffect, new Vector3(transform.position.x, attackNode.position.y, transform.position.z), Quaternion.LookRotation(direction, Vector3.up)) as GameObject;
		effect.SetActive(true);
		effect.transform.parent = ClientManager.EffectRoot;
		// A damageLifeTime of zero or less leaves the effect alive.
		if(damageLifeTime > 0) Destroy(effect, damageLifeTime);
	}
}
