/*
 * Two currency kinds, with Invalid at zero as the unset default.
 */
using UnityEngine;

public enum ECurrencyType
{
	Invalid,
	SoftCurrency,
	HardCurrency,
}
