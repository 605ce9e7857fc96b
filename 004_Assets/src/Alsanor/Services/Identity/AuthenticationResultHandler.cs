/*
 * Declares the callback that an authentication attempt reports to, passing a Maybe of the
 * resulting Identity.
 */
using Alsanor.Lambda.Control.Monad;

namespace Alsanor.Services.Identity
{

    public delegate void AuthenticationResultHandler(Maybe<Identity> identity);
}
