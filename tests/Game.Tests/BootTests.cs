/*
 * Boots the game against a local web server and game server and checks each step of startup. The
 * steps are Splash to PreBoot, PreBoot to GameLaunch, the server post read in GameLaunch, Login
 * with its notice, role choice and reconnect, forced update, and the fallback to PreBoot on a bad
 * post. The post folder and the web server are static, so all tests of the class share them. Each
 * test gets an engine reset and its own game server on a free port, started in the constructor and
 * stopped in Dispose. The constructor writes a post for tag "test", which a test may overwrite
 * with Post before it starts a scene.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BootTests : IDisposable
{
	static readonly string www = Path.Combine(Path.GetTempPath(), "www" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// Port 0 goes in, and the returned value is used as the port in every URL built below, so it
	/// is the port actually bound.
	/// </summary>
	static readonly int web = GameServer.WebServer.Start(0, www);
	/// <summary>
	/// This test's game server port, used again when the reconnect test restarts the server on the
	/// same port.
	/// </summary>
	readonly int game;

	public BootTests()
	{
		// The engine and DebugManager's log buffer are cleared before this test's server and the
		// ServerManager statics are set.
		Reset();
		game = GameServer.Server.Start(0);
		ServerManager.s_web_root = "http://127.0.0.1:" + web;
		ServerManager.s_serverpost_tag = "test";
		// Both start off, so the ServerPost tests see only what the post itself sets.
		ServerManager.s_needForceUpdate = ServerManager.showNotice = false;
		// An unedited post is written so that tag "test" finds a file even in tests that never
		// call Post.
		Post(p => { });
	}

	public void Dispose()
	{
		SocketManager.Instance.Close();
		GameServer.Server.Stop();
	}

	// the shipped server post pointed at this test's servers, changed by edit, as the web server's file for tag "test"
	void Post(Action<JsonNode> edit)
	{
		string shipped = File.ReadAllText(Path.Combine(Engine.AssetsRoot, "../stubs/GameServer/www/android/live/v_dev_local.json"));
		// The shipped post's web and game addresses are rewritten to the ports bound here, so the
		// client reaches this test's servers.
		JsonNode post = JsonNode.Parse(shipped.Replace("127.0.0.1:8000", "127.0.0.1:" + web).Replace("127.0.0.1:9000", "127.0.0.1:" + game));
		edit(post);
		Directory.CreateDirectory(Path.Combine(www, "android/live"));
		// The name follows v_dev_<tag>.json, as the shipped file does for tag "local". Each call
		// overwrites the previous post.
		File.WriteAllText(Path.Combine(www, "android/live/v_dev_test.json"), post.ToJsonString());
	}

	// a DebugManager destroyed by a reset leaves its log buffer closed for the next one
	static void Reset()
	{
		Engine.Reset();
		// FileHandler is a private nested type and m_Instance a private static field, so only
		// reflection reaches them. If either is renamed, GetNestedType or GetField gives null and
		// this line throws NullReferenceException at run time.
		typeof(DebugManager).GetNestedType("FileHandler", BindingFlags.NonPublic).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	static bool At(string scene) { return SceneManager.GetActiveScene().name == scene; }

	// frames (with a little real time each, for the servers' replies) until done, at most the given game seconds
	static bool RunTo(Func<bool> done, float seconds = 10f)
	{
		var clock = Stopwatch.StartNew();
		// Game time t grows by Host.Frame for each step and is capped at seconds. A wall clock of
		// 10 s also caps runs whose done() never turns true. A done() that is already true returns
		// at once with no step.
		for (float t = 0; !done(); t += Host.Frame)
		{
			if (t > seconds || clock.ElapsedMilliseconds > 10000) return false;
			// The short sleep lets the server threads answer between frames.
			Thread.Sleep(2);
			Engine.Step(Host.Frame);
		}
		return true;
	}

	static void Start(string scene)
	{
		// Title_NGUI is registered empty so the game's last load has a target; the tests stop once
		// they reach it.
		Engine.RegisterScene("Title_NGUI", () => { });
		new Host(TextWriter.Null).Start(scene);
	}

	[Fact]
	public void SplashShowsTheLogoForTwoScaledSecondsThenPreBootAndChineseSwapsTheLogo()
	{
		Start("Splash");
		Assert.Equal("Splash", Host.Find("UISplash/Logo").GetComponent<UITexture>().mainTexture.name);
		// The reset between the starts makes the second Splash a fresh load, now in Chinese.
		Reset();
		Application.systemLanguage = SystemLanguage.ChineseSimplified;
		Start("Splash");
		Assert.Equal("Splash_cn", Host.Find("UISplash/Logo").GetComponent<UITexture>().mainTexture.name);
		Assert.True(RunTo(() => At("PreBoot")));
		// Time.time counts from the second start; the upper bound allows for the frame in which
		// the two seconds run out.
		Assert.InRange(Time.time, 2f, 2.15f);
	}

	[Fact]
	public void PreBootReadsTheChannelAndOpJsonSetsTheCgFlagClearsTheOldLauncherAndLoadsGameLaunch()
	{
		var old = new GameObject("GameLauncher").AddComponent<GameLauncher>();
		// A launcher kept across loads; PreBoot must destroy it, which old == null then checks.
		UnityEngine.Object.DontDestroyOnLoad(old);
		Start("PreBoot");
		Assert.True(RunTo(() => At("GameLaunch")));
		Assert.True(old == null);
		Assert.True(U8SDKInterface.Instance.SupportFeature("PlayCGVideo"));
		Assert.Equal("Had", PlayerPrefs.GetString("PlayCGVideo"));
		// PreBoot replaces the "test" tag set in the constructor, so this run reads the shipped
		// post.
		Assert.Equal("local", ServerManager.s_serverpost_tag);
		Assert.StartsWith("http://127.0.0.1:", ServerManager.s_web_root);
	}

	[Fact]
	public void ServerPostSetsTheServersAdsAndNoticeThenLoginShowsTheNoticeWithTheManagersKept()
	{
		Start("GameLaunch");
		// Taken before the load so the test can show the same DataManager is still filled in
		// Login.
		var data = Singleton<DataManager>.Instance;
		Assert.True(RunTo(() => At("Login")));
		Assert.Equal("127.0.0.1", SocketManager.Instance.CurrIP);
		Assert.Equal(game, SocketManager.Instance.CurrPort);
		Assert.Equal("http://127.0.0.1:" + web + "/login", HttpManager.Instance.serverUrl);
		Assert.Equal("local-unity-ads", UnityAdsHelper.instance.gameId);
		Assert.Equal("local-admob", admobdemo.instance.appId);
		Assert.True(ServerManager.s_adIsOpen);
		Assert.False(ServerManager.s_needForceUpdate);
		Assert.True(data != null && data.itemDataList.dataList.Count > 0);
		// One more frame lets Login fill its UI before the notice is read.
		Engine.Step();
		Assert.Equal("Welcome", Host.Find("Login/Notice/Title").GetComponent<Text>().text);
		// SelectRole is a sibling of Notice under Login and stays hidden while the notice shows.
		Assert.False(Host.Find("Login/Notice").transform.parent.Find("SelectRole").gameObject.activeSelf);
	}

	[Fact]
	public void LoginOffersANewAccountARoleThenEntersTheGameAndAnAccountWithARoleEntersAtOnce()
	{
		Start("GameLaunch");
		Assert.True(RunTo(() => At("Login")));
		Engine.Step();
		var p = PlayerData.Instance;
		// Cleared so that the single item checked later must be the one granted on entering the
		// game.
		p.itemDict.Clear();
		Host.Click(Host.Find("Login/Notice/Close"));
		Assert.True(RunTo(() => GameObject.Find("/Login/SelectRole") != null));
		var name = Host.Find("Login/SelectRole/Name").GetComponent<InputField>();
		// The suggested name is one of the nickname table's English prefixes followed by at least
		// one more character.
		Assert.Contains(Singleton<DataManager>.Instance.nickNameDataList.dataList, n => name.text.StartsWith(n.prefixEn) && name.text.Length > n.prefixEn.Length);
		// a name the bad-character rules refuse sends nothing
		Assert.Equal(new[] { false, false, false, false, true }, new[] { "Ann,2", "TheAdmin", "  ", new string('a', 17), new string('a', 16) }.Select(Utils.ValidateNewplayerName));
		// The cases above set the limits: "Ann,2", "TheAdmin", only spaces and 17 characters fail,
		// and 16 characters pass. "a<b" is also refused, so this click sends nothing and the valid
		// name below is the one that enters.
		name.text = "a<b";
		Host.Click(Host.Find("Login/SelectRole/Play"));
		// A random 8-hex-digit suffix after "B" gives a name that is unlikely to be taken already.
		name.text = "B" + Guid.NewGuid().ToString("N").Substring(0, 8);
		Host.Click(Host.Find("Login/SelectRole/Play"));
		Assert.True(RunTo(() => At("Title_NGUI")));
		int role = p.role_mine.roleID;
		var account = GameServer.Accounts.Login(p.uid);
		// The client, the server's account and the stored uid all agree, and a new role starts
		// with 1000 gold.
		Assert.Equal((name.text, name.text, role, 1000, p.uid), (p.nickName, account.nickName, account.role.roleID, p.gold, PlayerPrefs.GetString("uid")));
		var worn = Assert.Single(p.itemDict.Values);
		Assert.Equal(("role_man_1", 1, "role_man_1"), (worn.itemID, worn.itemType, p.role_mine.modelID));

		// the server drops the link: the client opens it again and enters the game anew
		p.itemDict.Clear();
		// Stopping and restarting on the same port drops the client's link. The limit below is 100
		// game seconds, and the 10 s wall clock still holds.
		GameServer.Server.Stop();
		GameServer.Server.Start(game);
		Assert.True(RunTo(() => p.itemDict.ContainsKey("role_man_1"), 100f));

		// A blank role, a closed socket and no notice send a second login through Login. The
		// account now has a role, so the client goes straight to Title_NGUI, and the role and name
		// come back from the server.
		p.role_mine = new ProtoCode.RoleInfo();
		SocketManager.Instance.Close();
		ServerManager.showNotice = false;
		SceneManager.LoadScene("Login");
		Assert.True(RunTo(() => At("Title_NGUI")));
		Assert.Equal((role, name.text), (p.role_mine.roleID, p.nickName));
	}

	[Fact]
	public void ForcedUpdateShowsTheUpdateScreenWhoseButtonOpensTheUrl()
	{
		Post(p => p["ForceUpdate"] = JsonNode.Parse("{\"IsOn\": 1, \"Url\": \"http://127.0.0.1/update\"}"));
		Start("GameLaunch");
		Assert.True(RunTo(() => At("Login")));
		Engine.Step();
		Host.Click(Host.Find("Login/VersionUpdate/Google"));
		Assert.Equal("http://127.0.0.1/update", Application.openedURL);
		// With a forced update, the notice is not shown.
		Assert.Null(GameObject.Find("/Login/Notice"));
	}

	[Fact]
	public void ServerPostWithoutNoticeOrWithAnUnforcedUpdateGoesToLoginWithNeither()
	{
		// Both cases leave the update unforced: IsOn 0, or IsOn 1 with an empty URL.
		foreach (string force in new[] { "{\"IsOn\": 0, \"Url\": \"http://127.0.0.1/update\"}", "{\"IsOn\": 1, \"Url\": \"\"}" })
		{
			Reset();
			Post(p => { p.AsObject().Remove("Notice"); p["ForceUpdate"] = JsonNode.Parse(force); });
			Start("GameLaunch");
			Assert.True(RunTo(() => At("Login")));
			Assert.False(ServerManager.showNotice || ServerManager.s_needForceUpdate);
		}
	}

	[Fact]
	public void BadServerPostsAndHttpErrorsFallBackToPreBoot()
	{
		// The cases are a Chinese system with the Chinese notice removed, a GameServer address
		// with no port, and a tag that has no file, which gives a 404.
		var cases = new (string, Action)[] {
			("Error parsing server post", () => { Application.systemLanguage = SystemLanguage.Chinese; Post(p => p["Notice"].AsObject().Remove("Chinese")); }),
			("Error parsing server post", () => Post(p => p["ServerConfig"]["GameServer"] = "127.0.0.1")),
			("www error: 404", () => ServerManager.s_serverpost_tag = "missing"),
		};
		string errors = "";
		// The hook gathers every log text of a round, and finally removes it so later tests don't
		// feed it.
		Application.LogCallback hook = (text, stack, type) => errors += text;
		Application.logMessageReceived += hook;
		try
		{
			foreach (var (log, bad) in cases)
			{
				Reset();
				errors = "";
				bad();
				Start("GameLaunch");
				Assert.True(RunTo(() => At("PreBoot")));
				Assert.Contains(log, errors);
			}
		}
		finally { Application.logMessageReceived -= hook; }
	}
}
