/*
 * Plays whole levels through typed commands and checks what the player would see and hear. Play
 * passes each command to Program.Run. The drawn frame is read from EngineHost.ScreenView by
 * texture name, objects are found by tag, the level script is Level, and sounds and ad calls come
 * from the captured console. PictureName and Guess answer the level's picture by its English name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	static string PictureName()
	{
		// A texture named Pictures/7 gives id 7: the seventh name, at index 6 of the comma list.
		string id = GameObject.Find("Picture").renderer.material.mainTexture.name.Substring("Pictures/".Length);
		return ((TextAsset)Resources.Load("Data/pictures_en")).text.Split(',')[int.Parse(id) - 1];
	}

	static void Guess(string name) { Play("click UI/btn_guess", "type " + name, "click UI/btn_guessInput"); }

	/// <summary>
	/// First throws if no score box was drawn, which fails the test.
	/// </summary>
	static long Score() { return long.Parse(EngineHost.ScreenView.First(e => e.Texture == "UI/score_bg").Text); }

	// Playing a level.
	[Fact]
	public void ALevelStartsWithItsBoundaryHudPictureMusicAndAdAndTheSpiderSpinsWebs()
	{
		Play("level 1 1");
		Assert.Equal(160, GameObject.FindGameObjectsWithTag("Block").Length);
		Assert.Equal(3, Shown.Count(t => t == "UI/heart"));
		Assert.Subset(new HashSet<string>(Shown), new HashSet<string> { "UI/btn_pause", "UI/btn_guess", "UI/progress_bar_bg",
			"UI/progress_unfilled", "UI/progress_filled", "UI/progress_limit", "UI/score_bg" });
		Assert.Equal(0, Score());
		Assert.StartsWith("Pictures/", GameObject.Find("Picture").renderer.material.mainTexture.name);
		Assert.Contains("play Sounds/game", Output.ToString());
		Assert.Contains("Invoker.showAdBanner(", Output.ToString());

		Assert.Empty(GameObject.FindGameObjectsWithTag("Web"));
		// The first web appears after ten seconds, within 0.5 of the spider when the x and y
		// distances are added. Two seconds later it is gone.
		Play("wait 10.1");
		var web = Assert.Single(GameObject.FindGameObjectsWithTag("Web"));
		Vector2 spider = Level.getBigEnemyPosition();
		Assert.InRange(Math.Abs(web.transform.position.x - spider.x) + Math.Abs(web.transform.position.y - spider.y), 0, 0.5);
		Assert.Contains("play once Sounds/web", Output.ToString());
		Play("wait 2");
		Assert.Empty(GameObject.FindGameObjectsWithTag("Web"));
	}

	// Pause.
	[Fact]
	public void EscapeOrThePauseButtonPausesAndThePopupResumesOrQuits()
	{
		Play("level 1 1", "key Escape");
		Assert.Contains("UI/popup_paused", Shown);
		Vector2 spider = Level.getBigEnemyPosition();
		Play("wait 1");
		Assert.Equal(spider, Level.getBigEnemyPosition());

		Play("click UI/btn_resume", "wait 1");
		Assert.DoesNotContain("UI/popup_paused", Shown);
		Assert.NotEqual(spider, Level.getBigEnemyPosition());

		// The short wait lets the asynchronous load of the menu scene finish.
		Play("click UI/btn_pause", "click UI/btn_menu", "wait 0.1");
		Assert.Equal("LevelSelectionScene", Application.loadedLevelName);
	}

	// Guessing.
	[Fact]
	public void AWrongGuessCostsALifeAndTheRightNameWinsWithTheGuessBonus()
	{
		Play("level 1 1");
		Guess("nothing");
		Assert.Equal(2, Level.Lives);
		Assert.Contains("play once Sounds/wrong_guess", Output.ToString());
		Assert.DoesNotContain("UI/popup_guess", Shown);

		// Closing with the right name typed submits nothing: the popup closes and the level goes
		// on.
		Play("click UI/btn_guess", "type " + PictureName(), "click UI/btn_close");
		Assert.DoesNotContain("UI/popup_guess", Shown);
		Assert.False(Level.IsLevelCompleted());

		Play("click UI/btn_guess", "type 12345678901234567890123456789");
		// The field keeps the first 25 of the 29 typed characters.
		Assert.Equal("12345678901234567890123456789".Substring(0, 25), EngineHost.ScreenView.First(e => e.Kind == "textfield").Text);
		Play("click UI/btn_close");
		Guess(PictureName());
		Play("wait 0.1");
		Assert.True(Level.IsLevelCompleted());
		// 70000 for a guess at 0%, 3000 for each of the 2 small enemies, 2000 for each of the 2 hurdles.
		Assert.Equal(80000, Score());
	}

	// Winning.
	[Fact]
	public void AWinKeepsTheBestScoreUnlocksAndMarksThenNextLoadsTheNextLevel()
	{
		Play("level 1 1");
		string picture = GameObject.Find("Picture").renderer.material.mainTexture.name.Substring("Pictures/".Length);
		Guess(PictureName());
		Play("wait 0.1");
		Assert.False(Level.bigEnemy);
		Assert.True(GameObject.Find("Celebration(Clone)"));
		// The big spider, 2 small enemies and 2 hurdles, each blasted once.
		Assert.Equal(5, GameObject.FindGameObjectsWithTag("Untagged").Count(o => o.name == "Blast(Clone)"));

		// Escape during the celebration neither pauses nor holds it.
		Play("key Escape");
		// Five seconds cover the celebration; the score sent to Game Center is read from the
		// native output.
		string sent = NativeOutput(() => Play("wait 5"));
		Assert.Contains("ios: _UpdateScoreInGC(com.example.revealorguess.spiderpack, 80000)", sent);
		Assert.Equal("80000", GameData.LevelScores("1")["1"]);
		Assert.Contains("2", GameData.UnlockedLevels("1").Cast<string>());
		// In 30 draws the picture just guessed never comes up again.
		Assert.DoesNotContain(picture, Enumerable.Range(0, 30).Select(i => GameData.GetNextPicture()[0]));

		Play("click UI/btn_next", "wait 0.1");
		Assert.Equal("LevelScene 1_2", Application.loadedLevelName);
		Assert.Equal("2", GameData.CurrentLevel);
	}

	[Fact]
	public void OnAStagesLastLevelOnlyQuitIsOfferedAndItGoesToTheStages()
	{
		Play("level 2 9");
		// SetScore replaces any stored value, so 999999 surviving this win shows that the win's
		// own handling keeps the higher best.
		GameData.SetScore("2", "9", "999999");
		Guess(PictureName());
		Play("wait 5.2");
		Assert.Contains("UI/btn_menu", Shown);
		Assert.DoesNotContain("UI/btn_next", Shown);
		Assert.Equal("999999", GameData.LevelScores("2")["9"]);

		Play("click UI/btn_menu", "wait 0.1");
		Assert.Equal("StagesScene", Application.loadedLevelName);
	}

	// Losing.
	[Fact]
	public void ThreeWrongGuessesLoseAndRetryReloadsTheLevel()
	{
		Play("level 1 2");
		for (int i = 0; i < 3; i++)
			Guess("nothing");
		Assert.Contains("UI/popup_lose", Shown);
		Assert.Contains("play once Sounds/level_lose", Output.ToString());
		var lost = Level;

		Play("click UI/btn_retry", "wait 0.1");
		Assert.Equal("LevelScene 1_2", Application.loadedLevelName);
		// Retry builds a new level script rather than resetting the lost one.
		Assert.NotSame(lost, Level);
		Assert.Equal(3, Level.Lives);
		Assert.Equal(3, Shown.Count(t => t == "UI/heart"));
	}

	// Scoring cleared areas.
	[Fact]
	public void ClearedAreasScoreBlocksAndEnemiesWithAComboOnlyForTwoBigClearsInARow()
	{
		Play("level 1 1");
		// The grid has 33 x 49 cells: 100 blocks are 6%, above the 5% of a big clear; 10 are 0%.
		foreach (var (blocks, enemies, score) in new[] { (100, 0, 5000), (100, 1, 20000), (10, 0, 20500), (100, 0, 25500) })
		{
			Level.CalculateScore(blocks, enemies);
			// The wait lets the score box show the new total.
			Play("wait 0.1");
			Assert.Equal(score, Score());
		}
	}

	// Enemies.
	[Fact]
	public void EnemiesHideBounceOffTheBoundaryAndHitThePlayerOrThePath()
	{
		Play("level 1 1", "wait 5");
		// This enemy hides: it is invisible at 5 s and shown again by 7 s.
		var hider = Level.smallEnemies[1];
		Assert.False(hider.renderer.enabled);
		Play("wait 2");
		Assert.True(hider.renderer.enabled);

		var enemy = Level.smallEnemies[0];
		var enemies = new[] { Level.bigEnemy, enemy, hider };
		var path = new List<Vector3>();
		// 180 frames at 1/30 s are six seconds of play.
		for (int i = 0; i < 180; i++)
		{
			var before = enemies.Select(e => e.transform.position).ToArray();
			EngineHost.Frame();
			path.Add(enemy.transform.position);
			// Each enemy faces the way it moves, after its bounces too.
			for (int e = 0; e < enemies.Length; e++)
			{
				// Facing is the enemy's local up turned by its rotation. Dividing the dot product
				// by the move's length gives the cosine between move and facing, which must be 1.
				Vector3 move = enemies[e].transform.position - before[e], facing = enemies[e].transform.rotation * new Vector3(0, 1, 0);
				if (Vector3.Dot(move, move) > 0)
					Assert.InRange(Vector3.Dot(move, facing) / Math.Sqrt(Vector3.Dot(move, move)), 0.999, 1.001);
			}
		}
		Assert.All(path, p => Assert.True(Math.Abs(p.x) < 12 && Math.Abs(p.y) < 8));
		// A blocked move stays put for a frame: the bounce is where the moves on either side turn back.
		path = path.Where((p, i) => i == 0 || !p.Equals(path[i - 1])).ToList();
		// A point near the edge counts when a step's sign on one axis flips; for example, x steps
		// of +0.2 then -0.2 give +1 times -1.
		Assert.Contains(Enumerable.Range(1, path.Count - 2), i =>
			(Math.Abs(path[i].x) > 11 || Math.Abs(path[i].y) > 7)
			&& (Math.Sign(path[i].x - path[i - 1].x) * Math.Sign(path[i + 1].x - path[i].x) < 0
				|| Math.Sign(path[i].y - path[i - 1].y) * Math.Sign(path[i + 1].y - path[i].y) < 0));

		foreach (var tag in new[] { "Player", "Path" })
		{
			// Cleared each round, so the Path boxes must raise the hit on their own rather than
			// keep the Player result.
			Level.hasEnemyHit = false;
			Vector3 at = enemy.transform.position;
			// Four boxes one unit away close the enemy in, so it touches one whichever way it
			// goes. The left and right ones are thin walls; those above and below are flat.
			foreach (var (x, y, w, h) in new[] { (-1f, 0f, 0.5f, 3f), (1f, 0f, 0.5f, 3f), (0f, -1f, 3f, 0.5f), (0f, 1f, 3f, 0.5f) })
			{
				var box = new GameObject(tag) { tag = tag };
				box.transform.position = new Vector3(at.x + x, at.y + y, 1);
				box.transform.localScale = new Vector3(w, h, 1);
				box.AddComponent<Collider>();
			}
			Play("wait 0.2");
			Assert.True(Level.hasEnemyHit, tag);
			foreach (var box in GameObject.FindGameObjectsWithTag(tag))
				UnityEngine.Object.Destroy(box);
		}
	}

	// Buttons with a click sound.
	[Fact]
	public void AButtonClickPlaysTheClickSoundOnlyWhenSoundsAreOn()
	{
		Play("level 1 1", "click UI/btn_pause");
		Assert.Contains("play once Sounds/click", Output.ToString());
		GameData.UpdateSettings("english", true, false);
		// Only the output of the next click is checked.
		Output.GetStringBuilder().Clear();
		Play("click UI/btn_resume");
		Assert.DoesNotContain("UI/popup_paused", Shown);
		Assert.DoesNotContain("Sounds/click", Output.ToString());
	}
}
