/*
 * Shows one catalogue item in a shared pop-up and drives its buy button through a per-item state
 * kept in the save data. createContents fills the texts, icon, indoor/outdoor label and character
 * heads, reads the saved state for the item and hands this object to popUp.init, after which
 * showContents opens the pop-up. A tap on the buy button moves the state on: sale to bought, then
 * bought to set, and after that set and disabled swap on each tap. A purchase charges the price,
 * the new state is written back under itemID, and tapBuyBtn is raised so listeners can refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
public class createItemPopUp : popUpContents {

	[SerializeField]
	private Text nameTxt;

	[SerializeField]
	private Text discTxt;

	[SerializeField]
	private Text priceTxt;

	[SerializeField]
	private Image sprite;

    /// <summary>
    /// Buy-button sprites indexed by (int)itemSituation; createContents maps DISABLE onto index 1,
    /// while clickBuyBtn indexes directly with the new state.
    /// </summary>
    [SerializeField]
    private Sprite[] mySituationSprite;

	[SerializeField]
	private Image inOrOutSideSprite;

	[SerializeField]
	private Text inOrOutSideTxt;
    /// <summary>
    /// Label tint for indoor items (inOrOut 1); colorOutRoom is used for every other inOrOut value.
    /// </summary>
    private Color colorInRoom = new Color(251f/255f, 99f/255f, 0, 255f/255f);
    private Color colorOutRoom = new Color(0,168f/255f,251f/255f,255f/255f);
	[SerializeField]
	private CharaIcon[] chara;

	[SerializeField]
	private ScrollRect charaRect;

	[SerializeField]
	private Sprite iconSprite;

	public Button buyBtn;

    public UnityEvent tapBuyBtn;

    [SerializeField]
    private Image buyBtnSprite;//登録済み＆販売中,登録済み＆販売中,非登録 or 購入済み、登録済み＆セット中

    [SerializeField]
    private Sprite charaDefaultSprite;

    public int itemID { get; private set; }

    public itemSituation mySituation{ get; private set; }

    /// <summary>
    /// Cached by createContents; a price of zero or below never allows a purchase in clickBuyBtn.
    /// </summary>
    int itemPrice;

	protected override void Awake() {
		base.Awake();
		buyBtn.onClick.AddListener (clickBuyBtn);

	}

	/// <summary>
	/// Only the SALE case can charge money, and it needs a positive price no higher than the
	/// current money; otherwise it only closes the pop-up and SALE is written back unchanged. Every
	/// path except the outdoor confirmation ends at the shared write-back and tapBuyBtn after the
	/// switch.
	/// </summary>
	private void clickBuyBtn() {
		switch (mySituation) {
		case itemSituation.SALE:

			if (itemPrice > 0 && itemPrice <= gameManager.instance.money) { //もし足りるなら決定＆書き戻し

                // When saveObj.moveAndZoom is 0 and the label set by createContents is the outdoor
                // one, the player is asked first; this branch returns, so the yes callback does
                // its own write-back and raises tapBuyBtn.
                if(dataManager.instance.saveObj.moveAndZoom==0 && inOrOutSideTxt.text== "室外用アイテム"){

                    yesNobox.instance.setText("「敷地拡張」を購入していないので外用アイテムは設置できませんが購入しますか？", "はい", "いいえ");
                    // Only the yes callback changes anything; the no callback is empty, and the
                    // dialog hides itself after either button.
                    yesNobox.instance.setEvent(
                        () => {
                            mySituation = itemSituation.BUY;
                            buyBtnSprite.sprite = mySituationSprite[(int)mySituation];
                            gameManager.instance.addAndShowMoney(-itemPrice, false);
                            dataManager.instance.saveObj.itemSituation[itemID] = mySituation;
                            tapBuyBtn.Invoke();
                        },
                        () => { }
                        
                    );
                    yesNobox.instance.setActive(true);
                    return;
                }else{
                    mySituation = itemSituation.BUY;
                    buyBtnSprite.sprite = mySituationSprite[(int)mySituation];
                    gameManager.instance.addAndShowMoney(-itemPrice, false);
                    // Refreshes the money line, which was shown because the item was on sale.
                    popUp.showMoney();
                }
				
			} else {
				closePopUp();
			}
			break;
		// Already bought: BUY becomes SET, and later taps swap SET and DISABLE.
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
        // The key is itemID, which createContents takes from the param's sprite value, not
        // itemKey.
        dataManager.instance.saveObj.itemSituation [itemID] = mySituation;
        tapBuyBtn.Invoke();

	}

	public void createContents(int itemKey) {
		nameTxt.text = dataManager.instance.itemState.param [itemKey].name;
		discTxt.text = dataManager.instance.itemState.param [itemKey].disc;
		priceTxt.text = dataManager.instance.itemState.param [itemKey].price.ToString ("#,0");
		sprite.sprite = dataManager.instance.loadSprite (contentsType.item, dataManager.instance.itemState.param [itemKey].spriteImg);
		inOrOutSideTxt.text = dataManager.instance.itemState.param [itemKey].inOrOut == 1 ? "室内用アイテム" : "室外用アイテム";
		inOrOutSideSprite.color = dataManager.instance.itemState.param [itemKey].inOrOut == 1 ? colorInRoom : colorOutRoom;

		//キャラの頭を設置
		charaRect.horizontalNormalizedPosition = 0;
		// Keys of owned characters; each listed playCharaID is checked against them.
		List<int> hasChara = new List<int> (dataManager.instance.saveObj.hasChara.Keys);
		int count = 0;
		for (int i = 0; i < dataManager.instance.itemState.param [itemKey].playCharaID.Length; i++) {
			int playFlag = dataManager.instance.itemState.param [itemKey].playCharaID [i];

			// A zero ID after the first entry takes no slot, but the first entry always takes one.
			// For example, {5, 0, 7} fills two slots with 5 and 7, so count = 2.
			if (playFlag == 0 && i > 0) {
				continue;
			}

			// Owned characters show their idle sprite in the icon frame; unowned ones show the
			// default frame with the character image hidden.
			if (hasChara.Contains (playFlag)) {
				//もってるなら
				this.chara [count].wrap.sprite = iconSprite;
				this.chara [count].chara.sprite = dataManager.instance.loadSprite (contentsType.chara, dataManager.instance.charaSprite.chara [playFlag].idleImgName);
				this.chara [count].chara.gameObject.SetActive (true);

			} else {
				this.chara [count].wrap.sprite = charaDefaultSprite;
				this.chara [count].chara.gameObject.SetActive (false);
			}
			this.chara [count].wrap.gameObject.SetActive (true);

			count++;
		}
		// Hides the slots left over from a previous item that had more heads.
		for (int i = count; i < this.chara.Length; i++) {
			this.chara [i].wrap.gameObject.SetActive (false);
		}

		// Horizontal scrolling is on only for more than three heads; the position was reset to 0
		// above so each item starts at the left.
		charaRect.horizontal=count > 3;



		//色々必要なの登録　アイテム本体と価格とセッショォン内で使ってるかの状態
		itemID = dataManager.instance.itemState.param [itemKey].sprite;
		itemPrice = dataManager.instance.itemState.param [itemKey].price;
		mySituation = dataManager.instance.saveObj.itemSituation.ContainsKey (itemID) ? dataManager.instance.saveObj.itemSituation [itemID] : itemSituation.SALE;
		int isBuyFlag = mySituation == itemSituation.DISABLE ? 1 : (int)mySituation;
		buyBtnSprite.sprite = mySituationSprite [isBuyFlag];

		// The money line is shown only while the item is still for sale.
		popUp.init (this.gameObject, mySituation == itemSituation.SALE);

	}

	public void showContents() {
		popUp.show ();
	}

	[System.Serializable]
	public class CharaIcon{
		public Image wrap;
		public Image  chara;
	}
}
