// Stand-in for the Google Play Games plugin (GooglePlayGames.PlayGamesPlatform): a sign-in service
// on this machine. Authenticate signs in a local player (the machine's user name), achievement
// progress and best scores are kept in memory, and the Show*UI calls log what they would show.
// EngineHost.Reset signs out and forgets the progress and scores.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static readonly PlayGamesPlatform s_instance = new PlayGamesPlatform();

        private readonly LocalUser m_localUser = new LocalUser();
        private readonly Dictionary<string, double> m_achievements = new Dictionary<string, double>();
        private readonly Dictionary<string, long> m_bestScores = new Dictionary<string, long>();

        static PlayGamesPlatform() { EngineHost.ResetHandlers += () => s_instance.Forget(); }

        private PlayGamesPlatform() { }

        public static PlayGamesPlatform Instance { get { return s_instance; } }

        /// <summary>Makes this platform the one Social's calls go to.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = s_instance;
            return s_instance;
        }

        public ILocalUser localUser { get { return m_localUser; } }

        public bool IsAuthenticated() { return m_localUser.authenticated; }

        /// <summary>The signed-in player's name; empty while nobody is signed in.</summary>
        public string GetUserDisplayName() { return m_localUser.authenticated ? m_localUser.userName : string.Empty; }

        /// <summary>Signs in the local player and reports success.</summary>
        public void Authenticate(Action<bool> callback)
        {
            m_localUser.authenticated = true;
            Debug.Log("Play Games: signed in as " + m_localUser.userName + ".");
            if (callback != null) callback(true);
        }

        public void SignOut()
        {
            m_localUser.authenticated = false;
            Debug.Log("Play Games: signed out.");
        }

        /// <summary>Records the progress (0 to 100) of an achievement; progress never goes back.</summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = m_localUser.authenticated && !string.IsNullOrEmpty(achievementID);
            if (ok)
            {
                double old;
                m_achievements.TryGetValue(achievementID, out old);
                m_achievements[achievementID] = Math.Max(old, Math.Min(progress, 100.0));
            }
            if (callback != null) callback(ok);
        }

        /// <summary>Records a score on a leaderboard, keeping the best one.</summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = m_localUser.authenticated && !string.IsNullOrEmpty(board);
            if (ok)
            {
                long old;
                if (!m_bestScores.TryGetValue(board, out old) || score > old) m_bestScores[board] = score;
            }
            if (callback != null) callback(ok);
        }

        /// <summary>Gives the achievements that have progress (none while nobody is signed in).</summary>
        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            IAchievement[] list = m_localUser.authenticated
                ? m_achievements.Select(p => (IAchievement)new Achievement(p.Key, p.Value)).ToArray()
                : new IAchievement[0];
            if (callback != null) callback(list);
        }

        public void ShowAchievementsUI()
        {
            string list = string.Join(", ", m_achievements.Select(p => p.Key + " " + p.Value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + "%"));
            Debug.Log("Play Games UI: achievements of " + m_localUser.userName + ": " + (list.Length == 0 ? "none" : list) + ".");
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            long best;
            string score = m_bestScores.TryGetValue(leaderboardId ?? string.Empty, out best) ? best.ToString() : "no score";
            Debug.Log("Play Games UI: leaderboard " + leaderboardId + ", best score of " + m_localUser.userName + ": " + score + ".");
        }

        private void Forget()
        {
            m_localUser.authenticated = false;
            m_achievements.Clear();
            m_bestScores.Clear();
        }

        private sealed class LocalUser : ILocalUser
        {
            public string userName { get { return Environment.UserName; } }
            public bool authenticated { get; set; }
        }

        private sealed class Achievement : IAchievement
        {
            public Achievement(string id, double percent) { this.id = id; percentCompleted = percent; }
            public string id { get; private set; }
            public double percentCompleted { get; private set; }
            public bool completed { get { return percentCompleted >= 100.0; } }
        }
    }
}
