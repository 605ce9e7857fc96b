/*
 * A static logging front end that sends every message to a remote logger. When console logging is
 * enabled in MetaData, messages also go to Unity's console with a UTC timestamp prefix. The
 * severity-named methods all pass through handleLog. The Silent variants also report the formatted
 * text to the error analytics service. Breadcrumbs are forwarded there once that service is
 * initialized.
 */
using General;
using Alsanor.Services.ErrorAnalytics;

public static class DebugLog {
	
	/// <summary>
	/// This is read once, when the class is first used, so later changes to MetaData.LogToConsole
	/// have no effect.
	/// </summary>
	static bool _logToConsole = MetaData.LogToConsole;

	public static string GetTimestamp()
	{
		// Produces a prefix such as "14:03:07.250: " in UTC, placed in front of console messages
		// and breadcrumbs.
		return HeroTime.UtcNow.ToString("HH:mm:ss.fff: ");
	}

	public static void AddBreadcrumb(string log) {
		handleLog( log, LogSeverity.Breadcrumb );

		if ( ErrorAnalytics.isInitialized )
		{
			ErrorAnalytics.AddBreadcrumb( GetTimestamp() + log );
		}
	}

	public static void Debug( string log, params object[] args ) {
		handleLog( log, LogSeverity.Debug, args );
	}

	public static void Notice( string log, params object[] args ) {
		handleLog( log, LogSeverity.Notice, args );
	}

	public static void Info( string log, params object[] args ) {
		handleLog( log, LogSeverity.Informational, args );
	}

	public static void Warning( string warning, params object[] args ) {
		handleLog( warning, LogSeverity.Warning, args );
	}

	public static void Error( string error, params object[] args ) {
		handleLog( error, LogSeverity.Error, args );	
	}

	/// <summary>
	/// The message is formatted once here and sent to error analytics as an error, while the local
	/// log records it at Warning level.
	/// </summary>
	public static void SilentError( string error, params object[] args ) {
		string errorMessage = StringUtils.SafeFormat( error, args );

		Alsanor.Services.ErrorAnalytics.Log.Error(errorMessage);
		handleLog( errorMessage, LogSeverity.Warning );	
	}

	public static void SilentWarning( string warning, params object[] args ) {
		string warningMessage = StringUtils.SafeFormat( warning, args );

		Alsanor.Services.ErrorAnalytics.Log.Warning(warningMessage);
		handleLog( warningMessage, LogSeverity.Warning );	
	}

	/// <summary>
	/// Console output maps Emergency through Error to LogError, Warning to LogWarning, and
	/// everything else, including breadcrumbs, to Log.
	/// </summary>
	private static void handleLog( string msg, LogSeverity logSeverity, params object[] args ) {
		if ( _logToConsole )
		{
			string safeFormatedMessage = GetTimestamp() + StringUtils.SafeFormat( msg, args );
			switch ( logSeverity )
			{
				case LogSeverity.Emergency:
				case LogSeverity.Alert:
				case LogSeverity.Critical:
				case LogSeverity.Error:
					UnityEngine.Debug.LogError( safeFormatedMessage ); break;
				case LogSeverity.Warning:
					UnityEngine.Debug.LogWarning( safeFormatedMessage ); break;
                case LogSeverity.Notice:
                case LogSeverity.Informational:
                case LogSeverity.Debug:
                default:
                    UnityEngine.Debug.Log( safeFormatedMessage ); break;
			}
		}

		// The remote logger gets the unformatted message with its arguments, always tagged Debug,
		// and is called even when console logging is off.
		Hero.Logging.RemoteLogger.Log( msg, LogSeverity.Debug, args );
	}

	static string ColorStringBySeverity(string text, LogSeverity severity) {
		System.Text.StringBuilder b = new System.Text.StringBuilder(text.Length + 30);
		b.Append("<color=");
		switch (severity) { 
		case LogSeverity.Emergency :
			b.Append ("red><b>");
			b.Append (text);
			b.Append ("</b>");
			break;		
		case LogSeverity.Alert :
			b.Append ("red><i>");
			b.Append (text);
			b.Append ("</i>");
			break;
		case LogSeverity.Critical :
			b.Append ("red>");
			b.Append (text);
			break;
		case LogSeverity.Error :
			b.Append ("orange>");
			b.Append (text);
			break;
		case LogSeverity.Warning :
			b.Append ("yellow>");
			b.Append (text);
			break;
		case LogSeverity.Notice :
			b.Append ("lime>");
			b.Append (text);
			break;
		case LogSeverity.Debug :
			b.Append ("magenta>");
			b.Append (text);
			break;
		default :
			b.Append ("white>");
			b.Append (text);
			break;
		}
		b.Append ("</color>");
		return b.ToString ();
	}
}
