/*
 * Builds one RaceActionTypeData per RaceActionType and keeps them in Lookup, where the entry at
 * position n belongs to RaceActionType.None + n. The constructor derives every field from the enum
 * value: name prefixes and suffixes decide random-pick exclusion and race restriction, a switch
 * sets per-type effects, and SetText pulls display text last. GetChoiceWeight turns those fields
 * into a pick weight for one race, and RaceAction reads DurationMonths, NeedsTargetEnemyPlanet and
 * the text through its TypeData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-RaceActionType data: how it is picked (priority tier, weight, race restrictions), how long
/// it runs, how it is logged and shown, and what it does to its planets while it runs. Built once
/// by Initialize from the action's name, in the manner of the other XTypeData tables.
/// </summary>
public class RaceActionTypeData
{
    public static readonly List<RaceActionTypeData> Lookup = new List<RaceActionTypeData>();
    private static bool HasInitialized = false;

    public readonly RaceActionType Type;
    public string Name = string.Empty;
    public string Description = string.Empty;
    public string DescriptionOnStart = string.Empty;
    public GameImage NotificationIcon;
    public bool SkipHueShiftOnIcon;
    public int PriorityTier;
    public bool NeverPickRandomly;
    public int BaseChoiceWeight = 10;
    /// <summary>
    /// Copied into RaceAction.RemainingMonths when the action is chosen, and again at start if no
    /// months are left.
    /// </summary>
    public int DurationMonths = 6;
    public readonly List<RaceType> RequiresRace = new List<RaceType>();
    /// <summary>
    /// The constructor never adds to this list, so for every type built here GetChoiceWeight skips
    /// the planet check.
    /// </summary>
    public readonly List<PlanetType> RequiresPlanetType = new List<PlanetType>();
    public readonly List<RaceType> PreventsNewSoldiersFor = new List<RaceType>();
    public RaceActionLogType LogType = RaceActionLogType.OnStartAndFinish;
    public bool SkipsNotificationSidebarIfNotSpacefaring;
    public bool IsAttackAction;
    public bool NeedsTargetEnemyPlanet;
    public bool IsDrasticAction;
    public bool NeverStopsUnlessLosesAllRequiredPlanetTypes;
    public bool NeverStopsUnlessHasNoMoons;
    public bool HasQuarantineEffect;
    public bool HaltsRCITrends;
    public bool HaltsDefenseShipConstruction;
    public float DeathRateMultiplier = 1f;
    public float BirthRateMultiplierDelta;
    public float CloningRate;
    public bool UsesPopulationToProduce;
    public StockpileItemType ProducesThis = StockpileItemType.None;
    public float ProducerToProductRatio;

    public RaceActionTypeData( RaceActionType Type )
    {
        this.Type = Type;
        string name = Type.ToString();
        // None, TechnologyHasBeenResearched, deprecated slots and any name starting with Formed,
        // Joined, Recaptured or LostPlanet, or ending in Planet, get weight 0 from
        // GetChoiceWeight.
        this.NeverPickRandomly = Type == RaceActionType.None || name.StartsWith( "DeprecatedDoNotRemove_" ) || name.StartsWith( "Formed" ) || name.StartsWith( "Joined" )
            || name.EndsWith( "Planet" ) || name.StartsWith( "Recaptured" ) || name.StartsWith( "LostPlanet" ) || Type == RaceActionType.TechnologyHasBeenResearched;
        // Runs before the switch, so the two Andor gathering types, excluded inside the switch,
        // keep the default OnStartAndFinish log type.
        if ( this.NeverPickRandomly ) this.LogType = RaceActionLogType.PurelyForLogAndSidebar;
        // The race named at the front of an action (Peltian..., Evuck..., Andor_..., Boarine..., Skylaxian..., HiveQueen) is the only one that does it.
        for ( RaceType race = RaceType.None + 1; race < RaceType.Length; race++ )
            if ( name.StartsWith( race.ToString() ) ) this.RequiresRace.Add( race );
        // HiveQueen actions get Thoraxian added after the prefix loop, so only Thoraxian races may
        // pick them.
        if ( name.StartsWith( "HiveQueen" ) ) this.RequiresRace.Add( RaceType.Thoraxian );
        // Types not listed keep the field defaults: tier 0, death rate multiplier 1 and no other
        // effects.
        switch ( Type ) {
            case RaceActionType.AttackingPlanet:
            case RaceActionType.PeltianSuicideBombers:
            case RaceActionType.EvuckInfectEnemyPlanet:
                this.IsAttackAction = true;
                this.NeedsTargetEnemyPlanet = true;
                this.IsDrasticAction = true;
                this.PriorityTier = 1;
                break;
            case RaceActionType.InternalWar:
            case RaceActionType.MassDieOff:
                this.IsDrasticAction = true;
                this.DeathRateMultiplier = 2f;
                break;
            case RaceActionType.MartialLaw:
                this.IsDrasticAction = true;
                this.HaltsRCITrends = true;
                break;
            case RaceActionType.Quarantine:
                this.HasQuarantineEffect = true;
                this.HaltsDefenseShipConstruction = true;
                break;
            case RaceActionType.Antivirus:
                this.DeathRateMultiplier = 0.5f;
                break;
            case RaceActionType.BreedingFrenzy:
                this.BirthRateMultiplierDelta = 1f;
                break;
            case RaceActionType.CloningProgram:
                this.CloningRate = 0.05f;
                break;
            case RaceActionType.SelfAssemblyProgram:
            case RaceActionType.ChopShopping:
            case RaceActionType.SwordsToNeedles:
                this.UsesPopulationToProduce = true;
                this.ProducerToProductRatio = 0.01f;
                break;
            case RaceActionType.SendSpyProbesToSpacefaringPlanets:
            case RaceActionType.EvuckTechnologySpyProbes:
                this.SkipsNotificationSidebarIfNotSpacefaring = true;
                break;
            case RaceActionType.AndorGatherTerminalLogs:
            case RaceActionType.AndorGatherStarFoodPackets:
                this.NeverPickRandomly = true; // started by disease on the race's planets only
                break;
        }
        this.SetText();
    }

    private void SetText()
    {
        bool hasLanguage = Language.Current != null;
        // Without a loaded language, Name is the enum name and both descriptions are empty;
        // RaceAction.Format returns empty text for those.
        this.Name = hasLanguage ? Language.Current.GetValue( "RaceAction_Name_" + this.Type ) : this.Type.ToString();
        this.Description = hasLanguage ? Language.Current.GetValue( "RaceAction_Desc_" + this.Type ) : string.Empty;
        this.DescriptionOnStart = hasLanguage ? Language.Current.GetValue( "RaceAction_DescOnStart_" + this.Type ) : string.Empty;
    }

    public static void Initialize()
    {
        // The guard stops a second call from appending a second full set to Lookup, which would
        // break lookup by position.
        if ( HasInitialized ) return;
        HasInitialized = true;
        for ( RaceActionType Type = RaceActionType.None; Type < RaceActionType.Length; Type++ )
            Lookup.Add( new RaceActionTypeData( Type ) );
    }

    /// <summary>How likely the race is to pick this action now; 0 when it may not.</summary>
    public int GetChoiceWeight( RaceState Race )
    {
        // Checked in order: excluded types, then race, then planets. Example: no restrictions
        // gives BaseChoiceWeight, 10 by default; a Peltian-only action asked for another race
        // gives 0.
        if ( this.NeverPickRandomly ) return 0;
        if ( this.RequiresRace.Count > 0 && !this.RequiresRace.Contains( Race.TypeData.Type ) ) return 0;
        for ( int i = 0; i < this.RequiresPlanetType.Count; i++ )
            if ( Race.GetHasPlanetOfType( this.RequiresPlanetType[i] ) ) return this.BaseChoiceWeight;
        return this.RequiresPlanetType.Count > 0 ? 0 : this.BaseChoiceWeight;
    }
}
