/*
 * Share-target chooser that survives scene loads. Each button raises clickEvent with its shareType
 * for the subscriber to act on. nowLoading locks the buttons and the close button while work runs,
 * and destroyBox unhooks everything and destroys the box.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class shareChooseBox : MonoBehaviour {

    public Button twitterBtn;
    public Button lineBtn;
    public Button facebookBtn;
    public Button otherBtn;

    [SerializeField]
    public Image nowLoadingRender;
    [SerializeField]
    public Button closeBtn;

    bool isNowLoading;

    /// <summary>
    /// Starts with an empty handler, so raising it with no subscribers does not throw.
    /// </summary>
    public event Action<shareType> clickEvent = (shareType) => { };

    public enum shareType { TWITTER, FACEBOOK, LINE, OTHER }

    private void Awake()
    {
        nowLoadingRender.gameObject.SetActive(false);
        closeBtn.onClick.AddListener(closeClickBtn);
        // Kept across scene loads, so it goes away only through destroyBox.
        DontDestroyOnLoad(gameObject);

        //delegateeventを使わないとイベントを二重登録しちゃうので

        twitterBtn.onClick.AddListener(() =>
        {
            clickEvent(shareType.TWITTER);
        });

        lineBtn.onClick.AddListener(() =>
        {
            clickEvent(shareType.LINE);
        });

        facebookBtn.onClick.AddListener(() =>
        {
            clickEvent(shareType.FACEBOOK);
        });
        otherBtn.onClick.AddListener(() =>
        {
            clickEvent(shareType.OTHER);
        });
    }

    /// <summary>
    /// While loading, the share buttons cannot be tapped and closeClickBtn does nothing;
    /// nowLoading(false) restores both.
    /// </summary>
    public void nowLoading(bool isStart)
    {
        isNowLoading = isStart;
        setAllBtnIntaractive(!isStart);
        nowLoadingRender.gameObject.SetActive(isStart);

    }

    public void setAllBtnIntaractive(bool isActive)
    {
        twitterBtn.interactable = isActive;
        lineBtn.interactable = isActive;
        facebookBtn.interactable = isActive;
        otherBtn.interactable = isActive;
    }

    void closeClickBtn()
    {
        if (isNowLoading)
        {
            return;
        }

        destroyBox();
    }  
    public void destroyBox()
    {
        twitterBtn.onClick.RemoveAllListeners();
        lineBtn.onClick.RemoveAllListeners();
        facebookBtn.onClick.RemoveAllListeners();
        otherBtn.onClick.RemoveAllListeners();

        //イベント解除の処理
        clickEvent = null;

        Destroy(gameObject);
    }

}
