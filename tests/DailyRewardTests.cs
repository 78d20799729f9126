using System;
using System.Threading;
using UnityEngine;
using Xunit;

public class DailyRewardTests : TestWorld
{
	// A save last played daysAway days ago on a two-day streak, started again with the time server stand-in up or stopped.
	[Theory]
	[InlineData(1, true, 300, 3)]
	[InlineData(0, true, 0, 2)]
	[InlineData(4, true, 100, 1)]
	[InlineData(1, false, 0, 2)]
	public void TheTimeServersDatePaysTheDailyRewardOnceADayAndTheStreakGrowsOnlyDayAfterDay(int daysAway, bool serverUp, int paid, int streak)
	{
		Boot();
		GameData.Instance.PlayerData.LastLogin = DateTime.Today.AddDays(-daysAway);
		GameData.Instance.PlayerData.LoginDays = 2;
		GameData.Instance.SaveInternal();
		int cash = GameData.Instance.SoftCurrency;
		Engine.Reset();

		using (DaytimeServer server = new DaytimeServer())
		{
			GameHost.UseTimeServer(server);
			if (!serverUp) server.Dispose();
			Boot();
			// Frames at a device's pace, so that the network's answers come within the game's waits.
			Until(() => GameData.Instance.HasLoginDate, 150, () => Thread.Sleep(10));
			Engine.Run(40);
		}
		Assert.Equal(serverUp, GameData.Instance.HasLoginDate);
		Assert.Equal(cash + paid, GameData.Instance.SoftCurrency);
		Assert.Equal(streak, GameData.Instance.PlayerData.LoginDays);

		UIManager ui = Game.Instance().InterfaceManager;
		MenuTests.OpenGear();
		Assert.Equal(paid > 0 ? ui.m_screenList.m_rewardScreenPath : ui.m_screenList.m_characterSelectScreenPath, ui.CurrentPath);
	}
}
