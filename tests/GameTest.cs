using System;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Each test starts a fresh engine and a fresh load of the saved progress, with the save file in a
/// temporary folder and the console captured.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly StringWriter Output = new StringWriter();
	readonly TextWriter console = Console.Out;
	readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

	protected GameTest()
	{
		EngineHost.Reset();
		EngineHost.PersistentDataPath = folder;
		ForgetGameData();
		Console.SetOut(Output);
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Console.SetOut(console);
		if (Directory.Exists(folder))
			Directory.Delete(folder, true);
	}

	protected string SaveFile { get { return Path.Combine(folder, "game_data"); } }

	/// <summary>As at a new start of the game: GameData loads again on its next Awake.</summary>
	protected static void ForgetGameData()
	{
		typeof(GameData).GetField("gameData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	/// <summary>A scene's GameData object.</summary>
	protected static void LoadGameData()
	{
		new GameObject("GameData").AddComponent<GameData>();
	}
}
