using UnityEngine;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

#if UNITY_EDITOR
[ExecuteInEditMode]
#endif
public class Inventory : MonoBehaviour {
    #region public members
    public InventoryDesc  m_desc;
    public event System.Action OnInventoryChanged;
    public bool StartWithSecondary { get { return m_desc != null ? m_desc.StartWithSecondary : false; } }

    public WeaponDesc DefaultWeapon { get { return m_desc != null ? m_desc.DefaultWeapon : null; } }

    public WeaponDesc DefaultWeapon2 { get { return m_desc != null ? m_desc.DefaultWeapon2 : null; } }

    public WeaponDesc DefaultWeaponMelee { get { return m_desc != null ? m_desc.DefaultWeaponMelee : null; } }

    public AccessoryDesc DefaultAccessory { get { return m_desc != null ? m_desc.DefaultAccessory : null; } }
    #endregion

    #region member variables
    private List<Item> m_inventory = new List<Item>();
    public StoreDesc m_storeDesc;
    private Dictionary<EEquipmentSlot, Item> m_equipment = new Dictionary<EEquipmentSlot, Item>();
    private ICharacter m_owner;
    private bool IsDevInventory;
    #endregion


    public int SoftCurrency {
        get {
            return SingletonMonoBehaviour<GameData>.Instance.SoftCurrency;
        }
        set {
            SingletonMonoBehaviour<GameData>.Instance.SoftCurrency = value;
        }
    }
    public int HardCurrency {
        get {
            return SingletonMonoBehaviour<GameData>.Instance.HardCurrency;
        }
        set {
            SingletonMonoBehaviour<GameData>.Instance.HardCurrency = value;
        }
    }



    #region public member functions

    // Use this for initialization)
    void Start() {
        if( m_desc == null && !Game.Instance().SurvivalMode ) {
            Debug.LogError("ERROR Inventory::Awake has invalid desc.");
            return;
        }

        m_owner = this.GetComponent(typeof( ICharacter )) as ICharacter;
        if( m_owner == null ) {
            Debug.LogError("ERROR Inventory::Awake GameObject does not contain an ICharacter Component.");
            return;
        }

        LoadInventory();
    }

    public void AddCurrency( ECurrencyType currencyType, int quantity ) {
        switch( currencyType ) {
            case ECurrencyType.HardCurrency:
            SingletonMonoBehaviour<GameData>.Instance.HardCurrency += quantity;
            break;
            case ECurrencyType.SoftCurrency:
            SingletonMonoBehaviour<GameData>.Instance.SoftCurrency += quantity;
            break;
            default:
            Debug.LogError("ERROR: Inventory::AddCurrency Supplied unsupported currency type: " + currencyType.ToString());
            break;
        }
    }

    public Item AddItem( ItemDesc itemDesc, int quantity = 1 ) {
        Item inventoryItem = GetItem(itemDesc);
        if( inventoryItem == null ) {
            inventoryItem = itemDesc.Instantiate(m_owner);
            if( quantity != 1 && inventoryItem.Stackable ) {
                inventoryItem.m_quantity = quantity;
            }

            m_inventory.Add(inventoryItem);
        }
        else if( inventoryItem.Stackable ) {
            inventoryItem.m_quantity += quantity;
        }

        return inventoryItem;
    }

    public bool EquipItem( ItemDesc itemDesc ) {
        Item item = GetItem(itemDesc);
        if( item == null ) {
            return false;
        }
        return EquipItem(item);
    }

    public bool EquipItem( Item item ) {
        if( item.EquipmentSlot == EEquipmentSlot.None ) {
            return false;
        }

        Item currentEquip = null;
        if( m_equipment.TryGetValue(item.EquipmentSlot, out currentEquip) ) {
            m_equipment.Remove(item.EquipmentSlot);
            currentEquip.OnUnequipped();
        }

        m_equipment.Add(item.EquipmentSlot, item);
        item.OnEquipped();

        if( OnInventoryChanged != null )
            OnInventoryChanged();

        return true;
    }
    public bool EquipAccessoryPickup( Item item ) {
        if( item == null ) {
            return false;
        }

        Item currentEquip = null;
        m_equipment.TryGetValue(EEquipmentSlot.AccessoryPickup, out currentEquip);
        if( item != currentEquip ) {
            if( currentEquip != null ) {
                m_equipment.Remove(EEquipmentSlot.AccessoryPickup);
                currentEquip.OnUnequipped();
            }
            m_equipment.Add(EEquipmentSlot.AccessoryPickup, item);
            item.OnEquipped();
        }

        return true;
    }


    public Item GetEquippedItem( EEquipmentSlot slot ) {
        if( m_equipment.ContainsKey(slot) ) {
            return m_equipment[slot];
        }

        return null;
    }

