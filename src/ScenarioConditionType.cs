/*
 * Conditions that end a scenario; Length is 10. The two _OrPlayerWithdrew members are values of
 * their own, 6 and 7, not bit sums of PlayerWithdrew (5) and another condition, so testing one
 * against the other needs explicit cases.
 */
using UnityEngine;

public enum ScenarioConditionType
{
	None,
	AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral,
	OnlyMainShipsRemainingAreAlliedOrNeutral,
	AbsenceOfShipType,
	AbsenceOfEnemiesToFirstShipOfType,
	PlayerWithdrew,
	AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew,
	OnlyMainShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew,
	FirstShipOfTypeIsCaptured,
	DeliveriesMade,
	Length
}
