/*
 * Two connection states that NetworkStatusMonitor reports through its status event.
 */
namespace Hero.Network {
	public enum NetworkStatus {
		Online,
		Offline
	}
}
