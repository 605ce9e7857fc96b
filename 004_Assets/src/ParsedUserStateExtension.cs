
/*
 * Creates a new PlayerState and fills only its uuid from the stored "userId" identity preference.
 */
using Hero.Models;

public static class ParsedUserStateExtensions {
    public static PlayerState CreatePlayerState(this ParsedUserState userState) {
        var playerState = new PlayerState();
        playerState.uuid = IdentityPreferences.GetIdentity("userId", null);

        return playerState;
    }
}
