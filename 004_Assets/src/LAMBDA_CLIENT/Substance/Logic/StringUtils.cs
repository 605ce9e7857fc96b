using System;

public static class StringUtils {

	/// <summary>
	/// A regiment class by its name in the configuration.
	/// </summary>
	public static UnitType StringToUnitType( string value ) {
		return (UnitType)Enum.Parse( typeof( UnitType ), value, true );
	}

	/// <summary>
	/// A regiment upgrade's type by its name in the configuration.
	/// </summary>
	public static RegimentUpgradeType StringToRegimentUpgradeType( this string value ) {
		return (RegimentUpgradeType)Enum.Parse( typeof( RegimentUpgradeType ), value, true );
	}

	/// <summary>
	/// How a regiment's xp shows on its progress bar: the current xp may wear its own colour (NGUI's RRGGBB).
	/// </summary>
	public struct FormatRegimentXpForProgressBarDisplayOptions {
		public string CurrentXpSpecialColorRRGGBB;
	}

	/// <summary>
	/// A regiment's xp for its progress bar: "current/needed", or the current xp alone at the highest rank.
	/// </summary>
	public static string FormatRegimentXpForProgressBar( int currentXp, int maxLevelXp, bool hasNextRank,
			FormatRegimentXpForProgressBarDisplayOptions options = default( FormatRegimentXpForProgressBarDisplayOptions ) ) {
		string current = options.CurrentXpSpecialColorRRGGBB == null
			? currentXp.ToString() : string.Format( "[{0}]{1}[-]", options.CurrentXpSpecialColorRRGGBB, currentXp );
		return hasNextRank ? current + "/" + maxLevelXp : current;
	}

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
