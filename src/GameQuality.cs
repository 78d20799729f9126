/// <summary>
/// On Awake, passes graphics level selection to GameOptions.CheckGraphicsLevel.
/// </summary>
public class GameQuality : UnityEngine.MonoBehaviour
{
	[UnityEngine.SerializeField]
	private float m_lowEndScale = 0.5f;

	private void Awake()
	{
		AutoChooseQualityLevel();
	}

	private void AutoChooseQualityLevel()
	{
		GameOptions.CheckGraphicsLevel();
	}
}
