/*
 * Kinds of ship system, such as weapons and drone bays; Length is 5.
 */
using UnityEngine;

public enum ShipSystemCategory
{
	None,
	Weapon,
	DroneBay,
	DirectUseSystem,
	PlayerDirectedWeapon,
	Length
}
