/*
 * Obstruction trigger placed under a unit. On start it walks up its parents to find the owning
 * character or monster director. While enabled, every trigger enter or stay reports the other
 * collider's UnitObstruct to that owner, and Prop types report nothing.
 */
using UnityEngine;

public class UnitObstruct : MonoBehaviour{
	public	UnitDirector.types		unitType		= UnitDirector.types.Character;
	public	MonDirector				monster			= null;
	public	ChaDirector				character		= null;
	public	bool					enable			= true;
	
	public	bool					obstOnAtk		= true;
	public	bool					obstOnMove		= true;
	public	bool					obstOnJump		= false;

	public	Rigidbody				rigid			= null;
	
	private void	Start()
	{
		rigid						= GetComponent<Rigidbody>();
		Transform	tempTransform	= this.transform;
		
		// Checking starts at the parent, so a director on this same object is never found. The
		// search stops at the nearest ancestor with the matching director, and a monster reference
		// that is already set is kept.
		while( tempTransform.parent != null )
		{
			tempTransform			= tempTransform.parent;
			if( unitType == UnitDirector.types.Character )
			{
				if(tempTransform.GetComponent<ChaDirector>())
				{
					character		= tempTransform.GetComponent<ChaDirector>();
					break;
				}
			}
			else if( unitType == UnitDirector.types.Monster && tempTransform.GetComponent<MonDirector>())
			{
				if( this.monster == null ) this.monster		= tempTransform.GetComponent<MonDirector>();
				break;
			}
		}
	}
	
	void	OnTriggerEnter(Collider otherCollider)
	{
		OnTriggerApply(otherCollider);
	}
	
	void	OnTriggerStay(Collider otherCollider)
	{
		OnTriggerApply(otherCollider);
	}
	
	/// <summary>
	/// Because stay also calls here, the owner is notified every physics step while the colliders
	/// overlap. The argument is null when the other object has no UnitObstruct.
	/// </summary>
	void	OnTriggerApply(Collider otherCollider)
	{
		if( enable )
		{
			if( this.unitType == UnitDirector.types.Character )
				character.recMessageObstruct(otherCollider.GetComponent<UnitObstruct>());
			else if( this.unitType == UnitDirector.types.Monster )
				monster.recMessageObstruct(otherCollider.GetComponent<UnitObstruct>());
			else if( this.unitType == UnitDirector.types.Prop )
			{	//	阻む 障害 モノ
			}
		}
	}
}
