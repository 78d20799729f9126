/*
 * Lays out a mission's rewards in a fixed row of icon slots. Every slot is hidden first, then
 * slots are filled in order with XP, cash and up to four reward items. iconCount tracks the next
 * free slot, so skipped rewards leave no gaps.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIMissionRewardPanel : MonoBehaviour
{
	[NonSerialized]
	public MissionDesc Mission;
	
	/// <summary>
	/// Six slots cover the largest case: XP, cash and four items.
	/// </summary>
	public Image[] Icons = new Image[ 6 ];
	
	[ResourcePathString]
	public string XPIcon = string.Empty;
    [ResourcePathString]
    public string CashIcon = string.Empty;
	
	private void Start ()
	{
	
	}
	
	public void Refresh()
	{
		int iconCount = 0;
		
		foreach ( Image icon in Icons )
		{
			icon.gameObject.SetActive(false);
		}
		
		if ( Mission == null )
		{
			return;
		}
		
		// Icon 1
		if ( Mission.Experience > 0 )
		{
			Icons[ iconCount ].gameObject.SetActive(true);
            Icons[iconCount].sprite = Resources.Load<Sprite>( XPIcon );
			iconCount++;
		}
		
        // Icon 2
        if (Mission.Cash > 0)
        {
            Icons[iconCount].gameObject.SetActive(true);
            Icons[iconCount].sprite = Resources.Load<Sprite>(CashIcon);
            iconCount++;
        }

		// Icon 3-6
		for( int i = 0; i < 4; ++i )
		{
			// Each reward item is looked up as a Resources asset first and through DescLoader
			// second; empty entries are skipped.
			string itemToLookUp = Mission.GetRewardItem( i );
			if ( !string.IsNullOrEmpty( itemToLookUp ) )
			{
                ItemDesc itemDesc = Resources.Load<ItemDesc>(itemToLookUp);
                if (itemDesc == null)
                {
                    itemDesc = DescLoader.LoadDesc<ItemDesc>(itemToLookUp);
                }

				// The bounds check keeps item icons within however many slots Icons was given in
				// the inspector.
				if ( itemDesc != null && iconCount < Icons.Length )
				{
					Icons[ iconCount ].gameObject.SetActive(true);
					Icons[ iconCount ].sprite = Resources.Load<Sprite>( itemDesc.m_iconPath );
					iconCount++;
				}
			}
		}
	}
}
