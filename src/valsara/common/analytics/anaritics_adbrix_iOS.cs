using UnityEngine;

namespace valsara.common.analytics
{
	[RequireComponent(typeof(AdBrixPluginIOS))]
	public class anaritics_adbrix_iOS : anaritics_adbrix_base, Ianaritics_BasicGame
		, Ianaritics_IAP
		, Ianaritics_Uniq
	{
		protected override void Awake()
		{
			base.Awake();
		}
		
		string getCurrencyCode(string currencyCode)
		{
			string rest = "UNKNOWN";
			switch (currencyCode)
			{
				case "JPY":
					rest = AdBrixPluginIOS.AdBrixCurrencyName((int)AdBrixPluginIOS.AdBrixCurrency.JP_JPY);
					break;
				case "USD":
					rest = AdBrixPluginIOS.AdBrixCurrencyName((int)AdBrixPluginIOS.AdBrixCurrency.US_USD);
					break;
				case "CNY":
					rest = AdBrixPluginIOS.AdBrixCurrencyName((int)AdBrixPluginIOS.AdBrixCurrency.CN_CNY);
					break;
				case "EUR":
					rest = AdBrixPluginIOS.AdBrixCurrencyName((int)AdBrixPluginIOS.AdBrixCurrency.EU_EUR);
					break;
				case "GBP":
					rest = AdBrixPluginIOS.AdBrixCurrencyName((int)AdBrixPluginIOS.AdBrixCurrency.UK_GBP);
					break;
				case "HKD":
					rest = AdBrixPluginIOS.AdBrixCurrencyName((int)AdBrixPluginIOS.AdBrixCurrency.HK_HKD);
					break;
				case "KRW":
					rest = AdBrixPluginIOS.AdBrixCurrencyName((int)AdBrixPluginIOS.AdBrixCurrency.KR_KRW);
					break;
			}
			return rest;
		}

		/// <summary>
		/// 初回起動
		/// </summary>
		/// <param name="name"></param>
		public void appFirstOpen(string name)
		{
			AdBrixPluginIOS.FirstTimeExperience(name);
		}

		/// <summary>
		/// チュートリアル スタート
		/// </summary>
		/// <param name="name"></param>
		public void startTutorial(string name)
		{
			AdBrixPluginIOS.FirstTimeExperience(name);
		}

		/// <summary>
		/// チュートリアル 終了
		/// </summary>
		/// <param name="name"></param>
		public void endTutorial(string name)
		{
			AdBrixPluginIOS.FirstTimeExperience(name);
		}

		/// <summary>
		/// チュートリアル スキップ
		/// </summary>
		/// <param name="name"></param>
		public void skipTutorial(string name)
		{
			AdBrixPluginIOS.FirstTimeExperience(name);
		}

		/// <summary>
		/// レベルアップ　現在のレベル
		/// </summary>
		/// <param name="name"></param>
		/// <param name="level"></param>
		public void levelUp(string name, int level)
		{
			AdBrixPluginIOS.RetentionWithParam(name, level.ToString());
		}

		/// <summary>
		/// アンロック
		/// </summary>
		/// <param name="name"></param>
		/// <param name="type"></param>
		/// <param name="itemName"></param>
		public void unlockItem(string name, string type, string itemName)
		{
			string key = string.Empty;
			if (!string.IsNullOrEmpty(type))
			{
				key = string.Format("{0}_{1}", type, itemName);
			}
			else
			{
				key = itemName;
			}

			AdBrixPluginIOS.RetentionWithParam(name, key);
		}

		/// <summary>
		/// ページ訪問
		/// </summary>
		/// <param name="name"></param>
		/// <param name="type"></param>
		public void openPanel(string name, string type)
		{
			AdBrixPluginIOS.RetentionWithParam(name, type);
		}

		/// <summary>
		/// 仮想通貨を使った時
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		public void useVirtualMoney(string name, double value)
		{
			AdBrixPluginIOS.RetentionWithParam(name, value.ToString());
		}

		/// <summary>
		/// シェアした
		/// </summary>
		/// <param name="name"></param>
		/// <param name="socialName"></param>
		/// <param name="type"></param>
		public void share(string name, string socialName, string type = null)
		{
			string key = string.Empty;
			if (!string.IsNullOrEmpty(type))
			{
				key = string.Format("{0}_{1}", socialName, type);
			}
			else
			{
				key = socialName;
			}

			AdBrixPluginIOS.RetentionWithParam(name, key);
		}
		/// <summary>
		/// レビューした
		/// </summary>
		/// <param name="name"></param>
		/// <param name="type"></param>
		public void review(string name, string type = null)
		{
			if (!string.IsNullOrEmpty(type))
			{
				AdBrixPluginIOS.RetentionWithParam(name, type);
			}
			else
			{
				AdBrixPluginIOS.RetentionWithParam(name, "UNKNOWN");
			}
		}

		/// <summary>
		/// アプリ更新
		/// </summary>
		/// <param name="name"></param>
		/// <param name="version"></param>
		public void updateApp(string name, string version = null)
		{
			AdBrixPluginIOS.RetentionWithParam(name, Application.version);
		}

		/// <summary>
		/// 課金ページの表示
		/// </summary>
		/// <param name="name"></param>
		/// <param name="type"></param>
		public void showIAPPage(string name, string type)
		{
			AdBrixPluginIOS.RetentionWithParam(name, type);
		}

		/// <summary>
		/// 自分が選択した時
		/// </summary>
		/// <param name="name"></param>
		/// <param name="itemName"></param>
		/// <param name="itemCategory"></param>
		/// <param name="itemID"></param>
		/// <param name="itemPrice"></param>
		/// <param name="currencyCode"></param>
		/// <param name="value"></param>
		public void selectIAPContent(string name, string itemName, string itemCategory, string itemID, int itemPrice, string currencyCode, double value)
		{
			purchas = new purchasObj();
			purchas.start = false;
			purchas.itemName = itemName;
			purchas.itemCategory = itemCategory;
			purchas.itemID = itemID;
			purchas.itemPrice = itemPrice;
			purchas.currencyCode = getCurrencyCode(currencyCode);
			purchas.value = value;

			AdBrixPluginIOS.RetentionWithParam(name, itemName);
		}

		/// <summary>
		/// 購入ダイアログを出した
		/// </summary>
		/// <param name="name"></param>
		/// <param name="currencyCode"></param>
		/// <param name="value"></param>
		public void startBuyIAP(string name, string currencyCode, double value)
		{
			if (purchas == null)
			{
				return;
			}
			purchas.start = true;
			AdBrixPluginIOS.RetentionWithParam(name, purchas.itemName);
		}

		/// <summary>
		/// 購入完了した時
		/// </summary>
		/// <param name="name"></param>
		/// <param name="currencyCode"></param>
		/// <param name="value"></param>
		public void completeBuyIAP(string name, string transactionID, string currencyCode, double value)
		{
			if (purchas == null || !purchas.start)
			{
				return;
			}
			AdBrixPluginIOS.AdBrixPurchase(transactionID
				, purchas.itemID
				, purchas.itemName
				, purchas.value
				, 1
				, purchas.currencyCode
				, purchas.itemCategory);
			purchas = null;
		}

		/// <summary>
		/// 購入エラー
		/// </summary>
		/// <param name="name"></param>
		/// <param name="currencyCode"></param>
		/// <param name="value"></param>
		public void failIAP(string name, string transactionID, string currencyCode, double value, string contentType, string content)
		{
			if (purchas != null)
			{
				AdBrixPluginIOS.RetentionWithParam(name, purchas.itemName);
			}
			else
			{
				AdBrixPluginIOS.RetentionWithParam(name, content);
			}
			purchas = null;
		}

		/// <summary>
		/// 最初のストーリースキップ
		/// </summary>
		/// <param name="name"></param>
		public void firstStorySkip(string name)
		{
			AdBrixPluginIOS.FirstTimeExperience(name);
		}

		/// <summary>
		/// レベル１クリア
		/// </summary>
		/// <param name="name"></param>
		public void clearLevel1(string name)
		{
			AdBrixPluginIOS.SetCustomCohort((int)AdBrixPluginIOS.AdBrixCohortVariable.COHORT_VARIABLE_1, name);
		}

		/// <summary>
		/// ３回目訪問
		/// </summary>
		/// <param name="name"></param>
		public void vist3times(string name)
		{
			AdBrixPluginIOS.SetCustomCohort((int)AdBrixPluginIOS.AdBrixCohortVariable.COHORT_VARIABLE_2, name);
		}

		/// <summary>
		/// 10分遊んだ
		/// </summary>
		/// <param name="name"></param>
		public void play10Minutes(string name)
		{
			AdBrixPluginIOS.SetCustomCohort((int)AdBrixPluginIOS.AdBrixCohortVariable.COHORT_VARIABLE_3, name);
		}
	}
}
