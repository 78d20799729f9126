/*
 * Builds a grid of buttons for the player's items that fit SlotFilter, leaving out the item
 * currently equipped, by cloning a hidden template for each item. Refresh clears the previous
 * buttons before building new ones. Show and Hide drive the Animator's "Show", "Hide" and "Start"
 * triggers. ShowConditional chooses between them by whether any buttons exist, so it gives the
 * right result only after a Refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISurvivalInventoryTray : MonoBehaviour
{
	public EEquipmentSlot SlotFilter;
	public UISurvivalItemPanel ButtonTemplate;
	public GridLayoutGroup GridTray;
	
	private List<GameObject> Buttons = new List<GameObject>();
	
	/// <summary>
	/// Records whether Show ran last, which decides whether Hide plays the animated "Hide" or goes
	/// straight to "Start".
	/// </summary>
	private bool Showing = false;
	public void ShowConditional()
	{
		if ( Buttons.Count > 0 )
		{
			Show();
		}
		else
		{
			Hide( true );
		}
	}
	public void Show()
	{
		Animator animator = GetComponent<Animator>();
		if ( animator != null )
		{
			animator.SetTrigger("Show");
		}
		Showing = true;
	}
	
	public void Hide( bool immediate = false )
	{
		// The animated hide plays only when the tray is showing and immediate is false; otherwise
		// the "Start" trigger resets the tray.
		if ( Showing )
		{
			Animator animator = GetComponent<Animator>();
			if ( animator != null )
			{
				if ( immediate )
				{
					animator.SetTrigger("Start");
				}
				else
				{
					animator.SetTrigger("Hide");
				}
			}
		}
		else
		{
			Animator animator = GetComponent<Animator>();
			if ( animator != null )
			{
				animator.SetTrigger("Start");
			}
		}
		Showing = false;
	}
	
	private void Start ()
	{
		if ( ButtonTemplate != null )
		{
			// The template is kept inactive so it never appears as a button itself; CreateButton
			// activates each clone.
			ButtonTemplate.gameObject.SetActive( false );
		}
	}
	
	public void Clear()
	{
		foreach( GameObject button in Buttons )
		{
			Destroy( button );
		}
		Buttons.Clear();
	}
	
	public void Refresh()
	{
		Clear();
		
		Inventory inventory = Game.Instance().Player.GetComponent<Inventory>();
		if ( inventory != null )
		{
			Item currentlyEquiped = inventory.GetEquippedItem( SlotFilter );
			
			List<Item> results = new List<Item>();
			if ( inventory.InqItemsForSlot( SlotFilter, ref results ) )
			{
				foreach( Item item in results )
				{
					// Because the equipped item is skipped, the selected argument passed below is
					// always false here.
					if (currentlyEquiped != item )
					{
						CreateButton( item, ( currentlyEquiped == item ) ? true : false );
					}
				}
			}
		}
	}
	
	private void CreateButton( Item item, bool selected )
	{
		GameObject obj = (GameObject)Instantiate( ButtonTemplate.gameObject );
		if ( obj != null )
		{
			UISurvivalItemPanel button = obj.GetComponent<UISurvivalItemPanel>();
			if ( button != null )
			{
				if ( selected )
				{
					button.OnSelect();
				}
				button.Item = item;
			}
			
			obj.SetActive( true );
			// Parenting each clone to GridTray lets the GridLayoutGroup position it.
			obj.transform.SetParent( GridTray.transform );
			
			Buttons.Add( obj );
		}
	}
}
