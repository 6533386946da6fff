/*
 * Checks GameData's saved progress across several starts of the game. LoadGameData adds a GameData
 * component that loads the save file, writing defaults on a first start. ForgetGameData clears its
 * cached data so the next load reads the file again, as a restart would. Tests edit or cut the
 * file between loads, and read Game Center and other iOS calls from the process's standard output
 * with NativeOutput.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class GameDataTests : GameTest
{
	// Saved progress.
	[Fact]
	public void FirstStartWritesTheDefaultsAndALaterStartReadsThemBack()
	{
		LoadGameData();
		Assert.True(File.Exists(SaveFile));
		Assert.Equal(new ArrayList { "1" }, GameData.UnlockedStages);
		Assert.Equal(new ArrayList { "1" }, GameData.UnlockedLevels("1"));
		Assert.Equal(9, GameData.LevelsCount("1"));
		Assert.Equal(9, GameData.LevelsCount("2"));
		Assert.True((bool)GameData.Settings()["music"]);
		Assert.True((bool)GameData.Settings()["sounds"]);

		GameData.SetScore("1", "1", "500");
		ForgetGameData();
		LoadGameData();
		Assert.Equal("500", GameData.LevelScores("1")["1"]);
		// Rewriting what was just read must leave the content unchanged; comparing JSON trees
		// keeps Hashtable key order out of the check.
		Hashtable data = GameData.ReadDataFromFile();
		GameData.WriteDataToFile(data);
		Assert.True(JToken.DeepEquals(JToken.FromObject(data), JToken.FromObject(GameData.ReadDataFromFile())));
	}

	[Fact]
	public void ASectionEditedByHandIsResetAndTheOthersKept()
	{
		LoadGameData();
		GameData.UnlockStage("2");
		GameData.SetScore("1", "1", "500");
		GameData.UpdateSettings("english", true, false);
		// Turns the stored 500 into 999999 and the sounds value, off after the call above, into
		// on. The scores and settings sections are changed by hand, while stages stay as saved.
		File.WriteAllText(SaveFile, File.ReadAllText(SaveFile).Replace("\"500\"", "\"999999\"").Replace("\"off\"", "\"on\""));

		ForgetGameData();
		LoadGameData();
		Assert.Null(GameData.LevelScores("1"));
		Assert.True((bool)GameData.Settings()["music"]);
		Assert.Equal(new ArrayList { "1", "2" }, GameData.UnlockedStages);
		GameData.SetScore("1", "2", "100");
		Assert.DoesNotContain("scoresCS", File.ReadAllText(SaveFile));

		// A write cut short, before or after the separator, gives the defaults.
		string saved = File.ReadAllText(SaveFile);
		// IndexOf gives a length that ends just before the separator; Length - 5 keeps the
		// separator and drops the last five characters.
		foreach (int length in new[] { saved.IndexOf(":::"), saved.Length - 5 })
		{
			File.WriteAllText(SaveFile, saved.Substring(0, length));
			ForgetGameData();
			LoadGameData();
			Assert.Equal(new ArrayList { "1" }, GameData.UnlockedStages);
			Assert.Null(GameData.LevelScores("1"));
		}
	}

	// Unlocking stages and levels.
	[Fact]
	public void UnlockingAStageUnlocksItsFirstLevelAndOnlyLevelsOfTheStageAreStored()
	{
		LoadGameData();
		GameData.UnlockStage("2");
		GameData.UnlockLevel("1", "9");
		// Stage 1 has 9 levels, so 10 here and 0 below lie outside it; after the reload only 1 and
		// 9 are listed.
		GameData.UnlockLevel("1", "10");
		GameData.UnlockLevel("1", "0");

		ForgetGameData();
		LoadGameData();
		Assert.Equal(new ArrayList { "1", "2" }, GameData.UnlockedStages);
		Assert.Equal(new ArrayList { "1" }, GameData.UnlockedLevels("2"));
		Assert.Equal(new ArrayList { "1", "9" }, GameData.UnlockedLevels("1"));
	}

	// Best scores and Game Center.
	[Fact]
	public void ScoresAreReplacedAndTheStageTotalGoesToItsLeaderboard()
	{
		LoadGameData();
		GameData.SetScore("1", "1", "500");
		GameData.SetScore("1", "1", "300");
		GameData.SetScore("1", "2", "250");
		GameData.SetScore("3", "1", "100");
		Assert.Equal("300", GameData.LevelScores("1")["1"]);

		// Stage 1 totals 550, the replaced best 300 of level 1 plus 250 of level 2; stages 2 and 3
		// send nothing, since only one line is expected.
		string sent = NativeOutput(() =>
		{
			GameData.submitScoreInGameCenter("1");
			GameData.submitScoreInGameCenter("2");
			GameData.submitScoreInGameCenter("3");
		});
		Assert.Equal("ios: _UpdateScoreInGC(com.example.revealorguess.spiderpack, 550)\n", sent);
	}

	// Settings.
	[Fact]
	public void SettingsAreSavedAndArabicIsTheDefaultOnAnArabicSystem()
	{
		LoadGameData();
		GameData.UpdateSettings("arabic", false, true);
		ForgetGameData();
		LoadGameData();
		Assert.Equal("_ar", GameData.LanguageSuffix());
		Assert.False((bool)GameData.Settings()["music"]);
		Assert.True((bool)GameData.Settings()["sounds"]);

		var culture = Thread.CurrentThread.CurrentCulture;
		foreach (var (name, suffix) in new[] { ("en-US", ""), ("ar-SA", "_ar") })
		{
			// Deleting the save makes the next load a first start, where the language default is
			// taken while the culture is switched.
			File.Delete(SaveFile);
			ForgetGameData();
			Thread.CurrentThread.CurrentCulture = new CultureInfo(name);
			LoadGameData();
			Thread.CurrentThread.CurrentCulture = culture;
			Assert.Equal(suffix, GameData.LanguageSuffix());
		}
	}

	// iOS calls.
	[Fact]
	public void EachIosCallReachesTheNativeSideWithItsArguments()
	{
		// Each call prints one line naming its native function; BuyProduct's line says nothing was
		// bought.
		string calls = NativeOutput(() =>
		{
			IosWrapper.RequestAllProducts();
			IosWrapper.BuyProduct("pack1");
			IosWrapper.ShowAd();
			IosWrapper.HideAd();
			IosWrapper.UpdateScoreInGC("board", "42");
			IosWrapper.ShowLeaderBoard();
			IosWrapper.LogEvent(GameData.AnalyticsEvents.LEVEL_STARTED, "1_1");
		});
		Assert.Equal("ios: _RequestAllProducts()\nios: _BuyProduct(pack1): not paid, nothing bought\nios: _ShowAd()\nios: _HideAd()\n"
			+ "ios: _UpdateScoreInGC(board, 42)\nios: _showLeaderBoard()\nios: _logEvent(LevelStarted, 1_1)\n", calls);
	}

	// The picture to guess.
	[Fact]
	public void NextPictureIsAnUnguessedOneNamedInTheChosenLanguage()
	{
		LoadGameData();
		string[] english = ((TextAsset)Resources.Load("Data/pictures_en")).text.Split(',');
		string[] arabic = ((TextAsset)Resources.Load("Data/pictures_ar")).text.Split(',');

		string[] picture = GameData.GetNextPicture();
		int id = int.Parse(picture[0]);
		Assert.InRange(id, 1, english.Length);
		Assert.Equal(english[id - 1], picture[1]);

		// The same id takes its name from the Arabic list once the language is Arabic.
		GameData.UpdateSettings("arabic", true, true);
		picture = GameData.GetNextPicture();
		Assert.Equal(arabic[int.Parse(picture[0]) - 1], picture[1]);

		// All but the last guessed: only the last is drawn; once it is guessed too, all are again.
		for (int i = 1; i < english.Length; i++)
			GameData.MarkPictureAsGuessed(i);
		// With ids 1 to Length - 1 guessed, the last id is the only choice.
		Assert.Equal(english.Length.ToString(), GameData.GetNextPicture()[0]);
		GameData.MarkPictureAsGuessed(english.Length);
		// Once every picture is guessed the pool is full again, and 50 draws are expected to reach
		// each id.
		var drawn = new HashSet<string>();
		for (int i = 0; i < 50; i++)
			drawn.Add(GameData.GetNextPicture()[0]);
		Assert.Equal(english.Length, drawn.Count);
	}
}
