// Stand-in for the Unity engine's Social API: the sign-in platform. It never signs anybody in.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>
    /// Sign-in here always fails at once with false; Unity's Social can sign the user in where a
    /// platform supports it.
    /// </summary>
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("Social: nobody is signed in, score " + score + " for " + board + " not reported");
            callback(false);
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("Social: nobody is signed in, no achievements to show");
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("Social: nobody is signed in, no leaderboard to show");
        }

        sealed class LocalUser : ILocalUser
        {
            public bool authenticated
            {
                get { return false; }
            }

            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("Social: sign-in refused");
                callback(false);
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
