using UnityEngine;

/// <summary>
/// The push-notification part that GameData adds to itself. Nothing in the game sends or asks for
/// notifications, so it holds no state and starts no service.
/// </summary>
public class OneSignalLorleTec : MonoBehaviour
{
}
