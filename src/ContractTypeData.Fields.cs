/*
 * Holds one contract type's fixed settings: its identity and grouping, a large set of independent
 * boolean flags, enum targets for node, event, ship and influence kinds, and integer costs,
 * minimums, bounds and month counts. Every member is a public readonly field, so values can be set
 * only by a field initializer or a constructor of ContractTypeData, and they then stay fixed for
 * the life of the instance.
 */
using System;

public partial class ContractTypeData
{
	/// <summary>
	/// Type and BaseType share the ContractType enum, so a type can name another value of the same
	/// enum as its base, and the declaration alone does not require the two to differ.
	/// </summary>
	public readonly ContractType Type;

	public readonly ContractType BaseType;

	public readonly ContractCategory Category;

	public readonly ContractDivision Division;

	public readonly ContractSortAndDisplayCategory SortAndDisplay;

	/// <summary>
	/// Each Requires...Selection flag is a separate bool, so any combination can be set together,
	/// from none of them to several at once.
	/// </summary>
	public readonly bool RequiresBuildingTypeSelection;

	public readonly bool RequiresTechSelection;

	public readonly bool RequiresResourceSelection;

	public readonly bool RequiresPlanetSelection;

	public readonly bool RequiresFirstRaceSelection;

	public readonly bool RequiresSecondRaceSelection;

	public readonly bool RequiresShipTypeSelection;

	public readonly bool RequiresShipDesignSelection;

	public readonly bool RequiresAcutianIndustrySelection;

	public readonly bool RequiresAndorPartySelection;

	public readonly bool RequiresDiseaseSelection;

	public readonly bool RequiresEvidenceSelection;

	public readonly bool RequiresPilotTypeSelection;

	public readonly bool RequiresBribeItemSelection;

	public readonly bool RequiresNumberSelection;

	public readonly bool RequiresNodeTypeSelection;

	public readonly ContractDealExecutionType DealExecutionType;

	public readonly bool IsNonCombatMission;

	public readonly bool IsNonCombatMissionIfNoDefenders;

	public readonly bool IsGoToDestinationAndThenFightMission;

	public readonly bool AllowsAbandonBeforeAttack;

	public readonly bool IsNeverOnContractsWindow;

	public readonly bool RequiresMajorDockableNode;

	/// <summary>
	/// Opposing requirements such as Federation/NonFederation, Ally/NonAlly, Presence/Absence and
	/// PlayerOwned/NotPlayerOwned are pairs of separate bools, giving four combinations per pair,
	/// and the declarations do not rule out both members being true.
	/// </summary>
	public readonly bool RequiresFederationNode;

	public readonly bool RequiresNonFederationNode;

	public readonly bool RequiresNonMajorDockableNode;

	public readonly MetaMapNodeType RequiresMetaMapNodeType;

	public readonly bool RequiresAlly;

	public readonly bool RequiresNonAlly;

	public readonly bool RequiresNonSpacefaring;

	public readonly bool RequiresPresenceOfDefenseShips;

	public readonly bool RequiresAbsenceOfDefenseShips;

	public readonly bool RequiresPlayerOwned;

	public readonly bool RequiresNotPlayerOwned;

	public readonly int BargainingPowerCost;

	/// <summary>
	/// The cost and its minimum are unrelated ints here, so a minimum above the cost is not
	/// prevented by these fields.
	/// </summary>
	public readonly int BargainingPowerMinimum;

	public readonly bool UsesInfluenceMultiplier;

	public readonly bool UsesBadInfluenceMultiplier;

	public readonly bool UsesHappyAgainstRaceMultiplier;

	public readonly bool UsesMadAgainstRaceMultiplier;

	public readonly bool UsesRacialWellbeingMulitplier;

	public readonly bool IncreasesWithRageMomentum;

	public readonly bool DecreasesWithRageMomentum;

	public readonly bool AppliesBoarinePriorityAfterMin;

	public readonly int BaseOutsourcingDurationInMonths;

	public readonly bool IsOutsourcingDurationReducedByPlayerScience;

	public readonly bool IsOutsourcingDurationReducedByPlayerManufacturing;

	public readonly MetaMapNodeType RequiresOutsourcingType;

	public readonly NodeEventType RequiresEventType;

	public readonly bool CostScalesUpWithLowInfluence;

	public readonly bool BargainingPowerCostOverridenByRelatedResource;

	public readonly bool InvertBargainingPowerCost;

	public readonly bool ScaleBargainingPowerCostByRelatedResourceAvailability;

	public readonly int AddedBPCostFromMeddling;

	public readonly int CostInVotingProxies;

	public readonly InfluenceFactorType GrantsStandardClientInfluence;

	public readonly int CostInLeverage;

	public readonly int LeverageCostMinimum;

	public readonly InfluenceFactorType GrantsStandardAngeredInfluence;

	public readonly bool RequiresFlagship;

	public readonly ShipType ConsumesShipType;

	public readonly bool IsRaid;

	public readonly bool ChecksForDisgruntledAtLackOfAttention;

	public readonly bool ChecksForIntimidation;

	public readonly bool EnemyUsesMeteorsInsteadOfSquadrons;

	public readonly bool RequiresLocalOverwhelmingAttack;

	public readonly bool RequiresLocalInformant;

	public readonly bool BlockedByThoraxianHivemindsAndAndorUtopias;

	public readonly bool IsClearedWithAllStandardCombatContracts;

	public readonly bool GainBPHostileStyle;

	public readonly bool GainBPFriendlyStyle;

	public readonly bool RequiresLocalSpyProbes;

	public readonly bool RequiresLocalSmugglers;

	/// <summary>
	/// No ordering between NumberSelectionMinimum and NumberSelectionMaximum is enforced by the
	/// field declarations, so any min ≤ max rule has to hold where the values are assigned.
	/// </summary>
	public readonly int NumberSelectionMinimum;

	public readonly int NumberSelectionMaximum;

	public readonly bool IsDispatch;

	/// <summary>
	/// These month counts are plain ints, so the type itself allows zero or negative values.
	/// </summary>
	public readonly int NumberOfMonthsToSuperFastForwardAfterContractComplete;

	public readonly int NumberOfExtraMonthsToSuperFastForwardAfterIfWithdrawFromContract;

	public readonly int Dispatch_InfluenceToGainPerMonth;

	public readonly InfluenceFactorType Dispatch_InfluenceTypeToGainPerMonth;

	/// <summary>
	/// The Dispatch_BPMin and Dispatch_BPMax pair carries no built-in ordering, the same as the
	/// number selection bounds.
	/// </summary>
	public readonly int Dispatch_BPMinToGainPerMonth;

	public readonly int Dispatch_BPMaxToGainPerMonth;
}
