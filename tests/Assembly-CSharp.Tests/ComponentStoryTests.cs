/*
 * These tests drive NPC, town walker, cutscene, story and dialog components directly, stepping the
 * game with Game.Frames and checking state after set frame counts. The frame counts here line up
 * with 60 frames a second: 16 frames is the quarter second in the first test's name, and the
 * cutscene's steps of 27, 33, 48, 67, 94 and 124 frames fall just before or after its track times.
 * Each test instance owns one GameFiles that writes the data and asset files the test needs and
 * deletes them in Dispose. The constructor resets the game and selects English, and Dispose
 * selects English again, so a test that switches language does not leak it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // Files the game reads beside it (LocalData under Application.dataPath, assets under Resources), written
    // for one test and removed after it: the game ships none of them.
    sealed class GameFiles : IDisposable
    {
        /// <summary>
        /// Holds the top-most path each Write created, file or folder, so Dispose can remove a
        /// whole new folder tree with one recursive delete.
        /// </summary>
        readonly List<string> made = new List<string>();

        public static string Data(string path) => Path.Combine(Application.dataPath, path);

        public static string Asset(string path) => Path.Combine(Resources.root, path);

        // JSON written with ' for ".
        public void Write(string path, string json)
        {
            // Walks up from the file's folder until one exists, keeping the last missing level.
            // For A/B/c.json where only A exists, folder A/B is missing so top becomes A/B, then A
            // exists and the loop stops. If the folder already exists, top stays the file path
            // itself.
            string top = path;
            for (string folder = Path.GetDirectoryName(path); !Directory.Exists(folder); folder = Path.GetDirectoryName(folder))
            {
                top = folder;
            }
            made.Add(top);
            // Creates every missing level between top and the file's folder.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Every single quote becomes a double quote, including any inside the text values.
            File.WriteAllText(path, json.Replace('\'', '"'));
        }

        public void Dispose()
        {
            // A path already gone, for example inside a folder deleted earlier in the list,
            // matches neither check and is skipped.
            foreach (string path in made)
            {
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
                else if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
        }
    }

    // A receiver for the messages a test watches.
    class Heard : MonoBehaviour
    {
        /// <summary>
        /// Filled in the order the messages arrive.
        /// </summary>
        public List<string> said = new List<string>();

        /// <summary>
        /// Private, so only a message sent by name reaches it, as the cutscene track's
        /// sendMessageText 'Say' does.
        /// </summary>
        void Say(string text) => said.Add(text);
    }

    // NPCs, cutscenes and dialogs: nothing in the game calls them yet; the test is the caller.
    public class ComponentStoryTests : IDisposable
    {
        readonly GameFiles files = new GameFiles();

        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts from Game.Fresh.
        /// </summary>
        public ComponentStoryTests()
        {
            Game.Fresh();
            Client.language = Client.Languages.English;
        }

        public void Dispose()
        {
            files.Dispose();
            Client.language = Client.Languages.English;
        }

        /// <summary>
        /// The object is made inactive before the component is added, so Unity defers the
        /// component's startup until the test has set its fields and calls SetActive(true).
        /// </summary>
        static T Inactive<T>(string name) where T : Component
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Matches the exact name, so cloned effects must be looked up with their "(Clone)" suffix.
        /// </summary>
        static GameObject[] Live(string name) => Array.FindAll(PlayerLoop.LiveObjects(), go => go.name == name);

        static AnimationClip Clip(float length)
        {
            AnimationClip clip = new AnimationClip();
            // The clip's length comes from its last key, so a clip made with 0.5 lasts 30 frames.
            clip.SetCurve("", typeof(Transform), "localPosition.x", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(length, 1f)));
            return clip;
        }

        [Fact]
        public void NpcComesHomeAfterAQuarterSecondThenRelaxesTalksAndWarpsAway()
        {
            files.Write(GameFiles.Data("bb_npc.unity3d"), "");
            // The key 00012 is the id 12 that recCreate is given, padded to five digits.
            files.Write(GameFiles.Data("LocalData/NPC/Localize/Localize_NPC_English.local"), "{'00012': {'name': 'Mina'}}");
            // No Thai localize file is written, so the name asserted below can only come from the
            // English file.
            Client.language = Client.Languages.Thai; // no Thai names: the English ones
            // The prefab name ends in 00007, the second argument of recCreate.
            Resources.RegisterPrefab("objNPC00007", () =>
            {
                PreSetupNPC setup = new GameObject().AddComponent<PreSetupNPC>();
                setup.Renderer = new Renderer[0];
                setup.lookAtPlayer = false;
                setup.RelaxTime = 2f;
                Animation animation = setup.gameObject.AddComponent<Animation>();
                foreach (string name in new[] { "ActIdle", "ActRelax01", "ActTalk01" })
                {
                    // Each action lasts 0.5 s, which is why 30 frames after the relax and 35 after
                    // the talk are enough to see idle again.
                    animation.AddClip(Clip(0.5f), name);
                }
                setup.gameObject.AddComponent<NpcAnimation>();
                return setup.gameObject;
            });
            ClientManager.EffectRoot = new GameObject("EffectRoot").transform;
            NpcDirector npc = Game.Add<NpcDirector>("npc");
            npc.gameObject.AddComponent<NpcCustom>();
            npc.gameObject.AddComponent<TimelineActorControl>();
            // This position is where the body must end up after it arrives.
            npc.transform.position = new Vector3(3f, 0f, 0f);
            // One frame lets the added components start before recCreate uses them.
            Game.Frames(1);

            npc.recCreate(12, 7);
            NpcAnimation body = npc.npcAnimation;
            // The body starts far off at (1024, -1024, 0) and stands at the director's (3, 0, 0)
            // only 16 frames later.
            Assert.Equal(new Vector3(1024f, -1024f, 0f), body.transform.position);
            Assert.Equal("Mina", npc.Name);
            Assert.True(body.myAnimation.IsPlaying("ActIdle"));
            Game.Frames(16);
            Assert.Equal(new Vector3(3f, 0f, 0f), body.transform.position);
            Assert.Single(Live("objEfxAppear_ChaField(Clone)"));
            // The total is 141 frames, about 2.35 s after creation and past the 2 s RelaxTime.
            Game.Frames(125); // Relax every 2 s
            Assert.True(body.myAnimation.IsPlaying("ActRelax01"));
            Game.Frames(30);
            Assert.Equal(NpcAnimation.states.Idle, body.state);
            body.actTalk();
            Assert.True(body.myAnimation.IsPlaying("ActTalk01"));
            Game.Frames(35);
            Assert.True(body.myAnimation.IsPlaying("ActIdle"));

            // Registering under id 12 lets the test see recDisappear remove the entry.
            Unit.npcs[12] = npc;
            npc.recDisappear(NpcDirector.DisappearMethods.Warp);
            Assert.False(Unit.npcs.ContainsKey(12));
            // The warp adds a second appear effect beside the first.
            Assert.Equal(2, Live("objEfxAppear_ChaField(Clone)").Length);
            Game.Frames(8);
            // Unity's == reports a destroyed object as null even though the C# reference is not,
            // so this checks the NPC was destroyed within 8 frames.
            Assert.True(npc == null);
        }

        [Fact]
        public void TownNpcWalksToItsPointRestsThereThenWalksBack()
        {
            // At speed 3 the 3-unit walk to the well takes about 60 frames, and IdelTime 0.2 is
            // about 12 frames of rest.
            Animation animation = Inactive<Animation>("villager");
            animation.AddClip(Clip(1f), "ActIdle");
            animation.AddClip(Clip(1f), "Walk");
            animation.gameObject.AddComponent<CharacterController>();
            NpcCommon villager = animation.gameObject.AddComponent<NpcCommon>();
            villager.WalkAble = true;
            villager.WalkPoint = new List<Transform> { new GameObject("well").transform };
            villager.WalkPoint[0].position = new Vector3(3f, 0f, 0f);
            villager.WalkSpeed = 3f;
            villager.IdelTime = 0.2f;
            animation.gameObject.SetActive(true);
            // At 6 frames the villager is still inside its 0.2 s idle.
            Game.Frames(6);
            Assert.True(animation.IsPlaying("ActIdle"));
            // At 36 frames it has walked about 24 frames, around 1.2 units, so x falls in
            // 0.5..2.5.
            Game.Frames(30);
            Assert.True(animation.IsPlaying("Walk"));
            Assert.InRange(villager.transform.position.x, 0.5f, 2.5f);
            // Facing within about 25 degrees of +x, toward the well.
            Assert.True(Vector3.Dot(villager.transform.forward, Vector3.right) > 0.9f);
            // At 76 frames the walk of about 60 frames is done.
            Game.Frames(40);
            Assert.True(animation.IsPlaying("ActIdle"));
            Assert.InRange(villager.transform.position.x, 2.95f, 3.1f); // stopped at the point
            Game.Frames(30);
            Assert.True(animation.IsPlaying("Walk"));
            Assert.True(villager.transform.position.x < 2.8f); // back to where it stood
        }

        [Fact]
        public void CutsceneFiresEachTrackAtItsTimeThenEndsItself()
        {
            // The file name is id 42 padded to ten digits, the id Cutscene.Create is given. Times
            // are in seconds: the message at 0.5, the music from 0.5 to 1, the subtitle from 1 to
            // 1.5, the voice at 1.5 and the end at 2.
            files.Write(GameFiles.Asset("LocalData/Cutscenes/csn0000000042.json"), @"{'m_Script': 'dbCutsceneData', 'timelineEnd': 2,
                'timelineActors': [{'actorSource': 0, 'sourceTag': 'hero', 'tracks': [{'timeIn': 0.5, 'sendMessageEnabled': true,
                    'sendMessageObjectType': 4, 'sendMessageText': 'Say', 'sendMessageObjectString': 'hi'}]}],
                'timelineSubtitles': [{'tracks': [{'timeIn': 1, 'timeOut': 1.5, 'contentId': 42, 'contentIdSub': 1}]}],
                'timelineVoices': [{'tracks': [{'timeIn': 1.5}]}], 'timelineBGMs': [{'tracks': [{'timeIn': 0.5, 'timeOut': 1}]}]}");
            // Key 0000000042 with entry 01 is contentId 42 with contentIdSub 1.
            files.Write(GameFiles.Data("LocalData/Subtitle/Localize/Localize_Subtitle_English.local"), "{'0000000042': {'01': 'Run!'}}");
            // The language stays English while only a Thai voice file exists, so the voice
            // object's name shows which file was used.
            files.Write(GameFiles.Asset("Sounds/Voice/Thai/voiHero@Thai.ogg"), ""); // no English voice: the Thai one
            TimelineActorControl hero = Game.Add<TimelineActorControl>("hero");
            Heard heard = hero.gameObject.AddComponent<Heard>();
            // Registered under the actor's sourceTag, hero.
            Unit.timelineActors["hero"] = hero;

            Cutscene.Create(42);
            Cutscene scene = Cutscene.main;
            // The data carries no clips, so they are attached after Create and before the first
            // frame.
            scene.data.timelineVoices[0].tracks[0].clip = AudioClip.Create("voiHero@", 0, 1, 44100, false);
            // 441000 samples at 44100 Hz is 10 s, far longer than the half-second track.
            scene.data.timelineBGMs[0].tracks[0].clip = AudioClip.Create("theme", 441000, 1, 44100, false);
            // Both keys have tangent 2, the slope from (0, 0) to (0.5, 1), so the curve is a
            // straight line and gives 0.6 at 0.3 s.
            scene.data.timelineBGMs[0].tracks[0].volumeCurve = new AnimationCurve(new Keyframe(0f, 0f, 2f, 2f), new Keyframe(0.5f, 1f, 2f, 2f));
            Assert.True(hero.isActive);
            // 27 frames is 0.45 s, still before the 0.5 s track.
            Game.Frames(27);
            Assert.Empty(heard.said);
            // 33 frames is 0.55 s, just past it.
            Game.Frames(6);
            Assert.Equal(new[] { "hi" }, heard.said);
            // 48 frames is 0.8 s, 0.3 s into the music.
            Game.Frames(15);
            AudioSource music = Assert.Single(Live("BGM theme")).GetComponent<AudioSource>();
            Assert.True(music.isPlaying && music.loop);
            Assert.Equal(0.6f, music.volume, 1); // by its curve, 0.3 s in
            // 67 frames is about 1.12 s, past the music's 1 s end and inside the subtitle's 1 to
            // 1.5 s.
            Game.Frames(19);
            Assert.True(music == null); // its half second is over
            // The subtitle text is a private instance field, so it is read through reflection.
            Assert.Equal("Run!", typeof(Cutscene).GetField("subtitleContent", System.Reflection.BindingFlags.NonPublic
                | System.Reflection.BindingFlags.Instance).GetValue(scene));
            // 94 frames is about 1.57 s, past the voice at 1.5 s.
            Game.Frames(27);
            Assert.Single(Live("Voice voiHero@Thai"));
            // 124 frames is about 2.07 s, past the timeline's end at 2.
            Game.Frames(30);
            Assert.False(Cutscene.started);
            Assert.False(hero.isActive);
            Assert.True(scene == null);
        }

        [Fact]
        public void StoryShowsEachLineWithTheCharactersNameThenCloses()
        {
            // A new folder name for each run, so runs never share files.
            string data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "bb-" + Guid.NewGuid());
            // The temp folder exists, so GameFiles records the new folder itself and Dispose
            // deletes it with everything in it.
            files.Write(System.IO.Path.Combine(data, "keep"), "");
            // The old value is restored in finally, whether the test passes or fails.
            string before = Environment.GetEnvironmentVariable("BB_DATA");
            Environment.SetEnvironmentVariable("BB_DATA", data); // the player's own folder, for the start UIPlay runs
            try
            {
                // Story 7 has two lines, neither with effects.
                files.Write(GameFiles.Asset("DataBase/Story/dbStory0007.json"),
                    "{'m_Script': 'DataBaseStory', 'accessId': 7, 'dialogueData': [{'efxFlags': 0}, {'efxFlags': 0}]}");
                files.Write(GameFiles.Asset("DataBase/Localize/localizeStory@English.json"),
                    "{'m_Script': 'LocalizeManager', 'contents': [{'key': '7>00', 'text': 'Mina#Hello, [Name].'}, {'key': '7>01', 'text': 'Rin#Bye.'}]}");
                DataManager.dataAccount = new DataStateAccount();
                // The account's only character is Active, and its name fills [Name].
                DataManager.dataAccount.dataCharacters.Add(new DataStateCharacter { Name = "Rin", State = DataStateCharacter.States.Active });
                UIPlay play = Inactive<UIPlay>("play");
                play.enabled = false; // its own frames are the battle's
                play.storyTitle_Text = play.gameObject.AddComponent<Text>();
                play.storyContent_Text = new GameObject("content").AddComponent<Text>();
                play.storyContent_Panel = play.gameObject.AddComponent<Image>();
                play.storyNextIcon = new GameObject("next").AddComponent<Image>();
                play.storySprite = new GameObject("sprite").AddComponent<Image>();
                play.storyBGImage = new GameObject("bg").AddComponent<Image>();
                play.storySpriteRoot = new GameObject("sprites").AddComponent<RectTransform>();
                play.gameObject.SetActive(true);

                play.storyStart(7);
                Assert.True(UIX.groupStory.enabled);
                // 32 frames give the story time to show its first line.
                Game.Frames(32);
                Assert.Equal("Mina", play.storyTitle_Text.text);
                Assert.Equal("Hello, Rin.", play.storyContent_Text.text);
                play.storyInputNext();
                Assert.Equal("Bye.", play.storyContent_Text.text);
                // A step past the last line closes the story group.
                play.storyInputNext();
                Assert.False(UIX.groupStory.enabled);
            }
            finally
            {
                Environment.SetEnvironmentVariable("BB_DATA", before);
            }
        }

        [Fact]
        public void DialogReadsItsChoiceIconsAndStepsToItsLastLineAndStaysThere()
        {
            files.Write(GameFiles.Data("bb_sou_dia.unity3d"), "");
            // Group key g000000005 is group 5, the second argument of the first Dialog below;
            // group 6 has one line.
            files.Write(GameFiles.Data("LocalData/Dialog/Data/DialogGroup000000000_Data.local"), "{'g000000005': {'sub': ['d1', 'd2', 'd3']}, 'g000000006': {'sub': ['d1']}}");
            // Each line's text key s1..s3 is resolved by the English localize file below.
            files.Write(GameFiles.Data("LocalData/Dialog/Data/Dialog000000000_Data.local"),
                "{'d000000001': {'text': 's1', 'sound': 'v1', 'name': 'npc-1'}, 'd000000002': {'text': 's2', 'sound': 'v2', 'name': 'npc-1'},"
                + " 'd000000003': {'text': 's3', 'sound': 'v3', 'name': 'npc-1'}}");
            files.Write(GameFiles.Data("LocalData/Dialog/Localize/Localize_DialogScript000000000_English.local"),
                "{'s000000001': 'One', 's000000002': 'Two', 's000000003': 'Three'}");

            // The choice string holds comma-separated entries, each with a code after #. The
            // assertion shows Q read as QuestAvailable and Z as Repair, kept in order.
            Dialog dialog = new Dialog(3, 5, "7#Q,8#Z", string.Empty, string.Empty, -1, false, false);
            Assert.Equal(new[] { Dialog.ChoiceType.QuestAvailable, Dialog.ChoiceType.Repair }, dialog.ChoiceIcon);
            Assert.Equal("One", dialog.ActiveDialog.Script);
            dialog.nextDialog();
            Assert.Equal("Two", dialog.ActiveDialog.Script);
            Assert.False(dialog.endFlag);
            Assert.False(dialog.choiceFlag); // the choices wait for the last line
            dialog.nextDialog();
            // This third step asks for a line past the end.
            dialog.nextDialog(); // past the end: the last line stays
            Assert.Equal("Three", dialog.ActiveDialog.Script);
            Assert.Equal("Two", dialog.PrevDialog.Script);
            Assert.True(dialog.endFlag);
            Assert.True(dialog.choiceFlag);

            // Group 6 has one line, so a step keeps it and leaves no previous line.
            Dialog oneLine = new Dialog(3, 6, string.Empty, string.Empty, string.Empty, -1, false, false);
            oneLine.nextDialog();
            Assert.Equal("One", oneLine.ActiveDialog.Script);
            Assert.Null(oneLine.PrevDialog);
        }
    }
}
