/*
 * Drives the coin purchase panel, where row i uses IAP key myIAPKeys[i] and reads its product id
 * from gameManager.instance.BuyItemsIAP. On enable, if the device is online, rows are filled with
 * the names and prices IAPManager has fetched, and the digits in each product name are stored in
 * MyCoin as that row's coin amount. A click forwards the key through IAPManager's click event and
 * locks every button. IAPManager's updateUI event then clears that row's spinner and unlocks the
 * buttons. getCoin turns a product id back into a row and returns its stored coin amount.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class buyCoinPanel : menuPanel
{
    [SerializeField] buyCoinContent[] buyCoinContents;

	/// <summary>
	/// Parsed coin amount per row; 0 means the row's text has not been filled yet, and
	/// showContentTxt skips rows that are already above 0.
	/// </summary>
	int[] MyCoin;
	/// <summary>
	/// Row i uses IAP key myIAPKeys[i]; with three entries, any row past index 2 would index
	/// outside this array.
	/// </summary>
	int[] myIAPKeys = new int[] { 1, 2, 3 };

	/// <summary>
	/// Matches every non-digit, so Replace keeps only the digits: "500 coins" becomes "500".
	/// </summary>
	Regex regexInt = new Regex("[^0-9]");

    /*---------------
    Awake
    ---------------*/
    public override void Awake ()
	{

		//ベースのAwake
		base.Awake();

		//MyID決める
		this.MyCoin = new int[this.buyCoinContents.Length];

		for (int i = 0; i < buyCoinContents.Length; i++)
		{
			this.buyCoinContents[i].myID = i;
			this.MyCoin[i] = 0;
			// Every row sends its clicks to ClickBuyBtn, passing its own index.
			this.buyCoinContents[i].btnClickAction = ClickBuyBtn;

		}
		
		//IAPMALにIAPイベント追加
		IAPManager.instance.IAPEvent.AddListener(IAPEvent);
	}
	
	void OnEnable () 
	{
		
		// When offline, an alert is shown and the rows keep whatever they last displayed.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{ 
			NativeMessenger.ShowAlert("インターネットに接続できません。",() => {});
			return;

		} 
		//コンテンツ呼ぶ
		this.showContentTxt();
		
	}
	
	
	/*---------------
	OnClick
	---------------*/
	private void ClickBuyBtn (int id) {
		
		//IAPManagerのItemCanUseがTrueならボタン有効
		if(IAPManager.instance.isItemCanUse(gameManager.instance.BuyItemsIAP[myIAPKeys[id]]) || MyCoin[id] != 0)
		{
			
			// The purchase goes ahead when the product is usable or the row already has a coin
			// amount; all buttons then stay locked until updateUI arrives.
			IAPManager.instance.IAPClickBuyBtnEvent.Invoke(myIAPKeys[id]);

			//押下処理開始したので全部無効
			this.btnAllInteractable(false);

		}

		// The row's spinner turns on whether or not the purchase started.
		this.nowLoadingSetActive(true, id);

		return;
		
	}
	
	
	/*---------------
	IAPEvent
	---------------*/
	
	
	private void IAPEvent (IAPType type, string itemName)
	{
		
		
		switch (type)
		{		
			//購入処理失敗
			case IAPType.initFail:
			this.nowLoadingSetActive(true);
			break;

			
			//表示項目変更
			case IAPType.updateUI:
			
			// Maps the product id back to a row index, or to -1 if no row matches.
			int key = itemNameCombertToMyKey(itemName);
			
			if(itemName == String.Empty || key >= 0)
			{

				this.nowLoadingSetActive(false, key);
				
				//押下処理完了したから有効
				this.btnAllInteractable(true);

			}
			
			break;
		}
		
	}
	
	
	/*---------------
	privateMethod showContent
	---------------*/
	
	private void showContentTxt ()
	{

		for (var i = 0; i < buyCoinContents.Length; i++)
		{
			
			int key = myIAPKeys[i];
			
			//IAPManagerのItemCanUseがFalseならローディングサークル回しっぱにする
			if(!IAPManager.instance.isItemCanUse(gameManager.instance.BuyItemsIAP[key])) this.nowLoadingSetActive(true, i);
			else this.nowLoadingSetActive(false, i);

			//一回でも取ってきてたら処理を止めて抜ける
			if( MyCoin[i] > 0 || IAPManager.instance.itemNames == null || IAPManager.instance.itemPrices == null) continue;
		
			//文字列の取得処理
			if(IAPManager.instance.itemNames[key] != String.Empty && IAPManager.instance.itemPrices[key] != String.Empty)
			{
			
				// int.Parse throws if the product name contains no digit.
				this.MyCoin[i] = combertIAPString(IAPManager.instance.itemNames[key]);
			
				buyCoinContents[i].gameObject.SetActive(true);

				//改行文字は最初の文字だけにしてる
				string itemNamesTxt = IAPManager.instance.itemNames[key];
				string[] separatingChars = { "(", "（" };
				// The display name is the text before the first half-width or full-width opening
				// parenthesis, so "100 Coins (extra)" shows "100 Coins".
				string[] subStr = itemNamesTxt.Split(separatingChars, System.StringSplitOptions.RemoveEmptyEntries);
				string appAddress = subStr[0];

				buyCoinContents[i].itemNameTxt.text = appAddress;

				string itemPricesTxt = IAPManager.instance.itemPrices[key];

				// The price gets 円 appended only when the fetched string does not already contain
				// it.
				if (itemPricesTxt.IndexOf("円") < 0) itemPricesTxt += "円";

				buyCoinContents[i].itemPriceTxt.text = itemPricesTxt;
			} else {
				
				// A row with an empty name or an empty price is hidden.
				buyCoinContents[i].gameObject.SetActive(false);

			}

		}
		
	}

	/// <summary>
	/// Returns the coin amount for a product id, or -1 for an empty or unknown id; the result is 0
	/// if that row has not been filled yet.
	/// </summary>
	public int getCoin (string itemName) {
		
		if(itemName == String.Empty)
		{
			Debug.LogError("itemNameが空だよ");
			return -1;

		}
		
		//IAPのitemNameIDを変換
		int key = itemNameCombertToMyKey(itemName);
		
		if(key >= 0)
		{
			
			return MyCoin[key];
			
		} else {

			Debug.LogError("gameManager.instance.BuyItemsIAP内にitemNameに合うものが無いよ");
			return -1;
		}
		
	}

	
	//文字列ID変換
	private int itemNameCombertToMyKey(string itemName)
	{
		
		//空文字だったら-1
		if(itemName == String.Empty)
		{
			
			Debug.LogError("itemNameが空だよ");
			return -1;
			
		} else {

			//IAPkeyから何か対象の文字列を探す
			//文字列が完全に一致したら、その番目（myID）を返す
			for (var i = 0; i < buyCoinContents.Length; i++)
			{
				
				// Compares for an exact match with each row's product id; the first matching row
				// wins.
				if(itemName == gameManager.instance.BuyItemsIAP[myIAPKeys[i]]) return i;

			}
		}
		
		//見つかんなかったらエラー
		return -1;
		
	}
	
	/*---------------
	privateMethod nowLoading
	---------------*/

	void nowLoadingSetActive (bool isShow)
	{

		for (var i = 0; i < buyCoinContents.Length; i++)
		{
			
			nowLoadingSetActive(true, i);

		}

	}
	
	/// <summary>
	/// The spinner and the button are opposites: showing the spinner disables that row's button.
	/// </summary>
	void nowLoadingSetActive (bool isShow, int buyCoinContentScriptKey)
	{

		if (buyCoinContentScriptKey < 0 || buyCoinContentScriptKey > buyCoinContents.Length)
		{
			
			//配列の長さと名前のIDがおかしかったらエラー
			Debug.LogError("そんなkeyはないよ");
			return;
		}
		
		buyCoinContents[buyCoinContentScriptKey].loading.SetActive(isShow);
		buyCoinContents[buyCoinContentScriptKey].btn.interactable = !isShow;

	}
	
	/*---------------
	privateMethod setter
	---------------*/
	void btnAllInteractable (bool isActive) {

		// Changes only the buttons and leaves the spinners as they are.
		for (var i = 0; i < buyCoinContents.Length; i++)
		{
			
				buyCoinContents[i].btn.interactable = isActive;

		}
		
	}

	int combertIAPString (string txt) {

		return int.Parse(regexInt.Replace(txt, String.Empty));

	}

}
