/*
 * Holds a user's id, display name and provider id, without any equality override.
 */
using Alsanor.Lambda.Control.Monad;

namespace Alsanor.Services.Identity
{
    public class Passport
    {
        public string UserId;
        public string UserName;
        public string ProviderId;
    }
}
