// Host builder of the Splash scene: the logo that UISplash shows, and the Chinese logo it may swap in.
using UnityEngine;

public static partial class Scenes
{
	static void RegisterSplash()
	{
		Engine.RegisterAsset("Logo/Splash_cn", new Texture2D(1, 1) { name = "Splash_cn" });
		Engine.RegisterScene("Splash", () =>
		{
			var splash = Node("UISplash").AddComponent<UISplash>();
			splash.logo = Node("Logo", splash.gameObject).AddComponent<UITexture>();
			splash.logo.mainTexture = new Texture2D(1, 1) { name = "Splash" };
		});
	}
}
