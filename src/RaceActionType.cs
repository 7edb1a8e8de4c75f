using UnityEngine;

/// <summary>
/// Length is 72 and values are saved by number, so add new actions just before Length.
/// </summary>
public enum RaceActionType
{
	None,
	BuildManufacturingOutpost,
	BuildMilitaryOutpost,
	BuildScienceOutpost,
	DevelopSpacefaringTechnology,
	SendSpyProbesToSpacefaringPlanets,
	AttackingPlanet,
	CloningProgram,
	BreedingFrenzy,
	SelfAssemblyProgram,
	InternalWar,
	PiteousPlight,
	PiraticalExodus,
	PeltianSuicideBombers,
	BuildAcutianPlanetCracker,
	EvuckGasGiantIgnition,
	/// <summary>
	/// This and the other DeprecatedDoNotRemove entries hold their slots so later actions keep
	/// their numbers.
	/// </summary>
	DeprecatedDoNotRemove_StealShipTech,
	ResearchNewShipTechnology,
	DeprecatedDoNotRemove_GrantShipTechnology,
	DeprecatedDoNotRemove_ReceiveNewShipTechnology,
	DeprecatedDoNotRemove_ResearchNewFleetTechnologyLevel,
	BecomeSpacefaringViaSmuggling,
	DeprecatedDoNotRemove_ReceiveSmuggledShipTechnology,
	EvuckInfectEnemyPlanet,
	Quarantine,
	Antivirus,
	Privateering,
	ReinvestmentPeriod,
	MassDieOff,
	ChopShopping,
	SwordsToNeedles,
	GreenRevolution,
	MartialLaw,
	TechnologyHasBeenResearched,
	SkylaxianElection,
	HiveQueenMoodSwing,
	HiveQueenMoonRemainsStable,
	EvuckTechnologySpyProbes,
	BoarineRegentDiesFromOldAge,
	Andor_SendInAssistance,
	Andor_PacifyPirateBase,
	Andor_SpreadFederationPropaganda,
	Andor_DestroyAssassins,
	SabotageIntrusiveSpaceInstallation,
	AndorElection,
	ScouredPopulationAndCapturedPlanet,
	CapturedPlanet,
	SurrenderedPlanet,
	WentDownFightingOnPlanet,
	LostPlanetToResistanceFighters,
	RecapturedPlanetViaResistanceFighters,
	HarvestSpaceJunk,
	FormedFederation,
	JoinedFederation,
	FormedSolarAxisPact,
	FormedFearEmpire,
	FormedThoraxianProtectorate,
	FormedUnionOfIndependentStates,
	FormedTrifectaOfSuperiority,
	RaceBecomesSpacefaringOnOwn,
	/// <summary>
	/// The disease and virus entries are separate values, so each needs its own handling wherever
	/// actions are matched.
	/// </summary>
	CaughtDisease_MaggotPox,
	CaughtDisease_Teethworms,
	CaughtDisease_BlackBubbles,
	CaughtDisease_Redrash,
	CaughtDisease_PlumpingTubers,
	CaughtVirus_i42,
	CaughtVirus_LxA,
	CaughtVirus_Adai4870,
	CaughtDisease_TheFuzz,
	KillInformant,
	BetrayedAndLeftTheFederation,
	DevolvedIntoSmugglerEmpire,
	Length
}
