/*
 * Manages the item positions on the field. In Awake it restores items saved per position. It then
 * spreads the counts of visits that built up while the game was closed across the positions that
 * hold items. It routes each arriving character to a free spot, then to a waiting spot, and
 * otherwise off screen. It also drives the placement highlight used by the shop. How many
 * positions are in play comes from saveObj.moveAndZoom, which indexes itemCountForPosition. itemID
 * holds the item being placed, with -1 meaning none.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using MoreMountains.NiceVibrations;
using DG.Tweening;

public class field_itemManager : MonoBehaviour
{
    [SerializeField] private field_itemPosition[] positions;
    [SerializeField] private GameObject[] noPosition;
    public GameObject item;

    public int itemID { get; set; }

    /// <summary>
    /// Added to the first finish point for characters that found no spot.
    /// </summary>
    Vector3 startMoveOffset = new Vector3(-1, 0.5f, 0);

    /// <summary>
    /// Keys of saved item positions, used by Start and then cleared.
    /// </summary>
    private List<int> hasItems;

    /// <summary>
    /// Positions reachable per moveAndZoom level: 3 for level 0, 10 for level 1, and every position
    /// for level 2 (filled in Awake).
    /// </summary>
    private int[] itemCountForPosition = new int[] { 3, 10, 0 };

    private void Awake()
    {
        // The top level is set to the array length so it covers all positions, however many are
        // assigned.
        itemCountForPosition[2] = positions.Length;

        for (int i = 0; i < positions.Length; i++)
        {
            // Each position learns its own index in the array.
            positions[i].positionID = i;
        }

        itemID = -1;
        hasItems = new List<int>(dataManager.instance.saveObj.hasItemPos.Keys);

        for (int i = 0; i < hasItems.Count; i++)
        {
            // Each saved key is a position index that maps to the item ID placed there.
            positions[hasItems[i]].setItem(dataManager.instance.saveObj.hasItemPos[hasItems[i]]);
        }

    }

    IEnumerator Start()
    {
        if (fieldSean.instance.CTP_playItemCount > 0)
        {
            // The count is split evenly and the remainder goes to the first item. Example: 7 over
            // 3 items gives amari 1 and show 2, so the counts are 3, 2 and 2.
            int amari = fieldSean.instance.CTP_playItemCount % dataManager.instance.saveObj.hasItemPos.Count;
            int show = (fieldSean.instance.CTP_playItemCount - amari) / dataManager.instance.saveObj.hasItemPos.Count;

            for (int i = 0; i < hasItems.Count; i++)
            {
                if (i == 0 && amari > 0)
                {
                    positions[hasItems[i]].beforeHasLoadCharaPriceCount(show + amari);
                }
                else
                {
                    positions[hasItems[i]].beforeHasLoadCharaPriceCount(show);
                }
                // Spreads the per-position work over frames.
                yield return null;
            }
        }

        hasItems.Clear();
    }

    public IEnumerator load()
    {
        if (gameManager.instance.closeToOpenSeconds > 0 && dataManager.instance.saveObj.hasItemPos.Count > 0)
        {
            // The number of whole play sessions that fit in the closed time. Example: 100 seconds
            // with PlayTime 30 gives 3.
            int maxCount = Mathf.FloorToInt(gameManager.instance.closeToOpenSeconds / fieldSean.instance.PlayTime);
            int totalCount = maxCount;
            foreach (var item in dataManager.instance.saveObj.hasItemPos.Keys)
            {
                if (totalCount <= 0) break;
                // Each position's return value is subtracted from the remaining budget, and the
                // loop stops once it reaches zero.
                totalCount -= positions[item].destroyChara(totalCount);
                yield return null;
            }
        }

        if (fieldSean.instance.CTP_playItemCount > 0)
        {
            // A fresh local copy, because Start clears the field list.
            var hasItems = new List<int>(dataManager.instance.saveObj.hasItemPos.Keys);
            int amari = fieldSean.instance.CTP_playItemCount % dataManager.instance.saveObj.hasItemPos.Count;
            int show = (fieldSean.instance.CTP_playItemCount - amari) / dataManager.instance.saveObj.hasItemPos.Count;
            for (int i = 0; i < hasItems.Count; i++)
            {

                if (i == 0)
                {
                    positions[hasItems[i]].beforeHasLoadCharaPriceCount(show + amari);
                }
                else
                {
                    positions[hasItems[i]].beforeHasLoadCharaPriceCount(show);
                }
                yield return null;
            }
        }
        yield break;
    }

    /// <summary>
    /// 動く敵キャラの座標変更処理
    /// </summary>
    public void setCharaAndMoveToPosition(GameObject chara, string charaID, int orderLayer, GameObject[] goItemTransitPos, GameObject[] finishTransitPos)
    {
        if (chara == null) return;
        var charaChara = chara.GetComponent<chara>();

        // First pass: the first reachable position that accepts this character and has no
        // character takes it. Items with inOrOut 1 use goItemTransitPos, and all others use the
        // finish route.
        for (int i = 0; i < itemCountForPosition[dataManager.instance.saveObj.moveAndZoom]; i++)
        {
            if (!positions[i].canDoSetChara(charaChara.CharaID)) continue;

            if (positions[i].notHasChara(charaChara.CharaID))
            {
                positions[i].setAndStartMoveChara(chara, charaID,
                dataManager.instance.itemState.param[positions[i].itemID].inOrOut == 1 ? goItemTransitPos : finishTransitPos);
                return;
            }
        }
        // Second pass: the same search for a free waiting slot.
        for (int i = 0; i < itemCountForPosition[dataManager.instance.saveObj.moveAndZoom]; i++)
        {
            if (!positions[i].canDoSetChara(charaChara.CharaID)) continue;

            if (positions[i].notHasCharaWaiting(charaChara.CharaID))
            {
                positions[i].setAndStartMoveCharaWaiting(chara, charaID,
                dataManager.instance.itemState.param[positions[i].itemID].inOrOut == 1 ? goItemTransitPos : finishTransitPos);
                return;
            }
        }

        // No spot was found, so the character walks the finish route from an offset start, then
        // the noPosition points, and is destroyed off screen.
        charaChara.startMove(finishTransitPos[0].transform.position + startMoveOffset);

        for (int i = 1; i < finishTransitPos.Length; i++)
        {
            charaChara.addNextPosition(finishTransitPos[i].transform.position);
        }

        for (int i = 0; i < noPosition.Length; i++)
        {
            charaChara.addNextPosition(noPosition[i].transform.position);
        }

        charaChara.outOfScreenDestroyChara();
    }

    //お客さん用
    //アイテムなしなので、終了ポジションに向かう。
    public void goFinishPosition(GameObject _chara, int positionID, bool isMoveFinish)
    {
        var charaChara = _chara.GetComponent<chara>();

        // When true, the queue is cleared and the move starts at once toward the first finish
        // point. Otherwise clearNextLastAndAddPosition swaps in that point while earlier queued
        // points stay.
        if (isMoveFinish)
        {
            charaChara.clearAllNextPosition();
            for (int i = 0; i < positions[positionID].finishTransitPos.Length; i++)
            {
                if (i == 0)
                {
                    charaChara.startMove(positions[positionID].finishTransitPos[i].transform.position);
                }
                else
                {
                    charaChara.addNextPosition(positions[positionID].finishTransitPos[i].transform.position);
                }
            }
        }
        else
        {
            for (int i = 0; i < positions[positionID].finishTransitPos.Length; i++)
            {
                if (i == 0)
                {
                    charaChara.clearNextLastAndAddPosition(positions[positionID].finishTransitPos[i].transform.position);
                }
                else
                {
                    charaChara.addNextPosition(positions[positionID].finishTransitPos[i].transform.position);
                }
            }

        }

        charaChara.outOfScreenDestroyChara();
    }

    /// <summary>
    /// 店員用
    /// 位置選択の色を表示
    /// </summary>
    /// <param name="itemID">表示したいアイテムID</param>
    public void showCanDoSetItemPos(int _itemID)
    {
        itemID = _itemID;

        if (itemID == -1)
        {
            Debug.LogError("field_itemManager itemIDが-1だよ。");
            return;
        }

        //店員ならノーマル、ドラゴンなら初期の3つだけ表示
        int min = dataManager.instance.itemState.param[itemID].inOrOut == 1 ? 0 : 3;
        // Example: with inOrOut 0 at moveAndZoom 1, positions 0 to 2 are marked as unavailable and
        // 3 to 9 are shown as open. Items with inOrOut 1 loop over 10 positions and open only 0 to
        // 2.
        int max = dataManager.instance.itemState.param[itemID].inOrOut == 1 ? itemCountForPosition[1] : itemCountForPosition[dataManager.instance.saveObj.moveAndZoom];
        int maxItem = dataManager.instance.itemState.param[itemID].inOrOut == 1 ? 3 : positions.Length;
        for (int i = 0; i < max; i++)
        {
            if (min <= i && maxItem > i)
            {
                positions[i].showEnablePosition();
            }
            else
            {
                positions[i].cantSetPosition();
            }
        }
    }

    /// <summary>
    /// 選択していない状態に変更するときに使用
    /// </summary>
    public void hideCanDoSetItemPos()
    {
        itemID = -1;

        for (int i = 0; i < positions.Length; i++)
        {
            positions[i].hideEnablePosition();
        }
    }

    public void disableItemPos(int _itemID)
    {
        // Only the first reachable position that holds the item is disabled, and the sound plays
        // once.
        for (int i = 0; i < itemCountForPosition[dataManager.instance.saveObj.moveAndZoom]; i++)
        {
            if (positions[i].hasItemID(_itemID))
            {
                positions[i].disableItem(_itemID);
                soundManager.instance.PlaySe("disable_item", soundManger_clipState.SE);
                break;
            }
        }
    }

    /// <summary>
    /// アイテム削除用処理
    /// </summary>
    public void clickStoreBtnEvent()
    {
        if (itemID == -1) return;

        // Changes only the saved state of the item before the highlight is cleared.
        dataManager.instance.saveObj.itemSituation[itemID] = itemSituation.DISABLE;

        hideCanDoSetItemPos();
    }
}
