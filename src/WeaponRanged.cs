using UnityEngine;

public class WeaponRanged : Weapon
{
    private Inventory m_inventory;
    private Item m_boost;
    protected int m_reserveAmmo;

    public WeaponRangedDesc WeaponRangedDesc { get; protected set; }

    public WeaponRangedDesc.AttributeData Attributes
    {
        get
        {
            if( WeaponRangedDesc != null && LevelIdx < WeaponRangedDesc.Attributes.Length)
                return WeaponRangedDesc.Attributes[LevelIdx];
            return null;
        }
    }

    public int Damage { get { return Attributes.StoppingPower; } }
    public bool ClipEmpty { get { return CurrentClip == 0; } }
    public int CurrentClip { get; set; }
    public EPlayerMovement InitialMovement { get { return WeaponRangedDesc.m_initialMovement; } }
    public int BonusClipSize { get; set; }
    public int ClipSize { get { return Attributes.ClipSize + BonusClipSize; } }
    public int ReloadAmount { get { return Attributes.ReloadAmount + ReloadBonus; } }
    public EPlayerMovement ReloadMovement { get { return WeaponRangedDesc.m_reloadMovement; } }
    public bool ReloadAimForward { get { return WeaponRangedDesc.m_reloadAimForward; } }
    public int ReloadBonus { get; set; }

    public string EquippedAmmoType
    {
        get { return m_param1; }
        set { m_param1 = value; }
    }

    public Ammo Ammo { get; protected set; }
    /// <summary>
    /// Bonus ammo sits on top of the stored reserve and is spent first by Reload and FireWeapon.
    /// </summary>
    public int ReserveAmmo { get { return m_reserveAmmo + BonusAmmo; } }
    public int BonusAmmo { get; set; }
    public bool OutOfAmmo { get { return (ReserveAmmo <= 0 && !(CurrentClip > 0)); } }
    public int AccuracyBonus { get; set; }
    /// <summary>
    /// Accuracy is capped at 100. For example, 90 plus a bonus of 15 gives 100.
    /// </summary>
    public int Accuracy { get { return Attributes.Accuracy + AccuracyBonus <= 100 ? Attributes.Accuracy + AccuracyBonus : 100; } }
    public int StoppingPowerBonus { get; set; }
    public int StoppingPower { get { return Attributes.StoppingPower + StoppingPowerBonus; } }
    public int PiercingBonus { get; set; }
    public int Piercing { get { return Attributes.Piercing + PiercingBonus; } }

    public int AmmoCount
    {
        get { return Ammo != null ? Ammo.Quantity : 0; }
        protected set 
        {
            if (Ammo != null)
            {
                Ammo.Quantity = value;
            }
        }
    }

    public int AmmoCost
    {
        get { return Ammo != null ? ((AmmoDesc)Ammo.Desc).m_ammoCost : 0; }
    }

    public int AmmoPerUnit
    {
        get { return Ammo != null ? ((AmmoDesc)Ammo.Desc).m_ammoPerUnit : 0; }
    }

    public AmmoDesc DefaultAmmoID
    {
        get { return WeaponRangedDesc.m_ammoDescs[0]; }
    }

    public int InitialAmmo
    {
        get
        {
            if ( Ammo != null)
            {
                int result = Attributes.MaxAmmo;
                return result;
            }
            return 0;
        }
    }

    public int MaxAmmo {
        get
        {
            if (Ammo != null)
            {
                int result = Attributes.MaxAmmo;
                return result ;
            }
            return 0;
        }
    }

    public bool HasAmmo {
        get
        {
            // This uses the raw reserve and ignores BonusAmmo, unlike OutOfAmmo.
            return (CurrentClip + m_reserveAmmo) > 0;
        }
    }

    public override void Initialize(ItemDesc desc, ICharacter owner)
    {
        base.Initialize(desc, owner);   
        // m_owner is set by base.Initialize and must have an Inventory component, or m_inventory
        // stays null and PostInit does nothing.
        m_inventory = m_owner.GetTransform().gameObject.GetComponent<Inventory>();
        WeaponRangedDesc = (WeaponRangedDesc)desc;
    }

