/*
 * Builds the shop's three icon grids (item, item2 and food) from the data tables, opens the
 * matching popup when an icon is tapped, and reacts when each popup's buy button fires. Icons are
 * set up once in Awake, then revealed in OnEnable for every key in the saved hasItem, hasItemFor2
 * and hasFood collections, with a New badge when that key's flag is true. Tapping an icon opens
 * its popup and raises newEvent with false; newIconEvent, subscribed to newEvent, then clears the
 * flag and the badge. Start loads ad data and fills the ad slots only when that data arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class storePanel : menuPanel
{
    #region item1

    [SerializeField] protected createItemPopUp popUp;
    [SerializeField] protected field_itemManager itemManager;
    public menuPanelIcons[] itemPrefab;
    #endregion
    #region ご飯
    [Space(15)]
    [SerializeField] protected createFoodPopUp popUpFood;
    [SerializeField] protected field_setFood foodManager;
    public menuPanelIcons[] foodPrefab;
    #endregion
    #region item2

    [Space(15)]
    [SerializeField] protected createItemPopUpFor2 popUp2;
    [SerializeField] protected field_itemManagerFor2 itemManager2;
    public menuPanelIcons[] itemPrefab2;
    #endregion
    #region 広告プレハブ
    [Space(15)]
    [SerializeField] protected GameObject adSepareter;
    [SerializeField] protected GameObject adPrefabWrap;
    public menuPanelAdIcon[] adPrefab;
    #endregion

    /// <summary>
    /// Ad data loaded in Start; it stays null if the load callback never runs, and Start then skips
    /// the ad slots.
    /// </summary>
    bunneyInfo info;

    public override void Awake()
    {
        base.Awake();
        #region アイテム1

        // Icons past the table's row count get no ID, sprite, price or listener.
        for (int i = 0; i < itemPrefab.Length; i++)
        {
            if (i < dataManager.instance.itemState.param.Count)
            {
                // myID comes from row i's sprite field and is then used as the row index for the
                // sprite and the price, so the sprite field must be a valid index into the same
                // list.
                itemPrefab[i].myID = dataManager.instance.itemState.param[i].sprite;
                itemPrefab[i].ItemSprite.sprite = dataManager.instance.loadSprite(contentsType.item, dataManager.instance.itemState.param[itemPrefab[i].myID].spriteImg);
                itemPrefab[i].price.text = dataManager.instance.itemState.param[itemPrefab[i].myID].price.ToString("#,0");
                itemPrefab[i].tapIcon.AddListener(clickIcon);
            }
        }
        //パネル入力
        popUp.tapBuyBtn.AddListener(clickBuyBtn);

        #endregion
        #region item2
        for (int i = 0; i < itemPrefab2.Length; i++)
        {
            if (i < dataManager.instance.itemStateFor2.param.Count)
            {
                itemPrefab2[i].myID = dataManager.instance.itemStateFor2.param[i].sprite;
                // Here the icon image is read from row i while the price comes from row myID; the
                // two are the same row only when a row's sprite field equals its index.
                itemPrefab2[i].ItemSprite.sprite = dataManager.instance.loadSprite(contentsType.item2, "icon/" + dataManager.instance.itemStateFor2.param[i].spriteImgIcon);
                itemPrefab2[i].price.text = dataManager.instance.itemStateFor2.param[itemPrefab2[i].myID].price.ToString("#,0");
                itemPrefab2[i].tapIcon.AddListener(clickIconFor2);
            }
        }        //パネル入力
        popUp2.tapBuyBtn.AddListener(clickBuyBtn2);

        #endregion
        #region ご飯
        for (int i = 0; i < foodPrefab.Length; i++)
        {
            if (i < dataManager.instance.foodState.param.Count)
            {
                foodPrefab[i].myID = dataManager.instance.foodState.param[i].sprite;
                foodPrefab[i].ItemSprite.sprite = dataManager.instance.loadSprite(contentsType.food, dataManager.instance.foodState.param[foodPrefab[i].myID].foodImgName);
                foodPrefab[i].price.text = dataManager.instance.foodState.param[foodPrefab[i].myID].price.ToString("#,0");
                foodPrefab[i].tapIcon.AddListener(clickIconFood);
            }
        }
        //パネル入力
        popUpFood.tapBuyBtn.AddListener(clickBuyBtnFood);
        #endregion
        #region new
        // newIconEvent receives every newEvent and filters by contentsType; types other than item,
        // item2 and food have no effect here.
        gameManager.instance.newEvent.AddListener(newIconEvent);
        #endregion
    }

    private void OnEnable()
    {
        // Each key indexes itemPrefab directly, so every saved key must be below
        // itemPrefab.Length.
        foreach (int key in dataManager.instance.saveObj.hasItem.Keys)
        {
            // An icon that is already active was revealed earlier, by a previous OnEnable or by
            // newIconEvent, so it is skipped to avoid adding a second New badge.
            if (itemPrefab[key].item.activeInHierarchy)
            {
                continue;
            }
            else
            {
                itemPrefab[key].item.SetActive(true);
                itemPrefab[key].btn.interactable = true;

                // Any state other than SALE shows completeObj and hides the price; SALE does the
                // reverse.
                bool isShowPrice = dataManager.instance.saveObj.itemSituation[key] != itemSituation.SALE;
                itemPrefab[key].completeObj.SetActive(isShowPrice);
                itemPrefab[key].price.gameObject.SetActive(!isShowPrice);


                // A true flag means no tap has cleared it yet, so a copy of the shared New badge
                // is parented under the icon; passing false to SetParent keeps the badge's local
                // layout.
                if (dataManager.instance.saveObj.hasItem[key])
                {
                    GameObject newIcon = Instantiate(fieldSean.instance.newIconPanel, fieldSean.instance.newIconPanel.transform.position, Quaternion.identity);
                    newIcon.transform.SetParent(itemPrefab[key].gameObject.transform, false);
                }
            }
        }
        #region item2
        // The same reveal pass for item2 icons, keyed by hasItemFor2 and itemSituationFor2.
        foreach (int key in dataManager.instance.saveObj.hasItemFor2.Keys)
        {
            if (itemPrefab2[key].item.activeInHierarchy)
            {
                continue;
            }
            else
            {
                itemPrefab2[key].item.SetActive(true);
                itemPrefab2[key].btn.interactable = true;

                bool isShowPrice = dataManager.instance.saveObj.itemSituationFor2[key] != itemSituation.SALE;
                itemPrefab2[key].completeObj.SetActive(isShowPrice);
                itemPrefab2[key].price.gameObject.SetActive(!isShowPrice);


                if (dataManager.instance.saveObj.hasItemFor2[key])
                {
                    GameObject newIcon = Instantiate(fieldSean.instance.newIconPanel, fieldSean.instance.newIconPanel.transform.position, Quaternion.identity);
                    newIcon.transform.SetParent(itemPrefab2[key].gameObject.transform, false);
                }
            }
        }
        #endregion
        #region ごはん
        // The same reveal pass for food icons, keyed by hasFood and foodSituation.
        foreach (int key in dataManager.instance.saveObj.hasFood.Keys)
        {
            if (foodPrefab[key].item.activeInHierarchy)
            {
                continue;
            }
            else
            {
                foodPrefab[key].item.SetActive(true);
                foodPrefab[key].btn.interactable = true;

                bool isShowPrice = dataManager.instance.saveObj.foodSituation[key] != itemSituation.SALE;
                foodPrefab[key].completeObj.SetActive(isShowPrice);
                foodPrefab[key].price.gameObject.SetActive(!isShowPrice);

                if (dataManager.instance.saveObj.hasFood[key])
                {
                    GameObject newIcon = Instantiate(fieldSean.instance.newIconPanel, fieldSean.instance.newIconPanel.transform.position, Quaternion.identity);
                    newIcon.transform.SetParent(foodPrefab[key].gameObject.transform, false);
                }
            }
        }
        #endregion
        // After the grids are filled, a full garbage collection runs and dataManager is asked to
        // unload sprites.
        GC.Collect();
        dataManager.instance.unloadSprite();
    }


    IEnumerator Start()
    {
        // Waits for the bunneyInfo asset loaded through assetLoader under the names bunney and
        // bunneyInfo; the callback only stores it in info.
        yield return StartCoroutine
            (assetLoader.instance.load<bunneyInfo>("bunney", "bunneyInfo"
                    , delegate (bunneyInfo a)
                    {
                        info = a;
                        return;
                    }
            ));
        // No data, or an empty sprite or Android URL list, leaves the ad slots, separator and
        // wrapper untouched.
        if (info == null || info.sprites.Length == 0 || info.urls_Android.Length == 0)
        {
            yield break;
        }

        // Fills slots pairwise from index 0 and stops after the last index that both lists have;
        // with 3 sprites, 5 URLs and 4 slots, slots 0 to 2 are filled and the loop breaks at i = 2
        // because 2 >= 3 - 1.
        for (int i = 0; i < adPrefab.Length; i++)
        {


            adPrefab[i].setUrl(info.urls_Android[i]);
            adPrefab[i].setSprite(info.sprites[i]);
            adPrefab[i].gameObject.SetActive(true);
            if (i >= info.sprites.Length - 1 || i >= info.urls_Android.Length - 1)
            {
                break;
            }
        }
        adSepareter.SetActive(true);
        adPrefabWrap.SetActive(true);

    }

    /// <summary>
    /// Newアイコンの入力
    /// </summary>
    private void newIconEvent(contentsType type, int id, bool isShow)
    {
        // isShow true adds a badge and reveals the icon with its price and an enabled button;
        // false clears the saved flag and removes every child tagged new.
        if (type == contentsType.item)
        {
            if (isShow)
            {
                GameObject newIcon = Instantiate(fieldSean.instance.newIconPanel, Vector3.zero, Quaternion.identity);
                newIcon.transform.SetParent(itemPrefab[id].gameObject.transform, false);

                //表示させる
                itemPrefab[id].item.SetActive(true);
                itemPrefab[id].price.gameObject.SetActive(true);
                itemPrefab[id].btn.interactable = true;
            }
            else
            {
                // Clearing the flag here is what stops OnEnable and clickIcon from treating the
                // item as new again.
                dataManager.instance.saveObj.hasItem[id] = false;

                Transform trans = itemPrefab[id].gameObject.transform;
                foreach (Transform child in trans)
                {
                    // The badge copies are found by this tag, so the icon's other child objects
                    // are left in place.
                    if (child.tag == "new")
                    {
                        Destroy(child.gameObject);
                    }
                }
            }
        }
        else if (type == contentsType.item2)
        {
            // The same show or clear handling for item2 icons, using hasItemFor2.
            if (isShow)
            {
                GameObject newIcon = Instantiate(fieldSean.instance.newIconPanel, Vector3.zero, Quaternion.identity);
                newIcon.transform.SetParent(itemPrefab2[id].gameObject.transform, false);

                //表示させる
                itemPrefab2[id].item.SetActive(true);
                itemPrefab2[id].price.gameObject.SetActive(true);
                itemPrefab2[id].btn.interactable = true;
            }
            else
            {
                dataManager.instance.saveObj.hasItemFor2[id] = false;

                Transform trans = itemPrefab2[id].gameObject.transform;
                foreach (Transform child in trans)
                {
                    if (child.tag == "new")
                    {
                        Destroy(child.gameObject);
                    }
                }
            }
        }
        else if (type == contentsType.food)
        {
            // The same handling for food icons, using hasFood.
            if (isShow)
            {
                GameObject newIcon = Instantiate(fieldSean.instance.newIconPanel, Vector3.zero, Quaternion.identity);
                newIcon.transform.SetParent(foodPrefab[id].gameObject.transform, false);

                //表示させる
                foodPrefab[id].item.SetActive(true);
                foodPrefab[id].price.gameObject.SetActive(true);
                foodPrefab[id].btn.interactable = true;
            }
            else
            {
                dataManager.instance.saveObj.hasFood[id] = false;

                Transform trans = foodPrefab[id].gameObject.transform;
                foreach (Transform child in trans)
                {
                    if (child.tag == "new")
                    {
                        Destroy(child.gameObject);
                    }
                }
            }
        }
    }
    /// <summary>
    /// アイコンをクリック
    /// </summary>
    /// <param name="icon"></param>
    private void clickIcon(menuPanelIcons icon)
    {
        // The popup is built from icon.myID, which is the row's sprite field set in Awake.
        popUp.createContents(icon.myID);
        popUp.showContents();

        // Raising newEvent with false makes newIconEvent clear the flag and the badge, so a second
        // tap skips this call.
        if (dataManager.instance.saveObj.hasItem[icon.myID])
        {
            gameManager.instance.newEvent.Invoke(contentsType.item, icon.myID, false);
        }
    }

    /// <summary>
    /// アイコンをクリック
    /// </summary>
    /// <param name="icon"></param>
    private void clickIconFor2(menuPanelIcons icon)
    {
        popUp2.createContents(icon.myID);
        popUp2.showContents();

        if (dataManager.instance.saveObj.hasItemFor2[icon.myID])
        {
            gameManager.instance.newEvent.Invoke(contentsType.item2, icon.myID, false);
        }
    }
    /// <summary>
    /// アイコンをクリック
    /// </summary>
    /// <param name="icon"></param>
    private void clickIconFood(menuPanelIcons icon)
    {
        popUpFood.createContents(icon.myID);
        popUpFood.showContents();

        if (dataManager.instance.saveObj.hasFood[icon.myID])
        {
            gameManager.instance.newEvent.Invoke(contentsType.food, icon.myID, false);
        }
    }

    /// <summary>
    /// ポップアップのボタンを入力
    /// </summary>
    private void clickBuyBtn()
    {
        // popUp.mySituation picks the reaction. SALE suggests getting more money. BUY marks the
        // icon as bought and runs the comment, tutorial and level-up steps. SET shows where the
        // item can be placed and DISABLE removes it; both of those then close the panel.
        switch (popUp.mySituation)
        {
            case itemSituation.SALE:
                this.animateMenuPanels.showMoneyRecommend();
                break;
            case itemSituation.BUY:
                soundManager.instance.PlaySe("buy_item", soundManger_clipState.SE);
                itemPrefab[popUp.itemID].completeObj.SetActive(true);
                itemPrefab[popUp.itemID].price.gameObject.SetActive(false);
                commentManager.instance.showEvent(commentEvent.buyItem, contentsType.item, popUp.itemID);
                gameManager.instance.tutorial(tutorialType.buyItem, popUp.itemID);
                dataManager.instance.checkLevelUp(levelDataGoal.item, 1, true);
                break;
            case itemSituation.SET:
                itemManager.showCanDoSetItemPos(popUp.itemID);
                close();
                break;
            case itemSituation.DISABLE:
                itemManager.disableItemPos(popUp.itemID);
                close();
                break;
        }
    }

    /// <summary>
    /// ポップアップのボタンを入力
    /// </summary>
    private void clickBuyBtn2()
    {
        // Items whose type is not room follow the saved itemSituationFor2; room items follow the
        // popup's mySituation instead.
        if (dataManager.instance.itemStateFor2.param[popUp2.itemID].type != (int)itemType.room)
        {
            // A saved SALE state shows the money recommendation and returns before the purchase
            // steps.
            if (dataManager.instance.saveObj.itemSituationFor2[popUp2.itemID] == itemSituation.SALE)
            {
                this.animateMenuPanels.showMoneyRecommend();
                return;
            }

            soundManager.instance.PlaySe("buy_item", soundManger_clipState.SE);
            itemPrefab2[popUp2.itemID].completeObj.SetActive(true);
            itemPrefab2[popUp2.itemID].price.gameObject.SetActive(false);
            itemManager2.setAction(popUp2.itemID);
            commentManager.instance.showEvent(commentEvent.buyItem, contentsType.item2, popUp2.itemID);
            dataManager.instance.checkLevelUp(levelDataGoal.item, 1, true);

            // A field item also shows an expansion notice; a moveAndZoom above 1 switches to the
            // second wording, which has a smaller size tag.
            if (dataManager.instance.itemStateFor2.param[popUp2.itemID].type == (int)itemType.field)
            {
                string mes = "<size=20>敷地拡張 解禁</size>\n移動範囲が拡大しました！\n外にアイテムがおけるようになりました。";
                if (dataManager.instance.saveObj.moveAndZoom > 1)
                {
                    mes = "<size=15>敷地拡張 解禁</size>\n移動範囲が拡大しました！\n更に外に置けるアイテムの範囲が広がりました。";
                }
                yesNobox.instance.setText(mes, "OK", null);
                yesNobox.instance.setActive(true);
            }

        }
        else
        {


            switch (popUp2.mySituation)
            {
                case itemSituation.SALE:
                    this.animateMenuPanels.showMoneyRecommend();
                    break;
                case itemSituation.BUY:
                    soundManager.instance.PlaySe("buy_item", soundManger_clipState.SE);
                    itemPrefab2[popUp2.itemID].completeObj.SetActive(true);
                    itemPrefab2[popUp2.itemID].price.gameObject.SetActive(false);
                    itemManager2.setAction(popUp2.itemID);
                    commentManager.instance.showEvent(commentEvent.buyItem, contentsType.item2, popUp2.itemID);
                    dataManager.instance.checkLevelUp(levelDataGoal.item, 1, true);
                    break;
                // Any state other than SALE and BUY places the room item through setAction, plays
                // the set sound and closes the panel.
                default:
                    itemManager2.setAction(popUp2.itemID);
                    soundManager.instance.PlaySe("set_item", soundManger_clipState.SE);
                    close();
                    break;
            }
        }
    }

    /// <summary>
    /// ポップアップのボタンを入力
    /// </summary>
    private void clickBuyBtnFood()
    {
        // createFoodPopUp saves DISABLE before raising tapBuyBtn on an affordable purchase and
        // leaves SALE when money is short, so SALE here means no purchase happened.
        if (dataManager.instance.saveObj.foodSituation[popUpFood.foodID] == itemSituation.SALE)
        {
            this.animateMenuPanels.showMoneyRecommend();
            return;
        }

        soundManager.instance.PlaySe("buy_item", soundManger_clipState.SE);
        // foodPrefab is indexed by foodID, the row's sprite field, which matches the myID given to
        // the icon in Awake.
        foodPrefab[popUpFood.foodID].completeObj.SetActive(true);
        foodPrefab[popUpFood.foodID].price.gameObject.SetActive(false);
        // setFood receives the bought food and the panel closes afterward, unlike the money path
        // above, which does not call close.
        foodManager.setFood(popUpFood.foodID);
        commentManager.instance.showEvent(commentEvent.buyItem, contentsType.food, popUpFood.foodID);
        dataManager.instance.checkLevelUp(levelDataGoal.item, 1, true);

        close();
    }
}
