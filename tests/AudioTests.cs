using System.Linq;
using Rust.UI;
using UnityEngine;
using Xunit;

public class AudioTests : TestWorld
{
	static AudioManager Audio { get { return AudioManager.Instance; } }

	// The manager's sources in the order it makes them: 16 for sounds, 2 for music, 2 for ambients.
	static AudioSource[] Sources { get { return Audio.GetComponentsInChildren<AudioSource>(); } }
	static AudioSource[] Music { get { return Sources.Skip(16).Take(2).ToArray(); } }
	static AudioSource Ambient { get { return Sources.Skip(18).Single(s => s.isPlaying); } }

	static AudioClip Clip(string path) { return Resources.Load<AudioClip>(path); }

	// The sound sources that were last given the clip.
	static AudioSource[] Played(string path) { return Sources.Take(16).Where(s => s.clip == Clip(path)).ToArray(); }

	// An audio set piece that the woods chunk holds, as soon as it is streamed.
	static GameObject Reach(string piece)
	{
		return WorldTests.Reach(piece, 80f);
	}

	// The animator's footstep event, then the frame.
	static void Footstep()
	{
		Game.Instance().Player.SendMessage("PlayFootstep");
		Engine.Step(1f / 30f);
	}

	// A shot at a post ahead of the runner.
	static void Shoot()
	{
		GameObject post = new GameObject("Post", typeof(BoxCollider));
		post.transform.position = Game.Instance().Player.transform.position + new Vector3(6f, 1.5f, 0f);
		WorldTests.Shoot(post);
	}

	[Fact]
	public void TheMenuMusicCrossFadesIntoTheRunsMusicAndTheRunsAmbientFadesIn()
	{
		Boot(60);
		AudioSource menu = Audio.CurrentMusicSource;
		Assert.Equal(Clip("Audio/Music/Menu"), menu.clip);
		Assert.True(menu.isPlaying);
		Assert.Equal(0.75f, menu.volume, 3);

		RunTests.BeginRun();
		Engine.Run(10);
		AudioSource run = Audio.CurrentMusicSource;
		Assert.Equal(Clip("Audio/Music/Survival"), run.clip);
		Assert.True(run.isPlaying && menu.isPlaying);
		Assert.InRange(run.volume, 0.1f, 0.65f);
		Assert.InRange(menu.volume, 0.1f, 0.65f);

		Engine.Run(30);
		Assert.Equal(0.75f, run.volume, 3);
		Assert.Equal(0f, menu.volume);
		Assert.False(menu.isPlaying);
		Assert.Equal(Clip("Audio/Ambient/Wind"), Ambient.clip);
		Assert.Equal(0.2f, Ambient.volume, 3);

		// Back and forth within a cross-fade: the fade-out still running on the reused source does not stop its music.
		Audio.PlayMusic(Clip("Audio/Music/Menu"));
		Engine.Run(10);
		Audio.PlayMusic(Clip("Audio/Music/Survival"));
		Engine.Run(40);
		Assert.Same(run, Audio.CurrentMusicSource);
		Assert.True(run.isPlaying);
		Assert.Equal(0.75f, run.volume, 3);
		Assert.False(menu.isPlaying);
	}

	[Fact]
	public void AButtonSoundByPathTheRunnersFootstepsATriggerThatChangesThemAndTheShotgunsShotAreHeard()
	{
		Game game = RunTests.StartRun();
		game.PlayButtonPressSFX();
		Engine.Run(2);
		Assert.Single(Played("Audio/UI/Sfx_UI_Gen_Select_Opt_02"));

		Footstep();
		Assert.Single(Played("Audio/Footsteps/Dirt"));
		WorldTests.Touch(Reach("ChangeFootsteps_Wood").transform, game.Player);
		Footstep();
		Footstep();
		Assert.Equal(2, Played("Audio/Footsteps/Wood").Length);
		// The copy of the old footsteps goes with its object; only the new one stays on the runner.
		Assert.Equal(new[] { "Footsteps_Wood(Clone)" }, game.Player.transform.Cast<Transform>().Select(t => t.name).Where(n => n.StartsWith("Footsteps")));

		Shoot();
		AudioSource shot = Played("Audio/Weapons/Shotgun_Fire").Single();
		Assert.Equal(1f, shot.spatialBlend);
		Assert.Equal(game.Player.CurrentWeapon.WeaponBehaviour.transform.position, shot.transform.position);
	}

