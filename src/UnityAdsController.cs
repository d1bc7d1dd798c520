/*
 * Shows an interstitial video on every fifth ShowVideo call, counting across sessions through the
 * "toAdd" PlayerPrefs key. When no ad is shown, endGameAction runs at once. When one is shown,
 * only showAction receives the result.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsController : MonoBehaviour
{
    public static UnityAdsController Instance;

    private int toShow;

    private void Awake()
    {
        Instance = this;
        toShow = PlayerPrefs.GetInt("toAdd", 0);
        Advertisement.debugMode = true;
    }

    public void ShowVideo(System.Action<ShowResult> showAction, System.Action endGameAction)
    {
        // A stored 3 becomes 4 and skips the ad; a 4 wraps to 0 and shows it.
        toShow = (toShow + 1) % 5;
        if (toShow == 0)
        {
            if (Advertisement.IsReady())
            {
                var options = new ShowOptions { resultCallback = showAction };
                Advertisement.Show("video", options);
            }
            else
            {
                endGameAction();
            }
        }
        else
        {
            endGameAction();
        }
    }

    public void ShowRewarded()
    {
        if (Advertisement.IsReady())
        {
            Advertisement.Show("rewardedVideo");
        }
    }

    private void OnDestroy()
    {
        PlayerPrefs.SetInt("toAdd", toShow);
        PlayerPrefs.Save();
    }
}
