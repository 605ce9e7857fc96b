/*
 * Reads cookies from a response and adds the stored ones to a request's dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Hero.Network
{
	public interface ICookieStore
	{
		void ReadCookies (WWW response);

		void AddCookies (ref Dictionary<string, string> request);
	}
}
