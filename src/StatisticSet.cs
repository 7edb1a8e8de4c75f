using System;
using System.Collections.Generic;
using Zenmevel.Universal;

public class StatisticSet
{
  private const Int32 STATS_VERSION = 1;

  public StatisticsSetType Type;
  /// <summary>
  /// Only AllTime sets create this dictionary, so it is null on every other set type and must be
  /// checked before use.
  /// </summary>
  public readonly Dictionary<AchievementType, DateTime> Achievements;
  public Int32 YearCreated, DayOfYearCreated;
  public Int32 SecondsPlayed;
  public StatisticSet( StatisticsSetType Type )
  {
    this.YearCreated = DateTime.Now.Year;
    this.DayOfYearCreated = DateTime.Now.DayOfYear;
    this.Type = Type;
    if ( Type == StatisticsSetType.AllTime )
      this.Achievements = new Dictionary<AchievementType, DateTime>();
  }
  public static DateTime TimeOfLastSaveAllSetsToDisk = DateTime.Now;


  public static void RecordSecondPlayed( Int32 Seconds )
  {
    Game.Instance.GameSettings.AllTimeStatistics.SecondsPlayed += Seconds;


    CheckForNeedingToSaveStatisticsToDisk();
  }

  static void CheckForNeedingToSaveStatisticsToDisk()
  {
    // Saves at most about once a minute, driven by the played-seconds tick rather than by a timer
    // of its own.
    if ( ( DateTime.Now - TimeOfLastSaveAllSetsToDisk ).TotalSeconds >= 58 )
      SaveAllSetsToDisk();
  }

  public static void SaveAllSetsToDisk()
  {
    //Save the user Settings now as well
    Game.Instance.GameSettings.SaveToDisk();

    TimeOfLastSaveAllSetsToDisk = DateTime.Now;
  }

