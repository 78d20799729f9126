using UnityEngine;

/// <summary>
/// Utility class to wait for GameData
/// </summary>
public class WaitForGameData : CustomYieldInstruction
{
    public override bool keepWaiting
    {
        get
        {
            return !SingletonMonoBehaviour<GameData>.Instance.Loaded;
        }
    }
}
