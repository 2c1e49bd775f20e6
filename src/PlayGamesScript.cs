using GooglePlayGames;

/// <summary>
/// Chamadas ao Google Play Games: placar e conquistas
/// </summary>
public class PlayGamesScript
{
    public static void AddScoreToLeaderboard(string leaderboardId, long score)
    {
        PlayGamesPlatform.ReportScore(score, leaderboardId);
    }

    public static void UnlockAchievement(string achievementId)
    {
        PlayGamesPlatform.UnlockAchievement(achievementId);
    }

    public static void IncrementAchievement(string achievementId, int steps)
    {
        PlayGamesPlatform.IncrementAchievement(achievementId, steps);
    }
}
