/*
 * Scenario flags numbered in sequence, not as bits, so each value is one flag.
 */
using UnityEngine;

public enum SideScenarioFlag
{
	None,
	UsesPirateShips,
	UsesPirateAndNormalShips,
	FocusesOnDefendingOwnSideGuardTargets,
	HasNoArmada,
	OnlyDoesAIForFirstLivingFlock,
	Length
}
