using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry in a selectable list. It is cloned from a sample object and filled from either
/// UIEntryData or an ItemAdapter.
/// </summary>
public class UISelectFromListItem_New : MonoBehaviour
{
	#region Sprite Sample
	public Image m_SpriteObj;			// Sprite Instance
	#endregion
	#region Label Sample
	public Text m_LabelObj;				// Label Instance
	#endregion
	#region Status Indicators
	public GameObject m_SelectedObj;	// On/Off Toggle
	public GameObject m_LockedObj;		// Visible when locked
	#endregion
	#region General UI
	public Text m_CurrencyLabel;		// Currency price on the button
	public Text m_QuantityLabel;        // Quantity of an item
	public Image m_IconTexture;			// Inventory Item Icon
	#endregion

	private UISelectFromList_New View;
	private bool m_Selected;
	private bool m_Locked;

	/// <summary>
	/// Returns whether this item is selected
	/// </summary>
	public bool Selected { get { return m_Selected; } }
	/// <summary>
	/// Returns whether this item is unlocked or usable, based on its locked state
	/// </summary>
	public bool Unlocked { get { return !m_Locked; } }

	/// <summary>
	/// Create an inventory item UI entry from a sample child object
	/// </summary>
	/// <param name="ItemSample"></param>
	/// <param name="View"></param>
	public static void CreateItem(UISelectFromListItem_New ItemSample, UIEntryData Def, UISelectFromList_New View = null)
	{
		// Dereferences View before the null check below, so View is required in practice despite
		// its default of null.
		UISelectFromListItem_New NewItem = (UISelectFromListItem_New)GameObject.Instantiate(ItemSample);
		NewItem.gameObject.SetActive (true);
		NewItem.transform.SetParent (View.transform.parent);
		NewItem.transform.localScale = View.transform.localScale;
		// Only this overload copies localPosition. The ItemAdapter overload leaves the position to
		// AddButtonToList and the grid layout.
		NewItem.transform.localPosition = View.transform.localPosition;

		// Setup runs before AddButtonToList, so the selection and lock state are already set when
		// the list refreshes.
		NewItem.Setup(Def);

		if (View != null) {
			View.AddButtonToList(NewItem);
		}
	}
	/// <summary>
	/// Create an inventory item UI entry from a sample child object
	/// </summary>
	/// <param name="ItemSample"></param>
	/// <param name="View"></param>
	public static void CreateItem(UISelectFromListItem_New ItemSample, ItemAdapter adapter, UISelectFromList_New View = null)
	{
		UISelectFromListItem_New NewItem = (UISelectFromListItem_New)GameObject.Instantiate(ItemSample);
		NewItem.gameObject.SetActive (true);
		NewItem.transform.SetParent (View.transform.parent);
		NewItem.transform.localScale = View.transform.localScale;

		NewItem.Setup(adapter);

		if (View != null) {
			View.AddButtonToList(NewItem);
		}
	}

	/// <summary>
	/// Initialization that is called before Start
	/// </summary>
	void Awake()
	{
		if (m_SelectedObj != null) {
			m_SelectedObj.SetActive (false);
		}
	}

	/// <summary>
	/// Standard setup call. Sets the label, sprite, selection and lock state.
	/// </summary>
	/// <param name="Def"></param>
	public void Setup(UIEntryData Def)
	{
		if (m_LabelObj != null) {
			// An empty label leaves both the text object and the GameObject name unchanged.
			if (!string.IsNullOrEmpty(Def.Label)) {
				m_LabelObj.gameObject.SetActive(true);
				m_LabelObj.text = Def.Label;
				this.name = Def.Label;
			}
		}

		if (!string.IsNullOrEmpty (Def.Sprite)) {
			Sprite NewSprite = Resources.Load<Sprite> (Def.Sprite);
			if (NewSprite != null) {
				m_IconTexture.sprite = NewSprite;
			}
		}

		if (m_QuantityLabel) {
			m_QuantityLabel.text = string.Empty;
		}

		Select(Def.DefaultSelected);
		Unlock(!Def.Locked);
	}

	/// <summary>
	/// Standard setup call. Sets the label, price, quantity, icon, selection and lock state.
	/// </summary>
	/// <param name="adapter"></param>
	public void Setup(ItemAdapter adapter)
	{
		if (m_LabelObj != null) {
				m_LabelObj.gameObject.SetActive(true);
				m_LabelObj.text = adapter.Name;
				this.name = adapter.Name;
		}

		// Unowned items and owned stackable items show a price, while owned non-stackable items
		// show none. A price of -1 also displays as empty.
		if(!adapter.Owned || (adapter.Owned && adapter.Stackable))
		{
			m_CurrencyLabel.text = adapter.PriceSoftCurrency == -1 ? string.Empty : "$" + adapter.PriceSoftCurrency.ToString();
		}
		else
		{
			m_CurrencyLabel.text = string.Empty;
		}

		if (m_QuantityLabel) {
			// Zero or negative quantity hides the label rather than showing "x0".
			m_QuantityLabel.text = adapter.Quantity <= 0 ? string.Empty : "x" + adapter.Quantity.ToString();
		}

		if (!string.IsNullOrEmpty (adapter.Icon)) {
			Sprite NewSprite = Resources.Load<Sprite> (adapter.Icon);
			if (NewSprite != null) {
				m_IconTexture.sprite = NewSprite;
			}
		}

		Select(adapter.Equipped);
		// Ownership decides the lock state, so an unowned item shows the locked marker.
		Unlock(adapter.Owned);
	}

	/// <summary>
	/// Called when the entry has been clicked or otherwise triggered
	/// </summary>
	public void OnClick()
	{
		if (View == null) {
			// The parent list is found lazily on the first click, because CreateItem never assigns
			// this field.
			View = GetComponentInParent<UISelectFromList_New>();
		}
		if (View != null) {
			View.OnClick(this);
		}
	}

	/// <summary>
	/// Set the selected state of this entry, displaying the appropriate UI for marking something as selected.
	/// </summary>
	/// <param name="IsSelected"></param>
	public void Select(bool IsSelected)
	{
		m_Selected = IsSelected;
		if (m_SelectedObj != null) {
			m_SelectedObj.SetActive(IsSelected);
		}
	}

	/// <summary>
	/// Unlock the selected entry, displaying the appropriate UI for marking it lock or unlocked.
	/// </summary>
	/// <param name="IsUnlocked"></param>
	public void Unlock(bool IsUnlocked)
	{
		m_Locked = !IsUnlocked;
		if (m_LockedObj != null) {
			m_LockedObj.SetActive(!IsUnlocked);
		}
	}
}
