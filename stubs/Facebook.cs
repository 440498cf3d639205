// Stand-in for the Facebook SDK (Facebook.Unity.FB; an analytics service, not rebuilt): Init marks
// it initialised and calls back; ActivateApp and every log call print the event and its parameters.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public static class FB
	{
		static bool initialized;

		public static bool IsInitialized { get { return initialized; } }

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
		{
			initialized = true;
			Debug.Log("[FB] initialised");
			onInitComplete?.Invoke();
		}

		public static void ActivateApp()
		{
			Debug.Log("[FB] ActivateApp");
		}

		/// <summary>
		/// In this stub the event is only printed to the Unity console, while the SDK sends it to
		/// Facebook's analytics.
		/// </summary>
		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			string s = "[FB] LogAppEvent " + logEvent;
			if (valueToSum.HasValue) s += " valueToSum=" + Text(valueToSum.Value);
			Debug.Log(s + Text(parameters));
		}

		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
			Debug.Log("[FB] LogPurchase " + Text(logPurchase) + " " + currency + Text(parameters));
		}

		static string Text(object value)
		{
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		static string Text(Dictionary<string, object> parameters)
		{
			if (parameters == null) return "";
			string s = "";
			foreach (KeyValuePair<string, object> kv in parameters) s += " " + kv.Key + "=" + Text(kv.Value);
			return s;
		}

		internal static void Reset()
		{
			initialized = false;
		}
	}
}
