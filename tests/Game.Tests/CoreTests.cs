/*
 * Checks FCJson.jsonDecode on one object holding each JSON value kind. Objects become Hashtable,
 * arrays ArrayList, whole numbers boxed int, and truncated input gives null.
 */
using System.Collections;
using EvroLio.Utils;
using UnityEngine;
using Xunit;

public class CoreTests
{
	public CoreTests() { Engine.Reset(); }

	[Fact]
	public void FCJsonDecodesObjectsArraysAndIntegersAsInt()
	{
		var data = (Hashtable)FCJson.jsonDecode("{\"id\": 7, \"speed\": 2.5, \"name\": \"a\\\"b\", \"on\": true, \"none\": null, \"list\": [1, -2, {\"k\": \"v\"}]}");
		Assert.Equal(7, data["id"]);
		Assert.Equal(2.5, System.Convert.ToDouble(data["speed"]));
		Assert.Equal("a\"b", data["name"]);
		Assert.Equal(true, data["on"]);
		Assert.Null(data["none"]);
		var list = (ArrayList)data["list"];
		Assert.Equal(new object[] { 1, -2 }, list.GetRange(0, 2).ToArray());
		Assert.Equal("v", ((Hashtable)list[2])["k"]);
		Assert.Null(FCJson.jsonDecode("{\"id\": "));
	}
}
