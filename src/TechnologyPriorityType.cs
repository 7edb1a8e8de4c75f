/*
 * Nine research priorities after None, from military to population growth; Length is 10.
 */
using UnityEngine;

public enum TechnologyPriorityType
{
	None,
	SpaceMilitaryPower,
	GroundMilitary,
	PlanetaryImprovement,
	ScienceBoost,
	BuildingsAndSafety,
	PopulationGrowth,
	MajorStructures,
	SpaceConstruction,
	SpaceMilitarySpeed,
	Length
}
