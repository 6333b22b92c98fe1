// The start: builds the game's scene and runs frames. Each line on standard input names a button
// to click; after each click one frame runs and the active panels and their texts are printed.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		var scene = GameScene.Build();
		EngineHost.Frame();
		Print(scene);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string name = line.Trim();
			if (name.Length == 0) continue;
			Console.WriteLine("> " + name + (GameScene.Click(name) ? "" : " (no such button)"));
			EngineHost.Frame();
			Print(scene);
		}
	}

	private static void Print(GameObject scene)
	{
		foreach (Transform panel in scene.transform.Find("Canvas"))
		{
			if (!panel.gameObject.activeSelf) continue;
			Console.WriteLine("[" + panel.name + "]");
			foreach (var text in panel.GetComponentsInChildren<UnityEngine.UI.Text>())
				if (text.enabled) Console.WriteLine("  " + text.name + ": " + text.text);
		}
	}
}
