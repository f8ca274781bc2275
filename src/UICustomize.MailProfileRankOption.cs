/*
 * Runs the lobby's mail, profile quest, ranking and option panels as part of UICustomize, along
 * with guild refresh hooks, background toggling and queued equipment bundle loading. Each panel
 * follows the same pattern. A tab initializer rebuilds its state, an update method advances tab
 * fades and timers, and button handlers send NetworkManager requests. Public methods such as
 * mailUpdateUI re-read DataManager's account data to refresh the view. Mail and ranking keep their
 * selection in uiMailListData or uiRankListData, where selectedIndex -1 means nothing is selected
 * and any other value addresses the current list. Option changes go into Config.userConfig at once
 * but are saved only after a quiet period checked in optionUpdate, and equipment whose asset
 * bundle is not loaded waits in a queue drained one entry at a time.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Diagnostics;
using System;

using Debug = UnityEngine.Debug;

public partial class UICustomize : MonoBehaviour
{
    public void recGuildAccept_UIUpdate()
    {
        if (UILobby.mode == UILobby.Modes.Group && UILobby.modeTabs[3] == 1)
        {
        }
    }
    public void recGuildDecline_UIUpdate()
    {
        if (UILobby.mode == UILobby.Modes.Group && UILobby.modeTabs[3] == 1)
        {
        }
    }
    /// <summary>
    /// Rebuilds group tab 1 only while the lobby shows Group mode with UILobby.modeTabs[3] at 1, so
    /// a kick seen while another panel is open changes no UI; leave and promote below use the same
    /// guard.
    /// </summary>
    public void recGuildKick_UIUpdate()
    {
        if (UILobby.mode == UILobby.Modes.Group && UILobby.modeTabs[3] == 1)
        {
            groupTabInitialize(1);
        }
    }
    public void recGuildLeave_UIUpdate()
    {
        if (UILobby.mode == UILobby.Modes.Group && UILobby.modeTabs[3] == 1)
        {
            groupTabInitialize(1);
        }
    }
    public void recGuildPromote_UIUpdate()
    {

        if (UILobby.mode == UILobby.Modes.Group && UILobby.modeTabs[3] == 1)
        {
            groupTabInitialize(1);
        }
    }

    //UI Shop
    private void shopUpdate()
    {
        shopTabControl.Update(tabGroup_FadeCurve);
    }

    //UI Mail
    public void mailEnter()
    {
        Debug.LogWarning("Enter to Mail");
    }
    // Tab
    private void mailTabInitialize(int tabIndex)
    {
        // Reset
        mailListReset();
        // Order matters here: the old selection data is dropped and the content pane and info
        // popup are cleared before a new list is built, so no stale selectedIndex can point into
        // the replaced uiMailList_Object.
        mailContentHide();
        mailInfoClear();

        // Generate List
        if (tabIndex == 0)
        {
            // Tab 0 lists ordinary mail and tab 1 invitations, each in its own scroll area, with
            // mailListSelect as the row callback.
            uiMailList_Object = mailCreateList(false);
            uiMailListInitialize(mailScrollArea[0], mailListSelect, 80, 5, true);
        }
        else if (tabIndex == 1)
        {
            uiMailList_Object = mailCreateList(true);
            uiMailListInitialize(mailScrollArea[1], mailListSelect, 80, 5, true);
        }

        // Update Info
        mailUpdateInfo(tabIndex);
    }
    public void mailExit()
    {
        Debug.LogWarning("Exit from Mail");
    }
    /// <summary>
    /// Advances the mail tab control and the info popup along the shared tabGroup_FadeCurve; it
    /// holds no other per-frame logic.
    /// </summary>
    private void mailUpdate()
    {
        // Tab
        mailTabControl.Update(tabGroup_FadeCurve);
        // Info Group
        mailInfoGroup_Control.update(tabGroup_FadeCurve);
    }

    // List
    // Reset
    private void mailListReset()
    {
        // Clear is called on the outgoing instance before a new UIMailListData takes its place, so
        // later selections start from the new object's initial state.
        uiMailListData.Clear();
        uiMailListData = new UIMailListData();
    }
    // Generate List
    private List<DataStateMail> mailCreateList(bool isInvitation)
    {
        // Splits DataManager.dataAccount.dataMails by invitation type: with isInvitation set only
        // mails whose invitation is not None are kept, otherwise only mails with None, so each
        // mail lands in exactly one of the two tabs. An empty account mailbox yields an empty
        // list.
        var mailList = new List<DataStateMail>();
        for (int i = 0; i < DataManager.dataAccount.dataMails.Count; i++)
        {
            if(isInvitation)
            {
                if ((DataStateMail.InvitationType)DataManager.dataAccount.dataMails[i].invitation != DataStateMail.InvitationType.None)
                {
                    mailList.Add(DataManager.dataAccount.dataMails[i]);
                }
            }
            else
            {
                if ((DataStateMail.InvitationType)DataManager.dataAccount.dataMails[i].invitation == DataStateMail.InvitationType.None)
                {
                    mailList.Add(DataManager.dataAccount.dataMails[i]);
                }
            }
        }
        // Newest first by unix time; OrderByDescending is stable, so mails with equal time keep
        // their account order. The row index in the UI list equals the index in this list, which
        // selectedIndex relies on.
        var sorted = mailList.OrderByDescending(element => element.time);
        mailList = sorted.ToList();
        return mailList;
    }

    // Select List
    private void mailListSelect(object value)
    {
        // Clicking the selected row again deselects it: with row 2 selected, a click on 2 sets -1,
        // while a click on 3 moves the selection to 3.
        if (uiMailListData.selectedIndex != (int)value)
        {
            uiMailListData.selectedIndex = (int)value;
        }
        else
        {
            uiMailListData.selectedIndex = -1;
        }

        // Any running info popup is cleared before the content is redrawn for the new selection
        // state.
        mailInfoClear();

        if (uiMailListData.selectedIndex == -1)
        {
            mailContentHide();
            uiMailListDeselect();
        }
        else
        {
            // Labels 0 to 4 take title, sender, date, time and body from the selected mail, with
            // the time value converted by TimeX as a unix timestamp.
            mailContentText[0].text = uiMailList_Object[uiMailListData.selectedIndex].title;
            mailContentText[1].text = uiMailList_Object[uiMailListData.selectedIndex].from;
            mailContentText[2].text = TimeX.GetDateFromUnix(uiMailList_Object[uiMailListData.selectedIndex].time);
            mailContentText[3].text = TimeX.GetTimeFromUnix(uiMailList_Object[uiMailListData.selectedIndex].time);
            mailContentText[4].text = uiMailList_Object[uiMailListData.selectedIndex].content;
            // Attachment slots are filled only when UILobby.modeTabs[5] is 0; mailUpdateUI uses
            // the same value as the mail tab index, where 0 is ordinary mail.
            if (UILobby.modeTabs[5] == 0)
            {
                if (uiMailList_Object[uiMailListData.selectedIndex].ChkAttachment()) //단순우편
                {
                    // Four display slots; a quantity of -1 marks a slot left empty, which the
                    // display loop below uses to hide it.
                    int[] quan = new int[4]{ -1, -1, -1, -1 };
                    Sprite[] icon = new Sprite[4];

                    int currentAttachCount = 0;

                    // Usable items fill slots first with their own quantities, then equipment
                    // fills what is left with quantity 1. With 3 usable items and 2 equipment
                    // pieces, slots 0 to 2 get the usable items, slot 3 gets the first equipment,
                    // and the second equipment is not shown.
                    for (int i = 0; i < uiMailList_Object[uiMailListData.selectedIndex].itemUsable.Count; i++)
                    {
                        icon[currentAttachCount] = ClientManager.getItemIcon(uiMailList_Object[uiMailListData.selectedIndex].itemUsable[i].id);
                        quan[currentAttachCount] = uiMailList_Object[uiMailListData.selectedIndex].itemUsable[i].quan;
                        currentAttachCount++;

                        // 4칸 시 탈출
                        if (currentAttachCount >= 4)
                        {
                            break;
                        }
                    }
                    // Skipped when usable items have already filled all four slots.
                    if (currentAttachCount < 4)
                    { 
                        for (int i = 0; i < uiMailList_Object[uiMailListData.selectedIndex].itemEquipment.Count; i++)
                        {
                            icon[currentAttachCount] = ClientManager.getItemIcon(uiMailList_Object[uiMailListData.selectedIndex].itemEquipment[i].id);
                            quan[currentAttachCount] = 1;
                            currentAttachCount++;

                            // 4칸 시 탈출
                            if (currentAttachCount >= 4)
                            {
                                break;
                            }
                        }
                    }

                    // Attach잉 0개 일시 무시
                    // Attach 1개 일시 0번칸
                    // Attach 2개 일시 0,1번칸
                    // Attach 3개 일시 0,1,2번칸
                    // Attach 4개 일시 0,1,2,3번칸
                    for (int i = 0; i < 4; i++)
                    {
                        // Text labels 5 to 8 pair with images 0 to 3; filled slots show the icon
                        // and an x-prefixed count such as x3, and empty ones are hidden.
                        if (quan[i] > -1)
                        {
                            mailContentImage[i].sprite = icon[i];
                            mailContentImage[i].gameObject.SetActive(true);
                            mailContentText[5 + i].text = "x" + quan[i];
                            mailContentText[5 + i].gameObject.SetActive(true);
                        }
                        else
                        {
                            mailContentImage[i].gameObject.SetActive(false);
                            mailContentText[5 + i].gameObject.SetActive(false);
                        }
                    }
                }
                else //단순 메일일 경우 누를 필요 없음
                {
                    // Mails without attachments hide all four slots so icons from a previously
                    // viewed mail do not remain.
                    for (int i = 0; i < 4; i++)
                    {
                        mailContentImage[i].gameObject.SetActive(false);
                        mailContentText[5 + i].gameObject.SetActive(false);
                    }
                }
            }
            else if (UILobby.modeTabs[5] == 1)
            {
                //함대 보상 메일

            }

            // Show Mail Info
            mailContentShow();
            // Update List State
            uiMailListSelect(uiMailListData.selectedIndex);

            // Is Unread Mail Selected
            if (!uiMailList_Object[uiMailListData.selectedIndex].read)
            {
                // Send read state request to server
                NetworkManager.main.reqMailRead(uiMailList_Object[uiMailListData.selectedIndex].id);
            }
        }
    }

    // Content Show & Hide
    private void mailContentShow()
    {
        // Shows the content pane and hides object 3, which mailContentHide shows in its place.
        // With modeTabs[5] at 0, attachment panel 1 appears only when ChkAttachment is true and
        // panel 2 stays off; with 1, panel 2 replaces it. It reads the selected mail, so it needs
        // a valid selectedIndex.
        mailContentObject[0].SetActive(true);
        if (UILobby.modeTabs[5] == 0)
        {
            if (uiMailList_Object[uiMailListData.selectedIndex].ChkAttachment())  //단순우편
            {
                mailContentObject[1].SetActive(true);
            }
            else
            {
                mailContentObject[1].SetActive(false);
            }
            mailContentObject[2].SetActive(false);
        }
        else if (UILobby.modeTabs[5] == 1)
        {
            mailContentObject[1].SetActive(false);
            mailContentObject[2].SetActive(true);
        }
        mailContentObject[3].SetActive(false);
    }
    private void mailContentHide()
    {
        // The reverse of mailContentShow: the content pane turns off and object 3 turns on.
        mailContentObject[0].SetActive(false);
        mailContentObject[3].SetActive(true);
    }

    public void mailGetAttachment()
    {
        // Every mail action below requires a selection; with selectedIndex at -1 nothing is sent.
        if (uiMailListData.selectedIndex != -1)
        {
            NetworkManager.main.reqMailGetAttach(uiMailList_Object[uiMailListData.selectedIndex].id);
        }
    }
    public void mailAccept()
    {
        if (uiMailListData.selectedIndex != -1)
        {
            // Friend invitations pass the sender id as a string and guild invitations cast it to
            // int; both also send the mail id. Any other invitation type sends nothing.
            if (uiMailList_Object[uiMailListData.selectedIndex].invitation == DataStateMail.InvitationType.Friend)
            {
                NetworkManager.main.reqFriendAccept(uiMailList_Object[uiMailListData.selectedIndex].fromID.ToString(), uiMailList_Object[uiMailListData.selectedIndex].id);
            }
            else if (uiMailList_Object[uiMailListData.selectedIndex].invitation == DataStateMail.InvitationType.Guild)
            {
                NetworkManager.main.reqGuildAccept((int)uiMailList_Object[uiMailListData.selectedIndex].fromID, uiMailList_Object[uiMailListData.selectedIndex].id);
            }
        }
    }
    public void mailDelete()
    {
        if (uiMailListData.selectedIndex != -1)
        {
            // Open Notice
            UINotice.Open(main.canvas,
                "Delete Mail",
                "Are you sure you want to delete selected mail?",
                this,
                new bool[] { false, true, true },
                new string[] { string.Empty, "Yes", "Cancel" },
                new string[] { "mailDeleteCallback", "mailDeleteCallback", "mailDeleteCallback" },
                new object[] { null, true, false }
            );
        }
    }
    public void mailDeleteCallback(object value)
    {
        // Only a true value with a selection still present sends the delete, and Cancel's false
        // does nothing. The selection is read when the button is pressed, not when the notice was
        // opened.
        if ((bool)value && uiMailListData.selectedIndex != -1)
        {
            // Send delete request to server
            NetworkManager.main.reqMailDelete(uiMailList_Object[uiMailListData.selectedIndex].id);
        }
    }

    public void mailUpdateUI()
    {
        // Looks the selected mail up again by id in account data rather than by index, because the
        // account list and the displayed list are ordered differently. Nothing happens without a
        // selection.
        if (uiMailListData.selectedIndex != -1)
        {
            mailInfoClear();

            int mailIdRead = uiMailList_Object[uiMailListData.selectedIndex].id;
            bool mailAvailable = false;
            DataStateMail mailData = null;

            for (int i = 0; i < DataManager.dataAccount.dataMails.Count; i++)
            {
                if (DataManager.dataAccount.dataMails[i].id == mailIdRead)
                {
                    mailData = DataManager.dataAccount.dataMails[i];
                    mailAvailable = true;
                    break;
                }
            }
            // If the mail is still present, only its read flag is copied onto the list entry, and
            // rows and counts refresh while the selection stays. If it is gone, the list is
            // rebuilt for the current tab with the same steps as mailTabInitialize, which also
            // drops the selection.
            if (mailAvailable)
            {
                uiMailList_Object[uiMailListData.selectedIndex].read = mailData.read;
                uiMailListUpdate(true);
                mailUpdateInfo(UILobby.modeTabs[5]);
            }
            else
            {
                mailListReset();
                mailContentHide();
                uiMailList_Object = mailCreateList(UILobby.modeTabs[5] == 1);
                uiMailListInitialize(mailScrollArea[UILobby.modeTabs[5]], mailListSelect, 80, 5, true);
                mailUpdateInfo(UILobby.modeTabs[5]);
            }
        }
    }

    // Mail Info
    private void mailUpdateInfo(int tab)
    {
        // Counts unread entries in the current list only, so each tab reports its own totals. With
        // 6 mails of which 2 are unread, tab 0 writes 6 to label 9 and 2 to label 10, while any
        // nonzero tab writes to labels 11 and 12.
        int unreadCount = 0;
        for (int i = 0; i < uiMailList_Object.Count; i++)
        {
            if (!uiMailList_Object[i].read)
            {
                unreadCount++;
            }
        }

        if (tab == 0)
        {
            mailContentText[9].text = uiMailList_Object.Count.ToString();
            mailContentText[10].text = unreadCount.ToString();
        }
        else
        {
            mailContentText[11].text = uiMailList_Object.Count.ToString();
            mailContentText[12].text = unreadCount.ToString();
        }
    }
    public void mailInfoShow(string content)
    {
        // Shows a short message in label 13 and restarts the hide timer. Stopping the coroutine by
        // name first gives a second message within the 1.5 seconds its own full display time
        // instead of being hidden by the earlier timer.
        mailContentText[13].text = content;

        // Show Info Group
        mailInfoGroup_Control.toggle(true);

        // Reset Coroutine
        this.StopCoroutine("mailInfoHide");

        // Start Coroutine
        this.StartCoroutine("mailInfoHide");
    }
    private IEnumerator mailInfoHide()
    {
        // Uses Time.deltaTime, so the 1.5 second wait follows Time.timeScale.
        float timer = 0;
        while (timer < 1.5f)
        {
            timer += Time.deltaTime;
            yield return null;
        }

        // Hide Info Group
        mailInfoGroup_Control.toggle(false);

        // Stop Coroutine
        this.StopCoroutine("mailInfoHide");
    }
    /// <summary>
    /// Stops a pending hide and resets the group outright; it runs whenever the mail view is
    /// rebuilt so an old message does not linger.
    /// </summary>
    private void mailInfoClear()
    {
        // Reset Coroutine
        this.StopCoroutine("mailInfoHide");

        // Reset Info Group
        mailInfoGroup_Control.reset();
    }

    //UI Profile
    public void profileEnter()
    {
        Debug.LogWarning("Enter to Profile");
    }
    // Tab
    private void profileTabInitialize(int tabIndex)
    {
        // Only tab 0 has setup work, which fills the quest cards; other tabs are left as they are.
        if (tabIndex == 0)
        {
            // Quest
            questInitialize();
        }
    }
    public void profileExit()
    {
        Debug.LogWarning("Exit from Profile");
    }
    /// <summary>
    /// Besides the tab fade, this advances the unlock dialog fade and refreshes the daily countdown
    /// text on every call.
    /// </summary>
    private void profileUpdate()
    {
        // Tab
        profileTabControl.Update(tabGroup_FadeCurve);

        // Quest Unlock Group
        questUnlockGroupControl.update(tabGroup_FadeCurve);
        questUnlockUpdate();
    }

    // Quest UI
    public void questInitialize()
    {
        // Verified accounts see quest cards once isQuestAvailable reports data; otherwise a quest
        // data request is sent for the playing slot and the cards keep their previous text. Other
        // account types get three blank cards.
        DataStateCharacter data = DataManager.dataAccount.getCurrentCharacter();
        if (DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Verified)
        {
            if (data.isQuestAvailable())
            {
                // Label 0 shows the date of the character's questTime.
                questTexts[0].text = TimeX.GetDateFromUnix(data.questTime);
                // Quest 1 2 3 ( DailyA DailyB Weekly) (Lock Unlock)
                for (int i = 0; i < 3; i++)
                {
                    //일일퀘스트 잠금 해제한 일일 퀘스트는 일일 A자리로
                    DataStateQuest questTemp;
                    bool isLockUnLock = false;
                    // A slot whose quest has RESET at 1 and for which MathX.checkIntBit reports
                    // index i set in questUnlock shows the quest three entries later. With slot
                    // 1's bit set and dataQuests[1] resettable, slot 1 shows dataQuests[4], so
                    // dataQuests needs six entries whenever such bits are set.
                    if (data.dataQuests[i].param[(int)DataStateQuest.Types.RESET] == 1 && MathX.checkIntBit(data.questUnlock, i))
                    {
                        questTemp = data.dataQuests[i + 3];
                        isLockUnLock = true;
                    }
                    else
                    {
                        questTemp = data.dataQuests[i];
                    }

                    // 타이틀
                    questUI[i].uiText[0].text = questTemp.getNameContent();

                    // 설명
                    questUI[i].uiText[1].text = questTemp.getDescriptionContent();

                    // 진행
                    questUI[i].uiText[2].text = string.Format("{0}/{1}", questTemp.param[(int)DataStateQuest.Types.CURRENT], questTemp.param[(int)DataStateQuest.Types.GOAL]);

                    // 보상
                    questUI[i].uiText[3].text = questTemp.param[(int)DataStateQuest.Types.REWARD].ToString();

                    //리필
                    questUI[i].uiText[5].gameObject.SetActive(true);
                    // Label 5 shown and label 6 hidden here, the inverse of the non-verified
                    // branch below.
                    questUI[i].uiText[6].gameObject.SetActive(false);

                    // 재도전 퀘스트인가
                    questUI[i].uiGameObject[0].SetActive((questTemp.param[(int)DataStateQuest.Types.RESET] == 1));

                    // 잠금 퀘스트인가
                    if (isLockUnLock == false)
                    {
                        // Object 1 follows RESET in both branches. Object 2 shows while the unlock
                        // bit for slot i is clear and is always off for a replaced slot.
                        questUI[i].uiGameObject[1].SetActive(questTemp.param[(int)DataStateQuest.Types.RESET] == 1);
                        questUI[i].uiGameObject[2].SetActive(!MathX.checkIntBit(data.questUnlock, i));
                    }
                    else //잠금해제된 일일퀘스트라면 무조건 False
                    {
                        questUI[i].uiGameObject[1].SetActive(questTemp.param[(int)DataStateQuest.Types.RESET] == 1);
                        questUI[i].uiGameObject[2].SetActive(false);
                    }
                }
            }
            else
            {
                // Request Data
                NetworkManager.main.reqQuestData(DataManager.dataAccount.chaPlayingSlot);
            }
        }
        else
        {
            // Non-verified accounts get blank texts with label 6 and object 1 shown, and no quest
            // data is read for them.
            for (int i = 0; i < 3; i++)
            {
                questUI[i].uiText[0].text = string.Empty;
                questUI[i].uiText[1].text = string.Empty;
                questUI[i].uiText[2].text = string.Empty;
                questUI[i].uiText[3].text = string.Empty;
                questUI[i].uiText[4].text = string.Empty;
                questUI[i].uiText[5].gameObject.SetActive(false);
                questUI[i].uiText[6].gameObject.SetActive(true);
                questUI[i].uiGameObject[0].SetActive(false);
                questUI[i].uiGameObject[1].SetActive(true);
                questUI[i].uiGameObject[2].SetActive(false);
            }
        }
    }
    // Quest Unlock
    public void questUnlock(int questIndex)
    {
        // Shows the unlock cost and stores the slot in questUnlockId; questUnlockConfirm must
        // follow, since it sends whatever index was stored last.
        questTexts[1].text = DataManager.questUnlockCost.ToString();

        questUnlockId = questIndex;
        questUnlockGroupControl.toggle(true);
    }
    public void questUnlockConfirm(bool value)
    {
        // The dialog closes on both answers; only true sends the unlock request for the playing
        // character slot.
        if (value)
        {
            NetworkManager.main.reqUnlockQuest(DataManager.dataAccount.chaPlayingSlot, questUnlockId);
        }
        questUnlockGroupControl.toggle(false);
    }

    private void questUnlockUpdate()
    {
        // Runs for every account type except Guest, while questInitialize fills cards only for
        // Verified accounts. It picks the displayed quest with the same slot rule as
        // questInitialize and writes a countdown to label 4 only for resettable quests.
        if (DataManager.dataAccount.accountType != DataStateAccount.AccountTypes.Guest)
        {
            DataStateCharacter data = DataManager.dataAccount.getCurrentCharacter();
            if (data.isQuestAvailable())
            {
                // Quest 1 2 3 ( DailyA DailyB Weekly) (Lock Unlock)
                for (int i = 0; i < 3; i++)
                {
                    DataStateQuest questTemp;
                    bool isLockUnLock = false;
                    //일일퀘스트 잠금 해제한 일일 퀘스트는 일일 A자리로
                    if (data.dataQuests[i].param[(int)DataStateQuest.Types.RESET] == 1 && MathX.checkIntBit(data.questUnlock, i))
                    {
                        questTemp = data.dataQuests[i + 3];
                        isLockUnLock = true;
                    }
                    else
                    {
                        questTemp = data.dataQuests[i];
                    }

                    // 잠금 퀘스트인가
                    if (isLockUnLock == false)
                    {
                        if (questTemp.param[(int)DataStateQuest.Types.RESET] == 1)
                        {
                            // Seconds left until the next local midnight: at 22:30:15 local time
                            // the elapsed sum is 81015, leaving 5385 seconds, shown as 01:29:45.
                            DateTime timeTemp = DateTime.UtcNow;
                            DateTime resetTime = timeTemp.ToLocalTime();
                            int h = resetTime.Hour;
                            int m = resetTime.Minute;
                            int s = resetTime.Second;
                            int restTime = 86400 - (h * 3600 + m * 60 + s);
                            string restTimeText = string.Empty;
                            if (restTime > 0)
                            {
                                TimeSpan currentTime = new TimeSpan(0, 0, 0, restTime);
                                restTimeText = string.Format("{0:00}:{1:00}:{2:00}", currentTime.Hours, currentTime.Minutes, currentTime.Seconds);
                            }
                            else
                            {
                                restTimeText = "00:00:00";
                            }
                            questUI[i].uiText[4].text = restTimeText;
                        }
                    }
                    else if (questTemp.param[(int)DataStateQuest.Types.RESET] == 1)
                    {
                        // Same midnight countdown, for a replaced slot whose shown quest is itself
                        // resettable.
                        DateTime timeTemp = DateTime.UtcNow;
                        DateTime resetTime = timeTemp.ToLocalTime();
                        int h = resetTime.Hour;
                        int m = resetTime.Minute;
                        int s = resetTime.Second;
                        int restTime = 86400 - (h * 3600 + m * 60 + s);
                        string restTimeText = string.Empty;
                        if (restTime > 0)
                        {
                            TimeSpan currentTime = new TimeSpan(0, 0, 0, restTime);
                            restTimeText = string.Format("{0:00}:{1:00}:{2:00}", currentTime.Hours, currentTime.Minutes, currentTime.Seconds);
                        }
                        else
                        {
                            restTimeText = "00:00:00";
                        }
                        questUI[i].uiText[4].text = restTimeText;
                    }
                }
            }
        }
    }

    // UI Ranking
    public void rankEnter()
    {
        Debug.LogWarning("Enter to Ranking");
    }
    // Tab
    private void rankTabInitialize(int tabIndex)
    {
        // Selection data is reset before building. Tab 0 shows the solo list and tab 1 the guild
        // list, and rankModeToggle then sets rankModeSelected, which the countdown, jump and
        // reward code read.
        rankListReset();

        if (tabIndex == 0)
        {
            uiRankListInitialize(rankScrollArea, rankListSelect, 160, 5, UIRankListData.DisplayStyles.Solo, true);
            rankModeToggle(0);
        }
        else if (tabIndex == 1)
        {
            uiRankListInitialize(rankScrollArea, rankListSelect, 160, 5, UIRankListData.DisplayStyles.Guild, true);
            rankModeToggle(1);
        }
    }
    public void rankExit()
    {
        Debug.LogWarning("Exit from Ranking");
    }
    private void rankUpdate()
    {
        // Tab
        rankTabControl.Update(tabGroup_FadeCurve);
        // Mode League Update
        if (UILobby.mode == UILobby.Modes.Ranking)
        {
            // Wait For Data
            if (rankModeSelected == 0)
            {
                // Only in Ranking mode: the time left until the solo season's timeEnd. Both unix
                // values are added to DateTime's zero so their difference is a TimeSpan. A gap of
                // 93784 seconds shows 1 in label 5 and 02:03:04 in label 6, and an ended season
                // shows 0 and 00:00:00.
                long TimestampCurrent = TimeX.GetUnixTimestamp();

                if (DataManager.rankSoloData.timeEnd > TimestampCurrent)
                {
                    DateTime TimeTempEnd = new DateTime();
                    TimeTempEnd = TimeTempEnd.AddSeconds(DataManager.rankSoloData.timeEnd);
                    DateTime TimeTempCurrent = new DateTime();
                    TimeTempCurrent = TimeTempCurrent.AddSeconds(TimestampCurrent);
                    TimeSpan Diff = TimeTempEnd - TimeTempCurrent;
                    leaderLeagueText[5].text = Diff.Days.ToString();
                    leaderLeagueText[6].text = string.Format("{0:00}:{1:00}:{2:00}", Diff.Hours, Diff.Minutes, Diff.Seconds);
                }
                else
                {
                    leaderLeagueText[5].text = "0";
                    leaderLeagueText[6].text = "00:00:00";
                }
            }
            else
            {
                // Same countdown read from rankGuildData.timeEnd; any rankModeSelected other than
                // 0 lands here.
                long TimestampCurrent = TimeX.GetUnixTimestamp();

                if (DataManager.rankGuildData.timeEnd > TimestampCurrent)
                {
                    DateTime TimeTempEnd = new DateTime();
                    TimeTempEnd = TimeTempEnd.AddSeconds(DataManager.rankGuildData.timeEnd);
                    DateTime TimeTempCurrent = new DateTime();
                    TimeTempCurrent = TimeTempCurrent.AddSeconds(TimestampCurrent);
                    TimeSpan Diff = TimeTempEnd - TimeTempCurrent;
                    leaderLeagueText[5].text = Diff.Days.ToString();
                    leaderLeagueText[6].text = string.Format("{0:00}:{1:00}:{2:00}", Diff.Hours, Diff.Minutes, Diff.Seconds);
                }
                else
                {
                    leaderLeagueText[5].text = "0";
                    leaderLeagueText[6].text = "00:00:00";
                }
            }
        }

        // Reward Group
        rankRewardGroupControl.update(tabGroup_FadeCurve);
    }

    // List
    // Reset
    private void rankListReset()
    {
        // Same reset pattern as mailListReset, applied to the ranking list data.
        uiRankListData.Clear();
        uiRankListData = new UIRankListData();
    }
    // Select List
    private void rankListSelect(object value)
    {
        // Same toggle rule as mail selection, where clicking the selected row again clears it to
        // -1; unlike mail, selecting a row sends nothing to the server.
        if (uiRankListData.selectedIndex != (int)value)
        {
            uiRankListData.selectedIndex = (int)value;
        }
        else
        {
            uiRankListData.selectedIndex = -1;
        }

        if (uiRankListData.selectedIndex == -1)
        {
            uiRankListDeselect();
        }
        else
        {
            uiRankListSelect(uiRankListData.selectedIndex);
        }
    }

    public void rankModeToggle(int league)
    {
        // League 0 shows objects 0 and 2 with the solo steps, and league 1 shows objects 1 and 3
        // with the guild steps. Other values only store the number, which rankUpdate, rankModeJump
        // and rankRewardOpen then treat like guild.
        rankModeSelected = league;
        if (rankModeSelected == 0)
        {
            leaderLeagueObject[0].SetActive(true);
            leaderLeagueObject[1].SetActive(false);
            leaderLeagueObject[2].SetActive(true);
            leaderLeagueObject[3].SetActive(false);
            // Labels 0 to 4 show the same five rank values that rankModeJump with index 0 to 4
            // scrolls to for this league.
            leaderLeagueText[0].text = rankModeJumpStep[0][0].ToString();
            leaderLeagueText[1].text = rankModeJumpStep[0][1].ToString();
            leaderLeagueText[2].text = rankModeJumpStep[0][2].ToString();
            leaderLeagueText[3].text = rankModeJumpStep[0][3].ToString();
            leaderLeagueText[4].text = rankModeJumpStep[0][4].ToString();

            // The list is rebuilt only while the lobby is in Ranking mode, so this method can set
            // labels in other modes without building a list.
            if (UILobby.mode == UILobby.Modes.Ranking)
            {
                uiRankListInitialize(rankScrollArea, rankListSelect, 160, 5, UIRankListData.DisplayStyles.Solo, true);
            }
        }
        else if (rankModeSelected == 1)
        {
            leaderLeagueObject[0].SetActive(false);
            leaderLeagueObject[1].SetActive(true);
            leaderLeagueObject[2].SetActive(false);
            leaderLeagueObject[3].SetActive(true);
            leaderLeagueText[0].text = rankModeJumpStep[1][0].ToString();
            leaderLeagueText[1].text = rankModeJumpStep[1][1].ToString();
            leaderLeagueText[2].text = rankModeJumpStep[1][2].ToString();
            leaderLeagueText[3].text = rankModeJumpStep[1][3].ToString();
            leaderLeagueText[4].text = rankModeJumpStep[1][4].ToString();

            if (UILobby.mode == UILobby.Modes.Ranking)
            {
                uiRankListInitialize(rankScrollArea, rankListSelect, 160, 5, UIRankListData.DisplayStyles.Guild, true);
            }
        }
    }

    public void rankModeJump(int index)
    {
        if (rankModeSelected == 0)
        {
            // A rank step is 1-based, and rank 1 scrolls to the top. Otherwise the offset is 10 +
            // (index / 2) * 165 - 5 with integer division, so indices 20 and 21 both give 1655.
            int targetListIndex = rankModeJumpStep[0][index] - 1;
            if (targetListIndex == 0)
            {
                rankScrollArea.contentRect.anchoredPosition = Vector2.zero;
            }
            else
            {
                rankScrollArea.contentRect.anchoredPosition = new Vector2(0, 10 + (((targetListIndex / 2) * 165) - 5));
            }
        }
        else
        {
            int targetListIndex = rankModeJumpStep[1][index] - 1;
            // Guild offsets are capped: any index above 34 is clamped to 34. Rank 38 gives index
            // 37, which becomes 34 and an offset of 2810.
            if (targetListIndex + 6 > 40)
            {
                targetListIndex = 34;
            }
			
            if (targetListIndex == 0)
            {
                rankScrollArea.contentRect.anchoredPosition = Vector2.zero;
            }
            else
            {
                rankScrollArea.contentRect.anchoredPosition = new Vector2(0, 10 + (((targetListIndex / 2) * 165) - 5));
            }
        }
    }

    // Reward
    public void rankRewardOpen()
    {
        ConfigRanking data = ConfigRanking.GetData();
        if (rankModeSelected == 0)
        {
            // Config arrays are shown in reverse, with element 3 in label 0 down to element 0 in
            // label 3. The same order holds for base rewards in labels 4 to 7 and bonus rewards in
            // labels 8 to 11, so each array needs four entries.
            rankRewardTexts[0].text = data.soloReqWave[3].ToString();
            rankRewardTexts[1].text = data.soloReqWave[2].ToString();
            rankRewardTexts[2].text = data.soloReqWave[1].ToString();
            rankRewardTexts[3].text = data.soloReqWave[0].ToString();

            rankRewardTexts[4].text = data.soloBaseReward[3].ToString();
            rankRewardTexts[5].text = data.soloBaseReward[2].ToString();
            rankRewardTexts[6].text = data.soloBaseReward[1].ToString();
            rankRewardTexts[7].text = data.soloBaseReward[0].ToString();

            rankRewardTexts[8].text = data.soloBonusReward[3].ToString();
            rankRewardTexts[9].text = data.soloBonusReward[2].ToString();
            rankRewardTexts[10].text = data.soloBonusReward[1].ToString();
            rankRewardTexts[11].text = data.soloBonusReward[0].ToString();

            rankRewardObjects[0].SetActive(true);
            rankRewardObjects[1].SetActive(false);
            rankRewardTexts[12].text = "SOLO RANKING REWARD";
        }
        else
        {
            // The guild branch fills the same labels from the guild score and reward arrays and
            // swaps which reward object is shown.
            rankRewardTexts[0].text = data.guildReqScore[3].ToString();
            rankRewardTexts[1].text = data.guildReqScore[2].ToString();
            rankRewardTexts[2].text = data.guildReqScore[1].ToString();
            rankRewardTexts[3].text = data.guildReqScore[0].ToString();

            rankRewardTexts[4].text = data.guildBaseReward[3].ToString();
            rankRewardTexts[5].text = data.guildBaseReward[2].ToString();
            rankRewardTexts[6].text = data.guildBaseReward[1].ToString();
            rankRewardTexts[7].text = data.guildBaseReward[0].ToString();

            rankRewardTexts[8].text = data.guildBonusReward[3].ToString();
            rankRewardTexts[9].text = data.guildBonusReward[2].ToString();
            rankRewardTexts[10].text = data.guildBonusReward[1].ToString();
            rankRewardTexts[11].text = data.guildBonusReward[0].ToString();

            rankRewardObjects[0].SetActive(false);
            rankRewardObjects[1].SetActive(true);
            rankRewardTexts[12].text = "GUILD RANKING REWARD";
        }

        rankRewardGroupControl.toggle(true);
    }
    public void rankRewardClose()
    {
        rankRewardGroupControl.toggle(false);
    }

    //UI Option
    public void optionEnter()
    {
        Debug.LogWarning("Enter to Option");
    }
    // Tab
    private void optionTabInitialize(int tabIndex)
    {
        // Tab 0 refreshes the account menu and tab 1 loads saved settings into the controls.
        if (tabIndex == 0)
        {
            optionMenuInitialize();
        }
        else if (tabIndex == 1)
        {
            optionSettingInitialize();
        }
    }
    public void optionExit()
    {
        Debug.LogWarning("Exit from Option");
    }
    private void optionUpdate()
    {
        // Tab
        optionTabControl.Update(tabGroup_FadeCurve);

        // Auto Save
        if ((optionSettingUpdate) && (optionSettingUpdateLastTime + 3f < Time.time))
        {
            // Saving waits until 3 seconds after the last change, and each change restarts the
            // wait: changes at 10.0 and 11.5 seconds save on the first call after 14.5. The flag
            // is cleared before saving, so one burst of changes saves once.
            optionSettingUpdate = false;
            DataManager.configSave();
        }
    }

    // Menu
    public void optionSelectCharacter()
    {
        ClientManager.main.characterSelectEnter();
    }
    public void optionExitGame()
    {
        // Close Build Quit
        // Reference http://docs.unity3d.com/Documentation/ScriptReference/Application.Quit.html
        if (!Application.isEditor)
        {
            // In the editor this method does nothing; in a build the application is asked to quit
            // and the current process is then killed.
            Application.Quit();

            // DO NOT USE QUIT AND RESTART GAME PROCESS !
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
    }
    public void optionMenuInitialize()
    {
        // Guests see text 0 and the register button; other accounts see text 1 and their account
        // name in text 2, with the button hidden.
        if (DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)
        {
            optionTexts[0].gameObject.SetActive(true);
            optionTexts[1].gameObject.SetActive(false);
            optionRegisterBut.gameObject.SetActive(true);
        }
        else
        {
            optionTexts[0].gameObject.SetActive(false);
            optionTexts[1].gameObject.SetActive(true);
            optionTexts[2].text = "Facebook Account\n" + DataManager.dataAccount.accName;
            optionRegisterBut.gameObject.SetActive(false);
        }
    }
    // Button
    public void optionRegister()
    {
        // Starts registration only for guest accounts; other account types do nothing.
        if (DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest)
        {
            ClientManager.main.registerEnter();
        }
    }

    // Setting
    public void optionSettingInitialize()
    {
        // Fills text 3 with the configured version and copies the three enable flags and volumes
        // into toggles and sliders 0 to 2, in the order sound, sfx, bgm.
        optionTexts[3].text = "Blast Breaker Mobile\nVersion " + Config.systemConfig.version;

        optionSoundToggle[0].isOn = Config.userConfig.soundEnabled;
        optionSoundToggle[1].isOn = Config.userConfig.sfxEnabled;
        optionSoundToggle[2].isOn = Config.userConfig.bgmEnabled;
        optionSoundSlide[0].value = Config.userConfig.soundVolume;
        optionSoundSlide[1].value = Config.userConfig.sfxVolume;
        optionSoundSlide[2].value = Config.userConfig.bgmVolume;
    }
    /// <summary>
    /// Each handler below writes straight into Config.userConfig, so the new value takes effect at
    /// once, and only marks the settings for the delayed save in optionUpdate.
    /// </summary>
    public void optionSoundEnable(bool value)
    {
        // Apply Change
        Config.userConfig.soundEnabled = value;

        // Save Flag
        optionSettingFlag();
    }
    public void optionSoundChange(float value)
    {
        // Apply Change
        Config.userConfig.soundVolume = value;

        // Save Flag
        optionSettingFlag();
    }
    public void optionSFXEnable(bool value)
    {
        // Apply Change
        Config.userConfig.sfxEnabled = value;

        // Save Flag
        optionSettingFlag();
    }
    public void optionSFXChange(float value)
    {
        // Apply Change
        Config.userConfig.sfxVolume = value;

        // Save Flag
        optionSettingFlag();
    }
    public void optionBGMEnable(bool value)
    {
        // Apply Change
        Config.userConfig.bgmEnabled = value;

        // Save Flag
        optionSettingFlag();
    }
    public void optionBGMChange(float value)
    {
        // Apply Change
        Config.userConfig.bgmVolume = value;

        // Save Flag
        optionSettingFlag();
    }
    private void optionSettingFlag()
    {
        // Save Flag
        optionSettingUpdateLastTime = Time.time;
        // Both fields are read by optionUpdate; refreshing the time on every call is what restarts
        // the 3 second wait.
        optionSettingUpdate = true;
    }

    //UI Background State
    public void backgroundToggle(bool state)
    {
        // Showing the background sets the main camera's culling mask to Layers.NONE, and hiding it
        // restores Layers.ALL. Without a CameraControl.main, only the background object changes.
        if (state)
        {
            // Show Background
            backgroundObject.SetActive(true);

            // Room Hide
            if (CameraControl.main != null)
            {
                CameraControl.main.thisCamera.cullingMask = (int)Layers.NONE;
            }
        }
        else
        {
            // Hide Background
            backgroundObject.SetActive(false);

            // Show Room
            if (CameraControl.main != null)
            {
                CameraControl.main.thisCamera.cullingMask = (int)Layers.ALL;
            }
        }
    }
    public static void imageButtonToggle(Image button, bool state)
    {
        // The off state draws the image white at 25% alpha and turns off raycast targeting, so it
        // stops receiving pointer clicks; the on state restores full white.
        button.color = (!state) ? new Color(1f, 1f, 1f, 0.25f) : Color.white;
        button.raycastTarget = state;
    }

    void StartEquipmentStreamingTask(ChaDirector newTargetCharacter, int newEquipmentBaseID, int newEquipmentSlotIndex)
    {
        // In the editor, equipment is applied at once with no bundle handling. In a build the
        // bundle name comes from the slot: slot 0 uses the wpn prefix and every other slot eqm,
        // with the id zero-padded to six digits, so id 1234 in slot 0 becomes
        // asb_wpn001234.unity3d.
        if (Application.isEditor)
        {
            newTargetCharacter.recEquip(newEquipmentBaseID, newEquipmentSlotIndex);
        }
        else
        {
            string equipmentBundleName = string.Empty;
            if (newEquipmentSlotIndex == 0)
            {
                equipmentBundleName = string.Format("asb_wpn{0:000000}.unity3d", newEquipmentBaseID);
            }
            else
            {
                equipmentBundleName = string.Format("asb_eqm{0:000000}.unity3d", newEquipmentBaseID);
            }

            // An already loaded bundle equips immediately; otherwise the request is queued and
            // applied later by CharacterEquipmentStreamingTaskUpdate.
            if (DataManager.assetBundleLoaded.ContainsKey(equipmentBundleName))
            {
                newTargetCharacter.recEquip(newEquipmentBaseID, newEquipmentSlotIndex);
            }
            else
            {
                CharacterEquipmentStreamingTaskList.Add(new CharacterEquipmentStreamingTaskData(newTargetCharacter, newEquipmentBaseID, newEquipmentSlotIndex, equipmentBundleName));
            }
        }
    }
    void CharacterEquipmentStreamingTaskUpdate()
    {
        // Works only on the head of the queue. The first call starts the preload coroutine on
        // DataManager, and later calls poll assetBundleLoaded until the name appears, then the
        // task equips and is removed. Tasks behind it wait, so bundles load one at a time in
        // request order.
        if (CharacterEquipmentStreamingTaskList.Count > 0)
        {
            if (CharacterEquipmentStreamingTaskList[0].StreamingBundle == false)
            {
                DataManager.main.StartCoroutine(DataManager.main.assetBundlePreloading(new string[] { CharacterEquipmentStreamingTaskList[0].equipmentBundleName }));
                // Marking the task keeps later calls from starting a second preload for the same
                // bundle.
                CharacterEquipmentStreamingTaskList[0].StreamingBundle = true;
            }
            else
            {
                if (DataManager.assetBundleLoaded.ContainsKey(CharacterEquipmentStreamingTaskList[0].equipmentBundleName))
                {
                    CharacterEquipmentStreamingTaskList[0].Equip();
                    CharacterEquipmentStreamingTaskList.RemoveAt(0);
                }
            }
        }
    }
}
