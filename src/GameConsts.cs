/*
 * Declares compile-time constants: a path prefix ending in a slash, four item identifier strings,
 * and four integer modifiers that each equal 2.
 */
using UnityEngine;

public class GameConsts
{
    public const string TOOLS_PATH = "Tools/";

    public const string BOOST_MORE_AMMO = "item_boost_moreammo";
    public const string BOOST_MORE_PRIMARY_AMMO = "item_boost_moreprimaryammo";
    public const string BOOST_MORE_SECONDARY_AMMO = "item_boost_moresecondaryammo";
    public const string BOOST_MORE_ACCESSORY = "item_boost_moreaccessory";

    public const int MODIFIER_MORE_AMMO = 2;
    public const int MODIFIER_MORE_PRIMARY_AMMO = 2;
    public const int MODIFIER_MORE_SECONDARY_AMMO = 2;
    public const int MODIFIER_MORE_ACCESSORY = 2;

}
