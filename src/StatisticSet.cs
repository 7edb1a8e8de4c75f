/*
 * Keeps puzzle-game counters in several statistic sets at once and saves them as text. The static
 * Record methods route each event through CurrentSets, so one call updates the all-time, today's,
 * session and adventure sets together, either adding to a counter or raising a maximum.
 * RecordSecondPlayed adds time to the all-time set and asks for a save of the game settings about
 * once a minute. SerializeToStringBuilder writes one "Name:value" line per field between begin and
 * end markers, and ReadFromStringArray parses those lines back, so the two must agree on names and
 * index layout.
 */
using System;
using System.Collections.Generic;
using Zenmevel.Universal;

public class StatisticSet
{
  private const Int32 STATS_VERSION = 1;

  public StatisticsSetType Type;
  /// <summary>
  /// Allocated only for per-installation sets and null otherwise; each use in this class checks
  /// Type or null first.
  /// </summary>
  public readonly Dictionary<AchievementType, DateTime> Achievements;
  /// <summary>
  /// Stamped from the local clock at construction; ReadFromStringArray overwrites them when the
  /// saved lines contain them.
  /// </summary>
  public Int32 YearCreated, DayOfYearCreated;
  public Int32 SecondsPlayed;
  public StatisticSet( StatisticsSetType Type )
  {
    this.YearCreated = DateTime.Now.Year;
    this.DayOfYearCreated = DateTime.Now.DayOfYear;
    this.Type = Type;
    if ( Type == StatisticsSetType.PerInstallation )
      this.Achievements = new Dictionary<AchievementType, DateTime>();
  }
  /// <summary>
  /// Set when the class is first used and reset by SaveAllSetsToDisk; the 58-second check measures
  /// from it.
  /// </summary>
  public static DateTime TimeOfLastSaveAllSetsToDisk = DateTime.Now;

  #region Puzzle game statistics
  /// <summary>
  /// One counter per statistic; the summary ones come first (through HighestBoardScore), the
  /// detailed ones after. Labels are the language keys "Statistic_" + name.
  /// </summary>
  enum PuzzleStat { GamesPlayed, GamesWon, GamesLost, SinglePlayerGames, CoOpGames, VsGames, TotalBoardScore, HighestBoardScore,
    BlocksAddedToBoard, BlocksCleared, SpecialBlocksCleared, BlockRotations, Chains, ChainsStartedByPlayer, LongestChain, TotalChainScore,
    Combos, LargestCombo, MostChainsInCombo, DeepestCombo, HighestComboScore, LinesCleared, StreamsCreated, StreamsCreatedByPlayer,
    StreamTravelDistance, Length }
  /// <summary>
  /// Splits the enum in two: members before it are summary rows and members from it on are detailed
  /// rows, which with the current order gives 8 summary and 17 detailed.
  /// </summary>
  const PuzzleStat FirstDetailedStat = PuzzleStat.BlocksAddedToBoard;
  /// <summary>
  /// Indexed by the PuzzleStat value, and saved files store each counter under that index, so
  /// inserting or reordering members before Length would load old values into the wrong counters.
  /// </summary>
  readonly Int64[] Values = new Int64[(int)PuzzleStat.Length];

  public void PopulateLabels( List<String> ListToPopulate, Boolean IncludeSummaryStats, Boolean IncludeDetailedStats )
  {
    // The time-played row comes first and appears only with summary rows, so summary-only output
    // has 9 labels and detailed-only output has 17.
    if ( IncludeSummaryStats )
      ListToPopulate.Add( Language.Current.GetValue( "Statistic_TimePlayed" ) );
    for ( PuzzleStat stat = 0; stat < PuzzleStat.Length; stat++ )
      if ( stat < FirstDetailedStat ? IncludeSummaryStats : IncludeDetailedStats )
        ListToPopulate.Add( Language.Current.GetValue( "Statistic_" + stat ) );
  }
  /// <summary>
  /// Same rows, in the same order, as PopulateLabels with the same flags.
  /// </summary>
  public void PopulateValues( List<String> ListToPopulate, Boolean IncludeSummaryStats, Boolean IncludeDetailedStats )
  {
    if ( IncludeSummaryStats )
      ListToPopulate.Add( TimeSpan.FromSeconds( SecondsPlayed ).ToString() );
    for ( PuzzleStat stat = 0; stat < PuzzleStat.Length; stat++ )
      if ( stat < FirstDetailedStat ? IncludeSummaryStats : IncludeDetailedStats )
        ListToPopulate.Add( Values[(int)stat].ToString( "N0" ) );
  }

