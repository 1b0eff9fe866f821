// Stand-in for the Unity Ads helper (ads SDK): stores the game id; a shown ad ends at once and calls its finish callback.
using System;
using UnityEngine;

public class UnityAdsHelper {
	public static readonly UnityAdsHelper instance = new UnityAdsHelper();
	public string gameId;

	public void InitADData(string id) {
		gameId = id;
	}

	public static void ShowAd(string zoneId, Action handleFinished) {
		Debug.Log("[UnityAds] ad " + (zoneId ?? "default") + " shown and finished");
		if (handleFinished != null) handleFinished();
	}
}
