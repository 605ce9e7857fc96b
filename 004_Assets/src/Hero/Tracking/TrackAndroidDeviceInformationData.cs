/*
 * Sends the device model and screen size as one device_information call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Hero.Tracking
{
	public class TrackAndroidDeviceInformationData
	{
		public const string DEVICE_INFORMATION = "device_information";

		public void Send()
		{
			var data = new Dictionary<string, object>();

			data.Add("device_model", SystemInfo.deviceModel);
			// Screen size in pixels as width x height, for example "1080x1920".
			data.Add("screen", Screen.width + "x" + Screen.height);

			Alsanor.Tracking.Tracking.Track(DEVICE_INFORMATION, data);
		}
	}
}
