using System;
using System.Collections.Generic;
using Tutorial.Configuration;

namespace Tutorial
{
	/// <summary>
	/// Makes the tutorial batch configurations that the game configuration lists, each from its class name and with its
	/// priority. The class is looked up among the batch configuration classes by its name (or its full name).
	/// </summary>
	public static class TutorialConfiguration
	{
		public static IEnumerable<ATutorialBatchConfig> GetTutorials(ParsedTutorialConfig[] tutorials)
		{
			var configs = new List<ATutorialBatchConfig>();
			foreach (ParsedTutorialConfig tutorial in tutorials) {
				Type type = FindConfigClass(tutorial.className);
				if (type == null) {
					// An unknown class name is logged and skipped, and the other configurations
					// are still made.
					DebugLog.Warning("Tutorial configuration class not found: {0}", tutorial.className);
					continue;
				}
				// The class needs a constructor taking the priority as its only argument.
				// Otherwise CreateInstance throws and the whole list is lost.
				configs.Add((ATutorialBatchConfig)Activator.CreateInstance(type, tutorial.priority));
			}
			return configs;
		}

		private static Type FindConfigClass(string className)
		{
			foreach (Type type in typeof(ATutorialBatchConfig).Assembly.GetTypes()) {
				// The first match in assembly type order wins, so two classes with the same short
				// name resolve to only one of them.
				if (type.IsSubclassOf(typeof(ATutorialBatchConfig)) && !type.IsAbstract && (type.Name == className || type.FullName == className))
					return type;
			}
			return null;
		}
	}
}
