/*
 * Builds the static per-contract-type tables and prices a contract on a given map node. Initialize
 * fills Lookup, indexed by the ContractType value, and Sorted, which leaves out None; it must run
 * before anything reads those tables. GetBargainingPowerCost takes the type's base cost through
 * several stages in a fixed order: owner-wide adjustments, race-specific branches, per-contract
 * special cases, a hive queen multiplier, a minimum floor and a late Boarine step, then rounds.
 * GetCostInVotingProxies is a shorter version for voting proxies, and CheckForBlockingReasons
 * reports whether any invalidating reason hides the contract entirely.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public partial class ContractTypeData
{
    /// <summary>
    /// Starts from the base duration and, when flagged, applies the player's science reduction and
    /// then the manufacturing reduction. When both flags are set, the manufacturing step works on
    /// the already reduced value rather than on the base. Both calls pass RaceType.None as the
    /// race.
    /// </summary>
    public int GetEffectiveOutSourcingMonths()
    {
        int retVal = this.BaseOutsourcingDurationInMonths;
        if (this.IsOutsourcingDurationReducedByPlayerScience)
            retVal = World.Instance.GetScienceEffectiveMonths(retVal, World.Instance.PlayerTechs, RaceType.None);
        if (this.IsOutsourcingDurationReducedByPlayerManufacturing)
            retVal = World.Instance.GetManufacturingEffectiveMonths(retVal, World.Instance.PlayerTechs, RaceType.None);
        return retVal;
    }

    /// <summary>
    /// Adds every race value from Acutian up to but not including Length to RequiresRace, except
    /// those passed in. Values already in the list are skipped, so no duplicates appear. Nothing is
    /// removed, so a race already in the list stays even if it is named in types. With no
    /// arguments, every race in that range is added.
    /// </summary>
    private void SetRaceRequiredToExclude( params RaceType[] types )
    {
        for ( RaceType type = RaceType.Acutian; type < RaceType.Length; type++ )
        {
            if (ZenmevelArrayMethods.Contains<RaceType>(types, type))
                continue;
            if (this.RequiresRace.Contains(type))
                continue;
            this.RequiresRace.Add(type);
        }
    }

    /// <summary>
    /// Appends a new rule built from the three arguments to this contract's own rule list. Nothing
    /// checks for an existing rule with the same groups, so repeated calls add duplicates.
    /// </summary>
    public void AddAllegianceRule( AllegianceRuleGroup Source, AllegianceRuleGroup Target, AllegianceRuleResult Result )
    {
        AllegianceRule rule = new AllegianceRule( Source, Target, Result );
        this.AllegianceRules_OverridesScenarioRules.Add( rule );
    }

    /// <summary>
    /// Sized to cover every value from None up to Length and indexed by the enum value cast to int.
    /// Entries stay null until Initialize runs.
    /// </summary>
    public static ContractTypeData[] Lookup = new ContractTypeData[(int)ContractType.Length];
    /// <summary>
    /// Holds every contract type except None, in the order set by the sort in Initialize.
    /// </summary>
    public static List<ContractTypeData> Sorted = new List<ContractTypeData>();

    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if ( ContractTypeData.HasInitialized )
            return;
        // Set before the build so a second call returns at once. Sorted is appended to and never
        // cleared, so running the loop twice would add every entry again.
        ContractTypeData.HasInitialized = true;

        for ( ContractType type = ContractType.None; type < ContractType.Length; type++ )
        {
            ContractTypeData typeData = new ContractTypeData( type );
            ContractTypeData.Lookup[(int)type] = typeData;
            // None still gets a Lookup entry, so Lookup[(int)ContractType.None] is not null, but
            // it is kept out of Sorted.
            if ( type == ContractType.None )
                continue;

            ContractTypeData.Sorted.Add(typeData);
        }
        // Orders by SortAndDisplay and breaks ties by Name. For example, two types with equal
        // SortAndDisplay fall into alphabetical order of Name.
        ContractTypeData.Sorted.Sort( delegate(ContractTypeData s1, ContractTypeData s2)
        {
            int sortComparison = s1.SortAndDisplay.CompareTo( s2.SortAndDisplay );
            if ( sortComparison != 0 )
                return sortComparison;

            sortComparison = s1.Name.CompareTo( s2.Name );
            return sortComparison;
        });
    }



    public void PreloadAllImages()
    {
    }

    /// <summary>
    /// Order matters throughout: additive steps that come before a multiplier get scaled by it. For
    /// example, a base of 100 plus prior meddling of 20, with an influence multiplier of 1.5, gives
    /// (100 + 20) * 1.5 = 180. The Related arguments are read only by the stages that use them; a
    /// race argument counts only when its enum value is above zero.
    /// </summary>
    public int GetBargainingPowerCost( MetaMapNode Node, RaceType RelatedFirstRace, RaceType RelatedSecondRace, int RelatedNodeID, AndorPartyType RelatedParty, TechType RelatedTech )
    {
        // Every owner-side multiplier below reads from the node owner's state.
        RaceState raceData = Node.Owner.State;
        float cost = this.BargainingPowerCost;
        // For Acutian owners, any non-Normal contract replaces the base with a node-dependent
        // value, so every later adjustment works on that replacement.
        if ( Node.Owner.Type == RaceType.Acutian && this.Category != ContractCategory.Normal )
            cost = this.GetEffectiveBargainingPointCostForAcutian( Node );

        if (raceData.BPCostFromPriorMeddling > 0)
            cost += raceData.BPCostFromPriorMeddling;

        if ( this.UsesInfluenceMultiplier )
            cost *= raceData.GetInfluenceMultiplier();
        if ( this.UsesBadInfluenceMultiplier )
            cost *= raceData.GetBadInfluenceMultiplier();
        // With momentum 0.5, an increasing contract takes 100 to 150 and a decreasing one takes
        // 100 to about 66.7. If both flags are set, the two steps cancel out.
        if ( raceData.RageMomentum != 0 )
        {
            if ( this.IncreasesWithRageMomentum )
                cost *= ( 1.0f + raceData.RageMomentum );
            if ( this.DecreasesWithRageMomentum )
                cost /= ( 1.0f + raceData.RageMomentum );
        }

        switch (Node.Owner.Type)
        {
            case RaceType.Skylaxian:
                // GetPercentFavorFor is used as a fraction, since it is subtracted from 1. With
                // favour at 0.3, 200 becomes 140 when the flag is decreasing and 60 when it is
                // increasing. Factors from several flagged issues compound.
                for ( PoliticalIssueType type = PoliticalIssueType.ProWar; type < PoliticalIssueType.Length; type++ )
                {
                    if (this.BPCostDecreasesWithIssueSupport[type])
                        cost *= (1-raceData.GetPercentFavorFor(type));
                    if (this.BPCostIncreasesWithIssueSupport[type])
                        cost *= raceData.GetPercentFavorFor(type);
                }
                break;
            case RaceType.Evuck:
                // Additive rather than multiplicative: each disposition with a nonzero delta adds
                // delta times the number of council members holding it. A delta of 25 with three
                // such members adds 75.
                for (EvuckCouncilMemberDisposition candidate = EvuckCouncilMemberDisposition.Warmonger;
                     candidate < EvuckCouncilMemberDisposition.Length;
                     candidate++)
                {
                    if (this.BPCostChangesWithEvuckDisposition[candidate] == 0)
                        continue;
                    cost += this.BPCostChangesWithEvuckDisposition[candidate] * World.Instance.GetNumberOfEvuckCouncilMembersWithDisposition(candidate);
                }
                break;
            case RaceType.Boarine:
                // When the priority factor belongs after the minimum, it is left for the final
                // switch. Otherwise only the regent's current priority matches in the loop, and
                // its factor multiplies the cost. A zero factor is skipped rather than zeroing the
                // cost, and with no regent the cost is unchanged.
                if (this.AppliesBoarinePriorityAfterMin)
                    break;
                if (Node.BoarineRegent != null)
                {
                    for (BoarineRegentPriority candidate = BoarineRegentPriority.Defense;
                         candidate < BoarineRegentPriority.Length;
                         candidate++)
                    {
                        if (Node.BoarineRegent.BoarinePriority != candidate)
                            continue;
                        if (this.BPCostChangesWithBoarinePriority[candidate] == 0)
                            continue;
                        cost *= this.BPCostChangesWithBoarinePriority[candidate];
                    }
                }
                break;
        }

        // The first factor comes from RelatedFirstRace if set; otherwise it comes from the owner
        // of the node with RelatedNodeID, and is skipped if no such node is found. A set second
        // race always adds its own factor.
        if ( this.UsesHappyAgainstRaceMultiplier )
        {
            if ( RelatedFirstRace > 0 )
                cost *= raceData.GetHappyMultiplierAgainstRace( RelatedFirstRace );
            else
            {
                MetaMapNode node = World.Instance.FindMetaMapNodeByID( RelatedNodeID );
                if ( node != null )
                {
                    cost *= raceData.GetHappyMultiplierAgainstRace( node.Owner.Type );
                }
            }
            if ( RelatedSecondRace > 0 )
                cost *= raceData.GetHappyMultiplierAgainstRace( RelatedSecondRace );
        }
        if ( this.UsesMadAgainstRaceMultiplier )
        {
            if ( RelatedFirstRace > 0 )
                cost *= raceData.GetMadMultiplierAgainstRace( RelatedFirstRace );
            else
            {
                MetaMapNode node = World.Instance.FindMetaMapNodeByID( RelatedNodeID );
                if ( node != null )
                    cost *= raceData.GetMadMultiplierAgainstRace( node.Owner.Type );
            }
            if ( RelatedSecondRace > 0 )
                cost *= raceData.GetMadMultiplierAgainstRace( RelatedSecondRace );
        }

        if ( this.UsesRacialWellbeingMulitplier )
            cost *= raceData.GetRacialWellbeingMultiplier();

        //special exceptions
        switch ( this.Type )
        {
            // Scales by the node's combined demonstrator and insurgent stockpile. With none, the
            // cost drops to zero here and only the minimum below lifts it.
            case ContractType.Acutian_PacifyAFADemonstrators:
            case ContractType.Evuck_PacifyAFADemonstrators:
            case ContractType.Skylaxian_PacifyAFADemonstrators:
            case ContractType.Boarine_PacifyAFADemonstrators:
                cost *= Node.Stockpile[StockpileItemType.AntiFederationDemonstrators] + Node.Stockpile[StockpileItemType.AntiFederationInsurgents];
                break;
            // Counts the owner's armadas whose current priority is Raiding. With no raiders the
            // cost becomes zero before the floor.
            case ContractType.Thoraxian_RecallRaidShips:
                {
                    int raiderCount = 0;
                    raceData.DoForArmadas(delegate (Armada ship)
                    {
                        if (ship.CurrentPriority != ShipPriorityType.Raiding)
                            return;
                        raiderCount++;
                    });
                    cost *= raiderCount;
                }
                break;
            // Scales by owned planets, then by the average mad multiplier toward the other living
            // races. The average is skipped when no such race is found. Then the hive queen's mood
            // halves or doubles the cost. For example, a base of 50 with 2 planets and factors of
            // 1.2 and 0.8 (average 1.0) gives 100, and a Cooperative queen makes it 50.
            case ContractType.Thoraxian_JoinExistingFederation:
                cost *= raceData.GetNumberOfOwnedPlanets();
                {
                    float totalMadMult = 0;
                    int madMultCount = 0;
                    World.Instance.DoForRacesMeeting(null, delegate (RaceState race)
                        {
                            if (race == raceData)
                                return;
                            if (!race.GetIsStillAlive())
                                return;
                            madMultCount++;
                            totalMadMult += raceData.GetMadMultiplierAgainstRace(race.TypeData.Type);
                        });
                    if (madMultCount > 0)
                        cost *= (totalMadMult / madMultCount);
                }//end scope

                //factor in whether it can be asked for
                if (Node.HiveQueenMood == ThoraxianHiveQueenMood.Cooperative)
                    cost *= 0.5f;
                else if (Node.HiveQueenMood == ThoraxianHiveQueenMood.Warlike)
                    cost *= 2;
                break;
            // Each race other than the owner shifts the cost by the owner's attitude toward it:
            // subtracted for Federation members, added for the rest. Attitudes of 30 toward a
            // member and 10 toward a non-member take 100 to 80. The result can fall below zero,
            // and the minimum below catches that.
            case ContractType.Evuck_VoteToJoinExistingFederation:
                {
                    for (int i = 0; i < World.Instance.Races.Count; i++)
                    {
                        RaceState candRace = World.Instance.Races[i];
                        if (candRace.TypeData == Node.Owner)
                            continue;

                        if (candRace.CurrentAlliance == AllianceType.Federation)
                            cost -= raceData.GetAttitude(candRace.TypeData.Type);
                        else
                            cost += raceData.GetAttitude(candRace.TypeData.Type);
                    }
                }
                break;
            case ContractType.MakeImpassionedSpeechForParty:
                {
                    // Replaces the cost outright, using the party's position in the size-sorted
                    // list, and discards every earlier adjustment. A party that is missing (index
                    // -1) or at an index beyond 5 keeps the computed cost. The hive queen
                    // multiplier and the minimum still apply afterwards.
                    List<AndorPartyType> partyList = World.Instance.GetAndorPartiesSortedBySize();
                    switch (partyList.IndexOf(RelatedParty))
                    {
                        case 5:
                            cost = 300;
                            break;
                        case 4:
                            cost = 400;
                            break;
                        case 3:
                            cost = 300;
                            break;
                        case 2:
                            cost = 400;
                            break;
                        case 1:
                            cost = 600;
                            break;
                        case 0:
                            cost = 1000;
                            break;
                    }
                }
                break;
            case ContractType.MakeConvincingArgumentsAgainstParty:
                {
                    // Same scheme as the speech contract above, with its own table of fixed costs.
                    List<AndorPartyType> partyList = World.Instance.GetAndorPartiesSortedBySize();
                    switch (partyList.IndexOf(RelatedParty))
                    {
                        case 5:
                            cost = 1000;
                            break;
                        case 4:
                            cost = 800;
                            break;
                        case 3:
                            cost = 600;
                            break;
                        case 2:
                            cost = 400;
                            break;
                        case 1:
                            cost = 1000;
                            break;
                        case 0:
                            cost = 1500;
                            break;
                    }
                }
                break;
            // The added 1 means zero Acutian planets leaves the base unchanged; 3 planets multiply
            // it by 4. The crime contract below lacks the 1, so zero planets zeroes it before the
            // floor.
            case ContractType.IndustrializeAllRobots:
                cost *= 1 + (RaceType.Acutian.GetData().State.GetNumberOfOwnedPlanets());
                break;
            case ContractType.HelpAcutiansSolveCrime:
                cost *= (RaceType.Acutian.GetData().State.GetNumberOfOwnedPlanets());
                break;
            case ContractType.AccelerateMechanizedWarshipMobilization:
                cost *= 1 + (RaceType.Acutian.GetData().State.GetNumberOfOwnedPlanets());
                break;
            case ContractType.InvestInMechanizedInfrastructure:
                cost *= 1 + (RaceType.Acutian.GetData().State.GetNumberOfOwnedPlanets());
                break;
            // Sums happy multipliers over valid targets and raises the total to at least 1, so
            // having few or no targets never discounts the cost.
            case ContractType.HelpAcutianWarEffort:
                {
                    float sumOfMulitpliers = 0;
                    World.Instance.DoForRacesMeeting(null, delegate (RaceState race)
                        {
                            if (!Helper_GetIsValidTargetForHelpAcutianWarEffort(race))
                                return;
                            sumOfMulitpliers += raceData.GetHappyMultiplierAgainstRace(race.TypeData.Type);
                        });
                    if (sumOfMulitpliers < 1.0f)
                        sumOfMulitpliers = 1.0f;
                    cost *= sumOfMulitpliers;
                }
                break;
            case ContractType.SendEnvironmentalAid:
            case ContractType.SendEconomicAid:
            case ContractType.SendMedicalAid:
            case ContractType.SendPeacekeepers:
                // Only a wellbeing above 0.5 changes the cost, by 20 * (wellbeing - 0.5): 0.75
                // gives x5, 0.55 gives x1, and 0.525 gives x0.5.
                if ( RelatedFirstRace > 0 )
                {
                    float wellbeing = RelatedFirstRace.GetData().State.GetRacialWellbeingMultiplier();
                    if ( wellbeing > 0.5f )
                        cost *= 20 * ( wellbeing - 0.5f );
                }
                break;
            case ContractType.SendWarshipEngineers:
                // Each race the target out-arms adds 2 to the factor, so 3 such races give x6. The
                // result is then multiplied by the target's planet count, where zero planets
                // zeroes it before the floor.
                if ( RelatedFirstRace > 0 )
                {
                    int count = RelatedFirstRace.GetData().State.GetNumberOfRacesIHaveMoreMilitaryThan();
                    if ( count > 0 )    
                        cost *= 2 * count;
                    cost *= RelatedFirstRace.GetData().State.GetNumberOfOwnedPlanets();
                }
                break;
            case ContractType.BoostTradeFleetsBetweenPlanets:
                {
                    // Applies the owner's anger only toward a different owner; a node with the
                    // same owner, or a missing node, leaves the cost unchanged.
                    MetaMapNode otherNode = World.Instance.FindMetaMapNodeByID( RelatedNodeID );
                    if ( otherNode != null && otherNode.Owner != Node.Owner )
                    {
                        cost *= raceData.GetMadMultiplierAgainstRace(otherNode.Owner.Type);
                    }
                }
                break;
            case ContractType.ResearchSpecificTechnology:
                // Multiplies by the number of prerequisites returned plus those reported through
                // the out parameter. When the total is zero, the cost stays at its current value.
                if ( RelatedTech > 0 )
                {
                    int countParentTechsAlreadyDone;
                    List<TechType> unresearchedTechs = RelatedTech.GetData().GetAllPrereqsNeededBy(raceData, out countParentTechsAlreadyDone);
                    int count = unresearchedTechs.Count + countParentTechsAlreadyDone; //include things already researched in the cost
                    if ( count > 0 )
                        cost *= count;
                }
                break;
            // Sums the owner's mad multipliers toward other living races and applies the sum only
            // when it is positive, so no such races leaves the cost unchanged.
            case ContractType.DistributeEnvironmentalBoosters:
            case ContractType.DistributeFinancialAid:
            case ContractType.DistributeMedicalTechnicians:
            case ContractType.DistributeEntertainmentPackages:
                {
                    float sumOfMadMultipliers = 0;
                    World.Instance.DoForRacesMeeting( null, delegate ( RaceState race )
                    {
                        if ( race.TypeData == Node.Owner )
                            return;
                        if ( !race.GetIsStillAlive() )
                            return;
                        sumOfMadMultipliers += raceData.GetMadMultiplierAgainstRace( race.TypeData.Type );
                    } );
                    if ( sumOfMadMultipliers > 0 )
                        cost *= sumOfMadMultipliers;
                }
                break;
            case ContractType.StymieAllWarshipProduction:
                {
                    float sumOfHappyMult = 0;
                    World.Instance.DoForRacesMeeting( null, delegate ( RaceState race )
                    {
                        if ( race.TypeData == Node.Owner )
                            return;
                        if ( !race.GetIsStillAlive() )
                            return;
                        sumOfHappyMult += raceData.GetHappyMultiplierAgainstRace( race.TypeData.Type );
                    } );
                    if ( sumOfHappyMult > 0 )
                        cost *= sumOfHappyMult;
                }
                break;
            case ContractType.PacifyDistantAFADemonstrators:
                {
                    MetaMapNode node = World.Instance.FindMetaMapNodeByID( RelatedNodeID );
                    if ( node != null )
                    {
                        cost *= node.Stockpile[StockpileItemType.AntiFederationDemonstrators] + node.Stockpile[StockpileItemType.AntiFederationInsurgents];
                        cost *= node.Owner.State.GetMadMultiplierAgainstRace( Node.Owner.Type );
                    }
                }
                break;
            // Every point of influence under 50 adds ten percent: influence 30 gives x3 and 45
            // gives x1.5. Dividing by 10f keeps the fraction instead of truncating it.
            case ContractType.SpeakOnYourBehalf:
                {
                    int influence = raceData.Influence;
                    if (influence < 50) //low influence is made more expensive
                        cost *= (1+((50-influence)/10f));
                }
                break;
            // Uses the target race's anger toward this owner and the target's planet count, so a
            // target with zero planets zeroes the cost before the floor.
            case ContractType.SootheWarlust:
                if (RelatedFirstRace > 0)
                {
                    cost *= RelatedFirstRace.GetData().State.GetMadMultiplierAgainstRace(Node.Owner.Type);
                    cost *= RelatedFirstRace.GetData().State.GetNumberOfOwnedPlanets();
                }
                break;
            case ContractType.BrokerTruce:
                if (RelatedFirstRace > 0)
                    cost *= RelatedFirstRace.GetData().State.GetMadMultiplierAgainstRace(Node.Owner.Type);
                if (RelatedSecondRace > 0)
                    cost *= RelatedSecondRace.GetData().State.GetMadMultiplierAgainstRace(Node.Owner.Type);
                //extra expense for the other party being really mad at each other, make sure this all happens after the first ones
                if (RelatedFirstRace > 0 && RelatedSecondRace > 0)
                {
                    cost *= RelatedFirstRace.GetData().State.GetMadMultiplierAgainstRace(RelatedSecondRace);
                    cost *= RelatedSecondRace.GetData().State.GetMadMultiplierAgainstRace(RelatedFirstRace);
                }
                break;
            default:
                break;
        }

        // Applied after the special cases and before the floor, using the multiplier stored on the
        // node for this contract type.
        if (Node.HiveQueen != null)
            cost *= Node.HiveQueenDealCostMultipliers[this.Type];

        // Comes after every step above, so fixed party costs and zeroing multipliers are still
        // raised to BargainingPowerMinimum.
        if ( cost < this.BargainingPowerMinimum )
            cost = this.BargainingPowerMinimum;

        // This Boarine factor comes after the floor, so it can take the result below the minimum:
        // a minimum of 50 with a factor of 0.5 gives 25.
        switch ( Node.Owner.Type )
        {
            case RaceType.Boarine:
                if ( this.AppliesBoarinePriorityAfterMin )
                {
                    if ( Node.BoarineRegent != null )
                    {
                        for ( BoarineRegentPriority candidate = BoarineRegentPriority.Defense; candidate < BoarineRegentPriority.Length; candidate++ )
                        {
                            if ( Node.BoarineRegent.BoarinePriority != candidate )
                                continue;
                            if ( this.BPCostChangesWithBoarinePriority[candidate] == 0 )
                                continue;
                            cost *= this.BPCostChangesWithBoarinePriority[candidate];
                        }
                    }
                }
                break;
        }

        return Mathf.RoundToInt( cost );
    }

    /// <summary>
    /// The race used in the multipliers is the client when one is set that is not the owner;
    /// otherwise it is RaceToAnger. For example, passing the owner as the client falls back to
    /// RaceToAnger.
    /// </summary>
    public int GetCostInVotingProxies( MetaMapNode Node, RaceType ClientRace, RaceType RaceToAnger )
    {
        RaceType otherRace;
        if ( ClientRace > RaceType.None && ClientRace != Node.Owner.Type )
            otherRace = ClientRace;
        else
            otherRace = RaceToAnger;
        float cost = this.CostInVotingProxies;
        switch (this.Type)
        {
            // Both attack-related cases keep at least 5 proxies; the trade and tariff cases below
            // keep at least 1.
            case ContractType.Peltian_AttackAnotherRace:
                cost *= Node.Owner.State.GetHappyMultiplierAgainstRace( otherRace );
                if (cost < 5)
                    cost = 5;
                break;
            case ContractType.Peltian_StopAttacking:
                cost *= Node.Owner.State.GetMadMultiplierAgainstRace( otherRace );
                if ( cost < 5 )
                    cost = 5;
                break;
            case ContractType.Peltian_BrokerTradeRoute:
                cost *= Node.Owner.State.GetMadMultiplierAgainstRace( otherRace );
                if ( cost < 1 )
                    cost = 1;
                break;
            case ContractType.Peltian_ShareTechWithOtherRace:
                cost *= Node.Owner.State.GetMadMultiplierAgainstRace( otherRace );
                if ( cost < 1 )
                    cost = 1;
                break;
            case ContractType.Peltian_BreakOffTradeRoute:
                cost *= Node.Owner.State.GetHappyMultiplierAgainstRace( otherRace );
                if ( cost < 1 )
                    cost = 1;
                break;
            case ContractType.Peltian_ImposeTariffAgainstPlanet:
                cost *= Node.Owner.State.GetHappyMultiplierAgainstRace( otherRace );
                if ( cost < 1 )
                    cost = 1;
                break;
            case ContractType.Peltian_EliminateTariffAgainstPlanet:
                cost *= Node.Owner.State.GetMadMultiplierAgainstRace( otherRace );
                if ( cost < 1 )
                    cost = 1;
                break;
            // Halves the base, scales by the combined demonstrator and insurgent stockpile, then
            // by the owner's influence multiplier. There is no floor here, so an empty stockpile
            // costs 0 proxies.
            case ContractType.Peltian_PacifyAFADemonstrators:
                cost /= 2f;
                cost *= Node.Stockpile[StockpileItemType.AntiFederationDemonstrators] + Node.Stockpile[StockpileItemType.AntiFederationInsurgents];
                cost *= Node.Owner.State.GetInfluenceMultiplier();
                break;
            default:
                break;
        }

        // Rounds up, so 4.1 becomes 5 and any fractional cost takes one more proxy.
        return Mathf.CeilToInt( cost );
    }




    private static List<AbilityUseResultType> tempStatic_WhyThisIsInvalidList = new List<AbilityUseResultType>();
    /// <summary>
    /// Returns true as soon as any reason is one that should hide the contract entirely; reasons
    /// that do not hide it are ignored. When VERBOSE is set, the result is logged together with the
    /// node name.
    /// </summary>
    public bool CheckForBlockingReasons(MetaMapNode Node, bool IsForAddingToContractsWindow)
    {
        bool VERBOSE = false;

        List<AbilityUseResultType> reasons
            = this.CheckForInvalidatingReasons( Node, IsForAddingToContractsWindow );

        for (int i = 0; i < reasons.Count; i++)
        {
            if (this.GetShouldInvalidatingReasonPreventDisplayAtAll(reasons[i]))
            {
                if (VERBOSE)
                    ZenmevelDebugging.ZenmevelDebugLog("Contract " + this.Type + " blocked on " + Node.Name + " because " + reasons[i].ToString(), Verbosity.Displayed);
                return true;
            }
        }

        if ( VERBOSE )
            ZenmevelDebugging.ZenmevelDebugLog("Contract " + this.Type + " not blocked on " + Node.Name, Verbosity.Displayed);

        return false;
    }

    private static List<AbilityUseResultType> tempStatic_GetIsSelectionValidForExecution = new List<AbilityUseResultType>();
    /// <summary>
    /// Runs the same test on a list the caller has already gathered, without logging. An empty list
    /// returns false.
    /// </summary>
    public bool CheckForBlockingReasons(List<AbilityUseResultType> invalidatingReasons)
    {
        for (int i = 0; i < invalidatingReasons.Count; i++)
        {
            if (this.GetShouldInvalidatingReasonPreventDisplayAtAll(invalidatingReasons[i]))
            {
                return true;
            }
        }
        return false;
    }
}
