/*
 * Names every kind of combat scenario, from convoy raids and pirate defense to first contact, with
 * None as 0. The intervention and pirate-defense kinds appear once per orbit band and outpost
 * type, so a new band needs its own member. Length is 35: thirty-four scenarios plus None, and
 * adding one in the middle shifts every value after it.
 */
using UnityEngine;

public enum ScenarioType
{
	None,
	ExposedConflict,
	FreighterConvoy,
	DestroyPirateBase,
	SmuggleInResistanceFighters,
	ConflictInterventionEmptySpace,
	ConflictInterventionHighOrbit,
	ConflictInterventionMiddleOrbit,
	ConflictInterventionLowOrbit,
	ExploringLowOrbitAlliedOrNeutralSpace,
	ExploringLowOrbitEnemy,
	ConflictInterventionNearCivilianOutpost,
	ConflictInterventionNearMilitaryOutpost,
	PirateDefenseHighOrbit,
	PirateDefenseMiddleOrbit,
	PirateDefenseLowOrbit,
	PirateDefenseNearCivilianOutpost,
	HoldOffOverwhelmingAttack,
	AttackedByAFA,
	AttackedByAssassins,
	DuelingBurlustWarlord,
	ApproachingPirateBase,
	RaidPirateConvoy,
	RaidHydralTechnologyLab,
	CaptureCivilianOutpost,
	DestroyMilitaryOutpost,
	AttackPlanetaryDefensiveArmadas,
	AttackCivilianOutpostDefensiveArmadas,
	AttackMilitaryOutpostDefensiveArmadas,
	CaptureTechnology,
	AssistOrbitalBombardment,
	SmuggleInSpacefaringTech,
	FirstEncounter,
	AttackLocalSpyProbes,
	AttackLocalSmugglers,
	Length
}
