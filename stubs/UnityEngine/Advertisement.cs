// Stands in for Unity's Advertisements service: no ad is fetched or shown, a line says one would be.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Finished, Skipped, Failed }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isSupported;
		public static bool allowPrecache;
		private static bool initialized;

		public static void Initialize(string gameId, bool testMode) { initialized = true; }

		public static bool isReady() { return initialized; }

		public static void Show(string zoneId, ShowOptions options)
		{
			Console.WriteLine("ad shown");
			if (options.resultCallback != null) options.resultCallback(ShowResult.Finished);
		}
	}
}
