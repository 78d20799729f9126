/*
 * A train object driven by animation events: OnAnimComplete_Drive destroys it two seconds after
 * the call. PlayVFX spawns a VFXEvent's particle system at the socket.
 */
using UnityEngine;

public class Controller_Train : MonoBehaviour
{
    public Animator m_animator;
    public GameObject m_socket;
    public DamageTrigger m_damageTrigger;

    void Start()
    {
    }

    void Update()
    {

    }

    public void OnAnimComplete_Drive()
    {
        Destroy(gameObject, 2.0f);
    }

    public void PlayVFX(GameObject data)
    {
        VFXEvent data2 = data.GetComponent<VFXEvent>();
        if (data2 != null && data2.m_particle != null)
        {
            // The effect is spawned with the socket's pose and is parented to the socket only when
            // m_bAttach is set, so it follows the train.
            ParticleSystem tempSystem = Instantiate(data2.m_particle, m_socket.transform.position, m_socket.transform.rotation) as ParticleSystem;
            if (data2.m_bAttach)
            {
                tempSystem.transform.parent = m_socket.transform;
            }
        }
        return;
    }
}
