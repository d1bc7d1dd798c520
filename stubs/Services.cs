// Stand-ins for two outside services that can't be had here: the Unity Ads service
// (UnityEngine.Advertisements) and the leaderboard and achievement sign-in service behind Unity's
// Social API (Google Play Games on the phone). Nothing is sent anywhere: a local user signs in,
// and the scores and achievements are kept in memory for the run.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool debugMode;

        /// <summary>An ad is ready unless a test says otherwise.</summary>
        public static bool ready = true;

        public static bool IsReady() => ready;

        public static void Show(string placementId) => Show(placementId, new ShowOptions());

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Ad: " + placementId);
            options.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IScore
    {
        long value { get; }
        string userID { get; }
    }

    internal record Score(long value, string userID) : IScore;

    public class LocalUser
    {
        public bool authenticated;
        public string id = "local-player";

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static readonly Dictionary<string, long> bests = new();
        private static readonly HashSet<string> achievements = new();

        public static LocalUser localUser { get; } = new();

        /// <summary>Keeps the user's best on that leaderboard.</summary>
        public static void ReportScore(long score, string leaderboardId, Action<bool> callback)
        {
            if (localUser.authenticated)
            {
                bests[leaderboardId] = Math.Max(score, bests.GetValueOrDefault(leaderboardId));
            }
            callback(localUser.authenticated);
        }

        public static void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            if (localUser.authenticated && achievements.Add(achievementId))
            {
                Debug.Log("Achievement: " + achievementId);
            }
            callback(localUser.authenticated);
        }

        public static void LoadScores(string leaderboardId, Action<IScore[]> callback) =>
            callback(localUser.authenticated && bests.TryGetValue(leaderboardId, out long best)
                ? new IScore[] { new Score(best, localUser.id) }
                : new IScore[0]);
    }
}
