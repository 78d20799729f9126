/*
 * A truck is driven by animator booleans and animation events and can carry a Controller_NPC
 * driver. Start attaches a headlight effect to the socket and puts the driver into an inactive,
 * driving state. OnAnimEvent_DriverExit releases the driver. OnAnimEvent_Crash disables the damage
 * trigger's collider, spawns an NPC from an optional spawn point and schedules destruction.
 * PlayVFX spawns VFXEvent particles at the socket.
 */
using UnityEngine;

public class Controller_Truck : MonoBehaviour {

    public Animator m_animator;
    public Controller_NPC m_driver;
    public GameObject m_socket;
    public ParticleSystem m_headlights;
    public DamageTrigger m_damageTrigger;
    public GameObject m_spawnNPC;


    void Start()
    {
        // m_headlights and m_socket must be assigned. The headlights follow the socket, turned -90
        // degrees on X from it.
        ParticleSystem tempSystem = Instantiate(m_headlights, m_socket.transform.position, Quaternion.Euler(m_socket.transform.rotation.eulerAngles + new Vector3(-90, 0.0f, 0.0f))) as ParticleSystem;
        tempSystem.transform.parent = m_socket.transform;

        // When no driver is assigned, the first Controller_NPC among the children is used; if none
        // is found, every driver step is skipped.
        if (m_driver == null)
        {
            m_driver = GetComponentInChildren<Controller_NPC>();
        }
        if (m_driver)
        {
            m_driver.enabled = true;
            m_driver.m_active = false;
            m_driver.Driving = true;
        }
    }

    void Update()
    {
        
    }
    public void Drive()
    {
        m_animator.SetBool("Drive", true);
    }
    public void Crash()
    {
        m_animator.SetBool("Crash", true);
    }

    public void OnAnimComplete_Drive()
    {
        Destroy(gameObject, 10.0f);
    }
    public void OnAnimEvent_DriverExit()
    {
        if (m_driver)
        {
            m_driver.Driving = false;
            // The driver is unparented so it stops moving with the truck before it becomes active
            // again.
            m_driver.transform.parent = null;
            m_driver.m_active = true;
        }
    }
    public void OnAnimEvent_Crash()
    {
        if (m_damageTrigger != null)
        {
            m_damageTrigger.GetComponent<Collider>().enabled = false;
        }
        if (m_spawnNPC != null && m_spawnNPC.GetComponent<NPCSpawnPoint>())
        {
            m_spawnNPC.GetComponent<NPCSpawnPoint>().SpawnActor();
        }
        // If OnAnimComplete_Drive also ran, the earlier of its 10 s timer and this 60 s timer
        // removes the object.
        Destroy(gameObject, 60.0f);
    }


    public void PlayVFX(GameObject data)
    {
        VFXEvent data2 = data.GetComponent<VFXEvent>();
        if (data2 != null && data2.m_particle != null)
        {
            ParticleSystem tempSystem = Instantiate(data2.m_particle, m_socket.transform.position, m_socket.transform.rotation) as ParticleSystem;
            if (data2.m_bAttach)
            {
                tempSystem.transform.parent = m_socket.transform;
            }
            
        }
        return;
    }    
}
