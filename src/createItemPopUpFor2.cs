/*
 * Shows a second-catalogue item in the shared pop-up and handles buying it, with two behaviours
 * chosen by the item's type. Furniture-like types are one-time purchases: a successful buy stores
 * DISABLE and leaves the button non-interactive. Room-type items follow the same sale, bought, set
 * and disabled cycle as the first catalogue. createContents fills the view and button from
 * saveObj.itemSituationFor2, showContents opens the pop-up, and clickBuyBtn charges money, writes
 * the new state and raises tapBuyBtn.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class createItemPopUpFor2 : popUpContents {

	[SerializeField]
	private Text nameTxt;

	[SerializeField]
	private Text discTxt;

	[SerializeField]
	private Text priceTxt;

	[SerializeField]
	private Image sprite;

	[SerializeField]
	private Sprite[] mySituationSprite;

	[SerializeField]
	private Image buyBtnSprite;
    
    public UnityEvent tapBuyBtn;

    public Button buyBtn;

    public int itemID { get; private set; }

    public itemSituation mySituation{ get; private set; }
    

    protected override void Awake()
    {
        base.Awake();
        buyBtn.onClick.AddListener(clickBuyBtn);

	}

    /// <summary>
    /// Items priced 0 ignore taps completely, so tapBuyBtn is not raised either.
    /// </summary>
    private void clickBuyBtn()
    {
        if (dataManager.instance.itemStateFor2.param[itemID].price == 0)
        {
            return;
        }



        // Non-room types act only while their saved state is SALE; once bought, a tap just falls
        // through to tapBuyBtn.
        if (dataManager.instance.itemStateFor2.param[itemID].type != (int)itemType.room)
        {
            //テーブルとかの家具場
            if (dataManager.instance.saveObj.itemSituationFor2[itemID] == itemSituation.SALE && dataManager.instance.itemStateFor2.param[itemID].price <= gameManager.instance.money)
            {
                //テーブルの場合,数足りてたら購入で
                if(dataManager.instance.itemStateFor2.param[itemID].type == (int)itemType.onir && dataManager.instance.itemStateFor2.param[itemID].count > dataManager.instance.saveObj.tableCount+1 )
                {

                    // Tables must be bought in order: a table's count may be at most tableCount +
                    // 1. With tableCount 2, a count-3 table can be bought, but a count-4 one stops
                    // here and nothing is charged.
                    yesNobox.instance.setText("まだこのテーブルは買えません。先にひとつ前のテーブルを購入ください", "はい");
                    yesNobox.instance.setActive(true);
                    return;
                }

                //アイテムの場合、外用アイテム持ってるかで
                bool hasOutItem = true;
                // Only the field expansion with count 1 checks the first catalogue for an outdoor
                // item, meaning a saved entry whose inOrOut is 2 and whose state is past SALE.
                // Other items skip the check and count as having one.
                if (dataManager.instance.itemStateFor2.param[itemID].type == (int)itemType.field && dataManager.instance.itemStateFor2.param[itemID].count == 1)
                {
                    hasOutItem = false;
                    foreach(KeyValuePair<int,itemSituation> item in dataManager.instance.saveObj.itemSituation)
                    {
                        if(dataManager.instance.itemState.param[item.Key].inOrOut == 2 && item.Value != itemSituation.SALE)
                        {
                            hasOutItem = true;
                            break;
                        }
                    }
                }
                // No outdoor item is owned, so the player confirms first. This branch returns, so
                // the yes callback carries out the whole purchase itself.
                if (!hasOutItem)
                {
                    //外用アイテム持ってないのでメッセージだすよ
                    yesNobox.instance.setText("まだ外に設置できるアイテムを持っていません。「敷地拡張」を購入してもアイテムを設置できませんが購入しますか？", "はい", "いいえ");
                    yesNobox.instance.setEvent(
                        ()=> {
                            dataManager.instance.saveObj.itemSituationFor2[itemID] = itemSituation.DISABLE;
                            buyBtnSprite.sprite = mySituationSprite[(int)itemSituation.DISABLE];
                            buyBtn.interactable = false;
                            gameManager.instance.addAndShowMoney(-dataManager.instance.itemStateFor2.param[itemID].price, false);
                            // tapBuyBtn and closing are deferred by 0.1 seconds through
                            // fieldSean.instance.delay.
                            StartCoroutine(fieldSean.instance.delay(0.1f, () => {
                                tapBuyBtn.Invoke();
                                closePopUp();
                            }));
                            
                        },
                        ()=> { }
                    );
                    yesNobox.instance.setActive(true);
                    return;
                }else
                {
                    // DISABLE marks the furniture as owned, and the button stays non-interactive,
                    // which matches what createContents sets for any state other than SALE.
                    dataManager.instance.saveObj.itemSituationFor2[itemID] = itemSituation.DISABLE;
                    buyBtnSprite.sprite = mySituationSprite[(int)itemSituation.DISABLE];
                    buyBtn.interactable = false;
                    gameManager.instance.addAndShowMoney(-dataManager.instance.itemStateFor2.param[itemID].price, false);
                    closePopUp();
                }
            }
            else if (dataManager.instance.saveObj.itemSituationFor2[itemID] == itemSituation.SALE && dataManager.instance.itemStateFor2.param[itemID].price > gameManager.instance.money)
            {
                // Cannot afford it: the pop-up just closes and the state stays SALE.
                closePopUp();
            }
        }
        else
        {
            //壁紙系
            switch (mySituation)
            {
                // Room items: SALE charges only when the price is affordable, and the pop-up
                // closes either way.
                case itemSituation.SALE:
                    if (dataManager.instance.itemStateFor2.param[itemID].price<= gameManager.instance.money)
                    { //もし足りるなら決定＆書き戻し
                        mySituation = itemSituation.BUY;
                        buyBtnSprite.sprite = mySituationSprite[(int)mySituation];
                        gameManager.instance.addAndShowMoney(-dataManager.instance.itemStateFor2.param[itemID].price, false);
                    }
                    
                    closePopUp();
                    break;

                // BUY becomes SET, and later taps swap SET and DISABLE, as in the first catalogue.
                case itemSituation.BUY:
                    mySituation = itemSituation.SET;
                    closePopUp();
                    break;

                case itemSituation.SET:
                    mySituation = itemSituation.DISABLE;
                    closePopUp();
                    break;

                case itemSituation.DISABLE:
                    mySituation = itemSituation.SET;
                    closePopUp();
                    break;

            }
            // Only room items reach this write-back; the furniture paths store their state
            // directly.
            dataManager.instance.saveObj.itemSituationFor2[itemID] = mySituation;
        }
        // Reached by every path that did not return, including unaffordable and already-owned
        // furniture.
        tapBuyBtn.Invoke();
    }

    public void createContents(int itemKey) {
		nameTxt.text = dataManager.instance.itemStateFor2.param [itemKey].name;
		discTxt.text = dataManager.instance.itemStateFor2.param [itemKey].disc;
		priceTxt.text = dataManager.instance.itemStateFor2.param [itemKey].price.ToString ("#,0");
		// Icons load from the icon/ sub-path under the item2 contents type.
		sprite.sprite = dataManager.instance.loadSprite (contentsType.item2, "icon/"+dataManager.instance.itemStateFor2.param [itemKey].spriteImgIcon);


		//色々必要なの登録　アイテム本体と価格とセッショォン内で使ってるかの状態
		itemID = dataManager.instance.itemStateFor2.param [itemKey].sprite;
		// An item with no save entry counts as SALE.
		mySituation = dataManager.instance.saveObj.itemSituationFor2.ContainsKey (itemID) ? dataManager.instance.saveObj.itemSituationFor2 [itemID] : itemSituation.SALE;

        if (dataManager.instance.itemStateFor2.param[itemID].type != (int)itemType.room)
        {
            //テーブルとかの家具場
            buyBtnSprite.sprite = mySituationSprite[(int)dataManager.instance.saveObj.itemSituationFor2[itemKey]];
            buyBtn.interactable = dataManager.instance.saveObj.itemSituationFor2[itemKey] == itemSituation.SALE;
        }
        else
        {
            //壁紙
            int isBuyFlag = mySituation == itemSituation.DISABLE ? 1 : (int)mySituation;
            buyBtnSprite.sprite = mySituationSprite[isBuyFlag];
            buyBtn.interactable = mySituation != itemSituation.SET;
        }
		popUp.init (this.gameObject, mySituation == itemSituation.SALE);

	}

	public void showContents() {
		popUp.show ();
	}

}
