using System;
namespace Hero.Network.Identity{
///Gets notified by HeroIdentityIntegration when the user identity changed
public interface IIdentityObserver
{
/// <summary>
/// Called after every logout and every finished identity validation.
/// </summary>
void OnIdentityChanged ();
}
}
