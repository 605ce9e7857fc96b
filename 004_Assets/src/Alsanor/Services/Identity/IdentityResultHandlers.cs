/*
 * Declares the callback that receives either an IdentityResult or an IdentityConflict from an
 * identity operation.
 */
using Alsanor.Lambda.Control.Monad;

namespace Alsanor.Services.Identity
{


    public delegate void IdentityResultHandler(Either<IdentityResult, IdentityConflict> result);
}
