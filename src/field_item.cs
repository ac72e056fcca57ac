/*
 * Handles a play item placed on the field. setItemID loads its still sprite from the item table.
 * startAnime hands frame sprites and timing to the paraparaAnime base to animate a visitor playing
 * on it, and stopAnime puts the still sprite back.
 */
using DG.Tweening;
using UnityEngine;

public class field_item : paraparaAnime
{
    public int itemID;
    public int ItemID { get { return itemID; } }
    /// <summary>
    /// The IDs of the characters listed for this item in the item table.
    /// </summary>
    public int[] PlayCharaID { get { return dataManager.instance.itemState.param[itemID].playCharaID; } }
    public int Money { get { return dataManager.instance.itemState.param[itemID].money; } }

    //アイテムIDをセットする
    public void setItemID(int _itemID)
    {
        itemID = _itemID;
        render.sprite = dataManager.instance.loadSprite(contentsType.item, dataManager.instance.itemState.param[itemID].spriteImg);
    }

    //何かさせるかアニメを始める
    public void startAnime(int charaID)
    {
        // A character ID equal to the sprite value of charaState entry 0 gets frames chosen per
        // item from defaultCharaPlaySprite[itemID]. Any other character uses its own frames from
        // charaSprite[charaID], whatever the item is.
        if (charaID == dataManager.instance.charaState.param[0].sprite)
        {
            _startAnime(dataManager.instance.loadSprites(contentsType.chara, dataManager.instance.defaultCharaPlaySprite.play[itemID].spriteImgName),
            dataManager.instance.defaultCharaPlaySprite.play[itemID].playAnimeSpeed,
            dataManager.instance.defaultCharaPlaySprite.play[itemID].playMaxIntervalCount,
            dataManager.instance.defaultCharaPlaySprite.play[itemID].playInterval);
        }
        else
        {
            _startAnime(dataManager.instance.loadSprites(contentsType.chara, dataManager.instance.charaSprite.chara[charaID].playImgName),
            dataManager.instance.charaSprite.chara[charaID].playAnimeSpeed,
            dataManager.instance.charaSprite.chara[charaID].playMaxIntervalCount,
            dataManager.instance.charaSprite.chara[charaID].playInterval);
        }
    }

    //アニメを止める
    public void stopAnime()
    {
        _stopAnime(dataManager.instance.loadSprite(contentsType.item, dataManager.instance.itemState.param[itemID].spriteImg));
    }
}
