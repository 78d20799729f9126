/*
 * Runtime state of an equipped accessory, built from an AccessoryDesc whose per-level attributes
 * cap how many the owner can carry. Equipping finds the owner's hand bones, loads the prefab named
 * by the desc from Resources, and parents a hidden instance of it to the chosen hand. That
 * instance's AccessoryBehavior is then linked back to this item, and unequipping destroys the
 * instance. Subclasses extend OnEquipped after calling this version and rely on it to set
 * m_accessoryBehavior, from which actions are also taken.
 */
using UnityEngine;


public class Accessory : Item
{
	/// <summary>
	/// Set by OnEquipped from the instantiated prefab; it stays null when the prefab can't be
	/// loaded or has no AccessoryBehavior.
	/// </summary>
	public AccessoryBehavior m_accessoryBehavior = null;

	public Transform m_leftHand = null;
	public Transform m_rightHand = null;

	//-------------------------------------------------------------------------------------------------
	public AccessoryDesc AccessoryDesc { get; protected set; }
	public AccessoryDesc.AttributeData Attributes
	{
		get
		{
			// Yields null instead of throwing when LevelIdx runs past the desc's array, e.g. level
			// index 4 when there are four entries.
			return (LevelIdx < AccessoryDesc.Attributes.Length) ? AccessoryDesc.Attributes[LevelIdx] : null;
		}
	}
	public AccessoryDesc.AccessoryHand HandPlacement
	{
        get { return ((AccessoryDesc)Desc).m_handPlacement; }
	}
	public string PrefabPath
	{
        get { return ((AccessoryDesc)Desc).m_prefabPath; }
	}

	public int MaxCount
	{
		get
		{
			// Clamps the level so levels past the top reuse the last entry: with MaxLevel 4 and
			// LevelIdx 6 the index is 3.
			int levelIdx = Mathf.Min( LevelIdx, MaxLevel-1 );
			return AccessoryDesc.Attributes[levelIdx].MaxCount;
		}
	}

	public string AnimationOverride
	{
        get { return (Desc as AccessoryDesc).m_animOverride; }
	}

	//-------------------------------------------------------------------------------------------------
	public override void Initialize(ItemDesc desc, ICharacter owner)
	{
		base.Initialize(desc, owner);

		// Kept as a typed reference to desc so Attributes and MaxCount can read it without
		// casting.
		AccessoryDesc = (AccessoryDesc)desc;
	}

	//-------------------------------------------------------------------------------------------------
	public override void OnEquipped()
	{
		base.OnEquipped();

		// Both hand bones are looked up whatever the placement, because TossedItem and
		// TossedItemBehavior later pick either one.
		m_leftHand = FindTransformByName(m_owner.GetTransform(), "L_Weapon");
		m_rightHand = FindTransformByName(m_owner.GetTransform(), "R_Weapon");
		
		// Default and Right both attach to the right hand; only Left picks the left one.
		Transform hand = m_rightHand;
		if(HandPlacement == AccessoryDesc.AccessoryHand.Left)
		{
			hand = m_leftHand;
		}

		GameObject tossItemRef = Resources.Load(PrefabPath, typeof(GameObject)) as GameObject;
		if(tossItemRef == null)
		{
			Debug.LogError("ERROR Weapon::Initialize Unable to find GameObject '" + PrefabPath + "'.");
			return;
		}
			
		// instantiate and parent, set reference
		GameObject tossItem = Object.Instantiate<GameObject>(tossItemRef);
		tossItem.transform.parent = hand;
		tossItem.transform.localPosition = Vector3.zero;
		tossItem.transform.localRotation = Quaternion.identity;
		m_accessoryBehavior = tossItem.GetComponent<AccessoryBehavior>();

		if(m_accessoryBehavior == null)
		{
			Debug.LogError("Tossed Item \"" + PrefabPath + "\" could not be found.");
			return;
		}
		// The instance is linked back here, then hidden until a subclass shows it, e.g.
		// TossedItem.Enable.
		m_accessoryBehavior.m_accessory = this;

		// hide
		m_accessoryBehavior.gameObject.SetActive(false);
	}

	//-------------------------------------------------------------------------------------------------
	public override void OnUnequipped()
	{
		if(m_accessoryBehavior != null)
		{
			// The hand instance is destroyed before the base unequip runs.
			Object.Destroy(m_accessoryBehavior.gameObject);
		}

		base.OnUnequipped();
	}

	//-------------------------------------------------------------------------------------------------
	public void FillToMax()
	{
		Quantity = MaxCount;
	}

	//-------------------------------------------------------------------------------------------------
	public void ShaveOffExtraItems()
	{
		// Only trims: a quantity of 7 with MaxCount 5 becomes 5, while a quantity of 3 stays 3.
		if(Quantity > MaxCount)
		{
			Quantity = MaxCount;
		}
	}

	//-------------------------------------------------------------------------------------------------
	public void Empty()
	{
		Quantity = 0;
	}

	//-------------------------------------------------------------------------------------------------
	Transform FindTransformByName(Transform parent, string name)
	{
		if(parent == null)
		{
			return null;
		}
		
		if(parent.name == name)
		{
			return parent;
		}
		
		// The search includes inactive children and the parent itself, and the first matching name
		// in hierarchy order wins; null if nothing matches.
		Component[] comps = parent.GetComponentsInChildren(typeof(Transform), true);
		foreach(Transform comp in comps)
		{
			if(comp.name == name)
			{
				return comp;
			}
		}

		return null;
	}

	//-------------------------------------------------------------------------------------------------
    public virtual CommandSequence GetAction()
    {
        // Delegates to the behaviour, so OnEquipped must have set it first.
        return m_accessoryBehavior.GetCommandSequence();
    }


	//-------------------------------------------------------------------------------------------------
	public override void PostInit()
	{
		base.PostInit();
	}
}
