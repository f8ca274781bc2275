/*
 * Holds the game's shared client state in static fields, along with the code that fills it. That
 * state covers the account, the player's and mercenary's battle stats, battle spawn and timing
 * progress, mercenary and guest candidates, and loaded asset bundles. A battle is set up by
 * battleParameterInitialize, characterBattleParameterInitialize and
 * mercenaryBattleParameterInitialize; BattleProgress then tracks time stock, spawn patterns and
 * per-group results as groups are cleared. Guest save, config and recent-login files live under
 * the persistent data path and pass through Encryption. Asset bundle coroutines share the loaded,
 * streaming and failed collections, and static helpers build test accounts, level characters,
 * regenerate stamina and merge inventories.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// One instance registers itself as main in Awake and polls stamina in Update. Nearly all other
/// state is static, so it is shared by every caller and lasts for the life of the process.
/// </summary>
public class DataManager : MonoBehaviour
{
	/// <summary>
	/// Wrapper that gives JsonUtility an object with a list field, since it cannot write a bare
	/// list at the top level; accBatchSaveData fills one per output file.
	/// </summary>
	private class accBatch
	{
		public List<DataStateAccount> data;

		public accBatch()
		{
			data = new List<DataStateAccount>();
		}
	}

	/// <summary>
	/// Mutable progress of one battle: its phase, the per-group time stock, per-group results
	/// stored in milliseconds, and copies of each group's spawn tables indexed by
	/// groupDataCurrentIndex. battleParameterInitialize creates a fresh instance for every battle.
	/// </summary>
	public class BattleProgress
	{
		public enum Phases
		{
			None = -1,
			Initialize,
			Begin,
			Play,
			End,
			PostProcess
		}

		public Phases phase;

		public bool battleEnd;

		public bool timeCountdownEnabled;

		/// <summary>
		/// Seconds used in the current group. DeleteTimeStock adds to it, setNextGroup stores it as
		/// whole milliseconds, and resetTimeForNextGroup zeroes it.
		/// </summary>
		public float timeUsage;

		/// <summary>
		/// Seconds left in the current group. AddTimeStock and DeleteTimeStock keep it between 0
		/// and timeStockCap, but direct assignments elsewhere bypass that range.
		/// </summary>
		public float timeStock;

		/// <summary>
		/// Starting time stock of each group, set to 60 by the static constructor.
		/// </summary>
		public static readonly float timeStockBase;

		/// <summary>
		/// Upper limit applied by AddTimeStock, set to 120 by the static constructor.
		/// </summary>
		public static readonly float timeStockCap;

		/// <summary>
		/// Holds one entry per cleared group, appended by setNextGroup or rebuilt from a save; the
		/// total getters sum these lists.
		/// </summary>
		public List<int> timeUsagePerGroup;

		public List<int> timeRemainingPerGroup;

		public List<int> scorePerGroup;

		public List<int> rewardPerGroup;

		public int clearWaveTotal;

		/// <summary>
		/// Number of groups cleared. It keeps rising after groupDataCurrentIndex stops at the last
		/// group, and setNextGroup passes it plus one to the score formula.
		/// </summary>
		public int clearGroupTotal;

		/// <summary>
		/// Index into the per-group arrays below; setNextGroup never lets it pass groupLimit - 1.
		/// </summary>
		public int groupDataCurrentIndex;

		/// <summary>
		/// Number of groups in battleData, copied by battleParameterInitialize.
		/// </summary>
		public int groupLimit;

		public int useSkill;

		public int useOverdrive;

		public int useXceed;

		public int useBooster;

		public bool spawnMonsterEnabled;

		public int spawnMonsterTotal;

		public float spawnMonsterLastTime;

		/// <summary>
		/// For each group, the spawn list that battleSpawnMonsterID scans in order.
		/// </summary>
		public DataBaseBattle.SpawnData[][] spawnMonsterData;

		/// <summary>
		/// For each group, an inclusive [min, max] pair read by getMonsterRandomLevel.
		/// </summary>
		public int[][] spawnMonsterRandomLevel;

		/// <summary>
		/// For each group, a cycle of spawn amounts walked through by spawnPatternCurrentIndex.
		/// </summary>
		public int[][] spawnPattern;

		public int spawnPatternCurrentIndex;

		public int spawnMonsterTotalInCurrentPattern;

		/// <summary>
		/// Time.time of the last wave clear; both the constructor and startBattlePhase place it in
		/// the past.
		/// </summary>
		public float waveClearAtTime;

		/// <summary>
		/// Indexed by group, like spawnWaveInterval below, which battleParameterInitialize
		/// lengthens by the camera move time.
		/// </summary>
		public float[] spawnUnitInterval;

		public float[] spawnWaveInterval;

		/// <summary>
		/// Readonly; set to 3 in the constructor and never changed afterwards.
		/// </summary>
		public readonly float spawnGroupInterval;

		/// <summary>
		/// Reset to 0 by setNextGroup when a group is cleared.
		/// </summary>
		public int spawnTotalWaveInGroup;

		/// <summary>
		/// Per-group flag. setNextGroup clears it again for a repeated last group that has a boss
		/// enabled.
		/// </summary>
		public bool[] bossAlreadySpawn;

		/// <summary>
		/// Per-group [min, max] boss level pair. It stays an empty array until
		/// battleParameterInitialize sizes it, and getBossRandomLevel treats that empty case as
		/// level 1.
		/// </summary>
		public int[][] spawnBossRandomLevel;


        /// <summary>
        /// Starts with countdown and spawning on and with empty per-group arrays. Accessors that
        /// index by group therefore need battleParameterInitialize to size the arrays first;
        /// getBossRandomLevel is the exception, as it checks for the empty case.
        /// </summary>
        public BattleProgress()
		{
			timeCountdownEnabled = true;
            timeUsagePerGroup = new List<int>();
			timeRemainingPerGroup = new List<int>();
			scorePerGroup = new List<int>();
			rewardPerGroup = new List<int>();
			spawnMonsterEnabled = true;
			// -30 places the last wave clear 30 seconds before Time.time zero.
			waveClearAtTime = -30f;
			spawnUnitInterval = new float[0];
			spawnWaveInterval = new float[0];
			spawnGroupInterval = 3f;
			bossAlreadySpawn = new bool[0];
			spawnBossRandomLevel = new int[0][];
		}

		static BattleProgress()
		{
			timeStockBase = 60f;
			timeStockCap = 120f;
		}

		/// <summary>
		/// Adds seconds and clamps at timeStockCap: 110 + 15 gives 120, not 125. A negative addTime
		/// is not clamped at zero here.
		/// </summary>
		public void AddTimeStock(float addTime)
		{
			timeStock += addTime;
			if (timeStock > timeStockCap)
			{
				timeStock = timeStockCap;
			}
		}

		/// <summary>
		/// uses deleteTime seconds
		/// </summary>
		public void DeleteTimeStock(float deleteTime)
		{
			// The stock floors at zero, but timeUsage always grows by the full amount. With 5
			// seconds left, deleting 8 leaves a stock of 0 and adds 8 to timeUsage.
			timeStock -= deleteTime;
			timeUsage += deleteTime;
			if (timeStock < 0f)
			{
				timeStock = 0f;
			}
		}

		public int getTotalUsageTime()
		{
			// The four total getters sum their per-group integer lists. An empty list totals 0,
			// and the time totals are in milliseconds because setNextGroup stores them that way.
			int num = 0;
			for (int i = 0; i < timeUsagePerGroup.Count; i++)
			{
				num += timeUsagePerGroup[i];
			}
			return num;
		}

		public int getTotalRemainingTime()
		{
			int num = 0;
			for (int i = 0; i < timeRemainingPerGroup.Count; i++)
			{
				num += timeRemainingPerGroup[i];
			}
			return num;
		}

		public int getTotalScore()
		{
			int num = 0;
			for (int i = 0; i < scorePerGroup.Count; i++)
			{
				num += scorePerGroup[i];
			}
			return num;
		}

		public int getTotalReward()
		{
			int num = 0;
			for (int i = 0; i < rewardPerGroup.Count; i++)
			{
				num += rewardPerGroup[i];
			}
			return num;
		}

		public void resetTimeForNextGroup()
		{
			// Reads the static characterBattleParameter, not a field of this object, so the
			// booster extra time must be set before this runs. With 10 extra seconds the group
			// starts at 70.
			timeStock = timeStockBase + characterBattleParameter.boosterExtraTime;
			timeUsage = 0f;
        }

		public int getMonsterRandomLevel()
		{
			// Random.Range with ints excludes its upper bound, hence the +1: a pair [3, 5] yields
			// 3, 4 or 5.
			return UnityEngine.Random.Range(spawnMonsterRandomLevel[groupDataCurrentIndex][0], spawnMonsterRandomLevel[groupDataCurrentIndex][1] + 1);
		}

		public int getSpawnPatternAmount()
		{
			// Values of zero or less are treated as 1, so each pattern step spawns at least one
			// monster.
			int num = spawnPattern[groupDataCurrentIndex][spawnPatternCurrentIndex];
			if (num <= 0)
			{
				num = 1;
			}
			return num;
		}

		public void moveNextPattern()
		{
			// Wraps back to the first entry, so a pattern [2, 3] yields 2, 3, 2, 3 and so on.
			spawnPatternCurrentIndex++;
			if (spawnPatternCurrentIndex >= spawnPattern[groupDataCurrentIndex].Length)
			{
				spawnPatternCurrentIndex = 0;
			}
		}

		public int getBossRandomLevel()
		{
			// An empty array, as the constructor leaves it, falls back to level 1. Once sized, the
			// [min, max] pair is read inclusively, like the monster levels.
			if (spawnBossRandomLevel.Length > 0)
			{
				return UnityEngine.Random.Range(spawnBossRandomLevel[groupDataCurrentIndex][0], spawnBossRandomLevel[groupDataCurrentIndex][1] + 1);
			}
			return 1;
		}

		public void bossDefeated()
		{
			// Stops the countdown and spawning. It then sets the current-pattern counter to the
			// amount getSpawnPatternAmount reports for this step.
			timeCountdownEnabled = false;
			spawnMonsterEnabled = false;
			spawnMonsterTotalInCurrentPattern = getSpawnPatternAmount();
		}

		public void setNextGroup()
		{
			// Resets the pattern position and the group's wave count before recording the group's
			// results.
			spawnPatternCurrentIndex = 0;
			spawnTotalWaveInGroup = 0;
			// Times are stored as whole milliseconds, rounded down: 12.3456 seconds becomes 12345.
			timeUsagePerGroup.Add(Mathf.FloorToInt(timeUsage * 1000f));
			int num = Mathf.FloorToInt(timeStock * 1000f);
			timeRemainingPerGroup.Add(num);
			// The score uses the one-based number of the group being cleared and its remaining
			// milliseconds; the reward is then derived from that score.
			int num2 = ProcessManager.getWaveScore(clearGroupTotal + 1, num);
			scorePerGroup.Add(num2);
			int num3 = ProcessManager.getWaveReward(num2);
			rewardPerGroup.Add(num3);
			clearGroupTotal++;
			// Past the last group, the index stays at groupLimit - 1, so the final group's data
			// repeats. With groupLimit 3 the index goes 0, 1, 2, 2, 2 while clearGroupTotal keeps
			// counting.
			groupDataCurrentIndex++;
			if (groupDataCurrentIndex >= groupLimit)
			{
				groupDataCurrentIndex = groupLimit - 1;
				// A repeated last group with a boss gets its spawned flag cleared, so the boss can
				// appear again.
				if (battleData.groups[groupDataCurrentIndex].spawnBossEnabled)
				{
					bossAlreadySpawn[groupDataCurrentIndex] = false;
				}
			}
		}

		public void startBattlePhase()
		{
			timeCountdownEnabled = true;
			spawnMonsterEnabled = true;
			// Writes through the static battleProgress rather than this object; the two are the
			// same only when this instance is the current battle's. The clear time is set to 60
			// seconds before now.
			DataManager.battleProgress.waveClearAtTime = Time.time - 60f;
        }
	}

	/// <summary>
	/// Generic list wrapper that JsonUtility can serialize as a top-level object.
	/// </summary>
	[Serializable]
	public class DataSet<T>
	{
		public List<T> data;

		public DataSet()
		{
			data = new List<T>();
		}
	}

	public enum AssetResourceTypes
	{
		OfflineBundle,
		OnlineBundle,
		Assets
	}

	/// <summary>
	/// Serializable, so it can pass through JsonUtility. The quest list holds notices carrying only
	/// an id.
	/// </summary>
	[Serializable]
	public class BattleResult
	{
		public int score;

		public int time;

		public int wave;

		public int exp;

		public int beru;

		public bool levelUp;

		public List<QuestCompleteNotice> quest;

        public BattleResult()
		{
			quest = new List<QuestCompleteNotice>();
		}
	}

	/// <summary>
	/// Snapshot of a battle in progress. wave is the number of cleared groups, and the two lists
	/// hold per-group times in milliseconds, one entry per cleared group. battleGetSaveData writes
	/// it, and battleParameterInitialize reads it back when battleLoadSaveFlag is set.
	/// </summary>
	[Serializable]
	public class BattleSave
	{
		public int wave;

		public List<int> timeUse;

		public List<int> timeRemain;

        public BattleSave()
		{
			timeUse = new List<int>();
			timeRemain = new List<int>();
        }
	}

	/// <summary>
	/// The player's stats for one battle, rebuilt by characterBattleParameterInitialize. It also
	/// tracks combo hits, damage charge, overdrive and the boosters in effect, and pushes HP
	/// changes to the play UI.
	/// </summary>
	public class CharacterBattleParameter
	{
		public enum hitCountLevels
		{
			Normal,
			Nice,
			Great,
			Excellent,
			Awesome,
			Amazing,
			Exceed,
			BlastBreaker
		}

		/// <summary>
		/// Backing fields of HPMax and HP; setting values through the properties keeps the HP label
		/// in step.
		/// </summary>
		private int HPMax_;

		private int HP_;

		public float HPRegenerationRate;

		public int Attack;

		public int Defence;

		public float CriticalRate;

		public int FinalDamage;

		public float IgnoreDefencePercentage;

		public int[] SkillID;

		public float[] SkillCooldown;

		public float[] SkillCooldownEnd;

		public int ItemID;

		public float ItemCooldown;

		public float ItemCooldownEnd;

		public int ItemStock;

		public int ItemUsage;

		public int hitCount;

		public float hitLastTime;

		public hitCountLevels hitCountLevel;

		public int damageChargeStack;

		/// <summary>
		/// Raw charge per stack. The boosted value is read through damageChargePerStack.
		/// </summary>
		public int damageChargePerStack_;

		public float damageChargePerStackBoost;

		public bool overdriveApplyXceed;

		public int overdriveGauge;

		public int overdriveGaugeMax;

		public int overdrivePointCurrent;

		public int overdrivePointMax;

		/// <summary>
		/// Raw gain per hit, 10 by default; overdrivePointGainPerHit applies
		/// overdrivePointGainBoost to it.
		/// </summary>
		private int overdrivePointGainPerHit_;

		public float overdrivePointGainBoost;

		/// <summary>
		/// Combo-based factor set by updateOverdrivePointGainMultiplier, ranging from 1.0 to 2.4.
		/// </summary>
		public float overdrivePointGainMultiplier;

		/// <summary>
		/// Set to 3 by characterBattleParameterInitialize when the character starts with an active
		/// boost; otherwise it stays at 0.
		/// </summary>
		public int continueCredit;

		public float boosterExtraTime;

		public List<int> boosterList;


        /// <summary>
        /// Skill slots start empty (-1) and no item is set. The boost factors start at 1, so stats
        /// are unchanged until boosters are applied.
        /// </summary>
        public CharacterBattleParameter()
		{
			SkillID = new int[2]
			{
				-1,
				-1
			};
			SkillCooldown = new float[2];
			SkillCooldownEnd = new float[2];
			ItemID = -1;
			damageChargePerStackBoost = 1f;
			overdriveGaugeMax = 3;
			overdrivePointMax = 1000;
			overdrivePointGainPerHit_ = 10;
			overdrivePointGainBoost = 1f;
			overdrivePointGainMultiplier = 1f;
			boosterList = new List<int>();
		}

		public int HPMax
		{
			get
			{
				return HPMax_;
			}
			set
			{
				HPMax_ = value;
				// The cast uses Unity's object truthiness, so a destroyed UIPlay counts as missing
				// and only the value is stored.
				if ((bool)UIPlay.main)
				{
					UIPlay.main.infoHP_Txt.text = HP_ + "/" + HPMax_;
				}
			}
		}

		public int HP
		{
			get
			{
				return HP_;
			}
			set
			{
				// Only a decrease starts the shake, which lasts 0.24 seconds from now. Healing or
				// an equal value just updates the text, shown as HP/HPMax.
				if (value < HP_ && (bool)UIPlay.main)
				{
					UIPlay.main.infoHPShakeEndTime = Time.time + 0.24f;
				}
				HP_ = value;
				if ((bool)UIPlay.main)
				{
					UIPlay.main.infoHP_Txt.text = HP_ + "/" + HPMax_;
				}
			}
		}

		public void updateHitCountLevel()
		{
			// Maps the combo count to a tier: 0-1 Normal, 2-5 Nice, 6-8 Great, 9-14 Excellent,
			// 15-19 Awesome, 20-29 Amazing, 30-39 Exceed, 40 and up BlastBreaker.
			if (hitCount < 2)
			{
				hitCountLevel = hitCountLevels.Normal;
			}
			else if (hitCount < 6)
			{
				hitCountLevel = hitCountLevels.Nice;
			}
			else if (hitCount < 9)
			{
				hitCountLevel = hitCountLevels.Great;
			}
			else if (hitCount < 15)
			{
				hitCountLevel = hitCountLevels.Excellent;
			}
			else if (hitCount < 20)
			{
				hitCountLevel = hitCountLevels.Awesome;
			}
			else if (hitCount < 30)
			{
				hitCountLevel = hitCountLevels.Amazing;
			}
			else if (hitCount < 40)
			{
				hitCountLevel = hitCountLevels.Exceed;
			}
			else
			{
				hitCountLevel = hitCountLevels.BlastBreaker;
			}
		}

		public int damageChargePerStack
		{
			get
			{
				// Applies the booster factor and rounds: a raw 25 with a factor of 1.2 reads as
				// 30.
				return Mathf.RoundToInt((float)damageChargePerStack_ * damageChargePerStackBoost);
			}
			set
			{
				damageChargePerStack_ = value;
			}
		}

		public void damageChargeStackClear()
		{
			damageChargeStack = 0;
		}

		public int overdrivePointGainPerHit
		{
			get
			{
				// A raw gain of 10 with a boost of 1.3 reads as 13.
				return Mathf.RoundToInt((float)overdrivePointGainPerHit_ * overdrivePointGainBoost);
			}
			set
			{
				overdrivePointGainPerHit_ = value;
			}
		}

		public void updateOverdrivePointGainMultiplier()
		{
			// Reads hitCountLevel, so updateHitCountLevel has to run first. Each tier adds 0.2: 12
			// hits give Excellent and therefore 1.6.
			if (hitCountLevel == hitCountLevels.Normal)
			{
				overdrivePointGainMultiplier = 1f;
			}
			else if (hitCountLevel == hitCountLevels.Nice)
			{
				overdrivePointGainMultiplier = 1.2f;
			}
			else if (hitCountLevel == hitCountLevels.Great)
			{
				overdrivePointGainMultiplier = 1.4f;
			}
			else if (hitCountLevel == hitCountLevels.Excellent)
			{
				overdrivePointGainMultiplier = 1.6f;
			}
			else if (hitCountLevel == hitCountLevels.Awesome)
			{
				overdrivePointGainMultiplier = 1.8f;
			}
			else if (hitCountLevel == hitCountLevels.Amazing)
			{
				overdrivePointGainMultiplier = 2f;
			}
			else if (hitCountLevel == hitCountLevels.Exceed)
			{
				overdrivePointGainMultiplier = 2.2f;
			}
			else
			{
				overdrivePointGainMultiplier = 2.4f;
			}
		}

		public void overdriveGaugeConsume()
		{
			// An empty gauge is left untouched.
			if (overdriveGauge <= 0)
			{
				return;
			}
			// A full gauge is spent at once: gauge and points drop to zero and the Xceed flag is
			// set.
			if (overdriveGauge >= overdriveGaugeMax)
			{
				overdriveGauge = 0;
				overdrivePointCurrent = 0;
				overdriveApplyXceed = true;
				return;
			}
			// Otherwise one segment is spent. Points drop by overdrivePointMax / overdriveGaugeMax
			// rounded down, which is 333 with the defaults, so 700 points and a gauge of 2 become
			// 367 and 1, and the Xceed flag is cleared.
			overdriveGauge--;
			overdrivePointCurrent -= Mathf.FloorToInt((float)overdrivePointMax / (float)overdriveGaugeMax);
			if (overdrivePointCurrent < 0)
			{
				overdrivePointCurrent = 0;
			}
			overdriveApplyXceed = false;
		}

		public void applyBooster(int[] newBooster)
		{
			// Duplicates are skipped, so applying the same booster twice has no extra effect;
			// stats are then recomputed from the whole list.
			for (int i = 0; i < newBooster.Length; i++)
			{
				if (!boosterList.Contains(newBooster[i]))
				{
					boosterList.Add(newBooster[i]);
				}
			}
			updateBattleStatusFromBooster();
		}

		public bool ChkBooster(int boosterId)
		{
			return boosterList.Contains(boosterId);
        }

		public void updateBattleStatusFromBooster()
        {
            // Recomputes stats from the current character, its six equipped items and the booster
            // list, using the same ProcessManager formulas as characterBattleParameterInitialize.
            DataStateCharacter currentCharacter = DataManager.dataAccount.getCurrentCharacter();
			DataBaseCharacter dataBaseCharacter = DataBase.AccessData<DataBaseCharacter>((int)currentCharacter.classType);
			DataStateItemEquipment[] array = new DataStateItemEquipment[6]
			{
				DataManager.dataAccount.getItemEquipment(currentCharacter.equipmentSet[0]),
				DataManager.dataAccount.getItemEquipment(currentCharacter.equipmentSet[1]),
				DataManager.dataAccount.getItemEquipment(currentCharacter.equipmentSet[2]),
				DataManager.dataAccount.getItemEquipment(currentCharacter.equipmentSet[3]),
				DataManager.dataAccount.getItemEquipment(currentCharacter.equipmentSet[4]),
				DataManager.dataAccount.getItemEquipment(currentCharacter.equipmentSet[5])
			};
			int num = ProcessManager.characterGetParameter_HPMax(true, dataBaseCharacter, currentCharacter, array, boosterList.ToArray());
			// HPMax and HP are set on this object, and HP is refilled to the new maximum. Attack,
			// Defence and CriticalRate are written to the static characterBattleParameter instead.
			HPMax = num;
			HP = num;
			characterBattleParameter.Attack = ProcessManager.characterGetParameter_Attack(true, dataBaseCharacter, currentCharacter, array, boosterList.ToArray());
			characterBattleParameter.Defence = ProcessManager.characterGetParameter_Defend(true, dataBaseCharacter, currentCharacter, array, boosterList.ToArray());
			characterBattleParameter.CriticalRate = ProcessManager.characterGetParameter_CriticalRate(true, dataBaseCharacter, currentCharacter, array, boosterList.ToArray());
			float num2 = 1f;
			float num3 = 1f;
			// Percentage boosts of the two kinds add up on top of 1: boosters of +20% and +10% to
			// the overdrive gauge give 1.3. Ids without a DataBaseItemUsable record are skipped.
			for (int i = 0; i < boosterList.Count; i++)
			{
				DataBaseItemUsable dataBaseItemUsable = DataBase.AccessData<DataBaseItemUsable>(boosterList[i]);
				if (!(dataBaseItemUsable != null))
				{
					continue;
				}
				for (int j = 0; j < dataBaseItemUsable.effects.Count; j++)
				{
					if (dataBaseItemUsable.effects[j].boosterDefine == DataBaseItemUsable.Effect.Boosts.OverdriveGauge && dataBaseItemUsable.effects[j].valueDefine == DataBaseItemUsable.Effect.Values.Percentage)
					{
						num2 += (float)dataBaseItemUsable.effects[j].value * 0.01f;
					}
					if (dataBaseItemUsable.effects[j].boosterDefine == DataBaseItemUsable.Effect.Boosts.ChargeDamage && dataBaseItemUsable.effects[j].valueDefine == DataBaseItemUsable.Effect.Values.Percentage)
					{
						num3 += (float)dataBaseItemUsable.effects[j].value * 0.01f;
					}
				}
			}
			damageChargePerStackBoost = num3;
			overdrivePointGainBoost = num2;
		}
	}

	/// <summary>
	/// Stats of the hired mercenary for one battle, filled by mercenaryBattleParameterInitialize.
	/// SkillCooldown defaults to 1 and stays at 1 when the mercenary has no skill.
	/// </summary>
	public class MercenaryBattleParameter
	{
		public int Attack;

		public float CriticalRate;

		public int FinalDamage;

		public float IgnoreDefencePercentage;

		public int SkillID;

		public float SkillCooldown;

		public float SkillCooldownEnd;

		public MercenaryBattleParameter()
		{
			SkillID = -1;
			SkillCooldown = 1f;
		}
	}

	[Serializable]
	public class QuestCompleteNotice
	{
		public int id;
	}

	/// <summary>
	/// Solo ranking snapshot. unitInitializeData matches its entries' getAccountID against units to
	/// find ranked players.
	/// </summary>
	[Serializable]
	public class RankSoloData
	{
		public int state;

		public string dayStart;

		public string dayEnd;

		public long timeStart;

		public long timeEnd;

		public List<DataStateRankSolo> data;

		public RankSoloData()
		{
			dayStart = string.Empty;
			dayEnd = string.Empty;
			data = new List<DataStateRankSolo>();
		}
	}

	/// <summary>
	/// Guild ranking snapshot with the same layout as RankSoloData.
	/// </summary>
	[Serializable]
	public class RankGuildData
	{
		public int state;

		public string dayStart;

		public string dayEnd;

		public long timeStart;

		public long timeEnd;

		public List<DataStateRankGuild> data;

		public RankGuildData()
		{
			dayStart = string.Empty;
			dayEnd = string.Empty;
			data = new List<DataStateRankGuild>();
		}
	}

	/// <summary>
	/// Contents of RecentLogin.bbm. loginType defaults to 1, the same value recentLogin returns
	/// when the file is missing.
	/// </summary>
	public class RecentLoginData
	{
		public int loginType;

		public RecentLoginData()
		{
			loginType = 1;
		}
	}

    public static DataManager main;
	/// <summary>
	/// Replaced wholesale by recAccountData, LoadGuestData and CreateGuestData, so references taken
	/// before those calls keep pointing at the old account.
	/// </summary>
	public static DataStateAccount dataAccount;
	/// <summary>
	/// Set once dataAccountPreloadItemDataBase has run; nothing in this class resets it.
	/// </summary>
	private static bool dataAccountPreloadItemDataBase_Initizlied;
	/// <summary>
	/// Seconds between stamina requests; 60 by default and replaced in Awake.
	/// </summary>
	private static float staminaUpdateInterval;
	private static float staminaUpdateLastTime;

    // precalculated character status of player, include equip and boosters
    public static CharacterBattleParameter characterBattleParameter;

    // lists of stranger/friend character available for mercenary.
    public static List<DataStateCharacter> unitID_TopPlayer;
	public static List<DataStateCharacter> unitID_Friend;
	public static List<DataStateCharacter> unitID_StrangerAvatar;
	public static List<DataStateCharacter> unitID_StrangerNonAvatar;

    // contains information of strangers and friends.
    public static List<DataStateUnit> unitData;
	/// <summary>
	/// Friends and guild members found in unitData, sorted by unitInitializeData.
	/// </summary>
	public static List<DataStateUnit> unitData_Friend;
	public static List<DataStateUnit> unitData_Guild;
	public static bool unitDataSent;
	public static bool unitInitialized;
    
    public static bool mercenaryEnabled;
    /// <summary>
    /// The chosen mercenary, or null for none; mercenaryBattleParameterInitialize derives
    /// mercenaryEnabled from it.
    /// </summary>
    public static DataStateCharacter mercenary;
    public static MercenaryBattleParameter mercenaryBattleParameter;
    /// <summary>
    /// Result of createMercenaryList.
    /// </summary>
    public static DataStateCharacter[] mercenaryList;

    // contains last time using for each mercenary, to determain which
    // mercenary should be included in mercenaryList for current battle
    public static Mercenary.Log mercenaryLog;

    // avatars of other players for current battle
    public static DataStateCharacter[] guestList;

	public static Dictionary<int, DataStateMonster> monsterState;
	public static Dictionary<int, int> monsterDamageScore;
	/// <summary>
	/// Counter behind monsterGenerateID. It resets to 100, so the first ID of a battle is 101.
	/// </summary>
	private static int monsterUniqueIDGenerator;

	/// <summary>
	/// Definition of the current battle's groups; battleParameterInitialize copies its per-group
	/// data into battleProgress.
	/// </summary>
	public static DataBaseBattle battleData;
	public static BattleProgress battleProgress;
	/// <summary>
	/// When set, battleParameterInitialize resumes from the current character's saveBattle and then
	/// clears the flag.
	/// </summary>
	public static bool battleLoadSaveFlag;
	public static BattleResult battleResultData;

	public static int questUnlockCost;

	public static List<QuestCompleteNotice> questCompleteNotices;

	public static RankSoloData rankSoloData;

	public static RankGuildData rankGuildData;

	/// <summary>
	/// Set to true in the static constructor and readonly. Every file method encrypts; those that
	/// also test ClientManager.main skip the step when it is null.
	/// </summary>
	private static readonly bool localDataEncryption;

	/// <summary>
	/// Defaults to Assets, in which case assetBundlePreloading returns at once and assetLoad yields
	/// no asset.
	/// </summary>
	public static AssetResourceTypes assetResourceType;

	private static readonly string assetBundleLoad_OfflinePath;

	/// <summary>
	/// Index into the platform's mirror list, used by getAssetBundleLoad_OnlinePath.
	/// </summary>
	public static int assetBundleLoad_MirrorIndex;

	/// <summary>
	/// Bundles loaded so far, keyed by bundle file name.
	/// </summary>
	public static Dictionary<string, AssetBundle> assetBundleLoaded;

	/// <summary>
	/// Requests in progress, keyed by bundle name; each entry stays 0.25 seconds after its request
	/// finishes. assetBundlePreloading skips names found here, so a bundle is not requested twice.
	/// </summary>
	public static Dictionary<string, WWW> assetBundleStreamingList;

	/// <summary>
	/// Names whose last request failed. assetBundlePreloading clears a name before retrying it and
	/// counts a failed name as finished while waiting.
	/// </summary>
	private static HashSet<string> assetBundleFailed = new HashSet<string>();

	/// <summary>
	/// Name pools for AccBatchCreateData, 100 entries each and indexed by account number, so at
	/// most 100 batch accounts can be named.
	/// </summary>
	private static string[] accBatchName;
    private static string[] accBatchCha0;
    private static string[] accBatchCha1;
    private static string[] accBatchCha2;

	/// <summary>
	/// Gives every static field its starting value before first use; battleProgress and
	/// characterBattleParameter are later replaced for each battle.
	/// </summary>
	static DataManager()
	{
		dataAccount = new DataStateAccount();
		dataAccountPreloadItemDataBase_Initizlied = false;
		staminaUpdateInterval = 60f;
		staminaUpdateLastTime = 0f;
		characterBattleParameter = new CharacterBattleParameter();
		unitID_TopPlayer = new List<DataStateCharacter>();
		unitID_Friend = new List<DataStateCharacter>();
		unitID_StrangerAvatar = new List<DataStateCharacter>();
		unitID_StrangerNonAvatar = new List<DataStateCharacter>();
		unitData = new List<DataStateUnit>();
		unitData_Friend = new List<DataStateUnit>();
		unitData_Guild = new List<DataStateUnit>();
		unitDataSent = false;
		unitInitialized = false;
		mercenaryEnabled = true;
		mercenaryBattleParameter = new MercenaryBattleParameter();
		mercenaryList = new DataStateCharacter[0];
		mercenaryLog = new Mercenary.Log();
		guestList = new DataStateCharacter[0];
		monsterState = new Dictionary<int, DataStateMonster>();
		monsterDamageScore = new Dictionary<int, int>();
		monsterUniqueIDGenerator = 100;
		// ScriptableObject.CreateInstance gives an empty battle definition until a real one is
		// assigned.
		battleData = ScriptableObject.CreateInstance<DataBaseBattle>();
		battleProgress = new BattleProgress();
		battleLoadSaveFlag = false;
		battleResultData = new BattleResult();
		questUnlockCost = 1;
		questCompleteNotices = new List<QuestCompleteNotice>();
		rankSoloData = new RankSoloData();
		rankGuildData = new RankGuildData();
		localDataEncryption = true;
		assetResourceType = AssetResourceTypes.Assets;
		assetBundleLoad_OfflinePath = "file:///D:/BlastBreakerMobile_Bundles/";
		assetBundleLoad_MirrorIndex = 0;
		assetBundleLoaded = new Dictionary<string, AssetBundle>();
		assetBundleStreamingList = new Dictionary<string, WWW>();
		accBatchName = new string[100]
		{
			"TestPlayer001", "TestPlayer002", "TestPlayer003", "TestPlayer004", "TestPlayer005", "TestPlayer006", "TestPlayer007", "TestPlayer008", "TestPlayer009", "TestPlayer010",
			"TestPlayer011", "TestPlayer012", "TestPlayer013", "TestPlayer014", "TestPlayer015", "TestPlayer016", "TestPlayer017", "TestPlayer018", "TestPlayer019", "TestPlayer020",
			"TestPlayer021", "TestPlayer022", "TestPlayer023", "TestPlayer024", "TestPlayer025", "TestPlayer026", "TestPlayer027", "TestPlayer028", "TestPlayer029", "TestPlayer030",
			"TestPlayer031", "TestPlayer032", "TestPlayer033", "TestPlayer034", "TestPlayer035", "TestPlayer036", "TestPlayer037", "TestPlayer038", "TestPlayer039", "TestPlayer040",
			"TestPlayer041", "TestPlayer042", "TestPlayer043", "TestPlayer044", "TestPlayer045", "TestPlayer046", "TestPlayer047", "TestPlayer048", "TestPlayer049", "TestPlayer050",
			"TestPlayer051", "TestPlayer052", "TestPlayer053", "TestPlayer054", "TestPlayer055", "TestPlayer056", "TestPlayer057", "TestPlayer058", "TestPlayer059", "TestPlayer060",
			"TestPlayer061", "TestPlayer062", "TestPlayer063", "TestPlayer064", "TestPlayer065", "TestPlayer066", "TestPlayer067", "TestPlayer068", "TestPlayer069", "TestPlayer070",
			"TestPlayer071", "TestPlayer072", "TestPlayer073", "TestPlayer074", "TestPlayer075", "TestPlayer076", "TestPlayer077", "TestPlayer078", "TestPlayer079", "TestPlayer080",
			"TestPlayer081", "TestPlayer082", "TestPlayer083", "TestPlayer084", "TestPlayer085", "TestPlayer086", "TestPlayer087", "TestPlayer088", "TestPlayer089", "TestPlayer090",
			"TestPlayer091", "TestPlayer092", "TestPlayer093", "TestPlayer094", "TestPlayer095", "TestPlayer096", "TestPlayer097", "TestPlayer098", "TestPlayer099", "TestPlayer100"
		};
		accBatchCha0 = new string[100]
		{
			"TestSword001", "TestSword002", "TestSword003", "TestSword004", "TestSword005", "TestSword006", "TestSword007", "TestSword008", "TestSword009", "TestSword010",
			"TestSword011", "TestSword012", "TestSword013", "TestSword014", "TestSword015", "TestSword016", "TestSword017", "TestSword018", "TestSword019", "TestSword020",
			"TestSword021", "TestSword022", "TestSword023", "TestSword024", "TestSword025", "TestSword026", "TestSword027", "TestSword028", "TestSword029", "TestSword030",
			"TestSword031", "TestSword032", "TestSword033", "TestSword034", "TestSword035", "TestSword036", "TestSword037", "TestSword038", "TestSword039", "TestSword040",
			"TestSword041", "TestSword042", "TestSword043", "TestSword044", "TestSword045", "TestSword046", "TestSword047", "TestSword048", "TestSword049", "TestSword050",
			"TestSword051", "TestSword052", "TestSword053", "TestSword054", "TestSword055", "TestSword056", "TestSword057", "TestSword058", "TestSword059", "TestSword060",
			"TestSword061", "TestSword062", "TestSword063", "TestSword064", "TestSword065", "TestSword066", "TestSword067", "TestSword068", "TestSword069", "TestSword070",
			"TestSword071", "TestSword072", "TestSword073", "TestSword074", "TestSword075", "TestSword076", "TestSword077", "TestSword078", "TestSword079", "TestSword080",
			"TestSword081", "TestSword082", "TestSword083", "TestSword084", "TestSword085", "TestSword086", "TestSword087", "TestSword088", "TestSword089", "TestSword090",
			"TestSword091", "TestSword092", "TestSword093", "TestSword094", "TestSword095", "TestSword096", "TestSword097", "TestSword098", "TestSword099", "TestSword100"
		};
		accBatchCha1 = new string[100]
		{
			"TestArcher001", "TestArcher002", "TestArcher003", "TestArcher004", "TestArcher005", "TestArcher006", "TestArcher007", "TestArcher008", "TestArcher009", "TestArcher010",
			"TestArcher011", "TestArcher012", "TestArcher013", "TestArcher014", "TestArcher015", "TestArcher016", "TestArcher017", "TestArcher018", "TestArcher019", "TestArcher020",
			"TestArcher021", "TestArcher022", "TestArcher023", "TestArcher024", "TestArcher025", "TestArcher026", "TestArcher027", "TestArcher028", "TestArcher029", "TestArcher030",
			"TestArcher031", "TestArcher032", "TestArcher033", "TestArcher034", "TestArcher035", "TestArcher036", "TestArcher037", "TestArcher038", "TestArcher039", "TestArcher040",
			"TestArcher041", "TestArcher042", "TestArcher043", "TestArcher044", "TestArcher045", "TestArcher046", "TestArcher047", "TestArcher048", "TestArcher049", "TestArcher050",
			"TestArcher051", "TestArcher052", "TestArcher053", "TestArcher054", "TestArcher055", "TestArcher056", "TestArcher057", "TestArcher058", "TestArcher059", "TestArcher060",
			"TestArcher061", "TestArcher062", "TestArcher063", "TestArcher064", "TestArcher065", "TestArcher066", "TestArcher067", "TestArcher068", "TestArcher069", "TestArcher070",
			"TestArcher071", "TestArcher072", "TestArcher073", "TestArcher074", "TestArcher075", "TestArcher076", "TestArcher077", "TestArcher078", "TestArcher079", "TestArcher080",
			"TestArcher081", "TestArcher082", "TestArcher083", "TestArcher084", "TestArcher085", "TestArcher086", "TestArcher087", "TestArcher088", "TestArcher089", "TestArcher090",
			"TestArcher091", "TestArcher092", "TestArcher093", "TestArcher094", "TestArcher095", "TestArcher096", "TestArcher097", "TestArcher098", "TestArcher099", "TestArcher100"
		};
		accBatchCha2 = new string[100]
		{
			"TestMage001", "TestMage002", "TestMage003", "TestMage004", "TestMage005", "TestMage006", "TestMage007", "TestMage008", "TestMage009", "TestMage010",
			"TestMage011", "TestMage012", "TestMage013", "TestMage014", "TestMage015", "TestMage016", "TestMage017", "TestMage018", "TestMage019", "TestMage020",
			"TestMage021", "TestMage022", "TestMage023", "TestMage024", "TestMage025", "TestMage026", "TestMage027", "TestMage028", "TestMage029", "TestMage030",
			"TestMage031", "TestMage032", "TestMage033", "TestMage034", "TestMage035", "TestMage036", "TestMage037", "TestMage038", "TestMage039", "TestMage040",
			"TestMage041", "TestMage042", "TestMage043", "TestMage044", "TestMage045", "TestMage046", "TestMage047", "TestMage048", "TestMage049", "TestMage050",
			"TestMage051", "TestMage052", "TestMage053", "TestMage054", "TestMage055", "TestMage056", "TestMage057", "TestMage058", "TestMage059", "TestMage060",
			"TestMage061", "TestMage062", "TestMage063", "TestMage064", "TestMage065", "TestMage066", "TestMage067", "TestMage068", "TestMage069", "TestMage070",
			"TestMage071", "TestMage072", "TestMage073", "TestMage074", "TestMage075", "TestMage076", "TestMage077", "TestMage078", "TestMage079", "TestMage080",
			"TestMage081", "TestMage082", "TestMage083", "TestMage084", "TestMage085", "TestMage086", "TestMage087", "TestMage088", "TestMage089", "TestMage090",
			"TestMage091", "TestMage092", "TestMage093", "TestMage094", "TestMage095", "TestMage096", "TestMage097", "TestMage098", "TestMage099", "TestMage100"
		};
	}

    /// <summary>
    /// Replaces the whole account object with one parsed from JSON by JsonUtility.
    /// </summary>
    public static void recAccountData(string accountData)
	{
		dataAccount = JsonUtility.FromJson<DataStateAccount>(accountData);
	}

	public static void dataAccountPreloadItemDataBase()
	{
		// Looks up the database record of each owned equipment and usable item, once per process.
		// The results are discarded, so only the side effect of the lookup remains, and items
		// added later are not visited.
		if (dataAccountPreloadItemDataBase_Initizlied)
		{
			return;
		}
		foreach (DataStateItemEquipment dataItemEquipment in dataAccount.dataItemEquipment)
		{
			DataBase.AccessData<DataBaseItemEquipment>(dataItemEquipment.id);
		}
		for (int i = 0; i < dataAccount.dataItemUsable.Count; i++)
		{
			DataBase.AccessData<DataBaseItemUsable>(dataAccount.dataItemUsable[i].id);
		}
		dataAccountPreloadItemDataBase_Initizlied = true;
	}

    /// <summary>Requests a stamina update from the server through interval while in the lobby</summary>
    private void dataAccountUpdateStaminaThread()
    {
        // Runs every frame from Update, but sends a request only while a lobby UI exists and more
        // than staminaUpdateInterval seconds have passed. Since the last time starts at 0, the
        // first request goes out once Time.time passes the interval.
        if (UILobby.main && Time.time - staminaUpdateLastTime > staminaUpdateInterval)
        {
            NetworkManager.main.reqUpdateStamina(dataAccount.chaPlayingSlot, 0, 0);
            staminaUpdateLastTime = Time.time;
        }
    }

	public static void characterBattleParameterInitialize()
	{
		// Builds a fresh set of player stats from the current character and the six items in its
		// equipment set.
		DataStateCharacter currentCharacter = dataAccount.getCurrentCharacter();
		DataBaseCharacter dataBaseCharacter = DataBase.AccessData<DataBaseCharacter>((int)currentCharacter.classType);
		DataStateItemEquipment[] array = new DataStateItemEquipment[6]
		{
				dataAccount.getItemEquipment(currentCharacter.equipmentSet[0]),
				dataAccount.getItemEquipment(currentCharacter.equipmentSet[1]),
				dataAccount.getItemEquipment(currentCharacter.equipmentSet[2]),
				dataAccount.getItemEquipment(currentCharacter.equipmentSet[3]),
				dataAccount.getItemEquipment(currentCharacter.equipmentSet[4]),
				dataAccount.getItemEquipment(currentCharacter.equipmentSet[5])
		};
		// A new object replaces the old one, so boosters, combo and overdrive state from a
		// previous battle are dropped.
		characterBattleParameter = new CharacterBattleParameter();
		// A boost state of 1 grants booster 1 with 10 extra seconds when boostIndex is below 2,
		// and booster 2 with 20 extra seconds otherwise, plus 3 continue credits.
		if (currentCharacter.boostState == 1)
		{
			if (currentCharacter.boostIndex < 2)
			{
				characterBattleParameter.boosterExtraTime = 10f;
				characterBattleParameter.boosterList.Add(1);
			}
			else
			{
				characterBattleParameter.boosterExtraTime = 20f;
				characterBattleParameter.boosterList.Add(2);
			}
			characterBattleParameter.continueCredit = 3;
			// Runs after the new object is stored in characterBattleParameter, so
			// resetTimeForNextGroup reads the new extra time: 60 + 20 = 80 seconds. It acts on
			// whichever battleProgress exists now, and battleParameterInitialize later replaces
			// that object and resets the stock to timeStockBase.
			battleProgress.resetTimeForNextGroup();
		}
		// HP starts full at the computed maximum, which includes mercenary passives and boosters.
		int num = (characterBattleParameter.HPMax = ProcessManager.characterGetParameter_HPMax(includeMercPassive: true, dataBaseCharacter, currentCharacter, array, characterBattleParameter.boosterList.ToArray()));
		characterBattleParameter.HP = num;
		// Base regeneration is stored as a percentage: 5 becomes 0.05.
		characterBattleParameter.HPRegenerationRate = (float)dataBaseCharacter.statusBaseHPRegeneration * 0.01f;
		characterBattleParameter.Attack = ProcessManager.characterGetParameter_Attack(true, dataBaseCharacter, currentCharacter, array, characterBattleParameter.boosterList.ToArray());
		characterBattleParameter.Defence = ProcessManager.characterGetParameter_Defend(true, dataBaseCharacter, currentCharacter, array, characterBattleParameter.boosterList.ToArray());
		characterBattleParameter.CriticalRate = ProcessManager.characterGetParameter_CriticalRate(true, dataBaseCharacter, currentCharacter, array, characterBattleParameter.boosterList.ToArray());
		characterBattleParameter.FinalDamage = ProcessManager.characterGetParameter_AdditionalDamage(true, currentCharacter);
		characterBattleParameter.IgnoreDefencePercentage = ProcessManager.characterGetParameter_IgnoreDefencePercentage(true, currentCharacter);

        // Empty skill slots keep -1 and a cooldown of 0.
        for (int i = 0; i < 2; i++)
		{
			characterBattleParameter.SkillID[i] = currentCharacter.skillActiveSet[i];
			if (characterBattleParameter.SkillID[i] > -1)
			{
				characterBattleParameter.SkillCooldown[i] = ProcessManager.characterGetParameter_Cooldown(true, DataBase.AccessData<DataBaseSkill>(characterBattleParameter.SkillID[i]), currentCharacter);
			}
		}
		characterBattleParameter.ItemID = currentCharacter.itemSet;
		// With no item set, the stock is 0. Otherwise the cooldown comes from the item record and
		// the stock from the account's quantity.
		if (characterBattleParameter.ItemID > -1)
		{
			characterBattleParameter.ItemCooldown = DataBase.AccessData<DataBaseItemUsable>(characterBattleParameter.ItemID).cooldown;
			characterBattleParameter.ItemStock = dataAccount.GetItemUsable_Quantity(characterBattleParameter.ItemID);
		}
		else
		{
			characterBattleParameter.ItemStock = 0;
		}
		// Stats are complete at this point; the rest only refreshes the play UI and is skipped
		// when no play UI exists.
		if (!UIPlay.main)
		{
			return;
		}
		for (int j = 0; j < 2; j++)
		{
			characterBattleParameter.SkillID[j] = currentCharacter.skillActiveSet[j];
			if (characterBattleParameter.SkillID[j] > -1)
			{
				// Icons are looked up by the skill ID divided by 10000, using integer division.
				UIPlay.main.skillIcon[j].sprite = ClientManager.getSkillIcon(characterBattleParameter.SkillID[j] / 10000);
				UIPlay.main.skillIcon[j].gameObject.SetActive(true);
			}
			else
			{
				UIPlay.main.skillIcon[j].gameObject.SetActive(false);
			}
		}
		if (characterBattleParameter.ItemID > -1)
		{
			UIPlay.main.itemIcon.sprite = ClientManager.getItemIcon(characterBattleParameter.ItemID);
			UIPlay.main.itemIcon.gameObject.SetActive(true);
			UIPlay.main.itemQuantityUpdate();
		}
		else
		{
			UIPlay.main.itemIcon.gameObject.SetActive(false);
			UIPlay.main.itemQuantityUpdate();
		}
		UIPlay.main.boosterInfoUpdate();
    }

    public static void unitInitializeData()
    {
        // Runs once; later calls return at once until unitInitialized is cleared. unitData itself
        // is only read here, never rebuilt.
        if (unitInitialized)
        {
            return;
        }

        unitID_TopPlayer = new List<DataStateCharacter>();
        unitID_Friend = new List<DataStateCharacter>();
        unitID_StrangerAvatar = new List<DataStateCharacter>();
        unitID_StrangerNonAvatar = new List<DataStateCharacter>();
        unitData_Friend = new List<DataStateUnit>();
        unitData_Guild = new List<DataStateUnit>();
        // Each unit is classified three ways: as a friend if its ID is in the friend list, as a
        // guild member if the account is in a guild (ID not -1) that lists it, and as ranked if it
        // appears in the solo ranking.
        for (int i = 0; i < unitData.Count; i++)
        {
            bool flag = false;
            for (int j = 0; j < dataAccount.dataFriend.Count; j++)
            {
                if (dataAccount.dataFriend[j].ID == unitData[i].uniqueID)
                {
                    flag = true;
                    unitData_Friend.Add(unitData[i]);
                    break;
                }
            }
            if (dataAccount.dataGuild.ID != -1)
            {
                for (int k = 0; k < dataAccount.dataGuild.guildMember.Count; k++)
                {
                    if (dataAccount.dataGuild.guildMember[k].ID == unitData[i].uniqueID)
                    {
                        unitData_Guild.Add(unitData[i]);
                        break;
                    }
                }
            }
            bool flag2 = false;
            for (int l = 0; l < rankSoloData.data.Count; l++)
            {
                if (rankSoloData.data[l].getAccountID() == unitData[i].uniqueID)
                {
                    flag2 = true;
                    break;
                }
            }
            // Only Active characters are listed. Friends' characters go to unitID_Friend and
            // others to the avatar or non-avatar stranger list, while ranked players' characters
            // also go to unitID_TopPlayer, so one character object can sit in two lists.
            for (int m = 0; m < unitData[i].dataCharacters.Count; m++)
            {
                if (unitData[i].dataCharacters[m].State == DataStateCharacter.States.Active)
                {
                    if (flag)
                    {
                        DataStateCharacter dataStateCharacter = unitData[i].dataCharacters[m];
                        // markID and markIndex record the owning account and slot;
                        // createMercenaryList and createGuestList use markID to take at most one
                        // character per account.
                        dataStateCharacter.markID = unitData[i].uniqueID;
                        dataStateCharacter.markIndex = m;
                        unitID_Friend.Add(dataStateCharacter);
                    }
                    else if (unitData[i].dataCharacters[m].equipmentAvatarAvailable())
                    {
                        DataStateCharacter dataStateCharacter = unitData[i].dataCharacters[m];
                        dataStateCharacter.markID = unitData[i].uniqueID;
                        dataStateCharacter.markIndex = m;
                        unitID_StrangerAvatar.Add(dataStateCharacter);
                    }
                    else
                    {
                        DataStateCharacter dataStateCharacter = unitData[i].dataCharacters[m];
                        dataStateCharacter.markID = unitData[i].uniqueID;
                        dataStateCharacter.markIndex = m;
                        unitID_StrangerNonAvatar.Add(dataStateCharacter);
                    }
                    if (flag2)
                    {
                        DataStateCharacter dataStateCharacter = unitData[i].dataCharacters[m];
                        dataStateCharacter.markID = unitData[i].uniqueID;
                        dataStateCharacter.markIndex = m;
                        unitID_TopPlayer.Add(dataStateCharacter);
                    }
                }
            }
        }
        // Both lists are ordered by NickName. The guild leader is then moved to the front, leaving
        // the other members in name order.
        IOrderedEnumerable<DataStateUnit> source = from element in unitData_Friend
                                                   orderby element.NickName
                                                   select element;
        unitData_Friend = source.ToList();
        if (dataAccount.dataGuild.ID != -1)
        {
            IOrderedEnumerable<DataStateUnit> source2 = from element in unitData_Guild
                                                        orderby element.NickName
                                                        select element;
            unitData_Guild = source2.ToList();
            int num = unitData_Guild.FindIndex((DataStateUnit u) => u.uniqueID == dataAccount.dataGuild.guildLeader);
            // The two checks together mean the leader was found and is not already first.
            if (num >= 0 && num != 0)
            {
                DataStateUnit item = unitData_Guild[num];
                unitData_Guild.RemoveAt(num);
                unitData_Guild.Insert(0, item);
            }
        }
        Debug.Log("Initialize Unit Data Size " + unitData.Count);
        unitInitialized = true;
    }

	public static void mercenaryBattleParameterInitialize()
	{
		// Rebuilt on every call. With no mercenary chosen it keeps its defaults and
		// mercenaryEnabled becomes false.
		mercenaryBattleParameter = new MercenaryBattleParameter();
		
		if (mercenary != null)
		{
			mercenaryEnabled = true;
			DataBaseCharacter dataBaseCharacter = DataBase.AccessData<DataBaseCharacter>((int)mercenary.classType);
			DataStateItemEquipment[] array = new DataStateItemEquipment[6];
			// The mercenary's equipment uids are resolved through the unit that owns it, found by
			// markID; if no unit matches, all six slots stay null.
			for (int i = 0; i < unitData.Count; i++)
			{
				if (mercenary.markID == unitData[i].uniqueID)
				{
					DataStateUnit dataStateUnit = unitData[i];
					array[0] = dataStateUnit.getItemEquipment(mercenary.equipmentSet[0]);
					array[1] = dataStateUnit.getItemEquipment(mercenary.equipmentSet[1]);
					array[2] = dataStateUnit.getItemEquipment(mercenary.equipmentSet[2]);
					array[3] = dataStateUnit.getItemEquipment(mercenary.equipmentSet[3]);
					array[4] = dataStateUnit.getItemEquipment(mercenary.equipmentSet[4]);
					array[5] = dataStateUnit.getItemEquipment(mercenary.equipmentSet[5]);
					break;
				}
			}
			// Passes no boosters and includeMercPassive false, unlike the player's stats.
			mercenaryBattleParameter.Attack = ProcessManager.characterGetParameter_Attack(false, dataBaseCharacter, mercenary, array, new int[0]);
			mercenaryBattleParameter.CriticalRate = ProcessManager.characterGetParameter_CriticalRate(false, dataBaseCharacter, mercenary, array, new int[0]);
			mercenaryBattleParameter.FinalDamage = ProcessManager.characterGetParameter_AdditionalDamage(false, mercenary);
			mercenaryBattleParameter.IgnoreDefencePercentage = ProcessManager.characterGetParameter_IgnoreDefencePercentage(false, mercenary);
			mercenaryBattleParameter.SkillID = mercenary.mercSkillActiveSet;
			if (mercenaryBattleParameter.SkillID > -1)
			{
				// The mercenary's skill cooldown is 1.5 times the computed one: 8 seconds becomes
				// 12.
				mercenaryBattleParameter.SkillCooldown = ProcessManager.characterGetParameter_Cooldown(false, DataBase.AccessData<DataBaseSkill>(mercenaryBattleParameter.SkillID), mercenary) * 1.5f;
			}
		}
		else
		{
			mercenaryEnabled = false;
		}
	}

	public static void createMercenaryList()
	{
		// Builds mercenary candidates from three shuffled pools in order: friends, strangers with
		// avatar equipment, then other strangers. It takes at most one character per account
		// (tracked in list2) and only those checkMercenaryState accepts at the current time.
		List<DataStateCharacter> list = new List<DataStateCharacter>();
		DateTime now = DateTime.Now;
		// The current time is packed as Year * 10000 + Month * 100 + Day, followed by hour, minute
		// and second, and passed to mercenaryLog.checkTimeStamp.
		int[] timeNow = new int[4] { now.Year * 10000 + now.Month * 100 + now.Day, now.Hour, now.Minute, now.Second };
		List<long> list2 = new List<long>();
		int num = 10;
		int[] array = MathX.ShuffleIndex(unitID_Friend.Count);
		int num2 = 5;
		int num3 = 0;
		for (int i = 0; i < unitID_Friend.Count; i++)
		{
			int num4 = array[i];
			if (!list2.Contains(unitID_Friend[num4].markID))
			{
				if (checkMercenaryState(unitID_Friend[num4].markID, unitID_Friend[num4].markIndex, unitID_Friend[num4], timeNow))
				{
					list2.Add(unitID_Friend[num4].markID);
					list.Add(unitID_Friend[num4]);
					num3++;
				}
			}
			// The quota is checked after each index, so a pool stops as soon as it has supplied
			// its share.
			if (num3 >= num2)
			{
				break;
			}
		}
		// num counts the places left out of 10, while num2 is each pool's quota: up to 5 friends,
		// then 3 avatar strangers plus any unused friend places, then whatever of the 10 remains
		// for other strangers. With 2 friends found, the avatar quota is 6, and with 6 avatars
		// found the last pool gets 2.
		num -= num3;
		array = MathX.ShuffleIndex(unitID_StrangerAvatar.Count);
		num2 = 5 - num3 + 3;
		num3 = 0;
		for (int j = 0; j < unitID_StrangerAvatar.Count; j++)
		{
			int num4 = array[j];
			if (!list2.Contains(unitID_StrangerAvatar[num4].markID))
			{
				if (checkMercenaryState(unitID_StrangerAvatar[num4].markID, unitID_StrangerAvatar[num4].markIndex, unitID_StrangerAvatar[num4], timeNow))
				{
					list2.Add(unitID_StrangerAvatar[num4].markID);
					list.Add(unitID_StrangerAvatar[num4]);
					num3++;
				}
			}
			if (num3 >= num2)
			{
				break;
			}
		}
		num -= num3;
		array = MathX.ShuffleIndex(unitID_StrangerNonAvatar.Count);
		num2 = num;
		num3 = 0;
		for (int k = 0; k < unitID_StrangerNonAvatar.Count; k++)
		{
			int num4 = array[k];
			if (!list2.Contains(unitID_StrangerNonAvatar[num4].markID))
			{
				if (checkMercenaryState(unitID_StrangerNonAvatar[num4].markID, unitID_StrangerNonAvatar[num4].markIndex, unitID_StrangerNonAvatar[num4], timeNow))
				{
					list2.Add(unitID_StrangerNonAvatar[num4].markID);
					list.Add(unitID_StrangerNonAvatar[num4]);
					num3++;
				}
			}
			if (num3 >= num2)
			{
				break;
			}
		}
		mercenaryList = list.ToArray();
	}

	private static bool checkMercenaryState(long accountID, int chaSlotIndex, DataStateCharacter cha, int[] timeNow)
	{
		// Characters in the Unknown state are never offered; for all others mercenaryLog decides
		// from the account, slot and time.
		if (cha.State == DataStateCharacter.States.Unknown)
		{
			return false;
		}
		return mercenaryLog.checkTimeStamp(accountID, chaSlotIndex, timeNow);
	}

	private static void setMercenaryState(long accountID, int chaSlotIndex, int[] timeStamp)
	{
		// Stores the time stamp for the account and slot in mercenaryLog.
		mercenaryLog.setTimeStamp(accountID, chaSlotIndex, timeStamp);
	}

    /// <summary>
    /// Picks up to 5 top players, then 10 more characters from friends and strangers
    /// in a shuffled order, one character per account. Empty places are left null.
    /// </summary>
    public static void createGuestList()
    {
        // The result always has 15 entries: 5 top-player places padded with null, then 10 shuffled
        // places. Unlike createMercenaryList, no mercenary time check is made.
        List<DataStateCharacter> guests = new List<DataStateCharacter>();
        List<long> usedAccountIDs = new List<long>();
        int[] order = MathX.ShuffleIndex(unitID_TopPlayer.Count);
        int quota = 5;
        int picked = 0;
        for (int i = 0; i < unitID_TopPlayer.Count; i++)
        {
            int index = order[i];
            if (!usedAccountIDs.Contains(unitID_TopPlayer[index].markID))
            {
                usedAccountIDs.Add(unitID_TopPlayer[index].markID);
                guests.Add(unitID_TopPlayer[index]);
                picked++;
            }
            if (picked >= quota)
            {
                break;
            }
        }
        // Empty top-player places become null, so the other 10 entries always occupy positions 5
        // to 14.
        if (picked < 5)
        {
            for (int j = 0; j < 5 - picked; j++)
            {
                guests.Add(null);
            }
        }

        List<DataStateCharacter> others = new List<DataStateCharacter>();
        int remaining = 10;

        // friends
        order = MathX.ShuffleIndex(unitID_Friend.Count);
        quota = 5;
        picked = 0;
        for (int k = 0; k < unitID_Friend.Count; k++)
        {
            int index = order[k];
            if (!usedAccountIDs.Contains(unitID_Friend[index].markID))
            {
                usedAccountIDs.Add(unitID_Friend[index].markID);
                others.Add(unitID_Friend[index]);
                picked++;
            }
            if (picked >= quota)
            {
                break;
            }
        }
        // Friends and avatar strangers each supply at most 5, so together at most 10, and
        // remaining never drops below 0.
        remaining -= picked;

        // strangers with avatar
        order = MathX.ShuffleIndex(unitID_StrangerAvatar.Count);
        quota = 5;
        picked = 0;
        for (int l = 0; l < unitID_StrangerAvatar.Count; l++)
        {
            int index = order[l];
            if (!usedAccountIDs.Contains(unitID_StrangerAvatar[index].markID))
            {
                usedAccountIDs.Add(unitID_StrangerAvatar[index].markID);
                others.Add(unitID_StrangerAvatar[index]);
                picked++;
            }
            if (picked >= quota)
            {
                break;
            }
        }
        remaining -= picked;

        // strangers without avatar fill the rest
        if (remaining > 0)
        {
            order = MathX.ShuffleIndex(unitID_StrangerNonAvatar.Count);
            quota = remaining;
            picked = 0;
            for (int m = 0; m < unitID_StrangerNonAvatar.Count; m++)
            {
                int index = order[m];
                if (!usedAccountIDs.Contains(unitID_StrangerNonAvatar[index].markID))
                {
                    usedAccountIDs.Add(unitID_StrangerNonAvatar[index].markID);
                    others.Add(unitID_StrangerNonAvatar[index]);
                    picked++;
                }
                if (picked >= quota)
                {
                    break;
                }
            }
            // Padding to 10 happens only in this branch; when remaining is 0, the first two pools
            // have already supplied exactly 10.
            if (others.Count < 10)
            {
                int missing = 10 - others.Count;
                for (int n = 0; n < missing; n++)
                {
                    others.Add(null);
                }
            }
        }

        List<DataStateCharacter> shuffled = new List<DataStateCharacter>();
        // Shuffles all 10 places, nulls included, so empty places are spread among the real
        // guests.
        order = MathX.ShuffleIndex(10);
        for (int p = 0; p < 10; p++)
        {
            shuffled.Add(others[order[p]]);
        }
        guests.AddRange(shuffled);
        guestList = guests.ToArray();
    }

	public static int monsterGenerateID()
	{
		// Increments first, so after monsterGenerateIDReset the first ID handed out is 101.
		monsterUniqueIDGenerator++;
		return monsterUniqueIDGenerator;
	}

	public static void monsterGenerateIDReset()
	{
		monsterUniqueIDGenerator = 100;
	}

	public static void battleParameterInitialize()
	{
		// Starts a new BattleProgress and copies each group's spawn data from battleData into
		// arrays indexed by group, sized by battleData.groups.Count.
		battleProgress = new BattleProgress();
		battleProgress.phase = BattleProgress.Phases.Initialize;
		battleProgress.groupLimit = battleData.groups.Count;
		battleProgress.spawnMonsterData = new DataBaseBattle.SpawnData[battleData.groups.Count][];
		battleProgress.spawnMonsterRandomLevel = new int[battleData.groups.Count][];
		battleProgress.spawnPattern = new int[battleData.groups.Count][];
		battleProgress.spawnUnitInterval = new float[battleData.groups.Count];
		battleProgress.spawnWaveInterval = new float[battleData.groups.Count];
		battleProgress.bossAlreadySpawn = new bool[battleData.groups.Count];
		battleProgress.spawnBossRandomLevel = new int[battleData.groups.Count][];
		for (int i = 0; i < battleData.groups.Count; i++)
		{
			battleProgress.spawnMonsterData[i] = battleData.groups[i].GetSpawnMonsterData();
			battleProgress.spawnMonsterRandomLevel[i] = battleData.groups[i].spawnMonsterRandomLevel;
			battleProgress.spawnPattern[i] = battleData.groups[i].spawnPattern;
			battleProgress.spawnUnitInterval[i] = battleData.groups[i].spawnUnitInterval;
			// Each wave interval is lengthened by twice the camera blend time plus the camera
			// delay.
			battleProgress.spawnWaveInterval[i] = battleData.groups[i].spawnWaveInterval + CameraControl.stageDisplayModeMove_BlendTime * 2f + CameraControl.stageDisplayModeMove_Delay;
			battleProgress.bossAlreadySpawn[i] = false;
			battleProgress.spawnBossRandomLevel[i] = battleData.groups[i].spawnBossRandomLevel;
		}
		// Starts at timeStockBase; booster extra time is not added here.
		battleProgress.timeStock = BattleProgress.timeStockBase;
		if (battleLoadSaveFlag)
		{
			BattleSave battleSave = dataAccount.getCurrentCharacter().saveBattle;
			// Resuming restores one time and score entry per cleared group, recomputing score and
			// reward with the same formulas as setNextGroup. The saved lists must hold at least
			// wave entries.
			battleProgress.clearGroupTotal = battleSave.wave;
			Debug.LogError("save " + battleSave.wave + " " + battleSave.timeRemain.Count + " " + battleSave.timeUse.Count);
			for (int j = 0; j < battleProgress.clearGroupTotal; j++)
			{
				battleProgress.timeUsagePerGroup.Add(battleSave.timeUse[j]);
				battleProgress.timeRemainingPerGroup.Add(battleSave.timeRemain[j]);
				int num = ProcessManager.getWaveScore(j + 1, battleSave.timeRemain[j]);
				battleProgress.scorePerGroup.Add(num);
				int num2 = ProcessManager.getWaveReward(num);
				battleProgress.rewardPerGroup.Add(num2);
			}
            int num3 = battleSave.wave;
			// The group index resumes at wave, clamped like setNextGroup: wave 5 with groupLimit 3
			// resumes at index 2.
			battleProgress.groupDataCurrentIndex = ((num3 < battleProgress.groupLimit) ? num3 : (battleProgress.groupLimit - 1));
			Debug.LogError(battleProgress.groupDataCurrentIndex + " " + num3 + " " + battleProgress.groupLimit);
			// Cleared so the next battle starts fresh unless the flag is set again.
			battleLoadSaveFlag = false;
		}
		// IDs restart, so each battle's first monster gets 101.
		monsterGenerateIDReset();
	}

	/// <summary>
	/// Rolls a number to decide which monster unit ID we spawn
	/// if true, returns unit ID
	/// if false, returns -1, thus, incorrect input
	/// </summary>
	public static int battleSpawnMonsterID()
	{
		// Takes a Random.value from 0 to 1 and returns the first entry whose spawnRate is not
		// below it, so spawnRate acts as a cumulative threshold in list order. With rates 0.5, 0.8
		// and 1.0, a roll of 0.63 picks the second monster. If even the last rate is below the
		// roll, an error is logged and -1 is returned.
		float value = UnityEngine.Random.value;
		for (int i = 0; i < battleProgress.spawnMonsterData[battleProgress.groupDataCurrentIndex].Length; i++)
		{
			if (value <= battleProgress.spawnMonsterData[battleProgress.groupDataCurrentIndex][i].spawnRate)
			{
				return battleProgress.spawnMonsterData[battleProgress.groupDataCurrentIndex][i].monsterID;
			}
		}
		Debug.LogError("Can't Get Monster Spawn ID");
		return -1;
	}

	public static BattleSave battleGetSaveData()
	{
		// Copies the lists, so later progress does not alter the snapshot.
		return new BattleSave
		{
			wave = battleProgress.clearGroupTotal,
			timeUse = new List<int>(battleProgress.timeUsagePerGroup),
			timeRemain = new List<int>(battleProgress.timeRemainingPerGroup)
		};
	}

	private void Awake()
	{
		// The stamina poll interval becomes the regeneration period plus one second: 301 for a
		// 300-second period.
		main = this;
		staminaUpdateInterval = (float)ConfigCharacter.GetData().staminaRegen + 1f;
	}

	private void Update()
	{
		dataAccountUpdateStaminaThread();
	}

	public int recentLogin()
	{
		// Reads the last login type from RecentLogin.bbm, decrypting first. This decryption does
		// not check ClientManager.main, so it must exist; a missing file yields 1.
		string path = Application.persistentDataPath + "/RecentLogin.bbm";
		if (File.Exists(path))
		{
			StreamReader streamReader = new StreamReader(path, Encoding.UTF8);
			string text = streamReader.ReadToEnd();
			streamReader.Close();
			if (localDataEncryption)
			{
				text = Encryption.Decrypt(text, ClientManager.main.localkey);
			}
			RecentLoginData recentLoginData = JsonUtility.FromJson<RecentLoginData>(text);
			return recentLoginData.loginType;
		}
		return 1;
	}

	public void setRecentLogin(int type)
	{
		// Does a read-modify-write when the file exists and writes a new record otherwise; either
		// way the whole file is replaced and encrypted with ClientManager.main's key.
		string path = Application.persistentDataPath + "/RecentLogin.bbm";
		if (File.Exists(path))
		{
			StreamReader streamReader = new StreamReader(path, Encoding.UTF8);
			string text = streamReader.ReadToEnd();
			streamReader.Close();
			if (localDataEncryption)
			{
				text = Encryption.Decrypt(text, ClientManager.main.localkey);
			}
			RecentLoginData recentLoginData = JsonUtility.FromJson<RecentLoginData>(text);
			recentLoginData.loginType = type;
			StreamWriter streamWriter = new StreamWriter(path, append: false, Encoding.UTF8);
			if (localDataEncryption)
			{
				streamWriter.Write(Encryption.Encrypt(JsonUtility.ToJson(recentLoginData), ClientManager.main.localkey));
			}
			else
			{
				streamWriter.Write(JsonUtility.ToJson(recentLoginData));
			}
			streamWriter.Close();
		}
		else
		{
			RecentLoginData recentLoginData2 = new RecentLoginData();
			recentLoginData2.loginType = type;
			StreamWriter streamWriter2 = new StreamWriter(path, append: false, Encoding.UTF8);
			if (localDataEncryption)
			{
				streamWriter2.Write(Encryption.Encrypt(JsonUtility.ToJson(recentLoginData2), ClientManager.main.localkey));
			}
			else
			{
				streamWriter2.Write(JsonUtility.ToJson(recentLoginData2));
			}
			streamWriter2.Close();
		}
	}

	public string getDeviceID()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	public static void LoadGuestData()
	{
		// Loads the guest account from GuestSave.bbm, or creates and writes a default one when the
		// file is missing.
		string path = Application.persistentDataPath + "/GuestSave.bbm";
		if (File.Exists(path))
		{
			StreamReader streamReader = new StreamReader(path, Encoding.UTF8);
			string text = streamReader.ReadToEnd();
			// Decrypts only when ClientManager.main exists; otherwise the text is parsed as read.
			if (localDataEncryption && ClientManager.main != null)
			{
				text = Encryption.Decrypt(text, ClientManager.main.localkey);
			}
			streamReader.Close();
			dataAccount = JsonUtility.FromJson<DataStateAccount>(text);

			// Regenerates stamina of each Active character for the time that has passed, then
			// saves at once so the new values and time stamps persist.
			for(int i = 0; i < dataAccount.dataCharacters.Count; i++) 
			{
				DataStateCharacter data = dataAccount.dataCharacters[i];
				if(data.State == DataStateCharacter.States.Active) {
					UpdateCharacterStamina(data, false);
				}
			}
            SaveGuestData();
        }
		else
		{
			dataAccount = CreateGuestData(path);
		}
		// Signals the initialization UI, when one is present, in both branches.
		if (UIInitialize.main!=null)
		{
			UIInitialize.main.loginAuthenticationComplete();
		}
	}

	public static void SaveGuestData()
	{
		string path = Application.persistentDataPath + "/GuestSave.bbm";
		StreamWriter streamWriter = new StreamWriter(path, append: false, Encoding.UTF8);
		string text = JsonUtility.ToJson(dataAccount);
		// Without ClientManager.main the account is written as plain JSON.
		if (localDataEncryption && ClientManager.main != null)
		{
			text = Encryption.Encrypt(text, ClientManager.main.localkey);
		}
		streamWriter.Write(text);
		streamWriter.Close();
	}

	public static string GetGuestDataJSON()
	{
		string path = Application.persistentDataPath + "/GuestSave.bbm";
		if (File.Exists(path))
		{
			StreamReader streamReader = new StreamReader(path, Encoding.UTF8);
			string text = streamReader.ReadToEnd();
			if (localDataEncryption && ClientManager.main != null)
			{
				text = Encryption.Decrypt(text, ClientManager.main.localkey);
			}
			streamReader.Close();
			return text;
		}
		// A missing save file yields an empty string rather than null.
		return string.Empty;
    }

	public static DataStateAccount CreateGuestData(string savePath)
    {
		DataStateAccount result = new DataStateAccount();
        // In the editor a test account is built here; in a build, the default account from
        // ConfigAccount is used.
        if (Application.isEditor)
        {
            {
                result.uniqueID = 100L;
                result.dataCharacters = new List<DataStateCharacter>();
                result.beru = 10000000;
                result.token = 100000;
                result.inventorySlot = 200;
                result.chaSlotTotal = 5;
                int[] array = new int[5]
                {
                3,
                17,
                11,
                0,
                0
                };
                // Five slots: the first three are Active with classType (i + 1) * 100, giving 100,
                // 200 and 300. Slots 3 and 4 are Locked with classType 0 and get no equipment or
                // skills.
                for (int i = 0; i < 5; i++)
                {
                    DataStateCharacter dataStateCharacter = new DataStateCharacter();
                    dataStateCharacter.State = ((i <= 2) ? DataStateCharacter.States.Active : DataStateCharacter.States.Locked);
                    dataStateCharacter.markID = result.uniqueID;
                    dataStateCharacter.markIndex = i;
                    dataStateCharacter.Name = "BBM Tester" + (i + 1);
                    dataStateCharacter.classType = (DataBaseCharacter.types)((i <= 2) ? ((i + 1) * 100) : 0);
                    dataStateCharacter.lv = 1;
                    dataStateCharacter.hairColor = array[i];
                    // Stamina starts full for level 1, stamped with the current Unix time.
                    dataStateCharacter.stv = DataBase.AccessData<DataBasePlayer>(0).GetStaminaMax(dataStateCharacter.lv);
                    dataStateCharacter.stt = TimeX.GetUnixTimestamp();
                    dataStateCharacter.storyProgress = 101;
                    if (dataStateCharacter.classType != 0)
                    {
                        int num = (i + 1) * 100;
                        // Slot i wears the items with uids (i + 1) * 100 to (i + 1) * 100 + 2.
                        // These match the nine items added after the loop: uids 100-102, 200-202
                        // and 300-302.
                        dataStateCharacter.equipmentSet = new int[6]
                        {
                        num,
                        num + 1,
                        num + 2,
                        -1,
                        -1,
                        -1
                        };
                        switch (dataStateCharacter.classType)
                        {
                        case DataBaseCharacter.types.Swordsman:
                            dataStateCharacter.equipmentSetBase = new int[6]
                            {
                            300000,
                            350000,
                            420500,
                            -1,
                            -1,
                            -1
                            };
                            break;
                        case DataBaseCharacter.types.Archer:
                            dataStateCharacter.equipmentSetBase = new int[6]
                            {
                            301000,
                            351000,
                            420500,
                            -1,
                            -1,
                            -1
                            };
                            break;
                        case DataBaseCharacter.types.Magician:
                            dataStateCharacter.equipmentSetBase = new int[6]
                            {
                            302000,
                            352000,
                            420500,
                            -1,
                            -1,
                            -1
                            };
                            break;
                        }
                        int[] skillActiveList = DataBaseCharacter.getSkillActiveList(dataStateCharacter.classType);
                        int[] skillPassiveList = DataBaseCharacter.getSkillPassiveList(dataStateCharacter.classType);
                        int[] mercenarySkillPassiveList = DataBaseCharacter.getMercenarySkillPassiveList();
                        List<int> list = new List<int>();
                        list.AddRange(skillActiveList);
                        list.AddRange(skillPassiveList);
                        list.AddRange(mercenarySkillPassiveList);
                        // Every skill of the class, plus every mercenary passive, is learned at a
                        // random level from 1 to 10, since Random.Range excludes its upper bound.
                        for (int j = 0; j < list.Count; j++)
                        {
                            DataStateSkill dataStateSkill = new DataStateSkill();
                            dataStateSkill.id = list[j];
                            dataStateSkill.lv = UnityEngine.Random.Range(1, 11);
                            dataStateCharacter.dataSkill.Add(dataStateSkill);
                        }
                        dataStateCharacter.skillActiveSet[0] = skillActiveList[0];
                        dataStateCharacter.skillActiveSet[1] = skillActiveList[1];
                        dataStateCharacter.skillPassiveSet[0] = skillPassiveList[0];
                        dataStateCharacter.skillPassiveSet[1] = skillPassiveList[1];
                        dataStateCharacter.skillPassiveSet[2] = skillPassiveList[2];
                        dataStateCharacter.mercSkillActiveSet = skillActiveList[0];
                        dataStateCharacter.mercSkillPassiveSet = mercenarySkillPassiveList[0];
						dataStateCharacter.itemSet = 6;
                        dataStateCharacter.dataBattle = new DataStateBattle();
                    }
                    result.dataCharacters.Add(dataStateCharacter);
                }
                result.dataItemUsable = new List<DataStateItemUsable>();
                DataStateItemUsable dataStateItemUsable = new DataStateItemUsable();
                int[] array2 = new int[10]
                {
                6,
                8,
                14,
                16,
                18,
                20,
                30,
                31,
                32,
                33
                };
                // Each listed usable item is given at its full stack size from the item database.
                for (int k = 0; k < array2.Length; k++)
                {
                    dataStateItemUsable = new DataStateItemUsable();
                    dataStateItemUsable.id = array2[k];
                    dataStateItemUsable.quan = DataBase.AccessData<DataBaseItemUsable>(dataStateItemUsable.id).stack;
                    result.dataItemUsable.Add(dataStateItemUsable);
                }
                result.dataItemEquipment = new List<DataStateItemEquipment>();
                DataStateItemEquipment dataStateItemEquipment = new DataStateItemEquipment();
                dataStateItemEquipment.uid = 100;
                dataStateItemEquipment.id = 300000;
                result.dataItemEquipment.Add(dataStateItemEquipment);
                dataStateItemEquipment = new DataStateItemEquipment();
                dataStateItemEquipment.uid = 101;
                dataStateItemEquipment.id = 350000;
                result.dataItemEquipment.Add(dataStateItemEquipment);
                dataStateItemEquipment = new DataStateItemEquipment();
                dataStateItemEquipment.uid = 102;
                dataStateItemEquipment.id = 420500;
                result.dataItemEquipment.Add(dataStateItemEquipment);
                dataStateItemEquipment = new DataStateItemEquipment();
                dataStateItemEquipment.uid = 200;
                dataStateItemEquipment.id = 301000;
                result.dataItemEquipment.Add(dataStateItemEquipment);
                dataStateItemEquipment = new DataStateItemEquipment();
                dataStateItemEquipment.uid = 201;
                dataStateItemEquipment.id = 351000;
                result.dataItemEquipment.Add(dataStateItemEquipment);
                dataStateItemEquipment = new DataStateItemEquipment();
                dataStateItemEquipment.uid = 202;
                dataStateItemEquipment.id = 420500;
                result.dataItemEquipment.Add(dataStateItemEquipment);
                dataStateItemEquipment = new DataStateItemEquipment();
                dataStateItemEquipment.uid = 300;
                dataStateItemEquipment.id = 302000;
                result.dataItemEquipment.Add(dataStateItemEquipment);
                dataStateItemEquipment = new DataStateItemEquipment();
                dataStateItemEquipment.uid = 301;
                dataStateItemEquipment.id = 352000;
                result.dataItemEquipment.Add(dataStateItemEquipment);
                dataStateItemEquipment = new DataStateItemEquipment();
                dataStateItemEquipment.uid = 302;
                dataStateItemEquipment.id = 420500;
                result.dataItemEquipment.Add(dataStateItemEquipment);
                // Generated equipment comes in blocks: three of 16, three of 14, three of 2, one
                // of 27 and three of 5, for 147 items including the nine above. For example, l = 1
                // and m = 3 give uid 1103 and id 301003, and each block's uid range stays apart
                // from the others.
                for (int l = 0; l < 3; l++)
                {
                    for (int m = 0; m < 16; m++)
                    {
                        dataStateItemEquipment = new DataStateItemEquipment();
                        dataStateItemEquipment.uid = 1000 + l * 100 + m;
                        dataStateItemEquipment.id = 300000 + l * 1000 + m;
                        result.dataItemEquipment.Add(dataStateItemEquipment);
                    }
                }
                for (int n = 0; n < 3; n++)
                {
                    for (int num2 = 0; num2 < 14; num2++)
                    {
                        dataStateItemEquipment = new DataStateItemEquipment();
                        dataStateItemEquipment.uid = 2000 + n * 100 + num2;
                        dataStateItemEquipment.id = 350000 + n * 1000 + num2;
                        result.dataItemEquipment.Add(dataStateItemEquipment);
                    }
                }
                for (int num3 = 0; num3 < 3; num3++)
                {
                    for (int num4 = 0; num4 < 2; num4++)
                    {
                        dataStateItemEquipment = new DataStateItemEquipment();
                        dataStateItemEquipment.uid = 2500 + num3 * 100 + num4;
                        dataStateItemEquipment.id = 350000 + num3 * 1000 + 100 + num4;
                        result.dataItemEquipment.Add(dataStateItemEquipment);
                    }
                }
                for (int num5 = 0; num5 < 27; num5++)
                {
                    dataStateItemEquipment = new DataStateItemEquipment();
                    dataStateItemEquipment.uid = 3000 + num5;
                    dataStateItemEquipment.id = 420500 + num5;
                    result.dataItemEquipment.Add(dataStateItemEquipment);
                }
                for (int num6 = 0; num6 < 5; num6++)
                {
                    dataStateItemEquipment = new DataStateItemEquipment();
                    dataStateItemEquipment.uid = 4000 + num6;
                    dataStateItemEquipment.id = 380000 + num6;
                    result.dataItemEquipment.Add(dataStateItemEquipment);
                }
                for (int num7 = 0; num7 < 5; num7++)
                {
                    dataStateItemEquipment = new DataStateItemEquipment();
                    dataStateItemEquipment.uid = 5000 + num7;
                    dataStateItemEquipment.id = 381000 + num7;
                    result.dataItemEquipment.Add(dataStateItemEquipment);
                }
                for (int num8 = 0; num8 < 5; num8++)
                {
                    dataStateItemEquipment = new DataStateItemEquipment();
                    dataStateItemEquipment.uid = 6000 + num8;
                    dataStateItemEquipment.id = 382000 + num8;
                    result.dataItemEquipment.Add(dataStateItemEquipment);
                }
                result.dataMails = new List<DataStateMail>();
                result.dataFriend = new List<DataStateFriend>();
                result.dataGuild = new DataStateGuild();
            }
        }
        else
        {
            result = ConfigAccount.GetData().defaultData;
        }
        // Writes the file unless savePath is empty, encrypting with ClientManager.main's key
        // without a null check.
        if (!(savePath == string.Empty))
        {
            StreamWriter streamWriter = new StreamWriter(savePath, append: false, Encoding.UTF8);
            if (localDataEncryption)
            {
                streamWriter.Write(Encryption.Encrypt(JsonUtility.ToJson(result), ClientManager.main.localkey));
            }
            else
            {
                streamWriter.Write(JsonUtility.ToJson(result));
            }
            streamWriter.Close();
        }
        return result;
    }

	public static bool CheckGuestDataAvailable()
	{
		// True when a guest save exists under the persistent data path.
		string path = Application.persistentDataPath + "/GuestSave.bbm";
		return File.Exists(path);
	}

	public static void DeleteGuestData()
	{
		string path = Application.persistentDataPath + "/GuestSave.bbm";
		// A missing file is skipped, so this can be called at any time.
		if (File.Exists(path))
		{
			File.Delete(path);
			Debug.Log("Delete Guest Data!");
		}
    }

    /// <summary>Initializes user config</summary>
	public static void configLoad()
	{
		// Loads Config.bbm into Config.userConfig, or writes and uses a default config when the
		// file is missing; decryption is skipped without ClientManager.main.
		string path = Application.persistentDataPath + "/Config.bbm";

		if (File.Exists(path))
		{
			// Load preference if exists
			StreamReader streamReader = new StreamReader(path, Encoding.UTF8);
			string text = streamReader.ReadToEnd();
			if (localDataEncryption && ClientManager.main != null)
			{
				text = Encryption.Decrypt(text, ClientManager.main.localkey);
            }
			streamReader.Close();
			Config.userConfig = JsonUtility.FromJson<Config.UserConfig>(text);
        }
        else
        {
            // Create if not
            Config.userConfig = configCreate(path);
        }
    }

    /// <summary>Writes a new config file using default values</summary>
    /// <seealso cref="Config.UserConfig"/>
	/// <returns>A new data initialized with default values</returns>
	public static Config.UserConfig configCreate(string savePath)
	{
		// Writes the default config to savePath, encrypted with ClientManager.main's key without a
		// null check, and returns it.
		Config.UserConfig result = new Config.UserConfig();
		StreamWriter streamWriter = new StreamWriter(savePath, append: false, Encoding.UTF8);
		if (localDataEncryption)
		{
			streamWriter.Write(Encryption.Encrypt(JsonUtility.ToJson(result), ClientManager.main.localkey));
		}
		else
		{
			streamWriter.Write(JsonUtility.ToJson(result));
		}
		streamWriter.Close();
		return result;
	}

	public static void configSave()
	{
		// Overwrites Config.bbm with the current user config; like SaveGuestData, it writes plain
		// JSON when ClientManager.main is missing.
		string path = Application.persistentDataPath + "/Config.bbm";

		StreamWriter streamWriter = new StreamWriter(path, append: false, Encoding.UTF8);
		string text = JsonUtility.ToJson(Config.userConfig);
		if (localDataEncryption && ClientManager.main != null)
		{
			text = Encryption.Encrypt(text, ClientManager.main.localkey);
		}
		streamWriter.Write(text);
		streamWriter.Close();
    }

	public string getAssetBundleLoad_OnlinePath()
	{
		// Android and iOS pick from their own mirror list by assetBundleLoad_MirrorIndex; every
		// other platform gets an empty string.
		if (Application.platform == RuntimePlatform.Android)
		{
			return Config.systemConfig.bundleAndroid[assetBundleLoad_MirrorIndex];
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return Config.systemConfig.bundleiOS[assetBundleLoad_MirrorIndex];
		}
		return string.Empty;
	}

	/// <summary>Preloading AssetBundles before the game starts</summary>
	public IEnumerator assetBundlePreloading(string[] assetBundleList)
	{
		// In Assets mode no bundles are used, so the coroutine ends at once.
		if (assetResourceType == AssetResourceTypes.Assets)
		{
			yield break;
		}
		// A bundle is requested when it is absent or stored as null and no request for it is
		// running. Its failure mark is cleared first, so the wait below does not count an old
		// failure.
		bool complete2 = true;
		for (int j = 0; j < assetBundleList.Length; j++)
		{
			complete2 = true;
			if (!assetBundleLoaded.ContainsKey(assetBundleList[j]))
			{
				complete2 = false;
			}
			else if (assetBundleLoaded[assetBundleList[j]] == null)
			{
				complete2 = false;
			}
			if (!complete2 && !assetBundleStreamingList.ContainsKey(assetBundleList[j]))
			{
				assetBundleFailed.Remove(assetBundleList[j]);
				if (assetResourceType == AssetResourceTypes.OnlineBundle)
				{
					StartCoroutine(assetBundleStreamingAndCache(getAssetBundleLoad_OnlinePath(), assetBundleList[j]));
				}
				else
				{
					StartCoroutine(assetBundleStreamingAndCache(assetBundleLoad_OfflinePath, assetBundleList[j]));
				}
			}
		}
		// Polls every 0.2 seconds until each name is in either assetBundleLoaded or
		// assetBundleFailed, and an empty list finishes on the first pass. Failures do not stop
		// the wait, so callers must check assetBundleLoaded themselves.
		bool[] complete = new bool[assetBundleList.Length];
		for (int k = 0; k < complete.Length; k++)
		{
			complete[k] = false;
		}
		while (true)
		{
			bool flag = true;
			for (int l = 0; l < assetBundleList.Length; l++)
			{
				if (!complete[l])
				{
					// ContainsKey also accepts a key whose value is null.
					if (assetBundleLoaded.ContainsKey(assetBundleList[l]) || assetBundleFailed.Contains(assetBundleList[l]))
					{
						complete[l] = true;
					}
					else
					{
						flag = false;
					}
				}
			}
			if (flag)
			{
				break;
			}
			yield return new WaitForSeconds(0.2f);
		}
	}

	/// <summary>Store AssetBundles to local cache and loads them to RAM.</summary>
	/// <param name="url">Location of the AssetBundles</param>
	/// <seealso cref="UnityEngine.Caching"/>
	public IEnumerator assetBundleStreamingAndCache(string url, string bundleName)
	{
		// Waits for Unity's cache system before calling LoadFromCacheOrDownload.
		while (!Caching.ready)
		{
			yield return null;
		}
		// A copy saved by an earlier download is loaded from local storage with version 0 instead
		// of going to the network.
		string text = Application.persistentDataPath + "/" + bundleName;
		if (File.Exists(text))
		{
			WWW wWW2 = WWW.LoadFromCacheOrDownload("file:///" + text, 0);
			// Registering the request marks the bundle as in progress; Dictionary.Add throws if a
			// request with the same name is already registered.
			assetBundleStreamingList.Add(bundleName, wWW2);
			yield return wWW2;
			if (wWW2.error != null)
			{
				ClientManager.main.logs.Add("Error Download Asset Bundle from Local Storage (" + bundleName + "): " + wWW2.error);
				assetBundleFailed.Add(bundleName);
				// The in-progress entry is kept for 0.25 seconds after the request finishes, on
				// success or failure.
				yield return new WaitForSeconds(0.25f);
				assetBundleStreamingList.Remove(bundleName);
			}
			else
			{
				assetBundleLoaded.Add(bundleName, wWW2.assetBundle);
				yield return new WaitForSeconds(0.25f);
				assetBundleStreamingList.Remove(bundleName);
			}
			yield break;
		}
		// Without a local copy, the bundle is downloaded from url followed by the bundle name.
		WWW wWW3 = new WWW(url + bundleName);
		assetBundleStreamingList.Add(bundleName, wWW3);
		yield return wWW3;
		if (wWW3.error != null)
		{
			ClientManager.main.logs.Add("Error Download Asset Bundle (" + bundleName + "): " + wWW3.error);
			assetBundleFailed.Add(bundleName);
			yield return new WaitForSeconds(0.25f);
			assetBundleStreamingList.Remove(bundleName);
		}
		else
		{
			assetBundleLoaded.Add(bundleName, wWW3.assetBundle);
			// On success the raw bytes are written to persistentDataPath, so the next run takes
			// the local branch.
			FileStream fileStream = new FileStream(text, FileMode.Create);
			fileStream.Write(wWW3.bytes, 0, wWW3.bytes.Length);
			fileStream.Close();
			yield return new WaitForSeconds(0.25f);
			assetBundleStreamingList.Remove(bundleName);
		}
	}

    /// <summary>Loads an asset from the loaded AssetBundles, based on current setting</summary>
	/// <returns>Generic asset. Could be null</returns>
	public static T assetLoad<T>(string bundleName, string bundleAssetName, string assetPath)
	{
		object obj = null;
		// In Assets mode obj stays null, just as when the bundle is not loaded.
		if (assetResourceType == AssetResourceTypes.Assets)
		{
			if (Application.isEditor)
			{
			}
		}
		else if (assetBundleLoaded.ContainsKey(bundleName))
		{
			// An empty or null asset name returns the bundle's mainAsset; otherwise the asset is
			// looked up by name and type.
			if (string.IsNullOrEmpty(bundleAssetName))
			{
				obj = assetBundleLoaded[bundleName].mainAsset;
			}
			else
			{
				obj = assetBundleLoaded[bundleName].LoadAsset(bundleAssetName, typeof(T));
			}
		}

		return (T)obj;
	}

	/// <summary>Default stream bundle list</summary>
	/// <returns>First-time pre-download bundle lists</returns>
	public static string[] assetGetStreamingBundleList_DefaultObject()
	{
		// Lists the 19 bundles fetched before first play: six character bundles, twelve weapon and
		// equipment bundles built from DataBaseCharacter's default arrays, and the icon bundle.
		return new string[19]
		{
		"asb_chaala.unity3d",
		"asb_chaelo.unity3d",
		"asb_chaste.unity3d",
		"asb_chaala_hair.unity3d",
		"asb_chaelo_hair.unity3d",
		"asb_chaste_hair.unity3d",
		"asb_wpn" + DataBaseCharacter.defaultWeapon[0] + ".unity3d",
		"asb_wpn" + DataBaseCharacter.defaultWeapon[1] + ".unity3d",
		"asb_wpn" + DataBaseCharacter.defaultWeapon[2] + ".unity3d",
		"asb_eqm" + DataBaseCharacter.defaultEquipment[0] + ".unity3d",
		"asb_eqm" + DataBaseCharacter.defaultEquipment[1] + ".unity3d",
		"asb_eqm" + DataBaseCharacter.defaultEquipment[2] + ".unity3d",
		"asb_wpn" + DataBaseCharacter.defaultWeaponAvatar[0] + ".unity3d",
		"asb_wpn" + DataBaseCharacter.defaultWeaponAvatar[1] + ".unity3d",
		"asb_wpn" + DataBaseCharacter.defaultWeaponAvatar[2] + ".unity3d",
		"asb_eqm" + DataBaseCharacter.defaultEquipmentAvatar[0] + ".unity3d",
		"asb_eqm" + DataBaseCharacter.defaultEquipmentAvatar[1] + ".unity3d",
		"asb_eqm" + DataBaseCharacter.defaultEquipmentAvatar[2] + ".unity3d",
		"asb_icon.unity3d"
		};
	}

	/// <summary>Provides necessary character AssetBundle from equiped items.</summary>
	/// <returns>Required character bundle list.</returns>
	public static string[] assetGetStreamingBundleList_Character(DataStateCharacter characterState)
	{
		List<string> list = new List<string>();
		// The class decides the two character bundles; any other class adds none.
		if (characterState.classType == DataBaseCharacter.types.Swordsman)
		{
			list.Add("asb_chaala.unity3d");
			list.Add("asb_chaala_hair.unity3d");
		}
		else if (characterState.classType == DataBaseCharacter.types.Archer)
		{
			list.Add("asb_chaelo.unity3d");
			list.Add("asb_chaelo_hair.unity3d");
		}
		else if (characterState.classType == DataBaseCharacter.types.Magician)
		{
			list.Add("asb_chaste.unity3d");
			list.Add("asb_chaste_hair.unity3d");
		}
		// Only the first three base slots are checked. Slot 0 names a weapon bundle and slots 1
		// and 2 equipment bundles, each ID zero-padded to six digits (42 gives
		// asb_eqm000042.unity3d), and IDs of -1 or less are skipped.
		for (int i = 0; i < 3; i++)
		{
			if (characterState.equipmentSetBase[i] <= -1)
			{
				continue;
			}
			if (i == 0)
			{
				list.Add($"asb_wpn{characterState.equipmentSetBase[i]:000000}.unity3d");
            }
			else
			{
				list.Add($"asb_eqm{characterState.equipmentSetBase[i]:000000}.unity3d");
            }
		}
		return list.ToArray();
	}

	/// <summary>Predict monster AssetBundle.</summary>
	/// <returns>A list of monster AssetBundle possibly spawns during battle.</returns>
	public static string[] assetGetStreamingBundleList_Monster(DataBaseBattle battle)
	{
		// Lists a bundle for each spawn entry of every group, plus the group's boss when enabled;
		// names repeat if a monster appears more than once.
		List<string> list = new List<string>();
		for (int i = 0; i < battle.groups.Count; i++)
		{
			for (int j = 0; j < battle.groups[i].spawnMonsters.Count; j++)
			{
				list.Add($"asb_mon{battle.groups[i].spawnMonsters[j].monsterID:000000}.unity3d");
			}
			if (battle.groups[i].spawnBossEnabled)
			{
				list.Add($"asb_mon{battle.groups[i].spawnBoss.monsterID:000000}.unity3d");
			}
		}
		return list.ToArray();
	}

	public static string[] assetGetStreamingBundleList_BGM(BGMControl.Tracks track)
	{
		// The track number is padded to two digits: track 7 gives asb_bgm07.unity3d.
		return new string[1]
		{
		$"asb_bgm{(int)track:00}.unity3d"
		};
	}

	/// <summary>Batch creation of account / character data as text files,
	/// intended to use this in editor.
	/// Normally should not be used under build.</summary>
	/// <param name="path">Folder the batch files are written to.</param>
	/// <param name="amount">Accounts being generated.</param>
	/// <seealso cref="accBatchName"/>
	/// <seealso cref="accBatchCha0"/>
	/// <seealso cref="accBatchCha1"/>
	/// <seealso cref="accBatchCha2"/>
	public static void accBatchSaveData(string path, int amount)
	{
		// Writes the generated accounts ten per file, named 000.txt, 001.txt and so on. 25
		// accounts give three files of 10, 10 and 5, and an amount of 0 writes none.
		DataStateAccount[] array = AccBatchCreateData(amount);
		int num = 0;
		int num2 = 0;
		while (num < array.Length)
		{
			accBatch accBatch = new accBatch();
			for (int i = 0; i < 10; i++)
			{
				if (num >= array.Length)
				{
					break;
				}
				accBatch.data.Add(array[num]);
				num++;
			}
			StreamWriter streamWriter = new StreamWriter(path + "/" + $"{num2:000}" + ".txt", append: false, Encoding.UTF8);
			streamWriter.Write(JsonUtility.ToJson(accBatch));
			streamWriter.Close();
			num2++;
		}
	}

	/// <summary>Create a list of generated account data.</summary>
	/// <param name="amount">Account amount.</param>
	/// <returns>An array of data State account with the amount given.</returns>
	public static DataStateAccount[] AccBatchCreateData(int amount)
	{
		// Account i gets uniqueID 10000 + i and names from the pools at index i, so amount must
		// not exceed 100. Each account has three Active characters, in a class order drawn from
		// three rotations.
		List<DataStateAccount> list = new List<DataStateAccount>();
		for (int i = 0; i < amount; i++)
		{
			DataStateAccount dataStateAccount = new DataStateAccount();
			dataStateAccount.uniqueID = i + 10000;
			dataStateAccount.NickName = accBatchName[i];
			dataStateAccount.accountType = DataStateAccount.AccountTypes.Verified;
			dataStateAccount.verifiedType = DataStateAccount.VerifiedTypes.Facebook;
			dataStateAccount.chaSlotTotal = 3;
			dataStateAccount.chaPlayingSlot = 0;
			dataStateAccount.beru = UnityEngine.Random.Range(5000, 50000);
			dataStateAccount.token = UnityEngine.Random.Range(10, 50);
			dataStateAccount.dataCharacters = new List<DataStateCharacter>();
			int[][] array = new int[3][]
			{
				new int[3] { 100, 200, 300 },
				new int[3] { 200, 300, 100 },
				new int[3] { 300, 100, 200 }
			};
			int[] array2 = array[UnityEngine.Random.Range(0, 3)];
			// Levels rise in bands of ten by account number: for i = 23, num is 21 and the level
			// is drawn from 21 to 30.
			int num = Mathf.FloorToInt((float)i * 0.1f) * 10 + 1;
			for (int j = 0; j < 3; j++)
			{
				DataStateCharacter dataStateCharacter = new DataStateCharacter();
				dataStateCharacter.State = DataStateCharacter.States.Active;
				dataStateCharacter.markID = dataStateAccount.uniqueID;
				dataStateCharacter.markIndex = j;
				dataStateCharacter.classType = (DataBaseCharacter.types)array2[j];
				if (dataStateCharacter.classType == DataBaseCharacter.types.Swordsman)
				{
					dataStateCharacter.Name = accBatchCha0[i];
				}
				else if (dataStateCharacter.classType == DataBaseCharacter.types.Archer)
				{
					dataStateCharacter.Name = accBatchCha1[i];
				}
				else
				{
					dataStateCharacter.Name = accBatchCha2[i];
				}
				dataStateCharacter.lv = UnityEngine.Random.Range(num, num + 10);
                dataStateCharacter.storyProgress = UnityEngine.Random.Range(101, 141);
                int[] array3 = new int[3] { -1, -1, -1 };
				// Random.Range excludes the upper bound for ints, so the slot-2 ID falls between
				// 420500 and 420524; the other ranges below behave the same way.
				array3[2] = UnityEngine.Random.Range(420500, 420525);
				DataStateItemEquipment item;
				switch (dataStateCharacter.classType)
				{
					case DataBaseCharacter.types.Swordsman:
						array3[0] = UnityEngine.Random.Range(300005, 300010);
						// Slot 1 takes its ID from one of two ranges with equal chance.
						array3[1] = ((UnityEngine.Random.Range(0, 2) != 0) ? UnityEngine.Random.Range(350100, 350102) : UnityEngine.Random.Range(350005, 350009));
						// Each class uses its own uid block (100s, 1100s, 2100s), so the three
						// characters' items do not clash within one account. Items are appended to
						// dataItemEquipment, which a new DataStateAccount must already hold as a
						// list.
						dataStateCharacter.equipmentSet = new int[6] { 100, 200, 300, -1, -1, -1 };
						item = new DataStateItemEquipment();
						item.uid = 100;
						item.id = array3[0];
						dataStateAccount.dataItemEquipment.Add(item);
						item = new DataStateItemEquipment();
						item.uid = 200;
						item.id = array3[1];
						dataStateAccount.dataItemEquipment.Add(item);
						item = new DataStateItemEquipment();
						item.uid = 300;
						item.id = array3[2];
						dataStateAccount.dataItemEquipment.Add(item);
						break;
					case DataBaseCharacter.types.Archer:
						array3[0] = UnityEngine.Random.Range(301005, 301010);
						array3[1] = ((UnityEngine.Random.Range(0, 2) != 0) ? UnityEngine.Random.Range(351100, 351102) : UnityEngine.Random.Range(351005, 351009));
						dataStateCharacter.equipmentSet = new int[6] { 1100, 1200, 1300, -1, -1, -1 };
						item = new DataStateItemEquipment();
						item.uid = 1100;
						item.id = array3[0];
						dataStateAccount.dataItemEquipment.Add(item);
						item = new DataStateItemEquipment();
						item.uid = 1200;
						item.id = array3[1];
						dataStateAccount.dataItemEquipment.Add(item);
						item = new DataStateItemEquipment();
						item.uid = 1300;
						item.id = array3[2];
						dataStateAccount.dataItemEquipment.Add(item);
						break;
					case DataBaseCharacter.types.Magician:
						array3[0] = UnityEngine.Random.Range(302005, 302010);
						array3[1] = ((UnityEngine.Random.Range(0, 2) != 0) ? UnityEngine.Random.Range(352100, 352102) : UnityEngine.Random.Range(352005, 352009));
						dataStateCharacter.equipmentSet = new int[6] { 2100, 2200, 2300, -1, -1, -1 };
						item = new DataStateItemEquipment();
						item.uid = 2100;
						item.id = array3[0];
						dataStateAccount.dataItemEquipment.Add(item);
						item = new DataStateItemEquipment();
						item.uid = 2200;
						item.id = array3[1];
						dataStateAccount.dataItemEquipment.Add(item);
						item = new DataStateItemEquipment();
						item.uid = 2300;
						item.id = array3[2];
						dataStateAccount.dataItemEquipment.Add(item);
						break;
				}
				dataStateCharacter.equipmentSetBase = new int[6] { array3[0], array3[1], array3[2], -1, -1, -1 };
				int[] skillActiveList = DataBaseCharacter.getSkillActiveList(dataStateCharacter.classType);
				int[] skillPassiveList = DataBaseCharacter.getSkillPassiveList(dataStateCharacter.classType);
				int[] mercenarySkillPassiveList = DataBaseCharacter.getMercenarySkillPassiveList();
				List<int> list2 = new List<int>();
				list2.AddRange(skillActiveList);
				list2.AddRange(skillPassiveList);
				list2.AddRange(mercenarySkillPassiveList);
				for (int k = 0; k < list2.Count; k++)
				{
					DataStateSkill item2 = new DataStateSkill
					{
						id = list2[k],
						lv = UnityEngine.Random.Range(1, 11)
					};
					dataStateCharacter.dataSkill.Add(item2);
				}
				// Active slot 0 comes from the first two active skills and slot 1 from the rest.
				// Passive slots 0 and 1 are fixed, and passive slot 2 is drawn from the rest.
				dataStateCharacter.skillActiveSet[0] = skillActiveList[UnityEngine.Random.Range(0, 2)];
				dataStateCharacter.skillActiveSet[1] = skillActiveList[UnityEngine.Random.Range(2, skillActiveList.Length)];
				dataStateCharacter.skillPassiveSet[0] = skillPassiveList[0];
				dataStateCharacter.skillPassiveSet[1] = skillPassiveList[1];
				dataStateCharacter.skillPassiveSet[2] = skillPassiveList[UnityEngine.Random.Range(2, skillPassiveList.Length)];
				dataStateCharacter.mercSkillActiveSet = skillActiveList[UnityEngine.Random.Range(0, skillActiveList.Length)];
				dataStateCharacter.mercSkillPassiveSet = mercenarySkillPassiveList[UnityEngine.Random.Range(0, mercenarySkillPassiveList.Length)];
				dataStateCharacter.itemSet = 1;
				dataStateCharacter.dataBattle = new DataStateBattle();
				dataStateAccount.dataCharacters.Add(dataStateCharacter);
			}
			// Adds one default usable item and, below, one default mail.
			dataStateAccount.dataItemUsable = new List<DataStateItemUsable>();
			for (int l = 0; l < 1; l++)
			{
				dataStateAccount.dataItemUsable.Add(new DataStateItemUsable());
			}
			dataStateAccount.dataMails = new List<DataStateMail>();
			for (int m = 0; m < 1; m++)
			{
				dataStateAccount.dataMails.Add(new DataStateMail());
			}
			list.Add(dataStateAccount);
		}
		return list.ToArray();
	}

	/// <summary>Use character's max level to calculate character exp requirment and update Data State Character.</summary>
	/// <returns>True, if character level is updated</returns>
	public static bool UpdateCharacterLevel(DataStateCharacter character, int maxLevel)
	{
		// exp[lv] is the amount needed to leave level lv. While the level is below maxLevel, whole
		// amounts are consumed one level at a time.
		int[] exp = DataBase.AccessData<DataBasePlayer>(0).exp;
		int num = 0;
		if (character.lv < maxLevel)
		{
			// The loop does not check maxLevel, so a large exp can carry the level past it; the
			// branches below then clamp. For example, level 4 with 250 exp, exp[4] = 100 and
			// exp[5] = 120 ends at level 6 with 30 exp, provided exp[6] is above 30.
			while (character.exp >= exp[character.lv])
			{
				character.exp -= exp[character.lv];
				character.lv++;
				num++;
			}
		}
		// At the cap, exp is held at exp[maxLevel]; above it, the level falls back to the cap with
		// exp set to that amount. The exp table must have an entry at index maxLevel.
		if (character.lv == maxLevel)
		{
			character.lv = maxLevel;
			if (character.exp > exp[character.lv])
			{
				character.exp = exp[character.lv];
			}
		}
		else if (character.lv > maxLevel)
		{
			character.lv = maxLevel;
			character.exp = exp[character.lv];
		}
		// True when any level was gained, even if the level was then clamped.
		return num > 0;
	}

    /// <summary>Updates character's stamina based on the time passed since the last update</summary>
    public static void UpdateCharacterStamina(DataStateCharacter character, bool levelUp)
    {
        long unixTimestamp = TimeX.GetUnixTimestamp();
        int staminaMax = DataBase.AccessData<DataBasePlayer>(0).GetStaminaMax(character.lv);
        // Stamina already above the maximum is kept; only the time stamp moves to now.
        if (character.stv > staminaMax)
        {
            character.stt = unixTimestamp;
        }
        else if (levelUp)
        {
            // A level-up refills stamina to the new maximum.
            character.stv = staminaMax;
            character.stt = unixTimestamp;
        }
        else
        {
            int num = 0;
            long num2 = 0L;
            // One point is gained per staminaRegen seconds, and the leftover seconds are kept by
            // moving the stamp back. With a 300-second period and 1000 seconds elapsed, 3 points
            // are gained and stt becomes now - 100; a stamp at or after now gains nothing.
            if (character.stt < unixTimestamp)
            {
                long num3 = unixTimestamp - character.stt;
                int staminaRegen = ConfigCharacter.GetData().staminaRegen;
                num2 = num3 % (long)staminaRegen;
                num = Mathf.FloorToInt((num3 - num2) / staminaRegen);
            }
            if (num > 0)
            {
                character.stv += num;
                character.stt = unixTimestamp - num2;
            }
            // The result is capped at the level's maximum.
            if (character.stv > staminaMax)
            {
                character.stv = staminaMax;
            }
        }
    }

    /// <summary>Calculates inventory space after merging another set of data.</summary>
    /// <param name="srcUse">Current Usable Inventory.</param>
    /// <param name="srcEquip">Current Equipment Inventory.</param>
    /// <param name="addUse">New items of Usable Item Type.</param>
    /// <param name="addEquip">New items of Equipment Type.</param>
    /// <param name="emptySlot">Available slots in the inventory.</param>
    /// <returns>True, If available.</returns>
    public static bool CheckMergInventory(List<DataStateItemUsable> srcUse, List<DataStateItemEquipment> srcEquip, List<DataStateItemUsable> addUse, List<DataStateItemEquipment> addEquip, int emptySlot)
    {
        // Counts the new slots a merge would take and compares the count with emptySlot; neither
        // list is changed.
        int num = 0;
        if (addUse != null && addUse.Count > 0)
        {
            List<DataStateItemUsable> list = srcUse;
            List<DataStateItemUsable> list2 = addUse;
            Dictionary<int, int> dictionary = new Dictionary<int, int>();
            // Quantities of the same usable ID are summed first, so each ID is placed once.
            for (int i = 0; i < list2.Count; i++)
            {
                if (!dictionary.ContainsKey(list2[i].id))
                {
                    dictionary.Add(list2[i].id, list2[i].quan);
                }
                else
                {
                    dictionary[list2[i].id] += list2[i].quan;
                }
            }
            foreach (KeyValuePair<int, int> item in dictionary)
            {
                int num2 = item.Value;
                int num3 = DataBase.AccessData<DataBaseItemUsable>(item.Key).stack;
                // Partial stacks already owned absorb the amount first: with a stack size of 99,
                // an owned stack of 90 and 30 incoming, 9 fit and 21 remain.
                for (int j = 0; j < list.Count; j++)
                {
                    if (list[j].id == item.Key && list[j].quan < num3)
                    {
                        int num4 = num3 - list[j].quan;
                        if (num4 >= num2)
                        {
                            num2 = 0;
                        }
                        else
                        {
                            num2 -= num4;
                        }
                    }
                    if (num2 <= 0)
                    {
                        break;
                    }
                }
                // Each further full or partial stack needs one slot, so 21 remaining takes 1 slot,
                // and 200 with a stack size of 99 takes 3.
                while (num2 > 0)
                {
                    if (num3 >= num2)
                    {
                        num2 = 0;
                        num++;
                    }
                    else
                    {
                        num2 -= num3;
                        num++;
                    }
                }
            }
        }
        // Every equipment item takes one slot.
        if (addEquip != null && addEquip.Count > 0)
        {
            num += addEquip.Count;
        }
        return num <= emptySlot;
    }

    /// <summary>Adds other data's items into current inventory.</summary>
    /// <param name="srcUse">Current Usable Inventory.</param>
    /// <param name="srcEquip">Current Equipment Inventory.</param>
    /// <param name="addUse">New items of Usable Item Type.</param>
    /// <param name="addEquip">New items of Equipment Type.</param>
    public static void StartMergInventory(List<DataStateItemUsable> srcUse, List<DataStateItemEquipment> srcEquip, List<DataStateItemUsable> addUse, List<DataStateItemEquipment> addEquip)
    {
        // Performs the merge that CheckMergInventory counts, in the same order; it does not check
        // free space itself.
        if (addUse != null && addUse.Count > 0)
        {
            List<DataStateItemUsable> list = srcUse;
            List<DataStateItemUsable> list2 = addUse;
            Dictionary<int, int> dictionary = new Dictionary<int, int>();
            for (int i = 0; i < list2.Count; i++)
            {
                if (!dictionary.ContainsKey(list2[i].id))
                {
                    dictionary.Add(list2[i].id, list2[i].quan);
                }
                else
                {
                    dictionary[list2[i].id] += list2[i].quan;
                }
            }
            foreach (KeyValuePair<int, int> item in dictionary)
            {
                int num = item.Value;
                int num2 = DataBase.AccessData<DataBaseItemUsable>(item.Key).stack;
                for (int j = 0; j < list.Count; j++)
                {
                    if (list[j].id == item.Key && list[j].quan < num2)
                    {
                        int num3 = num2 - list[j].quan;
                        if (num3 >= num)
                        {
                            // Existing partial stacks of the same ID are topped up first.
                            list[j].quan += num;
                            num = 0;
                        }
                        else
                        {
                            list[j].quan += num3;
                            num -= num3;
                        }
                    }
                    if (num <= 0)
                    {
                        break;
                    }
                }
                // The rest is added as new stacks of at most the stack size: 200 with a size of 99
                // gives 99, 99 and 2.
                while (num > 0)
                {
                    if (num2 >= num)
                    {
                        DataStateItemUsable dataStateItemUsable = new DataStateItemUsable();
                        dataStateItemUsable.id = item.Key;
                        dataStateItemUsable.quan = num;
                        list.Add(dataStateItemUsable);
                        num = 0;
                    }
                    else
                    {
                        DataStateItemUsable dataStateItemUsable2 = new DataStateItemUsable();
                        dataStateItemUsable2.id = item.Key;
                        dataStateItemUsable2.quan = num2;
                        list.Add(dataStateItemUsable2);
                        num -= num2;
                    }
                }
            }
        }
        if (addEquip != null && addEquip.Count > 0)
        {
            // Each incoming equipment item gets a uid from MathX.GetUniqueId over the uids held at
            // that moment. The uid list is rebuilt for each item, so items added earlier in this
            // loop count, and the incoming objects themselves are changed and added rather than
            // copied.
            for (int k = 0; k < addEquip.Count; k++)
            {
                List<int> list3 = new List<int>();
                for (int l = 0; l < srcEquip.Count; l++)
                {
                    list3.Add(srcEquip[l].uid);
                }
                addEquip[k].uid = MathX.GetUniqueId(list3);
                srcEquip.Add(addEquip[k]);
            }
        }
    }
}
