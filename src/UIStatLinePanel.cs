/*
 * Writes a stat's name and value into two optional text fields and skips whichever field is
 * unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStatLinePanel : MonoBehaviour
{
	public Text StatName;
	public Text StatValue;
	
	private void Start ()
	{
	}

	public void Set( string desc, string value )
	{
		if ( StatName != null )
		{
			StatName.text = desc;
		}
		
		if ( StatValue != null )
		{
			StatValue.text = value;
		}	
	}
}
