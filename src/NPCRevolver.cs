/// <summary>
/// NPC revolver.
/// </summary>
public class NPCRevolver : Handgun
{
	/// <summary>
	/// Draw the weapon. We don't have a bucket for this right now
	/// </summary>
	public override void DrawWeapon()
	{

	}

	/// <summary>
	/// Sheath the weapon. We don't have a bucket for this right now
	/// </summary>
	public override void SheathWeapon()
	{

	}

	/// <summary>
	/// Pretty sure this shouldn't be able to be fired, but adding in just in case.
	/// We don't have a bucket for this right now
	/// </summary>
	public override void FireWeapon(UnityEngine.Vector3 target)
	{
		
	}

	/// <summary>
	/// We don't have a bucket for this right now
	/// </summary>
	public override void HandleEvent_CloseWeapon()
	{

	}

	/// <summary>
	/// We don't have a bucket for this right now
	/// </summary>
	public override void HandleEvent_OpenWeapon()
	{
		
	}
}
