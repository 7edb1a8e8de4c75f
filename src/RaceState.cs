/*
 * Holds the running simulation state of one AI race and drives its monthly and per-step behaviour
 * against the shared World.Instance. Nearly every count, population, stockpile and power figure is
 * recomputed by scanning World.Instance.AllMetaMapNodes and filtering by owner, so results always
 * reflect the map as it stands at the moment of the call. DoRaceMonthLogic runs the current
 * actions, the spacefaring war, truce and status logic, then ChooseActions, attitude drift and
 * research, while DoRaceStepLogic advances actions between months and settles the naval priority.
 * Attitude and influence are never stored as totals: they are sums of per-factor counters in
 * AttitudeFactors and InfluenceFactors, signed by each factor's IsNegative flag and clamped on
 * every read. Several methods share private static scratch collections, so a list returned from
 * one of them is only valid until the next call of that method on any race.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instances come only from Create, which rolls the randomized traits. Most paths that add actions
/// keep CurrentActions at two or fewer by checking its Count before adding or by ending the oldest
/// entry first.
/// </summary>
public class RaceState {
  ///Note: It's very important that if you add or remove a field to this list, you also add or remove serialization or deserialization of that.

  #region OneOffFields
  public readonly RaceTypeData TypeData;

  // whether or not we are '1.4 spacefaring'
  // (the reason we track this here rather than deferring to a calculation on the fly, is because
  // otherwise upgrading fields on the RaceTypeData would change whether we are spacefaring,
  // which is far too random)
  public bool IsSpacefaring = false;


  /// <summary>
  /// Backing field for CurrentState, so that the setter can react to transitions.
  /// </summary>
  private RaceStatus _currentState = RaceStatus.Growing;
  public RaceStatus CurrentState {
    get { 
      return _currentState; 
    }
    set {
      // The bleat fires only on the transition into InternalWar. The spacefaring month logic
      // reassigns InternalWar every month while a forcing condition holds, and this test keeps
      // that from bleating again each time.
      if (_currentState != RaceStatus.InternalWar && value == RaceStatus.InternalWar) {
        // TypeData must already be set, which the private constructor guarantees before any state
        // change can happen.
        RacialBleat bleat = RacialBleat.Create(BleatType.InternalWarStarts, TypeData.Type, null);
        World.Instance.AddNewBleat(bleat);
      }
      _currentState = value;
    }
  }
  public int NumberOfGroundCombatKills = 0;
  public int NumberOfGroundCombatDeaths = 0;

  /// <summary>
  /// None means no alliance. Comparisons between two races' alliances throughout the file check for
  /// None first, so two unaligned races are never treated as allies.
  /// </summary>
  public AllianceType CurrentAlliance = AllianceType.None;



  /// <summary>
  /// A value from 0 to 5 that determines how good this race is at science, and therefore how fast it proceeds down the tech tree.
  /// We use a float for more precise adjustments, such as a tech boost; the 0 to 5 value is a result, not a starting point.
  /// Normally this value is rolled between RaceTypeData.MinTechnicalProwess and MaxTechnicalProwess at game start, but it can fluctuate due to events
  /// </summary>
  public float TechnicalProwess = 0;


  /// <summary>
  /// This is a cheating-AI variable on the AI part; it prevents the player from being overwhelmed with raids
  /// and represents an unwillingness to raid easy targets for fear of being attacked by other races
  /// </summary>
  public int ForcedIntoTruceForXMonths = 0;
  /// <summary>
  /// This is a cheating-AI variable on the AI part; it represents such a risk of the opponent winning that
  /// they do not wish to perform any aggressions
  /// </summary>
  public int ForcedIntoUneasyTruceForXMonths = 0;
  /// <summary>
  /// Counts down by one in each spacefaring month and stops at zero.
  /// </summary>
  public int SuppressRaidBehaviorForXMonths = 0;


  /// <summary>
  /// Fractional accumulator filled by other races' negative ShiftInfluence calls; each time it
  /// reaches its threshold, the threshold is subtracted and this race shifts its own influence by
  /// one point.
  /// </summary>
  public float InfluenceLostWithRacesIDislike = 0f;
  /// <summary>
  /// Same accumulator pattern as the one above, but filled when a race this race likes loses
  /// influence.
  /// </summary>
  public float InfluenceLostWithRacesILike = 0f;


  public int CurrentHomeworldID = 0;

  /// <summary>
  /// This is reset whenever the player chooses to edict this race into submission, and not when a planet changes hands 
  /// due to regular game mechanics.
  /// Interestingly, this therefore gives a "second chance" to this race to be ruled by the player, at increasingly higher
  /// BP costs.  That is intentional, to allow the player to still play if the first time was a disaster (e.g. they've 
  /// found they actually like the race they are now ruling)
  /// </summary>
  public int NumberOfTimesLostAPlanet = 0;

  /// <summary>
  /// Paid down each spacefaring month by a third of positive Influence, rounded up and never below
  /// zero; zero or negative Influence leaves it untouched.
  /// </summary>
  public int BPCostFromPriorMeddling = 0;

  /// <summary>
  /// Just Boarine right now
  /// </summary>
  public float RageMomentum = 0f;

  /// <summary>
  /// When it's the player's turn, this should be calculated; it changes immediately to false
  /// whenever the player changes to another race's politics screen.  The idea is to encourage
  /// players to check the screen before they end the month, and to be notified if the race has chosen new
  /// political issues based on the proportional power blocks.
  /// </summary>
  public bool HasPlayerOpenedPoliticsScreenForThisRace = false;


  /// <summary>
  /// Read by ReevaluateAllShipPriorities once this race has no planets, to aim all its raids at the
  /// planets of this race.
  /// </summary>
  public RaceType RaceThatTookOurLastPlanet = RaceType.None;


  /// <summary>
  /// Rolled once in Create; a Growing race switches to this status when its population reaches the
  /// equilibrium population.
  /// </summary>
  public RaceStatus EqulibriumConsequenceState = RaceStatus.StayingAtEquilibrium;


  /// <summary>
  /// The first value is 1 in order to make code happy that loads a game without this saved
  /// </summary>
  public int FleetTechLevel = 1;


  /// <summary>
  /// Hard cap checked by GetMayBuildMoreArmadas; rolled once in Create between the race's minimum
  /// and maximum.
  /// </summary>
  public int MaxArmadas = 0;


  /// <summary>
  /// Grows by one each spacefaring month while this race has no alliance and Influence above 10,
  /// and resets to zero otherwise; past 60 it costs influence every month.
  /// </summary>
  public int MonthsSinceContractLastDoneForUs = 0;


  /// <summary>
  /// Grows by SpyDroneProductionMultiplier each spacefaring month while the race has planets, is
  /// capped at 24, and only returns to zero when a probe is actually sent.
  /// </summary>
  public float ProgressTowardsNextSpyProbe = 0;


  /// <summary>
  /// Rolled once in Create; GetEffectiveTechnologyPreference can override it month by month without
  /// changing it.
  /// </summary>
  public TechnologyPriorityType BaseTechnologyPreference = TechnologyPriorityType.None;
  /// <summary>
  /// None, or a tech that has since been researched by other means, makes the next research month
  /// pick a fresh target.
  /// </summary>
  public TechType TechnologyCurrentlyBeingResearched = TechType.None;
  /// <summary>
  /// Progress is in the same units as the science multiplier and resets to zero when the tech
  /// completes, discarding any surplus.
  /// </summary>
  public float ProgressTowardsCurrentTechnology = 0f;
  #endregion


  #region Collections
  /// <summary>
  /// Raw per-factor counters; ShiftInfluence adds positive amounts, and the Influence property
  /// turns them into a signed, clamped total.
  /// </summary>
  public readonly ZenmevelEnumIndexedArray_InfluenceFactorType<int> InfluenceFactors = new ZenmevelEnumIndexedArray_InfluenceFactorType<int>(InfluenceFactorType.Length);
  /// <summary>
  /// Actions being carried out now. The queries below treat attack actions with a TargetNode as
  /// wars, so removing one here can end a war.
  /// </summary>
  public readonly List<RaceAction> CurrentActions = new List<RaceAction>();
  /// <summary>
  /// Outer index is the other race; inner arrays are created lazily by ShiftAttitude, and a null
  /// inner array reads as attitude 0.
  /// </summary>
  public readonly ZenmevelEnumIndexedArray_RaceType<ZenmevelEnumIndexedArray_AttitudeFactorType<int>> AttitudeFactors = new ZenmevelEnumIndexedArray_RaceType<ZenmevelEnumIndexedArray_AttitudeFactorType<int>>(RaceType.Length);

  /// <summary>
  /// Stays PreAgitated until DoRaceStepLogic sees this race warlike or under attack, then is picked
  /// randomly once and kept.
  /// </summary>
  public NavyPriorityType CurrentNavalPriority = NavyPriorityType.PreAgitated;
  /// <summary>
  /// History only: filled by PassiveLogAction and by actions that finish in DoRaceStepLogic.
  /// </summary>
  public readonly List<RaceAction> PastActions = new List<RaceAction>();
  /// <summary>
  /// A null entry means this race has not unlocked that ship type; UnlockShipType and
  /// UnlockShipTypeByStealing fill entries and never clear them.
  /// </summary>
  public readonly ZenmevelEnumIndexedArray_ShipType<ShipDesign> Designs = new ZenmevelEnumIndexedArray_ShipType<ShipDesign>(ShipType.Length);
  
  /// <summary>
  /// UnlockTech guards against duplicates, so each tech appears at most once when added that way.
  /// </summary>
  public readonly List<TechType> ResearchedTechs = new List<TechType>(); //If you alter this, be sure to SymmetricListsHandler.cs

  /// <summary>
  /// Used by Skylaxians only: CheckForPoliticalChanges tops the list up to 40 blocks and
  /// DoSkylaxianElection trims it to 26.
  /// </summary>
  public readonly List<ZenmevelEnumIndexedArray_PoliticalIssueType<bool>> PolitcalPowerBlockPositions = new List<ZenmevelEnumIndexedArray_PoliticalIssueType<bool>>();

  /// <summary>
  /// Every name handed out by GenerateNewName; the retry loops there test against it to avoid
  /// repeats.
  /// </summary>
  public List<string> PreviouslyGeneratedNames = new List<string>();

  /// <summary>
  /// Skylaxian next numeral per base name; the first use of a base name seeds it randomly.
  /// </summary>
  public ZenmevelSparseLookup<string, int> CurrentSuffixIntegerByName = ZenmevelSparseLookup<string, int>.Create();
  /// <summary>
  /// Boarine running number shared by all names, starting at 3000 and raised by a random step after
  /// each name.
  /// </summary>
  public int CurrentSuffixItntegerForAllNames = 3000;

  /// <summary>
  /// Each modifier loses one RemainingMonths per spacefaring month and is removed when it reaches
  /// zero.
  /// </summary>
  public readonly List<MetagameModifier> Modifiers = new List<MetagameModifier>();

  /// <summary>
  /// Static scratch buffers shared by every RaceState; each method clears its own buffer at the
  /// start, so results must be used before the next call of the same method.
  /// </summary>
  private static readonly List<int> tempStatic_ChooseActionsTargets = new List<int>();
  private static readonly ZenmevelRandomDrawBag<RaceActionType> tempStatic_ChooseActions = ZenmevelRandomDrawBag<RaceActionType>.Create();
  /// <summary>
  /// GetTechsICouldStealFrom returns this list itself rather than a copy, so callers must not keep
  /// the reference across calls.
  /// </summary>
  private static readonly List<TechType> tempStatic_GetTechsICouldStealFrom = new List<TechType>();
  private static readonly List<PlanetRawResourceType> tempStatic_ResourceBleats = new List<PlanetRawResourceType>();
  /// <summary>
  /// Per-priority tallies reused by ReevaluateAllShipPriorities; both arrays are zeroed at the
  /// start of every call.
  /// </summary>
  private static readonly ZenmevelEnumIndexedArray_ShipPriorityType<int> tempStatic_ReevaluateAllShipPriorities_Current = new ZenmevelEnumIndexedArray_ShipPriorityType<int>(ShipPriorityType.Length);
  private static readonly ZenmevelEnumIndexedArray_ShipPriorityType<int> tempStatic_ReevaluateAllShipPriorities_Desired = new ZenmevelEnumIndexedArray_ShipPriorityType<int>(ShipPriorityType.Length);
  private static readonly List<int> tempStatic_priorityRaidingTargetIDs = new List<int>();
  private static readonly List<TechType> tempStatic_GetRandomResearchableTechs = new List<TechType>();
  #endregion

  #region BoilerplateSerializationDeserialization
  private RaceState(RaceTypeData RaceTypeData) {
    this.TypeData = RaceTypeData;
  }

  /// <summary>
  /// Draws from Configuration.PermanentRandom in a fixed order: equilibrium roll, technology
  /// preference, prowess, then armada cap. Reordering the draws changes every value rolled for a
  /// given seed.
  /// </summary>
  public static RaceState Create(RaceTypeData RaceTypeData) {
    RaceState race = new RaceState(RaceTypeData);

    // randomize equilibrium behavior; needs to be first to avoid changing over time
    int equilibriumRoll = Configuration.PermanentRandom.Next(0, 100);
    // The two chances act as cumulative bands of a 0 to 99 roll. With ChanceToStayAtEquilibrium 50
    // and ChanceToInternalWar 20: rolls 0 to 49 stay, 50 to 69 give InternalWar, and 70 upward
    // give Warlike.
    if (equilibriumRoll < RaceTypeData.ChanceToStayAtEquilibrium) {
      race.EqulibriumConsequenceState = RaceStatus.StayingAtEquilibrium;
    } else if (equilibriumRoll < RaceTypeData.ChanceToStayAtEquilibrium + RaceTypeData.ChanceToInternalWar) {
      race.EqulibriumConsequenceState = RaceStatus.InternalWar;
    } else {
      race.EqulibriumConsequenceState = RaceStatus.Warlike;
    }
    // The roll is cast straight into the enum, so the enum's first ten values are the possible
    // preferences.
    race.BaseTechnologyPreference = (TechnologyPriorityType)Configuration.PermanentRandom.Next(0, 10);
    
    race.TechnicalProwess = Configuration.PermanentRandom.NextFloat(RaceTypeData.MinTechnicalProwess, RaceTypeData.MaxTechnicalProwess);

    race.MaxArmadas = Configuration.PermanentRandom.Next(RaceTypeData.MinimumMaxArmadas, RaceTypeData.MaximumMaxArmadas);
    return race;
  }
  public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork) {
    /// Note: It's very important that if you add or remove a field to this list, you also add or remove deserialization 
    /// of that in the Deserialization method directly below.
  }
  public static RaceState DeserializeFrom(ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion) {
    return null;
  }
  #endregion



  #region Queries/Actions

  /// <summary>
  /// Picks the research focus for this month. A PiteousPlight action with unresearched
  /// PopulationGrowth techs wins first; then, if any other race scores 100 or more as scary to us,
  /// the first military group with unresearched techs wins; otherwise the rolled base preference
  /// applies.
  /// </summary>
  public TechnologyPriorityType GetEffectiveTechnologyPreference() {
    if (GetHasCurrentActionOfType(RaceActionType.PiteousPlight) && GetIsMissingAnyTechsOfPriorityType(TechnologyPriorityType.PopulationGrowth)) {
      return TechnologyPriorityType.PopulationGrowth;
    }

    {
      // Races are visited in World.Instance.Races order, and only the first one that scores 100 or
      // more is ever examined.
      RaceState loopState;
      for (int index = 0; index < World.Instance.Races.Count; index++) {
        loopState = World.Instance.Races[index];
        if (loopState.TypeData.Type == this.TypeData.Type)
          continue;
        // GetScarinessScore is called on the other race with us as the viewer, so this asks how
        // frightening loopState looks to us.
        if (loopState.GetScarinessScore(this) >= 100) {
          if (GetIsMissingAnyTechsOfPriorityType(TechnologyPriorityType.SpaceMilitaryPower)) {
            return TechnologyPriorityType.SpaceMilitaryPower;
          }
          if (GetIsMissingAnyTechsOfPriorityType(TechnologyPriorityType.SpaceMilitarySpeed)) {
            return TechnologyPriorityType.SpaceMilitarySpeed;
          }
          if (GetIsMissingAnyTechsOfPriorityType(TechnologyPriorityType.GroundMilitary)) {
            return TechnologyPriorityType.GroundMilitary;
          }
          // Once every military group is fully researched, later scary races cannot change the
          // result, so the scan stops and the base preference is used.
          break;
        }
      }
    }


    return this.BaseTechnologyPreference;
  }

  public bool GetIsMissingAnyTechsOfPriorityType(TechnologyPriorityType PriorityGroup) {
    // Scans every tech from SolettaArray up to Length and returns true at the first one in the
    // group that is not researched; a group with no techs, or one fully researched, gives false.
    for (TechType techType = TechType.SolettaArray; techType < TechType.Length; techType++) {
      if (techType.GetData().PriorityGroup != PriorityGroup)
        continue;
      if (!this.ResearchedTechs.Contains(techType))
        return true;
    }
    return false;
  }

  #region CheckingActions

  /// <summary>
  /// NOTE: This does not include monthly pacification actions, so ones not relevant to the evucks
  /// </summary>
  public bool GetHasCurrentActionOfType(RaceActionType Type) {
    // Linear scan of the current actions, returning at the first match of the type.
    for (int i = 0; i < this.CurrentActions.Count; i++) {
      if (CurrentActions[i].TypeData.Type == Type)
        return true;
    }
    return false;
  }

  /// <summary>
  /// NOTE: This does not include monthly pacification actions, so ones not relevant to the evucks
  /// </summary>
  public bool GetHasCurrentActionOfType(RaceActionType Type, MetaMapNode Target) {
    // Both the action type and the target must match; Target is compared by reference, so two
    // distinct node objects never match.
    for (int i = 0; i < this.CurrentActions.Count; i++) {
      RaceAction action = CurrentActions[i];
      if (action.TypeData.Type != Type)
        continue;
      if (action.TargetNode != Target)
        continue;
      return true;
    }
    return false;
  }




  /// <summary>
  /// Checks to see if a particular planet type exists on any of our major planets.
  /// </summary>
  public bool GetHasPlanetOfType(PlanetType Type) {
    // Only zoned major planets owned by this race count; a node without PlanetTypeData is skipped
    // instead of matching.
    for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
      MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
      if (!Node.TypeData.IsMajorDockableNode) continue; //ignore outposts.  Note that I inverted this if statement by putting a continue in, just so that it's a little clearer what's going on
      if (Node.Owner.Type != this.TypeData.Type) continue;
      //By the time we get to here, we're looking at a major planet of ours.
      if (Node.PlanetTypeData != null && Node.PlanetTypeData.Type == Type)
        //NOTE: PlanetType without a value means un-zoned, nine times out of ten we do want to look at the zoned result
        //which is what we're checking here
      {
        return true;
      }
    }
    return false;
  }


  /// <summary>
  /// Returns null when this race owns no major planet. Compatibility is recomputed for the current
  /// best on every comparison, and ties keep the earlier node in map order because the test is
  /// strictly greater.
  /// </summary>
  public MetaMapNode GetMostCompatibleOwnedPlanet() {
    MetaMapNode ToReturn = null;
    for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
      MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
      if (!Node.TypeData.IsMajorDockableNode) continue; //ignore outposts.  Note that I inverted this if statement by putting a continue in, just so that it's a little clearer what's going on
      if (Node.Owner.Type != this.TypeData.Type) continue;
      //By the time we get to here, we're looking at a major planet of ours.
      if (ToReturn == null || GetCompatibilityFor(Node) > GetCompatibilityFor(ToReturn)) {
        ToReturn = Node;
      }
    }
    return ToReturn;
  }

  /// <summary>
  /// Counts major dockable nodes owned by this race; zero is how ChooseActions and DoRaceMonthLogic
  /// recognise a dead race.
  /// </summary>
  public int GetNumberOfOwnedPlanets() {
    int Counter = 0;
    for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
      MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
      if (!Node.TypeData.IsMajorDockableNode) continue; //ignore outposts.  Note that I inverted this if statement by putting a continue in, just so that it's a little clearer what's going on
      if (Node.Owner.Type != this.TypeData.Type) continue;
      Counter++;
    }
    return Counter;
  }

  /// <summary>
  /// Counts dockable nodes that are neither markets nor major planets. Player-owned outposts are
  /// counted before the owner check.
  /// </summary>
  public int GetNumberOfOwnedOutposts() {
    int Counter = 0;
    for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
      MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
      if (!Node.TypeData.IsDockableNode) continue;
      if (Node.TypeData.IsMarketDockable) continue; //ignore markets
      if (Node.TypeData.IsMajorDockableNode) continue;
      if (Node.IsPlayerOwned) {
        Counter++;
      } else {
        // A race whose type is None only reaches here for non-player outposts, which it never
        // counts.
        if (this.TypeData.Type == RaceType.None) continue;
        if (Node.Owner.Type != this.TypeData.Type) continue;
        Counter++;
      }
    }
    return Counter;
  }
  /// <summary>
  /// Feeds the full compatibility through Mat.AdjustSeverityAround1Float with a factor of 4.
  /// </summary>
  public float GetQuarterCompatibilityFor(MetaMapNode Node) {
    return Mat.AdjustSeverityAround1Float(GetCompatibilityFor(Node), 4f);
  }
  /// <summary>
  /// Returns values above or below 1, mostly
  /// </summary>
  public float GetCompatibilityFor(MetaMapNode Node) {
    // Needs Node.PlanetTypeData to be non-null; an unzoned planet of type None reports 0
    // compatibility.
    if (Node.PlanetTypeData.Type == PlanetType.None)
      return 0f;
    // Starts from the race's table value for the planet type, then adds terraforming, environment
    // and building adjustments.
    float result = this.TypeData.Compatibility[Node.PlanetTypeData.Type];
    //Bioterraform
    NodeBuildingType bioterraformTower = World.Instance.GetTerraformingKitForRace(this.TypeData.Type);
    // Each of this race's terraforming-kit buildings on the node adds 0.1; three of them add 0.3.
    if (bioterraformTower != NodeBuildingType.None) {
      result += Node.Buildings[bioterraformTower] * 0.1f;
    }

    //Environmental RCI impacts
    if (Node.GetRCIValue(RCIBarType.Environmental) > 50) {
      // Environment above 50 adds a tenth of the excess: at 80 the result gains 3.0. Values from 0
      // to 50 change nothing.
      result += (Node.GetRCIValue(RCIBarType.Environmental) - 50f) / 10f;
    } else if (Node.GetRCIValue(RCIBarType.Environmental) < 0) {
      // Negative environment scales the result down proportionally, with a floor of 0.1: at -40 a
      // compatibility of 1.5 becomes 0.9.
      result *= (100f + Node.GetRCIValue(RCIBarType.Environmental)) / 100f;
      if (result < 0.1f)
        result = 0.1f;
    }

    // For every compatibility-adjusting building type present, races that dislike the base planet
    // type gain 0.2 per building, and others lose 0.1 per building.
    for (NodeBuildingType type = NodeBuildingType.SolarShield; type < NodeBuildingType.Length; type++) {
      if (Node.Buildings[type] > 0) {
        if (!type.GetData().IsCompatibilityAdjuster)
          continue;

        // The test reads the race's table value, not the running result, so terraforming and
        // environment bonuses do not flip which branch applies.
        if (this.TypeData.Compatibility[Node.PlanetTypeData.Type] < 1) {
          result += Node.Buildings[type] * 0.2f;
        } else {
          result -= Node.Buildings[type] * 0.1f;
        }
      }
    }


    return result;
  }

  /// <summary>
  /// Sums GetTotalPopulation over owned major planets, passing IncludeRacialMinorities through
  /// unchanged.
  /// </summary>
  public int GetSystemWideTotalPopulation(bool IncludeRacialMinorities) {
    int Count = 0;
    for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
      MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
      if (!Node.TypeData.IsMajorDockableNode) continue; //ignore outposts.
      if (Node.Owner.Type != this.TypeData.Type) continue;
      Count += Node.GetTotalPopulation(IncludeRacialMinorities);
    }
    return Count;
  }
  public int GetSystemWideTotalAdultPopulation() {
    int Count = 0;
    for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
      MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
      if (!Node.TypeData.IsMajorDockableNode) continue; //ignore outposts.
      if (Node.Owner.Type != this.TypeData.Type) continue;
      Count += Node.GetTotalAdultPopulation();
    }
    return Count;
  }

  /// <summary>
  /// Sum of each owned major planet's equilibrium population; the Growing and equilibrium status
  /// checks compare against this total.
  /// </summary>
  public int GetSystemWideEquilibriumPopulation() {
    int Count = 0;
    for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
      MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
      if (!Node.TypeData.IsMajorDockableNode) continue; //ignore outposts.  Note that I inverted this if statement by putting a continue in, just so that it's a little clearer what's going on
      if (Node.Owner.Type != this.TypeData.Type) continue;
      Count += Node.GetEquilibriumPopulation();
    }
    return Count;
  }


  /// <summary>
  /// Ends every current action of the given type through EndAction, so never-stop rules and
  /// war-ended notifications apply as usual.
  /// </summary>
  public void RemoveAllActionsOfType(RaceActionType ActionType, bool ShouldCheckForLog) {
    for (int i = 0; i < this.CurrentActions.Count; i++) {
      if (CurrentActions[i].TypeData.Type == ActionType) {
        // Decrementing i keeps the scan on the same slot, so the action that shifts into a removed
        // entry's place is still checked.
        this.EndAction(i--, ShouldCheckForLog);
      }
    }
  }
  #endregion

  #region Population

  /// <summary>
  /// Sums every profession slot of every owned major planet, walking indices cast to
  /// ProfessionType.
  /// </summary>
  public int GetTotalPopulationOfAllProfessions() {
    int result = 0;
    for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
      MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
      if (!Node.TypeData.IsMajorDockableNode) continue; //ignore outposts.  Note that I inverted this if statement by putting a continue in, just so that it's a little clearer what's going on
      if (Node.Owner.Type != this.TypeData.Type) continue;
      for (int j = 0; j < Node.Population.Length; j++) {
        result += Node.Population[(ProfessionType)j];
      }
    }
    return result;
  }

  /// <summary>
  /// Ground strength is the total ground soldier count times GetGroundCombatMultiplier, rounded up:
  /// 12 soldiers at 1.3 give 15.6, returned as 16.
  /// </summary>
  public int GetEffectiveGroundPower() {
    int BaseSoldierPower = GetTotalPopulationOfProfession(ProfessionType.GroundSoldiers);
    // With no soldiers the multiplier is never computed and the result is exactly 0.
    if (BaseSoldierPower <= 0) return 0;
    float result = BaseSoldierPower * GetGroundCombatMultiplier();
    return Mathf.CeilToInt(result);
  }
  /// <summary>
  /// Starts from the race's base multiplier, multiplies in each researched tech's multiplier, then
  /// (1 + RageMomentum), then 0.9 per active penalty modifier. Base 1.0, one tech at 1.2, rage 0.1
  /// and two penalties give 1.2 x 1.1 x 0.81, about 1.069.
  /// </summary>
  public float GetGroundCombatMultiplier() {
    float ToReturn = this.TypeData.BaseGroundCombatMulitplier;
    for (int i = 0; i < this.ResearchedTechs.Count; i++) {
      TechType Type = this.ResearchedTechs[i];
      // Techs with a neutral multiplier of exactly 1 are skipped.
      if (Type.GetData().GroundCombatMultiplier == 1f) continue;
      ToReturn *= Type.GetData().GroundCombatMultiplier;
    }
    if (this.RageMomentum != 0)
      ToReturn = ToReturn * (1f + this.RageMomentum);

    int counter = GetCountOfActiveModifiersOfType(MetagameModifierType.GroundSoldierEffectiveness_Penalty_10);
    for (int index = 0; index < counter; index++)
      ToReturn = ToReturn * 0.9f;

    // A non-positive result is replaced by 0.1, so callers can rely on a positive multiplier.
    if (ToReturn <= 0) ToReturn = 0.1f;
    return ToReturn;
  }
  /// <summary>
  /// Sums one profession over owned major planets; outposts never count.
  /// </summary>
  public int GetTotalPopulationOfProfession(ProfessionType Profession) {
    int Count = 0;
    for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
      MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
      if (!Node.TypeData.IsMajorDockableNode) continue; //ignore outposts.  Note that I inverted this if statement by putting a continue in, just so that it's a little clearer what's going on
      if (Node.Owner.Type != this.TypeData.Type) continue;
      Count += Node.Population[Profession];
    }
    return Count;
  }
  #endregion

  #region Stockpile
  /// <summary>
  /// Float total of one stockpile item across owned major planets.
  /// </summary>
  public float GetTotalStockpileOfResource(StockpileItemType Resource) {
    float Count = 0;
    for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
      MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
      if (!Node.TypeData.IsMajorDockableNode) continue; //ignore outposts.  Note that I inverted this if statement by putting a continue in, just so that it's a little clearer what's going on
      if (Node.Owner.Type != this.TypeData.Type) continue;
      Count += Node.Stockpile[Resource];
    }
    return Count;
  }
  /// <summary>
  /// Returns the first owned major planet in map order holding a positive amount of the resource,
  /// or null; EndAction relies on the null case to learn that no uncolonized moons remain.
  /// </summary>
  public MetaMapNode GetPlanetWithResource(StockpileItemType Resource) {
    for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
      MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
      if (!Node.TypeData.IsMajorDockableNode) continue; //ignore outposts.  Note that I inverted this if statement by putting a continue in, just so that it's a little clearer what's going on
      if (Node.Owner.Type != this.TypeData.Type) continue;
      if (Node.Stockpile[Resource] <= 0) continue;
      return Node;
    }
    return null;
  }
  #endregion
  #endregion

  #region Decisionmaking

  /// <summary>
  /// Runs inside DoRaceMonthLogic, after the month's action logic. The checks go in priority order:
  /// an attack on a nearly empty planet, an attack on a far weaker race, Evuck specials, disease
  /// gathering, and finally weighted random regular actions. The first two return early once they
  /// commit.
  /// </summary>
  public void ChooseActions() {
    if (GetNumberOfOwnedPlanets() <= 0) {
      //dead race, so do nothing!
      this.CurrentActions.Clear();
      return;
    }
    #region AttackCriticallyWeakPlanet
    // Needs spacefaring, the race trait, a positive choice weight for AttackingPlanet and at least
    // 10 effective ground power.
    if (IsSpacefaring && TypeData.WillAttackCriticallyWeakPlanets && RaceActionType.AttackingPlanet.GetData().GetChoiceWeight(this) > 0 && GetEffectiveGroundPower() >= 10) {
      MetaMapNode ToSend = null;
      for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
        MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
        // Takes the first major planet in map order that we need not be friendly to and whose
        // total population, minorities included, is 5 or less. Planets whose owner type is None
        // are not treated as friendly.
        if (!Node.TypeData.IsMajorDockableNode) continue;
        if (this.GetMustBeFriendlyTowards(Node.Owner.Type)) continue;
        if (Node.GetTotalPopulation(true) > 5) continue;
        ToSend = Node;
        break;
      }
      if (ToSend != null) {
        // An existing attack on this exact node is kept; otherwise every current action is dropped
        // at once. Clear bypasses EndAction, so no never-stop protection and no end-of-action or
        // war-ended hooks apply to the dropped actions.
        if (!GetHasCurrentActionOfType(RaceActionType.AttackingPlanet, ToSend)) {
          //we are mighty and strong
          this.CurrentActions.Clear();
          RaceAction action = RaceAction.Create(this, RaceActionType.AttackingPlanet);
          action.TargetNode = ToSend;
          action.RelatedRaceType = action.TargetNode.Owner.Type;
          this.StartNewAction(action);
        }
        // Ship priorities are refreshed even when the attack already existed, so fleets keep
        // aiming at the target every month.
        ReevaluateAllShipPriorities();
        return; //Don't flail about with other attacks if we know we can get someone dead to rights.  Also, don't use the goodaction code, since this seems less variable
      }
    }
    #endregion
    #region AttackWeakerRace
    // Races in the FearEmpire alliance take this path even without the race trait.
    if (IsSpacefaring && (TypeData.WillAttackWhenMassivelyOutnumberingAnotherRace || CurrentAlliance == AllianceType.FearEmpire)) {
      if (RaceActionType.AttackingPlanet.GetData().GetChoiceWeight(this) > 0) {
        // A target qualifies only if its effective armada power is at most an eighth of ours: with
        // 400 power, a race at 50 qualifies and one at 51 does not.
        int myPowerThreshold = GetTotalEffectiveArmadaPower() / 8;
        RaceState BestTargetOfOpportunity = null;
        int BestTargetPower = 0;
        World.Instance.DoForRacesMeeting(null, delegate (RaceState race) {
          if (race == this)
            return;

          if (race.GetNumberOfOwnedPlanets() <= 0)
            return;
          if (this.GetMustBeFriendlyTowards(race.TypeData.Type))
            return;

          int theirPowerThreshold = race.GetTotalEffectiveArmadaPower();
          if (myPowerThreshold < theirPowerThreshold)
            return;
          // Keeps the weakest qualifying race; on a tie the first one visited stays.
          if (BestTargetOfOpportunity != null && BestTargetPower <= theirPowerThreshold)
            return;

          BestTargetOfOpportunity = race;
          BestTargetPower = theirPowerThreshold;
        }
        );

        if (BestTargetOfOpportunity != null) {
          // The target planet is the one the victim itself finds most compatible, since the call
          // runs on the victim's state.
          MetaMapNode ToSend = BestTargetOfOpportunity.GetMostCompatibleOwnedPlanet();
          if (ToSend != null) {
            if (!GetHasCurrentActionOfType(RaceActionType.AttackingPlanet, ToSend)) {
              //we are mighty and strong
              this.CurrentActions.Clear();
              RaceAction action = RaceAction.Create(this, RaceActionType.AttackingPlanet);
              action.TargetNode = ToSend;
              action.RelatedRaceType = action.TargetNode.Owner.Type;
              this.StartNewAction(action);
            }
            ReevaluateAllShipPriorities();
            return; //Don't flail about with other attacks if we know we can get someone dead to rights.  Also, don't use the goodaction code, since this seems less variable
          }
        }
      }
    }
    #endregion
    #region Evuck Actions
    // Only races listed in the action's RequiresRace can infect, and only when fewer than two
    // actions run and no infection is already under way.
    RaceActionTypeData RaceActionTypeData_EvuckInfectEnemyPlanet = RaceActionType.EvuckInfectEnemyPlanet.GetData();
    if (RaceActionTypeData_EvuckInfectEnemyPlanet.RequiresRace.Contains(this.TypeData.Type) && this.CurrentActions.Count < 2 && !GetHasCurrentActionOfType(RaceActionTypeData_EvuckInfectEnemyPlanet.Type)) {
      tempStatic_ChooseActionsTargets.Clear();
      World.Instance.DoForRacesMeeting(null, delegate (RaceState race) {
        if (race == this)
          return;
        // Only races we dislike at -75 or lower are considered.
        int Attitude = GetAttitude(race.TypeData.Type);
        if (Attitude > -75)
          return;
        // The chance in percent is 5 + (Attitude + 75) / -5 with integer division: -75 gives 5,
        // -77 still gives 5, -80 gives 6, and -100 gives 10.
        if (Configuration.PermanentRandom.Next(0, 100) >= 5 + ((Attitude + 75) / -5))
          return;
        // Every diseasable planet of every race that passes its roll goes into one pool, and a
        // single planet is then drawn uniformly from it.
        race.DoForPlanets(delegate (MetaMapNode node) {
          if (node.GetEligibleDiseases(false).Count <= 0)
            return;
          tempStatic_ChooseActionsTargets.Add(node.PrimaryKeyID);
        });
      }
      );
      if (tempStatic_ChooseActionsTargets.Count > 0) {
        // The candidate list stores node IDs, which are looked up again here.
        MetaMapNode node = World.Instance.FindMetaMapNodeByID(tempStatic_ChooseActionsTargets[Configuration.PermanentRandom.Next(0, tempStatic_ChooseActionsTargets.Count)]);
        RaceAction RaceAction = RaceAction.Create(this, RaceActionTypeData_EvuckInfectEnemyPlanet.Type);
        RaceAction.TargetNode = node;
        RaceAction.RelatedRaceType = RaceAction.TargetNode.Owner.Type;
        this.StartNewAction(RaceAction);
        // Start logic runs inside StartNewAction first, then the just-chosen logic, the same order
        // TryToAddNewAction uses.
        RaceAction.DoActionJustChosenLogic();
      }
    }
    // Spy probes target the living race from which the most techs could be stolen, requiring at
    // least 4.
    RaceActionTypeData RaceActionTypeData_EvuckTechnologySpyProbes = RaceActionType.EvuckTechnologySpyProbes.GetData();
    if (RaceActionTypeData_EvuckTechnologySpyProbes.RequiresRace.Contains(this.TypeData.Type) && this.CurrentActions.Count < 2 && !GetHasCurrentActionOfType(RaceActionTypeData_EvuckTechnologySpyProbes.Type)) {
      tempStatic_ChooseActionsTargets.Clear();
      int highestStealableTechsFoundYet = 0;
      World.Instance.DoForRacesMeeting(null, delegate (RaceState race) {
        if (race == this)
          return;
        if (!race.GetIsStillAlive())
          return;
        // Only the Count of the shared buffer is read, before the next call overwrites it.
        int TechsICouldStealFromThemCount = this.GetTechsICouldStealFrom(race).Count;
        // An equal count does not replace the current leader, so among equally rich races the
        // first visited wins.
        if (TechsICouldStealFromThemCount <= highestStealableTechsFoundYet)
          return;
        if (TechsICouldStealFromThemCount < 4)
          return;
        // A new leader discards the candidates gathered for earlier races, so only the leader's
        // planets remain in the pool.
        highestStealableTechsFoundYet = TechsICouldStealFromThemCount;
        tempStatic_ChooseActionsTargets.Clear();
        race.DoForPlanets(delegate (MetaMapNode node) {
          if (node.GetEligibleDiseases(false).Count <= 0)
            return;
          tempStatic_ChooseActionsTargets.Add(node.PrimaryKeyID);
        });
      }
      );
      if (tempStatic_ChooseActionsTargets.Count > 0) {
        MetaMapNode node = World.Instance.FindMetaMapNodeByID(tempStatic_ChooseActionsTargets[Configuration.PermanentRandom.Next(0, tempStatic_ChooseActionsTargets.Count)]);
        RaceAction RaceAction = RaceAction.Create(this, RaceActionTypeData_EvuckTechnologySpyProbes.Type);
        RaceAction.TargetNode = node;
        RaceAction.RelatedRaceType = RaceAction.TargetNode.Owner.Type;
        this.StartNewAction(RaceAction);
        RaceAction.DoActionJustChosenLogic();
      }
    }
    #endregion
    #region Robotic Find Disease
    // Robotic races use the terminal-log variant and all others the star-food-packet variant; both
    // go through the same disease check below.
    RaceActionTypeData RaceActionTypeData_GatherTerminalLogs = (TypeData.IsRobotic ? RaceActionType.AndorGatherTerminalLogs : RaceActionType.AndorGatherStarFoodPackets).GetData();

    if (this.CurrentActions.Count < 2 && !GetHasCurrentActionOfType(RaceActionTypeData_GatherTerminalLogs.Type)) {
      DiseaseType firstDiseaseFound = DiseaseType.None;
      int counter = 0;
      // Each diseased owned planet adds 25 to the percent chance.
      this.DoForPlanets(delegate (MetaMapNode planet) {
        if (planet.CurrentDisease == DiseaseType.None)
          return;
        // Each match overwrites the value, so it ends holding the disease of the last diseased
        // planet in map order.
        firstDiseaseFound = planet.CurrentDisease;
        counter += 25;
      });
      // Two diseased planets give a 50 percent chance; four or more make the counter 100 or
      // higher, so the action always starts.
      if (counter > 0 && Configuration.PermanentRandom.Next(0, 100) < counter) {
        RaceAction RaceAction = RaceAction.Create(this, RaceActionTypeData_GatherTerminalLogs.Type);
        RaceAction.RelatedDiseaseType = firstDiseaseFound;
        this.StartNewAction(RaceAction);
        RaceAction.DoActionJustChosenLogic();
      }
    }
    #endregion
    #region RegularActions
    // The draw bag is a shared static and is emptied before the candidates are rebuilt.
    tempStatic_ChooseActions.Clear();

    int BiggestPriorityTierFound = -999;
    // Adds every action type that may be picked randomly and has a positive weight for this race,
    // remembering the highest PriorityTier among them.
    for (RaceActionType Type = RaceActionType.BuildManufacturingOutpost; Type < RaceActionType.Length; Type++) {
      RaceActionTypeData RaceActionTypeData = Type.GetData();
      if (RaceActionTypeData.NeverPickRandomly) continue;
      int Weight = RaceActionTypeData.GetChoiceWeight(this);
      if (Weight <= 0) continue;
      if (BiggestPriorityTierFound < RaceActionTypeData.PriorityTier)
        BiggestPriorityTierFound = RaceActionTypeData.PriorityTier;
      tempStatic_ChooseActions.AddItem(Type, Weight);
    }
    // Removes every candidate below the top tier: with weighted actions in tiers 1 and 3, only the
    // tier 3 ones stay.
    for (RaceActionType Type = RaceActionType.BuildManufacturingOutpost; Type < RaceActionType.Length; Type++) {
      RaceActionTypeData RaceActionTypeData = Type.GetData();
      if (RaceActionTypeData.PriorityTier >= BiggestPriorityTierFound)
        continue;
      tempStatic_ChooseActions.RemoveAnyItemsMatching(Type);
    }
    // Types already running are removed, so a race never starts a second copy of an action through
    // this path.
    for (int i = 0; i < this.CurrentActions.Count; i++) {
      RaceAction ExistingAction = CurrentActions[i];
      tempStatic_ChooseActions.RemoveAnyItemsMatching(ExistingAction.TypeData.Type);
    }

    // Returning here leaves current actions untouched when there is nothing to replace them with.
    if (!tempStatic_ChooseActions.GetHasItems()) return;
    // Current actions below the top tier are ended to make room, except never-stop ones; i steps
    // back after each removal.
    for (int i = 0; i < this.CurrentActions.Count; i++) {
      RaceAction ExistingAction = CurrentActions[i];
      if (ExistingAction.TypeData.PriorityTier >= BiggestPriorityTierFound)
        continue;
      if (ExistingAction.TypeData.NeverStopsUnlessHasNoMoons || ExistingAction.TypeData.NeverStopsUnlessLosesAllRequiredPlanetTypes)
        continue;
      this.EndAction(i--, false);
    }

    // Fills up to two actions. Each drawn type is removed from the bag whether or not
    // TryToAddNewAction started it, so the loop always ends.
    while (CurrentActions.Count < 2 && tempStatic_ChooseActions.GetHasItems()) {
      RaceActionType ApplicantType = tempStatic_ChooseActions.PickRandomItemAndReplace(Configuration.PermanentRandom);
      RaceAction Applicant = RaceAction.Create(this, ApplicantType);
      TryToAddNewAction(Applicant, RaceType.None);
      //If it still fits, it will be added to the list and now be at the end of it
      tempStatic_ChooseActions.RemoveAnyItemsMatching(Applicant.TypeData.Type);
    }
    #endregion
  }

  #region BuildingActions
  /// <summary>
  /// Returns 0 once the race owns its maximum of this outpost type; otherwise 1 or a need-based
  /// value. Types other than the three handled throw.
  /// </summary>
  public int GetPriorityOfBuildingOutpostType(MetaMapNodeType OutpostType) {
    int CurrentCount = GetCurrentNumberOfOutpostType(OutpostType);
    int MaxOfThisType = GetMaxNumberOfOutpostType(OutpostType);
    if (CurrentCount >= MaxOfThisType)
      return 0;
    int DesiredCount = GetDesiredNumberOfOutpostType(OutpostType);

    switch (OutpostType) {
      case MetaMapNodeType.MilitaryOutpost:
        
        // Counts our major planets whose compatibility is below 1, the planets this race likes
        // least.
        int NumberOfConqueredForeignPMCs = World.Instance.GetCountOfNodesThatMeet( delegate(MetaMapNode Node) {
                                    if (Node.Owner != this.TypeData) return false; //not ours
                                    if (!Node.TypeData.IsMajorDockableNode) return false; //ignore outposts
                                    if (this.GetCompatibilityFor(Node) >= 1f) return false; //ignore planets we like

                                    return true;
                              });
        int Priority = 1;
        // Having fewer military outposts than such planets lifts the priority to 100; a larger
        // need-based value can still win. With 1 outpost, 2 such planets, 4 desired and a
        // multiplier of 20, the result is max(100, 60) = 100.
        if (CurrentCount < NumberOfConqueredForeignPMCs) {
          Priority = 100;
        }
        // Priority never drops below 1 here, so a military outpost stays a low but possible choice
        // below the maximum.
        if (CurrentCount < DesiredCount) {
          int RaceNeedBasedPriority = (DesiredCount - CurrentCount) * this.TypeData.DesiredMilitaryOutpostsMultiplier;
          if (RaceNeedBasedPriority > Priority)
            Priority = RaceNeedBasedPriority;
        }
        return Priority;
      // Science and manufacturing follow the same pattern: shortfall times the race multiplier, or
      // 1 when the desired count is met.
      case MetaMapNodeType.ScienceOutpost:
        if (CurrentCount < DesiredCount)
          return (DesiredCount - CurrentCount) * this.TypeData.DesiredScienceOutpostsMultiplier;
        return 1;
      case MetaMapNodeType.ManufacturingOutpost:
        if (CurrentCount < DesiredCount)
          return (DesiredCount - CurrentCount) * this.TypeData.DesiredManufacturingOutpostsMultiplier;
        return 1;
      // Other node types have no priority defined and throw.
      default:
        throw new System.Exception("No GetPriorityOfBuildingOutpostType defined for " + OutpostType);
    }
  }
  /// <summary>
  /// Counts nodes of exactly this type whose owner is this race's TypeData, compared by reference.
  /// </summary>
  public int GetCurrentNumberOfOutpostType(MetaMapNodeType OutpostType) {
    return World.Instance.GetCountOfNodesThatMeet(delegate(MetaMapNode Node) {
      if (Node.Owner != this.TypeData) return false;
      if (Node.TypeData.Type != OutpostType) return false;
      return true;
    });
  }
  /// <summary>
  /// Desired counts come from the race data, plus, for military outposts, the number of owned
  /// planets with compatibility below 1.
  /// </summary>
  public int GetDesiredNumberOfOutpostType(MetaMapNodeType OutpostType) {
    int DesiredCount = 0;
    switch (OutpostType) {

      case MetaMapNodeType.MilitaryOutpost:
        int NumberOfConqueredForeignPMCs = World.Instance.GetCountOfNodesThatMeet( delegate(MetaMapNode Node) {
                                    if (Node.Owner != this.TypeData) return false; //not ours
                                    if (!Node.TypeData.IsMajorDockableNode) return false; //ignore outposts
                                    if (this.GetCompatibilityFor(Node) >= 1f) return false; //ignore planets we like

                                    return true;
                              });
        // Two disliked planets and a race base of 1 give a desired count of 3.
        DesiredCount = NumberOfConqueredForeignPMCs + this.TypeData.DesiredMilitaryOutposts;
        break;
      case MetaMapNodeType.ScienceOutpost:
        DesiredCount = this.TypeData.DesiredScienceOutposts;
        break;
      case MetaMapNodeType.ManufacturingOutpost:
        DesiredCount = this.TypeData.DesiredManufacturingOutposts;
        break;
      default:
        throw new System.Exception("No GetPriorityOfBuildingOutpostType defined for " + OutpostType);
    }
    return DesiredCount;
  }
  /// <summary>
  /// The maximum is twice the desired count clamped to between 1 and 3, but never below the desired
  /// count: desired 0 gives 1, 1 gives 2, 2 gives 3, and 5 gives 5.
  /// </summary>
  public int GetMaxNumberOfOutpostType(MetaMapNodeType OutpostType) {
    int DesiredCount = GetDesiredNumberOfOutpostType(OutpostType);
    int RaceNeedBasedMax =  DesiredCount + DesiredCount;
    
    // The order matters: the final raise to DesiredCount runs after the cap of 3, so large desired
    // counts are not cut down.
    if (RaceNeedBasedMax > 3)
      RaceNeedBasedMax = 3;
    if (RaceNeedBasedMax < 1)
      RaceNeedBasedMax = 1;
    if (RaceNeedBasedMax < DesiredCount)
      RaceNeedBasedMax = DesiredCount;

    return RaceNeedBasedMax;
  }
  #endregion

  #region ResearchActions
  /// <summary>
  /// Lists techs the other race has that we lack and may ever research. The returned list is the
  /// shared static buffer, rebuilt on each call.
  /// </summary>
  public List<TechType> GetTechsICouldStealFrom(RaceState race) {
    tempStatic_GetTechsICouldStealFrom.Clear();
    for (int i = 0; i < race.ResearchedTechs.Count; i++) {
      TechType TechFromThem = race.ResearchedTechs[i];
      if (ResearchedTechs.Contains(TechFromThem))
        continue;
      // GetMayEverBeResearchedBy is called with this race and true.
      if (!TechFromThem.GetData().GetMayEverBeResearchedBy(this, true))
        continue;
      tempStatic_GetTechsICouldStealFrom.Add(TechFromThem);
    }
    return tempStatic_GetTechsICouldStealFrom;
  }
  #endregion
  #endregion

  #region PerformingTheActions
  /// <summary>
  /// Records an action as history without running it; a race with no major planets logs nothing.
  /// </summary>
  public void PassiveLogAction(RaceAction Action) {
    if (!GetIsStillAlive())
      return;
    this.PastActions.Add(Action);
    NotificationTypeData.Hook_RaceActionPassiveLogged(Action, this.TypeData.Type);
  }
  /// <summary>
  /// Builds a fresh action of the type and logs it the same way as the overload above.
  /// </summary>
  public void PassiveLogAction(RaceActionType ActionType) {
    if (!GetIsStillAlive())
      return;
    RaceAction Action = RaceAction.Create(this, ActionType);
    this.PastActions.Add(Action);
    NotificationTypeData.Hook_RaceActionPassiveLogged(Action, this.TypeData.Type);
  }
  /// <summary>
  /// Attack actions need a TargetNode, since its owner is read here. A race with no major planets
  /// starts nothing.
  /// </summary>
  public void StartNewAction(RaceAction Action) {
    if (!GetIsStillAlive())
      return;
    // The war hook fires only when neither side already attacks the other. The check runs before
    // the action is added, so the new action is not yet counted.
    if (Action.TypeData.IsAttackAction && !GetIsAttacking(Action.TargetNode.Owner.State) && !Action.TargetNode.Owner.State.GetIsAttacking(this)) {
      NotificationTypeData.Hook_DeclarationOfWar(this.TypeData.Type, Action.TargetNode.Owner.Type, Action.TargetNode);
    }
    // The action is listed before its start logic runs, so that logic already sees it among
    // CurrentActions.
    this.CurrentActions.Add(Action);
    Action.DoActionStartLogic();
    NotificationTypeData.Hook_RaceActionStarted(Action, this.TypeData.Type);
  }
  /// <summary>
  /// Picks a target where the action type needs one, then starts the action and runs its
  /// just-chosen logic. TargetRaceIfAny of None allows any owner.
  /// </summary>
  public void TryToAddNewAction(RaceAction newAction, RaceType TargetRaceIfAny) {
    if (!GetIsStillAlive())
      return;
    bool Applicable = true;

    // Enemy-planet actions choose uniformly among major planets we need not be friendly to; if
    // none exist the action is dropped without starting.
    if (newAction.TypeData.NeedsTargetEnemyPlanet) {
      List<MetaMapNode> possibleTargets = new List<MetaMapNode>();
      for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
        MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
        if (!Node.TypeData.IsMajorDockableNode) continue;
        if (TargetRaceIfAny != RaceType.None && Node.Owner.Type != TargetRaceIfAny) continue;
        if (GetMustBeFriendlyTowards(Node.Owner.Type)) continue;
        possibleTargets.Add(Node);
      }
      // Success also sets RelatedRaceType to the target's owner, which other logic reads when
      // checking wars.
      if (possibleTargets.Count > 0) {
        newAction.TargetNode = possibleTargets[Configuration.PermanentRandom.Next(0, possibleTargets.Count)];
        newAction.RelatedRaceType = newAction.TargetNode.Owner.Type;
      } else {
        Applicable = false;
      }
    } else { 
      switch (newAction.TypeData.Type) {
        // The ship type may come back None when nothing is researchable yet; the action still
        // starts.
        case RaceActionType.ResearchNewShipTechnology:
          newAction.RelatedShipType = GetNextMilitaryShipTypeToResearch();
          break;
        // Candidates are other races' planets with wellbeing below 0.5; with none, the action
        // starts without a target.
        case RaceActionType.Andor_SendInAssistance:
          List<MetaMapNode> eligiblePlanets = new List<MetaMapNode>();
          World.Instance.DoForPlanets( delegate(MetaMapNode planet) {
            if (planet.Owner == this.TypeData) return;//ignore ourselves
            if (planet.GetWellbeingMultiplier() >= 0.5f) return; //ignore ones that aren't in distress
            eligiblePlanets.Add(planet);
          });
          // One distressed planet is drawn uniformly.
          if (eligiblePlanets.Count > 0) {
            newAction.TargetNode = eligiblePlanets[Configuration.PermanentRandom.Next(0, eligiblePlanets.Count)];
            newAction.RelatedRaceType = newAction.TargetNode.Owner.Type;
          }
          break;
        // Candidates are races whose attitude to us is at least 50 and which hold anti-Federation
        // demonstrators or insurgents on some planet.
        case RaceActionType.Andor_SpreadFederationPropaganda:
          List<RaceType> eligibleRaces = new List<RaceType>();
          World.Instance.DoForPlanets( delegate(MetaMapNode planet) {
            // Each race is added once even when several of its planets qualify.
            if (eligibleRaces.Contains(planet.Owner.Type)) return; //skip if done
            if (planet.Owner.State.GetAttitude(this.TypeData.Type) < 50) return;
            if (planet.Stockpile[StockpileItemType.AntiFederationDemonstrators] <= 0f && planet.Stockpile[StockpileItemType.AntiFederationInsurgents] <= 0f) return;

            eligibleRaces.Add(planet.Owner.Type);
          });
          if (eligibleRaces.Count > 0) {
            newAction.RelatedRaceType = eligibleRaces[Configuration.PermanentRandom.Next(0, eligibleRaces.Count)];
          }
          break;
        // The first attack fleet whose lead armada has Picket priority is sent to a random
        // potential outpost location; the action itself starts either way.
        case RaceActionType.Andor_PacifyPirateBase:
          MetaMapNode fleetToSend = null;
          // Only the first armada of each fleet is inspected, and once a fleet is found later ones
          // are ignored.
          this.DoForAttackFleets( delegate(MetaMapNode fleet) {
            if (fleetToSend != null) return;
            if (fleet.DefenseArmadas.Count <= 0)
              return;
            if (fleet.DefenseArmadas[0].CurrentPriority != ShipPriorityType.Picket)
              return;
            fleetToSend = fleet;
          });
          // Without a picket fleet no destination is set, but the action is still applied below.
          if (fleetToSend != null) {
            List<MetaMapNode> eligibleTargets = new List<MetaMapNode>();
            World.Instance.DoForNodesMeeting( null, delegate(MetaMapNode node) {
              if (node.TypeData.Type != MetaMapNodeType.PotentialOutpostLocation)
                return;
              eligibleTargets.Add(node);
            });
            if (eligibleTargets.Count > 0) {
              fleetToSend.SetDestination(eligibleTargets[Configuration.PermanentRandom.Next(0, eligibleTargets.Count)]);
            }
          }
          break;

      }
    }
    
    // Only enemy-planet actions can clear Applicable; every other type reaches StartNewAction.
    if (Applicable) {
      this.StartNewAction(newAction);
      newAction.DoActionJustChosenLogic();
    }
  }

  #region OngoingRaceActionStuff
  
  #region PoliticalQueries
  #region Attackers
  /// <summary>
  /// This is a very simple test: is it us, an alliance member that forbids hostilities, a race that is not spacefaring,
  /// or do we and they like each other enough?
  /// </summary>
  public bool GetMustBeFriendlyTowards(RaceType RaceType) {
    // Checks in order: type None is never friendly, our own type always is, then shared peaceful
    // alliances, non-spacefaring targets and mutual liking.
    if (RaceType == RaceType.None)
      return false;
    if (this.TypeData.Type == RaceType)
      return true;
    // Shared membership in an alliance that forbids hostilities forces friendliness unless
    // everyone has gone stark raving mad.
    if (this.CurrentAlliance != AllianceType.None && this.CurrentAlliance == RaceType.GetData().State.CurrentAlliance
      && this.CurrentAlliance.GetData().ForbidHostilitiesBetweenMembers
      && !World.Instance.GetHasEveryoneGoneStarkRavingMad())
      return true;
    // Non-spacefaring races cannot be treated as enemies.
    if (RaceType.GetData().State.IsNotSpacefaring)
      return true;
    // Both sides must hold at least 60 toward each other; one-sided liking is not enough.
    if (GetAttitude(RaceType) >= 60 && RaceType.GetData().State.GetAttitude(this.TypeData.Type) >= 60) {
      return true;
    }
    return false;
  }
  /// <summary>
  /// True when any other race in World.Instance.Races has an attack action aimed at one of our
  /// planets.
  /// </summary>
  public bool GetIsUnderAttack() {
    for (int i = 0; i < World.Instance.Races.Count; i++) {
      RaceState Race = World.Instance.Races[i];
      if (Race == this)
        continue;
      if (!Race.GetIsAttacking(this))
        continue;
      return true;
    }
    return false;
  }
  /// <summary>
  /// Only attack actions with a target count, and the target's owner is compared by reference to
  /// the other race's TypeData.
  /// </summary>
  public bool GetIsAttacking(RaceState Other) {
    for (int i = 0; i < this.CurrentActions.Count; i++) {
      RaceAction Action = this.CurrentActions[i];
      if (!Action.TypeData.IsAttackAction)
        continue;
      if (Action.TargetNode == null)
        continue;
      // Ownership is read at the time of the call, so an attack stops counting against a race once
      // the target planet changes hands.
      if (Action.TargetNode.Owner != Other.TypeData)
        continue;
      return true;
    }
    return false;
  }
  /// <summary>
  /// Counts races we are at war with in either direction; for each race, our attacks are checked
  /// first and theirs only if none was found.
  /// </summary>
  public int GetCountOfWars() {
    int Count = 0;
    for (int Index = 0; Index < World.Instance.Races.Count; Index++) {
      RaceState Race = World.Instance.Races[Index];
      bool Found = false;
      for (int i = 0; i < this.CurrentActions.Count; i++) {
        RaceAction Action = this.CurrentActions[i];
        if (!Action.TypeData.IsAttackAction)
          continue;
        if (Action.TargetNode == null)
          continue;
        if (Action.TargetNode.Owner.Type == Race.TypeData.Type) {
          Found = true;
          break;
        }
      }
      // The second scan catches wars started against us.
      if (!Found) {
        for (int i = 0; i < Race.CurrentActions.Count; i++) {
          RaceAction Action = Race.CurrentActions[i];
          if (!Action.TypeData.IsAttackAction)
            continue;
          if (Action.TargetNode == null)
            continue;
          if (Action.TargetNode.Owner.Type == this.TypeData.Type) {
            Found = true;
            break;
          }
        }
      }
      if (Found)
        Count++;
    }
    return Count;
  }
  /// <summary>
  /// True when any current attack action has a target, regardless of whose planet it is.
  /// </summary>
  public bool GetIsAttackingAny() {
    for (int i = 0; i < this.CurrentActions.Count; i++) {
      RaceAction Action = this.CurrentActions[i];
      if (!Action.TypeData.IsAttackAction)
        continue;
      if (Action.TargetNode == null)
        continue;
      return true;
    }
    return false;
  }
  #endregion
  #endregion

  #region MonthLogic
  /// <summary>
  /// Runs once per month for this race. Order: each action's month logic, spacefaring logic, then,
  /// for races with planets, new action choice, attitude drift and research.
  /// </summary>
  public void DoRaceMonthLogic(int Month) {
    // Measured once at the start, before actions run, so a race that loses its last planet during
    // this month still finishes the month's logic.
    bool stillHasPlanets = GetNumberOfOwnedPlanets() > 0;

    #region Performing Actions
    // Actions run in list order.
    for (int i = 0; i < this.CurrentActions.Count; i++) {
      RaceAction Action = CurrentActions[i];
      Action.DoActionMonthLogic(Month);
    }
    #endregion
    #region Spacefaring-only stuff
    // Only spacefaring races take part in war, truce, status, spy, politics and influence logic.
    if (IsSpacefaring) {
      DoRaceMonthLogic_Spacefaring(stillHasPlanets, Month);
    }
    #endregion
    #region Changing attitudes
    // Dead races skip choosing actions, attitude drift and research.
    if (stillHasPlanets) {
      // Choosing actions comes before attitude drift, so attitudes changed below only affect next
      // month's choices.
      ChooseActions();
      RaceState OtherRace;
      // True when any other living race belongs to an alliance flagged as a scary non-solo
      // alliance.
      bool scaryFederationCreated = false;
      for (int racesIndex = 0; racesIndex < World.Instance.Races.Count; racesIndex++) {
        OtherRace = World.Instance.Races[racesIndex];
        if (OtherRace.TypeData.Type == RaceType.None)
          continue;
        if (OtherRace.TypeData.Type == this.TypeData.Type)
          continue;
        if (OtherRace.GetNumberOfOwnedPlanets() <= 0)
          continue;
        // The first such alliance is enough, so the scan stops.
        if (OtherRace.CurrentAlliance.GetData().IsScaryNonSoloAlliance) {
          scaryFederationCreated = true;
          break;
        }
      }

      // Races of type None, our own type and races without planets are skipped.
      for (int racesIndex = 0; racesIndex < World.Instance.Races.Count; racesIndex++) {
        #region Attitude stuff
        OtherRace = World.Instance.Races[racesIndex];
        if (OtherRace.TypeData.Type == RaceType.None)
          continue;
        if (OtherRace.TypeData.Type == this.TypeData.Type)
          continue;
        if (OtherRace.GetNumberOfOwnedPlanets() <= 0)
          continue;

        #region LikeMeDislikeMe

        int MyFeelingsTowardsOtherRace = GetAttitude(OtherRace.TypeData.Type);
        int TheirFeelingsTowardsMe = OtherRace.GetAttitude(this.TypeData.Type);


        // A race that hates us (-25 or less) sours our warm feelings (above 10) by 2 a month.
        // Otherwise, if the race trait allows it, a race that likes us (50 or more) warms our
        // lukewarm feelings (between -25 and 20) by 1.
        if (TheirFeelingsTowardsMe <= -25 && MyFeelingsTowardsOtherRace > 10) {
          ShiftAttitude(OtherRace.TypeData.Type, AttitudeFactorType.TheyHateUs, 2, false);
        } else if (TypeData.IsSusceptibleToSofteningByRacesLikingUs && TheirFeelingsTowardsMe >= 50 && MyFeelingsTowardsOtherRace > -25 && MyFeelingsTowardsOtherRace < 20) {
          ShiftAttitude(OtherRace.TypeData.Type, AttitudeFactorType.TheyLikeUs, 1, false);
        }
        #endregion

        #region CurrentAlliance
        // Reread after the shift above, since each later rule tests the updated value.
        MyFeelingsTowardsOtherRace = GetAttitude(OtherRace.TypeData.Type);
        // At the -100 floor the alliance-based shifts are skipped.
        if (MyFeelingsTowardsOtherRace > -100) {
          // FearEmpire members are feared at 3 a month whatever our alliance; smugglers are
          // resented unless we smuggle too; Federation members only matter to TheBetrayed.
          switch (OtherRace.CurrentAlliance) {
            case AllianceType.FearEmpire:
              ShiftAttitude(OtherRace.TypeData.Type, AttitudeFactorType.FearEmpire, 3, false);
              break;
            case AllianceType.SmugglerEmpire:
              if (this.CurrentAlliance != AllianceType.SmugglerEmpire)
                ShiftAttitude(OtherRace.TypeData.Type, AttitudeFactorType.SmugglerEmpire, 1, false);
              break;
            case AllianceType.Federation:
              if (CurrentAlliance == AllianceType.TheBetrayed) {
                ShiftAttitude(OtherRace.TypeData.Type, AttitudeFactorType.BetrayedByFederation, 2, false);
              }
              break;
          }
          MyFeelingsTowardsOtherRace = GetAttitude(OtherRace.TypeData.Type);
          // When a scary alliance exists, two unaligned races with middling feelings (from -20 up
          // to 9) drift toward each other by 1 a month.
          if (scaryFederationCreated && MyFeelingsTowardsOtherRace >= -20 && MyFeelingsTowardsOtherRace < 10 && this.CurrentAlliance == AllianceType.None && OtherRace.CurrentAlliance == AllianceType.None) {
            ShiftAttitude(OtherRace.TypeData.Type, AttitudeFactorType.WeNeedToStickTogether, 1, false);
          }

        }
        MyFeelingsTowardsOtherRace = GetAttitude(OtherRace.TypeData.Type);
        // Fellow Federation members who dislike each other below -10 are nudged back up by 1 a
        // month.
        if (MyFeelingsTowardsOtherRace < -10 && 
          this.CurrentAlliance == AllianceType.Federation
          && OtherRace.CurrentAlliance == AllianceType.Federation
          ) {
          ShiftAttitude(OtherRace.TypeData.Type, AttitudeFactorType.JointFederationMembership, 1, false);
        }
        #endregion
        #endregion
      }

      #region DoScience
      // A non-positive science multiplier skips research entirely, leaving progress and target
      // unchanged.
      float effectiveScienceMultiplier = World.Instance.GetScienceMultiplier(this.ResearchedTechs, this.TypeData.Type);
      if (effectiveScienceMultiplier > 0) {
        // A target that has since been researched by other means, such as a gift, is replaced
        // before progress is added.
        if (TechnologyCurrentlyBeingResearched == TechType.None || ResearchedTechs.Contains(TechnologyCurrentlyBeingResearched))
          this.TechnologyCurrentlyBeingResearched = GetRandomResearchableTechAndTryAgainIfBlankInPriorityGroup(GetEffectiveTechnologyPreference());
        if (this.TechnologyCurrentlyBeingResearched != TechType.None) {
          // One month adds the multiplier: at 1.5 a tech needing 6 completes in the fourth month
          // (1.5, 3, 4.5, 6).
          this.ProgressTowardsCurrentTechnology += effectiveScienceMultiplier;
          // Completion is reached as soon as progress equals the requirement.
          if (this.ProgressTowardsCurrentTechnology >= this.TechnologyCurrentlyBeingResearched.GetData().MonthsRequiredForDispatchResearch) {
            UnlockTech(this.TechnologyCurrentlyBeingResearched);
            // The log goes to the owner of our most compatible planet, which is this race; with no
            // planet the completion is not logged.
            MetaMapNode Node = this.GetMostCompatibleOwnedPlanet();
            if (Node != null) {
              RaceAction Action = RaceAction.Create(this, RaceActionType.TechnologyHasBeenResearched);
              Action.RelatedTechType = this.TechnologyCurrentlyBeingResearched;
              Node.Owner.State.PassiveLogAction(Action);
            }
            // Progress resets to zero, discarding any surplus above the requirement.
            this.ProgressTowardsCurrentTechnology = 0;
            this.TechnologyCurrentlyBeingResearched = TechType.None;
          }
        }
      }
      #endregion
    }
    #endregion
  }
  #region Spacefaring
  /// <summary>
  /// Runs for spacefaring races only, in a fixed order: truces, new wars, the race status, ship and
  /// spy upkeep, politics, then attitude and influence drift. Later steps read what earlier steps
  /// changed.
  /// </summary>
  void DoRaceMonthLogic_Spacefaring(bool stillHasPlanets, int Month) {
    if (CurrentAlliance != AllianceType.None) {
      // Each month this race's Influence stays above its alliance's threshold adds one
      // HostileAlliance influence point.
      int HateThreshold = CurrentAlliance.GetData().LosesInfluenceIfGreaterThan;
      if (this.Influence > HateThreshold) {
        ShiftInfluence(InfluenceFactorType.HostileAlliance, 1, false);
      }
    }


    // A race attacking with no base armada power is forced into an uneasy truce with each target
    // that is either weaker still or not strongly hostile.
    if (this.GetIsAttackingAny() && this.GetTotalBaseArmadaPower() <= 0) {
      World.Instance.DoForRacesMeeting(null, delegate (RaceState race) {
        if (race == this)
          return;
        if (!GetIsAttacking(race))
          return;
        // The pair keeps fighting only when the target has power and holds us below -10.
        if (race.GetTotalBaseArmadaPower() > 0 && race.GetAttitude(this.TypeData.Type) < -10)
          return;

        // Both sides get the same 60-month count.
        this.ForcedIntoUneasyTruceForXMonths = 20 * 3;
        race.ForcedIntoUneasyTruceForXMonths = 20 * 3;
      }
      );
    }
    // Between equally matched sides, peace becomes likelier the more we like the target.
    if (ForcedIntoUneasyTruceForXMonths <= 0 && GetIsAttackingAny()) {
      int myNumberOfShips = GetTotalEffectiveArmadaPower();
      World.Instance.DoForRacesMeeting(null, delegate (RaceState race) {
        if (race == this)
          return;
        if (!GetIsAttacking(race))
          return;
        // Only exactly equal effective power triggers the roll.
        if (myNumberOfShips != race.GetTotalEffectiveArmadaPower())
          return;
        // The truce chance in percent is attitude + 90: at -30 the roll must fall below 60, and at
        // 10 or more a truce is certain.
        int FactoredAttitude = GetAttitude(race.TypeData.Type) + 90;
        if (FactoredAttitude <= 0)
          return;
        // Attitude at -90 or lower never gives this truce.
        if (FactoredAttitude <= Configuration.PermanentRandom.Next(0, 100))
          return;

        this.ForcedIntoTruceForXMonths = 20 * 3;
        race.ForcedIntoTruceForXMonths = 20 * 3;
      }
      );
    }
    // Picks the first race we may declare war on whose attitude is at or below our threshold,
    // with at most 80% of our armada power and 90% of our ground power, and attacks it. The oldest
    // action is dropped first if both slots are used.
    if (!GetIsUnderAttack() && !GetIsAttackingAny() && GetMayGoToWar() && IsSpacefaring) {
      // Thresholds are rounded up: 25 armada power gives 20, and 11 ground power gives 10.
      int mySmallShipThreshold = Mathf.CeilToInt(GetTotalEffectiveArmadaPower() * 0.8f);
      int myGroundTroupThreshold = Mathf.CeilToInt(GetEffectiveGroundPower() * 0.9f);
      bool foundMatch = false;
      World.Instance.DoForRacesMeeting(null, delegate (RaceState race) {
        if (foundMatch)
          return;
        if (race == this)
          return;
        // Races we cannot declare war on are skipped.
        if (!GetCanDeclareWarOn(race, false))
          return;
        // WarAttitudeThreshold is the highest attitude at which this race still picks a fight.
        if (GetAttitude(race.TypeData.Type) > this.TypeData.WarAttitudeThreshold)
          return;
        if (race.GetTotalEffectiveArmadaPower() > mySmallShipThreshold)
          return;
        if (race.GetEffectiveGroundPower() > myGroundTroupThreshold)
          return;
        if (this.CurrentActions.Count >= 2)
          EndAction(0, false);

        foundMatch = true;
        RaceAction RaceAction = RaceAction.Create(this, GetPreferredAttackAction());
        // The target is restricted to the chosen race's planets. foundMatch is already set, so if
        // no planet qualifies no other race is tried this month.
        TryToAddNewAction(RaceAction, race.TypeData.Type);
      }
      );
    }
    // Andor and Boarine never attack here. The rest attack a race at -100 attitude with at most
    // twice their armada power, under the same war check as above.
    if (TypeData.Type != RaceType.Andor
      && TypeData.Type != RaceType.Boarine
      && !GetIsUnderAttack() && !GetIsAttackingAny() && GetMayGoToWar()) {
      // Doubling our power means a hated race up to twice as strong is still attacked: 30 power
      // accepts targets up to 60.
      int myShipThreshold = GetTotalEffectiveArmadaPower() * 2;
      bool foundMatch = false;
      World.Instance.DoForRacesMeeting(null, delegate (RaceState race) {
        if (foundMatch)
          return;
        if (race == this)
          return;
        if (!GetCanDeclareWarOn(race, false))
          return;
        // Attitude is clamped at -100, so only races at the very bottom of the scale qualify.
        if (GetAttitude(race.TypeData.Type) > -100)
          return;
        if (race.GetTotalEffectiveArmadaPower() > myShipThreshold)
          return;
        if (this.CurrentActions.Count >= 2)
          EndAction(0, false);

        foundMatch = true;
        RaceAction RaceAction = RaceAction.Create(this, GetPreferredAttackAction());
        TryToAddNewAction(RaceAction, race.TypeData.Type);
      }
      );
    }

    // Forced statuses are checked in priority order: Evuck tower, the Skylaxian cyberwarfare
    // facility for robotic races outside the Skylaxian alliance, universal madness, uneasy truce,
    // then truce. Planet events and forced mutual war below can still overwrite the result.
    bool stateForced = false;
    NodeBuildingType tower = World.Instance.GetEvucksTowerFor(this.TypeData.Type);
    // The Evuck tower counts while still under construction as well.
    if (tower != NodeBuildingType.None && World.Instance.GetBuildingExistsOrIsUnderConstructionAnywhere(tower, false)) {
      stateForced = true;
      // The setter emits the internal-war bleat only on the first month of this status.
      CurrentState = RaceStatus.InternalWar;
    } else if (TypeData.IsRobotic 
      && World.Instance.GetBuildingExistsOrIsUnderConstructionAnywhere(NodeBuildingType.SkylaxianCyberwarfareFacility, false)
      && (this.CurrentAlliance == AllianceType.None || this.CurrentAlliance != RaceType.Skylaxian.GetData().State.CurrentAlliance)) {
      stateForced = true;
      CurrentState = RaceStatus.InternalWar;
    } else if (World.Instance.GetHasEveryoneGoneStarkRavingMad()) {
      stateForced = true;
      CurrentState = RaceStatus.Warlike;
    } else if (ForcedIntoUneasyTruceForXMonths > 0) {
      stateForced = true;
      CurrentState = RaceStatus.UneasyTruce;
    } else if (ForcedIntoTruceForXMonths > 0) {
      stateForced = true;
      CurrentState = RaceStatus.Truce;
    }
    // Each owned planet whose event forces a status other than Growing overwrites the status, so
    // the last such planet in map order wins.
    this.DoForPlanets( delegate (MetaMapNode node) {
      if (node.CurrentEvent == null)
        return;
      if (node.CurrentEvent.Type.GetData().ForcesRaceStatus == RaceStatus.Growing)
        return;
      stateForced = true;
      CurrentState = node.CurrentEvent.Type.GetData().ForcesRaceStatus;
    });
    // In an alliance that forces mutual war, any living member attacking or being attacked makes
    // the whole alliance Warlike.
    if (CurrentAlliance != AllianceType.None 
      && CurrentAlliance.GetData().ForceMutualWar 
      && World.Instance.GetDoesAnyRaceMeet( delegate(RaceState Item) {
        if (Item.CurrentAlliance != CurrentAlliance) return false; //wrong alliance
        if (!Item.GetIsStillAlive()) return false; // dead storage
        if (Item.GetIsUnderAttack()) return true;
        if (Item.GetIsAttackingAny()) return true;
        return false; //did not match
      })
      ) {
      stateForced = true;
      CurrentState = RaceStatus.Warlike;
    }

    // Without a forced status, population drives the changes. Truce and UneasyTruce have no case
    // here, so once their counters run out they stay until another branch above assigns a status.
    if (!stateForced) {
      switch (CurrentState) {
        case RaceStatus.Growing:
          // Growing turns into the rolled consequence status once the total population, minorities
          // included, reaches equilibrium.
          if (GetSystemWideTotalPopulation(true) >= GetSystemWideEquilibriumPopulation()) {
            CurrentState = this.EqulibriumConsequenceState;
          }
          break;
        case RaceStatus.StayingAtEquilibrium:
          // Recovery thresholds differ by status; with an equilibrium of 1000,
          // StayingAtEquilibrium returns to Growing below 900, InternalWar below 333, and Warlike
          // below 500.
          if (GetSystemWideTotalPopulation(true) < Mathf.FloorToInt(GetSystemWideEquilibriumPopulation() * 0.9f)) {
            CurrentState = RaceStatus.Growing;
          }
          break;
        case RaceStatus.InternalWar:
          // Division by 3f and flooring gives 333 for an equilibrium of 1000.
          if (GetSystemWideTotalPopulation(true) < Mathf.FloorToInt(GetSystemWideEquilibriumPopulation() / 3f)) {
            CurrentState = RaceStatus.Growing;
          }
          break;
        case RaceStatus.Warlike:
          // Warlike needs the population halved before growth resumes.
          if (GetSystemWideTotalPopulation(true) < Mathf.FloorToInt(GetSystemWideEquilibriumPopulation() / 2f)) {
            CurrentState = RaceStatus.Growing;
          }
          break;
      }
    }
    // Truce counters count down after the status was chosen, so this month's status was based on
    // the value before the decrement.
    if (ForcedIntoUneasyTruceForXMonths > 0)
      ForcedIntoUneasyTruceForXMonths--;
    if (ForcedIntoTruceForXMonths > 0)
      ForcedIntoTruceForXMonths--;

    //conceive pirate ships
    if (TypeData.IsNotPiratical || World.Instance.GetHasPirateBaseOfRace(TypeData.Type)) {
      // Each pirate type in list order that is not yet unlocked and is within the research time
      // gets a small roll; the first success unlocks it and ends the loop, so at most one type is
      // unlocked per month.
      if (IsSpacefaring) {
        // Only races that are not piratical, or that have a pirate base of their own, reach this
        // loop.
        for (int i = 0; i < ShipTypeData.PirateTypes.Count; i++) {
          ShipTypeData data = ShipTypeData.PirateTypes[i];
          if (this.Designs[data.Type] != null) {
            continue;
          }
          // Research time is compared against SolarMonths times 20, as a double.
          if (data.ResearchYears > (double)World.Instance.SolarMonths * 20) {
            continue;
          }
          // Only rolls of 0, 1 or 2 pass, out of the range Next(0, 100) returns.
          if (Configuration.PermanentRandom.Next(0, 100) > 2) {
            continue;
          }
          this.UnlockShipType(data.Type);
          break;
        }
      }
    }

    if (stillHasPlanets) {
      // With a production multiplier of 1.5 the counter reaches the cap of 24 after 16 months.
      ProgressTowardsNextSpyProbe += TypeData.SpyDroneProductionMultiplier;
      // At the cap, the counter is held at 24 and a probe is tried every month until a valid
      // target exists.
      if (ProgressTowardsNextSpyProbe >= 24) {
        ProgressTowardsNextSpyProbe = 24;
        // Progress resets only when a probe actually went out.
        if (SendSpyProbeToRandomValidTarget()) {
          ProgressTowardsNextSpyProbe = 0;
        }
      }
    }

    // Elections and Skylaxian power blocks are updated every spacefaring month.
    CheckForPoliticalChanges(Month);
    #region Conquering bonuses and penalties
    // Burlust scorn every race whose armada power is at most 80 percent of theirs, 1 point a
    // month: with 50 power the cutoff is 40.
    if (TypeData.Type == RaceType.Burlust) {
      int myThreshold = Mathf.CeilToInt(GetTotalEffectiveArmadaPower() * 0.8f);
      World.Instance.DoForRacesMeeting(null, delegate (RaceState race) {
        if (race == this)
          return;
        if (race.GetTotalEffectiveArmadaPower() > myThreshold)
          return;
        ShiftAttitude(race.TypeData.Type, AttitudeFactorType.Weakling, 1, false);
      }
      );
    }
    // A pacifism-causing disease on any owned planet warms this race toward every other race by 2
    // a month.
    if (this.GetIsPacifist()) {
      World.Instance.DoForRacesMeeting(null, delegate (RaceState race) {
        if (race == this)
          return;
        ShiftAttitude(race.TypeData.Type, AttitudeFactorType.FuzzyPacifism, 2, false);
      }
      );
    }
    #endregion
    #region PlanetCompatibilityStuff
    // Every third month, a dishonourable race with a planet that is both uncongenial
    // (compatibility below 1) and unhappy (wellbeing below 0.5) envies disliked races that own a
    // congenial, happy planet.
    if (Month % 3 == 0 && !this.TypeData.IsHonorable) {
      bool foundNegativeCompatAndWellbeing = false;
      this.DoForPlanets( delegate(MetaMapNode node) {
        if (GetCompatibilityFor(node) >= 1f)
          return;
        if (node.GetWellbeingMultiplier() >= 0.5f)
          return;
        foundNegativeCompatAndWellbeing = true;
      });
      if (foundNegativeCompatAndWellbeing) {
        World.Instance.DoForRacesMeeting(null, delegate(RaceState race) {
          if (race == this) return;
          if (GetAttitude(race.TypeData.Type) >= 0)
            return;
          
          bool foundPositiveCompatAndWellbeing = false;
          race.DoForPlanets(delegate (MetaMapNode node) {
            // Compatibility here uses our race's measure of the other race's planet.
            if (GetCompatibilityFor(node) <= 1f)
              return;
            if (node.GetWellbeingMultiplier() <= 0.5f)
              return;
            foundPositiveCompatAndWellbeing = true;
          });
          if (foundPositiveCompatAndWellbeing) {
            ShiftAttitude(race.TypeData.Type, AttitudeFactorType.PlanetEnvy, 1, false);
          }
        }
        );
      }
    }
    #endregion
    #region Compare Wellbeing
    // Every second month we admire each race whose average planet wellbeing beats ours; equal
    // wellbeing changes nothing.
    if (Month % 2 == 0) {
      World.Instance.DoForRacesMeeting(null, delegate (RaceState race) {
        if (race == this) return;
        // GetRacialWellbeingMultiplier gives 0.5 for a race with no planets.
        if (GetRacialWellbeingMultiplier() >= race.GetRacialWellbeingMultiplier()) return;
        ShiftAttitude(race.TypeData.Type, AttitudeFactorType.WellbeingAdmiration, 1, false);
      }
      );
    }
    #endregion
    #region Enemy of My Enemy
    // Every second month, each race we like above 0 gains 1 if it is at war in either direction
    // with some third race we dislike below 0; only one third race counts per friend.
    if (Month % 2 == 0) {
      World.Instance.DoForRacesMeeting(null, delegate (RaceState race) {
        if (race == this)
          return;
        if (GetAttitude(race.TypeData.Type) <= 0)
          return;
        bool foundMatch = false;
        // Both loops visit every race meeting no filter, so the cost grows with the square of the
        // race count.
        World.Instance.DoForRacesMeeting(null, delegate (RaceState thirdRace) {
          if (foundMatch) return;
          if (thirdRace == race || thirdRace == this) return;
          if (GetAttitude(thirdRace.TypeData.Type) >= 0)
            return;
          // War in either direction counts.
          if (!race.GetIsAttacking(thirdRace) && !thirdRace.GetIsAttacking(race))
            return;
          foundMatch = true;
          ShiftAttitude(race.TypeData.Type, AttitudeFactorType.EnemyOfMyEnemy, 1, false);
        }
        );

      }
      );
    }
    #endregion
    #region Friend of My Friend
    // Every third month, a friend we hold at 25 or more gains 1 for each third race it likes at 50
    // or more, that we do not dislike, and that it likes more than we do, so several points can be
    // gained in one month.
    if (Month % 3 == 0) {
      World.Instance.DoForRacesMeeting(null, delegate (RaceState race) {
        if (race == this)
          return;
        if (GetAttitude(race.TypeData.Type) < 25)
          return;
        World.Instance.DoForRacesMeeting(null, delegate (RaceState thirdRace) {
          if (thirdRace == race || thirdRace == this) return;
          if (race.GetAttitude(thirdRace.TypeData.Type) < 50)
            return;
          if (GetAttitude(thirdRace.TypeData.Type) < 0)
            return;
          // When our liking of the third race already matches or beats the friend's, there is
          // nothing to follow the friend on.
          if (race.GetAttitude(thirdRace.TypeData.Type) <= GetAttitude(thirdRace.TypeData.Type))
            return;
          ShiftAttitude(race.TypeData.Type, AttitudeFactorType.FriendOfMyFriend, 1, false);
        }
        );
      }
      );
    }
    #endregion
    #region Liar, Smuggler, and betrayed dislikes
    // Thoraxians and Burlust, once the Federation exists, lose influence and sour on Andor, Evuck
    // and Peltians when no other race is in the Federation.
    if (TypeData.Type == RaceType.Thoraxian || TypeData.Type == RaceType.Burlust) {
      if (World.Instance.HasFederationFormed) {
        bool anyFound = false;
        // Andor, Evuck and Peltians are exempt from this check; any other Federation member, this
        // race included, clears it.
        World.Instance.DoForRacesMeeting( null, delegate(RaceState race) {
          switch (race.TypeData.Type) {
            case RaceType.Andor:
            case RaceType.Evuck:
            case RaceType.Peltian:
              return;
          }
          if (race.CurrentAlliance != AllianceType.Federation)
            return;
          anyFound = true;
        });
        // Races already at -25 influence or lower are left alone.
        if (!anyFound && this.Influence > -25) {
          ShiftInfluence(InfluenceFactorType.HatesWimps, 1);
          World.Instance.DoForRacesMeeting( null, delegate(RaceState race) {
            switch (race.TypeData.Type) {
              case RaceType.Andor:
              case RaceType.Evuck:
              case RaceType.Peltian:
                break;
              default:
                return;
            }
            // Attitude toward each of the three stops dropping from this rule at -75.
            if (this.GetAttitude(race.TypeData.Type) <= -75)
              return;

            ShiftAttitude(race.TypeData.Type, AttitudeFactorType.HatesWimps, 1, false);
          });
        }
      }
    }
    // Peltians and Andor mirror the rule above, losing influence and souring on Acutians, Burlust
    // and Thoraxians.
    if (TypeData.Type == RaceType.Peltian || TypeData.Type == RaceType.Andor) {
      if (World.Instance.HasFederationFormed) {
        bool anyFound = false;
        World.Instance.DoForRacesMeeting( null, delegate(RaceState race) {
          switch (race.TypeData.Type) {
            case RaceType.Acutian:
            case RaceType.Burlust:
            case RaceType.Thoraxian:
              return;
          }
          if (race.CurrentAlliance != AllianceType.Federation)
            return;
          anyFound = true;
        });
        // Same -25 influence gate as the mirrored rule.
        if (!anyFound && this.Influence > -25) {
          ShiftInfluence(InfluenceFactorType.FearsBullies, 1);
          World.Instance.DoForRacesMeeting( null, delegate(RaceState race) {
            switch (race.TypeData.Type) {
              case RaceType.Acutian:
              case RaceType.Burlust:
              case RaceType.Thoraxian:
                break;
              default:
                return;
            }
            if (this.GetAttitude(race.TypeData.Type) <= -75)
              return;

            ShiftAttitude(race.TypeData.Type, AttitudeFactorType.FearsBullies, 1, false);
          });
        }
      }
    }
    #endregion
    #region Pirate
    if (this.SuppressRaidBehaviorForXMonths > 0) {
      this.SuppressRaidBehaviorForXMonths--; //does not have the 'Month' restrictions above, because we're adjusting it to be relative to game time, not month time
    }
    // Meddling cost falls by a third of positive Influence each month, rounded up and never past
    // zero.
    if (BPCostFromPriorMeddling > 0) {
      int ActualInfluence = Influence;
      if (ActualInfluence > 0) {
        // With a cost of 10 and influence 20, the decrease is ceil(6.67) = 7, leaving 3; the next
        // month 7 is capped to 3 and the cost reaches 0.
        int DecreaseInCost = (int)Mathf.Ceil(ActualInfluence / 3f); //a third of influence, each turn, towards zeroing out their influence cost
        if (DecreaseInCost > BPCostFromPriorMeddling)
          DecreaseInCost = BPCostFromPriorMeddling;
        BPCostFromPriorMeddling -= DecreaseInCost;
      }
    }
    #endregion
    // Boarine rage builds by 0.02 a month while at war either way and fades by 0.02 otherwise,
    // never below zero.
    if (TypeData.Type == RaceType.Boarine) {
      if (this.GetIsAttackingAny()
        || this.GetIsUnderAttack()
      ) {
        // No upper bound is applied to the rise; ten months of war give 0.2, which the ground and
        // ship multipliers apply as a factor of 1.2.
        RageMomentum += 0.02f;
      } else {
        RageMomentum -= 0.02f;
        if (RageMomentum < 0) RageMomentum = 0;
      }
    }
    #region AndorParliament
    // Runs every spacefaring month for Andor, without any further condition in this method.
    if (TypeData.Type == RaceType.Andor) {
      World.Instance.KillRandomAndorParliamentMember();
    }
    #endregion
    #region Militarily Important
    // Finds the most flotillas held by any other race.
    int highestNumberOfFlotillas = 0;
    World.Instance.DoForRacesMeeting(null, delegate (RaceState race) {
      if (race == this)
        return;
      int theirNumber = race.GetTotalArmadaFlotillas();
      if (theirNumber <= highestNumberOfFlotillas)
        return;
      highestNumberOfFlotillas = theirNumber;
    }
    );
    // The bleat needs strictly more flotillas than every other race, no such bleat in the last 30
    // solar months, and that our latest racial bleat is not this one.
    if (highestNumberOfFlotillas < this.GetTotalArmadaFlotillas()
      && !GetHasBleatedRecently(BleatType.LargestMilitary, 30)
      && !GetWasMostRecentBleat(BleatType.LargestMilitary)) {
      RacialBleat bleat = RacialBleat.Create(BleatType.LargestMilitary, this.TypeData.Type, null);
      World.Instance.AddNewBleat(bleat);
    }
    #endregion
    #region Son of Protectorate
    // A friendly, unaligned race counts the months it has gone without a contract.
    if (CurrentAlliance == AllianceType.None && Influence > 10) {
      // Once the count has passed 60, influence drops by one DisgruntledAtLackOfAttention point
      // each further month.
      if (this.MonthsSinceContractLastDoneForUs > 60) {
        ShiftInfluence(InfluenceFactorType.DisgruntledAtLackOfAttention, 1);
      }
      this.MonthsSinceContractLastDoneForUs++;
    } else {
      this.MonthsSinceContractLastDoneForUs = 0;
    }
    #endregion
    #region Modifiers
    // Every modifier loses a month here.
    for (int modifierIndex = 0; modifierIndex < Modifiers.Count; modifierIndex++) {
      Modifiers[modifierIndex].RemainingMonths--;
      // A modifier with one month left is removed during this month's pass, and the index steps
      // back so the next one is not skipped.
      if (Modifiers[modifierIndex].RemainingMonths <= 0) {
        Modifiers.RemoveAt(modifierIndex--);
        continue;
      }
    }
    #endregion
  }
  
  #region BleatQueries
  /// <summary>
  /// Walks bleats from newest to oldest and is true if this race posted one of the given type
  /// within the time frame.
  /// </summary>
  public bool GetHasBleatedRecently(BleatType BleatType, int Timeframe) {
    // With SolarMonths 100 and a time frame of 30, the cutoff is 70: a bleat at month 70 counts,
    // and one at 69 stops the search.
    float SolarMonthCutoff = (float)World.Instance.SolarMonths - Timeframe;
    for (int i = World.Instance.AllBleatsEver.Count - 1; i >= 0; i--) {
      IBleat bleat = World.Instance.AllBleatsEver[i];
      if (!(bleat is RacialBleat))
        continue;
      RacialBleat Pulse = (RacialBleat)bleat;
      // The early break relies on AllBleatsEver being ordered by SolarMonth, newest last.
      if (Pulse.SolarMonth < SolarMonthCutoff)
        break;
      if (Pulse.TypeData.Type != BleatType)
        continue;
      if (Pulse.Author.Race != this.TypeData.Type)
        continue;
      return true;
    }
    return false;
  }

  /// <summary>
  /// Finds this race's newest racial bleat and reports whether it is of the given type; non-racial
  /// bleats and other races' bleats are skipped.
  /// </summary>
  public bool GetWasMostRecentBleat(BleatType BleatType) {
    for (int i = World.Instance.AllBleatsEver.Count - 1; i >= 0; i--) {
      IBleat bleat = World.Instance.AllBleatsEver[i];
      if (!(bleat is RacialBleat))
        continue;
      RacialBleat Pulse = (RacialBleat)bleat;
      if (Pulse.Author.Race != this.TypeData.Type)
        continue;
      // Only the newest matching author is examined; older bleats of the type do not count.
      return Pulse.TypeData.Type == BleatType;
    }
    return false;
  }
  #endregion

  #region WarAttitudeShifts
  /// <summary>
  /// Internal war and both truce states block war, as does a pacifism-causing disease on any owned
  /// planet.
  /// </summary>
  public bool GetMayGoToWar() {
    switch (this.CurrentState) {
      case RaceStatus.InternalWar:
      case RaceStatus.Truce:
      case RaceStatus.UneasyTruce:
        return false;
    }
    if (this.GetIsPacifist())
      return false; //in a pacifist state
    return true;
  }
  #endregion

  #region AttitudeThings
  /// <summary>
  /// Records a consequence entry, then adds the size of Delta to the factor's counter. The factor's
  /// IsNegative flag sets the direction, so a negative Delta is not a reversal.
  /// </summary>
  public void ShiftAttitude(RaceType OtherType, AttitudeFactorType FactorType, int Delta, bool DoPredictionOnly = false) {
    for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
      MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
      if (!Node.TypeData.IsMajorDockableNode)
        continue;
      if (Node.Owner != this.TypeData)
        continue;
      if (Node.CurrentEvent == null)
        continue;
      // One owned planet with an event that blocks attitude changes cancels the whole shift before
      // any consequence is recorded.
      if (Node.CurrentEvent.Type.GetData().PreventAttitudeChanges)
        return;
    }
    // Delta is made positive so the factor's own sign decides direction.
    if (Delta < 0)
      Delta = -Delta;
    // Consequence text combines colour codes and names of both races with the amount and factor
    // name.
    if (!FactorType.GetData().IsNegative)
      Contract.AddConsequence(ConsequenceType.GainedAttitude, TypeData.ColorHex + TypeData.Name, OtherType.GetData().ColorHex + OtherType.GetData().NamePlural, Delta.ToString(), FactorType.GetData().Name);
    else
      Contract.AddConsequence(ConsequenceType.LostAttitude, TypeData.ColorHex + TypeData.Name, OtherType.GetData().ColorHex + OtherType.GetData().NamePlural, Delta.ToString(), FactorType.GetData().Name);


    // Inner arrays are created on first use, which is why GetAttitude treats null as neutral.
    if (AttitudeFactors[OtherType] == null)
      AttitudeFactors[OtherType] = new ZenmevelEnumIndexedArray_AttitudeFactorType<int>(AttitudeFactorType.Length);
    AttitudeFactors[OtherType][FactorType] += Delta;
  }
  /// <summary>
  /// Signed sum of every factor toward the other race, clamped to -100 to 100, with an Evuck
  /// penalty and a second clamp.
  /// </summary>
  public int GetAttitude(RaceType OtherType) {
    if (AttitudeFactors[OtherType] == null)
      return 0;

    int CurrentSum = 0;
    // Factors from OriginalInherentDislike up to Length are summed.
    for (AttitudeFactorType Factor = AttitudeFactorType.OriginalInherentDislike; Factor < AttitudeFactorType.Length; Factor++) {
      if (Factor.GetData().IsNegative)
        CurrentSum -= AttitudeFactors[OtherType][Factor];
      else
        CurrentSum += AttitudeFactors[OtherType][Factor];
    }
    // The first clamp happens before the Evuck penalty, so a raw 130 becomes 100 and then drops.
    if (CurrentSum < -100)
      CurrentSum = -100;
    else if (CurrentSum > 100)
      CurrentSum = 100;

    // Evuck lose 5 points per council death toward races outside their own alliance: raw 40 with 3
    // deaths gives 25.
    if (TypeData.Type == RaceType.Evuck) {
      if (this.CurrentAlliance == AllianceType.None || this.CurrentAlliance != OtherType.GetData().State.CurrentAlliance) {
        CurrentSum -= 5 * World.Instance.NumberOfEvuckCouncilDeaths;
      }
    }

    // The second clamp keeps the penalty from pushing the result below -100.
    if (CurrentSum < -100)
      CurrentSum = -100;
    else if (CurrentSum > 100)
      CurrentSum = 100;


    return CurrentSum;
  }

  /// <summary>
  /// Used for word choice on diplomatic messages when attitude is negative
  /// </summary>
  public AttitudeFactorType GetMostSignificantAttitudeFactorTowards(RaceType OtherType) {
    // Without any recorded factors toward the race, None is returned.
    if (AttitudeFactors[OtherType] == null)
      return AttitudeFactorType.None;

    // An attitude of exactly 0 counts as non-negative, so positive factors are searched.
    bool NegativeAttitude = GetAttitude(OtherType) < 0;

    AttitudeFactorType MostSignificantFactor = AttitudeFactorType.None;
    for (AttitudeFactorType Factor = AttitudeFactorType.OriginalInherentDislike; Factor < AttitudeFactorType.Length; Factor++) {
      if (Factor.GetData().IsNegative != NegativeAttitude)
        continue;
      // Picks the largest raw counter among factors whose sign matches the overall attitude; ties
      // keep the earliest, and all-zero counters return the first factor of that sign.
      if (MostSignificantFactor == AttitudeFactorType.None || AttitudeFactors[OtherType][Factor] > AttitudeFactors[OtherType][MostSignificantFactor]) {
        MostSignificantFactor = Factor;
      }
    }
    return MostSignificantFactor;
  }
  #endregion

  #region OtherQueries
  /// <summary>
  /// Counts armadas on every node we own, whether planet, outpost or fleet.
  /// </summary>
  public int GetTotalDefenseShips() {
    int Count = 0;
    for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
      MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
      if (Node.Owner != this.TypeData)
        continue;
      Count += Node.DefenseArmadas.Count;
    }
    return Count;
  }

  /// <summary>
  /// Same filter as GetNumberOfOwnedPlanets, but returns at the first owned major planet.
  /// </summary>
  public bool GetIsStillAlive() {
    for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
      MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
      if (!Node.TypeData.IsMajorDockableNode)
        continue; //ignore outposts.  Note that I inverted this if statement by putting a continue in, just so that it's a little clearer what's going on
      if (Node.Owner.Type != TypeData.Type)
        continue;
      //By the time we get to here, we're looking at a major planet of ours.
      return true;
    }
    return false;
  }
  #endregion
  #endregion
  #endregion
  #endregion
  #endregion

  #region StepLogic
  /// <summary>
  /// Advances current actions by the frame's effective time and, once the race is agitated, settles
  /// its naval priority.
  /// </summary>
  public void DoRaceStepLogic(float effectiveDeltaTime) {
    // Used only as a survival test; with no planets every action is dropped without notifications.
    MetaMapNode OwnerNode = GetMostCompatibleOwnedPlanet();
    if (OwnerNode == null) {
      //dead race, so do nothing!
      CurrentActions.Clear();
      return;
    }
    // i steps back after each EndAction so the next action is not skipped.
    for (int i = 0; i < this.CurrentActions.Count; i++) {
      RaceAction Action = CurrentActions[i];
      // Invalid actions are ended without a log; finished actions are ended with a log and
      // archived below.
      if (!Action.GetIsValid(true)) {
        this.EndAction(i--, false);
      } else if (Action.DoActionStepLogic(effectiveDeltaTime)) {
        //done with it, time to remove
        this.EndAction(i--, true);
        //log this end action
        Action.EndTime = (float)World.Instance.SolarMonths;
        // Finished actions are archived with EndTime set to the current solar month.
        this.PastActions.Add(Action);
      } else {
        //carry on, it's not yet done!
      }
    }
    #region Navalpriority
    // The naval priority is chosen only once, while still PreAgitated.
    if (this.CurrentNavalPriority == NavyPriorityType.PreAgitated && IsSpacefaring) {
      bool Agitated = false;
      if (this.CurrentState == RaceStatus.Warlike) {
        Agitated = true;
      } else if (GetIsUnderAttack()) {
        Agitated = true;
      }
      if (Agitated) {
        List<NavyPriorityType> Options = new List<NavyPriorityType>();
        // Every priority except PreAgitated is an option, and Raid is dropped for races that never
        // raid; one is drawn uniformly.
        for (NavyPriorityType Type = NavyPriorityType.PreAgitated; Type < NavyPriorityType.Length; Type++) {
          if (Type == NavyPriorityType.PreAgitated)
            continue;
          if (Type == NavyPriorityType.Raid && TypeData.NeverRaid)
            continue;
          Options.Add(Type);
        }
        if (Options.Count > 0) {
          this.CurrentNavalPriority = Options[Configuration.PermanentRandom.Next(0, Options.Count)];
        }
      }
    }
    #endregion
  }
  /// <summary>
  /// Tallies how many armadas hold each ship priority, works out how many each priority should have
  /// from CurrentNavalPriority's percentages, then moves surplus armadas to under-filled priorities
  /// and aims raiders at chosen targets.
  /// </summary>
  public void ReevaluateAllShipPriorities() {
    ZenmevelEnumIndexedArray_ShipPriorityType<int> Current = tempStatic_ReevaluateAllShipPriorities_Current;
    ZenmevelEnumIndexedArray_ShipPriorityType<int> Desired = tempStatic_ReevaluateAllShipPriorities_Desired;
    List<int> priorityRaidingTargetIDs = tempStatic_priorityRaidingTargetIDs;
    // The shared arrays are zeroed for every priority before counting.
    for (ShipPriorityType Type = ShipPriorityType.DefendPlanet; Type < ShipPriorityType.Length; Type++) {
      Current[Type] = 0;
      Desired[Type] = 0;
    }
    priorityRaidingTargetIDs.Clear();
    int TotalDefenseShips = 0;
    // Destroyed nodes and rogue fleets are left out of both the tally and the reassignment.
    for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
      MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
      if (Node.Owner != this.TypeData)
        continue;
      if (Node.GetHasBeenDestroyed())
        continue;
      if (Node.TypeData.IsRogueFleet)
        continue; //no defense by rogue fleets, we don't even want to know about it
      for (int index = 0; index < Node.DefenseArmadas.Count; index++) {
        Armada ship = Node.DefenseArmadas[index];
        Current[ship.CurrentPriority]++;
        TotalDefenseShips++;
      }

    }
    // A race without planets sends every armada raiding, aimed if possible at the planets of
    // whoever took its last planet.
    if (!GetIsStillAlive()) {
      //no planets left, so everything goes raiding, preferably against whoever took our last planet
      Desired[ShipPriorityType.Raiding] = TotalDefenseShips;
      if (RaceThatTookOurLastPlanet != RaceType.None) {
        // Targets come from the conqueror's DoForPlanets, so only its major planets are listed.
        RaceThatTookOurLastPlanet.GetData().State.DoForPlanets(delegate (MetaMapNode planet) {
          priorityRaidingTargetIDs.Add(planet.PrimaryKeyID);
        });
      }
    } else {
      #region Set Up Desired Values
      bool HasRaiddableTarget = false;
      // Targets of our attack actions become the preferred raid targets.
      for (int index = 0; index < this.CurrentActions.Count; index++) {
        RaceAction Action = this.CurrentActions[index];
        if (!Action.TypeData.IsAttackAction)
          continue;
        if (Action.TargetNode == null)
          continue;
        priorityRaidingTargetIDs.Add(Action.TargetNode.PrimaryKeyID);
        HasRaiddableTarget = true;
      }
      // With no attack targets, raid-worthy races are chosen instead, and members of our own
      // alliance are never raided.
      if (!HasRaiddableTarget) {
        World.Instance.DoForRacesMeeting(null, delegate (RaceState Other) {
          if (Other == this)
            return;
          //friends don't raid friends
          if (Other.CurrentAlliance != AllianceType.None && Other.CurrentAlliance == this.CurrentAlliance)
            return;
          // Only outposts are raided here, so races without outposts are skipped.
          int TheirNumberOfOutposts = Other.GetNumberOfOwnedOutposts();
          if (TheirNumberOfOutposts <= 0)
            return;
          // A race is worth raiding when at war with us either way, at -90 attitude or lower, or
          // when it owns 3 or more outposts and we hold it at -25 or lower.
          bool ValidTarget = false;
          if (GetIsAttacking(Other)) {
            ValidTarget = true;
          } else if (Other.GetIsAttacking(this)) {
            ValidTarget = true;
          } else if (GetAttitude(Other.TypeData.Type) <= -90) {
            ValidTarget = true;
          } else if (TheirNumberOfOutposts >= 3 && GetAttitude(Other.TypeData.Type) <= -25) {
            ValidTarget = true;
          }
          if (ValidTarget) {
            Other.DoForOutposts(delegate (MetaMapNode outpost) {
              priorityRaidingTargetIDs.Add(outpost.PrimaryKeyID);
            });
          }
        }
        );
        // Non-Federation races may also raid the player's dockables.
        if (CurrentAlliance != AllianceType.Federation) {
          bool VeryValidTarget = false;
          // Influence at -90 or lower is enough on its own; between -90 and -25, the player must
          // own at least 3 dockable nodes.
          if (Influence <= -90) {
            VeryValidTarget = true;
          } else if (Influence <= -25) {
            // Counts every player-owned dockable node, planets included.
            int playerOutpostCount = 0;
            World.Instance.DoForNodesMeeting(null, delegate (MetaMapNode node) {
              if (!node.IsPlayerOwned)
                return;
              if (!node.TypeData.IsDockableNode)
                return;
              playerOutpostCount++;
            }
            );
            if (playerOutpostCount >= 3)
              VeryValidTarget = true;
          }
          // Every player-owned dockable node becomes a raid target.
          if (VeryValidTarget) {
            World.Instance.DoForNodesMeeting(null, delegate (MetaMapNode node) {
              if (!node.IsPlayerOwned)
                return;
              if (!node.TypeData.IsDockableNode)
                return;
              priorityRaidingTargetIDs.Add(node.PrimaryKeyID);
            }
            );
          }
        }
      }
      // Armadas stop picketing when there is something to raid or a privateering action is
      // running.
      bool IsNotAvailableForPicket = priorityRaidingTargetIDs.Count > 0 || GetHasCurrentActionOfType(RaceActionType.Privateering);
      NavyPriorityTypeData Data = CurrentNavalPriority.GetData();
      for (ShipPriorityType Type = ShipPriorityType.DefendPlanet; Type < ShipPriorityType.Length; Type++) {
        if (IsNotAvailableForPicket && Type != ShipPriorityType.DefendPlanet) {
          // Every share except DefendPlanet is moved to Raiding. The integer maths truncates: 30
          // percent of 7 ships is 210 / 100 = 2, so the desired counts can sum to less than the
          // total.
          Desired[ShipPriorityType.Raiding] += Data.Percents[Type] * TotalDefenseShips / 100;
        } else {
          Desired[Type] += Data.Percents[Type] * TotalDefenseShips / 100;
        }
      }

      #endregion
    }
    // The second pass walks the same nodes to move surplus armadas.
    for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
      MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
      if (Node.Owner != this.TypeData)
        continue;
      if (Node.GetHasBeenDestroyed())
        continue;
      if (Node.TypeData.IsRogueFleet)
        continue; //no defense by rogue fleets, we don't even want to know about it
      for (int index = 0; index < Node.DefenseArmadas.Count; index++) {
        Armada ship = Node.DefenseArmadas[index];
        // Only an armada whose priority is over its desired count is moved, and it goes to the
        // last under-filled priority in enum order; when nothing is under-filled it keeps its
        // priority.
        if (Current[ship.CurrentPriority] > Desired[ship.CurrentPriority]) {
          ShipPriorityType highestPriority = ShipPriorityType.None;
          // The loop overwrites the choice, so the highest under-filled enum value wins.
          for (ShipPriorityType Type = ShipPriorityType.DefendPlanet; Type < ShipPriorityType.Length; Type++) {
            if (Current[Type] >= Desired[Type])
              continue;
            highestPriority = Type;
          }
          // Counts are updated at once, so later armadas see the new totals.
          if (highestPriority != ShipPriorityType.None) {
            Current[ship.CurrentPriority]--;
            ship.CurrentPriority = highestPriority;
            Current[ship.CurrentPriority]++;
          }
        }
        // Priority-change logic runs for every armada, moved or not, and may return a fleet node
        // to steer.
        MetaMapNode moveToNode = ship.DoOnPriorityChangeLogic(Node);
        // Raiding fleets get a random target from the list gathered above.
        if (ship.CurrentPriority == ShipPriorityType.Raiding && moveToNode != null && moveToNode.TypeData.IsFleetNode && priorityRaidingTargetIDs.Count > 0) {
          MetaMapNode raidingNode = World.Instance.FindMetaMapNodeByID(priorityRaidingTargetIDs[Configuration.PermanentRandom.Next(0, priorityRaidingTargetIDs.Count)]);
          if (raidingNode != null) {
            moveToNode.SetDestination(raidingNode);
          }
        }

        // The priority-change logic can remove the armada from its node, so the index steps back
        // when it is gone.
        if (!Node.DefenseArmadas.Contains(ship)) {
          index--;
          continue; //we just deleted it
        }
      }
      // The node itself can be removed from the world, so the outer index steps back as well.
      if (!World.Instance.AllMetaMapNodes.Contains(Node)) {
        i--;
        continue; //we just deleted it
      }
    }
  }
  /// <summary>
  /// Races that want some ground soldiers want at least half of them when at war or under attack.
  /// </summary>
  public float GetDesiredGroundSoldierPercentage() {
    // Races with a zero share are returned unchanged; a share of 0.2 becomes 0.5 while warlike or
    // under attack, and shares of 0.5 or more are left as they are.
    float ToReturn = TypeData.DesiredGroundSoldierPercentage;
    if (ToReturn == 0)
      return ToReturn;//Not dependent for some reason on ground troops
    if (ToReturn < 0.5f) {
      if (CurrentState == RaceStatus.Warlike || GetIsUnderAttack()) {
        ToReturn = 0.5f;
      }
    }
    return ToReturn;
  }
  /// <summary>
  /// Shared scratch list for GetTypeForNewMilitaryShip.
  /// </summary>
  static readonly List<ShipType> tempStatic_GetTypeForNewMilitaryShip = new List<ShipType>();
  /// <summary>
  /// Draws uniformly among unlocked ship types with a positive military size, optionally limited to
  /// one hull group; returns None when there are none.
  /// </summary>
  public ShipType GetTypeForNewMilitaryShip(HullGroup RequiredGroup) {
    tempStatic_GetTypeForNewMilitaryShip.Clear();
    // The scan starts at ShipType.None, which only counts if a design is stored at that index.
    for (ShipType Type = ShipType.None; Type < ShipType.Length; Type++) {
      if (this.Designs[Type] == null) //They've not unlocked it
        continue;
      if (Type.GetData().MilitarySizeScale <= 0)
        continue; //not meant for battle
      if (RequiredGroup != HullGroup.None && Type.GetData().HullGroup != RequiredGroup)
        continue; //not correct group
      tempStatic_GetTypeForNewMilitaryShip.Add(Type);
    }
    if (tempStatic_GetTypeForNewMilitaryShip.Count <= 0)
      return ShipType.None;
    return tempStatic_GetTypeForNewMilitaryShip[Configuration.PermanentRandom.Next(0, tempStatic_GetTypeForNewMilitaryShip.Count)];
  }
  /// <summary>
  /// Race-locked, player-only and never-random types are refused, and an already-unlocked type is
  /// left alone, keeping its rolls.
  /// </summary>
  public void UnlockShipType(ShipType ShipType) {
    if (ShipType.GetData().RequiresRaceType != RaceType.None
      && ShipType.GetData().RequiresRaceType != this.TypeData.Type) {
      return; //needs a special race we're not this race
    }
    if (ShipType.GetData().CanOnlyBePlayerShip || ShipType.GetData().CanNeverBeChosenForRandomSpawns)
      return;
    if (Designs[ShipType] != null)
      return; //already unlocked
    // The design is stored first, then given this race's random rolls.
    ShipDesign design = Designs[ShipType] = World.Instance.GetDesignFor(ShipType, TypeData.Type);
    design.DoRandomRolls(TypeData.Type);
  }
  /// <summary>
  /// Same gates as UnlockShipType, but the new design copies the source's rolls.
  /// </summary>
  public void UnlockShipTypeByStealing(ShipType ShipType, RaceType FromRace) {
    if (ShipType.GetData().RequiresRaceType != RaceType.None
      && ShipType.GetData().RequiresRaceType != this.TypeData.Type) {
      return; //needs a special race we're not this race
    }
    if (ShipType.GetData().CanOnlyBePlayerShip || ShipType.GetData().CanNeverBeChosenForRandomSpawns)
      return;
    if (Designs[ShipType] != null)
      return; //already unlocked
    ShipDesign design = Designs[ShipType] = World.Instance.GetDesignFor(ShipType, TypeData.Type);

    ShipDesign TheirDesign;
    // FromRace of None means the player's designs are the source.
    if (FromRace == RaceType.None)
      TheirDesign = World.Instance.PlayerDesigns[ShipType];
    else
      TheirDesign = FromRace.GetData().State.Designs[ShipType];
    // A source without that design falls back to random rolls.
    if (TheirDesign == null) {
      design.DoRandomRolls(TypeData.Type);
    } else {
      design.CopyRollsFrom(TheirDesign);
    }
  }
  /// <summary>
  /// Walks MilitaryTypes in list order and stops at the first one not unlocked, so the result is
  /// the last type of the unbroken unlocked run: holding the first and third types returns the
  /// first.
  /// </summary>
  public ShipType GetLargestMilitaryShipType() {
    if (IsSpacefaring) {
      ShipType WhatWeHave = ShipType.None;
      for (int i = 0; i < ShipTypeData.MilitaryTypes.Count; i++) {
        ShipTypeData Data = ShipTypeData.MilitaryTypes[i];
        if (this.Designs[Data.Type] == null)
          break;
        WhatWeHave = Data.Type;
      }
      return WhatWeHave;
    }
    return ShipType.None;
  }
  /// <summary>
  /// Returns the first military type not yet unlocked if its research time has been reached; if
  /// not, later types are not considered and None is returned.
  /// </summary>
  public ShipType GetNextMilitaryShipTypeToResearch() {
    if (IsSpacefaring) {
      for (int i = 0; i < ShipTypeData.MilitaryTypes.Count; i++) {
        ShipTypeData Data = ShipTypeData.MilitaryTypes[i];
        if (this.Designs[Data.Type] != null)
          continue;
        // The research time is compared with SolarMonths times 20.
        if (Data.ResearchYears > World.Instance.SolarMonths * 20d)
          break;
        return Data.Type;
      }
    }
    return ShipType.None;
  }
  /// <summary>
  /// Each call raises the level by one, with no upper bound here.
  /// </summary>
  public void IncreaseFleetTechLevel() {
    this.FleetTechLevel++;
  }
  /// <summary>
  /// Level 2 or below costs 10000 before the influence adjustment.
  /// </summary>
  public int GetCostOfPurchasingTechLevel(int Level) {
    int ToReturn = 10000;
    // Each level above 2 multiplies by 1.5 and floors: level 4 goes 10000, 15000, 22500.
    for (int i = 2; i < Level; i++) {
      ToReturn = Mathf.FloorToInt(ToReturn * 1.5f);
    }
    // Each influence point changes the cost by 0.5 percent: influence 20 turns 22500 into 20250,
    // and -100 raises it by half.
    ToReturn = Mathf.FloorToInt(ToReturn * (1f - 0.005f * this.Influence));
    return ToReturn;
  }
  #region InfluenceHandling
  /// <summary>
  /// Applies an influence change with its side effects. Negative shifts are doubled for the player
  /// race, spread to races that dislike or like us, and may recruit anti-Federation activists;
  /// positive shifts are scaled down or blocked by alliance rules and thin out demonstrators. In
  /// prediction mode stockpiles and counters are left unchanged.
  /// </summary>
  public void ShiftInfluence(InfluenceFactorType Factor, int Amount, bool DoPredictionOnly = false) {
    // The player-type race of None is ignored entirely.
    if (this.TypeData.Type == RaceType.None) {
      //Do nothing -- this is expected if we're shifting influence on a race that has no planets, such as the pirates
      return;
    }
    switch (Factor) {
      // The cheat factor adds the raw amount, sign included, without consequences or side effects,
      // and ignores prediction mode.
      case InfluenceFactorType.Cheat_Positive:
        this.InfluenceFactors[Factor] += Amount;
        return; //this one intentionally doesn't do all the stuff below
    }
    if (Factor == InfluenceFactorType.None)
      ZenmevelDebugging.ZenmevelDebugLog("Error! ShiftInfluence called with Factor of None");

    // Factors flagged as disabled on easy strategic difficulty are dropped.
    if (World.Instance.DifficultyStrategic.Difficulty == StrategicDifficultyType.Easy
      && Factor.GetData().IsDisabledOnEasyMode)
      return;
    if (Amount == 0)
      return;
    // The sign is dropped; the factor's IsNegative flag decides the direction.
    if (Amount < 0)
      Amount = -Amount;
    // The consequence shows the amount before the player-race doubling or halving below.
    if (!Factor.GetData().IsNegative)
      Contract.AddConsequence(ConsequenceType.GainedInfluence, TypeData.ColorHex + TypeData.NamePlural, Amount.ToString(), Factor.GetData().Name);
    else
      Contract.AddConsequence(ConsequenceType.LostInfluence, TypeData.ColorHex + TypeData.NamePlural, Amount.ToString(), Factor.GetData().Name);
    #region MoreCruel
    if (Factor.GetData().IsNegative) {
      // Negative shifts on the player's own race count double.
      if (this.TypeData.Type == World.Instance.PlayerRace) {
        Amount *= 2;
      }
      // Races that dislike us gain credit from our loss.
      if (Factor.GetData().AllowsEnemyOfMyEnemy) {
        // Each race that dislikes us banks Amount times its dislike over 100: an amount of 4 at
        // attitude -50 banks 2.0.
        World.Instance.DoForRacesMeeting(null, delegate (RaceState race) {
          if (race == this)
            return;
          int RaceFeelingsTowardsMe = race.GetAttitude(this.TypeData.Type);
          if (RaceFeelingsTowardsMe >= 0)
            return;
          float Prior = race.InfluenceLostWithRacesIDislike;
          // RaceFeelingsTowardsMe is negative here, so the expression is positive.
          race.InfluenceLostWithRacesIDislike += Amount * -RaceFeelingsTowardsMe / 100f;
          // Most races convert at 10 banked points; Evuck and Burlust convert at 5, and may
          // convert twice per call.
          float MaxValue = 10f;
          int maxCount = 1;
          if (race.TypeData.Type == RaceType.Evuck || race.TypeData.Type == RaceType.Burlust) {
            MaxValue = 5f;
            maxCount = 2;
          }
          int LoopCounter = 0;
          // The loop is capped, so a large bank is only partly converted now and the rest waits
          // for later calls.
          while (race.InfluenceLostWithRacesIDislike >= MaxValue && LoopCounter++ < maxCount) {
            race.InfluenceLostWithRacesIDislike -= MaxValue;
            race.ShiftInfluence(InfluenceFactorType.EnemyOfMyEnemy, 1, DoPredictionOnly);
          }
          // Prediction mode puts the bank back, and the nested shift was already run in prediction
          // mode.
          if (DoPredictionOnly) {
            race.InfluenceLostWithRacesIDislike = Prior;
          }
        }
        );
      }
      // Races that like us lose patience when we are harmed.
      if (Factor.GetData().AllowsHarmingMyFriends) {
        World.Instance.DoForRacesMeeting(null, delegate (RaceState race) {
          if (race == this)
            return;
          int RaceFeelingsTowardsMe = race.GetAttitude(this.TypeData.Type);
          if (RaceFeelingsTowardsMe <= 0)
            return;
          float Prior = race.InfluenceLostWithRacesILike;
          // Liking is positive here; the bank grows by Amount times liking over 100.
          race.InfluenceLostWithRacesILike += Amount * RaceFeelingsTowardsMe / 100f;
          float MaxValue = 30f; // back when we incremented numbers, it was 3
          if (race.TypeData.Type == RaceType.Skylaxian || race.TypeData.Type == RaceType.Andor) {
            MaxValue = 10f; // back when we incremented numbers, it was 1
          }
          // This loop has no cap, so all whole multiples of the threshold are converted at once.
          while (race.InfluenceLostWithRacesILike >= MaxValue) {
            race.InfluenceLostWithRacesILike -= MaxValue;
            race.ShiftInfluence(InfluenceFactorType.HarmingMyFriends, 1, DoPredictionOnly);
          }
          if (DoPredictionOnly) {
            race.InfluenceLostWithRacesILike = Prior;
          }
        }
        );
      }
      // Once the Federation exists, races that are not immune recruit anti-Federation activists
      // from negative shifts.
      if (World.Instance.HasFederationFormed && !this.TypeData.ImmuneToAFA) {
        // Recruitment applies with no alliance, with an alliance hostile to the player, or when no
        // pirate empire exists.
        if (this.CurrentAlliance == AllianceType.None
          || this.CurrentAlliance.GetData().IsHostileToPlayer
          || !World.Instance.PirateEmpireExists
        ) {
          for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
            MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
            if (!Node.TypeData.IsMajorDockableNode)
              continue;
            if (Node.Owner != this.TypeData)
              continue;
            // Demonstrators are twice the amount, scaled by the planet event's enrollment
            // multiplier, and capped so demonstrators and insurgents together stay at most one
            // below the population.
            int DemonstratorCount = Mathf.FloorToInt(Amount * 2);
            if (Node.CurrentEvent != null) {
              DemonstratorCount = Mathf.RoundToInt(DemonstratorCount * Node.CurrentEvent.Type.GetData().AFAEnrollmentMultiplier);
            }
            // With population 20, 5 insurgents and 3 demonstrators, at most 11 more may join; an
            // amount of 4 adds 8 demonstrators.
            int MaxInsurgentsAllowed = Mathf.FloorToInt(Node.GetTotalPopulation(false) - 1 - Node.Stockpile[StockpileItemType.AntiFederationInsurgents] - Node.Stockpile[StockpileItemType.AntiFederationDemonstrators]);
            if (MaxInsurgentsAllowed < 0)
              MaxInsurgentsAllowed = 0;
            if (DemonstratorCount > MaxInsurgentsAllowed) {
              DemonstratorCount = MaxInsurgentsAllowed;
            }
            if (DemonstratorCount > 0 && !DoPredictionOnly) {
              Node.Stockpile[StockpileItemType.AntiFederationDemonstrators] += DemonstratorCount;
            }

            // Insurgents are four times the amount, under the same cap.
            int InsurgentCount = Mathf.FloorToInt(Amount * 4);
            if (Node.CurrentEvent != null) {
              InsurgentCount = Mathf.RoundToInt(InsurgentCount * Node.CurrentEvent.Type.GetData().AFAEnrollmentMultiplier);
            }
            // The cap is measured again after the demonstrators were added: in the example above,
            // 20 - 1 - 5 - 11 = 3, so only 3 of 16 insurgents join. In prediction mode the
            // demonstrators were not added, so this cap is higher.
            MaxInsurgentsAllowed = Mathf.FloorToInt(Node.GetTotalPopulation(false) - 1 - Node.Stockpile[StockpileItemType.AntiFederationInsurgents] - Node.Stockpile[StockpileItemType.AntiFederationDemonstrators]);
            if (MaxInsurgentsAllowed < 0)
              MaxInsurgentsAllowed = 0;
            if (InsurgentCount > MaxInsurgentsAllowed) {
              InsurgentCount = MaxInsurgentsAllowed;
            }
            if (InsurgentCount > 0 && !DoPredictionOnly) {
              Node.Stockpile[StockpileItemType.AntiFederationInsurgents] += InsurgentCount;
            }
          }

        }
      }
    } else {
      // Positive shifts for the player race are halved with a floor of 1: 3 becomes 1 and 1 stays
      // 1.
      if (this.TypeData.Type == World.Instance.PlayerRace) {
        Amount /= 2;
        if (Amount < 1)
          Amount = 1;
      }

      // Integer division by the alliance divisor can reach zero: 3 / 2 is 1, and 1 / 2 is 0.
      if (this.CurrentAlliance != AllianceType.None && this.CurrentAlliance.GetData().PositiveInfluenceShiftDivisor > 1) {
        Amount /= this.CurrentAlliance.GetData().PositiveInfluenceShiftDivisor;
      }
      // Gains drop to zero when our own alliance forbids them.
      if (this.CurrentAlliance != AllianceType.None && this.CurrentAlliance.GetData().PreventsInfluenceGainWithOwnRaces) {
        Amount = 0;
      } else if (World.Instance.GetDoesAnyRaceMeet(delegate (RaceState Race) {
        // They also drop to zero when any other living race belongs to an alliance that blocks
        // other races' gains.
        if (Race.CurrentAlliance == AllianceType.None) return false;
        if (!Race.CurrentAlliance.GetData().PreventsInfluenceGainWithOtherRaces) return false;
        if (Race == this) return false;
        if (!Race.GetIsStillAlive()) return false;
        return true;
      })) {
        Amount = 0;
      }
      // Zero amounts skip the demonstrator and proxy effects, though the factor update below still
      // runs.
      if (Amount > 0) {
        for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
          MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
          if (!Node.TypeData.IsMajorDockableNode)
            continue;
          if (Node.Owner != this.TypeData)
            continue;
          // Each owned planet loses up to eight times the amount in demonstrators: an amount of 2
          // removes up to 16, never more than are present.
          int DemonstratorCount = Mathf.FloorToInt(Amount * 8);
          int MaxDemonstratorsAllowed = Mathf.FloorToInt(Node.Stockpile[StockpileItemType.AntiFederationDemonstrators]);
          if (MaxDemonstratorsAllowed < 0)
            MaxDemonstratorsAllowed = 0;
          if (DemonstratorCount > MaxDemonstratorsAllowed) {
            DemonstratorCount = MaxDemonstratorsAllowed;
          }
          if (DemonstratorCount > 0 && !DoPredictionOnly) {
            Node.Stockpile[StockpileItemType.AntiFederationDemonstrators] -= DemonstratorCount;
          }
        }

        // Peltian planets each gain the amount in voting proxies.
        if (this.TypeData.Type == RaceType.Peltian) {
          this.DoForPlanets(delegate (MetaMapNode planet) {
            if (!DoPredictionOnly)
              planet.PeltianVotingProxies += Amount;
          });
        }
      }
    }
    #endregion
    // The factor counter changes only outside prediction mode, using the amount after every
    // adjustment above.
    if (!DoPredictionOnly) {
      int Priorinfluence = Influence;
      InfluenceFactors[Factor] += Amount;
      int Currentinfluence = Influence;
      // A negative shift that carries Influence from -50 or above to below -50 raises a bleat,
      // unless one was posted in the last 30 solar months or is our latest.
      if (Factor.GetData().IsNegative && Priorinfluence >= -50 && Currentinfluence < -50) {
        if (!GetHasBleatedRecently(BleatType.RaceDoesntLikePlayer, 30) && !GetWasMostRecentBleat(BleatType.RaceDoesntLikePlayer)) {
          RacialBleat bleat = RacialBleat.Create(BleatType.RaceDoesntLikePlayer, this.TypeData.Type, null);
          World.Instance.AddNewBleat(bleat);
        }
      }
    }
  }

  /// <summary>
  /// Recomputed on every read: the signed factor sum is clamped to -100 to 100, then capped by
  /// anti-Federation activism, race-specific assassination tallies and the fear empire.
  /// </summary>
  public int Influence {
    get {
      int CurrentSum = 0;
      // Factors from HatredFromFirstRace up to Length are summed.
      for (InfluenceFactorType Factor = InfluenceFactorType.HatredFromFirstRace; Factor < InfluenceFactorType.Length; Factor++) {
        if (Factor.GetData().IsNegative)
          CurrentSum -= InfluenceFactors[Factor];
        else
          CurrentSum += InfluenceFactors[Factor];
      }
      // The clamp happens before the caps below, so every cap works on a value within -100 to 100.
      if (CurrentSum < -100)
        CurrentSum = -100;
      else if (CurrentSum > 100)
        CurrentSum = 100;

      // The share of activists is taken over population without minorities.
      float AFAProportion = (GetTotalStockpileOfResource(StockpileItemType.AntiFederationInsurgents) + GetTotalStockpileOfResource(StockpileItemType.AntiFederationDemonstrators))
        / GetSystemWideTotalPopulation(false);
      // From half the population upward, influence is capped at -200 times the excess: a share of
      // 0.6 caps at -20, 0.75 at -50, and 1.0 at -100.
      if (AFAProportion >= 0.5f) {
        int AFAMax = Mathf.RoundToInt(-200f * (AFAProportion - 0.5f));
        if (CurrentSum > AFAMax)
          CurrentSum = AFAMax;
      }
      // Thoraxian influence is capped at 100 minus 10 per hive queen assassination, never lower
      // than -50: 4 assassinations cap it at 60.
      if (this.TypeData.Type == RaceType.Thoraxian) {
        int Max = 100 - 10 * World.Instance.HiveQueenGlobalAssassinations;
        if (Max < -50)
          Max = -50;
        if (CurrentSum > Max)
          CurrentSum = Max;
      }
      // Evuck use the same formula with council assassinations.
      if (this.TypeData.Type == RaceType.Evuck) {
        int Max = 100 - 10 * World.Instance.NumberOfEvuckCouncilAssassinations;
        if (Max < -50)
          Max = -50;
        if (CurrentSum > Max)
          CurrentSum = Max;
      }
      // Boarine lose 30 of the cap per assassinated regent, down to -100.
      if (this.TypeData.Type == RaceType.Boarine) {
        int Max = 100 - 30 * World.Instance.NumberOfAssassinatedBoarineRegents;
        if (Max < -100)
          Max = -100;
        if (CurrentSum > Max)
          CurrentSum = Max;
      }
      if (this.TypeData.Type == RaceType.Burlust) {
        // A negative warlord factor lowers the cap, down to -80: a factor of -3 caps at 70.
        if (World.Instance.DeadBurlustWarlordsFactor < 0) {
          int Max = 100 - -10 * World.Instance.DeadBurlustWarlordsFactor;
          if (Max < -80)
            Max = -80;
          if (CurrentSum > Max)
            CurrentSum = Max;
        } else {
          // A positive factor raises a floor instead, up to 20: a factor of 5 keeps influence at
          // -50 or above.
          int Min = -100 + 10 * World.Instance.DeadBurlustWarlordsFactor;
          if (Min > 20)
            Min = 20;
          if (CurrentSum < Min)
            CurrentSum = Min;
        }
      }

      //Full influence is capped at 99 while any race is in the fear empire
      if (CurrentSum >= 100) {
        if (World.Instance.GetDoesAnyRaceMeet( delegate (RaceState Race) {
          return Race.CurrentAlliance == AllianceType.FearEmpire;
        })) {
          CurrentSum = 99;
        }
      }

      return CurrentSum;
    }
  }
  /// <summary>
  /// Among factors whose sign matches the overall influence, returns the one with the largest raw
  /// counter; zero influence searches positive factors, and ties keep the earliest.
  /// </summary>
  public InfluenceFactorType GetMostSignificantInfluenceFactor() {
    bool NegativeInfluence = Influence < 0;
    InfluenceFactorType MostSignificantFactor = InfluenceFactorType.None;
    for (InfluenceFactorType Factor = InfluenceFactorType.HatredFromFirstRace; Factor < InfluenceFactorType.Length; Factor++) {
      if (Factor.GetData().IsNegative != NegativeInfluence)
        continue;

      // With all matching counters at zero, the first factor of that sign is returned.
      if (MostSignificantFactor == InfluenceFactorType.None || InfluenceFactors[Factor] > InfluenceFactors[MostSignificantFactor]) {
        MostSignificantFactor = Factor;
      }
    }
    return MostSignificantFactor;
  }
  #endregion
  /// <summary>
  /// Visits major dockable nodes owned by this race, in map order.
  /// </summary>
  public void DoForPlanets(MetaMapNode.ProcessorDelegate processor) {
    for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
      MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
      if (!Node.TypeData.IsMajorDockableNode)
        continue;
      if (Node.Owner != this.TypeData)
        continue;
      processor(Node);
    }
  }
  /// <summary>
  /// Visits dockable nodes that are neither markets nor major planets; player-owned ones are only
  /// visited for the race of type None.
  /// </summary>
  public void DoForOutposts(MetaMapNode.ProcessorDelegate processor) {
    for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
      MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
      if (!Node.TypeData.IsDockableNode)
        continue;
      if (Node.TypeData.IsMarketDockable)
        continue;
      if (Node.TypeData.IsMajorDockableNode)
        continue;
      // Ownership is also required, compared by reference to TypeData.
      if (Node.IsPlayerOwned && this.TypeData.Type != RaceType.None)
        continue;
      if (Node.Owner != this.TypeData)
        continue;
      processor(Node);
    }
  }
  /// <summary>
  /// Unlike DoForOutposts, this includes major planets and always excludes player-owned nodes.
  /// </summary>
  public void DoForDockables(MetaMapNode.ProcessorDelegate processor) {
    for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
      MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
      if (!Node.TypeData.IsDockableNode)
        continue;
      if (Node.TypeData.IsMarketDockable)
        continue;
      if (Node.IsPlayerOwned)
        continue;
      if (Node.Owner != this.TypeData)
        continue;
      processor(Node);
    }
  }
  /// <summary>
  /// Visits only attack fleet nodes owned by this race.
  /// </summary>
  public void DoForAttackFleets(MetaMapNode.ProcessorDelegate processor) {
    for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
      MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
      if (Node.TypeData.Type != MetaMapNodeType.AttackFleet)
        continue;
      if (Node.Owner != this.TypeData)
        continue;
      processor(Node);
    }
  }
  /// <summary>
  /// Visits current actions in list order.
  /// </summary>
  public void DoForActions(RaceAction.ProcessorDelegate processor) {
    for (int i = 0; i < this.CurrentActions.Count; i++) {
      RaceAction Action = this.CurrentActions[i];
      processor(Action);
    }
  }

  #region Technology
  #region Queries
  /// <summary>
  /// NOTE: BOTH of these follow the same logic for things like TechRestricted, i.e. they would fail if the actual tech passed as the
  /// target of this research is a TechRestricted target race.
  /// </summary>
  public TechType GetRandomResearchableTechAndTryAgainIfBlankInPriorityGroup(TechnologyPriorityType PriorityGroup) {
    // Tries the preferred group first and falls back to any group if it has nothing researchable.
    TechType Researchable = GetRandomResearchableTech(PriorityGroup);
    //can happen if there are no applicable tech IN this priority group
    if (PriorityGroup != TechnologyPriorityType.None && Researchable == TechType.None) {
      // The fallback only happens for a specific group; a failed None search returns None.
      Researchable = GetRandomResearchableTech(TechnologyPriorityType.None);
    }
    return Researchable;
  }
  /// <summary>
  /// NOTE: BOTH of these follow the same logic for things like TechRestricted, i.e. they would fail if the actual tech passed as the
  /// target of this research is a TechRestricted target race.
  /// 
  /// Returns TechType.None if there is no applicable tech
  /// </summary>
  public TechType GetRandomResearchableTech(TechnologyPriorityType PriorityGroup) {
    // The buffer is the shared static list, cleared for every call.
    tempStatic_GetRandomResearchableTechs.Clear();
    // With no group, every tech that passes the direct-research check goes into the pool.
    if (PriorityGroup == TechnologyPriorityType.None) {//all list of all regardless; do it the long way
      for (TechType Tech = TechType.SolettaArray; Tech < TechType.Length; Tech++) {
        if (Tech.GetData().CheckForInvalidatingReasonsForDirectResearchBy(this, false, true, false, true).Count == 0)
          tempStatic_GetRandomResearchableTechs.Add(Tech);
      }
    } else {
      // For a group, its techs that are directly researchable enter the pool; blocked ones
      // contribute their researchable prerequisites instead.
      for (TechType Tech = TechType.SolettaArray; Tech < TechType.Length; Tech++) {
        if (Tech.GetData().PriorityGroup != PriorityGroup)
          continue;
        // The Contains check prevents duplicates when a group tech was already added as another
        // tech's prerequisite.
        if (tempStatic_GetRandomResearchableTechs.Contains(Tech))
          continue;
        if (Tech.GetData().CheckForInvalidatingReasonsForDirectResearchBy(this, false, true, false, true).Count == 0) {
          tempStatic_GetRandomResearchableTechs.Add(Tech);
        } else if (Tech.GetData().AllPrerequisites != null) {
          // If tech T in the group is blocked but its prerequisite P can be researched, P enters
          // the pool, so research moves toward T.
          for (int dependencyOfMineIndex = 0; dependencyOfMineIndex < Tech.GetData().AllPrerequisites.Count; dependencyOfMineIndex++) {
            if (tempStatic_GetRandomResearchableTechs.Contains(Tech.GetData().AllPrerequisites[dependencyOfMineIndex]))
              continue;//CPUOPT
            if (Tech.GetData().AllPrerequisites[dependencyOfMineIndex].GetData().
              CheckForInvalidatingReasonsForDirectResearchBy(this, false, true, false, true).Count
              == 0)
              tempStatic_GetRandomResearchableTechs.Add(Tech.GetData().AllPrerequisites[dependencyOfMineIndex]);
          }
        }
      }
    }
    // One entry is drawn uniformly; None means nothing can be researched.
    if (tempStatic_GetRandomResearchableTechs.Count > 0) {
      return tempStatic_GetRandomResearchableTechs[Configuration.PermanentRandom.Next(0, tempStatic_GetRandomResearchableTechs.Count)];
    }
    return TechType.None;
  }
  #endregion
  /// <summary>
  /// Adding a tech twice does nothing, so no second bleat is raised.
  /// </summary>
  public void UnlockTech(TechType Tech) {
    if (ResearchedTechs.Contains(Tech))
      return;
    this.ResearchedTechs.Add(Tech);
    // Each owned planet receives a zero-delta ShiftRCIValue call for every RCI bar.
    this.DoForPlanets(delegate (MetaMapNode node) {
      for (RCIBarType i = RCIBarType.Economic; i < RCIBarType.Length; i++) {
        node.ShiftRCIValue(i, 0, false);
      }
    });
    #region Medical Vaccines
    //Check to see if there's a medical vaccine, and if so it gets a unique bleat rather than the usual
    bool found = false;
    // Every disease prevented by this tech raises its own vaccine bleat; only when there is none
    // is the generic research bleat raised.
    for (DiseaseType disease = DiseaseType.MaggotPox; disease < DiseaseType.Length; disease++) {
      if (disease.GetData().PreventedBy != Tech)
        continue;
      found = true;

      RacialBleat bleat = RacialBleat.Create(BleatType.VaccineIsDiscovered, this.TypeData.Type, null);
      bleat.RelatedDiseaseType = disease;
      World.Instance.AddNewBleat(bleat);
    }
    if (!found) {
      RacialBleat bleat = RacialBleat.Create(BleatType.ResearchCompletedByRace, this.TypeData.Type, null);
      bleat.RelatedTechType = Tech;
      World.Instance.AddNewBleat(bleat);
    }
    #endregion
  }
  #endregion

  #region DiplomacyHelpers
  /// <summary>
  /// Positive attitude gives half its value, so 40 gives 20; negative attitude scales down, so -30
  /// gives 0.7; neutral or type None gives 1.
  /// </summary>
  public float GetHappyMultiplierAgainstRace(RaceType OtherRace) {
    if (OtherRace == RaceType.None)
      return 1;
    int Attitude = GetAttitude(OtherRace);
    if (Attitude > 0) {
      return Attitude / 2f;
    } else if (Attitude < 0) {
      return 1f - -Attitude / 100f;
    }
    return 1f;
  }

  /// <summary>
  /// Negative attitude gives half its size, so -60 gives 30; anything else gives 1.
  /// </summary>
  public float GetMadMultiplierAgainstRace(RaceType OtherRace) {
    if (OtherRace == RaceType.None)
      return 1;
    int Attitude = GetAttitude(OtherRace);
    if (Attitude < 0) {
      return -Attitude / 2f;
    }
    return 1f;
  }
  /// <summary>
  /// Returns values between 0 and 1
  /// </summary>
  public float GetInfluenceMultiplier() {
    // Negative influence gives 1; otherwise the result falls linearly from about 0.9975 at 0 to
    // 0.75 at 100.
    int Attitude = Influence;
    if (Attitude < 0) {
      return 1f;
    } else {
      return 1f - (((Attitude + 1) / 101f) * 0.25f);
    }
  }

  /// <summary>
  /// Returns somewhere between 0.5 and 1.5
  /// </summary>
  public float GetRacialWellbeingMultiplier() {
    // Average wellbeing over owned planets; a race with no planets reports 0.5.
    float total = 0;
    int count = 0;
    this.DoForPlanets(delegate (MetaMapNode node) {
      count++;
      total += node.GetWellbeingMultiplier();
    });
    if (count <= 0)
      return 0.5f;
    return total / count;
  }
  #endregion

  #region Politics

  #region Queries
  /// <summary>
  /// Only Skylaxians and Andor have political cycles.
  /// </summary>
  public void CheckForPoliticalChanges(int Month) {
    switch (TypeData.Type) {
      case RaceType.Skylaxian: {
          // A Skylaxian election every 30 months trims the power blocks.
          if (Month % 30 == 0) {
            DoSkylaxianElection();
          }
          // Runs after any election, so a trimmed list is refilled to 40 in the same call; each
          // election therefore brings in 14 fresh blocks.
          while (PolitcalPowerBlockPositions.Count < 40) {
            //Note: they *always* randomize when they first get a political block on every game!
            ZenmevelEnumIndexedArray_PoliticalIssueType<bool> block = new ZenmevelEnumIndexedArray_PoliticalIssueType<bool>(PoliticalIssueType.Length);
            PolitcalPowerBlockPositions.Add(block);
            for (PoliticalIssueType issue = PoliticalIssueType.ProWar; issue < PoliticalIssueType.Length; issue++) {
              // Each issue is favoured by a new block with the current GetChanceOfFavoring
              // percentage.
              block[issue] = Configuration.PermanentRandom.Next(0, 100) < GetChanceOfFavoring(issue);
            }
          }
          break;
        }
      case RaceType.Andor: {
          // Andor check for a ruling-party change every 60 months and log an election.
          if (Month % 60 == 0) {
            World.Instance.CheckForAndorRulingPartyChange();
            RaceAction RaceAction = RaceAction.Create(this, RaceActionType.AndorElection);
            this.PassiveLogAction(RaceAction);
          }
          break;
        }
    }
  }
  public void DoSkylaxianElection() {
    // Random blocks are removed until 26 remain.
    while (PolitcalPowerBlockPositions.Count > 26) {
      PolitcalPowerBlockPositions.RemoveAt(Configuration.PermanentRandom.Next(0, PolitcalPowerBlockPositions.Count));
    }
    RaceAction RaceAction = RaceAction.Create(this, RaceActionType.SkylaxianElection);
    this.PassiveLogAction(RaceAction);
    RacialBleat bleat = RacialBleat.Create(BleatType.SkylaxianElection, RaceType.Skylaxian, null);
    World.Instance.AddNewBleat(bleat);

    // One roll in three elects a new speaker.
    if (Configuration.PermanentRandom.Next(0, 3) == 0)
      World.Instance.ElectNewSkylaxianSpeaker();
  }

  /// <summary>
  /// Returns a number between 0 and 100, inclusive
  /// </summary>
  public int GetChanceOfFavoring(PoliticalIssueType Issue) {
    // Only Skylaxians have favour chances; every other race returns 0.
    switch (TypeData.Type) {
      case RaceType.Skylaxian:
        switch (Issue) {
          // 10 plus 10 for each race we hold at 0 or below, capped at 90: three such races give
          // 40.
          case PoliticalIssueType.ProWar: {
              int result = 10;
              World.Instance.DoForRacesMeeting(null, delegate (RaceState OtherRace) {
                if (OtherRace == this)
                  return;
                if (this.GetAttitude(OtherRace.TypeData.Type) > 0)
                  return;
                result += 10;
              });
              if (result > 90) result = 90;
              return result;
            }
          // 30 plus 8 for each race we hold at 10 or more, capped at 80.
          case PoliticalIssueType.ProTechnologySpread: {
              int result = 30;
              World.Instance.DoForRacesMeeting(null, delegate (RaceState OtherRace) {
                if (OtherRace == this)
                  return; //skip ourselves
                if (this.GetAttitude(OtherRace.TypeData.Type) < 10)
                  return;
                result += 8;
              });
              if (result > 80) result = 80;
              return result;
            }
          // 50 plus 4 for each race we hold at 0 or more, capped at 80.
          case PoliticalIssueType.ProTrade: {
              int result = 50;
              World.Instance.DoForRacesMeeting(null, delegate (RaceState OtherRace) {
                if (OtherRace == this)
                  return; //skip ourselves
                if (this.GetAttitude(OtherRace.TypeData.Type) < 0)
                  return;
                result += 4;
              });
              if (result > 80) result = 80;
              return result;
            }
          // 1 plus half of positive influence, capped at 90: influence 60 gives 31.
          case PoliticalIssueType.ProFederation: {
              int result = 1;
              int MyFeelingsTowards = this.Influence;
              if (MyFeelingsTowards > 0) {
                result += MyFeelingsTowards / 2;
              }
              if (result > 90) result = 90;
              return result;
            }
          case PoliticalIssueType.ProInfrastructure: {
                // Each owned planet with negative environment adds a fifth of the deficit, capped
                // at 80: environment -30 adds 6.
                int result = 50;
                this.DoForPlanets(delegate (MetaMapNode Node) {
                  if (Node.GetRCIValue(RCIBarType.Environmental) >= 0)
                    return;
                  result += -Node.GetRCIValue(RCIBarType.Environmental) / 5;
                });
                if (result > 80) result = 80;
                return result;
            }
          // 20 plus a third of each planet's negative economic value, capped at 80.
          case PoliticalIssueType.AntiTax: {
                int result = 20;
                this.DoForPlanets(delegate (MetaMapNode Node) {
                  if (Node.GetRCIValue(RCIBarType.Economic) >= 0)
                    return;
                  result += -Node.GetRCIValue(RCIBarType.Economic) / 3;
                });
                if (result > 80) result = 80;
                return result;
            }
          // 50 plus a fifth of each planet's negative public order, capped at 80.
          case PoliticalIssueType.AntiCrime: {
                int result = 50;
                this.DoForPlanets(delegate (MetaMapNode Node) {
                  if (Node.GetRCIValue(RCIBarType.PublicOrder) >= 0)
                    return;
                  result += -Node.GetRCIValue(RCIBarType.PublicOrder) / 5;
                });
                if (result > 80) result = 80;
                return result;
            }
          case PoliticalIssueType.ProEnvironment: {
                int result = 50;
                this.DoForPlanets(delegate (MetaMapNode Node) {
                  if (Node.GetRCIValue(RCIBarType.Environmental) <= 0)
                    return;
                  // Each planet with positive environment subtracts a fifth of it, floored at 1:
                  // environment 40 gives 42.
                  result += -Node.GetRCIValue(RCIBarType.Environmental) / 5;
                });
                if (result < 1) result = 1;
                return result;
            }
          // 50 plus a fifth of each planet's negative medical value, capped at 80.
          case PoliticalIssueType.ProHealthcare: {
              int result = 50;
              this.DoForPlanets(delegate (MetaMapNode Node) {
                if (Node.GetRCIValue(RCIBarType.Medical) >= 0)
                  return;
                result += -Node.GetRCIValue(RCIBarType.Medical) / 5;
              });
              if (result > 80) result = 80;
              return result;
            }
        }
        break;
    }
    return 0;
  }

  /// <summary>
  /// Minimum influence needed for a contract category, per race; unlisted pairs fall through to
  /// -1000000, which any influence meets.
  /// </summary>
  public int GetInfluenceRequiredToDoContractsOf(ContractCategory Category) {
    switch (TypeData.Type) {
      case RaceType.Skylaxian:
        switch (Category) {
          case ContractCategory.Political_LocalPlanetIssues: return 0;
          case ContractCategory.Political_Military:      return 10;
          case ContractCategory.Political_Trade:         return 0;
          case ContractCategory.Political_Federation:    return 25;
        }
        break;
      case RaceType.Thoraxian:
        switch (Category) {
          case ContractCategory.Political_LocalPlanetIssues: return 0;
          case ContractCategory.Political_Military:      return 0;
          case ContractCategory.Political_InterplanetaryRelations:      return 20;
        }
        break;
      case RaceType.Evuck:
        switch (Category) {
          // Evuck thresholds drop by 3 per supportive council member: 2 peaceable and 1
          // isolationist give 30 - 9 = 21.
          case ContractCategory.Political_LocalPlanetIssues: return 30 - 3 * (
                        World.Instance.GetNumberOfEvuckCouncilMembersWithDisposition(EvuckCouncilMemberDisposition.Peaceable)
                      + World.Instance.GetNumberOfEvuckCouncilMembersWithDisposition(EvuckCouncilMemberDisposition.Isolationist));
          case ContractCategory.Political_Military:      return 50 - 3 * (
                        World.Instance.GetNumberOfEvuckCouncilMembersWithDisposition(EvuckCouncilMemberDisposition.Warmonger)
                      + World.Instance.GetNumberOfEvuckCouncilMembersWithDisposition(EvuckCouncilMemberDisposition.Defensive));
          case ContractCategory.Political_Trade:         return 30 - 3 * (
                        World.Instance.GetNumberOfEvuckCouncilMembersWithDisposition(EvuckCouncilMemberDisposition.Peaceable)
                      + World.Instance.GetNumberOfEvuckCouncilMembersWithDisposition(EvuckCouncilMemberDisposition.BusinessMinded));
          // The Federation threshold drops by 8 per peaceable member: 5 of them give 30.
          case ContractCategory.Political_Federation:    return 70 - 8 * (
                        World.Instance.GetNumberOfEvuckCouncilMembersWithDisposition(EvuckCouncilMemberDisposition.Peaceable));
        }
        break;
      // Peltian thresholds are negative, so even a disliked player can take these contracts.
      case RaceType.Peltian:
        switch (Category) {
          // political
          case ContractCategory.Political_LocalPlanetIssues: return -50;
          case ContractCategory.Political_Military:      return -60;
          case ContractCategory.Political_Trade:         return -75;
          case ContractCategory.Political_Federation:    return -25;
        }
        break;
      case RaceType.Boarine:
        switch (Category) {
          // political
          case ContractCategory.Political_LocalPlanetIssues: return 0;
          case ContractCategory.Political_Military:      return 60;
          case ContractCategory.Political_InterplanetaryRelations: return 60;
        }
        break;
      case RaceType.Acutian:
        switch (Category) {
          case ContractCategory.Political_Acutian_Transportation:
          case ContractCategory.Political_Acutian_Communications:
          case ContractCategory.Political_Acutian_PublicUtilities:
          case ContractCategory.Political_Acutian_Mining:
          case ContractCategory.Political_Acutian_Services:
          case ContractCategory.Political_Acutian_WholesaleTrade:
          case ContractCategory.Political_Acutian_Finance:
          case ContractCategory.Political_Acutian_Insurance:
          case ContractCategory.Political_Acutian_RealEstate:
          case ContractCategory.Political_Acutian_Construction:
          case ContractCategory.Political_Acutian_RetailTrade:
          case ContractCategory.Political_Acutian_Entertainment:
          case ContractCategory.Political_Acutian_Arts:
          case ContractCategory.Political_Acutian_Scientific:
          case ContractCategory.Political_Acutian_Technical:
          case ContractCategory.Political_Acutian_WasteManagement:
          case ContractCategory.Political_Acutian_Defense:
            return 0; //the concept of influence is so meaningless here.  basically, this is orthogonal, as it were (we could have intermixed their contracts and just done "all contracts need X", but that would seem odd)
            
        }
        break;
      case RaceType.Andor:
        switch (Category) {
          case ContractCategory.Political_Speeches:      return 0;
        }
        break;
      case RaceType.Burlust:
        switch (Category) {
          case ContractCategory.Political_MilitaryIndustrialComplex: return 0;
          case ContractCategory.Political_Federation: return 50;
          case ContractCategory.Political_PrimeWarlord: case ContractCategory.Political_FirstNonPrimeWarlord: case ContractCategory.Political_SecondNonPrimeWarlord: return -75;
        }
        break;
    }
    return -1000000;
  }

  /// <summary>
  /// Andor's category check must pass, and the race's threshold must be at or below current
  /// Influence.
  /// </summary>
  public bool GetCanDoContractsOf(ContractCategory Category) {
    if (!World.Instance.GetCanAndorContractCategoryBeDone(Category))
      return false;


    // Unlisted categories always pass this comparison.
    return GetInfluenceRequiredToDoContractsOf(Category) <= this.Influence;
  }

  /// <summary>
  /// Returns a number between 0 and 1
  /// </summary>
  public float GetPercentFavorFor(PoliticalIssueType issue) {
    // Counts blocks that favour the issue.
    int City = 0;

    for (int blockIndex = 0; blockIndex < this.PolitcalPowerBlockPositions.Count; blockIndex++) {
      if (PolitcalPowerBlockPositions[blockIndex][issue])
        City++;
    }

    float result = 0;
    // Fraction of blocks in favour: 10 of 40 gives 0.25; no blocks gives 0.
    if (PolitcalPowerBlockPositions.Count > 0) {
      result = (float)City / PolitcalPowerBlockPositions.Count;
    }

    return result;
  }
  #endregion
  #endregion

  #region WarfoundDiplomacyOptions

  /// <summary>
  /// War needs a race free to go to war, no peaceful alliance with the target, no existing attack
  /// on it, a target that owns a planet, and no duty of friendliness.
  /// </summary>
  public bool GetCanDeclareWarOn(RaceState OtherRace, bool AtBehestOfPlayer) {
    if (!this.GetMayGoToWar())
      return false;
    // Player-requested wars cannot target members of alliances that are not hostile to the player.
    if (AtBehestOfPlayer && OtherRace.CurrentAlliance != AllianceType.None && !OtherRace.CurrentAlliance.GetData().IsHostileToPlayer) {
      return false; //if it's at the behest of the player, the player can't target people in an alliance that's okay with the player
    }
    // The peaceful-alliance rule lapses when everyone has gone stark raving mad.
    if (this.CurrentAlliance != AllianceType.None && this.CurrentAlliance.GetData().ForbidHostilitiesBetweenMembers
      && this.CurrentAlliance == OtherRace.CurrentAlliance
      && !World.Instance.GetHasEveryoneGoneStarkRavingMad())
      return false;
    if (this.GetIsAttacking(OtherRace))
      return false;

    // A race without major planets cannot be attacked.
    if (OtherRace.GetMostCompatibleOwnedPlanet() == null)
      return false;

    if (this.GetMustBeFriendlyTowards(OtherRace.TypeData.Type))
      return false;

    return true;
  }
  /// <summary>
  /// Peltians attack with suicide bombers; every other race uses the ordinary planet attack.
  /// </summary>
  public RaceActionType GetPreferredAttackAction() {
    if (TypeData.Type == RaceType.Peltian)
      return RaceActionType.PeltianSuicideBombers;
    return RaceActionType.AttackingPlanet;
  }
  #endregion

  #region Armadas
  /// <summary>
  /// Counts flotillas of normal armadas only.
  /// </summary>
  public int GetTotalArmadaFlotillas() {
    int result = 0;
    this.DoForArmadas(delegate (Armada ship) {
      if (ship.GetArmadaType() != ArmadaType.Normal)
        return;
      result += ship.FlotillaCount;
    });
    return result;
  }
  /// <summary>
  /// Sums base power of normal armadas.
  /// </summary>
  public int GetTotalBaseArmadaPower() {
    int result = 0;
    this.DoForArmadas(delegate (Armada ship) {
      if (ship.GetArmadaType() != ArmadaType.Normal)
        return;
      result += ship.BasePowerLevel;
    });
    return result;
  }
  /// <summary>
  /// Sums effective power of normal armadas; most war and fear checks compare this figure.
  /// </summary>
  public int GetTotalEffectiveArmadaPower() {
    int result = 0;
    this.DoForArmadas(delegate (Armada ship) {
      if (ship.GetArmadaType() != ArmadaType.Normal)
        return;
      result += ship.GetEffectivePowerLevel();
    });
    return result;
  }
  /// <summary>
  /// Counts normal armadas; GetMayBuildMoreArmadas and CreateNewRaceArmada rely on it.
  /// </summary>
  public int GetTotalArmadas() {
    int result = 0;
    this.DoForArmadas(delegate (Armada ship) {
      if (ship.GetArmadaType() != ArmadaType.Normal)
        return;
      result++;
    });
    return result;
  }
  /// <summary>
  /// Visits armadas on every node we own, skipping fleet nodes other than attack fleets.
  /// </summary>
  public void DoForArmadas(Armada.ProcessorDelegate Processor) {
    for (int nodeIndex = 0; nodeIndex < World.Instance.AllMetaMapNodes.Count; nodeIndex++) {
      MetaMapNode Node = World.Instance.AllMetaMapNodes[nodeIndex];
      if (Node.Owner != this.TypeData)
        continue;
      // Planets and outposts are always included.
      if (Node.TypeData.IsFleetNode && Node.TypeData.Type != MetaMapNodeType.AttackFleet)
        continue;
      for (int fleetIndex = 0; fleetIndex < Node.DefenseArmadas.Count; fleetIndex++) {
        Armada ship = Node.DefenseArmadas[fleetIndex];
        Processor.Invoke(ship);
      }
    }
  }
  #endregion
  #region FederationQueries
  /// <summary>
  /// Needs mutual attitude of at least 90, a race not already in the Federation, and one able to
  /// join.
  /// </summary>
  public bool GetCanInviteIntoFederation(RaceState OtherRace) {
    if (OtherRace.CurrentAlliance == AllianceType.Federation)
      return false;
    if (this.GetAttitude(OtherRace.TypeData.Type) < 90)
      return false;
    if (OtherRace.GetAttitude(this.TypeData.Type) < 90)
      return false;
    if (!OtherRace.GetCanJoinFederation())
      return false;
    return true;
  }
  #endregion

  #region OtherDiplomacyHelpers
  /// <summary>
  /// Gifting needs the tech on our side, not on theirs, and no reason blocking them from
  /// researching it directly.
  /// </summary>
  public bool GetCanGiftTech(TechType Tech, RaceState Race) {
    if (!this.ResearchedTechs.Contains(Tech))
      return false;
    if (Race.ResearchedTechs.Contains(Tech))
      return false;
    // The research check runs on the receiving race with its own flags.
    if (Tech.GetData().CheckForInvalidatingReasonsForDirectResearchBy(Race, true, false, false, false).Count > 0)
      return false;
    return true;
  }
  /// <summary>
  /// True at the first tech we could gift.
  /// </summary>
  public bool GetCanGiftAnyTech(RaceState OtherRace) {
    for (int TechIndex = 0; TechIndex < this.ResearchedTechs.Count; TechIndex++) {
      if (GetCanGiftTech(ResearchedTechs[TechIndex], OtherRace))
        return true;
    }
    return false;
  }

  /// <summary>
  /// Checks planets and outposts we own for a current event of the given type.
  /// </summary>
  public bool GetHasEventAnywhere(NodeEventType eventType) {
    bool result = false;
    World.Instance.DoForPlanetsAndOutposts(delegate (MetaMapNode node) {
      if (node.Owner.Type != this.TypeData.Type)
        return;
      if (node.CurrentEvent == null)
        return;
      if (node.CurrentEvent.Type != eventType)
        return;
      result = true;
    });
    return result;
  }
  /// <summary>
  /// True if any owned planet currently carries the given disease.
  /// </summary>
  public bool GetHasDiseaseAnywhere(DiseaseType diseaseType) {
    bool result = false;
    this.DoForPlanets(delegate (MetaMapNode node) {
      if (node.CurrentDisease != diseaseType)
        return;
      result = true;
    });
    return result;
  }

  /// <summary>
  /// Multiplies the race's base speed by each owned node's shipbuilding bonus, by tech multipliers,
  /// and by Thoraxian protectorate effects.
  /// </summary>
  public float GetShipConstructionMultiplier() {
    float result = this.TypeData.ShipConstructionMultiplier;
    for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++) {
      MetaMapNode Node = World.Instance.AllMetaMapNodes[i];
      if (Node.Owner.Type != this.TypeData.Type)
        continue;
      // Only bonuses above 1 are applied.
      if (Node.TypeData.MultiplierToShipBuilding <= 1f)
        continue;
      // A weakening event passes the node's bonus through Mat.AdjustSeverityAround1Float with a
      // factor of 2 instead of applying it directly.
      if (Node.CurrentEvent != null && Node.CurrentEvent.Type.GetData().MakesOutpostHalfAsEffective) {
        result *= Mat.AdjustSeverityAround1Float(Node.TypeData.MultiplierToShipBuilding, 2);
      } else {
        result *= Node.TypeData.MultiplierToShipBuilding;
      }
    }
    // Every researched tech with a non-neutral construction multiplier applies it.
    for (int i = 0; i < this.ResearchedTechs.Count; i++) {
      TechType Tech = this.ResearchedTechs[i];
      if (Tech.GetData().ShipConstructionSpeedMultiplier != 1f) {
        result *= Tech.GetData().ShipConstructionSpeedMultiplier;
      }
    }
    // Inside the protectorate, Thoraxians gain 1.2 per other member, so two members give 1.44,
    // while each non-Thoraxian member builds at 0.8.
    if (this.CurrentAlliance == AllianceType.ThoraxianProtectorate) {
      if (this.TypeData.Type == RaceType.Thoraxian) {
        World.Instance.DoForRacesMeeting(null, delegate(RaceState race) {
          if (race.TypeData.Type == this.TypeData.Type)
            return;
          if (race.TypeData.State.CurrentAlliance != AllianceType.ThoraxianProtectorate)
            return;
          result *= 1.2f;
        }
        );
      } else {
        result *= 0.8f;
      }
    }
    return result;
  }

  /// <summary>
  /// Immunity comes from the race data or from any researched tech preventing negative trends on
  /// that bar.
  /// </summary>
  public bool GetImmuneToRCINegative(RCIBarType Bar) {
    if (TypeData.RCIImmuneToNegative.Contains(Bar))
      return true;
    for (int i = 0; i < this.ResearchedTechs.Count; i++) {
      TechType Tech = this.ResearchedTechs[i];
      if (Tech.GetData().PreventsNegativeTrends != Bar)
        continue;
      return true;
    }
    return false;
  }
  /// <summary>
  /// Positive immunity comes only from the race data.
  /// </summary>
  public bool GetImmuneToRCIPositive(RCIBarType Bar) {
    if (TypeData.RCIImmuneToPositive.Contains(Bar))
      return true;
    return false;
  }

  /// <summary>
  /// The floor is the highest floor among researched techs, starting from -100.
  /// </summary>
  public int GetRCIFloor(RCIBarType Bar) {
    int Result = -100;
    for (int i = 0; i < this.ResearchedTechs.Count; i++) {
      TechType Tech = this.ResearchedTechs[i];
      if (Result < Tech.GetData().RCIFloor[Bar])
        Result = Tech.GetData().RCIFloor[Bar];
    }
    return Result;
  }
  /// <summary>
  /// The boost is the single largest tech boost, never the sum, and never below 0.
  /// </summary>
  public int GetRCIBoost(RCIBarType Bar) {
    int Result = 0;
    for (int i = 0; i < this.ResearchedTechs.Count; i++) {
      TechType Tech = this.ResearchedTechs[i];
      if (Result < Tech.GetData().PermanentRCIBoost[Bar])
        Result = Tech.GetData().PermanentRCIBoost[Bar];
    }
    return Result;
  }
  /// <summary>
  /// Scores how threatening this race looks to InEyesOf; GetEffectiveTechnologyPreference treats
  /// 100 or more as a threat.
  /// </summary>
  public int GetScarinessScore(RaceState InEyesOf) {
    if (InEyesOf.CurrentAlliance != AllianceType.None && InEyesOf.CurrentAlliance == this.CurrentAlliance)
      return 0;
    int myPower = GetTotalEffectiveArmadaPower();
    int theirPower = InEyesOf.GetTotalEffectiveArmadaPower();
    // Allies and races under half the viewer's power score 0.
    if (myPower < theirPower / 2)
      return 0;
    // Both planet counts are reduced by one, so a race's first planet adds nothing.
    int myP = GetNumberOfOwnedPlanets() - 1; //don't incentivize DL as much
    int theirP = InEyesOf.GetNumberOfOwnedPlanets() - 1; //don't disincentivize DL as much
    int Result = 0;
    // Race type adds a flat 20 or 10.
    if (this.TypeData.Type == RaceType.Thoraxian || this.TypeData.Type == RaceType.Burlust) {
      Result += 20;
    }
    if (this.TypeData.Type == RaceType.Acutian) {
      Result += 10;
    }
    // Each extra planet beyond the viewer's adds 10.
    if (myP > theirP)
      Result += 10 * (myP - theirP);
    // Power dominates: 20 power adds 200.
    Result += 10 * myPower;
    // An aligned race looks more threatening to an unaligned viewer.
    if (InEyesOf.CurrentAlliance == AllianceType.None && this.CurrentAlliance != AllianceType.None)
      Result += 30;
    // The viewer's own power reduces the score by 2 per point. Example: Thoraxian with 20 power
    // and 3 planets against a viewer with 30 power and 2 planets scores 20 + 10 + 200 - 60 = 170.
    Result -= 2 * theirPower;
    // Membership in a scary alliance adds 15.
    if (this.CurrentAlliance.GetData().IsScaryNonSoloAlliance)
      Result += 15;


    return Result;
  }
  /// <summary>
  /// The player may steal techs we have, the player lacks, and whose prerequisites the player
  /// holds.
  /// </summary>
  public bool GetCanPlayerSteal(TechType Tech) {
    if (!this.ResearchedTechs.Contains(Tech))
      return false;
    if (World.Instance.PlayerTechs.Contains(Tech))
      return false;
    if (!Tech.GetData().GetDoesPlayerHavePrerequisites())
      return false;

    return true;
  }
  /// <summary>
  /// The player may gift techs the player has, we lack, and that we may ever research.
  /// </summary>
  public bool GetCanPlayerGift(TechType Tech) {
    if (!World.Instance.PlayerTechs.Contains(Tech))
      return false;
    if (this.ResearchedTechs.Contains(Tech))
      return false;
    if (!Tech.GetData().GetMayEverBeResearchedBy(this, true))
      return false;

    return true;
  }
  #endregion

  #region Naming

  /// <summary>
  /// Builds a new name in the race's style and records it. Most styles retry until the name is not
  /// among previous names; Skylaxian and Boarine names rely on counters instead.
  /// </summary>
  public string GenerateNewName(MetaMapNode ForNode) {
    string Result = string.Empty;
    switch (TypeData.Type) {
      // Two different parts from the first list, with the first capitalised.
      case RaceType.Burlust: {
          while (true) {
            string FirstPart = TypeData.FirstNamePartList[Configuration.PermanentRandom.Next(0, TypeData.FirstNamePartList.Count)];
            string SecondPart = string.Empty;
            // The second part is redrawn until it differs from the first.
            while (true) {
              SecondPart = TypeData.FirstNamePartList[Configuration.PermanentRandom.Next(0, TypeData.FirstNamePartList.Count)];
              if (SecondPart != FirstPart)
                break;
            }
            // A char plus a string concatenates to a string here.
            Result = Char.ToUpper(FirstPart[0]) + FirstPart.Substring(1) + SecondPart;
            if (!PreviouslyGeneratedNames.Contains(Result))
              break;
          }
          break;
        }
      // Two parts from the same list, which may repeat, joined without capitalisation.
      case RaceType.Peltian: {
          while (true) {
            string FirstPart = TypeData.FirstNamePartList[Configuration.PermanentRandom.Next(0, TypeData.FirstNamePartList.Count)];
            string SecondPart = TypeData.FirstNamePartList[Configuration.PermanentRandom.Next(0, TypeData.FirstNamePartList.Count)];
            Result = FirstPart + SecondPart;
            if (!PreviouslyGeneratedNames.Contains(Result))
              break;
          }
          break;
        }
      // Letter, digit, digit, letter, drawn from character code ranges.
      case RaceType.Andor: {
          while (true) {
            Result = ((char)Configuration.PermanentRandom.Next((int)'A', (int)'Z' + 1)).ToString()
                + ((char)Configuration.PermanentRandom.Next((int)'0', (int)'9' + 1))
                + ((char)Configuration.PermanentRandom.Next((int)'0', (int)'9' + 1))
                + ((char)Configuration.PermanentRandom.Next((int)'A', (int)'Z' + 1));
            if (!PreviouslyGeneratedNames.Contains(Result))
              break;
          }
          break;
        }
      // Two letters, a hyphen, then two digits.
      case RaceType.Acutian: {
          while (true) {
            Result = ((char)Configuration.PermanentRandom.Next((int)'A', (int)'Z' + 1)).ToString()
                + ((char)Configuration.PermanentRandom.Next((int)'A', (int)'Z' + 1))
                + '-'
                + ((char)Configuration.PermanentRandom.Next((int)'0', (int)'9' + 1))
                + ((char)Configuration.PermanentRandom.Next((int)'0', (int)'9' + 1));
            if (!PreviouslyGeneratedNames.Contains(Result))
              break;
          }
          break;
        }
      // A first part from the first list, then two distinct parts from the second list, each
      // different from the first part, joined after a space.
      case RaceType.Evuck: {
          while (true) {
            string FirstPart = TypeData.FirstNamePartList[Configuration.PermanentRandom.Next(0, TypeData.FirstNamePartList.Count)];
            string SecondPart = string.Empty;
            while (true) {
              SecondPart = TypeData.SecondNamePartList[Configuration.PermanentRandom.Next(0, TypeData.SecondNamePartList.Count)];
              if (SecondPart != FirstPart)
                break;
            }
            string ThirdPart = string.Empty;
            while (true) {
              ThirdPart = TypeData.SecondNamePartList[Configuration.PermanentRandom.Next(0, TypeData.SecondNamePartList.Count)];
              if (ThirdPart != FirstPart && ThirdPart != SecondPart)
                break;
            }
            // The second part is capitalised and the third appended directly.
            Result = FirstPart + ' ' + Char.ToUpper(SecondPart[0]) + SecondPart.Substring(1) + ThirdPart;
            if (!PreviouslyGeneratedNames.Contains(Result))
              break;
          }
          break;
        }
      case RaceType.Skylaxian: {
          string FirstPart = TypeData.FirstNamePartList[Configuration.PermanentRandom.Next(0, TypeData.FirstNamePartList.Count)];
          // A base name seen for the first time gets a starting number from NextInclus(1, 9).
          if (!CurrentSuffixIntegerByName.GetHasKey(FirstPart))
            CurrentSuffixIntegerByName[FirstPart] = Configuration.PermanentRandom.NextInclus(1, 9);
          int SuffixInt = CurrentSuffixIntegerByName[FirstPart];
          // The counter advances after use, so the next name on the same base gets the following
          // numeral.
          CurrentSuffixIntegerByName[FirstPart]++;
          Result = FirstPart + ' ' + Configuration.GetRomanNumeralStringForInteger(SuffixInt);
          break;
        }
      // A localized template around the node's name; on a clash, numerals from II upward are
      // appended until the name is new.
      case RaceType.Thoraxian: {
          int Number = 1;
          while (true) {
            // ForNode must be non-null for Thoraxian names.
            Result = string.Format(Language.Current.GetValue("ThoraxianName"), ForNode.Name);
            if (Number > 1)
              Result += ' ' + Configuration.GetRomanNumeralStringForInteger(Number);
            if (!PreviouslyGeneratedNames.Contains(Result))
              break;
            Number++;
          }
          break;
        }
      // A localized template around the shared counter, which then grows by a step from
      // NextInclus(3, 4).
      case RaceType.Boarine: {
          Result = string.Format(Language.Current.GetValue("BoarineName"), CurrentSuffixItntegerForAllNames);
          CurrentSuffixItntegerForAllNames += Configuration.PermanentRandom.NextInclus(3, 4);
          break;
        }
    }
    // The name is recorded only if new, so the list keeps no duplicates.
    if (!PreviouslyGeneratedNames.Contains(Result))
      PreviouslyGeneratedNames.Add(Result);
    return Result;
  }
  #endregion

  /// <summary>
  /// True when any owned planet has a disease that causes pacifism.
  /// </summary>
  public bool GetIsPacifist() {
    bool foundMatch = false;
    this.DoForPlanets(delegate(MetaMapNode planet) {
      if (foundMatch) return;
      if (planet.CurrentDisease == DiseaseType.None)
        return;
      if (!planet.CurrentDisease.GetData().CausesPacifism)
        return;
      foundMatch = true;
    });
    return foundMatch;
  }

  public bool GetCanJoinFederation() {
    // Thoraxians need a hive queen on every owned planet before joining.
    if (TypeData.Type == RaceType.Thoraxian) {
      bool foundQueenlessPlanet = false;
      DoForPlanets( delegate(MetaMapNode planet) {
        if (planet.HiveQueen != null)
          return;
        foundQueenlessPlanet = true;
      });
      if (foundQueenlessPlanet)
        return false;
    }
    // Alliances that prevent joining block it for every race.
    if (this.CurrentAlliance != AllianceType.None && this.CurrentAlliance.GetData().PreventsJoiningFederation) {
      return false;
    }
    return true;
  }

  /// <summary>
  /// Counts spacefaring races and picks a bleat by count: 1 for first, 2 for second, 8 for last,
  /// otherwise the generic one.
  /// </summary>
  public void CheckForGainedSpacefaringBleat() {
    int spacefaringCount = 0;
    World.Instance.DoForRacesMeeting(null, delegate (RaceState race) {
      if (race.IsNotSpacefaring)
        return;
      spacefaringCount++;
    }
    );
    BleatType type = BleatType.None;
    // Every count maps to a bleat, so one is always posted.
    switch (spacefaringCount) {
      case 1:
        type = BleatType.FirstRaceInSpace;
        break;
      case 2:
        type = BleatType.SecondRaceGetsIntoSpace;
        break;
      case 8:
        type = BleatType.LastRaceGetsIntoSpace;
        break;
      default:
        type = BleatType.OtherRacesGetIntoSpace;
        break;
    }
    if (type != BleatType.None) {
      RacialBleat bleat = RacialBleat.Create(type, this.TypeData.Type, null);
      World.Instance.AddNewBleat(bleat);
    }
  }

  #region DiplomacyHelpers
  /// <summary>
  /// An outpost is intrusive when it belongs to another, non-allied owner and sits within 200 of
  /// our nearest planet, unless it is the player's and we are Federation members or hold the player
  /// at 50 influence or more.
  /// </summary>
  public bool GetIsOutpostIntrusive(MetaMapNode Outpost) {
    if (Outpost.TypeData.IsMajorDockableNode)
      return false; //not an outpost, can't be id'd as one
    if (Outpost.TypeData.IsMarketDockable)
      return false; //ignore markets
    if (Outpost.Owner == this.TypeData)
      return false; //not intrusive if it's mine
    if (!Outpost.IsPlayerOwned && Outpost.Owner.State.CurrentAlliance != AllianceType.None && Outpost.Owner.State.CurrentAlliance == this.CurrentAlliance) {
      //don't consider friends to be intrusive... and the player will be in an alliance that is friend to them, while the player *COULD* not be in any alliance
      //but have outposts, we're trying to merely set over-aggressiveness of the AI
      return false;
    }
    // With no planets the distance stays -1, so the distance test excludes nothing.
    int DistanceToMyNearestPlanet = -1;
    DoForPlanets(delegate (MetaMapNode planet) {
      int Distance = planet.GetDistanceTo(Outpost, false);
      if (DistanceToMyNearestPlanet == -1 || DistanceToMyNearestPlanet > Distance)
        DistanceToMyNearestPlanet = Distance;
    });
    // Distances are taken from GetDistanceTo with false.
    if (DistanceToMyNearestPlanet > 200) {
      return false; //if it's far away no sweat
    }
    // The player exemptions apply only to player-owned outposts.
    if (Outpost.IsPlayerOwned) {
      if (this.CurrentAlliance == AllianceType.Federation)
        return false; //Federation won't act on the player being with them
      if (this.Influence >= 50)
        return false; //don't consider the player intrusive if they like you enough
    }
    return true;
  }

  /// <summary>
  /// Returns NULL if nothing found
  /// </summary>
  public MetaMapNode FindIntrusiveSpaceInstallation() {
    // Returns the first intrusive node in DoForPlanetsAndOutposts order, or null.
    MetaMapNode foundItem = null;
    World.Instance.DoForPlanetsAndOutposts(delegate (MetaMapNode node) {
      if (foundItem != null)
        return;
      if (!GetIsOutpostIntrusive(node))
        return;
      foundItem = node;
    });
    return foundItem;
  }

  /// <summary>
  /// Returns NULL if nothing found
  /// </summary>
  public MetaMapNode GetPicketOrRaidFleet() {
    // The first attack fleet whose lead armada is picketing or raiding, or null.
    MetaMapNode foundItem = null;
    DoForAttackFleets(delegate (MetaMapNode fleet) {
      if (foundItem != null)
        return;
      if (fleet.DefenseArmadas.Count <= 0)
        return;
      // Only the first armada's priority decides for the whole fleet.
      switch (fleet.DefenseArmadas[0].CurrentPriority) {
        case ShipPriorityType.Picket:
        case ShipPriorityType.Raiding:
          foundItem = fleet;
          break;
      }
    }
    );
    return foundItem;
  }
  /// <summary>
  /// Does nothing unless both an intrusive installation and a suitable fleet exist.
  /// </summary>
  public void SendPicketOrRaidShipAfterIntrusiveSpaceInstallation() {
    MetaMapNode node = FindIntrusiveSpaceInstallation();
    if (node == null)
      return;
    MetaMapNode fleet = GetPicketOrRaidFleet();
    if (fleet == null)
      return;
    fleet.SetDestination(node);
  }

  /// <summary>
  /// True when a picket or raiding fleet is already heading for an intrusive installation.
  /// </summary>
  public bool GetAmSendingShipAfterIntrusiveSpaceInstallation() {
    bool foundIt = false;
    DoForAttackFleets(delegate (MetaMapNode fleet) {
      if (foundIt)
        return;

      if (fleet.DefenseArmadas.Count <= 0)
        return;
      // Other priorities cause the fleet to be ignored.
      switch (fleet.DefenseArmadas[0].CurrentPriority) {
        case ShipPriorityType.Picket:
        case ShipPriorityType.Raiding:
          break;
        default:
          return;
      }
      if (fleet.Destination == null)
        return;
      // The destination is checked again now, so an installation that is no longer intrusive does
      // not count.
      if (!GetIsOutpostIntrusive(fleet.Destination))
        return;
      foundIt = true;
    }
    );
    return foundIt;
  }

  /// <summary>
  /// Living races other than Boarine and outside the Boarine alliance are eligible.
  /// </summary>
  public bool GetIsEligibleForBoarineSubvertRelations() {
    if (!GetIsStillAlive())
      return false;
    if (this.TypeData.Type == RaceType.Boarine)
      return false;
    if (this.CurrentAlliance != AllianceType.None && this.CurrentAlliance == RaceType.Boarine.GetData().State.CurrentAlliance)
      return false;
    return true;
  }

  /// <summary>
  /// Living races other than Boarine and not at war with Boarine in either direction are eligible.
  /// </summary>
  public bool GetIsEligibleForBoarineEncourageRelations() {
    if (!GetIsStillAlive())
      return false;
    if (this.TypeData.Type == RaceType.Boarine)
      return false;
    if (this.GetIsAttacking(RaceType.Boarine.GetData().State))
      return false;
    if (RaceType.Boarine.GetData().State.GetIsAttacking(this))
      return false;
    return true;
  }

  /// <summary>
  /// Negative influence gives between about 3.94 at -1 and 1.0 at -100; positive influence falls
  /// from about 0.999 at 0 to 0.9 at 100.
  /// </summary>
  public float GetBadInfluenceMultiplier() {
    int influence = Influence;
    // At -100: (101 / 101) times 0.75 is 0.75, and 4 times 0.25 gives 1.0.
    if (influence < 0) {
      return 4f * (1f - (((-influence + 1) / 101f) * 0.75f));
    } else {
      // At 100 the result is 1 - 0.1 = 0.9.
      return 1f - (((influence + 1) / 101f) * 0.1f);
    }
  }




  #endregion

  /// <summary>
  /// Should only really be called by the player -- everyone else needs the normal, lazier version.
  /// Note that if it remains a nice idea that the AI forcibly go to war after these, there needs to be some checks
  /// against how many AIs have already been sent out at once, and checks against the INFLUENCE as well,
  /// so the player isn't spammed with mutually warring AIs too severely.
  /// </summary>
  public void DeclareWarOn(RaceState Other) {
    // With both slots used, non-attack actions are ended until a slot frees up; never-stop actions
    // may refuse to end.
    if (this.CurrentActions.Count >= 2) {//allow for the POSSIBLE defensive pact/defensive warfare exception (not created yet)
      for (int actionIndex = 0; actionIndex < this.CurrentActions.Count; actionIndex++) {
        RaceAction Action = this.CurrentActions[actionIndex];
        if (Action.TypeData.IsAttackAction)
          continue;
        // The index steps back after each end, as elsewhere.
        this.EndAction(actionIndex--, false);
        if (this.CurrentActions.Count < 2)
          break;
      }
    }
    // If no slot could be freed, the declaration is dropped.
    if (this.CurrentActions.Count >= 2) {
      return;//give up
    }
    // The attack is aimed at the other race's planets through TryToAddNewAction.
    RaceAction RaceAction = RaceAction.Create(this, GetPreferredAttackAction());
    TryToAddNewAction(RaceAction, Other.TypeData.Type);
  }

  /// <summary>
  /// Counts races with strictly less effective armada power; our own entry never counts since
  /// equality fails.
  /// </summary>
  public int GetNumberOfRacesIHaveMoreMilitaryThan() {
    int racesIAmBetterThan = 0;
    int myMilitarySize = this.GetTotalEffectiveArmadaPower();
    World.Instance.DoForRacesMeeting(null, delegate (RaceState race) {
      int theirMilitarySize = race.GetTotalEffectiveArmadaPower();
      if (myMilitarySize > theirMilitarySize) {
        racesIAmBetterThan++;
      }
    });
    return racesIAmBetterThan;
  }

  #region PirateBases
  /// <summary>
  /// Pacifying needs a pirate base of an eligible race and at least one picketing armada.
  /// </summary>
  public bool GetCanDoPacifyPirateBase() {
    if (World.Instance.PirateBases.Count < 1)
      return false;
    bool foundEligibleRace = false;
    for (int index = 0; index < World.Instance.PirateBases.Count; index++) {
      // Acutian, Boarine, Evuck, Peltian and Skylaxian bases qualify here.
      switch (World.Instance.PirateBases[index].Race) {
        case RaceType.Acutian: case RaceType.Boarine: case RaceType.Evuck: case RaceType.Peltian: case RaceType.Skylaxian:
          foundEligibleRace = true; break;
      }
    }
    if (!foundEligibleRace)
      return false;
    bool foundEligibleShip = false;
    this.DoForArmadas(delegate (Armada ship) {
      if (ship.CurrentPriority == ShipPriorityType.Picket)
        foundEligibleShip = true;
    });
    if (!foundEligibleShip)
      return false;
    return true;
  }

  /// <summary>
  /// Takes the first pirate base that is not Burlust or Thoraxian and, outside prediction mode,
  /// removes it and adds one prisoner of that race to our most compatible planet.
  /// </summary>
  public void DoPacifyPirateBase(bool DoPredictionOnly) {
    RaceType Type = RaceType.None;
    bool foundMatch = false;
    for (int index = 0; index < World.Instance.PirateBases.Count && !foundMatch; index++) {
      switch (World.Instance.PirateBases[index].Race) {
        case RaceType.Burlust: case RaceType.Thoraxian:
          break;
        default:
          Type = World.Instance.PirateBases[index].Race;
          // foundMatch ends the loop right after removal, so the shifted list is not read again.
          if (!DoPredictionOnly)
            World.Instance.PirateBases.RemoveAt(index);
          foundMatch = true;
          break;
      }
    }
    if (Type != RaceType.None) {
      // The consequence is recorded even in prediction mode.
      MetaMapNode node = GetMostCompatibleOwnedPlanet();
      if (node != null) {
        Contract.AddConsequence(ConsequenceType.PacifyPirateBase, Type.GetData().Name, node.Name);
        if (!DoPredictionOnly)
          node.MinorityPopulation[Type][MinorityPopulationType.Prisoner]++;
      }
    }
  }
  #endregion

  /// <summary>
  /// The notification fires before the alliance changes, so hooks see the race's previous alliance.
  /// </summary>
  public void JoinFederation() {
    NotificationTypeData.Hook_RaceJoinsFederation(this.TypeData.Type, false);
    CurrentAlliance = AllianceType.Federation;
  }

  public void RecordHistoricalData() {
  }
  #endregion

  #region ThingsBetweenProcessingTurns
  /// <summary>
  /// Sums spy probes from every other race type, starting at Acutian, across our planets.
  /// </summary>
  private int GetTotalNumberOfEnemySpyProbesOnMyPlanets() {
    int result = 0;
    this.DoForPlanets( delegate(MetaMapNode planet) {
      for (RaceType type = RaceType.Acutian; type < RaceType.Length; type++) {
        if (type == this.TypeData.Type)
          continue;
        result += planet.SpyProbesByRace[type];
      }
    });
    return result;
  }
  /// <summary>
  /// Total buildings across owned major planets.
  /// </summary>
  public int GetSystemWideTotalBuildings() {
    int result = 0;
    this.DoForPlanets( delegate(MetaMapNode planet) {
      result += planet.GetTotalNumberOfBuildings();
    });
    return result;
  }
  /// <summary>
  /// Unlocks hulls with a pirate size and no research time, plus three fixed hull types;
  /// UnlockShipType's gates still apply.
  /// </summary>
  public void DoInitialPreSpacefaringHullUnlocks() {
    for (ShipType type = ShipType.SpyProbe; type < ShipType.Length; type++) {
      ShipTypeData data = type.GetData();
      if (data.PirateSizeScale <= 0)
        continue;
      if (data.ResearchYears > 0)
        continue;
      this.UnlockShipType(type);
    }
    this.UnlockShipType(ShipType.PirateFlagshipRaven);
    this.UnlockShipType(ShipType.InvincibleFreighter);
    this.UnlockShipType(ShipType.PirateBase);
  }
  /// <summary>
  /// Gives each owned planet starter armadas sized by how many races are already spacefaring, then
  /// unlocks hulls by the route to space, and for a race that is not the first may copy designs
  /// from other races.
  /// </summary>
  public void DoInitialSpacefaringHullUnlocks(bool IsFirstRace, bool DiscoveredNaturally, bool SmuggledItIn) {
    NotificationTypeData.Hook_RaceBecomesSpacefaring(TypeData.Type, DiscoveredNaturally);
    // Races already flagged spacefaring are counted, including this one if its flag is set.
    int CountSpacefaringAlready = 0;
    for (int i = 0; i < World.Instance.Races.Count; i++) {
      if (World.Instance.Races[i].IsSpacefaring)
        CountSpacefaringAlready++;
    }
    int starterArmadaCount = 3;
    int StarterArmadaPower = 7;
    int StarterArmadaFlotillas = 1;
    // Counts not listed keep 3 armadas of power 7 with 1 flotilla; each later arrival gets more
    // and stronger ones, up to 6 of power 27 with 4 flotillas.
    switch (CountSpacefaringAlready) {
      case 2:
        starterArmadaCount = 3;
        StarterArmadaPower = 9;
        StarterArmadaFlotillas = 2;
        break;
      case 3:
        starterArmadaCount = 4;
        StarterArmadaPower = 11;
        StarterArmadaFlotillas = 2;
        break;
      case 4:
        starterArmadaCount = 4;
        StarterArmadaPower = 13;
        StarterArmadaFlotillas = 2;
        break;
      case 5:
        starterArmadaCount = 5;
        StarterArmadaPower = 16;
        StarterArmadaFlotillas = 3;
        break;
      case 6:
        starterArmadaCount = 5;
        StarterArmadaPower = 20;
        StarterArmadaFlotillas = 3;
        break;
      case 7:
        starterArmadaCount = 6;
        StarterArmadaPower = 22;
        StarterArmadaFlotillas = 4;
        break;
      case 8:
        starterArmadaCount = 6;
        StarterArmadaPower = 27;
        StarterArmadaFlotillas = 4;
        break;
    }
    for (int nodeIndex = 0; nodeIndex < World.Instance.AllMetaMapNodes.Count; nodeIndex++) {
      MetaMapNode Node = World.Instance.AllMetaMapNodes[nodeIndex];
      if (!Node.TypeData.IsMajorDockableNode)
        continue;
      if (Node.Owner.Type != this.TypeData.Type)
        continue;
      // Each owned planet gets the full starter set.
      for (int armadaIter = 0; armadaIter < starterArmadaCount; armadaIter++) {
        Armada ship = Armada.Create();
        ship.AddPower(StarterArmadaPower);
        ship.AddFlotillas(StarterArmadaFlotillas);
        Node.AddDefenseArmada(ship);
        ship.DoConsistencyChecks();
        // Priorities are re-evaluated after each new armada.
        this.ReevaluateAllShipPriorities();
      }
    }
    // Smuggled space travel copies every player design that passes the race and spawn gates.
    if (SmuggledItIn) {
      for (ShipType type = ShipType.SpyProbe; type < ShipType.Length; type++) {
        if (World.Instance.PlayerDesigns[type] == null)
          continue;
        if (type.GetData().RequiresRaceType != RaceType.None
          && type.GetData().RequiresRaceType != this.TypeData.Type) {
          continue; //needs a special race we're not this race
        }
        if (type.GetData().CanOnlyBePlayerShip || type.GetData().CanNeverBeChosenForRandomSpawns)
          continue;
        this.UnlockShipTypeByStealing(type, RaceType.None);
      }
    } else if (DiscoveredNaturally) {
      // The chance to match the best design in the game rises with the number of spacefaring
      // races: 10 at 2 up to 95 at 8.
      int percentChanceToStealTech = 0;
      int raceCount = World.Instance.GetNumberOfSpacefaringRaces();
      // Counts outside 2 to 8 leave the chance at 0.
      switch (raceCount) {
        case 2:
          percentChanceToStealTech = 10;
          break;
        case 3:
          percentChanceToStealTech = 20;
          break;
        case 4:
          percentChanceToStealTech = 40;
          break;
        case 5:
          percentChanceToStealTech = 60;
          break;
        case 6:
          percentChanceToStealTech = 80;
          break;
        case 7:
          percentChanceToStealTech = 90;
          break;
        case 8:
          percentChanceToStealTech = 95;
          break;
      }
      // Every hull needing no research is unlocked, then may copy the best rolls in the game.
      for (ShipType type = ShipType.SpyProbe; type < ShipType.Length; type++) {
        if (type.GetData().ResearchYears > 0)
          continue;
        if (type.GetData().RequiresRaceType != RaceType.None
          && type.GetData().RequiresRaceType != this.TypeData.Type) {
          continue; //needs a special race we're not this race
        }
        if (type.GetData().CanOnlyBePlayerShip || type.GetData().CanNeverBeChosenForRandomSpawns)
          continue;
        this.UnlockShipType(type);
        // A roll below the chance copies the best rolls.
        if (Configuration.PermanentRandom.Next(0, 100) >= percentChanceToStealTech)
          continue;
        Designs[type].CopyRollsFromBestInEntireGame();
      }
    } else {
      // Otherwise only the hulls needing no research are unlocked, with their own rolls.
      for (ShipType type = ShipType.SpyProbe; type < ShipType.Length; type++) {
        ShipTypeData Data = type.GetData();
        if (Data.ResearchYears > 0)
          continue;
        if (type.GetData().RequiresRaceType != RaceType.None
          && type.GetData().RequiresRaceType != this.TypeData.Type) {
          continue; //needs a special race we're not this race
        }
        if (type.GetData().CanOnlyBePlayerShip || type.GetData().CanNeverBeChosenForRandomSpawns)
          continue;
        this.UnlockShipType(type);
      }
    }
    // Later arrivals may also copy hulls that need research, with chances from 5 at 2 races up to
    // 85 at 8.
    if (!IsFirstRace) {
      int percentChanceToStealTech = 0;
      int raceCount = World.Instance.GetNumberOfSpacefaringRaces();
      switch (raceCount) {
        case 2:
          percentChanceToStealTech = 5;
          break;
        case 3:
          percentChanceToStealTech = 15;
          break;
        case 4:
          percentChanceToStealTech = 30;
          break;
        case 5:
          percentChanceToStealTech = 50;
          break;
        case 6:
          percentChanceToStealTech = 70;
          break;
        case 7:
          percentChanceToStealTech = 80;
          break;
        case 8:
          percentChanceToStealTech = 85;
          break;
      }
      // Only hulls with research time are considered here.
      for (ShipType otherType = ShipType.SpyProbe; otherType < ShipType.Length; otherType++) {
        if (otherType.GetData().ResearchYears <= 0)
          continue;
        if (otherType.GetData().RequiresRaceType != RaceType.None
          && otherType.GetData().RequiresRaceType != this.TypeData.Type) {
          continue; //needs a special race we're not this race
        }
        if (otherType.GetData().CanOnlyBePlayerShip || otherType.GetData().CanNeverBeChosenForRandomSpawns)
          continue;
        // Each qualifying hull gets its own roll.
        if (Configuration.PermanentRandom.Next(0, 100) >= percentChanceToStealTech)
          continue;
        // The source is a random race holding that ship type, or none.
        RaceState other = World.Instance.GetRandomRaceWithShipType(otherType);
        if (other == null)
          continue;
        // A missing design is stolen whole; an existing one only takes the source's superior
        // rolls.
        if (this.Designs[otherType] == null) {
          this.UnlockShipTypeByStealing(otherType, other.TypeData.Type);
        } else {
          this.Designs[otherType].CopySuperiorRollsFrom(other.Designs[otherType]);
        }
      }
    }
  }

  /// <summary>
  /// False when we lack the design or would still benefit from copying the other one.
  /// </summary>
  public bool GetHasDesignAtLeastAsGoodAs(ShipDesign OtherDesign) {
    if (this.Designs[OtherDesign.TypeData.Type] == null)
      return false;
    // Benefit from copying means the other design is better in some way.
    if (this.Designs[OtherDesign.TypeData.Type].GetWouldBenefitFromCopyingFrom(OtherDesign))
      return false;
    return true;
  }

  public float GetShipShieldAndHullMultiplier(bool IsForShield) {
    float shieldMultiplier = 1.0f; //We want to pretend it's 1.0f so nothing else messes up

    // For the race of type None, every player tech's shield or hull multiplier other than 1 is
    // multiplied in; other races get 1.
    if (this.TypeData.Type == RaceType.None) {
      //Only the player can get shield upgrades at the moment
      for (int techIndex = 0; techIndex < World.Instance.PlayerTechs.Count; techIndex++) {
        TechType CurrentTech = World.Instance.PlayerTechs[techIndex];

        float multiplierForThisTech = 1;
        if (IsForShield) {
          multiplierForThisTech = CurrentTech.GetData().ShipMultiplier_AttackForAI_DefenseForPlayer_Shield;
        } else {
          multiplierForThisTech = CurrentTech.GetData().ShipMultiplier_AttackForAI_DefenseForPlayer;
        }

        if (multiplierForThisTech != 1) shieldMultiplier *= multiplierForThisTech;
      }
    }
    return shieldMultiplier;
  }

  /// <summary>
  /// AI races multiply in every researched tech's attack multiplier; the race of type None keeps 1
  /// before rage.
  /// </summary>
  public float GetShipAttackPowerMultiplier() {
    //Start at 1 -- the player should never do any tech multiplication
    float outputMultiplier = 1;

    // Techs with a multiplier of exactly 1 are skipped.
    if (this.TypeData.Type != RaceType.None) {
      //Only the AI should be considered for tech multipliers
      for (int techIndex = 0; techIndex < this.ResearchedTechs.Count; techIndex++) {
        TechType CurrentTech = this.ResearchedTechs[techIndex];

        float multiplierForThisTech = CurrentTech.GetData().ShipMultiplier_AttackForAI_DefenseForPlayer;

        if (multiplierForThisTech != 1) outputMultiplier *= multiplierForThisTech;
      }
    }

    // Rage raises attack power the same way it raises ground power.
    if (this.RageMomentum != 0)
      outputMultiplier = outputMultiplier * (1f + this.RageMomentum);

    return outputMultiplier;
  }
  #endregion

  #region OtherThings
  #region actions
  /// <summary>
  /// Inverse of IsSpacefaring.
  /// </summary>
  public bool IsNotSpacefaring {
    get {
      return !IsSpacefaring;
    }
  }

  /// <summary>
  /// The index must be valid, since the action is looked up before anything else.
  /// </summary>
  public void EndAction(int ActionIndex, bool ShouldCheckForLog) {
    EndAction(CurrentActions[ActionIndex], ShouldCheckForLog);
  }
  /// <summary>
  /// Ends an action unless its never-stop rule still holds, then raises war-ended and optional end
  /// hooks.
  /// </summary>
  public void EndAction(RaceAction Action, bool ShouldCheckForLog) {
    // Never-stop rules only apply while months remain.
    if (Action.RemainingMonths > 0) {
      if (Action.TypeData.NeverStopsUnlessLosesAllRequiredPlanetTypes
        && Action.TypeData.RequiresPlanetType.Count > 0) {
        bool found = false;
        for (int i = 0; i < Action.TypeData.RequiresPlanetType.Count; i++) {
          if (this.GetHasPlanetOfType(Action.TypeData.RequiresPlanetType[i])) {
            found = true;
            break;
          }
        }
        if (found)
          return;
      }
      // A moon-needing action stays while any owned planet still has uncolonized moons.
      if (Action.TypeData.NeverStopsUnlessHasNoMoons) {
        MetaMapNode Node = GetPlanetWithResource(StockpileItemType.UncolonizedMoons);
        if (Node != null)
          return;
      }
    }
    // Removal happens before the war check, so GetIsAttacking no longer sees this action.
    this.CurrentActions.Remove(Action);
    // A war-ended hook fires only when neither side still has an attack on the other.
    if (Action.TypeData.IsAttackAction
      && Action.TargetNode != null && Action.TargetNode.Owner != null && Action.TargetNode.Owner.State != null
      && !GetIsAttacking(Action.TargetNode.Owner.State) && !Action.TargetNode.Owner.State.GetIsAttacking(this)) {
      NotificationTypeData.Hook_WarEnded(this.TypeData.Type, Action.TargetNode.Owner.Type);
    }
    // Only callers passing true raise the action-ended hook.
    if (ShouldCheckForLog) {
      NotificationTypeData.Hook_RaceActionEnded(Action, this.TypeData.Type);
    }
  }
  #endregion

  #region military
  /// <summary>
  /// This returns false once armadas have reached MaxArmadas. Below that it returns true only if
  /// another race has more than a fifth of our count.
  /// </summary>
  public bool GetMayBuildMoreArmadas(){
    // Once the race reaches MaxArmadas, no more may be built.
    int TotalArmadas = GetTotalArmadas();
    if (TotalArmadas >= MaxArmadas) return false;
    // Below the cap, another race with more than a fifth of our count forces building: with 10
    // armadas, any race holding 3 or more forces it.
    int ForcedToBuildShipsTotal = TotalArmadas / 5;
    bool IsForced = false;
    World.Instance.DoForRacesMeeting( null, delegate(RaceState race) {
      if (IsForced) return;
      if (race == this) return;
      int raceTotalArmadas = race.GetTotalArmadas();
      if (raceTotalArmadas > ForcedToBuildShipsTotal) {
        IsForced = true;
      }
    });
    return IsForced;
  }
  #endregion
  #region UIStuff
  /// <summary>
  /// Formats the attitude range name, the number, and war or alliance markers.
  /// </summary>
  public string GetAttitudeString(RaceType Other) {
    int att = GetAttitude(Other);
    // The range name depends only on the attitude number.
    string attitude = AttitudeRangeTypeData.GetRangeFor(att).GetData().Name;

    string atWar = string.Empty;
    // War in either direction adds the war marker.
    if (GetIsAttacking(Other.GetData().State) || Other.GetData().State.GetIsAttacking(this)) {
      atWar = Language.Current.GetValue("AtWar");
    }
    string allied = string.Empty;
    if (this.CurrentAlliance != AllianceType.None && this.CurrentAlliance == Other.GetData().State.CurrentAlliance) {
      allied = Language.Current.GetValue("Allied");
    }
    // The buffer is a shared temporary, released in the finally block even if formatting throws.
    ZenmevelCharacterBuffer chars = ZenmevelCharacterBuffer.AcquireTemporaryBuffer();
    try {
      chars.Add(attitude);
      chars.Add(" (");
      chars.Add(att);
      chars.Add(")");
      chars.Add(atWar);
      chars.Add(allied);
      return chars.ToString();
    } finally {
      // Release must follow every acquire, so ToString runs before this.
      ZenmevelCharacterBuffer.ReleaseTemporaryBuffer();
    }
  }

  /// <summary>
  /// Formats the influence range name and number with the same temporary buffer pattern.
  /// </summary>
  public string GetInfluenceString() {
    int inf = Influence;
    string influence = InfluenceRangeTypeData.GetRangeFor(inf).GetData().Name;
    ZenmevelCharacterBuffer chars = ZenmevelCharacterBuffer.AcquireTemporaryBuffer();
    try {
      chars.Add(influence);
      chars.Add(" (");
      chars.Add(inf);
      chars.Add(")");

      return chars.ToString();
    } finally {
      ZenmevelCharacterBuffer.ReleaseTemporaryBuffer();
    }
  }
  #endregion

  /// <summary>
  /// Counts races at war with us in either direction, plus one for internal war.
  /// </summary>
  public int GetNumberOfWars() {
    int amount = 0;
    World.Instance.DoForRacesMeeting( null, delegate(RaceState them) {
      if (this == them)
        return; //skip ourselves
      if (!GetIsAttacking(them) && !them.GetIsAttacking(this))
        return;
      amount++;
    });
    if (CurrentState == RaceStatus.InternalWar)
      amount++;
    return amount;
  }

  /// <summary>
  /// Returns the first drastic current action, or null.
  /// </summary>
  public RaceAction GetCurrentDrasticAction() {
    RaceAction drasticAction = null;
    this.DoForActions(delegate(RaceAction action) {
      if (drasticAction != null) return;//already found, we want the first
      if (!action.TypeData.IsDrasticAction)
        return;
      drasticAction = action;
    });
    return drasticAction;
  }

  /// <summary>
  /// Returns 0 once spacefaring; otherwise estimates time to spacefaring from the development
  /// action's remaining months.
  /// </summary>
  public int GetSecondsRemainingUntilSpacefaringDisplayOnly() {
    //Purely relative only -- I'm not even sure calling this function is a good idea, have to study impact of the usage
    if (this.IsSpacefaring)
      return 0;
    int timeRemaining = 0;
    DoForActions(delegate(RaceAction action) {
      if (action.TypeData.Type != RaceActionType.DevelopSpacefaringTechnology)
        return;
      // Each remaining month counts as 20, and several development actions would add up.
      timeRemaining += action.RemainingMonths * Mathf.RoundToInt(20);
    });
    if (timeRemaining > 0) {
      // Progress already made this month is subtracted only when some time remains.
      timeRemaining -= Mathf.RoundToInt((float)World.Instance.SecondsProgressTowardNextMonth);
    }
    return timeRemaining;
  }

  /// <summary>
  /// Same as the overload with a centerpiece type of None.
  /// </summary>
  public Armada CreateNewRaceArmada() {
    return CreateNewRaceArmada(ShipType.None);
  }

  /// <summary>
  /// Sizes a new armada: power is a quarter of the average base power per armada, at least 1,
  /// raised to an era floor by years elapsed; flotillas start at the planet count and may rise once
  /// with power.
  /// </summary>
  public Armada CreateNewRaceArmada(ShipType CenterpieceType) {
    int targetPower = 0;
    int currentArmadaCount = GetTotalArmadas();
    // With no armadas, power starts at 1.
    if (currentArmadaCount > 0) {
      targetPower = GetTotalBaseArmadaPower() / currentArmadaCount / 4; // a quarter of what they would have if the ships were equally apportioned
    }
    if (targetPower < 1)
      targetPower = 1;

    int numberOfPlanets = GetNumberOfOwnedPlanets();
    if (numberOfPlanets < 1)
      numberOfPlanets = 1;

    // Elapsed years select the era floors below.
    float YearsIn = Configuration.GetYearsForSolarMonths(World.Instance.SolarMonths);

    // Example at 30 years: 120 base power over 6 armadas gives 5, below the floor of 18, so power
    // is redrawn from Next(17, 21); with one planet, any result of 10 or more lifts flotillas to
    // 2.
    if (YearsIn > 63) {
      if (targetPower < 40) {
        targetPower = Configuration.PermanentRandom.Next(38, 44);
      }
      // The else-if chain lets flotillas rise by only one step per call.
      if (numberOfPlanets < 2 && targetPower >= 10) {
        numberOfPlanets = 2;
      } else if (numberOfPlanets < 3 && targetPower >= 18) {
        numberOfPlanets = 3;
      } else if (numberOfPlanets < 4 && targetPower >= 25) {
        numberOfPlanets = 4;
      } else if (numberOfPlanets < 5 && targetPower >= 33) {
        numberOfPlanets = 5;
      }
    } else if (YearsIn > 54) {
      if (targetPower < 31) {
        targetPower = Configuration.PermanentRandom.Next(30, 35);
      }
      if (numberOfPlanets < 2 && targetPower >= 10) {
        numberOfPlanets = 2;
      } else if (numberOfPlanets < 3 && targetPower >= 18) {
        numberOfPlanets = 3;
      } else if (numberOfPlanets < 4 && targetPower >= 25) {
        numberOfPlanets = 4;
      } else if (numberOfPlanets < 5 && targetPower >= 33) {
        numberOfPlanets = 5;
      }
    } else if (YearsIn > 45) {
      if (targetPower < 26) {
        targetPower = Configuration.PermanentRandom.Next(25, 29);
      }
      if (numberOfPlanets < 2 && targetPower >= 10) {
        numberOfPlanets = 2;
      } else if (numberOfPlanets < 3 && targetPower >= 18) {
        numberOfPlanets = 3;
      } else if (numberOfPlanets < 4 && targetPower >= 25) {
        numberOfPlanets = 4;
      }
    } else if (YearsIn > 36) {
      if (targetPower < 22) {
        targetPower = Configuration.PermanentRandom.Next(21, 24);
      }
      if (numberOfPlanets < 2 && targetPower >= 10) {
        numberOfPlanets = 2;
      } else if (numberOfPlanets < 3 && targetPower >= 18) {
        numberOfPlanets = 3;
      } else if (numberOfPlanets < 4 && targetPower >= 25) {
        numberOfPlanets = 4;
      }
    } else if (YearsIn > 27) {
      if (targetPower < 18) {
        targetPower = Configuration.PermanentRandom.Next(17, 21);
      }
      if (numberOfPlanets < 2 && targetPower >= 10) {
        numberOfPlanets = 2;
      } else if (numberOfPlanets < 3 && targetPower >= 18) {
        numberOfPlanets = 3;
      }
    } else if (YearsIn > 18) {
      if (targetPower < 14) {
        targetPower = Configuration.PermanentRandom.Next(11, 16);
      }
      if (numberOfPlanets < 2 && targetPower >= 10) {
        numberOfPlanets = 2;
      } else if (numberOfPlanets < 3 && targetPower >= 18) {
        numberOfPlanets = 3;
      }
    } else if (YearsIn > 9) {
      if (targetPower < 10) {
        targetPower = Configuration.PermanentRandom.Next(9, 13);
      }
      if (numberOfPlanets < 2 && targetPower >= 10) {
        numberOfPlanets = 2;
      }
    } else {
      if (targetPower < 6) {
        targetPower = Configuration.PermanentRandom.Next(5, 8);
      }
      if (numberOfPlanets < 2 && targetPower >= 10) {
        numberOfPlanets = 2;
      }
    }


    return CreateNewRaceArmada(CenterpieceType, targetPower, numberOfPlanets);
  }

  /// <summary>
  /// Builds the armada with exact power and flotillas, then runs its consistency checks.
  /// </summary>
  public Armada CreateNewRaceArmada(ShipType CenterpieceType, int Power, int Flotillas) {
    Armada result = Armada.Create(CenterpieceType);
    result.AddPower(Power);
    result.AddFlotillas(Flotillas);
    // Checks run after power and flotillas are both added.
    result.DoConsistencyChecks();
    return result;
  }

  /// <summary>
  /// Owning any planet is enough; otherwise an owned outpost with a positive defense-ship
  /// multiplier counts.
  /// </summary>
  public bool GetHasUnsuppressedShipProducer() {
    bool foundOne = false;
    this.DoForPlanets( delegate(MetaMapNode planet) {
      foundOne = true;
    });
    // Outposts are only checked when no planet was found.
    if (!foundOne) {
      this.DoForOutposts( delegate(MetaMapNode outpost) {
        if (outpost.TypeData.DefenseShipMultiplier <= 0)
          return;
        foundOne = true;
      });
    }
    return foundOne;
  }

  #region ModifierStuff
  /// <summary>
  /// Counts active modifiers of one type; duplicates each count, and each one applies its effect
  /// separately.
  /// </summary>
  public int GetCountOfActiveModifiersOfType(MetagameModifierType Type) {
    int Total = 0;
    for (int i = 0; i < this.Modifiers.Count; i++) {
      if (Modifiers[i].Modifier == Type)
        Total++;
    }
    return Total;
  }
  #endregion

  #region DiplomacyStuffThatIIsaBitLazy
  /// <summary>
  /// Calls the processor for each race at war with us in either direction.
  /// </summary>
  public void DoForRacesIAmAtWarWith( RaceState.ProcessorDelegate Processor ) {
    World.Instance.DoForRacesMeeting( null, delegate(RaceState race) {
      if (race == this) return;
      if (!race.GetIsAttacking(this) && !this.GetIsAttacking(race))
        return;
      Processor(race);
    });
  }
  /// <summary>
  /// Unaligned races have no allies, so nothing is called.
  /// </summary>
  public void DoForRacesIAmAlliedWith( RaceState.ProcessorDelegate Processor ) {
    if (this.CurrentAlliance == AllianceType.None)
      return;
    World.Instance.DoForRacesMeeting(null, delegate (RaceState race) {
      if (race == this) return;
      if (race.CurrentAlliance != this.CurrentAlliance)
        return;
      Processor(race);
    });
  }
  #endregion
  #endregion
  /// <summary>
  /// The TheFuzz disease on any owned planet overrides the race's cowardice with 3.
  /// </summary>
  public float GetCowardiceMultiplier() {
    if (this.GetHasDiseaseAnywhere(DiseaseType.TheFuzz))
      return 3;
    return TypeData.CowardiceMultiplier;
  }

  /// <summary>
  /// Adds one probe of ours to a random valid planet; false when no planet qualifies.
  /// </summary>
  public bool SendSpyProbeToRandomValidTarget() {
    // A new bag is built each call, with equal weight for every valid planet.
    ZenmevelRandomDrawBag<MetaMapNode> validSpyTargets = new ZenmevelRandomDrawBag<MetaMapNode>();
    World.Instance.DoForPlanets(delegate (MetaMapNode planet) {
      if (!planet.GetIsValidSpyTarget(this.TypeData.Type))
        return;
      validSpyTargets.AddItem(planet, 1);
    });
    if (!validSpyTargets.GetHasItems())
      return false;
    // The draw is uniform because all weights are 1.
    MetaMapNode target = validSpyTargets.PickRandomItemAndReplace(Configuration.PermanentRandom);
    // Probes are counted per race on the target planet.
    target.SpyProbesByRace[this.TypeData.Type]++;
    return true;
  }

  /// <summary>
  /// Delegate types used by race-filtering and race-visiting helpers.
  /// </summary>
  public delegate bool EvaluatorDelegate(RaceState ItemToEvaluate);
  public delegate void ProcessorDelegate(RaceState Item);
}
