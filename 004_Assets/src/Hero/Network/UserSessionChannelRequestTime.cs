/*
 * Exposes the given Server's TimeOnCurrentRequest as this channel's request time, read live on
 * every access.
 */
using UnityEngine;

namespace Hero.Network {
	public class UserSessionChannelRequestTime : IChannelRequestTime {
		private Server _server;

		public UserSessionChannelRequestTime (Server server) {
			_server = server;
		}

		public float TimeOnCurrentRequest {
			get { return _server.TimeOnCurrentRequest; }
		}
	}
}
