/*
 * Names the categories a planetary budget splits into; Length is 6.
 */
using UnityEngine;

public enum PlanetaryBudgetCategory
{
	None,
	ArmadaImprovement,
	ArmadaConstruction,
	PersonnelTransportConstruction,
	UsableLandAreaExpansion,
	BuildingConstruction,
	Length
}
