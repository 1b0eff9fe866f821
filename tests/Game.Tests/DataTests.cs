/*
 * Loads the shipped tables through DataFromJsonImporter and checks their cross-references,
 * Localization coverage and lookups. It then feeds small hand-written JSON rows to single tables
 * to pin down parsing rules. Tables are bare ScriptableObjects made by Table<T>. ParseRawManual
 * fills dataList, and InitData or InitMap then builds the index. Duplicate ids parse without
 * complaint and throw only in that second call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EvroLio.Utils;
using UnityEngine;
using Xunit;

public class DataTests
{
	public DataTests() { Engine.Reset(); }

	static T Table<T>() where T : ScriptableObject { return ScriptableObject.CreateInstance<T>(); }

	/// <summary>
	/// One poison-ring row in which only id and radius vary; every other field is 1.
	/// </summary>
	static string Ring(int id, int radius)
	{
		return "{\"id\":" + id + ",\"motionlessTime\":1,\"mobileTime\":1,\"hurtTime\":1,\"hurtValue\":1,\"radius\":" + radius + "}";
	}

	[Fact]
	public void RealFilesLoadThroughTheImporterBeforeAwakeAndAgreeWithEachOther()
	{
		GameObject go = new GameObject("DataManager");
		// The object stays inactive while the importer fills the tables, so DataManager's Awake
		// runs on activation with the data already in place.
		go.SetActive(false);
		DataManager dm = go.AddComponent<DataManager>();
		DataFromJsonImporter.FillTables(dm, Engine.AssetsRoot);
		go.SetActive(true);
		Assert.Same(dm, DataManager.Instance);

		ItemData handgun = dm.itemDataList.GetData("handgun");
		Assert.Equal(EnumItemType.Skill, handgun.type);
		// handgun's var1 is the id of its skill row.
		SkillInfoData skill = dm.skillInfoList.GetData(handgun.var1);
		Assert.Equal("handgun", skill.itemId);
		Assert.Equal(EnumRoleAction.ATK_PISTOL, skill.action);
		Assert.Equal(300, dm.poisonRingInfoList.GetPoisonRingInfoById(1).radius);
		Assert.Equal(100, dm.CurGlobalConfig.getConfig("hp"));
		Assert.Equal(0.6f, (float)dm.CurGlobalConfig.getConfig("moveSpeed_water"));
		Assert.Equal("IDS_DES_NAME_REPETITION", Utils.GetErrorIDS(1004));
		Assert.Equal(500, dm.rankAwardList.GetAwardNum(1, 1));
		Assert.Equal(0, dm.rankRewardList.GetAwardNum(1, 0));
		Assert.Equal(100, dm.playerLevelDataList.GetData(1).expMax);

		// Every id the code or the other tables name resolves; skill items point at their own skill.
		Dictionary<string, ItemData> items = dm.itemDataList.itemDict;
		IEnumerable<string> named = "fist,roll,potion_hp_1,armor_1,armor_2,armor_3".Split(',')
			.Concat(((string)dm.CurGlobalConfig.getConfig("item")).Split(','))
			.Concat(dm.itemRefreshGroupList.itemRefreshGroupDict.Values.SelectMany(g => g.item))
			.Concat(dm.shopInfoDataList.dataList.Select(s => s.itemID));
		// Each failure carries the missing id as its message.
		foreach (string id in named) Assert.True(items.ContainsKey(id), id);
		foreach (ItemData item in items.Values.Where(i => i.type == EnumItemType.Skill))
			Assert.Equal(item.id, dm.skillInfoList.GetData(item.var1).itemId);
		foreach (int id in new[] { 2000, 3000, 3001, 3002, 3003, 6000 }) Assert.NotNull(dm.skillInfoList.GetData(id));
		Assert.Equal("uzi", dm.skillInfoList.GetData(3002).itemId);
		foreach (ShopInfoData s in dm.shopInfoDataList.dataList)
			Assert.True(items[s.itemID].var1 >= 1 && items[s.itemID].var2.StartsWith("Prefabs/Role/"), s.itemID);
		foreach (ItemRefreshIdData r in dm.itemRefreshIdList.itemRefreshIdDict.Values)
			foreach (string g in r.group) Assert.True(g == "empty" || dm.itemRefreshGroupList.itemRefreshGroupDict.ContainsKey(g), g);
		// Rings shrink: each id's radius is larger than the next id's, from 1 up to MaxRing.
		for (int ring = 1; ring < dm.poisonRingInfoList.MaxRing; ring++)
			Assert.True(dm.poisonRingInfoList.GetPoisonRingInfoById(ring).radius > dm.poisonRingInfoList.GetPoisonRingInfoById(ring + 1).radius);
		Assert.True(dm.robotNameList.dataList.Select(r => r.name).Distinct().Count() >= 10);
		// A generated nickname must pass the same check as a typed one.
		Assert.True(Utils.ValidateNewplayerName(dm.nickNameDataList.GetNickName()));
		Assert.NotEmpty(dm.GetRandomNickName());

		// Every IDS key of the code and every name the data shows has a Localization row.
		string src = Path.Combine(Path.GetDirectoryName(Engine.AssetsRoot), "src");
		// src sits beside the assets root, and every quoted IDS_ literal in its .cs files counts
		// as a key.
		IEnumerable<string> keys = Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories)
			.SelectMany(f => Regex.Matches(File.ReadAllText(f), "\"(IDS_\\w+)\"").Select(m => m.Groups[1].Value))
			.Concat(items.Values.Select(i => i.name))
			.Concat(dm.skillInfoList.dataList.Select(s => s.name))
			.Concat(dm.errorDefineList.dataList.Select(e => e.ids));
		// A key whose lookup gives back the key itself counts as missing a row.
		foreach (string key in keys) Assert.NotEqual(key, Localization.Get(key));
		Localization.language = "English";
		Assert.Equal("A killed B with Fist", string.Format(Localization.Get("IDS_DES_KILL_REMINDER"), "A", "B", Localization.Get("IDS_NAME_FIST")));
	}

	[Fact]
	public void DuplicateIdsThrowWhenTheTablesAreIndexed()
	{
		ItemDataList items = Table<ItemDataList>();
		string fist = "{\"itemId\":\"fist\",\"type\":1,\"stack\":1,\"var1\":1000,\"var2\":\"-1\",\"var3\":0}";
		// Two identical rows parse without error; the ArgumentException comes only from InitData,
		// as with adding a duplicate key to a Dictionary.
		items.ParseRawManual("[" + fist + "," + fist + "]");
		Assert.Throws<ArgumentException>(() => items.InitData());

		GlobalConfig config = Table<GlobalConfig>();
		config.ParseRawManual("[{\"name\":\"hp\",\"type\":\"int\"},{\"name\":\"hp\",\"type\":\"int\"}]");
		Assert.Throws<ArgumentException>(() => config.InitMap());

		ItemRefreshGroupList groups = Table<ItemRefreshGroupList>();
		groups.ParseRawManual("[{\"groupId\":\"a\",\"size\":0},{\"groupId\":\"a\",\"size\":0}]");
		Assert.Throws<ArgumentException>(() => groups.InitData());

		ItemRefreshIdList ids = Table<ItemRefreshIdList>();
		ids.ParseRawManual("[{\"id\":1,\"size\":0},{\"id\":1,\"size\":0}]");
		Assert.Throws<ArgumentException>(() => ids.InitData());
	}

	[Fact]
	public void RefreshRowsReadSizeEntriesAndThrowOnAMissingWeight()
	{
		ItemRefreshGroupList groups = Table<ItemRefreshGroupList>();
		// size sets how many numbered item/weight pairs are read. Group b has three pairs, but
		// size 2 keeps x and y only, and size 0 gives empty arrays.
		groups.ParseRawManual("[{\"groupId\":\"a\",\"size\":0},{\"groupId\":\"b\",\"size\":2,\"item1\":\"x\",\"weight1\":3,\"item2\":\"y\",\"weight2\":7,\"item3\":\"z\",\"weight3\":1}]");
		Assert.Empty(groups.dataList[0].item);
		Assert.Empty(groups.dataList[0].weight);
		Assert.Equal(new[] { "x", "y" }, groups.dataList[1].item);
		Assert.Equal(new[] { 3, 7 }, groups.dataList[1].weight);
		// A weightN missing within size throws NullReferenceException during parsing itself.
		Assert.Throws<NullReferenceException>(() => groups.ParseRawManual("[{\"groupId\":\"c\",\"size\":2,\"item1\":\"x\",\"weight1\":3,\"item2\":\"y\"}]"));

		ItemRefreshIdList ids = Table<ItemRefreshIdList>();
		// id is read as an EnumRefreshID, and group/weight pairs follow the same size rule as
		// above.
		ids.ParseRawManual("[{\"id\":2,\"size\":0},{\"id\":5,\"size\":1,\"group1\":\"b\",\"weight1\":4}]");
		Assert.Empty(ids.dataList[0].group);
		Assert.Empty(ids.dataList[0].weight);
		Assert.Equal((EnumRefreshID)5, ids.dataList[1].id);
		Assert.Equal(new[] { "b" }, ids.dataList[1].group);
		Assert.Throws<NullReferenceException>(() => ids.ParseRawManual("[{\"id\":1,\"size\":1,\"group1\":\"b\"}]"));
	}

	[Fact]
	public void GetConfigAnswersByTypeAndThrowsOnAnUnknownName()
	{
		GlobalConfig config = Table<GlobalConfig>();
		// Only the field named by type is returned. i gives int 7, not "s", and x gives 0.5f, not
		// 3. boolValue 1 is true and 2 is false. The type "long" gives null.
		config.ParseRawManual("[{\"name\":\"i\",\"type\":\"int\",\"intValue\":7,\"stringValue\":\"s\"},{\"name\":\"s\",\"type\":\"string\",\"intValue\":7,\"stringValue\":\"a,b\"},"
			+ "{\"name\":\"t\",\"type\":\"bool\",\"boolValue\":1},{\"name\":\"f\",\"type\":\"bool\",\"boolValue\":2},{\"name\":\"x\",\"type\":\"float\",\"floatValue\":0.5,\"intValue\":3},{\"name\":\"o\",\"type\":\"long\",\"intValue\":3}]");
		config.InitMap();
		Assert.Equal(7, config.getConfig("i"));
		Assert.Equal("a,b", config.getConfig("s"));
		Assert.Equal(true, config.getConfig("t"));
		Assert.Equal(false, config.getConfig("f"));
		Assert.Equal(0.5f, config.getConfig("x"));
		Assert.Null(config.getConfig("o"));
		Assert.True(config.HasConfigDefine("i"));
		Assert.False(config.HasConfigDefine("nope"));

		List<string> errors = new List<string>();
		Application.LogCallback hook = (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
		Application.logMessageReceived += hook;
		try {
			// An unknown name logs an error whose text is exactly the name, then throws
			// KeyNotFoundException.
			Assert.Throws<KeyNotFoundException>(() => config.getConfig("nope"));
		} finally {
			Application.logMessageReceived -= hook;
		}
		Assert.Contains("nope", errors);
	}

	[Fact]
	public void LevelAndRingLookupsReturnNullWhenMissingAndRingsCountEntries()
	{
		PlayerLevelDataList levels = Table<PlayerLevelDataList>();
		// exp is read into expMax, and a missing id gives null.
		levels.ParseRawManual("[{\"id\":1,\"exp\":100},{\"id\":2,\"exp\":250}]");
		levels.InitData();
		Assert.Equal(250, levels.GetData(2).expMax);
		Assert.Null(levels.GetData(3));

		PoisonRingInfoList rings = Table<PoisonRingInfoList>();
		// The lookup returns the first row with the id, so id 3 gives 40, not 20. The absent id 2
		// gives null, and three rows give MaxRing 3.
		rings.ParseRawManual("[" + Ring(1, 90) + "," + Ring(3, 40) + "," + Ring(3, 20) + "]");
		Assert.Equal(40, rings.GetPoisonRingInfoById(3).radius);
		Assert.Null(rings.GetPoisonRingInfoById(2));
		Assert.Equal(3, rings.MaxRing);
	}
}
