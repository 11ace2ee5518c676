/*
 * Runs the lobby shop as a vertical list of six product entries spaced 140 units apart, which the
 * user scrolls by touch within fixed limits. OnUnityIapInitialized fills in quantities,
 * descriptions and store prices once purchasing is ready. Clicks either start a store purchase,
 * confirm the NoAds purchase first, or swap gems for gold on the device. ProcessPurchase then
 * applies a completed store purchase: it credits gems plus bonus, or disables the NoAds button and
 * removes the banner. A running position transition blocks touch scrolling until Update finishes
 * it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ShopPage
{
    //*******************************************************************
    // Enum
    //*******************************************************************
    class ProductQuantity
    {
        /// <summary>
        /// Base amounts granted per product; the _Bonus values are added on top when
        /// ProcessPurchase credits gems.
        /// </summary>
        public const int Gold5000 = 5000;
        public const int Gem10000 = 10000;
        public const int Gem20000 = 20000;
        public const int Gem20000_Bonus = 1000;
        public const int Gem60000 = 60000;
        public const int Gem60000_Bonus = 6000;
        public const int Gem200000 = 200000;
        public const int Gem200000_Bonus = 40000;
    }
    class ProductPrice
    {
        /// <summary>
        /// Gold5000 is bought with gems rather than through the store. This is both the number
        /// shown on its button and the amount charged in OnClick.
        /// </summary>
        public const int Gold5000_Gem = 1000;
    }
    
    //*******************************************************************
    // Var
    //*******************************************************************
    public bool _isActive;
    
    Transform _tr;
    
    // Product
    List<string> _itemGoNameList = new List<string>();
    /// <summary>
    /// Vertical spacing of list entries in local units. It drives layout in Init, the scroll limits
    /// and the centering target.
    /// </summary>
    const float _itemIconInterval = 140f;
    Transform _itemIconListTr;
    ScrollSensor _itemIconListScrollSensor;
    /// <summary>
    /// Non-null only while an animated move runs; Update applies it, and scroll input is ignored
    /// until it clears.
    /// </summary>
    SinTransition_Vector3 _listTrLocalPosTransition;

    //*******************************************************************
    // MonoBehaviour
    //*******************************************************************
    public ShopPage()
    {
    }
    
    //*******************************************************************
    // Func
    //*******************************************************************
    public void Init()
    {
        // 하이어아키 //#lobby_hierarchy#
        _tr = MainFrame._lobby._tr.Find("Shop");
        _tr.gameObject.SetActive(false);

        // Product
        _itemIconListTr = _tr.Find("ItemList");
        // The list starts at the origin with every child hidden, so only entries named in
        // _itemGoNameList become visible.
        _itemIconListTr.localPosition = Vector3.zero;
        for (int i = 0; i < _itemIconListTr.childCount; i++)
        {
            _itemIconListTr.GetChild(i).gameObject.SetActive(false);
        }

        _itemIconListScrollSensor = new ScrollSensor();
        // Touch movement over this collider is delivered to HandleItemIconListScroll.
        _itemIconListScrollSensor.Init(_tr.Find("ItemListScrollArea").GetComponent<BoxCollider>(), HandleItemIconListScroll);

        // List order sets each entry's position: index i sits at y = -140*i, so Gem60000 at index
        // 4 is at y = -560.
        _itemGoNameList.Add("NoAds");
        _itemGoNameList.Add("Gold5000");
        _itemGoNameList.Add("Gem10000");
        _itemGoNameList.Add("Gem20000");
        _itemGoNameList.Add("Gem60000");
        _itemGoNameList.Add("Gem200000");
        
        for (int i = 0; i < _itemGoNameList.Count; i++)
        {
            Transform btnTr = _itemIconListTr.Find(_itemGoNameList[i]);
            btnTr.gameObject.SetActive(true);
            btnTr.localPosition = new Vector3(0, -_itemIconInterval * i, 0);
        }
    }

    /// <summary>
    /// Until this runs, the entries keep whatever label text the scene holds. Store-backed entries
    /// show the store's localized price string.
    /// </summary>
    public void OnUnityIapInitialized()
    {
        // Ads제거
        {
            Transform btnTr = _itemIconListTr.Find("NoAds");
            btnTr.Find("Desc").GetComponent<UILabel>().text = Db.GetLanguageStr("shop_product_noads_desc");
            btnTr.Find("Bn_Buy/Label").GetComponent<UILabel>().text = UnityIAP.GetLocalizedPriceString(ProductID.NoAds);

            // An existing NoAds receipt disables its buy button so it cannot be bought again.
            if (UnityIAP.HasReceipt(ProductID.NoAds))
            {
                Util.SetUIButtonEnabled(btnTr.Find("Bn_Buy"), false);
            }
        }

        // Gold5000
        {
            Transform btnTr = _itemIconListTr.Find("Gold5000");
            // The icon label shows the quantity with a leading x, for example "x5000".
            btnTr.Find("Icon/BottomLabel").GetComponent<UILabel>().text = string.Format("x{0}", ProductQuantity.Gold5000);
            btnTr.Find("Desc").GetComponent<UILabel>().text = string.Format(Db.GetLanguageStr("shop_product_gold_desc"), ProductQuantity.Gold5000);
            // The gold pack shows its gem price, 1000, instead of a store price.
            btnTr.Find("Bn_Buy/Label").GetComponent<UILabel>().text = ProductPrice.Gold5000_Gem.ToString();
        }                       
                                
        // Gem10000
        {
            Transform btnTr = _itemIconListTr.Find("Gem10000");
            btnTr.Find("Icon/BottomLabel").GetComponent<UILabel>().text = string.Format("x{0}", ProductQuantity.Gem10000);
            btnTr.Find("Desc").GetComponent<UILabel>().text = string.Format(Db.GetLanguageStr("shop_product_gem_desc"), ProductQuantity.Gem10000);
            btnTr.Find("Bn_Buy/Label").GetComponent<UILabel>().text = UnityIAP.GetLocalizedPriceString(ProductID.Gem10000);
        }

        // Gem20000
        {
            Transform btnTr = _itemIconListTr.Find("Gem20000");
            btnTr.Find("Icon/BottomLabel").GetComponent<UILabel>().text = string.Format("x{0}", ProductQuantity.Gem20000);
            // The description has two lines, the base amount and then the bonus, for example 20000
            // and 1000 for Gem20000.
            btnTr.Find("Desc").GetComponent<UILabel>().text =
                string.Format(Db.GetLanguageStr("shop_product_gem_desc"), ProductQuantity.Gem20000) + "\n" +
                string.Format(Db.GetLanguageStr("shop_product_gem_bonus_desc"), ProductQuantity.Gem20000_Bonus);
            btnTr.Find("Bn_Buy/Label").GetComponent<UILabel>().text = UnityIAP.GetLocalizedPriceString(ProductID.Gem20000);
        }
        
        // Gem60000
        {
            Transform btnTr = _itemIconListTr.Find("Gem60000");
            btnTr.Find("Icon/BottomLabel").GetComponent<UILabel>().text = string.Format("x{0}", ProductQuantity.Gem60000);
            btnTr.Find("Desc").GetComponent<UILabel>().text =
                string.Format(Db.GetLanguageStr("shop_product_gem_desc"), ProductQuantity.Gem60000) + "\n" +
                string.Format(Db.GetLanguageStr("shop_product_gem_bonus_desc"), ProductQuantity.Gem60000_Bonus);
            btnTr.Find("Bn_Buy/Label").GetComponent<UILabel>().text = UnityIAP.GetLocalizedPriceString(ProductID.Gem60000);
        }

        // Gem200000
        {
            Transform btnTr = _itemIconListTr.Find("Gem200000");
            btnTr.Find("Icon/BottomLabel").GetComponent<UILabel>().text = string.Format("x{0}", ProductQuantity.Gem200000);
            btnTr.Find("Desc").GetComponent<UILabel>().text =
                string.Format(Db.GetLanguageStr("shop_product_gem_desc"), ProductQuantity.Gem200000) + "\n" +
                string.Format(Db.GetLanguageStr("shop_product_gem_bonus_desc"), ProductQuantity.Gem200000_Bonus);
            btnTr.Find("Bn_Buy/Label").GetComponent<UILabel>().text = UnityIAP.GetLocalizedPriceString(ProductID.Gem200000);
        }
    }

    public void Activate()
    {
        _isActive = true;
        
        _tr.gameObject.SetActive(true);
        
        MainFrame._commonUi._heroInfoTr.gameObject.SetActive(false);
        
        // Re-evaluated on each activation: the gold pack can be bought only when the equipment
        // slot count is at least 2.
        Util.SetUIButtonEnabled(_itemIconListTr.Find("Gold5000/Bn_Buy"), (MainFrame._userData.GetEqItemSlotCnt() >= 2));

        // Each time the shop opens, the list animates back to its first entry.
        MoveItemToCenter(0);
    }

    public void Deactivate()
    {
        _isActive = false;
        
        _tr.gameObject.SetActive(false);
        
        MainFrame._commonUi._heroInfoTr.gameObject.SetActive(true);
    }


    void MoveItemToCenter(int itemIdx)
    {
        Vector3 curLocalPos = _itemIconListTr.localPosition;
        // Setting the list y to 140*itemIdx puts entry itemIdx, which sits at -140*itemIdx, at the
        // list parent's origin. For example, itemIdx 2 gives list y 280 and moves the entry at
        // -280 to 0. The move lasts 0.2 seconds from the current position.
        Vector3 newLocalPos = new Vector3(curLocalPos.x, _itemIconInterval * itemIdx, 0);
        _listTrLocalPosTransition = new SinTransition_Vector3(Time.time, Time.time+0.2f, curLocalPos, newLocalPos, Mathf.PI*0.5f);
    }
    
    public void Update()
    {
        // The sensor is polled every frame, before any transition sets the position for this
        // frame.
        _itemIconListScrollSensor.Update();
        
        if (null != _listTrLocalPosTransition)
        {
            _itemIconListTr.localPosition = _listTrLocalPosTransition.CalcValue(Time.time);
            
            // Clearing the finished transition re-enables touch scrolling.
            if (_listTrLocalPosTransition.IsEnd(Time.time))
            {
                _listTrLocalPosTransition = null;
            }
        }
    }

    public void HandleSecPass()
    {
    }

    void HandleItemIconListScroll(TouchPhase touchPhase, Vector3 deltaPosition)
    {
        // 이동중이면 스크롤 조작 중단
        if (null != _listTrLocalPosTransition)
        {
            // Ignoring drags here stops touch input from fighting the animation for the list
            // position.
            return;
        }
        
        switch (touchPhase)
        {
        case TouchPhase.Began:
            break;
        
        case TouchPhase.Moved:
            Vector3 listTrLocalPos = _itemIconListTr.localPosition;
            float minY = 0.0f;
            // With six entries, maxY = 140*5 = 700, so the list y is clamped to 0..700 and the
            // last entry can go no higher than the origin.
            float maxY = _itemIconInterval * (_itemGoNameList.Count - 1);
            listTrLocalPos.y = Util.MinMax(minY, listTrLocalPos.y + deltaPosition.y, maxY);
            _itemIconListTr.localPosition = listTrLocalPos;
            break;
        
        case TouchPhase.Ended:
            break;
        
        default:
            // Any phase besides Began, Moved and Ended reaches this assert.
            Util.Assert(false);
            break;
        }
    }

    public void OnClick(Transform uiButtonTr)
    {
        switch (uiButtonTr.gameObject.name)
        {
        case "Bn_Buy":
            {
                // Every buy button is named Bn_Buy, so the parent entry's name picks the product.
                switch (uiButtonTr.parent.gameObject.name)
                {
                case "NoAds":
                    // Only NoAds asks for confirmation first; the gem packs go straight to the
                    // store purchase.
                    MainFrame._commonUi.ShowConfirmBox(Db.GetStr(Table.Name.str, "shop_purchase_noads_confirm_msg", "str_" + MainFrame._userData._languageCode), OnConfirmPurchaseNoADS);
                    break;
                case "Gem10000":
                    UnityIAP.BuyProductID(ProductID.Gem10000);
                    break;

                case "Gem20000":
                    UnityIAP.BuyProductID(ProductID.Gem20000);
                    break;

                case "Gem60000":
                    UnityIAP.BuyProductID(ProductID.Gem60000);
                    break;

                case "Gem200000":
                    UnityIAP.BuyProductID(ProductID.Gem200000);
                    break;

                case "Gold5000":
                    {
                        int gold = ProductQuantity.Gold5000;
                        int gem = ProductPrice.Gold5000_Gem;
                        // With fewer than 1000 gems nothing happens and no message appears.
                        // Otherwise 1000 gems become 5000 gold, the money display refreshes and a
                        // centered message shows the gold amount.
                        if (MainFrame._userData.GetCurGem() >= gem)
                        {
                            MainFrame._userData.GemToGold(gem, gold);
                            MainFrame._commonUi.RefreshMoney();

                            string str = String.Format(Db.GetStr(Table.Name.str, "bepaid_gold", "str_" + MainFrame._userData._languageCode), gold);
                            MainFrame._commonUi.ShowDisappearCenterMsg(str);
                        }
                        break;
                    }
                    default:
                        Util.Assert(false);
                        break;
                }
                break;
            }
        
        case "Bn_CloseShop":
            MainFrame._lobby.SetPage(Lobby.Page.Title);
            break;
        }
    }

    void OnConfirmPurchaseNoADS(CommonUi.ConfirmBoxResult result)
    {
        // Only Confirm starts the NoAds store purchase.
        if (result == CommonUi.ConfirmBoxResult.Confirm)
        {
            UnityIAP.BuyProductID(ProductID.NoAds);
        }
    }

    public void ProcessPurchase(UnityEngine.Purchasing.PurchaseEventArgs args)
    {
        string productId = args.purchasedProduct.definition.id;
        // The product is matched by its store id. NoAds disables its own buy button and destroys
        // the ad banner without crediting anything.
        if (productId == ProductID.NoAds)
        {
            Util.SetUIButtonEnabled(_itemIconListTr.Find("NoAds/Bn_Buy"), false);
            
            GoogleAdMob.DestroyBanner();
        }
        else
        {
            int gem = 0;
            if (productId == ProductID.Gem10000)
            {
                gem = ProductQuantity.Gem10000;
            }
            else if (productId == ProductID.Gem20000)
            {
                gem = ProductQuantity.Gem20000 + ProductQuantity.Gem20000_Bonus;
            }
            else if (productId == ProductID.Gem60000)
            {
                gem = ProductQuantity.Gem60000 + ProductQuantity.Gem60000_Bonus;
            }
            else if (productId == ProductID.Gem200000)
            {
                // The bonus is added to the base amount, so Gem60000 credits 66000 and Gem200000
                // credits 240000.
                gem = ProductQuantity.Gem200000 + ProductQuantity.Gem200000_Bonus;
            }
            else
            {
                Util.Assert(false);
            }

            // An unrecognized id leaves gem at 0, so after the assert nothing is credited or
            // announced.
            if (gem > 0)
            {
                MainFrame._userData.AddGem(gem);
                MainFrame._commonUi.RefreshMoney();

                string str = String.Format(Db.GetStr(Table.Name.str, "bepaid_dia", "str_" + MainFrame._userData._languageCode), gem);
                // The credited gem total appears in a notice with font size 54.
                MainFrame._commonUi._notifyBox.AddMsgNotify(str, 54);
            }
        }
    }
}
