/*
 * Keeps game-wide runtime state in one component reached through the static main reference. Awake
 * and Start do one-time setup: a launch-argument check, screen size, looping sine curves and
 * shared shader textures. Update measures FPS, drives a timed time-scale curve and takes F12
 * screenshots. FixedUpdate advances three sound fade vectors and pushes light, wind and player
 * position into global shader values. A coroutine removes expired notice entries that
 * recNoticeIcon adds to bonusCheckList.
 */
using UnityEngine;
using System;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("BlastBreaker/System/CoreProcess")]
public class Process : MonoBehaviour
{
	public static Process main;

	private int fpsFrames;
	private static readonly float fpsUpdateInterval = 1.0f;
	private float fpsLastInterval;

	private static int captureFileId = 0;
	private static string captureFilePath = string.Empty;
	private static string capturePath = string.Empty;
	private static bool captureFlag = false;
	public static bool captureFlagTime = false;
	/// <summary>
	/// Throttles F12 so a new capture is accepted only after 0.2 seconds have passed.
	/// </summary>
	private static IntervalX captureInterval = new IntervalX(0.2f);

	public static Vector2 globalSoundBGMFade = Vector2.one;
	public static Vector2 globalSoundSFXFade = Vector2.one;
	public static Vector2 globalSoundEnvironmentFade = Vector2.one;
	public static float globalSoundBGMFade_CustomSpeed = 1.2f;
	public static float globalSoundSFXFade_CustomSpeed = 1.2f;
	public static float globalSoundEnvironmentFade_CustomSpeed = 1.2f;

	public bool timeScaleOnProgress = false;
	public float timeScaleStartTime;
	private float timeScaleEndTime;
	private AnimationCurve timeScaleCurve;

	public static int noticeCase = -1;
	public static GUIContent noticeButtonContent_Yes = GUIContent.none;
	public static GUIContent noticeButtonContent_No = GUIContent.none;
	private static bool noticeQuitDelayExecute = false;

	/// <summary>
	/// One notice entry; timeCheck is the Time.time after which the entry expires, or -1 when it
	/// never expires.
	/// </summary>
	public class HrBonusCheck
	{
		public int type;
		public int timer;
		public int param1;
		public int param2;
		public float timeCheck;
	}

	public bool returnToLoginFlag = false;
	public List<HrBonusCheck> bonusCheckList;


	private static Camera[] imxAllCameras;

	public Process()
	{
		bonusCheckList = new List<HrBonusCheck>();
	}

	void Awake()
	{
		// Outside the editor, the process quits unless this exact argument was passed.
		// Application.Quit does not end this method, so the lines below still run.
		if (!Application.isEditor) {
			string[] args = Environment.GetCommandLineArgs();
			bool flag = false;
			for (int i = 0; i < args.Length; ++i) {
				if (args [i] == "-sgl2ariar-")
					flag = true;
			}
			if (!flag)
				Application.Quit();
		}

		Application.runInBackground = true;
		// Assigned here so other scripts can use Process.main from their Start.
		main = this;
		Client.ScreenSize.x = Screen.width;
		Client.ScreenSize.y = Screen.height;
	}

