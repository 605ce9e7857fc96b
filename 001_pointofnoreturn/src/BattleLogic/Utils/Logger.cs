/*
 * Writes any object to the console using its string form.
 */
using System;

namespace BattleLogic.Utils
{
	public class Logger
	{
		public Logger ()
		{

		}

		public static void Log(object obj)
		{
			Console.WriteLine(obj);
		}
	}
}
