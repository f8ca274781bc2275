/*
 * Calls ProcessManager's static formulas directly, with no scene: DamageCalculator for a single
 * hit, and the characterGetParameter functions for a level-10 swordsman in gear. Each expected
 * number is worked out in the comment above its assertion.
 */
using Xunit;

namespace AssemblyCSharp.Tests
{
    // Battle arithmetic: damage from attack and defence, and a character's stats from level, gear and skills.
    public class ProcessManagerTests
    {
        public ProcessManagerTests()
        {
            Game.Fresh();
        }

        [Fact]
        public void DamageIsAttackWithinTenPercentCutByDefencePlusExtra()
        {
            ProcessManager.DamageCalculator hit = new ProcessManager.DamageCalculator
            {
                attacker_AttackPower = 1000,
                attacker_AttackMultiplierPercentage = 100f,
                attacker_AdditionalDamage = 10,
                attacker_CriticalPercentage = -1f,
                defender_DefencePower = 650,
            };
            // Defence 650 halves the attack: 650 / (650 + 650).
            Assert.InRange(hit.GetDamage(), 460, 560);
            // A critical percentage of -1 never gives a critical, so the range above is only the
            // ten-percent spread: 500 ± 50, plus 10 gives 460 to 560.
            Assert.False(hit.isCriticalDamage);

            hit.attacker_IgnoreDefencePercentage = 100f;
            hit.attacker_CriticalPercentage = 100f;
            // With defence ignored, the base is 1000 ± 100 plus 10, which is 910 to 1110. This
            // range is that times 1.5, so a critical multiplies the whole hit, extra damage
            // included, by 1.5.
            Assert.InRange(hit.GetDamage(), 1365, 1665);
            Assert.True(hit.isCriticalDamage);
        }

        [Fact]
        public void CharacterStatsAddLevelGrowthGearUpgradesAndPassiveSkills()
        {
            // The game's default swordsman at level 10, with sword and armour on and its first passive at level 3.
            DataStateCharacter alan = ConfigCharacter.GetData().default100;
            alan.lv = 10;
            alan.equipmentSet = new[] { 100, 101, -1, -1, -1, -1 };
            alan.dataSkill.Find(s => s.id == 100100000).lv = 3;
            DataStateItemEquipment sword = new DataStateItemEquipment { uid = 100, id = 300000, uc = 1 };
            sword.up[1] = 12;
            DataStateItemEquipment[] gear = { sword, new DataStateItemEquipment { uid = 101, id = 350000 }, null, null, null, null };
            // Base data for character id 100 gives the growth figures used in the worked sums
            // below.
            DataBaseCharacter data = DataBase.AccessData<DataBaseCharacter>(100);
            int[] noBooster = new int[0];

            // 1230 + 60*9 + 1230*2%*9 = 1991; armour +150; passive +12% of 1991.
            Assert.Equal(2379, ProcessManager.characterGetParameter_HPMax(false, data, alan, gear, noBooster));
            // 100 + 5*9 + 100*1.5%*9 = 158; sword +20, its upgrade +12.
            Assert.Equal(190, ProcessManager.characterGetParameter_Attack(false, data, alan, gear, noBooster));
            // 60 + 3*9 + 60*1%*9 = 92; armour +10%.
            Assert.Equal(101, ProcessManager.characterGetParameter_Defend(false, data, alan, gear, noBooster));
            // 10; passive +8 and +2 a level.
            Assert.Equal(22, ProcessManager.characterGetParameter_CriticalRate(false, data, alan, gear, noBooster));
            // Passive final damage 20 and +5 a level.
            Assert.Equal(30, ProcessManager.characterGetParameter_AdditionalDamage(false, alan));
            // The cooldown of skill 100400000 for this character, compared to four decimal places.
            Assert.Equal(12f, ProcessManager.characterGetParameter_Cooldown(false, DataBase.AccessData<DataBaseSkill>(100400000), alan), 4);
        }
    }
}
