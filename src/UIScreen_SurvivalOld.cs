/*
 * Drives an equipment loadout screen, a store content loader and store item panels. The loadout
 * screen clones one list view per category from a template. It fills a category's list from the
 * player's Inventory the first time that category is shown. On selection it either equips an owned
 * item or opens a soft-currency buy dialog, and a successful purchase rebuilds that list and then
 * equips the item. StoreData is published as a static instance in Awake and additively loads the
 * scenes named in a queue of StoreURLs; those scenes can contain a StoreDataDirectory that queues
 * more URLs and StoreDataCollection objects that register with it. StoreItemPanel dims or hides
 * itself when a non-consumable purchase is recorded in PlayerPrefs, toggles pack detail objects,
 * and on purchase completion records the purchase and grants cash, items, episodes and pack flags.
 */
using UnityEngine;
using System;

using UnityEngine.SceneManagement;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

using Rust.UI;
using Rust.InAppPurchase;

/// <summary>
/// Each equipment category has its own list view cloned from SampleSwipeView, and a selection
/// writes the chosen item's name and icon into that category's label and image.
/// </summary>
[System.Obsolete("Do not use this class")]
public class UIScreen_SurvivalOld : UIScreen
{
	public SurvivalDesc SurvivalUIDesc;

	/// <summary>
	/// Template list view cloned once per category in CreateViews, then deactivated so only the
	/// clones appear.
	/// </summary>
	public UISelectFromList_New SampleSwipeView;

	/// <summary>
	/// Template entry handed to Populate for every list item; it is hidden again after CreateViews.
	/// </summary>
	public UISelectFromListItem_New SampleSwipeItem;

	/// <summary>
	/// Header for the category currently shown, set by SelectView.
	/// </summary>
	public Text SelectionLabel;

	public Text CharacterLabel;

	public Text MeleeWeaponLabel;

	public Text PrimaryWeaponLabel;

	public Text SecondaryWeaponLabel;

	public Text AccessoryLabel;

	public Text AccessoryCountLabel;

	public Text BoostLabel;

	public Text SoftCurrency;

	public Image PrimaryWeaponTexture;

	public Image SecondaryWeaponTexture;

	public Image MeleeWeaponTexture;

	public Image AccessoryTexture;

	public Image BoostTexture;

	public Image CharacterTexture;

	/// <summary>
	/// Soft-currency purchase dialog, opened by ShowPurchaseConfirmation and closed by the buy or
	/// cancel button.
	/// </summary>
	public UIElement BuyPanel;

	public Text BuyDescription;

	public Text BuyPriceDescription;

	public Image BuyIcon;

	/// <summary>
	/// Active only when the item's price is not -1 and the player can afford it.
	/// </summary>
	public Button BuyButton;

	/// <summary>
	/// Clones created in CreateViews; each one is in Views, and all but CharacterView are in
	/// EquipmentViews.
	/// </summary>
	private UISelectFromList_New CharacterView;

	private UISelectFromList_New PrimaryWeaponView;

	private UISelectFromList_New SecondaryWeaponView;

	private UISelectFromList_New MeleeWeaponView;

	private UISelectFromList_New AccessoryView;

	private UISelectFromList_New BoostView;

	/// <summary>
	/// The pending selection is captured by SelectEquipment so that EquipItem and PurchaseItem,
	/// which take no arguments, know which item, slot, label and image to act on after the buy
	/// dialog closes.
	/// </summary>
	private ItemAdapter m_selectedAdapter;

	private Text m_selectedLabel;

	private Image m_selectedDisplay;

	private EEquipmentSlot m_selectedSlot;

	/// <summary>
	/// Every cloned view in creation order, iterated by HideAllViews.
	/// </summary>
	private List<UISelectFromList_New> Views = new List<UISelectFromList_New>();

	/// <summary>
	/// The single active view, which HideView deactivates before SelectView shows another.
	/// </summary>
	private UISelectFromList_New m_currentView;

	/// <summary>
	/// Maps each of the five equipment slots to its view; PopulateEquipmentView rejects any slot
	/// that is not a key here.
	/// </summary>
	private Dictionary<EEquipmentSlot, UISelectFromList_New> EquipmentViews = new Dictionary<EEquipmentSlot, UISelectFromList_New>();

	/// <summary>
	/// Per-slot item cache filled by PopulateEquipmentView; a key's presence means that view is
	/// already populated. List positions match the view's SelectedIndex, which the Select handlers
	/// depend on.
	/// </summary>
	private Dictionary<EEquipmentSlot, List<ItemAdapter>> EquipmentItems = new Dictionary<EEquipmentSlot, List<ItemAdapter>>();

	/// <summary>
	/// Read by SelectACharacter at the character view's selected index.
	/// </summary>
	private SkinDesc[] CharacterElements = new SkinDesc[0];

	/// <summary>
	/// Opens the platform leaderboard UI only when Social.Active is non-null.
	/// </summary>
	public void OnLeaderboardButtonPress()
	{
		if (Social.Active != null)
		{
			Social.ShowLeaderboardUI();
			Debug.Log("ShowLeaderboardUI");
		}
	}

