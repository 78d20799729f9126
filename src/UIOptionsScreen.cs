/// <summary>
/// The options screen. Each of its toggles sends it the name of the player pref it has just written, and the
/// setting takes effect at once.
/// </summary>
public class UIOptionsScreen : Rust.UI.UIScreen
{
	void Click(string prefName)
	{
		switch (prefName)
		{
			case "SoundEnabled":
				AudioManager.Instance.SoundEnabled = AudioManager.GetPrefSoundEnabled();
				break;
			case "MusicEnabled":
				AudioManager.Instance.MusicEnabled = AudioManager.GetPrefMusicEnabled();
				break;
			case "GraphicsLevel":
				SingletonMonoBehaviour<GameData>.Instance.Options.LoadOptions();
				break;
		}
	}
}
