/*
 * Represents one boost that can be bought in a selection list. Refresh loads the description from
 * Item.DescID and fills the name, icon, text and price. It dims and disables the button when the
 * player cannot afford it, unless the boost is already selected. OnClick toggles the selection,
 * sets the Animator's "Selected" bool and reports the button to MessageReceiver, which can set
 * TotalCost so that the affordability check counts the other boosts picked.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class UIEquipBoostButton : MonoBehaviour
{
	[NonSerialized]
	private ItemDesc Desc;
	
	/// <summary>
	/// True when soft currency covers this boost's price plus TotalCost; for example, price 200
	/// with TotalCost 300 needs at least 500. It reads Desc, so it only works once Refresh has
	/// loaded it.
	/// </summary>
	public bool CanAfford
	{
		get { return SingletonMonoBehaviour<GameData>.Instance.SoftCurrency >= 
		             ( Desc.m_priceSoftCurrency + TotalCost ); }
	}

    [NonSerialized]
    public ItemSaveData Item;

    [NonSerialized]
    public int Slot;
	
	[NonSerialized]
	public bool IsSelected = false;
	
	/// <summary>
	/// Set from outside the button and added to this boost's own price in CanAfford.
	/// </summary>
	[NonSerialized]
	public int TotalCost = 0;

	[Header("UI")]
	public CanvasGroup Panel;
    public Button Button;
    public Text NameText;
    public Image NameIcon;
    public Text DescText;
    public Text PriceText;
    public GameObject Disabled;

	// Animator
	[Header("Animation")]
	public Animator Animator;
	
	// Messaging
	[Header("Messaging")]
	public GameObject MessageReceiver;

	private void Start()
	{
	}

	public void Refresh()
	{
        if (Item == null)
        {
            return;
        }

        Desc = DescLoader.LoadDesc<ItemDesc>( Item.DescID );
        if (Desc == null)
        {
            return;
        }

        if (NameIcon != null)
        {
            Sprite ico = Resources.Load<Sprite>(Desc.m_iconPath);
            NameIcon.sprite = ico;
        }
        
		if ( NameText != null )
		{
            NameText.text = Desc.m_name;
		}
		
		if ( DescText != null )
		{
            DescText.text = Desc.m_description;
		}
		
		if ( PriceText != null )
		{
            string txt = Desc.m_priceSoftCurrency.ToString("C0", CultureInfo.CreateSpecificCulture("en-US"));
            PriceText.text = txt;
		}
		
		if ( Disabled != null )
		{
			// A selected button stays active even when unaffordable, so the player can still
			// deselect it.
			Disabled.SetActive( !CanAfford && !IsSelected );
		}
		
		if ( Panel != null )
		{
			Panel.alpha = ( !CanAfford && !IsSelected ) ? 0.5f : 1.0f;
		}
		
		if ( Button != null )
		{
			Button.enabled = CanAfford || IsSelected;
		}
	}
	
	public void OnUnselect()
	{
		IsSelected = false;
		
		if ( Animator != null )
		{
			Animator.SetBool("Selected", IsSelected);
		}
	}

	public void OnSelect()
	{
		IsSelected = true;
		
		if ( Animator != null )
		{
			Animator.SetBool("Selected", IsSelected);
		}
	}

	/// <summary>
	/// The selection flips before the message is sent, so the receiver sees the new IsSelected.
	/// </summary>
	public void OnClick()
	{
		if ( IsSelected )
		{
			OnUnselect();
		}
		else
		{
			OnSelect();
		}
		
		if ( MessageReceiver != null )
		{
			MessageReceiver.SendMessage( "OnEquipBoostClicked", this, SendMessageOptions.DontRequireReceiver );		
		}
	}
}
