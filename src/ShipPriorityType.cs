/*
 * Six ship duties after None, for defense, patrol and raids; Length is 7.
 */
using UnityEngine;

public enum ShipPriorityType
{
	None,
	DefendPlanet,
	DefendOutpost,
	PeacefulPatrolling,
	Picket,
	Raiding,
	Suppressing,
	Length
}
