/*
 * Builds one immutable record per DiseaseType holding its spread ratio, prevention tech, required
 * race and effect flags, and runs each node's disease lifecycle from those records. Initialize
 * fills the static Lookup once, indexed by the enum's integer value. The constructor sets fields
 * in a per-type switch, then loads the localized name and icon. For a MetaMapNode,
 * GetIsEligibleFor decides whether the disease may start, DoDiseaseStartLogic seeds it,
 * DoDiseaseMonthLogic advances spread and per-type effects each month, and DoDiseaseEndLogic
 * clears it. All four read or write the same node state: CurrentDisease, the infected-population
 * stockpile, MonthsSinceDiseaseBegan and DiseaseIsInRemission.
 */
using System;

public class DiseaseTypeData
{
    public readonly DiseaseType Type;
    public readonly string Name;
    /// <summary>
    /// Must match the node owner's IsRobotic in GetIsEligibleFor, so a disease can reach robotic
    /// owners or non-robotic owners, never both.
    /// </summary>
    public readonly bool IsForRobotic;
    /// <summary>
    /// If the node's owner has researched this tech, GetIsEligibleFor returns false. TheFuzz never
    /// assigns this field, so it keeps the enum's default value.
    /// </summary>
    public readonly TechType PreventedBy;
    /// <summary>
    /// None of these effect flags is read by the methods in this class. A case that does not assign
    /// one leaves it false.
    /// </summary>
    public readonly bool ReducesEquilibriumPopulation;
    public readonly bool IncreasesDeathRate;
    public readonly bool ReducesBirthRate;
    public readonly bool ReducesShipConstructionRate;
    public readonly bool ReducesGroundCombatEffectiveness;
    /// <summary>
    /// Passed to Node.SpreadInfection in each spreading month and negated while the node is in
    /// remission. The cases here use values from 0.14285715 up to 5.
    /// </summary>
    public readonly float InfectionSpreadRatio;
    public readonly bool CausesPacifism;
    /// <summary>
    /// Only TheFuzz assigns this field. GetIsEligibleFor checks it only when it differs from
    /// RaceType.None.
    /// </summary>
    public readonly RaceType RequiredRace;
    

    public readonly GameImage NotificationIcon;
    

    /// <summary>
    /// Any field a case does not assign keeps its C# default (false, 0 or the enum's zero value),
    /// so each case lists only what differs.
    /// </summary>
    public DiseaseTypeData( DiseaseType Type )
    {
        this.Type = Type;
        bool isRealEntry = true;

        switch ( this.Type )
        {
            case DiseaseType.None:
            // None and Length are placeholders. They skip the localized name and icon, so Name and
            // NotificationIcon stay null.
            case DiseaseType.Length:
                {
                    isRealEntry = false;
                    break;
                }
            case DiseaseType.MaggotPox: 
                {

                    this.IsForRobotic = false;
                    this.PreventedBy = TechType.VaccineForMaggotPox;

                    this.InfectionSpreadRatio = 0.25f;

                    break;
                }
            case DiseaseType.Teethworms: 
                {

                    this.IsForRobotic = false;
                    this.PreventedBy = TechType.VaccineForTeethworms;

                    this.InfectionSpreadRatio = 0.6f;
                    this.ReducesEquilibriumPopulation = true;

                    break;
                }
            case DiseaseType.BlackBubbles: 
                {

                    this.IsForRobotic = false;
                    this.PreventedBy = TechType.VaccineForBlackBubbles;

                    // BlackBubbles and LxA share the largest ratio, 5, which is twenty times
                    // MaggotPox's 0.25.
                    this.InfectionSpreadRatio = 5f;
                    this.IncreasesDeathRate = true;
                    this.ReducesBirthRate = true;
                    this.ReducesShipConstructionRate = true;
                    this.ReducesGroundCombatEffectiveness = true;

                    break;
                }
            case DiseaseType.Redrash: 
                {

                    this.IsForRobotic = false;
                    this.PreventedBy = TechType.VaccineForRedRash;

                    this.InfectionSpreadRatio = 0.14285715f;

                    break;
                }
            case DiseaseType.PlumpingTubers: 
                {

                    this.IsForRobotic = false;
                    this.PreventedBy = TechType.VaccineForPlumpingTubers;

                    this.InfectionSpreadRatio = 0.4f;

                    break;
                }
            case DiseaseType.i42: 
                {

                    this.IsForRobotic = true;
                    this.PreventedBy = TechType.VaccineFori42;

                    this.InfectionSpreadRatio = 0.6f;

                    break;
                }
            case DiseaseType.LxA: 
                {

                    this.IsForRobotic = true;
                    this.PreventedBy = TechType.VaccineForLxa;

                    this.InfectionSpreadRatio = 5f;
                    this.ReducesBirthRate = true;
                    this.ReducesShipConstructionRate = true;
                    this.ReducesGroundCombatEffectiveness = true;

                    break;
                }
            case DiseaseType.Adai4870: 
                {

                    this.IsForRobotic = true;
                    this.PreventedBy = TechType.VaccineForAdai4870;

                    this.InfectionSpreadRatio = 0.14285715f;

                    break;
                }
            // TheFuzz is the only case that sets RequiredRace and CausesPacifism, and the only one
            // that assigns no PreventedBy.
            case DiseaseType.TheFuzz: 
                {

                    this.IsForRobotic = false;

                    this.InfectionSpreadRatio = 0.4f;
                    this.RequiredRace = RaceType.Thoraxian;
                    this.CausesPacifism = true;

                    break;
                }
            // Throws for any enum value without a case, so a new DiseaseType needs a case here or
            // Initialize fails.
            default:
                throw new Exception("DiseaseTypeData.ctor: no switch case defined for '" + this.Type + "'!");
        }

        if ( isRealEntry )
        {
            // The key is the prefix plus the enum name, for example DiseaseType_Name_MaggotPox.
            this.Name = Language.Current.GetValue("DiseaseType_Name_" + this.Type);
    
            // The icon path is the folder plus the enum name, for example Misc/Diseases/TheFuzz.
            this.NotificationIcon = Game.Instance.LoadImage("Misc/Diseases/" + this.Type, 96, CompressionType.OptionalCompressed, UnityEngine.TextureWrapMode.Clamp);
        }
    }
    /// <summary>
    /// Indexed by (int)DiseaseType. Entries stay null until Initialize runs, and the fixed size has
    /// to cover every value from None up to the one before Length.
    /// </summary>
    public static DiseaseTypeData[] Lookup = new DiseaseTypeData[10];
    private static bool HasInitialized = false;

    
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        // The flag is set before the loop, so a later call returns at once even if a constructor
        // threw partway through.
        HasInitialized = true;

