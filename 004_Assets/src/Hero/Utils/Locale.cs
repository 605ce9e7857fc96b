namespace Hero.Utils
{
	/// <summary>
	/// A device locale: its language code (ISO 639-1, e.g. "en") and country code (ISO 3166, e.g. "US"; empty when unknown).
	/// </summary>
	public class Locale
	{
		/// <summary>
		/// Both codes are stored exactly as given, with no checking, so an empty country code
		/// passes through unchanged.
		/// </summary>
		public Locale(string languageCode, string countryCode)
		{
			LanguageCode = languageCode;
			CountryCode = countryCode;
		}

		public string LanguageCode { get; private set; }

		public string CountryCode { get; private set; }
	}
}
