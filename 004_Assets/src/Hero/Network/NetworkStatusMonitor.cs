using System;
using System.Collections.Generic;
using UnityEngine;

namespace Hero.Network {
	/// <summary>
	/// Watches the request channels each frame: the network counts as offline while a channel's current
	/// request has been running for longer than the threshold, and online again once none has.
	/// </summary>
	public class NetworkStatusMonitor : MonoBehaviour {
		private List<IChannelRequestTime> _channels = new List<IChannelRequestTime>();
		private float _thresholdSeconds;

		public NetworkStatus Status { get; private set; }

		public event Action<NetworkStatus> OnStatusChanged;

		public void StartMonitoring (List<IChannelRequestTime> channels, long thresholdMilliseconds) {
			_channels = channels;
			// Milliseconds to seconds, e.g. 8000 gives 8 s.
			_thresholdSeconds = thresholdMilliseconds / 1000f;
			Status = NetworkStatus.Online;
		}

		protected void Update () {
			NetworkStatus status = NetworkStatus.Online;
			foreach (IChannelRequestTime channel in _channels) {
				// A single slow channel is enough to count the whole network as offline.
				if (channel.TimeOnCurrentRequest > _thresholdSeconds) {
					status = NetworkStatus.Offline;
				}
			}
			// The event fires only on a change, not each frame.
			if (status != Status) {
				Status = status;
				if (OnStatusChanged != null) {
					OnStatusChanged (status);
				}
			}
		}
	}
}
