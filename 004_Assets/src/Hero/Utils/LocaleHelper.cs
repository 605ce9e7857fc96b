using System.Globalization;

namespace Hero.Utils
{
	public static class LocaleHelper
	{
		/// <summary>
		/// The device's locale, from the culture the player runs in.
		/// </summary>
		public static Locale GetLocale()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			string countryCode = string.Empty;
			// Neutral and invariant cultures carry no region, and RegionInfo throws for their
			// names, so for these the country code stays empty.
			if (!culture.IsNeutralCulture && !culture.Equals(CultureInfo.InvariantCulture))
			{
				countryCode = new RegionInfo(culture.Name).TwoLetterISORegionName;
			}
			return new Locale(culture.TwoLetterISOLanguageName, countryCode);
		}
	}
}
