using UnityEngine;

/// <summary>
/// Put on the object that an animation event passes along, it names the animator layer of the clip
/// that fires the event. While a custom animation plays, RunnerAnimEventManger.LayerRequired names the
/// custom layer, and events from clips on other layers are then ignored.
/// </summary>
public class AnimationEventInfo : MonoBehaviour
{
	public int m_layer = RunnerAnimEventManger.ALL_LAYERS;

	public bool IsValid
	{
		get
		{
			Game game = Game.Instance();
			RunnerAnimEventManger eventManager = game != null ? game.AnimEventManager : null;
			if (eventManager == null || eventManager.LayerRequired == RunnerAnimEventManger.ALL_LAYERS || m_layer == RunnerAnimEventManger.ALL_LAYERS)
			{
				return true;
			}
			return eventManager.LayerRequired == m_layer;
		}
	}
}
