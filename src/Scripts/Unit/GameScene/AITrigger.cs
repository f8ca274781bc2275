/*
 * Turns an inspector-configured trigger volume into movement orders for monsters. On enter it can
 * roll a random move, packs the current settings into sendData, and sends them through recTrigger
 * if the collider has a MonDirector arriving from an allowed side. With reSendOnStay it also
 * records the collider's position and entry time and repeats the message every reSendTime seconds
 * while the collider stays. On exit it sends recTriggerEnableAtk when attacks are disabled, then
 * recTriggerDisable.
 */
using UnityEngine;
using System.Collections.Generic;

public class AITrigger : MonoBehaviour {

	// Trigger Types
	public enum EnterTypes
	{
		Both,
		FromLeftOnly,
		FromRightOnly,
	}
	
	public enum MoveTypes
	{
		None = -1,
		StopMove = 0,
		MoveL = 1,
		MoveR = 2,
	}

	public enum RandomMoveTypes{
		MoveNone = 1,
		Move_L = 2,
		Move_R = 3,
		Jump =  4,
		Jump_L =  5,
		Jump_R =  6,
		PassDown = 7,
		PassDown_L = 8,
		PassDown_R =  9,
		StopMove =  10,
	}
	
	// Class: TriggerData for send message
	public class TriggerData
	{
		public bool Jump;
		public bool PassFloor;
		public bool isStruckTrigger;
		public MoveTypes MoveType = MoveTypes.None;

		public float MoveRange;
		public float MoveAddForce;
		public AnimationCurve MoveAddForceCurve;

		public bool DisableAtk;
		public bool isMovingMax;
		public bool isFlyThrough;

		public List<MonAI.States> TrigWhen = new List<MonAI.States>();
		
		public TriggerData()
		{
			this.Jump = false;
			this.PassFloor = false;
			this.MoveType = MoveTypes.None;
			this.MoveRange = 0f;
			this.MoveAddForce = 0f;
			
			this.DisableAtk = false;
			this.isMovingMax = false;
			this.isFlyThrough = false;
			this.isStruckTrigger = false;
		}
		
		public TriggerData(bool newJump, bool newPassFloor, MoveTypes newMoveType, float newMoveRange, float newMoveAddForce, bool newDisableAtk, bool newIsMovingMax, bool newIsFlyThrough, bool newStruckTrigger,List<MonAI.States> nTrigWhen, AnimationCurve nMoveAddForceCurve)
		{
			this.Jump = newJump;
			this.PassFloor = newPassFloor;
			this.MoveType = newMoveType;
			this.MoveRange = newMoveRange;
			this.MoveAddForce = newMoveAddForce;
			this.DisableAtk = newDisableAtk;
			this.isMovingMax = newIsMovingMax;
			this.isFlyThrough = newIsFlyThrough;
			this.isStruckTrigger = newStruckTrigger;
			this.TrigWhen = nTrigWhen;
			this.MoveAddForceCurve = nMoveAddForceCurve;
		}

		public void setTriggerData(bool newJump, bool newPassFloor, MoveTypes newMoveType, float newMoveRange,float newMoveAddForce, bool newDisableAtk, bool newIsMovingMax, bool newIsFlyThrough, bool newStruckTrigger, List<MonAI.States> nTrigWhen, AnimationCurve nMoveAddForceCurve) 
		{
			this.Jump = newJump;
			this.PassFloor = newPassFloor;
			this.MoveType = newMoveType;
			this.MoveRange = newMoveRange;
			this.MoveAddForce = newMoveAddForce;
			this.DisableAtk = newDisableAtk;
			this.isMovingMax = newIsMovingMax;
			this.isFlyThrough = newIsFlyThrough;
			this.isStruckTrigger = newStruckTrigger;
			this.TrigWhen = nTrigWhen;
			this.MoveAddForceCurve = nMoveAddForceCurve;
			
		}
	}
	
	// Variable: Inspector Settings
	public bool Jump;
	public bool PassFloor;
	public bool isStruckTrigger;
	public MoveTypes MoveType = MoveTypes.None;
	public EnterTypes EnterType;
	public float MoveRange;
	public float MoveAddForce;
	public AnimationCurve MoveAddForceCurve;
	public bool DisableAtk;
	public bool isMovingMax;
	public bool isFlyThrough;

	public bool RandomMove;
	public bool reSendOnStay;

	public float reSendTime = 2;
	public Dictionary<Collider, Vector4> stayCollider = new Dictionary<Collider, Vector4> ();
	
	public List<RandomMoveTypes> RandomMoveList = new List<RandomMoveTypes>();
	
	public List<MonAI.States> TrigWhen = new List<MonAI.States>();
	
	public TriggerData sendData = new TriggerData();
	
