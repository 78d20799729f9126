/*
 * Flings a detached body piece away when BreakOff is called and hands it back to its owner
 * afterwards. BreakOff stores the caller's direction, magnitude and end handler, pushes the
 * Rigidbody with a randomised force and plays the blood particles. Those particles are built once
 * in Awake under the fx socket, only when a prefab is set. Three seconds later the DisablePart
 * coroutine passes the piece to the stored handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rust.ObjectPooling;

public class BodyPart : MonoBehaviour, IRecyclable
{
    public ParticleSystem m_bloodParticlePrefab;

    public GameObject m_fxSocket;

    private ParticleSystem m_bloodParticles;

    private BreakAwayEndDelegate m_breakAwayEndHandler;

    public Vector3 m_breakDirection = Vector3.up;

    public float m_breakMagnitude = 100f;

    public BodyPart()
    {
    }

    private void Awake()
    {
        if (m_bloodParticlePrefab != null)
        {
            m_bloodParticles = Instantiate(m_bloodParticlePrefab, m_fxSocket.transform.position, m_fxSocket.transform.rotation) as ParticleSystem;
            m_bloodParticles.transform.parent = m_fxSocket.transform;
        }
    }

    #region IRecyclable implementation

    public void OnSpawnFromPool()
    {

    }

    public void OnRecycle()
    {

    }

    #endregion // IRecyclable implementation

    public void BreakOff(Vector3 direction, float magnitude, BreakAwayEndDelegate endBreakHandler)
    {
        m_breakDirection = direction;
        m_breakMagnitude = magnitude;
        m_breakAwayEndHandler = endBreakHandler;
        // The random term always adds one unit upward plus up to one unit sideways on x and z, so
        // pieces scatter and rise.
        Vector3 extraRandomForce = new Vector3(UnityEngine.Random.Range(-1f, 1f), 1f, UnityEngine.Random.Range(-1f, 1f));
        // Magnitude is divided by 100, so the default 100 applies the summed vector at scale 1;
        // for example, direction (1,0,0) with a random term of (0.5,1,-0.2) pushes with
        // (1.5,1,-0.2).
        base.GetComponent<Rigidbody>().AddForce((m_breakDirection + extraRandomForce) * (m_breakMagnitude / 100f));
        if (m_bloodParticles != null)
        {
            gameObject.SetActive(true);
            m_bloodParticles.Play();
        }
        StartCoroutine("DisablePart");
    }

    private IEnumerator DisablePart()
    {
        yield return new WaitForSeconds(3f);
        // The handler is read from the field when the wait ends, so a later BreakOff on the same
        // piece replaces whichever handler this call stored.
        m_breakAwayEndHandler(this);
    }
}
