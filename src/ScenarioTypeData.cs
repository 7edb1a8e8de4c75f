/*
 * Builds one settings record per ScenarioType that says how a combat scenario is set up and how it
 * is judged. Each record holds which sides are hostile, allied or neutral, per-side flags, allowed
 * locations, five-slot min/max counts for spawned content, and lists of victory and defeat
 * conditions. Initialize must run first: it constructs every record into Lookup, then fills
 * SortedScenarios and SortedScenarioTypes, ordered by OrderGroup and then by display name. The
 * constructor applies defaults, overrides them in a switch on the type, then fills the localized,
 * color-tagged Name and Description through SetText. ReloadText re-runs SetText to pick up the
 * current Language text. GetCombatConclusion reads the live combat from World.Instance and checks
 * special-cased types, then the victory list, then the defeat list, then a plain withdrawal.
 */
using System;
using System.Collections.Generic;

public class ScenarioTypeData {
    /// <summary>
    /// Indexed by the integer value of ScenarioType and filled by Initialize. The None slot also
    /// gets a record, but that record has no Name or Description. Slots that Initialize never
    /// reaches stay null, which is why ReloadText checks for null.
    /// </summary>
    public readonly static ScenarioTypeData[] Lookup = new ScenarioTypeData[35];
    /// <summary>
    /// Set at the start of the first Initialize call, so later calls return at once and never
    /// append duplicates to the two sorted lists.
    /// </summary>
    private static bool HasInitialized = false;
    /// <summary>
    /// Every record except None, sorted once in Initialize by OrderGroup and then by Name.
    /// ReloadText does not re-sort it, so it keeps the order computed from the text loaded at
    /// Initialize time.
    /// </summary>
    public readonly static List<ScenarioTypeData> SortedScenarios = new List<ScenarioTypeData>();
    /// <summary>
    /// Holds the same entries as SortedScenarios, as bare types in the same order; it is built from
    /// that list after sorting.
    /// </summary>
    public readonly static List<ScenarioType> SortedScenarioTypes = new List<ScenarioType>();
    public readonly ScenarioType Type;
    /// <summary>
    /// Starts as BlahCombat and is changed only by cases that set it. It is the primary sort key in
    /// Initialize and picks the color tag that SetText wraps around Name.
    /// </summary>
    public readonly ScenarioGroupForOrder OrderGroup;
    /// <summary>
    /// Name and Description are not readonly because SetText rewrites them, both at construction
    /// and on ReloadText. They stay null for the None type, which SetText(false) relies on to skip
    /// that record.
    /// </summary>
    public string Name;
    public string Description;
    /// <summary>
    /// Each rule pairs a source group with a target group and a result, appended in the order the
    /// constructor calls AddAllegianceRule. Many cases add none and leave the list empty.
    /// </summary>
    public readonly List<AllegianceRule> AllegianceRules;
    public readonly List<SideFlagRule> SideFlagRules;
    /// <summary>
    /// The Min/Max pairs below are all five-slot arrays that start as zeros. A scenario that never
    /// calls SetArrayValues on a pair leaves all five slots at zero; for example, DestroyPirateBase
    /// leaves both DefensiveGoodies arrays at zero.
    /// </summary>
    public readonly int[] ConstellationMin;
    public readonly int[] ConstellationMax;
    public readonly int[] HydralTechMin;
    public readonly int[] HydralTechMax;
    public readonly int[] DefensiveGoodiesMin;
    public readonly int[] DefensiveGoodiesMax;
    public readonly int[] CivilianGoodiesMin;
    public readonly int[] CivilianGoodiesMax;
    public readonly int[] AlternateShipsToSeedMin;
    public readonly int[] AlternateShipsToSeedMax;
    /// <summary>
    /// Filled only by DuelingBurlustWarlord, with one ship type, and RaidHydralTechnologyLab, with
    /// three. Each entry is added with the value 1. It pairs with AlternateShipsToSeedMin/Max,
    /// which only those two cases set.
    /// </summary>
    public readonly ZenmevelRandomDrawBag<ShipType> AlternateEnemyShipTypes;
    public readonly List<CombatLocationType> AllowedLocationTypes;
    /// <summary>
    /// GetCombatConclusion treats each of these lists as all-of: every entry must be fulfilled for
    /// the list to decide the result, and an empty list never decides it.
    /// </summary>
    public readonly List<ScenarioCondition> StandardVictoryConditions;
    public readonly List<ScenarioCondition> StandardDefeatConditions;
    public readonly bool EnemiesOfFirstSideUseUninvolvedSpawnersInsteadOfFlagships;
    public readonly bool FirstSideUsesUninvolvedSpawnersInsteadOfFlagships;
    public readonly bool FirstSideDeploysRealArmadaAfterUninvolvedSpawnersAreExhausted;
    public readonly bool IsDeliveryStyleSmugglingRun;
    public readonly bool IsProtecctionMission;
    /// <summary>
    /// Never set inside the switch. It is derived after the switch from IsProtecctionMission, so it
    /// is true exactly for PirateDefenseLowOrbit and PirateDefenseNearCivilianOutpost.
    /// </summary>
    public readonly bool IsWonWhenAllEnemyDronesGone;
    /// <summary>
    /// Measured in seconds. The values set are 60 for both Attacked cases, 5 * 60 = 300 for the
    /// duel and 2 * 60 = 120 for FirstEncounter; every other type leaves it at 0.
    /// </summary>
    public readonly int PreventsRetreatForXSeconds;
    /// <summary>
    /// Defaults to 5 in the constructor; only AttackPlanetaryDefensiveArmadas lowers it, to 4.
    /// </summary>
    public readonly int MaxInvolvedNodes;
    public readonly int OpportunisticEnemySides;
    public readonly int OpportunisticAlliedSides;
    public readonly bool PreventsSidesAfterTheFirst;
    public readonly int TryForXInvolvedNodesAttackingMainNode;
    public readonly bool AllowsRacialSpecialFlagships;
    public readonly bool IsAllowedToSpawnNearAlliesOrEnemies;
    public readonly bool VictoryDestroysAllParentNodeArmadas;
    public readonly bool DoesNotWorkProperlyInCombatPractice;
    public readonly bool IsDuelScenario;
    /// <summary>
    /// Not readonly, unlike most settings; it defaults to GeneralCombatMusic, and only the duel
    /// case replaces it.
    /// </summary>
    public MusicType Music;
    /// <summary>
    /// This and MaxTurnsInBattleBeforeFail are set only by AttackLocalSmugglers, to 120 and 40.
    /// Every other type leaves both at 0.
    /// </summary>
    public readonly int MaxSecondsInBattleBeforeFail;
    public readonly int MaxTurnsInBattleBeforeFail;
    public readonly bool IsInescapeableBattle;
    /// <summary>
    /// Assigns defaults first, so every switch case only needs to state what differs. Type is
    /// stored before the switch because the switch reads this.Type. Text is set last because
    /// SetText reads the OrderGroup chosen by the switch.
    /// </summary>
    public ScenarioTypeData(ScenarioType Type) {
        this.OrderGroup = ScenarioGroupForOrder.BlahCombat;
        this.AllegianceRules = new List<AllegianceRule>();
        this.SideFlagRules = new List<SideFlagRule>();
        this.ConstellationMin = new int[5];
        this.ConstellationMax = new int[5];
        this.HydralTechMin = new int[5];
        this.HydralTechMax = new int[5];
        this.DefensiveGoodiesMin = new int[5];
        this.DefensiveGoodiesMax = new int[5];
        this.CivilianGoodiesMin = new int[5];
        this.CivilianGoodiesMax = new int[5];
        this.AlternateShipsToSeedMin = new int[5];
        this.AlternateShipsToSeedMax = new int[5];
        this.AlternateEnemyShipTypes = new ZenmevelRandomDrawBag<ShipType>();
        this.AllowedLocationTypes = new List<CombatLocationType>();
        this.StandardVictoryConditions = new List<ScenarioCondition>();
        this.StandardDefeatConditions = new List<ScenarioCondition>();
        this.MaxInvolvedNodes = 5;
        this.AllowsRacialSpecialFlagships = true;
        this.IsAllowedToSpawnNearAlliesOrEnemies = true;
        this.Music = MusicType.GeneralCombatMusic;
        this.Type = Type;
        // Only None and Length clear this, so those records keep a null Name and Description.
        Boolean ShouldSetText = true;
        switch (this.Type) {
            // Initialize's loop stops before Length, so in practice only None reaches this branch
            // from there.
            case ScenarioType.None:
            case ScenarioType.Length:
                ShouldSetText = false;
                break;
            // Has a victory condition but no defeat condition and no allowed locations.
            // Withdrawing can therefore only reach the inconclusive result, unless the victory
            // check passes.
            case ScenarioType.ExposedConflict:
                this.OrderGroup = ScenarioGroupForOrder.VeryBasic;
                this.AddVictoryCondition(ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral);
                break;
            // Has no victory condition. A win can only come from the FreighterConvoy branch at the
            // top of GetCombatConclusion, which also handles RaidPirateConvoy.
            case ScenarioType.FreighterConvoy:
                this.OrderGroup = ScenarioGroupForOrder.Unusual;
                this.AddDefeatCondition(ScenarioConditionType.PlayerWithdrew);
                
                this.AddSideFlagRule(AllegianceRuleGroup.FIRST_AI_SIDE, SideScenarioFlag.FocusesOnDefendingOwnSideGuardTargets, true);
                break;
            // The rules make the first AI side and its allies hostile to the player. Any later AI
            // sides are hostile to the first side but allied with the player. The win needs no
            // PirateBase ship left.
            case ScenarioType.DestroyPirateBase:
                this.OrderGroup = ScenarioGroupForOrder.Outposts;
                this.AddVictoryCondition(ScenarioConditionType.AbsenceOfShipType, ShipType.PirateBase);
                this.AllowedLocationTypes.Add(CombatLocationType.IceBelt);
                this.AllowedLocationTypes.Add(CombatLocationType.AsteroidBelt);
                this.AddAllegianceRule(AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE);
                this.AddAllegianceRule(AllegianceRuleGroup.AI_SIDES_BEYOND_THE_FIRST, AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleResult.HOSTILE);
                this.AddAllegianceRule(AllegianceRuleGroup.AI_SIDES_BEYOND_THE_FIRST, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED);
                this.AddSideFlagRule(AllegianceRuleGroup.FIRST_AI_SIDE, SideScenarioFlag.FocusesOnDefendingOwnSideGuardTargets, true);
                // Slot i of each Min array pairs with slot i of the matching Max array. Here slot
                // 2 gives ConstellationMin 3 and ConstellationMax 5, and HydralTechMax slot 4 is 0
                // like its Min.
                this.SetArrayValues(this.ConstellationMin, 1, 2, 3, 4, 5);
                this.SetArrayValues(this.ConstellationMax, 2, 4, 5, 6, 8);
                this.SetArrayValues(this.HydralTechMin, 0, 1, 1, 1, 0);
                this.SetArrayValues(this.HydralTechMax, 1, 2, 2, 2, 0);
                this.VictoryDestroysAllParentNodeArmadas = true;
                this.AllowsRacialSpecialFlagships = false;
                break;
            // Has no victory condition. GetCombatConclusion decides this type once no TroopShip
            // remains: it is Won if deliveries were made and Lost otherwise.
            case ScenarioType.SmuggleInResistanceFighters:
                this.OrderGroup = ScenarioGroupForOrder.Unusual;
                this.AddDefeatCondition(ScenarioConditionType.PlayerWithdrew);
                // AddRange copies the entries PlanetaryLocations holds at construction time into
                // this scenario's own list.
                this.AllowedLocationTypes.AddRange(CombatLocationTypeData.PlanetaryLocations);
                
                this.AddAllegianceRule(AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE);
                this.AddAllegianceRule(AllegianceRuleGroup.SECOND_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE);
                // This smuggling case and SmuggleInSpacefaringTech are the only two that set
                // IsDeliveryStyleSmugglingRun and clear IsAllowedToSpawnNearAlliesOrEnemies
                // together.
                this.IsDeliveryStyleSmugglingRun = true;
                this.IsAllowedToSpawnNearAlliesOrEnemies = false;
                this.DoesNotWorkProperlyInCombatPractice = true;
                this.SetArrayValues(this.ConstellationMin, 2, 2, 3, 3, 4);
                this.SetArrayValues(this.ConstellationMax, 2, 3, 3, 4, 5);
                // Only CivilianGoodiesMax is set, so CivilianGoodiesMin stays at zero in every
                // slot.
                this.SetArrayValues(this.CivilianGoodiesMax, 1, 1, 1, 1, 1);
                break;
            // None of the ConflictIntervention cases add allegiance or side flag rules, so their
            // lists stay empty. The three orbit variants differ only in which goodies arrays they
            // fill.
            case ScenarioType.ConflictInterventionHighOrbit:
                this.AddVictoryCondition(ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral);
                this.AddDefeatCondition(ScenarioConditionType.PlayerWithdrew);
                this.AllowedLocationTypes.AddRange(CombatLocationTypeData.PlanetaryLocations);
                this.SetArrayValues(this.ConstellationMin, 2, 2, 3, 3, 4);
                this.SetArrayValues(this.ConstellationMax, 2, 4, 5, 6, 8);
                break;
            case ScenarioType.ConflictInterventionMiddleOrbit:
                this.AddVictoryCondition(ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral);
                this.AddDefeatCondition(ScenarioConditionType.PlayerWithdrew);
                this.AllowedLocationTypes.AddRange(CombatLocationTypeData.PlanetaryLocations);
                this.SetArrayValues(this.ConstellationMin, 2, 2, 3, 3, 4);
                this.SetArrayValues(this.ConstellationMax, 2, 4, 5, 6, 8);
                this.SetArrayValues(this.DefensiveGoodiesMin, 0, 0, 1, 1, 2);
                this.SetArrayValues(this.DefensiveGoodiesMax, 1, 1, 2, 2, 3);
                this.SetArrayValues(this.CivilianGoodiesMin, 0, 0, 1, 2, 3);
                this.SetArrayValues(this.CivilianGoodiesMax, 1, 2, 3, 3, 4);
                break;
            case ScenarioType.ConflictInterventionLowOrbit:
                this.AddVictoryCondition(ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral);
                this.AddDefeatCondition(ScenarioConditionType.PlayerWithdrew);
                this.AllowedLocationTypes.AddRange(CombatLocationTypeData.PlanetaryLocations);
                this.SetArrayValues(this.ConstellationMin, 2, 2, 3, 3, 4);
                this.SetArrayValues(this.ConstellationMax, 2, 4, 5, 6, 8);
                this.SetArrayValues(this.CivilianGoodiesMin, 3, 3, 4, 4, 5);
                this.SetArrayValues(this.CivilianGoodiesMax, 3, 5, 6, 7, 9);
                break;
            // Adds neither victory nor defeat conditions, so GetCombatConclusion can only return
            // OverButInconclusive on withdrawal, or NotConcluded.
            case ScenarioType.ExploringLowOrbitAlliedOrNeutralSpace:
                this.AllowedLocationTypes.AddRange(CombatLocationTypeData.PlanetaryLocations);
                // Every AI side is allied with every other AI side, and the next rule makes all of
                // them neutral toward the player.
                this.AddAllegianceRule(AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleResult.ALLIED);
                
                this.AddAllegianceRule(AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.NEUTRAL);
                this.SetArrayValues(this.ConstellationMin, 2, 2, 3, 3, 4);
                this.SetArrayValues(this.ConstellationMax, 2, 4, 5, 6, 8);
                this.SetArrayValues(this.CivilianGoodiesMin, 3, 3, 4, 4, 5);
                this.SetArrayValues(this.CivilianGoodiesMax, 3, 5, 6, 7, 9);
                break;
            // Same location and arrays as the allied/neutral variant, but the AI sides are hostile
            // to the player and a victory condition is added.
            case ScenarioType.ExploringLowOrbitEnemy:
                this.AddVictoryCondition(ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral);
                this.AllowedLocationTypes.AddRange(CombatLocationTypeData.PlanetaryLocations);
                this.AddAllegianceRule(AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleResult.ALLIED);
                this.AddAllegianceRule(AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE);
                this.SetArrayValues(this.ConstellationMin, 2, 2, 3, 3, 4);
                this.SetArrayValues(this.ConstellationMax, 2, 4, 5, 6, 8);
                this.SetArrayValues(this.CivilianGoodiesMin, 3, 3, 4, 4, 5);
                this.SetArrayValues(this.CivilianGoodiesMax, 3, 5, 6, 7, 9);
                break;
            case ScenarioType.ConflictInterventionNearCivilianOutpost:
                this.AddVictoryCondition(ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral);
                this.AddDefeatCondition(ScenarioConditionType.PlayerWithdrew);
                this.AllowedLocationTypes.Add(CombatLocationType.NearNonMilitaryOutpost);
                this.SetArrayValues(this.ConstellationMin, 2, 2, 3, 3, 4);
                this.SetArrayValues(this.ConstellationMax, 2, 4, 5, 6, 8);
                this.SetArrayValues(this.HydralTechMin, 0, 1, 1, 1, 0);
                this.SetArrayValues(this.HydralTechMax, 1, 2, 2, 2, 0);
                this.SetArrayValues(this.CivilianGoodiesMin, 0, 0, 1, 2, 2);
                this.SetArrayValues(this.CivilianGoodiesMax, 1, 2, 3, 3, 3);
                break;
            case ScenarioType.ConflictInterventionNearMilitaryOutpost:
                this.AddVictoryCondition(ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral);
                this.AddDefeatCondition(ScenarioConditionType.PlayerWithdrew);
                this.AllowedLocationTypes.Add(CombatLocationType.NearMilitaryOutpost);
                // The military outpost cases use roughly doubled constellation ranges. For
                // example, slot 4 is 8 to 14 here, against 4 to 8 in the civilian outpost case.
                this.SetArrayValues(this.ConstellationMin, 4, 4, 6, 6, 8);
                this.SetArrayValues(this.ConstellationMax, 4, 8, 10, 12, 14);
                this.SetArrayValues(this.HydralTechMin, 1, 2, 2, 2, 1);
                this.SetArrayValues(this.HydralTechMax, 2, 3, 3, 3, 1);
                break;
            // In the three PirateDefense orbit cases the first AI side and its allies are the
            // player's allies, and the sides opposed to the first side are flagged to use pirate
            // ships. All three also forbid racial special flagships.
            case ScenarioType.PirateDefenseHighOrbit:
                this.AddVictoryCondition(ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral);
                this.AddDefeatCondition(ScenarioConditionType.PlayerWithdrew);
                this.AllowedLocationTypes.AddRange(CombatLocationTypeData.PlanetaryLocations);
                this.AddAllegianceRule(AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED);
                
                this.AddSideFlagRule(AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, SideScenarioFlag.UsesPirateShips, true);
                this.SetArrayValues(this.ConstellationMin, 2, 2, 3, 3, 4);
                this.SetArrayValues(this.ConstellationMax, 2, 4, 5, 6, 8);
                this.AllowsRacialSpecialFlagships = false;
                break;
            case ScenarioType.PirateDefenseMiddleOrbit:
                this.AddVictoryCondition(ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral);
                this.AddDefeatCondition(ScenarioConditionType.PlayerWithdrew);
                this.AllowedLocationTypes.AddRange(CombatLocationTypeData.PlanetaryLocations);
                this.AddAllegianceRule(AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED);
                
                this.AddSideFlagRule(AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, SideScenarioFlag.UsesPirateShips, true);
                this.SetArrayValues(this.ConstellationMin, 2, 2, 3, 3, 4);
                this.SetArrayValues(this.ConstellationMax, 2, 4, 5, 6, 8);
                this.SetArrayValues(this.DefensiveGoodiesMin, 0, 0, 1, 1, 2);
                this.SetArrayValues(this.DefensiveGoodiesMax, 1, 1, 2, 2, 3);
                this.SetArrayValues(this.CivilianGoodiesMin, 0, 0, 1, 2, 3);
                this.SetArrayValues(this.CivilianGoodiesMax, 1, 2, 3, 3, 4);
                this.AllowsRacialSpecialFlagships = false;
                break;
            case ScenarioType.PirateDefenseLowOrbit:
                this.AddVictoryCondition(ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral);
                this.AddDefeatCondition(ScenarioConditionType.PlayerWithdrew);
                this.AllowedLocationTypes.AddRange(CombatLocationTypeData.PlanetaryLocations);
                this.AddAllegianceRule(AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED);
                
                this.AddSideFlagRule(AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, SideScenarioFlag.UsesPirateShips, true);
                // Together with IsProtecctionMission, this makes the code after the switch also
                // set IsWonWhenAllEnemyDronesGone.
                this.EnemiesOfFirstSideUseUninvolvedSpawnersInsteadOfFlagships = true;
                this.IsProtecctionMission = true;
                this.SetArrayValues(this.ConstellationMin, 2, 2, 3, 3, 4);
                this.SetArrayValues(this.ConstellationMax, 2, 4, 5, 6, 8);
                this.SetArrayValues(this.CivilianGoodiesMin, 3, 3, 4, 4, 5);
                this.SetArrayValues(this.CivilianGoodiesMax, 3, 5, 6, 7, 9);
                this.AllowsRacialSpecialFlagships = false;
                break;
            case ScenarioType.PirateDefenseNearCivilianOutpost:
                this.AddVictoryCondition(ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral);
                this.AddDefeatCondition(ScenarioConditionType.PlayerWithdrew);
                this.AllowedLocationTypes.Add(CombatLocationType.NearNonMilitaryOutpost);
                
                // Unlike the orbit variants, this case makes all AI sides allied with each other
                // instead of allying the first side with the player.
                this.AddAllegianceRule(AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleResult.ALLIED);
                
                this.AddSideFlagRule(AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, SideScenarioFlag.UsesPirateShips, true);
                this.EnemiesOfFirstSideUseUninvolvedSpawnersInsteadOfFlagships = true;
                this.IsProtecctionMission = true;
                this.SetArrayValues(this.ConstellationMin, 2, 2, 3, 3, 4);
                this.SetArrayValues(this.ConstellationMax, 2, 4, 5, 6, 8);
                this.SetArrayValues(this.HydralTechMin, 0, 1, 1, 1, 0);
                this.SetArrayValues(this.HydralTechMax, 1, 2, 2, 2, 0);
                this.SetArrayValues(this.CivilianGoodiesMin, 0, 0, 1, 2, 2);
                this.SetArrayValues(this.CivilianGoodiesMax, 1, 2, 3, 3, 3);
                this.AllowsRacialSpecialFlagships = false;
                break;
            // The first AI side is the player's ally, and later sides are hostile to both. The
            // first side starts from uninvolved spawners and then deploys its real armada once
            // those run out. It also asks for 4 involved nodes attacking the main node.
            case ScenarioType.HoldOffOverwhelmingAttack:
                this.OrderGroup = ScenarioGroupForOrder.Unusual;
                this.AddVictoryCondition(ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral);
                this.AddDefeatCondition(ScenarioConditionType.PlayerWithdrew);
                this.AllowedLocationTypes.AddRange(CombatLocationTypeData.PlanetaryLocations);
                this.AddAllegianceRule(AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED);
                this.AddAllegianceRule(AllegianceRuleGroup.AI_SIDES_BEYOND_THE_FIRST, AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleResult.HOSTILE);
                this.AddAllegianceRule(AllegianceRuleGroup.AI_SIDES_BEYOND_THE_FIRST, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE);
                this.FirstSideUsesUninvolvedSpawnersInsteadOfFlagships = true;
                this.FirstSideDeploysRealArmadaAfterUninvolvedSpawnersAreExhausted = true;
                this.TryForXInvolvedNodesAttackingMainNode = 4;
                this.DoesNotWorkProperlyInCombatPractice = true;
                this.SetArrayValues(this.ConstellationMin, 2, 2, 3, 3, 4);
                this.SetArrayValues(this.ConstellationMax, 2, 4, 5, 6, 8);
                this.SetArrayValues(this.DefensiveGoodiesMin, 0, 0, 1, 1, 2);
                this.SetArrayValues(this.DefensiveGoodiesMax, 1, 1, 2, 2, 3);
                this.SetArrayValues(this.CivilianGoodiesMin, 0, 0, 1, 2, 3);
                this.SetArrayValues(this.CivilianGoodiesMax, 1, 2, 3, 3, 4);
                break;
            // Both Attacked cases lock retreat for 60 seconds and mark the battle inescapable.
            // Their victory condition type includes withdrawal, and they have no defeat condition.
            case ScenarioType.AttackedByAFA:
                this.OrderGroup = ScenarioGroupForOrder.Attacked;
                this.AddVictoryCondition(ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew);
                this.AddAllegianceRule(AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE);
                this.AddSideFlagRule(AllegianceRuleGroup.ALL_AI_SIDES, SideScenarioFlag.UsesPirateAndNormalShips, true);
                this.PreventsRetreatForXSeconds = 60;
                this.IsInescapeableBattle = true;
                break;
            case ScenarioType.AttackedByAssassins:
                this.OrderGroup = ScenarioGroupForOrder.Attacked;
                this.AddVictoryCondition(ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew);
                this.AddAllegianceRule(AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE);
                this.AddSideFlagRule(AllegianceRuleGroup.ALL_AI_SIDES, SideScenarioFlag.UsesPirateShips, true);
                this.PreventsRetreatForXSeconds = 60;
                this.IsInescapeableBattle = true;
                break;
            // The only case with a custom music theme. It seeds exactly one alternate ship in
            // every slot (min and max are both 1) and blocks sides beyond the first.
            case ScenarioType.DuelingBurlustWarlord:
                this.OrderGroup = ScenarioGroupForOrder.Unusual;
                this.AddVictoryCondition(ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral);
                this.AddAllegianceRule(AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE);
                this.AlternateEnemyShipTypes.AddItem(ShipType.BurlustLongshipWarlord, 1);
                this.PreventsSidesAfterTheFirst = true;
                this.SetArrayValues(this.AlternateShipsToSeedMin, 1, 1, 1, 1, 1);
                this.SetArrayValues(this.AlternateShipsToSeedMax, 1, 1, 1, 1, 1);
                this.PreventsRetreatForXSeconds = 5 * 60; //5 minutes, they're meant to show off and aren't going to shy away so quickly
                this.IsDuelScenario = true;
                this.IsInescapeableBattle = true;
                this.Music = MusicType.BurlustsBattleTheme;
                break;
            // Matches DestroyPirateBase in allegiances and locations. It differs in winning by
            // main ships, not by PirateBase absence, and in flagging the first side and its allies
            // to use pirate ships.
            case ScenarioType.ApproachingPirateBase:
                this.OrderGroup = ScenarioGroupForOrder.Outposts;
                this.AddVictoryCondition(ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral);
                this.AllowedLocationTypes.Add(CombatLocationType.IceBelt);
                this.AllowedLocationTypes.Add(CombatLocationType.AsteroidBelt);
                this.AddAllegianceRule(AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE);
                this.AddAllegianceRule(AllegianceRuleGroup.AI_SIDES_BEYOND_THE_FIRST, AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleResult.HOSTILE);
                this.AddAllegianceRule(AllegianceRuleGroup.AI_SIDES_BEYOND_THE_FIRST, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED);
                
                this.AddSideFlagRule(AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, SideScenarioFlag.UsesPirateShips, true);
                this.SetArrayValues(this.ConstellationMin, 2, 2, 3, 3, 4);
                this.SetArrayValues(this.ConstellationMax, 2, 4, 5, 6, 8);
                this.AllowsRacialSpecialFlagships = false;
                break;
            // Has no victory condition. It shares the FreighterConvoy branch of
            // GetCombatConclusion.
            case ScenarioType.RaidPirateConvoy:
                this.OrderGroup = ScenarioGroupForOrder.Unusual;
                this.AddDefeatCondition(ScenarioConditionType.PlayerWithdrew);
                this.AllowedLocationTypes.Add(CombatLocationType.IceBelt);
                this.AllowedLocationTypes.Add(CombatLocationType.AsteroidBelt);
                this.AddAllegianceRule(AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE);
                this.AddAllegianceRule(AllegianceRuleGroup.AI_SIDES_BEYOND_THE_FIRST, AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleResult.HOSTILE);
                this.AddAllegianceRule(AllegianceRuleGroup.AI_SIDES_BEYOND_THE_FIRST, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.ALLIED);
                this.AddSideFlagRule(AllegianceRuleGroup.FIRST_AI_SIDE, SideScenarioFlag.FocusesOnDefendingOwnSideGuardTargets, true);
                this.AddSideFlagRule(AllegianceRuleGroup.FIRST_AI_SIDE, SideScenarioFlag.UsesPirateShips, true);
                this.AllowsRacialSpecialFlagships = false;
                break;
            case ScenarioType.RaidHydralTechnologyLab:
                this.OrderGroup = ScenarioGroupForOrder.Outposts;
                // Both victory conditions must hold, because the victory list is all-of. Capturing
                // the lab and then withdrawing gives Won. Withdrawing without the capture fails
                // the victory list but meets the PlayerWithdrew defeat condition, giving Lost.
                this.AddVictoryCondition(ScenarioConditionType.FirstShipOfTypeIsCaptured, ShipType.HydralTechnologyLab);
                this.AddVictoryCondition(ScenarioConditionType.PlayerWithdrew);
                this.AddDefeatCondition(ScenarioConditionType.PlayerWithdrew);
                this.AllowedLocationTypes.Add(CombatLocationType.IceBelt);
                this.AllowedLocationTypes.Add(CombatLocationType.AsteroidBelt);
                this.AddAllegianceRule(AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE);
                
                this.AlternateEnemyShipTypes.AddItem(ShipType.Golem_NonPowerup, 1);
                this.AlternateEnemyShipTypes.AddItem(ShipType.WanderingHydralSentinel_NonPowerup, 1);
                this.AlternateEnemyShipTypes.AddItem(ShipType.MissileOutpost_NonPowerup, 1);
                this.PreventsSidesAfterTheFirst = true;
                // The alternate ship counts rise per slot. For example, slot 0 seeds 6 to 9 ships
                // and slot 4 seeds 14 to 21.
                this.SetArrayValues(this.AlternateShipsToSeedMin, 6, 8, 10, 12, 14 );
                this.SetArrayValues(this.AlternateShipsToSeedMax, 9, 12, 14, 17, 21 );
                
                this.VictoryDestroysAllParentNodeArmadas = true;
                this.AllowsRacialSpecialFlagships = false;
                break;
            case ScenarioType.CaptureCivilianOutpost:
                this.OrderGroup = ScenarioGroupForOrder.Outposts;
                // Passes two ship types through params, so the condition is stored with both in
                // RelatedShipTypes.
                this.AddVictoryCondition(ScenarioConditionType.FirstShipOfTypeIsCaptured, ShipType.ManufacturingOutpost, ShipType.ScienceOutpost);
                this.AddVictoryCondition(ScenarioConditionType.PlayerWithdrew);
                this.AddDefeatCondition(ScenarioConditionType.PlayerWithdrew);
                this.AllowedLocationTypes.Add(CombatLocationType.NearNonMilitaryOutpost);
                this.AddAllegianceRule(AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE);
                this.SetArrayValues(this.ConstellationMin, 2, 2, 3, 3, 4);
                this.SetArrayValues(this.ConstellationMax, 2, 4, 5, 6, 8);
                this.SetArrayValues(this.HydralTechMin, 0, 1, 1, 1, 0);
                this.SetArrayValues(this.HydralTechMax, 1, 2, 2, 2, 0);
                this.SetArrayValues(this.CivilianGoodiesMin, 0, 0, 1, 2, 2);
                this.SetArrayValues(this.CivilianGoodiesMax, 1, 2, 3, 3, 3);
                break;
            // Wins when no MilitaryOutpost ship remains. Its arrays match
            // ConflictInterventionNearMilitaryOutpost.
            case ScenarioType.DestroyMilitaryOutpost:
                this.OrderGroup = ScenarioGroupForOrder.Outposts;
                this.AddVictoryCondition(ScenarioConditionType.AbsenceOfShipType, ShipType.MilitaryOutpost);
                this.AddDefeatCondition(ScenarioConditionType.PlayerWithdrew);
                this.AllowedLocationTypes.Add(CombatLocationType.NearMilitaryOutpost);
                this.AddAllegianceRule(AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE);
                
                this.SetArrayValues(this.ConstellationMin, 4, 4, 6, 6, 8);
                this.SetArrayValues(this.ConstellationMax, 4, 8, 10, 12, 14);
                this.SetArrayValues(this.HydralTechMin, 1, 2, 2, 2, 1);
                this.SetArrayValues(this.HydralTechMax, 2, 3, 3, 3, 1);
                break;
            case ScenarioType.AttackPlanetaryDefensiveArmadas:
                this.AddVictoryCondition(ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral);
                this.AddDefeatCondition(ScenarioConditionType.PlayerWithdrew);
                this.AllowedLocationTypes.AddRange(CombatLocationTypeData.PlanetaryLocations);
                this.AddAllegianceRule(AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE);
                //use a complicated rule
                this.AddAllegianceRule(AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleResult.NEUTRAL_IF_RELATIONS_AT_LEAST_ZERO_HOSTILE_OTHERWISE);
                this.AddAllegianceRule(AllegianceRuleGroup.ENEMIES_OF_FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.NEUTRAL);
                // This is the only case that lowers MaxInvolvedNodes, to 4, and asks for 3
                // involved nodes attacking the main node.
                this.MaxInvolvedNodes = 4;
                this.TryForXInvolvedNodesAttackingMainNode = 3;
                this.SetArrayValues(this.ConstellationMin, 2, 2, 3, 3, 4);
                this.SetArrayValues(this.ConstellationMax, 2, 4, 5, 6, 8);
                this.SetArrayValues(this.DefensiveGoodiesMin, 0, 0, 1, 1, 2);
                this.SetArrayValues(this.DefensiveGoodiesMax, 1, 1, 2, 2, 3);
                this.SetArrayValues(this.CivilianGoodiesMin, 0, 0, 1, 2, 3);
                this.SetArrayValues(this.CivilianGoodiesMax, 1, 2, 3, 3, 4);
                break;
            case ScenarioType.AttackCivilianOutpostDefensiveArmadas:
                this.AddVictoryCondition(ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral);
                this.AddDefeatCondition(ScenarioConditionType.PlayerWithdrew);
                this.AllowedLocationTypes.Add(CombatLocationType.NearNonMilitaryOutpost);
                this.AddAllegianceRule(AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE);
                // Both outpost armada cases set 2 opportunistic enemy sides and 2 opportunistic
                // allied sides, while also setting PreventsSidesAfterTheFirst.
                this.OpportunisticEnemySides = 2;
                this.OpportunisticAlliedSides = 2;
                this.PreventsSidesAfterTheFirst = true;
                this.SetArrayValues(this.ConstellationMin, 2, 2, 3, 3, 4);
                this.SetArrayValues(this.ConstellationMax, 2, 4, 5, 6, 8);
                this.SetArrayValues(this.HydralTechMin, 0, 1, 1, 1, 0);
                this.SetArrayValues(this.HydralTechMax, 1, 2, 2, 2, 0);
                this.SetArrayValues(this.CivilianGoodiesMin, 0, 0, 1, 2, 2);
                this.SetArrayValues(this.CivilianGoodiesMax, 1, 2, 3, 3, 3);
                break;
            case ScenarioType.AttackMilitaryOutpostDefensiveArmadas:
                this.AddVictoryCondition(ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral);
                this.AddDefeatCondition(ScenarioConditionType.PlayerWithdrew);
                this.AllowedLocationTypes.Add(CombatLocationType.NearMilitaryOutpost);
                this.AddAllegianceRule(AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE);
                this.OpportunisticEnemySides = 2;
                this.OpportunisticAlliedSides = 2;
                this.PreventsSidesAfterTheFirst = true;
                this.SetArrayValues(this.ConstellationMin, 4, 4, 6, 6, 8);
                this.SetArrayValues(this.ConstellationMax, 4, 8, 10, 12, 14);
                this.SetArrayValues(this.HydralTechMin, 1, 2, 2, 2, 1);
                this.SetArrayValues(this.HydralTechMax, 2, 3, 3, 3, 1);
                break;
            case ScenarioType.CaptureTechnology:
                this.OrderGroup = ScenarioGroupForOrder.Unusual;
                this.AddVictoryCondition(ScenarioConditionType.FirstShipOfTypeIsCaptured, ShipType.OrbitalScienceLab);
                this.AddVictoryCondition(ScenarioConditionType.PlayerWithdrew);
                this.AddDefeatCondition(ScenarioConditionType.PlayerWithdrew);
                this.AllowedLocationTypes.AddRange(CombatLocationTypeData.PlanetaryLocations);
                
                this.AddAllegianceRule(AllegianceRuleGroup.FIRST_AI_SIDE_AND_ALLIES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE);
                this.SetArrayValues(this.ConstellationMin, 4, 4, 6, 6, 8);
                this.SetArrayValues(this.ConstellationMax, 4, 8, 10, 12, 14);
                this.SetArrayValues(this.DefensiveGoodiesMin, 0, 0, 1, 1, 2);
                this.SetArrayValues(this.DefensiveGoodiesMax, 1, 1, 2, 2, 3);
                this.SetArrayValues(this.CivilianGoodiesMin, 3, 3, 4, 4, 5);
                this.SetArrayValues(this.CivilianGoodiesMax, 3, 5, 6, 7, 9);
                break;
            // Adds two rules that both make sides hostile to the player: one for the first AI side
            // alone and one for all AI sides.
            case ScenarioType.AssistOrbitalBombardment:
                this.OrderGroup = ScenarioGroupForOrder.Unusual;
                this.AddVictoryCondition(ScenarioConditionType.AbsenceOfShipType, ShipType.OrbitalBomber);
                this.AddVictoryCondition(ScenarioConditionType.PlayerWithdrew);
                this.AddDefeatCondition(ScenarioConditionType.PlayerWithdrew);
                this.AllowedLocationTypes.AddRange(CombatLocationTypeData.PlanetaryLocations);
                this.AddAllegianceRule(AllegianceRuleGroup.FIRST_AI_SIDE, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE);
                this.AddAllegianceRule(AllegianceRuleGroup.ALL_AI_SIDES, AllegianceRuleGroup.PLAYER_SIDE, AllegianceRuleResult.HOSTILE);
                this.DoesNotWorkProperlyInCombatPractice = true;
                this.SetArrayValues(this.ConstellationMin, 4, 4, 6, 6, 8);
                this.SetArrayValues(this.ConstellationMax, 4, 8, 10, 12, 14);
                this.SetArrayValues(this.DefensiveGoodiesMin, 0, 0, 1, 1, 2);
                this.SetArrayValues(this.DefensiveGoodiesMax, 1, 1, 2, 2, 3);
                this.SetArrayValues(this.CivilianGoodiesMin, 3, 3, 4, 4, 5);
                this.SetArrayValues(this.CivilianGoodiesMax, 3, 5, 6, 7, 9);
                break;
            // Victory needs deliveries made and a withdrawal, because the victory list is all-of.
            // The first side is flagged as having no armada, and later sides are blocked.
            case ScenarioType.SmuggleInSpacefaringTech:
                this.OrderGroup = ScenarioGroupForOrder.VeryBasic;
                this.AddVictoryCondition(ScenarioConditionType.DeliveriesMade);
                this.AddVictoryCondition(ScenarioConditionType.PlayerWithdrew);
                this.AddDefeatCondition(ScenarioConditionType.PlayerWithdrew);
                this.AllowedLocationTypes.AddRange(CombatLocationTypeData.PlanetaryLocations);
                this.PreventsSidesAfterTheFirst = true;
                this.AddSideFlagRule(AllegianceRuleGroup.FIRST_AI_SIDE, SideScenarioFlag.HasNoArmada, true);
                //Don't add addtionally defenses, this isn't soft an intervention!
                this.IsDeliveryStyleSmugglingRun = true;
                this.IsAllowedToSpawnNearAlliesOrEnemies = false;
                break;
            // Has a victory condition but no defeat condition. Withdrawing before every SpyProbe
            // is gone can only give OverButInconclusive.
            case ScenarioType.AttackLocalSpyProbes:
                this.OrderGroup = ScenarioGroupForOrder.Unusual;
                this.AddVictoryCondition(ScenarioConditionType.AbsenceOfShipType, ShipType.SpyProbe);
                this.AllowedLocationTypes.AddRange(CombatLocationTypeData.PlanetaryLocations);
                this.AddSideFlagRule(AllegianceRuleGroup.FIRST_AI_SIDE, SideScenarioFlag.HasNoArmada, true);
                this.IsAllowedToSpawnNearAlliesOrEnemies = false;
                break;
            // The only case with a battle time limit and turn limit. Like the spy probe case, it
            // has no defeat condition.
            case ScenarioType.AttackLocalSmugglers:
                this.OrderGroup = ScenarioGroupForOrder.Unusual;
                this.AddVictoryCondition(ScenarioConditionType.AbsenceOfShipType, ShipType.SmugglerFreighter);
                this.MaxSecondsInBattleBeforeFail = 120;
                this.MaxTurnsInBattleBeforeFail = 40;
                this.AllowedLocationTypes.AddRange(CombatLocationTypeData.PlanetaryLocations);
                this.PreventsSidesAfterTheFirst = true;
                this.AddSideFlagRule( AllegianceRuleGroup.FIRST_AI_SIDE, SideScenarioFlag.HasNoArmada, true );
                this.IsAllowedToSpawnNearAlliesOrEnemies = false;
                break;
            // Uses the same three civilian goodies in every slot, both min and max. Retreat is
            // locked for 2 * 60 = 120 seconds.
            case ScenarioType.FirstEncounter:
                this.OrderGroup = ScenarioGroupForOrder.VeryBasic;
                this.AddVictoryCondition(ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew);
                this.AllowedLocationTypes.AddRange( CombatLocationTypeData.PlanetaryLocations );
                this.PreventsSidesAfterTheFirst = true;
                this.PreventsRetreatForXSeconds = 2 * 60;
                this.SetArrayValues(this.CivilianGoodiesMin, 3, 3, 3, 3, 3);
                this.SetArrayValues(this.CivilianGoodiesMax, 3, 3, 3, 3, 3);
                this.AllowsRacialSpecialFlagships = false;
                break;
        }
        // Runs only for real scenario types, after the switch has settled IsProtecctionMission and
        // OrderGroup.
        if (ShouldSetText) {
            if ( this.IsProtecctionMission ) {
                this.IsWonWhenAllEnemyDronesGone = true;
            }
            // Passing true makes SetText fill text even though Name is still null at this point;
            // with false it would do nothing.
            this.SetText( true );
        }
    }
    