	void OnTriggerEnter(Collider monster) {
		// An entry is drawn uniformly from RandomMoveList, since the int upper bound of
		// Random.Range is exclusive; an empty list gives MoveNone. The roll overwrites this
		// component's MoveType, Jump and PassFloor, replacing the inspector settings.
		if (RandomMove) {
			SetRandomMoveData((RandomMoveList.Count <= 0) ? RandomMoveTypes.MoveNone : RandomMoveList[UnityEngine.Random.Range (0, RandomMoveList.Count)]);
		}
		sendData.setTriggerData(Jump, PassFloor, MoveType, MoveRange, MoveAddForce, DisableAtk, isMovingMax, isFlyThrough , isStruckTrigger , TrigWhen,MoveAddForceCurve);
		if(checkEnterType(monster.GetComponent<MonDirector>(), monster.transform.position))
			monster.SendMessage("recTrigger", sendData, SendMessageOptions.DontRequireReceiver);

		// Position and time are recorded even when the side check failed, so a collider that
		// entered from the wrong side is checked again while it stays.
		if (reSendOnStay) {
			if( stayCollider.ContainsKey(monster))
				stayCollider[monster] = new Vector4(monster.transform.position.x , monster.transform.position.y
				                           ,monster.transform.position.z ,Time.time);
			else
				stayCollider.Add(monster, new Vector4(monster.transform.position.x , monster.transform.position.y
				                                      ,monster.transform.position.z ,Time.time));
			// Keys that compare equal to null, as destroyed Unity objects do, are pruned only
			// here, on enter.
			stayCollider.RemoveAll((k,v) => k==null);
		}
	}

	void OnTriggerStay(Collider monster) {

		if( reSendOnStay && stayCollider.ContainsKey(monster))
		{
			// With reSendTime 2 and entry at time 10, resends fire on the first stay frames at or
			// after 12, then 14, and so on. w is reset to the resend time and the stored position
			// is kept.
			if( Time.time >= stayCollider[monster].w + reSendTime){
				stayCollider[monster] =  new Vector4(stayCollider[monster].x , stayCollider[monster].y
				                                      ,stayCollider[monster].z ,Time.time);
				if( checkEnterType(monster.GetComponent<MonDirector>(), stayCollider[monster]))
					monster.SendMessage("recTrigger", sendData, SendMessageOptions.DontRequireReceiver);
			}
		}

	}
	
	void OnTriggerExit(Collider monster) {
		// Exit messages go to every collider that leaves, without the side or MonDirector checks
		// used on enter.
		if(DisableAtk)
			monster.SendMessage("recTriggerEnableAtk", SendMessageOptions.DontRequireReceiver);
		
		monster.SendMessage("recTriggerDisable", SendMessageOptions.DontRequireReceiver);
	}
	
	private bool checkEnterType( MonDirector MonData,Vector3 Pos ) {
		
		bool EnterPass = false;

		// A null MonData fails and Both always passes. The one-sided modes test the sign of the
		// monster's move direction dotted with the DirectionYtoZero result, and a dot of exactly 0
		// fails both.
		if (MonData != null) {
			switch (EnterType) {
			
			case EnterTypes.Both:
				EnterPass = true;
				break;
			
			case EnterTypes.FromLeftOnly:
			
				if( Vector3.Dot(MonData.moveWorldDirection, this.transform.position.DirectionYtoZero(MonData.transform.position) ) < 0 ) {
					EnterPass = true;
				}
			
				break;
			
			case EnterTypes.FromRightOnly:
			
				if( Vector3.Dot(MonData.moveWorldDirection, this.transform.position.DirectionYtoZero(MonData.transform.position) ) > 0 ) {
					EnterPass = true;
				}
			
				break;
			}
		}
		return EnterPass;
	}
	
	// Function: Set Trigger Data
	private void SetRandomMoveData(RandomMoveTypes command){
		// Plain moves set neither flag, Jump variants set Jump, and PassDown variants set
		// PassFloor. The unsuffixed Jump and PassDown use StopMove, while _L and _R use MoveL and
		// MoveR.
		switch (command) {
			case RandomMoveTypes.MoveNone:
				MoveType = MoveTypes.None;
				Jump = false;
				PassFloor = false;
				break;
			case RandomMoveTypes.Move_L:
				MoveType = MoveTypes.MoveL;
				Jump = false;
				PassFloor = false;
				break;
			case RandomMoveTypes.Move_R:
				MoveType = MoveTypes.MoveR;
				Jump = false;
				PassFloor = false;
				break;
			case RandomMoveTypes.Jump:
				MoveType = MoveTypes.StopMove;
				Jump = true;
				PassFloor = false;
				break;
			case RandomMoveTypes.Jump_L:
				MoveType = MoveTypes.MoveL;
				Jump = true;
				PassFloor = false;
				break;
			case RandomMoveTypes.Jump_R:
				MoveType = MoveTypes.MoveR;
				Jump = true;
				PassFloor = false;
				break;
			case RandomMoveTypes.PassDown:
				MoveType = MoveTypes.StopMove;
				Jump = false;
				PassFloor = true;
				break;
			case RandomMoveTypes.PassDown_L:
				MoveType = MoveTypes.MoveL;
				Jump = false;
				PassFloor = true;
				break;
			case RandomMoveTypes.PassDown_R:
				MoveType = MoveTypes.MoveR;
				Jump = false;
				PassFloor = true;
				break;
			case RandomMoveTypes.StopMove:
				MoveType = MoveTypes.StopMove;
				Jump = false;
				PassFloor = false;
				break;
		}

	}
	
}
