using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// One saved run of an adventure: the map nodes revealed, completed and skipped, the scenes viewed,
/// the collectibles gathered and the run's statistics. Each run is a file of Key:Value lines,
/// AdventureSaves/&lt;Filename&gt;.dat under the local application data folder. A node is known by
/// its default level file name, or by its title when it has no level.
/// </summary>
public class SavedAdventureState
{
    private const int SAVE_VERSION = 1;
    private const string SAVE_FOLDER = "AdventureSaves/";
    private const string SAVE_EXTENSION = ".dat";

    /// <summary>
    /// Every save on disk, as last read by ResetInstanceList; Save adds new runs and Delete removes.
    /// </summary>
    public static readonly List<SavedAdventureState> InstanceList = new List<SavedAdventureState>();

    public string AdventureFolder { get; private set; }
    public string Filename { get; private set; }
    public string PlayerSpecifiedName = "";
    public StatisticSet Statistics = new StatisticSet( StatisticsSetType.PerInstallation );
    public readonly List<string> ViewedScenes = new List<string>();
    /// <summary>
    /// Types in the order first collected; the counts are in collectibleCounts.
    /// </summary>
    public readonly List<AdventureCollectibleType> CollectedCollectibleTypes = new List<AdventureCollectibleType>();
    /// <summary>
    /// What the last won level gave, for the game-over popup. Not saved.
    /// </summary>
    public List<KeyValuePair<AdventureCollectibleType, long>> MostRecentBatchOfCollectibles = null;

    private readonly Dictionary<AdventureCollectibleType, long> collectibleCounts = new Dictionary<AdventureCollectibleType, long>();
    private readonly List<string> revealedNodes = new List<string>();
    private readonly List<string> completedNodes = new List<string>();
    private readonly List<string> skippedNodes = new List<string>();

    private SavedAdventureState( string AdventureFolder, string Filename ) {
        this.AdventureFolder = AdventureFolder;
        this.Filename = Filename;
    }

    /// <summary>
    /// A new, empty run of the adventure with a file name not yet used on disk; nothing is written
    /// until Save.
    /// </summary>
    public static SavedAdventureState Create( string AdventureFolder ) {
        string baseName = Configuration.MakeValidFilename( AdventureFolder + "_" + DateTime.Now.ToString( "yyyyMMdd_HHmmss" ) );
        string name = baseName;
        for ( int i = 2; File.Exists( GetPath( name ) ); i++ )
            name = baseName + "_" + i;
        return new SavedAdventureState( AdventureFolder, name );
    }

    private static string GetPath( string Filename ) {
        return Configuration.GetLocalApplicationDataFolder() + SAVE_FOLDER + Filename + SAVE_EXTENSION;
    }

    public static void ResetInstanceList() {
        InstanceList.Clear();
        string folder = Configuration.GetLocalApplicationDataFolder() + SAVE_FOLDER;
        if ( !Directory.Exists( folder ) )
            return;
        string[] files = Directory.GetFiles( folder, "*" + SAVE_EXTENSION );
        Array.Sort( files, StringComparer.Ordinal );
        foreach ( string file in files ) {
            // A damaged save is logged and left out of the list; the others still load.
            try {
                InstanceList.Add( LoadFromStateString( Path.GetFileNameWithoutExtension( file ), File.ReadAllText( file ) ) );
            } catch ( Exception e ) {
                ZenmevelDebugging.ZenmevelDebugLog( e );
            }
        }
    }

    public void Save() {
        string path = GetPath( this.Filename );
        Directory.CreateDirectory( Path.GetDirectoryName( path ) );
        File.WriteAllText( path, this.SaveToStringBuilder().ToString() );
        if ( !InstanceList.Contains( this ) )
            InstanceList.Add( this );
    }

    public void Delete() {
        string path = GetPath( this.Filename );
        if ( File.Exists( path ) )
            File.Delete( path );
        InstanceList.Remove( this );
    }

