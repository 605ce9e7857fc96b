/*
 * Turns each call into an ErrorAnalytics report and writes it to Unity's log as an error or a
 * warning. InfoBreadcrumb logs nothing itself but adds to the trail that later reports carry.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Services.ErrorAnalytics {
	// Reports errors and warnings (with a name, a description and data) to ErrorAnalytics.
	public static class Log {
		public static void Error(string message) {
			Error("Error", message);
		}

		public static void Error(string name, string description, Dictionary<string, object> data = null) {
			UnityEngine.Debug.LogError(ErrorAnalytics.Report("Error", name, description, data));
		}

		public static void Error(Exception exception, string description, Dictionary<string, object> data = null) {
			// The exception's type name becomes the report name: an IOException with the message
			// Disk full, described as Save failed, reports IOException and Save failed: Disk full.
			Error(exception.GetType().Name, description + ": " + exception.Message, data);
		}

		public static void Warning(string message) {
			Warning("Warning", message);
		}

		public static void Warning(string name, string description, Dictionary<string, object> data = null) {
			UnityEngine.Debug.LogWarning(ErrorAnalytics.Report("Warning", name, description, data));
		}

		public static void Warning(Exception exception, string description, Dictionary<string, object> data = null) {
			Warning(exception.GetType().Name, description + ": " + exception.Message, data);
		}

		public static void Fatal(string message) {
			// Fatal goes to the error log with severity Fatal.
			UnityEngine.Debug.LogError(ErrorAnalytics.Report("Fatal", "Fatal", message, null));
		}

		public static void InfoBreadcrumb(string message) {
			ErrorAnalytics.AddBreadcrumb(message);
		}
	}
}
