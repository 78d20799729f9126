/*
 * A serializable pair of a name and a boost resource path.
 */
using UnityEngine;
using System;

[System.Serializable]
public class MaxLevelBoostData
{
    public string Name;
    [ResourcePathString]
    public string BoostPath = string.Empty;
}
