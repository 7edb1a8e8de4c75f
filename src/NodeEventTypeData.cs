/*
 * Holds one immutable record per NodeEventType that describes a random event on a map node: its
 * category, which races and planet types it can hit, its fixed stat multipliers, and what it does
 * when it starts, on each step and when it ends. Initialize builds every record into the static
 * Lookup array, and each record's constructor reads its whole setup from one large switch on the
 * type. GetLikelihoodFor first applies the shared eligibility gates and then a per-type formula
 * that returns an integer weight. The three DoEvent methods apply effects to a node:
 * DoEventStartLogic may store a chosen resource on Node.CurrentEvent, which DoEventStepLogic then
 * reads back for DesperateNeedForResourceType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each instance is built once per enum value and then only read; every readonly field is set
/// either by its initializer or by the constructor's switch, so values not set there keep their
/// defaults.
/// </summary>
public class NodeEventTypeData {
  // Public data
  public readonly NodeEventType Type;
  /// <summary>
  /// Name and Description stay null for None and Length, because only the other types reach the
  /// language lookups at the end of the constructor.
  /// </summary>
  public readonly string Name, Description;
  /// <summary>
  /// Left at the enum's default for None and Length, since those two cases assign no category.
  /// </summary>
  public readonly NodeEventCategory Category;
  /// <summary>
  /// An empty list means no race filter at all in GetLikelihoodFor, which tests the owner's race
  /// only when Count is above zero. The list reference is readonly, but the constructor's helper
  /// methods still add to it.
  /// </summary>
  public readonly List<RaceType> EligibleRaces = new List<RaceType>();
  /// <summary>
  /// Empty means every planet type is allowed; GetLikelihoodFor filters on this list only when it
  /// has entries.
  /// </summary>
  public readonly List<PlanetType> EligiblePlanetTypes = new List<PlanetType>();
  public readonly bool PreventAttitudeChanges;
  /// <summary>
  /// Stays at the enum default unless a case sets it; LargeScaleBankingFailure is the only case
  /// here that assigns InternalWar.
  /// </summary>
  public readonly RaceStatus ForcesRaceStatus;
  /// <summary>
  /// IsForOutposts flips the node gate in GetLikelihoodFor: true restricts the event to nodes whose
  /// TypeData is not a major dockable node, false restricts it to nodes that are.
  /// </summary>
  public readonly bool IsForOutposts, MakesOutpostHalfAsEffective;
  /// <summary>
  /// Each multiplier defaults to 1 and a case overrides it only for its own event, for example 0.5
  /// for ship production during SoldiersStrike or 4 for the death rate during
  /// SplinterFactionsAttacking.
  /// </summary>
  public readonly float
    AFAEnrollmentMultiplier = 1,
    ShipProductionMultiplier = 1,
    BirthRateMultiplier = 1,
    DeathRateMultiplier = 1;
  /// <summary>
  /// Bar types are added by the constructor: boom events add Economic to PreventsDecline, crash
  /// events add Economic to PreventsRise, and SignificantMedicalBreakthrough adds Medical to
  /// PreventsDecline.
  /// </summary>
  public readonly List<RCIBarType>
    PreventsDecline = new List<RCIBarType>(),
    PreventsRise = new List<RCIBarType>();
  /// <summary>
  /// Compared against NodeBuildingType.None in GetLikelihoodFor; when set to anything else, a node
  /// with at least one such building gets a likelihood of zero.
  /// </summary>
  public readonly NodeBuildingType PreventedBy;
  public readonly GameImage NotificationIcon;

  // Public static data
  public static NodeEventTypeData[] Lookup = new NodeEventTypeData[ (int)NodeEventType.Length ];
  /// <summary>
  /// Guards Initialize so repeated calls neither rebuild the table nor reload names and icons.
  /// </summary>
  private static bool HasInitialized = false;

  // Public static methods
  public static void Initialize() {
    // The flag is set before the loop, so a second call returns at once even if the first call
    // threw partway through building the table.
    if ( HasInitialized ) { return; }
    HasInitialized = true;
    // Runs from None up to Length minus one, filling every slot of Lookup, which has exactly
    // Length entries, so Lookup[(int)type] is valid for each real enum value including None.
    for ( NodeEventType nodeEventType = NodeEventType.None; nodeEventType < NodeEventType.Length; nodeEventType++ ) {
      Lookup[ (int)nodeEventType ] = new NodeEventTypeData( nodeEventType );
    } // for
  } // Initialize

  // Constructor
  public NodeEventTypeData( NodeEventType Type ) {
    // The case for each type sets only the fields that differ from their defaults. The switch must
    // have a case for every enum value, because the default branch throws and one missing case
    // stops Initialize partway through.
    this.Type = Type;
    // Cleared only for None and Length so those two entries skip the language and image loads
    // below.
    bool loadImages = true;
    switch ( this.Type ) {
      case NodeEventType.None:
      case NodeEventType.Length:
        loadImages = false;
        break;

      case NodeEventType.PatritotismRises:
        Category = NodeEventCategory.Military;
        // SetEligibleRacesExcept enumerates the races from Acutian upward and keeps every race not
        // in the argument list, so here all races but these four become eligible.
        SetEligibleRacesExcept( RaceType.Burlust, RaceType.Thoraxian, RaceType.Acutian, RaceType.Andor );
        AFAEnrollmentMultiplier = 1.5f;
        break;
      case NodeEventType.MilitaryProductionSlowDown:
        Category = NodeEventCategory.Military;
        SetEligibleRacesExcept( RaceType.Acutian );
        ShipProductionMultiplier = 0.5f;
        break;
      case NodeEventType.SoldiersStrike:
        Category = NodeEventCategory.Military;
        SetEligibleRacesExcept( RaceType.Burlust, RaceType.Thoraxian, RaceType.Acutian, RaceType.Andor );
        ShipProductionMultiplier = 0.5f;
        break;
      case NodeEventType.SplinterFactionsAttacking:
        Category = NodeEventCategory.Military;
        DeathRateMultiplier = 4;
        break;
      case NodeEventType.CitizensTurnAgainstSoldiers:
        Category = NodeEventCategory.Military;
        SetEligibleRacesExcept( RaceType.Thoraxian, RaceType.Andor );
        ShipProductionMultiplier = 0.5f;
        break;
      case NodeEventType.Coup:
        Category = NodeEventCategory.Military;
        SetEligibleRacesExcept( RaceType.Thoraxian );
        PreventAttitudeChanges = true;
        break;
      case NodeEventType.WorkersTurnAgainstTheQueen:
        Category = NodeEventCategory.Military;
        // SetEligibleRaces keeps only the listed races; here the event can hit Thoraxian-owned
        // nodes alone.
        SetEligibleRaces( RaceType.Thoraxian );
        DeathRateMultiplier = 2;
        break;
      case NodeEventType.SoldierInfightingBrawl:
        Category = NodeEventCategory.Military;
        SetEligibleRaces( RaceType.Burlust );
        DeathRateMultiplier = 2;
        break;

      case NodeEventType.StockMarketBoom:
        Category = NodeEventCategory.Commercial;
        SetEligibleRacesExcept( RaceType.Andor, RaceType.Peltian, RaceType.Thoraxian, RaceType.Burlust );
        PreventsDecline.Add( RCIBarType.Economic );
        break;
      case NodeEventType.StockMarketCrash:
        Category = NodeEventCategory.Commercial;
        SetEligibleRacesExcept( RaceType.Andor, RaceType.Peltian, RaceType.Thoraxian, RaceType.Burlust );
        PreventsRise.Add( RCIBarType.Economic );
        break;
      case NodeEventType.AgroSharesBoom:
        Category = NodeEventCategory.Commercial;
        SetEligibleRaces( RaceType.Peltian );
        PreventsDecline.Add( RCIBarType.Economic );
        break;
      case NodeEventType.AgroSharesCrash:
        Category = NodeEventCategory.Commercial;
        SetEligibleRaces( RaceType.Peltian );
        PreventsRise.Add( RCIBarType.Economic );
        break;
      case NodeEventType.CasinoProfiteeringBoom:
        Category = NodeEventCategory.Commercial;
        SetEligibleRaces( RaceType.Burlust );
        PreventsDecline.Add( RCIBarType.Economic );
        break;
      case NodeEventType.BacklashAgainstCasinos:
        Category = NodeEventCategory.Commercial;
        SetEligibleRaces( RaceType.Burlust );
        PreventsRise.Add( RCIBarType.Economic );
        break;
      case NodeEventType.LargeScaleBankingFailure:
        Category = NodeEventCategory.Commercial;
        SetEligibleRacesExcept( RaceType.Andor, RaceType.Peltian, RaceType.Thoraxian, RaceType.Burlust );
        PreventsRise.Add( RCIBarType.Economic );
        // Besides blocking Economic rises, this is the only event that carries a forced race
        // status.
        ForcesRaceStatus = RaceStatus.InternalWar;
        break;
      case NodeEventType.BlueCollarWorkersWidespreadStrike:
        Category = NodeEventCategory.Commercial;
        SetEligibleRacesExcept( RaceType.Andor, RaceType.Thoraxian, RaceType.Skylaxian, RaceType.Evuck );
        DeathRateMultiplier = 2;
        break;
      case NodeEventType.PlagueOfLocusts:
        Category = NodeEventCategory.Commercial;
        SetEligibleRacesExcept( RaceType.Andor, RaceType.Acutian, RaceType.Peltian );
        PreventsRise.Add( RCIBarType.Economic );
        break;
      case NodeEventType.AncientArtifactFound:
        Category = NodeEventCategory.Commercial;
        PreventsDecline.Add( RCIBarType.Economic );
        break;
      case NodeEventType.PlanetBecomesRecognizedAsTourismHotSpot:
        Category = NodeEventCategory.Commercial;
        PreventsDecline.Add( RCIBarType.Economic );
        break;

      case NodeEventType.HousingBoom:
        Category = NodeEventCategory.Residential;
        // A multiplier of 0 rather than 1 for the death rate while a housing boom lasts.
        DeathRateMultiplier = 0;
        break;
      case NodeEventType.BabyBoom:
        Category = NodeEventCategory.Residential;
        SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        BirthRateMultiplier = 2;
        break;
      case NodeEventType.SuddenDropInBirthRate:
        Category = NodeEventCategory.Residential;
        SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        BirthRateMultiplier = 0.5f;
        break;
      case NodeEventType.GlobalFactoryMalfunction:
        Category = NodeEventCategory.Residential;
        SetEligibleRaces( RaceType.Acutian, RaceType.Andor );
        BirthRateMultiplier = 0.5f;
        break;

      // No race or planet list is set, so every owner race and planet type passes those two gates;
      // only the likelihood formula limits it.
      case NodeEventType.NuclearPlantAccident:
        Category = NodeEventCategory.Industrial;
        break;
      case NodeEventType.BiologicalWeaponTestGoneWrong:
        Category = NodeEventCategory.Industrial;
        SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        break;

      case NodeEventType.RevoltAgainstTheAristocracy:
        Category = NodeEventCategory.Residential;
        SetEligibleRacesExcept( RaceType.Andor, RaceType.Thoraxian );
        AFAEnrollmentMultiplier = 3;
        break;
      case NodeEventType.FarmersMassSuicide:
        Category = NodeEventCategory.Industrial;
        SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor, RaceType.Thoraxian, RaceType.Peltian );
        break;
      case NodeEventType.PeltianFarmersMassSuicide:
        Category = NodeEventCategory.Industrial;
        SetEligibleRaces( RaceType.Peltian );
        break;
      case NodeEventType.RepairPartsShortage:
        Category = NodeEventCategory.Medical;
        SetEligibleRaces( RaceType.Acutian, RaceType.Andor );
        break;
      case NodeEventType.GeneralRiseInSuicideRate:
        Category = NodeEventCategory.Medical;
        SetEligibleRacesExcept( RaceType.Andor, RaceType.Acutian, RaceType.Thoraxian );
        break;
      case NodeEventType.MassRiots:
        Category = NodeEventCategory.Residential;
        SetEligibleRacesExcept( RaceType.Acutian, RaceType.Thoraxian, RaceType.Burlust );
        AFAEnrollmentMultiplier = 1.25f;
        break;
      case NodeEventType.MassBrawls:
        Category = NodeEventCategory.Residential;
        SetEligibleRaces( RaceType.Burlust );
        DeathRateMultiplier = 2;
        break;
      case NodeEventType.DiseaseAppears:
        Category = NodeEventCategory.Medical;
        break;
      case NodeEventType.PlanetGainsVaccineForDisease:
        Category = NodeEventCategory.Medical;
        break;
      case NodeEventType.MedicalDoctorsToTheRescue:
        Category = NodeEventCategory.Medical;
        SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        break;
      case NodeEventType.DiseaseRelapse:
        Category = NodeEventCategory.Medical;
        break;
      case NodeEventType.TechnologyResearchStagnation:
        Category = NodeEventCategory.Industrial;
        break;
      case NodeEventType.NavigationAccidentInstallationCrashesIntoMoon:
        Category = NodeEventCategory.SpaceInstallationBased;
        // Marks an outpost event: GetLikelihoodFor returns 0 for it on any major dockable node.
        IsForOutposts = true;
        break;
      case NodeEventType.SuddenCollisionWithSpaceJunk:
        Category = NodeEventCategory.SpaceInstallationBased;
        IsForOutposts = true;
        // Of the outpost events, only this one and RadiationBurst set the half-effectiveness flag.
        MakesOutpostHalfAsEffective = true;
        break;
      case NodeEventType.IncomingAsteroid:
        Category = NodeEventCategory.SpaceInstallationBased;
        IsForOutposts = true;
        break;
      case NodeEventType.DepressurizationEvent:
        Category = NodeEventCategory.SpaceInstallationBased;
        IsForOutposts = true;
        break;
      case NodeEventType.RadiationBurst:
        Category = NodeEventCategory.SpaceInstallationBased;
        IsForOutposts = true;
        MakesOutpostHalfAsEffective = true;
        break;
      case NodeEventType.Wildfires:
        Category = NodeEventCategory.Environmental;
        // Planet lists are filled by adding types directly; once the list has entries, planets of
        // any other type get a likelihood of zero.
        EligiblePlanetTypes.Add( PlanetType.Terrestrial );
        EligiblePlanetTypes.Add( PlanetType.OverIndustrialized );
        break;
      case NodeEventType.SmallCreatureBeginsToOverReproduce:
        Category = NodeEventCategory.Environmental;
        EligiblePlanetTypes.Add( PlanetType.Terrestrial );
        EligiblePlanetTypes.Add( PlanetType.OverIndustrialized );
        break;
      case NodeEventType.MeteorStrike:
        Category = NodeEventCategory.Environmental;
        break;
      case NodeEventType.SeaLevelDropping:
        Category = NodeEventCategory.Environmental;
        EligiblePlanetTypes.Add( PlanetType.Terrestrial );
        EligiblePlanetTypes.Add( PlanetType.OverIndustrialized );
        break;
      case NodeEventType.PlantlifeIsSurging:
        Category = NodeEventCategory.Environmental;
        EligiblePlanetTypes.Add( PlanetType.Terrestrial );
        EligiblePlanetTypes.Add( PlanetType.OverIndustrialized );
        break;
      case NodeEventType.DisappearingRainforest:
        Category = NodeEventCategory.Environmental;
        EligiblePlanetTypes.Add( PlanetType.Terrestrial );
        break;
      case NodeEventType.GlobalCooling:
        Category = NodeEventCategory.Environmental;
        break;
      case NodeEventType.GlobalWarming:
        Category = NodeEventCategory.Environmental;
        break;
      case NodeEventType.Typhoon:
        Category = NodeEventCategory.Environmental;
        break;
      case NodeEventType.NewDangerousHallucinogenicDrugCraze:
        Category = NodeEventCategory.Medical;
        SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        break;
      case NodeEventType.MassInsanityHitsThePlanet:
        Category = NodeEventCategory.Medical;
        SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        break;
      case NodeEventType.GeneticTestingLeadsToASuperBreed:
        Category = NodeEventCategory.Medical;
        SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        break;
      case NodeEventType.WidespreadFlooding:
        Category = NodeEventCategory.Environmental;
        // Fills EligiblePlanetTypes with every planet type from Terrestrial upward except these
        // four, the same four that DoEventStartLogic skips when flooding.
        SetEligiblePlanetsExcept(
          PlanetType.TransitionDesert, PlanetType.IceDwarf, PlanetType.HeliosalDesert, PlanetType.IronSilicate );
        break;
      case NodeEventType.ScientificBreakthrough:
        Category = NodeEventCategory.Industrial;
        break;
      case NodeEventType.ResourceMotherloadFound:
        Category = NodeEventCategory.Industrial;
        break;
      case NodeEventType.RadiationEvent:
        Category = NodeEventCategory.Industrial;
        break;
      case NodeEventType.PollutionOvertakesPlanet:
        Category = NodeEventCategory.Industrial;
        SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        DeathRateMultiplier = 1.5f;
        break;
      case NodeEventType.SignificantMedicalBreakthrough:
        Category = NodeEventCategory.Medical;
        SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        PreventsDecline.Add( RCIBarType.Medical );
        break;
      case NodeEventType.IncreasedVolcanicActivity:
        Category = NodeEventCategory.Environmental;
        break;
      case NodeEventType.ShortageOfDoctors:
        Category = NodeEventCategory.Medical;
        SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        break;
      case NodeEventType.DrugResearchGoneBadKillsMillions:
        Category = NodeEventCategory.Medical;
        SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        break;
      case NodeEventType.DrugResearchBreakthrough:
        Category = NodeEventCategory.Medical;
        SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        break;
      case NodeEventType.AncientArtifactFoundDiseaseSpreads:
        Category = NodeEventCategory.Medical;
        SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        break;
      case NodeEventType.AncientArtifactFoundVirusSpreads:
        Category = NodeEventCategory.Medical;
        SetEligibleRaces( RaceType.Acutian, RaceType.Andor );
        break;
      case NodeEventType.BountyForResourceType:
        Category = NodeEventCategory.Industrial;
        break;
      case NodeEventType.DesperateNeedForResourceType:
        Category = NodeEventCategory.Industrial;
        break;

      default:
        // Reached only by an enum value with no case above, so adding a NodeEventType needs a
        // matching case here.
        throw new Exception( "NodeEventTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!" );
    } // switch

    // Convenience
    if ( loadImages ) {
      // Keys are built from the enum name, for example NodeEventType_Name_Coup, so renaming an
      // enum value changes the language keys and the icon path looked up.
      Name = Language.Current.GetValue( "NodeEventType_Name_" + Type );
      Description = Language.Current.GetValue( "NodeEventType_Desc_" + Type );
      NotificationIcon = Game.Instance.LoadImage( "Misc/Events/" + Type, 32, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
    } // if
  } // constructor

  // Private methods
  private void SetEligibleRacesExcept( params RaceType[] ExcludeList ) {
    // Starts at Acutian, so values below it such as None are never added. Membership is decided by
    // Configuration.ArrayContains against the exclusion list.
    for ( RaceType race = RaceType.Acutian; race < RaceType.Length; race++ ) {
      if ( !Configuration.ArrayContains( ExcludeList, race ) ) {
        EligibleRaces.Add( race );
      } // if
    } // for
  } // SetEligibleRacesExcept
  /// <summary>
  /// Mirrors SetEligibleRacesExcept but keeps only the races that are in the list, so the order in
  /// EligibleRaces is always enum order, not argument order.
  /// </summary>
  private void SetEligibleRaces( params RaceType[] List ) {
    for ( RaceType race = RaceType.Acutian; race < RaceType.Length; race++ ) {
      if ( Configuration.ArrayContains( List, race ) ) {
        EligibleRaces.Add( race );
      } // if
    } // for
  } // SetEligibleRaces
  /// <summary>
  /// Walks from Terrestrial up to PlanetType.Length and adds every type the exclusion list does not
  /// contain.
  /// </summary>
  private void SetEligiblePlanetsExcept( params PlanetType[] ExcludeList ) {
    for ( PlanetType planetType = PlanetType.Terrestrial; planetType < PlanetType.Length; planetType++ ) {
      if ( !Configuration.ArrayContains( ExcludeList, planetType ) ) {
        EligiblePlanetTypes.Add( planetType );
      } // if
    } // for
  } // SetEligiblePlanetsExcept

  // Public non-static methods
  public void PreloadAllImages() {
  }

  /// <summary>
  /// Returns an integer weight for this event on the given node, with 0 meaning the event cannot
  /// happen there. The shared gates come first, in order: outpost versus major node, planet type,
  /// owner race, then the blocking building. Most per-type formulas then use Mathf.CeilToInt, which
  /// rounds up toward positive infinity, so any small positive fraction already counts as 1.
  /// </summary>
  public int GetLikelihoodFor( MetaMapNode Node ) {
    // Outpost events never fire on major dockable nodes, and the next line gives the reverse, so
    // each event applies to only one of the two node kinds.
    if ( IsForOutposts && Node.TypeData.IsMajorDockableNode ) { return 0; }
    if ( !IsForOutposts && !Node.TypeData.IsMajorDockableNode ) { return 0; }
    if ( EligiblePlanetTypes.Count > 0 && !EligiblePlanetTypes.Contains( Node.PlanetTypeData.Type ) ) { return 0; }
    // Uses Node.Owner.Type, so a node needs an owner with a race type before this check can run.
    if ( EligibleRaces.Count > 0 && !EligibleRaces.Contains( Node.Owner.Type ) ) { return 0; }
    if ( PreventedBy != NodeBuildingType.None && Node.Buildings[ PreventedBy ] > 0 ) { return 0; }
    int chance;
    switch ( Type ) {
      case NodeEventType.PatritotismRises:
        // Scales with the two stockpile counts together; for example 180 demonstrators plus 70
        // insurgents gives 0.01 × 250 = 2.5, rounded up to 3.
        return Mathf.CeilToInt( 0.01f * ( Node.Stockpile[ StockpileItemType.AntiFederationDemonstrators ] + Node.Stockpile[ StockpileItemType.AntiFederationInsurgents ] ) );
      case NodeEventType.MilitaryProductionSlowDown:
        // Returns 0 while World reports that this same event type happened within the window of
        // 1800 passed in, which spaces out repeats.
        if ( World.Instance.GetDidEventOccurRecently( Type, 1800 ) ) return 0;
        // For example 12 defense ships gives 0.2 × 12 = 2.4, rounded up to 3.
        return Mathf.CeilToInt( 0.2f * Node.Owner.State.GetTotalDefenseShips() );
      case NodeEventType.SoldiersStrike:
        if ( Node.GetRCIValue( RCIBarType.PublicOrder ) >= 0 ) return 0;
        // Fires only when PublicOrder is negative; the minus sign turns it into a positive weight,
        // for example PublicOrder −35 gives 3.5, rounded up to 4.
        return Mathf.CeilToInt( -0.1f * Node.GetRCIValue( RCIBarType.PublicOrder ) );
      case NodeEventType.SplinterFactionsAttacking:
        // The base part grows as PublicOrder falls below 100, for example PublicOrder 70 gives
        // 0.05 × 30 = 1.5, rounded up to 2.
        chance = Mathf.CeilToInt( 0.05f * ( 100 - Node.GetRCIValue( RCIBarType.PublicOrder ) ) );
        if ( Node.GetRCIValue( RCIBarType.PublicOrder ) < 0 ) {
          // Negative PublicOrder adds a second, steeper term: at −30 the base is 0.05 × 130 = 6.5,
          // rounded to 7, plus 0.5 × 30 = 15, for 22 in all.
          chance += Mathf.CeilToInt( -0.5f * Node.GetRCIValue( RCIBarType.PublicOrder ) );
        } // if
        // The chance is worked out first but is returned only if World can supply a spacefaring
        // race that could play the attacker against this owner's race.
        if ( World.Instance.GetRandomSpacefaringPotentialPiraticalRace( Node.Owner.Type ) == RaceType.None ) {
          return 0;
        } else {
          return chance;
        }
      case NodeEventType.CitizensTurnAgainstSoldiers:
        // Owners who researched PassificationGas are immune; the recent-event window is checked
        // afterwards, in the same way as MilitaryProductionSlowDown.
        if ( Node.Owner.State.ResearchedTechs.Contains( TechType.PassificationGas ) ) return 0;
        if ( World.Instance.GetDidEventOccurRecently( Type, 1800 ) ) return 0;
        return Mathf.CeilToInt( 0.2f * Node.Owner.State.GetTotalDefenseShips() );
      case NodeEventType.Coup:
        // Zero at Economic 50 or above. Below that, the weight rises by 0.1 per point under 50,
        // plus 0.33 per point under 0; for example Economic −25 gives 7.5 rounded to 8, plus 8.25
        // rounded to 9, for 17.
        if ( Node.GetRCIValue( RCIBarType.Economic ) >= 50 ) return 0;
        chance = Mathf.CeilToInt( 0.1f * ( 50 - Node.GetRCIValue( RCIBarType.Economic ) ) );
        if ( Node.GetRCIValue( RCIBarType.Economic ) < 0 ) {
          chance += Mathf.CeilToInt( -0.33f * Node.GetRCIValue( RCIBarType.Economic ) );
        } // if
        return chance;
      // The same formula as Coup, with the added PassificationGas block.
      case NodeEventType.WorkersTurnAgainstTheQueen:
        if ( Node.Owner.State.ResearchedTechs.Contains( TechType.PassificationGas ) ) return 0;
        if ( Node.GetRCIValue( RCIBarType.Economic ) >= 50 ) return 0;
        chance = Mathf.CeilToInt( 0.1f * ( 50 - Node.GetRCIValue( RCIBarType.Economic ) ) );
        if ( Node.GetRCIValue( RCIBarType.Economic ) < 0 ) {
          chance += Mathf.CeilToInt( -0.33f * Node.GetRCIValue( RCIBarType.Economic ) );
        } // if
        return chance;
      case NodeEventType.SoldierInfightingBrawl:
        if ( Node.Owner.State.ResearchedTechs.Contains( TechType.PassificationGas ) ) return 0;
        // The same shape as Coup, but driven by the Medical bar instead of Economic.
        if ( Node.GetRCIValue( RCIBarType.Medical ) >= 50 ) return 0;
        chance = Mathf.CeilToInt( 0.1f * ( 50 - Node.GetRCIValue( RCIBarType.Medical ) ) );
        if ( Node.GetRCIValue( RCIBarType.Medical ) < 0 ) {
          chance += Mathf.CeilToInt( -0.33f * Node.GetRCIValue( RCIBarType.Medical ) );
        } // if
        return chance;
      case NodeEventType.StockMarketBoom:
        // Zero at Economic 25 or below; for example Economic 38 gives 0.2 × 13 = 2.6, rounded up
        // to 3.
        if ( Node.GetRCIValue( RCIBarType.Economic ) <= 25 ) return 0;
        return Mathf.CeilToInt( 0.2f * ( Node.GetRCIValue( RCIBarType.Economic ) - 25 ) );
      case NodeEventType.StockMarketCrash:
        if ( Node.GetRCIValue( RCIBarType.Economic ) >= 50 ) return 0;
        // Steeper than Coup: 0.2 per point under 50 plus 0.25 per point under 0, for example
        // Economic −12 gives 12.4 rounded to 13, plus exactly 3, for 16.
        chance = Mathf.CeilToInt( 0.2f * ( 50 - Node.GetRCIValue( RCIBarType.Economic ) ) );
        if ( Node.GetRCIValue( RCIBarType.Economic ) < 0 ) {
          chance += Mathf.CeilToInt( -0.25f * Node.GetRCIValue( RCIBarType.Economic ) );
        } // if
        return chance;
      case NodeEventType.AgroSharesBoom:
        if ( Node.GetRCIValue( RCIBarType.Economic ) <= 25 ) return 0;
        // Half the StockMarketBoom slope, for the Peltian-only variant.
        return Mathf.CeilToInt( 0.1f * ( Node.GetRCIValue( RCIBarType.Economic ) - 25 ) );
      case NodeEventType.AgroSharesCrash:
        if ( Node.GetRCIValue( RCIBarType.Economic ) >= 50 ) return 0;
        chance = Mathf.CeilToInt( 0.2f * ( 50 - Node.GetRCIValue( RCIBarType.Economic ) ) );
        if ( Node.GetRCIValue( RCIBarType.Economic ) < 0 ) {
          chance += Mathf.CeilToInt( -0.25f * Node.GetRCIValue( RCIBarType.Economic ) );
        } // if
        return chance;
      case NodeEventType.CasinoProfiteeringBoom:
        if ( Node.GetRCIValue( RCIBarType.Economic ) <= 25 ) return 0;
        // The shallowest boom slope: Economic 61 gives 0.083 × 36 ≈ 2.99, rounded up to 3.
        return Mathf.CeilToInt( 0.083f * ( Node.GetRCIValue( RCIBarType.Economic ) - 25 ) );
      case NodeEventType.BacklashAgainstCasinos:
        if ( Node.GetRCIValue( RCIBarType.Economic ) >= 50 ) return 0;
        chance = Mathf.CeilToInt( 0.2f * ( 50 - Node.GetRCIValue( RCIBarType.Economic ) ) );
        if ( Node.GetRCIValue( RCIBarType.Economic ) < 0 ) {
          chance += Mathf.CeilToInt( -0.25f * Node.GetRCIValue( RCIBarType.Economic ) );
        } // if
        return chance;
      case NodeEventType.LargeScaleBankingFailure:
        if ( Node.GetRCIValue( RCIBarType.Economic ) >= 0 ) return 0;
        // Only negative Economic counts; for example Economic −70 gives 0.05 × 70 = 3.5, rounded
        // up to 4.
        return Mathf.CeilToInt( -0.05f * Node.GetRCIValue( RCIBarType.Economic ) );
      case NodeEventType.BlueCollarWorkersWidespreadStrike:
        if ( Node.GetRCIValue( RCIBarType.Economic ) >= -25 ) return 0;
        // Starts only below −25; for example Economic −62 gives 0.2 × 37 = 7.4, rounded up to 8.
        return Mathf.CeilToInt( -0.2f * ( Node.GetRCIValue( RCIBarType.Economic ) + 25 ) );
      case NodeEventType.PlagueOfLocusts:
        // A node with any MeatVats is immune; otherwise both bars must be negative, and each
        // contributes 0.1 per point, for example Economic −15 and Environmental −33 give 2 + 4 =
        // 6.
        if ( Node.Buildings[ NodeBuildingType.MeatVats ] > 0 ) return 0;
        if ( Node.GetRCIValue( RCIBarType.Economic ) >= 0 ) return 0;
        if ( Node.GetRCIValue( RCIBarType.Environmental ) >= 0 ) return 0;
        chance = Mathf.CeilToInt( -0.1f * Node.GetRCIValue( RCIBarType.Economic ) );
        chance += Mathf.CeilToInt( -0.1f * Node.GetRCIValue( RCIBarType.Environmental ) );
        return chance;
      case NodeEventType.AncientArtifactFound:
        // A flat weight of 3 whenever the owner is neither at internal war nor warlike.
        switch ( Node.Owner.State.CurrentState ) {
          case RaceStatus.InternalWar:
          case RaceStatus.Warlike:
            return 0;
          default:
            return 3;
        } // switch
      case NodeEventType.PlanetBecomesRecognizedAsTourismHotSpot:
        switch ( Node.Owner.State.CurrentState ) {
          case RaceStatus.InternalWar:
          case RaceStatus.Warlike:
            return 0;
          default:
            // All three bars must be strictly positive, and each adds a tenth rounded up, for
            // example Economic 45, Environmental 12 and PublicOrder 31 give 5 + 2 + 4 = 11.
            if ( Node.GetRCIValue( RCIBarType.Economic ) <= 0 ) return 0;
            if ( Node.GetRCIValue( RCIBarType.Environmental ) <= 0 ) return 0;
            if ( Node.GetRCIValue( RCIBarType.PublicOrder ) <= 0 ) return 0;
            chance = Mathf.CeilToInt( 0.1f * Node.GetRCIValue( RCIBarType.Economic ) );
            chance += Mathf.CeilToInt( 0.1f * Node.GetRCIValue( RCIBarType.Environmental ) );
            chance += Mathf.CeilToInt( 0.1f * Node.GetRCIValue( RCIBarType.PublicOrder ) );
            return chance;
        } // switch
      case NodeEventType.HousingBoom:
        switch ( Node.Owner.State.CurrentState ) {
          case RaceStatus.InternalWar:
          case RaceStatus.Warlike:
            return 0;
          default:
            if ( Node.GetRCIValue( RCIBarType.Economic ) <= -25 ) return 0;
            if ( Node.GetRCIValue( RCIBarType.PublicOrder ) <= -25 ) return 0;
            // A fixed weight that rises from 15 to 24 once the node has any CompactHousing, as
            // long as neither bar is at −25 or below.
            if ( Node.Buildings[ NodeBuildingType.CompactHousing ] > 0 ) return 24;
            return 15;
        } // switch
      case NodeEventType.BabyBoom:
        switch ( Node.Owner.State.CurrentState ) {
          case RaceStatus.InternalWar:
          case RaceStatus.Warlike:
            return 0;
          default:
            if ( Node.GetRCIValue( RCIBarType.Economic ) <= -25 ) return 0;
            if ( Node.GetRCIValue( RCIBarType.PublicOrder ) <= -25 ) return 0;
            if ( Node.GetRCIValue( RCIBarType.Medical ) <= 0 ) return 0;
            // For example Medical 33 gives 0.2 × 33 = 6.6, rounded up to 7.
            return Mathf.CeilToInt( 0.2f * Node.GetRCIValue( RCIBarType.Medical ) );
        } // switch
      case NodeEventType.SuddenDropInBirthRate:
        switch ( Node.Owner.State.CurrentState ) {
          case RaceStatus.InternalWar:
          case RaceStatus.Warlike:
            // The reverse of the peaceful events: only a warring owner gets a base of 3, plus a
            // tenth of any negative Medical, for example Medical −25 gives 3 + 3 = 6.
            chance = 3;
            if ( Node.GetRCIValue( RCIBarType.Medical ) < 0 ) {
              chance += Mathf.CeilToInt( -0.1f * Node.GetRCIValue( RCIBarType.Medical ) );
            } // if
            return chance;
          default:
            return 0;
        } // switch
      case NodeEventType.GlobalFactoryMalfunction:
        switch ( Node.Owner.State.CurrentState ) {
          case RaceStatus.InternalWar:
          case RaceStatus.Warlike:
            chance = 3;
            break;
          default:
            chance = 0;
            break;
        } // switch
        // Unlike SuddenDropInBirthRate, the Medical penalty here applies even in peacetime, when
        // the base is 0.
        if ( Node.GetRCIValue( RCIBarType.Medical ) < 0 ) {
          chance += Mathf.CeilToInt( -0.1f * Node.GetRCIValue( RCIBarType.Medical ) );
        } // if
        return chance;
      case NodeEventType.NuclearPlantAccident:
        switch ( Node.Owner.State.CurrentState ) {
          case RaceStatus.InternalWar:
          case RaceStatus.Warlike:
            chance = 7;
            break;
          default:
            chance = 0;
            break;
        } // switch
        if ( Node.GetRCIValue( RCIBarType.Environmental ) < 0 ) {
          chance += Mathf.CeilToInt( -0.1f * Node.GetRCIValue( RCIBarType.Environmental ) );
        } // if
        // Integer division halves the total and drops any remainder, for example war base 7 plus 5
        // from Environmental −45 gives 12, and 6 after the tech; an odd 7 becomes 3.
        if ( Node.Owner.State.ResearchedTechs.Contains( TechType.SaferNuclearPowerGeneration ) ) {
          chance /= 2;
        } // if
        return chance;
      case NodeEventType.BiologicalWeaponTestGoneWrong:
        switch ( Node.Owner.State.CurrentState ) {
          case RaceStatus.InternalWar:
          case RaceStatus.Warlike:
            chance = 10;
            break;
          default:
            chance = 0;
            break;
        } // switch
        if ( Node.GetRCIValue( RCIBarType.Environmental ) < 0 ) {
          // Half the NuclearPlantAccident slope on top of a base of 10, for example Environmental
          // −50 gives 10 + 3 = 13.
          chance += Mathf.CeilToInt( -0.05f * Node.GetRCIValue( RCIBarType.Environmental ) );
        } // if
        return chance;
      case NodeEventType.RevoltAgainstTheAristocracy:
        switch ( Node.Owner.State.CurrentState ) {
          // Only a warlike owner is excluded here; an owner at internal war still falls through to
          // the default branch.
          case RaceStatus.Warlike:
            return 0;
          default:
            if ( Node.GetRCIValue( RCIBarType.Economic ) >= 50 ) {
              return 0;
            } else {
              chance = 0;
            }
            if ( Node.GetRCIValue( RCIBarType.PublicOrder ) < 0 ) {
              chance += Mathf.CeilToInt( -0.1f * Node.GetRCIValue( RCIBarType.PublicOrder ) );
            } // if
            if ( Node.GetRCIValue( RCIBarType.Economic ) < 0 ) {
              // For example PublicOrder −25 adds 3 and Economic −30 adds 0.034 × 30 = 1.02,
              // rounded up to 2, for 5.
              chance += Mathf.CeilToInt( -0.034f * Node.GetRCIValue( RCIBarType.Economic ) );
            } // if
            return chance;
        } // switch
      case NodeEventType.FarmersMassSuicide:
        switch ( Node.Owner.State.CurrentState ) {
          case RaceStatus.InternalWar:
          case RaceStatus.Warlike:
            return 0;
          default:
            if ( Node.GetRCIValue( RCIBarType.Economic ) >= 0 ) return 0;
            if ( Node.GetRCIValue( RCIBarType.Environmental ) >= 0 ) return 0;
            // After both bars are confirmed negative, a compatibility of 1 or more blocks the
            // event; the weight is ten times the negated quarter compatibility, so −0.25 gives
            // 2.5, rounded to 3, and a positive value gives 0 or less.
            if ( Node.Owner.State.GetCompatibilityFor( Node ) >= 1 ) return 0;
            return Mathf.CeilToInt( -10 * Node.Owner.State.GetQuarterCompatibilityFor( Node ) );
        } // switch
      case NodeEventType.PeltianFarmersMassSuicide:
        switch ( Node.Owner.State.CurrentState ) {
          case RaceStatus.InternalWar:
          case RaceStatus.Warlike:
            return 0;
          default:
            if ( Node.GetRCIValue( RCIBarType.Economic ) >= 0 ) return 0;
            if ( Node.GetRCIValue( RCIBarType.Environmental ) >= 0 ) return 0;
            if ( Node.Owner.State.GetCompatibilityFor( Node ) >= 1 ) return 0;
            return Mathf.CeilToInt( -10 * Node.Owner.State.GetQuarterCompatibilityFor( Node ) );
        } // switch
      case NodeEventType.RepairPartsShortage:
        // IndustrialAutomation blocks the event outright, before the war base of 3 is added.
        if ( Node.Owner.State.ResearchedTechs.Contains( TechType.IndustrialAutomation ) ) return 0;
        switch ( Node.Owner.State.CurrentState ) {
          case RaceStatus.InternalWar:
          case RaceStatus.Warlike:
            chance = 3;
            break;
          default:
            chance = 0;
            break;
        } // switch
        if ( Node.GetRCIValue( RCIBarType.Medical ) < 0 ) {
          // For example Medical −12 gives 0.2 × 12 = 2.4, rounded up to 3, on top of any war base.
          chance += Mathf.CeilToInt( -0.2f * Node.GetRCIValue( RCIBarType.Medical ) );
        } // if
        return chance;
      case NodeEventType.GeneralRiseInSuicideRate:
        switch ( Node.Owner.State.CurrentState ) {
          case RaceStatus.InternalWar:
          case RaceStatus.Warlike:
            chance = 4;
            break;
          default:
            chance = 0;
            break;
        } // switch
        if ( Node.GetRCIValue( RCIBarType.Economic ) < 0 ) {
          chance += Mathf.CeilToInt( -0.2f * Node.GetRCIValue( RCIBarType.Economic ) );
        } // if
        return chance;
      case NodeEventType.MassRiots:
        if ( Node.Owner.State.ResearchedTechs.Contains( TechType.PassificationGas ) ) return 0;
        // Either PassificationGas or any VirtualRealityCenters building blocks riots; otherwise
        // the war base is 10, plus a fifth of any negative PublicOrder, for example −17 adds 4.
        if ( Node.Buildings[ NodeBuildingType.VirtualRealityCenters ] > 0 ) return 0;
        switch ( Node.Owner.State.CurrentState ) {
          case RaceStatus.InternalWar:
          case RaceStatus.Warlike:
            chance = 10;
            break;
          default:
            chance = 0;
            break;
        } // switch
        if ( Node.GetRCIValue( RCIBarType.PublicOrder ) < 0 ) {
          chance += Mathf.CeilToInt( -0.2f * Node.GetRCIValue( RCIBarType.PublicOrder ) );
        } // if
        return chance;
      case NodeEventType.MassBrawls:
        if ( Node.Owner.State.ResearchedTechs.Contains( TechType.PassificationGas ) ) return 0;
        if ( Node.GetRCIValue( RCIBarType.PublicOrder ) >= 0 ) return 0;
        return Mathf.CeilToInt( -0.2f * Node.GetRCIValue( RCIBarType.PublicOrder ) );
      case NodeEventType.DiseaseAppears:
        if ( Node.GetRCIValue( RCIBarType.Medical ) >= 50 ) return 0;
        // Needs at least one disease from GetEligibleDiseases(false); the weight then follows the
        // Coup shape on the Medical bar.
        if ( Node.GetEligibleDiseases( false ).Count <= 0 ) return 0;
        chance = Mathf.CeilToInt( 0.1f * ( 50 - Node.GetRCIValue( RCIBarType.Medical ) ) );
        if ( Node.GetRCIValue( RCIBarType.Medical ) < 0 ) {
          chance += Mathf.CeilToInt( -0.33f * Node.GetRCIValue( RCIBarType.Medical ) );
        } // if
        return chance;
      case NodeEventType.PlanetGainsVaccineForDisease:
        if ( Node.GetRCIValue( RCIBarType.Medical ) <= 0 ) return 0;
        // Needs a current disease that is still eligible for this node when checked with true; the
        // weight is ten times Medical, far above most other events, for example Medical 7 gives
        // 70.
        if ( Node.CurrentDisease == DiseaseType.None ) return 0;
        if ( !Node.CurrentDisease.GetData().GetIsEligibleFor( Node, true ) ) return 0;
        return Mathf.CeilToInt( 10 * Node.GetRCIValue( RCIBarType.Medical ) );
      case NodeEventType.MedicalDoctorsToTheRescue:
        if ( Node.GetRCIValue( RCIBarType.Medical ) <= 0 ) return 0;
        if ( Node.CurrentDisease == DiseaseType.None ) return 0;
        // Thirty per Medical point, so even Medical 2 outweighs nearly every other formula here.
        return Mathf.CeilToInt( 30 * Node.GetRCIValue( RCIBarType.Medical ) );
      case NodeEventType.DiseaseRelapse:
        if ( Node.GetRCIValue( RCIBarType.Medical ) >= 0 ) return 0;
        // Only for a node that has no current disease and has candidates from
        // GetEligibleDiseases(true).
        if ( Node.CurrentDisease != DiseaseType.None ) return 0;
        if ( Node.GetEligibleDiseases( true ).Count <= 0 ) return 0;
        // Returns the negated bar value with no rounding needed, for example Medical −14 gives 14.
        return -Node.GetRCIValue( RCIBarType.Medical );
      case NodeEventType.TechnologyResearchStagnation:
        // The same researchable-tech probe as ScientificBreakthrough; with no tech available the
        // event is skipped.
        if ( Node.Owner.State.GetRandomResearchableTechAndTryAgainIfBlankInPriorityGroup(
             Node.Owner.State.GetEffectiveTechnologyPreference() ) == TechType.None )
          return 0;
        switch ( Node.Owner.State.CurrentState ) {
          case RaceStatus.InternalWar:
          case RaceStatus.Warlike:
            chance = 3;
            break;
          default:
            chance = 0;
            break;
        } // switch
        if ( Node.GetRCIValue( RCIBarType.Economic ) < 0 ) {
          // An eighth of any negative Economic, for example −20 gives 2.5, rounded to 3, plus 3
          // more if at war.
          chance += Mathf.CeilToInt( -0.125f * Node.GetRCIValue( RCIBarType.Economic ) );
        } // if
        return chance;
      case NodeEventType.NavigationAccidentInstallationCrashesIntoMoon:
        // Outpost events use small flat weights; IncomingAsteroid alone can be blocked, by
        // AntiMeteorSystem.
        return 1;
      case NodeEventType.SuddenCollisionWithSpaceJunk:
        return 1;
      case NodeEventType.IncomingAsteroid:
        if ( Node.Owner.State.ResearchedTechs.Contains( TechType.AntiMeteorSystem ) ) return 0;
        return 2;
      case NodeEventType.DepressurizationEvent:
        return 3;
      case NodeEventType.RadiationBurst:
        return 1;
      case NodeEventType.Wildfires:
        if ( Node.GetRCIValue( RCIBarType.Environmental ) > 50 ) return 0;
        if ( Node.GetRCIValue( RCIBarType.Environmental ) >= 0 ) return 1;
        // Zero above 50, a flat 1 from 0 to 50, and below 0 one more for each 20 points, for
        // example Environmental −45 gives 2.25, rounded up to 3.
        return Mathf.CeilToInt( Node.GetRCIValue( RCIBarType.Environmental ) / -20f );
      case NodeEventType.SmallCreatureBeginsToOverReproduce:
        // An EcologyStation blocks the event, and so does Environmental below −50; negative values
        // give a flat 2, and positive ones give one per 20 points rounded up, so 0 gives 0 and 45
        // gives 3.
        if ( Node.Buildings[ NodeBuildingType.EcologyStation ] > 0 ) return 0;
        if ( Node.GetRCIValue( RCIBarType.Environmental ) < -50 ) return 0;
        if ( Node.GetRCIValue( RCIBarType.Environmental ) < 0 ) return 2;
        return Mathf.CeilToInt( Node.GetRCIValue( RCIBarType.Environmental ) / 20f );
      case NodeEventType.MeteorStrike:
        if ( Node.Owner.State.ResearchedTechs.Contains( TechType.AntiMeteorSystem ) ) return 0;
        return 8;
      case NodeEventType.SeaLevelDropping:
        if ( Node.GetRCIValue( RCIBarType.Environmental ) > 50 ) return 0;
        if ( Node.GetRCIValue( RCIBarType.Environmental ) >= 0 ) return 1;
        return Mathf.CeilToInt( Node.GetRCIValue( RCIBarType.Environmental ) / -20f );
      case NodeEventType.PlantlifeIsSurging:
        if ( Node.GetRCIValue( RCIBarType.Environmental ) < -50 ) return 0;
        if ( Node.GetRCIValue( RCIBarType.Environmental ) < 0 ) return 2;
        return Mathf.CeilToInt( Node.GetRCIValue( RCIBarType.Environmental ) / 20f );
      case NodeEventType.DisappearingRainforest:
        if ( Node.GetRCIValue( RCIBarType.Economic ) > 50 ) return 0;
        if ( Node.GetRCIValue( RCIBarType.Economic ) >= 0 ) return 1;
        // Follows the Wildfires shape but reads the Economic bar with a divisor of 15, for example
        // −20 gives 1.33, rounded up to 2.
        return Mathf.CeilToInt( Node.GetRCIValue( RCIBarType.Economic ) / -15f );
      case NodeEventType.GlobalCooling:
        // A SolettaArray on the node blocks the event; the rest matches Wildfires. GlobalWarming
        // does the same with SolarShield.
        if ( Node.Buildings[ NodeBuildingType.SolettaArray ] > 0 ) return 0;
        if ( Node.GetRCIValue( RCIBarType.Environmental ) > 50 ) return 0;
        if ( Node.GetRCIValue( RCIBarType.Environmental ) >= 0 ) return 1;
        return Mathf.CeilToInt( Node.GetRCIValue( RCIBarType.Environmental ) / -20f );
      case NodeEventType.GlobalWarming:
        if ( Node.Buildings[ NodeBuildingType.SolarShield ] > 0 ) return 0;
        if ( Node.GetRCIValue( RCIBarType.Environmental ) > 50 ) return 0;
        if ( Node.GetRCIValue( RCIBarType.Environmental ) >= 0 ) return 1;
        return Mathf.CeilToInt( Node.GetRCIValue( RCIBarType.Environmental ) / -20f );
      case NodeEventType.Typhoon:
        if ( Node.GetRCIValue( RCIBarType.Environmental ) > 50 ) return 0;
        if ( Node.GetRCIValue( RCIBarType.Environmental ) >= 0 ) return 1;
        return Mathf.CeilToInt( Node.GetRCIValue( RCIBarType.Environmental ) / -20f );
      case NodeEventType.NewDangerousHallucinogenicDrugCraze:
        return 5;
      case NodeEventType.MassInsanityHitsThePlanet:
        // Medical below −50 gives 0, from −50 to 0 gives 1, and above 0 one per 20 points rounded
        // up.
        if ( Node.GetRCIValue( RCIBarType.Medical ) < -50 ) return 0;
        if ( Node.GetRCIValue( RCIBarType.Medical ) <= 0 ) return 1;
        return Mathf.CeilToInt( Node.GetRCIValue( RCIBarType.Medical ) / 20f );
      case NodeEventType.GeneticTestingLeadsToASuperBreed:
        if ( Node.GetRCIValue( RCIBarType.Medical ) < 25 ) return 0;
        // Needs Medical 25 or more and a wellbeing multiplier of at least 0.5, and stops once both
        // splicing techs are known; for example Medical 37 gives 12 / 5 = 2.4, rounded to 3.
        if ( Node.GetWellbeingMultiplier() < 0.5 ) return 0;
        if ( Node.Owner.State.ResearchedTechs.Contains( TechType.GeneSplicing ) &&
             Node.Owner.State.ResearchedTechs.Contains( TechType.SuperSplicing ) )
          return 0;
        return Mathf.CeilToInt( ( Node.GetRCIValue( RCIBarType.Medical ) - 25 ) / 5f );
      case NodeEventType.WidespreadFlooding:
        if ( Node.GetRCIValue( RCIBarType.Environmental ) > 50 ) return 0;
        if ( Node.GetRCIValue( RCIBarType.Environmental ) >= 0 ) return 1;
        return Mathf.CeilToInt( Node.GetRCIValue( RCIBarType.Environmental ) / -20f );
      case NodeEventType.ScientificBreakthrough:
        // Test whether any techs are researchable by this race's AI.
        // If not, abort event.
        if ( Node.Owner.State.GetRandomResearchableTechAndTryAgainIfBlankInPriorityGroup(
             Node.Owner.State.GetEffectiveTechnologyPreference() ) == TechType.None )
          return 0;
        switch ( Node.Owner.State.CurrentState ) {
          case RaceStatus.InternalWar:
          case RaceStatus.Warlike:
            return 0;
          default:
            if ( Node.GetRCIValue( RCIBarType.Economic ) < 40 ) return 0;
            // Needs Economic 40 or more, one per 10 points above it, rounded up: 63 gives 3 and
            // exactly 40 gives 0.
            return Mathf.CeilToInt( ( Node.GetRCIValue( RCIBarType.Economic ) - 40 ) / 10f );
        } // switch
      case NodeEventType.ResourceMotherloadFound:
        if ( Node.GetRCIValue( RCIBarType.Environmental ) <= 0 ) return 0;
        // For example Environmental 33 gives 3.3, rounded up to 4.
        return Mathf.CeilToInt( Node.GetRCIValue( RCIBarType.Environmental ) / 10f );
      case NodeEventType.RadiationEvent:
        return 8;
      case NodeEventType.PollutionOvertakesPlanet:
        if ( Node.GetRCIValue( RCIBarType.Environmental ) >= 0 ) return 0;
        // Three bands with steeper divisors as Environmental falls: −15 gives 1.5 rounded to 2,
        // −50 gives 7.14 rounded to 8, and −90 gives 18.
        if ( Node.GetRCIValue( RCIBarType.Environmental ) >= -20 ) return Mathf.CeilToInt( Node.GetRCIValue( RCIBarType.Environmental ) / -10f );
        if ( Node.GetRCIValue( RCIBarType.Environmental ) >= -70 ) return Mathf.CeilToInt( Node.GetRCIValue( RCIBarType.Environmental ) / -7f );
        return Mathf.CeilToInt( Node.GetRCIValue( RCIBarType.Environmental ) / -5f );
      case NodeEventType.SignificantMedicalBreakthrough:
        if ( Node.GetRCIValue( RCIBarType.Medical ) <= 0 ) return 0;
        return Mathf.CeilToInt( Node.GetRCIValue( RCIBarType.Medical ) / 5f );
      case NodeEventType.IncreasedVolcanicActivity:
        if ( Node.Buildings[ NodeBuildingType.CoreCoolers ] > 0 ) return 0;
        if ( Node.GetRCIValue( RCIBarType.Environmental ) > 50 ) return 0;
        if ( Node.GetRCIValue( RCIBarType.Environmental ) >= 0 ) return 1;
        return Mathf.CeilToInt( Node.GetRCIValue( RCIBarType.Environmental ) / -20f );
      case NodeEventType.ShortageOfDoctors:
        if ( Node.GetRCIValue( RCIBarType.Economic ) <= -50 ) return 0;
        // Grows with Economic rather than falling with it; for example Economic 12 gives 62 / 5 =
        // 12.4, rounded up to 13.
        return Mathf.CeilToInt( ( Node.GetRCIValue( RCIBarType.Economic ) + 50 ) / 5f );
      case NodeEventType.DrugResearchGoneBadKillsMillions:
        chance = 0;
        // Only positive Medical and Economic are summed, for example 30 and 20 give 50, and 50 /
        // 12 ≈ 4.17 rounds up to 5.
        if ( Node.GetRCIValue( RCIBarType.Medical ) > 0 )
          chance += Node.GetRCIValue( RCIBarType.Medical );
        if ( Node.GetRCIValue( RCIBarType.Economic ) > 0 )
          chance += Node.GetRCIValue( RCIBarType.Economic );
        return Mathf.CeilToInt( chance / 12f );
      case NodeEventType.DrugResearchBreakthrough:
        // Here the wellbeing multiplier must be strictly above 0.5 and Medical above 20, for
        // example Medical 29 gives 9 / 8 = 1.125, rounded up to 2.
        if ( Node.GetWellbeingMultiplier() <= 0.5f ) return 0;
        if ( Node.GetRCIValue( RCIBarType.Medical ) <= 20 ) return 0;
        return Mathf.CeilToInt( ( Node.GetRCIValue( RCIBarType.Medical ) - 20 ) / 8f );
      case NodeEventType.AncientArtifactFoundDiseaseSpreads:
        if ( Node.GetEligibleDiseases( false ).Count <= 0 ) return 0;
        return 4;
      case NodeEventType.AncientArtifactFoundVirusSpreads:
        if ( Node.GetEligibleDiseases( false ).Count <= 0 ) return 0;
        return 4;
      case NodeEventType.BountyForResourceType:
        // Counts the raw resource types with stores under 5000; more than 10 gives 3, 6 to 10
        // gives 2, 1 to 5 gives 1, and none gives 0.
        int whyArentYouPickingUpStuffImGeneratingAtWarInSpace = 0;
        for ( PlanetRawResourceType resourceType = PlanetRawResourceType.Cesium; resourceType < PlanetRawResourceType.Length; resourceType++ ) {
          if ( Node.GetRawResourceStores( resourceType ) >= 5000 ) continue;
          whyArentYouPickingUpStuffImGeneratingAtWarInSpace++;
        } // for
        if ( whyArentYouPickingUpStuffImGeneratingAtWarInSpace <= 0 ) return 0;
        if ( whyArentYouPickingUpStuffImGeneratingAtWarInSpace > 10 ) return 3;
        if ( whyArentYouPickingUpStuffImGeneratingAtWarInSpace > 5 ) return 2;
        return 1;
      case NodeEventType.DesperateNeedForResourceType:
        // Shared by every pass of the loop; once some planet can supply a scanned resource, the
        // loop stops, so desperateness covers only the resources seen up to and including that
        // one.
        bool foundOtherPlanetToLoadFrom = false;
        int desperateness = 0;
        for ( PlanetRawResourceType resourceType = PlanetRawResourceType.Cesium; resourceType < PlanetRawResourceType.Length; resourceType++ ) {
          if ( Node.GetRawResourceStores( resourceType ) >= 1000 ) continue;
          if ( Node.GetIncomingTradeRouteCount( resourceType ) > 0 ) continue;
          // Integer division of the stores, so 350 units gives 10 − 3 = 7, then 8 after the
          // increment below.
          int forNow = 10 - Node.GetRawResourceStores( resourceType ) / 100;
          forNow++; // to account for the one it's loading, or trying to load
          desperateness += forNow;
          // Scans every planet, and the flag makes each later call return at once once a planet
          // has a spare outgoing route slot for this resource and Node may trade with it.
          World.Instance.DoForPlanets( delegate ( MetaMapNode planet ) {
            if ( foundOtherPlanetToLoadFrom ) return;
            if ( planet.GetOutgoingTradeRouteMax( resourceType ) <= planet.GetOutgoingTradeRouteCount( resourceType ) ) return;
            if ( !Node.GetMayFormTradeRouteWith( planet ) ) return;
            foundOtherPlanetToLoadFrom = true;
          }//exiting delegate
          ); //(because you can't break from a delegate)(c# is so stupid sometimes)
          if ( foundOtherPlanetToLoadFrom ) break;
        } // for
        if ( !foundOtherPlanetToLoadFrom ) return 0;
        if ( desperateness < 1 ) return 0;
        // Scaled down by ten with integer division, then raised to at least 2, so a single
        // resource worth 8 still gives 2 and a total of 35 gives 3.
        desperateness /= 10;
        if ( desperateness < 2 ) desperateness = 2;
        return desperateness;
      default:
        return 0;
    }
  } // GetLikelihoodFor

  /// <summary>
  /// Applies the one-time effects of an event as it begins; types without a case here do nothing.
  /// Random draws all come from Configuration.PermanentRandom.
  /// </summary>
  public void DoEventStartLogic( MetaMapNode Node ) {
    switch ( Type ) {
      case NodeEventType.StockMarketBoom:
        Node.ShiftRCIValue( RCIBarType.Economic, 20 );
        break;
      case NodeEventType.StockMarketCrash:
        Node.ShiftRCIValue( RCIBarType.Economic, -20 );
        break;
      case NodeEventType.AgroSharesBoom:
        Node.ShiftRCIValue( RCIBarType.Economic, 20 );
        break;
      case NodeEventType.AgroSharesCrash:
        Node.ShiftRCIValue( RCIBarType.Economic, -20 );
        break;
      case NodeEventType.CasinoProfiteeringBoom:
        Node.ShiftRCIValue( RCIBarType.Economic, 20 );
        break;
      case NodeEventType.BacklashAgainstCasinos:
        Node.ShiftRCIValue( RCIBarType.Economic, -20 );
        break;
      case NodeEventType.LargeScaleBankingFailure:
        Node.ShiftRCIValue( RCIBarType.Economic, -50 );
        break;
      case NodeEventType.BlueCollarWorkersWidespreadStrike:
        Node.ShiftRCIValue( RCIBarType.Economic, -50 );
        break;
      case NodeEventType.PlagueOfLocusts:
        Node.ShiftRCIValue( RCIBarType.Economic, -20 );
        Node.ShiftRCIValue( RCIBarType.Environmental, -20 );
        break;
      case NodeEventType.PlanetBecomesRecognizedAsTourismHotSpot:
        Node.ShiftRCIValue( RCIBarType.Economic, 50 );
        break;

      case NodeEventType.Coup:
        // Drawn once before the loop, so every race met gets the same shift; its sign picks the
        // factor, DislikesTotalWar for zero or above and LikesTotalWar below zero.
        int randomShift = Configuration.PermanentRandom.Next( -50, 50 );
        World.Instance.DoForRacesMeeting( null, delegate ( RaceState Race ) {
          AttitudeFactorType type = randomShift >= 0 ? AttitudeFactorType.DislikesTotalWar : AttitudeFactorType.LikesTotalWar;
          Node.Owner.State.ShiftAttitude( Race.TypeData.Type, type, randomShift );
        } ); // DoForRacesMeeting
        break;
      case NodeEventType.AncientArtifactFound:
        TechType foundTech = Node.Owner.State.GetRandomResearchableTechAndTryAgainIfBlankInPriorityGroup( 
                             Node.Owner.State.GetEffectiveTechnologyPreference() );
        // Unlocks a tech only when the owner has one left to research; otherwise the event has no
        // effect.
        if ( foundTech != TechType.None ) {
          Node.Owner.State.UnlockTech( foundTech );
        } // if
        break;
      case NodeEventType.PeltianFarmersMassSuicide:
        // The multiplication happens before the division, so integer rounding loses less, for
        // example 25 gives 225 / 10 = 22.
        Node.KillPopulation( Node.GetTotalPopulation( true ) * 9 / 10, false, true, true, false );
        Node.ShiftRCIValue( RCIBarType.Economic, -50 );
        break;
      case NodeEventType.BiologicalWeaponTestGoneWrong:
        // Clears every minority entry for every race, None included, before half of
        // GetTotalPopulation(true) is read and killed.
        for ( RaceType race = RaceType.None; race < RaceType.Length; race++ ) {
          for ( MinorityPopulationType minorityType = MinorityPopulationType.None; minorityType < MinorityPopulationType.Length; minorityType++ ) {
            Node.MinorityPopulation[ race ][ minorityType ] = 0;
          } // for
        } // for
        Node.KillPopulation( Node.GetTotalPopulation( true ) / 2, false, true, true, false );
        break;
      case NodeEventType.NuclearPlantAccident:
        // An absolute number of kills drawn between 5 and 10, not a fraction of the population,
        // together with a −7 Environmental shift.
        int kills = Configuration.PermanentRandom.NextInclus( 5, 10 );
        Node.KillPopulation( kills, false, true, true, false );
        Node.ShiftRCIValue( RCIBarType.Environmental, -7 );
        break;
      case NodeEventType.RevoltAgainstTheAristocracy:
        Node.KillPopulation( Node.GetTotalPopulation( true ) / 10, false, true, true, false );
        break;
      case NodeEventType.FarmersMassSuicide:
        Node.KillPopulation( Node.GetTotalPopulation( true ) / 10, false, true, true, false );
        Node.ShiftRCIValue( RCIBarType.Economic, -5 );
        break;
      case NodeEventType.DiseaseAppears:
        Node.InfectWithRandomEligibleDisease();
        break;
      case NodeEventType.DiseaseRelapse:
        List<DiseaseType> diseases = Node.GetEligibleDiseases( true );
        if ( diseases.Count <= 0 ) break;
        // Rechecks for an empty list, then starts one randomly chosen eligible disease through
        // that disease's own start logic.
        diseases[ Configuration.PermanentRandom.Next( 0, diseases.Count ) ].GetData().DoDiseaseStartLogic( Node );
        break;
      case NodeEventType.PlanetGainsVaccineForDisease:
        if ( Node.CurrentDisease == DiseaseType.None ) break;
        // Unlocks the tech that prevents the current disease, and does nothing when the disease
        // has no such tech.
        if ( Node.CurrentDisease.GetData().PreventedBy == TechType.None ) break;
        Node.Owner.State.UnlockTech( Node.CurrentDisease.GetData().PreventedBy );
        break;
      case NodeEventType.NavigationAccidentInstallationCrashesIntoMoon:
        Node.HasBeenDestroyedByMetaMapAOE = true;
        break;
      case NodeEventType.IncomingAsteroid:
        // Both this and DepressurizationEvent leave the node derelict and make the owner
        // reevaluate all ship priorities right after.
        Node.IsDerelict = true;
        Node.Owner.State.ReevaluateAllShipPriorities();
        break;
      case NodeEventType.DepressurizationEvent:
        Node.IsDerelict = true;
        Node.Owner.State.ReevaluateAllShipPriorities();
        break;
      case NodeEventType.Wildfires:
        // Kills a random 5 to 20 percent of GetTotalPopulation(false), rounded up, for example 40
        // × 0.12 = 4.8 gives 5.
        Node.KillPopulation( Mathf.CeilToInt( Node.GetTotalPopulation( false ) * Configuration.PermanentRandom.NextFloat( 0.05f, 0.2f ) ), false, true, false, false );
        break;
      case NodeEventType.SmallCreatureBeginsToOverReproduce:
        Node.ShiftRCIValue( RCIBarType.Environmental, -15 );
        Node.ShiftRCIValue( RCIBarType.Economic, -10 );
        break;
      case NodeEventType.MeteorStrike:
        Node.KillPopulation( Mathf.CeilToInt( Node.GetTotalPopulation( false ) * Configuration.PermanentRandom.NextFloat( 0.1f, 0.45f ) ), false, true, false, false );
        break;
      case NodeEventType.SeaLevelDropping:
        Node.ShiftRCIValue( RCIBarType.Environmental, -15 );
        break;
      case NodeEventType.PlantlifeIsSurging:
        Node.ShiftRCIValue( RCIBarType.Environmental, 10 );
        Node.ShiftRCIValue( RCIBarType.Economic, -5 );
        break;
      case NodeEventType.DisappearingRainforest:
        Node.ShiftRCIValue( RCIBarType.Environmental, -15 );
        break;
      case NodeEventType.GlobalCooling:
        // Robotic owners are untouched; Boarine owners gain 5 Environmental and every other race
        // loses 3.
        if ( !Node.Owner.IsRobotic ) {
          if ( Node.Owner.Type == RaceType.Boarine ) {
            Node.ShiftRCIValue( RCIBarType.Environmental, 5 );
          } else {
            Node.ShiftRCIValue( RCIBarType.Environmental, -3 );
          } // if
        } // if
        break;
      case NodeEventType.GlobalWarming:
        if ( !Node.Owner.IsRobotic ) {
          // The same pattern as GlobalCooling, with Burlust as the race that gains.
          if ( Node.Owner.Type == RaceType.Burlust ) {
            Node.ShiftRCIValue( RCIBarType.Environmental, 2 );
          } else {
            Node.ShiftRCIValue( RCIBarType.Environmental, -2 );
          } // if
        } // if
        break;
      case NodeEventType.Typhoon:
        Node.ShiftRCIValue( RCIBarType.Environmental, -5 );
        Node.KillPopulation( Mathf.CeilToInt( Node.GetTotalPopulation( false ) * 0.08f ), false, true, false, false );
        break;
      case NodeEventType.NewDangerousHallucinogenicDrugCraze:
        // The size is drawn first and a coin flip then picks its sign, so public order can swing
        // either way.
        int increaseAmount = Configuration.PermanentRandom.Next( 5, 25 );
        if ( Configuration.PermanentRandom.NextBool() ) { increaseAmount = -increaseAmount; }
        Node.ShiftRCIValue( RCIBarType.PublicOrder, increaseAmount );
        break;
      case NodeEventType.MassInsanityHitsThePlanet:
        Node.ShiftRCIValue( RCIBarType.PublicOrder, -25 );
        break;
      case NodeEventType.GeneticTestingLeadsToASuperBreed:
        Node.Owner.State.UnlockTech( TechType.GeneSplicing );
        Node.Owner.State.UnlockTech( TechType.SuperSplicing );
        break;
      case NodeEventType.ScientificBreakthrough:
        TechType newTech = Node.Owner.State.GetRandomResearchableTechAndTryAgainIfBlankInPriorityGroup(
                           Node.Owner.State.GetEffectiveTechnologyPreference() );
        // Unlocks the drawn tech and then logs a TechnologyHasBeenResearched action that names it
        // through the owner's passive log.
        Node.Owner.State.UnlockTech( newTech );
        RaceAction act = RaceAction.Create( Node.Owner.State, RaceActionType.TechnologyHasBeenResearched );
        act.RelatedTechType = newTech;
        Node.Owner.State.PassiveLogAction( act );
        break;
      case NodeEventType.WidespreadFlooding:
        // These four types match the exclusion list the constructor gives
        // SetEligiblePlanetsExcept, so only other planet types lose 5 to 35 percent of their
        // population.
        switch ( Node.PlanetTypeData.Type ) {
          case PlanetType.TransitionDesert:
          case PlanetType.IceDwarf:
          case PlanetType.HeliosalDesert:
          case PlanetType.IronSilicate:
            break;
          default:
            Node.KillPopulation( Mathf.CeilToInt( Node.GetTotalPopulation( false ) * Configuration.PermanentRandom.NextFloat( 0.05f, 0.35f ) ), false, true, false, false );
            break;
        } // switch
        break;
      case NodeEventType.ResourceMotherloadFound:
        List<PlanetRawResourceType> eligibleMotherlodes = new List<PlanetRawResourceType>();
        for ( PlanetRawResourceType resourceType = PlanetRawResourceType.Cesium; resourceType < PlanetRawResourceType.Length; resourceType++ ) {
          // Only resources generating at least 200 per month qualify, and one of them chosen at
          // random gains 5000 stores.
          if ( Node.ResourceGenerationPerMonth[ resourceType ] < 200 ) continue;
          eligibleMotherlodes.Add( resourceType );
        } // for
        if ( eligibleMotherlodes.Count > 0 ) {
          Node.ResourceStores[ eligibleMotherlodes[ Configuration.PermanentRandom.Next( 0, eligibleMotherlodes.Count ) ] ] += 5000;
        } // if
        break;
      case NodeEventType.RadiationEvent:
        // The effect splits by owner: robotic owners lose 5 to 15 percent of their population, and
        // all others lose 15 Economic.
        if ( Node.Owner.IsRobotic ) {
          Node.KillPopulation( Mathf.CeilToInt( Node.GetTotalPopulation( false ) * Configuration.PermanentRandom.NextFloat( 0.05f, 0.15f ) ), false, true, false, false );
        } else {
          Node.ShiftRCIValue( RCIBarType.Economic, -15 );
        } // if
        break;
      case NodeEventType.SignificantMedicalBreakthrough:
        Node.ShiftRCIValue( RCIBarType.Medical, 5 );
        break;
      case NodeEventType.IncreasedVolcanicActivity:
        Node.KillPopulation( Mathf.CeilToInt( Node.GetTotalPopulation( false ) * 0.07f ), false, true, false, false );
        break;
      case NodeEventType.DrugResearchGoneBadKillsMillions:
        Node.KillPopulation( Mathf.CeilToInt( Node.GetTotalPopulation( false ) * Configuration.PermanentRandom.NextFloat( 0.07f, 0.35f ) ), false, true, false, false );
        break;
      case NodeEventType.DrugResearchBreakthrough:
        Node.ShiftRCIValue( RCIBarType.Medical, 20 );
        break;
      case NodeEventType.AncientArtifactFoundDiseaseSpreads:
      // Both artifact disease events share one effect: a random eligible disease plus a −20
      // Medical shift.
      case NodeEventType.AncientArtifactFoundVirusSpreads:
        Node.InfectWithRandomEligibleDisease();
        Node.ShiftRCIValue( RCIBarType.Medical, -20 );
        break;
      case NodeEventType.BountyForResourceType:
        List<PlanetRawResourceType> resList = new List<PlanetRawResourceType>();
        for ( PlanetRawResourceType resourceType = PlanetRawResourceType.Cesium; resourceType < PlanetRawResourceType.Length; resourceType++ ) {
          // The same under-5000 test as its likelihood; one of the matching resources, chosen at
          // random, becomes RelatedResource on the node's current event.
          if ( Node.GetRawResourceStores( resourceType ) >= 5000 ) continue;
          resList.Add( resourceType );
        } // for
        if ( resList.Count > 0 ) {
          Node.CurrentEvent.RelatedResource = resList[ Configuration.PermanentRandom.Next( 0, resList.Count ) ];
        } // if
        // Set whether or not a resource was chosen.
        Node.CurrentEvent.Counter = 10;
        break;
      case NodeEventType.DesperateNeedForResourceType:
        List<PlanetRawResourceType> otherPlanetHasIdealList = new List<PlanetRawResourceType>();
        for ( PlanetRawResourceType resourceType = PlanetRawResourceType.Cesium; resourceType < PlanetRawResourceType.Length; resourceType++ ) {
          if ( Node.GetRawResourceStores( resourceType ) >= 1000 ) continue;
          if ( Node.GetIncomingTradeRouteCount( resourceType ) > 0 ) continue;
          // Unlike the likelihood check, the flag is reset for each resource, so every resource
          // with a supplier is collected and one of them, chosen at random, becomes the event's
          // RelatedResource.
          bool foundOtherPlanetToLoadFrom = false;
          World.Instance.DoForPlanets( delegate ( MetaMapNode planet ) {
            if ( foundOtherPlanetToLoadFrom ) return;
            if ( planet.GetOutgoingTradeRouteMax( resourceType ) <= planet.GetOutgoingTradeRouteCount( resourceType ) ) return;
            if ( !Node.GetMayFormTradeRouteWith( planet ) ) return;
            foundOtherPlanetToLoadFrom = true;
          }//exiting delegate
          ); //(because you can't break from a delegate)(c# is still stupid sometimes)
          if ( foundOtherPlanetToLoadFrom )
            otherPlanetHasIdealList.Add( resourceType );
        } // for
        if ( otherPlanetHasIdealList.Count > 0 ) {
          Node.CurrentEvent.RelatedResource = otherPlanetHasIdealList[ Configuration.PermanentRandom.Next( 0, otherPlanetHasIdealList.Count ) ];
        } // if
        break;
    } // switch
  } // DoEventStartLogic

  /// <summary>
  /// Runs the effects an active event repeats on each step; only two types have any.
  /// </summary>
  public void DoEventStepLogic( MetaMapNode Node ) {
    switch ( Type ) {
      case NodeEventType.PlanetBecomesRecognizedAsTourismHotSpot:
        // Moves each race's refugees into tourists every step, for example 4 refugees and 6
        // tourists become 10 tourists and 0 refugees; races with no minority array are skipped.
        for ( RaceType race = RaceType.Acutian; race < RaceType.Length; race++ ) {
          if ( Node.MinorityPopulation[ race ] == null ) continue;
          Node.MinorityPopulation[ race ][ MinorityPopulationType.Tourist ] += Node.MinorityPopulation[ race ][ MinorityPopulationType.Refugee ];
          Node.MinorityPopulation[ race ][ MinorityPopulationType.Refugee ] = 0;
        } // for
        break;
      case NodeEventType.DesperateNeedForResourceType:
        // Ends the event early as soon as any trade route brings in the RelatedResource chosen at
        // start, passing false, and Break stops the walk after that.
        Node.DoForTradeRoutes( delegate ( TradeRoute Route, MetaMapNode Partner, PlanetRawResourceType Incoming, PlanetRawResourceType Outgoing ) {
          if ( Incoming == Node.CurrentEvent.RelatedResource ) {
            Node.EndCurrentEvent( false );
            return ProcessorDelegateReturnType.Break;
          } // if
          return ProcessorDelegateReturnType.Continue;
        } //exiting delegate
        );
        break;
    } // switch
  } // DoEventStepLogic

  /// <summary>
  /// Applies effects when an event ends; FromNormalExpiration separates an event that ran its
  /// course from one ended another way.
  /// </summary>
  public void DoEventEndLogic( MetaMapNode Node, bool FromNormalExpiration ) {
    switch ( Type ) {
      case NodeEventType.DesperateNeedForResourceType:
        // The −50 Economic and −25 PublicOrder penalty applies only when the event ran out, not
        // when the step logic ended it by passing false.
        if ( FromNormalExpiration ) {
          Node.ShiftRCIValue( RCIBarType.Economic, -50 );
          Node.ShiftRCIValue( RCIBarType.PublicOrder, -25 );
        } // if
        break;
    } // switch
  } // DoEventEndLogic

} // NodeEventTypeData class
