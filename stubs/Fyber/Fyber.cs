// Stand-in for FyberPlugin.Fyber and FyberPlugin.Settings, the start of the Fyber ads SDK.
// There is no ad network here: the SDK starts and answers every request that no ad is available.
namespace FyberPlugin
{
    public class Fyber
    {
        private Fyber()
        {
        }

        public static Fyber With(string appId)
        {
            return new Fyber();
        }

        public Fyber WithUserId(string userId)
        {
            return this;
        }

        public Fyber WithSecurityToken(string securityToken)
        {
            return this;
        }

        public Settings Start()
        {
            return new Settings();
        }
    }

    public class Settings
    {
        internal Settings()
        {
        }

        public Settings NotifyUserOnReward(bool notify)
        {
            return this;
        }

        public Settings NotifyUserOnCompletion(bool notify)
        {
            return this;
        }

        public void UpdateUserId(string userId)
        {
        }
    }
}
