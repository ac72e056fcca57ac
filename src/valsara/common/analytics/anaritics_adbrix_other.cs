/*
 * The fallback analytics component used on platforms other than Android and iOS. Each interface
 * method only writes a console message when AnariticsSetting.DEBUG_LOG is true. Each message
 * starts with the name of the reporting method, obtained through reflection, followed by Japanese
 * text and some of the arguments. The event name passed in as name never appears in the output. No
 * purchase record is kept, so the purchase methods log regardless of call order.
 */
using UnityEngine;

namespace valsara.common.analytics
{
	public class anaritics_adbrix_other : anaritics_adbrix_base, Ianaritics_BasicGame
		, Ianaritics_IAP
		, Ianaritics_Uniq
	{

		/// <summary>
		/// Adds a fixed prefix, so a call logs a line such as "ANARITICS : levelUp レベルアップ LV 5".
		/// </summary>
		void showLog(string msg)
		{

			if (AnariticsSetting.DEBUG_LOG)
			{
				Debug.Log(string.Format("ANARITICS : {0}", msg));
			}
		}

		public void appFirstOpen(string name)
		{
			// GetCurrentMethod().Name yields the enclosing method's name, here "appFirstOpen".
			showLog(string.Format("{0} 初回起動", System.Reflection.MethodBase.GetCurrentMethod().Name));
		}

		public void startTutorial(string name)
		{
			showLog(string.Format("{0} チュートリアル スタート", System.Reflection.MethodBase.GetCurrentMethod().Name));
		}

		public void endTutorial(string name)
		{
			showLog(string.Format("{0} チュートリアル 終了", System.Reflection.MethodBase.GetCurrentMethod().Name));
		}

		public void skipTutorial(string name)
		{
			showLog(string.Format("{0} チュートリアル スキップ", System.Reflection.MethodBase.GetCurrentMethod().Name));
		}

		public void levelUp(string name, int level)
		{
			// For example, levelUp("LevelUp", 5) logs the level number 5 after the method name.
			showLog(string.Format("{0} レベルアップ LV {1}", System.Reflection.MethodBase.GetCurrentMethod().Name,level));
		}

		public void unlockItem(string name, string type, string itemName)
		{
			// Both parts are logged as passed; unlike the device components, they are not joined
			// with an underscore.
			showLog(string.Format("{0} アイテムをアンロック :  タイプ {1} 名前 {2} ", System.Reflection.MethodBase.GetCurrentMethod().Name, type, itemName));
		}

		public void openPanel(string name, string type)
		{
			showLog(string.Format("{0} パネルをオープン : {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, type));
		}

		public void useVirtualMoney(string name, double value)
		{
			showLog(string.Format("{0} 仮想通貨の使用 : {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, value));
		}

		public void share(string name, string socialName, string type = null)
		{
			if(type == null)
			{
				// Without a type, the message ends after the comma with empty text.
				type = string.Empty;
			}
			showLog(string.Format("{0} シェア {1}, {2}", System.Reflection.MethodBase.GetCurrentMethod().Name, socialName, type));
		}

		public void review(string name, string type = null)
		{
			if (type == null)
			{
				// Logs empty text where the device components would send "UNKNOWN".
				type = string.Empty;
			}
			showLog(string.Format("{0} 評価 :{1}", System.Reflection.MethodBase.GetCurrentMethod().Name, type));
		}

		public void updateApp(string name, string version = null)
		{
			// Analytics.updateApp passes no version, so the default null applies and this part of
			// the message is empty.
			showLog(string.Format("{0} アプリのアップデート :{1}", System.Reflection.MethodBase.GetCurrentMethod().Name, version));
		}

		public void showIAPPage(string name, string type)
		{
			showLog(string.Format("{0} 課金ページのオープン :{1}", System.Reflection.MethodBase.GetCurrentMethod().Name, type));
		}

		public void selectIAPContent(string name, string itemName, string itemCategory, string itemID, int itemPrice, string currencyCode, double value)
		{
			// Only the item name is logged; category, ID and prices are not shown.
			showLog(string.Format("{0} 課金アイテムを選択 :{1}", System.Reflection.MethodBase.GetCurrentMethod().Name, itemName));
		}

		public void startBuyIAP(string name, string currencyCode, double value)
		{
			// Logs the currency code exactly as given; it is not mapped to a currency name.
			showLog(string.Format("{0} 課金 購入スタート :{1} {2}", System.Reflection.MethodBase.GetCurrentMethod().Name, currencyCode, value));
		}

		public void completeBuyIAP(string name, string transactionID,string currencyCode, double value)
		{
			// Logs even without a prior selectIAPContent or startBuyIAP, because no purchase
			// record is checked here.
			showLog(string.Format("{0} 課金 購入完了 :{1} {2}", System.Reflection.MethodBase.GetCurrentMethod().Name, currencyCode, value));
		}

		public void failIAP(string name, string transactionID, string currencyCode, double value, string contentType, string content)
		{
			showLog(string.Format("{0} 課金 購入エラー :{1} {2}", System.Reflection.MethodBase.GetCurrentMethod().Name, currencyCode, value));
		}

		public void firstStorySkip(string name)
		{
			showLog(string.Format("{0} 最初のストーリーをスキップ", System.Reflection.MethodBase.GetCurrentMethod().Name));
		}

		public void clearLevel1(string name)
		{
			// Reached through Analytics.levelUp(1), so this line appears just before the level-up
			// message.
			showLog(string.Format("{0} レベル1クリア", System.Reflection.MethodBase.GetCurrentMethod().Name));
		}

		public void vist3times(string name)
		{
			showLog(string.Format("{0} 3回目の起動", System.Reflection.MethodBase.GetCurrentMethod().Name));
		}

		public void play10Minutes(string name)
		{
			showLog(string.Format("{0} 10分以上遊んだユーザー", System.Reflection.MethodBase.GetCurrentMethod().Name));
		}
	}
}
