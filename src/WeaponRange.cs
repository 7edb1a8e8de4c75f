/*
 * Range steps; the number in a name is not its value: _100 is 1, and Melee equals None at 0.
 */
using UnityEngine;

public enum WeaponRange
{
	None,
	_100,
	_300,
	_500,
	_600,
	_700,
	_800,
	_1400,
	_6000,
	Length,
	_0 = None, Melee = None
}
