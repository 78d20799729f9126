/*
 * Tuning values for a samaritan boost, with a default health bonus of 100 and every other value
 * zero. Instantiate creates a SamaritanBoost bound to this desc and owner.
 */
using UnityEngine;
using LitJson;

[CreateAssetMenu(menuName = "Desc/Item/Boost/SamaritanBoost")]
public class SamaritanBoostDesc : BoostDesc {
    public int CivSaveHealthBonus = 100;
    public int DestructableCashBonus = 0;
    public int CivSaveXPBonus = 0;
    public int KillCashBonus = 0;
    public int HeadshotCashBonus = 0;
    public int MeleeKillCashBonus = 0;
    public float DistanceCashMulitple = 0;
    public float DistanceHeadStart = 0;

    public override Item Instantiate(ICharacter owner) {
        Boost boost = new SamaritanBoost();
        boost.Initialize(this, owner);
        
        return boost;
    }
}
