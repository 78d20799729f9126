/*
 * Store version of the item info view: it lists a pack's contents (PackInventory) as newly
 * instantiated items that are not owned. Start shows the first item, and NextItem cycles through
 * the list. Refresh feeds the shared Panel, updates the star display (hidden for boosts) and then
 * the upgrade section.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIStoreItemInfo : UISurvivalItemInfo
{
	[NonSerialized]
	public InventoryDesc PackInventory;
	
	protected override void Start()
	{
		// Stats are forced visible and their toggle button hidden before the first Refresh.
		Attributes.ShowStats = true;
		Attributes.ShowStatsButton = false;
		
		PopulateResults();
		if ( Results.Count > 0 )
        {
            Item = Results[0];
        }

		Refresh ( true );
	}
	
	public override void Refresh( bool reset = false )
	{
        if (Item == null)
        {
            return;
        }
		
		if ( Panel != null )
		{
			Panel.Item = Item;
			Panel.Refresh();
		}
		
		if ( reset && Stars != null )
		{
			// On reset, an owned item gets one upgrade point and an item that is not owned gets
			// none.
			Stars.UpgradePoints = (Item != null && Item.NotOwned == false) ? 1 : 0;
		}
		
		if ( Stars != null )
		{
			if ( Item != null && 
				 Item.Desc is BoostDesc )
			{
				Stars.gameObject.SetActive( false );
			}
			else 
			{
				Stars.gameObject.SetActive( true );
				if ( Item != null )
				{
					Stars.NotOwned = Item.NotOwned;
					Stars.Stars = Item.Level;
					Stars.MaxStars = Item.Desc.LevelCosts.Length;
				}
				Stars.Refresh();
			}
		}
		
		RefreshUpgrade();
	}
	
	protected override void RefreshAttributes()
	{
		Attributes.ShowStats = true;
		base.RefreshAttributes();
	}
	
	public override void PopulateResults()
	{
		// Results is rebuilt on every call; without a pack it stays empty, and Start then leaves
		// Item unset.
		Results = new List<Item>();
		
		if ( PackInventory != null )
		{
			List<ItemDesc> descs = null;
			PackInventory.AllItems( out descs );
			
			foreach( ItemDesc desc in descs )
			{
				Item item = desc.Instantiate( Game.Instance().Player );
				item.NotOwned = true;
				Results.Add( item );
			}
		}
	}
	
	protected override void NextItem( int count )
	{
		if ( Item != null && Results.Count > 1 )
		{
			// Items are matched by DescID, so Item does not have to be the same instance held in
			// Results.
			int find = Results.FindIndex( i => Item.Desc.DescID == i.Desc.DescID );
			if ( find != -1 )
			{
				if ( Results.Count > 0 )
				{
					find += count;
					// The index wraps both ways; with 3 items, index 2 plus a count of 2 gives 4,
					// which wraps to 1, and index 0 with a count of -4 gives -4, which wraps to 2.
					while( find >= Results.Count )
					{
						find -= Results.Count;
					}
					
					while( find < 0 )
					{
						find += Results.Count;
					}
				}
				
				Item = Results[ find ];

				// Pack items that are not owned are redrawn here; owned items go to
				// MessageReciever, which must handle the message because RequireReceiver is used.
				if ( Item.NotOwned )
				{
					Refresh( true );
				}
				else if ( MessageReciever != null )
				{
					MessageReciever.SendMessage( "OnInventoryItemClicked", Item, SendMessageOptions.RequireReceiver );
				}
				else
				{
					Refresh( true );
				}
			}
		}
		
		if ( Stars != null )
		{
			Stars.UpgradePoints = 0;
			Stars.Refresh();
		}
		
		// The timer resets after every call, whether or not the item changed.
		m_nextTimer = m_nextDelay;
	}
}
