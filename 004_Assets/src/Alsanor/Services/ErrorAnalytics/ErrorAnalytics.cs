/*
 * Keeps static user info and a bounded trail of breadcrumbs. Report turns a severity, name,
 * description and data into one log text that ends with the trail. Until Init and UpdateSbsInfo
 * run, reports print an empty game, device and user.
 */
using System.Collections.Generic;

namespace Alsanor.Services.ErrorAnalytics {
	// The error reporting service: who the user is, the trail of breadcrumbs that led to a report,
	// and the reports themselves, written to the engine's log.
	public static class ErrorAnalytics {
		private static readonly LinkedList<string> breadcrumbs = new LinkedList<string>();
		private static int maxBreadcrumbs = 50;
		private static string gameId = string.Empty;
		private static string deviceId = string.Empty;
		private static string userId = string.Empty;

		public static bool isInitialized { get; private set; }

		public static void Init(string sbsGameId, int breadcrumbLimit, bool debug) {
			gameId = sbsGameId;
			maxBreadcrumbs = breadcrumbLimit;
			isInitialized = true;
		}

		public static void UpdateSbsInfo(string device, string user) {
			deviceId = device;
			userId = user;
		}

		public static void UpdateCustomUserId(string user) {
			userId = user;
		}

		public static void AddBreadcrumb(string breadcrumb) {
			breadcrumbs.AddLast(breadcrumb);
			// Oldest breadcrumbs go first: with the limit at 50, the 51st breadcrumb removes the
			// first.
			while (breadcrumbs.Count > maxBreadcrumbs) {
				breadcrumbs.RemoveFirst();
			}
		}

		internal static string Report(string severity, string name, string description, IDictionary<string, object> data) {
			var report = new System.Text.StringBuilder();
			report.AppendFormat("[{0}] {1}: {2} (game {3}, device {4}, user {5})", severity, name, description, gameId, deviceId, userId);
			if (data != null) {
				var meta = new System.Text.StringBuilder();
				foreach (var entry in data) {
					meta.AppendFormat(" {0}={1}", entry.Key, entry.Value);
				}
				// Data whose text grows past Constants.MaxMetaDataSize is replaced as a whole by
				// Constants.MetaKeyOverflowError.
				report.Append(meta.Length > Constants.MaxMetaDataSize ? " " + Constants.MetaKeyOverflowError : meta.ToString());
			}
			foreach (var breadcrumb in breadcrumbs) {
				// Each breadcrumb follows on its own indented line, oldest first.
				report.Append("\n  ").Append(breadcrumb);
			}
			return report.ToString();
		}
	}
}
