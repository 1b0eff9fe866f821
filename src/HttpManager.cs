// Requests to the account web server at serverUrl.
using System;
using System.Collections;
using UnityEngine;

public class HttpManager : Singleton<HttpManager> {
	public string serverUrl;

	// GETs serverUrl + query and calls back with the reply text, or null on error.
	public void Request(string query, Action<string> callback) {
		StartCoroutine(DoRequest(serverUrl + query, callback));
	}

	private IEnumerator DoRequest(string url, Action<string> callback) {
		WWW www = new WWW(url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error)) {
			Debug.LogError("[Http] " + url + ": " + www.error);
			callback(null);
		} else {
			callback(www.text);
		}
	}
}