        // Covers None through the value just before Length, so the constructor's Length case is
        // never reached from here.
        for ( DiseaseType i = DiseaseType.None; i < DiseaseType.Length; i++ )
        {
            Lookup[(int)i] = new DiseaseTypeData( i );
        }
    }

    public void PreloadAllImages()
    {
        //no images in this class worth preloading
    }

    /// <summary>
    /// Runs its rejections in order and returns true only if all of them pass. Once Node is
    /// non-null, Node.Owner is dereferenced without a check. Example: Teethworms on a node with a
    /// robotic owner fails the robotic-match check, because its IsForRobotic is false.
    /// </summary>
    public bool GetIsEligibleFor( MetaMapNode Node, bool AllowOverlapWithSameDisease )
    {
        if ( Node == null )
            return false;

        if ( IsForRobotic && !Node.Owner.IsRobotic )
            return false;

        if ( !IsForRobotic && Node.Owner.IsRobotic )
            return false;

        if ( this.PreventedBy != TechType.None && Node.Owner.State.ResearchedTechs.Contains( PreventedBy ) )
            return false;

        if ( this.RequiredRace != RaceType.None && this.RequiredRace != Node.Owner.Type )
            return false;

        // A node holds one disease at a time. Any other current disease always blocks, and the
        // same disease may be applied again only when AllowOverlapWithSameDisease is true.
        if ( Node.CurrentDisease != DiseaseType.None )
        {
            if ( !AllowOverlapWithSameDisease || Node.CurrentDisease != this.Type )
                return false;
        }

        switch ( Type )
        {
            case DiseaseType.MaggotPox:
                {
                    break;
                }
            case DiseaseType.Teethworms:
                {
                    break;
                }
            case DiseaseType.BlackBubbles:
                {
                    break;
                }
            case DiseaseType.Redrash:
                {
                    break;
                }
            case DiseaseType.PlumpingTubers:
                {
                    break;
                }
            case DiseaseType.i42:
                {
                    break;
                }
            case DiseaseType.LxA:
                {
                    break;
                }
            case DiseaseType.Adai4870:
                {
                    break;
                }
            case DiseaseType.TheFuzz:
                {
                    break;
                }
        }

        return true;
    }

    /// <summary>
    /// Does not check eligibility itself and overwrites CurrentDisease unconditionally.
    /// </summary>
    public void DoDiseaseStartLogic( MetaMapNode Node )
    {
        Node.CurrentDisease = this.Type;
        // Keeps HasHadDiseases free of duplicates.
        if ( !Node.HasHadDiseases.Contains( this.Type ) )
            Node.HasHadDiseases.Add( this.Type );
        // Raises the infected population to at least 1 but never lowers a larger existing count.
        if ( Node.Stockpile[StockpileItemType.InfectedPopulation] < 1f )
            Node.Stockpile[StockpileItemType.InfectedPopulation] = 1f;
        // Restarts the month counter that TheFuzz's 60-month remission rule reads. Clearing
        // remission makes spreading positive again.
        Node.MonthsSinceDiseaseBegan = 0;
        Node.DiseaseIsInRemission = false;

        // The outbreak is announced as a racial bleat tagged with this disease, and the
        // notification hook runs after it.
        RacialBleat bleat = RacialBleat.Create( BleatType.DiseaseBreaksOut, Node.Owner.Type, Node );
        bleat.RelatedDiseaseType = this.Type;
        World.Instance.AddNewBleat( bleat );

        NotificationTypeData.Hook_DiseaseStarts( Node.Owner.Type, this.Type, Node );
    }

    /// <summary>
    /// Leaves HasHadDiseases, MonthsSinceDiseaseBegan and DiseaseIsInRemission untouched. The next
    /// DoDiseaseStartLogic resets the last two.
    /// </summary>
    public void DoDiseaseEndLogic( MetaMapNode Node )
    {
        Node.CurrentDisease = DiseaseType.None;
        Node.Stockpile[StockpileItemType.InfectedPopulation] = 0f;
    }

    /// <summary>
    /// Month is used only for the quarantine cadence. The node's own month counter is advanced
    /// separately.
    /// </summary>
    public void DoDiseaseMonthLogic( MetaMapNode Node, int Month )
    {
        Node.MonthsSinceDiseaseBegan++;

        // Without a quarantine the infection spreads every month. Under quarantine it spreads only
        // when Month is a multiple of 3, for example months 3, 6 and 9.
        if ( !Node.GetHasQuarantineInEffect() ||
            Month % 3 == 0 )
        {
            // In remission the ratio is negated, so the spread call shrinks the infection instead,
            // for example -0.4 for TheFuzz.
            Node.SpreadInfection( Node.DiseaseIsInRemission ? -InfectionSpreadRatio : InfectionSpreadRatio );
        }

        // Read after spreading, so the effects below use this month's updated share.
        float percentInfected = Node.GetPercentInfected();
        switch ( Type )
        {
            case DiseaseType.MaggotPox:
                {
                    // percentInfected is a fraction. With 0.25 infected, Ceil(25) = 25, so both
                    // bars drop by 25.
                    Node.ShiftRCIValue( RCIBarType.Environmental, -(int)UnityEngine.Mathf.Ceil( percentInfected * 100f ), false );
                    Node.ShiftRCIValue( RCIBarType.Medical, -(int)UnityEngine.Mathf.Ceil( percentInfected * 100f ), false );
                    break;
                }
            case DiseaseType.Teethworms:
                {
                    // Scaled by 10 instead of 100: with 0.25 infected, Ceil(2.5) = 3, which gives
                    // a Medical shift of -3.
                    Node.ShiftRCIValue( RCIBarType.Medical, -(int)UnityEngine.Mathf.Ceil( percentInfected * 10f ), false );
                    break;
                }
            // BlackBubbles and LxA have no monthly effect here beyond spreading.
            case DiseaseType.BlackBubbles:
                {
                    break;
                }
            case DiseaseType.Redrash:
                {
                    // Public order moves up, not down, by the same amount that Medical drops.
                    Node.ShiftRCIValue( RCIBarType.PublicOrder, (int)UnityEngine.Mathf.Ceil( percentInfected * 100f ), false );
                    Node.ShiftRCIValue( RCIBarType.Medical, -(int)UnityEngine.Mathf.Ceil( percentInfected * 100f ), false );
                    break;
                }
            case DiseaseType.PlumpingTubers:
                {
                    Node.KillPopulation( (int)UnityEngine.Mathf.Ceil( Node.GetTotalPopulation( false ) * percentInfected * Configuration.PermanentRandom.NextInclus(0, 20) * 100f), false, true, false, false );
                    break;
                }
            case DiseaseType.i42:
                {
                    Node.KillPopulation( (int)UnityEngine.Mathf.Ceil( Node.GetTotalPopulation( false ) * percentInfected * Configuration.PermanentRandom.NextInclus(0, 20) * 100f), false, true, false, false );
                    break;
                }
            case DiseaseType.LxA:
                {
                    break;
                }
            case DiseaseType.Adai4870:
                {
                    Node.ShiftRCIValue( RCIBarType.PublicOrder, (int)UnityEngine.Mathf.Ceil( percentInfected * 100f ), false );
                    Node.ShiftRCIValue( RCIBarType.Medical, -(int)UnityEngine.Mathf.Ceil( percentInfected * 100f ), false );
                    break;
                }
            case DiseaseType.TheFuzz:
                {
                    // Nothing here clears remission once it is set. Only DoDiseaseStartLogic
                    // clears it.
                    if ( !Node.DiseaseIsInRemission )
                    {
                        // Remission starts after 5 * 12 = 60 months since onset, or as soon as at
                        // least half the population is infected.
                        if ( Node.MonthsSinceDiseaseBegan >= 5 * 12 )
                            Node.DiseaseIsInRemission = true;
                        else if ( percentInfected >= 0.5f )
                            Node.DiseaseIsInRemission = true;
                    }
                    break;
                }
        }
    }
}
