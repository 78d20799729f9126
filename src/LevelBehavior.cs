using UnityEngine;

/// <summary>
/// Level Behavior script.
/// 
/// This class applies the level's start settings.
/// </summary>
public class LevelBehavior : MonoBehaviour
{
    /// <summary>
    /// The level's data.
    /// </summary>
    public LevelDesc m_levelDesc;

    /// <summary>
    /// Gets the floor minimum height.
    /// </summary>
    /// <value>The minimum height.</value>
    public float FloorMin { get { return m_levelDesc != null ? m_levelDesc.m_minimumYPosition : 0.0f; } }

    /// <summary>
    /// The level's default footstep sound
    /// </summary>
    public AudioEventRandom m_defaultFootstepAudio;

    /// <summary>
    /// Gets the default footstep audio for the character to play.
    /// </summary>
    /// <value>The footstep audio.</value>
    public AudioEventRandom FootstepAudio { get { return m_defaultFootstepAudio; } }

    /// <summary>
    /// On start, perform start up level functions based on the LevelDesc
    /// which holds the info for this level.
    /// </summary>
    void LateUpdate()
    {
        // Without a LevelDesc, nothing is applied and this runs no more.
        if (m_levelDesc == null)
        {
            Debug.LogError("ERROR Level::Start has invalid m_levelDesc.");
            this.enabled = false;
            return;
        }

        // Start settings apply only when no checkpoint data exists; when restarting from a
        // checkpoint they are skipped.
        if(CheckPointManager.Instance.CheckPointData == null)
        {
            if (!string.IsNullOrEmpty(m_levelDesc.m_startCustomAnim))
            {
                Game.Instance().Player.PlayCustomAnimation(m_levelDesc.m_startCustomAnim, false);
            }

            if (m_levelDesc.m_startStanding)
            {
                Controller_Runner player = Game.Instance().Player;
                player.StartRunning();
                // Idle is set after StartRunning, so the player begins standing still.
                player.MovementOverride(EPlayerMovement.Idle);
                player.AimState = AimingType.None;
            }

            if (m_levelDesc.m_startLockCamera)
            {
                Game.Instance().MainCamera.Lock();
            }

            if (m_levelDesc.m_startLockInput)
            {
                Game.Instance().InputManager.Locked = true;
            }
        }

        // Runs once, in the first LateUpdate, after every Update of that frame.
        this.enabled = false;
    }
}
