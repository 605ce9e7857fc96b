/*
 * Sets up the Google Play Games platform when constructed and then authenticates the user through
 * it. The constructor initializes the platform with a default client configuration, turns on its
 * debug logging and activates it, so that Social.localUser afterwards refers to the Play Games
 * user. Authenticate passes the Silent flag to the platform. When sign-in succeeds, it builds an
 * Identity from Social.localUser. It first fetches an ID token if a web client id is set;
 * otherwise the token is null. Each path calls the result handler exactly once, from inside the
 * platform's callbacks.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using System;
using Alsanor.ThreadSafe;
using Alsanor.Lambda.Control.Monad;
using GooglePlayGames.BasicApi;
using GooglePlayGames;



namespace Alsanor.Services.Identity
{
	public class GooglePlayIdentityProvider : IIdentityProvider
	{
		public GooglePlayIdentityProvider()
		{
			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
				.Build();
			
			PlayGamesPlatform.InitializeInstance(config);
			
			PlayGamesPlatform.DebugLogEnabled = true;
			
			PlayGamesPlatform.Activate();		
			
			// Defaults to non-silent sign-in. Set it before calling Authenticate to try a sign-in
			// without UI.
			Silent = false;	
		}
		public bool Silent { get; set; }
		
		public void Authenticate(AuthenticationResultHandler resultHandler)
		{
			Debug.Log("GooglePlayIdentityProvider PlayGames calling authenticate");

            Action<bool> authenticateResultCallback = (success) => {
                Debug.Log("GooglePlayIdentityProvider PlayGames authenticate result " + success);

                if (success) {
                    Debug.Log("GooglePlayIdentityProvider PlayGames identity " + Social.localUser.id + " " + Social.localUser.userName);

                    // Fetching the token is a second asynchronous step. The handler is called only
                    // after GetIdToken invokes its callback.
                    if(GameInfo.WebClientIdInitialized()) {
                        ((PlayGamesPlatform)PlayGamesPlatform.Instance).GetIdToken((string token) => {
                            Debug.Log("PlayGamesPlatform.Instance.GetIdToken token returned " + token);
                            Maybe<Identity> identity = Maybe.Return( CreateIdentityWithToken(token) );
                            resultHandler(identity);
                        });
                    } else {
                        Maybe<Identity> identity = Maybe.Return(CreateIdentityWithToken(null));
                        resultHandler(identity);
                    }
                } else {
                    // A failed sign-in is reported as Maybe.Return of null, not as an identity.
                    resultHandler(Maybe.Return<Identity>(null));
                }
            };
            PlayGamesPlatform.Instance.Authenticate(authenticateResultCallback, Silent);
		}

		/// <summary>
		/// Reads Social.localUser at call time, so call it only after a successful sign-in. The
		/// "token" entry is always present, and it holds null when no web client id was set.
		/// </summary>
		private Identity CreateIdentityWithToken(string idToken) {
			Passport passport = new Passport {
				UserId = Social.localUser.id,
				UserName = Social.localUser.userName,
				ProviderId = Id
			};

			return new Identity {
				Passport = passport,
				IdentityProvider = this,
				AuthenticationParams = new Dictionary<string, string> {
					{ "token", idToken }
				}
			};
		}

		/// <summary>
		/// Used as Passport.ProviderId and therefore as the passbook key for Play Games passports.
		/// </summary>
		public string Id {
			get {
				return "google_play";
			}
		}
	}
}
