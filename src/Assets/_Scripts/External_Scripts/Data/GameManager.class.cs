/*
 * Holds process-wide state and runs one-time startup. UserConfig keeps sound settings in an
 * encrypted JSON file under the persistent data path. createData() reads that file or writes
 * defaults when it is missing, and saveData() overwrites it. Initialize() creates the persistent
 * process object and fills the static shader and property-ID fields, sharing some with Client. It
 * then builds the MathX sine curves, starts sound and picks the asset source. Those statics stay
 * unset until it has run, and the Initialized flag makes later calls do nothing.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.IO;
using System.Text;
using UnityEngine.Purchasing;

public class GameManager {
	[Serializable]
	public class UserConfig {
		public static UserConfig currentConfig;
		/// <summary>
		/// Built once when UserConfig is first used; the file is encrypted with
		/// ClientManager.main.localkey, which must be ready before saving or loading.
		/// </summary>
		private static readonly string configdataPath = Application.persistentDataPath + "/Config.bbm";
		
		/// <summary>
		/// Public field so that JsonUtility, which serializes fields rather than properties, stores
		/// the master volume.
		/// </summary>
		public float soundMasterVolume_;
		public bool	soundBGMEnabled;
		public float	soundBGMVolume;
		public bool	soundEnvironmentEnabled;
		public float	soundEnvironmentVolume;
		public bool	soundSFXEnabled;
		public float	soundSFXVolume;
		
		// Constructoe
		public UserConfig() {
			soundMasterVolume_ = 0.5f;
			soundBGMEnabled = true;
			soundBGMVolume = 0.5f;
			soundEnvironmentEnabled = true;
			soundEnvironmentVolume = 1.0f;
			soundSFXEnabled = true;
			soundSFXVolume = 1.0f;
		}

		// Setter & Getter
		public float soundMasterVolume {
			// The setter also writes AudioListener.volume so the change is heard at once; JSON
			// loading fills the field directly and skips this.
			get {
				return soundMasterVolume_;
			} set {
				AudioListener.volume = value;
				soundMasterVolume_ = value;
			}
		}

		// Method
		public string toJson() {
			return JsonUtility.ToJson(this, true);
		}
		public void saveData() {
			// append is false, so each save replaces the whole file.
			using (StreamWriter gw = new StreamWriter(configdataPath, false, System.Text.Encoding.UTF8)) {
				gw.Write(Encryption.Encrypt(toJson(), ClientManager.main.localkey));
				gw.Close();
			}
		}
		
		/// <summary>
		/// Create database from JSON string.
		/// </summary>
		public static GameManager.UserConfig createData(string json) {
			return (GameManager.UserConfig)JsonUtility.FromJson<GameManager.UserConfig>(json);
		}
		
		/// <summary>
		/// Read database file.
		/// </summary>
		public static GameManager.UserConfig createData() {
			if (File.Exists(configdataPath)) {
				string txtbuffer = string.Empty;
				using (StreamReader gr = new StreamReader(configdataPath, System.Text.Encoding.UTF8)) {
					txtbuffer = gr.ReadToEnd();
					txtbuffer = Encryption.Decrypt(txtbuffer, ClientManager.main.localkey);
					// Drops // comments along with one whitespace char (or the start of the text)
					// and the line break; "a": 1, // x then a newline then "b" becomes "a": 1,"b".
					// A comment on a final line with no break stays.
					txtbuffer = Regex.Replace(txtbuffer, @"(\s|^)//(.*)(\r|\n)", string.Empty);
					gr.Close();
				}
				return createData(txtbuffer);
			} else {
				// Defaults are written at once, so the next start finds the file.
				GameManager.UserConfig result = new GameManager.UserConfig();
				result.saveData();
				return result;
			}
		}
	}

	/// <summary>
	/// English is 0, so an unset field reads as English; Normal plays the same part in
	/// DifficultyLevels.
	/// </summary>
	public enum Languages {
		English = 0,
		Thai
	}
	public enum DifficultyLevels {
		Normal = 0,
		Hard
	}
	
	#region static variables

	public static bool connectedToServer;
	public static bool Initialized;
	
	public static Languages	language;

	// Shader
	public static Shader shaChaBody_AlphaTest;
	public static Shader shaChaBody_AlphaTest_Unlit;
	public static Shader shaChaHair_AlphaTest;
	public static Shader shaChaHair_AlphaTest_Unlit;
	public static Shader shaChaHeadgear_AlphaTest;
	public static Shader shaChaHeadgear_AlphaTest_Unlit;
	public static Shader shaChaWeapon_AlphaTest;
	public static Shader shaChaWeapon_AlphaTest_Unlit;
	public static Shader shaMonster_AlphaTest;
    public static Shader shaMonster_Soliqua_AlphaTest;
    public static Shader shaMonsterCore_Opaque;
    public static Shader shaNPC_AlphaTest;
	
	// Shader's property
	public static int shaPropId_Color;
	public static int shaPropId_Alpha;
	public static int shaPropId_TintColor;
	public static int shaPropId_Noise;
	public static int shaPropId_MaskTex;
	public static int shaPropId_HairTex;
	public static int shaPropId_SubTex;
	public static int shaPropId_Blend;
	public static int[] shaPropId_NumFactorDamage;
	public static int shaPropId_MskTog;
	public static int shaPropId_Fade;
	public static int shaPropId_Sec;
	public static int shaPropId_ColorBuffer;
	public static int shaPropId_ColorA;
	public static int shaPropId_ColorB;
	public static int shaPropId_ColorC;
	public static int shaPropId_ColorD;
	public static int shaPropId_SkillAlpha;
	#endregion static variables

	// Constructor
	public GameManager() {
	}
	
	// Static Constructor
	static GameManager() {
	}
	
	// Method
	public static void Initialize() {
		// Initialized is set only as the last step, so a call that stops partway leaves it false.
		if (!Initialized) {
			// Process
			GameObject obj = (GameObject)MonoBehaviour.Instantiate(Resources.Load<GameObject>("System/objProcessManager"));
			obj.name = "00_ProcessManager";
			// Kept across scene loads; the analytics component and UISound both come from this
			// object.
			MonoBehaviour.DontDestroyOnLoad(obj);

			// Analytics
			if (Analytics.enable) {
				// Runs only when analytics is enabled, and the prefab must carry this component.
				Analytics.main = obj.GetComponent<GoogleAnalyticsV4>();
				Analytics.main.StartSession();
			}

			// Config
			Config.Load();
			
			// Load Shader
			shaChaBody_AlphaTest = (Resources.Load("Units/_Materials/matChaBody_AlphaTest") as Material).shader;
			// Only the four body and hair shaders get this maximumLOD; the rest keep their own.
			shaChaBody_AlphaTest.maximumLOD = 1201;
			shaChaBody_AlphaTest_Unlit = (Resources.Load("Units/_Materials/matChaBody_AlphaTest_Unlit") as Material).shader;
			shaChaBody_AlphaTest_Unlit.maximumLOD = 1201;
			
			shaChaHair_AlphaTest = (Resources.Load("Units/_Materials/matChaHair_AlphaTest") as Material).shader;
			shaChaHair_AlphaTest.maximumLOD = 1201;
			shaChaHair_AlphaTest_Unlit = (Resources.Load("Units/_Materials/matChaHair_AlphaTest_Unlit") as Material).shader;
			shaChaHair_AlphaTest_Unlit.maximumLOD = 1201;
			
			shaChaHeadgear_AlphaTest = (Resources.Load("Units/_Materials/matChaHeadgear_AlphaTest") as Material).shader;
			shaChaHeadgear_AlphaTest_Unlit = (Resources.Load("Units/_Materials/matChaHeadgear_AlphaTest_Unlit") as Material).shader;
			
			shaChaWeapon_AlphaTest = (Resources.Load("Units/_Materials/matChaWeapon_AlphaTest") as Material).shader;
			shaChaWeapon_AlphaTest_Unlit = (Resources.Load("Units/_Materials/matChaWeapon_AlphaTest_Unlit") as Material).shader;
			
			shaMonster_AlphaTest = (Resources.Load("Units/_Materials/matMonster_AlphaTest") as Material).shader;
            shaMonster_Soliqua_AlphaTest = (Resources.Load("Units/_Materials/matMonster_Soliqua_AlphaTest") as Material).shader;
            shaMonsterCore_Opaque = (Resources.Load("Units/_Materials/matMonsterCore_AlphaTest") as Material).shader;
            shaNPC_AlphaTest = (Resources.Load("Units/_Materials/matNPC_AlphaTest") as Material).shader;
			
			// Load Shader's properties
			shaPropId_Color = Shader.PropertyToID("_Color");
			shaPropId_Alpha = Shader.PropertyToID("_Alpha");
			shaPropId_TintColor = Shader.PropertyToID("_TintColor");
			shaPropId_Noise = Shader.PropertyToID("_Noise");
			shaPropId_MaskTex = Shader.PropertyToID("_MaskTex");
			shaPropId_HairTex = Shader.PropertyToID("_HairTex");
			shaPropId_SubTex = Shader.PropertyToID("_SubTex");
			shaPropId_Blend = Shader.PropertyToID("_Blend");
			// Ordered from the highest place to the lowest: index 0 is _NumFactor6 and index 5 is
			// _NumFactor1.
			shaPropId_NumFactorDamage = new int[] {
				Shader.PropertyToID("_NumFactor6"), // 100,000 or more
				Shader.PropertyToID("_NumFactor5"), // 10,000 - 99,999
				Shader.PropertyToID("_NumFactor4"), // 1,000 - 9,999
				Shader.PropertyToID("_NumFactor3"), // 100 - 999
				Shader.PropertyToID("_NumFactor2"), // 10 - 99
				Shader.PropertyToID("_NumFactor1")  // 0 - 9
			};
			shaPropId_MskTog = Shader.PropertyToID("_MskTog");
			shaPropId_Fade = Shader.PropertyToID("_Fade");
			shaPropId_Sec = Shader.PropertyToID("_Sec");
			shaPropId_ColorBuffer = Shader.PropertyToID("_ColorBuffer");
			shaPropId_ColorA = Shader.PropertyToID("_ColorA");
			shaPropId_ColorB = Shader.PropertyToID("_ColorB");
			shaPropId_ColorC = Shader.PropertyToID("_ColorC");
			shaPropId_ColorD = Shader.PropertyToID("_ColorD");
			shaPropId_SkillAlpha = Shader.PropertyToID("_SkillAlpha");

			// What effects and input read from Client, whose own initialize is not called here
			Client.shaPropId_Move = Shader.PropertyToID("_Move");
			Client.shaPropId_Scale = Shader.PropertyToID("_Scale");
			// Client gets this same array instance, not a copy, so both read one set of IDs.
			Client.shaPropId_NumFactorDamage = shaPropId_NumFactorDamage;
			Client.shaMonster_AlphaTest = shaMonster_AlphaTest;
			Client.shaMonster_AlphaBlend = (Resources.Load("Units/_Materials/matMonster_AlphaBlend") as Material).shader;
			InputX.initialize();
			
			// Default
			Shader.SetGlobalFloat("gloOutlineSize", 0.0096f);

			// Special curve
			MathX.sinCurve = new AnimationCurve();
			MathX.sinCurve.AddKey(new Keyframe(-1.570795f, -1f, 0f, 0f));
			MathX.sinCurve.AddKey(new Keyframe(1.570795f, 1f, 0f, 0f));
			MathX.sinCurve.AddKey(new Keyframe(4.712385f, -1f, 0f, 0f));
			// PingPong mirrors time past either end, which repeats the wave: 5π/2 mirrors back to
			// π/2 and gives 1, as sine does.
			MathX.sinCurve.preWrapMode = WrapMode.PingPong;
			MathX.sinCurve.postWrapMode = WrapMode.PingPong;
			// Same shape mapped to 0..1: 0 at the troughs, 1 at the peak.
			MathX.sin01Curve = new AnimationCurve();
			MathX.sin01Curve.AddKey(new Keyframe(-1.570795f, 0f, 0f, 0f));
			MathX.sin01Curve.AddKey(new Keyframe(1.570795f, 1f, 0f, 0f));
			MathX.sin01Curve.AddKey(new Keyframe(4.712385f, 0f, 0f, 0f));
			MathX.sin01Curve.preWrapMode = WrapMode.PingPong;
			MathX.sin01Curve.postWrapMode = WrapMode.PingPong;

			// Sound
			UISound.Initialize(obj);

			// Load Resource Mode
			if (!UnityEngine.Application.isEditor) {
				DataManager.assetResourceType = DataManager.AssetResourceTypes.OnlineBundle;
			} else {
				// Clear data in Cached
				Caching.CleanCache();
			}
			
			// Localizing
			UILobby.localizeInitialization();
			
			Initialized = true;
		}
    }
}
