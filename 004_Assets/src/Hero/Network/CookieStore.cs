/*
 * Keeps the cookies from the latest Set-Cookie response header as one string and adds that string
 * as a Cookie header to later requests.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Hero.Network
{
    public class CookieStore : ICookieStore
	{
		const string READ_COOKIE = "SET-COOKIE";
		const string WRITE_COOKIE = "COOKIE";
		const string SEMI_COLUM = "; ";
        private string store;

		public CookieStore(){
			store = string.Empty;
		}
		#region ICookieStore

		public void ReadCookies (WWW response)
		{
			string value = null;
		
		//headers gets renewd on each WWW request, and is only available AFTER WWW request
			if(response.isDone 
				&& response.responseHeaders != null 
				&& response.responseHeaders.TryGetValue(READ_COOKIE, out value)
				&& value != null){

				// Several Set-Cookie values arrive joined by newlines. Each non-empty line is cut
				// at the first "; " to drop its attributes, so "a=1; Path=/\nb=2; HttpOnly" is
				// stored as "a=1; b=2".
				string[] delimitedresult = value
					.Split(new char[]{'\n'});

				// A response that carries the header replaces the stored cookies rather than
				// merging with them. A response without it leaves the previous cookies in place.
				store = string.Empty;
				StringBuilder delimited = new StringBuilder();
				for (int i = 0; i < delimitedresult.Length; i++) {
					var current = delimitedresult [i];
					if (!string.IsNullOrEmpty (current)) {
						var newcookiestring = current.Split ( 
							new string[]{SEMI_COLUM},
							StringSplitOptions.RemoveEmptyEntries
						)[0];

						if (delimited.Length == 0) {
							delimited.Append (newcookiestring);
						} else {
							delimited.Append (SEMI_COLUM);
							delimited.Append (newcookiestring);
						}
					}
				}
			
				store = delimited.ToString ();
				delimited = null;

	
			}
			
	   }
		
		public void AddCookies (ref Dictionary<string, string> request)
		{
			if (!string.IsNullOrEmpty (store)) {
				// Dictionary.Add throws if the request already has a "COOKIE" key.
				request.Add (WRITE_COOKIE, store);
			}
		}

		#endregion
	}
}
