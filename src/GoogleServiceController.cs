using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Signs the player in to the leaderboards and achievements, and talks to them.
/// </summary>
public class GoogleServiceController : MonoBehaviour
{
    /// <summary>
    /// Score thresholds and the achievements they unlock.
    /// </summary>
    private readonly Dictionary<int, string> scoreAchievements = new Dictionary<int, string>()
    {
        {500, GPGSIds.achievement_500_points },
        {1000, GPGSIds.achievement_1000_points },
        {2000, GPGSIds.achievement_2000_points },
    };

    public static GoogleServiceController Instance;

    private void Awake()
    {
        Instance = this;
        Social.localUser.Authenticate(success => Debug.Log(success ? "Signed in" : "Sign-in failed"));
    }

    /// <summary>
    /// A best on the leaderboard that is higher than the stored one, made on another device say,
    /// replaces it.
    /// </summary>
    public void UpdateBests(string leaderboardId, string prefsKey)
    {
        Social.LoadScores(leaderboardId, scores =>
        {
            foreach (IScore score in scores)
            {
                if (score.userID == Social.localUser.id && score.value > PlayerPrefs.GetInt(prefsKey, 0))
                {
                    PlayerPrefs.SetInt(prefsKey, (int)score.value);
                }
            }
        });
    }

    public void PostScore(int score, string leaderboardId)
    {
        Social.ReportScore(score, leaderboardId, success => { });
    }

    public void UpdateScoreAchievments(int score)
    {
        foreach (var item in scoreAchievements)
        {
            if (score >= item.Key)
            {
                Social.ReportProgress(item.Value, 100, success => { });
            }
        }
    }
}
