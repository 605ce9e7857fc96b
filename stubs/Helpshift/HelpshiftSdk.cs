// Stand-in for Helpshift.HelpshiftSdk, the Helpshift in-app support SDK (FAQs, support conversations).
// There is no support service here: it shows nothing and no message ever arrives.
namespace Helpshift
{
    public class HelpshiftSdk
    {
        private static HelpshiftSdk instance;

        public static HelpshiftSdk getInstance()
        {
            if (instance == null)
            {
                instance = new HelpshiftSdk();
            }
            return instance;
        }

        public void install()
        {
        }

        public void setUserIdentifier(string userIdentifier)
        {
        }

        public void showConversation()
        {
        }

        public void showFAQs()
        {
        }

        /// <summary>The number of unread support messages: none.</summary>
        public int getNotificationCount(bool isAsync)
        {
            return 0;
        }
    }
}
