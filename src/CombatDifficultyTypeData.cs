/*
 * Builds one read-only settings record per combat difficulty and caches the records for lookup.
 * Initialize creates a record for each enum value from YouAreSoOP up to Length, stores it in
 * Lookup at the value's integer index, and adds enabled records to Sorted. Sorted is then ordered
 * by SortOrder, with the enum value breaking ties. Each constructor call fills attack timing,
 * first-battle fleets, player handicaps and spy drone numbers from a per-difficulty switch, then
 * adds the shared player fleet, a sort rank and localized text. Initialize must run before Lookup
 * or Sorted are read; until then Lookup holds only nulls and Sorted is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class CombatDifficultyTypeData
{
    /// <summary>
    /// Key for the whole record; the constructor switches on it twice, and the localization keys
    /// are built from its enum name.
    /// </summary>
    public readonly CombatDifficultyType Difficulty;
    public readonly string JustTheName;
    public readonly string Description;
    public readonly int SortOrder;
    /// <summary>
    /// Each Min/Max pair is a range. For Normal this pair is 60 and 75; for Easy it is 9 * 9 = 81
    /// and 96.
    /// </summary>
    public readonly int MinAFAAttackCheckInterval;
    public readonly int MaxAFAAttackCheckInterval;
    public readonly int MinAssassinAttackCheckInterval;
    public readonly int MaxAssassinAttackCheckInterval;
    public readonly int MinAssassinFromHostileAllianceCheckInterval;
    public readonly int MaxAssassinFromHostileAllianceCheckInterval;
    public readonly ShipType FirstBattleEnemyCenterpiece;
    public readonly List<ShipType> FirstBattlePlayerSquadrons = new List<ShipType>();
    /// <summary>
    /// Enemy squadron count grows with difficulty: 2 entries for YouAreSoOP and Easy, 4 for Normal,
    /// 6 for Hard and Misery.
    /// </summary>
    public readonly List<ShipType> FirstBattleEnemySqaudrons = new List<ShipType>();
    /// <summary>
    /// Only YouAreSoOP (-2) and Easy (-1) assign this, so Normal, Hard and Misery keep the default
    /// of 0.
    /// </summary>
    public readonly int NonPlayerMaxSquadronsModifier;
    public readonly int FleetTechCeiling;
    public readonly int NumberOfSpyDronesPerRaceForSmuggleSpacefaring;
    public readonly int NumberOfSpyDronesForSmuggleResistance;
    public readonly float ExtraFleetBasedSpyDronesForSmuggleResistanceMultiplier;
    /// <summary>
    /// These initializers act as fallbacks, because not every difficulty case assigns every field.
    /// For example, Hard and Misery never set PlayerSquadronSizeMultiplier, so it stays 1.
    /// </summary>
    public readonly float SpyDroneAlertRadiusMultiplier = 1f;
    public readonly float PlayerDirectDamageMultiplier = 1f;
    public readonly float AnythingButPlayerFlagshipRangeMultiplier = 1f;
    public readonly int FlagshipsPerFlotilla = 1;
    public readonly int SquadronsPerSpyDrone = 3;
    public readonly int SquadronsPerSecurityStation = 1;
    public readonly int PlayerSquadronSizeMultiplier = 1;
    public readonly float PlayerFlagshipHealthMultiplier = 1f;
    public readonly float InescapeableBattleEnemySpeedMultipliers = 1f;
    public readonly int MinGameSolarYearForAssassinOrAFAAttacks;
    /// <summary>
    /// Starts true, and no shown code sets it false; Initialize adds a record to Sorted only while
    /// it is true.
    /// </summary>
    public readonly bool IsEnabled = true;


    /// <summary>
    /// Readonly fields can be assigned only here, so every value a difficulty needs must be set
    /// inside this constructor. Later code can still change the contents of the readonly lists.
    /// </summary>
    public CombatDifficultyTypeData( CombatDifficultyType Difficulty )
    {
        this.Difficulty = Difficulty;

        #region Actual Values
        // Each named case fills its own values and breaks out to the shared code below. The Length
        // and default branches return instead, so they skip the player fleet, the sort rank and
        // the localized text.
        switch(this.Difficulty)
        {
            // Length is the count sentinel, not a playable difficulty. A record built for it keeps
            // zeros and field defaults, empty lists, SortOrder 0 and null names. Initialize's loop
            // stops before Length, so it never builds one.
            case CombatDifficultyType.Length:
                return;
            #region YouAreSoOP
            // Gives the player the most help: triple direct damage, four times squadron size and
            // eight times flagship health.
            case CombatDifficultyType.YouAreSoOP:
                {
                    //checks
                    this.MinAFAAttackCheckInterval = 9 * 9;
                    // The timing ranges here match Easy exactly; the two cases differ only in the
                    // handicap values further down.
                    this.MaxAFAAttackCheckInterval = 96;

                    //arrive and settle
                    this.MinAssassinAttackCheckInterval = 9 * 12;
                    this.MaxAssassinAttackCheckInterval = 129;

                    //attack guy
                    this.MinAssassinFromHostileAllianceCheckInterval = 96;
                    this.MaxAssassinFromHostileAllianceCheckInterval = 118;

                    //firsttime
                    this.FirstBattleEnemyCenterpiece = ShipType.PirateFlagshipRaven;
                    this.FirstBattleEnemySqaudrons.Add(ShipType.PirateInterceptor);
                    this.FirstBattleEnemySqaudrons.Add(ShipType.PirateCutter);

                    //non-player sodium shred fest based on the higher end of the elif path
                    this.NonPlayerMaxSquadronsModifier = -2;

                    //tech trees
                    this.FleetTechCeiling = 15;

                    //handicap the player based off easy levels
                    this.NumberOfSpyDronesPerRaceForSmuggleSpacefaring = 1;
                    this.NumberOfSpyDronesForSmuggleResistance = 1;
                    this.ExtraFleetBasedSpyDronesForSmuggleResistanceMultiplier = 0.14f;
                    this.PlayerDirectDamageMultiplier = 3f;
                    this.PlayerSquadronSizeMultiplier = 4;
                    this.PlayerFlagshipHealthMultiplier = 8f;
                    // With one flagship per flotilla, this case allows the fewest flagships; Easy
                    // allows 2, and Normal, Hard and Misery allow 3.
                    this.FlagshipsPerFlotilla = 1; //no free flagships
                    this.SquadronsPerSpyDrone = 2;
                    this.SquadronsPerSecurityStation = 1;
                    this.MinGameSolarYearForAssassinOrAFAAttacks = 9 * 4;
                    this.SpyDroneAlertRadiusMultiplier = 0.8f;
                    break;
                }
            #endregion
            #region Easy
            // Softens the handicaps of YouAreSoOP, with player damage at 1.5 and flagship health
            // at 2, and moves the earliest assassin or AFA attack year from 9 * 4 = 36 to 9 * 2 =
            // 18.
            case CombatDifficultyType.Easy:
                {
                    //checks
                    this.MinAFAAttackCheckInterval = 9 * 9;
                    this.MaxAFAAttackCheckInterval = 96;

                    //arrive and settle
                    this.MinAssassinAttackCheckInterval = 9 * 12;
                    this.MaxAssassinAttackCheckInterval = 129;

                    //attack guy
                    this.MinAssassinFromHostileAllianceCheckInterval = 96;
                    this.MaxAssassinFromHostileAllianceCheckInterval = 118;

                    //firsttime
                    this.FirstBattleEnemyCenterpiece = ShipType.PirateFlagshipRaven;
                    this.FirstBattleEnemySqaudrons.Add(ShipType.PirateInterceptor);
                    this.FirstBattleEnemySqaudrons.Add(ShipType.PirateCutter);

                    //non-player sodium shred fest based on the higher end of the elif path
                    this.NonPlayerMaxSquadronsModifier = -1;

                    //tech trees
                    this.FleetTechCeiling = 15;

                    //handicap the player based off easy levels
                    this.NumberOfSpyDronesPerRaceForSmuggleSpacefaring = 1;
                    this.NumberOfSpyDronesForSmuggleResistance = 1;
                    this.ExtraFleetBasedSpyDronesForSmuggleResistanceMultiplier = 0.34f;
                    this.PlayerSquadronSizeMultiplier = 3;
                    this.PlayerFlagshipHealthMultiplier = 2f;
                    this.FlagshipsPerFlotilla = 2;
                    this.PlayerDirectDamageMultiplier = 1.5f;
                    this.SquadronsPerSpyDrone = 4;
                    this.SquadronsPerSecurityStation = 2;
                    this.MinGameSolarYearForAssassinOrAFAAttacks = 9 * 2;
                    this.SpyDroneAlertRadiusMultiplier = 1f;
                    break;
                }
            #endregion
            #region Normal
            // The baseline difficulty: player damage and flagship health multipliers are 1. The
            // attack check ranges are shorter than on Easy, at 60–75 instead of 81–96.
            case CombatDifficultyType.Normal:
                {
                    //checks
                    this.MinAFAAttackCheckInterval = 60;
                    this.MaxAFAAttackCheckInterval = 75;

                    //arrive and settle
                    this.MinAssassinAttackCheckInterval = 96;
                    this.MaxAssassinAttackCheckInterval = 118;

                    //attack guy
                    this.MinAssassinFromHostileAllianceCheckInterval = 9 * 8;
                    // This sets the range to 9 * 8 = 72 up to 9 * 9 = 81, which Hard and Misery
                    // repeat.
                    this.MaxAssassinFromHostileAllianceCheckInterval = 9 * 9;

                    //firsttime
                    this.FirstBattleEnemyCenterpiece = ShipType.PirateFlagshipRaven;
                    this.FirstBattleEnemySqaudrons.Add(ShipType.PirateInterceptor);
                    this.FirstBattleEnemySqaudrons.Add(ShipType.PirateInterceptor);
                    this.FirstBattleEnemySqaudrons.Add(ShipType.PirateCutter);
                    //2 corr + 2 int
                    this.FirstBattleEnemySqaudrons.Add(ShipType.PirateCutter);

                    //tech trees
                    this.FleetTechCeiling = 25;

                    // From here the smuggling and spy drone numbers rise: 2 drones per race, 3
                    // resistance drones and a 0.67 fleet-based multiplier.
                    this.NumberOfSpyDronesPerRaceForSmuggleSpacefaring = 2;
                    this.NumberOfSpyDronesForSmuggleResistance = 3;
                    this.ExtraFleetBasedSpyDronesForSmuggleResistanceMultiplier = 0.67f;
                    this.SpyDroneAlertRadiusMultiplier = 2f;
                    this.PlayerSquadronSizeMultiplier = 2;
                    this.PlayerFlagshipHealthMultiplier = 1f;
                    this.PlayerDirectDamageMultiplier = 1f;
                    this.FlagshipsPerFlotilla = 3;
                    this.SquadronsPerSpyDrone = 8;
                    this.SquadronsPerSecurityStation = 3;
                    this.MinGameSolarYearForAssassinOrAFAAttacks = 9 * 1;
                    break;
                }
            #endregion
            #region Hard
            // Normal's timing values are kept. Hard adds faster enemies in inescapable battles
            // (2.5), longer range for everything but the player flagship (1.5), and cuts player
            // flagship health to 0.5.
            case CombatDifficultyType.Hard:
                {
                    //checks
                    this.MinAFAAttackCheckInterval = 60;
                    this.MaxAFAAttackCheckInterval = 75;

                    //arrive and settle
                    this.MinAssassinAttackCheckInterval = 96;
                    this.MaxAssassinAttackCheckInterval = 118;

                    //attack guy
                    this.MinAssassinFromHostileAllianceCheckInterval = 9 * 8;
                    this.MaxAssassinFromHostileAllianceCheckInterval = 9 * 9;

                    //firsttime
                    this.FirstBattleEnemyCenterpiece = ShipType.PirateFlagshipRaven;
                    this.FirstBattleEnemySqaudrons.Add(ShipType.PirateInterceptor);
                    this.FirstBattleEnemySqaudrons.Add(ShipType.PirateInterceptor);
                    this.FirstBattleEnemySqaudrons.Add(ShipType.PirateCutter);
                    this.FirstBattleEnemySqaudrons.Add(ShipType.PirateCutter);
                    this.FirstBattleEnemySqaudrons.Add(ShipType.PirateInterceptor);
                    // Same six-squadron enemy fleet as Misery: three interceptors and three
                    // cutters around the Raven flagship.
                    this.FirstBattleEnemySqaudrons.Add(ShipType.PirateCutter);

                    //tech trees
                    this.FleetTechCeiling = 30;

                    this.NumberOfSpyDronesPerRaceForSmuggleSpacefaring = 3;
                    this.NumberOfSpyDronesForSmuggleResistance = 5;
                    this.ExtraFleetBasedSpyDronesForSmuggleResistanceMultiplier = 1f;
                    this.SpyDroneAlertRadiusMultiplier = 3f;
                    // Hard is the first case to set 5 squadrons per security station; Normal uses
                    // 3.
                    this.SquadronsPerSecurityStation = 5;
                    this.InescapeableBattleEnemySpeedMultipliers = 2.5f;
                    this.AnythingButPlayerFlagshipRangeMultiplier = 1.5f;
                    this.FlagshipsPerFlotilla = 3;
                    this.PlayerFlagshipHealthMultiplier = 0.5f;
                    this.PlayerDirectDamageMultiplier = 0.9f;
                    this.SquadronsPerSpyDrone = 12;
                    this.MinGameSolarYearForAssassinOrAFAAttacks = 5;
                    break;
                }
            #endregion
            #region Misery
            // Matches Hard except for harsher multipliers. Alert radius goes to 4, enemy speed in
            // inescapable battles to 4, range to 2.5, flagship health to 0.25 and damage to 0.75.
            // The first attack year drops to 3.
            case CombatDifficultyType.Misery:
                {
                    //checks
                    this.MinAFAAttackCheckInterval = 60;
                    this.MaxAFAAttackCheckInterval = 75;

                    //arrive and settle
                    this.MinAssassinAttackCheckInterval = 96;
                    this.MaxAssassinAttackCheckInterval = 118;

                    //attack guy
                    this.MinAssassinFromHostileAllianceCheckInterval = 9 * 8;
                    this.MaxAssassinFromHostileAllianceCheckInterval = 9 * 9;

                    //firsttime
                    this.FirstBattleEnemyCenterpiece = ShipType.PirateFlagshipRaven;
                    this.FirstBattleEnemySqaudrons.Add(ShipType.PirateInterceptor);
                    this.FirstBattleEnemySqaudrons.Add(ShipType.PirateInterceptor);
                    this.FirstBattleEnemySqaudrons.Add(ShipType.PirateCutter);
                    this.FirstBattleEnemySqaudrons.Add(ShipType.PirateCutter);
                    this.FirstBattleEnemySqaudrons.Add(ShipType.PirateInterceptor);
                    this.FirstBattleEnemySqaudrons.Add(ShipType.PirateCutter);

                    //tech trees
                    this.FleetTechCeiling = 30;

                    this.NumberOfSpyDronesPerRaceForSmuggleSpacefaring = 3;
                    this.NumberOfSpyDronesForSmuggleResistance = 5;
                    this.ExtraFleetBasedSpyDronesForSmuggleResistanceMultiplier = 1f;
                    this.SpyDroneAlertRadiusMultiplier = 4f;
                    this.SquadronsPerSecurityStation = 7;
                    this.InescapeableBattleEnemySpeedMultipliers = 4f;
                    this.AnythingButPlayerFlagshipRangeMultiplier = 2.5f;
                    this.FlagshipsPerFlotilla = 3;
                    this.PlayerFlagshipHealthMultiplier = 0.25f;
                    this.PlayerDirectDamageMultiplier = 0.75f;
                    this.SquadronsPerSpyDrone = 12;
                    this.MinGameSolarYearForAssassinOrAFAAttacks = 3;
                    break;
                }
            #endregion
            // A value with no case is logged and returns early, leaving the same defaults as
            // Length. If such a record were built, its SortOrder of 0 would place it ahead of
            // every named difficulty in Sorted.
            default:
                ZenmevelDebugging.ZenmevelDebugLogSingleLine("Missing definitions for CombatDifficulty " + this.Difficulty, Verbosity.Displayed);
                return;
        }
        #region Common Values

        // Only the five named cases reach this point. Each of them gets the same five-squadron
        // player fleet of two interceptors, one hypersonic pod and two cutters.
        this.FirstBattlePlayerSquadrons.Clear();
        this.FirstBattlePlayerSquadrons.Add(ShipType.Interceptor);
        this.FirstBattlePlayerSquadrons.Add(ShipType.Interceptor);
        this.FirstBattlePlayerSquadrons.Add(ShipType.HypersonicPod);
        this.FirstBattlePlayerSquadrons.Add(ShipType.Cutter);
        this.FirstBattlePlayerSquadrons.Add(ShipType.Cutter);
        #endregion
        #endregion
        #region Sort
        // This second switch sets the display rank that Initialize sorts by. Its cases must match
        // the first switch, or a named difficulty would keep SortOrder 0.
        switch(this.Difficulty)
        {
            case CombatDifficultyType.YouAreSoOP: this.SortOrder = 1; break;
            case CombatDifficultyType.Easy: this.SortOrder = 2; break;
            case CombatDifficultyType.Normal: this.SortOrder = 3; break;
            case CombatDifficultyType.Hard: this.SortOrder = 4; break;
            case CombatDifficultyType.Misery: this.SortOrder = 5; break;
            // Only logs. Unlike the first switch, this branch still lets the localized text below
            // be loaded.
            default:
                ZenmevelDebugging.ZenmevelDebugLogSingleLine("Missing sort order for CombatDifficulty " + this.Difficulty, Verbosity.Displayed);
                break;
        }
        #endregion
        #region Localized Name and Description
        // Concatenation uses the enum name, so Hard looks up the key
        // "CombatDifficulty_JustTheName_Hard" and its description key "CombatDifficulty_Hard".
        this.JustTheName = Language.Current.GetValue( "CombatDifficulty_JustTheName_" + this.Difficulty );
        this.Description = Language.Current.GetValue( "CombatDifficulty_" + this.Difficulty );
        #endregion
    }


    /// <summary>
    /// Sized to the Length sentinel and indexed by the enum's integer value, so each difficulty has
    /// one slot. Slots stay null until Initialize fills them.
    /// </summary>
    public static CombatDifficultyTypeData[] Lookup = new CombatDifficultyTypeData[(int)CombatDifficultyType.Length];
    /// <summary>
    /// Guards Initialize so that repeated calls neither rebuild the records nor add duplicates to
    /// Sorted.
    /// </summary>
    private static bool HasInitialized = false;
    /// <summary>
    /// Holds the enabled records in display order once Initialize has run. It is a public mutable
    /// list, so callers share one instance.
    /// </summary>
    public static List<CombatDifficultyTypeData> Sorted = new List<CombatDifficultyTypeData>();

    /// <summary>
    /// Call this once before reading Lookup or Sorted. The first call builds and sorts everything,
    /// and later calls return at once.
    /// </summary>
    public static void Initialize()
    {
        // The flag is set before any record is built, so a call made while records are still being
        // created also returns immediately.
        if ( HasInitialized )
            return;
        HasInitialized = true;
        {
            CombatDifficultyTypeData tempValue;
            // Steps through the enum by integer increment, from YouAreSoOP up to but not including
            // Length.
            for ( CombatDifficultyType type = CombatDifficultyType.YouAreSoOP; type < CombatDifficultyType.Length; type ++ )
            {
                tempValue = new CombatDifficultyTypeData( type );
                // The record goes into Lookup even when it is disabled, so lookups by difficulty
                // work regardless of IsEnabled.
                Lookup[(int)type] = tempValue;

                // A record built with new is never null here, so only IsEnabled decides whether it
                // joins Sorted.
                if ( tempValue != null && tempValue.IsEnabled)
                    Sorted.Add( tempValue );
            }
        }

        // Sorts in place after the loop, because records are added in enum order rather than
        // display order.
        Sorted.Sort( delegate( CombatDifficultyTypeData r1, CombatDifficultyTypeData r2 )
        {
            // Sorts in ascending rank order. For example, Easy has SortOrder 2 and Normal has 3,
            // so the comparison returns -1 and Easy comes first.
            int retVal = r1.SortOrder.CompareTo( r2.SortOrder );
            // Breaks ties by enum order, such as two records both left at SortOrder 0, so the sort
            // result does not depend on insertion order.
            if ( retVal == 0 )
                retVal = r1.Difficulty.CompareTo( r2.Difficulty );
            return retVal;
        } );
    }
}
