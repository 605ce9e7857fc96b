using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests.Foundation
{
    // The bundled Resources/Localization.<locale>.json, chosen by the device locale, answers the game's texts.
    public class LocalizationTests
    {
        [Fact]
        public void TheDeviceLanguageChoosesTheBundledTextsAndAnUnknownOneFallsBackToEnglish()
        {
            // A fresh persistent data path per run, so no localization cached by an earlier run is
            // found.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "LocalizationTests-" + Path.GetRandomFileName());
            var go = new GameObject("flow");
            go.SetActive(false); // the game flow manager is not started here: only its bundled localization is used
            var flow = go.AddComponent<GameFlowManager>();
            // The current culture is process-wide, so it is restored in finally for the other
            // tests.
            CultureInfo before = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                flow.InitBundledLocalization();
                Assert.Equal("Umstellen", LocalizationManager.GetLocalizedString("settings_confirm_change_language_popup_confirmbutton_en"));
                // Keys are found regardless of case.
                Assert.Equal("Umstellen", LocalizationManager.GetLocalizedString("SETTINGS_CONFIRM_CHANGE_LANGUAGE_POPUP_CONFIRMBUTTON_EN"));
                // A missing key gives the supplied default, or the key itself when there is none.
                Assert.Equal("Weiter", LocalizationManager.GetLocalizedString("no_such_label", "Weiter"));
                Assert.Equal("no_such_label", LocalizationManager.GetLocalizedString("no_such_label"));

                // the cached file stays until a reload is forced; then an unbundled language gets the English file
                CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
                // Without forcing, the German file already loaded is kept although the culture
                // changed.
                flow.InitBundledLocalization();
                Assert.Equal("Umstellen", LocalizationManager.GetLocalizedString("settings_confirm_change_language_popup_confirmbutton_en"));
                flow.InitBundledLocalization(true);
                Assert.Equal("Switch", LocalizationManager.GetLocalizedString("settings_confirm_change_language_popup_confirmbutton_en"));
                // The loaded hash is the lowercase MD5 of the English file's text, which shows
                // that file is the one in use.
                Assert.Equal(Hero.Security.SecurePlayerPrefs.GenerateMD5(File.ReadAllText(Path.Combine(Resources.Folder, "Localization.en.json"))).ToLower(), LocalizationManager.LoadedLocalizationHash);
            }
            finally
            {
                CultureInfo.CurrentCulture = before;
            }
        }
    }
}
