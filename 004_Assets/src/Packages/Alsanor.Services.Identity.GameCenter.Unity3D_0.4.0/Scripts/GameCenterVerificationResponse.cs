/*
 * Holds the Game Center verification fields and can turn them into a string form or into an
 * ordered array of URL-escaped strings. It also declares a marker attribute for methods used as
 * native callbacks.
 */
using System;

namespace Alsanor.Services.Identity
{
    /// <summary>
    /// The constructor ignores its Type argument, and the attribute stores no data. It only marks
    /// the method by its presence.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type t)
        {
        }
    }
    
    public struct GameCenterVerificationData {
        public string publicKeyUrl;
        public string signature;
        public string salt;
        public ulong timestamp;
        public string playerId;
        
        public override string ToString()
        {
            return "GameCenterVerificationData - publicKeyUrl: " +  publicKeyUrl 
                + " ; signature: " + signature + 
                " ; salt: " + salt + 
                " timestamp: " + timestamp + 
                " ; playerId: " + playerId;
        }

		/// <summary>
		/// The order is fixed: playerId, publicKeyUrl, timestamp, salt, signature. The four strings
		/// go through Uri.EscapeDataString, so "a/b" becomes "a%2Fb", and that call throws when a
		/// field is null. The timestamp is written as plain decimal digits.
		/// </summary>
		public string[] ToArray() {
			return new string[] {
				Uri.EscapeDataString (this.playerId),
				Uri.EscapeDataString (this.publicKeyUrl),
				this.timestamp.ToString (),
				Uri.EscapeDataString (this.salt),
				Uri.EscapeDataString (this.signature)
			};
		}
    }
}
