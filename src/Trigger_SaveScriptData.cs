/*
 * Stores a named float in the game's script save data on entry. It skips the write when no
 * GameData instance exists.
 */
using UnityEngine;

public class Trigger_SaveScriptData : Trigger_Base
{
    public string Key = string.Empty;
    public float Value = 0;

    public override void PlayerEnter()
    {
        if (SingletonMonoBehaviour<GameData>.Instance != null)
        {
            SingletonMonoBehaviour<GameData>.Instance.SetScriptSaveValue(Key, Value);
        }
    }
}