  public static void AddAchievement( AchievementType AchievementType )
  {
    if ( Game.Instance.GameSettings.AllTimeStatistics.AddAchievement_Instance( AchievementType ) )
    {
    }
  }
  public static void ClearAllAchievements()
  {
    if ( Game.Instance.GameSettings.AllTimeStatistics != null && Game.Instance.GameSettings.AllTimeStatistics.Achievements != null )
    {
      Game.Instance.GameSettings.AllTimeStatistics.Achievements.Clear();
      ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "ClearedAllLocalAchievements" ), ColorMath.White );
    }
  }
  /// <summary>
  /// Returns true only on the first award of a type; repeats keep their original timestamp.
  /// </summary>
  Boolean AddAchievement_Instance( AchievementType AchievementType )
  {
    if ( Type == StatisticsSetType.AllTime )
    {
      if ( !this.Achievements.ContainsKey( AchievementType ) )
      {
        this.Achievements[AchievementType] = DateTime.Now;
        return true;
      }
    }
    return false;
  }
  public void SerializeToStringBuilder( System.Text.StringBuilder Builder, String StatisticSetName )
  {
    // Each set is a block of "Name:Value" lines ending in "EndOfStatisticSet"; the reader splits
    // on ':' and keeps only the first two parts, so names and values must not contain a colon.
    Builder.Append( "BeginningOfStatisticSet:" ).AppendLine( StatisticSetName );
    Builder.Append( "StatsVersion:" ).AppendLine( STATS_VERSION.ToString() );
    if ( Type == StatisticsSetType.AllTime )
    {
      SerializeIntToStringBuilder( Builder, "YearCreated:", YearCreated );
      SerializeIntToStringBuilder( Builder, "DayOfYearCreated:", DayOfYearCreated );
      SerializeIntToStringBuilder( Builder, "SecondsPlayed:", SecondsPlayed );
      // An empty dictionary writes no line, so on load the achievements stay empty without any
      // special case.
      if ( Achievements.Count > 0 )
        SerializeIntToDateTimeDictionaryToStringBuilder( Builder, "Achievements", Achievements );
    }

    Builder.AppendLine( "EndOfStatisticSet:1" );
  }
  void SerializeIntToStringBuilder( System.Text.StringBuilder Builder, String IntName, Int32 Int )
  {
    Builder.Append( IntName ).Append( Int ).AppendLine();
  }
  void SerializeIntArrayToStringBuilder( System.Text.StringBuilder Builder, String ArrayName, Int32[] Array )
  {
    Builder.Append( ArrayName ).Append( ":" );
    Boolean First = true;
    for ( Int32 Loop = 0; Loop < Array.Length; Loop++ )
    {
      if ( First )
        First = false;
      else
        Builder.Append( ";" );
      // Written as "index,value" pairs joined by ';', e.g. {7,9} gives "0,7;1,9".
      Builder.Append( Loop ).Append( "," ).Append( Array[Loop] );
    }
    Builder.AppendLine();
  }
  void SerializeLongToStringBuilder( System.Text.StringBuilder Builder, String LongName, Int64 Long )
  {
    Builder.Append( LongName ).Append( Long ).AppendLine();
  }
  void SerializeLongArrayToStringBuilder( System.Text.StringBuilder Builder, String ArrayName, Int64[] Array )
  {
    Builder.Append( ArrayName ).Append( ":" );
    Boolean First = true;
    for ( Int32 Loop = 0; Loop < Array.Length; Loop++ )
    {
      if ( First )
        First = false;
      else
        Builder.Append( ";" );
      Builder.Append( Loop ).Append( "," ).Append( Array[Loop] );
    }
    Builder.AppendLine();
  }
  void SerializeIntToDateTimeDictionaryToStringBuilder( System.Text.StringBuilder Builder, String ArrayName, Dictionary<AchievementType, DateTime> Dictionary )
  {
    Builder.Append( ArrayName ).Append( ":" );
    Boolean First = true;
    foreach ( KeyValuePair<AchievementType, DateTime> kv in Dictionary )
    {
      if ( First )
        First = false;
      else
        Builder.Append( ";" );
      // ToBinary keeps the DateTime kind along with the ticks, so FromBinary on load restores the
      // same value.
      Builder.Append( (Int32)kv.Key ).Append( "," ).Append( kv.Value.ToBinary().ToString() );
    }
    Builder.AppendLine();
  }

  public static StatisticSet ReadFromStringArray( String[] Lines, ref Int32 CurrentLineIndex, StatisticsSetType Type )
  {
    StatisticSet Result = new StatisticSet( Type );
    Int32 StatsVersion = 1;
    // CurrentLineIndex is shared with the caller and is left on the EndOfStatisticSet line, so the
    // caller has to step past it before reading the next block.
    while ( CurrentLineIndex >= 0 && CurrentLineIndex < Lines.Length )
    {
      String Line = Lines[CurrentLineIndex];
      String[] NameAndValue = Line.Split( ':' );
      String LineName = NameAndValue[0];
      // A line without ':' has no second part and throws here; an empty line included.
      String LineValue = NameAndValue[1];
      switch ( LineName )
      {
        case "EndOfStatisticSet":
          return Result; //GOOD, WE ARE DONE WITH THIS STATISTIC SET
        case "BeginningOfStatisticSet":
          break;
        case "StatsVersion":
          StatsVersion = Convert.ToInt32( LineValue );
          break;
        case "YearCreated":
          Result.YearCreated = Convert.ToInt32( LineValue );
          break;
        case "DayOfYearCreated":
          Result.DayOfYearCreated = Convert.ToInt32( LineValue );
          break;
        case "SecondsPlayed":
          Result.SecondsPlayed = Convert.ToInt32( LineValue );
          break;
        // Achievements found on a non-AllTime set are ignored, because only AllTime has a
        // dictionary to fill.
        case "Achievements":
          if ( Result.Type == StatisticsSetType.AllTime )
            DeserializeSemicolonDelimitedListOfCommaDelimitedPairsIntoIntToDateTimeDictionary( LineValue, Result.Achievements );
          break;

        // Unknown names are logged and skipped so that files with extra fields still load.
        default:
          ZenmevelDebugging.ZenmevelDebugLog( "Warning Only: Unrecognized lineName in reading statistics:" + Environment.NewLine + LineName + Environment.NewLine + Line, Verbosity.Silent );
          break;
      }
      CurrentLineIndex++;
    }
    return Result;
  }

  static void DeserializeSemicolonDelimitedListOfCommaDelimitedPairsIntoIntArray( String String, Int32[] Array )
  {
    String[] Lines = String.Split( ';' );
    foreach ( String Item in Lines )
    {
      String[] Pair = Item.Split( ',' );
      Int32 Index = Convert.ToInt32( Pair[0] );
      // Index 0 is rejected by this check as well as indices out of range, so slot 0 never gets a
      // value back from the file.
      if ( Index > 0 && Index < Array.Length )
        Array[Index] = Convert.ToInt32( Pair[1] );
    }
  }
  static void DeserializeSemicolonDelimitedListOfCommaDelimitedPairsIntoLongArray( String String, Int64[] Array )
  {
    String[] Lines = String.Split( ';' );
    foreach ( String Item in Lines )
    {
      String[] Pair = Item.Split( ',' );
      Int32 Index = Convert.ToInt32( Pair[0] );
      if ( Index > 0 && Index < Array.Length )
        Array[Index] = Convert.ToInt64( Pair[1] );
    }
  }
  static void DeserializeSemicolonDelimitedListOfCommaDelimitedPairsIntoIntToDateTimeDictionary( String String, Dictionary<AchievementType, DateTime> Dictionary )
  {
    String[] Lines = String.Split( ';' );
    foreach ( String Item in Lines )
    {
      String[] Pair = Item.Split( ',' );
      Int32 Index = Convert.ToInt32( Pair[0] );
      Int64 Value = Convert.ToInt64( Pair[1] );
      // Assigning by key rather than Add lets a duplicate key in the file overwrite the earlier
      // one instead of throwing.
      Dictionary[(AchievementType)Index] = DateTime.FromBinary( Value );
    }
  }
}
