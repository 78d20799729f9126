/*
 * Holds the icon and texts of one stat row; it has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISurvivalItemStat : MonoBehaviour {
	public Image	Icon;
	public Text		StatName;
	public Text     Stat;
	public Text		StatNext;
}
