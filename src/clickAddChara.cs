/*
 * After a flyer is handed out, spawns visitors at fixed intervals from the saved list of
 * characters that can play with placed items, and shows each one in a small popup object.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// チラシを配ったあと、しばらくの間アイテムで遊べるキャラを呼ぶ
/// </summary>
public class clickAddChara : MonoBehaviour
{
    [SerializeField] miniObj_clickAddChara miniObj;
    [SerializeField] float spownInterval = 5f;

    public bool isStartAutoSpown { get; private set; }

    public void startCountDown(flyerType type)
    {
        // A second call while spawning is ignored; the flag clears only after the last spawn.
        if (isStartAutoSpown) return;
        isStartAutoSpown = true;
        // A free flyer brings 3 characters and a bought one 5; with the default 5-second interval,
        // a bought flyer runs about 25 seconds before finishAnime.
        StartCoroutine(autoSpown(type == flyerType.free ? 3 : 5));
    }

    IEnumerator autoSpown(int count)
    {
        var wait = new WaitForSeconds(spownInterval);
        for (int i = 0; i < count; i++)
        {
            var ids = dataManager.instance.saveObj.setPositionCanDoCharaID;
            int charaID = ids[Random.Range(0, ids.Count)];
            bool isNew = fieldSean.instance.addChara(charaID);
            miniObj.gameObject.SetActive(true);
            miniObj.setCharaID(charaID, isNew);
            yield return wait;
        }
        miniObj.finishAnime();
        isStartAutoSpown = false;
    }
}
