using UnityEngine;

/// <summary>
/// Pauses the game and hides the pause menu while this panel exists. Destroying the panel on tap
/// restores both.
/// </summary>
public class UITapPanel : MonoBehaviour
{
	public bool Pause = true;

	// Use this for initialization
	void Start ()
	{
		if (Pause) {
			Game.Instance ().ShowPauseMenu = false;
			Game.Instance ().PauseGame ();
		}
	}
	
	void OnDestroy()
	{
		if (Pause) {
			Game.Instance ().ShowPauseMenu = true;
			Game.Instance ().ResumeGame ();
		}
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	public void OnTap()
	{
		Destroy (gameObject);
	}
}
