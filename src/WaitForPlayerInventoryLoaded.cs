/*
 * Coroutine wait that ends once the player's inventory reports loaded.
 */
using UnityEngine;

public class WaitForPlayerInventoryLoaded : CustomYieldInstruction {
    public override bool keepWaiting {
        get {
            // Keeps waiting while game data or the player is absent, so the check below never
            // reads a null player.
            if (SingletonMonoBehaviour<GameData>.Instance == null || Game.Instance().Player == null) {
                return true;
            }
            return !Game.Instance().Player.IsInventoryLoaded;
        }
    }
}
