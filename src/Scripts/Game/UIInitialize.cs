/*
 * Runs the login scene's user interface: a timed splash screen, a server version check, asset
 * bundle preloading with a progress readout, the choice of login method, nickname entry and the
 * start-game button. Start hides every panel and, while the static mode is still Splash, starts
 * the splash timer, which leads into modeChange. modeChange then chains the version check, the two
 * preload stages and the login prompt as one coroutine. Other scripts reach the instance through
 * main and call the public methods back as network replies arrive. UINotice buttons call methods
 * by the name strings passed to it. Update drives every panel fade, the preload percentage text
 * and the touch keyboard polling each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIInitialize : MonoBehaviour
{
    /// <summary>
    /// Screens the login flow passes through; the static mode field holds the current one and is
    /// reassigned only at the end of modeChange.
    /// </summary>
    public enum Modes
    {
        ///<summary>Splash(Company Logo) Screen</summary>
        Splash,
        ///<summary>Login(Fake Main Menu) Screen</summary>
        Login,
        ///<summary>Character Select Screen</summary>
        CharacterSelect,
    }

    /// <summary>
    /// Set in Awake so other components can call back into this instance from their own Start or
    /// later.
    /// </summary>
    public static UIInitialize main;
    /// <summary>
    /// Static, so it keeps its value across scene loads; it starts at the enum default, Splash.
    /// </summary>
    public static Modes mode;

    public Canvas canvas;

    public Text[] versionText;

    public CanvasGroup splashGroup;
    public AnimationCurve splashGroup_FadeCurve = new AnimationCurve();

    public CanvasGroup loginGroup;
    public AnimationCurve loginGroup_FadeCurve = new AnimationCurve();

    public CanvasGroup loginModeGroup;
    private UIX.CanvasGroupControl loginModeGroupControl = new UIX.CanvasGroupControl();
    public AnimationCurve loginMode_FadeCurve = new AnimationCurve();

    public CanvasGroup loginStatusGroup;
    public UIX.CanvasGroupControl loginStatusGroupControl = new UIX.CanvasGroupControl();

    public Text loginText_Status;

    public CanvasGroup loginStartGroup;
    private UIX.CanvasGroupControl loginStartGroupControl = new UIX.CanvasGroupControl();
    public AnimationCurve loginStart_FadeCurve = new AnimationCurve();

    /// <summary>
    /// Set for the whole of modeChange, including the preload waits, so a second request made
    /// meanwhile is dropped rather than run alongside.
    /// </summary>
    private bool modeChanging;


    //Preload
    private int preloadPart = 1;
    /// <summary>
    /// Share of the displayed percentage that one monster bundle is worth in the second preload
    /// stage; the two stages together make up 100%.
    /// </summary>
    private float preloadMonsterPercentagePerBundle = 0f;
    /// <summary>
    /// Number of monster bundles finished so far, read by preloadContent_Update to build the
    /// stage-two percentage.
    /// </summary>
    private int preloadMonsterComplete = 0;

    #region enums
    /// <summary>
    /// Process means no reply yet; modeChange polls this until another component stores Match or
    /// Mismatch in checkingVersionResult.
    /// </summary>
    public enum checkingVersionResults
    {
        Process,
        Match,
        Mismatch
    }
    #endregion enums
    /// <summary>
    /// Public so the network reply handler can store the check's outcome; modeChange resets it to
    /// Process before each request.
    /// </summary>
    public checkingVersionResults checkingVersionResult;

    /// <summary>
    /// Turned on only while modeChange is preloading bundles; while it is off,
    /// preloadContent_Update leaves the status text alone.
    /// </summary>
    private bool preloadContent_Enabled;
    private float preloadContent_Percentage;
    private string[] preloadContent_List;
    private float preloadContent_PercentagePerBundle;

    /// <summary>
    /// Lets the three-second splash timer know that splashSkip has already started the switch to
    /// Login.
    /// </summary>
    private bool splashSkipping;
    /// <summary>
    /// Trimmed nickname kept from loginRegisterNameComplete so it can be sent later, once the
    /// save-transfer question has been answered.
    /// </summary>
    private string nickNameVerified = string.Empty;

    /// <summary>
    /// Guards loginStartGame; nothing in this class clears it, so the start runs once per instance.
    /// </summary>
    private bool loginStartGame_Processing;

    public CanvasGroup nickNameGroup;
    public UIX.CanvasGroupControl nickNameGroupControl = new UIX.CanvasGroupControl();
    public AnimationCurve nickNameGroupControlCurve = new AnimationCurve();

    public Text nickNameText;
    /// <summary>
    /// 0 means no keyboard result is awaited; 1 routes the finished keyboard text into
    /// nickNameText.
    /// </summary>
    private int keyboardMode = 0;
    private TouchScreenKeyboard keyboard;

    /// <summary>
    /// Awake runs before any Start, so main is already set before the other scripts' Start methods
    /// run.
    /// </summary>
    private void Awake()
    {
        main = this;

        GameManager.Initialize();
    }

    // Use this for initialization
    void Start()
    {
        if (Analytics.enable)
        {
            Analytics.main.LogScreen("Screen00 Login");
        }

        name = "01_UI";
        versionText[0].text = Config.systemConfig.version;
        versionText[1].text = Config.systemConfig.copyright;

        // Every panel starts hidden; later steps fade each one in with toggle(true).
        UIX.groupSplash.initial(splashGroup, false);
        UIX.groupSplash.toggle(false);

        UIX.groupLogin.initial(loginGroup, false);
        loginModeGroupControl.initial(loginModeGroup, false);

        loginStatusGroupControl.initial(loginStatusGroup, false);

        loginStartGroupControl.initial(loginStartGroup, false);

        nickNameGroupControl.initial(nickNameGroup, false);
        // Mode is static, so the splash sequence runs only while it still holds Splash.
        if (mode == Modes.Splash)
        {
            StartCoroutine(splashEnterToLogin());
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The panels fade only through these update calls, so toggle has no visible effect until
        // the next frames run.
        UIX.groupSplash.update(splashGroup_FadeCurve);
        UIX.groupLogin.update(loginGroup_FadeCurve);
        loginModeGroupControl.update(loginMode_FadeCurve, 4.8f);
        loginStatusGroupControl.update(loginMode_FadeCurve, 4.8f);
        loginStartGroupControl.update(loginStart_FadeCurve, 4.8f);

        preloadContent_Update();

        nickNameGroupControl.update(nickNameGroupControlCurve);

        checkKeyboard();
    }

    IEnumerator modeChange(Modes newMode)
    {
        // A call made while another change is running returns at once and does nothing.
        if (!modeChanging)
        {
            modeChanging = true;
            switch (mode)
            {
                case Modes.Splash:
                    UIX.groupSplash.toggle(false);
                    break;
                case Modes.Login:
                    break;
            }

            // The 0.25 s wait gives the old screen time to start fading before the new one is
            // shown.
            yield return new WaitForSeconds(0.25f);

            switch (newMode)
            {
                case Modes.Splash:
                    break;
                case Modes.Login:
                    UIX.groupLogin.toggle(true);

                    BGMControl.main.playBGM(BGMControl.Tracks.Track01, 3f);

                    checkingVersionResult = checkingVersionResults.Process;
                    // The version reply arrives on its own; the loop below polls every 0.2 s until
                    // the stored result leaves Process, with no time limit.
                    NetworkManager.main.reqCheckVersion();

                    while (checkingVersionResult == checkingVersionResults.Process)
                    {
                        yield return new WaitForSeconds(0.2f);
                    }

                    if (checkingVersionResult == checkingVersionResults.Mismatch)
                    {
                        // Only the first button is shown; it calls versionMismatch by name, and
                        // the flow stops here without preloading.
                        UINotice.Open(canvas, "Version Mismatch", "Your Blast Breaker client is outdated, please download the newest version from the Store.", this, new bool[] { true, false, false }, new string[] { "OK", string.Empty, string.Empty }, new string[] { "versionMismatch", "versionMismatch", "versionMismatch" }, new object[] { null, null, null });
                    }
                    else if (checkingVersionResult == checkingVersionResults.Match)
                    {
                        yield return new WaitForSeconds(0.2f);

                        loginText_Status.text = "Download Game Content...";
                        loginStatusGroupControl.toggle(true);

                        // Enabling the readout and setting stage 1 before the preload starts lets
                        // Update show progress while the coroutine is waiting.
                        preloadContent_Enabled = true;
                        preloadPart = 1;

                        List<string> streamingBundleList = new List<string>();
                        // Builds the default bundle list and waits until DataManager's preloading
                        // coroutine has finished with all of it.
                        ClientManager.main.streamingAssetListUpdate(ref streamingBundleList, DataManager.assetGetStreamingBundleList_DefaultObject());

                        yield return DataManager.main.StartCoroutine(DataManager.main.assetBundlePreloading(streamingBundleList.ToArray()));

                        yield return new WaitForSeconds(0.5f);

                        preloadPart = 2;

                        streamingBundleList = new List<string>();

                        DataBaseBattle DataBase_Battle = DataBase.AccessData<DataBaseBattle>(4);
                        ClientManager.main.streamingAssetListUpdate(ref streamingBundleList, DataManager.assetGetStreamingBundleList_Monster(DataBase_Battle));

                        // Monster bundles are loaded one at a time from this queue so that
                        // preloadMonsterComplete can step once per bundle. With 4 bundles each one
                        // is worth 50/4 = 12.5, so after 2 the text reads 62.5 + 12.5 = 75.00%.
                        Queue<string> queueStreamingBundleList = new Queue<string>(streamingBundleList);
                        // An empty list gives infinity here. The loop then never runs and the
                        // readout is switched off before any frame can show stage 2.
                        preloadMonsterPercentagePerBundle = 50f / queueStreamingBundleList.Count;
                        preloadMonsterComplete = 0;
                        while (queueStreamingBundleList.Count > 0)
                        {
                            string[] usefulStreamingBundleList = new string[1];
                            usefulStreamingBundleList[0] = queueStreamingBundleList.Dequeue();

                            yield return DataManager.main.StartCoroutine(DataManager.main.assetBundlePreloading(usefulStreamingBundleList));
                            preloadMonsterComplete++;

                            yield return new WaitForSeconds(0.1f);
                        }
                        preloadContent_Enabled = false;

                        //Complete

                        yield return new WaitForSeconds(0.2f);

                        // Shows "Authentication..." and, 0.25 s later, loginAuthenticationFail
                        // hides it and brings up the login method choice.
                        loginAuthenticationStart();

                        yield return new WaitForSeconds(0.25f);

                        loginAuthenticationFail();
                    }
                    break;
            }
            // Assigned only after the whole sequence, so mode still holds the old screen during
            // all of the waits above.
            mode = newMode;
            modeChanging = false;
        }
    }

    #region loginCommon
    /// <summary>
    /// Called by name from the mismatch notice's OK button. It opens the Android store link on
    /// Android, the iOS link on iPhone or macOS, and nothing on any other platform.
    /// </summary>
    private void versionMismatch()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL(Config.systemConfig.storeAndroid);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Application.OpenURL(Config.systemConfig.storeiOS);
        }
    }

    /// <summary>
    /// Called every frame from Update and rebuilt from scratch each time. Stage 1 maps to 0–50% and
    /// stage 2 to 50–100%.
    /// </summary>
    void preloadContent_Update()
    {
        if (preloadContent_Enabled)
        {
            if (preloadPart == 1)
            {
                preloadContent_Percentage = 0f;

                preloadContent_List = DataManager.assetGetStreamingBundleList_DefaultObject();
                // Each default bundle counts equally: a bundle already loaded adds its full share,
                // and one still streaming adds its share times its progress. With 4 bundles, 2
                // loaded and one at 0.5, the total is 0.25·2 + 0.25·0.5 = 0.625, shown as 31.25%.
                preloadContent_PercentagePerBundle = 1f / preloadContent_List.Length;

                if (DataManager.assetResourceType == DataManager.AssetResourceTypes.OnlineBundle)
                {
                    for (int i = 0; i < preloadContent_List.Length; i++)
                    {
                        if (DataManager.assetBundleLoaded.ContainsKey(preloadContent_List[i]))
                        {
                            preloadContent_Percentage += preloadContent_PercentagePerBundle;
                        }
                        else
                        {
                            if (DataManager.assetBundleStreamingList.ContainsKey(preloadContent_List[i]))
                            {
                                preloadContent_Percentage += preloadContent_PercentagePerBundle * DataManager.assetBundleStreamingList[preloadContent_List[i]].progress;
                            }
                        }
                    }
                }
                else
                {
                    // Asset sources other than OnlineBundle count as fully loaded at once.
                    preloadContent_Percentage = 1f;
                }

                loginText_Status.text = string.Format("Download Game Content {0:0.00}%", preloadContent_Percentage * 50f);
            }
            else if (preloadPart == 2)
            {
                // Stage 2 is 50 plus the finished monster bundles times their share, so it counts
                // whole bundles only and ignores their partial progress.
                loginText_Status.text = string.Format("Download Game Content {0:0.00}%", preloadMonsterPercentagePerBundle * preloadMonsterComplete + 50f);
            }
        }
    }
    #endregion

    #region splash
    /// <summary>
    /// Called when the splash is skipped. The flag stops the timer from starting a second switch,
    /// and modeChanging also drops any overlapping call.
    /// </summary>
    public void splashSkip()
    {
        splashSkipping = true;

        StartCoroutine(modeChange(Modes.Login));
    }

    /// <summary>
    /// Shows the splash for 3 s and then switches to Login unless the splash was skipped first.
    /// </summary>
    IEnumerator splashEnterToLogin()
    {
        UIX.groupSplash.toggle(true);
        yield return new WaitForSeconds(3f);
        if (!splashSkipping)
        {
            StartCoroutine(modeChange(Modes.Login));
        }
    }
    #endregion splash

    #region login
    private void loginAuthenticationStart()
    {
        loginText_Status.text = "Authentication...";
        loginStatusGroupControl.toggle(true);
    }

    /// <summary>
    /// Public so other components can also call it. It hides the status panel and, after 0.64 s,
    /// shows the login method choice.
    /// </summary>
    public void loginAuthenticationFail()
    {
        Debug.Log("loginAuthenticationFail");

        loginStatusGroupControl.toggle(false);
        StartCoroutine(loginAuthenticationFail_Process());
    }

    IEnumerator loginAuthenticationFail_Process()
    {
        yield return new WaitForSeconds(0.64f);

        loginModeGroupControl.toggle(true);
    }

    /// <summary>
    /// Hides nothing itself: it waits 0.64 s, then shows "Connecting to server..." and sends the
    /// rank and lobby unit requests.
    /// </summary>
    public void loginAuthenticationComplete()
    {
        Debug.Log("loginAuthenticationComplete");
        StartCoroutine(loginAuthenticationComplete_Process());
    }

    IEnumerator loginAuthenticationComplete_Process()
    {
        yield return new WaitForSeconds(0.64f);

        loginText_Status.text = "Connecting to server...";
        loginStatusGroupControl.toggle(true);
        NetworkManager.main.reqRankData();
        NetworkManager.main.reqLobbyUnit();
    }

    /// <summary>
    /// Waits for UICharacterManager to prepare the select screen before the status panel is swapped
    /// for the start button.
    /// </summary>
    public void EnableStartGameButton()
    {
        StartCoroutine(startGameButtonDelay());
    }

    IEnumerator startGameButtonDelay()
    {
        loginText_Status.text = "Streaming Content...";
        yield return UICharacterManager.main.StartCoroutine(UICharacterManager.main.selectScreenInitialize());

        loginStatusGroupControl.toggle(false);
        yield return new WaitForSeconds(0.64f);
        loginStartGroupControl.toggle(true);
    }
    #endregion login

    #region methods

    /// <summary>
    /// 0 = Guest ; 1 = Facebook
    /// </summary>
    public void loginMethod(int loginMethod)
    {
        // 0 starts the guest login and 1 starts the other login path; any other value starts
        // nothing but still hides the method panel.
        switch (loginMethod)
        {
            case 0: //Guest
                Debug.Log("Choose Login As Guest");
                NetworkManager.main.Guest_Initialize();
                break;
            case 1: //Facebook
                Debug.Log("Choose Login by Facebook");
                NetworkManager.main.FB_Initialize();
                break;
        }
        loginModeGroupControl.toggle(false);

    }

    public void loginRegisterComplete()
    {
        nickNameSetOpen();
    }

    /// <summary>
    /// Keeps the trimmed nickname. If guest data exists, the notice asks whether to transfer it:
    /// the first button is hidden, and No and Yes call loginTransferDataConfirm with false and
    /// true.
    /// </summary>
    public void loginRegisterNameComplete()
    {
        nickNameVerified = nickNameText.text.Trim();

        if (DataManager.CheckGuestDataAvailable())
        {
            UINotice.Open(canvas, "Transfer Save Data", "Transfer save data from guest account to verified account and continue play ?", this, new bool[] { false, true, true }, new string[] { string.Empty, "No", "Yes" }, new string[] { "loginTransferDataConfirm", "loginTransferDataConfirm", "loginTransferDataConfirm" }, new object[] { null, false, true });
        }
        else
        {
            loginTransferDataConfirm(false);
        }
    }
    

    /// <summary>
    /// Sends the nickname along with the guest data JSON, or the literal "no" when no transfer was
    /// chosen or the guest JSON is empty.
    /// </summary>
    public void loginTransferDataConfirm(bool transferData)
    {
        Debug.Log("Transfer Data " + transferData.ToString());

        if (transferData)
        {
            string data = DataManager.GetGuestDataJSON();

            if (data != string.Empty)
            {
                NetworkManager.main.transferData(nickNameVerified, data);
            }
            else
            {
                NetworkManager.main.transferData(nickNameVerified, "no");
            }
        }
        else
        {
            NetworkManager.main.transferData(nickNameVerified, "no");
        }
    }


    #endregion methods

    /// <summary>
    /// Marks the client as connected, hides the start button and hands control to the character
    /// select screen; repeat presses are ignored.
    /// </summary>
    public void loginStartGame()
    {
        if(!loginStartGame_Processing)
        {
            loginStartGame_Processing = true;

            GameManager.connectedToServer = true;

            loginStartGroupControl.toggle(false);
            UICharacterManager.main.enterSelectScreen(-1);
        }
    }

    #region nickName
    /// <summary>
    /// Resets the text to the placeholder every time the panel opens, including when it reopens
    /// after a rejected name.
    /// </summary>
    public void nickNameSetOpen()
    {
        nickNameText.text = "Your Name";
        nickNameGroupControl.toggle(true);
    }

    public void nickNameSetClose()
    {
        nickNameGroupControl.toggle(false);
    }

    public void nickNameSetOK()
    {
        // The placeholder and anything shorter than 6 characters are rejected locally, so "Sam"
        // gets notice 0 while a 6-character name goes to the server check. The text is not trimmed
        // here, so spaces count toward the length.
        if (nickNameText.text == "Your Name" || nickNameText.text.Length < 6)
        {
            nickNameNotice(0);
        }
        else
        {
            NetworkManager.main.reqCheckAccountName(nickNameText.text);
        }
        // The panel closes in both cases; a rejection reopens it through nickNameNoticeCallback
        // once OK is pressed.
        nickNameSetClose();
    }

    public void nickNameNotice(int state)
    {
        // 0 = name invalid ; 1 = Free ; 2 = Name already exist
        switch (state)
        {
            // Cases 0 and 2 show an OK notice that reopens the nickname panel; case 1 does nothing
            // here.
            case 0:
                UINotice.Open(canvas, "Notice", "Your name is invalid please try again.", this, new bool[] { true, false, false }, new string[] { "OK", string.Empty, string.Empty }, new string[] { "nickNameNoticeCallback", "nickNameNoticeCallback", "nickNameNoticeCallback" }, new object[] { null, null, null });
                break;
            case 1:

                break;
            case 2:
                UINotice.Open(canvas, "Notice", "Your name is already exist please try again.", this, new bool[] { true, false, false }, new string[] { "OK", string.Empty, string.Empty }, new string[] { "nickNameNoticeCallback", "nickNameNoticeCallback", "nickNameNoticeCallback" }, new object[] { null, null, null });
                break;
        }
    }

    public void nickNameNoticeCallback()
    {
        nickNameSetOpen();
    }


    /// <summary>
    /// Opens the touch keyboard filled with the current text; checkKeyboard picks up the result
    /// once the keyboard reports done.
    /// </summary>
    public void nickNameSet()
    {
        keyboardMode = 1;
        keyboard = TouchScreenKeyboard.Open(nickNameText.text);
    }
    #endregion

    #region keyBoard
    /// <summary>
    /// Polled every frame from Update. It acts only when a keyboard is open and a result is
    /// expected.
    /// </summary>
    void checkKeyboard()
    {
        if (keyboard != null && keyboardMode != 0)
        {
            if (keyboard.done)
            {
                string keyboardText;

                switch (keyboardMode)
                {
                    case 1: //NickName Text
                        keyboardText = keyboard.text;

                        // A blank or whitespace-only entry puts back the placeholder, which
                        // nickNameSetOK then rejects.
                        if (keyboardText.Trim() == string.Empty || string.IsNullOrEmpty(keyboardText))
                        {
                            nickNameText.text = "Your Name";
                        }
                        else
                        {
                            nickNameText.text = keyboardText;
                        }

                        break;
                }

                // Clearing the mode means a finished keyboard's text is applied only once.
                keyboardMode = 0;
            }
        }
    }
    #endregion
}
