/*
 * Plain holder pairing an item with a cost and a points value.
 */
using UnityEngine;

public class UpgradeMessage
{
    public Item Item;
    public int Cost;
    public int Points;
}
