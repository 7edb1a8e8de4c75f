/*
 * Builds the fixed settings for one ContractType value in a single constructor. It first derives a
 * required race from the enum name's prefix, then a large switch on the type fills in category,
 * division, requirements, scenarios, costs and fast-forward months. Race-family cases (one enum
 * value per race, such as Evuck_PacifyAFADemonstrators) share common settings, point BaseType at
 * the Skylaxian_ member of the family, and then switch on RequiresRace[0] for per-race prices, so
 * the prefix parsing must run before the main switch. After the switch, unless hasSortAndDisplay
 * was cleared, the constructor remaps some Thoraxian and Andor categories, logs consistency
 * warnings about display, division and fast-forward settings, and loads Name and Description from
 * the language table for contracts shown on the contracts window. A type with no case throws, so
 * every ContractType this data is built for needs a case here.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Extra data for a contract type. Read alongside the Enum values created in the master script - note that if you are
/// adding a new ContractType that you need to add the corresponding Enum before you have access to that here!
/// </summary>
public partial class ContractTypeData
{
    /// <summary>
    /// Display name read from the language table under Contract_Name_ plus the type name at the
    /// very end of the constructor. It stays empty for contracts that are never on the contracts
    /// window and for types whose hasSortAndDisplay is cleared, because both skip that lookup.
    /// Being readonly, only this constructor can assign it.
    /// </summary>
    public readonly string Name = string.Empty;

    /// <summary>
    /// Description read from the Contract_Desc_ key with GetValueIfExists rather than GetValue,
    /// under the same conditions as Name; otherwise it keeps its empty initial value.
    /// </summary>
    public readonly string Description = string.Empty;

    /// <summary>
    /// Combat scenarios the contract can run, filled inside the switch; the intervention cases add
    /// three orbit variants at once. After the switch a non-empty list is what marks a contract as
    /// combat for the fast-forward checks, and an empty list routes it to the withdraw-months check
    /// instead.
    /// </summary>
    public readonly List<ScenarioType> Scenarios = new List<ScenarioType>();

    /// <summary>
    /// Defaults to true. Only four cases turn it off: the hidden pirate-base fight, the hidden
    /// pirate-convoy raid, the hidden Hydral-tech raid fights and the spacefaring-tech smuggling
    /// contract. Assigning a readonly field is allowed because those assignments happen inside the
    /// constructor.
    /// </summary>
    public readonly bool RequiresSpacefaring = true;

    /// <summary>
    /// Flags indexed by PoliticalIssueType and sized with PoliticalIssueType.Length so every issue
    /// has a slot. Every assignment in this constructor sits in a Skylaxian branch; for example
    /// Skylaxian_AttackAnotherRace marks ProWar and Skylaxian_HugeTaxBreaks marks AntiTax.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_PoliticalIssueType<bool> BPCostDecreasesWithIssueSupport = new ZenmevelEnumIndexedArray_PoliticalIssueType<bool>(PoliticalIssueType.Length);
    /// <summary>
    /// Counterpart for issues whose support raises the price. Skylaxian_StopAttacking marks ProWar
    /// here while Skylaxian_AttackAnotherRace marks ProWar in the decreasing set, so the same issue
    /// pushes the two contracts in opposite directions; the tariff pair does the same with AntiTax.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_PoliticalIssueType<bool> BPCostIncreasesWithIssueSupport = new ZenmevelEnumIndexedArray_PoliticalIssueType<bool>(PoliticalIssueType.Length);
    /// <summary>
    /// Signed integer amounts per Evuck council disposition, written only in Evuck branches.
    /// Evuck_AttackAnotherRace, for instance, stores Warmonger -300, Peaceable +50 and Defensive
    /// +50; dispositions a branch does not mention keep whatever the array held when it was
    /// constructed.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_EvuckCouncilMemberDisposition<int> BPCostChangesWithEvuckDisposition = new ZenmevelEnumIndexedArray_EvuckCouncilMemberDisposition<int>(EvuckCouncilMemberDisposition.Length);
    /// <summary>
    /// Float values per Boarine regent priority, written by Boarine branches and by the two
    /// cross-race relations cases that add Boarine to RequiresRace. Boarine_AttackAnotherRace
    /// stores Defense 4.0 while Boarine_StopAttacking stores Defense 0.5, so the same priority
    /// weighs very differently between the two.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_BoarineRegentPriority<float> BPCostChangesWithBoarinePriority = new ZenmevelEnumIndexedArray_BoarineRegentPriority<float>(BoarineRegentPriority.Length);
    /// <summary>
    /// Races the contract is tied to. The constructor fills it first from the enum-name prefix, and
    /// some cases then add a race explicitly; the race-family switches and both category remaps
    /// only read element 0, so the first race added decides the branch.
    /// </summary>
    public readonly List<RaceType> RequiresRace = new List<RaceType>();
    /// <summary>
    /// Thoraxian hive-queen moods listed for Thoraxian variants, added one by one or by looping
    /// over the mood enum from Warlike upward. No branch for another race adds to it.
    /// </summary>
    public readonly List<ThoraxianHiveQueenMood> RequiredMoods = new List<ThoraxianHiveQueenMood>();
    /// <summary>
    /// Per-industry base prices for Acutian variants, indexed by AcutianIndustryType and sized by
    /// its Length. The Acutian blocks below write all seventeen industries they name, zeros
    /// included, so no block depends on a value left by another; LaunchPlanetcrackerAtPlanet holds
    /// the largest figures, with Mining at 400000.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_AcutianIndustryType<int> AcutianBaseBargainingPointCosts = new ZenmevelEnumIndexedArray_AcutianIndustryType<int>(AcutianIndustryType.Length);
    /// <summary>
    /// Defaults to -100. DumpToxicWasteOnPlanet and UndermineRivalEconomy raise it to 50,
    /// LaunchPlanetcrackerAtPlanet to 90, the two Andor speech contracts to 0, and three dispatch
    /// contracts to -25.
    /// </summary>
    public readonly int RequiresInfluence = -100;
    
    /// <summary>
    /// Andor parties listed for the contract. After the switch its count also matters: an
    /// Andor-first contract with no parties is moved to Political_GeneralAgenda unless its category
    /// is Political_Speeches or Normal.
    /// </summary>
    public readonly List<AndorPartyType> RequiredParties = new List<AndorPartyType>();
    
    /// <summary>
    /// Allegiance overrides for scenarios. The constructor adds nothing to this list directly;
    /// allegiance setup here goes through the AddAllegianceRule calls in the three intervention
    /// cases.
    /// </summary>
    public readonly List<AllegianceRule> AllegianceRules_OverridesScenarioRules = new List<AllegianceRule>();
    
    /// <summary>
    /// Increment for the number dropdown, defaulting to 1. SellRawResources sets 100, so with its
    /// minimum 100 and maximum 10000 the choices run 100, 200, ... 10000, which is 100 values.
    /// </summary>
    public readonly int NumberSelectionStep = 1;
    /// <summary>
    /// Localized unit text shown after the dropdown number, set only in cases that turn on number
    /// selection or month selection, using the quantity or the months key; empty for every other
    /// contract.
    /// </summary>
    public readonly string NumberSelectionSuffix = string.Empty;
    /// <summary>
    /// Fills every setting for one ContractType. Order matters: RequiresRace must be populated from
    /// the name before the switch, since race-family cases index RequiresRace[0], and the
    /// validation and language lookups after the switch read the values the switch left behind.
    /// </summary>
    public ContractTypeData( ContractType Type )
    {
        // BaseType starts equal to Type; race-family cases overwrite it with the Skylaxian_ member
        // of their family, so all race variants of one contract share a single BaseType while Type
        // stays distinct.
        this.Type = Type;
        this.BaseType = this.Type;

        // Exempts a combat contract from the missing fast-forward warning when its month count is
        // not positive. FirstBattle, the AFA defence group and the assassin-fleet defence set it.
        bool hasSpecifiedNumberOfMonthsToSuperFastForwardForThisOne = false;
        // Marks that a hidden combat contract has had fast-forward arranged for its related shown
        // contracts; a hidden contract with scenarios but without this flag is logged after the
        // switch.
        bool hasSetUpAppropriateFastForwardAfterContractsForRelatedShownContracts = false;
        // Cleared for None, Length and three dispatch types. When false, the whole block after the
        // switch is skipped, including validation, category remaps and the Name and Description
        // lookups.
        bool hasSortAndDisplay = true;
        ContractType t = this.Type; //for some reason passing Type directly didn't send the right enum value, so this gets around that

        // Splits the enum name on underscores to find a race prefix. For
        // Evuck_PacifyAFADemonstrators the parts are Evuck and PacifyAFADemonstrators; a name with
        // no underscore, such as BuyRepairs, gives a single part and no race is added.
        var splitName = Type.ToString().Split( '_' );
        if (splitName.Length > 1)
        {
            // Only the segment before the first underscore is tested. ActualFight_AttackAFA gives
            // ActualFight, which matches no race name, so RequiresRace stays empty for that type.
            string racePortion = splitName[0];

            // Walks RaceType from Acutian up to, but not including, Length, comparing each value's
            // name with the prefix.
            for ( RaceType race = RaceType.Acutian; race < RaceType.Length; race++ )
            {
                // The InvariantCulture comparison is case-sensitive, so only an exact spelling
                // such as Boarine matches; since enum names are distinct, at most one race is
                // added here.
                if ( race.ToString().Equals( racePortion, StringComparison.InvariantCulture ) )
                    RequiresRace.Add( race );
            }
        }
        // Each case sets only the fields it needs; anything not assigned keeps its declared
        // default. The outer switch reads this.Type, while the nested switches read the Type
        // parameter, which holds the same value.
        switch ( this.Type )
        {
            // None and Length are sentinel values with no settings; clearing hasSortAndDisplay
            // keeps them out of every post-switch check and leaves Name and Description empty.
            case ContractType.None:
            case ContractType.Length:
            {
                hasSortAndDisplay = false;
                break;
            }
            #region normal contracts
            // Hidden contract with a scenario; it sets both 1 month of fast-forward and the
            // related-contracts flag, so neither post-switch fast-forward warning fires for it.
            case ContractType.SurpriseAttackFleet:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                IsNeverOnContractsWindow = true;
                AllowsAbandonBeforeAttack = true;
                IsClearedWithAllStandardCombatContracts = true;
                Scenarios.Add( ScenarioType.ExposedConflict );
                GainBPHostileStyle = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                hasSetUpAppropriateFastForwardAfterContractsForRelatedShownContracts = true;
                break;
            }
            // FirstBattle assigns no month count but raises the specified-months flag, which
            // exempts it from the missing-months warning even though it carries a scenario.
            case ContractType.FirstBattle:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                IsNeverOnContractsWindow = true;
                AllowsAbandonBeforeAttack = true;
                IsClearedWithAllStandardCombatContracts = true;
                Scenarios.Add( ScenarioType.FirstEncounter );
                GainBPHostileStyle = true;
                hasSpecifiedNumberOfMonthsToSuperFastForwardForThisOne = true;
                hasSetUpAppropriateFastForwardAfterContractsForRelatedShownContracts = true;
                break;
            }
            // The three outpost-armada attacks share requirements and display category, then the
            // nested switch picks node type, scenario and fast-forward: 2 months for science and
            // manufacturing, 4 for military.
            case ContractType.AttackScienceOutpostDefensiveArmadas:
            case ContractType.AttackManufacturingOutpostDefensiveArmadas:
            case ContractType.AttackMilitaryOutpostArmadas:
            {
                Category = ContractCategory.Normal;
                Division =ContractDivision.HinderLocals;
                RequiresNonAlly = true;
                RequiresPresenceOfDefenseShips = true;
                RequiresNotPlayerOwned = true;
                SortAndDisplay = ContractSortAndDisplayCategory.AttackLocalSpaceForces;
                // Only the three outer case values can reach this nested switch, so it has no
                // default branch.
                switch ( Type )
                {
                    case ContractType.AttackScienceOutpostDefensiveArmadas:
                    {
                        RequiresMetaMapNodeType = MetaMapNodeType.ScienceOutpost;
                        Scenarios.Add( ScenarioType.AttackCivilianOutpostDefensiveArmadas );
                        NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                        break;
                    }
                    case ContractType.AttackManufacturingOutpostDefensiveArmadas:
                    {
                        RequiresMetaMapNodeType = MetaMapNodeType.ManufacturingOutpost;
                        Scenarios.Add( ScenarioType.AttackCivilianOutpostDefensiveArmadas );
                        NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                        break;
                    }
                    case ContractType.AttackMilitaryOutpostArmadas:
                    {
                        RequiresMetaMapNodeType = MetaMapNodeType.MilitaryOutpost;
                        Scenarios.Add( ScenarioType.AttackMilitaryOutpostDefensiveArmadas );
                        NumberOfMonthsToSuperFastForwardAfterContractComplete = 4;
                        break;
                    }
                }
                break;
            }
            // Raid for a ship design: needs a ship-type selection, a major dockable node and a
            // local informant, and runs the CaptureTechnology scenario with 5 months of
            // fast-forward.
            case ContractType.RaidPlanetForShipDesign:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                // t is the value the language keys at the end are built from; here it is set to
                // RaidPlanetForShipDesign, the same type this case handles.
                t = ContractType.RaidPlanetForShipDesign;
                SortAndDisplay = ContractSortAndDisplayCategory.SpaceBasedRaid;
                RequiresShipTypeSelection = true;
                RequiresMajorDockableNode = true;
                RequiresLocalInformant = true;
                IsRaid = true;
                RequiresNonAlly = true;
                Scenarios.Add( ScenarioType.CaptureTechnology );
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 5;
                break;
            }
            #endregion
            // One case serves both the AFA defence and ActualFight_AttackAFA. It sets 0 months
            // after completion but 5 extra months on withdrawal, and raises the specified-months
            // flag so the 0 does not trigger the missing-months warning.
            case ContractType.DefendYourselfFromAFAFleet:
            case ContractType.ActualFight_AttackAFA:
            {
                Category = ContractCategory.Normal;
                IsNeverOnContractsWindow = true;
                RequiresPresenceOfDefenseShips = true;
                DealExecutionType = ContractDealExecutionType.DefendYourself;
                Scenarios.Add( ScenarioType.AttackedByAFA );
                hasSetUpAppropriateFastForwardAfterContractsForRelatedShownContracts = true;
                hasSpecifiedNumberOfMonthsToSuperFastForwardForThisOne = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 0;
                // Because this contract has a scenario, the post-switch warning about withdraw
                // months on non-combat contracts does not apply to this value.
                NumberOfExtraMonthsToSuperFastForwardAfterIfWithdrawFromContract = 5;
                GainBPHostileStyle = true;
                break;
            }
            // Same settings as the AFA defence group, with the AttackedByAssassins scenario
            // instead.
            case ContractType.DefendYourselfFromAssassinFleet:
            {
                Category = ContractCategory.Normal;
                IsNeverOnContractsWindow = true;
                RequiresPresenceOfDefenseShips = true;
                DealExecutionType = ContractDealExecutionType.DefendYourself;
                Scenarios.Add( ScenarioType.AttackedByAssassins );
                hasSetUpAppropriateFastForwardAfterContractsForRelatedShownContracts = true;
                hasSpecifiedNumberOfMonthsToSuperFastForwardForThisOne = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 0;
                NumberOfExtraMonthsToSuperFastForwardAfterIfWithdrawFromContract = 5;
                GainBPHostileStyle = true;
                break;
            }
            // Hidden pirate-base fight that turns off the RequiresSpacefaring default and takes 3
            // months of fast-forward after completion.
            case ContractType.ActuallyAttackPirateBase:
            {
                Category = ContractCategory.Normal;
                IsNeverOnContractsWindow = true;
                AllowsAbandonBeforeAttack = true;
                RequiresSpacefaring = false;
                RequiresPresenceOfDefenseShips = true;
                GainBPHostileStyle = true;
                Scenarios.Add( ScenarioType.DestroyPirateBase );
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                hasSetUpAppropriateFastForwardAfterContractsForRelatedShownContracts = true;
                break;
            }
            // Joint missions that travel to a destination before fighting. They add no scenario,
            // so after the switch they go through the non-combat check, while still carrying 3
            // months of fast-forward.
            case ContractType.FindAndDestroyPirateBaseWithHelp:
            case ContractType.RaidPirateConvoyForLootWithHelp:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                IsGoToDestinationAndThenFightMission = true;
                SortAndDisplay = ContractSortAndDisplayCategory.JointMission;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                break;
            }
            // Hidden fight behind the convoy raid, carrying the RaidPirateConvoy scenario and the
            // same 3 months as the joint mission it follows.
            case ContractType.ActualFight_RaidPirateConvoyForLootWithHelp:
            {
                Category = ContractCategory.Normal;
                IsNeverOnContractsWindow = true;
                AllowsAbandonBeforeAttack = true;
                RequiresSpacefaring = false;
                IsRaid = true;
                RequiresPresenceOfDefenseShips = true;
                GainBPHostileStyle = true;
                Scenarios.Add( ScenarioType.RaidPirateConvoy );
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                hasSetUpAppropriateFastForwardAfterContractsForRelatedShownContracts = true;
                break;
            }
            // Offered only where an overwhelming attack is already under way at a major node;
            // sorted as a lone defence.
            case ContractType.HoldOffOverwhelmingAttack:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                Scenarios.Add( ScenarioType.HoldOffOverwhelmingAttack );
                RequiresLocalOverwhelmingAttack = true;
                RequiresMajorDockableNode = true;
                GainBPHostileStyle = true;
                SortAndDisplay = ContractSortAndDisplayCategory.LoneDefense;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                break;
            }
            // Combines a race selection with a non-allied major node that has defence ships, and
            // sorts under planet damage.
            case ContractType.AssistOrbitalBombardment:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                Scenarios.Add( ScenarioType.AssistOrbitalBombardment );
                RequiresMajorDockableNode = true;
                RequiresPresenceOfDefenseShips = true;
                RequiresNonAlly = true;
                RequiresFirstRaceSelection = true;
                GainBPHostileStyle = true;
                SortAndDisplay = ContractSortAndDisplayCategory.DamagePlanet;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                break;
            }
            // Hidden Hydral-tech raid fights for both belt types, with 6 months of fast-forward
            // matching the search missions below.
            case ContractType.ActualFight_SearchNearbyIceBeltForHydralTechnology:
            case ContractType.ActualFight_SearchNearbyAsteroidBeltForHydralTechnology:
            {
                Category = ContractCategory.Normal;
                IsNeverOnContractsWindow = true;
                AllowsAbandonBeforeAttack = true;
                RequiresSpacefaring = false;
                IsRaid = true;
                RequiresPresenceOfDefenseShips = true;
                Scenarios.Add( ScenarioType.RaidHydralTechnologyLab );
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 6;
                hasSetUpAppropriateFastForwardAfterContractsForRelatedShownContracts = true;
                break;
            }
            // Search missions shown on the window; like the pirate joint missions they travel
            // first and attach no scenario here.
            case ContractType.SearchNearbyIceBeltForHydralTechnology:
            case ContractType.SearchNearbyAsteroidBeltForHydralTechnology:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                IsGoToDestinationAndThenFightMission = true;
                SortAndDisplay = ContractSortAndDisplayCategory.JointMission;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 6;
                break;
            }
            // Assisting the locals: the three rules make the first AI side allied with the player,
            // the enemies of that side allied with each other, and those enemies neutral toward
            // the player when relations are at least zero, hostile otherwise.
            case ContractType.HelpDefendAgainstInvaderArmadas:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                GainBPHostileStyle = true;
                RequiresMajorDockableNode = true;
                RequiresPresenceOfDefenseShips = true;
                Scenarios.Add( ScenarioType.ConflictInterventionHighOrbit );
                Scenarios.Add( ScenarioType.ConflictInterventionMiddleOrbit );
                Scenarios.Add( ScenarioType.ConflictInterventionLowOrbit );
                AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED );
                AddAllegianceRule( AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleResult.ALLIED );
                AddAllegianceRule( AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.NEUTRAL_IF_RELATIONS_AT_LEAST_ZERO_HOSTILE_OTHERWISE );
                SortAndDisplay = ContractSortAndDisplayCategory.JointMission;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                break;
            }
            // Mirror of the defence case: the first AI side is hostile to the player, its enemies
            // stay allied with each other, and they are allied with the player at relations of 25
            // or more, neutral below that. It also requires a non-federation node.
            case ContractType.HelpInvaderArmadasWithAttack:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                GainBPHostileStyle = true;
                RequiresMajorDockableNode = true;
                RequiresNonFederationNode = true;
                RequiresPresenceOfDefenseShips = true;
                Scenarios.Add( ScenarioType.ConflictInterventionHighOrbit );
                Scenarios.Add( ScenarioType.ConflictInterventionMiddleOrbit );
                Scenarios.Add( ScenarioType.ConflictInterventionLowOrbit );
                AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE );
                AddAllegianceRule( AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleResult.ALLIED );
                AddAllegianceRule( AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED_IF_RELATIONS_AT_LEAST_25_NEUTRAL_OTHERWISE );
                SortAndDisplay = ContractSortAndDisplayCategory.AttackLocalSpaceForces;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                break;
            }
            // Shared AFA-attack setup; the nested switch splits by node membership, so the
            // federation version assists the locals while the non-federation version hinders them
            // and also needs a local informant.
            case ContractType.AttackAFAOnFederationPlanet:
            case ContractType.AttackAFAOnNonFederationPlanet:
            {
                Category = ContractCategory.Normal;
                IsGoToDestinationAndThenFightMission = true;
                RequiresMajorDockableNode = true;
                Scenarios.Add( ScenarioType.ConflictInterventionHighOrbit );
                Scenarios.Add( ScenarioType.ConflictInterventionMiddleOrbit );
                Scenarios.Add( ScenarioType.ConflictInterventionLowOrbit );
                GainBPHostileStyle = true;
                RequiresFirstRaceSelection = true;
                switch ( Type )
                {
                    case ContractType.AttackAFAOnFederationPlanet:
                    {
                        Division = ContractDivision.AssistLocals;
                        RequiresFederationNode = true;
                        SortAndDisplay = ContractSortAndDisplayCategory.FriendlyIntervention;
                        break;
                    }
                    case ContractType.AttackAFAOnNonFederationPlanet:
                    {
                        Division = ContractDivision.HinderLocals;
                        RequiresNonFederationNode = true;
                        RequiresLocalInformant = true;
                        SortAndDisplay = ContractSortAndDisplayCategory.HostileIntervention;
                        break;
                    }
                }
                // Placed after the nested switch, so both AFA variants get 2 months of
                // fast-forward.
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
		        break;
            }
            // Captures outposts only where no defence ships are present, the opposite of the
            // armada attacks that require them. Both variants use the CaptureCivilianOutpost
            // scenario and 1 month.
            case ContractType.CaptureScienceOutpost:
            case ContractType.CaptureManufacturingOutpost:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                RequiresNonMajorDockableNode = true;
                RequiresNonAlly = true;
                RequiresAbsenceOfDefenseShips = true;
                RequiresNotPlayerOwned = true;
                IsGoToDestinationAndThenFightMission = true;
                SortAndDisplay = ContractSortAndDisplayCategory.SpaceBasedRaid;
                switch ( Type )
                {
                    case ContractType.CaptureScienceOutpost:
                    {
                        RequiresMetaMapNodeType = MetaMapNodeType.ScienceOutpost;
                        Scenarios.Add( ScenarioType.CaptureCivilianOutpost );
                        NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                        break;
                    }
                    case ContractType.CaptureManufacturingOutpost:
                    {
                        RequiresMetaMapNodeType = MetaMapNodeType.ManufacturingOutpost;
                        Scenarios.Add( ScenarioType.CaptureCivilianOutpost );
                        NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                        break;
                    }
                }
                break;
            }
            // Same requirements as the captures, aimed at military outposts, with the
            // DestroyMilitaryOutpost scenario and 2 months of fast-forward.
            case ContractType.DestroyMilitaryOutpost:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                RequiresNonMajorDockableNode = true;
                RequiresNonAlly = true;
                RequiresAbsenceOfDefenseShips = true;
                RequiresNotPlayerOwned = true;
                IsGoToDestinationAndThenFightMission = true;
                RequiresMetaMapNodeType = MetaMapNodeType.MilitaryOutpost;
                SortAndDisplay = ContractSortAndDisplayCategory.SpaceBasedRaid;
                Scenarios.Add( ScenarioType.DestroyMilitaryOutpost );
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                break;
            }
            // Non-combat transfer of a player-owned minor outpost, executed as a deal with a race
            // selection.
            case ContractType.GiftOutpost:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                IsNonCombatMission = true;
                RequiresNonMajorDockableNode = true;
                RequiresPlayerOwned = true;
                RequiresFirstRaceSelection = true;
                SortAndDisplay = ContractSortAndDisplayCategory.InventoryTransfer;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            #region smuggle tech
            // Turning off the RequiresSpacefaring default here keeps it from contradicting
            // RequiresNonSpacefaring on the same contract.
            case ContractType.SmuggleSpacefaringTech:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                RequiresMajorDockableNode = true;
                RequiresNonSpacefaring = true;
                RequiresSpacefaring = false;
                SortAndDisplay = ContractSortAndDisplayCategory.FriendlyIntervention;
                Scenarios.Add( ScenarioType.SmuggleInSpacefaringTech );
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                break;
            }
            #endregion
            #region gifts
            // Gift of a ship design; it needs a ship-design selection rather than the ship-type
            // selection used by the design raid.
            case ContractType.GiftShipDesign:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresShipDesignSelection = true;
                SortAndDisplay = ContractSortAndDisplayCategory.InventoryTransfer;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            #endregion
            #region black market
            // Flat 1000 bargaining-power cost, and the flag marks it as blocked for Thoraxian
            // hiveminds and Andor utopias.
            case ContractType.BuyInformant:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                BargainingPowerCost = 1000;
                BlockedByThoraxianHivemindsAndAndorUtopias = true;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            // Five black-market deals share division and execution type; the nested switch sets
            // price, display group and selection needs for each.
            case ContractType.BuyRepairs:
            case ContractType.BuyHydralTech:
            case ContractType.BuyBribeItem:
            case ContractType.SellBribeItem:
            case ContractType.SellRawResources:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.BlackMarket;
                IsNonCombatMission = true;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                switch ( Type )
                {
                    case ContractType.BuyRepairs:
                    {
                        // BuyRepairs is the only one of these five with a fixed bargaining cost
                        // set in this constructor.
                        BargainingPowerCost = 100;
                        SortAndDisplay = ContractSortAndDisplayCategory.FlagshipRepairs;
                        break;
                    }
                    case ContractType.BuyHydralTech:
                    {
                        SortAndDisplay = ContractSortAndDisplayCategory.HydralTech;
                        // Quantity dropdown from 1 to 10 with the default step of 1, followed by
                        // the localized quantity label.
                        RequiresNumberSelection = true;
                        NumberSelectionMinimum = 1;
                        NumberSelectionMaximum = 10;
                        NumberSelectionSuffix = Language.Current.GetValue( "ContractNumberDropdownSuffix_Quantity" );
                        break;
                    }
                    case ContractType.BuyBribeItem:
                    {
                        RequiresBribeItemSelection = true;
                        SortAndDisplay = ContractSortAndDisplayCategory.Bribes;
                        RequiresNumberSelection = true;
                        NumberSelectionMinimum = 1;
                        NumberSelectionMaximum = 10;
                        NumberSelectionSuffix = Language.Current.GetValue( "ContractNumberDropdownSuffix_Quantity" );
                        break;
                    }
                    case ContractType.SellBribeItem:
                    {
                        RequiresBribeItemSelection = true;
                        SortAndDisplay = ContractSortAndDisplayCategory.Bribes;
                        RequiresNumberSelection = true;
                        NumberSelectionMinimum = 1;
                        NumberSelectionMaximum = 10;
                        NumberSelectionSuffix = Language.Current.GetValue( "ContractNumberDropdownSuffix_Quantity" );
                        break;
                    }
                    case ContractType.SellRawResources:
                    {
                        RequiresResourceSelection = true;
                        SortAndDisplay = ContractSortAndDisplayCategory.RawResources;
                        RequiresNumberSelection = true;
                        // Raw resources trade in hundreds: minimum 100, maximum 10000 and step 100
                        // give 100 choices.
                        NumberSelectionMinimum = 100;
                        NumberSelectionMaximum = 10000;
                        NumberSelectionStep = 100;
                        NumberSelectionSuffix = Language.Current.GetValue( "ContractNumberDropdownSuffix_Quantity" );
                        break;
                    }
                }
                break;
            }
            #endregion
            #region outsourcing
            // Outsourcing to a science outpost with a 60-month base duration; it is the only case
            // here whose duration is flagged as reduced by player science.
            case ContractType.HelpResearchVaccine:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresOutsourcingType = MetaMapNodeType.ScienceOutpost;
                BaseOutsourcingDurationInMonths = 60;
                IsOutsourcingDurationReducedByPlayerScience = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Outsourcing;
                break;
            }
            #endregion
            #region assassination
            // Criminal act with a flat 5000 cost against a non-ally that needs an informant, and 1
            // month of fast-forward.
            case ContractType.HireBioTerrorists:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresLocalInformant = true;
                BlockedByThoraxianHivemindsAndAndorUtopias = true;
                RequiresNonAlly = true;
                BargainingPowerCost = 5000;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;
            }
            // The same criminal pattern at 3000 with a race selection, but without the non-ally
            // requirement.
            case ContractType.PlantFalseEvidenceOfInternationalConspiracy:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresLocalInformant = true;
                BlockedByThoraxianHivemindsAndAndorUtopias = true;
                BargainingPowerCost = 3000;
                RequiresFirstRaceSelection = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;
            }
            #endregion
            #region defensive intervention
            // Offered only while the node has the SplinterFactionsAttacking event. It uses the
            // pirate-defence orbit scenarios and the same three allied-or-neutral rules as the
            // invader defence, but gains bargaining power friendly-style.
            case ContractType.DefendPlanetFromSplinterFaction:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                RequiresMajorDockableNode = true;
                RequiresEventType = NodeEventType.SplinterFactionsAttacking;
                RequiresPresenceOfDefenseShips = true;
                Scenarios.Add( ScenarioType.PirateDefenseHighOrbit );
                Scenarios.Add( ScenarioType.PirateDefenseMiddleOrbit );
                Scenarios.Add( ScenarioType.PirateDefenseLowOrbit );
                GainBPFriendlyStyle = true;
                AddAllegianceRule( AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED );
                AddAllegianceRule( AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleResult.ALLIED );
                AddAllegianceRule( AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.NEUTRAL_IF_RELATIONS_AT_LEAST_ZERO_HOSTILE_OTHERWISE );
                SortAndDisplay = ContractSortAndDisplayCategory.EventBased;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                break;
            }
            #endregion
            #region outsourcing
            // Same outsourcing shape as HelpResearchVaccine without the science reduction flag.
            case ContractType.BoostScientificResearch:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresOutsourcingType = MetaMapNodeType.ScienceOutpost;
                BaseOutsourcingDurationInMonths = 60;
                SortAndDisplay = ContractSortAndDisplayCategory.Outsourcing;
                break;
            }
            #endregion
            #region political contracts
            // Demonstrator family for five races. Shared settings come first, then the switch on
            // RequiresRace[0], which the name prefix filled, sets the race-specific price. A new
            // member of this case list needs a race prefix, or reading element 0 of an empty list
            // throws.
            case ContractType.Skylaxian_PacifyAFADemonstrators:
            case ContractType.Evuck_PacifyAFADemonstrators:
            case ContractType.Peltian_PacifyAFADemonstrators:
            case ContractType.Boarine_PacifyAFADemonstrators:
            case ContractType.Acutian_PacifyAFADemonstrators:
            {
                // All five variants share the Skylaxian_ member as BaseType.
                BaseType = ContractType.Skylaxian_PacifyAFADemonstrators;
                Category = ContractCategory.Political_Federation;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_AFA;
                // One branch per race in the case list, so every variant gets a price.
                switch ( RequiresRace[0] )
                {
                    // Nine industries cost 0 and eight cost 1, the smallest Acutian table in the
                    // file.
                    case RaceType.Acutian:
                    {
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Transportation] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Communications] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.PublicUtilities] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Mining] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Services] = 1;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Finance] = 1;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Insurance] = 1;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RealEstate] = 1;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RetailTrade] = 1;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Entertainment] = 1;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Arts] = 1;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Scientific] = 1;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Technical] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Defense] = 0;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Skylaxian:
                    {
                        // Skylaxian base of 10, flagged to fall as ProFederation support rises.
                        BargainingPowerCost = 10;
                        BPCostDecreasesWithIssueSupport[PoliticalIssueType.ProFederation] = true;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Evuck:
                    {
                        BargainingPowerCost = 20;
                        // Evuck shifts of Isolationist +40 and Peaceable -40 against a base of 20,
                        // with 100 added for meddling.
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Isolationist] = 40;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Peaceable] = -40;
                        UsesInfluenceMultiplier = true;
                        AddedBPCostFromMeddling = 100;
                        break;
                    }
                    // Peltian variants set only CostInVotingProxies, here 1 proxy, and never turn
                    // on the influence multiplier.
                    case RaceType.Peltian:
                    {
                        CostInVotingProxies = 1;
                        break;
                    }
                    case RaceType.Boarine:
                    {
                        BargainingPowerCost = 10;
                        IncreasesWithRageMomentum = true;
                        // Boarine priority values are floats: Defense 1.5 and SolarUnity 0.2, with
                        // the price flagged to rise with rage momentum.
                        BPCostChangesWithBoarinePriority[BoarineRegentPriority.Defense] = 1.5f;
                        BPCostChangesWithBoarinePriority[BoarineRegentPriority.SolarUnity] = 0.2f;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                }
                break;
            }
            // Federation-joining family for seven races, including
            // Thoraxian_JoinExistingFederation, which shares the Vote BaseType. After the switch
            // the Thoraxian variant is recategorised as Political_InterplanetaryRelations, and the
            // Andor variant, which lists no parties, becomes Political_GeneralAgenda.
            case ContractType.Skylaxian_VoteToJoinExistingFederation:
            case ContractType.Thoraxian_JoinExistingFederation:
            case ContractType.Evuck_VoteToJoinExistingFederation:
            case ContractType.Peltian_VoteToJoinExistingFederation:
            case ContractType.Boarine_VoteToJoinExistingFederation:
            case ContractType.Acutian_VoteToJoinExistingFederation:
            case ContractType.Andor_VoteToJoinExistingFederation:
            {
                BaseType = ContractType.Skylaxian_VoteToJoinExistingFederation;
                Category = ContractCategory.Political_Federation;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_FederationMembership;
                // One branch for each of the seven races in the case list.
                switch ( RequiresRace[0] )
                {
                    case RaceType.Acutian:
                    {
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Transportation] = 0;
                        // Acutian federation prices sit in Communications, Entertainment and Arts
                        // at 10000 each and Scientific and Technical at 9000; every other industry
                        // is 0.
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Communications] = 10000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.PublicUtilities] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Mining] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Services] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Insurance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RetailTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Entertainment] = 10000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Arts] = 10000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Scientific] = 9000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Technical] = 9000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Defense] = 0;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Andor:
                    {
                        BargainingPowerCost = 10000;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Skylaxian:
                    {
                        BargainingPowerCost = 100000;
                        BPCostDecreasesWithIssueSupport[PoliticalIssueType.ProFederation] = true;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Thoraxian:
                    {
                        BargainingPowerCost = 10000;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Evuck:
                    {
                        BargainingPowerCost = 5000;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Isolationist] = 300;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Peaceable] = -700;
                        UsesInfluenceMultiplier = true;
                        AddedBPCostFromMeddling = 500;
                        break;
                    }
                    case RaceType.Peltian:
                    {
                        // 120 voting proxies, the highest proxy price in the file.
                        CostInVotingProxies = 120;
                        break;
                    }
                    case RaceType.Boarine:
                    {
                        BargainingPowerCost = 100000;
                        IncreasesWithRageMomentum = true;
                        UsesInfluenceMultiplier = true;
                        // Boarine base of 100000 with a 5000 minimum; this is one of four Boarine
                        // branches that set a minimum.
                        BargainingPowerMinimum = 5000;
                        BPCostChangesWithBoarinePriority[BoarineRegentPriority.SolarUnity] = 0.5f;
                        break;
                    }
                }
                break;
            }
            // Burlust federation contracts are priced in leverage: this one costs 3000 and uses
            // the influence multiplier, while the pressure version below costs 10000 without it.
            case ContractType.Burlust_ConvinceToJoinStrongFederation:
            {
                Category = ContractCategory.Political_Federation;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                CostInLeverage = 3000;
                UsesInfluenceMultiplier = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_FederationMembership;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            case ContractType.Burlust_PressureToJoinFederation:
            {
                Category = ContractCategory.Political_Federation;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                CostInLeverage = 10000;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_FederationMembership;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }

            // War-declaration family for seven races. Most variants use the happy-against-race
            // multiplier with a minimum, while the Burlust branch prices in leverage and moves the
            // category to the military-industrial complex.
            case ContractType.Skylaxian_AttackAnotherRace:
            case ContractType.Thoraxian_AttackAnotherRace:
            case ContractType.Evuck_AttackAnotherRace:
            case ContractType.Peltian_AttackAnotherRace:
            case ContractType.Boarine_AttackAnotherRace:
            case ContractType.Acutian_AttackAnotherRace:
            case ContractType.Burlust_AttackAnotherRace:
            {
                BaseType = ContractType.Skylaxian_AttackAnotherRace;
                Category = ContractCategory.Political_Military;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresFirstRaceSelection = true;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_War;
                // One branch per race in the case list.
                switch ( RequiresRace[0] )
                {
                    case RaceType.Acutian:
                    {
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Transportation] = 2000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Communications] = 2500;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.PublicUtilities] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Mining] = 1800;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Services] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Insurance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Construction] = 1900;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RetailTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Entertainment] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Arts] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Scientific] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Technical] = 1500;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WasteManagement] = 700;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Defense] = 400;
                        UsesHappyAgainstRaceMultiplier = true;
                        UsesInfluenceMultiplier = true;
                        BargainingPowerMinimum = 5;
                        break;
                    }
                    // Burlust pays 500 leverage with a floor of 5 and names MyFavoriteWarmonger as
                    // the client influence it grants.
                    case RaceType.Burlust:
                    {
                        CostInLeverage = 500;
                        UsesHappyAgainstRaceMultiplier = true;
                        UsesInfluenceMultiplier = true;
                        LeverageCostMinimum = 5;
                        GrantsStandardClientInfluence = InfluenceFactorType.MyFavoriteWarmonger;
                        // Overrides the Political_Military set above, because this nested switch
                        // runs after the shared assignment.
                        Category = ContractCategory.Political_MilitaryIndustrialComplex;
                        break;
                    }
                    case RaceType.Skylaxian:
                    {
                        BargainingPowerCost = 1000;
                        BPCostDecreasesWithIssueSupport[PoliticalIssueType.ProWar] = true;
                        UsesInfluenceMultiplier = true;
                        UsesHappyAgainstRaceMultiplier = true;
                        BargainingPowerMinimum = 5;
                        break;
                    }
                    case RaceType.Thoraxian:
                    {
                        BargainingPowerCost = 1000;
                        UsesInfluenceMultiplier = true;
                        UsesHappyAgainstRaceMultiplier = true;
                        BargainingPowerMinimum = 5;
                        // Thoraxian war contracts list Brooding and Warlike as their moods.
                        RequiredMoods.Add( ThoraxianHiveQueenMood.Brooding );
                        RequiredMoods.Add( ThoraxianHiveQueenMood.Warlike );
                        break;
                    }
                    case RaceType.Evuck:
                    {
                        BargainingPowerCost = 2000;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Warmonger] = -300;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Peaceable] = 50;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Defensive] = 50;
                        UsesInfluenceMultiplier = true;
                        UsesHappyAgainstRaceMultiplier = true;
                        BargainingPowerMinimum = 50;
                        AddedBPCostFromMeddling = 300;
                        break;
                    }
                    case RaceType.Peltian:
                    {
                        CostInVotingProxies = 100;
                        break;
                    }
                    case RaceType.Boarine:
                    {
                        BargainingPowerCost = 2000;
                        // Here the Boarine price falls with rage momentum, whereas several other
                        // Boarine branches raise it; Defense is 4.0 and the minimum 250.
                        DecreasesWithRageMomentum = true;
                        BPCostChangesWithBoarinePriority[BoarineRegentPriority.Defense] = 4.0f;
                        UsesHappyAgainstRaceMultiplier = true;
                        UsesInfluenceMultiplier = true;
                        BargainingPowerMinimum = 250;
                        break;
                    }
                }
                break;
            }
            // Peace-making family for seven races, mostly the mirror of the war family: the
            // mad-against-race multiplier replaces the happy one, and Skylaxian ProWar support
            // raises rather than lowers the price.
            case ContractType.Skylaxian_StopAttacking:
            case ContractType.Thoraxian_StopAttacking:
            case ContractType.Evuck_StopAttacking:
            case ContractType.Peltian_StopAttacking:
            case ContractType.Boarine_StopAttacking:
            case ContractType.Acutian_StopAttacking:
            case ContractType.Burlust_StopAttacking:
            {
                BaseType = ContractType.Skylaxian_StopAttacking;
                Category = ContractCategory.Political_Military;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresFirstRaceSelection = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_War;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                // One branch per race in the case list.
                switch ( RequiresRace[0] )
                {
                    case RaceType.Acutian:
                    {
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Transportation] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Communications] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.PublicUtilities] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Mining] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Services] = 2500;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WholesaleTrade] = 1800;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Insurance] = 700;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RealEstate] = 2500;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RetailTrade] = 1500;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Entertainment] = 1000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Arts] = 1000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Scientific] = 2500;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Technical] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Defense] = 0;
                        UsesMadAgainstRaceMultiplier = true;
                        UsesInfluenceMultiplier = true;
                        BargainingPowerMinimum = 5;
                        break;
                    }
                    case RaceType.Burlust:
                    {
                        CostInLeverage = 2000;
                        UsesMadAgainstRaceMultiplier = true;
                        UsesInfluenceMultiplier = true;
                        LeverageCostMinimum = 5;
                        // The Burlust variant records PoliticalMeddler as the angered influence
                        // instead of a client influence.
                        GrantsStandardAngeredInfluence = InfluenceFactorType.PoliticalMeddler;
                        Category = ContractCategory.Political_MilitaryIndustrialComplex;
                        break;
                    }
                    case RaceType.Skylaxian:
                    {
                        BargainingPowerCost = 500;
                        BPCostIncreasesWithIssueSupport[PoliticalIssueType.ProWar] = true;
                        UsesInfluenceMultiplier = true;
                        UsesMadAgainstRaceMultiplier = true;
                        BargainingPowerMinimum = 5;
                        break;
                    }
                    case RaceType.Thoraxian:
                    {
                        BargainingPowerCost = 2000;
                        UsesInfluenceMultiplier = true;
                        UsesMadAgainstRaceMultiplier = true;
                        BargainingPowerMinimum = 5;
                        // Adds every mood whose enum value follows Warlike; the first pass is
                        // Warlike itself and the check below skips it, and moods ordered before
                        // Warlike are never visited. The result therefore depends on the declared
                        // order of ThoraxianHiveQueenMood.
                        for ( ThoraxianHiveQueenMood mood = ThoraxianHiveQueenMood.Warlike; mood < ThoraxianHiveQueenMood.Length; mood++ )
                        {
                            if ( mood != ThoraxianHiveQueenMood.Warlike )
                                RequiredMoods.Add( mood );
                        }
                        break;
                    }
                    case RaceType.Evuck:
                    {
                        BargainingPowerCost = 3000;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Warmonger] = 300;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Peaceable] = -400;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Defensive] = -400;
                        UsesInfluenceMultiplier = true;
                        UsesMadAgainstRaceMultiplier = true;
                        BargainingPowerMinimum = 100;
                        AddedBPCostFromMeddling = 350;
                        break;
                    }
                    case RaceType.Peltian:
                    {
                        CostInVotingProxies = 75;
                        break;
                    }
                    case RaceType.Boarine:
                    {
                        BargainingPowerCost = 3000;
                        IncreasesWithRageMomentum = true;
                        BPCostChangesWithBoarinePriority[BoarineRegentPriority.Defense] = 0.5f;
                        BPCostChangesWithBoarinePriority[BoarineRegentPriority.SolarUnity] = 0.1f;
                        UsesMadAgainstRaceMultiplier = true;
                        UsesInfluenceMultiplier = true;
                        BargainingPowerMinimum = 400;
                        break;
                    }
                }
                break;
            }
            // Pirate-base family handled as a political deal: non-combat, no scenario, and 1 month
            // of fast-forward for every variant.
            case ContractType.Skylaxian_DestroyPirateBase:
            case ContractType.Thoraxian_DestroyPirateBase:
            case ContractType.Evuck_DestroyPirateBase:
            case ContractType.Peltian_DestroyPirateBase:
            case ContractType.Boarine_DestroyPirateBase:
            case ContractType.Acutian_DestroyPirateBase:
            case ContractType.Burlust_DestroyPirateBase:
            {
                BaseType = ContractType.Skylaxian_DestroyPirateBase;
                Category = ContractCategory.Political_Military;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Pirates;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                // One branch for each of the seven races.
                switch ( RequiresRace[0] )
                {
                    case RaceType.Acutian:
                    {
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Transportation] = 800;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Communications] = 1200;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.PublicUtilities] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Mining] = 750;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Services] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Insurance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Construction] = 750;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RetailTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Entertainment] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Arts] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Scientific] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Technical] = 650;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WasteManagement] = 500;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Defense] = 200;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Burlust:
                    {
                        CostInLeverage = 1500;
                        UsesInfluenceMultiplier = true;
                        GrantsStandardClientInfluence = InfluenceFactorType.MyFavoriteWarmonger;
                        Category = ContractCategory.Political_MilitaryIndustrialComplex;
                        break;
                    }
                    case RaceType.Skylaxian:
                    {
                        BargainingPowerCost = 500;
                        BPCostDecreasesWithIssueSupport[PoliticalIssueType.ProWar] = true;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Thoraxian:
                    {
                        BargainingPowerCost = 500;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Evuck:
                    {
                        BargainingPowerCost = 500;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Defensive] = -50;
                        UsesInfluenceMultiplier = true;
                        BargainingPowerMinimum = 10;
                        AddedBPCostFromMeddling = 75;
                        break;
                    }
                    case RaceType.Peltian:
                    {
                        CostInVotingProxies = 18;
                        break;
                    }
                    case RaceType.Boarine:
                    {
                        BargainingPowerCost = 500;
                        IncreasesWithRageMomentum = true;
                        BPCostChangesWithBoarinePriority[BoarineRegentPriority.Defense] = 2f;
                        BPCostChangesWithBoarinePriority[BoarineRegentPriority.SolarUnity] = 0.5f;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                }
                break;
            }
            // Three-race family for persuading another race to join a federation, with a race
            // selection and 2 months of fast-forward. The Andor branch lists the Federationists
            // party, which keeps it out of the Andor general-agenda remap.
            case ContractType.Skylaxian_ConvinceOtherRaceToJoinFederation:
            case ContractType.Acutian_ConvinceOtherRaceToJoinFederation:
            case ContractType.Andor_ConvinceOtherRaceToJoinFederation:
            {
                BaseType = ContractType.Skylaxian_ConvinceOtherRaceToJoinFederation;
                Category = ContractCategory.Political_Federation;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresFirstRaceSelection = true;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_FederationMembership;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                // Branches for Acutian, Andor and Skylaxian, the three races in the case list.
                switch ( RequiresRace[0] )
                {
                    case RaceType.Acutian:
                    {
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Transportation] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Communications] = 20000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.PublicUtilities] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Mining] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Services] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Insurance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RetailTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Entertainment] = 20000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Arts] = 20000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Scientific] = 18000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Technical] = 18000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Defense] = 0;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Andor:
                    {
                        BargainingPowerCost = 20000;
                        RequiredParties.Add( AndorPartyType.Federationists );
                        break;
                    }
                    case RaceType.Skylaxian:
                    {
                        // Skylaxian price of 100000, lowered by ProFederation support; this branch
                        // does not turn on the influence multiplier.
                        BargainingPowerCost = 100000;
                        BPCostDecreasesWithIssueSupport[PoliticalIssueType.ProFederation] = true;
                        break;
                    }
                }
                break;
            }
            // Single Skylaxian contract with no BaseType change and no race switch; it is the only
            // case using the racial wellbeing multiplier.
            case ContractType.Skylaxian_SenatorialElectionRecall:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                BargainingPowerCost = 3300;
                UsesRacialWellbeingMulitplier = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Elections;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            // Mobilization family for all eight prefixed races, Burlust included. Skylaxian ProWar
            // support lowers the price while AntiTax support raises it, and the Andor branch lists
            // the Abstainers party.
            case ContractType.Skylaxian_AccelerateWarshipMobilization:
            case ContractType.Thoraxian_AccelerateWarshipMobilization:
            case ContractType.Evuck_AccelerateWarshipMobilization:
            case ContractType.Peltian_AccelerateWarshipMobilization:
            case ContractType.Boarine_AccelerateWarshipMobilization:
            case ContractType.Acutian_AccelerateWarshipMobilization:
            case ContractType.Andor_AccelerateWarshipMobilization:
            case ContractType.Burlust_AccelerateWarshipMobilization:
            {
                BaseType = ContractType.Skylaxian_AccelerateWarshipMobilization;
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_PlanetaryAdvice;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                // One branch for each of the eight races.
                switch ( RequiresRace[0] )
                {
                    case RaceType.Acutian:
                    {
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Transportation] = 500;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Communications] = 700;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.PublicUtilities] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Mining] = 700;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Services] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Insurance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Construction] = 700;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RetailTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Entertainment] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Arts] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Scientific] = 700;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Technical] = 500;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Defense] = 300;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Andor:
                    {
                        BargainingPowerCost = 1000;
                        RequiredParties.Add( AndorPartyType.Abstainers );
                        break;
                    }
                    case RaceType.Burlust:
                    {
                        CostInLeverage = 200;
                        UsesInfluenceMultiplier = true;
                        // Reassigned after the shared Political_LocalPlanetIssues, so the Burlust
                        // variant ends up in Political_MilitaryIndustrialComplex.
                        Category = ContractCategory.Political_MilitaryIndustrialComplex;
                        GrantsStandardClientInfluence = InfluenceFactorType.MyFavoriteWarmonger;
                        break;
                    }
                    case RaceType.Skylaxian:
                    {
                        BargainingPowerCost = 300;
                        BPCostDecreasesWithIssueSupport[PoliticalIssueType.ProWar] = true;
                        BPCostIncreasesWithIssueSupport[PoliticalIssueType.AntiTax] = true;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Thoraxian:
                    {
                        BargainingPowerCost = 400;
                        UsesInfluenceMultiplier = true;
                        // Thoraxian mobilization lists Defensive and Warlike.
                        RequiredMoods.Add( ThoraxianHiveQueenMood.Defensive );
                        RequiredMoods.Add( ThoraxianHiveQueenMood.Warlike );
                        break;
                    }
                    case RaceType.Evuck:
                    {
                        BargainingPowerCost = 400;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Warmonger] = -50;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Defensive] = -50;
                        UsesInfluenceMultiplier = true;
                        BargainingPowerMinimum = 20;
                        AddedBPCostFromMeddling = 20;
                        break;
                    }
                    case RaceType.Peltian:
                    {
                        CostInVotingProxies = 30;
                        break;
                    }
                    case RaceType.Boarine:
                    {
                        BargainingPowerCost = 1000;
                        DecreasesWithRageMomentum = true;
                        // Boarine values of 0.25 for Defense, 1.5 for Infighting and 3 for
                        // SolarUnity, with the price flagged to fall as rage momentum rises.
                        BPCostChangesWithBoarinePriority[BoarineRegentPriority.Defense] = 0.25f;
                        BPCostChangesWithBoarinePriority[BoarineRegentPriority.Infighting] = 1.5f;
                        BPCostChangesWithBoarinePriority[BoarineRegentPriority.SolarUnity] = 3f;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                }
                break;
            }
            // Environment family for six races with no Boarine variant.
            case ContractType.Skylaxian_PrioritizeTheEnvironment:
            case ContractType.Thoraxian_PrioritizeTheEnvironment:
            case ContractType.Evuck_PrioritizeTheEnvironment:
            case ContractType.Peltian_PrioritizeTheEnvironment:
            case ContractType.Acutian_PrioritizeTheEnvironment:
            case ContractType.Andor_PrioritizeTheEnvironment:
            {
                BaseType = ContractType.Skylaxian_PrioritizeTheEnvironment;
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_PlanetaryAdvice;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                // One branch per race; the Thoraxian branch lists Neutral, Cooperative, Defensive
                // and Contemplative explicitly instead of looping.
                switch ( RequiresRace[0] )
                {
                    case RaceType.Acutian:
                    {
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Transportation] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Communications] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.PublicUtilities] = 500;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Mining] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Services] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WholesaleTrade] = 700;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Finance] = 700;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Insurance] = 1000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RealEstate] = 1000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RetailTrade] = 800;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Entertainment] = 300;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Arts] = 200;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Scientific] = 200;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Technical] = 500;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Defense] = 0;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Andor:
                    {
                        BargainingPowerCost = 500;
                        RequiredParties.Add( AndorPartyType.Abstainers );
                        break;
                    }
                    case RaceType.Skylaxian:
                    {
                        BargainingPowerCost = 300;
                        BPCostDecreasesWithIssueSupport[PoliticalIssueType.ProEnvironment] = true;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Thoraxian:
                    {
                        BargainingPowerCost = 400;
                        UsesInfluenceMultiplier = true;
                        RequiredMoods.Add( ThoraxianHiveQueenMood.Neutral );
                        RequiredMoods.Add( ThoraxianHiveQueenMood.Cooperative );
                        RequiredMoods.Add( ThoraxianHiveQueenMood.Defensive );
                        RequiredMoods.Add( ThoraxianHiveQueenMood.Contemplative );
                        break;
                    }
                    case RaceType.Evuck:
                    {
                        BargainingPowerCost = 280;
                        UsesInfluenceMultiplier = true;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Isolationist] = -30;
                        BargainingPowerMinimum = 10;
                        AddedBPCostFromMeddling = 8;
                        break;
                    }
                    case RaceType.Peltian:
                    {
                        CostInVotingProxies = 5;
                        break;
                    }
                }
                break;
            }
            // Industrialization family for seven races; Skylaxian pricing follows
            // ProInfrastructure support and the Boarine branch uses Economy 0.25 and Defense 1.5.
            case ContractType.Skylaxian_Industrialize:
            case ContractType.Thoraxian_Industrialize:
            case ContractType.Evuck_Industrialize:
            case ContractType.Peltian_Industrialize:
            case ContractType.Boarine_Industrialize:
            case ContractType.Acutian_Industrialize:
            case ContractType.Andor_Industrialize:
            {
                BaseType = ContractType.Skylaxian_Industrialize;
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_PlanetaryAdvice;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                // One branch for each of the seven races.
                switch ( RequiresRace[0] )
                {
                    case RaceType.Acutian:
                    {
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Transportation] = 200;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Communications] = 500;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.PublicUtilities] = 500;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Mining] = 200;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Services] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Insurance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Construction] = 500;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RetailTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Entertainment] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Arts] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Scientific] = 1000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Technical] = 1000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WasteManagement] = 700;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Defense] = 700;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Andor:
                    {
                        BargainingPowerCost = 500;
                        RequiredParties.Add( AndorPartyType.Abstainers );
                        break;
                    }
                    case RaceType.Skylaxian:
                    {
                        BargainingPowerCost = 300;
                        BPCostDecreasesWithIssueSupport[PoliticalIssueType.ProInfrastructure] = true;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Thoraxian:
                    {
                        BargainingPowerCost = 400;
                        UsesInfluenceMultiplier = true;
                        RequiredMoods.Add( ThoraxianHiveQueenMood.Neutral );
                        RequiredMoods.Add( ThoraxianHiveQueenMood.Cooperative );
                        RequiredMoods.Add( ThoraxianHiveQueenMood.Defensive );
                        RequiredMoods.Add( ThoraxianHiveQueenMood.Contemplative );
                        break;
                    }
                    case RaceType.Evuck:
                    {
                        BargainingPowerCost = 300;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.BusinessMinded] = -32;
                        UsesInfluenceMultiplier = true;
                        BargainingPowerMinimum = 10;
                        AddedBPCostFromMeddling = 10;
                        break;
                    }
                    case RaceType.Peltian:
                    {
                        CostInVotingProxies = 15;
                        break;
                    }
                    case RaceType.Boarine:
                    {
                        BargainingPowerCost = 500;
                        BPCostChangesWithBoarinePriority[BoarineRegentPriority.Economy] = 0.25f;
                        BPCostChangesWithBoarinePriority[BoarineRegentPriority.Defense] = 1.5f;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                }
                break;
            }
            // Medicine family; the Thoraxian member is named PrioritizeWorkerHealth, but its
            // prefix still yields Thoraxian and it shares the Skylaxian_InvestInMedicine BaseType.
            case ContractType.Skylaxian_InvestInMedicine:
            case ContractType.Thoraxian_PrioritizeWorkerHealth:
            case ContractType.Evuck_InvestInMedicine:
            case ContractType.Peltian_InvestInMedicine:
            case ContractType.Boarine_InvestInMedicine:
            case ContractType.Acutian_InvestInMedicine:
            case ContractType.Andor_InvestInMedicine:
            {
                BaseType = ContractType.Skylaxian_InvestInMedicine;
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_PlanetaryAdvice;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                // One branch per race in the case list.
                switch ( RequiresRace[0] )
                {
                    case RaceType.Acutian:
                    {
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Transportation] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Communications] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.PublicUtilities] = 1000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Mining] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Services] = 500;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Insurance] = 500;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RetailTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Entertainment] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Arts] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Scientific] = 300;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Technical] = 400;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Defense] = 800;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Andor:
                    {
                        BargainingPowerCost = 500;
                        RequiredParties.Add( AndorPartyType.Abstainers );
                        break;
                    }
                    case RaceType.Skylaxian:
                    {
                        BargainingPowerCost = 300;
                        BPCostDecreasesWithIssueSupport[PoliticalIssueType.ProHealthcare] = true;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Thoraxian:
                    {
                        BargainingPowerCost = 400;
                        UsesInfluenceMultiplier = true;
                        RequiredMoods.Add( ThoraxianHiveQueenMood.Neutral );
                        RequiredMoods.Add( ThoraxianHiveQueenMood.Cooperative );
                        RequiredMoods.Add( ThoraxianHiveQueenMood.Defensive );
                        RequiredMoods.Add( ThoraxianHiveQueenMood.Contemplative );
                        break;
                    }
                    case RaceType.Evuck:
                    {
                        BargainingPowerCost = 250;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Isolationist] = -35;
                        UsesInfluenceMultiplier = true;
                        BargainingPowerMinimum = 10;
                        AddedBPCostFromMeddling = 6;
                        break;
                    }
                    case RaceType.Peltian:
                    {
                        CostInVotingProxies = 7;
                        break;
                    }
                    case RaceType.Boarine:
                    {
                        BargainingPowerCost = 500;
                        BPCostChangesWithBoarinePriority[BoarineRegentPriority.Population] = 0.25f;
                        BPCostChangesWithBoarinePriority[BoarineRegentPriority.Defense] = 1.5f;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                }
                break;
            }
            // Crime family for five races, with no Thoraxian or Andor variant.
            case ContractType.Skylaxian_CrackDownOnCrime:
            case ContractType.Evuck_CrackDownOnCrime:
            case ContractType.Peltian_CrackDownOnCrime:
            case ContractType.Boarine_CrackDownOnCrime:
            case ContractType.Acutian_CrackDownOnCrime:
            {
                BaseType = ContractType.Skylaxian_CrackDownOnCrime;
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_PlanetaryAdvice;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                // One branch for each of the five races.
                switch ( RequiresRace[0] )
                {
                    case RaceType.Acutian:
                    {
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Transportation] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Communications] = 1000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.PublicUtilities] = 1200;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Mining] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Services] = 500;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Finance] = 1100;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Insurance] = 700;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RealEstate] = 500;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RetailTrade] = 700;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Entertainment] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Arts] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Scientific] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Technical] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Defense] = 1200;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Skylaxian:
                    {
                        BargainingPowerCost = 300;
                        BPCostDecreasesWithIssueSupport[PoliticalIssueType.AntiCrime] = true;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Evuck:
                    {
                        BargainingPowerCost = 250;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Peaceable] = -35;
                        UsesInfluenceMultiplier = true;
                        BargainingPowerMinimum = 10;
                        AddedBPCostFromMeddling = 6;
                        break;
                    }
                    case RaceType.Peltian:
                    {
                        CostInVotingProxies = 10;
                        break;
                    }
                    case RaceType.Boarine:
                    {
                        BargainingPowerCost = 500;
                        BPCostChangesWithBoarinePriority[BoarineRegentPriority.Infighting] = 0.25f;
                        BPCostChangesWithBoarinePriority[BoarineRegentPriority.Population] = 1.5f;
                        BPCostChangesWithBoarinePriority[BoarineRegentPriority.Defense] = 1.5f;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                }
                break;
            }
            // Tax-break family for Skylaxian, Evuck and Acutian only.
            case ContractType.Skylaxian_HugeTaxBreaks:
            case ContractType.Evuck_HugeTaxBreaks:
            case ContractType.Acutian_HugeTaxBreaks:
            {
                BaseType = ContractType.Skylaxian_HugeTaxBreaks;
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_PlanetaryAdvice;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                // Branches for exactly those three races.
                switch ( RequiresRace[0] )
                {
                    case RaceType.Acutian:
                    {
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Transportation] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Communications] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.PublicUtilities] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Mining] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Services] = 300;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WholesaleTrade] = 300;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Finance] = 200;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Insurance] = 800;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RetailTrade] = 200;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Entertainment] = 250;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Arts] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Scientific] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Technical] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Defense] = 0;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Skylaxian:
                    {
                        BargainingPowerCost = 700;
                        BPCostDecreasesWithIssueSupport[PoliticalIssueType.AntiTax] = true;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Evuck:
                    {
                        BargainingPowerCost = 700;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Isolationist] = -50;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.BusinessMinded] = -75;
                        UsesInfluenceMultiplier = true;
                        BargainingPowerMinimum = 50;
                        AddedBPCostFromMeddling = 40;
                        break;
                    }
                }
                break;
            }
            // Tech-sharing family: needs a technology and a race selection, uses the
            // mad-against-race multiplier for Acutian, Andor and Skylaxian, and gives 1 month of
            // fast-forward.
            case ContractType.Skylaxian_ShareTechWithOtherRace:
            case ContractType.Peltian_ShareTechWithOtherRace:
            case ContractType.Acutian_ShareTechWithOtherRace:
            case ContractType.Andor_ShareTechWithOtherRace:
            {
                BaseType = ContractType.Skylaxian_ShareTechWithOtherRace;
                Category = ContractCategory.Political_Trade;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresTechSelection = true;
                RequiresFirstRaceSelection = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                // One branch for each of the four races; Peltian pays 10 proxies.
                switch ( RequiresRace[0] )
                {
                    case RaceType.Acutian:
                    {
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Transportation] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Communications] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.PublicUtilities] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Mining] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Services] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Insurance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RetailTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Entertainment] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Arts] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Scientific] = 1000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Technical] = 1500;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Defense] = 0;
                        UsesMadAgainstRaceMultiplier = true;
                        UsesInfluenceMultiplier = true;
                        BargainingPowerMinimum = 40;
                        break;
                    }
                    case RaceType.Andor:
                    {
                        BargainingPowerCost = 800;
                        UsesMadAgainstRaceMultiplier = true;
                        break;
                    }
                    case RaceType.Skylaxian:
                    {
                        BargainingPowerCost = 800;
                        BPCostDecreasesWithIssueSupport[PoliticalIssueType.ProTechnologySpread] = true;
                        UsesInfluenceMultiplier = true;
                        UsesMadAgainstRaceMultiplier = true;
                        BargainingPowerMinimum = 40;
                        break;
                    }
                    case RaceType.Peltian:
                    {
                        CostInVotingProxies = 10;
                        break;
                    }
                }
                break;
            }
            // Manufacturing-outpost outsourcing with a 60-month base duration and no duration
            // reduction flag.
            case ContractType.BoostOutpostAndBuildingConstruction:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresOutsourcingType = MetaMapNodeType.ManufacturingOutpost;
                SortAndDisplay = ContractSortAndDisplayCategory.Outsourcing;
                BaseOutsourcingDurationInMonths = 60;
                break;
            }
            // Sabotage that selects a building type; its 5000 cost is flagged to scale up when
            // influence is low.
            case ContractType.HireSaboteurs:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresNonAlly = true;
                RequiresLocalInformant = true;
                BlockedByThoraxianHivemindsAndAndorUtopias = true;
                BargainingPowerCost = 5000;
                CostScalesUpWithLowInfluence = true;
                RequiresBuildingTypeSelection = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;
            }
            // Same criminal pattern as PrisonBreak below, with a race selection and 2 months of
            // fast-forward.
            case ContractType.InciteResistance:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                RequiresLocalInformant = true;
                BlockedByThoraxianHivemindsAndAndorUtopias = true;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresNonAlly = true;
                BargainingPowerCost = 5000;
                CostScalesUpWithLowInfluence = true;
                RequiresFirstRaceSelection = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;
            }
            case ContractType.PrisonBreak:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresNonAlly = true;
                RequiresLocalInformant = true;
                BlockedByThoraxianHivemindsAndAndorUtopias = true;
                BargainingPowerCost = 5000;
                CostScalesUpWithLowInfluence = true;
                RequiresFirstRaceSelection = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;
            }

            // Non-combat repair of a minor outpost the player does not own.
            case ContractType.RepairOutpost:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                IsNonCombatMission = true;
                RequiresNonMajorDockableNode = true;
                RequiresNotPlayerOwned = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                SortAndDisplay = ContractSortAndDisplayCategory.FriendlyIntervention;
                break;
            }
            
            // Sabotage against a moon colony that selects a resource instead of a building type.
            case ContractType.HireSaboteursAgainstMoonColony:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresNonAlly = true;
                RequiresLocalInformant = true;
                BlockedByThoraxianHivemindsAndAndorUtopias = true;
                BargainingPowerCost = 5000;
                CostScalesUpWithLowInfluence = true;
                RequiresResourceSelection = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;
            }
            // Moon-colonization family with 3 months of fast-forward for every variant; the Andor
            // branch lists no party, so that variant becomes Political_GeneralAgenda after the
            // switch.
            case ContractType.Skylaxian_ColonizeMoon:
            case ContractType.Thoraxian_ColonizeMoon:
            case ContractType.Evuck_ColonizeMoon:
            case ContractType.Peltian_ColonizeMoon:
            case ContractType.Boarine_ColonizeMoon:
            case ContractType.Acutian_ColonizeMoon:
            case ContractType.Andor_ColonizeMoon:
            {
                BaseType = ContractType.Skylaxian_ColonizeMoon;
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_PlanetaryAdvice;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                // One branch for each of the seven races.
                switch ( RequiresRace[0] )
                {
                    case RaceType.Acutian:
                    {
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Transportation] = 200;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Communications] = 300;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.PublicUtilities] = 400;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Mining] = 200;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Services] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Insurance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Construction] = 800;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RetailTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Entertainment] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Arts] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Scientific] = 1100;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Technical] = 1200;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Defense] = 1500;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Andor:
                    {
                        BargainingPowerCost = 600;
                        break;
                    }
                    case RaceType.Skylaxian:
                    {
                        BargainingPowerCost = 300;
                        BPCostDecreasesWithIssueSupport[PoliticalIssueType.ProInfrastructure] = true;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Thoraxian:
                    {
                        BargainingPowerCost = 400;
                        UsesInfluenceMultiplier = true;
                        RequiredMoods.Add( ThoraxianHiveQueenMood.Neutral );
                        RequiredMoods.Add( ThoraxianHiveQueenMood.Cooperative );
                        RequiredMoods.Add( ThoraxianHiveQueenMood.Defensive );
                        RequiredMoods.Add( ThoraxianHiveQueenMood.Contemplative );
                        break;
                    }
                    case RaceType.Evuck:
                    {
                        BargainingPowerCost = 300;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.BusinessMinded] = -32;
                        UsesInfluenceMultiplier = true;
                        BargainingPowerMinimum = 10;
                        AddedBPCostFromMeddling = 10;
                        break;
                    }
                    case RaceType.Peltian:
                    {
                        CostInVotingProxies = 15;
                        break;
                    }
                    case RaceType.Boarine:
                    {
                        BargainingPowerCost = 1000;
                        BPCostChangesWithBoarinePriority[BoarineRegentPriority.Economy] = 0.25f;
                        BPCostChangesWithBoarinePriority[BoarineRegentPriority.Population] = 1.5f;
                        BPCostChangesWithBoarinePriority[BoarineRegentPriority.Defense] = 3f;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                }
                break;
            }
            // Trade-route brokering family that needs a planet selection and gives 2 months of
            // fast-forward.
            case ContractType.Skylaxian_BrokerTradeRoute:
            case ContractType.Thoraxian_BrokerTradeRoute:
            case ContractType.Evuck_BrokerTradeRoute:
            case ContractType.Peltian_BrokerTradeRoute:
            case ContractType.Acutian_BrokerTradeRoute:
            case ContractType.Andor_BrokerTradeRoute:
            {
                BaseType = ContractType.Skylaxian_BrokerTradeRoute;
                Category = ContractCategory.Political_Trade;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresPlanetSelection = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Trade;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                // One branch for each of the six races.
                switch ( RequiresRace[0] )
                {
                    case RaceType.Acutian:
                    {
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Transportation] = 200;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Communications] = 300;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.PublicUtilities] = 400;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Mining] = 600;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Services] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WholesaleTrade] = 500;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Insurance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RetailTrade] = 400;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Entertainment] = 600;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Arts] = 700;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Scientific] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Technical] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Defense] = 0;
                        UsesMadAgainstRaceMultiplier = true;
                        UsesInfluenceMultiplier = true;
                        BargainingPowerMinimum = 5;
                        break;
                    }
                    case RaceType.Andor:
                    {
                        BargainingPowerCost = 400;
                        UsesMadAgainstRaceMultiplier = true;
                        break;
                    }
                    case RaceType.Skylaxian:
                    {
                        BargainingPowerCost = 500;
                        BPCostDecreasesWithIssueSupport[PoliticalIssueType.ProTrade] = true;
                        UsesInfluenceMultiplier = true;
                        UsesMadAgainstRaceMultiplier = true;
                        BargainingPowerMinimum = 5;
                        break;
                    }
                    case RaceType.Thoraxian:
                    {
                        BargainingPowerCost = 500;
                        UsesInfluenceMultiplier = true;
                        UsesMadAgainstRaceMultiplier = true;
                        BargainingPowerMinimum = 5;
                        // Same mood loop as in StopAttacking, but it also skips Defensive, so a
                        // Defensive value ordered after Warlike is still left out.
                        for ( ThoraxianHiveQueenMood mood = ThoraxianHiveQueenMood.Warlike; mood < ThoraxianHiveQueenMood.Length; mood++ )
                        {
                            if ( mood != ThoraxianHiveQueenMood.Warlike && mood != ThoraxianHiveQueenMood.Defensive )
                                RequiredMoods.Add( mood );
                        }
                        break;
                    }
                    case RaceType.Evuck:
                    {
                        BargainingPowerCost = 500;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Isolationist] = 50;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.BusinessMinded] = -100;
                        UsesInfluenceMultiplier = true;
                        UsesMadAgainstRaceMultiplier = true;
                        BargainingPowerMinimum = 30;
                        AddedBPCostFromMeddling = 60;
                        break;
                    }
                    case RaceType.Peltian:
                    {
                        CostInVotingProxies = 8;
                        break;
                    }
                }
                break;
            }
            // Breaking a trade route: Skylaxian ProTrade support raises the price here, the
            // reverse of brokering, and most branches switch to the happy-against-race multiplier.
            case ContractType.Skylaxian_BreakOffTradeRoute:
            case ContractType.Thoraxian_BreakOffTradeRoute:
            case ContractType.Evuck_BreakOffTradeRoute:
            case ContractType.Peltian_BreakOffTradeRoute:
            case ContractType.Acutian_BreakOffTradeRoute:
            case ContractType.Andor_BreakOffTradeRoute:
            {
                BaseType = ContractType.Skylaxian_BreakOffTradeRoute;
                Category = ContractCategory.Political_Trade;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresPlanetSelection = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Trade;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                // One branch per race in the case list.
                switch ( RequiresRace[0] )
                {
                    case RaceType.Acutian:
                    {
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Transportation] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Communications] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.PublicUtilities] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Mining] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Services] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Insurance] = 1500;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RetailTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Entertainment] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Arts] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Scientific] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Technical] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Defense] = 1500;
                        UsesHappyAgainstRaceMultiplier = true;
                        UsesInfluenceMultiplier = true;
                        BargainingPowerMinimum = 5;
                        break;
                    }
                    case RaceType.Andor:
                    {
                        BargainingPowerCost = 250;
                        // Andor keeps the mad-against-race multiplier while the other
                        // multiplier-using branches here use the happy one.
                        UsesMadAgainstRaceMultiplier = true;
                        break;
                    }
                    case RaceType.Skylaxian:
                    {
                        BargainingPowerCost = 250;
                        BPCostIncreasesWithIssueSupport[PoliticalIssueType.ProTrade] = true;
                        UsesInfluenceMultiplier = true;
                        UsesHappyAgainstRaceMultiplier = true;
                        BargainingPowerMinimum = 5;
                        break;
                    }
                    case RaceType.Thoraxian:
                    {
                        BargainingPowerCost = 250;
                        UsesInfluenceMultiplier = true;
                        UsesHappyAgainstRaceMultiplier = true;
                        BargainingPowerMinimum = 5;
                        break;
                    }
                    case RaceType.Evuck:
                    {
                        BargainingPowerCost = 250;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Isolationist] = -50;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.BusinessMinded] = 50;
                        UsesInfluenceMultiplier = true;
                        UsesHappyAgainstRaceMultiplier = true;
                        BargainingPowerMinimum = 15;
                        AddedBPCostFromMeddling = 30;
                        break;
                    }
                    case RaceType.Peltian:
                    {
                        CostInVotingProxies = 10;
                        break;
                    }
                }
                break;
            }
            // Tariff family; Skylaxian AntiTax support raises the price of imposing a tariff.
            case ContractType.Skylaxian_ImposeTariffAgainstPlanet:
            case ContractType.Thoraxian_ImposeTariffAgainstPlanet:
            case ContractType.Evuck_ImposeTariffAgainstPlanet:
            case ContractType.Peltian_ImposeTariffAgainstPlanet:
            case ContractType.Acutian_ImposeTariffAgainstPlanet:
            {
                BaseType = ContractType.Skylaxian_ImposeTariffAgainstPlanet;
                Category = ContractCategory.Political_Trade;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresPlanetSelection = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Trade;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                // One branch for each of the five races.
                switch ( RequiresRace[0] )
                {
                    case RaceType.Acutian:
                    {
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Transportation] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Communications] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.PublicUtilities] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Mining] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Services] = 500;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WholesaleTrade] = 800;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Finance] = 300;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Insurance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RetailTrade] = 1000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Entertainment] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Arts] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Scientific] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Technical] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Defense] = 0;
                        UsesHappyAgainstRaceMultiplier = true;
                        UsesInfluenceMultiplier = true;
                        BargainingPowerMinimum = 5;
                        break;
                    }
                    case RaceType.Skylaxian:
                    {
                        BargainingPowerCost = 250;
                        BPCostIncreasesWithIssueSupport[PoliticalIssueType.AntiTax] = true;
                        UsesInfluenceMultiplier = true;
                        UsesHappyAgainstRaceMultiplier = true;
                        BargainingPowerMinimum = 5;
                        break;
                    }
                    case RaceType.Thoraxian:
                    {
                        BargainingPowerCost = 200;
                        UsesInfluenceMultiplier = true;
                        UsesHappyAgainstRaceMultiplier = true;
                        BargainingPowerMinimum = 5;
                        break;
                    }
                    case RaceType.Evuck:
                    {
                        BargainingPowerCost = 250;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Isolationist] = -50;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.BusinessMinded] = 50;
                        UsesInfluenceMultiplier = true;
                        UsesHappyAgainstRaceMultiplier = true;
                        BargainingPowerMinimum = 15;
                        AddedBPCostFromMeddling = 30;
                        break;
                    }
                    case RaceType.Peltian:
                    {
                        CostInVotingProxies = 15;
                        break;
                    }
                }
                break;
            }
            // Removing tariffs: AntiTax support lowers the Skylaxian price, and the minimum is 40
            // for Acutian, Skylaxian and Thoraxian.
            case ContractType.Skylaxian_EliminateTariffAgainstPlanet:
            case ContractType.Thoraxian_EliminateTariffAgainstPlanet:
            case ContractType.Evuck_EliminateTariffAgainstPlanet:
            case ContractType.Peltian_EliminateTariffAgainstPlanet:
            case ContractType.Acutian_EliminateTariffAgainstPlanet:
            {
                BaseType = ContractType.Skylaxian_EliminateTariffAgainstPlanet;
                Category = ContractCategory.Political_Trade;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresPlanetSelection = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Trade;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                // One branch for each of the five races.
                switch ( RequiresRace[0] )
                {
                    case RaceType.Acutian:
                    {
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Transportation] = 200;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Communications] = 300;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.PublicUtilities] = 400;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Mining] = 600;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Services] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WholesaleTrade] = 500;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Finance] = 600;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Insurance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RetailTrade] = 400;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Entertainment] = 600;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Arts] = 700;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Scientific] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Technical] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Defense] = 0;
                        UsesMadAgainstRaceMultiplier = true;
                        UsesInfluenceMultiplier = true;
                        BargainingPowerMinimum = 40;
                        break;
                    }
                    case RaceType.Skylaxian:
                    {
                        BargainingPowerCost = 250;
                        BPCostDecreasesWithIssueSupport[PoliticalIssueType.AntiTax] = true;
                        UsesInfluenceMultiplier = true;
                        UsesMadAgainstRaceMultiplier = true;
                        BargainingPowerMinimum = 40;
                        break;
                    }
                    case RaceType.Thoraxian:
                    {
                        BargainingPowerCost = 350;
                        UsesInfluenceMultiplier = true;
                        UsesMadAgainstRaceMultiplier = true;
                        BargainingPowerMinimum = 40;
                        for ( ThoraxianHiveQueenMood mood = ThoraxianHiveQueenMood.Warlike; mood < ThoraxianHiveQueenMood.Length; mood++ )
                        {
                            if ( mood != ThoraxianHiveQueenMood.Warlike && mood != ThoraxianHiveQueenMood.Defensive )
                                RequiredMoods.Add( mood );
                        }
                        break;
                    }
                    case RaceType.Evuck:
                    {
                        BargainingPowerCost = 250;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Isolationist] = 25;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.BusinessMinded] = 50;
                        UsesInfluenceMultiplier = true;
                        UsesMadAgainstRaceMultiplier = true;
                        BargainingPowerMinimum = 15;
                        AddedBPCostFromMeddling = 30;
                        break;
                    }
                    case RaceType.Peltian:
                    {
                        CostInVotingProxies = 8;
                        break;
                    }
                }
                break;
            }
            // Federation-creation family with a race selection; the Andor branch lists no party,
            // so that variant becomes Political_GeneralAgenda after the switch.
            case ContractType.Skylaxian_CreateFederationWithOtherRace:
            case ContractType.Evuck_CreateFederationWithOtherRace:
            case ContractType.Boarine_CreateFederationWithOtherRace:
            case ContractType.Acutian_CreateFederationWithOtherRace:
            case ContractType.Andor_CreateFederationWithOtherRace:
            {
                BaseType = ContractType.Skylaxian_CreateFederationWithOtherRace;
                Category = ContractCategory.Political_Federation;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresFirstRaceSelection = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_FederationMembership;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                // One branch per race in the case list.
                switch ( RequiresRace[0] )
                {
                    case RaceType.Acutian:
                    {
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Transportation] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Communications] = 6000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.PublicUtilities] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Mining] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Services] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Insurance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RealEstate] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Construction] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RetailTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Entertainment] = 6000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Arts] = 6000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Scientific] = 5000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Technical] = 5000;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WasteManagement] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Defense] = 0;
                        UsesMadAgainstRaceMultiplier = true;
                        UsesInfluenceMultiplier = true;
                        BargainingPowerMinimum = 5;
                        break;
                    }
                    case RaceType.Andor:
                    {
                        BargainingPowerCost = 2000;
                        UsesMadAgainstRaceMultiplier = true;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Skylaxian:
                    {
                        BargainingPowerCost = 2000;
                        BPCostDecreasesWithIssueSupport[PoliticalIssueType.ProFederation] = true;
                        UsesInfluenceMultiplier = true;
                        UsesMadAgainstRaceMultiplier = true;
                        BargainingPowerMinimum = 5;
                        break;
                    }
                    case RaceType.Evuck:
                    {
                        BargainingPowerCost = 5000;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Isolationist] = 300;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.Peaceable] = -700;
                        UsesInfluenceMultiplier = true;
                        UsesMadAgainstRaceMultiplier = true;
                        BargainingPowerMinimum = 100;
                        AddedBPCostFromMeddling = 500;
                        break;
                    }
                    case RaceType.Boarine:
                    {
                        BargainingPowerCost = 5000;
                        IncreasesWithRageMomentum = true;
                        UsesMadAgainstRaceMultiplier = true;
                        UsesInfluenceMultiplier = true;
                        // Boarine minimum of 1000 on a base of 5000.
                        BargainingPowerMinimum = 1000;
                        BPCostChangesWithBoarinePriority[BoarineRegentPriority.SolarUnity] = 0.2f;
                        break;
                    }
                }
                break;
            }
            // Burlust-only federation creation priced at 2000 leverage with the influence
            // multiplier.
            case ContractType.Burlust_CreateStrongFederation:
            {
                Category = ContractCategory.Political_Federation;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                CostInLeverage = 2000;
                UsesInfluenceMultiplier = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_FederationMembership;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            // Peltian-only federation creation priced at 100 voting proxies.
            case ContractType.Peltian_CreateFederationForSafety:
            {
                Category = ContractCategory.Political_Federation;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                CostInVotingProxies = 100;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_FederationMembership;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            // Infrastructure family for all eight races, including the Thoraxian variant named
            // PrioritizeInfrastructureExpansion.
            case ContractType.Skylaxian_InvestInInfrastructure:
            case ContractType.Thoraxian_PrioritizeInfrastructureExpansion:
            case ContractType.Evuck_InvestInInfrastructure:
            case ContractType.Peltian_InvestInInfrastructure:
            case ContractType.Boarine_InvestInInfrastructure:
            case ContractType.Acutian_InvestInInfrastructure:
            case ContractType.Andor_InvestInInfrastructure:
            case ContractType.Burlust_InvestInInfrastructure:
            {
                BaseType = ContractType.Skylaxian_InvestInInfrastructure;
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_PlanetaryAdvice;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                // One branch for each of the eight races.
                switch ( RequiresRace[0] )
                {
                    case RaceType.Acutian:
                    {
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Transportation] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Communications] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.PublicUtilities] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Mining] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Services] = 700;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WholesaleTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Finance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Insurance] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RealEstate] = 300;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Construction] = 200;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.RetailTrade] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Entertainment] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Arts] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Scientific] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Technical] = 0;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.WasteManagement] = 700;
                        AcutianBaseBargainingPointCosts[AcutianIndustryType.Defense] = 0;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Andor:
                    {
                        BargainingPowerCost = 500;
                        RequiredParties.Add( AndorPartyType.Abstainers );
                        break;
                    }
                    case RaceType.Burlust:
                    {
                        CostInLeverage = 400;
                        UsesInfluenceMultiplier = true;
                        Category = ContractCategory.Political_MilitaryIndustrialComplex;
                        // The Burlust variant moves to the military-industrial complex and records
                        // PoliticalMeddler as angered influence.
                        GrantsStandardAngeredInfluence = InfluenceFactorType.PoliticalMeddler;
                        break;
                    }
                    case RaceType.Skylaxian:
                    {
                        BargainingPowerCost = 300;
                        BPCostDecreasesWithIssueSupport[PoliticalIssueType.ProInfrastructure] = true;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                    case RaceType.Thoraxian:
                    {
                        BargainingPowerCost = 400;
                        UsesInfluenceMultiplier = true;
                        RequiredMoods.Add( ThoraxianHiveQueenMood.Neutral );
                        RequiredMoods.Add( ThoraxianHiveQueenMood.Cooperative );
                        RequiredMoods.Add( ThoraxianHiveQueenMood.Defensive );
                        RequiredMoods.Add( ThoraxianHiveQueenMood.Brooding );
                        break;
                    }
                    case RaceType.Evuck:
                    {
                        BargainingPowerCost = 350;
                        BPCostChangesWithEvuckDisposition[EvuckCouncilMemberDisposition.BusinessMinded] = -40;
                        UsesInfluenceMultiplier = true;
                        BargainingPowerMinimum = 10;
                        AddedBPCostFromMeddling = 14;
                        break;
                    }
                    case RaceType.Peltian:
                    {
                        CostInVotingProxies = 15;
                        break;
                    }
                    case RaceType.Boarine:
                    {
                        BargainingPowerCost = 700;
                        BPCostChangesWithBoarinePriority[BoarineRegentPriority.Economy] = 0.25f;
                        BPCostChangesWithBoarinePriority[BoarineRegentPriority.Infighting] = 1.5f;
                        UsesInfluenceMultiplier = true;
                        break;
                    }
                }
                break;
            }
            #endregion
            #region smugglers
            // Convoy raid that selects a resource, runs the FreighterConvoy scenario and takes 1
            // month of fast-forward.
            case ContractType.RaidTraderConvoy:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                RequiresMajorDockableNode = true;
                IsRaid = true;
                RequiresNonAlly = true;
                RequiresResourceSelection = true;
                RequiresLocalInformant = true;
                BlockedByThoraxianHivemindsAndAndorUtopias = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                SortAndDisplay = ContractSortAndDisplayCategory.SpaceBasedRaid;
                Scenarios.Add( ScenarioType.FreighterConvoy );
                break;
            }
            // Gift of a selected raw resource, executed as a deal.
            case ContractType.GiftRawResources:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresResourceSelection = true;
                SortAndDisplay = ContractSortAndDisplayCategory.InventoryTransfer;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            #endregion
            #region resistance
            // Resistance smuggling with a race selection and its own scenario; its 2-month value
            // satisfies the scenario check.
            case ContractType.SmuggleInResistanceFighters:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                RequiresMajorDockableNode = true;
                RequiresNonAlly = true;
                RequiresFirstRaceSelection = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                SortAndDisplay = ContractSortAndDisplayCategory.SpaceBasedRaid;
                Scenarios.Add( ScenarioType.SmuggleInResistanceFighters );
                break;
            }
            #endregion
            #region tech
            // Technology raid, like the ship-design raid but selecting a technology, with 6 months
            // of fast-forward.
            case ContractType.RaidPlanetForTechnology:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                RequiresMajorDockableNode = true;
                IsRaid = true;
                RequiresNonAlly = true;
                RequiresTechSelection = true;
                RequiresLocalInformant = true;
                BlockedByThoraxianHivemindsAndAndorUtopias = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 6;
                SortAndDisplay = ContractSortAndDisplayCategory.SpaceBasedRaid;
                Scenarios.Add( ScenarioType.CaptureTechnology );
                break;
            }
            case ContractType.GiftPlanetaryTechnology:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresTechSelection = true;
                SortAndDisplay = ContractSortAndDisplayCategory.InventoryTransfer;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            #endregion
            #region Thoraxian-specific
            // The name has no race prefix, so Thoraxian is added explicitly; ChecksForIntimidation
            // is set on this and the other leader-attack cases.
            case ContractType.AssassinateHiveQueen:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                RequiresRace.Add( RaceType.Thoraxian );
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresNonAlly = true;
                ChecksForIntimidation = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 5;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;
            }
            #endregion
            #region Burlust-specific
            // The three warlord assassinations already get Burlust from their prefix; the Add
            // below appends a second Burlust entry and leaves RequiresRace[0] unchanged.
            case ContractType.Burlust_AssassinatePrimeWarlord:
            case ContractType.Burlust_AssassinateFirstNonPrimeWarlord:
            case ContractType.Burlust_AssassinateSecondNonPrimeWarlord:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                RequiresRace.Add( RaceType.Burlust );
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresNonAlly = true;
                ChecksForIntimidation = true;
                RequiresLocalInformant = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 5;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;
            }
            #endregion
            #region Evuck-specific
            // Evuck council assassination; the name has no prefix, so Evuck is added explicitly.
            case ContractType.AssassinateEvuckCouncilMember:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                RequiresRace.Add( RaceType.Evuck );
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresNonAlly = true;
                ChecksForIntimidation = true;
                RequiresLocalInformant = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 5;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;
            }
            // Priced at 10000 bargaining power, scaled up at low influence; the Evuck prefix
            // supplies the race.
            case ContractType.Evuck_BuyBlackmailAgainstBurlusts:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                BargainingPowerCost = 10000;
                CostScalesUpWithLowInfluence = true;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                SortAndDisplay = ContractSortAndDisplayCategory.InventoryTransfer;
                break;
            }
            #endregion
            #region generalized assassination
            // Burlust gossip and spies share a 5000 cost with low-influence scaling and 1 month of
            // fast-forward.
            case ContractType.Burlust_BuyGossip:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                BargainingPowerCost = 5000;
                CostScalesUpWithLowInfluence = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;
            }
            case ContractType.Burlust_HireBurlustSpies:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                BargainingPowerCost = 5000;
                CostScalesUpWithLowInfluence = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;
            }
            #endregion
            #region Thoraxian political
            // Category stays Political_LocalPlanetIssues, since the Thoraxian remap after the
            // switch only touches trade and federation categories.
            case ContractType.Thoraxian_PrioritizeProductionOfWorkers:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                RequiresRace.Add( RaceType.Thoraxian );
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                BargainingPowerCost = 400;
                UsesInfluenceMultiplier = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_PlanetaryAdvice;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
			// Thoraxian raid recall: 100 base with a minimum of 5 and 2 months of fast-forward.
			case ContractType.Thoraxian_RecallRaidShips:
			{
                Category = ContractCategory.Political_Military;
				RequiresRace.Add( RaceType.Thoraxian );
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                BargainingPowerCost = 100;
                UsesInfluenceMultiplier = true;
                BargainingPowerMinimum = 5;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_War;
                // The name prefix and the Add above both give Thoraxian, so RequiresRace[0] is
                // Thoraxian and the loop lists every mood after Warlike.
                if ( RequiresRace[0] == RaceType.Thoraxian )
                {
                    for ( ThoraxianHiveQueenMood mood = ThoraxianHiveQueenMood.Warlike; mood < ThoraxianHiveQueenMood.Length; mood++ )
                    {
                        if ( mood != ThoraxianHiveQueenMood.Warlike )
                            RequiredMoods.Add( mood );
                    }
                }
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
				break;
			}
            #endregion
            #region Boarine-specific
            // Boarine regent assassination with the same pattern as the Evuck council case:
            // informant, intimidation check and 5 months.
            case ContractType.AssassinateBoarineRegent:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                RequiresRace.Add( RaceType.Boarine );
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresNonAlly = true;
                ChecksForIntimidation = true;
                RequiresLocalInformant = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 5;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;
            }
            #endregion
            #region Skylaxian-specific
            // Attack on the Skylaxian senate without the informant requirement that the Evuck,
            // Burlust and Boarine assassinations have.
            case ContractType.AttackSkylaxianSenate:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                RequiresRace.Add( RaceType.Skylaxian );
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresNonAlly = true;
                ChecksForIntimidation = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 5;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;
            }
            #endregion
            #region Andor-specific
            // With Andor first, no parties and category Normal, the Andor general-agenda remap
            // reaches this contract but leaves its category unchanged.
            case ContractType.AttackAndorParliament:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                RequiresRace.Add( RaceType.Andor );
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresNonAlly = true;
                ChecksForIntimidation = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 5;
                SortAndDisplay = ContractSortAndDisplayCategory.CriminalActivity;
                break;
            }
            #endregion
            #region Acutian-specific outsourcing
            // Acutian industrial-building outsourcing: 20-month base duration flagged as reduced
            // by player manufacturing, plus an Acutian industry selection.
            case ContractType.HelpConstructAcutianIndustrialBuilding:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresOutsourcingType = MetaMapNodeType.ManufacturingOutpost;
                BaseOutsourcingDurationInMonths = 20;
                IsOutsourcingDurationReducedByPlayerManufacturing = true;
                RequiresRace.Add( RaceType.Acutian );
                RequiresAcutianIndustrySelection = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Outsourcing;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            #endregion
            #region cross-race relations
            // Needs two race selections; Boarine is the only race added, with Defense 0.5, a 500
            // minimum and AppliesBoarinePriorityAfterMin set.
            case ContractType.SubvertRelationsBetweenRaces:
            {
                Category = ContractCategory.Political_InterplanetaryRelations;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresFirstRaceSelection = true;
                RequiresSecondRaceSelection = true;
                BargainingPowerCost = 2000;
                UsesHappyAgainstRaceMultiplier = true;
                UsesInfluenceMultiplier = true;
                RequiresRace.Add(RaceType.Boarine);
                BPCostChangesWithBoarinePriority[BoarineRegentPriority.Defense] = 0.5f;
                BargainingPowerMinimum = 500;
                AppliesBoarinePriorityAfterMin = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Diplomacy;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            // Encouraging relations costs 10000 with a 5000 minimum and uses SolarUnity 0.5
            // instead of Defense.
            case ContractType.EncourageRelationsBetweenRaces:
            {
                Category = ContractCategory.Political_InterplanetaryRelations;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresFirstRaceSelection = true;
                RequiresSecondRaceSelection = true;
                BargainingPowerCost = 10000;
                UsesMadAgainstRaceMultiplier = true;
                UsesInfluenceMultiplier = true;
                RequiresRace.Add(RaceType.Boarine);
                BPCostChangesWithBoarinePriority[BoarineRegentPriority.SolarUnity] = 0.5f;
                BargainingPowerMinimum = 5000;
                AppliesBoarinePriorityAfterMin = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Diplomacy;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            #endregion
            #region Acutian
            // No race prefix, so Acutian is added explicitly; it needs a planet selection and
            // raises RequiresInfluence from the -100 default to 50.
            case ContractType.DumpToxicWasteOnPlanet:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Acutian );
                RequiresPlanetSelection = true;
                RequiresInfluence = 50;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Transportation] = 2000;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Communications] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.PublicUtilities] = 1800;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Mining] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Services] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.WholesaleTrade] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Finance] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Insurance] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.RealEstate] = 3000;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Construction] = 4000;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.RetailTrade] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Entertainment] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Arts] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Scientific] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Technical] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.WasteManagement] = 300;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Defense] = 700;
                UsesHappyAgainstRaceMultiplier = true;
                UsesInfluenceMultiplier = true;
                BargainingPowerMinimum = 5;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_War;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            // Largest Acutian table: Mining 400000, Insurance 300000, Entertainment 200000,
            // Finance 180000 and Defense 70000, with a 15000 minimum and RequiresInfluence of 90.
            case ContractType.LaunchPlanetcrackerAtPlanet:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Acutian );
                RequiresPlanetSelection = true;
                RequiresInfluence = 90;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Transportation] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Communications] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.PublicUtilities] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Mining] = 400000;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Services] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.WholesaleTrade] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Finance] = 180000;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Insurance] = 300000;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.RealEstate] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Construction] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.RetailTrade] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Entertainment] = 200000;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Arts] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Scientific] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Technical] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.WasteManagement] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Defense] = 70000;
                UsesHappyAgainstRaceMultiplier = true;
                UsesInfluenceMultiplier = true;
                BargainingPowerMinimum = 15000;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_War;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            // Same shape as the toxic-waste contract with a different industry spread and 3 months
            // of fast-forward.
            case ContractType.UndermineRivalEconomy:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Acutian );
                RequiresPlanetSelection = true;
                RequiresInfluence = 50;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Transportation] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Communications] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.PublicUtilities] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Mining] = 2000;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Services] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.WholesaleTrade] = 600;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Finance] = 1500;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Insurance] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.RealEstate] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Construction] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.RetailTrade] = 800;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Entertainment] = 900;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Arts] = 900;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Scientific] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Technical] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.WasteManagement] = 0;
                AcutianBaseBargainingPointCosts[AcutianIndustryType.Defense] = 700;
                UsesHappyAgainstRaceMultiplier = true;
                UsesInfluenceMultiplier = true;
                BargainingPowerMinimum = 5;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_War;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            #endregion
            #region Andor
            // Speech contracts list no parties, but Political_Speeches is excluded from the Andor
            // general-agenda remap; they run with the MakeSpeech execution type.
            case ContractType.MakeImpassionedSpeechForParty:
            {
                Category = ContractCategory.Political_Speeches;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                RequiresAndorPartySelection = true;
                RequiresInfluence = 0;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Elections;
                GrantsStandardClientInfluence = InfluenceFactorType.BenevolentDiplomacy;
                DealExecutionType = ContractDealExecutionType.MakeSpeech;
                break;
            }
            // Counterpart speech against a party, with the same settings apart from the type.
            case ContractType.MakeConvincingArgumentsAgainstParty:
            {
                Category = ContractCategory.Political_Speeches;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                RequiresAndorPartySelection = true;
                RequiresInfluence = 0;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Elections;
                GrantsStandardClientInfluence = InfluenceFactorType.BenevolentDiplomacy;
                DealExecutionType = ContractDealExecutionType.MakeSpeech;
                break;
            }
            // Listing Roboticists keeps this Andor contract in Political_LocalPlanetIssues through
            // the Andor remap.
            case ContractType.IndustrializeAllRobots:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                BargainingPowerCost = 300;
                RequiredParties.Add(AndorPartyType.Roboticists);
                
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            case ContractType.HelpAcutiansSolveCrime:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                BargainingPowerCost = 800;
                RequiredParties.Add(AndorPartyType.Roboticists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            case ContractType.AccelerateMechanizedWarshipMobilization:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                BargainingPowerCost = 500;
                RequiredParties.Add(AndorPartyType.Roboticists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_PlanetaryAdvice;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            case ContractType.InvestInMechanizedInfrastructure:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                BargainingPowerCost = 300;
                RequiredParties.Add(AndorPartyType.Roboticists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_PlanetaryAdvice;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            case ContractType.HelpAcutianWarEffort:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                BargainingPowerCost = 1000;
                RequiredParties.Add(AndorPartyType.Roboticists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_War;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            // Andor aid contracts pair Samaritans with a second party and use a race selection
            // with the mad-against-race multiplier; this one adds Environmentalists.
            case ContractType.SendEnvironmentalAid:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                RequiresFirstRaceSelection = true;
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                BargainingPowerCost = 500;
                UsesMadAgainstRaceMultiplier = true;
                RequiredParties.Add(AndorPartyType.Samaritans);
                RequiredParties.Add(AndorPartyType.Environmentalists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            case ContractType.SendEconomicAid:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                RequiresFirstRaceSelection = true;
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                BargainingPowerCost = 500;
                UsesMadAgainstRaceMultiplier = true;
                RequiredParties.Add(AndorPartyType.Samaritans);
                RequiredParties.Add(AndorPartyType.Economists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            case ContractType.SendMedicalAid:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                RequiresFirstRaceSelection = true;
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                BargainingPowerCost = 500;
                UsesMadAgainstRaceMultiplier = true;
                RequiredParties.Add(AndorPartyType.Samaritans);
                RequiredParties.Add(AndorPartyType.Pharmacists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            // Peacekeepers list three parties: Samaritans, Criminologists and Peacebrokers.
            case ContractType.SendPeacekeepers:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                RequiresFirstRaceSelection = true;
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                BargainingPowerCost = 500;
                UsesMadAgainstRaceMultiplier = true;
                RequiredParties.Add(AndorPartyType.Samaritans);
                RequiredParties.Add(AndorPartyType.Criminologists);
                RequiredParties.Add(AndorPartyType.Peacebrokers);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            case ContractType.SendWarshipEngineers:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                RequiresFirstRaceSelection = true;
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                BargainingPowerCost = 1000;
                UsesMadAgainstRaceMultiplier = true;
                RequiredParties.Add(AndorPartyType.Samaritans);
                RequiredParties.Add(AndorPartyType.Peacebrokers);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            // Trade-fleet boost needs a planet selection and the TradeUnion party.
            case ContractType.BoostTradeFleetsBetweenPlanets:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                RequiresPlanetSelection = true;
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                BargainingPowerCost = 500;
                RequiredParties.Add(AndorPartyType.TradeUnion);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Diplomacy;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            case ContractType.AidOtherPlanetInColonizingMoon:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                RequiresPlanetSelection = true;
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                BargainingPowerCost = 500;
                UsesMadAgainstRaceMultiplier = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                RequiredParties.Add(AndorPartyType.TradeUnion);
                RequiredParties.Add(AndorPartyType.Economists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            case ContractType.ResearchSpecificTechnology:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                RequiresTechSelection = true;
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                BargainingPowerCost = 1000;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 10;
                RequiredParties.Add(AndorPartyType.Technologists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_PlanetaryAdvice;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            case ContractType.DistributeEnvironmentalBoosters:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                BargainingPowerCost = 200;
                RequiredParties.Add(AndorPartyType.Pluralists);
                RequiredParties.Add(AndorPartyType.Environmentalists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            case ContractType.DistributeFinancialAid:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                BargainingPowerCost = 200;
                RequiredParties.Add(AndorPartyType.Pluralists);
                RequiredParties.Add(AndorPartyType.Economists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            case ContractType.DistributeMedicalTechnicians:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                BargainingPowerCost = 200;
                RequiredParties.Add(AndorPartyType.Pluralists);
                RequiredParties.Add(AndorPartyType.Pharmacists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            case ContractType.DistributeEntertainmentPackages:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                BargainingPowerCost = 200;
                RequiredParties.Add(AndorPartyType.Pluralists);
                RequiredParties.Add(AndorPartyType.Criminologists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            case ContractType.StymieAllWarshipProduction:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                BargainingPowerCost = 400;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                RequiredParties.Add(AndorPartyType.Pluralists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_War;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            // The cheapest Andor contract at 5 bargaining power, listing three parties and sorted
            // with the AFA contracts.
            case ContractType.PacifyDistantAFADemonstrators:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                RequiresPlanetSelection = true;
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                BargainingPowerCost = 5;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                RequiredParties.Add(AndorPartyType.Federationists);
                RequiredParties.Add(AndorPartyType.Pacifiers);
                RequiredParties.Add(AndorPartyType.Criminologists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_AFA;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            // The only contract here using the bad-influence multiplier, and it grants no standard
            // influence.
            case ContractType.SpeakOnYourBehalf:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                BargainingPowerCost = 1000;
                UsesBadInfluenceMultiplier = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                RequiredParties.Add(AndorPartyType.Federationists);
                RequiredParties.Add(AndorPartyType.Peacebrokers);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Diplomacy;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            // Grants TheGreatPeacebroker influence and needs one race selection; BrokerTruce below
            // needs two.
            case ContractType.SootheWarlust:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                RequiresFirstRaceSelection = true;
                GrantsStandardClientInfluence = InfluenceFactorType.TheGreatPeacebroker;
                BargainingPowerCost = 1000;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                RequiredParties.Add(AndorPartyType.Pacifiers);
                RequiredParties.Add(AndorPartyType.Peacebrokers);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Diplomacy;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            case ContractType.BrokerTruce:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                RequiresFirstRaceSelection = true;
                RequiresSecondRaceSelection = true;
                GrantsStandardClientInfluence = InfluenceFactorType.TheGreatPeacebroker;
                BargainingPowerCost = 1000;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                RequiredParties.Add(AndorPartyType.Pacifiers);
                RequiredParties.Add(AndorPartyType.Peacebrokers);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Diplomacy;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            case ContractType.PacifyPirateBase:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                GrantsStandardClientInfluence = InfluenceFactorType.TheGreatPeacebroker;
                BargainingPowerCost = 1000;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                RequiredParties.Add(AndorPartyType.Pacifiers);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Pirates;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            // Terraforming kit costs 10000 and needs a planet selection and the Environmentalists
            // party.
            case ContractType.DeployTerraformingKit:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                RequiresPlanetSelection = true;
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                BargainingPowerCost = 10000;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                RequiredParties.Add(AndorPartyType.Environmentalists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            // The Andor_ prefix and the explicit Add give two Andor entries; element 0 is Andor
            // either way.
            case ContractType.Andor_DestroyAPirateBase:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                BargainingPowerCost = 400;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                RequiredParties.Add(AndorPartyType.Criminologists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Pirates;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            // The only case needing a disease selection, priced at 15000 with 10 months of
            // fast-forward.
            case ContractType.ReserarchAndDistributeVaccine:
            {
                Category = ContractCategory.Political_LocalPlanetIssues;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresRace.Add( RaceType.Andor );
                RequiresDiseaseSelection = true;
                GrantsStandardClientInfluence = InfluenceFactorType.GoodAdvisor;
                BargainingPowerCost = 15000;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 10;
                RequiredParties.Add(AndorPartyType.Pharmacists);
                SortAndDisplay = ContractSortAndDisplayCategory.Political_ForeignAid;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                break;
            }
            #endregion
            #region duels and blackmail with warlords
            // Warlord duels use StartDuel, require the flagship and run the DuelingBurlustWarlord
            // scenario; the category tells which warlord is challenged.
            case ContractType.Burlust_ChallengePrimeWarlordToDuel:
            {
                Category = ContractCategory.Political_PrimeWarlord;
                RequiresMajorDockableNode = true;
                RequiresFlagship = true;
                DealExecutionType = ContractDealExecutionType.StartDuel;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Duel;
                Scenarios.Add( ScenarioType.DuelingBurlustWarlord );
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                break;
            }
            case ContractType.Burlust_ChallengeFirstNonPrimeWarlordToDuel:
            {
                Category = ContractCategory.Political_FirstNonPrimeWarlord;
                RequiresMajorDockableNode = true;
                RequiresFlagship = true;
                DealExecutionType = ContractDealExecutionType.StartDuel;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Duel;
                Scenarios.Add( ScenarioType.DuelingBurlustWarlord );
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                break;
            }
            case ContractType.Burlust_ChallengeSecondNonPrimeWarlordToDuel:
            {
                Category = ContractCategory.Political_SecondNonPrimeWarlord;
                RequiresMajorDockableNode = true;
                RequiresFlagship = true;
                DealExecutionType = ContractDealExecutionType.StartDuel;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Duel;
                Scenarios.Add( ScenarioType.DuelingBurlustWarlord );
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                break;
            }
            // Blackmail needs an evidence selection and sets no execution type or fast-forward, so
            // those keep their defaults.
            case ContractType.Burlust_BlackmailPrimaryWarlord:
            {
                Category = ContractCategory.Political_PrimeWarlord;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresEvidenceSelection = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Blackmail;
                break;
            }
            case ContractType.Burlust_BlackmailFirstNonPrimeWarlord:
            {
                Category = ContractCategory.Political_FirstNonPrimeWarlord;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresEvidenceSelection = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Blackmail;
                break;
            }
            case ContractType.Burlust_BlackmailSecondNonPrimeWarlord:
            {
                Category = ContractCategory.Political_SecondNonPrimeWarlord;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresEvidenceSelection = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Blackmail;
                break;
            }
            // Handing over evidence uses the same settings as blackmail; only the category differs
            // per warlord.
            case ContractType.Burlust_HandOverIncriminatingEvidenceToPrimeWarlord:
            {
                Category = ContractCategory.Political_PrimeWarlord;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresEvidenceSelection = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Blackmail;
                break;
            }
            case ContractType.Burlust_HandOverIncriminatingEvidenceToFirstNonPrimeWarlord:
            {
                Category = ContractCategory.Political_FirstNonPrimeWarlord;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresEvidenceSelection = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Blackmail;
                break;
            }
            case ContractType.Burlust_HandOverIncriminatingEvidenceToSecondNonPrimeWarlord:
            {
                Category = ContractCategory.Political_SecondNonPrimeWarlord;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                RequiresEvidenceSelection = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Blackmail;
                break;
            }
            // Records PoliticalMeddler as angered influence and runs as a deal.
            case ContractType.Burlust_PutInAWordWithYourBossFirstNonPrime:
            {
                Category = ContractCategory.Political_FirstNonPrimeWarlord;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                GrantsStandardAngeredInfluence = InfluenceFactorType.PoliticalMeddler;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Blackmail;
                break;
            }
            case ContractType.Burlust_PutInAWordWithYourBossSecondNonPrime:
            {
                Category = ContractCategory.Political_SecondNonPrimeWarlord;
                IsNonCombatMission = true;
                RequiresMajorDockableNode = true;
                GrantsStandardAngeredInfluence = InfluenceFactorType.PoliticalMeddler;
                DealExecutionType = ContractDealExecutionType.ExecuteDeal;
                SortAndDisplay = ContractSortAndDisplayCategory.Political_Blackmail;
                break;
            }
            #endregion
            #region automatic, flagship-related contracts
            // Hidden outpost fights with no scenario, so the fast-forward checks are skipped, and
            // with no SortAndDisplay set the hidden-contract check stays quiet.
            case ContractType.ActuallyAttackCapturableOutpost:
            {
                Category = ContractCategory.Normal;
                IsNeverOnContractsWindow = true;
                RequiresPresenceOfDefenseShips = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 1;
                break;
            }
            case ContractType.ActuallyAttackDestructibleOutpost:
            {
                Category = ContractCategory.Normal;
                IsNeverOnContractsWindow = true;
                RequiresPresenceOfDefenseShips = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                break;
            }
            // Joint attack on planetary armadas with a race selection and 3 months; the solo
            // version below is hostile-style and takes 5 months.
            case ContractType.AttackPlanetaryDefensiveArmadasWithHelp:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                RequiresNonAlly = true;
                RequiresPresenceOfDefenseShips = true;
                RequiresFirstRaceSelection = true;
                RequiresMajorDockableNode = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 3;
                Scenarios.Add( ScenarioType.AttackPlanetaryDefensiveArmadas );
                SortAndDisplay = ContractSortAndDisplayCategory.AttackLocalSpaceForces;
                break;
            }
            case ContractType.AttackPlanetaryDefensiveArmadasOnYourOwn:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.HinderLocals;
                RequiresNonAlly = true;
                RequiresPresenceOfDefenseShips = true;
                RequiresMajorDockableNode = true;
                GainBPHostileStyle = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 5;
                Scenarios.Add( ScenarioType.AttackPlanetaryDefensiveArmadas );
                SortAndDisplay = ContractSortAndDisplayCategory.AttackLocalSpaceForces;
                break;
            }
            #endregion
            #region event-specific contracts
            // Event contracts require a matching local presence, spy probes here and smugglers
            // below, and gain bargaining power friendly-style.
            case ContractType.DestroySpyProbes:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                RequiresLocalSpyProbes = true;
                RequiresMajorDockableNode = true;
                GainBPFriendlyStyle = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                Scenarios.Add( ScenarioType.AttackLocalSpyProbes );
                SortAndDisplay = ContractSortAndDisplayCategory.FriendlyIntervention;
                break;
            }
            case ContractType.AttackSmugglers:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                RequiresLocalSmugglers = true;
                RequiresMajorDockableNode = true;
                GainBPFriendlyStyle = true;
                NumberOfMonthsToSuperFastForwardAfterContractComplete = 2;
                Scenarios.Add( ScenarioType.AttackLocalSmugglers );
                SortAndDisplay = ContractSortAndDisplayCategory.FriendlyIntervention;
                break;
            }
            #endregion
            #region dispatch
            // Moon mining dispatch: selects a resource and 1 to 40 months, with per-month values
            // of 35 to 60 bargaining power and 1 HelpedWithInternalMatters influence.
            case ContractType.MineUncolonizedMoon:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                RequiresMajorDockableNode = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Dispatch;
                IsDispatch = true;
                RequiresResourceSelection = true;
                RequiresNumberSelection = true;
                NumberSelectionMinimum = 1;
                NumberSelectionMaximum = 40;
                Dispatch_BPMinToGainPerMonth = 35;
                Dispatch_BPMaxToGainPerMonth = 60;
                Dispatch_InfluenceToGainPerMonth = 1;
                Dispatch_InfluenceTypeToGainPerMonth = InfluenceFactorType.HelpedWithInternalMatters;
                NumberSelectionSuffix = Language.Current.GetValue( "ContractNumberDropdownSuffix_Months" );
                break;
            }
            // Research dispatch selects a technology, lowers RequiresInfluence to -25 and uses 25
            // to 40 bargaining power and 2 influence per month, with no number selection.
            case ContractType.ResearchTechnology:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                RequiresMajorDockableNode = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Dispatch;
                IsDispatch = true;
                RequiresTechSelection = true;
                RequiresInfluence = -25;
                Dispatch_BPMinToGainPerMonth = 25;
                Dispatch_BPMaxToGainPerMonth = 40;
                Dispatch_InfluenceToGainPerMonth = 2;
                Dispatch_InfluenceTypeToGainPerMonth = InfluenceFactorType.HelpedWithInternalMatters;
                break;
            }
            // Outpost development dispatch selects a node type, otherwise matching the research
            // rates with 1 influence.
            case ContractType.SpaceOutpostDevelopment:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                RequiresMajorDockableNode = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Dispatch;
                IsDispatch = true;
                RequiresNodeTypeSelection = true;
                RequiresInfluence = -25;
                Dispatch_BPMinToGainPerMonth = 25;
                Dispatch_BPMaxToGainPerMonth = 40;
                Dispatch_InfluenceToGainPerMonth = 1;
                Dispatch_InfluenceTypeToGainPerMonth = InfluenceFactorType.HelpedWithInternalMatters;
                break;
            }
            // Property development dispatch selects a building type and also sets a manufacturing
            // outsourcing type.
            case ContractType.PropertyDevelopment:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                RequiresMajorDockableNode = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Dispatch;
                IsDispatch = true;
                RequiresBuildingTypeSelection = true;
                RequiresOutsourcingType = MetaMapNodeType.ManufacturingOutpost;
                RequiresInfluence = -25;
                Dispatch_BPMinToGainPerMonth = 25;
                Dispatch_BPMaxToGainPerMonth = 40;
                Dispatch_InfluenceToGainPerMonth = 1;
                Dispatch_InfluenceTypeToGainPerMonth = InfluenceFactorType.HelpedWithInternalMatters;
                break;
            }           
            // Space-junk dispatch uses the same month dropdown and rates as moon mining, without a
            // resource selection.
            case ContractType.HarvestSpaceJunk:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                RequiresMajorDockableNode = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Dispatch;
                IsDispatch = true;
                RequiresNumberSelection = true;
                NumberSelectionMinimum = 1;
                NumberSelectionMaximum = 40;
                NumberSelectionSuffix = Language.Current.GetValue( "ContractNumberDropdownSuffix_Months" );
                Dispatch_BPMinToGainPerMonth = 35;
                Dispatch_BPMaxToGainPerMonth = 60;
                Dispatch_InfluenceToGainPerMonth = 1;
                Dispatch_InfluenceTypeToGainPerMonth = InfluenceFactorType.HelpedWithInternalMatters;
                break;
            }
            // These three dispatch types clear hasSortAndDisplay and are hidden, so the
            // post-switch block, including name lookup, is skipped and their Dispatch sort
            // category goes unchecked.
            case ContractType.ExpandUsableLandArea:
            case ContractType.AssistWithArmadaConstruction:
            case ContractType.TacticalSupportForResistanceFighters:
            {
                Category = ContractCategory.Normal;
                Division = ContractDivision.AssistLocals;
                RequiresMajorDockableNode = true;
                SortAndDisplay = ContractSortAndDisplayCategory.Dispatch;
                IsDispatch = true;
                hasSortAndDisplay = false;
                IsNeverOnContractsWindow = true;
                break;
            }
            #endregion

            // Any ContractType without a case lands here and throws, so adding an enum value
            // requires adding its case.
            default:
            {
                throw new Exception(
                    "ContractTypeData.ctor: no switch case defined for Type '" + Type.ToString() + "'!" );
            }
        }

        // Everything below is skipped when hasSortAndDisplay is false, so such types get no
        // validation, no category remap and no localized text.
        if ( hasSortAndDisplay )
        {
            // The checks below only log; a mismatch between window visibility and SortAndDisplay
            // does not stop construction.
            if ( IsNeverOnContractsWindow )
            {
                // Hidden contracts are expected to carry no sort category.
                if ( SortAndDisplay != ContractSortAndDisplayCategory.None )
                    ZenmevelDebugging.ZenmevelDebugLogSingleLine(
                        "ContractTypeData.ctor: SortAndDisplay added for for IsNeverOnContractsWindow Type '" +
                        Type.ToString() + "'!", Verbosity.Displayed );
            }
            else
            {
                // Visible contracts are expected to carry a sort category; one without it is
                // logged.
                if ( SortAndDisplay == ContractSortAndDisplayCategory.None )
                    ZenmevelDebugging.ZenmevelDebugLogSingleLine( "ContractTypeData.ctor: no SortAndDisplay for Type '" +
                                                            Type.ToString() + "'!", Verbosity.Displayed );
            }

            // Remaps run after the switch so they see final race and category values, including
            // categories a nested switch overrode.
            switch ( Category )
            {
                // For example, Thoraxian_BrokerTradeRoute ends as
                // Political_InterplanetaryRelations instead of Political_Trade, and
                // Thoraxian_JoinExistingFederation likewise instead of Political_Federation.
                case ContractCategory.Political_Trade:
                case ContractCategory.Political_Federation:
                {
                    //for the Thoraxian hive negotiator, the contract is no longer about federation, it's about
                    //interplanetary relations. Use a different icon for this.
                    if (RequiresRace.Count > 0 && RequiresRace[0] == RaceType.Thoraxian)
                        Category = ContractCategory.Political_InterplanetaryRelations;
                    break;
                }
                case ContractCategory.Normal:
                {
                    // A visible Normal contract needs a Division; ActuallyAttackPirateBase has
                    // none but is hidden, so it passes.
                    if ( Division == ContractDivision.None && IsNeverOnContractsWindow == false )
                        ZenmevelDebugging.ZenmevelDebugLogSingleLine(
                            "ContractType." + Type + " is category=Normal and can be shown on contracts window, but has no division set!",
                            Verbosity.Displayed );
                    break;
                }
            }

            // For example, Andor_VoteToJoinExistingFederation moves from Political_Federation to
            // Political_GeneralAgenda, MakeImpassionedSpeechForParty is exempt as a speech, and
            // IndustrializeAllRobots keeps its category because it lists Roboticists.
            if ( RequiresRace.Count > 0 && RequiresRace[0] == RaceType.Andor && RequiredParties.Count <= 0 && Category != ContractCategory.Political_Speeches )
            {
                if (Category != ContractCategory.Normal) //just in case we add normal ones later
                    Category = ContractCategory.Political_GeneralAgenda;
            }

            // A non-empty Scenarios list marks a combat contract for these checks.
            if (Scenarios.Count > 0)
            {
                // Logs a combat contract with no positive month count and no exemption;
                // DefendYourselfFromAssassinFleet sets 0 months but raises the exemption flag, so
                // it passes.
                if ( NumberOfMonthsToSuperFastForwardAfterContractComplete <= 0 &&
                     hasSpecifiedNumberOfMonthsToSuperFastForwardForThisOne == false )
                    ZenmevelDebugging.ZenmevelDebugLogSingleLine(
                        "No NumberOfMonthsToSuperFastForwardAfterContractComplete set for '" + Type + "'",
                        Verbosity.Displayed );
                // Hidden combat contracts must also confirm the fast-forward setup of their
                // related shown contracts.
                if ( IsNeverOnContractsWindow == true &&
                     hasSetUpAppropriateFastForwardAfterContractsForRelatedShownContracts == false )
                    ZenmevelDebugging.ZenmevelDebugLogSingleLine(
                        "Not hasSetUpAppropriateFastForwardAfterContractsForRelatedShownContracts set for '" + Type +
                        "'", Verbosity.Displayed );
            }
            else
            {
                // Withdraw months are expected only alongside scenarios, so a contract without
                // scenarios that sets a positive value is logged.
                if (NumberOfExtraMonthsToSuperFastForwardAfterIfWithdrawFromContract > 0)
                    ZenmevelDebugging.ZenmevelDebugLogSingleLine(
                        "NumberOfExtraMonthsToSuperFastForwardAfterIfWithdrawFromContract set for non-combat contract '" + Type + "'",
                        Verbosity.Displayed );
            }

            //contracts to not want to do anything about, as they're not intended to be shown and have specific behaviors
            //coded into scenarios/whatever
            if ( IsNeverOnContractsWindow == true )
            {
                // Hidden contracts are expected to have no name or description entries; each key
                // found is logged, and Name and Description stay empty.
                if (Language.Current.Contains( "Contract_Name_" + t ))
                    ZenmevelDebugging.ZenmevelDebugLogSingleLine(
                        "Should not have the line 'Contract_Name_" + t + "'", Verbosity.Displayed );
                if (Language.Current.Contains( "Contract_Desc_" + t ))
                    ZenmevelDebugging.ZenmevelDebugLogSingleLine(
                        "Should not have the line 'Contract_Desc_" + t + "'", Verbosity.Displayed );

            }
            else
            {
                // Visible contracts build both keys from t, which matches Type, giving keys such
                // as Contract_Name_BuyRepairs and Contract_Desc_BuyRepairs.
                Name = Language.Current.GetValue("Contract_Name_" + t);
                Description = Language.Current.GetValueIfExists("Contract_Desc_" + t);
            }
        }
    }
}
