// Stand-in for the Unity engine (UnityEngine.EventSystems): the base of the UI components and the event system.
// Plain: no pointer input is processed, so the pointer is never over a UI object.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		void OnEnable() { if (current == null) current = this; }
		void OnDisable() { if (current == this) current = null; }

		public bool IsPointerOverGameObject(int pointerId) { return false; }
	}
}
