/*
 * Runs a food bowl that visitors eat from and the player taps to refill. A tap on an empty bowl
 * (animator flag startMove set) fills it with a serving count, shows the full sprite and raises
 * userClick. Each eat() call uses up one serving and reports whether any are left. showEmptyFood
 * switches to the empty sprite, shows the caution object, sets the animator flag and raises
 * emptyFoodEvent. On enable the stored food ID is applied again, so the sprite is reloaded and a
 * bowl without food drops back to the empty state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class field_food : MonoBehaviour, IPointerClickHandler
{
    //現在のフードを食べて残っている数
    private int nowEatCount;
    [SerializeField] protected int foodID;
    [SerializeField] protected GameObject countion;
    [SerializeField] protected SpriteRenderer render;
    [SerializeField] protected Animator anim;
    /// <summary>
    /// Hashed once so the animator calls in this class do not hash the parameter name on every
    /// call.
    /// </summary>
    private readonly int anim_startMove = Animator.StringToHash("startMove");
    [HideInInspector]
    public UnityEvent userClick;
    [HideInInspector]
    public UnityEvent emptyFoodEvent;

    /// <summary>
    /// Read from the food table row selected by foodID, so changing the ID also changes price and
    /// sprite.
    /// </summary>
    public int Money => dataManager.instance.foodState.param[foodID].money;
    public Sprite Food => dataManager.instance.loadSprite(contentsType.food,
        dataManager.instance.foodState.param[foodID].foodImgName);

    public bool hasFood { get; private set; } = false;

    //フードの場所
    public int myposition { get; set; }

    private void OnEnable()
    {
        setFoodID(foodID);
    }

    /// <summary>
    /// フードIDをセットする。
    /// </summary>
    /// <param name="id">IDを新たに入れる</param>
    public void setFoodID(int id)
    {
        foodID = id;

        // While inactive only the ID is stored; OnEnable calls this again to load the sprite.
        if (!gameObject.activeInHierarchy) return;
        render.sprite = dataManager.instance.loadSprite(contentsType.food, dataManager.instance.foodState.param[foodID].foodImgName);
        showEmptyFood(true);
    }

    /// <summary>
    /// 食べることを実行する。
    /// </summary>
    /// <returns>フードが存在するかどうか</returns>
    public bool eat()
    {
        // Only the count changes here. Example: after a refill of 2, the first call leaves 1 and
        // returns true, the second leaves 0 and returns false. The empty sprite and events come
        // only from showEmptyFood.
        nowEatCount--;
        hasFood = nowEatCount > 0;
        return hasFood;
    }

    /// <summary>
    /// フードがどれだけ残っているかを取得する。
    /// </summary>
    /// <returns>残っているフードの数</returns>
    public int getEatCount()
    {
        return nowEatCount;
    }

    /// <summary>
    /// フードなしに切り替える。
    /// </summary>
    public void showEmptyFood(bool isLoad = false)
    {
        // Returns while servings remain, so a bowl that still has food is left as it is.
        if (hasFood) return;

        nowEatCount = 0;
        hasFood = false;
        emptyFoodEvent.Invoke();

        // A load passes true so restoring state does not count toward the level goal or trigger
        // the tutorial.
        if (!isLoad)
        {
            dataManager.instance.checkLevelUp(levelDataGoal.food, 1, true);
            gameManager.instance.tutorial(tutorialType.noGohan, 0);
        }

        anim.SetBool(anim_startMove, true);
        countion.SetActive(true);
        render.sprite = dataManager.instance.loadSprite(contentsType.food,
            dataManager.instance.foodState.param[foodID].foodEmptyImg);
    }

    /// <summary>
    /// フードのクリックイベント。
    /// </summary>
    /// <param name="eventData">event data</param>
    public void OnPointerClick(PointerEventData eventData)
    {
        // The sound plays only when the bowl is waiting for a refill, the same condition clcikFood
        // checks.
        if (anim.GetBool(anim_startMove))
        {
            soundManager.instance.PlaySe("table", soundManger_clipState.SE_PRELOAD);
        }

        clcikFood();
    }

    /// <summary>
    /// フードがクリックされたときの処理。
    /// </summary>
    /// <param name="foodCount">フードの数</param>
    public void clcikFood(int foodCount = 2)
    {
        // Ignored unless the bowl shows empty and the count is positive, so tapping a full bowl
        // does not reset its servings.
        if (!anim.GetBool(anim_startMove) || foodCount <= 0) return;
        countion.SetActive(false);
        anim.SetBool(anim_startMove, false);
        nowEatCount = foodCount;
        hasFood = true;
        render.sprite = dataManager.instance.loadSprite(contentsType.food,
            dataManager.instance.foodState.param[foodID].foodImgName);
        userClick.Invoke();
    }

    /// <summary>
    /// 食材の数を変更する
    /// </summary>
    /// <param name="foodCount">変更後の食材数</param>
    public void setFoodCount(int foodCount)
    {
        // Capped at the default of 2. Example: 5 becomes 2, while 0 or less is ignored by
        // clcikFood.
        if (foodCount > 2) foodCount = 2;

        clcikFood(foodCount);
    }
}
