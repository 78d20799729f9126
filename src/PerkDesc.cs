/*
 * Boost description that stores effect asset paths and reward amounts for health, XP and cash. It
 * defines no Instantiate override, so item creation comes from BoostDesc.
 */
using UnityEngine;
using LitJson;

[CreateAssetMenu (menuName = "Desc/Item/Boost/Perk")]
public class PerkDesc : BoostDesc
{
    [Header("Effects")]
    [SerializeField]
    protected string m_vfxPath;
    [SerializeField]
    protected string m_sfxPath;
    public string VFXPath {
        get {
            return m_vfxPath;
        }
        set {
            m_vfxPath = value;
        }
    }
    public string SFXPath {
        get {
            return m_sfxPath;
        }
        set {
            m_sfxPath = value;
        }
    }

    [Header("Rewards")]
    public int Health;
    public int XP;
    public int Cash;


}
