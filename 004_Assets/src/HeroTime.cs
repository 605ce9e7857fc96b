using System;

/// <summary>
/// The game's clock: UTC, set right by the server's time when the user session arrives.
/// </summary>
public static class HeroTime {

	static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	static TimeSpan _serverOffset = TimeSpan.Zero;

	public static DateTime UtcNow {
		get { return DateTime.UtcNow + _serverOffset; }
	}

	public static double UtcNowUnixFractionalSeconds {
		get { return (UtcNow - Epoch).TotalSeconds; }
	}

	public static int UtcNowUnix {
		get { return (int)UtcNowUnixFractionalSeconds; }
	}

	public static void SetServerUTCNow(int serverTime) {
		// The offset is server time minus device time at this call. For example, a server 600 s
		// ahead makes every later UtcNow read 600 s ahead of the device.
		_serverOffset = Epoch.AddSeconds(serverTime) - DateTime.UtcNow;
	}
}
