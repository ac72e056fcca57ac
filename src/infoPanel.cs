/*
 * Runs the info and settings menu panel. Awake wires the rating and share buttons and the three
 * toggle buttons, and shows the app version. Start loads banner data and then two banner sprites
 * one after another through assetLoader coroutines, and stops if the banner data is missing.
 * OnEnable copies the BGM, SE and comment flags from their managers, and each toggle flips its
 * local flag, updates the button sprite and sends the new value back to the manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class infoPanel : menuPanel {

    /// <summary>
    /// These values index both controlBtn and controlBtnRender, so both inspector arrays must use
    /// this order.
    /// </summary>
    enum btnIdx : int {
        BGM = 0,
        SE,
        COMMENT
    }

    /// <summary>
    /// Index into controlBtnSprite, whose elements must be ordered as sound on, sound off, comment
    /// on, comment off.
    /// </summary>
    enum spriteIdx : int {
        on_sound = 0,
        off_sound, 
        on_comment,
        off_comment
    }

    [SerializeField]
    UnityEngine.UI.Button appStoreUrlBtn;

    [SerializeField]
    UnityEngine.UI.Button shareBtn;

    [SerializeField]
    UnityEngine.UI.Button InfoBtn;

    [SerializeField]
    UnityEngine.UI.Button banner1Btn;

    [SerializeField]
    UnityEngine.UI.Button banner2Btn;

    [SerializeField]
    UnityEngine.UI.Image banner1Render;

    [SerializeField]
    UnityEngine.UI.Image banner2Render;

    [SerializeField]
    UnityEngine.UI.Text gameVersion;

    [SerializeField]
    UnityEngine.UI.Button[] controlBtn;

    [SerializeField]
    UnityEngine.UI.Image[] controlBtnRender;

    [SerializeField]
    Sprite[] controlBtnSprite;

    bannerInfo info;

    /// <summary>
    /// Local copies of the manager settings, reloaded in OnEnable so changes made elsewhere show
    /// when the panel opens.
    /// </summary>
    bool onBgm = true;

    bool onSe = true;

    bool onCommnet = true;

    public override void Awake()
    {
        base.Awake();

        appStoreUrlBtn.onClick.AddListener(() =>
        {
            gameManager.instance.hyoukaChoser();
        });

        shareBtn.onClick.AddListener(() =>
        {
            gameManager.instance.socialShareChoser();
        });

        InfoBtn.onClick.AddListener(() =>
        {
        });

        controlBtn[(int)btnIdx.BGM].onClick.AddListener(clickBgmBtn);
        controlBtn[(int)btnIdx.SE].onClick.AddListener(clickSeBtn);
        controlBtn[(int)btnIdx.COMMENT].onClick.AddListener(clickCommentBtn);

        gameVersion.text = string.Format( "ゲームのバージョン : {0}", Application.version );
    }

    IEnumerator Start()
    {
        bannerInfo info = null;
        // Waits for the loader coroutine to finish, and the result arrives through the callback as
        // a local variable.
        yield return StartCoroutine(assetLoader.instance.load<bannerInfo>("banner", "bannerInfo",
            (_info) =>
            {
                info = _info;
            }));
        // Without banner data neither banner sprite is loaded, and both banner buttons stay
        // without click handlers.
        if (info != null)
        {
            this.info = info;
        }
        else
        {
            yield break;
        }

        Sprite s1 = null;
        yield return StartCoroutine(assetLoader.instance.load<Sprite>("banner", "bunner1",
            (_s) =>
            {
                s1 = _s;
            }));
        if (s1 != null)
        {
            // The click handler is added only when the sprite loaded, so a banner that failed to
            // load does nothing when clicked.
            banner1Render.sprite = s1;
            banner1Btn.onClick.AddListener(clickBanner1);
        }

        Sprite s2 = null;
        yield return StartCoroutine(assetLoader.instance.load<Sprite>("banner", "bunner2",
            (_s) =>
            {
                s2 = _s;
            }));
        if (s2 != null)
        {
            banner2Render.sprite = s2;
            banner2Btn.onClick.AddListener(clickBanner2);
        }
    }

    void OnEnable()
    {
        onSe = soundManager.instance.onSe;
        onBgm = soundManager.instance.onBgm;

        changeBtnSprite(btnIdx.BGM, onBgm);
        changeBtnSprite(btnIdx.SE, onSe);

        onCommnet = commentManager.instance.onComment;
        changeBtnSprite(btnIdx.COMMENT, onCommnet);
    }

    void clickBgmBtn()
    {
        onBgm = !onBgm;
        // soundManager takes both flags together, so the unchanged one is passed along with the
        // one that was flipped.
        snapShotDirection(onSe, onBgm);
    }

    void clickSeBtn()
    {
        onSe = !onSe;
        snapShotDirection(onSe, onBgm);
    }

    void clickCommentBtn()
    {
        onCommnet = !onCommnet;
        commentDirection(onCommnet);
    }

    void commentDirection(bool onComment)
    {
        changeBtnSprite(btnIdx.COMMENT, onComment);
        commentManager.instance.setActive(onComment);
    }

    void snapShotDirection(bool onSe, bool onBgm)
    {
        changeBtnSprite(btnIdx.BGM, onBgm);
        changeBtnSprite(btnIdx.SE, onSe);
        soundManager.instance.snapShotDirection(onSe, onBgm);
    }

    void changeBtnSprite(btnIdx btn, bool isShow)
    {
        // The button index picks the image, and the switch picks the sprite; for example, SE
        // turned off uses image 1 with sprite off_sound, which is 1.
        int btnValue = (int)btn;
        int spriteValue = 0;

        switch (btn)
        {
            case btnIdx.BGM:
            case btnIdx.SE:
                spriteValue = isShow ? (int)spriteIdx.on_sound : (int)spriteIdx.off_sound;
                break;
            case btnIdx.COMMENT:
                spriteValue = isShow ? (int)spriteIdx.on_comment : (int)spriteIdx.off_comment;
                break;
        }

        if (isShow)
        {
            controlBtnRender[btnValue].sprite = controlBtnSprite[spriteValue];
        }
        else
        {
            controlBtnRender[btnValue].sprite = controlBtnSprite[spriteValue];
        }
    }

    void clickBanner1()
    {
    }

    void clickBanner2()
    {
    }
}
