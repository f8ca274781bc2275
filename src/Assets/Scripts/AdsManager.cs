/*
 * Shows Unity Ads placements and reports the outcome back to a caller by SendMessage, using method
 * names the caller supplies. unityAds_Show records the target and callback names in fields and
 * initializes the SDK if needed. It then starts a coroutine that polls until the placement is
 * ready or a timeout passes, and only then shows it. The SDK's result callback, unityAds_Result,
 * reads those same fields, so a second Show before the first finishes redirects the first ad's
 * outcome.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{
	/// <summary>
	/// Set in Start, so it is null until this component's Start has run.
	/// </summary>
	public static AdsManager			main;

	public string						unityAds_Android_GameID;
	public string						unityAds_iOS_GameID;
	public bool							unityAds_TestMode;

	private Component					unityAds_CallbackTarget;
	private string						unityAds_CompleteCallback;
	private string						unityAds_SkipCallback;
	private string						unityAds_FailCallback;

	private ShowOptions					unityAds_Options;

	private void Start()
	{
		main = this;
	}

	private void Update()
	{
		// The Home key shows the default placement (null ID) with empty callback names, targeting
		// this component.
		if (Input.GetKeyDown(KeyCode.Home))
		{
			unityAds_Show(null, this, string.Empty, string.Empty, string.Empty);
		}
	}

	/**********************************************************************
	 * Unity Ads
	 **********************************************************************/
	
	
	private void unityAds_Initialize()
	{
		string gameID = null;
		
		gameID = unityAds_Android_GameID;
		
		if (string.IsNullOrEmpty(gameID))
		{
			Debug.LogError("Failed to initialize Unity Ads. Game ID is null or empty.");
			return;
		}
		
		if (!Advertisement.isSupported)
		{
			Debug.LogWarning("Unable to initialize Unity Ads. Platform not supported.");
			return;
		}
		
		if (Advertisement.isInitialized)
		{
			Debug.Log("Unity Ads is already initialized.");
			return;
		}
		
		Advertisement.Initialize(gameID, unityAds_TestMode);
	}
	
	public void unityAds_Show(string placementID, Component callbackComponent, string completeCallback, string skipCallback, string failCallback)
	{
		unityAds_CallbackTarget = callbackComponent;
		unityAds_CompleteCallback = completeCallback;
		unityAds_SkipCallback = skipCallback;
		unityAds_FailCallback = failCallback;
		
		unityAds_Options = new ShowOptions();
		unityAds_Options.resultCallback = unityAds_Result;
		
		if (Advertisement.isSupported)
		{
			if (!Advertisement.isInitialized) unityAds_Initialize();
			
			// 8.0f is the readiness timeout in seconds passed to the polling coroutine.
			StartCoroutine(unityAds_Process(placementID, 8.0f));
		}
		else
		{
			unityAds_CallbackTarget.SendMessage(unityAds_FailCallback, null, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private IEnumerator unityAds_Process(string placementID, float timeOut)
	{
		// Real time is used so the timeout still runs when Time.timeScale is zero.
		float time = Time.realtimeSinceStartup;
		
		while(true)
		{
			if (Time.realtimeSinceStartup - time > timeOut)
			{
				if (unityAds_CallbackTarget != null)
				{
					unityAds_CallbackTarget.SendMessage(unityAds_FailCallback, null, SendMessageOptions.DontRequireReceiver);
				}
				
				yield break;
			}
			
			if (Advertisement.IsReady(placementID))
				break;
			
			// Re-checks readiness once per frame.
			yield return new WaitForEndOfFrame();
		}
		Advertisement.Show(placementID, unityAds_Options);
	}
	
	/// <summary>
	/// DontRequireReceiver means a missing or empty callback name produces no error, and a null
	/// target is skipped.
	/// </summary>
	private void unityAds_Result(ShowResult result)
	{
		switch(result)
		{
		case ShowResult.Finished:
			if (unityAds_CallbackTarget != null)
			{
				unityAds_CallbackTarget.SendMessage(unityAds_CompleteCallback, null, SendMessageOptions.DontRequireReceiver);
			}
			break;
		case ShowResult.Skipped:
			if (unityAds_CallbackTarget != null)
			{
				unityAds_CallbackTarget.SendMessage(unityAds_SkipCallback, null, SendMessageOptions.DontRequireReceiver);
			}
			break;
		case ShowResult.Failed:
			if (unityAds_CallbackTarget != null)
			{
				unityAds_CallbackTarget.SendMessage(unityAds_FailCallback, null, SendMessageOptions.DontRequireReceiver);
			}
			break;
		}
	}
}
