/*
 * Keeps at most one menu panel open at a time, with a shared black backdrop behind it. show closes
 * whatever nowOpen holds before activating the requested panel, records it in nowOpen and reports
 * it to analytics. close clears nowOpen, passes the closed panel to the interstitial counter and
 * hides both the panel and the backdrop. Closing a story or chara panel advances a counter that,
 * on every second such close, alternates between showing and loading an interstitial ad.
 * showMoneyRecommend builds a yes/no prompt whose accept action opens the coin purchase panel
 * through show.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
public class animateMenuPanels : MonoBehaviour {

    [SerializeField]
	Image blackBg;
	[SerializeField]
	GameObject store;
	[SerializeField]
	GameObject charaPanel;
	[SerializeField]
	GameObject storyPanel;
	[SerializeField]
	GameObject flyerPanel;
	[SerializeField]
	GameObject levelPanel;
	[SerializeField]
	GameObject infoPanel;
	[SerializeField]
	GameObject buyCoinPanel;

	//表示されてるパネルの名前---------------
	public panelName nowOpenPage {

		get {return nowOpen;}

	}

	
	//変数----------------------------------------------

	panelName nowOpen = panelName.empty;
	/// <summary>
	/// Counts closes of story and chara panels only; it sets the every-second-close ad cadence.
	/// </summary>
	int showForInterCount;
	/// <summary>
	/// Starts false, so the first qualifying trigger shows an interstitial and the next one loads
	/// one.
	/// </summary>
	bool loadOrShowAd;
	StringBuilder sb = new StringBuilder();

	//Method----------------------------------

	//パネルを表示する用、ここでかぶったら先に開かれてるのを閉じる
	public void show (panelName name) {
		
		// Asking for the panel that is already open does nothing; otherwise the previous panel is
		// closed first, which also runs its interstitial count.
		if (nowOpen != name) {

			close(nowOpen);

		} else if (nowOpen == name) {

			return;

		}

		nowOpen = name;

		//ひょうじ
		if (nowOpen != panelName.empty) {

			// show(panelName.empty) leaves the backdrop hidden, because close has just turned it
			// off.
			blackBg.gameObject.SetActive(true);

		}

		switch (name) {

			case panelName.store:

			store.SetActive(true);

			break;

			case panelName.chara:
			
			charaPanel.SetActive(true);

			break;

			case panelName.story:
			
			storyPanel.SetActive(true);

			break;

			case panelName.flyer:
			
			flyerPanel.SetActive(true);

			break;

			case panelName.level:
			
			levelPanel.SetActive(true);

			break;

			case panelName.info:
			
			infoPanel.SetActive(true);

			break;

			case panelName.buyCoin:
			
			buyCoinPanel.SetActive(true);

			break;

		}

		//アナリティクスにとっこー
		if (nowOpen != panelName.empty) {
			if (nowOpen == panelName.buyCoin)
			{
				// buyCoin and flyer are reported as purchase page views with their own labels;
				// every other panel goes through openPanel with its enum name.
				valsara.common.Analytics.showIAPPage("coin");
			} else if (nowOpen == panelName.flyer) {
				valsara.common.Analytics.showIAPPage("ticket");
			} else {
				valsara.common.Analytics.openPanel(nowOpen.ToString());
			}

		}

	}

	public void countEndShowInterstitial (panelName panel) {

		//各パネル閉じるごとにインスタンスまでカウンタ更新+4秒後にインタースティシャル処理
		switch (panel)
		{

			//もしインタースティシャル処理させるパネルを追加する事があったらここを辿る
			case panelName.story:
			case panelName.chara:

			this.showForInterCount++;

			// Example: close counts 2, 4 and 6 trigger the ad step in the order show, load, show.
			if (this.showForInterCount % 2 == 0)
			{

				if (loadOrShowAd) {

					admobManager.instance.loadInterstitial();
					loadOrShowAd = false;

				} else {

					admobManager.instance.showInterstitial();
					loadOrShowAd = true;

				}

			}

			break;

		}

	}

	public void close(panelName name) {

		//削除フラグ消す
		nowOpen = panelName.empty;

		this.countEndShowInterstitial(name);

		switch (name) {

			case panelName.store:

			store.SetActive(false);

			break;

			case panelName.chara:
			
			charaPanel.SetActive(false);

			break;

			case panelName.story:
			
			storyPanel.SetActive(false);

			break;

			case panelName.flyer:
			
			flyerPanel.SetActive(false);

			break;

			case panelName.level:
			
			levelPanel.SetActive(false);

			break;

			case panelName.info:
			
			infoPanel.SetActive(false);

			break;

			case panelName.buyCoin:
			
			buyCoinPanel.SetActive(false);

			break;

		}

		// The backdrop is hidden after any close, even for a panel that was not open.
		blackBg.gameObject.SetActive(false);

	}


	public void showMoneyRecommend () {


		sb.Append("<size=18>現在の所持コイン\n<b>");
		// "#,0" groups thousands, so 12345 is shown as 12,345.
		sb.AppendFormat("{0:#,0}", gameManager.instance.money);
		sb.Append("</b></size>\nコインが足りないようです。\n購入しますか？");

		yesNobox.instance.setText( sb.ToString(), "購入する", "購入しない");
		// Clearing the builder after use lets the next call start from empty text.
		this.sb.Length = 0;

		yesNobox.instance.setEvent(() => { show (panelName.buyCoin); });
		yesNobox.instance.setActive(true);

	}

}
