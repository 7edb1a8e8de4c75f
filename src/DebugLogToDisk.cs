/*
 * Keeps three static logs of chain scoring, each building one record at a time in its own reused
 * buffer and writing it to its file through Configuration.WriteToInfoFile. A caller calls
 * StartRecord, then AddToRecord any number of times, then CommitRecord. Initialize writes empty
 * text to each file, and only when GameSettings exists and developer logging is on.
 */
using System.Text;

/// <summary>
/// Developer logs of chain scoring, written only while GameSettings.DeveloperDebugLogging is on:
/// each log is one tab-separated file in the app-data folder, one record a line.
/// </summary>
public class DebugLogToDisk
{
    public static readonly DebugLogToDisk DebugLog_SuccessfulChain = new DebugLogToDisk( "DebugLog_SuccessfulChain.txt" );
    public static readonly DebugLogToDisk DebugLog_SuccessfulChainBlock = new DebugLogToDisk( "DebugLog_SuccessfulChainBlock.txt" );
    public static readonly DebugLogToDisk DebugLog_RemovingBlockFromChain = new DebugLogToDisk( "DebugLog_RemovingBlockFromChain.txt" );

    private readonly string fileName;
    private readonly StringBuilder record = new StringBuilder();

    private DebugLogToDisk( string FileName )
    {
        this.fileName = FileName;
    }

    /// <summary>Starts each log file afresh for this run, when developer logging is on.</summary>
    public static void Initialize()
    {
        if ( Game.Instance.GameSettings == null || !Game.Instance.GameSettings.DeveloperDebugLogging )
            return;
        foreach ( DebugLogToDisk log in new DebugLogToDisk[] { DebugLog_SuccessfulChain, DebugLog_SuccessfulChainBlock, DebugLog_RemovingBlockFromChain } )
            Configuration.WriteToInfoFile( log.fileName, "" );
    }

    public void StartRecord( string FirstValue )
    {
        // Clearing first drops any record that was started but never committed.
        this.record.Length = 0;
        this.record.Append( FirstValue );
    }

    public void AddToRecord( string Value )
    {
        // Every later value is preceded by a tab, so a record with values A, B and C reads A, tab,
        // B, tab, C.
        this.record.Append( '\t' ).Append( Value );
    }

    public void CommitRecord()
    {
        this.record.AppendLine();
        Configuration.WriteToInfoFile( this.fileName, this.record.ToString(), true, -1 );
        this.record.Length = 0;
    }

    public static string GetBlockDescription( Block Block )
    {
        // A block with no color is logged as color -1, for example "Block 7 color -1 at 100,200".
        return "Block " + Block.GameBoardBlockID + " color " + ( Block.BlockColor == null ? -1 : Block.BlockColor.ColorIndex ) +
            " at " + Block.XSim + "," + Block.YSim;
    }

    public static string GetChainDescription( Chain Chain )
    {
        return "Chain " + Chain.DebugID + " color " + ( Chain.ChainColor == null ? -1 : Chain.ChainColor.ColorIndex ) +
            " blocks " + Chain.BlocksInChainCount;
    }
}
