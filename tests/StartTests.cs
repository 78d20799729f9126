/*
 * Boots the game from its boot scene and checks each stage by frame count. By frame 2 the movie is
 * marked seen and the download is done; the boot scene is still active at 295, and the splash is
 * gone by 305. By 395 the main menu shows, with a new save and 1000 soft currency. A saved 4321
 * must then survive a restart.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : TestWorld
{
	[Fact]
	public void TheBootSceneGoesThroughTheSplashToTheMainMenuAndASecondStartReadsTheSave()
	{
		GameHost.Start();
		Engine.Run(2);
		UIScreen_Splash splash = Object.FindObjectOfType<UIScreen_Splash>();
		OBB_Downloader obb = Object.FindObjectOfType<OBB_Downloader>();
		Assert.Equal(1, PlayerPrefs.GetInt("MovieIntro.mp4"));
		Assert.True(obb.DownloadComplete);
		Assert.False(obb.DownloadStarted || obb.LoadingNextLevel);
		Engine.Run(293);
		Assert.Equal(GameHost.BootScene, SceneManager.GetActiveScene().name);
		Engine.Run(10);
		Assert.True(splash == null);
		Engine.Run(90);

		UIManager ui = Game.Instance().InterfaceManager;
		Assert.Equal(ui.m_screenList.m_mainMenuScreenPath, ui.CurrentPath);
		Assert.True(File.Exists(Path.Combine(DataPath, "SaveData.sav")));
		Assert.NotNull(Game.Instance().Player);
		Assert.NotNull(UIPlayerBar.Instance);
		Assert.Equal(1000, GameData.Instance.SoftCurrency);

		GameData.Instance.SoftCurrency = 4321;
		GameData.Instance.SaveInternal();
		// Ends the process, so the next boot reads only what the save file holds.
		Engine.Reset();

		Boot(10);
		Assert.Equal(4321, GameData.Instance.SoftCurrency);
		Assert.Equal(10, GameData.Instance.PlayerData.InventoryItems.Count);
	}
}
