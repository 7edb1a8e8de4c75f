/*
 * Builds one record of building rules and numbers for each NodeBuildingType and serves them from
 * static tables. Initialize creates a record for every enum value below Length. The constructor
 * fills fields from one large switch, derives the player build time and the eligibility flags,
 * checks the paid-construction cost against those flags, and loads localized text. Initialize then
 * indexes the records by type, by sorted name, by resource, and by the highest AI cost per
 * resource. Game code calls GetIsValidFor before starting a building, DoBuildingMonthLogic for
 * ongoing monthly effects, and DoSabotageConsequences with GetInfluenceLostWhenSabotaged when a
 * building is sabotaged.
 */
using Zenmevel.Universal;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Describes one building type. Initialize makes one instance per type and stores it in the shared
/// static tables, so every node holding that building reads the same record. Every field except the
/// three paid-construction values is readonly and is settled once the constructor returns.
/// </summary>
public class NodeBuildingTypeData
{
    /// <summary>
    /// Identifies the record and is also its index in Lookup. The constructor's switch and the
    /// per-type branches in the methods below all key on it.
    /// </summary>
    public readonly NodeBuildingType Type;
    /// <summary>
    /// Name and Description stay empty for None and Length, because the constructor skips
    /// localization for them. Initialize relies on an empty Name to leave those two out of
    /// ListByAlpha.
    /// </summary>
    public readonly string Name = string.Empty;
    public readonly string Description = string.Empty;
    /// <summary>
    /// A value of 0 means no per-planet cap, because GetIsValidFor tests the cap only when it is
    /// above 0. The terraforming kits and the Acutian industry buildings leave it at 0.
    /// </summary>
    public readonly int MaxPerPlanet;
    /// <summary>
    /// Holds one int per RCI bar, indexed by RCIBarType and sized to RCIBarType.Length. Bars a type
    /// does not set stay 0. This class only fills it and never reads it.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_RCIBarType<int> PermanentRCIModifier = new ZenmevelEnumIndexedArray_RCIBarType<int>(RCIBarType.Length);
    /// <summary>
    /// Defaults to 1f, so a type that never assigns it keeps 1f. Only CompactHousing sets it
    /// (1.2f).
    /// </summary>
    public readonly float EquilibriumPopulationMultiplier = 1f;
    /// <summary>
    /// Also defaults to 1f. Only MeatVats raises it, to 1.4f.
    /// </summary>
    public readonly float NonRoboticBirthMultiplier = 1f;
    /// <summary>
    /// TechType.None means no technology is needed. GetIsValidFor treats TechType.Length as a value
    /// that rejects the building outright.
    /// </summary>
    public readonly TechType TechPrereq;
    /// <summary>
    /// An empty list accepts any planet type. A non-empty list must contain the node's planet type.
    /// </summary>
    public readonly List<PlanetType> RequiresPlanetType = new List<PlanetType>();
    /// <summary>
    /// Set per type in the switch. The player value below is copied from this one with a floor of
    /// 18, so this is the only build time the switch writes.
    /// </summary>
    public readonly int MonthsToBuild_AI;
    public readonly int MonthsToBuild_Player;
    /// <summary>
    /// The value may be negative, as for most of the later, non-tech buildings. It reaches
    /// ShiftInfluence unchanged through GetInfluenceLostWhenSabotaged, except when that method
    /// overrides it for SolarShield or SolettaArray.
    /// </summary>
    public readonly int InfluenceLostWhenSabotaged;
    /// <summary>
    /// Each non-zero entry is subtracted from the matching bar by DoSabotageConsequences. For
    /// example, NuclearFusionPlants loses 20 Environmental and 10 Economic.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_RCIBarType<int> RCILostOnSabotage = new ZenmevelEnumIndexedArray_RCIBarType<int>(RCIBarType.Length);
    /// <summary>
    /// True only for SolarShield and SolettaArray. This class sets it but never reads it.
    /// </summary>
    public readonly bool IsCompatibilityAdjuster;
    /// <summary>
    /// Assigned only by NuclearFusionPlants (Environmental). Every other type keeps the enum's
    /// default value. It is not read in this class.
    /// </summary>
    public readonly RCIBarType HalvesNegativeTrendsOfThis;
    public readonly BuildingPriority Priority = BuildingPriority.Normal;
    /// <summary>
    /// Set by every race-restricted building in the switch, by WirelessCommunicationsInfrastructure
    /// and by all Acutian industry buildings. The capture handling that reads it is elsewhere.
    /// </summary>
    public readonly bool DestroyedOnCaptureByRaceWhichCannotBuildIt;
    public readonly float ShipConstructionSpeedMultiplier = 1f;
    public readonly float ScientificResearchMultiplier = 1f;
    /// <summary>
    /// An empty list lets any owner race build. Otherwise GetIsValidFor compares the list with
    /// Node.Owner.Type.
    /// </summary>
    public readonly List<RaceType> RequiredRaces = new List<RaceType>();
    /// <summary>
    /// This is a game-second threshold checked against World.Instance.GetGameSecond(). A value of 0
    /// means no time gate.
    /// </summary>
    public readonly int RequiresGameSecond;
    /// <summary>
    /// When true, GetIsValidFor rejects the building if one already exists, or is under
    /// construction, anywhere in the world.
    /// </summary>
    public readonly bool IsUnique;
    public readonly bool RequiresNonFederation;
    /// <summary>
    /// A value of AcutianIndustryType.None means the building is not an Acutian industry. Any other
    /// value makes GetIsValidFor always reject the type, selects the Acutian description format,
    /// and switches sabotage to the chance-based influence path.
    /// </summary>
    public readonly AcutianIndustryType RelatedAcutianIndustry;
    public readonly int AcutianIndustryBenefit;
    public readonly bool IsTerraformingKit;
    /// <summary>
    /// The three NotEligible flags are set either directly in the switch or afterwards in the
    /// constructor's post-processing, for terraforming kits and Acutian industries. The
    /// post-processing then uses them to decide whether a paid-construction cost must or must not
    /// exist.
    /// </summary>
    public readonly bool NotEligibleForRandomConstruction;
    public readonly bool NotEligibleForAIInitiatedPaidConstruction;
    public readonly bool NotEligibleForPlayerInitiatedPaidConstruction;
    /// <summary>
    /// This field and the two counts below are not readonly. A readonly field can only be assigned
    /// in a constructor or initializer, and they are written through
    /// SetResourcesRequiredForPaidConstruction, which is an ordinary method.
    /// </summary>
    public PlanetRawResourceType ResourceTypeRequiredForPaidConstruction = PlanetRawResourceType.None;
    /// <summary>
    /// The value -1 marks that no cost was set. The constructor's checks treat any count of 0 or
    /// less as undefined.
    /// </summary>
    public int ResourceCountRequiredForPaidConstruction_AI = -1;
    public int ResourceCountRequiredForPaidConstruction_Player = -1;
    /// <summary>
    /// Set only for mines and processing plants. Initialize uses it as the index into
    /// ResourceProcessingPlants and ResourceMines. GetIsValidFor uses it to stop building once the
    /// node's direct income of this resource reaches 4000.
    /// </summary>
    public readonly PlanetRawResourceType BoostsResource;
    public readonly bool IsResourceProcessingPlant;
    public readonly bool IsResourceMine;
    /// <summary>
    /// Links each processing plant to its mine type. GetIsValidFor requires the node to hold
    /// strictly more of that mine than of this plant.
    /// </summary>
    public readonly NodeBuildingType RequiresMoreOfTypeThanMe;
    /// <summary>
    /// Fills every field for one type. The switch assigns per-type values, and any enum value
    /// without a case throws. For None and Length it does nothing more. For every other type it
    /// then derives the player build time, forces eligibility flags for terraforming kits and
    /// Acutian industries, logs a debug line if the paid-construction cost disagrees with those
    /// flags, and loads Name and Description from Language.Current. Because the switch runs first,
    /// the post-processing sees every value the case set.
    /// </summary>
    public NodeBuildingTypeData( NodeBuildingType Type )
    {
        this.Type = Type;
        // Cleared only for None and Length, so those two skip the derived values and localization
        // and end up with empty Name and Description.
        bool ShouldCount = true;
        switch ( this.Type )
        {
            case NodeBuildingType.None:
            case NodeBuildingType.Length:
                ShouldCount = false;
                break;
            #region Trait
            // A tech building sets its cap, tech prerequisite, AI build months, sabotage losses
            // and paid-construction cost, in whatever order the case lists them. SolarShield also
            // limits itself to two planet types.
            case NodeBuildingType.SolarShield:
                MaxPerPlanet = 1;
                TechPrereq = TechType.SolarShield;
                MonthsToBuild_AI = 30;
                InfluenceLostWhenSabotaged = 100;
                IsCompatibilityAdjuster = true;
                RequiresPlanetType.Add( PlanetType.HeliosalDesert );
                RequiresPlanetType.Add( PlanetType.Molten );
                RCILostOnSabotage[RCIBarType.Economic] = 50;
                RCILostOnSabotage[RCIBarType.PublicOrder] = 50;
                // Records the Perovskite cost of 60000 for AI-initiated construction.
                // SetResourcesRequiredForPaidConstruction halves it, rounding up, to 30000 for the
                // player.
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Perovskite, 60000 );
                break;
            case NodeBuildingType.SolettaArray:
                MaxPerPlanet = 1;
                TechPrereq = TechType.SolettaArray;
                MonthsToBuild_AI = 30;
                InfluenceLostWhenSabotaged = 100;
                IsCompatibilityAdjuster = true;
                RequiresPlanetType.Add( PlanetType.IceDwarf );
                RequiresPlanetType.Add( PlanetType.DenseTurbulent );
                RCILostOnSabotage[RCIBarType.Economic] = 50;
                RCILostOnSabotage[RCIBarType.PublicOrder] = 50;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Perovskite, 60000 );
                break;
            case NodeBuildingType.NuclearFusionPlants:
                MaxPerPlanet = 1;
                TechPrereq = TechType.NuclearFusion;
                MonthsToBuild_AI = 10;
                InfluenceLostWhenSabotaged = 10;
                HalvesNegativeTrendsOfThis = RCIBarType.Environmental;
                RCILostOnSabotage[RCIBarType.Environmental] = 20;
                RCILostOnSabotage[RCIBarType.Economic] = 10;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Uranium, 5000 );
                break;
            case NodeBuildingType.MeatVats:
                MaxPerPlanet = 1;
                TechPrereq = TechType.LabgrownMeat;
                MonthsToBuild_AI = 10;
                InfluenceLostWhenSabotaged = 10;
                NonRoboticBirthMultiplier = 1.4f;
                RCILostOnSabotage[RCIBarType.Medical] = 20;
                RCILostOnSabotage[RCIBarType.Economic] = 10;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Molybdenum, 5000 );
                break;
            case NodeBuildingType.CompactHousing:
                MaxPerPlanet = 1;
                TechPrereq = TechType.MoreCompactLivingQuarters;
                MonthsToBuild_AI = 10;
                InfluenceLostWhenSabotaged = 10;
                EquilibriumPopulationMultiplier = 1.2f;
                RCILostOnSabotage[RCIBarType.PublicOrder] = 30;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Xenotime, 5000 );
                break;
            case NodeBuildingType.VirtualRealityCenters:
                MaxPerPlanet = 1;
                TechPrereq = TechType.VirtualReality;
                MonthsToBuild_AI = 5;
                InfluenceLostWhenSabotaged = 5;
                RCILostOnSabotage[RCIBarType.PublicOrder] = 20;
                RCILostOnSabotage[RCIBarType.Economic] = 5;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Xenotime, 5000 );
                break;
            case NodeBuildingType.CoreCoolers:
                MaxPerPlanet = 1;
                TechPrereq = TechType.PlanetCoreCooling;
                MonthsToBuild_AI = 10;
                InfluenceLostWhenSabotaged = 10;
                RCILostOnSabotage[RCIBarType.PublicOrder] = 20;
                RCILostOnSabotage[RCIBarType.Economic] = 5;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Cesium, 5000 );
                break;
            case NodeBuildingType.AutomatedTransitSystem:
                // A cap of 5 lets up to five of these stand on one planet. GetIsValidFor rejects a
                // sixth because 5 <= Node.Buildings[Type].
                MaxPerPlanet = 5;
                TechPrereq = TechType.AutomatedPersonalVehicles;
                MonthsToBuild_AI = 10;
                InfluenceLostWhenSabotaged = 5;
                PermanentRCIModifier[RCIBarType.Economic] = 5;
                RCILostOnSabotage[RCIBarType.PublicOrder] = 10;
                RCILostOnSabotage[RCIBarType.Economic] = 10;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Terbium, 5000 );
                break;
            case NodeBuildingType.EcologyStation:
                MaxPerPlanet = 5;
                TechPrereq = TechType.EcologicalEngineering;
                MonthsToBuild_AI = 10;
                InfluenceLostWhenSabotaged = 5;
                PermanentRCIModifier[RCIBarType.Environmental] = 5;
                RCILostOnSabotage[RCIBarType.Environmental] = 20;
                RCILostOnSabotage[RCIBarType.Economic] = 10;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Molybdenum, 5000 );
                break;
            case NodeBuildingType.AutomatedFactory:
                MaxPerPlanet = 5;
                TechPrereq = TechType.IndustrialAutomation;
                MonthsToBuild_AI = 10;
                InfluenceLostWhenSabotaged = 5;
                PermanentRCIModifier[RCIBarType.Economic] = 5;
                RCILostOnSabotage[RCIBarType.PublicOrder] = 10;
                RCILostOnSabotage[RCIBarType.Economic] = 10;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Perovskite, 5000 );
                break;
            case NodeBuildingType.QuantumPowerPlants:
                MaxPerPlanet = 1;
                TechPrereq = TechType.QuantumPower;
                MonthsToBuild_AI = 20;
                InfluenceLostWhenSabotaged = 10;
                RCILostOnSabotage[RCIBarType.Economic] = 20;
                RCILostOnSabotage[RCIBarType.Environmental] = 20;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Uranium, 8000 );
                break;
            case NodeBuildingType.SportsComplex:
                MaxPerPlanet = 3;
                MonthsToBuild_AI = 15;
                // A negative InfluenceLostWhenSabotaged, as here (-5), is passed to ShiftInfluence
                // as it stands whenever the player sabotages this building.
                InfluenceLostWhenSabotaged = -5;
                RCILostOnSabotage[RCIBarType.PublicOrder] = 5;
                RCILostOnSabotage[RCIBarType.Economic] = 1;
                Priority = BuildingPriority.Normal;
                PermanentRCIModifier[RCIBarType.Economic] = 1;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Perovskite, 5000 );
                break;
            // The race-restricted buildings share one pattern: a long AI build time, High
            // priority, a single required race, destruction on capture by a race that cannot build
            // it, a game-second gate, and both paid-construction flags set. Because both flags are
            // set, they must not call SetResourcesRequiredForPaidConstruction, or the constructor
            // logs a warning.
            case NodeBuildingType.PeltianAsteroidPerturber:
                MaxPerPlanet = 1;
                MonthsToBuild_AI = 180;
                InfluenceLostWhenSabotaged = -100;
                Priority = BuildingPriority.High;
                RequiredRaces.Add( RaceType.Peltian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                // GetIsValidFor rejects this type until World.Instance.GetGameSecond() reaches
                // 7200.
                RequiresGameSecond = 7200;
                NotEligibleForAIInitiatedPaidConstruction = true;
                NotEligibleForPlayerInitiatedPaidConstruction = true;
                break;
            // All seven tower variants get identical data here. The race each variant targets is
            // looked up only in GetIsValidFor, through World.Instance.GetRaceForEvucksTower.
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Acutian:
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Andor:
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Boarine:
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Burlust:
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Skylaxian:
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Thoraxian:
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Peltian:
                MaxPerPlanet = 1;
                MonthsToBuild_AI = 240;
                InfluenceLostWhenSabotaged = -100;
                Priority = BuildingPriority.High;
                RequiredRaces.Add( RaceType.Evuck );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                RequiresGameSecond = 3600;
                IsUnique = true;
                NotEligibleForAIInitiatedPaidConstruction = true;
                NotEligibleForPlayerInitiatedPaidConstruction = true;
                break;
            case NodeBuildingType.BurlustPsyopsVirusDevelopmentCenter:
                MaxPerPlanet = 1;
                MonthsToBuild_AI = 180;
                InfluenceLostWhenSabotaged = -100;
                Priority = BuildingPriority.High;
                RequiredRaces.Add( RaceType.Burlust );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                // 7200 * 2 + 3600 evaluates to 18000, so this facility becomes valid at game
                // second 18000. BurlustPsyopsVirusDevelopmentCenter and
                // SkylaxianCyberwarfareFacility differ only in this gate and in
                // RequiresNonFederation.
                RequiresGameSecond = 7200 * 2 + 3600;
                IsUnique = true;
                RequiresNonFederation = true;
                NotEligibleForAIInitiatedPaidConstruction = true;
                NotEligibleForPlayerInitiatedPaidConstruction = true;
                break;
            case NodeBuildingType.SkylaxianCyberwarfareFacility:
                MaxPerPlanet = 1;
                MonthsToBuild_AI = 180;
                InfluenceLostWhenSabotaged = -100;
                Priority = BuildingPriority.High;
                RequiredRaces.Add( RaceType.Skylaxian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                RequiresGameSecond = 7200;
                IsUnique = true;
                NotEligibleForAIInitiatedPaidConstruction = true;
                NotEligibleForPlayerInitiatedPaidConstruction = true;
                break;
            case NodeBuildingType.ThoraxianSearchAndDestroyCommandCenter:
                MaxPerPlanet = 1;
                MonthsToBuild_AI = 180;
                InfluenceLostWhenSabotaged = -100;
                Priority = BuildingPriority.High;
                RequiredRaces.Add( RaceType.Thoraxian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                RequiresGameSecond = 7200 * 2 + 3600;
                IsUnique = true;
                RequiresNonFederation = true;
                NotEligibleForAIInitiatedPaidConstruction = true;
                NotEligibleForPlayerInitiatedPaidConstruction = true;
                break;
            case NodeBuildingType.HotelAndCasinoComplex:
                MaxPerPlanet = 2;
                MonthsToBuild_AI = 20;
                InfluenceLostWhenSabotaged = -5;
                RCILostOnSabotage[RCIBarType.PublicOrder] = 5;
                RCILostOnSabotage[RCIBarType.Economic] = 2;
                Priority = BuildingPriority.Normal;
                PermanentRCIModifier[RCIBarType.Economic] = 2;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Xenotime, 5000 );
                break;
            case NodeBuildingType.SpaceElevator:
                MaxPerPlanet = 2;
                MonthsToBuild_AI = 40;
                InfluenceLostWhenSabotaged = -40;
                RCILostOnSabotage[RCIBarType.Economic] = 20;
                RCILostOnSabotage[RCIBarType.Environmental] = 10;
                Priority = BuildingPriority.Normal;
                TechPrereq = TechType.SpaceElevator;
                ShipConstructionSpeedMultiplier = 1.1f;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Terbium, 5000 );
                break;
            case NodeBuildingType.AcutianIndustrialSabotageLaunchpad:
                MaxPerPlanet = 1;
                MonthsToBuild_AI = 180;
                InfluenceLostWhenSabotaged = -100;
                Priority = BuildingPriority.High;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                RequiresGameSecond = 7200 * 2 + 3600;
                RequiresNonFederation = true;
                NotEligibleForAIInitiatedPaidConstruction = true;
                NotEligibleForPlayerInitiatedPaidConstruction = true;
                break;
            case NodeBuildingType.AIEnhancedResearchCenter:
                MaxPerPlanet = 3;
                MonthsToBuild_AI = 50;
                InfluenceLostWhenSabotaged = -50;
                RCILostOnSabotage[RCIBarType.PublicOrder] = 10;
                RCILostOnSabotage[RCIBarType.Economic] = 2;
                Priority = BuildingPriority.Normal;
                ScientificResearchMultiplier = 1.05f;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Perovskite, 10000 );
                break;
            case NodeBuildingType.BoarineIsolationShield:
                MaxPerPlanet = 1;
                MonthsToBuild_AI = 180;
                InfluenceLostWhenSabotaged = -500;
                RCILostOnSabotage[RCIBarType.PublicOrder] = 100;
                Priority = BuildingPriority.High;
                RequiredRaces.Add( RaceType.Boarine );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                RequiresGameSecond = 7200 * 2 + 3600;
                RequiresNonFederation = true;
                NotEligibleForAIInitiatedPaidConstruction = true;
                NotEligibleForPlayerInitiatedPaidConstruction = true;
                break;
            case NodeBuildingType.WirelessCommunicationsInfrastructure:
                MaxPerPlanet = 1;
                MonthsToBuild_AI = 40;
                InfluenceLostWhenSabotaged = -200;
                RCILostOnSabotage[RCIBarType.Economic] = 5;
                RCILostOnSabotage[RCIBarType.PublicOrder] = 15;
                Priority = BuildingPriority.Normal;
                PermanentRCIModifier[RCIBarType.Economic] = 5;
                // Lists six races allowed to build this. An owner of any other race fails the
                // RequiredRaces check in GetIsValidFor.
                RequiredRaces.AddRange( new RaceType[] { RaceType.Acutian, RaceType.Andor, RaceType.Boarine,
                    RaceType.Evuck, RaceType.Peltian, RaceType.Skylaxian } );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Perovskite, 8000 );
                break;
            case NodeBuildingType.ExoZoologicalPark:
                MaxPerPlanet = 1;
                MonthsToBuild_AI = 40;
                InfluenceLostWhenSabotaged = -100;
                RCILostOnSabotage[RCIBarType.PublicOrder] = 5;
                RCILostOnSabotage[RCIBarType.Environmental] = 5;
                Priority = BuildingPriority.Normal;
                PermanentRCIModifier[RCIBarType.PublicOrder] = 3;
                PermanentRCIModifier[RCIBarType.Environmental] = 3;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Molybdenum, 8000 );
                break;
            case NodeBuildingType.TeachingHospital:
                MaxPerPlanet = 4;
                MonthsToBuild_AI = 35;
                InfluenceLostWhenSabotaged = -75;
                RCILostOnSabotage[RCIBarType.Medical] = 5;
                RCILostOnSabotage[RCIBarType.Environmental] = 5;
                Priority = BuildingPriority.Normal;
                PermanentRCIModifier[RCIBarType.Medical] = 2;
                RequiredRaces.AddRange( new RaceType[] { RaceType.Boarine, RaceType.Evuck,
                    RaceType.Peltian, RaceType.Skylaxian } );
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Cesium, 8000 );
                break;
            case NodeBuildingType.PlanetaryHistoryMuseum:
                MaxPerPlanet = 1;
                MonthsToBuild_AI = 14;
                InfluenceLostWhenSabotaged = -30;
                RCILostOnSabotage[RCIBarType.PublicOrder] = 5;
                RCILostOnSabotage[RCIBarType.Economic] = 1;
                Priority = BuildingPriority.Normal;
                PermanentRCIModifier[RCIBarType.Medical] = 1;
                PermanentRCIModifier[RCIBarType.Economic] = 1;
                PermanentRCIModifier[RCIBarType.Environmental] = 1;
                PermanentRCIModifier[RCIBarType.PublicOrder] = 1;
                RequiredRaces.AddRange( new RaceType[] { RaceType.Boarine, RaceType.Burlust, RaceType.Evuck,
                    RaceType.Peltian, RaceType.Skylaxian } );
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Xenotime, 8000 );
                break;
            case NodeBuildingType.University:
                MaxPerPlanet = 3;
                MonthsToBuild_AI = 18;
                InfluenceLostWhenSabotaged = -100;
                RCILostOnSabotage[RCIBarType.PublicOrder] = 100;
                Priority = BuildingPriority.Normal;
                PermanentRCIModifier[RCIBarType.Medical] = 1;
                PermanentRCIModifier[RCIBarType.Economic] = 1;
                PermanentRCIModifier[RCIBarType.Environmental] = 1;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Cesium, 8000 );
                break;
            case NodeBuildingType.SpaceBasedTelescope:
                MaxPerPlanet = 2;
                MonthsToBuild_AI = 25;
                InfluenceLostWhenSabotaged = -30;
                RCILostOnSabotage[RCIBarType.PublicOrder] = 3;
                Priority = BuildingPriority.Normal;
                ScientificResearchMultiplier = 1.05f;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Perovskite, 8000 );
                break;
            case NodeBuildingType.CesiumProcessingPlant:
            case NodeBuildingType.MolybdenumProcessingPlant:
            case NodeBuildingType.PerovskiteProcessingPlant:
            case NodeBuildingType.TerbiumProcessingPlant:
            case NodeBuildingType.UraniumProcessingPlant:
            case NodeBuildingType.XenotimeProcessingPlant:
            case NodeBuildingType.CesiumMine:
            case NodeBuildingType.MolybdenumMine:
            case NodeBuildingType.PerovskiteMine:
            case NodeBuildingType.TerbiumMine:
            case NodeBuildingType.UraniumMine:
            case NodeBuildingType.XenotimeMine:
                // The twelve resource buildings share these values: a cap of 45 per planet, 3
                // influence and 3 Economic lost on sabotage. They never set TechPrereq or
                // MonthsToBuild_AI, so the player build time comes out as the floor of 18.
                InfluenceLostWhenSabotaged = 3;
                MaxPerPlanet = 45;
                RCILostOnSabotage[RCIBarType.Economic] = 3;
                // The first nested switch pairs each mine and processing plant with the raw
                // resource it boosts. Every type reaching this case matches exactly one pair.
                switch ( Type )
                {
                    case NodeBuildingType.CesiumProcessingPlant:
                    case NodeBuildingType.CesiumMine:
                        BoostsResource = PlanetRawResourceType.Cesium;
                        break;
                    case NodeBuildingType.MolybdenumProcessingPlant:
                    case NodeBuildingType.MolybdenumMine:
                        BoostsResource = PlanetRawResourceType.Molybdenum;
                        break;
                    case NodeBuildingType.PerovskiteProcessingPlant:
                    case NodeBuildingType.PerovskiteMine:
                        BoostsResource = PlanetRawResourceType.Perovskite;
                        break;
                    case NodeBuildingType.TerbiumProcessingPlant:
                    case NodeBuildingType.TerbiumMine:
                        BoostsResource = PlanetRawResourceType.Terbium;
                        break;
                    case NodeBuildingType.UraniumProcessingPlant:
                    case NodeBuildingType.UraniumMine:
                        BoostsResource = PlanetRawResourceType.Uranium;
                        break;
                    case NodeBuildingType.XenotimeProcessingPlant:
                    case NodeBuildingType.XenotimeMine:
                        BoostsResource = PlanetRawResourceType.Xenotime;
                        break;
                }
                // The second nested switch separates plants from mines. It sets the kind flag and
                // the paid-construction cost, and for plants it also sets the mine type that must
                // outnumber them.
                switch ( Type )
                {
                    case NodeBuildingType.CesiumProcessingPlant:
                        IsResourceProcessingPlant = true;
                        RequiresMoreOfTypeThanMe = NodeBuildingType.CesiumMine;
                        // A processing plant costs 50000 for AI-initiated construction and 25000
                        // for the player after halving.
                        SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Cesium, 50000 );
                        break;
                    case NodeBuildingType.MolybdenumProcessingPlant:
                        IsResourceProcessingPlant = true;
                        RequiresMoreOfTypeThanMe = NodeBuildingType.MolybdenumMine;
                        SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Cesium, 50000 );
                        break;
                    case NodeBuildingType.PerovskiteProcessingPlant:
                        IsResourceProcessingPlant = true;
                        RequiresMoreOfTypeThanMe = NodeBuildingType.PerovskiteMine;
                        SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Cesium, 50000 );
                        break;
                    case NodeBuildingType.TerbiumProcessingPlant:
                        IsResourceProcessingPlant = true;
                        RequiresMoreOfTypeThanMe = NodeBuildingType.TerbiumMine;
                        SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Cesium, 50000 );
                        break;
                    case NodeBuildingType.UraniumProcessingPlant:
                        IsResourceProcessingPlant = true;
                        RequiresMoreOfTypeThanMe = NodeBuildingType.UraniumMine;
                        SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Cesium, 50000 );
                        break;
                    case NodeBuildingType.XenotimeProcessingPlant:
                        IsResourceProcessingPlant = true;
                        RequiresMoreOfTypeThanMe = NodeBuildingType.XenotimeMine;
                        SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Cesium, 50000 );
                        break;
                    case NodeBuildingType.CesiumMine:
                    case NodeBuildingType.MolybdenumMine:
                    case NodeBuildingType.PerovskiteMine:
                    case NodeBuildingType.TerbiumMine:
                    case NodeBuildingType.UraniumMine:
                    case NodeBuildingType.XenotimeMine:
                        IsResourceMine = true;
                        // A mine costs 15000 for the AI and 7500 for the player. Mines leave
                        // RequiresMoreOfTypeThanMe unset, so the mine-count check in GetIsValidFor
                        // skips them.
                        SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Cesium, 15000 );
                        break;
                }
                break;
            // A terraforming kit sets only its race, the kit flag and a cost. Its MaxPerPlanet and
            // build months stay 0. Post-processing later bars it from random and AI-initiated paid
            // construction, but player-initiated paid construction stays allowed, so the cost must
            // be defined.
            case NodeBuildingType.TerraformingKit_Acutian:
                RequiredRaces.Add( RaceType.Acutian );
                IsTerraformingKit = true;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Perovskite, 50000 );
                break;
            case NodeBuildingType.TerraformingKit_Andor:
                RequiredRaces.Add( RaceType.Andor );
                IsTerraformingKit = true;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Perovskite, 30000 );
                break;
            case NodeBuildingType.TerraformingKit_Boarine:
                RequiredRaces.Add( RaceType.Boarine );
                IsTerraformingKit = true;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Terbium, 50000 );
                break;
            case NodeBuildingType.TerraformingKit_Burlust:
                RequiredRaces.Add( RaceType.Burlust );
                IsTerraformingKit = true;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Uranium, 50000 );
                break;
            case NodeBuildingType.TerraformingKit_Evuck:
                RequiredRaces.Add( RaceType.Evuck );
                IsTerraformingKit = true;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Xenotime, 50000 );
                break;
            case NodeBuildingType.TerraformingKit_Peltian:
                RequiredRaces.Add( RaceType.Peltian );
                IsTerraformingKit = true;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Molybdenum, 25000 );
                break;
            case NodeBuildingType.TerraformingKit_Thoraxian:
                RequiredRaces.Add( RaceType.Thoraxian );
                IsTerraformingKit = true;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Molybdenum, 50000 );
                break;
            case NodeBuildingType.TerraformingKit_Skylaxian:
                RequiredRaces.Add( RaceType.Skylaxian );
                IsTerraformingKit = true;
                SetResourcesRequiredForPaidConstruction( PlanetRawResourceType.Terbium, 50000 );
                break;
            // An Acutian industry building sets only its industry, a benefit of 25, 50 or 100, the
            // Acutian race, and destruction on capture. Post-processing then sets all three
            // NotEligible flags, and GetIsValidFor always rejects it.
            case NodeBuildingType.AcutianIndustry_DroneServiceStation:
                RelatedAcutianIndustry = AcutianIndustryType.Transportation;
                AcutianIndustryBenefit = 100;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_GPSSatellite:
                RelatedAcutianIndustry = AcutianIndustryType.Transportation;
                AcutianIndustryBenefit = 25;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_SubwayDepot:
                RelatedAcutianIndustry = AcutianIndustryType.Transportation;
                AcutianIndustryBenefit = 50;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_SwitchingStation:
                RelatedAcutianIndustry = AcutianIndustryType.Communications;
                AcutianIndustryBenefit = 50;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_CommTower:
                RelatedAcutianIndustry = AcutianIndustryType.Communications;
                AcutianIndustryBenefit = 20;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_BroadcastStation:
                RelatedAcutianIndustry = AcutianIndustryType.Communications;
                AcutianIndustryBenefit = 100;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_ElectricSubStation:
                RelatedAcutianIndustry = AcutianIndustryType.PublicUtilities;
                AcutianIndustryBenefit = 100;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_OilPumps:
                RelatedAcutianIndustry = AcutianIndustryType.PublicUtilities;
                AcutianIndustryBenefit = 50;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_OilTreatmentsystem:
                RelatedAcutianIndustry = AcutianIndustryType.PublicUtilities;
                AcutianIndustryBenefit = 25;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_Mine:
                RelatedAcutianIndustry = AcutianIndustryType.Mining;
                AcutianIndustryBenefit = 100;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_OreTreatmentPlant:
                RelatedAcutianIndustry = AcutianIndustryType.Mining;
                AcutianIndustryBenefit = 50;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_Foundry:
                RelatedAcutianIndustry = AcutianIndustryType.Mining;
                AcutianIndustryBenefit = 25;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_MunicipalSupplyStation:
                RelatedAcutianIndustry = AcutianIndustryType.Services;
                AcutianIndustryBenefit = 100;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_RechargeStation:
                RelatedAcutianIndustry = AcutianIndustryType.Services;
                AcutianIndustryBenefit = 25;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_TuneUpShop:
                RelatedAcutianIndustry = AcutianIndustryType.Services;
                AcutianIndustryBenefit = 50;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_DistributionCenter:
                RelatedAcutianIndustry = AcutianIndustryType.WholesaleTrade;
                AcutianIndustryBenefit = 100;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_Warehouse:
                RelatedAcutianIndustry = AcutianIndustryType.WholesaleTrade;
                AcutianIndustryBenefit = 50;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_TransportTruck:
                RelatedAcutianIndustry = AcutianIndustryType.WholesaleTrade;
                AcutianIndustryBenefit = 25;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_Bank:
                RelatedAcutianIndustry = AcutianIndustryType.Finance;
                AcutianIndustryBenefit = 25;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_StockExchange:
                RelatedAcutianIndustry = AcutianIndustryType.Finance;
                AcutianIndustryBenefit = 50;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_CurrencyMint:
                RelatedAcutianIndustry = AcutianIndustryType.Finance;
                AcutianIndustryBenefit = 100;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_AgentsOffice:
                RelatedAcutianIndustry = AcutianIndustryType.Insurance;
                AcutianIndustryBenefit = 100;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_ClaimsBuilding:
                RelatedAcutianIndustry = AcutianIndustryType.Insurance;
                AcutianIndustryBenefit = 50;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_PayoutsOffice:
                RelatedAcutianIndustry = AcutianIndustryType.Insurance;
                AcutianIndustryBenefit = 25;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_RealtorsStation:
                RelatedAcutianIndustry = AcutianIndustryType.RealEstate;
                AcutianIndustryBenefit = 50;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_SurveyorsPost:
                RelatedAcutianIndustry = AcutianIndustryType.RealEstate;
                AcutianIndustryBenefit = 25;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_ArchitectsOffice:
                RelatedAcutianIndustry = AcutianIndustryType.RealEstate;
                AcutianIndustryBenefit = 100;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_PartsFactory:
                RelatedAcutianIndustry = AcutianIndustryType.Construction;
                AcutianIndustryBenefit = 50;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_AssemblyLine:
                RelatedAcutianIndustry = AcutianIndustryType.Construction;
                AcutianIndustryBenefit = 100;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_EngineeringOffice:
                RelatedAcutianIndustry = AcutianIndustryType.Construction;
                AcutianIndustryBenefit = 25;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_Store:
                RelatedAcutianIndustry = AcutianIndustryType.RetailTrade;
                AcutianIndustryBenefit = 25;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_ShoppingMall:
                RelatedAcutianIndustry = AcutianIndustryType.RetailTrade;
                AcutianIndustryBenefit = 100;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_UpgradeShop:
                RelatedAcutianIndustry = AcutianIndustryType.RetailTrade;
                AcutianIndustryBenefit = 50;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_TargetRange:
                RelatedAcutianIndustry = AcutianIndustryType.Entertainment;
                AcutianIndustryBenefit = 25;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_DigitalLibrary:
                RelatedAcutianIndustry = AcutianIndustryType.Entertainment;
                AcutianIndustryBenefit = 100;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_ZooofBreathers:
                RelatedAcutianIndustry = AcutianIndustryType.Entertainment;
                AcutianIndustryBenefit = 50;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_BinaryPoetryNook:
                RelatedAcutianIndustry = AcutianIndustryType.Arts;
                AcutianIndustryBenefit = 25;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_DigitalOrchestraHall:
                RelatedAcutianIndustry = AcutianIndustryType.Arts;
                AcutianIndustryBenefit = 100;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_HolographicArtMuseum:
                RelatedAcutianIndustry = AcutianIndustryType.Arts;
                AcutianIndustryBenefit = 50;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_Laboratory:
                RelatedAcutianIndustry = AcutianIndustryType.Scientific;
                AcutianIndustryBenefit = 50;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_Telescope:
                RelatedAcutianIndustry = AcutianIndustryType.Scientific;
                AcutianIndustryBenefit = 25;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_DataCenter:
                RelatedAcutianIndustry = AcutianIndustryType.Scientific;
                AcutianIndustryBenefit = 100;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_ComputationalComplex:
                RelatedAcutianIndustry = AcutianIndustryType.Technical;
                AcutianIndustryBenefit = 100;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_TechincalSupportCenter:
                RelatedAcutianIndustry = AcutianIndustryType.Technical;
                AcutianIndustryBenefit = 50;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_RepairDrone:
                RelatedAcutianIndustry = AcutianIndustryType.Technical;
                AcutianIndustryBenefit = 25;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_RecyclingCenter:
                RelatedAcutianIndustry = AcutianIndustryType.WasteManagement;
                AcutianIndustryBenefit = 25;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_DisassemblyPlant:
                RelatedAcutianIndustry = AcutianIndustryType.WasteManagement;
                AcutianIndustryBenefit = 100;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_ChemicalTreatmentFacility:
                RelatedAcutianIndustry = AcutianIndustryType.WasteManagement;
                AcutianIndustryBenefit = 50;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_SpySatellite:
                RelatedAcutianIndustry = AcutianIndustryType.Defense;
                AcutianIndustryBenefit = 25;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_Weaponsmith:
                RelatedAcutianIndustry = AcutianIndustryType.Defense;
                AcutianIndustryBenefit = 50;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            case NodeBuildingType.AcutianIndustry_TrainingFacility:
                RelatedAcutianIndustry = AcutianIndustryType.Defense;
                AcutianIndustryBenefit = 100;
                RequiredRaces.Add( RaceType.Acutian );
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                break;
            #endregion
            // Any NodeBuildingType without a case stops Initialize with this exception. A newly
            // added enum value needs a case here, even an empty one, before Initialize can run.
            default:
                throw new Exception( "NodeBuildingTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!" );
        }
        if ( ShouldCount )
        {
            // Derives the player build time from the AI value with a minimum of 18 months.
            // MeatVats goes from 10 to 18, SolarShield stays at 30, and a type whose AI value is
            // 0, such as a terraforming kit, gets 18.
            this.MonthsToBuild_Player = this.MonthsToBuild_AI;
            if ( MonthsToBuild_Player < 18 )
                this.MonthsToBuild_Player = 18;

            // This runs after the switch, so it overrides any value a kit's case might set for
            // these two flags.
            if ( this.IsTerraformingKit )
            {
                this.NotEligibleForRandomConstruction = true;
                this.NotEligibleForAIInitiatedPaidConstruction = true;
            }
            // Any Acutian industry building is barred from every construction route, whatever its
            // case set.
            if ( this.RelatedAcutianIndustry != AcutianIndustryType.None )
            {
                this.NotEligibleForAIInitiatedPaidConstruction = true;
                this.NotEligibleForRandomConstruction = true;
                this.NotEligibleForPlayerInitiatedPaidConstruction = true;
            }

            // If both paid-construction routes are closed, no cost should exist. Otherwise a cost
            // is required. A mismatch only writes a debug log line and does not stop construction
            // of the record. For example, an Acutian building has both flags set and no cost, so
            // nothing is logged. A SolarShield has neither flag set and costs 60000, so nothing is
            // logged either.
            if ( this.NotEligibleForAIInitiatedPaidConstruction && this.NotEligibleForPlayerInitiatedPaidConstruction )
            {
                if ( ResourceTypeRequiredForPaidConstruction != PlanetRawResourceType.None ||
                    ResourceCountRequiredForPaidConstruction_AI > 0 )
                    ZenmevelDebugging.ZenmevelDebugLogSingleLine( "ResourceTypeRequiredForPaidConstruction defined for " + this.Type + " and should not be!", Verbosity.Displayed );

            }
            else
            {
                if ( ResourceTypeRequiredForPaidConstruction == PlanetRawResourceType.None ||
                    ResourceCountRequiredForPaidConstruction_AI <= 0 )
                    ZenmevelDebugging.ZenmevelDebugLogSingleLine( "No ResourceTypeRequiredForPaidConstruction defined for " + this.Type, Verbosity.Displayed );

            }

            // The localization key is built from the enum name, for example
            // "NodeBuildingType_Name_SolarShield".
            this.Name = Language.Current.GetValue( "NodeBuildingType_Name_" + this.Type );
            // Acutian industry buildings share one description template. It is filled with the
            // localized industry name as argument 0 and AcutianIndustryBenefit as argument 1.
            // Every other type uses its own "NodeBuildingType_Desc_" key.
            if ( this.RelatedAcutianIndustry != AcutianIndustryType.None )
                this.Description = string.Format( Language.Current.GetValue( "NodeBuildingType_AcutianDesc" ),
                    Language.Current.GetValue( "AcutianIndustryType_" + this.RelatedAcutianIndustry ),
                    AcutianIndustryBenefit );
            else
                this.Description = Language.Current.GetValue( "NodeBuildingType_Desc_" + this.Type );

        }
    }

    /// <summary>
    /// Stores the resource and its AI count, and derives the player count as half the AI count
    /// rounded up. It is public, so a later call changes the one shared record that Lookup hands to
    /// every caller. Initialize reads these values only while building its tables.
    /// </summary>
    public void SetResourcesRequiredForPaidConstruction( PlanetRawResourceType ResourceType, int Count )
    {
        this.ResourceTypeRequiredForPaidConstruction = ResourceType;
        this.ResourceCountRequiredForPaidConstruction_AI = Count;
        // The division is done in float before rounding up. For example, a count of 5000 gives
        // 2500, and an odd count such as 15001 would give 7501.
        this.ResourceCountRequiredForPaidConstruction_Player = Mathf.CeilToInt( Count / 2f );
    }

    /// <summary>
    /// Indexed by (int)NodeBuildingType. It holds a record for every value below Length, including
    /// None, once Initialize has run.
    /// </summary>
    public static readonly NodeBuildingTypeData[] Lookup = new NodeBuildingTypeData[(int)NodeBuildingType.Length];
    /// <summary>
    /// Holds every record with a non-empty Name, sorted by Name with string.CompareTo after
    /// Initialize fills it.
    /// </summary>
    public static readonly List<NodeBuildingTypeData> ListByAlpha = new List<NodeBuildingTypeData>();
    /// <summary>
    /// Holds, for each raw resource, the largest AI paid-construction count of any building costing
    /// that resource. For example, Perovskite ends at 60000 (SolarShield and SolettaArray beat the
    /// 50000 terraforming kits), Cesium at 50000 and Uranium at 50000.
    /// </summary>
    public static readonly int[] MaxBuildingCostPerResource_AI = new int[(int)PlanetRawResourceType.Length];
    /// <summary>
    /// Indexed by raw resource type. Each slot points to the processing plant that boosts that
    /// resource and stays null for resources without one.
    /// </summary>
    public static readonly NodeBuildingTypeData[] ResourceProcessingPlants = new NodeBuildingTypeData[(int)PlanetRawResourceType.Length];
    /// <summary>
    /// Indexed like ResourceProcessingPlants, but each slot points to the mine for that resource.
    /// </summary>
    public static readonly NodeBuildingTypeData[] ResourceMines = new NodeBuildingTypeData[(int)PlanetRawResourceType.Length];
    /// <summary>
    /// Makes Initialize run only once. The flag is set before the loop, so a second call returns at
    /// once, even if the first call threw partway through.
    /// </summary>
    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;
        // Walks every enum value from 0 up to, but not including, Length. This also constructs the
        // None record, which throws nothing and stays unnamed.
        for ( NodeBuildingType Type = 0; Type < NodeBuildingType.Length; Type++ )
        {
            NodeBuildingTypeData NBTD = new NodeBuildingTypeData( Type );
            Lookup[(int)Type] = NBTD;
            // The None record has an empty Name, so it never enters ListByAlpha.
            if ( NBTD.Name.Length > 0 )
                ListByAlpha.Add( NBTD );
            // Keeps a running maximum. Types with no cost are skipped by the None test, and a
            // count of -1 could never beat the array's starting value of 0 anyway.
            if ( NBTD.ResourceTypeRequiredForPaidConstruction != PlanetRawResourceType.None &&
                MaxBuildingCostPerResource_AI[(int)NBTD.ResourceTypeRequiredForPaidConstruction] < NBTD.ResourceCountRequiredForPaidConstruction_AI )
                MaxBuildingCostPerResource_AI[(int)NBTD.ResourceTypeRequiredForPaidConstruction] = NBTD.ResourceCountRequiredForPaidConstruction_AI;
            // Only mines and processing plants set BoostsResource. If two records claimed the same
            // resource and kind, the later enum value would overwrite the earlier one.
            if ( NBTD.BoostsResource != PlanetRawResourceType.None )
            {
                if ( NBTD.IsResourceProcessingPlant )
                    ResourceProcessingPlants[(int)NBTD.BoostsResource] = NBTD;
                if ( NBTD.IsResourceMine )
                    ResourceMines[(int)NBTD.BoostsResource] = NBTD;
            }
        }
        // The sort runs once, after all records are in the list, so ListByAlpha is fully ordered
        // only when Initialize returns.
        ListByAlpha.Sort( delegate ( NodeBuildingTypeData Left, NodeBuildingTypeData Right )
        {
            return Left.Name.CompareTo( Right.Name );
        } );
    }

    public void PreloadAllImages()
    {
    }

    /// <summary>
    /// Decides whether this building may start on the given node. It checks general rules in a
    /// fixed order and returns false at the first one that fails, then applies rules specific to
    /// certain types. IgnoreTechRequirements skips only the TechPrereq check.
    /// IsForRandomConstruction only activates the NotEligibleForRandomConstruction check. The
    /// method reads node, owner and World state and changes nothing.
    /// </summary>
    public bool GetIsValidFor( MetaMapNode Node, bool IsForRandomConstruction, bool IgnoreTechRequirements )
    {
        // TechType.Length blocks the type even when IgnoreTechRequirements is true, because this
        // check comes before the tech test.
        if ( this.TechPrereq == TechType.Length )
            return false;
        // Rejects the building once the node already holds MaxPerPlanet of it. With a cap of 3 and
        // three built, 3 <= 3 rejects a fourth. A cap of 0 skips the check.
        if ( MaxPerPlanet > 0 && MaxPerPlanet <= Node.Buildings[this.Type] )
            return false;
        // The tech must be in the owner's researched set unless the caller asks to ignore tech.
        // TechType.None needs nothing.
        if ( !IgnoreTechRequirements && this.TechPrereq != TechType.None && !Node.Owner.State.ResearchedTechs.Contains( this.TechPrereq ) )
            return false;
        if ( RequiresPlanetType.Count > 0 && !RequiresPlanetType.Contains( Node.PlanetTypeData.Type ) )
            return false;
        if ( RequiredRaces.Count > 0 && !RequiredRaces.Contains( Node.Owner.Type ) )
            return false;
        // A positive RequiresGameSecond holds the building back until the world clock reaches it,
        // for example 18000 for the Burlust, Thoraxian, Acutian launchpad and Boarine buildings.
        if ( RequiresGameSecond > 0 && World.Instance.GetGameSecond() < RequiresGameSecond )
            return false;
        // IsUnique counts buildings anywhere in the world, not only on this node, including ones
        // still under construction.
        if ( IsUnique && World.Instance.GetBuildingExistsOrIsUnderConstructionAnywhere( this.Type, true ) )
            return false;
        // Only the exact Federation alliance blocks; owners in no alliance or in another alliance
        // pass.
        if ( this.RequiresNonFederation && Node.Owner.State.CurrentAlliance == AllianceType.Federation )
            return false;
        // Every Acutian industry building is rejected here for any caller and any node.
        if ( this.RelatedAcutianIndustry != AcutianIndustryType.None )
            return false;
        if ( NotEligibleForRandomConstruction && IsForRandomConstruction )
            return false;
        // A processing plant needs more of its mine than of itself on the node. With 2 mines and 2
        // plants, 2 <= 2 rejects a third plant. With 3 mines, it is allowed.
        if ( this.RequiresMoreOfTypeThanMe != NodeBuildingType.None && Node.Buildings[RequiresMoreOfTypeThanMe] <= Node.Buildings[Type] )
            return false;
        // Rejects mines and processing plants once this node's direct monthly income of their
        // resource is 4000 or more. At 3999 they are still valid.
        if ( this.BoostsResource != PlanetRawResourceType.None && Node.GetMonthlyDirectResourceIncome( this.BoostsResource ) >= 4000 )
            return false;
        switch ( this.Type )
        {
            case NodeBuildingType.SolarShield:
            case NodeBuildingType.SolettaArray:
                if ( Node.Owner.Compatibility[Node.PlanetTypeData.Type] >= 1f ) // adjusting from hostile environment only
                    return false;
                break;
            case NodeBuildingType.PeltianAsteroidPerturber:
                if ( !Node.Owner.State.GetIsAttackingAny() && !Node.Owner.State.GetIsUnderAttack() ) // only useful when attacking or under attach
                    return false;
                if ( Node.Owner.State.GetCompatibilityFor( Node ) < 1f ) //this does need the compat to be 100% same as the other two though, just as good as racial home world
                    return false;
                break;
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Acutian:
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Andor:
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Boarine:
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Burlust:
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Skylaxian:
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Thoraxian:
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Peltian:
                // Each tower variant maps to one target race through World. The owner must hold an
                // attitude of -100 or lower toward that race.
                RaceType RaceTowerTargets = World.Instance.GetRaceForEvucksTower( this.Type );
                if ( Node.Owner.State.GetAttitude( RaceTowerTargets ) > -100 )
                    return false;
                break;
            case NodeBuildingType.SkylaxianCyberwarfareFacility:
                //any robotic race, who is not in the same alliance as the sky races (or, if sky races are not in an alliance, then a different race)
                //and who the skys don't like
                bool foundEligibleTarget = false;
                // The delegate cannot stop the iteration, so the flag makes every later call
                // return at once after the first match. A race qualifies if it is robotic, is not
                // in the same non-None alliance as the owner, and the owner's attitude toward it
                // is -100 or lower.
                World.Instance.DoForRacesMeeting( null, delegate ( RaceState Race )
                {
                    if ( foundEligibleTarget )
                        return;
                    if ( !Race.TypeData.IsRobotic )
                        return;
                    // Two races with AllianceType.None do not count as allies here, so the owner
                    // can target such a race even when the owner is also unaligned.
                    if ( Race.CurrentAlliance != AllianceType.None && Race.CurrentAlliance == Node.Owner.State.CurrentAlliance )
                        return;
                    if ( Node.Owner.State.GetAttitude( Race.TypeData.Type ) > -100 )
                        return;
                    foundEligibleTarget = true;
                } );
                if ( !foundEligibleTarget )
                    return false;
                break;
            case NodeBuildingType.ThoraxianSearchAndDestroyCommandCenter:
                // The owner must hold at least two planets. With one planet, the command center is
                // rejected.
                if ( Node.Owner.State.GetNumberOfOwnedPlanets() < 2 )
                    return false;
                break;
            case NodeBuildingType.AcutianIndustrialSabotageLaunchpad:
                bool foundBadEconPlanet = false;
                // Scans the owner's planets, with the same stop flag as above. One planet whose
                // Economic value is below 0 is enough. A value of exactly 0 does not count.
                Node.Owner.State.DoForPlanets( delegate ( MetaMapNode planet )
                {
                    if ( foundBadEconPlanet )
                        return;
                    if ( planet.GetRCIValue( RCIBarType.Economic ) >= 0 )
                        return;
                    foundBadEconPlanet = true;
                } );
                if ( !foundBadEconPlanet )
                    return false;
                break;
            case NodeBuildingType.BoarineIsolationShield:
                //at least one race that is very very angry at the player
                bool foundTroll = false;
                // Any met race toward which the owner's attitude is -50 or lower makes the shield
                // valid. Alliance and race kind are not checked here.
                World.Instance.DoForRacesMeeting( null, delegate ( RaceState Race )
                {
                    if ( foundTroll )
                        return;
                    if ( Node.Owner.State.GetAttitude( Race.TypeData.Type ) > -50 )
                        return;
                    foundTroll = true;
                } );
                if ( !foundTroll )
                    return false;
                break;
        }
        return true;
    }

    /// <summary>
    /// Applies one month of effects for a single building of this type on Node. Month is tested
    /// with modulo, so effects fire on fixed multiples of the month count. For example, month 18
    /// triggers the fusion plant's 9-month and the VR center's 6-month effects together. Types
    /// without a case do nothing. The perturber and the Thoraxian center share the node's
    /// MonthsUntilNextRogueAsteroidOrThoraxianHunter counter.
    /// </summary>
    public void DoBuildingMonthLogic( MetaMapNode Node, int Month )
    {
        switch ( Type )
        {
            // The shift of 5 happens only while Environmental is below 0, so a positive bar is
            // left alone even on a ninth month.
            case NodeBuildingType.NuclearFusionPlants:
                //every 9 months, +5 to environmental, to negate the permanent environmental decreases from pollution
                if ( Month % 9 == 0 && Node.GetRCIValue( RCIBarType.Environmental ) < 0 )
                    Node.ShiftRCIValue( RCIBarType.Environmental, 5, false );
                break;
            case NodeBuildingType.VirtualRealityCenters:
                //every 6 months, +1 public order, if less than 0
                if ( Month % 6 == 0 && Node.GetRCIValue( RCIBarType.PublicOrder ) < 0 )
                    Node.ShiftRCIValue( RCIBarType.PublicOrder, 1, false );
                break;
            // Unlike the two cases above, this shift does not depend on the current bar values.
            case NodeBuildingType.QuantumPowerPlants:
                //every 3 months, +1 economic and 1 environmental
                if ( Month % 3 == 0 )
                {
                    Node.ShiftRCIValue( RCIBarType.Economic, 1, false );
                    Node.ShiftRCIValue( RCIBarType.Environmental, 1, false );
                }
                break;
            // The timer value 0 means no countdown is running. On that month the code only draws a
            // new delay, so nothing spawns in the same month the timer is started.
            case NodeBuildingType.PeltianAsteroidPerturber:
                //every 30-90 months, spawn a rogue asteroid anywhere on the map edges
                if ( Node.MonthsUntilNextRogueAsteroidOrThoraxianHunter == 0 )
                {
                    //first time shield is built, set the initial timer
                    Node.MonthsUntilNextRogueAsteroidOrThoraxianHunter = Configuration.PermanentRandom.NextInclus( 30, 90 );
                }
                else
                {
                    // Counts down one per month. The month the value reaches 0, the asteroid
                    // spawns at a random entry of World.Instance.PotentialPirateSpawnPoints. The
                    // next month finds 0 again and draws a fresh delay. For example, a draw of 30
                    // spawns 30 months later, and the next draw happens the month after that.
                    Node.MonthsUntilNextRogueAsteroidOrThoraxianHunter--;
                    if ( Node.MonthsUntilNextRogueAsteroidOrThoraxianHunter == 0 )
                        MetaMapNode.CreateNewOnServerOnly( MetaMapNodeType.RogueAsteroid, World.Instance.
                            PotentialPirateSpawnPoints[Configuration.PermanentRandom.Next( 0,
                            World.Instance.PotentialPirateSpawnPoints.Count )].ToVector2(), Node.Owner );
                }
                break;
            // Uses the same countdown and redraw cycle as the perturber, but the fleet is created
            // at this node's own Location instead of a spawn point.
            case NodeBuildingType.ThoraxianSearchAndDestroyCommandCenter:
                //every 30-90 months, spawn a thoraxian hunter fleet at the planet (does trigger on the launch pad too...for now)
                if ( Node.MonthsUntilNextRogueAsteroidOrThoraxianHunter == 0 )
                {
                    //first time shield is built, set the initial timer
                    Node.MonthsUntilNextRogueAsteroidOrThoraxianHunter = Configuration.PermanentRandom.NextInclus( 30, 90 );
                }
                else
                {
                    Node.MonthsUntilNextRogueAsteroidOrThoraxianHunter--;
                    if ( Node.MonthsUntilNextRogueAsteroidOrThoraxianHunter == 0 )
                        MetaMapNode.CreateNewOnServerOnly( MetaMapNodeType.ThoraxianHunterFleet, Node.Location, Node.Owner );
                }
                break;
            // Runs every month with no modulo gate. It lowers Economic by 1 on each planet whose
            // owner differs from this node's owner and is not in the same non-None alliance.
            case NodeBuildingType.AcutianIndustrialSabotageLaunchpad:
                //each month, the launch pad will decay the economic level of all enemy planets
                World.Instance.DoForPlanets( delegate ( MetaMapNode planet )
                {
                    if ( planet.Owner == Node.Owner ) //don't target self
                        return;
                    // Two owners that both have AllianceType.None are not treated as allies, so
                    // their planets still lose Economic.
                    if ( planet.Owner.State.CurrentAlliance != AllianceType.None &&
                        planet.Owner.State.CurrentAlliance == Node.Owner.State.CurrentAlliance )
                        return; //don't sap ally planets
                    planet.ShiftRCIValue( RCIBarType.Economic, -1, false );
                } );
                break;
            // This fires on every twentieth month regardless of the current Public Order value.
            case NodeBuildingType.WirelessCommunicationsInfrastructure:
                //boost this planet by +1 PO level after every 20 months
                if ( Month % 20 == 0 )
                    Node.ShiftRCIValue( RCIBarType.PublicOrder, 1, false );
                break;
        }
    }

    /// <summary>
    /// Applies the results of sabotaging this building on Node. Influence changes happen only when
    /// FromPlayerSabotage is true. Acutian industry buildings use random rolls scaled by the node's
    /// industry value, and other types shift influence by GetInfluenceLostWhenSabotaged. RCI bar
    /// losses then apply for any source, except that SolarShield or SolettaArray at full
    /// compatibility grants 40 Medical instead. DoPredictionOnly is forwarded to every
    /// ShiftInfluence and ShiftRCIValue call.
    /// </summary>
    public void DoSabotageConsequences( MetaMapNode Node, bool FromPlayerSabotage, bool DoPredictionOnly )
    {
        if ( FromPlayerSabotage )
        {

            if ( this.RelatedAcutianIndustry != AcutianIndustryType.None )
            {
                // The node's value for this industry acts both as the chance of any effect and as
                // the base of the influence amount.
                float ChanceToHaveEffect = Node.GetAcutianIndustryValue( this.RelatedAcutianIndustry );
                // The first roll gates every Acutian outcome. A higher industry value makes some
                // effect more likely.
                if ( Configuration.PermanentRandom.Next( 0, 100 ) <= ChanceToHaveEffect )
                {
                    // With a CEO for the industry, one roll at 75% of the chance decides on an
                    // ActsOfTerrorism shift of the chance divided by 10, rounded up. For example,
                    // a chance of 40 needs a roll below 30 and shifts by 4.
                    if ( Node.GetHasAcutianCEOForIndustry( this.RelatedAcutianIndustry ) )
                    {

                        if ( Configuration.PermanentRandom.Next( 0, 100 ) < ChanceToHaveEffect * 0.75 )
                        {
                            int Influence = Mathf.CeilToInt( ChanceToHaveEffect / 10 );
                            Node.Owner.State.ShiftInfluence( InfluenceFactorType.ActsOfTerrorism, Influence, DoPredictionOnly );
                            // The same amount is also added to the node's running total of
                            // influence from destroyed Acutian buildings, whichever factor type
                            // was used.
                            Node.InfluenceChangeFromAcutianBuildingsDestroyed += Influence;
                        }
                    }
                    else
                    {
                        // Without a CEO, a roll at 25% of the chance gives ActsOfTerrorism of
                        // chance/20 rounded up. Failing that, a second, independent roll at 15% of
                        // the chance gives BackhandedDiplomacy of chance/25 rounded up. For
                        // example, a chance of 40 gives 2 via a roll below 10, or else 2 via a
                        // roll below 6, since 1.6 rounds up to 2.
                        if ( Configuration.PermanentRandom.Next( 0, 100 ) < ChanceToHaveEffect * 0.25 )
                        {
                            int Influence = Mathf.CeilToInt( ChanceToHaveEffect / 20 );
                            Node.Owner.State.ShiftInfluence( InfluenceFactorType.ActsOfTerrorism, Influence, DoPredictionOnly );
                            Node.InfluenceChangeFromAcutianBuildingsDestroyed += Influence;
                        }
                        else if ( Configuration.PermanentRandom.Next( 0, 100 ) < ChanceToHaveEffect * 0.15 )
                        {
                            //15% chance to get a net loss from this
                            int Influence = Mathf.CeilToInt( ChanceToHaveEffect / 25 );
                            Node.Owner.State.ShiftInfluence( InfluenceFactorType.BackhandedDiplomacy, Influence, DoPredictionOnly );
                            Node.InfluenceChangeFromAcutianBuildingsDestroyed += Influence;
                        }
                    }
                }
            }
            else
                Node.Owner.State.ShiftInfluence( InfluenceFactorType.ActsOfTerrorism, GetInfluenceLostWhenSabotaged( Node ), DoPredictionOnly );
        }

        // For SolarShield and SolettaArray on a planet the owner is already fully compatible with,
        // the 40 Medical bonus replaces the normal loss, and returning early skips the
        // RCILostOnSabotage loop entirely.
        switch ( this.Type )
        {
            case NodeBuildingType.SolarShield:
            case NodeBuildingType.SolettaArray:
                if ( Node.Owner.Compatibility[Node.PlanetTypeData.Type] >= 1f )
                {
                    Node.ShiftRCIValue( RCIBarType.Medical, 40, DoPredictionOnly ); //a way to counter the large loss in economic right after attempting to reverse one of these buildings' effects
                    return;
                }
                break;
        }
        // Walks the bars from Economic up to, but not including, Length and subtracts each
        // non-zero loss. For example, SolarShield elsewhere loses 50 Economic and 50 Public Order.
        for ( RCIBarType Type = RCIBarType.Economic; Type < RCIBarType.Length; Type++ )
        {
            if ( this.RCILostOnSabotage[Type] != 0 )
                Node.ShiftRCIValue( Type, -RCILostOnSabotage[Type], DoPredictionOnly );
        }
    }
    /// <summary>
    /// Returns the influence amount that DoSabotageConsequences passes to ShiftInfluence for
    /// non-Acutian buildings. It is usually the stored value, but a fully compatible SolarShield or
    /// SolettaArray yields -5 instead of its stored 100.
    /// </summary>
    public int GetInfluenceLostWhenSabotaged( MetaMapNode Node )
    {
        switch ( this.Type )
        {
            case NodeBuildingType.SolarShield:
            case NodeBuildingType.SolettaArray:
                // This reads the same compatibility test as DoSabotageConsequences, so both
                // methods pick the override branch under the same condition.
                if ( Node.Owner.Compatibility[Node.PlanetTypeData.Type] >= 1f )
                    return -5; //this building is pretty traumatic to remove, so better consolation prize from this one...and this can often lead to a net *gain* in influence
                break;
        }

        return this.InfluenceLostWhenSabotaged;
    }

    /// <summary>
    /// Converts the player build time, which is at least 18 months, into an effective duration
    /// through World.Instance.GetManufacturingEffectiveMonths. It always passes the world's
    /// PlayerTechs and RaceType.None, so the result does not depend on any node or owner.
    /// </summary>
    public int GetEffectiveDispatchDurationToBuild()
    {
        return World.Instance.GetManufacturingEffectiveMonths( this.MonthsToBuild_Player, World.Instance.PlayerTechs, RaceType.None );
    }
}
