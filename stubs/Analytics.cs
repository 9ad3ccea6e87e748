// Stand-in for the analytics service (not rebuilt): its events are only logged.
using UnityEngine;

namespace GA
{
	public static class API
	{
		public static class Design
		{
			public static void NewEvent(string eventName) { Debug.Log("Analytics event: " + eventName); }
		}
	}
}

public class Analytics : MonoBehaviour
{
	public void HeatMapPlayerFail(Vector3 position) { Debug.Log("Analytics heat map: player failed at " + position); }
}
