/*
 * Keeps one persistent ad coordinator that ties ad events to the game clock and decides when the
 * banner appears. Awake keeps the first instance and destroys any later copy. Start waits until
 * admobManager.instance exists and then subscribes to its events. The banner is shown at once if
 * the saved level already reaches BannerShowLevel; otherwise it is shown after a level-up reports
 * its end state. Started video or interstitial ads call stopTime(true), and closing them calls
 * stopTime(false).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class adsManager : MonoBehaviour {

	public static adsManager instance{get;private set;}

	// Use this for initialization
	void Awake () {
        //シングルトン
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);

        //シーン遷移しても破壊されへんで
        DontDestroyOnLoad(gameObject);
    }
	
	/// <summary>
	/// admobManager may not exist yet when Start runs, so this checks once per frame; the break
	/// ends the coroutine after it has subscribed once.
	/// </summary>
	IEnumerator Start () {
        while (true)
        {
            yield return new WaitForEndOfFrame();
            if (admobManager.instance != null)
            {
                admobManager.instance.admobEvent.AddListener(admobEvent);
                // The else-if is the exact complement of the if, so the level-up listener is added
                // only when the banner is not shown here.
                if(dataManager.instance.saveObj.nowLevel >= gameManager.instance.BannerShowLevel){
                    admobManager.instance.bannerSetActive(true);
                }else if(dataManager.instance.saveObj.nowLevel < gameManager.instance.BannerShowLevel){
                    gameManager.instance.levelUpEvent.AddListener(levelUpEvent);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Shows the banner on any end state without checking the level again.
    /// </summary>
    void levelUpEvent(levelUpState type,int completeIndex){
        if(type == levelUpState.end){
            admobManager.instance.bannerSetActive(true);
        }
    }
    
    /// <summary>
    /// Other type and state pairs fall through both branches and change nothing.
    /// </summary>
    void admobEvent(admob_type type,admob_state state){
        if(
            (type == admob_type.video && state == admob_state.started)
            || (type == admob_type.interestial && state == admob_state.started)
        )
        {
            gameManager.instance.stopTime(true);
            
        }else if(
            (type == admob_type.video && state == admob_state.closed)
            || (type == admob_type.interestial && state == admob_state.closed)
        ){
            gameManager.instance.stopTime(false);
        }
    }
}
