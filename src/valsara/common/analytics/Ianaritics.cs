namespace valsara.common.analytics
{
	/// <summary>ゲームの基本イベント</summary>
	public interface Ianaritics_BasicGame
	{
		void appFirstOpen(string name);
		void startTutorial(string name);
		void endTutorial(string name);
		void skipTutorial(string name);
		void levelUp(string name, int level);
		void unlockItem(string name, string type, string itemName);
		void openPanel(string name, string type);
		void useVirtualMoney(string name, double value);
		void share(string name, string socialName, string type = null);
		void review(string name, string type = null);
		void updateApp(string name, string version = null);
	}

	/// <summary>課金イベント</summary>
	public interface Ianaritics_IAP
	{
		void showIAPPage(string name, string type);
		void selectIAPContent(string name, string itemName, string itemCategory, string itemID, int itemPrice, string currencyCode, double value);
		void startBuyIAP(string name, string currencyCode, double value);
		void completeBuyIAP(string name, string transactionID, string currencyCode, double value);
		void failIAP(string name, string transactionID, string currencyCode, double value, string contentType, string content);
	}

	/// <summary>このゲーム独自のイベント</summary>
	public interface Ianaritics_Uniq
	{
		void firstStorySkip(string name);
		void clearLevel1(string name);
		void vist3times(string name);
		void play10Minutes(string name);
	}
}
