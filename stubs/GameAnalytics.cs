// Stand-in for the GameAnalytics SDK: each event is kept in a list that tests read, and printed.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
	public class GA_Progression
	{
		public enum GAProgressionStatus
		{
			GAProgressionStatusStart,
			GAProgressionStatusComplete
		}
	}

	public class GA_Error
	{
		public enum GAErrorSeverity
		{
			/// <summary>
			/// Only Info is defined here; the SDK's severity enum also has levels such as Warning
			/// and Error.
			/// </summary>
			GAErrorSeverityInfo
		}
	}

	public static class GameAnalytics
	{
		public static List<string> events = new List<string> ();

		static void Add (params object[] e)
		{
			events.Add (string.Join (" ", e));
			Debug.Log ("event " + events [events.Count - 1]);
		}

		public static void NewDesignEvent (string eventName)
		{
			Add ("design", eventName);
		}

		public static void NewDesignEvent (string eventName, float eventValue)
		{
			Add ("design", eventName, eventValue);
		}

		public static void NewProgressionEvent (GA_Progression.GAProgressionStatus progressionStatus, string progression01, string progression02)
		{
			Add ("progression", progressionStatus, progression01, progression02);
		}

		public static void NewBusinessEventGooglePlay (string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
		{
			Add ("business", currency, amount, itemType, itemId, cartType, receipt, signature);
		}

		public static void NewErrorEvent (GA_Error.GAErrorSeverity severity, string message)
		{
			Add ("error", severity, message);
		}
	}
}
