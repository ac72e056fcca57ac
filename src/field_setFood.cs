/*
 * Controls the field's tables and their food: it activates the saved number of tables, sets the
 * food on each and, on start, refills tables from food left at the last pause. Food clicks are
 * queued and played one at a time, leftmost first. A counter of empty tables tells chikuwa when
 * all food is gone or returns. load() settles time spent away by letting characters eat, then
 * rechecks which tables still have food.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class field_setFood : MonoBehaviour {

    [SerializeField]
    private GameObject food;
    [SerializeField]
    private field_table[] table;
    [SerializeField]
    private field_chikuwa chikuwa;
    private Coroutine clickStockCoroutine;
    private List<IEnumerator> clickStockIEnumerator = new List<IEnumerator>();
    private List<Vector2> clickStockPos = new List<Vector2>();
    private int nowEmptyFood;
    private bool EmptyFood;

    private WaitForSeconds waitUserClickTime = new WaitForSeconds(1.0f);
    private WaitForSeconds waitLoopTime = new WaitForSeconds(3f);
    public int tableCount { get; private set; }

    private void Awake() {
        setTable(dataManager.instance.saveObj.tableCount, true);
        // Picks the key of the last DISABLE entry enumerated, or 0 when there is none.
        int largeID = 0;
        foreach (var situation in dataManager.instance.saveObj.foodSituation) {
            if (situation.Value == itemSituation.DISABLE) {
                largeID = situation.Key;
            }
        }
        setFood(largeID);
    }

    private IEnumerator Start() {
        if (fieldSean.instance.CTP_eatFoodCount > 0) {
            table[0].loadEatAddCoin(fieldSean.instance.CTP_eatFoodCount);
        }

        // Food left at pause minus what was eaten while closed is handed out two per table, with
        // an odd remainder of one on the last filled table. E.g. 5 gives 3 tables holding 2, 2 and
        // 1; the table count caps how many tables are filled.
        int offCharaMaxFood = dataManager.instance.saveObj.beforeHasFoodCount - fieldSean.instance.CTP_eatFoodCount;
        if (offCharaMaxFood > 0) {
            int setTO6count = offCharaMaxFood % 2;
            int charaCount = (offCharaMaxFood - setTO6count) / 2;
            if (setTO6count > 0) {
                charaCount += 1;
            }
            if (charaCount > dataManager.instance.saveObj.tableCount) {
                charaCount = dataManager.instance.saveObj.tableCount;
            }
            for (int i = 0 ; i < charaCount ; i++) {
                if (charaCount - 1 == i && setTO6count > 0) {
                    table[i].loadSetFoodCount(1);
                } else {
                    table[i].loadSetFoodCount(2);
                }
            }
        } else {
            EmptyFood = true;
            chikuwa.allEmptyFood();
        }
        yield break;
    }

    private void OnApplicationPause(bool isPause) {
        if (isPause) {
            save();
        }
    }

    /// <summary>
    /// Stores the sum of each active table's getEatCount, which Start restores as remaining food.
    /// </summary>
    private void save() {
        dataManager.instance.saveObj.beforeHasFoodCount = 0;
        for (int i = 0 ; i < dataManager.instance.saveObj.tableCount ; i++) {
            dataManager.instance.saveObj.beforeHasFoodCount += table[i].getEatCount();
        }
    }

    public IEnumerator load() {
        // Pending clicks are dropped before time away is settled.
        if (clickStockCoroutine != null) {
            StopCoroutine(clickStockCoroutine);
        }
        if (clickStockPos.Count > 0) {
            clickStockPos.Clear();
            clickStockIEnumerator.Clear();
        }

        // One meal per EatTime of absence, e.g. 100 s away with EatTime 30 gives 3, spread over
        // tables until used up; each table returns how many it handled.
        if (gameManager.instance.closeToOpenSeconds > fieldSean.instance.EatTime) {
            int needCharaCount = Mathf.FloorToInt(gameManager.instance.closeToOpenSeconds / fieldSean.instance.EatTime);
            int doCount = needCharaCount;
            for (int i = 0 ; i < dataManager.instance.saveObj.tableCount ; i++) {
                doCount -= table[i].destroyIfHasCharaCharaAndEatFood(doCount);
                if (doCount <= 0) {
                    break;
                }
            }
        }
        yield return null;

        if (fieldSean.instance.CTP_eatFoodCount > 0) {
            int doCount = fieldSean.instance.CTP_eatFoodCount;
            for (int i = 0 ; i < dataManager.instance.saveObj.tableCount ; i++) {
                doCount -= table[i].destroyCharaAndEatFood(doCount);
                if (doCount <= 0) {
                    break;
                }
            }
        }
        yield return null;

        // Counts tables without food. If any table has food it stops; otherwise every table is
        // marked empty.
        bool[] hasFoodCheck = new bool[dataManager.instance.saveObj.tableCount];
        nowEmptyFood = 0;
        for (int i = 0 ; i < dataManager.instance.saveObj.tableCount ; i++) {
            hasFoodCheck[i] = table[i].ifHasFoodAddCorutine();
            if (!hasFoodCheck[i]) {
                nowEmptyFood++;
            }
        }
        for (int i = 0 ; i < hasFoodCheck.Length ; i++) {
            if (hasFoodCheck[i]) {
                yield break;
            }
        }
        nowEmptyFood = dataManager.instance.saveObj.tableCount;
        EmptyFood = true;
        chikuwa.allEmptyFood();
    }

    public List<int> getHasCharaID() {
        List<int> ret = new List<int>();
        for (int i = 0 ; i < table.Length ; i++) {
            List<int> tabelCharaID = table[i].getHasCharaID();
            if (tabelCharaID.Count > 0) {
                ret.AddRange(tabelCharaID);
            }
        }
        return ret;
    }

    /// <summary>
    /// Called as each table runs out; at tableCount, all food is gone.
    /// </summary>
    public void emtyFoodEvet() {
        nowEmptyFood += 1;
        if (nowEmptyFood == dataManager.instance.saveObj.tableCount) {
            EmptyFood = true;
            chikuwa.allEmptyFood();
        }
    }

    /// <summary>
    /// Each click restarts the runner, so its 1 s delay counts from the latest click. The first
    /// click after all food ran out tells chikuwa there is food again.
    /// </summary>
    public void stockClickFoodCorutine(IEnumerator clickCorutine, Vector2 foodPos) {
        clickStockPos.Add(foodPos);
        clickStockIEnumerator.Add(clickCorutine);
        if (clickStockCoroutine != null) {
            StopCoroutine(clickStockCoroutine);
        }
        clickStockCoroutine = StartCoroutine(_stockClickFoodCorutine());
        if (clickStockPos.Count == 1 && EmptyFood) {
            chikuwa.userClickHasFood();
            EmptyFood = false;
        }
        nowEmptyFood -= 1;
    }

    /// <summary>
    /// Runs queued clicks one at a time, 3 s apart, always the smallest x. Because of &lt;=, the
    /// later entry wins ties, e.g. x values 2, -1, -1 pick index 2. Ends when the queue is empty.
    /// </summary>
    private IEnumerator _stockClickFoodCorutine() {
        yield return waitUserClickTime;
        while (true) {
            int index = 0;
            float leftPos = 0f;
            if (clickStockIEnumerator.Count > 0) {
                leftPos = clickStockPos[0].x;
                for (int i = 0 ; i < clickStockIEnumerator.Count ; i++) {
                    if (clickStockPos[i].x <= leftPos) {
                        leftPos = clickStockPos[i].x;
                        index = i;
                    }
                }
                yield return StartCoroutine(clickStockIEnumerator[index]);
                clickStockIEnumerator.RemoveAt(index);
                clickStockPos.RemoveAt(index);
            } else {
                break;
            }
            yield return waitLoopTime;
        }
    }

    public void setFood(int foodID) {
        for (int i = 0 ; i < table.Length ; i++) {
            table[i].setFood(foodID);
        }
    }

    /// <summary>
    /// Above three tables, every table gets changeTableCount_before and the first three get
    /// changeTableCount. Only tables from the previously saved count upward are shown or hidden by
    /// the new count. The count is then saved and bounds automatic characters, and isSave also
    /// checks the table level goal.
    /// </summary>
    public void setTable(int count, bool isSave = true) {
        if (count > 3) {
            for (int i = 0 ; i < table.Length ; i++) {
                table[i].changeTableCount_before(true);
            }
        }
        if (count >= 4) {
            table[0].changeTableCount(true);
            table[1].changeTableCount(true);
            table[2].changeTableCount(true);
        }
        for (int i = dataManager.instance.saveObj.tableCount ; i < table.Length ; i++) {
            table[i].gameObject.SetActive(i < count);
        }
        dataManager.instance.saveObj.tableCount = count;
        fieldSean.instance.setMaxAutoCharaCount(dataManager.instance.saveObj.tableCount);
        if (isSave) {
            dataManager.instance.checkLevelUp(levelDataGoal.table, dataManager.instance.saveObj.tableCount, false);
        }
    }
}
