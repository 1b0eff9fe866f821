// Host builder of the GameLaunch scene: ServerManager, the DebugManager, and under the GameLauncher the managers kept across scene loads.
using UnityEngine;

public static partial class Scenes
{
	// a named object under parent (a root when null), inactive when asked so components wait for activation
	public static GameObject Node(string name, GameObject parent = null, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go;
	}

	static void RegisterGameLaunch()
	{
		Engine.RegisterScene("GameLaunch", () =>
		{
			Node("ServerManager").AddComponent<ServerManager>();
			var launcher = Node("GameLauncher");
			launcher.AddComponent<GameLauncher>();
			Object.DontDestroyOnLoad(launcher);
			var data = Node("DataManager", launcher, false);
			EvroLio.Utils.DataFromJsonImporter.FillTables(data.AddComponent<DataManager>(), Engine.AssetsRoot);
			data.SetActive(true);
			Node("GameLogicManager", launcher).AddComponent<GameLogicManager>();
			Node("MessageCenter", launcher).AddComponent<MessageCenter>();
			Node("HttpManager", launcher).AddComponent<HttpManager>();
			Node("TimerManager", launcher).AddComponent<TimerManager>();
			var sound = Node("SoundManager", launcher).AddComponent<SoundManager>();
			sound.bgAudioSource = Node("BGM", sound.gameObject).AddComponent<AudioSource>();
			sound.sfxAudioSource = Node("SFX", sound.gameObject).AddComponent<AudioSource>();
			sound.sfxAudioPlayerRunSource = Node("Run", sound.gameObject).AddComponent<AudioSource>();
			sound.bgAudioSource.loop = sound.sfxAudioPlayerRunSource.loop = true; // music and the run step loop until stopped
			var box = Node("UIMessageBox", launcher).AddComponent<UIMessageBox>();
			box.loading = Node("Loading", box.gameObject, false);
			box.prompt = Node("Prompt", box.gameObject, false);
			box.prompt.AddComponent<TweenScale>();
			box.prompt.AddComponent<TweenPosition>();
			Node("Label", box.prompt).AddComponent<UILabel>();
			box.promptWithOK = Node("PromptWithOK", box.gameObject, false);
			Node("Label", box.promptWithOK).AddComponent<UILabel>();
			UIEventListener.Get(Node("OK", box.promptWithOK)).onClick = go => box.ClickOK();
			// one for the whole run, a root it keeps itself: PreBoot's clearing of the launcher leaves it
			if (Singleton<DebugManager>.Instance == null) Node("DebugManager").AddComponent<DebugManager>();
		});
	}
}
