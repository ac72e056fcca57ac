/*
 * One table on the field that links a food dish to a seat where characters eat. Tapping the food
 * hands a call-characters coroutine to the food manager. While the food has servings, a loop calls
 * a character to the seat every half second and ends itself when the food runs out. Other methods
 * restore food and coin boxes after the app was closed and switch between the small and large
 * table art.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// テーブル1つ分。食器台(field_eat)とごはん(field_food)を持ち、ごはんがある間は待っているキャラを呼ぶ
/// </summary>
public class field_table : MonoBehaviour
{
    [SerializeField] private field_setFood foodManager;
    [SerializeField] private field_eat eat;
    [SerializeField] private GameObject smallTable, largeTable;

    private Coroutine callCharaCoroutine;
    private WaitForSeconds waitTime = new WaitForSeconds(0.5f);

    void Awake()
    {
        eat.food.userClick.AddListener(() =>
        {
            // The coroutine is not started here; it goes to foodManager's stockClickFoodCorutine
            // together with the seat position.
            foodManager.stockClickFoodCorutine(startCallChara(), eat.transform.position);
        });
        eat.food.emptyFoodEvent.AddListener(() =>
        {
            // The food manager hears about empty food only while this table's food is active and a
            // call loop still holds its handle.
            if (eat.food.gameObject.activeInHierarchy && callCharaCoroutine != null) foodManager.emtyFoodEvet();
        });
    }

    private IEnumerator startCallChara()
    {
        ifHasFoodAddCorutine();
        yield break;
    }

    /// <summary> ごはんがあればキャラを呼び始める </summary>
    public bool ifHasFoodAddCorutine()
    {
        if (!eat.food.hasFood) return false;
        // Any existing loop is stopped first, which keeps one call loop per table.
        if (callCharaCoroutine != null) StopCoroutine(callCharaCoroutine);
        callCharaCoroutine = StartCoroutine(callChara());
        return true;
    }

    private IEnumerator callChara()
    {
        while (eat.food.hasFood)
        {
            eat.comChara();
            yield return waitTime;
        }
        // The handle is cleared when the loop ends, so the empty-food listener can tell a running
        // loop from a finished one.
        callCharaCoroutine = null;
    }

    public void setFood(int foodID)
    {
        eat.food.setFoodID(foodID);
    }

    public int getEatCount()
    {
        return eat.food.getEatCount();
    }

    /// <summary> 前回の残りのごはんを置く </summary>
    public void loadSetFoodCount(int count)
    {
        eat.food.setFoodCount(count);
    }

    /// <summary> 閉じている間に食べた分のコイン </summary>
    public void loadEatAddCoin(int count)
    {
        eat.addCoinBox(count);
    }

    /// <summary> キャラがいれば食べ終わらせる </summary>
    public int destroyIfHasCharaCharaAndEatFood(int count)
    {
        // Returns 1 when a seated character was finished off and 0 otherwise, so callers can
        // subtract the result from a remaining count.
        if (count <= 0 || eat.getHasCharaID() < 0) return 0;
        eat.destroyCharaAndEatFood(false, true);
        return 1;
    }

    /// <summary> ごはんがあればキャラがいなくても食べ終わらせる </summary>
    public int destroyCharaAndEatFood(int count)
    {
        if (count <= 0 || !eat.food.hasFood) return 0;
        eat.destroyCharaAndEatFood(true, true);
        return 1;
    }

    public List<int> getHasCharaID()
    {
        var ret = new List<int>();
        int id = eat.getHasCharaID();
        // A negative ID means the seat is empty, and the list then comes back empty.
        if (id >= 0) ret.Add(id);
        return ret;
    }

    /// <summary> テーブルが4つ以上になる前の準備 (小さいテーブルにする) </summary>
    public void changeTableCount_before(bool isSmall)
    {
        smallTable.SetActive(isSmall);
    }

    /// <summary> 大きいテーブルに変える </summary>
    public void changeTableCount(bool isLarge)
    {
        largeTable.SetActive(isLarge);
        smallTable.SetActive(!isLarge);
    }
}
