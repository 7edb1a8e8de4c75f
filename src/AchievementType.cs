/*
 * Identifies each achievement, with None at zero. The set covers combat and strategy difficulty
 * wins, federation and outpost goals, influence goals, one win per race where only that race
 * survives, and a pirate-empire win.
 */
using System.Xml.Serialization;

public enum AchievementType : int {
	None=0,
	OPCombatDifficulty=1,
	EasyCombatDifficulty=2,
	NormalCombatDifficulty=3,
	HardCombatDifficulty=4,
	EasyStrategyDifficulty=5,
	MediumStrategyDifficulty=6,
	HardestStrategyDifficulty=7,
	FullFederationWin=8,
	WinWithNoMoreThan4PlanetsIntact=9,
	WinWithSkylaxiansAndorsPeltiansInFederation=10,
	WinWithAcutiansBurlustsThoraxianInFederations=11,
	AllOutposts=12,
	PositiveInfluence=13,
	NegativeInfluence=14,
	WinWithOnlyOneLiving_Acutian=15,
	WinWithOnlyOneLiving_Andor=16,
	WinWithOnlyOneLiving_Boarine=17,
	WinWithOnlyOneLiving_Burlust=18,
	WinWithOnlyOneLiving_Evuck=19,
	WinWithOnlyOneLiving_Peltian=20,
	WinWithOnlyOneLiving_Skylaxian=21,
	WinWithOnlyOneLiving_Thoraxian=22,
	WinGameWithPirateEmpire=23,
	/// <summary>
	/// Length is 24, one past WinGameWithPirateEmpire at 23.
	/// </summary>
	Length=24,
}
