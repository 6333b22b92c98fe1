/*
 * Writes messages to the engine's log. The message is formatted only when arguments are given, so
 * a message with braces in it and no arguments is written as it is.
 */
using UnityEngine;

namespace Cyvatix.Core
{
	public static class Log
	{
		public static void Info(object message, params object[] args)
		{
			Debug.Log(Format(message, args));
		}

		public static void Warning(object message, params object[] args)
		{
			Debug.LogWarning(Format(message, args));
		}

		public static void Error(object message, params object[] args)
		{
			Debug.LogError(Format(message, args));
		}

		private static string Format(object message, object[] args)
		{
			string text = message == null ? "null" : message.ToString();
			return args == null || args.Length == 0 ? text : string.Format(text, args);
		}
	}
}