    public Item GetItem( ItemDesc itemDesc ) {
        foreach( Item item in  m_inventory ) {
            if( item.Desc.name == itemDesc.name ) {
                return item;
            }
        }

        return null;
    }
    public Item GetItem( string itemName ) {
        foreach( Item item in m_inventory ) {
            if( item.Desc.m_name == itemName ) {
                return item;
            }
        }
        return null;
    }
    public Item GetRandomAccessoryNotEquipped() {
        // Create list of non-equipped accessories
        Item equippedAccessory = null;
        m_equipment.TryGetValue(EEquipmentSlot.Accessory, out equippedAccessory);

        List<Item> unequippedAccessories = new List<Item>();
        foreach( Item item in m_inventory ) {
            if( item.Desc.m_equipmentSlot == EEquipmentSlot.Accessory && item != equippedAccessory ) {
                unequippedAccessories.Add(item);
            }
        }

        if( unequippedAccessories.Count > 0 ) {
            int randomIndex = Random.Range(0, unequippedAccessories.Count);
            return unequippedAccessories[randomIndex];
        }

        return null;

    }
    /// <summary>
    /// Provides-Query Interface for Inventory Descs of a given slot type
    /// </summary>
    public bool InqDescsForSlot( EEquipmentSlot slotType, ref List<ItemAdapter> results ) {
        results.Clear();

        System.Collections.Generic.HashSet<ItemDesc> ownedItems = new System.Collections.Generic.HashSet<ItemDesc>();

        //query user-inventory first
        foreach( Item item in m_inventory ) {
            if( item.EquipmentSlot == slotType ) {
                ItemAdapter adapter = new ItemAdapter();
                adapter.Initialize(item);
                adapter.Owned = true;
                if( m_equipment.ContainsKey(slotType) && m_equipment[slotType].Desc == item.Desc ) {
                    adapter.Equipped = true;
                }

                results.Add(adapter);
                ownedItems.Add(item.Desc);
            }
        }

        //query store-inventory second
        if( m_storeDesc != null ) {
            List<ItemDesc> shopItems = m_storeDesc.m_shopItems;
            foreach( ItemDesc iDesc in shopItems ) {
                if( ownedItems.Contains(iDesc) ) {
                    continue;
                }
                if( iDesc.m_equipmentSlot == slotType || slotType == EEquipmentSlot.None ) {
                    ItemAdapter adapter = new ItemAdapter();
                    adapter.Initialize(iDesc);
                    results.Add(adapter);
                }
            }
        }

        return results.Count != 0;
    }
    public bool InqItemsForSlot( EEquipmentSlot slotType, ref List<Item> results ) {
        results.Clear();

        //query user-inventory first
        foreach( Item item in m_inventory ) {
            if( item != null ) {
                if( item.EquipmentSlot == slotType || slotType == EEquipmentSlot.None  ) {
                    results.Add(item);
                }
            }
        }
        return results.Count != 0;
    }

    public bool PurchaseItem( ItemDesc desc, ECurrencyType currencyType ) {
        if( desc == null ) {
            return false;
        }

        bool result = false;
        switch( currencyType ) {
            case ECurrencyType.SoftCurrency:
            int softCurrency = SoftCurrency;
            result = PurchaseItem(desc, ref softCurrency , desc.m_priceSoftCurrency);
            SoftCurrency = softCurrency;
            break;
            case ECurrencyType.HardCurrency:
            int hardCurrency = HardCurrency;
            result = PurchaseItem(desc, ref hardCurrency, desc.m_priceHardCurrency);
            HardCurrency = hardCurrency;
            break;
        }
        return result;
    }
    private bool PurchaseItem( ItemDesc item, ref int currencyPossessed, int currencyRequired ) {
        if( currencyRequired <= currencyPossessed ) {
            if(AddItem(item,1) != null)
            {
                currencyPossessed = currencyPossessed - currencyRequired;
                return true;
            }
        }
        return false;
    }

    public bool RemoveItem( ItemDesc desc, int quantity = -1 ) {
        Item item = GetItem(desc);
        if( item == null ) {
            return false;
        }

        bool removeItem = true;

        if( quantity != -1 && item.Stackable ) {
            item.m_quantity -= quantity;
            removeItem = ( item.m_quantity <= 0 );
        }

        if( removeItem ) {
            m_inventory.Remove(item);
        }
        return true;
    }

    public bool AddEquippedItem(EEquipmentSlot slot, int quantity ) {
        Item item = GetEquippedItem(slot);
        if( item == null || !item.Stackable ) {
            return false;
        }

        item.m_quantity += quantity;
        return true;
    }

