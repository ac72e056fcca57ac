/*
 * Shows a character's name, description and idle image in a popup, and offers a one-time share for
 * a coin reward. createContents must run before clickShareBtn, because it stores the charaKey that
 * the share path and callBack both use. A succeeded share result leads to callBack, which pays
 * CharaSharePrice, records the character in endShareChara and hides the button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using social;

public class createCharaPopUp : popUpContents
{

    [SerializeField] private Text nameTxt;
    [SerializeField] private Text discTxt;
    [SerializeField] private Image sprite;
    [SerializeField] private Button shareBtn;
    [SerializeField] private Text shareBtnTxt;

    /// <summary>
    /// -1 means createContents has not run yet; clickShareBtn returns while the field holds this
    /// value.
    /// </summary>
    int charaKey = -1;

    protected override void Awake()
    {
        base.Awake();

        // The label places CharaSharePrice between two fixed text pieces; it is built only here,
        // so a later price change does not reach the label.
        shareBtnTxt.text = string.Format("{0}{1}{2}", "漫画シェアで", gameManager.instance.CharaSharePrice, "コイン");
        shareBtn.onClick.AddListener(clickShareBtn);
    }

    /// <summary>
    /// ポップアップのコンテンツを作成
    /// </summary>
    public void createContents(int charaKey)
    {
        this.charaKey = charaKey;

        nameTxt.text = dataManager.instance.charaState.param[charaKey].name;
        discTxt.text = dataManager.instance.charaState.param[charaKey].disc;
        sprite.sprite = dataManager.instance.loadSprite(contentsType.chara, dataManager.instance.charaSprite.chara[dataManager.instance.charaState.param[charaKey].sprite].idleImgName);


        this.popUp.init(this.gameObject, false);
        // The share button shows only when endShareChara has this key with the value false; a
        // missing key or a true value hides it.
        if (dataManager.instance.saveObj.endShareChara.ContainsKey(charaKey))
        {
            shareBtn.gameObject.SetActive(!dataManager.instance.saveObj.endShareChara[charaKey]);
        }
        else
        {
            shareBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ポップアップを表示
    /// </summary>
    public void showContents()
    {
        this.popUp.show();
    }

    public void clickShareBtn()
    {
        if (charaKey == -1)
        {
            return;
        }

        // The same mangaIndex entry picks both the image file under streamingAssets/chara and the
        // share text passed below.
        string imagePath = Application.streamingAssetsPath + "/chara/share_" + dataManager.instance.saveObj.mangaIndex[charaKey] + ".png";
        gameManager.instance.shareManger.setDifferentContents(shareChooseBox.shareType.FACEBOOK, null, imagePath);
        gameManager.instance.shareManger.share(dataManager.instance.shareCharaTxt[dataManager.instance.saveObj.mangaIndex[charaKey]], imagePath,
                (Result result) =>
                {
                    // Only a succeeded result pays out; any other result leaves the button and the
                    // save data unchanged.
                    if (result.IsSucceeded)
                    {
                        callBack();
                    }
                }
                , false);
    }

    void callBack()
    {
        yesNobox.instance.setText(string.Format("シェアありがとうございます。\n{0}コインゲットしました！",gameManager.instance.CharaSharePrice), "OK", null);
        yesNobox.instance.setActive(true);
        gameManager.instance.addAndShowMoney(gameManager.instance.CharaSharePrice, false);

        // With the key set to true, the button stays hidden the next time createContents runs for
        // this character.
        dataManager.instance.saveObj.endShareChara[charaKey] = true;
        shareBtn.gameObject.SetActive(false);
        commentManager.instance.showEvent(commentEvent.thanksShare, contentsType.empty, 0);

        soundManager.instance.PlaySe("get_present", soundManger_clipState.SE);
    }
}
