/*
 * Asset for a plain Boost whose m_chance defaults to 1. Instantiate returns an initialized Boost.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Desc/Item/Boost/Boost")]
public class BoostDesc : ItemDesc
{
    public float m_chance = 1.0f;
    public override Item Instantiate(ICharacter owner)
    {
        Boost instance = new Boost();
        instance.Initialize(this, owner);
        return instance;
    }
}
