using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The puzzle game's model on Game: the boards being played, the mode, theme, adventure and scene,
/// the local players, and the calls that start, restart, revive and clear games.
/// </summary>
public partial class Game
{
    #region Puzzle state
    public GameBoard CurrentGameBoard;
    public readonly List<GameBoard> GameBoards = new List<GameBoard>();
    public GameMode GameMode = GameMode.Normal;
    public GameTheme CurrentTheme;
    public GameAdventure CurrentAdventure { get; private set; }
    public SavedAdventureState CurrentAdventureState { get; private set; }
    public Scene CurrentScene;
    public Player[] players = new Player[0];
    /// <summary>Two when the saved players' preferences enable the second local player, otherwise one.</summary>
    public int NumberLocalPlayers { get { return GameSettings.PlayerPreferencesList.Count > 1 && GameSettings.PlayerPreferencesList[1].IsEnabled ? 2 : 1; } }
    /// <summary>
    /// Set at start-up when the stored licence key fails Startup.IsValidLicenseKey; cleared only by
    /// LicenseKeyMenu after a key passes that check.
    /// </summary>
    public bool IsTrialModeLocal;
    public int TotalInGameSeconds;
    public readonly StatisticSet CurrentSessionStatistics = new StatisticSet( StatisticsSetType.PerWorld );

    public readonly Dictionary<string, GameSoundGroup> Sounds = new Dictionary<string, GameSoundGroup>();
    public readonly List<string> CoreBlockStyles = new List<string>();
    public string CurrentCoreBlockStyle = "";
    public readonly Dictionary<string, GameImageAnimator> GlobalAnimators = new Dictionary<string, GameImageAnimator>();
    public readonly Dictionary<SpecialBlockType, SpecialBlock> SpecialBlocks = new Dictionary<SpecialBlockType, SpecialBlock>();

    /// <summary>
    /// The scene's theme offsets are the ones GameTheme reads when it aligns the background.
    /// </summary>
    public int ThemeOffsetX { get { return Cutscene.ThemeOffsetX; } set { Cutscene.ThemeOffsetX = value; } }
    public int ThemeOffsetY { get { return Cutscene.ThemeOffsetY; } set { Cutscene.ThemeOffsetY = value; } }
    /// <summary>
    /// Outside scenes a theme shows its static background and skips its layers, except in the
    /// theme editor, which edits and saves those layers.
    /// </summary>
    public void RecalculateThemeShouldUseStaticBackground() {
        Cutscene.ThemeShouldUseStaticBackground = this.CurrentScene == null && this.GameMode != GameMode.ThemeEditor;
    }

    public GameObject audioObj { get { return this.musicObj; } }

    /// <summary>
    /// The images waiting to be streamed in (GameImage.LoadingGameImages), keyed by lookup name;
    /// removing a key here takes the image off that queue.
    /// </summary>
    public LoadingImageQueue LoadingGameImages { get { return new LoadingImageQueue(); } }
    public class LoadingImageQueue : Dictionary<string, GameImage> {
        public LoadingImageQueue() { foreach ( GameImage gi in GameImage.LoadingGameImages ) this[gi.TextureLookupName] = gi; }
        public new bool Remove( string Key ) {
            GameImage.LoadingGameImages.RemoveAll( gi => gi.TextureLookupName == Key );
            return base.Remove( Key );
        }
    }
    #endregion

    #region Updates and versions
    public static bool IsBeta = false;
    /// <summary>
    /// Versions that have "Release_N" notes for the What's New window: the program's own.
    /// </summary>
    public static readonly int[] GameVersionsWithHistory = { (int)Configuration.GetCurrentGameVersion() };
    public readonly List<VersionData> UpdatesToDownload = new List<VersionData>();
    public readonly List<VersionData> DownloadedUpdates = new List<VersionData>();
    public WWW UpdateWWW;
    private VersionData updateBeingDownloaded;

    /// <summary>
    /// The program names no address to ask for updates, so nothing is added to OfficialUpdates or
    /// BetaUpdates here; updates already in RuntimeData/updates/ are unpacked at start-up.
    /// </summary>
    public void CheckForUpdates( MainCameraLogic Logic ) {
        this.OfficialUpdates.Clear();
        this.BetaUpdates.Clear();
    }

