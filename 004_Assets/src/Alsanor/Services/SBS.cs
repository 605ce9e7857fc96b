using Alsanor.Services.Core;
using Alsanor.Services.Core.Storage;
using Alsanor.Services.Identity;
using Alsanor.ThreadSafe.Unity3D;

namespace Alsanor.Services
{
    /// <summary>
    /// The maker's services for a game: its user's authentication and the identity service's state,
    /// from the credentials kept signed in the persistent data folder.
    /// </summary>
    public static class SBS
    {
        /// <summary>
        /// Null until Init; IsInitialized checks only this.
        /// </summary>
        private static string gameId;

        public static SbsAuthentication Authentication { get; private set; }
        public static IStateProvider IdentityServiceIntegration { get; private set; }

        static SBS()
        {
            // no user before Init
            Authentication = new SbsAuthentication(null);
        }

        public static bool IsInitialized()
        {
            return gameId != null;
        }

        public static void Init(string sbsGameId)
        {
            gameId = sbsGameId;
            // Credentials live as files under the persistent data path, signed by game id.
            ISbsStorage storage = new SbsBasePathStorage(Paths.PersistentDataPath, new SbsFileStorage());
            // Replaces the user-less authentication of the static constructor, dropping any user
            // it had authenticated.
            Authentication = new SbsAuthentication(new SbsCredentialsStorage(new SbsSignedStorage(storage, gameId)));
            IdentityServiceIntegration = new SbsIdentityServiceIntegration();
        }
    }
}
