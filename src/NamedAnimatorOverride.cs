/*
 * Serializable pair of a name and an override given as a resource path.
 */
using UnityEngine;

[System.Serializable]
public class NamedAnimatorOverride
{
    public string m_name;
    [ResourcePathString]
    public string m_override;
}
