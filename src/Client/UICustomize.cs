/*
 * Holds the lobby menu's UI references and per-tab state, and builds pooled, scroll-virtualized
 * lists. uiInventorySlotInitialize replaces the inventory list settings, works out the row count
 * from uiInventorySlotData, sizes the scroll content, and calls uiInventorySlotUpdate. The update
 * places cells only for rows that overlap the viewport: it takes them from a shared queue, or
 * clones the template when the queue is empty, and returns off-screen cells to the queue. Each
 * cell's button passes its slot index to the caller's action and then to uiInventorySlotSelect,
 * which moves the highlight. The account list starts up the same way with one row per entry, so
 * each list's data must be filled before its initialize call.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;

using static UIX;

public partial class UICustomize : MonoBehaviour {
	public static UICustomize main;

	public Canvas canvas;
	public GameObject backgroundObject;
	public Sprite spriteEmpty;
	public AnimationCurve tabGroup_FadeCurve = new AnimationCurve();

	// UI Inventory Data
	private UIInventoryData uiInventoryData = new UIInventoryData();
	/// <summary>
	/// Prefab cloned by uiInventorySlotUpdate whenever the idle queue is empty; each clone is named
	/// InventorySlotPool and parented under the current scroll content.
	/// </summary>
	public UIElementCollector uiInventorySlotTemplate;
	/// <summary>
	/// Idle inventory cells waiting for reuse; cells leaving the view are enqueued here and visible
	/// rows dequeue from it.
	/// </summary>
	private Queue<UIElementCollector> uiInventorySlotQueue = new Queue<UIElementCollector>();
	/// <summary>
	/// Source list for the inventory grid: its Count sets the row total and the loop bound, and
	/// each index is the id stored on a cell's button.
	/// </summary>
	private List<InventorySlot> uiInventorySlotData = new List<InventorySlot>();

	// UI AccountList Data
	private UIAccountListData uiAccListData = new UIAccountListData();
	/// <summary>
	/// Row template for the account list, used in the same pooled way as the inventory slot
	/// template.
	/// </summary>
	public UIElementCollector uiAccListTemplate;
	private Queue<UIElementCollector> uiAccListQueue = new Queue<UIElementCollector>();
	/// <summary>
	/// Each entry becomes one row, since uiAccListInitialize uses this Count directly as
	/// contentRowTotal.
	/// </summary>
	private List<UIAccountList> uiAccListData_Unit = new List<UIAccountList>();

	// UI MailList Data
	private UIMailListData uiMailListData = new UIMailListData();
	/// <summary>
	/// Mail and rank lists keep the same template, idle-queue and data layout as the inventory and
	/// account lists.
	/// </summary>
	public UIElementCollector uiMailListTemplate;
	private Queue<UIElementCollector> uiMailListQueue = new Queue<UIElementCollector>();
	private List<DataStateMail> uiMailList_Object = new List<DataStateMail>();

	// UI RankList Data
	private UIRankListData uiRankListData = new UIRankListData();
	public UIElementCollector uiRankListTemplate;
	private Queue<UIElementCollector> uiRankListQueue = new Queue<UIElementCollector>();

	Vector2 menuAnchoredPositionProcess = Vector2.zero;

	/*
	 * PLAYER TAB
	 */
	[HideInInspector]
	public MenuTabControl playerTabControl;
	public CanvasGroup playerTabMenuGroup;
	public CanvasGroup playerShareContentGroup;
	public CanvasGroup[] playerTabContentGroup;
	public Image[] playerTabMenuSelected;
	public UIScrollArea[] playerTabScrollArea;

	public CanvasGroup playerInfoGroup;
	CanvasGroupControl playerInfoGroupControl = new CanvasGroupControl();
	public Text playerTabInventoryDescFix;
	public UIAnimateTextSlide playerTabInventoryDescSlide;

	public Image[] playerSetupIcon;
	public Image[] playerSetupHilight;
	public Image[] playerSetupStripButton;
	int playerSetupMode = -1;
	DataBaseItemEquipment.Types playerSetupEquipmentSubType;
	DataBaseCharacter.types playerSetupRequireClass = DataBaseCharacter.types.AllClass; // DEFAULT

	public Image[] playerInvenEquipButton;
	public Image[] playerInvenDeleteButton;

	public Text[] playerParamText;
	int[] playerParamValue_Base = new int[4];
	int[] playerParamValue_Compare = new int[4];
	public Image[] playerParamArrow;
	public Sprite[] playerAvatar;
	bool playerCharEquip_Initialized = false;
	bool playerCharEquip_ChangeFlag = false;
	int[] playerCharEquip_CurrentID = new int[3];

	public CanvasGroup playerSkillUp_Group;
	CanvasGroupControl playerSkillUp_GroupControl = new CanvasGroupControl();
	public Image[] playerSkillUp_Button;
	public Text[] playerSkillUp_Text;
	public Image playerSkillUp_Gauge;
	int playerSkillUp_Cost;

	public Text[] playerItemText;

	/*
	 * INVENTORY TAB
	 */
	[HideInInspector]
	public MenuTabControl invenTabControl;
	public CanvasGroup invenTabMenuGroup;
	public CanvasGroup invenShareContentGroup;
	public CanvasGroup[] invenTabContentGroup;
	public Image[] invenTabMenuSelected;
	public UIScrollArea invenScrollArea;

	public CanvasGroup invenInfoGroup;
	CanvasGroupControl invenInfoGroupControl = new CanvasGroupControl();
	public Text invenDescFix;
	public UIAnimateTextSlide invenDescSlide;
	public GameObject[] invenManageToolObjects;
	public Text invenTotalText;
	public Image invenDeleteButton;

	/*
	 * UPGRADE TAB
	 */
	[HideInInspector]
	public MenuTabControl upgradeTabControl;
	public CanvasGroup upgradeTabMenuGroup;
	public CanvasGroup upgradeShareContentGroup;
	public CanvasGroup[] upgradeTabContentGroup;
	public Image[] upgradeTabMenuSelected;
	public UIScrollArea upgradeScrollArea;

	int upgradeData_BaseId = -1;
	int upgradeData_UniqueId = -1;
	string upgradeData_Name = string.Empty;

	public GameObject[] upgradeOpt_UI;
	
	public CanvasGroup upgradeUP_EfxGroup;
	public CanvasGroupControl upgradeUP_EfxGroupControl = new CanvasGroupControl();
	public Image[] upgradeUP_Image;
	public Text[] upgradeUP_Text;

	/*
	 * GROUP TAB
	 */
	[HideInInspector]
	public MenuTabControl groupTabControl;
	public CanvasGroup groupTabMenuGroup;
	public CanvasGroup groupShareContentGroup;
	public CanvasGroup[] groupTabContentGroup;
	public Image[] groupTabMenuSelected;
	public UIScrollArea[] groupScrollArea;
	DataStateUnit groupUnitData;

	public Text[] groupListTotalText;
	public GameObject[] groupManageToolObject;
	public Image[] groupManageToolImage;

	public GameObject groupProfileObject;
	public Sprite[] groupProfileSprites;
	public Image[] groupProfileImages;
	public Text[] groupProfileTexts;
	int groupProfileCharacterSelected;

	public GameObject groupInspectObject;
	public Text[] groupInspectText;
	public Image[] groupInspectImage;
	public RawImage groupInspectAvatarImage;
	public GameObject groupInspectAvatarLoadingNoticeObject;

	public GameObject groupGuildCreateObject;
	public Image groupGuildCreateButton;
	public Text[] groupGuildCreateText;

	public Text[] groupGuildProfileText;
	public GameObject[] groupGuildProfileRankObject;
	public GameObject[] groupGuildProfileObject;

	/*
	 * Shop TAB
	 */
	public GameObject shopObject;
	public RectTransform[] shopRootNodes;

	[HideInInspector]
	public MenuTabControl shopTabControl;
	public CanvasGroup shopTabMenuGroup;
	public Image[] shopTabMenuSelected;

	/*
	 * MAIL TAB
	 */
	[HideInInspector]
	public MenuTabControl mailTabControl;
	public CanvasGroup mailTabMenuGroup;
	public CanvasGroup mailShareContentGroup;
	public CanvasGroup[] mailTabContentGroup;
	public Image[] mailTabMenuSelected;
	public UIScrollArea[] mailScrollArea;

	public GameObject[] mailContentObject;
	public Text[] mailContentText;
	public Image[] mailContentImage;
	public CanvasGroup mailInfoGroup;
	CanvasGroupControl mailInfoGroup_Control = new CanvasGroupControl();

	/*
	 * PROFILE TAB
	 */
	[HideInInspector]
	public MenuTabControl profileTabControl;
	public CanvasGroup profileTabMenuGroup;
	public CanvasGroup profileShareContentGroup;
	public CanvasGroup[] profileTabContentGroup;
	public Image[] profileTabMenuSelected;

	// Quest Unlock
	public CanvasGroup questUnlockGroup;
	CanvasGroupControl questUnlockGroupControl = new CanvasGroupControl();
	public Text[] questTexts;
	public UIElementCollector[] questUI;
	int questUnlockId = 0;

	/*
	 * RANK TAB
	 */
	[HideInInspector]
	public MenuTabControl rankTabControl;
	public CanvasGroup rankTabMenuGroup;
	public CanvasGroup rankShareContentGroup;
	public CanvasGroup[] rankTabContentGroup;
	public Image[] rankTabMenuSelected;
	public UIScrollArea rankScrollArea;
	public UnityEngine.Material[] rankListCornerMaterials;

	int rankModeSelected;
	public GameObject[] leaderLeagueObject;
	/// <summary>
	/// Two fixed rows of five ascending numbers: the first steps by 20 from 1, the second by 10
	/// from 1 and ends at 40.
	/// </summary>
	readonly int[][] rankModeJumpStep = new int[][] {
		new int[] { 1, 21, 41, 61, 81 },
		new int[] { 1, 11, 21, 31, 40 }
	};
	public Text[] leaderLeagueText;

	public CanvasGroup rankRewardGroup;
	public CanvasGroupControl rankRewardGroupControl = new CanvasGroupControl();
	public GameObject[] rankRewardObjects;
	public Text[] rankRewardTexts;

	/*
	 * Option TAB
	 */
	[HideInInspector]
	public MenuTabControl optionTabControl;
	public CanvasGroup optionTabMenuGroup;
	public CanvasGroup optionShareContentGroup;
	public CanvasGroup[] optionTabContentGroup;
	public Image[] optionTabMenuSelected;

	public Text[] optionTexts;
	public Image optionRegisterBut;

	public Toggle[] optionSoundToggle;
	public Slider[] optionSoundSlide;

	bool optionSettingUpdate;
	float optionSettingUpdateLastTime;

