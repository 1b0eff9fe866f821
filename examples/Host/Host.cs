// The start: does the engine's part (scene builders, prefabs, frames) and reads typed commands, one a line.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Host
{
	public const float Frame = 1 / 30f;
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static TimeSpan next;
	readonly TextWriter output;

	public Host(TextWriter output) { this.output = output; }

	public static void Main(string[] args)
	{
		var host = new Host(Console.Out);
		// PlayerPrefs outlive a run, as on a device: the account uid, the intro's flag, the store's ad cooldown
		PlayerPrefs.Open(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "battle-royale-host", "PlayerPrefs.json"));
		host.Start(args.Length > 0 ? args[0] : "Splash");
		// as in an engine, the frames go on in real time while the host waits for a command
		var commands = new BlockingCollection<string>();
		new Thread(() =>
		{
			string read;
			while ((read = Console.ReadLine()) != null) commands.Add(read);
			commands.CompleteAdding();
		}) { IsBackground = true }.Start();
		string line;
		while (!commands.IsCompleted)
			if (commands.TryTake(out line, Due)) { if (!host.Run(line)) break; }
			else Tick();
	}

	// how long until the next frame is due in real time
	static TimeSpan Due { get { TimeSpan due = next - clock.Elapsed; return due > TimeSpan.Zero ? due : TimeSpan.Zero; } }

	// steps one frame when it is due, 30 a second of real time
	static void Tick()
	{
		Thread.Sleep(Due);
		next = clock.Elapsed + TimeSpan.FromSeconds(Frame);
		Engine.Step(Frame);
	}

	public void Start(string scene)
	{
		output.WriteLine("assets: " + Engine.AssetsRoot);
		Scenes.Register();
		SceneManager.LoadScene(scene);
		Engine.Step(Frame);
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Engine.Step(Frame);
	}

	// runs one command; false once the host should stop
	public bool Run(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		string arg = words.Length > 1 ? words[1] : null;
		switch (words[0])
		{
			case "quit": return false;
			case "frames": Frames(int.Parse(arg)); break;
			case "wait": for (TimeSpan end = clock.Elapsed + TimeSpan.FromSeconds(Number(arg)); clock.Elapsed < end; ) Tick(); break;
			case "click": Click(Find(arg)); break;
			case "type": Find(arg).GetComponent<InputField>().text = words.Length > 2 ? words[2] : ""; break;
			case "stick":
				string[] v = words[2].Split(' ');
				Stick(Find(arg).GetComponent<Joystick>(), new Vector2(Number(v[0]), Number(v[1])), Number(v[2]));
				break;
			case "show":
				foreach (Transform t in arg == null ? Roots() : new[] { Find(arg).transform }) Show(t, 0);
				break;
			default: output.WriteLine("unknown command: " + words[0]); break;
		}
		return true;
	}

	static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

	public static GameObject Find(string path)
	{
		// #K picks the K-th child (from 0) of the found object's parent, for rows of one name; a /path after it goes on down
		string[] at = path.Trim('/').Split('#');
		GameObject go = GameObject.Find("/" + at[0]);
		if (go != null && at.Length > 1)
		{
			string[] k = at[1].Split(new[] { '/' }, 2);
			Transform t = go.transform.parent.GetChild(int.Parse(k[0]));
			if (k.Length > 1) t = t.Find(k[1]);
			go = t == null ? null : t.gameObject;
		}
		if (go == null) throw new ArgumentException("no active object at " + path);
		return go;
	}

	static Transform[] Roots()
	{
		return Array.FindAll(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.parent == null);
	}

	public static void Click(GameObject go)
	{
		var listener = go.GetComponent<UIEventListener>();
		if (listener != null && listener.onClick != null) listener.onClick(go);
		else
		{
			var button = go.GetComponent<Button>();
			if (button == null) throw new ArgumentException(go.name + " has no click handler");
			if (button.interactable) button.onClick.Invoke();
		}
		Engine.Step(Frame);
	}

	// holds a touch on the joystick, pushed by axis (x, y) of its radius, for the given seconds, then lets go
	public static void Stick(Joystick stick, Vector2 axis, float seconds)
	{
		Vector2 centre = stick.transform.position;
		Input.SetTouch(new Touch { fingerId = 9, position = centre, phase = TouchPhase.Began });
		Engine.Step(Frame);
		for (float t = 0; t < seconds; t += Frame)
		{
			Input.SetTouch(new Touch { fingerId = 9, position = centre + axis * stick.radius, phase = TouchPhase.Moved });
			Engine.Step(Frame);
		}
		Input.SetTouch(new Touch { fingerId = 9, position = centre + axis * stick.radius, phase = TouchPhase.Ended });
		Engine.Step(Frame);
		Input.ClearTouches();
		Engine.Step(Frame);
	}

	void Show(Transform t, int depth)
	{
		if (!t.gameObject.activeSelf) return;
		string line = new string(' ', depth * 2) + t.name;
		var label = t.GetComponent<UILabel>();
		if (label != null) line += " \"" + label.text + "\"";
		var text = t.GetComponent<Text>();
		if (text != null) line += " \"" + text.text + "\"";
		var field = t.GetComponent<InputField>();
		if (field != null) line += " [" + field.text + "]";
		output.WriteLine(line);
		foreach (Transform child in t) Show(child, depth + 1);
	}
}
