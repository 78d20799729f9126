/*
 * An ammo asset holds the starting, maximum, cost and per-unit amounts, and Instantiate builds an
 * Ammo item bound to this desc and an owner.
 */
using UnityEngine;
[CreateAssetMenu(menuName="Desc/Item/Ammo")]
public class AmmoDesc : ItemDesc
{
    public int m_initialAmmo = 1;
    public int m_maxAmmo = 100;
    public int m_ammoCost = 5;
    public int m_ammoPerUnit = 10;
    
    public override Item Instantiate(ICharacter owner)
    {
        Ammo item = new Ammo();
        item.Initialize(this, owner);
        return item;
    }    
}
