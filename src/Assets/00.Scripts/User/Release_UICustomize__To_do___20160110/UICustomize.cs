/*
 * Drives three pooled scroll lists inside the UICustomize partial class: an account list, a mail
 * list and a two-column ranking board. Each list keeps a data object and a queue of hidden
 * UIElementCollector items to reuse. The data object holds the row geometry, the scroll area, a
 * click action, the selected index and a listActive map from row index to bound collector. The
 * mail and rank Initialize methods reset that data, size the content panel, reparent pooled items
 * and set ready, then call Update. Update computes visibility, so it must run again as the content
 * moves: it binds rows entering the viewport from the pool and returns rows leaving it. Select and
 * Deselect only toggle the highlight on rows that are currently bound.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public partial class UICustomize : MonoBehaviour
{
	/// <summary>
	/// Refreshes the account list from uiAccListData_Unit. With forceUpdate false, only rows newly
	/// entering the view are bound, and rows already in listActive keep their content. Passing true
	/// rebinds every visible row, so changes to row data or selection show without scrolling.
	/// </summary>
	private void uiAccListUpdate(bool forceUpdate)
	{
		// These three guards make the method do nothing until initialization has set ready, and
		// while the list's panel is hidden, so no pooled items are created for a view that cannot
		// be seen.
		if (!uiAccListData.ready)
		{
			// - If data is not ready.
			return;
		}
		
		if (uiAccListData.scrollArea == null)
		{
			// - If scrollArea is null.
			return;
		}
		
		if (!uiAccListData.scrollArea.gameObject.activeInHierarchy)
		{
			// - If scrollArea is inactive.
			return;
		}
		
		bool IsLayoutVisible = false;
		// The viewport height is read from sizeDelta, which equals the rect's real height only
		// when its anchors are not stretched vertically.
		Vector2 scrollSize = uiAccListData.scrollArea.viewRect.sizeDelta;
		float scrollHeight = scrollSize.y;
		float layout_y = 0f;
		
		bool continueProceed = false;
		// Each row is a fixed slot starting at i * (listHeight + listPadding) below the content
		// top, so visibility is worked out arithmetically without any layout component.
		for (var i = 0; i < uiAccListData_Unit.Count; i++)
		{
			// - Find Y coordinate
			layout_y = i * (uiAccListData.listHeight + uiAccListData.listPadding);

			// - Check if layout is in view
			IsLayoutVisible = (uiAccListData.scrollArea.contentRect.anchoredPosition.y < (layout_y + uiAccListData.listHeight)) && 
				((uiAccListData.scrollArea.contentRect.anchoredPosition.y + scrollHeight) > layout_y);
			
			// A row spans [layout_y, layout_y + listHeight] and is visible when that span overlaps
			// [scrollY, scrollY + scrollHeight], where scrollY is the content's
			// anchoredPosition.y. Example with listHeight 100, padding 10, view height 300 and
			// scrollY 250: row 2 at 220 overlaps (250 < 320 and 550 > 220), but row 0 at 0 does
			// not (250 < 100 fails).
			if (IsLayoutVisible)
			{
				// - Layout is visible on panel.
				continueProceed = uiAccListData.listActive.ContainsKey(i);

				if (!continueProceed || forceUpdate)
				{
					// - Already in scrollView. Update only.
					UIElementCollector uiElementCollector = null;
					// A row already in listActive is rebound in place. Otherwise a collector is
					// taken from the pool, and the pool first grows by one new instance when it is
					// empty.
					if (continueProceed)
					{
						uiElementCollector = uiAccListData.listActive[i];
					}
					else
					{
						// - Queue empty, create new.
						if (uiAccListQueue.Count == 0)
						{
							// - List process.
							GameObject daList = GameObject.Instantiate(uiAccListTemplate.gameObject) as GameObject;
							daList.name = "AccountListPool";
							// Parenting to the content rect makes the anchoredPosition set below
							// relative to the scrolled content.
							daList.transform.SetParent(uiAccListData.scrollArea.contentRect);
							uiAccListQueue.Enqueue(daList.GetComponent<UIElementCollector>());
						}
						uiElementCollector = uiAccListQueue.Dequeue();
					}


					// - Apply data
					float _lx = 0f;
					// The value is negative because rows go downward from the content top. It
					// mirrors the layout_y used for the visibility test.
					float _ly = -(i * (uiAccListData.listHeight + uiAccListData.listPadding));
					// SetParent keeps world transforms by default, which can change localScale, so
					// the scale is reset on every bind.
					uiElementCollector.uiRectTransform.localScale = Vector3.one;
					uiElementCollector.uiRectTransform.anchoredPosition = new Vector2(_lx, _ly);
					
					// - Set player information
					uiElementCollector.uiText[0].text = uiAccListData_Unit[i].NickName;
					uiElementCollector.uiText[1].text = "Uncalculated";
					uiElementCollector.uiText[2].text = "Uncalculated";
					// The highlight follows selectedIndex, so a selected row that scrolls back
					// into view shows its highlight again.
					uiElementCollector.uiImage[1].gameObject.SetActive((i == uiAccListData.selectedIndex));
					
					// These defaults stay in effect for any displayLabel other than Friend and
					// GuildMember.
					Color daColor1 = Color.white;
					Color daColor2 = Color.white;
					Color daColor5 = new Color(0.5f, 0.5f, 0.5f, 0.25f);
					Color[] daColor  = new Color[]
					{
						Color.white,
						Color.white,
					};
					
						if (uiAccListData.displayLabel == UIAccountListData.DisplayLabelModes.Friend)
					{
						// Color is a struct, so daColor[0] and daColor[1] are separate copies.
						// Changing their alpha leaves daColor1 and daColor2 opaque, and the button
						// animates from alpha 0.7 to 0.
						daColor1 = daColor2 =
							daColor[0] =
							daColor[1] = new Color(0.5f, 1f, 0f, 1f);
						daColor[0].a = 0.7f;
						daColor[1].a = 0f;
						daColor5 = new Color(0f, 1f, 0.5f, 0.25f);
						
						uiElementCollector.uiImage[2].sprite = groupProfileSprites[0];
					}
					else if (uiAccListData.displayLabel == UIAccountListData.DisplayLabelModes.GuildMember)
					{
						daColor2 =
							daColor[0] =
							daColor[1] = new Color(0.75f, 0f, 1f, 1f);
						daColor1 = new Color(1f, 0.1f, 1f, 1f);
						daColor[0].a = 0.7f;
						daColor[1].a = 0f;
						daColor5 = new Color(0.5f, 0.25f, 1f, 0.4f);

						// Compares each member's uniqueID with the leader stored on the logged-in
						// account's guild data. A match gets the third profile sprite and an extra
						// line appended to the name.
						if (uiAccListData_Unit[i].uniqueID == DataManager.dataAccount.dataGuild.guildLeader)
						{
							uiElementCollector.uiImage[2].sprite = groupProfileSprites[2];
							uiElementCollector.uiText[0].text += "\nGuild Master";
						}
						else
						{
							uiElementCollector.uiImage[2].sprite = groupProfileSprites[1];
						}
					}
					
					// Colours are written on every bind, including the defaults, so a reused
					// collector carries no colour over from its previous row. The sprite of
					// uiImage[2], however, is only set in the Friend and GuildMember modes.
					uiElementCollector.uiImage[1].color = daColor2;
					uiElementCollector.uiImage[2].color = daColor1;
					uiElementCollector.uiImage[5].color = daColor5;
					
					uiElementCollector.uiButtonEvent[0].animateColorStart = daColor[0];
					uiElementCollector.uiButtonEvent[0].animateColorEnd = daColor[1];
					// The row index is boxed into value and rewritten on each bind, because the
					// same collector can later show a different row.
					uiElementCollector.uiButtonEvent[0].value = (object)i;
					
					// Clearing first stops a reused collector from keeping handlers added for
					// earlier rows, so exactly one listener remains per bind.
					uiElementCollector.uiButtonEvent[0]._pointerUpEvent.RemoveAllListeners();
					uiElementCollector.uiButtonEvent[0]._pointerUpEvent.AddListener(uiAccListData.action);
					
					uiElementCollector.gameObject.SetActive(true);
					// Only newly taken collectors are registered. A force-updated row is already
					// in listActive, and Dictionary.Add would throw on the duplicate key.
					if (!continueProceed) {
						uiAccListData.listActive.Add (i, uiElementCollector);
					}
				}
			}
			else
			{
				// A row leaving the view is hidden, moved from listActive back to the queue, and
				// becomes available to the next row that enters.
				if (uiAccListData.listActive.ContainsKey(i))
				{
					// - Layout is not visible on panel, recycle.
					uiAccListData.listActive[i].gameObject.SetActive(false);
					uiAccListQueue.Enqueue(uiAccListData.listActive[i]);
					uiAccListData.listActive.Remove(i);
				}
			}

			if (i > (uiAccListData_Unit.Count - 1))
			{
				break;
			}
		}
	}

	/// <summary>
	/// Toggles uiImage[1] only on bound rows and leaves selectedIndex unchanged. Rows bound later
	/// take their highlight from selectedIndex in the update instead.
	/// </summary>
	private void uiAccListSelect(int index)
	{
		foreach (KeyValuePair<int, UIElementCollector> daIndex in uiAccListData.listActive)
		{
			if (daIndex.Key == index)
			{
				daIndex.Value.uiImage[1].gameObject.SetActive(true);
			}
			else 
			{
				daIndex.Value.uiImage[1].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Clears the highlight on every bound row but leaves selectedIndex as it is, so a later bind
	/// can show the highlight again if the index still matches.
	/// </summary>
	private void uiAccListDeselect()
	{
		foreach (KeyValuePair<int, UIElementCollector> daIndex in uiAccListData.listActive)
		{
			daIndex.Value.uiImage[1].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Builds a fresh UIMailListData for the current uiMailList_Object. contentRowTotal is captured
	/// here, so the panel height does not follow later changes to that collection until this method
	/// runs again.
	/// </summary>
	void uiMailListInitialize(UIScrollArea scrollArea, UnityAction<object> action, 
		float listHeight, float listPadding, bool resetScroll)
	{
		uiMailListData.Clear();
		uiMailListData = new UIMailListData(); // - Reset Data
		uiMailListData.listHeight = listHeight;
		uiMailListData.listPadding = listPadding;
		uiMailListData.action = action;
		uiMailListData.contentRowTotal = uiMailList_Object.Count;
		uiMailListData.scrollArea = scrollArea;
		// Keeping the old offset lets a refresh reopen at the same place. The height set next
		// covers N rows plus N - 1 gaps: 5 mails with listHeight 100 and padding 10 give 5 * 100 +
		// 4 * 10 = 540.
		if (resetScroll)
		{
			// - Reset position of scrollBar
			uiMailListData.scrollArea.contentRect.anchoredPosition = Vector2.zero;
		}
		
		// - Find size property of the content panel
		uiMailListData.scrollArea.contentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical , uiMailListData.contentRowTotal * uiMailListData.listHeight + (uiMailListData.contentRowTotal - 1) * uiMailListData.listPadding);
		
		// - Setup layout parent to content panel
		foreach (UIElementCollector collector in uiMailListQueue)
		{
			// Queued collectors are moved under the current content rect and hidden, so none stays
			// visible at an old position before the update rebinds whatever is in view.
			collector.gameObject.transform.SetParent(uiMailListData.scrollArea.contentRect);
			collector.gameObject.SetActive(false);
		}
		
		// ready must be set before the update call below, which otherwise returns without binding
		// anything.
		uiMailListData.ready = true;
		
		// - Force update
		uiMailListUpdate();
	}
	
	private void uiMailListUpdate()
	{
		// This is the scroll-driven refresh: it binds only rows that are newly entering the view.
		uiMailListUpdate(false);
	}
	
	/// <summary>
	/// Uses the same windowing as the account list, over uiMailList_Object. forceUpdate true
	/// rebinds the visible rows, so changes such as the read flag appear on rows already shown.
	/// </summary>
	private void uiMailListUpdate(bool forceUpdate)
	{
		if (!uiMailListData.ready)
		{
			// - If data is not ready.
			return;
		}
		
		if (uiMailListData.scrollArea == null)
		{
			// - If scrollArea is null.
			return;
		}
		
		if (!uiMailListData.scrollArea.gameObject.activeInHierarchy)
		{
			// - If scrollArea is inactive.
			return;
		}
		
		bool IsLayoutVisible = false;
		Vector2 scrollSize = uiMailListData.scrollArea.viewRect.sizeDelta;
		float scrollHeight = scrollSize.y;
		float layout_y = 0f;
		
		bool continueProceed = false;
		for (var i = 0; i < uiMailList_Object.Count; i++)
		{
			// - Find Y coordinate
			layout_y = i * (uiMailListData.listHeight + uiMailListData.listPadding);

			// - Check if layout is in view
			IsLayoutVisible = (uiMailListData.scrollArea.contentRect.anchoredPosition.y < (layout_y + uiMailListData.listHeight)) && 
				((uiMailListData.scrollArea.contentRect.anchoredPosition.y + scrollHeight) > layout_y);
			
			if (IsLayoutVisible)
			{
				// - Layout is visible on panel.
				continueProceed = uiMailListData.listActive.ContainsKey(i);
				
				if (!continueProceed || forceUpdate)
				{
					// - Already in scrollView. Update only.
					UIElementCollector uiElementCollector = null;
					if (continueProceed)
					{
						uiElementCollector = uiMailListData.listActive[i];
					}
					else
					{
						// - Queue empty, create new.
						if (uiMailListQueue.Count == 0)
						{
							// - List process.
							GameObject daList = GameObject.Instantiate(uiMailListTemplate.gameObject) as GameObject;
							daList.name = "MailListPool";
							daList.transform.SetParent(uiMailListData.scrollArea.contentRect);
							uiMailListQueue.Enqueue(daList.GetComponent<UIElementCollector>());
						}
						uiElementCollector = uiMailListQueue.Dequeue();
					}
					

					// - Apply data
					float _lx = 0f;
					float _ly = -(i * (uiMailListData.listHeight + uiMailListData.listPadding));
					uiElementCollector.uiRectTransform.localScale = Vector3.one;
					uiElementCollector.uiRectTransform.anchoredPosition = new Vector2(_lx, _ly);
					
				uiElementCollector.uiText[0].text = uiMailList_Object[i].title;
					
				// The attachment state sets both the label text and its colour, so a reused
				// collector never keeps the previous mail's styling.
				if (uiMailList_Object[i].ChkAttachment())
				{
					uiElementCollector.uiText[1].text = "Attachment";
					uiElementCollector.uiText[1].color = new Color(180f / 256f,  215f / 256f, 1f, 1f);
				}
				else
				{
					uiElementCollector.uiText[1].text = "No Attachment";
					uiElementCollector.uiText[1].color = new Color(64f / 256f,  80f / 256f, 100f / 256f, 1f);
				}
				
					// The date and the time go to two separate labels, both derived from the same
					// unix timestamp.
					uiElementCollector.uiText[2].text = TimeX.GetDateFromUnix(uiMailList_Object[i].time);
					uiElementCollector.uiText[3].text = TimeX.GetTimeFromUnix(uiMailList_Object[i].time);
					
					uiElementCollector.uiImage[1].gameObject.SetActive((i == uiMailListData.selectedIndex));
					// Read mails get a white icon tint, while unread ones get a warm yellow tint.
					if (uiMailList_Object[i].read)
					{
						uiElementCollector.uiImage[2].color = Color.white;
					}
					else
					{
						uiElementCollector.uiImage[2].color = new Color(1f, 226f / 256f, 107f / 256f, 1f);
					}
					
					uiElementCollector.uiButtonEvent[0].value = (object)i;
					
					uiElementCollector.uiButtonEvent[0]._pointerUpEvent.RemoveAllListeners();
					uiElementCollector.uiButtonEvent[0]._pointerUpEvent.AddListener(uiMailListData.action);
					
					uiElementCollector.gameObject.SetActive(true);
					// Only newly taken collectors are added, which avoids a duplicate key when
					// forceUpdate rebinds a row already present.
					if (!continueProceed) {
						uiMailListData.listActive.Add (i, uiElementCollector);
					}
				}
			}
			else
			{
				// A mail row that scrolls out is hidden and returned to the queue for reuse.
				if (uiMailListData.listActive.ContainsKey(i))
				{
					// - Layout is not visible on panel, recycle.
					uiMailListData.listActive[i].gameObject.SetActive(false);
					uiMailListQueue.Enqueue(uiMailListData.listActive[i]);
					uiMailListData.listActive.Remove(i);
				}
			}

			if (i > (uiMailList_Object.Count - 1))
			{
				break;
			}
		}
	}

	private void uiMailListSelect(int index)
	{
		foreach (KeyValuePair<int, UIElementCollector> daIndex in uiMailListData.listActive)
		{
			if (daIndex.Key == index)
			{
				daIndex.Value.uiImage[1].gameObject.SetActive(true);
			}
			else 
			{
				daIndex.Value.uiImage[1].gameObject.SetActive(false);
			}
		}
	}

	private void uiMailListDeselect()
	{
		foreach (KeyValuePair<int, UIElementCollector> daIndex in uiMailListData.listActive)
		{
			daIndex.Value.uiImage[1].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Sets up the rank board. The row count is fixed at 50 for Solo and 20 otherwise, and the
	/// panel height is rows * (listHeight + listPadding) + 20. For example, Solo with listHeight
	/// 100 and padding 10 gives 50 * 110 + 20 = 5520.
	/// </summary>
	void uiRankListInitialize(UIScrollArea scrollArea, UnityAction<object> action, 
		float listHeight, float listPadding, UIRankListData.DisplayStyles displayStyle, bool resetScroll)
	{
		uiRankListData.Clear();
		uiRankListData = new UIRankListData(); // - Reset Data
		uiRankListData.listHeight = listHeight;
		uiRankListData.listPadding = listPadding;
		uiRankListData.displayStyle = displayStyle;
		uiRankListData.action = action;
		uiRankListData.contentRowTotal = (uiRankListData.displayStyle == UIRankListData.DisplayStyles.Solo) ? 50 : 20;
		uiRankListData.scrollArea = scrollArea;

		if (resetScroll)
		{
			// - Reset position of scrollBar
			uiRankListData.scrollArea.contentRect.anchoredPosition = Vector2.zero;
		}

		// - Find size property of the content panel
		uiRankListData.scrollArea.contentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical , (uiRankListData.contentRowTotal * uiRankListData.listHeight) + (uiRankListData.contentRowTotal * uiRankListData.listPadding) + 20f);

		// - Setup layout parent to content panel
		foreach (UIElementCollector collector in uiRankListQueue)
		{
			// As with mail, queued collectors are moved to the current content rect and hidden
			// before the first update.
			collector.gameObject.transform.SetParent(uiRankListData.scrollArea.contentRect);
			collector.gameObject.SetActive(false);
		}

		// Setting ready here lets the update call below pass its first guard.
		uiRankListData.ready = true;

		// - Force update
		uiRankListUpdate();
	}
	
	private void uiRankListUpdate()
	{
		// This is the scroll-driven refresh, so it binds only ranks that are newly visible.
		uiRankListUpdate(false);
	}
	
	/// <summary>
	/// Binds a two-column ranking board. It iterates ranks 0 to maxPlayer - 1 from ConfigRanking
	/// rather than the data itself, looks each rank up by its no field, and shows a placeholder for
	/// any rank with no entry.
	/// </summary>
	private void uiRankListUpdate(bool forceUpdate)
	{
		if (!uiRankListData.ready)
		{
			// - If data is not ready.
			return;
		}
		
		if (uiRankListData.scrollArea == null)
		{
			// - If scrollArea is null.
			return;
		}
		
		if (!uiRankListData.scrollArea.gameObject.activeInHierarchy)
		{
			// - If scrollArea is inactive.
			return;
		}

		int column = 0;
		bool IsLayoutVisible = false;
		Vector2 scrollSize = uiRankListData.scrollArea.viewRect.sizeDelta;
		float scrollHeight = scrollSize.y;
		float layout_y = 0f;

		bool continueProceed = false;
		bool continueShow = false;
		int indexOfMyRank = -1;
		int myRankColumn = -1;
		// myRankColumn is the list position of the player's own entry (Solo) or their guild's
		// entry (Guild, skipped when the guild ID is -1). indexOfMyRank is that entry's no, and it
		// stays -1 when no entry is found.
		if (uiRankListData.displayStyle == UIRankListData.DisplayStyles.Solo)
		{
			myRankColumn = DataManager.rankSoloData.data.FindIndex( (DataStateRankSolo v) =>{ return v.data[0] == DataManager.dataAccount.uniqueID; });
			if (myRankColumn > -1)
			{
				indexOfMyRank = DataManager.rankSoloData.data[myRankColumn].no;
			}
		}
		else
		{
			if (DataManager.dataAccount.dataGuild.ID != -1)
			{
				myRankColumn = DataManager.rankGuildData.data.FindIndex( (DataStateRankGuild v) =>{ return v.data[0] == DataManager.dataAccount.dataGuild.ID; });
				if (myRankColumn > -1)
				{
					indexOfMyRank = DataManager.rankGuildData.data[myRankColumn].no;
				}
			}
		}
		ConfigRanking settingR = ConfigRanking.GetData();
		int maxPlayer = (uiRankListData.displayStyle == UIRankListData.DisplayStyles.Solo)? settingR.solo : settingR.guild;

		int getData = -1;
		for (var i = 0; i < maxPlayer; i++)
		{
			// For the player's own rank, the stored list position is reused instead of searching
			// again.
			if (i == indexOfMyRank)
			{
				getData = myRankColumn;
				continueShow = true;
			}
			else
			{
				if (uiRankListData.displayStyle == UIRankListData.DisplayStyles.Solo)
				{
					// This is a linear search per rank, so a full pass costs maxPlayer times the
					// list length.
					getData = DataManager.rankSoloData.data.FindIndex( (DataStateRankSolo v) =>{ return v.no == i; });
				}
				else 
				{
					getData = DataManager.rankGuildData.data.FindIndex( (DataStateRankGuild v) =>{ return v.no == i; });
				}
				if (getData > -1)
				{
					continueShow = true;
				}
				else
				{
					continueShow = false;
				}
			}
			// Two ranks share each row, so column is i / 2 rounded down; for example, i = 5 gives
			// (5 - 1) / 2 = 2. Rows start 10 units below the content top.
			column = (i - (i % 2)) / 2;
			
			// - Find Y coordinate
			layout_y = 10f + (column * (uiRankListData.listHeight + uiRankListData.listPadding));
			
			// - Check if layout is in view
			IsLayoutVisible = (uiRankListData.scrollArea.contentRect.anchoredPosition.y < (layout_y + uiRankListData.listHeight)) && 
				((uiRankListData.scrollArea.contentRect.anchoredPosition.y + scrollHeight) > layout_y);
			
			if (IsLayoutVisible)
			{
				// - Layout is visible on panel.
				continueProceed = uiRankListData.listActive.ContainsKey(i);
				
				if (!continueProceed || forceUpdate)
				{
					// - Already in scrollView. Update only.
					UIElementCollector uiElementCollector = null;
					if (continueProceed)
					{
						uiElementCollector = uiRankListData.listActive[i];
					}
					else
					{
						// - Queue empty, create new.
						if (uiRankListQueue.Count == 0)
						{
							// - List process.
							GameObject daList = GameObject.Instantiate(uiRankListTemplate.gameObject) as GameObject;
							daList.name = "RankPool";
							daList.transform.SetParent(uiRankListData.scrollArea.contentRect);
							uiRankListQueue.Enqueue(daList.GetComponent<UIElementCollector>());
						}
						uiElementCollector = uiRankListQueue.Dequeue();
					}
					
					
					// - Apply data
					float _lx = ((i % 2) != 0) ? 495f : 10f;
					// Even ranks sit at x 10 and odd ranks at x 495. For example, rank index 5
					// lands in the right column of row 2, at y -(10 + 2 * (listHeight +
					// listPadding)).
					float _ly = -(10f + (column * (uiRankListData.listHeight + uiRankListData.listPadding)));
					uiElementCollector.uiRectTransform.localScale = Vector3.one;
					uiElementCollector.uiRectTransform.anchoredPosition = new Vector2(_lx, _ly);

					// The tier bounds default to the solo array and are replaced by guildRankPos
					// in the Guild branch below.
					int[] settingArray = settingR.soloRankPos;
					// Displayed rank numbers start at 1.
					uiElementCollector.uiText[4].text = (i + 1).ToString();
					if (uiRankListData.displayStyle == UIRankListData.DisplayStyles.Solo)
					{
						// - Set solo board information
						uiElementCollector.uiGameObject[2].SetActive(false);
						uiElementCollector.uiGameObject[3].SetActive(false);
						if (continueShow)
						{
							uiElementCollector.uiText[0].text = DataManager.rankSoloData.data[getData].nname;
							
							// Formats the record time as mm:ss. With 3725 seconds, minuteSecond =
							// 3725 % 60 = 5 and hourMinuteSecond = (3725 % 3600 - 5) / 60 = 2,
							// giving "02:05". Whole hours are dropped by the % 3600.
							float time = DataManager.rankSoloData.data[getData].getTimeSecond();
							int second = Mathf.FloorToInt(time);
							int minuteSecond = second % 60;
							int hourMinuteSecond = (second % 3600 - minuteSecond) / 60;
							
							uiElementCollector.uiText[1].text = DataManager.rankSoloData.data[getData].getWave()+ " / " + string.Format("{0:00}:{1:00}", hourMinuteSecond, minuteSecond);
							uiElementCollector.uiText[2].text = DataManager.rankSoloData.data[getData].getScore().ToString();
							// The avatar index is the class value divided by 100, minus 1, so a
							// class value of 200 selects playerAvatar[1].
							uiElementCollector.uiImage[5].sprite = playerAvatar[(int)DataManager.rankSoloData.data[getData].getCharacterClass() / 100 - 1];
							uiElementCollector.uiGameObject[0].SetActive(true);
							uiElementCollector.uiGameObject[1].SetActive(false);
						}
						else
						{
							// An empty rank blanks the labels and swaps the content object for its
							// placeholder, so a recycled collector shows nothing from its previous
							// rank.
							uiElementCollector.uiText[0].text = string.Empty;
							uiElementCollector.uiText[1].text = string.Empty;
							uiElementCollector.uiText[2].text = string.Empty;
							uiElementCollector.uiGameObject[0].SetActive(false);
							uiElementCollector.uiGameObject[1].SetActive(true);
						}
						uiElementCollector.uiText[5].text = "Wave\nScore";
					}
					else if (uiRankListData.displayStyle == UIRankListData.DisplayStyles.Guild)
					{
						settingArray = settingR.guildRankPos;
						// - Set guild board information
						uiElementCollector.uiGameObject[0].SetActive(false);
						uiElementCollector.uiGameObject[1].SetActive(false);
						if (continueShow)
						{
							uiElementCollector.uiText[0].text = DataManager.rankGuildData.data[getData].name;
							uiElementCollector.uiText[1].text = DataManager.rankGuildData.data[getData].getMember().ToString();
							uiElementCollector.uiText[2].text = DataManager.rankGuildData.data[getData].getScore().ToString();
							uiElementCollector.uiGameObject[2].SetActive(true);
							uiElementCollector.uiGameObject[3].SetActive(false);
						}
						else
						{
							uiElementCollector.uiText[0].text = string.Empty;
							uiElementCollector.uiText[1].text = string.Empty;
							uiElementCollector.uiText[2].text = string.Empty;
							uiElementCollector.uiGameObject[2].SetActive(false);
							uiElementCollector.uiGameObject[3].SetActive(true);
						}
						uiElementCollector.uiText[5].text = "Player\nScore";
					}

					// settingArray holds cumulative upper bounds: ranks below [0] are gold, below
					// [1] silver, below [2] bronze, and the rest iron. With bounds {3, 10, 30},
					// rank index 5 (shown as 6) is silver.
					if (i < settingArray[0])
					{
						// - GOLD
						uiElementCollector.uiText[3].text = "GOLD";
						uiElementCollector.uiImage[0].color = new Color(255f / 256f, 192f / 256f, 64f / 256f);
						uiElementCollector.uiImage[1].gameObject.SetActive (true);
						uiElementCollector.uiImage[1].material = rankListCornerMaterials[0];
						uiElementCollector.uiImage[2].gameObject.SetActive (true);
						uiElementCollector.uiImage[2].color = new Color(86f / 256f, 52f / 256f, 0f / 256f, 1f);
						uiElementCollector.uiImage[3].color = uiElementCollector.uiText[3].color = new Color(255f / 256f, 164f / 256f, 0f / 256f);
						uiElementCollector.uiText[4].color = new Color(255f / 256f, 237f / 256f, 180f / 256f);
						// Only the first rank shows uiImage[4]. Every tier sets it explicitly, so
						// a reused collector does not keep it.
						if (i == 0)
						{
							uiElementCollector.uiImage[4].gameObject.SetActive(true);
						}
						else
						{
							uiElementCollector.uiImage[4].gameObject.SetActive(false);
						}

						// The guild badge objects 4 to 7 are toggled only in the Guild style. In
						// the Solo style they keep whatever state the collector already had.
						if (uiRankListData.displayStyle == UIRankListData.DisplayStyles.Guild)
						{
							uiElementCollector.uiGameObject[4].SetActive(true);
							uiElementCollector.uiGameObject[5].SetActive(false);
							uiElementCollector.uiGameObject[6].SetActive(false);
							uiElementCollector.uiGameObject[7].SetActive(false);
						}
					}
					else if (i < settingArray[1])
					{
						// - SILVER
						uiElementCollector.uiText[3].text = "SILVER";
						uiElementCollector.uiImage[0].color = new Color(75f / 256f, 160f / 256f, 255f / 256f);
						uiElementCollector.uiImage[1].gameObject.SetActive (true);
						uiElementCollector.uiImage[1].material = rankListCornerMaterials[1];
						uiElementCollector.uiImage[2].gameObject.SetActive (true);
						uiElementCollector.uiImage[2].color = new Color(31f / 256f, 33f / 256f, 77f / 256f, 1f);
						uiElementCollector.uiImage[3].color = uiElementCollector.uiText[3].color = new Color(66f / 256f, 169f / 256f, 255f / 256f);
						uiElementCollector.uiText[4].color = new Color(213f / 256f, 217f / 256f, 221f / 256f);
						uiElementCollector.uiImage[4].gameObject.SetActive(false);

						if (uiRankListData.displayStyle == UIRankListData.DisplayStyles.Guild)
						{
							uiElementCollector.uiGameObject[4].SetActive(false);
							uiElementCollector.uiGameObject[5].SetActive(true);
							uiElementCollector.uiGameObject[6].SetActive(false);
							uiElementCollector.uiGameObject[7].SetActive(false);
						}
					}
					else if (i < settingArray[2])
					{
						// - BRONZE
						uiElementCollector.uiText[3].text = "BRONZE";
						uiElementCollector.uiImage[0].color = new Color(255f / 256f, 128f / 256f, 64f / 256f);
						uiElementCollector.uiImage[1].gameObject.SetActive (true);
						uiElementCollector.uiImage[1].material = rankListCornerMaterials[2];
						uiElementCollector.uiImage[2].gameObject.SetActive (true);
						uiElementCollector.uiImage[2].color = new Color(47f / 256f, 0f / 256f, 0f / 256f, 1f);
						uiElementCollector.uiImage[3].color = uiElementCollector.uiText[3].color = new Color(255f / 256f, 186f / 256f, 141f / 256f);
						uiElementCollector.uiText[4].color = new Color(255f / 256f, 202f / 256f, 167f / 256f);
						uiElementCollector.uiImage[4].gameObject.SetActive(false);

						if (uiRankListData.displayStyle == UIRankListData.DisplayStyles.Guild)
						{
							uiElementCollector.uiGameObject[4].SetActive(false);
							uiElementCollector.uiGameObject[5].SetActive(false);
							uiElementCollector.uiGameObject[6].SetActive(true);
							uiElementCollector.uiGameObject[7].SetActive(false);
						}
					}
					else
					{
						// - IRON
						uiElementCollector.uiText[3].text = "IRON";
						uiElementCollector.uiImage[0].color = Color.white;
						uiElementCollector.uiImage[1].gameObject.SetActive(false);
						// The iron tier clears the corner material as well as hiding both corner
						// images.
						uiElementCollector.uiImage[1].material = null;
						uiElementCollector.uiImage[2].gameObject.SetActive(false);
						uiElementCollector.uiImage[3].color = uiElementCollector.uiText[3].color = Color.white;
						uiElementCollector.uiText[4].color = Color.white;
						uiElementCollector.uiImage[4].gameObject.SetActive(false);

						if (uiRankListData.displayStyle == UIRankListData.DisplayStyles.Guild)
						{
							uiElementCollector.uiGameObject[4].SetActive(false);
							uiElementCollector.uiGameObject[5].SetActive(false);
							uiElementCollector.uiGameObject[6].SetActive(false);
							uiElementCollector.uiGameObject[7].SetActive(true);
						}
					}

					// uiImage[0] serves as both the tier-coloured background and the selection
					// marker, so it is shown only on the selected rank.
					uiElementCollector.uiImage[0].gameObject.SetActive(i == uiRankListData.selectedIndex);
					uiElementCollector.uiButtonEvent[0].value = (object)i;
					
					uiElementCollector.uiButtonEvent[0]._pointerUpEvent.RemoveAllListeners();
					uiElementCollector.uiButtonEvent[0]._pointerUpEvent.AddListener(uiRankListData.action);
					
					uiElementCollector.gameObject.SetActive(true);
					if (!continueProceed) {
						uiRankListData.listActive.Add (i, uiElementCollector);
					}
				}
			}
			else
			{
				// A rank that scrolls out is hidden and returned to the queue. Unlike the other
				// lists, this loop has no early exit.
				if (uiRankListData.listActive.ContainsKey(i))
				{
					// - Layout is not visible on panel, recycle.
					uiRankListData.listActive[i].gameObject.SetActive(false);
					uiRankListQueue.Enqueue(uiRankListData.listActive[i]);
					uiRankListData.listActive.Remove(i);
				}
			}
		}
	}

	/// <summary>
	/// Rank rows use uiImage[0] as the highlight, unlike the other lists, which use uiImage[1].
	/// </summary>
	private void uiRankListSelect(int index)
	{
		foreach (KeyValuePair<int, UIElementCollector> daIndex in uiRankListData.listActive)
		{
			if (daIndex.Key == index)
			{
				daIndex.Value.uiImage[0].gameObject.SetActive(true);
			}
			else 
			{
				daIndex.Value.uiImage[0].gameObject.SetActive(false);
			}
		}
	}

	private void uiRankListDeselect()
	{
		foreach (KeyValuePair<int, UIElementCollector> daIndex in uiRankListData.listActive)
		{
			daIndex.Value.uiImage[0].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Unity calls Awake before any Start, so other components can already read main in their own
	/// Start.
	/// </summary>
	void Awake()
	{
		main = this;
	}
}
