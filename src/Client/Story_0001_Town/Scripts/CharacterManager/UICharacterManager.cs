/*
 * Drives the character management screens: a horizontal list of character slots, a timed delete
 * confirmation, and a class-picking create screen. All three share one preview camera and three
 * preview character models, which are placed under a root far below the scene origin.
 * selectScreenInitialize preloads asset bundles, builds the preview rig via avpInitialize and
 * builds the slot list. It then poses each active character and captures it into a per-slot
 * RenderTexture. Selecting a slot or a class reposes the matching preview model and points the
 * camera at that slot's texture or at the create screen's texture. Update ticks every panel's fade
 * control, the delete countdown and the on-screen keyboard once per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

/// <summary>
/// Awake stores the instance in the static main field. Start binds the UIX fade controls to their
/// canvas groups, and that must happen before the per-frame update methods drive them.
/// </summary>
public class UICharacterManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; a later instance overwrites it.
    /// </summary>
    static public UICharacterManager main;

    public Canvas mainCanvas;
    /// <summary>
    /// Easing curve passed to every fade control's update call and used by createUpdate to scale
    /// the class menu items.
    /// </summary>
    public AnimationCurve mainAnimationCurve = new AnimationCurve();

    // ---------------------------------------------------------------- //
    // manageScreen.
    // ---------------------------------------------------------------- //

    public CanvasGroup groupCharacterManage;

    /// <summary>
    /// Ticks the manage panel's fade each frame; called from Update.
    /// </summary>
    void manageUpdate()
    {
        UIX.groupCharacterManageControl.update(mainAnimationCurve, 2.4f);
    }

    // ---------------------------------------------------------------- //
    // selectScreen.
    // ---------------------------------------------------------------- //

    private readonly Color[] selectList_BorderColor = { new Color(228f / 255f, 228f / 255f, 244f / 255f), new Color(255f / 255f, 255f / 255f, 255f / 255f) };

    /// <summary>
    /// Select screen panel, bound to UIX.groupCharacterSelectPanelControl in Start.
    /// </summary>
    public CanvasGroup groupCharacterSelectPanel;
    public UIScrollArea selectList_ScrollArea;
    public RectTransform selectList_ContentRect;
    public UIElementCollector selectList_UICollector;
    /// <summary>
    /// Maps slot index to its list element. selectCreateList fills it lazily, so slots that already
    /// have an element keep it and are not rebuilt on later calls.
    /// </summary>
    private Dictionary<int, UIElementCollector> selectList_UICollectors = new Dictionary<int, UIElementCollector>();
    /// <summary>
    /// Index 0 is shown when the selected slot is Active and index 1 when it is not;
    /// selectCharacter and createCharacterComplete_Process switch between them.
    /// </summary>
    public Image[] selectListButton;
    /// <summary>
    /// Left and right scroll hint arrows, moved every frame by selectUpdate.
    /// </summary>
    public RectTransform[] selectListScrollArrowRect;
    public Material selectList_BorderMaterial;

    /// <summary>
    /// A value of -1 means no slot is chosen, and selectEnterLobby does nothing while it stays -1.
    /// </summary>
    private int selectCharacter_SelectedIndex = -1;

    /// <summary>
    /// Coroutine that prepares the select list, and its steps must run in this order. Bundles are
    /// preloaded first so character models can load. avpInitialize then creates the camera and the
    /// three preview models that the later loops index. selectCreateList needs the camera the rig
    /// provides. Each Active character is then posed on its class's preview model and bound to its
    /// own RenderTexture. The coroutine ends with the camera and all three preview models disabled.
    /// </summary>
    public IEnumerator selectScreenInitialize()
    {
        // Preparel preload asset.
        // RAW image texture will load on demand.
        {
            // Preempt preload.
            if (!PremiumShop.initialized)
            {
                // Sends the shop data request when the shop is not yet initialized; this coroutine
                // does not wait for the reply.
                NetworkManager.main.reqShopData();
            }

            // Build bundle list.
            List<string> loadBundle = new List<string>();
            // streamingAssetListUpdate takes the list by ref and is called once per source, so the
            // default-object bundles and every character's bundles end up in one list for a single
            // preload.
            ClientManager.main.streamingAssetListUpdate(ref loadBundle, DataManager.assetGetStreamingBundleList_DefaultObject());
            for (int i = 0; i < DataManager.dataAccount.dataCharacters.Count; i++)
            {
                ClientManager.main.streamingAssetListUpdate(ref loadBundle, DataManager.assetGetStreamingBundleList_Character(DataManager.dataAccount.dataCharacters[i]));
            }
            // Preempt.
            yield return DataManager.main.StartCoroutine(DataManager.main.assetBundlePreloading(loadBundle.ToArray()));
        }
        // Builds the preview rig only on the first call; later calls return at once.
        yield return avpInitialize(); // Avatar preview initialize.
        // Wait to make sure all ready.
        yield return new WaitForEndOfFrame();

        // Creates any missing slot elements before textures are assigned to them below.
        selectCreateList();

        // Set to the preview model that matches the current character's class.
        ChaDirector avpCharacter = null;
        for (int i = 0; i < DataManager.dataAccount.dataCharacters.Count; i++)
        {
            // Slots that are not Active get no preview capture; their element keeps the layout set
            // by selectListSetContent.
            if (DataManager.dataAccount.dataCharacters[i].State != DataStateCharacter.States.Active)
            {
                continue;
            }

            // Enable avatar character prefab object.
            for (int j = 0; j < 3; j++)
            {
                // Class type values are multiples of 100 mapped to preview index j: 100 selects 0,
                // 200 selects 1 and 300 selects 2. Only the matching model stays active.
                bool result = (int)DataManager.dataAccount.dataCharacters[i].classType == (j + 1) * 100;
                this.avpCharacter[j].gameObject.SetActive(result);
                if (result)
                {
                    avpCharacter = this.avpCharacter[j];
                }
            }
            // Wait a frame for make sure camera rendering and object position is set.
            yield return new WaitForEndOfFrame();

            // Specified character equipment.
            for (int j = 0; j < 3; j++)
            {
                // equipmentSetBase holds one equipment id per part for parts 0 to 2. A value above
                // -1 is equipped on that part, and anything else strips the part.
                if (DataManager.dataAccount.dataCharacters[i].equipmentSetBase[j] > -1)
                {
                    avpCharacter.recEquip(DataManager.dataAccount.dataCharacters[i].equipmentSetBase[j], j);
                }
                else
                {
                    avpCharacter.recStrip(j);
                }
            }
            // Turns the model to yaw 180 and clears any rotation on the animation child, so each
            // capture starts from the same facing.
            avpCharacter.transform.localRotation = Quaternion.Euler(0f, 180f, 0f); // 元に戻す。
            avpCharacter.chaAnimation.transform.localRotation = Quaternion.identity;

            // Wait to make sure all ready.
            yield return new WaitForEndOfFrame();
            // Waits frame by frame until the model's mrpQueue is empty, so the capture is not
            // taken while that queue still holds entries.
            while (avpCharacter.chaCustom.mrpQueue.Count > 0)
            {
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForEndOfFrame();
            // Observe idle animation pose.
            avpCharacter.chaAnimation.playCostumeIdle();
            // Animation pose wait.
            yield return new WaitForEndOfFrame();

            // Capture.
            yield return StartCoroutine(selectGetChaImage(i));

            // Select list reflesh.
            selectList_UICollectors[i].uiRawImage[0].texture = selectChaImages[i];
            // A white tint shows the captured texture at full color.
            selectList_UICollectors[i].uiRawImage[0].color = Color.white;
            // Renders the camera once by hand into the texture that selectGetChaImage just bound,
            // because selectGetChaImage leaves the camera object disabled.
            avpCamera.Render();
        }

        // Leaves the camera off and unbound, so it stops drawing into the last slot's texture;
        // selectCharacterAnimation re-enables it for the chosen slot.
        avpCamera.gameObject.SetActive(false);
        selectImageClear();
        // 无效化。
        for (int i = 0; i < 3; i++)
        {
            // Hides all three preview models until a slot or class is chosen.
            this.avpCharacter[i].gameObject.SetActive(false);
        }

        yield break;
    }

    /// <summary>
    /// Creates one list element per character slot. Slot 0 reuses the template element itself and
    /// every other slot clones it. Elements sit 360 units apart starting at x 50, so with 4 slots
    /// they are at 50, 410, 770 and 1130, and the content width becomes 4 * 360 + 100 = 1540.
    /// </summary>
    public void selectCreateList()
    {
        // Turns the preview camera on and sets its background color.
        avpCamera.gameObject.SetActive(true);
        avpCamera.backgroundColor = new Color(32f / 256f, 32f / 256f, 36f / 256f);

        GameObject listObject;
        // Rebuilt on every call, so the scroll area always receives every slot, including slots
        // created on earlier calls.
        RectTransform[] elementRects = new RectTransform[DataManager.dataAccount.chaSlotTotal];
        for (int i = 0; i < DataManager.dataAccount.chaSlotTotal; i++)
        {
            // Create element.
            if (!selectList_UICollectors.ContainsKey(i))
            {
                // Slot 0 takes over the template already placed in the content, so the template
                // never appears as an extra element.
                if (i == 0)
                {
                    listObject = selectList_UICollector.gameObject;
                }
                else
                {
                    listObject = Instantiate(selectList_UICollector.gameObject);
                }
                listObject.name = "List" + i;
                listObject.transform.SetParent(selectList_ContentRect.transform);
                // Keeps hierarchy order equal to slot index.
                listObject.transform.SetSiblingIndex(i);
                selectList_UICollectors[i] = listObject.GetComponent<UIElementCollector>();
                selectList_UICollectors[i].uiRectTransform.localScale = Vector3.one;
                selectList_UICollectors[i].uiRectTransform.anchoredPosition = new Vector2((i * 360f) + 50f, 0f);

                // The button carries its slot index as its value; selectCharacter receives it as
                // an object and casts it back to int.
                selectList_UICollectors[i].uiButtonEvent[0].value = i;
                // Listeners are cleared first, so a template or clone that already carries the
                // handler ends up with exactly one.
                selectList_UICollectors[i].uiButtonEvent[0]._pointerUpEvent.RemoveAllListeners();
                selectList_UICollectors[i].uiButtonEvent[0]._pointerUpEvent.AddListener(selectCharacter);

                // Every new element starts unselected: no highlight color or material, and the
                // unselected border tint.
                selectList_UICollectors[i].uiImage[0].color = Color.clear;
                selectList_UICollectors[i].uiImage[0].material = null;
                selectList_UICollectors[i].uiImage[1].color = selectList_BorderColor[0];

                // The slot label is 1-based, so slot 0 reads "1".
                selectList_UICollectors[i].uiText[3].text = (i + 1).ToString();

                // Fills the element from the character data at the same index.
                selectListSetContent(DataManager.dataAccount.dataCharacters[i], selectList_UICollectors[i]);
            }
            elementRects[i] = selectList_UICollectors[i].uiRectTransform;
        }

        selectList_ScrollArea.elementRects = elementRects;
        selectList_ContentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ((DataManager.dataAccount.chaSlotTotal * 360f) + 100f));
    }

    /// <summary>
    /// Fills one list element from a character. An Empty character hides the portrait and the info
    /// group and shows the placeholder group. Any other state fills in the name, level, experience
    /// percent, class icon and stamina bar and shows the info group.
    /// </summary>
    private void selectListSetContent(DataStateCharacter character, UIElementCollector element)
    {
        if (character.State == DataStateCharacter.States.Empty)
        {
            element.uiRawImage[0].gameObject.SetActive(false);
            element.uiGameObject[0].SetActive(false);
            element.uiGameObject[1].SetActive(true);
        }
        else
        {
            element.uiText[0].text = character.Name;
            element.uiText[1].text = character.lv.ToString();
            DataBasePlayer database = DataBase.AccessData<DataBasePlayer>((int)DataBaseTypes.Player);
            // The experience percent is truncated. With exp 45 against a table entry of 200 for
            // the level, floor(22.5) gives "22%".
            element.uiText[2].text = Mathf.FloorToInt(((float)character.exp / database.exp[character.lv]) * 100) + "%";
            // The icon index uses the same 100-per-class rule: classType 200 gives 200 / 100 - 1 =
            // 1.
            element.uiImage[2].sprite = avpSprite[(int)character.classType / 100 - 1];

            // 设置体力条。
            {
                int maxStamina = DataBase.AccessData<DataBasePlayer>((int)DataBaseTypes.Player).GetStaminaMax(character.lv);
                // The bar is 200 units wide at full stamina, and Clamp01 caps values above the
                // maximum at full width. For example, 30 of 60 stamina gives 100 units.
                float currentStaminaScale = Mathf.Clamp01(((float)character.stv) / maxStamina);
                element.uiRects[0].SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 200f * currentStaminaScale);
            }
            element.uiRawImage[0].gameObject.SetActive(true);
            element.uiGameObject[0].SetActive(true);
            element.uiGameObject[1].SetActive(false);
        }
    }

    /// <summary>
    /// Hides both action buttons, then lets selectCharacter show the right one for the slot, then
    /// starts the staged fade-in.
    /// </summary>
    public void enterSelectScreen(int index)
    {
        selectListButton[0].gameObject.SetActive(false);
        selectListButton[1].gameObject.SetActive(false);

        selectCharacter_SelectedIndex = index;
        selectCharacter(selectCharacter_SelectedIndex);

        StartCoroutine(enterSelectScreen_Process());
    }

    private IEnumerator enterSelectScreen_Process()
    {
        // The manage panel fades in 0.48 s after entry and the select panel 0.64 s after that,
        // 1.12 s in total.
        yield return new WaitForSeconds(0.48f);
        UIX.groupCharacterManageControl.toggle(true);

        yield return new WaitForSeconds(0.64f);
        UIX.groupCharacterSelectPanelControl.toggle(true);
    }

    /// <summary>
    /// Handler for list buttons, which pass a boxed int; it is also called directly with an int. It
    /// updates the highlight on every element, shows the action button that matches the slot state,
    /// and restarts the preview. An index outside the character list still refreshes every
    /// element's highlight but skips the buttons and the preview.
    /// </summary>
    public void selectCharacter(object index)
    {
        selectCharacter_SelectedIndex = (int)index;

        // UI reflesh.
        foreach (KeyValuePair<int, UIElementCollector> value in selectList_UICollectors)
        {
            // Only the selected element gets the highlight material, the selected border tint and
            // its two extra objects; every other element is reset.
            if (value.Key == selectCharacter_SelectedIndex)
            {
                value.Value.uiImage[0].color = selectList_BorderColor[1];
                value.Value.uiImage[0].material = selectList_BorderMaterial;
                value.Value.uiImage[1].color = selectList_BorderColor[1];

                value.Value.uiGameObject[2].SetActive(true);
                value.Value.uiGameObject[3].SetActive(true);
            }
            else
            {
                value.Value.uiImage[0].color = Color.clear;
                value.Value.uiImage[0].material = null;
                value.Value.uiImage[1].color = selectList_BorderColor[0];

                value.Value.uiGameObject[2].SetActive(false);
                value.Value.uiGameObject[3].SetActive(false);
            }
        }

        // The index check guards the character list lookup and the preview coroutine.
        if (selectCharacter_SelectedIndex > -1 && selectCharacter_SelectedIndex < DataManager.dataAccount.dataCharacters.Count)
        {
            if (DataManager.dataAccount.dataCharacters[selectCharacter_SelectedIndex].State == DataStateCharacter.States.Active)
            {
                selectListButton[0].gameObject.SetActive(true);
                selectListButton[1].gameObject.SetActive(false);
            }
            else
            {
                selectListButton[0].gameObject.SetActive(false);
                selectListButton[1].gameObject.SetActive(true);
            }

            // Preview camera animation.
            StartCoroutine(selectCharacterAnimation());
        }
    }

    /// <summary>
    /// Reposes the preview for the selected slot and routes the camera into that slot's texture.
    /// The camera is turned off and unbound first, so no frame of the previous model is drawn while
    /// the models are swapped. A slot that is not Active leaves the camera off.
    /// </summary>
    private IEnumerator selectCharacterAnimation()
    {
        avpCamera.gameObject.SetActive(false);
        avpCamera.targetTexture = null;
        // Wait a frame for make sure camera rendering and object position is set.
        yield return new WaitForEndOfFrame();
        if (DataManager.dataAccount.dataCharacters[selectCharacter_SelectedIndex].State == DataStateCharacter.States.Active)
        {
            ChaDirector avpCharacter = null;
            // Change avatar depend on selected chaData.
            for (int i = 0; i < 3; i++)
            {
                // The same mapping of classType to preview index as in selectScreenInitialize.
                bool result = (int)DataManager.dataAccount.dataCharacters[selectCharacter_SelectedIndex].classType == (i + 1) * 100;
                this.avpCharacter[i].gameObject.SetActive(result);
                if (result)
                {
                    avpCharacter = this.avpCharacter[i];
                }
            }
            yield return new WaitForEndOfFrame();

            // Observe idle animation pose.
            avpCharacter.chaAnimation.playCostumeIdle();
            // Wait a frame for make sure character ready.
            yield return new WaitForEndOfFrame();
            // Specified character equipment.
            for (int i = 0; i < 3; i++)
            {
                if (DataManager.dataAccount.dataCharacters[selectCharacter_SelectedIndex].equipmentSetBase[i] > -1)
                {
                    avpCharacter.recEquip(DataManager.dataAccount.dataCharacters[selectCharacter_SelectedIndex].equipmentSetBase[i], i);
                }
                else
                {
                    avpCharacter.recStrip(i);
                }
            }
            avpCharacter.transform.localRotation = Quaternion.Euler(0f, 180f, 0f); // 元に戻す。
            avpCharacter.chaAnimation.transform.localRotation = Quaternion.identity;
            // Animation pose and equipment change wait.
            yield return new WaitForSeconds(0.1f);

            // Change camera.
            avpCamera.targetTexture = selectChaImages[selectCharacter_SelectedIndex];
            // The target is the slot's texture in selectChaImages, which selectGetChaImage creates
            // on a slot's first capture.
            avpCamera.gameObject.SetActive(true);
        }
        yield break;
    }

    /// <summary>
    /// Records the chosen slot as the playing slot, then enters the lobby.
    /// </summary>
    public void selectEnterLobby()
    {
        if (selectCharacter_SelectedIndex != -1)
        {
            DataManager.dataAccount.chaPlayingSlot = selectCharacter_SelectedIndex;
            ClientManager.main.lobbyEnter(UILobby.Modes.Lobby);
        }
    }

    /// <summary>
    /// Opens the slot expansion checkout only when the account check passes and shop data is
    /// initialized. The shop data request is sent from selectScreenInitialize.
    /// </summary>
    public void selectExpandSlot()
    {
        if (UILobby.ChkAccountVerifiedUnlockFeature(this))
        {
            if (PremiumShop.initialized)
            {
                UIShop.main.shopCheckoutMethod = 1;
                UIShop.main.shopCheckoutOpen("Character Slot Expansion x1", ClientManager.getItemIcon(900300), "expand", "bbm.i.expand.900300.1", false);
            }
        }
    }

    public void selectCreateCharacter()
    {
        enterCreateScreen();
    }

    /// <summary>
    /// Hides the select panel and re-runs the full initialize, which picks up new slots and
    /// characters. It can scroll the list to its right end, then selects the last slot.
    /// </summary>
    public IEnumerator updateSelectScreen_Process(bool focusToLastSlot)
    {
        UIX.groupCharacterSelectPanelControl.toggle(false);
        yield return StartCoroutine(selectScreenInitialize());

        // 移动到最左端。
        if (focusToLastSlot)
        {
            // The content offset is -(content width - view width), floored at 0. A content width
            // of 1540 and a view width of 1230 give x = -310, which shows the last slots. Content
            // narrower than the view stays at 0.
            selectList_ScrollArea.contentRect.anchoredPosition = new Vector2(-Mathf.Clamp(selectList_ScrollArea.contentRect.sizeDelta.x - selectList_ScrollArea.viewRect.sizeDelta.x, 0f, float.PositiveInfinity), 0f);
        }
        // 移动刚才生成的角色位置。
        enterSelectScreen(DataManager.dataAccount.chaSlotTotal - 1);
        yield break;
    }

    /// <summary>
    /// Ticks the select panel's fade. While the panel is at least partly visible, it also bobs the
    /// scroll arrows.
    /// </summary>
    void selectUpdate()
    {
        UIX.groupCharacterSelectPanelControl.update(mainAnimationCurve);

        if (UIX.groupCharacterSelectPanelControl.fade.x > 0f)
        {
            // t swings between 0 and 1 as Time.time advances, moving each visible arrow between x
            // -12 and 12.
            float t = (Mathf.Sin(Time.time * 8.4f) + 1f) * 0.5f;
            Vector2 left = selectList_ContentRect.anchoredPosition;
            // The left arrow shows once the content has scrolled more than 50 units left;
            // otherwise it is parked off to the side at x -1000.
            if (left.x < -50f)
            {
                selectListScrollArrowRect[0].anchoredPosition = new Vector2(MathX.Lerp(-12f, 12f, t), 0f);
            }
            else
            {
                selectListScrollArrowRect[0].anchoredPosition = new Vector2(-1000f, 0f);
            }
            Vector2 right = selectList_ContentRect.anchoredPosition;
            // The right arrow shows while content remains past a 1230-unit view. With width 1540
            // it hides once x reaches -310 or lower.
            if (right.x > -(selectList_ContentRect.sizeDelta.x - 1230f))
            {
                selectListScrollArrowRect[1].anchoredPosition = new Vector2(MathX.Lerp(12f, -12f, t), 0f);
            }
            else
            {
                selectListScrollArrowRect[1].anchoredPosition = new Vector2(1000f, 0f);
            }
        }
    }

    // ---------------------------------------------------------------- //
    // selectScreen - Delete.
    // ---------------------------------------------------------------- //

    public CanvasGroup groupDelete;
    /// <summary>
    /// Countdown text on the delete panel, formatted from deleteContents.
    /// </summary>
    public Text deleteText;
    /// <summary>
    /// Gauge whose width grows from 1 to 800 units as the countdown runs.
    /// </summary>
    public RectTransform deleteGaugeRect;
    public GameObject deleteButton;

    /// <summary>
    /// Set by deleteUpdate before the request, so deleteCharacterStart runs at most once per
    /// countdown.
    /// </summary>
    private bool deleteStartProcess = false;
    /// <summary>
    /// deleteCharacter sets this one second after the panel opens; the countdown text stays at its
    /// start value until then.
    /// </summary>
    private float deleteStartTime = 0f;
    /// <summary>
    /// Set deleteCountdown + 1 seconds after the panel opens; once Time.time passes it,
    /// deleteUpdate starts the deletion.
    /// </summary>
    private float deleteEndTime = 0f;
    /// <summary>
    /// Index 0 is a format string that takes the seconds left, and index 1 is the text shown while
    /// the request runs.
    /// </summary>
    private string[] deleteContents = new string[] { "Character will be deleted in {0} seconds", "Character is being deleted." };
    private int deleteCountdown = 30;

    /// <summary>
    /// Opens the delete panel only for an Active selected slot and arms the timer. The deletion
    /// itself is started later by deleteUpdate, and only while the delete panel control reports
    /// enabled.
    /// </summary>
    public void deleteCharacter()
    {
        if (selectCharacter_SelectedIndex > -1 && selectCharacter_SelectedIndex < DataManager.dataAccount.dataCharacters.Count)
        {
            if (DataManager.dataAccount.dataCharacters[selectCharacter_SelectedIndex].State == DataStateCharacter.States.Active)
            {
                deleteStartProcess = false;
                deleteStartTime = Time.time + 1f;
                deleteEndTime = Time.time + (deleteCountdown + 1);

                deleteButton.SetActive(true);

                deleteText.text = string.Format(deleteContents[0], deleteCountdown);
                // The gauge starts almost empty at 1 unit.
                deleteGaugeRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1f);

                UIX.groupCharacterDeletePanelControl.toggle(true);
            }
        }
    }

    /// <summary>
    /// Repeats the slot and state checks when the countdown expires. It then fills the gauge, hides
    /// the button and sends the delete request for the selected slot.
    /// </summary>
    private void deleteCharacterStart()
    {
        if (selectCharacter_SelectedIndex > -1 && selectCharacter_SelectedIndex < DataManager.dataAccount.dataCharacters.Count)
        {
            if (DataManager.dataAccount.dataCharacters[selectCharacter_SelectedIndex].State == DataStateCharacter.States.Active)
            {
                deleteText.text = deleteContents[1];
                deleteGaugeRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 800f);
                deleteButton.SetActive(false);

                NetworkManager.main.reqDeleteCharacter(selectCharacter_SelectedIndex);
            }
        }
    }

    /// <summary>
    /// Hides the delete panel; deleteUpdate only counts while the panel control reports enabled.
    /// </summary>
    public void deleteCharacterCancel()
    {
        UIX.groupCharacterDeletePanelControl.toggle(false);
    }

    /// <summary>
    /// Refreshes the slot's element from the account data, closes the panel and reselects the slot,
    /// so the action buttons match the slot's current state.
    /// </summary>
    public void deleteCharacterComplete_UpdateUI(int slot)
    {
        selectListSetContent(DataManager.dataAccount.dataCharacters[slot], selectList_UICollectors[slot]);
        UIX.groupCharacterDeletePanelControl.toggle(false);
        selectCharacter(slot);
    }

    /// <summary>
    /// Closes the delete panel and shows a single-button notice.
    /// </summary>
    public void deleteCharacterFail_UpdateUI()
    {
        deleteCharacterCancel();
        UINotice.Open(mainCanvas, "Notice", "Can't delete character please try again.", this, new bool[] { true, false, false }, new string[] { "OK", string.Empty, string.Empty }, new string[] { string.Empty, string.Empty, string.Empty }, new object[3]);
    }

    /// <summary>
    /// Runs the countdown while the delete panel is enabled. After deleteEndTime it starts the
    /// delete once; before that it shows the seconds left and grows the gauge.
    /// </summary>
    void deleteUpdate()
    {
        UIX.groupCharacterDeletePanelControl.update(mainAnimationCurve);
        if (UIX.groupCharacterDeletePanelControl.enabled)
        {
            if (Time.time > deleteEndTime)
            {
                if (!deleteStartProcess)
                {
                    deleteStartProcess = true;
                    deleteCharacterStart();
                }
            }
            else
            {
                int timeLeft;
                if (Time.time >= deleteStartTime)
                {
                    // Example: the panel opens at t = 100, so the start is 101 and the end is 131.
                    // At t = 111.4, timeLeft = 30 - floor(10.4) = 20, and the gauge is (30 - 20) *
                    // 0.0333333 * 800, about 267 of 800 units.
                    timeLeft = deleteCountdown - Mathf.FloorToInt(Time.time - deleteStartTime);
                }
                else
                {
                    // During the first second the text and gauge hold at their starting values.
                    timeLeft = 30;
                }
                deleteText.text = string.Format(deleteContents[0], timeLeft);
                deleteGaugeRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (30f - timeLeft) * 0.0333333f * 800f);
            }
        }
    }

    // ---------------------------------------------------------------- //
    // createScreen.
    // ---------------------------------------------------------------- //

    public CanvasGroup groupCharacterCreate;
    /// <summary>
    /// Six class groups. Indexes 0 to 2 and 3 to 5 form one pair per class; see createSelectClass.
    /// </summary>
    public CanvasGroup[] groupCharacterCreateClass;
    /// <summary>
    /// One fade control per class group, bound in Start and ticked in createUpdate.
    /// </summary>
    private UIX.CanvasGroupControl[] groupCharacterCreateClass_Control = new UIX.CanvasGroupControl[] { new UIX.CanvasGroupControl(),
                                                                                                       new UIX.CanvasGroupControl(),
                                                                                                       new UIX.CanvasGroupControl(),
                                                                                                       new UIX.CanvasGroupControl(),
                                                                                                       new UIX.CanvasGroupControl(),
                                                                                                       new UIX.CanvasGroupControl() };
    /// <summary>
    /// One menu fade state per class. createSelectClass sets x to 0 and y to 1 for the chosen
    /// class, and createUpdate steps each state and scales the menu from its x value.
    /// </summary>
    private Vector2[] createMenuFades = new Vector2[] { Vector2.zero, Vector2.zero, Vector2.zero };
    public RectTransform[] createMenuTransform;
    public GameObject[] createMenuGameObject;
    public RawImage createCharacterImage;

    /// <summary>
    /// Class index 0 to 2 on the create screen. The class type sent with the create request is
    /// (index + 1) * 100.
    /// </summary>
    private int createCharacter_SelectedIndex = 0;

    /// <summary>
    /// Resets to the first class and preview mode 0 and binds the create texture before the
    /// transition coroutine runs.
    /// </summary>
    public void enterCreateScreen()
    {
        createSelectClass(0);
        createCharacterImage.texture = createGetChaImage();

        createPreviewMode = 0;
        createPreviewButton[0].color = new Color(1f, 1f, 1f, 0.25f);
        createPreviewButton[1].color = new Color(0f, 0f, 0f, 0.25f);

        StartCoroutine(enterCreateScreen_Process());
    }

    /// <summary>
    /// Fades out the select panel. After 0.58 s it raises the camera to y 0.56, routes it to the
    /// create texture, and fades in the create panel.
    /// </summary>
    private IEnumerator enterCreateScreen_Process()
    {
        // Wait for select screen fade out.
        yield return new WaitForSeconds(0.1f);
        UIX.groupCharacterSelectPanelControl.toggle(false);
        // Background camera ready.
        yield return new WaitForSeconds(0.58f);
        avpCamera.transform.localPosition = new Vector3(0f, 0.56f, -3.2f);
        // Change camera.
        selectImageClear();
        avpCamera.targetTexture = createChaImage;
        // Enable character create screen.
        UIX.groupCharacterCreateControl.toggle(true);
        yield break;
    }

    public void leaveCreateScreen()
    {
        StartCoroutine(leaveCreateScreen_Process());
    }

    /// <summary>
    /// Reverses the enter transition: lowers the camera back to y 0.38, unbinds it, and fades the
    /// select panel back in.
    /// </summary>
    private IEnumerator leaveCreateScreen_Process()
    {
        // Wait for character create screen fade out.
        yield return new WaitForSeconds(0.1f);
        UIX.groupCharacterCreateControl.toggle(false);
        // Background camera ready.
        yield return new WaitForSeconds(0.58f);
        avpCamera.transform.localPosition = new Vector3(0f, 0.38f, -3.2f);
        // Clear camera render.
        createImageClear();
        // Select screen fade in.
        UIX.groupCharacterSelectPanelControl.toggle(true);
        yield break;
    }

    /// <summary>
    /// Resets all six class controls, then toggles on the pair for the chosen class; class 1 turns
    /// on groups 1 and 4. Only the chosen class's menu object stays active, with its fade target
    /// set to 1. Then the preview coroutine restarts for that class.
    /// </summary>
    public void createSelectClass(int classIndex)
    {
        createCharacter_SelectedIndex = classIndex;
        groupCharacterCreateClass_Control[0].reset();
        groupCharacterCreateClass_Control[1].reset();
        groupCharacterCreateClass_Control[2].reset();
        groupCharacterCreateClass_Control[3].reset();
        groupCharacterCreateClass_Control[4].reset();
        groupCharacterCreateClass_Control[5].reset();
        groupCharacterCreateClass_Control[createCharacter_SelectedIndex].toggle(true);
        groupCharacterCreateClass_Control[createCharacter_SelectedIndex + 3].toggle(true);

        createMenuFades[0] = Vector2.zero;
        createMenuGameObject[0].SetActive(false);
        createMenuFades[1] = Vector2.zero;
        createMenuGameObject[1].SetActive(false);
        createMenuFades[2] = Vector2.zero;
        createMenuGameObject[2].SetActive(false);
        createMenuFades[classIndex].x = 0f;
        createMenuFades[classIndex].y = 1f;
        createMenuGameObject[classIndex].SetActive(true);

        StartCoroutine(createCharacterPreview());
    }

    /// <summary>
    /// Shows only the chosen class's preview model and equips its default weapon and equipment, or
    /// the avatar versions when preview mode is not 0. It strips part 2 and waits for mrpQueue to
    /// drain. Then it points the camera at the create texture.
    /// </summary>
    private IEnumerator createCharacterPreview()
    {
        ChaDirector avpCharacter = null;
        avpCamera.gameObject.SetActive(false);
        avpCamera.targetTexture = null;
        // Wait a frame for make sure camera rendering and object position is set.
        yield return new WaitForEndOfFrame();
        // Change avatar depend on selected chaData.
        for (int i = 0; i < 3; i++)
        {
            // Here the class index maps straight to the preview index, unlike the classType
            // division used for existing characters.
            bool result = createCharacter_SelectedIndex == i;
            this.avpCharacter[i].gameObject.SetActive(result);
            // Yields a frame after each activation, so the model switch alone takes three frames.
            yield return new WaitForEndOfFrame();
            if (result)
            {
                avpCharacter = this.avpCharacter[i];
            }
        }
        yield return new WaitForEndOfFrame();

        // Observe idle animation pose.
        avpCharacter.chaAnimation.playCostumeIdle();
        // Wait a frame for make sure character ready.
        yield return new WaitForEndOfFrame();
        // Update equipment.
        {
            if (createPreviewMode == 0)
            {
                // Parts 0 and 1 come from the per-class default tables.
                avpCharacter.recEquip(DataBaseCharacter.defaultWeapon[createCharacter_SelectedIndex], 0);
                avpCharacter.recEquip(DataBaseCharacter.defaultEquipment[createCharacter_SelectedIndex], 1);
            }
            else
            {
                avpCharacter.recEquip(DataBaseCharacter.defaultWeaponAvatar[createCharacter_SelectedIndex], 0);
                avpCharacter.recEquip(DataBaseCharacter.defaultEquipmentAvatar[createCharacter_SelectedIndex], 1);
            }
            avpCharacter.recStrip(2);
            // Wait to make sure all ready.
            yield return new WaitForEndOfFrame();
            while (avpCharacter.chaCustom.mrpQueue.Count > 0)
            {
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForEndOfFrame();
            avpCharacter.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            avpCharacter.chaAnimation.transform.localRotation = Quaternion.identity;
            // Animation pose and equipment change wait.
            yield return new WaitForSeconds(0.1f);
        }
        // Change camera.
        avpCamera.targetTexture = createChaImage;
        avpCamera.gameObject.SetActive(true);
        yield break;
    }

    /// <summary>
    /// Sends the create request with the selected slot, a class type in steps of 100 (class index 1
    /// gives 200) and the current name text.
    /// </summary>
    public void createCharacter()
    {
        NetworkManager.main.reqCreateCharacter(selectCharacter_SelectedIndex, ((createCharacter_SelectedIndex + 1) * 100), createName.text);
    }

    public void createCharacterComplete_UpdateUI(int slot)
    {
        StartCoroutine(createCharacterComplete_Process(slot));
    }

    /// <summary>
    /// After a create succeeds, this closes the create panel, refreshes the slot and poses the new
    /// character on its class model. It waits for the create panel's fade to reach 0 and restores
    /// the select camera height. Then it captures into the slot's texture and reopens the select
    /// panel 0.58 s later.
    /// </summary>
    private IEnumerator createCharacterComplete_Process(int slot)
    {
        yield return new WaitForEndOfFrame();

        UIX.groupCharacterCreateControl.toggle(false);

        // Reflesh character select screen.
        selectListSetContent(DataManager.dataAccount.dataCharacters[slot], selectList_UICollectors[slot]);

        // Change Character model depend on selected chaData.
        {
            ChaDirector avpCharacter = null;
            for (int i = 0; i < 3; i++)
            {
                bool result = (int)DataManager.dataAccount.dataCharacters[slot].classType == (i + 1) * 100;
                this.avpCharacter[i].gameObject.SetActive(result);
                if (result)
                {
                    avpCharacter = this.avpCharacter[i];
                }
            }

            // Observe idle animation pose.
            avpCharacter.chaAnimation.playCostumeIdle();
            // Wait a frame for make sure character ready.
            yield return new WaitForEndOfFrame();
            // Specified character equipment.
            for (int i = 0; i < 3; i++)
            {
                if (DataManager.dataAccount.dataCharacters[slot].equipmentSetBase[i] > -1)
                {
                    avpCharacter.recEquip(DataManager.dataAccount.dataCharacters[slot].equipmentSetBase[i], i);
                }
                else
                {
                    avpCharacter.recStrip(i);
                }
            }
            avpCharacter.transform.localRotation = Quaternion.Euler(0f, 180f, 0f); // 元に戻す。
            avpCharacter.chaAnimation.transform.localRotation = Quaternion.identity;

            // Wait to make sure all ready.
            yield return new WaitForEndOfFrame();
            while (avpCharacter.chaCustom.mrpQueue.Count > 0)
            {
                yield return new WaitForEndOfFrame();
            }
            // Wait for character select screen fade in.
            while (UIX.groupCharacterCreateControl.fade.x > 0f)
            {
                yield return new WaitForEndOfFrame();
            }

            // Change active button.
            if (DataManager.dataAccount.dataCharacters[slot].State == DataStateCharacter.States.Active)
            {
                selectListButton[0].gameObject.SetActive(true);
                selectListButton[1].gameObject.SetActive(false);
            }
            else
            {
                selectListButton[0].gameObject.SetActive(false);
                selectListButton[1].gameObject.SetActive(true);
            }

            // Background camera ready.
            avpCamera.transform.localPosition = new Vector3(0f, 0.38f, -3.2f);
            // Wait a frame for make sure camera rendering and object position is set.
            yield return new WaitForEndOfFrame();
        }

        // Capture.
        yield return StartCoroutine(selectGetChaImage(slot));
        // Select list reflesh.
        {
            selectList_UICollectors[slot].uiRawImage[0].texture = selectChaImages[slot];
            selectList_UICollectors[slot].uiRawImage[0].color = Color.white;
            // Renders the camera once by hand, as in selectScreenInitialize, since
            // selectGetChaImage turned the camera object off.
            avpCamera.Render();
        }

        // Wait for character select screen.
        yield return new WaitForSeconds(0.58f);
        {
            // Re-enables the camera so it keeps rendering into the slot texture bound by
            // selectGetChaImage.
            avpCamera.gameObject.SetActive(true);
            UIX.groupCharacterSelectPanelControl.toggle(true);
        }

        yield break;
    }

    public void createCharacterFail_NameInvalid()
    {
        UINotice.Open(mainCanvas, "Notice", "Your character name is invalid please try again.", this, new bool[] { true, false, false }, new string[] { "OK", string.Empty, string.Empty }, new string[] { string.Empty, string.Empty, string.Empty }, new object[3]);
    }

    public void createCharacterFail_NameExist()
    {
        UINotice.Open(mainCanvas, "Notice", "Your character name is already exist please try again.", this, new bool[] { true, false, false }, new string[] { "OK", string.Empty, string.Empty }, new string[] { string.Empty, string.Empty, string.Empty }, new object[3]);
    }

    public void createCharacterFail_UpdateUI()
    {
        UINotice.Open(mainCanvas, "Notice", "Can't create new character please try again.", this, new bool[] { true, false, false }, new string[] { "OK", string.Empty, string.Empty }, new string[] { string.Empty, string.Empty, string.Empty }, new object[3]);
    }

    /// <summary>
    /// Ticks the create panel and all six class controls every frame. Menu scaling runs only while
    /// the create panel is at least partly visible: each menu's fade x passes through
    /// mainAnimationCurve to set a scale between 0.9 and 1.1.
    /// </summary>
    void createUpdate()
    {
        UIX.groupCharacterCreateControl.update(mainAnimationCurve);
        groupCharacterCreateClass_Control[0].update(mainAnimationCurve);
        groupCharacterCreateClass_Control[1].update(mainAnimationCurve);
        groupCharacterCreateClass_Control[2].update(mainAnimationCurve);
        groupCharacterCreateClass_Control[3].update(mainAnimationCurve);
        groupCharacterCreateClass_Control[4].update(mainAnimationCurve);
        groupCharacterCreateClass_Control[5].update(mainAnimationCurve);

        if (UIX.groupCharacterCreateControl.fade.x > 0f)
        {
            for (int i = 0; i < 3; i++)
            {
                // Fade01 is called with a rate of 12 on each menu's fade state, once per frame.
                createMenuFades[i] = MathX.Fade01(createMenuFades[i], 12f);
                createMenuTransform[i].localScale = VectorX.LerpV3(Vector3.one * 0.9f, Vector3.one * 1.1f, mainAnimationCurve.Evaluate(createMenuFades[i].x));
            }
        }
    }

    // ---------------------------------------------------------------- //
    // createScreen - Preview.
    // ---------------------------------------------------------------- //

    private static Dictionary<int, RenderTexture> selectChaImages = new Dictionary<int, RenderTexture>();
    /// <summary>
    /// The slot textures, the create texture and this flag are static, so they outlive any single
    /// instance of this component and are reused.
    /// </summary>
    private static bool createRTTInitialized = false;
    private static RenderTexture createChaImage;

    /// <summary>
    /// Makes sure the slot has a 512x512 ARGB32 texture with a 16-bit depth buffer and 2x
    /// anti-aliasing. It binds that texture to the camera with a full viewport and yields until the
    /// texture reports created. The camera object is turned off first; callers render it by hand or
    /// re-enable it.
    /// </summary>
    public IEnumerator selectGetChaImage(int index)
    {
        if (avpCamera.gameObject.activeSelf)
        {
            avpCamera.gameObject.SetActive(false);
        }

        // RTT not native size?
        if (!selectChaImages.ContainsKey(index))
        {
            // Created only on the slot's first capture; later captures reuse the same texture
            // object.
            selectChaImages[index] = new RenderTexture(512, 512, 16, RenderTextureFormat.ARGB32);
            selectChaImages[index].name = "CharacterAvatar" + index;
            selectChaImages[index].anisoLevel = 0;
            selectChaImages[index].filterMode = FilterMode.Bilinear;
            selectChaImages[index].wrapMode = TextureWrapMode.Clamp;
            selectChaImages[index].generateMips = false;
            selectChaImages[index].mipMapBias = 0.25f;
            selectChaImages[index].antiAliasing = 2;
        }
        // RTT not ready?
        selectChaImages[index].Release();
        // Send to camera target texture.
        avpCamera.targetTexture = selectChaImages[index];
        avpCamera.rect = new Rect(0f, 0f, 1f, 1f);
        // Create.
        selectChaImages[index].Create();
        // Yields frame by frame until IsCreated reports true.
        while (!selectChaImages[index].IsCreated())
        {
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Unbinds the camera, so later renders stop writing into a slot texture.
    /// </summary>
    private void selectImageClear()
    {
        avpCamera.targetTexture = null;
    }

    /// <summary>
    /// Uses the same texture settings as the slot captures, but a single shared texture that is
    /// built on the first call only. Each call rebinds the texture to the camera and returns it for
    /// the create screen's RawImage.
    /// </summary>
    public RenderTexture createGetChaImage()
    {
        if (avpCamera.gameObject.activeSelf)
        {
            avpCamera.gameObject.SetActive(false);
        }
 
        if (!createRTTInitialized)
        {
            createChaImage = new RenderTexture(512, 512, 16, RenderTextureFormat.ARGB32);
            createChaImage.name = "CharacterAvatar";
            createChaImage.anisoLevel = 0;
            createChaImage.filterMode = FilterMode.Bilinear;
            createChaImage.wrapMode = TextureWrapMode.Clamp;
            createChaImage.generateMips = false;
            createChaImage.mipMapBias = 0.25f;
            createChaImage.antiAliasing = 2;
            createRTTInitialized = true;
        }

        // Send to camera target texture.
        avpCamera.targetTexture = createChaImage;
        avpCamera.rect = new Rect(0f, 0f, 1f, 1f);
        // Create.
        createChaImage.Create();
        // The camera object stays off here; createCharacterPreview re-enables it.
        return createChaImage;
    }

    private void createImageClear()
    {
        avpCamera.targetTexture = null;
    }

    /// <summary>
    /// Root placed at y -500 in avpInitialize; it holds the camera, the background and the preview
    /// models.
    /// </summary>
    Transform avpRoot;
    public GameObject[] avpChaObject;
    /// <summary>
    /// Public, but avpInitialize replaces it with a newly built camera on its first run.
    /// </summary>
    public Camera avpCamera;
    public Sprite[] avpSprite;
    /// <summary>
    /// Preview models indexed 0 to 2, one per class, created in avpInitialize.
    /// </summary>
    ChaDirector[] avpCharacter = new ChaDirector[3];
    /// <summary>
    /// Set only after all three models exist, so a second avpInitialize call skips the whole build.
    /// </summary>
    bool avpInitialized = false;

    /// <summary>
    /// Builds the preview rig once. It creates a camera with a 36 degree field of view and a 1 to
    /// 10 clip range under a root at y -500. It adds a background billboard 2.96 units ahead of the
    /// root origin, turned to face the camera. Finally it adds three preview models, created a
    /// frame apart and placed at the root origin facing the camera.
    /// </summary>
    public IEnumerator avpInitialize()
    {
        if (!avpInitialized)
        {
            avpRoot = new GameObject("AvatarPreviewGroup").transform;
            avpRoot.transform.position = new Vector3(0f, -500f, 0f);
            avpRoot.transform.rotation = Quaternion.identity;

            avpCamera = new GameObject("AvatarPreview_Camera").AddComponent<Camera>();
            avpCamera.transform.SetParent(avpRoot);
            avpCamera.transform.localPosition = new Vector3(0f, 0.38f, -3.2f);
            avpCamera.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            // Depth -5 makes it render before cameras with a higher depth.
            avpCamera.depth = -5f;
            avpCamera.fieldOfView = 36f;
            avpCamera.nearClipPlane = 1f;
            avpCamera.farClipPlane = 10f;
            avpCamera.clearFlags = CameraClearFlags.SolidColor;
            avpCamera.backgroundColor = new Color(0f, 0f, 0f, 1f);
            avpCamera.useOcclusionCulling = false;

            // Background scene.

            GameObject bgObject = new GameObject("AvatarPreview_BG");
            bgObject.AddComponent<MeshFilter>().sharedMesh = Resources.Load<Mesh>("GUI/Meshes/stmPlant_SharedBillboard_bounds2x");
            MeshRenderer bgObjectRnd = bgObject.AddComponent<MeshRenderer>();
            bgObjectRnd.sharedMaterial = Resources.Load<Material>("GUI/Materials/matGUI_AvatarPreviewBG_Login");
            bgObjectRnd.shadowCastingMode = ShadowCastingMode.Off;
            bgObjectRnd.receiveShadows = false;
            bgObject.transform.SetParent(avpRoot);
            bgObject.transform.localPosition = new Vector3(0f, 0.28f, 2.96f);
            bgObject.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            bgObject.transform.localScale = new Vector3(18f, 18f, 18f);

            // Left inactive; later code enables it only when a target texture is bound.
            avpCamera.gameObject.SetActive(false);

            yield return new WaitForEndOfFrame();

            // Characters.
            {
                // The models are created one per frame in class order, so their indexes match the
                // classType mapping used elsewhere.
                avpCharacter[0] = ClientManager.main.createNewCharacter(false, ChaDirector.modes.CostumeStage, avpChaObject[0], Vector3.zero, -100, "AvatarPreview_Alan", DataBaseCharacter.types.Swordsman, 0, 0, -1, -1, -1);
                yield return new WaitForEndOfFrame();
                avpCharacter[1] = ClientManager.main.createNewCharacter(false, ChaDirector.modes.CostumeStage, avpChaObject[1], Vector3.zero, -200, "AvatarPreview_Elona", DataBaseCharacter.types.Archer, 0, 0, -1, -1, -1);
                yield return new WaitForEndOfFrame();
                avpCharacter[2] = ClientManager.main.createNewCharacter(false, ChaDirector.modes.CostumeStage, avpChaObject[2], Vector3.zero, -300, "AvatarPreview_Stella", DataBaseCharacter.types.Magician, 0, 0, -1, -1, -1);
                yield return new WaitForEndOfFrame();
                for (int i = 0; i < 3; i++)
                {
                    // Reparents each model under the root and resets its position and facing after
                    // creation.
                    avpCharacter[i].transform.SetParent(avpRoot);
                    avpCharacter[i].transform.localPosition = Vector3.zero;
                    avpCharacter[i].transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                }
            }
            avpInitialized = true;
        }
        yield break;
    }

    // ---------------------------------------------------------------- //
    // createScreen - Name set.
    // ---------------------------------------------------------------- //

    public Text createName;

    /// <summary>
    /// 0 means no pending keyboard result, and 1 means the result goes into the character name.
    /// </summary>
    private int keyboardMode = 0;
    private TouchScreenKeyboard keyboard;

    /// <summary>
    /// Opens the on-screen keyboard with the current name; checkKeyboard reads the result once the
    /// keyboard reports done.
    /// </summary>
    public void createSetName()
    {
        keyboardMode = 1;
        keyboard = TouchScreenKeyboard.Open(createName.text, TouchScreenKeyboardType.Default);
    }

    /// <summary>
    /// Polled from Update. When the keyboard reports done in mode 1, an empty or whitespace-only
    /// entry resets the name to placeholder text. The mode then returns to 0, so the result is
    /// applied once.
    /// </summary>
    private void checkKeyboard()
    {
        if (keyboard != null)
        {
            if (keyboardMode != 0)
            {
                if (keyboard.done)
                {
                    switch (keyboardMode)
                    {
                        case 1:
                            string value = keyboard.text;
                            if (value.Trim() == string.Empty || string.IsNullOrEmpty(value))
                            {
                                createName.text = "Character Name";
                            }
                            else
                            {
                                createName.text = value;
                            }
                            break;
                    }
                    keyboardMode = 0;
                }
            }
        }
    }

    // ---------------------------------------------------------------- //
    // createScreen - Preview mode.
    // ---------------------------------------------------------------- //

    public Image[] createPreviewButton;

    private int createPreviewMode = 0;

    /// <summary>
    /// Switches the create preview between the default set (mode 0) and the avatar set (any other
    /// mode). It updates the button tints and re-equips parts 0 and 1 on the current class's model
    /// in place, and does nothing when the mode is unchanged.
    /// </summary>
    public void createPreviewModeToggle(int mode)
    {
        if (createPreviewMode != mode)
        {
            if (mode == 0)
            {
                createPreviewButton[0].color = new Color(1f, 1f, 1f, 0.25f);
                createPreviewButton[1].color = new Color(0f, 0f, 0f, 0.25f);

                ChaDirector avpCharacter = this.avpCharacter[createCharacter_SelectedIndex];
                avpCharacter.recEquip(DataBaseCharacter.defaultWeapon[createCharacter_SelectedIndex], 0);
                avpCharacter.recEquip(DataBaseCharacter.defaultEquipment[createCharacter_SelectedIndex], 1);
            }
            else
            {
                createPreviewButton[0].color = new Color(0f, 0f, 0f, 0.25f);
                createPreviewButton[1].color = new Color(1f, 1f, 1f, 0.25f);

                ChaDirector avpCharacter = this.avpCharacter[createCharacter_SelectedIndex];
                avpCharacter.recEquip(DataBaseCharacter.defaultWeaponAvatar[createCharacter_SelectedIndex], 0);
                avpCharacter.recEquip(DataBaseCharacter.defaultEquipmentAvatar[createCharacter_SelectedIndex], 1);
            }

            createPreviewMode = mode;
        }
    }

    // ---------------------------------------------------------------- //
    // Shop.
    // ---------------------------------------------------------------- //

    public GameObject shopObject;
    public RectTransform shopCheckoutRoot;

    /// <summary>
    /// Instantiates the shop prefab and moves its checkout node under this screen's checkout root.
    /// </summary>
    void shopInitilize()
    {
        GameObject shopObjectNew = Instantiate(shopObject);
        UIShop shopObjectRef = shopObjectNew.GetComponent<UIShop>();
        shopObjectRef.nodeCheckout.SetParent(shopCheckoutRoot);
    }

    // ---------------------------------------------------------------- //
    // . @ System.
    // ---------------------------------------------------------------- //

    void Awake()
    {
        main = this;
    }

    /// <summary>
    /// Binds every fade control to its canvas group in the hidden state, then sets up the shop.
    /// </summary>
    void Start()
    {
        UIX.groupCharacterManageControl.initial(groupCharacterManage, false);
        UIX.groupCharacterSelectPanelControl.initial(groupCharacterSelectPanel, false);
        UIX.groupCharacterDeletePanelControl.initial(groupDelete, false);
        UIX.groupCharacterCreateControl.initial(groupCharacterCreate, false);
        groupCharacterCreateClass_Control[0].initial(groupCharacterCreateClass[0], false);
        groupCharacterCreateClass_Control[1].initial(groupCharacterCreateClass[1], false);
        groupCharacterCreateClass_Control[2].initial(groupCharacterCreateClass[2], false);
        groupCharacterCreateClass_Control[3].initial(groupCharacterCreateClass[3], false);
        groupCharacterCreateClass_Control[4].initial(groupCharacterCreateClass[4], false);
        groupCharacterCreateClass_Control[5].initial(groupCharacterCreateClass[5], false);

        shopInitilize();
    }

    /// <summary>
    /// Runs each frame: panel fades and arrows, delete countdown, create animations, then keyboard
    /// polling.
    /// </summary>
    void Update()
    {
        manageUpdate();
        selectUpdate();
        deleteUpdate();
        createUpdate();

        checkKeyboard();
    }

    /// <summary>
    /// Unbinds the camera before releasing the textures, so it no longer targets them. The static
    /// textures are released but stay in the dictionary and the field, and createRTTInitialized
    /// stays true. Both getters call Create again before the next use.
    /// </summary>
    void OnDestroy()
    {
        if (avpCamera != null)
        {
            avpCamera.targetTexture = null;
        }

        foreach (var text in selectChaImages)
        {
            if (text.Value != null)
            {
                if (text.Value.IsCreated())
                {
                    text.Value.Release();
                }
            }
        }

        if (createChaImage != null)
        {
            if (createChaImage.IsCreated())
            {
                createChaImage.Release();
            }
        }
    }
}
