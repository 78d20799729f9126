/*
 * Serializable pair of a name and a bool, used in inspector lists.
 */
using UnityEngine;

[System.Serializable]
public class StringBool
{
    public string m_string;
    public bool m_bool;
}
