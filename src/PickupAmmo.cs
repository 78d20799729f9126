/*
 * When activated in survival mode with a positive m_ammoCount, awards that many rounds to the
 * player's current ammo reserve; otherwise does nothing.
 */
using UnityEngine;

public class PickupAmmo : Pickup {

    public int m_ammoCount = 1;

	public override void ActivatePickup() {

        
        if (m_ammoCount > 0 && Game.Instance().SurvivalMode) {
            int numAmmo = m_ammoCount;
            Game.Instance().Player.AwardAmmo(numAmmo, AmmoLocation.CurrentReserve);
        }
	}

    public void Reset() {
    }

}
