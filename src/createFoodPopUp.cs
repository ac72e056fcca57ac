/*
 * Fills a food popup from foodState and handles its buy button. An affordable SALE food is
 * switched to DISABLE, its price is deducted and the button is locked, while an unaffordable one
 * closes the popup. In both cases tapBuyBtn then fires, so the listener can react to the saved
 * state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class createFoodPopUp : popUpContents
{
    [SerializeField] private Text nameTxt;
    [SerializeField] private Text discTxt;
    [SerializeField] private Text priceTxt;
    [SerializeField] private Image sprite;

    /// <summary>
    /// Indexed by the itemSituation value cast to int, so it needs an entry for each state that
    /// foodSituation can hold.
    /// </summary>
    [SerializeField] private Sprite[] mySituationSprite;
    [SerializeField] private Image buyBtnSprite;

    /// <summary>
    /// ボタンをタップ
    /// <para>引数無し</para>
    /// </summary>
    public UnityEvent tapBuyBtn;

    public int foodID
    {
        get; private set;
    }

    protected override void Awake()
    {
        base.Awake();
        btn.onClick.AddListener(clickBuyBtn);
    }

    private void clickBuyBtn()
    {
        // A price of 0, or a food not in SALE, returns before tapBuyBtn fires, so listeners hear
        // nothing in those cases.
        if (dataManager.instance.foodState.param[foodID].price == 0 || dataManager.instance.saveObj.foodSituation[foodID] != itemSituation.SALE)
        {
            return;
        }

        if (dataManager.instance.foodState.param[foodID].price <= gameManager.instance.money)
        {
            // DISABLE is saved before tapBuyBtn fires, which lets the listener tell a purchase
            // from a tap without enough money.
            dataManager.instance.saveObj.foodSituation[foodID] = itemSituation.DISABLE;
            buyBtnSprite.sprite = mySituationSprite[(int)itemSituation.DISABLE];

            btn.interactable = false;
            gameManager.instance.addAndShowMoney(-dataManager.instance.foodState.param[foodID].price, false);
            this.popUp.showMoney();
        }
        else if (dataManager.instance.foodState.param[foodID].price > gameManager.instance.money)
        {
            closePopUp();
        }
        tapBuyBtn.Invoke();
    }

    /// <summary>
    /// ポップアップのコンテンツを作成
    /// </summary>
    public void createContents(int itemKey)
    {
        nameTxt.text = dataManager.instance.foodState.param[itemKey].name;
        discTxt.text = dataManager.instance.foodState.param[itemKey].disc;
        priceTxt.text = dataManager.instance.foodState.param[itemKey].price.ToString("#,0");
        sprite.sprite = dataManager.instance.loadSprite(contentsType.food, dataManager.instance.foodState.param[dataManager.instance.foodState.param[itemKey].sprite].foodImgName);
        // foodID is taken from the row's sprite field, while the situation below is read with
        // itemKey itself.
        foodID = dataManager.instance.foodState.param[itemKey].sprite;

        buyBtnSprite.sprite = mySituationSprite[(int)dataManager.instance.saveObj.foodSituation[itemKey]];

        btn.interactable = dataManager.instance.saveObj.foodSituation[itemKey] == itemSituation.SALE;
        this.popUp.init(this.gameObject, this.btn.interactable);
    }

    /// <summary>
    /// ポップアップを表示
    /// </summary>
    public void showContents()
    {
        this.popUp.show();
    }
}
