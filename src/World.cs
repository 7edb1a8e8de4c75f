/*
 * Holds the whole campaign state in the static Instance, which ClearAllState replaces with a new
 * World rather than emptying lists. Most queries are linear scans over AllMetaMapNodes, Races,
 * AllAliensEver or AllPlayerAccounts. They return the first match or null, or build a candidate
 * list and pick one uniformly with Configuration.PermanentRandom or a supplied MersenneTwister.
 * The primary-key counters issue ids by pre-increment; after loading,
 * PerformPostWorldDeserializationDataPatchup lifts the node counter to the highest loaded node id.
 * Metadata is written and read field by field in one fixed order, and broadcasts never leave a
 * multiplayer client.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The campaign state of the space-strategy game: nodes, races, pirates, trade routes, the player's
/// fleet and holdings, the current combat, politics, the bleat/notification/narrative queues, the
/// primary-key counters and the player accounts. Also the game clock and the session opt-out store
/// that the windows use.
/// </summary>
public class World {
    /// <summary>
    /// Reassigned by ClearAllState. Code that cached the old reference keeps seeing the old
    /// campaign.
    /// </summary>
    public static World Instance = new World();
    public static bool DoProfiling = false;
    public static readonly ZenmevelProfilingStopwatchSet ProfilingStopwatchSet = ZenmevelProfilingStopwatchSet.Create();

    #region state
    public string UniqueGameIdentifier = string.Empty;
    public bool IsMultiplayer;
    public bool IsIronman;
    public bool IsCombatPractice;
    public bool IsBalanceExport;
    public BalanceExport CurrentBalanceExport;
    public CampaignConclusionType ConclusionType = CampaignConclusionType.NotConcluded;
    public CombatDifficultyType CombatDifficulty = CombatDifficultyType.Normal;
    public StrategicDifficultyType StrategicDifficulty = StrategicDifficultyType.Normal;
    /// <summary>
    /// Looked up from the enum on every access, so changing CombatDifficulty or StrategicDifficulty
    /// takes effect at once.
    /// </summary>
    public CombatDifficultyTypeData DifficultyCombat { get { return CombatDifficulty.GetData(); } }
    public StrategicDifficultyTypeData DifficultyStrategic { get { return StrategicDifficulty.GetData(); } }
    public readonly List<ConductType> EnabledConducts = new List<ConductType>();
    /// <summary>
    /// Derived from EnabledConducts, so there is no separate flag to keep in sync.
    /// </summary>
    public bool GhostMode { get { return EnabledConducts.Contains( ConductType.GhostMode ); } }

    /// <summary>
    /// Seeded from the tick count with the sign bit masked off, keeping the seed non-negative.
    /// Combat rolls therefore differ from one process start to the next.
    /// </summary>
    public readonly MersenneTwister CombatRandom = new MersenneTwister( Environment.TickCount & 0x7FFFFFFF );
    public CombatEncounter CurrentCombat;
    public float SimulationSpeedRequestedByPlayer = 1f;
    public double CurrentPlayerFlagshipSpeedMultiplierSimBreaking = 1d;
    public int GravityModifier = 1;
    public OverlayType CurrentOverlay = OverlayType.None;

    /// <summary>Campaign time in solar months; one month passes every SecondsPerSolarMonth seconds of simulation.</summary>
    public float SolarMonths;
    /// <summary>
    /// Seconds accumulated toward the next month. It is serialized next to SolarMonths so a loaded
    /// game resumes part way through a month.
    /// </summary>
    public float SecondsProgressTowardNextMonth;
    /// <summary>
    /// Used to convert seconds into months, as in GetDidEventOccurRecently: 60 seconds is 3 months.
    /// </summary>
    public const float SecondsPerSolarMonth = 20f;
    public float GameSecondsElapsed;
    public float RealSecondsElapsed;
    /// <summary>
    /// The cast truncates, so 59.9 real seconds reports 59.
    /// </summary>
    public int CampaignRealSecondsPlayed { get { return (int)RealSecondsElapsed; } }

    public readonly List<MetaMapNode> AllMetaMapNodes = new List<MetaMapNode>();
    public readonly List<RaceState> Races = new List<RaceState>();
    public readonly List<TradeRoute> TradeRoutes = new List<TradeRoute>();
    public readonly List<PirateBaseData> PirateBases = new List<PirateBaseData>();
    public readonly List<ZenmevelPoint> PotentialPirateSpawnPoints = new List<ZenmevelPoint>();
    public readonly List<PlanetRawResourceType> ResourcesPresentAtAll = new List<PlanetRawResourceType>();
    public readonly List<Vector2> AsteroidBeltPoints = new List<Vector2>();
    public readonly List<Vector2> IceBeltPoints = new List<Vector2>();
    /// <summary>
    /// GetIsNearAny compares squared distances against 400 * 400 = 160000, which avoids a square
    /// root per point.
    /// </summary>
    public const float BeltPointRadius = 400f;
    public readonly List<Mission> Missions = new List<Mission>();
    public bool HasFederationFormed;
    public bool PirateEmpireExists;

    public RaceType PlayerRace = RaceType.None;
    public PlayerShipMetaGameData HomeFleet;
    public readonly List<TechType> PlayerTechs = new List<TechType>();
    /// <summary>
    /// Indexed by ShipType. A null slot means the player has no design of that type, which
    /// GetDoesPlayerHaveDesignAtLeastAsGoodAs treats as not good enough.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_ShipType<ShipDesign> PlayerDesigns = new ZenmevelEnumIndexedArray_ShipType<ShipDesign>( ShipType.Length );
    public readonly List<ShipType> OtherPlayerShips = new List<ShipType>();
    public readonly List<ShipSystemType> PlayerUnlockedSpecialAbilities = new List<ShipSystemType>();
    public readonly ZenmevelEnumIndexedArray_PlanetRawResourceType<int> PlayerResourceCargo = new ZenmevelEnumIndexedArray_PlanetRawResourceType<int>( PlanetRawResourceType.Length );
    public readonly ZenmevelEnumIndexedArray_EvidenceType<int> PlayerEvidenceItems = new ZenmevelEnumIndexedArray_EvidenceType<int>( EvidenceType.Length );
    public readonly ZenmevelEnumIndexedArray_BribeType<int> PlayerBribeItems = new ZenmevelEnumIndexedArray_BribeType<int>( BribeType.Length );
    public readonly List<RaceType> RacesPlayerHasMadeOfficialContactWith = new List<RaceType>();
    public int BargainingPower;
    public Contract PlayerMustFight_Contract;
    public MetaMapNode PlayerMustFight_Node;
    public bool PlayerIsInDispatch;
    public int RemainingMonthsToSuperFastForwardAfterContract;

    public readonly List<Alien> AllAliensEver = new List<Alien>();
    public readonly List<Alien> EvuckCouncilMembers = new List<Alien>();
    /// <summary>
    /// RepopulateEvuckCouncilMembers refills the council up to this count after dropping dead
    /// members.
    /// </summary>
    public const int EvuckCouncilSize = 7;
    public MetaMapNode EvuckHomeworld;
    public int NumberOfEvuckCouncilDeaths;
    public int NumberOfEvuckCouncilAssassinations;
    /// <summary>
    /// Seat count per party, indexed by party. Parties with 0 seats are left out of
    /// GetAndorPartiesSortedBySize and so can never rule.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_AndorPartyType<int> AndorParliament = new ZenmevelEnumIndexedArray_AndorPartyType<int>( AndorPartyType.Length );
    public readonly List<Alien> AndorPartySpeakers = new List<Alien>();
    public AndorPartyType AndorRulingParty = AndorPartyType.None;
    public Alien SkylaxianSpeakerForTheSenate;
    public int HiveQueenGlobalAssassinations;
    public int NumberOfAssassinatedBoarineRegents;
    public int DeadBurlustWarlordsFactor;
    public readonly List<int> EventSlotCooldowns = new List<int>();

    /// <summary>
    /// Only AddNewBleat appends here, and it ignores null.
    /// </summary>
    public readonly List<IBleat> AllBleatsEver = new List<IBleat>();
    public readonly List<Notification> QueuedNotifications = new List<Notification>();
    public readonly List<NarrativePage> QueuedNarrativePages = new List<NarrativePage>();
    public readonly List<string> AllPossibleShipBaseNames = new List<string>();
    public readonly List<string> AllShipNamesEverChosen = new List<string>();

    public readonly List<PlayerAccount> AllPlayerAccounts = new List<PlayerAccount>();
    /// <summary>
    /// Each counter holds the last id issued; the Get*PrimaryKeyID methods pre-increment it. A
    /// counter at 0 means nothing has been issued yet, so the first id is 1.
    /// </summary>
    public int GlobalLastPlayerPrimaryKeyID;
    public int GlobalLastMetaMapNodePrimaryKeyID;
    public int GlobalLastContractPrimaryKeyID;
    public int GlobalLastShipPrimaryKeyID;
    public int GlobalLastAlienPrimaryKeyID;

    /// <summary>Opt-outs ticked this session only; the saved ones are GameSettings.OptOutStatuses.</summary>
    public readonly bool[] ThisSessionOptOutStatuses = new bool[(int)OptOutType.Length];
    #endregion

    #region clock
    /// <summary>
    /// Seconds since the last frame. With ScaledBySimulationSpeed the player's chosen simulation
    /// speed (0 when paused) applies; without it, it is real frame time (windows, fades, text).
    /// </summary>
    public float GetGameDeltaTime( bool ScaledBySimulationSpeed ) {
        // Unity's unscaled time since the previous frame.
        float delta = Time.deltaTime;
        if ( delta > 0.25f ) delta = 0.25f; //a long hitch is not allowed to jump animations
        // The 0.25 cap applies before scaling. For example, a 0.016 second frame at speed 3 gives
        // 0.048, and any frame at speed 0 gives 0.
        return ScaledBySimulationSpeed ? delta * SimulationSpeedRequestedByPlayer : delta;
    }
    public float GetGameDeltaTime() {
        // The parameterless overload always returns real, unscaled frame time.
        return GetGameDeltaTime( false );
    }
    public int GetGameSecond() {
        // Truncated, so it moves only once per whole simulated second.
        return (int)GameSecondsElapsed;
    }
    #endregion

    #region opt-outs
    public bool GetOptOut( OptOutType Type ) {
        // None is never treated as opted out.
        if ( Type == OptOutType.None ) return false;
        // The session flag wins first. Saved settings are consulted only when GameSettings exists;
        // without them the answer is false.
        if ( ThisSessionOptOutStatuses[(int)Type] ) return true;
        return Game.Instance.GameSettings != null && Game.Instance.GameSettings.OptOutStatuses[(int)Type];
    }
    #endregion

    #region queues
    public void QueueNarrativePage( NarrativePage Page ) {
        // Null pages are ignored, and during a balance export no pages or notifications are
        // queued.
        if ( Page == null || IsBalanceExport ) return;
        // A page whose opt-out the player has ticked, in this session or in saved settings, is
        // dropped rather than queued.
        if ( Page.OptOutType != OptOutType.None && GetOptOut( Page.OptOutType ) ) return;
        QueuedNarrativePages.Add( Page );
    }
    public void QueueNotification( Notification Item ) {
        if ( Item == null || IsBalanceExport ) return;
        QueuedNotifications.Add( Item );
    }
    public void AddNewBleat( IBleat Bleat ) {
        // Unlike the two queues above, bleats are kept even during a balance export.
        if ( Bleat == null ) return;
        AllBleatsEver.Add( Bleat );
    }
    #endregion

    #region primary keys
    /// <summary>
    /// Pre-increment stores and returns the same value: a counter at 41 returns 42 and then holds
    /// 42.
    /// </summary>
    public int GetNextPlayerPrimaryKeyID() { return ++GlobalLastPlayerPrimaryKeyID; }
    public int GetNextMetaMapNodePrimaryKeyID() { return ++GlobalLastMetaMapNodePrimaryKeyID; }
    public int GetNextContractPrimaryKeyID() { return ++GlobalLastContractPrimaryKeyID; }
    public int GetNextShipPrimaryKeyID() { return ++GlobalLastShipPrimaryKeyID; }
    public int GetNextAlienPrimaryKeyID() { return ++GlobalLastAlienPrimaryKeyID; }
    #endregion

    #region node queries
    public void DoForNodesMeeting( MetaMapNode.EvaluatorDelegate Evaluator, MetaMapNode.ProcessorDelegate Processor ) {
        for ( int i = 0; i < AllMetaMapNodes.Count; i++ ) {
            MetaMapNode node = AllMetaMapNodes[i];
            // A null Evaluator processes every node. Processor itself must not be null.
            if ( Evaluator == null || Evaluator( node ) ) Processor( node );
        }
    }
    public void DoForPlanets( MetaMapNode.ProcessorDelegate Processor ) {
        // A planet is a node with PlanetTypeData whose Type is not None.
        DoForNodesMeeting( GetIsPlanet, Processor );
    }
    public void DoForPlanetsAndOutposts( MetaMapNode.ProcessorDelegate Processor ) {
        // The OR means a node that is both a planet and an outpost is processed only once.
        DoForNodesMeeting( delegate( MetaMapNode Node ) { return GetIsPlanet( Node ) || Node.TypeData.IsOutpost; }, Processor );
    }
    private static bool GetIsPlanet( MetaMapNode Node ) {
        return Node.PlanetTypeData != null && Node.PlanetTypeData.Type != PlanetType.None;
    }
    public List<MetaMapNode> GetNodesMeeting( MetaMapNode.EvaluatorDelegate Evaluator ) {
        List<MetaMapNode> result = new List<MetaMapNode>();
        // Results keep the order of AllMetaMapNodes.
        DoForNodesMeeting( Evaluator, result.Add );
        return result;
    }
    public int GetCountOfNodesThatMeet( MetaMapNode.EvaluatorDelegate Evaluator ) {
        int count = 0;
        // The count is captured by the closure and incremented once per matching node.
        DoForNodesMeeting( Evaluator, delegate( MetaMapNode Node ) { count++; } );
        return count;
    }
    /// <summary>
    /// Unlike DoForNodesMeeting, a null Evaluator is not allowed here. The scan stops at the first
    /// match.
    /// </summary>
    public bool GetDoesAnyNodeMeet( MetaMapNode.EvaluatorDelegate Evaluator ) {
        for ( int i = 0; i < AllMetaMapNodes.Count; i++ )
            if ( Evaluator( AllMetaMapNodes[i] ) ) return true;
        return false;
    }
    public MetaMapNode GetRandomNodeThatMeets( MetaMapNode.EvaluatorDelegate Evaluator ) {
        List<MetaMapNode> nodes = GetNodesMeeting( Evaluator );
        if ( nodes.Count == 0 ) return null;
        // Picks uniformly, since Next's upper bound is exclusive. Returns null when nothing
        // matches.
        return nodes[Configuration.PermanentRandom.Next( 0, nodes.Count )];
    }
    public MetaMapNode FindMetaMapNodeByID( int PrimaryKeyID ) {
        for ( int i = 0; i < AllMetaMapNodes.Count; i++ )
            if ( AllMetaMapNodes[i].PrimaryKeyID == PrimaryKeyID ) return AllMetaMapNodes[i];
        return null;
    }
    public Contract FindContractByID( int PrimaryKeyID ) {
        // Searches every node's contracts first, then the must-fight contract, which may not sit
        // on any node.
        for ( int i = 0; i < AllMetaMapNodes.Count; i++ ) {
            List<Contract> contracts = AllMetaMapNodes[i].Contracts;
            for ( int j = 0; j < contracts.Count; j++ )
                if ( contracts[j].PrimaryKeyID == PrimaryKeyID ) return contracts[j];
        }
        if ( PlayerMustFight_Contract != null && PlayerMustFight_Contract.PrimaryKeyID == PrimaryKeyID ) return PlayerMustFight_Contract;
        return null;
    }
    public Alien FindAlienByID( int PrimaryKeyID ) {
        // Negative ids return null without scanning.
        if ( PrimaryKeyID < 0 ) return null;
        for ( int i = 0; i < AllAliensEver.Count; i++ )
            if ( AllAliensEver[i].PrimaryKeyID == PrimaryKeyID ) return AllAliensEver[i];
        return null;
    }
    /// <summary>The node that stands for the player's fleet on the solar map.</summary>
    public MetaMapNode GetHomeFleet() {
        // Returns the first node of type HomeFleet.
        for ( int i = 0; i < AllMetaMapNodes.Count; i++ )
            if ( AllMetaMapNodes[i].TypeData.Type == MetaMapNodeType.HomeFleet ) return AllMetaMapNodes[i];
        return null;
    }
    /// <summary>
    /// The dockable node the home fleet touches, or null. With AllowMarketsToo, market-type nodes
    /// (the black market) count; with AllowHostile, nodes of races hostile to the player count.
    /// </summary>
    public MetaMapNode GetHomeFleetDockedNode( bool AllowMarketsToo, bool AllowHostile ) {
        MetaMapNode fleet = GetHomeFleet();
        if ( fleet == null ) return null;
        MetaMapNode best = null;
        float bestDistance = float.MaxValue;
        for ( int i = 0; i < AllMetaMapNodes.Count; i++ ) {
            MetaMapNode node = AllMetaMapNodes[i];
            // Skips the fleet itself and any node that cannot be docked at.
            if ( node == fleet || !node.TypeData.IsDockableNode ) continue;
            if ( node.TypeData.IsMarketDockable && !AllowMarketsToo ) continue;
            // The hostility filter applies only to owned nodes whose race is in an alliance
            // flagged hostile to the player. Unowned nodes and unallied races always pass.
            if ( !AllowHostile && node.Owner.Type != RaceType.None && node.Owner.State.CurrentAlliance != AllianceType.None && node.Owner.State.CurrentAlliance.GetData().IsHostileToPlayer ) continue;
            float distance = ( node.Location - fleet.Location ).magnitude;
            // Docking requires the two circles to touch. With radii 50 and 20, centres 65 apart
            // dock, but 75 apart do not.
            if ( distance > node.GetEffectiveRadius() + fleet.GetEffectiveRadius() ) continue;
            // Among all touching nodes the nearest centre wins. The strict < keeps the earlier
            // node on a tie.
            if ( distance < bestDistance ) {
                bestDistance = distance;
                best = node;
            }
        }
        return best;
    }
    public MetaMapNode GetBlackMarket() {
        for ( int i = 0; i < AllMetaMapNodes.Count; i++ )
            if ( AllMetaMapNodes[i].TypeData.Type == MetaMapNodeType.BlackMarket ) return AllMetaMapNodes[i];
        return null;
    }
    public bool GetIsInNonSimulationCombat() {
        // Balance exports run combats without a screen, so they never count as being in combat.
        return CurrentCombat != null && !IsBalanceExport;
    }
    public bool GetIsLoaded() {
        // Either nodes or races being present counts as loaded. CheckForStartOrStopServerListening
        // depends on this.
        return AllMetaMapNodes.Count > 0 || Races.Count > 0;
    }
    public bool GetBuildingExistsOrIsUnderConstructionAnywhere( NodeBuildingType Type, bool CountUnderConstruction ) {
        for ( int i = 0; i < AllMetaMapNodes.Count; i++ ) {
            MetaMapNode node = AllMetaMapNodes[i];
            if ( node.Buildings[Type] > 0 ) return true;
            // Finished buildings always count. CountUnderConstruction adds both the normal and the
            // extra construction slot.
            if ( CountUnderConstruction && ( node.NormalConstructionProjectType == Type || node.ExtraConstructionProjectType == Type ) ) return true;
        }
        return false;
    }
    public bool GetDoesPlayerHaveOutsourceableOutpostOfType( MetaMapNodeType Type ) {
        for ( int i = 0; i < AllMetaMapNodes.Count; i++ ) {
            MetaMapNode node = AllMetaMapNodes[i];
            // The node must be player owned, of exactly this type, and have no contract
            // outsourcing it already.
            if ( node.IsPlayerOwned && node.TypeData.Type == Type && node.OutsourcedContract == null ) return true;
        }
        return false;
    }
    public bool GetDidEventOccurRecently( NodeEventType Type, int WithinGameSeconds ) {
        // The cutoff is in months. For example, SolarMonths 50 with WithinGameSeconds 100 gives
        // 100 / 20 = 5, so the cutoff is 45. Dividing by the float constant keeps the fraction.
        float cutoff = SolarMonths - WithinGameSeconds / SecondsPerSolarMonth;
        for ( int i = 0; i < AllMetaMapNodes.Count; i++ ) {
            MetaMapNode node = AllMetaMapNodes[i];
            // A current event of the type counts however long ago it started. Past events count
            // when they ended at or after the cutoff.
            if ( node.CurrentEvent != null && node.CurrentEvent.Type == Type ) return true;
            for ( int j = 0; j < node.PastEvents.Count; j++ )
                if ( node.PastEvents[j].Type == Type && node.PastEvents[j].EndingDate >= cutoff ) return true;
        }
        return false;
    }
    public bool GetIsPointInAsteroidBelt( Vector2 Point ) { return GetIsNearAny( AsteroidBeltPoints, Point ); }
    public bool GetIsPointInIceBelt( Vector2 Point ) { return GetIsNearAny( IceBeltPoints, Point ); }
    private static bool GetIsNearAny( List<Vector2> Points, Vector2 Point ) {
        for ( int i = 0; i < Points.Count; i++ )
            if ( ( Points[i] - Point ).sqrMagnitude <= BeltPointRadius * BeltPointRadius ) return true;
        return false;
    }
    public Mission GetCurrentMissionOfTypeVsAtLoc( Vector2 Location, MissionType Type ) {
        for ( int i = 0; i < Missions.Count; i++ )
            if ( Missions[i].Type == Type && ( Missions[i].Location - Location ).sqrMagnitude < 1f ) return Missions[i];
        return null;
    }
    /// <summary>A target for a pirate or skirmisher fleet of the given race: the nearest-to-random planet it may raid, never its own race's.</summary>
    public MetaMapNode GetTargetForPirateOrSkirmisher( RaceType Race, MetaMapNodeType FleetType ) {
        // Chooses uniformly among eligible planets. Destroyed planets and planets of the fleet's
        // own race are excluded. Skirmishers also need an owned target, while pirates may pick
        // unowned planets.
        return GetRandomNodeThatMeets( delegate( MetaMapNode Node ) {
            if ( !GetIsPlanet( Node ) || Node.TypeData.IsDestroyedPlanet ) return false;
            if ( Node.Owner.Type == Race ) return false;
            if ( FleetType == MetaMapNodeType.SkirmisherFleet ) return Node.Owner.Type != RaceType.None;
            return true;
        } );
    }
    public MetaMapNode FindEvuckHomeworld_SettingItIfNecessary() {
        // The cached homeworld is reused only if it is still on the map and still Evuck owned;
        // otherwise it is looked up again.
        if ( EvuckHomeworld != null && AllMetaMapNodes.Contains( EvuckHomeworld ) && EvuckHomeworld.Owner.Type == RaceType.Evuck ) return EvuckHomeworld;
        EvuckHomeworld = null;
        RaceState evuck = FindRace( RaceType.Evuck );
        // The race's recorded homeworld id is tried first, then a random Evuck planet. The result
        // can still be null when Evuck holds no planet.
        if ( evuck != null ) EvuckHomeworld = FindMetaMapNodeByID( evuck.CurrentHomeworldID );
        if ( EvuckHomeworld == null || EvuckHomeworld.Owner.Type != RaceType.Evuck )
            EvuckHomeworld = GetRandomNodeThatMeets( delegate( MetaMapNode Node ) { return GetIsPlanet( Node ) && Node.Owner.Type == RaceType.Evuck; } );
        return EvuckHomeworld;
    }
    #endregion

    #region trade routes
    private TradeRoute FindTradeRouteBetween( MetaMapNode A, MetaMapNode B ) {
        for ( int i = 0; i < TradeRoutes.Count; i++ ) {
            TradeRoute route = TradeRoutes[i];
            // Either direction matches, so routes are looked up as undirected.
            if ( ( route.OriginPlanet == A && route.DestinationPlanet == B ) || ( route.OriginPlanet == B && route.DestinationPlanet == A ) ) return route;
        }
        return null;
    }
    public bool GetDoesRouteExistBetweenNodes( MetaMapNode A, MetaMapNode B ) {
        return FindTradeRouteBetween( A, B ) != null;
    }
    /// <summary>True when a trade fleet of either end's owner is under contract traffic on this route (a trade fleet node owned by either race exists).</summary>
    public bool GetAreContractTradersOn( MetaMapNode A, MetaMapNode B ) {
        if ( FindTradeRouteBetween( A, B ) == null ) return false;
        // Once a route exists, the answer rests on any TradeFleet node owned by either endpoint's
        // race, wherever that fleet is on the map.
        return GetDoesAnyNodeMeet( delegate( MetaMapNode Node ) {
            return Node.TypeData.Type == MetaMapNodeType.TradeFleet && ( Node.Owner.Type == A.Owner.Type || Node.Owner.Type == B.Owner.Type );
        } );
    }
    public bool GetDoesTradeRouteHaveTariffsBetweenNodes( MetaMapNode A, MetaMapNode B ) {
        // A tariff listed on either side counts for the pair.
        return A.TariffedPlanetIDs.Contains( B.PrimaryKeyID ) || B.TariffedPlanetIDs.Contains( A.PrimaryKeyID );
    }
    #endregion

    #region races
    public RaceState FindRace( RaceType Type ) {
        for ( int i = 0; i < Races.Count; i++ )
            if ( Races[i].TypeData.Type == Type ) return Races[i];
        return null;
    }
    public void DoForRacesMeeting( RaceState.EvaluatorDelegate Evaluator, RaceState.ProcessorDelegate Processor ) {
        for ( int i = 0; i < Races.Count; i++ )
            if ( Evaluator == null || Evaluator( Races[i] ) ) Processor( Races[i] );
    }
    public bool GetDoesAnyRaceMeet( RaceState.EvaluatorDelegate Evaluator ) {
        for ( int i = 0; i < Races.Count; i++ )
            if ( Evaluator( Races[i] ) ) return true;
        return false;
    }
    public int GetNumberOfSpacefaringRaces() {
        int count = 0;
        for ( int i = 0; i < Races.Count; i++ )
            if ( Races[i].IsSpacefaring ) count++;
        return count;
    }
    /// <summary>Every spacefaring race is at war with every other one it knows.</summary>
    public bool GetHasEveryoneGoneStarkRavingMad() {
        int spacefaring = 0;
        for ( int i = 0; i < Races.Count; i++ ) {
            if ( !Races[i].IsSpacefaring ) continue;
            spacefaring++;
            for ( int j = 0; j < Races.Count; j++ )
                if ( i != j && Races[j].IsSpacefaring && Races[i].GetAttitude( Races[j].TypeData.Type ) >= Races[i].TypeData.WarAttitudeThreshold ) return false;
        }
        // With fewer than two spacefaring races this is false, even though no peaceful pair was
        // found.
        return spacefaring > 1;
    }
    public RaceType GetRandomSpacefaringPotentialPiraticalRace( RaceType Except ) {
        List<RaceType> candidates = new List<RaceType>();
        for ( int i = 0; i < Races.Count; i++ )
            if ( Races[i].IsSpacefaring && !Races[i].TypeData.IsNotPiratical && Races[i].TypeData.Type != Except ) candidates.Add( Races[i].TypeData.Type );
        return candidates.Count == 0 ? RaceType.None : candidates[Configuration.PermanentRandom.Next( 0, candidates.Count )];
    }
    public bool GetHasPirateBaseOfRace( RaceType Race ) {
        for ( int i = 0; i < PirateBases.Count; i++ )
            if ( PirateBases[i].Race == Race ) return true;
        return false;
    }
    public RaceType GetRandomPirateBaseRace( RaceType Except ) {
        List<RaceType> candidates = new List<RaceType>();
        for ( int i = 0; i < PirateBases.Count; i++ )
            if ( PirateBases[i].Race != Except && !candidates.Contains( PirateBases[i].Race ) ) candidates.Add( PirateBases[i].Race );
        return candidates.Count == 0 ? RaceType.None : candidates[Configuration.PermanentRandom.Next( 0, candidates.Count )];
    }
    /// <summary>Mercenaries come from spacefaring races that are not hostile to the player.</summary>
    private bool GetIsMercenaryEligible( RaceState Race ) {
        // Eligible means spacefaring, and either in no alliance or in one not hostile to the
        // player.
        return Race.IsSpacefaring && ( Race.CurrentAlliance == AllianceType.None || !Race.CurrentAlliance.GetData().IsHostileToPlayer );
    }
    public bool GetAreThereAnyMercenaryEligibleRaces() {
        return GetDoesAnyRaceMeet( GetIsMercenaryEligible );
    }
    public RaceType GetRandomMercenaryEligibleRace( MersenneTwister Random ) {
        List<RaceType> candidates = new List<RaceType>();
        for ( int i = 0; i < Races.Count; i++ )
            if ( GetIsMercenaryEligible( Races[i] ) ) candidates.Add( Races[i].TypeData.Type );
        // Uses the caller's generator, unlike the other random pickers here, so the pick follows
        // that generator's sequence.
        return candidates.Count == 0 ? RaceType.None : candidates[Random.Next( 0, candidates.Count )];
    }
    public RaceState GetRandomRaceWithShipType( ShipType Type ) {
        List<RaceState> candidates = new List<RaceState>();
        for ( int i = 0; i < Races.Count; i++ )
            if ( Races[i].IsSpacefaring && Races[i].Designs[Type] != null ) candidates.Add( Races[i] );
        return candidates.Count == 0 ? null : candidates[Configuration.PermanentRandom.Next( 0, candidates.Count )];
    }
    public ShipDesign GetDesignFor( ShipType Type, RaceType Race ) {
        // Builds a fresh design from the type data and race on every call, not one held by a race.
        return ShipDesign.Create( Type.GetData(), Race );
    }
    public bool GetDoesPlayerHaveDesignAtLeastAsGoodAs( ShipDesign Other ) {
        // A null Other counts as matched. A missing player design of that type counts as not as
        // good.
        if ( Other == null ) return true;
        ShipDesign mine = PlayerDesigns[Other.TypeData.Type];
        return mine != null && !mine.GetWouldBenefitFromCopyingFrom( Other );
    }
    /// <summary>Evuck's tower for a race is the tower building whose name carries that race's name.</summary>
    public NodeBuildingType GetEvucksTowerFor( RaceType Race ) {
        // The building name is built from the race's enum name. When there is no match the result
        // is NodeBuildingType.None.
        return FindBuildingNamed( "EvucksTowerOf" + Race );
    }
    public RaceType GetRaceForEvucksTower( NodeBuildingType Tower ) {
        string name = Tower.ToString();
        if ( !name.StartsWith( "EvucksTowerOf" ) ) return RaceType.None;
        // The inverse of GetEvucksTowerFor: strips the prefix and parses the rest. An unknown
        // remainder gives RaceType.None.
        return ParseRace( name.Substring( "EvucksTowerOf".Length ) );
    }
    public NodeBuildingType GetTerraformingKitForRace( RaceType Race ) {
        return FindBuildingNamed( "TerraformingKit" + Race );
    }
    private static NodeBuildingType FindBuildingNamed( string Name ) {
        // Linear scan comparing each value's ToString with the name. No match gives None.
        for ( NodeBuildingType t = NodeBuildingType.None; t < NodeBuildingType.Length; t++ )
            if ( t.ToString() == Name ) return t;
        return NodeBuildingType.None;
    }
    private static RaceType ParseRace( string Name ) {
        for ( RaceType t = RaceType.None; t < RaceType.Length; t++ )
            if ( t.ToString() == Name ) return t;
        return RaceType.None;
    }
    #endregion

    #region research and manufacturing
    public float GetScienceMultiplier( List<TechType> Techs, RaceType Race ) {
        // The base is the race's TechnicalProwess when positive, else 1, and each tech multiplies
        // it. For example, prowess 1.2 with two 1.1 techs gives 1.452.
        float result = Race == RaceType.None || Race.GetData().State.TechnicalProwess <= 0 ? 1f : Race.GetData().State.TechnicalProwess;
        for ( int i = 0; i < Techs.Count; i++ ) result *= Techs[i].GetData().ScienceMultiplier;
        return result;
    }
    public float GetManufacturingMultiplier( List<TechType> Techs, RaceType Race ) {
        // The same pattern, using the race's ConstructionSpeedMultiplier as the base and each
        // tech's ManufacturingMultiplier.
        float result = Race == RaceType.None ? 1f : Race.GetData().ConstructionSpeedMultiplier <= 0 ? 1f : Race.GetData().ConstructionSpeedMultiplier;
        for ( int i = 0; i < Techs.Count; i++ ) result *= Techs[i].GetData().ManufacturingMultiplier;
        return result;
    }
    public int GetScienceEffectiveMonths( int BaseMonths, List<TechType> Techs, RaceType Race ) {
        return EffectiveMonths( BaseMonths, GetScienceMultiplier( Techs, Race ) );
    }
    public int GetManufacturingEffectiveMonths( int BaseMonths, List<TechType> Techs, RaceType Race ) {
        return EffectiveMonths( BaseMonths, GetManufacturingMultiplier( Techs, Race ) );
    }
    private static int EffectiveMonths( int BaseMonths, float Multiplier ) {
        // Zero or negative months come back unchanged.
        if ( BaseMonths <= 0 ) return BaseMonths;
        // A non-positive multiplier is treated as 1, so the division below never uses zero or a
        // negative value.
        if ( Multiplier <= 0 ) Multiplier = 1f;
        // Divides, rounds up, and floors the result at 1. For example, 10 / 1.452 ≈ 6.89 gives 7,
        // and 1 / 3 gives 1.
        return Math.Max( 1, Mathf.CeilToInt( BaseMonths / Multiplier ) );
    }
    #endregion

    #region politics
    public int GetNumberOfEvuckCouncilMembersWithDisposition( EvuckCouncilMemberDisposition Disposition ) {
        int count = 0;
        for ( int i = 0; i < EvuckCouncilMembers.Count; i++ )
            if ( !EvuckCouncilMembers[i].IsDead && EvuckCouncilMembers[i].EvuckDisposition == Disposition ) count++;
        return count;
    }
    public void RepopulateEvuckCouncilMembers() {
        // Walks backwards so RemoveAt does not skip the element that shifts down.
        for ( int i = EvuckCouncilMembers.Count - 1; i >= 0; i-- )
            if ( EvuckCouncilMembers[i].IsDead ) EvuckCouncilMembers.RemoveAt( i );
        MetaMapNode homeworld = FindEvuckHomeworld_SettingItIfNecessary();
        // Without an Evuck homeworld the council stays short until a later call.
        if ( homeworld == null ) return;
        while ( EvuckCouncilMembers.Count < EvuckCouncilSize ) {
            Alien member = Alien.CreateNewOnServerOnly( RaceType.Evuck, homeworld );
            // Each new member gets its disposition as soon as it is created.
            member.EvuckDisposition = member.EvuckPickNewDisposition();
            EvuckCouncilMembers.Add( member );
        }
    }
    public List<AndorPartyType> GetAndorPartiesSortedBySize() {
        List<AndorPartyType> result = new List<AndorPartyType>();
        // Starts after None and leaves out parties holding no seats.
        for ( AndorPartyType t = AndorPartyType.None + 1; t < AndorPartyType.Length; t++ )
            if ( AndorParliament[t] > 0 ) result.Add( t );
        // The comparer puts B before A, so the largest party comes first. Ties have no guaranteed
        // order because List.Sort is unstable.
        result.Sort( delegate( AndorPartyType A, AndorPartyType B ) { return AndorParliament[B].CompareTo( AndorParliament[A] ); } );
        return result;
    }
    public void KillRandomAndorParliamentMember() {
        List<AndorPartyType> parties = GetAndorPartiesSortedBySize();
        if ( parties.Count == 0 ) return;
        // The party is chosen uniformly among those with seats, not weighted by seat count. The
        // ruling party is then rechecked because a count changed.
        AndorParliament[parties[Configuration.PermanentRandom.Next( 0, parties.Count )]]--;
        CheckForAndorRulingPartyChange();
    }
    public void CheckForAndorRulingPartyChange() {
        List<AndorPartyType> parties = GetAndorPartiesSortedBySize();
        AndorPartyType largest = parties.Count == 0 ? AndorPartyType.None : parties[0];
        // Nothing happens when the largest party already rules.
        if ( largest == AndorRulingParty ) return;
        AndorRulingParty = largest;
        // The ruling party is already updated at this point. A new speaker is created only if none
        // exists for that party.
        for ( int i = 0; i < AndorPartySpeakers.Count; i++ )
            if ( AndorPartySpeakers[i].AndorIsSpeakerFor == largest ) return;
        RaceState andor = FindRace( RaceType.Andor );
        MetaMapNode homeworld = andor == null ? null : FindMetaMapNodeByID( andor.CurrentHomeworldID );
        // With no Andor homeworld, or no party holding seats, no speaker is created, but
        // AndorRulingParty keeps the new value.
        if ( homeworld == null || largest == AndorPartyType.None ) return;
        Alien speaker = Alien.CreateNewOnServerOnly( RaceType.Andor, homeworld );
        speaker.AndorIsSpeakerFor = largest;
        AndorPartySpeakers.Add( speaker );
    }
    /// <summary>A contract category of one Andor party can only be done while that party sits in parliament.</summary>
    public bool GetCanAndorContractCategoryBeDone( ContractCategory Category ) {
        string name = Category.ToString();
        const string prefix = "Political_AndorParty_";
        // Categories without the party prefix are never restricted.
        if ( !name.StartsWith( prefix ) ) return true;
        for ( AndorPartyType t = AndorPartyType.None + 1; t < AndorPartyType.Length; t++ )
            if ( t.ToString() == name.Substring( prefix.Length ) ) return AndorParliament[t] > 0;
        return false;
    }
    public void ElectNewSkylaxianSpeaker() {
        // A living speaker is killed before being replaced.
        if ( SkylaxianSpeakerForTheSenate != null && !SkylaxianSpeakerForTheSenate.IsDead ) SkylaxianSpeakerForTheSenate.EnsureIsDead();
        SkylaxianSpeakerForTheSenate = null;
        // Picks a random Skylaxian planet. When there is none, the speaker stays null.
        MetaMapNode node = GetRandomNodeThatMeets( delegate( MetaMapNode Node ) { return GetIsPlanet( Node ) && Node.Owner.Type == RaceType.Skylaxian; } );
        if ( node != null ) SkylaxianSpeakerForTheSenate = Alien.CreateNewOnServerOnly( RaceType.Skylaxian, node );
    }
    /// <summary>The alien who speaks for a race in a bleat: a leader of that race at the node if there is one, else any living alien of the race.</summary>
    public Alien GetBleaterFor( RaceType Race, MetaMapNode Node ) {
        Alien fallback = null;
        // Walks backwards, so the most recently added living alien wins, both as a node match and
        // as the fallback.
        for ( int i = AllAliensEver.Count - 1; i >= 0; i-- ) {
            Alien alien = AllAliensEver[i];
            if ( alien.IsDead || alien.Race != Race ) continue;
            // An alien whose ParentNodeID is the node returns at once. With a null Node only the
            // fallback can be returned.
            if ( Node != null && alien.ParentNodeID == Node.PrimaryKeyID ) return alien;
            if ( fallback == null ) fallback = alien;
        }
        return fallback;
    }
    public BribeType GrantBribeItem() {
        // Next's upper bound is exclusive, so the result lies strictly between None and Length.
        BribeType type = (BribeType)Configuration.PermanentRandom.Next( (int)BribeType.None + 1, (int)BribeType.Length );
        PlayerBribeItems[type]++;
        return type;
    }
    #endregion

    #region pirates and combat
    public Armada CreateNewPirateArmada( int Flotillas, int PowerLevel ) {
        Armada armada = Armada.Create();
        // An armada always gets at least one flotilla.
        armada.AddFlotillas( Math.Max( 1, Flotillas ) );
        armada.AddPower( PowerLevel );
        return armada;
    }
    /// <summary>Both armadas fight without a combat screen: the weaker side is destroyed, the stronger loses the weaker's strength.</summary>
    public void DoAutoResolveCombatBetween( Armada A, Armada B, MetaMapNode NodeA, MetaMapNode NodeB ) {
        int strengthA = A.GetCurrentStrengthForAutoresolve();
        int strengthB = B.GetCurrentStrengthForAutoresolve();
        // A tie in strength goes to A.
        Armada winner = strengthA >= strengthB ? A : B;
        Armada loser = winner == A ? B : A;
        // The winner's cost is the weaker side's strength.
        int lost = Math.Min( strengthA, strengthB );
        loser.LoseFlotillas( loser.FlotillaCount );
        loser.LosePower( loser.BasePowerLevel );
        int winnerStrength = Math.Max( 1, winner.GetCurrentStrengthForAutoresolve() );
        // The loss is proportional and truncated. For example, 10 flotillas, strength 200 and a
        // cost of 50 gives 10 * 50 / 200 = 2 flotillas.
        int flotillasLost = winner.FlotillaCount * lost / winnerStrength;
        // Capped at FlotillaCount - 1 so the winner always keeps at least one flotilla.
        winner.LoseFlotillas( Math.Min( flotillasLost, Math.Max( 0, winner.FlotillaCount - 1 ) ) );
        // The loser's own node is passed first and the winner's node second.
        loser.DoArmadaDeathBleatLogic( loser == A ? NodeA : NodeB, loser == A ? NodeB : NodeA );
    }
    public void ClearMustFightNodeAndContract( bool KeepContract ) {
        PlayerMustFight_Node = null;
        // KeepContract keeps the contract while the node is always cleared.
        if ( !KeepContract ) PlayerMustFight_Contract = null;
    }
    /// <summary>Removes the contracts that only existed to start a standard combat (those with an enemy armada attached).</summary>
    public void ClearAllStandardCombatContracts() {
        for ( int i = 0; i < AllMetaMapNodes.Count; i++ ) {
            List<Contract> contracts = AllMetaMapNodes[i].Contracts;
            // Removes backwards so indices stay valid.
            for ( int j = contracts.Count - 1; j >= 0; j-- )
                if ( contracts[j].EnemyArmada != null ) contracts.RemoveAt( j );
        }
    }
    public void ClearAllLocalCombatUIData( bool KeepSelection ) {
        // Hover state is always cleared; the selection only when KeepSelection is false.
        if ( !KeepSelection ) Game.Instance.SelectedShipIDs.Clear();
        Game.Instance.ShipBeingHoveredOver = null;
        Game.Instance.MetaMapNodeBeingHoveredOver = null;
    }
    /// <summary>Drops the ship references kept outside the combat (selection, hover); with CombatHasEnded also any combat left over.</summary>
    public void CleanUpShipLists( bool CombatHasEnded ) {
        // The selection and ship hover are cleared in either case.
        if ( CombatHasEnded ) CurrentCombat = null;
        Game.Instance.SelectedShipIDs.Clear();
        Game.Instance.ShipBeingHoveredOver = null;
    }
    public void SeedBlackMarket( MersenneTwister Random, bool IsInitialSeed ) {
        MetaMapNode market = GetBlackMarket();
        if ( market == null ) return;
        // An initial seed draws three resource types and later seeds draw one.
        int items = IsInitialSeed ? 3 : 1;
        for ( int i = 0; i < items; i++ ) {
            // The draw excludes None. A type is added only if it is not already listed, so a seed
            // can add nothing at all.
            PlanetRawResourceType type = (PlanetRawResourceType)Random.Next( (int)PlanetRawResourceType.None + 1, (int)PlanetRawResourceType.Length );
            if ( !ResourcesPresentAtAll.Contains( type ) ) ResourcesPresentAtAll.Add( type );
        }
    }
    #endregion

    #region name lists
    /// <summary>Reads one name part per non-empty line of a text file under the data folder into the list.</summary>
    public void ReadNameParts( List<string> Into, string RelativePath ) {
        // The path is relative to Configuration.CurrentDirectory. A missing file leaves the list
        // untouched.
        string path = Path.Combine( Configuration.CurrentDirectory, RelativePath );
        if ( !File.Exists( path ) ) return;
        foreach ( string line in File.ReadAllLines( path ) ) {
            string trimmed = line.Trim();
            // Lines are trimmed; blank lines and exact (case-sensitive) duplicates are skipped, so
            // reading the same file twice adds nothing new.
            if ( trimmed.Length > 0 && !Into.Contains( trimmed ) ) Into.Add( trimmed );
        }
    }
    #endregion

    #region player accounts and network
    public PlayerAccount GetPlayerAccountByPrimaryID( int PrimaryKeyID ) {
        for ( int i = 0; i < AllPlayerAccounts.Count; i++ )
            if ( AllPlayerAccounts[i].PlayerPrimaryKeyID == PrimaryKeyID ) return AllPlayerAccounts[i];
        return null;
    }
    public PlayerAccount GetPlayerAccountByConnectionIndex( int ConnectionIndex ) {
        for ( int i = 0; i < AllPlayerAccounts.Count; i++ )
            if ( AllPlayerAccounts[i].CurrentConnectionIndex == ConnectionIndex ) return AllPlayerAccounts[i];
        return null;
    }
    public PlayerAccount GetPlayerAccountBySlotOnServer( int Slot ) {
        for ( int i = 0; i < AllPlayerAccounts.Count; i++ )
            if ( AllPlayerAccounts[i].SlotOnServer == Slot ) return AllPlayerAccounts[i];
        return null;
    }
    public PlayerAccount FindPlayerAccountByCustomerIDAndUsername( string Username ) {
        for ( int i = 0; i < AllPlayerAccounts.Count; i++ )
            if ( string.Equals( AllPlayerAccounts[i].Username, Username, StringComparison.OrdinalIgnoreCase ) ) return AllPlayerAccounts[i];
        return null;
    }
    public void ServerOnlySendToAllPlayers( NetworkMessageType Type, ZenmevelSerializationBuffer Buffer ) {
        // -1 is below every id the player counter issues, so no account is excluded.
        ServerOnlySendToAllPlayersExcept( Type, Buffer, -1 );
    }
    public void ServerOnlySendToAllPlayersExcept( NetworkMessageType Type, ZenmevelSerializationBuffer Buffer, int ExceptPlayerPrimaryKeyID ) {
        // A multiplayer client never broadcasts.
        if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient ) return;
        for ( int i = 0; i < AllPlayerAccounts.Count; i++ ) {
            PlayerAccount account = AllPlayerAccounts[i];
            // Skips the excluded player and any account without a live connection (a negative
            // index).
            if ( account.PlayerPrimaryKeyID == ExceptPlayerPrimaryKeyID || account.CurrentConnectionIndex < 0 ) continue;
            account.ServerOnlySendMessageToThisAccount( Type, Buffer );
        }
    }
    /// <summary>A multiplayer host listens for players while a world is loaded; otherwise the server is shut.</summary>
    public void CheckForStartOrStopServerListening() {
        // Listens only when multiplayer, loaded, and this process is single player or host.
        bool shouldListen = IsMultiplayer && GetIsLoaded() && Game.Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost;
        // Starts or stops only on a change of state, so repeated calls do nothing extra.
        if ( shouldListen && !NetworkServerWrapper.Instance.IsServerRunning ) NetworkServerWrapper.Instance.StartServer();
        else if ( !shouldListen && NetworkServerWrapper.Instance.IsServerRunning ) NetworkServerWrapper.Instance.ShutDown( false );
    }
    /// <summary>The world-wide values a joining client needs; nodes and races come with their own messages.</summary>
    public void SerializeWorldMetadataTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork ) {
        // Writes the newest version as the value just before Next. The reader casts it back and
        // hands it to account deserialization.
        Buffer.AddItem( (int)( WorldSerializationVersion.Next - 1 ) );
        Buffer.AddItem( UniqueGameIdentifier );
        Buffer.AddItem( IsMultiplayer );
        Buffer.AddItem( IsIronman );
        Buffer.AddItem( (int)PlayerRace );
        Buffer.AddItem( (int)CombatDifficulty );
        Buffer.AddItem( (int)StrategicDifficulty );
        Buffer.AddItem( SolarMonths );
        Buffer.AddItem( SecondsProgressTowardNextMonth );
        Buffer.AddItem( BargainingPower );
        Buffer.AddItem( HasFederationFormed );
        Buffer.AddItem( PirateEmpireExists );
        Buffer.AddItem( (int)ConclusionType );
        // The count precedes the items so the reader knows how many to read.
        Buffer.AddItem( EnabledConducts.Count );
        for ( int i = 0; i < EnabledConducts.Count; i++ ) Buffer.AddItem( (int)EnabledConducts[i] );
        Buffer.AddItem( AllPlayerAccounts.Count );
        for ( int i = 0; i < AllPlayerAccounts.Count; i++ ) AllPlayerAccounts[i].SerializeTo( Buffer, IsForSendingOverNetwork );
    }
    public void DeserializeWorldMetadataFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork ) {
        // The read order must mirror SerializeWorldMetadataTo exactly, or every later field is
        // misread.
        WorldSerializationVersion version = (WorldSerializationVersion)InputBuffer.ReadInt32();
        UniqueGameIdentifier = InputBuffer.ReadString();
        IsMultiplayer = InputBuffer.ReadBool();
        IsIronman = InputBuffer.ReadBool();
        PlayerRace = (RaceType)InputBuffer.ReadInt32();
        CombatDifficulty = (CombatDifficultyType)InputBuffer.ReadInt32();
        StrategicDifficulty = (StrategicDifficultyType)InputBuffer.ReadInt32();
        SolarMonths = InputBuffer.ReadFloat();
        SecondsProgressTowardNextMonth = InputBuffer.ReadFloat();
        BargainingPower = InputBuffer.ReadInt32();
        HasFederationFormed = InputBuffer.ReadBool();
        PirateEmpireExists = InputBuffer.ReadBool();
        ConclusionType = (CampaignConclusionType)InputBuffer.ReadInt32();
        // Lists are cleared before reading so a reload replaces rather than appends.
        EnabledConducts.Clear();
        int conducts = InputBuffer.ReadInt32();
        for ( int i = 0; i < conducts; i++ ) EnabledConducts.Add( (ConductType)InputBuffer.ReadInt32() );
        AllPlayerAccounts.Clear();
        int accounts = InputBuffer.ReadInt32();
        for ( int i = 0; i < accounts; i++ )
            AllPlayerAccounts.Add( PlayerAccount.DeserializeFrom( InputBuffer, version, IsLoadingFromNetwork, GameVersion.None ) );
    }
    /// <summary>Joins what only exists once everything is read: races back onto their type data, the home fleet's designs.</summary>
    public void PerformPostWorldDeserializationDataPatchup() {
        // A HomeFleet is created only when none was loaded.
        if ( HomeFleet == null ) HomeFleet = PlayerShipMetaGameData.Create( ShipType.DropZone );
        for ( int i = 0; i < AllMetaMapNodes.Count; i++ )
            if ( AllMetaMapNodes[i].PrimaryKeyID > GlobalLastMetaMapNodePrimaryKeyID ) GlobalLastMetaMapNodePrimaryKeyID = AllMetaMapNodes[i].PrimaryKeyID;
    }
    /// <summary>Runs once this process starts showing a world (new, loaded or joined).</summary>
    public void HandleLocalWorldStart() {
        // Resets speed, overlay and pending notifications before checking whether the server
        // should listen.
        SimulationSpeedRequestedByPlayer = 1f;
        CurrentOverlay = OverlayType.None;
        QueuedNotifications.Clear();
        CheckForStartOrStopServerListening();
    }
    public void SaveEverythingRightNow( string FileName ) {
        // The temporary buffer is released in finally, even if writing throws.
        ZenmevelSerializationBuffer buffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer();
        try {
            SerializeWorldMetadataTo( buffer, false );
            // The folder is created when missing. The file is FileName plus ".save", holding the
            // gzip-compressed text of the buffer.
            string folder = Configuration.CurrentDirectory + "Save/";
            Directory.CreateDirectory( folder );
            // WriteAllText overwrites any existing save of the same name.
            File.WriteAllText( folder + FileName + ".save", Compressor.CompressStringGZip( buffer.ToString(), false ) );
        } finally {
            ZenmevelSerializationBuffer.ReleaseTemporaryBuffer();
        }
    }
    /// <summary>Drops the whole campaign; only this session's opt-outs carry over.</summary>
    public void ClearAllState() {
        World fresh = new World();
        // Only the session opt-outs are carried into the new World; everything else starts at its
        // defaults.
        Array.Copy( ThisSessionOptOutStatuses, fresh.ThisSessionOptOutStatuses, ThisSessionOptOutStatuses.Length );
        Instance = fresh;
        // Runs after Instance is swapped, so that hook sees the fresh world.
        RaceTypeData.DoOnClearGameLogic();
    }
    #endregion
}

/// <summary>What a mission is for; only outsourcing preparation is asked about.</summary>
public enum MissionType {
    None,
    OutsourcingPreparation,
    Length
}

/// <summary>A mission run from a map location against a race.</summary>
public class Mission {
    public MissionType Type;
    public Vector2 Location;
    public RaceType EnemyRace = RaceType.None;
}
