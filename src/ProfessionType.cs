/*
 * Population groups; GroundSoldier aliases GroundSoldiers at 2, and Length is 4.
 */
using UnityEngine;

public enum ProfessionType
{
	None,
	Children,
	GroundSoldiers,
	Civilians,
	Length,
	GroundSoldier = GroundSoldiers
}
