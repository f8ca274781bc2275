/*
 * Plays the game from the lobby by feeding command scripts of click, wait and texts lines, then
 * checks what the run printed: text widget values, sound and analytics log lines, a logged battle
 * record, and the account saved afterwards. Every test first calls Serve(6, Accounts), then
 * usually cuts the output at a "Screen03" marker so that lobby text cannot satisfy a battle
 * assertion. Most tests go through Play, but the HP and continue test uses PlayHere, which runs
 * the host's Main inside this process. There, Steps hands each "# STEP" line to a callback that
 * changes game statics between commands, and the statics stay readable once Main returns.
 * AsAtLaunch must run before each such in-process run, so that a game played earlier in the same
 * process does not leak its state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // A battle's jobs played as a user plays them, from the lobby: a new character, the server stand-in
    // with its seeded players (the mercenaries), battle prep, then the battle's buttons.
    public class BattleTests : PlayedGame
    {
        /// <summary>
        /// Picks mode 1, the first mercenary and the first mission mercenary, then confirms and
        /// waits 10 s for the mission to load. Tests put this after Lobby(n) and add their battle
        /// commands after it.
        /// </summary>
        internal const string Enter = "click UILobby.modeSelect 1\nwait 1\nclick UILobby.mercenarySelect 0\nwait 1\n"
            + "click UILobby.missionMercenarySelect 0\nclick UILobby.mercenarySelectConfirm\nwait 10\n";

        /// <summary>
        /// Gives the final entry of the list Shown returns for a text name, or null when that list
        /// is empty, so assertions read the newest value a widget showed.
        /// </summary>
        static string Last(string output, string text)
        {
            List<string> shown = Shown(output, text);
            return shown.Count > 0 ? shown[shown.Count - 1] : null;
        }

        [Fact]
        public void EnteringPaysStaminaAndPutsThePlayerAndTheMercenaryInTheMission()
        {
            Serve(6, Accounts);
            // The two texts dumps come before and after the mercenary's skill button, so the skill
            // cooldown text can only appear in the second dump if the skill was used.
            string output = Play(Lobby(0) + Enter + "texts\nclick UIPlay.mercenarySkillInput\nwait 0.5\ntexts\n");
            Assert.Contains("GoogleAnalyticsV4 (stand-in): screen \"Screen03 Play Battle\"", output);
            Assert.Equal(19, Saved().dataCharacters[0].stv); // 20 - ConfigBattle.costStamina
            // LastIndexOf keeps only output from the battle screen on, so a loading status printed
            // earlier cannot fail the Empty check.
            string battle = output.Substring(output.LastIndexOf("Screen03"));
            Assert.Empty(Shown(battle, "loadText_Status")); // the mission scene replaced the loading screen
            // The HP widget reads "current/max". At the start of a mission both halves must match
            // and be positive.
            string[] hp = Last(battle, "infoHP_Txt").Split('/');
            Assert.Equal(hp[0], hp[1]);
            Assert.True(int.Parse(hp[0]) > 0);
            Assert.StartsWith("00:5", Last(battle, "battleInfoTexts0")); // the 60 s time stock counting down
            Assert.NotNull(Last(battle, "skillMercCooldown_Text")); // the mercenary is there and used its skill
        }

        [Fact]
        public void WavesSpawnMinionsThenTheBossAndReportAfterTheThirdGroup()
        {
            Serve(6, Accounts);
            // Ninety seconds of autoplay is long enough for three groups to run through, as the
            // checks below expect.
            string output = Play(Lobby(0) + Enter + "click UIPlay.autoPlayToggle\nwait 90\ntexts\n");
            string battle = output.Substring(output.IndexOf("Screen03"));
            string[] order = { "Enter New wave", "Let's Spawn Boss", "Start Next Group" };
            // A cursor that must move forward for each step. Each lookup starts at the previous
            // hit and must land strictly past it, so the three messages have to appear in order
            // three times over, nine hits in all. Because next must be greater than at, the first
            // "Enter New wave" cannot sit at index 0.
            int at = 0;
            for (int group = 0; group < 3; group++)
            {
                foreach (string step in order)
                {
                    int next = battle.IndexOf(step, at);
                    Assert.True(next > at, step + " in group " + (group + 1));
                    at = next;
                }
            }
            // Report slot 0 holds the number of groups cleared. Slots 4 to 6 name the groups 1, 2
            // and 3.
            Assert.Equal("3", Last(battle, "waveReportTexts0"));
            Assert.Equal(new[] { "1", "2", "3" }, new[] { Last(battle, "waveReportTexts4"), Last(battle, "waveReportTexts5"), Last(battle, "waveReportTexts6") });

            // The mercenary's skill kills the first minion, the boss comes, the time stock runs out; the battle ends once
            // the boss dies too, the first group failed.
            Array.ForEach(Directory.GetFiles(data), File.Delete);
            // With the data folder emptied, a new character is made. Nobody plays for 65 s after
            // the skill, so the 60 s stock runs out, and autoplay then kills the boss to end the
            // battle.
            output = Play(Lobby(0) + Enter + "wait 3\nclick UIPlay.mercenarySkillInput\nwait 65\ntexts\nclick UIPlay.autoPlayToggle\nwait 25\ntexts\n");
            battle = output.Substring(output.IndexOf("Screen03"));
            // Only the text before the report appears is searched, so this reads the clock as it
            // stood when the battle ended, not a value printed later.
            Assert.Equal("00:00:00", Last(battle.Substring(0, battle.IndexOf("waveReportTexts0")), "battleInfoTexts0"));
            // No group counts as cleared, yet the report still lists all three group rows.
            Assert.Equal("0", Last(battle, "waveReportTexts0"));
            Assert.Equal(new[] { "1", "2", "3" }, new[] { Last(battle, "waveReportTexts4"), Last(battle, "waveReportTexts5"), Last(battle, "waveReportTexts6") });
        }

        [Fact]
        public void EachClassAttacksInCombosUsesItsSkillItemAndBlockAndPauses()
        {
            Serve(6, Accounts);
            // One pass for each of the three classes. The saved data is wiped inside the loop, so
            // each pass starts from a new character of that class.
            for (int classIndex = 0; classIndex < 3; classIndex++)
            {
                Array.ForEach(Directory.GetFiles(data), File.Delete); // a new player each time
                // Opens the customise tab (mode 10), picks slot 20, equips the first inventory
                // item and returns with mode 100. It then enters a battle and presses attack
                // twice, overdrive, skill 0, item, and block 0 and 2. After 20 s of autoplay it
                // pauses, dumps texts 3 s apart, and unpauses.
                string output = Play(Lobby(classIndex) + "click UILobby.modeSelect 10\nwait 1\nclick UICustomize.playerSelectSlot 20\nwait 1\n"
                    + "click UICustomize.playerInvenSlotSelect 0\nclick UICustomize.playerSetupEquip\nwait 1\nclick UILobby.modeSelect 100\nwait 1\n"
                    + Enter + "click UIPlay.inputAttack\nwait 0.3\nclick UIPlay.inputAttack\nwait 3\ntexts\nclick UIPlay.inputOverdrive\nwait 0.1\ntexts\n"
                    + "click UIPlay.chaSkillInput 0\nwait 0.1\ntexts\nclick UIPlay.chaItemInput\nwait 0.1\ntexts\n"
                    + "click UIPlay.chaBlockInput 0\nwait 0.5\nclick UIPlay.chaBlockInput 2\n"
                    + "click UIPlay.autoPlayToggle\nwait 20\nclick UIPlay.pauseTrigger true\ntexts\nwait 3\ntexts\nclick UIPlay.pauseTrigger false\n");
                string battle = output.Substring(output.IndexOf("Screen03"));
                // Class types are the class number times 100. Index 0 gives type 100, index 2
                // gives type 300, and the sound prefix matches, for example "sfxCha0100_".
                DataBaseCharacter.types type = (DataBaseCharacter.types)((classIndex + 1) * 100);
                string sfx = "AudioSource One shot audio: plays sfxCha0" + (classIndex + 1) + "00_";
                // Only the output before the first infoHP_Txt line is searched, so the combo check
                // looks at sounds from the two attack presses and not from later autoplay.
                string pressed = battle.Substring(0, battle.IndexOf("infoHP_Txt"));
                int first = pressed.IndexOf(sfx + "Atk00");
                Assert.True(first >= 0 && pressed.IndexOf(sfx + "Atk01") > first, "the first attack chains into the second");
                Assert.Equal("Not enough Overdrive gauge!", Last(battle, "noticeText"));
                // The expected cooldown is the first active skill's base cooldown rounded up. A
                // base of 7.2 would be shown as 8.
                int cooldown = Mathf.CeilToInt(DataBase.AccessData<DataBaseSkill>(DataBaseCharacter.getSkillActiveList(type)[0]).cooldownBase);
                Assert.Contains(cooldown.ToString(), Shown(battle, "skillCooldown_Text0"));
                Assert.Equal(new[] { "x25", "x24" }, Shown(battle, "itemQuantity").ToArray()); // the item set in the customise tab
                string auto = battle.Substring(battle.IndexOf("itemCooldown_Text")); // from the item on: the block, then play by itself
                // Splitting on the attack sound prefix gives one more piece than there are hits,
                // so more than 3 pieces means at least three attack sounds after the item.
                Assert.True(auto.Split(sfx + "Atk").Length > 3, "attacks, played by itself");
                // This slice starts at the first pause text, so it holds both dumps taken 3 s
                // apart while paused.
                string paused = battle.Substring(battle.IndexOf("pauseTexts0"));
                Assert.Single(Shown(paused, "battleInfoTexts0")); // time stands while paused
                // All four pause slots, 0 to 3, must have shown a value.
                Assert.Equal(4, Enumerable.Range(0, 4).Count(i => Last(paused, "pauseTexts" + i) != null)); // wave, time, score, reward
            }
        }
        [Fact]
        public void MonstersChaseAndHitTheStandingPlayerShootAndDie()
        {
            Serve(6, Accounts);
            // The player stands still for 10 s before the texts dump, so any hit taken in that
            // time came from a monster acting on its own. Autoplay then runs for 25 s.
            string output = Play(Lobby(0) + Enter + "wait 10\ntexts\nclick UIPlay.autoPlayToggle\nwait 25\n");
            string battle = output.Substring(output.IndexOf("Screen03"));
            string standing = battle.Substring(0, battle.IndexOf("infoHP_Txt"));
            Assert.Contains("AudioSource sfx: plays voiCha0100_Hurt", standing); // a minion came, picked its attack and hit
            Assert.DoesNotContain("Let's Spawn Boss", standing);
            string fighting = battle.Substring(battle.IndexOf("infoHP_Txt"));
            int boss = fighting.IndexOf("Let's Spawn Boss"); // the minion died
            Assert.True(boss > 0);
            // The search starts at the boss's spawn message, so only a shot fired after the boss
            // appeared counts.
            int shot = fighting.IndexOf("AudioSource Bullet: plays sfxMonEfx010003_01", boss); // the boss's shot, a SkillControl bullet
            Assert.True(shot > boss);
            Assert.True(fighting.IndexOf("voiCha0100_Hurt", shot) > shot); // it hit
            Assert.Contains("Start Next Group", fighting.Substring(shot)); // the boss died too
        }

        [Fact]
        public void HitsShowDamageAndCountAndTheReportScoresEachGroupByTheRules()
        {
            Serve(6, Accounts);
            // Autoplays, dumps texts at 6 s for the damage and hit counters, then dumps again 84 s
            // later. It then takes report action 0 and reward action 0, and leaving the battle
            // logs the record read below.
            string output = Play(Lobby(0) + Enter + "click UIPlay.autoPlayToggle\nwait 6\ntexts\nwait 84\ntexts\nclick UIPlay.waveReportAction 0\nwait 2\nclick UIPlay.rewardAction 0\nwait 2\n");
            string battle = output.Substring(output.IndexOf("Screen03"));
            Assert.True(Shown(battle, "damageText").Any(d => int.Parse(d) > 0));
            Assert.True(int.Parse(Last(battle, "textHUD_HitCount")) > 0);
            // The battle's record as the game logs it on leaving: {"wave":3,"timeUse":[…],"timeRemain":[…]}
            string line = battle.Split('\n').First(l => l.StartsWith("{\"wave\":3"));
            // The logged JSON line is read back into the game's own save type, so the expected
            // totals come from the same figures the game recorded.
            DataManager.BattleSave save = JsonUtility.FromJson<DataManager.BattleSave>(line);
            int score = 0, reward = 0;
            // Rebuilds the report group by group. Group i+1 scores from its remaining time, the
            // group's reward follows from that score, and both are summed for comparison with
            // report slots 2 and 3.
            for (int i = 0; i < save.wave; i++)
            {
                int groupScore = ProcessManager.getWaveScore(i + 1, save.timeRemain[i]);
                score += groupScore;
                reward += ProcessManager.getWaveReward(groupScore);
            }
            Assert.Equal(score.ToString(), Last(battle, "waveReportTexts2"));
            Assert.Equal(reward.ToString(), Last(battle, "waveReportTexts3"));
        }
        /// <summary>
        /// The same script the waves test uses to play through three groups on autoplay.
        /// </summary>
        internal const string ThreeGroups = "click UIPlay.autoPlayToggle\nwait 90\ntexts\n";

        [Fact]
        public void ASavedBattleResumesAtItsWave()
        {
            Serve(6, Accounts);
            // Report action 2 plays an ad and saves the battle. The notice button returns to the
            // lobby, and a second entry with the next mercenary resumes the saved battle. The
            // texts dump is taken once it is paused.
            string output = Play(Lobby(0) + Enter + ThreeGroups + "click UIPlay.waveReportAction 2\nwait 5\ntexts\nclick UINotice.buttonEvent 0\nwait 10\n"
                + "click UILobby.modeSelect 1\nwait 1\nclick UILobby.mercenarySelect 1\nwait 1\nclick UILobby.missionMercenarySelect 0\n"
                + "click UILobby.mercenarySelectConfirm\nwait 12\nclick UIPlay.pauseTrigger true\ntexts\n");
            Assert.Contains("Advertisement (stand-in): plays the test ad for placement rewardedVideo", output);
            Assert.Contains("textContent: Save complete, now returning to lobby.", output);
            // LastIndexOf picks the second, resumed battle rather than the first.
            string resumed = output.Substring(output.LastIndexOf("Screen03"));
            Assert.Equal("3", Last(resumed, "pauseTexts0")); // three groups behind it
            // The score is read before the return to the lobby (the last Screen02), so it is the
            // first battle's report that the resumed pause panel must match.
            Assert.Equal(Last(output.Substring(0, output.LastIndexOf("Screen02")), "waveReportTexts2"), Last(resumed, "pauseTexts2")); // and their score
        }

        [Fact]
        public void TheRewardAfterAnAdDoublesTheBeruAndTheLobbyShowsItAndTheRecord()
        {
            Serve(6, Accounts);
            // Report action 0 leads to the reward panel. There, reward action 1 takes the ad
            // reward, and rewardEnd returns to the lobby, where mode 1 shows battle prep.
            string output = Play(Lobby(0) + Enter + ThreeGroups + "click UIPlay.waveReportAction 0\nwait 2\nclick UIPlay.rewardAction 1\nwait 5\n"
                + "texts\nclick UIPlay.rewardEnd\nwait 10\nclick UILobby.modeSelect 1\nwait 1\ntexts\n");
            string battle = output.Substring(output.IndexOf("Screen03"));
            int reward = int.Parse(Last(battle, "waveReportTexts3"));
            string lobby = battle.Substring(battle.LastIndexOf("Screen02 Lobby"));
            DataStateCharacter character = Saved().dataCharacters[0];
            // The account starts with 1000 beru and the ad doubles the reported reward. A report
            // reward of 40 would leave 1080.
            Assert.Equal(1000 + 2 * reward, Saved().beru); // the server's /Battle reward
            Assert.Equal((1000 + 2 * reward).ToString(), Last(lobby, "textPlayerBeru"));
            // The character's battle record counts one play that reached wave 3.
            Assert.Equal(new[] { 1, 3 }, new[] { character.dataBattle.getParameter().Play, character.dataBattle.getParameter().Wave });
            Assert.Equal(Last(battle, "waveReportTexts2"), character.dataBattle.getParameter().Score.ToString());
            Assert.Equal("3", Last(lobby, "BattleDataTexts1")); // battle prep shows the best record
        }

        // Monsters hit for nothing here (ClientManager.createNewMonster sets their attack × 0), so the test gives one
        // monster an attack and brings the player's HP to 0 through ProcessManager.characterDamage: the game runs in
        // this process (host/ as the player starts it), the test's own steps between the typed commands.
        [Fact]
        public void HPComesBackEachSecondAndDeathOpensTheContinuePanelThatThreeTokensPayForAndTooFewCannot()
        {
            Serve(6, Accounts);
            // The "paid" step fills this with three numbers in order: the token count, the HP, and
            // the time scale.
            List<float> paid = new List<float>();
            int half = 0, gained = 0;
            // Halves HP, waits 2.5 s, measures the regeneration and then knocks the player out. It
            // pays to continue and records the state, knocks the player out again, drops the
            // tokens to 2, and tries to continue once more.
            string output = PlayHere(Lobby(0) + Enter + "# half\nwait 2.5\n# regen\n# hit\nwait 4\ntexts\nclick UIPlay.continueAction 0\nwait 3\n# paid\n"
                + "# hit\nwait 4\n# tokens\nclick UIPlay.continueAction 0\nwait 3\n", step =>
            {
                if (step == "half")
                {
                    // Half of max HP is kept in half, so the regen step can measure what came
                    // back.
                    DataManager.characterBattleParameter.HP = half = DataManager.characterBattleParameter.HPMax / 2;
                }
                else if (step == "regen")
                {
                    gained = DataManager.characterBattleParameter.HP - half;
                }
                else if (step == "hit")
                {
                    // Takes the first monster state whose id is also registered in Unit.monsters,
                    // so the damage below comes from a live monster.
                    int monster = DataManager.monsterState.Keys.First(id => Unit.monsters.ContainsKey(id)); // the registry skills and AI read
                    Assert.Same(ChaDirector.main, Unit.characters[0]);
                    DataManager.monsterState[monster].Attack = 1000000;
                    // A huge attack from that monster takes HP to exactly 0, the value the next
                    // check requires.
                    ProcessManager.characterDamage(DataManager.monsterState[monster].baseId, monster, 1, 1f);
                    Assert.Equal(0, DataManager.characterBattleParameter.HP);
                }
                else if (step == "paid")
                {
                    paid.AddRange(new float[] { DataManager.dataAccount.token, DataManager.characterBattleParameter.HP, Time.timeScale });
                }
                else
                {
                    DataManager.dataAccount.token = 2;
                }
            });
            // The regen per second is max HP times the rate, rounded down. For example, 500 × 0.01
            // gives 5, so 2.5 s must bring back 10 or 15 depending on tick timing.
            int perSecond = Mathf.FloorToInt(DataManager.characterBattleParameter.HPMax * DataManager.characterBattleParameter.HPRegenerationRate);
            Assert.True(perSecond > 0);
            Assert.Contains(gained, new[] { 2 * perSecond, 3 * perSecond }); // a tick a second in 2.5 s
            // The continue panel shows the 300 tokens the account holds, a count of 0, and the
            // price of 3 tokens.
            Assert.Equal(new[] { "x300", "x0", "USE 3 TOKENS" }, new[] { Last(output, "continueValue0"), Last(output, "continueValue1"), Last(output, "continueValue2") });
            // Paying takes 300 tokens down to 297, restores full HP and sets the time scale back
            // to 1.
            Assert.Equal(new float[] { 297, DataManager.characterBattleParameter.HPMax, 1f }, paid); // paid, full again, playing on
            Assert.Equal(0, DataManager.characterBattleParameter.HP); // refused: still down, the panel waiting
            Assert.Equal(2, DataManager.dataAccount.token);
            // After the refused continue the time scale stays 0: the game is halted while the
            // panel waits.
            Assert.Equal(0f, Time.timeScale);
        }

        // Runs host/ here, on this process's engine: the commands typed, and at a line "# STEP" the test's step.
        string PlayHere(string commands, Action<string> step)
        {
            // The real console writer is kept so the finally block can put it back even if Main
            // throws.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // The host reads its data folder from BB_DATA. It is pointed at this test's folder for
            // the run, and the previous value is restored afterwards.
            string before = Environment.GetEnvironmentVariable("BB_DATA");
            Environment.SetEnvironmentVariable("BB_DATA", data);
            Game.Fresh();
            AsAtLaunch();
            Console.SetOut(output);
            try
            {
                // "quit" is appended so the host's read loop gets a final command and Main returns
                // instead of waiting for more input.
                Console.SetIn(new Steps(commands + "quit\n", step));
                // Loads the built host assembly and calls its static, non-public Program.Main with
                // no arguments, on this thread.
                Assembly.LoadFrom(Built("host", "host.dll")).GetType("Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            }
            finally
            {
                Console.SetOut(console);
                Environment.SetEnvironmentVariable("BB_DATA", before);
            }
            string text = output.ToString();
            // Takes the later of the two markers, or -1 when neither is found. On failure the
            // message carries up to 800 characters from that point.
            int fault = Math.Max(text.IndexOf("Exception:"), text.IndexOf("\n? "));
            Assert.True(fault < 0, fault < 0 ? "" : text.Substring(fault, Math.Min(800, text.Length - fault)));
            return text;
        }

        // The statics a launch starts with, that a game played earlier in this process changed: GameManager.Initialize
        // fills them once, and the battle loop runs on the battle's progress.
        internal static void AsAtLaunch()
        {
            // Clearing the flag makes GameManager.Initialize fill its statics again on the next
            // launch.
            GameManager.Initialized = false;
            UISound.sounds.Clear();
            // A new progress object starts the battle loop from the beginning rather than from a
            // battle played before in this process.
            DataManager.battleProgress = new DataManager.BattleProgress();
        }

        /// <summary>
        /// A console input that runs the test's step whenever the host reads a line beginning with
        /// "# ". The step runs before the line is returned, and the host still receives the line
        /// itself.
        /// </summary>
        sealed class Steps : StringReader
        {
            readonly Action<string> step;

            public Steps(string commands, Action<string> step) : base(commands)
            {
                this.step = step;
            }

            public override string ReadLine()
            {
                string line = base.ReadLine();
                if (line != null && line.StartsWith("# "))
                {
                    // The step gets the text after "# ", so "# hit" passes "hit".
                    step(line.Substring(2));
                }
                return line;
            }
        }
    }
}
