/*
 * Plays the game's start-up as a user would, through the scripted Play driver inherited from
 * PlayedGame, and checks the text it logs and the save it writes. The covered path runs from
 * splash and version check through login, guest accounts, character select and the lobby, to
 * registering from the lobby options. Serve sets up the server before each Play, and later Play
 * calls in a test continue from the save an earlier one left. Shown picks one widget's texts out
 * of the log, and Saved reads the account back from disk.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
using System.Net.Http;
using UnityEngine;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // The start's jobs played as a user plays them (PlayedGame).
    public class StartTests : PlayedGame
    {
        [Fact]
        public void SplashLeadsToLoginThroughTheVersionCheck()
        {
            Serve(6);
            string output = Play("wait 3\n" + Frames(120));
            Assert.Contains("AudioSource BGM Source Control 1: plays bgmTrack01_Login", output);
            // The BGM must start before the version check reports success; IndexOf gives -1 when a
            // text is absent, so a missing success line also fails this check.
            Assert.True(output.IndexOf("plays bgmTrack01_Login") < output.IndexOf("Request [Check Client Version] Success"));
            // The download status climbs in equal sixths from three sixths (50.00, 66.67, 83.33,
            // 100.00) before authentication begins.
            Assert.Equal(new[] { "Download Game Content...", "Download Game Content 50.00%", "Download Game Content 66.67%",
                "Download Game Content 83.33%", "Download Game Content 100.00%", "Authentication..." }, Shown(output, "loginText_Status"));
            Assert.Contains("loginAuthenticationFail", output); // the login choices fade in
            Assert.DoesNotContain("Version Mismatch", output);

            // Only the argument to Serve changes, and the assertions below expect the version
            // check to fail and no download to start.
            Serve(7);
            output = Play("wait 5\ntexts\n");
            Assert.Contains("textTitle: Version Mismatch", output);
            Assert.DoesNotContain("Download Game Content", output);
        }

        [Fact]
        public void GuestLoginMakesAnAccountThatTheNextStartLoads()
        {
            Serve(6);
            // Login method 0 is the choice that the assertions below show creating a guest
            // account.
            string output = Play("wait 5\nclick UIInitialize.loginMethod 0\n" + Frames(60));
            Assert.Equal(new[] { "Authentication...", "Connecting to server...", "Streaming Content..." }, Shown(output, "loginText_Status"));
            Assert.Contains("Request [Ranking Data] Success", output);
            Assert.Contains("Request [Lobby Unit Data] Success", output);
            DataStateAccount saved = Saved();
            // Both sides are compared as JSON text, so the check is by serialized field values
            // rather than object identity.
            Assert.Equal(JsonUtility.ToJson(ConfigAccount.GetData().defaultData), JsonUtility.ToJson(saved));

            // The save is changed and rewritten encrypted with the same Key, so a beru of 4321
            // after the next start proves the file was read rather than replaced with defaults.
            saved.beru = 4321;
            File.WriteAllText(Path.Combine(data, "GuestSave.bbm"), Encryption.Encrypt(JsonUtility.ToJson(saved), Key));
            Play("wait 5\nclick UIInitialize.loginMethod 0\nwait 2\n");
            Assert.Equal(4321, Saved().beru);
        }

        [Fact]
        public void CharacterSelectCreatesChecksAndDeletes()
        {
            Serve(6);
            // "abc" is rejected as an invalid name, and the first slot must stay Empty.
            string output = Play(ToSelect + "type UICharacterManager.createName abc\nclick UICharacterManager.createCharacter\nwait 1\ntexts\n"
                + "click UINotice.buttonEvent 0\nwait 1\ntexts\n");
            Assert.Contains("textContent: Your character name is invalid please try again.", output);
            Assert.Equal(DataStateCharacter.States.Empty, Saved().dataCharacters[0].State);

            // Create makes Tester01, so a second create with the same name must be refused as a
            // duplicate while the slot stays Active.
            output = Play(Create + "texts\nclick UICharacterManager.createCharacter\nwait 1\ntexts\n");
            Assert.Contains("uiText0: Tester01", output);
            Assert.Contains("textContent: Your character name is already exist please try again.", output);
            DataStateCharacter made = Saved().dataCharacters[0];
            Assert.Equal(DataStateCharacter.States.Active, made.State);
            Assert.Equal("Tester01", made.Name);

            // Removing the create-select step leaves the script on the select screen with the
            // existing character, ready to delete it.
            output = Play(ToSelect.Replace("wait 1\nclick UICharacterManager.selectCreateCharacter\n", "")
                + "click UICharacterManager.deleteCharacter\nwait 1\ntexts\nwait 31\ntexts\n");
            // The delete countdown is 30 seconds, so the "wait 31" step gets past it and the slot
            // must be Empty afterwards.
            Assert.Contains("deleteText: Character will be deleted in 30 seconds", output);
            Assert.Contains("deleteText: Character is being deleted.", output);
            Assert.Equal(DataStateCharacter.States.Empty, Saved().dataCharacters[0].State);
        }

        [Fact]
        public void EnteringTheLobbyShowsTheCharacter()
        {
            Serve(6);
            string output = Play(Create + "click UICharacterManager.selectEnterLobby\n" + Frames(60));
            // Each loading status must appear, in this order, while entering the lobby.
            Assert.Equal(new[] { "Waiting...", "Downloading content...", "Starting..." }, Shown(output, "loadText_Status"));
            foreach (string shown in new[] { "textPlayerName: Tester01", "textPlayerLevel: 1", "textPlayerBeru: 1000", "textPlayerToken: 300" })
            {
                Assert.Contains(shown, output);
            }
            Assert.Contains("GoogleAnalyticsV4 (stand-in): screen \"Screen02 Lobby\"", output);
            Assert.Empty(Shown(output.Substring(output.LastIndexOf("textPlayerName")), "loadText_Status")); // the loading screen is gone
        }

        [Fact]
        public async Task RegisteringFromTheOptionMovesTheGuestToAVerifiedAccount()
        {
            // Accounts is passed to Serve so that a name already taken exists on the server.
            Serve(6, Accounts);
            string output = Play(Lobby(0) + "click UILobby.modeSelect 90\nwait 1\nclick UICustomize.optionRegister\nwait 8\ntexts\n"
                + "type UIInitialize.nickNameText KnightOwl77\nclick UIInitialize.nickNameSetOK\nwait 1\ntexts\nclick UINotice.buttonEvent 0\nwait 1\ntexts\n"
                + "type UIInitialize.nickNameText Registered01\nclick UIInitialize.nickNameSetOK\nwait 1\ntexts\nclick UINotice.buttonEvent 2\nwait 3\n");
            Assert.Contains("textContent: Your name is already exist please try again.", output); // a seeded player's name
            Assert.Equal(new[] { "Your Name", "KnightOwl77", "Your Name", "Registered01" }, Shown(output, "nickNameText")); // the panel opened by the game, twice
            Assert.Contains("textTitle: Transfer Save Data", output);
            // The server reply begins at the first "Respond:" in the log; the checks that follow
            // use only its first line, the reply itself.
            string answer = output.Substring(output.IndexOf("Respond:"));
            Assert.StartsWith("Respond:{\"status\":1", answer);
            Assert.Contains("Registered01", answer.Substring(0, answer.IndexOf('\n')));
            // The quotes are escaped because the account data sits as a JSON string inside the
            // reply.
            Assert.Contains("\\\"verifiedType\\\":1", answer.Substring(0, answer.IndexOf('\n'))); // bound to the Facebook stand-in's user
            Assert.Contains("loginAuthenticationComplete", answer);
            Assert.Contains("Request [Lobby Unit Data] Success", answer);

            // The server is queried directly, outside the game, to confirm that the account exists
            // there and not only in the client's log.
            using (HttpClient client = new HttpClient())
            {
                FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string> { { "mode", "checkName" }, { "name", "Registered01" } });
                HttpResponseMessage reply = await client.PostAsync("http://127.0.0.1:5055/Authentication", form);
                string check = await reply.Content.ReadAsStringAsync();
                Assert.Contains("\"state\":2", check); // the name is an account on the server now
            }
        }
    }
}
