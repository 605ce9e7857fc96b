/*
 * Stores string values in Unity PlayerPrefs, encrypted with DESEncryption, under entry names
 * hashed by GenerateMD5. The encryption password is the MD5 of deviceId followed by password, so a
 * value reads back only with the same pair it was written with.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Hero.Security {
	public static class SecurePlayerPrefs
	{
		public static void SetString(String key, String value, String password, String deviceId)
		{
			var securedPassword = GenerateMD5(deviceId + password);
			var encryption = new DESEncryption();
            var hashedKey = GenerateMD5(key);
			var encryptedValue = encryption.Encrypt(value, securedPassword);
			PlayerPrefs.SetString(hashedKey, encryptedValue);
		}

		public static String GetString(String key, String password, String deviceId)
		{
			var hashedKey = GenerateMD5(key);
			if (PlayerPrefs.HasKey(hashedKey))
			{				
				var securedPassword = GenerateMD5(deviceId + password);
				var encryption = new DESEncryption();
				var encryptedValue = PlayerPrefs.GetString(hashedKey);
				String plainText;
				// The result is ignored: on failure TryDecrypt leaves plainText empty, so both
				// failures and missing keys return empty.
				encryption.TryDecrypt(encryptedValue, securedPassword, out plainText);
				return plainText;
			}
			return String.Empty;			
		}

		public static String GetString(String key, String defaultValue, String password, String deviceId)
		{
			// Only a missing key yields defaultValue; a stored value that fails to decrypt still
			// returns empty.
			if (HasKey(key))
			{
				return GetString(key, password, deviceId);
			}

			return defaultValue;
		}

		public static void DeleteKey(String key)
		{
			var hashedKey = GenerateMD5(key);
			PlayerPrefs.DeleteKey(hashedKey);
		}

		public static Boolean HasKey(String key)
		{
			var hashedKey = GenerateMD5(key);
			var hasKey = PlayerPrefs.HasKey(hashedKey);
			return hasKey;
		}

		public static String GenerateMD5(String text)
		{
			var md5 = MD5.Create();
			var inputBytes = Encoding.UTF8.GetBytes(text);
			var hash = md5.ComputeHash(inputBytes);
			var sb = new StringBuilder();
			for (var i = 0; i < hash.Length; i++)
			{
				// X2 gives two uppercase hex digits per byte, so the 16-byte hash becomes 32
				// characters.
				sb.Append(hash[i].ToString("X2"));
			}
			return sb.ToString();
		}
	}
}
