/*
 * Menu panel that lists the current level's goals with their progress and reacts to level events.
 * Any level-up state other than end opens the popup, and each goal-state event posts a level-up
 * comment.
 */
using UnityEngine;

/// <summary>
/// 今のレベルの目標を表示するパネル。目標を全部達成したらレベルアップのポップアップを出す
/// </summary>
public class levelUpPanel : menuPanel
{
    [SerializeField] levelUpMenuContents contents;
    [SerializeField] levelUpPopUp popUp;

    public override void Awake()
    {
        base.Awake();
        gameManager.instance.levelUpEvent.AddListener((levelUpState state, int index) =>
        {
            if (state != levelUpState.end) popUp.init(index);
        });
        gameManager.instance.levelStateEvent.AddListener((levelDataGoal goal, int index) =>
        {
            commentManager.instance.showEvent(commentEvent.levelUp, contentsType.level, index);
        });
    }

    public void myOnEnable()
    {
        var save = dataManager.instance.saveObj;
        int i = 0;
        // Rows fill in the order of levelGoalCount's keys. Goals beyond the number of icon slots
        // are not shown, and leftover slots are hidden.
        foreach (var goal in save.levelGoalCount.Keys)
        {
            if (i >= contents.contetns.Length) break;
            var row = dataManager.instance.levelState.param[save.levelAryIndex[goal]];
            var icon = contents.contetns[i];
            icon.inner.SetActive(true);
            icon.howTxt.text = ((levelDataGoal)goal).ToString();
            // Progress is capped at the target, so 7 against a goal of 5 shows 5/5 together with
            // the clear mark.
            icon.howCountTxt.text = string.Format("{0}/{1}", Mathf.Min(save.levelGoalCount[goal], row.count), row.count);
            if (save.levelGoalCount[goal] >= row.count) icon.showSateClearSmallGoal();
            i++;
        }
        for (; i < contents.contetns.Length; i++)
        {
            contents.contetns[i].inner.SetActive(false);
        }
    }

    public void myOnDisable()
    {
        dataManager.instance.unloadSprite();
    }
}
