/*
 * Runs the coin pile at an item position. showPrice adds the price to saved money and to a pending
 * total, and spawns pooled coins for each denomination. A tap sends the active coins to the score
 * display. After a delay based on distance, the banked total is passed to coinBox to show and add.
 * showPriceAry queues the totals in tap order, and getCoinAnime takes them from the front.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class field_itemPosCoinBox : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private Sprite balloonSprite;
    [SerializeField] private SpriteRenderer render;
    [SerializeField] private field_coinBox coinBox;
    [SerializeField] private Pool pool;
    [SerializeField] private GameObject prefab;
    int totalPrice;

    List<int> showPriceAry = new List<int>();

    Vector3 randomPosCurrent = Vector3.zero;

    void Awake()
    {
        pool.setObjectPool(prefab, pool.gameObject);
    }

    //お金表示
    public void showPrice(int price)
    {
        render.sprite = balloonSprite;
        gameObject.SetActive(true);
        // Entry i is how many coins use coinBox.coinSprite[i].
        var poolCount = coinBox.combertPriceToCoin(price);
        totalPrice += price;
        // Saved money goes up at once, and the tap only handles the display.
        dataManager.instance.saveObj.money += price;
        for (int i = 0; i < poolCount.Length; i++)
        {
            if (poolCount[i] == 0) continue;
            for (int j = 0; j < poolCount[i]; j++)
            {
                var coin = pool.GetInstance();
                // The first coin of each denomination sits at the pool origin. The others are
                // scattered by x ±0.4 and y −0.1 to 0.3.
                coin.transform.position = randomPos(j == 0);
                coin.GetComponent<SpriteRenderer>().sprite = coinBox.coinSprite[i];
            }
        }

        soundManager.instance.PlaySe("drop_down_money", soundManger_clipState.SE_PRELOAD);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        clickGoCoinAnime();
    }

    public void clickGoCoinAnime()
    {
        // With nothing pending the tap is ignored, so no empty total is queued.
        if (totalPrice <= 0) return;
        showPriceAry.Add(totalPrice);
        totalPrice = 0;
        //スコアに移動させる
        foreach (Transform child in pool.transform)
        {
            // Only active children tagged "coin" are sent to the score display.
            if (child.gameObject.tag == "coin" && child.gameObject.activeInHierarchy)
            {
                child.gameObject.GetComponent<field_itemPosCoin>().moveToPos(coinBox.scorePos);
            }
        }

        render.sprite = null;

        var changeScorePos = coinBox.objectToRectPosition(coinBox.scorePos);

        float distance = Vector2.Distance(transform.position, changeScorePos);
        // The delay is 0.03 seconds per world unit. Example: 10 units waits 0.3 seconds.
        StartCoroutine(getCoinAnime(distance * 0.03f));
        soundManager.instance.PlaySe("throw", soundManger_clipState.SE_PRELOAD);
    }

    //遅れて表示
    IEnumerator getCoinAnime(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (showPriceAry.Count == 0) { yield return null; }
        coinBox.showAndAddScoreMoney(showPriceAry[0]);
        showPriceAry.RemoveAt(0);
    }

    Vector3 randomPos(bool isFirst)
    {
        randomPosCurrent = pool.transform.position;
        randomPosCurrent.z = 0;

        if (!isFirst)
        {
            randomPosCurrent.x += Random.Range(-0.4f, 0.4f);
            randomPosCurrent.y += Random.Range(-0.1f, 0.3f);
        }

        return randomPosCurrent;
    }
}
