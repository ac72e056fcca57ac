/*
 * Shares text, images or a screenshot through native share sheets and social services, after
 * checking that the network is reachable. Create builds a persistent instance and stores a default
 * text that is appended to shared messages. share stores the content and routes it through
 * shareChooser, which picks a per-service override registered with setDifferentContents or falls
 * back to the stored content, then calls twitter, facebook or other. Each of these runs the
 * caller's callback and then the private callback. The private callback clears the stored content
 * and the overrides once a share succeeds or ends in an unknown error.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using UnityEngine;
using VoxelBusters.AssetPackage;
using VoxelBusters.NativePlugins;


public class shareManager : MonoBehaviour
{
    static readonly string ERR_NO_NETWORK_MSG = "インターネットに接続できません";
    static readonly string ERR_UNKONW_MSG = "エラーが発生したので処理を中断しました";
    static readonly string ERR_SCREENSHOT_MSG = "スクリーンショットの撮影に失敗しました。\n時間をおいてお試しください。";

    static readonly string CHOOSE_SHARE_BOX_PREFAB_NAME = "chooseShareBtn";

    /// <summary>
    /// Static, so the last Create call sets the text that share and share_screenShot append for all
    /// instances.
    /// </summary>
    static string _defaultTxt;

    static GameObject _wrapObj;

    /// <summary>
    /// While this is non-null, share and share_screenShot refuse to start; callback destroys the
    /// box and sets this back to null.
    /// </summary>
    private shareChooseBox chooseBoxScript;

    [Serializable]
    public class shareContents
    {
        /// <summary>
        /// Content held between share and the service call; callback is kept so that overrides
        /// still notify the original caller.
        /// </summary>
        public string txt;
        public string imgName;
        public System.Action<social.Result> callback;


        public shareContents(string txt = null, string imgName = null, System.Action<social.Result> callback = null)
        {
            this.txt = txt;
            this.imgName = imgName;
            this.callback = callback;
        }
    }

    // 各LabelごとにContentsを変えたい時に使う
    [Serializable]
    public class shareDifferentContents
    {
        /// <summary>
        /// Override text and image for one service type; the stored content's callback is still
        /// used with it.
        /// </summary>
        public shareChooseBox.shareType type;
        public string txt;
        public string imgName;

        public shareDifferentContents(shareChooseBox.shareType type, string txt = null, string imgName = null)
        {
            this.txt = txt;
            this.imgName = imgName;
            this.type = type;
        }
    }




    private shareContents _shareContents;
    /// <summary>
    /// Filled by setDifferentContents and emptied by callback after a finished share.
    /// </summary>
    private List<shareDifferentContents> _shareDifferentContents = new List<shareDifferentContents>();

    /// <summary>
    /// Reused buffer; each text builder resets Length to 0 before appending.
    /// </summary>
    private StringBuilder sb = new StringBuilder();


    /// <summary>
    /// Each call overwrites the static default text and wrap object and creates a new persistent
    /// object.
    /// </summary>
    public static shareManager Create(GameObject wrapObj, string defaultTxt = null)
    {
        _defaultTxt = defaultTxt;
        _wrapObj = wrapObj;
        GameObject shareObj = new GameObject("shareManager");
        DontDestroyOnLoad(shareObj);
        return shareObj.AddComponent<shareManager>();
    }


    public void share(string txt = null, string imgName = null, System.Action<social.Result> callback = null, bool useDefaultTxt = true)
    {
        if (!canUseNetWork() || chooseBoxScript != null)
        {
            return;
        }

        sb.Length = 0;

        // すでにtextがあるとき（tweet共有でのデフォルト文字列を消したい時）
        if (txt != null)
        {
            sb.Append(txt);
        }
        // Example: txt "Hi" with default "#tag" gives "Hi\n#tag"; a null txt gives "#tag";
        // useDefaultTxt false gives "Hi".
        if (useDefaultTxt)
        {
            if (txt != null && !string.IsNullOrEmpty(_defaultTxt))
            {
                sb.Append("\n");
            }
            if (!string.IsNullOrEmpty(_defaultTxt))
            {
                sb.Append(_defaultTxt);
            }
        }

        _shareContents = new shareContents(sb.ToString(), imgName, callback);

        // share always passes OTHER, so only an OTHER override or the stored content can apply.
        shareChooser(shareChooseBox.shareType.OTHER);
    }



    public void share_screenShot(string txt = null, System.Action<social.Result> callback = null)
    {
        if (!canUseNetWork() || chooseBoxScript != null)
        {
            return;
        }
        // Runs as a coroutine because the screenshot has to wait until the frame has been drawn.
        StartCoroutine(_share_screenShot(txt, callback));
    }


    IEnumerator _share_screenShot(string txt = null, System.Action<social.Result> callback = null)
    {
        // The banner is hidden before the capture and shown again in the result callback.
        admobManager.instance.bannerSetActive(false);

        sb.Length = 0;

        // Unlike share, this path always appends the default text when one is set.
        if (txt != null)
        {
            sb.Append(txt);
            if (!string.IsNullOrEmpty(_defaultTxt))
            {
                sb.Append("\n");
            }
        }
        if (!string.IsNullOrEmpty(_defaultTxt))
        {
            sb.Append(_defaultTxt);
        }

        // Waiting until the end of the frame makes the screenshot capture the finished rendered
        // frame.
        yield return new WaitForEndOfFrame();
        ShareSheet _shareSheet = new ShareSheet();
        _shareSheet.Text = sb.ToString();

        _shareSheet.AttachScreenShot();
        // _result is not inspected, so the caller always receives a success result.
        NPBinding.Sharing.ShowView(_shareSheet, (eShareResult _result) =>
        {
            var success = new social.Success(0); // 0 は一時的にOTHERにしてるだけ
            social.Result res = new social.Result(success);
            if (callback != null)
            {
                callback(res);
            }
            admobManager.instance.bannerSetActive(true);
        });
    }




    public void twitter(string txt = null, string imgName = null, System.Action<social.Result> callback = null)
    {
        if (!canUseNetWork())
        {
            return;
        }
        // The caller's callback runs first, then the private callback, which either stops the
        // loading indicator or clears the stored content.
        social.Share.Twitter(imgName, txt, (social.Result e) =>
        {
            if (callback != null)
            {
                callback(e);
            }
            this.callback(e);
        });
    }
    public void facebook(string txt = null, string imgName = null, System.Action<social.Result> callback = null)
    {
        if (!canUseNetWork())
        {
            return;
        }

        // Same callback order as twitter.
        social.Share.Facebook(imgName, txt, (social.Result e) =>
        {
            if (callback != null)
            {
                callback(e);
            }
            this.callback(e);
        });
    }
    public void other(string txt = null, string imgName = null, System.Action<social.Result> callback = null)
    {
        if (!canUseNetWork())
        {
            return;
        }
        // Same callback order as twitter; any type other than Twitter or Facebook ends up here.
        social.Share.Global(imgName, txt, (social.Result e) =>
        {
            if (callback != null)
            {
                callback(e);
            }
            this.callback(e);
        });
    }

    void shareChooser(shareChooseBox.shareType type)
    {

        // A finished share clears _shareContents, so a late call made after that does nothing.
        if (_shareContents == null)
        {// どっかで既にopenNativeDialog出してたりするとnullになる
            return;
        }

        if (chooseBoxScript != null)
        {

            // twitterチェックしてネット見に行ってるっぽいのでnowloading出す
            chooseBoxScript.nowLoading(true);

        }
        // 文言をそれぞれ変えて出力するかどうか
        if (_shareDifferentContents.Count > 0)
        {
            // The first override matching the type wins, even if several were added for the same
            // type.
            for (int i = 0; i < _shareDifferentContents.Count; i++)
            {
                if (type == _shareDifferentContents[i].type)
                {
                    openNativeDialog(_shareContents, _shareDifferentContents[i]);
                    return;
                }
            }
        }
        // 通常ルート
        openNativeDialog(type, _shareContents);
    }
    private void openNativeDialog(shareChooseBox.shareType type, shareContents contents)
    {
        switch (type)
        {
            case shareChooseBox.shareType.TWITTER:
                twitter(contents.txt, contents.imgName, contents.callback);
                break;
            case shareChooseBox.shareType.FACEBOOK:
                facebook(contents.txt, contents.imgName, contents.callback);
                break;
            default:
                other(contents.txt, contents.imgName, contents.callback);
                break;
        }
    }

    /// <summary>
    /// Text and image come from the override, and the callback comes from the stored content.
    /// </summary>
    private void openNativeDialog(shareContents contents, shareDifferentContents differentCountents)
    {
        switch (differentCountents.type)
        {
            case shareChooseBox.shareType.TWITTER:
                twitter(differentCountents.txt, differentCountents.imgName, contents.callback);
                break;
            case shareChooseBox.shareType.FACEBOOK:
                facebook(differentCountents.txt, differentCountents.imgName, contents.callback);
                break;
            default:
                other(differentCountents.txt, differentCountents.imgName, contents.callback);
                break;
        }
    }

    /// <summary>
    /// Overrides have to be added before share is called; they are cleared once the share finishes.
    /// </summary>
    public void setDifferentContents(shareChooseBox.shareType type, string txt = null, string imgName = null)
    {
        _shareDifferentContents.Add(new shareDifferentContents(type, txt, imgName));
    }

    private void callback(social.Result result)
    {
        // A failure with any error other than UNKNOWN only stops the loading indicator and keeps
        // the content so another attempt can reuse it. An UNKNOWN error shows an alert and then
        // falls through to the cleanup.
        if (!result.IsSucceeded)
        {


            if (result.Error != null && result.Error.Type() == social.Error.ErrorType.UNKNOWN)
            {
                NativeMessenger.ShowAlert(ERR_UNKONW_MSG, delegate { });
            }
            else {
                if (chooseBoxScript != null)
                {
                    // エラーが起こったら多分ローディング外さないといけない
                    chooseBoxScript.nowLoading(false);
                }
                return;
            }
        }
        else if (result.Success != null)
        {
            // Logs the service type reported in the success result.
            valsara.common.Analytics.share(
                "default",
                result.Success.Type().ToString());
        }
        // Cleanup runs after a success or after an unknown error.
        _shareContents = null;
        _shareDifferentContents.Clear();
        if (chooseBoxScript != null)
        {
            chooseBoxScript.destroyBox();
        }
        chooseBoxScript = null;
    }


    /// <summary>
    /// Shows an alert and returns false when the device is offline; every share entry point checks
    /// this first.
    /// </summary>
    private bool canUseNetWork()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            NativeMessenger.ShowAlert(ERR_NO_NETWORK_MSG, delegate { });
            return false;
        }
        return true;
    }
}