    private StringBuilder SaveToStringBuilder() {
        StringBuilder B = new StringBuilder();
        B.Append( "Version:" ).AppendLine( SAVE_VERSION.ToString() );
        B.Append( "AdventureFolder:" ).AppendLine( Escape( this.AdventureFolder ) );
        B.Append( "Name:" ).AppendLine( Escape( this.PlayerSpecifiedName ) );
        foreach ( string node in this.revealedNodes ) B.Append( "RevealedNode:" ).AppendLine( Escape( node ) );
        foreach ( string node in this.completedNodes ) B.Append( "CompletedNode:" ).AppendLine( Escape( node ) );
        foreach ( string node in this.skippedNodes ) B.Append( "SkippedNode:" ).AppendLine( Escape( node ) );
        foreach ( string scene in this.ViewedScenes ) B.Append( "ViewedScene:" ).AppendLine( Escape( scene ) );
        foreach ( AdventureCollectibleType act in this.CollectedCollectibleTypes )
            B.Append( "Collectible:" ).Append( (int)act ).Append( "," ).Append( this.collectibleCounts[act] ).AppendLine();
        // The statistics block comes last and ends with its own EndOfStatisticSet line.
        this.Statistics.SerializeToStringBuilder( B, "Adventure" );
        return B;
    }

    /// <summary>
    /// Reads a save from its text (as written by Save). Filename names the save it came from.
    /// </summary>
    public static SavedAdventureState LoadFromStateString( string Filename, string StateString ) {
        SavedAdventureState result = new SavedAdventureState( "", Filename );
        string[] lines = StateString.Replace( "\r\n", "\n" ).Split( '\n' );
        for ( int i = 0; i < lines.Length; i++ ) {
            int colon = lines[i].IndexOf( ':' );
            if ( colon < 0 ) continue;
            string key = lines[i].Substring( 0, colon );
            string value = Unescape( lines[i].Substring( colon + 1 ) );
            switch ( key ) {
                case "AdventureFolder": result.AdventureFolder = value; break;
                case "Name": result.PlayerSpecifiedName = value; break;
                case "RevealedNode": result.revealedNodes.Add( value ); break;
                case "CompletedNode": result.completedNodes.Add( value ); break;
                case "SkippedNode": result.skippedNodes.Add( value ); break;
                case "ViewedScene": result.ViewedScenes.Add( value ); break;
                case "Collectible":
                    string[] pair = value.Split( ',' );
                    result.AddToCollectibleType( (AdventureCollectibleType)Convert.ToInt32( pair[0] ), Convert.ToInt64( pair[1] ), false );
                    break;
                case "BeginningOfStatisticSet":
                    result.Statistics = StatisticSet.ReadFromStringArray( lines, ref i, result.Statistics.Type );
                    break;
            }
        }
        return result;
    }

    // Values are one line each: backslashes and line breaks are written as \\, \r and \n.
    private static string Escape( string Value ) {
        return ( Value ?? "" ).Replace( "\\", "\\\\" ).Replace( "\r", "\\r" ).Replace( "\n", "\\n" );
    }
    private static string Unescape( string Value ) {
        StringBuilder B = new StringBuilder( Value.Length );
        for ( int i = 0; i < Value.Length; i++ ) {
            if ( Value[i] != '\\' || i + 1 >= Value.Length ) { B.Append( Value[i] ); continue; }
            char next = Value[++i];
            B.Append( next == 'n' ? '\n' : next == 'r' ? '\r' : next );
        }
        return B.ToString();
    }

    public GameAdventure FindAdventureObject() {
        GameAdventure adventure;
        return GameAdventure.AdventureDictionary.TryGetValue( this.AdventureFolder, out adventure ) ? adventure : null;
    }

    #region Map nodes
    private static string GetNodeKey( AdventureMapNode Node ) {
        string level = Node.GetDefaultLevel();
        return string.IsNullOrEmpty( level ) ? Node.Title ?? "" : level;
    }
    private static void Record( List<string> List, AdventureMapNode Node ) {
        string key = GetNodeKey( Node );
        if ( !List.Contains( key ) )
            List.Add( key );
    }

