// Stand-in for the ad service (banner, interstitial and reward video). No ad is fetched or shown:
// each call logs what the player would see; a reward video plays for a few seconds of game time
// and then reports that it was watched.
using System.Collections;
using UnityEngine;

public class AdsHandler : MonoBehaviour
{
    public static AdsHandler Instance;
    public float RewardVideoSeconds = 5;

    void Awake()
    {
        Instance = this;
    }

    public void ShowBanner() => Debug.Log("[Ads] banner shown");
    public void HideBanner() => Debug.Log("[Ads] banner hidden");
    public void ShowRewardVideo(System.Action watched) => StartCoroutine(PlayRewardVideo(watched));

    IEnumerator PlayRewardVideo(System.Action Watched)
    {
        Debug.Log("[Ads] reward video playing");
        yield return new WaitForSeconds(RewardVideoSeconds);
        Debug.Log("[Ads] reward video watched");
        Watched();
    }
}

/// <summary>The interstitial ad: loads, then shows, one frame later.</summary>
public class vg_interstitial : MonoBehaviour
{
    public IEnumerator loadbanner(int placement)
    {
        Debug.Log("[Ads] interstitial " + placement + " loading");
        yield return null;
        Debug.Log("[Ads] interstitial shown");
    }
}
