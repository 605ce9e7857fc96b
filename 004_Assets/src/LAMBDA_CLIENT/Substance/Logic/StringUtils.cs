using System;

public static class StringUtils {

	/// <summary>
	/// string.Format that never throws: without arguments, or when they don't fit the format, the text comes back as it is.
	/// </summary>
	public static string SafeFormat( string format, params object[] args ) {
		if ( format == null || args == null || args.Length == 0 ) {
			return format;
		}
		try {
			return string.Format( format, args );
		} catch ( FormatException ) {
			return format + " " + string.Join( ", ", args );
		}
	}

	/// <summary>
	/// The loading screen type a configuration key names (its name, in any case).
	/// </summary>
	public static HeroUI.LoadingScreenType StringToLoadingScreenType( string type ) {
		return (HeroUI.LoadingScreenType)Enum.Parse( typeof( HeroUI.LoadingScreenType ), type, true );
	}
}
