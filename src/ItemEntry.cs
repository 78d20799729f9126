/*
 * Pairs an item description with a quantity, which defaults to one.
 */
using System;



[Serializable]
public class ItemEntry
{
	public ItemDesc	m_desc;
	public int		m_quantity = 1;
}
