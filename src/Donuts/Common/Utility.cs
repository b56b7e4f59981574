using System;

namespace Donuts.Common
{
	public static class Utility
	{
		/// <summary>
		/// The current time in whole seconds since 1970-01-01 UTC, the unit the server's times use.
		/// </summary>
		public static long GetUnixTime()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		/// <summary>
		/// The app's version ("1.2.0"), as the build names it.
		/// </summary>
		public static string GetVersionString()
		{
			return UnityEngine.Application.version;
		}
	}
}
