/*
 * Exposes the given Server's TimeOnCurrentRequest as this channel's request time, read live on
 * every access.
 */
using UnityEngine;

namespace Hero.Network {
	public class UserStateChannelRequestTime : IChannelRequestTime {
		private Server _server;

		public UserStateChannelRequestTime (Server server) {
			_server = server;
		}

		public float TimeOnCurrentRequest {
			get { return _server.TimeOnCurrentRequest; }
		}
	}
}