	public void OnBackButtonPress()
	{
		UIManager interfaceManager = Game.Instance().InterfaceManager;
		interfaceManager.TransitionScreen(interfaceManager.m_screenList.m_gameModeScreenPath);
	}

	/// <summary>
	/// The dialog closes whether or not the purchase succeeded.
	/// </summary>
	public void OnBuyButtonPress()
	{
		PurchaseItem(ECurrencyType.SoftCurrency);
		HidePurchaseConfirmation();
	}

	public void OnCancelButtonPress()
	{
		HidePurchaseConfirmation();
	}

	/// <summary>
	/// Views must exist before PopulateLists and before SelectPrimaryWeaponView, which fills and
	/// shows the primary weapon list as the initial category.
	/// </summary>
	protected override IEnumerator Start()
	{
		CreateViews();
		PopulateLists();
		SelectPrimaryWeaponView();
		base.Start();
		return null;
	}

	/// <summary>
	/// The templates are active only while they are cloned, so the six clones come from an active
	/// source while the templates themselves end up hidden. Each view's select event goes to the
	/// handler for its own category.
	/// </summary>
	private void CreateViews()
	{
		SampleSwipeView.gameObject.SetActive(value: true);
		SampleSwipeItem.gameObject.SetActive(value: true);
		Views.Add(CharacterView = UISelectFromList_New.CreateView("CharacterView", SampleSwipeView));
		Views.Add(PrimaryWeaponView = UISelectFromList_New.CreateView("PrimaryWeaponView", SampleSwipeView));
		Views.Add(SecondaryWeaponView = UISelectFromList_New.CreateView("SecondaryWeaponView", SampleSwipeView));
		Views.Add(MeleeWeaponView = UISelectFromList_New.CreateView("MeleeWeaponView", SampleSwipeView));
		Views.Add(AccessoryView = UISelectFromList_New.CreateView("AccessoryView", SampleSwipeView));
		Views.Add(BoostView = UISelectFromList_New.CreateView("BoostView", SampleSwipeView));
		SampleSwipeView.gameObject.SetActive(value: false);
		SampleSwipeItem.gameObject.SetActive(value: false);
		// The SpecialWeapon slot uses the view named SecondaryWeaponView and is written to the
		// Secondary label and image.
		EquipmentViews.Add(EEquipmentSlot.PrimaryWeapon, PrimaryWeaponView);
		EquipmentViews.Add(EEquipmentSlot.SpecialWeapon, SecondaryWeaponView);
		EquipmentViews.Add(EEquipmentSlot.MeleeWeapon, MeleeWeaponView);
		EquipmentViews.Add(EEquipmentSlot.Accessory, AccessoryView);
		EquipmentViews.Add(EEquipmentSlot.Boost, BoostView);
		CharacterView.OnSelectEvent += SelectACharacter;
		PrimaryWeaponView.OnSelectEvent += SelectAPrimaryWeapon;
		SecondaryWeaponView.OnSelectEvent += SelectASecondaryWeapon;
		MeleeWeaponView.OnSelectEvent += SelectAMeleeWeapon;
		AccessoryView.OnSelectEvent += SelectAnAccessory;
		BoostView.OnSelectEvent += SelectABoost;
	}

	/// <summary>
	/// Shows current cash and, for each of the five slots, the equipped item's name and icon; does
	/// nothing if the player has no Inventory.
	/// </summary>
	private void PopulateLists()
	{
		Inventory inventory = Game.Instance().Player.GetComponent<Inventory>();
		if (inventory != null)
		{
			SetSoftCurrency(inventory.SoftCurrency);
			Item equippedItem = inventory.GetEquippedItem(EEquipmentSlot.PrimaryWeapon);
			Item equippedItem2 = inventory.GetEquippedItem(EEquipmentSlot.SpecialWeapon);
			Item equippedItem3 = inventory.GetEquippedItem(EEquipmentSlot.MeleeWeapon);
			Item equippedItem4 = inventory.GetEquippedItem(EEquipmentSlot.Accessory);
			Item equippedItem5 = inventory.GetEquippedItem(EEquipmentSlot.Boost);
			PopulateEquippedItem(ref PrimaryWeaponLabel, ref PrimaryWeaponTexture, equippedItem);
			PopulateEquippedItem(ref SecondaryWeaponLabel, ref SecondaryWeaponTexture, equippedItem2);
			PopulateEquippedItem(ref MeleeWeaponLabel, ref MeleeWeaponTexture, equippedItem3);
			PopulateEquippedItem(ref AccessoryLabel, ref AccessoryTexture, equippedItem4);
			PopulateEquippedItem(ref BoostLabel, ref BoostTexture, equippedItem5);
		}
	}

