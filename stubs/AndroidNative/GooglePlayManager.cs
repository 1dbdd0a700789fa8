// Stand-in for the Android native plugin's GooglePlayManager, written from the game's calls. It
// keeps the local player's best leaderboard scores and achievement progress, answers each
// request with a GooglePlayResult event, and has no screen to show them on.
using System.Collections.Generic;

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
    private readonly Dictionary<string, long> myBestScores = new Dictionary<string, long>();
    private readonly Dictionary<string, int> myAchievementSteps = new Dictionary<string, int>();
    private readonly HashSet<string> myUnlocked = new HashSet<string>();
    private readonly HashSet<string> myRevealed = new HashSet<string>();

    public void SubmitScoreById(string leaderboardId, long score)
    {
        if (!IsSignedIn("score_submited"))
        {
            return;
        }
        long best;
        if (!myBestScores.TryGetValue(leaderboardId, out best) || score > best)
        {
            myBestScores[leaderboardId] = score;
        }
        dispatch("score_submited", new GooglePlayResult(true, "Score submitted."));
    }

    public void IncrementAchievementById(string achievementId, int numsteps)
    {
        if (!IsSignedIn("achievement_updated"))
        {
            return;
        }
        int steps;
        myAchievementSteps.TryGetValue(achievementId, out steps);
        myAchievementSteps[achievementId] = steps + numsteps;
        dispatch("achievement_updated", new GooglePlayResult(true, "Achievement incremented."));
    }

    public void UnlockAchievementById(string achievementId)
    {
        if (!IsSignedIn("achievement_updated"))
        {
            return;
        }
        myUnlocked.Add(achievementId);
        myRevealed.Add(achievementId);
        dispatch("achievement_updated", new GooglePlayResult(true, "Achievement unlocked."));
    }

    public void RevealAchievementById(string achievementId)
    {
        if (!IsSignedIn("achievement_updated"))
        {
            return;
        }
        myRevealed.Add(achievementId);
        dispatch("achievement_updated", new GooglePlayResult(true, "Achievement revealed."));
    }

    public void ShowAchievementsUI()
    {
    }

    public void ShowLeaderBoardsUI()
    {
    }

    /// <summary>Answers the event with a failure when no player is signed in.</summary>
    private bool IsSignedIn(string eventName)
    {
        if (GooglePlayConnection.instance.IsConnected)
        {
            return true;
        }
        dispatch(eventName, new GooglePlayResult(false, "Not signed in to Google Play."));
        return false;
    }
}
