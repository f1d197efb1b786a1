// Stand-in for the Unity engine (UnityEngine): Social, a sign-in service that never signs in.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static LocalUser sLocalUser = new LocalUser();

        public static ILocalUser localUser { get { return sLocalUser; } }

        public static ILeaderboard CreateLeaderboard()
        {
            return new Leaderboard();
        }

        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            callback(new IUserProfile[0]);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            callback(false);
        }

        /// <summary>
        /// Shows nothing in this stub, while Unity opens the platform's leaderboard screen.
        /// </summary>
        public static void ShowLeaderboardUI()
        {
        }
    }
}
