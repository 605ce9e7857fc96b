using Alsanor.Lambda.Control.Monad;

namespace Alsanor.Services.Identity
{
    /// <summary>
    /// Associates the identities that the user signed in with to the user, through the passbook of the identities
    /// the device has known: one not signed in is unverified, a new one is verified the first time, the one known
    /// is verified, another one for the same provider changes the identity.
    /// </summary>
    public class SbsIdentityServiceIntegration : IStateProvider
    {
        public Either<IdentityResult, IdentityConflictWithContinuation> AssociatePrimaryIdentity(PassBook passbook, Identity identity)
        {
            // Always a success. A different user for the same provider gives
            // PrimaryIdentityChanged.
            return Either.Success<IdentityResult, IdentityConflictWithContinuation>(Associate(passbook, identity, IdentityResult.PrimaryIdentityChanged));
        }

        public Either<IdentityResult, IdentityConflictWithContinuation> AssociateSecondaryIdentity(PassBook passbook, Identity identity)
        {
            return Either.Success<IdentityResult, IdentityConflictWithContinuation>(Associate(passbook, identity, IdentityResult.IdentityChanged));
        }

        private IdentityResult Associate(PassBook passbook, Identity identity, IdentityResult changed)
        {
            // Without a passport nothing is added to the passbook.
            if (identity == null || identity.Passport == null)
            {
                return IdentityResult.IdentityUnverified;
            }
            // This is read before Add, so it holds the passport known from earlier. Add then
            // records the new passport in every case.
            Passport known = passbook.GetIdentityOf(identity.Passport.ProviderId).ValueOr((Passport)null);
            passbook.Add(identity.Passport);
            if (known == null)
            {
                return IdentityResult.IdentityVerifiedFirstTime;
            }
            return known.UserId == identity.Passport.UserId ? IdentityResult.IdentityVerified : changed;
        }
    }
}