    public bool GetIsNodeRevealed( AdventureMapNode Node ) { return this.revealedNodes.Contains( GetNodeKey( Node ) ); }
    public bool GetIsNodeCompleted( AdventureMapNode Node ) { return this.completedNodes.Contains( GetNodeKey( Node ) ); }
    public bool GetIsNodeSkipped( AdventureMapNode Node ) { return this.skippedNodes.Contains( GetNodeKey( Node ) ); }
    public void RecordNodeRevealed( AdventureMapNode Node ) { Record( this.revealedNodes, Node ); }
    public void RecordNodeCompleted( AdventureMapNode Node ) { Record( this.completedNodes, Node ); }
    public void RecordNodeSkipped( AdventureMapNode Node ) { Record( this.skippedNodes, Node ); }
    public int CompletedNodeCount { get { return this.completedNodes.Count; } }
    public int SkippedNodeCount { get { return this.skippedNodes.Count; } }

    /// <summary>
    /// The share of the adventure's map nodes completed in this run, e.g. "40%".
    /// </summary>
    public string GetPercentageString( GameAdventure Adventure ) {
        int total = Adventure == null ? 0 : Adventure.MapNodes.Count;
        int completed = 0;
        for ( int i = 0; i < total; i++ )
            if ( GetIsNodeCompleted( Adventure.MapNodes[i] ) ) completed++;
        return ( total == 0 ? 0 : completed * 100 / total ) + "%";
    }

    /// <summary>
    /// The adventure's puzzle title for the number of nodes completed: the last title whose
    /// threshold that number has reached.
    /// </summary>
    public string GetPuzzleTitle() {
        GameAdventure adventure = Game.Instance.CurrentAdventure ?? this.FindAdventureObject();
        string title = "";
        if ( adventure != null )
            foreach ( Pair<int, string> pair in adventure.PuzzleTitles )
                if ( pair.LeftItem <= this.CompletedNodeCount ) title = pair.RightItem;
        return title;
    }
    #endregion

    #region Scenes
    public bool GetHasViewedScene( Scene Scene ) { return this.ViewedScenes.Contains( Scene.FileName ); }
    public void RecordSceneViewed( Scene Scene ) {
        if ( !this.ViewedScenes.Contains( Scene.FileName ) )
            this.ViewedScenes.Add( Scene.FileName );
    }
    #endregion

    #region Collectibles
    public void StartNewBatchOfCollectibles() {
        this.MostRecentBatchOfCollectibles = new List<KeyValuePair<AdventureCollectibleType, long>>();
    }

    /// <summary>
    /// Adds to the run's count of a type; with AddToMostRecentBatch the amount is also shown as won
    /// in the current batch (amounts of the same type are summed).
    /// </summary>
    public void AddToCollectibleType( AdventureCollectibleType Type, long Amount, bool AddToMostRecentBatch ) {
        if ( !this.collectibleCounts.ContainsKey( Type ) ) {
            this.collectibleCounts[Type] = 0;
            this.CollectedCollectibleTypes.Add( Type );
        }
        this.collectibleCounts[Type] += Amount;
        if ( !AddToMostRecentBatch ) return;
        if ( this.MostRecentBatchOfCollectibles == null ) this.StartNewBatchOfCollectibles();
        int index = this.MostRecentBatchOfCollectibles.FindIndex( kv => kv.Key == Type );
        if ( index < 0 )
            this.MostRecentBatchOfCollectibles.Add( new KeyValuePair<AdventureCollectibleType, long>( Type, Amount ) );
        else
            this.MostRecentBatchOfCollectibles[index] = new KeyValuePair<AdventureCollectibleType, long>( Type, this.MostRecentBatchOfCollectibles[index].Value + Amount );
    }

    public long GetCountOfCollectibleType( AdventureCollectibleType Type ) {
        long count;
        return this.collectibleCounts.TryGetValue( Type, out count ) ? count : 0;
    }

    /// <summary>
    /// The type with the highest count (the first collected wins a tie); the first type when
    /// nothing has been collected, whose count is then 0.
    /// </summary>
    public AdventureCollectibleType GetMostCollectedCollectibleType() {
        AdventureCollectibleType best = (AdventureCollectibleType)0;
        long bestCount = -1;
        foreach ( AdventureCollectibleType act in this.CollectedCollectibleTypes ) {
            if ( this.collectibleCounts[act] > bestCount ) {
                best = act;
                bestCount = this.collectibleCounts[act];
            }
        }
        return best;
    }
    #endregion
}