  /// <summary>
  /// Every set that is being kept right now: all time, today, this session, and the current
  /// adventure's.
  /// </summary>
  static IEnumerable<StatisticSet> CurrentSets()
  {
    // The all-time and adventure sets are skipped when absent, while today's set and the session
    // set are yielded without a check.
    if ( Game.Instance.GameSettings.AllTimeStatistics != null ) yield return Game.Instance.GameSettings.AllTimeStatistics;
    yield return Game.Instance.GameSettings.TodaysStatistics;
    yield return Game.Instance.CurrentSessionStatistics;
    if ( Game.Instance.CurrentAdventureState != null && Game.Instance.CurrentAdventureState.Statistics != null )
      yield return Game.Instance.CurrentAdventureState.Statistics;
  }
  /// <summary>
  /// Add sums into every current set; Max replaces a value only when the new amount is larger, so a
  /// smaller result never lowers a record.
  /// </summary>
  static void Add( PuzzleStat Stat, Int64 Amount ) { foreach ( StatisticSet set in CurrentSets() ) set.Values[(int)Stat] += Amount; }
  static void Max( PuzzleStat Stat, Int64 Amount ) { foreach ( StatisticSet set in CurrentSets() ) if ( set.Values[(int)Stat] < Amount ) set.Values[(int)Stat] = Amount; }

  /// <summary>
  /// Starts at Int32.MinValue so that the first board seen, whatever its session index, counts as
  /// new.
  /// </summary>
  static Int32 lastRecordedGameSessionIndex = Int32.MinValue;
  /// <summary>
  /// Counts a finished game. The game's result (score, level, players) goes into the high-score
  /// list once per game session, however many boards report it.
  /// </summary>
  public static void RecordGame( String RankedScoreboard, Boolean Won, Boolean IsSinglePlayer, Boolean IsCoOp, Boolean IsVs )
  {
    // These counters rise on every call, even when several boards of one session report; only the
    // recorded-game entry below is limited to one per session.
    Add( PuzzleStat.GamesPlayed, 1 );
    Add( Won ? PuzzleStat.GamesWon : PuzzleStat.GamesLost, 1 );
    if ( IsSinglePlayer ) Add( PuzzleStat.SinglePlayerGames, 1 );
    if ( IsCoOp ) Add( PuzzleStat.CoOpGames, 1 );
    if ( IsVs ) Add( PuzzleStat.VsGames, 1 );
    GameBoard board = Game.Instance.CurrentGameBoard;
    if ( board != null && board.GameSessionIndex != lastRecordedGameSessionIndex )
    {
      lastRecordedGameSessionIndex = board.GameSessionIndex;
      // The RecordedGame is built from all current game boards, not just the board whose session
      // index was checked.
      Game.Instance.GameSettings.RecordedGames.Add( new RecordedGame( Game.Instance.GameBoards ) );
    }
  }
  public static void RecordBoardScore( Int64 Score ) { Add( PuzzleStat.TotalBoardScore, Score ); Max( PuzzleStat.HighestBoardScore, Score ); }
  public static void RecordBlockAddedToBoard() { Add( PuzzleStat.BlocksAddedToBoard, 1 ); }
  public static void RecordBlockClear( BlockColor Color, SpecialBlockType Special, BlockClearingMethod? Method )
  {
    Add( PuzzleStat.BlocksCleared, 1 );
    if ( Special != SpecialBlockType.None ) Add( PuzzleStat.SpecialBlocksCleared, 1 );
  }
  public static void RecordBlockRotation() { Add( PuzzleStat.BlockRotations, 1 ); }
  public static void RecordChain( Int32 BlocksInChain, Boolean StartedByPlayer )
  {
    Add( PuzzleStat.Chains, 1 );
    if ( StartedByPlayer ) Add( PuzzleStat.ChainsStartedByPlayer, 1 );
    Max( PuzzleStat.LongestChain, BlocksInChain );
  }
  public static void RecordChainScore( Int64 Score ) { Add( PuzzleStat.TotalChainScore, Score ); }
  public static void RecordCombo( Int32 BlocksInCombo, Int32 ChainsInCombo, Int32 GreatestDepth, Int64 ComboScore, Int32 Unused, Int32 GreatestTotalDepth )
  {
    Add( PuzzleStat.Combos, 1 );
    Max( PuzzleStat.LargestCombo, BlocksInCombo );
    Max( PuzzleStat.MostChainsInCombo, ChainsInCombo );
    Max( PuzzleStat.DeepestCombo, GreatestDepth );
    Max( PuzzleStat.HighestComboScore, ComboScore );
  }
  public static void RecordLinesCleared( Int32 Lines ) { Add( PuzzleStat.LinesCleared, Lines ); }
  public static void RecordStreamCameIntoBeing( Boolean StartedByPlayer )
  {
    Add( PuzzleStat.StreamsCreated, 1 );
    if ( StartedByPlayer ) Add( PuzzleStat.StreamsCreatedByPlayer, 1 );
  }
  public static void RecordStreamTravelDistance( Int32 Distance, Int32 ColorIndex ) { Add( PuzzleStat.StreamTravelDistance, Distance ); }
  #endregion


