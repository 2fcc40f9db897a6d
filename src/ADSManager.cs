using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;

/// <summary>
/// Shows interstitials, the bottom banner and rewarded videos, and gives the reward named by the
/// id passed to ShowRewardedVideo.
/// </summary>
public class ADSManager : MonoBehaviour, IRewardedVideoAdListener
{
    public static ADSManager Instance;
    public string appKey;

    string rewardId;
    bool rewardDue;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Appodeal.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.BANNER | Appodeal.REWARDED_VIDEO);
        Appodeal.setRewardedVideoCallbacks(this);
    }

    public void ShowInterstitial()
    {
        Appodeal.show(Appodeal.INTERSTITIAL);
    }

    public void ShowBottomBanner()
    {
        Appodeal.show(Appodeal.BANNER_BOTTOM);
    }

    public void HideBottomBanner()
    {
        Appodeal.hide(Appodeal.BANNER_BOTTOM);
    }

    public void ShowRewardedVideo(string id)
    {
        rewardId = id;
        Appodeal.show(Appodeal.REWARDED_VIDEO);
    }

    /// <summary>
    /// The SDK may call back off the main thread, so the reward is only marked here and given in
    /// Update.
    /// </summary>
    public void onRewardedVideoFinished(double amount, string name)
    {
        rewardDue = true;
    }

    void Update()
    {
        if (rewardDue)
        {
            rewardDue = false;
            GameController.Instance.ResetTimeScale();
            if (rewardId == "SkipLevel")
            {
                PlayerPrefs.SetInt("Level", PlayerPrefs.GetInt("Level") + 1);
                MenuController.Instance.GoToNextLevel(false);
            }
            else if (rewardId == "DoubleMoney")
            {
                PlayerPrefs.SetInt("Moneys", PlayerPrefs.GetInt("Moneys") + GameController.Instance.moneysFromLastGame);
                MenuController.Instance.GoToNextLevel(false);
            }
            else
            {
                // Any other id is a skin key such as "Character3".
                PlayerPrefs.SetInt(rewardId, 1);
                MenuController.Instance.RefreshShop();
            }
        }
    }
}
