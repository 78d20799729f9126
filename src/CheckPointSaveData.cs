/*
 * Holds the player position, camera position and lock, level kind, and primary and secondary ammo
 * captured at a checkpoint crossing. Every value is set once in the constructor and is read-only
 * after that.
 */
using UnityEngine;

public class CheckPointSaveData
{
    public CheckPointSaveData(Vector3 playerPosition, Vector3 cameraPosition, bool cameraLocked,
        bool vehicleLevel, int primaryAmmoCurrent, int primaryAmmoTotal, int secondaryAmmoCurrent, int secondaryAmmoTotal)
    {
        PlayerPosition = playerPosition;
        CameraPosition = cameraPosition;
        CameraLocked = cameraLocked;
        IsVehicleLevel = vehicleLevel;
        PrimaryAmmoCurrent = primaryAmmoCurrent;
        PrimaryAmmoTotal = primaryAmmoTotal;
        SecondaryAmmoCurrent = secondaryAmmoCurrent;
        SecondaryAmmoTotal = secondaryAmmoTotal;
    }

    public Vector3 PlayerPosition { get; private set; }
    public Vector3 CameraPosition { get; private set; }
    public bool CameraLocked { get; private set; }
    public bool IsVehicleLevel { get; private set; }
    public int PrimaryAmmoCurrent { get; private set; }
    public int PrimaryAmmoTotal { get; private set; }
    /// <summary>
    /// The manager's crossing code passes -1 for both secondary ammo values.
    /// </summary>
    public int SecondaryAmmoCurrent { get; private set; }
    public int SecondaryAmmoTotal { get; private set; }
}
