// Stand-in for the Lobi rankings SDK and its server: always ready, it keeps each ranking's best score in memory and
// answers SendRanking by sending the callback message to the named GameObject.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Kayac.Lobi.SDK
{
	public static class LobiCoreBridge
	{
		public static bool IsReady() { return true; }
	}

	public static class LobiRankingAPIBridge
	{
		internal static SortedDictionary<string, long> best = new SortedDictionary<string, long>();

		public static void SendRanking(string gameObjectName, string callbackMethodName, string rankingId, long score)
		{
			long old;
			if (!best.TryGetValue(rankingId, out old) || score > old) best[rankingId] = score;
			GameObject.Find(gameObjectName).SendMessage(callbackMethodName, "{\"status\":\"success\"}");
		}
	}

	public static class LobiRankingBridge
	{
		public static void PresentRanking() { Console.WriteLine("Rankings: " + string.Join(", ", LobiRankingAPIBridge.best.Select(r => r.Key + " " + r.Value))); }
	}
}
