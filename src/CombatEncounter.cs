/*
 * Builds and runs one battle. Create takes a contract, a scenario and any other involved map
 * nodes. It adds combat sides and sets how each pair regards the other. It then places scenario
 * objects, goodie constellations, armadas, the player ship and debris, in that order. Before each
 * phase it reseeds the shared World.Instance.CombatRandom with the same seed, so each phase draws
 * the same numbers however many earlier phases used. DoCombatStep then advances the battle each
 * frame, and SerializeTo and DeserializeFrom write and read its state in the same fixed field
 * order. Sides[0] is the player side and Sides[1] the first AI side, and several helpers look them
 * up by those indices.
 */
using Zenmevel.Universal;
using System;
using System.Collections.Generic;
using Vector2=UnityEngine.Vector2;

using UnityEngine;

/// <summary>
/// One instance holds one battle and is published as World.Instance.CurrentCombat by both Create
/// and DeserializeFrom. The constructor is private, so those two methods are the only ways an
/// instance is made.
/// </summary>
public class CombatEncounter {
  #region CombatEnemyFlagshipPlaceholder
  /// <summary>
  /// A name and ID pair with its own read and write methods. The field order Name then ID is shared
  /// by SerializeTo and DeserializeFrom and must stay the same in both.
  /// </summary>
  public class CombatEnemyFlagshipPlaceholder {
    public string Name;
    public int ID;

