/*
 * Stores config text as a named file under Unity's temporary cache path and reads it back. It can
 * also give an MD5 digest of the stored file for comparison with a known hash.
 */
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using System.Text;

namespace General.CacheConfig
{
    public class CachedConfig
    {
        string path;

        public CachedConfig(string name)
        {
            path = string.Format("{0}/{1}", Application.temporaryCachePath, name);
        }

        /// <summary>
        /// A zero-length file is treated as absent, so Md5 also returns null for it.
        /// </summary>
        public bool Exists()
        {
            if (File.Exists(path))
            { return new FileInfo(path).Length > 0; }
            else
            { return false; }
        }

        public string Load()
        {
            string ret;
            //we don't need to check if a config file exists in cache -> users will download GLT in the worst case
            using (StreamReader reader = new StreamReader(path))
            { ret = reader.ReadToEnd(); }

            return ret;
        }

        public void Save(string text)
        {
            // Passing false overwrites any previous contents instead of appending.
            using (StreamWriter writer = new StreamWriter(path,false))
            { writer.Write(text); }
        }


        public string Md5()
        {
            if (Exists())
            {
                using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
                using (FileStream reader = File.OpenRead(path))
                {
                    return byte2string(md5.ComputeHash(reader));
                }
            }

            return null;
        }

        /// <summary>
        /// Writes each byte as two lowercase hex digits, so byte 0x0A becomes "0a" and a 16-byte
        /// MD5 hash becomes a 32-character string.
        /// </summary>
        static string byte2string(byte[] hash)
        {
            StringBuilder sb = new StringBuilder(32);
            for (int b = 0, c = hash.Length; b < c; b++) {
                sb.Append(hash[b].ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
