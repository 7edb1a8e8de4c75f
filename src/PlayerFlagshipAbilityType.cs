/*
 * Flagship ability groups with no Length member; None, at 0, is the default.
 */
using UnityEngine;

public enum PlayerFlagshipAbilityType
{
	None,
	DirectFireWeapon,
	Offensive,
	Operations,
	Specialty
}
