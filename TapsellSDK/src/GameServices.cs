/*
 * Holds inspector tables that map a project-wide leaderboard or achievement id to per-platform
 * ids, and exposes the last woken instance through Instance, which is set in Awake. Lookups scan a
 * table in order and return the first entry whose id matches. When nothing matches, they log
 * through Logger and return null.
 */
using UnityEngine;
using System;

/// <summary>
/// Serializable, so Unity shows and saves arrays of it in the inspector. GCId and GPGSId hold the
/// platform ids that belong to one LeaderboardId.
/// </summary>
[Serializable]
public class LeaderboardData
{
    public string LeaderboardId;
    public string GCId;
    public string GPGSId;
}
[Serializable]
public class AchievementData
{
    public string AchievementId;
    public string GCId;
    public string GPGSId;
}

public class GameServices : MonoBehaviour
{
    public LeaderboardData[] LeaderboardDatasArr;
    public AchievementData[] AchievementDatasArr;

    static GameServices _reference;

    public static GameServices Instance { get { return _reference; } }

    public delegate void LoadScoreEvent(string leaderboardId, long score);

    void Awake()
    {
        _reference = this;
    }
    void Start()
    {
        if (!isUserAuthenticated())
        {
        }
    }

    bool isUserAuthenticated()
    {
        return false;
    }
    public void SubmitScore(string leaderboardId, long score)
    {
        if (isUserAuthenticated())
        {
        }
    }
    public void ShowLeaderboard(string leaderboardId)
    {
    }
    public void ShowLeaderboards()
    {
    }
    public void ShowAchievements()
    {
    }

    /// <summary>
    /// Matching is exact and case-sensitive, and with duplicate ids the first entry wins.
    /// </summary>
    LeaderboardData getLeaderboardData(string id)
    {
        foreach (var reference in LeaderboardDatasArr)
        {
            if (id == reference.LeaderboardId)
            {
                return reference;
            }
        }
        Logger.LogError("Leaderboard: " + id + " not fount");
        return null;
    }
    AchievementData getAchievementData(string id)
    {
        foreach (var reference in AchievementDatasArr)
        {
            if (id == reference.AchievementId)
            {
                return reference;
            }
        }
        Logger.LogError("Achievement: " + id + " not fount");
        return null;
    }
}
