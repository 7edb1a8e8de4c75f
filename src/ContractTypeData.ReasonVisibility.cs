/*
 * Decides, for one reason a contract cannot be taken, whether the contract should be hidden from
 * display entirely or shown greyed out with an explanation. The answer depends only on which
 * reason it is, except for the racial-wellbeing tech reason, which also checks this contract's
 * Type. When a reason keeps the contract visible and the caller asks for text, the explanation is
 * looked up in Language.Current under a key built from the reason's enum name. Reasons that hide
 * the contract, and reasons not listed, keep a placeholder error string instead.
 */
using System;
using UnityEngine;

public partial class ContractTypeData
{
	/// <summary>
	/// Returns true when the contract should not be displayed at all, and false when it should stay
	/// visible. InvalidatingReasonExplanation is only meaningful to show when the result is false.
	/// PopulateExplanation lets a caller that only needs the yes or no skip the localization
	/// lookup.
	/// </summary>
	public bool GetShouldInvalidatingReasonPreventDisplayAtAll(AbilityUseResultType InvalidatingReason, bool PopulateExplanation, out string InvalidatingReasonExplanation)
	{
		// Set before the switch so the out parameter is assigned on every return path. Every path
		// that does not overwrite it, including all the hiding cases and the default, returns this
		// placeholder with the reason's name in brackets.
		InvalidatingReasonExplanation = "ERROR: Should Not Be Shown (" + InvalidatingReason + ")";
		// Three groups follow: the first case depends on the contract type, the next block of
		// cases always hides, and the large block after that always shows with an explanation.
		switch (InvalidatingReason)
		{
			case AbilityUseResultType.CV_TechRequiresRacialWellbeingThatIsLower:
			// Only a ResearchTechnology contract stays visible for this reason; any other contract
			// type is hidden. For example, a ResearchTechnology contract returns false with a
			// localized explanation, while any other type returns true and keeps the placeholder.
			if (Type == ContractType.ResearchTechnology)
			{
				if (PopulateExplanation)
				{
					// The key is the prefix plus the enum value's name, so for this case it is
					// "ContractInvalidatingReason_CV_TechRequiresRacialWellbeingThatIsLower". Each
					// reason that can be shown needs its own entry under that pattern.
					InvalidatingReasonExplanation = Language.Current.GetValue("ContractInvalidatingReason_" + InvalidatingReason);
				}
				return false;
			}
			// Reached for every Type other than ResearchTechnology, which hides the contract the
			// same way as the cases in the next group.
			return true;
			// These reasons describe targets or situations the contract can never apply to, so the
			// contract is hidden instead of being listed as unavailable. The explanation is left
			// as the placeholder because it is not meant to be displayed.
			case AbilityUseResultType.CV_AlreadyInFederation:
			case AbilityUseResultType.CV_AlreadyHaveContractOfThatType:
			case AbilityUseResultType.CV_CanOnlyStealFromMilitaryOutpost:
			case AbilityUseResultType.CV_FederationAlreadyExists:
			case AbilityUseResultType.CV_FederationDoesNotExist:
			case AbilityUseResultType.CV_IneligibleForBlackMarket:
			case AbilityUseResultType.CV_NeverShownOnContractsWindow:
			case AbilityUseResultType.CV_NoAttackingFleet:
			case AbilityUseResultType.CV_NoTechEventPresent:
			case AbilityUseResultType.CV_NoOngoingGeneralConstructionProject:
			case AbilityUseResultType.CV_RequiresAlly:
			case AbilityUseResultType.CV_RequiresAsteroidBelt:
			case AbilityUseResultType.CV_RequiresDifferentRace:
			case AbilityUseResultType.CV_RequiresEitherAcutianOrThoraxian:
			case AbilityUseResultType.CV_RequiresIceBelt:
			case AbilityUseResultType.CV_RequiresNonAlly:
			case AbilityUseResultType.CV_RequiresNonSpacefaring:
			case AbilityUseResultType.CV_RequiresNotPlayerOwned:
			case AbilityUseResultType.CV_RequiresOutpost:
			case AbilityUseResultType.CV_RequiresPlanet:
			case AbilityUseResultType.CV_RequiresPlayerOwned:
			case AbilityUseResultType.CV_RequiresSpacefaring:
			case AbilityUseResultType.CV_RequiresSpecificEvent:
			case AbilityUseResultType.CV_ThisTypeOfOutpostCanOnlyBeCapturedNotDestroyed:
			case AbilityUseResultType.CV_ThisTypeOfOutpostCanOnlyBeDestroyedNotCaptured:
			case AbilityUseResultType.CV_RequiresAnotherMetaMapNodeType:
			case AbilityUseResultType.CV_RequiresFederationNode:
			case AbilityUseResultType.CV_RequiresNonFederationNode:
			case AbilityUseResultType.CV_NoPotentialPirates:
			case AbilityUseResultType.CV_RequiresLocalOverwhelmingAttack:
			case AbilityUseResultType.CV_RequiresLocalInformant:
			case AbilityUseResultType.CV_BlockedByAndorUtopia:
			case AbilityUseResultType.CV_BlockedByThoraxianHivemind:
			case AbilityUseResultType.CV_RequiresSpyProbes:
			case AbilityUseResultType.CV_RequriesPiraticalRace:
			case AbilityUseResultType.CV_TechNotValidForThisRace:
			case AbilityUseResultType.CV_NoMoonsToMine:
			case AbilityUseResultType.CV_PlanetLacksResistance:
			case AbilityUseResultType.CV_InsufficientUnusableLand:
			case AbilityUseResultType.CV_TechCannotBeDirectlyResearched:
			case AbilityUseResultType.CV_TechAlreadyHeldByRace:
			// Returning true here skips the explanation lookup even when PopulateExplanation is
			// set.
			return true;
			// These reasons describe situations the player could change, such as missing
			// resources, influence or selections, or targets that are temporarily absent, so the
			// contract stays listed and the player is told why it is blocked.
			case AbilityUseResultType.NodeHasInformant:
			case AbilityUseResultType.NodeOwnerIsAtWar:
			case AbilityUseResultType.CV_BirthRateAlreadyIncreased:
			case AbilityUseResultType.CV_BoarinesWillNotEncourageRelationsWhenDefensive:
			case AbilityUseResultType.CV_BoarinesWillNotSubvertRelationsWhenSolarUnity:
			case AbilityUseResultType.CV_BurlustsNotImpressedEnoughToJoinFederation:
			case AbilityUseResultType.CV_CannotBuyGossipFromBurlustsInFederation:
			case AbilityUseResultType.CV_CannotCaptureDerelict:
			case AbilityUseResultType.CV_CannotGiftOutsourcedOutpost:
			case AbilityUseResultType.CV_CannotJoinFederation:
			case AbilityUseResultType.CV_CannotPacifyPirates:
			case AbilityUseResultType.CV_CannotRaidDerelict:
			case AbilityUseResultType.CV_CargoSpaceAtMax:
			case AbilityUseResultType.CV_ClientAlreadyHasVaccine:
			case AbilityUseResultType.CV_ClientAlreadyHasTech:
			case AbilityUseResultType.CV_ClientHasVaccine:
			case AbilityUseResultType.CV_ClientRaceAlreadyHasTech:
			case AbilityUseResultType.CV_EvucksDontHateBurlustsEnoughToSellBlackmail:
			case AbilityUseResultType.CV_EvucksInAllianceWithBurlustsAndCannotSellBlackmail:
			case AbilityUseResultType.CV_InGhostMode:
			case AbilityUseResultType.CV_InsufficientInfluence_0:
			case AbilityUseResultType.CV_InsufficientLeverage:
			case AbilityUseResultType.CV_InsufficientVotingProxies:
			case AbilityUseResultType.CV_NoBoarineRegentToAssassinate:
			case AbilityUseResultType.CV_NoBuildingsLeftToBuild:
			case AbilityUseResultType.CV_NoBuildingsToSabotage:
			case AbilityUseResultType.CV_NoBurlustWarlordsPresent:
			case AbilityUseResultType.CV_NoColonizedMoonsToSabotage:
			case AbilityUseResultType.CV_NoDemonstrators:
			case AbilityUseResultType.CV_NoDisease:
			case AbilityUseResultType.CV_NoExistingTariffedTradeRoutes:
			case AbilityUseResultType.CV_NoExistingTradeRoutes:
			case AbilityUseResultType.CV_NoExistingUntariffedTradeRoutes:
			case AbilityUseResultType.CV_NoHiveQueenToAssassinate:
			case AbilityUseResultType.CV_NoInsurgents:
			case AbilityUseResultType.CV_NoMoonsToColonize:
			case AbilityUseResultType.CV_NoPirateBasesLeft:
			case AbilityUseResultType.CV_NoPossibleTradeRoutes:
			case AbilityUseResultType.CV_NoRaidingShips:
			case AbilityUseResultType.CV_NoTechToSteal:
			case AbilityUseResultType.CV_NoRawResourcesToSteal:
			case AbilityUseResultType.CV_NoValidTargetsToAttackToHelpAcutianWarEffort:
			case AbilityUseResultType.CV_NotEnoughRacesEligibleForEncouragement:
			case AbilityUseResultType.CV_NotEnoughRacesEligibleForSubversion:
			case AbilityUseResultType.CV_NotEnoughShipsToAttackPirateBase:
			case AbilityUseResultType.CV_NotInFederation:
			case AbilityUseResultType.CV_OutpostDoesNotNeedRepairs:
			case AbilityUseResultType.CV_PlanetAlreadyHasThatTrend:
			case AbilityUseResultType.CV_PlanetCannotHaveTrendsRightNow:
			case AbilityUseResultType.CV_RaceHasNoArmadasToSendAfterPirates:
			case AbilityUseResultType.CV_RaceIsNotInFederation:
			case AbilityUseResultType.CV_RaceUnableOrUnwillingToPerformAttackAction:
			case AbilityUseResultType.CV_RaidBehaviorAlreadySuppressed:
			case AbilityUseResultType.CV_RequiresAbsencesOfDefenseShips:
			case AbilityUseResultType.CV_RequiresBothAcutianAndThoraxian:
			case AbilityUseResultType.CV_RequiresBothAndorAndSkylaxian:
			case AbilityUseResultType.CV_RequiresDefenseShips:
			case AbilityUseResultType.CV_RequiresDifferentMood:
			case AbilityUseResultType.CV_RequiresOutsourceablePlayerOutpost:
			case AbilityUseResultType.CV_RequiresSpecificShipType:
			case AbilityUseResultType.CV_RequiresValidDiseaseSelection:
			case AbilityUseResultType.CV_RequiresValidEvidenceSelection:
			case AbilityUseResultType.CV_RequiresValidPilotSelection:
			case AbilityUseResultType.CV_RequiresValidPlanetSelection:
			case AbilityUseResultType.CV_RequiresValidRaceSelection:
			case AbilityUseResultType.CV_RequiresValidShipDesignSelection:
			case AbilityUseResultType.CV_RequiresValidShipTypeSelection:
			case AbilityUseResultType.CV_SpecialBuildingProjectAlreadyUnderway:
			case AbilityUseResultType.CV_ThatOutsourcingNeedIsAlreadyBeingMet:
			case AbilityUseResultType.CV_WarshipMobilizationIsAlreadyAccelerated:
			case AbilityUseResultType.CV_YouHaveNoTechToGift:
			case AbilityUseResultType.CV_YouHaveNoRawResourcesToGift:
			case AbilityUseResultType.CV_InsufficientBargainingPower:
			case AbilityUseResultType.CV_NoPirateBasesOfOtherRaces:
			case AbilityUseResultType.CV_InsufficientInfluence_90:
			case AbilityUseResultType.CV_InsufficientInfluence_General:
			case AbilityUseResultType.CV_InsufficientInfluence_Category:
			case AbilityUseResultType.CV_RequiresValidBribeItemSelection:
			case AbilityUseResultType.CV_RequiresValidResourceSelection:
			case AbilityUseResultType.CV_NoDamageToRepair:
			case AbilityUseResultType.CV_WrongAndorPoliticalParty:
			case AbilityUseResultType.CV_RequiresSmugglers:
			case AbilityUseResultType.CV_TechMissingPrerequisite_Race:
			case AbilityUseResultType.CV_TechMissingPrerequisite_Player:
			case AbilityUseResultType.CV_TechRequiresPreviousTechCount_Race:
			case AbilityUseResultType.CV_TechRequiresPreviousTechCount_Player:
			case AbilityUseResultType.CV_TechRequiresValidPlanetTypeForResultantBuildings:
			case AbilityUseResultType.CV_TechRequiresNearlyFullEquilibriumPlanet:
			case AbilityUseResultType.CV_RequiresValidNumberSelection:
			case AbilityUseResultType.CV_RequiresValidTechSelection:
			case AbilityUseResultType.CV_RequiresValidBuildingSelection:
			case AbilityUseResultType.CV_InsufficientPlanetResourceForThatChoice:
			case AbilityUseResultType.CV_RaceIsAlreadyAtMaxOutposts:
			case AbilityUseResultType.CV_InsufficientSpaceJunk:
			case AbilityUseResultType.CV_PlanetSuppressed:
			case AbilityUseResultType.CV_RequiresValidNodeTypeSelection:
			// The lookup is shared by every case in the group above, so a new reason added to this
			// group needs a matching "ContractInvalidatingReason_" key to display properly.
			if (PopulateExplanation)
			{
				InvalidatingReasonExplanation = Language.Current.GetValue("ContractInvalidatingReason_" + InvalidatingReason);
			}
			// False means the contract is displayed. If PopulateExplanation was false, the caller
			// receives the placeholder text even though the contract will be shown.
			return false;
			// Any reason not listed in either group, including results that are not contract
			// checks, keeps the contract visible with the "ERROR: Should Not Be Shown"
			// placeholder. That text makes an unlisted reason visible on screen rather than
			// letting it hide the contract.
			default:
			return false;
		}
	}
}
