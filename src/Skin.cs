/*
 * Item that casts its descriptor to SkinDesc on Initialize and exposes the attribute entry for its
 * current level index.
 */
using UnityEngine;

public class Skin : Item 
{
	public SkinDesc SkinDesc
	{
		get;
		protected set;
	}

	public SkinDesc.AttributeData Attributes
	{
		get
		{
			// Past the end of the array this returns null: with 3 entries, LevelIdx 3 yields null.
			if(LevelIdx < SkinDesc.Attributes.Length)
				return SkinDesc.Attributes[LevelIdx] as SkinDesc.AttributeData;

			return null;
		}
	}

	public override void Initialize (ItemDesc desc, ICharacter owner)
	{
		base.Initialize (desc, owner);
		
		SkinDesc = desc as SkinDesc;
	}

	public override void PostInit()
	{
		base.PostInit();
	}
}
