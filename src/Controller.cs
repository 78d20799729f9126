/// <summary>
/// Empty MonoBehaviour base shared by the AI and player controllers.
/// </summary>
public class Controller : UnityEngine.MonoBehaviour
{
}
