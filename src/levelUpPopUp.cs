/*
 * Shows the goal-reached pop-up after a level-up: a title, one line per unlocked reward and an
 * optional button that opens the unlocked story. setContents builds the lines, plays a sound,
 * pauses the game and calls show, which hides the banner ad and fires the open animation 0.3
 * seconds later. The close button hides the pop-up, resumes time and restores the banner.
 * hidePopUp may then lead into a share or review prompt, depending on the story just unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class levelUpPopUp : MonoBehaviour {

    [SerializeField]
    public Text clearGoalTxt;
    [SerializeField]
    public GameObject[] showGoalObj;
    [SerializeField]
    public Text[] showGoalTxt;

    [SerializeField]
	private Animator anim;

    [SerializeField]
    public Button close;
    [SerializeField]
    public GameObject bg;
    [SerializeField]
    public Button storyBtn;
    [SerializeField]
    public Text storyBtnTxt;
    [SerializeField]
    public animateMenuPanels panels;
    /// <summary>
    /// Story unlocked by the current level, or 0 when none; clickStoryBtn and hidePopUp read it
    /// later.
    /// </summary>
    private int storyID;

    readonly int anim_showPopUp = Animator.StringToHash("showPopUp");

    private string shareTxt=string.Empty;
    readonly string complete_before_txt="目標", complete_after_txt ="達成！";

	private void Awake() {
		close.onClick.AddListener (()=> {
			hidePopUp();
			gameManager.instance.stopTime(false);
            admobManager.instance.bannerSetActive(true);
        });
        storyBtn.onClick.AddListener(clickStoryBtn);

		// Stays hidden until endStartAnime shows it, so the pop-up cannot be dismissed before
		// then.
		close.gameObject.SetActive (false);

	}

	public void init(int level) {
        setContents(dataManager.instance.levelState.param [level]);
	}

	public void setContents(status_level.Param content) {
        storyID = 0;
        // Compares the saved current level, not content.level, with the level of the last table
        // entry.
        bool isLast = (dataManager.instance.saveObj.nowLevel == dataManager.instance.levelState.param[dataManager.instance.levelState.param.Count - 1].level);
        if (isLast)
        {
            shareTxt = "全目標達成！！！";
        }
        else
        {
            // For example, level 5 gives the before text, then 05, then the after text.
            shareTxt = complete_before_txt + content.level.ToString("00") + complete_after_txt;
        }
        
        clearGoalTxt.text = shareTxt;

        storyBtn.gameObject.SetActive(false);
        // showGoalObj, content.release and content.release_count need at least as many entries as
        // showGoalTxt. Every row starts hidden, and only rows that end up with text are shown
        // again.
        for (int i = 0; i < showGoalTxt.Length; i++)
        {
            showGoalObj[i].SetActive(false);
            if (content.release[i] == levelDataGoal.empty)
            {
                continue;
            }
            string txt = string.Empty;
            switch (content.release[i])
            {
                case levelDataGoal.item:
                    txt = "新しいアイテムが購入できるようになりました";
                    break;
                case levelDataGoal.table:
                    txt ="新しいテーブルが購入できるようになりました";
                    break;
                case levelDataGoal.food:
                    txt = "新しいたべものが購入できるようになりました";
                    break;
                case levelDataGoal.field:
                    txt = "フィールド拡張が購入できるようになりました";

                    break;
                case levelDataGoal.room:
                    txt = "新しい部屋が購入できるようになりました";

                    break;
                case levelDataGoal.story:
                    txt = "新しいストーリーが見れるようになりました";
                    if (isLast)
                    {
                        storyBtnTxt.text = "最後のストーリーを見る";
                    }
                    storyBtn.gameObject.SetActive(true);
                    storyID = content.release_count[i];
                    // The story matching sharaServiceSecondStoryID, while it is not yet in
                    // hasStory, gets no row and no button, though storyID keeps its value.
                    if (storyID == gameManager.instance.sharaServiceSecondStoryID && !dataManager.instance.saveObj.hasStory[gameManager.instance.sharaServiceSecondStoryID])
                    {
                        showGoalObj[i].SetActive(false);
                        storyBtn.gameObject.SetActive(false);
                        txt = string.Empty;

                    }

                    break;
                case levelDataGoal.money:
                    txt = content.release_count[i].ToString() + "コインゲットしました";
                    break;
                default:
                    break;
            }
            if (txt != string.Empty)
            {
                showGoalObj[i].SetActive(true);
                showGoalTxt[i].text = txt;
            }
        }




        soundManager.instance.PlaySe("complete_goal", soundManger_clipState.SE);

        //時間を止めて表示
        gameManager.instance.stopTime(true);
        show();
        commentManager.instance.showEvent(commentEvent.levelUp, contentsType.level, 0);
	}

    public void clickStoryBtn()
    {
        gameManager.instance.showStory(storyID);
        // Invoking the close button's onClick reuses its handler: hide, resume time and restore
        // the banner.
        close.onClick.Invoke();
    }

    public void show()
    {
        admobManager.instance.bannerSetActive(false);
        bg.SetActive(true);
        gameObject.SetActive(true);

        StartCoroutine(fieldSean.instance.delay(0.3f, () => {
            anim.SetTrigger(anim_showPopUp);
        }));
    }
    public void endStartAnime()
    {
        close.gameObject.SetActive(true);
    }

    public void hidePopUp()
    {
        bg.SetActive(false);
        close.gameObject.SetActive(false);
        gameObject.SetActive(false);
        // Prompts follow only stories above ID 2. Even IDs offer sharing until endSocialShare is
        // set; otherwise IDs divisible by 3 offer a review until endReview is set. For example, 4
        // gives share, 9 gives review, and 6 gives share, or review once sharing is done.
        if (!dataManager.instance.saveObj.endSocialShare && storyID > 2 && storyID%2==0)
        {
            gameManager.instance.shareSpecialPopUp();

        }else if(!dataManager.instance.saveObj.endReview && storyID>2 && storyID %3==0)
        {
            gameManager.instance.hyoukaSpecialPopUp();
        }

    }




    /// <summary>
    /// Deactivates the pop-up 0.5 seconds after being called.
    /// </summary>
    private void endAnime(){
		StartCoroutine (fieldSean.instance.delay (0.5f, () => {
			gameObject.SetActive (false);
		}));
	}
}
