using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Static settings and helpers shared by the whole program: the data and app-data folders, the log
/// files, the random generators, the board tuning values (sim units are 1000 per display pixel, a
/// tile is 47 pixels, the sim runs 59 cycles a second) and small string formatters.
/// </summary>
public static class Configuration {
    #region Folders
    /// <summary>
    /// The program's data folder, absolute, with "/" separators and a trailing "/". Startup and the
    /// updater each resolve it themselves.
    /// </summary>
    public static string CurrentDirectory = string.Empty;
    /// <summary>The folder above the data folder, with a trailing "/".</summary>
    public static string CurrentBaseDirectory = string.Empty;

    // The updater's view of the game it unpacks updates for (Game.StartupAndDisplay.cs / Game.GuiAndSimStep.cs).
    public static string CurrentParentGameBaseDirectory = string.Empty;
    public static string CurrentParentGameUpdatesDirectory = string.Empty;
    public static string[] CurrentParentGameUpdatesListFilesRaw = new string[0];
    public static readonly List<int> CurrentUpdatesListIndexes = new List<int>();
    public static string CurrentParentGameExecutable = string.Empty;
    public static string CurrentParentGameExecutableSubdirectory = string.Empty;

    /// <summary>
    /// The writable folder for settings, saves, logs and screenshots, with a trailing "/". It is the
    /// data folder itself: the callers list profiles under CurrentDirectory + "Save/" while PlayerProfile
    /// writes them here, and the theme editor lists a theme's sprites here while GameTheme reads them
    /// from the data folder.
    /// </summary>
    public static string GetLocalApplicationDataFolder() {
        return CurrentDirectory;
    }

    public static RuntimePlatform GetApplicationPlatform() {
        return Application.platform;
    }
    #endregion

    #region Files
    /// <summary>A bare file name goes into the app-data folder; a rooted path is used as is.</summary>
    private static string GetLogPath( string File ) {
        return Path.IsPathRooted( File ) ? File : GetLocalApplicationDataFolder() + File;
    }

    /// <summary>Appends an entry with a time stamp and a title line, then the body.</summary>
    public static void WriteToErrorFile( string File, string Title, string Body ) {
        StringBuilder entry = new StringBuilder();
        entry.Append( "---------- " ).Append( DateTime.Now.ToString( "yyyy-MM-dd HH:mm:ss" ) );
        if ( !string.IsNullOrEmpty( Title ) ) entry.Append( " " ).Append( Title );
        entry.Append( Environment.NewLine ).Append( Body ).Append( Environment.NewLine ).Append( Environment.NewLine );
        AppendTextToFile( GetLogPath( File ), entry.ToString() );
    }

    /// <summary>Appends one line: "Title: Id".</summary>
    public static void WriteToErrorFileSingleLine( string File, string Title, string Id ) {
        AppendTextToFile( GetLogPath( File ), Title + ": " + Id + Environment.NewLine );
    }

    /// <summary>Replaces the file in the app-data folder with Text.</summary>
    public static void WriteToInfoFile( string FileName, string Text ) {
        WriteToInfoFile( FileName, Text, false, -1 );
    }

    /// <summary>
    /// Writes Text to the file in the app-data folder, after what is there when Append is set.
    /// A MaxBytes above 0 starts the file afresh once it has grown past that size.
    /// </summary>
    public static void WriteToInfoFile( string FileName, string Text, bool Append, int MaxBytes ) {
        string path = GetLogPath( FileName );
        if ( !Append && File.Exists( path ) ) File.Delete( path );
        AppendTextToFile( path, Text, MaxBytes );
    }

    public static void AppendTextToFile( string FullPath, string Text ) {
        AppendTextToFile( FullPath, Text, 0 );
    }

    /// <summary>
    /// Appends Text to the file, creating it and its folder when missing. A MaxBytes above 0 deletes
    /// a file that has already grown past that size first, so logs stay bounded.
    /// </summary>
    public static void AppendTextToFile( string FullPath, string Text, int MaxBytes ) {
        string folder = Path.GetDirectoryName( FullPath );
        if ( !string.IsNullOrEmpty( folder ) && !Directory.Exists( folder ) )
            Directory.CreateDirectory( folder );
        if ( MaxBytes > 0 && File.Exists( FullPath ) && new FileInfo( FullPath ).Length > MaxBytes )
            File.Delete( FullPath );
        File.AppendAllText( FullPath, Text );
    }

