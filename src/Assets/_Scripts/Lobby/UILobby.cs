using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILobby : MonoBehaviour
{
    public static UILobby main;
    #region MODES
    public enum Modes
    {
        None = -1,
        Lobby = 0,
        Battle = 1,
        Status = 10,
        Inventory = 11,
        Upgrade = 12,
        Group = 13,
        Shop = 14,
        Mail = 20,
        Profile = 30,
        Ranking = 40,
        Option = 90,
        Exit = 100,
    }
    public static Modes mode = Modes.None;
    public static Modes modeExit = Modes.None;
    public static int[] modeTabs = new int[9];
    bool modeChanging;
    IEnumerator secondaryUpdate() {
        DataStateCharacter chardata;
        while (true) {
            chardata = DataManager.dataAccount.getCurrentCharacter();
            if (chardata != null) {
                if (chardata.ChkRefreshQuest()) NetworkManager.main.reqQuestData(DataManager.dataAccount.chaPlayingSlot); 
            }
            yield return new WaitForSeconds(10);
        }
    }
    #endregion
    #region UI_COMPONENT
    public CanvasGroup hudMenuBar_Group;
    public CanvasGroup hudMenuBar_InfoGroup;
    public CanvasGroup hudMenuBar_CurrencyGroup;
    public CanvasGroup hudMenuLobby_Group;
    public CanvasGroup hudCharacterControl_Group;
    public AnimationCurve hudGroup_FadeCurve = new AnimationCurve();
    public CanvasGroup hudTransition_Group;
    #endregion
    #region UI_LOBBY
    public Camera missionCamera;
    public Image imgPlayer;
    public Text textPlayerName;
    public Text textPlayerLevel;
    public Text textPlayerExp;
    public Text textPlayerStamina;
    public Text textPlayerBeru;
    public Text textPlayerToken;
    public RectTransform[] rectPlayerGauge;

    Vector2 menuAnchoredPositionProcess = Vector2.zero;
    public GameObject[] menuBarNotice;
    public Text[] menuBarInfoText;
    void Update() {
        if (Input.GetKeyDown(KeyCode.G)) {
            UIX.groupLobbyMenuBar.toggle();
            UIX.groupLobbyMenu.toggle();
            UIX.groupLobbyCharacterControl.toggle();
        }
        menuBarUpdate();
        menuLobbyUpdate();
        characterInputUpdate();
        battleUpdate();
        mercenaryUpdate();
        guestUnitInspectUpdate();
        connectUpdate();
        if (mode == Modes.Lobby) {
            if (!UIX.groupLobbyUnitInspect.enabled) lobbyCameraControl();
        }      
        UIX.groupTransition.update(hudGroup_FadeCurve);
        infoUpdate();
        questInfoGroupControl.update(hudGroup_FadeCurve, 1.4f);

    }
    #endregion
    #region LOBBY_MODE
    public void modeSelect(int newMode) {
        if (newMode != (int)mode) {
            if (newMode == 100) newMode = (int)modeExit;
            StartCoroutine(modeChange((Modes)newMode));
        }
    }
    public void tabSelect(int newTab) {
        if (((int)mode > 9 && (int)mode < 100)) {
            UISound.Play(UISound.Clips.TabButton);
            switch (mode) {
                case Modes.Status:
                    if (modeTabs[0] != newTab) {
                        UICustomize.main.showTab(UILobby.Modes.Status, newTab);
                        modeTabs[0] = newTab;
                    }
                    break;
                case Modes.Inventory:
                    if (modeTabs[1] != newTab) {
                        UICustomize.main.showTab(UILobby.Modes.Inventory, newTab);
                        modeTabs[1] = newTab;
                    }
                    break;
                case Modes.Upgrade:
                    if (modeTabs[2] != newTab) {
                        UICustomize.main.showTab(UILobby.Modes.Upgrade, newTab);
                        modeTabs[2] = newTab;
                    }
                    break;
                case Modes.Group:
                    if (modeTabs[3] != newTab) {
                        UICustomize.main.showTab(UILobby.Modes.Group, newTab);
                        modeTabs[3] = newTab;
                    }
                    break;
                case Modes.Shop:
                    if (modeTabs[4] != newTab) {
                        UICustomize.main.showTab(UILobby.Modes.Shop, newTab);
                        modeTabs[4] = newTab;
                    }
                    break;
                case Modes.Mail:
                    if (modeTabs[5] != newTab) {
                        UICustomize.main.showTab(UILobby.Modes.Mail, newTab);
                        modeTabs[5] = newTab;
                    }
                    break;
                case Modes.Profile:
                    if (modeTabs[6] != newTab) {
                        UICustomize.main.showTab(UILobby.Modes.Profile, newTab);
                        modeTabs[6] = newTab;
                    }
                    break;
                case Modes.Ranking:
                    if (modeTabs[7] != newTab) {
                        UICustomize.main.showTab(UILobby.Modes.Ranking, newTab);
                        modeTabs[7] = newTab;
                    }
                    break;
                case Modes.Option:
                    if (modeTabs[8] != newTab) {
                        UICustomize.main.showTab(UILobby.Modes.Option, newTab);
                        modeTabs[8] = newTab;
                    }
                    break;
            }
        }
    }
    IEnumerator modeChange(Modes newMode, bool playSFX = true) {
        Debug.Log(newMode.ToString() + "  " + mode.ToString());
        if (!modeChanging) {
            modeChanging = true;
            if (mode == Modes.Lobby || mode == Modes.Battle) modeExit = mode;
            if (playSFX) UISound.Play(UISound.Clips.MenuButton);
            switch (mode) {
                case Modes.Status:
                    UICustomize.main.playerTabControl.tabMenuGroup_Control.toggle(false);
                    UICustomize.main.clearAllTabContent();
                    UICustomize.main.playerExit();
                    yield return new WaitForSeconds(0.125f);
                    if (newMode == Modes.Lobby) UIX.groupTransition.toggle(true);
                    break;
                case Modes.Inventory:
                    UICustomize.main.invenTabControl.tabMenuGroup_Control.toggle(false);
                    UICustomize.main.clearAllTabContent();
                    UICustomize.main.invenExit();
                    yield return new WaitForSeconds(0.125f);
                    if (newMode == Modes.Lobby) UIX.groupTransition.toggle(true);
                    break;
                case Modes.Upgrade:
                    UICustomize.main.upgradeTabControl.tabMenuGroup_Control.toggle(false);
                    UICustomize.main.clearAllTabContent();
                    UICustomize.main.upgradeExit();
                    yield return new WaitForSeconds(0.125f);
                    if (newMode == Modes.Lobby) UIX.groupTransition.toggle(true);
                    break;
                case Modes.Group:
                    UICustomize.main.groupTabControl.tabMenuGroup_Control.toggle(false);
                    UICustomize.main.clearAllTabContent();
                    UICustomize.main.groupExit();
                    yield return new WaitForSeconds(0.125f);
                    if (newMode == Modes.Lobby) UIX.groupTransition.toggle(true);
                    break;
                case Modes.Shop:
                    UICustomize.main.shopTabControl.tabMenuGroup_Control.toggle(false);
                    UICustomize.main.clearAllTabContent();
                    UIShop.main.shopExit();
                    yield return new WaitForSeconds(0.125f);
                    if (newMode == Modes.Lobby) UIX.groupTransition.toggle(true);
                    break;
                case Modes.Mail:
                    UICustomize.main.mailTabControl.tabMenuGroup_Control.toggle(false);
                    UICustomize.main.clearAllTabContent();
                    UICustomize.main.mailExit();
                    yield return new WaitForSeconds(0.125f);
                    if (newMode == Modes.Lobby) UIX.groupTransition.toggle(true);
                    break;
                case Modes.Profile:
                    UICustomize.main.profileTabControl.tabMenuGroup_Control.toggle(false);
                    UICustomize.main.clearAllTabContent();
                    UICustomize.main.profileExit();
                    yield return new WaitForSeconds(0.125f);
                    if (newMode == Modes.Lobby) UIX.groupTransition.toggle(true);
                    break;
                case Modes.Ranking:
                    UICustomize.main.rankTabControl.tabMenuGroup_Control.toggle(false);
                    UICustomize.main.clearAllTabContent();
                    UICustomize.main.rankExit();
                    yield return new WaitForSeconds(0.125f);
                    if (newMode == Modes.Lobby) UIX.groupTransition.toggle(true);
                    break;
                case Modes.Option:
                    UICustomize.main.optionTabControl.tabMenuGroup_Control.toggle(false);
                    UICustomize.main.clearAllTabContent();
                    UICustomize.main.optionExit();
                    yield return new WaitForSeconds(0.125f);
                    if (newMode == Modes.Lobby) UIX.groupTransition.toggle(true);
                    break;
                case Modes.Battle:
                    if (newMode != Modes.Lobby) {
                        UIX.groupLobbyMenuBar_Info.toggle(false);
                        yield return new WaitForSeconds(0.125f);
                    }
                    UIX.groupLobbyBattle.toggle(false);
                    if (newMode == Modes.Lobby) UIX.groupTransition.toggle(true);
                    break;
                case Modes.Lobby:
                    if (newMode != Modes.Battle) {
                        UIX.groupLobbyMenuBar_Info.toggle(false);
                        yield return new WaitForSeconds(0.125f);
                    }
                    UIX.groupLobbyMenu.toggle(false);
                    UIX.groupLobbyCharacterControl.toggle(false);
                    if ((int)newMode > 9 || newMode == Modes.Battle) UIX.groupTransition.toggle(true);
                    break;
            }
            yield return new WaitForSeconds(0.125f);
            switch (newMode) {
                case Modes.Status:
                    UICustomize.main.playerEnter();
                    UICustomize.main.playerTabControl.tabMenuGroup_Control.toggle(true);
                    UICustomize.main.showTab(UILobby.Modes.Status, modeTabs[0]);
                    UIX.groupTransition.toggle(false);
                    UICustomize.main.backgroundToggle(true);
                    break;
                case Modes.Inventory:
                    UICustomize.main.invenEnter();
                    UICustomize.main.invenTabControl.tabMenuGroup_Control.toggle(true);
                    UICustomize.main.showTab(UILobby.Modes.Inventory, modeTabs[1]);
                    UIX.groupTransition.toggle(false);
                    UICustomize.main.backgroundToggle(true);
                    break;
                case Modes.Upgrade:
                    UICustomize.main.upgradeEnter();
                    UICustomize.main.upgradeTabControl.tabMenuGroup_Control.toggle(true);
                    UICustomize.main.showTab(UILobby.Modes.Upgrade, modeTabs[2]);
                    UIX.groupTransition.toggle(false);
                    UICustomize.main.backgroundToggle(true);
                    break;
                case Modes.Group:
                    UICustomize.main.groupEnter();
                    UICustomize.main.groupTabControl.tabMenuGroup_Control.toggle(true);
                    UICustomize.main.showTab(UILobby.Modes.Group, modeTabs[3]);
                    UIX.groupTransition.toggle(false);
                    UICustomize.main.backgroundToggle(true);
                    break;
                case Modes.Shop:
                    UIShop.main.shopEnter();
                    UICustomize.main.shopTabControl.tabMenuGroup_Control.toggle(true);
                    UICustomize.main.showTab(UILobby.Modes.Shop, modeTabs[4]);
                    UIX.groupTransition.toggle(false);
                    UICustomize.main.backgroundToggle(true);
                    break;
                case Modes.Mail:
                    UICustomize.main.mailEnter();
                    UICustomize.main.mailTabControl.tabMenuGroup_Control.toggle(true);
                    UICustomize.main.showTab(UILobby.Modes.Mail, modeTabs[5]);
                    UIX.groupTransition.toggle(false);
                    UICustomize.main.backgroundToggle(true);
                    break;
                case Modes.Profile:
                    UICustomize.main.profileEnter();
                    UICustomize.main.profileTabControl.tabMenuGroup_Control.toggle(true);
                    UICustomize.main.showTab(UILobby.Modes.Profile, modeTabs[6]);
                    UIX.groupTransition.toggle(false);
                    UICustomize.main.backgroundToggle(true);
                    break;
                case Modes.Ranking:
                    UICustomize.main.rankEnter();
                    UICustomize.main.rankTabControl.tabMenuGroup_Control.toggle(true);
                    UICustomize.main.showTab(UILobby.Modes.Ranking, modeTabs[7]);
                    UIX.groupTransition.toggle(false);
                    UICustomize.main.backgroundToggle(true);
                    break;
                case Modes.Option:
                    UICustomize.main.optionEnter();
                    UICustomize.main.optionTabControl.tabMenuGroup_Control.toggle(true);
                    UICustomize.main.showTab(UILobby.Modes.Option, modeTabs[8]);
                    UIX.groupTransition.toggle(false);
                    UICustomize.main.backgroundToggle(true);
                    break;
                case Modes.Battle:
                    battleDataInitialize();
                    if ((int)mode > 9) UICustomize.main.backgroundToggle(false);
                    UIX.groupLobbyBattle.toggle(true);
                    UIX.groupLobbyMenuBar.toggle(true);
                    menuBarInfoUpdate();
                    UIX.groupLobbyMenuBar_Info.toggle(true);
                    UIX.groupLobbyMenuBar_Currency.toggle(true);
                    UIX.groupTransition.toggle(false);
                    battleCameraToggle(true);
                    break;
                case Modes.Lobby:
                    if ((int)mode > 9 || mode == Modes.Battle) {
                        UICustomize.main.backgroundToggle(false);
                        battleCameraToggle(false);
                        UIX.groupTransition.toggle(false);
                    }
                    UIX.groupLobbyMenuBar.toggle(true);
                    menuBarInfoUpdate();
                    UIX.groupLobbyMenuBar_Info.toggle(true);
                    UIX.groupLobbyMenuBar_Currency.toggle(true);
                    UIX.groupLobbyMenu.toggle(true);
                    UIX.groupLobbyCharacterControl.toggle(true);
                    break;
            }
            mode = newMode;
            modeChanging = false;
        }

    }
    #endregion
    #region MENU_BAR
    void menuBarUpdate() {
        UIX.groupLobbyMenuBar.update(hudGroup_FadeCurve);
        if (UIX.groupLobbyMenuBar.fade.x > 0) {
            menuAnchoredPositionProcess.x = 0;
            menuAnchoredPositionProcess.y = Mathf.Lerp(+80, 0, hudGroup_FadeCurve.Evaluate(UIX.groupLobbyMenuBar.fade.x));
            UIX.groupLobbyMenuBar.canvasRect.anchoredPosition = menuAnchoredPositionProcess;
        }
        UIX.groupLobbyMenuBar_Info.update(hudGroup_FadeCurve);
        if (UIX.groupLobbyMenuBar_Info.fade.x > 0) {
            menuAnchoredPositionProcess.x = +395;
            menuAnchoredPositionProcess.y = Mathf.Lerp(+80, 0, hudGroup_FadeCurve.Evaluate(UIX.groupLobbyMenuBar_Info.fade.x));
            UIX.groupLobbyMenuBar_Info.canvasRect.anchoredPosition = menuAnchoredPositionProcess;
        }
        UIX.groupLobbyMenuBar_Currency.update(hudGroup_FadeCurve);
        if (UIX.groupLobbyMenuBar_Currency.fade.x > 0) {
            menuAnchoredPositionProcess.x = -245;
            menuAnchoredPositionProcess.y = Mathf.Lerp(+80, 0, hudGroup_FadeCurve.Evaluate(UIX.groupLobbyMenuBar_Currency.fade.x));
            UIX.groupLobbyMenuBar_Currency.canvasRect.anchoredPosition = menuAnchoredPositionProcess;
        }
    }
    void menuBarInfoUpdate() {
        bool noticeState = false;
        for (int i = 0; i < DataManager.dataAccount.dataMails.Count; i++) {
            if (!DataManager.dataAccount.dataMails[i].read) {
                noticeState = true;
                break;
            }
        }
        menuBarNotice[0].SetActive(noticeState);
        menuBarInfoText[0].text = DataManager.dataAccount.dataMails.Count.ToString();
        menuBarNotice[1].SetActive(false);
        menuBarInfoText[1].text = DataManager.dataAccount.getCurrentCharacter().getActiveQuest().ToString();
        menuBarInfoText[2].text = string.Empty;
    }
    #endregion
    #region MENU_LOBBY
    void menuLobbyUpdate() {
        UIX.groupLobbyMenu.update(hudGroup_FadeCurve);
        if (UIX.groupLobbyMenu.fade.x > 0) {
            menuAnchoredPositionProcess.x = 0;
            menuAnchoredPositionProcess.y = Mathf.Lerp(-100, +100, hudGroup_FadeCurve.Evaluate(UIX.groupLobbyMenu.fade.x));
            UIX.groupLobbyMenu.canvasRect.anchoredPosition = menuAnchoredPositionProcess;
        }
    }
    #endregion
    #region CHARACTER_CONTROL
    public void characterInputMove(float scrollDirection) {
        characterInputMoving = true;
        ChaDirector.main.recMove(scrollDirection, true, ChaDirector.main.thisTransform.position.x + (scrollDirection * 1.2f), 0);
    }
    public void characterInputStop() {
        characterInputMoving = false;
        ChaDirector.main.recMoveStop(ChaDirector.main.thisTransform.position.x, 0);
    }
    bool characterInputMoving;
    void characterInputUpdate() {
        UIX.groupLobbyCharacterControl.update(hudGroup_FadeCurve);
        if (UIX.groupLobbyCharacterControl.fade.x > 0) {
            UIX.groupLobbyCharacterControl.canvasRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
                Mathf.Lerp(1720, 1280, hudGroup_FadeCurve.Evaluate(UIX.groupLobbyCharacterControl.fade.x)));
        }
    }
    public static float lobbyCameraInput_Sensitive = 2;
    private InputTouchTracker lobbyCameraInput = new InputTouchTracker(0);
    void lobbyCameraControl() {
        lobbyCameraInput.Update();
        if (lobbyCameraInput.phase == InputTouchTracker.Phase.Move && !characterInputMoving) {
            CameraControl.camZoomRate += (lobbyCameraInput.screenVelocity.y * (lobbyCameraInput_Sensitive * 0.1f));
            CameraControl.camZoomRate = Mathf.Clamp01(CameraControl.camZoomRate);
        }
    }
    #endregion
    #region BATTLE_PREPARE
    public CanvasGroup battleGroup;
    public GameObject[] BattleDataObjects;
    public Text[] BattleDataTexts;
    public Image[] BattleDataImages;
    public ParticleSystem[] BattleDataParticles;
    int[] battleBoostLevel = new int[] { 1, 1, 2 };
    void battleCameraToggle(bool state) {
        if (state) {
            missionCamera.depth = 20;
            if (CameraControl.main != null) CameraControl.main.thisCamera.cullingMask = 0;
        }
        else {
            missionCamera.depth = 0;
            if (CameraControl.main != null) CameraControl.main.thisCamera.cullingMask = -1;
        }
    }
    void battleDataInitialize() {
        DataStateCharacter charData = DataManager.dataAccount.getCurrentCharacter();       
        if (charData != null) {
            BattleDataParticles[0].Stop();
            BattleDataParticles[0].Clear();

            if (charData.saveBattleAvailable()) {
                BattleDataObjects[0].SetActive(true);
                BattleDataObjects[1].SetActive(true);
                BattleDataTexts[0].color = Color.white;
            } else {
                BattleDataObjects[0].SetActive(false);
                BattleDataObjects[1].SetActive(false);
                BattleDataTexts[0].color = Color.gray;
            }

            BattleDataObjects[2].SetActive(false);
            BattleDataObjects[3].SetActive(false);
            BattleDataObjects[4].SetActive(false);
            switch (charData.classType) {
                case DataBaseCharacter.types.Swordsman:
                    BattleDataObjects[2].SetActive(true);
                    break;
                case DataBaseCharacter.types.Archer:
                    BattleDataObjects[3].SetActive(true);
                    break;
                case DataBaseCharacter.types.Magician:
                    BattleDataObjects[4].SetActive(true);
                    break;
            }
            DataStateBattle.Parameter battleData = charData.dataBattle.getParameter();
            BattleDataTexts[1].text = battleData.Wave.ToString();
            float battleTime = (battleData.Time * 0.001f);
            int minute = Mathf.FloorToInt(battleTime);
            int second = minute % 60;
            int miniSec = (minute % 3600 - second) / 60;
            BattleDataTexts[2].text = string.Format("{0:00}:{1:00}:{2:00}", miniSec, second, Mathf.FloorToInt(battleTime * 100) % 100);
            BattleDataTexts[3].text = battleData.Score.ToString();
            battleUpdateBoostStatusUI(false);
        }
    }
    void battleUpdate() {
        UIX.groupLobbyBattle.update(hudGroup_FadeCurve);
#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.N)) {
            NetworkManager.main.reqADSBoost(DataManager.dataAccount.chaPlayingSlot, 1);
        } else if (Input.GetKeyDown(KeyCode.M)) {
            NetworkManager.main.reqADSBoost(DataManager.dataAccount.chaPlayingSlot, 0);
        }
