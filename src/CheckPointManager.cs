/*
 * Keeps a single manager object that survives scene loads, collects the scene's checkpoints, sorts
 * them left to right and records the player's state at the last crossing. LevelStarted activates
 * the checkpoints and parents them under the manager, and ReleaseLevelCheckPoints undoes both.
 * LevelCompleted also clears the saved data. CheckPointCrossing takes a CheckPointSaveData
 * snapshot and raises CheckPointCrossed. JumpToCheckPoint runs a crossing for a chosen index, then
 * releases the checkpoints and resets the game.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CheckPointManager : MonoBehaviour
{
    /// <summary>
    /// Created lazily by Instance and shared by every caller.
    /// </summary>
    private static CheckPointManager m_instance = null;
    private CheckPointSaveData m_checkPointData = null;

	private List<Trigger_CheckPoint> m_checkPoints = new List<Trigger_CheckPoint>();

    public event CheckPointEventHandler CheckPointCrossed;

    // List of the Checkpoints in the scene
	public List<Trigger_CheckPoint> CheckPoints { get { return m_checkPoints; } }

    // info about last checkpoint crossed
    // if the player has not crossed any checkpoints yet, returns null
    public CheckPointSaveData CheckPointData {
        get { 
            return m_checkPointData; 
        }
    }

	public static CheckPointManager Instance
	{
		get
		{
			// With no instance yet, this builds a new GameObject with the component, whose Awake
			// marks it to survive scene loads.
			return m_instance ?? (m_instance = new GameObject("Check Point Manager").AddComponent<CheckPointManager>());
		}
	}

	public void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void LevelStarted()
    {
		Trigger_CheckPoint[] checkPoints = FindObjectsOfType<Trigger_CheckPoint>();

		foreach (Trigger_CheckPoint checkPoint in checkPoints)
		{
			checkPoint.Activate();
			// As children of the persistent manager, checkpoints outlive their scene until
			// ReleaseLevelCheckPoints unparents them.
			checkPoint.transform.parent = gameObject.transform;
			m_checkPoints.Add(checkPoint);
		}

		// Sorts by x so that index 0 is the leftmost: x = 30, 5, 12 becomes 5, 12, 30.
		// JumpToCheckPoint indexes this order.
		m_checkPoints = (from checkPoint in m_checkPoints
					  orderby checkPoint.transform.position.x ascending
					  select checkPoint).ToList();
	}

	public void ReleaseLevelCheckPoints()
	{
		foreach (Trigger_CheckPoint checkPoint in m_checkPoints)
		{
			checkPoint.Deactivate();
			checkPoint.transform.parent = null;
		}
		
		m_checkPoints.Clear();
	}

    public void LevelCompleted()
    {
		ReleaseLevelCheckPoints ();
        // Null afterwards, so CheckPointData reports that no checkpoint has been crossed.
        m_checkPointData = null;
    }

    public void JumpToCheckPoint(int index)
    {
        // An out-of-range index is ignored; with 3 checkpoints only 0 to 2 act.
        if(index < 0 || index > CheckPoints.Count - 1)
            return;

        CheckPointEventArgs args = new CheckPointEventArgs(m_checkPoints[index]);
        // The snapshot is taken while the checkpoint is still listed and parented, before the
        // release and the game reset.
        CheckPointCrossing(args);
		ReleaseLevelCheckPoints ();
        Game.Instance().Reset();
    }
    
    public void CheckPointCrossing(CheckPointEventArgs eventArguments)
    {
        // The respawn point takes the checkpoint's x and y but keeps the player's current z.
        Vector3 playerPosition = eventArguments.CheckPoint.transform.position;
        playerPosition.z = Game.Instance().Player.Position.z;
        Vector3 cameraPosition = Game.Instance().MainCamera.Transform.position;
        bool cameraLocked = Game.Instance().MainCamera.Locked;
        bool levelType = eventArguments.CheckPoint.IsVehicleLevel;

        int primaryCurrent = Game.Instance().Player.PrimaryWeapon.CurrentClip;
        int primaryTotal = Game.Instance().Player.PrimaryWeapon.ReserveAmmo;

        // The secondary weapon's clip and reserve are both stored as -1.
        int secondaryCurrent = -1;
        int secondaryTotal = -1;

        m_checkPointData = new CheckPointSaveData(playerPosition, cameraPosition, cameraLocked, 
            levelType, primaryCurrent, primaryTotal, secondaryCurrent, secondaryTotal);

        // The data is saved either way; with no subscribers, only an error is logged.
        if (CheckPointCrossed != null)
        {
            CheckPointCrossed(this, eventArguments);
            return;
        }

        Debug.LogError("Check Point Crossing reported, but no Check Points are listening!");
    }
}
