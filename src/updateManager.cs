/*
 * Updates old save data to the current format when called, through a singleton that is created on
 * demand. update_firstFixed finds the largest table count among placed items of one type and
 * queues a table setup for when gameManager exists. It grants item 10 to players above level 22
 * who lack it and then shows a notice, recounts tableCount, and fills in a shuffled manga order if
 * there is none.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
public class updateManager : MonoBehaviour
{

    private static updateManager _instance;
    public static updateManager instance
    {
        get
        {
            // The first access creates a hidden GameObject that persists across scene loads and
            // adds this component to it, so no scene placement is needed.
            if (_instance == null)
            {
                GameObject gameObj = new GameObject("updateManager");
                DontDestroyOnLoad(gameObj);
                gameObj.AddComponent<updateManager>();
                _instance = gameObj.GetComponent<updateManager>();
            }
            return _instance;
        }
    }

    public void update_firstFixed()
    {
        //設備で増やす版
        var count = 0;
        foreach (var item in dataManager.instance.saveObj.hasItemFor2)
        {
            // Every key in hasItemFor2 must also be found in itemStateFor2.param and in
            // itemSituationFor2, or these lookups fail.
            if (dataManager.instance.itemStateFor2.param[item.Key].type != (int)itemType.onir) continue;
            if (dataManager.instance.saveObj.itemSituationFor2[item.Key] == itemSituation.none) continue;
            if (count < dataManager.instance.itemStateFor2.param[item.Key].count)
            {
                count = dataManager.instance.itemStateFor2.param[item.Key].count;
            }

        }
        // Setup is queued only for a count above 1; for example, placed items with counts 3 and 1
        // give setTable(3, true).
        if (count > 1)
        {
            dataManager.instance.saveObj.tableCount = count;
            StartCoroutine(waitForGameManager(count));
        }

        // Granted only once, because a second call finds key 10 already present; the notice
        // appears after 5 seconds.
        if (dataManager.instance.saveObj.nowLevel > 22 && !dataManager.instance.saveObj.hasItemFor2.ContainsKey(10))
        {
            dataManager.instance.comvertToContentsTypeAndAddItemData(levelDataGoal.field, 10);
            StartCoroutine(deley(5f, () =>
            {
                yesNobox.instance.setText("新しいアップデートで「敷地拡張x2」が解放されました", "OK", null);
                yesNobox.instance.setActive(true);

            }));
        }

        //count直す
        var item1count = 0;
        foreach (var item in dataManager.instance.saveObj.itemSituationFor2)
        {
            if (item.Value == itemSituation.none) continue;
            if (dataManager.instance.itemStateFor2.param[item.Key].type == (int)itemType.onir)
            {
                item1count++;
            }
        }

        // This is the final saved tableCount, the number of placed items of that type; in the
        // example above it is 2, while the queued setup still uses 3.
        dataManager.instance.saveObj.tableCount = item1count;



        if (dataManager.instance.saveObj.mangaIndex == null)
        {
            dataManager.instance.saveObj.mangaIndex = new List<int>();
            // Builds the list 0 through 9 (ten entries) before shuffling.
            for (var i = 0; i <= 9; i++)
            {
                dataManager.instance.saveObj.mangaIndex.Add(i);
            }
            dataManager.instance.saveObj.mangaIndex.Shuffle();
            dataManager.instance.systemSaveObj.isSaveSuccess = true;
        }

    }
    IEnumerator waitForGameManager(int count)
    {
        while (true)
        {
            // Polls once per frame at end of frame until gameManager exists, so this can be called
            // before the game scene has loaded.
            if (gameManager.instance != null)
            {
                gameManager.instance.FoodManager.setTable(count, true);
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }
    }
    IEnumerator deley(float waitTime,Action callBack)
    {
        yield return new WaitForSeconds(waitTime);

        callBack();
    }



}
