/*
 * Measures how long the current request has run on Unity's realtime clock: MarkAsBusy stamps the
 * start, and the elapsed time reads -1 while idle.
 */
using UnityEngine;

namespace Hero.Network {
	public class ThirdPartyChannelRequestTime : IChannelRequestTime {
		private bool _isBusy;
		private float _requestStartTime;

		public float TimeOnCurrentRequest {
			get { return _isBusy ? Time.realtimeSinceStartup - _requestStartTime : -1; }
		}

		public void MarkAsBusy () {
			_isBusy = true;
			_requestStartTime = Time.realtimeSinceStartup;
		}

		public void MarkAsNotBusy () {
			_isBusy = false;
		}
	}
}