    /// <summary>
    /// When OverrideSet is false, it refreshes only records whose Name is already non-empty. This
    /// is how ReloadText skips the None record, whose Name stays null.
    /// </summary>
    private void SetText(Boolean OverrideSet) {
        //the reload can result in a double set
        if (OverrideSet || (this.Name != String.Empty && this.Name != null)) {
            // The key is built from the enum member name. For FirstEncounter this gives
            // "Scenario_Name_FirstEncounter" and "Scenario_Desc_FirstEncounter".
            this.Name = Language.Current.GetValue("Scenario_Name_" + this.Type);
            this.Description = Language.Current.GetValue("Scenario_Desc_" + this.Type);
            // Wraps the name in a color tag chosen by OrderGroup and closes it with a trailing
            // tag. Only the group decides the tag, so every scenario in one group shares the same
            // prefix. A group not listed here would leave the name untagged.
            switch (this.OrderGroup) {
                case ScenarioGroupForOrder.VeryBasic: this.Name = "[#acebff]" + this.Name + "[#ffffff]"; break;
                case ScenarioGroupForOrder.Unusual: this.Name = "[#f8ffac]" + this.Name + "[#ffffff]"; break;
                case ScenarioGroupForOrder.Attacked: this.Name = "[#ffacb4]" + this.Name + "[#ffffff]"; break;
                case ScenarioGroupForOrder.Outposts: this.Name = "[#ffdbac]" + this.Name + "[#ffffff]"; break;
                case ScenarioGroupForOrder.BlahCombat: this.Name = "[#e3e3e3]" + this.Name + "[#ffffff]"; break;
            }
        }
    }
    