	// Use this for initialization
	void Start()
	{
		fpsLastInterval = Time.realtimeSinceStartup;
		fpsFrames = 0;

		string platform;
		if (!Application.isEditor)
			platform = "Screenshots/BB_Screenshot_";
		else
			platform = "Assets/Screenshots/BB_Screenshot_";

		capturePath = platform;
		captureFilePath = Application.dataPath+"/Screenshots/BB_Screenshot_";

		Shader.SetGlobalTexture("gloNoiseA", Resources.Load("Efx/Shared/Textures/texEfxShared_NoiseA") as Texture2D);

		MathX.sinCurve = new AnimationCurve();
		// Three keys at -π/2, π/2 and 3π/2 with flat tangents, looped with period 2π, give a
		// sine-shaped curve from -1 to 1. sin01Curve below has the same shape from 0 to 1.
		Keyframe sinKf1 = new Keyframe(-Mathf.PI * 0.5f, -1, 0f, 0f);
		MathX.sinCurve.AddKey(sinKf1);
		sinKf1 = new Keyframe(Mathf.PI * 0.5f, 1, 0f, 0f);
		MathX.sinCurve.AddKey(sinKf1);
		sinKf1 = new Keyframe(Mathf.PI * 1.5f, -1, 0f, 0f);
		MathX.sinCurve.AddKey(sinKf1);
		MathX.sinCurve.preWrapMode = WrapMode.Loop;
		MathX.sinCurve.postWrapMode = WrapMode.Loop;
		MathX.sin01Curve = new AnimationCurve();
		sinKf1 = new Keyframe(-Mathf.PI * 0.5f, 0, 0f, 0f);
		MathX.sin01Curve.AddKey(sinKf1);
		sinKf1 = new Keyframe(Mathf.PI * 0.5f, 1, 0f, 0f);
		MathX.sin01Curve.AddKey(sinKf1);
		sinKf1 = new Keyframe(Mathf.PI * 1.5f, 0, 0f, 0f);
		MathX.sin01Curve.AddKey(sinKf1);
		MathX.sin01Curve.preWrapMode = WrapMode.Loop;
		MathX.sin01Curve.postWrapMode = WrapMode.Loop;

		StartCoroutine(updateLatency());
	}

	void OnLevelWasLoaded()
	{
	}

	// Update is called once per frame
	void Update()
	{
		if (Client.FPSEnabled)
		{
			fpsFrames++;

			float timeNow = Time.realtimeSinceStartup;
			// Averages over at least one real second, so time scaling does not affect it. For
			// example, 62 frames in 1.03 s gives FPS ≈ 60.2.
			if (timeNow > fpsLastInterval + fpsUpdateInterval)
			{
				Client.FPS = fpsFrames / (timeNow - fpsLastInterval);

				fpsFrames = 0;
				fpsLastInterval = timeNow;
			}
		}
		if (timeScaleOnProgress)
			timeScaleChk();

		if (Input.GetKeyDown(KeyCode.F12) && captureInterval.Check(Time.time) && !captureFlag)
		{
			StartCoroutine(captureScreenshot());
		}
	}

	void FixedUpdate()
	{
		Client.ScreenSize.x = Screen.width;
		Client.ScreenSize.y = Screen.height;

		globalSoundBGMFade = MathX.Fade01(globalSoundBGMFade, globalSoundBGMFade_CustomSpeed);
		// When the fade's x has reached its end value in y (1 or 0), any custom speed set by
		// callers goes back to the default 1.2.
		if ((globalSoundBGMFade.x >= 1 && globalSoundBGMFade.y == 1)
			|| (globalSoundBGMFade.x <= 0 && globalSoundBGMFade.y == 0))
			globalSoundBGMFade_CustomSpeed = 1.2f;

		globalSoundSFXFade = MathX.Fade01(globalSoundSFXFade, globalSoundSFXFade_CustomSpeed);
		if ((globalSoundSFXFade.x >= 1 && globalSoundSFXFade.y == 1)
			|| (globalSoundSFXFade.x <= 0 && globalSoundSFXFade.y == 0))
			globalSoundSFXFade_CustomSpeed = 1.2f;

		globalSoundEnvironmentFade = MathX.Fade01(globalSoundEnvironmentFade, globalSoundEnvironmentFade_CustomSpeed);
		if ((globalSoundEnvironmentFade.x >= 1 && globalSoundEnvironmentFade.y == 1)
			|| (globalSoundEnvironmentFade.x <= 0 && globalSoundEnvironmentFade.y == 0))
			globalSoundEnvironmentFade_CustomSpeed = 1.2f;

		Shader.SetGlobalFloat("gloWind", Client.weatherWindSpeed);
		if (LightDirectControl.main)
		{
			Shader.SetGlobalFloat("gloLightIntensity", LightDirectControl.main.myLight.intensity);
			Shader.SetGlobalColor("gloLightColor", LightDirectControl.main.myLight.color);
			Shader.SetGlobalColor("gloLightAmbient", RenderSettings.ambientLight);
		}
		if (ChaDirector.main)
		{
			Shader.SetGlobalVector("gloPlayerPos", ChaDirector.main.transform.position);
		}
	}