    /// <summary>
    /// Private, so instances come only from Create or DeserializeFrom.
    /// </summary>
    private CombatEnemyFlagshipPlaceholder() { }
    public static CombatEnemyFlagshipPlaceholder Create(string Name, int ID) {
      return new CombatEnemyFlagshipPlaceholder() {
        Name = Name,
        ID = ID
      };
    }
    /// <summary>
    /// The network flag does not change what is written. Name goes first and ID second, matching
    /// the read order in DeserializeFrom.
    /// </summary>
    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork ) {
      Buffer.AddItem(Name)
            .AddItem(ID);
    }
    /// <summary>
    /// Reads a string and then an Int32, mirroring SerializeTo. The network flag and world version
    /// do not change how it reads.
    /// </summary>
    public static CombatEnemyFlagshipPlaceholder DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion ) {
      CombatEnemyFlagshipPlaceholder result = new CombatEnemyFlagshipPlaceholder() {
        Name = InputBuffer.ReadString(),
        ID = InputBuffer.ReadInt32()
      };
      return result;
    }
  }
  #endregion

  #region variables

  /// <summary>
  /// Create never assigns this field directly. It reads it right after the first
  /// Ship.CreateNewOnServerOnly call. DeserializeFrom reads it from the buffer and then adds it to
  /// the first flock of the player side.
  /// </summary>
  public Ship PlayerShip;
  public Contract RelatedContract;
  /// <summary>
  /// Fractional carry between whole simulated seconds. After DoCombatStep's while loop it is below
  /// 1. For example, 0.7 plus a step of 0.5 gives 1.2, which ticks one second and leaves 0.2.
  /// </summary>
  public float ProgressTowardsNextFullSecond;
  /// <summary>
  /// Compared against Scenario data in GetMayWithdraw and against each flock's CreatedDuringSecond
  /// when removing fleeing flocks.
  /// </summary>
  public int TotalFullSecondsElapsed;
  /// <summary>
  /// Only carried through save and load here. It is read back only from saves at version
  /// SeedingTightness or later, and otherwise stays 0.
  /// </summary>
  public int CommandRoomTurnsPlayed;
  public CombatLocationType Location;
  /// <summary>
  /// Stays 0 unless the location has a gravity well, and balance export forces it back to 0. A
  /// nonzero value indexes SpaceJunkSeverityData.Lookup in DoCombatStep.
  /// </summary>
  public int SpaceJunkSeverity;
  /// <summary>
  /// Countdown to the next junk burst. At zero or below no burst is pending, and DoCombatStep
  /// rearms it only while natural junk is under the severity's cap.
  /// </summary>
  public float SecondsLeftUntilNextSpaceJunkSpawn;
  /// <summary>
  /// Backing field for IsPlayerWithdrawing. It is public so DeserializeFrom can restore it
  /// directly, which skips the setter and so keeps the saved countdown instead of restarting it at
  /// 10.
  /// </summary>
  public bool _IsPlayerWithdrawing;
  /// <summary>
  /// Starts at 10 when withdrawal begins and is reduced by each step's delta time while
  /// withdrawing.
  /// </summary>
  public float SecondsLeftUntilWithdrawSuccessful;
  /// <summary>
  /// Counts troop ships that reached the drop zone in SmuggleInResistanceFighters. In
  /// SmuggleInSpacefaringTech it counts the player ship's single drop-off, and it is checked there
  /// to stop a second one.
  /// </summary>
  public int DeliveriesMade;
  public bool EnemyShipHasDirectlyFiredOnPlayerShip;
  /// <summary>
  /// When false, RenderTextboxStuff zeroes the tooltip timer so tooltips close. Saves older than
  /// CombatDetails load it as true.
  /// </summary>
  public bool HasOptedIntoActionMode;
  /// <summary>
  /// Incremented once per simulated second in DoCombatStep. Nothing in this class resets it.
  /// </summary>
  public int TotalFullSecondsElapsedSinceLastSquadronDeployment;
  /// <summary>
  /// Decremented once per simulated second while above zero, so it never goes negative here.
  /// </summary>
  public int EMPSecondsRemaining;
  /// <summary>
  /// Number of ice chunks present right after initial debris seeding. DoCombatStep tops the ice
  /// chunk count back up to this number.
  /// </summary>
  public int IceChunkLevel;
  public float SecondsLeftUntilNextIceChunkSpawn;
  /// <summary>
  /// Farthest distance of any ship from CombatCenter when Create finishes, with a floor of 2800 for
  /// protection missions. The debris radius helpers add it to their base values.
  /// </summary>
  public int OverallRadiusAtStart;
  public ScenarioType Scenario;
  /// <summary>
  /// Only carried through save and load in this class.
  /// </summary>
  public int BargainingPowerGainedInCombat;
  public IGameImage BackgroundImage;
  /// <summary>
  /// DoCombatStep does nothing while this is false. A load that is not from the network sets it
  /// back to false.
  /// </summary>
  public bool HasCombatStarted;
  public bool DebugLogWrite;
  public bool DebugLogDamageTaken;
  private float blowingDust_Alpha;
  private float blowingDust_SlowUVX;
  private float blowingDust_SlowUVY;
  private float blowingDust_FastUVX;
  private float blowingDust_FastUVY;

  /// <summary>
  /// An empty name means SetBackgroundImage loads nothing and BackgroundImage stays unset.
  /// </summary>
  public string BackgroundImageName = string.Empty;
  /// <summary>
  /// DoCombatStep steps each shot and removes it in place when its step logic reports it finished.
  /// </summary>
  public readonly List<Shot> Shots = new List<Shot>();
  public readonly List<Debris> DebrisObjects = new List<Debris>();

  /// <summary>
  /// This is cleared at the start of every round
  /// </summary>
  public readonly List<RaceType> RacesAlerted = new List<RaceType>();

  /// <summary>
  /// Create's last fallback for placing the player ship uses the first entry's centre. SeedArmada
  /// can assign flagships to a random entry.
  /// </summary>
  public readonly List<Constellation> Constellations = new List<Constellation>();
  /// <summary>
  /// Filled during enemy seeding with the IDs of involved nodes beyond the contract's own node. It
  /// is skipped when the scenario prevents extra sides.
  /// </summary>
  public readonly List<int> OtherInvolvedNodeIDs = new List<int>();
  /// <summary>
  /// Order matters. Create adds the player side first and the first AI side second. GetPlayerSide,
  /// Helper_GetIsSidePartOf and the practice team lookups all rely on those indices.
  /// </summary>
  public readonly List<CombatSide> Sides = new List<CombatSide>();
  public PartitionedSpace PartitionedSpace = new PartitionedSpace();

  /// <summary>
  /// Filled by Create with 72 points on a 4000-unit ring, one every 5 degrees, around the average
  /// position of the non-stooging enemy flocks.
  /// </summary>
  public readonly List<ZenmevelPoint> RoamingFlagshipStoogingPoints = new List<ZenmevelPoint>();

  public readonly float[] SquadronButtonRecentlyClickedTimes = new float[30];
  #endregion

  #region Constructor
  /// <summary>
  /// Picks a seed and reseeds the shared combat random: the saved practice seed in combat practice,
  /// otherwise a fresh draw from Configuration.PermanentRandom. Both Create and DeserializeFrom
  /// pass through here, and Create reseeds again later.
  /// </summary>
  private CombatEncounter() {
    int worldSeed;
    if ( World.Instance.IsCombatPractice ) {
      worldSeed = Game.Instance.GameSettings.LastCombatPracticeRandomSeed;
    } else {
      worldSeed = Configuration.PermanentRandom.Next();
    }
    World.Instance.CombatRandom.ReinitializeWithSeed(worldSeed);
  }
  #endregion

  #region Creation
  private static readonly ZenmevelRandomDrawBag<FlockBehaviorType> tempStatic_EnemyFlagshipBehavior = new ZenmevelRandomDrawBag<FlockBehaviorType>();
  private static readonly ZenmevelRandomDrawBag<ShipType> tempStatic_PowerupTypes = new ZenmevelRandomDrawBag<ShipType>();
  /// <summary>
  /// Reused by GetRacesEligibleForRadialScannerPirateSpawn, which clears and returns this same
  /// list. A caller that keeps the result across a second call sees it overwritten.
  /// </summary>
  private static readonly List<RaceType> tempStatic_GetRacesEligibleForRadialScannerPirateSpawn = new List<RaceType>();
  /// <summary>
  /// Builds the whole battle and stores it in World.Instance.CurrentCombat. The order is: location
  /// and background, player side and ship, first AI side, extra sides and relations, scenario
  /// objects, goodie constellations, armadas, stooging flagships, player position, instant squadron
  /// deploys, start radius, debris, then beginning-of-combat logic. SpaceJunk only takes effect at
  /// locations with a gravity well.
  /// </summary>
  public static void Create(string BackgroundImageName, Contract RelatedContract, ScenarioType Scenario, List<MetaMapNode> OtherInvolvedNodes, CombatLocationType Location, int SpaceJunk = 0) {
    World world = World.Instance;
    CombatEncounter result = new CombatEncounter();
    // Published before any side or ship exists, so anything reached from here through
    // World.Instance.CurrentCombat sees this encounter.
    world.CurrentCombat = result;

    result.BackgroundImageName = BackgroundImageName;
    result.RelatedContract = RelatedContract;
    result.Scenario = Scenario;

    // In practice mode the scenario may not allow the location passed in. If so, the combat random
    // is reseeded with the practice seed and an allowed location is drawn. With three allowed
    // types, Next(0, 3) picks index 0, 1 or 2.
    if ( World.Instance.IsCombatPractice ) {
      //go ahead and roll the scenario location over again, if we don't match here, since that's been hijacked
      if ( result.Scenario.GetData().AllowedLocationTypes.Count > 0 &&
           !result.Scenario.GetData().AllowedLocationTypes.Contains( Location ) ) {
        int practiceSeed = Game.Instance.GameSettings.LastCombatPracticeRandomSeed;
        World.Instance.CombatRandom.ReinitializeWithSeed(practiceSeed);
        Location = result.Scenario.GetData().AllowedLocationTypes[World.Instance.CombatRandom.Next(0, result.Scenario.GetData().AllowedLocationTypes.Count)];
      }
    }

    result.Location = Location;
    // A location without a gravity well keeps SpaceJunkSeverity at 0, whatever value was passed.
    if ( result.Location.GetData().GravWellIntensity > 0 ) {
      result.SpaceJunkSeverity = SpaceJunk;
    }
    // Balance export overrides the location choice above with empty space and turns off junk.
    if ( World.Instance.IsBalanceExport ) {
      result.Location = CombatLocationType.EmptySpace;
      result.SpaceJunkSeverity = 0;
    }
    // A location with its own background replaces the caller's background name.
    if ( result.Location.GetData().SpecialBackground != null && result.Location.GetData().SpecialBackground != string.Empty ) {
      result.BackgroundImageName = result.Location.GetData().SpecialBackground;
    }

    result.SetBackgroundImage();
    // Sides is still empty at this point, so only the background image is preloaded here.
    result.PreloadAllImages();

    // 7200 in general, or 3600 for SmuggleInResistanceFighters (see
    // GetEffectiveCombatShipSpawnRadius).
    int effectiveCombatShipSpawnradius = result.GetEffectiveCombatShipSpawnRadius();

    // The player side must be added first so that it sits at index 0.
    result.Sides.Add(CombatSide.Create(true, RaceType.None));
    // The player ship gets its own flock on the player side. The next line reads
    // result.PlayerShip, which is not assigned in this method.
    Ship.CreateNewOnServerOnly(result.GetPlayerSide().GetNewFlock(), World.Instance.HomeFleet.ShipType, PilotType.None, null, true);
    // Carries over hull damage and each special ability, with its spent ammunition, from the home
    // fleet. Each new system sits at Count - 1 right after it is added.
    result.PlayerShip.HullStrengthLost = World.Instance.HomeFleet.LostHullHealth;
    for ( int i = 0; i < World.Instance.HomeFleet.SpecialAbilities.Count; i++ ) {
      result.PlayerShip.Systems.Add(ShipSystem.Create(result.PlayerShip, World.Instance.HomeFleet.SpecialAbilities[i].SystemType));
      result.PlayerShip.Systems[result.PlayerShip.Systems.Count - 1].SpentAmmunition = World.Instance.HomeFleet.SpecialAbilities[i].LostAmmo;
    }
    result.PlayerShip.Side = result.GetPlayerSide();
    // Passing the radius as both minimum and maximum puts the player on a circle exactly that far
    // from CombatCenter. Part 2 may move the player later.
    result.PlayerShip.SetWorldLocation(Configuration.CombatCenter.GetRandomPointWithinDistance(World.Instance.CombatRandom, effectiveCombatShipSpawnradius, effectiveCombatShipSpawnradius).ToVector2());

    // The first AI-side armada of the contract drives the first AI side. In practice mode the
    // first saved power level and flotilla count override its values.
    Armada armada = RelatedContract.GetFirstAISideArmada();
    if ( World.Instance.IsCombatPractice ) {
      if ( Game.Instance.GameSettings.LastCombatPracticeEnemyPowers.Count > 0 ) {
        armada.BasePowerLevel = Game.Instance.GameSettings.LastCombatPracticeEnemyPowers[0];
      }
      if ( Game.Instance.GameSettings.LastCombatPracticeEnemyFlotillaCounts.Count > 0 ) {
        armada.FlotillaCount = Game.Instance.GameSettings.LastCombatPracticeEnemyFlotillaCounts[0];
      }
    }

    // This seed is reused for every later reinitialisation in Create: the saved practice seed, or
    // the armada's own seed.
    int seed;
    if ( World.Instance.IsCombatPractice ) {
      seed = Game.Instance.GameSettings.LastCombatPracticeRandomSeed;
    } else {
      seed = armada.RandomSeed;
    }
    World.Instance.CombatRandom.ReinitializeWithSeed(seed);

    // The first AI side belongs to the owner of the armada's parent node.
    RaceType firstAIRace = armada.ParentNode.Owner.Type;
    CombatSide firstAISide = CombatSide.Create(false, firstAIRace);
    result.Sides.Add(firstAISide);
    // Index 0 of the saved practice teams belongs to the first AI side. A value of 1 there makes
    // it friendly to the player, and otherwise it starts hostile.
    if ( World.Instance.IsCombatPractice &&
         Game.Instance.GameSettings.LastCombatPracticeEnemyTeams.Count > 0 &&
         Game.Instance.GameSettings.LastCombatPracticeEnemyTeams[0] == 1 ) {
      firstAISide.MakeFriendlyTo(result.GetPlayerSide());
      result.GetPlayerSide().MakeFriendlyTo(firstAISide);
    } else {
      firstAISide.MakeHostileTo(result.GetPlayerSide());
      result.GetPlayerSide().MakeHostileTo(firstAISide);
    }

    // The first AI side is centred one spawn radius east of CombatCenter, for example
    // CombatCenter.X + 7200. Scenario objects and armadas are placed around this point.
    ZenmevelPoint firstAIStartCenter = Configuration.CombatCenter;
    firstAIStartCenter.X = Configuration.CombatCenter.X + effectiveCombatShipSpawnradius;

    #region More sides
    if ( result.Scenario.GetData().FirstSideDeploysRealArmadaAfterUninvolvedSpawnersAreExhausted ) {
      firstAISide.DeploysRealArmadaAfterUninvolvedSpawnersAreExhausted = true;
    }

    // Each other involved node brings its owner race in as a side unless the scenario prevents
    // sides after the first. A race that already has a side reuses it.
    if ( !result.Scenario.GetData().PreventsSidesAfterTheFirst ) {
      int otherInvolvedNodesCount = 0;
      if ( OtherInvolvedNodes != null ) otherInvolvedNodesCount = OtherInvolvedNodes.Count;

      for ( int i = 0; i < otherInvolvedNodesCount; i++ ) {
        MetaMapNode otherNode = OtherInvolvedNodes[i];
        RaceType raceType = otherNode.Owner.Type;

        // Practice team values for other nodes start at index 1, because index 0 belongs to the
        // first AI side. Nodes without a saved entry get team 0.
        int teamValue = 0;
        if ( World.Instance.IsCombatPractice &&
           Game.Instance.GameSettings.LastCombatPracticeEnemyTeams.Count > i + 1 ) {
          teamValue = Game.Instance.GameSettings.LastCombatPracticeEnemyTeams[i + 1];
        }

        CombatSide armadaSide = result.GetSideForRace(raceType);
        if ( armadaSide == null ) {
          armadaSide = CombatSide.Create(false, raceType);
          result.Sides.Add(armadaSide);
        }

        // Sets relations between this node's side and every other side. Sides of the same race
        // become mutually friendly. Relations with the player come from the team value or the
        // race's influence. Relations with other AI sides come from team values or mutual
        // attitudes.
        result.DoForSides((side) => {
          if ( side == armadaSide ) return;

          if ( side.Race == armadaSide.Race ) {
            armadaSide.MakeFriendlyTo(side);
            side.MakeFriendlyTo(armadaSide);
          } else if ( side.IsPlayerSide ) {
            if ( teamValue == 1 ) {
              armadaSide.MakeFriendlyTo(side);
              side.MakeFriendlyTo(armadaSide);
            } else if ( World.Instance.IsCombatPractice ||
                        armadaSide.Race.GetData().State.Influence < -25 ) {
              armadaSide.MakeHostileTo(side);
              side.MakeHostileTo(armadaSide);
            } else if ( armadaSide.Race.GetData().State.Influence < 25 ) {
              armadaSide.MakeNeutralTo(side);
              side.MakeNeutralTo(armadaSide);
            } else {
              armadaSide.MakeFriendlyTo(side);
              side.MakeNeutralTo(armadaSide);
            }
          } else {
            // The practice team for another AI side is read at its side index minus one. The first
            // AI side at index 1 reads teams[0].
            int otherSideIndex = side.GetSideIndex();
            int otherTeamValue = 0;
            if ( World.Instance.IsCombatPractice &&
               Game.Instance.GameSettings.LastCombatPracticeEnemyTeams.Count > otherSideIndex - 1 ) {
              otherTeamValue = Game.Instance.GameSettings.LastCombatPracticeEnemyTeams[otherSideIndex - 1];
            }

            // A shared nonzero team means friendly. Otherwise practice mode, or either attitude
            // below -25, means hostile, and either attitude below 25 means neutral. For example,
            // attitudes of 30 and 10 give neutral because 10 is under 25.
            if ( teamValue != 0 && teamValue == otherTeamValue ) {
              armadaSide.MakeFriendlyTo(side);
              side.MakeFriendlyTo(armadaSide);
            } else if ( World.Instance.IsCombatPractice ||
                 armadaSide.Race.GetData().State.GetAttitude(side.Race) < -25 ||
                 side.Race.GetData().State.GetAttitude(armadaSide.Race) < -25 ) {
              armadaSide.MakeHostileTo(side);
              side.MakeHostileTo(armadaSide);
            } else if ( armadaSide.Race.GetData().State.GetAttitude(side.Race) < 25 ||
                        side.Race.GetData().State.GetAttitude(armadaSide.Race) < 25 ) {
              armadaSide.MakeNeutralTo(side);
              side.MakeNeutralTo(armadaSide);
            } else {
              armadaSide.MakeFriendlyTo(side);
              side.MakeFriendlyTo(armadaSide);
            }

            // Runs after the attitude rules, so it wins. A node already scheduled to auto-resolve
            // a fight with the contract's node is hostile to the first AI side regardless of
            // attitudes.
            if ( otherNode.ScheduledAutoResolveCombatWithNodeID == RelatedContract.ParentNode.PrimaryKeyID ) {
              armadaSide.MakeHostileTo(firstAISide);
              firstAISide.MakeHostileTo(armadaSide);
            }
          }
        });
      }
    }
    // Collects candidate races to join as allies of the first AI side. A race needs attitude 0 or
    // more toward the first AI race, and below 35 it must share that race's non-empty alliance.
    // Races in a different alliance are dropped, and so are races without an unsuppressed ship
    // producer. For example, attitude 20 passes only with a shared alliance.
    if ( result.Scenario.GetData().OpportunisticAlliedSides > 0 ) {
      ZenmevelRandomDrawBag<RaceType> raceBag = new ZenmevelRandomDrawBag<RaceType>();
      World.Instance.DoForRacesMeeting(null, (race) => {
        if ( race.TypeData.Type == firstAIRace ) return;

        if ( race.GetAttitude(firstAIRace) < 0 ) return;
        if ( race.GetAttitude(firstAIRace) < 35 ) {
          //Don't add in those that aren't even high enough relations with the current enemy
          if ( race.CurrentAlliance == AllianceType.None ||
               race.CurrentAlliance != firstAIRace.GetData().State.CurrentAlliance ) {
            return;
          }
        }
        if ( race.CurrentAlliance != AllianceType.None &&
             firstAIRace.GetData().State.CurrentAlliance != AllianceType.None &&
             race.CurrentAlliance != firstAIRace.GetData().State.CurrentAlliance ) {
          //Don't add in those we have a big alliance conflict with, 
          //in the non-capacity-suppressing-war option
          return;
        }

        if ( !race.GetHasUnsuppressedShipProducer() ) return;

        raceBag.AddItem(race.TypeData.Type, 1);
      });
      // Draws without replacement, up to the scenario's count. A drawn race that already has a
      // side is skipped but still uses up one of the draws.
      for ( int i = 0; i < result.Scenario.GetData().OpportunisticAlliedSides; i++ ) {
        if ( !raceBag.GetHasItems() ) break;
        RaceType race = raceBag.PickRandomItemAndDoNotReplace(World.Instance.CombatRandom);
        if ( result.GetSideForRace(race) == null ) {
          result.Sides.Add(CombatSide.Create(false, race));
          result.Sides[result.Sides.Count - 1].IsOpportunisticSide = true;
          firstAISide.MakeFriendlyTo(result.Sides[result.Sides.Count - 1]);
          result.Sides[result.Sides.Count - 1].MakeFriendlyTo(firstAISide);
        }
      }
    }
    // Collects candidate races to join as enemies of the first AI side. Races in the same alliance
    // are dropped. A race with attitude above -35 passes only when both it and the first AI race
    // belong to alliances, which by then means different ones. For example, attitude -10 with
    // rival alliances passes.
    if ( result.Scenario.GetData().OpportunisticEnemySides > 0 ) {
      ZenmevelRandomDrawBag<RaceType> raceBag = new ZenmevelRandomDrawBag<RaceType>();
      World.Instance.DoForRacesMeeting(null, (race) => {
        if ( race.TypeData.Type == firstAIRace ) return;

        if ( race.CurrentAlliance != AllianceType.None &&
             firstAIRace.GetData().State.CurrentAlliance != AllianceType.None &&
             race.CurrentAlliance == firstAIRace.GetData().State.CurrentAlliance ) {
          //Don't add in those truly allied with, in the in-playthrough balance-suppressing-war option
          return;
        }

        if ( race.GetAttitude(firstAIRace) > -35 ) {
          //Don't add in those that aren't even hostile enough
          if ( race.CurrentAlliance == AllianceType.None || 
               firstAIRace.GetData().State.CurrentAlliance == AllianceType.None) {
            return;
          }
        }

        if ( !race.GetHasUnsuppressedShipProducer() ) return;

        raceBag.AddItem(race.TypeData.Type, 1);
      });
      for ( int i = 0; i < result.Scenario.GetData().OpportunisticEnemySides; i++ ) {
        if ( !raceBag.GetHasItems() ) break;
        RaceType race = raceBag.PickRandomItemAndDoNotReplace(World.Instance.CombatRandom);
        if ( result.GetSideForRace(race) == null ) {
          result.Sides.Add(CombatSide.Create(false, race));
          result.Sides[result.Sides.Count - 1].IsOpportunisticSide = true;
          firstAISide.MakeHostileTo(result.Sides[result.Sides.Count - 1]);
          result.Sides[result.Sides.Count - 1].MakeHostileTo(firstAISide);
        }
      }
    }

    // These two scenarios add the contract's related race as a side friendly to the player and
    // hostile to the first AI side. This is skipped when the race is None or already has a side.
    switch ( result.Scenario ) {
      case ScenarioType.AttackedByAFA:
      case ScenarioType.AttackPlanetaryDefensiveArmadas: {
        if ( result.RelatedContract.RelatedFirstRace == RaceType.None ) break;
        if ( result.GetSideForRace(result.RelatedContract.RelatedFirstRace) != null ) break;

        result.Sides.Add(CombatSide.Create(false, result.RelatedContract.RelatedFirstRace));
        result.GetPlayerSide().MakeFriendlyTo(result.Sides[result.Sides.Count - 1]);
        result.Sides[result.Sides.Count - 1].MakeFriendlyTo(result.GetPlayerSide());
        firstAISide.MakeHostileTo(result.Sides[result.Sides.Count - 1]);
        result.Sides[result.Sides.Count - 1].MakeHostileTo(firstAISide);
      }
      break;
    }

    // The contract type's rules replace the scenario's rules when the contract defines any.
    List<AllegianceRule> rules = result.RelatedContract.TypeData.AllegianceRules_OverridesScenarioRules;
    if ( rules.Count <= 0 ) {
      rules = result.Scenario.GetData().AllegianceRules;
    }
    for ( int i = 0; i < rules.Count; i++ ) {
      AllegianceRule rule = rules[i];

      // For each ordered pair of distinct sides that fall in the rule's Source and Target groups,
      // the result is applied in both directions. A pair matching both ways is therefore set twice
      // by the same rule.
      result.DoForSides((side) => {
        if ( !result.Helper_GetIsSidePartOf(side, rule.Source) ) return;
        result.DoForSides((otherSide) => {
          if ( side == otherSide ) return;
          if ( !result.Helper_GetIsSidePartOf(otherSide, rule.Target) ) return;

          // Conditional results are first reduced to ALLIED, NEUTRAL or HOSTILE using each side's
          // relations value with the other. Both directions must meet the threshold.
          AllegianceRuleResult effectiveResult = rule.Result;
          switch ( effectiveResult ) {
            // For example, relations of 30 and 20 under the at-least-25 rule give NEUTRAL, because
            // 20 is below 25.
            case AllegianceRuleResult.ALLIED_IF_RELATIONS_AT_LEAST_25_NEUTRAL_OTHERWISE:
            int minLevel = 0;
            switch ( effectiveResult ) {
              case AllegianceRuleResult.ALLIED_IF_RELATIONS_AT_LEAST_25_NEUTRAL_OTHERWISE: minLevel = 25; break;
            }
            if ( side.GetRelationsValueWith(otherSide) < minLevel ||
                 otherSide.GetRelationsValueWith(side) < minLevel ) {
              effectiveResult = AllegianceRuleResult.NEUTRAL;
            } else {
              effectiveResult = AllegianceRuleResult.ALLIED;
            }
            break;
            // For example, under the at-least-zero rule, relations of 5 and -1 give HOSTILE, while
            // 5 and 0 give NEUTRAL.
            case AllegianceRuleResult.NEUTRAL_IF_RELATIONS_AT_LEAST_ZERO_HOSTILE_OTHERWISE:
            case AllegianceRuleResult.NEUTRAL_IF_RELATIONS_AT_LEAST_25_HOSTILE_OTHERWISE:
            int maxLevel = 0;
            switch ( effectiveResult ) {
              case AllegianceRuleResult.NEUTRAL_IF_RELATIONS_AT_LEAST_ZERO_HOSTILE_OTHERWISE: maxLevel = 0; break;
              case AllegianceRuleResult.NEUTRAL_IF_RELATIONS_AT_LEAST_25_HOSTILE_OTHERWISE: maxLevel = 25; break;
            }
            if ( side.GetRelationsValueWith(otherSide) < maxLevel ||
                 otherSide.GetRelationsValueWith(side) < maxLevel ) {
              effectiveResult = AllegianceRuleResult.HOSTILE;
            } else {
              effectiveResult = AllegianceRuleResult.NEUTRAL;
            }
            break;
          }

          // Any result other than these three leaves the pair's relations unchanged.
          switch ( effectiveResult ) {
            case AllegianceRuleResult.ALLIED:
              side.MakeFriendlyTo(otherSide);
              otherSide.MakeFriendlyTo(side);
              break;
            case AllegianceRuleResult.NEUTRAL:
              side.MakeNeutralTo(otherSide);
              otherSide.MakeNeutralTo(side);
              break;
            case AllegianceRuleResult.HOSTILE:
              side.MakeHostileTo(otherSide);
              otherSide.MakeHostileTo(side);
              break;
          }
        });
      });
    }
    // Scenario flag rules set a per-side flag on every side in the target group. Later steps, such
    // as SeedArmada, read these flags.
    for ( int i = 0; i < result.Scenario.GetData().SideFlagRules.Count; i++ ) {
      SideFlagRule rule = result.Scenario.GetData().SideFlagRules[i];

      result.DoForSides((side) => {
        if ( !result.Helper_GetIsSidePartOf(side, rule.Target) ) return;

        side.ScenarioFlags[rule.Flag] = rule.Result;
      });
    }
    #endregion More sides

    #region Player seeding
    // Stays at zero unless a scenario sets it. Part 2 uses it only when both coordinates are above
    // zero, and otherwise searches for a free spot.
    Vector2 playerStartPoint = ZenmevelPoint.ZeroZeroPoint.ToVector2();
    #endregion Player seeding

    #region Scenario seeding
    // Reseeded so that scenario seeding draws the same numbers whatever the relation setup used.
    world.CombatRandom.ReinitializeWithSeed(seed);
    switch ( result.Scenario ) {
      case ScenarioType.RaidPirateConvoy:
      case ScenarioType.FreighterConvoy:
      int numFreighters;
      if ( result.Scenario == ScenarioType.FreighterConvoy ) {
        // FreighterConvoy draws 3 to 6 freighters and RaidPirateConvoy 2 to 4, inclusive. They
        // share one ring-formation flock 200 to 300 units from the first AI centre.
        numFreighters = world.CombatRandom.NextInclus(3, 6);
      } else {
        numFreighters = world.CombatRandom.NextInclus(2, 4);
      }

      ShipType freighterType = ShipType.Freighter;
      Flock freighterFlock = firstAISide.GetNewFlock();
      freighterFlock.Behavior = FlockBehaviorType.None;
      freighterFlock.Formation = FlockFormationType.Ring;
      for ( int i = 0; i < numFreighters; i++ ) {
        Ship freighter = Ship.CreateNewOnServerOnly(freighterFlock, freighterType, PilotType.None, null);
        freighter.SetWorldLocation(firstAIStartCenter.GetRandomPointWithinDistance(world.CombatRandom, 200, 300).ToVector2());
        freighter.AIGuardTarget = true;
        freighter.AIAttackTarget = true;
        // The player may not shoot these freighters, but may board them: for raw resources in a
        // freighter convoy, or for a bribe item in a pirate convoy. DoCombatStep handles the
        // boarding.
        freighter.PlayerNotAllowedToShoot = true;
        if ( result.Scenario == ScenarioType.FreighterConvoy ) {
          freighter.PlayerMayBoardToStealRawResources = true;
        } else {
          freighter.PlayerMayBoardToStealBribeItem = true;
        }
      }
      break;
      case ScenarioType.CaptureCivilianOutpost:
      case ScenarioType.DestroyMilitaryOutpost:
      case ScenarioType.CaptureTechnology:
      case ScenarioType.DestroyPirateBase: {
        // One target, or three for DestroyPirateBase. CaptureCivilianOutpost picks a science or
        // manufacturing outpost with a coin flip.
        int numToSpawn = 1;
        ShipType typeToSpawn;
        switch ( result.Scenario ) {
          case ScenarioType.DestroyPirateBase:
          typeToSpawn = ShipType.PirateBase;
          numToSpawn = 3;
          break;
          case ScenarioType.DestroyMilitaryOutpost:
          typeToSpawn = ShipType.MilitaryOutpost;
          break;
          case ScenarioType.CaptureTechnology:
          typeToSpawn = ShipType.OrbitalScienceLab;
          break;
          case ScenarioType.CaptureCivilianOutpost:
          default:
          typeToSpawn = world.CombatRandom.NextBool() ? ShipType.ScienceOutpost : ShipType.ManufacturingOutpost;
          break;
        }

        for ( int i = 0; i < numToSpawn; i++ ) {
          Flock flock = firstAISide.GetNewFlock();
          flock.Behavior = FlockBehaviorType.None;
          flock.Formation = FlockFormationType.None;
          Ship outpost = Ship.CreateNewOnServerOnly(flock, typeToSpawn, PilotType.None, null);
          // Each target gets its own flock exactly 2000 units from the first AI centre, plus a
          // single ring of defences placed around its position from a generated template.
          outpost.SetWorldLocation(firstAIStartCenter.GetRandomPointWithinDistance(world.CombatRandom, 2000, 2000).ToVector2());
          outpost.AIGuardTarget = true;
          outpost.AIAttackTarget = true;
          ConstellationStyle style = ConstellationStyle.SingleRing;
          ConstellationTemplate singleDefenseRingTemplate = style.GetData().GenerateTemplate(ShipType.None, true);
          singleDefenseRingTemplate.PlaceTemplate(firstAISide, firstAIRace, PilotType.None, outpost.WorldLocation.ToZenmevelPoint());
        }
      }
      break;
      case ScenarioType.RaidHydralTechnologyLab: {
        ShipType labType = ShipType.HydralTechnologyLab;
        Flock labFlock = firstAISide.GetNewFlock();
        labFlock.Behavior = FlockBehaviorType.None;
        labFlock.Formation = FlockFormationType.None;
        Ship lab = Ship.CreateNewOnServerOnly(labFlock, labType, PilotType.None, null);
        lab.SetWorldLocation(firstAIStartCenter.GetRandomPointWithinDistance(world.CombatRandom, 200, 300).ToVector2());
      }
      break;
      // The player keeps its current spot as the start point. The drop zone is placed on the line
      // from the player through CombatCenter, one spawn radius (3600 in this scenario) from the
      // centre, then jittered 200 to 300 units.
      case ScenarioType.SmuggleInResistanceFighters: {
        playerStartPoint = result.PlayerShip.WorldLocation;
        float angle = result.PlayerShip.WorldLocation.GetAngleToDegrees(Configuration.CombatCenter);
        ZenmevelPoint seedCenter = Configuration.CombatCenter.GetPointAtAngleAndDistance(angle, effectiveCombatShipSpawnradius);
        Vector2 dropZoneSeedCenter = seedCenter.ToVector2();
        Ship dropZone = Ship.CreateNewOnServerOnly(result.GetPlayerSide().GetNewFlock(), ShipType.DropZone, PilotType.None, null);
        dropZone.SetWorldLocation(
          dropZoneSeedCenter.GetRandomPointWithinDistance(world.CombatRandom, 200, 300).ToVector2()
        );



        // The troop side reuses the related race's side or creates one. It gets no armada and runs
        // AI only for its first living flock. It is neutral to the player and hostile to every
        // other side.
        CombatSide troopSide = result.GetSideForRace(result.RelatedContract.RelatedFirstRace);
        if ( troopSide == null ) {
          troopSide = CombatSide.Create(false, result.RelatedContract.RelatedFirstRace);
          result.Sides.Add(troopSide);
        }
        troopSide.ScenarioFlags[SideScenarioFlag.HasNoArmada] = true;
        troopSide.ScenarioFlags[SideScenarioFlag.OnlyDoesAIForFirstLivingFlock] = true;
        result.DoForSides((side) => {
          if ( side == troopSide ) return;
          if ( side.IsPlayerSide ) {
            troopSide.MakeNeutralTo(side);
            side.MakeNeutralTo(troopSide);
          } else {
            troopSide.MakeHostileTo(side);
            side.MakeHostileTo(troopSide);
          }
        });

        // Five Buddy flocks of two troop ships each, so 10 ships, start 200 to 300 units from the
        // player.
        int flockCount = 5;
        int shipsPerFlockCount = 2;
        ShipType shipType = ShipType.TroopShip;
        for ( int i = 0; i < flockCount; i++ ) {
          Flock enemyTroopFlock = troopSide.GetNewFlock();
          enemyTroopFlock.Behavior = FlockBehaviorType.Buddy;
          enemyTroopFlock.Formation = FlockFormationType.FollowTheLeader;

          for ( int j = 0; j < shipsPerFlockCount; j++ ) {
            Ship enemyTroopTransport = Ship.CreateNewOnServerOnly(enemyTroopFlock, shipType, PilotType.None, null);
            enemyTroopTransport.SetWorldLocation(
              result.PlayerShip.WorldLocation.GetRandomPointWithinDistance(world.CombatRandom, 200, 300).ToVector2()
            );
            enemyTroopTransport.AIGuardTarget = true;
            enemyTroopTransport.AIAttackTarget = true;
          }
        }
      }
      break;
      case ScenarioType.AssistOrbitalBombardment: {
        // The bomber side gets no armada. It is neutral to the player and hostile to all other
        // sides.
        CombatSide bomberSide = result.GetSideForRace(result.RelatedContract.RelatedFirstRace);
        if ( bomberSide == null ) {
          bomberSide = CombatSide.Create(false, result.RelatedContract.RelatedFirstRace);
          result.Sides.Add(bomberSide);
        }
        bomberSide.ScenarioFlags[SideScenarioFlag.HasNoArmada] = true;
        result.DoForSides((side) => {
          if ( side == bomberSide ) return;
          if ( side.IsPlayerSide ) {
            bomberSide.MakeNeutralTo(side);
            side.MakeNeutralTo(bomberSide);
          } else {
            bomberSide.MakeHostileTo(side);
            side.MakeHostileTo(bomberSide);
          }
        });

        // One ring flock of five bombers starts near the player with a queued move order to the
        // player's position.
        int flockCount = 5;
        ShipType shipType = ShipType.OrbitalBomber;
        Flock enemyBomberFlock = bomberSide.GetNewFlock();
        enemyBomberFlock.Behavior = FlockBehaviorType.None;
        enemyBomberFlock.Formation = FlockFormationType.Ring;
        FlockOrder flockOrder = FlockOrder.Create_Move(FlockOrderType.Move, result.PlayerShip.WorldLocation.ToZenmevelPoint());
        enemyBomberFlock.QueueOrder(flockOrder);

        for ( int i = 0; i < flockCount; i++ ) {
          Ship enemyBomber = Ship.CreateNewOnServerOnly(enemyBomberFlock, shipType, PilotType.None, null);
          enemyBomber.SetWorldLocation(
            result.PlayerShip.WorldLocation.GetRandomPointWithinDistance(world.CombatRandom, 200, 300).ToVector2()
          );
          enemyBomber.AIGuardTarget = true;
          enemyBomber.AIAttackTarget = true;
        }
      }
      break;
      case ScenarioType.SmuggleInSpacefaringTech: {
        // The drop zone goes near the first AI centre. DoCombatStep counts a delivery when the
        // player ship comes within 400 units of it.
        Ship dropZone = Ship.CreateNewOnServerOnly(result.GetPlayerSide().GetNewFlock(), ShipType.DropZone, PilotType.None, null);
        dropZone.SetWorldLocation(
          firstAIStartCenter.GetRandomPointWithinDistance(world.CombatRandom, 200, 300).ToVector2()
        );

        //first, spawn in the side of a target race or races, to act as the probes' intended target
        ZenmevelRandomDrawBag<RaceType> raceBag = new ZenmevelRandomDrawBag<RaceType>();
        World.Instance.DoForRacesMeeting(null, (race) => {
          if ( race.IsNotSpacefaring ) return;

          raceBag.AddItem(race.TypeData.Type, 1);
        });

        // Up to five spacefaring races are drawn without repeats. Each gets a side hostile to the
        // player and the difficulty's number of spy drones.
        for ( int i = 0; i < 5; i++ ) {
          if ( !raceBag.GetHasItems() ) break;

          RaceType race = raceBag.PickRandomItemAndDoNotReplace(World.Instance.CombatRandom);
          result.Sides.Add(CombatSide.Create(false, race));
          CombatSide side = result.Sides[result.Sides.Count - 1];
          side.MakeHostileTo(result.GetPlayerSide());
          result.GetPlayerSide().MakeHostileTo(side);

          for ( int j = 0; j < World.Instance.DifficultyCombat.NumberOfSpyDronesPerRaceForSmuggleSpacefaring; j++ ) {
            Ship enemyProbe = Ship.CreateNewOnServerOnly(side.GetNewFlock(), ShipType.SpyProbe, PilotType.None, null);
            enemyProbe.Flock.Behavior = enemyProbe.Design.TypeData.StartingBehavior;
            // Up to 50 tries to place each probe more than 1500 units from the player. If every
            // try is closer, the last position is kept.
            for ( int k = 50; k > 0; k-- ) {
              enemyProbe.SetWorldLocation(
                firstAIStartCenter.GetRandomPointWithinDistance(world.CombatRandom, 1500, 3000).ToVector2()
              );
              if ( result.PlayerShip.WorldLocation.GetDistanceTo(enemyProbe.WorldLocation) > 1500 ) break;
            }
            PilotType pt = PilotTypeData.GetRandomPilotTypeForRace(enemyProbe.Design.CreatedByRace);
            // Each probe carries squadrons from the non-pirate pool of its race, using a random
            // pilot type for that race.
            AddSquadronsToCenterpiece(enemyProbe, World.Instance.DifficultyCombat.SquadronsPerSpyDrone, pt, false, true);
          }
        }
      }
      break;
      case ScenarioType.AttackLocalSpyProbes: {
        // Races are scanned from Acutian up to Length, and each race with spy probes at the
        // contract's node gets that many probes.
        for ( RaceType race = RaceType.Acutian; race < RaceType.Length; race++ ) {
          int probesGiven = RelatedContract.ParentNode.SpyProbesByRace[race];
          if ( probesGiven <= 0 ) continue;

          CombatSide spySide = result.GetSideForRace(race);
          if ( spySide == null ) {
            spySide = CombatSide.Create(false, race);
            result.Sides.Add(spySide);
            // A newly made spy side becomes hostile to every side present. The next block then
            // makes any spy side, new or reused, mutually hostile with the player side.
            result.DoForSides((side) => {
              if ( side == spySide ) return;
              spySide.MakeHostileTo(side);
              side.MakeHostileTo(spySide);
            });
          }
          result.DoForSides((side) => {
            if ( !side.IsPlayerSide ) return;

            spySide.MakeHostileTo(side);
            side.MakeHostileTo(spySide);
          });
          // Each probe gets its own flock, uses its type's starting behaviour and starts 5000 to
          // 10000 units from the player.
          for ( int i = 0; i < probesGiven; i++ ) {
            Flock probeFlock = spySide.GetNewFlock();
            Ship probe = Ship.CreateNewOnServerOnly(probeFlock, ShipType.SpyProbe, PilotType.None, null);
            probe.Flock.Behavior = probe.Design.TypeData.StartingBehavior;
            probe.SetWorldLocation(
              result.PlayerShip.WorldLocation.GetRandomPointWithinDistance(world.CombatRandom, 5000, 10000).ToVector2()
            );
            probe.AIGuardTarget = true;
            probe.AIAttackTarget = true;
          }
        }
      }
      break;
      case ScenarioType.AttackLocalSmugglers: {
        // The Smugglers stockpile is floored and clamped to 1..15. For example, 3.7 gives 3, 20
        // gives 15 and 0 gives 1.
        int smuggleShips = Mathf.FloorToInt(RelatedContract.ParentNode.Stockpile[StockpileItemType.Smugglers]);
        if ( smuggleShips > 15 ) smuggleShips = 15;
        if ( smuggleShips < 1 ) smuggleShips = 1;

        // The smuggler side uses the node owner's race, which is the first AI race. It is made
        // hostile to every other side, including the first AI side it shares the race with.
        CombatSide smugglerSide = result.GetSideForRace(RelatedContract.ParentNode.Owner.Type);
        if ( smugglerSide == null ) {
          smugglerSide = CombatSide.Create(false, RelatedContract.ParentNode.Owner.Type);
          result.Sides.Add(smugglerSide);
        }
        result.DoForSides((side) => {
          if ( side == smugglerSide ) return;
          smugglerSide.MakeHostileTo(side);
          side.MakeHostileTo(smugglerSide);
        });
        for ( int i = 0; i < smuggleShips; i++ ) {
          Flock probeFlock = smugglerSide.GetNewFlock();
          Ship probe = Ship.CreateNewOnServerOnly(probeFlock, ShipType.SmugglerFreighter, PilotType.None, null);
          probe.SetWorldLocation(
            result.PlayerShip.WorldLocation.GetRandomPointWithinDistance(world.CombatRandom, 1000, 3000).ToVector2()
          );
          probe.AIGuardTarget = true;
          probe.AIAttackTarget = true;
        }
      }
      break;
    }

    world.CombatRandom.ReinitializeWithSeed(seed);
    #endregion Scenario seeding

    #region Seeding of default stuff
    world.CombatRandom.ReinitializeWithSeed(seed);
    {
      // The hour index (0..4) selects the min and max entries of each scenario array.
      int hourIndex = GetHourBasedArrayIndex();

      int defensiveCount = world.CombatRandom.NextInclus(result.Scenario.GetData().DefensiveGoodiesMin[hourIndex], result.Scenario.GetData().DefensiveGoodiesMax[hourIndex]);
      int civilianCount = world.CombatRandom.NextInclus(result.Scenario.GetData().CivilianGoodiesMin[hourIndex], result.Scenario.GetData().CivilianGoodiesMax[hourIndex]);
      int hydralCount = world.CombatRandom.NextInclus(result.Scenario.GetData().HydralTechMin[hourIndex], result.Scenario.GetData().HydralTechMax[hourIndex]);
      int constellationCount = world.CombatRandom.NextInclus(result.Scenario.GetData().ConstellationMin[hourIndex], result.Scenario.GetData().ConstellationMax[hourIndex]);
      // Guarantees at least one piece per constellation by padding the defensive count. For
      // example, with defensive 2, civilian 1, hydral 0 and constellations 5, the defensive count
      // becomes 4.
      if ( constellationCount > defensiveCount + civilianCount + hydralCount ) {
        defensiveCount += ( constellationCount - ( defensiveCount + civilianCount + hydralCount ) );
      }

      List<ShipType> constellationPieces = new List<ShipType>();
      ZenmevelRandomDrawBag<ShipType> constellationPieceBag = new ZenmevelRandomDrawBag<ShipType>();

      //defensives
      for ( int i = 0; i < defensiveCount; i++ ) {
        // The bag is rebuilt before every draw, because Helper_PopulateGoodieBag filters by how
        // many of each type are already chosen. An empty bag ends that category early.
        Helper_PopulateGoodieBag(result, firstAIRace, constellationPieces, constellationPieceBag, ShipTypeData.DefensiveGoodieTypes);
        if ( !constellationPieceBag.GetHasItems() ) break;

        constellationPieces.Add(constellationPieceBag.PickRandomItemAndReplace(world.CombatRandom));
      }
      //civilians
      for ( int i = 0; i < civilianCount; i++ ) {
        Helper_PopulateGoodieBag(result, firstAIRace, constellationPieces, constellationPieceBag, ShipTypeData.CivilianGoodieTypes);
        if ( !constellationPieceBag.GetHasItems() ) break;

        constellationPieces.Add(constellationPieceBag.PickRandomItemAndReplace(world.CombatRandom));
      }
      if ( hydralCount > 0 ) {
        for ( int i = 0; i < hydralCount; i++ ) {
          // Hydral picks come from every powerup ship type from SpyProbe upward, with equal weight
          // and replacement.
          constellationPieceBag.Clear();
          for ( ShipType shipType = ShipType.SpyProbe; shipType < ShipType.Length; shipType++ ) {
            if ( !shipType.GetData().IsPowerup ) continue;
            constellationPieceBag.AddItem(shipType, 1);
          }
          if ( !constellationPieceBag.GetHasItems() ) break;

          constellationPieces.Add(constellationPieceBag.PickRandomItemAndReplace(world.CombatRandom));
        }
      }
      // Shuffled so that the styled and unstyled positions below are not tied to category order.
      Configuration.Randomize(constellationPieces, world.CombatRandom);

      ZenmevelRandomDrawBag<ConstellationStyle> styleBag = new ZenmevelRandomDrawBag<ConstellationStyle>();
      for ( ConstellationStyle style = ConstellationStyle.SingleRing; style < ConstellationStyle.Length; style++ ) {
        if ( !style.GetData().MayBeRandomlySelected ) continue;

        styleBag.AddItem(style, 1);
      }
      List<ConstellationTemplate> constellationTemplates = new List<ConstellationTemplate>();
      for ( int i = 0; i < constellationPieces.Count; i++ ) {
        ConstellationStyle style;
        // The first constellationCount pieces get a random selectable style, and the rest get the
        // Empty style. For example, with 5 pieces and 3 constellations, pieces 3 and 4 are Empty.
        if ( i >= constellationCount ) {
          style = ConstellationStyle.Empty;
        } else {
          style = styleBag.PickRandomItemAndReplace(world.CombatRandom);
        }

        constellationTemplates.Add(style.GetData().GenerateTemplate(constellationPieces[i]));
      }
      // Every template is generated before any is placed, and all are placed for the first AI side
      // and race.
      for ( int i = 0; i < constellationTemplates.Count; i++ ) {
        constellationTemplates[i].PlaceTemplate(firstAISide, firstAIRace);
      }
    }


    #endregion Seeding of default stuff

    #region Enemy seeding
    world.CombatRandom.ReinitializeWithSeed(seed);
    world.CombatRandom.ReinitializeWithSeed(seed);
    // Scenarios with alternate enemy ship types seed only those ships. The armada, opportunistic
    // and splinter seeding in the else branch is skipped entirely.
    if ( result.Scenario.GetData().AlternateEnemyShipTypes.GetHasItems() ) {
      world.CombatRandom.ReinitializeWithSeed(seed);
      int hourIndex = GetHourBasedArrayIndex();
      // The count is drawn from the hour-indexed min and max. Each ship gets its own flock 1000 to
      // 2000 units from the first AI centre.
      int numToSeed = world.CombatRandom.NextInclus(result.Scenario.GetData().AlternateShipsToSeedMin[hourIndex], result.Scenario.GetData().AlternateShipsToSeedMax[hourIndex]);
      for ( int i = 0; i < numToSeed; i++ ) {
        Ship ship = Ship.CreateNewOnServerOnly(firstAISide.GetNewFlock(), result.Scenario.GetData().AlternateEnemyShipTypes.PickRandomItemAndReplace(world.CombatRandom), PilotType.None, null);
        ship.SetWorldLocation(
          firstAIStartCenter.GetRandomPointWithinDistance(world.CombatRandom, 1000, 2000).ToVector2()
        );
        // Outposts keep their flock's default behaviour. Other ships attack unless their type
        // names its own starting behaviour.
        if ( !ship.Design.TypeData.IsOutpostCategory ) {
          ship.Flock.Behavior = FlockBehaviorType.Attacker;
          if ( ship.Design.TypeData.StartingBehavior != FlockBehaviorType.None ) {
            ship.Flock.Behavior = ship.Design.TypeData.StartingBehavior;
          }
        }
      }
      world.CombatRandom.ReinitializeWithSeed(seed);
    } else {
      List<Armada> usedArmadas = new List<Armada>();
      int otherInvolvedNodesCount = 0;
      if ( OtherInvolvedNodes != null ) otherInvolvedNodesCount = OtherInvolvedNodes.Count;

      // Pass s = -1 handles the contract's own node. Passes 0 and up handle the other involved
      // nodes, which are skipped when the scenario prevents extra sides and otherwise have their
      // IDs recorded.
      for ( int s = -1; s < otherInvolvedNodesCount; s++ ) {
        MetaMapNode otherNode;
        if ( s == -1 ) {
          otherNode = result.RelatedContract.ParentNode;
        } else {
          otherNode = OtherInvolvedNodes[s];
          if ( result.Scenario.GetData().PreventsSidesAfterTheFirst ) continue;

          result.OtherInvolvedNodeIDs.Add(OtherInvolvedNodes[s].PrimaryKeyID);
        }

        CombatSide armadaSide = result.GetSideForRace(otherNode.Owner.Type);
        // Nodes whose owner race has no side, or whose side is flagged as having no armada, seed
        // nothing.
        if ( armadaSide == null ) continue;
        if ( armadaSide.ScenarioFlags[SideScenarioFlag.HasNoArmada] ) continue;

        // How many of the node's defence armadas to seed, chosen by contract type and then by
        // scenario. It is later capped at the node's actual defence armada count.
        int numberOfAlliedDefenseArmadas = 1;
        switch ( result.RelatedContract.TypeData.Type ) {
          case ContractType.DefendPlanetFromSplinterFaction:
          if ( s == -1 ) {
            numberOfAlliedDefenseArmadas = 3;
          }
          break;

          case ContractType.HoldOffOverwhelmingAttack:
          case ContractType.HelpDefendAgainstInvaderArmadas:
          if ( s == -1 ) {
            // On the contract's own node this starts at its defence armada count, then is capped
            // by the number of sides hostile to the first AI side and by 4. It drops by one if
            // more armadas attack the node than defend it, and never goes below 1. For example, 5
            // defenders, 2 hostile sides and 6 attackers give 2, then 1.
            numberOfAlliedDefenseArmadas = result.RelatedContract.ParentNode.DefenseArmadas.Count;
            int numberOfSidesHostileTo = result.Helper_GetNumberOfSidesHostileTo(firstAISide);
            if ( numberOfAlliedDefenseArmadas > numberOfSidesHostileTo ) {
              numberOfAlliedDefenseArmadas = numberOfSidesHostileTo;
            }
            if ( numberOfAlliedDefenseArmadas > 4 ) numberOfAlliedDefenseArmadas = 4;

            int armadasAttackingMe = result.RelatedContract.ParentNode.GetNumberOfArmadasAttackingMe(true);
            if ( result.RelatedContract.ParentNode.DefenseArmadas.Count < armadasAttackingMe ) {
              numberOfAlliedDefenseArmadas--;
            }
            if ( numberOfAlliedDefenseArmadas < 1 ) numberOfAlliedDefenseArmadas = 1;
          } else if ( armadaSide.GetIsHostileTowards(firstAISide) ) {
            // Another node hostile to the first AI side fills the slots left out of 4. With 3
            // hostile sides, existingCount is 2, so this node seeds 2.
            int existingCount = result.Helper_GetNumberOfSidesHostileTo(firstAISide) - 1;
            numberOfAlliedDefenseArmadas = 4 - existingCount;
          }
          break;
          case ContractType.HelpInvaderArmadasWithAttack:
          if ( s == -1 ) {
            // Same shape as the defence case, but capped at hostile sides plus 3 and at 5.
            numberOfAlliedDefenseArmadas = result.RelatedContract.ParentNode.DefenseArmadas.Count;
            int numberOfSidesHostileTo = result.Helper_GetNumberOfSidesHostileTo(firstAISide);
            if ( numberOfAlliedDefenseArmadas > numberOfSidesHostileTo + 3 ) {
              numberOfAlliedDefenseArmadas = numberOfSidesHostileTo + 3;
            }
            if ( numberOfAlliedDefenseArmadas > 5 ) numberOfAlliedDefenseArmadas = 5;

            int armadasAttackingMe = result.RelatedContract.ParentNode.GetNumberOfArmadasAttackingMe(true);
            if ( result.RelatedContract.ParentNode.DefenseArmadas.Count < armadasAttackingMe ) {
              numberOfAlliedDefenseArmadas--;
            }
            if ( numberOfAlliedDefenseArmadas < 1 ) numberOfAlliedDefenseArmadas = 1;
          }
          break;

          case ContractType.ActualFight_SearchNearbyIceBeltForHydralTechnology:
          case ContractType.ActualFight_SearchNearbyAsteroidBeltForHydralTechnology:
          numberOfAlliedDefenseArmadas = 2; 
          break;

          default:
            switch ( result.Scenario ) {
              case ScenarioType.AttackPlanetaryDefensiveArmadas: {
                if ( s == -1 ) {
                  numberOfAlliedDefenseArmadas = 3;
                } else {
                  numberOfAlliedDefenseArmadas = 2;
                }
                break;
              }
              case ScenarioType.AttackedByAFA:
              case ScenarioType.RaidPirateConvoy:
              if ( s == -1 ) {
                // 99 means every defence armada, since the node's count clamps it below.
                numberOfAlliedDefenseArmadas = 99; 
              } else {
                numberOfAlliedDefenseArmadas = 2;
              }
              break;
              case ScenarioType.ApproachingPirateBase: {
                numberOfAlliedDefenseArmadas = 2;
                break;
              }
              case ScenarioType.AssistOrbitalBombardment: {
                if ( s == -1 ) {
                  numberOfAlliedDefenseArmadas = 5;
                }
                break;
              }
              default:
                break;
            }
          break;
        }

        ZenmevelPoint armadaSeedCenter = firstAIStartCenter;

        // Other nodes are offset 4000 units from the first AI centre: north for s = 0, west for 1,
        // east for 2 and west for 3. The contract's own node and any node past 3 use the centre
        // itself.
        switch ( s ) {
          case 0: armadaSeedCenter.Y = armadaSeedCenter.Y + 4000; break;
          case 1: armadaSeedCenter.X = armadaSeedCenter.X - 4000; break;
          case 2: armadaSeedCenter.X = armadaSeedCenter.X + 4000; break;
          case 3: armadaSeedCenter.X = armadaSeedCenter.X - 4000; break;
        }

        if ( numberOfAlliedDefenseArmadas > otherNode.DefenseArmadas.Count ) {
          numberOfAlliedDefenseArmadas = otherNode.DefenseArmadas.Count;
        }

        // If the contract's armada is not among its node's defence armadas, the loop starts at -1
        // so that armada is seeded first as an extra. For example, a cap of 2 then seeds three
        // armadas.
        int alliedArmadaIndex = 0;
        if ( s == -1 && !otherNode.DefenseArmadas.Contains(armada) ) alliedArmadaIndex = -1;
        for ( ; alliedArmadaIndex < numberOfAlliedDefenseArmadas; alliedArmadaIndex++ ) {
          // Each armada gets its own derived seed, so adding or removing one does not change the
          // draws of the others. Index -1 uses the base seed and index 0 uses seed + 1.
          world.CombatRandom.ReinitializeWithSeed(seed + ( alliedArmadaIndex + 1 ));

          Armada selectedArmada;
          if ( s == -1 && alliedArmadaIndex == -1 ) {
            selectedArmada = armada;
          } else {
            // Picks the strongest defence armada not yet used, so each pass over the nodes takes a
            // different one.
            selectedArmada = otherNode.GetStrongestDefenseArmadaNotIn(usedArmadas);
          }
          PilotType pilotType = PilotTypeData.GetRandomPilotTypeForRace(armadaSide.Race);
          // Practice pilot types are stored at alliedArmadaIndex + 1, so the extra contract armada
          // at -1 reads entry 0.
          if ( World.Instance.IsCombatPractice &&
               Game.Instance.GameSettings.LastCombatPracticeEnemyPilotTypes.Count > alliedArmadaIndex + 1 ) {
            pilotType = Game.Instance.GameSettings.LastCombatPracticeEnemyPilotTypes[alliedArmadaIndex + 1];
          }
          if ( World.Instance.IsBalanceExport ) {
            pilotType = PilotType.None;
          }
          result.SeedArmada(armadaSeedCenter, selectedArmada, armadaSide, armadaSide.Race, pilotType, true);
          usedArmadas.Add(selectedArmada);
        }
      }

      // Each opportunistic side gets a fresh armada for its race, seeded from seed plus its side
      // index. Its base power is halved by integer division with a minimum of 1, so 7 becomes 3.
      // It starts at the first AI centre.
      result.DoForSides((side) => {
        if ( !side.IsOpportunisticSide ) return;

        world.CombatRandom.ReinitializeWithSeed(seed + side.GetSideIndex());
        Armada opportunisticArmada = side.Race.GetData().State.CreateNewRaceArmada();
        opportunisticArmada.BasePowerLevel /= 2;
        if ( opportunisticArmada.BasePowerLevel < 1 ) opportunisticArmada.BasePowerLevel = 1;

        PilotType pilotType = PilotTypeData.GetRandomPilotTypeForRace(side.Race);
        if ( World.Instance.IsBalanceExport ) {
          pilotType = PilotType.None;
        }
        result.SeedArmada(firstAIStartCenter, opportunisticArmada, side, side.Race, pilotType, true);
      });
      world.CombatRandom.ReinitializeWithSeed(seed);

      switch ( result.RelatedContract.TypeData.Type ) {
        case ContractType.DefendPlanetFromSplinterFaction: {
          ZenmevelRandomDrawBag<RaceType> raceBag = new ZenmevelRandomDrawBag<RaceType>();
          // Candidate splinter races must be piratical and spacefaring, and must not be the
          // defended node's owner.
          for ( RaceType attackingRace = RaceType.Acutian; attackingRace < RaceType.Length; attackingRace++ ) {
            if ( attackingRace.GetData().IsNotPiratical ) continue;
            if ( attackingRace.GetData().State.IsNotSpacefaring ) continue;
            if ( attackingRace == result.RelatedContract.ParentNode.Owner.Type ) continue;

            raceBag.AddItem(attackingRace, 1);
          }
          if ( !raceBag.GetHasItems() ) break;
          ZenmevelRandomDrawBag<RaceType> raceBagStillNotSeeded = new ZenmevelRandomDrawBag<RaceType>();
          raceBagStillNotSeeded.CopyFrom(raceBag);
          List<CombatSide> sidesSeeded = new List<CombatSide>();
          // Six pirate armadas are seeded. The draw bag refills from the full list when empty, so
          // with fewer than six candidates some races get more than one armada on the same side.
          for ( int i = 0; i < 6; i++ ) {
            if ( !raceBagStillNotSeeded.GetHasItems() ) raceBagStillNotSeeded.CopyFrom(raceBag);
            RaceType attackingRace = raceBagStillNotSeeded.PickRandomItemAndDoNotReplace(world.CombatRandom);

            CombatSide splinterSide = result.GetSideForRace(attackingRace);
            if ( splinterSide == null ) {
              result.Sides.Add(splinterSide = CombatSide.Create(false, attackingRace));
            }
            if ( !sidesSeeded.Contains(splinterSide) ) {
              sidesSeeded.Add(splinterSide);
            }
            splinterSide.ScenarioFlags[SideScenarioFlag.UsesPirateShips] = true;
            // Power and flotillas are the race's averages per armada, with floors of 10 and 1. For
            // example, 90 total power over 4 armadas gives 22.
            int piratesOfRace = attackingRace.GetData().State.GetTotalArmadas();
            int powerLevel = 0;
            int numFlotillas = 0;
            if ( piratesOfRace > 0 ) {
              powerLevel = attackingRace.GetData().State.GetTotalBaseArmadaPower() / piratesOfRace;
              numFlotillas = attackingRace.GetData().State.GetTotalArmadaFlotillas() / piratesOfRace;
            }
            if ( powerLevel < 10 ) powerLevel = 10;
            if ( numFlotillas < 1 ) numFlotillas = 1;
            ZenmevelPoint piratePoint = firstAIStartCenter.GetRandomPointWithinDistance(world.CombatRandom, 5000, 7000);
            PilotType splinterPT = PilotTypeData.GetRandomPilotTypeForRace(splinterSide.Race);
            if ( World.Instance.IsBalanceExport ) {
              splinterPT = PilotType.None;
            }
            Armada pirateArmada = World.Instance.CreateNewPirateArmada(numFlotillas, powerLevel);
            result.SeedArmada(piratePoint, pirateArmada, splinterSide, splinterSide.Race, splinterPT, true);
          }
          // Relations are set in seeding order, so later sides overwrite pairs set by earlier
          // ones. The third seeded side has a 10 percent chance to start hostile to everyone.
          // Otherwise each splinter side is hostile to the player and the first AI side and
          // neutral to the rest.
          for ( int i = 0; i < sidesSeeded.Count; i++ ) {
            CombatSide side = sidesSeeded[i];
            if ( i == 2 && world.CombatRandom.Next(0, 100) < 10 ) {
              //chance to make a pirate-on-pirate war
              result.DoForSides((other) => {
                if ( side == other ) return;
                side.MakeHostileTo(other);
                other.MakeHostileTo(side);
              });
              continue;
            }
            //other pirate factions usually start off as neutral to one another
            result.DoForSides((other) => {
              if ( side == other ) return;
              if ( other.IsPlayerSide || other == firstAISide ) {
                side.MakeHostileTo(other);
                other.MakeHostileTo(side);
              } else {
                side.MakeNeutralTo(other);
                other.MakeNeutralTo(side);
              }
            });
          }
        }
        break;

        default:
          switch ( result.Scenario ) {
            case ScenarioType.AttackedByAFA:
            case ScenarioType.AttackPlanetaryDefensiveArmadas: {
              if ( result.RelatedContract.RelatedFirstRace == RaceType.None ) break;

              CombatSide otherAISide = result.GetSideForRace(result.RelatedContract.RelatedFirstRace);
              if ( otherAISide == null ) break;

              // One extra armada for the related race, or for AttackedByAFA the node's defence
              // armada count minus 2, with a minimum of 1. Power and flotillas are the race's
              // averages with floors of 10 and 1, and the armadas land 5000 to 7000 units from the
              // first AI centre.
              int additionalAFAArmadas = 1;
              switch ( result.Scenario ) {
                case ScenarioType.AttackedByAFA: additionalAFAArmadas = result.RelatedContract.ParentNode.DefenseArmadas.Count - 2; 
                if ( additionalAFAArmadas < 1 ) additionalAFAArmadas = 1;
                break;
              }
              int piratesOfRace = result.RelatedContract.RelatedFirstRace.GetData().State.GetTotalArmadas();
              int powerLevel = 0;
              int numFlotillas = 0;
              if ( piratesOfRace > 0 ) {
                powerLevel = result.RelatedContract.RelatedFirstRace.GetData().State.GetTotalBaseArmadaPower() / piratesOfRace;
                numFlotillas = result.RelatedContract.RelatedFirstRace.GetData().State.GetTotalArmadaFlotillas() / piratesOfRace;
              }
              if ( powerLevel < 10 ) powerLevel = 10;
              if ( numFlotillas < 1 ) numFlotillas = 1;
              for ( int i = 0; i < additionalAFAArmadas; i++ ) {
                ZenmevelPoint afaPoint = firstAIStartCenter.GetRandomPointWithinDistance(world.CombatRandom, 5000, 7000);
                PilotType otherAIPT = PilotTypeData.GetRandomPilotTypeForRace(otherAISide.Race);
                if ( World.Instance.IsBalanceExport ) {
                  otherAIPT = PilotType.None;
                }
                Armada pirateArmada = result.RelatedContract.RelatedFirstRace.GetData().State.CreateNewRaceArmada(ShipType.None, powerLevel, numFlotillas);
                result.SeedArmada(afaPoint, pirateArmada, otherAISide, otherAISide.Race, otherAIPT, true);
              }
            }
            break;
          }
          break;
      }
      world.CombatRandom.ReinitializeWithSeed(seed);
    }
    #endregion Enemy seeding

    #region Distant spawning of some stuff
    world.CombatRandom.ReinitializeWithSeed(seed);

    {
      // Non-player flagship leads that are not assigned to a constellation are picked to roam
      // around the rest of the battle.
      List<Ship> stoogingFlagships = new List<Ship>();
      result.DoForFlocks((flock) => {
        Ship enemyFlagship = flock.GetLeadShip();
        if ( !enemyFlagship.Design.TypeData.IsFlagshipType ) return;
        if ( flock.Side.IsPlayerSide ) return;
        if ( enemyFlagship.GetAssignedConstellation() != null ) return; //those that are using constellation logic

        stoogingFlagships.Add(enemyFlagship);
      });

      // The average of the lead ships of all other non-player flocks, or CombatCenter when there
      // are none. It is the centre of the 4000-unit ring of roaming points.
      Vector2 averageLocationOfOtherFlocks = ZenmevelPoint.ZeroZeroPoint.ToVector2();
      int flockCount = 0;
      result.DoForFlocks((flock) => {
        if ( flock.Side.IsPlayerSide ) return;
        Ship enemyFlagship = flock.GetLeadShip();
        if ( stoogingFlagships.Contains(enemyFlagship) ) return;

        averageLocationOfOtherFlocks.x += enemyFlagship.WorldLocation.x;
        averageLocationOfOtherFlocks.y += enemyFlagship.WorldLocation.y;
        flockCount++;
      });
      if ( flockCount <= 0 ) {
        flockCount = 1;
        averageLocationOfOtherFlocks = Configuration.CombatCenter.ToVector2();
      }
      averageLocationOfOtherFlocks.x /= flockCount;
      averageLocationOfOtherFlocks.y /= flockCount;

      for ( int i = 0; i < 360; i += 5 ) {
        result.RoamingFlagshipStoogingPoints.Add(averageLocationOfOtherFlocks.ToZenmevelPoint().GetPointAtAngleAndDistance(i, 4000));
      }

      ZenmevelRandomDrawBag<ZenmevelPoint> stoogingPointBag = new ZenmevelRandomDrawBag<ZenmevelPoint>();

      for ( int i = 0; i < stoogingFlagships.Count; i++ ) {
        Ship ship = stoogingFlagships[i];
        // The point bag refills when empty. Each roaming flagship takes a different point until
        // all 72 are used, and points repeat after that.
        if ( !stoogingPointBag.GetHasItems() ) {
          for ( int j = 0; j < result.RoamingFlagshipStoogingPoints.Count; j++ ) {
            stoogingPointBag.AddItem(result.RoamingFlagshipStoogingPoints[j], 1);
          }
        }

        ship.SetWorldLocation(stoogingPointBag.PickRandomItemAndDoNotReplace(world.CombatRandom).ToVector2());
        ship.Flock.Behavior = FlockBehaviorType.StoogeAround;
      }
    }
    #endregion Distant spawning of some stuff

    #region Player seeding part 2
    // Only the SmuggleInResistanceFighters start point reaches here with both coordinates above
    // zero. Every other case searches for a clear spot.
    if ( playerStartPoint.x > 0 && playerStartPoint.y > 0 ) {
      result.PlayerShip.SetWorldLocation(playerStartPoint);
    } else {
      //seed where there aren't other ships
      world.CombatRandom.ReinitializeWithSeed(seed);

      //a slightly different randomized list for allies or neutrals vs enemies, since allies tend to take up a lot more space and should be farther
      List<Ship> alliedOrNeutralNonInvisibleSpawners = new List<Ship>();
      List<Ship> enemyNonInvisibleSpawners = new List<Ship>();
      // Candidates must deploy (deploy speed above zero), render, and not be the player ship.
      // Hostile outposts are left out, and the lists stay empty when the scenario disallows
      // spawning near other sides.
      if ( result.Scenario.GetData().IsAllowedToSpawnNearAlliesOrEnemies ) {
        result.DoForShips((ship) => {
          if ( ship.Design.TypeData.DeploySpeedMultiplier <= 0 ) return;
          if ( ship == result.PlayerShip ) return;
          if ( ship.Design.TypeData.NeverRenders ) return;

          if ( ship.Side.GetIsHostileTowardsPlayer() ) {
            //the enemies might be very far off... don't guarantee seeding near the player if they're very far off!
            if ( ship.Design.TypeData.IsOutpostCategory ) return;
            enemyNonInvisibleSpawners.Add(ship);
          } else {
            alliedOrNeutralNonInvisibleSpawners.Add(ship);
          }
        });
      }

      bool hasSeededAlready = false;

      //ally seeding
      if ( !hasSeededAlready ) {
        if ( alliedOrNeutralNonInvisibleSpawners.Count > 0 ) {
          Configuration.Randomize(alliedOrNeutralNonInvisibleSpawners, world.CombatRandom);
          Ship ship = null;
          for ( int i = 0; i < alliedOrNeutralNonInvisibleSpawners.Count; i++ ) {
            ship = alliedOrNeutralNonInvisibleSpawners[i];
            // Up to 100 tries around each shuffled friendly or neutral ship, 560 to 620 units out
            // at a random angle. A point fails if any rendering ship is within 550 units of it, or
            // within that ship type's start-distance rules.
            for ( int r = 100; r > 0 && !hasSeededAlready; r-- ) {
              Vector2 potentialSeedPoint = Mat.GetPointFromCircleCenterV(ship.WorldLocation, world.CombatRandom.Next(560, 620), world.CombatRandom.Next(0, 360));

              bool hasHadCollision = false;
              result.DoForShips((otherShip) => {
                if ( hasSeededAlready || hasHadCollision ) return;
                if ( otherShip == result.PlayerShip ) return;
                if ( otherShip.Design.TypeData.NeverRenders ) return;

                if ( otherShip.Design.TypeData.AllPlayersMustStartAtLeastThisFarFromHere > 0 &&
                     potentialSeedPoint.ApproxDistanceBetweenPointsFast(otherShip.WorldLocation, otherShip.Design.TypeData.AllPlayersMustStartAtLeastThisFarFromHere) <
                     otherShip.Design.TypeData.AllPlayersMustStartAtLeastThisFarFromHere ) {
                  hasHadCollision = true;
                }
                if ( otherShip.Design.TypeData.EnemyPlayersMustStartAtLeastThisFarFromHere > 0 &&
                     otherShip.Side.GetIsHostileTowardsPlayer() &&
                     potentialSeedPoint.ApproxDistanceBetweenPointsFast(otherShip.WorldLocation, otherShip.Design.TypeData.EnemyPlayersMustStartAtLeastThisFarFromHere) <
                     otherShip.Design.TypeData.EnemyPlayersMustStartAtLeastThisFarFromHere ) {
                  hasHadCollision = true;
                }
                if ( potentialSeedPoint.ApproxDistanceBetweenPointsFast(otherShip.WorldLocation, 550) < 550 ) {
                  hasHadCollision = true;
                }
              });
              if ( !hasHadCollision ) {
                hasSeededAlready = true;
                result.PlayerShip.SetWorldLocation(potentialSeedPoint);
              }
            }
            if ( hasSeededAlready ) break;
          }
        }
      }

      //enemy seeding
      if ( !hasSeededAlready ) {
        if ( enemyNonInvisibleSpawners.Count > 0 ) {
          Configuration.Randomize(enemyNonInvisibleSpawners, world.CombatRandom);
          Ship ship = null;
          for ( int i = 0; i < enemyNonInvisibleSpawners.Count; i++ ) {
            ship = enemyNonInvisibleSpawners[i];
            // Same search around hostile ships, but farther out (860 to 1220 units) with 800 units
            // of clearance.
            for ( int r = 100; r > 0 && !hasSeededAlready; r-- ) {
              Vector2 potentialSeedPoint = Mat.GetPointFromCircleCenterV(ship.WorldLocation, world.CombatRandom.Next(860, 1220), world.CombatRandom.Next(0, 360));

              bool hasHadCollision = false;
              result.DoForShips((otherShip) => {
                if ( hasSeededAlready || hasHadCollision ) return;
                if ( otherShip == result.PlayerShip ) return;
                if ( otherShip.Design.TypeData.NeverRenders ) return;

                if ( otherShip.Design.TypeData.AllPlayersMustStartAtLeastThisFarFromHere > 0 &&
                     potentialSeedPoint.ApproxDistanceBetweenPointsFast(otherShip.WorldLocation, otherShip.Design.TypeData.AllPlayersMustStartAtLeastThisFarFromHere) <
                     otherShip.Design.TypeData.AllPlayersMustStartAtLeastThisFarFromHere ) {
                  hasHadCollision = true;
                }
                if ( otherShip.Design.TypeData.EnemyPlayersMustStartAtLeastThisFarFromHere > 0 &&
                     otherShip.Side.GetIsHostileTowardsPlayer() &&
                     potentialSeedPoint.ApproxDistanceBetweenPointsFast(otherShip.WorldLocation, otherShip.Design.TypeData.EnemyPlayersMustStartAtLeastThisFarFromHere) <
                     otherShip.Design.TypeData.EnemyPlayersMustStartAtLeastThisFarFromHere ) {
                  hasHadCollision = true;
                }
                if ( potentialSeedPoint.ApproxDistanceBetweenPointsFast(otherShip.WorldLocation, 800) < 800 ) {
                  hasHadCollision = true;
                }
              });
              if ( !hasHadCollision ) {
                hasSeededAlready = true;
                result.PlayerShip.SetWorldLocation(potentialSeedPoint);
              }
            }
            if ( hasSeededAlready ) break;
          }
        }
      }

      //generic seed attempted, if all else failed
      if ( !hasSeededAlready ) {
        if ( result.Constellations.Count > 0 ) {
          //seed in near the biggest constellation
          ZenmevelPoint constellationSeedCenter = result.Constellations[0].CentralPoint;
          int radiusNeeded = 0;
          for ( int i = 0; i < result.Constellations.Count; i++ ) {
            if ( radiusNeeded < result.Constellations[i].OverallRadius ) {
              radiusNeeded = result.Constellations[i].OverallRadius;
            }
          }
          ZenmevelPoint newPoint = constellationSeedCenter.GetRandomPointWithinDistance(world.CombatRandom, radiusNeeded, radiusNeeded);
          for ( int i = 0; i < 10000; i++ ) {
            bool failed = false;
            for ( int j = 0; j < result.Constellations.Count; j++ ) {
              Constellation other = result.Constellations[j];
              if ( newPoint.GetDistanceTo(other.CentralPoint) < other.OverallRadius ) {
                failed = true;
                break;
              }
            }
            if ( !failed ) {
              result.DoForShips((ship) => {
                if ( hasSeededAlready || failed ) return;
                if ( ship == result.PlayerShip ) return;
                if ( ship.Design.TypeData.NeverRenders ) return;

                if ( ship.Design.TypeData.AllPlayersMustStartAtLeastThisFarFromHere > 0 &&
                     newPoint.ToVector2().ApproxDistanceBetweenPointsFast(ship.WorldLocation, ship.Design.TypeData.AllPlayersMustStartAtLeastThisFarFromHere) <
                     ship.Design.TypeData.AllPlayersMustStartAtLeastThisFarFromHere ) {
                  failed = true;
                }
                if ( ship.Design.TypeData.EnemyPlayersMustStartAtLeastThisFarFromHere > 0 &&
                     ship.Side.GetIsHostileTowardsPlayer() &&
                     newPoint.ToVector2().ApproxDistanceBetweenPointsFast(ship.WorldLocation, ship.Design.TypeData.EnemyPlayersMustStartAtLeastThisFarFromHere) <
                     ship.Design.TypeData.EnemyPlayersMustStartAtLeastThisFarFromHere ) {
                  failed = true;
                }
              });
              if ( !failed ) {
                break;
              }
            }
            radiusNeeded += 5;
            newPoint = constellationSeedCenter.GetRandomPointWithinDistance(world.CombatRandom, radiusNeeded, radiusNeeded);
          }
          result.PlayerShip.SetWorldLocation(newPoint.ToVector2());
        } else {
          int radiusFromAverage; Vector2 averageLocation;
          // With no constellations, the search circles the average non-player lead position out to
          // the farthest lead. A collision widens the radius by 5. A clear point is taken only if
          // both coordinates are above zero, and the last point is used once 10000 tries run out.
          result.GetAverageLocationAndOverallRadiusOfNonPlayerShips(out radiusFromAverage, out averageLocation);
          ZenmevelPoint playerSeedPoint = ZenmevelPoint.ZeroZeroPoint;
          for ( int i = 0; i < 10000; i++ ) {
            playerSeedPoint = averageLocation.GetRandomPointWithinDistance(world.CombatRandom, radiusFromAverage, radiusFromAverage);

            bool hasHadCollision = false;
            result.DoForShips((ship) => {
              if ( hasSeededAlready || hasHadCollision ) return;
              if ( ship == result.PlayerShip ) return;
              if ( ship.Design.TypeData.NeverRenders ) return;

              if ( ship.Design.TypeData.AllPlayersMustStartAtLeastThisFarFromHere > 0 &&
                   playerSeedPoint.ToVector2().ApproxDistanceBetweenPointsFast(ship.WorldLocation, ship.Design.TypeData.AllPlayersMustStartAtLeastThisFarFromHere) <
                   ship.Design.TypeData.AllPlayersMustStartAtLeastThisFarFromHere ) {
                hasHadCollision = true;
              }
              if ( ship.Design.TypeData.EnemyPlayersMustStartAtLeastThisFarFromHere > 0 &&
                   ship.Side.GetIsHostileTowardsPlayer() &&
                   playerSeedPoint.ToVector2().ApproxDistanceBetweenPointsFast(ship.WorldLocation, ship.Design.TypeData.EnemyPlayersMustStartAtLeastThisFarFromHere) <
                   ship.Design.TypeData.EnemyPlayersMustStartAtLeastThisFarFromHere ) {
                hasHadCollision = true;
              }
            });
            if ( hasHadCollision ) {
              radiusFromAverage += 5;
            } else {
              if ( playerSeedPoint.X > 0 && playerSeedPoint.Y > 0 ) {
                break;
              }
            }
          }
          result.PlayerShip.SetWorldLocation(playerSeedPoint.ToVector2());
        }
      }

    }

    #endregion Player seeding part 2

    #region Invisible spawners deploy all squadrons immediately

    world.CombatRandom.ReinitializeWithSeed(seed);

    // Ships whose type deploys squadrons instantly launch them now. In balance export, every ship
    // with squadrons launches.
    result.DoForShips((ship) => {
      if ( ship.Squadrons.Count <= 0 ) return;
      if ( !ship.Design.TypeData.InstantlyDeploysSquadrons && !World.Instance.IsBalanceExport ) return;

      ship.DeploySquadrons();
    });


    #endregion Invisible spawners deploy all squadrons immediately

    #region Scenario logic overrides
    result.OverallRadiusAtStart = 0;
    // Protection missions start from 2800. Any ship farther from CombatCenter raises the value.
    // For example, a farthest ship at 5000 gives 5000, which makes the debris spawn radius 6700.
    if ( result.Scenario.GetData().IsProtecctionMission ) {
      result.OverallRadiusAtStart = 2800;
    }

    result.DoForShips((ship) => {
      int distance = ship.WorldLocation.GetDistanceTo(Configuration.CombatCenter);
      if ( result.OverallRadiusAtStart < distance ) {
        result.OverallRadiusAtStart = distance;
      }
    });
    #endregion Scenario logic overrides

    #region Debris Seeding

    world.CombatRandom.ReinitializeWithSeed(seed);

    // Asteroids and ice are seeded from the location's counts, and balance export skips them. A
    // piece is dropped when no clear spot is found, so IceChunkLevel counts what actually landed.
    if ( !World.Instance.IsBalanceExport ) {
      for ( int i = 0; i < Location.GetData().Asteroids; i++ ) {
        DebrisTypeData debrisData = DebrisTypeData.Asteroids[world.CombatRandom.Next(0, DebrisTypeData.Asteroids.Count)];
        result.Helper_SeedDebris(debrisData, true);
      }
      for ( int i = 0; i < Location.GetData().IceChunks; i++ ) {
        DebrisTypeData debrisData = DebrisTypeData.IceChunks[world.CombatRandom.Next(0, DebrisTypeData.IceChunks.Count)];
        result.Helper_SeedDebris(debrisData, true);
      }
      result.IceChunkLevel = 0;
      for ( int i = 0; i < result.DebrisObjects.Count; i++ ) {
        if ( result.DebrisObjects[i].TypeData.IsIceChunk ) result.IceChunkLevel++;
      }
    }

    #endregion Debris Seeding

    world.CombatRandom.ReinitializeWithSeed(seed);

    #region Do beginning of combat logic

    // Runs only after every ship is placed, so each ship's start logic sees the final layout.
    result.DoBeginningOfCombatLogic();

    #endregion Do beginning of combat logic

    // Leaves the combat random freshly seeded for whatever runs next.
    world.CombatRandom.ReinitializeWithSeed(seed);
  }
  /// <summary>
  /// Fills a centerpiece with squadrons drawn with replacement. The pool holds types that are not
  /// centerpieces, are deployable, have a design for the centerpiece's race, match any race
  /// requirement and pass the pirate or normal filter. Types below LargeScale get weight 2 and
  /// larger ones weight 1. An empty pool falls back to Interceptor, and each squadron starts at
  /// full size.
  /// </summary>
  public static void AddSquadronsToCenterpiece( Ship Centerpiece, int SquadronsToAdd, PilotType Pilot, bool usePirateStuff, bool useNormalStuff ) {
    ZenmevelRandomDrawBag<ShipType> bag = new ZenmevelRandomDrawBag<ShipType>();
    for ( ShipType type = ShipType.SpyProbe; type < ShipType.Length; type++ ) {
      ShipTypeData data = type.GetData();
      if ( data.MayBeCenterpiece ) continue;
      if ( data.IsNonDeployable ) continue;
      if ( Centerpiece.Design.CreatedByRace.GetData().State.Designs[type] == null ) continue;
      if ( data.RequiresRaceType != RaceType.None && data.RequiresRaceType != Centerpiece.Design.CreatedByRace ) continue;
      if ( data.CanOnlyBePlayerShip || data.CanNeverBeChosenForRandomSpawns ) continue;
      if ( !usePirateStuff && data.PirateSizeScale > 0 ) continue;
      if ( !useNormalStuff && data.PirateSizeScale <= 0 ) continue;

      int odds = data.Scale < ShipScale.LargeScale ? 2 : 1;
      bag.AddItem(type, odds);
    }
    if ( !bag.GetHasItems() ) {
      bag.AddItem(ShipType.Interceptor, 1);
    }

    for ( int i = 0; i < SquadronsToAdd; i++ ) {
      ShipType type = bag.PickRandomItemAndReplace(World.Instance.CombatRandom);

      Squadron squadron = Squadron.Create(type, Pilot, Centerpiece.Design.CreatedByRace);
      squadron.CurrentCount = squadron.GetMaximumShipsInSquadron();
      Centerpiece.Squadrons.Add(squadron);
      squadron.Side = Centerpiece.Side;
    }
  }
  /// <summary>
  /// Averages the lead ships of non-player flocks, then takes the largest distance from that
  /// average as the radius. With no such flocks both outputs stay at zero.
  /// </summary>
  public void GetAverageLocationAndOverallRadiusOfNonPlayerShips( out int param_RadiusFromAverage, out Vector2 param_AverageLocation ) {
    int radiusFromAverage = 0;
    Vector2 averageLocation = ZenmevelPoint.ZeroZeroPoint.ToVector2();
    int count = 0;
    DoForFlocks((flock) => {
      if ( flock.Side.IsPlayerSide ) return;

      averageLocation += flock.GetLeadShip().WorldLocation;
      count++;
    });
    if ( count > 0 ) {
      averageLocation.x /= count;
      averageLocation.y /= count;
      DoForFlocks((flock) => {
        if ( flock.Side.IsPlayerSide ) return;

        int distance = flock.GetLeadShip().WorldLocation.GetDistanceTo(averageLocation);
        if ( radiusFromAverage < distance ) {
          radiusFromAverage = distance;
        }
      });
    }
    param_RadiusFromAverage = radiusFromAverage;
    param_AverageLocation = averageLocation;
  }


  /// <summary>
  /// Counts every side, including the given one, that reports hostility toward the given side.
  /// </summary>
  private int Helper_GetNumberOfSidesHostileTo(CombatSide Side) {
    int result = 0;
    DoForSides((other) => {
      if ( other.GetIsHostileTowards(Side) ) result++;
    });
    return result;
  }
  /// <summary>
  /// Clears and refills the bag from the given list. A type is dropped when the number already
  /// chosen exceeds its allowed amount, or when it fails the location, race, population or
  /// stockpile requirements. Radial scanners are also dropped when no pirate race qualifies.
  /// </summary>
  private static void Helper_PopulateGoodieBag( CombatEncounter result, RaceType firstAIRace, List<ShipType> constellationPieces, ZenmevelRandomDrawBag<ShipType> constellationPieceBag, List<ShipTypeData> list ) {
      constellationPieceBag.Clear();

      for ( int i = 0; i < list.Count; i++ ) {
        ShipTypeData data = list[i];
        // Uses strictly greater: with an allowed amount of 2, a type is still offered while 2 are
        // chosen and dropped once 3 are.
        if ( data.AllowedSeedingAmount > 0 && Helper_GetNumberAlreadyIn(data.Type, constellationPieces) > data.AllowedSeedingAmount ) continue;
        if ( data.AllowedSeedingLocations.Count > 0 && !data.AllowedSeedingLocations.Contains(result.Location) ) continue;
        if ( data.AllowedSeedingRaces.Count > 0 && !data.AllowedSeedingRaces.Contains(firstAIRace) ) continue;
        if ( data.AllowedSeedingPopulationRequirement_Type != ProfessionType.None && result.RelatedContract.ParentNode.Population[data.AllowedSeedingPopulationRequirement_Type] < data.AllowedSeedingPopulationRequirement_Quantity ) continue;
        if ( data.AllowedSeedingStockpileRequirement_Type != StockpileItemType.None && result.RelatedContract.ParentNode.Stockpile[data.AllowedSeedingStockpileRequirement_Type] < data.AllowedSeedingStockpileRequirement_Quantity ) continue;
        if ( data.Type == ShipType.RadialScanner && result.GetRacesEligibleForRadialScannerPirateSpawn().Count <= 0 ) continue;

        constellationPieceBag.AddItem(data.Type, 1);
      }
  }
  private static int Helper_GetNumberAlreadyIn( ShipType shipType, List<ShipType> constellationPieces ) {
    int result = 0;
    for ( int i = 0; i < constellationPieces.Count; i++ ) {
      if ( constellationPieces[i] != shipType ) continue;
      result++;
    }
    return result;
  }
  /// <summary>
  /// Whole game hours, clamped to 0..4. For example, 8000 seconds gives hour 2 and 20000 seconds
  /// gives 4.
  /// </summary>
  private static int GetHourBasedArrayIndex() {
    int hour = World.Instance.GetGameSecond() / 3600;
    if ( hour < 0 ) hour = 0;
    if ( hour > 4 ) hour = 4;
    return hour;
  }
  /// <summary>
  /// Places one armada's ships and squadrons for a side. It seeds invisible spawners when the side
  /// uses them during initial setup, and flagships otherwise, then gives each placed ship
  /// squadrons. Outside initial setup it reseeds from the armada's own seed and deploys squadrons
  /// at once.
  /// </summary>
  public void SeedArmada( ZenmevelPoint ArmadaSeedPoint, Armada armada, CombatSide armadaSide, RaceType armadaRace, PilotType armadaPilot, bool IsInitialSetupSeed ) {
    if ( !IsInitialSetupSeed ) {
      //because w/ preview seeding we do it for more than one thing, we have to reinitialize the seed here...
      World.Instance.CombatRandom.ReinitializeWithSeed(armada.RandomSeed);
    }

    bool useNormalStuff;
    bool usePirateStuff;
    // Side flags choose the ship pool first. Without them, pirate and AFA armadas use pirate ships
    // and every other armada uses normal ships.
    if ( armadaSide.ScenarioFlags[SideScenarioFlag.UsesPirateAndNormalShips] ) {
      useNormalStuff = true;
      usePirateStuff = true;
    } else if ( armadaSide.ScenarioFlags[SideScenarioFlag.UsesPirateShips] ) {
      useNormalStuff = false;
      usePirateStuff = true;
    } else {
      switch ( armada.GetArmadaType() ) {
        case ArmadaType.Pirate: case ArmadaType.AFA:
        useNormalStuff = false;
        usePirateStuff = true;
        break;
        default:
        useNormalStuff = true;
        usePirateStuff = false;
        break;
      }
    }

    List<Ship> seededShips = new List<Ship>();
    if ( IsInitialSetupSeed && armadaSide.GetUsesUninvolvedSpawnersInsteadOfFlagships() ) {
      int currentHourOfPlaythrough;
      // Spawner count by play time: 3 before 4500 seconds, 4 before 8100, 5 before 14400 and 6
      // after that. For example, 5000 seconds is band 3, giving 4 spawners.
      if ( World.Instance.GetGameSecond() < 1800 ) {
        currentHourOfPlaythrough = 1;
      } else if ( World.Instance.GetGameSecond() < 4500 ) {
        currentHourOfPlaythrough = 2;
      } else if ( World.Instance.GetGameSecond() < 8100 ) {
        currentHourOfPlaythrough = 3;
      } else if ( World.Instance.GetGameSecond() < 14400 ) {
        currentHourOfPlaythrough = 4;
      } else {
        currentHourOfPlaythrough = 5;
      }
      int minSpawners;
      if ( currentHourOfPlaythrough <= 1 ) {
        minSpawners = 3;
      } else {
        minSpawners = currentHourOfPlaythrough + 1;
      }

      for ( int i = minSpawners, j = 0; j < i; j++ ) {
        ZenmevelPoint seedPoint = ZenmevelPoint.ZeroZeroPoint;
        // Up to 50 tries 2200 to 2600 units from the seed point. A try fails if any ship is within
        // its own positioning radius plus the spawner's. If all tries fail, the last point is
        // used.
        for ( int k = 50; k > 0; k-- ) {
          seedPoint = ArmadaSeedPoint.GetRandomPointWithinDistance(World.Instance.CombatRandom, 2200, 2600);
          bool foundConflict = false;
          DoForShips((ship) => {
            if ( foundConflict ) return;

            if ( ship.WorldLocation.GetDistanceTo(seedPoint) <= ( ship.Design.TypeData.CollisionRadiusPositioning + ShipType.InvisibleSpot.GetData().CollisionRadiusPositioning ) ) {
              foundConflict = true;
            }
          });
          if ( !foundConflict ) break;
        }

        Ship ship = Ship.CreateNewOnServerOnly(armadaSide.GetNewFlock(), ShipType.InvisibleSpot, PilotType.None, armada);
        seededShips.Add(ship);
        ship.SetWorldLocation(seedPoint.ToVector2());
        armadaSide.AddUninvolvedSpawner(ship);
      }
    } else {
      ShipType centerpieceType = armada.SpecialCenterpieceType;
      if ( World.Instance.IsBalanceExport ) {
        centerpieceType = ShipType.DropZone;
      }
      // Sets a minimum flotilla count: 1 normally, or 3 for the assassin-fleet contract, rising to
      // 4 after 10800 seconds and 5 after 18000. The armada is grown in place when short.
      int direAssassinSquadronDeploys = 1;
      if ( RelatedContract.TypeData.Type == ContractType.DefendYourselfFromAssassinFleet ) {
        if ( direAssassinSquadronDeploys < 3 ) direAssassinSquadronDeploys = 3;
        if ( World.Instance.GetGameSecond() > 10800 && direAssassinSquadronDeploys < 4 ) direAssassinSquadronDeploys = 4;
        if ( World.Instance.GetGameSecond() > 18000 && direAssassinSquadronDeploys < 5 ) direAssassinSquadronDeploys = 5;
      }
      if ( direAssassinSquadronDeploys > 5 ) direAssassinSquadronDeploys = 5;

      if ( armada.FlotillaCount < direAssassinSquadronDeploys ) {
        armada.AddFlotillas(direAssassinSquadronDeploys - armada.FlotillaCount);
      }

      // Assassin scenarios use only the bounty hunter flagship. Otherwise the bag holds flagship
      // types that may seed randomly, have a design for the race, match any race requirement and
      // pass the pirate or normal filter. FlagshipModelX is the fallback.
      ZenmevelRandomDrawBag<ShipType> flagshipBag = new ZenmevelRandomDrawBag<ShipType>();
      if ( Scenario == ScenarioType.AttackedByAssassins ) {
        flagshipBag.AddItem(ShipType.FlagshipBountyHunterColossus, 1);
      } else {
        for ( ShipType type = ShipType.SpyProbe; type < ShipType.Length; type++ ) {
          ShipTypeData data = type.GetData();
          if ( !data.IsFlagshipType ) continue;
          if ( data.NeverSeedsRandomly ) continue;
          if ( armadaRace.GetData().State.Designs[type] == null ) continue;
          if ( data.RequiresRaceType != RaceType.None && data.RequiresRaceType != armadaRace ) continue;
          if ( data.RequiresRaceType != RaceType.None && !Scenario.GetData().AllowsRacialSpecialFlagships ) continue;
          if ( data.CanOnlyBePlayerShip || data.CanNeverBeChosenForRandomSpawns ) continue;
          if ( !usePirateStuff && data.IsPirateCenterpiece ) continue;
          if ( !useNormalStuff && !data.IsPirateCenterpiece ) continue;

          flagshipBag.AddItem(type, 1);
        }
      }
      if ( !flagshipBag.GetHasItems() ) {
        flagshipBag.AddItem(ShipType.FlagshipModelX, 1);
      }

      // Flotillas times the difficulty's flagships per flotilla, forced to 1 for the Burlust duel.
      // The first flagship uses the armada's special centerpiece unless that is None.
      int numFlagships = armada.FlotillaCount * World.Instance.DifficultyCombat.FlagshipsPerFlotilla;
      if ( Scenario == ScenarioType.DuelingBurlustWarlord ) numFlagships = 1;
      for ( int i = 0; i < numFlagships; i++ ) {
        ShipType flagshipType = ShipType.None;
        if ( i == 0 ) {
          flagshipType = centerpieceType;
        }
        if ( flagshipType == ShipType.None ) {
          flagshipType = flagshipBag.PickRandomItemAndReplace(World.Instance.CombatRandom);
        }
        Ship ship = Ship.CreateNewOnServerOnly(armadaSide.GetNewFlock(), flagshipType, armadaPilot, armada);
        seededShips.Add(ship);
        ship.SetWorldLocation(ArmadaSeedPoint.GetRandomPointWithinDistance(World.Instance.CombatRandom, 100, 200).ToVector2());
        if ( !ship.Design.TypeData.IsOutpostCategory ) {
          ship.Flock.Behavior = FlockBehaviorType.Attacker;
          if ( ship.Design.TypeData.StartingBehavior != FlockBehaviorType.None ) {
            ship.Flock.Behavior = ship.Design.TypeData.StartingBehavior;
          }
        }
        // A side friendly to the constellation side moves each flagship to a random constellation,
        // 500 to 1000 units from its centre, to patrol.
        if ( Constellations.Count > 0 && armadaSide.GetIsFriendlyTowardsConstellationSide() ) {
          Constellation constellation = Constellations[World.Instance.CombatRandom.Next(0, Constellations.Count)];
          ship.SwitchConstellationAssignmentTo(constellation);
          ship.SetWorldLocation(constellation.CentralPoint.GetRandomPointWithinDistance(World.Instance.CombatRandom, 500, 1000).ToVector2());
          ship.Flock.Behavior = FlockBehaviorType.PatrolConstellations;
        }
      }
    }
    if ( !World.Instance.IsBalanceExport && seededShips.Count > 0 && Scenario != ScenarioType.DuelingBurlustWarlord ) {
      // Spreads the armada's power across the placed ships, with a minimum of 2 squadrons each.
      // For example, power 10 with 2 flagships per flotilla over 4 ships gives 5 each.
      int squadronsPerFlagship = armada.BasePowerLevel * World.Instance.DifficultyCombat.FlagshipsPerFlotilla / seededShips.Count;
      if ( squadronsPerFlagship < 2 ) squadronsPerFlagship = 2;

      ZenmevelRandomDrawBag<ShipType> squadronTypeBag = new ZenmevelRandomDrawBag<ShipType>();
      for ( ShipType squadronType = ShipType.SpyProbe; squadronType < ShipType.Length; squadronType++ ) {
        ShipTypeData data = squadronType.GetData();
        if ( data.MayBeCenterpiece ) continue;
        if ( data.IsNonDeployable ) continue;
        if ( armadaRace.GetData().State.Designs[squadronType] == null ) continue;
        if ( data.RequiresRaceType != RaceType.None && data.RequiresRaceType != armadaRace ) continue;
        if ( data.CanOnlyBePlayerShip || data.CanNeverBeChosenForRandomSpawns ) continue;
        if ( !usePirateStuff && data.PirateSizeScale > 0 ) continue;
        if ( !useNormalStuff && data.PirateSizeScale <= 0 ) continue;

        int odds = data.Scale < ShipScale.LargeScale ? 2 : 1;
        squadronTypeBag.AddItem(squadronType, odds);
      }
      if ( !squadronTypeBag.GetHasItems() ) {
        squadronTypeBag.AddItem(ShipType.Interceptor, 1);
      }

      for ( int i = 0; i < seededShips.Count; i++ ) {
        Ship flagship = seededShips[i];
        for ( int j = 0; j < squadronsPerFlagship; j++ ) {
          ShipType squadronType = squadronTypeBag.PickRandomItemAndReplace(World.Instance.CombatRandom);

          Squadron squadron = Squadron.Create(squadronType, armadaPilot, armadaRace);
          squadron.CurrentCount = squadron.GetMaximumShipsInSquadron();
          flagship.Squadrons.Add(squadron);
          squadron.Side = flagship.Side;
        }
      }
      // Ships seeded outside initial setup launch their squadrons right away. Initial setup leaves
      // launching to Create and the ships' own logic.
      if ( !IsInitialSetupSeed ) {
        for ( int i = 0; i < seededShips.Count; i++ ) {
          Ship flagship = seededShips[i];
          flagship.DeploySquadrons();
        }
      }
    }
  }
  /// <summary>
  /// Maps a rule group to side membership. The first and second AI groups go by side index, and the
  /// ally and enemy groups by relation to Sides[1] or Sides[2]. Too few sides yields false.
  /// </summary>
  public bool Helper_GetIsSidePartOf( CombatSide Side, AllegianceRuleGroup Group ) {
    switch ( Group ) {
      case AllegianceRuleGroup.PLAYER_SIDE: return Side.IsPlayerSide;
      case AllegianceRuleGroup.FIRST_AI_SIDE: return Side.GetSideIndex() == 1;
      case AllegianceRuleGroup.SECOND_AI_SIDE: return Side.GetSideIndex() == 2;
      case AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES: {
        if ( Sides.Count <= 1 ) return false;
        CombatSide firstAISide = Sides[1];
        return Side.GetIsFriendlyTowards(firstAISide);
      }
      case AllegianceRuleGroup.SECOND_AI_SIDE_AND_ALLIES: {
        if ( Sides.Count <= 2 ) return false;
        CombatSide secondAISide = Sides[2];
        return Side.GetIsFriendlyTowards(secondAISide);
      }
      case AllegianceRuleGroup.AI_SIDES_BEYOND_THE_FIRST: {
        if ( Side.IsPlayerSide ) return false;
        return Side.GetSideIndex() > 1;
      }
      case AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE: {
        if ( Sides.Count <= 1 ) return false;
        CombatSide firstAISide = Sides[1];
        return Side.GetIsHostileTowards(firstAISide);
      }
      case AllegianceRuleGroup.ALL_AI_SIDES: return !Side.IsPlayerSide;
      default: return false;
    }
  }
  /// <summary>
  /// Returns null only before the player side has been added.
  /// </summary>
  public CombatSide GetPlayerSide() {
    if ( Sides.Count <= 0 ) return null;
    return Sides[0];
  }

  /// <summary>
  /// Halved for SmuggleInResistanceFighters, so 3600 instead of 7200.
  /// </summary>
  private int GetEffectiveCombatShipSpawnRadius() {
    int effectiveCombatShipSpawnradius = 7200;
    switch ( Scenario ) {
      case ScenarioType.SmuggleInResistanceFighters: effectiveCombatShipSpawnradius /= 2; break;
    }
    return effectiveCombatShipSpawnradius;
  }
  #endregion Creation

  #region (De)Serialization
  /// <summary>
  /// The field order here is the read order in DeserializeFrom, including the version-gated fields.
  /// Adding, removing or reordering a field means changing both methods and the version checks.
  /// </summary>
  public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork ) {
    Buffer.AddItem(BackgroundImageName)
          .AddItem(RelatedContract.PrimaryKeyID)
          .AddItem(ProgressTowardsNextFullSecond)
          .AddItem(TotalFullSecondsElapsed)
          .AddItem(CommandRoomTurnsPlayed)
          .AddItem((int)Location)
          .AddItem(SpaceJunkSeverity)
          .AddItem(SecondsLeftUntilNextSpaceJunkSpawn)
          .AddItem(IsPlayerWithdrawing)
          .AddItem(DeliveriesMade)
          .AddItem(EnemyShipHasDirectlyFiredOnPlayerShip)
          .AddItem(HasOptedIntoActionMode)
          .AddItem(TotalFullSecondsElapsedSinceLastSquadronDeployment)
          .AddItem(EMPSecondsRemaining)
          .AddItem(HasCombatStarted)
          .AddItem(IceChunkLevel)
          .AddItem(SecondsLeftUntilNextIceChunkSpawn)
          .AddItem(OverallRadiusAtStart)
          .AddItem(SecondsLeftUntilWithdrawSuccessful)
          .AddItem((int)Scenario)
          .AddItem(BargainingPowerGainedInCombat);
    // A presence flag followed, when a contract with a parent node exists, by the node ID and the
    // full contract.
    Buffer.AddItem(RelatedContract != null);
    if ( RelatedContract != null && RelatedContract.ParentNode != null ) {
      Buffer.AddItem(RelatedContract.ParentNode.PrimaryKeyID);
      RelatedContract.SerializeTo(Buffer, IsForSendingOverNetwork);
    }
    // The player ship is written before the sides, and DeserializeFrom attaches it to the player
    // side's first flock after the sides are read.
    PlayerShip.SerializeTo(Buffer, IsForSendingOverNetwork);
    Buffer.AddItem(Sides.Count);
    for ( int i = 0; i < Sides.Count; i++ ) {
      Sides[i].SerializeTo(Buffer, IsForSendingOverNetwork);
    }

    Buffer.AddItem(Shots.Count);
    for ( int i = 0; i < Shots.Count; i++ ) {
      Shots[i].SerializeTo(Buffer, IsForSendingOverNetwork);
    }
    Buffer.AddItem(DebrisObjects.Count);
    for ( int i = 0; i < DebrisObjects.Count; i++ ) {
      DebrisObjects[i].SerializeTo(Buffer, IsForSendingOverNetwork);
    }

    Buffer.AddItem(RacesAlerted.Count);
    for ( int i = 0; i < RacesAlerted.Count; i++ ) {
      Buffer.AddItem((int)RacesAlerted[i]);
    }

    Buffer.AddItem(Constellations.Count);
    for ( int i = 0; i < Constellations.Count; i++ ) {
      Constellations[i].SerializeTo(Buffer, IsForSendingOverNetwork);
    }

    Buffer.AddItem(OtherInvolvedNodeIDs.Count);
    for ( int i = 0; i < OtherInvolvedNodeIDs.Count; i++ ) {
      Buffer.AddItem(OtherInvolvedNodeIDs[i]);
    }

    // Points are written as raw X and Y, in that order.
    Buffer.AddItem(RoamingFlagshipStoogingPoints.Count);
    for ( int i = 0; i < RoamingFlagshipStoogingPoints.Count; i++ ) {
      Buffer.AddItem(RoamingFlagshipStoogingPoints[i].X)
            .AddItem(RoamingFlagshipStoogingPoints[i].Y);
    }
  }
  /// <summary>
  /// Creates a new encounter and makes it the current combat before reading anything. It then fills
  /// fields in SerializeTo's order, defaulting the fields that older world versions lack.
  /// </summary>
  public static CombatEncounter DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion ) {
    CombatEncounter result = new CombatEncounter();
    World.Instance.CurrentCombat = result;
    
    result.BackgroundImageName = InputBuffer.ReadString();
    result.RelatedContract = World.Instance.FindContractByID(InputBuffer.ReadInt32());
    result.ProgressTowardsNextFullSecond = InputBuffer.ReadFloat();
    result.TotalFullSecondsElapsed = InputBuffer.ReadInt32();
    if ( DeserializingWorldVersion >= WorldSerializationVersion.SeedingTightness ) {
      result.CommandRoomTurnsPlayed = InputBuffer.ReadInt32();
    }
    result.Location = (CombatLocationType)InputBuffer.ReadInt32();
    result.SpaceJunkSeverity = InputBuffer.ReadInt32();
    result.SecondsLeftUntilNextSpaceJunkSpawn = InputBuffer.ReadFloat();
    result._IsPlayerWithdrawing = InputBuffer.ReadBool();
    result.DeliveriesMade = InputBuffer.ReadInt32();
    result.EnemyShipHasDirectlyFiredOnPlayerShip = InputBuffer.ReadBool();
    if ( DeserializingWorldVersion >= WorldSerializationVersion.CombatDetails ) {
      result.HasOptedIntoActionMode = InputBuffer.ReadBool();
    } else {
      result.HasOptedIntoActionMode = true;
    }
    result.TotalFullSecondsElapsedSinceLastSquadronDeployment = InputBuffer.ReadInt32();
    result.EMPSecondsRemaining = InputBuffer.ReadInt32();
    result.HasCombatStarted = InputBuffer.ReadBool();
    result.IceChunkLevel = InputBuffer.ReadInt32();
    result.SecondsLeftUntilNextIceChunkSpawn = InputBuffer.ReadFloat();
    result.OverallRadiusAtStart = InputBuffer.ReadInt32();
    result.SecondsLeftUntilWithdrawSuccessful = InputBuffer.ReadFloat();
    result.Scenario = (ScenarioType)InputBuffer.ReadInt32();
    result.BargainingPowerGainedInCombat = InputBuffer.ReadInt32();

    // If the contract ID lookup failed but the node exists, the embedded contract is read. It is
    // looked up again by its own ID, and added to the node's contracts if still missing.
    bool isRelated = InputBuffer.ReadBool();
    if ( isRelated ) {
      int nodeID = InputBuffer.ReadInt32();
      MetaMapNode node = World.Instance.FindMetaMapNodeByID(nodeID);
      Contract contract = Contract.DeserializeFrom(node, InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion);
      if ( result.RelatedContract == null && node != null ) {
        result.RelatedContract = World.Instance.FindContractByID(contract.PrimaryKeyID);
        if ( result.RelatedContract == null ) {
          node.Contracts.Add(contract);
          result.RelatedContract = contract;
        }
      }
    }
    result.PlayerShip = Ship.DeserializeFrom(null, InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion);

    int numComponents = InputBuffer.ReadInt32();
    for ( int i = 0; i < numComponents; i++ ) {
      CombatSide.DeserializeFrom(InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion);
    }

    // The player ship was read with no flock. It is placed in the first flock of side 0 once the
    // sides exist.
    result.GetPlayerSide().Flocks[0].AddShip(result.PlayerShip);

    numComponents = InputBuffer.ReadInt32();
    for ( int i = 0; i < numComponents; i++ ) {
      Shot shot = Shot.DeserializeFrom(InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion);
      // Shots without an origin are dropped. So are instant-fire shots without a target, unless
      // they come from a player-directed weapon.
      if ( shot.Origin == null ) continue; //origin shouldn't be null, so discard if it's bad data
      if ( shot.Target == null &&
           shot.TypeData.UsesInstaFireAnimation &&
           shot.Origin.TypeData.Category != ShipSystemCategory.PlayerDirectedWeapon ) continue; //player directed weapons can have null targets

      result.Shots.Add(shot);
    }

    numComponents = InputBuffer.ReadInt32();
    for ( int i = 0; i < numComponents; i++ ) {
      result.DebrisObjects.Add(Debris.DeserializeFrom(InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion));
    }

    numComponents = InputBuffer.ReadInt32();
    for ( int i = 0; i < numComponents; i++ ) {
      result.RacesAlerted.Add((RaceType)InputBuffer.ReadInt32());
    }

    numComponents = InputBuffer.ReadInt32();
    for ( int i = 0; i < numComponents; i++ ) {
      result.Constellations.Add(Constellation.DeserializeFrom(InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion));
    }

    numComponents = InputBuffer.ReadInt32();
    for ( int i = 0; i < numComponents; i++ ) {
      result.OtherInvolvedNodeIDs.Add(InputBuffer.ReadInt32());
    }

    numComponents = InputBuffer.ReadInt32();
    for ( int i = 0; i < numComponents; i++ ) {
      result.RoamingFlagshipStoogingPoints.Add(ZenmevelPoint.Create(InputBuffer.ReadInt32(), InputBuffer.ReadInt32()));
    }

    // A load that is not from the network waits before resuming combat, since DoCombatStep returns
    // early until HasCombatStarted is set again.
    if ( !IsLoadingFromNetwork ) {
      result.HasCombatStarted = false;
    }

    result.SetBackgroundImage();
    result.PreloadAllImages();
    return result;
  }
  #endregion (De)Serialization

  /// <summary>
  /// In balance export the player side loses when it has no ships and wins when nothing hostile to
  /// it remains. Otherwise losing the player ship means a loss, and the scenario data decides the
  /// rest.
  /// </summary>
  public ContractConclusionType GetCombatConclusion() {
    if ( World.Instance.IsBalanceExport ) {
      bool foundPlayerShip = false;
      GetPlayerSide().DoForShips((ship) => {
        foundPlayerShip = true;
      });
      if ( !foundPlayerShip ) {
        if ( DebugLogWrite ) {
          Configuration.AppendTextToFile(World.Instance.CurrentBalanceExport.progressFile, Environment.NewLine + "No more player-side drones!");
        }
        return ContractConclusionType.Lost;
      }
      bool foundEnemyShip = false;
      GetPlayerSide().DoForShipsThatAreHostileToMe((ship) => {
        foundEnemyShip = true;
      });
      if ( !foundEnemyShip ) {
        if ( DebugLogWrite ) {
          Configuration.AppendTextToFile(World.Instance.CurrentBalanceExport.progressFile, Environment.NewLine + "No more enemy-side drones!");
        }
        return ContractConclusionType.Won;
      }
      return ContractConclusionType.NotConcluded;
    } else {
      if ( PlayerShip.GetHasBeenDestroyed() ) {
        if ( DebugLogWrite ) {
          Configuration.AppendTextToFile(World.Instance.CurrentBalanceExport.progressFile, Environment.NewLine + "Player Centerpiece Destroyed: " + PlayerShip.Design.TypeData.Name);
        }
        return ContractConclusionType.Lost;
      }

      return Scenario.GetData().GetCombatConclusion();
    }
  }
  /// <summary>
  /// Resets the player's requested speed to 1. Every ship runs its start logic first, and only
  /// after that do ships with squadrons check their AI deployment.
  /// </summary>
  public void DoBeginningOfCombatLogic() {
    World.Instance.SimulationSpeedRequestedByPlayer = 1;

    DoForShips((ship) => {
      ship.DoBeginningOfCombatLogic();
    });

    DoForShips((ship) => {
      if ( ship.Squadrons.Count <= 0 ) return;

      ship.CheckForAIDeploymentChange();
    });
  }
  /// <summary>
  /// Checks the player ship first, then asks each side in order. Returns null when no side has the
  /// ID.
  /// </summary>
  public Ship GetShipByID( int ID ) {
    if ( PlayerShip.PrimaryKeyID == ID ) return PlayerShip;

    for ( int i = 0; i < Sides.Count; i++ ) {
      Ship result = Sides[i].GetShipByID(ID);
      if ( result == null ) continue;
      return result;
    }
    return null;
  }
  public void PreloadAllImages() {
    if ( BackgroundImage != null ) {
      BackgroundImage.CheckIfNeedsToLoad();
    }
    DoForShips((ship) => ship.PreloadAllImages());
  }
  /// <summary>
  /// Loads from the BattleBackgrounds folder with a 1920 size value and repeat wrapping.
  /// </summary>
  private void SetBackgroundImage() {
    if ( BackgroundImageName != string.Empty ) {
      string bg = "BattleBackgrounds/";
      BackgroundImage = Game.Instance.LoadImage(bg + BackgroundImageName, 1920, CompressionType.OptionalCompressed, TextureWrapMode.Repeat);
    }
  }
  public void UpdateNonFixedAnimations() {
  }
  /// <summary>
  /// Nothing happens while the battle is decided, paused (speed 0 or below) or not yet started. The
  /// order within a frame matters: counts and modifiers are reset, then per-second logic, step
  /// logic, spawning, scenario checks and removals run. AI runs last so it sees this frame's
  /// survivors.
  /// </summary>
  public void DoCombatStep( float EffectiveDeltaTime ) {
    if ( GetCombatConclusion() != ContractConclusionType.NotConcluded || World.Instance.SimulationSpeedRequestedByPlayer <= 0f ) return;
    if ( !HasCombatStarted ) return;

    #region Per-frame resetting
    DoForSides((side) => {
      side.HasDoneAIForAtLeastOneLivingFlockThisFrame = false;
    });
    DoForFlocks((flock) => {
      flock.ClearPerFrameFlockCounts();
    });
    DoForFlocks((flock) => {
      flock.ProcessIntoPerFrameFlockCounts();
    });
    if ( World.DoProfiling ) World.ProfilingStopwatchSet.StartRecordingAgainstSample("ModifiersForThisFrame");
    // Each side rebuilds its list of distinct modifiers granted by ships it holds. Uncaptured
    // powerups grant nothing.
    DoForSides((side) => {
      side.ModifiersForThisFrame.Clear();
      side.DoForShips((Ship ship) => {
        if ( ship.Design.TypeData.GrantsThisModifierWhileHeld == ShipModifierType.None ) return;
        if ( ship.Design.TypeData.IsPowerup && !ship.IsCaptured ) return;
        if ( side.ModifiersForThisFrame.Contains(ship.Design.TypeData.GrantsThisModifierWhileHeld) ) return;
        side.ModifiersForThisFrame.Add(ship.Design.TypeData.GrantsThisModifierWhileHeld);
      });
    });
    if ( World.DoProfiling ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("ModifiersForThisFrame");
    #endregion

    #region Second logic for squadrons
    if ( World.DoProfiling ) World.ProfilingStopwatchSet.StartRecordingAgainstSample("DoShipSecondLogic");
    // Runs one pass of per-second logic for each whole second accumulated. A delta of 2.5 from 0
    // runs two passes and leaves 0.5.
    ProgressTowardsNextFullSecond += EffectiveDeltaTime;
    while ( ProgressTowardsNextFullSecond >= 1 ) {
      TotalFullSecondsElapsed++;
      TotalFullSecondsElapsedSinceLastSquadronDeployment++;
      ProgressTowardsNextFullSecond -= 1;

      if ( EMPSecondsRemaining > 0 ) {
        EMPSecondsRemaining--;
      }

      DoForShips((ship) => {
        ship.DoShipSecondLogic();
      });
    }
    if ( World.DoProfiling ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("DoShipSecondLogic");
    #endregion

    #region Step Logic
    if ( World.DoProfiling ) World.ProfilingStopwatchSet.StartRecordingAgainstSample("DoShipStepLogic (ships)");
    DoForShips((ship) => {
      ship.DoShipStepLogic(EffectiveDeltaTime);
    });
    if ( World.DoProfiling ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("DoShipStepLogic (ships)");
    if ( World.DoProfiling ) World.ProfilingStopwatchSet.StartRecordingAgainstSample("DoShipStepLogic (spawners)");
    DoForSides((side) => {
      side.DoForSpawners((spawner) => {
        spawner.DoShipStepLogic(EffectiveDeltaTime);
      });
    });
    if ( World.DoProfiling ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("DoShipStepLogic (spawners)");
    if ( World.DoProfiling ) World.ProfilingStopwatchSet.StartRecordingAgainstSample("DoShotStepLogic");
    // Stepping back the index after RemoveAt keeps the next shot from being skipped.
    for ( int i = 0; i < Shots.Count; i++ ) {
      Shot shot = Shots[i];
      bool remove = shot.DoShotStepLogic(EffectiveDeltaTime);
      if ( remove ) {
        shot.DoOnRemovalLogic();
        Shots.RemoveAt(i--);
      }
    }
    if ( World.DoProfiling ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("DoShotStepLogic");

    if ( World.DoProfiling ) World.ProfilingStopwatchSet.StartRecordingAgainstSample("DoDebrisStepLogic");
    // Finished debris leaves a standard drop effect at its position and angle before it is
    // removed.
    for ( int i = 0; i < DebrisObjects.Count; i++ ) {
      bool toDelete = DebrisObjects[i].DoDebrisStepLogic(EffectiveDeltaTime);
      if ( toDelete ) {
        Debris debris = DebrisObjects[i];
        Game.Instance.DoStandardDebrisDrop(debris.WorldLocation.ToZenmevelPoint(), debris.TypeData.Image, false, true, false, Mat.RadiansToDegrees((float)debris.CurrentAngleRadians));
        DebrisObjects.RemoveAt(i--);
      }
    }
    if ( World.DoProfiling ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("DoDebrisStepLogic");
    #endregion Step Logic

    #region Spawning space junk?
    if ( World.DoProfiling ) World.ProfilingStopwatchSet.StartRecordingAgainstSample("check for space junk spawning");
    // The timer only counts down while above zero. When it crosses zero, Next(5, 8) pieces of junk
    // appear around a random point on the debris spawn radius, each offset by up to 200 units on
    // each axis.
    if ( SpaceJunkSeverity > 0 ) {
      if ( SecondsLeftUntilNextSpaceJunkSpawn > 0 ) {
        SecondsLeftUntilNextSpaceJunkSpawn -= EffectiveDeltaTime;
        if ( SecondsLeftUntilNextSpaceJunkSpawn <= 0 ) {
          ZenmevelPoint newDebrisCenter = Mat.GetRandomPointFromCircleCenter(World.Instance.CombatRandom, Configuration.CombatCenter, GetEffective_CombatDebrisSpawnRadius(), GetEffective_CombatDebrisSpawnRadius());
          for ( int i = World.Instance.CombatRandom.Next(5, 8), j = 0; j < i; j++ ) {
            DebrisTypeData debrisData = DebrisTypeData.SpaceJunks[World.Instance.CombatRandom.Next(0, DebrisTypeData.SpaceJunks.Count)];
            Debris debris = Debris.Create(debrisData.Type, newDebrisCenter.Offset(World.Instance.CombatRandom.Next(-200, 200), World.Instance.CombatRandom.Next(-200, 200)), null, true);
          }
        }
      }

      // When the timer is idle, natural junk is counted and the timer is rearmed only while under
      // the severity's cap. At the cap it stays idle and the count is redone next frame.
      if ( SecondsLeftUntilNextSpaceJunkSpawn <= 0 ) {
        int junkCount = 0;
        DoForDebris((Debris debris) => {
          if ( !debris.TypeData.IsSpaceJunk ) return;
          if ( debris.NotSpawnedNaturally ) return;

          junkCount++;
        });

        SpaceJunkSeverityData severityData = SpaceJunkSeverityData.Lookup[SpaceJunkSeverity];
        if ( junkCount < severityData.MaxJunk ) {
          SecondsLeftUntilNextSpaceJunkSpawn = World.Instance.CombatRandom.NextFloat(severityData.MinSpawnInterval, severityData.MaxSpawnInterval);
        }
      }
    }
    if ( World.DoProfiling ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("check for space junk spawning");
    #endregion Spawning space junk?

    #region Spawning ice chunks?
    if ( World.DoProfiling ) World.ProfilingStopwatchSet.StartRecordingAgainstSample("check for ice chunk junk spawning");
    // When the ice timer runs out, chunks are added at random points on the debris spawn radius
    // until the count reaches IceChunkLevel. The timer then rearms at 5 seconds.
    if ( IceChunkLevel > 0 ) {
      if ( SecondsLeftUntilNextIceChunkSpawn > 0 ) {
        SecondsLeftUntilNextIceChunkSpawn -= EffectiveDeltaTime;
        if ( SecondsLeftUntilNextIceChunkSpawn <= 0 ) {
          int iceChunkCount = 0;
          DoForDebris((debris) => {
            if ( !debris.TypeData.IsIceChunk ) return;
            iceChunkCount++;
          });

          while ( iceChunkCount < IceChunkLevel ) {
            DebrisTypeData debrisData = DebrisTypeData.IceChunks[World.Instance.CombatRandom.Next(0, DebrisTypeData.IceChunks.Count)];
            ZenmevelPoint newDebrisCenter = Mat.GetRandomPointFromCircleCenter(World.Instance.CombatRandom, Configuration.CombatCenter, GetEffective_CombatDebrisSpawnRadius(), GetEffective_CombatDebrisSpawnRadius());
            Debris debris = Debris.Create(debrisData.Type, newDebrisCenter, null, true);
            iceChunkCount++;
          }
        }
      }

      if ( SecondsLeftUntilNextIceChunkSpawn <= 0 ) {
        SecondsLeftUntilNextIceChunkSpawn = 5f;
      }
    }
    if ( World.DoProfiling ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("check for ice chunk junk spawning");
    #endregion Spawning ice chunks?


    #region Check for troop transport dropoff destruction
    if ( World.DoProfiling ) World.ProfilingStopwatchSet.StartRecordingAgainstSample("check for troop transport dropoff during smuggle-in-resistance missions");
    // Troop ships within 1000 units of the drop zone are switched to follow it, once. Within 400
    // units they build up time, and after 0.5 seconds each counts as a delivery and is removed.
    // Leaving the 400-unit range resets that time.
    if ( Scenario == ScenarioType.SmuggleInResistanceFighters ) {
      Ship dropZone = null;
      DoForShips((Ship ship) => {
        if ( dropZone != null ) return;
        if ( ship.Design.TypeData.Type != ShipType.DropZone ) return;

        dropZone = ship;
      });
      if ( dropZone != null ) {
        DoForShips((Ship drone) => {
          if ( !drone.Design.TypeData.DeliversSelfToDropzone ) return;

          float distanceInDropZoneRange = 400;
          float distanceToStartDrop = 1000;
          float effectiveDistance = drone.GetDistanceTo(dropZone);
          if ( effectiveDistance <= distanceToStartDrop ) {
            //get these out of the AI targeting other things, if they're clicked on around here
            if ( drone.Flock.Behavior != FlockBehaviorType.Buddy ||
               drone.Flock.AIRelatedShipID != dropZone.PrimaryKeyID ) {
              drone.Flock.Behavior = FlockBehaviorType.Buddy;
              drone.Flock.AIRelatedShipID = dropZone.PrimaryKeyID;
              drone.Flock.ClearOrders();
            }
          }

          if ( effectiveDistance > distanceInDropZoneRange ) {
            drone.TimeSpentRedocking = 0;
            drone.CurrentRedockingCountdownThreshold = 0;
            return;
          }
          drone.TimeSpentRedocking += EffectiveDeltaTime;
          if ( drone.TimeSpentRedocking < 0.5f ) return;

          DeliveriesMade++;
          drone.ToBeRemovedAtEndOfThisFrame = true;
        });
      }
    }
    if ( World.DoProfiling ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("check for troop transport dropoff during smuggle-in-resistance missions");
    #endregion  

    #region Check for player centerpiece retreating to dock with stuff
    if ( World.DoProfiling ) World.ProfilingStopwatchSet.StartRecordingAgainstSample("check for the player ship docking with stuff");
    // The three boarding checks below share the player ship's TimeSpentRedocking. Any match marks
    // an entity in use, which drops cloaking. With no match the timer and threshold go back to
    // zero.
    if ( PlayerShip != null ) {
      bool hasEntityInUse = false; //if something's within range, this turns true
      
      {
        Ship foundCapturable = null;
        DoForShips((ship) => { //capturing power ups / things
          if ( foundCapturable != null ) return;
          if ( !ship.Design.TypeData.IsCapturable ) return;
	      if ( ship.IsCaptured ) return;

	      // The reach is both positioning radii plus 400. Powerups need 0.5 seconds alongside and
	      // other capturables need 30.
	      int collisionRadius = PlayerShip.Design.TypeData.CollisionRadiusPositioning + ship.Design.TypeData.CollisionRadiusPositioning + 400;
	      if ( PlayerShip.GetDistanceTo(ship) > collisionRadius ) return;

	      foundCapturable = ship;
        });
	    if ( foundCapturable != null ) {
	      hasEntityInUse = true;
	      PlayerShip.CurrentRedockingCountdownThreshold = 0.5f;
	      if ( !foundCapturable.Design.TypeData.IsPowerup ) {
            PlayerShip.CurrentRedockingCountdownThreshold = 30f;
	      }
	      PlayerShip.CurrentRedockingTargetCenter = foundCapturable.WorldLocation;
	      PlayerShip.TimeSpentRedocking += EffectiveDeltaTime;
	      // On reaching the threshold, capture logic runs. A target that dies when claimed takes
	      // overwhelming damage, and otherwise it is marked captured so later frames skip it.
	      if ( PlayerShip.TimeSpentRedocking >= PlayerShip.CurrentRedockingCountdownThreshold ) {
            foundCapturable.DoOnPowerUpCaptureLogic();
		    if ( foundCapturable.Design.TypeData.DiesWhenClaimed ) {
	          foundCapturable.TakeDamage(999999999, null, true);
		    } else {
              foundCapturable.IsCaptured = true; //can go ahead and capture, since it doesn't need more time
            }
            Game.Instance.PlaySound("Capture", SoundType.GeneralSound);
          }
        }
      }
      {
        //resource theft?
        Ship foundRawResourcesTheftTarget = null;
        GetPlayerSide().DoForShipsIAmHostileTowards((ship) => { //grabbing raw resources from convoy
          if ( foundRawResourcesTheftTarget != null ) return;
          if ( !ship.PlayerMayBoardToStealRawResources ) return;
        
          // Hostile ships flagged for raw-resource boarding count within both radii plus 100. Half
          // a second alongside grants the cargo once, since the flag is then cleared.
          int collisionRadius = PlayerShip.Design.TypeData.CollisionRadiusPositioning + ship.Design.TypeData.CollisionRadiusPositioning + 100;
          if ( PlayerShip.GetDistanceTo(ship) > collisionRadius ) return;
        
          foundRawResourcesTheftTarget = ship;
        });
        if ( foundRawResourcesTheftTarget != null ) {
          hasEntityInUse = true;
          PlayerShip.TimeSpentRedocking += EffectiveDeltaTime;
          if ( PlayerShip.TimeSpentRedocking >= 0.5f ) {
            foundRawResourcesTheftTarget.PlayerMayBoardToStealRawResources = false;
            PlanetRawResourceType typeToGive = RelatedContract.RelatedResourceType;
            // With no resource set on the contract, one present resource is picked at random, and
            // a warning is logged outside practice.
            if ( typeToGive == PlanetRawResourceType.None ) {
              typeToGive = World.Instance.ResourcesPresentAtAll[Configuration.PermanentRandom.Next(0, World.Instance.ResourcesPresentAtAll.Count)];
              if ( !World.Instance.IsCombatPractice ) {
                ZenmevelDebugging.ZenmevelDebugLogSingleLine("Warning: Please report that the resourceToSteal was not properly set and had to be randomly chosen.", Verbosity.Displayed);
              }
            }
            // Adds 100 to the player's cargo and takes 100 from the docked node's stores, never
            // below zero.
            World.Instance.PlayerResourceCargo[typeToGive] += 100;

            MetaMapNode dockedNode = World.Instance.GetHomeFleetDockedNode(true, false);
            if ( dockedNode != null ) {
              dockedNode.ResourceStores[typeToGive] -= 100;
              if ( dockedNode.ResourceStores[typeToGive] < 0 ) {
                dockedNode.ResourceStores[typeToGive] = 0;
              }
            }
            ZenmevelGUIManager.Instance.AddLocalMessage(string.Format(Language.Current.GetValue("CombatStoleResource"), typeToGive.GetData().Name), ColorMath.LightGreen);
          }
        }
      }
      {
        //bribe theft?
        Ship foundBribeItemTheftTarget = null;
        // Same boarding pattern for bribe items: within both radii plus 100 for half a second,
        // once per ship.
        GetPlayerSide().DoForShipsIAmHostileTowards((ship) => { //grabbing bribe items from outpost
          if ( foundBribeItemTheftTarget != null ) return;
          if ( !ship.PlayerMayBoardToStealBribeItem ) return;
        
          int collisionRadius = PlayerShip.Design.TypeData.CollisionRadiusPositioning + ship.Design.TypeData.CollisionRadiusPositioning + 100;
          if ( PlayerShip.GetDistanceTo(ship) > collisionRadius ) return;
        
          foundBribeItemTheftTarget = ship;
        });
        if ( foundBribeItemTheftTarget != null ) {
          hasEntityInUse = true;
          PlayerShip.TimeSpentRedocking += EffectiveDeltaTime;
          if ( PlayerShip.TimeSpentRedocking >= 0.5f ) {
            foundBribeItemTheftTarget.PlayerMayBoardToStealBribeItem = false;
            BribeType bribeType = World.Instance.GrantBribeItem();
            ZenmevelGUIManager.Instance.AddLocalMessage(string.Format(Language.Current.GetValue("CombatStoleBribeItem"), bribeType.GetData().Name), ColorMath.LightGreen);
          }
        }
      }


      if ( hasEntityInUse ) {
        PlayerShip.CloakingType = CloakingType.None; //actively interfering with things = no stealthing!
      }
      if ( !hasEntityInUse ) {
        PlayerShip.TimeSpentRedocking = 0; 
        PlayerShip.CurrentRedockingCountdownThreshold = 0; 
      }
    }
    if ( World.DoProfiling ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("check for the player ship docking with stuff");
    #endregion Check for player centerpiece retreating to dock with stuff  
    

    #region Check for auto-withdrawals
    if ( World.DoProfiling ) World.ProfilingStopwatchSet.StartRecordingAgainstSample("check for autowithdraw in smuggle resistance mission or bombing mission");
    // Auto-withdrawal starts once a scenario goal is met. The troop, bomber, military outpost and
    // pirate base goals are met when no ship of the type remains. The lab and outpost capture
    // goals are met once one of that type is captured.
    if ( !IsPlayerWithdrawing ) {
      switch ( Scenario ) {
        case ScenarioType.SmuggleInResistanceFighters: {
          if ( ShipConditionMatchSuccess(ShipType.TroopShip, false, false) ) {
            IsPlayerWithdrawing = true;
          }
        }
        break;
        case ScenarioType.AssistOrbitalBombardment: {
          if ( ShipConditionMatchSuccess(ShipType.OrbitalBomber, false, false) ) {
            IsPlayerWithdrawing = true;
          }
        }
        break;
        case ScenarioType.CaptureTechnology: {
          if ( ShipConditionMatchSuccess(ShipType.OrbitalScienceLab, true, true) ) {
            IsPlayerWithdrawing = true;
          }
        }
        break;
        case ScenarioType.RaidHydralTechnologyLab: {
          if ( ShipConditionMatchSuccess(ShipType.HydralTechnologyLab, true, true) ) {
            IsPlayerWithdrawing = true;
          }
        }
        break;
        case ScenarioType.CaptureCivilianOutpost: {
          if ( ShipConditionMatchSuccess(ShipType.ScienceOutpost, true, true) ) {
            IsPlayerWithdrawing = true;
          }
          if ( ShipConditionMatchSuccess(ShipType.ManufacturingOutpost, true, true) ) {
            IsPlayerWithdrawing = true;
          }
        }
        break;
        case ScenarioType.DestroyMilitaryOutpost: {
          if ( ShipConditionMatchSuccess(ShipType.MilitaryOutpost, false, false) ) {
            IsPlayerWithdrawing = true;
          }
        }
        break;
        case ScenarioType.DestroyPirateBase: {
          if ( ShipConditionMatchSuccess(ShipType.PirateBase, false, false) ) {
            IsPlayerWithdrawing = true;
          }
        }
        break;
      }
    }
    if ( World.DoProfiling ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("check for autowithdraw in smuggle resistance mission or bombing mission");
    // Counts the withdrawal down by real step time once withdrawal has begun by any route.
    if ( IsPlayerWithdrawing ) {
      SecondsLeftUntilWithdrawSuccessful -= EffectiveDeltaTime;
    }
    #endregion Check for auto-withdrawals  

    #region Check for drop off for smuggled spacefaring tech
    if ( World.DoProfiling ) World.ProfilingStopwatchSet.StartRecordingAgainstSample("check for drop off at dropzone during smuggling mission");
    switch ( Scenario ) {
      case ScenarioType.SmuggleInSpacefaringTech: {
        // In SmuggleInSpacefaringTech the first time the player ship comes within 400 units of the
        // drop zone counts as the delivery, starts withdrawal and shows a message. DeliveriesMade
        // stops it repeating.
        if ( DeliveriesMade < 1 ) {
          Ship dropZone = null;
          DoForShips((Ship ship) => {
            if ( dropZone != null ) return;
            if ( ship.Design.TypeData.Type != ShipType.DropZone ) return;

            dropZone = ship;
          });
          if ( dropZone != null &&
               PlayerShip.GetDistanceTo(dropZone) <= 400 ) {
            DeliveriesMade++;
            IsPlayerWithdrawing = true;
            ZenmevelGUIManager.Instance.StartCentralScreenMessage(Language.Current.GetValue("SmuggleSpacefaringDropoffCentralMessage"), 3f);
          }   
        }
      }
      break;
    }
    if ( World.DoProfiling ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("check for drop off at dropzone during smuggling mission");
    #endregion Check for drop off

    #region Check for cowardly fleets AFK to remove
    // Fleeing flocks at least 2 seconds old whose lead ship is outside the viewport, grown by 200
    // on each side, are removed and recorded as a loss against their armada.
    DoForFlocks((flock) => {
      if ( flock.Behavior != FlockBehaviorType.CowardlyFlight ) return;
      if ( ( TotalFullSecondsElapsed - flock.CreatedDuringSecond ) < 2 ) return;

      Ship ship = flock.GetLeadShip();
      if ( Game.Instance.ViewportRectangle.ExpandInAllDirections(200).ContainsPoint(ship.WorldLocation.ToZenmevelPoint()) ) return;

      ship.ToBeRemovedAtEndOfThisFrame = true;
      ship.RecordLossAgainstArmadaIfAny();
    });
    #endregion Check for cowardly fleets AFK to remove

    {
      if ( World.DoProfiling ) World.ProfilingStopwatchSet.StartRecordingAgainstSample("CheckForRemovedOrDestroyedObjects");
      // Removals happen before the AI passes below, so those passes skip ships marked this frame.
      for ( int i = 0; i < Sides.Count; i++ ) {
        Sides[i].CheckForRemovedOrDestroyedObjects();
      }
      if ( World.DoProfiling ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("CheckForRemovedOrDestroyedObjects");

      if ( World.DoProfiling ) World.ProfilingStopwatchSet.StartRecordingAgainstSample("calculate AIRestrainingAttackersThisFrame");
      DoForSides((side) => {
        if ( !side.AIStillRestrainingAttackers ) return;
        side.AIStillRestrainingAttackers = false;
      });
      if ( World.DoProfiling ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("calculate AIRestrainingAttackersThisFrame");

      #region Compare flagships on Computer
      // Each AI side balances the friendly non-player centerpiece flocks that are not permanently
      // aggressive. With 6 or more, half should attack; with fewer, none should. For example, 7
      // with 1 attacking gives a target of 3, and 4 with 2 attacking gives 0. Flocks are switched
      // one at a time with the counters updated, and switching stops once the attacking count
      // equals the target.
      DoForSides((side) => {
        if ( side.IsPlayerSide ) return;

        int numberOfAlliedFlagshipsOnAttackFound = 0;
        int numberOfAlliedFlagshipsNotOnAttackFound = 0;
        side.DoForFlocksThatAreFriendlyToMe((flock) => {
          if ( flock.Side.IsPlayerSide ) return;
          if ( !side.GetIsFriendlyTowards(flock.Side) ) return;
          Ship centerpiece = flock.GetLeadShip();
          if ( !centerpiece.Design.TypeData.MayBeCenterpiece ) return;
          if ( flock.IsPermanentlyAggressive ) return;

          if ( flock.Behavior == FlockBehaviorType.Attacker ) {
            numberOfAlliedFlagshipsOnAttackFound++;
          } else {
            numberOfAlliedFlagshipsNotOnAttackFound++;
          }
        });
        int targetNumberOfAttackingAlliedFlagships = 0;
        if ( numberOfAlliedFlagshipsNotOnAttackFound + numberOfAlliedFlagshipsOnAttackFound >= 6 ) {
          targetNumberOfAttackingAlliedFlagships = ( numberOfAlliedFlagshipsOnAttackFound + numberOfAlliedFlagshipsNotOnAttackFound ) / 2;
        }
        if ( targetNumberOfAttackingAlliedFlagships != numberOfAlliedFlagshipsOnAttackFound ) {
          side.DoForFlocksThatAreFriendlyToMe((flock) => {
            if ( targetNumberOfAttackingAlliedFlagships == numberOfAlliedFlagshipsOnAttackFound ) return;

            if ( flock.Side.IsPlayerSide ) return;
            if ( !side.GetIsFriendlyTowards(flock.Side) ) return;
            Ship centerpiece = flock.GetLeadShip();
            if ( !centerpiece.Design.TypeData.MayBeCenterpiece ) return;
            if ( flock.IsPermanentlyAggressive ) return;

            if ( flock.Behavior == FlockBehaviorType.Attacker && targetNumberOfAttackingAlliedFlagships < numberOfAlliedFlagshipsOnAttackFound ) {
              // Flocks taken off attack patrol constellations when the side is friendly to the
              // constellation side and any exist. Otherwise they roam.
              if ( Constellations.Count > 0 && flock.Side.GetIsFriendlyTowardsConstellationSide() ) {
                flock.Behavior = FlockBehaviorType.PatrolConstellations;
              } else {
                flock.Behavior = FlockBehaviorType.StoogeAround;
              }
              flock.ClearOrders();
              numberOfAlliedFlagshipsOnAttackFound--;
              numberOfAlliedFlagshipsNotOnAttackFound++;
            } else {
              flock.Behavior = FlockBehaviorType.Attacker;
              flock.ClearOrders();
              numberOfAlliedFlagshipsOnAttackFound++;
              numberOfAlliedFlagshipsNotOnAttackFound--;
            }
          });
        }
      });
      #endregion Compare flagships on Computer

      #region Attacker override logic
      //if a side has a bunch of combat assets, but NO active guns... do not let them just sit there doing nothing
      DoForSides((side) => {
        // A side with no invisible spawners and no friendly non-player centerpiece sends every
        // friendly, deployable non-player flock to attack.
        if ( side.IsPlayerSide ) return;
        bool foundFriendlyNonPlayerCenterpiece = side.GetHasInvisibleSpawners();
        if ( !foundFriendlyNonPlayerCenterpiece ) {
          side.DoForFlocksThatAreFriendlyToMe((flock) => {
            if ( foundFriendlyNonPlayerCenterpiece ) return;
            if ( flock.Side.IsPlayerSide ) return;
            Ship ship = flock.GetLeadShip();
            if ( !ship.Design.TypeData.MayBeCenterpiece ) return;
            foundFriendlyNonPlayerCenterpiece = true;
          });
        }
        if ( !foundFriendlyNonPlayerCenterpiece ) {
          side.DoForFlocksThatAreFriendlyToMe((flock) => {
            Ship ship = flock.GetLeadShip();
            if ( ship.Design.TypeData.IsNonDeployable ) return;
            if ( flock.Side.IsPlayerSide ) return;
            if ( flock.Behavior == FlockBehaviorType.Attacker ) return;
            flock.Behavior = FlockBehaviorType.Attacker;
            flock.ClearOrders();
          });
        }
      });
      #endregion Attacker override logic

      #region Last existing-assets override
      DoForSides((side) => {
        // If a side's idle friendly or neutral squadron-equivalents reach 10 plus 2 per enemy
        // flagship and exceed the enemy's, all of them attack. For example, 24 ships at 2 per
        // squadron make 12. Against 1 enemy flagship the threshold is 12, so with enemy
        // equivalents of 8 they attack. Player-side flocks are counted on neither side.
        float currentNonAttackSquadronEquivalents = 0;
        side.DoForFlocksThatAreFriendlyOrNeutralToMe((flock) => {
          Ship ship = flock.GetLeadShip();
          if ( ship.Design.TypeData.IsNonDeployable ) return;
          if ( flock.Side.IsPlayerSide ) return;
          if ( flock.Behavior == FlockBehaviorType.Attacker ) return;
          if ( ship.Design.TypeData.BaseShipsPerSquadron <= 0 ) return;

          currentNonAttackSquadronEquivalents += (float)flock.Ships.Count / (float)ship.Design.TypeData.BaseShipsPerSquadron;
        });
        float enemySquadronEquivalents = 0;
        int enemyFlagships = 0;
        side.DoForFlocksThatAreHostileToMe((flock) => {
          if ( flock.Side.IsPlayerSide ) return;
          Ship ship = flock.GetLeadShip();
          if ( !ship.Design.TypeData.IsNonDeployable && ship.Design.TypeData.BaseShipsPerSquadron > 0 ) {
            enemySquadronEquivalents += (float)flock.Ships.Count / (float)ship.Design.TypeData.BaseShipsPerSquadron;
          }
          if ( !ship.Design.TypeData.IsFlagshipType ) return;
          enemyFlagships++;
        });
        if ( currentNonAttackSquadronEquivalents >= ( 10 + ( enemyFlagships * 2 ) ) &&
             currentNonAttackSquadronEquivalents > enemySquadronEquivalents ) {
          side.DoForFlocksThatAreFriendlyOrNeutralToMe((flock) => {
            Ship ship = flock.GetLeadShip();
            if ( ship.Design.TypeData.IsNonDeployable ) return;
            if ( flock.Side.IsPlayerSide ) return;
            if ( flock.Behavior == FlockBehaviorType.Attacker ) return;
            flock.Behavior = FlockBehaviorType.Attacker;
            flock.ClearOrders();
          });
        }
      });
      #endregion Last existing-assets override 

      if ( World.DoProfiling ) World.ProfilingStopwatchSet.StartRecordingAgainstSample("ship AI (friendly to player)");        
      // AI re-evaluation runs for flocks friendly to the player first, then neutral ones, then
      // hostile ones.
      GetPlayerSide().DoForFlocksThatAreFriendlyToMe((flock) => { //Player allies AI
        flock.ReevaluateAIOrders();
      });
      if ( World.DoProfiling ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("ship AI (friendly to player)");        
      if ( World.DoProfiling ) World.ProfilingStopwatchSet.StartRecordingAgainstSample("check for player-has-orbital-bomber ai override for hostile-to-player ships");        
      Ship playerOrbitalBomber = null;
      GetPlayerSide().DoForShipsThatAreFriendlyToMe((ship) => {
        if ( ship.Design.TypeData.Type == ShipType.OrbitalBomber ) {
          playerOrbitalBomber = ship;
        }
      });
      if ( World.DoProfiling ) World.ProfilingStopwatchSet.StartRecordingAgainstSample("ship AI(neutral to player)");        
      GetPlayerSide().DoForFlocksThatAreNeutralToMe((flock) => { //Player neutral AI
        flock.ReevaluateAIOrders();
      });
      if ( World.DoProfiling ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("ship AI(neutral to player)");        
      bool uhohSoundNeeded = false;
      // While the player's side holds an orbital bomber and has no protection objectives, every
      // hostile flock's orders are replaced with an attack on that bomber. Their normal AI
      // re-evaluation is skipped for the frame. If several bombers exist, the last one found is
      // the target.
      if ( playerOrbitalBomber != null && !GetPlayerSide().GetHasProtectionObjectives() ) {
        uhohSoundNeeded = true;
        GetPlayerSide().DoForFlocksThatAreHostileToMe((flock) => {
          flock.ClearOrders();
          FlockOrder order = FlockOrder.Create_Attack(FlockOrderType.Attack, playerOrbitalBomber.PrimaryKeyID);
          flock.QueueOrder(order);
        });
      }
      if ( World.DoProfiling ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("check for player-has-orbital-bomber ai override for hostile-to-player ships");        
      if ( !uhohSoundNeeded ) {
        if ( World.DoProfiling ) World.ProfilingStopwatchSet.StartRecordingAgainstSample("ship AI(enemy to player)");        
        GetPlayerSide().DoForFlocksThatAreHostileToMe((flock) => { //Player enemy AI
          flock.ReevaluateAIOrders();
        });
        if ( World.DoProfiling ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("ship AI(enemy to player)");  
      }

      #region Check for no longer existing ships anywhere
      {
        if ( World.DoProfiling ) World.ProfilingStopwatchSet.StartRecordingAgainstSample("update constellation ship ID lists to not include now-gone ships");
        // Drops constellation references to ships that no longer exist, stepping the index back
        // after each removal so the next entry is still checked.
        for ( int i = 0; i < Constellations.Count; i++ ) {
          Constellation constellation = Constellations[i];
          if ( constellation.CentralShipID != -1 && GetShipByID(constellation.CentralShipID) == null ) {
            constellation.CentralShipID = -1;
          }
          for ( int j = 0; j < constellation.TurretIDs.Count; j++ ) {
            if ( GetShipByID(constellation.TurretIDs[j]) == null ) {
              constellation.TurretIDs.RemoveAt(j--);
            }
          }
          for ( int j = 0; j < constellation.AssignedFlagshipIDs.Count; j++ ) {
            if ( GetShipByID(constellation.AssignedFlagshipIDs[j]) == null ) {
              constellation.AssignedFlagshipIDs.RemoveAt(j--);
            }
          }
        }
        if ( World.DoProfiling ) World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("update constellation ship ID lists to not include now-gone ships");
      }
      #endregion Check for no longer existing ships anywhere
    }
  }
  /// <summary>
  /// Returns whether finding a ship of the type matches mustFindOne, requiring capture when
  /// mustBeCaptured is set. For example, (type, false, false) is true once none of the type
  /// remains. A type of None always gives false.
  /// </summary>
  private bool ShipConditionMatchSuccess(ShipType TypeToMatch, bool mustBeCaptured, bool mustFindOne) {
    if ( TypeToMatch != ShipType.None ) {
      bool foundOne = false;
      DoForShips((drone) => {
        if ( foundOne ) return;

        if ( drone.Design.TypeData.Type != TypeToMatch ) return;

        if ( !mustBeCaptured || drone.IsCaptured ) {
          foundOne = true;
        }
      });
      if ( foundOne == mustFindOne ) return true;
    }
    return false;
  }
  /// <summary>
  /// For example, with OverallRadiusAtStart at 5000, debris spawns within 6700, and the despawn
  /// band runs from 7100 to 7200.
  /// </summary>
  public int GetEffective_CombatDebrisSpawnRadius() {
    return 1700 + OverallRadiusAtStart;
  }
  public int GetEffective_CombatDebrisDespawnSpawnStartRadius() {
    return 2100 + OverallRadiusAtStart;
  }
  public int GetEffective_CombatDebrisDespawnSpawnEndRadius() {
    return 2200 + OverallRadiusAtStart;
  }
  public void RenderCombat( UnityRenderer R, bool HasOpenWindowOrMouseIsOverWindow ) {
  }
  public void RenderTextboxStuff( UnityRenderer R, bool HasOpenWindowOrMouseIsOverWindow ) {
    // An open window or action mode being off zeroes the timer. The tooltip still draws this frame
    // and then closes below.
    if ( HasOpenWindowOrMouseIsOverWindow || !HasOptedIntoActionMode ) RealTimeRemainingBeforeHide = 0;

    if ( CurrentTooltipMode != CombatEncounter.TooltipMode.None ) {
      RealTimeRemainingBeforeHide -= Game.Instance.GameDeltaTime;
      RenderTextbox_Tooltip(R, 0, 0, Game.Instance.ActualWidth, Game.Instance.ActualHeight, DrawLayer.Combat_TextboxStuff);
      if ( RealTimeRemainingBeforeHide <= 0f ) CurrentTooltipMode = CombatEncounter.TooltipMode.None;
    } else {
      RealTimeRemainingBeforeHide = 0f;
    }
  }
  /// <summary>
  /// Chooses which of the Tooltip_ fields RenderTextbox_Tooltip reads.
  /// </summary>
  public enum TooltipMode {
    None,
    Squadron,
    Ship,
    BalanceExport,
    HUDTooltip,
    Shot,
    Debris,
  }
  /// <summary>
  /// Shows the tooltip for one second of game time unless it is set again.
  /// </summary>
  public void SetTooltipMode(CombatEncounter.TooltipMode Mode) {
    CurrentTooltipMode = Mode;
    RealTimeRemainingBeforeHide = 1f;
  }
  public CombatEncounter.TooltipMode CurrentTooltipMode;
  public float RealTimeRemainingBeforeHide;
  public Squadron Tooltip_Squadron;
  public Ship Tooltip_Ship;
  public Shot Tooltip_Shot;
  public Debris Tooltip_Debris;
  /// <summary>
  /// Text starts 78 units from the left and 112 up from the bottom, and each line moves down by the
  /// font height. Headers sit 40 units right of and 20 units above that start.
  /// </summary>
  public void RenderTextbox_Tooltip( UnityRenderer R, int LeftX, int TopY, int Width, int Height, DrawLayer Layer ) {
    int x = LeftX + 178 - 100;
    int y = TopY + Height - 112;
    int DEFAULT_LeftX = x;
    int DEFAULT_TopY = y;

    switch ( CurrentTooltipMode ) {
      case CombatEncounter.TooltipMode.Ship: {
        if ( Tooltip_Ship != null ) {
          string header = string.Empty;
          int fontHeight;
          float fontSize;
          BitmapFontType font;
          
          fontHeight = 18;
          fontSize = 13f;
          font = BitmapFontType.ZektonWhiteBold;
          // The header names the player's own flagship, a named flagship with its type, or just
          // the type, followed by the scale label.
          if ( Tooltip_Ship == PlayerShip ) {
            header = string.Format(Language.Current.GetValue("ShipTooltip_YourFlagship"), Tooltip_Ship.Design.TypeData.Name);
          } else if ( Tooltip_Ship.Name != string.Empty &&
                      Tooltip_Ship.Name != null &&
                      Tooltip_Ship.Design.TypeData.IsFlagshipType ) {
            header = string.Format(Language.Current.GetValue("ShipTooltip_NameAndType"), Tooltip_Ship.Name, Tooltip_Ship.Design.TypeData.Name);
          } else {
            header = Tooltip_Ship.Design.TypeData.Name;
          }
          header = header + "    " + Language.Current.GetValue("ShipScale_" + Tooltip_Ship.Design.TypeData.Scale);

          R.DrawSpriteText(header, DEFAULT_LeftX + 40, DEFAULT_TopY - 20, 16f, ColorMath.White, BitmapFontType.EarthADSmallCaps, DrawIn.ScreenUnits, Layer);
          
          // With debug output on, the tooltip lists formation, behaviour, lead status, the current
          // order and the flock's AI log instead of the normal details.
          if ( Game.Instance.DebugOutputOn ) {
            ZenmevelCharacterBuffer s = new ZenmevelCharacterBuffer();
            s.Add("FlockAIType : ").Add(Tooltip_Ship.Flock.Formation.ToString());
            s.Add(" ").Add("ShipAIType : ").Add(Tooltip_Ship.Flock.Behavior.ToString());
            s.Add(" ").Add("Is lead ship : ").Add(Tooltip_Ship.Flock.GetLeadShip() == Tooltip_Ship ? "T" : "F");
            string text = s.ToString();
            s.Clear();
            R.DrawSpriteText(text, x, y, fontSize, ColorMath.White, font, DrawIn.ScreenUnits, Layer);
            y += fontHeight;

            FlockOrder workingOrder = Tooltip_Ship.Flock.GetCurrentValidOrder();
            if ( workingOrder == null ) {
              s.Add("No currently valid order");
            } else {
              s.Add("Current order type : ").Add(workingOrder.TypeData.Type.ToString());
              if ( workingOrder.TypeData.Type == FlockOrderType.Move ) {
                s.Add(" ").Add("Order RelatedPoint").Add(workingOrder.RelatedPoint.ToString());
              }else if ( workingOrder.TypeData.Type == FlockOrderType.Attack ) {
                Ship relatedShip = GetShipByID(workingOrder.RelatedShipID);
                if ( relatedShip == null ) {
                  s.Add(" ").Add("Target is null");
                } else {
                  s.Add(" ").Add("Target is #").Add(relatedShip.PrimaryKeyID).Add(" (").Add(relatedShip.Design.TypeData.Type.ToString()).Add(", created by ").Add(relatedShip.Design.CreatedByRace.ToString()).Add(")");
                }
              }
            }
            text = s.ToString();
            s.Clear();
            R.DrawSpriteText(text, x, y, fontSize, ColorMath.White, font, DrawIn.ScreenUnits, Layer);
            y += fontHeight;

            text = Tooltip_Ship.Flock.debugAILog.ToString();
            R.DrawSpriteText(text, x, y, fontSize, ColorMath.White, font, DrawIn.ScreenUnits, Layer);
            y += fontHeight;
          } else {
            string additionalInfoSuffix = string.Empty;
            // Uncaptured powerups show as inactive. Other ships show allied, enemy or neutral,
            // noting when the player's fire disagrees with that stance.
            if ( Tooltip_Ship.Design.TypeData.IsPowerup && !Tooltip_Ship.IsCaptured ) {
              additionalInfoSuffix = Language.Current.GetValue("ShipTooltip_InactiveHydralTechnology");
            } else if ( Tooltip_Ship.Side.GetIsFriendlyTowardsPlayer() ) {
              additionalInfoSuffix = Language.Current.GetValue("ShipTooltip_AlliedShip");
              if ( Tooltip_Ship.Side.GetIsPlayerHostileTowardsMe() ) {
                additionalInfoSuffix = additionalInfoSuffix + Language.Current.GetValue("ShipTooltip_ButWillBeFiredUpon");
              }
            } else if ( Tooltip_Ship.Side.GetIsHostileTowardsPlayer() ) {
              additionalInfoSuffix = Language.Current.GetValue("ShipTooltip_EnemyShip");
              if ( !Tooltip_Ship.Side.GetIsPlayerHostileTowardsMe() ) {
                additionalInfoSuffix = additionalInfoSuffix + Language.Current.GetValue("ShipTooltip_ButWillNotBeFiredUpon");
              }
            } else {
              additionalInfoSuffix = Language.Current.GetValue("ShipTooltip_NeutralShip");
              if ( Tooltip_Ship.Side.GetIsPlayerHostileTowardsMe() ) {
                additionalInfoSuffix = additionalInfoSuffix + Language.Current.GetValue("ShipTooltip_ButWillBeFiredUpon");
              }
            }
            additionalInfoSuffix = Tooltip_Ship.Design.CreatedByRace.GetData().NamePlural + "   -   " + additionalInfoSuffix;
            R.DrawSpriteText(additionalInfoSuffix, x, y, fontSize, ColorMath.White, font, DrawIn.ScreenUnits, Layer);
            y += fontHeight;

            // When the ship has DPS, it is shown with the damage type of its strongest
            // positive-DPS system.
            int dps = Tooltip_Ship.Design.GetDPS(Tooltip_Ship.Side, Tooltip_Ship.PilotType, null, PilotType.None);
            string d = string.Empty;
            if ( dps > 0 ) {
              d = " " + string.Format(Language.Current.GetValue("ShipTooltip_DPS"), dps.ToString("#,##0"));
              ShipSystem bestSystem = null;
              float bestSystemDPS = 0;
              int damageTypesFound = 0;
              for ( int i = 0; i < Tooltip_Ship.Systems.Count; i++ ) {
                ShipSystem system = Tooltip_Ship.Systems[i];
                float systemDPS = system.TypeData.GetDPS(Tooltip_Ship.Design, Tooltip_Ship.Side, Tooltip_Ship.PilotType, null, PilotType.None);
                if ( systemDPS <= 0 ) continue;
                damageTypesFound++;
                if ( bestSystem == null || bestSystemDPS < systemDPS ) {
                  bestSystem = system;
                  bestSystemDPS = systemDPS;
                }
              }
              if ( bestSystem != null ) {
                string damageType = Language.Current.GetValue("DamageType_Name_" + bestSystem.TypeData.DamageType.ToString());
                string suffix = "ShipTooltip_SingleDamageType";
                d = d + " " + string.Format(Language.Current.GetValue(suffix), damageType);
              }
            }

            // Ships immune to all damage show an invincible line. Other ships show hull values
            // and, when they have shields, the shield percentage.
            if ( !Tooltip_Ship.Design.TypeData.ImmuneToAllDamage ) {
              R.DrawSpriteText(string.Format(Language.Current.GetValue("ShipTooltip_HullHealth"), Tooltip_Ship.GetCurrentHullStrength().ToString("#,##0"), Tooltip_Ship.GetMaxHullStrength().ToString("#,##0")) +
                  ( Tooltip_Ship.GetMaxShieldStrength() <= 0 ? string.Empty :
                    ( "  " + string.Format(Language.Current.GetValue("ShipTooltip_ShieldHealth"), ( ( (float)Tooltip_Ship.GetCurrentShieldStrength() / (float)Tooltip_Ship.GetMaxShieldStrength() ) * 100 ).ToString("0.0")) )
                  ) + d,
                x, y, fontSize, ColorMath.White, font, DrawIn.ScreenUnits, Layer);
              y += fontHeight;
            } else {
              R.DrawSpriteText(string.Format(Language.Current.GetValue("ShipTooltip_Invincible")) + d,
                x, y, fontSize, ColorMath.White, font, DrawIn.ScreenUnits, Layer);
              y += fontHeight;
            }

            int descriptionFontHeight = 12;
            float descriptionFontSize = 12.5f;
            BitmapFontType descriptionFont = BitmapFontType.ZektonWhiteBoldForParagraphsTight;
            {
              ZenmevelCharacterBuffer s = new ZenmevelCharacterBuffer();
              // The shared static consequence list is cleared before and after the call, so only
              // the entries added by this call are shown and none are left behind.
              Contract.LastCompletionLogicCall_Consequences.Clear();
              Tooltip_Ship.DoOnDeathInCombatLogic(null, true);
              for ( int i = 0; i < Contract.LastCompletionLogicCall_Consequences.Count; i++ ) {
                Consequence consequence = Contract.LastCompletionLogicCall_Consequences[i];
                if ( s.GetLength() > 0 ) {
                  s.Add(", ");
                }
                s.Add(consequence.GetPredictionString());
              }
              Contract.LastCompletionLogicCall_Consequences.Clear();
              if ( s.GetLength() > 0 ) {
                string text = s.ToString();
                ZenmevelSize textSize = R.MeasureAndWordWrapSpriteText(ref text, 500f, descriptionFont, descriptionFontSize);
                R.DrawSpriteText(text, x, y, descriptionFontSize, ColorMath.White, descriptionFont, DrawIn.ScreenUnits, Layer);
                y += textSize.Height;
              }
            }
            {
              // The colour tag prefix tints the description text.
              string text = "[#a0ffeb]" + Tooltip_Ship.Design.TypeData.Description;
              R.MeasureAndWordWrapSpriteText(ref text, 500f, descriptionFont, descriptionFontSize);
              R.DrawSpriteText(text, x, y, descriptionFontSize, ColorMath.White, descriptionFont, DrawIn.ScreenUnits, Layer);
            }
          }
        }
      }
      break;
      case CombatEncounter.TooltipMode.Debris: {
        if ( Tooltip_Debris != null ) {
          string header = string.Empty;
          float fontSize;
          BitmapFontType font;

          fontSize = 13f;
          font = BitmapFontType.ZektonWhiteBold;
          // The header is chosen by debris kind. A kind that matches none of the three leaves it
          // empty.
          if ( Tooltip_Debris.TypeData.IsAsteroid ) {
            header = Language.Current.GetValue("DebrisTooltip_Asteroid");
          } else if ( Tooltip_Debris.TypeData.IsIceChunk ) {
            header = Language.Current.GetValue("DebrisTooltip_IceChunk");
          } else if ( Tooltip_Debris.TypeData.IsSpaceJunk ) {
            header = Language.Current.GetValue("DebrisTooltip_SpaceJunk");
          }

          R.DrawSpriteText(header, DEFAULT_LeftX + 40, DEFAULT_TopY - 20, 16f, ColorMath.White, BitmapFontType.EarthADSmallCaps, DrawIn.ScreenUnits, Layer);

          R.DrawSpriteText(
            string.Format(Language.Current.GetValue("DebrisTooltip_Size"), Tooltip_Debris.TypeData.Radius),
            x, y, fontSize, ColorMath.White, font, DrawIn.ScreenUnits, Layer);
        }
      }
      break;
      case CombatEncounter.TooltipMode.Shot: {
        if ( Tooltip_Shot != null ) {
          string header = string.Empty;
          int fontHeight;
          float fontSize;
          BitmapFontType font;

          fontHeight = 18;
          fontSize = 13f;
          font = BitmapFontType.ZektonWhiteBold;
          header = string.Format(Language.Current.GetValue("ShotTooltip_Header"), Tooltip_Shot.Origin.TypeData.Name);

          R.DrawSpriteText(header, DEFAULT_LeftX + 40, DEFAULT_TopY - 20, 16f, ColorMath.White, BitmapFontType.EarthADSmallCaps, DrawIn.ScreenUnits, Layer);

          string additionalInfoSuffix = string.Empty;
          // The stance is taken from the side of the ship that owns the firing system.
          if ( Tooltip_Shot.Origin.ParentShip.Side.GetIsFriendlyTowardsPlayer() ) {
            additionalInfoSuffix = Language.Current.GetValue("ShipTooltip_AlliedShip");
          } else if ( Tooltip_Shot.Origin.ParentShip.Side.GetIsHostileTowardsPlayer() ) {
            additionalInfoSuffix = Language.Current.GetValue("ShipTooltip_EnemyShip");
          } else {
            additionalInfoSuffix = Language.Current.GetValue("ShipTooltip_NeutralShip");
          }
          additionalInfoSuffix = Tooltip_Shot.Origin.ParentShip.Design.CreatedByRace.GetData().NamePlural + "   -   " + additionalInfoSuffix;
          R.DrawSpriteText(additionalInfoSuffix, x, y, fontSize, ColorMath.White, font, DrawIn.ScreenUnits, Layer);
          y += fontHeight;

          R.DrawSpriteText(
            string.Format(Language.Current.GetValue("ShotTooltip_Power"), Tooltip_Shot.Origin.GetAttackPower()),
            x, y, fontSize, ColorMath.White, font, DrawIn.ScreenUnits, Layer);
        }
      }
      break;
      case CombatEncounter.TooltipMode.Squadron: {
        // The squadron's index in the player ship's list is what the deployed check needs. Hangar
        // squadrons also show deploy cost and click instructions.
        int indexInPlayerShip = World.Instance.CurrentCombat.PlayerShip.Squadrons.IndexOf(Tooltip_Squadron);
        bool isAlreadyDeployed = Tooltip_Squadron.GetIsAlreadyDeployed(indexInPlayerShip, PlayerShip);
        string nameLine = string.Format(Language.Current.GetValue("SquadronTooltip_Name"), Tooltip_Squadron.GetDesign().TypeData.Name);
        int fontHeight = 18;
        float fontSize = 13f;
        BitmapFontType font = BitmapFontType.ZektonWhiteBold;
        nameLine = nameLine + string.Format(Language.Current.GetValue(isAlreadyDeployed ? "SquadronTooltip_Surviving" : "SquadronTooltip_InHangar"), Tooltip_Squadron.CurrentCount, Tooltip_Squadron.GetMaximumShipsInSquadron());
        if ( !isAlreadyDeployed ) {
          nameLine = nameLine + string.Format(Language.Current.GetValue("SquadronTooltip_DeployTanks"), Tooltip_Squadron.Type.GetData().DeployTanks);
        }
        nameLine = nameLine + "    " + Language.Current.GetValue("ShipScale_" + Tooltip_Squadron.GetDesign().TypeData.Scale);
        R.DrawSpriteText(nameLine, x, y, fontSize, ColorMath.White, font, DrawIn.ScreenUnits, Layer);
        y += fontHeight;

        if ( Tooltip_Squadron.PilotType != PilotType.None ) {
          // A pilot line appears only when the design has a named modifier for the squadron's
          // pilot type.
          PilotModifierType pilotModifier = Tooltip_Squadron.GetDesign().TypeData.PilotModifierByPilotType[Tooltip_Squadron.PilotType];
          if ( pilotModifier != PilotModifierType.None && pilotModifier.GetData().Name != string.Empty && pilotModifier.GetData().Name != null ) {
            R.DrawSpriteText(
              string.Format(Language.Current.GetValue("ShipTooltip_PilotType"), Tooltip_Squadron.PilotType.GetData().Name, pilotModifier.GetData().Name),
              x, y, fontSize, ColorMath.White, font, DrawIn.ScreenUnits, Layer);
            y += fontHeight;
          }
        }

        BitmapFontType descriptionFont = BitmapFontType.ZektonWhiteBoldForParagraphsTight;
        string actualDescription = ( isAlreadyDeployed ? string.Empty : ( Language.Current.GetValue("SquadronTooltip_ClickInstructions") + "\n" ) ) +
            "[#a0ffeb]" + Tooltip_Squadron.GetDesign().TypeData.Description;
        float descriptionSize = 12.5f;
        R.MeasureAndWordWrapSpriteText(ref actualDescription, 500f, descriptionFont, descriptionSize);
        R.DrawSpriteText(actualDescription,
          x, y, descriptionSize, ColorMath.White, descriptionFont, DrawIn.ScreenUnits, Layer);
      }
      break;
      case CombatEncounter.TooltipMode.BalanceExport: {
        if ( World.Instance.CurrentBalanceExport != null ) {
          BalanceExport be = World.Instance.CurrentBalanceExport;

          int fontHeight = 18;
          float fontSize = 13f;
          BitmapFontType font = BitmapFontType.ZektonWhiteBold;
          R.DrawSpriteText(string.Format(Language.Current.GetValue("CombatExport_Header"), be.totalMatchupsDone, be.overallMatchupsToDo, be.sw.Elapsed.Minutes + "m " + be.sw.Elapsed.Seconds + "s"),
            x, y, fontSize, ColorMath.White, font, DrawIn.ScreenUnits, Layer);
          y += fontHeight;
          
          RefPair<ShipType, ShipType> currentPair = null;
          // The matchup name shows only while the current index is within range.
          if ( be.current_MatchupIndex >= 0 && be.current_MatchupIndex < be.matchups.Count ) {
            currentPair = be.matchups[be.current_MatchupIndex];
          }
          if ( currentPair != null ) {
            R.DrawSpriteText(currentPair.LeftItem.GetData().Name + "  vs  " + currentPair.RightItem.GetData().Name + "    #" + ( be.current_MatchupRound + 1 ),
              x, y, fontSize, ColorMath.White, font, DrawIn.ScreenUnits, Layer);
            y += fontHeight;
          }
          
          int countPlayer = 0;
          int countEnemy = 0;
          int healthPlayer = 0;
          int healthEnemy = 0;
          GetPlayerSide().DoForShipsThatAreFriendlyToMe((ship) => {
            countPlayer++;
            healthPlayer += ship.GetCurrentHullStrength();
          });
          // Player-side ships counted here include its friends. Hostile ships that never render
          // are left out, and health percentages appear only when both starting maxima are
          // positive.
          GetPlayerSide().DoForShipsThatAreHostileToMe((ship) => {
            if ( ship.Design.TypeData.NeverRenders ) return;
            countEnemy++;
            healthEnemy += ship.GetCurrentHullStrength();
          });
          R.DrawSpriteText(countPlayer + "  vs  " + countEnemy,
              x, y, fontSize, ColorMath.White, font, DrawIn.ScreenUnits, Layer);
          y += fontHeight;
          if ( be.current_OriginalMaxHealthLeft > 0 && be.current_OriginalMaxHealthRight > 0 ) {
            R.DrawSpriteText(( healthPlayer / (float)be.current_OriginalMaxHealthLeft * 100 ).ToString("0") + "%  vs  " + ( healthEnemy / (float)be.current_OriginalMaxHealthRight * 100 ).ToString("0") + "%",
              x, y, fontSize, ColorMath.White, font, DrawIn.ScreenUnits, Layer);
            y += fontHeight;
          }
          R.DrawSpriteText(( ( be.sw.ElapsedMilliseconds - be.current_StartingElapsedMS ) / 1000f ).ToString("0.#") + "s",
            x, y, fontSize, ColorMath.White, font, DrawIn.ScreenUnits, Layer);
          y += fontHeight;
        }
      }
      break;
      case CombatEncounter.TooltipMode.HUDTooltip: {
        // Draws nothing when the GUI tooltip string is empty, and the header only when it is
        // non-empty.
        if ( Game.Instance.GUIStringToDrawForTooltip != string.Empty ) {
          float descriptionSize = 13f;
          BitmapFontType descriptionFont = BitmapFontType.ZektonWhiteBoldForParagraphsTight;

          string text = Game.Instance.GUIStringToDrawForTooltip;
          R.MeasureAndWordWrapSpriteText(ref text, 500f, descriptionFont, descriptionSize);
          R.DrawSpriteText(text, x, y, descriptionSize, ColorMath.White, descriptionFont, DrawIn.ScreenUnits, Layer);

          if ( Game.Instance.GUIStringHeaderToDrawForTooltip != string.Empty ) {
            R.DrawSpriteText(Game.Instance.GUIStringHeaderToDrawForTooltip,
              DEFAULT_LeftX + 40, DEFAULT_TopY - 20, 16f, ColorMath.White, BitmapFontType.EarthADSmallCaps, DrawIn.ScreenUnits, Layer);
          }
        }
      }
      break;
    }
  }
  #region handy do things logic
  /// <summary>
  /// Visits ships side by side in Sides order. A null processor does nothing.
  /// </summary>
  public void DoForShips( Ship.ProcessorDelegate Processor ) {
    if ( Processor == null ) return;

    DoForSides((side) => {
      side.DoForShips(Processor);
    });
  }
  /// <summary>
  /// Once a match is found, the remaining sides are not searched.
  /// </summary>
  public Ship GetFirstShipMatching( Ship.EvaluatorDelegate Evaluator ) {
    Ship result = null;
    DoForSides((side) => {
      if ( result != null ) return;

      result = side.GetFirstShipMatching(Evaluator);
    });
    return result;
  }
  public void DoForFlocks( Flock.ProcessorDelegate Processor ) {
    if ( Processor == null ) return;

    DoForSides((side) => {
      side.DoForFlocks(Processor);
    });
  }
  /// <summary>
  /// Visits by index in list order. A null processor does nothing.
  /// </summary>
  public void DoForDebris( Debris.ProcessorDelegate Processor ) {
    if ( Processor == null ) return;

    for ( int i = 0; i < DebrisObjects.Count; i++ ) {
      Processor(DebrisObjects[i]);
    }
  }
  #endregion handy do things logic

  /// <summary>
  /// Returns the offset from 1 for gravity well intensities 1 to 10, and 0 for any other intensity.
  /// Ships are affected more than shots. For example, intensity 3 gives -0.15 for a ship moving
  /// upward and 0.10 for a shot moving downward.
  /// </summary>
  public float GetGravityModifierFor( bool IsForShipInsteadOfShot, bool IsForUpwardMovementInsteadOfDownward ) {
    float result = 1;
    int location = Location.GetData().GravWellIntensity;
    switch ( location ) {
      case 1: 
        if ( IsForUpwardMovementInsteadOfDownward ) {
          if ( IsForShipInsteadOfShot ) {
            result = 0.95f;
          } else {
            result = 0.97f;
          }
        } else {
          if ( IsForShipInsteadOfShot ) {
            result = 1.05f;
          } else {
            result = 1.03f;
          }
        }
      break;
      case 2: 
        if ( IsForUpwardMovementInsteadOfDownward ) {
          if ( IsForShipInsteadOfShot ) {
            result = 0.90f;
          } else {
            result = 0.94f;
          }
        } else {
          if ( IsForShipInsteadOfShot ) {
            result = 1.10f;
          } else {
            result = 1.06f;
          }
        }
      break;
      case 3: 
        if ( IsForUpwardMovementInsteadOfDownward ) {
          if ( IsForShipInsteadOfShot ) {
            result = 0.85f;
          } else {
            result = 0.90f;
          }
        } else {
          if ( IsForShipInsteadOfShot ) {
            result = 1.15f;
          } else {
            result = 1.10f;
          }
        }
      break;
       
      case 4: 
        if ( IsForUpwardMovementInsteadOfDownward ) {
          if ( IsForShipInsteadOfShot ) {
            result = 0.80f;
          } else {
            result = 0.86f;
          }
        } else {
          if ( IsForShipInsteadOfShot ) {
            result = 1.2f;
          } else {
            result = 1.14f;
          }
        }
      break;
       
      case 5: 
        if ( IsForUpwardMovementInsteadOfDownward ) {
          if ( IsForShipInsteadOfShot ) {
            result = 0.76f;
          } else {
            result = 0.82f;
          }
        } else {
          if ( IsForShipInsteadOfShot ) {
            result = 1.24f;
          } else {
            result = 1.18f;
          }
        }
      break;
       
      case 6: 
        if ( IsForUpwardMovementInsteadOfDownward ) {
          if ( IsForShipInsteadOfShot ) {
            result = 0.72f;
          } else {
            result = 0.79f;
          }
        } else {
          if ( IsForShipInsteadOfShot ) {
            result = 1.28f;
          } else {
            result = 1.21f;
          }
        }
      break;
       
      case 7: 
        if ( IsForUpwardMovementInsteadOfDownward ) {
          if ( IsForShipInsteadOfShot ) {
            result = 0.69f;
          } else {
            result = 0.77f;
          }
        } else {
          if ( IsForShipInsteadOfShot ) {
            result = 1.31f;
          } else {
            result = 1.23f;
          }
        }
      break;
       
      case 8: 
        if ( IsForUpwardMovementInsteadOfDownward ) {
          if ( IsForShipInsteadOfShot ) {
            result = 0.67f;
          } else {
            result = 0.75f;
          }
        } else {
          if ( IsForShipInsteadOfShot ) {
            result = 1.33f;
          } else {
            result = 1.25f;
          }
        }
      break;
       
      case 9: 
        if ( IsForUpwardMovementInsteadOfDownward ) {
          if ( IsForShipInsteadOfShot ) {
            result = 0.65f;
          } else {
            result = 0.74f;
          }
        } else {
          if ( IsForShipInsteadOfShot ) {
            result = 1.35f;
          } else {
            result = 1.26f;
          }
        }
      break;
       
      case 10: 
        if ( IsForUpwardMovementInsteadOfDownward ) {
          if ( IsForShipInsteadOfShot ) {
            result = 0.62f;
          } else {
            result = 0.73f;
          }
        } else {
          if ( IsForShipInsteadOfShot ) {
            result = 1.38f;
          } else {
            result = 1.27f;
          }
        }
      break;
    }
    return result-1;
  }

  private void Helper_SeedDebris( DebrisTypeData debrisData, bool SeedCluster ) {
    // Picks a random point within the debris spawn radius and moves it clear of obstacles. The
    // piece is skipped when no clear point is found.
    ZenmevelPoint debrisPoint = Mat.GetRandomPointFromCircleCenter(World.Instance.CombatRandom, Configuration.CombatCenter, 0, GetEffective_CombatDebrisSpawnRadius());
    bool success;
    debrisPoint = Helper_OffsetDebrisSeedingPointToAvoidCollision(debrisData, debrisPoint, out success);
    if ( !success ) return;
    Debris debris = Debris.Create(debrisData.Type, debrisPoint, null, SeedCluster);
  }
  /// <summary>
  /// Tries up to 50 random points. A point fails when it overlaps any ship (debris radius plus the
  /// ship's shot collision radius) or any debris. It also fails when it is inside the firing arc
  /// and reach of a seeding turret in a constellation. When all fail, the last point is returned
  /// with Succeeded false.
  /// </summary>
  public ZenmevelPoint Helper_OffsetDebrisSeedingPointToAvoidCollision( DebrisTypeData debrisData, ZenmevelPoint debrisPoint, out bool Succeeded ) {
    Succeeded = false;
    for ( int i = 50; i > 0; i-- ) { //try up to 50 times before giving up
      bool failed = false;
      DoForShips((ship) => {
        if ( failed ) return;
        int minDistance = debrisData.Radius + ship.Design.TypeData.CollisionRadiusShot;
        if ( debrisPoint.ToVector2().ApproxDistanceBetweenPointsFast(ship.WorldLocation, minDistance) <= minDistance ) {
          failed = true;
          return;
        }
      });
      if ( !failed ) {
        DoForDebris((debris) => {
          if ( failed ) return;
          int minDistance = debrisData.Radius + debris.TypeData.Radius;
          if ( debrisPoint.ToVector2().ApproxDistanceBetweenPointsFast(debris.WorldLocation, minDistance) <= minDistance ) {
            failed = true;
            return;
          }
        });
      }
      if ( !failed ) {
        for ( int i2 = 0; i2 < Constellations.Count; i2++ ) {
          Constellation constellation = Constellations[i2];
          for ( int j = 0; j < constellation.TurretIDs.Count; j++ ) {
            Ship ship = GetShipByID(constellation.TurretIDs[j]);
            if ( ship == null ) continue;
            if ( ship.Design.TypeData.TurretWithSeedingFrequency <= 0 ) continue;
            for ( int k = 0; k < ship.Systems.Count; k++ ) {
              ShipSystem system = ship.Systems[k];
              if ( system.TypeData.Cone.GetData().AngularWidthDegrees <= 0 ) continue;
              int attackRange = system.GetAttackRange(true);
              // Caps turret reach at 800 for this check, so a range of 1200 counts as 800.
              if ( attackRange > 800 ) attackRange = 800; //for systems that get hugely larger after staging... we don't want that, 800 max for these checks to avoid overbeating on constellations
              if ( debrisPoint.GetDistanceTo(ship.WorldLocation) > attackRange ) continue;
              if ( !system.GetIsPointInFiringArc(debrisPoint) ) continue;
              failed = true;
              break;
            }
            if ( failed ) break;
          }
          if ( failed ) break;
        }
      }
      if ( !failed ) {
        Succeeded = true;
        break;
      }
      debrisPoint = Mat.GetRandomPointFromCircleCenter(World.Instance.CombatRandom, Configuration.CombatCenter, 0, GetEffective_CombatDebrisSpawnRadius());
    }
    return debrisPoint;
  }
  private Ship Helper_SeedPowerup(CombatEncounter result, ShipTypeData powerupData) {
    ZenmevelPoint spawnPoint = Mat.GetRandomPointFromCircleCenter(World.Instance.CombatRandom, Configuration.CombatCenter, 0, GetEffective_CombatDebrisSpawnRadius());
    bool success;
    spawnPoint = Helper_OffsetPowerupSeedingPointToAvoidCollision(result, powerupData, spawnPoint, out success);
    Ship powerupShip = Ship.CreateNewOnServerOnly(result.GetPlayerSide().GetNewFlock(), powerupData.Type, PilotType.None, null);
    powerupShip.Flock.Behavior = powerupShip.Design.TypeData.StartingBehavior;
    powerupShip.SetWorldLocation(spawnPoint.ToVector2());
    return powerupShip;
  }
  public ZenmevelPoint Helper_OffsetPowerupSeedingPointToAvoidCollision(CombatEncounter result, ShipTypeData powerupData, ZenmevelPoint powerupPoint, out bool Succeeded) {
    Succeeded = true;
    for ( int i = 50; i > 0; i-- ) { //try up to 50 times before giving up
      bool failed = false;
      result.DoForShips((ship) => {
        if ( failed ) return;
        int minDistance = powerupData.CollisionRadiusShot + ship.Design.TypeData.CollisionRadiusShot;
        if ( powerupPoint.ToVector2().ApproxDistanceBetweenPointsFast(ship.WorldLocation, minDistance) <= minDistance ) {
          failed = true;
          return;
        }
      });
      if ( !failed ) {
        result.DoForDebris((debris) => {
          if ( failed ) return;
          int minDistance = powerupData.CollisionRadiusShot + debris.TypeData.Radius;
          if ( powerupPoint.ToVector2().ApproxDistanceBetweenPointsFast(debris.WorldLocation, minDistance) <= minDistance ) {
            failed = true;
            return;
          }
        });
      }
      if ( !failed ) {
        Succeeded = false;
        break;
      }
      powerupPoint = Mat.GetRandomPointFromCircleCenter(World.Instance.CombatRandom, Configuration.CombatCenter, 0, GetEffective_CombatDebrisSpawnRadius());
    }
    return powerupPoint;
  }

  #region Player Local (and other non-combat-centerpiece participants) stuff
  /// <summary>
  /// A one-way latch. Only the first set to true starts the 10-second countdown. Setting false, or
  /// setting true again, does nothing.
  /// </summary>
  public bool IsPlayerWithdrawing {
    get {
      return _IsPlayerWithdrawing;
    }
    set {
      if ( _IsPlayerWithdrawing ) return;

      if ( !value ) return;

      SecondsLeftUntilWithdrawSuccessful = 10f;
      _IsPlayerWithdrawing = true;
    }
  }
  #endregion Player Local (and other non-combat-centerpiece participants) stuff

  #region multisides
  public void DoForSides( CombatSide.ProcessorDelegate Processor ) {
    for ( int i = 0; i < Sides.Count; i++ ) {
      Processor(Sides[i]);
    }
  }
  /// <summary>
  /// Retreat is blocked while the scenario's lockout exceeds the elapsed whole seconds. A 30-second
  /// lockout blocks it at 12 seconds and allows it at 30.
  /// </summary>
  public bool GetMayWithdraw() {
    if ( Scenario.GetData().PreventsRetreatForXSeconds > 0 &&
         Scenario.GetData().PreventsRetreatForXSeconds > TotalFullSecondsElapsed ) {
      return false;
    }
    return true;
  }

  /// <summary>
  /// Lists races that have a pirate base, have no side in this battle and are not the owner of the
  /// contract's node. The list returned is the shared static one.
  /// </summary>
  public List<RaceType> GetRacesEligibleForRadialScannerPirateSpawn() {
    tempStatic_GetRacesEligibleForRadialScannerPirateSpawn.Clear();
    World.Instance.DoForRacesMeeting(null, (race) => {
      if ( !World.Instance.GetHasPirateBaseOfRace(race.TypeData.Type) ) return;
      if ( GetSideForRace(race.TypeData.Type) != null ) return;
      if ( race.TypeData == RelatedContract.ParentNode.Owner ) return;

      tempStatic_GetRacesEligibleForRadialScannerPirateSpawn.Add(race.TypeData.Type);
    });
    return tempStatic_GetRacesEligibleForRadialScannerPirateSpawn;
  }

  /// <summary>
  /// Returns the first side of that race. The player side was created with RaceType.None, so asking
  /// for None returns it unless an earlier side has that race.
  /// </summary>
  public CombatSide GetSideForRace(RaceType Race) {
    for (int i = 0; i < Sides.Count; i++) {
      if ( Sides[i].Race == Race ) return Sides[i];
    }
    return null;
  }
  /// <summary>
  /// Sounds involving the player ship play at full volume. Others start at 0.2, or 0.3 for the
  /// player's side, and rise linearly as they get closer than 2500 units to the player ship. For
  /// example, a non-player sound 1000 units away gives 0.2 + 0.8 × 0.6 = 0.68.
  /// </summary>
  public float GetContextualSoundMultiplier(Vector2 PointSource, bool InvolvesPlayerSide, bool InvolvesPlayerShip) {
    if ( InvolvesPlayerShip ) return 1f;

    float result = 0.2f;
    if ( InvolvesPlayerSide ) result = 0.3f;
    int distance = PointSource.GetDistanceTo(PlayerShip.WorldLocation);
    if ( distance >= 2500 ) return result;
    float remainingMultiplierToUse = 1f - result;
    return result + ( remainingMultiplierToUse * ( ( 2500 - distance ) / 2500f ) );
  }


  #endregion multisides

  public string GetBriefObjectivesString() {
    return "Exhaustive Logic To Briefly Describe Combat Objectives Goes Here";
  }
  public string GetFullObjectivesString() {
    return "Exhaustive Logic To Fully Describe Combat Objectives Goes Here";
  }

}
