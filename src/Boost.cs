/*
 * Base boost item whose BeginBoost and EndBoost hooks do nothing unless overridden.
 */
using UnityEngine;
using System;

[Serializable]
public class Boost : Item
{
    public virtual void BeginBoost()
    {

    }

    public virtual void EndBoost()
    {

    }
}