    public bool RemoveEquippedItem( EEquipmentSlot slot, int quantity = -1, bool persist = false ) {
        Item item = GetEquippedItem(slot);
        if( item == null ) {
            return false;
        }

        bool removeItem = true;
        if( quantity != -1 && item.Stackable ) {
            item.m_quantity -= quantity;
            if( item.m_quantity <= 0 ) {
                item.m_quantity = 0;
                removeItem = !persist;
            }
            else {
                removeItem = false;
            }
        }

        if( removeItem ) {
            m_equipment.Remove(slot);
        }
        return true;
    }

    public void SaveInventory() {
        if( IsDevInventory ) {
            return;
        }

        if( !Game.Instance().SurvivalMode ) {
            return;
        }

        PlayerSaveData data = SingletonMonoBehaviour<GameData>.Instance.PlayerData;
        data.InventoryItems.Clear();

        foreach( var entry in m_inventory ) {
            ItemSaveData itemSave = new ItemSaveData();
            itemSave.DescID = Cipher.Caesar(entry.Desc.name, -7);
            itemSave.Quantity = entry.m_quantity;
            itemSave.Level = entry.Level;
            itemSave.Equipped = m_equipment.ContainsValue(entry);
            itemSave.Signature = SingletonMonoBehaviour<GameData>.Instance.PlayerData.SpecialUniqueID;
            data.InventoryItems.Add(itemSave);
        }


        SingletonMonoBehaviour<GameData>.Instance.Save();
    }

    #endregion

    #region priavte member functions
    private void LoadInventory() {
        bool storyMode = !Game.Instance().SurvivalMode;
        PlayerSaveData data = SingletonMonoBehaviour<GameData>.Instance.PlayerData;

        HardCurrency = ( HardCurrency != -1 ) ? HardCurrency : 0;//0 is default hard currency
        SoftCurrency = ( SoftCurrency != -1 ) ? SoftCurrency : m_desc != null ? m_desc.m_currency : 0;

        m_equipment.Clear();

        if( storyMode ) {
            InventoryDesc inv = Game.Instance().StoryInventory != null ? Game.Instance().StoryInventory : m_desc;
            if( inv == null ) {
                Debug.LogError("No Desc specific for inventory load");
                return;
            }


            LoadFromInventoryDesc(inv);//here we load the Default desc
        }
        else if( data.InventoryItems.Count == 0 ) {
            InventoryDesc inv = SingletonMonoBehaviour<GameData>.Instance.SurvivalDesc.StartingInventory;
            if( inv == null ) {
                Debug.LogError("No Desc specific for inventory load");
                return;
            }
                          
            LoadFromInventoryDesc(inv, true);
            SaveInventory();
        }
        else {
            foreach( ItemSaveData itemData in data.InventoryItems ) {
                if( itemData.Signature != SingletonMonoBehaviour<GameData>.Instance.PlayerData.SpecialUniqueID ) {
                    Debug.Log("Item was discarded because of bad signature");
                    continue;
                }
                ItemDesc itemDesc = DescLoader.LoadDesc<ItemDesc>(Cipher.Caesar(itemData.DescID, 7));
                if( itemDesc != null ) {
                    Item item = itemDesc.Instantiate(m_owner);
                    if( item != null ) {
                        item.Level = itemData.Level;
                        item.m_quantity = itemData.Quantity;
                        m_inventory.Add(item);

                        if( itemData.Equipped ) {
                            EquipItem(item);
                        }
                    }
                }
                else {
                    Debug.LogError("Could find item in desc map: " + itemData.DescID);
                }
            }

        }
        foreach( Item item in m_inventory ) {
            item.PostInit();
        }

    }
    public void ReInit()
    {
        foreach(Item item in m_inventory)
        {
            item.PostInit();
        }
    }

    public Item CreateItemFromDesc(ItemDesc itemDesc,int quantity = 1) {
        if( GetItem(itemDesc) == null ) {
            Item item = itemDesc.Instantiate(m_owner);
            if( item != null ) {
                item.m_quantity = Mathf.Max(quantity, 0);
                return item;
            }
        }
        return null;
    }
    private Item CreateAndEquipItemFromDesc( ItemDesc itemDesc, int quantity = 1, bool doEquip = true ) {
        if( GetItem(itemDesc) == null ) {
            Item item = itemDesc.Instantiate(m_owner);
            if( item != null ) {
                item.m_quantity = Mathf.Max(quantity, 0);
                m_inventory.Add(item);
                if( doEquip ) {
                    EquipItem(item);
                }
                return item;
            }
        }

        return null;
    }

