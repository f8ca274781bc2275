/*
 * Drives the built game through whole lobby screens as a guest. Each test starts a fresh local
 * server with Serve, plays typed commands that create a character and walk the screens, and
 * asserts on the printed texts and on the guest save read back with Saved. Several tests play
 * twice: a first Play creates the character and its save, Edit rewrites that save file, and a
 * second Play with Again starts from the changed save. Every assertion on saved values needs the
 * game to have written GuestSave.bbm in the test's data folder before it quit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // The lobby's screens played by a guest (PlayedGame), a character of each class.
    public class LobbyTests : PlayedGame
    {
        /// <summary>
        /// Runs once per class; className is what the Status screen prints as its seventh
        /// parameter.
        /// </summary>
        [Theory]
        [InlineData(0, "Swordsman")]
        [InlineData(1, "Archer")]
        [InlineData(2, "Magician")]
        public void StatusShowsParametersStripsEquipsAndUpgradesASkill(int classIndex, string className)
        {
            Serve(6);
            // Each texts command dumps the visible texts, so the output holds one snapshot per
            // stage: dressed, stripped, re-equipped, the skill tab, and after the confirmed skill
            // up. The last commands strip slot 1 and go back to the lobby without a snapshot, so
            // only the save shows them.
            string output = Play(Lobby(classIndex) + "click UILobby.modeSelect 10\nwait 2\ntexts\n"
                + "click UICustomize.playerSelectSlot 0\nclick UICustomize.playerSetupStrip\nwait 1\ntexts\n"
                + "click UICustomize.playerInvenSlotSelect 0\nclick UICustomize.playerSetupEquip\nwait 1\ntexts\n"
                + "click UILobby.tabSelect 1\nwait 1\nclick UICustomize.playerSelectSlot 10\nclick UICustomize.playerInvenSlotSelect 0\ntexts\n"
                + "click UICustomize.playerSkillUp\nclick UINotice.buttonEvent 1\nwait 2\ntexts\n"
                + "click UILobby.tabSelect 0\nclick UICustomize.playerSelectSlot 1\nclick UICustomize.playerSetupStrip\nwait 1\n"
                + "click UILobby.modeSelect 0\nwait 2\n");
            Assert.Contains("playerParamText7: " + className, output);
            // Shown drops consecutive repeats, so three entries mean three distinct attack lines
            // across the snapshots, not three snapshots.
            List<string> attack = Shown(output, "playerParamText2");
            Assert.Equal(3, attack.Count); // as dressed, the weapon stripped (Atk lower), the weapon back
            // Only the first field of the "a / b / c" value is compared, the one the strip lowers.
            Assert.True(int.Parse(attack[1].Split(" / ")[0]) < int.Parse(attack[0].Split(" / ")[0]));
            Assert.Equal(attack[0], attack[2]);
            // The confirmed skill up takes the level from 1 to 2 and the beru from the new guest's
            // 1000 to 700, a cost of 300.
            Assert.Equal(new[] { "1/10", "2/10" }, Shown(output, "playerSkillUp_Text0"));
            Assert.Equal(new[] { "1000", "700" }, Shown(output, "textPlayerBeru"));
            Assert.Contains("Change Character Model Equipment", output); // leaving Status re-dresses the lobby model
            // The save proves that both the skill up and the final strip of slot 1 were written:
            // the first active skill of the class is at 2, and base slot 1 holds -1.
            DataStateCharacter saved = Saved().dataCharacters[0];
            Assert.Equal(2, saved.GetSkillLevel(DataBaseCharacter.getSkillActiveList(saved.classType)[0]));
            Assert.Equal(-1, saved.equipmentSetBase[1]);
        }

        [Fact]
        public void InventoryUsesAStaminaPotionDeletesAndAsksAGuestToVerify()
        {
            Serve(6);
            Play(Lobby(1));
            // The first Play made the Archer and its save; the edit adds two of item 30 and a
            // second weapon with uid 102 before the next start.
            Edit(account =>
            {
                account.dataItemUsable.Add(new DataStateItemUsable { id = 30, quan = 2 });
                account.dataItemEquipment.Add(new DataStateItemEquipment { id = 301001, uid = 102 });
            });
            // Slot 1 is the added potion stack, after the starting stack in slot 0. Using it opens
            // a confirm notice that OK closes, and expanding slots is then refused for a guest. On
            // tab 1, the item in slot 0 is deleted with the notice's button 1.
            string output = Play(Again + "click UILobby.modeSelect 11\nwait 2\nclick UICustomize.invenSlotSelect 1\nclick UICustomize.invenUseItem\nwait 1\ntexts\n"
                + "click UINotice.buttonEvent 0\nwait 1\ntexts\nclick UICustomize.invenExpandSlot 5\nwait 1\ntexts\nclick UINotice.buttonEvent 0\n"
                + "click UILobby.tabSelect 1\nwait 1\nclick UICustomize.invenSlotSelect 0\nclick UICustomize.invenSlotDelete\nclick UINotice.buttonEvent 1\nwait 1\n");
            // Both notice texts appear in this order: the potion's confirmation first, then the
            // guest refusal from the slot expansion.
            Assert.Equal(new[] { "Increase stamina to 25", "Unable to use feature as Guest Account / Please verify your account first." }, Shown(output, "textContent"));
            // The first figure can exceed the second: 20 plus the potion's 5 is shown against 20.
            Assert.Contains("textPlayerStamina: 25/20", output);
            // Cuts the output at the first snapshot with the raised stamina and, below, again at
            // that snapshot's player name, so only what follows OK is searched.
            string afterOk = output.Substring(output.IndexOf("textPlayerStamina: 25/20"));
            Assert.DoesNotContain("textContent: Increase", afterOk.Substring(afterOk.IndexOf("textPlayerName"))); // OK closed the notice
            DataStateAccount saved = Saved();
            // One of the two added potions is left after a single use.
            Assert.Equal(1, saved.GetItemUsable_Quantity(30));
            Assert.DoesNotContain(saved.dataItemEquipment, item => item.uid == 102);
        }

        [Fact]
        public void UpgradeChargesItsCostAndIsRefusedWithTooLittleBeru()
        {
            Serve(6);
            // The same block is played twice, on the fresh save and after the beru is raised. Both
            // runs select weapon slot 0, show its cost, and confirm the upgrade.
            string upgrade = "click UILobby.modeSelect 12\nwait 2\nclick UICustomize.upgradeInvenSlotSelect 0\ntexts\nclick UICustomize.upgradeUP_Start\n"
                + "click UINotice.buttonEvent 1\nwait 3\ntexts\n";
            string output = Play(Lobby(0) + upgrade);
            // The cost shown before confirming is 7000, more than the 1000 beru of a new guest.
            Assert.Contains("upgradeUP_Text5: 7000", output);
            Assert.Equal(0, Saved().dataItemEquipment[0].uc); // 1000 beru: refused
            // With 8000 beru one 7000 upgrade goes through and leaves the 1000 checked below.
            Edit(account => account.beru = 8000);
            output = Play(Again + upgrade);
            // Shown keeps the cost before the upgrade and the next level's cost after it.
            Assert.Equal(new[] { "7000", "10000" }, Shown(output, "upgradeUP_Text5"));
            DataStateAccount saved = Saved();
            Assert.Equal(1000, saved.beru);
            Assert.Equal(1, saved.dataItemEquipment[0].uc);
        }

        [Fact]
        public void GroupShowsAGuestTheEmptyListsAndStopsTheGuild()
        {
            Serve(6);
            // Tab 1 of the group screen holds the guild panel with its create button, which a
            // guest is refused.
            string output = Play(Lobby(2) + "click UILobby.modeSelect 13\nwait 2\nclick UILobby.tabSelect 1\nwait 1\n"
                + "click UICustomize.groupGuildCreate\nwait 1\ntexts\n");
            Assert.Contains("groupListTotalText0: 0/40", output);
            Assert.Contains("groupGuildCreateText0: Your Guild Name", output);
            Assert.Contains("textContent: Unable to use feature as Guest Account / Please verify your account first.", output);
            // The guild ID in the save is -1 after the refused create.
            Assert.Equal(-1, Saved().dataGuild.ID);
        }

        [Fact]
        public void ShopFillsFromTheServerAndLeavesAGuestUnpaid()
        {
            Serve(6);
            // On tab 0, item 1 is bought and refused for a guest, and checkout method 0 is opened.
            // On tab 2, item 0 is opened with method 2, then content 1 of a bundle is selected.
            string output = Play(Lobby(0) + "click UILobby.modeSelect 14\nwait 2\nclick UILobby.tabSelect 0\nwait 1\nclick UIShop.shopListSelect 1\n"
                + "click UIShop.shopBuy\nwait 1\ntexts\nclick UINotice.buttonEvent 0\nclick UIShop.shopCheckoutSetMethod 0\nclick UIShop.shopCheckoutOpen\nwait 1\n"
                + "click UILobby.tabSelect 2\nwait 1\nclick UIShop.shopListSelect 0\nclick UIShop.shopCheckoutSetMethod 2\nclick UIShop.shopCheckoutOpen\n"
                + "click UIShop.shopBundleOpen\nclick UIShop.shopBundleContentSelect 1\nwait 1\ntexts\n");
            Assert.Contains("Request [Shop Data] Success", output);
            Assert.Contains("textContent: Unable to use feature as Guest Account / Please verify your account first.", output);
            Assert.Contains("OnPurchaseFailed: FAIL.", output); // method 0: the billing stand-in declines
            Assert.Contains("shopCheckoutText2: ", output); // method 2: the beru checkout
            Assert.Contains("shopBundleText1: 2/2", output);
            DataStateAccount saved = Saved();
            // The token count and the single usable stack show that nothing from the shop was paid
            // for or added to the save.
            Assert.Equal(300, saved.token);
            Assert.Single(saved.dataItemUsable);
        }

        [Fact]
        public void MailIsReadAttachedAndDeleted()
        {
            Serve(6);
            Play(Lobby(1));
            Edit(account =>
            {
                account.dataMails.Add(new DataStateMail { id = 1, title = "Potions", from = "GM", itemUsable = new List<DataStateItemUsable> { new DataStateItemUsable { id = 31, quan = 2 } } });
                account.dataMails.Add(new DataStateMail { id = 2, title = "Hello", from = "GM" });
            });
            // Taking an attachment removes its mail, as the guest rule tests show. Index 0 is then
            // the remaining mail, which the delete removes, so both mails are gone from the save.
            string output = Play(Again + "click UILobby.modeSelect 20\nwait 2\ntexts\nclick UICustomize.mailListSelect 0\nwait 1\ntexts\n"
                + "click UICustomize.mailGetAttachment\nwait 1\nclick UICustomize.mailListSelect 0\nclick UICustomize.mailDelete\nclick UINotice.buttonEvent 1\nwait 1\n");
            Assert.Contains("mailContentText0: Potions", output);
            Assert.Contains("mailContentText5: x2", output);
            // The unread count falls from 2 to 1 once the first mail is opened.
            Assert.Equal(new[] { "2", "1" }, Shown(output, "mailContentText10")); // unread
            DataStateAccount saved = Saved();
            Assert.Empty(saved.dataMails);
            Assert.Equal(2, saved.GetItemUsable_Quantity(31));
        }

        [Fact]
        public void ProfileShowsAGuestTheQuestsToVerify()
        {
            Serve(6);
            // questTexts1 reads 1 on the profile, and the unlock clicked as a guest leaves
            // questUnlock at 0 in the save.
            string output = Play(Lobby(0) + "click UILobby.modeSelect 30\nwait 2\nclick UICustomize.questUnlock 0\nwait 1\ntexts\n");
            Assert.Contains("questTexts1: 1", output);
            Assert.Equal(0, Saved().dataCharacters[0].questUnlock);
        }

        [Fact]
        public void RankingListsTheOtherPlayers()
        {
            Serve(6, Accounts);
            // Tab 0 lists players and tab 1 guilds; the names checked below come from the seeded
            // accounts file that Accounts passes to the server.
            string output = Play(Lobby(0) + "click UILobby.modeSelect 40\nwait 2\ntexts\nclick UICustomize.rankListSelect 0\nclick UICustomize.rankModeJump 1\n"
                + "click UICustomize.rankRewardOpen\nwait 1\ntexts\nclick UICustomize.rankRewardClose\nclick UILobby.tabSelect 1\nwait 2\ntexts\n");
            Assert.Contains("uiText0: MageMaster", output);
            Assert.Contains("rankRewardTexts12: SOLO RANKING REWARD", output);
            Assert.Contains("uiText0: Dawnbreakers", output);
        }

        [Fact]
        public void OptionSavesTheSettingsThreeSecondsAfterTheLastChange()
        {
            Serve(6);
            Play(Lobby(2));
            // Keeps the settings file as the first Play left it, to compare after the changes.
            string config = File.ReadAllText(Path.Combine(data, "Config.bbm"));
            // Four seconds pass after the first change before the game quits. An unchanged file
            // therefore shows that the second change restarted the three-second wait.
            string output = Play(Again + "click UILobby.modeSelect 90\nwait 2\nclick UILobby.tabSelect 1\nclick UICustomize.optionSoundChange 0.5\nwait 2\n"
                + "click UICustomize.optionBGMEnable false\nwait 2\n");
            Assert.Equal(config, File.ReadAllText(Path.Combine(data, "Config.bbm"))); // 2 s after the last change: not yet
            // This time four seconds pass after the last change, so the save is written. The game
            // then goes to character select and back into the lobby from the options screen.
            output = Play(Again + "click UILobby.modeSelect 90\nwait 2\nclick UILobby.tabSelect 1\nclick UICustomize.optionSoundChange 0.5\n"
                + "click UICustomize.optionBGMEnable false\nwait 4\nclick UICustomize.optionSelectCharacter\nwait 3\ntexts\n"
                + "click UICharacterManager.selectCharacter 0\nwait 1\nclick UICharacterManager.selectEnterLobby\nwait 3\ntexts\n");
            // Config.bbm is sealed with the same Key as the guest save, so it is decrypted before
            // JSON parsing.
            Config.UserConfig saved = JsonUtility.FromJson<Config.UserConfig>(Encryption.Decrypt(File.ReadAllText(Path.Combine(data, "Config.bbm")), Key));
            Assert.Equal(0.5f, saved.soundVolume);
            Assert.False(saved.bgmEnabled);
            Assert.Contains("uiText0: Tester02", output); // character select, then the lobby again
            // Split gives one more piece than matches, so this counts two lobby entries: the first
            // after login and the second after character select.
            Assert.Equal(2, output.Split("screen \"Screen02 Lobby\"").Length - 1);
        }

        [Fact]
        public void BattlePrepBoostsByAnAdAndPicksAnotherPlayersMercenary()
        {
            Serve(6, Accounts);
            // The ad button is pressed before any mercenary is picked, so the second snapshot
            // shows the boost and the third the mission mercenary's details.
            string output = Play(Lobby(1) + "click UILobby.modeSelect 1\nwait 2\ntexts\nclick UILobby.battleDataViewADS\nwait 2\ntexts\n"
                + "click UILobby.mercenarySelect 0\nwait 1\nclick UILobby.missionMercenarySelect 0\nwait 1\ntexts\n");
            // The boost reads 0 before the ad, then Level 1 after it, with boostState 1 in the
            // save.
            Assert.Contains("BattleDataTexts1: 0", output);
            Assert.Contains("Advertisement (stand-in): plays the test ad", output);
            Assert.Contains("BattleDataTexts4: Active Boost! Level 1", output);
            Assert.Equal(1, Saved().dataCharacters[0].boostState);
            // Only the form of the line is checked, a colour tag then a capitalised word, because
            // the unit picked comes from the seeded accounts.
            Assert.Matches("missionMercInfoText: <color=#ff4068ff>[A-Z][a-z]+", output); // the unit's skill, by name
        }

        [Fact]
        public void LobbyShowsOtherPlayersAndInspectsOne()
        {
            Serve(6, Accounts);
            // The six-second wait lets the other players' units appear before unit 0 is selected.
            // Inviting with option 0 from the inspect panel is then refused for a guest.
            string output = Play(Lobby(2) + "wait 6\nclick UILobby.guestUnitSelect 0\nwait 1\ndrag 600 300 800 300\ntexts\n"
                + "click UILobby.guestUnitInspectInvite 0\nwait 1\ntexts\nclick UINotice.buttonEvent 0\nclick UILobby.guestUnitInspectClose\nwait 1\n");
            // KnightOwl77 is one of the seeded players, shown in a size-26 name tag.
            Assert.Contains("<size=26>KnightOwl77</size></color> / ", output);
            Assert.Contains("guestUnitInspectTexts0: ", output);
            Assert.Contains("textContent: Unable to use feature as Guest Account / Please verify your account first.", output);
        }

        // ---- the typing ----

        // The next start, back into the lobby with the same character.
        const string Again = "wait 5\nclick UIInitialize.loginMethod 0\nwait 6\nclick UIInitialize.loginStartGame\nwait 2\n"
            + "click UICharacterManager.selectCharacter 0\nwait 1\nclick UICharacterManager.selectEnterLobby\nwait 3\n";

        // Changes the guest save the way the game writes it.
        void Edit(Action<DataStateAccount> change)
        {
            // Reads through Saved, so an earlier Play must have written the save. The rewritten
            // file is sealed with Key, as the next start reads it.
            DataStateAccount account = Saved();
            change(account);
            File.WriteAllText(Path.Combine(data, "GuestSave.bbm"), Encryption.Encrypt(JsonUtility.ToJson(account), Key));
        }
    }
}
