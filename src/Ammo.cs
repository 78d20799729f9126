/*
 * Ammo item whose capacity and starting amount come from its AmmoDesc.
 */
using UnityEngine;
public class Ammo : Item 
{        
    public Ammo() : base()
    {
    }
    public AmmoDesc AmmoDesc
    { 
        get { return this.Desc as AmmoDesc; }
    }
    public int MaxAmmo
    {
        get { return this.AmmoDesc.m_maxAmmo; }
    }
    public int InitialAmmo
    {
        get { return this.AmmoDesc.m_initialAmmo; }
    }
    
    public void GainAmmo(int count)
    {
        // Negative counts spend ammo. For example, MaxAmmo 100, Quantity 95 and count 10 give 100.
        Quantity = Mathf.Clamp(Quantity + count, 0, MaxAmmo);
    }
}
