using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HostTests
{
	public HostTests() { Engine.Reset(); }

	[Fact]
	public void HostLoadsASceneAndRunsTypedCommands()
	{
		int clicks = 0;
		Engine.RegisterScene("Test", () =>
		{
			var root = new GameObject("Root");
			var button = new GameObject("Button").AddComponent<Button>();
			button.transform.SetParent(root.transform);
			button.onClick.AddListener(() => clicks++);
			var label = new GameObject("Label").AddComponent<UILabel>();
			label.transform.SetParent(root.transform);
			label.text = "ready";
			var field = new GameObject("Name").AddComponent<InputField>();
			field.transform.SetParent(root.transform);
		});
		var output = new StringWriter();
		var host = new Host(output);
		host.Start("Test");
		float start = Time.time;
		Assert.True(host.Run("click Root/Button"));
		Assert.True(host.Run("type Root/Name Kite Moss"));
		Assert.True(host.Run("wait 1"));
		Assert.True(host.Run("show Root"));
		Assert.False(host.Run("quit"));
		Assert.Equal(1, clicks);
		Assert.Equal("Kite Moss", Host.Find("Root/Name").GetComponent<InputField>().text);
		Assert.True(Time.time - start >= 1f);
		Assert.Contains("  Label \"ready\"", output.ToString());
	}
}
