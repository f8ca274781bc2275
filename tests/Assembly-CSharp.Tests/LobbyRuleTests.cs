using System.Collections.Generic;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // The guest rules the lobby's screens rest on (NetworkManager's guest branches), on a guest
    // holding a fresh Swordsman: refusals, stamina and the mail attachment's merge into the inventory;
    // and the ad the battle prep's boost waits for.
    public class LobbyRuleTests : System.IDisposable
    {
        /// <summary>
        /// xUnit builds the class anew for each test and calls Dispose after it, so each test gets
        /// its own folder.
        /// </summary>
        readonly DataFolder folder = new DataFolder();
        readonly NetworkManager network;
        readonly DataStateAccount account = ConfigAccount.GetData().defaultData;
        readonly DataStateCharacter swordsman = ConfigCharacter.GetData().default100;

        public LobbyRuleTests()
        {
            Game.Fresh();
            Game.Add<ClientManager>("ClientManager").localkey = "";
            network = Game.Add<NetworkManager>("NetworkManager");
            swordsman.stv = 20;
            swordsman.stt = TimeX.GetUnixTimestamp();
            account.dataCharacters[0] = swordsman;
            // uid 100 is the weapon the upgrade test names.
            account.dataItemEquipment.Add(new DataStateItemEquipment { id = 300000, uid = 100 });
            // The guest branches are checked through account and swordsman, so these must be the
            // objects set here.
            DataManager.dataAccount = account;
        }

        public void Dispose()
        {
            folder.Dispose();
        }

        [Fact]
        public void UpgradesAreRefusedWithoutTheirBeruOrPastTheLastLevel()
        {
            account.beru = 6999; // the first weapon upgrade costs 7000
            network.recEquipmentUpgrade_Guest(100);
            Assert.Equal(0, account.dataItemEquipment[0].uc);

            account.beru = 299; // a skill's first level up costs 300, a mercenary skill's 350
            network.reqUpgradeSkill(0, 100400000);
            account.beru = 349;
            network.reqUpgradeSkill(0, 900100000);
            swordsman.dataSkill.Find(s => s.id == 100420000).lv = 10;
            account.beru = 100000;
            // Level 10 is the last, so even 100000 beru is refused. Beru still at 100000 shows no
            // refusal charged anything.
            network.reqUpgradeSkill(0, 100420000);
            Assert.Equal(new[] { 1, 1, 10 }, new[] { swordsman.GetSkillLevel(100400000), swordsman.GetSkillLevel(900100000), swordsman.GetSkillLevel(100420000) });
            Assert.Equal(100000, account.beru);
        }

        [Fact]
        public void StaminaIsSpentByABattleNeverBelowZeroAndNotRestoredByAnHpPotion()
        {
            // This call takes stamina from 20 down to 19. Repeated at 0, it stays at 0.
            network.recUpdateStaminaGuest(0, 10, 4);
            Assert.Equal(19, swordsman.stv);
            swordsman.stv = 0;
            network.recUpdateStaminaGuest(0, 10, 4);
            Assert.Equal(0, swordsman.stv);

            network.recUpdateStaminaGuest(0, 1, 0); // item 6 heals HP: nothing is used
            Assert.Equal(0, swordsman.stv);
            Assert.Equal(25, account.dataItemUsable[0].quan);
        }

        [Fact]
        public void MailAttachmentsFillStacksThenNewSlotsAndWaitForRoom()
        {
            account.dataItemUsable[0].quan = 20; // potions stack to 25
            account.dataMails.Add(new DataStateMail { id = 7, itemUsable = new List<DataStateItemUsable> { new DataStateItemUsable { id = 6, quan = 31 } } });
            account.inventorySlot = 3; // 1 potion stack and 1 weapon held: one slot free, two needed
            // 20 + 31 = 51 potions. 5 top up the stack, and the other 26 need two new slots (25 +
            // 1). With one free slot the whole attachment is refused: the mail stays and the stack
            // keeps 20.
            network.recMailGetAttach_Guest(7);
            Assert.Single(account.dataMails);
            Assert.Equal(20, account.dataItemUsable[0].quan);

            account.inventorySlot = 4;
            // Four slots give room: stacks of 25, 25 and 1, and the mail is removed.
            network.recMailGetAttach_Guest(7);
            Assert.Empty(account.dataMails);
            Assert.Equal(new[] { 25, 25, 1 }, account.dataItemUsable.ConvertAll(i => i.quan));
        }

        [Fact]
        public void AnAdThatCantBeHadFailsAfterEightSeconds()
        {
            AdsManager ads = Game.Add<AdsManager>("AdsManager"); // no game id: the ads stand-in has no ad
            AdListener listener = Game.Add<AdListener>("Boost");
            ads.unityAds_Show(null, listener, "done", "done", "failed");
            // 470 frames are about 7.8 s and 490 about 8.2 s, so the failure comes between them.
            Game.Frames(470);
            Assert.Null(listener.result);
            Game.Frames(20);
            Assert.Equal("failed", listener.result);
        }
    }

    // What asked for the ad (UILobby's boost), told its result by name.
    public class AdListener : UnityEngine.MonoBehaviour
    {
        public string result;

        /// <summary>
        /// Private, reached by the name handed to unityAds_Show.
        /// </summary>
        void done()
        {
            result = "done";
        }

        void failed()
        {
            result = "failed";
        }
    }
}
