/*
 * Stand-in for the ad network (AdMob): no ad is served here. Loads never finish, so isloadedVideo and
 * isLoadedIntersticial stay false; showing an ad reports failed and closed with no reward; the banner
 * state is only recorded.
 */
using UnityEngine;

public class admobManager : MonoBehaviour
{
    public static admobManager instance { get; private set; }

    public AdmobEvent admobEvent = new AdmobEvent();

    public bool isShowBanner { get; private set; }

    void Awake()
    {
        instance = this;
    }

    public void bannerSetActive(bool isShow)
    {
        isShowBanner = isShow;
    }

    public void loadVideo() { }

    public void loadInterstitial() { }

    public bool isloadedVideo()
    {
        return false;
    }

    public bool isLoadedIntersticial()
    {
        return false;
    }

    public void showVideo()
    {
        admobEvent.Invoke(admob_type.video, admob_state.failed);
        admobEvent.Invoke(admob_type.video, admob_state.closed);
    }

    public void showInterstitial()
    {
        admobEvent.Invoke(admob_type.interestial, admob_state.failed);
        admobEvent.Invoke(admob_type.interestial, admob_state.closed);
    }
}
