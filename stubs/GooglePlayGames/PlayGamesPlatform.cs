// Stand-in for GooglePlayGames.PlayGamesPlatform of Google Play Games services, Unity's social platform for
// Google Play. There is no Google Play here: nobody is signed in, and signing in fails.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;

        private readonly ILocalUser user = new PlayGamesLocalUser();

        private PlayGamesPlatform()
        {
        }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
        }

        /// <summary>makes Google Play Games the platform behind UnityEngine.Social</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void Authenticate(Action<bool> callback, bool silent)
        {
            user.Authenticate(callback);
        }

        /// <summary>answers the signed in user's ID token: none, as nobody is signed in</summary>
        public void GetIdToken(Action<string> idTokenCallback)
        {
            idTokenCallback(null);
        }

        public void SignOut()
        {
        }

        /// <summary>nobody is signed in: the progress is not reported</summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Google Play Games: achievement " + achievementID + " at " + progress + "% not reported: nobody is signed in");
            callback(false);
        }

        private class PlayGamesLocalUser : ILocalUser
        {
            public string userName
            {
                get { return ""; }
            }

            public string id
            {
                get { return ""; }
            }

            public bool authenticated
            {
                get { return false; }
            }

            public void Authenticate(Action<bool> callback)
            {
                callback(false);
            }
        }
    }
}
