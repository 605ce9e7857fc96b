/*
 * Defines the authenticated identity record and a wrapper that marks one identity provider as the
 * primary one.
 */
using System.Collections.Generic;

namespace Alsanor.Services.Identity
{
    /// <summary>
    /// Holds one authenticated account: its passport, the provider that produced it, and optional
    /// extra parameters such as a provider token.
    /// </summary>
    public class Identity
    {
        public Dictionary<string, string> AuthenticationParams;
        public string AuthToken;
        public IIdentityProvider IdentityProvider;
        public Passport Passport;

        /**
            This method should be only used for testing purposes!
        */

        public static Identity None()
        {
            return new Identity();
        }
    }
    
    /// <summary>
    /// Forwards both Id and Authenticate unchanged to the wrapped provider. Its separate type lets
    /// IdentityService require the primary provider explicitly.
    /// </summary>
    public class PrimaryIdentityProvider : IIdentityProvider
    {
        private readonly IIdentityProvider _identityProvider;
        
        public PrimaryIdentityProvider(IIdentityProvider identityProvider) {
            this._identityProvider = identityProvider;
        }

        public string Id
        {
            get { return _identityProvider.Id; }
        }

        public void Authenticate(AuthenticationResultHandler resultHandler)
        {
            _identityProvider.Authenticate(resultHandler);
        }
    }
}
