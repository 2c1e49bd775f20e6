/*
 * Starts Unity Ads when the object wakes and shows ads from three placements ("video",
 * "rewardedVideo", "banner"), each only if that placement reports ready. The rewarded and banner
 * calls attach HandleShowResult. It logs the outcome and raises the static OnAdFinished for a
 * finished, skipped or failed ad, so listeners such as FinalScore can carry on whatever happened.
 * The standard ad has no callback, so it never raises OnAdFinished. It is also suppressed while
 * GameManager.skipMenuAd is set.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{
    public delegate void AdsActions();
    /// <summary>
    /// Static, so it is shared by every AdsManager, and subscribers stay attached until they remove
    /// themselves.
    /// </summary>
    public static AdsActions OnAdFinished;

    private void Awake()
    {
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
    }

    #region PUBLIC

    public void ShowStandardAd()
    {
        // GameManager sets this after a win shows the banner and clears it in NewGame, so leaving
        // a won game skips this ad.
        if (GameManager.skipMenuAd) return;

        if (Advertisement.IsReady("video"))
        {
            Debug.Log("Show standard ad (no rewarded).");
            Advertisement.Show("video");
        }
    }
    public void ShowRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            ShowOptions options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }
    public void ShowBannerAd()
    {
        if (Advertisement.IsReady("banner"))
        {
            ShowOptions options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("banner", options);
        }
    }

    #endregion

    #region PRIVATE

    private void HandleShowResult(ShowResult result)
    {
        // Only Finished calls GetAdReward. All three outcomes raise OnAdFinished.
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                GetAdReward();
                OnAdFinished?.Invoke();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                OnAdFinished?.Invoke();
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                OnAdFinished?.Invoke();
                break;
        }
    }
    private void GetAdReward()
    {

    }

    #endregion
}
