using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Child = System.Diagnostics.Process;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // The game played as a user plays it: the server stand-in and the game (host/) run as child
    // processes, the README's commands go in on the game's standard input, its standard output is
    // read. The server is the one Config/SystemConfig names, 127.0.0.1:5055: a fresh one for each
    // test (the tests run one at a time).
    public abstract class PlayedGame : IDisposable
    {
        protected const string Key = ""; // ClientManager.localkey, blank on the host's objProcessManager
        /// <summary>
        /// Both child processes get this folder as BB_DATA, so the game's save and the server's
        /// files stay inside the test, and Dispose deletes them.
        /// </summary>
        protected readonly string data = Directory.CreateTempSubdirectory("bb-play-").FullName;
        Child server;

        public void Dispose()
        {
            Stop(server);
            Directory.Delete(data, true);
        }

        // ---- the typing ----

        protected const string ToSelect = "wait 5\nclick UIInitialize.loginMethod 0\nwait 6\nclick UIInitialize.loginStartGame\nwait 2\n"
            + "click UICharacterManager.selectCharacter 0\nwait 1\nclick UICharacterManager.selectCreateCharacter\nwait 1\n";

        // A fresh guest's new character of that class (0 Swordsman, 1 Archer, 2 Magician), in the lobby.
        protected static string Lobby(int classIndex)
        {
            return ToSelect + "click UICharacterManager.createSelectClass " + classIndex + "\ntype UICharacterManager.createName Tester0" + classIndex
                + "\nclick UICharacterManager.createCharacter\nwait 3\nclick UICharacterManager.selectEnterLobby\nwait 5\n";
        }

        // The server's option that seeds it with the other players run.sh gives it.
        protected static readonly string Accounts = "--accounts \"" + Path.Combine(Repo, "stubs", "GameServer", "accounts.json") + "\"";

        protected const string Create = ToSelect + "type UICharacterManager.createName Tester01\nclick UICharacterManager.createCharacter\nwait 3\n";

        // `texts` after each of that many frames.
        protected static string Frames(int count)
        {
            string commands = "";
            for (int i = 0; i < count; i++)
            {
                // 0.0167 s is about one frame at 60 fps, so each `texts` records the screen after
                // one more frame.
                commands += "wait 0.0167\ntexts\n";
            }
            return commands;
        }

        // The texts one Text showed, in order, each once.
        protected static List<string> Shown(string output, string text)
        {
            List<string> shown = new List<string>();
            foreach (string line in output.Split('\n'))
            {
                // Only consecutive repeats are dropped, so a text shown, changed and shown again
                // is listed twice; the 2 skips the ": " after the name.
                if (line.StartsWith(text + ": ") && (shown.Count == 0 || shown[shown.Count - 1] != line.Substring(text.Length + 2)))
                {
                    shown.Add(line.Substring(text.Length + 2));
                }
            }
            return shown;
        }

        protected DataStateAccount Saved()
        {
            return JsonUtility.FromJson<DataStateAccount>(Encryption.Decrypt(File.ReadAllText(Path.Combine(data, "GuestSave.bbm")), Key));
        }

        // ---- the processes ----

        // The checkout's folder.
        protected static string Repo
        {
            get
            {
                string dir = AppContext.BaseDirectory;
                // Walks up from the test binaries until the solution file appears, so the tests
                // must run from inside the checkout.
                while (!File.Exists(Path.Combine(dir, "Program.sln")))
                {
                    dir = Path.GetDirectoryName(dir.TrimEnd('/', '\\'));
                }
                return dir;
            }
        }

        protected static string Built(string project, string dll)
        {
            // From .../bin/Debug/net10.0/ this takes "Debug", so the server and the game run in
            // the same build configuration as the tests.
            string config = Path.GetFileName(Path.GetDirectoryName(AppContext.BaseDirectory.TrimEnd('/', '\\')));
            return Path.Combine(Repo, project, "bin", config, "net10.0", dll);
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
                // Kill(true) also ends processes the dotnet host started, not just the host.
                p.Kill(true);
                p.WaitForExit(10000);
            }
            p?.Dispose();
        }

        // A fresh server stand-in answering that version, once it listens.
        protected void Serve(int version, string options = "")
        {
            // A server from an earlier Serve in the same test is stopped first, so the new one can
            // take port 5055.
            Stop(server);
            server = Launch(Built("stubs/GameServer", "GameServer.dll"), "--port 5055 --version " + version + " " + options, data);
            ManualResetEventSlim listening = new ManualResetEventSlim();
            server.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.Contains("listening")) listening.Set(); };
            // Standard error is read and discarded so that a full pipe cannot stall the server.
            server.ErrorDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();
            // The game is only started after the server says it is listening, so its first request
            // has someone to answer it.
            Assert.True(listening.Wait(20000), "the server stand-in did not start (is port 5055 taken?)");
        }

        // One start of the game: the commands typed, then quit; what it wrote.
        protected string Play(string commands)
        {
            Child game = Launch(Built("host", "host.dll"), "", data);
            try
            {
                // Both output streams are drained before any input is written, so that neither
                // pipe fills and blocks the game.
                Task<string> output = game.StandardOutput.ReadToEndAsync();
                game.StandardError.ReadToEndAsync();
                game.StandardInput.Write(commands + "quit\n");
                // Closing standard input after "quit" ends the command stream.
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
