/*
 * Produces the SBS authorization header for a request. GetRequestSignature builds a
 * newline-separated string from the method, an MD5 of the form bytes, the content type, the date,
 * the SBS id, the user id and the path. It signs that string with HMAC-SHA1, keyed by the
 * credential password, and returns "SBS deviceId:base64signature".
 */
using System;
using System.Security.Cryptography;
using System.Text;


namespace Hero.Network
{
    public class RequestSigning
    {
        public static string GetRequestSignature(string method, UnityEngine.WWWForm form, string contentType, 
            string xSbsId, string path, IHeroCredentials cred, DateTime timestamp)
        {
            // A null form gives an empty hash line. cred must be non-null, because its UserId,
            // Password and DeviceId are all read.
            string stringToSign = buildStringToSign(method, null != form ? form.data : null, contentType, xSbsId, cred.UserId, path, timestamp);

            string hmacSha1 = SignWithHMACSHA1(cred.Password, stringToSign);

            string sbsException = buildAuthorizationHeader(cred.DeviceId, hmacSha1);

            return sbsException;
        }

        /// <summary>
        /// The "R" pattern formats the value as given without converting it, so callers should pass
        /// a UTC time. The trailing "GMT" is replaced with "-0000".
        /// </summary>
        public static string GetSbsDate(DateTime timeStamp)
        {
            //it turns out that gmt is a but isn't. In order to keep the correct time, GMT(0000) has to be replaces with UTC(-0000)
            return timeStamp.ToString("R").Replace("GMT", "-0000");
        }

        public static DateTime GetDateFromSbsDate(string sbsDate)
        {
            // Parse applies the numeric offset and returns local time, which is then converted
            // back to UTC.
            return DateTime.Parse(sbsDate).ToUniversalTime();
        }



        private static byte[] GetHMACSHA1(string password, byte[] bytes)
        {
            UTF8Encoding utf8Encoding = new UTF8Encoding();


            HMACSHA1 hmac = new HMACSHA1(utf8Encoding.GetBytes(password));
            hmac.Initialize();
            return hmac.ComputeHash(bytes);
        }

        /// <summary>
        /// Null or empty input returns null. Otherwise the 16 digest bytes become 32 lowercase hex
        /// characters, after BitConverter's dash-separated form is stripped of its dashes.
        /// </summary>
        private static string GetMD5Hash(byte[] source)
        {
            string hash = null;
            if (source != null && source.Length > 0)
            {
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] target = md5.ComputeHash(source);

                hash = BitConverter.ToString(target);
                hash = hash.Replace("-", string.Empty).ToLower();

            }

            return hash;
        }

        private static string GetMD5Hash(string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                return null;
            }
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] sourceBytes = Encoding.Default.GetBytes(source);
            byte[] target = md5.ComputeHash(sourceBytes);

            string hash = BitConverter.ToString(target);
            hash = hash.Replace("-", string.Empty).ToLower();

            return hash;
        }

        public static string SignWithHMACSHA1(string password, string stringToSign)
        {
            byte[] buffer = UTF8Encoding.UTF8.GetBytes(stringToSign);

            byte[] hmacSHA1 = GetHMACSHA1(password, buffer);

            string signature = Convert.ToBase64String(hmacSHA1);

            return signature;
        }

        public static string buildAuthorizationHeader(string deviceId, string signature)
        {
            return string.Format("SBS {0}:{1}", deviceId, signature);
        }

        private static string NewLine(string content)
        {
            return string.Format("{0}\n", content);
        }

        /// <summary>
        /// Each field line ends with "\n" but the path does not. The signature covers this exact
        /// text, so reordering lines or changing a separator changes the result.
        /// </summary>
        private static string buildStringToSign(string method, byte[] formData, string contentType, string sbsId, string userId, string path, DateTime timeStamp)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(NewLine(method));
            sb.Append(NewLine(GetMD5Hash(formData) ?? string.Empty));
            sb.Append(NewLine(contentType ?? string.Empty));
            sb.Append(NewLine("x-sbs-date:" + GetSbsDate(timeStamp)));
            sb.Append(NewLine("x-sbs-id:" + sbsId));
            sb.Append(NewLine("x-sbs-user-id:" + userId));

            sb.Append(path);

            return sb.ToString();
        }
    }

}