#endif
    }
    public void battleDataViewADS() {
        DataStateCharacter charData = DataManager.dataAccount.getCurrentCharacter();
        if (charData.boostState == 1) return;
        else{
            connectStart(1);
            AdsManager.main.unityAds_Show(
                "rewardedVideo",
                this,
                "battleBoost_ADSComplete",
                "battleBoost_ADSSkip",
                "battleBoost_ADSFail"
            );
        }
    }
    void battleBoost_ADSComplete() {
        connectEnd(1);
        NetworkManager.main.reqADSBoost(DataManager.dataAccount.chaPlayingSlot, 1);
    }
    void battleBoost_ADSSkip() {
        connectEnd(1);
        UINotice.Open(UICustomize.main.canvas, "NOTICE", "You skipped ADS.", this, new bool[3] { true, false, false }, new string[3] { "OK", string.Empty, string.Empty }, new string[3] { string.Empty, string.Empty, string.Empty }, new object[3]);
    }
    void battleBoost_ADSFail() {
        connectEnd(1);
        UINotice.Open(UICustomize.main.canvas, "NOTICE", "Unable to retrieve ADS. Please retry at a later time.", this, new bool[3] { true, false, false }, new string[3] { "OK", string.Empty, string.Empty }, new string[3] { string.Empty, string.Empty, string.Empty }, new object[3]);
    }
    public void battleUpdateBoostStatusUI(bool displayEfx) {
        DataStateCharacter charData = DataManager.dataAccount.getCurrentCharacter();
        if (charData != null) {
            if (charData.boostState == 1) {
                BattleDataObjects[5].SetActive(false);
                BattleDataObjects[6].SetActive(battleBoostLevel[charData.boostIndex] == 1);
                BattleDataObjects[7].SetActive(battleBoostLevel[charData.boostIndex] == 2);
                BattleDataTexts[4].text = "Active Boost! Level " + battleBoostLevel[charData.boostIndex];
            } else {
                BattleDataObjects[5].SetActive(true);
                BattleDataObjects[6].SetActive(false);
                BattleDataObjects[7].SetActive(false);
                BattleDataTexts[4].text = "View ADS to get following boost";
            }

            BattleDataTexts[5].text = "3 Free Continue Credit";
            BattleDataTexts[6].text = "HP is increased by " + ((10 * battleBoostLevel[charData.boostIndex]) + 5) + "%";
            BattleDataTexts[7].text = "Increase limited time allowed\nfor each wave by " + (10 * battleBoostLevel[charData.boostIndex]) + " seconds.";

            BattleDataObjects[8].SetActive(false); BattleDataObjects[9].SetActive(false); BattleDataObjects[10].SetActive(false);
            BattleDataObjects[8 + charData.boostIndex].SetActive(true);
            BattleDataImages[0].color = new Color(0.25f, 0.25f, 0.25f);
            BattleDataImages[1].color = new Color(0.25f, 0.25f, 0.25f);
            BattleDataImages[2].color = new Color(0.25f, 0.25f, 0.25f);
            BattleDataImages[charData.boostIndex].color = Color.black;
        }
        if (displayEfx) BattleDataParticles[0].Play();
    }
    #endregion
    #region MERCENARY_SELECT
    public CanvasGroup mercenarySelectGroup;
    public AnimationCurve mercenarySelectCurve = new AnimationCurve();
    int mercenarySelect_SelectedIndex = -1;
    public UIScrollArea missionMercList_ScrollArea;
    public RectTransform missionMercList_ContentRect;
    public UIElementCollector missionMercList_UICollector;
    UIElementCollector[] missionMercList_UICollectors;
    public RectTransform[] missionMercScrollArrowRect;
    public Text missionMercInfoText;
    readonly Color[] missionMercList_BorderColor = new Color[2] {
        new Color(0.171875f, 0.1875f, 0.234375f, 1),
        new Color(0.78125f, 1, 0, 1)
    };
    readonly Color[] missionMercList_IconStateColor = new Color[2] {
        new Color(1, 1, 1, 1),
        new Color(1, 1, 1, 0.5f)
    };
    public Image mercenarySelectButton;
    public void missionMercenaryCreateList() {
        missionMercList_UICollectors = new UIElementCollector[DataManager.mercenaryList.Length];
        GameObject processObject;
        RectTransform[] spawnedRect = new RectTransform[DataManager.mercenaryList.Length];
        avpCamera.gameObject.SetActive(true);
        int[] indexMap = new int[DataManager.mercenaryList.Length];
        avpCamera.backgroundColor = new Color(0.125f, 0.125f, 0.140625f, 1);
        for (int i = 0; i < DataManager.mercenaryList.Length; i++) {
            if (i == 0) {
                processObject = missionMercList_UICollector.gameObject;
            } else {
                processObject = GameObject.Instantiate(missionMercList_UICollector.gameObject);
            }
            processObject.name = "List" + i;
            processObject.transform.SetParent(missionMercList_ContentRect.transform);
            processObject.transform.SetSiblingIndex(i);
            missionMercList_UICollectors[i] = processObject.GetComponent<UIElementCollector>();
            missionMercList_UICollectors[i].uiRectTransform.localScale = Vector3.one;
            missionMercList_UICollectors[i].uiRectTransform.anchoredPosition = new Vector2(i * 360 + 50, 0);
            spawnedRect[i] = missionMercList_UICollectors[i].uiRectTransform;
            missionMercList_UICollectors[i].uiButtonEvent[0].value = i;
            missionMercList_UICollectors[i].uiButtonEvent[0]._pointerUpEvent.RemoveAllListeners();
            missionMercList_UICollectors[i].uiButtonEvent[0]._pointerUpEvent.AddListener(missionMercenarySelect);
            missionMercList_UICollectors[i].uiImage[0].color = missionMercList_BorderColor[0];
            missionMercList_UICollectors[i].uiImage[1].color = Color.white;
            missionMercList_UICollectors[i].uiText[0].text = DataManager.mercenaryList[i].Name;
            missionMercList_UICollectors[i].uiText[1].text = DataManager.mercenaryList[i].lv.ToString();
            if (DataManager.mercenaryList[i].mercSkillActiveSet > -1) {
                missionMercList_UICollectors[i].uiText[2].text = DataManager.mercenaryList[i].GetSkillLevel(DataManager.mercenaryList[i].mercSkillActiveSet).ToString();
                missionMercList_UICollectors[i].uiImage[2].sprite = ClientManager.getSkillIcon(DataManager.mercenaryList[i].mercSkillActiveSet / 10000);
            } else {
                missionMercList_UICollectors[i].uiText[2].text = string.Empty;
                missionMercList_UICollectors[i].uiImage[2].sprite = UICustomize.main.spriteEmpty;
            }
            if (DataManager.mercenaryList[i].mercSkillPassiveSet > -1) {
                missionMercList_UICollectors[i].uiText[3].text = DataManager.mercenaryList[i].GetSkillLevel(DataManager.mercenaryList[i].mercSkillPassiveSet).ToString();
                missionMercList_UICollectors[i].uiImage[3].sprite = ClientManager.getSkillIcon(DataManager.mercenaryList[i].mercSkillPassiveSet / 10000);
            } else {
                missionMercList_UICollectors[i].uiText[3].text = string.Empty;
                missionMercList_UICollectors[i].uiImage[3].sprite = UICustomize.main.spriteEmpty;
            }
            missionMercList_UICollectors[i].uiImage[4].color = missionMercList_IconStateColor[0];
            missionMercList_UICollectors[i].uiImage[5].color = missionMercList_IconStateColor[0];
        }
        missionMercList_ScrollArea.elementRects = spawnedRect;
        missionMercList_ContentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, DataManager.mercenaryList.Length * 360 + 100);
        missionMercInfoText.text = ClientManager.loadLocalize("UI").getText("merc_select>info");
    }

    public IEnumerator missionMercenaryCreateList_GetAvatarImage() {
        ChaDirector cha = null;
        for (int i = 0; i < DataManager.mercenaryList.Length; i++) {
            bool classState;
            for (int j = 0; j < 3; j++) {
                classState = ((int)DataManager.mercenaryList[i].classType == (j + 1) * 100);
                avpCharacter[j].gameObject.SetActive(classState);
                if (classState) cha = avpCharacter[j];
            }
            cha.chaAnimation.playCostumeIdleMercenary();
            yield return new WaitForEndOfFrame();
            for (int j = 0; j < 3; j++) {
                if (DataManager.mercenaryList[i].equipmentSetBase[j] > -1) cha.recEquip(DataManager.mercenaryList[i].equipmentSetBase[j], j);
                else cha.recStrip(j);
            }
            cha.transform.localRotation = Quaternion.Euler(0, 180, 0);
            cha.chaAnimation.transform.localRotation = Quaternion.identity;
            yield return new WaitForEndOfFrame();
            while (cha.chaCustom.mrpQueue.Count > 0) yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            missionMercList_UICollectors[i].uiRawImage[0].texture = mercGetImage(i);
            missionMercList_UICollectors[i].uiRawImage[0].color = Color.white;
            avpCamera.Render();
        }
        avpCamera.gameObject.SetActive(false);
        mercImageClear();
        for (int i = 0; i < 3; i++) avpCharacter[i].gameObject.SetActive(false);
    }
    void mercenaryUpdate() {
        UIX.groupLobbyMercenarySelect.update(mercenarySelectCurve);
        if (UIX.groupLobbyMercenarySelect.fade.x > 0) {
            float arrowAnim = (Mathf.Sin(Time.time * 8.4f) + 1) * 0.5f;
            Vector2 checkPos = missionMercList_ContentRect.anchoredPosition;
            if (checkPos.x < -50) {
                missionMercScrollArrowRect[0].anchoredPosition = new Vector2(
                    MathX.Lerp(-12, 12, arrowAnim), 0);
            } else {
                missionMercScrollArrowRect[0].anchoredPosition = new Vector2(
                    -1000, 0);
            }
            checkPos = missionMercList_ContentRect.anchoredPosition;
            if (checkPos.x > -(missionMercList_ContentRect.sizeDelta.x - 1230)) {
                missionMercScrollArrowRect[1].anchoredPosition = new Vector2(
                    MathX.Lerp(12, -12, arrowAnim), 0);
            } else {
                missionMercScrollArrowRect[1].anchoredPosition = new Vector2(
                    1000, 0);
            }
        }
    }
    public void missionMercenarySelect(object index) {
        mercenarySelect_SelectedIndex = (int)index;
        for (int i = 0; i < missionMercList_UICollectors.Length; i++) {
            if (i == mercenarySelect_SelectedIndex) {
                missionMercList_UICollectors[i].uiImage[0].color = missionMercList_BorderColor[1];
                missionMercList_UICollectors[i].uiImage[1].color = missionMercList_BorderColor[1];
            }
            else{
                missionMercList_UICollectors[i].uiImage[0].color = missionMercList_BorderColor[0];
                missionMercList_UICollectors[i].uiImage[1].color = Color.white;
            }
        }
        LocalizeManager localizeUI = ClientManager.loadLocalize("UI");
        LocalizeManager localizeSkill = ClientManager.loadLocalize("Skill");
        string skillInfo = string.Empty;
        string skillTwist = string.Empty;
        if (DataManager.mercenaryList[mercenarySelect_SelectedIndex].mercSkillActiveSet > -1) {
            skillInfo = localizeSkill.getText(string.Format("{0:000000}>name", DataManager.mercenaryList[mercenarySelect_SelectedIndex].mercSkillActiveSet / 10000)) +
                        ": " +
                        localizeSkill.getText(string.Format("{0:000000}>info", DataManager.mercenaryList[mercenarySelect_SelectedIndex].mercSkillActiveSet / 10000));
        }
        if (DataManager.mercenaryList[mercenarySelect_SelectedIndex].mercSkillPassiveSet > -1) {
            skillTwist = localizeSkill.getText(string.Format("{0:000000}>name", DataManager.mercenaryList[mercenarySelect_SelectedIndex].mercSkillPassiveSet / 10000)) +
                        ": " +
                        localizeSkill.getText(string.Format("{0:000000}>info", DataManager.mercenaryList[mercenarySelect_SelectedIndex].mercSkillPassiveSet / 10000));
        }
        missionMercInfoText.text = "<color=#ff4068ff>" + skillInfo + "</color>\n" + "<color=#63a3ffff>" + skillTwist + "</color>";
        mercenarySelectButton.gameObject.SetActive(true);
    }

    public void mercenarySelect(int mode) {
        if (mode == 1) {
            if (!DataManager.dataAccount.getCurrentCharacter().saveBattleAvailable()) return;
            DataManager.battleLoadSaveFlag = true;
        } else
            DataManager.battleLoadSaveFlag = false;
        
        UISound.Play(UISound.Clips.MenuButton);
        mercenarySelect_SelectedIndex = -1;
        mercenarySelectButton.gameObject.SetActive(false);
        for (int i = 0; i < missionMercList_UICollectors.Length; i++) {
           missionMercList_UICollectors[i].uiImage[0].color = missionMercList_BorderColor[0];
           missionMercList_UICollectors[i].uiImage[1].color = Color.white;
        }

        UIX.groupLobbyMercenarySelect.toggle(true);
    }
    public void mercenarySelectClose() {
        UIX.groupLobbyMercenarySelect.toggle(false);
    }
    public void mercenarySelectConfirm() {
        DataManager.mercenary = mercenarySelect_SelectedIndex < 0 ? null : DataManager.mercenaryList[mercenarySelect_SelectedIndex];
        ClientManager.main.stageEnter(4);
    }

    #endregion
    #region QUEST_NOTICE_INFO
    public CanvasGroup questInfoGroup;
    UIX.CanvasGroupControl questInfoGroupControl = new UIX.CanvasGroupControl();
    public Text[] questInfoText;
    public IEnumerator questInfoUpdate() {
        DataStateCharacter data;
        while (true) {
            yield return new WaitForSeconds(2f);
            while (DataManager.questCompleteNotices.Count > 0) {
                data = DataManager.dataAccount.getCurrentCharacter();
                if (DataManager.questCompleteNotices[0].id < data.dataQuests.Count) 
                    yield return StartCoroutine(questInfoProcess(data.dataQuests[DataManager.questCompleteNotices[0].id]));
                DataManager.questCompleteNotices.RemoveAt(0);
            }
        }
    }
    public IEnumerator questInfoProcess(DataStateQuest quest) {
        questInfoText[0].text = string.Format("Quest <color=#ffffffff>{0}</color> Complete!", quest.getNameContent());
        questInfoText[1].text = quest.param[3].ToString();
        questInfoGroupControl.toggle(true);
        UISound.Play(UISound.Clips.QuestComplete);
        yield return new WaitForSeconds(2.8f);
        questInfoGroupControl.toggle(false);
        yield return new WaitForSeconds(0.5f);
        UISound.Play(UISound.Clips.GetBeru);
        yield return new WaitForSeconds(0.5f);
    }
    #endregion
    #region AVATAR PREVIEW SYSTEM
    public Sprite[] avatarSprite;
    Transform avpRoot;
    public Camera avpCamera;
    public ChaDirector[] avpCharacter = new ChaDirector[3];
    static bool[] mercRTTInitialized = new bool[10];
    static RenderTexture[] mercImages = new RenderTexture[10];
    public RenderTexture mercGetImage(int index) {
        if (avpCamera.gameObject.activeSelf) avpCamera.gameObject.SetActive(false);
        if (!mercRTTInitialized[index]) {
            mercImages[index] = new RenderTexture(512, 512, 16, RenderTextureFormat.ARGB32);
            mercImages[index].name = "MercenaryAvatar" + index;
            mercImages[index].anisoLevel = 0;
            mercImages[index].filterMode = FilterMode.Bilinear;
            mercImages[index].wrapMode = TextureWrapMode.Clamp;
            mercImages[index].generateMips = false;
            mercImages[index].mipMapBias = 0.25f;
            mercImages[index].antiAliasing = 2;
            mercRTTInitialized[index] = true;
        }
        avpCamera.targetTexture = mercImages[index];
        avpCamera.rect = new Rect(0, 0, 1, 1);
        mercImages[index].Create();
        return mercImages[index];
    }
    void mercImageClear() {
        avpCamera.targetTexture = null;
    }
    static bool inspectRTTInitialized = false;
    static RenderTexture inspectRTT;
    public RenderTexture inspectGetImage() {
        if (!inspectRTTInitialized) {
            inspectRTT = new RenderTexture(1024, 1024, 16, RenderTextureFormat.ARGB32);
            inspectRTT.name = "InspectAvatar";
            inspectRTT.anisoLevel = 0;
            inspectRTT.filterMode = FilterMode.Bilinear;
            inspectRTT.wrapMode = TextureWrapMode.Clamp;
            inspectRTT.generateMips = false;
            inspectRTT.mipMapBias = 0.25f;
            inspectRTT.antiAliasing = 2;
            inspectRTTInitialized = true;
        }
        avpCamera.targetTexture = inspectRTT;
        avpCamera.rect = new Rect(0, 0, 1, 1);
        if (!inspectRTT.IsCreated()) inspectRTT.Create();
        return inspectRTT;
    }
    public void inspectClearImage() {
        if (inspectRTT != null) {
            if (inspectRTT.IsCreated()) {
                avpCamera.targetTexture = null;
                inspectRTT.Release();
            }
        }
    }
    public IEnumerator avpInitialize() {
        avpRoot = new GameObject("AvatarPreviewGroup").transform;
        avpRoot.transform.position = new Vector3(0, -500, 0);
        avpRoot.transform.rotation = Quaternion.identity;
        avpCamera = (new GameObject("AvatarPreview_Camera")).AddComponent<Camera>();
        avpCamera.transform.SetParent(avpRoot);
        avpCamera.transform.localPosition = new Vector3(0, 0.5f, -3.2f);
        avpCamera.transform.localRotation = Quaternion.Euler(0, 0, 0);
        avpCamera.depth = -5;
        avpCamera.fieldOfView = 36;
        avpCamera.nearClipPlane = 1;
        avpCamera.farClipPlane = 10;
        avpCamera.clearFlags = CameraClearFlags.SolidColor;
        avpCamera.backgroundColor = new Color(0, 0, 0, 1);
        avpCamera.useOcclusionCulling = false;
        avpCamera.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
        avpCharacter[0] = ClientManager.main.createNewCharacter(false, ChaDirector.modes.CostumeStage, Pathfinder.main.lobbyAvatarPreview_ChaObject[0],
            Vector3.zero, -100, "AvatarPreview_Alan", DataBaseCharacter.types.Swordsman, 0, 0,
            -1, -1, -1);
        yield return new WaitForEndOfFrame();
        avpCharacter[1] = ClientManager.main.createNewCharacter(false, ChaDirector.modes.CostumeStage, Pathfinder.main.lobbyAvatarPreview_ChaObject[1],
            Vector3.zero, -200, "AvatarPreview_Elona", DataBaseCharacter.types.Archer, 0, 0,
            -1, -1, -1);
        yield return new WaitForEndOfFrame();
        avpCharacter[2] = ClientManager.main.createNewCharacter(false, ChaDirector.modes.CostumeStage, Pathfinder.main.lobbyAvatarPreview_ChaObject[2],
            Vector3.zero, -300, "AvatarPreview_Stella", DataBaseCharacter.types.Magician, 0, 0,
            -1, -1, -1);
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < 3; i++) {
            avpCharacter[i].transform.SetParent(avpRoot);
            avpCharacter[i].transform.localPosition = Vector3.zero;
            avpCharacter[i].transform.localRotation = Quaternion.Euler(0, 180, 0);
        }
    }
    #endregion
    #region PLAYER_INFO
    int[] infoLastUpdate = new int[] { -1, -1, -1, -1, -1 };
    void infoInitialize() {
        if (DataManager.dataAccount.dataCharacters.Count > DataManager.dataAccount.chaPlayingSlot) {
            DataStateCharacter dataCha = DataManager.dataAccount.getCurrentCharacter();
            DataBasePlayer dataPly = DataBase.AccessData<DataBasePlayer>(0);

            textPlayerName.text = dataCha.Name;
            textPlayerLevel.text = dataCha.lv.ToString();
            textPlayerExp.text = Mathf.FloorToInt(((float)dataCha.exp / (float)dataPly.exp[dataCha.lv]) * 100) + "%";
            textPlayerStamina.text = dataCha.stv + "/" + dataPly.GetStaminaMax(dataCha.lv);

            imgPlayer.sprite = avatarSprite[((int)dataCha.classType / 100) - 1];
        }
    }
    public void infoUpdate() {
        DataStateCharacter character = DataManager.dataAccount.getCurrentCharacter();
        if (character != null) {
            if (infoLastUpdate[0] != character.lv) {
                textPlayerLevel.text = character.lv.ToString();
                infoLastUpdate[0] = character.lv;
                DataBasePlayer dataPlayer = DataBase.AccessData<DataBasePlayer>(0);
                textPlayerExp.text = Mathf.FloorToInt(((float)character.exp / (float)dataPlayer.exp[character.lv]) * 100) + "%";
                infoLastUpdate[1] = character.exp;
                rectPlayerGauge[0].SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 130 * ((float)character.exp / (float)dataPlayer.exp[character.lv]));
                int _staminaMax = dataPlayer.GetStaminaMax(character.lv);
                textPlayerStamina.text = character.stv + "/" + _staminaMax;
                infoLastUpdate[2] = character.stv;
                rectPlayerGauge[1].SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 130 * Mathf.Clamp01((float)character.stv / (float)_staminaMax));
            }
            if (infoLastUpdate[1] != character.exp) {
                DataBasePlayer dataPlayer = DataBase.AccessData<DataBasePlayer>(0);
                textPlayerExp.text = Mathf.FloorToInt(((float)character.exp / (float)dataPlayer.exp[character.lv]) * 100) + "%";
                infoLastUpdate[1] = character.exp;
                rectPlayerGauge[0].SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 130 * ((float)character.exp / (float)dataPlayer.exp[character.lv]));
            }
            if (infoLastUpdate[2] != character.stv) {
                DataBasePlayer dataPlayer = DataBase.AccessData<DataBasePlayer>(0);
                int _staminaMax = dataPlayer.GetStaminaMax(character.lv);
                textPlayerStamina.text = character.stv + "/" + _staminaMax;
                infoLastUpdate[2] = character.stv;
                rectPlayerGauge[1].SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 130 * Mathf.Clamp01((float)character.stv / (float)_staminaMax));
            }
        }
        if (infoLastUpdate[3] != DataManager.dataAccount.beru) {
            textPlayerBeru.text = DataManager.dataAccount.beru.ToString();
            infoLastUpdate[3] = DataManager.dataAccount.beru;
        }
        if (infoLastUpdate[4] != DataManager.dataAccount.token) {
            textPlayerToken.text = DataManager.dataAccount.token.ToString();
            infoLastUpdate[4] = DataManager.dataAccount.token;
        }
    }
    #endregion
    #region GUEST_CONTROL
    public Canvas guestUnitCanvas;
    public UIElementCollector guestUnitUI;
    UIElementCollector[] guestUnitUIList = new UIElementCollector[0];
    public IEnumerator guestUnitSpawn() {
        guestUnitUIList = new UIElementCollector[15];
        guestUnitUI.gameObject.SetActive(false);
        GameObject spawn;
        string getNickname = string.Empty;
        for (int i = 0; i < 15; i++) {
            if (DataManager.guestList[i] != null) {
                spawn = GameObject.Instantiate(guestUnitUI.gameObject);
                spawn.name = "Unit Label " + i;
                spawn.transform.SetParent(guestUnitCanvas.gameObject.transform);
                spawn.transform.SetSiblingIndex(i);
                guestUnitUIList[i] = spawn.GetComponent<UIElementCollector>();
                guestUnitUIList[i].uiRectTransform.anchoredPosition3D = Pathfinder.main.lobbyGuestSpawnPoint[i].getLabelPosition();
                getNickname = string.Empty;
                for (int j = 0; j < DataManager.unitData.Count; j++) {
                    if (DataManager.unitData[j].uniqueID == DataManager.guestList[i].markID) {
                        getNickname = DataManager.unitData[j].NickName;
                        break;
                    }
                }
                guestUnitUIList[i].uiText[0].text = "<color=#FFFFAAFF><size=26>" + getNickname + "</size></color>\n" + DataManager.guestList[i].Name;
                guestUnitUIList[i].uiButtonEvent[0].value = i;
                guestUnitUIList[i].uiButtonEvent[0]._pointerUpEvent.RemoveAllListeners();
                guestUnitUIList[i].uiButtonEvent[0]._pointerUpEvent.AddListener(guestUnitSelect);
                spawn.SetActive(true);
                ChaDirector cha = ClientManager.main.createNewCharacter(false,
                                                                ChaDirector.modes.Guest,
                                                                Pathfinder.main.lobbyGuest_ChaObject[i],
                                                                Pathfinder.main.lobbyGuestSpawnPoint[i].getChaPosition(),
                                                                -10, DataManager.guestList[i].Name,
                                                                DataManager.guestList[i].classType,
                                                                DataManager.guestList[i].hairStyle,
                                                                DataManager.guestList[i].hairColor,
                                                                DataManager.guestList[i].equipmentSetBase[0],
                                                                DataManager.guestList[i].equipmentSetBase[1],
                                                                DataManager.guestList[i].equipmentSetBase[2]
                                                                );
                ClientManager.guests.Add(DataManager.guestList[i].markID, cha);
                guestSpawnFlags[i] = true;
            }
            yield return new WaitForSeconds(0.4f);
        }
    }
    bool guestUnitReady;
    bool[] guestSpawnFlags = new bool[15];
    public CanvasGroup guestUnitInspectGroup;
    public RectTransform guestUnitInspectRect;
    Vector2 guestUnitInspect_Fade = Vector2.zero;
    public Text[] guestUnitInspectTexts;
    public Image[] guestUnitInspectImages;
    public RawImage guestUnitInspectAvatar;
    public Sprite[] guestUnitInspectClassSprites;
    public Image[] guestUnitInspectButton;
    int guestUnitInspectData_SelectIndex = -1;    
    RenderTexture guestUnitInspectData_Avatar;
    Vector2 guestUnitInspectRespond_Fade = Vector2.zero;
    public void guestUnitSelect(object selectIndex) {
        guestUnitInspectData_SelectIndex = (int)selectIndex;
        StartCoroutine(guestUnitSelectRespondEfx());
        StartCoroutine(guestUnitSelectProcess());
    }
    public IEnumerator guestUnitSelectRespondEfx() {
        guestUnitInspectRespond_Fade.x = 0;
        guestUnitInspectRespond_Fade.y = 1;
        while (guestUnitInspectRespond_Fade.x < guestUnitInspectRespond_Fade.y) {
            guestUnitInspectRespond_Fade = MathX.Fade01(guestUnitInspectRespond_Fade, 4.6f);
            guestUnitUIList[guestUnitInspectData_SelectIndex].uiRectTransform.localScale = VectorX.LerpV3(Vector3.one * 0.004f, Vector3.one * 0.006f, Mathf.Sin(guestUnitInspectRespond_Fade.x * Mathf.PI));
            yield return new WaitForEndOfFrame();
        }
        if(guestUnitInspectRespond_Fade.x >= guestUnitInspectRespond_Fade.y) guestUnitUIList[guestUnitInspectData_SelectIndex].uiRectTransform.localScale = Vector3.one * 0.004f ;
    }
    ChaDirector guestUnitInspectCharacter;
    public InputTouchTracker guestUnitInspectCameraInput = new InputTouchTracker(0);
    Rect guestUnitInspectCameraInputRect = new Rect(0,0,1,1);
    public bool guestUnitInspectCheckout;
    public IEnumerator guestUnitSelectProcess() {
        DataStateCharacter data = DataManager.guestList[guestUnitInspectData_SelectIndex];
        string getNickname = string.Empty;
        for (int i = 0; i < DataManager.unitData.Count; i++) {
            if (DataManager.unitData[i].uniqueID == data.markID) {
                getNickname = DataManager.unitData[i].NickName;
                break;
            }
        }
        guestUnitInspectTexts[0].text = getNickname;
        guestUnitInspectTexts[1].text = data.Name;
        guestUnitInspectTexts[2].text = data.classType.ToString();
        guestUnitInspectTexts[3].text = data.lv.ToString();
        guestUnitInspectTexts[4].text = "-";
        for (int i = 0; i < 2; i++) {
            if (data.skillActiveSet[i] != -1) {
                guestUnitInspectImages[i].gameObject.SetActive(true);
                guestUnitInspectImages[i].sprite = ClientManager.getSkillIcon(data.skillActiveSet[i] / 10000);
                guestUnitInspectTexts[5 + i].gameObject.SetActive(true);
                guestUnitInspectTexts[5 + i].text = data.GetSkillLevel(data.skillActiveSet[i]).ToString();
            }
            else {
                guestUnitInspectImages[i].gameObject.SetActive(false);
                guestUnitInspectTexts[5 + i].gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < 3; i++) {
            if (data.skillPassiveSet[i] != -1) {
                guestUnitInspectImages[2 + i].gameObject.SetActive(true);
                guestUnitInspectImages[2 + i].sprite = ClientManager.getSkillIcon(data.skillPassiveSet[i] / 10000);
                guestUnitInspectTexts[7 + i].gameObject.SetActive(true);
                guestUnitInspectTexts[7 + i].text = data.GetSkillLevel(data.skillPassiveSet[i]).ToString();
            }
            else {
                guestUnitInspectImages[2 + i].gameObject.SetActive(false);
                guestUnitInspectTexts[7 + i].gameObject.SetActive(false);
            }
        }
        guestUnitInspectImages[5].sprite = guestUnitInspectClassSprites[(int)data.classType / 100 - 1];
        avpCamera.backgroundColor = new Color(0.125f, 0.125f, 0.140625f, 1);
        guestUnitInspectCharacter = null;
        for (int i = 0; i < 3; i++) {
            bool classState = ((int)data.classType == (i + 1) * 100);
            if (classState) {
                if (!avpCharacter[i].gameObject.activeSelf) avpCharacter[i].gameObject.SetActive(true);
                guestUnitInspectCharacter = avpCharacter[i];
            }
            else if (avpCharacter[i].gameObject.activeSelf) avpCharacter[i].gameObject.SetActive(false);
        }
        guestUnitInspectCharacter.chaAnimation.playCostumeIdle();
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < 3; i++) {
            if (data.equipmentSetBase[i] > -1) guestUnitInspectCharacter.recEquip(data.equipmentSetBase[i], i);
            else guestUnitInspectCharacter.recStrip(i);
        }
        guestUnitInspectCharacter.transform.localRotation = Quaternion.Euler(0, 180, 0);
        guestUnitInspectCharacter.chaAnimation.transform.localRotation = Quaternion.identity;
        yield return new WaitForSeconds(0.28f);
        guestUnitInspectAvatar.texture = inspectGetImage();
        guestUnitInspectAvatar.color = Color.white;
        avpCamera.Render();
        yield return new WaitForEndOfFrame();
        avpCamera.gameObject.SetActive(true);        
        UICustomize.imageButtonToggle(guestUnitInspectButton[0], DataManager.dataAccount.isGuildLeader());
        UICustomize.imageButtonToggle(guestUnitInspectButton[1], true);
        UIX.groupLobbyUnitInspect.toggle(true);
        guestUnitInspect_Fade.y = 1;
    }

    void guestUnitInspectUpdate() {
        UIX.groupLobbyUnitInspect.update(hudGroup_FadeCurve);
        guestUnitInspect_Fade = MathX.Fade01(guestUnitInspect_Fade, 3.2f);
        guestUnitInspectRect.anchoredPosition = new Vector2(0, MathX.Lerp(-(guestUnitInspectRect.sizeDelta.y + 100), 0, hudGroup_FadeCurve.Evaluate(guestUnitInspect_Fade.x)));
        if (UIX.groupLobbyUnitInspect.fade.x > 0) {
            guestUnitInspectCameraInputRect.width = Screen.width * 0.5f;
            guestUnitInspectCameraInputRect.height = Screen.height;
            guestUnitInspectCameraInput.Update(guestUnitInspectCameraInputRect);
            if(guestUnitInspectCameraInput.phase == InputTouchTracker.Phase.Move)
                guestUnitInspectCharacter.chaAnimation.transform.localRotation *= Quaternion.Euler(0, -(guestUnitInspectCameraInput.deltaPosition.x * (1280f / Screen.width) * 0.84f), 0);
        } else if(guestUnitInspectCheckout) {
            guestUnitInspectCharacter.gameObject.SetActive(false);
            avpCamera.gameObject.SetActive(false);
            inspectClearImage();
            guestUnitInspectCheckout = false;
        }
    }
    public void guestUnitInspectClose() {
        UIX.groupLobbyUnitInspect.toggle(false);
        guestUnitInspect_Fade.y = 0;
        guestUnitInspectData_SelectIndex = -1;
        guestUnitInspectCheckout = true;
    }
    public void guestUnitInspectInvite(int inviteMode) {
        if(ChkAccountVerifiedUnlockFeature(this)){
            DataStateCharacter data = DataManager.guestList[guestUnitInspectData_SelectIndex];
            string getNickname = string.Empty;
            for (int i = 0; i < DataManager.unitData.Count; i++) {
                if (DataManager.unitData[i].uniqueID == data.markID) {
                    getNickname = DataManager.unitData[i].NickName;
                    break;
                }
            }
            if (inviteMode == 0) {
                // guild                            
                Debug.Log("Invite Mode = " + inviteMode + ", ID = " + data.markID + ", Nickname = " + getNickname);
                NetworkManager.main.reqGuildInvite(data.markID.ToString());
                UINotice.Open(UICustomize.main.canvas, "Guild Invitation", "Your guild invitation has been sent successfully.",
                                            this, new bool[3] { true, false, false }, new string[3] { "OK", string.Empty, string.Empty }, new string[3] { string.Empty, string.Empty, string.Empty }, new object[3]);
                UICustomize.imageButtonToggle(guestUnitInspectButton[0], false);
            } else if (inviteMode == 1) {
                // friend
                Debug.Log("Invite Mode = " + inviteMode + ", ID = " + data.markID + ", Nickname = " + getNickname);
                NetworkManager.main.reqFriendRequest(data.markID.ToString());
                UINotice.Open(UICustomize.main.canvas, "Friend Request", "Your friend request has been sent successfully.",
                                            this, new bool[3] { true, false, false }, new string[3] { "OK", string.Empty, string.Empty }, new string[3] { string.Empty, string.Empty, string.Empty }, new object[3]);
                UICustomize.imageButtonToggle(guestUnitInspectButton[1], false);
            }
        }
    }

    public static bool ChkAccountVerifiedUnlockFeature(Component callbackComponent){
        if((int)DataManager.dataAccount.accountType == (int)DataStateAccount.AccountTypes.Guest){
            if(UICustomize.main != null){
                UINotice.Open(UICustomize.main.canvas, "Notice", "Unable to use feature as Guest Account" + "\n" + "Please verify your account first.",
                    callbackComponent, new bool[3] { true, false, false }, new string[3] { "OK", string.Empty, string.Empty }, new string[3] { string.Empty, string.Empty, string.Empty }, new object[3]);
            }else if(UIPlay.main != null){
                UINotice.Open(UIPlay.main.mainCanvas, "Notice", "Unable to use feature as Guest Account" + "\n" + "Please verify your account first.",
                    callbackComponent, new bool[3] { true, false, false }, new string[3] { "OK", string.Empty, string.Empty }, new string[3] { string.Empty, string.Empty, string.Empty }, new object[3]);   
            }
            return false;
        }
        return true;
    }
    #endregion
    #region HUD_CONNECTING
    int hudConnectingTaskID = -1;
    bool hudConnectingEnabled = false;
    public GameObject hudConnectingBlock;
    public CanvasGroup hudConnecting;
    public UIX.CanvasGroupControl hudConnectingControl = new UIX.CanvasGroupControl();
    float hudConnectingStartTime;
    float hudConnectingTimeout = 12f;
    public void connectStart(int taskID) {
        hudConnectingTaskID = taskID;
        hudConnectingControl.reset();
        hudConnectingStartTime = Time.time;
        hudConnectingEnabled = true;
        hudConnectingBlock.SetActive(true);
    }
    public void connectEnd() {
        connectEnd(-1);
    }
    public void connectEnd(int taskID) {
        if (taskID == -1) {
            hudConnectingTaskID = -1;
            hudConnectingEnabled = false;
            hudConnectingControl.toggle(false);
            hudConnectingBlock.SetActive(false);
        } else {
            if (hudConnectingTaskID == taskID) {
                hudConnectingTaskID = -1;
                hudConnectingEnabled = false;
                hudConnectingControl.toggle(false);
                hudConnectingBlock.SetActive(false);
            }
        }
    }
    void connectUpdate() {
        if (hudConnectingEnabled) {
            if (Time.time > (hudConnectingStartTime + 1.2f) && !hudConnectingControl.enabled) {
                hudConnectingControl.toggle(true);
            }
            if (Time.time > (hudConnectingStartTime + hudConnectingTimeout)) {
                connectEnd(-1);
            }
        }
        hudConnectingControl.update(hudGroup_FadeCurve, 6.4f);
    }
    #endregion
    void Awake() {
        main = this;
        GameManager.Initialize();
    }

    void Start() {
        Debug.LogWarning(Encryption.getProductName("bbm.i.currency.900001.100"));

        if (Analytics.enable) {
            Analytics.main.LogScreen("Screen02 Lobby");
            Analytics.main.LogEvent(new EventHitBuilder()
                .SetEventCategory("dataCollect").SetEventAction("RegisLogin")
                .SetCustomDimension(1, DataManager.dataAccount.uniqueID.ToString())
                .SetCustomMetric(1, DataManager.dataAccount.uniqueID.ToString()));
        }

        name = "01_UI";
        UIX.groupLobbyMenuBar.initial(hudMenuBar_Group, false);
        UIX.groupLobbyMenuBar_Info.initial(hudMenuBar_InfoGroup, false);
        UIX.groupLobbyMenuBar_Currency.initial(hudMenuBar_CurrencyGroup, false);
        UIX.groupLobbyMenu.initial(hudMenuLobby_Group, false);
        UIX.groupLobbyBattle.initial(battleGroup, false);
        UIX.groupLobbyCharacterControl.initial(hudCharacterControl_Group, false);
        UIX.groupLobbyUnitInspect.initial(guestUnitInspectGroup, false);
        hudConnectingControl.initial(hudConnecting, false);
        UIX.groupTransition.initial(hudTransition_Group, false);
        UICustomize.main.backgroundToggle(false);
        battleCameraToggle(false);
        UIX.groupLobbyMercenarySelect.initial(mercenarySelectGroup, false);
        questInfoGroupControl.initial(questInfoGroup, false);
        infoInitialize();
        StartCoroutine(modeChange(mode, false));
        StartCoroutine(secondaryUpdate());
    }
    #region MISC
    void OnDestroy() {
        if (avpCamera != null) avpCamera.targetTexture = null;
        for (int i = 0; i < mercImages.Length; i++) {
            if (mercImages[i] != null) {
                if (mercImages[i].IsCreated()) mercImages[i].Release();
            }
        }
        if (inspectRTT != null) {
            if (inspectRTT.IsCreated()) inspectRTT.Release();
        }
    }

    public void openTutorial() {
        Application.OpenURL("https://www.youtube.com/watch?v=lFGrY8ACKcs&feature=youtu.be&loop=1&rel=0&vq=large");
    }
    public static void localizeInitialization() {
        LocalizeManager lc = (LocalizeManager)ClientManager.loadLocalize("UI");
    }
    #endregion
}
