/*
 * Holds the state of one meta-map node and writes it out for saving or sending. Nodes are built
 * through CreateNewOnServerOnly or CreateNewWithExistingID. Both go through the private
 * constructor, which fills the per-enum containers, then set location, owner and bounds, and add
 * the node to World.Instance.AllMetaMapNodes. GetEffectiveName builds a localized display name
 * from the owner and type data. SerializeTo writes the saved-region fields in a fixed order, with
 * collections prefixed by a count or an enum length, and links to other nodes or aliens written as
 * primary key IDs. The static lists are scratch space shared by every node.
 */
using Zenmevel.Universal;
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class MetaMapNode {
  //These are the saved pieces
  #region SERIALIZED FIELDS
  public readonly int PrimaryKeyID;
  /// <summary>
  /// Set in the constructor from the MetaMapNodeType, and written first by SerializeTo as the
  /// integer of its Type.
  /// </summary>
  public MetaMapNodeTypeData TypeData;
  public Vector2 Location;
  public RaceTypeData Owner;
  /// <summary>
  /// GetEffectiveName places this as the first format argument for major dockable nodes, so it
  /// stays empty there until assigned.
  /// </summary>
  public string Name = string.Empty;
  public readonly List<Contract> Contracts = new List<Contract>();
  public NodeImageType OverrideImageType;
  public int OverrideImageWidth = -1;
  public string NodeID = "-1";
  public readonly List<Armada> DefenseArmadas = new List<Armada>();
  /// <summary>
  /// Sized to StockpileItemType.Length, so every enum value, None included, has a slot that
  /// SerializeTo writes.
  /// </summary>
  public readonly ZenmevelEnumIndexedArray_StockpileItemType<float> Stockpile
    = new ZenmevelEnumIndexedArray_StockpileItemType<float>( StockpileItemType.Length );
  /// <summary>
  /// Only the target node's PrimaryKeyID is serialized, or -1 when null, so the object reference
  /// itself is not written.
  /// </summary>
  public MetaMapNode Destination;
  public Vector2 DestinationOffset;
  public bool LastDestinationOffsetFromKeyBind;
  public bool LastDestinationOffsetFromMouse;
  /// <summary>
  /// Defaults to the None planet type's data rather than null, because SerializeTo reads
  /// PlanetTypeData.Type unconditionally.
  /// </summary>
  public PlanetTypeData PlanetTypeData = PlanetType.None.GetData();
  public bool IsPlayerOwned;
  public int UsableLandArea;
  public int UnusableLandArea;
  /// <summary>
  /// Held as a double but serialized as a float, so precision beyond float range is lost on a round
  /// trip through SerializeTo.
  /// </summary>
  public double CurrentAngleRadians= -1;
  /// <summary>
  /// Not initialized inline, because the constructor creates it with this node passed in, which a
  /// field initializer cannot do.
  /// </summary>
  public readonly ZenmevelEnumIndexedArray_ProfessionType<int> Population;
  /// <summary>
  /// Only the outer per-race array is created here; the constructor then fills each race's inner
  /// per-minority array.
  /// </summary>
  public readonly ZenmevelEnumIndexedArray_RaceType<ZenmevelEnumIndexedArray_MinorityPopulationType<int>>
    MinorityPopulation = new ZenmevelEnumIndexedArray_RaceType<ZenmevelEnumIndexedArray_MinorityPopulationType<int>>( RaceType.Length );

  public readonly ZenmevelEnumIndexedArray_RCIBarType<int> RCIValues 
    = new ZenmevelEnumIndexedArray_RCIBarType<int>( RCIBarType.Length );

  /// <summary>
  /// SerializeTo writes the HasPlayerInformant member, not this field directly.
  /// </summary>
  public bool _hasPlayerInformant;
  public bool HasBeenDestroyedByMetaMapAOE;
  public readonly List<NodeEvent> PastEvents = new List<NodeEvent>();
  public MetaMapNodeType OutpostTypeToConstruct;
  public bool WasUnderOverwhelmingAttackOnLastCheck;
  public RCIBarType TrendingRCIValue;
  public bool TrendingPositive;
  public int TrendRemainingMonths;
  public NodeEvent CurrentEvent;
  public DiseaseType CurrentDisease;
  public readonly List<DiseaseType> HasHadDiseases = new List<DiseaseType>();
  public Contract OutsourcedContract;
  public int OutsourcedContractRemainingTime;
  public bool IsDerelict;
  public int HasDoubledShipConstructionRateForXMonths;
  public int MonthsSinceDiseaseBegan;
  public bool DiseaseIsInRemission;
  /// <summary>
  /// One integer per NodeBuildingType, written in enum order by SerializeTo.
  /// </summary>
  public readonly ZenmevelEnumIndexedArray_NodeBuildingType<int> Buildings
    = new ZenmevelEnumIndexedArray_NodeBuildingType<int>( NodeBuildingType.Length );

  public readonly ZenmevelEnumIndexedArray_PlanetRawResourceType<int> ResourceGenerationPerMonth
    = new ZenmevelEnumIndexedArray_PlanetRawResourceType<int>( PlanetRawResourceType.Length );
  public readonly ZenmevelEnumIndexedArray_PlanetRawResourceType<int> ResourceStores
    = new ZenmevelEnumIndexedArray_PlanetRawResourceType<int>( PlanetRawResourceType.Length );
  public readonly ZenmevelEnumIndexedArray_PlanetRawResourceType<int> ColonizedMoonsForResources
    = new ZenmevelEnumIndexedArray_PlanetRawResourceType<int>( PlanetRawResourceType.Length );
  /// <summary>
  /// Stores planet IDs as plain integers, not node references, and is serialized as a count
  /// followed by each ID.
  /// </summary>
  public readonly List<int> TariffedPlanetIDs = new List<int>();
  public readonly ZenmevelEnumIndexedArray_ContractType<float> HiveQueenDealCostMultipliers
    = new ZenmevelEnumIndexedArray_ContractType<float>( ContractType.Length );
  public ThoraxianHiveQueenMood HiveQueenMood;
  public int HiveQueenLocalAssassinations;
  public int HiveQueenMonthsUntilNextMoodSwing;
  public int MonthsUntilNextHiveQueen;
  public int BirthRateDoubledForXMonths;
  public NodeBuildingType NormalConstructionProjectType;
  public float NormalConstructionProjectMonthsRemaining;
  public NodeBuildingType ExtraConstructionProjectType;
  public float ExtraConstructionProjectMonthsRemaining;
  public readonly ZenmevelEnumIndexedArray_PlanetaryBudgetCategory<PlanetaryBudgetPriority> BudgetPriorities
    = new ZenmevelEnumIndexedArray_PlanetaryBudgetCategory<PlanetaryBudgetPriority>( PlanetaryBudgetCategory.Length );

  public readonly ZenmevelEnumIndexedArray_PlanetaryBudgetCategory<float> BudgetPercentages
    = new ZenmevelEnumIndexedArray_PlanetaryBudgetCategory<float>( PlanetaryBudgetCategory.Length );

  public float ArmadaImprovementMonthsRemaining;
  public float ArmadaConstructionMonthsRemaining;
  public float ProgressTowardsNextUnitOfUsableLand;
  /// <summary>
  /// Like Spokespeltian and BoarineRegent, written as the alien's PrimaryKeyID or -1 when null.
  /// </summary>
  public Alien HiveQueen;
  public Alien Spokespeltian;
  public float PeltianVotingProxies;
  /// <summary>
  /// SerializeTo writes only each CEO's PrimaryKeyID, so the Alien objects themselves are not part
  /// of this node's data.
  /// </summary>
  public readonly List<Alien> AcutianCEOs = new List<Alien>();
  public int MonthsUntilNextRogueAsteroidOrThoraxianHunter;
  public float LastDX = 0f;
  public float LastDY = 0f;
  public Alien BoarineRegent;
  public readonly List<Alien> BurlustWarlords = new List<Alien>();
  public NodeBuildingType NormalAcutianIndustrialBuildingUnderConstruction;
  public float NormalAcutianIndustrialBuildingMonthsRemaining;
  public NodeBuildingType ExtraAcutianIndustrialBuildingUnderConstruction;
  public float ExtraAcutianIndustrialBuildingMonthsRemaining;
  public int InfluenceChangeFromAcutianBuildingsDestroyed;
  public int MonthsUntilNextAcutianIndustryQuorum;
  public int AllShipProductionShutDownForXMonths;
  public int ShipConstructionSpeedQuarteredForXMonths;
  public float RemainingCiviliansLeftToKillBeforePOW;
  public float SolarDateOfLastGroundInvasion;
  public NodeImageType SpecialImageType;
  public int SpaceJunkBuildup;
  /// <summary>
  /// The inner lists are created in the constructor for every RCIBarType, so SerializeTo can read
  /// each list's Count without a null check.
  /// </summary>
  public readonly ZenmevelEnumIndexedArray_RCIBarType<List<HistoricalDataPoint>> HistoricalRCIData
    = new ZenmevelEnumIndexedArray_RCIBarType<List<HistoricalDataPoint>>( RCIBarType.Length );

  public RaceType OriginalOwner;
  /// <summary>
  /// In SerializeTo this timer is written after ScheduledAutoResolveCombatWithNodeID and before the
  /// blocking flag, not in declaration order.
  /// </summary>
  public float ScheduledAutoResovleCombatTimer = 0;
  public bool ScheduledAutoResolveCombatBlockingMovement;
  public int ScheduledAutoResolveCombatWithNodeID = -1;
  public readonly List<MetagameModifier> Modifiers = new List<MetagameModifier>();
  public float SecondsUntilNextSkirmisherSpawn;
  public int ShouldBeRemovedWhenContractIDNoLongerPresent = -1;
  /// <summary>
  /// A per-race integer count, and the last block SerializeTo writes.
  /// </summary>
  public readonly ZenmevelEnumIndexedArray_RaceType<int> SpyProbesByRace = new ZenmevelEnumIndexedArray_RaceType<int>( RaceType.Length );

  #endregion

  #region NON-SAVED FIELDS
  /// <summary>
  /// Nothing from here to the end of the region is written by SerializeTo. Bounds is set by
  /// SetMetaMapBounds when a node is created through CreateNewWithExistingID.
  /// </summary>
  public ZenmevelRectangle Bounds;
  /// <summary>
  /// Scratch values with no meaning across calls, left out of the saved data.
  /// </summary>
  public int WorkingInt;
  public int WorkingDistance;
  public int WorkingDistance2;
  public int DuringMapgen_DistanceToHQ;
  public bool WorkingHasBeenChecked;
  /// <summary>
  /// Satellite decorations are not serialized, so they are not restored from the written data.
  /// </summary>
  public readonly List<NonSimNodeDecoration> SatelliteDecorations = new List<NonSimNodeDecoration>();
  public GameImage OverrideImage;
  public string DebugText = string.Empty;

  /// <summary>
  /// Private display state for this instance, not written by SerializeTo.
  /// </summary>
  private bool useHSV;
  private float nextHueShift = -1;
  private float accumulatedOnMovementSeconds;
  #endregion

  /// <summary>
  /// Private, so outside code gets nodes only through the two factory methods, which also register
  /// the node with the world.
  /// </summary>
  private MetaMapNode(int PrimaryKeyID, MetaMapNodeType Type) {
    this.PrimaryKeyID = PrimaryKeyID;
    this.TypeData = Type.GetData();
    this.Population = new ZenmevelEnumIndexedArray_ProfessionType<int>( ProfessionType.Length, this );
    // Starts at None and runs to Length minus one, so the None slot also gets an empty list.
    for ( RCIBarType type = RCIBarType.None; (int)type < (int)RCIBarType.Length; type++ ) {
      HistoricalRCIData[type] = new List<HistoricalDataPoint>();
    }
    // Fills every race, None included, so the null flags SerializeTo writes for MinorityPopulation
    // are true for nodes built here.
    for ( RaceType type = RaceType.None; (int) type < (int)RaceType.Length; type++ ) {
      MinorityPopulation[type] = new ZenmevelEnumIndexedArray_MinorityPopulationType<int>( MinorityPopulationType.Length );
    }

    // Runs last, after TypeData and all containers have been assigned.
    this.PreloadAllImages();
  }

  #region STATIC WORKING LISTS
  /// <summary>
  /// Static scratch containers shared by all MetaMapNode instances instead of being allocated per
  /// call; because they are shared, contents left by one use remain until cleared.
  /// </summary>
  private static float[] tempStatic_MaturationTargetByProfession = new float[(int)ProfessionType.Length];
  private static readonly List<ProfessionType> tempStatic_eligibleProfessions = new List<ProfessionType>();
  private static readonly List<MinorityPopulationType> tempStatic_eligibleMinorityTypes = new List<MinorityPopulationType>();
  private static readonly List<RaceType> tempStatic_eligibleRaces = new List<RaceType>();
  private static readonly List<NodeBuildingType> tempStatic_DestroyRandomBuilding = new List<NodeBuildingType>();
  private static readonly List<DiseaseType> tempStatic_GetEligibleDiseases = new List<DiseaseType>();
  private static readonly List<NodeBuildingType> eligibleBuildingTypes = new List<NodeBuildingType>();
  private static readonly List<TechType> eligibleTechTypes = new List<TechType>();
  private static readonly List<NodeBuildingType> tempStatic_GetAcutianIndustryBuildingToBuild = new List<NodeBuildingType>();
  private static readonly List<PlanetRawResourceType> tempList_DoColonizeMoon = new List<PlanetRawResourceType>();
  private static readonly ZenmevelRandomDrawBag<ThoraxianHiveQueenMood> tempStatic_DoHiveQueenMoodSwingLogic
    = ZenmevelRandomDrawBag<ThoraxianHiveQueenMood>.Create();
  private static readonly ZenmevelRandomDrawBag<AcutianIndustryType> tempStatic_DoAcutianTakeoverLogic_Industries
    = new ZenmevelRandomDrawBag<AcutianIndustryType>();
  private static readonly ZenmevelRandomDrawBag<NodeBuildingType> tempStatic_DoAcutianTakeoverLogic_Buildings
    = new ZenmevelRandomDrawBag<NodeBuildingType>();
  /// <summary>
  /// Public, unlike the other scratch lists here.
  /// </summary>
  public static readonly List<AcutianIndustryType> tempStatic_DoAcutianIndustryQuorum = new List<AcutianIndustryType>();
  #endregion

  #region GetEffectiveName
  /// <summary>
  /// For a major dockable node, the homeworld text is chosen when OriginalOwner equals Owner.Type,
  /// and the conquest text otherwise. Both formats get Name as argument 0 and Owner.Name as
  /// argument 1. For any other node, TypeData.Name itself is the format string, with only
  /// Owner.Name as argument 0. Owner must be set before this is called.
  /// </summary>
  public string GetEffectiveName() {
    if ( this.TypeData.IsMajorDockableNode ) {
      if (this.OriginalOwner == this.Owner.Type) {
        return string.Format(Language.Current.GetValue("PlanetTooltip_Homeworld"), Name, Owner.Name);
      }
      return string.Format(Language.Current.GetValue("PlanetTooltip_Conquest"), Name, Owner.Name);
    }
    return string.Format(this.TypeData.Name, Owner.Name);
  }
  #endregion

  #region CreateNewOnServerOnly
  /// <summary>
  /// Throws when running as a multiplayer client. Otherwise it draws a fresh ID from World.Instance
  /// and hands the rest of the work to CreateNewWithExistingID.
  /// </summary>
  public static MetaMapNode CreateNewOnServerOnly( MetaMapNodeType Type, Vector2 Location,
    RaceTypeData Owner ) {
    if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
      throw new Exception( "CreateNewOnServerOnly called on client!" );

    MetaMapNode Node = CreateNewWithExistingID( World.Instance.GetNextMetaMapNodePrimaryKeyID(),
      Type, Location, Owner );
    return Node;
  }
  #endregion

  #region CreateNewWithExistingID
  /// <summary>
  /// Takes the ID from the caller instead of drawing a new one. Location and Owner are assigned
  /// before SetMetaMapBounds runs.
  /// </summary>
  public static MetaMapNode CreateNewWithExistingID( int PrimaryKeyID, MetaMapNodeType Type,
    Vector2 Location, RaceTypeData Owner ) {
    MetaMapNode Node = new MetaMapNode( PrimaryKeyID, Type );

    Node.Location = Location;
    Node.Owner = Owner;
    Node.SetMetaMapBounds();

    // Added to the global list with no check for an existing node with the same PrimaryKeyID, so
    // the caller is responsible for uniqueness.
    World.Instance.AllMetaMapNodes.Add( Node );
    return Node;
  }
  #endregion

  #region SerializeTo
  /// <summary>
  /// IsForSendingOverNetwork is only passed on to nested SerializeTo calls; this method writes the
  /// same items either way. Because the buffer is sequential, a reader must consume items in
  /// exactly this order and with the same types.
  /// </summary>
  public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork ) {
    // Fixed-order scalar header. Enums are written as int, CurrentAngleRadians as float, and node
    // or alien links as PrimaryKeyID or -1. Reordering or inserting anything here shifts every
    // later item.
    Buffer.AddItem( (int)this.TypeData.Type )
      .AddItem( this.PrimaryKeyID )
      .AddItem( this.Name )
      .AddItem( this.Location.x )
      .AddItem( this.Location.y )
      .AddItem( (int)this.Owner.Type )
      .AddItem( (int)this.OverrideImageType )
      .AddItem( this.OverrideImageWidth )
      .AddItem( this.NodeID )
      .AddItem( this.Destination == null ? -1 : this.Destination.PrimaryKeyID )
      .AddItem( this.DestinationOffset.x ).AddItem( this.DestinationOffset.y )
      .AddItem( this.LastDestinationOffsetFromKeyBind )
      .AddItem( this.LastDestinationOffsetFromMouse )
      .AddItem( (int)this.PlanetTypeData.Type ).AddItem( this.IsPlayerOwned )
      .AddItem( this.UsableLandArea ).AddItem( this.UnusableLandArea )
      .AddItem(this.HasPlayerInformant)
      .AddItem(this.HasBeenDestroyedByMetaMapAOE)
      .AddItem( (int)this.OutpostTypeToConstruct )
      .AddItem( this.WasUnderOverwhelmingAttackOnLastCheck )
      .AddItem( (float)this.CurrentAngleRadians )
      .AddItem( (int)this.TrendingRCIValue ).AddItem( this.TrendingPositive )
      .AddItem( this.TrendRemainingMonths )
      .AddItem( (int)this.CurrentDisease ).AddItem( this.OutsourcedContractRemainingTime )
      .AddItem( this.IsDerelict )
      .AddItem( this.HasDoubledShipConstructionRateForXMonths )
      .AddItem( this.MonthsSinceDiseaseBegan ).AddItem( this.DiseaseIsInRemission )
      .AddItem( (int)this.HiveQueenMood ).AddItem( this.HiveQueenLocalAssassinations )
      .AddItem( this.HiveQueenMonthsUntilNextMoodSwing ).AddItem( this.MonthsUntilNextHiveQueen )
      .AddItem( this.BirthRateDoubledForXMonths )
      .AddItem( (int)NormalConstructionProjectType )
      .AddItem( NormalConstructionProjectMonthsRemaining )
      .AddItem( (int)ExtraConstructionProjectType )
      .AddItem( ExtraConstructionProjectMonthsRemaining )
      .AddItem( ArmadaImprovementMonthsRemaining ).AddItem( ArmadaConstructionMonthsRemaining )
      .AddItem( this.ProgressTowardsNextUnitOfUsableLand )
      .AddItem( this.HiveQueen == null ? -1 : this.HiveQueen.PrimaryKeyID )
      .AddItem( this.Spokespeltian == null ? - 1 : this.Spokespeltian.PrimaryKeyID )
      .AddItem( this.PeltianVotingProxies )
      .AddItem( this.MonthsUntilNextRogueAsteroidOrThoraxianHunter )
      .AddItem( this.LastDX )
      .AddItem( this.LastDY )
      .AddItem( this.BoarineRegent == null ? - 1 : this.BoarineRegent.PrimaryKeyID )
      .AddItem( (int)this.NormalAcutianIndustrialBuildingUnderConstruction )
      .AddItem( this.NormalAcutianIndustrialBuildingMonthsRemaining )
      .AddItem( (int)this.ExtraAcutianIndustrialBuildingUnderConstruction )
      .AddItem( this.ExtraAcutianIndustrialBuildingMonthsRemaining )
      .AddItem( this.InfluenceChangeFromAcutianBuildingsDestroyed )
      .AddItem( this.MonthsUntilNextAcutianIndustryQuorum )
      .AddItem( this.AllShipProductionShutDownForXMonths )
      .AddItem( this.ShipConstructionSpeedQuarteredForXMonths )
      .AddItem( this.RemainingCiviliansLeftToKillBeforePOW )
      .AddItem( this.SolarDateOfLastGroundInvasion )
      .AddItem( (int)this.SpecialImageType )
      .AddItem( this.SpaceJunkBuildup )
      .AddItem( (int)this.OriginalOwner )
      .AddItem( this.ScheduledAutoResolveCombatWithNodeID )
      .AddItem( this.ScheduledAutoResovleCombatTimer )
      .AddItem( this.ScheduledAutoResolveCombatBlockingMovement )
      .AddItem( this.SecondsUntilNextSkirmisherSpawn )
      .AddItem( this.ShouldBeRemovedWhenContractIDNoLongerPresent )
      ;
    // Count-prefixed list; each contract writes its own data through its SerializeTo.
    Buffer.AddItem( Contracts.Count );
    for ( int i = 0; i < Contracts.Count; i++ ) {
      Contract Contract = Contracts[i];
      Contract.SerializeTo( Buffer, IsForSendingOverNetwork );
    }
    Buffer.AddItem( DefenseArmadas.Count );
    for ( int i = 0; i < DefenseArmadas.Count; i++ ) {
      Armada Armada = DefenseArmadas[i];
      Armada.SerializeTo( Buffer, IsForSendingOverNetwork );
    }
    // Enum-indexed arrays are written as the enum Length and then one value per slot from None
    // upward. For example, an enum with Length 4 writes 4 followed by four values.
    Buffer.AddItem( (int)ProfessionType.Length );
    for ( ProfessionType type = ProfessionType.None;
      (int)type <(int) ProfessionType.Length; type++ ) {
      Buffer.AddItem( Population[type] );
    }
    Buffer.AddItem( (int)StockpileItemType.Length );
    for ( StockpileItemType type = StockpileItemType.None;
      (int)type <(int) StockpileItemType.Length; type++ ) {
      Buffer.AddItem( Stockpile[type] );
    }
    Buffer.AddItem( (int)RaceType.Length );
    for (RaceType type = RaceType.None;
      (int) type < (int) RaceType.Length; type++) {
      // A presence flag per race comes before that race's inner values. The inner block carries
      // its own MinorityPopulationType.Length prefix.
      Buffer.AddItem(MinorityPopulation[type] != null);
      if (MinorityPopulation[type] != null) {
        Buffer.AddItem((int) MinorityPopulationType.Length);
        for (MinorityPopulationType minorityType = MinorityPopulationType.None;
          (int) minorityType < (int) MinorityPopulationType.Length; minorityType++) {
          Buffer.AddItem(MinorityPopulation[type][minorityType]);
        }
      }
    }
    Buffer.AddItem( (int)RCIBarType.Length );
    for ( RCIBarType type = RCIBarType.None;
      (int)type <(int) RCIBarType.Length; type++ ) {
      Buffer.AddItem( RCIValues[type] );
    }
    // A presence flag comes first; the event's data follows only when it is non-null.
    Buffer.AddItem( this.CurrentEvent != null );
    if ( CurrentEvent != null ) {
      CurrentEvent.SerializeTo( Buffer, IsForSendingOverNetwork );
    }
    Buffer.AddItem( PastEvents.Count );
    for ( int i = 0; i < PastEvents.Count; i++ ) {
      NodeEvent Event = PastEvents[i];
      Event.SerializeTo( Buffer, IsForSendingOverNetwork );
    }
    // Diseases are written as their integer enum values after the count.
    Buffer.AddItem( HasHadDiseases.Count );
    for (int i = 0; i < HasHadDiseases.Count; i++) {
      Buffer.AddItem((int)HasHadDiseases[i]);
    }
    // Same presence-flag pattern as CurrentEvent; OutsourcedContractRemainingTime was already
    // written in the scalar header.
    Buffer.AddItem( this.OutsourcedContract != null );
    if ( this.OutsourcedContract != null ) {
      this.OutsourcedContract.SerializeTo( Buffer, IsForSendingOverNetwork );
    }
    Buffer.AddItem( (int)NodeBuildingType.Length );
    for ( NodeBuildingType type = NodeBuildingType.None;
      (int)type <(int) NodeBuildingType.Length; type++ ) {
      Buffer.AddItem( Buildings[type] );
    }
    // The three resource arrays are written as stores, then generation per month, then colonized
    // moons. This differs from the order in which the fields are declared.
    Buffer.AddItem( (int)PlanetRawResourceType.Length );
    for ( PlanetRawResourceType type = PlanetRawResourceType.None;
      (int)type <(int) PlanetRawResourceType.Length; type++ ) {
      Buffer.AddItem( ResourceStores[type] );
    }
    Buffer.AddItem( (int)PlanetRawResourceType.Length );
    for ( PlanetRawResourceType type = PlanetRawResourceType.None;
      (int)type <(int) PlanetRawResourceType.Length; type++ ) {
      Buffer.AddItem( ResourceGenerationPerMonth[type] );
    }
    Buffer.AddItem( (int)PlanetRawResourceType.Length );
    for ( PlanetRawResourceType type = PlanetRawResourceType.None;
      (int)type <(int) PlanetRawResourceType.Length; type++ ) {
      Buffer.AddItem( ColonizedMoonsForResources[type] );
    }
    Buffer.AddItem( TariffedPlanetIDs.Count );
    for ( int i = 0; i < TariffedPlanetIDs.Count; i++ ) {
      int ID = TariffedPlanetIDs[i];
      Buffer.AddItem( ID );
    }
    Buffer.AddItem( (int)ContractType.Length );
    for ( ContractType type = ContractType.None; (int)type <(int) ContractType.Length;
      type++ ) {
      Buffer.AddItem( HiveQueenDealCostMultipliers[type] );
    }
    // Compares the enums directly instead of casting to int as the other loops do; the range
    // covered is the same.
    Buffer.AddItem( (int)PlanetaryBudgetCategory.Length );
    for ( PlanetaryBudgetCategory type = PlanetaryBudgetCategory.None;
      type < PlanetaryBudgetCategory.Length; type++ ) {
      // Priorities are written as their integer enum values.
      Buffer.AddItem( (int)BudgetPriorities[type] );
    }
    Buffer.AddItem( (int)PlanetaryBudgetCategory.Length );
    for ( PlanetaryBudgetCategory type = PlanetaryBudgetCategory.None;
      type < PlanetaryBudgetCategory.Length; type++ ) {
      Buffer.AddItem( BudgetPercentages[type] );
    }
    // Both alien lists are written as a count followed by each alien's PrimaryKeyID.
    Buffer.AddItem( AcutianCEOs.Count );
    for ( int i = 0; i < AcutianCEOs.Count; i++ ) {
      Alien Alien = AcutianCEOs[i];
      Buffer.AddItem( Alien.PrimaryKeyID );
    }
    Buffer.AddItem( BurlustWarlords.Count );
    for ( int i = 0; i < BurlustWarlords.Count; i++ ) {
      Alien Alien = BurlustWarlords[i];
      Buffer.AddItem( Alien.PrimaryKeyID );
    }
    // Nested layout: the RCIBarType length, then for each bar a point count followed by that many
    // points written by each point's own SerializeTo.
    Buffer.AddItem( (int)RCIBarType.Length );
    for ( RCIBarType type = RCIBarType.None;
      (int)type <(int) RCIBarType.Length; type++ ) {
      Buffer.AddItem( HistoricalRCIData[type].Count );
      for ( int i = 0; i < HistoricalRCIData[type].Count; i++ ) {
        HistoricalDataPoint Point = HistoricalRCIData[type][i];
        Point.SerializeTo( Buffer, IsForSendingOverNetwork );
      }
    }
    // Count-prefixed; each modifier writes itself.
    Buffer.AddItem( Modifiers.Count );
    for (int i = 0; i < Modifiers.Count; i++) {
      MetagameModifier Modifier = Modifiers[i];
      Modifier.SerializeTo( Buffer, IsForSendingOverNetwork );
    }
    // Same length-prefixed layout as the other enum-indexed arrays.
    Buffer.AddItem((int) RaceType.Length);
    for (RaceType type = RaceType.None; type < RaceType.Length; type++) {
      Buffer.AddItem(SpyProbesByRace[type]);
    }
  }
  #endregion
}
