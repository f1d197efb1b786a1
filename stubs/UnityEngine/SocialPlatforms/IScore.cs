// Stand-in for the Unity engine (UnityEngine.SocialPlatforms): IScore.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IScore
    {
        int rank { get; }
        string formattedValue { get; }
        string userID { get; }
        DateTime date { get; }
    }
}
