/*
 * Maps provider ids to passports and persists the map as JSON in one file inside a given
 * directory. Saving writes atomically and ignores errors. Loading first recovers from an
 * interrupted atomic write. It returns an empty passbook when the file is absent or cannot be
 * parsed.
 */
using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Alsanor.Lambda.Control.Monad;
using Alsanor.Lambda.Data;



namespace Alsanor.Services.Identity
{
    public class PassBook
    {
        public PassBook()
        {
            Identities = new Dictionary<string, Passport>();
        }
		
		private static string FILE_NAME = "Alsanor.Identity.Passbook.json";
		
        /// <summary>
        /// All exceptions are caught, so a failed write is invisible to callers.
        /// </summary>
        public static void SavePassbook(PassBook passbook, string directory) {
            try {
	            Alsanor.Foundation.IO.AtomicFile.WriteAllTextAtomic(
					System.IO.Path.Combine(directory, FILE_NAME),
					JSON.Serialize(passbook)
				);
			} catch {
			}
        }

        public static PassBook LoadPassbook(string directory) {
            // if backup is present, then the write operation was partial and we want to recover
            if( Alsanor.Foundation.IO.AtomicFile.ExistsAndRecoverFromAtomicWrite( 
				System.IO.Path.Combine(directory, FILE_NAME)
			) ) {
                try
                {
					string fileAsString = System.IO.File.ReadAllText( 
						System.IO.Path.Combine(directory, FILE_NAME)
					);
                    var passbook = JSON.Deserialize<PassBook>(fileAsString);
                    return passbook;
                }
                catch (Exception)
                {
                    // Unreadable or malformed JSON silently starts a fresh, empty passbook.
                    return new PassBook();
                }
            }
            else
            {
                return new PassBook();
            }
        }

        public Dictionary<string, Passport> Identities { get; set; }

        /// <summary>
        /// Keyed by ProviderId, so adding a second "google_play" passport replaces the first.
        /// </summary>
        public Unit Add(Passport passport)
        {
            Identities[passport.ProviderId] = passport;
            return Unit.Default;
        }
        
        public Unit Clear()
        {
            Identities.Clear();
            return Unit.Default;
        }
        
        public Maybe<Passport> GetIdentityOf(string id)
        {
            return Identities.ContainsKey(id) ? Maybe.Just(Identities[id]) : Maybe.Nothing<Passport>();
        }

        /// <summary>
        /// Removes by ProviderId, not by passport content. It returns false when no passport with
        /// that ProviderId is stored.
        /// </summary>
        public bool Remove(Passport passport)
        {
            return Identities.Remove(passport.ProviderId);
        }
    }
}
