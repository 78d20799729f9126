/*
 * A settings asset holding a touch radius and a money display color.
 */
using UnityEngine;

[CreateAssetMenu(menuName="Desc/Settings")]
public class SettingsDesc : Desc 
{
	public float TouchRadius							= 0.2f;
	public Color ColorOfMoney 		= new Color(220f, 179f, 4f);
}