    public override void PostInit()
    {
        if (NotOwned)
            return;
        //Get the ammo the weapon uses.
        if (m_inventory != null)
        {
            // An empty ammo type means the default ammo; otherwise the saved type is looked up by
            // name.
            if (EquippedAmmoType == string.Empty)
            {
                Item item = m_inventory.GetItem(DefaultAmmoID);
                if (item != null && item is Ammo)
                {
                    Ammo = item as Ammo;
                    EquippedAmmoType = Ammo.Desc.m_name;
                }
            }
            else
            {
                Item item = m_inventory.GetItem(EquippedAmmoType);
                if (item != null && item is Ammo)
                {
                    Ammo = item as Ammo;
                    EquippedAmmoType = Ammo.Desc.m_name;
                }
            }


            if (Ammo == null)
            {
                if (DefaultAmmoID != null)
                {
                    // Missing ammo is created at the level-0 maximum and saved, and fills the clip
                    // and reserve below.
                    Ammo = m_inventory.AddItem(DefaultAmmoID, WeaponRangedDesc.Attributes[0].MaxAmmo) as Ammo;
                    Debug.Log("WARNING WeaponRanged::Start Owner has no ammunition equipped for the current weapon. Ammo Created");
                    m_inventory.SaveInventory();
                }

                if (Ammo == null)
                {
                    Debug.Log("WARNING WeaponRanged::Start Owner has no ammunition equipped for the current weapon.");
                    return;
                }
            }

            // Must set these after WeaponRanged::Start.
            m_reserveAmmo = Mathf.Min(Ammo.Quantity, MaxAmmo);
            CurrentClip = Mathf.Min(m_reserveAmmo, ClipSize);
            m_reserveAmmo -= CurrentClip;
            //update the HUD to display.
            UpdateAmmoOnHUD(true);
        }
    }

    public void Reload(int count)
    {
        if (!CanReload())
            return;

        // How much reserve can we take out of?
        int spaceInClip = ClipSize - CurrentClip;
        // The load is bounded by the request, the free clip space and the reserve with its bonus
        // ammo. A clip of 3 out of 8 with reserve 2 and count 10 loads 2.
        int amountToLoad = Mathf.Min(count, spaceInClip);
        amountToLoad = Mathf.Min(amountToLoad, ReserveAmmo);
        // Perform the load
        CurrentClip += amountToLoad;

        // HANDLE NO AMMO MODE
        if( !SingletonMonoBehaviour<GameData>.Instance.Options.UnlimitedAmmo )
        {
            // Additional ammo is lost first
            if( BonusAmmo > 0 )
            {
                // Bonus ammo pays first. Bonus 3 with 5 loaded leaves bonus -2, so 2 more come out
                // of the reserve and the bonus is reset to 0.
                BonusAmmo -= amountToLoad;
                if( BonusAmmo >= 0 )
                    amountToLoad = 0; // Bonus ammo is deplleted, no additional reserve was used.
                else
                {
                    amountToLoad = -BonusAmmo;
                    BonusAmmo = 0; // There's a bit extra taken out of the reserve, amountToLoad is the amount that was reduced
                }
            }

            m_reserveAmmo -= amountToLoad;
        }

        UpdateAmmoOnHUD(false);
    }

    public void ForceReloadOne()
    {
        // Loads one round without checking bonus ammo or the unlimited-ammo option.
        if( ClipSize > CurrentClip && m_reserveAmmo > 0 )
        {
            //decrement our current reserve amount.
            m_reserveAmmo--;

            //increment our reload clip amount by one.
            CurrentClip++;

            UpdateAmmoOnHUD(false);
        }
    }

    public void FillClip(int count)
    {
        if (Ammo == null)
        {
            Debug.Log("WARNING WeaponRanged::Start Owner has no ammunition equipped for the current weapon.");
            return;
        }

        // How much reserve can we take out of?
        int spaceInClip = ClipSize - CurrentClip;
        int amountToLoad = Mathf.Min(count, spaceInClip);
        amountToLoad = Mathf.Min(amountToLoad, m_reserveAmmo);
        // Perform the load
        CurrentClip += amountToLoad;

        // Give back the unused ammo
        int amountToGiveBack = count - amountToLoad;
        // The whole count is added to the inventory, but only the part not loaded into the clip
        // goes to the reserve.
        m_reserveAmmo += amountToGiveBack;
        Ammo.GainAmmo(count);
    }

