/*
 * Holds static fade controllers for each screen and overlay, and builds InventorySlot lists from
 * account data for the inventory, skill and upgrade menus. Each builder walks an account list and
 * filters the rows by type, class, or uids already worn (taken from a flattened per-character
 * equipment array). It then fills a slot with an icon, text keyed by a six-digit id, and flags,
 * and returns the list. The controllers keep a current fade value and a target. The caller sets
 * the target with toggle and calls update every frame to move alpha and switch the GameObject on
 * or off.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIX
{
    /// <summary>
    /// Each screen or overlay gets its own static controller. A controller does nothing useful
    /// until initial() gives it a CanvasGroup, and its update methods need that group set.
    /// </summary>
    public static UIX.CanvasGroupControl groupSplash = new UIX.CanvasGroupControl();
    public static UIX.CanvasGroupControl groupLogin = new UIX.CanvasGroupControl();
    public static UIX.CanvasGroupControl groupCharacterManageControl = new CanvasGroupControl();
    public static UIX.CanvasGroupControl groupCharacterSelectPanelControl = new UIX.CanvasGroupControl();
    public static UIX.CanvasGroupControl groupCharacterDeletePanelControl = new UIX.CanvasGroupControl();
    public static UIX.CanvasGroupControl groupCharacterCreateControl = new CanvasGroupControl();
    public static UIX.CanvasGroupControl groupLoading = new UIX.CanvasGroupControl();

    public static UIX.CanvasGroupControl groupLobbyMenuBar = new UIX.CanvasGroupControl();
    public static UIX.CanvasGroupControl groupLobbyMenuBar_Info = new UIX.CanvasGroupControl();
    public static UIX.CanvasGroupControl groupLobbyMenuBar_Currency = new UIX.CanvasGroupControl();
    public static UIX.CanvasGroupControl groupLobbyMenu = new UIX.CanvasGroupControl();
    public static UIX.CanvasGroupControl groupLobbyBattle = new CanvasGroupControl();
    public static UIX.CanvasGroupControl groupLobbyCharacterControl = new UIX.CanvasGroupControl();
    public static UIX.CanvasGroupControl groupLobbyMercenarySelect = new UIX.CanvasGroupControl();
    public static UIX.CanvasGroupControl groupLobbyUnitInspect = new UIX.CanvasGroupControl();

    public static UIX.CanvasGroupControl groupCustomShop0 = new UIX.CanvasGroupControl();
    public static UIX.CanvasGroupControl groupCustomOption0 = new UIX.CanvasGroupControl();

    public static UIX.CanvasGroupControl groupPlayStatus = new UIX.CanvasGroupControl();
    public static UIX.CanvasGroupControl groupPlayProgress = new UIX.CanvasGroupControl();
    public static UIX.CanvasGroupControl groupPlayController = new UIX.CanvasGroupControl();
    public static UIX.CanvasGroupControl groupStageEventBG = new UIX.CanvasGroupControl();
    public static UIX.CanvasGroupControl groupMissionEventStart = new CanvasGroupControl();
    public static UIX.CanvasGroupControl groupMissionEventComplete = new CanvasGroupControl();
    public static UIX.CanvasGroupControl groupMissionWarn = new CanvasGroupControl();
    public static UIX.CanvasGroupControl groupMissionEnemyStronger = new CanvasGroupControl();
    public static UIX.CanvasGroupControl groupMissionDamageEfxHard = new CanvasGroupControl();
    public static UIX.CanvasGroupControl groupMissionDamageEfxSoft = new CanvasGroupControl();
    public static UIX.CanvasGroupControl groupMissionDamageEfxDead = new CanvasGroupControl();
    public static UIX.CanvasGroupControl groupMissionDamageEfxVictory = new CanvasGroupControl();
    public static UIX.CanvasGroupControl groupBattleEventStart = new CanvasGroupControl();
    public static UIX.CanvasGroupControl groupBattleEventEnd = new CanvasGroupControl();
    public static UIX.CanvasGroupControl groupStory = new UIX.CanvasGroupControl();
    public static UIX.CanvasGroupControl groupNotice = new UIX.CanvasGroupControl();

    public static UIX.CanvasGroupControl groupTransition = new UIX.CanvasGroupControl();

    /// <summary>
    /// Index 0 is fully transparent white and index 1 is fully opaque white; only alpha differs.
    /// </summary>
    public static Color[] colorAlpha = new Color[] { new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f) };
    public static Color[] colorMissionRankEfx = new Color[] /* GREEN,BLUE,RED,GOLD */
	{
		new Color(0f,1f,0.125f,1f),
		new Color(0.25f,0.359375f,1f,1f),
		new Color(1f,0f,0f,1f),
		new Color(1f,0.625f,0f,1f)
	};

    /// <summary>
    /// One entry of a list built by the Build methods below. Its fields are filled from account
    /// rows and database lookups at build time.
    /// </summary>
    public class InventorySlot
    {
        /// <summary>
        /// Index into the list the slot was built from: dataItemEquipment, dataItemUsable, or the
        /// current character's dataSkill, depending on which builder made it.
        /// </summary>
        public int RefSlotIndex;
        public int BaseID;
        /// <summary>
        /// Equipment slots get the account item's uid; usable and skill slots get -1.
        /// </summary>
        public int UniqueID;
        public enumType Type;
        /// <summary>
        /// Holds the stack count for usable items and the skill level for skill slots. Equipment
        /// builders leave it at 0.
        /// </summary>
        public int quantity;
        public string desc;
        public string name;
        public Sprite icon;
        public string attribute;
        public bool destroyable;
        /// <summary>
        /// True when the account item's uc is above zero; only the equipment builders set it.
        /// </summary>
        public bool upgradeFlag;

		public enum enumType : int
		{
			nonItem = -1,
			usable = 1,
			valuable = 2,
			equipment = 3,
			CraftItem = 4
		}
    }
    /// <summary>
    /// Lists equipment of one slot type that the given class may use and that no character is
    /// wearing. Each account equipment row is looked up in the database by id and filtered by type,
    /// class and worn uid. It then becomes a slot with an icon, localized name and description, the
    /// destroy flag from database flag 0, and an attribute string.
    /// </summary>
    public static System.Collections.Generic.List<InventorySlot> BuildInventorySlot(DataBaseItemEquipment.Types EquipType, DataBaseCharacter.types classReq)
	{
		// Includes the uids worn by the character being played, so anything equipped by anyone is
		// left out.
		int[] inUseAll = getAllCharEqFx(getCharEqType.HideAll);
		
		List<InventorySlot> result = new List<InventorySlot>();

		LocalizeManager localize = ClientManager.loadLocalize("ItemEquip");

		for (int i = 0; i < (DataManager.dataAccount.dataItemEquipment.Count); i++)
		{
			DataBaseItemEquipment data = DataBase.AccessData<DataBaseItemEquipment>(DataManager.dataAccount.dataItemEquipment[i].id);

			if (data.type == EquipType && checkClassReq(data.requireClass, classReq) && !contain(inUseAll, DataManager.dataAccount.dataItemEquipment[i].uid))
			{
				InventorySlot slot = new InventorySlot();
				
				slot.RefSlotIndex = i;
				slot.BaseID = DataManager.dataAccount.dataItemEquipment[i].id;
				slot.UniqueID = DataManager.dataAccount.dataItemEquipment[i].uid;
				slot.Type = InventorySlot.enumType.equipment;
				slot.icon = ClientManager.getItemIcon(slot.BaseID);
				// The localization key is the id padded to six digits: id 1234 gives
				// "001234>desc".
				slot.desc = localize.getContent(string.Format("{0:000000}>desc", slot.BaseID)).text;
				slot.name = localize.getContent(string.Format("{0:000000}>name", slot.BaseID)).text;
				slot.destroyable = data.getFlagValue(0);
				slot.attribute = GetEquipmentAttributeDescription(data, DataManager.dataAccount.dataItemEquipment[i]);
				slot.upgradeFlag = DataManager.dataAccount.dataItemEquipment[i].uc > 0;
				
				
				result.Add(slot);
			}
		}
		return result;
	}

	/// <summary>
	/// Returns a flat array holding six equipment uids per character, with character i at entries
	/// i*6 through i*6+5. With HideAll_ExceptSelf, the playing character's six entries are skipped
	/// and keep the int default 0. Example: 3 characters and chaPlayingSlot 1 give 18 entries, and
	/// entries 6 to 11 stay 0.
	/// </summary>
	private static int[] getAllCharEqFx(getCharEqType ty)
	{
		int[] result = new int[(DataManager.dataAccount.dataCharacters.Count * 6)];
		
		for (int i = 0; i < (DataManager.dataAccount.dataCharacters.Count); i++)
		{
			getCharEqType getCharEqType = ty;
			int j;
			
			switch (getCharEqType)
			{
			case getCharEqType.HideAll:
				for (j = 0; j < (6); j++)
				{
					result[i * 6 + j] = DataManager.dataAccount.dataCharacters[i].equipmentSet[j];
				}
				break;
			case getCharEqType.HideAll_ExceptSelf:
				if (i != DataManager.dataAccount.chaPlayingSlot)
				{
					for (j = 0; j < (6); j++)
					{
						result[i * 6 + j] = DataManager.dataAccount.dataCharacters[i].equipmentSet[j];
					}
				}
				break;
			}
		}
		return result;
	}


	/// <summary>
	/// Chooses whether getAllCharEqFx includes the character currently being played.
	/// </summary>
	public enum getCharEqType : int
	{
		HideAll = 0,
		HideAll_ExceptSelf
	}
	/// <summary>
	/// Any item passes when classReq is AllClass, and an AllClass item passes for any class.
	/// Otherwise the two classes must be equal.
	/// </summary>
	private static bool checkClassReq(DataBaseCharacter.types requireClass, DataBaseCharacter.types classReq)
	{
		if (classReq == DataBaseCharacter.types.AllClass || requireClass == DataBaseCharacter.types.AllClass) return true;
		return (classReq == requireClass) ? true : false;
	}
	/// <summary>
	/// Builds the full list for one inventory tab. Usable items are listed without filtering.
	/// Equipment lists every item no character is wearing, with no type or class filter. Any other
	/// type logs a warning and returns an empty list.
	/// </summary>
	public static List<InventorySlot> BuildInventorySlot(InventorySlot.enumType Type)
	{
		List<InventorySlot> result = new List<InventorySlot>();

		if (Type == InventorySlot.enumType.usable)
		{
			//메뉴 아이템 이름 출력용
			LocalizeManager localize = ClientManager.loadLocalize("ItemUse");

			// Usable slots carry quan as quantity and UniqueID -1, and get no attribute string or
			// upgrade flag.
			for (int i = 0; i < DataManager.dataAccount.dataItemUsable.Count; i++)
			{
				DataBaseItemUsable data = DataBase.AccessData<DataBaseItemUsable>(DataManager.dataAccount.dataItemUsable[i].id);

				InventorySlot slot = new InventorySlot();
				slot.RefSlotIndex = i;
				slot.BaseID = DataManager.dataAccount.dataItemUsable[i].id;
				slot.UniqueID = -1;
				slot.Type = InventorySlot.enumType.usable;
				slot.icon = ClientManager.getItemIcon(slot.BaseID);
				slot.quantity = DataManager.dataAccount.dataItemUsable[i].quan;
				slot.desc = localize.getContent(string.Format("{0:000000}>desc", slot.BaseID)).text;
				slot.name = localize.getContent(string.Format("{0:000000}>name", slot.BaseID)).text;
				slot.destroyable = data.getFlagValue(0);

				result.Add(slot);
			}
		}
		else if (Type == InventorySlot.enumType.equipment)
		{
			//메뉴 아이템 이름 출력용
			LocalizeManager localize = ClientManager.loadLocalize("ItemEquip");

			//아이템을 착용중인 캐릭터가 있는지 검사 (UniqueID) 
			int[] inUseAll = getAllCharEqFx(getCharEqType.HideAll);
			
			for (int i = 0; i < (DataManager.dataAccount.dataItemEquipment.Count); i++)
			{
				if (!contain(inUseAll, DataManager.dataAccount.dataItemEquipment[i].uid))
				{
				
					DataBaseItemEquipment data = DataBase.AccessData<DataBaseItemEquipment>(DataManager.dataAccount.dataItemEquipment[i].id);
		
					InventorySlot slot = new InventorySlot();
					
					slot.RefSlotIndex = i;
					slot.BaseID = DataManager.dataAccount.dataItemEquipment[i].id;
					slot.UniqueID = DataManager.dataAccount.dataItemEquipment[i].uid;
					slot.Type = InventorySlot.enumType.equipment;
					slot.icon = ClientManager.getItemIcon(slot.BaseID);
					slot.desc = localize.getContent(string.Format("{0:000000}>desc", slot.BaseID)).text;
					slot.name = localize.getContent(string.Format("{0:000000}>name", slot.BaseID)).text;
					slot.destroyable = data.getFlagValue(0);
					slot.attribute = GetEquipmentAttributeDescription(data, DataManager.dataAccount.dataItemEquipment[i]);
					slot.upgradeFlag = DataManager.dataAccount.dataItemEquipment[i].uc > 0;

					result.Add(slot);
				}
			}
		}
		else
		{
			Debug.LogWarning("wrong function");
		}

		return result;
	}
    /// <summary>
    /// Lists the current character's skill entries whose id appears in skillSet, in dataSkill
    /// order. The base skill number is the id divided by 10000 using integer division: id 120305
    /// gives 12. That number picks the icon and the keys "000012&gt;name" and "000012&gt;desc".
    /// Slots are marked nonItem with UniqueID -1, and quantity holds the skill level.
    /// </summary>
    private static List<InventorySlot> BuildInventorySlotSkill(int[] skillSet)
    {
        List<InventorySlot> result = new List<InventorySlot>();

        LocalizeManager localize = ClientManager.loadLocalize("Skill");

        DataStateCharacter currentChacter = DataManager.dataAccount.getCurrentCharacter();

        for (int i = 0; i < currentChacter.dataSkill.Count; i++)
        {
            if (contain(skillSet, currentChacter.dataSkill[i].id))
            {
                InventorySlot slot = new InventorySlot();

                slot.RefSlotIndex = i;
                slot.BaseID = currentChacter.dataSkill[i].id;
                slot.UniqueID = -1;
                slot.Type = InventorySlot.enumType.nonItem;
                slot.icon = ClientManager.getSkillIcon(slot.BaseID / 10000);
                slot.quantity = currentChacter.dataSkill[i].lv;
                slot.desc = localize.getContent(string.Format("{0:000000}>desc", Mathf.FloorToInt((float)(slot.BaseID / 10000)))).text;
                slot.name = localize.getContent(string.Format("{0:000000}>name", Mathf.FloorToInt((float)(slot.BaseID / 10000)))).text;

                result.Add(slot);
            }
        }

        return result;
    }

    /// <summary>
    /// Linear scan that stops at the first match; an empty array gives false.
    /// </summary>
    private static bool contain(int[] intArray, int find)
    {
        bool result = false;
        for (int i = 0; i < intArray.Length; i++)
        {
            if (intArray[i] == find)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// The three public skill builders differ only in the id list they pass. The active and passive
    /// lists depend on the current character's classType; the mercenary list does not.
    /// </summary>
    public static System.Collections.Generic.List<InventorySlot> BuildInventorySlotSkillActive()
    {
        return BuildInventorySlotSkill(DataBaseCharacter.getSkillActiveList(DataManager.dataAccount.getCurrentCharacter().classType));
    }

    public static System.Collections.Generic.List<InventorySlot> BuildInventorySlotSkillPassive()
    {
        return BuildInventorySlotSkill(DataBaseCharacter.getSkillPassiveList(DataManager.dataAccount.getCurrentCharacter().classType));
    }
    public static System.Collections.Generic.List<InventorySlot> BuildInventorySlotSkillMercenary()
    {
        return BuildInventorySlotSkill(DataBaseCharacter.getMercenarySkillPassiveList());
    }

    /// <summary>
    /// Lists equipment whose database flag 2 is set, in one category, leaving out items worn by
    /// other characters but keeping those worn by the character being played. Weapon matches type
    /// values below 50, and Equipment matches 50 through 70 inclusive. Accessory matches Talisman,
    /// Amulet or Ring. Any other group matches nothing, so the list comes back empty.
    /// </summary>
    public static System.Collections.Generic.List<InventorySlot> BuildInventorySlotUpgrade(ConfigUpgrade.CategoryGroup CategoryGroup)
	{
		List<InventorySlot> result = new List<InventorySlot>();

		//메뉴 아이템 이름 출력용
		LocalizeManager localize = ClientManager.loadLocalize("ItemEquip");
		
		// Holds the uids worn by every character except chaPlayingSlot.
		int[] inUseAll_ExceptSelf = getAllCharEqFx(getCharEqType.HideAll_ExceptSelf);
		
		for (int i = 0; i < (DataManager.dataAccount.dataItemEquipment.Count); i++)
		{
			DataBaseItemEquipment data = DataBase.AccessData<DataBaseItemEquipment>(DataManager.dataAccount.dataItemEquipment[i].id);
			if (!contain(inUseAll_ExceptSelf, DataManager.dataAccount.dataItemEquipment[i].uid) && data.getFlagValue(2))
			{
				//장비 가지고오기
				bool isMatched = false;
				if (CategoryGroup == ConfigUpgrade.CategoryGroup.Weapon)
				{
					// Type value 49 counts as Weapon, while 50 and 70 both count as Equipment.
					isMatched = ((int)data.type < 50) ? true : false;
				}
				else if (CategoryGroup == ConfigUpgrade.CategoryGroup.Equipment)
				{
					isMatched = (((int)data.type >= 50) && ((int)data.type <= 70)) ? true : false;
				}
				else if (CategoryGroup == ConfigUpgrade.CategoryGroup.Accessory)
				{
					isMatched = ((data.type == DataBaseItemEquipment.Types.Talisman || data.type == DataBaseItemEquipment.Types.Amulet) || data.type == DataBaseItemEquipment.Types.Ring) ? true : false;
				}
				
				if (isMatched)
				{
					InventorySlot slot = new InventorySlot();
					
					slot.RefSlotIndex = i;
					slot.BaseID = DataManager.dataAccount.dataItemEquipment[i].id;
					slot.UniqueID = DataManager.dataAccount.dataItemEquipment[i].uid;
					slot.Type = InventorySlot.enumType.equipment;
					slot.icon = ClientManager.getItemIcon(slot.BaseID);
					slot.desc = localize.getContent(string.Format("{0:000000}>desc", slot.BaseID)).text;
					slot.name = localize.getContent(string.Format("{0:000000}>name", slot.BaseID)).text;
					slot.destroyable = data.getFlagValue(0);
					slot.attribute = GetEquipmentAttributeDescription(data, DataManager.dataAccount.dataItemEquipment[i]);
					slot.upgradeFlag = DataManager.dataAccount.dataItemEquipment[i].uc > 0;
					
					result.Add(slot);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Builds a rich-text line: the effect strings joined by ", " inside size 22, then a green span
	/// listing the nonzero upgrade bonuses in the order HP, Atk, Def, Cri. Example: effects "A" and
	/// "B", uc 1, up {0, 5, 0, 2} give "&lt;size=22&gt;A, B  &lt;color=#44ff44ff&gt;+Atk 5, +Cri
	/// 2&lt;/color&gt;&lt;/size&gt;". When uc is 0 the green span is still written but empty. When
	/// uc &gt; 0, up needs at least four entries.
	/// </summary>
	private static string GetEquipmentAttributeDescription(DataBaseItemEquipment equipmentData, DataStateItemEquipment equipmentState)
	{
		StringBuilder Addition = new StringBuilder(50);
		Addition.Append("<size=22>");
		
		StringBuilder Addition_S = new StringBuilder(50);
		Addition_S.Append("  <color=#44ff44ff>");
		
		for (int i = 0; i < equipmentData.effect.Count; i++)
		{
			Addition.Append(equipmentData.effect[i].getAttribteString());
			if (i < equipmentData.effect.Count - 1)
			{
				Addition.Append(", ");
			}
		}
		
		// Counts the bonuses written so far, so ", " goes only between entries and never before
		// the first.
		int Comma = 0;
		if (equipmentState.uc > 0)
		{
			for (int i = 0; i < 4; i++)
			{
				if (equipmentState.up[i] != 0)
				{
					if (Comma > 0)
					{
						Addition_S.Append(", ");
					}
					
					switch (i)
					{
					case 0:
						Addition_S.Append("+HP ").Append(equipmentState.up[0]);
						break;

					case 1:
						Addition_S.Append("+Atk ").Append(equipmentState.up[1]);
						break;

					case 2:
						Addition_S.Append("+Def ").Append(equipmentState.up[2]);
						break;

					case 3:
						Addition_S.Append("+Cri ").Append(equipmentState.up[3]);
						break;
					}
					
					Comma+=1;
				}
			}
		}
		
		Addition_S.Append("</color>");
		
		Addition.Append(Addition_S.ToString()).Append("</size>");
		
		return Addition.ToString();
	}
    /// <summary>
    /// Fades a CanvasGroup toward a target: fade.x is the current position in 0..1 and fade.y is
    /// the target. initial, reset and show jump straight to their end state. toggle only sets the
    /// target, and update must then run every frame to move fade.x, set alpha and switch the active
    /// state.
    /// </summary>
    public class CanvasGroupControl
    {
        CanvasGroup canvasGroup_;
        public RectTransform canvasRect;
        public bool enabled;
        public Vector2 fade = Vector2.zero;
        /// <summary>
        /// initial and reset set this to 0; otherwise callers manage it.
        /// </summary>
        public int tab;

        /// <summary>
        /// Setting this also caches the RectTransform. The value must not be null, since
        /// GetComponent is called on it.
        /// </summary>
        public CanvasGroup canvasGroup
        {
            set { canvasGroup_ = value; canvasRect = value.GetComponent<RectTransform>(); }
            get { return canvasGroup_; }
        }

        /// <summary>
        /// Snaps both fade values, alpha and the active state to newEnabled with no transition, and
        /// clears tab.
        /// </summary>
        public void initial(CanvasGroup newCanvasGroup, bool newEnabled)
        {
            canvasGroup = newCanvasGroup;
            enabled = newEnabled;
            tab = 0;

            if (enabled)
            {
                fade = Vector2.one;
                canvasGroup.alpha = 1;
                canvasGroup.gameObject.SetActive(true);
            }
            else
            {
                fade = Vector2.zero;
                canvasGroup.alpha = 0;
                canvasGroup.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Flips only the target; alpha changes over the following update calls.
        /// </summary>
        public void toggle()
        {
            toggle(!enabled);
        }
        public void toggle(bool value)
        {
            enabled = value;
            fade.y = !enabled ? 0f : 1f;
        }

        /// <summary>
        /// Unlike initial, this works without a CanvasGroup: the state fields are cleared even when
        /// none has been set.
        /// </summary>
        public void reset()
        {
            enabled = false;
            fade = Vector2.zero;
            tab = 0;

            if (canvasGroup != null)
            {
                canvasGroup.alpha = 0;
                canvasGroup.gameObject.SetActive(false);
            }
        }

        public void show()
        {
            enabled = true;
            fade = Vector2.one;

            if (canvasGroup != null)
            {
                canvasGroup.alpha = 1;
                canvasGroup.gameObject.SetActive(true);
            }
        }


        /// <summary>
        /// At the default speed of 3.2 per second, a full 0 to 1 fade takes 1 / 3.2 = 0.3125 s of
        /// scaled time.
        /// </summary>
        public void update(AnimationCurve panelSlideCurve)
        {
            update(panelSlideCurve, 3.2f, Time.deltaTime);
        }
        public void update(AnimationCurve panelSlideCurve, float speed)
        {
            update(panelSlideCurve, speed, Time.deltaTime);
        }
        /// <summary>
        /// Each call moves fade.x by time * speed toward fade.y and clamps it to 0..1; at speed 3.2
        /// and time 0.02 one step is 0.064. Alpha is the curve evaluated at fade.x, so the curve
        /// shapes the fade. The CanvasGroup must be set before this runs.
        /// </summary>
        public void update(AnimationCurve panelSlideCurve, float speed, float time)
        {
            if (fade.x != fade.y)
            {
                // fading logic
                fade.x += time * speed * (fade.x < fade.y ? 1 : -1);
                fade.x = Mathf.Clamp01(fade.x);
                canvasGroup.alpha = panelSlideCurve.Evaluate(fade.x);
            }
            
            // The object is deactivated only once it is both disabled and fully transparent, so a
            // fade-out stays visible until it ends. Any other state reactivates the object, which
            // lets toggle(true) bring back a hidden panel.
            if (canvasGroup.alpha <= 0f && !enabled)
            {
                if (canvasGroup.gameObject.activeSelf)
                {
                    canvasGroup.gameObject.SetActive(false);
                }
            }
            else
            {
                if (!canvasGroup.gameObject.activeSelf)
                {
                    canvasGroup.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Uses the same fade scheme as CanvasGroupControl, but drives an Image's color alpha directly,
    /// scaled by the alpha the image had when initial ran.
    /// </summary>
    public class ButtonControl
    {
        UnityEngine.UI.Image image_;
        RectTransform imageRect;
        public bool enabled;
        public Vector2 fade = Vector2.zero;
        Color color = Color.white;
        Color[] colorBlend = new Color[] { Color.white, Color.clear };
        float colorAlphaMax = 1f;

        public UnityEngine.UI.Image image
        {
            set { image_ = value; imageRect = value.GetComponent<RectTransform>(); }
            get { return image_; }
        }

        /// <summary>
        /// Reads enabled as it stands instead of taking it as an argument, so set enabled before
        /// calling to start visible. image.color is not changed; its original color, alpha
        /// included, becomes the base.
        /// </summary>
        public void initial(UnityEngine.UI.Image newImage)
        {
            image = newImage;
            color = newImage.color;
            // Later alpha is fade.x times this value: an image that started at alpha 0.5 fades
            // between 0 and 0.5.
            colorAlphaMax = color.a;

            if (enabled)
            {
                fade = Vector2.one;
                image.gameObject.SetActive(true);
            }
            else
            {
                fade = Vector2.zero;
                image.gameObject.SetActive(false);
            }
        }

        public void toggle()
        {
            enabled = !enabled;
            fade.y = !enabled ? 0f : 1f;
        }
        public void toggle(bool value)
        {
            enabled = value;
            fade.y = !enabled ? 0f : 1f;
        }

        /// <summary>
        /// colorAlphaMax is left unchanged, so a later fade-in returns to the original alpha.
        /// </summary>
        public void reset()
        {
            enabled = false;
            fade = Vector2.zero;

            if (image != null)
            {
                color.a = 0;
                image.color = color;
                image.gameObject.SetActive(false);
            }
        }

        public void update(AnimationCurve panelSlideCurve)
        {
            update(panelSlideCurve, 3.2f);
        }
        public void update(AnimationCurve panelSlideCurve, float speed)
        {
            if (fade.x != fade.y)
            {
                // fading logic
                fade.x += Time.deltaTime * speed * (fade.x < fade.y ? 1 : -1);
                fade.x = Mathf.Clamp01(fade.x);
                // With fade.x 0.5 and colorAlphaMax 0.8, alpha becomes 0.4.
                color.a = fade.x * colorAlphaMax;
                image.color = color;
            }

            // Uses the same deactivation rule as CanvasGroupControl.update, tested on color.a
            // instead of CanvasGroup alpha.
            if (color.a <= 0f && !enabled)
            {
                if (image.gameObject.activeSelf)
                {
                    image.gameObject.SetActive(false);
                }
            }
            else
            {
                if (!image.gameObject.activeSelf)
                {
                    image.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Turns scaled deltaTime back into elapsed real time by dividing by timeScale, so the fade
        /// keeps its pace when the game is slowed: deltaTime 0.01 at timeScale 0.5 gives 0.02. When
        /// timeScale is 0 the whole method is skipped, so nothing fades or changes active state.
        /// </summary>
        public void updateIgnoreScaleTime(AnimationCurve panelSlideCurve, float speed)
        {
            if(Time.timeScale > 0f)
            {
                if (fade.x != fade.y)
                {
                    float deltaTime = Time.deltaTime * (1f / Time.timeScale);

                    fade.x += deltaTime * speed * (fade.x < fade.y ? 1 : -1);
                    fade.x = Mathf.Clamp01(fade.x);
                    // Alpha here is fade.x itself, not scaled by colorAlphaMax as it is in update.
                    color.a = fade.x;
                    image.color = color;
                }

                if (color.a <= 0f && !enabled)
                {
                    if (image.gameObject.activeSelf)
                    {
                        image.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (!image.gameObject.activeSelf)
                    {
                        image.gameObject.SetActive(true);
                    }
                }
            }
        }
    }
}
