/*
 * Defines the fixed tuning values for each strategic difficulty and builds them once into static
 * tables. The constructor fills its readonly fields from a switch on the difficulty. It then sets
 * a sort order, and finally a localized name and description from keys built from the enum name.
 * Initialize creates one entry per enum value from Easy up to Length, stores it in Lookup by enum
 * index and in Sorted, and then orders Sorted by SortOrder. The GetData extension reads Lookup, so
 * it returns null for any difficulty until Initialize has run.
 */
using System;
using System.Collections.Generic;
using Zenmevel.Universal;

public class StrategicDifficultyTypeData
{
  public readonly StrategicDifficultyType Difficulty;
  public readonly String JustTheName;
  public readonly String Description;

  public readonly Int32 SortOrder;

  public readonly Int32 StartingPirateBases;
  public readonly Int32 PirateEmpireBaseThreshold;
  public readonly Int32 MaxCurrentEvents;
  public readonly Int32 ExtraEvents; //among other things, if your max current events is 4, and extra events is 1, then there will be MaxCurrentEvents: 4 and MaxCurrentEvents+ExtraEvents: 5
  public readonly Int32 EventMinDuration;
  public readonly Int32 EventMaxDuration;
  public readonly Int32 EventSlotCooldownMin;
  public readonly Int32 EventSlotCooldownMax;
  /// <summary>
  /// Defaults to 1; only Hardest raises it, to 3.
  /// </summary>
  public readonly Int32 SpacefaringSpeedMultiplier = 1;

  public readonly Int32 MinSecondsPerPirateSpawnSet;
  public readonly Int32 MaxSecondsPerPirateSpawnSet;
  public readonly Int32 MinSecondsPerSkirmisherSpawnSet;
  public readonly Int32 MaxSecondsPerSkirmisherSpawnSet;
  public readonly Int32 BetrayalFromWithinDefectionThreshold;

  public StrategicDifficultyTypeData( StrategicDifficultyType Difficulty)
  {
    this.Difficulty = Difficulty;

    switch ( this.Difficulty )
    {
      // Length is the count marker, not a difficulty, so it returns with every field at its
      // default and makes no name lookups.
      case StrategicDifficultyType.Length:
        return;
      case StrategicDifficultyType.Easy:
        StartingPirateBases = 1;
        PirateEmpireBaseThreshold = 10;
        MaxCurrentEvents = 3;
        ExtraEvents = 0;
        EventMinDuration = 45;
        EventMaxDuration = 90;
        EventSlotCooldownMin = 15;
        EventSlotCooldownMax = 60;
        MinSecondsPerPirateSpawnSet = 300;
        MaxSecondsPerPirateSpawnSet = 600;
        MinSecondsPerSkirmisherSpawnSet = 500;
        MaxSecondsPerSkirmisherSpawnSet = 800;
        BetrayalFromWithinDefectionThreshold = 600;
        break;
      case StrategicDifficultyType.Normal:
        StartingPirateBases = 2;
        PirateEmpireBaseThreshold = 10;
        MaxCurrentEvents = 4;
        ExtraEvents = 0;
        EventMinDuration = 27;
        EventMaxDuration = 54;
        EventSlotCooldownMin = 5;
        EventSlotCooldownMax = 45;
        MinSecondsPerPirateSpawnSet = 200;
        MaxSecondsPerPirateSpawnSet = 400;
        MinSecondsPerSkirmisherSpawnSet = 400;
        MaxSecondsPerSkirmisherSpawnSet = 600;
        BetrayalFromWithinDefectionThreshold = 300;
        break;
      case StrategicDifficultyType.Hardest:
        StartingPirateBases = 4;
        PirateEmpireBaseThreshold = 10;
        MaxCurrentEvents = 4;
        ExtraEvents = 1;
        EventMinDuration = 18;
        EventMaxDuration = 45;
        EventSlotCooldownMin = 0;
        EventSlotCooldownMax = 25;
        SpacefaringSpeedMultiplier = 3;
        MinSecondsPerPirateSpawnSet = 150;
        MaxSecondsPerPirateSpawnSet = 300;
        MinSecondsPerSkirmisherSpawnSet = 350;
        MaxSecondsPerSkirmisherSpawnSet = 500;
        BetrayalFromWithinDefectionThreshold = 80;
        break;
      default:
        // An unlisted value returns here, before the sort order and names are set. That leaves
        // SortOrder at 0 and both strings null, so such an entry would sort ahead of every defined
        // difficulty.
        ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Missing definitions for StrategicDifficulty " + this.Difficulty, Verbosity.Displayed );
        return;
    }

    // Easy, Normal and Hardest get 1, 2 and 3, so Sorted lists them from easiest to hardest.
    switch ( this.Difficulty )
    {
      case StrategicDifficultyType.Easy:
        SortOrder = 1;
        break;
      case StrategicDifficultyType.Normal:
        SortOrder = 2;
        break;
      case StrategicDifficultyType.Hardest:
        SortOrder = 3;
        break;
      default:
        ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Missing sort order for StrategicDifficulty " + this.Difficulty, Verbosity.Displayed );
        break;
    }

    // Keys come from the enum name, for example StrategicDifficulty_JustTheName_Normal and
    // StrategicDifficulty_Normal.
    JustTheName = Language.Current.GetValue( "StrategicDifficulty_JustTheName_" + this.Difficulty );
    Description = Language.Current.GetValue( "StrategicDifficulty_" + this.Difficulty );
  }
  public static StrategicDifficultyTypeData[] Lookup = new StrategicDifficultyTypeData[(Int32)StrategicDifficultyType.Length];
  static Boolean HasInitialized = false;
  public static List<StrategicDifficultyTypeData> Sorted = new List<StrategicDifficultyTypeData>();
  public static void Initialize()
  {
    // Later calls return at once, so Lookup and Sorted are filled once and Sorted never gains
    // duplicate entries.
    if ( HasInitialized )
      return;
    HasInitialized = true;

    for ( StrategicDifficultyType Loop = StrategicDifficultyType.Easy; Loop < StrategicDifficultyType.Length; Loop++ )
    {
      StrategicDifficultyTypeData NP = new StrategicDifficultyTypeData( Loop );
      Lookup[(Int32)Loop] = NP;
      if ( NP != null )
        Sorted.Add( NP );
    }
    Sorted.Sort( delegate( StrategicDifficultyTypeData r1, StrategicDifficultyTypeData r2 )
    {
      Int32 Ret = r1.SortOrder.CompareTo( r2.SortOrder );
      // Ties on SortOrder fall back to the enum value, which gives a fixed order, since List.Sort
      // alone does not keep equal items in their original order.
      if ( Ret == 0 )
        Ret = r1.Difficulty.CompareTo( r2.Difficulty );
      return Ret;
    } );
  }
}
