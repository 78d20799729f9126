/*
 * Moves a truck by its Animator's root motion while pinning it to a fixed height, and keeps
 * animator speed states in step with dust particle effects. Start spawns the headlight and dust
 * effects as children of the socket object and configures the driver NPC; OnAnimatorMove then
 * applies each frame's root position and rotation. DriveFast, DriveMed and DriveSlow set one speed
 * bool true, clear the other two, and play only the matching dust instance, so they rely on Start
 * having created all three instances. The swerve and bump methods fire animator triggers, and
 * PlayVFX spawns a particle described by a VFXEvent at the socket.
 */
using UnityEngine;

public class Controller_TruckChapter4 : MonoBehaviour
{
    public Animator m_animator;
    public Controller_NPC m_driver;
    public GameObject m_socket;

    /// <summary>
    /// Height that OnAnimatorMove writes over the root position's Y every frame, so animation never
    /// moves the truck vertically.
    /// </summary>
    public float m_lockPos_Y = 3.0f;

    public ParticleSystem m_headlights;
    public ParticleSystem m_dustFast;
    private ParticleSystem m_dustFastInstance;
    public ParticleSystem m_dustMed;
    private ParticleSystem m_dustMedInstance;
    public ParticleSystem m_dustSlow;
    private ParticleSystem m_dustSlowInstance;

    public DamageTrigger m_damageTrigger;

    private void Start()
    {
        // The headlights are tilted -90 degrees about X relative to the socket; for example, a
        // socket at euler (0,45,0) gives (-90,45,0).
        ParticleSystem hl = Instantiate(m_headlights,
                                        m_socket.transform.position,
                                        Quaternion.Euler(m_socket.transform.rotation.eulerAngles + new Vector3(-90.0f, 0.0f, 0.0f))
                                        ) as ParticleSystem;
        hl.transform.parent = m_socket.transform;
        // If no driver is assigned in the inspector, the first Controller_NPC found in this object
        // or its children is used.
        if  (m_driver == null)
        {
            m_driver = GetComponentInChildren<Controller_NPC>();
        }
        if (m_driver)
        {
            // No longer disabling driver because he has voice over for
            // when you pass the railroad.
            m_driver.enabled = true;
            // Disable NPC interaction
            m_driver.m_active = false;
            // Do not let the NPC be removed
            m_driver.Driving = true;
        }
        if (m_dustFast)
        {
            m_dustFastInstance = Instantiate(m_dustFast, m_socket.transform.position, m_socket.transform.rotation) as ParticleSystem;
            m_dustFastInstance.transform.parent = m_socket.transform;
        }

        if (m_dustMed)
        {
            m_dustMedInstance = Instantiate(m_dustMed, m_socket.transform.position, m_socket.transform.rotation) as ParticleSystem;
            m_dustMedInstance.transform.parent = m_socket.transform;
        }

        if (m_dustSlow)
        {
            m_dustSlowInstance = Instantiate(m_dustSlow, m_socket.transform.position, m_socket.transform.rotation) as ParticleSystem;
            m_dustSlowInstance.transform.parent = m_socket.transform;
            // Only the slow dust is explicitly started here; the fast and medium dust wait until a
            // Drive method plays them.
            m_dustSlowInstance.Play();
        }
    }

    void Update()
    {

    }

    void OnAnimatorMove()
    {
        Vector3 root_rout = m_animator.rootPosition;
        Vector3 root_roue = m_animator.rootRotation.eulerAngles;
        bool nan = float.IsNaN(root_rout.x)
            || float.IsNaN(root_rout.y)
            || float.IsNaN(root_rout.z)
            || float.IsNaN(root_roue.x)
            || float.IsNaN(root_roue.y)
            || float.IsNaN(root_roue.z);

        // If any root value is NaN, the transform is left as it was for this frame and the
        // animator is rebound.
        if (nan)
        {
            Debug.LogError("Quaternion Error!");
            m_animator.Rebind();
        }
        else
        {
            // A root position of (10, 0.4, 5) with the default height becomes (10, 3, 5).
            root_rout.y = m_lockPos_Y;
            transform.position = root_rout;
            transform.eulerAngles = root_roue;
        }
    }

    public void DriveFast()
    {
        m_animator.SetBool("Fast", true);
        m_dustFastInstance.Play();
        m_animator.SetBool("Medium", false);
        m_dustMedInstance.Stop();
        m_animator.SetBool("Slow", false);
        m_dustSlowInstance.Stop();
    }
    public void DriveMed()
    {
        m_animator.SetBool("Fast", false);
        m_dustFastInstance.Stop();
        m_animator.SetBool("Medium", true);
        m_dustMedInstance.Play();
        m_animator.SetBool("Slow", false);
        m_dustSlowInstance.Stop();
    }
    public void DriveSlow()
    {
        m_animator.SetBool("Fast", false);
        m_dustFastInstance.Stop();
        m_animator.SetBool("Medium", false);
        m_dustMedInstance.Stop();
        m_animator.SetBool("Slow", true);
        m_dustSlowInstance.Play();
    }
    public void SwerveLeft()
    {
        m_animator.SetTrigger("Swerve Left");
    }
    public void SwerveRight()
    {
        m_animator.SetTrigger("Swerve Right");
    }
    public void RailroadBump()
    {
        m_animator.SetTrigger("Railroad Bump");
    }

    public void PlayVFX(GameObject data)
    {
        VFXEvent vfx = data.GetComponent<VFXEvent>();
        // If data has no VFXEvent or the VFXEvent has no particle, nothing is spawned.
        if (vfx != null && vfx.m_particle != null)
        {
            ParticleSystem ps = Instantiate(vfx.m_particle, m_socket.transform.position, m_socket.transform.rotation) as ParticleSystem;
            // A particle that is not attached stays at its spawn point in the world instead of
            // following the truck.
            if (vfx.m_bAttach)
            {
                ps.transform.parent = m_socket.transform;
            }
        }
    }

}
