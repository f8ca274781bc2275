/*
 * Keeps pooled list views, a tabbed menu and a 3D avatar preview in step for one partial UI
 * controller. Each list holder records the slot objects it is showing, keyed by index. On
 * clearing, it hides them and pushes them back onto a queue kept on the shared UICustomize.main
 * instance. Avatar streaming runs in a fixed order: AvatarStreamingBegin records the request and
 * starts bundle preloading, AvatarStreamingUpdate polls until the bundles are ready and then
 * starts avstGetImage, which dresses and captures the character and finally enables drag rotation.
 * checkKeyboard applies finished on-screen keyboard input according to keyboardMode.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class UICustomize : MonoBehaviour
{

    #region "CLASSES"

    //
    // (Parent Class) UIInventoryData समायोजक
    //
    private class UIInventoryData
    {
        //
        // Public
        //
        public bool ready;
        /// <summary>
        /// May be null; Clear checks it before shrinking the content rect to 1x1 and refreshing its
        /// scrollbar.
        /// </summary>
        public UIScrollArea scrollArea;
        /// <summary>
        /// Number of slot columns per row; starts at 1 in the constructor.
        /// </summary>
        public int capViewColumn;
        public float slotSize;
        public float slotPadding;
        public DisplayLabelModes displayLabel;
        public int contentRowTotal;
        /// <summary>
        /// Slots currently on screen, keyed by slot index; an entry belongs to this map until Clear
        /// or ClearSlot hides it and returns it to UICustomize.main.uiInventorySlotQueue.
        /// </summary>
        public Dictionary<int, UIElementCollector> slotActive;
        public UnityEngine.Events.UnityAction<object> action;
        /// <summary>
        /// -1 means nothing is selected; the constructor starts it there.
        /// </summary>
        public int selectedIndex;

        public enum DisplayLabelModes
        {
            None,
            Quantity,
            Equipment,
            Skill
        }

        /// <summary>
        /// Sizes, padding and row count start at 1 rather than 0, and the selection starts empty at
        /// -1.
        /// </summary>
        public UIInventoryData()
        {
            capViewColumn = 1;
            slotSize = 1;
            slotPadding = 1;
            contentRowTotal = 1;
            slotActive = new Dictionary<int, UIElementCollector>();
            selectedIndex = -1;
        }

        /// <summary>
        /// Marks the holder not ready, collapses the scroll content, then returns every active slot
        /// to the shared pool. UICustomize.main must be set whenever slotActive holds entries.
        /// </summary>
        public void Clear()
        {
            ready = false;
            if (scrollArea != null)
            {
                scrollArea.contentRect.sizeDelta = Vector2.one;
                scrollArea.updateScrollbar();
            }
            
            //
            // Release item slot >> root/content/scroll/view/active
            //
            foreach (KeyValuePair<int, UIElementCollector> currentSlotActive in slotActive)
            {
                // Hidden before being queued so pooled slots stay invisible while they wait for
                // reuse.
                currentSlotActive.Value.gameObject.SetActive(false);
                UICustomize.main.uiInventorySlotQueue.Enqueue(currentSlotActive.Value);
            }

            slotActive.Clear();
            // A fresh dictionary replaces the emptied one, so code still holding the old reference
            // sees an empty map rather than new entries.
            slotActive = new Dictionary<int, UIElementCollector>();
        }

        /// <summary>
        /// An index with no active slot is ignored, so a repeated call for the same index never
        /// queues a slot twice.
        /// </summary>
        public void ClearSlot(int index)
        {
            //
            // Releases item slot >> root/content/scroll/view/active @ target.slot.index and remove value in the context
            //
            if (slotActive.ContainsKey(index) == true)
            {
                slotActive[index].gameObject.SetActive(false);
                UICustomize.main.uiInventorySlotQueue.Enqueue(slotActive[index]);
                slotActive.Remove(index);
            }
        }

    }

    //
    // (Parent Class) UIAccountListData समायोजक
    //
    private class UIAccountListData
    {
        //
        // Public
        //
        public bool ready;
        public UIScrollArea scrollArea;
        public float listHeight;
        public float listPadding;
        public DisplayLabelModes displayLabel;
        public int contentRowTotal;
        /// <summary>
        /// Rows currently shown, keyed by row index; Clear and ClearList return them to
        /// UICustomize.main.uiAccListQueue.
        /// </summary>
        public Dictionary<int, UIElementCollector> listActive;
        public UnityEngine.Events.UnityAction<object> action;
        public int selectedIndex;
        public enum DisplayLabelModes
        {
            None,
            Friend,
            GuildMember
        }

        /// <summary>
        /// Row height and padding start at 1 and selectedIndex at -1 (no selection).
        /// </summary>
        public UIAccountListData()
        {
            listHeight = 1;
            listPadding = 1;
            contentRowTotal = 1;
            listActive = new Dictionary<int, UIElementCollector>();
            selectedIndex = -1;
        }

        /// <summary>
        /// Same release order as the inventory holder: mark not ready, collapse the content, hide
        /// each row and queue it on uiAccListQueue, then empty the map.
        /// </summary>
        public void Clear()
        {
            ready = false;
            if (scrollArea != null)
            {
                scrollArea.contentRect.sizeDelta = Vector2.one;
                scrollArea.updateScrollbar();
            }
            
            //
            // Release Account List >> root/content/scroll/view/active
            //
            foreach (KeyValuePair<int, UIElementCollector> currentListActive in listActive)
            {
                currentListActive.Value.gameObject.SetActive(false);
                UICustomize.main.uiAccListQueue.Enqueue(currentListActive.Value);
            }

            listActive.Clear();
            listActive = new Dictionary<int, UIElementCollector>();
        }

        /// <summary>
        /// Does nothing for an index that is not active, so double release cannot enqueue a row
        /// twice.
        /// </summary>
        public void ClearList(int index)
        {
            //
            // Releases Account List >> root/content/scroll/view/active @ target.List.index and remove value in the context
            //
            if (listActive.ContainsKey(index) == true)
            {
                listActive[index].gameObject.SetActive(false);
                UICustomize.main.uiAccListQueue.Enqueue(listActive[index]);
                listActive.Remove(index);
            }
        }
    }

    /// <summary>
    /// Plain record for one account row; NickName reads "Unnamed" until it is assigned, and
    /// uniqueID starts at 0.
    /// </summary>
    public class UIAccountList
    {
        public long uniqueID;
        public string NickName;

        public UIAccountList()
        {
            NickName = "Unnamed";
        }
    }

    //
    // (Parent Class) UIMailListData समायोजक
    //
    private class UIMailListData
    {
        //
        // Public
        //
        public bool ready;
        public UIScrollArea scrollArea;
        public float listHeight;
        public float listPadding;
        public int contentRowTotal;
        /// <summary>
        /// Mail rows currently shown; they are released to UICustomize.main.uiMailListQueue.
        /// </summary>
        public Dictionary<int, UIElementCollector> listActive;
        public UnityEngine.Events.UnityAction<object> action;
        public int selectedIndex;

        public UIMailListData()
        {
            listHeight = 1;
            listPadding = 1;
            contentRowTotal = 1;
            listActive = new Dictionary<int, UIElementCollector>();
            selectedIndex = -1;
        }

        /// <summary>
        /// Collapses the scroll content and returns every shown mail row to uiMailListQueue,
        /// leaving the holder not ready and empty.
        /// </summary>
        public void Clear()
        {
            ready = false;
            if (scrollArea != null)
            {
                scrollArea.contentRect.sizeDelta = Vector2.one;
                scrollArea.updateScrollbar();
            }

            //
            // Release Mail List >> root/content/scroll/view/active
            //
            foreach (KeyValuePair<int, UIElementCollector> currentListActive in listActive)
            {
                currentListActive.Value.gameObject.SetActive(false);
                UICustomize.main.uiMailListQueue.Enqueue(currentListActive.Value);
            }

            listActive.Clear();
            listActive = new Dictionary<int, UIElementCollector>();
        }

        /// <summary>
        /// Releases one mail row by index; unknown indices are ignored.
        /// </summary>
        public void ClearList(int index)
        {
            //
            // Releases Mail List >> root/content/scroll/view/active @ target.List.index and remove value in the context
            //
            if (listActive.ContainsKey(index) == true)
            {
                listActive[index].gameObject.SetActive(false);
                UICustomize.main.uiMailListQueue.Enqueue(listActive[index]);
                listActive.Remove(index);
            }
        }
    }

    //
    // (Parent Class) UIRankListData समायोजक
    //
    private class UIRankListData
    {
        //
        // Public
        //
        public bool ready;
        public UIScrollArea scrollArea;
        public float listHeight;
        public float listPadding;
        public int contentRowTotal;
        public DisplayStyles displayStyle;
        /// <summary>
        /// Rank rows currently shown; they are released to UICustomize.main.uiRankListQueue.
        /// </summary>
        public Dictionary<int, UIElementCollector> listActive;
        public UnityEngine.Events.UnityAction<object> action;
        public int selectedIndex;

        public enum DisplayStyles
        {
            Solo,
            Guild
        }

        public UIRankListData()
        {
            listHeight = 1;
            listPadding = 1;
            contentRowTotal = 1;
            listActive = new Dictionary<int, UIElementCollector>();
            selectedIndex = -1;
        }

        /// <summary>
        /// Collapses the scroll content and returns every shown rank row to uiRankListQueue,
        /// leaving the holder not ready and empty.
        /// </summary>
        public void Clear()
        {
            ready = false;
            if (scrollArea != null)
            {
                scrollArea.contentRect.sizeDelta = Vector2.one;
                scrollArea.updateScrollbar();
            }
            
            //
            // Release Rank List >> root/content/scroll/view/active
            //
            foreach (KeyValuePair<int, UIElementCollector> currentListActive in listActive)
            {
                currentListActive.Value.gameObject.SetActive(false);
                UICustomize.main.uiRankListQueue.Enqueue(currentListActive.Value);
            }

            listActive.Clear();
            listActive = new Dictionary<int, UIElementCollector>();
        }

        /// <summary>
        /// Releases one rank row by index; unknown indices are ignored.
        /// </summary>
        public void ClearList(int index)
        {
            //
            // Releases Rank List >> root/content/scroll/view/active @ target.List.index and remove value in the context
            //
            if (listActive.ContainsKey(index) == true)
            {
                listActive[index].gameObject.SetActive(false);
                UICustomize.main.uiRankListQueue.Enqueue(listActive[index]);
                listActive.Remove(index);
            }
        }
    }

    //
    // From Menu tab समायोजक
    //
    
    [Serializable]
    public class MenuTabControl
    {
        /// <summary>
        /// Built by the constructor from the passed CanvasGroups, so it is hidden from the
        /// Inspector; tabMenuSelectedBG stays visible.
        /// </summary>
        [HideInInspector]
        public UIX.CanvasGroupControl tabMenuGroup_Control;
        public Image[] tabMenuSelectedBG;
        [HideInInspector]
        public UIX.CanvasGroupControl shareContentGroup_Control;
        [HideInInspector]
        public UIX.CanvasGroupControl[] tabContentGroup_Control;

        /// <summary>
        /// Scratch values reused by Update; tmpColor stays white so only its alpha changes per tab.
        /// </summary>
        private Vector2 tmpAnchoredPositionProcess;
        private Color tmpColor;

        /// <summary>
        /// The tab count comes from newTabMenuSelectedBG.Length, so newTabContentGroup needs at
        /// least that many entries or the loop throws IndexOutOfRangeException. Every highlight
        /// image starts inactive and fully transparent.
        /// </summary>
        public MenuTabControl(CanvasGroup newTabMenuGroup, Image[] newTabMenuSelectedBG, CanvasGroup newShareContentGroup, CanvasGroup[] newTabContentGroup)
        {
            //
            // init canvas group
            //
            tabMenuGroup_Control = new UIX.CanvasGroupControl();
            shareContentGroup_Control = new UIX.CanvasGroupControl();

            //
            // init temporary value
            //
            tmpAnchoredPositionProcess = Vector2.zero;
            tmpColor = Color.white;

            //
            // Style
            //
            tabMenuGroup_Control.initial(newTabMenuGroup, false);
            shareContentGroup_Control.initial(newShareContentGroup, false);

            tabContentGroup_Control = new UIX.CanvasGroupControl[newTabMenuSelectedBG.Length];
            tabMenuSelectedBG = newTabMenuSelectedBG;
            for(int i = 0; i < tabContentGroup_Control.Length; i++)
            {
                tabContentGroup_Control[i] = new UIX.CanvasGroupControl();
                tabContentGroup_Control[i].initial(newTabContentGroup[i], false);

                tabMenuSelectedBG[i].gameObject.SetActive(false);
                tabMenuSelectedBG[i].color = Color.clear;
            }
        }

        /// <summary>
        /// Must run every frame; it uses unscaled delta time at speed 3.2, so fades keep moving
        /// while Time.timeScale is 0. Each tab highlight takes its alpha from its content group's
        /// fade.x.
        /// </summary>
        public void Update(AnimationCurve curve)
        {
            tabMenuGroup_Control.update(curve, 3.2f, Time.unscaledDeltaTime);
            shareContentGroup_Control.update(curve, 3.2f, Time.unscaledDeltaTime);

            for (int i = 0; i < tabContentGroup_Control.Length; i++)
            {
                tabContentGroup_Control[i].update(curve, 3.2f, Time.unscaledDeltaTime);
                tmpColor.a = tabContentGroup_Control[i].fade.x;
                tabMenuSelectedBG[i].color = tmpColor;
                // The highlight's active state follows its content group's GameObject, and
                // SetActive is only called when the two differ.
                if (tabContentGroup_Control[i].canvasGroup.gameObject.activeSelf == true && tabMenuSelectedBG[i].gameObject.activeSelf == false)
                {
                    tabMenuSelectedBG[i].gameObject.SetActive(true);
                } else if (tabContentGroup_Control[i].canvasGroup.gameObject.activeSelf == false && tabMenuSelectedBG[i].gameObject.activeSelf == true)
                {
                    tabMenuSelectedBG[i].gameObject.SetActive(false);
                }
            }

            // While fade.x is 0 the position is left untouched. Otherwise the menu slides from x =
            // -790 to 0 along the curve; with a linear curve and fade.x 0.5 it sits at x = -395.
            if (tabMenuGroup_Control.fade.x > 0)
            {
                tmpAnchoredPositionProcess.x = Mathf.Lerp(-790, 0, curve.Evaluate(tabMenuGroup_Control.fade.x));
                tmpAnchoredPositionProcess.y = 0;
                tabMenuGroup_Control.canvasRect.anchoredPosition = tmpAnchoredPositionProcess;
            }
        }

        /// <summary>
        /// Toggles on only the chosen tab and resets all others; an index outside the array resets
        /// every tab.
        /// </summary>
        public void ToggleTab(int tabIndex)
        {
            for (int i = 0; i < tabContentGroup_Control.Length; i++)
            {
                if (tabIndex == i)
                {
                    tabContentGroup_Control[i].toggle(true);
                } else
                {
                    tabContentGroup_Control[i].reset();
                }
            }
        }

        /// <summary>
        /// Fades out the shared content and every tab's content; the tab menu group itself is left
        /// as is.
        /// </summary>
        public void ClearContent()
        {
            shareContentGroup_Control.toggle(false);
            for (int i = 0; i < tabContentGroup_Control.Length; i++)
            {
                tabContentGroup_Control[i].toggle(false);
            }
        }
    }

    //
    // From Player Status समायोजक
    //
    public class CharacterEquipmentStreamingTaskData
    {
        public bool StreamingBundle = false;
        public ChaDirector targetCharacter = null;
        public int equipmentBaseID = -1;
        public int equipmentSlotIndex = -1;
        public string equipmentBundleName = string.Empty;

        /// <summary>
        /// Bundles a character with the equipment base ID, slot index and bundle name to apply to
        /// it.
        /// </summary>
        public CharacterEquipmentStreamingTaskData(ChaDirector newTargetCharacter, int newEquipmentBaseID, int newEquipmentSlotIndex, string newEquipmentBundleName)
        {
            targetCharacter = newTargetCharacter;
            equipmentBaseID = newEquipmentBaseID;
            equipmentSlotIndex = newEquipmentSlotIndex;
            equipmentBundleName = newEquipmentBundleName;
        }

        /// <summary>
        /// Forwards to recEquip with the stored ID and slot; targetCharacter must be non-null.
        /// </summary>
        public void Equip()
        {
            targetCharacter.recEquip(equipmentBaseID, equipmentSlotIndex);
        }
    }

    #endregion

    #region "METHODS"

    //
    // Avatar Streaming
    //
    void AvatarStreamingBegin(DataBaseCharacter.types classType, int reqWeapon, int reqArmor, int reqHeadgear, RawImage newTargetRawImage, GameObject loadingObject)
    {
        // A request of -1 means that slot is empty and gets an empty bundle name. For example,
        // weapon 42 gives "asb_wpn000042.unity3d" and armor 7 gives "asb_eqm000007.unity3d"; armor
        // and headgear share the eqm prefix.
        avstClassRequire = classType;

        avstEquipmentRequire[0] = reqWeapon;
        avstEquipmentRequire[1] = reqArmor;
        avstEquipmentRequire[2] = reqHeadgear;

        if (avstEquipmentRequire[0] != -1)
        {
            avstBundleRequire[0] = string.Format("asb_wpn{0:000000}.unity3d", avstEquipmentRequire[0]);
        } else {
            avstBundleRequire[0] = string.Empty;
        }

        if (avstEquipmentRequire[1] != -1)
        {
            avstBundleRequire[1] = string.Format("asb_eqm{0:000000}.unity3d", avstEquipmentRequire[1]);
        } else
        {
            avstBundleRequire[1] = string.Empty;
        }

        if (avstEquipmentRequire[2] != -1)
        {
            avstBundleRequire[2] = string.Format("asb_eqm{0:000000}.unity3d", avstEquipmentRequire[2]);
        } else
        {
            avstBundleRequire[2] = string.Empty;
        }

        // The target image stays hidden and the loading object shown until avstGetImage finishes
        // the capture.
        targetRawImage = newTargetRawImage;
        if (targetRawImage.gameObject.activeSelf == true)
        {
            targetRawImage.gameObject.SetActive(false);
        }

        avstLoadingObject = loadingObject;
        if (avstLoadingObject.gameObject.activeSelf == false)
        {
            avstLoadingObject.gameObject.SetActive(true);
        }

        // The preload coroutine runs on DataManager.main, so it is owned by that object rather
        // than this component.
        DataManager.main.StartCoroutine(DataManager.main.assetBundlePreloading(avstBundleRequire));
        // Rotation stays off until the capture completes, and avstEnabled makes
        // AvatarStreamingUpdate start polling.
        avstChaRotateEnabled = false;

        avstEnabled = true;
    }

    /// <summary>
    /// Polls each frame. Once every non-empty bundle name is in DataManager.assetBundleLoaded, it
    /// starts avstGetImage once and clears avstEnabled so the capture is not restarted.
    /// </summary>
    void AvatarStreamingUpdate()
    {
        if (avstEnabled == true)
        {
            bool preloadingComplate = true;
            // In the editor the bundle check is skipped, so the capture starts on the first poll.
            if (Application.isEditor == false)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (avstBundleRequire[i] != string.Empty && DataManager.assetBundleLoaded.ContainsKey(avstBundleRequire[i]) == false)
                    {
                        preloadingComplate = false;
                        break;
                    }
                }
            }

            if (preloadingComplate == true)
            {
                StartCoroutine(avstGetImage());
                avstEnabled = false;
            }
        }

        //
        // Character Rotate
        //
        if (avstChaRotateEnabled == true && avstCharacter != null)
        {
            // The touch region is resized each frame to 40% of the screen width and the full
            // height, tracking resolution changes; its position is left as already set.
            avstChaRotateInputRect.width = Screen.width * 0.4f;
            avstChaRotateInputRect.height = Screen.height;
            avstChaRotateInput.Update(avstChaRotateInputRect);

            if (avstChaRotateInput.phase == InputTouchTracker.Phase.Move)
            {
                // The horizontal drag becomes yaw, scaled to a 1280-pixel-wide reference at 0.84
                // degrees per pixel and negated. On a 1920-wide screen a 100 px drag gives 100 ×
                // 0.667 × 0.84 ≈ 56, so the character turns by -56 degrees.
                avstCharacter.chaAnimation.transform.localRotation *= Quaternion.Euler(0, -(avstChaRotateInput.deltaPosition.x * (1280f / Screen.width) * 0.84f), 0);
            }
        }
    }

    /// <summary>
    /// Works in three stages separated by end-of-frame waits: pick the character for the class,
    /// apply equipment and reset rotation, then render and capture the image.
    /// </summary>
    IEnumerator avstGetImage()
    {
        //
        // Change characters
        //
        UILobby.main.avpCamera.backgroundColor = new Color(0.125f, 0.125f, 0.140625f);
        for (int i = 0; i < 3; i++)
        {
            // Character i matches class value (i + 1) × 100, that is 100, 200 or 300. The match is
            // activated and the others deactivated; if none matches, avstCharacter keeps its
            // earlier value.
            bool jobTarget = avstClassRequire == (DataBaseCharacter.types)((i + 1) * 100);

            if (jobTarget == true)
            {
                if (UILobby.main.avpCharacter[i].gameObject.activeSelf == false)
                {
                    UILobby.main.avpCharacter[i].gameObject.SetActive(true);
                }
                avstCharacter = UILobby.main.avpCharacter[i];
            }
            else if (UILobby.main.avpCharacter[i].gameObject.activeSelf == true)
            {
                UILobby.main.avpCharacter[i].gameObject.SetActive(false);
            }
        }
        avstCharacter.chaAnimation.playCostumeIdle();
        yield return new WaitForEndOfFrame();

        //
        // Setting up a character
        //
        for (int i = 0; i < 3; i++)
        {
            // Slots 0 to 2 are weapon, armor and headgear; -1 strips the slot instead of
            // equipping.
            if (avstEquipmentRequire[i] > -1)
            {
                avstCharacter.recEquip(avstEquipmentRequire[i], i);
            } else
            {
                avstCharacter.recStrip(i);
            }
        }
        // The root faces 180 degrees and the animation child is reset to identity, which clears
        // any rotation left by earlier dragging.
        avstCharacter.transform.localRotation = Quaternion.Euler(0, 180, 0);
        avstCharacter.chaAnimation.transform.localRotation = Quaternion.identity;
        yield return new WaitForEndOfFrame();

        //
        // Get character image
        //
        targetRawImage.texture = UILobby.main.inspectGetImage();
        targetRawImage.color = Color.white;
        UILobby.main.avpCamera.Render();
        yield return new WaitForEndOfFrame();

        //
        // Complate
        //
        UILobby.main.avpCamera.gameObject.SetActive(true);
        if (avstLoadingObject.gameObject.activeSelf == true)
        {
            avstLoadingObject.gameObject.SetActive(false);
        }
        targetRawImage.gameObject.SetActive(true);
        avstChaRotateEnabled = true;
    }

    /// <summary>
    /// Stops polling and rotation at any stage. The character, camera and captured image are only
    /// cleared if a character was chosen earlier.
    /// </summary>
    void avstClear()
    {
        avstEnabled = false;
        avstChaRotateEnabled = false;
        if (avstCharacter != null)
        {
            avstCharacter.gameObject.SetActive(false);
            UILobby.main.avpCamera.gameObject.SetActive(false);
            UILobby.main.inspectClearImage();
        }
    }

    //
    // Operator
    //
    void checkKeyboard()
    {
        // Mode 0 means no keyboard request is pending; nothing happens until the keyboard reports
        // done.
        if (keyboard != null)
        {
            if (keyboardMode != 0 && keyboard.done == true)
            {
                string keyInputForTarget;
                switch (keyboardMode)
                {
                    //
                    // Set Guild name
                    //
                    case 1:
                        {
                            keyInputForTarget = keyboard.text;
                            // Blank or whitespace-only input restores the placeholder guild name
                            // instead of showing an empty label.
                            if (keyInputForTarget.Trim() == string.Empty || string.IsNullOrEmpty(keyInputForTarget) == true)
                            {
                                groupGuildCreateText[0].text = "Your Guild Name";
                            }
                            else
                            {
                                groupGuildCreateText[0].text = keyInputForTarget;
                            }
                        }
                        break;
                }

                // Reset after any finished input, including unhandled modes, so the same result is
                // not applied again on later calls.
                keyboardMode = 0;
            }
        }
    }
    #endregion
}

/// <summary>
/// Holds references to the parts of one pooled row or slot so list code can fill it without
/// searching the hierarchy.
/// </summary>
public class UIElementCollector : MonoBehaviour
{
    public RectTransform uiRectTransform;
    public Text[] uiText;
    public Image[] uiImage;
    public RawImage[] uiRawImage;
    public GameObject[] uiGameObject;
    public RectTransform[] uiRects;
    public UIButtonEvent[] uiButtonEvent;

    /// <summary>
    /// Arrays start empty rather than null, so loops over an unassigned collector see zero
    /// elements.
    /// </summary>
    public UIElementCollector()
    {
        uiText = new Text[0];
        uiImage = new Image[0];
        uiRawImage = new RawImage[0];
        uiGameObject = new GameObject[0];
        uiRects = new RectTransform[0];
        uiButtonEvent = new UIButtonEvent[0];
    }
}
