// Stand-in for the Unity engine (UnityEngine.SocialPlatforms): the local user and leaderboard behind Social; nothing signs in or loads.
using System;

namespace UnityEngine.SocialPlatforms
{
    internal class LocalUser : ILocalUser
    {
        public string userName { get { return ""; } }
        public string id { get { return "0"; } }
        public bool authenticated { get { return false; } }

        public void Authenticate(Action<bool> callback)
        {
            callback(false);
        }
    }

    internal class Leaderboard : ILeaderboard
    {
        public string id { get; set; }
        public IScore localUserScore { get { return null; } }
        public IScore[] scores { get { return new IScore[0]; } }

        public void LoadScores(Action<bool> callback)
        {
            callback(false);
        }
    }
}
