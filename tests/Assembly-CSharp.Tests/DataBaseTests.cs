/*
 * These tests load data assets by id through DataBase.AccessData and check their values and the
 * arithmetic helpers on them. Other tests build items in memory with
 * ScriptableObject.CreateInstance and need no asset. AccessData keeps what it loads, so the
 * constructor calls Game.Fresh before every test.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // The game's data assets, read from Resources by DataBase.AccessData, and the rules on them.
    public class DataBaseTests
    {
        public DataBaseTests()
        {
            Game.Fresh();
        }

        [Fact]
        public void AccessDataReadsCharacterAndSkillAssetsByIdAndKeepsThem()
        {
            DataBaseCharacter alan = DataBase.AccessData<DataBaseCharacter>(100);
            Assert.Equal(DataBaseCharacter.types.Swordsman, alan.statusType);
            Assert.Equal(1230, alan.statusBaseHP);
            Assert.Equal(0.9f, alan.configCombatRWpn_TriggerCenter.y, 4);
            // A second call returns the same instance, not a new load.
            Assert.Same(alan, DataBase.AccessData<DataBaseCharacter>(100));

            // Skills sit in a folder per 100000000 ids: Skill/dbSkill0100000000/dbSkill0100400000.
            DataBaseSkill slash = DataBase.AccessData<DataBaseSkill>(100400000);
            Assert.Equal(100400000, slash.accessId);
            Assert.Equal(DataBaseSkill.Types.Active, slash.type);
        }

        [Fact]
        public void AccessDataGivesTheDefaultForAnIdWithNoAsset()
        {
            // Ids with no asset give null rather than throwing, and CheckData reports false.
            Assert.Null(DataBase.AccessData<DataBaseCharacter>(900));
            Assert.Null(DataBase.AccessData<DataBaseSkill>(100999000));
            Assert.False(DataBase.CheckData<DataBaseCharacter>(900));
        }

        [Fact]
        public void SpawnMonsterDataTurnsRatesIntoCumulativeShares()
        {
            DataBaseBattle.WaveGroup group = new DataBaseBattle.WaveGroup();
            group.spawnMonsters.Add(new DataBaseBattle.SpawnData { monsterID = 10001, spawnRate = 100f });
            group.spawnMonsters.Add(new DataBaseBattle.SpawnData { monsterID = 10002, spawnRate = 300f });

            // Rates are divided by their total of 400 and summed in order: 100/400 = 0.25, then
            // (100 + 300)/400 = 1.0. The shares are returned in new objects.
            DataBaseBattle.SpawnData[] spawn = group.GetSpawnMonsterData();

            Assert.Equal(new[] { 10001, 10002 }, new[] { spawn[0].monsterID, spawn[1].monsterID });
            Assert.Equal(0.25f, spawn[0].spawnRate, 5);
            Assert.Equal(1.0f, spawn[1].spawnRate, 5);
            // The battle's own list keeps its rates.
            Assert.Equal(100f, group.spawnMonsters[0].spawnRate);
        }

        [Fact]
        public void StaminaMaxAddsEveryGrowthUpToTheLevel()
        {
            DataBasePlayer player = DataBase.AccessData<DataBasePlayer>(0);
            // Stamina is 20 at level 1 and 25 at level 10.
            Assert.Equal(20, player.GetStaminaMax(1));
            Assert.Equal(25, player.GetStaminaMax(10));
        }

        [Fact]
        public void SkillCooldownGrowsFromItsBaseByLevel()
        {
            DataBaseSkill slash = DataBase.AccessData<DataBaseSkill>(100400000);
            // Cooldown is 12 s at level 1 and 10 s at level 5.
            Assert.Equal(12f, slash.GetCooldown(1), 4);
            Assert.Equal(10f, slash.GetCooldown(5), 4);
        }

        [Fact]
        public void ItemFlagsSetAndClearOneBitEach()
        {
            // Bit 3 is worth 8 and bit 0 is worth 1, so setting both gives 9; clearing bit 0
            // leaves bit 3 set.
            DataBaseItem item = ScriptableObject.CreateInstance<DataBaseItemEquipment>();
            item.setFlagValue(3, true);
            item.setFlagValue(0, true);
            Assert.Equal(9, item.Flags);
            item.setFlagValue(0, false);
            Assert.True(item.getFlagValue(3));
            Assert.False(item.getFlagValue(0));
            Assert.False(item.getFlagValue(1));
        }

        [Fact]
        public void EquipmentOperationsAddPointsAndPercentagesOfTheBaseForOneParameter()
        {
            DataBaseItemEquipment armor = ScriptableObject.CreateInstance<DataBaseItemEquipment>();
            armor.effect = new List<DataBaseItemEquipment.Effect>
            {
                Effect(DataBaseItemEquipment.Effect.Parameters.HP, DataBaseItemEquipment.Effect.Values.Point, DataBaseItemEquipment.Effect.Operations.Increase, 50f),
                Effect(DataBaseItemEquipment.Effect.Parameters.HP, DataBaseItemEquipment.Effect.Values.Percentage, DataBaseItemEquipment.Effect.Operations.Decrease, 10f),
                Effect(DataBaseItemEquipment.Effect.Parameters.Attack, DataBaseItemEquipment.Effect.Values.Point, DataBaseItemEquipment.Effect.Operations.Increase, 7f),
            };
            // The result is the change, not the new value: +50 points and -10% of the 200 base
            // (-20) give 30. Attack gets only its +7, and Defence, with no effect, gets 0.
            Assert.Equal(30f, armor.GetParameterOperationValue(200f, DataBaseItemEquipment.Effect.Parameters.HP), 4);
            Assert.Equal(7f, armor.GetParameterOperationValue(200f, DataBaseItemEquipment.Effect.Parameters.Attack), 4);
            Assert.Equal(0f, armor.GetParameterOperationValue(200f, DataBaseItemEquipment.Effect.Parameters.Defence), 4);
        }

        [Fact]
        public void MonsterStatsGrowByConstantAndPercentagePerLevelAboveOne()
        {
            // Monsters sit in a folder per 10000 ids: Monster/dbMonster010000/dbMonster010001.
            DataBaseMonster slime = DataBase.AccessData<DataBaseMonster>(10001);
            // Level 1 adds nothing, and level 11 counts 10 steps. The percentage part is cut down
            // to a whole number: 12345 * 5% * 10 = 6172.5 becomes 6172.
            Assert.Equal(12345, slime.getParameterHPMax_ByLevel(1));
            // 12345 + 1500*10 + floor(12345*5%*10)
            Assert.Equal(33517, slime.getParameterHPMax_ByLevel(11));
            // 84 + 6*10 + floor(84*2%*10)
            Assert.Equal(160, slime.getParameterAttack_ByLevel(11));
            // 45 + 3*10 + floor(45*1%*10)
            Assert.Equal(79, slime.getParameterDefense_ByLevel(11));
        }

        /// <summary>
        /// Builds one ParameterOperation effect from its four settings.
        /// </summary>
        static DataBaseItemEquipment.Effect Effect(DataBaseItemEquipment.Effect.Parameters parameter, DataBaseItemEquipment.Effect.Values kind, DataBaseItemEquipment.Effect.Operations operation, float value)
        {
            DataBaseItemEquipment.Effect effect = new DataBaseItemEquipment.Effect(DataBaseItemEquipment.Effect.Types.ParameterOperation);
            effect.parameterDefine = parameter;
            effect.valueDefine = kind;
            effect.operationDefine = operation;
            effect.value = value;
            return effect;
        }
    }
}
