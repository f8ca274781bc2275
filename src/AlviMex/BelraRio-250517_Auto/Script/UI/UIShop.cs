/*
 * Runs a shop screen with four parts: a scrolling product list, a detail panel for the chosen
 * product, a browser for the items inside a bundle, and a checkout step. shopTabInitialize points
 * uiProductList_Object at one of the PremiumShop product lists and calls uiProductListInitialize,
 * which sizes the scroll content. Every frame, uiProductListUpdate binds pooled row objects to the
 * product indices that are visible and returns rows that scroll out of view to a queue. Clicking a
 * row routes its index to shopListSelect, which toggles uiProductListData.selectedIndex and fills
 * the detail panel through shopContentInitialize; that call also picks shopCheckoutMethod and
 * records isBoosterID. shopBuy leads to shopCheckoutOpen, which either starts a store purchase at
 * once or fades in a confirm group whose shopCheckoutConfirm sends the network request; the static
 * main set in Awake must exist before any list is cleared, because the nested list data returns
 * rows through it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

public class UIShop : MonoBehaviour
{
    /// <summary>
    /// Holds the state of the list currently shown: row geometry, which rows are bound to which
    /// product indices, the click action and the selection. uiProductListInitialize replaces the
    /// whole object on each tab change, so the selection also resets to -1 then.
    /// </summary>
    private class UIProductListData
    {
        /// <summary>
        /// uiProductListUpdate does nothing while this is false; only uiProductListInitialize sets
        /// it true, and Clear sets it back to false.
        /// </summary>
        public bool ready;
        public UIScrollArea scrollArea;
        /// <summary>
        /// Row height and gap in content units; row i starts i * (listHeight + listPadding) below
        /// the top of the content, and both placement and the visibility test use that same offset.
        /// </summary>
        public float listHeight;
        public float listPadding;
        /// <summary>
        /// Used only to compute the content height in uiProductListInitialize; the update loop
        /// counts uiProductList_Object directly.
        /// </summary>
        public int contentRowTotal;
        /// <summary>
        /// Maps a product index to the pooled row now showing it; a pooled row sits either in this
        /// dictionary or in UIShop.uiProductListQueue, and the code moves it between the two.
        /// </summary>
        public Dictionary<int, UIElementCollector> listActive; // Active Lists
        public UnityAction<object> action;
        /// <summary>
        /// Product index of the highlighted row, or -1 when nothing is selected; shopListSelect
        /// toggles it and the detail, bundle and checkout code index uiProductList_Object with it.
        /// </summary>
        public int selectedIndex;

        public UIProductListData()
        {
            // These defaults of 1 are overwritten by uiProductListInitialize before ready is set.
            listHeight = 1;
            listPadding = 1;
            contentRowTotal = 1;
            listActive = new Dictionary<int, UIElementCollector>();
            selectedIndex = -1;
        }

        /// <summary>
        /// Hides every bound row and hands it back to the owner's pool through the static
        /// UIShop.main, so Awake must already have run; it also shrinks the content to 1x1 and
        /// refreshes the scrollbar when a scroll area is set.
        /// </summary>
        public void Clear()
        {
            ready = false;
            if (scrollArea != null)
            {
                scrollArea.contentRect.sizeDelta = Vector2.one;
                scrollArea.updateScrollbar();
            }
            foreach (KeyValuePair<int, UIElementCollector> list in listActive)
            {
                list.Value.gameObject.SetActive(false);
                UIShop.main.uiProductListQueue.Enqueue(list.Value);
            }
            listActive.Clear();
            listActive = new Dictionary<int, UIElementCollector>();
        }

        /// <summary>
        /// Releases the single row bound to index back to the pool; it does nothing if that index
        /// has no row.
        /// </summary>
        public void ClearList(int index)
        {
            if (listActive.ContainsKey(index))
            {
                listActive[index].gameObject.SetActive(false);
                UIShop.main.uiProductListQueue.Enqueue(listActive[index]);
                listActive.Remove(index);
            }
        }
    }
    /// <summary>
    /// Set in Awake to the instance that woke most recently; the nested UIProductListData depends
    /// on it to reach the pool.
    /// </summary>
    public static UIShop main;
    private UIProductListData uiProductListData = new UIProductListData();
    public UIElementCollector uiProductListTemplate;
    /// <summary>
    /// Pool of hidden rows. Start fills it with ten; uiProductListUpdate takes rows from it and
    /// adds a new instance when it is empty, and rows come back when they scroll out of view or the
    /// list is cleared.
    /// </summary>
    private Queue<UIElementCollector> uiProductListQueue = new Queue<UIElementCollector>();
    /// <summary>
    /// Product list of the current tab, assigned from PremiumShop lists in shopTabInitialize; the
    /// keys of listActive, selectedIndex and each row's button value are all indices into this
    /// list.
    /// </summary>
    private List<PremiumShop.product> uiProductList_Object = new List<PremiumShop.product>();

    public RectTransform nodeShop;
    public RectTransform nodeCheckout;

    public AnimationCurve tabGroup_FadeCurve = new AnimationCurve();
    public  CanvasGroup     shopShareContentGroup;      // Active Tab Ui Information
    public  CanvasGroup[]   shopTabContentGroup;        //
    public  UIScrollArea[]  shopScrollArea;             // Numbers Designate Each Tab
    public  Text[]          shopContentTexts;
    public  Image[]         shopContentImages;
    public  Sprite[]        shopContentSprites;
    public  GameObject[]    shopContentObject; // (0. Contents, 1. ContentSelectGuard, 2. Price1, 3. PriceSale1, 4. Price2, 5. PriceSale2, 6. Price3, 7. NEW,      8. HOT,           9. BuyNow)
    /// <summary>
    /// Item id of the selected booster, or -1. shopContentInitialize sets it for use items whose id
    /// is at least 100 and below 100000, and shopCheckoutOpen checks it against the boosters the
    /// character already owns.
    /// </summary>
    private int             isBoosterID = -1;

    public  Text[]          shopBundleText;
    public  Image[]         shopBundleImage;
    public  GameObject[]    shopBundleObject; // (0. BundlePreview, 1. Button Objects, 2. ButtonLeft, 3. ButtonRight)
    /// <summary>
    /// Position inside the selected bundle's item list; shopBundleContentSelect wraps it around at
    /// both ends.
    /// </summary>
    private int             shopBundleItemSelectedIndex;

    /// InApp = 0; Currency = 1; Beru = 2;
    public  int             shopCheckoutMethod;
    public  CanvasGroup     shopCheckoutGroup;
    /// <summary>
    /// Fade control for the checkout confirm group; Start initialises it, shopUpdate advances it
    /// every frame, and shopCheckoutOpen and shopCheckoutClose toggle it.
    /// </summary>
    private UIX.CanvasGroupControl shopCheckoutGroupControl = new UIX.CanvasGroupControl();
    public  Image[]         shopCheckoutImage;
    public  Text[]          shopCheckoutText;
    public  GameObject[]    shopCheckoutObjects; // (0. Currency Description, 1. Beru Description)
    /// <summary>
    /// The store name, product type and key captured by shopCheckoutOpen and sent later by
    /// shopCheckoutConfirm; they keep their last values until the next open.
    /// </summary>
    private string          shopCheckoutStoreName = "currency";
    private PremiumShop.product.type shopCheckoutProductType = PremiumShop.product.type.Item;
    private string          shopCheckoutAccessKey = string.Empty;

    /// <summary>
    /// Publishes this instance as UIShop.main before any Start or Update code can reach it through
    /// the nested list data.
    /// </summary>
    void Awake()
    {
        main = this;

    }

    /// <summary>
    /// Hides the template so it never shows as a row, then prebuilds ten unparented clones. They
    /// get their parent in uiProductListInitialize when a list is first shown; the queue built by
    /// the field initializer is replaced here.
    /// </summary>
    void Start()
    {
        uiProductListTemplate.gameObject.SetActive(false);
        uiProductListQueue = new Queue<UIElementCollector>();
        for (int i = 0; i < 10; ++i)
        {
            GameObject gobj = Instantiate(uiProductListTemplate.gameObject);
            gobj.name = "ShopProductPool";
            uiProductListQueue.Enqueue(gobj.GetComponent<UIElementCollector>());
        }
        // Hooks the checkout CanvasGroup to its fade control with false as the initial flag,
        // before shopUpdate starts advancing it each frame.
        shopCheckoutGroupControl.initial(shopCheckoutGroup, false);
    }
	
	/// <summary>
	/// Re-runs the list virtualisation every frame so rows follow scrolling; already-bound visible
	/// rows are skipped, so a frame with no scroll change only walks the index loop. Then it
	/// advances the checkout fade.
	/// </summary>
	void Update()
    {
        uiProductListUpdate();
        shopUpdate();
    }

    /// <summary>
    /// Rebuilds the list for the current uiProductList_Object, which the caller must assign first.
    /// It releases the old rows, stores the geometry and click action, optionally scrolls to the
    /// top, sizes the content, moves every pooled row under the new content, and binds the visible
    /// rows at once instead of waiting for the next Update.
    /// </summary>
    private void uiProductListInitialize(UIScrollArea scrollArea, UnityAction<object> action, float listHeight, float listPadding, bool resetScroll)
    {
        // Clear must run before the object is replaced; otherwise rows bound to the old list would
        // stay active and never return to the queue.
        uiProductListData.Clear();
        uiProductListData = new UIProductListData();
        uiProductListData.listHeight = listHeight;
        uiProductListData.listPadding = listPadding;
        uiProductListData.action = action;
        uiProductListData.contentRowTotal = uiProductList_Object.Count;
        uiProductListData.scrollArea = scrollArea;
        if (resetScroll)
        {
            uiProductListData.scrollArea.contentRect.anchoredPosition = Vector2.zero;
        }
        // Content height is rows * height + (rows - 1) * padding; for example, 10 products at 125
        // and 5 give 1250 + 45 = 1295. With no products the result is minus one padding.
        uiProductListData.scrollArea.contentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
            uiProductListData.contentRowTotal * uiProductListData.listHeight + (uiProductListData.contentRowTotal - 1) * uiProductListData.listPadding);
        // This also catches the rows that Clear just enqueued, so every idle row ends up under the
        // new content and hidden.
        foreach (UIElementCollector e in uiProductListQueue)
        {
            e.gameObject.transform.SetParent(uiProductListData.scrollArea.contentRect);
            e.gameObject.SetActive(false);
        }
        uiProductListData.ready = true;
        uiProductListUpdate();
    }

    private void uiProductListUpdate()
    {
        uiProductListUpdate(false);
    }

    /// <summary>
    /// Walks every product index and tests whether its row span overlaps the view. The content's
    /// anchored y is the scroll offset, and a row at top offset h is visible when offset &lt; h +
    /// listHeight and offset + viewHeight &gt; h. With height 125, gap 5, view 400 and offset 300,
    /// row 1 (130..255) fails, rows 2 to 5 pass (row 5 starts at 650 &lt; 700), and row 6 at 780
    /// fails.
    /// </summary>
    private void uiProductListUpdate(bool forceUpdate)
    {
        // Exits before ready is set, when no scroll area is set, or while the scroll area is
        // inactive; in each case the bound rows stay as they were until the list is visible again.
        if (!uiProductListData.ready)
            return;
        if (uiProductListData.scrollArea == null)
            return;
        if (!uiProductListData.scrollArea.gameObject.activeInHierarchy)
            return;

        int index = 0;
        bool is_visible = false;
        Vector2 visable_area_size = uiProductListData.scrollArea.viewRect.sizeDelta;
        float visable_height = visable_area_size.y;
        float height = 0;
        bool is_active_object = false;

        // Scratch arrays shared by all rows in this pass; each row resets them before filling
        // them, so no values carry over between products.
        bool[] productPriceGroup = new bool[3];     // Product Price Group Availability
        float[] productPrice = new float[3];        // Product Price
        float[] productSale = new float[3];         // Product Sale Price
        int uiProductListCount = uiProductList_Object.Count;
        for (int i = 0; i < uiProductListCount; ++i)
        {
            index = i;
            height = index * (uiProductListData.listHeight + uiProductListData.listPadding);

            is_visible = (uiProductListData.scrollArea.contentRect.anchoredPosition.y < height + uiProductListData.listHeight &&
                            uiProductListData.scrollArea.contentRect.anchoredPosition.y + visable_height > height);
            if (is_visible)
            {
                is_active_object = uiProductListData.listActive.ContainsKey(i);
                // A row that is already bound is rebound only when forceUpdate is true; the
                // parameterless overload always passes false.
                if (!is_active_object || forceUpdate) // Update Condition
                {
                    UIElementCollector uiElement = null;
                    if (is_active_object)
                    {
                        uiElement = uiProductListData.listActive[i];
                    }
                    else
                    {
                        // When the pool is empty, a new clone is parented straight to the content
                        // and enqueued, so the Dequeue below always finds a row.
                        if (uiProductListQueue.Count == 0)
                        {
                            GameObject gobj = Instantiate(uiProductListTemplate.gameObject);
                            gobj.name = "ShopProductPool";
                            gobj.transform.SetParent(uiProductListData.scrollArea.contentRect);
                            uiProductListQueue.Enqueue(gobj.GetComponent<UIElementCollector>());
                        }
                        uiElement = uiProductListQueue.Dequeue();
                    }
                    uiElement.uiRectTransform.localScale = Vector3.one;
                    // Places the row at x 5 and at a negative y equal to its top offset, because
                    // the content grows downward; this matches the offset used in the visibility
                    // test.
                    uiElement.uiRectTransform.anchoredPosition = new Vector2(5, -(i * (uiProductListData.listHeight + uiProductListData.listPadding)));

                    PremiumShop.productLabel.labelType listLabelType = PremiumShop.productLabel.labelType.None;

                    // A sale of -1 means no sale, since every sale check below needs a value above
                    // zero.
                    productPriceGroup[0] = false;    /**/ productPrice[0] =  0;   /**/ productSale[0] = -1;
                    productPriceGroup[1] = false;    /**/ productPrice[1] =  0;   /**/ productSale[1] = -1;
                    productPriceGroup[2] = false;    /**/ productPrice[2] =  0;   /**/ productSale[2] = -1;
                    // The currency code shown with the real-money price; it changes only when
                    // store metadata exists for an item.
                    string localizeCode = "USD"; // minor wrong in tag currency

                    // Item products are looked up by key in PremiumShop.allItem with a linear
                    // scan, and any other type is looked up in PremiumShop.allBundle. If no entry
                    // matches, the price groups stay false and the label stays None, while the
                    // row's name and icon keep whatever the row showed last.
                    if (uiProductList_Object[index].Type == PremiumShop.product.type.Item)
                    {
                        PremiumShop.item productItem = null;
                        for (int j = 0; j < PremiumShop.allItem.data.Count; ++j)
                        {
                            if (PremiumShop.allItem.data[j].key == uiProductList_Object[index].key)
                            {
                                productItem = PremiumShop.allItem.data[j];
                                break;
                            }
                        }
                        if (productItem != null)
                        {
                            // Store Meta Exist
                            if (StoreManager.storeMetaData.ContainsKey(productItem.key))
                            {
                                // With store metadata, the real-money price is the store's
                                // localizedPrice converted to float, together with its ISO code.
                                // Without it, val[3] is read as hundredths, so 499 shows as 4.99.
                                productPrice[0] = System.Convert.ToSingle(StoreManager.storeMetaData[productItem.key].localizedPrice);
                                localizeCode = StoreManager.storeMetaData[productItem.key].isoCurrencyCode;
                            }
                            else
                            {
                                productPrice[0] = productItem.val[3] * 0.01f;
                            }
                            // val[4] and val[5] are whole amounts for checkout methods 1 and 2 and
                            // are not scaled.
                            productPrice[1] = productItem.val[4];
                            productPrice[2] = productItem.val[5];

                            // Store Meta Exist, Then Deny Sale When Exist
                            if (StoreManager.storeMetaData.ContainsKey(productItem.key))
                            {
                                // A store-priced item never shows a real-money sale, because a
                                // sale of zero fails the check above zero.
                                productSale[0] = 0;
                            }
                            else
                            {
                                productSale[0] = productItem.sale[0] * 0.01f;
                            }
                            productSale[1] = productItem.sale[1];
                            productSale[2] = productItem.sale[2];

                            // Check Group
                            productPriceGroup[0] = productItem.val[3] > 0;
                            // The real-money group depends on val[3] being positive, even when the
                            // shown price comes from store metadata. When it applies, both other
                            // groups are hidden; otherwise each of them shows only when its amount
                            // is above zero.
                            if (productPriceGroup[0])
                            {
                                productPriceGroup[1] = productPriceGroup[2] = false;
                            }
                            else
                            {
                                productPriceGroup[1] = productItem.val[4] > 0;
                                productPriceGroup[2] = productItem.val[5] > 0;
                            }

                            // val[0] picks where the name and icon come from. For currency
                            // packages (0), val[1] picks the package kind and val[2] is the
                            // amount; "{0:#,###}" turns 12000 into "12,000" and turns 0 into an
                            // empty string.
                            if (productItem.val[0] == 0)
                            {
                                // 900000~900099 : TokenCharge, 900100~900199 : BeruCharge
                                if (productItem.val[1] >= 900000 && productItem.val[1] < 900099)
                                {
                                    if (StoreManager.storeMetaData.ContainsKey(productItem.key))
                                    {
                                        // Uses the store's title with one fixed suffix removed and
                                        // the surrounding whitespace trimmed.
                                        uiElement.uiText[0].text = StoreManager.storeMetaData[productItem.key].localizedTitle.Replace("(Blast Breaker Mobile)", string.Empty).Trim();
                                    }
                                    else
                                    {
                                        uiElement.uiText[0].text = "Token Package (" + string.Format("{0:#,###}", productItem.val[2]) + ")";
                                    }
                                    uiElement.uiImage[1].sprite = ClientManager.getItemIcon(productItem.val[1]);
                                }
                                else if (productItem.val[1] >= 900100 && productItem.val[1] < 900199)
                                {
                                    uiElement.uiText[0].text = "Beru Package (" + string.Format("{0:#,###}", productItem.val[2]) + ")";
                                    uiElement.uiImage[1].sprite = ClientManager.getItemIcon(productItem.val[1]);
                                }
                            }
                            // 1 : Item, 2 : Use, 3 : Value
                            else if (productItem.val[0] == 1)
                            {
                                LocalizeManager local = ClientManager.loadLocalize("ItemEquip");
                                // Localisation keys pad the id to six digits, so id 42 looks up
                                // "000042>name".
                                uiElement.uiText[0].text = local.getContent(string.Format("{0:000000}>name", productItem.val[1])).text;
                                uiElement.uiImage[1].sprite = ClientManager.getItemIcon(productItem.val[1]);
                            }
                            else if (productItem.val[0] == 2)
                            {
                                // Use-category ids below 100000 are named from the "ItemUse" table
                                // and ids from 100000 to 199999 from "ItemValue"; for higher ids,
                                // neither branch sets a name or icon.
                                if (productItem.val[1] < 100000)
                                {
                                    LocalizeManager local = ClientManager.loadLocalize("ItemUse");
                                    uiElement.uiText[0].text = local.getContent(string.Format("{0:000000}>name", productItem.val[1])).text + " x" + string.Format("{0:#,###}", productItem.val[2]);
                                    uiElement.uiImage[1].sprite = ClientManager.getItemIcon(productItem.val[1]);
                                }
                                else if (productItem.val[1] < 200000)
                                {
                                    LocalizeManager local = ClientManager.loadLocalize("ItemValue");
                                    uiElement.uiText[0].text = local.getContent(string.Format("{0:000000}>name", productItem.val[1])).text + " x" + string.Format("{0:#,###}", productItem.val[2]);
                                    uiElement.uiImage[1].sprite = ClientManager.getItemIcon(productItem.val[1]);
                                }
                            }

                            // Set Label Type
                            listLabelType = productItem.label;
                        }
                    }
                    else
                    {
                        PremiumShop.bundle productBundle = null;
                        for (int j = 0; j < PremiumShop.allBundle.data.Count; ++j)
                        {
                            if (PremiumShop.allBundle.data[j].key == uiProductList_Object[index].key)
                            {
                                productBundle = PremiumShop.allBundle.data[j];
                                break;
                            }
                        }
                        if (productBundle != null)
                        {
                            // Bundle price[0] is in hundredths like item val[3]. Bundles never
                            // consult store metadata, so their currency code stays at the default.
                            productPrice[0] = productBundle.price[0] * 0.01f;
                            productPrice[1] = productBundle.price[1];
                            productPrice[2] = productBundle.price[2];

                            productSale[0] = productBundle.sale[0] * 0.01f;
                            productSale[1] = productBundle.sale[1];
                            productSale[2] = productBundle.sale[2];

                            // Check Group
                            productPriceGroup[0] = productBundle.price[0] > 0;
                            if (productPriceGroup[0])
                            {
                                productPriceGroup[1] = productPriceGroup[2] = false;
                            }
                            else
                            {
                                productPriceGroup[1] = productBundle.price[1] > 0;
                                productPriceGroup[2] = productBundle.price[2] > 0;
                            }

                            // Get Description 
                            uiElement.uiText[0].text = productBundle.desc[0];
                            // The bundle icon is sprite 3 when lobby mode tab 4 is 2 and sprite 2
                            // in every other case.
                            uiElement.uiImage[1].sprite = shopContentSprites[(UILobby.modeTabs[4] == 2) ? 3 : 2];
                            // Set Label Type
                            listLabelType = productBundle.label;
                        }
                    }

                    {
                        // Each price group toggles its own object (0, 2 and 4), and groups 0 and 1
                        // also toggle their sale object (1 and 3). The discount is ceil((1 - sale
                        // / price) * 100); for example, 4.99 on sale at 2.99 gives 40.08, which
                        // shows as "-41%".
                        if (productPriceGroup[0])
                        {
                            uiElement.uiText[1].text = "PRICE (" + localizeCode + ")";
                            // Real-money amounts keep up to two decimals with thousands
                            // separators, so 1234.5 shows as "1,234.5"; the whole-amount groups
                            // below use "#,##0" instead.
                            uiElement.uiText[2].text = string.Format("{0:#,##0.##}", productPrice[0]);
                            if (productSale[0] > 0)
                            {
                                uiElement.uiGameObject[1].SetActive(true);
                                uiElement.uiText[3].text = string.Format("{0:#,##0.##}", productSale[0]);
                                string dSale = "-" + Mathf.CeilToInt((1f - (productSale[0] / productPrice[0])) * 100f) + "%";
                                uiElement.uiText[5].text = uiElement.uiText[4].text = dSale;
                            }
                            else
                            {
                                uiElement.uiGameObject[1].SetActive(false);
                            }
                            uiElement.uiGameObject[0].SetActive(true);
                        }
                        else
                        {
                            uiElement.uiGameObject[0].SetActive(false);
                        }
                        if (productPriceGroup[1])
                        {
                            uiElement.uiText[6].text = "PRICE";
                            uiElement.uiText[7].text = string.Format("{0:#,##0}", productPrice[1]);
                            if (productSale[1] > 0)
                            {
                                uiElement.uiGameObject[3].SetActive(true);
                                uiElement.uiText[8].text = string.Format("{0:#,##0}", productSale[1]);
                                string dSale = "-" + Mathf.CeilToInt((1f - (productSale[1] / productPrice[1])) * 100f) + "%";
                                uiElement.uiText[10].text = uiElement.uiText[9].text = dSale;
                            }
                            else
                            {
                                uiElement.uiGameObject[3].SetActive(false);
                            }
                            uiElement.uiGameObject[2].SetActive(true);
                        }
                        else
                        {
                            uiElement.uiGameObject[2].SetActive(false);
                        }
                        // The third price group has no sale display; only its amount is written.
                        if (productPriceGroup[2])
                        {
                            uiElement.uiText[11].text = string.Format("{0:#,##0}", productPrice[2]);
                            uiElement.uiGameObject[4].SetActive(true);
                        }
                        else
                        {
                            uiElement.uiGameObject[4].SetActive(false);
                        }

                        // Turns on the New or Hot badge to match the label; a value other than
                        // these three cases leaves both badges as the row last had them.
                        switch (listLabelType)
                        {
                            case PremiumShop.productLabel.labelType.None:
                                uiElement.uiImage[2].gameObject.SetActive(false);
                                uiElement.uiImage[3].gameObject.SetActive(false);
                                break;
                            case PremiumShop.productLabel.labelType.New:
                                uiElement.uiImage[2].gameObject.SetActive(true);
                                uiElement.uiImage[3].gameObject.SetActive(false);
                                break;
                            case PremiumShop.productLabel.labelType.Hot:
                                uiElement.uiImage[2].gameObject.SetActive(false);
                                uiElement.uiImage[3].gameObject.SetActive(true);
                                break;
                        }
                        // The highlight follows the current selection, so a selected row that
                        // scrolls back into view is drawn highlighted again.
                        uiElement.uiImage[0].gameObject.SetActive(index == uiProductListData.selectedIndex);
                        // The row's product index is stored as the button value, which the
                        // pointer-up event passes as an object to the list action; shopListSelect
                        // casts it back to int.
                        uiElement.uiButtonEvent[0].value = index;
                        // Listeners are cleared before one is added, so a reused row never fires
                        // an earlier list's action or the same action twice.
                        uiElement.uiButtonEvent[0]._pointerUpEvent.RemoveAllListeners();
                        uiElement.uiButtonEvent[0]._pointerUpEvent.AddListener(uiProductListData.action);
                        uiElement.gameObject.SetActive(true);
                        // Only rows just taken from the pool are added; rebound rows are already
                        // in the dictionary under this index.
                        if (!is_active_object)
                        {
                            uiProductListData.listActive.Add(index, uiElement);
                        }
                    }
                }
            }
            else // Out of Visible Lists
            {
                // A row for an index that has left the view is hidden and returned to the pool
                // right away, so the number of live rows tracks the viewport and not the product
                // count.
                if (uiProductListData.listActive.ContainsKey(i))
                {
                    uiProductListData.listActive[i].gameObject.SetActive(false);
                    uiProductListQueue.Enqueue(uiProductListData.listActive[i]);
                    uiProductListData.listActive.Remove(i);
                }
            }
        }
    }

    /// <summary>
    /// Moves the highlight among the rows that are bound now; rows outside the view have no object
    /// and pick up the highlight from selectedIndex when they are next bound.
    /// </summary>
    private void uiProductListSelect(int index)
    {
        foreach (KeyValuePair<int, UIElementCollector> activeList in uiProductListData.listActive)
        {
            if (activeList.Key == index)
            {
                activeList.Value.uiImage[0].gameObject.SetActive(true);
            }
            else
            {
                activeList.Value.uiImage[0].gameObject.SetActive(false);
            }
        }
    }

    private void uiProductListDeselect()
    {
        foreach (KeyValuePair<int, UIElementCollector> activeList in uiProductListData.listActive)
        {
            activeList.Value.uiImage[0].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only logs; it changes no state.
    /// </summary>
    public void shopEnter()
    {
        Debug.LogWarning("Enter to Shop");
    }

    /// <summary>
    /// Hides the detail panel, then loads the product list for the tab. Tab 1 shows avatars when a
    /// lobby controller exists and boosters when only a play controller exists. Every tab uses
    /// 125-unit rows with a 5-unit gap and scrolls to the top; tab 3 and unknown indices leave the
    /// current list in place after hiding the panel.
    /// </summary>
    public void shopTabInitialize(int tabIndex)
    {
        shopContentHide();
        if (tabIndex == 0) // Currency
        {
            uiProductList_Object = PremiumShop.Currency.products;
            uiProductListInitialize(shopScrollArea[0], shopListSelect, 125f, 5f, true);
        }
        else if (tabIndex == 1) // Booster
        {
            if (UILobby.main != null) // Avatar
            {
                uiProductList_Object = PremiumShop.Avatar.products;
                uiProductListInitialize(shopScrollArea[1], shopListSelect, 125f, 5f, true);
            }
            else if (UIPlay.main != null) // Booster
            {
                uiProductList_Object = PremiumShop.Booster.products;
                uiProductListInitialize(shopScrollArea[1], shopListSelect, 125f, 5f, true);
            }
        }
        else if (tabIndex == 2) // Item
        {
            uiProductList_Object = PremiumShop.Items.products;
            uiProductListInitialize(shopScrollArea[2], shopListSelect, 125f, 5f, true);
        }
        else if (tabIndex == 3) // Package
        {
        }
    }

    /// <summary>
    /// Only logs; it changes no state.
    /// </summary>
    public void shopExit()
    {
        Debug.LogWarning("Exit from Shop");
    }

    /// <summary>
    /// Udpating Method For Shop
    /// </summary>
    private void shopUpdate()
    {
        // Uses unscaled delta time, so the checkout fade runs at a rate of 3.2 along the curve
        // even while the game's time scale is zero.
        shopCheckoutGroupControl.update(tabGroup_FadeCurve, 3.2f, Time.unscaledDeltaTime);
    }

    /// <summary>
    /// Clicking a new row selects it, and clicking the selected row again clears the selection. For
    /// example, with 3 selected, a click on 3 gives -1 and hides the panel, while a click on 5
    /// highlights 5 and fills the panel.
    /// </summary>
    private void shopListSelect(object value)
    {
        if (uiProductListData.selectedIndex != (int)value)
        {
            uiProductListData.selectedIndex = (int)value;
        }
        else
        {
            uiProductListData.selectedIndex = -1;
        }
        if (uiProductListData.selectedIndex == -1)
        {
            uiProductListDeselect();
            shopContentHide();
        }
        else
        {
            uiProductListSelect(uiProductListData.selectedIndex);
            shopContentInitialize();
            shopContentShow();
        }
    }

    /// <summary>
    /// Fills the detail panel for the selected product with the same lookup, price and sale rules
    /// as the list rows, and adds a description. It also records isBoosterID and chooses a valid
    /// checkout method. selectedIndex must be a valid index into uiProductList_Object.
    /// </summary>
    private void shopContentInitialize()
    {
        // Cleared first, so only a booster selected in this call can trigger the ownership check
        // at checkout.
        isBoosterID = -1;
        PremiumShop.product product = uiProductList_Object[uiProductListData.selectedIndex];
        PremiumShop.productLabel.labelType productLabelType = PremiumShop.productLabel.labelType.None;
        bool[] productPriceGroup = new bool[3];     // Product Price Group Availability
        float[] productPrice = new float[3];        // Product Price
        float[] productSale = new float[3];         // Product Sale Price
        string localizeCode = "USD"; // minor wrong in tag currency

        if (product.Type == PremiumShop.product.type.Item)
        {
            PremiumShop.item productItem = null;
            for (int i = 0; i < PremiumShop.allItem.data.Count; ++i)
            {
                if (PremiumShop.allItem.data[i].key == product.key)
                {
                    productItem = PremiumShop.allItem.data[i];
                    break;
                }
            }
            if (productItem != null)
            {
                // Store Meta Exist
                if (StoreManager.storeMetaData.ContainsKey(productItem.key))
                {
                    productPrice[0] = System.Convert.ToSingle(StoreManager.storeMetaData[productItem.key].localizedPrice);
                    localizeCode = StoreManager.storeMetaData[productItem.key].isoCurrencyCode;
                }
                else
                {
                    productPrice[0] = productItem.val[3] * 0.01f;
                }
                productPrice[1] = productItem.val[4];
                productPrice[2] = productItem.val[5];

                // Store Meta Exist, Then Deny Sale When Exist
                if (StoreManager.storeMetaData.ContainsKey(productItem.key))
                {
                    productSale[0] = 0;
                }
                else
                {
                    productSale[0] = productItem.sale[0] * 0.01f;
                }
                productSale[1] = productItem.sale[1];
                productSale[2] = productItem.sale[2];

                // Check Group
                productPriceGroup[0] = productItem.val[3] > 0;
                if (productPriceGroup[0])
                {
                    productPriceGroup[1] = productPriceGroup[2] = false;
                }
                else
                {
                    productPriceGroup[1] = productItem.val[4] > 0;
                    productPriceGroup[2] = productItem.val[5] > 0;
                }

                if (productItem.val[0] == 0)
                {
                    // 900000~900099 : TokenCharge, 900100~900199 : BeruCharge
                    if (productItem.val[1] >= 900000 && productItem.val[1] < 900099)
                    {
                        if (StoreManager.storeMetaData.ContainsKey(productItem.key))
                        {
                            shopContentTexts[0].text = StoreManager.storeMetaData[productItem.key].localizedTitle.Replace("(Blast Breaker Mobile)", string.Empty).Trim();
                        }
                        else
                        {
                            shopContentTexts[0].text = "Token Package (" + string.Format("{0:#,###}", productItem.val[2]) + ")";
                        }
                        shopContentImages[0].sprite = ClientManager.getItemIcon(productItem.val[1]);
                        shopContentTexts[1].text = "A currency that can be used to buy items in the premium shop.";
                    }
                    else if (productItem.val[1] >= 900100 && productItem.val[1] < 900199)
                    {
                        shopContentTexts[0].text = "Beru Package (" + string.Format("{0:#,###}", productItem.val[2]) + ")";
                        shopContentImages[0].sprite = ClientManager.getItemIcon(productItem.val[1]);
                        shopContentTexts[1].text = "A currency used for paying for things in the world of Ariar.";
                    }
                }
                // 1 : Item, 2 : Use, 3 : Value
                else if (productItem.val[0] == 1)
                {
                    LocalizeManager local = ClientManager.loadLocalize("ItemEquip");
                    shopContentTexts[0].text = local.getContent(string.Format("{0:000000}>name", productItem.val[1])).text;
                    shopContentTexts[1].text = local.getContent(string.Format("{0:000000}>desc", productItem.val[1])).text;
                    shopContentImages[0].sprite = ClientManager.getItemIcon(productItem.val[1]);
                }
                else if (productItem.val[0] == 2)
                {
                    if (productItem.val[1] < 100000)
                    {
                        LocalizeManager local = ClientManager.loadLocalize("ItemUse");
                        shopContentTexts[0].text = local.getContent(string.Format("{0:000000}>name", productItem.val[1])).text + " x" + string.Format("{0:#,###}", productItem.val[2]);
                        shopContentTexts[1].text = local.getContent(string.Format("{0:000000}>desc", productItem.val[1])).text;
                        // Only use items with an id of at least 100 count as boosters for the
                        // ownership check in shopCheckoutOpen.
                        if(productItem.val[1] >= 100)
                        {
                            isBoosterID = productItem.val[1];
                        }
                    }
                    else if (productItem.val[1] < 200000)
                    {
                        LocalizeManager local = ClientManager.loadLocalize("ItemValue");
                        shopContentTexts[0].text = local.getContent(string.Format("{0:000000}>name", productItem.val[1])).text + " x" + string.Format("{0:#,###}", productItem.val[2]);
                        shopContentTexts[1].text = local.getContent(string.Format("{0:000000}>desc", productItem.val[1])).text;
                    }
                    // Sets the icon for every use-category id, including ids for which neither
                    // name branch ran.
                    shopContentImages[0].sprite = ClientManager.getItemIcon(productItem.val[1]);
                }

                // Set Label Type
                productLabelType = productItem.label;

                // The button group that opens the bundle browser is hidden for items and shown for
                // bundles further down.
                shopBundleObject[1].SetActive(false);
            }
        }
        else
        {
            PremiumShop.bundle productBundle = null;
            for (int i = 0; i < PremiumShop.allBundle.data.Count; ++i)
            {
                if (PremiumShop.allBundle.data[i].key == product.key)
                {
                    productBundle = PremiumShop.allBundle.data[i];
                    break;
                }
            }
            if (productBundle != null)
            {
                productPrice[0] = productBundle.price[0] * 0.01f;
                productPrice[1] = productBundle.price[1];
                productPrice[2] = productBundle.price[2];

                productSale[0] = productBundle.sale[0] * 0.01f;
                productSale[1] = productBundle.sale[1];
                productSale[2] = productBundle.sale[2];

                // Check Group
                productPriceGroup[0] = productBundle.price[0] > 0;
                if (productPriceGroup[0])
                {
                    productPriceGroup[1] = productPriceGroup[2] = false;
                }
                else
                {
                    productPriceGroup[1] = productBundle.price[1] > 0;
                    productPriceGroup[2] = productBundle.price[2] > 0;
                }

                // Get Description 
                shopContentTexts[0].text = productBundle.desc[0];
                shopContentTexts[1].text = productBundle.desc[1];
                shopContentImages[0].sprite = shopContentSprites[(UILobby.modeTabs[4] == 2) ? 3 : 2];
                // Set Label Type
                productLabelType = productBundle.label;

                shopBundleObject[1].SetActive(true);
            }
        }

        {
            if (productPriceGroup[0])
            {
                // Unlike the list row, the panel shows the currency code on its own, without the
                // "PRICE" label.
                shopContentTexts[2].text = localizeCode;
                shopContentTexts[3].text = string.Format("{0:#,##0.##}", productPrice[0]);
                if (productSale[0] > 0)
                {
                    shopContentObject[3].SetActive(true);
                    shopContentTexts[4].text = string.Format("{0:#,##0.##}", productSale[0]);
                    string dSale = "-" + Mathf.CeilToInt((1f - (productSale[0] / productPrice[0])) * 100f) + "%";
                    shopContentTexts[6].text = shopContentTexts[5].text = dSale;
                }
                else
                {
                    shopContentObject[3].SetActive(false);
                }
                shopContentObject[2].SetActive(true);
            }
            else
            {
                shopContentObject[2].SetActive(false);
            }
            if (productPriceGroup[1])
            {
                shopContentTexts[7].text = string.Format("{0:#,##0}", productPrice[1]);
                if (productSale[1] > 0)
                {
                    shopContentObject[5].SetActive(true);
                    shopContentTexts[8].text = string.Format("{0:#,##0}", productSale[1]);
                    string dSale = "-" + Mathf.CeilToInt((1f - (productSale[1] / productPrice[1])) * 100f) + "%";
                    shopContentTexts[10].text = shopContentTexts[9].text = dSale;
                }
                else
                {
                    shopContentObject[5].SetActive(false);
                }
                shopContentObject[4].SetActive(true);
            }
            else
            {
                shopContentObject[4].SetActive(false);
            }
            if (productPriceGroup[2])
            {
                shopContentTexts[11].text = string.Format("{0:#,##0}", productPrice[2]);
                shopContentObject[6].SetActive(true);
            }
            else
            {
                shopContentObject[6].SetActive(false);
            }

            // Set Method
            if (productPriceGroup[0])
            {
                // A positive real-money price always forces method 0. Otherwise the current method
                // is kept only if its group is available, so a method of 1 with no group-1 price
                // switches to 2, and a method of 2 with no group-2 price switches to 1.
                shopCheckoutSetMethod(0);
            }
            else if (shopCheckoutMethod == 0)
            {
                // Find Other
                if (productPriceGroup[1])
                {
                    // Coming from method 0 with no real-money price, it takes method 1 when that
                    // group exists and otherwise takes 2, without checking whether group 2 exists.
                    shopCheckoutSetMethod(1);
                }
                else
                {
                    shopCheckoutSetMethod(2);
                }
            }
            else if (shopCheckoutMethod == 1)
            {
                if (!productPriceGroup[1])
                {
                    shopCheckoutSetMethod(2);
                }
            }
            else
            {
                if (!productPriceGroup[2])
                {
                    shopCheckoutSetMethod(1);
                }
            }

            // Set Label Type
            switch (productLabelType)
            {
                case PremiumShop.productLabel.labelType.None:
                    shopContentObject[7].gameObject.SetActive(false);
                    shopContentObject[8].gameObject.SetActive(false);
                    break;
                case PremiumShop.productLabel.labelType.New:
                    shopContentObject[7].gameObject.SetActive(true);
                    shopContentObject[8].gameObject.SetActive(false);
                    break;
                case PremiumShop.productLabel.labelType.Hot:
                    shopContentObject[7].gameObject.SetActive(false);
                    shopContentObject[8].gameObject.SetActive(true);
                    break;
            }

            // Restores the normal detail layout: the bundle preview and arrows are hidden and the
            // buy button is shown, which is how shopBundleClose returns from the bundle browser.
            shopBundleObject[0].SetActive(false); // Hide preview image
            shopBundleObject[2].SetActive(false); // Hide ButtonLeft
            shopBundleObject[3].SetActive(false); // Hide ButtonRight
            shopContentObject[9].SetActive(true); // Show BuyButton
        }
    }

    /// <summary>
    /// Object 0 holds the detail contents and object 1 guards them; show and hide always set the
    /// two objects to opposite states.
    /// </summary>
    private void shopContentShow()
    {
        shopContentObject[0].SetActive(true);
        shopContentObject[1].SetActive(false);
    }

    private void shopContentHide()
    {
        shopContentObject[0].SetActive(false);
        shopContentObject[1].SetActive(true);
    }

    public void shopBuy()
    {
        // Checkout opens only when a product is selected and
        // UILobby.ChkAccountVerifiedUnlockFeature returns true for this shop.
        if (uiProductListData.selectedIndex != -1 && UILobby.ChkAccountVerifiedUnlockFeature(this))
        {
            shopCheckoutOpen();
        }
    }

    /// <summary>
    /// The bundle browser always starts at the first item in the bundle.
    /// </summary>
    public void shopBundleOpen()
    {
        shopBundleItemSelectedIndex = 0;
        shopBundleContentInitialize(shopBundleItemSelectedIndex);
    }

    public void shopBundleClose()
    {
        shopContentInitialize();
    }

    /// <summary>
    /// Steps through the bundle's items by move and wraps at both ends; with 3 items, -1 from index
    /// 0 gives 2 and +1 from index 2 gives 0. For a product that is not a bundle, the index still
    /// changes but nothing is redrawn.
    /// </summary>
    public void shopBundleContentSelect(int move)
    {
        shopBundleItemSelectedIndex += move;
        PremiumShop.product product = uiProductList_Object[uiProductListData.selectedIndex];
        if (product.Type == PremiumShop.product.type.Bundle)
        {
            PremiumShop.bundle productBundle = null;
            for (int i = 0; i < PremiumShop.allBundle.data.Count; ++i)
            {
                if (PremiumShop.allBundle.data[i].key == product.key)
                {
                    productBundle = PremiumShop.allBundle.data[i];
                    break;
                }
            }
            if (shopBundleItemSelectedIndex < 0)
            {
                shopBundleItemSelectedIndex = productBundle.list.Length - 1;
            }
            else if (shopBundleItemSelectedIndex > productBundle.list.Length - 1)
            {
                shopBundleItemSelectedIndex = 0;
            }
            shopBundleContentInitialize(shopBundleItemSelectedIndex);
        }
    }

    /// <summary>
    /// Puts the bundle's member at itemIndex into the detail panel's name, description and icon,
    /// and shows a counter. Member amounts are appended raw, so 1200 appears as "x1200". The
    /// trailing toggles run whether or not a bundle was found.
    /// </summary>
    private void shopBundleContentInitialize(int itemIndex)
    {
        PremiumShop.product product = uiProductList_Object[uiProductListData.selectedIndex];
        if (product.Type == PremiumShop.product.type.Bundle)
        {
            PremiumShop.bundle productBundle = null;
            for (int i = 0; i < PremiumShop.allBundle.data.Count; ++i)
            {
                if (PremiumShop.allBundle.data[i].key == product.key)
                {
                    productBundle = PremiumShop.allBundle.data[i];
                    break;
                }
            }
            if (productBundle != null && productBundle.list.Length > itemIndex && itemIndex > -1)
            {
                shopBundleText[0].text = productBundle.desc[0];
                // The counter is one-based, so index 1 in a five-item bundle shows "2/5".
                shopBundleText[1].text = (itemIndex + 1) + "/" + productBundle.list.Length;
                shopBundleImage[0].sprite = shopContentSprites[(UILobby.modeTabs[4] == 2) ? 3 : 2];

                string itemKey = productBundle.list[itemIndex];

                PremiumShop.item productItem = null;
                for (int i = 0; i < PremiumShop.allItem.data.Count; ++i)
                {
                    if (PremiumShop.allItem.data[i].key == itemKey)
                    {
                        productItem = PremiumShop.allItem.data[i];
                        break;
                    }
                }


                if (productItem.val[0] == 0)
                {
                    // 900000~900099 : TokenCharge, 900100~900199 : BeruCharge
                    if (productItem.val[1] >= 900000 && productItem.val[1] < 900099)
                    {
                        shopContentTexts[0].text = "Token Package (" + productItem.val[2] + ")";
                        shopContentImages[0].sprite = ClientManager.getItemIcon(productItem.val[1]);
                        shopContentTexts[1].text = "A currency that can be used to buy items in the premium shop.";
                    }
                    else if (productItem.val[1] >= 900100 && productItem.val[1] < 900199)
                    {
                        shopContentTexts[0].text = "Beru Package (" + productItem.val[2] + ")";
                        shopContentImages[0].sprite = ClientManager.getItemIcon(productItem.val[1]);
                        shopContentTexts[1].text = "A currency used for paying for things in the world of Ariar.";
                    }
                }
                // 1 : Item, 2 : Use, 3 : Value
                else if (productItem.val[0] == 1)
                {
                    LocalizeManager local = ClientManager.loadLocalize("ItemEquip");
                    shopContentTexts[0].text = local.getContent(string.Format("{0:000000}>name", productItem.val[1])).text;
                    shopContentTexts[1].text = local.getContent(string.Format("{0:000000}>desc", productItem.val[1])).text;
                    shopContentImages[0].sprite = ClientManager.getItemIcon(productItem.val[1]);
                }
                else if (productItem.val[0] == 2)
                {
                    if (productItem.val[1] < 100000)
                    {
                        LocalizeManager local = ClientManager.loadLocalize("ItemUse");
                        shopContentTexts[0].text = local.getContent(string.Format("{0:000000}>name", productItem.val[1])).text + " x" + productItem.val[2];
                        shopContentTexts[1].text = local.getContent(string.Format("{0:000000}>desc", productItem.val[1])).text;
                    }
                    else if (productItem.val[1] < 200000)
                    {
                        LocalizeManager local = ClientManager.loadLocalize("ItemValue");
                        shopContentTexts[0].text = local.getContent(string.Format("{0:000000}>name", productItem.val[1])).text + " x" + productItem.val[2];
                        shopContentTexts[1].text = local.getContent(string.Format("{0:000000}>desc", productItem.val[1])).text;
                    }
                    shopContentImages[0].sprite = ClientManager.getItemIcon(productItem.val[1]);
                }
            }
        }

        // Browser mode hides the label badges, the buy button and the bundle-open group, and shows
        // the preview and both arrows; shopBundleClose reverses this through
        // shopContentInitialize.
        shopContentObject[7].gameObject.SetActive(false);
        shopContentObject[8].gameObject.SetActive(false);
        shopBundleObject[0].SetActive(true);
        shopBundleObject[2].SetActive(true);
        shopBundleObject[3].SetActive(true);

        shopContentObject[9].SetActive(false);
        shopBundleObject[1].SetActive(false);
    }

    /// <summary>
    /// Chooses the store name from the scene: in the lobby, mode tab 4 set to 1 gives "avatar" and
    /// 2 gives "item"; in play, shop tab 1 gives "booster"; every other case keeps "currency". The
    /// name and icon are read back from the detail panel, so that panel must already show the
    /// selected product.
    /// </summary>
    public void shopCheckoutOpen()
    {
        string itemID = "currency";
        if (UILobby.main != null) /// Open In Lobby
        {
            if (UILobby.modeTabs[4] == 1) // Avatar
            {
                itemID = "avatar";
            }
            else if (UILobby.modeTabs[4] == 2) // Item
            {
                itemID = "item";
            }
        }
        else if (UIPlay.main != null && UIPlay.main.shopTabIndex == 1) /// Open In In-Game
        {
            itemID = "booster";
        }

        shopCheckoutOpen(shopContentTexts[0].text, shopContentImages[0].sprite, itemID, uiProductList_Object[uiProductListData.selectedIndex].key, 
            (uiProductList_Object[uiProductListData.selectedIndex].Type == PremiumShop.product.type.Bundle));
    }

    /// <summary>
    /// Captures the store, type and key for shopCheckoutConfirm, then recomputes prices from the
    /// catalog data alone without store metadata. It stops if the selected booster is already
    /// owned, and otherwise acts according to shopCheckoutMethod.
    /// </summary>
    public void shopCheckoutOpen(string productName, Sprite productIcon, string storeName, string accessKey, bool isBundle)
    {
        shopCheckoutStoreName = storeName;
        shopCheckoutProductType = (isBundle) ? PremiumShop.product.type.Bundle : PremiumShop.product.type.Item;
        shopCheckoutAccessKey = accessKey;
        float[] productPrice = new float[3];        // Product Price
        float[] productSale = new float[3];         // Product Sale Price
        if (isBundle)
        {
            PremiumShop.bundle productBundle = null;
            for (int i = 0; i < PremiumShop.allBundle.data.Count; ++i)
            {
                if (PremiumShop.allBundle.data[i].key == shopCheckoutAccessKey)
                {
                    productBundle = PremiumShop.allBundle.data[i];
                    break;
                }
            }
            if (productBundle != null)
            {
                productPrice[0] = productBundle.price[0] * 0.01f;
                productPrice[1] = productBundle.price[1];
                productPrice[2] = productBundle.price[2];

                productSale[0] = productBundle.sale[0] * 0.01f;
                productSale[1] = productBundle.sale[1];
                productSale[2] = productBundle.sale[2];
            }
        }
        else
        {
            PremiumShop.item productItem = null;
            for (int i = 0; i < PremiumShop.allItem.data.Count; ++i)
            {
                if (PremiumShop.allItem.data[i].key == shopCheckoutAccessKey)
                {
                    productItem = PremiumShop.allItem.data[i];
                    break;
                }
            }
            if (productItem != null)
            {
                // Here the real-money price is always val[3] in hundredths, even for items whose
                // list row showed a store price.
                productPrice[0] = productItem.val[3] * 0.01f;
                productPrice[1] = productItem.val[4];
                productPrice[2] = productItem.val[5];

                productSale[0] = productItem.sale[0] * 0.01f;
                productSale[1] = productItem.sale[1];
                productSale[2] = productItem.sale[2];

                // Check Has Boost Yet
                if (isBoosterID != -1)
                {
                    bool hasBooster = false;
                    for (int i = 0; i < DataManager.characterBattleParameter.boosterList.Count; i++)
                    {
                        if (DataManager.characterBattleParameter.boosterList[i] == isBoosterID)
                        {
                            if (UICustomize.main != null)
                            {
                                UINotice.Open(UICustomize.main.canvas, "Notice", "You already have this Booster.", this, new bool[3] { true, false, false }, 
                                                new string[3] { "OK", string.Empty, string.Empty }, new string[3] { string.Empty, string.Empty, string.Empty }, new object[3]);
                            }
                            else if (UIPlay.main != null)
                            {
                                UINotice.Open(UIPlay.main.mainCanvas, "Notice", "You already have this Booster.", this, new bool[3] { true, false, false },
                                                new string[3] { "OK", string.Empty, string.Empty }, new string[3] { string.Empty, string.Empty, string.Empty }, new object[3]);
                            }
                            hasBooster = true;
                            break;
                        }
                    }
                    if (hasBooster)
                    {
                        return;
                    }
                }
            }
        }

        shopCheckoutText[0].text = productName;
        shopCheckoutImage[0].sprite = productIcon;
        // Method 0 skips the confirm group and passes the key straight to
        // StoreManager.main.BuyProductID.
        if (shopCheckoutMethod == 0)
        {
            shopCheckoutObjects[0].SetActive(false);    // Currency
            shopCheckoutObjects[1].SetActive(false);    // Beru

            StoreManager.main.BuyProductID(shopCheckoutAccessKey);
        }
        else if (shopCheckoutMethod == 1)
        {
            // Methods 1 and 2 show the sale amount when it is above zero and the full amount
            // otherwise; appending "" uses the float's default text, so 1500 shows as "1500" with
            // no separators.
            if (productSale[shopCheckoutMethod] > 0)
            {
                shopCheckoutText[1].text = productSale[shopCheckoutMethod] + "";
            }
            else
            {
                shopCheckoutText[1].text = productPrice[shopCheckoutMethod] + "";
            }
            shopCheckoutObjects[0].SetActive(true);     // Currency
            shopCheckoutObjects[1].SetActive(false);    // Beru

            // Fades in the confirm group; the purchase request is sent only when
            // shopCheckoutConfirm runs.
            shopCheckoutGroupControl.toggle(true);
        }
        else if (shopCheckoutMethod == 2)
        {
            if (productSale[shopCheckoutMethod] > 0)
            {
                shopCheckoutText[2].text = productSale[shopCheckoutMethod] + "";
            }
            else
            {
                shopCheckoutText[2].text = productPrice[shopCheckoutMethod] + "";
            }

            shopCheckoutObjects[0].SetActive(false);    // Currency
            shopCheckoutObjects[1].SetActive(true);     // Beru

            shopCheckoutGroupControl.toggle(true);
        }
    }

    public void shopCheckoutClose()
    {
        shopCheckoutGroupControl.toggle(false);
    }

    public void shopCheckoutConfirm()
    {
        // Sends the values captured at open, the product type cast to int, and the current method,
        // which shopCheckoutSetMethod may have changed after the group opened.
        NetworkManager.main.reqShopBuyItem(shopCheckoutStoreName, (int)shopCheckoutProductType, shopCheckoutAccessKey, shopCheckoutMethod);
        shopCheckoutClose();
    }

    /// <summary>
    /// Shows the one indicator image (1 to 3) that matches the method and hides the other two. Any
    /// other value leaves the images unchanged but is still stored as the method.
    /// </summary>
    public void shopCheckoutSetMethod(int method)
    {
        if (method == 0)
        {
            shopContentImages[1].gameObject.SetActive(true);
            shopContentImages[2].gameObject.SetActive(false);
            shopContentImages[3].gameObject.SetActive(false);
        }
        else if (method == 1)
        {
            shopContentImages[1].gameObject.SetActive(false);
            shopContentImages[2].gameObject.SetActive(true);
            shopContentImages[3].gameObject.SetActive(false);
        }
        else if (method == 2)
        {
            shopContentImages[1].gameObject.SetActive(false);
            shopContentImages[2].gameObject.SetActive(false);
            shopContentImages[3].gameObject.SetActive(true);
        }
        shopCheckoutMethod = method;
    }
}
