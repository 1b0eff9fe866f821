// Stand-in for the analytics wrapper over Umeng (analytics SDK): logs each event through Debug.Log.
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsWrapper {
	public static readonly AnalyticsWrapper Instance = new AnalyticsWrapper();

	public void LogEvent(string eventId, bool flag) {
		Debug.Log("[Analytics] event " + eventId + " " + flag);
	}

	public void LogEvent(string eventId, Dictionary<string, object> attributes) {
		List<string> list = new List<string>();
		foreach (KeyValuePair<string, object> kv in attributes) list.Add(kv.Key + "=" + kv.Value);
		Debug.Log("[Analytics] event " + eventId + " {" + string.Join(", ", list) + "}");
	}

	public void OpenPage(string page) {
		Debug.Log("[Analytics] page begin " + page);
	}

	public void ClosePage(string page) {
		Debug.Log("[Analytics] page end " + page);
	}

	// isCoin: a bonus of coins; else a bonus of amount items at price each.
	public void GetItem(bool isCoin, double coin, string item, int amount, double price, Umeng.GA.BonusSource source) {
		Debug.Log("[Analytics] bonus " + (isCoin ? "coin " + coin : "item " + item + " x" + amount + " at " + price) + " from " + source);
	}

	public void UseItem(string item, int amount, double price) {
		Debug.Log("[Analytics] use item " + item + " x" + amount + " at " + price);
	}
}
