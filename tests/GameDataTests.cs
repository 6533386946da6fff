using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameDataTests : GameTest
{
	// Job 5: the picture to guess.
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

		GameData.UpdateSettings("arabic", true, true);
		picture = GameData.GetNextPicture();
		Assert.Equal(arabic[int.Parse(picture[0]) - 1], picture[1]);

		// All but the last guessed: only the last is drawn; once it is guessed too, all are again.
		for (int i = 1; i < english.Length; i++)
			GameData.MarkPictureAsGuessed(i);
		Assert.Equal(english.Length.ToString(), GameData.GetNextPicture()[0]);
		GameData.MarkPictureAsGuessed(english.Length);
		var drawn = new HashSet<string>();
		for (int i = 0; i < 50; i++)
			drawn.Add(GameData.GetNextPicture()[0]);
		Assert.Equal(english.Length, drawn.Count);
	}
}
