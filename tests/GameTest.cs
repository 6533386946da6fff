using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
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

	/// <summary>What the iOS native stand-in prints on the process's standard output while the action runs.</summary>
	protected static string NativeOutput(Action action)
	{
		string file = Path.GetTempFileName();
		int saved = dup(1), fd = open(file, 1, 0);
		dup2(fd, 1);
		close(fd);
		try
		{
			action();
		}
		finally
		{
			dup2(saved, 1);
			close(saved);
		}
		string text = File.ReadAllText(file);
		File.Delete(file);
		return text;
	}

	[DllImport("libc")] static extern int dup(int fd);
	[DllImport("libc")] static extern int dup2(int fd, int fd2);
	[DllImport("libc")] static extern int open(string path, int flags, int mode);
	[DllImport("libc")] static extern int close(int fd);

	/// <summary>A scene's GameData object.</summary>
	protected static void LoadGameData()
	{
		new GameObject("GameData").AddComponent<GameData>();
	}
}
