/*
 * Runs the lobby customize screens: Start preloads item and icon data, fills pools of hidden
 * list-row objects cloned from templates, and builds one MenuTabControl per lobby mode, while
 * Update ticks every pool and mode each frame. showTab opens a mode by showing its shared content,
 * refreshing the tab's contents, then switching the tab. The status section keeps one selected
 * slot in playerSetupMode (-1 none, 0–5 equipment, 10–14 skills, 20 item, 30–31 mercenary skills);
 * playerSelectSlot fills the inventory list for that slot, and equip, strip and delete send
 * network requests. The rec..._UIUpdate handlers then refresh icons and the list. They index
 * uiInventorySlotData with uiInventoryData.selectedIndex, so the two must stay in step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public partial class UICustomize : MonoBehaviour
{
	// Mono Behavior
	//////////////////////////////////////////////

	void Start()
	{
		// Item database and icon data are loaded first because the slot builders and the
		// getItemIcon and getSkillIcon calls made later read from them.
		DataManager.dataAccountPreloadItemDataBase();
		ClientManager.preloadIconData();

		// Initial
		///////////////////////////////////////////
		// UI Inventory Slot

		uiInventorySlotTemplate.gameObject.SetActive(false);

		// The template is hidden before cloning, so each of the 15 pooled slots also starts
		// inactive. The pool is consumed by the inventory slot code, not here.
		uiInventorySlotQueue = new Queue<UIElementCollector>();
		for (int i = 0; i < 15; i++)
		{
			GameObject p_buttonSlot = Instantiate(uiInventorySlotTemplate.gameObject);
			p_buttonSlot.name = "InventorySlotPool";
			uiInventorySlotQueue.Enqueue(p_buttonSlot.GetComponent<UIElementCollector>());
		}

		// UI Account List

		uiAccListTemplate.gameObject.SetActive(false);

		// Same pooling pattern as the inventory slots: six account rows, then six mail rows and
		// eight rank rows below, each cloned from a template hidden beforehand.
		uiAccListQueue = new Queue<UIElementCollector>();
		for (int i = 0; i < 6; i++)
		{
			GameObject p_button = Instantiate(uiAccListTemplate.gameObject);
			p_button.name = "AccountListPool";
			uiAccListQueue.Enqueue(p_button.GetComponent<UIElementCollector>());
		}

		// UI Mail List

		uiMailListTemplate.gameObject.SetActive(false);

		uiMailListQueue = new Queue<UIElementCollector>();
		for (int i = 0; i < 6; i++)
		{
			GameObject p_button = Instantiate(uiMailListTemplate.gameObject);
			p_button.name = "MailListPool";
			uiMailListQueue.Enqueue(p_button.GetComponent<UIElementCollector>());
		}

		// UI Rank List

		uiRankListTemplate.gameObject.SetActive(false);

		uiRankListQueue = new Queue<UIElementCollector>();
		for (int i = 0; i < 8; i++)
		{
			GameObject p_button = Instantiate(uiRankListTemplate.gameObject);
			p_button.name = "RankPool";
			uiRankListQueue.Enqueue(p_button.GetComponent<UIElementCollector>());
		}

		// UI Tab Control
		playerTabControl = new MenuTabControl(playerTabMenuGroup, playerTabMenuSelected, playerShareContentGroup, playerTabContentGroup);
		// Passing false to initial starts each overlay group hidden; they are shown later by
		// toggle(true) when a list entry is selected.
		playerInfoGroupControl.initial(playerInfoGroup, false);
		playerSkillUp_GroupControl.initial(playerSkillUp_Group, false);

		invenTabControl = new MenuTabControl(invenTabMenuGroup, invenTabMenuSelected, invenShareContentGroup, invenTabContentGroup);
		invenInfoGroupControl.initial(invenInfoGroup, false);

		upgradeTabControl = new MenuTabControl(upgradeTabMenuGroup, upgradeTabMenuSelected, upgradeShareContentGroup, upgradeTabContentGroup);
		upgradeUP_EfxGroupControl.initial(upgradeUP_EfxGroup, false);

		groupTabControl = new MenuTabControl(groupTabMenuGroup, groupTabMenuSelected, groupShareContentGroup, groupTabContentGroup);

		// The shop is built from a separate prefab, so its tab control takes the content groups
		// from the UIShop component rather than from fields of this class.
		GameObject p_object = Instantiate(shopObject) as GameObject;
		UIShop p_script = p_object.GetComponent<UIShop>();
		shopTabControl = new MenuTabControl(shopTabMenuGroup, shopTabMenuSelected, p_script.shopShareContentGroup, p_script.shopTabContentGroup);
		// UI Root for Shop Customize Mode
		p_script.nodeShop.SetParent(shopRootNodes[0]);
		// SetParent keeps the world scale by default, so local scale is reset to one and the node
		// is resized to 1280 by 720 under its new root. The checkout node below gets the same
		// treatment under the second root.
		p_script.nodeShop.localScale = Vector3.one;
		p_script.nodeShop.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1280f);
		p_script.nodeShop.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 720f);
		// UI Root for Shop CheckOut Mode
		p_script.nodeCheckout.SetParent(shopRootNodes[1]);
		p_script.nodeCheckout.localScale = Vector3.one;
		p_script.nodeCheckout.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1280f);
		p_script.nodeCheckout.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 720f);

		mailTabControl = new MenuTabControl(mailTabMenuGroup, mailTabMenuSelected, mailShareContentGroup, mailTabContentGroup);
		mailInfoGroup_Control.initial(mailInfoGroup, false);

		profileTabControl = new MenuTabControl(profileTabMenuGroup, profileTabMenuSelected, profileShareContentGroup, profileTabContentGroup);
		questUnlockGroupControl.initial(questUnlockGroup, false);

		rankTabControl = new MenuTabControl(rankTabMenuGroup, rankTabMenuSelected, rankShareContentGroup, rankTabContentGroup);
		rankRewardGroupControl.initial(rankRewardGroup, false);

		optionTabControl = new MenuTabControl(optionTabMenuGroup, optionTabMenuSelected, optionShareContentGroup, optionTabContentGroup);
	}

	void Update()
	{
		// The pooled lists are updated before the mode updates in every frame.
		uiInventorySlotUpdate();
		uiAccListUpdate();
		uiMailListUpdate();
		uiRankListUpdate();

		playerUpdate();
		invenUpdate();
		upgradeUpdate();
		groupUpdate();
		shopUpdate();
		mailUpdate();
		profileUpdate();
		rankUpdate();
		optionUpdate();
		AvatarStreamingUpdate();
		checkKeyboard();
		// debug || experiment
		if (Application.isEditor)
		{
			// Editor-only shortcuts: U requests shop data and O runs the lobby's quest info
			// coroutine for the current character's first quest.
			if (Input.GetKeyDown(KeyCode.U))
			{
				NetworkManager.main.reqShopData();
			}
			if (Input.GetKeyDown(KeyCode.O))
			{
				// The coroutine is started on UILobby.main, so it runs on the lobby's behaviour
				// rather than this one.
				UILobby.main.StartCoroutine(UILobby.main.questInfoProcess(DataManager.dataAccount.getCurrentCharacter().dataQuests[0]));
			}
		}
	}

	void FixedUpdate()
	{
		// Equipment streaming steps at the fixed physics rate instead of once per rendered frame.
		CharacterEquipmentStreamingTaskUpdate();
	}

	/// <summary>
	/// For each mode the order is the same: show the shared content group, fill the tab's contents,
	/// then toggle the tab. The shop's contents are filled by UIShop.main. A mode with no case here
	/// does nothing.
	/// </summary>
	public void showTab(UILobby.Modes mode, int tabIndex)
	{
		switch (mode)
		{
			// status
			case UILobby.Modes.Status:
				playerTabControl.shareContentGroup_Control.toggle(true);
				playerTabInitialize(tabIndex);
				playerTabControl.ToggleTab(tabIndex);
				break;
			case UILobby.Modes.Inventory:
				invenTabControl.shareContentGroup_Control.toggle(true);
				invenTabInitialize(tabIndex);
				invenTabControl.ToggleTab(tabIndex);
				break;
			case UILobby.Modes.Upgrade:
				upgradeTabControl.shareContentGroup_Control.toggle(true);
				upgradeTabInitialize(tabIndex);
				upgradeTabControl.ToggleTab(tabIndex);
				break;
			case UILobby.Modes.Group:
				groupTabControl.shareContentGroup_Control.toggle(true);
				groupTabInitialize(tabIndex);
				groupTabControl.ToggleTab(tabIndex);
				break;
			case UILobby.Modes.Shop:
				shopTabControl.shareContentGroup_Control.toggle(true);
				UIShop.main.shopTabInitialize(tabIndex);
				shopTabControl.ToggleTab(tabIndex);
				break;
			case UILobby.Modes.Mail:
				mailTabControl.shareContentGroup_Control.toggle(true);
				mailTabInitialize(tabIndex);
				mailTabControl.ToggleTab(tabIndex);
				break;
			case UILobby.Modes.Profile:
				profileTabControl.shareContentGroup_Control.toggle(true);
				profileTabInitialize(tabIndex);
				profileTabControl.ToggleTab(tabIndex);
				break;
			case UILobby.Modes.Ranking:
				rankTabControl.shareContentGroup_Control.toggle(true);
				rankTabInitialize(tabIndex);
				rankTabControl.ToggleTab(tabIndex);
				break;
			case UILobby.Modes.Option:
				optionTabControl.shareContentGroup_Control.toggle(true);
				optionTabInitialize(tabIndex);
				optionTabControl.ToggleTab(tabIndex);
				break;
		}
	}
	/// <summary>
	/// Clears the content of all nine tab controls built in Start.
	/// </summary>
	public void clearAllTabContent()
	{
		playerTabControl.ClearContent();
		invenTabControl.ClearContent();
		upgradeTabControl.ClearContent();
		groupTabControl.ClearContent();
		shopTabControl.ClearContent();
		mailTabControl.ClearContent();
		profileTabControl.ClearContent(); 
		rankTabControl.ClearContent();
		optionTabControl.ClearContent();
	}

	/////////////////////////////////////////////
	// status

	public void playerEnter()
	{
		// Runs once per component. The first three base equipment IDs are copied, and the avatar
		// sprite index is the class value divided by 100, minus one: a value of 200 gives index 1.
		if (!playerCharEquip_Initialized)
		{
			DataStateCharacter storageChar = DataManager.dataAccount.getCurrentCharacter();
			playerCharEquip_CurrentID[0] = storageChar.equipmentSetBase[0];
			playerCharEquip_CurrentID[1] = storageChar.equipmentSetBase[1];
			playerCharEquip_CurrentID[2] = storageChar.equipmentSetBase[2];
			playerParamArrow[4].sprite = playerAvatar[((int)storageChar.classType / 100) - 1];
			playerCharEquip_Initialized = true;
		}
		// The overlay groups are reset on every entry, not only on the first one.
		playerInfoGroupControl.reset();
		playerSkillUp_GroupControl.reset();
		Debug.LogWarning("Enter to Player Customize");
	}
	/// <summary>
	/// Each tab opens with nothing selected: the inventory list is cleared, the overlays are
	/// hidden, playerSetupMode goes back to -1 and every highlight is switched off. Only then are
	/// the slot icons refilled. Icons 0–5 are equipment, 6–7 active skills, 8–10 passive skills, 11
	/// the item and 12–13 mercenary skills.
	/// </summary>
	private void playerTabInitialize(int tabIndex)
	{
		// UI Reset
		playerInvenSlotReset();
		playerInfoGroupControl.toggle(false);
		playerSkillUp_GroupControl.toggle(false);

		playerSetupMode = -1;
		for (int i = 0; i < playerSetupHilight.Length; i++)
		{
			playerSetupHilight[i].gameObject.SetActive(false);
		}

		// UI Update
		DataStateCharacter storageChar = DataManager.dataAccount.getCurrentCharacter();
		if (tabIndex == 0)
		{
			for (int i = 0; i < 6; i++)
			{
				// A value of -1 marks an empty slot and shows spriteEmpty.
				if (storageChar.equipmentSet[i] != -1) { playerSetupIcon[i].sprite = ClientManager.getItemIcon(storageChar.equipmentSetBase[i]); }
				else { playerSetupIcon[i].sprite = spriteEmpty; }
			}
			playerCharEquip_UpdateModel();
		}
		else if (tabIndex == 1)
		{
			for (int i = 0; i < 2; i++)
			{
				// A skill value is divided by 10000 to get its icon ID; for example 120003 gives
				// 12.
				if (storageChar.skillActiveSet[i] != -1) { playerSetupIcon[6 + i].sprite = ClientManager.getSkillIcon(storageChar.skillActiveSet[i] / 10000); }
				else { playerSetupIcon[6 + i].sprite = spriteEmpty; }
			}
			for (int i = 0; i < 3; i++)
			{
				if (storageChar.skillPassiveSet[i] != -1) { playerSetupIcon[8 + i].sprite = ClientManager.getSkillIcon(storageChar.skillPassiveSet[i] / 10000); }
				else { playerSetupIcon[8 + i].sprite = spriteEmpty; }
			}
		}
		else if (tabIndex == 2)
		{
			if (storageChar.itemSet != -1) { playerSetupIcon[11].sprite = ClientManager.getItemIcon(storageChar.itemSet); }
			else { playerSetupIcon[11].sprite = spriteEmpty; }

			playerItemTextUpdate();
		}
		else if (tabIndex == 3)
		{
			if (storageChar.mercSkillActiveSet != -1) { playerSetupIcon[12].sprite = ClientManager.getSkillIcon(storageChar.mercSkillActiveSet / 10000); }
			else { playerSetupIcon[12].sprite = spriteEmpty; }
			if (storageChar.mercSkillPassiveSet != -1) { playerSetupIcon[13].sprite = ClientManager.getSkillIcon(storageChar.mercSkillPassiveSet / 10000); }
			else { playerSetupIcon[13].sprite = spriteEmpty; }
		}

		// Tool buttons are switched off and base parameters refreshed for every tab index,
		// including one that matches no branch.
		playerManageToolReset();
		playerParamBaseUpdate();
	}
	public void playerExit()
	{
		playerCharEquip_UpdateModel();
		Debug.LogWarning("Exit from Player Customize");
	}
	/// <summary>
	/// The overlay groups are only animated while the shared content group's fade x is non-zero.
	/// </summary>
	private void playerUpdate()
	{
		playerTabControl.Update(tabGroup_FadeCurve);
		if (playerTabControl.shareContentGroup_Control.fade.x != 0)
		{
			playerInfoGroupControl.update(tabGroup_FadeCurve, 4.8f);
			playerSkillUp_GroupControl.update(tabGroup_FadeCurve, 4.8f);
		}
	}
	/// <summary>
	/// Selecting the slot that is already selected clears the selection. Selecting another slot
	/// builds the inventory list for it. The ranges decide the kind: below 10 equipment, below 20
	/// skill, below 30 item (only 20 is handled), and anything else a mercenary skill.
	/// </summary>
	public void playerSelectSlot(int newSetupMode)
	{
		// UI Close
		playerInvenSlotReset();
		playerInfoGroupControl.toggle(false);
		playerSkillUp_GroupControl.toggle(false);

		for (int i = 0; i < playerSetupHilight.Length; i++)
		{
			playerSetupHilight[i].gameObject.SetActive(false);
		}

		playerManageToolReset();

		if (playerSetupMode == newSetupMode)
		{
			playerSetupMode = -1;
			if (UILobby.mode == UILobby.Modes.Status && UILobby.modeTabs[0] == 0)
			{
				playerCharEquip_UpdateModel();
			}
		}
		else
		{
			// A fresh list object is created, so earlier slot data is not reused.
			uiInventorySlotData = new List<UIX.InventorySlot>();

			DataStateCharacter storageChar = DataManager.dataAccount.getCurrentCharacter();

			UIScrollArea uiScrollAreaObject = null;
			// playerSetupEquipmentSubType and playerSetupRequireClass are fields because
			// recSetEquipment_UIUpdate and recDeleteItemEquipment_UIUpdate_Status rebuild the same
			// filtered list from them later.
			playerSetupEquipmentSubType = DataBaseItemEquipment.Types.Sword;
			UIInventoryData.DisplayLabelModes displayLabel = UIInventoryData.DisplayLabelModes.None;

			// Equipment
			if (newSetupMode < 10)
			{
				uiScrollAreaObject = playerTabScrollArea[0];

				bool _highlight = false;
				playerSetupRequireClass = storageChar.classType;
				switch (newSetupMode)
				{
					// Weapon and body slots depend on class. Swordsman and Archer get their own
					// types, and every other class falls through to Staff or Robe. Slots 2 to 5
					// allow any class.
					case 0:
						if (storageChar.classType == DataBaseCharacter.types.Swordsman) { playerSetupEquipmentSubType = DataBaseItemEquipment.Types.Sword;	}
						else if (storageChar.classType == DataBaseCharacter.types.Archer) { playerSetupEquipmentSubType = DataBaseItemEquipment.Types.Bow;	}
						else { playerSetupEquipmentSubType = DataBaseItemEquipment.Types.Staff; }
						playerSetupHilight[0].gameObject.SetActive(true);
						// The strip button is only enabled when the slot already holds something.
						_highlight = (storageChar.equipmentSet[0] != -1);
						break;
					case 1:
						if (storageChar.classType == DataBaseCharacter.types.Swordsman) { playerSetupEquipmentSubType = DataBaseItemEquipment.Types.Armor; }
						else if (storageChar.classType == DataBaseCharacter.types.Archer) { playerSetupEquipmentSubType = DataBaseItemEquipment.Types.Suit; }
						else { playerSetupEquipmentSubType = DataBaseItemEquipment.Types.Robe; }
						playerSetupHilight[1].gameObject.SetActive(true);
						_highlight = (storageChar.equipmentSet[1] != -1);
						break;
					case 2:
						playerSetupRequireClass = DataBaseCharacter.types.AllClass;
						playerSetupEquipmentSubType = DataBaseItemEquipment.Types.Headgear;
						playerSetupHilight[2].gameObject.SetActive(true);
						_highlight = (storageChar.equipmentSet[2] != -1);
						break;
					case 3:
						playerSetupRequireClass = DataBaseCharacter.types.AllClass;
						playerSetupEquipmentSubType = DataBaseItemEquipment.Types.Talisman;
						playerSetupHilight[3].gameObject.SetActive(true);
						_highlight = (storageChar.equipmentSet[3] != -1);
						break;
					case 4:
						playerSetupRequireClass = DataBaseCharacter.types.AllClass;
						playerSetupEquipmentSubType = DataBaseItemEquipment.Types.Amulet;
						playerSetupHilight[4].gameObject.SetActive(true);
						_highlight = (storageChar.equipmentSet[4] != -1);
						break;
					case 5:
						playerSetupRequireClass = DataBaseCharacter.types.AllClass;
						playerSetupEquipmentSubType = DataBaseItemEquipment.Types.Ring;
						playerSetupHilight[5].gameObject.SetActive(true);
						_highlight = (storageChar.equipmentSet[5] != -1);
						break;
				}
				uiInventorySlotData = UIX.BuildInventorySlot(playerSetupEquipmentSubType, playerSetupRequireClass);
				displayLabel = UIInventoryData.DisplayLabelModes.Equipment;
				imageButtonToggle(playerSetupStripButton[0], _highlight);
			}
			// Skill
			else if (newSetupMode < 20)
			{
				uiScrollAreaObject = playerTabScrollArea[1];

				bool _highlight = false;
				int _skillType = 0;
				switch (newSetupMode)
				{
					case 10:
						playerSetupHilight[6].gameObject.SetActive(true);
						_highlight = storageChar.skillActiveSet[0] != -1;
						break;
					case 11:
						playerSetupHilight[7].gameObject.SetActive(true);
						_highlight = storageChar.skillActiveSet[1] != -1;
						break;
					case 12:
						playerSetupHilight[8].gameObject.SetActive(true);
						_highlight = storageChar.skillPassiveSet[0] != -1;
						_skillType = 1;
						break;
					case 13:
						playerSetupHilight[9].gameObject.SetActive(true);
						_highlight = storageChar.skillPassiveSet[1] != -1;
						_skillType = 1;
						break;
					case 14:
						playerSetupHilight[10].gameObject.SetActive(true);
						_highlight = storageChar.skillPassiveSet[2] != -1;
						_skillType = 1;
						break;
				}
				// A _skillType of 0 lists active skills; 1 lists passive skills.
				uiInventorySlotData = (_skillType == 0) ? UIX.BuildInventorySlotSkillActive() : UIX.BuildInventorySlotSkillPassive();
				displayLabel = UIInventoryData.DisplayLabelModes.Skill;
				imageButtonToggle(playerSetupStripButton[1], _highlight);
			}
			// Item
			else if (newSetupMode < 30)
			{
				if (newSetupMode == 20)
				{
					uiScrollAreaObject = playerTabScrollArea[2];

					playerSetupHilight[11].gameObject.SetActive(true);
					uiInventorySlotData = UIX.BuildInventorySlot(UIX.InventorySlot.enumType.usable);
					displayLabel = UIInventoryData.DisplayLabelModes.Quantity;
					imageButtonToggle(playerSetupStripButton[2], (storageChar.itemSet != -1));
				}
			}
			// Mercenary Skill
			else
			{
				uiScrollAreaObject = playerTabScrollArea[3];

				int _skillType = 0;
				switch (newSetupMode)
				{
					case 30:
						playerSetupHilight[12].gameObject.SetActive(true);
						break;
					case 31:
						playerSetupHilight[13].gameObject.SetActive(true);
						_skillType = 1;
						break;
				}
				// Slot 30 lists active skills and slot 31 lists mercenary skills. No strip button
				// is toggled in this branch.
				uiInventorySlotData = (_skillType == 0) ? UIX.BuildInventorySlotSkillActive() : UIX.BuildInventorySlotSkillMercenary();
				displayLabel = UIInventoryData.DisplayLabelModes.Skill;
			}

			playerSetupMode = newSetupMode;

			// The list is laid out with five columns of 140-unit slots and 5 units of padding,
			// calling playerInvenSlotSelect on click. The rec handlers later reuse this layout
			// from uiInventoryData.
			uiInventorySlotInitialize(uiScrollAreaObject, playerInvenSlotSelect, 5, 140f, 5f, displayLabel, true);
		}
		// Base parameters are refreshed both when a slot is deselected and when one is selected.
		playerParamBaseUpdate();
	}
	/// <summary>
	/// Strip sends the slot's request with -1 as the new value. Equipment and skills are sent only
	/// when the slot is occupied; the item slot is sent even when empty. Mercenary modes send
	/// nothing.
	/// </summary>
	public void playerSetupStrip()
	{
		if (playerSetupMode != -1)
		{
			DataStateCharacter storageChar = DataManager.dataAccount.getCurrentCharacter();

			// Equipment
			if (playerSetupMode < 10)
			{
				if (storageChar.equipmentSet[playerSetupMode] != -1)
				{
					// For equipment, playerSetupMode is also the slot index, and both IDs are -1.
					NetworkManager.main.reqSetEquipment(DataManager.dataAccount.chaPlayingSlot, playerSetupMode, -1, -1);
				}
			}
			// Skill
			else if (playerSetupMode < 20)
			{
				switch (playerSetupMode)
				{
					case 10:
						if (storageChar.skillActiveSet[0] != -1)
						{
							NetworkManager.main.reqSetActiveSkill(DataManager.dataAccount.chaPlayingSlot, 0, -1);
						}
						break;
					case 11:
						if (storageChar.skillActiveSet[1] != -1)
						{
							NetworkManager.main.reqSetActiveSkill(DataManager.dataAccount.chaPlayingSlot, 1, -1);
						}
						break;
					case 12:
						if (storageChar.skillPassiveSet[0] != -1)
						{
							NetworkManager.main.reqSetPassiveSkill(DataManager.dataAccount.chaPlayingSlot, 0, -1);
						}
						break;
					case 13:
						if (storageChar.skillPassiveSet[1] != -1)
						{
							NetworkManager.main.reqSetPassiveSkill(DataManager.dataAccount.chaPlayingSlot, 1, -1);
						}
						break;
					case 14:
						if (storageChar.skillPassiveSet[2] != -1)
						{
							NetworkManager.main.reqSetPassiveSkill(DataManager.dataAccount.chaPlayingSlot, 2, -1);
						}
						break;
				}
			}
			// Item
			else if (playerSetupMode < 30)
			{
				if (playerSetupMode == 20)
				{
					NetworkManager.main.reqSetItem(DataManager.dataAccount.chaPlayingSlot, -1);
				}
			}
		}
	}
	/// <summary>
	/// Needs both a selected slot and a selected list entry. Equipment sends the entry's unique and
	/// base IDs; skills and the item send only the base ID. Skill slot indexes are the mode minus
	/// 10 for active skills and minus 12 for passive skills.
	/// </summary>
	public void playerSetupEquip()
	{
		if (playerSetupMode != -1)
		{
			if (uiInventoryData.selectedIndex != -1)
			{
				UIX.InventorySlot slot = uiInventorySlotData[uiInventoryData.selectedIndex];

				// Equipment
				if (playerSetupMode < 10)
				{
					NetworkManager.main.reqSetEquipment(DataManager.dataAccount.chaPlayingSlot, playerSetupMode, slot.UniqueID, slot.BaseID);
				}
				// Skill
				else if (playerSetupMode < 20)
				{
					switch (playerSetupMode)
					{
						case 10:
							NetworkManager.main.reqSetActiveSkill(DataManager.dataAccount.chaPlayingSlot, 0, slot.BaseID);
							break;
						case 11:
							NetworkManager.main.reqSetActiveSkill(DataManager.dataAccount.chaPlayingSlot, 1, slot.BaseID);
							break;
						case 12:
							NetworkManager.main.reqSetPassiveSkill(DataManager.dataAccount.chaPlayingSlot, 0, slot.BaseID);
							break;
						case 13:
							NetworkManager.main.reqSetPassiveSkill(DataManager.dataAccount.chaPlayingSlot, 1, slot.BaseID);
							break;
						case 14:
							NetworkManager.main.reqSetPassiveSkill(DataManager.dataAccount.chaPlayingSlot, 2, slot.BaseID);
							break;
					}
				}
				// Item
				else if (playerSetupMode < 30)
				{
					if (playerSetupMode == 20)
					{
						NetworkManager.main.reqSetItem(DataManager.dataAccount.chaPlayingSlot, slot.BaseID);
					}
				}
				// Mercenary Skill
				else
				{
					switch (playerSetupMode)
					{
						case 30:
							NetworkManager.main.reqSetMercenaryActiveSkill(DataManager.dataAccount.chaPlayingSlot, slot.BaseID);
							break;
						case 31:
							NetworkManager.main.reqSetMercenaryPassiveSkill(DataManager.dataAccount.chaPlayingSlot, slot.BaseID);
							break;
					}
				}
			}
		}
	}
	/// <summary>
	/// A baseID of -1 means the slot was emptied, so the selection is cleared and the icon shows
	/// spriteEmpty. Otherwise the icon is taken from the selected list entry.
	/// </summary>
	public void recSetEquipment_UIUpdate(int baseID)
	{
		DataStateCharacter storageChar = DataManager.dataAccount.getCurrentCharacter();

		if (baseID == -1)
		{
			uiInventoryData.selectedIndex = -1;
			switch (playerSetupMode)
			{
				case 0:
					playerSetupIcon[0].sprite = spriteEmpty;
					break;
				case 1:
					playerSetupIcon[1].sprite = spriteEmpty;
					break;
				case 2:
					playerSetupIcon[2].sprite = spriteEmpty;
					break;
				case 3:
					playerSetupIcon[3].sprite = spriteEmpty;
					break;
				case 4:
					playerSetupIcon[4].sprite = spriteEmpty;
					break;
				case 5:
					playerSetupIcon[5].sprite = spriteEmpty;
					break;
			}
		}
		else
		{
			// This relies on selectedIndex still pointing at the equipped entry when the handler
			// runs.
			UIX.InventorySlot slot = uiInventorySlotData[uiInventoryData.selectedIndex];
			switch (playerSetupMode)
			{
				case 0:
					playerSetupIcon[0].sprite = slot.icon;
					break;
				case 1:
					playerSetupIcon[1].sprite = slot.icon;
					break;
				case 2:
					playerSetupIcon[2].sprite = slot.icon;
					break;
				case 3:
					playerSetupIcon[3].sprite = slot.icon;
					break;
				case 4:
					playerSetupIcon[4].sprite = slot.icon;
					break;
				case 5:
					playerSetupIcon[5].sprite = slot.icon;
					break;
			}
		}

		// UI Update
		uiInventorySlotData = UIX.BuildInventorySlot(playerSetupEquipmentSubType, playerSetupRequireClass);
		// The list is rebuilt from the stored subtype and class and laid out again with the stored
		// layout, with false for the last flag where playerSelectSlot passes true.
		uiInventorySlotInitialize(uiInventoryData.scrollArea, uiInventoryData.action, uiInventoryData.capViewColumn, uiInventoryData.slotSize, uiInventoryData.slotPadding, uiInventoryData.displayLabel, false);
		playerParamBaseUpdate();
		playerManageToolUpdate_Equipment();
		playerCharEquip_UpdateFlag(storageChar);
		uiInventorySlotUpdate(true);
	}
	/// <summary>
	/// Active skill icons sit at slotIndex + 6, so slot 1 updates icon 7. Unlike equipment, the
	/// inventory list is not rebuilt here.
	/// </summary>
	public void recSetActiveSkill_UIUpdate(int slotIndex, int baseID)
	{
		if (baseID == -1)
		{
			playerSetupIcon[slotIndex + 6].sprite = spriteEmpty;
		}
		else
		{
			playerSetupIcon[slotIndex + 6].sprite = uiInventorySlotData[uiInventoryData.selectedIndex].icon;
		}

		// UI Update
		playerParamBaseUpdate();
		playerManageToolUpdate_Skill();
		uiInventorySlotUpdate(true);
	}
	/// <summary>
	/// Passive skill icons sit at slotIndex + 8, so slot 2 updates icon 10.
	/// </summary>
	public void recSetPassiveSkill_UIUpdate(int slotIndex, int baseID)
	{
		if (baseID == -1)
		{
			playerSetupIcon[slotIndex + 8].sprite = spriteEmpty;
		}
		else
		{
			playerSetupIcon[slotIndex + 8].sprite = uiInventorySlotData[uiInventoryData.selectedIndex].icon;
		}

		// UI Update
		playerParamBaseUpdate();
		playerManageToolUpdate_Skill();
		uiInventorySlotUpdate(true);
	}
	/// <summary>
	/// The item slot is icon 11, and its text is refreshed along with the tools.
	/// </summary>
	public void recSetItem_UIUpdate(int baseID)
	{
		if (baseID == -1)
		{
			playerSetupIcon[11].sprite = spriteEmpty;
		}
		else
		{
			playerSetupIcon[11].sprite = uiInventorySlotData[uiInventoryData.selectedIndex].icon;
		}

		// UI Update
		playerManageToolUpdate_Item();
		playerItemTextUpdate();
		uiInventorySlotUpdate(true);
	}
	/// <summary>
	/// The icon is always taken from the selected entry and baseID is not read, so selectedIndex
	/// must be valid when this runs.
	/// </summary>
	public void recSetMercenaryActiveSkill_UIUpdate(int baseID)
	{
		// use last selected index, because this skill not have select skill icon at scroll area

		UIX.InventorySlot slot = uiInventorySlotData[uiInventoryData.selectedIndex];
		playerSetupIcon[12].sprite = slot.icon;

		playerManageToolUpdate_Skill();
		uiInventorySlotUpdate(true);
	}
	/// <summary>
	/// Same as the active mercenary handler, but for icon 13.
	/// </summary>
	public void recSetMercenaryPassiveSkill_UIUpdate(int baseID)
	{
		// use last selected index, because this skill not have select skill icon at scroll area

		UIX.InventorySlot slot = uiInventorySlotData[uiInventoryData.selectedIndex];
		playerSetupIcon[13].sprite = slot.icon;

		playerManageToolUpdate_Skill();
		uiInventorySlotUpdate(true);
	}
	/// <summary>
	/// value is the boxed int index of the clicked slot. The name is wrapped in a rich-text colour
	/// tag. For skills and mercenary skills the quantity field is shown as the level, and the
	/// skill-up panel is opened for the entry's base ID.
	/// </summary>
	public void playerInvenSlotSelect(object value)
	{
		if (playerSetupMode != -1)
		{
			uiInventoryData.selectedIndex = (int)value;
			string name = ("<color=#44ff44ff>" + uiInventorySlotData[uiInventoryData.selectedIndex].name + "</color>");
			string desc = uiInventorySlotData[uiInventoryData.selectedIndex].desc;

			// Equipment
			if (playerSetupMode < 10)
			{
				playerTabInventoryDescFix.text = name + "  " + uiInventorySlotData[uiInventoryData.selectedIndex].attribute;
				playerTabInventoryDescSlide.setText(desc);
				playerInfoGroupControl.toggle(true);
				playerManageToolUpdate_Equipment();
			}
			// Skill
			else if (playerSetupMode < 20)
			{
				playerTabInventoryDescFix.text = name + "  Level " + uiInventorySlotData[uiInventoryData.selectedIndex].quantity;
				playerTabInventoryDescSlide.setText(desc);
				playerInfoGroupControl.toggle(true);
				playerSkillUpInitialize(uiInventorySlotData[uiInventoryData.selectedIndex].BaseID);
				playerSkillUp_GroupControl.toggle(true);
				playerManageToolUpdate_Skill();
			}
			// Item
			else if (playerSetupMode < 30)
			{
				if (playerSetupMode == 20)
				{
					playerTabInventoryDescFix.text = name;
					playerTabInventoryDescSlide.setText(desc);
					playerInfoGroupControl.toggle(true);
					playerManageToolUpdate_Item();
				}
			}
			// Mercenary
			else
			{
				playerTabInventoryDescFix.text = name + "  Level " + uiInventorySlotData[uiInventoryData.selectedIndex].quantity;
				playerTabInventoryDescSlide.setText(desc);
				playerInfoGroupControl.toggle(true);
				playerSkillUpInitialize(uiInventorySlotData[uiInventoryData.selectedIndex].BaseID);
				playerSkillUp_GroupControl.toggle(true);
				playerManageToolUpdate_Skill();
			}

			// The stat comparison runs for every mode once an entry is selected.
			playerParamCompareUpdate(uiInventoryData.selectedIndex);
		}
	}
	/// <summary>
	/// The old inventory data is cleared before it is replaced, and the slot list is replaced too,
	/// so no stale selection or entry survives.
	/// </summary>
	private void playerInvenSlotReset()
	{
		uiInventoryData.Clear();
		uiInventoryData = new UIInventoryData();
		uiInventorySlotData = new List<UIX.InventorySlot>();
	}
	/// <summary>
	/// The first of the three buttons is disabled. All three call the same callback: Yes passes
	/// true and Cancel passes false.
	/// </summary>
	public void playerInvenSlotDelete()
	{
		UINotice.Open
		(
			// Object Availability + Data
			canvas, "Delete Item", "Are you sure you want to delete\nselected item ?", this,
			// Button Availability
			new bool[3] { false, true, true },
			// Button Label Texts
			new string[3] { string.Empty, "Yes", "Cancel" },
			// Button Callback Names
			new string[3] { "playerInvenSlotDeleteCallback", "playerInvenSlotDeleteCallback", "playerInvenSlotDeleteCallback" },
			// Button Callback Parameters
			new object[3] { null, true, false }
		);
	}
	/// <summary>
	/// Equipment is deleted by unique ID. A usable item is deleted by base ID with the full
	/// quantity of its stack. Skill and mercenary modes send nothing.
	/// </summary>
	public void playerInvenSlotDeleteCallback(object value)
	{
		bool proceedDelete = (bool)value;
		if (proceedDelete)
		{
			if (playerSetupMode != -1 && uiInventoryData.selectedIndex != -1)
			{
				if (playerSetupMode < 10)
				{
					NetworkManager.main.reqDeleteItemEquipment(uiInventorySlotData[uiInventoryData.selectedIndex].UniqueID);
				}
				else if (playerSetupMode == 20)
				{
					NetworkManager.main.reqDeleteItemUsable(uiInventorySlotData[uiInventoryData.selectedIndex].BaseID, uiInventorySlotData[uiInventoryData.selectedIndex].quantity);
				}
			}
		}
	}
	/// <summary>
	/// The usable list is rebuilt after a deletion and laid out again with the stored layout.
	/// </summary>
	public void recDeleteItemUsable_UIUpdate_Status()
	{
		uiInventorySlotData = UIX.BuildInventorySlot(UIX.InventorySlot.enumType.usable);
		uiInventorySlotInitialize(uiInventoryData.scrollArea, uiInventoryData.action, uiInventoryData.capViewColumn, uiInventoryData.slotSize, uiInventoryData.slotPadding, uiInventoryData.displayLabel, false);
		playerManageToolUpdate_Item();
		uiInventorySlotUpdate(true);
	}
	/// <summary>
	/// The equipment list is rebuilt from the stored filter, and the comparison is cleared because
	/// the compared entry is gone.
	/// </summary>
	public void recDeleteItemEquipment_UIUpdate_Status()
	{
		uiInventorySlotData = UIX.BuildInventorySlot(playerSetupEquipmentSubType, playerSetupRequireClass);
		uiInventorySlotInitialize(uiInventoryData.scrollArea, uiInventoryData.action, uiInventoryData.capViewColumn, uiInventoryData.slotSize, uiInventoryData.slotPadding, uiInventoryData.displayLabel, false);
		playerParamCompareClear();
		playerManageToolUpdate_Equipment();
		uiInventorySlotUpdate(true);
	}
	/// <summary>
	/// Switches off every strip, equip and delete button; the playerManageToolUpdate methods turn
	/// them back on for the current selection.
	/// </summary>
	private void playerManageToolReset()
	{
		for (int i = 0; i < playerSetupStripButton.Length; i++)
		{
			imageButtonToggle(playerSetupStripButton[i], false);
		}
		for (int i = 0; i < playerInvenEquipButton.Length; i++)
		{
			imageButtonToggle(playerInvenEquipButton[i], false);
		}
		for (int i = 0; i < playerInvenDeleteButton.Length; i++)
		{
			imageButtonToggle(playerInvenDeleteButton[i], false);
		}
	}
}
