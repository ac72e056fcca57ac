/*
 * Runs the flyer menu panel, which offers a free flyer unlocked by watching a rewarded video ad
 * and a paid flyer that uses purchased tickets or starts an in-app purchase. Awake wires the
 * buttons, the IAP event and the inner child's enable and update callbacks, so the panel refreshes
 * whenever that child becomes active. innerOnEnable resets the ad flags and, when no free cooldown
 * is running, polls for a loaded ad with checkLoadVideoAd, switching to an interstitial after
 * repeated failures. The ad callbacks only set succsessVideReword and endVideoAd, and Update calls
 * finishVideoAd once both are true; that starts the countdown, the flyer animation and the
 * comment, then closes the panel. countDownObjActive records whether the cooldown display is up,
 * and the loading helpers read it so they do not re-enable the free button during a cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class flyerPanel : menuPanel
{

    /// <summary>
    /// PlayerPrefs key written only when the first-use ticket dialog is confirmed; once it exists,
    /// buyBtnClick skips that dialog.
    /// </summary>
    private static readonly string buyFriyerFirstPrfx = "flyerPanel_first_buy_flyer";

    /// <summary>
    /// checkLoadVideoAd compares with &gt; and adds one after each 0.5 s wait, so the interstitial
    /// fallback begins after 16 failed polls, about 8 seconds.
    /// </summary>
    private static readonly int VIDEO_FAIL_WAIT_MAX_COUNT = 15;

    [SerializeField]
    clickAddChara clickAddCharaBtn;

    [SerializeField]
    UnityEngine.UI.Button freeBtn;

    [SerializeField]
    GameObject freeBtnNowLoading;

    [SerializeField]
    UnityEngine.UI.Button buyBtn;

    [SerializeField]
    UnityEngine.UI.Text buyBtnTxt;

    [SerializeField]
    GameObject buyBtnNowLoading;

    [SerializeField]
    UnityEngine.UI.Text timeTxt;

    [SerializeField]
    GameObject countDownGameObj;

    [SerializeField]
    flyerPanelInner inner;

    [SerializeField]
    flyerAnime flyerAnime;

    /// <summary>
    /// Last freeFlayerTime shown, so innerUpdate rewrites the timer text only when the saved value
    /// changes instead of every frame.
    /// </summary>
    int currentFlyerTime;

    /// <summary>
    /// Used as the index into both BuyItemsIAP and itemPrices, and sent with IAPClickBuyBtnEvent,
    /// so all three must line up for this panel's product.
    /// </summary>
    int myIAPKey;

    /// <summary>
    /// showBuyTxt joins these pieces, either as price + "で" + BuyFliyerMaxCount + the ticket
    /// suffix, or as the remaining-tickets prefix + buyFlyerCount + "回".
    /// </summary>
    private readonly string buyBtnDefaultTxtBefore = "で";

    private readonly string buyBtnDefaultTxtAfter = "回分の\nチケットゲット";

    private readonly string buyBtnBuyTxtBefore = "チケット 残り";

    private readonly string buyBtnBuyTxtAfter = "回";

    /// <summary>
    /// Shared builder; showBuyTxt clears it after each use by setting Length to 0, so text never
    /// carries over between calls.
    /// </summary>
    System.Text.StringBuilder sb = new System.Text.StringBuilder();

    /// <summary>
    /// One cached wait object, reused by every poll iteration instead of allocating a new one each
    /// time.
    /// </summary>
    WaitForSeconds nowCheckVideoAdWaitTime = new WaitForSeconds(0.5f);

    /// <summary>
    /// Set by the reward callback; finishVideoAd runs only when this and endVideoAd are both true.
    /// </summary>
    private bool succsessVideReword;

    private bool endVideoAd;

    /// <summary>
    /// Mirrors whether the cooldown display is shown; nowLoadingSetActiveFreeBtn reads it so it
    /// will not show the loading state during a cooldown.
    /// </summary>
    private bool countDownObjActive;

    /// <summary>
    /// Kept so a fresh enable can stop the previous poll, which leaves at most one checkLoadVideoAd
    /// running.
    /// </summary>
    private Coroutine nowCheckVideoAdCorutine;

    /// <summary>
    /// Counts polls without a loaded video; any value above 0 makes freeShowVideo show an
    /// interstitial instead of the rewarded video.
    /// </summary>
    private int videoFailLoadCount;

    public override void Awake()
    {
        base.Awake();
        freeBtn.onClick.AddListener(freeBtnClick);
        buyBtn.onClick.AddListener(buyBtnClick);
        // The buy button starts in its loading state until showBuyTxt or an IAP event decides what
        // it should show.
        buyBtnNowLoading.SetActive(true);
        IAPManager.instance.IAPEvent.AddListener(IAPEvent);
        inner.myOnEnable += innerOnEnable;
        inner.myUpdate += innerUpdate;
        // Starts loading the video early so it may already be ready when the panel first opens.
        admobManager.instance.loadVideo();
    }

    void Start()
    {
        // A cooldown already saved at startup brings the countdown display back and keeps the free
        // button disabled.
        if (dataManager.instance.systemSaveObj.freeFlayerTime > 0)
        {
            countDownObjEnable(true);
        }
    }

    void innerOnEnable()
    {
        admobManager.instance.loadVideo();
        // Ad preparation happens only when no cooldown is running; during a cooldown the free
        // button stays as countDownObjEnable left it.
        if (dataManager.instance.systemSaveObj.freeFlayerTime <= 0)
        {
            // ボタンの表示を非表示に
            nowLoadingSetActiveFreeBtn(false); // ボタンが表示されてしまうので今すぐ表示
            countDownObjEnable(false);         // 次に呼ぶことができる時間を非表示
            // An earlier poll is stopped before the new one starts, so two coroutines never write
            // the loading state at once.
            if (!admobManager.instance.isloadedVideo())
            {
                if (nowCheckVideoAdCorutine != null)
                {
                    StopCoroutine(nowCheckVideoAdCorutine);
                }
                nowCheckVideoAdCorutine = StartCoroutine(checkLoadVideoAd());
            }
        }
        showBuyTxt();
        // Clears results left over from an earlier ad so they cannot trigger finishVideoAd on this
        // opening.
        succsessVideReword = false;
        endVideoAd = false;
    }

    void Update()
    {
        // A reward with no close, or a close with no reward, does nothing here; the flags are
        // cleared before the call so finishVideoAd runs once per ad.
        if (endVideoAd && succsessVideReword)
        {
            endVideoAd = false;
            succsessVideReword = false;
            finishVideoAd();
        }
    }

    void innerUpdate()
    {
        // When the saved time is -2 the timer text and countdown are left as they are.
        if (
            dataManager.instance.systemSaveObj.freeFlayerTime == -2
           )
        {
            return;
        }

        if (currentFlyerTime == dataManager.instance.systemSaveObj.freeFlayerTime) return;
        currentFlyerTime = dataManager.instance.systemSaveObj.freeFlayerTime;
        timeTxt.text = gameManager.instance.secondToTimeFormat(dataManager.instance.systemSaveObj.freeFlayerTime);

        // 0より小さいときは何かしらの理由で回持ち無しになったときがある。
        if (currentFlyerTime < 0)
        {
            // countDownObjEnable(false) also resets the saved time to 0, so the next check treats
            // the cooldown as over.
            countDownObjEnable(false);
        }
    }

    void freeBtnClick()
    {
        // Clicks are ignored while auto spawning is running, the same rule as the buy button.
        if (clickAddCharaBtn.isStartAutoSpown) return;
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            NativeMessenger.ShowAlert("インターネットに接続できません", () =>
            {
            });
            return;
        }

        // At most one confirmation dialog appears per click; choosing yes calls freeShowVideo, and
        // declining ends the action here.
        if (dataManager.instance.saveObj.setPositionCanDoCharaID.Count == 1
           &&
              dataManager.instance.saveObj.hasItem.Count > 0
           )
        {
            yesNobox.instance.setText("アイテムが設置されていないのでレアキャラが来ません。\nそのまま進めてもいいですか？", "はい", "いいえ");
            yesNobox.instance.setEvent(freeShowVideo);
            yesNobox.instance.setActive(true);
            return;
        }

        if (fieldSean.instance.isSoonMaxChara())
        {
            yesNobox.instance.setText("もうすぐおすもうさんがいっぱいです。いっぱいになると呼べませんがいいですか？", "よぶ", "またあとで");
            yesNobox.instance.setEvent(freeShowVideo);
            yesNobox.instance.setActive(true);
            return;
        }

        freeShowVideo();
    }

    void freeShowVideo()
    {
        // The back and free buttons stay disabled until the ad callbacks or _finishVideoAd enable
        // them again.
        backBtn.interactable = false;
        endVideoAd = false;
        succsessVideReword = false;
        freeBtn.interactable = false;
        // Each path subscribes its own handler just before showing, so that handler receives the
        // events for this ad.
        if (videoFailLoadCount > 0)
        {
            admobManager.instance.admobEvent.AddListener(admobEventForInterSticial);
            admobManager.instance.showInterstitial();
        }
        else
        {
            admobManager.instance.admobEvent.AddListener(admobEvent);
            admobManager.instance.showVideo();
        }
    }

    void finishVideoAd()
    {
        StartCoroutine(_finishVideoAd());
    }

    IEnumerator _finishVideoAd()
    {
        // Waits 0.3 s before finishing, so the countdown, animation and close happen slightly
        // after the ad callbacks.
        yield return new WaitForSeconds(0.3f);
        if (videoFailLoadCount > 0)
        {
            admobManager.instance.admobEvent.RemoveListener(admobEvent);
        }
        else
        {
            admobManager.instance.admobEvent.RemoveListener(admobEventForInterSticial);
        }
        // Resetting the counter makes the next free use try the rewarded video first.
        videoFailLoadCount = 0;
        freeBtn.interactable = true;
        startCountDown(flyerType.free);
        flyerAnime.startAnime(flyerType.free);
        commentManager.instance.showEvent(commentEvent.flyerStart, contentsType.flyer);
        backBtn.interactable = true;
        close();
    }

    IEnumerator checkLoadVideoAd()
    {
        // Shows the loading state, which nowLoadingSetActiveFreeBtn ignores while the cooldown
        // display is up.
        nowLoadingSetActiveFreeBtn(true);
        bool loadIntersticial = false;
        while (true)
        {
            // A loaded video ends the poll and clears the failure count, so freeShowVideo will use
            // the rewarded video.
            if (admobManager.instance.isloadedVideo())
            {
                nowLoadingSetActiveFreeBtn(false);
                nowCheckVideoAdCorutine = null;
                videoFailLoadCount = 0;
                break;
            }
            else if (videoFailLoadCount > VIDEO_FAIL_WAIT_MAX_COUNT)
            {
                // The interstitial load is requested only once per poll run, while later
                // iterations only check whether it has loaded.
                if (!loadIntersticial)
                {
                    admobManager.instance.loadInterstitial();
                    loadIntersticial = true;
                }

                // Ending here leaves videoFailLoadCount above 0, which is what makes freeShowVideo
                // pick the interstitial.
                if (admobManager.instance.isLoadedIntersticial())
                {
                    nowLoadingSetActiveFreeBtn(false);
                    nowCheckVideoAdCorutine = null;
                    break;
                }
            }

            yield return nowCheckVideoAdWaitTime;
            // The count grows after every wait, including waits after the fallback has started.
            videoFailLoadCount++;
        }

    }

    void admobEventForInterSticial(admob_type type, admob_state state)
    {
        if (type == admob_type.video && state == admob_state.reword)
        {
            succsessVideReword = true;
        }

        if (type == admob_type.video && state == admob_state.closed)
        {
            endVideoAd = true;
            freeBtn.interactable = true;
            // The handler removes itself on close, so it fires for one ad only.
            admobManager.instance.admobEvent.RemoveListener(admobEventForInterSticial);
        }
    }

    void admobEvent(admob_type type, admob_state state)
    {
        if (type == admob_type.video && state == admob_state.reword)
        {
            succsessVideReword = true;
        }

        if (type == admob_type.video && state == admob_state.closed)
        {
            endVideoAd = true;
            admobManager.instance.admobEvent.RemoveListener(admobEvent);
        }

        // Any state other than reward or loaded, such as closed, enables the free button again so
        // it can be used again.
        if (state != admob_state.reword && state != admob_state.loaded)
        {
            freeBtn.interactable = true;
        }
    }

    void buyBtnClick()
    {
        if (clickAddCharaBtn.isStartAutoSpown) return;
        // A remaining ticket is used directly; with none left, the button leads to a purchase
        // instead.
        if (dataManager.instance.saveObj.buyFlyerCount > 0)
        {
            // On the first confirmed use the placement and full-field checks are skipped, and the
            // key is saved only if the user confirms.
            if (!PlayerPrefs.HasKey(buyFriyerFirstPrfx))
            {
                yesNobox.instance.setText("3回までは無料で使用できます。\nそれ以降は追加で購入できます。", "使う", "使わない");
                yesNobox.instance.setEvent(() =>
                {
                    buyClickStartCountDown();
                    PlayerPrefs.SetInt(buyFriyerFirstPrfx, 1);
                });
                yesNobox.instance.setActive(true);
            }
            else
            {
                // Same checks and wording as the free path, but confirming spends a ticket through
                // buyClickStartCountDown.
                if (
                    dataManager.instance.saveObj.setPositionCanDoCharaID.Count == 1
                   &&
                      dataManager.instance.saveObj.hasItem.Count > 0
                   )
                {
                    yesNobox.instance.setText("アイテムが設置されていないのでレアキャラが来ません。\nそのまま進めてもいいですか？", "はい", "いいえ");
                    yesNobox.instance.setEvent(buyClickStartCountDown);
                    yesNobox.instance.setActive(true);
                    return;
                }

                if (fieldSean.instance.isSoonMaxChara())
                {
                    yesNobox.instance.setText("もうすぐおすもうさんがいっぱいです。いっぱいになると呼べませんがどうしますか？", "よぶ", "またあとで");
                    yesNobox.instance.setEvent(buyClickStartCountDown);
                    yesNobox.instance.setActive(true);
                    return;
                }

                buyClickStartCountDown();
            }
        }
        else
        {
            // With no tickets, both branches leave the button in its loading state, and only a
            // usable item also sends the purchase request; IAPEvent later restores the label
            // through showBuyTxt.
            if (!IAPManager.instance.isItemCanUse(gameManager.instance.BuyItemsIAP[myIAPKey]))
            {
                // 利用アイテムを持っていないとき
                nowLoadingSetActiveBuyBtn(true);
            }
            else
            {
                IAPManager.instance.IAPClickBuyBtnEvent.Invoke(myIAPKey);
                nowLoadingSetActiveBuyBtn(true);
            }
        }

    }

    void buyClickStartCountDown()
    {
        // Every caller first checks that buyFlyerCount is above 0, so this decrement cannot go
        // below 0.
        dataManager.instance.saveObj.buyFlyerCount--;
        close();
        startCountDown(flyerType.buy);
        flyerAnime.startAnime(flyerType.buy);
        commentManager.instance.showEvent(commentEvent.flyerStart, contentsType.flyer);
    }

    void IAPEvent(IAPType type, string itemName)
    {
        // A failed IAP setup keeps the buy button disabled in its loading state.
        if (type == IAPType.initFail)
        {
            nowLoadingSetActiveBuyBtn(true);
        }

        if (type == IAPType.updateUI)
        {
            // An empty item name counts as a refresh for every item, so this panel updates its
            // label too.
            if (itemName == string.Empty || itemName == gameManager.instance.BuyItemsIAP[myIAPKey])
            {
                showBuyTxt();
            }
        }
    }

    void startCountDown(flyerType type)
    {
        // Only the free type shows the cooldown and calls flyerCountDown(-1); both types are
        // passed on to clickAddCharaBtn.
        if (type == flyerType.free)
        {
            countDownObjEnable(true);
            gameManager.instance.flyerCountDown(-1);
        }
        clickAddCharaBtn.startCountDown(type);
    }

    void countDownObjEnable(bool isEnable)
    {
        countDownObjActive = isEnable;
        if (isEnable)
        {
            freeBtn.interactable = false;
            countDownGameObj.SetActive(true);
            // The text starts at the full MaxFreeFlayerTime, and innerUpdate replaces it once the
            // saved time changes.
            timeTxt.text = gameManager.instance.secondToTimeFormat(gameManager.instance.MaxFreeFlayerTime);
        }
        else
        {
            countDownGameObj.SetActive(false);
            freeBtn.interactable = true;
            // Hiding the countdown also resets the saved time to 0, which Start and innerOnEnable
            // read as no cooldown.
            dataManager.instance.systemSaveObj.freeFlayerTime = 0;
        }

    }

    public void showBuyTxt()
    {
        // 回数購入みてないけどまだ表示できない時
        if (
            dataManager.instance.saveObj.buyFlyerCount == 0
            &&
            !IAPManager.instance.isItemCanUse(gameManager.instance.BuyItemsIAP[myIAPKey]))
        {
            nowLoadingSetActiveBuyBtn(true);
            return;
        }
        nowLoadingSetActiveBuyBtn(false);

        // For example, 3 tickets left gives "チケット 残り3回".
        if (dataManager.instance.saveObj.buyFlyerCount > 0)
        {
            sb.Append(buyBtnBuyTxtBefore);
            sb.Append(dataManager.instance.saveObj.buyFlyerCount);
            sb.Append(buyBtnBuyTxtAfter);
        }
        else
        {
            // A missing price list or an empty price leaves the label empty while the button stays
            // enabled.
            if (IAPManager.instance.itemPrices == null || IAPManager.instance.itemPrices[myIAPKey] == string.Empty)
            {
                sb.Append(string.Empty);
            }
            else
            {
                string price = IAPManager.instance.itemPrices[myIAPKey];
                // A price without the yen sign gets one; for example "120" with BuyFliyerMaxCount
                // 3 becomes "120円で3回分の\nチケットゲット".
                if (price.IndexOf("円") < 0)
                {
                    price += "円";
                }
                sb.Append(price);
                sb.Append(buyBtnDefaultTxtBefore);
                sb.Append(gameManager.instance.BuyFliyerMaxCount);
                sb.Append(buyBtnDefaultTxtAfter);
            }
        }
        buyBtnTxt.text = sb.ToString();
        sb.Length = 0;
    }

    void nowLoadingSetActiveBuyBtn(bool isShow)
    {
        // The indicator, the hidden label and the disabled button always change together, so the
        // button is never clickable while loading.
        buyBtnNowLoading.SetActive(isShow);
        buyBtnTxt.gameObject.SetActive(!isShow);
        buyBtn.interactable = !isShow;
    }

    void nowLoadingSetActiveFreeBtn(bool isShow)
    {
        // 無料ボタン押して50分経過してしまった場合に、数秒後にボタンが押せてしまうことがあった
        if (isShow && countDownObjActive)
        {
            return;
        }
        freeBtnNowLoading.SetActive(isShow);
        freeBtn.interactable = !isShow;

    }
}
