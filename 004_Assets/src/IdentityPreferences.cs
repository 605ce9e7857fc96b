using System;
using System.Text;
using Hero.Security;
using UnityEngine;


/// <summary>
/// Identity manager is a simple class that allows management of
/// values related with a user identity (userId, passwords, deviceId, etc).
/// </summary>
public static class IdentityPreferences
{
  // Identity endpoints for PlayerPrefs identity. This values are used as a key
  public const string USER_ID = "userId";

  /// <summary>
  /// Filled only by SetIdentity for USER_ID; until then every read goes to PlayerPrefs.
  /// </summary>
  private static string _cachedUserId = string.Empty;

  // Define new types of identities as needed, preserving the previous ones
  public static class Keys
  {
    /// <summary>
    /// These are storage keys; changing a value loses what was stored under it.
    /// </summary>
    public const string userId = USER_ID;
  }

  // Set an identity, encrypting it when an encryption password is given.
  public static void SetIdentity(  string type, string value, string encryptionPassword = null )
  {
    // Without a password the value is stored as plain text.
    if(!String.IsNullOrEmpty(encryptionPassword))
    {
      SecurePlayerPrefs.SetString(GetEndpointKey(type), value, encryptionPassword, GameFlowManager.GetDeviceId());
    } else {
      PlayerPrefs.SetString(GetEndpointKey(type), value);
    }
    
    // The cache is updated whether or not the value was encrypted.
    if (type == USER_ID)
    {
      _cachedUserId = value;
    }
  }

  // Gets the identity from the PlayerPrefs, decrypting it when an encryption password is given
  public static string GetIdentity(string type, string encryptionPassword = null)
  {
    // Once cached, the user id is returned without touching storage, whatever password is passed.
    if(type == USER_ID && _cachedUserId != string.Empty)
    { 
      return _cachedUserId;
    }

    // A password alone decides whether to decrypt, so reads must pass the password used when
    // writing.
    return ( !String.IsNullOrEmpty(encryptionPassword) ) 
      ? SecurePlayerPrefs.GetString(GetEndpointKey(type), encryptionPassword, GameFlowManager.GetDeviceId()) 
      : PlayerPrefs.GetString(GetEndpointKey(type));
  }

  public static string GetIdentity(  string type, 
                                            string defaultValue, 
                                            string encryptionPassword)
  {
    if(type == USER_ID && _cachedUserId != string.Empty)
    { 
      return _cachedUserId;
    }

    return ( !String.IsNullOrEmpty(encryptionPassword) ) 
      ? SecurePlayerPrefs.GetString(GetEndpointKey(type), defaultValue, encryptionPassword, GameFlowManager.GetDeviceId()) 
      : PlayerPrefs.GetString(GetEndpointKey(type), defaultValue);
  }

  // Deletes an identity. NOTE: Some identities, like userId, should never be deleted
  public static void DeleteIdentity( String type, bool encrypted = false )
  {
    // Callers must say whether the value was written encrypted.
    if(encrypted)
    {
      SecurePlayerPrefs.DeleteKey( GetEndpointKey(type) );
    } else {
      PlayerPrefs.DeleteKey( GetEndpointKey(type) );
    }
  }

  // Checks if a identity type has been set
  public static bool HasIdentity( String type, bool encrypted = false )
  {
    return ( encrypted ) 
      ? SecurePlayerPrefs.HasKey( GetEndpointKey(type) ) 
      : PlayerPrefs.HasKey( GetEndpointKey(type) );
  }

  // Default implementation for the endpoint key
  private static string GetEndpointKey(string type)
  {
    // The key is the type unchanged; changing this mapping loses every stored identity.
    return type;
  }
}
