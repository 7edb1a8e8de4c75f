/*
 * Builds one ShipTypeData per ShipType, from None up to Length, and files each into Lookup and, by
 * its flags, into the military, pirate, civilian and defensive lists. The constructor reads
 * everything from the enum name: it strips the player-version suffix only to find a race prefix,
 * classifies the type as meteor, turret, flagship, outpost, powerup or goodie, then derives scale
 * from that classification and sizes, speeds and behaviour from the scale. Each step reads flags
 * set by earlier ones, so their order matters. Text comes from Language.Current and can be
 * refreshed with ReloadText; the image loads separately through PreloadAllImages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-ShipType static data: role flags, sizes, movement, seeding rules and on-death effects. Built
/// once by Initialize from the type's name (role prefixes and suffixes such as Pirate, Meteor,
/// Turret, Outpost, _PlayerVersion) in the manner of ShotTypeData / ShipSystemTypeData.
/// </summary>
public class ShipTypeData
{
    /// <summary>
    /// Filled in enum order starting at None, so the entry at position n is ShipType.None + n.
    /// </summary>
    public static readonly List<ShipTypeData> Lookup = new List<ShipTypeData>();
    /// <summary>
    /// MilitaryTypes collects only types with MilitarySizeScale above 0; PirateTypes collects types
    /// with PirateSizeScale above 0, centerpieces included.
    /// </summary>
    public static readonly List<ShipTypeData> MilitaryTypes = new List<ShipTypeData>();
    public static readonly List<ShipTypeData> PirateTypes = new List<ShipTypeData>();
    public static readonly List<ShipTypeData> CivilianGoodieTypes = new List<ShipTypeData>();
    public static readonly List<ShipTypeData> DefensiveGoodieTypes = new List<ShipTypeData>();
    /// <summary>Particles spawned when a ship of each scale dies; filled by Initialize.</summary>
    public static readonly ZenmevelEnumIndexedArray_ShipScale<List<NonSimEffectSpawningProfile>> OnDeathParticles = new ZenmevelEnumIndexedArray_ShipScale<List<NonSimEffectSpawningProfile>>( ShipScale.Length );
    private static bool HasInitialized = false;

    public readonly ShipType Type;
    public string Name = string.Empty;
    public string Description = string.Empty;
    public bool IsFlagshipType;
    public RaceType RequiresRaceType = RaceType.None;
    public bool MayBeCenterpiece;
    public ShipScale Scale;
    public bool CanOnlyBePlayerShip;
    public int CollisionRadiusShot;
    public bool ImmuneToAllDamage;
    public bool IsPowerup;
    public int CollisionRadiusPositioning;
    public bool NeverRenders;
    public int AllPlayersMustStartAtLeastThisFarFromHere;
    public int EnemyPlayersMustStartAtLeastThisFarFromHere;
    public int BaseShipsPerSquadron;
    public bool CanNeverBeChosenForRandomSpawns;
    public bool IsNonDeployable;
    public bool IsOutpostCategory;
    public FlockBehaviorType StartingBehavior = FlockBehaviorType.None;
    public bool IsCivilianGoodie;
    public int PirateSizeScale;
    public int ResearchYears;
    public int TurretWithSeedingFrequency;
    public StockpileItemType OnDeath_RemovesStockpileType = StockpileItemType.None;
    public float DeploySpeedMultiplier = 1f;
    public bool IsMeteor;
    public OtherAnimator LitAnimatorToCopy;
    public int MaxBuddySeekingRange;
    public float MaxSpeedMultiplier = 1f;
    public bool PlayerNeverAutoTargets;
    public float StrafingTime;
    public ShipModifierType GrantsThisModifierWhileHeld = ShipModifierType.None;
    public bool InstantlyDeploysSquadrons;
    public bool IsPirateCenterpiece;
    public float MaxShieldStrengthMultiplier = 1f;
    public float MinHullStrengthMultiplier = 1f;
    public float MinShieldStrengthMultiplier = 1f;
    public float MinShotSpeedMultiplier = 1f;
    public float MinSpeedMultiplier = 1f;
    public ProfessionType OnDeath_KillsPopulationType = ProfessionType.None;
    public MetagameModifierType OnDeath_NodeModifierType = MetagameModifierType.None;
    public MetagameModifierType OnDeath_RaceModifierType = MetagameModifierType.None;
    public readonly List<NonSimEffectSpawningProfile> OnMovementNonSimEffectSpawningProfiles = new List<NonSimEffectSpawningProfile>();
    public SpaceJunkSize SpaceJunkSizeOnDeath = SpaceJunkSize.None;
    public int AllowedSeedingAmount;
    public readonly List<CombatLocationType> AllowedSeedingLocations = new List<CombatLocationType>();
    public ProfessionType AllowedSeedingPopulationRequirement_Type = ProfessionType.None;
    public readonly List<RaceType> AllowedSeedingRaces = new List<RaceType>();
    public StockpileItemType AllowedSeedingStockpileRequirement_Type = StockpileItemType.None;
    public bool CanPlayerNeverHaveThis;
    public int CollisionRadiusMouse;
    public float DeflectionAtSpeedFactor;
    public int DeployTanks;
    public readonly List<List<ZenmevelPoint>> DirectFireOffsets = new List<List<ZenmevelPoint>>();
    public readonly List<List<ZenmevelPoint>> DroneBayOffsets = new List<List<ZenmevelPoint>>();
    public readonly List<ShipModifierType> InherentModifiers = new List<ShipModifierType>();
    public readonly List<ShipSystemType> InherentSystems = new List<ShipSystemType>();
    public bool IsCapturable;
    public bool IsDefensiveGoodie;
    public bool IsExcludedFromStrongAgainstCalculations;
    public bool IsSkippedForFlockProximityChecks;
    public float MaxHullStrengthMultiplier = 1f;
    public float MaxShotSpeedMultiplier = 1f;
    public int OnCaptureAddsXShadowCloakSeconds;
    public int OnCaptureEMPTime;
    public FlockBehaviorType OnCaptureSwitchesToBehavior = FlockBehaviorType.None;
    public InfluenceFactorType OnDeath_InfluenceType = InfluenceFactorType.None;
    public int OnDeath_KillsPopulationQuantity;
    public int OnDeath_NodeModifierDuration;
    public RCIBarType OnDeath_RCIType = RCIBarType.None;
    public int OnDeath_RaceModifierDuration;
    public float OnDeath_RemovesStockpileAmount;
    public bool OnlyBuddyPlayerShip;
    public readonly ZenmevelEnumIndexedArray_PilotType<PilotModifierType> PilotModifierByPilotType = new ZenmevelEnumIndexedArray_PilotType<PilotModifierType>( PilotType.Length );
    public float RotationSpeed;
    public readonly List<List<ZenmevelPoint>> ShootableOffsets = new List<List<ZenmevelPoint>>();
    public int SpaceJunkBuildupOnDeath;
    public float SpeedBoostByDistanceFactor;
    public float SpeedBoostByDistanceFactorMax;
    public GameImage UnlitImage;
    public PlayerFlagshipAbilityType AbilityType4 = PlayerFlagshipAbilityType.None;
    public PlayerFlagshipAbilityType AbilityType5 = PlayerFlagshipAbilityType.None;
    public PlayerFlagshipAbilityType AbilityType6 = PlayerFlagshipAbilityType.None;
    public int AllowedSeedingPopulationRequirement_Quantity;
    public float AllowedSeedingStockpileRequirement_Quantity;
    public bool DeliversSelfToDropzone;
    public bool DiesWhenClaimed;
    public bool DoNotAutotargetIfWanderer;
    public CloakingType GrantedShipCloakingType = CloakingType.None;
    public bool HasStandardFedBetrayalInfluences;
    public bool HasStandardWarInfluences;
    public bool HitsTriggerPanicChecksOnTargetAndNearbyAllies;
    public HullGroup HullGroup;
    public bool IsConsideredMainEnemyShipForKillAllPurposes;
    public bool IsCoward;
    public bool IsImmuneToCowardlyFlightModeTriggering;
    public float MaxAcceleration;
    public double MaxAngularVelocityRadiansPerSecond;
    public int MilitarySizeScale;
    public bool NeverHueShifts;
    public bool NeverSeedsRandomly;
    public bool NeverStopsShots;
    public int OnCaptureGrantsShips;
    public int OnDeath_InfluenceMagnitude;
    public int OnDeath_RCIMagnitude;
    public bool RamsOtherShips;
    public bool RotatesToFaceFiringDirection;
    public string ShipNamePrefixAcronym;
    public bool ShouldAlwaysFleePlayer;
    public float SpeedBoostByDistanceFactorFloor;
    public bool UsesRaceBasedShipPrefix;

    /// <summary>
    /// Matched as substrings anywhere in the name, case-sensitive, so any name containing Lab, Dock
    /// or Satellite counts unless it is a meteor or flagship.
    /// </summary>
    private static readonly string[] OutpostWords = { "Outpost", "Facility", "Station", "Hangar", "Shipyard", "Barracks", "Dock", "Relay", "Lab", "Scanner", "School", "Storage", "Satellite", "PirateBase", "DropZone", "Golem", "Sentinel", "IonCannon" };
    /// <summary>
    /// Returns on the first word found; false for an empty word list.
    /// </summary>
    private static bool NameHasAny( string Name, string[] Words ) {
        for ( int i = 0; i < Words.Length; i++ ) if ( Name.Contains( Words[i] ) ) return true;
        return false;
    }

    public ShipTypeData( ShipType Type )
    {
        this.Type = Type;
        string name = Type.ToString();
        bool playerVersion = name.EndsWith( "_PlayerVersion" );
        // Example: "X_PlayerVersion" gives baseName "X". Only the race-prefix loop uses baseName;
        // every other test reads the full name.
        string baseName = playerVersion ? name.Substring( 0, name.Length - "_PlayerVersion".Length ) : name;
        // The racial flagships carry their race's name at the front.
        for ( RaceType race = RaceType.None + 1; race < RaceType.Length; race++ )
            if ( baseName.StartsWith( race.ToString() ) ) this.RequiresRaceType = race;
        this.IsMeteor = name.StartsWith( "Meteor" );
        bool isTurret = name.EndsWith( "Turret" );
        // Needs RequiresRaceType set first: a race-prefixed name is a flagship unless it contains
        // Warlord.
        this.IsFlagshipType = name.StartsWith( "Flagship" ) || name == "PirateFlagshipRaven" || ( this.RequiresRaceType != RaceType.None && !name.Contains( "Warlord" ) );
        // Meteors and flagships are excluded first, so a flagship whose name contains Station
        // stays out of the outpost category.
        this.IsOutpostCategory = !this.IsMeteor && !this.IsFlagshipType && NameHasAny( name, OutpostWords );
        // Golem and MissileOutpost are powerups and also match OutpostWords, so they count as
        // outposts too and get Giant scale below.
        this.IsPowerup = ( name == "Golem" || name == "WanderingHydralSentinel" || name == "MissileOutpost" || name.EndsWith( "Pod" ) || name == "Scattershot" || name == "MissileShield" || name == "MegaLance" );
        this.IsCivilianGoodie = name.Contains( "Freighter" ) || name.StartsWith( "Commercial" ) || name.EndsWith( "Satellite" );
        this.IsDefensiveGoodie = isTurret || name == "IonCannon" || name == "PowerStation" || name == "EMPFacility";
        this.IsPirateCenterpiece = name == "PirateFlagshipRaven" || name == "PirateBase";
        this.CanOnlyBePlayerShip = playerVersion || name == "FlagshipModelX" || name == "FlagshipVelociter" || name == "FlagshipBountyHunterColossus" || name == "DropZone";
        this.NeverRenders = name == "InvisibleSpot";
        this.ImmuneToAllDamage = name.StartsWith( "Invincible" ) || this.NeverRenders;
        // Anything that never renders is also immune to damage, non-deployable and left out of
        // strength comparisons and proximity checks.
        this.IsNonDeployable = this.IsOutpostCategory || this.IsMeteor || this.NeverRenders;
        this.MayBeCenterpiece = this.IsFlagshipType || this.IsOutpostCategory;
        this.CanNeverBeChosenForRandomSpawns = this.CanOnlyBePlayerShip || this.NeverRenders || Type == ShipType.None;
        // Player-only types are excluded first, so the player-version of a flagship stays
        // available to the player.
        this.CanPlayerNeverHaveThis = !this.CanOnlyBePlayerShip && ( this.IsOutpostCategory || this.IsMeteor || name.StartsWith( "Pirate" ) || this.IsFlagshipType );
        this.IsCapturable = this.IsPowerup || this.IsCivilianGoodie;
        this.DiesWhenClaimed = this.IsPowerup;
        this.IsExcludedFromStrongAgainstCalculations = this.IsMeteor || this.NeverRenders || this.ImmuneToAllDamage;
        this.IsSkippedForFlockProximityChecks = this.IsOutpostCategory || this.IsMeteor || this.NeverRenders;
        this.RamsOtherShips = this.IsMeteor;
        this.NeverHueShifts = this.IsMeteor;
        // Civilian goodies that also match OutpostWords, such as names ending in Satellite, are
        // not cowards and so start Stationary.
        this.IsCoward = this.IsCivilianGoodie && !this.IsOutpostCategory;
        this.IsConsideredMainEnemyShipForKillAllPurposes = this.IsFlagshipType || this.IsPirateCenterpiece;
        this.HasStandardWarInfluences = this.RequiresRaceType != RaceType.None || this.IsOutpostCategory;
        this.HasStandardFedBetrayalInfluences = this.HasStandardWarInfluences;
        this.HitsTriggerPanicChecksOnTargetAndNearbyAllies = this.IsFlagshipType;
        this.PlayerNeverAutoTargets = this.IsMeteor || this.NeverRenders || this.IsCivilianGoodie;
        this.DoNotAutotargetIfWanderer = this.IsCivilianGoodie;
        this.NeverStopsShots = this.NeverRenders;
        this.RotatesToFaceFiringDirection = !this.IsOutpostCategory && !this.IsMeteor;
        this.UsesRaceBasedShipPrefix = this.RequiresRaceType != RaceType.None || this.IsFlagshipType;
        this.ShipNamePrefixAcronym = name.StartsWith( "Pirate" ) ? "PSS" : "SS";
        this.HullGroup = this.IsFlagshipType || this.IsOutpostCategory ? HullGroup.Large : HullGroup.Normal;
        // Huge is tested before Large and Medium; a meteor name with none of these words is Small.
        if ( this.IsMeteor ) this.Scale = name.Contains( "Huge" ) ? ShipScale.Giant : name.Contains( "Large" ) ? ShipScale.Large : name.Contains( "Medium" ) ? ShipScale.Medium : ShipScale.Small;
        else if ( this.IsOutpostCategory ) this.Scale = ShipScale.Giant;
        else if ( this.IsFlagshipType ) this.Scale = ShipScale.Large;
        else if ( this.IsPowerup || isTurret || name.Contains( "Freighter" ) || name == "OrbitalBomber" || name == "TroopShip" ) this.Scale = ShipScale.Medium;
        else this.Scale = ShipScale.Small;
        // Giant 400, Large 200, Medium 80, Small 40. Example for Medium: shot radius 80,
        // positioning 80 + 40 = 120, mouse 90.
        int size = this.Scale == ShipScale.Giant ? 400 : this.Scale == ShipScale.Large ? 200 : this.Scale == ShipScale.Medium ? 80 : 40;
        this.CollisionRadiusShot = size;
        this.CollisionRadiusPositioning = size + size / 2;
        this.CollisionRadiusMouse = size + 10;
        // Outposts are always Giant here, so these come to 2000 and 3200; every other type gets 0.
        this.AllPlayersMustStartAtLeastThisFarFromHere = this.IsOutpostCategory ? size * 5 : 0;
        this.EnemyPlayersMustStartAtLeastThisFarFromHere = this.IsOutpostCategory ? size * 8 : 0;
        // Pirate names get 1, or 3 for the centerpieces PirateFlagshipRaven and PirateBase; other
        // names get 0.
        this.PirateSizeScale = name.StartsWith( "Pirate" ) ? ( this.IsPirateCenterpiece ? 3 : 1 ) : 0;
        // 1 only for ordinary warships left over after every role, pirate, player-only, hidden and
        // None case is ruled out.
        this.MilitarySizeScale = !this.IsFlagshipType && !this.IsOutpostCategory && !this.IsMeteor && !this.IsPowerup && !this.IsCivilianGoodie && !isTurret && this.PirateSizeScale == 0 && !this.CanOnlyBePlayerShip && !this.NeverRenders && Type != ShipType.None ? 1 : 0;
        // Military ships and non-centerpiece pirates fly in fours; everything else, centerpieces
        // included, counts one per squadron.
        this.BaseShipsPerSquadron = this.MilitarySizeScale > 0 || this.PirateSizeScale == 1 ? 4 : 1;
        this.TurretWithSeedingFrequency = isTurret ? 1 : 0;
        // Chained assignment: every type gets the same 0.9 to 1.1 range for speed, shot speed,
        // hull and shield.
        this.MinSpeedMultiplier = this.MinShotSpeedMultiplier = this.MinHullStrengthMultiplier = this.MinShieldStrengthMultiplier = 0.9f;
        this.MaxSpeedMultiplier = this.MaxShotSpeedMultiplier = this.MaxHullStrengthMultiplier = this.MaxShieldStrengthMultiplier = 1.1f;
        this.RotationSpeed = this.Scale == ShipScale.Small ? 360f : this.Scale == ShipScale.Medium ? 180f : 90f;
        // Degrees per second to radians: Small 360 gives 2π, about 6.283; Large and Giant 90 give
        // about 1.571.
        this.MaxAngularVelocityRadiansPerSecond = Math.PI * this.RotationSpeed / 180d;
        // Only Small gets 2000; Medium, Large and Giant all get 800.
        this.MaxAcceleration = this.Scale == ShipScale.Small ? 2000f : 800f;
        this.StrafingTime = this.MilitarySizeScale > 0 ? 1.5f : 0f;
        this.MaxBuddySeekingRange = 3000;
        // Stationary is tested first, so outposts, turrets and meteors never start as cowards;
        // other cowards flee, the rest attack.
        this.StartingBehavior = this.IsOutpostCategory || isTurret || this.IsMeteor ? FlockBehaviorType.Stationary : this.IsCoward ? FlockBehaviorType.CowardlyFlight : FlockBehaviorType.Attacker;
        this.OnCaptureSwitchesToBehavior = FlockBehaviorType.Buddy;
        // Medium and Small both leave small junk; buildup is 5 for outposts, 2 for flagships, 0
        // for the rest.
        this.SpaceJunkSizeOnDeath = this.Scale == ShipScale.Giant ? SpaceJunkSize.Large : this.Scale == ShipScale.Large ? SpaceJunkSize.Medium : SpaceJunkSize.Small;
        this.SpaceJunkBuildupOnDeath = this.IsOutpostCategory ? 5 : this.IsFlagshipType ? 2 : 0;
        this.DeployTanks = this.IsFlagshipType ? 2 : 0;
        this.InstantlyDeploysSquadrons = this.IsOutpostCategory;
        // Each offset entry is a group of points; flagships and outposts get one direct-fire and
        // one drone-bay group at the origin.
        if ( this.IsFlagshipType || this.IsOutpostCategory ) {
            this.DirectFireOffsets.Add( new List<ZenmevelPoint> { ZenmevelPoint.Create( 0, 0 ) } );
            this.DroneBayOffsets.Add( new List<ZenmevelPoint> { ZenmevelPoint.Create( 0, 0 ) } );
        }
        // Every type, None included, gets one shootable group at the origin.
        this.ShootableOffsets.Add( new List<ZenmevelPoint> { ZenmevelPoint.Create( 0, 0 ) } );
        // Runs after all flags are set; it reads only Type.
        this.SetText();
    }

    private void SetText()
    {
        // Without a loaded language, Name is the enum name and Description is empty.
        this.Name = Language.Current == null ? this.Type.ToString() : Language.Current.GetValue( "Ship_Name_" + this.Type );
        this.Description = Language.Current == null ? string.Empty : Language.Current.GetValue( "Ship_Desc_" + this.Type );
    }

    /// <summary>
    /// Meant for after Language.Current changes; flags and sizes stay as built.
    /// </summary>
    public static void ReloadText()
    {
        for ( int i = 0; i < Lookup.Count; i++ )
            if ( Lookup[i] != null ) Lookup[i].SetText();
    }

    public static void Initialize()
    {
        // The guard stops a second call from appending duplicate entries to Lookup and the role
        // lists.
        if ( HasInitialized ) return;
        HasInitialized = true;
        for ( ShipType Type = ShipType.None; Type < ShipType.Length; Type++ )
        {
            ShipTypeData data = new ShipTypeData( Type );
            Lookup.Add( data );
            if ( data.MilitarySizeScale > 0 ) MilitaryTypes.Add( data );
            if ( data.PirateSizeScale > 0 ) PirateTypes.Add( data );
            if ( data.IsCivilianGoodie ) CivilianGoodieTypes.Add( data );
            if ( data.IsDefensiveGoodie ) DefensiveGoodieTypes.Add( data );
        }
        // Every scale from Small up to Length gets its own empty list, so indexing
        // OnDeathParticles after Initialize finds a list.
        for ( ShipScale Scale = ShipScale.Small; Scale < ShipScale.Length; Scale++ )
            OnDeathParticles[Scale] = new List<NonSimEffectSpawningProfile>();
    }

    /// <summary>The ship's image under Ships/, loaded on first use.</summary>
    public void PreloadAllImages()
    {
        // Loads only while UnlitImage is null, so repeat calls reuse the first image; None and
        // never-rendered types get none.
        if ( this.UnlitImage == null && !this.NeverRenders && this.Type != ShipType.None )
            this.UnlitImage = Game.Instance.LoadImage( "Ships/" + this.Type, 128, CompressionType.None, TextureWrapMode.Clamp, false );
    }

    /// <summary>The names of the flagship abilities this type carries, one per line.</summary>
    public string GetAbilitiesString()
    {
        string result = string.Empty;
        // Only slots 4 to 6 are read; slots left at None add nothing.
        PlayerFlagshipAbilityType[] abilities = { this.AbilityType4, this.AbilityType5, this.AbilityType6 };
        for ( int i = 0; i < abilities.Length; i++ )
            if ( abilities[i] != PlayerFlagshipAbilityType.None )
                result += "\n" + ( Language.Current == null ? abilities[i].ToString() : Language.Current.GetValue( "FlagshipAbility_" + abilities[i] ) );
        return result;
    }
}
