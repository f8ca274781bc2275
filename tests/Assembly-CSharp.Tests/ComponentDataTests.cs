/*
 * Calls data helpers directly and checks their results: XML file writing and reading, blaster zone
 * lookups, localized dialog titles and chat command parsing, emotion sprites, and the static
 * Player records. xUnit builds a new instance for each test. The constructor resets the game with
 * Game.Fresh and sets English, so only "_English" localize files are read. Dispose passes the
 * files written during the test to GameFiles for disposal.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // Data helpers with no caller in the game yet: the test is the caller.
    public class ComponentDataTests : IDisposable
    {
        readonly GameFiles files = new GameFiles();

        public ComponentDataTests()
        {
            Game.Fresh();
            // Localize files are looked up by language, so this must match the "_English" file
            // names the tests write.
            Client.language = Client.Languages.English;
        }

        public void Dispose()
        {
            files.Dispose();
        }

        [Fact]
        public void XmlStreamWritesKeysAsElementsWithAttributesAndReadsThemBack()
        {
            string path = Path.Combine(Path.GetTempPath(), "bb-" + Guid.NewGuid() + ".xml");
            // The file exists, empty, before createFile writes the root element into it.
            files.Write(path, "");
            // The key "a|x:1" becomes element a with attribute x="1" and text v, as the next line
            // confirms.
            XMLStream.createFile(path, "root", new Hashtable { { "a|x:1", "v" } });
            Assert.Equal("<root><a x=\"1\">v</a></root>", XMLStream.loadFile(path).DocumentElement.OuterXml);
            System.Xml.XmlDocument xml = XMLStream.editData(XMLStream.loadFile(path), "a", "w");
            Assert.Equal("w", XMLStream.readData(xml, "a"));
            Assert.Equal("1", XMLStream.readAttribute(xml, "a")["x"]);
            // A missing element reads as the text "Not found." rather than null.
            Assert.Equal("Not found.", XMLStream.readData(xml, "b"));
            Assert.Same(xml, XMLStream.editData(xml, "b", "w")); // no such node: the document as it was
        }

        [Fact]
        public void BlasterLocationFindsBlastersByZoneAndZoneFieldsWithinAZone()
        {
            dbBlasterLocation location = ScriptableObject.CreateInstance<dbBlasterLocation>();
            location.zoneContainBlaster = new[] { new dbBlasterLocationElement { key = 2000, value = new[] { 7, 9 } } };
            location.blasterLocateZoneField = new[] { new dbBlasterLocationElement { key = 7, value = new[] { 2001, 3004, 2010 } } };
            // Zone 2000 lists blasters 7 and 9. A zone with no entry gives an empty array.
            Assert.Equal(new[] { 7, 9 }, location.getBlaster_From_Zone(2000));
            Assert.Empty(location.getBlaster_From_Zone(3000));
            Assert.Equal(new[] { 2001, 3004, 2010 }, location.getZoneField_From_Blaster(7));
            // Passing zone 2000 narrows blaster 7's fields to 2001 and 2010, which drops 3004.
            Assert.Equal(new[] { 2001, 2010 }, location.getZoneField_From_Blaster(7, 2000));
        }

        [Fact]
        public void ClientTextGettersGiveNothingForAMissingEntryAndCommandsAreShortSlashWords()
        {
            // The file covers the title block 500, and its key t000000501 is title 501.
            files.Write(GameFiles.Data("LocalData/Dialog/Localize/Localize_DialogTitle000000500_English.local"), "{'t000000501': 'Buy'}");
            Assert.Equal("Buy", Client.getDialogTitleLocalizeData(501));
            // Title 502 has no key in that file, and title 2 falls outside the written block. Both
            // give an empty string, not an error.
            Assert.Equal(string.Empty, Client.getDialogTitleLocalizeData(502));
            Assert.Equal(string.Empty, Client.getDialogTitleLocalizeData(2));
            // Only "/sys" counts as a command. An unknown word, a missing slash, or "/sys"
            // followed by trailing spaces all give None.
            Assert.Equal(Client.messageCommandTypes.System, Client.checkMessageIsCommand("/sys"));
            Assert.Equal(Client.messageCommandTypes.None, Client.checkMessageIsCommand("/hi"));
            Assert.Equal(Client.messageCommandTypes.None, Client.checkMessageIsCommand("sys"));
            Assert.Equal(Client.messageCommandTypes.None, Client.checkMessageIsCommand("/sys" + new string(' ', 12)));
        }

        [Fact]
        public void SpriteSetGivesTheEmotionsFaceOrTheNormalOneWhenItHasNone()
        {
            dbSpriteData sprites = ScriptableObject.CreateInstance<dbSpriteData>();
            sprites.imgEmoNormal = Resources.Load<Texture2D>("texNormal");
            sprites.imgEmoHappy1 = Resources.Load<Texture2D>("texHappy");
            Assert.Equal(sprites.imgEmoHappy1, sprites.getEmotionSprite(1));
            Assert.Equal(sprites.imgEmoNormal, sprites.getEmotionSprite(2)); // no face drawn
            Assert.Equal(sprites.imgEmoNormal, sprites.getEmotionSprite(99)); // no such emotion
        }

        [Fact]
        public void PlayerRecordsKeepTheirPercentsXpLevelsCooldownSlotsAndEmotions()
        {
            // An empty UI icon bundle is written alongside the item descriptions used by the
            // emotion records below.
            files.Write(GameFiles.Data("bb_ui_ico.unity3d"), "");
            files.Write(GameFiles.Data("LocalData/Item/Localize/Localize_ItemDesc_English.local"), "{'desc_emo': {'003': 'Say hi', '001': 'Sit'}}");
            Player.recExp(50);
            Player.recExpNext(0);
            Assert.Equal(5000f, Player.ExpPercent); // a next of 0 is taken as 1
            Player.recHPMax(200);
            Player.recHP(50);
            // 50 of 200 HP is 25 percent.
            Assert.Equal(25f, Player.HPPercent);
            Player.recXP(7000);
            // 7000 XP gives level 2, with 600 of that level's 3200 done.
            Assert.Equal(2, Player.XPLevel);
            Assert.Equal(600f / 3200f, Player.XPPercent);
            // Id 102 stores its end time 20 in skill slot 2, and id 201 stores 40 in item slot 1.
            Player.recPlayerHotkeyCooldown(102, 10, 20);
            Player.recPlayerHotkeyCooldown(201, 30, 40);
            Player.recPlayerHotkeyCooldown(5, 50, 60);
            Assert.Equal(20, Player.setupSkillActiveCooldownEnd[2]);
            Assert.Equal(40, Player.setupItemCooldownEnd[1]);
            // A reset on id 102 zeroes only that skill slot's end time.
            Player.recPlayerHotkeyCooldownReset(102);
            Assert.Equal(0, Player.setupSkillActiveCooldownEnd[2]);

            Player.recEmotionData(3);
            Player.recEmotionData(1);
            Player.recEmotionData(3);
            // Emotion 3 was recorded twice but is listed once, and the list comes out in the order
            // 1, 3.
            Assert.Equal(new[] { 1, 3 }, Player.emoList);
            Assert.Equal("Say hi", Player.emoDatas[3].name);
            Assert.Equal("texIcon_Emo003", Player.emoDatas[3].icon.name);
        }
    }
}
