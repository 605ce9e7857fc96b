/*
 * Collects one login attempt's outcome before sending it as one login call. Provider and previous
 * id are fixed at construction, and result and conflict are filled in by the update calls.
 */
using System.Collections.Generic;
using Alsanor.Services.Identity;
using Alsanor.Tracking;

namespace Hero.Tracking
{
	public class TrackLoginData
	{
		public const string LOGIN = "login";

		private string previousIdentity;
		private string provider;
		private string result = string.Empty;
		private string conflict = string.Empty;

		public TrackLoginData(string previousIdentity, string provider)
		{
			// Nulls become empty strings, so every value sent is a string.
			this.previousIdentity = previousIdentity ?? string.Empty;
			this.provider = provider ?? string.Empty;
		}

		public void UpdateWithLogout()
		{
			// Result is a single slot, so whichever of the logout or identity-result updates runs
			// last wins.
			result = "logout";
		}

		public void UpdateWithConflict(IdentityConflict identityConflict)
		{
			// Sends the conflict type's name; conflict stays empty if no conflict was reported.
			conflict = identityConflict.ConflictType.ToString();
		}

		public void UpdateWithIdentityResult(IdentityResult identityResult)
		{
			result = identityResult.ToString();
		}

		public void send()
		{
			var data = new Dictionary<string, object>();

			data.Add("provider", provider);
			data.Add("prev_id", previousIdentity);
			data.Add("result", result);
			data.Add("conflict", conflict);

			Alsanor.Tracking.Tracking.Track(LOGIN, data);
		}
	}
}
