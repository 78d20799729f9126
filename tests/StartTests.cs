using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : TestWorld
{
	[Fact]
	public void StartOpensTheMainMenuAndASecondStartReadsTheSave()
	{
		Boot(90);

		UIManager ui = Game.Instance().InterfaceManager;
		Assert.Equal(ui.m_screenList.m_mainMenuScreenPath, ui.CurrentPath);
		Assert.True(File.Exists(Path.Combine(DataPath, "SaveData.sav")));
		Assert.NotNull(Game.Instance().Player);
		Assert.NotNull(UIPlayerBar.Instance);
		Assert.Equal(1000, GameData.Instance.SoftCurrency);

		GameData.Instance.SoftCurrency = 4321;
		GameData.Instance.SaveInternal();
		Engine.Reset();

		Boot(10);
		Assert.Equal(4321, GameData.Instance.SoftCurrency);
		Assert.Equal(10, GameData.Instance.PlayerData.InventoryItems.Count);
	}
}
