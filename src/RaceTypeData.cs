/*
 * Defines one record per race holding behavior tuning, planet compatibility, population and
 * diplomacy ranges, colors, name parts, localized text and images. The constructor applies
 * per-race overrides in a large switch on top of the field defaults. Initialize constructs every
 * value from 0 up to Length into Lookup, adds every value except None to List, and sorts the
 * shared flock-type list only after all constructors have appended to it. State lazily links a
 * record to its matching RaceState in World.Instance.Races, and DoOnClearGameLogic drops those
 * links. None loads no images, but a second switch at the end of the constructor gives it the
 * Hydral names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class RaceTypeData {
    /// <summary>
    /// Sized by RaceType.Length, so every race value, None included, has a slot. Only Initialize
    /// fills it.
    /// </summary>
    public static RaceTypeData[] Lookup = new RaceTypeData[(int)RaceType.Length];
    /// <summary>
    /// Holds every record except None, in enum order, for code that needs to walk only real races.
    /// </summary>
    public static readonly List<RaceTypeData> List = new List<RaceTypeData>();
    /// <summary>
    /// Shared by all races: the set of flock types that have a positive FlagshipAIFrequency for at
    /// least one race, with no duplicates. It is sorted once at the end of Initialize.
    /// </summary>
    public static readonly List<FlockBehaviorType> AllFlagshipAIFlockTypes = new List<FlockBehaviorType>();

    public readonly RaceType Type;
    public readonly GameImage Icon;
    public readonly GameImage Portrait;
    public readonly GameImage BackgroundImage;
    public readonly MusicType MusicType;
    public readonly string Name = string.Empty;
    public readonly string NamePlural = string.Empty;
    public readonly string NameThirdPerson = string.Empty;
    public readonly string Description = string.Empty;

    /// <summary>
    /// Stays -1 unless a case sets it. Burlust keeps -1, and the other races use values from 0.1 to
    /// 0.85.
    /// </summary>
    public readonly float ShipHueShift = -1f;

    /// <summary>
    /// One float per planet type. Entries a race does not set, including None, stay 0. The named
    /// races use values from 0.1 to 5; for example, Burlust has Molten at 5 and IceDwarf at 0.1.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_PlanetType<float> Compatibility = new ZenmevelEnumIndexedArray_PlanetType<float>( PlanetType.Length );

    public readonly float ConstructionSpeedMultiplier;
    public readonly float ShipConstructionMultiplier;
    public readonly bool IsRobotic;

    /// <summary>
    /// Defaults to 1. Only Peltian raises it, to 5.
    /// </summary>
    public readonly int OrbitalBombardmentMultiplier = 1;

    /// <summary>
    /// Each min/max pair is a per-race range. For example, Acutian starts with 250 to 300
    /// population and Thoraxian with 2 to 4.
    /// </summary>
    public readonly int MinimumStartingPopulation, MaximumStartingPopulation;
    public readonly int MinimumBirthRate, MaximumBirthRate, MinimumDeathRate, MaximumDeathRate;
    /// <summary>
    /// The last three are percentages that the constructor checks add up to 100 after the switch.
    /// For example, Acutian has 40 + 0 + 60 = 100.
    /// </summary>
    public readonly int EquilibriumPopulationDensity, ChanceToStayAtEquilibrium, ChanceToInternalWar, ChanceToBecomeWarlike;

    public readonly float BaseGroundCombatMulitplier;

    /// <summary>
    /// Both ends default to 1, and every named race overwrites them. Peltian is lowest at 0.3 to
    /// 0.5, and Skylaxian is highest at 4.5 to 5.5.
    /// </summary>
    public readonly float MinTechnicalProwess = 1f, MaxTechnicalProwess = 1f;
    /// <summary>
    /// Attitude ranges may be negative. Peltian's dislike range is 0 to 5, so even the races it
    /// dislikes start at zero or above.
    /// </summary>
    public readonly int MinimumRacesToLike, MaximumRacesToLike, MinimumStartingAttitudeTowardsLike, MaximumStartingAttitudeTowardsLike, MinimumStartingAttitudeTowardsDislike, MaximumStartingAttitudeTowardsDislike;

    public readonly bool InvertedPity;
    public readonly bool IsHonorable;
    public readonly bool WillAttackCriticallyWeakPlanets;
    public readonly bool WillAttackWhenMassivelyOutnumberingAnotherRace;
    public readonly bool IsWarriorCulture;
    public readonly bool UsesPodsAsDirectAttack;

    /// <summary>
    /// Every case sets a value from 0 to 1. Andor uses 0, and Acutian, Burlust and Thoraxian use 1.
    /// </summary>
    public readonly float DesiredGroundSoldierPercentage;

    public readonly int WarAttitudeThreshold;

    /// <summary>
    /// The constructor first sets both arrays to 1 for every bar from Economic up to Length. A race
    /// then overrides at most one bar; for example, Andor's positive Economic is 1.5.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_RCIBarType<float> RCIPositiveShiftMultipliers = new ZenmevelEnumIndexedArray_RCIBarType<float>( RCIBarType.Length );
    public readonly ZenmevelEnumIndexedArray_RCIBarType<float> RCINegativeShiftMultipliers = new ZenmevelEnumIndexedArray_RCIBarType<float>( RCIBarType.Length );
    /// <summary>
    /// Lists the bars a race ignores in one direction. Thoraxian appears in both lists for
    /// PublicOrder, while Andor, Peltian and Skylaxian are immune only to negative shifts.
    /// </summary>
    public readonly List<RCIBarType> RCIImmuneToNegative = new List<RCIBarType>();
    public readonly List<RCIBarType> RCIImmuneToPositive = new List<RCIBarType>();

    /// <summary>
    /// Filled from text files under Configuration/ by World.Instance.ReadNameParts. Only Evuck
    /// fills SecondNamePartList, and Acutian, Andor, Boarine and Thoraxian leave both lists empty.
    /// </summary>
    public readonly List<string> FirstNamePartList = new List<string>();
    public readonly List<string> SecondNamePartList = new List<string>();

    public readonly bool IsAntiTrade;
    public readonly bool ImmuneToAFA;
    public readonly bool NeverRaid;
    /// <summary>
    /// A ratio from 0 to 1 in the cases. Thoraxian uses 0 and Andor uses 1.
    /// </summary>
    public readonly float PrisonerTakingRatio;
    public readonly int SurrenderThreshold;
    /// <summary>
    /// Both chances are out of 1000; for example, 950 means 95 percent.
    /// </summary>
    public readonly int ChanceOutOf1000OfPOWEscape;
    public readonly int ChanceOutOf1000OfPOWDying;
    /// <summary>
    /// Both default to empty. They are replaced by localized strings only for races that pass the
    /// ShouldLoadMetaMapFaction gate.
    /// </summary>
    public readonly string ShipNamePrefixAcronym = string.Empty;
    public readonly string ShipNamePrefix = string.Empty;
    public readonly GameImage HalfBackground;
    /// <summary>
    /// Contract categories added in order. Acutian adds none, and Burlust adds five.
    /// </summary>
    public readonly List<ContractCategory> PoliticalDealCategories = new List<ContractCategory>();

    public readonly bool IsNotPiratical;
    public readonly int MinimumSquadronAttackThreshold;
    public readonly int MaximumSquadronAttackThreshold;
    public readonly int MinimumMaxArmadas;
    public readonly int MaximumMaxArmadas;
    /// <summary>
    /// Defaults to 5. Boarine and Skylaxian raise it to 10, and Evuck to 20.
    /// </summary>
    public readonly int MinimumDefensiveArmadas = 5;
    public readonly float SkirmisherAndPirateFrequencyMultiplier;
    public readonly bool FlocksGoOnAttackIfFiredUpon;
    public readonly float CowardiceMultiplier;

    public readonly int MinStartingTechs;
    public readonly int MaxStartingTechs;

    /// <summary>
    /// Color and ColorHex describe the same color, with the hex wrapped in bracket markup. For
    /// example, Acutian's RGB 201, 251, 2 becomes "[#c9fb02]", since 201 is c9 and 251 is fb. The
    /// defaults pair white with "[#ffffff]".
    /// </summary>
    public readonly UnityEngine.Color Color = ColorMath.White;
    public readonly string ColorHex = "[#ffffff]";

    /// <summary>
    /// Indexed by FlockBehaviorType. After the switch it is read to build AllFlagshipAIFlockTypes,
    /// and entries of zero or less count as absent.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_AIFlockType<int> FlagshipAIFrequency = new ZenmevelEnumIndexedArray_AIFlockType<int>(FlockBehaviorType.Length);
    /// <summary>
    /// Defaults to 1, and every named race sets its own value, from 2 for Peltian to 10 for Evuck.
    /// </summary>
    public readonly int BetrayalFromWithinAmount = 1;

    /// <summary>
    /// Both multipliers default to 1, and races raise or lower them; for example, Burlust's
    /// smuggler multiplier is 8 and Evuck's is 0.1.
    /// </summary>
    public readonly float SpyDroneProductionMultiplier = 1f;
    public readonly float SmugglerProductionMultiplier = 1f;
    /// <summary>
    /// Defaults to true. Acutian, Burlust and Thoraxian set it to false.
    /// </summary>
    public readonly bool IsSusceptibleToSofteningByRacesLikingUs = true;

    /// <summary>
    /// Each outpost kind defaults to a desired count of 1, and a race may set 0, as Andor and
    /// Peltian do for military.
    /// </summary>
    public readonly int DesiredScienceOutposts = 1;
    public readonly int DesiredManufacturingOutposts = 1;
    public readonly int DesiredMilitaryOutposts = 1;

    /// <summary>
    /// Each multiplier defaults to 10. Thoraxian's manufacturing multiplier of 140 is the largest
    /// in the cases.
    /// </summary>
    public readonly int DesiredScienceOutpostsMultiplier = 10;
    public readonly int DesiredManufacturingOutpostsMultiplier = 10;
    public readonly int DesiredMilitaryOutpostsMultiplier = 10;

    public ShipType ShipForFlagshipDisplay;
    
    /// <summary>
    /// The cache behind State. DoOnClearGameLogic resets it to null.
    /// </summary>
    private RaceState _state;

    /// <summary>
    /// The constructor works in order: it sets the RCI defaults, applies the per-race switch, then
    /// runs flock collection, sanity logging, localization and image loading only for real races,
    /// and finally names None. Some cases call World.Instance.ReadNameParts, so World.Instance must
    /// exist before Initialize runs.
    /// </summary>
    public RaceTypeData(RaceType Type) {
        this.Type = Type;

        // Starts at Economic, so any bar slot before Economic keeps 0 in both arrays.
        for ( RCIBarType Bar = RCIBarType.Economic; Bar < RCIBarType.Length; Bar++ ) {
            this.RCIPositiveShiftMultipliers[ Bar ] = 1f;
            this.RCINegativeShiftMultipliers[ Bar ] = 1f;
        }

        // Cleared for None and Length. That skips everything in the block after the switch for
        // those two values.
        bool ShouldLoadMetaMapFaction = true;
        switch ( this.Type ) {
        case RaceType.None:
        case RaceType.Length:
            ShouldLoadMetaMapFaction = false;
            break;
        #region Acutian
        // Acutian has the highest ConstructionSpeedMultiplier (4) and a death rate fixed at 0,
        // since both ends of that range are 0.
        case RaceType.Acutian:
            this.ShipHueShift = 0.2f;
            this.Color = ColorMath.FromRGB(201, 251, 2);
            this.ColorHex = "[#c9fb02]";
            this.WillAttackWhenMassivelyOutnumberingAnotherRace = true;
            this.IsRobotic = true;
            this.ConstructionSpeedMultiplier = 4;
            this.ShipConstructionMultiplier = 2f;
            this.BaseGroundCombatMulitplier = 2;
            this.WarAttitudeThreshold = -10;

            this.MusicType = global::MusicType.Acutians;
            this.IsSusceptibleToSofteningByRacesLikingUs = false;

            this.SpyDroneProductionMultiplier = 2f;
            this.SmugglerProductionMultiplier = 4f;

            this.DesiredScienceOutposts = 2;
            this.DesiredManufacturingOutposts = 2;
            this.DesiredMilitaryOutposts = 2;

            this.DesiredScienceOutpostsMultiplier = 10;
            this.DesiredManufacturingOutpostsMultiplier = 30;
            this.DesiredMilitaryOutpostsMultiplier = 10;

            this.Compatibility[PlanetType.Terrestrial] = 1f;
            this.Compatibility[PlanetType.TransitionDesert] = 3f;
            this.Compatibility[PlanetType.OverIndustrialized] = 4f;
            this.Compatibility[PlanetType.IceDwarf] = 0.2f;
            this.Compatibility[PlanetType.DenseTurbulent] = 2f;
            this.Compatibility[PlanetType.HeliosalDesert] = 0.5f;
            this.Compatibility[PlanetType.IronSilicate] = 1f;
            this.Compatibility[PlanetType.Molten] = 1f;
            this.Compatibility[PlanetType.HypertonicGasGiant] = 2f;
            this.Compatibility[PlanetType.GaussGasGiant] = 1f;
            this.Compatibility[PlanetType.EquatorialRing] = 1f;

            this.MinimumStartingPopulation = 250;
            this.MaximumStartingPopulation = 300;
            this.MinimumBirthRate = 40;
            this.MaximumBirthRate = 50;
            this.MinimumDeathRate = 0;
            this.MaximumDeathRate = 0;
            this.EquilibriumPopulationDensity = 80;
            this.ChanceToStayAtEquilibrium = 40;
            this.ChanceToInternalWar = 0;
            this.ChanceToBecomeWarlike = 60;

            this.MinimumRacesToLike = 3;
            this.MaximumRacesToLike = 4;
            this.MinimumStartingAttitudeTowardsLike = 0;
            this.MaximumStartingAttitudeTowardsLike = 10;
            this.MinimumStartingAttitudeTowardsDislike = -10;
            this.MaximumStartingAttitudeTowardsDislike = 0;
            this.InvertedPity = true;
            this.DesiredGroundSoldierPercentage = 1f;

            this.MinTechnicalProwess = 2.8f;
            this.MaxTechnicalProwess = 3.4f;

            this.MinStartingTechs = 5;
            this.MaxStartingTechs = 7;

            this.RCINegativeShiftMultipliers[RCIBarType.Environmental] = 1.5f;
            this.PrisonerTakingRatio = 0.05f;
            this.SurrenderThreshold = 0;
            this.ChanceOutOf1000OfPOWEscape = 950;
            this.ChanceOutOf1000OfPOWDying = 500;

            this.MinimumSquadronAttackThreshold = 3;
            this.MaximumSquadronAttackThreshold = 7;
            this.MinimumMaxArmadas = 400;
            this.MaximumMaxArmadas = 500;
            this.SkirmisherAndPirateFrequencyMultiplier = 1f;
            this.BetrayalFromWithinAmount = 5;
            this.CowardiceMultiplier = 0.2f;

            break;
        #endregion
        #region Andor
        // Andor is one of two races, with Evuck, whose equilibrium chances are 100 to stay and 0
        // for internal war or becoming warlike.
        case RaceType.Andor:
            this.ShipHueShift = 0.1f;
            this.Color = ColorMath.FromRGB(251, 151, 2);
            this.ColorHex = "[#fb9702]";
            this.IsRobotic = true;
            this.IsHonorable = true;
            this.ConstructionSpeedMultiplier = 3;
            this.ShipConstructionMultiplier = 1.1f;
            this.BaseGroundCombatMulitplier = 1;
            this.WarAttitudeThreshold = -70;

            this.MusicType = global::MusicType.Andors;

            this.DesiredScienceOutposts = 1;
            this.DesiredManufacturingOutposts = 1;
            this.DesiredMilitaryOutposts = 0;

            this.DesiredScienceOutpostsMultiplier = 5;
            this.DesiredManufacturingOutpostsMultiplier = 5;
            this.DesiredMilitaryOutpostsMultiplier = 10;

            this.SpyDroneProductionMultiplier = 0.2f;

            this.Compatibility[PlanetType.Terrestrial] = 4f;
            this.Compatibility[PlanetType.TransitionDesert] = 1f;
            this.Compatibility[PlanetType.OverIndustrialized] = 0.2f;
            this.Compatibility[PlanetType.IceDwarf] = 0.5f;
            this.Compatibility[PlanetType.DenseTurbulent] = 1f;
            this.Compatibility[PlanetType.HeliosalDesert] = 1f;
            this.Compatibility[PlanetType.IronSilicate] = 0.5f;
            this.Compatibility[PlanetType.Molten] = 0.5f;
            this.Compatibility[PlanetType.HypertonicGasGiant] = 2f;
            this.Compatibility[PlanetType.GaussGasGiant] = 3f;
            this.Compatibility[PlanetType.EquatorialRing] = 3f;

            this.MinimumStartingPopulation = 50;
            this.MaximumStartingPopulation = 100;
            this.MinimumBirthRate = 50;
            this.MaximumBirthRate = 60;
            this.MinimumDeathRate = 0;
            this.MaximumDeathRate = 0;
            this.EquilibriumPopulationDensity = 10;
            this.ChanceToStayAtEquilibrium = 100;
            this.ChanceToInternalWar = 0;
            this.ChanceToBecomeWarlike = 0;

            this.MinimumRacesToLike = 5;
            this.MaximumRacesToLike = 7;
            this.MinimumStartingAttitudeTowardsLike = 20;
            this.MaximumStartingAttitudeTowardsLike = 30;
            this.MinimumStartingAttitudeTowardsDislike = -30;
            this.MaximumStartingAttitudeTowardsDislike = -20;

            this.DesiredGroundSoldierPercentage = 0;

            this.MinTechnicalProwess = 3.6f;
            this.MaxTechnicalProwess = 4.3f;

            this.MinStartingTechs = 7;
            this.MaxStartingTechs = 8;

            this.RCIPositiveShiftMultipliers[RCIBarType.Economic] = 1.5f;
            // Andor both boosts positive Economic shifts to 1.5 and ignores negative ones.
            this.RCIImmuneToNegative.Add(RCIBarType.Economic);
            this.ImmuneToAFA = true;
            this.PoliticalDealCategories.Add( ContractCategory.Political_GeneralAgenda );
            this.PoliticalDealCategories.Add( ContractCategory.Political_Speeches );

            this.PrisonerTakingRatio = 1f;
            this.SurrenderThreshold = 20;
            this.ChanceOutOf1000OfPOWEscape = 0;
            this.ChanceOutOf1000OfPOWDying = 100;

            this.IsNotPiratical = true;
            this.MinimumSquadronAttackThreshold = 5;
            this.MaximumSquadronAttackThreshold = 9;
            this.MinimumMaxArmadas = 400;
            this.MaximumMaxArmadas = 500;
            this.SkirmisherAndPirateFrequencyMultiplier = 0.6f;
            this.BetrayalFromWithinAmount = 4;
            this.CowardiceMultiplier = 2f;
            break;
        #endregion
        #region Boarine
        // Boarine has the smallest birth-rate range among the cases that also have a nonzero death
        // rate: 4 to 6 births against 1 to 2 deaths.
        case RaceType.Boarine:
            this.ShipHueShift = 0.75f;
            this.Color = ColorMath.FromRGB(154, 81, 228);
            this.ColorHex = "[#9a51e4]";
            this.ConstructionSpeedMultiplier = 1.5f;
            this.ShipConstructionMultiplier = 1.2f;
            this.BaseGroundCombatMulitplier = 1.2f;
            this.WarAttitudeThreshold = -40;

            this.MusicType = global::MusicType.Boarines;

            this.DesiredScienceOutposts = 1;
            this.DesiredManufacturingOutposts = 3;
            this.DesiredMilitaryOutposts = 1;

            this.MinimumDefensiveArmadas = 10;

            this.DesiredScienceOutpostsMultiplier = 6;
            this.DesiredManufacturingOutpostsMultiplier = 20;
            this.DesiredMilitaryOutpostsMultiplier = 6;

            this.SpyDroneProductionMultiplier = 0.5f;

            this.Compatibility[PlanetType.Terrestrial] = 1f;
            this.Compatibility[PlanetType.TransitionDesert] = 0.5f;
            this.Compatibility[PlanetType.OverIndustrialized] = 0.7f;
            this.Compatibility[PlanetType.IceDwarf] = 4f;
            this.Compatibility[PlanetType.DenseTurbulent] = 1f;
            this.Compatibility[PlanetType.HeliosalDesert] = 0.2f;
            this.Compatibility[PlanetType.IronSilicate] = 0.2f;
            this.Compatibility[PlanetType.Molten] = 0.1f;
            this.Compatibility[PlanetType.HypertonicGasGiant] = 1f;
            this.Compatibility[PlanetType.GaussGasGiant] = 3f;
            this.Compatibility[PlanetType.EquatorialRing] = 2f;

            this.MinimumStartingPopulation = 4;
            this.MaximumStartingPopulation = 8;
            this.MinimumBirthRate = 4;
            this.MaximumBirthRate = 6;
            this.MinimumDeathRate = 1;
            this.MaximumDeathRate = 2;
            this.EquilibriumPopulationDensity = 1;
            this.ChanceToStayAtEquilibrium = 40;
            this.ChanceToInternalWar = 40;
            this.ChanceToBecomeWarlike = 20;

            this.MinimumRacesToLike = 1;
            this.MaximumRacesToLike = 3;
            this.MinimumStartingAttitudeTowardsLike = 0;
            this.MaximumStartingAttitudeTowardsLike = 5;
            this.MinimumStartingAttitudeTowardsDislike = -50;
            this.MaximumStartingAttitudeTowardsDislike = -20;
            this.DesiredGroundSoldierPercentage = 0.1f;

            this.MinTechnicalProwess = 1.3f;
            this.MaxTechnicalProwess = 1.8f;

            this.MinStartingTechs = 2;
            this.MaxStartingTechs = 3;

            this.RCIPositiveShiftMultipliers[RCIBarType.Environmental] = 1.5f;
            this.IsAntiTrade = true;
            this.PoliticalDealCategories.Add( ContractCategory.Political_LocalPlanetIssues );
            this.PoliticalDealCategories.Add( ContractCategory.Political_Military );
            this.PoliticalDealCategories.Add( ContractCategory.Political_InterplanetaryRelations );

            this.PrisonerTakingRatio = 0.2f;
            this.SurrenderThreshold = 5;
            this.ChanceOutOf1000OfPOWEscape = 100;
            this.ChanceOutOf1000OfPOWDying = 300;

            this.MinimumSquadronAttackThreshold = 4;
            this.MaximumSquadronAttackThreshold = 9;
            this.MinimumMaxArmadas = 400;
            this.MaximumMaxArmadas = 500;
            this.SkirmisherAndPirateFrequencyMultiplier = 1.1f;
            this.BetrayalFromWithinAmount = 5;
            this.CowardiceMultiplier = 1f;

            break;
        #endregion
        #region Burlust
        // Burlust sets no ShipHueShift, so it keeps the -1 default.
        case RaceType.Burlust:
            this.Color = ColorMath.FromRGB(247, 2, 17);
            this.ColorHex = "[#f70211]";
            this.WillAttackCriticallyWeakPlanets = true;
            this.WillAttackWhenMassivelyOutnumberingAnotherRace = true;
            this.IsWarriorCulture = true;
            this.ConstructionSpeedMultiplier = 0.7f;
            this.ShipConstructionMultiplier = 1.2f;
            this.BaseGroundCombatMulitplier = 3;
            this.WarAttitudeThreshold = 0;

            this.MusicType = global::MusicType.Burlusts;
            this.IsSusceptibleToSofteningByRacesLikingUs = false;

            this.DesiredScienceOutposts = 1;
            this.DesiredManufacturingOutposts = 1;
            this.DesiredMilitaryOutposts = 3;

            this.DesiredScienceOutpostsMultiplier = 6;
            this.DesiredManufacturingOutpostsMultiplier = 6;
            this.DesiredMilitaryOutpostsMultiplier = 80;

            this.Compatibility[PlanetType.Terrestrial] = 2f;
            this.Compatibility[PlanetType.TransitionDesert] = 3f;
            this.Compatibility[PlanetType.OverIndustrialized] = 2f;
            this.Compatibility[PlanetType.IceDwarf] = 0.1f;
            this.Compatibility[PlanetType.DenseTurbulent] = 1f;
            this.Compatibility[PlanetType.HeliosalDesert] = 4f;
            this.Compatibility[PlanetType.IronSilicate] = 3f;
            this.Compatibility[PlanetType.Molten] = 5f;
            this.Compatibility[PlanetType.HypertonicGasGiant] = 3f;
            this.Compatibility[PlanetType.GaussGasGiant] = 1f;
            this.Compatibility[PlanetType.EquatorialRing] = 1f;

            this.SmugglerProductionMultiplier = 8f;

            this.MinimumStartingPopulation = 200;
            this.MaximumStartingPopulation = 250;
            this.MinimumBirthRate = 15;
            this.MaximumBirthRate = 25;
            this.MinimumDeathRate = 6;
            this.MaximumDeathRate = 8;
            this.EquilibriumPopulationDensity = 50;
            this.ChanceToStayAtEquilibrium = 0;
            this.ChanceToInternalWar = 20;
            this.ChanceToBecomeWarlike = 80;

            this.MinimumRacesToLike = 0;
            this.MaximumRacesToLike = 3;
            this.MinimumStartingAttitudeTowardsLike = 0;
            this.MaximumStartingAttitudeTowardsLike = 5;
            this.MinimumStartingAttitudeTowardsDislike = -60;
            this.MaximumStartingAttitudeTowardsDislike = -50;
            this.InvertedPity = true;
            this.DesiredGroundSoldierPercentage = 1f;

            this.MinTechnicalProwess = 0.8f;
            this.MaxTechnicalProwess = 1.2f;

            this.MinStartingTechs = 1;
            this.MaxStartingTechs = 2;

            this.RCINegativeShiftMultipliers[RCIBarType.PublicOrder] = 1.5f;
            this.IsAntiTrade = true;
            this.PoliticalDealCategories.Add( ContractCategory.Political_MilitaryIndustrialComplex );
            this.PoliticalDealCategories.Add( ContractCategory.Political_PrimeWarlord );
            this.PoliticalDealCategories.Add( ContractCategory.Political_FirstNonPrimeWarlord );
            this.PoliticalDealCategories.Add( ContractCategory.Political_SecondNonPrimeWarlord );
            this.PoliticalDealCategories.Add( ContractCategory.Political_Federation );

            this.PrisonerTakingRatio = 0.5f;
            this.SurrenderThreshold = 0;
            this.ChanceOutOf1000OfPOWEscape = 950;
            this.ChanceOutOf1000OfPOWDying = 950;

            this.MinimumSquadronAttackThreshold = 2;
            this.MaximumSquadronAttackThreshold = 4;
            this.MinimumMaxArmadas = 600;
            this.MaximumMaxArmadas = 700;
            this.SkirmisherAndPirateFrequencyMultiplier = 1.5f;
            this.BetrayalFromWithinAmount = 3;
            this.FlocksGoOnAttackIfFiredUpon = true;
            this.CowardiceMultiplier = 0.1f;

            // Burlust reads a single name-part file into the first list only.
            World.Instance.ReadNameParts(this.FirstNamePartList, "Configuration/BurlustNameParts.txt");
            break;
        #endregion
        #region Evuck
        // Evuck's ship construction multiplier of 2.4 pairs with a 4x spy drone and a 0.1x
        // smuggler production multiplier.
        case RaceType.Evuck:
            this.ShipHueShift = 0.65f;
            this.Color = ColorMath.FromRGB(43, 63, 240);
            this.ColorHex = "[#2b3ff0]";
            this.ConstructionSpeedMultiplier = 1.1f;
            this.ShipConstructionMultiplier = 2.4f;
            this.BaseGroundCombatMulitplier = 1;
            this.WarAttitudeThreshold = -50;

            this.MusicType = global::MusicType.Evucks;

            this.MinimumDefensiveArmadas = 20;
            this.SpyDroneProductionMultiplier = 4f;
            this.SmugglerProductionMultiplier = 0.1f;

            this.DesiredScienceOutposts = 4;
            this.DesiredManufacturingOutposts = 1;
            this.DesiredMilitaryOutposts = 1;

            this.DesiredScienceOutpostsMultiplier = 40;
            this.DesiredManufacturingOutpostsMultiplier = 10;
            this.DesiredMilitaryOutpostsMultiplier = 10;
            
            this.Compatibility[PlanetType.Terrestrial] = 4f;
            this.Compatibility[PlanetType.TransitionDesert] = 2f;
            this.Compatibility[PlanetType.OverIndustrialized] = 2f;
            this.Compatibility[PlanetType.IceDwarf] = 0.5f;
            this.Compatibility[PlanetType.DenseTurbulent] = 0.5f;
            this.Compatibility[PlanetType.HeliosalDesert] = 0.5f;
            this.Compatibility[PlanetType.IronSilicate] = 3f;
            this.Compatibility[PlanetType.Molten] = 1f;
            this.Compatibility[PlanetType.HypertonicGasGiant] = 1f;
            this.Compatibility[PlanetType.GaussGasGiant] = 2f;
            this.Compatibility[PlanetType.EquatorialRing] = 4f;

            this.MinimumStartingPopulation = 75;
            this.MaximumStartingPopulation = 125;
            this.MinimumBirthRate = 30;
            this.MaximumBirthRate = 35;
            this.MinimumDeathRate = 20;
            this.MaximumDeathRate = 25;
            this.EquilibriumPopulationDensity = 35;
            this.ChanceToStayAtEquilibrium = 100;
            this.ChanceToInternalWar = 0;
            this.ChanceToBecomeWarlike = 0;

            this.MinimumRacesToLike = 0;
            this.MaximumRacesToLike = 2;
            this.MinimumStartingAttitudeTowardsLike = 0;
            this.MaximumStartingAttitudeTowardsLike = 5;
            this.MinimumStartingAttitudeTowardsDislike = -10;
            this.MaximumStartingAttitudeTowardsDislike = -5;
            this.DesiredGroundSoldierPercentage = 0.1f;

            this.MinTechnicalProwess = 3.6f;
            this.MaxTechnicalProwess = 4.3f;

            this.MinStartingTechs = 5;
            this.MaxStartingTechs = 7;

            this.RCIPositiveShiftMultipliers[RCIBarType.Medical] = 1.5f;
            this.PoliticalDealCategories.Add( ContractCategory.Political_LocalPlanetIssues );
            this.PoliticalDealCategories.Add( ContractCategory.Political_Military );
            this.PoliticalDealCategories.Add( ContractCategory.Political_Trade );
            this.PoliticalDealCategories.Add( ContractCategory.Political_Federation );

            this.PrisonerTakingRatio = 0.1f;
            this.SurrenderThreshold = 5;
            this.ChanceOutOf1000OfPOWEscape = 50;
            this.ChanceOutOf1000OfPOWDying = 800;

            this.MinimumSquadronAttackThreshold = 4;
            this.MaximumSquadronAttackThreshold = 8;
            this.MinimumMaxArmadas = 350;
            this.MaximumMaxArmadas = 450;
            this.SkirmisherAndPirateFrequencyMultiplier = 0.7f;
            this.BetrayalFromWithinAmount = 10;
            this.CowardiceMultiplier = 1.3f;
            // Evuck is the only race that reads two files, one for first-name parts and one for
            // last-name parts.
            World.Instance.ReadNameParts(this.FirstNamePartList, "Configuration/EvuckFirstNameParts.txt");
            World.Instance.ReadNameParts(this.SecondNamePartList, "Configuration/EvuckLastNameParts.txt");
            break;
        #endregion
        #region Peltian
        // Peltian has the lowest ground combat multiplier (0.3) and the only
        // OrbitalBombardmentMultiplier above 1.
        case RaceType.Peltian:
            this.ShipHueShift = 0.45f;
            this.Color = ColorMath.FromRGB(2, 251, 176);
            this.ColorHex = "[#02fbb0]";
            this.ConstructionSpeedMultiplier = 1f;
            this.ShipConstructionMultiplier = 3.5f;
            this.BaseGroundCombatMulitplier = 0.3f;
            this.OrbitalBombardmentMultiplier = 5;
            this.UsesPodsAsDirectAttack = true;
            this.WarAttitudeThreshold = -60;

            this.MusicType = global::MusicType.Peltians;

            this.SpyDroneProductionMultiplier = 0.75f;
            this.SmugglerProductionMultiplier = 0.2f;

            this.DesiredScienceOutposts = 1;
            this.DesiredManufacturingOutposts = 3;
            this.DesiredMilitaryOutposts = 0;

            this.DesiredScienceOutpostsMultiplier = 10;
            this.DesiredManufacturingOutpostsMultiplier = 10;
            this.DesiredMilitaryOutpostsMultiplier = 10;
            this.Compatibility[PlanetType.Terrestrial] = 3f;
            this.Compatibility[PlanetType.TransitionDesert] = 1f;
            this.Compatibility[PlanetType.OverIndustrialized] = 3f;
            this.Compatibility[PlanetType.IceDwarf] = 0.5f;
            this.Compatibility[PlanetType.DenseTurbulent] = 1f;
            this.Compatibility[PlanetType.HeliosalDesert] = 0.2f;
            this.Compatibility[PlanetType.IronSilicate] = 0.2f;
            this.Compatibility[PlanetType.Molten] = 0.1f;
            this.Compatibility[PlanetType.HypertonicGasGiant] = 0.5f;
            this.Compatibility[PlanetType.GaussGasGiant] = 2f;
            this.Compatibility[PlanetType.EquatorialRing] = 3f;

            this.MinimumStartingPopulation = 25;
            this.MaximumStartingPopulation = 50;
            this.MinimumBirthRate = 10;
            this.MaximumBirthRate = 15;
            this.MinimumDeathRate = 1;
            this.MaximumDeathRate = 2;
            this.EquilibriumPopulationDensity = 20;
            this.ChanceToStayAtEquilibrium = 50;
            this.ChanceToInternalWar = 0;
            this.ChanceToBecomeWarlike = 50;

            this.MinimumRacesToLike = 4;
            this.MaximumRacesToLike = 6;
            this.MinimumStartingAttitudeTowardsLike = 40;
            this.MaximumStartingAttitudeTowardsLike = 50;
            this.MinimumStartingAttitudeTowardsDislike = 0;
            this.MaximumStartingAttitudeTowardsDislike = 5;
            this.DesiredGroundSoldierPercentage = 0.1f;

            this.MinTechnicalProwess = 0.3f;
            this.MaxTechnicalProwess = 0.5f;

            this.MinStartingTechs = 0;
            this.MaxStartingTechs = 1;

            this.RCIImmuneToNegative.Add(RCIBarType.Environmental);
            this.PoliticalDealCategories.Add( ContractCategory.Political_LocalPlanetIssues );
            this.PoliticalDealCategories.Add( ContractCategory.Political_Military );
            this.PoliticalDealCategories.Add( ContractCategory.Political_Trade );
            this.PoliticalDealCategories.Add( ContractCategory.Political_Federation );
            

            this.NeverRaid = true;
            this.PrisonerTakingRatio = 0.3f;
            this.SurrenderThreshold = 20;
            this.ChanceOutOf1000OfPOWEscape = 5;
            this.ChanceOutOf1000OfPOWDying = 50;

            this.MinimumSquadronAttackThreshold = 9;
            this.MaximumSquadronAttackThreshold = 11;
            this.MinimumMaxArmadas = 275;
            this.MaximumMaxArmadas = 375;
            this.SkirmisherAndPirateFrequencyMultiplier = 0.4f;
            this.BetrayalFromWithinAmount = 2;
            // At 6, Peltian's CowardiceMultiplier is the highest in the cases; Thoraxian's 0 is
            // the lowest.
            this.CowardiceMultiplier = 6f;

            World.Instance.ReadNameParts(this.FirstNamePartList, "Configuration/PeltianNameParts.txt");
            break;
        #endregion
        #region Thoraxian
        // Thoraxian has the highest BaseGroundCombatMulitplier (10) and a ChanceToBecomeWarlike of
        // 100.
        case RaceType.Thoraxian:
            this.ShipHueShift = 0.85f;
            this.Color = ColorMath.FromRGB(247, 2, 222);
            this.ColorHex = "[#f702de]";
            this.WillAttackCriticallyWeakPlanets = true;
            this.WillAttackWhenMassivelyOutnumberingAnotherRace = true;
            this.ConstructionSpeedMultiplier = 1;
            this.ShipConstructionMultiplier = 1f;
            this.BaseGroundCombatMulitplier = 10;
            this.WarAttitudeThreshold = 0;

            this.MusicType = global::MusicType.Thoraxians;
            this.IsSusceptibleToSofteningByRacesLikingUs = false;

            this.DesiredScienceOutposts = 2;
            this.DesiredManufacturingOutposts = 2;
            this.DesiredMilitaryOutposts = 4;

            this.DesiredScienceOutpostsMultiplier = 80;
            this.DesiredManufacturingOutpostsMultiplier = 140;
            this.DesiredMilitaryOutpostsMultiplier = 50;

            this.Compatibility[PlanetType.Terrestrial] = 1.5f;
            this.Compatibility[PlanetType.TransitionDesert] = 3f;
            this.Compatibility[PlanetType.OverIndustrialized] = 1.5f;
            this.Compatibility[PlanetType.IceDwarf] = 1.5f;
            this.Compatibility[PlanetType.DenseTurbulent] = 0.5f;
            this.Compatibility[PlanetType.HeliosalDesert] = 3f;
            this.Compatibility[PlanetType.IronSilicate] = 5f;
            this.Compatibility[PlanetType.Molten] = 0.3f;
            this.Compatibility[PlanetType.HypertonicGasGiant] = 1.5f;
            this.Compatibility[PlanetType.GaussGasGiant] = 2f;
            this.Compatibility[PlanetType.EquatorialRing] = 1.5f;

            this.MinimumStartingPopulation = 2;
            this.MaximumStartingPopulation = 4;
            this.MinimumBirthRate = 3;
            this.MaximumBirthRate = 4;
            this.MinimumDeathRate = 0;
            this.MaximumDeathRate = 2;
            this.EquilibriumPopulationDensity = 2;
            this.ChanceToStayAtEquilibrium = 0;
            this.ChanceToInternalWar = 0;
            this.ChanceToBecomeWarlike = 100;

            this.MinimumRacesToLike = 0;
            this.MaximumRacesToLike = 2;
            this.MinimumStartingAttitudeTowardsLike = 30;
            this.MaximumStartingAttitudeTowardsLike = 40;
            this.MinimumStartingAttitudeTowardsDislike = -50;
            this.MaximumStartingAttitudeTowardsDislike = -40;
            this.InvertedPity = true;
            this.DesiredGroundSoldierPercentage = 1f;

            this.MinTechnicalProwess = 0.8f;
            this.MaxTechnicalProwess = 1.1f;

            this.MinStartingTechs = 1;
            this.MaxStartingTechs = 2;

            // Because PublicOrder is on both immunity lists, shifts to that bar are ignored in
            // either direction for Thoraxian.
            this.RCIImmuneToNegative.Add(RCIBarType.PublicOrder);
            this.RCIImmuneToPositive.Add(RCIBarType.PublicOrder);
            this.PoliticalDealCategories.Add( ContractCategory.Political_LocalPlanetIssues );
            this.PoliticalDealCategories.Add( ContractCategory.Political_Military );
            this.PoliticalDealCategories.Add( ContractCategory.Political_InterplanetaryRelations );

            this.ImmuneToAFA = true;
            this.NeverRaid = true;
            this.PrisonerTakingRatio = 0f;
            this.SurrenderThreshold = 0;
            this.ChanceOutOf1000OfPOWEscape = 950;
            this.ChanceOutOf1000OfPOWDying = 950;

            this.IsNotPiratical = true;
            this.MinimumSquadronAttackThreshold = 3;
            this.MaximumSquadronAttackThreshold = 12;
            this.MinimumMaxArmadas = 700;
            this.MaximumMaxArmadas = 900;
            this.SkirmisherAndPirateFrequencyMultiplier = 1.35f;
            this.BetrayalFromWithinAmount = 7;
            this.FlocksGoOnAttackIfFiredUpon = true;
            this.CowardiceMultiplier = 0f;
            break;
        #endregion
        #region Skylaxian
        // Skylaxian has the highest science outpost multiplier (120) and the highest technical
        // prowess range.
        case RaceType.Skylaxian:
            this.ShipHueShift = 0.55f;
            this.Color = ColorMath.FromRGB(2, 173, 247);
            this.ColorHex = "[#02adf7]";
            this.IsHonorable = true;
            this.ConstructionSpeedMultiplier = 1.4f;
            this.ShipConstructionMultiplier = 2.1f;
            this.BaseGroundCombatMulitplier = 1f;
            this.WarAttitudeThreshold = -70;

            this.MusicType = global::MusicType.Skylaxians;

            this.SmugglerProductionMultiplier = 0.4f;

            this.MinimumDefensiveArmadas = 10;

            this.DesiredScienceOutposts = 3;
            this.DesiredManufacturingOutposts = 3;
            this.DesiredMilitaryOutposts = 1;

            this.DesiredScienceOutpostsMultiplier = 120;
            this.DesiredManufacturingOutpostsMultiplier = 80;
            this.DesiredMilitaryOutpostsMultiplier = 10;

            this.Compatibility[PlanetType.Terrestrial] = 3f;
            this.Compatibility[PlanetType.TransitionDesert] = 2f;
            this.Compatibility[PlanetType.OverIndustrialized] = 4f;
            this.Compatibility[PlanetType.IceDwarf] = 1f;
            this.Compatibility[PlanetType.DenseTurbulent] = 2f;
            this.Compatibility[PlanetType.HeliosalDesert] = 2f;
            this.Compatibility[PlanetType.IronSilicate] = 0.5f;
            this.Compatibility[PlanetType.Molten] = 0.5f;
            this.Compatibility[PlanetType.HypertonicGasGiant] = 1f;
            this.Compatibility[PlanetType.GaussGasGiant] = 1f;
            this.Compatibility[PlanetType.EquatorialRing] = 3f;

            this.MinimumStartingPopulation = 100;
            this.MaximumStartingPopulation = 200;
            this.MinimumBirthRate = 10;
            this.MaximumBirthRate = 20;
            this.MinimumDeathRate = 8;
            this.MaximumDeathRate = 12;
            this.EquilibriumPopulationDensity = 40;
            this.ChanceToStayAtEquilibrium = 80;
            this.ChanceToInternalWar = 0;
            this.ChanceToBecomeWarlike = 20;

            this.MinimumRacesToLike = 2;
            this.MaximumRacesToLike = 5;
            this.MinimumStartingAttitudeTowardsLike = 20;
            this.MaximumStartingAttitudeTowardsLike = 30;
            this.MinimumStartingAttitudeTowardsDislike = -30;
            this.MaximumStartingAttitudeTowardsDislike = -20;
            this.DesiredGroundSoldierPercentage = 0.1f;

            this.MinTechnicalProwess = 4.5f;
            this.MaxTechnicalProwess = 5.5f;

            this.MinStartingTechs = 7;
            this.MaxStartingTechs = 9;

            this.RCIImmuneToNegative.Add(RCIBarType.Medical);
            this.PoliticalDealCategories.Add( ContractCategory.Political_LocalPlanetIssues );
            this.PoliticalDealCategories.Add( ContractCategory.Political_Military );
            this.PoliticalDealCategories.Add( ContractCategory.Political_Trade );
            this.PoliticalDealCategories.Add( ContractCategory.Political_Federation );
            

            this.PrisonerTakingRatio = 0.4f;
            this.SurrenderThreshold = 10;
            this.ChanceOutOf1000OfPOWEscape = 40;
            this.ChanceOutOf1000OfPOWDying = 10;

            this.MinimumSquadronAttackThreshold = 5;
            this.MaximumSquadronAttackThreshold = 8;
            this.MinimumMaxArmadas = 600;
            this.MaximumMaxArmadas = 700;
            this.SkirmisherAndPirateFrequencyMultiplier = 1f;
            this.BetrayalFromWithinAmount = 9;
            this.CowardiceMultiplier = 0.7f;

            World.Instance.ReadNameParts(this.FirstNamePartList, "Configuration/SkylaxianNameParts.txt");
            break;
        #endregion
        default:
            // Any race value without a case throws. A new RaceType member needs a case here before
            // Initialize can run.
            throw new Exception("MetaMapFactionTypeData.ctor: no switch case defined for MetaMapFactionType '" + this.Type.ToString() + "'!");
        }

        // Real races only. None and Length skip flock collection, checks, localization and images.
        if ( ShouldLoadMetaMapFaction ) {
            // The loop starts at None, so a positive frequency stored under None would also be
            // collected. Because the list is static and shared, each later race adds only types
            // that are not yet on it.
            for ( FlockBehaviorType FlockType = FlockBehaviorType.None; FlockType < FlockBehaviorType.Length; FlockType++ ) {
                if ( this.FlagshipAIFrequency[FlockType] <= 0 ) {
                    // they do not have this type
                    continue;
                }
                if ( AllFlagshipAIFlockTypes.Contains( FlockType ) ) {
                    // already on list
                    continue;
                }
                AllFlagshipAIFlockTypes.Add( FlockType );
            }
            // Only logs and does not throw. Only the case where both values are 0 is reported, so
            // Peltian's 0 to 1 passes.
            if ( this.MinStartingTechs == 0 && this.MaxStartingTechs == 0 ) {
                ZenmevelDebugging.ZenmevelDebugLog( "Error! race type " + this.Type + " have proper min and max starting techs!" );
            }
            // Also only logs. For example, Burlust has 0 + 20 + 80 = 100 and passes, and any other
            // total produces the message while construction continues.
            if ( this.ChanceToStayAtEquilibrium + this.ChanceToInternalWar + this.ChanceToBecomeWarlike != 100 ) {
                ZenmevelDebugging.ZenmevelDebugLog( "Error! race type " + this.Type + " does not have a total of 100% chance for what happens at equilibrium!" );
            }

            // Keys use the "MetaMapFaction_" prefix plus the enum name, for example
            // "MetaMapFaction_Name_Skylaxian".
            this.Name = Language.Current.GetValue("MetaMapFaction_Name_" + this.Type);
            this.NamePlural = Language.Current.GetValue("MetaMapFaction_NamePlural_" + this.Type);
            this.NameThirdPerson = Language.Current.GetValue("MetaMapFaction_NameThirdPerson_" + this.Type);
            this.Description = Language.Current.GetValue("MetaMapFaction_Desc_" + this.Type);
            this.ShipNamePrefix = Language.Current.GetValue("MetaMapFaction_ShipNamePrefix_" + this.Type);
            this.ShipNamePrefixAcronym = Language.Current.GetValue("MetaMapFaction_ShipNamePrefixAcronym_" + this.Type);

            // Icon and Portrait load uncompressed with 32 and 128 as size arguments. The two
            // backgrounds use optional compression with 1920 and 960, and the last argument is
            // true for the first two images and false for the backgrounds.
            this.Icon = Game.Instance.LoadImage("Factions/" + this.Type, 32, CompressionType.None, TextureWrapMode.Clamp, true);
            
            this.Portrait = Game.Instance.LoadImage("Aliens/" + this.Type, 128, CompressionType.None, TextureWrapMode.Clamp, true);
            this.BackgroundImage = Game.Instance.LoadImage("Aliens/Backgrounds/" + this.Type, 1920, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false);
            this.HalfBackground = Game.Instance.LoadImage("Aliens/HalfBackgrounds/" + this.Type, 960, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false);
        }

        #region Hydral
        //NOTE: the None type still takes the Hydral names, although there is no Hydral faction in the meta map
        switch ( this.Type ) {
            // None skipped the gate above, so its text fields are still empty here. It now takes
            // the four Hydral text keys, but its ship prefixes stay empty and its images stay
            // null.
            case RaceType.None: {
                string RaceTypeName = "Hydral";
                this.Name = Language.Current.GetValue("MetaMapFaction_Name_" + RaceTypeName);
                this.NamePlural = Language.Current.GetValue("MetaMapFaction_NamePlural_" + RaceTypeName);
                this.NameThirdPerson = Language.Current.GetValue("MetaMapFaction_NameThirdPerson_" + RaceTypeName);
                this.Description = Language.Current.GetValue("MetaMapFaction_Desc_" + RaceTypeName);
                break;
            }
        }
        #endregion
    }

    /// <summary>
    /// The null check matters for None, whose Icon is never loaded. Only Icon is checked here;
    /// Portrait and the backgrounds are not touched.
    /// </summary>
    public void PreloadAllImages() {
        if ( this.Icon != null ) this.Icon.CheckIfNeedsToLoad();
    }

    /// <summary>
    /// Resolves the race's runtime state on first access and returns the cached value afterwards
    /// until DoOnClearGameLogic clears it.
    /// </summary>
    public RaceState State {
        get {
            if ( _state == null ) {
                if ( this.Type == RaceType.None ) {
                    // None does not search World.Instance.Races. Instead it creates its own
                    // RaceState from this record.
                    this._state = RaceState.Create( this );
                } else {
                    // The loop does not break, so if several entries have this type, the last one
                    // wins. If none match, _state stays null and the search runs again on the next
                    // get.
                    for ( int i = 0; i < World.Instance.Races.Count; i++ ) {
                        RaceState Race = World.Instance.Races[i];
                        if ( Race.TypeData.Type != this.Type ) continue;

                        _state = Race;
                    }
                }
            }

            return _state;
        }
    }

    private static bool HasInitialized = false;

    /// <summary>
    /// HasInitialized is set before construction starts, so repeated calls return immediately.
    /// </summary>
    public static void Initialize() {
        if ( HasInitialized ) return;
        HasInitialized = true;

        // Starts from enum value 0 and stops before Length, matching the size of Lookup.
        for ( RaceType Type = 0; Type < RaceType.Length; Type++ ) {
            RaceTypeData NewType = new RaceTypeData( Type );
            RaceTypeData.Lookup[(int)Type] = NewType;

            // None goes into Lookup but not into List.
            if ( Type != RaceType.None ) RaceTypeData.List.Add( NewType );
        }

        // Sorting has to wait until here because every constructor call can append to the shared
        // list.
        RaceTypeData.AllFlagshipAIFlockTypes.Sort();
    }

    /// <summary>
    /// Skipped before Initialize, because Lookup slots would still be null. Afterwards it drops
    /// every cached state, so the next State access searches the current World again.
    /// </summary>
    public static void DoOnClearGameLogic() {
        if ( !HasInitialized ) return;
        for ( RaceType Type = 0; Type < RaceType.Length; Type++ )
            RaceTypeData.Lookup[(int)Type]._state = null;
    }

    public string GetPoliticalSystemExplanationString() {
        // The key is "Politics_Explanation_" plus the enum name.
        return Language.Current.GetValue( "Politics_Explanation_" + this.Type );
    }

    /// <summary>
    /// Scans ship types from SpyProbe up to Length and returns the first one that is a flagship,
    /// requires this race, is not marked never-player, and can only be a player ship. If none
    /// qualifies, it returns FlagshipModelX.
    /// </summary>
    public ShipType GetRacialFlagshipTypeForPlayer() {
        for ( ShipType Type = ShipType.SpyProbe; Type < ShipType.Length; Type++ ) {
            if ( !Type.GetData().IsFlagshipType || Type.GetData().RequiresRaceType != this.Type ) continue;
            if ( Type.GetData().CanPlayerNeverHaveThis ) continue;
            if ( !Type.GetData().CanOnlyBePlayerShip ) continue;
            return Type;
        }
        return ShipType.FlagshipModelX;
    }

    public string GetNewGameTooltip() {
        // Uses a shared temporary buffer. The finally block releases it even if a lookup throws,
        // and ToString copies the text out before the release.
        ZenmevelCharacterBuffer HoverText = ZenmevelCharacterBuffer.AcquireTemporaryBuffer();
        try {
            HoverText.Add(Language.Current.GetValue("PickingCrashlandRaceTooltip"));
            HoverText.Add("\n\n");
            HoverText.Add(Language.Current.GetValue("PickingCrashlandRaceTooltip_RacialFlagshipHeader"));
            HoverText.Add("  ");
            ShipType FlagshipType = this.GetRacialFlagshipTypeForPlayer();
            // Adds the flagship's name, a newline, then its description directly followed by its
            // abilities string.
            HoverText.Add(FlagshipType.GetData().Name + "\n" +
                          FlagshipType.GetData().Description + FlagshipType.GetData().GetAbilitiesString());
            // Inserts white color markup in the same bracket form as ColorHex before the race
            // description section.
            HoverText.Add("[#ffffff]\n\n");
            HoverText.Add(Language.Current.GetValue("PickingCrashlandRaceTooltip_RaceDescriptionHeader"));
            HoverText.Add("\n");
            HoverText.Add(this.Description);
            return HoverText.ToString();
        }
        finally {
            ZenmevelCharacterBuffer.ReleaseTemporaryBuffer();
        }
    }
}
