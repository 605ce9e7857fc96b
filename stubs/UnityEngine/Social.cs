// Stands in for Unity's engine (UnityEngine.Social, UnityEngine.SocialPlatforms): no platform to sign in to;
// the local user answers not signed in, unless a platform stand-in is made the active one.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }

        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ReportProgress(string achievementID, double progress, Action<bool> callback);
    }

    class LocalUser : ILocalUser
    {
        public string userName
        {
            get { return ""; }
        }

        public string id
        {
            get { return "0"; }
        }

        /// <summary>
        /// Sign-in always fails here, unlike Unity's own local platform, which signs the user in
        /// and reports true.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            callback(false);
        }
    }

    class LocalPlatform : ISocialPlatform
    {
        readonly ILocalUser user = new LocalUser();

        public ILocalUser localUser
        {
            get { return user; }
        }

        // Nobody is signed in: the progress is not reported.
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            callback(false);
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new LocalPlatform();

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }
    }
}