	/// <summary>
	/// Fills a slot's view lazily, at most once until ClearEquipmentView drops its cache entry. An
	/// unknown slot logs an error and returns, and the view is cleared before it is refilled.
	/// </summary>
	private void PopulateEquipmentView(EEquipmentSlot slotType)
	{
		if (!EquipmentViews.ContainsKey(slotType))
		{
			Debug.LogError("ERROR UICharacterSelect::SelectEquipmentView slotType does not exist in EquipmentViews Dictionary.");
			return;
		}
		if (EquipmentItems.ContainsKey(slotType))
		{
			return;
		}
		UISelectFromList_New uISelectFromList_New = EquipmentViews[slotType];
		Inventory inventory = Game.Instance().Player.GetComponent<Inventory>();
		if (inventory != null)
		{
			uISelectFromList_New.ClearEntries();
			List<ItemAdapter> inventoryItems = new List<ItemAdapter>();
			if (inventory.InqDescsForSlot(slotType, ref inventoryItems))
			{
				uISelectFromList_New.Populate(SampleSwipeItem, inventoryItems);
			}
			// The list is cached even when InqDescsForSlot returns false, so a slot with no items
			// stays cached as empty and is not queried again.
			EquipmentItems[slotType] = inventoryItems;
		}
	}

	/// <summary>
	/// Drops only the cached list; the view keeps its entries until PopulateEquipmentView clears
	/// and refills it.
	/// </summary>
	private void ClearEquipmentView(EEquipmentSlot slotType)
	{
		if (EquipmentItems.ContainsKey(slotType))
		{
			EquipmentItems.Remove(slotType);
		}
	}

	private void PopulateCharacterList()
	{
	}

	/// <summary>
	/// The character view is shown without any populate step.
	/// </summary>
	public void SelectCharacterView()
	{
		SelectView(CharacterView, "Characters");
	}

	/// <summary>
	/// Populating before SelectView means the list already has its entries when it becomes visible;
	/// each equipment category selector below follows the same two steps.
	/// </summary>
	public void SelectPrimaryWeaponView()
	{
		PopulateEquipmentView(EEquipmentSlot.PrimaryWeapon);
		SelectView(PrimaryWeaponView, "Primary Weapons");
	}

	public void SelectSecondaryWeaponView()
	{
		PopulateEquipmentView(EEquipmentSlot.SpecialWeapon);
		SelectView(SecondaryWeaponView, "Secondary Weapons");
	}

	public void SelectMeleeWeaponView()
	{
		PopulateEquipmentView(EEquipmentSlot.MeleeWeapon);
		SelectView(MeleeWeaponView, "Melee Weapons");
	}

	public void SelectAccessoryView()
	{
		PopulateEquipmentView(EEquipmentSlot.Accessory);
		SelectView(AccessoryView, "Accessories");
	}

	public void SelectBoostView()
	{
		PopulateEquipmentView(EEquipmentSlot.Boost);
		SelectView(BoostView, "Boost Items");
	}

	/// <summary>
	/// Indexes CharacterElements by the view's SelectedIndex, so the array needs an entry for every
	/// list position.
	/// </summary>
	private void SelectACharacter()
	{
		int selectedIndex = CharacterView.SelectedIndex;
		SkinDesc skinDesc = CharacterElements[selectedIndex];
		CharacterLabel.text = skinDesc.Label;
		LoadIcon(ref CharacterTexture, skinDesc.Icon);
	}

	/// <summary>
	/// Looks up the cached list by list position; for example, selecting the third entry gives
	/// SelectedIndex 2 and EquipmentItems[PrimaryWeapon][2]. The key exists because
	/// SelectPrimaryWeaponView populated it before the view was shown.
	/// </summary>
	private void SelectAPrimaryWeapon()
	{
		int selectedIndex = PrimaryWeaponView.SelectedIndex;
		ItemAdapter itemAdapter = EquipmentItems[EEquipmentSlot.PrimaryWeapon][selectedIndex];
		if (itemAdapter != null)
		{
			SelectEquipment(EEquipmentSlot.PrimaryWeapon, ref PrimaryWeaponLabel, ref PrimaryWeaponTexture, itemAdapter);
		}
	}

	private void SelectASecondaryWeapon()
	{
		int selectedIndex = SecondaryWeaponView.SelectedIndex;
		ItemAdapter itemAdapter = EquipmentItems[EEquipmentSlot.SpecialWeapon][selectedIndex];
		if (itemAdapter != null)
		{
			SelectEquipment(EEquipmentSlot.SpecialWeapon, ref SecondaryWeaponLabel, ref SecondaryWeaponTexture, itemAdapter);
		}
	}

	private void SelectAMeleeWeapon()
	{
		int selectedIndex = MeleeWeaponView.SelectedIndex;
		ItemAdapter itemAdapter = EquipmentItems[EEquipmentSlot.MeleeWeapon][selectedIndex];
		if (itemAdapter != null)
		{
			SelectEquipment(EEquipmentSlot.MeleeWeapon, ref MeleeWeaponLabel, ref MeleeWeaponTexture, itemAdapter);
		}
	}

