// Stand-in for the U8SDK channel interface (channel SDK): SupportFeature answers from the channel JSON.
using System;
using System.Text.Json;
using UnityEngine;

public class U8SDKInterface {
	static U8SDKInterface instance;
	public static U8SDKInterface Instance { get { return instance ?? (instance = new U8SDKInterface()); } }
	JsonElement channel;

	// The channel JSON is an object whose keys are feature names, e.g. {"PlayCGVideo": true}.
	public void SetChannelInfo(string json) {
		try {
			channel = JsonDocument.Parse(json).RootElement;
		} catch (Exception e) {
			channel = default(JsonElement);
			Debug.LogWarning("[U8SDK] bad channel info: " + e.Message);
		}
	}

	public bool SupportFeature(string feature) {
		JsonElement v;
		if (channel.ValueKind != JsonValueKind.Object || !channel.TryGetProperty(feature, out v)) return false;
		return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0) || (v.ValueKind == JsonValueKind.String && (v.GetString() == "true" || v.GetString() == "1"));
	}

	public void Reset() {
		channel = default(JsonElement);
	}
}
