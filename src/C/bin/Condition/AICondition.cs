/*
 * Holds a monster's if/do rules, sorts each rule's index by the kind of event that should re-check
 * it, and evaluates the rules against a MonStats snapshot. Rules are built either from Hashtable
 * data (numbers arrive as doubles) or directly from objects. Each IF_Class keeps its own Prev and
 * onceTrue state between calls, so its trigger mode only works when the same instance is checked
 * again and again. When a rule fires, checkCondition handles Dead and UseAtk itself, while DoRes
 * finds a rule by ID and runs DoResult on it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class AICondition
{
	/// <summary>
	/// The values are powers of two and _ALL is 1+2+4+8, so levels can be combined as bit flags.
	/// </summary>
	public enum AI_DifficalLevels{
		  _ALL						=15,
		  Normal					=1,
		  Hard						=2,
		  Challenge					=4,
		  Exterm					=8,
	}

	/// <summary>
	/// These are the keys of CheckWhen; the list constructor adds all four.
	/// </summary>
	public enum CheckWhens
	{
		ReciveAtk,
		DoAtk,
		Interval,
		ChangeTarget,
	}

	/// <summary>
	/// Read from IF Parameter[0]. Once fires on the first true result and then never again. Toggle
	/// fires on any change. DoWhenChangeToTrue fires only on a false-to-true change. Every fires on
	/// each true check.
	/// </summary>
	public enum ConditionType
	{
		Once,
		Toggle,
		DoWhenChangeToTrue,
		Every,
	}

	/// <summary>
	/// Data stores these numbers under "condition" and casts them back, so renumbering a member
	/// changes what existing data means.
	/// </summary>
	public enum Conditions
	{
		none						= -1,
		Self_HP_LessThan			= 11,		//Self_HP_LessThan
		Self_Hp_MoreThan 			= 12,		//Self_Hp_MoreThan
		Self_Stamina_LessThan		= 21,		//Self_Stamina_LessThan
		Self_Stamina_MoreThan		= 22,		//Self_Stamina_MoreThan

		Target_Hp_LessThan			= 31,		//Target_Hp_LessThan
		Target_Hp_MoreThan 			= 32,		//Target_Hp_MoreThan
		Target_Sp_LessThan 			= 41,		//Target_Sp_LessThan
		Target_Sp_MoreThan 			= 42,	 	//Target_Sp_MoreThan
		Target_Stamina_LessThan		= 51,		//Target_Stamina_LessThan
		Target_Stamina_MoreThan		= 52,		//Target_Stamina_MoreThan
		Target_Is					= 61,		//Target_Is
		Target_IsNot				= 62,		//Target_IsNot

		Recive_Damage_LessThan		= 71,		//Recive_Damage_LessThan
		Recive_Damage_MoreThan		= 72,		//Recive_Damage_MoreThan
		Do_Damage_LessThan			= 81,		//Do_Damage_LessThan
		Do_Damage_MoreThan			= 82,		//Do_Damage_MoreThan
		Recive_Hit_Random_Chance	= 91, 		//Recive_Hit_Random_Chance
		Recive_DamageElement		= 101,		//Recive_DamageElement
		Target_Stats				= 111,		//Target_Stats
		Target_AbnromalStats		= 112,		//Target_AbnromalStats
		Recive_AHit					= 121,		//Recive_AHit
		Recive_Hit_LessThan			= 122,		//Recive_Hit_LessThan
		Recive_Hit_MoreThan			= 123,		//Recive_Hit_MoreThan
		Recive_ACriHit				= 131,
		Recive_CriHit_LessThan		= 132,
		Recive_CriHit_MoreThan		= 133,
		Recive_AbnormalStat			= 141,		//Recive_AbnormalStat
		NoPlayer_InDetectRange		= 151,		//NoPlayer_InDetectRange
		Player_InDetectRange_LessThan = 152,	//Player_InDetectRange_LessThan
		Player_InDetectRange_MoreThan = 153,	//Player_InDetectRange_MoreThan
		StuckSomething				= 161,		//StuckSomething
		RudeAtk						= 162,
		UseSkillStart				= 171,		//UseSkillStart
		UseSkillEnd					= 172,		//UseSkillEnd
	}

	/// <summary>
	/// Target_Stats compares IF Parameter[1] with these values; a number outside 1 to 11 matches no
	/// case.
	/// </summary>
	public enum Result_chaStats
	{
		 isDead					=1
		,isFalling				=2
		,isBouncing				=3
		,isHurting				=4
		,isWaiting				=5
		,isActing				=6
		,isCharging				=7
		,isJumping				=8
		,isMovingMax			=9
		,isMoving				=10
		,isSlipping				=11
	}

	public enum Result_monStats
	{
		mon_StaminaRegen			= 11,		//mon_StaminaRegen
		mon_HitRate					= 21,		//mon_HitRate
		mon_Def						= 32,		//mon_Def
		mon_CriDef					= 41,		//mon_CriDef
		mon_CriDamage				= 42,		//mon_CriDamage
		mon_HurtResist				= 51,		//mon_HurtResist
		mon_BounceResitst			= 61,		//mon_BounceResitst
		mon_MoveSpeed				= 71,		//mon_MoveSpeed
		mon_MoveSpeedMax			= 72,		//mon_MoveSpeedMax
		mon_Element					= 81,		//mon_Element
		mon_AtkDelay				= 91,		//mon_AtkDelay
		ai_MoveAble					= 101,		//ai_MoveAble
		ai_JumpAble					= 102,		//ai_JumpAble
		ai_PassFloorAble			= 103,		//ai_PassFloorAble
		ai_FlyAble					= 104,		//ai_FlyAble
		ai_MoveMaxAble				= 105,		//ai_MoveMaxAble
		ai_DetectRange				= 111,		//ai_DetectRange
		ai_DetectHigh				= 112,		//ai_DetectHigh
		ai_MaxAtkRang				= 113,		//ai_MaxAtkRang
		atk_Damage					= 201,		//atkdamage
		atk_StaminaDamage			= 202,		//atk_StaminaDamage
		atk_HurtDamage				= 203,		//atk_HurtDamage
		atk_BounceDamage			= 204,		//atk_BounceDamage
		atk_CriMod					= 205,		//atk_CriMod
		atk_Chance					= 206,		//atk_Chance
		atk_MoveSpeed				= 207,		//atk_MoveSpeed
		atk_Delay					= 208,		//atk_Delay
		atk_CoolDown				= 209,		//atk_CoolDown
	}

	/// <summary>
	/// Read from "result" in data. In this file only Dead and UseAtk cause an action, and Get_do
	/// builds ReciveAbnormal.
	/// </summary>
	public enum Results
	{
		none						= -1,
		Change_MonAtk				= 11,		//Change_MonAtk
		Revert_MonAtk				= 12,		//Revert_MonAtk
		Change_ComboChance			= 13,		//Change_ComboChance
		Revert_ComboChance			= 14,		//Revert_ComboChance
		UseAtk						= 21,		//UseAtk 
		Change_MonStats				= 31,		//Change_MonStats
		Revert_MonStats				= 32,		//Revert_MonStats
		Change_TargetTo				= 41,		//Change_TargetTo
		ReqOther_TargetTo			= 42,		//ReqOther_TargetTo
		MoveTo						= 51,		//MoveTo
		ReqOtherMoveTo				= 52,		//ReqOtherMoveTo
		ReciveAbnormal				= 61,		//ReciveAbnormal
		RemoveAbnormal				= 62,		//RemoveAbnormal
		ChangeMode					= 71,		//ChangeMode
		Dead						= 81,		
	}

	/// <summary>
	/// One rule, pairing an IF test with the DO results that run when it fires.
	/// </summary>
	[System.Serializable]
	public class Condition_Class
	{
		public string Name;
		public IF_Class IF;
		public DO_Class DO;

		/// <summary>
		/// Hold the out values of IF.CheckCondition; they are reset before each call so a skipped
		/// evaluation cannot reuse an old result.
		/// </summary>
		private bool chkCon;
		private bool resCon;

		public Condition_Class(string nName, IF_Class nIF ,DO_Class nDO)
		{
			Name	= nName;
			IF		= nIF;
			DO		= nDO;
		}

		/// <summary>
		/// Data must hold Hashtables under "if" and "do". Name goes to IF_Class, which reads
		/// characters 1 to 3 as the ID, so "n900" gives 900. A name shorter than four characters
		/// throws.
		/// </summary>
		public Condition_Class(string nName,Hashtable Data)
		{
			Name  	= nName;
			IF    = new IF_Class((Hashtable)Data["if"], Name);
			DO    = new DO_Class((Hashtable)Data["do"]);

		}

		/// <summary>
		/// Condition keeps its default 0, which matches no case in chkConditionSw, so this rule
		/// stays false until its fields are set. DO holds one Results.none entry.
		/// </summary>
		public Condition_Class(int id)
		{
			IF = new IF_Class(id);
			DO = new DO_Class();
		}

		/// <summary>
		/// Results run only when both outs are true. With SendData false, chk stays false, but the
		/// IF state (Prev, and for Once, nothing latched) still advances.
		/// </summary>
		public void checkCondition(MonStats monData, bool SendData)
		{
			chkCon = false;
			resCon = false;
			IF.CheckCondition(monData,SendData,out chkCon,out resCon);

			if(chkCon && resCon)
			{
				DO.Result.ForEach_(res =>
				{
					// A result whose Parameter is null is skipped entirely, Dead included.
					if(res.Parameter !=null){
						if (res.Result == Results.Dead)
						{
							monData.monDirector.DeadExt(false);
						}
						if (res.Result == Results.UseAtk)
						{
							
							// UseAtk passes its first parameter through recUpdateStat here, unlike
							// DoResult, which forces the attack on monAI.
							monData.monDirector.recUpdateStat(20,res.Parameter[0],0,0);
						}
					}

				});
			}
		}

		/// <summary>
		/// Only UseAtk does anything. The attack key is built from the monster's MonId and the
		/// result's first parameter, and the other cases fall through with no effect.
		/// </summary>
		public void DoResult(MonDirector mondir)
		{
			DO.Result.ForEach_(res =>
			{
				switch (res.Result)
				{
				case Results.Change_MonAtk:
					break;
				case Results.Change_ComboChance:
					break;
				case Results.UseAtk:
					mondir.monAI.OverWrite_ForeceAtk(Action.convertMonsterIdToKey(mondir.MonId, res.Parameter[0]));
					break;
				case Results.Change_MonStats:
					break;
				case Results.Change_TargetTo:
					break;
				case Results.ReqOther_TargetTo:
					break;
				case Results.MoveTo:
					break;
				case Results.ReqOtherMoveTo:
					break;
				case Results.ReciveAbnormal:
					break;
				case Results.RemoveAbnormal:
					break;
				default:
					break;
				}

			});
		}
	}

	/// <summary>
	/// The test half of a rule, plus the edge-detection state that decides when a true test counts
	/// as firing.
	/// </summary>
	[System.Serializable]
	public class IF_Class
	{

		public int ConditionID;
		public Conditions Condition;
		/// <summary>
		/// [0] is the ConditionType. [1] is the threshold, id or range. [2] is an extra value such
		/// as the HP bar index, player count or max time.
		/// </summary>
		public int[] Parameter;
		/// <summary>
		/// The last raw outcome, which Toggle and DoWhenChangeToTrue compare against to detect a
		/// change.
		/// </summary>
		public bool Prev;
		public bool onceTrue;

		/// <summary>
		/// Streak timing for calReciveHitChance, in Time.time seconds.
		/// </summary>
		float LastHitTime;
		float LastStartHitTime;

		public IF_Class(Conditions nCon, int nID, int[] nParam)
		{
			ConditionID = nID;
			Condition = nCon;
			Parameter = nParam;
		}

		public IF_Class(Hashtable If_Data,string nID)
		{
			// Characters 1 to 3 of the rule name, so "c012" gives 12.
			ConditionID	= System.Convert.ToInt32(nID.Substring(1,3));
			// Parsed numbers are boxed doubles, so they are unboxed as double before the enum or
			// int cast; a cast to int truncates, so 2.9 becomes 2.
			Condition	= (Conditions)(double)If_Data["condition"];
			Parameter = new int[(If_Data["parameter"] as ArrayList).Count];
			for(int i=0;i<Parameter.Length;i++)
			{
				Parameter[i] = (int)(double)(If_Data["parameter"] as ArrayList)[i];
			}
		}

		public IF_Class(int ConditionID)
		{
			this.ConditionID = ConditionID;
			this.Parameter = new int[4];
		}

		/// <summary>
		/// chk and ret are set together only when the mode fires and SendData is true. In Toggle
		/// mode ret can be false (on a true-to-false change), and checkCondition then runs nothing.
		/// </summary>
		public void CheckCondition(MonStats monData, bool SendData, out bool chk, out bool ret)
		{
			bool retCon = false;
			chk =false;
			ret=false;

			ChaDirector monTarget;
			// A targetID of -1, or an id missing from Unit.characters, gives a null target; every
			// target-based condition then stays false.
			monTarget = monData.targetID != -1 ? (Unit.characters.ContainsKey(monData.targetID) ? Unit.characters[monData.targetID] : null) : null;
			if(CheckDiffical())
			{
				// A Parameter[0] outside 0 to 3 matches no case and leaves both outs false.
				switch((ConditionType)Parameter[0])
				{
				case ConditionType.Once:
					// Once latched, the test is no longer evaluated. onceTrue is set only when
					// SendData is true, so a true result seen with SendData false can still fire
					// later.
					if(onceTrue)
					{retCon = false; Prev = retCon;}else{
						
						retCon = chkConditionSw(monData,Condition,monTarget);
						Prev = retCon;
						if(retCon)
						{
							if(SendData)
							{
								DebugX.LogWarning("req condition "+ConditionID+": "+ monData.monDirector.MonId+" x "+ monData.monDirector.uniqueId +" at time "+Time.time);
								this.onceTrue=true;
								chk = true;
								ret = retCon;
							}
						}
						Prev = retCon;
					}
					break;

				case ConditionType.Toggle:
					retCon = chkConditionSw(monData,Condition,monTarget);
					// XOR fires on either edge. For example, Prev false and retCon true gives
					// chk=true, ret=true; a later false gives chk=true, ret=false.
					if(retCon ^ Prev)
					{
						if(SendData)
						{
							DebugX.LogWarning("req condition "+ConditionID+": "+ monData.monDirector.MonId+" x "+ monData.monDirector.uniqueId +" at time "+Time.time);
							chk = true;
							ret = retCon;
						}
						Prev = retCon;
					}
					break;

				// Prev follows retCon in both branches. A rising edge seen with SendData false
				// still sets Prev, so that edge is used up without firing.
				case ConditionType.DoWhenChangeToTrue:
					retCon = chkConditionSw(monData,Condition,monTarget);
					if(retCon)
					{
						if(retCon ^ Prev)
						{
							if(SendData)
							{
								DebugX.LogWarning("req condition "+ConditionID+": "+ monData.monDirector.MonId+" x "+ monData.monDirector.uniqueId +" at time "+Time.time);
								chk = true;
								ret = retCon;
							}
						}
						Prev = true;
					}else{
						Prev = false;
					}
					break;

				// Fires on every check while the test holds, and updates Prev only for the other
				// modes' sake.
				case ConditionType.Every:
						retCon = chkConditionSw(monData,Condition,monTarget);
						if(retCon)
						{
							if(SendData)
							{
								DebugX.LogWarning("req condition "+ConditionID+": "+ monData.monDirector.MonId+" x "+ monData.monDirector.uniqueId +" at time "+Time.time);
								chk = true;
								ret = retCon;
							}
						}
						Prev = retCon;	
								
					break;
				}
			}

		}

		/// <summary>
		/// Computes the raw truth of one condition. Unmatched conditions, including none, return
		/// false. Percent thresholds scale Parameter[1] by 0.01: with 30 and HpMax 1000, the HP
		/// test compares against 300.
		/// </summary>
		bool chkConditionSw(MonStats monData, Conditions nCon, ChaDirector nTarget)
		{
			bool retCon = false;
			int tmpCount = 0;
			switch(nCon)
			{
			case Conditions.Self_HP_LessThan:
				// Parameter[2] of 0 uses main HP. A value n above 0 uses extra bar n-1 (2 reads
				// HpExtend[1]), but only when HaveHpExtend is set; otherwise the result stays
				// false.
				if(Parameter[2] == 0){
					retCon = monData.Hp < Parameter[1] * 0.01f * monData.HpMax ;
				}else if(monData.HaveHpExtend){
					retCon = monData.HpExtend[Parameter[2]-1] < Parameter[1] * 0.01f * monData.HpExtendMax[Parameter[2]-1];
				}
				break;

			case Conditions.Self_Hp_MoreThan:
				if(Parameter[2] == 0){
					retCon = monData.Hp > Parameter[1] * 0.01f * monData.HpMax ;
				}else if(monData.HaveHpExtend){
					retCon = monData.HpExtend[Parameter[2]-1] > Parameter[1] * 0.01f * monData.HpExtendMax[Parameter[2]-1];
				}
				break;

			case Conditions.Self_Stamina_LessThan:
				retCon = monData.Stamina < Parameter[1] * 0.01f * monData.StaminaMax ;
				break;	
			case Conditions.Self_Stamina_MoreThan:
				retCon = monData.Stamina > Parameter[1] * 0.01f * monData.StaminaMax ;
				break;

			case Conditions.Target_Hp_LessThan:
				if(nTarget != null)
				{
					retCon = nTarget.chaStatus.HP < Parameter[1] * 0.01f * nTarget.chaStatus.HPMax;
				}
				break;
			case Conditions.Target_Hp_MoreThan:
				if(nTarget != null)
				{
					retCon = nTarget.chaStatus.HP > Parameter[1] * 0.01f * nTarget.chaStatus.HPMax;
				}
				break;

			case Conditions.Target_Sp_LessThan:
				if(nTarget != null)
				{
					retCon = nTarget.chaStatus.GP 	< Parameter[1] * 0.01f * nTarget.chaStatus.GPMax;
				}
				break;
			case Conditions.Target_Sp_MoreThan:
				if(nTarget != null)
				{
					retCon = nTarget.chaStatus.GP 	> Parameter[1] * 0.01f * nTarget.chaStatus.GPMax;
				}
				break;

			case Conditions.Target_Stamina_LessThan:
				if(nTarget != null)
				{
					retCon = nTarget.chaStatus.Stamina < Parameter[1] * 0.01f * nTarget.chaStatus.StaminaMax;
				}
				break;
			case Conditions.Target_Stamina_MoreThan:
				if(nTarget != null)
				{
					retCon = nTarget.chaStatus.Stamina > Parameter[1] * 0.01f * nTarget.chaStatus.StaminaMax;
				}
				break;

			case Conditions.Target_Is:
				if(nTarget != null)
				{
					// Compares the target's chaPerson as an int against Parameter[1].
					retCon = (int)nTarget.chaPerson == Parameter[1];
				}
				break;
			case Conditions.Target_IsNot:
				if(nTarget != null)
				{
					retCon = (int)nTarget.chaPerson != Parameter[1];
				}
				break;

			// Damage tests use Parameter[1] as a raw amount, not a percentage.
			case Conditions.Recive_Damage_LessThan:				
				retCon = monData.ReciveDamage < Parameter[1] ;
				break;
			case Conditions.Recive_Damage_MoreThan:					
				retCon = monData.ReciveDamage > Parameter[1] ;
				break;

			case Conditions.Do_Damage_LessThan:
				retCon = monData.DoDamage < Parameter[1]  ;
				break;
			case Conditions.Do_Damage_MoreThan:
				retCon = monData.DoDamage > Parameter[1]  ;
				break;
			case Conditions.Target_Stats:
				if(nTarget != null){
					// Parameter[1] picks which target state flag to read.
					switch((Result_chaStats)Parameter[1])
					{case Result_chaStats.isDead	: retCon = nTarget.isDead	; break;
					case Result_chaStats.isFalling		: retCon =nTarget.isFalling ; break;
					case Result_chaStats.isBouncing		: retCon =nTarget.isBouncing; break;
					case Result_chaStats.isHurting		: retCon =nTarget.isHurting; break;
					case Result_chaStats.isWaiting		: retCon =nTarget.isWaiting; break;
					case Result_chaStats.isActing		: retCon =nTarget.isActing; break;
					case Result_chaStats.isCharging		: retCon =nTarget.isCharging; break;
					case Result_chaStats.isJumping		: retCon =nTarget.isJumping; break;
					case Result_chaStats.isMovingMax	: retCon =nTarget.isMovingMax; break;
					case Result_chaStats.isMoving		: retCon =nTarget.isMoving; break;
					case Result_chaStats.isSlipping		: retCon =nTarget.isSlipping; break;
					}
				}
				break;

			case Conditions.Target_AbnromalStats:
				if(nTarget != null){
					retCon = nTarget.chaStatus.abnormalStates.ContainsKey(Parameter[1]);
				}
				break;

			case Conditions.StuckSomething:
				retCon = monData.stuck;
				break;

			case Conditions.RudeAtk:
				retCon = monData.rudeAtk;
				break;

			// UseSkillStart and UseSkillEnd run the same test on actCurrent_Id; only the log line
			// differs.
			case Conditions.UseSkillStart:
				DebugX.Log("condition use skill "+Parameter[1]);
				retCon = monData.monDirector.actCurrent_Id == Parameter[1];
				break;

			case Conditions.UseSkillEnd:
				retCon = monData.monDirector.actCurrent_Id == Parameter[1];
				break;

			case Conditions.Recive_AHit:
				retCon  = monData.ReciveAHit;
				break;

			case Conditions.Recive_Hit_LessThan:
				// A hit must be flagged and the count must be zero or more, so a count of -1
				// always gives false.
				retCon  = monData.ReciveAHit && monData.ReciveHitCount < Parameter[1] && monData.ReciveHitCount > -1;
				break;
			case Conditions.Recive_Hit_MoreThan:
				retCon  = monData.ReciveAHit && monData.ReciveHitCount > Parameter[1] && monData.ReciveHitCount > -1;
				break;


			case Conditions.Recive_ACriHit:
				retCon  = monData.ReciveACri;
				break;

			case Conditions.Recive_CriHit_LessThan:
				retCon  = monData.ReciveACri && monData.ReciveCriCount < Parameter[1]&& monData.ReciveCriCount > -1;
				break;
			case Conditions.Recive_CriHit_MoreThan:
				retCon  = monData.ReciveAHit && monData.ReciveCriCount > Parameter[1]&& monData.ReciveCriCount > -1;
				break;

			// With no detected players the result is true. Otherwise it counts players within
			// Parameter[1] of the monster and is true only when none are.
			case Conditions.NoPlayer_InDetectRange:
				if(monData.DetectPlayer.Count == 0){
					retCon = true;
				}else{
					tmpCount = 0;
			
					for(int i=0;i<monData.DetectPlayer.Count;i++)
					{
						tmpCount += !VectorX.stayInRange(monData.DetectPlayer[i].transform.position,monData.transform.position,Parameter[1]) ? 0 : 1;
					}
					retCon = tmpCount==0;
				}
				break;

			// Parameter[1] is the range and Parameter[2] the count, both compared strictly. For
			// example, two of three players in range with Parameter[2]=3 gives 2<3, which is true.
			case Conditions.Player_InDetectRange_LessThan:
				tmpCount = 0;
				for(int i=0;i<monData.DetectPlayer.Count;i++)
				{
					tmpCount += !VectorX.stayInRange(monData.DetectPlayer[i].transform.position,monData.transform.position,Parameter[1]) ? 0 : 1;
				}
				retCon = tmpCount < Parameter[2];
				break;
			case Conditions.Player_InDetectRange_MoreThan:
				tmpCount = 0;
				for(int i=0;i<monData.DetectPlayer.Count;i++)
				{
					tmpCount += !VectorX.stayInRange(monData.DetectPlayer[i].transform.position,monData.transform.position,Parameter[1]) ? 0 : 1;
				}
				retCon = tmpCount > Parameter[2];
				break;


			case Conditions.Recive_Hit_Random_Chance:
				// Requires a recorded hit start (above -1). Parameter[1] and Parameter[2] are the
				// min and max streak lengths in milliseconds.
				retCon  = monData.ReciveHitStartTime>-1 && calReciveHitChance(monData.ReciveHitStartTime,Time.time, Parameter[1],Parameter[2]);
				break;

			case Conditions.Recive_DamageElement:
				retCon  = (int)monData.ReciveDamageElement == Parameter[1];
				break;

			case Conditions.Recive_AbnormalStat:
				retCon  = monData.abnormalStates.ContainsKey(Parameter[1]);
				break;
			}
			return retCon;
		}

		/// <summary>
		/// Always true, so every rule is evaluated whatever the difficulty.
		/// </summary>
		private bool CheckDiffical()
		{
			return true;
		}

		/// <summary>
		/// Maps 0 to 3 onto the flag values; any other number falls back to Normal.
		/// </summary>
		public AI_DifficalLevels Convert_DifficalLvForAI(int nDif)
		{
			switch(nDif)
			{
			case 0:
				return AI_DifficalLevels.Normal;
			case 1:
				return AI_DifficalLevels.Hard;
			case 2:
				return AI_DifficalLevels.Challenge;
			case 3:
				return AI_DifficalLevels.Exterm;
			default:
				return AI_DifficalLevels.Normal;
			}
		}

		/// <summary>
		/// Hits more than 2.5 s apart start a new streak. The elapsed milliseconds since the streak
		/// began, minus MinTime, are compared with a uniform roll in [0, Max-Min). For example,
		/// with (4500, 12000) at 6 s, 1500 is set against a range of 7500, a 20% chance; from 12 s
		/// on it always fires. Firing restarts the streak.
		/// </summary>
		public bool calReciveHitChance(float StartHitTime, float currentTime, int MinTime, int MaxTime)
		{
			// LastHitTime starts at 0, so the first call after 2.5 s of play opens a new streak.
			if(currentTime - LastHitTime <= 2.5f)
			{
			}else{
				LastStartHitTime = currentTime;
			}
			LastHitTime = currentTime;
			float timeTolast = (currentTime - LastStartHitTime) * 1000f - MinTime ;
			if(timeTolast > 0){
				float chance = Random.value*(MaxTime-MinTime);
				if(timeTolast > chance)
				{
					// Logs the elapsed time as a percentage of the random window.
					Debug.LogWarning("c "+ timeTolast*100/(MaxTime-MinTime) +"%  last:"+LastHitTime+" start:"+LastStartHitTime);
					LastStartHitTime = currentTime;
					return true;
				}else{
					return false; 
				}}else{
					// Before MinTime has passed, Prev is cleared so that a DoWhenChangeToTrue rule
					// can fire on the next success.
					this.Prev = false;
					return false;
				}
		}

	}

	/// <summary>
	/// The results of a rule, kept in the order given by their data keys.
	/// </summary>
	[System.Serializable]
	public class DO_Class
	{
		public Result_Class[] Result;

		/// <summary>
		/// Keys such as "r01" give their index from characters 1 to 2. The array is sized by key
		/// count, so keys must run from 00 without gaps: "r00" with "r02" puts index 2 outside a
		/// two-slot array.
		/// </summary>
		public DO_Class(Hashtable Do_Data)
		{
			Result = new Result_Class[Do_Data.Keys.Count];
			foreach(DictionaryEntry list in Do_Data)
			{
				Result[System.Convert.ToInt32(list.Key.ToString().Substring(1,2))] = new Result_Class((Hashtable)list.Value) ;
			}
		}

		public DO_Class(Result_Class[] nResult)
		{
			Result = nResult;
		}

		/// <summary>
		/// One Results.none entry with four zero parameters, so DoResult and the string dump have
		/// something to walk.
		/// </summary>
		public DO_Class()
		{
			Result = new Result_Class[1];
			Result[0] = new Result_Class();
		}

	}

	[System.Serializable]
	public class Result_Class
	{
		public Results Result;
		public int[] Parameter;
		public Result_Class(Results nRe, int[] nParam)
		{
			Result = nRe;
			Parameter = nParam;
		}

		/// <summary>
		/// Same parsing as IF_Class: double values cast to enum or int, in list order.
		/// </summary>
		public Result_Class(Hashtable Re_Data)
		{
			Result = (Results)(double)Re_Data["result"];
			Parameter = new int[(Re_Data["parameter"] as ArrayList).Count];
			for(int i=0;i<Parameter.Length;i++)
			{
				Parameter[i] = (int)(double)(Re_Data["parameter"] as ArrayList)[i];
			}
		}

		public Result_Class()
		{
			Result = Results.none;
			Parameter = new int[4];

		}

	}


	/// <summary>
	/// EnableCondition ends false and CheckWhen is empty, so CheckAllCondition does nothing and
	/// GetConditionString returns "no condition". AI_Condition stays null, so the methods that walk
	/// it need the list constructor.
	/// </summary>
	public AICondition()
	{
		CheckWhen = new Dictionary<CheckWhens, List<int>>();
		RawData = new Hashtable();
		RawList = new List<string>();
		EnableCondition = true;
		EnableCondition = false;
		RawData = new Hashtable();
		RawList = new List<string>();
	}

	/// <summary>
	/// Indexes each rule by position into the buckets whose static list holds its Condition. A rule
	/// can land in several buckets (Target_Hp_LessThan is in both DoAtk and Interval) or in none
	/// (such as StuckSomething or UseSkillStart), and the stored indexes assume con keeps its
	/// order.
	/// </summary>
	public AICondition(List<Condition_Class> con)
	{
		CheckWhen = new Dictionary<CheckWhens, List<int>>();
		RawData = new Hashtable();
		RawList = new List<string>();
		EnableCondition = true;
		EnableCondition = true;
		AI_Condition = con;
		List<int> tmpRec = new List<int>();
		List<int> tmpDo = new List<int>();
		List<int> tmpInt = new List<int>();
		List<int> tmpChange = new List<int>();
		for(int i=0;i<AI_Condition.Count;i++)
		{
			if(CheckWhen_ReciveAtk.Contains(AI_Condition[i].IF.Condition))
			{
				tmpRec.Add(i);
			}
			if(CheckWhen_DoAtk.Contains(AI_Condition[i].IF.Condition))
			{
				tmpDo.Add(i);
			}
			if (CheckWhen_Interval.Contains(AI_Condition[i].IF.Condition))
			{
				tmpInt.Add(i);
			}
			if (CheckWhen_ChangeTarget.Contains(AI_Condition[i].IF.Condition))
			{
				tmpChange.Add(i);
			}
		}
		CheckWhen.Add(CheckWhens.ReciveAtk, tmpRec);
		CheckWhen.Add(CheckWhens.DoAtk, tmpDo);
		CheckWhen.Add(CheckWhens.Interval, tmpInt);
		CheckWhen.Add(CheckWhens.ChangeTarget, tmpChange);
	}

	/// <summary>
	/// Conditions re-checked when the monster receives an attack; membership here decides bucket
	/// placement in the list constructor.
	/// </summary>
	public static List<Conditions> CheckWhen_ReciveAtk = new List<Conditions>
	{
		Conditions.Self_HP_LessThan 
		,Conditions.Self_Hp_MoreThan 
		,Conditions.Self_Stamina_LessThan
		,Conditions.Self_Stamina_MoreThan
		,Conditions.Recive_Damage_LessThan
		,Conditions.Recive_Damage_MoreThan
		,Conditions.Recive_Hit_Random_Chance
		,Conditions.Recive_DamageElement
		,Conditions.Recive_AHit
		,Conditions.Recive_Hit_LessThan
		,Conditions.Recive_Hit_MoreThan
		,Conditions.Recive_ACriHit
		,Conditions.Recive_CriHit_LessThan
		,Conditions.Recive_CriHit_MoreThan
		,Conditions.Recive_AbnormalStat
	};
	/// <summary>
	/// Conditions re-checked when the monster attacks.
	/// </summary>
	public static List<Conditions> CheckWhen_DoAtk = new List<Conditions>
	{
		Conditions.Target_Hp_LessThan
		,Conditions.Target_Hp_MoreThan
		,Conditions.Target_Sp_LessThan
		,Conditions.Target_Sp_MoreThan
		,Conditions.Target_Stamina_LessThan
		,Conditions.Target_Stamina_MoreThan
		,Conditions.Do_Damage_LessThan
		,Conditions.Do_Damage_MoreThan
	};
	/// <summary>
	/// Conditions re-checked on the periodic check.
	/// </summary>
	public static List<Conditions> CheckWhen_Interval = new List<Conditions>
	{
		Conditions.Target_Hp_LessThan
		,Conditions.Target_Hp_MoreThan
		,Conditions.Target_Sp_LessThan
		,Conditions.Target_Sp_MoreThan
		,Conditions.Target_Stats
		,Conditions.Target_AbnromalStats
		,Conditions.Target_Stamina_LessThan
		,Conditions.Target_Stamina_MoreThan
		,Conditions.NoPlayer_InDetectRange
		,Conditions.Player_InDetectRange_LessThan
		,Conditions.Player_InDetectRange_MoreThan
		
	};

	/// <summary>
	/// Conditions re-checked when the target changes.
	/// </summary>
	public static List<Conditions> CheckWhen_ChangeTarget = new List<Conditions>
	{
		Conditions.Target_Is
		,Conditions.Target_IsNot
		,Conditions.Target_Stats
		,Conditions.Target_AbnromalStats
	};

	public List<Condition_Class> AI_Condition;
	public Dictionary<CheckWhens, List<int>> CheckWhen;

	public Hashtable RawData;
	public List<string> RawList;
	/// <summary>
	/// Gates CheckAllCondition and GetConditionString; the other lookups ignore it.
	/// </summary>
	public bool EnableCondition; //for mock created.

	public static void MockCondition()
	{
	}
	
	/// <summary>
	/// Runs only the rules indexed under one event. It needs the key in CheckWhen, which only the
	/// list constructor adds.
	/// </summary>
	public void CheckAllCondition(MonStats monData, CheckWhens nCheckWhen, bool SendData = true)
	{
		if(this.EnableCondition){
			for(int u=0;u<CheckWhen[nCheckWhen].Count;u++)
			{
				AI_Condition[CheckWhen[nCheckWhen][u]].checkCondition(monData, SendData);
			}
		}
	}
	/// <summary>
	/// Runs every rule in list order, including those that belong to no bucket.
	/// </summary>
	public void CheckAllCondition(MonStats monData, bool SendData = true)
	{
		
		if(this.EnableCondition){
			for(int u=0;u<AI_Condition.Count;u++)
			{
				AI_Condition[u].checkCondition(monData, SendData);
			}
		}
	}

	/// <summary>
	/// Linear scan; true if any rule carries the ID.
	/// </summary>
	public bool CheckHaveConditionID(int ID)
	{
		bool res = false;

		AI_Condition.ForEach(AI_C =>
			{
				if(AI_C.IF.ConditionID == ID)
				{
					res = true;
				}
			});

		return res;
	}

	/// <summary>
	/// Runs every rule with this Condition with SendData true, without checking EnableCondition.
	/// </summary>
	public void CheckCondition(MonStats monData, Conditions Con)
	{
		AI_Condition.ForEach(AI_C =>
			{
				if(AI_C.IF.Condition == Con)
				{
					AI_C.checkCondition(monData, true);
				}
			});
	}

	public bool CheckCondition(Conditions Con)
	{
		bool res = false;
		
		AI_Condition.ForEach(AI_C =>
			{
				if(AI_C.IF.Condition == Con)
				{
					res = true;
				}
			});
		
		return res;
	}
	
	/// <summary>
	/// The ID must exist: List.Find returns null otherwise and the call on it fails. With duplicate
	/// IDs only the first rule runs.
	/// </summary>
	public void DoRes(int ConditionID, MonDirector monDir)
	{
		AI_Condition.Find (n => n.IF.ConditionID == ConditionID).DoResult(monDir);
	}

	/// <summary>
	/// Adds a built-in rule under "n900" (ID 900) to the "conditionlist" table. A negative Diff
	/// returns null and leaves the data as it was, and Hashtable.Add throws if "n900" is already
	/// present.
	/// </summary>
	public static Hashtable AddUnHurtDefualt(Hashtable conditionData, int Diff)
	{
		if (Diff >= 0)
		{
			(conditionData["conditionlist"] as Hashtable).Add("n900", GetUnhurtHash(Diff));
			return conditionData;
		}
		return null;
	}

	/// <summary>
	/// A higher Diff gives a shorter hit window, which fires sooner. A Diff above 3 produces an
	/// entry with only a "do" part.
	/// </summary>
	static Hashtable GetUnhurtHash(int Diff)
	{
		Hashtable hData = new Hashtable();
		switch (Diff)
		{
		case 0:
			hData.Add("if", Get_if(4500, 12000));
			break;
		case 1:
			hData.Add("if", Get_if(3750, 10500));
			break;
		case 2:
			hData.Add("if", Get_if(3000, 9000));
			break;
		case 3:
			hData.Add("if", Get_if(2250, 7500));
			break;
		}
		hData.Add("do", Get_do());

		if (Diff >= 0)
		{
			return hData;
		}
		return null;
	}

	/// <summary>
	/// The parameter list is [2, min, max]: 2 is DoWhenChangeToTrue. Values are stored as doubles
	/// to match the parsed data that IF_Class expects.
	/// </summary>
	static Hashtable Get_if(int minHurtTime, int maxHurtTime)
	{
		Hashtable hData = new Hashtable();
		ArrayList aData = new ArrayList();
		hData.Add("condition", (double)(int)Conditions.Recive_Hit_Random_Chance);
		aData.Add((double)2);
		aData.Add((double)minHurtTime);
		aData.Add((double)maxHurtTime);
		hData.Add("parameter", aData);
		return hData;
	}

	/// <summary>
	/// The single result is wrapped under "r00" so that DO_Class puts it at index 0.
	/// </summary>
	static Hashtable Get_do()
	{
		Hashtable hData = new Hashtable();
		ArrayList aData = new ArrayList();
		aData.Add((double)99);
		aData.Add((double)1);
		aData.Add((double)4000);
		hData.Add("result", (double)(int)Results.ReciveAbnormal);
		hData.Add("parameter", aData);

		Hashtable hDataP = new Hashtable();
		hDataP.Add("r00", hData);

		return hDataP;
	}

	public AI_DifficalLevels Convert_DifficalLvForAI(int nDif)
	{
		switch(nDif)
		{
		case 0:
			return AI_DifficalLevels.Normal;
		case 1:
			return AI_DifficalLevels.Hard;
		case 2:
			return AI_DifficalLevels.Challenge;
		case 3:
			return AI_DifficalLevels.Exterm;
		default:
			return AI_DifficalLevels.Normal;
		}
	}

	/// <summary>
	/// Builds a readable dump, for example "c012\t\tSelf_HP_LessThan  ( 2 , 30 , 0 )" followed by
	/// one line per result. Result entries are not separated by newlines.
	/// </summary>
	public string GetConditionString()
	{
		string str = string.Empty;
		if(this.EnableCondition){
			for(int i=0;i<AI_Condition.Count;i++)
			{
				str += "Condition " + i + "\n";
				str += "c" + string.Format("{0:000}", AI_Condition[i].IF.ConditionID);
				str += "\t\t" + AI_Condition[i].IF.Condition + "  ( " + AI_Condition[i].IF.Parameter[0];
				for(int p=1;p<AI_Condition[i].IF.Parameter.Length;p++)
				{
					str += " , " + AI_Condition[i].IF.Parameter[p];
				}
				str += " )\n";
				for(int r=0;r<AI_Condition[i].DO.Result.Length;r++)
				{
					str += "r" + string.Format("{0:000}", r);
					str += "\t\t" + AI_Condition[i].DO.Result[r].Result + " ( ";
					for(int p=0;p<AI_Condition[i].DO.Result[r].Parameter.Length;p++)
					{
						str += p <= 0 ? " " : " , ";
						str += AI_Condition[i].DO.Result[r].Parameter[p];
					}
					str += " )";
				}
				str += "\n\n";
			}
		}else{
			str = "no condition";
		}
		return str;
	}
}