  public static void RecordSecondPlayed( Int32 Seconds )
  {
    // Only the all-time set gains played time; today's, session and adventure sets keep
    // SecondsPlayed as loaded or at zero.
    Game.Instance.GameSettings.AllTimeStatistics.SecondsPlayed += Seconds;


    CheckForNeedingToSaveStatisticsToDisk();
  }

  static void CheckForNeedingToSaveStatisticsToDisk()
  {
    // Saves once at least 58 seconds have passed since the last save, so a caller reporting every
    // second triggers a save roughly once a minute.
    if ( ( DateTime.Now - TimeOfLastSaveAllSetsToDisk ).TotalSeconds >= 58 )
      SaveAllSetsToDisk();
  }

  /// <summary>
  /// The timestamp is reset only after the settings save returns, so if that save throws, the next
  /// check tries again.
  /// </summary>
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
  Boolean AddAchievement_Instance( AchievementType AchievementType )
  {
    // Returns true only for a first unlock in a per-installation set. A repeat keeps the original
    // time, and other set types record nothing.
    if ( Type == StatisticsSetType.PerInstallation )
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
    // The output reads BeginningOfStatisticSet:name, StatsVersion:1, the per-installation fields,
    // then a line such as PuzzleStats:0,5;1,3 and finally EndOfStatisticSet:1, one item per line.
    Builder.Append( "BeginningOfStatisticSet:" ).AppendLine( StatisticSetName );
    Builder.Append( "StatsVersion:" ).AppendLine( STATS_VERSION.ToString() );
    if ( Type == StatisticsSetType.PerInstallation )
    {
      SerializeIntToStringBuilder( Builder, "YearCreated:", YearCreated );
      SerializeIntToStringBuilder( Builder, "DayOfYearCreated:", DayOfYearCreated );
      SerializeIntToStringBuilder( Builder, "SecondsPlayed:", SecondsPlayed );
      // The Achievements line is left out when empty, so loading never meets an achievements line
      // with no pairs.
      if ( Achievements.Count > 0 )
        SerializeIntToDateTimeDictionaryToStringBuilder( Builder, "Achievements", Achievements );
    }

    SerializeLongArrayToStringBuilder( Builder, "PuzzleStats", Values );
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
      // Each entry is the achievement's integer value, a comma, then the DateTime in ToBinary
      // form, which keeps its Kind; DateTime.FromBinary reverses it on load.
      Builder.Append( (Int32)kv.Key ).Append( "," ).Append( kv.Value.ToBinary().ToString() );
    }
    Builder.AppendLine();
  }

  public static StatisticSet ReadFromStringArray( String[] Lines, ref Int32 CurrentLineIndex, StatisticsSetType Type )
  {
    // Starts from a fresh set, so any field missing from the lines keeps its constructor value: a
    // creation date of today and zero counters.
    StatisticSet Result = new StatisticSet( Type );
    Int32 StatsVersion = 1;
    // Reads until an end marker; running out of lines returns the result built so far.
    while ( CurrentLineIndex >= 0 && CurrentLineIndex < Lines.Length )
    {
      String Line = Lines[CurrentLineIndex];
      // Every line needs a colon, because index 1 is read without a check. The written values,
      // including ToBinary numbers and the comma lists, contain no colon, so the split is
      // unambiguous for them.
      String[] NameAndValue = Line.Split( ':' );
      String LineName = NameAndValue[0];
      String LineValue = NameAndValue[1];
      switch ( LineName )
      {
        case "EndOfStatisticSet":
          // Returns without advancing, so the caller's CurrentLineIndex is left on the end marker
          // line.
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
        case "PuzzleStats":
          DeserializeSemicolonDelimitedListOfCommaDelimitedPairsIntoLongArray( LineValue, Result.Values );
          break;
        case "Achievements":
          // Sets that are not per-installation have no dictionary, so their achievement lines are
          // ignored.
          if ( Result.Type == StatisticsSetType.PerInstallation )
            DeserializeSemicolonDelimitedListOfCommaDelimitedPairsIntoIntToDateTimeDictionary( LineValue, Result.Achievements );
          break;

        default:
          // Unknown names are logged and skipped, so an extra line does not stop the read.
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
      // Indices out of range are skipped.
      if ( Index >= 0 && Index < Array.Length )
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
      // Indices outside the array are skipped, and unlisted indices keep zero, so a file with
      // fewer counters loads with the newer ones at zero.
      if ( Index >= 0 && Index < Array.Length )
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
      // A repeated key overwrites the earlier entry, so the last listed time wins.
      Dictionary[(AchievementType)Index] = DateTime.FromBinary( Value );
    }
  }
}
