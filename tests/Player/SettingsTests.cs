using Xunit;

namespace Tests.Player
{
    // Job 16 from the start: the navigation bar's settings button opens the settings screen with the config's
    // languages, the music and sound toggles and the credits; switching the language asks to confirm, tells the
    // stand-in and reloads the world map in the new language.
    public class SettingsTests
    {
        const string Navigation = "click UIRoot2D(Clone)/RootPanel/NavigationRoot_Panel(Clone)/";
        const string Settings = "click UIRoot2D(Clone)/RootPanel/Settings_Panel(Clone)/";

        [Fact]
        public void TheMusicToggleTurnsTheMusicOffAndTheCreditsOpen()
        {
            string screen = PlayerRun.Play("frames 300", Navigation + "SettingsButton", Settings + "MusicToggle", Settings + "CreditsButton");

            Assert.Contains("Settings_Panel(Clone)/MusicToggle/Off \"Off\"", screen);
            Assert.Contains("Settings_Panel(Clone)/SoundToggle/On \"On\"", screen);
            Assert.Contains("RootPanel/Credits_44/CloseButton [click]", screen);
        }

        [Fact]
        public void SwitchingToGermanReloadsTheGameInGerman()
        {
            string screen = PlayerRun.Play("frames 300", Navigation + "SettingsButton", Settings + "ButtonGrid/LanguageButtonWidget_43",
                "click UIRoot2D(Clone)/RootPanel/ConfirmLanguagePopupWidget_44/ConfirmButton", "frames 300",
                Navigation + "SettingsButton", Settings + "ButtonGrid/LanguageButtonWidget_42");

            Assert.Contains("ButtonGrid/LanguageButtonWidget_43/Label \"Deutsch\"", screen);
            Assert.Contains("ConfirmLanguagePopupWidget_44/Description \"Switch the game to German?\"", screen);
            Assert.Contains("ConfirmLanguagePopupWidget_44/Description \"Das Spiel auf Englisch umstellen?\"", screen);
        }
    }
}
