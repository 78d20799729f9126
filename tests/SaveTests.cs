/*
 * Round-trips a PlayerSaveData through SaveData's file. The test fills a fresh save, writes it,
 * checks SaveData.sav appears under DataPath, reads it back and compares every value set,
 * including one character's play count.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : TestWorld
{
	[Fact]
	public void PlayerProgressIsSavedAndReadBack()
	{
		PlayerSaveData data = new PlayerSaveData();
		data.InitSave();
		data.SoftCurrency = 1234;
		data.PlayerLevel = 7;
		data.Kills = 42;
		data.Headshots = 5;
		data.SelectedCharacter = "Runner";
		data.CharacterPlays["Runner"] = 3;
		SaveData.SaveToFile(data);
		Assert.True(File.Exists(Path.Combine(DataPath, "SaveData.sav")));

		PlayerSaveData read = SaveData.LoadFromFile<PlayerSaveData>();

		Assert.True(read.Loaded);
		Assert.Equal(1234, read.SoftCurrency);
		Assert.Equal(7, read.PlayerLevel);
		Assert.Equal(42, read.Kills);
		Assert.Equal(5, read.Headshots);
		Assert.Equal("Runner", read.SelectedCharacter);
		Assert.Equal(3, read.CharacterPlays["Runner"]);
	}
}
