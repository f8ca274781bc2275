using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Child = System.Diagnostics.Process;
using System.IO;
using System.Net.Http;
using System.Threading;
using UnityEngine;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // Issue 4's jobs played as a user plays them: the server stand-in and the game (host/) run as
    // child processes, the README's commands go in on the game's standard input, its standard
    // output is read. The server is the one Config/SystemConfig names, 127.0.0.1:5055: a fresh one
    // for each test (the tests run one at a time).
    public class StartTests : IDisposable
    {
        const string Key = ""; // ClientManager.localkey, blank on the host's objProcessManager
        readonly string data = Directory.CreateTempSubdirectory("bb-start-").FullName;
        Child server;

        public void Dispose()
        {
            Stop(server);
            Directory.Delete(data, true);
        }

        [Fact]
        public void SplashLeadsToLoginThroughTheVersionCheck()
        {
            Serve(6);
            string output = Play("wait 3\n" + Frames(120));
            Assert.Contains("AudioSource BGM Source Control 1: plays bgmTrack01_Login", output);
            Assert.True(output.IndexOf("plays bgmTrack01_Login") < output.IndexOf("Request [Check Client Version] Success"));
            Assert.Equal(new[] { "Download Game Content...", "Download Game Content 50.00%", "Download Game Content 66.67%",
                "Download Game Content 83.33%", "Download Game Content 100.00%", "Authentication..." }, Shown(output, "loginText_Status"));
            Assert.Contains("loginAuthenticationFail", output); // the login choices fade in
            Assert.DoesNotContain("Version Mismatch", output);

            Serve(7);
            output = Play("wait 5\ntexts\n");
            Assert.Contains("textTitle: Version Mismatch", output);
            Assert.DoesNotContain("Download Game Content", output);
        }

        [Fact]
        public void GuestLoginMakesAnAccountThatTheNextStartLoads()
        {
            Serve(6);
            string output = Play("wait 5\nclick UIInitialize.loginMethod 0\n" + Frames(60));
            Assert.Equal(new[] { "Authentication...", "Connecting to server...", "Streaming Content..." }, Shown(output, "loginText_Status"));
            Assert.Contains("Request [Ranking Data] Success", output);
            Assert.Contains("Request [Lobby Unit Data] Success", output);
            DataStateAccount saved = Saved();
            Assert.Equal(JsonUtility.ToJson(ConfigAccount.GetData().defaultData), JsonUtility.ToJson(saved));

            saved.beru = 4321;
            File.WriteAllText(Path.Combine(data, "GuestSave.bbm"), Encryption.Encrypt(JsonUtility.ToJson(saved), Key));
            Play("wait 5\nclick UIInitialize.loginMethod 0\nwait 2\n");
            Assert.Equal(4321, Saved().beru);
        }

        [Fact]
        public void CharacterSelectCreatesChecksAndDeletes()
        {
            Serve(6);
            string output = Play(ToSelect + "type UICharacterManager.createName abc\nclick UICharacterManager.createCharacter\nwait 1\ntexts\n"
                + "click UINotice.buttonEvent 0\nwait 1\ntexts\n");
            Assert.Contains("textContent: Your character name is invalid please try again.", output);
            Assert.Equal(DataStateCharacter.States.Empty, Saved().dataCharacters[0].State);

            output = Play(Create + "texts\nclick UICharacterManager.createCharacter\nwait 1\ntexts\n");
            Assert.Contains("uiText0: Tester01", output);
            Assert.Contains("textContent: Your character name is already exist please try again.", output);
            DataStateCharacter made = Saved().dataCharacters[0];
            Assert.Equal(DataStateCharacter.States.Active, made.State);
            Assert.Equal("Tester01", made.Name);

            output = Play(ToSelect.Replace("wait 1\nclick UICharacterManager.selectCreateCharacter\n", "")
                + "click UICharacterManager.deleteCharacter\nwait 1\ntexts\nwait 31\ntexts\n");
            Assert.Contains("deleteText: Character will be deleted in 30 seconds", output);
            Assert.Contains("deleteText: Character is being deleted.", output);
            Assert.Equal(DataStateCharacter.States.Empty, Saved().dataCharacters[0].State);
        }

        [Fact]
        public void EnteringTheLobbyShowsTheCharacter()
        {
            Serve(6);
            string output = Play(Create + "click UICharacterManager.selectEnterLobby\n" + Frames(60));
            Assert.Equal(new[] { "Waiting...", "Downloading content...", "Starting..." }, Shown(output, "loadText_Status"));
            foreach (string shown in new[] { "textPlayerName: Tester01", "textPlayerLevel: 1", "textPlayerBeru: 1000", "textPlayerToken: 300" })
            {
                Assert.Contains(shown, output);
            }
            Assert.Contains("GoogleAnalyticsV4 (stand-in): screen \"Screen02 Lobby\"", output);
            Assert.Empty(Shown(output.Substring(output.LastIndexOf("textPlayerName")), "loadText_Status")); // the loading screen is gone
        }

        [Fact]
        public async Task RegisteringMovesTheGuestToAVerifiedAccount()
        {
            Serve(6);
            string output = Play("wait 5\nclick UIInitialize.loginMethod 0\nwait 6\ntype UIInitialize.nickNameText Registered01\n"
                + "click UIInitialize.nickNameSetOK\nwait 1\ntexts\nclick UINotice.buttonEvent 2\nwait 3\n");
            Assert.Contains("textTitle: Transfer Save Data", output);
            Assert.Contains("buttonText2: Yes", output);
            string answer = output.Substring(output.IndexOf("Respond:"));
            Assert.StartsWith("Respond:{\"status\":1", answer);
            Assert.Contains("Registered01", answer.Substring(0, answer.IndexOf('\n')));
            Assert.Contains("loginAuthenticationComplete", answer);
            Assert.Contains("Request [Lobby Unit Data] Success", answer);

            using (HttpClient client = new HttpClient())
            {
                FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string> { { "mode", "checkName" }, { "name", "Registered01" } });
                HttpResponseMessage reply = await client.PostAsync("http://127.0.0.1:5055/Authentication", form);
                string check = await reply.Content.ReadAsStringAsync();
                Assert.Contains("\"state\":2", check); // the name is an account on the server now
            }
        }

        // ---- the typing ----

        const string ToSelect = "wait 5\nclick UIInitialize.loginMethod 0\nwait 6\nclick UIInitialize.loginStartGame\nwait 2\n"
            + "click UICharacterManager.selectCharacter 0\nwait 1\nclick UICharacterManager.selectCreateCharacter\nwait 1\n";

        const string Create = ToSelect + "type UICharacterManager.createName Tester01\nclick UICharacterManager.createCharacter\nwait 3\n";

        // `texts` after each of that many frames.
        static string Frames(int count)
        {
            string commands = "";
            for (int i = 0; i < count; i++)
            {
                commands += "wait 0.0167\ntexts\n";
            }
            return commands;
        }

        // The texts one Text showed, in order, each once.
        static List<string> Shown(string output, string text)
        {
            List<string> shown = new List<string>();
            foreach (string line in output.Split('\n'))
            {
                if (line.StartsWith(text + ": ") && (shown.Count == 0 || shown[shown.Count - 1] != line.Substring(text.Length + 2)))
                {
                    shown.Add(line.Substring(text.Length + 2));
                }
            }
            return shown;
        }

        DataStateAccount Saved()
        {
            return JsonUtility.FromJson<DataStateAccount>(Encryption.Decrypt(File.ReadAllText(Path.Combine(data, "GuestSave.bbm")), Key));
        }

        // ---- the processes ----

        static string Built(string project, string dll)
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Program.sln")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd('/', '\\'));
            }
            string config = Path.GetFileName(Path.GetDirectoryName(AppContext.BaseDirectory.TrimEnd('/', '\\')));
            return Path.Combine(dir, project, "bin", config, "net10.0", dll);
        }

        static Child Launch(string dll, string args, string data)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + args)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            info.Environment["BB_DATA"] = data;
            return Child.Start(info);
        }

        static void Stop(Child p)
        {
            if (p != null && !p.HasExited)
            {
                p.Kill(true);
                p.WaitForExit(10000);
            }
            p?.Dispose();
        }

        // A fresh server stand-in answering that version, once it listens.
        void Serve(int version)
        {
            Stop(server);
            server = Launch(Built("stubs/GameServer", "GameServer.dll"), "--port 5055 --version " + version, data);
            ManualResetEventSlim listening = new ManualResetEventSlim();
            server.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.Contains("listening")) listening.Set(); };
            server.ErrorDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();
            Assert.True(listening.Wait(20000), "the server stand-in did not start (is port 5055 taken?)");
        }

        // One start of the game: the commands typed, then quit; what it wrote.
        string Play(string commands)
        {
            Child game = Launch(Built("host", "host.dll"), "", data);
            try
            {
                Task<string> output = game.StandardOutput.ReadToEndAsync();
                game.StandardError.ReadToEndAsync();
                game.StandardInput.Write(commands + "quit\n");
                game.StandardInput.Close();
                Assert.True(game.WaitForExit(120000), "the game did not end");
                Assert.DoesNotContain("Exception:", output.Result);
                Assert.DoesNotContain("\n? ", output.Result);
                return output.Result;
            }
            finally
            {
                Stop(game);
            }
        }
    }
}
