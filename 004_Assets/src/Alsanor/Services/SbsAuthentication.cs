using System;
using Alsanor.Services.Core;

namespace Alsanor.Services
{
    /// <summary>
    /// The user of the services: the credentials that the game stored for them (the game has registered and
    /// authenticated the device with its server), read when the user is authenticated.
    /// </summary>
    public class SbsAuthentication
    {
        private readonly SbsCredentialsStorage credentialsStorage;
        /// <summary>
        /// Null until Authenticate succeeds; a failed attempt keeps the earlier context.
        /// </summary>
        private SbsCredentials userContext;

        public SbsAuthentication(SbsCredentialsStorage credentialsStorage)
        {
            this.credentialsStorage = credentialsStorage;
        }

        /// <summary>throws if the stored credentials are missing or corrupt</summary>
        public void Authenticate()
        {
            // Needs storage: the instance SBS makes before Init has none, so call SBS.Init first.
            SbsCredentials credentials = credentialsStorage.LoadCredentials();
            if (credentials == null || string.IsNullOrEmpty(credentials.user_id))
            {
                throw new InvalidOperationException("No SBS credentials to authenticate with.");
            }
            userContext = credentials;
        }

        /// <summary>the authenticated user's credentials; before that, ones with no user</summary>
        public SbsCredentials GetUserContext()
        {
            return userContext ?? new SbsCredentials(null);
        }
    }
}
