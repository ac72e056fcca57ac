/*
 * Applies upgrades bought from the second item table according to the row type. Type 1 sets the
 * table count through field_setFood. Type 2 replaces the room background. Type 3 raises the
 * field's move and zoom level. Awake restores the room sprite from the saved sprite name, or
 * clears it when none is saved.
 */
using System.Collections.Generic;
using UnityEngine;

public class field_itemManagerFor2 : MonoBehaviour
{
    //机を出すために処理。
    [SerializeField] private field_setFood foodManager;

    //部屋背景
    [SerializeField] private SpriteRenderer room;

    //ズームとムーブ用
    [SerializeField] private field_cameraDandP zoomAndMoveManager;
    private int beforeRoomID;
    private void Awake()
    {
        //すでに部屋を出していたら
        if (!string.IsNullOrEmpty(dataManager.instance.saveObj.roomSpriteName))
        {
            room.sprite = dataManager.instance.loadSprite(contentsType.item2, dataManager.instance.saveObj.roomSpriteName);
        }
        else
        {
            room.sprite = null;
        }
    }

    /// <summary>
    /// 購入したときのアイテムセット処理
    /// </summary>
    /// <param name="itemID">アイテムID</param>
    public void setAction(int itemID)
    {
        switch (dataManager.instance.itemStateFor2.param[itemID].type)
        {
            case (int)itemType.onir:
                int tableCountForState = dataManager.instance.itemStateFor2.param[itemID].count;
                if (dataManager.instance.saveObj.tableCount > tableCountForState) tableCountForState = dataManager.instance.saveObj.tableCount;

                // The table count is the purchased row's count, or the saved count when that is higher.
                foodManager.setTable(tableCountForState, true);
                break;
            case (int)itemType.room:
                room.sprite = dataManager.instance.loadSprite(contentsType.item2, dataManager.instance.itemStateFor2.param[itemID].spriteImg);
                // Keys are copied to a list so the dictionary can be written to while looping.
                var keys = new List<int>(dataManager.instance.saveObj.itemSituationFor2.Keys);

                for (int i = 0; i < keys.Count; i++)
                {
                    // Other room items still marked SET are disabled, which leaves this purchase
                    // as the only SET room besides any non-room entries.
                    if (dataManager.instance.saveObj.itemSituationFor2[keys[i]] == itemSituation.SET &&
                        dataManager.instance.itemStateFor2.param[keys[i]].type == (int)itemType.room &&
                        itemID != keys[i])
                    {
                        dataManager.instance.saveObj.itemSituationFor2[keys[i]] = itemSituation.DISABLE;
                    }                    
                }

                dataManager.instance.saveObj.roomSpriteName = dataManager.instance.itemStateFor2.param[itemID].spriteImg;
                // Rebuilt from zero: RoomAddFlyerTime is added once for each room row in table
                // order, up to and including the first row with the same sprite. Example: the
                // third room row gives three times the value.
                dataManager.instance.saveObj.roomAddFlyerTime = 0;

                for (int i = 0; i < dataManager.instance.itemStateFor2.param.Count; i++)
                {
                    if (dataManager.instance.itemStateFor2.param[i].type != (int)itemType.room) continue;

                    dataManager.instance.saveObj.roomAddFlyerTime += gameManager.instance.RoomAddFlyerTime;

                    if(dataManager.instance.itemStateFor2.param[i].spriteImg == dataManager.instance.itemStateFor2.param[itemID].spriteImg)
                    {
                        break;
                    }
                }

                dataManager.instance.checkLevelUp(levelDataGoal.room, 1, true);
                break;
            case (int)itemType.field:
                // Stored as moveAndZoom, which field_itemManager uses to decide how many positions
                // are reachable, then applied to the camera limits.
                dataManager.instance.saveObj.moveAndZoom = dataManager.instance.itemStateFor2.param[itemID].count;
                zoomAndMoveManager.moveAndMaxZoom(dataManager.instance.itemStateFor2.param[itemID].count);
                dataManager.instance.checkLevelUp(levelDataGoal.field, 1, true);
                break;
        }
    }
}
