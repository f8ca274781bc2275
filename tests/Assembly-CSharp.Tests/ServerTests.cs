/*
 * Plays the built game as a verified account. Register makes a guest save, edits it, and registers
 * it through the start's Facebook button against the seeded server, and each test then plays
 * VerifiedLobby and the screens it needs. Seeded players act through direct HTTP posts from Post
 * with their own device ids, so invites, accepts and kicks can come from either side. Results are
 * read from printed texts, cut into stages at request-success lines, and from what a later start
 * loads back from the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using UnityEngine;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // A verified account's actions from its lobby, played as a user plays them (PlayedGame)
    // against a server seeded with stubs/GameServer/accounts.json, whose players act by their own devices.
    public class ServerTests : PlayedGame
    {
        /// <summary>
        /// Posts made with this id act as the registered account itself, as the quest test's battle
        /// posts do.
        /// </summary>
        static readonly string Device = SystemInfo.deviceUniqueIdentifier; // the game's (DataManager.getDeviceID)
        /// <summary>
        /// Used as targetId in posts and matched in the server's answers.
        /// </summary>
        const string Verified = "200005"; // the account registered after the four seeded ones

        // From a start to the lobby, signed in by the account's cookie (the Facebook button: FB_ReLoginCheck).
        const string VerifiedLobby = "wait 5\nclick UIInitialize.loginMethod 1\nwait 6\nclick UIInitialize.loginStartGame\nwait 2\nclick UICharacterManager.selectCharacter 0\nwait 1\n"
            + "click UICharacterManager.selectEnterLobby\nwait 5\n";

        [Fact]
        public void CustomiseInventoryAndUpgradeChangeTheAccountTheNextStartLoads()
        {
            // The extra beru, a stamina potion stack and a second weapon give each screen below
            // something to act on.
            Register(save =>
            {
                save.beru = 20000;
                save.dataItemUsable.Add(new DataStateItemUsable { id = 30, quan = 2 });
                save.dataItemEquipment.Add(new DataStateItemEquipment { id = 300001, uid = 102 });
            });
            string output = Play(VerifiedLobby + "click UILobby.modeSelect 10\nwait 1\nclick UICustomize.playerSelectSlot 0\nwait 1\n"
                + "click UICustomize.playerSetupStrip\nwait 1\ntexts\nclick UICustomize.playerInvenSlotSelect 0\nclick UICustomize.playerSetupEquip\nwait 1\ntexts\n"
                + "click UICustomize.playerSelectSlot 10\nwait 1\nclick UICustomize.playerInvenSlotSelect 0\nclick UICustomize.playerSkillUp\n"
                + "click UINotice.buttonEvent 1\nwait 1\ntexts\n"
                + "click UILobby.modeSelect 11\nwait 1\nclick UICustomize.invenSlotSelect 1\nclick UICustomize.invenUseItem\nwait 1\ntexts\n"
                + "click UINotice.buttonEvent 0\nclick UICustomize.invenSlotSelect 0\nclick UICustomize.invenSlotDelete\nclick UINotice.buttonEvent 1\nwait 1\n"
                + "click UILobby.modeSelect 12\nwait 1\nclick UICustomize.upgradeInvenSlotSelect 0\nclick UICustomize.upgradeUP_Start\n"
                + "click UINotice.buttonEvent 1\nwait 3\ntexts\nclick UILobby.modeSelect 1\nwait 2\nclick UILobby.battleDataViewADS\nwait 2\n");
            // Splits at each equip completion: piece 1 follows the strip and piece 2 the re-equip,
            // so each attack line is checked in its own stage.
            string[] status = output.Split("set equipment complete");
            Assert.Contains("playerParamText2: 100 / 65 / 18", status[1]); // stripped: Atk 120 less the sword's 20
            // After the sword is equipped again, the attack is back to 120.
            Assert.Contains("playerParamText2: 120 / 65 / 18", status[2]);
            Assert.Contains("playerSkillUp_Text0: 2/10", output);
            Assert.Contains("textContent: Increase stamina to 25", output); // 20 and the potion's 5
            Assert.Contains("invenTotalText: 4/60", output); // the potions' stack deleted
            Assert.Contains("upgradeUP_Text6: 1", output);
            Assert.Contains("upgradeUP_Text5: 10000", output); // the next upgrade's cost
            Assert.Contains("textPlayerBeru: 12700", output); // 20000 less the skill's 300 and the upgrade's 7000

            // The ad boost at the end of the first run is booked on the server, which is why the
            // next start shows it.
            Assert.Contains("Request [ADS Boost] Success", output);

            // The second start loads the account from the server, so each value the first run
            // changed must reappear.
            output = Play(VerifiedLobby + "texts\nclick UILobby.modeSelect 11\nwait 1\ntexts\nclick UILobby.modeSelect 1\nwait 2\ntexts\n");
            foreach (string shown in new[] { "textPlayerStamina: 25/20", "textPlayerBeru: 12700", "invenTotalText: 4/60", "BattleDataTexts4: Active Boost! Level 1" })
            {
                Assert.Contains(shown, output);
            }
        }

        [Fact]
        public void ShopSellsForTokensAndBeruAndRefusesWhatCannotBePaid()
        {
            // 52 tokens cover the 50-token slot expansion and leave 2, too few for the potions
            // bought with tokens later.
            Register(save => save.token = 52);
            // Checkout method 1 pays in tokens and is refused. Method 2 pays 300 beru and sends
            // the item to the mailbox, so the mail screen is opened at the end.
            string output = Play(VerifiedLobby + "click UILobby.modeSelect 11\nwait 1\nclick UICustomize.invenExpandSlot 5\nclick UIShop.shopCheckoutConfirm\nwait 1\ntexts\n"
                + "click UINotice.buttonEvent 0\nclick UILobby.modeSelect 14\nwait 1\nclick UILobby.tabSelect 2\nwait 1\nclick UIShop.shopListSelect 1\nwait 1\n"
                + "click UIShop.shopCheckoutSetMethod 1\nclick UIShop.shopCheckoutOpen\nclick UIShop.shopCheckoutConfirm\nwait 1\ntexts\nclick UINotice.buttonEvent 0\n"
                + "click UIShop.shopCheckoutSetMethod 2\nclick UIShop.shopCheckoutOpen\nclick UIShop.shopCheckoutConfirm\nwait 1\ntexts\nclick UINotice.buttonEvent 0\n"
                + "click UILobby.modeSelect 20\nwait 1\ntexts\n");
            Assert.Contains("invenTotalText: 3/65", output); // 5 slots for 50 of the 52 tokens
            Assert.Contains("textContent: You don't have enough currency to purchse this item.", output); // the potions for 4 tokens
            Assert.Contains("textContent: Item purchase complete, the item has been sent into your mailbox.", output); // for 300 beru
            // The starting 1000 beru less the 300 paid.
            Assert.Contains("textPlayerBeru: 700", output);
            Assert.Contains("textPlayerToken: 2", output);
        }

        [Fact]
        public void MailIsReadItsAttachmentTakenWhenItFitsAndDeleted()
        {
            Register(save =>
            {
                save.inventorySlot = 6; // 3 taken: the potions and the sword and armour
                // Mail 1 adds two inventory entries, a new stack of item 30 and the bow, taking
                // the count to 5 of 6. Mail 2 then needs two free slots with only one left, so it
                // stays.
                save.dataMails.Add(Mail(1, "Gift", new DataStateItemUsable { id = 30, quan = 3 }, new DataStateItemEquipment { id = 301000 }));
                save.dataMails.Add(Mail(2, "Big gift", null, new DataStateItemEquipment { id = 300001 }, new DataStateItemEquipment { id = 351000 }));
                save.dataMails.Add(Mail(3, "Hello", null));
            });
            // Index 0 is the newest mail. Once mail 1's attachment is taken it leaves the list, so
            // index 0 is then mail 2 and index 1 is mail 3, the one deleted.
            string output = Play(VerifiedLobby + "click UILobby.modeSelect 20\nwait 1\ntexts\nclick UICustomize.mailListSelect 0\nwait 1\ntexts\n"
                + "click UICustomize.mailGetAttachment\nwait 1\nclick UILobby.modeSelect 11\nwait 1\ntexts\nclick UILobby.modeSelect 20\nwait 1\n"
                + "click UICustomize.mailListSelect 0\nwait 1\nclick UICustomize.mailGetAttachment\nwait 1\ntexts\n"
                + "click UICustomize.mailListSelect 1\nwait 1\nclick UICustomize.mailDelete\nclick UINotice.buttonEvent 1\nwait 1\ntexts\n");
            // Each opened mail prints a read success, so piece 1 follows the first opened mail and
            // piece 2 the second.
            string[] steps = output.Split("Request [Mail Set Read] Success");
            Assert.Contains("mailContentText10: 2", steps[1]); // unread: 3, then 2
            Assert.Contains("invenTotalText: 5/6", steps[1]); // the potions' stack and the bow
            Assert.Contains("mailContentText13: Your inventory slot is not enough. / Required 2 empty slot", steps[2]);
            string deleted = output.Substring(output.IndexOf("Request [Mail Delete] Success"));
            Assert.Contains("mailContentText9: 1", deleted);
            Assert.DoesNotContain("uiText0: Hello", deleted);
        }

        [Fact]
        public void FriendsInviteByMailAcceptAndRemoveOnBothSides()
        {
            Register(save => { });
            // Seeded player 200004 sends the new account a friend request by HTTP, and it arrives
            // in the mail screen's second tab.
            Assert.StartsWith("200", Post("/FriendManager", "device", "seed-device-200004", "mode", "request", "targetId", Verified));
            string output = Play(VerifiedLobby + "click UILobby.modeSelect 20\nwait 1\nclick UILobby.tabSelect 1\nwait 1\nclick UICustomize.mailListSelect 0\nwait 1\ntexts\nclick UICustomize.mailAccept\nwait 1\n"
                + "click UILobby.modeSelect 13\nwait 1\ntexts\nclick UICustomize.groupListSelect 0\nwait 1\nclick UICustomize.groupFriendRemove\n"
                + "click UINotice.buttonEvent 1\nwait 1\ntexts\nclick UILobby.modeSelect 0\nwait 1\nclick UILobby.guestUnitSelect 0\nwait 1\ntexts\n"
                + "click UILobby.guestUnitInspectInvite 1\nwait 1\ntexts\n");
            // Each friend count is searched only after its success line, so 1/40 belongs to the
            // accept and 0/40 to the remove.
            Assert.Contains("groupListTotalText0: 1/40", output.Substring(output.IndexOf("Request [Friend Accept] Success")));
            Assert.Contains("groupListTotalText0: 0/40", output.Substring(output.IndexOf("Request [Friend Remove] Success")));
            Assert.Equal("200 {\"friend\":[]}", Post("/FriendManager", "device", "seed-device-200004", "mode", "getAll")); // removed on its side too

            // The request the inspect panel sent, accepted by the other player from its mail.
            string other = output.Substring(output.IndexOf("Invite Mode = 1, ID = ") + 22, 6);
            string mails = Post("/MailManager", "device", "seed-device-" + other, "mode", "getAll");
            // The mail list sits as JSON text inside the body, so its field names appear with
            // backslash-escaped quotes.
            Assert.Contains("\\\"invitation\\\":1,\\\"from\\\":\\\"Verified01\\\",\\\"fromID\\\":200005", mails);
            Assert.Equal("200 {\"ID\":200005,\"nickName\":\"Verified01\",\"mailId\":1}", // its first mail
                Post("/FriendManager", "device", "seed-device-" + other, "mode", "accept", "targetId", Verified, "mailId", "1"));
            // A third start loads the friend that the other side accepted from the server, then
            // removes that friend.
            Assert.Contains("Request [Friend Remove] Success", Play(VerifiedLobby + "click UILobby.modeSelect 13\nwait 1\ntexts\nclick UICustomize.groupListSelect 0\nwait 1\n"
                + "click UICustomize.groupFriendRemove\nclick UINotice.buttonEvent 1\nwait 1\n")); // the new friend, loaded at the next start
        }

        [Fact]
        public void GuildJoinedFromMailLeftCreatedJoinedAndHandedOn()
        {
            Register(save =>
            {
                save.dataCharacters[0].lv = 10; // a guild's founder: level 10, 1000 beru, 30 tokens
                save.beru = 1500;
                save.token = 40;
                save.dataFriend.Add(new DataStateFriend { ID = 200004, nickName = "Wanderer_01" });
            });
            // Seeded player 200001 invites the account to its guild; the invite arrives as mail
            // and is accepted from the mail screen's second tab.
            Assert.StartsWith("200", Post("/GuildManager", "device", "seed-device-200001", "mode", "invite", "targetId", Verified));
            string output = Play(VerifiedLobby + "click UILobby.modeSelect 20\nwait 1\nclick UILobby.tabSelect 1\nwait 1\nclick UICustomize.mailListSelect 0\nwait 1\n"
                + "click UICustomize.mailAccept\nwait 1\nclick UILobby.modeSelect 13\nwait 1\nclick UILobby.tabSelect 1\nwait 1\ntexts\n"
                + "click UICustomize.groupGuildProfileLeave\nclick UINotice.buttonEvent 1\nwait 1\ntexts\n"
                + "type UICustomize.groupGuildCreateText.0 Starfall\nclick UICustomize.groupGuildCreate\nclick UINotice.buttonEvent 1\nwait 1\ntexts\nclick UINotice.buttonEvent 0\n"
                + "type UICustomize.groupGuildCreateText.0 Heroes01\nclick UICustomize.groupGuildCreate\nclick UINotice.buttonEvent 1\nwait 2\ntexts\n"
                + "click UILobby.tabSelect 0\nwait 1\nclick UICustomize.groupListSelect 0\nwait 1\nclick UICustomize.groupFriendInviteToGuild\nwait 1\n");
            // Each piece after the first starts with the rest of one guild request's log line.
            // steps[7] starting with "Invite] Success" therefore pins the invite as the seventh
            // guild request.
            string[] steps = output.Split("Request [Guild ");
            Assert.Contains("groupGuildProfileText0: Dawnbreakers", steps[2]); // accepted: KnightOwl77's guild, now of 3
            Assert.Contains("groupListTotalText1: 3/30", steps[2]);
            Assert.Contains("groupListTotalText1: 0/30", steps[3]); // left
            Assert.Contains("textContent: Your guild name is invalid please try again.", steps[4]); // Starfall is taken
            Assert.Contains("groupGuildProfileText0: Heroes01", steps[6]);
            // 1500 less 1000 is 500, and the 40 tokens less 30 give the 10 below.
            Assert.Contains("textPlayerBeru: 500", steps[6]);
            Assert.Contains("textPlayerToken: 10", steps[6]);
            Assert.StartsWith("Invite] Success", steps[7]);
            // Heroes01 is the third guild on the server, so 200004 accepts by guild id 3 and by
            // mail 1, its first.
            Assert.StartsWith("200", Post("/GuildManager", "device", "seed-device-200004", "mode", "accept", "guilId", "3", "mailId", "1")); // the third guild
            // The next start shows the guild ranking, then the guild with its new member, and
            // promotes the member in list slot 1.
            output = Play(VerifiedLobby + "click UILobby.modeSelect 40\nwait 1\nclick UILobby.tabSelect 1\nwait 1\ntexts\nclick UILobby.modeSelect 13\nwait 1\nclick UILobby.tabSelect 1\nwait 1\ntexts\n"
                + "click UICustomize.groupListSelect 1\nwait 1\nclick UICustomize.groupGuildMemberPromote\nclick UINotice.buttonEvent 1\nwait 1\ntexts\n");
            Assert.Contains("groupGuildProfileText2: 3", output); // third in the guild ranking
            Assert.Contains("groupListTotalText1: 2/30", output);
            Assert.Contains("uiText0: Verified01 / Guild Master", output);
            // After the promote, the account no longer shows as Guild Master, so the title has
            // passed to the promoted member.
            Assert.DoesNotContain("uiText0: Verified01 / Guild Master", output.Substring(output.IndexOf("Request [Guild Promote] Success")));
            // The new master kicks the account, and the 200 answer with its id shows that the
            // server gave that member the rights.
            Assert.Equal("200 {\"targetId\":200005}", Post("/GuildManager", "device", "seed-device-200004", "mode", "kick", "targetId", Verified));
        }

        [Fact]
        public void QuestsShowProgressAndUnlockTheNextOnce()
        {
            Register(save => { });
            // Twenty-five seconds pass in the lobby before the quest screen opens, so a repeated
            // quest request would print a second success line.
            string output = Play(VerifiedLobby + "wait 25\nclick UILobby.modeSelect 30\nwait 1\ntexts\n");
            // Split gives one more piece than matches, so 2 means exactly one Quest Data success.
            Assert.Equal(2, output.Split("Request [Quest Data] Success").Length); // asked once in 30 s, no retrying
            Assert.Contains("uiText0: All out battle!", output);
            Assert.Contains("uiText2: 0/3", output);

            for (int battle = 1; battle <= 3; battle++) // three battles played: the first quest's goal
            {
                // Each post books one battle for the account's device in character slot 0.
                Assert.StartsWith("200", Post("/QuestManager", "device", Device, "mode", "battleQuest", "chaSlot", "0", "skill", "4", "overdrive", "0", "xceed", "0", "booster", "0"));
            }
            // The second start sees 3/3, unlocks quest 0 and confirms.
            output = Play(VerifiedLobby + "click UILobby.modeSelect 30\nwait 1\ntexts\nclick UICustomize.questUnlock 0\nclick UICustomize.questUnlockConfirm true\nwait 1\ntexts\n");
            string[] steps = output.Split("Request [Quest Unlock] Success");
            // Before the unlock the first quest is complete, another quest shows 12/20, and beru
            // already reads 1500.
            foreach (string shown in new[] { "uiText0: All out battle!", "uiText2: 3/3", "uiText2: 12/20", "textPlayerBeru: 1500" }) // and its 500 beru
            {
                Assert.Contains(shown, steps[0]);
            }
            Assert.Contains("uiText0: Over your limits", steps[1]); // the unlocked follow-up in its place, for a token
            // The starting 300 tokens less the one the unlock costs.
            Assert.Contains("textPlayerToken: 299", steps[1]);
        }

        [Fact]
        public void AVerifiedBattleIsBookedOnTheServerAndItsQuestsProgress()
        {
            Register(save => { });
            string output = Play(VerifiedLobby + BattleTests.Enter + BattleTests.ThreeGroups + "click UIPlay.waveReportAction 0\nwait 2\nclick UIPlay.rewardAction 0\nwait 5\n"
                + "click UIPlay.rewardEnd\nwait 10\n");
            Assert.Contains("Request [Battle Reward] Success", output);
            Assert.Contains("Request [Quest Battle Update] Success", output);
            string battle = output.Substring(output.IndexOf("Screen03"));
            // The reward is read from the last waveReportTexts3 line after the battle screen
            // appears, up to its line end.
            int reward = int.Parse(battle.Substring(battle.LastIndexOf("waveReportTexts3: ") + 18).Split('\n')[0]);
            // The account started with 1000 beru, so the next start must show 1000 plus exactly
            // that reward.
            Assert.Contains("textPlayerBeru: " + (1000 + reward), Play(VerifiedLobby + "texts\n")); // the next start loads it from the server
        }

        // The battle's shop: a booster bought with tokens from the pause menu, applied at once, refused a second time; the ad
        // boost before it adds 15 % of the base HP max (1228 for a level-1 Swordsman: 1502 without it), the booster 20 %.
        [Fact]
        public void ABoosterBoughtInBattleRaisesHPMaxOnce()
        {
            Register(save => { });
            // The ad boost is taken before the mercenary is confirmed, so the first HP snapshot
            // already includes it.
            string output = Play(VerifiedLobby + "click UILobby.modeSelect 1\nwait 1\nclick UILobby.battleDataViewADS\nwait 2\nclick UILobby.mercenarySelect 0\nwait 1\n"
                + "click UILobby.mercenarySelectConfirm\nwait 10\ntexts\nclick UIPlay.pauseTrigger true\nclick UIPlay.pauseShopOpen\nwait 1\nclick UIPlay.shopTab 1\nwait 1\n"
                + "click UIShop.shopListSelect 0\nwait 1\nclick UIShop.shopCheckoutSetMethod 1\nclick UIShop.shopBuy\nwait 1\nclick UIShop.shopCheckoutConfirm\nwait 1\ntexts\n"
                + "click UINotice.buttonEvent 0\nwait 1\nclick UIShop.shopBuy\nwait 1\ntexts\n");
            string[] steps = output.Split("Request [Shop Buy Item] Success");
            // 15 % of 1228 is 184.2, shown as 184.
            Assert.Contains("infoHP_Txt: 1686/1686", steps[0]); // 1502 + 184
            Assert.Contains("uiText0: HP Booster x1", steps[1]); // the booster tab's row
            Assert.Contains("textContent: Item purchase complete.", steps[1]);
            // 20 % of 1228 is 245.6, shown as 245.
            Assert.Contains("infoHP_Txt: 1931/1931", steps[1]); // + 245
            Assert.Contains("shopMenuText1: 290", steps[1]); // 300 tokens less its 10
            Assert.Contains("textContent: You already have this Booster.", steps[1]);
        }

        // ---- the account ----

        // A verified account as a player makes one: a guest's Swordsman Tester01, its save given `extras`, then registered
        // by the start's Facebook button as Verified01 (the nickname panel the game opens, Transfer Save Data → Yes) on a
        // server seeded with the accounts file. The next start signs it in.
        void Register(Action<DataStateAccount> extras)
        {
            // Serve restarts the server, so Register must come first in a test, before any other
            // request.
            Serve(6, Accounts);
            // Create only makes the guest character and its save; the account is not on the server
            // yet.
            Play(Create);
            DataStateAccount save = Saved();
            extras(save);
            // Rewrites the save sealed with Key, as LobbyTests' Edit does, before the registering
            // start reads it.
            File.WriteAllText(Path.Combine(data, "GuestSave.bbm"), Encryption.Encrypt(JsonUtility.ToJson(save), Key));
            // The registering start types the nickname and answers the notice with button 2, and
            // the printed server answer must begin with status 1.
            Assert.Contains("Respond:{\"status\":1", Play("wait 5\nclick UIInitialize.loginMethod 1\nwait 6\ntype UIInitialize.nickNameText Verified01\n"
                + "click UIInitialize.nickNameSetOK\nwait 1\nclick UINotice.buttonEvent 2\nwait 3\n"));
        }

        static DataStateMail Mail(int id, string title, DataStateItemUsable usable, params DataStateItemEquipment[] equipment)
        {
            DataStateMail mail = new DataStateMail { id = id, title = title, content = title + "!", from = "Blast Breaker", time = 1796000000 - id }; // the first the newest, shown first
            // A null usable adds nothing, so a mail can carry equipment only, or nothing at all.
            if (usable != null) mail.itemUsable.Add(usable);
            mail.itemEquipment.AddRange(equipment);
            return mail;
        }

        // A request of another device (a seeded player's, "seed-device-2000NN"): the answer's status and body.
        static string Post(string path, params string[] fields)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            // fields are read as name, value pairs; a repeated name keeps its last value.
            for (int i = 0; i < fields.Length; i += 2)
            {
                form[fields[i]] = fields[i + 1];
            }
            using (HttpClient client = new HttpClient())
            {
                // Blocks on Result, so the server must already be listening, which Serve waits
                // for.
                HttpResponseMessage reply = client.PostAsync("http://127.0.0.1:5055" + path, new FormUrlEncodedContent(form)).Result;
                // Returns the numeric status and the body joined by one space, which callers match
                // with StartsWith("200") or full equality.
                return (int)reply.StatusCode + " " + reply.Content.ReadAsStringAsync().Result;
            }
        }
    }
}