    // Characters no file system of the supported platforms accepts in a name.
    private static readonly char[] InvalidFilenameCharacters = new char[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

    /// <summary>True for a non-blank name without path separators, reserved or control characters.</summary>
    public static bool ValidateFilename( string Filename ) {
        if ( string.IsNullOrEmpty( Filename ) || Filename.Trim().Length == 0 ) return false;
        if ( Filename == "." || Filename == ".." ) return false;
        foreach ( char c in Filename )
            if ( c < ' ' || Array.IndexOf( InvalidFilenameCharacters, c ) >= 0 ) return false;
        return true;
    }

    /// <summary>Replaces every character ValidateFilename refuses with "_".</summary>
    public static string MakeValidFilename( string Filename ) {
        StringBuilder result = new StringBuilder( Filename.Length );
        foreach ( char c in Filename )
            result.Append( c < ' ' || Array.IndexOf( InvalidFilenameCharacters, c ) >= 0 ? '_' : c );
        return result.ToString();
    }
    #endregion

    #region Reading and writing values
    /// <summary>Accepts "1"/"0" and "True"/"False" (any case); anything else is false.</summary>
    public static bool ReadBool( string Value ) {
        if ( Value == null ) return false;
        Value = Value.Trim();
        return Value == "1" || Value.Equals( "true", StringComparison.OrdinalIgnoreCase );
    }

    public static string WriteBool( bool Value ) {
        return Value ? "1" : "0";
    }

    public static bool ArrayContains<T>( T[] Array, T Item ) {
        return System.Array.IndexOf( Array, Item ) >= 0;
    }

    /// <summary>Shuffles the list in place (Fisher-Yates) with the given generator.</summary>
    public static void Randomize<T>( List<T> List, MersenneTwister Random ) {
        for ( int i = List.Count - 1; i > 0; i-- ) {
            int j = Random.Next( 0, i + 1 );
            T swap = List[i];
            List[i] = List[j];
            List[j] = swap;
        }
    }
    #endregion

    #region Random generators
    /// <summary>For results that matter (seeds, board setups).</summary>
    public static readonly MersenneTwister PermanentRandom = new MersenneTwister( Environment.TickCount );
    /// <summary>For purely visual variation.</summary>
    public static readonly MersenneTwister FrivolousRandom = new MersenneTwister( Environment.TickCount ^ 0x5bd1e995 );
    #endregion

    #region Versions
    /// <summary>The newest named version, the one just before Next.</summary>
    public static GameVersion GetCurrentGameVersion() {
        return GameVersion.Next - 1;
    }

    /// <summary>A version named "_1000" reads "1.000" (thousandths); other names are shown as they are.</summary>
    public static string GetStringForGameVersion( GameVersion Version ) {
        string name = Version.ToString();
        int number;
        if ( name.StartsWith( "_" ) && int.TryParse( name.Substring( 1 ), out number ) )
            return ( number / 1000f ).ToString( "0.000", System.Globalization.CultureInfo.InvariantCulture );
        return name;
    }

    public static WorldSerializationVersion GetCurrentWorldVersion() {
        return WorldSerializationVersion.Next - 1;
    }
    #endregion

    #region Board tuning (sim units)
    public const int DefaultBoardWidth = 12;
    public const int DefaultBoardHeight = 12;
    public const int TileDimensionsSim = 47000;
    public const int TileDimensionsDisp = 47;
    public const int BaseMinChainSize = 3;
    public const int BaseBlockScore = 10;

    public const int BlockFallAccelerationSim = 1000;
    public const int BlockFallMaxRateSim = 11750;
    public const int BlockFallFeatherweightAccelerationSim = 250;
    public const int BlockFallFeatherweightMaxRateSim = 2350;
    public const int BlockFallUnderwaterAccelerationSim = 400;
    public const int BlockFallUnderwaterAccelerationSim3X = BlockFallUnderwaterAccelerationSim * 3;
    public const int BlockFallUnderwaterMaxRateSim = 4700;
    public const int BlockJumpAccelerationSim = 1000;
    public const int BlockJumpMaxRateSim = 23500;
    /// <summary>Negative: blocks rise (their Y falls) while floating up to the water line.</summary>
    public const int BlockRiseInWaterRate = -2350;
    public const int EaterEatingFallRate = 2350;
    public const int PitMonsterEatingFallRate = 2350;

    /// <summary>How many tiles a stream crosses by default; StreamDefaultDistance covers them.</summary>
    public const int StreamCrossTiles = 3;
    public const int StreamDefaultDistance = StreamCrossTiles * 48000;
    public const int StreamSpeedSim = 9400;
    public const float StreamRotation = 10f;
    public const int StreamExplosionFullSpeedSim = 4000;
    public const int StreamExplosionPartSpeedSim = 2000;
    public const int StreamExplosionFallAccelerationSim = 300;
    public const int StreamFeatherweightRiseAccelerationSim = 200;
    public const int StreamGravitonFallAccelerationSim = 400;

    /// <summary>
    /// Draws a row of equal icons centred in an area AreaWidth wide. At the start of each row
    /// (RemainingInRow at 0) it works out how many of the TotalCount - Index icons left fit, centres
    /// that row from XOffset and, after the first row, moves Y down one Step. Callers then place the
    /// icon at X, advance X by one step and count RemainingInRow down.
    /// </summary>
    public static void RunCenterCalculations( ref int RemainingInRow, ref float X, ref float Y, int Index, int AreaWidth, int Step, int XOffset, int TotalCount ) {
        if ( RemainingInRow > 0 ) return;
        int perRow = Math.Max( 1, ( AreaWidth + 10 ) / Step );
        RemainingInRow = Math.Min( perRow, TotalCount - Index );
        X = XOffset + ( AreaWidth - ( RemainingInRow * Step - 10 ) ) / 2f;
        if ( Index > 0 ) Y += Step;
    }
    #endregion

    #region Display names
    /// <summary>Theme folders are shown by their folder name.</summary>
    public static string GetThemeName( string ThemeFolder ) {
        return ThemeFolder ?? string.Empty;
    }

    /// <summary>Level set folders are shown by name, without the leading "_" that sorts special sets first.</summary>
    public static string GetLevelSetName( string LevelSetFolder ) {
        return ( LevelSetFolder ?? string.Empty ).TrimStart( '_' );
    }

    /// <summary>Action difficulty runs from 0 (easiest) to 10 and is shown as its number.</summary>
    public static string GetActionDifficultyString( int ActionDifficulty ) {
        return ActionDifficulty.ToString();
    }

    /// <summary>
    /// A frequency is one in N thousandths, 1000 being normal; it is shown as a multiple of normal:
    /// 1000 gives "1x", 666 "1.5x", 100 "10x".
    /// </summary>
    public static string GetSpecialBlockFrequencyName( int Frequency ) {
        if ( Frequency <= 0 ) return "0x";
        return Math.Round( 1000.0 / Frequency, 1 ).ToString( System.Globalization.CultureInfo.InvariantCulture ) + "x";
    }
    #endregion

    #region Times and dates
    public static string GetFormattedDateTimeStamp( DateTime Time ) {
        return Time.ToString( "yyyy-MM-dd_HH-mm-ss" );
    }

    public static string ToTimeWithSecondsString( DateTime Time ) {
        return Time.ToString( "HH:mm:ss" );
    }

    /// <summary>Total hours, then minutes and seconds: 3725 gives "1:02:05".</summary>
    public static string ToTimespanString( long Seconds ) {
        return ( Seconds / 3600 ) + ":" + ( ( Seconds / 60 ) % 60 ).ToString( "00" ) + ":" + ( Seconds % 60 ).ToString( "00" );
    }

    /// <summary>Minutes and seconds: 65 gives "1m 05s", 45 gives "45s".</summary>
    public static string ToVerySmallTimespanString( int Seconds ) {
        string sign = Seconds < 0 ? "-" : string.Empty;
        Seconds = Math.Abs( Seconds );
        if ( Seconds < 60 ) return sign + Seconds + "s";
        return sign + ( Seconds / 60 ) + "m " + ( Seconds % 60 ).ToString( "00" ) + "s";
    }

    // A solar month lasts 20 seconds of play (RaceState.GetSecondsUntilSpacefaring); a year is 12 months.
    public static float GetSecondsForSolarMonths( double Months ) {
        return (float)( Months * 20 );
    }

    public static float GetYearsForSolarMonths( double Months ) {
        return (float)( Months / 12 );
    }

    /// <summary>Counted from year 1, month 1: 14.5 months gives "Year 2, Month 3".</summary>
    public static string GetStringForSolarMonths( double Months ) {
        int whole = (int)Math.Floor( Months );
        return "Year " + ( whole / 12 + 1 ) + ", Month " + ( whole % 12 + 1 );
    }

    private static readonly int[] RomanValues = new int[] { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
    private static readonly string[] RomanSymbols = new string[] { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

    /// <summary>4 gives "IV"; 0 and below are written as decimals.</summary>
    public static string GetRomanNumeralStringForInteger( int Number ) {
        if ( Number <= 0 ) return Number.ToString();
        StringBuilder result = new StringBuilder();
        for ( int i = 0; i < RomanValues.Length; i++ )
            while ( Number >= RomanValues[i] ) {
                result.Append( RomanSymbols[i] );
                Number -= RomanValues[i];
            }
        return result.ToString();
    }
    #endregion

    #region Space combat
    /// <summary>The middle of the 64x1024-unit square combat area (PartitionedSpace).</summary>
    public static readonly ZenmevelPoint CombatCenter = ZenmevelPoint.Create( 32 * 1024, 32 * 1024 );
    /// <summary>Base hull strength by ShipScale (Small, Medium, Large, Giant).</summary>
    public static readonly float[] SpaceCombatBaseHullStrengths = new float[] { 100f, 400f, 1600f, 6400f };
    /// <summary>Sound names for a shield boost; none are known, so a boost plays no sound.</summary>
    public static readonly string[] PlayerBoostShieldsSounds = null;
    public static readonly string[] EnemyBoostShieldsSounds = null;
    #endregion
}
