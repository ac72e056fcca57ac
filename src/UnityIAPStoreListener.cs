/*
 * Drives Unity IAP purchases of consumable products and reports each outcome to listeners through
 * IAPEvent as an IAPType plus a message, a product id or an empty string. InitializeIAP registers
 * the products, builds a receipt validator and starts Unity Purchasing. The store then calls
 * OnInitialized or OnInitializeFailed, which decide what a click on IAPClickBuyBtnEvent does. A
 * real click starts InitiatePurchase, and the store answers through ProcessPurchase or
 * OnPurchaseFailed. The isProsessPurchase flag and the per-product itemState map are shared by
 * these callbacks: they block a second purchase while one is in flight and tell the UI which items
 * can be used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.Networking;
using UnityEngine.Events;
using UnityEngine.UI;


public class UnityIAPStoreListener : IStoreListener {
    /// <summary>
    /// Single outbound channel to the UI; the string argument depends on the IAPType and is an
    /// error text, a product id or empty.
    /// </summary>
    public iapEvent IAPEvent;
    /// <summary>
    /// Raised by the UI with a button index, which is used directly as a position in
    /// m_Controller.products.all. InitializeIAP installs a placeholder listener that only reports
    /// network or initialization errors, and OnInitialized replaces it with the purchase listener.
    /// </summary>
    public iapClickBuyBtnEvent IAPClickBuyBtnEvent;

    /// <summary>
    /// Optional restore button; InitUI shows it and wires it to Apple transaction restore on iOS
    /// and macOS players, and hides it on every other platform.
    /// </summary>
    private Button itemRestoreBtn;


    /// <summary>
    /// Per-product state keyed by product id. waitLoading marks a purchase in progress and makes
    /// isItemCanUse return false; ids not added in InitializeIAP are ignored by setItemState.
    /// </summary>
    private Dictionary<string, IAPItemState> itemState;

    //　IAPを制御するコントローラー
    IStoreController m_Controller;

    // iOS向けの拡張機能
    IAppleExtensions m_AppleExtensions;

    //　アイテムを購入中かどうか
    bool isProsessPurchase;


    /// <summary>
    /// Message stored by OnInitializeFailed so the placeholder click listener can repeat it when
    /// the user taps buy; empty means no failure has been recorded, and OnInitialized resets it to
    /// empty.
    /// </summary>
    string buyItemsIAPInitFailMsg;

    /// <summary>
    /// Built in InitializeIAP from the Google Play and Apple tangle data and the app identifier;
    /// ProcessPurchase uses it to parse and check each receipt.
    /// </summary>
    CrossPlatformValidator validator;

    /// <summary>
    /// When true, ProcessPurchase records the transaction locally and completes the purchase at
    /// once instead of posting the receipt to the server.
    /// </summary>
    private bool OLC;

    /// <summary>
    /// Messages by position, filled in the constructor: 0 no connection, 1 purchase unavailable, 2
    /// already processing, 3 unknown purchase error, and 4 to 7 the initialization failures handled
    /// in OnInitializeFailed. Callers index by these positions, so the order of the Add calls
    /// matters.
    /// </summary>
    private List<string> errorMsg;

    /// <summary>
    /// Sent with buyItemSuccessNetworkMessage only after the server has accepted a receipt.
    /// </summary>
    private string buySuccessMassage;
    public UnityIAPStoreListener()
    {
        // IAPEvent is created here, while IAPClickBuyBtnEvent stays null until InitializeIAP,
        // which checks for null to decide whether to install its placeholder listener.
        IAPEvent = new iapEvent();
        buyItemsIAPInitFailMsg = string.Empty;
        errorMsg = new List<string>();
        errorMsg.Add("インターネットに接続できません。");
        errorMsg.Add("購入機能が利用できませんでした。時間を置いてお試しください。改善されない場合はアプリまたは端末の再起動をおすすめします");
        errorMsg.Add("購入リクエストをしましたがすでに処理中でした。改善されない場合はアプリまたは端末の再起動をおすすめします");
        errorMsg.Add("原因不明のエラー。改善されない場合はアプリまたは端末の再起動をおすすめします");
        errorMsg.Add("[課金機能]ストアが、このアプリケーションは「不明」と報告しています。");
        errorMsg.Add("[課金機能]デバイス設定で課金機能が無効です");
        errorMsg.Add("[課金機能]購入できる商品を探せませんでした");
        errorMsg.Add("[課金機能]原因不明のエラー。現在課金機能は利用できません。");
        buySuccessMassage = "購入処理完了です。\nご購入ありがとうございます。";
    }

    /// <summary>
    /// Localized price strings per product. They are sized to the item array in InitializeIAP,
    /// start as empty strings and are filled in store product order by InitUI once initialization
    /// succeeds.
    /// </summary>
    public string[] itemPrices
    {
        get;
        private set;
    }

    /// <summary>
    /// Localized titles, filled by position in the same way as itemPrices.
    /// </summary>
    public string[] itemNames
    {
        get;
        private set;
    }

    /// <summary>
    /// Server endpoint that receives the raw receipt for verification on the Google Play path of
    /// ProcessPurchase.
    /// </summary>
    string checkURL
    {
        get
        {
            return "http://api.game-shop.example/iap/google_IAP.php";
        }
    }

    //　初期化が成功した際に呼ばれる
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // 受け取ったコントローラーとストアの各プラットフォーム向け拡張機能をセット
        m_Controller = controller;
        // The Apple extension is kept so the restore button set up in InitUI can call
        // RestoreTransactions.
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

        // UIを初期化
        InitUI(controller.products.all);
        // BtnがInit→buy実行したらbuy実行するように

        buyItemsIAPInitFailMsg = string.Empty;

        // Drops the placeholder listener from InitializeIAP so a click no longer only reports an
        // init error. This relies on InitializeIAP having created the event first.
        IAPClickBuyBtnEvent.RemoveAllListeners();

        // Purchase path: check the network, refuse while another purchase is in flight, then start
        // the purchase, mark the item busy and log analytics.
        IAPClickBuyBtnEvent.AddListener((int btnKey) => {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                IAPEvent.Invoke(IAPType.buyItemFail, errorMsg[0]);
                return;
            }
            // Clicks during an open purchase are dropped silently. The flag is cleared by
            // OnPurchaseFailed, by the server callback, or by the completing branches of
            // ProcessPurchase.
            if (isProsessPurchase || m_Controller == null)
            {
                return;
            }
            isProsessPurchase = true;

            // btnKey must be a valid index into products.all; WithID then looks the same product
            // up again by its id.
            var product = m_Controller.products.WithID(m_Controller.products.all[btnKey].definition.id);

            if (product != null && product.availableToPurchase)
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    // On Android a developer payload string is passed along with the purchase.
                    m_Controller.InitiatePurchase(m_Controller.products.all[btnKey], "sdf29ERr7rd8dsfFEfwwe2");
                }
                else {
                    m_Controller.InitiatePurchase(m_Controller.products.all[btnKey]);
                }
                // Marks the product busy, so isItemCanUse reports false until a result arrives.
                setItemState(m_Controller.products.all[btnKey].definition.id, IAPItemState.waitLoading);
                // Index 0 is logged as ticket and every other index as coin. In the call below,
                // the value argument truncates the decimal price, so 1.99 becomes 1, while the
                // last argument keeps 1.99.
                var itemType = btnKey == 0 ? "ticket" : "coin";

                // 商品リストを見たとき
                valsara.common.Analytics.selectIAPContent(
                    m_Controller.products.all[btnKey].definition.id, // item_id(商品名) 
                    itemType, // item_category（coin or ticket）
                    m_Controller.products.all[btnKey].definition.id, // content_id(product idの俺らの命名に沿った名前を入れる)
                    (int)m_Controller.products.all[btnKey].metadata.localizedPrice, //value(度の商品がどのくらい押されているか)
                    m_Controller.products.all[btnKey].metadata.isoCurrencyCode,
                    (double)m_Controller.products.all[btnKey].metadata.localizedPrice);

                // 購入リクエストをしたとき
                valsara.common.Analytics.startBuyIAP(
                    m_Controller.products.all[btnKey].metadata.isoCurrencyCode,
                    (double)m_Controller.products.all[btnKey].metadata.localizedPrice);
            }
            else
            {
                // When the product is missing or not purchasable, its state returns to idle and
                // errorMsg[1] is shown.
                setItemState(m_Controller.products.all[btnKey].definition.id, IAPItemState.idle);
                IAPEvent.Invoke(IAPType.buyItemFail, errorMsg[1]);
            }
        });

        // Fires updateUI with an empty id after initUI and before initSuccess.
        if (m_Controller != null)
        {
            UpdateUI();
        }

        // initSuccess is raised last, so listeners find prices and names already filled.
        IAPEvent.Invoke(IAPType.initSuccess, string.Empty);

    }


    //　商品の購入が完了した際に呼ばれる
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {

        // Returning Pending leaves the purchase unconfirmed, so Unity IAP delivers it to
        // ProcessPurchase again on a later initialization.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            IAPEvent.Invoke(IAPType.buyItemFail, errorMsg[0]);
            isProsessPurchase = false;

            return PurchaseProcessingResult.Pending;
        }

        // nowLoading carries the product id so the UI can show which item is being processed.
        IAPEvent.Invoke(IAPType.nowLoading, e.purchasedProduct.definition.id);

        isProsessPurchase = true;

        setItemState(e.purchasedProduct.definition.id, IAPItemState.waitLoading);

        // Receipts are validated only on these three players; on any other platform control goes
        // straight to the OLC check after the block.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer ||
            Application.platform == RuntimePlatform.Android)
        {
            try
            {

                // Validate parses the receipt and returns one entry per purchased product. It
                // throws IAPSecurityException when it rejects the receipt, and the catch below
                // handles that.
                var result = validator.Validate(e.purchasedProduct.receipt);

                foreach (IPurchaseReceipt productReceipt in result)
                {
                    // 今買うべきものと受け取ったレシートのプロダクトIDが違っていそうだったら支払をキャンセルする（特性上ありえないけど一応）
                    if (productReceipt.productID != e.purchasedProduct.definition.id)
                    {
                        // Completing consumes the transaction without granting anything, and the
                        // mismatch is logged as improper data.
                        valsara.common.Analytics.failIAP(productReceipt.transactionID, e.purchasedProduct.metadata.isoCurrencyCode, (double)e.purchasedProduct.metadata.localizedPrice, "improper_data", "defalent_definition_id");
                        return PurchaseProcessingResult.Complete;
                    }

                    // A transaction id already in the local record was granted before, so the
                    // repeat delivery is consumed and logged instead of being granted again.
                    if (dataManager.instance.isHasKeyBuyFlyer(productReceipt.transactionID))
                    {
                        valsara.common.Analytics.failIAP(productReceipt.transactionID, e.purchasedProduct.metadata.isoCurrencyCode, (double)e.purchasedProduct.metadata.localizedPrice, "improper_data", "has_local_transactionID");
                        return PurchaseProcessingResult.Complete;
                    }


                    // Googleのレシートだった場合、ステータスチェックを行う
                    GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                    // Only Google Play receipts reach the purchase-state check and the server
                    // post.
                    if (null != google)
                    {
                        if (google.purchaseState != GooglePurchaseState.Purchased)
                        {
                            // A receipt that is not yet in the Purchased state is kept Pending so
                            // the store can deliver it again.
                            IAPEvent.Invoke(IAPType.buyItemFail, errorMsg[2]);
                            return PurchaseProcessingResult.Pending;
                        }

                        // Without OLC the raw receipt is posted to checkURL. The purchase is
                        // confirmed only inside this callback, after ProcessPurchase has already
                        // returned Pending further down.
                        if (!OLC)
                        {
                            gameManager.instance.post(checkURL, e.purchasedProduct.receipt, (bool isSuccess, string msg) =>
                            {
                                // Whatever the server answers, the busy flag and item state are
                                // cleared so the user can buy again.
                                isProsessPurchase = false;
                                setItemState(e.purchasedProduct.definition.id, IAPItemState.idle);

                                if (isSuccess)
                                {
                                    try
                                    {
                                        // Success is reported first, then ConfirmPendingPurchase
                                        // finalizes the purchase left Pending. Recording the
                                        // transaction id right after lets the duplicate check
                                        // above reject any repeat delivery.
                                        IAPEvent.Invoke(IAPType.buyItemSuccess, e.purchasedProduct.definition.id);
                                        UpdateUI(e.purchasedProduct.definition.id);
                                        // 購入の完了処理
                                        m_Controller.ConfirmPendingPurchase(e.purchasedProduct);
                                        dataManager.instance.addKeyBuyFlyer(productReceipt.transactionID);
                                        // タイトルの戻ります
                                        IAPEvent.Invoke(IAPType.buyItemSuccessNetworkMessage, buySuccessMassage);
                                        // 購入IAPが完了したとき
                                        valsara.common.Analytics.completeBuyIAP(
                                            productReceipt.transactionID,
                                            e.purchasedProduct.metadata.isoCurrencyCode,
                                            (double)e.purchasedProduct.metadata.localizedPrice);


                                    }
                                    catch (Exception)
                                    {
                                        // An exception in the success steps is reported with
                                        // errorMsg[1] and logged under the
                                        // has_server_transactionID reason.
                                        IAPEvent.Invoke(IAPType.buyItemFail, errorMsg[1]);

                                        valsara.common.Analytics.failIAP(productReceipt.transactionID, e.purchasedProduct.metadata.isoCurrencyCode, (double)e.purchasedProduct.metadata.localizedPrice, "improper_data", "has_server_transactionID");
                                    }
                                }
                                else
                                {
                                    // On a rejection or failed request nothing is confirmed, so
                                    // the purchase stays pending at the store.
                                    IAPEvent.Invoke(IAPType.buyItemFail, errorMsg[1]);
                                }
                            }, "YOUR_PURCHASE_API_AUTH");
                        }
                        else
                        {
                            // With OLC the transaction id is recorded locally, and success is
                            // reported after the loop.
                            dataManager.instance.addKeyBuyFlyer(productReceipt.transactionID);
                        }

                    }
                }

            }
            catch (IAPSecurityException)
            {
                // A rejected receipt is completed so the store stops delivering it, and nothing is
                // granted.
                isProsessPurchase = false;
                setItemState(e.purchasedProduct.definition.id, IAPItemState.idle);

                return PurchaseProcessingResult.Complete;
            }
        }
        // Without OLC, confirmation is left to the server callback, so the store has to keep the
        // purchase pending.
        if (!OLC)
        {
            return PurchaseProcessingResult.Pending;
        }
        // Local path: success is reported and the purchase is completed at once.
        setItemState(e.purchasedProduct.definition.id, IAPItemState.idle);
        IAPEvent.Invoke(IAPType.buyItemSuccess, e.purchasedProduct.definition.id);
        UpdateUI(e.purchasedProduct.definition.id);
        isProsessPurchase = false;
        return PurchaseProcessingResult.Complete;
    }

    //　商品の購入処理が失敗した際に呼ばれる
    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {		        //item.transactionIDで発行された処理に対する結果になっている
        // Only the unavailable, already pending and unknown reasons show a message. Declined,
        // product unavailable and signature failures, plus any reason not listed here such as a
        // user cancellation, stay silent.
        switch (r)
        {
            case PurchaseFailureReason.PurchasingUnavailable:
                // 購入機能が利用できない
                IAPEvent.Invoke(IAPType.buyItemFail, errorMsg[1]);
                break;
            case PurchaseFailureReason.ExistingPurchasePending:
                // ストア側で購入処理を中なので処理中止（多分起こらないわ）
                IAPEvent.Invoke(IAPType.buyItemFail, errorMsg[2]);
                break;
            case PurchaseFailureReason.PaymentDeclined:
                // 購入できない状態（Google Playで表示されるから意味ない）
                break;
            case PurchaseFailureReason.ProductUnavailable:
                // プロダクトIDが売切れている感じだったら（よくわからないけどParentalControlらしい）
                break;
            case PurchaseFailureReason.SignatureInvalid:
                // ストア側から返ってきたシグネチャが不正だった場合（特性上それはない）
                break;
            case PurchaseFailureReason.Unknown:
                //原因不明
                IAPEvent.Invoke(IAPType.buyItemFail, errorMsg[3]);
                break;
        }

        // These resets run for every reason, so the buy button works again.
        isProsessPurchase = false;
        setItemState(item.definition.id, IAPItemState.idle);
        UpdateUI(item.definition.id);

        // A user cancellation is not logged as a failure.
        if (r != PurchaseFailureReason.UserCancelled)
        {
            valsara.common.Analytics.failIAP(
                item.transactionID,
                item.metadata.isoCurrencyCode,
                (double)item.metadata.localizedPrice,
                "data_error",
                r.ToString());
        }


    }




    //　初期化に失敗した際に呼ばれる
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Each reason is stored in buyItemsIAPInitFailMsg as well as sent with initFail, so later
        // taps on buy repeat the same message through the placeholder listener.
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                buyItemsIAPInitFailMsg = errorMsg[4];
                IAPEvent.Invoke(IAPType.initFail, errorMsg[4]);
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                buyItemsIAPInitFailMsg = errorMsg[5];
                IAPEvent.Invoke(IAPType.initFail, errorMsg[5]);
                break;
            case InitializationFailureReason.NoProductsAvailable:
                buyItemsIAPInitFailMsg = errorMsg[6];
                IAPEvent.Invoke(IAPType.initFail, errorMsg[6]);
                break;
            // Any reason not matched above falls back to the generic message at index 7.
            default:
                buyItemsIAPInitFailMsg = errorMsg[7];
                IAPEvent.Invoke(IAPType.initFail, errorMsg[7]);
                break;
        }

    }




    //　IAP初期化処理
    //　引数としてアイテムのIDの配列を渡す
    public void InitializeIAP(string[] items, Button restoreBtn = null)
    {


        // The placeholder is added only when no event exists yet; OnInitialized removes it after a
        // successful initialization.
        if (IAPClickBuyBtnEvent == null)
        {

            IAPClickBuyBtnEvent = new iapClickBuyBtnEvent();

            IAPClickBuyBtnEvent.AddListener((int btnKey) =>
            {

                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    IAPEvent.Invoke(IAPType.buyItemFail, errorMsg[0]);
                    return;
                }

                // Repeats the stored init failure on tap; while initialization is still running
                // the message is empty and the tap does nothing.
                if (buyItemsIAPInitFailMsg != string.Empty)
                {

                    IAPEvent.Invoke(IAPType.buyItemFail, buyItemsIAPInitFailMsg);
                }


                return;

            });
        }

        var module = StandardPurchasingModule.Instance();


        var builder = ConfigurationBuilder.Instance(module);

        // ITunesConnectやGoogleDeveloperConsoleに登録した情報によってConfigurationに追加情報を登録する
        itemPrices = new string[items.Length];
        // The arrays and the state map are rebuilt on every call, so earlier item states are
        // dropped.
        itemNames = new string[items.Length];
        itemState = new Dictionary<string, IAPItemState>();
        itemRestoreBtn = restoreBtn;

        // The loop bound and the state keys come from gameManager.instance.BuyItemsIAP, while the
        // registered ids come from items. items must have at least that many entries, and the keys
        // must match the product ids for setItemState to find them.
        for (int i = 0; i < gameManager.instance.BuyItemsIAP.Length; i++)
        {
            // Every product is registered as Consumable.
            builder.AddProduct(items[i], ProductType.Consumable);
            itemPrices[i] = string.Empty;
            itemNames[i] = string.Empty;
            itemState[gameManager.instance.BuyItemsIAP[i]] = IAPItemState.idle;
        }

        // The validator is built before Initialize because the store can call ProcessPurchase for
        // outstanding purchases right after initialization.
        validator = new UnityEngine.Purchasing.Security.CrossPlatformValidator(UnityEngine.Purchasing.Security.GooglePlayTangle.Data(), UnityEngine.Purchasing.Security.AppleTangle.Data(), Application.identifier);


        // IAP初期処理の実施
        UnityPurchasing.Initialize(this, builder);
    }

    //　商品の復元が終わったら呼ばれる
    void OnTransactionsRestored(bool success)
    {
    }

    //　iOS向けに保留中のトランザクションがあると呼ばれる
    void OnDeferred(Product item)
    {
    }


    // アイテムの状態の変更
    void setItemState(string id, IAPItemState state)
    {
        // Does nothing before InitializeIAP has run or for an id that was not registered.
        if (itemState != null && itemState.ContainsKey(id))
        {
            itemState[id] = state;
        }
    }

    /// <summary>
    /// True only after initialization, for a registered id that is not waiting on a purchase; an
    /// unknown id returns false.
    /// </summary>
    public bool isItemCanUse(string id)
    {
        if (m_Controller == null)
        {
            return false;
        }
        if (itemState == null)
        {
            return false;
        }
        if (!itemState.ContainsKey(id))
        {
            return false;
        }
        if (itemState[id] == IAPItemState.waitLoading)
        {
            return false;
        }
        return true;
    }




    // UIを初期化する
    public void InitUI()
    {
        // Needs OnInitialized to have run first, because m_Controller is null before that.
        InitUI(m_Controller.products.all);
    }
    private void InitUI(IEnumerable<Product> items)
    {
        // Products are written by position in store order, so the store list must not be longer
        // than the items array given to InitializeIAP, or the index runs past the array end.
        var i = 0;
        foreach (var item in items)
        {
            itemPrices[i] = item.metadata.localizedPriceString;
            itemNames[i] = item.metadata.localizedTitle;
            i++;
        }
        if (itemRestoreBtn != null)
        {
            // Restore is offered only on Apple players; on any other platform the button is
            // hidden.
            if (Application.platform != RuntimePlatform.IPhonePlayer &&
                Application.platform != RuntimePlatform.OSXPlayer)
            {
                itemRestoreBtn.gameObject.SetActive(false);
            }
            else
            {
                itemRestoreBtn.gameObject.SetActive(true);
                itemRestoreBtn.onClick.AddListener(() =>
                {
                    m_AppleExtensions.RestoreTransactions(OnTransactionsRestored);
                });
            }
        }

        // initUI tells listeners that itemPrices and itemNames can now be read.
        IAPEvent.Invoke(IAPType.initUI, string.Empty);
    }


    /// <summary>
    /// The empty-id form is used after initialization; the id form is used after a purchase result
    /// for that product.
    /// </summary>
    public void UpdateUI()
    {
        IAPEvent.Invoke(IAPType.updateUI, string.Empty);
    }
    public void UpdateUI(string id)
    {
        IAPEvent.Invoke(IAPType.updateUI, id);
    }
}
