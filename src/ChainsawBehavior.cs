/*
 * Accessory behaviour that only adds an Animator reference for the chainsaw prefab.
 */
using UnityEngine;


public class ChainsawBehavior : AccessoryBehavior
{
    public Animator m_animator;
}
