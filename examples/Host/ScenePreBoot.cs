// Host builder of the PreBoot scene: the object running PreBoot.
using UnityEngine;

public static partial class Scenes
{
	static void RegisterPreBoot()
	{
		Engine.RegisterScene("PreBoot", () => Node("PreBoot").AddComponent<PreBoot>());
	}
}
