// Stand-in for Google Play Games services (leaderboards and achievements): no account, no server,
// it prints what the game reports.
namespace GooglePlayGames
{
    public static class PlayGamesPlatform
    {
        public static void ReportScore(long score, string leaderboardId) => UnityEngine.Debug.Log($"Leaderboard {leaderboardId}: {score}");
        public static void UnlockAchievement(string achievementId) => UnityEngine.Debug.Log($"Achievement unlocked: {achievementId}");
        public static void IncrementAchievement(string achievementId, int steps) => UnityEngine.Debug.Log($"Achievement {achievementId} +{steps}");
    }
}
