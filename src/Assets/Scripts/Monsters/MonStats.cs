/*
 * Holds a monster's per-battle counters and state, and exposes stats looked up on demand. Level
 * and Hp come from DataManager.monsterState, keyed by the director's uniqueId. HpMax and the
 * behaviour values come from the monster's database entry, keyed by MonId. Each getter depends on
 * monDirector, which Awake finds on the same object, so the getters only work once Awake has run
 * and a MonDirector exists there. Other components write the damage and hit fields;
 * MonWeaponControl, for one, updates DoAHit, DoHitCount, DoHitLastTime and the per-action counters
 * in MonAtk.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu ("BlastBreaker/Unit/Monster/MonStats")]
public class MonStats : MonoBehaviour 
{
	//Hp
	public int Hp_;
	public int[] HpExtend;
	public int[] HpExtendMax;
	public bool HaveHpExtend;
	//Stamina
	public int StaminaMax;
	public int Stamina;
	//Fly
	public float TakeOffTime;
	public bool FlyAble;
	//Fatal Hp
	public bool havefatal;
	public IntervalX fatalInterval = new IntervalX();
	//Act
	public Dictionary<string,DataBaseMonster.ActionData> MonAtk = new Dictionary<string,DataBaseMonster.ActionData>();
	public DataBaseMonster.ActionData[] DebugMonAtk;
	public bool stuck;
	public bool rudeAtk;
	public float AtkDelay_ = 0.1f;
	public int targetID = -1;
	public AICondition monCondition;
	private MonAnimation monAnimation;
	private MonAI monAI;
	public MonDirector monDirector;
    //Recive
    public int ReciveDamage;
    public int ReciveDamageFrom;
    public Element.types ReciveDamageElement;
    //Do
    public int DoDamage;
    public bool DoAHit;
    /// <summary>
    /// Counts hits landed in a row, where each hit arrives within 1 s of the one before.
    /// DoHitLastTime marks the latest of them.
    /// </summary>
    public int DoHitCount;
    public float DoHitLastTime;
    //Hit
    public bool ReciveAHit;
    public int ReciveHitCount = -1;
    public float ReciveHitLastTime = -1f;
    public float ReciveHitStartTime = -1f;
    //Critical
    public bool ReciveACri;
    public int ReciveCriCount = -1;
    public float ReciveCriLastTime = -1f;
    //BadStatus
    public Dictionary<int,AbnormalState> abnormalStates = new Dictionary<int,AbnormalState>();
    //AI
    public List<ChaDirector> DetectPlayer = new List<ChaDirector>();
    public Dictionary<int,float> IgnoreList = new Dictionary<int,float>();
    public Dictionary<int,List<float>> IgnoreAnly = new Dictionary<int,List<float>>();
    public string UseAtk;
    public bool haveJumpStart;
    public float lastTimeHitByPlayer;
    //-------------------------------
    //  DataBase Getter (Character)
    //-------------------------------
    //Level
	public int Level
	{
		get{
			// A monster with no entry in monsterState, or a monsterState that is null, is treated
			// as level 1.
			if(DataManager.monsterState != null && DataManager.monsterState.ContainsKey(monDirector.uniqueId)){
				return DataManager.monsterState[monDirector.uniqueId].Level;
			}
			else{
				return 1;
			}
		}
	}
    //HP
    public int HpMax{
        get{
            // HpMax is recomputed from the database for the current Level on every read.
            return (DataBase.AccessData<DataBaseMonster>(monDirector.MonId).getParameterHPMax_ByLevel(Level));
        }
    }
    public int Hp{
        get{
            if(DataManager.monsterState != null && DataManager.monsterState.ContainsKey(monDirector.uniqueId)){
                return DataManager.monsterState[monDirector.uniqueId].Hp;
            }
            else{
                // Without a runtime state entry, the monster counts as being at full HP.
                return HpMax;
            }
        }
    }
    public float HpPercent{
        get{
            // Clamped to [0, 1]. For example, Hp -5 of 100 gives 0, and Hp 150 of 100 gives 1.
            return (Mathf.Min(Mathf.Max((float)Hp,0)/(float)HpMax,1f));
        }
    }
    //MoveSpeed
    public float MoveSpeed{
        get{
            // Every behaviour getter below does a fresh database lookup by MonId, with no caching.
            return (DataBase.AccessData<DataBaseMonster>(monDirector.MonId).Behav_Base.movespeed);
        }
    }
    //MoveSpeed Max
    public float MoveSpeedMax{
        get{
            return (DataBase.AccessData<DataBaseMonster>(monDirector.MonId).Behav_Base.movespeedmax);
        }
    }
    //FlyHigh
    public float FlyHigh{
        get{
            return (DataBase.AccessData<DataBaseMonster>(monDirector.MonId).Behav_Base.flyhigh);
        }
    }
    //StaticMonster
    public bool StaticMonster{
        get{
            return (DataBase.AccessData<DataBaseMonster>(monDirector.MonId).Behav_Base.staticMonster);
        }
    }
    //StaticMonsterFaceToCenter
    public bool StaticMonsterFaceToCenter{
        get{
            return (DataBase.AccessData<DataBaseMonster>(monDirector.MonId).Behav_Base.staticMonsterFaceCenter);
        }
    }
    //MoveAble
    public bool MoveAble{
        get{
            return (DataBase.AccessData<DataBaseMonster>(monDirector.MonId).Behav_Base.moveable);
        }
    }
    //JumpAble
    public bool JumpAble{
        get{
            return (DataBase.AccessData<DataBaseMonster>(monDirector.MonId).Behav_Base.jumpable);
        }
    }
    //AtkAble
    public bool AtkAble{
        get{
            return (DataBase.AccessData<DataBaseMonster>(monDirector.MonId).Behav_Base.atkable);
        }
    }
    //MoveMaxAble
    public bool MoveMaxAble{
        get{
            return (DataBase.AccessData<DataBaseMonster>(monDirector.MonId).Behav_Base.movemaxable);
        }
    }
    //Detect Range
    public float DetectRange{
        get{
            return (DataBase.AccessData<DataBaseMonster>(monDirector.MonId).Behav_Base.detectrange);
        }
    }
    //Detect Height Limit
    public float DetectHighLimit{
        get{
            return (DataBase.AccessData<DataBaseMonster>(monDirector.MonId).Behav_Base.detecthighlimit);
        }
    }
    //Max Atk Range
    public float MaxAtkRange{
        get{
            return (DataBase.AccessData<DataBaseMonster>(monDirector.MonId).Behav_Base.maxatkrange);
        }
    }
    //Move MinMax
    public float MoveMin{
        get{
            // MoveMin and MoveMax are fixed at 3 and 7 whatever the database says.
            return 3f;
        }
    }
    public float MoveMax{
        get{
            return 7f;
        }
    }
    //Hurt React MinMax
    public float HurtReactMin{
        get{
            return (DataBase.AccessData<DataBaseMonster>(monDirector.MonId).Behav_Base.HurtReactMin);
        }
    }
    public float HurtReactMax{
        get{
            return (DataBase.AccessData<DataBaseMonster>(monDirector.MonId).Behav_Base.HurtReactMax);
        }
    }
    //AttackDelay
    public float AtkDelay{
        get{
            return AtkDelay_;
        }
        set{
            AtkDelay_ = value;
        }
    }
	// Use this for initialization
	void Awake () 
	{
		// The stat getters depend on monDirector, so these lookups must finish before any other
		// script reads them.
		monAI = gameObject.GetComponent(typeof(MonAI)) as MonAI;
		monDirector = gameObject.GetComponent(typeof(MonDirector)) as MonDirector;
	
	}

	void Start () 
	{
	
		
	}
	void Update () 
	{

		
	}

}
