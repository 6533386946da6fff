using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the engine's part: reads one command a line from standard input, runs the frames it asks
/// for, then prints the screen (each GUI element of the last frame). What the scripts print comes
/// before it.
/// </summary>
public static class Program
{
	public static void Main()
	{
		EngineHost.BuildScene = Scenes.Build;
		string line;
		while ((line = Console.ReadLine()) != null)
			if (Run(line.Trim()))
				PrintScreen();
	}

	/// <summary>Runs one command; an unknown command or button says so and changes nothing.</summary>
	public static bool Run(string line)
	{
		string[] words = line.Split(new[] { ' ' }, 2);
		string argument = words.Length > 1 ? words[1] : "";
		string[] stageLevel = argument.Split(' ');
		KeyCode key;
		float seconds;
		switch (words[0])
		{
			case "level":
				int number;
				if (stageLevel.Length != 2 || !stageLevel.All(word => int.TryParse(word, out number)))
					break;
				// What the level-selection screen would do.
				GameData.CurrentStage = stageLevel[0];
				GameData.CurrentLevel = stageLevel[1];
				Load("LevelScene " + stageLevel[0] + "_" + stageLevel[1]);
				return true;
			case "tutorial":
				GameData.CurrentStage = "1";
				GameData.CurrentLevel = "1";
				Load(Scenes.Tutorial);
				return true;
			case "wait":
				if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
					break;
				EngineHost.Run(seconds);
				return true;
			case "key":
				if (!Enum.TryParse(argument, out key) || !Enum.IsDefined(typeof(KeyCode), key))
					break;
				EngineHost.PressKey(key);
				EngineHost.Frame();
				return true;
			case "click":
				if (!EngineHost.ClickButton(argument))
				{
					Console.WriteLine("No button " + argument + " on the screen.");
					return false;
				}
				EngineHost.Frame();
				return true;
			case "type":
				EngineHost.Type(argument);
				EngineHost.Frame();
				return true;
		}
		Console.WriteLine("Unknown command: " + line + " (level S L, tutorial, wait SECONDS, key NAME, click TEXTURE, type TEXT)");
		return false;
	}

	// The scene loads at the end of the next frame; one more frame starts it and draws it.
	static void Load(string scene)
	{
		var loading = Application.LoadLevelAsync(scene);
		while (!loading.isDone)
			EngineHost.Frame();
		EngineHost.Frame();
	}

	static void PrintScreen()
	{
		Console.WriteLine("-- screen: " + Application.loadedLevelName + ", frame " + EngineHost.FrameCount + " --");
		var picture = GameObject.Find("Picture");
		if (picture && picture.renderer.material.mainTexture)
			Console.WriteLine("picture " + picture.renderer.material.mainTexture.name);
		foreach (var element in EngineHost.ScreenView)
			Console.WriteLine(element);
	}
}
