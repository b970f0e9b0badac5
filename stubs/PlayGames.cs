// Stand-in for Google Play Games (GooglePlayGames) and Unity's Social API: sign-in, best scores and achievements kept for the length of a run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        bool completed { get; }
        double percentCompleted { get; }
        DateTime lastReportedDate { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>
        /// Null until PlayGamesPlatform.Activate, so the calls below throw before it; Unity
        /// supplies a default platform instead.
        /// </summary>
        public static ISocialPlatform Active;
        public static ILocalUser localUser => Active.localUser;

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            Active.LoadAchievements(callback);
        }

        public static void ShowLeaderboardUI()
        {
            Active.ShowLeaderboardUI();
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance = new PlayGamesPlatform();
        public static bool DebugLogEnabled;
        Dictionary<string, long> scores = new Dictionary<string, long>();
        // The game's achievements as the service's console holds them, one id a line.
        Achievement[] achievements = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "achievements.txt")).Select(id => new Achievement { id = id }).ToArray();

        public bool authenticated { get; private set; }
        public ILocalUser localUser => this;

        public static void Activate()
        {
            Social.Active = Instance;
        }

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in succeeds at once with no prompt, where Play Games can fail or be cancelled
            // by the player.
            authenticated = true;
            callback(true);
        }

        public void SignOut()
        {
            authenticated = false;
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            scores[board] = Math.Max(score, scores.GetValueOrDefault(board));
            callback(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Achievement achievement = achievements.FirstOrDefault(a => a.id == achievementID);
            if (achievement != null)
            {
                achievement.percentCompleted = Math.Max(progress, achievement.percentCompleted);
                achievement.lastReportedDate = DateTime.Now;
            }
            callback(achievement != null);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(achievements.Select(a => a with { }).ToArray());
        }

        public void ShowLeaderboardUI()
        {
            // Prints the best scores instead of opening the Play Games leaderboard screen;
            // ShowAchievementsUI below likewise prints.
            foreach (var score in scores)
            {
                Debug.Log("Leaderboard " + score.Key + ": " + score.Value);
            }
        }

        public void ShowAchievementsUI()
        {
            foreach (Achievement achievement in achievements)
            {
                Debug.Log("Achievement " + achievement.id + ": " + (achievement.completed ? "completed" : achievement.percentCompleted + "%"));
            }
        }
    }

    record Achievement : IAchievement
    {
        public string id { get; init; }
        public double percentCompleted { get; set; }
        public bool completed => percentCompleted >= 100;
        public DateTime lastReportedDate { get; set; }
    }
}
