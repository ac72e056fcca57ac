using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ストーリー(漫画)を1ページずつ表示する
/// </summary>
public class storyBord : MonoBehaviour
{
    [SerializeField] Image pageRender;
    [SerializeField] Text titleTxt;
    [SerializeField] Text pageTxt;
    [SerializeField] Button nextBtn;

    public int storyID { get; private set; } = -1;
    public int page { get; private set; }

    void Awake()
    {
        nextBtn.onClick.AddListener(nextPage);
    }

    public void setStoryAndShow(int _storyID)
    {
        storyID = _storyID;
        page = 0;
        titleTxt.text = dataManager.instance.mainStory.param[storyID].title;
        gameObject.SetActive(true);
        showPage();
    }

    void showPage()
    {
        string[] pages = dataManager.instance.mainStory.param[storyID].page;
        pageRender.sprite = dataManager.instance.loadSprite(contentsType.story, pages[page]);
        pageTxt.text = string.Format("{0}/{1}", page + 1, pages.Length);
    }

    void nextPage()
    {
        page++;
        if (page < dataManager.instance.mainStory.param[storyID].page.Length)
        {
            showPage();
            return;
        }
        gameObject.SetActive(false);
        if (storyID == 0)
        {
            gameManager.instance.tutorial(tutorialType.finishFirstStory);
        }
    }
}
