/*
 * Five ship behaviour modes, with Normal as the default 0.
 */
using UnityEngine;

public enum ShipMovementMode
{
	Normal,
	FireAtWill,
	WildHunter,
	PureCoward,
	InsanelyAggressive
}
