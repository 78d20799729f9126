/*
 * Turns a destroyed object into a weighted random reward for the player. Start sums the entry
 * weights and picks a socket for effects. On activation, when the Destructible on the same object
 * has its drop active, ActivatePickup rolls an entry and lets the Destructible's guaranteed flags
 * override it. It then checks the slot and hands off to one Award method. Ammo, cash and accessory
 * awards apply only in survival mode, health regardless, and each award that applies spawns a
 * pooled particle effect on the socket; Start must run first, since the roll depends on the summed
 * weight.
 */
using UnityEngine;

[System.Serializable]
public class PickupEntry
{
    public EEquipmentSlot ItemSlot;
    /// <summary>
    /// Relative odds of this entry in the weighted roll; the weights of all entries are summed once
    /// in Start.
    /// </summary>
    public int Weight;
    public float Chance = 0.5f;
}

public class PickupRandom : Pickup 
{
    /// <summary>
    /// Parent for spawned effects; if left empty, Start fills it from the Destructible's
    /// GlintSocket or, failing that, this object.
    /// </summary>
    public GameObject m_particleSocket;

    /// <summary>
    /// Candidate rewards in roll order; the search for an eligible slot walks this array from the
    /// rolled entry and wraps to the start.
    /// </summary>
    public PickupEntry[] PickupEntries;

    /// <summary>
    /// Resource path handed to the object pool for this reward's effect; an empty path means no
    /// effect is spawned.
    /// </summary>
    [SerializeField]
    [ResourcePathString]
    protected string m_cashParticle;

    [ResourcePathString]
    [SerializeField]
    protected string m_ammoParticle;

    [ResourcePathString]
    [SerializeField]
    protected string m_healthParticle;

    // max chance based on weight
    private int m_maxWeight = 0;

