namespace galrerel {

	/// <summary>
	/// A locale, given by a two-letter language code and a two-letter country code.
	/// </summary>
	public class Locale {

		/// <summary>
		/// The locale used when the device reports none: English, United States.
		/// </summary>
		public static readonly Locale US = new Locale( "en", "US" );

		public string LanguageCode { get; private set; }
		public string CountryCode { get; private set; }

		public Locale( string languageCode, string countryCode ) {
			LanguageCode = languageCode;
			CountryCode = countryCode;
		}

	}

}
