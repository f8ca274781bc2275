/*
 * Holds the game's system settings (version, server and bundle addresses, store links) and the
 * user's sound settings as two static instances built with in-code defaults. Load replaces the
 * system settings with values parsed from a JSON text asset in Resources, except when running in
 * the editor. It then calls DataManager.configLoad.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Config
{
    #region System Config
    [System.Serializable]
    public class SystemConfig
    {
        public string version;
#pragma warning disable 0649
        public int compareVersion;
        public string copyright;
        public string server;
        public string[] bundleAndroid;
        public string[] bundleiOS;
        public string storeAndroid;
        public string storeiOS;
#pragma warning restore 0649

        public SystemConfig()
        {
            version = "Development ";
            compareVersion = 6;
            copyright = "© 2016 Quatato Digitals Plus Co., Ltd.\nAll Rights Reserved.";
            server = "http://server-dev.example";
            bundleAndroid = new string[] { "https://bundle-dev-android.example/" };
            bundleiOS = new string[] { "https://bundle-dev-ios.example/" };
            storeAndroid = "https://play.google.com/store/apps/details?id=com.quatato.bbm";
            storeiOS = string.Empty;
        }
    }
    #endregion

    #region User Config
    [System.Serializable]
    public class UserConfig
    {
        public bool soundEnabled;
        public float soundVolume;
        public bool bgmEnabled;
        public float bgmVolume;
        public bool sfxEnabled;
        public float sfxVolume;

        public UserConfig()
        {
            soundEnabled = true;
            soundVolume = 1f;
            bgmEnabled = true;
            bgmVolume = 1f;
            sfxEnabled = true;
            sfxVolume = 1f;
        }
    }
    #endregion

    #region Instance
    /// <summary>
    /// Both instances exist as soon as the class is used, so any code that reads systemConfig
    /// before Load runs sees the constructor defaults.
    /// </summary>
    public static SystemConfig systemConfig = new SystemConfig();
    public static UserConfig userConfig = new UserConfig();
    #endregion

    public static void Load()
    {
        // 에디터에서는 덮어씌우지 않음
        if (!Application.isEditor)
        {
            // The asset must exist at Resources path "Config/SystemConfig", otherwise
            // Resources.Load gives null and reading .text throws.
            TextAsset systemConfig_config = (TextAsset)Resources.Load("Config/SystemConfig", typeof(TextAsset));
            // FromJson builds a new SystemConfig and the static field is replaced, so code still
            // holding the previous instance keeps the old values.
            systemConfig = JsonUtility.FromJson<SystemConfig>(systemConfig_config.text);
        }

        DataManager.configLoad();
    }
}