    public int PickupCount = 1;

    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
	void Start () 
	{
        // check for an optional improve pickup vfx particle system socket
        if (m_particleSocket == null)
        {
            m_particleSocket = GetComponent<Destructible>().GlintSocket;
            if (m_particleSocket == null)
            {
                m_particleSocket = gameObject;
            }
        }

        // Totals the weights once; SelectRandomEquipmentSlot rolls from 0 up to and including this
        // total.
        for (int iEntry = 0; iEntry < PickupEntries.Length; ++iEntry)
        {
            m_maxWeight += PickupEntries[iEntry].Weight;
        }
	}

    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    void Update()
    {
	
	}

    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
	public override void ActivatePickup() 
    {
        Destructible thisDestructible = GetComponent<Destructible>();
        // Nothing is awarded unless the Destructible on this object has its drop active.
        if (thisDestructible.DropActive)
        {
            //--------------------------------------
            // Get Randomized Slot
            //--------------------------------------
            Inventory playerInventory = Game.Instance().Player.GetComponent<Inventory>();

            // The inventory decides which entries are eligible, so without one no reward is
            // chosen.
            if (playerInventory == null)
            {
                Debug.LogWarning("WARNING: PickupRandom::ActivatePickup Player has no Inventory Component.");
                return;
            }

            int numRandomGenerations = SelectRandomEquipmentSlot(playerInventory);
            // The rolled slot is only a default: the guaranteed flags below replace it, checked
            // cash, ammo, accessory, accessory pickup in that order, so with cash and ammo both
            // set, cash wins.
            EEquipmentSlot itemSlot = PickupEntries[numRandomGenerations].ItemSlot;

            // Cash is an exclusive case, please define this with the destructible drop items.
            if (thisDestructible.GuaranteedCash)
            {
                itemSlot = EEquipmentSlot.Cash;
            }
            // Ammo is an exclusive case, please define this with the destructible drop items.
            else if (thisDestructible.GuaranteedAmmo)
            {
                itemSlot = EEquipmentSlot.PrimaryAmmo;
            }
            // Accessory is an exclusive case, please define this with the destructible drop items.
            else if (thisDestructible.GuaranteedAccessory)
            {
                itemSlot = EEquipmentSlot.Accessory;
            }
            // Accessory pickup is an exclusive case, please define this with the destructible drop items.
            else if (thisDestructible.GuaranteedAccessoryPickup)
            {
                itemSlot = EEquipmentSlot.AccessoryPickup;
            }

            // When no entry qualifies, the search falls back to entry 0, whose slot may be NULL.
            if (itemSlot == EEquipmentSlot.NULL)
            {
                Debug.LogWarning("WARNING: PickupRandom::ActivatePickup PickupEntries contains no valid entires for the player.");
                return;
            }

            // Custom validations for specific slots.
            if (!Validate(itemSlot))
            {
                // Reached for weapon or other slots that Validate rejects; no reward is given.
                Debug.LogError("ERROR: PickupRandom::ActivatePickup Selected EquipmentSlot is not valid for use with pickups.");
                return;
            }

            // Both ammo slots share one award; Validate has already limited itemSlot to the cases
            // below.
            switch (itemSlot)
            {
                case EEquipmentSlot.PrimaryAmmo:
                case EEquipmentSlot.SecondaryAmmo:
                    AwardAmmo();
                    break;
                case EEquipmentSlot.Accessory:
                    AwardAccessory();
                    break;
                case EEquipmentSlot.AccessoryPickup:
                    AwardAccessory(true);
                    break;
                case EEquipmentSlot.Cash:
                    AwardCash();
                    break;
                case EEquipmentSlot.Health:
                    AwardHealth();
                    break;
            }
        }
	}


    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    private void AwardAmmo()
    {
        int numAmmo = 0;

        // Distribute Ammo Randomly
        int random = Random.Range(0, 100);
        // A roll of 0 to 99: 0–66 gives 2 rounds (67%), 67–89 gives 3 (23%), 90–99 gives 4 (10%);
        // a roll of 75 yields 3.
        if (random < 67)
        {
            numAmmo = 2;    // Small
        }
        else if (random < 90)
        {
            numAmmo = 3;    // Medium
        }
        else
        {
            numAmmo = 4;    // Large
        }

        // Ammo can go straight into the clip only when the held weapon sits in the primary weapon
        // slot.
        var destinationType = Game.Instance().Player.CurrentWeapon.EquipmentSlot == EEquipmentSlot.PrimaryWeapon
            ? AmmoLocation.CurrentClip
            : AmmoLocation.CurrentReserve;

        if (numAmmo > 0 && Game.Instance().SurvivalMode)
        {
            // Three times in four the ammo goes to reserve regardless; the remaining quarter uses
            // the destination chosen above.
            if (Random.value < 0.75f)
                Game.Instance().Player.AwardAmmo(numAmmo, AmmoLocation.CurrentReserve);
            else
                Game.Instance().Player.AwardAmmo(numAmmo, destinationType);

            SpawnVFX(m_ammoParticle);
        }
    }

    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    private void AwardCash()
    {
        float numCash = 0;

        // distribute cash randomly
        int random = Random.Range(0, 100);
        // Same split as ammo: 67% gives 3 cash, 23% gives 5, 10% gives 10; the float is cast back
        // to int when awarded.
        if (random < 67)
        {
            numCash = 3;    // Small
        }
        else if (random < 90)
        {
            numCash = 5;    // Medium
        }
        else
        {
            numCash = 10;    // Large
        }

        if (numCash > 0 && Game.Instance().SurvivalMode)
        {
            Game.Instance().OnPickUpCash((int)numCash);

            SpawnVFX(m_cashParticle);
        }
    }

