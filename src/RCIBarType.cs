/*
 * Bar kinds; Military equals PublicOrder at 4, and Count equals Length at 5.
 */
using UnityEngine;

public enum RCIBarType
{
	None,
	Economic,
	Medical,
	Environmental,
	PublicOrder,
	Length,
	Military = PublicOrder,
	Count = Length
}