    public void ShaveOffExtraAmmo()
    {
        // Only the inventory quantity is capped; m_reserveAmmo and the clip are left as they are.
        if (Ammo.Quantity > MaxAmmo)
            Ammo.Quantity = MaxAmmo;
    }

    public void GiveAmmo(int count)
    {
        if (Ammo == null)
        {
            Debug.Log("WARNING WeaponRanged::Start Owner has no ammunition equipped for the current weapon.");
            return;
        }

        m_reserveAmmo += count;
        Ammo.GainAmmo(count);
    }

    /// <summary>
    /// Verify whether or not weapon can be fired.
    /// </summary>
    public bool CanUse()
    {
        return (CanFire() || CanReload());
    }

    public bool CanFire()
    {
        return (CurrentClip > 0);
    }

    /// <summary>
    /// Verify whether or not weapon can be reloaded.
    /// </summary>
    public bool CanReload()
    {
        // dont reload when clip is full.
        if (ClipSize <= CurrentClip)
            return false;

        // if total ammo is less than the ammo needed to reload, dont reload.
        if (ReserveAmmo <= 0)
            return false;

        // got ammo? reload.
        return true;
    }

    public virtual void ReadyWeaponForFire()
    {
        if ( m_weaponBehaviour != null)
        {
            m_weaponBehaviour.ReadyWeaponForFire();
        }
    }

    public void FireWeapon(Vector3 target)
    {
        // With no behaviour attached or an empty clip, the shot is dropped silently.
        if (m_weaponBehaviour == null || !CanFire())
            return;

        //NEW decrement clip ammo.
        Inventory inventory = Game.Instance().Player.GetComponent<Inventory>();
        if (inventory != null && Ammo != null )
        {
            // In unlimited-ammo mode neither the clip nor the inventory is reduced.
            if( !SingletonMonoBehaviour<GameData>.Instance.Options.UnlimitedAmmo )
            {
                // Additional ammo is lost first
                if( BonusAmmo > 0 )
                {
                    // A shot paid from bonus ammo leaves the inventory quantity unchanged; the
                    // clip still drops by one.
                    BonusAmmo--;
                }
                else if (Ammo != null)
                {                
                    Ammo.GainAmmo(-1);
                }

                CurrentClip--;

                //update HUD to reflect the changes.
                UpdateAmmoOnHUD(false);
            }

            //fire!
            m_weaponBehaviour.FireWeapon(target);
        }

        // The primary slot only switches when the secondary still has ammo. The special slot
        // always switches, after a longer delay.
        if( OutOfAmmo )
        {
            // Out of ammo, switch weapons
            if( WeaponRangedDesc.m_equipmentSlot == EEquipmentSlot.PrimaryWeapon && !Game.Instance().Player.SecondaryWeapon.OutOfAmmo )
            {
                Game.Instance().Player.SwitchRangedWeaponWithDelay(.5f);
            }
            else if( WeaponRangedDesc.m_equipmentSlot == EEquipmentSlot.SpecialWeapon )
            {
                Game.Instance().Player.SwitchRangedWeaponWithDelay(1f);
            }
        }
    }

    public void StopFiring()
    {
        if( m_weaponBehaviour == null )
            return;

        m_weaponBehaviour.StopFiring();
    }

    public InputMessage.InputType GetInputMethod()
    {
        // Throws if no behaviour is attached, unlike the guarded fire and stop calls.
        return m_weaponBehaviour.GetInputMethod();
    }

    #region COMMUNICATION WITH GUI

    /// <summary>
    /// Used to trigger the HUD to update to the current clip count.
    /// </summary>
    private void UpdateAmmoOnHUD(bool updateBoth = false)
    {
        if (SingletonMonoBehaviour<GameEventManager>.Instance != null)
        {
            // Both-counters updates are only sent from PostInit; later changes send the single
            // AmmoUpdateHUD event.
            if (updateBoth != false)
            {
                SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.AmmoUpdateHUD_Both, null);
            }
            else
            {
                SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.AmmoUpdateHUD, null);
            }
        }
    }

    #endregion
}
