/*
 * Holds build and environment settings as mutable static fields, plus the API endpoint, which
 * comes from the HERO_API_ENDPOINT environment variable when it is set. ApiHost and ApiProtocol
 * re-parse that endpoint as a Uri on each read. The static constructor logs fields the first time
 * the class is used.
 */
using System;
using System.Reflection;
using UnityEngine;

public class MetaData
{
    public static string sbsGameId = "YOUR_SBS_GAME_ID";
    public static string FB_APP_ID = "YOUR_FACEBOOK_APP_ID";
    public static string TRACKING_ENV = "release";
    public static string TrackingEndpoint = "tracking.example/w";
    public static string bundledConfigurationHash = "e3c7d87a49c4bcb58158d918bad99f7f";
    
    public static string GooglePlayGameServicesAppId = "YOUR_GOOGLE_PLAY_GAME_SERVICES_APP_ID";
    public static string GooglePlayLicensePublicKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
    public static bool UseLiveInAppPurchaseImplementation = true;
    
    public static string buildVersion = "0.23.24";
    public static int buildNumber = 6387;
    public static string buildBranch = string.Empty;
    public static string bundleId = "com.example.warlords";
    public static bool incrementalBundles = true;
    
    public static string appEnvironment = "release";
    
    public static bool LogToConsole = false;

    public static string ApiEndpoint
    {
        get { return _apiEndpoint; }
        set { _apiEndpoint = value; }
    }
    public static string ApiHost
    {
        get
        {
            // Throws UriFormatException if ApiEndpoint is not an absolute URI, such as one without
            // a scheme.
            var uri = new Uri( ApiEndpoint );
            return uri.Host;
        }
    }

    public static string ApiProtocol
    {
        get
        {
            var uri = new Uri( ApiEndpoint );
            return uri.Scheme;
        }
    }
    
    public static bool showCheatMenuButton
    {
        get { return false; }
    }

    /// <summary>
    /// Static initializers run before the static constructor body, so this field is set before
    /// printFields runs.
    /// </summary>
    public static string _apiEndpoint = Environment.GetEnvironmentVariable("HERO_API_ENDPOINT") ?? "https://production-api.game.example";

    static MetaData()
    {
        printFields();
    }

    public static void printFields()
    {
        Type type = typeof(MetaData);
        FieldInfo[] fields = 
            type.GetFields(BindingFlags.Static | BindingFlags.Public);

        Debug.Log("Metadata via reflection: ");
        // Only const and readonly public static fields pass this filter; no other fields are
        // logged.
        foreach (FieldInfo fi in fields)
            if (fi.IsLiteral || fi.IsInitOnly)
            {
                var value = Convert.ToString(fi.GetRawConstantValue());
                Debug.Log(fi.Name +": " + value);
            }
    }

    public static bool IsReleaseOrGpsBuild()
    {
        // This is a prefix match, so "release_candidate", for example, also counts.
        return appEnvironment.StartsWith("release") || appEnvironment.StartsWith("gps_test_env");
    }
}
