using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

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
		EngineHost.BuildScene = Scenes.Build;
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

	/// <summary>Runs the example's commands, as a user types them.</summary>
	protected static void Play(params string[] commands)
	{
		foreach (var command in commands)
			Assert.True(Program.Run(command), command);
	}

	/// <summary>The level's script, on the main camera.</summary>
	protected static SceneClass Level { get { return (SceneClass)Camera.mainCamera.GetComponent(typeof(SceneClass)); } }

	/// <summary>The texture names that the last frame drew.</summary>
	protected static List<string> Shown { get { return EngineHost.ScreenView.Select(e => e.Texture).ToList(); } }

	/// <summary>A scene's GameData object.</summary>
	protected static void LoadGameData()
	{
		new GameObject("GameData").AddComponent<GameData>();
	}
}