	[Fact]
	public void AMusicPlayerPlaysItsClipOnStartPausesResumesAndSwitchesClips()
	{
		RunTests.StartRun();
		MusicPlayer player = WorldTests.PlaceAhead("Audio/MusicPlayer").GetComponent<MusicPlayer>();
		Engine.Run(2);
		Assert.Equal(Clip("Audio/Music/Menu"), player.MusicSource.clip);
		Assert.True(player.MusicSource.isPlaying && player.MusicSource.loop);

		player.Pause(true);
		Assert.False(player.MusicSource.isPlaying);
		player.Pause(false);
		Assert.True(player.MusicSource.isPlaying);

		// A clip shorter than the mid point has no ending to repeat, so it loops.
		player.PlayMusic(Clip("Audio/Music/Survival"));
		Assert.Equal(Clip("Audio/Music/Survival"), player.MusicSource.clip);
		Assert.True(player.MusicSource.isPlaying && player.MusicSource.loop);
		player.StopMusic();
		Assert.False(player.MusicSource.isPlaying);
	}

	[Fact]
	public void APlayMusicSetPieceCutsBackToTheMenuMusicAfterItsDelay()
	{
		Boot(60);
		AudioSource menu = Audio.CurrentMusicSource;
		RunTests.BeginRun();
		Engine.Run(40);
		AudioSource run = Audio.CurrentMusicSource;

		WorldTests.PlaceAhead("Audio/PlayMusic_Menu");
		Engine.Run(15);
		Assert.Same(run, Audio.CurrentMusicSource);
		Engine.Run(20);
		// No cross-fade: the menu music is back at full volume at once and the run's music is cut.
		Assert.Same(menu, Audio.CurrentMusicSource);
		Assert.Equal(Clip("Audio/Music/Menu"), menu.clip);
		Assert.True(menu.isPlaying);
		Assert.Equal(0.75f, menu.volume, 3);
		Assert.False(run.isPlaying);

		// The same clip again leaves the playing music as it is.
		Audio.PlayMusic(Clip("Audio/Music/Menu"));
		Engine.Run(2);
		Assert.Same(menu, Audio.CurrentMusicSource);
		Assert.Equal(0.75f, menu.volume, 3);
	}

	[Fact]
	public void ADelayedAudioSourceStartsPlayingAfterItsDelay()
	{
		RunTests.StartRun();
		AudioSource wind = Reach("DelayedWind").GetComponent<AudioSource>();
		Engine.Run(45);
		Assert.False(wind.isPlaying);
		Engine.Run(20);
		Assert.True(wind.isPlaying);
	}

	// From the main menu through the gear screen and the player bar's settings button.
	internal static UIScreen OpenOptions()
	{
		MenuTests.OpenGear();
		Tap(UIPlayerBar.Instance, "Panel/SettingsButton");
		return Object.FindObjectOfType<UIScreen>();
	}

	static void ButtonSound()
	{
		Game.Instance().PlayButtonPressSFX();
		Engine.Run(2);
	}

	[Fact]
	public void SoundAndMusicOffInTheOptionsSilenceTheGameAtOnceAndAfterARestartUntilTurnedBackOn()
	{
		Boot(60);
		UIScreen options = OpenOptions();
		AudioSource menu = Audio.CurrentMusicSource;
		Tap(options, "Sound/Off");
		Assert.All(Sources.Take(16), s => Assert.Equal(0f, s.volume));
		Tap(options, "Music/Off");
		ButtonSound();
		Assert.Empty(Played("Audio/UI/Sfx_UI_Gen_Select_Opt_02"));
		Assert.False(menu.isPlaying);
		Assert.Equal(0f, menu.volume);

		// After a restart the menu music waits for the setting.
		Restart();
		Assert.All(Sources, s => Assert.Null(s.clip));
		options = OpenOptions();
		Tap(options, "Music/On");
		Tap(options, "Sound/On");
		Assert.Equal(Clip("Audio/Music/Menu"), Audio.CurrentMusicSource.clip);
		Assert.True(Audio.CurrentMusicSource.isPlaying);
		ButtonSound();
		Assert.Single(Played("Audio/UI/Sfx_UI_Gen_Select_Opt_02"));
	}

	[Fact]
	public void AnAdSilencesSoundsAndPausesTheMusicUntilItEndsOrItsTimeOutPasses()
	{
		Game game = RunTests.StartRun();
		Engine.Run(40);
		AudioSource music = Audio.CurrentMusicSource;
		foreach (bool timesOut in new[] { false, true })
		{
			int heard = Played("Audio/Footsteps/Dirt").Length;
			Audio.SetAudioEnabledOverride(2f);
			Footstep();
			Assert.Equal(heard, Played("Audio/Footsteps/Dirt").Length);
			Assert.False(music.isPlaying);
			Assert.All(Sources.Take(16), s => Assert.Equal(0f, s.volume));

			if (timesOut)
			{
				Engine.Run(61);
			}
			else
			{
				Audio.ClearAudioEnableOverride();
			}
			Assert.True(music.isPlaying);
			Assert.Equal(0.75f, music.volume, 3);
			Footstep();
			Assert.Equal(heard + 1, Played("Audio/Footsteps/Dirt").Length);
		}
	}
}