	private void SelectAnAccessory()
	{
		int selectedIndex = AccessoryView.SelectedIndex;
		ItemAdapter itemAdapter = EquipmentItems[EEquipmentSlot.Accessory][selectedIndex];
		if (itemAdapter != null)
		{
			SelectEquipment(EEquipmentSlot.Accessory, ref AccessoryLabel, ref AccessoryTexture, itemAdapter);
		}
	}

	private void SelectABoost()
	{
		int selectedIndex = BoostView.SelectedIndex;
		ItemAdapter itemAdapter = EquipmentItems[EEquipmentSlot.Boost][selectedIndex];
		if (itemAdapter != null)
		{
			SelectEquipment(EEquipmentSlot.Boost, ref BoostLabel, ref BoostTexture, itemAdapter);
		}
	}

	/// <summary>
	/// Only one category view is visible at a time because the previous one is deactivated first.
	/// The label goes to both the screen header and the view's own label.
	/// </summary>
	private void SelectView(UISelectFromList_New View, string Label)
	{
		HideView();
		m_currentView = View;
		m_currentView.gameObject.SetActive(value: true);
		SelectionLabel.text = Label;
		View.Label.text = Label;
	}

	private void HideView()
	{
		// The bool cast uses Unity object truthiness, so a destroyed view also counts as absent.
		if ((bool)m_currentView)
		{
			m_currentView.gameObject.SetActive(value: false);
			m_currentView = null;
		}
	}