	IEnumerator updateLatency()
	{
		while (true)
		{
			// At most one expired entry is removed every 3 seconds, because of the break below.
			// Entries with a negative timer are never removed here.
			yield return new WaitForSeconds(3f);

			for (int i = 0; i < bonusCheckList.Count; ++i)
			{
				if (bonusCheckList[i].timer > -1 && (Time.time > bonusCheckList[i].timeCheck))
				{
					bonusCheckList.RemoveAt(i);
					break;
				}
			}

		}
	}

	IEnumerator captureScreenshot()
	{
		// captureFlag blocks a second capture from starting while this one waits for the frame.
		captureFlag = true;
		captureFlagTime = true;
		// Waits until rendering of the frame is finished, so the screenshot shows a complete
		// frame.
		yield return new WaitForEndOfFrame();

		if (!Directory.Exists(Application.dataPath+"/Screenshots/"))
		{
			Directory.CreateDirectory(Application.dataPath+"/Screenshots/");
		}
		
		captureFileId = 0;
		// Picks the lowest unused three-digit number, for example BB_Screenshot_003.png when 000
		// to 002 already exist.
		for (int fileId=0; fileId<1000; ++fileId)
		{
			if (!File.Exists(captureFilePath+string.Format("{0:000}", fileId)+".png"))
			{
				captureFileId = fileId;
				break;
			}
		}

		Application.CaptureScreenshot(captureFilePath+string.Format("{0:000}", captureFileId)+".png");
		
		captureFlagTime = false;
		captureFlag = false;
	}

	IEnumerator imxUpdate()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.2f);
		}
	}
	
	public void timeScaleStart(AnimationCurve newTimeScaleCurve)
	{
		timeScaleStartTime = Time.realtimeSinceStartup;
		// The curve's last key time is its duration. A curve whose last key is at 0.5 ends half a
		// real second after now, and an empty curve ends at once.
		timeScaleEndTime = timeScaleStartTime + (newTimeScaleCurve.length > 0 ? newTimeScaleCurve[newTimeScaleCurve.length - 1].time : 0f);
		timeScaleCurve = newTimeScaleCurve;

		// Applies the first value right away, instead of waiting for the next Update.
		Time.timeScale = (timeScaleCurve).Evaluate(0f);
		timeScaleOnProgress = true;
	}
	
	private void timeScaleChk()
	{
		// Real time is used because Time.time itself slows down under the time scale being set.
		// Once the curve ends, the scale goes back to 1.
		if (Time.realtimeSinceStartup > timeScaleEndTime)
		{
			timeScaleOnProgress = false;
			Time.timeScale = 1f;
		}
		else
		{
			Time.timeScale = timeScaleCurve.Evaluate(Time.realtimeSinceStartup-timeScaleStartTime);
		}
	}

	public void recNoticeIcon(int type, int timer, int param1, int param2)
	{
		// Keeps at most one entry per type by replacing an earlier one.
		bonusCheckList.RemoveAll(m => m.type == type);

		HrBonusCheck bc = new HrBonusCheck();
		bc.type = type;
		bc.timer = timer;
		bc.param1 = param1;
		bc.param2 = param2;
		if (timer < 0)
			bc.timeCheck = -1;
		else
			bc.timeCheck = Time.time + timer + 15;

		bonusCheckList.Add(bc);
	}

	public static void protectionModuleStart()
	{
		switch (Client.authorizeKey)
		{
			case "SVUnext":
			case "SVTha_Test":
			case "SVTha_Public":
				break;
		}
	}
}
