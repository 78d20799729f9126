using UnityEngine;
using LitJson;

/// <summary>
/// Tuning for SamaritanBoost rescue rewards.
/// </summary>
[CreateAssetMenu(menuName = "Desc/Item/Boost/SamaritanBoost")]
public class SamaritanBoostDesc : BoostDesc {
    public int CivSaveHealthBonus;
    /// <summary>
    /// Paid only when CivSaveHealthBonus is also positive.
    /// </summary>
    public int CivSaveXPBonus;

    public override Item Instantiate(ICharacter owner) {
        Boost boost = new SamaritanBoost();
        boost.Initialize(this, owner);
        return boost;
    }
}
