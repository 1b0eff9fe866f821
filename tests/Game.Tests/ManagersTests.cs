/*
 * Runs the game's manager components in the stub engine. It checks SoundManager's clip cache and
 * run-sound guard, DebugManager's survival across scenes, its error buffer and upload,
 * UGUILocalize, the Gradient mesh effect and the gold change widget. Sound tests point
 * Engine.AssetsRoot at a temporary folder of empty .ogg files made by Sound. Dispose restores the
 * root and deletes that folder. DebugManager's private state is read by reflection through Hid and
 * Log: the FileHandler singleton, its memory stream and the error counter.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ManagersTests : IDisposable
{
	const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
	static readonly Type FileHandler = typeof(DebugManager).GetNestedType("FileHandler", BindingFlags.NonPublic);
	/// <summary>
	/// assets keeps the real root for Dispose, and sounds is a fresh temporary folder for each test
	/// instance.
	/// </summary>
	readonly string assets = Engine.AssetsRoot, sounds = Path.Combine(Path.GetTempPath(), "sounds" + Guid.NewGuid().ToString("N"));

	/// <summary>
	/// English, so the expected strings below are the English rows.
	/// </summary>
	public ManagersTests() { Engine.Reset(); Localization.language = "English"; }

	public void Dispose()
	{
		Engine.AssetsRoot = assets;
		if (Directory.Exists(sounds)) Directory.Delete(sounds, true);
	}

	void Sound(string path)
	{
		Engine.AssetsRoot = sounds;
		Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(sounds, "Resources", path)));
		// The file is empty; the tests only need the path to exist under Resources with .ogg.
		File.WriteAllBytes(Path.Combine(sounds, "Resources", path + ".ogg"), new byte[0]);
	}

	static SoundManager NewSoundManager()
	{
		var go = new GameObject("SoundManager");
		var sm = go.AddComponent<SoundManager>();
		sm.bgAudioSource = go.AddComponent<AudioSource>();
		sm.sfxAudioSource = go.AddComponent<AudioSource>();
		sm.sfxAudioPlayerRunSource = go.AddComponent<AudioSource>();
		// The background and run sources loop; the sfx source does not.
		sm.bgAudioSource.loop = sm.sfxAudioPlayerRunSource.loop = true;
		return sm;
	}

	/// <summary>
	/// Reads a private instance field by name; a wrong name gives a NullReferenceException.
	/// </summary>
	static T Hid<T>(object o, string name) { return (T)o.GetType().GetField(name, Hidden).GetValue(o); }
	/// <summary>
	/// The log buffer is FileHandler's static Instance. LogText decodes its whole memory stream as
	/// UTF-8, and LogSize reads its LogSize property.
	/// </summary>
	static object Log { get { return FileHandler.GetProperty("Instance").GetValue(null); } }
	static string LogText() { return Encoding.UTF8.GetString(Hid<MemoryStream>(Log, "m_memStream").ToArray()); }
	static long LogSize() { return (long)FileHandler.GetProperty("LogSize").GetValue(Log); }

	static DebugManager NewDebugManager()
	{
		var go = new GameObject("DebugManager");
		// FpsCounter is already on the object when DebugManager is added.
		go.AddComponent<FpsCounter>();
		return go.AddComponent<DebugManager>();
	}

	[Fact]
	public void SoundManagerLoadsClipsOnceAndSoundTriggersPlayOnStart()
	{
		Sound("Audio/title");
		Sound("Audio/sfx/getGun");
		var sm = NewSoundManager();
		var bgm = new GameObject("Bgm").AddComponent<SoundTrigger>();
		bgm.audioName = "title";
		var sfx = new GameObject("Sfx").AddComponent<SoundTrigger>();
		sfx.audioName = "getGun";
		sfx.isBgm = false;
		// One frame runs the triggers' Start. The bgm trigger, left at its default, plays on
		// bgAudioSource, and the one with isBgm false plays on sfxAudioSource.
		Engine.Step();
		AudioClip title = sm.bgAudioSource.clip;
		Assert.Equal("title", title.name);
		Assert.True(sm.bgAudioSource.isPlaying);
		Assert.Equal("getGun", sm.sfxAudioSource.clip.name);
		sm.GenerateAndPlayAudioBGM("Audio/title");
		// Asking for the same path again gives the same clip object.
		Assert.Same(title, sm.bgAudioSource.clip);
		sm.PauseAudioBGM();
		Assert.False(sm.bgAudioSource.isPlaying);

		// A missing file gives no clip, and that path still gives none after the file is created.
		sm.GenerateAndPlayAudioSFX("Audio/sfx/late");
		Assert.True(sm.sfxAudioSource.clip == null);
		Sound("Audio/sfx/late");
		sm.GenerateAndPlayAudioSFX("Audio/sfx/late");
		Assert.True(sm.sfxAudioSource.clip == null);
		Assert.False(sm.sfxAudioSource.isPlaying);
	}

	[Fact]
	public void RunSoundIsNotRestartedWhilePlayingAndOnlyStopClearsTheGuard()
	{
		Sound("Audio/sfx/player_run");
		Sound("Audio/sfx/player_run_river");
		var sm = NewSoundManager();
		var run = sm.sfxAudioPlayerRunSource;
		sm.GenerateAndPlayAudioPlayerRunSFX("Audio/sfx/player_run");
		Engine.Step();
		Assert.True(run.isPlaying);
		// While the run sound plays, another path is ignored, so the clip stays player_run.
		sm.GenerateAndPlayAudioPlayerRunSFX("Audio/sfx/player_run_river");
		Assert.Equal("player_run", run.clip.name);
		sm.PauseAudioPlayerRunSFX();
		// After a pause, Play with the same path does not resume the sound.
		sm.PlayAudioPlayerRunSFX("Audio/sfx/player_run");
		Assert.False(run.isPlaying);
		sm.StopAudioPlayerRunSFX();
		// Stop clears the guard, and a second Stop does no harm. After it, Play switches to
		// player_run_river and plays.
		sm.StopAudioPlayerRunSFX();
		sm.PlayAudioPlayerRunSFX("Audio/sfx/player_run_river");
		Assert.Equal("player_run_river", run.clip.name);
		Assert.True(run.isPlaying);
	}

	[Fact]
	public void DebugManagerIsKeptAcrossScenesAndWritesErrorsWithTheirStack()
	{
		var dm = NewDebugManager();
		var other = new GameObject("Other");
		Engine.RegisterScene("Next", () => { });
		SceneManager.LoadScene("Next");
		// 31 steps let the scene load happen and give the counter frames enough to measure close
		// to 30 fps.
		for (int i = 0; i < 31; i++) Engine.Step();
		Assert.True(other == null && dm != null);
		Assert.InRange(dm.fpsCounter.fps, 29f, 31f);
		// A plain Debug.Log adds nothing to the buffer. Errors and exceptions are written with a
		// StackTrace header and tab-indented frames, including this test's method name.
		long empty = LogSize();
		Debug.Log("plain line");
		Assert.Equal(empty, LogSize());
		Debug.LogError("broken");
		Debug.LogException(new InvalidOperationException("thrown"));
		string log = LogText();
		Assert.Contains("broken\nStackTrace(Error):\n\t", log);
		Assert.Contains("thrown\nStackTrace(Exception):\n\t", log);
		Assert.Contains(nameof(DebugManagerIsKeptAcrossScenesAndWritesErrorsWithTheirStack), log);
		Assert.DoesNotContain("plain line", log);
	}

	// a thrown exception's stack is short, unlike the test runner's own
	static void Throw(string message)
	{
		try { throw new InvalidOperationException(message); } catch (Exception e) { Debug.LogException(e); }
	}

	[Fact]
	public void DebugManagerPostsItsLogAfterFiveErrorsOrPast10KBAndKeepsItWhenThePostFails()
	{
		var dm = NewDebugManager();
		TextWriter console = Console.Out;
		var seen = new StringWriter();
		// Synchronized because the web server writes from its own thread. The posted log is
		// checked in this console output.
		Console.SetOut(TextWriter.Synchronized(seen));
		// A second web server on a free port takes the log posts.
		string url = "http://127.0.0.1:" + GameServer.WebServer.Start(0) + "/log";
		try
		{
			ServerManager.s_logServerUrl = url;
			for (int i = 0; i < 4; i++) Throw("error " + i);
			Assert.Equal(4, Hid<int>(dm, "_errorCount"));
			// Four errors count up to 4; the fifth sends the buffer and resets the count to 0.
			Throw("error 4");
			Assert.Equal(0, Hid<int>(dm, "_errorCount"));
			// Steps at most 100 frames until the buffer no longer holds "error 4", as the post
			// completes over later frames.
			for (int i = 0; i < 100 && LogText().Contains("error 4"); i++) Engine.Step();
			string posted = seen.ToString();
			Assert.Contains("[GameServer] client log\nInvalidOperationException: error 0\nStackTrace(Exception):", posted);
			Assert.Contains("error 4", posted);
			Assert.DoesNotContain("error", LogText());
			// a failed post is a warning, and the buffer stays for the next send
			ServerManager.s_logServerUrl = url + "/missing";
			// Against a missing path, five errors still reset the counter, but the buffer keeps
			// "small".
			for (int i = 0; i < 5; i++) Throw("small");
			for (int i = 0; i < 10; i++) Engine.Step();
			Assert.Equal(0, Hid<int>(dm, "_errorCount"));
			Assert.Contains("small", LogText());
			Throw("one");
			// After "one" the count is 1. The 10 KB error then resets it to 0, so the size rule
			// fires before the fifth error.
			Throw(new string('x', 10 * 1024));
			Assert.Equal(0, Hid<int>(dm, "_errorCount"));
		}
		finally
		{
			Console.SetOut(console);
			ServerManager.s_logServerUrl = null;
		}
	}

	[Fact]
	public void UGUILocalizeLocalizesOnStartAndReEnableAndTheRankRowReadsItsValue()
	{
		var dm = new GameObject("DataManager");
		dm.SetActive(false);
		var data = dm.AddComponent<DataManager>();
		foreach (FieldInfo f in typeof(DataManager).GetFields())
			if (typeof(ScriptableObject).IsAssignableFrom(f.FieldType)) f.SetValue(data, ScriptableObject.CreateInstance(f.FieldType));
		dm.SetActive(true);
		var row = new GameObject("PlayerRankInfo").AddComponent<PlayerRankInfo>();
		Text Child(string name) { var t = new GameObject(name).AddComponent<Text>(); t.transform.SetParent(row.transform); return t; }
		row.PlayerRankText = Child("Rank");
		row.PlayerNameText = Child("Name");
		row.PlayerVarText = Child("Var");
		row.PlayerAwardText = Child("Award");
		row.PlayerRankText.text = "IDS_DES_LOADING";
		var loc = row.PlayerRankText.gameObject.AddComponent<UGUILocalize>();
		// On the first step the key is taken from the text IDS_DES_LOADING and replaced by its
		// English row.
		Engine.Step();
		string loading = "Loading...";
		Assert.Equal(loading, row.PlayerRankText.text);
		Assert.Equal(loading, loc._value);
		row.PlayerRankText.text = "7";
		loc.gameObject.SetActive(false);
		// Re-enabling writes the localized value again over the "7" set by hand.
		loc.gameObject.SetActive(true);
		Assert.Equal(loading, row.PlayerRankText.text);

		PlayerData.Instance.nickName = "Kite";
		row.PlayerRankText.text = "";
		// With rank 0 the rank text reads "Loading..." even after being cleared, and the award
		// shows 0. The name comes from PlayerData's nickName.
		row.SetPlayerRankInfo(0, 12, 1);
		Assert.Equal(new[] { loading, "Kite", "12", "0" }, new[] { row.PlayerRankText.text, row.PlayerNameText.text, row.PlayerVarText.text, row.PlayerAwardText.text });
		row.SetPlayerRankInfo(3, 12, 1);
		// A nonzero rank is written as its number.
		Assert.Equal("3", row.PlayerRankText.text);
	}

	[Fact]
	public void UGUILocalizeTakesTheKeyFromTheTextOnlyWhenNoneIsSetAndIgnoresEmptyResults()
	{
		var set = new GameObject("Set").AddComponent<Text>();
		set.text = "IDS_DES_LOADING";
		var setLoc = set.gameObject.AddComponent<UGUILocalize>();
		setLoc.key = "IDS_DES_LOADED";
		var plain = new GameObject("Plain").AddComponent<Text>();
		plain.text = "Plain words";
		var plainLoc = plain.gameObject.AddComponent<UGUILocalize>();
		// A key set on the component wins over the text. With no key set, the text becomes the
		// key, and a key with no row leaves the text as it was.
		Engine.Step();
		string loaded = "Loaded, waiting for other players";
		Assert.Equal(loaded, set.text);
		Assert.Equal("Plain words", plainLoc.key);
		Assert.Equal("Plain words", plain.text);
		setLoc.value = "";
		// An empty or null value leaves the last text unchanged.
		setLoc.value = null;
		Assert.Equal(loaded, set.text);
	}

	/// <summary>
	/// Reads back the colour of vertex i through PopulateUIVertex.
	/// </summary>
	static Color32 At(VertexHelper vh, int i) { var v = new UIVertex(); vh.PopulateUIVertex(ref v, i); return v.color; }

	[Fact]
	public void GradientColoursTheTextMeshWhenTheTextRebuilds()
	{
		var g = new GameObject("Title").AddComponent<Gradient>();
		g.topColor = new Color32(255, 0, 0, 255);
		g.bottomColor = new Color32(0, 0, 255, 255);
		// GetComponent finds a Text, so adding Gradient gave the object one.
		var text = g.GetComponent<Text>();
		text.text = "A\nB";
		VertexHelper vh = text.vertices;
		// "A\nB" gives two quads with the stub's default font size of 14. A spans y 0 to -14 and B
		// spans y -14 to -28. Vertex 4, B's first corner at -28, is the lowest and takes the
		// bottom colour. Vertex 1, A's top at 0, takes the top colour. Vertex 0, at -14, lies
		// halfway and gets (127, 0, 127).
		Assert.Equal(8, vh.currentVertCount);
		Assert.Equal(g.bottomColor, At(vh, 4));
		Assert.Equal(g.topColor, At(vh, 1));
		Assert.Equal(new Color32(127, 0, 127, 255), At(vh, 0));
	}

	[Fact]
	public void GradientRatioRunsFromLowestToHighestYAndEndCentresGiveOneColour()
	{
		var g = new GameObject("Title").AddComponent<Gradient>();
		g.topColor = new Color32(255, 255, 255, 255);
		g.bottomColor = new Color32(0, 0, 0, 255);
		var vh = new VertexHelper();
		foreach (float y in new[] { 25f, 10f, 30f }) vh.AddVert(new UIVertex { position = new Vector3(0, y, 0) });
		g.ModifyMesh(vh);
		// The ratio runs from the lowest y, 10, to the highest, 30. So y 25 is 0.75, giving 191
		// (255 × 0.75 = 191.25 truncated), while 10 gives 0 and 30 gives 255.
		Assert.Equal(new byte[] { 191, 0, 255 }, new[] { At(vh, 0).r, At(vh, 1).r, At(vh, 2).r });
		g.center = 0f;
		// With center at 0 every vertex takes the bottom colour; with center at 1, every vertex
		// takes the top colour.
		g.ModifyMesh(vh);
		Assert.Equal(new byte[] { 0, 0, 0 }, new[] { At(vh, 0).r, At(vh, 1).r, At(vh, 2).r });
		g.center = 1f;
		g.ModifyMesh(vh);
		Assert.Equal(new byte[] { 255, 255, 255 }, new[] { At(vh, 0).r, At(vh, 1).r, At(vh, 2).r });
	}

	static UIPlayerPropChange NewPropChange()
	{
		PlayerData.Instance.role_mine = new ProtoCode.RoleInfo();
		var go = new GameObject("PropChange");
		// The widget is built inactive and activated only once its labels and the disabled
		// TweenAlpha are in place.
		go.SetActive(false);
		var w = go.AddComponent<UIPlayerPropChange>();
		w.propNum = new GameObject("Num").AddComponent<UILabel>();
		w.propChangeNum = new GameObject("Change").AddComponent<UILabel>();
		w.propChangeNum.gameObject.AddComponent<TweenAlpha>().enabled = false;
		w.propNum.transform.SetParent(go.transform);
		w.propChangeNum.transform.SetParent(go.transform);
		go.SetActive(true);
		return w;
	}

	[Fact]
	public void PropChangeShowsSignedGoldChangesAndFadesTheChangeAfterASecond()
	{
		var w = NewPropChange();
		PlayerData.Instance.gold = 120;
		// Setting gold updates both labels at once: 120, and +120 as the change from 0.
		Assert.Equal(("120", "+120"), (w.propNum.text, w.propChangeNum.text));
		for (int i = 0; i < 29; i++) Engine.Step();
		// The change stays fully visible through 29 steps and is faded out by step 46.
		Assert.Equal(1f, w.propChangeNum.alpha);
		for (int i = 0; i < 17; i++) Engine.Step();
		Assert.Equal(0f, w.propChangeNum.alpha);
		w.propNum.text = "";
		// ChangePropOver writes the current gold back into propNum.
		w.ChangePropOver();
		Assert.Equal("120", w.propNum.text);
		// no change shows 0, a loss its own minus
		PlayerData.Instance.gold = 120;
		// The same gold again shows 0, and 115 shows -5 with its own minus, not "+-5".
		Assert.Equal("0", w.propChangeNum.text);
		PlayerData.Instance.gold = 115;
		Assert.Equal(("115", "-5"), (w.propNum.text, w.propChangeNum.text));
	}
}
