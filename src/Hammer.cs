/// <summary>
/// Hammer.
/// </summary>
public class Hammer : WeaponBehaviour
{
    /// <summary>
    /// Drawing, sheathing, firing and open or close events are all empty, so a hammer never fires
    /// or damages through this class.
    /// </summary>
    public override void DrawWeapon() { }
    public override void SheathWeapon() { }

    /// <summary>
    /// Pretty sure this shouldn't be able to be fired, but adding in just in case.
    /// </summary>
    public override void FireWeapon(UnityEngine.Vector3 target)
    {
    }
    public override void HandleEvent_CloseWeapon() { }
    public override void HandleEvent_OpenWeapon() { }
}
