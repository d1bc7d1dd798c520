/// <summary>
/// Google Play Games ids, as its setup generates them for a game. The game's real ids are not
/// known here: these values are placeholders.
/// </summary>
public static class GPGSIds
{
    public const string leaderboard_easy_endless_best_scores = "leaderboard_easy_endless_best_scores";
    public const string leaderboard_easy_30_best_scores = "leaderboard_easy_30_best_scores";
    public const string leaderboard_hard_endless_best_scores = "leaderboard_hard_endless_best_scores";
    public const string leaderboard_hard_30_best_scores = "leaderboard_hard_30_best_scores";
    public const string achievement_500_points = "achievement_500_points";
    public const string achievement_1000_points = "achievement_1000_points";
    public const string achievement_2000_points = "achievement_2000_points";
}