    /// <summary>
    /// Walks every Lookup slot, skipping nulls, and asks each record for a non-forced SetText. It
    /// does not rebuild SortedScenarios or SortedScenarioTypes.
    /// </summary>
    public static void ReloadText() {
        ScenarioTypeData Data;
        for (Int32 i = 0; i < Lookup.Length; i++) {
            Data = Lookup[i];
            if (Data != null) {
                Data.SetText( false );
            }
        }
    }
    
    /// <summary>
    /// Writes exactly slots 0 through 4 of the array it is given. It needs an array of at least
    /// five entries; every array in this class is created with five.
    /// </summary>
    public void SetArrayValues(Int32[] Array, Int32 Val1, Int32 Val2, Int32 Val3, Int32 Val4, Int32 Val5) {
        Array[0] = Val1;
        Array[1] = Val2;
        Array[2] = Val3;
        Array[3] = Val4;
        Array[4] = Val5;
    }
    /// <summary>
    /// Must run before Lookup or the sorted lists are read, since they start empty. It builds every
    /// record, sorts them, then copies the sorted order into the type list.
    /// </summary>
    public static void Initialize() {
        if (HasInitialized) {
            return;
        }
        HasInitialized = true;
        for (ScenarioType i = ScenarioType.None; i < ScenarioType.Length; i++) { // < REALLY IS RIGHT
            // Stores each new record in Lookup at the index of its type before deciding whether it
            // joins the sorted list.
            ScenarioTypeData Data = Lookup[(Int32)i] = new ScenarioTypeData(i);
            // Skips None, whose record has no Name; the Name comparison in the sort below would
            // otherwise meet a null.
            if (Data != null && i > ScenarioType.None) {
                SortedScenarios.Add(Data);
            }
        }
        SortedScenarios.Sort(delegate(ScenarioTypeData Left, ScenarioTypeData Right) {
            // OrderGroup compares by its enum value, so groups appear in enum order. Name breaks
            // ties only within a group.
            Int32 Val = Left.OrderGroup.CompareTo(Right.OrderGroup);
            // Both names in a tie share the same color prefix, so the order within a group comes
            // from the localized text after the tag.
            if (Val == 0) return Left.Name.CompareTo(Right.Name);
            return Val;
        });
        // Done after sorting so that index i of SortedScenarioTypes always names the type of
        // SortedScenarios[i].
        for ( Int32 i = 0; i < SortedScenarios.Count; i++ ) {
            SortedScenarioTypes.Add( SortedScenarios[i].Type );
        }
    }
    /// <summary>
    /// Appends and never replaces, so a repeated source/target pair leaves both rules in the list,
    /// in call order.
    /// </summary>
    public void AddAllegianceRule(AllegianceRuleGroup Source, AllegianceRuleGroup Target, AllegianceRuleResult Result) {
        AllegianceRule Rule = new AllegianceRule(Source, Target, Result);
        this.AllegianceRules.Add(Rule);
    }
    /// <summary>
    /// Also append-only: a repeated target and flag pair keeps both entries.
    /// </summary>
    public void AddSideFlagRule(AllegianceRuleGroup Target, SideScenarioFlag Flag, Boolean Result) {
        SideFlagRule Rule = new SideFlagRule(Target, Flag, Result);
        this.SideFlagRules.Add(Rule);
    }
    /// <summary>
    /// Victory and defeat conditions are built the same way and differ only in which list receives
    /// them. With params, a call with no ship types receives an empty array.
    /// </summary>
    public void AddVictoryCondition(ScenarioConditionType Condition, params ShipType[] RelatedShipTypes) {
        ScenarioCondition Rule = ScenarioCondition.Create(Condition);
        Rule.RelatedShipTypes = RelatedShipTypes;
        // Covers a caller passing null explicitly for the params array, so RelatedShipTypes is
        // never left null.
        if (Rule.RelatedShipTypes == null) {
            Rule.RelatedShipTypes = new ShipType[0];
        }
        this.StandardVictoryConditions.Add(Rule);
    }
    public void AddDefeatCondition(ScenarioConditionType Condition, params ShipType[] RelatedShipTypes) {
        ScenarioCondition Rule = ScenarioCondition.Create(Condition);
        Rule.RelatedShipTypes = RelatedShipTypes;
        if (Rule.RelatedShipTypes == null) {
            Rule.RelatedShipTypes = new ShipType[0];
        }
        this.StandardDefeatConditions.Add(Rule);
    }
    /// <summary>
    /// Reads World.Instance.CurrentCombat and the static ScenarioCondition checks, so it is
    /// meaningful only while a combat is current. Type-specific branches may return first;
    /// otherwise victory beats defeat, and defeat beats a bare withdrawal.
    /// </summary>
    public ContractConclusionType GetCombatConclusion() {
        switch (this.Type) {
            // With one side or none there is no side at index 1 to inspect, so the contract counts
            // as Lost.
            case ScenarioType.FreighterConvoy: case ScenarioType.RaidPirateConvoy:
                if (World.Instance.CurrentCombat.Sides.Count <= 1) {
                    return ContractConclusionType.Lost; //Combat must have ended early.
                }
                // Index 1 is treated as the escort side, and whether the player is hostile to it
                // decides which freighter test applies.
                CombatSide EscortSide = World.Instance.CurrentCombat.Sides[1];
                // When the player is not hostile to the escort, it is Won if the first freighter
                // has no enemies left and Lost if no freighter remains at all.
                if (!World.Instance.CurrentCombat.GetPlayerSide().GetIsHostileTowards(EscortSide)) {
                    if (ScenarioCondition.GetIsFulfilled(ScenarioConditionType.AbsenceOfEnemiesToFirstShipOfType, ShipType.Freighter)) {
                        return ContractConclusionType.Won;
                    } else if (ScenarioCondition.GetIsFulfilled(ScenarioConditionType.AbsenceOfShipType, ShipType.Freighter)) {
                        return ContractConclusionType.Lost;
                    }
                } else {
                    // When the player is hostile to the escort, losing every freighter is Won for
                    // the player.
                    if (ScenarioCondition.GetIsFulfilled(ScenarioConditionType.AbsenceOfShipType, ShipType.Freighter)) {
                        //player working with the pirates
                        return ContractConclusionType.Won;
                    }
                }
                // If no freighter test matched, control falls through to the generic checks. With
                // no victory conditions there, a withdrawal meets the PlayerWithdrew defeat
                // condition and returns Lost.
                break;
            case ScenarioType.SmuggleInResistanceFighters:
                // Nothing is decided here while any TroopShip remains, and control falls to the
                // generic checks.
                if (ScenarioCondition.GetIsFulfilled(ScenarioConditionType.AbsenceOfShipType, ShipType.TroopShip)) {
                    if (ScenarioCondition.GetIsFulfilled(ScenarioConditionType.DeliveriesMade)) {
                        return ContractConclusionType.Won;
                    } else {
                        return ContractConclusionType.Lost;
                    }
                }
                break;
        }
        // Stops at the first unfulfilled condition. An empty list skips this block, so it cannot
        // produce a win by default.
        if (this.StandardVictoryConditions.Count > 0) {
            Boolean Fail = false;
            for (Int32 i = 0; i < this.StandardVictoryConditions.Count; i++) {
                if (!this.StandardVictoryConditions[i].GetIsFulfilled()) {
                    Fail = true;
                    break;
                }
            }
            if (!Fail) {
                return ContractConclusionType.Won; //We're only here if every condition was fulfilled, so it's fine to assume this is a success
            }
        }
        
        // Checked only after the victory list fails. In CaptureTechnology, capturing the lab and
        // withdrawing meets both lists, and the earlier victory check makes it Won.
        if (this.StandardDefeatConditions.Count > 0) {
            Boolean Fail = false;
            for (Int32 i = 0; i < this.StandardDefeatConditions.Count; i++) {
                if (!this.StandardDefeatConditions[i].GetIsFulfilled()) {
                    Fail = true;
                    break;
                }
            }
            if (!Fail) {
                return ContractConclusionType.Lost; //We're only here if every condition was fulfilled, so it's fine to assume this is a failure
            }
        }
        
        // Reached when neither list decided the outcome. A withdrawal alone ends the contract
        // without a winner, and anything else means the combat is still running.
        if ( ScenarioCondition.GetIsFulfilled( ScenarioConditionType.PlayerWithdrew ) ) {
            return ContractConclusionType.OverButInconclusive;
        }
        return ContractConclusionType.NotConcluded;
    }
}
