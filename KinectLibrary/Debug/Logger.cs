using System;

namespace SLA.KinectLibrary.Debug
{
	public static class Logger
	{
		public static event Action<string> ValueReady = delegate { };

		/// <summary>
		/// Hands a "key#value" string to the listeners, on the caller's thread.
		/// </summary>
		public static void Log(string value)
		{
			ValueReady(value);
		}
	}
}
