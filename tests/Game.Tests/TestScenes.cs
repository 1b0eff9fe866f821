// Shared test helper: the GameLaunch managers (without the server download) and the player of a room, and an AI match straight into the Map.
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

static class TestScenes
{
	public static GameMain Map(int robots, int seed)
	{
		Managers(1, robots, seed);
		PlayerData.Instance.isAIModel = true;
		SceneManager.LoadScene("Map");
		Engine.Step(Host.Frame);
		return GameMain.Instance;
	}

	// the managers and the player Me of slot 0 in room 7 of players
	public static void Managers(int players, int robots, int seed)
	{
		Scenes.Register();
		SceneManager.LoadScene("GameLaunch");
		Object.DestroyImmediate(GameObject.Find("ServerManager"));
		Engine.Step(0f);
		var p = PlayerData.Instance;
		p.nickName = "Me";
		p.role_mine.modelID = "role_man_1";
		p.roomName = "7";
		p.roomID = 0;
		p.roomPlayerCount = players;
		p.robotNum = robots;
		p.randomSeed = seed;
	}

	// a private method of the first commit's code, run as its own caller would
	public static object Call(object target, string method, params object[] args)
	{
		return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
	}
}