	/// <summary>
	/// Deactivates every clone regardless of which one was current.
	/// </summary>
	private void HideAllViews()
	{
		m_currentView = null;
		for (int i = 0; i < Views.Count; i++)
		{
			Views[i].gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// The selection is stored in fields before branching because the purchase path finishes later
	/// through OnBuyButtonPress, which relies on them. Owned items are equipped at once; any other
	/// item opens the buy dialog.
	/// </summary>
	private void SelectEquipment(EEquipmentSlot slotType, ref Text itemLabel, ref Image iconTexture, ItemAdapter item)
	{
		if (item != null)
		{
			m_selectedAdapter = item;
			m_selectedSlot = slotType;
			m_selectedLabel = itemLabel;
			m_selectedDisplay = iconTexture;
			if (m_selectedAdapter.Owned)
			{
				EquipItem();
			}
			else
			{
				ShowPurchaseConfirmation();
			}
		}
	}

	/// <summary>
	/// Calls Inventory.EquipItem with the pending adapter's Desc. The slot's label and icon change
	/// only when the adapter was owned and the equip call returned true.
	/// </summary>
	private void EquipItem()
	{
		if (m_selectedAdapter == null)
		{
			return;
		}
		Inventory inventory = Game.Instance().Player.GetComponent<Inventory>();
		if (inventory == null)
		{
			Debug.LogError("ERROR UICharacterSelect Unable to access players Inventory");
			return;
		}
		bool owned = m_selectedAdapter.Owned;
		bool flag = inventory.EquipItem(m_selectedAdapter.Desc);
		if (owned && flag)
		{
			m_selectedLabel.text = m_selectedAdapter.Name;
			LoadIcon(ref m_selectedDisplay, m_selectedAdapter.Icon);
		}
	}

	/// <summary>
	/// Builds the dialog from m_selectedAdapter, so SelectEquipment must have run first.
	/// SetAsLastSibling draws the panel above its siblings.
	/// </summary>
	public void ShowPurchaseConfirmation()
	{
		Inventory component = Game.Instance().Player.GetComponent<Inventory>();
		ItemAdapter itemAdapter = m_selectedAdapter;
		BuyPanel.transform.SetAsLastSibling();
		BuyPanel.gameObject.SetActive(value: true);
		LoadIcon(ref BuyIcon, itemAdapter.Icon);
		BuyDescription.text = itemAdapter.Name;
		BuyPriceDescription.text = string.Empty;
		// For example, a price of 250 with 200 cash hides the button; a price of 250 with 300 cash
		// shows it.
		BuyButton.gameObject.SetActive(itemAdapter.PriceSoftCurrency != -1 && !(itemAdapter.PriceSoftCurrency > component.SoftCurrency));
		// The price text was just emptied, so no newline is added and a price of 250 reads "$250".
		// A price of 0 gets no price line, although the button can still show.
		if (itemAdapter.PriceSoftCurrency > 0f)
		{
			Text buyPriceDescription = BuyPriceDescription;
			buyPriceDescription.text = buyPriceDescription.text + (string.IsNullOrEmpty(BuyPriceDescription.text) ? string.Empty : "\n") + "$" + itemAdapter.PriceSoftCurrency;
		}
	}

	public void HidePurchaseConfirmation()
	{
		BuyPanel.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// On success it refreshes cash, then drops and rebuilds the slot's list so ownership is
	/// re-read from the inventory, and then equips the item.
	/// </summary>
	private void PurchaseItem(ECurrencyType currencyType)
	{
		if (m_selectedAdapter != null)
		{
			Inventory inventory = Game.Instance().Player.GetComponent<Inventory>();
			if (inventory != null && inventory.PurchaseItem(m_selectedAdapter.Desc, currencyType))
			{
				SetSoftCurrency(inventory.SoftCurrency);
				ClearEquipmentView(m_selectedSlot);
				PopulateEquipmentView(m_selectedSlot);
				// This adapter was captured before the list was rebuilt, and EquipItem updates the
				// label and icon only when Owned is true, so it is marked owned here.
				m_selectedAdapter.Owned = true;
				EquipItem();
			}
		}
	}

	/// <summary>
	/// A null item clears the label and disables the image; otherwise LoadIcon shows the item's
	/// icon.
	/// </summary>
	private void PopulateEquippedItem(ref Text nameLabel, ref Image iconTexture, Item item)
	{
		if (item != null)
		{
			nameLabel.text = item.Name;
			LoadIcon(ref iconTexture, item.Icon);
		}
		else
		{
			nameLabel.text = string.Empty;
			iconTexture.enabled = false;
		}
	}

	/// <summary>
	/// Loads a Sprite from a Resources path. An empty name or a missing sprite leaves the image
	/// untouched, including its enabled state.
	/// </summary>
	private void LoadIcon(ref Image iconTexture, string iconName)
	{
		if (!string.IsNullOrEmpty(iconName))
		{
			Sprite sprite = Resources.Load<Sprite>(iconName);
			if (sprite != null)
			{
				iconTexture.enabled = true;
				iconTexture.sprite = sprite;
			}
		}
	}

	private void SetSoftCurrency(int currency)
	{
		// For example, 1200 displays as "Cash: $1200".
		SoftCurrency.text = "Cash: $" + currency;
	}
}
/// <summary>
/// Item description for a character skin; Instantiate creates a Skin initialised with this
/// description and its owner.
/// </summary>
[CreateAssetMenu(menuName = "Desc/Item/Skin")]
public class SkinDesc : ItemDesc
{
	[Serializable]
	public class AttributeData
	{
		public int ArmorBonus;

		public int AccuracyBonus;

		public int MeleeBonus;

		public int HealthBonus;

		/// <summary>
		/// Defaults to 1, while the other bonuses default to 0.
		/// </summary>
		public int StartingAmmoBonus = 1;
	}

	public ActorDesc ActorDesc;

	public string Label;

	[ResourcePathString]
	public string Icon;

	/// <summary>
	/// Sized for four entries by default.
	/// </summary>
	public AttributeData[] Attributes = new AttributeData[4];

	public override Item Instantiate(ICharacter owner)
	{
		Skin skin = new Skin();
		skin.Initialize(this, owner);
		return skin;
	}
}
[Serializable]
public class StoreURLs
{
	public int Version;

	public string URL;

	public string SceneName;
}
public class StoreData : MonoBehaviour
{
	public int StoreDirectoryVersion = 1;

	public string StoreDirectoryURL = string.Empty;

	public StoreURLs[] LocalStoreURLs = new StoreURLs[0];

	/// <summary>
	/// True while LoadStoreData is draining URLs. RegisterURLs starts a new drain only when this is
	/// false, so entries added during a load join the queue that is already running.
	/// </summary>
	[NonSerialized]
	public bool Loading;

	/// <summary>
	/// Set in Awake; StoreDataCollection and StoreDataDirectory reach the loader through this
	/// field.
	/// </summary>
	public static StoreData Instance;

	[NonSerialized]
	public List<StoreDataCollection> Collections = new List<StoreDataCollection>();

	[NonSerialized]
	public List<StoreURLs> URLs = new List<StoreURLs>();

	public event Action OnCollectionRegistered;

	private void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Local entries are queued first, then the directory scene is loaded; its StoreDataDirectory
	/// adds more entries when it starts.
	/// </summary>
	private void Start()
	{
		RegisterURLs(LocalStoreURLs, local: true);
		StartCoroutine(LoadStoreDirectory());
	}

	/// <summary>
	/// An empty array returns without starting a load. For example, if two local scenes are queued
	/// and the first is still loading when the directory registers three more, the running loop
	/// works through all five.
	/// </summary>
	public void RegisterURLs(StoreURLs[] urls, bool local = false)
	{
		if (urls.Length <= 0)
		{
			return;
		}
		StoreURLs[] array = urls;
		foreach (StoreURLs storeURLs in array)
		{
			URLs.Add(storeURLs);
		}
		if (!Loading)
		{
			StartCoroutine(LoadStoreData());
		}
	}

	private IEnumerator LoadStoreDirectory()
	{
		yield return SceneManager.LoadSceneAsync("StoreDirectory", LoadSceneMode.Additive);
	}

	/// <summary>
	/// Loads one scene at a time from the front of the queue. An entry is removed only after its
	/// load completes, so URLs[0] stays the scene in progress and new entries append behind it.
	/// </summary>
	private IEnumerator LoadStoreData()
	{
		Loading = true;
		while (URLs.Count > 0)
		{
			StoreURLs url = URLs[0];
			yield return SceneManager.LoadSceneAsync(url.SceneName, LoadSceneMode.Additive);
			URLs.RemoveAt(0);
		}
		Loading = false;
	}

	/// <summary>
	/// Downloads a bundle from the "StoreDirectory" path, loads all of its assets, then additively
	/// loads the scene of that name. A download error is logged and ends the routine.
	/// </summary>
	private IEnumerator LoadRemoteStoreDirectory()
	{
		WWW bundleWWW = new WWW("StoreDirectory");
		yield return bundleWWW;
		if (bundleWWW.error != null)
		{
			Debug.Log("WWW download had an error:" + bundleWWW.error);
			yield break;
		}
		AssetBundle myLoadedAssetBundle = bundleWWW.assetBundle;
		myLoadedAssetBundle.LoadAllAssets();
		Debug.Log("Download Completed now load level");
		yield return SceneManager.LoadSceneAsync("StoreDirectory", LoadSceneMode.Additive);
	}

	/// <summary>
	/// Like LoadRemoteStoreDirectory, but fetches url.URL through the cache keyed by url.Version
	/// and loads url.SceneName.
	/// </summary>
	private IEnumerator LoadRemoteStoreData(StoreURLs url)
	{
		WWW bundleWWW = WWW.LoadFromCacheOrDownload(url.URL, url.Version);
		yield return bundleWWW;
		if (bundleWWW.error != null)
		{
			Debug.Log("WWW download had an error:" + bundleWWW.error);
			yield break;
		}
		AssetBundle myLoadedAssetBundle = bundleWWW.assetBundle;
		myLoadedAssetBundle.LoadAllAssets();
		Debug.Log("Download Completed now load level");
		yield return SceneManager.LoadSceneAsync(url.SceneName, LoadSceneMode.Additive);
	}

	/// <summary>
	/// Destroys each registered collection's GameObject, then empties the list.
	/// </summary>
	public void ClearStoreData()
	{
		foreach (StoreDataCollection collection in Collections)
		{
			UnityEngine.Object.Destroy(collection.gameObject);
		}
		Collections.Clear();
	}

	/// <summary>
	/// Duplicates are ignored. A new collection is parented under this object, and the event fires
	/// once for it.
	/// </summary>
	public void RegisterCollection(StoreDataCollection collection)
	{
		if (!Collections.Contains(collection))
		{
			Collections.Add(collection);
			collection.transform.SetParent(base.transform);
			if (this.OnCollectionRegistered != null)
			{
				this.OnCollectionRegistered();
			}
		}
	}

	/// <summary>
	/// Returns the Event of the last collection that has one, since later non-null values overwrite
	/// earlier ones. For example, collections with Events x, none and y give y; with none at all it
	/// returns null.
	/// </summary>
	public GameObject Event()
	{
		GameObject result = null;
		foreach (StoreDataCollection collection in Collections)
		{
			result = ((collection.Event != null) ? collection.Event : result);
		}
		return result;
	}

	/// <summary>
	/// Same rule as Event: the last non-null Banner wins.
	/// </summary>
	public GameObject Banner()
	{
		GameObject result = null;
		foreach (StoreDataCollection collection in Collections)
		{
			result = ((collection.Banner != null) ? collection.Banner : result);
		}
		return result;
	}
}
public class StoreDataCollection : MonoBehaviour
{
	public GameObject Event;

	public GameObject Banner;

	public StoreItemPanel[] Items = new StoreItemPanel[0];

	/// <summary>
	/// Registers only if StoreData.Instance already exists; otherwise the collection stays
	/// unregistered.
	/// </summary>
	private void Start()
	{
		if (StoreData.Instance != null)
		{
			StoreData.Instance.RegisterCollection(this);
		}
	}
}
public class StoreDataDirectory : MonoBehaviour
{
	public StoreURLs[] StoreURLs = new StoreURLs[0];

	/// <summary>
	/// Queues this directory's entries as soon as the directory scene starts.
	/// </summary>
	private void Start()
	{
		StoreData.Instance.RegisterURLs(StoreURLs);
	}
}
[Serializable]
public class StoreItemData
{
	public enum ECategory
	{
		/// <summary>
		/// None is -1, so the other categories start at 0.
		/// </summary>
		None = -1,
		Episodes,
		Pack,
		Cash,
		Mission,
		Season1,
		Season2
	}

	[Header("Reward")]
	public int GiveCash;

	public ItemDesc GiveItem;

	public InventoryDesc GiveInventory;

	public EpisodeDesc GiveEpisode;

	[Header("IAP IDs")]
	public string UnityIAP = string.Empty;

	public string iosIAP = string.Empty;

	public string googleIAP = string.Empty;

	public string amazonIAP = string.Empty;

	public string[] PrerequisiteStoreItems = new string[0];

	public ECategory Category = ECategory.Cash;

	public string GivePack = string.Empty;

	/// <summary>
	/// Only the Cash category counts as consumable; consumables never show as purchased and grant
	/// rewards on every completion.
	/// </summary>
	public bool IsConsumable => Category == ECategory.Cash;

	/// <summary>
	/// Returns the Google IAP string, whatever the platform.
	/// </summary>
	public string ProductID => googleIAP;
}
public class StoreItemPanel : MonoBehaviour
{
	public CanvasGroup CanvasGroup;

	public GameObject Owned;

	public GameObject[] PurchasedObjects = new GameObject[0];

	public StoreItemData StoreItemData;

	[NonSerialized]
	public PriceInfo PriceInfo;

	public Text PriceText;

	[NonSerialized]
	public UIScreen_Store StoreScreen;

	public bool DefaultPurchased;

	public GameObject PackDetails;

	public GameObject PackDetailsPlaceholder;

	private bool DetailsShown;

	private GameObject PackDetailsInstance;

	private GameObject PackDetailsPlaceholderInstance;

	private GameObject PackDetailsPlaceholder2Instance;

	public string ProductID
	{
		get
		{
			if (StoreItemData != null)
			{
				return StoreItemData.ProductID;
			}
			return string.Empty;
		}
	}

	private void Start()
	{
		if (CanvasGroup == null)
		{
			CanvasGroup = GetComponent<CanvasGroup>();
		}
		if (PriceInfo != null && PriceText != null)
		{
			PriceText.text = PriceInfo.m_price + " " + PriceInfo.m_currencyCode;
		}
		// A panel counts as purchased when DefaultPurchased is set, or when a non-consumable has a
		// PlayerPrefs key of the player's SpecialUniqueID, "-Purchased-" and ProductID; for
		// example, IDs "abc" and "pack1" give "abc-Purchased-pack1".
		bool flag = (!StoreItemData.IsConsumable && PlayerPrefs.HasKey(SingletonMonoBehaviour<GameData>.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + StoreItemData.ProductID)) || DefaultPurchased;
		if (CanvasGroup != null)
		{
			// A purchased panel drops to 25% alpha and stops taking clicks; without a CanvasGroup
			// it is deactivated instead.
			CanvasGroup.alpha = ((!flag) ? 1f : 0.25f);
			CanvasGroup.blocksRaycasts = !flag;
		}
		else
		{
			base.gameObject.SetActive(!flag);
		}
		Debug.Log(base.gameObject.name);
		if (Owned != null)
		{
			Owned.SetActive(flag);
		}
		GameObject[] purchasedObjects = PurchasedObjects;
		foreach (GameObject gameObject in purchasedObjects)
		{
			gameObject.SetActive(!flag);
		}
		if (SingletonMonoBehaviour<GameEventManager>.Instance != null)
		{
			// Removing the handler before adding it keeps this panel subscribed at most once.
			SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent -= OnGameEvent;
			SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent += OnGameEvent;
		}
	}

	private void Update()
	{
	}

	/// <summary>
	/// Every panel receives StorePackDetailsClicked, and any panel with details open closes them;
	/// this is how opening one panel's details closes the others'.
	/// </summary>
	private void OnGameEvent(GameEvent eventArgs)
	{
		switch (eventArgs.EventType)
		{
		case GameEventType.StorePackDetailsClicked:
			if (DetailsShown)
			{
				DetailsShown = false;
				UnityEngine.Object.Destroy(PackDetailsInstance);
				UnityEngine.Object.Destroy(PackDetailsPlaceholderInstance);
				UnityEngine.Object.Destroy(PackDetailsPlaceholder2Instance);
			}
			break;
		}
	}

	/// <summary>
	/// Forwards the click to the store screen's TryPurchaseItem, if a store screen has been
	/// assigned.
	/// </summary>
	public void OnClicked()
	{
		if (StoreScreen != null)
		{
			StoreScreen.TryPurchaseItem(this);
		}
	}

	/// <summary>
	/// Unsubscribes and destroys any detail objects this panel created.
	/// </summary>
	public void OnDestroy()
	{
		if (SingletonMonoBehaviour<GameEventManager>.Instance != null)
		{
			SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent -= OnGameEvent;
		}
		DetailsShown = false;
		UnityEngine.Object.Destroy(PackDetailsInstance);
		UnityEngine.Object.Destroy(PackDetailsPlaceholderInstance);
		UnityEngine.Object.Destroy(PackDetailsPlaceholder2Instance);
	}

	/// <summary>
	/// The broadcast goes out before this panel opens its own details so other panels close theirs.
	/// It also reaches this panel, but DetailsShown is still false at that point, so nothing is
	/// destroyed here.
	/// </summary>
	public void OnDetailsClicked()
	{
		if (!DetailsShown)
		{
			SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.StorePackDetailsClicked, null);
		}
		if (!(PackDetails != null))
		{
			return;
		}
		if (DetailsShown)
		{
			DetailsShown = false;
			UnityEngine.Object.Destroy(PackDetailsInstance);
			UnityEngine.Object.Destroy(PackDetailsPlaceholderInstance);
			UnityEngine.Object.Destroy(PackDetailsPlaceholder2Instance);
			return;
		}
		// The details copy sits at sibling index +1, scaled to 0.8, and is given the pack's
		// inventory. The two placeholders follow at +2 and +3, so all three sit directly after
		// this panel under the same parent.
		DetailsShown = true;
		PackDetailsInstance = UnityEngine.Object.Instantiate(PackDetails);
		PackDetailsInstance.transform.SetParent(base.transform.parent);
		PackDetailsInstance.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
		PackDetailsInstance.GetComponent<UIScreen_StorePackDetails>().Info.PackInventory = StoreItemData.GiveInventory;
		PackDetailsInstance.transform.SetSiblingIndex(base.transform.GetSiblingIndex() + 1);
		PackDetailsPlaceholderInstance = UnityEngine.Object.Instantiate(PackDetailsPlaceholder);
		PackDetailsPlaceholderInstance.transform.SetParent(base.transform.parent);
		PackDetailsPlaceholderInstance.transform.localScale = new Vector3(1f, 1f, 1f);
		PackDetailsPlaceholderInstance.transform.SetSiblingIndex(base.transform.GetSiblingIndex() + 2);
		PackDetailsPlaceholder2Instance = UnityEngine.Object.Instantiate(PackDetailsPlaceholder);
		PackDetailsPlaceholder2Instance.transform.SetParent(base.transform.parent);
		PackDetailsPlaceholder2Instance.transform.localScale = new Vector3(1f, 1f, 1f);
		PackDetailsPlaceholder2Instance.transform.SetSiblingIndex(base.transform.GetSiblingIndex() + 3);
	}

	/// <summary>
	/// Records the purchase in PlayerPrefs and saves it before granting rewards, and each granted
	/// reward is added to GameData.Rewards. A non-consumable already recorded returns early, so its
	/// rewards are granted only once.
	/// </summary>
	public void OnPurchaseCompleted()
	{
		if (StoreItemData == null)
		{
			return;
		}
		if (!StoreItemData.IsConsumable && PlayerPrefs.HasKey(SingletonMonoBehaviour<GameData>.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + StoreItemData.ProductID))
		{
			return;
		}
		PlayerPrefs.SetInt(SingletonMonoBehaviour<GameData>.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + StoreItemData.ProductID, 1);
		PlayerPrefs.Save();
		// Cash goes through UIPlayerBar.GainCash.
		if (StoreItemData.GiveCash > 0)
		{
			RewardData rewardData = new RewardData();
			UIPlayerBar.Instance.GainCash(StoreItemData.GiveCash);
			rewardData.Cash = StoreItemData.GiveCash;
			SingletonMonoBehaviour<GameData>.Instance.Rewards.Add(rewardData);
		}
		if (StoreItemData.GiveItem != null)
		{
			Inventory inventory = Game.Instance().Player.GetComponent<Inventory>();
			// The item is given only if the inventory does not already hold it; the inventory is
			// saved either way.
			if (inventory != null && inventory.GetItem(StoreItemData.GiveItem) == null)
			{
				RewardData rewardData2 = new RewardData();
				rewardData2.Item = inventory.GiveItem(StoreItemData.GiveItem, false);
				SingletonMonoBehaviour<GameData>.Instance.Rewards.Add(rewardData2);
			}
			inventory.SaveInventory();
		}
		if (StoreItemData.GiveEpisode != null)
		{
			// Unlocks the episode by setting the script save value "EPISODE_" plus its DescID to
			// 1, then saves GameData.
			SingletonMonoBehaviour<GameData>.Instance.PlayerData.SetScriptSaveValue("EPISODE_" + StoreItemData.GiveEpisode.DescID, 1f);
			RewardData rewardData3 = new RewardData();
			rewardData3.Episode = StoreItemData.GiveEpisode;
			SingletonMonoBehaviour<GameData>.Instance.Rewards.Add(rewardData3);
			SingletonMonoBehaviour<GameData>.Instance.Save();
		}
		if (StoreItemData.GiveInventory != null)
		{
			Inventory component = Game.Instance().Player.GetComponent<Inventory>();
			if ((bool)component)
			{
				List<ItemDesc> items = null;
				StoreItemData.GiveInventory.AllItems(out items);
				foreach (ItemDesc item in items)
				{
					// Only pack items not already in the inventory are given and reported as
					// rewards.
					if (component.GetItem(item) == null)
					{
						RewardData rewardData4 = new RewardData();
						rewardData4.Item = component.GiveItem(item, false);
						SingletonMonoBehaviour<GameData>.Instance.Rewards.Add(rewardData4);
					}
				}
			}
			component.SaveInventory();
		}
		if (StoreItemData.GivePack != null)
		{
			// Sets the script save value named by GivePack to 1 and saves GameData.
			SingletonMonoBehaviour<GameData>.Instance.SetScriptSaveValue(StoreItemData.GivePack, 1f);
			SingletonMonoBehaviour<GameData>.Instance.Save();
		}
	}
}
