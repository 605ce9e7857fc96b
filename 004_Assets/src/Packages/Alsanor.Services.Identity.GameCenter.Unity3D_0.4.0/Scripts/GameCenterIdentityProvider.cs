/*
 * Signs the local user in through the platform social API and reports the outcome to a result
 * handler. On success it builds an Identity whose Passport holds the local user's id and name,
 * plus this provider's Id. On failure it hands back a Maybe wrapping the identity variable, which
 * is still null at that point. The result handler may run later, from the social API's callback,
 * not before Authenticate returns.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Alsanor.ThreadSafe;
using Alsanor.Lambda.Control.Monad;
using System.Security.Cryptography;



namespace Alsanor.Services.Identity
{
	public class GameCenterIdentityProvider : IIdentityProvider
	{
	    private static AuthenticationContext context;

		public GameCenterIdentityProvider()
		{
		}

		public void Authenticate(AuthenticationResultHandler resultHandler)
		{
            Debug.Log("GameCenterIdentityProvider GameCenter calling authenticate");
			// Stays null unless the callback reports success.
			Identity identity = null;
			Social.localUser.Authenticate((success) =>
			                   		{
					                	Debug.Log("GameCenterIdentityProvider GameCenter authenticate result " + success);
										if (success) {
											identity = new Identity {
													Passport = new Passport {
															UserId = Social.localUser.id,
															UserName = Social.localUser.userName,
															ProviderId = Id
													},
													IdentityProvider = this
											};
											Debug.Log("GameCenterIdentityProvider GameCenter identity " + Social.localUser.id + " " + Social.localUser.userName);
					                    	resultHandler(Maybe.Just(identity));
										} else {
											// Here identity is still null, so the handler gets
											// Maybe.Return of null.
											resultHandler(Maybe.Return(identity));
										}
			            	});
		}

		/// <summary>
		/// Copied into Passport.ProviderId. PassBook uses that value as its dictionary key, so
		/// changing it separates new passports from ones already saved.
		/// </summary>
		public string Id {
			get {
				return "game_center";
			}
		}
	}

    class AuthenticationContext
    {
        public Identity Identity;
        public AuthenticationResultHandler ResultHandler;
    }
}
