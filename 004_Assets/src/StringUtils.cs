using System;

public static class StringUtils {

	/// <summary>
	/// A regiment class by its name in the configuration.
	/// </summary>
	public static UnitType StringToUnitType( string value ) {
		// Case is ignored. An unknown name throws ArgumentException.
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
		// Example: "450/1000".
		return hasNextRank ? current + "/" + maxLevelXp : current;
	}

	/// <summary>
	/// string.Format that never throws: without arguments, or when they don't fit the format, the text comes back as it is.
	/// </summary>
	public static string SafeFormat( string format, params object[] args ) {
		// Without arguments, even a format holding "{0}" comes back untouched.
		if ( format == null || args == null || args.Length == 0 ) {
			return format;
		}
		try {
			return string.Format( format, args );
		} catch ( FormatException ) {
			// Example: "Hit {1}" with the single argument "x" gives "Hit {1} x".
			return format + " " + string.Join( ", ", args );
		}
	}

	/// <summary>
	/// The loading screen type a configuration key names (its name, in any case).
	/// </summary>
	public static HeroUI.LoadingScreenType StringToLoadingScreenType( string type ) {
		return (HeroUI.LoadingScreenType)Enum.Parse( typeof( HeroUI.LoadingScreenType ), type, true );
	}

	/// <summary>
	/// A reward's type by its name from the server ("resource", "regimentUpgrade", ...).
	/// </summary>
	public static RewardType StringToRewardType( string value ) {
		return (RewardType)Enum.Parse( typeof( RewardType ), value, true );
	}

	/// <summary>
	/// A time left or taken as a clock: "hh:mm:ss", the hours counting on past a day.
	/// </summary>
	public static string TransformSecondsIntoTimeString( int seconds ) {
		// Negative times show as "00:00:00".
		seconds = Math.Max( seconds, 0 );
		// Example: 90061 s gives "25:01:01".
		return string.Format( "{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60 );
	}

	/// <summary>
	/// A long time in its two largest units: "2d 05h" from a day on, else "05h 30m".
	/// </summary>
	public static string TransformSecondsIntoTimeString2( int seconds ) {
		seconds = Math.Max( seconds, 0 );
		if ( seconds >= 86400 ) {
			// Example: 190800 s gives "2d 05h".
			return string.Format( "{0}d {1:00}h", seconds / 86400, seconds / 3600 % 24 );
		}
		// Example: 19800 s gives "05h 30m".
		return string.Format( "{0:00}h {1:00}m", seconds / 3600, seconds / 60 % 60 );
	}

	/// <summary>
	/// A character's asset name: species and class ("S01_C02", its animations'), with its head and armor's
	/// art package for the model ("S01_C02_H01_A03").
	/// </summary>
	public static string CalculateSpeciesClassHash( int species, int unitType, int headId, int artPackageId ) {
		return string.Format( "{0}_H{1:00}_A{2:00}", CalculateSpeciesClassHash( species, unitType ), headId, artPackageId );
	}

	public static string CalculateSpeciesClassHash( int species, int unitType ) {
		// Example: species 1 and unit type 2 give "S01_C02".
		return string.Format( "S{0:00}_C{1:00}", species, unitType );
	}

	/// <summary>
	/// An army score as the leaderboards show it: whole, with thousands separated.
	/// </summary>
	public static string ArmyScoreToString( double score ) {
		// The score is floored before formatting, and the invariant culture fixes the separator:
		// 1234567.9 gives "1,234,567".
		return Math.Floor( score ).ToString( "N0", System.Globalization.CultureInfo.InvariantCulture );
	}
}
