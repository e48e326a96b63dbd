// Stand-in for the FiveRocks analytics and placement service: events are kept nowhere and there is
// never placement content.
using System;

namespace FiveRocksUnity
{
	public static class FiveRocks
	{
		public static event Action<string> OnPlacementContentReady;
		public static event Action<string> OnPlacementContentNone;

		public static void TrackEvent(string category, string name) { }
		public static void TrackEvent(string category, string name, string parameter1) { }
		public static void TrackEvent(string category, string name, string parameter1, string parameter2) { }
		public static void SetUserId(string userId) { }

		public static void RequestPlacementContent(string placement)
		{
			if (OnPlacementContentNone != null) OnPlacementContentNone(placement);
		}

		public static bool HasPlacementContent(string placement) { return false; }
		public static void ShowPlacementContent(string placement) { }

		/// <summary>Drops the handlers of an earlier scene.</summary>
		public static void ClearHandlers() { OnPlacementContentReady = null; OnPlacementContentNone = null; }
	}
}
