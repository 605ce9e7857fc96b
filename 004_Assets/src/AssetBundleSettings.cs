/*
 * Gives game code one static entry point for the setting that says whether asset bundles may
 * download over a cellular connection. The static class forwards every call to the object passed
 * to SetInstance, so SetInstance must run before any other member. The implementation reads the
 * value from the parsed user session when the server sent one, and otherwise from a PlayerPrefs
 * integer that defaults to allowed. Listeners are told the current value when they register and
 * again after each write.
 */
using System;
using System.Collections.Generic;
using Hero.Models;
using UnityEngine;

public static class AssetBundleSettings
{
  /// <summary>
  /// Stays null until SetInstance runs, so any forwarding method called earlier dereferences null.
  /// </summary>
  private static IAssetBundleSettings implementation;

  public static void SetInstance(IAssetBundleSettings implementation)
  {
    AssetBundleSettings.implementation = implementation;
  }
  
  public static void AddAssetBundleSettingsChangedListener(IAssetBundleSettingsChangedListener listener)
  {
    implementation.AddAssetBundleSettingsChangedListener(listener);
  }

  public static void RemoveAssetBundleSettingsChangedListener(IAssetBundleSettingsChangedListener listener)
  {
    implementation.RemoveAssetBundleSettingsChangedListener(listener);
  }

  public static void AllowCellularDownload(bool value)
  {
    implementation.AllowCellularDownload(value);
  }

  public static bool IsCellularDownloadAllowed()
  {
    return implementation.IsCellularDownloadAllowed();
  }
}

public class AssetBundleSettingsImpl : IAssetBundleSettings
{
  private UserModel userModel;

  private const string PLAYER_PREFS_KEY = "AssetBundleSettings_AllowCellularDownload";  
  private List<IAssetBundleSettingsChangedListener> listeners = new List<IAssetBundleSettingsChangedListener>();

  public AssetBundleSettingsImpl(UserModel userModel)
  {
    this.userModel = userModel;
  }

  public void AddAssetBundleSettingsChangedListener(IAssetBundleSettingsChangedListener listener)
  {
    // A listener that is already registered is ignored, so it is never called twice per change. A
    // new listener gets the current value straight away and does not have to query it.
    if (!listeners.Contains(listener))
    {
      listeners.Add(listener);
      listener.HandleOnAllowCellularDownloadChanged(IsCellularDownloadAllowed());
    }
  }

  public void RemoveAssetBundleSettingsChangedListener(IAssetBundleSettingsChangedListener listener)
  {
    if (listeners.Contains(listener))
    {
      listeners.Remove(listener);
    }
  }

  public void AllowCellularDownload(bool value)
  {
    int intValue = value ? 1 : 0;
    PlayerPrefs.SetInt(PLAYER_PREFS_KEY, intValue);
    // Listeners get the re-read effective value, not the argument. If the user session carries a
    // server value, they receive that even though the new PlayerPrefs value was written.
    bool testValue = IsCellularDownloadAllowed();
    // Iterating over a copy lets a listener add or remove listeners during its callback without
    // breaking the loop.
    foreach (var listener in new List<IAssetBundleSettingsChangedListener>(listeners))
    {
      listener.HandleOnAllowCellularDownloadChanged(testValue);
    }
  }

  public bool IsCellularDownloadAllowed()
  {
    // The server value wins whenever the whole chain is present and the nullable flag has a value.
    // Any missing link falls through to the local PlayerPrefs value.
    if (userModel != null && 
        userModel.IsInitialized && 
        userModel.ParsedUserSession.user != null && 
        userModel.ParsedUserSession.user.settings != null && 
        userModel.ParsedUserSession.user.settings.allowCellularAssetBundleDownload != null)
    {
      DebugLog.Warning("setting is {0}", userModel.ParsedUserSession.user.settings.allowCellularAssetBundleDownload);

      return userModel.ParsedUserSession.user.settings.allowCellularAssetBundleDownload.Value;
    }
    // With nothing stored, the default 1 makes cellular download allowed. A stored 0, or any value
    // other than 1, gives false.
    int allowCellular = PlayerPrefs.GetInt(PLAYER_PREFS_KEY, 1);
    return ( allowCellular == 1 );
  }
}
