/// <summary>
/// Presents an ItemDesc to other code with ownership, equipped state and quantity attached. It is
/// set up either from a bare description or from an Item, whose quantity it copies. The accessors
/// read straight from the stored description.
/// </summary>
public class ItemAdapter
{
	public bool			Owned;
	public bool			Equipped;
	public int			Quantity;
	private ItemDesc	m_desc;



	public ItemDesc Desc
	{
		get { return m_desc; }
	}



	#region Accessors

	public string Name { get { return m_desc.m_name; } }

	public string Icon { get { return m_desc.m_iconPath; } }

	public int PriceHardCurrency { get { return m_desc.m_priceHardCurrency; } }

	public int PriceSoftCurrency { get { return m_desc.m_priceSoftCurrency; } }

	public bool Stackable { get { return m_desc.m_stackable; } }

	#endregion



	#region Public

	public void Initialize(ItemDesc desc)
	{
		m_desc = desc;
	}

	public void Initialize(Item item)
	{
		m_desc = item.Desc;
		Quantity = item.m_quantity;
	}

	#endregion
}
