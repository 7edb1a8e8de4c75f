/*
 * Names the tip and prompt sets a player can opt out of; Length is 5.
 */
using UnityEngine;

public enum OptOutType
{
	None,
	StartNewWorldHotTips,
	GasGiantIgnitionStart,
	StartCombatTips,
	SolarMapTips,
	Length
}
