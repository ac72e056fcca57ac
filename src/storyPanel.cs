/*
 * Lists story icons and reveals those whose keys appear in the saved hasStory collection, adding a
 * New badge when the flag is true, then plays a story on storyBord behind a fade to black. Opening
 * a story whose flag is still true clears the badge through newEvent and sets isNewStory, and
 * close then runs a story level-up check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class storyPanel : menuPanel
{
    [SerializeField] protected storyBord storyBord;
    public storyPanelIcons[] storyPrefab;

    public Text getStoryCount;
    public Text totalStoryCount;

    [SerializeField] private Image blackView;

    bool isNewStory;

    public override void Awake()
    {
        base.Awake();

        // The total is the number of icon slots, while getStoryCount in OnEnable counts the saved
        // keys.
        totalStoryCount.text = storyPrefab.Length.ToString();
        for (int i = 0; i < storyPrefab.Length; i++)
        {
            // Each icon's ID is its slot index, which is also the key used in hasStory.
            storyPrefab[i].myID = i;
            storyPrefab[i].tapIcon.AddListener(clickIcon);
        }
        #region new
        gameManager.instance.newEvent.AddListener(newIconEvent);
        #endregion
    }

    private void OnEnable()
    {
        // Counts keys whatever their flag value, so stories that have already been viewed still
        // count.
        getStoryCount.text = dataManager.instance.saveObj.hasStory.Count.ToString();
        foreach (int key in dataManager.instance.saveObj.hasStory.Keys)
        {
            if (storyPrefab[key].item.activeInHierarchy)
            {
                continue;
            }
            else
            {
                // Icon images are numbered from 1, so key 0 loads icon/1.
                storyPrefab[key].ItemSprite.sprite = dataManager.instance.loadSprite(contentsType.story, "icon/" + (key + 1).ToString());

                storyPrefab[key].btn.interactable = true;

                if (dataManager.instance.saveObj.hasStory[key])
                {
                    GameObject newIcon = Instantiate(fieldSean.instance.newIconPanel, fieldSean.instance.newIconPanel.transform.position, Quaternion.identity);
                    newIcon.transform.SetParent(storyPrefab[key].gameObject.transform, false);
                }
            }
        }
        GC.Collect();
        dataManager.instance.unloadSprite();
    }

    /// <summary>
    /// Newアイコンの入力
    /// </summary>
    private void newIconEvent(contentsType type, int id, bool isShow)
    {
        if (type == contentsType.story)
        {
            if (isShow)
            {
                GameObject newIcon = Instantiate(fieldSean.instance.newIconPanel, Vector3.zero, Quaternion.identity);
                newIcon.transform.SetParent(storyPrefab[id].gameObject.transform, false);

                storyPrefab[id].ItemSprite.sprite = dataManager.instance.loadSprite(contentsType.story, "icon/" + (id + 1).ToString());
                storyPrefab[id].btn.interactable = true;
            }
            else
            {
                dataManager.instance.saveObj.hasStory[id] = false;

                Transform trans = storyPrefab[id].gameObject.transform;
                foreach (Transform child in trans)
                {
                    if (child.tag == "new")
                    {
                        Destroy(child.gameObject);
                    }
                }
            }
        }
    }
    /// <summary>
    /// アイコンをクリック
    /// </summary>
    /// <param name="icon"></param>
    private void clickIcon(menuPanelIcons icon)
    {
        // The ad banner is hidden before the story plays.
        admobManager.instance.bannerSetActive(false);
        StartCoroutine(_showStory(icon.myID));
    }

    public void showStory(int storyID)
    {
        // Unity cannot start a coroutine on an inactive GameObject, so the panel is opened first
        // when it is hidden.
        if (!this.gameObject.activeInHierarchy)
        {
            this.animateMenuPanels.show(panelName.story);
        }

        StartCoroutine(_showStory(storyID));
    }

    private IEnumerator _showStory(int storyID)
    {
        // Reset on each call, so close counts only a story whose flag was still true when it was
        // opened.
        isNewStory = false;
        blackView.gameObject.SetActive(true);
        float addAlpha = 3.0f;

        yield return StartCoroutine(fadeIn(blackView, 0.02f, addAlpha));
        // The story is swapped in while the overlay is fully opaque, which hides the change.
        this.storyBord.setStoryAndShow(storyID);

        // The flag is read before the newEvent below clears it, so isNewStory records it first.
        if (dataManager.instance.saveObj.hasStory[storyID])
        {
            isNewStory = true;
            gameManager.instance.newEvent.Invoke(contentsType.story, storyID, false);
        }

        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(fadeOut(blackView, 0.02f, addAlpha));

        blackView.gameObject.SetActive(false);
    }

    public override void close()
    {
        base.close();

        if (isNewStory)
        {
            dataManager.instance.checkLevelUp(levelDataGoal.story, 1, true);
        }
    }

    /// <summary>
    /// add aplha.
    /// </summary>
    private IEnumerator fadeIn(Image _sprites, float _animeTime, float _addAlpha)
    {
        Color color = _sprites.color;
        color.a = 0.0f;
        _sprites.color = color;
        WaitForSeconds waitFadeIn = new WaitForSeconds(_animeTime);

        // Each step adds _addAlpha times the frame's deltaTime; with 3.0 at 1/60 s that is 0.05,
        // so about 20 steps reach 1, and the alpha is set to 1 afterward because the last step can
        // overshoot.
        while (color.a < 1.0f)
        {
            color.a += _addAlpha * Time.deltaTime;
            _sprites.color = color;
            yield return waitFadeIn;
        }

        color.a = 1.0f;
        _sprites.color = color;
    }

    /// <summary>
    /// subtract alpha.
    /// </summary>
    private IEnumerator fadeOut(Image _sprites, float _animeTime, float _addAlpha)
    {
        Color color = _sprites.color;
        color.a = 1.0f;
        _sprites.color = color;
        WaitForSeconds waitFadeOut = new WaitForSeconds(_animeTime);

        // Runs until the alpha drops below zero, then it is set to exactly 0 so the image ends
        // fully transparent.
        while (color.a >= 0.0f)
        {
            color.a -= _addAlpha * Time.deltaTime;
            _sprites.color = color;
            yield return waitFadeOut;
        }

        color.a = 0.0f;
        _sprites.color = color;
    }
}
