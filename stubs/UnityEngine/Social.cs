// Stand-in for Unity's Social API over the sign-in service (Google Play Games): sign-in succeeds;
// the achievements' progress and the leaderboards' scores are kept by the service, for a test to
// read. Callbacks run at once.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static readonly LocalUser user = new LocalUser();

        /// <summary>The highest progress reported per achievement id.</summary>
        public static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        /// <summary>The best score reported per leaderboard id.</summary>
        public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        static Social()
        {
            // A new start of the app is signed out until it authenticates again.
            EngineLoop.onReset += () => user.authenticated = false;
        }

        public static ILocalUser localUser => user;

        /// <summary>Fails (false) when signed out or with no achievement id.</summary>
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!user.authenticated || string.IsNullOrEmpty(achievementID))
            {
                callback?.Invoke(false);
                return;
            }
            achievements[achievementID] = achievements.TryGetValue(achievementID, out var kept) ? Math.Max(kept, progress) : progress;
            callback?.Invoke(true);
        }

        /// <summary>Fails (false) when signed out or with no leaderboard id.</summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated || string.IsNullOrEmpty(board))
            {
                callback?.Invoke(false);
                return;
            }
            scores[board] = scores.TryGetValue(board, out var kept) ? Math.Max(kept, score) : score;
            callback?.Invoke(true);
        }

        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback?.Invoke(true);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}
