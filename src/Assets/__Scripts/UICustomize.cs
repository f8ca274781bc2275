/*
 * Drives two panels of the lobby UI: the equipment-upgrade preview with its result effect, and the
 * Group mode, where tab 0 lists friends and tab 1 lists guild members. In Group mode the shared
 * state is uiAccListData.selectedIndex, with -1 meaning no selection. That index points into
 * uiAccListData_Unit, the rows built for the current tab, while groupUnitData holds the cached
 * unit data of the selected account and groupProfileCharacterSelected indexes its characters.
 * Selecting a row looks up cached unit data or requests it, then fills the profile, inspect and
 * manage-tool panels. Player actions go through UINotice confirmations that call back by method
 * name, and the rec* handlers rebuild a tab only when it is the one on screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public partial class UICustomize : MonoBehaviour
{
    /// <summary>
    /// Rebuilds the upgrade preview for the selected inventory slot from upgradeData_BaseId,
    /// upgradeData_UniqueId and upgradeData_Name, and does nothing while no slot is selected (-1).
    /// </summary>
    public void recUpgradeUP_UpdateUI()
    {
        if (uiInventoryData.selectedIndex != -1)
        {
            DataBaseItemEquipment dataBase = DataBase.AccessData<DataBaseItemEquipment>(upgradeData_BaseId);
            DataStateItemEquipment dataState = DataManager.dataAccount.getItemEquipment(upgradeData_UniqueId);
            ConfigUpgrade config = ConfigUpgrade.GetData();

            upgradeUP_Image[0].sprite = uiInventorySlotData[uiInventoryData.selectedIndex].icon;
            upgradeUP_Text[0].text = upgradeData_Name;

            // The cost depends on the item type and its current upgrade count uc; the cost turns
            // red when it exceeds the account's beru.
            int beruCost = ConfigUpgrade.getUpgradeBeruCost(dataBase.type, dataState.uc);
            upgradeUP_Text[5].text = beruCost.ToString();
            upgradeUP_Text[5].color = beruCost > DataManager.dataAccount.beru ? Color.red : Color.white;

            string defineShort = string.Empty;
            string valueCurrent = string.Empty;
            string valueNext = string.Empty;
            string valueEffect = string.Empty;

            int numberUsedStat = 0;
            List<DataBaseItemEquipment.Effect.Parameters> selectedParameters = new List<DataBaseItemEquipment.Effect.Parameters>();
            int[] selectedBonus = new int[4];
            // Each upgrade level takes four consecutive ints in the prmv* tables, so with uc = 2
            // the bonuses are read from indices 8 through 11.
            int upgradeLevelIndex = dataState.uc * 4;

            // The table is chosen by the numeric type value: below 50 uses the weapon tables, 50
            // to 69 the armor tables, then Headgear, then Talisman, Ring or Amulet. Any other type
            // leaves selectedParameters empty, so all four stat columns stay blank.
            if ((int)dataBase.type < 50)
            {
                selectedParameters.Add((DataBaseItemEquipment.Effect.Parameters)config.prmtWeapon[0]);
                selectedParameters.Add((DataBaseItemEquipment.Effect.Parameters)config.prmtWeapon[1]);
                selectedBonus[0] = config.prmvWeapon[upgradeLevelIndex + 0];
                selectedBonus[1] = config.prmvWeapon[upgradeLevelIndex + 1];
                selectedBonus[2] = config.prmvWeapon[upgradeLevelIndex + 2];
                selectedBonus[3] = config.prmvWeapon[upgradeLevelIndex + 3];
            }
            else if ((int)dataBase.type < 70)
            {
                selectedParameters.Add((DataBaseItemEquipment.Effect.Parameters)config.prmtArmor[0]);
                selectedParameters.Add((DataBaseItemEquipment.Effect.Parameters)config.prmtArmor[1]);
                selectedBonus[0] = config.prmvArmor[upgradeLevelIndex + 0];
                selectedBonus[1] = config.prmvArmor[upgradeLevelIndex + 1];
                selectedBonus[2] = config.prmvArmor[upgradeLevelIndex + 2];
                selectedBonus[3] = config.prmvArmor[upgradeLevelIndex + 3];
            }
            else if (dataBase.type == DataBaseItemEquipment.Types.Headgear)
            {
                selectedParameters.Add((DataBaseItemEquipment.Effect.Parameters)config.prmtHeadgear[0]);
                selectedParameters.Add((DataBaseItemEquipment.Effect.Parameters)config.prmtHeadgear[1]);
                selectedBonus[0] = config.prmvHeadgear[upgradeLevelIndex + 0];
                selectedBonus[1] = config.prmvHeadgear[upgradeLevelIndex + 1];
                selectedBonus[2] = config.prmvHeadgear[upgradeLevelIndex + 2];
                selectedBonus[3] = config.prmvHeadgear[upgradeLevelIndex + 3];
            }
            else if (dataBase.type == DataBaseItemEquipment.Types.Talisman || dataBase.type == DataBaseItemEquipment.Types.Ring || dataBase.type == DataBaseItemEquipment.Types.Amulet)
            {
                selectedParameters.Add((DataBaseItemEquipment.Effect.Parameters)config.prmtAccessory[0]);
                selectedParameters.Add((DataBaseItemEquipment.Effect.Parameters)config.prmtAccessory[1]);
                selectedBonus[0] = config.prmvAccessory[upgradeLevelIndex + 0];
                selectedBonus[1] = config.prmvAccessory[upgradeLevelIndex + 1];
                selectedBonus[2] = config.prmvAccessory[upgradeLevelIndex + 2];
                selectedBonus[3] = config.prmvAccessory[upgradeLevelIndex + 3];
            }

            // Walks parameter values 0 to 3 in enum order, so rows come out in parameter order,
            // not in the order the config lists them, and only configured parameters get a row.
            for (int i = 0; i < 4; i++)
            {
                if (selectedParameters.Contains((DataBaseItemEquipment.Effect.Parameters)i))
                {
                    // Newlines go in only between rows, which keeps the four text columns aligned
                    // line for line.
                    if (numberUsedStat > 0)
                    {
                        defineShort += "\n";
                        valueCurrent += "\n";
                        valueNext += "\n";
                        valueEffect += "\n";
                    }

                    defineShort += DataBaseItemEquipment.Effect.getParameterDefineShort((DataBaseItemEquipment.Effect.Parameters)i);
                    // The current column comes from the item's own state; the next and effect
                    // columns come from the config bonuses.
                    valueCurrent += dataState.getUpgradeValue((DataBaseItemEquipment.Effect.Parameters)i);

                    // The position k of the parameter in the config list picks a pair of bonuses:
                    // selectedBonus[2k] is the next value and selectedBonus[2k+1] the effect. For
                    // example, the second configured parameter (k = 1) reads prmv[uc*4 + 2] and
                    // prmv[uc*4 + 3].
                    int foundIndex = selectedParameters.FindIndex(x => x == (DataBaseItemEquipment.Effect.Parameters)i);
                    if (foundIndex != -1)
                    {
                        valueNext += selectedBonus[foundIndex * 2];
                        valueEffect += selectedBonus[(foundIndex * 2) + 1];
                    }
                    else
                    {
                        valueNext += "X";
                        valueEffect += "X";
                    }

                    numberUsedStat++;
                }
            }

            upgradeUP_Text[1].text = defineShort;
            upgradeUP_Text[2].text = valueCurrent;
            upgradeUP_Text[3].text = valueNext;
            upgradeUP_Text[4].text = valueEffect;
            upgradeUP_Text[6].text = dataState.uc.ToString();
            // The next-level label stops at the maximum: with maxUpgrade 10, uc 9 shows 10 and uc
            // 10 also shows 10.
            upgradeUP_Text[7].text = dataState.uc != config.maxUpgrade ? (dataState.uc + 1).ToString() : config.maxUpgrade.ToString();

            bool enoughBeru = true;
            enoughBeru = beruCost <= DataManager.dataAccount.beru;

            // With enough beru, images 4 and 5 are shown, 6 to 8 are drawn white and image 9 takes
            // raycasts. Otherwise they are hidden or greyed to half brightness, and image 9 stops
            // receiving pointer events.
            if (enoughBeru)
            {
                upgradeUP_Image[4].gameObject.SetActive(true);
                upgradeUP_Image[5].gameObject.SetActive(true);
                upgradeUP_Image[6].color = Color.white;
                upgradeUP_Image[7].color = Color.white;
                upgradeUP_Image[8].color = Color.white;
                upgradeUP_Image[9].raycastTarget = true;
            }
            else
            {
                upgradeUP_Image[4].gameObject.SetActive(false);
                upgradeUP_Image[5].gameObject.SetActive(false);
                upgradeUP_Image[6].color = new Color(0.5f, 0.5f, 0.5f, 1f);
                upgradeUP_Image[7].color = new Color(0.5f, 0.5f, 0.5f, 1f);
                upgradeUP_Image[8].color = new Color(0.5f, 0.5f, 0.5f, 1f);
                upgradeUP_Image[9].raycastTarget = false;
            }

            // The slot's upgrade flag is only updated when the slot still refers to this item's
            // unique id, so another item's slot is never marked.
            if (uiInventorySlotData[uiInventoryData.selectedIndex].UniqueID == dataState.uid)
            {
                uiInventorySlotData[uiInventoryData.selectedIndex].upgradeFlag = dataState.uc > 0;
            }

            uiInventorySlotUpdate(true);
        }
    }

    /// <summary>
    /// Image 3 shows or hides according to the server's result; the panel itself is refreshed after
    /// the effect finishes.
    /// </summary>
    public void recUpgradeUP_Result(bool success)
    {
        upgradeUP_Image[3].gameObject.SetActive(success);
        StartCoroutine(upgradeUP_ProcessEfx());
    }

    // Upgrade result effect: show the effect group (faded in by upgradeUpdate), hold it, hide it, then refresh the upgrade panel.
    private IEnumerator upgradeUP_ProcessEfx()
    {
        upgradeUP_EfxGroupControl.toggle(true);

        // Time.deltaTime is added frame by frame, so the 1.5 second hold follows the scaled game
        // time.
        float timer = 0;
        while (timer < 1.5f)
        {
            timer += Time.deltaTime;
            yield return null;
        }

        upgradeUP_EfxGroupControl.toggle(false);

        // Refreshing after the effect makes the panel show the new upgrade count and cost.
        recUpgradeUP_UpdateUI();
    }

    /// <summary>
    /// Only logs; entering Group mode sets up nothing here.
    /// </summary>
    public void groupEnter()
    {
        Debug.LogWarning("Enter to Group");
    }

    /// <summary>
    /// Resets the list, the count text, the profile, the inspect panel and the manage tools before
    /// building the rows for the tab. Tabs other than 0 and 1 only get this reset.
    /// </summary>
    private void groupTabInitialize(int tabIndex)
    {
        groupListReset();
        groupListTotalUpdate(tabIndex);
        groupProfileClose();
        groupInspectClose();
        groupManageToolReset();

        if (tabIndex == 0)
        {
            List<UIAccountList> uiList = new List<UIAccountList>();

            for (int i = 0; i < DataManager.dataAccount.dataFriend.Count; i++)
            {
                UIAccountList account = new UIAccountList();
                account.uniqueID = DataManager.dataAccount.dataFriend[i].ID;
                account.NickName = DataManager.dataAccount.dataFriend[i].nickName;

                uiList.Add(account);
            }

            // uiAccListData_Unit must be assigned before uiAccListInitialize, because
            // groupListSelect and the other handlers index it with the list's selectedIndex.
            uiAccListData_Unit = uiList;
            uiAccListInitialize(groupScrollArea[0], groupListSelect, 80f, 5f, UIAccountListData.DisplayLabelModes.Friend, true);
        }
        else if (tabIndex == 1)
        {
            List<UIAccountList> uiList = new List<UIAccountList>();

            for (int i = 0; i < DataManager.dataAccount.dataGuild.guildMember.Count; i++)
            {
                UIAccountList account = new UIAccountList();
                account.uniqueID = DataManager.dataAccount.dataGuild.guildMember[i].ID;
                account.NickName = DataManager.dataAccount.dataGuild.guildMember[i].nickName;

                uiList.Add(account);
            }

            uiAccListData_Unit = uiList;
            uiAccListInitialize(groupScrollArea[1], groupListSelect, 80f, 5f, UIAccountListData.DisplayLabelModes.GuildMember, true);

            // A guild ID of -1 means the player has no guild. The create panel is then seeded with
            // the placeholder name that groupGuildCreate rejects.
            if (DataManager.dataAccount.dataGuild.ID != -1)
            {
                groupGuildProfileShow();
                groupGuildCreateHide();
            }
            else
            {
                groupGuildCreateText[0].text = "Your Guild Name";
                groupGuildProfileHide();
                groupGuildCreateShow();
            }
        }
    }

    /// <summary>
    /// Closing the inspect panel here also clears the avatar stream and refreshes the manage tools.
    /// </summary>
    public void groupExit()
    {
        Debug.LogWarning("Exit from Group");
        groupInspectClose();
    }

    private void groupUpdate()
    {
        // Advances the group tab control with the tab fade curve.
        groupTabControl.Update(tabGroup_FadeCurve);
    }

    #region List
    /// <summary>
    /// Replacing the instance after clearing it drops the selection state held by the old list
    /// data.
    /// </summary>
    private void groupListReset()
    {
        uiAccListData.Clear();
        uiAccListData = new UIAccountListData();
    }

    /// <summary>
    /// Acts as a toggle. value is the boxed row index: with row 2 selected, clicking 2 again sets
    /// -1, while clicking 3 selects 3.
    /// </summary>
    private void groupListSelect(object value)
    {
        if (uiAccListData.selectedIndex != (int)value)
        {
            uiAccListData.selectedIndex = (int)value;
        }
        else
        {
            uiAccListData.selectedIndex = -1;
        }

        // On deselection the profile and inspect panels close. The manage tools are refreshed and
        // hide themselves, since the index is now -1. On the guild tab the guild profile, or the
        // create panel when there is no guild, comes back because a selection had hidden it.
        if (uiAccListData.selectedIndex == -1)
        {
            groupProfileClose();
            groupInspectClose();

            if (UILobby.modeTabs[3] == 0)
            {
                groupManageToolUpdate_Friend();
            }
            else if (UILobby.modeTabs[3] == 1)
            {
                if (DataManager.dataAccount.dataGuild.ID != -1)
                {
                    groupManageToolUpdate_Guild();
                    groupGuildProfileShow();
                }
                else
                {
                    groupGuildCreateShow();
                }
            }

            uiAccListDeselect();
        }
        else
        {
            // A false result means the unit data was not cached, or Group mode is not active. The
            // panels and tools stay hidden while the row is still marked as selected.
            if (!groupListSelectProcess())
            {
                groupProfileClose();
                groupInspectClose();
                groupManageToolObject[0].SetActive(false);
                groupManageToolObject[1].SetActive(false);
            }

            uiAccListSelect(uiAccListData.selectedIndex);
        }
    }

    /// <summary>
    /// Looks up the selected account in the cache list for the current tab by uniqueID. The loop
    /// does not break, so the last match wins. On a miss it clears groupUnitData, requests the unit
    /// data with the tab's RecvType and returns false. On a hit it fills the profile, refreshes an
    /// open inspect panel and the tools, and returns true.
    /// </summary>
    public bool groupListSelectProcess()
    {
        if (UILobby.mode == UILobby.Modes.Group)
        {
            if (uiAccListData.selectedIndex != -1)
            {
                bool unitDataExist = false;

                if (UILobby.modeTabs[3] == 0)
                {
                    for (int i = 0; i < DataManager.unitData_Friend.Count; i++)
                    {
                        if (DataManager.unitData_Friend[i].uniqueID == uiAccListData_Unit[uiAccListData.selectedIndex].uniqueID)
                        {
                            unitDataExist = true;
                            groupUnitData = DataManager.unitData_Friend[i];
                        }
                    }

                    if (!unitDataExist)
                    {
                        groupUnitData = null;
                        NetworkManager.main.reqUnitData(uiAccListData_Unit[uiAccListData.selectedIndex].uniqueID.ToString(), RecvType.FriendInfo);
                    }
                }
                else if (UILobby.modeTabs[3] == 1)
                {
                    for (int i = 0; i < DataManager.unitData_Guild.Count; i++)
                    {
                        if (DataManager.unitData_Guild[i].uniqueID == uiAccListData_Unit[uiAccListData.selectedIndex].uniqueID)
                        {
                            unitDataExist = true;
                            groupUnitData = DataManager.unitData_Guild[i];
                        }
                    }

                    if (!unitDataExist)
                    {
                        groupUnitData = null;
                        NetworkManager.main.reqUnitData(uiAccListData_Unit[uiAccListData.selectedIndex].uniqueID.ToString(), RecvType.GuildInfo);
                    }
                }

                if (unitDataExist)
                {
                    // groupUnitData is already set at this point, which groupProfileShow needs for
                    // the character display.
                    groupProfileShow();

                    if (groupInspectObject.activeSelf)
                    {
                        groupInspectOpen();
                    }

                    if (UILobby.modeTabs[3] == 0)
                    {
                        groupManageToolUpdate_Friend();
                    }
                    else if (UILobby.modeTabs[3] == 1)
                    {
                        // Guild tools are only refreshed when the player belongs to a guild; the
                        // guild create and profile panels are hidden so the member profile can
                        // take their place.
                        if (DataManager.dataAccount.dataGuild.ID != -1)
                        {
                            groupManageToolUpdate_Guild();
                        }

                        groupGuildCreateHide();
                        groupGuildProfileHide();
                    }
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Shows count over a fixed denominator: 12 friends gives "12/40". Without a guild the guild
    /// tab shows "0/30" whatever the member list holds.
    /// </summary>
    private void groupListTotalUpdate(int tabIndex)
    {
        if (tabIndex == 0)
        {
            groupListTotalText[0].text = DataManager.dataAccount.dataFriend.Count + "/40";
        }
        else if (tabIndex == 1)
        {
            if (DataManager.dataAccount.dataGuild.ID != -1)
            {
                groupListTotalText[1].text = DataManager.dataAccount.dataGuild.guildMember.Count + "/30";
            }
            else
            {
                groupListTotalText[1].text = "0/30";
            }
        }
    }
    #endregion

    #region Manage Tool
    /// <summary>
    /// Hides both tool groups: object 0 holds the friend tools, object 1 the guild tools.
    /// </summary>
    private void groupManageToolReset()
    {
        groupManageToolObject[0].SetActive(false);
        groupManageToolObject[1].SetActive(false);
    }

    /// <summary>
    /// The tools appear only with a selection and the inspect panel closed. Button 0 is always
    /// enabled. Button 1 is enabled only when the player is guild leader and the selected friend's
    /// id is not among the guild members, which is when the flag stays false.
    /// </summary>
    private void groupManageToolUpdate_Friend()
    {
        if (uiAccListData.selectedIndex != -1 && !groupInspectObject.activeSelf)
        {
            imageButtonToggle(groupManageToolImage[0], true);

            bool enableRemoveFriend = false;
            for (int i = 0; i < DataManager.dataAccount.dataGuild.guildMember.Count; i++)
            {
                if (uiAccListData_Unit[uiAccListData.selectedIndex].uniqueID == DataManager.dataAccount.dataGuild.guildMember[i].ID)
                {
                    enableRemoveFriend = true;
                    break;
                }
            }

            imageButtonToggle(groupManageToolImage[1], DataManager.dataAccount.isGuildLeader() && !enableRemoveFriend);

            groupManageToolObject[0].SetActive(true);
        }
        else
        {
            groupManageToolObject[0].SetActive(false);
        }
    }

    /// <summary>
    /// self is true when the selected row is the player. Buttons 2 and 4 need a row other than the
    /// player and a leader; button 3 needs a row other than the player who is not already a friend.
    /// </summary>
    private void groupManageToolUpdate_Guild()
    {
        if (uiAccListData.selectedIndex != -1 && !groupInspectObject.activeSelf)
        {
            bool self = DataManager.dataAccount.uniqueID == uiAccListData_Unit[uiAccListData.selectedIndex].uniqueID;

            imageButtonToggle(groupManageToolImage[2], !self && DataManager.dataAccount.isGuildLeader());
            imageButtonToggle(groupManageToolImage[3], !self && !DataManager.dataAccount.isFriend(uiAccListData_Unit[uiAccListData.selectedIndex].uniqueID));
            imageButtonToggle(groupManageToolImage[4], !self && DataManager.dataAccount.isGuildLeader());

            groupManageToolObject[1].SetActive(true);
        }
        else
        {
            groupManageToolObject[1].SetActive(false);
        }
    }
    #endregion

    #region Profile, Leader
    /// <summary>
    /// Fills the profile for the selected row. The colours depend on the tab: green tones for
    /// friends, purple tones for guild members. The icon is sprite 0 for friends, sprite 2 for the
    /// guild leader and sprite 1 for other members.
    /// </summary>
    private void groupProfileShow()
    {
        if (uiAccListData.selectedIndex != -1)
        {
            Color displayColor = UILobby.modeTabs[3] != 0 ? new Color(0.75f, 0f, 1f) : new Color(0.5f, 1f, 0f);

            if (UILobby.modeTabs[3] == 0)
            {
                groupProfileImages[0].sprite = groupProfileSprites[0];
            }
            else
            {
                // Leader Icon
                if (uiAccListData_Unit[uiAccListData.selectedIndex].uniqueID == DataManager.dataAccount.dataGuild.guildLeader)
                {
                    groupProfileImages[0].sprite = groupProfileSprites[2];
                }
                else
                {
                    groupProfileImages[0].sprite = groupProfileSprites[1];
                }
            }

            groupProfileImages[1].color = displayColor;
            groupProfileImages[3].color = UILobby.modeTabs[3] != 0 ? new Color(0.625f, 0f, 1f, 0.25f) : new Color(0f, 1f, 0.171875f, 0.25f);
            groupProfileTexts[0].text = uiAccListData_Unit[uiAccListData.selectedIndex].NickName;

            // The character pager resets to the first character each time a profile is shown.
            groupProfileCharacterSelected = 0;
            groupProfileCharacterUpdate();

            ConfigRanking config = ConfigRanking.GetData();
            int foundRank = -1;

            // Searches the solo ranking for the account id. The entry's no is zero-based, so no =
            // 0 is displayed as "1".
            for (int i = 0; i < DataManager.rankSoloData.data.Count; i++)
            {
                if (uiAccListData_Unit[uiAccListData.selectedIndex].uniqueID == DataManager.rankSoloData.data[i].getAccountID())
                {
                    foundRank = DataManager.rankSoloData.data[i].no;
                    break;
                }
            }

            if (foundRank == -1)
            {
                groupProfileTexts[4].text = "000";
                groupProfileTexts[5].text = "UNRANKED";
                groupProfileTexts[4].color = groupProfileTexts[5].color = new Color(0.5f, 0.5f, 0.5f, 1f);
            }
            else
            {
                groupProfileTexts[4].text = (foundRank + 1).ToString();
                groupProfileTexts[5].text = ConfigRanking.getRankNameFromPosition(0, foundRank);
                groupProfileTexts[4].color = groupProfileTexts[5].color = Color.white;
            }

            groupProfileObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the character at groupProfileCharacterSelected as "n/total" with its name, level and
    /// avatar, or blanks the fields when the index is past the end. groupUnitData must be set
    /// whenever a row is selected.
    /// </summary>
    private void groupProfileCharacterUpdate()
    {
        if (uiAccListData.selectedIndex != -1)
        {
            if (groupProfileCharacterSelected < groupUnitData.dataCharacters.Count)
            {
                groupProfileTexts[1].text = (groupProfileCharacterSelected + 1) + "/" + groupUnitData.dataCharacters.Count;
                groupProfileTexts[2].text = groupUnitData.dataCharacters[groupProfileCharacterSelected].Name;
                groupProfileTexts[3].text = groupUnitData.dataCharacters[groupProfileCharacterSelected].lv.ToString();
                // The avatar index is the class type divided by 100 in integer arithmetic, minus
                // one: 300 and 350 both pick playerAvatar[2].
                groupProfileImages[2].sprite = playerAvatar[((int)groupUnitData.dataCharacters[groupProfileCharacterSelected].classType / 100) - 1];
            }
            else
            {
                groupProfileTexts[1].text = string.Empty;
                groupProfileTexts[2].text = string.Empty;
                groupProfileTexts[3].text = string.Empty;
                groupProfileImages[2].sprite = spriteEmpty;
            }
        }
    }
    #endregion

    #region Profile, Character
    /// <summary>
    /// Steps through the characters with wraparound. With 3 characters, +1 from index 2 goes to 0
    /// and -1 from index 0 goes to 2. Any other move value only redraws.
    /// </summary>
    public void groupProfileCharacterMove(int move)
    {
        if (move == 1)
        {
            groupProfileCharacterSelected++;

            if (groupProfileCharacterSelected > groupUnitData.dataCharacters.Count - 1)
            {
                groupProfileCharacterSelected = 0;
            }
        }
        else if (move == -1)
        {
            groupProfileCharacterSelected--;

            if (groupProfileCharacterSelected < 0)
            {
                groupProfileCharacterSelected = groupUnitData.dataCharacters.Count - 1;
            }
        }

        groupProfileCharacterUpdate();

        // Keeps an open inspect panel on the same character as the profile.
        if (groupInspectObject.activeSelf)
        {
            groupInspectCharacterUpdate();
        }
    }

    private void groupProfileClose()
    {
        if (groupProfileObject.activeSelf)
        {
            groupProfileObject.SetActive(false);
        }
    }
    #endregion

    #region Inspect
    /// <summary>
    /// Fills the inspect panel and hides the manage tools. While the panel is active, the tool
    /// update methods keep the tools hidden.
    /// </summary>
    public void groupInspectOpen()
    {
        if (uiAccListData.selectedIndex != -1)
        {
            groupInspectText[0].text = uiAccListData_Unit[uiAccListData.selectedIndex].NickName;

            groupInspectCharacterUpdate();
            groupManageToolReset();

            groupInspectObject.SetActive(true);
        }
    }

    private void groupInspectCharacterUpdate()
    {
        if (uiAccListData.selectedIndex != -1)
        {
            if (groupProfileCharacterSelected < groupUnitData.dataCharacters.Count)
            {
                groupInspectText[1].text = (groupProfileCharacterSelected + 1) + "/" + groupUnitData.dataCharacters.Count;

                DataStateCharacter dataCharacter = groupUnitData.dataCharacters[groupProfileCharacterSelected];
                groupInspectText[2].text = dataCharacter.Name;
                groupInspectText[3].text = dataCharacter.lv.ToString();
                groupInspectImage[0].sprite = playerAvatar[((int)dataCharacter.classType / 100) - 1];
                // Streams the avatar for the class and the first three equipment base entries into
                // groupInspectAvatarImage, showing the loading notice object meanwhile;
                // groupInspectClose clears it with avstClear.
                AvatarStreamingBegin(dataCharacter.classType, dataCharacter.equipmentSetBase[0], dataCharacter.equipmentSetBase[1], dataCharacter.equipmentSetBase[2], groupInspectAvatarImage, groupInspectAvatarLoadingNoticeObject);
            }
            else
            {
                groupInspectText[1].text = string.Empty;
                groupInspectText[2].text = string.Empty;
                groupInspectText[3].text = string.Empty;
                groupInspectImage[0].sprite = spriteEmpty;
            }
        }
    }

    /// <summary>
    /// Deactivates the panel and clears the avatar stream only when it is open. The tools are
    /// always refreshed, so they reappear for a selected row now that inspect is inactive. On the
    /// guild tab this happens only when the player has a guild.
    /// </summary>
    public void groupInspectClose()
    {
        if (groupInspectObject.activeSelf)
        {
            groupInspectObject.SetActive(false);
            avstClear();
        }

        if (UILobby.modeTabs[3] == 0)
        {
            groupManageToolUpdate_Friend();
        }
        else if (UILobby.modeTabs[3] == 1 && DataManager.dataAccount.dataGuild.ID != -1)
        {
            groupManageToolUpdate_Guild();
        }
    }
    #endregion

    #region Friend System
    public void groupFriendRemove()
    {
        // UINotice takes per-button enable flags, labels, callback method names and callback
        // values. Here the first button is off, "Yes" calls back with true and "Cancel" with
        // false.
        UINotice.Open(canvas, "Remove Friend", "Are you sure you want to remove friend \"Friend Nickname\" ?", this, new bool[] { false, true, true }, new[] { string.Empty, "Yes", "Cancel" }, new[] { "groupFriendRemoveCallback", "groupFriendRemoveCallback", "groupFriendRemoveCallback" }, new object[] { null, true, false });
    }

    public void groupFriendRemoveCallback(object value)
    {
        // Only true acts. The request uses the row that is selected when the dialog is confirmed.
        if ((bool)value)
        {
            NetworkManager.main.reqFriendRemove(uiAccListData_Unit[uiAccListData.selectedIndex].uniqueID.ToString());
        }
    }

    public void groupFriendInviteToGuild()
    {
        // The success notice is opened right after the request is issued, in the same call.
        NetworkManager.main.reqGuildInvite(uiAccListData_Unit[uiAccListData.selectedIndex].uniqueID.ToString());
        UINotice.Open(main.canvas, "Guild Invitation", "Your guild invitation has been sent successfully.", this, new bool[] { true, false, false }, new[] { "OK", string.Empty, string.Empty }, new[] { string.Empty, string.Empty, string.Empty }, new object[3]);
    }

    public void recFriendRequest_UIUpdate()
    {
        if (UILobby.mode == UILobby.Modes.Group && UILobby.modeTabs[3] == 0)
        {
        }
    }

    public void recFriendAccept_UIUpdate()
    {
        if (UILobby.mode == UILobby.Modes.Group && UILobby.modeTabs[3] == 0)
        {
        }
    }

    public void recFriendRemove_UIUpdate()
    {
        if (UILobby.mode == UILobby.Modes.Group && UILobby.modeTabs[3] == 0)
        {
            // The friends tab is rebuilt only while Group mode shows that tab.
            groupTabInitialize(0);
        }
    }
    #endregion

    #region Guild System
    /// <summary>
    /// The create button needs at least 1000 beru, at least 30 tokens, and one Active character of
    /// level 10 or higher. With 1200 beru but 25 tokens it stays disabled whatever the characters
    /// are.
    /// </summary>
    void groupGuildCreateShow()
    {
        bool createCondition = DataManager.dataAccount.beru >= 1000 && DataManager.dataAccount.token >= 30;
        bool createAccept = false;

        for (int i = 0; i < DataManager.dataAccount.dataCharacters.Count; i++)
        {
            if (DataManager.dataAccount.dataCharacters[i].State == DataStateCharacter.States.Active && DataManager.dataAccount.dataCharacters[i].lv >= 10)
            {
                createAccept = true;
                break;
            }
        }

        imageButtonToggle(groupGuildCreateButton, createCondition ? createAccept : false);

        // The panel is activated only when inactive; the button state above is refreshed either
        // way.
        if (!groupGuildCreateObject.activeSelf)
        {
            groupGuildCreateObject.SetActive(true);
        }
    }

    void groupGuildCreateHide()
    {
        if (groupGuildCreateObject.activeSelf)
        {
            groupGuildCreateObject.SetActive(false);
        }
    }

    public void groupGuildCreateSetName()
    {
        // Opens the touch-screen keyboard prefilled with the current name and records mode 1 in
        // the shared keyboardMode field alongside the keyboard handle.
        keyboardMode = 1;
        keyboard = TouchScreenKeyboard.Open(groupGuildCreateText[0].text, TouchScreenKeyboardType.Default);
    }

    public void groupGuildCreate()
    {
        // The name must differ from the placeholder and be longer than 5 characters, so "Guild" is
        // rejected and "Guilds" passes, and the account check must succeed. In the editor the
        // confirmation always opens. Failing names open nothing.
        if ((UILobby.ChkAccountVerifiedUnlockFeature(this) && groupGuildCreateText[0].text != "Your Guild Name" && groupGuildCreateText[0].text.Length > 5) || Application.isEditor)
        {
            UINotice.Open(canvas, "Create Guild", "Are you sure you want to create guild \"" + groupGuildCreateText[0].text + "\" ?", this, new bool[] { false, true, true }, new[] { string.Empty, "Yes", "Cancel" }, new[] { "groupGuildCreateCallback", "groupGuildCreateCallback", "groupGuildCreateCallback" }, new object[] { null, true, false });
        }
    }

    public void groupGuildCreateCallback(object value)
    {
        if ((bool)value)
        {
            // Sends the text on screen at the time of confirming.
            NetworkManager.main.reqGuildCreate(groupGuildCreateText[0].text);
        }
    }

    /// <summary>
    /// Fills the guild panel. The guild's rank is found by ID in the guild ranking, and its
    /// zero-based no becomes the displayed place.
    /// </summary>
    private void groupGuildProfileShow()
    {
        bool chkLeader = DataManager.dataAccount.uniqueID == DataManager.dataAccount.dataGuild.guildLeader;
        ConfigRanking config = ConfigRanking.GetData();
        string rankName;
        int guildRankingListNo = 0;

        groupGuildProfileText[0].text = DataManager.dataAccount.dataGuild.guildName;

        int foundRank = DataManager.rankGuildData.data.FindIndex(g => g.getID() == DataManager.dataAccount.dataGuild.ID);

        if (foundRank != -1)
        {
            rankName = ConfigRanking.getRankNameFromPosition(1, DataManager.rankGuildData.data[foundRank].no);
            groupGuildProfileText[1].text = rankName;
            guildRankingListNo = DataManager.rankGuildData.data[foundRank].no + 1;

            groupGuildProfileRankObject[0].SetActive(false);
            // Badges are matched by exact name; a name other than these four leaves every badge,
            // including the unranked one, hidden.
            groupGuildProfileRankObject[1].SetActive(rankName == "IRON");
            groupGuildProfileRankObject[2].SetActive(rankName == "BRONZE");
            groupGuildProfileRankObject[3].SetActive(rankName == "SILVER");
            groupGuildProfileRankObject[4].SetActive(rankName == "GOLD");
        }
        else
        {
            groupGuildProfileText[1].text = "UNRANKED";

            groupGuildProfileRankObject[0].SetActive(true);
            groupGuildProfileRankObject[1].SetActive(false);
            groupGuildProfileRankObject[2].SetActive(false);
            groupGuildProfileRankObject[3].SetActive(false);
            groupGuildProfileRankObject[4].SetActive(false);
        }

        if (guildRankingListNo > 0)
        {
            groupGuildProfileText[2].text = guildRankingListNo.ToString();
            // Only places 1, 2 and 3 get a special suffix, so 2 shows "2" "ND" while 11 and 21 get
            // "TH".
            groupGuildProfileText[3].text = guildRankingListNo == 1 ? "ST" : guildRankingListNo == 2 ? "ND" : guildRankingListNo == 3 ? "RD" : "TH";
            groupGuildProfileText[2].color = Color.white;
            groupGuildProfileText[3].color = Color.white;
            groupGuildProfileRankObject[5].gameObject.SetActive(false);
        }
        else
        {
            // Without a ranking entry the place shows config.guild with "TH", and object 5 is
            // turned on.
            groupGuildProfileText[2].text = config.guild.ToString();
            groupGuildProfileText[3].text = "TH";
            groupGuildProfileText[2].color = Color.white;
            groupGuildProfileText[3].color = Color.white;
            groupGuildProfileRankObject[5].gameObject.SetActive(true);
        }

        int totalMemberCount = 0;
        int totalGuildRankingScore = 0;
        int totalGuildReformationStone = 0;

        // Member count, ranking score and reformation stone are totalled by the guild data through
        // the ref arguments.
        DataManager.dataAccount.dataGuild.getActiveCharacterData(ref totalMemberCount, ref totalGuildRankingScore, ref totalGuildReformationStone);

        groupGuildProfileText[4].text = totalMemberCount.ToString();
        groupGuildProfileText[5].text = totalGuildRankingScore.ToString();

        // The factor is members times the config multiplier. With 4 members and a multiplier of
        // 0.5 it is 2, the stone text shows floor(100 × 3) = 300 for 100 stones, and the
        // percentage text shows the factor itself as "2.0%".
        float reformationEXPAddPercentage = totalMemberCount * config.getGuildMemberMultiplier();

        groupGuildProfileText[6].text = Mathf.FloorToInt((totalGuildReformationStone) * (reformationEXPAddPercentage + 1f)).ToString();
        groupGuildProfileText[7].text = string.Format("{0:0.0}%", reformationEXPAddPercentage);

        // Object 1 is shown to the leader and object 2 to everyone else; object 0 is the panel
        // root.
        if (chkLeader)
        {
            groupGuildProfileObject[1].SetActive(true);
            groupGuildProfileObject[2].SetActive(false);
        }
        else
        {
            groupGuildProfileObject[1].SetActive(false);
            groupGuildProfileObject[2].SetActive(true);
        }

        if (!groupGuildProfileObject[0].activeSelf)
        {
            groupGuildProfileObject[0].SetActive(true);
        }
    }

    private void groupGuildProfileHide()
    {
        if (groupGuildProfileObject[0].activeSelf)
        {
            groupGuildProfileObject[0].SetActive(false);
        }
    }

    public void groupGuildProfileDisband()
    {
        // With more than one member only an information notice opens; the confirmation appears
        // only when the player is alone.
        if (DataManager.dataAccount.dataGuild.guildMember.Count > 1)
        {
            UINotice.Open(main.canvas, "Disband Guild", "You cannot disband the guild unless it has no members left except you.", this, new bool[] { true, false, false }, new[] { "OK", string.Empty, string.Empty }, new[] { string.Empty, string.Empty, string.Empty }, new object[3]);
        }
        else
        {
            UINotice.Open(canvas, "Disband Guild", "Are you sure you want to disband guild ?", this, new bool[] { false, true, true }, new[] { string.Empty, "Yes", "Cancel" }, new[] { "groupGuildProfileDisbandCallback", "groupGuildProfileDisbandCallback", "groupGuildProfileDisbandCallback" }, new object[] { null, true, false });
        }
    }

    public void groupGuildProfileDisbandCallback(object value)
    {
        if ((bool)value)
        {
            // Disbanding sends the same leave request as groupGuildProfileLeave.
            NetworkManager.main.reqGuildLeave();
        }
    }

    public void groupGuildProfileLeave()
    {
        UINotice.Open(canvas, "Leave Guild", "Are you sure you want to leave guild ?", this, new bool[] { false, true, true }, new[] { string.Empty, "Yes", "Cancel" }, new[] { "groupGuildProfileLeaveCallback", "groupGuildProfileLeaveCallback", "groupGuildProfileLeaveCallback" }, new object[] { null, true, false });
    }

    public void groupGuildProfileLeaveCallback(object value)
    {
        if ((bool)value)
        {
            NetworkManager.main.reqGuildLeave();
        }
    }

    public void groupGuildMemberKick()
    {
        UINotice.Open(canvas, "Kick Member", "Are you sure you want to kick guild member \"Member Nickname\" ?", this, new bool[] { false, true, true }, new[] { string.Empty, "Yes", "Cancel" }, new[] { "groupGuildMemberKickCallback", "groupGuildMemberKickCallback", "groupGuildMemberKickCallback" }, new object[] { null, true, false });
    }

    public void groupGuildMemberKickCallback(object value)
    {
        if ((bool)value)
        {
            // The selection is checked again because it can change while the dialog is open.
            if (uiAccListData.selectedIndex != -1)
            {
                NetworkManager.main.reqGuildKick(uiAccListData_Unit[uiAccListData.selectedIndex].uniqueID.ToString());
            }
        }
    }

    public void groupGuildMemberPromote()
    {
        // Reads the selected row for the dialog text, so a row must be selected when this is
        // called.
        UINotice.Open(canvas, "Promote Member", "Are you sure you want to promote member \"" + uiAccListData_Unit[uiAccListData.selectedIndex].NickName + "\" to leader ?", this, new bool[] { false, true, true }, new[] { string.Empty, "Yes", "Cancel" }, new[] { "groupGuildMemberPromoteCallback", "groupGuildMemberPromoteCallback", "groupGuildMemberPromoteCallback" }, new object[] { null, true, false });
    }

    public void groupGuildMemberPromoteCallback(object value)
    {
        if ((bool)value)
        {
            if (uiAccListData.selectedIndex != -1)
            {
                NetworkManager.main.reqGuildPromote(uiAccListData_Unit[uiAccListData.selectedIndex].uniqueID.ToString());
            }
        }
    }

    public void groupGuildMemberReqFriend()
    {
        if (uiAccListData.selectedIndex != -1)
        {
            // The confirmation notice opens right after the request, in the same call, and only
            // when a row is selected.
            NetworkManager.main.reqFriendRequest(uiAccListData_Unit[uiAccListData.selectedIndex].uniqueID.ToString());
            UINotice.Open(main.canvas, "Friend Request", "Your friend request has been sent successfully.", this, new bool[] { true, false, false }, new[] { "OK", string.Empty, string.Empty }, new[] { string.Empty, string.Empty, string.Empty }, new object[3]);
        }
    }

    public void recGuildInfo_UIUpdate()
    {
        if (UILobby.mode == UILobby.Modes.Group && UILobby.modeTabs[3] == 1)
        {
            // Guild responses rebuild the guild tab only when Group mode shows that tab; otherwise
            // the next tab initialization reads the updated data.
            groupTabInitialize(1);
        }
    }

    public void recGuildCreate_UIUpdate()
    {
        if (UILobby.mode == UILobby.Modes.Group && UILobby.modeTabs[3] == 1)
        {
            groupTabInitialize(1);
        }
    }

    public void recGuildCreateNameInvalid_UIUpdate()
    {
        if (UILobby.mode == UILobby.Modes.Group && UILobby.modeTabs[3] == 1)
        {
            // The invalid-name notice is shown only while the guild tab is on screen.
            UINotice.Open(canvas, "Notice", "Your guild name is invalid please try again.", this, new bool[] { true, false, false }, new[] { "OK", string.Empty, string.Empty }, new[] { string.Empty, string.Empty, string.Empty }, new object[3]);
        }
    }

    public void recGuildInvite_UIUpdate()
    {
        if (UILobby.mode == UILobby.Modes.Group && UILobby.modeTabs[3] == 1)
        {
        }
    }
    #endregion
}
