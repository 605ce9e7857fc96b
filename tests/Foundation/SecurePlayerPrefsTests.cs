/*
 * Stores a value with a password and device id and checks that it reads back under the same pair.
 * A missing key must give the default, and another device id must not recover the value. The prefs
 * file must contain neither the key nor the value as plain text, and deleting the key must remove
 * it.
 */
using System.IO;
using Hero.Security;
using UnityEngine;
using Xunit;

namespace Tests.Foundation
{
    public class SecurePlayerPrefsTests
    {
        [Fact]
        public void AValueKeptSecurelyReadsBackButIsNotStoredInTheClear()
        {
            // A fresh temporary folder gives the test its own empty prefs file.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "SecurePlayerPrefsTests-" + Path.GetRandomFileName());

            SecurePlayerPrefs.SetString("backendOverride", "https://staging.example/api", "app-password", "device-1");

            Assert.True(SecurePlayerPrefs.HasKey("backendOverride"));
            Assert.Equal("https://staging.example/api", SecurePlayerPrefs.GetString("backendOverride", "app-password", "device-1"));
            Assert.Equal("fallback", SecurePlayerPrefs.GetString("missing", "fallback", "app-password", "device-1"));
            Assert.NotEqual("https://staging.example/api", SecurePlayerPrefs.GetString("backendOverride", "app-password", "device-2"));

            var stored = File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"));
            Assert.DoesNotContain("staging.example", stored);
            Assert.DoesNotContain("backendOverride", stored);

            SecurePlayerPrefs.DeleteKey("backendOverride");
            Assert.False(SecurePlayerPrefs.HasKey("backendOverride"));
        }
    }
}
