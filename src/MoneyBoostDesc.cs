/*
 * Holds a money boost's tuning values. Instantiate builds a MoneyBoost, binds it to this desc and
 * owner, and returns it as an Item.
 */
using UnityEngine;
using LitJson;

[CreateAssetMenu(menuName = "Desc/Item/Boost/MoneyBoost")]
public class MoneyBoostDesc : BoostDesc {
    public int DestructableCashBonus;
    public int CivSaveCashBonus;
    public int KillCashBonus;
    public int HeadshotCashBonus;
    public int MeleeKillCashBonus;

    public float DistanceCashMulitple;
    public float DistanceHeadStart;

    public override Item Instantiate(ICharacter owner) {
        Boost boost = new MoneyBoost();
        boost.Initialize(this, owner);
        return boost;
    }
}
