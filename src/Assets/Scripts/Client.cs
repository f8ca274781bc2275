/*
 * Holds the client's global state as static fields and provides static lookups that turn numeric
 * ids into file paths or asset names, then load localized text, data tables, textures, materials
 * and audio. initialize() runs the one-time setup: it prepares input, loads the chat word filter,
 * creates the global object, and caches shaders and shader property ids that later calls such as
 * getChaClassMaterial rely on. Most text lookups read the file for the current language and fall
 * back to English only when that file does not exist. When neither file exists they log through
 * errorReport and return null. A few lookups cache parsed tables per language and reload them when
 * language changes, and the name dictionaries can be refilled in the new language with the reload
 * methods.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Every member is static, so the fields act as one process-wide store and a change made by any
/// caller is seen by all others.
/// </summary>
public class Client{

	// Native
	public static string localkey = string.Empty;
	/// <summary>
	/// Set true only as the last step of initialize(); if any earlier step throws, the flag stays
	/// false and the next call repeats every step from the start.
	/// </summary>
	public static bool initialized = false;
	/// <summary>
	/// Built once when the class initializes. GetFields() with no binding flags returns public
	/// fields only, so the private cache fields further down are not in this list.
	/// </summary>
	public static readonly List<FieldInfo> clientStaticField = new List<FieldInfo>(typeof(Client).GetFields());

	//Main Connection
	public static string serverIP = "192.168.1.254";
	public static int serverPort = 9305;
	public static int serverPortTcp = 9300;
	public static string version = "Develop";
	/// <summary>
	/// Must equal the first attribute of the word-filter XML root, and in the editor it also forms
	/// the filter file name, WordFilter_&lt;key&gt;.xml.
	/// </summary>
	public static string authorizeKey = "SVQuatato_Local";
	public static string registerURL = "http://www.google.com";
	public static string premiumShopRefillURL = "http://www.google.com";
	public static string premiumShopAdvertiseURL = "http://media.example/product/bboPremiumAds.png"; 

	//Languages
	public enum Languages{
		English = 0,
		Thai,
		TraditionalChinese, 
		SimplifiedChinese, 
		Japanese,
		Korean,
		Spanish,
		Portuguese,
		Indonesian, 
	};
	public static Languages language = Languages.English;
	/// <summary>
	/// Labels in the same order as languageAvailable, so index i labels languageAvailable[i].
	/// </summary>
	public static readonly GUIContent[] languageContents = new GUIContent[]{
		// English language displayname must in first element
		new GUIContent("English"),
		new GUIContent("ไทย"),
		new GUIContent("繁體字"),
		new GUIContent("简体字"),
		new GUIContent("日本語"),
		new GUIContent("한국어"),
		new GUIContent("Español"),
		new GUIContent("Português"),
		new GUIContent("Bahasa Indonesia"),
	};
	/// <summary>
	/// Currently lists every enum member in enum order, so an index into this array equals the
	/// member's int value.
	/// </summary>
	public static Languages[] languageAvailable = new Languages[]{
		// English language must in first element
		Languages.English,
		Languages.Thai,
		Languages.TraditionalChinese, 
		Languages.SimplifiedChinese, 
		Languages.Japanese,
		Languages.Korean,
		Languages.Spanish,  
		Languages.Portuguese, 
		Languages.Indonesian, 
	};

	/// <summary>
	/// Second-choice language for getDialogVoice when the current language has no clip;
	/// getVoiceUnit falls back to Thai directly and does not read this field.
	/// </summary>
	public static Languages mainVoice = Languages.Thai;

	// WordFilter
	public static string[] wordFilter_Account = new string[0];
	public static string[] wordFilter_Chat = new string[0];

	// FrameRate
	public static float FPS = 0.0f;
	public static bool FPSEnabled = true;

	// WebConnection
	public static int latency = 0;

	// Scene
	public static AsyncOperation mapAsyncOperation = null;
	public static Level level = new Level();
	public static List<int> dataLobbyFieldList = new List<int>();

	// Story data
	public static bool loadingScreenFlag_StoryStarted = false;
	public static bool missionStarted = false;
	public static int missionStageId = -1;
	public static int missionSectionProgress_Current = 1;
	public static int missionSectionProgress_Total = 1;

	// Event data
	public static bool pvpStarted = false;
	public static bool pvpCustomEnabled = true;
	public static bool pvpRankEnabled = true;
	public static bool pvpGuildWarEnabled = true;
	public static int pvpStartTime = -1;
	public static int pvpEndTime = -1;
	public static int pvpPlayers = 24;
	public static int pvpSpectators = 0;
	public static bool pvpAllowSpectators = false;
	public static int[] pvpParamsTemp = new int[7];

	// LocalData
	public static Dictionary<int, DataBaseCharacter> dataCharacter = new Dictionary<int, DataBaseCharacter>();
	/// <summary>
	/// These name caches are keyed by id, filled lazily by the update methods, rebuilt in the
	/// current language by the reload methods and emptied by clearUnitData.
	/// </summary>
	public static Dictionary<int, string> dataCharacter_LocalizeClassName = new Dictionary<int, string>();
	public static Dictionary<int, string> dataMonster_LocalizeName = new Dictionary<int, string>();
	public static dbBlasterLocation dataMonLocation;
	public static Dictionary<int, string> dataNPC_LocalizeName = new Dictionary<int, string>();

	// Weather
	public static Sky sky = null;
	public static float weatherMoonType = 0.0f;
	public static float weatherWindSpeed = 16.0f;
	public static float weatherCloudOpacity = 1.0f;
	public static float weatherCloudDirection = 0.3f;
	public static float weatherCloudSpeed = 0.2f;
	public static float weatherCloudDensity = 0.5f;
	public static bool weatherRainEnabled = false;
	public static float weatherRainDensity = 0.5f;
	public static bool weatherSnowEnabled = false;
	public static float weatherSnowDensity = 0.5f;
	public static bool weatherAuroraEnabled = false;

	// OptionData
	// - Chat
	public static bool chatOptionAll = true;
	public static bool chatOptionPersonal = true;
	public static bool chatOptionPublic = true;
	public static bool chatOptionParty = true;
	public static bool chatOptionGuild = true;
	public static bool chatOptionInfo = true;
	public static bool chatOptionAnnounce = true;
	public static bool chatOptionContactOffline = true;
	public static bool chatOptionShowOffline = true;
	public static int chatOptionFontSize = 15;
	// - Map
	public static bool mapOptionScaleSync = false;
	/// <summary>
	/// resetViewScale copies this value back into mapOptionMinimapScaleRate.
	/// </summary>
	public static readonly float mapOptionScale_Default = 0.666667f;
	public static float mapOptionMinimapScaleRate = 0.666667f;

	// ConfigData
	public static List<int> gmIdList = new List<int>();
	public static Hashtable configSVData = new Hashtable();
	public static bool configSVDataAvailable = false;

	// LocalSetting
	// - Material
	public static Shader shaChaBody_AlphaBlend;
	/// <summary>
	/// Each _Id field holds GetInstanceID() of the matching shader, set in initialize(). They stay
	/// 0 until then, and only the body and hair shaders have one.
	/// </summary>
	public static int shaChaBody_AlphaBlend_Id = 0;
	public static Shader shaChaBody_AlphaTest;
	public static int shaChaBody_AlphaTest_Id = 0;
	public static Shader shaChaBody_AlphaTest_Unlit;
	public static int shaChaBody_AlphaTest_Unlit_Id = 0;
	public static Shader shaChaHair_AlphaBlend;
	public static int shaChaHair_AlphaBlend_Id = 0;
	public static Shader shaChaHair_AlphaTest;
	public static int shaChaHair_AlphaTest_Id = 0;
	public static Shader shaChaHair_AlphaTest_Unlit;
	public static int shaChaHair_AlphaTest_Unlit_Id = 0;
	public static Shader shaChaHeadgear_AlphaBlend;
	public static Shader shaChaHeadgear_AlphaTest;
	public static Shader shaChaHeadgear_AlphaTest_Unlit;
	public static Shader shaChaWeapon_AlphaBlend;
	public static Shader shaChaWeapon_AlphaTest;
	public static Shader shaChaWeapon_AlphaTest_Unlit;
	public static Shader shaMonster_AlphaBlend;
	public static Shader shaMonster_AlphaTest;
	public static Shader shaMonster_Soliqua_AlphaBlend;
	public static Shader shaMonster_Soliqua_AlphaTest;
	public static Shader shaMonsterCore_AlphaBlend;
	public static Shader shaMonsterCore_Opaque;
	public static Shader shaNPC_AlphaBlend;
	public static Shader shaNPC_AlphaTest;
	public static Shader shaProp_AlphaBlend;
	public static Shader shaProp_AlphaTest;
	public static Shader shaProp_Opaque;
	public static Shader shaProp_Specular_AlphaBlend;
	public static Shader shaProp_Specular_AlphaTest;
	public static Shader shaProp_Specular_Opaque;
	// ShaderPropertyID
	public static int shaPropId_MainTex = 0;
	/// <summary>
	/// Every shaPropId field is 0 until initialize() fills it with Shader.PropertyToID, so a
	/// material call made before initialize passes 0 as the id.
	/// </summary>
	public static int shaPropId_EmoTex = 0;
	public static int shaPropId_MaskTex = 0;
	public static int shaPropId_MovTex = 0;
	public static int shaPropId_ChestTex = 0;
	public static int shaPropId_HairTex = 0;
	public static int shaPropId_SubTex = 0;
	public static int shaPropId_Flip = 0;
	public static int shaPropId_Scale = 0;
	public static int shaPropId_BarColor = 0;
	public static int shaPropId_Hurt = 0;
	public static int shaPropId_Cooldown = 0;
	public static int shaPropId_Blend = 0;
	public static int shaPropId_NumFactor1 = 0;
	public static int shaPropId_NumFactor2 = 0;
	public static int shaPropId_NumFactor3 = 0;
	public static int shaPropId_NumFactor4 = 0;
	public static int shaPropId_NumFactor5 = 0;
	public static int shaPropId_NumFactor6 = 0;
	public static int shaPropId_NumFactor7 = 0;
	public static int shaPropId_NumFactor8 = 0;
	public static int shaPropId_NumFactor9 = 0;
	/// <summary>
	/// Null until initialize() assigns a six-element array.
	/// </summary>
	public static int[] shaPropId_NumFactorDamage;
	public static int shaPropId_MskTog = 0;
	public static int shaPropId_Space = 0;
	public static int shaPropId_Emis = 0;
	public static int shaPropId_Pow = 0;
	public static int shaPropId_SubPow = 0;
	public static int shaPropId_Ofs = 0;
	public static int shaPropId_Anim = 0;
	public static int shaPropId_Damage = 0;
	public static int shaPropId_Size = 0;
	public static int shaPropId_Move = 0;
	public static int shaPropId_Aura = 0;
	public static int shaPropId_Hover = 0;
	public static int shaPropId_Fade = 0;
	public static int shaPropId_Offset = 0;
	public static int shaPropId_AccumOrig = 0;
	public static int shaPropId_StretchWidth = 0;
	public static int shaPropId_Threshold = 0;
	public static int shaPropId_Intensity = 0;
	public static int shaPropId_UseSrcAlphaAsMask = 0;
	public static int shaPropId_VignetteIntensity = 0;
	public static int shaPropId_SkillAlpha = 0;
	public static int shaPropId_Gray = 0;
	public static int shaPropId_GlowCol = 0;
	public static int shaPropId_GlowPow = 0;

	// Resolution
	public static Vector2 ScreenSize = Vector2.zero;

	/// <summary>
	/// After the first complete run the guard skips all work. Steps run in this order: input, chat
	/// filter, global object, protection (builds only), shader caches, property ids, localization,
	/// then monster location data.
	/// </summary>
	public static void initialize(){
		if(!initialized){
			// Initial InputX
			InputX.initialize();
			// Load WordFilter
			loadWordFilter_Chat();
			// Create Main Script
			GameObject mainScript = GameObject.Instantiate(Resources.Load("System/objGlobal"), Vector3.zero, Quaternion.identity) as GameObject;
			// If the prefab fails to load, the as cast yields null and this line throws; the
			// prefab must also carry a Process component, or Process.main ends up null.
			Process.main = mainScript.GetComponent<Process>();
			mainScript.name = "_00_Global";
			// Start Protection
			if(!Application.isEditor){
				// Runs only in builds; the editor skips it.
				Process.protectionModuleStart();
			}
			// LocalSetting - Shader
			#region LocalSetting - Shader
			shaChaBody_AlphaBlend = (Resources.Load("Units/_Materials/matChaBody_AlphaBlend") as Material).shader;
			// Each shader is taken from a material asset rather than looked up by name. A missing
			// material makes the as cast null and .shader throws, which stops initialize before
			// the flag is set.
			shaChaBody_AlphaBlend_Id = shaChaBody_AlphaBlend.GetInstanceID();
			shaChaBody_AlphaTest = (Resources.Load("Units/_Materials/matChaBody_AlphaTest") as Material).shader;
			shaChaBody_AlphaTest_Id = shaChaBody_AlphaTest.GetInstanceID();
			shaChaBody_AlphaTest_Unlit = (Resources.Load("Units/_Materials/matChaBody_AlphaTest_Unlit") as Material).shader;
			shaChaBody_AlphaTest_Unlit_Id = shaChaBody_AlphaTest_Unlit.GetInstanceID();
			shaChaHair_AlphaBlend = (Resources.Load("Units/_Materials/matChaHair_AlphaBlend") as Material).shader;
			shaChaHair_AlphaBlend_Id = shaChaHair_AlphaBlend.GetInstanceID();
			shaChaHair_AlphaTest = (Resources.Load("Units/_Materials/matChaHair_AlphaTest") as Material).shader;
			shaChaHair_AlphaTest_Id = shaChaHair_AlphaTest.GetInstanceID();
			shaChaHair_AlphaTest_Unlit = (Resources.Load("Units/_Materials/matChaHair_AlphaTest_Unlit") as Material).shader;
			shaChaHair_AlphaTest_Unlit_Id = shaChaHair_AlphaTest_Unlit.GetInstanceID();
			shaChaHeadgear_AlphaBlend = (Resources.Load("Units/_Materials/matChaHeadgear_AlphaBlend") as Material).shader;
			shaChaHeadgear_AlphaTest = (Resources.Load("Units/_Materials/matChaHeadgear_AlphaTest") as Material).shader;
			shaChaHeadgear_AlphaTest_Unlit = (Resources.Load("Units/_Materials/matChaHeadgear_AlphaTest_Unlit") as Material).shader;
			shaChaWeapon_AlphaBlend = (Resources.Load("Units/_Materials/matChaWeapon_AlphaBlend") as Material).shader;
			shaChaWeapon_AlphaTest = (Resources.Load("Units/_Materials/matChaWeapon_AlphaTest") as Material).shader;
			shaChaWeapon_AlphaTest_Unlit = (Resources.Load("Units/_Materials/matChaWeapon_AlphaTest_Unlit") as Material).shader;
			shaMonster_AlphaBlend = (Resources.Load("Units/_Materials/matMonster_AlphaBlend") as Material).shader;
			shaMonster_AlphaTest = (Resources.Load("Units/_Materials/matMonster_AlphaTest") as Material).shader;
			shaMonster_Soliqua_AlphaBlend = (Resources.Load("Units/_Materials/matMonster_Soliqua_AlphaBlend") as Material).shader;
			shaMonster_Soliqua_AlphaTest = (Resources.Load("Units/_Materials/matMonster_Soliqua_AlphaTest") as Material).shader;
			shaMonsterCore_AlphaBlend = (Resources.Load("Units/_Materials/matMonsterCore_AlphaBlend") as Material).shader;
			shaMonsterCore_Opaque = (Resources.Load("Units/_Materials/matMonsterCore_AlphaTest") as Material).shader;
			shaNPC_AlphaBlend = (Resources.Load("Units/_Materials/matNPC_AlphaBlend") as Material).shader;
			shaNPC_AlphaTest = (Resources.Load("Units/_Materials/matNPC_AlphaTest") as Material).shader;
			shaProp_AlphaBlend = (Resources.Load("Props/_Materials/matProp_AlphaBlend") as Material).shader;
			shaProp_AlphaTest = (Resources.Load("Props/_Materials/matProp_AlphaTest") as Material).shader;
			shaProp_Opaque = (Resources.Load("Props/_Materials/matProp_Opaque") as Material).shader;
			shaProp_Specular_AlphaBlend = (Resources.Load("Props/_Materials/matProp_Specular_AlphaBlend") as Material).shader;
			shaProp_Specular_AlphaTest = (Resources.Load("Props/_Materials/matProp_Specular_AlphaTest") as Material).shader;
			shaProp_Specular_Opaque = (Resources.Load("Props/_Materials/matProp_Specular_Opaque") as Material).shader;
			#endregion
			// LocalSetting - Shader Property ID
			#region LocalSetting - Shader Property ID
			shaPropId_MainTex = Shader.PropertyToID("_MainTex");
			shaPropId_EmoTex = Shader.PropertyToID("_EmoTex");
			shaPropId_MaskTex = Shader.PropertyToID("_MaskTex");
			shaPropId_MovTex = Shader.PropertyToID("_MovTex");
			shaPropId_ChestTex = Shader.PropertyToID("_ChestTex");
			shaPropId_HairTex = Shader.PropertyToID("_HairTex");
			shaPropId_SubTex = Shader.PropertyToID("_SubTex");
			shaPropId_Flip = Shader.PropertyToID("_Flip");
			shaPropId_Scale = Shader.PropertyToID("_Scale");
			shaPropId_BarColor = Shader.PropertyToID("_BarColor");
			shaPropId_Hurt = Shader.PropertyToID("_Hurt");
			shaPropId_Cooldown = Shader.PropertyToID("_Cooldown");
			shaPropId_Blend = Shader.PropertyToID("_Blend");
			shaPropId_NumFactor1 = Shader.PropertyToID("_NumFactor1");
			shaPropId_NumFactor2 = Shader.PropertyToID("_NumFactor2");
			shaPropId_NumFactor3 = Shader.PropertyToID("_NumFactor3");
			shaPropId_NumFactor4 = Shader.PropertyToID("_NumFactor4");
			shaPropId_NumFactor5 = Shader.PropertyToID("_NumFactor5");
			shaPropId_NumFactor6 = Shader.PropertyToID("_NumFactor6");
			shaPropId_NumFactor7 = Shader.PropertyToID("_NumFactor7");
			shaPropId_NumFactor8 = Shader.PropertyToID("_NumFactor8");
			shaPropId_NumFactor9 = Shader.PropertyToID("_NumFactor9");
			// Stored in reverse order: index 0 is _NumFactor6 and index 5 is _NumFactor1, so index
			// i maps to _NumFactor(6-i).
			shaPropId_NumFactorDamage = new int[]{
				Shader.PropertyToID("_NumFactor6"),
				Shader.PropertyToID("_NumFactor5"),
				Shader.PropertyToID("_NumFactor4"),
				Shader.PropertyToID("_NumFactor3"),
				Shader.PropertyToID("_NumFactor2"),
				Shader.PropertyToID("_NumFactor1")};
			shaPropId_MskTog = Shader.PropertyToID("_MskTog");
			shaPropId_Space = Shader.PropertyToID("_Space");
			shaPropId_Emis = Shader.PropertyToID("_Emis");
			shaPropId_Pow = Shader.PropertyToID("_Pow");
			shaPropId_SubPow = Shader.PropertyToID("_SubPow");
			shaPropId_Ofs = Shader.PropertyToID("_Ofs");
			shaPropId_Anim = Shader.PropertyToID("_Anim");
			shaPropId_Damage = Shader.PropertyToID("_Damage");
			shaPropId_Size = Shader.PropertyToID("_Size");
			shaPropId_Move = Shader.PropertyToID("_Move");
			shaPropId_Aura = Shader.PropertyToID("_Aura");
			shaPropId_Hover = Shader.PropertyToID("_Hover");
			shaPropId_Fade = Shader.PropertyToID("_Fade");
			shaPropId_Offset = Shader.PropertyToID("_Offset");
			shaPropId_AccumOrig = Shader.PropertyToID("_AccumOrig");
			shaPropId_StretchWidth = Shader.PropertyToID("_StretchWidth");
			shaPropId_Threshold = Shader.PropertyToID("_Threshold");
			shaPropId_Intensity = Shader.PropertyToID("_Intensity");
			shaPropId_UseSrcAlphaAsMask = Shader.PropertyToID("_UseSrcAlphaAsMask");
			shaPropId_VignetteIntensity = Shader.PropertyToID("_VignetteIntensity");
			shaPropId_SkillAlpha = Shader.PropertyToID("_SkillAlpha");
			shaPropId_Gray = Shader.PropertyToID("_Gray");
			shaPropId_GlowCol = Shader.PropertyToID("_GlowCol");
			shaPropId_GlowPow = Shader.PropertyToID("_GlowPow");
			#endregion
			// Initial Localization
			initialLocalization();

			// Monster Blaster Location Data
			dataMonLocation = Resources.Load("LocalData/Monster/BlasterLocationData") as dbBlasterLocation;

			// Mark Client has been initialized
			initialized = true;
		}
	}

	public static void initialLocalization(){
	}

	#region WordFilter - Account
	/// <summary>
	/// Reads the same file as loadWordFilter_Chat but collects acc/accw nodes. In the editor that
	/// file is plain XML named after authorizeKey; in builds it is WordFilter.bbd decrypted with
	/// localkey. The result replaces wordFilter_Account entirely, so calling this twice does not
	/// duplicate entries.
	/// </summary>
	public static void loadWordFilter_Account(){
		// Set FileName
		string fileName = (Application.isEditor) ? Application.dataPath+"/LocalData/Filter/WordFilter_"+authorizeKey+".xml" : Application.dataPath+"/LocalData/Filter/WordFilter.bbd";
		// Get Encrypted string
		StreamReader sr = new StreamReader(fileName, Encoding.UTF8);
		// A missing file makes the StreamReader constructor throw, and the exception reaches the
		// caller.
		string encryptString = sr.ReadToEnd(); sr.Close();
		
		// To Xml
		XmlDocument xDoc = new XmlDocument();
		xDoc.LoadXml((!Application.isEditor) ? Encryption.Decrypt(encryptString, localkey) : encryptString);
		XmlElement xDocMain = xDoc.DocumentElement;
		// Check Authorize Key
		XmlAttributeCollection xDocMainAttributes = xDocMain.Attributes;
		// Only the root element's first attribute is compared, whatever its name, and a root with
		// no attributes makes the index throw. On a mismatch the editor only logs, while a build
		// also requests quit.
		if(xDocMainAttributes[0].Value != authorizeKey){
			Debug.LogError("Authorize Key Fault");
			if(!Application.isEditor) Application.Quit();
		}
		// Relative XPath from the root: it selects accw elements under each acc child, in document
		// order.
		XmlNodeList xAccounts = xDocMain.SelectNodes("acc/accw");

		List<string> tempTable = new List<string>();
		for(int i=0; i<xAccounts.Count; i++){
			tempTable.Add(xAccounts[i].InnerText);
		}

		wordFilter_Account = tempTable.ToArray();
	}
	/// <summary>
	/// Leaves an empty array rather than null, so chkWordFilter_Account keeps working and returns
	/// false.
	/// </summary>
	public static void clearWordFilter_Account(){
		wordFilter_Account = null;
		wordFilter_Account = new string[0];
	}
	/// <summary>
	/// Ordinal, case-sensitive substring test that returns on the first hit; e.g. entry "ab"
	/// matches "xaby". With an empty filter list the result is false.
	/// </summary>
	public static bool chkWordFilter_Account(string rawString){
		for(int i=0; i<wordFilter_Account.Length; i++){
			if(rawString.Contains(wordFilter_Account[i])){
				return true;
			}
		}
		return false;
	}
	#endregion

	#region WordFilter - Chat
	/// <summary>
	/// Called from initialize(). Uses the same file choice, decryption and key check as the account
	/// loader, but reads chat/chatw nodes into wordFilter_Chat.
	/// </summary>
	public static void loadWordFilter_Chat(){
		// Set FileName
		string fileName = (Application.isEditor) ? Application.dataPath+"/LocalData/Filter/WordFilter_"+authorizeKey+".xml" : Application.dataPath+"/LocalData/Filter/WordFilter.bbd";
		// Get Encrypted string
		StreamReader sr = new StreamReader(fileName, Encoding.UTF8);
		string encryptString = sr.ReadToEnd(); sr.Close();

		// To Xml
		XmlDocument xDoc = new XmlDocument();
		xDoc.LoadXml((!Application.isEditor) ? Encryption.Decrypt(encryptString, localkey) : encryptString);
		XmlElement xDocMain = xDoc.DocumentElement;
		// Check Authorize Key
		XmlAttributeCollection xDocMainAttributes = xDocMain.Attributes;
		if(xDocMainAttributes[0].Value != authorizeKey){
			Debug.LogError("Authorize Key Fault");
			if(!Application.isEditor) Application.Quit();
		}
		XmlNodeList xChats = xDocMain.SelectNodes("chat/chatw");
		
		List<string> tempTable = new List<string>();
		for(int i=0; i<xChats.Count; i++){
			tempTable.Add(xChats[i].InnerText);
		}
		
		wordFilter_Chat = tempTable.ToArray();
	}
	#endregion


	#region updateCharacter_LocalizeClassName
	/// <summary>
	/// Adds a class name only the first time a type is seen, and skips types.None. The key is
	/// "class" plus the four-digit type plus "_name", e.g. type 12 reads class0012_name from the
	/// person table returned by getCharacterLocalizeData.
	/// </summary>
	public static void updateCharacter_LocalizeClassName(DataBaseCharacter.types newChaType){
		if((int)newChaType != (int)DataBaseCharacter.types.None){
			if(!dataCharacter_LocalizeClassName.ContainsKey((int)newChaType)){
				// Add to Character Class Dictionary
				Hashtable cData = getCharacterLocalizeData(DataBaseCharacter.getPersonByType(newChaType));
				// If getCharacterLocalizeData returns null or the key is absent, this line throws
				// before anything is added.
				dataCharacter_LocalizeClassName.Add((int)newChaType, cData[("class"+string.Format("{0:0000}", (int)newChaType)+"_name")].ToString());
			}
		}
	}
	/// <summary>
	/// Ensures the entry exists, then indexes it. For types.None nothing is ever added, so the
	/// indexer throws KeyNotFoundException.
	/// </summary>
	public static string getCharacter_LocalizeClassName(DataBaseCharacter.types newChaType){
		updateCharacter_LocalizeClassName(newChaType);
		return dataCharacter_LocalizeClassName[(int)newChaType];
	}
	/// <summary>
	/// Refetches every cached id in the current language and keeps the same set of ids. Writing
	/// into a separate dictionary avoids modifying the one being enumerated. The field is swapped
	/// only after all lookups succeed, so an exception leaves the old names in place.
	/// </summary>
	public static void reloadCharacter_LocalizeClassName(){
		Dictionary<int, string> newDictionarySet = new Dictionary<int, string>();
		
		// Table
		foreach(KeyValuePair<int, string> kv in dataCharacter_LocalizeClassName){
			// Add to Character Class Dictionary
			Hashtable cData = getCharacterLocalizeData(DataBaseCharacter.getPersonByType((DataBaseCharacter.types)kv.Key));
			newDictionarySet.Add(kv.Key, cData[("class"+string.Format("{0:0000}", kv.Key)+"_name")].ToString());
		}
		// Update To New Localize Key
		dataCharacter_LocalizeClassName = new Dictionary<int, string>(newDictionarySet);
	}
	#endregion
	#region updateMonster_LocalizeName
	/// <summary>
	/// The name comes from the "name" entry of getMonsterLocalizeData, and each id is fetched only
	/// on its first request.
	/// </summary>
	public static void updateMonster_LocalizeName(int monsterId){
		if(!dataMonster_LocalizeName.ContainsKey(monsterId)){
			// Add to Character Class Dictionary
			Hashtable mData = getMonsterLocalizeData(monsterId);
			dataMonster_LocalizeName.Add(monsterId, mData["name"].ToString());
		}
	}
	/// <summary>
	/// Same rebuild-then-swap pattern as reloadCharacter_LocalizeClassName, using
	/// getMonsterLocalizeData for each cached id.
	/// </summary>
	public static void reloadMonster_LocalizeName(){
		Dictionary<int, string> newDictionarySet = new Dictionary<int, string>();
		
		// Table
		foreach(KeyValuePair<int, string> kv in dataMonster_LocalizeName){
			// Add to Character Class Dictionary
			Hashtable mData = getMonsterLocalizeData(kv.Key);
			newDictionarySet.Add(kv.Key, mData["name"].ToString());
		}
		// Update To New Localize Key
		dataMonster_LocalizeName = new Dictionary<int, string>(newDictionarySet);
	}
	#endregion
	#region clearUnitData
	/// <summary>
	/// Each dictionary is cleared before being replaced, so other code still holding the old
	/// instance sees it empty rather than stale.
	/// </summary>
	public static void clearUnitData(){
		dataCharacter.Clear();
		dataCharacter = new Dictionary<int, DataBaseCharacter>();
		
		dataCharacter_LocalizeClassName.Clear();
		dataCharacter_LocalizeClassName = new Dictionary<int, string>();
		
		dataMonster_LocalizeName.Clear();
		dataMonster_LocalizeName = new Dictionary<int, string>();
		
		dataNPC_LocalizeName.Clear();
		dataNPC_LocalizeName = new Dictionary<int, string>();
	}
	#endregion
	#region updateNPC_LocalizeName
	/// <summary>
	/// Id 0 resolves to the player's current name through getNPCLocalizeData, and that value stays
	/// cached until a reload or clearUnitData.
	/// </summary>
	public static void updateNPC_LocalizeName(int npcId){
		if(!dataNPC_LocalizeName.ContainsKey(npcId)){
			// Add to Character Class Dictionary
			Hashtable nData = getNPCLocalizeData(npcId);
			dataNPC_LocalizeName.Add(npcId, nData["name"].ToString());
		}
	}
	/// <summary>
	/// Same rebuild-then-swap pattern, using getNPCLocalizeData, so id 0 picks up the player's name
	/// as it is at reload time.
	/// </summary>
	public static void reloadNPC_LocalizeName(){
		Dictionary<int, string> newDictionarySet = new Dictionary<int, string>();
		
		// Table
		foreach(KeyValuePair<int, string> kv in dataNPC_LocalizeName){
			// Add to Character Class Dictionary
			Hashtable nData = getNPCLocalizeData(kv.Key);
			newDictionarySet.Add(kv.Key, nData["name"].ToString());
		}
		// Update To New Localize Key
		dataNPC_LocalizeName = new Dictionary<int, string>(newDictionarySet);
	}
	#endregion

	/// <summary>
	/// Scales the received int to 0..1 by dividing by 255 and passes that as the factor to
	/// MathX.Lerp between -1 and 1; e.g. 0 gives factor 0.0 and 255 gives factor 1.0.
	/// </summary>
	public static void recWeatherMoonType(int value){
		weatherMoonType = MathX.Lerp(-1f,1f,value/255.0f);
	}
	/// <summary>
	/// These receivers scale an int by 1/255, so 0..255 becomes 0..1 (e.g. 51 becomes 0.2). Values
	/// outside 0..255 are not clamped, so 510 becomes 2.0.
	/// </summary>
	public static void recWeatherCloudOpacity(int value){
		weatherCloudOpacity = value/255.0f;
	}
	public static void recWeatherCloudDirection(int value){
		weatherCloudDirection = value/255.0f;
	}
	public static void recWeatherCloudSpeed(int value){
		weatherCloudSpeed = value/255.0f;
	}
	public static void recWeatherCloudDensity(int value){
		weatherCloudDensity = value/255.0f;
	}
	public static void recWeatherRainDensity(int value){
		weatherRainDensity = value/255.0f;
	}
	public static void recWeatherSnowDensity(int value){
		weatherSnowDensity = value/255.0f;
	}

	#region resetViewScale
	public static void resetViewScale(){
		mapOptionMinimapScaleRate = mapOptionScale_Default;
	}
	#endregion

	
	#region LocalizeUX
	/// <summary>
	/// Cache for getLocalizeGUIHUDData: the loaded table and the language it was loaded for.
	/// </summary>
	private static Languages getLocalizeGUIHUDData_Type = Languages.English;
	private static Hashtable getLocalizeGUIHUDData_Temp = null;
	/// <summary>
	/// Loads the HUD table on first use, and again whenever language differs from the cached
	/// language. Otherwise it returns the same Hashtable instance, so a caller that modifies it
	/// changes what later callers see. This lookup has no existence check and no English fallback.
	/// </summary>
	public static Hashtable getLocalizeGUIHUDData(){// บันทึกข้อมูลไว้ในตัวแปร เผื่อเรียกใช้ เพื่อลดการโหลด
		if(language != getLocalizeGUIHUDData_Type || getLocalizeGUIHUDData_Temp == null){
			string path = Application.dataPath+"/LocalData/GUI/Localize/Localize_GUIHUD_"+language.ToString()+".local";
			getLocalizeGUIHUDData_Temp = JSONStream.loadFile(path);
			getLocalizeGUIHUDData_Type = language;
		}
		return getLocalizeGUIHUDData_Temp;
	}
	private static Languages getLocalizeGUIWinData_Type = Languages.English;
	private static Hashtable getLocalizeGUIWinData_Temp = null;
	/// <summary>
	/// Same per-language caching as getLocalizeGUIHUDData, for the Localize_GUIWin_&lt;language&gt;
	/// file.
	/// </summary>
	public static Hashtable getLocalizeGUIWinData(){// บันทึกข้อมูลไว้ในตัวแปร เผื่อเรียกใช้ เพื่อลดการโหลด
		if(language != getLocalizeGUIWinData_Type || getLocalizeGUIWinData_Temp == null){
			string path = Application.dataPath+"/LocalData/GUI/Localize/Localize_GUIWin_"+language.ToString()+".local";
			getLocalizeGUIWinData_Temp = JSONStream.loadFile(path);
			getLocalizeGUIWinData_Type = language;
		}
		return getLocalizeGUIWinData_Temp;
	}
	#endregion


	#region Localization
	/// <summary>
	/// Builds "Localize/&lt;Lang&gt;/&lt;path&gt;_&lt;Lang&gt;" for Resources.Load, e.g. path "Btn"
	/// in Korean gives Localize/Korean/Btn_Korean. If that loads null, it retries with English.
	/// When nothing loads it logs case 3 and returns null.
	/// </summary>
	public static UnityEngine.Object getResourceByLocalize(string path){
		string loadPath = "Localize/"+language.ToString()+"/"+path+"_"+language.ToString();
		UnityEngine.Object secureObj_Main = Resources.Load(loadPath);
		if(secureObj_Main != null){
			return secureObj_Main;
		}else{
			if(language != Languages.English){
				// Use English Resource
				loadPath = "Localize/"+Languages.English.ToString()+"/"+path+"_"+Languages.English.ToString();
				UnityEngine.Object secureObj_Sub = Resources.Load(loadPath);
				if(secureObj_Sub != null){
					return secureObj_Sub;
				}else{
					errorReport(3, "Not found localize resource from path "+loadPath, true);
					return null;
				}
			}else{
				errorReport(3, "Not found localize resource from path "+loadPath, true);
				return null;
			}
		}
	}
	#endregion

	#region LevelLocalization
	/// <summary>
	/// The level id is zero-padded to six digits as the entry key, e.g. 42 becomes "000042".
	/// English is tried only when the language file does not exist; a key missing from an existing
	/// file does not trigger the fallback.
	/// </summary>
	public static Hashtable getLevelLocalizeData(int levelId){
		string pathMain = Application.dataPath+"/LocalData/Level/Localize/Localize_Level_"+language.ToString()+".local";
		if(File.Exists(pathMain)){
			return LocalizeSerializer.loadObjFrom_File(pathMain, string.Format("{0:000000}",levelId), LocalizeSerializer.DecodeMethods.Object1Level);
		}else{
			if(language != Languages.English){
				string pathSub = Application.dataPath+"/LocalData/Level/Localize/Localize_Level_"+Languages.English.ToString()+".local";
				if(File.Exists(pathSub)){
					return LocalizeSerializer.loadObjFrom_File(pathSub, string.Format("{0:000000}",levelId), LocalizeSerializer.DecodeMethods.Object1Level);
				}else{
					errorReport(15, "Not found level localize data.", true);
					return null;
				}
			}else{
				errorReport(15, "Not found level localize data.", true);
				return null;
			}
		}
	}
	#endregion

	#region Abnormal
	/// <summary>
	/// Loads the whole item-description file and indexes its desc_abnormal table by a three-digit
	/// id, e.g. 7 becomes "007". A missing desc_abnormal table makes the index throw, while a
	/// missing id yields null.
	/// </summary>
	public static Hashtable getAbnormalLocalizeData(int abnormalId){
		string pathMain = Application.dataPath+"/LocalData/Item/Localize/Localize_ItemDesc_"+language.ToString()+".local";
		if(File.Exists(pathMain)){
			return (JSONStream.loadFile(pathMain)["desc_abnormal"] as Hashtable)[string.Format("{0:000}",abnormalId)] as Hashtable;
		}else{
			if(language != Languages.English){
				string pathSub = Application.dataPath+"/LocalData/Item/Localize/Localize_ItemDesc_"+Languages.English.ToString()+".local";
				if(File.Exists(pathSub)){
					return (JSONStream.loadFile(pathSub)["desc_abnormal"] as Hashtable)[string.Format("{0:000}",abnormalId)] as Hashtable;
				}else{
					errorReport(21, "Not found abnormal state localize data.", true);
					return null;
				}
			}else{
				errorReport(21, "Not found abnormal state localize data.", true);
				return null;
			}
		}
	}
	#endregion

	#region CharacterLocalization
	/// <summary>
	/// The asset name is texIcon_Char plus the four-digit type plus "_" plus the two-digit hair
	/// colour, e.g. type 3 with colour 5 gives texIcon_Char0003_05. If that asset is not found,
	/// colour 00 of the same type is loaded instead.
	/// </summary>
	public static Texture2D getChaIcon(DataBaseCharacter.types chaType, int hairColorId){
		string secureBundleName = "texIcon_Char"+string.Format("{0:0000}", (int)chaType)+"_"+string.Format("{0:00}", hairColorId);
		Texture2D icon = AssetBundleLoader.LoadBundle<Texture2D>("bb_ui_ico.unity3d", secureBundleName, "Assets/Bundles/GUI/Icons/Characters/"+secureBundleName+".png") as Texture2D;
		if(icon == null){
			secureBundleName = "texIcon_Char"+string.Format("{0:0000}", (int)chaType)+"_00";
			return AssetBundleLoader.LoadBundle<Texture2D>("bb_ui_ico.unity3d", secureBundleName, "Assets/Bundles/GUI/Icons/Characters/"+secureBundleName+".png") as Texture2D;
		}else{
			return icon;
		}
	}
	/// <summary>
	/// Same naming and fallback to colour 00 as getChaIcon, but it uses texIcon_Class names and
	/// .tga paths from the Class folder.
	/// </summary>
	public static Texture2D getChaClassImage(DataBaseCharacter.types chaType, int hairColorId){
		string secureBundleName = "texIcon_Class"+string.Format("{0:0000}", (int)chaType)+"_"+string.Format("{0:00}", hairColorId);
		Texture2D icon = AssetBundleLoader.LoadBundle<Texture2D>("bb_ui_ico.unity3d", secureBundleName, "Assets/Bundles/GUI/Icons/Class/"+secureBundleName+".tga") as Texture2D;
		if(icon == null){
			secureBundleName = "texIcon_Class"+string.Format("{0:0000}", (int)chaType)+"_00";
			return AssetBundleLoader.LoadBundle<Texture2D>("bb_ui_ico.unity3d", secureBundleName, "Assets/Bundles/GUI/Icons/Class/"+secureBundleName+".tga") as Texture2D;
		}else{
			return icon;
		}
	}
	/// <summary>
	/// Each call returns a new Material copied from the shared class-avatar material, so the caller
	/// owns it. Ids below 21 use their own texture with no blend. From 21 up, each run of three ids
	/// shares one main texture and differs only in blend channel and sub texture. Because it uses
	/// shaPropId_MainTex, initialize() must have run first.
	/// </summary>
	public static Material getChaClassMaterial(DataBaseCharacter.types chaType, int hairColorId, Vector4 uvOffset){
		Material mat = new Material(Resources.Load("GUI/Materials/Shared/matGUIShared_ClassAvatar") as Material);
		mat.SetVector("_UV", uvOffset);
		// Msk
		string secureBundleName = "texIcon_Class"+string.Format("{0:0000}", (int)chaType)+"_HairMsk";
		Texture2D tempMsk = AssetBundleLoader.LoadBundle<Texture2D>("bb_ui_ico.unity3d", secureBundleName, "Assets/Bundles/GUI/Icons/Class/"+secureBundleName+".tga") as Texture2D;
		mat.SetTexture("_MskTex", tempMsk);

		// Below 21 the main texture is the id itself, and _SubTex and _Blend are cleared.
		if(hairColorId < 21){
			// Main
			secureBundleName = "texIcon_Class"+string.Format("{0:0000}", (int)chaType)+"_"+string.Format("{0:00}", hairColorId);
			Texture2D tempMain = AssetBundleLoader.LoadBundle<Texture2D>("bb_ui_ico.unity3d", secureBundleName, "Assets/Bundles/GUI/Icons/Class/"+secureBundleName+".tga") as Texture2D;
			mat.SetTexture(shaPropId_MainTex, tempMain);
			// Sub
			mat.SetTexture("_SubTex", null);
			// Blend
			mat.SetVector("_Blend", Vector4.zero);
		}else{
			int mainHairColor = (hairColorId-21);
			// The group's main texture is m = id-21, then 3 + (m/3)*2 in integer steps; e.g. 21,
			// 22 and 23 give 03, 24 to 26 give 05, and 27 gives 07.
			mainHairColor = (3 + ((mainHairColor - (mainHairColor%3))/3)*2);
			secureBundleName = "texIcon_Class"+string.Format("{0:0000}", (int)chaType)+"_"+string.Format("{0:00}", mainHairColor);
			Texture2D tempMain = AssetBundleLoader.LoadBundle<Texture2D>("bb_ui_ico.unity3d", secureBundleName, "Assets/Bundles/GUI/Icons/Class/"+secureBundleName+".tga") as Texture2D;
			mat.SetTexture(shaPropId_MainTex, tempMain);
			// (id-20)%3 picks the channel. 21 gives 1 (R, with sub texture 00), 22 gives 2 (G, no
			// sub texture) and 23 gives 0 (B, with sub texture 01), repeating every three ids.
			switch((hairColorId-20)%3){
			case 1:// R
				// Sub
				secureBundleName = "texIcon_Class"+string.Format("{0:0000}", (int)chaType)+"_"+string.Format("{0:00}", 0);
				Texture2D tempSub_R = AssetBundleLoader.LoadBundle<Texture2D>("bb_ui_ico.unity3d", secureBundleName, "Assets/Bundles/GUI/Icons/Class/"+secureBundleName+".tga") as Texture2D;
				mat.SetTexture("_SubTex", tempSub_R);
				// Blend
				mat.SetVector("_Blend", new Vector4(1.0f, 0, 0, 0));
				break;
			case 2:// G
				// Sub
				mat.SetTexture("_SubTex", null);
				// Blend
				mat.SetVector("_Blend", new Vector4(0, 1.0f, 0, 0));
				break;
			case 0:// B
				// Sub
				secureBundleName = "texIcon_Class"+string.Format("{0:0000}", (int)chaType)+"_"+string.Format("{0:00}", 1);
				Texture2D tempSub_B = AssetBundleLoader.LoadBundle<Texture2D>("bb_ui_ico.unity3d", secureBundleName, "Assets/Bundles/GUI/Icons/Class/"+secureBundleName+".tga") as Texture2D;
				mat.SetTexture("_SubTex", tempSub_B);
				// Blend
				mat.SetVector("_Blend", new Vector4(0, 0, 1.0f, 0));
				break;
			}
		}

		return mat;
	}

	/// <summary>
	/// The person's int is formatted to two digits as the top-level key, e.g. 3 becomes "03", and
	/// the whole file is loaded on every call.
	/// </summary>
	public static Hashtable getCharacterLocalizeData(DataBaseCharacter.persons person){
		string pathMain = Application.dataPath+"/LocalData/Character/Localize/Localize_Cha_"+language.ToString()+".local";
		if(File.Exists(pathMain)){
			return (JSONStream.loadFile(pathMain))[string.Format("{0:00}", (int)person)] as Hashtable;
		}else{
			if(language != Languages.English){
				string pathSub = Application.dataPath+"/LocalData/Character/Localize/Localize_Cha_"+Languages.English.ToString()+".local";
				if(File.Exists(pathSub)){
					return (JSONStream.loadFile(pathSub))[string.Format("{0:00}", (int)person)] as Hashtable;
				}else{
					errorReport(32, "Not found character localize data.", true);
					return null;
				}
			}else{
				errorReport(32, "Not found character localize data.", true);
				return null;
			}
		}
	}
	/// <summary>
	/// The first two digits of the four-digit class id pick the person table and the full id picks
	/// the name, e.g. 1203 gives table "12" and key class1203_name. A missing table or key throws
	/// rather than returning null.
	/// </summary>
	public static string getCharacterClassName(int classId){
		string pathMain = Application.dataPath+"/LocalData/Character/Localize/Localize_Cha_"+language.ToString()+".local";
		if(File.Exists(pathMain)){
			Hashtable classIdData = (JSONStream.loadFile(pathMain))[string.Format("{0:0000}", classId).Substring(0,2)] as Hashtable;
			return classIdData["class"+string.Format("{0:0000}", classId)+"_name"].ToString();
		}else{
			if(language != Languages.English){
				string pathSub = Application.dataPath+"/LocalData/Character/Localize/Localize_Cha_"+Languages.English.ToString()+".local";
				if(File.Exists(pathSub)){
					Hashtable classIdData = (JSONStream.loadFile(pathSub))[string.Format("{0:0000}", classId).Substring(0,2)] as Hashtable;
					return classIdData["class"+string.Format("{0:0000}", classId)+"_name"].ToString();
				}else{
					errorReport(32, "Not found character localize data.", true);
					return null;
				}
			}else{
				errorReport(32, "Not found character localize data.", true);
				return null;
			}
		}
	}

	/// <summary>
	/// Reads Data_ChaAct plus the four-digit type plus .bbd, and passes true as loadFile's second
	/// argument only outside the editor. There is no language fallback; a missing file logs case 33
	/// and returns null.
	/// </summary>
	public static Hashtable getCharacterActionDataFile(int characterType){// from JSON
		string pathMain = Application.dataPath+"/LocalData/Character/Data/Data_ChaAct"+string.Format("{0:0000}", characterType)+".bbd";
		if(File.Exists(pathMain)){
			return JSONStream.loadFile(pathMain, !Application.isEditor);
		}else{
			errorReport(33, "Not found action data for class "+string.Format("{0:0000}", characterType), true);
			return null;
		}
	}
	/// <summary>
	/// Resources counterpart of getCharacterActionDataFile, e.g. type 5 loads
	/// LocalData/Actions/dbAction0005. Both loaders share error case 33.
	/// </summary>
	public static dbActionParametric getCharacterActionData(int characterType){// from dbObj
		dbActionParametric secureData = Resources.Load("LocalData/Actions/dbAction"+string.Format("{0:0000}", characterType)) as dbActionParametric;
		if(secureData != null){
			return secureData;
		}else{
			errorReport(33, "Not found action data for class "+string.Format("{0:0000}", characterType), true);
			return null;
		}
	}
	#endregion

	#region SkillLocalization
	/// <summary>
	/// Same missing-file fallback as getLevelLocalizeData, keyed by the six-digit skill id.
	/// </summary>
	public static Hashtable getSkillLocalizeData(int skillId){
		string pathMain = Application.dataPath+"/LocalData/Skill/Localize/Localize_Skill_"+language.ToString()+".local";
		if(File.Exists(pathMain)){
			return LocalizeSerializer.loadObjFrom_File(pathMain, string.Format("{0:000000}",skillId), LocalizeSerializer.DecodeMethods.Object1Level);
		}else{
			if(language != Languages.English){
				string pathSub = Application.dataPath+"/LocalData/Skill/Localize/Localize_Skill_"+Languages.English.ToString()+".local";
				if(File.Exists(pathSub)){
					return LocalizeSerializer.loadObjFrom_File(pathSub, string.Format("{0:000000}",skillId), LocalizeSerializer.DecodeMethods.Object1Level);
				}else{
					errorReport(34, "Not found character skill localize data", true);
					return null;
				}
			}else{
				errorReport(34, "Not found character skill localize data", true);
				return null;
			}
		}
	}
	#endregion

	#region CharacterTitleLocalization
	public static string getLocalizeCharacterTitle(int titleId){
		if(titleId == 0){
			return string.Empty;
		}else{
			return "Untitle";
		}
	}
	#endregion

	#region MonsterLocalization
	/// <summary>
	/// The first three digits of the six-digit id form the folder, e.g. 123456 gives
	/// Units/Monsters/123/Prefabs/objMon123456 and 42 gives
	/// Units/Monsters/000/Prefabs/objMon000042.
	/// </summary>
	public static string getPathMonTemplate(int monsterId){
		string secureMonId = string.Format("{0:000000}",monsterId);
		return ("Units/Monsters/"+secureMonId.Substring(0,3)+"/Prefabs/objMon"+secureMonId);
	}
	/// <summary>
	/// Six-digit monster key with the usual fallback to English only when the language file is
	/// missing, reporting error case 40.
	/// </summary>
	public static Hashtable getMonsterLocalizeData(int monsterId){
		string pathMain = Application.dataPath+"/LocalData/Monster/Localize/Localize_Monster_"+language.ToString()+".local";
		if(File.Exists(pathMain)){
			return LocalizeSerializer.loadObjFrom_File(pathMain, string.Format("{0:000000}",monsterId), LocalizeSerializer.DecodeMethods.Object1Level);
		}else{
			if(language != Languages.English){
				string pathSub = Application.dataPath+"/LocalData/Monster/Localize/Localize_Monster_"+Languages.English.ToString()+".local";
				if(File.Exists(pathSub)){
					return LocalizeSerializer.loadObjFrom_File(pathSub, string.Format("{0:000000}",monsterId), LocalizeSerializer.DecodeMethods.Object1Level);
				}else{
					errorReport(40, "Not found monster localize data.", true);
					return null;
				}
			}else{
				errorReport(40, "Not found monster localize data.", true);
				return null;
			}
		}
	}
	#endregion

	#region MonsterSkillLocalization
	/// <summary>
	/// Only builds a path string, e.g. id 42 with key "Atk" gives
	/// Efx/Skill/Monster/000042/objEfx_Mon000042_Atk.
	/// </summary>
	public static string getPathMonSkill(int monsterId, string skillKey){
		string secureMonId = string.Format("{0:000000}",monsterId);
		return ("Efx/Skill/Monster/"+secureMonId+"/objEfx_Mon"+secureMonId+"_"+skillKey);
	}

	// Common Material
	public static Material getMonMaterial(int monsterID){
		// The asset name is matMon plus the six-digit id plus _Main, loaded from the
		// monster-material bundle.
		string secureABName = "matMon"+string.Format("{0:000000}", monsterID)+"_Main";
		return AssetBundleLoader.LoadBundle<Material>("bb_mon_mat.unity3d", secureABName, "Assets/Bundles/Monsters/Materials/"+secureABName+".mat") as Material;
	}
	#endregion

	#region NPCLocalization
	/// <summary>
	/// Five-digit padding, e.g. 7 gives objNPC00007.
	/// </summary>
	public static GameObject getNPCTemplate(int npcBaseId){
		string secureNPCName = ("objNPC"+string.Format("{0:00000}", npcBaseId));
		return AssetBundleLoader.LoadBundle<GameObject>("bb_npc.unity3d", secureNPCName, "Assets/Bundles/NPCs/Prefabs/"+secureNPCName+".prefab") as GameObject;
	}
	/// <summary>
	/// NPC data is grouped per thousand ids: 12345 rounds down to 12000 and is read from
	/// Data_NPC12000.bbd under key npc12345. A missing file logs case 50 and returns null.
	/// </summary>
	public static Hashtable getNPCData(int npcBaseId){
		string pathMain = string.Format("{0:00000}", (npcBaseId - npcBaseId%1000));
		pathMain = Application.dataPath+"/LocalData/NPC/Data/Data_NPC"+pathMain+".bbd";
		if(File.Exists(pathMain)){
			return (JSONStream.loadFile(pathMain, !Application.isEditor)["npc"+string.Format("{0:00000}", npcBaseId)] as Hashtable);
		}else{
			errorReport(50, "Not found NPC data "+string.Format("{0:00000}", npcBaseId), true);
			return null;
		}
	}
	/// <summary>
	/// Id 0 builds a one-entry table from Player.Name instead of reading a file, so callers that
	/// read "name" work the same for the player and for NPCs.
	/// </summary>
	public static Hashtable getNPCLocalizeData(int npcUniqueId){
		if(npcUniqueId == 0){
			Hashtable pNameData = new Hashtable();
			pNameData.Add("name", Player.Name);
			return pNameData;
		}else{
			string pathMain = Application.dataPath+"/LocalData/NPC/Localize/Localize_NPC_"+language.ToString()+".local";
			if(File.Exists(pathMain)){
				return LocalizeSerializer.loadObjFrom_File(pathMain, string.Format("{0:00000}",npcUniqueId), LocalizeSerializer.DecodeMethods.Object1Level);
			}else{
				if(language != Languages.English){
					string pathSub = Application.dataPath+"/LocalData/NPC/Localize/Localize_NPC_"+Languages.English.ToString()+".local";
					if(File.Exists(pathSub)){
						return LocalizeSerializer.loadObjFrom_File(pathSub, string.Format("{0:00000}",npcUniqueId), LocalizeSerializer.DecodeMethods.Object1Level);
					}else{
						errorReport(51, "Not found NPC localize data.", true);
						return null;
					}
				}else{
					errorReport(51, "Not found NPC localize data.", true);
					return null;
				}
			}
		}
	}
	#endregion
	
	#region Item Localization
	/// <summary>
	/// The first digit of the six-digit id selects the file, e.g. 123456 gives
	/// Localize_Item1_&lt;lang&gt;.local and 5000 gives Localize_Item0_&lt;lang&gt;.local. A
	/// missing entry in an existing language file returns null without trying English; only a
	/// missing file falls back.
	/// </summary>
	public static Hashtable getItemLocalizeData(int itemId){
		string pathMain = Application.dataPath+"/LocalData/Item/Localize/Localize_Item"+string.Format("{0:000000}",itemId).Substring(0,1)+"_"+language.ToString()+".local";
		if(File.Exists(pathMain)){
			Hashtable localData = LocalizeSerializer.loadObjFrom_File(pathMain, string.Format("{0:000000}",itemId), LocalizeSerializer.DecodeMethods.Object1Level);
			if(localData != null){
				return localData;
			}else{
				// Logs with Debug.LogError directly instead of errorReport, so this case carries
				// no error number.
				Debug.LogError("Not found item "+string.Format("{0:000000}",itemId)+" localize data.");
				return null;
			}
		}else{
			if(language != Languages.English){
				string pathSub = Application.dataPath+"/LocalData/Item/Localize/Localize_Item"+string.Format("{0:000000}",itemId).Substring(0,1)+"_English.local";
				if(File.Exists(pathSub)){
					Hashtable localData = LocalizeSerializer.loadObjFrom_File(pathSub, string.Format("{0:000000}",itemId), LocalizeSerializer.DecodeMethods.Object1Level);
					if(localData != null){
						return localData;
					}else{
						errorReport(60, "Not found item localize data.", true);
						return null;
					}
				}else{
					errorReport(60, "Not found item localize data.", true);
					return null;
				}
			}else{
				errorReport(60, "Not found item localize data.", true);
				return null;
			}
		}
	}
	/// <summary>
	/// Returns the whole description table, loaded again on each call, with the usual English
	/// fallback and error case 61.
	/// </summary>
	public static Hashtable getItemDescriptionLocalizeData(){
		string pathMain = Application.dataPath+"/LocalData/Item/Localize/Localize_ItemDesc_"+language.ToString()+".local";
		if(File.Exists(pathMain)){
			return JSONStream.loadFile(pathMain);
		}else{
			if(language != Languages.English){
				string pathSub = Application.dataPath+"/LocalData/Item/Localize/Localize_ItemDesc_"+Languages.English.ToString()+".local";
				if(File.Exists(pathSub)){
					return JSONStream.loadFile(pathSub);
				}else{
					errorReport(61, "Not found item description localize data.", true);
					return null;
				}
			}else{
				errorReport(61, "Not found item description localize data.", true);
				return null;
			}
		}
	}
	/// <summary>
	/// The entry is turned into a string with ToString(), so an id missing from an existing file
	/// throws instead of returning null.
	/// </summary>
	public static string getItemSetDescriptionLocalizeData(int itemSetId){
		string pathMain = Application.dataPath+"/LocalData/Item/Localize/Localize_ItemSet_"+language.ToString()+".local";
		if(File.Exists(pathMain)){
			return JSONStream.loadFile(pathMain)[string.Format("{0:000000}",itemSetId)].ToString();
		}else{
			if(language != Languages.English){
				string pathSub = Application.dataPath+"/LocalData/Item/Localize/Localize_ItemSet_"+Languages.English.ToString()+".local";
				if(File.Exists(pathSub)){
					return JSONStream.loadFile(pathSub)[string.Format("{0:000000}",itemSetId)].ToString();
				}else{
					errorReport(62, "Not found item set description localize data.", true);
					return null;
				}
			}else{
				errorReport(62, "Not found item set description localize data.", true);
				return null;
			}
		}
	}
	#endregion

	#region Profile Localization
	/// <summary>
	/// Tries &lt;lang&gt;/profile plus the seven-digit id, then the English copy, then the default
	/// profile for the id's leading digit. This lookup never reports an error.
	/// </summary>
	public static Hashtable getProfileData(int profileId){
		string pathMain = Application.dataPath+"/LocalData/Profile/"+language.ToString()+"/profile"+string.Format("{0:0000000}",profileId)+".local";
		if(File.Exists(pathMain)){
			return JSONStream.loadFile(pathMain);
		}else{
			if(language != Languages.English){
				string pathSub = Application.dataPath+"/LocalData/Profile/English/profile"+string.Format("{0:0000000}",profileId)+".local";
				if(File.Exists(pathSub)){
					return JSONStream.loadFile(pathSub);
				}else{
					return getProfileData_Default(profileId);
				}
			}else{
				return getProfileData_Default(profileId);
			}
		}
	}
	/// <summary>
	/// Only the leading digit of the seven-digit id is used, e.g. 1234567 gives
	/// Default/profile1.local and 42 ("0000042") gives profile0.local. There is no existence check.
	/// </summary>
	public static Hashtable getProfileData_Default(int profileId){
		string pathFileName = string.Format("{0:0000000}",profileId);
		string pathSystem = Application.dataPath+"/LocalData/Profile/Default/profile"+pathFileName.Substring(0,1)+".local";
		return JSONStream.loadFile(pathSystem);
	}
	#endregion

	#region StoryDatabase
	/// <summary>
	/// The five-digit id is part of the asset path, e.g. 12 gives LocalData/Story/dbStoryData00012;
	/// a missing asset logs case 80 and returns null.
	/// </summary>
	public static dbStoryData getStoryData(int storyId){
		dbStoryData secureData = Resources.Load("LocalData/Story/dbStoryData"+string.Format("{0:00000}", storyId)) as dbStoryData;
		if(secureData != null){
			return secureData;
		}else{
			errorReport(80, "Not found Story Data.", true);
			return null;
		}
	}
	/// <summary>
	/// Decodes the story JSON and drops every step after step. Keys s1, s2, and so on are checked
	/// in order up to s19, and the scan stops at the first missing key; e.g. step 2 with s1 to s5
	/// keeps s1 and s2. Keys from s20 onward are never examined, so they are kept.
	/// </summary>
	public static Hashtable getStoryDataAtStep(int storyId, int step){
		dbStoryData secureData = Resources.Load("LocalData/Story/dbStoryData"+string.Format("{0:00000}", storyId)) as dbStoryData;
		if(secureData != null){
			Hashtable sData = JSONStream.Decode(secureData.data);
			for(int i=1; i<20; i++){
				if(sData.ContainsKey("s"+i)){
					if(i > step){
						sData.Remove("s"+i);
					}
				}else{
					break;
				}
			}
			// Return Limited Step
			return sData;
		}else{
			errorReport(80, "Not found Story Data.", true);
			return null;
		}
	}

	/// <summary>
	/// Story entries use eight-digit keys, e.g. 12 becomes "00000012", with the usual English
	/// fallback and error case 85.
	/// </summary>
	public static Hashtable getProfileStory_LocalizeData(int storyId){
		string pathMain = Application.dataPath+"/LocalData/Story/Localize/Localize_Story_"+language.ToString()+".local";
		if(File.Exists(pathMain)){
			return LocalizeSerializer.loadObjFrom_File(pathMain, string.Format("{0:00000000}",storyId), LocalizeSerializer.DecodeMethods.Object1Level);
		}else{
			if(language != Languages.English){
				string pathSub = Application.dataPath+"/LocalData/Story/Localize/Localize_Story_"+Languages.English.ToString()+".local";
				if(File.Exists(pathSub)){
					return LocalizeSerializer.loadObjFrom_File(pathSub, string.Format("{0:00000000}",storyId), LocalizeSerializer.DecodeMethods.Object1Level);
				}else{
					errorReport(85, "Not found story localize data.", true);
					return null;
				}
			}else{
				errorReport(85, "Not found story localize data.", true);
				return null;
			}
		}
	}
	#endregion

	#region QuestDatabase
	/// <summary>
	/// Per-language cache of quest tables keyed by series id, together with the language the cache
	/// was filled for.
	/// </summary>
	private static Languages getQuestLocalizeData_Type = Languages.English;
	private static Dictionary<int, Hashtable> getQuestLocalizeData_Temp = new Dictionary<int, Hashtable>();
	/// <summary>
	/// Each series file is read once per language and kept; a language change empties the whole
	/// cache. No existence check or English fallback happens here, and a quest absent from its
	/// series table returns null.
	/// </summary>
	public static Hashtable getQuestLocalizeData(int questId){// บันทึกข้อมูลไว้ในตัวแปร เผื่อเรียกใช้ เพื่อลดการโหลด
		if(language != getQuestLocalizeData_Type){
			getQuestLocalizeData_Temp.Clear();
			getQuestLocalizeData_Temp = null;
			getQuestLocalizeData_Temp = new Dictionary<int, Hashtable>();
			getQuestLocalizeData_Type = language;
		}

		// Subtracting the remainder rounds down to a multiple of 20 for non-negative ids, e.g. 59
		// gives 40, read from Localize_Quest00000040_<lang>.local.
		int secureQuestSeriesId = (questId - questId%20);
		if(!getQuestLocalizeData_Temp.ContainsKey(secureQuestSeriesId)){
			string path = Application.dataPath+"/LocalData/Quest/Localize/Localize_Quest"+string.Format("{0:00000000}",secureQuestSeriesId)+"_"+language.ToString()+".local";
			getQuestLocalizeData_Temp.Add(secureQuestSeriesId, JSONStream.loadFile(path));
		}

		if(getQuestLocalizeData_Temp[secureQuestSeriesId].ContainsKey(string.Format("{0:00000000}",questId))){
			return (getQuestLocalizeData_Temp[secureQuestSeriesId])[string.Format("{0:00000000}",questId)] as Hashtable;
		}else{
			return null;
		}
	}

	/// <summary>
	/// Missions are grouped per 100000 ids: 1234567 gives 1200000, read from
	/// Data_Mission01200000.bbd under entry "01234567".
	/// </summary>
	public static Hashtable getMissionData(int missionId){
		string pathSub = string.Format("{0:00000000}",missionId - missionId %100000);
		string pathMain = Application.dataPath+"/LocalData/Mission/Data/Data_Mission"+pathSub+".bbd";
		if(File.Exists(pathMain)){
			return (JSONStream.loadFile(pathMain, !Application.isEditor)[string.Format("{0:00000000}",missionId)] as Hashtable);
		}else{
			errorReport(100, "Not found Mission data "+string.Format("{0:00000000}",missionId), true);
			return null;
		}
	}

	/// <summary>
	/// Eight-digit mission keys with the usual fallback to English only when the language file is
	/// missing, reporting error case 101.
	/// </summary>
	public static Hashtable getMissionLocalizeData(int missionId){
		string pathMain = Application.dataPath+"/LocalData/Mission/Localize/Localize_Mission_"+language.ToString()+".local";
		if(File.Exists(pathMain)){
			return LocalizeSerializer.loadObjFrom_File(pathMain, string.Format("{0:00000000}",missionId), LocalizeSerializer.DecodeMethods.Object1Level);
		}else{
			if(language != Languages.English){
				string pathSub = Application.dataPath+"/LocalData/Mission/Localize/Localize_Mission_"+Languages.English.ToString()+".local";
				if(File.Exists(pathSub)){
					return LocalizeSerializer.loadObjFrom_File(pathSub, string.Format("{0:00000000}",missionId), LocalizeSerializer.DecodeMethods.Object1Level);
				}else{
					errorReport(101, "Not found mission localize data.", true);
					return null;
				}
			}else{
				errorReport(101, "Not found mission localize data.", true);
				return null;
			}
		}
	}
	#endregion


	#region Map - Arena
	/// <summary>
	/// The id is appended without padding, e.g. 7 gives texImage_Arena7. If that asset is missing,
	/// the generic texImage_Arena is loaded.
	/// </summary>
	public static Texture2D getArenaImg(int arenaMapId){
		string secureBundleName = "texImage_Arena"+arenaMapId;
		Texture2D icon = AssetBundleLoader.LoadBundle<Texture2D>("bb_ui_img.unity3d", secureBundleName, "Assets/Bundles/GUI/Images/Arena/"+secureBundleName+".tga") as Texture2D;
		if(icon == null){
			secureBundleName = "texImage_Arena";
			return AssetBundleLoader.LoadBundle<Texture2D>("bb_ui_img.unity3d", secureBundleName, "Assets/Bundles/GUI/Images/Arena/"+secureBundleName+".tga") as Texture2D;
		}else{
			return icon;
		}
	}	
	#endregion


	#region DialogData
	/// <summary>
	/// Dialogs are grouped per million ids, e.g. 12345678 gives file Dialog012000000_Data.local and
	/// entry d012345678. A missing file returns null without logging.
	/// </summary>
	public static Hashtable getDialogData(int dialogId){
		string secureDialogSeries = string.Format("{0:000000000}", (dialogId - dialogId%1000000));
		string pathMain = Application.dataPath+"/LocalData/Dialog/Data/Dialog"+secureDialogSeries+"_Data.local";
		if(File.Exists(pathMain)){
			return (JSONStream.loadFile(pathMain)["d"+string.Format("{0:000000000}", dialogId)] as Hashtable);
		}else{
			return null;
		}
	}

	/// <summary>
	/// Groups of 10000 ids, e.g. 123456 gives DialogGroup000120000_Data.local and key g000123456. A
	/// missing file returns null silently.
	/// </summary>
	public static Hashtable getDialogGroupData(int dialogGroupId){
		string secureDialogGroupSeries = string.Format("{0:000000000}", (dialogGroupId - dialogGroupId%10000));
		string pathMain = Application.dataPath+"/LocalData/Dialog/Data/DialogGroup"+secureDialogGroupSeries+"_Data.local";
		if(File.Exists(pathMain)){
			return (JSONStream.loadFile(pathMain)["g"+string.Format("{0:000000000}", dialogGroupId)] as Hashtable);
		}else{
			return null;
		}
	}
	#endregion

	#region Dialog Info
	/// <summary>
	/// Series of 1000 ids whose entries hold a clip name loaded from Sounds/Voice/; e.g. 2500 reads
	/// DialogSound000002000_Data.local under key v000002500. A missing entry makes ToString throw.
	/// </summary>
	public static AudioClip getDialogSoundData(int dialogSoundId){
		string secureDialogSoundSeries = string.Format("{0:000000000}", (dialogSoundId - dialogSoundId%1000));
		string pathMain = Application.dataPath+"/LocalData/Dialog/Data/DialogSound"+secureDialogSoundSeries+"_Data.local";
		if(File.Exists(pathMain)){
			string voiceName = (JSONStream.loadFile(pathMain)["v"+string.Format("{0:000000000}", dialogSoundId)]).ToString();
			return Resources.Load("Sounds/Voice/"+voiceName) as AudioClip;
		}else{
			return null;
		}
	}
	/// <summary>
	/// Series of 2000 ids, e.g. 4500 gives series 4000, file
	/// Localize_DialogScript000004000_&lt;lang&gt;.local and key s000004500. There is no existence
	/// check or English fallback here.
	/// </summary>
	public static string getDialogScriptLocalizeData(int scriptId){
		string secureDialogScriptSeries = string.Format("{0:000000000}", (scriptId - scriptId%2000));
		string pathMain = Application.dataPath+"/LocalData/Dialog/Localize/Localize_DialogScript"+secureDialogScriptSeries+"_"+language.ToString()+".local";
		return LocalizeSerializer.loadTextFrom_File(pathMain, "s"+string.Format("{0:000000000}", scriptId));
	}
	/// <summary>
	/// Series of 500 ids, e.g. 1234 gives series 1000 and key t000001234, read from the current
	/// language's file only.
	/// </summary>
	public static string getDialogTitleLocalizeData(int titleId){
		string secureTitleSeries = string.Format("{0:000000000}", (titleId - titleId%500));
		string pathMain = Application.dataPath+"/LocalData/Dialog/Localize/Localize_DialogTitle"+secureTitleSeries+"_"+language.ToString()+".local";
		return LocalizeSerializer.loadTextFrom_File(pathMain, "t"+string.Format("{0:000000000}", titleId));
	}

	/// <summary>
	/// The asset name is voiNPC plus the five-digit id, "_", voiceData, "@" and the language, e.g.
	/// 7, "Hi", Korean gives voiNPC00007_Hi@Korean. If no clip exists for the current language it
	/// tries mainVoice, unless that is the same language.
	/// </summary>
	public static AudioClip getDialogVoice(int npcUniqueId, string voiceData){
		string nameData = "voiNPC"+string.Format("{0:00000}", npcUniqueId)+"_"+voiceData+"@";
		AudioClip dVoiceLang = AssetBundleLoader.LoadBundle<AudioClip>("bb_sou_dia.unity3d", (nameData+language.ToString()), "Assets/Bundles/NPCs/Sounds/Dialog/"+language.ToString()+"/"+nameData+language.ToString()+".ogg") as AudioClip;
		if(dVoiceLang != null){
			return dVoiceLang;
		}else{
			if(mainVoice != language){
				return AssetBundleLoader.LoadBundle<AudioClip>("bb_sou_dia.unity3d", (nameData+mainVoice.ToString()), "Assets/Bundles/NPCs/Sounds/Dialog/"+mainVoice.ToString()+"/"+nameData+mainVoice.ToString()+".ogg") as AudioClip;
			}else{
				return null;
			}
		}
	}
	/// <summary>
	/// Builds voiCha plus the four-digit type plus "_" plus the name plus "@"; the trailing "@"
	/// routes the overload below to the language folders.
	/// </summary>
	public static AudioClip getVoiceUnit(DataBaseCharacter.types chaType, string fileName){
		return getVoiceUnit("voiCha"+string.Format("{0:0000}", (int)chaType)+"_"+fileName+"@");
	}
	/// <summary>
	/// A path containing Rdm0 or Rdm1 has it replaced by Rdm0 or Rdm1 at random, since
	/// Random.Range(0,2) returns 0 or 1. When both appear, only Rdm0 is replaced.
	/// </summary>
	public static AudioClip getVoiceUnit(string voicePath){
		string filePath = voicePath;
		if(voicePath.Contains("Rdm0")){
			filePath = filePath.Replace("Rdm0", ("Rdm"+UnityEngine.Random.Range(0,2)));
		}else if(voicePath.Contains("Rdm1")){
			filePath = filePath.Replace("Rdm1", ("Rdm"+UnityEngine.Random.Range(0,2)));
		}
		// Paths with "@" get the language name appended and load from Sounds/Voice/<lang>/,
		// falling back to Thai. Paths without "@" load from Sounds/Voice/Shared/ with no fallback
		// and no error report.
		if(voicePath.Contains("@")){
			AudioClip cVoice = Resources.Load("Sounds/Voice/"+language.ToString()+"/"+filePath+language.ToString()) as AudioClip;
			if(cVoice != null){
				return cVoice;
			}else{
				if(language != Languages.Thai){
					cVoice = Resources.Load("Sounds/Voice/Thai/"+filePath+"Thai") as AudioClip;
					if(cVoice != null){
						return cVoice;
					}else{
						errorReport(122, "Not found voice clip "+voicePath+" for "+language.ToString(), true);
						return null;
					}
				}else{
					errorReport(122, "Not found voice clip "+voicePath+" for "+language.ToString(), true);
					return null;
				}
			}
		}else{
			return Resources.Load("Sounds/Voice/Shared/"+filePath) as AudioClip;
		}
	}
	#endregion
	#region Subtitle
	/// <summary>
	/// Returns the whole subtitle table with the usual fallback to English only when the language
	/// file is missing, reporting error case 130.
	/// </summary>
	public static Hashtable getLocalizeSubtitle(){
		string pathMain = Application.dataPath+"/LocalData/Subtitle/Localize/Localize_Subtitle_"+language.ToString()+".local";
		if(File.Exists(pathMain)){
			return JSONStream.loadFile(pathMain);
		}else{
			if(language != Languages.English){
				string pathSub = Application.dataPath+"/LocalData/Subtitle/Localize/Localize_Subtitle_"+Languages.English.ToString()+".local";
				if(File.Exists(pathSub)){
					return JSONStream.loadFile(pathSub);
				}else{
					errorReport(130, "Not found subtitle localize data.", true);
					return null;
				}
			}else{
				errorReport(130, "Not found subtitle localize data.", true);
				return null;
			}
		}
	}
	#endregion

	#region Log Info
	/// <summary>
	/// Cache for getLocalizeInfoLog: the loaded log table and the language it was loaded for.
	/// </summary>
	private static Languages getLocalizeInfoLog_Type = Languages.English;
	private static Hashtable getLocalizeInfoLog_Temp = null;
	/// <summary>
	/// Cached like the GUI tables and reloaded on a language change. The log type is padded to six
	/// digits as the key, e.g. 42 gives "000042". A missing key logs case 160 with the unpadded
	/// number and returns null.
	/// </summary>
	public static string getLocalizeInfoLog(int logType){// บันทึกข้อมูลไว้ในตัวแปร เผื่อเรียกใช้ เพื่อลดการโหลด
		if(language != getLocalizeInfoLog_Type || getLocalizeInfoLog_Temp == null){
			string path = Application.dataPath+"/LocalData/Log/Localize/Localize_Log_"+language.ToString()+".local";
			getLocalizeInfoLog_Temp = JSONStream.loadFile(path);
			getLocalizeInfoLog_Type = language;
		}

		if(getLocalizeInfoLog_Temp.ContainsKey(string.Format("{0:000000}",logType))){
			return getLocalizeInfoLog_Temp[string.Format("{0:000000}",logType)].ToString();
		}else{
			errorReport(160, "Not found log info localize data. at key "+logType, true);
			return null;
		}
	}
	#endregion

	#region Faction
	/// <summary>
	/// Factions use two-digit keys, e.g. 4 gives "04", with the usual English fallback and error
	/// case 201.
	/// </summary>
	public static Hashtable getFactionLocalizeData(int factionId){
		string pathMain = Application.dataPath+"/LocalData/Faction/Localize/Localize_Faction_"+language.ToString()+".local";
		if(File.Exists(pathMain)){
			return (JSONStream.loadFile(pathMain))[string.Format("{0:00}", factionId)] as Hashtable;
		}else{
			if(language != Languages.English){
				string pathSub = Application.dataPath+"/LocalData/Faction/Localize/Localize_Faction_"+Languages.English.ToString()+".local";
				if(File.Exists(pathSub)){
					return (JSONStream.loadFile(pathSub))[string.Format("{0:00}", factionId)] as Hashtable;
				}else{
					errorReport(201, "Not found faction localize data.", true);
					return null;
				}
			}else{
				errorReport(201, "Not found faction localize data.", true);
				return null;
			}
		}
	}
	#endregion

	#region Emotion
	/// <summary>
	/// The path is built from the two-digit person number and its entry in
	/// DataBaseCharacter.shortNames, e.g. person 3 with emotion 12 gives
	/// LocalData/Emotions/03_&lt;short&gt;/emo&lt;short&gt;012.
	/// </summary>
	public static dbEmotionElement getEmotionData(DataBaseCharacter.persons chaPerson, Emotion.Types emotionType){
		return Resources.Load("LocalData/Emotions/"+string.Format("{0:00}", (int)chaPerson)+"_"+DataBaseCharacter.shortNames[(int)chaPerson]+"/emo"+DataBaseCharacter.shortNames[(int)chaPerson]+string.Format("{0:000}", (int)emotionType)) as dbEmotionElement;
	}
	/// <summary>
	/// Reads desc_emo from the item-description file with a three-digit key, loading the whole file
	/// on each call like getAbnormalLocalizeData. A missing key makes ToString throw.
	/// </summary>
	public static string getEmotionLocalizeName(Emotion.Types emotionType){
		string pathMain = Application.dataPath+"/LocalData/Item/Localize/Localize_ItemDesc_"+language.ToString()+".local";
		if(File.Exists(pathMain)){
			return (JSONStream.loadFile(pathMain)["desc_emo"] as Hashtable)[string.Format("{0:000}",(int)emotionType)].ToString();
		}else{
			if(language != Languages.English){
				string pathSub = Application.dataPath+"/LocalData/Item/Localize/Localize_ItemDesc_"+Languages.English.ToString()+".local";
				if(File.Exists(pathSub)){
					return (JSONStream.loadFile(pathSub)["desc_emo"] as Hashtable)[string.Format("{0:000}",(int)emotionType)].ToString();
				}else{
					errorReport(501, "Not found emotion localize data.", true);
					return null;
				}
			}else{
				errorReport(501, "Not found emotion localize data.", true);
				return null;
			}
		}
	}
	#endregion

	// ErrorCode
	public static void errorReport(int errorCase, string errorLog, bool quitApplication){
		// Only logs, and every caller then returns its own null; e.g. case 60 logs "File Error
		// Case : 60 Log : Not found item localize data.".
		Debug.LogError("File Error Case : "+errorCase+" Log : "+errorLog);
	}


	#region ChatCommand
	// WordFilter
	public static bool checkMessageIsBadKeyword(ref string rawString){
		// Every filter entry is applied in list order to the already-masked string, and each
		// occurrence is replaced with " _ "; e.g. entry "bad" turns "so bad" into "so  _ ". The
		// ref parameter carries the masked text back, and the bool says whether anything matched.
		bool isBadKeyword = false;
		for(int i=0; i<wordFilter_Chat.Length; i++){
			if(rawString.Contains(wordFilter_Chat[i])){
				isBadKeyword = true;
				rawString = rawString.Replace(wordFilter_Chat[i], " _ ");
			}
		}
		return isBadKeyword;
	}

	// Command
	public enum messageCommandTypes{
		None = 0,
		System,// "/sys"
		Emotion,// "/emo"
	}
	/// <summary>
	/// Compared by exact equality, so "/sys" matches but "/sys now" and "/SYS" do not.
	/// </summary>
	public static readonly string[] SystemCommands = new string[]{
		"/sys",
	};
	/// <summary>
	/// A command must start with "/" and be at most 15 characters long, so null, empty or longer
	/// text gives None. Emotion is checked before System, so text matching both would be reported
	/// as Emotion.
	/// </summary>
	public static messageCommandTypes checkMessageIsCommand(string rawString){
		// 1: Start = '/'// Max 15 word
		if(!string.IsNullOrEmpty(rawString) && rawString[0] == '/' && rawString.Length < 16){
			// 2: Check Type and Confirm
			if(checkMessageIsEmotionCommand(rawString)){
				return messageCommandTypes.Emotion;
			}else if(checkMessageIsSystemCommand(rawString)){
				return messageCommandTypes.System;
			}else{
				return messageCommandTypes.None;
			}
		}else{
			return messageCommandTypes.None;
		}
	}
	private static bool checkMessageIsEmotionCommand(string rawString){
		return false;
	}
	private static bool checkMessageIsSystemCommand(string rawString){
		for(int i=0; i<SystemCommands.Length; i++){
			if(rawString == SystemCommands[i]){
				return true;
			}
		}
		return false;
	}
	#endregion
	

	
	#region Check Premium Shop Available
	public static bool chkCashshopAvailableForServer(){
		return true;
	}
	#endregion
}
