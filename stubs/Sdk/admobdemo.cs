// Stand-in for the AdMob helper (ads SDK): stores the ad id.
using UnityEngine;

public class admobdemo {
	public static readonly admobdemo instance = new admobdemo();
	public string appId;

	public void InitAdmob(string id) {
		appId = id;
		Debug.Log("[AdMob] init " + id);
	}
}
