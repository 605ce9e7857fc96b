using System.Text.RegularExpressions;
using Xunit;

namespace Tests.Player
{
    // From the start: the navigation bar's settings button opens the settings screen with the config's
    // languages, the music and sound toggles and the credits; switching the language asks to confirm, tells the
    // stand-in and reloads the world map in the new language.
    public class SettingsTests
    {
        const string Navigation = "click UIRoot2D(Clone)/RootPanel/NavigationRoot_Panel(Clone)/";
        const string Settings = "click UIRoot2D(Clone)/RootPanel/Settings_Panel(Clone)/";

        [Fact]
        public void TheMusicToggleTurnsTheMusicOffAndTheCreditsOpen()
        {
            // Only the music toggle is clicked, so the sound toggle must still show On.
            string screen = PlayerRun.Play("frames 300", Navigation + "SettingsButton", Settings + "MusicToggle", Settings + "CreditsButton");

            Assert.Contains("Settings_Panel(Clone)/MusicToggle/Off \"Off\"", screen);
            Assert.Contains("Settings_Panel(Clone)/SoundToggle/On \"On\"", screen);
            Assert.Matches("RootPanel/Credits_\\d+/CloseButton \\[click\\]", screen);
        }

        [Fact]
        public void SwitchingToGermanReloadsTheGameInGerman()
        {
            string settings = PlayerRun.Play("frames 300", Navigation + "SettingsButton");
            // The language buttons' numbers are not known beforehand, so a first run looks them
            // up. The second run relies on them being numbered the same.
            string german = Regex.Match(settings, "ButtonGrid/(LanguageButtonWidget_\\d+)/Label \"Deutsch\"").Groups[1].Value;
            string english = Regex.Match(settings, "ButtonGrid/(LanguageButtonWidget_\\d+)/Label \"English\"").Groups[1].Value;
            // After confirming, the 300 frames let the world map reload. Switching back to English
            // then asks again, now in German.
            string screen = PlayerRun.Play("frames 300", Navigation + "SettingsButton", Settings + "ButtonGrid/" + german,
                "click UIRoot2D(Clone)/RootPanel/ConfirmLanguagePopupWidget_*/ConfirmButton", "frames 300",
                Navigation + "SettingsButton", Settings + "ButtonGrid/" + english);

            Assert.Matches("ConfirmLanguagePopupWidget_\\d+/Description \"Switch the game to German\\?\"", screen);
            // This question is printed in German, which proves the reload took the new language.
            Assert.Matches("ConfirmLanguagePopupWidget_\\d+/Description \"Das Spiel auf Englisch umstellen\\?\"", screen);
        }
    }
}
