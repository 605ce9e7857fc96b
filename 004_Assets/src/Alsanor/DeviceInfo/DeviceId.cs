using UnityEngine;

namespace Alsanor.DeviceInfo
{
    public static class DeviceId
    {
        /// <summary>
        /// The identifier of this device.
        /// </summary>
        public static string uniqueIdentifier
        {
            get { return SystemInfo.deviceUniqueIdentifier; }
        }
    }
}
