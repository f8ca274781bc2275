/*
 * Runs DataManager's saving and loading of local files against a throwaway data folder. Each test
 * gets a new DataFolder through the field initializer, which points BB_DATA at a fresh directory
 * before the constructor adds the scene managers. Dispose then restores the variable and deletes
 * the directory.
 */
using System;
using System.IO;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // A fresh persistentDataPath (BB_DATA) for one test, removed after it.
    sealed class DataFolder : IDisposable
    {
        public readonly string path = Path.Combine(Path.GetTempPath(), "bb-test-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read when the field initializes, before the constructor changes BB_DATA, so Dispose can
        /// put the earlier value back, even when that value is null.
        /// </summary>
        readonly string before = Environment.GetEnvironmentVariable("BB_DATA");

        public DataFolder()
        {
            Environment.SetEnvironmentVariable("BB_DATA", path);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("BB_DATA", before);
            if (Directory.Exists(path))
            {
                // Recursive, so the files written by the test go with the folder.
                Directory.Delete(path, true);
            }
        }
    }

    // The player's local files: the guest account and the user's settings, kept encrypted.
    public class DataManagerTests : IDisposable
    {
        readonly DataFolder folder = new DataFolder();

        public DataManagerTests()
        {
            Game.Fresh();
            // The scene's managers; the local key is the value set on ClientManager in the scene.
            Game.Add<ClientManager>("ClientManager").localkey = "bbm-local-key";
            Game.Add<DataManager>("DataManager");
            // A new account for each test, so dataCharacters[0] below is the character this test
            // added.
            DataManager.dataAccount = new DataStateAccount();
        }

        public void Dispose()
        {
            folder.Dispose();
        }

        [Fact]
        public void LoadingGuestAccountRegainsStaminaForTheTimeAway()
        {
            DataStateCharacter alan = ConfigCharacter.GetData().default100;
            long now = TimeX.GetUnixTimestamp();
            // Three regeneration periods of 240 s and 10 s into the fourth.
            alan.stt = now - 3 * 240 - 10;
            DataManager.dataAccount.dataCharacters.Add(alan);
            DataManager.SaveGuestData();

            // The save then load rebuilds the account from disk, and the asserts read the loaded
            // copy.
            DataManager.LoadGuestData();
            DataStateCharacter loaded = DataManager.dataAccount.dataCharacters[0];
            // Three full periods give stv 3, and stt moves forward by the 720 s they used, so the
            // 10 s into the fourth period are kept.
            Assert.Equal(3, loaded.stv);
            Assert.InRange(loaded.stt, now - 10, now - 8);
        }

        [Fact]
        public void UserConfigIsCreatedSavedAndLoadedBack()
        {
            // With no userConfig, configLoad makes a default one with music on and writes
            // Config.bbm into this test's folder.
            Config.userConfig = null;
            DataManager.configLoad();
            Assert.True(Config.userConfig.bgmEnabled);
            Assert.True(File.Exists(Path.Combine(folder.path, "Config.bbm")));

            Config.userConfig.bgmVolume = 0.25f;
            Config.userConfig.sfxEnabled = false;
            DataManager.configSave();
            // A fresh default object, so the asserts below can pass only if configLoad reads the
            // saved values back from the file.
            Config.userConfig = new Config.UserConfig();
            DataManager.configLoad();
            Assert.Equal(0.25f, Config.userConfig.bgmVolume);
            Assert.False(Config.userConfig.sfxEnabled);
        }
    }
}
