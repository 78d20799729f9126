/*
 * Serializable pair of a name and an integer, used in inspector lists.
 */
using UnityEngine;

[System.Serializable]
public class StringInt
{
    public string m_string;
    public int m_int;
}
