/*
 * Scene-wide singleton for the money display, closed-time tracking, the free-flyer countdown,
 * purchase results, sharing, review prompts and receipt posting. Awake measures how long the app
 * was closed, sets up sharing and analytics, and creates the purchase listener. Update relays each
 * frame through myUpdate, so components such as the camera controller hook into one loop. The
 * close time is saved as a UTC round-trip string on pause and read back on resume.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// ゲーム全体のマネージャー。お金、時間、イベント、課金、シェアをまとめる
/// </summary>
public class gameManager : MonoBehaviour
{
    public static gameManager instance { get; private set; }

    #region 設定
    public int BannerShowLevel = 2;
    public int BuyFliyerMaxCount = 5;
    /// <summary> 課金アイテム 0:チラシ 1~3:コイン (名前の数字がコインの数) </summary>
    public string[] BuyItemsIAP = new string[] { "flyer_ticket_5", "coin_3000", "coin_10000", "coin_30000" };
    public int CharaSharePrice = 300;
    /// <summary>
    /// This is in seconds because the countdown subtracts one each second, so 3000 is 50 minutes.
    /// </summary>
    public int MaxFreeFlayerTime = 3000;
    public int OmochiGetMoney = 100;
    public int PresentGetMoney = 200;
    public int RoomAddFlyerTime = 1;
    public int sharaServiceSecondStoryID = 1;
    [Multiline(2)]
    public string defaultShareTxt = "【おすもうさん拾ったDLはこちら】 http://game.example/dl/";
    public string reviewUrl = "http://game.example/review/";
    #endregion

    #region シーンのオブジェクト
    [SerializeField] private field_setFood foodManager;
    [SerializeField] private field_itemManager itemManager;
    [SerializeField] private storyPanel storyPanel;
    [SerializeField] private buyCoinPanel buyCoinPanel;
    [SerializeField] private flyerPanel flyerPanel;
    [SerializeField] private Text moneyTxt;
    [SerializeField] private GameObject shareWrap;
    [SerializeField] private sherePopUp sherePopUp;
    public field_setFood FoodManager { get { return foodManager; } }
    public field_itemManager ItemManager { get { return itemManager; } }
    #endregion

    #region イベント
    public UnityEvent myUpdate = new UnityEvent();
    public NewEvent newEvent = new NewEvent();
    public LevelUpEvent levelUpEvent = new LevelUpEvent();
    public LevelStateEvent levelStateEvent = new LevelStateEvent();
    public StopTimeEvent stopTimeEvent = new StopTimeEvent();
    public TutorialEvent tutorialEvent = new TutorialEvent();
    #endregion

    [HideInInspector]
    public bool isShowUI;
    public bool isStopTime { get; private set; }
    public shareManager shareManger { get; private set; }

    /// <summary> アプリを閉じてから開くまでの秒数 </summary>
    public float closeToOpenSeconds { get; private set; }

    /// <summary>
    /// Reads straight from the save object; no separate cached value exists.
    /// </summary>
    public int money { get { return dataManager.instance.saveObj.money; } }

    private Coroutine flyerCountDownCoroutine;

    void Awake()
    {
        instance = this;
        closeToOpenSeconds = secondsFromClose();
        shareManger = shareManager.Create(shareWrap, defaultShareTxt);
        valsara.common.Analytics.initarize();

        // The listener is stored in IAPManager so other code can reach it, and InitializeIAP
        // receives every product ID in BuyItemsIAP.
        IAPManager.instance = new UnityIAPStoreListener();
        IAPManager.instance.IAPEvent.AddListener(IAPEvent);
        IAPManager.instance.InitializeIAP(BuyItemsIAP);
    }

    void Start()
    {
        showMoney();
        if (dataManager.instance.systemSaveObj.freeFlayerTime > 0)
        {
            flyerCountDown(dataManager.instance.systemSaveObj.freeFlayerTime - (int)closeToOpenSeconds);
        }
    }

    void Update()
    {
        myUpdate.Invoke();
    }

    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            // The "o" format keeps the UTC kind, and secondsFromClose parses it back with
            // RoundtripKind.
            dataManager.instance.systemSaveObj.closeAppTime = DateTime.UtcNow.ToString("o");
            dataManager.instance.saveSystemData();
        }
        else
        {
            closeToOpenSeconds = secondsFromClose();
        }
    }

    float secondsFromClose()
    {
        DateTime closeTime;
        // A missing or unparsable saved time gives 0 seconds.
        if (!DateTime.TryParse(dataManager.instance.systemSaveObj.closeAppTime, null, System.Globalization.DateTimeStyles.RoundtripKind, out closeTime))
        {
            return 0f;
        }
        // Clamped at 0, so a clock set backwards never gives a negative closed time.
        return Mathf.Max(0f, (float)(DateTime.UtcNow - closeTime).TotalSeconds);
    }

    #region お金
    /// <summary>
    /// お金を足して表示する。isSavedがtrueならセーブデータには足し済み
    /// </summary>
    public void addAndShowMoney(int add, bool isSaved)
    {
        // isSaved true means the caller has already changed saveObj.money, so only analytics and
        // the display update. addAndShowMoney(-300, false) subtracts 300, logs 300 spent and
        // refreshes the text.
        if (!isSaved)
        {
            dataManager.instance.saveObj.money += add;
        }
        if (add < 0)
        {
            valsara.common.Analytics.useVirtualMoney(-add);
        }
        showMoney();
    }

    void showMoney()
    {
        // Uses group separators, for example 12345 as 12,345.
        moneyTxt.text = string.Format("{0:#,0}", money);
    }
    #endregion

    #region 時間
    public void stopTime(bool isStop)
    {
        isStopTime = isStop;
        stopTimeEvent.Invoke(isStop);
    }

    public string secondToTimeFormat(int seconds)
    {
        // Negative seconds show as 00:00. 125 gives 02:05, and 3000 gives 50:00 because minutes
        // are never split into hours.
        if (seconds < 0) seconds = 0;
        return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
    }

    /// <summary>
    /// 無料チラシの待ち時間を数える。-1なら最初から
    /// </summary>
    public void flyerCountDown(int startTime)
    {
        // Any negative startTime, not only -1, restarts from MaxFreeFlayerTime; a running
        // countdown is replaced, never doubled.
        dataManager.instance.systemSaveObj.freeFlayerTime = startTime < 0 ? MaxFreeFlayerTime : startTime;
        if (flyerCountDownCoroutine != null) StopCoroutine(flyerCountDownCoroutine);
        flyerCountDownCoroutine = StartCoroutine(_flyerCountDown());
    }

    IEnumerator _flyerCountDown()
    {
        var wait = new WaitForSeconds(1f);
        // Counts down by one each second in the save object. At 0 the value becomes -1, so Start
        // finds nothing to resume on the next launch.
        while (dataManager.instance.systemSaveObj.freeFlayerTime > 0)
        {
            yield return wait;
            dataManager.instance.systemSaveObj.freeFlayerTime--;
        }
        dataManager.instance.systemSaveObj.freeFlayerTime = -1;
        flyerCountDownCoroutine = null;
    }
    #endregion

    public void tutorial(tutorialType type, int count = 0)
    {
        tutorialEvent.Invoke(type, count);
    }

    public void showStory(int storyID)
    {
        storyPanel.showStory(storyID);
    }

    #region シェアと評価
    public void socialShareChoser()
    {
        shareManger.share(null, null, (social.Result result) =>
        {
            // Only the first successful share is rewarded: endSocialShare guards the story unlock
            // and the thanks comment so they happen once.
            if (!result.IsSucceeded || dataManager.instance.saveObj.endSocialShare) return;
            dataManager.instance.saveObj.endSocialShare = true;
            dataManager.instance.addItemData(contentsType.story, sharaServiceSecondStoryID);
            commentManager.instance.showEvent(commentEvent.thanksShare, contentsType.empty, 0);
        });
    }

    public void shareSpecialPopUp()
    {
        sherePopUp.setUpAndShow("シェアすると新しいストーリーが見られます。\nシェアしますか？", "シェアする", () => { socialShareChoser(); sherePopUp.hide(); });
    }

    public void hyoukaChoser()
    {
        Application.OpenURL(reviewUrl);
        dataManager.instance.saveObj.endReview = true;
        valsara.common.Analytics.review();
    }

    public void hyoukaSpecialPopUp()
    {
        yesNobox.instance.setText("楽しんでいただけていますか？\nよろしければ評価をお願いします", "評価する", "あとで");
        yesNobox.instance.setEvent(hyoukaChoser);
        yesNobox.instance.setActive(true);
    }

    public void uCanWatchSecondStoryBtn_neverShow()
    {
        dataManager.instance.saveObj.showSecondStoryBtn = false;
    }
    #endregion

    #region 課金
    void IAPEvent(IAPType type, string msg)
    {
        switch (type)
        {
            case IAPType.buyItemSuccess:
                if (msg == BuyItemsIAP[0])
                {
                    dataManager.instance.saveObj.buyFlyerCount += BuyFliyerMaxCount;
                    flyerPanel.showBuyTxt();
                }
                else
                {
                    // Products other than the flyer pack are priced by buyCoinPanel.getCoin. A
                    // result of 0 or less adds nothing, but the save still runs.
                    int coin = buyCoinPanel.getCoin(msg);
                    if (coin > 0) addAndShowMoney(coin, false);
                }
                dataManager.instance.save();
                break;
            case IAPType.buyItemFail:
            // Failures and success notices that carry a network message both just show msg in an
            // OK box.
            case IAPType.buyItemSuccessNetworkMessage:
                yesNobox.instance.setText(msg, "OK", null);
                yesNobox.instance.setActive(true);
                break;
        }
    }

    /// <summary>
    /// POSTしてサーバーの結果を返す
    /// </summary>
    public void post(string url, string data, Action<bool, string> callBack, string auth)
    {
        StartCoroutine(_post(url, data, callBack, auth));
    }

    IEnumerator _post(string url, string data, Action<bool, string> callBack, string auth)
    {
        // The payload goes as a form field named receipt, with the given Authorization header.
        using (var req = UnityWebRequest.Post(url, new Dictionary<string, string>() { { "receipt", data } }))
        {
            req.SetRequestHeader("Authorization", auth);
            yield return req.SendWebRequest();
            // Success needs no network or HTTP error and a body of exactly OK after trimming. On
            // failure the callback gets req.error, which is null when only the body check failed.
            bool isSuccess = !req.isNetworkError && !req.isHttpError && req.downloadHandler.text.Trim() == "OK";
            callBack(isSuccess, isSuccess ? req.downloadHandler.text : req.error);
        }
    }
    #endregion
}
