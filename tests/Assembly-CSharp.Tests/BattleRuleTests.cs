/*
 * Checks battle rules through the game's static managers and its components: the time stock, the
 * overdrive gauge, how a monster picks an attack and judges its conditions, bullet paths and hit
 * counting, object pools, and the shader ids and input set up at launch. Each test starts from
 * Game.Fresh, so static state such as DataManager.battleProgress and scene objects left by one
 * test don't reach the next. Timed checks step the game with Game.Frames, and stepping the game is
 * what lets pooled objects come back and lets input counters change.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // The rules a battle rests on: the time stock, the overdrive gauge, a monster's attack pick, the bullets' paths, the pools.
    public class BattleRuleTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this reset runs before each one.
        /// </summary>
        public BattleRuleTests()
        {
            Game.Fresh();
        }

        [Fact]
        public void KillsAddTheirTimeToTheStockUpToItsCapAndUseTakesItDownToZero()
        {
            // A stock of 100 lets the first kill land under the cap of 120 and makes the second
            // one overshoot it.
            DataManager.battleProgress = new DataManager.BattleProgress { timeStock = 100f };
            ProcessManager.battleCheckProgress(false, 40, 15f); // a crystal's share of the kill's time
            Assert.Equal(115f, DataManager.battleProgress.timeStock);
            // 115 + 15 = 130, which is cut back to the cap of 120.
            ProcessManager.battleCheckProgress(false, 40, 15f);
            Assert.Equal(120f, DataManager.battleProgress.timeStock); // timeStockCap

            // Asking for 130 from a stock of 120 empties the stock to 0 rather than taking it
            // below zero, yet timeUsage records the full 130 that was asked for.
            DataManager.battleProgress.DeleteTimeStock(130f);
            Assert.Equal(0f, DataManager.battleProgress.timeStock);
            Assert.Equal(130f, DataManager.battleProgress.timeUsage);

            DataManager.battleProgress.battleEnd = true;
            ProcessManager.battleCheckProgress(false, 40, 15f);
            Assert.Equal(0f, DataManager.battleProgress.timeStock); // nothing counts once the battle is over
        }

        [Fact]
        public void OverdriveSpendsOneBarAtATimeAndAFullGaugeGoesWholeIntoXceed()
        {
            // Two bars with 700 points, so one consume takes away a bar and a third of the points
            // rather than the whole gauge.
            DataManager.CharacterBattleParameter battle = new DataManager.CharacterBattleParameter { overdriveGauge = 2, overdrivePointCurrent = 700 };
            battle.overdriveGaugeConsume();
            // In integers 1000 / 3 is 333, and 700 - 333 = 367.
            Assert.Equal(new[] { 1, 367 }, new[] { battle.overdriveGauge, battle.overdrivePointCurrent }); // a third of 1000 off
            Assert.False(battle.overdriveApplyXceed);

            // Three bars at 1000 points is a full gauge, so the consume clears both values to zero
            // and sets overdriveApplyXceed instead of removing a single bar.
            battle.overdriveGauge = 3;
            battle.overdrivePointCurrent = 1000;
            battle.overdriveGaugeConsume();
            Assert.Equal(new[] { 0, 0 }, new[] { battle.overdriveGauge, battle.overdrivePointCurrent });
            Assert.True(battle.overdriveApplyXceed);

            battle.overdriveGaugeConsume(); // empty: nothing to spend
            Assert.Equal(0, battle.overdriveGauge);
            // An empty consume leaves the Xceed flag alone; it doesn't clear it.
            Assert.True(battle.overdriveApplyXceed);
        }

        [Fact]
        public void MonsterPicksByChanceAmongAttacksInRangeAndOffCooldown()
        {
            MonAI ai = Game.Add<MonStats>("Monster").gameObject.AddComponent<MonAI>();
            ai.Target = Game.Add<ChaDirector>("Player");
            // At 2 m, near (0–3 m) and near2 (1–3 m) are in range and far (5–10 m) is not; never
            // is in range but has a chance of 0, and cooling is held back below.
            ai.Target.transform.position = new Vector3(2f, 0f, 0f);
            ai.monStats.MonAtk = new Dictionary<string, DataBaseMonster.ActionData>
            {
                { "near", Attack("near", 25, 0f, 3f) },
                { "near2", Attack("near2", 75, 1f, 3f) },
                { "far", Attack("far", 100, 5f, 10f) },
                { "never", Attack("never", 0, 0f, 3f) },
                { "cooling", Attack("cooling", 100, 0f, 3f) },
            };
            // A 10 s cooldown that started at Time.time has not run out within this test, so
            // cooling can't be picked.
            ai.monStats.MonAtk["cooling"].CoolDown = 10f;
            ai.monStats.MonAtk["cooling"].LastTimeUse = Time.time;

            // Only the two keys that may be picked are present, so any other pick makes the
            // indexer throw and fails the test.
            Dictionary<string, int> picks = new Dictionary<string, int> { { "near", 0 }, { "near2", 0 } };
            // A fixed seed makes the 400 draws the same on every run.
            Random.InitState(8);
            for (int i = 0; i < 400; i++)
            {
                picks[ai.RandomAtkKey()]++; // any other key throws
            }
            // The weights 75 and 25 give an expected ratio of 3; the range leaves room for
            // sampling spread across 400 draws.
            Assert.InRange(picks["near2"] / (float)picks["near"], 2.4f, 3.8f); // 75 : 25

            // At 20 m no attack's range covers the target, so the sentinel key comes back instead
            // of a pick.
            ai.Target.transform.position = new Vector3(20f, 0f, 0f);
            Assert.Equal("_NoAtkKey", ai.RandomAtkKey());
        }

        [Fact]
        public void MonsterCountsEachDetectedPlayerInRangeBeforeItHasATarget()
        {
            MonStats monster = Game.Add<MonStats>("Monster");
            monster.DetectPlayer.Add(Game.Add<ChaDirector>("Near"));
            monster.DetectPlayer.Add(Game.Add<ChaDirector>("Far"));
            // Only the first player stands within the 5 m passed in the condition's values.
            monster.DetectPlayer[0].transform.position = new Vector3(2f, 0f, 0f);
            monster.DetectPlayer[1].transform.position = new Vector3(20f, 0f, 0f);
            bool chk, ret;
            AICondition.IF_Class more = new AICondition.IF_Class(AICondition.Conditions.Player_InDetectRange_MoreThan, 1, new[] { (int)AICondition.ConditionType.Once, 5, 0 });
            more.CheckCondition(monster, false, out chk, out ret);
            Assert.True(more.Prev); // the near one, in 5 m
            // With the same single player in range, the LessThan form is not met.
            AICondition.IF_Class less = new AICondition.IF_Class(AICondition.Conditions.Player_InDetectRange_LessThan, 2, new[] { (int)AICondition.ConditionType.Once, 5, 1 });
            less.CheckCondition(monster, false, out chk, out ret);
            Assert.False(less.Prev);
        }

        [Fact]
        public void MonsterHPConditionsOnAnExtendedBarTakeTheirShareOfItsMaximum()
        {
            MonStats monster = Game.Add<MonStats>("Monster");
            monster.HaveHpExtend = true;
            // One extended bar at 30 of its 100 maximum, which is 30 %.
            monster.HpExtend = new[] { 30 };
            monster.HpExtendMax = new[] { 100 };
            bool chk, ret;
            AICondition.IF_Class less = new AICondition.IF_Class(AICondition.Conditions.Self_HP_LessThan, 1, new[] { (int)AICondition.ConditionType.Once, 50, 1 });
            less.CheckCondition(monster, false, out chk, out ret);
            Assert.True(less.Prev); // 30 under half of 100
            AICondition.IF_Class more = new AICondition.IF_Class(AICondition.Conditions.Self_Hp_MoreThan, 2, new[] { (int)AICondition.ConditionType.Once, 50, 1 });
            more.CheckCondition(monster, false, out chk, out ret);
            Assert.False(more.Prev);
        }

        [Fact]
        public void MonsterHitWithoutABreakReactsAfterItsUnhurtMinimumAndByItsMaximum()
        {
            // The values are in milliseconds: no reaction before 4500 and one due by 12000.
            AICondition.IF_Class unhurt = new AICondition.IF_Class(AICondition.Conditions.Recive_Hit_Random_Chance, 900, new[] { 0, 4500, 12000 }); // ms, as AICondition's default
            float reacted = -1f;
            // The loop steps by 0.5 s and stops at the first reaction; if none comes, reacted
            // stays at -1 and falls outside the range below.
            for (float t = 0f; t < 13f && reacted < 0f; t += 0.5f)
            {
                if (unhurt.calReciveHitChance(0f, t, 4500, 12000)) reacted = t;
            }
            // 4.5 s is the earliest a reaction may come; the upper bound allows one step of slack
            // past 12 s.
            Assert.InRange(reacted, 4.5f, 12.5f);
        }

        /// <summary>
        /// Builds an attack with its key, its chance weight and its range band, leaving the
        /// cooldown at its default.
        /// </summary>
        static DataBaseMonster.ActionData Attack(string key, int chance, float minRange, float maxRange)
        {
            return new DataBaseMonster.ActionData { actionKey = key, Chance = chance, State_minrange = minRange, State_maxrange = maxRange };
        }

        [Fact]
        public void StraightBulletSpeedsUpToItsClampAndCurveBulletRunsItsBezier()
        {
            SkillBulletStraight straight = new GameObject("Shot").AddComponent<SkillBulletStraight>();
            straight.Speed = new Vector3(8f, 8f, 8f);
            straight.Acceleration = new Vector3(2f, 2f, 2f);
            straight.ClampSpeed = new Vector2(0f, 10f);
            straight.BulletLocalDirection = Vector3.forward;
            // Over the first half second the speed goes from 8 to 9, so the distance is the
            // average speed times the time.
            Assert.Equal(4.25f, straight.CalPos(0.5f).z, 4); // (8 + 9) / 2 × 0.5
            Assert.Equal(18f, straight.CalPos(2f).z, 4); // its speed held at 10
            Assert.Equal(Vector3.zero, straight.CalPos(-1f)); // not before it leaves

            SkillBulletCurve curve = new GameObject("Curve").AddComponent<SkillBulletCurve>();
            // The four points make a cubic Bezier; at 0.5 the weights are 1/8, 3/8, 3/8 and 1/8,
            // so y = 3/8 + 3/8 = 0.75 and z = 3/8·4 + 1/8·4 = 2.
            curve.P = new[] { Vector3.zero, Vector3.up, new Vector3(0f, 1f, 4f), new Vector3(0f, 0f, 4f) };
            Assert.Equal(curve.P[0], curve.calPos(0f));
            Assert.Equal(curve.P[3], curve.calPos(1f));
            Assert.Equal(new Vector3(0f, 0.75f, 2f), curve.calPos(0.5f));
        }

        [Fact]
        public void CharactersBulletCountsItsHitOnACharacterOfAnotherTeam()
        {
            ChaDirector shooter = Game.Add<ChaDirector>("Shooter");
            shooter.tag = "Character";
            // The shooter is on team 1 and the player keeps its default team, so the player counts
            // as an enemy for a skill whose targetType is Enemy.
            shooter.team = 1;
            ChaDirector player = Game.Add<ChaDirector>("Player");
            player.tag = "Player";
            SkillBulletStraight bullet = new GameObject("Shot").AddComponent<SkillBulletStraight>();
            bullet.setSkillInfo(new SkillControl.SkillInfo(0, 0, (Transform)null, shooter.transform, 1, 0f, 0f) { ownerType = UnitDirector.types.Character, targetType = Skill.targetTypes.Enemy });
            bullet.ReactApply(new Action.ReactionInfo(0, shooter.transform, null, player.transform, true, false));
            Assert.Equal(1, bullet.HitCount);
        }

        [Fact]
        public void PoolHandsOutItsObjectsTakesThemBackAfterTheirTimeAndGrowsOnlyIfAllowed()
        {
            GameObject source = PlayerLoop.BuildAsset(() => new GameObject("Spark"));
            // A pool of two whose third argument is false; the null returned below shows that this
            // stops it growing.
            ObjectPool pool = new ObjectPool(source, 2, false, true, false, null);
            GameObject first = pool.UseObj(Vector3.one, Quaternion.identity, 0.5f);
            GameObject second = pool.UseObj(Vector3.one, Quaternion.identity, 0.5f);
            Assert.NotSame(first, second);
            Assert.True(first.activeSelf);
            Assert.Equal(Vector3.one, first.transform.position);
            Assert.Null(pool.UseObj(Vector3.zero, Quaternion.identity, 0.5f)); // all out, no growing
            // 40 frames take the game past the 0.5 s the objects were handed out for, so both are
            // switched off and back in objs.
            Game.Frames(40);
            Assert.Equal(2, pool.objs.Count); // back after 0.5 s
            Assert.False(first.activeSelf);

            // A pool of one with growth allowed hands out a second object while the first is still
            // out for its 5 s.
            ObjectPool growing = new ObjectPool(source, 1, true, true, false, null);
            growing.UseObj(Vector3.zero, Quaternion.identity, 5f);
            Assert.NotNull(growing.UseObj(Vector3.zero, Quaternion.identity, 5f));
        }
        [Fact]
        public void TheStartGivesClientsReadersTheirShaderIdsAndInputXCountsDoubleTaps()
        {
            using (new DataFolder())
            {
                // Loading this path gives an object that carries these three components, for
                // GameManager.Initialize to use.
                Resources.RegisterPrefab("System/objProcessManager", () => new GameObject("objProcessManager", typeof(ClientManager), typeof(DataManager), typeof(GoogleAnalyticsV4)));
                BattleTests.AsAtLaunch();
                GameManager.Initialize();
            }
            // The ids cached on Client must match what Shader.PropertyToID gives for the same
            // property names.
            Assert.Equal(Shader.PropertyToID("_Move"), Client.shaPropId_Move); // EffectSpline, EffectMonVanish
            Assert.Equal(Shader.PropertyToID("_Scale"), Client.shaPropId_Scale);
            Assert.Equal(GameManager.shaPropId_NumFactorDamage, Client.shaPropId_NumFactorDamage); // EffectDelayInfo
            Assert.NotNull(Client.shaMonster_AlphaTest); // MonDamageExtendControl
            Assert.NotNull(Client.shaMonster_AlphaBlend);

            // Lets the launch settle before the key presses.
            Game.Frames(30);
            Input.PressKey(KeyCode.RightArrow);
            Game.Frames(6);
            // A second press six frames after the first counts as a double tap, so keyRight_HT
            // reaches 2.
            Input.PressKey(KeyCode.RightArrow);
            Game.Frames(1);
            Assert.Equal(2, InputX.keyRight_HT); // ChaDirector runs at full speed on it
            Game.Frames(30);
            // After 30 frames without a press the count drops back to 0.
            Assert.Equal(0, InputX.keyRight_HT);
        }
    }
}
