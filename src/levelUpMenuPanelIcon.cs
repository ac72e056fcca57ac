/*
 * Holds the UI parts of one goal icon and offers three actions. showClearSmallGoal fires the clear
 * trigger on the Animator. showSateClearSmallGoal shows the completed state at once by destroying
 * the Animator and turning on completeObj. finishAnime invokes finishEvent and plays the
 * small-goal sound.
 */
using UnityEngine;

public class levelUpMenuPanelIcon : MonoBehaviour
{
    public GameObject inner;
    public UnityEngine.UI.Image ItemSprite;
    public UnityEngine.UI.Text whoTxt;
    public UnityEngine.UI.Text howCountTxt;
    public UnityEngine.UI.Text howTxt;
    public UnityEngine.UI.Text[] clearTxt;
    public Animator anim;

    /// <summary>
    /// The trigger name is hashed once per icon, so each SetTrigger call avoids looking the name up
    /// again.
    /// </summary>
    readonly int anim_showSmallClear = Animator.StringToHash("showSmallClear");

    public GameObject footer;

    public GameObject completeObj;

    public UnityEngine.Events.UnityEvent finishEvent;

    public void showClearSmallGoal()
    {
        anim.SetTrigger(anim_showSmallClear);
    }

    public void showSateClearSmallGoal()
    {
        // Once the Animator has been destroyed it compares equal to null, so later calls return
        // here.
        if (anim == null)
        {
            return;
        }

        Destroy(anim);
        completeObj.SetActive(true);
    }

    public void finishAnime()
    {
        finishEvent.Invoke();
        soundManager.instance.PlaySe("small_goal", soundManger_clipState.SE);
    }
}
