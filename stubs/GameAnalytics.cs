// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK; an analytics service, not rebuilt):
// Initialize marks it initialised and logs.
using System;
using UnityEngine;

namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		static bool initialized;

		public static void Initialize()
		{
			Debug.Log(initialized ? "[GameAnalytics] already initialised" : "[GameAnalytics] initialised");
			initialized = true;
		}

		internal static void Reset()
		{
			initialized = false;
		}
	}
}
