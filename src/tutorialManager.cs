/*
 * Runs the first-play tutorial as a small state machine driven by gameManager's tutorialEvent.
 * Start quits at once if the save says the tutorial is done; otherwise it subscribes and resumes
 * at the step shown by the saved progress flags and counters. Each event changes save data, and
 * the last step grants an item, ends the tutorial, and after 10 seconds starts comment playback
 * and destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class tutorialManager : MonoBehaviour
{
    [SerializeField] Sprite[] sprites;




    int cushionId = 0;
    /// <summary>
    /// A working copy of the saved counter; it is ahead of the saved value by at most one, because
    /// the first two events also raise the saved count.
    /// </summary>
    int noGohan = 0;
    void Start()
    {

        if (!dataManager.instance.saveObj.hasTutorial)
        {
            Destroy(this.gameObject);
            return;
        }

        gameManager.instance.tutorialEvent.AddListener(tutorialEvent);

        noGohan = dataManager.instance.saveObj.noGohan;

        // Resume order: first story, then the counter step while it is below 2, then the item
        // check on cushionId, then the final step.
        if (!dataManager.instance.saveObj.finishFirstStory)
        {
            gameManager.instance.tutorial(tutorialType.firstAccessApp, 0);
            return;
        }
        else if (noGohan < 2)
        {
            tutorialEvent(tutorialType.noGohan);
            return;
        }
        else if (!dataManager.instance.saveObj.hasItemPos.ContainsValue(cushionId))
        {
            tutorialEvent(tutorialType.buyItem, cushionId);
            return;
        }
        else
        {
            tutorialEvent(tutorialType.noOsumousan);
        }
    }

    void tutorialEvent(tutorialType type, int count = 0)
    {
        switch (type)
        {
            case tutorialType.firstAccessApp:
                if (dataManager.instance.saveObj.finishFirstStory) return;
                //最初の物語へ
                gameManager.instance.showStory(0);
                valsara.common.Analytics.startTutorial();
                break;
            case tutorialType.finishFirstStory:
                if (dataManager.instance.saveObj.finishFirstStory) return;
                break;
            case tutorialType.noGohan:
                // With a saved value of 0 this becomes 1: the saved counter rises and the first
                // story is marked finished. From 1 it becomes 2: item cushionId is added and the
                // saved counter reaches 2. Further events change only the local copy.
                noGohan++;
                if (noGohan == 1)
                {
                    dataManager.instance.saveObj.noGohan++;
                    dataManager.instance.saveObj.finishFirstStory = true;
                }
                else if (noGohan == 2)
                {
                    //cushionを増やす

                    dataManager.instance.addItemData(contentsType.item, cushionId);

                    dataManager.instance.saveObj.noGohan++;

                }
                break;
            case tutorialType.buyItem:
                break;
            case tutorialType.setItem:
                // Records whether any characters were on the field when item cushionId was placed;
                // the noOsumousan step only starts its wait when this is false.
                if (count == cushionId)
                {
                    //chareの分増やさないようにしておく
                    if (fieldSean.instance.nowCharaCount > 0)
                    {
                        dataManager.instance.saveObj.setCushionAfterHasChara = true;
                    }
                    else
                    {
                        dataManager.instance.saveObj.setCushionAfterHasChara = false;
                    }
                }

                break;
            case tutorialType.noOsumousan:
                if (!dataManager.instance.saveObj.setCushionAfterHasChara)
                {
                    dataManager.instance.saveObj.setCushionAfterHasChara = true;

                    StartCoroutine(emptyAfterGetOsumousan());
                }
                break;
            case tutorialType.endTutorial:
                if (!dataManager.instance.saveObj.setCushionAfterHasChara)
                {
                    dataManager.instance.saveObj.setCushionAfterHasChara = true;
                }
                endTutorial();
                break;


        }
    }

    IEnumerator emptyAfterGetOsumousan()
    {
        var waitTime = new WaitForSeconds(1);
        while (true)
        {
            // Checked once per second until more than one character is on the field.
            if (fieldSean.instance.nowCharaCount > 1)
            {
                endTutorial();
                yield break;
            }
            yield return waitTime;
        }

    }
     void endTutorial()
    {
        // Removes every listener on the shared event, not only this one, so no further tutorial
        // events reach any handler.
        gameManager.instance.tutorialEvent.RemoveAllListeners();
        dataManager.instance.saveObj.hasTutorial = false;

        dataManager.instance.addItemData(contentsType.item, cushionId);
        // The 10 second delay runs as a coroutine on this object, and the object destroys itself
        // only inside the callback, after the comment loop has started.
        StartCoroutine(fieldSean.instance.delay(10, () =>
          {
              commentManager.instance.loopStart();

              valsara.common.Analytics.endTutorial();
              Destroy(this.gameObject);
          }));
    }

}
