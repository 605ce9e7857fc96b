/*
 * Holds one on/off setting per notification kind; each field is a nested config whose only data is
 * enabled.
 */
namespace Parsed
{
    public class ParsedNotificationsConfig
    {
        public ParsedNotificationConfig recoveryCompleted;
        public ParsedNotificationConfig finishItemUpgrade;
        public ParsedNotificationConfig finishUnitUpgrade;
        public ParsedNotificationConfig exploreProvince;
        public ParsedNotificationConfig freeGatcha;
        public ParsedNotificationConfig banditSpawned;

        public class ParsedNotificationConfig
        {
            public bool enabled;
        }
    }
}