    /// <summary>
    /// Finishes the download in progress (its bytes go to RuntimeData/updates/N.zip, which the
    /// unpacker picks up on the next start) and then starts the next queued one.
    /// </summary>
    public void StartDownloadingNextUpdate() {
        if ( this.UpdateWWW != null ) {
            if ( !this.UpdateWWW.isDone ) return;
            if ( string.IsNullOrEmpty( this.UpdateWWW.error ) ) {
                Directory.CreateDirectory( Configuration.CurrentDirectory + "updates/" );
                File.WriteAllBytes( Configuration.CurrentDirectory + "updates/" + this.updateBeingDownloaded.VersionNumber + ".zip", this.UpdateWWW.bytes );
                this.DownloadedUpdates.Add( this.updateBeingDownloaded );
            }
            this.UpdateWWW = null;
        }
        if ( this.UpdatesToDownload.Count > 0 ) {
            this.updateBeingDownloaded = this.UpdatesToDownload[0];
            this.UpdatesToDownload.RemoveAt( 0 );
            this.UpdateWWW = new WWW( this.updateBeingDownloaded.DownloadLocation );
        }
    }
    #endregion

    #region Images, animators and sounds in the puzzle game's call forms
    /// <summary>
    /// ImageName is relative to Images/; the image is cached under ImageName.
    /// </summary>
    public GameImage LoadImage( string ImageName, bool LoadImmediately ) {
        return LoadImage( ImageName, LoadImmediately, false );
    }
    public GameImage LoadImage( string ImageName, bool LoadImmediately, bool IsHighPriorityLoad ) {
        GameImage image = LoadImage( ImageName, 0, CompressionType.None, TextureWrapMode.Clamp, 0, false );
        if ( IsHighPriorityLoad ) image.IsHighPriorityLoad = true;
        if ( LoadImmediately ) image.QueueForLoading();
        return image;
    }
    public GameImage LoadImage( string ImageName, int SizeWidthHeight ) {
        return LoadImage( ImageName, SizeWidthHeight, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
    }
    public GameImage LoadImage( string ImageName, int SizeWidthHeight, CompressionType Compression ) {
        return LoadImage( ImageName, SizeWidthHeight, Compression, TextureWrapMode.Clamp );
    }
    public GameImage GetGameImage( string TextureLookupName ) {
        return GetGameImage( TextureLookupName, TextureWrapMode.Clamp );
    }
    /// <summary>
    /// TextureLookupName is relative to the data folder.
    /// </summary>
    public GameImage LoadImageRaw( string TextureLookupName, bool LoadImmediately ) {
        return LoadImageRaw( TextureLookupName, LoadImmediately, false );
    }
    public GameImage LoadImageRaw( string TextureLookupName, bool LoadImmediately, bool IsHighPriorityLoad ) {
        GameImage image = LoadImageRaw( TextureLookupName, 0, LoadImmediately, CompressionType.None, TextureWrapMode.Clamp, false );
        if ( IsHighPriorityLoad ) image.IsHighPriorityLoad = true;
        if ( LoadImmediately ) image.QueueForLoading();
        return image;
    }
    public void FillAnimationList( List<GameImage> ImageList, string FolderName, bool LoadImmediately ) {
        FillAnimationList( ImageList, FolderName, 0, LoadImmediately, CompressionType.None, TextureWrapMode.Clamp );
    }
    public void FillAnimationListRaw( List<GameImage> ImageList, string FolderName, bool LoadImmediately ) {
        FillAnimationListRaw( ImageList, FolderName, 0, LoadImmediately, CompressionType.None, TextureWrapMode.Clamp );
    }
    /// <summary>
    /// Every animator is kept in GlobalAnimators by name; the global ones are stepped once per frame
    /// there, the others are copied by whoever plays them.
    /// </summary>
    public GameImageAnimator LoadAnimator( string Name, List<GameImage> Images, bool IsGlobal ) {
        GameImageAnimator animator;
        if ( !this.GlobalAnimators.TryGetValue( Name, out animator ) ) {
            animator = new GameImageAnimator( Images, IsGlobal );
            animator.BaseImageName = Name;
            this.GlobalAnimators[Name] = animator;
        }
        return animator;
    }
    public void PlaySoundIfNotPlaying( string Filename ) {
        if ( !this.IsSoundPotentiallyPlaying( Filename ) )
            this.PlaySound( Filename );
    }
    #endregion

    #region Run status
    /// <summary>
    /// The player's own resume also closes the menu that paused the game. When synced, the
    /// other side of a network game gets the same status.
    /// </summary>
    public void SetRunStatus( RunStatus Status, bool IsUserAction, bool ShouldBeSyncedOverNetwork ) {
        this.SetRunStatus( Status );
        if ( IsUserAction && Status == RunStatus.Running )
            ZenmevelGUIManager.Instance.HideAllWindows();
        if ( ShouldBeSyncedOverNetwork && NetworkHandling.Instance.IsNetworkPlay )
            SendToOtherSide( NetworkMessageType.C_ReportRunStatusChange, NetworkMessageType.S_ReportRunStatusChange, ( (int)Status ).ToString() );
    }
    private static void SendToOtherSide( NetworkMessageType ToClients, NetworkMessageType ToServer, string Message, bool ToSelfToo = true ) {
        if ( NetworkServerWrapper.Instance.IsServerRunning )
            NetworkServerWrapper.Instance.SendGlobalMessage( ToSelfToo, ToClients, Message );
        else if ( NetworkClientWrapper.Instance.IsClientRunning )
            NetworkClientWrapper.Instance.SendMessageToServer( ToServer, Message );
    }
    #endregion

    #region Starting, restarting and clearing games
    /// <summary>
    /// Over once every board is over. Unless IgnoreVictoryCountdown is set, a winning board counts
    /// only after its victory countdown has run out.
    /// </summary>
    public bool GetIsOverallGameOver( bool IgnoreVictoryCountdown ) {
        if ( this.GameBoards.Count == 0 ) return false;
        foreach ( GameBoard board in this.GameBoards ) {
            if ( !board.IsGameOver ) return false;
            if ( !IgnoreVictoryCountdown && board.IsVictory && board.VictoryCountRemaining > 0 ) return false;
        }
        return true;
    }

    /// <summary>
    /// Drops every board (returning their blocks to the pool), switches to NewMode, and optionally
    /// clears the theme, the adventure and (Full) the network players. When synced, the other side
    /// of a network game is cleared the same way.
    /// </summary>
    public void ClearEntireGame( PlayerResetType ResetType, bool ClearTheme, AdventureClear ClearAdventure, GameMode NewMode, bool ShouldBeSyncedOverNetwork ) {
        if ( ShouldBeSyncedOverNetwork && NetworkHandling.Instance.IsNetworkPlay )
            SendToOtherSide( NetworkMessageType.C_ClearEntireGame, NetworkMessageType.S_ClearEntireGame,
                (int)ResetType + "|" + Configuration.WriteBool( ClearTheme ) + "|" + (int)ClearAdventure + "|" + (int)NewMode );
        foreach ( GameBoard board in this.GameBoards )
            board.Destroy();
        this.GameBoards.Clear();
        this.CurrentGameBoard = null;
        this.GameMode = NewMode;
        this.RecalculateThemeShouldUseStaticBackground();
        if ( ClearTheme ) this.CurrentTheme = null;
        if ( ClearAdventure == AdventureClear.Clear ) this.ClearAdventureAndState();
        if ( ResetType == PlayerResetType.Full )
            for ( int i = 0; i < this.players.Length; i++ )
                this.players[i] = new Player( i );
    }

    public void SetCurrentGameBoard( GameBoard Board ) {
        this.CurrentGameBoard = Board;
        if ( Board != null && Board.ThemeFolder != null && GameTheme.ThemeDictionary.ContainsKey( Board.ThemeFolder ) ) {
            this.CurrentTheme = GameTheme.ThemeDictionary[Board.ThemeFolder];
            this.CurrentTheme.LoadThemeImages( true );
        }
        InputHandling.Instance.AssignInputsToBoards();
    }

    /// <summary>
    /// Loads a level file (relative to the data folder) and plays it with a fresh seed.
    /// </summary>
    public void LoadLevelForPlay( string LevelPath, bool IsAdventureGame, GameMode Mode, AdventureClear ClearAdventure ) {
        string fullPath = Configuration.CurrentDirectory + LevelPath;
        if ( !File.Exists( fullPath ) ) {
            GameDisplay.Instance.ShowInternalPopup( Language.Current.GetValue( "MessageHeader" ), LevelPath );
            return;
        }
        this.TryPlayGameBoard( LevelPath, File.ReadAllText( fullPath ), Configuration.PermanentRandom.Next(), Mode,
            ClearAdventure, IsAdventureGame, Configuration.PermanentRandom.Next(), true );
    }

    /// <summary>
    /// Plays a level given as its text. A local request in a network game is first offered to the
    /// other player (who accepts with C_/S_DefinitelyPlayBoard, which calls this again with
    /// IsLocalRequest false). Every player gets a board (two for co-op, versus or two local
    /// players); all start from the same seed and session index.
    /// </summary>
    public void TryPlayGameBoard( string BoardPath, string BoardString, int StartingRandomSeed, GameMode Mode,
        AdventureClear ClearAdventure, bool IsAdventureGame, int GameSessionIndex, bool IsLocalRequest ) {
        bool isNetworkPlay = NetworkHandling.Instance.IsNetworkPlay;
        if ( IsLocalRequest && isNetworkPlay ) {
            string message = Compressor.CompressStringBZip( BoardPath ) + "|" + Compressor.CompressStringBZip( BoardString ) + "|" + StartingRandomSeed +
                "|" + (int)Mode + "|" + (int)ClearAdventure + "|" + Configuration.WriteBool( IsAdventureGame ) + "|" + GameSessionIndex;
            GameBoard preview = GameBoard.LoadFromStateString( 0, BoardPath, BoardString, false, false );
            if ( preview != null )
                BeforeLevelConfirm.Instance.Show( preview, message, true );
            SendToOtherSide( NetworkMessageType.C_RequestPlayBoard, NetworkMessageType.S_RequestPlayBoard, message, false );
            return;
        }

        bool isForEdit = Mode == GameMode.LevelEditor;
        this.ClearEntireGame( PlayerResetType.JustBoardData, false, ClearAdventure, Mode, false );
        GameBoard first = this.LoadBoardForPlay( 0, BoardPath, BoardString, StartingRandomSeed, IsAdventureGame, GameSessionIndex, isForEdit );
        if ( first == null ) return;
        this.GameBoards.Add( first );
        if ( !isForEdit && ( isNetworkPlay || this.NumberLocalPlayers > 1 || first.PlayerRelationship != PlayerRelationship.Normal ) ) {
            GameBoard second = this.LoadBoardForPlay( 1, BoardPath, BoardString, StartingRandomSeed, IsAdventureGame, GameSessionIndex, false );
            if ( second != null ) this.GameBoards.Add( second );
        }
        int local = isNetworkPlay ? NetworkHandling.Instance.LocalPlayerNumber : 0;
        this.SetCurrentGameBoard( this.GameBoards[local < this.GameBoards.Count ? local : 0] );

        this.ShowMenuRegardlessOfWindowState = false;
        ZenmevelGUIManager.Instance.HideAllWindows();
        BeforeLevelConfirm.Instance.IsVisible = false; // the proposer's waiting dialog is not auto-closed
        this.SetRunStatus( RunStatus.Running, false, false );
    }

    private GameBoard LoadBoardForPlay( byte BoardIndex, string BoardPath, string BoardString, int StartingRandomSeed,
        bool IsAdventureGame, int GameSessionIndex, bool IsForEdit ) {
        GameBoard board = GameBoard.LoadFromStateString( BoardIndex, BoardPath, BoardString, true, IsForEdit );
        if ( board == null ) return null;
        if ( IsAdventureGame ) board.IsAdventureGame = true;
        board.GameSessionIndex = GameSessionIndex;
        board.FinishLoad( StartingRandomSeed );
        return board;
    }

    /// <summary>
    /// The other player proposed a board: show it with Accept / Reject.
    /// </summary>
    public void RequestPlayGameBoard( string Message ) {
        string[] s = Message.Split( '|' );
        GameBoard preview = GameBoard.LoadFromStateString( 0, Compressor.DecompressStringBZip( s[0] ), Compressor.DecompressStringBZip( s[1] ), false, false );
        if ( preview != null )
            BeforeLevelConfirm.Instance.Show( preview, Message, false );
    }

    /// <summary>
    /// Restarts the current level in Mode with a new seed: the level as it was loaded, or, coming
    /// from the level editor, the board as edited.
    /// </summary>
    public void PlayAgain( GameMode Mode ) {
        GameBoard board = this.CurrentGameBoard;
        if ( board == null ) return;
        string levelText = this.GameMode == GameMode.LevelEditor ? board.SaveToStringBuilder().ToString() : board.LastPreFinishLoadStateString;
        this.TryPlayGameBoard( board.BoardPath, levelText, Configuration.PermanentRandom.Next(), Mode, AdventureClear.DontClear,
            board.IsAdventureGame, Configuration.PermanentRandom.Next(), true );
    }

    /// <summary>
    /// Plays the next level of the set, or goes back to the level set's menu after the last one.
    /// </summary>
    public void PlayNext() {
        GameBoard board = this.CurrentGameBoard;
        if ( board == null ) return;
        if ( board.NextBoardPath != "" ) {
            this.LoadLevelForPlay( board.NextBoardPath, board.IsAdventureGame, GameMode.Normal, AdventureClear.DontClear );
            return;
        }
        this.ClearEntireGame( PlayerResetType.JustBoardData, true, AdventureClear.DontClear, GameMode.Normal, true );
        PuzzleMenu.Instance.ShowUsingLevelSetLastUsedToActuallyStartGame();
    }

    /// <summary>
    /// Starts a lost board over from its level with a new seed, in the same game session.
    /// </summary>
    public void ReviveBoard( GameBoard Board, int RandomSeed, bool ShouldBeSyncedOverNetwork ) {
        if ( ShouldBeSyncedOverNetwork && NetworkHandling.Instance.IsNetworkPlay ) {
            SendToOtherSide( NetworkMessageType.C_ReviveBoard, NetworkMessageType.S_ReviveBoard, Board.BoardIndex + "|" + RandomSeed );
            return;
        }
        int index = this.GameBoards.IndexOf( Board );
        if ( index < 0 ) return;
        GameBoard revived = this.LoadBoardForPlay( Board.BoardIndex, Board.BoardPath, Board.LastPreFinishLoadStateString, RandomSeed,
            Board.IsAdventureGame, Board.GameSessionIndex, false );
        if ( revived == null ) return;
        revived.HasViewedStartingScreen = true;
        revived.HasCheckedIn = Board.HasCheckedIn;
        Board.Destroy();
        this.GameBoards[index] = revived;
        if ( this.CurrentGameBoard == Board ) this.CurrentGameBoard = revived;
        InputHandling.Instance.AssignInputsToBoards();
    }

    /// <summary>
    /// Switches to an adventure's map (State null: no save, as in the editor). A local request in a
    /// network game is first offered to the other player.
    /// </summary>
    public void SetCurrentAdventureAndState( GameAdventure Adventure, SavedAdventureState State, bool IsLocalRequest ) {
        if ( IsLocalRequest && NetworkHandling.Instance.IsNetworkPlay ) {
            // The save slot stays on this machine; the other side plays the adventure without one.
            string message = Compressor.CompressStringBZip( Adventure.AdventureFolder ) + "|" +
                Compressor.CompressStringBZip( Adventure.SaveToStringBuilder().ToString() ) + "||";
            BeforeAdventureConfirm.Instance.Show( Adventure, State, message, true );
            SendToOtherSide( NetworkMessageType.C_RequestPlayAdventure, NetworkMessageType.S_RequestPlayAdventure, message, false );
            return;
        }
        this.ClearEntireGame( PlayerResetType.JustBoardData, true, AdventureClear.Clear, GameMode.Adventure, false );
        this.CurrentAdventure = Adventure;
        this.CurrentAdventureState = State;
        this.ShowMenuRegardlessOfWindowState = false;
        ZenmevelGUIManager.Instance.HideAllWindows();
        BeforeAdventureConfirm.Instance.IsVisible = false;
        this.SetRunStatus( RunStatus.Running, false, false );
    }

    /// <summary>
    /// The other player proposed an adventure: show it with Accept / Reject.
    /// </summary>
    public void RequestPlayAdventure( string Message ) {
        string[] s = Message.Split( '|' );
        GameAdventure adventure = GameAdventure.LoadFromStateString( Compressor.DecompressStringBZip( s[0] ), Compressor.DecompressStringBZip( s[1] ) );
        SavedAdventureState state = s[2].Length == 0 ? null :
            SavedAdventureState.LoadFromStateString( Compressor.DecompressStringBZip( s[3] ), Compressor.DecompressStringBZip( s[2] ) );
        BeforeAdventureConfirm.Instance.Show( adventure, state, Message, false );
    }

    public void ClearAdventureAndState() {
        this.CurrentAdventure = null;
        this.CurrentAdventureState = null;
    }
    #endregion

    #region Board geometry (board-relative sim units)
    /// <summary>
    /// Emits a stream from a point with the given per-cycle movement.
    /// </summary>
    public void AddStream( int LocationCenterXSim, int LocationCenterYSim, Chain Chain, GameBoard Board, BlockColor Color,
        int XChangeSim, int YChangeSim, int OverridingStreamDistanceSim, int RemainingDistanceEnergizedSim, Block EmittingBlock, BoardStream ParentStream ) {
        BoardStream stream = new BoardStream( LocationCenterXSim, LocationCenterYSim, Chain, Board, Color, OverridingStreamDistanceSim,
            RemainingDistanceEnergizedSim, EmittingBlock, ParentStream );
        stream.XChangeSim = XChangeSim;
        stream.YChangeSim = YChangeSim;
        Board.Streams.Add( stream );
    }

    public Block GetBlockAtRowCol( GameBoard Board, int Row, int Column ) {
        if ( Board == null || Row < 0 || Column < 0 || Row >= Board.Height || Column >= Board.Width ) return null;
        return Board.GetPrimaryBlockOnCell( Row, Column );
    }
    public Block GetBlockAtZenmevelPointSim( GameBoard Board, ZenmevelPoint PointSim ) {
        return GetBlockAtZenmevelPointSim( Board, PointSim.X, PointSim.Y );
    }
    public Block GetBlockAtZenmevelPointSim( GameBoard Board, int XSim, int YSim ) {
        if ( Board == null ) return null;
        int size = Configuration.TileDimensionsSim;
        foreach ( Block block in Board.Blocks )
            if ( XSim >= block.XSim && XSim < block.XSim + size && YSim >= block.YSim && YSim < block.YSim + size )
                return block;
        return null;
    }
    public GameBoardTile GetTileAtRowCol( GameBoard Board, int Row, int Column ) {
        if ( Board == null || Row < 0 || Column < 0 || Row >= Board.Height || Column >= Board.Width ) return null;
        return Board.Tiles[Column, Row];
    }
    public GameBoardTile GetTileAtZenmevelPointSim( GameBoard Board, ZenmevelPoint PointSim ) {
        return GetTileAtZenmevelPointSim( Board, PointSim.X, PointSim.Y );
    }
    public GameBoardTile GetTileAtZenmevelPointSim( GameBoard Board, int XSim, int YSim ) {
        ZenmevelPoint colRow = BoardZenmevelPointToRowColUnconstrainedSim( Board, ZenmevelPoint.Create( XSim, YSim ) );
        return GetTileAtRowCol( Board, colRow.Y, colRow.X );
    }
    /// <summary>
    /// X is the column and Y the row, not clamped to the board (negative outside the top/left).
    /// </summary>
    public ZenmevelPoint BoardZenmevelPointToRowColUnconstrainedSim( GameBoard Board, ZenmevelPoint PointSim ) {
        int size = Configuration.TileDimensionsSim;
        return ZenmevelPoint.Create( (int)Math.Floor( (double)PointSim.X / size ), (int)Math.Floor( (double)PointSim.Y / size ) );
    }
    #endregion
}