#region CHARACTER-EQUIPMENT STREAMING

	List<CharacterEquipmentStreamingTaskData> CharacterEquipmentStreamingTaskList = new List<CharacterEquipmentStreamingTaskData>();

	bool avstEnabled;
	ChaDirector avstCharacter;
	DataBaseCharacter.types avstClassRequire = DataBaseCharacter.types.Swordsman;
	/// <summary>
	/// Three slots, each starting at -1, matched position by position with the three empty strings
	/// in avstBundleRequire.
	/// </summary>
	int[] avstEquipmentRequire = new int[] { -1, -1, -1 };
	string[] avstBundleRequire = new string[] { string.Empty, string.Empty, string.Empty };
	RawImage targetRawImage;
	GameObject avstLoadingObject;

	bool avstChaRotateEnabled;
	InputTouchTracker avstChaRotateInput = new InputTouchTracker(0);
	Rect avstChaRotateInputRect = new Rect(0,0,1,1);
#endregion

#region keyboard
	int keyboardMode;
	TouchScreenKeyboard keyboard;
#endregion

#region UI INVENTORY HANDLE

	/// <summary>
	/// Earlier list data is cleared and replaced with a fresh instance, so no selection or
	/// active-cell mapping carries over. capViewColumn is the number of slots per row, and slotSize
	/// and slotPadding are in content units. The action receives the clicked slot index as a boxed
	/// int.
	/// </summary>
	void uiInventorySlotInitialize (UIScrollArea scrollArea, UnityAction<object> action, int capViewColumn, float slotSize, float slotPadding, UIInventoryData.DisplayLabelModes displayLabel, bool resetScroll){
		uiInventoryData.Clear();
		uiInventoryData = new UIInventoryData();

		uiInventoryData.capViewColumn = capViewColumn;
		uiInventoryData.slotSize = slotSize;
		uiInventoryData.slotPadding = slotPadding;
		uiInventoryData.displayLabel = displayLabel;
		uiInventoryData.action = action;

		// The float division lets CeilToInt count a partial last row. Example: 23 slots in 5
		// columns gives ceil(4.6) = 5 rows.
		uiInventoryData.contentRowTotal = Mathf.CeilToInt((float)uiInventorySlotData.Count / (float)uiInventoryData.capViewColumn);

		uiInventoryData.scrollArea = scrollArea;
		// Scrolls back to the top; when false, the current offset is kept and the visible rows are
		// worked out from it.
		if(resetScroll){uiInventoryData.scrollArea.contentRect.anchoredPosition = Vector2.zero;}

		// Height is rows times slot size plus padding between rows. With 5 rows, slotSize 100 and
		// padding 10: 5*100 + 4*10 = 540. With zero slots the formula gives minus one padding.
		uiInventoryData.scrollArea.contentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, uiInventoryData.contentRowTotal * uiInventoryData.slotSize + (uiInventoryData.contentRowTotal - 1) * uiInventoryData.slotPadding);

		// The queue is shared across every scroll area that uses this grid, so idle cells are
		// moved under the new content rect and hidden before reuse.
		foreach(UIElementCollector cell in uiInventorySlotQueue){
			cell.gameObject.transform.SetParent(uiInventoryData.scrollArea.contentRect);
			cell.gameObject.SetActive(false);
		}

		// Must be set before the update call, because uiInventorySlotUpdate returns at once while
		// ready is false.
		uiInventoryData.ready = true;

		uiInventorySlotUpdate();
	}
	void uiInventorySlotUpdate (){uiInventorySlotUpdate(false);}
	/// <summary>
	/// Does nothing unless the list is initialized, has a scroll area, and that area is active in
	/// the hierarchy. With forceUpdate, cells already on screen are rebound to their data instead
	/// of being skipped.
	/// </summary>
	void uiInventorySlotUpdate (bool forceUpdate){
		if(!uiInventoryData.ready){return;}
		if(uiInventoryData.scrollArea == null){return;}
		if(!uiInventoryData.scrollArea.gameObject.activeInHierarchy){return;}

		int id = 0;
		bool viewBool = false;

		// The viewport height is the visible window measured from the content's scroll offset.
		Vector2 viewRectSize = uiInventoryData.scrollArea.viewRect.sizeDelta;
		float viewPortMax = viewRectSize.y;

		float rowPosition = 0;
		bool poolActive = false;
		// Rows are scanned from the top, capped at 1000. Both loops stop as soon as id passes the
		// last slot, so nothing runs past the data.
		for(int row = 0; row < 1000; ++row){
			rowPosition = row * (uiInventoryData.slotSize+uiInventoryData.slotPadding);
			// A row covers rowPosition to rowPosition + slotSize, and it counts as visible when
			// that span overlaps the scroll offset plus the viewport height. Example: slotSize
			// 100, padding 10, row 3 starts at 330; with offset 250 and viewport 400, 250 < 430
			// and 650 > 330, so the row is visible.
			viewBool = (uiInventoryData.scrollArea.contentRect.anchoredPosition.y < (rowPosition + uiInventoryData.slotSize) && uiInventoryData.scrollArea.contentRect.anchoredPosition.y + viewPortMax > rowPosition);

			for(int ptr = 0; ptr < uiInventoryData.capViewColumn; ++ptr){
				if(id < uiInventorySlotData.Count){
					if(viewBool){
						// A cell already mapped to this id is left as it is unless forceUpdate
						// asks for a rebind.
						poolActive = uiInventoryData.slotActive.ContainsKey(id);

						if(!poolActive || forceUpdate){
							UIElementCollector poolObj = null;
							if(poolActive){
								poolObj = uiInventoryData.slotActive[id];
							}else{
								// A new clone is enqueued and then dequeued straight away, so both
								// branches take the cell from the queue.
								if(uiInventorySlotQueue.Count == 0){
									GameObject click = Object.Instantiate(uiInventorySlotTemplate.gameObject) as GameObject;
									click.name = "InventorySlotPool";
									click.transform.SetParent(uiInventoryData.scrollArea.contentRect);
									uiInventorySlotQueue.Enqueue(click.GetComponent<UIElementCollector>());
								}
								poolObj = uiInventorySlotQueue.Dequeue();
							}

							// POOL POSITION SIZE
							poolObj.uiRectTransform.localScale = Vector3.one;
							// Columns step right and rows step downward, which is why y is
							// negative: content grows down from its top anchor.
							poolObj.uiRectTransform.anchoredPosition = new Vector2(ptr*(uiInventoryData.slotSize+uiInventoryData.slotPadding), -(row*(uiInventoryData.slotSize+uiInventoryData.slotPadding)));

							// POOL DATA
							poolObj.uiImage[0].sprite = uiInventorySlotData[id].icon;
							// The highlight follows uiInventoryData.selectedIndex, so a recycled
							// cell shows the right selection state when it comes back into view.
							poolObj.uiImage[1].gameObject.SetActive(id == uiInventoryData.selectedIndex);
							// Upgrade mode with modeTabs[2] at 0 gives the highlight and button
							// flash one tint; every other mode uses the green variant.
							if(UILobby.mode == UILobby.Modes.Upgrade && UILobby.modeTabs[2] == 0){
								poolObj.uiImage[1].color = new Color(1f, 0.6328125f, 0.125f, 1);
								poolObj.uiButtonEvent[0].animateColorStart = new Color(1f, 0.6328125f, 0.125f, 0.75f);
								poolObj.uiButtonEvent[0].animateColorEnd = new Color(1f, 0.6328125f, 0.125f, 0);
							}else{
								poolObj.uiImage[1].color = new Color(0.25f, 1f, 0f, 1);
								poolObj.uiButtonEvent[0].animateColorStart = new Color(0.25f, 1f, 0f, 0.5f);
								poolObj.uiButtonEvent[0].animateColorEnd = new Color(0.25f, 1f, 0f, 0);
							}
							poolObj.uiImage[2].color = new Color(1f, 1f, 1f, 0.09375f);

							// Icons stay white unless a label branch below marks the item as in
							// use, which dims it to half grey.
							Color iconMainColor = Color.white;
							// In None mode the text label is hidden and uiImage[3] shows only for
							// slots whose upgradeFlag is set.
							if(uiInventoryData.displayLabel == UIInventoryData.DisplayLabelModes.None){
								poolObj.uiText[0].gameObject.SetActive(false);
								poolObj.uiImage[3].gameObject.SetActive(uiInventorySlotData[id].upgradeFlag);
							}else if(uiInventoryData.displayLabel == UIInventoryData.DisplayLabelModes.Quantity){
								// LABEL STATUS
								// 1. Already Equip
								DataStateCharacter CharObj = DataManager.dataAccount.getCurrentCharacter();
								// In Quantity mode an item counts as equipped only in Status mode,
								// when the current character's itemSet equals the slot's BaseID.
								bool Label_Equip = (UILobby.mode == UILobby.Modes.Status && CharObj.itemSet == uiInventorySlotData[id].BaseID);
								if(Label_Equip){
									poolObj.uiImage[2].color = new Color(1f, 1f, 1f, 1f); // White-BG Fix
									iconMainColor = new Color(0.5f, 0.5f, 0.5f, 1f); // Dim
								}

								// LABEL TEXT
								poolObj.uiText[0].gameObject.SetActive(true);
								poolObj.uiText[0].rectTransform.localScale = Vector3.one * 1.25f;
								poolObj.uiText[0].text = uiInventorySlotData[id].quantity.ToString();

								// LABEL ICON
								poolObj.uiImage[3].gameObject.SetActive(false);
							}else if(uiInventoryData.displayLabel == UIInventoryData.DisplayLabelModes.Equipment){
								bool Label_Equip_0 = false;
								DataStateCharacter CharObj_0 = DataManager.dataAccount.getCurrentCharacter();
								// In Equipment mode the slot's UniqueID is checked against every
								// entry of the character's equipmentSet; any match shows the EQUIP
								// label.
								for(int i = 0; i < CharObj_0.equipmentSet.Length; ++i){
									if(CharObj_0.equipmentSet[i] == uiInventorySlotData[id].UniqueID){
										Label_Equip_0 = true;
										break;
									}
								}
								if(Label_Equip_0){
									poolObj.uiImage[2].color = new Color(1f, 1f, 1f, 1f); // White-BG Fix
									poolObj.uiText[0].gameObject.SetActive(true);
									poolObj.uiText[0].rectTransform.localScale = Vector3.one * 1.1f;
									poolObj.uiText[0].text = "EQUIP";
									iconMainColor = new Color(0.5f, 0.5f, 0.5f, 1f); // Dim
								}else{
									poolObj.uiText[0].gameObject.SetActive(false);
								}

								// LABEL ICON
								poolObj.uiImage[3].gameObject.SetActive(uiInventorySlotData[id].upgradeFlag);
							}else if(uiInventoryData.displayLabel == UIInventoryData.DisplayLabelModes.Skill){
								// LABEL STATUS
								// 1. Already SET
								bool Label_Set = false;
								DataStateCharacter CharObj = DataManager.dataAccount.getCurrentCharacter();
								// In Skill mode, modeTabs[0] at 1 checks the active skill set and
								// then the passive set. A value of 3 compares the single mercenary
								// active and passive ids. Any other value leaves the skill
								// unmarked.
								if(UILobby.modeTabs[0] == 1){
									for(int i = 0; i < CharObj.skillActiveSet.Length; ++i){
										if(CharObj.skillActiveSet[i] == uiInventorySlotData[id].BaseID){
											Label_Set = true;
											break;
										}
									}
									if(!Label_Set){
										for(int i = 0; i < CharObj.skillPassiveSet.Length; ++i){
											if(CharObj.skillPassiveSet[i] == uiInventorySlotData[id].BaseID){
												Label_Set = true;
												break;
											}
										}
									}
								}else if(UILobby.modeTabs[0] == 3){
									// MERCENARY SKILL SET
									Label_Set = (CharObj.mercSkillActiveSet == uiInventorySlotData[id].BaseID);
									if(!Label_Set){
										Label_Set = (CharObj.mercSkillPassiveSet == uiInventorySlotData[id].BaseID);
									}
								}
								if(Label_Set){
									poolObj.uiImage[2].color = new Color(1f, 1f, 1f, 1f); // White-BG Fix
									iconMainColor = new Color(0.5f, 0.5f, 0.5f, 1f); // Dim
								}

								// LABEL TEXT
								poolObj.uiText[0].gameObject.SetActive(true);
								poolObj.uiText[0].rectTransform.localScale = Vector3.one * 1.25f;
								poolObj.uiText[0].text = uiInventorySlotData[id].quantity.ToString();

								// LABEL ICON
								poolObj.uiImage[3].gameObject.SetActive(false);
							}
							poolObj.uiImage[0].color = iconMainColor;

							// POOL ACTION
							poolObj.uiButtonEvent[0].value = id;
							// Listeners are cleared first so a recycled cell does not keep
							// handlers from an earlier binding. The caller's action is added
							// before the highlight handler, so it runs first.
							poolObj.uiButtonEvent[0]._pointerUpEvent.RemoveAllListeners();
							poolObj.uiButtonEvent[0]._pointerUpEvent.AddListener(uiInventoryData.action);
							poolObj.uiButtonEvent[0]._pointerUpEvent.AddListener(uiInventorySlotSelect);

							poolObj.gameObject.SetActive(true);
							// Only newly dequeued cells are added to the map; a forced rebind of a
							// mapped cell keeps its entry, which avoids a duplicate-key Add.
							if(!poolActive){
								uiInventoryData.slotActive.Add(id, poolObj);
							}
						}
					}else{
						// POOL OBJECT OUT OF THE VIEW AREA
						if(uiInventoryData.slotActive.ContainsKey(id)){
							// Cells of rows that leave the viewport are hidden, returned to the
							// shared queue and unmapped, so the number of live cells stays near
							// the visible row count.
							uiInventoryData.slotActive[id].gameObject.SetActive(false);
							uiInventorySlotQueue.Enqueue(uiInventoryData.slotActive[id]);
							uiInventoryData.slotActive.Remove(id);
						}
					}
				}
				id++;
				// id points one past the slot just handled, so this stops the column loop after
				// the last slot; the outer check then ends the row loop.
				if(id > uiInventorySlotData.Count-1){break;}
			}

			if(id > uiInventorySlotData.Count-1){break;}
		}
	}
	/// <summary>
	/// Expects the boxed int id stored on the button. Only currently active cells are touched;
	/// off-screen slots take their highlight from selectedIndex when they are rebound.
	/// </summary>
	void uiInventorySlotSelect (object value){
		int val = (int)value;
		foreach(KeyValuePair<int, UIElementCollector> pool in uiInventoryData.slotActive){
			if(pool.Key == val){
				pool.Value.uiImage[1].gameObject.SetActive(true);
			}else{
				pool.Value.uiImage[1].gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Hides every active highlight and then yields one frame; as an IEnumerator it runs only when
	/// started as a coroutine.
	/// </summary>
	IEnumerator uiInventorySlotDeselect (){
		foreach(KeyValuePair<int, UIElementCollector> poolObj in uiInventoryData.slotActive){
			poolObj.Value.uiImage[1].gameObject.SetActive(false);
		}
		yield return null;
	}

#endregion
#region UI ACCOUNT LIST HANDLE

	/// <summary>
	/// Same reset-and-size sequence as the inventory grid, but with one row per entry and no column
	/// count. Example: 4 entries at height 80 with padding 5 gives 4*80 + 3*5 = 335.
	/// </summary>
	void uiAccListInitialize (UIScrollArea scrollArea, UnityAction<object> action, float listHeight, float listPadding, UIAccountListData.DisplayLabelModes displayLabel, bool resetScroll){
		uiAccListData.Clear();
		uiAccListData = new UIAccountListData();

		uiAccListData.listHeight = listHeight;
		uiAccListData.listPadding = listPadding;
		uiAccListData.displayLabel = displayLabel;
		uiAccListData.action = action;

		uiAccListData.contentRowTotal = uiAccListData_Unit.Count;

		uiAccListData.scrollArea = scrollArea;
		if(resetScroll){uiAccListData.scrollArea.contentRect.anchoredPosition = Vector2.zero;}

		uiAccListData.scrollArea.contentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, uiAccListData.contentRowTotal * uiAccListData.listHeight + (uiAccListData.contentRowTotal - 1) * uiAccListData.listPadding);

		foreach(UIElementCollector cell in uiAccListQueue){
			cell.gameObject.transform.SetParent(uiAccListData.scrollArea.contentRect);
			cell.gameObject.SetActive(false);
		}

		uiAccListData.ready = true;

		uiAccListUpdate();
	}
	/// <summary>
	/// Shorthand that refreshes only the rows not already shown, passing forceUpdate as false.
	/// </summary>
	void uiAccListUpdate (){uiAccListUpdate(false);}
#endregion
}
