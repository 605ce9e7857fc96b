namespace Hero.Network
{
	public class Login : DictionaryHeroMessage
	{
		/// <summary>
		/// Endpoint defaults to api/user/{userId}/login.
		/// </summary>
		public Login ( string userId, string deviceName = "", string country = "", string language = "", string registrationId = null, string platformId = null): base(userId)
		{
		    AddParameter("deviceName", deviceName);
		    AddParameter("country", country);
            AddParameter("language", language); ;

			//coinflow if APN is not filled in, sending APN leads to error.
			//Only send if real APN!
			if(registrationId != null && platformId != null){
                AddParameter("registrationId", registrationId);
                AddParameter("platform", platformId);
			}
		}
	
	
		#region IHeroMessage

		public override bool AddSessionAuth {
			get {
				return true;
			}
		}

		#endregion		
	}
}
