/*
 * These tests read fixed values from ConfigStore, ConfigUpgrade, ConfigRanking and ConfigAccount
 * and compare them with constants. They write no files and do not reset the game.
 */
using UnityEngine.Purchasing;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // The game's fixed settings, as its Config* classes give them.
    public class ConfigTests
    {
        [Fact]
        public void StoreOffersSixTokenPacksKeyedForEachStore()
        {
            // Each product carries one id per store (bbm, android, iOS); for the sixth pack the
            // android and iOS ids are the same.
            ConfigStore store = ConfigStore.GetData();
            Assert.Equal(6, store.products.Count);
            Assert.All(store.products, p => Assert.Equal(ProductType.Consumable, p.type));
            Assert.Equal("bbm.i.currency.900001.100", store.products[0].bbm);
            Assert.Equal("com.quatato.bbm.token.pack6", store.products[5].android);
            Assert.Equal(store.products[5].android, store.products[5].iOS);
        }

        [Fact]
        public void UpgradeCostFollowsTheEquipmentGroupAndCount()
        {
            // Sword and Headgear at count 0 cost 7000 and 2500, so the type sets the cost as well
            // as the count.
            Assert.Equal(7000, ConfigUpgrade.getUpgradeBeruCost(DataBaseItemEquipment.Types.Sword, 0));
            Assert.Equal(10000, ConfigUpgrade.getUpgradeBeruCost(DataBaseItemEquipment.Types.Robe, 1));
            Assert.Equal(2500, ConfigUpgrade.getUpgradeBeruCost(DataBaseItemEquipment.Types.Headgear, 0));
            Assert.Equal(23500, ConfigUpgrade.getUpgradeBeruCost(DataBaseItemEquipment.Types.Ring, 15));
        }

        [Fact]
        public void RankNameComesFromTheSoloOrGuildMedalPositions()
        {
            // Positions are zero-based. With first argument 0, position 9 is the last GOLD, 10
            // starts SILVER, 59 is still BRONZE and 60 is IRON. With 1, only position 0 is GOLD.
            Assert.Equal("GOLD", ConfigRanking.getRankNameFromPosition(0, 9));
            Assert.Equal("SILVER", ConfigRanking.getRankNameFromPosition(0, 10));
            Assert.Equal("BRONZE", ConfigRanking.getRankNameFromPosition(0, 59));
            Assert.Equal("IRON", ConfigRanking.getRankNameFromPosition(0, 60));
            Assert.Equal("GOLD", ConfigRanking.getRankNameFromPosition(1, 0));
            Assert.Equal("SILVER", ConfigRanking.getRankNameFromPosition(1, 1));
            Assert.Equal("IRON", ConfigRanking.getRankNameFromPosition(1, 20));
        }

        [Fact]
        public void NewAccountStartsWithOneEmptySlotStarterFundsAndPotions()
        {
            ConfigAccount config = ConfigAccount.GetData();
            // defaultData is the account a new player starts with; friendMax belongs to the config
            // itself.
            DataStateAccount account = config.defaultData;
            Assert.Equal(40, config.friendMax);
            Assert.Equal(1000, account.beru);
            Assert.Equal(300, account.token);
            Assert.Equal(60, account.inventorySlot);
            Assert.Equal(1, account.chaSlotTotal);
            Assert.Equal(6, account.dataItemUsable[0].id);
            Assert.Equal(25, account.dataItemUsable[0].quan);
            // Exactly one character slot, Empty and with no class.
            DataStateCharacter slot = Assert.Single(account.dataCharacters);
            Assert.Equal(DataStateCharacter.States.Empty, slot.State);
            Assert.Equal(DataBaseCharacter.types.None, slot.classType);
        }
    }
}
