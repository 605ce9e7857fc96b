/*
 * Holds the active language's label-to-text table in static state, filled from a JSON object, and
 * looks labels up after lowercasing them.
 */
using System;
using System.Collections.Generic;
using Hero.Network;

public static class LocalizationManager
{
    public static bool Loaded = false;

    private static Dictionary<string, string> _localizedStrings = new Dictionary<string, string>();

    public static string LoadedLocalizationHash { get; set; }
    public static List<string> AllLanguageCodes { get; private set; }

    public static void LoadLanguageCodes(List<string> allLanguageCodes)
    {
        AllLanguageCodes = allLanguageCodes;
    }

    public static void ProcessLanguageData(string json)
    {
        try
        {
            // The table is emptied before parsing, so a parse failure leaves it empty and lookups
            // fall back to the default or the label. The hash is reset too and holds a value only
            // if set after this call.
            ClearLocalizationFile();
            _localizedStrings = Alsanor.LitJSON.JsonMapper.ToObject<Dictionary<String, String>>(json);
            Loaded = true;
        }
        catch (Exception e)
        {
            DebugLog.SilentError("Error Loading localization Data. {0}", e);
            Loaded = false;
        }
    }

    public static string GetLocalizedString(string labelText, string defaultText = null)
    {
        if (String.IsNullOrEmpty(labelText))
        {
            return labelText;
        }

        string localizedValue = null;
        // Only lowercase keys in the data can match, since the label is lowercased first:
        // "Menu_Title" looks up "menu_title".
        if (!_localizedStrings.TryGetValue(labelText.ToLowerInvariant(), out localizedValue))
        {
            return defaultText ?? labelText;
        }
        return localizedValue;
    }

    public static string GetLocalizedStringWithFormat(string labelText, params object[] args)
    {
        string localizedValue = GetLocalizedString(labelText);
        return StringUtils.SafeFormat(localizedValue, args);
    }

    public static void ClearLocalizationFile()
    {
        LoadedLocalizationHash = null;
        if (_localizedStrings != null)
        {
            _localizedStrings.Clear();
        }
    }
    
    public static void SwitchLocaleAndReloadWorldMap(string languageCode)
    {
        var userId = IdentityPreferences.GetIdentity("userId");
        var request = new Hero.Network.SwitchLocale(userId, languageCode);

        // The world map is reloaded only from the server callback, after the change is confirmed.
        GameFlowManager._NetworkPopupSender.SendWithDiff(request, GameFlowManager._Instance.GameModel, () => 
        {
            DebugLog.Info("Server confirms: Locale changed. Reloading Worldmap.");
            DebugLog.AddBreadcrumb("Locale changed. Reloading Worldmap");
            GameFlowManager._Instance.ReloadWorldMap();
        }, 5000, null);
    }
}
