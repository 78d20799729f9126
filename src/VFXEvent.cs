/*
 * A data component describes a particle effect. Train and Truck PlayVFX read only m_particle and
 * m_bAttach.
 */
using UnityEngine;

public class VFXEvent : MonoBehaviour {

    public ParticleSystem m_particle;
    public bool m_bAttach;
    public Vector3 m_offset;
    public Vector3 m_rotation;
    
    public string m_boneName;
    public bool   m_playOnBlendTree;
}
