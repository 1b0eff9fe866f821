// The scene builders and prefabs the engine stand-in runs: one line per builder file.
public static partial class Scenes
{
	public static void Register()
	{
		RegisterSplash();
		RegisterPreBoot();
		RegisterGameLaunch();
		RegisterLogin();
		RegisterTitle();
		RegisterMap();
	}
}
