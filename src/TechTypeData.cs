/*
 * Holds one record per tech type: its prerequisites, base research time, and the multipliers and
 * RCI effects it grants. Initialize fills the static Lookup once, walking the enum from None up to
 * Length. The constructor sets each entry's effects from the type's name and from fixed groups of
 * types, then reads its localized text. Queries check prerequisites either against the player's
 * tech list in World.Instance or against a race's researched set. Research months are turned into
 * effective months through World's science multiplier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-TechType data: prerequisites, research time, priority group, and what the tech changes
/// (RCI floors and boosts, birth/death rates, ship and ground-combat multipliers). Built once by
/// Initialize, in the manner of the other XTypeData tables.
/// </summary>
public class TechTypeData
{
    /// <summary>
    /// Empty until Initialize runs. Anything reading tech data before then finds no entries.
    /// </summary>
    public static readonly List<TechTypeData> Lookup = new List<TechTypeData>();
    /// <summary>
    /// Guard so a second Initialize call does not append a duplicate set of entries.
    /// </summary>
    private static bool HasInitialized = false;

    public readonly TechType Type;
    public string Name = string.Empty;
    public string Description = string.Empty;
    public readonly List<TechType> AllPrerequisites = new List<TechType>();
    public TechnologyPriorityType PriorityGroup = TechnologyPriorityType.None;
    /// <summary>
    /// Base months before any science multiplier. Every place that sums or converts this value
    /// rounds it up first.
    /// </summary>
    public float MonthsRequiredForDispatchResearch = 6f;
    public float BirthRateMultiplier = 1f;
    public float DeathRateMultiplier = 1f;
    public float GroundCombatMultiplier = 1f;
    public float ShipConstructionSpeedMultiplier = 1f;
    public float ShipMultiplier_AttackForAI_DefenseForPlayer = 1f;
    public float ShipMultiplier_AttackForAI_DefenseForPlayer_Shield = 1f;
    public float ScienceMultiplier = 1f;
    public float ManufacturingMultiplier = 1f;
    public RCIBarType DoublesPositiveTrends = RCIBarType.None;
    public RCIBarType PreventsNegativeTrends = RCIBarType.None;
    /// <summary>
    /// These arrays are indexed by RCIBarType and sized to RCIBarType.Length. The constructor
    /// leaves every slot at false or 0, so a floor of 0 means "no floor" in DoTechMonthLogic.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_RCIBarType<bool> HalvesNegativeTrendsOfThis = new ZenmevelEnumIndexedArray_RCIBarType<bool>( RCIBarType.Length );
    public readonly ZenmevelEnumIndexedArray_RCIBarType<int> PermanentRCIBoost = new ZenmevelEnumIndexedArray_RCIBarType<int>( RCIBarType.Length );
    public readonly ZenmevelEnumIndexedArray_RCIBarType<int> RCIFloor = new ZenmevelEnumIndexedArray_RCIBarType<int>( RCIBarType.Length );

    public TechTypeData( TechType Type )
    {
        this.Type = Type;
        string name = Type.ToString();
        // Vaccines are a single step on top of gene splicing; the rest of the tree is flat.
        if ( name.StartsWith( "VaccineFor" ) ) {
            this.AllPrerequisites.Add( TechType.GeneSplicing );
            this.MonthsRequiredForDispatchResearch = 3f;
            this.DeathRateMultiplier = 0.9f;
        }
        // The groups are independent ifs, so one type could collect several effects. For example,
        // a VaccineFor type gets the GeneSplicing prerequisite, 3 months and a 0.9 death rate,
        // while GeneSplicing itself gets only the 1.1 birth rate.
        if ( Type == TechType.IndustrialAutomation || Type == TechType.IndustrialNanoRobotics || Type == TechType.FleetConstructionNanoRobotics ) {
            this.ManufacturingMultiplier = 1.1f;
            this.ShipConstructionSpeedMultiplier = 1.1f;
        }
        if ( Type == TechType.QuantumComputers || Type == TechType.OpticalComputers || Type == TechType.GluonComputers || Type == TechType.MesonComputers )
            this.ScienceMultiplier = 1.1f;
        if ( Type == TechType.LabgrownMeat || Type == TechType.GeneSplicing || Type == TechType.SuperSplicing )
            this.BirthRateMultiplier = 1.1f;
        if ( Type == TechType.PersonalShields || Type == TechType.LaserPistols || Type == TechType.Vibroblades || Type == TechType.AntiGravSuit || Type == TechType.PersonalJetPacks )
            this.GroundCombatMultiplier = 1.1f;
        // Runs last, after Type is set, because the text keys are built from Type.
        this.SetText();
    }

    private void SetText()
    {
        // Without a loaded language, the name falls back to the enum identifier and the
        // description to empty.
        this.Name = Language.Current == null ? this.Type.ToString() : Language.Current.GetValue( "Tech_Name_" + this.Type );
        this.Description = Language.Current == null ? string.Empty : Language.Current.GetValue( "Tech_Desc_" + this.Type );
    }

    public static void Initialize()
    {
        if ( HasInitialized ) return;
        HasInitialized = true;
        // The loop includes TechType.None, so Lookup also holds an entry for None; it stops before
        // Length.
        for ( TechType Type = TechType.None; Type < TechType.Length; Type++ )
            Lookup.Add( new TechTypeData( Type ) );
    }

    public bool GetDoesPlayerHavePrerequisites()
    {
        // Only direct prerequisites are checked, and only against the player's list. A tech with
        // no prerequisites returns true.
        for ( int i = 0; i < AllPrerequisites.Count; i++ )
            if ( !World.Instance.PlayerTechs.Contains( AllPrerequisites[i] ) ) return false;
        return true;
    }

    /// <summary>The prerequisites (and theirs) the race still lacks, deepest first; TotalMonths is their summed research time.</summary>
    public List<TechType> GetAllPrereqsNeededBy( RaceState Race, out int TotalMonths )
    {
        List<TechType> result = new List<TechType>();
        AddMissingPrereqs( Race, result );
        TotalMonths = 0;
        // Each tech's months are rounded up before summing. For example, prerequisites of 3f and
        // 2.5f give 3 + 3 = 6.
        for ( int i = 0; i < result.Count; i++ ) TotalMonths += Mathf.CeilToInt( result[i].GetData().MonthsRequiredForDispatchResearch );
        return result;
    }
    /// <summary>
    /// Depth first: a prerequisite's own missing prerequisites are added before it, so dependencies
    /// come earlier in the list. The Into.Contains check keeps a shared prerequisite from appearing
    /// twice. A researched prerequisite is skipped together with its whole subtree.
    /// </summary>
    private void AddMissingPrereqs( RaceState Race, List<TechType> Into )
    {
        for ( int i = 0; i < AllPrerequisites.Count; i++ ) {
            TechType prereq = AllPrerequisites[i];
            if ( Race.ResearchedTechs.Contains( prereq ) || Into.Contains( prereq ) ) continue;
            prereq.GetData().AddMissingPrereqs( Race, Into );
            Into.Add( prereq );
        }
    }

    public bool GetMayEverBeResearchedBy( RaceState Race, bool IgnoreAlreadyResearched )
    {
        // None is never researchable. Otherwise only already-researched status matters, and
        // IgnoreAlreadyResearched turns even that off.
        if ( this.Type == TechType.None ) return false;
        return IgnoreAlreadyResearched || !Race.ResearchedTechs.Contains( this.Type );
    }

    public List<AbilityUseResultType> CheckForInvalidatingReasonsForDirectResearchBy( RaceState Race, bool IsForPlayer, bool CheckPrerequisites, bool IgnoreAlreadyResearched, bool CheckMayEverBeResearched )
    {
        List<AbilityUseResultType> result = new List<AbilityUseResultType>();
        // IsForPlayer switches the owned set from the race's ResearchedTechs to
        // World.Instance.PlayerTechs, both here and in the prerequisite loop.
        if ( !IgnoreAlreadyResearched && ( IsForPlayer ? World.Instance.PlayerTechs.Contains( this.Type ) : Race.ResearchedTechs.Contains( this.Type ) ) )
            result.Add( AbilityUseResultType.CV_ClientRaceAlreadyHasTech );
        if ( CheckMayEverBeResearched && !GetMayEverBeResearchedBy( Race, IgnoreAlreadyResearched ) )
            result.Add( AbilityUseResultType.CV_RequiresValidTechSelection );
        // The break means at most one missing-prerequisite reason is added, however many are
        // missing. An empty result means no reason was found.
        if ( CheckPrerequisites ) {
            for ( int i = 0; i < AllPrerequisites.Count; i++ ) {
                bool has = IsForPlayer ? World.Instance.PlayerTechs.Contains( AllPrerequisites[i] ) : Race.ResearchedTechs.Contains( AllPrerequisites[i] );
                if ( !has ) {
                    result.Add( IsForPlayer ? AbilityUseResultType.CV_TechMissingPrerequisite_Player : AbilityUseResultType.CV_TechMissingPrerequisite_Race );
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>Monthly effect of an owned tech on one of the owner's nodes: keeps each RCI bar at or above the tech's floor.</summary>
    public void DoTechMonthLogic( MetaMapNode Node, int Month )
    {
        // Starts after None. Shifting by the exact shortfall lands the bar on the floor: floor 30
        // and value 22 shift by 8. Bars at or above the floor, and bars with floor 0, are left
        // alone.
        for ( RCIBarType bar = RCIBarType.None + 1; bar < RCIBarType.Length; bar++ )
            if ( this.RCIFloor[bar] > 0 && Node.GetRCIValue( bar ) < this.RCIFloor[bar] )
                Node.ShiftRCIValue( bar, this.RCIFloor[bar] - Node.GetRCIValue( bar ) );
    }

    public int GetEffectiveDispatchDurationToResearch()
    {
        // Months are rounded up here, then World divides by the product of the player's
        // ScienceMultipliers (RaceType.None uses a base of 1) and rounds up again. For example, 6
        // months with two 1.1 techs gives 6 / 1.21 ≈ 4.96, which becomes 5.
        return World.Instance.GetScienceEffectiveMonths( Mathf.CeilToInt( this.MonthsRequiredForDispatchResearch ), World.Instance.PlayerTechs, RaceType.None );
    }
}
