using System.Collections;
using EvroLio.RuntimeDataProtection;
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

	[Fact]
	public void AssetDataFillsEachRowByFieldName()
	{
		var robots = ScriptableObject.CreateInstance<RobotNameList>();
		robots.ParseRawManual("[{\"id\": 1, \"name\": \"Kite\"}, {\"id\": 2, \"name\": \"Moss\", \"unknown\": 3}]");
		Assert.Equal(new[] { "Kite", "Moss" }, robots.dataList.ConvertAll(r => r.name));
		Assert.Equal(2, robots.dataList[1].id);
	}

	[Fact]
	public void EncryptIntBehavesAsIntIncludingComparisonsWithConfigValues()
	{
		EncryptInt hp = 80;
		hp += 30;
		hp--;
		Assert.Equal(109, (int)hp);
		Assert.True(hp > (object)100);
		Assert.False(hp < (object)100);
		Assert.True(hp == new EncryptInt(109));
		EncryptFloat coolDown = 0.5f;
		Assert.Equal(2f, (float)(1 / coolDown));
	}
}
