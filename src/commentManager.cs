/*
 * Shows scrolling comment text with a character icon through nikonikoText, both for game events
 * and on a repeating timer. The on/off setting is kept in PlayerPrefs under commentDirection,
 * defaults to on and is applied in Awake. While comments are off, setAndShowTxt drops every
 * message instead of holding it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 画面に流れるコメント(nikonikoText)を出す
/// </summary>
public class commentManager : MonoBehaviour
{
    public static commentManager instance { get; private set; }
    static readonly string commentPrfx = "commentDirection";

    [SerializeField] nikonikoText nikoniko;
    [SerializeField] float loopTime = 30f;

    public bool onComment { get; private set; }

    /// <summary>
    /// Each template's {0} slot takes the item or food name; templates without a slot ignore the
    /// name.
    /// </summary>
    readonly Dictionary<commentEvent, string> eventTxt = new Dictionary<commentEvent, string>()
    {
        {commentEvent.buyItem, "「{0}」を買ったよ！"},
        {commentEvent.setItem, "「{0}」を置いたよ"},
        {commentEvent.removeItem, "アイテムを片付けたよ"},
        {commentEvent.levelUp, "目標達成！"},
        {commentEvent.thanksShare, "シェアありがとう！"},
        {commentEvent.flyerStart, "チラシを配ったよ！おすもうさんが来るかも"},
    };

    readonly List<string> loopTxt = new List<string>()
    {
        "おなかすいたなあ",
        "ごはんをタップして用意してあげよう",
        "コインの箱をタップするとコインがもらえるよ",
    };

    Coroutine loopCoroutine;

    void Awake()
    {
        instance = this;
        onComment = PlayerPrefs.GetInt(commentPrfx, 1) == 1;
        nikoniko.setActive(onComment);
    }

    /// <summary> イベントのコメントを出す </summary>
    public void showEvent(commentEvent type, contentsType contents, int id = 0)
    {
        // For contentsType values other than item, item2 and food, the name stays empty, which
        // fits the levelUp and thanksShare templates because they have no {0} slot.
        string name = string.Empty;
        switch (contents)
        {
            case contentsType.item:
                name = dataManager.instance.itemState.param[id].name;
                break;
            case contentsType.item2:
                name = dataManager.instance.itemStateFor2.param[id].name;
                break;
            case contentsType.food:
                name = dataManager.instance.foodState.param[id].name;
                break;
        }
        setAndShowTxt(string.Format(eventTxt[type], name), 0);
    }

    /// <summary> コメントを出す。charaIDのキャラのアイコンを付ける </summary>
    public void setAndShowTxt(string txt, int charaID)
    {
        if (!onComment) return;
        // The icon is always the idle image of charaID; event and loop comments pass 0.
        Sprite icon = dataManager.instance.loadSprite(contentsType.chara, dataManager.instance.charaSprite.chara[charaID].idleImgName);
        nikoniko.setAndShow(txt, icon);
    }

    /// <summary> たまにコメントを流す </summary>
    public void loopStart()
    {
        // The old loop is stopped first, so repeated calls never stack two timers.
        if (loopCoroutine != null) StopCoroutine(loopCoroutine);
        loopCoroutine = StartCoroutine(loop());
    }

    IEnumerator loop()
    {
        var wait = new WaitForSeconds(loopTime);
        while (true)
        {
            // The first random comment comes only after one full loopTime (30 s by default), and
            // it is skipped silently while comments are off.
            yield return wait;
            setAndShowTxt(loopTxt[Random.Range(0, loopTxt.Count)], 0);
        }
    }

    public void setActive(bool isShow)
    {
        onComment = isShow;
        PlayerPrefs.SetInt(commentPrfx, isShow ? 1 : 0);
        nikoniko.setActive(isShow);
    }
}