    /// <summary>
    /// Gives a flat 5 cash with a fixed effect path instead of m_cashParticle, skipping the roll,
    /// the DropActive check and the slot search; survival mode is still required.
    /// </summary>
    public void ForceCashReward()
    {
        if (Game.Instance().SurvivalMode)
        {
            Game.Instance().OnPickUpCash(5);

            SpawnVFX("VFX/Pickups/p_pickup_money");
        }
    }

    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    private void AwardHealth()
    {
        // Health is the only award here not limited to survival mode.
        int numHP = 10;

        Game.Instance().Player.AddHP(numHP);

        SpawnVFX(m_healthParticle);
    }


    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    private void AwardAccessory(bool accessoryPickup = false)
    {
        // One unit goes to the accessory or the accessory pickup ammo location, chosen by the
        // flag; both show the ammo effect.
        int numAmmo = 1;

        if (Game.Instance().SurvivalMode)
        {
            if (accessoryPickup)
            {
                Game.Instance().Player.AwardAmmo(numAmmo, AmmoLocation.AccessoryPickup);
            }
            else 
            {
                Game.Instance().Player.AwardAmmo(numAmmo, AmmoLocation.Accessory); 
            }

            SpawnVFX(m_ammoParticle);
        }
    }

    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    private void SpawnVFX(string vfxPath)
    {
        // A missing path or socket skips the effect without affecting the reward.
        if (string.IsNullOrEmpty(vfxPath) == false && m_particleSocket != null)
        {
            GameObject spawnVFXObj = SingletonMonoBehaviour<Rust.ObjectPooling.ObjectPool>.Instance.Spawn(vfxPath, Vector3.zero, Quaternion.identity);
            if (spawnVFXObj != null)
            {
                ParticleSystem particleSys = spawnVFXObj.GetComponent<ParticleSystem>();
                if (particleSys != null)
                {
                    // Stopping and clearing before reparenting drops any particles the pooled
                    // object may still hold, so it restarts at the socket with zero local offset
                    // and rotation.
                    particleSys.Stop();
                    particleSys.Clear();
                    particleSys.transform.parent = m_particleSocket.transform;
                    particleSys.transform.localPosition = Vector3.zero;
                    particleSys.transform.localRotation = Quaternion.identity;
                    particleSys.Play();
                }
            }
        }
    }

    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    protected int SelectRandomEquipmentSlot(Inventory inventory)
    {
        // Random.Range with ints excludes its upper bound, so the roll covers 0 through
        // m_maxWeight. With weights 2, 3, 5 (total 10), rolls 0–2 pick entry 0, 3–5 entry 1 and
        // 6–10 entry 2.
        int iRoll = Random.Range(0, m_maxWeight + 1);

        // search for matching weight
        int iWeightSum = 0;
        int iFinalPick = 0;
        for (iFinalPick = 0; iFinalPick < PickupEntries.Length; ++iFinalPick)
        {
            iWeightSum += PickupEntries[iFinalPick].Weight;
            if (iRoll <= iWeightSum)
            {
                break;
            }
        }
        
        // get a valid item from the player's inventory
        int iValidPick = 0;
        // bWrapAround lets the first pass start at iFinalPick without tripping the stop test;
        // after one step, reaching iFinalPick again ends the search.
        bool bWrapAround = true;
        int iEntryIter = iFinalPick;
        while (iEntryIter < PickupEntries.Length)
        {

            if (!bWrapAround && iEntryIter == iFinalPick)
            {
                break;
            }

            // Cash always qualifies; any other entry qualifies only if the player has an item
            // equipped in that slot.
            if (PickupEntries[iEntryIter].ItemSlot == EEquipmentSlot.Cash || inventory.GetEquippedItem(PickupEntries[iEntryIter].ItemSlot) != null)
            {
                iValidPick = iEntryIter;
                break;
            }
           
            // Wraps from the last entry to entry 0: with 3 entries and a roll on entry 1, it
            // checks 1, 2, 0, then stops on reaching 1.
            if (iEntryIter == PickupEntries.Length - 1)
            {
                iEntryIter = 0;
            }
            else
            {
                iEntryIter++;
            }
            bWrapAround = false;
        }

        // If no entry qualified, this is still 0, so the caller gets entry 0 whatever its slot.
        return iValidPick;
    }

    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    protected bool Validate(EEquipmentSlot equipmentSlot)
    {
        // Only slots with an Award method pass; weapons and every other slot are rejected.
        switch (equipmentSlot)
        {
            case EEquipmentSlot.Accessory:
            case EEquipmentSlot.PrimaryAmmo:
            case EEquipmentSlot.SecondaryAmmo:
            case EEquipmentSlot.Cash:
            case EEquipmentSlot.Health:
            case EEquipmentSlot.AccessoryPickup:
                return true;

            // handled weapons, LowHealth, Special Character & Invalid Slots
            default:
                return false;
        }
    }

}
