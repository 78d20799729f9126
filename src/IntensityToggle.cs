/*
 * Disables its object in Awake. In survival mode, this happens unless the flag for the current
 * intensity is set. Otherwise, it happens when SurvivalOnly is set.
 */
using UnityEngine;

public class IntensityToggle : MonoBehaviour
{
    [CheckboxFlags]
    public IntensityFlags Intensities;
    public bool SurvivalOnly;

	private void Awake()
	{
		if(Game.Instance() != null)
		{
			if(Game.Instance().SurvivalMode)
			{
				// Intensity 3 gives 1 << 2 = 4.
				int intenstiyBit = 1 << (EncounterManager.Intensity-1);
				if(((int)Intensities & intenstiyBit) != intenstiyBit)
				{
					gameObject.SetActive(false);
				}
			}
			else if(SurvivalOnly == true)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
