// Stand-in for the Unity engine (UnityEngine.SocialPlatforms): ILeaderboard.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILeaderboard
    {
        string id { get; set; }
        void LoadScores(Action<bool> callback);
        IScore localUserScore { get; }
        IScore[] scores { get; }
    }
}
