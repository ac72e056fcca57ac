/*
 * Field manager singleton that spawns characters, counts the ones on the field and works out what
 * happened while the app was closed. Start runs an endless loop that adds the default character
 * every spownTime seconds until the table-based cap is reached. addChara records each visit and
 * new character in the save data. On resume it recomputes the closed-time counts and then reloads
 * the food and item managers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// フィールドのマネージャー。おすもうさんを呼び、数を数える
/// </summary>
public class fieldSean : MonoBehaviour
{
    public static fieldSean instance { get; private set; }

    [Header("画像")]
    public Sprite defaultCharaIdle;
    public Sprite[] defaultCharaWalk;
    public Sprite[] defaultCharaEat;
    public Sprite[] levelPanelSprite;
    public GameObject newIconPanel;

    [Header("キャラ")]
    [SerializeField] GameObject charaPrefab;
    [SerializeField] Transform charaSpownPos;
    [SerializeField] float spownTime = 8f;

    /// <summary> 食べる時間(秒) </summary>
    public float EatTime = 3f;
    /// <summary> アイテムで遊ぶ時間(秒) </summary>
    public float PlayTime = 10f;

    /// <summary> アプリを閉じていた間に食べたごはんの数 </summary>
    public int CTP_eatFoodCount { get; private set; }
    /// <summary> アプリを閉じていた間にアイテムで遊んだ数 </summary>
    public int CTP_playItemCount { get; private set; }

    public int nowCharaCount { get; private set; }
    /// <summary>
    /// This stays 0 until setMaxAutoCharaCount runs, so no automatic spawn happens before the table
    /// count is known.
    /// </summary>
    int maxAutoCharaCount;

    void Awake()
    {
        instance = this;
        setCloseToPlayCount();
    }

    IEnumerator Start()
    {
        yield return StartCoroutine(loop(spownTime, () =>
        {
            if (nowCharaCount < maxAutoCharaCount)
            {
                // The automatic spawn always uses the sprite value of the first charaState row as
                // the character ID.
                addChara(dataManager.instance.charaState.param[0].sprite);
            }
        }));
    }

    void OnApplicationPause(bool isPause)
    {
        if (isPause) return;
        setCloseToPlayCount();
        StartCoroutine(gameManager.instance.FoodManager.load());
        StartCoroutine(gameManager.instance.ItemManager.load());
    }

    /// <summary> 閉じていた時間からごはんとアイテムの数を出す </summary>
    void setCloseToPlayCount()
    {
        float seconds = gameManager.instance.closeToOpenSeconds;
        // Example: closed for 100 s with EatTime 3 gives 33 meals, capped by the food left at
        // close, so with 20 left the count is 20.
        CTP_eatFoodCount = Mathf.Min(dataManager.instance.saveObj.beforeHasFoodCount, Mathf.FloorToInt(seconds / EatTime));
        // With no placed items the count is 0; otherwise 100 s with PlayTime 10 gives 10 plays.
        CTP_playItemCount = dataManager.instance.saveObj.hasItemPos.Count == 0 ? 0 : Mathf.FloorToInt(seconds / PlayTime);
    }

    /// <summary> キャラを呼ぶ。はじめて来たキャラならtrue </summary>
    public bool addChara(int charaID)
    {
        GameObject obj = Instantiate(charaPrefab, charaSpownPos.position, Quaternion.identity);
        chara script = obj.GetComponent<chara>();
        script.setCharaID(charaID);
        script.autoMove();
        nowCharaCount++;
        dataManager.instance.saveObj.totalCharaCount++;

        bool isNew = dataManager.instance.addItemData(contentsType.chara, charaID);
        // isNew is what addItemData reports; when it is true, the reaChara level goal is checked
        // with the owned-character count minus one.
        if (isNew)
        {
            dataManager.instance.checkLevelUp(levelDataGoal.reaChara, dataManager.instance.saveObj.hasChara.Count - 1, false);
        }
        return isNew;
    }

    public void charaDecrement(int charaID)
    {
        if (nowCharaCount > 0) nowCharaCount--;
    }

    public bool isSoonMaxChara()
    {
        // Becomes true once the count is within one of the cap, for example 5 characters against a
        // cap of 6.
        return nowCharaCount >= maxAutoCharaCount - 1;
    }

    /// <summary> テーブルの数から来るキャラの最大数を決める </summary>
    public void setMaxAutoCharaCount(int tableCount)
    {
        // Two characters per table plus two: 1 table allows 4 and 3 tables allow 8.
        maxAutoCharaCount = tableCount * 2 + 2;
    }

    /// <summary> アイテムを置いたらそのアイテムで遊ぶキャラが来るようにする </summary>
    public void setPositionToChara(int itemID)
    {
        foreach (int charaID in dataManager.instance.itemState.param[itemID].playCharaID)
        {
            if (!dataManager.instance.saveObj.setPositionCanDoCharaID.Contains(charaID))
            {
                dataManager.instance.saveObj.setPositionCanDoCharaID.Add(charaID);
            }
        }
    }

    /// <summary> アイテムを片付けたら、他に置いたアイテムで遊ばないキャラは来なくする </summary>
    public void removePositionToChara(int itemID)
    {
        // Rebuilds the allowed set from scratch: the default character plus every character that
        // plays with an item still in hasItemPos. All others are dropped. itemID is not read, so
        // the item must already be gone from hasItemPos for its characters to drop.
        var keep = new HashSet<int>() { dataManager.instance.charaState.param[0].sprite };
        foreach (int setItemID in dataManager.instance.saveObj.hasItemPos.Values)
        {
            keep.UnionWith(dataManager.instance.itemState.param[setItemID].playCharaID);
        }
        dataManager.instance.saveObj.setPositionCanDoCharaID.RemoveAll(id => !keep.Contains(id));
    }

    public IEnumerator delay(float waitTime, Action callBack)
    {
        yield return new WaitForSeconds(waitTime);
        callBack();
    }

    /// <summary>
    /// Runs forever at a fixed interval and calls back after each wait, so the first call comes one
    /// interval after start.
    /// </summary>
    public IEnumerator loop(float waitTime, Action callBack)
    {
        var wait = new WaitForSeconds(waitTime);
        while (true)
        {
            yield return wait;
            callBack();
        }
    }
}