    public void LoadFromInventoryDesc( InventoryDesc desc, bool doEquip = true ) {
        //equip items
        foreach( var entry in desc.m_items ) {
            if( entry != null && entry.m_desc != null ) {
                CreateAndEquipItemFromDesc(entry.m_desc, entry.m_quantity, doEquip);
            }
        }
        foreach( WeaponDesc weapon in desc.Weapons ) {
            if( weapon != null ) {
                CreateAndEquipItemFromDesc(weapon, 1, true);
                if( weapon is WeaponRangedDesc ) {
                    WeaponRangedDesc rangedWeapon = weapon as WeaponRangedDesc;
                    foreach( var ammo in rangedWeapon.m_ammoDescs ) {
                        CreateAndEquipItemFromDesc(ammo, rangedWeapon.Attributes[0].MaxAmmo, doEquip);
                    }
                }
            }
        }

        foreach( AccessoryDesc acc in desc.Accessories ) {
            if( acc != null ) {
                CreateAndEquipItemFromDesc(acc, acc.Attributes[0].MaxCount, doEquip);
            }
        }
        foreach( SkinDesc skin in desc.Characters ) {
            if( skin != null ) {
                CreateAndEquipItemFromDesc(skin, 1, doEquip);
            }
        }
        foreach( BoostDesc boost in desc.Boosts ) {
            if( boost != null ) {
                CreateAndEquipItemFromDesc(boost, 1, doEquip);
            }
        }
        if( doEquip ) {

            if( desc.DefaultWeapon != null ) {
                EquipItem(desc.DefaultWeapon);
            }

            if( desc.DefaultWeapon2 != null ) {
                EquipItem(desc.DefaultWeapon2);
            }

            if( desc.DefaultWeaponMelee != null ) {
                EquipItem(desc.DefaultWeaponMelee);
            }

            if( desc.DefaultAccessory != null ) {
                EquipItem(desc.DefaultAccessory);
            }

            if( desc.DefaultCharacter != null ) {
                EquipItem(desc.DefaultCharacter);
            }
        }
    }


    public EPurchaseResult BuyItem( ItemDesc item ) {
        if( item != null ) {

            int playerLevel = SingletonMonoBehaviour<GameData>.Instance.PlayerData.PlayerLevel;

            if( playerLevel < item.LevelCosts[0].LevelRequirement ) {
                return EPurchaseResult.FailedPlayerLevelLocked;
            }

            if( SoftCurrency < item.m_priceSoftCurrency ) {
                return EPurchaseResult.FailedInsufficientFunds;
            }

            Item newItem = GiveItem(item, true);
            if( newItem != null ) {
                AddCurrency(ECurrencyType.SoftCurrency, -item.m_priceSoftCurrency);
                return EPurchaseResult.Success;
            }
        }

        return EPurchaseResult.Failed;
    }
    public Item GiveItem( ItemDesc item, bool equip = false ) {
        if( item != null ) {
            Item newItem = CreateAndEquipItemFromDesc(item, 1, equip);
            if( newItem != null ) {
                
                if( item is WeaponRangedDesc ) {
                    WeaponRangedDesc rangedWeapon = item  as WeaponRangedDesc;
                    foreach( var ammo in rangedWeapon.m_ammoDescs ) {
                        CreateAndEquipItemFromDesc(ammo, rangedWeapon.Attributes[0].MaxAmmo, equip);
                    }
                }
                newItem.PostInit();
                SaveInventory();
                return newItem;
            }
        }
        return null;
    }

    public bool BuyAmmo( WeaponRanged item ) {
        if( item != null && item.Quantity < item.MaxAmmo ) {
            if( SoftCurrency >= item.AmmoCost ) {
                AddCurrency(ECurrencyType.SoftCurrency, -item.AmmoCost );
                item.Ammo.Quantity = Mathf.Min(item.Ammo.Quantity + item.AmmoPerUnit, item.MaxAmmo);
                SaveInventory();
                return true;
            }
        }
        return false;
    }
    public EPurchaseResult UpgradeItem( ItemDesc itemDesc , int cost, int points) {
        Item item = GetItem( itemDesc );

        if( item != null && item.Level < item.MaxLevel ) {
            int playerLevel = SingletonMonoBehaviour<GameData>.Instance.PlayerData.PlayerLevel;



            if( playerLevel < item.Desc.LevelCosts[Mathf.Min(item.Level + points - 1,item.MaxLevel - 1)].LevelRequirement ) {
                return EPurchaseResult.FailedPlayerLevelLocked;
            }

            if( SoftCurrency >= cost ) {
                AddCurrency(ECurrencyType.SoftCurrency, -cost);
                item.Level = Mathf.Min(item.Level + points, item.MaxLevel );
                SaveInventory();
                return EPurchaseResult.Success;
            }

            return EPurchaseResult.FailedInsufficientFunds;
        }

        return EPurchaseResult.Failed;
    }


    #endregion
}

public class ItemAmountEvent
{
    public Item Item { get; set; }
    public int Amount { get; set; }
    public bool Reserve { get; set; }
}
