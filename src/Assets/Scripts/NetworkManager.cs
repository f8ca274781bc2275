/*
 * Keeps the game client's account state in DataManager in step with an HTTP backend, and stands in
 * for that backend when the account is a Guest. Most actions come as req/rec pairs. A req method
 * either applies the change locally at once and calls DataManager.SaveGuestData for a Guest, or
 * posts form fields to a server path through Request or a hand-built HTTPRequest. The matching rec
 * method decodes the JSON reply, updates DataManager.dataAccount and asks whichever UI singleton
 * is open to refresh. Login runs Facebook setup, a stored-cookie check, then a cookie re-login or
 * a token login, ending in Verified_ReceiveData. Awake must run before any request, since it sets
 * main, the timeouts and the cookie folder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using BestHTTP;
using BestHTTP.Cookies;
using BestHTTP.SocketIO;
using UnityEngine.UI;

public class NetworkManager : MonoBehaviour 
{
	/// <summary>
	/// Static handle through which other scripts reach this component; Awake assigns it, so if
	/// several instances wake, the last one to do so is the one held.
	/// </summary>
	public static NetworkManager main;

	void Awake()
	{
		main = this;
		// These HTTPManager settings apply to every request made afterwards: a connection gets
		// five seconds to open and a whole request ten seconds to finish, otherwise the request
		// ends without a successful response and the callbacks below take their failure branches.
		HTTPManager.ConnectTimeout = System.TimeSpan.FromSeconds(5);
		HTTPManager.RequestTimeout = System.TimeSpan.FromSeconds(10);
		// The cookie folder has to be prepared here, before FB_ReLoginCheck calls CookieJar.Load
		// and before FB_Login_Start calls CookieJar.Persist.
		CookieJar.SetupFolder();
	}
	/// <summary>
	/// Posts the device ID, mode "transfer", the account name and a data blob to /Authentication.
	/// Login completes only when the decoded JSON reply holds both a "status" and a "data" key; the
	/// "data" string is then handed to DataManager.recAccountData.
	/// </summary>
	public void transferData(string accountName,string data)
	{
		Debug.Log("transferData:" + data.Length);
		var request = new HTTPRequest(new System.Uri(Config.systemConfig.server + "/Authentication"), HTTPMethods.Post, (req, res)=>{
			Debug.Log(res);
			// Success needs both a Finished request and a response with IsSuccess; a non-success
			// status, an aborted request or a timeout all go to the else branch and report
			// failure.
			if(req.State == HTTPRequestStates.Finished && res.IsSuccess)
			{
				if(res.DataAsText!=null)Debug.Log("Respond:" + res.DataAsText);
				System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(res.DataAsText);
				// Only the presence of "status" is tested here, not its value, unlike
				// Verified_ReceiveData, which branches on 0 and 1.
				if(msg.ContainsKey("status") && msg.ContainsKey("data"))
				{
					DataManager.recAccountData( msg["data"] as string );
					UIInitialize.main.loginAuthenticationComplete();
				}else{
					UIInitialize.main.loginAuthenticationFail();
				}
				Debug.Log("transferData succeed");
			}else{
				// res may be null when no response arrived, so the body is read only behind a null
				// check.
				Debug.Log("transferData failed" + (res!=null ? res.DataAsText : ""));
				UIInitialize.main.loginAuthenticationFail();
			}
		});
		request.AddField("device",DataManager.main.getDeviceID());
		request.AddField("mode","transfer");
		request.AddField("name",accountName);
		request.AddField("data",data);
		request.Send();
	}
	/// <summary>
	/// Asks /Check for the server's version value under lock tag 40; the reply is judged in
	/// recCheckVersion and no error callback is given.
	/// </summary>
	public void reqCheckVersion()
	{
		Request( //Requset数据
			"Check Client Version", //标题
			"/Check", //访问服务器
			40, //标记（用于锁定界面）
			(data)=>{recCheckVersion(data);}, //接收方法
			null, //错误方法
			true, //发送设备ID
			"mode","version" //参数组
		);
	}
	public void recCheckVersion(string data)
	{
		// The reply is expected to be a JSON object; "ver" is converted to int and compared for
		// exact equality with Config.systemConfig.compareVersion, so any other value, higher or
		// lower, counts as Mismatch. The outcome is only stored in
		// UIInitialize.main.checkingVersionResult for the UI to read; nothing is called.
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		int count = System.Convert.ToInt32(msg["ver"]);
		if(count==Config.systemConfig.compareVersion)
		{
			UIInitialize.main.checkingVersionResult = UIInitialize.checkingVersionResults.Match;
		}else{
			UIInitialize.main.checkingVersionResult = UIInitialize.checkingVersionResults.Mismatch;
		}
	}
	public void FB_Initialize()
	{
		// When the SDK is already initialised, Init is skipped and the cookie check runs at once;
		// otherwise FB.Init calls FB_InitializeComplete later, which runs the same check.
		if (!FB.IsInitialized) {
			FB.Init(FB_InitializeComplete, FB_InitializeFail, null);
		} else {
			FB_ReLoginCheck();
		}
	}
	private void FB_InitializeComplete()
	{
        Debug.LogFormat("OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'", FB.IsLoggedIn, FB.IsInitialized);
		// Runs after FB.Init finishes and continues the login chain through the stored-cookie
		// check.
		FB_ReLoginCheck();
    }
    private void FB_InitializeFail(bool isGameShown)
    {
		// Passed to FB.Init as its second callback, which receives whether the game is shown; it
		// only logs and does not stop the login chain.
		Debug.LogFormat("Is game shown: " + isGameShown);
    }
	private void FB_ReLoginCheck()
	{
		// Picks the login route: a stored cookie named "bboDevice" leads to the cookie re-login,
		// and its absence leads to a fresh Facebook login.
		Debug.Log("beginFacebookLogin");
		CookieJar.Load(); //cookie must load at first when game start up
		List<Cookie> myCookies = CookieJar.GetAll();
		Cookie bboDevice = myCookies.Find(a=>a.Name=="bboDevice");
		if(bboDevice!=null)
		{
			FB_ReLogin_Start();
		}else{
			// Read permissions requested from Facebook; the result arrives in
			// FB_Login_HandleResult.
			List<string> FBPermissions = new List<string>();
			FBPermissions.Add("public_profile");
			FBPermissions.Add("email");
			FBPermissions.Add("user_friends");
			FB.LogInWithReadPermissions(FBPermissions, FB_Login_HandleResult);
		}
	}
	//Authentication with Cookies
	private void FB_ReLogin_Start()
	{
		List<Cookie> myCookies = CookieJar.GetAll();
		// Sends only the device ID with mode "FBReLogin" and no token, so the session rests on the
		// cookies loaded into the jar, which travel with the request when cookies are enabled, as
		// the final log line reports. An Error state or non-success reply fails login; a success
		// body goes to Verified_ReceiveData.
		var request = new HTTPRequest(new System.Uri(Config.systemConfig.server + "/Authentication"), HTTPMethods.Post, (HTTPRequest req, HTTPResponse res)=>{
			Debug.Log(res);
			if(req.State == HTTPRequestStates.Error)Debug.LogWarning(req.Exception.StackTrace);

			// The Error state is checked before res is read, because an errored request has no
			// usable response.
			if(req.State == HTTPRequestStates.Error)
			{
				UIInitialize.main.loginAuthenticationFail();
			}else if(res!=null && res.IsSuccess)
			{
				// Cookies from this reply are only logged; unlike FB_Login_Start, this path does
				// not call CookieJar.Persist.
				if(res.Cookies!=null)
				foreach(Cookie c in res.Cookies)
				{
					Debug.Log("Cookie: " + c.Name + "=" + c.Value);
				}
				Verified_ReceiveData(res.DataAsText);
			}else{
				UIInitialize.main.loginAuthenticationFail();
			}
		});
		request.AddField("device",DataManager.main.getDeviceID());
		request.AddField("mode","FBReLogin");
		request.Send();
		Debug.Log("Cookie enabled: " + request.IsCookiesEnabled + " , " + request.Cookies);
	}
	//Authentication with Facebook Graph API, need access token and userId
	protected void FB_Login_HandleResult(IResult result)
	{
		// Checks the SDK result in a fixed order: null, error text, cancellation, non-empty raw
		// result, then empty. A null result only logs and returns, so the UI receives neither a
		// success nor a fail call in that case.
		if (result == null)
		{
			Debug.LogWarning("Null Response");
			return;
		}
		// Some platforms return the empty string instead of null. Explicitly handle all cases.
		if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.LogWarning("Error Response:\n" + result.Error);
			UIInitialize.main.loginAuthenticationFail();
		}
		else if (result.Cancelled)
		{
			Debug.LogWarning("Cancelled Response:\n" + result.RawResult);
			UIInitialize.main.loginAuthenticationFail();
		}
		else if (!string.IsNullOrEmpty(result.RawResult))
		{
			Debug.Log("Success Response:\n" + result.RawResult);
			// The access token and user ID are read from the parsed result dictionary and handed
			// to FB_Login_Start for the server login.
			var accessToken = result.ResultDictionary["access_token"] as string;
			var userId = result.ResultDictionary["user_id"] as string;
			FB_Login_Start(accessToken, userId);
		}
		else
		{
			Debug.LogWarning("Empty Response");
			UIInitialize.main.loginAuthenticationFail();
		}
	}
	private void FB_Login_Start(string accessToken, string userId)
	{
		// Posts the Facebook access token and device ID with mode "FBLogin" to /Authentication; an
		// Error state, a null response or a non-success status each report login failure.
		var request = new HTTPRequest(new System.Uri(Config.systemConfig.server + "/Authentication"), HTTPMethods.Post, (HTTPRequest req, HTTPResponse res)=>{
			Debug.Log(res);
			if(req.State == HTTPRequestStates.Error)Debug.LogWarning(req.Exception.StackTrace);
			if(req.State == HTTPRequestStates.Error)
			{
				UIInitialize.main.loginAuthenticationFail();
			}else if(res==null){
				UIInitialize.main.loginAuthenticationFail();
			}else if(res.IsSuccess)
			{
				// After a successful login the response cookies are logged and the jar is
				// persisted, so on a later start CookieJar.Load in FB_ReLoginCheck can find them
				// and take the cookie re-login path.
				if(res.Cookies!=null)
				{
					foreach(Cookie c in res.Cookies)
					{
						Debug.Log("Cookie: " + c.Name + "=" + c.Value);
					}
					CookieJar.Persist();
				}
				// The body is handled even when no cookies came back.
				Verified_ReceiveData(res.DataAsText);
			}else
			{
				UIInitialize.main.loginAuthenticationFail();
			}
		});
		request.AddField("token",accessToken);
		request.AddField("device",DataManager.main.getDeviceID());
		request.AddField("mode","FBLogin");
		request.Send();
	}
	private void Verified_ReceiveData(string data)
	{
		// Shared end of both Facebook login paths. Status 0 means the account still needs
		// registering and calls loginRegisterComplete. Status 1 with a "data" string loads the
		// account into DataManager and completes login, while status 1 without data fails. Any
		// other status, or no "status" key at all, triggers no UI call.
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		Debug.Log(data);
		if(msg.ContainsKey("status"))
		{
			int status = System.Convert.ToInt32(msg["status"]);
			if (status==0)
			{
				UIInitialize.main.loginRegisterComplete();
			}else if (status==1){
				if(msg.ContainsKey("status") && msg.ContainsKey("data"))
				{
					string dataString = msg["data"] as string;
					Debug.Log(dataString);
					DataManager.recAccountData(dataString);
					UIInitialize.main.loginAuthenticationComplete();
				}else{
					UIInitialize.main.loginAuthenticationFail();
				}
			}
		}
	}
	public void Guest_Initialize()
	{
		// Guest accounts are loaded from local storage instead of the server; the Guest branches
		// throughout this class then change that local data and write it back with
		// DataManager.SaveGuestData.
		DataManager.LoadGuestData();
	}
	public void reqCheckAccountName(string accountName)
	{
		// Checks a proposed account name at /Authentication in "checkName" mode under lock tag 55;
		// the reply is read by recCheckAccountName.
		Request( //Requset数据
			"Check Account Name", //标题
			"/Authentication", //访问服务器
			55, //标记（用于锁定界面）
			(data)=>{recCheckAccountName(data);}, //接收方法
			null, //错误方法
			true, //发送设备ID
			"mode","checkName","name",accountName //参数组
		);
	}
	public void recCheckAccountName(string data)
	{
		// Reads the "state" code: 1 accepts the name and moves registration on, while 0 and 2 are
		// each passed to nickNameNotice for the UI to show. Any other code, or a missing "state",
		// leaves the UI untouched.
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		if(msg.ContainsKey("state"))
		{
			int checkName = System.Convert.ToInt32(msg["state"]);
			if (checkName==0)
			{
				UIInitialize.main.nickNameNotice(0);
			}else if (checkName==1){
				UIInitialize.main.loginRegisterNameComplete();
			}else if (checkName==2){
				UIInitialize.main.nickNameNotice(2);
			}
		}
	}
	public void recAdsComplete(string data)
	{
		// Replaces the locally held token count with the server's "token" value rather than adding
		// to it.
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		int token = System.Convert.ToInt32(msg["token"]);
		DataManager.dataAccount.token = token;
	}
	#region Network - Request (1xxx)
	//网络请求简略封装方法
	public static void Request(string requestTitle, string path, int connectionId, System.Action<string> responseAction, System.Action errorAction, bool sendDeviceId, params string[] parameter)
	{
		//标记下载开始
		if(UILobby.main!=null)
		{
			// The lock tag goes to the lobby UI when it exists, otherwise to the play UI; with
			// neither screen present nothing is locked.
			UILobby.main.connectStart(connectionId);
		}else if(UIPlay.main!=null)
		{
			UIPlay.main.connectStart(connectionId);
		}
		//请求下载
		HTTPRequest request = new HTTPRequest(new System.Uri(Config.systemConfig.server + path), HTTPMethods.Post,
			(HTTPRequest req, HTTPResponse res)=>{
				// One of the two callbacks runs per request (either may be null and is then
				// skipped), and only after that is the lock tag released.
				if(req.State == HTTPRequestStates.Error)//连接成功，请求失败
				{
					Debug.LogWarning("Request [" + requestTitle + "] Error");
					if(errorAction!=null)errorAction.Invoke();
				}else if(res==null)//连接失败
				{
					Debug.LogWarning("Response Object Null for [" + requestTitle + "]");
					if(errorAction!=null)errorAction.Invoke();
				}else if(res.IsSuccess)
				{
					Debug.Log("Request [" + requestTitle + "] Success");
					// The response body is passed as text, so each rec method does its own JSON
					// decoding.
					if(responseAction!=null)responseAction.Invoke(res.DataAsText);
				}else//连接成功，请求失败
				{
					Debug.LogWarning("Request [" + requestTitle + "] Fail");
					if(errorAction!=null)errorAction.Invoke();
				}
				//标记下载完成
				if(UILobby.main!=null)
				{
					UILobby.main.connectEnd(connectionId);
				}else if(UIPlay.main!=null)
				{
					UIPlay.main.connectEnd(connectionId);
				}
			});
		// The device field is added first, ahead of the caller's fields.
		if(sendDeviceId)request.AddField("device",DataManager.main.getDeviceID());
		// parameter is read as name/value pairs: "mode","getAll" adds the field mode=getAll. The
		// count must be even, since an odd count makes parameter[i+1] index past the end of the
		// array.
		for(int i=0;i<parameter.Length;i+=2)
		{
			request.AddField( parameter[i],parameter[i+1] );
		}
		request.Send();
	}
	#endregion
	public void reqCreateCharacter(int slot, int charClass, string charName)
	{
		// Guests create the character locally and save at once; other accounts ask /AccountManager
		// under lock tag 60, with recCreateCharacterFail as the error callback.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)
		{
			recCreateCharacterGuest( slot,  charClass,  charName);
			DataManager.SaveGuestData();
		}else{
			Request( //Requset数据
				"Create New Character", //标题
				"/AccountManager", //访问服务器
				60, //标记（用于锁定界面）
				(data)=>{recCreateCharacterComplete(data);}, //接收方法
				()=>{recCreateCharacterFail();}, //错误方法
				true, //发送设备ID
				"mode","createCharacter","slot",slot+"","charClass",charClass+"","charName",charName //参数组
			);
		}
	}
	public void reqDeleteCharacter(int slot)
	{
		// Guests delete locally and save; other accounts ask /AccountManager under lock tag 61,
		// where a transport failure calls recDeleteCharacterFail.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)
		{
			recDeleteCharacterGuest(slot);
			DataManager.SaveGuestData();
		}else{
			Request( //Requset数据
				"Delete Character", //标题
				"/AccountManager", //访问服务器
				61, //标记（用于锁定界面）
				(data)=>{recDeleteCharacterComplete(data);}, //接收方法
				()=>{recDeleteCharacterFail();}, //错误方法
				true, //发送设备ID
				"mode","deleteCharacter","slot",slot+"" //参数组
			);
		}
	}
	#region Create Character
	public void recCreateCharacterGuest(int slot, int charClass, string charName)
	{
		// Surrounding whitespace is removed before validation, so the trimmed name is the one
		// checked and stored.
		charName = charName.Trim();
		System.Text.RegularExpressions.Regex charNameFormat = new System.Text.RegularExpressions.Regex("^[a-zA-z0-9_]{6,32}$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
		System.Text.RegularExpressions.MatchCollection charNameValidation = charNameFormat.Matches(charName);
		// The pattern is anchored at both ends, so a name either matches whole (one match) or not
		// at all; the length must be 6 to 32 characters.
		if (charNameValidation.Count == 1)
		{
			//Name template approved.
		}else
		{
			//Name contain unsafe character
			if(UICharacterManager.main!=null)UICharacterManager.main.createCharacterFail_NameInvalid();
			return;
		}
		// The name is compared exactly, case included, against every existing character's Name
		// across all slots, not just the target slot.
		for(int i = 0 ; i < DataManager.dataAccount.dataCharacters.Count ; i++)
		{
			if(charName == DataManager.dataAccount.dataCharacters[i].Name)
			{
				//Name used
				if(UICharacterManager.main!=null)UICharacterManager.main.createCharacterFail_NameExist();
				return;
			}
		}
		// Creation needs a slot index below chaSlotTotal whose entry exists and is Empty; any
		// other case falls through to recCreateCharacterFail at the end.
		if(slot < DataManager.dataAccount.chaSlotTotal)
		{
			DataStateCharacter chaData = DataManager.dataAccount.dataCharacters[slot];
			if(chaData!=null)
			{
				if(chaData.State == DataStateCharacter.States.Empty)
				{
					DataStateCharacter newChatData = null;
					// The starting template is chosen by the class code 100, 200 or 300 from
					// ConfigCharacter.
					if(charClass==100)
					{
						newChatData = ConfigCharacter.GetData().default100;
					}else if(charClass==200)
					{
						newChatData = ConfigCharacter.GetData().default200;
					}else if(charClass==300)
					{
						newChatData = ConfigCharacter.GetData().default300;
					}
					newChatData.Name = charName;
					// Stamina starts at the maximum for level 1 from DataBasePlayer entry 0, with
					// stt stamped at the current Unix time.
					newChatData.stv = DataBase.AccessData<DataBasePlayer>(0).GetStaminaMax(1);
					newChatData.stt = TimeX.GetUnixTimestamp();
					// Every existing equipment uid is collected so MathX.GetUniqueId can return
					// one not yet in use.
					List<int> list_uid = new List<int>();
					for(int j=0;j<DataManager.dataAccount.dataItemEquipment.Count;j++)
					{
						list_uid.Add( DataManager.dataAccount.dataItemEquipment[j].uid );
					}
					int newWeng_uid = MathX.GetUniqueId( list_uid );
					// The first new uid is added to the list before the second is generated, so
					// the two new items cannot receive the same uid.
					list_uid.Add( newWeng_uid );
					int newArmo_uid = MathX.GetUniqueId( list_uid );
					DataStateItemEquipment newWeng = new DataStateItemEquipment();
					// Each new item takes its base id from the template's equipmentSetBase, and
					// the character's equipmentSet slots 0 and 1 then point at the new uids.
					newWeng.id = newChatData.equipmentSetBase[0];
					newWeng.uid = newWeng_uid;
					DataStateItemEquipment newArmo = new DataStateItemEquipment();
					newArmo.id = newChatData.equipmentSetBase[1];
					newArmo.uid = newArmo_uid;
					newChatData.equipmentSet[0] = newWeng_uid;
					newChatData.equipmentSet[1] = newArmo_uid;
					// The character and both items are written to the account only after all
					// values are set, so a validation exit above leaves the account unchanged.
					DataManager.dataAccount.dataCharacters[slot] = newChatData;
					DataManager.dataAccount.dataItemEquipment.Add(newWeng);
					DataManager.dataAccount.dataItemEquipment.Add(newArmo);
					if(UICharacterManager.main!=null)UICharacterManager.main.createCharacterComplete_UpdateUI(slot);
					return;
				}
			}
		}
		recCreateCharacterFail();
	}
	//Create new character from server response.
	public void recCreateCharacterComplete(string data)
	{
		// A reply with "success" gives the slot plus JSON for the character, a weapon and an armor
		// item, each parsed with JsonUtility and stored. A reply with "result" explains a name
		// rejection. A reply with neither key changes nothing.
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		if(msg.ContainsKey("success"))
		{
			int slot = System.Convert.ToInt32(msg["slot"]);
			DataManager.dataAccount.dataCharacters[slot] = JsonUtility.FromJson<DataStateCharacter>(msg["character"].ToString());
			DataManager.dataAccount.dataItemEquipment.Add(JsonUtility.FromJson<DataStateItemEquipment>(msg["weapon"].ToString()));
			DataManager.dataAccount.dataItemEquipment.Add(JsonUtility.FromJson<DataStateItemEquipment>(msg["armor"].ToString()));
			if(UICharacterManager.main!=null)UICharacterManager.main.createCharacterComplete_UpdateUI(slot);
		}
		else if(msg.ContainsKey("result"))
		{
			if(msg["result"].ToString()=="nameInvalid")
			{
				if(UICharacterManager.main!=null)UICharacterManager.main.createCharacterFail_NameInvalid();
			}
			else if(msg["result"].ToString()=="nameExist")
			{
				if(UICharacterManager.main!=null)UICharacterManager.main.createCharacterFail_NameExist();
			}
		}
	}
	//Create new character fail.
	public void recCreateCharacterFail()
	{
		// Shared failure path for both guest and server creation.
		if(UICharacterManager.main!=null)UICharacterManager.main.createCharacterFail_UpdateUI();
	}
	#endregion
	#region Delete Character
	//Delete character and clear the data to default empty.
	public void recDeleteCharacterGuest(int slot)
	{
		// Only a slot below chaSlotTotal whose character is Active is cleared; it is replaced by
		// the defaultEmpty template, and anything else reports failure.
		if(slot < DataManager.dataAccount.chaSlotTotal)
		{
			DataStateCharacter chaData = DataManager.dataAccount.dataCharacters[slot];
			if(chaData!=null)
			{
				if(chaData.State == DataStateCharacter.States.Active)
				{
					DataManager.dataAccount.dataCharacters[slot] = ConfigCharacter.GetData().defaultEmpty;
					if(UICharacterManager.main!=null)UICharacterManager.main.deleteCharacterComplete_UpdateUI(slot);
					return;
				}
			}
		}
		recDeleteCharacterFail();
	}
	//Delete character from server response.
	public void recDeleteCharacterComplete(string data)
	{
		// The server sends the slot's replacement data under "data"; a reply without "success" is
		// ignored.
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		if(msg.ContainsKey("success"))
		{
			int slot = System.Convert.ToInt32(msg["slot"]);
			DataManager.dataAccount.dataCharacters[slot] = JsonUtility.FromJson<DataStateCharacter>(msg["data"].ToString());
			if(UICharacterManager.main!=null)UICharacterManager.main.deleteCharacterComplete_UpdateUI(slot);
		}
	}
	//Delete character fail.
	public void recDeleteCharacterFail()
	{
		// Called on a server transport failure and on a rejected guest deletion.
		if(UICharacterManager.main!=null)UICharacterManager.main.deleteCharacterFail_UpdateUI();
	}
	#endregion
	#region Lobby Unit
	public void reqLobbyUnit()
	{
		// Finds the highest level among all characters to send as "level"; with no characters the
		// value stays 0.
		int highestLevel = 0;
		for(int i=0;i<DataManager.dataAccount.dataCharacters.Count;i++)
		{
			if(DataManager.dataAccount.dataCharacters[i].lv > highestLevel)highestLevel = DataManager.dataAccount.dataCharacters[i].lv;
		}
		Request( //Requset数据
			"Lobby Unit Data", //标题
			"/Lobby", //访问服务器
			80, //标记（用于锁定界面）
			(data)=>recLobbyUnitComplete(data), //接收方法
			()=>recLobbyUnitFail(), //错误方法
			true, //发送设备ID
			"level",highestLevel+"" //参数组
		);
	}
	public void recLobbyUnitComplete(string data)
	{
		// The reply is parsed as a DataSet wrapper whose data list replaces DataManager.unitData;
		// unitDataSent is then flagged and the start-game button enabled.
		DataManager.DataSet<DataStateUnit> dataRec = JsonUtility.FromJson<DataManager.DataSet<DataStateUnit>>(data);
		Debug.Log("Lobby Unit Count = " + dataRec.data.Count);
		DataManager.unitData = dataRec.data;
		DataManager.unitDataSent = true;
		UIInitialize.main.EnableStartGameButton();
	}
	public void recLobbyUnitFail()
	{
		// A failed unit fetch is treated as a failed login.
		UIInitialize.main.loginAuthenticationFail();
	}
	#endregion
	#region Unit
	public void reqUnitData(string unitId,int groupId)
	{
		// Requests one unit under lock tag 100; recUnitData decides from the reply's groupId which
		// list receives it.
		Request( //Requset数据
			"Unit Data", //标题
			"/AccountManager", //访问服务器
			100, //标记（用于锁定界面）
			(data)=>recUnitData(data), //接收方法
			null, //错误方法
			true, //发送设备ID
			"mode","getUnit","unitId",unitId+"","groupId",groupId+"" //参数组
		);
	}
	#endregion
	#region Stamina
	public void reqUpdateStamina(int charSlot,int eventId,int paramId)
	{
		// Guests apply the stamina change locally and save; other accounts send charSlot, eventId
		// and paramId under lock tag 101.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)
		{
			recUpdateStaminaGuest(charSlot, eventId, paramId);
			DataManager.SaveGuestData();
		}else{
			Request( //Requset数据
				"Update Stamina", //标题
				"/AccountManager", //访问服务器
				101, //标记（用于锁定界面）
				(data)=>recUpdateStaminaComplete(data), //接收方法
				()=>recUpdateStaminaFail(), //错误方法
				true, //发送设备ID
				"mode","updateStamina","charSlot",charSlot+"","eventId",eventId+"","paramId",paramId+"" //参数组
			);
		}
	}
	#endregion
	#region Customize Equipment
	public void reqSetEquipment(int charSlot, int index, int uid, int baseid)
	{
		// Guests apply and save at once. Other accounts bypass Request and lock tag 31 on UILobby
		// directly. Local data changes only after the server replies with success; an error or
		// failure just releases the lock.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)
		{
			recSetEquipment(charSlot, index, uid, baseid);
			DataManager.SaveGuestData();
		}else{
			UILobby.main.connectStart(31);
			//Send to server.
			var request = new HTTPRequest(new System.Uri(Config.systemConfig.server + "/AccountManager"), HTTPMethods.Post,
				(HTTPRequest req, HTTPResponse res)=>{
					if(req.State == HTTPRequestStates.Error)
					{
						Debug.Log("set equipment error");
						UILobby.main.connectEnd(31);
					}else if(res!=null && res.IsSuccess)
					{
						recSetEquipment(charSlot, index, uid, baseid);
						UILobby.main.connectEnd(31 );
						Debug.Log("set equipment complete");
					}else
					{
						UILobby.main.connectEnd(31 );
						Debug.Log("set equipment failed");
					}
				});
			request.AddField("device",DataManager.main.getDeviceID());
			request.AddField("mode","setEquip");
			request.AddField("slot",charSlot + "");
			request.AddField("index",index + "");
			request.AddField("uid",uid + "");
			request.AddField("base",baseid + "");
			request.Send();
		}
	}
	#endregion
	#region Customize Item
	public void reqSetItem(int charSlot, int itemId)
	{
		// Same pattern as reqSetEquipment with lock tag 34; this one sends its slot as "charSlot"
		// and the item as "itemId".
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)
		{
			recSetItem(charSlot, itemId);
			DataManager.SaveGuestData();
		}else{
			UILobby.main.connectStart(34 );
			//Send to server.
			var request = new HTTPRequest(new System.Uri(Config.systemConfig.server + "/AccountManager"), HTTPMethods.Post,
				(HTTPRequest req, HTTPResponse res)=>{
					if(req.State == HTTPRequestStates.Error)
					{
						Debug.Log("set item error");
						UILobby.main.connectEnd(34);
					}else if(res!=null && res.IsSuccess)
					{
						recSetItem(charSlot, itemId);
						UILobby.main.connectEnd(34);
						Debug.Log("set item complete");
					}else
					{
						UILobby.main.connectEnd(34);
						Debug.Log("set item failed");
					}
				});
			request.AddField("device",DataManager.main.getDeviceID());
			request.AddField("mode","setItem");
			request.AddField("charSlot",charSlot.ToString());
			request.AddField("itemId",itemId.ToString());
			request.Send();
		}
	}
	#endregion
	#region Customize Skill
	public void reqSetActiveSkill(int charSlot, int index, int skillId)
	{
		// Same pattern with lock tag 32 and mode "setActSkill"; the local active skill at index
		// changes only after a successful reply.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)
		{
			recSetActiveSkill(charSlot, index, skillId);
			DataManager.SaveGuestData();
		}else{
			UILobby.main.connectStart(32 );
			//Send to server.
			var request = new HTTPRequest(new System.Uri(Config.systemConfig.server + "/AccountManager"), HTTPMethods.Post,
				(HTTPRequest req, HTTPResponse res)=>{
					if(req.State == HTTPRequestStates.Error)
					{
						Debug.Log("set active skill error");
						UILobby.main.connectEnd(32);
					}else if(res!=null && res.IsSuccess)
					{
						recSetActiveSkill(charSlot, index, skillId);
						UILobby.main.connectEnd(32 );
						Debug.Log("set active skill complete");
					}else
					{
						UILobby.main.connectEnd(32 );
						Debug.Log("set active skill failed");
					}
				});
			request.AddField("device",DataManager.main.getDeviceID());
			request.AddField("mode","setActSkill");
			request.AddField("slot",charSlot + "");
			request.AddField("index",index + "");
			request.AddField("skill",skillId + "");
			request.Send();
		}
	}
	public void reqSetPassiveSkill(int charSlot, int index, int skillId)
	{
		// Same pattern with lock tag 33 and mode "setPasSkill" for a passive skill at the given
		// index.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)
		{
			recSetPassiveSkill(charSlot, index, skillId);
			DataManager.SaveGuestData();
		}else{
			UILobby.main.connectStart(33 );
			//Send to server.
			var request = new HTTPRequest(new System.Uri(Config.systemConfig.server + "/AccountManager"), HTTPMethods.Post,
				(HTTPRequest req, HTTPResponse res)=>{
					if(req.State == HTTPRequestStates.Error)
					{
						Debug.Log("set passive skill error");
						UILobby.main.connectEnd(33);
					}else if(res!=null && res.IsSuccess)
					{
						recSetPassiveSkill(charSlot, index, skillId);
						UILobby.main.connectEnd(33 );
						Debug.Log("set passive skill complete");
					}else
					{
						UILobby.main.connectEnd(33 );
						Debug.Log("set passive skill failed");
					}
				});
			request.AddField("device",DataManager.main.getDeviceID());
			request.AddField("mode","setPasSkill");
			request.AddField("slot",charSlot + "");
			request.AddField("index",index + "");
			request.AddField("skill",skillId + "");
			request.Send();
		}
	}
	public void reqSetMercenaryActiveSkill(int charSlot, int skillId)
	{
		// Same pattern with lock tag 41; the mercenary has a single active skill, so no index is
		// sent.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)
		{
			recSetMercenaryActiveSkill(charSlot, skillId);
			DataManager.SaveGuestData();
		}else{
			UILobby.main.connectStart(41 );
			//Send to server.
			var request = new HTTPRequest(new System.Uri(Config.systemConfig.server + "/AccountManager"), HTTPMethods.Post,
				(HTTPRequest req, HTTPResponse res)=>{
					if(req.State == HTTPRequestStates.Error)
					{
						Debug.Log("set mercenary active skill error");
						UILobby.main.connectEnd(41);
					}else if(res!=null && res.IsSuccess)
					{
						recSetMercenaryActiveSkill(charSlot, skillId);
						UILobby.main.connectEnd(41 );
						Debug.Log("set mercenary active skill complete");
					}else
					{
						UILobby.main.connectEnd(41 );
						Debug.Log("set mercenary active skill failed");
					}
				});
			request.AddField("device",DataManager.main.getDeviceID());
			request.AddField("mode","setActSkillMerc");
			request.AddField("slot",charSlot + "");
			request.AddField("skill",skillId + "");
			request.Send();
		}
	}
	public void reqSetMercenaryPassiveSkill(int charSlot, int skillId)
	{
		// Same pattern with lock tag 42 for the mercenary's single passive skill.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)
		{
			recSetMercenaryPassiveSkill(charSlot, skillId);
			DataManager.SaveGuestData();
		}else{
			UILobby.main.connectStart(42 );
			//Send to server.
			var request = new HTTPRequest(new System.Uri(Config.systemConfig.server + "/AccountManager"), HTTPMethods.Post,
				(HTTPRequest req, HTTPResponse res)=>{
					if(req.State == HTTPRequestStates.Error)
					{
						Debug.Log("set mercenary passive skill error");
						UILobby.main.connectEnd(42);
					}else if(res!=null && res.IsSuccess)
					{
						recSetMercenaryPassiveSkill(charSlot, skillId);
						UILobby.main.connectEnd(42 );
						Debug.Log("set mercenary passive skill complete");
					}else
					{
						UILobby.main.connectEnd(42 );
						Debug.Log("set mercenary passive skill failed");
					}
				});
			request.AddField("device",DataManager.main.getDeviceID());
			request.AddField("mode","setPasSkillMerc");
			request.AddField("slot",charSlot + "");
			request.AddField("skill",skillId + "");
			request.Send();
		}
	}
	public void reqUpgradeSkill(int charSlot, int skillId)
	{
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)
		{
			// Guest upgrade: levels above 9 return at once, so curLv indexes the cost and chance
			// tables only from 0 to 9.
			DataStateCharacter chaData = DataManager.dataAccount.getCurrentCharacter();
			int curLv = chaData.GetSkillLevel(skillId);
			if(curLv>9)return;
			int cost = 0;
			// Skill IDs above 900000000 use the mercenary cost table and all others the normal
			// one.
			if(skillId>900000000)
			{
				cost = DataBaseSkill.upgradeCostMercenary[curLv];
			}else{
				cost = DataBaseSkill.upgradeCost[curLv];
			}
			// The cost is checked and then deducted before the roll, so beru is spent whether or
			// not the upgrade succeeds.
			if(DataManager.dataAccount.beru<cost)return;
			DataManager.dataAccount.beru -= cost;

			// Random.Range with ints returns 0 to 99, so a chance value of 40 succeeds on rolls 0
			// to 39, that is 40 out of 100; a failure passes -1 to recUpgradeSkill.
			int rnd = Random.Range(0, 100);
			if(rnd < DataBaseSkill.upgradeChance[curLv])
			{
				recUpgradeSkill(skillId, curLv + 1);
			}
			else
			{
				recUpgradeSkill(skillId, -1);
			}
			DataManager.SaveGuestData();
		}else{
			UILobby.main.connectStart(81 );
			//Send to server.
			var request = new HTTPRequest(new System.Uri(Config.systemConfig.server + "/AccountManager"), HTTPMethods.Post,
				(HTTPRequest req, HTTPResponse res)=>{
					if(req.State == HTTPRequestStates.Error)
					{
						Debug.Log("upgrade skill error");
						UILobby.main.connectEnd(81);
					}else if(res!=null && res.IsSuccess)
					{
						// On the server path both the new beru total and the resulting skill level
						// come from the reply, so the roll happens server-side.
						System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(res.DataAsText);
						DataManager.dataAccount.beru = System.Convert.ToInt32(msg["beru"]);
						recUpgradeSkill(System.Convert.ToInt32(msg["id"]),System.Convert.ToInt32(msg["lv"]));
						UILobby.main.connectEnd(81 );
						Debug.Log("upgrade skill complete");
					}else
					{
						UILobby.main.connectEnd(81 );
						Debug.Log("upgrade skill failed");
					}
				});
			request.AddField("device",DataManager.main.getDeviceID());
			request.AddField("mode","upSkill");
			request.AddField("skillId",skillId.ToString());
			request.AddField("charSlot",charSlot.ToString());
			request.Send();
		}
	}
	#endregion
	#region ADS Boost
	public void reqADSBoost(int charSlot, int action)
	{
		// Guests toggle the boost locally and save; other accounts send charSlot and action under
		// lock tag 109.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)
		{
			recADSBoostGuest(action);
			DataManager.SaveGuestData();
		}else{
			Request( //Requset数据
				"ADS Boost", //标题
				"/AccountManager", //访问服务器
				109, //标记（用于锁定界面）
				(data)=>recADSBoost(data), //接收方法
				null, //错误方法
				true, //发送设备ID
				"mode","boostADS","charSlot",charSlot+"","action",action+"" //参数组
			);
		}
	}
	#endregion
	public void recUnitData(string data)
	{
		Debug.Log(data);
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		// groupId 400 updates the friend unit list and 410 the guild unit list; any other groupId
		// is ignored.
		int groupId = System.Convert.ToInt32(msg["groupId"]);
		if(groupId == 400)
		{
			DataStateUnit unitData = JsonUtility.FromJson<DataStateUnit>( msg["unit"].ToString() );
			bool isExist = false;
			// Insert-or-replace by uniqueID: an existing unit with the same uniqueID is
			// overwritten in place, otherwise the unit is appended.
			for(int i=0;i<DataManager.unitData_Friend.Count;i++)
			{
				if(DataManager.unitData_Friend[i].uniqueID == unitData.uniqueID)
				{
					DataManager.unitData_Friend[i] = unitData;
					isExist = true;
					break;
				}
			}
			if(!isExist)DataManager.unitData_Friend.Add( unitData );
			//[TEMP]Update Customization_Friend.
			if(UICustomize.main!=null)UICustomize.main.groupListSelectProcess();
		}else if(groupId == 410)
		{
			DataStateUnit unitData = JsonUtility.FromJson<DataStateUnit>( msg["unit"].ToString() );
			bool isExist = false;
			for(int i=0;i<DataManager.unitData_Guild.Count;i++)
			{
				if(DataManager.unitData_Guild[i].uniqueID == unitData.uniqueID)
				{
					DataManager.unitData_Guild[i] = unitData;
					isExist = true;
					break;
				}
			}
			if(!isExist)DataManager.unitData_Guild.Add( unitData );
			//[TEMP]Update Customization_Guild.
			if(UICustomize.main!=null)UICustomize.main.groupListSelectProcess();
		}
	}

	public void recSetEquipment(int charSlot, int index, int uid, int baseid)
	{
		// Shared by the guest path and the server success path. Both the item uid and its base id
		// are stored at the same index, and the UI refresh runs even when the slot holds no
		// character.
		if(DataManager.dataAccount.dataCharacters[charSlot]!=null)
		{
			DataManager.dataAccount.dataCharacters[charSlot].equipmentSet[index] = uid;
			DataManager.dataAccount.dataCharacters[charSlot].equipmentSetBase[index] = baseid;
		}
		UICustomize.main.recSetEquipment_UIUpdate(baseid);
	}
	public void recSetItem(int charSlot, int itemId)
	{
		// Stores the single item selection for the character and refreshes the UI with the same
		// itemId.
		if(DataManager.dataAccount.dataCharacters[charSlot]!=null)
		{
			DataManager.dataAccount.dataCharacters[charSlot].itemSet = itemId;
		}
		UICustomize.main.recSetItem_UIUpdate(itemId);
	}
	public void recSetActiveSkill(int charSlot, int index, int skillId)
	{
		// Writes the skill into the active skill array at the given index.
		if(DataManager.dataAccount.dataCharacters[charSlot]!=null)
		{
			DataManager.dataAccount.dataCharacters[charSlot].skillActiveSet[index] = skillId;
		}
		UICustomize.main.recSetActiveSkill_UIUpdate(index, skillId);
	}
	public void recSetPassiveSkill(int charSlot, int index, int skillId)
	{
		// Writes the skill into the passive skill array at the given index.
		if(DataManager.dataAccount.dataCharacters[charSlot]!=null)
		{
			DataManager.dataAccount.dataCharacters[charSlot].skillPassiveSet[index] = skillId;
		}
		UICustomize.main.recSetPassiveSkill_UIUpdate(index, skillId);
	}
	public void recSetMercenaryActiveSkill(int charSlot, int skillId)
	{
		// The mercenary holds a single active skill value rather than an array.
		if(DataManager.dataAccount.dataCharacters[charSlot]!=null)
		{
			DataManager.dataAccount.dataCharacters[charSlot].mercSkillActiveSet = skillId;
		}
		UICustomize.main.recSetMercenaryActiveSkill_UIUpdate(skillId);
	}
	public void recSetMercenaryPassiveSkill(int charSlot, int skillId)
	{
		// The mercenary holds a single passive skill value rather than an array.
		if(DataManager.dataAccount.dataCharacters[charSlot]!=null)
		{
			DataManager.dataAccount.dataCharacters[charSlot].mercSkillPassiveSet = skillId;
		}
		UICustomize.main.recSetMercenaryPassiveSkill_UIUpdate(skillId);
	}
	public void recUpgradeSkill(int skillId, int lv)
	{
		// lv of -1 marks a failed upgrade roll. Otherwise the level is set on the current
		// character's skill with a matching id, if that skill exists, and the UI is told of
		// success.
		if(lv!=-1)
		{
			DataStateCharacter chaData = DataManager.dataAccount.getCurrentCharacter();
			DataStateSkill ds = chaData.dataSkill.Find(a=>a.id==skillId);
			if(ds!=null)ds.lv = lv;
			UICustomize.main.recUpgradeSkill_UIUpdate(skillId);
		}else{
			UICustomize.main.recUpgradeSkillFail_UIUpdate(skillId);
		}
	}
	public void recUpdateStaminaGuest(int charSlot,int eventId,int paramId)
	{
		DataStateCharacter chaData = DataManager.dataAccount.getCurrentCharacter();
		// Stamina is first brought up to date with UpdateCharacterStamina before this event
		// changes it; eventId 0 does nothing further.
		DataManager.UpdateCharacterStamina(chaData, false);
		if(eventId==0)
		{
			//ingame start battle timer pass
		}else if(eventId==1)
		{
			//ingame item usage
			bool targetUsableFound = false;
			// For eventId 1, paramId is the item's index in dataItemUsable, not its id.
			DataStateItemUsable curIUS = DataManager.dataAccount.dataItemUsable[paramId];
			DataBaseItemUsable ds = DataBase.AccessData<DataBaseItemUsable>(curIUS.id);
			int staminaRecover = 0;
			for(int i=0;i<ds.effects.Count;i++)
			{
				// The break stops at the first StaminaRecovery effect, so only that effect's value
				// is added.
				if(ds.effects[i].effectType == DataBaseItemUsable.Effect.Types.StaminaRecovery)
				{
					staminaRecover += (int)ds.effects[i].value;
					targetUsableFound = true;
					break;
				}
			}
			if(targetUsableFound)
			{
				chaData.stv += staminaRecover;
				// A stack of one or less is removed, which shifts every later index down by one; a
				// larger stack just loses one from quan.
				if(curIUS.quan <= 1)
				{
					DataManager.dataAccount.dataItemUsable.RemoveAt(paramId);
				}else{
					DataManager.dataAccount.dataItemUsable[paramId].quan--;
				}
				if(UICustomize.main!=null)UICustomize.main.recDeleteItemUsable_UIUpdate_Inven();

				if(UICustomize.main!=null)UINotice.Open( UICustomize.main.canvas, "Notice", "Increase stamina to " + chaData.stv, this, new bool[] {true, false, false}, new string[] {"OK", "", ""}, new string[] {"", "", ""}, new object[3] );
			}
		}else if(eventId==10)
		{
			// eventId 10 charges the battle stamina cost from ConfigBattle.
			chaData.stv -= ConfigBattle.GetData().costStamina;
		}
		// Stamina is clamped at zero after every event: stv 3 minus a cost of 5 gives -2, stored
		// as 0.
		if(chaData.stv < 0)chaData.stv = 0;
	}
	public void recUpdateStaminaComplete(string data)
	{
		// The server's stv and stt replace the current character's values outright. When the reply
		// also carries an "item" list, the whole usable inventory is replaced from it and a notice
		// shows the new stamina.
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		DataStateCharacter chaData = DataManager.dataAccount.getCurrentCharacter();
		chaData.stv = System.Convert.ToInt32(msg["stv"]);
		chaData.stt = System.Convert.ToInt32( msg["stt"] );
		if(msg.ContainsKey("item"))
		{
			DataManager.dataAccount.dataItemUsable = JsonUtility.FromJson<DataManager.DataSet<DataStateItemUsable>>(msg["item"].ToString()).data;
			if(UICustomize.main!=null)UICustomize.main.recDeleteItemUsable_UIUpdate_Inven();
			UINotice.Open( UICustomize.main.canvas, "Notice", "Increase stamina to " + chaData.stv, this, new bool[] {true, false, false}, new string[] {"OK", "", ""}, new string[] {"", "", ""}, new object[3] );
		}
	}
	/// <summary>
	/// Server failure changes no local stamina data.
	/// </summary>
	public void recUpdateStaminaFail()
	{

	}
	public void recADSBoostGuest(int action)
	{
		DataStateCharacter chaData = DataManager.dataAccount.getCurrentCharacter();
		// Action 1 turns the boost on. Action 0 turns it off and moves boostIndex to the next of
		// 0, 1 and 2, wrapping 2 back to 0. Other action values change nothing but still refresh
		// the UI with false.
		if(action==1)
		{
			chaData.boostState = 1;
		}
		else if(action==0)
		{
			chaData.boostState = 0;
			chaData.boostIndex ++;
			if(chaData.boostIndex > 2)chaData.boostIndex = 0;
		}
		if(UILobby.main!=null)UILobby.main.battleUpdateBoostStatusUI(action == 1);
	}
	public void recADSBoost(string data)
	{
		// The server's "state" and "index" overwrite the current character's boost fields, and the
		// reply's "action" picks the UI state; with no current character nothing happens.
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		DataStateCharacter chaData = DataManager.dataAccount.getCurrentCharacter();
		if(chaData!=null)
		{
			Debug.Log(data);
			int action = System.Convert.ToInt32(msg["action"]);
			chaData.boostState = System.Convert.ToInt32(msg["state"]);
			chaData.boostIndex = System.Convert.ToInt32(msg["index"]);
			if(UILobby.main!=null)UILobby.main.battleUpdateBoostStatusUI(action == 1);
		}
	}
	#region Delete Item
	public void reqDeleteItemUsable(int baseId, int quantity)
	{
		// Guests remove locally and save; other accounts ask the server under lock tag 200 and
		// receive a "baseId,quantity" text reply.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)
		{
			recDeleteItemUsable(baseId, quantity);
			DataManager.SaveGuestData();
		}else{
			Request( //Requset数据
				"Delete Item Usable", //标题
				"/AccountManager", //访问服务器
				200, //标记（用于锁定界面）
				(data)=>recDeleteItemUsable(data), //接收方法
				null, //错误方法
				true, //发送设备ID
				"mode","delItemUse","baseId",baseId+"","quantity",quantity+"" //参数组
			);
		}
	}
	public void reqDeleteItemUsableByQuantity(int baseId, int quantity)
	{
		// Guests consume across stacks locally; other accounts ask under lock tag 201 and receive
		// account JSON in return.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)
		{
			recDeleteItemUsableByQuantityGuest(baseId, quantity);
			DataManager.SaveGuestData();
		}else{
			Request( //Requset数据
				"Delete Item Usable by Quantity", //标题
				"/AccountManager", //访问服务器
				201, //标记（用于锁定界面）
				(data)=>recDeleteItemUsableByQuantity(data), //接收方法
				null, //错误方法
				true, //发送设备ID
				"mode","delItemUseQuan","baseId",baseId+"","quantity",quantity+"" //参数组
			);
		}
	}
	public void reqDeleteItemEquipment(int uniqueId)
	{
		// Guests remove locally; other accounts ask under lock tag 203 and receive the removed uid
		// as plain text.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)
		{
			recDeleteItemEquipment(uniqueId);
			DataManager.SaveGuestData();
		}else{
			Request( //Requset数据
				"Delete Item Equipment", //标题
				"/AccountManager", //访问服务器
				203, //标记（用于锁定界面）
				(data)=>recDeleteItemEquipment(data), //接收方法
				null, //错误方法
				true, //发送设备ID
				"mode","delItemEquip","uniqueId",uniqueId+"" //参数组
			);
		}
	}

	public void recDeleteItemUsable(string data)
	{
		// The reply is plain text, not JSON: "5,2" becomes baseId 5 and quantity 2.
		string[] strs = data.Split(',');
		recDeleteItemUsable(System.Convert.ToInt32(strs[0]),System.Convert.ToInt32(strs[1]));
	}
	public void recDeleteItemUsable(int baseId, int quantity)
	{
		// Removes the first entry whose id and quan both match exactly. The entry must exist,
		// since FindIndex returns -1 when none matches and RemoveAt(-1) throws. The Status screen
		// gets its own refresh, and every other lobby mode uses the inventory refresh.
		DataManager.dataAccount.dataItemUsable.RemoveAt( DataManager.dataAccount.dataItemUsable.FindIndex(u=>u.id==baseId&&u.quan==quantity) );
		if(UILobby.mode == UILobby.Modes.Status)
		{
			UICustomize.main.recDeleteItemUsable_UIUpdate_Status();
		}else{
			UICustomize.main.recDeleteItemUsable_UIUpdate_Inven();
		}
	}
	public void recDeleteItemUsableByQuantity(string data)
	{
		// The reply is parsed as a whole DataStateAccount, but only its usable item list is copied
		// into the local account.
		DataStateAccount dataAccount = JsonUtility.FromJson<DataStateAccount>(data);
		DataManager.dataAccount.dataItemUsable = dataAccount.dataItemUsable;
		if(UICustomize.main != null)
		{
			if(UILobby.mode == UILobby.Modes.Status)
			{
				UICustomize.main.recDeleteItemUsable_UIUpdate_Status();
			}else{
				UICustomize.main.recDeleteItemUsable_UIUpdate_Inven();
			}
		}
	}
	public void recDeleteItemUsableByQuantityGuest(int baseId, int quantity)
	{
		// Consumes quantity across stacks of the same id, first stack first. With stacks of 3 and
		// 5 and a quantity of 4, the first stack is removed (1 still owed) and the second drops to
		// 4.
		int tempQuan = quantity;
		while(tempQuan>0)
		{
			DataStateItemUsable targetData = DataManager.dataAccount.dataItemUsable.Find(u=>u.id == baseId);
			// When no stack with this id is left, the method returns early without the UI refresh
			// below.
			if(targetData==null)
			{
				if(tempQuan>0)tempQuan = 0;
				return;
			}else{
				if(tempQuan>=targetData.quan)
				{
					tempQuan -= targetData.quan;
					DataManager.dataAccount.dataItemUsable.Remove( targetData );
				}else{
					targetData.quan -= tempQuan;
					tempQuan = 0;
				}
			}
		}
		if(UICustomize.main != null)
		{
			if(UILobby.mode == UILobby.Modes.Status)
			{
				UICustomize.main.recDeleteItemUsable_UIUpdate_Status();
			}else{
				UICustomize.main.recDeleteItemUsable_UIUpdate_Inven();
			}
		}
	}
	public void recDeleteItemEquipment(string data)
	{
		// The reply body is just the uid as text.
		recDeleteItemEquipment(System.Convert.ToInt32(data));
	}
	public void recDeleteItemEquipment(int uniqueId)
	{
		// The entry with this uid must exist, since a -1 from FindIndex makes RemoveAt throw; the
		// refresh is chosen by lobby mode as for usable items.
		DataManager.dataAccount.dataItemEquipment.RemoveAt( DataManager.dataAccount.dataItemEquipment.FindIndex(e=>e.uid==uniqueId) );
		if(UILobby.mode == UILobby.Modes.Status)
		{
			UICustomize.main.recDeleteItemEquipment_UIUpdate_Status();
		}else{
			UICustomize.main.recDeleteItemEquipment_UIUpdate_Inven();
		}
	}
	#endregion
	#region Upgrade Equipment
	public void reqEquipmentUpgrade(int chaSlot, int uniqueId)
	{
		// Guests roll the upgrade locally and save; other accounts ask under lock tag 300, and the
		// server's reply carries the outcome.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)
		{
			recEquipmentUpgrade_Guest(uniqueId);
			DataManager.SaveGuestData();
		}else{
			Request( //Requset数据
				"Upgrade Equipment", //标题
				"/AccountManager", //访问服务器
				300, //标记（用于锁定界面）
				(data)=>recEquipmentUpgrade(data), //接收方法
				null, //错误方法
				true, //发送设备ID
				"mode","upEquip","chaSlot",chaSlot+"","uid",uniqueId+"" //参数组
			);
		}
	}
	public void recEquipmentUpgrade_Guest(int uniqueId)
	{
		DataStateItemEquipment itemData = DataManager.dataAccount.getItemEquipment(uniqueId);
		DataBaseItemEquipment baseData = DataBase.AccessData<DataBaseItemEquipment>(itemData.id);
		ConfigUpgrade configData = ConfigUpgrade.GetData();
		// The cost depends on the item's base type and its current upgrade count uc; too little
		// beru returns with nothing changed and no UI call.
		int beru = ConfigUpgrade.getUpgradeBeruCost(baseData.type, itemData.uc);
		if(DataManager.dataAccount.beru < beru)
		{
			return;
		}
		//Process Upgrade
		bool success = false;
		int ucPrevious = itemData.uc;
		// At or above maxUpgrade no roll is made and success stays false, yet the code below still
		// deducts beru and rerolls the stats. Below it, chance is indexed by the count before the
		// increment.
		if(itemData.uc<configData.maxUpgrade)success = Random.Range(0, 100) < configData.chance[itemData.uc];
		if(success)itemData.uc++;
		DataManager.dataAccount.beru -= beru;
		// Each previous upgrade count owns four consecutive table entries (min and max for two
		// stats): a ucPrevious of 2 reads entries 8 to 11.
		int indexSwitch = ucPrevious * 4;
		//Change UP result to lose data.
		if((int)baseData.type < 50)
		{
			// Random.Range with ints excludes its maximum, so the +1 makes the table's upper value
			// reachable.
			itemData.up[1] = Random.Range(configData.prmvWeapon[indexSwitch]   ,configData.prmvWeapon[indexSwitch+1]+1);
			itemData.up[3] = Random.Range(configData.prmvWeapon[indexSwitch+2] ,configData.prmvWeapon[indexSwitch+3]+1);
		}else if((int)baseData.type < 70)
		{
			itemData.up[0] = Random.Range(configData.prmvArmor[indexSwitch]    ,configData.prmvArmor[indexSwitch+1]+1);
			itemData.up[2] = Random.Range(configData.prmvArmor[indexSwitch+2]  ,configData.prmvArmor[indexSwitch+3]+1);
		}else if(baseData.type == DataBaseItemEquipment.Types.Headgear)
		{
			itemData.up[0] = Random.Range(configData.prmvHeadgear[indexSwitch] ,configData.prmvHeadgear[indexSwitch+1]+1);
			itemData.up[2] = Random.Range(configData.prmvHeadgear[indexSwitch+2] ,configData.prmvHeadgear[indexSwitch+3]+1);
		}else if((int)baseData.type > 79)
		{
			itemData.up[1] = Random.Range(configData.prmvAccessory[indexSwitch],configData.prmvAccessory[indexSwitch+1]+1);
			itemData.up[3] = Random.Range(configData.prmvAccessory[indexSwitch+2],configData.prmvAccessory[indexSwitch+3]+1);
		}
		UICustomize.main.recUpgradeUP_Result(success);
	}
	public void recEquipmentUpgrade(string data)
	{
		if(data!=null)
		{
			// The reply doubles as a DataStateAccount: every returned item replaces the local item
			// with the same uid, and returned items with no local match are dropped.
			DataStateAccount tmpAcc = JsonUtility.FromJson<DataStateAccount>(data);
			if(tmpAcc.dataItemEquipment.Count>0)
			{
				for(int i=0;i<tmpAcc.dataItemEquipment.Count;i++)
				{
					for(int k=0;k<DataManager.dataAccount.dataItemEquipment.Count;k++)
					{
						if(DataManager.dataAccount.dataItemEquipment[k].uid == tmpAcc.dataItemEquipment[i].uid)
						{
							DataManager.dataAccount.dataItemEquipment[k] = tmpAcc.dataItemEquipment[i];
						}
					}
				}
			}
			if(DataManager.dataAccount.beru != tmpAcc.beru)DataManager.dataAccount.beru = tmpAcc.beru;
			System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
			// The same body is also decoded as a raw table for the optional quest list,
			// quest-complete notices (appended, not replaced) and "success", where "1" means the
			// upgrade took.
			if(msg.ContainsKey("quest"))
			{
				DataManager.dataAccount.getCurrentCharacter().dataQuests = JsonUtility.FromJson<DataManager.DataSet<DataStateQuest>>(msg["quest"].ToString()).data;
			}
			if(msg.ContainsKey("questInfo"))
			{
				DataManager.questCompleteNotices.AddRange( JsonUtility.FromJson<DataManager.DataSet<DataManager.QuestCompleteNotice>>(msg["questInfo"].ToString()).data );
			}
			if(msg.ContainsKey("success"))
			{
				UICustomize.main.recUpgradeUP_Result( msg["success"].ToString() == "1");
			}
		}
	}
	#endregion
	#region Friend
	public void reqFriendList()
	{
		// Guests have no friend list; every Friend request below returns at once for them.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)return;
		Request( //Requset数据
			"Friend List", //标题
			"/FriendManager", //访问服务器
			400, //标记（用于锁定界面）
			(data)=>recFriendList(data), //接收方法
			null, //错误方法
			true, //发送设备ID
			"mode","getAll" //参数组
		);
	}
	public void reqFriendRequest(string targetId)
	{
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)return;
		Request( //Requset数据
			"Friend Request", //标题
			"/FriendManager", //访问服务器
			401, //标记（用于锁定界面）
			(data)=>recFriendRequest(data), //接收方法
			null, //错误方法
			true, //发送设备ID
			"mode","request",
			"targetId",targetId//参数组
		);
	}
	public void reqFriendAccept(string targetId,int mailId)
	{
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)return;
		Request( //Requset数据
			"Friend Accept", //标题
			"/FriendManager", //访问服务器
			402, //标记（用于锁定界面）
			(data)=>recFriendAccept(data), //接收方法
			null, //错误方法
			true, //发送设备ID
			"mode","accept",
			"targetId",targetId,//参数组
			"mailId",mailId+""//参数组
		);
	}
	public void reqFriendRemove(string targetId)
	{
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)return;
		Request( //Requset数据
			"Friend Remove", //标题
			"/FriendManager", //访问服务器
			403, //标记（用于锁定界面）
			(data)=>recFriendRemove(data), //接收方法
			null, //错误方法
			true, //发送设备ID
			"mode","remove",
			"targetId",targetId//参数组
		);
	}

	public void recFriendList(string data)
	{
		// "friend" is an array of JSON strings, each parsed separately into a DataStateFriend; the
		// built list replaces the old one.
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		System.Collections.ArrayList list = msg["friend"] as System.Collections.ArrayList;
		List<DataStateFriend> recList = new List<DataStateFriend>();
		for(int i=0;i<list.Count;i++)
		{
			recList.Add( JsonUtility.FromJson<DataStateFriend>(list[i] as string) );
		}
		DataManager.dataAccount.dataFriend = recList;
	}
	public void recFriendRequest(string data)
	{
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		if(msg.ContainsKey("success"))
		{
			Debug.Log(msg["msg"]);
		}
		if(msg.ContainsKey("data"))
		{
			// JsonUtility cannot parse a top-level JSON array, so the array text is wrapped as
			// {"data":...} and read through the DataSet wrapper.
			DataManager.dataAccount.dataFriend = JsonUtility.FromJson<DataManager.DataSet<DataStateFriend>>( "{\"data\":" + (msg["data"] as string) + "}" ).data;
		}
		if(UICustomize.main!=null)UICustomize.main.recFriendRequest_UIUpdate();
	}
	public void recFriendAccept(string data)
	{
		// The new friend is built from the reply's ID and nickName and appended. The invitation
		// mail named by "mailId" is removed, and then both the mail and friend views refresh.
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		DataStateFriend friend = new DataStateFriend();
		friend.ID = System.Convert.ToInt32(msg["ID"]);
		friend.nickName = msg["nickName"].ToString();
		DataManager.dataAccount.dataFriend.Add(friend);
		if(msg.ContainsKey("mailId"))
		{
			int mailId = System.Convert.ToInt32(msg["mailId"]);
			DataManager.dataAccount.dataMails.RemoveAll(m=>m.id==mailId);
		}
		//UI Update
		if(UICustomize.main!=null)
		{
			UICustomize.main.mailUpdateUI();
			UICustomize.main.recFriendAccept_UIUpdate();
		}
	}
	public void recFriendRemove(string data)
	{
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		if(msg.ContainsKey("success") && msg.ContainsKey("targetId"))
		{
			// targetId is read as a long and every friend with that ID is removed; the UI
			// refreshes even when the reply lacks "success".
			long targetId = System.Convert.ToInt64( msg["targetId"] );
			DataManager.dataAccount.dataFriend.RemoveAll(friend=>friend.ID==targetId);
		}
		if(UICustomize.main!=null)UICustomize.main.recFriendRemove_UIUpdate();
	}
	#endregion
	#region Guild
	public void reqGuildData()
	{
		// Guests have no guild; every Guild request below returns at once for them.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)return;
		Request( //Requset数据
			"Guild Data", //标题
			"/GuildManager", //访问服务器
			410, //标记（用于锁定界面）
			(data)=>recGuildData(data), //接收方法
			null, //错误方法
			true, //发送设备ID
			"mode","getData" //参数组
		);
	}
	public void reqGuildCreate(string name)
	{
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)return;
		Request( //Requset数据
			"Guild Create", //标题
			"/GuildManager", //访问服务器
			411, //标记（用于锁定界面）
			(data)=>recGuildCreate(data), //接收方法
			null, //错误方法
			true, //发送设备ID
			"mode","create","name",name//参数组
		);
	}
	public void reqGuildInvite(string targetId)
	{
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)return;
		Request( //Requset数据
			"Guild Invite", //标题
			"/GuildManager", //访问服务器
			412, //标记（用于锁定界面）
			(data)=>recGuildInvite(data), //接收方法
			null, //错误方法
			true, //发送设备ID
			"mode","invite","targetId",targetId+"" //参数组
		);
	}
	public void reqGuildAccept(int guilId,int mailId)
	{
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)return;
		Request( //Requset数据
			"Guild Accept", //标题
			"/GuildManager", //访问服务器
			413, //标记（用于锁定界面）
			(data)=>recGuildAccept(data), //接收方法
			null, //错误方法
			true, //发送设备ID
			"mode","accept",
			"guilId",guilId+"",//参数组
			"mailId",mailId+""//参数组
		);
	}
	public void reqGuildKick(string targetId)
	{
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)return;
		Request( //Requset数据
			"Guild Kick", //标题
			"/GuildManager", //访问服务器
			414, //标记（用于锁定界面）
			(data)=>recGuildKick(data), //接收方法
			null, //错误方法
			true, //发送设备ID
			"mode","kick",
			"targetId",targetId+""//参数组
		);
	}
	public void reqGuildLeave()
	{
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)return;
		Request( //Requset数据
			"Guild Leave", //标题
			"/GuildManager", //访问服务器
			415, //标记（用于锁定界面）
			(data)=>recGuildLeave(data), //接收方法
			null, //错误方法
			true, //发送设备ID
			"mode","leave"//参数组
		);
	}
	public void reqGuildPromote(string targetId)
	{
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)return;
		Request( //Requset数据
			"Guild Promote", //标题
			"/GuildManager", //访问服务器
			416, //标记（用于锁定界面）
			(data)=>recGuildPromote(data), //接收方法
			null, //错误方法
			true, //发送设备ID
			"mode","promote",
			"targetId",targetId+""//参数组
		);
	}
	public void recGuildData(string data)
	{
		// The reply's "data" object replaces the whole local guild record.
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		DataManager.dataAccount.dataGuild = JsonUtility.FromJson<DataStateGuild>( msg["data"].ToString() );
		if(UICustomize.main!=null)UICustomize.main.recGuildInfo_UIUpdate();
	}
	public void recGuildCreate(string data)
	{
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		if(msg.ContainsKey("success"))
		{
			// Creation may charge token and beru, so both are overwritten when present, and a
			// fresh guild fetch follows. A "nameInvalid" result shows its notice, and other
			// results are ignored.
			if(msg.ContainsKey("token"))DataManager.dataAccount.token = System.Convert.ToInt32(msg["token"]);
			if(msg.ContainsKey("beru"))DataManager.dataAccount.beru = System.Convert.ToInt32(msg["beru"]);
			reqGuildData();
			if(UICustomize.main!=null)UICustomize.main.recGuildCreate_UIUpdate();
		}else if(msg.ContainsKey("result"))
		{
			if(msg["result"].ToString()=="nameInvalid")
			{
				if(UICustomize.main!=null)UICustomize.main.recGuildCreateNameInvalid_UIUpdate();
			}
		}
	}
	public void recGuildInvite(string data)
	{
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		if(msg.ContainsKey("data"))
		{
			// When present, the reply's guild record replaces the local one; the invite UI
			// refreshes in either case.
			DataManager.dataAccount.dataGuild = JsonUtility.FromJson<DataStateGuild>( msg["data"] as string );
		}
		if(UICustomize.main!=null)UICustomize.main.recGuildInvite_UIUpdate();
	}
	public void recGuildAccept(string data)
	{
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		// The accepted invitation mail is removed, then the guild is refetched, since the reply
		// carries no guild data.
		if(msg.ContainsKey("mailId"))
		{
			int mailId = System.Convert.ToInt32(msg["mailId"]);
			DataManager.dataAccount.dataMails.RemoveAll(mail=>mail.id==mailId);
		}
		reqGuildData();
		if(UICustomize.main!=null)
		{
			UICustomize.main.mailUpdateUI();
			UICustomize.main.recGuildAccept_UIUpdate();
		}
	}
	public void recGuildKick(string data)
	{
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		if(msg.ContainsKey("targetId"))
		{
			// Every member whose ID equals the kicked target is removed from the local member
			// list.
			long target = System.Convert.ToInt64(msg["targetId"]);
			DataManager.dataAccount.dataGuild.guildMember.RemoveAll(m=>m.ID==target);
		}
		if(UICustomize.main!=null)UICustomize.main.recGuildKick_UIUpdate();
	}
	public void recGuildLeave(string data)
	{
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		if(msg.ContainsKey("success"))
		{
			// Leaving resets the guild to a fresh empty DataStateGuild.
			DataManager.dataAccount.dataGuild = new DataStateGuild();
		}
		if(UICustomize.main!=null)UICustomize.main.recGuildLeave_UIUpdate();
	}
	public void recGuildPromote(string data)
	{
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		if(msg.ContainsKey("leader"))
		{
			// Only the leader ID changes; other member data stays as it was.
			DataManager.dataAccount.dataGuild.guildLeader = System.Convert.ToInt64(msg["leader"]);
		}
		if(UICustomize.main!=null)UICustomize.main.recGuildPromote_UIUpdate();
	}
	#endregion
	#region Shop
	public void reqShopData()
	{
		// Unlike the Buy call, this has no guest check, so guests can load the shop; a failure
		// calls the empty recShopDataFail.
		Request( //Requset数据
			"Shop Data", //标题
			"/ShopManager", //访问服务器
			500, //标记（用于锁定界面）
			(data)=>recShopData(data), //接收方法
			()=>recShopDataFail(), //错误方法
			true, //发送设备ID
			"mode","getData"
		);
	}
	public void reqShopBuyItem(string store, int productType, string productKey, int payMethod)
	{
		// Guests cannot buy; the call returns before any request.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)return;
		Request( //Requset数据
			"Shop Buy Item", //标题
			"/ShopManager", //访问服务器
			501, //标记（用于锁定界面）
			(data)=>recShopBuyItem(data), //接收方法
			()=>recShopBuyItemFail(), //错误方法
			true, //发送设备ID
			"mode","buyItem","store",store,
				"productType",productType+"",
				"productKey",productKey,
				"payMethod",payMethod+""
		);
	}
	public void recShopData(string data)
	{
		// Each section of the reply is optional and passed to PremiumShop as raw JSON text;
		// initialized is set true even when some sections are missing.
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		if(msg.ContainsKey("item"))PremiumShop.initAllItem(msg["item"].ToString());
		if(msg.ContainsKey("bundle"))PremiumShop.initAllBundle(msg["bundle"].ToString());
		if(msg.ContainsKey("store0"))PremiumShop.initStoreCurrency(msg["store0"].ToString());
		if(msg.ContainsKey("store1"))PremiumShop.initStoreAvatar(msg["store1"].ToString());
		if(msg.ContainsKey("store2"))PremiumShop.initStoreItem(msg["store2"].ToString());
		if(msg.ContainsKey("store3"))PremiumShop.initStoreBooster(msg["store3"].ToString());

		if(msg.ContainsKey("label"))PremiumShop.updateProductLabel(msg["label"].ToString());
		if(msg.ContainsKey("sale"))PremiumShop.updateProductSale(msg["sale"].ToString());

		if(msg.ContainsKey("config"))StoreManager.main.InitializeStore(JsonUtility.FromJson<ConfigStore>(msg["config"].ToString()));

		PremiumShop.initialized = true;
	}
	public void recShopDataFail()
	{
	}
	public void recShopBuyItem(string data)
	{
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		if(msg.ContainsKey("event"))
		{
			// Event 0 means not enough currency and only shows a notice; event 1 applies the
			// purchase. Any other event, or none, changes nothing.
			int evt = System.Convert.ToInt32(msg["event"]);
			if(evt == 0)
			{
				//no enough currency
				UINotice.Open( UICustomize.main.canvas, "Notice", "You don't have enough currency to purchse this item.", this, new bool[] {true, false, false}, new string[] {"OK", "", ""}, new string[] {"", "", ""}, new object[3] );
			}else if(evt == 1)
			{
				//purchse complete system.
				DataManager.dataAccount.token = System.Convert.ToInt32(msg["token"]);
				DataManager.dataAccount.beru = System.Convert.ToInt32(msg["beru"]);
				if(msg.ContainsKey("mail"))DataManager.dataAccount.dataMails.Add( JsonUtility.FromJson<DataStateMail>(msg["mail"].ToString()) );
				if(msg.ContainsKey("invenSlot"))
				{
					DataManager.dataAccount.inventorySlot = System.Convert.ToInt32(msg["invenSlot"]);
					if(UICustomize.main!=null)
					{
						// The shop tab value picks which inventory view to refresh after the slot
						// count changes: 0 usable items, 1 equipment.
						if(UILobby.modeTabs[1] == 0)
						{
							UICustomize.main.recDeleteItemUsable_UIUpdate_Inven();
						}else if(UILobby.modeTabs[1] == 1)
						{
							UICustomize.main.recDeleteItemEquipment_UIUpdate_Inven();
						}
					}
				}

				if(msg.ContainsKey("character"))
				{
					// A bought character slot replaces the whole character list, and chaSlotTotal
					// is reset to the new list's count.
					DataManager.dataAccount.dataCharacters = JsonUtility.FromJson<DataManager.DataSet<DataStateCharacter>>(msg["character"].ToString()).data;
					DataManager.dataAccount.chaSlotTotal = DataManager.dataAccount.dataCharacters.Count;
					if(UICharacterManager.main!=null)UICharacterManager.main.StartCoroutine(UICharacterManager.main.updateSelectScreen_Process(true));
				}
				// During play, bought boosters are applied at once, each raising
				// battleProgress.useBooster by one. The play screen takes precedence over the
				// customise screen for the notice.
				if(UIPlay.main!=null)
				{
					if(msg.ContainsKey("booster"))
					{
						DataManager.DataSet<DataStateItemUsable> list = JsonUtility.FromJson<DataManager.DataSet<DataStateItemUsable>>(msg["booster"].ToString());
						List<int> boosterUsed = new List<int>();
						for(int i=0;i<list.data.Count;i++)
						{
							boosterUsed.Add(list.data[i].id);
							DataManager.battleProgress.useBooster++;
						}
						DataManager.characterBattleParameter.applyBooster(boosterUsed.ToArray());
					}
					UIPlay.main.shopInfoUpdate();
					UINotice.Open( UIPlay.main.mainCanvas, "Notice", "Item purchase complete.", this, new bool[] {true, false, false}, new string[] {"OK", "", ""}, new string[] {"", "", ""}, new object[3] );
				}else if(UICustomize.main!=null)
				{
					if(msg.ContainsKey("mail"))
					{
						UINotice.Open( UICustomize.main.canvas, "Notice", "Item purchase complete, the item has been sent into your mailbox.", this, new bool[] {true, false, false}, new string[] {"OK", "", ""}, new string[] {"", "", ""}, new object[3] );
					}else{
						UINotice.Open( UICustomize.main.canvas, "Notice", "Item purchase complete", this, new bool[] {true, false, false}, new string[] {"OK", "", ""}, new string[] {"", "", ""}, new object[3] );
					}
				}
			}
		}
	}
	public void recShopBuyItemFail()
	{
		// The notice goes to the customise screen first, then the play screen; with neither open
		// nothing is shown.
		if(UICustomize.main!=null)
		{
			UINotice.Open( UICustomize.main.canvas, "Notice", "Transaction failed, please try again.", this, new bool[] {true, false, false}, new string[] {"OK", "", ""}, new string[] {"", "", ""}, new object[3] );
		}else if(UIPlay.main!=null)
		{
			UINotice.Open( UIPlay.main.mainCanvas, "Notice", "Transaction failed, please try again.", this, new bool[] {true, false, false}, new string[] {"OK", "", ""}, new string[] {"", "", ""}, new object[3] );
		}
	}
	#endregion
	#region Mail
	public void reqMailList()
	{
		// Guests keep mail only locally, so no list is fetched for them.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)return;
		Request( //Requset数据
			"Mail List", //标题
			"/MailManager", //访问服务器
			600, //标记（用于锁定界面）
			(data)=>recMailList(data), //接收方法
			null, //错误方法
			true, //发送设备ID
			"mode","getAll" //参数组
		);
	}
	public void reqMailRead(int mailId)
	{
		// Guests mark the mail read locally and save; other accounts send the mailId under lock
		// tag 601.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)
		{
			recMailRead_Guest(mailId);
			DataManager.SaveGuestData();
		}else{
			Request( //Requset数据
				"Mail Set Read", //标题
				"/MailManager", //访问服务器
				601, //标记（用于锁定界面）
				(data)=>recMailRead(data), //接收方法
				null, //错误方法
				true, //发送设备ID
				"mode","setRead",
				"mailId",mailId+""//参数组
			);
		}
	}
	public void reqMailGetAttach(int mailId)
	{
		// Guests merge attachments locally; other accounts ask the server under lock tag 602,
		// which may refuse for lack of inventory space.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)
		{
			recMailGetAttach_Guest(mailId);
			DataManager.SaveGuestData();
		}else{
			Request( //Requset数据
				"Mail Get Attach", //标题
				"/MailManager", //访问服务器
				602, //标记（用于锁定界面）
				(data)=>recMailGetAttach(data), //接收方法
				null, //错误方法
				true, //发送设备ID
				"mode","getAttach",
				"mailId",mailId+""//参数组
			);
		}
	}
	public void reqMailDelete(int mailId)
	{
		// Guests delete locally and save; other accounts ask under lock tag 603.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)
		{
			recMailDelete_Guest(mailId);
			DataManager.SaveGuestData();
		}else{
			Request( //Requset数据
				"Mail Delete", //标题
				"/MailManager", //访问服务器
				603, //标记（用于锁定界面）
				(data)=>recMailDelete(data), //接收方法
				null, //错误方法
				true, //发送设备ID
				"mode","delete",
				"mailId",mailId+""//参数组
			);
		}
	}

	public void recMailList(string data)
	{
		// "mail" is an array of JSON strings, each parsed into a DataStateMail; the new list
		// replaces the local one.
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		System.Collections.ArrayList list = msg["mail"] as System.Collections.ArrayList;
		List<DataStateMail> recList = new List<DataStateMail>();
		for(int i=0;i<list.Count;i++)
		{
			recList.Add( JsonUtility.FromJson<DataStateMail>(list[i] as string) );
		}
		DataManager.dataAccount.dataMails = recList;
	}
	public void recMailRead_Guest(int mailId)
	{
		// A mailId with no matching mail is ignored, but the UI still refreshes.
		DataStateMail dataMail = DataManager.dataAccount.dataMails.Find(m=>m.id==mailId);
		if(dataMail!=null)dataMail.read = true;
		if(UICustomize.main!=null)UICustomize.main.mailUpdateUI();
	}
	public void recMailRead(string data)
	{
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		// The reply names the mail that was marked read.
		int mailId = System.Convert.ToInt32(msg["mailId"]);
		DataStateMail dataMail = DataManager.dataAccount.dataMails.Find(m=>m.id==mailId);
		if(dataMail!=null)dataMail.read = true;
		if(UICustomize.main!=null)UICustomize.main.mailUpdateUI();
	}
	public void recMailGetAttach_Guest(int mailId)
	{
		DataStateAccount dateAccount = DataManager.dataAccount;
		DataStateMail dataMail = dateAccount.dataMails.Find(m=>m.id==mailId);
		if(dataMail!=null)
		{
			// Free space is total slots minus held usable and equipment entries: 30 slots with 12
			// usable and 10 equipment leave 8. The mail is merged and removed only if
			// CheckMergInventory accepts it; otherwise nothing changes and no message is shown.
			int blankSlots = dateAccount.inventorySlot - (dateAccount.dataItemUsable.Count + dateAccount.dataItemEquipment.Count);
			if(DataManager.CheckMergInventory(dateAccount.dataItemUsable,dateAccount.dataItemEquipment,dataMail.itemUsable,dataMail.itemEquipment, blankSlots))
			{
				DataManager.StartMergInventory(dateAccount.dataItemUsable,dateAccount.dataItemEquipment,dataMail.itemUsable,dataMail.itemEquipment);
				dateAccount.dataMails.RemoveAll(m=>m.id==mailId);
				if(UICustomize.main!=null)UICustomize.main.mailUpdateUI();
			}
		}
	}
	public void recMailGetAttach(string data)
	{
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		// Event 1 means the attachment was taken and event 2 means there is not enough inventory
		// space.
		int evt = System.Convert.ToInt32(msg["event"]);
		if(evt==1)
		{
			// The flags say which item lists the server changed; "data" is parsed only when at
			// least one is set.
			bool[] flags = new bool[] {
				(bool)msg["flagUse"],//Usable
				(bool)msg["flagEquip"],//Equipment
				};
			DataStateAccount acc = new DataStateAccount();
			if(flags[0]||flags[1])
			{
				Debug.Log(msg["data"].ToString());
				acc = JsonUtility.FromJson<DataStateAccount>( msg["data"].ToString() );
			}
			if(flags[0])
			{
				// A list is replaced only when it is non-empty, so an empty returned list keeps
				// the local one.
				if(acc.dataItemUsable.Count>0)DataManager.dataAccount.dataItemUsable = acc.dataItemUsable;
			}
			if(flags[1])
			{
				if(acc.dataItemEquipment.Count>0)DataManager.dataAccount.dataItemEquipment = acc.dataItemEquipment;
			}
			int mailId = System.Convert.ToInt32(msg["mailId"]);
			DataManager.dataAccount.dataMails.RemoveAll(m=>m.id==mailId);
			if(UICustomize.main!=null)UICustomize.main.mailUpdateUI();
		}else if(evt==2)
		{
			// "slot" is the number of free slots the attachment needs, shown to the player.
			int needSlot = System.Convert.ToInt32(msg["slot"]);
			if(UICustomize.main!=null)UICustomize.main.mailInfoShow("Your inventory slot is not enough.\nRequired "+needSlot+" empty slot");
		}
	}
	public void recMailDelete_Guest(int mailId)
	{
		// Removes every mail with this id and refreshes the mail view.
		DataManager.dataAccount.dataMails.RemoveAll(m=>m.id==mailId);
		if(UICustomize.main!=null)UICustomize.main.mailUpdateUI();
	}
	public void recMailDelete(string data)
	{
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		// The reply names the deleted mail, which is removed locally.
		int mailId = System.Convert.ToInt32(msg["mailId"]);
		DataManager.dataAccount.dataMails.RemoveAll(m=>m.id==mailId);
		if(UICustomize.main!=null)UICustomize.main.mailUpdateUI();
	}
	#endregion
	#region Quest
	public void reqQuestData(int chaSlot)
	{
		// Quests are server-only; guests return before any request.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)return;
		Request( //Requset数据
			"Quest Data", //标题
			"/QuestManager", //访问服务器
			700, //标记（用于锁定界面）
			(data)=>recQuestData(data), //接收方法
			null, //错误方法
			true, //发送设备ID
			"mode","getData","chaSlot",chaSlot.ToString() //参数组
		);
	}
	public void reqQuestUnlockCost()
	{
		// No guest check here; the reply sets DataManager.questUnlockCost.
		Request( //Requset数据
			"Quest Unlock Cost", //标题
			"/QuestManager", //访问服务器
			701, //标记（用于锁定界面）
			(data)=>recQuestUnlockCost(data), //接收方法
			null, //错误方法
			true, //发送设备ID
			"mode","unlockCost" //参数组
		);
	}
	public void reqUnlockQuest(int chaSlot, int questId)
	{
		// Guests cannot unlock quests; the reply updates the unlock count and token.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)return;
		Request( //Requset数据
			"Quest Unlock", //标题
			"/QuestManager", //访问服务器
			702, //标记（用于锁定界面）
			(data)=>recUnlockQuest(data), //接收方法
			null, //错误方法
			true, //发送设备ID
			"mode","unlockQuest","chaSlot",chaSlot.ToString(),"questId",questId.ToString() //参数组
		);
	}
	public void reqQuestBattleUpdate(int chaSlot, int useSkill, int useOverdrive, int useXceed, int useBooster)
	{
		// Sends the battle's skill, overdrive, xceed and booster counts so the server can update
		// quest progress.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)return;
		Request( //Requset数据
			"Quest Battle Update", //标题
			"/QuestManager", //访问服务器
			703, //标记（用于锁定界面）
			(data)=>recQuestBattleUpdate(data), //接收方法
			null, //错误方法
			true, //发送设备ID
			"mode","battleQuest","chaSlot",chaSlot.ToString(),"skill",useSkill.ToString(),"overdrive",useOverdrive.ToString(),"xceed",useXceed.ToString(),"booster",useBooster.ToString() //参数组
		);
	}

	public void recQuestData(string data)
	{
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		DataStateCharacter charData = DataManager.dataAccount.getCurrentCharacter();
		// Each field is optional. The quest list is parsed from the whole response body, whose
		// "data" field the DataSet wrapper reads.
		if(msg.ContainsKey("time"))charData.questTime = System.Convert.ToInt32(msg["time"]);
		if(msg.ContainsKey("unlock"))charData.questUnlock = System.Convert.ToInt32(msg["unlock"]);
		if(msg.ContainsKey("data"))charData.dataQuests = JsonUtility.FromJson<DataManager.DataSet<DataStateQuest>>(data).data;

		// The quest view rebuilds only when the lobby is in Profile mode with its tab 6 set to 0.
		if(UICustomize.main!=null && UILobby.mode == UILobby.Modes.Profile && UILobby.modeTabs[6] == 0)UICustomize.main.questInitialize();
	}
	public void recQuestUnlockCost(string data)
	{
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		// Stores the unlock price for the UI to read later.
		DataManager.questUnlockCost = System.Convert.ToInt32( msg["cost"] );
	}
	public void recUnlockQuest(string data)
	{
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		// Updates the unlock count and token when present, then rebuilds the quest view under the
		// same mode condition as recQuestData.
		if(msg.ContainsKey("unlock"))DataManager.dataAccount.getCurrentCharacter().questUnlock = System.Convert.ToInt32(msg["unlock"]);
		if(msg.ContainsKey("token"))DataManager.dataAccount.token = System.Convert.ToInt32(msg["token"]);
		
		if(UICustomize.main!=null && UILobby.mode == UILobby.Modes.Profile && UILobby.modeTabs[6] == 0)UICustomize.main.questInitialize();
	}
	public void recQuestBattleUpdate(string data)
	{
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		if(msg.ContainsKey("state"))
		{
			// Only state 1 applies the reply: quest list and beru replaced, and newly completed
			// quests appended to the notices.
			int state = System.Convert.ToInt32( msg["state"] );
			if(state == 1)
			{
				DataStateAccount dataAccount = DataManager.dataAccount;
				DataStateCharacter charData = dataAccount.getCurrentCharacter();
				charData.dataQuests = JsonUtility.FromJson<DataManager.DataSet<DataStateQuest>>(msg["quest"].ToString()).data;
				dataAccount.beru = System.Convert.ToInt32( msg["beru"] );
				List<DataManager.QuestCompleteNotice> questComplete = JsonUtility.FromJson<DataManager.DataSet<DataManager.QuestCompleteNotice>>(msg["complete"].ToString()).data;
				if(questComplete.Count>0)DataManager.questCompleteNotices.AddRange( questComplete );
			}
		}
	}
	#endregion
	#region Rank
	public void reqRankData()
	{
		Request( //Requset数据
			"Ranking Data", //标题
			"/Rank", //访问服务器
			800, //标记（用于锁定界面）
			(data)=>recRankData(data), //接收方法
			null, //错误方法
			true, //发送设备ID
			"mode","getData" //参数组
		);
	}

	public void recRankData(string data)
	{
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		// Both the solo and guild rankings are replaced from the reply.
		DataManager.rankSoloData = JsonUtility.FromJson<DataManager.RankSoloData>( msg["solo"].ToString() );
		DataManager.rankGuildData = JsonUtility.FromJson<DataManager.RankGuildData>( msg["guild"].ToString() );
	}
	#endregion
	#region Battle (1000s)
	public void reqBattleSaveData(int chaSlot, string data)
	{
		// Guests store the battle save locally; other accounts post it under lock tag 1000, and a
		// failure tells the play UI the save did not succeed.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)
		{
			recBattleSaveDataComplete_Guest(data);
			DataManager.SaveGuestData();
		}else{
			Request( //Requset数据
				"Battle Save", //标题
				"/Battle", //访问服务器
				1000, //标记（用于锁定界面）
				(data1)=>recBattleSaveDataComplete(data1), //接收方法
				()=>{recBattleSaveDataFail();}, //错误方法
				true, //发送设备ID
				"mode","save",
				"chaSlot",chaSlot+"",//参数组
				"data",data//参数组
			);
		}
	}
	public void reqBattleReward(int chaSlot, string data, int watchADS, int boostExp)
	{
		// No guest branch here: every account posts to /Battle, and recBattleRewardComplete
		// decides from the reply whether to apply the server's values or work out the reward
		// locally.
		Debug.Log(data);
		Request( //Requset数据
			"Battle Reward", //标题
			"/Battle", //访问服务器
			1001, //标记（用于锁定界面）
			(data1)=>recBattleRewardComplete(data1), //接收方法
			()=>{recBattleRewardFail();}, //错误方法
			true, //发送设备ID
			"mode","reward",
			"chaSlot",chaSlot+"",//参数组
			"data",data,//参数组
			"double",watchADS+"",//参数组
			"boostExp",boostExp+""//参数组
		);
	}
	public void reqBattleContinue()
	{
		// Guests pay for a continue locally; other accounts ask the server under lock tag 1002.
		if(DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)
		{
			recMissionContinue_Success_Guest();
			DataManager.SaveGuestData();
		}else{
			Request( //Requset数据
				"Battle Continue", //标题
				"/Battle", //访问服务器
				1002, //标记（用于锁定界面）
				(data)=>recMissionContinue_Success(data), //接收方法
				()=>recMissionContinue_Fail(), //错误方法
				true, //发送设备ID
				"mode","continue" //参数组
			);
		}
	}

	public void recBattleSaveDataComplete_Guest(string data)
	{
		// The guest save is parsed straight from the data that would have been sent.
		DataManager.dataAccount.getCurrentCharacter().saveBattle = JsonUtility.FromJson<DataManager.BattleSave>(data);
		if(UIPlay.main!=null)UIPlay.main.saveGameProcessResult(true);
	}
	public void recBattleSaveDataComplete(string data)
	{
		Debug.Log(data);
		// The server's reply holds the stored save, which replaces the current character's save.
		DataManager.dataAccount.getCurrentCharacter().saveBattle = JsonUtility.FromJson<DataManager.BattleSave>(data);
		if(UIPlay.main!=null)UIPlay.main.saveGameProcessResult(true);
	}
	public void recBattleSaveDataFail()
	{
		if(UIPlay.main!=null)UIPlay.main.saveGameProcessResult(false);
	}
	public void recBattleRewardComplete(string data)
	{
		System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
		// "result" holds JSON text for the battle outcome; its quest notices are queued before
		// either branch runs.
		DataManager.BattleResult result = JsonUtility.FromJson<DataManager.BattleResult>(msg["result"] as string);
		if(result.quest.Count>0)
		{
			DataManager.questCompleteNotices.AddRange( result.quest );
		}

		int ads = System.Convert.ToInt32(msg["double"]);
		// With "auth" the server's values are applied: level, exp, stamina, beru, battle record,
		// optional quests, rankings and guild score. Either branch then clears the battle save.
		if(msg.ContainsKey("auth"))
		{
			DataStateAccount dataAccount = DataManager.dataAccount;
			DataStateCharacter charData = dataAccount.getCurrentCharacter();
			charData.lv = System.Convert.ToInt32(msg["lv"]);
			charData.exp = System.Convert.ToInt32(msg["exp"]);
			charData.stv = System.Convert.ToInt32(msg["stv"]);
			charData.stt = System.Convert.ToInt32(msg["stt"]);
			dataAccount.beru = System.Convert.ToInt32(msg["beru"]);
			if(msg.ContainsKey("quest"))charData.dataQuests = JsonUtility.FromJson<DataManager.DataSet<DataStateQuest>>(msg["quest"].ToString()).data;
			charData.dataBattle = JsonUtility.FromJson<DataStateBattle>(msg["record"].ToString());
			charData.saveBattleClear();
			if(msg.ContainsKey("rankSolo"))DataManager.rankSoloData = JsonUtility.FromJson<DataManager.RankSoloData>( msg["rankSolo"].ToString() );
			if(msg.ContainsKey("rankGuild"))DataManager.rankGuildData = JsonUtility.FromJson<DataManager.RankGuildData>( msg["rankGuild"].ToString() );

			if(msg.ContainsKey("guildScore"))
			{
				charData.guildRank = JsonUtility.FromJson<DataManager.DataSet<long>>( msg["guildScore"].ToString() ).data.ToArray();
			}
		}else{
			// Without "auth" the reward is worked out locally: exp and beru are added, the level
			// is recomputed against "maxLv", stamina is updated with the level-up flag, and guest
			// data is saved.
			DataStateAccount dataAccount = DataManager.dataAccount;
			DataStateCharacter charData = dataAccount.getCurrentCharacter();
			charData.exp += result.exp;
			result.levelUp = DataManager.UpdateCharacterLevel(charData, System.Convert.ToInt32(msg["maxLv"]));
			DataManager.UpdateCharacterStamina(charData, result.levelUp);
			dataAccount.beru += result.beru;

			DataStateBattle.Parameter param = charData.dataBattle.getParameter();
			param.Play++;
			// Best record keeps the highest score, and the highest wave with its time; on an equal
			// wave the shorter time wins. Wave 5 at 120 against a best of wave 5 at 150 stores
			// 120.
			if(result.score>param.Score)
			{
				param.Score = result.score;
			}
			if(result.wave>param.Wave)
			{
				param.Wave = result.wave;
				param.Time = result.time;
			}else if(result.wave == param.Wave)
			{
				if(result.time<param.Time)param.Time = result.time;
			}
			charData.dataBattle.setParameter( param );
			charData.saveBattleClear();
			DataManager.SaveGuestData();
		}
		// "double" from the reply goes to the play UI along with success.
		if(UIPlay.main!=null)UIPlay.main.rewardProcessResult(ads, true);
	}
	public void recBattleRewardFail()
	{
		if(UIPlay.main!=null)UIPlay.main.rewardProcessResult(0,false);
	}
	public void recMissionContinue_Success_Guest()
	{
		// Subtracts the continue cost from tokens without checking the balance first.
		DataManager.dataAccount.token -= ConfigBattle.GetData().continueCost;
		if(UIPlay.main!=null)UIPlay.main.ContinueSuccess();
	}
	public void recMissionContinue_Success(string data)
	{
		// An empty reply still counts as success; a "token" in the reply replaces the local count.
		if(!string.IsNullOrEmpty(data))
		{
			System.Collections.Hashtable msg = (System.Collections.Hashtable)JSONStream.Decode(data);
			if(msg.ContainsKey("token"))DataManager.dataAccount.token = System.Convert.ToInt32(msg["token"]);
		}
		if(UIPlay.main!=null)UIPlay.main.ContinueSuccess();
	}
	public void recMissionContinue_Fail()
	{
		// Tells the play UI the continue request failed.
		if(UIPlay.main!=null)UIPlay.main.ContinueFail();
	}
	#endregion
}
