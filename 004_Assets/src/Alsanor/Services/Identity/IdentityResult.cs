/*
 * Lists the outcomes of checking or associating an identity, from no primary identity, through
 * verification, to the several kinds of identity change.
 */
namespace Alsanor.Services.Identity
{

    public enum IdentityResult
    {
        NoPrimaryIdentity,
        IdentityUnverified,
        IdentityVerified,
        IdentityVerifiedFirstTime,
        IdentityChanged,
        IdentityChangedToNew,
        IdentityChangedFromNone,
        PrimaryIdentityChanged
    }
}
