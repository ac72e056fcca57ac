/*
 * A static facade that game code calls to report analytics events under fixed event names. On
 * first use it creates a persistent GameObject with one platform component: Android, iOS, or a
 * logging fallback. It then looks up the Ianaritics_BasicGame, Ianaritics_IAP and Ianaritics_Uniq
 * interfaces on that object and forwards each call to them. The purchase calls share state.
 * startBuyIAP builds a local transaction ID from the stored purchase count and a per-device ID
 * kept in PlayerPrefs, and completeBuyIAP and failIAP send that ID on.
 */
using valsara.common.analytics;
using UnityEngine;
using System;

namespace valsara.common
{
	public static class Analytics
	{
		
		private static GameObject _instance = null;
		/// <summary>
		/// Created lazily, so any event call works even if initarize was never called.
		/// </summary>
		private static GameObject instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = setUpObj();
				}
				return _instance;
			}
		}
		private static Ianaritics_BasicGame _basic = null;
		/// <summary>
		/// Cached after the first successful lookup. If the component lacks the interface, it logs
		/// an error on every access and returns null, so the forwarded call then throws a
		/// NullReferenceException.
		/// </summary>
		private static Ianaritics_BasicGame basic
		{
			get
			{
				if(_basic == null)
				{
					_basic = instance.GetComponent<Ianaritics_BasicGame>();
					if(_basic == null)
					{
						Debug.LogError("Ianaritics_BasicGame インターフェイスが継承されてません");
					}
				}
				return _basic;
			}
		}
		private static Ianaritics_IAP _iap = null;
		private static Ianaritics_IAP iap {
			get
			{
				if (_iap == null)
				{
					_iap = instance.GetComponent<Ianaritics_IAP>();
					if (_iap == null)
					{
						Debug.LogError("Ianaritics_IAP インターフェイスが継承されてません");
					}
				}
				return _iap;
			}
		}
		private static Ianaritics_Uniq _uniq = null;
		private static Ianaritics_Uniq uniq
		{
			get
			{
				if (_uniq == null)
				{
					_uniq = instance.GetComponent<Ianaritics_Uniq>();
					if (_uniq == null)
					{
						Debug.LogError("Ianaritics_Uniq インターフェイスが継承されてません");
					}
				}
				return _uniq;
			}
		}


		/// <summary>
		/// Empty until startBuyIAP runs. After that it keeps the latest ID until the next
		/// startBuyIAP.
		/// </summary>
		private static string localTransactionID = string.Empty;
		private static string _uuid;
		/// <summary>
		/// ユーザーの個人の番号
		/// </summary>
		private static string uuid
		{
			get
			{
				// Loads the ID from PlayerPrefs, or generates one and stores it, so the ID stays
				// the same across launches until the key is deleted.
				if(_uuid == null)
				{
					if (PlayerPrefs.HasKey(AnariticsSetting.PP_IAP_USER_ID))
					{
						_uuid = PlayerPrefs.GetString(AnariticsSetting.PP_IAP_USER_ID);
					} else
					{
						_uuid = createUUID();
						PlayerPrefs.SetString(AnariticsSetting.PP_IAP_USER_ID, _uuid);
					}
				}
				return _uuid;
			}
		}

		private static int _iapCount;
		/// <summary>
		/// 課金した回数
		/// </summary>
		private static int iapCount
		{
			get
			{
				// Zero counts as not loaded, so while the stored count is 0, PlayerPrefs is read
				// on every access.
				if (_iapCount <= 0)
				{
					_iapCount = PlayerPrefs.GetInt(AnariticsSetting.PP_IAP_purchas_COUNT,0);
				}
				return _iapCount;
			}
			set
			{
				// Each write persists at once. This is why the increment in completeBuyIAP is
				// saved.
				_iapCount = value;
				PlayerPrefs.SetInt(AnariticsSetting.PP_IAP_purchas_COUNT, _iapCount);
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public static void initarize()
		{
			if (_instance == null)
			{
				_instance = setUpObj();
			}

			// The stored flag makes the first-open event go out only once until AnariticsSetting
			// deletes the key.
			if (!PlayerPrefs.HasKey(AnariticsSetting.PP_FIRST_ACCESS_APP))
			{
				basic.appFirstOpen("FirstOpenApp");
				PlayerPrefs.SetInt(AnariticsSetting.PP_FIRST_ACCESS_APP, 1);
			}
		}

		public static void adbrixConnectionTest()
		{
			
		}
		
		/// <summary>
		/// チュートリアル スタート
		/// </summary>
		public static void startTutorial()
		{
			basic.startTutorial("StartTutorial");
		}

		/// <summary>
		/// チュートリアル 終了
		/// </summary>
		public static void endTutorial()
		{
			basic.endTutorial("EndTutorial");			
		}

		/// <summary>
		/// チュートリアル スキップ
		/// </summary>
		public static void skipTutorial()
		{
			basic.skipTutorial("SkipTutorial");
		}

		/// <summary>
		/// レベルアップ　現在のレベル
		/// </summary>
		/// <param name="level"></param>
		public static void levelUp(int level)
		{
			// Level 1 also sets the level-1 cohort, and it does so before the LevelUp event is
			// sent.
			if(level == 1)
			{
				clearLevel1();
			}
			basic.levelUp("LevelUp", level);
		}

		/// <summary>
		/// アンロック
		/// </summary>
		/// <param name="type"></param>
		/// <param name="itemName"></param>
		public static void unlockItem(string type, string itemName)
		{
			basic.unlockItem("UnLockItem", type, itemName);
		}

		/// <summary>
		/// ページ訪問
		/// </summary>
		/// <param name="type"></param>
		public static void openPanel(string type)
		{
			basic.openPanel("OpenPanel", type);
		}

		/// <summary>
		/// 仮想通貨を使った時
		/// </summary>
		/// <param name="value"></param>
		public static void useVirtualMoney(double value)
		{
			basic.useVirtualMoney("UseVertialMoney", value);
		}

		/// <summary>
		/// シェアした
		/// </summary>
		/// <param name="socialName"></param>
		/// <param name="type"></param>
		public static void share(string socialName, string type = null)
		{
			// type may be null; each platform component decides how to report that case.
			basic.share("Share", socialName, type);
		}

		/// <summary>
		/// レビューした
		/// </summary>
		/// <param name="type"></param>
		public static void review(string type = null)
		{
			basic.review("Review", type);
		}

		/// <summary>
		/// アプリのアップデート
		/// </summary>
		public static void updateApp()
		{
			basic.updateApp("UpdateApp");
		}

		/// <summary>
		/// 課金ページの表示
		/// </summary>
		/// <param name="type"></param>
		public static void showIAPPage(string type)
		{
			iap.showIAPPage("IAP_ShowList", type);
		}

		/// <summary>
		/// 購入する商品を自分が選んだ時
		/// </summary>
		/// <param name="itemName"></param>
		/// <param name="itemCategory"></param>
		/// <param name="itemID"></param>
		/// <param name="itemPrice"></param>
		/// <param name="currencyCode"></param>
		/// <param name="value"></param>
		public static void selectIAPContent(string itemName, string itemCategory, string itemID, int itemPrice, string currencyCode, double value)
		{
			iap.selectIAPContent("IAP_ChooseContent", itemName, itemCategory, itemID, itemPrice, currencyCode, value);
		}

		/// <summary>
		/// 購入ダイアログを出した時
		/// </summary>
		/// <param name="currencyCode"></param>
		/// <param name="value"></param>
		public static void startBuyIAP(string currencyCode, double value)
		{
			// Uses the next purchase number. For example, with 2 completed purchases and uuid
			// "abc", the ID is "3_abc". The count itself is not incremented here.
			localTransactionID = string.Format("{0}_{1}", iapCount + 1, uuid);

			iap.startBuyIAP("IAP_BuyStart", currencyCode, value);
		}

		/// <summary>
		/// 購入完了した時
		/// </summary>
		/// <param name="currencyCode"></param>
		/// <param name="value"></param>
		public static void completeBuyIAP(string transactionID, string currencyCode, double value)
		{
			// The count rises before forwarding, whether or not a platform component goes on to
			// report the purchase.
			iapCount++;
			// Sends the ID from the latest startBuyIAP, so startBuyIAP must come first for the ID
			// to match this purchase.
			iap.completeBuyIAP("IAP_BuyComplete", localTransactionID, currencyCode, value);
		}

		/// <summary>
		/// 購入エラー
		/// </summary>
		/// <param name="currencyCode"></param>
		/// <param name="value"></param>
		public static void failIAP(string transactionID, string currencyCode, double value, string contentType, string content)
		{
			// Uses the same local ID as completeBuyIAP and does not change the purchase count.
			iap.failIAP("IAP_Fail", localTransactionID, currencyCode, value, contentType, content);
		}

		/// <summary>
		/// 最初のストーリーをスキップした時
		/// </summary>
		public static void firstStorySkip()
		{
			uniq.firstStorySkip("Skip_firstStory");
		}

		/// <summary>
		/// チュートリアルが終わった後に1を　レベルアップした時
		/// </summary>
		private static void clearLevel1()
		{
			// Private: it is reached only through levelUp(1).
			uniq.clearLevel1("Leve1_clear");
		}

		/// <summary>
		/// ３回目訪問
		/// </summary>
		public static void vist3times()
		{
			uniq.vist3times("Vist_3_times");
		}

		/// <summary>
		/// 10分遊んだ
		/// </summary>
		public static void play10Minutes()
		{
			uniq.play10Minutes("Play_10_minutes");
		}


		/// <summary>
		/// Each call makes a new object. The callers call it only while _instance is null, so one
		/// object exists per run.
		/// </summary>
		private static GameObject setUpObj()
		{
			GameObject g = new GameObject("Anaritics");
			switch (Application.platform)
			{
				case RuntimePlatform.Android:
					g.AddComponent<anaritics_adbrix_Android>();
					break;
				case RuntimePlatform.IPhonePlayer:
					g.AddComponent<anaritics_adbrix_iOS>();
					break;
				default:
					g.AddComponent<anaritics_adbrix_other>();
					break;
			}
			// Keeps the component, and any purchase state it holds, alive across scene loads.
			GameObject.DontDestroyOnLoad(g);
			return g;
		}

		public static string createUUID()
		{
			// A GUID string with its hyphens removed, which leaves 32 hexadecimal characters.
			return System.Guid.NewGuid().ToString().Replace("-", string.Empty);
		}
	}
}
