/*
 * Gives messages a string-keyed dictionary payload that subclasses fill in their constructors
 * through AddParameter. Adding the same key twice throws, because Dictionary.Add rejects
 * duplicates.
 */
using System.Collections.Generic;

namespace Hero.Network
{
    public abstract class DictionaryHeroMessage: HeroMessage
    {
        public DictionaryHeroMessage (string userId) : base (userId)
	    {
            _payload = new Dictionary<string, object>();
	    }

        private Dictionary<string, object> _payload;

        protected void AddParameter(string key, object value)
        {
            _payload.Add(key, value);
        }

        public override object Payload
        {
            get { return _payload; }
        }
    }
}
