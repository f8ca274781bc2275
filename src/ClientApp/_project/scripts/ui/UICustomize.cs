/*
 * Drives the lobby customize screen: it enables or disables the equip, strip and delete buttons
 * for the selected inventory slot, shows character stats next to the stats the character would
 * have with that slot equipped, keeps the preview model's equipment in step, and runs the skill
 * upgrade, inventory and item upgrade tabs. Most methods read the shared selection in
 * `uiInventoryData.selectedIndex`, where -1 means nothing is selected, and index into
 * `uiInventorySlotData`. `playerSetupMode` picks the target equipment, skill or item position.
 * `playerParamBaseUpdate` has to run before the comparison, because the comparison reads
 * `playerParamValue_Base`. Confirm dialogs go through `UINotice.Open`, which names its callback
 * methods by string, and the callbacks then send network requests whose replies come back through
 * the `rec...` handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public partial class UICustomize : MonoBehaviour
{
    #region PRIVATE METHOD - EQUIPMENT
    /// <summary>
    /// Sets index 0 of the delete, equip and strip button arrays. An equipped selection gets strip
    /// enabled and equip and delete disabled. Any other case leaves the strip button to depend on
    /// whether the position picked by `playerSetupMode` is occupied.
    /// </summary>
    private void playerManageToolUpdate_Equipment()
    {
        // Starts true and is cleared only when the selected item is already equipped. This keeps
        // the final block from overwriting the strip state forced on at the equipped branch.
        bool insertFlag = true;
        DataStateCharacter chaState = DataManager.dataAccount.getCurrentCharacter();

        if (uiInventoryData.selectedIndex != -1)
        {
            bool isEquip = false;
            for (int i = 0; i < chaState.equipmentSet.Length; i++)
            {
                // Equipment is matched by `UniqueID`, which identifies one item instance, while
                // the skill checks below match by `BaseID`.
                if (chaState.equipmentSet[i] == uiInventorySlotData[uiInventoryData.selectedIndex].UniqueID)
                {
                    isEquip = true;
                    break;
                }
            }

            if (isEquip)
            {
                imageButtonToggle(playerInvenDeleteButton[0], false);
                imageButtonToggle(playerInvenEquipButton[0], false);
                imageButtonToggle(playerSetupStripButton[0], true);
                insertFlag = false;
            }
            else
            {
                // The item is not in any equipment position, so equip is offered. Delete follows
                // flag 0 of the item's base record.
                DataBaseItemEquipment itemBase = DataBase.AccessData<DataBaseItemEquipment>(uiInventorySlotData[uiInventoryData.selectedIndex].BaseID);
                imageButtonToggle(playerInvenDeleteButton[0], itemBase.getFlagValue(0));
                imageButtonToggle(playerInvenEquipButton[0], true);
            }
        }
        else
        {
            // With no selection, equip and delete are off, and the strip button is still decided
            // by the block below.
            imageButtonToggle(playerInvenDeleteButton[0], false);
            imageButtonToggle(playerInvenEquipButton[0], false);
        }

        if (insertFlag)
        {
            bool setupEnable = false;
            // Modes 0 to 5 map directly to `equipmentSet` indices, and -1 there means the position
            // is empty. For example, mode 2 with `equipmentSet[2] == -1` leaves strip disabled.
            // Any other mode leaves `setupEnable` false.
            switch (playerSetupMode)
            {
                case 0: setupEnable = chaState.equipmentSet[0] != -1; break;
                case 1: setupEnable = chaState.equipmentSet[1] != -1; break;
                case 2: setupEnable = chaState.equipmentSet[2] != -1; break;
                case 3: setupEnable = chaState.equipmentSet[3] != -1; break;
                case 4: setupEnable = chaState.equipmentSet[4] != -1; break;
                case 5: setupEnable = chaState.equipmentSet[5] != -1; break;
            }
            imageButtonToggle(playerSetupStripButton[0], setupEnable);
        }
    }
    #endregion
    #region PRIVATE METHOD - SKILL
    /// <summary>
    /// Skill version of the button update. Which set gets searched depends on `playerSetupMode`,
    /// and which buttons get touched depends on `UILobby.modeTabs[0]`. When that tab is 1, equip
    /// and strip button 1 are used. Otherwise only equip button 3 is used, and no strip button is
    /// changed.
    /// </summary>
    private void playerManageToolUpdate_Skill()
    {
        bool insertFlag = true;
        DataStateCharacter chaState = DataManager.dataAccount.getCurrentCharacter();

        if (uiInventoryData.selectedIndex != -1)
        {
            bool isEquip = false;
            // Any mode below 12 takes this branch, including -1 and the equipment modes 0 to 5.
            if (playerSetupMode < 12)
            {
                for (int i = 0; i < chaState.skillActiveSet.Length; i++)
                {
                    // Skills are matched by `BaseID`. Modes 30 and 31 compare against the single
                    // `mercSkillActiveSet` / `mercSkillPassiveSet` values instead of arrays.
                    if (chaState.skillActiveSet[i] == uiInventorySlotData[uiInventoryData.selectedIndex].BaseID)
                    {
                        isEquip = true;
                        break;
                    }
                }
            }
            else if (playerSetupMode < 20)
            {
                for (int i = 0; i < chaState.skillPassiveSet.Length; i++)
                {
                    if (chaState.skillPassiveSet[i] == uiInventorySlotData[uiInventoryData.selectedIndex].BaseID)
                    {
                        isEquip = true;
                        break;
                    }
                }
            }
            else if (playerSetupMode == 30)
            {
                isEquip = chaState.mercSkillActiveSet == uiInventorySlotData[uiInventoryData.selectedIndex].BaseID;
            }
            else if (playerSetupMode == 31)
            {
                isEquip = chaState.mercSkillPassiveSet == uiInventorySlotData[uiInventoryData.selectedIndex].BaseID;
            }

            if (isEquip)
            {
                // A strip action is offered only under `modeTabs[0] == 1`. Under any other tab, an
                // equipped skill just has its equip button disabled.
                if (UILobby.modeTabs[0] == 1)
                {
                    imageButtonToggle(playerInvenEquipButton[1], false);
                    imageButtonToggle(playerSetupStripButton[1], true);
                    insertFlag = false;
                }
                else
                {
                    imageButtonToggle(playerInvenEquipButton[3], false);
                }
            }
            else
            {
                // The ternary selects equip button 1 when `modeTabs[0]` is 1 and button 3
                // otherwise. The same choice is repeated in the no-selection branch below.
                imageButtonToggle(playerInvenEquipButton[UILobby.modeTabs[0] != 1 ? 3 : 1], true);
            }
        }
        else
        {
            imageButtonToggle(playerInvenEquipButton[UILobby.modeTabs[0] != 1 ? 3 : 1], false);
        }

        // The strip button is refreshed only on tab 1, and only when it was not already forced on
        // for an equipped selection.
        if (insertFlag && UILobby.modeTabs[0] == 1)
        {
            bool setupEnable = false;
            switch (playerSetupMode)
            {
                // Modes 10 and 11 map to active positions 0 and 1, and modes 12 to 14 map to
                // passive positions 0 to 2. For example, mode 13 checks `skillPassiveSet[1]`. Any
                // other mode leaves strip disabled.
                case 10: setupEnable = chaState.skillActiveSet[0] != -1; break;
                case 11: setupEnable = chaState.skillActiveSet[1] != -1; break;
                case 12: setupEnable = chaState.skillPassiveSet[0] != -1; break;
                case 13: setupEnable = chaState.skillPassiveSet[1] != -1; break;
                case 14: setupEnable = chaState.skillPassiveSet[2] != -1; break;
            }
            imageButtonToggle(playerSetupStripButton[1], setupEnable);
        }
    }
    #endregion
    #region PRIVATE METHOD - ITEM
    /// <summary>
    /// Usable item version. It works on delete button 1, equip button 2 and strip button 2 against
    /// the single `chaState.itemSet` value.
    /// </summary>
    private void playerManageToolUpdate_Item()
    {
        bool insertFlag = true;
        DataStateCharacter chaState = DataManager.dataAccount.getCurrentCharacter();

        if (uiInventoryData.selectedIndex != -1)
        {
            // Only base IDs below 30 go through the equip check. For IDs of 30 and above, equip
            // stays disabled and only the delete button follows the item's flag.
            if (uiInventorySlotData[uiInventoryData.selectedIndex].BaseID < 30)
            {
                // `itemSet` holds one base ID, so equality is the whole "equipped" test.
                bool isEquip = chaState.itemSet == uiInventorySlotData[uiInventoryData.selectedIndex].BaseID;
                if (isEquip)
                {
                    imageButtonToggle(playerInvenDeleteButton[1], false);
                    imageButtonToggle(playerInvenEquipButton[2], false);
                    imageButtonToggle(playerSetupStripButton[2], true);
                    insertFlag = false;
                }
                else
                {
                    DataBaseItemUsable itemBase = DataBase.AccessData<DataBaseItemUsable>(uiInventorySlotData[uiInventoryData.selectedIndex].BaseID);
                    imageButtonToggle(playerInvenDeleteButton[1], itemBase.getFlagValue(0));
                    imageButtonToggle(playerInvenEquipButton[2], true);
                }
            }
            else
            {
                DataBaseItemUsable itemBase = DataBase.AccessData<DataBaseItemUsable>(uiInventorySlotData[uiInventoryData.selectedIndex].BaseID);
                imageButtonToggle(playerInvenDeleteButton[1], itemBase.getFlagValue(0));
                imageButtonToggle(playerInvenEquipButton[2], false);
            }
        }
        else
        {
            imageButtonToggle(playerInvenDeleteButton[1], false);
            imageButtonToggle(playerInvenEquipButton[2], false);
        }

        if (insertFlag)
        {
            // Strip is enabled whenever some item is set, meaning `itemSet` is not -1, whatever is
            // selected.
            imageButtonToggle(playerSetupStripButton[2], chaState.itemSet != -1);
        }
    }
    #endregion

    #region PRIVATE METHOD - CHARACTER PARAMETER
    /// <summary>
    /// Computes the current character's HP, attack, defense and critical rate from class data,
    /// state and the six equipped item states. The results are stored in `playerParamValue_Base`
    /// for the comparison and written to the stat texts, and name, level, experience percentage and
    /// class are filled in. It then either refreshes or clears the comparison column.
    /// </summary>
    private void playerParamBaseUpdate()
    {
        DataStateCharacter chaState = DataManager.dataAccount.getCurrentCharacter();
        DataBaseCharacter chaBase = DataBase.AccessData<DataBaseCharacter>((int)chaState.classType);
        // The player record with ID 0 supplies the `exp` table, which is indexed by level below.
        DataBasePlayer playerBase = DataBase.AccessData<DataBasePlayer>(0);

        // Array order matches `equipmentSet` positions 0 to 5, so each stat calculation sees items
        // by position.
        DataStateItemEquipment[] itemEquipment = new DataStateItemEquipment[6]
        {
            DataManager.dataAccount.getItemEquipment(chaState.equipmentSet[0]),
            DataManager.dataAccount.getItemEquipment(chaState.equipmentSet[1]),
            DataManager.dataAccount.getItemEquipment(chaState.equipmentSet[2]),
            DataManager.dataAccount.getItemEquipment(chaState.equipmentSet[3]),
            DataManager.dataAccount.getItemEquipment(chaState.equipmentSet[4]),
            DataManager.dataAccount.getItemEquipment(chaState.equipmentSet[5])
        };

        // These base values must be stored before `playerParamCompareUpdate` runs, because it
        // diffs against them.
        playerParamValue_Base[0] = ProcessManager.characterGetParameter_HPMax(false, chaBase, chaState, itemEquipment, new int[0]);
        playerParamText[0].text = playerParamValue_Base[0].ToString();

        playerParamValue_Base[1] = ProcessManager.characterGetParameter_Attack(false, chaBase, chaState, itemEquipment, new int[0]);
        playerParamValue_Base[2] = ProcessManager.characterGetParameter_Defend(false, chaBase, chaState, itemEquipment, new int[0]);
        playerParamValue_Base[3] = ProcessManager.characterGetParameter_CriticalRate(false, chaBase, chaState, itemEquipment, new int[0]);
        // Attack, defense and critical rate share one text as three newline-separated lines. This
        // matches the three-line layout `playerParamCompareUpdate` writes into text 3.
        playerParamText[2].text = playerParamValue_Base[1].ToString() + "\n" + playerParamValue_Base[2].ToString() + "\n" + playerParamValue_Base[3].ToString();
        
        playerParamText[4].text = "<color=#ffffbbff>" + chaState.Name + "</color>";
        playerParamText[5].text = chaState.lv.ToString();
        // Float division avoids integer truncation to 0. For example, exp 450 against a table
        // value of 1200 gives 37.5, which is floored to "37%".
        playerParamText[6].text = Mathf.FloorToInt((((float)chaState.exp / (float)playerBase.exp[chaState.lv]) * 100.0f)) + "%";
        playerParamText[7].text = chaState.classType.ToString();

        // A comparison needs both a target position (`playerSetupMode` not -1) and a selected
        // slot.
        if (playerSetupMode != -1 && uiInventoryData.selectedIndex != -1)
        {
            playerParamCompareUpdate(uiInventoryData.selectedIndex);
        }
        else
        {
            playerParamCompareClear();
        }
    }
    /// <summary>
    /// Builds a hypothetical loadout from local copies of the equipment IDs, base IDs and passive
    /// skills, so the character state itself is not modified. The selected slot is put into the
    /// position chosen by `playerSetupMode`, the four stats are recomputed with the overload that
    /// takes these arrays, and each stat that differs from `playerParamValue_Base` is shown with a
    /// colored arrow.
    /// </summary>
    private void playerParamCompareUpdate(int inventorySlotIndex)
    {
        UIX.InventorySlot inventorySlotData = uiInventorySlotData[inventorySlotIndex];
        
        DataStateCharacter chaState = DataManager.dataAccount.getCurrentCharacter();
        DataBaseCharacter chaBase = DataBase.AccessData<DataBaseCharacter>((int)chaState.classType);

        int[] equipmentSet = new int[6];
        int[] equipmentSetBase = new int[6];
        int[] skillPassiveSet = new int[3];
        // One loop fills both six-entry equipment copies, and the `i < 3` guard keeps it inside
        // the three passive skill entries.
        for(int i = 0; i < 6; i++)
        {
            equipmentSet[i] = chaState.equipmentSet[i];
            equipmentSetBase[i] = chaState.equipmentSetBase[i];

            if (i < 3) skillPassiveSet[i] = chaState.skillPassiveSet[i];
        }

        // Modes 0 to 5 replace both the unique and base ID at that equipment index. Modes 12 to 14
        // replace a passive skill by base ID. Every other mode leaves the copies matching the
        // current state.
        if (playerSetupMode < 10)
        {
            switch (playerSetupMode)
            {
                case 0:
                    equipmentSet[0] = inventorySlotData.UniqueID;
                    equipmentSetBase[0] = inventorySlotData.BaseID;
                    break;
                case 1:
                    equipmentSet[1] = inventorySlotData.UniqueID;
                    equipmentSetBase[1] = inventorySlotData.BaseID;
                    break;
                case 2:
                    equipmentSet[2] = inventorySlotData.UniqueID;
                    equipmentSetBase[2] = inventorySlotData.BaseID;
                    break;
                case 3:
                    equipmentSet[3] = inventorySlotData.UniqueID;
                    equipmentSetBase[3] = inventorySlotData.BaseID;
                    break;
                case 4:
                    equipmentSet[4] = inventorySlotData.UniqueID;
                    equipmentSetBase[4] = inventorySlotData.BaseID;
                    break;
                case 5:
                    equipmentSet[5] = inventorySlotData.UniqueID;
                    equipmentSetBase[5] = inventorySlotData.BaseID;
                    break;
            }
        }
        else if (playerSetupMode < 20)
        {
            switch (playerSetupMode)
            {
                case 10: break;
                case 11: break;
                case 12: skillPassiveSet[0] = inventorySlotData.BaseID; break;
                case 13: skillPassiveSet[1] = inventorySlotData.BaseID; break;
                case 14: skillPassiveSet[2] = inventorySlotData.BaseID; break;
            }
        }
        else if (playerSetupMode < 30)
        {

        }
        else
        {
            switch (playerSetupMode)
            {
                case 30: break;
                case 31: break;
            }
        }

        // Built from the substituted `equipmentSet`, so the selected item's state is what feeds
        // the calculation at its position.
        DataStateItemEquipment[] itemEquipment = new DataStateItemEquipment[6]
        {
            DataManager.dataAccount.getItemEquipment(equipmentSet[0]),
            DataManager.dataAccount.getItemEquipment(equipmentSet[1]),
            DataManager.dataAccount.getItemEquipment(equipmentSet[2]),
            DataManager.dataAccount.getItemEquipment(equipmentSet[3]),
            DataManager.dataAccount.getItemEquipment(equipmentSet[4]),
            DataManager.dataAccount.getItemEquipment(equipmentSet[5])
        };

        playerParamValue_Compare[0] = ProcessManager.characterGetParameter_HPMax(false, chaBase, chaState, itemEquipment, equipmentSet, equipmentSetBase, skillPassiveSet, new int[0]);
        playerParamValue_Compare[1] = ProcessManager.characterGetParameter_Attack(false, chaBase, chaState, itemEquipment, equipmentSet, equipmentSetBase, skillPassiveSet, new int[0]);
        playerParamValue_Compare[2] = ProcessManager.characterGetParameter_Defend(false, chaBase, chaState, itemEquipment, equipmentSet, equipmentSetBase, skillPassiveSet, new int[0]);
        playerParamValue_Compare[3] = ProcessManager.characterGetParameter_CriticalRate(false, chaBase, chaState, itemEquipment, equipmentSet, equipmentSetBase, skillPassiveSet, new int[0]);
        
        // HP has its own text (`playerParamText[1]`), so its color is set on the component. Higher
        // is green (166,255,0) with the arrow upright, and lower is red with the arrow rotated
        // 180°. For example, base 500 against compare 540 shows a green "540" with an up arrow.
        if (playerParamValue_Base[0] != playerParamValue_Compare[0])
        {
            playerParamText[1].text = playerParamValue_Compare[0].ToString();
            if (playerParamValue_Base[0] < playerParamValue_Compare[0])
            {
                playerParamArrow[0].rectTransform.localRotation = Quaternion.identity;
                // The chained assignment gives the arrow and the HP text the same color.
                playerParamArrow[0].color = playerParamText[1].color = new Color(166.0f / 255.0f, 255.0f / 255.0f, 0.0f, 1.0f);
            }
            else
            {
                playerParamArrow[0].rectTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, 180.0f);
                playerParamArrow[0].color = playerParamText[1].color = new Color(1.0f, 0.0f, 0.0f, 1.0f);
            }
            playerParamArrow[0].gameObject.SetActive(true);
        }
        else
        {
            playerParamText[1].text = string.Empty;
            playerParamArrow[0].gameObject.SetActive(false);
        }

        string paramText = string.Empty, tempText;
        // Stats 1 to 3 share `playerParamText[3]`, so their color goes into rich-text tags rather
        // than the component. Arrow `i` always belongs to stat `i`.
        for (int i = 1; i < 4; i++)
        {
            if (playerParamValue_Base[i] != playerParamValue_Compare[i])
            {
                tempText = playerParamValue_Compare[i].ToString();
                if (playerParamValue_Base[i] < playerParamValue_Compare[i])
                {
                    playerParamArrow[i].rectTransform.localRotation = Quaternion.identity;
                    playerParamArrow[i].color = new Color(166.0f / 255.0f, 255.0f / 255.0f, 0.0f, 1.0f);
                    tempText = "<color=#a7ff00ff>" + tempText + "</color>";
                }
                else
                {
                    playerParamArrow[i].rectTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, 180.0f);
                    playerParamArrow[i].color = new Color(1.0f, 0.0f, 0.0f, 1.0f);
                    tempText = "<color=#ff0000ff>" + tempText + "</color>";
                }
                playerParamArrow[i].gameObject.SetActive(true);
            }
            else
            {
                tempText = string.Empty;
                playerParamArrow[i].gameObject.SetActive(false);
            }

            // A newline goes before every entry except the first, so the text always has three
            // lines, and an unchanged stat leaves its line empty to stay aligned with its arrow.
            // For example, if only defense changed, the result is "\n<color=…>12</color>\n".
            paramText += ((i == 1) ? string.Empty : "\n") + tempText;
        }
        playerParamText[3].text = paramText;
    }
    /// <summary>
    /// Clears the comparison column. Text 3 gets "\n\n", which keeps the same three-line shape as
    /// an all-unchanged comparison.
    /// </summary>
    private void playerParamCompareClear()
    {
        playerParamText[1].text = string.Empty;

        playerParamArrow[0].gameObject.SetActive(false);
        playerParamArrow[1].gameObject.SetActive(false);
        playerParamArrow[2].gameObject.SetActive(false);
        playerParamArrow[3].gameObject.SetActive(false);

        playerParamText[3].text = "\n\n";
    }
    #endregion
    #region PRIVATE METHOD - CHARACTER EQUIP
    /// <summary>
    /// Acts only when `playerCharEquip_ChangeFlag` is set, and only the first three equipment
    /// positions affect the model. For each position whose model ID in `ChaDirector.main.equipId`
    /// differs from the character's base ID, it strips the piece when the ID is -1 and starts a
    /// streaming task for the new piece otherwise. It then clears the flag so later calls do
    /// nothing until the flag is raised again.
    /// </summary>
    private void playerCharEquip_UpdateModel()
    {
        if (playerCharEquip_ChangeFlag)
        {
            DataStateCharacter chaState = DataManager.dataAccount.getCurrentCharacter();
            // The requested IDs are recorded before the model work starts, so
            // `playerCharEquip_UpdateFlag` compares against what was requested rather than what
            // has finished loading.
            playerCharEquip_CurrentID[0] = chaState.equipmentSetBase[0];
            playerCharEquip_CurrentID[1] = chaState.equipmentSetBase[1];
            playerCharEquip_CurrentID[2] = chaState.equipmentSetBase[2];

            for (int i = 0; i < 3; i++)
            {
                if (ChaDirector.main.equipId[i] != chaState.equipmentSetBase[i])
                {
                    if (chaState.equipmentSetBase[i] == -1)
                    {
                        ChaDirector.main.recStrip(i);
                    }
                    else
                    {
                        StartEquipmentStreamingTask(ChaDirector.main, chaState.equipmentSetBase[i], i);
                    }
                }
            }
            playerCharEquip_ChangeFlag = false;
            Debug.LogWarning("Change Character Model Equipment");
        }
    }
    /// <summary>
    /// The flag is assigned rather than OR-ed in, so a later call whose three base IDs all match
    /// `playerCharEquip_CurrentID` cancels a pending change. For example, if `CurrentID[1]` is 7
    /// and the character now has 9 there, the flag becomes true.
    /// </summary>
    private void playerCharEquip_UpdateFlag(DataStateCharacter character)
    {
        playerCharEquip_ChangeFlag = playerCharEquip_CurrentID[0] != character.equipmentSetBase[0]
            || playerCharEquip_CurrentID[1] != character.equipmentSetBase[1]
            || playerCharEquip_CurrentID[2] != character.equipmentSetBase[2];
    }
    #endregion

    #region PRIVATE METHOD - SKILL UPGRADE
    /// <summary>
    /// Fills the skill upgrade panel for one skill. A level of 10 or more is shown as "10/10" with
    /// cost and chance as "-", the upgrade button disabled, the second button hidden and a full
    /// 380-wide gauge. Below that, cost and chance come from tables indexed by the current level,
    /// and the gauge width is 380 × level / 10. For example, level 4 gives 152.
    /// </summary>
    private void playerSkillUpInitialize(int skillID)
    {
        DataStateCharacter chaState = DataManager.dataAccount.getCurrentCharacter();
        int skillLevel = chaState.GetSkillLevel(skillID);
        if(skillLevel >= 10)
        {
            playerSkillUp_Text[0].text = "10/10";
            playerSkillUp_Text[1].text = "-";
            playerSkillUp_Text[2].text = "-";
            imageButtonToggle(playerSkillUp_Button[0], false);
            playerSkillUp_Button[1].gameObject.SetActive(false);
            playerSkillUp_Gauge.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 380.0f);
        }
        else
        {
            playerSkillUp_Text[0].text = skillLevel + "/10";
            // Skill IDs below 900000000 read `upgradeCost`, and all others read
            // `upgradeCostMercenary`. The chosen cost is kept in `playerSkillUp_Cost` for the
            // balance check in `playerSkillUp`.
            if(skillID < 900000000)
            {
                playerSkillUp_Cost = DataBaseSkill.upgradeCost[skillLevel];
                playerSkillUp_Text[1].text = playerSkillUp_Cost.ToString();
            }
            else
            {
                playerSkillUp_Cost = DataBaseSkill.upgradeCostMercenary[skillLevel];
                playerSkillUp_Text[1].text = playerSkillUp_Cost.ToString();
            }
            playerSkillUp_Text[2].text = DataBaseSkill.upgradeChance[skillLevel] + "%";
            imageButtonToggle(playerSkillUp_Button[0], true);
            playerSkillUp_Button[1].gameObject.SetActive(true);
            playerSkillUp_Gauge.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 380.0f * ((float)skillLevel / 10.0f));
        }
    }
    /// <summary>
    /// Opens the confirm dialog only when the `beru` balance covers the cost cached by
    /// `playerSkillUpInitialize`. Otherwise nothing happens. All three dialog entries name
    /// `playerSkillUpCallback`, and they pass null, true and false as values. The first entry has a
    /// false flag and an empty label.
    /// </summary>
    public void playerSkillUp()
    {
        if (DataManager.dataAccount.beru >= playerSkillUp_Cost)
        {
            UINotice.Open(canvas
                , "Upgrade Skill", "Are you sure you want to upgrade skill\n\"" + uiInventorySlotData[uiInventoryData.selectedIndex].name + "\" ?"
                , this, new bool[] { false, true, true }, new string[] { string.Empty, "Yes", "Cancel" }
                , new string[] { "playerSkillUpCallback", "playerSkillUpCallback", "playerSkillUpCallback" }
                , new object[] { null, true, false });
        }
    }
    /// <summary>
    /// Selection and setup mode are checked again because either may have changed while the dialog
    /// was open. The request sends the selected slot's `BaseID` as the skill ID.
    /// </summary>
    public void playerSkillUpCallback(object value)
    {
        if ((bool)value && playerSetupMode != -1 && uiInventoryData.selectedIndex != -1)
        {
            NetworkManager.main.reqUpgradeSkill(DataManager.dataAccount.chaPlayingSlot, uiInventorySlotData[uiInventoryData.selectedIndex].BaseID);
        }
    }
    /// <summary>
    /// Reply handler for a successful upgrade. It refreshes only if the selected slot is still the
    /// upgraded skill. The slot's `quantity` field is reused to hold the new skill level, and the
    /// on-screen label is updated only when `slotActive` holds an entry for that index. Calling
    /// `playerInvenSlotSelect` again then rebuilds the rest of the selection display.
    /// </summary>
    public void recUpgradeSkill_UIUpdate(int skillID)
    {
        if (playerSetupMode != -1 && uiInventoryData.selectedIndex != -1 && uiInventorySlotData[uiInventoryData.selectedIndex].BaseID == skillID)
        {
            uiInventorySlotData[uiInventoryData.selectedIndex].quantity = DataManager.dataAccount.getCurrentCharacter().GetSkillLevel(skillID);
            if (uiInventoryData.slotActive.ContainsKey(uiInventoryData.selectedIndex))
            {
                uiInventoryData.slotActive[uiInventoryData.selectedIndex].uiText[0].text = uiInventorySlotData[uiInventoryData.selectedIndex].quantity.ToString();
            }
            playerInvenSlotSelect(uiInventoryData.selectedIndex);
        }

        Debug.LogWarning("Display Success Efx");
    }
    /// <summary>
    /// The failure reply only logs and changes no UI state.
    /// </summary>
    public void recUpgradeSkillFail_UIUpdate(int skillID)
    {
        Debug.LogWarning("Display Fail Efx");
    }
    #endregion
    #region PRIVATE METHOD - SELECTED ITEM DESC
    /// <summary>
    /// The two texts form label and value columns. The leading "\n" in the value text skips the
    /// name line, so Stock, Recovery and Cooldown line up with their values. The localization key
    /// is the item ID zero-padded to six digits plus "&gt;name". For example, item 42 gives
    /// "000042&gt;name".
    /// </summary>
    private void playerItemTextUpdate()
    {
        DataStateCharacter chaState = DataManager.dataAccount.getCurrentCharacter();
        LocalizeManager localize = ClientManager.loadLocalize("ItemUse");
        if(chaState.itemSet != -1)
        {
            DataBaseItemUsable dataBase = DataBase.AccessData<DataBaseItemUsable>(chaState.itemSet);
            playerItemText[0].text = "<color=#ffffffff>" + localize.getContent(string.Format("{0:000000}>name", chaState.itemSet)).text + "</color>\nStock\nRecovery\nCooldown";
            playerItemText[1].text = "\n" + DataManager.dataAccount.GetItemUsable_Quantity(chaState.itemSet) + "\n" + dataBase.getAttributeDesc() + "\n" + dataBase.cooldown + " Seconds";
        }
        else
        {
            playerItemText[0].text = "<color=#ffffffff>Not Available</color>\nStock\nRecovery\nCooldown";
            playerItemText[1].text = "\n-\n-\n-";
        }
    }
    #endregion

    #region PUBLIC METHOD - INVENTORY
    /// <summary>
    /// Resets the info panel and refreshes the slot count shown when the inventory is entered.
    /// </summary>
    public void invenEnter()
    {
        invenInfoGroupControl.reset();
        invenTotalTextUpdate();

        Debug.LogWarning("Enter to Inventory");
    }
    /// <summary>
    /// Clears the previous list and hides the info panel. It then builds usable slots for tab 0 or
    /// equipment slots for tab 1, both in 8 columns of size 140 with padding 5, but with different
    /// label modes. Any other tab index leaves the list empty. The manage tools are reset last.
    /// </summary>
    private void invenTabInitialize(int tabIndex)
    {
        invenSlotReset();
        invenInfoGroupControl.toggle(false);

        if (tabIndex == 0)
        {
            uiInventorySlotData = UIX.BuildInventorySlot(UIX.InventorySlot.enumType.usable);
            uiInventorySlotInitialize(invenScrollArea, invenSlotSelect, 8, 140.0f, 5.0f, UICustomize.UIInventoryData.DisplayLabelModes.Quantity, true);
        }
        else if (tabIndex == 1)
        {
            uiInventorySlotData = UIX.BuildInventorySlot(UIX.InventorySlot.enumType.equipment);
            uiInventorySlotInitialize(invenScrollArea, invenSlotSelect, 8, 140.0f, 5.0f, UICustomize.UIInventoryData.DisplayLabelModes.Equipment, true);
        }
        
        invenManageToolReset();
    }
    public void invenExit()
    {
        Debug.LogWarning("Exit from Inventory");
    }

    /// <summary>
    /// The info panel is animated only while the shared content fade has a nonzero x component.
    /// </summary>
    private void invenUpdate()
    {
        invenTabControl.Update(tabGroup_FadeCurve);
        if (invenTabControl.shareContentGroup_Control.fade.x != 0.0f)
        {
            invenInfoGroupControl.update(tabGroup_FadeCurve, 4.8f);
        }
    }

    /// <summary>
    /// The old inventory data is cleared before a fresh instance and an empty slot list replace it.
    /// </summary>
    private void invenSlotReset()
    {
        uiInventoryData.Clear();
        uiInventoryData = new UICustomize.UIInventoryData();
        uiInventorySlotData = new List<UIX.InventorySlot>();
    }
    /// <summary>
    /// Selecting the already-selected slot deselects it, resets the tools, hides the info panel and
    /// runs the deselect coroutine. Otherwise the description is filled according to
    /// `UILobby.modeTabs[1]`, where 0 is the usable branch and 1 is the equipment branch.
    /// </summary>
    public void invenSlotSelect(object value)
    {
        int selectedIndex = (int)value;
        if (uiInventoryData.selectedIndex == selectedIndex)
        {
            // reset selected and top desc when same slot selected
            uiInventoryData.selectedIndex = -1;
            invenManageToolReset();
            invenInfoGroupControl.toggle(false);
            StartCoroutine(uiInventorySlotDeselect());
            return;
        }

        uiInventoryData.selectedIndex = selectedIndex;
        string generatedFix = "<color=#44ff44ff>" + uiInventorySlotData[uiInventoryData.selectedIndex].name + "</color>";
        string generatedDesc = uiInventorySlotData[uiInventoryData.selectedIndex].desc;
        if (UILobby.modeTabs[1] == 0)
        {
            invenDescFix.text = generatedFix;
            invenDescSlide.setText(generatedDesc);
            invenInfoGroupControl.toggle(true);

            imageButtonToggle(invenDeleteButton, DataBase.AccessData<DataBaseItemUsable>(uiInventorySlotData[uiInventoryData.selectedIndex].BaseID).getFlagValue(0));
            // Base IDs 30 to 35 inclusive, the same range `invenUseItem` accepts, show tool object
            // 0. All others show tool object 1.
            if(uiInventorySlotData[uiInventoryData.selectedIndex].BaseID > 29 && uiInventorySlotData[uiInventoryData.selectedIndex].BaseID < 36)
            {
                invenManageToolObjects[0].SetActive(true);
                invenManageToolObjects[1].SetActive(false);
            }
            else
            {
                invenManageToolObjects[0].SetActive(false);
                invenManageToolObjects[1].SetActive(true);
            }
        }
        else if (UILobby.modeTabs[1] == 1)
        {
            DataBaseItemEquipment itemBase = DataBase.AccessData<DataBaseItemEquipment>(uiInventorySlotData[uiInventoryData.selectedIndex].BaseID);
            // The equipment branch adds the slot's attribute text two spaces after the green name,
            // and reads the delete flag from the equipment table instead of the usable table.
            invenDescFix.text = generatedFix + "  " + uiInventorySlotData[uiInventoryData.selectedIndex].attribute;
            invenDescSlide.setText(generatedDesc);
            invenInfoGroupControl.toggle(true);

            imageButtonToggle(invenDeleteButton, itemBase.getFlagValue(0));
            invenManageToolObjects[0].SetActive(false);
            invenManageToolObjects[1].SetActive(true);
        }
    }
    public void invenSlotDelete()
    {
        UINotice.Open(canvas
            , "Delete Item", "Are you sure you want to delete\nselected item ?"
            , this, new bool[] { false, true, true }, new string[] { string.Empty, "Yes", "Cancel" }
            , new string[] { "invenSlotDeleteCallback", "invenSlotDeleteCallback", "invenSlotDeleteCallback" }
            , new object[] { null, true, false });
    }
    /// <summary>
    /// Nothing is sent unless the user picked the true entry and a slot is still selected. A usable
    /// item is deleted by `BaseID` with its whole stack `quantity`, and equipment is deleted by
    /// `UniqueID`.
    /// </summary>
    public void invenSlotDeleteCallback(object value)
    {
        if ((bool)value && uiInventoryData.selectedIndex != -1)
        {
            if (UILobby.modeTabs[1] == 0)
            {
                NetworkManager.main.reqDeleteItemUsable(uiInventorySlotData[uiInventoryData.selectedIndex].BaseID, uiInventorySlotData[uiInventoryData.selectedIndex].quantity);
            }
            else if (UILobby.modeTabs[1] == 1)
            {
                NetworkManager.main.reqDeleteItemEquipment(uiInventorySlotData[uiInventoryData.selectedIndex].UniqueID);
            }
        }
    }
    /// <summary>
    /// Rebuilds the usable list after the server reply and re-initializes it with the layout values
    /// stored in `uiInventoryData`, so columns, sizes and callback stay the same. Unlike the tab
    /// setup, it passes false as the last argument.
    /// </summary>
    public void recDeleteItemUsable_UIUpdate_Inven()
    {   // called at DeleteItemUsable recieve
        uiInventorySlotData = UIX.BuildInventorySlot(UIX.InventorySlot.enumType.usable);
        uiInventorySlotInitialize(uiInventoryData.scrollArea, uiInventoryData.action, uiInventoryData.capViewColumn, uiInventoryData.slotSize, uiInventoryData.slotPadding, uiInventoryData.displayLabel, false);
        uiInventorySlotUpdate(true);
        invenTotalTextUpdate();
    }
    /// <summary>
    /// Equipment counterpart of the handler above. It rebuilds from equipment data with the same
    /// stored layout.
    /// </summary>
    public void recDeleteItemEquipment_UIUpdate_Inven()
    {   // called at DeleteItemEquipment recieve
        uiInventorySlotData = UIX.BuildInventorySlot(UIX.InventorySlot.enumType.equipment);
        uiInventorySlotInitialize(uiInventoryData.scrollArea, uiInventoryData.action, uiInventoryData.capViewColumn, uiInventoryData.slotSize, uiInventoryData.slotPadding, uiInventoryData.displayLabel, false);
        uiInventorySlotUpdate(true);
        invenTotalTextUpdate();
    }
    private void invenTotalTextUpdate()
    {
        // Counts usable entries plus equipment entries against the `inventorySlot` capacity. For
        // example, 12 and 30 with a capacity of 50 show "42/50".
        invenTotalText.text = (DataManager.dataAccount.dataItemUsable.Count + DataManager.dataAccount.dataItemEquipment.Count) + "/" + DataManager.dataAccount.inventorySlot;
    }

    /// <summary>
    /// Default tool state: delete disabled, object 0 hidden and object 1 shown, which matches a
    /// non-30–35 selection.
    /// </summary>
    private void invenManageToolReset()
    {
        imageButtonToggle(invenDeleteButton, false);

        invenManageToolObjects[0].SetActive(false);
        invenManageToolObjects[1].SetActive(true);
    }
    /// <summary>
    /// Does nothing unless `UILobby.ChkAccountVerifiedUnlockFeature` passes, and nothing for totals
    /// other than 5 or 10. The checkout method is set to 1 before `shopCheckoutOpen` is called for
    /// the chosen expansion.
    /// </summary>
    public void invenExpandSlot(int expandTotal)
    {
        if (UILobby.ChkAccountVerifiedUnlockFeature(this))
        {
            if (expandTotal == 5)
            {
                // purchase +5
                UIShop.main.shopCheckoutMethod = 1; // beru
                UIShop.main.shopCheckoutOpen("Inventory Slot Expansion x5", ClientManager.getItemIcon(900200), "expand", "bbm.i.expand.900200.5", false);
            }
            else if (expandTotal == 10)
            {
                // purchase +10
                UIShop.main.shopCheckoutMethod = 1; // beru
                UIShop.main.shopCheckoutOpen("Inventory Slot Expansion x10", ClientManager.getItemIcon(900201), "expand", "bbm.i.expand.900201.10", false);
            }
        }
    }
    /// <summary>
    /// Sends the request only for a selected slot whose base ID is 30 to 35. The slot's
    /// `RefSlotIndex` and the playing character slot identify what to use.
    /// </summary>
    public void invenUseItem()
    {
        if (uiInventoryData.selectedIndex != -1 && uiInventorySlotData[uiInventoryData.selectedIndex].BaseID > 29 && uiInventorySlotData[uiInventoryData.selectedIndex].BaseID < 36)
        {
            NetworkManager.main.reqUpdateStamina(DataManager.dataAccount.chaPlayingSlot, 1, uiInventorySlotData[uiInventoryData.selectedIndex].RefSlotIndex);
        }
    }

    #endregion

    #region PUBLIC METHOD - UPGRADE
    public void upgradeEnter()
    {
        Debug.LogWarning("Enter to Upgrade");
    }
    /// <summary>
    /// Shows option panels 0 and 1, hides panel 2, resets the effect group, and builds slots for
    /// the Weapon, Equipment or Accessory group from tab 0, 1 or 2. Any other index leaves the list
    /// empty. The slots are then laid out in 5 columns with no labels.
    /// </summary>
    private void upgradeTabInitialize(int tabIndex)
    {
        upgradeSlotReset();
        upgradeOpt_UI[0].SetActive(true);
        upgradeOpt_UI[1].SetActive(true);
        upgradeOpt_UI[2].SetActive(false);
        upgradeUP_EfxGroupControl.reset();

        if (tabIndex == 0)
        {
            uiInventorySlotData = UIX.BuildInventorySlotUpgrade(ConfigUpgrade.CategoryGroup.Weapon);
        }
        else if (tabIndex == 1)
        {
            uiInventorySlotData = UIX.BuildInventorySlotUpgrade(ConfigUpgrade.CategoryGroup.Equipment);
        }
        else if(tabIndex == 2)
        {
            uiInventorySlotData = UIX.BuildInventorySlotUpgrade(ConfigUpgrade.CategoryGroup.Accessory);
        }

        uiInventorySlotInitialize(upgradeScrollArea, upgradeInvenSlotSelect, 5, 140.0f, 5.0f, UICustomize.UIInventoryData.DisplayLabelModes.None, true);
    }
    public void upgradeExit()
    {
        Debug.LogWarning("Exit from Upgrade");
    }

    private void upgradeUpdate()
    {
        upgradeTabControl.Update(tabGroup_FadeCurve);

        // The effect group is updated every frame at rate 2.4, while the inventory info panel uses
        // 4.8.
        upgradeUP_EfxGroupControl.update(tabGroup_FadeCurve, 2.4f);
    }

    /// <summary>
    /// Same reset as `invenSlotReset`: the old data is cleared, then replaced by a fresh instance
    /// and an empty slot list.
    /// </summary>
    private void upgradeSlotReset()
    {
        uiInventoryData.Clear();
        uiInventoryData = new UICustomize.UIInventoryData();
        uiInventorySlotData = new List<UIX.InventorySlot>();
    }
    /// <summary>
    /// Unlike the inventory tab, selecting the same slot again does not deselect it. The panels are
    /// swapped from 0 and 1 to panel 2. Base ID, unique ID and name are cached in fields so the
    /// later confirm and request use this item even if the slot list is rebuilt.
    /// </summary>
    public void upgradeInvenSlotSelect(object value)
    {
        uiInventoryData.selectedIndex = (int)value;

        if(upgradeOpt_UI[0].activeSelf) upgradeOpt_UI[0].SetActive(false);
        if(upgradeOpt_UI[1].activeSelf) upgradeOpt_UI[1].SetActive(false);

        upgradeData_BaseId = uiInventorySlotData[uiInventoryData.selectedIndex].BaseID;
        upgradeData_UniqueId = uiInventorySlotData[uiInventoryData.selectedIndex].UniqueID;
        upgradeData_Name = uiInventorySlotData[uiInventoryData.selectedIndex].name;

        if(!upgradeOpt_UI[2].activeSelf) upgradeOpt_UI[2].SetActive(true);

        recUpgradeUP_UpdateUI();
    }
    public void upgradeUP_Start()
    {
        // The dialog opens only after a selection has set both cached IDs to values other than -1.
        if (upgradeData_BaseId != -1 && upgradeData_UniqueId != -1)
        {
            UINotice.Open(canvas
                , "Upgrade Item", "Are you sure you want to upgrade item\n\"" + upgradeData_Name+ "\" ?"
                , this, new bool[] { false, true, true }, new string[] { string.Empty, "Yes", "Cancel" }
                , new string[] { "upgradeUP_Callback", "upgradeUP_Callback", "upgradeUP_Callback" }
                , new object[] { null, true, false });
        }
    }
    /// <summary>
    /// Only the true ("Yes") entry sends the request, and it sends the cached unique ID, not the
    /// current list selection.
    /// </summary>
    public void upgradeUP_Callback(object value)
    {
        if ((bool)value)
        {
            Debug.LogWarning("Start Upgrade Item...");
            NetworkManager.main.reqEquipmentUpgrade(DataManager.dataAccount.chaPlayingSlot, upgradeData_UniqueId);
        }
    }
    #endregion

}
