/*
 * Fills a just-cleared scene by name: Program hands Build to EngineHost.BuildScene, which runs it
 * after removing every object not kept across loads. Level names get a camera with SceneClass, its
 * templates, enemies, hurdles and a backdrop; the tutorial gets GameData and TutorialClass.
 * Templates come from NewPrefab, so they stay outside the scene until something copies them.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The game's scenes, built from the project's own classes as the engine's scene files would hold
/// them (those files are not written). Scenes whose scripts are not in this code load empty.
/// </summary>
public static class Scenes
{
	public const string Tutorial = "TutorialScene";
	/// <summary>
	/// Matches names such as "LevelScene 2_5", as Program builds them from stage and level, and
	/// also a three-number form such as "LevelScene 2_5_1"; any other name falls through to the
	/// tutorial check.
	/// </summary>
	static readonly Regex level = new Regex(@"^LevelScene \d+_\d+(_\d+)?$");

	public static void Build(string name)
	{
		if (level.IsMatch(name))
			BuildLevel();
		else if (name == Tutorial)
		{
			new GameObject("GameData").AddComponent<GameData>();
			new GameObject("Tutorial").AddComponent<TutorialClass>();
		}
		else
			Console.WriteLine("(" + name + ": its scripts are not in this code, so it loads empty)");
	}

	static void BuildLevel()
	{
		new GameObject("GameData").AddComponent<GameData>();
		// Made before the camera: SceneClass.Start shows the ad through the observer it starts.
		new GameObject("Ads").AddComponent<AdsScript>();

		var camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		// The camera is already in the scene, so AddComponent runs SceneClass's Awake at once;
		// blockSize, width and height below are read only after it.
		var level = camera.AddComponent<SceneClass>();
		level.blockPrefab = Thing(EngineHost.NewPrefab("Block"), "Block", level.blockSize, false);
		level.collidableBlock = Thing(EngineHost.NewPrefab("EnemyBlock"), "Wall", level.blockSize, true);
		level.enemyWeb = Thing(EngineHost.NewPrefab("Web"), "Web", 2, false);
		level.enemyBlast = Effect("Blast", 1);
		level.celebrationPrefab = Effect("Celebration", 3);

		level.bigEnemy = Enemy("BigSpider", 0, 0, 2, 3);
		level.bigEnemy.AddComponent<BigSpiderAnimation>();
		level.smallEnemies = new[] { Enemy("Alien1", -6, 4, 1, 5), Enemy("Alien2", 6, -4, 1, 5) };
		foreach (var enemy in level.smallEnemies)
			enemy.AddComponent<EnemyAnimation>().totalFrames = 4;
		level.smallEnemies[1].GetComponent<EnemyClass>().canHide = true;
		level.hurdles = new[] { Thing(new GameObject("Hurdle1"), "Wall", 1, true), Thing(new GameObject("Hurdle2"), "Wall", 1, true) };
		level.hurdles[0].transform.position = new Vector3(-6, -4, 1);
		level.hurdles[1].transform.position = new Vector3(6, 4, 1);

		var picture = Thing(new GameObject("Picture"), "Untagged", 1, false);
		picture.transform.position = new Vector3(0, 0, 5);
		picture.transform.localScale = new Vector3(level.width, level.height, 1);
	}

	static GameObject Thing(GameObject go, string tag, float size, bool collider)
	{
		go.tag = tag;
		go.transform.localScale = new Vector3(size, size, size);
		go.AddComponent<Renderer>();
		if (collider)
			go.AddComponent<Collider>();
		return go;
	}

	static GameObject Effect(string name, float duration)
	{
		// A component added to a template gets no Created call, so the ParticleSystem notes its
		// start time only when Instantiate copies it: a Blast copy stays alive for 1 second from
		// when it is made, about 30 frames at full time scale.
		var go = EngineHost.NewPrefab(name);
		go.AddComponent<ParticleSystem>().duration = duration;
		go.AddComponent<DestroyParticleSysClass>();
		return go;
	}

	static GameObject Enemy(string name, float x, float y, float size, float speed)
	{
		var go = Thing(new GameObject(name), "Enemy", size, false);
		go.transform.position = new Vector3(x, y, 1);
		go.AddComponent<CharacterController>();
		go.AddComponent<EnemyClass>().speed = speed;
		return go;
	}
}
