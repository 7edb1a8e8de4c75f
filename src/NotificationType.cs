/*
 * Lists the notification kinds. GetData and the enum-indexed array use each member's int value as
 * an index, so member positions matter, and Length sits last as the size bound.
 */
using UnityEngine;

public enum NotificationType
{
	None,
	DeprecatedDoNotRemove_WarEnded,
	DeprecatedDoNotRemove_BadAllianceFormed,
	DeprecatedDoNotRemove_RaceBecomesSpacefaring,
	DeprecatedDoNotRemove_DiseaseStarts,
	DeprecatedDoNotRemove_DeclarationOfWar,
	DeprecatedDoNotRemove_RaceJoinsFederation,
	RaceActionStarted,
	EventStarted,
	DeprecatedDoNotRemove_RaceLostPlanet,
	DeprecatedDoNotRemove_RaceLostLastPlanet,
	RaceActionPassiveLogged,
	DeprecatedDoNotRemove_FederationFormed,
	RaceActionFinished,
	Length
}
