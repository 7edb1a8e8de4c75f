/*
 * Holds the complete state of one player's board: its size and tiles, blocks, palette items,
 * difficulty, objectives, statistics and simulation clock. LoadFromLines parses "key:value" lines
 * (bzip-decompressing them first when packed) into a new board, and SaveToStringBuilder writes the
 * same format back, so both must agree on key order. FinishLoad then seeds the two random
 * generators, adds objectives implied by the game styles, fills the starting rows with random
 * blocks and settles them. During play, CheckTimer advances GameCycle, runs queued GameCommands
 * for that cycle and decides win or loss, while CheckForBlockAdd drops new blocks. Game-over and
 * fast-forward changes are sent as GameCommands through NetworkHandling, so they take effect only
 * when those commands execute.
 */
using UnityEngine;
using Lidgren.Network;
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// One instance exists per player board. Most fields are public and are read and written directly
/// by blocks, commands, display code and the AI, so changing a field's meaning affects callers
/// beyond this class.
/// </summary>
public class GameBoard {
    /// <summary>
    /// CheckCurrentCombo closes a combo once more than this many consecutive quiet calls have
    /// passed, so with 20 the combo is recorded on the 21st quiet call.
    /// </summary>
    private static int COMBO_INACTIVITY_THRESHOLD = 20;

    //modifable properties:
    public int Width = 12;
    /// <summary>
    /// Width and Height are grid cells. FinishSizeSet clamps them to 5..12 columns and 7..12 rows,
    /// and every derived size and the Tiles array are built from the clamped values.
    /// </summary>
    public int Height = 12;

    //derived properties:
    public int SimPixelWidth = 0;
    public int SimPixelHeight = 0;
    /// <summary>
    /// Display size uses 47 per cell, one thousandth of the simulation scale.
    /// ConvertRawZenmevelPointToSimZenmevelPoint multiplies by 1000 to go back the other way.
    /// </summary>
    public int BaseDisplayPixelWidth = 0;
    public int BaseDisplayPixelHeight = 0;
    /// <summary>
    /// FinishSizeSet sets these equal to the base display size.
    /// </summary>
    public int EffectiveDisplayPixelWidth = 0;
    public int EffectiveDisplayPixelHeight = 0;

    /// <summary>
    /// Common scale for the frequency tables. Special-state and embedded-item rolls are drawn from
    /// 0..999, and when only special frequencies are given, colours share what remains of 1000.
    /// </summary>
    public const int MAXIMUM_OF_ALL_FREQUENCIES = 1000;
    /// <summary>
    /// Matches the length of ItemsInPalette. Every palette loop and the loader's item cap use this
    /// value.
    /// </summary>
    public const int MAX_ITEM_PALETTE_SIZE = 5;
    /// <summary>
    /// Serves two purposes below. It is how many CheckIfCanBeWon calls a puzzle waits after the
    /// last combo before judging the board, and it is the per-level multiplier for the Solitaire
    /// drop-count objective.
    /// </summary>
    private const int FRAMES_TO_WAIT_AFTER_COMBO_TO_CHECK = 100;

    /// <summary>
    /// Indexed [column, row]. FinishSizeSet allocates it, so it stays null until a size is set.
    /// SaveToStringBuilder and FinishLoad enumerate it, so they need FinishSizeSet to have run
    /// first.
    /// </summary>
    public GameBoardTile[,] Tiles;
    /// <summary>
    /// One entry per column, reset to 5 by FinishSizeSet.
    /// </summary>
    public byte[] ColumnDireLevels;

    /// <summary>
    /// Backing value. Writing it directly bypasses the handicap scaling that the BoardScore setter
    /// applies.
    /// </summary>
    private long boardScore = 0;
    public long BoardScore {
        get { return this.boardScore; }
        set { //using this setter to put all score assignments through the handicap system
            // A zero positive multiplier means no positive handicap, so the new value is stored
            // exactly as given.
            if ( this.HandicapPositiveMultiplier <= Mat.Zero ) {
                this.boardScore = value;
             } else { //if the handicap is positive
                // Only the gain is scaled. Decreases and unchanged values pass straight through
                // below.
                int diff = (int)( value - this.boardScore );
                if ( diff < 1 ) {
                    this.boardScore = value;
                } else {
                    // Example: handicap +50 gives a multiplier of 1.5, so a gain of 300 adds 200.
                    // A gain of 1 divides to 0 and is raised to 1 by the next line.
                    diff = ( diff / this.HandicapPositiveMultiplier ).IntValue;
                    if ( diff < 1 ) diff = 1; // Always give at least some score
                    this.boardScore += diff;
                }
            }
         }
    }

    /// <summary>
    /// -1 means no limit. CheckTimer enforces TimeLimit against GameSecond and MoveLimit against
    /// NumberOfMoves only when the value is positive, and the saver omits non-positive values.
    /// </summary>
    public int TimeLimit = -1;
    public int MoveLimit = -1;
    /// <summary>
    /// In the older generation logic a special block is chosen when Next(0, ChanceForSpecialBlock)
    /// is below 10, so 1000 gives 10 in 1000, or 1 percent. ChanceForEmbeddedItem works the same
    /// way, and the 25 set for ItemSurvival gives 10 in 25, or 40 percent.
    /// </summary>
    public int ChanceForSpecialBlock = 1000;
    public int ChanceForEmbeddedItem = 1000;
    public int NumberOfMoves = 0;
    /// <summary>
    /// Refilled by CheckTimer in the LimitedStreams style whenever it reaches zero.
    /// </summary>
    public int StreamCredits = 0;
    /// <summary>
    /// Grows by one every BlockFallSpeedSkipCount advanced cycles in the SpeedUp style.
    /// CheckForBlockAdd subtracts it from each new block interval, with a floor of 10.
    /// </summary>
    public int BlockFallSpeedIncrease = 0;
    public int BlockFallSpeedSkipCount = 0;
    public int LastGameBoardBlockID = 0;
    public bool SkipObjectivesFromGameStyles = false;

    /// <summary>
    /// EnqueueGameCommand drops any command whose session index differs from this one.
    /// </summary>
    public int GameSessionIndex = 0;

    public int WindSpeedDisp = 0; //these will all be multiplied by FRAME_LENGTH to get sim pixel speeds
    public int WindSpeedSim = 0;
    /// <summary>
    /// Keeps the display speed and the simulation speed in step. Speed 10 gives a WindSpeedSim of
    /// 3330.
    /// </summary>
    public void SetWindSpeedDisp(int Speed) {
        this.WindSpeedDisp = Speed;
        this.WindSpeedSim = Speed * 333; // assume 1 (resolution increase) * 1 (FRAME_LENGTH)
    }
    /// <summary>
    /// CheckTimer counts this down once per advanced cycle. In the Wind style a new random wind is
    /// chosen when it reaches zero.
    /// </summary>
    public int WindDuration = 0;

    /// <summary>
    /// Display strings with no effect on the simulation.
    /// </summary>
    public string DisplayMessageInsteadOfBoard = "";
    public string DisplayMessageAtTopOfBoard = "";

    /// <summary>
    /// Incremented once every 59 advanced cycles, counted in GameSecondCycleCount.
    /// </summary>
    public int GameSecond = 0;
    public int GameSecondCycleCount = 0;
    public int GameCycle = 0; //15 cycles per second
    /// <summary>
    /// CheckTimer raises this by one per advance up to 7. From then on each call syncs instead of
    /// raising GameCycle, until the value is lowered again.
    /// </summary>
    public int GameCyclesSinceSync = 0;
    /// <summary>
    /// Going by the code in CheckTimer, when this is positive each advance uses up one
    /// AuthorizedCycles, and the board stalls while none remain. At zero, no authorization is
    /// needed.
    /// </summary>
    public int MustAuthorizeCycleCount = 0; //must be > 0 to advance
    public int AuthorizedCycles = 0;
    /// <summary>
    /// -1 means no cap. A remote board in network play sets it to 0 if it is negative, so that
    /// board cannot advance until something raises it above GameCycle.
    /// </summary>
    public int MaxAllowedCycle = -1;
    /// <summary>
    /// Set on the local network board's first CheckTimer call. No board advances until every board
    /// in the game has it set.
    /// </summary>
    public bool HasCheckedIn = false;
    /// <summary>
    /// Keyed by game cycle. SyncAtCycle takes out the entry for the current cycle and forwards it
    /// with the cycle-ending message.
    /// </summary>
    public Dictionary<int, string> RemoteCycleStrings = null;

    /// <summary>
    /// Board's screen offset and optional scale, undone when converting mouse points to simulation
    /// coordinates.
    /// </summary>
    public int LocationX = 0;
    public int LocationY = 0;
    public bool UseRenderScale = false;
    public float RenderScale = 1f;

    /// <summary>
    /// Both generators are deterministic for a given seed. Every step that draws from them, and the
    /// order of those draws, must therefore be the same on every machine running the board.
    /// RandomForGeneratingBlocks drives block types, colours and items, while Random drives
    /// directions, white blocks, density gaps, wind and similar rolls.
    /// </summary>
    public MersenneTwister RandomForGeneratingBlocks = null;
    public MersenneTwister Random = null;

    /// <summary>
    /// Queried with Contains throughout. The loader appends without checking, so a style may appear
    /// more than once.
    /// </summary>
    public readonly List<GameStyle> GameStyles = new List<GameStyle>();

    /// <summary>
    /// When false, co-op items rolled in CreateRandomBlockInColumn are cleared again, unless the
    /// relationship is CoOpItemBuddies.
    /// </summary>
    public bool GetsCoOpItems = true;

    /// <summary>
    /// Percent from player settings. The constructor turns a positive value into (100 + p) / 100
    /// and a negative one into |p| / 100. Puzzle boards have all three reset to zero in FinishLoad.
    /// </summary>
    public int HandicapPercent = 0;
    public FInt HandicapPositiveMultiplier = Mat.Zero;
    public FInt HandicapNegativeMultiplier = Mat.Zero;

    /// <summary>
    /// Returns the simulation Y of the water line. With Height 12 (564000) and WaterLevel 3, it is
    /// 564000 - 2 * 47000 = 470000. With no water, 9400000 is returned, which lies below any
    /// board's floor (at most 564000).
    /// </summary>
    public int GetWaterLevel() {
        if ( this.WaterLevel <= 0 ) return 9400000; //I don't want to remove this now, because it could cause desyncs
        return this.SimPixelHeight - ( this.WaterLevel - 1 ) * 47000;
    }

    /// <summary>
    /// Read from the level file. FinishLoad's caller applies it to WaterLevel only for Water-style
    /// boards on a full load.
    /// </summary>
    public int InitialWaterLevel = 0;
    private int waterLevel = 0;
    /// <summary>
    /// Counts rows of water from the bottom. Without the Water style it is forced to 0. Otherwise
    /// it is clamped to 1..Height, so 0 becomes 1 and 20 on a 12-row board becomes 12. GameStyles
    /// and Height must therefore already be final when it is set.
    /// </summary>
    public int WaterLevel {
        get { return this.waterLevel; }
        set {
            if ( !this.GameStyles.Contains( GameStyle.Water ) ) {
                if ( this.waterLevel != 0 )
                    this.waterLevel = 0;
            } else if ( value < 1 )
                this.waterLevel = 1;
            else if ( value > this.Height )
                this.waterLevel = this.Height;
            else
                this.waterLevel = value;
        }
    }

    private int actionDifficulty = 1;
    /// <summary>
    /// Looks up the shared table entry for the level. It then calls CheckForCustomDifficulty, which
    /// may swap in a private copy carrying the CustomDifficulty_ overrides, so those fields must be
    /// set before this setter runs for them to count.
    /// </summary>
    public int ActionDifficulty {
        get { return this.actionDifficulty; }
        set {
            this.actionDifficulty = value;
            // Indexes AllDifficulties directly with the level number.
            this.ActionDifficultyData = global::ActionDifficultyData.AllDifficulties[value];
            this.CheckForCustomDifficulty();
        }
    }

	public ActionDifficultyData ActionDifficultyData = null;
    /// <summary>
    /// -1 means the value from the difficulty table is kept. Any other value overrides the matching
    /// field.
    /// </summary>
    public int CustomDifficulty_StartingFreeRows = -1;
    public int CustomDifficulty_MaxFreeRows = -1;
    public int CustomDifficulty_BlockInterval = -1;
    public int CustomDifficulty_AutoDisappearAfter = -1;

    /// <summary>
    /// When at least one override is set, a new ActionDifficultyData is built for the current level
    /// and only the overridden fields are written onto it, so the shared AllDifficulties entry is
    /// left unchanged. With no overrides the shared entry stays in place.
    /// </summary>
    private void CheckForCustomDifficulty() {
        if ( this.CustomDifficulty_StartingFreeRows != -1 || this.CustomDifficulty_MaxFreeRows != -1 || this.CustomDifficulty_BlockInterval != -1 || this.CustomDifficulty_AutoDisappearAfter != -1 ) {
            this.ActionDifficultyData = new ActionDifficultyData( this.actionDifficulty );
            if ( this.CustomDifficulty_StartingFreeRows != -1 ) this.ActionDifficultyData.StartingFreeRows = this.CustomDifficulty_StartingFreeRows;
            if ( this.CustomDifficulty_MaxFreeRows != -1 ) this.ActionDifficultyData.MaxFreeRows = this.CustomDifficulty_MaxFreeRows;
            if ( this.CustomDifficulty_BlockInterval != -1 ) this.ActionDifficultyData.BlockInterval = this.CustomDifficulty_BlockInterval;
            if ( this.CustomDifficulty_AutoDisappearAfter != -1 ) {
                this.ActionDifficultyData.AutoDisappearAfter = this.CustomDifficulty_AutoDisappearAfter;
                // The warning is kept five units ahead of disappearance, so an override of 30
                // gives a warning at 25.
                this.ActionDifficultyData.AutoDisappearWarning = this.ActionDifficultyData.AutoDisappearAfter - 5;
            }
        }
    }

    public int AIDifficulty = 1;


    /// <summary>
    /// Values missing from PlayerRelationshipData.Dictionary fall back to Normal, so
    /// PlayerRelationshipData is never left out of step with the enum value.
    /// </summary>
    public PlayerRelationship PlayerRelationship {
        get { return this.playerRelationship; }
        set {
            if ( !PlayerRelationshipData.Dictionary.ContainsKey( value ) )
                value = PlayerRelationship.Normal;
            this.playerRelationship = value;
            this.PlayerRelationshipData = PlayerRelationshipData.Dictionary[value];
        }
    }


    private PlayerRelationship playerRelationship = PlayerRelationship.Normal;
    /// <summary>
    /// Its IsVs flag decides versus behaviour in SetGameOver, CheckTimer, AfterGameOver and co-op
    /// item rolls.
    /// </summary>
    public PlayerRelationshipData PlayerRelationshipData = null;
    /// <summary>
    /// Counts commands run by CheckTimer.
    /// </summary>
    public int ExecutedCommandCount = 0;

    private List<GameCommand> QueuedGameCommands = new List<GameCommand>();
    /// <summary>
    /// Returns the live list, not a copy, so callers changing it change this board's queue.
    /// </summary>
    public List<GameCommand> GetQueuedGameCommands() {
        return this.QueuedGameCommands;
    }

    /// <summary>
    /// A negative GameCycleToExecute is an offset from now: at GameCycle 100, -1 becomes 101. Only
    /// the local board, or any board outside network play, may resolve offsets. A remote network
    /// board given one throws. Commands for a cycle already passed also throw. The local network
    /// board forwards each command for playback on the other machines before queuing it here.
    /// </summary>
    public void EnqueueGameCommand( GameCommand Command ) {
        if ( Command.GameSessionIndex != this.GameSessionIndex )
            return;
        bool IsNetworkPlay = NetworkHandling.Instance.IsNetworkPlay;
        bool IsLocal = this.BoardIndex == NetworkHandling.Instance.LocalPlayerNumber;
        if ( Command.GameCycleToExecute < 0 && !IsLocal && IsNetworkPlay) {
            throw new System.Exception( "Desync: EnqueueGameCommand had negative GameCycleToExecute on non-board-host" );
        }
        if ( Command.GameCycleToExecute < 0 ) {
            if ( IsLocal || !IsNetworkPlay ) {
                // Subtracting the negative offset adds it. For example, 100 - (-3) gives 103.
                Command.GameCycleToExecute = this.GameCycle - Command.GameCycleToExecute;
             }
        }
        if ( Command.GameCycleToExecute < this.GameCycle )
            throw new System.Exception( "Error: Tried to add command for cycle " + Command.GameCycleToExecute + " when it is already cycle " + this.GameCycle + " Command Details: " + Command.CreateStateString() );
        if ( IsLocal && IsNetworkPlay ) {
            // At cycle 0, or for a command aimed at cycle 0, the method returns before sending or
            // queuing, so such commands have no effect on the local network board.
            if ( this.GameCycle == 0 || Command.GameCycleToExecute == 0 )
                return;
            NetworkHandling.Instance.SendGameCommandForBoardPlayback( Command );
        }
        this.QueuedGameCommands.Add( Command );
    }

    /// <summary>
    /// blocksToBeRemoved doubles as scratch space in MoveAllBlocksAtLoad. Destroy releases whatever
    /// blocks these lists still hold.
    /// </summary>
    public List<Block> blocksToBeRemoved = new List<Block>();
    public List<Block> blocksToBeAdded = new List<Block>();
    public List<Block> blocksToFireClearBehavior = new List<Block>();

    /// <summary>
    /// Read-only to callers. SetIsFastForwarding is the only place that writes them, and on the
    /// synced path it leaves that to command execution.
    /// </summary>
    private bool isFastForwarding = false;
    public bool IsFastForwarding { get { return this.isFastForwarding; } }
    private bool isUltraFastForwarding = false;
    public bool IsUltraFastForwarding { get { return this.isUltraFastForwarding; } }
    public bool LastSetIsFastForwarding = false;
    public bool LastSetIsUltraFastForwarding = false;

    /// <summary>
    /// Note: this does nothing for the local player other than send a net message, and set this variable when that
    /// message happens to come back down.  This is to prevent weird bugs where it goes into FF and then back out to
    /// NonFF before the server knows that it's gone into FF.
    /// </summary>
    public void SetIsFastForwarding( bool NewFastForwarding, bool NewUltraFastForwarding, string Flag, bool ShouldBeSyncedOverNetwork ) {
        // Records the request at once, even when the real flags change only later, after the
        // command comes back.
        this.LastSetIsFastForwarding = NewFastForwarding;
        this.LastSetIsUltraFastForwarding = NewUltraFastForwarding;
        if ( ShouldBeSyncedOverNetwork ) {
            // A relative cycle of -1 targets the next cycle once the board host resolves it in
            // EnqueueGameCommand.
            GameCommand command = GameCommand.Create( GameCommandType.SetFastForwards, -1, this.BoardIndex, this.GameSessionIndex );
            command.FillBool( NewFastForwarding, NewUltraFastForwarding );
            NetworkHandling.Instance.SendGameCommandToBoardHost( command );
         } else {
            // Unsynced path, applied immediately.
            this.isFastForwarding = NewFastForwarding;
            this.isUltraFastForwarding = NewUltraFastForwarding;
         }
    }

    /// <summary>
    /// In network play only the board belonging to this machine may send a claim. The claim travels
    /// as a command to the board host rather than ending the game here.
    /// </summary>
    public void ClaimVictoryOrDefeat( bool ClaimingVictory ) {
        if ( NetworkHandling.Instance.IsNetworkPlay && NetworkHandling.Instance.LocalPlayerNumber != this.BoardIndex )
            return; //for now
        GameCommand command = GameCommand.Create( GameCommandType.ClaimVictoryOrDefeat, -1, this.BoardIndex, this.GameSessionIndex );
        command.FillBool( ClaimingVictory );
        NetworkHandling.Instance.SendGameCommandToBoardHost( command );
    }

    private int numberOfDistinctColors = 6;
    /// <summary>
    /// Values outside 1..6 are ignored and the previous count stays. Block colours are drawn from
    /// AllColors[1..count], so 4 limits play to colours 1 to 4.
    /// </summary>
    public int NumberOfDistinctColors {
        get { return this.numberOfDistinctColors; }
        set {
            if ( value < 1 || value > 6 )
                return;
            this.numberOfDistinctColors = value;
        }
    }

    /// <summary>
    /// Compared with NetworkHandling's LocalPlayerNumber to tell the local board from remote ones.
    /// In CoOpSunOrMoon, board 0 takes colour 7 and every other board colour 8.
    /// </summary>
    public byte BoardIndex = 0;

    public bool IsQuickGame = false;
    public bool IsCustomGame = false;

    public bool IsAdventureGame = false;
    public bool IsTutorialLevel = false;

    public bool IsGameOver = false;
    public bool IsVictory = false;
    /// <summary>
    /// AfterGameOver sets this to 59 on victory.
    /// </summary>
    public int VictoryCountRemaining = -1;
    public bool IsHintsMode = false;

    public bool UsesOpposingColors = false;

    /// <summary>
    /// ThemeFolder is written to the level file only when it is not empty.
    /// </summary>
    public bool IsDire = false;
    public string ThemeFolder = "";

    /// <summary>
    /// AddBlock writes to both Blocks and BlocksByID, and magnets also go into Magnets. Blocks is
    /// enumerated by most methods here, so it must not be changed inside those foreach loops.
    /// </summary>
    public List<Block> Blocks = new List<Block>();
    public Dictionary<int,Block> BlocksByID = new Dictionary<int, Block>();
    public List<Block> Magnets = new List<Block>();
    public List<BoardStream> Streams = new List<BoardStream>();
    public List<BoardStreamTrail> StreamTrails = new List<BoardStreamTrail>();
    public List<BoardStreamExplosion> StreamExplosions = new List<BoardStreamExplosion>();
    public List<BoardWinEffect> WinEffects = new List<BoardWinEffect>();
    public List<BoardComboText> ComboTexts = new List<BoardComboText>();
    public List<BoardScoreText> ScoreTexts = new List<BoardScoreText>();
    /// <summary>
    /// Fixed five slots, kept packed at the front by AddUsableItem and RemoveUsableItem.
    /// </summary>
    public UsableItemDefinition[] ItemsInPalette = new UsableItemDefinition[5];
    /// <summary>
    /// The two visible-palette lists are not touched by the code here.
    /// </summary>
    public readonly List<UsableItemDefinition> UsableItemsInVisiblePalette = new List<UsableItemDefinition>();
    public readonly List<ZenmevelRectangle> UseableItemsInVisiblePalleteZenmevelRectangles = new List<ZenmevelRectangle>();

    /// <summary>
    /// UsableItemType.Length means no global mode. CheckTimer counts RemainingGlobalItemModeCycles
    /// down and clears the mode at zero, and while a Fence mode is active CheckForBlockAdd adds
    /// nothing.
    /// </summary>
    public UsableItemType CurrentGlobalItemMode = UsableItemType.Length;
    public int RemainingGlobalItemModeCycles = 0;

    /// <summary>
    /// A non-null AI excludes the board from achievements and is passed to item selection in
    /// FinishLoad.
    /// </summary>
    public BoardAI AI = null;

    public bool HasViewedStartingScreen = false;

    /// <summary>
    /// Filled by FinishLoad with the next level file in the same folder, or left empty.
    /// </summary>
    public string NextBoardPath = "";
    public string BoardPath = "";
    public string FileName = "";
    public string DisplayName = "";
    public string AuthorName = "";
    public string RankedScoreboard = "";
    public string LevelFolderName = "";

    /// <summary>
    /// When all four are null, block generation uses the older chance-based logic.
    /// SpecialBlockTypeFrequencies is indexed by SpecialBlockType value, ColorFrequencies by
    /// AllColors index, EmbeddedItemFrequencies by position in NonCoOpDefinitionList, and
    /// BlockSpecialStateFrequencies by BlockSpecialStateData.Instances.
    /// </summary>
    public int[] SpecialBlockTypeFrequencies = null;
    public int[] ColorFrequencies = null;
    public int[] EmbeddedItemFrequencies = null;
    public int[] BlockSpecialStateFrequencies = null;

    public bool HasTutorialFriendlyLoss = false;
    public string DuringPlayText = "";
    public string AfterWinText = "";
    public string AfterLossText = "";
    public bool CanBePlayedInDemo = false;

    /// <summary>
    /// Mouse-drag state. ClearAfterDrag resets four of these fields together.
    /// </summary>
    public bool IsMouseDraggingBlocks = false;
    public Block LastSwitchedColorChangeBlock = null;
    public BlockColor MouseDraggingColor = null;
    public BlockColor HintColor = null;
    public long LastEmissionGameCycle = 0;
    public Block LastMouseDragBlock = null;
    public List<Block> WorkingDragBlocks = new List<Block>();
    public bool HasRendered = false;

    /// <summary>
    /// Defaults are empty collections. The loader replaces them only with objectives of the
    /// COLLECTION type.
    /// </summary>
    public LevelObjectiveCollection SpecialWinObjective = new LevelObjectiveCollection( true, false );
    public LevelObjectiveCollection SpecialLossObjective = new LevelObjectiveCollection( false, true );
    public int TotalBlocksDropped = 0;
    public int TotalBlocksCleared = 0;

    /// <summary>
    /// SetPlayerBasedSettings is false for partial loads. Handicap then stays zero and
    /// GetsCoOpItems keeps its default of true.
    /// </summary>
    public GameBoard( byte BoardIndex, bool SetPlayerBasedSettings ) {
        this.BoardIndex = BoardIndex;
        this.ActionDifficulty = 1;
        this.AIDifficulty = 1;
        this.PlayerRelationship = PlayerRelationship.Normal;
        // Every colour, special type and special group starts at zero.
        // CountBlockForClearingObjectives reads these three dictionaries with the indexer without
        // checking keys, so the seeding must cover every value it can meet.
        foreach ( BlockColor color in BlockColor.AllColors )
            this.BlockClearCountsByColor[color] = 0;
        for ( SpecialBlockType type = SpecialBlockType.None; type < SpecialBlockType.Length; type++ )
            this.BlockClearCountsBySpecialType[type] = 0;
        for ( SpecialBlockGroup group = SpecialBlockGroup.Glass; group < SpecialBlockGroup.Length; group++ )
            this.BlockClearCountsBySpecialGroup[group] = 0;

        if ( !SetPlayerBasedSettings )
            return;

        bool isNetworkPlay = NetworkHandling.Instance.IsNetworkPlay;
        bool hasNetworkPlayer = Game.Instance.players.Length > this.BoardIndex && this.BoardIndex >= 0;
        bool hasLocalPreferences = Game.Instance.GameSettings != null && Game.Instance.GameSettings.PlayerPreferencesList != null &&
            Game.Instance.GameSettings.PlayerPreferencesList.Count > this.BoardIndex && Game.Instance.GameSettings.PlayerPreferencesList[this.BoardIndex] != null;

        this.HandicapPercent = 0;
        // Network games take settings from the player list and local games from saved preferences.
        // If neither has an entry for this board, the zero handicap set just above stays.
        if ( isNetworkPlay ) {
            if ( hasNetworkPlayer )
                this.HandicapPercent = Game.Instance.players[this.BoardIndex].HandicapPercent;
        } else if ( hasLocalPreferences )
            this.HandicapPercent = Game.Instance.GameSettings.PlayerPreferencesList[this.BoardIndex].HandicapPercent;

        // Example: +50 gives a positive multiplier of 150 / 100 = 1.5. -25 gives a negative
        // multiplier of 0.25 and leaves the positive one at zero.
        if ( this.HandicapPercent == 0 ) {
            this.HandicapPositiveMultiplier = Mat.Zero;
            this.HandicapNegativeMultiplier = Mat.Zero;
        } else if ( this.HandicapPercent < 0 ) {
            int negativePercent = Math.Abs( this.HandicapPercent );
            this.HandicapPositiveMultiplier = Mat.Zero;
            this.HandicapNegativeMultiplier = (FInt)negativePercent / 100;
        } else {
            this.HandicapPositiveMultiplier = ( 100 + (FInt)this.HandicapPercent ) / 100;
            this.HandicapNegativeMultiplier = Mat.Zero;
        }

        if ( isNetworkPlay ) {
            if ( hasNetworkPlayer )
                this.GetsCoOpItems = Game.Instance.players[this.BoardIndex].GetsCoOpItems;
        } else if ( hasLocalPreferences )
            this.GetsCoOpItems = Game.Instance.GameSettings.PlayerPreferencesList[this.BoardIndex].GetsCoOpItems;
    }

    /// <summary>
    /// Full lists every allowed group, while the two start lists hold only those groups allowed at
    /// setup, anywhere or on the bottom row. FinishLoad and CheckForBlockAdd pick between them.
    /// </summary>
    public List<SpecialBlockGroupData> AllowedSpecialBlocksFull = new List<SpecialBlockGroupData>();
    public List<SpecialBlockGroupData> AllowedSpecialBlocksForStart = new List<SpecialBlockGroupData>();
    public List<SpecialBlockGroupData> AllowedSpecialBlocksForStartForBottomRow = new List<SpecialBlockGroupData>();
    public void ClearAllowedSpecialBlocks() {
        this.AllowedSpecialBlocksFull.Clear();
        this.AllowedSpecialBlocksForStart.Clear();
        this.AllowedSpecialBlocksForStartForBottomRow.Clear();
    }
    /// <summary>
    /// Presence in the full list blocks duplicates, so a repeated group is added to none of the
    /// three lists.
    /// </summary>
    public void AddAllowedSpecialBlocks( SpecialBlockGroup Group ) {
        SpecialBlockGroupData data = SpecialBlockGroupData.Dictionary[Group];
        if ( this.AllowedSpecialBlocksFull.Contains( data ) )
            return; //so we don't get duplicates
        this.AllowedSpecialBlocksFull.Add( data );
        if ( data.CanBePlacedAtStart )
            this.AllowedSpecialBlocksForStart.Add( data );
        if ( data.CanBePlacedAtStartOnBottomRow )
            this.AllowedSpecialBlocksForStartForBottomRow.Add( data );
    }
    /// <summary>
    /// Duplicates are kept here. FinishLoad turns these types into AllowedItems.
    /// </summary>
    public List<UsableItemType> AllowedItemTypes = new List<UsableItemType>();
    public void ClearAllowedItemTypes() {
        this.AllowedItemTypes.Clear();
    }
    public void AddAllowedItemType( UsableItemType Item ) {
        this.AllowedItemTypes.Add( Item );
    }
    /// <summary>
    /// Filled once in FinishLoad, and only when SkipObjectivesFromGameStyles is false. The older
    /// generation logic picks embedded items from it at random.
    /// </summary>
    private List<UsableItemDefinition> AllowedItems = new List<UsableItemDefinition>();

    /// <summary>
    /// Resets the four drag fields. The drag block list is left as it is.
    /// </summary>
    public void ClearAfterDrag() {
        this.IsMouseDraggingBlocks = false;
        this.LastMouseDragBlock = null;
        this.MouseDraggingColor = null;
        this.HintColor = null;
    }

    /// <summary>
    /// Returns the one column in which no special block exists. If several columns are free, or
    /// none, the result is -1. For example, width 6 with specials in columns 0, 1, 2, 4 and 5 gives
    /// 3. The value is recomputed on every read by scanning all blocks, and only the first 12
    /// columns are considered.
    /// </summary>
    private int LastNonSpecialColumnResult = -1;
    /// <summary>
    /// Reused on every read so no array is allocated per call.
    /// </summary>
    private bool[] TempFreeColumns = new bool[12];
    public int NonSpecialColumn {
        get {
            for ( int i = 0; i < 12; i++ )
                this.TempFreeColumns[i] = true;
            for ( int i = 0; i < this.Blocks.Count; i++ ) {
                Block block = this.Blocks[i];
                if ( block.Special == SpecialBlockType.None )
                    continue;
                int column = block.Column;
                if ( column >= 0 && column < 12 )
                    this.TempFreeColumns[column] = false;
            }
            this.LastNonSpecialColumnResult = -1;
            for ( int i = 0; i < this.Width && i < 12; i++ ) {
                if ( !this.TempFreeColumns[i] )
                    continue;
                // The first free column is remembered, and a second free column cancels the result
                // to -1 and stops the scan.
                if ( this.LastNonSpecialColumnResult == -1 )
                    this.LastNonSpecialColumnResult = i;
                else {
                    this.LastNonSpecialColumnResult = -1;
                    break;
                }
            }
            return this.LastNonSpecialColumnResult;
        }
    }

    /// <summary>
    /// Removes the board's screen offset and, if render scaling is on, divides by RenderScale with
    /// rounding. It then multiplies by 1000 into simulation units. Raw X 500 with LocationX 100 and
    /// scale 2 gives 400 / 2 = 200, then 200000.
    /// </summary>
    public ZenmevelPoint ConvertRawZenmevelPointToSimZenmevelPoint( ZenmevelPoint RawZenmevelPoint ) {
        RawZenmevelPoint.X = RawZenmevelPoint.X - this.LocationX;
        RawZenmevelPoint.Y = RawZenmevelPoint.Y - this.LocationY;
        if ( this.UseRenderScale ) {
            RawZenmevelPoint.X = Mathf.RoundToInt( RawZenmevelPoint.X / this.RenderScale );
            RawZenmevelPoint.Y = Mathf.RoundToInt( RawZenmevelPoint.Y / this.RenderScale );
        }
        RawZenmevelPoint.X = RawZenmevelPoint.X * 1000;
        RawZenmevelPoint.Y = RawZenmevelPoint.Y * 1000;
        return RawZenmevelPoint;
    }

    /// <summary>
    /// Makes a copy by serialising and parsing the result again. Only what SaveToStringBuilder
    /// writes carries over, while score, cycle and runtime lists start fresh. Because it parses as
    /// a full load, it can return null in trial mode when ContainsNonTrialContent is true.
    /// </summary>
    public GameBoard Copy() {
        StringBuilder SB = this.SaveToStringBuilder();
        // AppendLine emits Environment.NewLine, so "\r\n" turns into "\n\n" and then into "\n",
        // giving one entry per line when split.
        SB = SB.Replace( "\r", "\n" );
        SB = SB.Replace( "\n\n", "\n" );
        string[] lines = SB.ToString().Split( '\n' );
        return GameBoard.LoadFromLines( this.BoardIndex, this.BoardPath, lines, true, false );
    }

    /// <summary>
    /// Releases palette items, effects, AI and blocks.
    /// </summary>
    public void Destroy() {
        for ( int i = 0; i < 5; i++ ) this.ItemsInPalette[i] = null;
        this.Streams.Clear();
        this.StreamTrails.Clear();
        this.StreamExplosions.Clear();
        if ( this.AI != null ) this.AI.Shutdown();

        this.ClearAfterDrag();
        // Always takes index 0, so the loop ends only when Block.Release takes the block out of
        // Blocks.
        while ( this.Blocks.Count > 0 ) {
            Block.Release( this.Blocks[0] );
        }
        for ( int i = 0; i < this.blocksToBeRemoved.Count; i++ )
            Block.Release( this.blocksToBeRemoved[i] );
        this.blocksToBeRemoved.Clear();
        for ( int i = 0; i < this.blocksToBeAdded.Count; i++ )
            Block.Release( this.blocksToBeAdded[i] );
        this.blocksToBeAdded.Clear();
        this.blocksToFireClearBehavior.Clear();
    }

    /// <summary>
    /// Seeds both generators from one value, with the second offset by 100 so the two never produce
    /// the same sequence. Seed 5 gives 5 and 105, and seed 3000000 gives 3000000 and 2999900.
    /// </summary>
    private void InitializeBoardSpecificRandoms( int NextStartingRandomSeed ) {
        int CurrentRandomSeed = NextStartingRandomSeed;
        this.RandomForGeneratingBlocks = new MersenneTwister( CurrentRandomSeed );
        if ( CurrentRandomSeed < 2000000 )
            this.Random = new MersenneTwister( CurrentRandomSeed + 100 ); //so the marble varieties arent in sync
        else
            this.Random = new MersenneTwister( CurrentRandomSeed - 100 ); //so the marble varieties arent in sync
    }

    /// <summary>
    /// Reads the file relative to Configuration.CurrentDirectory. Any exception while reading is
    /// swallowed and yields null.
    /// </summary>
    public static GameBoard Load( byte BoardIndex, string Filename, bool DoFullLoad, bool IsForEdit ) {
        string path = Configuration.CurrentDirectory + Filename;
        string[] lines = null;
        try {
            lines = File.ReadAllLines( path );
        } catch {
        }

        if ( lines == null ) {
            return null;
        }
        return LoadFromLines( BoardIndex, Filename, lines, DoFullLoad, IsForEdit );
    }

    /// <summary>
    /// Applies the same line normalisation as Copy before parsing.
    /// </summary>
    public static GameBoard LoadFromStateString( byte BoardIndex, string BoardPath, string StateString, bool DoFullLoad, bool IsForEdit ) {
        StateString = StateString.Replace( "\r", "\n" );
        StateString = StateString.Replace( "\n\n", "\n" );
        string[] lines = StateString.Split( '\n' );
        return GameBoard.LoadFromLines( BoardIndex, BoardPath, lines, DoFullLoad, IsForEdit );
    }

    /// <summary>
    /// Builds a board from "key:value" lines. Keys are applied in file order and unknown keys are
    /// ignored. With DoFullLoad false it stops after names and translations. With DoFullLoad true
    /// it applies water and custom difficulty and may return null for trial content. FinishLoad is
    /// left to the caller.
    /// </summary>
    public static GameBoard LoadFromLines( byte BoardIndex, string BoardPath, string[] lines, bool DoFullLoad, bool IsForEdit ) {
        // Forward slashes are needed so the folder lookup below can split on '/'.
        if ( BoardPath.IndexOf( "\\" ) >= 0 )
            BoardPath = BoardPath.Replace( "\\", "/" );
        GameBoard Result = new GameBoard( BoardIndex, DoFullLoad );

        int Version = 0;
        // When a saved size exceeds 12, these become the negative shift for later coordinates.
        // Saved width 14 gives WidthMod -2, so saved column 2 loads as column 0. They apply only
        // to lines that come after Size.
        int WidthMod = 0;
        int HeightMod = 0;

        string CompressedData = "";
        // A packed file keeps its whole content in one CompressedData line. Only the first five
        // lines are searched, and when it is found every other line is replaced by the unpacked
        // text.
        for ( int i = 0; i < lines.Length && i < 5; i++ ) {
            if ( lines[i].StartsWith( "CompressedData:" ) ) {
                CompressedData = lines[i].Substring( "CompressedData:".Length );
                break;
            }
        }
        if ( CompressedData != "" ) {
            string uncompressedData = Compressor.DecompressStringBZip( CompressedData );
            uncompressedData = uncompressedData.Replace( '\r', '\n' ).Replace( "\n\n", "\n" );
            lines = uncompressedData.Split( '\n' );
        }

        foreach ( string line in lines ) {
            if ( line.Length == 0 )
                continue;
            // The key is the text before the first colon and the value the text up to the second.
            // Anything after a further colon is not read, and lines without a colon are skipped.
            string[] splitLine = line.Split( ':' );
            if ( splitLine.Length < 2 )
                continue;
            string read = splitLine[0];
            string base64 = splitLine[1];

            switch ( read ) {
                case "Version":
                    Version = Convert.ToInt32( base64 );
                    break;
                // Size must come before WallList and BlockList, because FinishSizeSet allocates
                // Tiles here. Any later Size line reallocates Tiles and discards earlier walls.
                case "Size": {
                        try {
                            string[] split = base64.Split( '|' );
                            Result.Width = Convert.ToInt32( split[0] );
                            Result.Height = Convert.ToInt32( split[1] );
                            if ( Result.Width > 12 ) {
                                WidthMod = 12 - Result.Width;
                                Result.Width = 12;
                            }
                            if ( Result.Height > 12 ) {
                                HeightMod = 12 - Result.Height;
                                Result.Height = 12;
                            }
                            Result.FinishSizeSet();
                        } catch ( Exception e ) {
                            throw e;
                        }
                    }
                    break;
                case "ThemeFolder":
                    Result.ThemeFolder = base64;
                    break;
                // An older way of marking puzzle levels that adds the Puzzle style.
                case "IsPuzzle":
                    Result.GameStyles.Add( GameStyle.Puzzle );
                    break;
                // Comma-separated integer enum values, appended to whatever is already in the
                // list.
                case "GameStyle": {
                        string[] split = base64.Split( ',' );
                        foreach ( string s in split ) {
                            Result.GameStyles.Add( (GameStyle)Convert.ToInt32( s ) );
                        }
                    }
                    break;
                // Format "x,y|x,y". After shifting, negative coordinates are pulled to 0 and
                // anything beyond the board is ignored, and a parse error is rethrown with the
                // shift values attached.
                case "WallList": {
                        int xRead = 0, yRead = 0;
                        try {
                            string[] split = base64.Split( '|' );
                            foreach ( string s in split ) {
                                string[] valSplit = s.Split( ',' );
                                xRead = Convert.ToInt32( valSplit[0] ) + WidthMod;
                                yRead = Convert.ToInt32( valSplit[1] ) + HeightMod;
                                if ( xRead < 0 )
                                    xRead = 0;
                                if ( yRead < 0 )
                                    yRead = 0;
                                if ( Result.Width > xRead && Result.Height > yRead )
                                    Result.Tiles[xRead, yRead].IsWall = true;
                            }
                        } catch ( Exception e ) {
                            throw new Exception( e.ToString() + Environment.NewLine + "widthMod " + WidthMod + ", heightMod " + HeightMod );
                        }
                    }
                    break;
                // Each entry is "x,y,color,direction" with optional special type, direction lock
                // and boarded-up flag as fields 5 to 7. Entries off the left, top or right are
                // skipped. Grid cells become simulation positions at 47000 per cell, and a colour
                // of -1 means no colour.
                case "BlockList": {
                        string[] split = base64.Split( '|' );
                        int xRead = 0, yRead = 0, colorRead = 0;
                        try {
                            foreach ( string s in split ) {
                                string[] valSplit = s.Split( ',' );
                                xRead = Convert.ToInt32( valSplit[0] ) + WidthMod;
                                yRead = Convert.ToInt32( valSplit[1] ) + HeightMod;
                                if ( yRead < 0 || xRead < 0 || xRead >= Result.Width )
                                    continue;
                                colorRead = Convert.ToInt32( valSplit[2] );
                                // Files without a Version line parse as version 0 and have colours
                                // moved up by one. The saver writes Version:3, so saved files skip
                                // this step.
                                if ( Version == 0 )
                                    colorRead++; // I forgot to increment it once, and it didn't matter because the packed version was always one color behind.

                                Block tempBlock = Block.GetNextFree( Result );
                                tempBlock.SetX( xRead * 47000, true );
                                tempBlock.SetY( yRead * 47000, true );
                                tempBlock.SetBlockDesc( SpecialBlockType.None, colorRead < 0 ? null : BlockColor.AllColors[colorRead] );
                                tempBlock.SetDirection( (BlockDirection)Convert.ToInt32( valSplit[3] ), false );
                                if ( valSplit.Length > 4 )
                                    tempBlock.SetBlockDesc( (SpecialBlockType)Convert.ToInt32( valSplit[4] ), tempBlock.BlockColor );
                                if ( valSplit.Length > 5 )
                                    tempBlock.IsDirectionLocked = Configuration.ReadBool( valSplit[5] );
                                if ( valSplit.Length > 6 )
                                    tempBlock.IsBoardedUp = Configuration.ReadBool( valSplit[6] );
                                // Loaded blocks count neither toward score nor toward the drop
                                // objective.
                                Result.AddBlock( tempBlock, false, false );
                            }
                        } catch ( Exception e ) {
                            throw new Exception( e.ToString() + Environment.NewLine + "x:" + xRead + ", y:" + yRead + ", widthMod " + WidthMod + ", heightMod " + HeightMod );
                        }
                    }
                    break;
                case "TimeLimit":
                    Result.TimeLimit = Convert.ToInt32( base64 );
                    break;
                case "SkipObjectivesFromGameStyles":
                    Result.SkipObjectivesFromGameStyles = true;
                    break;
                case "IsQuickGame":
                    Result.IsQuickGame = true;
                    break;
                case "IsCustomGame":
                    Result.IsCustomGame = true;
                    break;
                case "IsAdventureGame":
                    Result.IsAdventureGame = true;
                    break;
                case "ChanceForSpecialBlock":
                    Result.ChanceForSpecialBlock = Convert.ToInt32( base64 );
                    break;
                case "ChanceForEmbeddedItem":
                    Result.ChanceForEmbeddedItem = Convert.ToInt32( base64 );
                    break;
                // Goes through the setter. Custom difficulty lines may come later in the file, so
                // the check is repeated after all lines are read.
                case "ActionDifficulty":
                    Result.ActionDifficulty = Convert.ToInt32( base64 );
                    break;
                case "AIDifficulty":
                    Result.AIDifficulty = Convert.ToInt32( base64 );
                    break;
                case "PlayerRelationship":
                    // Goes through the setter, so an unknown number becomes Normal.
                    Result.PlayerRelationship = (PlayerRelationship)Convert.ToInt32( base64 );
                    break;
                case "MoveLimit":
                    Result.MoveLimit = Convert.ToInt32( base64 );
                    break;
                case "HasTutorialFriendlyLoss":
                    Result.HasTutorialFriendlyLoss = Configuration.ReadBool( base64 );
                    break;
                case "CanBePlayedInDemo":
                    Result.CanBePlayedInDemo = Configuration.ReadBool( base64 );
                    break;
                // The free-text fields are stored bzip-compressed and unpacked here, as the saver
                // packs them.
                case "DuringPlayText":
                    Result.DuringPlayText = Compressor.DecompressStringBZip( base64 );
                    break;
                case "AfterWinText":
                    Result.AfterWinText = Compressor.DecompressStringBZip( base64 );
                    break;
                case "AfterLossText":
                    Result.AfterLossText = Compressor.DecompressStringBZip( base64 );
                    break;
                case "DisplayName":
                    Result.DisplayName = Compressor.DecompressStringBZip( base64 );
                    break;
                case "AuthorName":
                    Result.AuthorName = Compressor.DecompressStringBZip( base64 );
                    break;
                case "RankedScoreboard":
                    Result.RankedScoreboard = Compressor.DecompressStringBZip( base64 );
                    break;
                // Only a COLLECTION objective replaces the default. Any other type is discarded
                // and the default stays.
                case "SpecialWinObjective":
                    LevelObjective win = LevelObjective.DeserializeFromString( base64 );
                    if ( win.ObjectiveType == LevelObjectiveType.COLLECTION )
                        Result.SpecialWinObjective = (LevelObjectiveCollection)win;
                    break;
                case "SpecialLossObjective":
                    LevelObjective loss = LevelObjective.DeserializeFromString( base64 );
                    if ( loss.ObjectiveType == LevelObjectiveType.COLLECTION )
                        Result.SpecialLossObjective = (LevelObjectiveCollection)loss;
                    break;
                case "NumberOfDistinctColors":
                    Result.NumberOfDistinctColors = Convert.ToInt32( base64 );
                    break;
                // Format "type;frequency|...", with each number stored at its enum index in a
                // 50-slot array. An empty piece stops parsing.
                case "SpecialBlockTypeFrequencies":
                    Result.SpecialBlockTypeFrequencies = new int[50];
                    string[] splitSBTF = base64.Split( '|' );
                    foreach ( string s in splitSBTF ) {
                        if ( s == "" ) break;
                        string[] thisFrequency = s.Split( ';' );
                        Result.SpecialBlockTypeFrequencies[Convert.ToInt32( thisFrequency[0] ) ] = Convert.ToInt32( thisFrequency[1] );
                    }
                    break;
                // Nine slots, one per AllColors index, using the same "index;frequency" format.
                case "ColorFrequencies":
                    Result.ColorFrequencies = new int[9];
                    string[] splitCF = base64.Split( '|' );
                    foreach ( string s in splitCF ) {
                        if ( s == "" ) break;
                        string[] thisFrequency = s.Split( ';' );
                        Result.ColorFrequencies[Convert.ToInt32( thisFrequency[0] ) ] = Convert.ToInt32( thisFrequency[1] );
                    }
                    break;
                // Format "x,y;item|...". The item is attached to a block already loaded at that
                // cell, so this line must follow BlockList, and a cell with no block drops its
                // item.
                case "EmbeddedItemList": {
                        string[] split = base64.Split( '|' );
                        int xRead = 0, yRead = 0;
                        foreach ( string s in split ) {
                            if ( s == "" ) break;
                            string[] valSplit = s.Split( ';' );
                            string[] itemSplit = valSplit[0].Split( ',' );
                            xRead = Convert.ToInt32( itemSplit[0] ) + WidthMod;
                            yRead = Convert.ToInt32( itemSplit[1] ) + HeightMod;

                            if ( yRead < 0 || xRead < 0 || xRead >= Result.Width )
                                continue;
                            Block foundBlock = null;
                            foreach ( Block b in Result.Blocks ) {
                                if ( b.Row == yRead && b.Column == xRead ) {
                                    foundBlock = b;
                                    break;
                                }
                            }
                            if ( foundBlock != null ) {
                                foundBlock.EmbeddedItem = UsableItemDefinition.DeserializeFromString( valSplit[1] );
                            }
                        }
                    }
                    break;
                // Sized to the number of known special states. Format and stopping rule match the
                // other frequency lists.
                case "BlockSpecialStateFrequencies":
                    Result.BlockSpecialStateFrequencies = new int[BlockSpecialStateData.Instances.Count];
                    string[] splitBSSF = base64.Split( '|' );
                    foreach ( string s in splitBSSF ) {
                        if ( s == "" ) break;
                        string[] thisFrequency = s.Split( ';' );
                        Result.BlockSpecialStateFrequencies[Convert.ToInt32( thisFrequency[0] )] = Convert.ToInt32( thisFrequency[1] );
                    }
                    break;
                case "InitialWaterLevel":
                    Result.InitialWaterLevel = Convert.ToInt32( base64 );
                    break;
                // Keyed by the item's serialised string, which GetIndexInNonCoOpDefinitionList
                // maps to a slot.
                case "EmbeddedItemFrequencies":
                    Result.EmbeddedItemFrequencies = new int[UsableItemTypeData.NonCoOpDefinitionList.Count];
                    string[] splitEIF = base64.Split( '|' );
                    foreach ( string s in splitEIF ) {
                        if ( s == "" ) break;
                        string[] thisFrequency = s.Split( ';' );
                        int index = UsableItemDefinition.GetIndexInNonCoOpDefinitionList( thisFrequency[0] );
                        Result.EmbeddedItemFrequencies[index] = Convert.ToInt32( thisFrequency[1] );
                    }
                    break;
                // Items beyond MAX_ITEM_PALETTE_SIZE are ignored.
                case "ItemsInPalette":
                    string[] splitP = base64.Split( '|' );
                    for ( int i = 0; i < splitP.Length && i < MAX_ITEM_PALETTE_SIZE; i++ ) {
                        string s = splitP[i];
                        Result.ItemsInPalette[i] = UsableItemDefinition.DeserializeFromString( s );
                    }
                    break;
                case "AllowedItemTypes": {
                        string[] split = base64.Split( ',' );
                        foreach ( string s in split ) {
                            Result.AddAllowedItemType( (UsableItemType)Convert.ToInt32( s ) );
                        }
                    }
                    break;
                // Goes through AddAllowedSpecialBlocks, so duplicates are dropped and the start
                // lists are filled.
                case "AllowedSpecialBlocks": {
                        string[] split = base64.Split( ',' );
                        foreach ( string s in split ) {
                            Result.AddAllowedSpecialBlocks( (SpecialBlockGroup)Convert.ToInt32( s ) );
                        }
                    }
                    break;
                case "CustomDifficulty_StartingFreeRows":
                    Result.CustomDifficulty_StartingFreeRows = Convert.ToInt32( base64 );
                    break;
                case "CustomDifficulty_MaxFreeRows":
                    Result.CustomDifficulty_MaxFreeRows = Convert.ToInt32( base64 );
                    break;
                case "CustomDifficulty_BlockInterval":
                    Result.CustomDifficulty_BlockInterval = Convert.ToInt32( base64 );
                    break;
                case "CustomDifficulty_AutoDisappearAfter":
                    Result.CustomDifficulty_AutoDisappearAfter = Convert.ToInt32( base64 );
                    break;
            }
        }

        // Read all the info first.
        // Now that the frequencies have been read from the board file, convert them to the default number of frequencies.
        if ( Result.SpecialBlockTypeFrequencies != null && Result.ColorFrequencies == null ) {
            // Add the special block frequencies, and split up the remainder of the chance among the colors.
            int specialTotalChance = 0;
            // When only special frequencies were given, colours share what is left of 1000. With
            // specials summing to 100, 900 remains. In normal play colours 1 to 6 get 150 each,
            // while white (0) and colours 7 and 8 get 0.
            for ( int i = 0; i < Result.SpecialBlockTypeFrequencies.Length; i++ ) specialTotalChance += Result.SpecialBlockTypeFrequencies[i];
            int remainingChance = MAXIMUM_OF_ALL_FREQUENCIES - specialTotalChance;
            Result.ColorFrequencies = new int[9];
            // Co-op Sun/Moon: the own colour gets 900 / 7 = 128 and the loop gives colours 1 to 5
            // 150 each, leaving colour 6 at 0. The total need not reach 1000, since generation
            // rolls against the actual sum.
            if ( Result.PlayerRelationship == PlayerRelationship.CoOpSunOrMoon ) {
                //each player gets more of a chance at their own color than at their opponents
                int chanceForPersonalColor = remainingChance / (6 + 1);
                if ( Result.BoardIndex == 0 ) Result.ColorFrequencies[7] = chanceForPersonalColor;
                else Result.ColorFrequencies[8] = chanceForPersonalColor;
                for ( int i = 1; i <= 6-1; i++ ) Result.ColorFrequencies[i] = remainingChance / 6;
            } else if ( Result.GameStyles.Contains( GameStyle.SunAndMoon ) ) {
                // Sun and Moon splits the remainder between colours 7 and 8, for example 450 each.
                Result.ColorFrequencies[7] = remainingChance / 2;
                Result.ColorFrequencies[8] = remainingChance / 2;
            } else {
                for ( int i = 1; i <= 6; i++ ) Result.ColorFrequencies[i] = remainingChance / 6;
            }
        }

        // For "Levels/Pack/My_Level.dat", FileName is "My_Level", LevelFolderName is "Pack", and a
        // missing DisplayName becomes "MyLevel".
        Result.BoardPath = BoardPath;
        if ( Result.BoardPath != "" ) {
            Result.FileName = Path.GetFileNameWithoutExtension( Result.BoardPath );

            string[] pathBits = Result.BoardPath.Split( '/' );
            if ( pathBits.Length > 1 ) // if it is a single level in the level root directory, the folder will be "".
                Result.LevelFolderName = pathBits[pathBits.Length - 2];
        }
        if ( Result.DisplayName == "" )
            Result.DisplayName = Result.FileName.Replace( "_", "" );

        // Check if there are translations
        if ( !IsForEdit ) {
            // Translations are applied only outside the editor, so an editor save writes the
            // untranslated text back. Empty or null results leave the original text.
            string translatedString = Language.GetTranslatedLevelDisplayNameIfAny( Result.LevelFolderName, Result.FileName );
            if ( translatedString != null && translatedString != "" ) Result.DisplayName = translatedString;
            translatedString = Language.GetTranslatedLevelDuringPlayTextIfAny( Result.LevelFolderName, Result.FileName, Result.DuringPlayText );
            if ( translatedString != null && translatedString != "" ) Result.DuringPlayText = translatedString;
            translatedString = Language.GetTranslatedLevelAfterWinTextIfAny( Result.LevelFolderName, Result.FileName, Result.AfterWinText );
            if ( translatedString != null && translatedString != "" ) Result.AfterWinText = translatedString;
            translatedString = Language.GetTranslatedLevelAfterLossTextIfAny( Result.LevelFolderName, Result.FileName, Result.AfterLossText );
            if ( translatedString != null && translatedString != "" ) Result.AfterLossText = translatedString;
        }

        // Partial loads return here. Water level, custom difficulty and the trial check are
        // skipped, and the board has no player-based settings.
        if ( !DoFullLoad )
            return Result;

        // Only acknowledge these after reading the game settings to work around the weird bug.
        if ( Result.GameStyles.Contains( GameStyle.Water ) && Result.InitialWaterLevel != 0 )
            Result.WaterLevel = Result.InitialWaterLevel;
        // Repeated here because the ActionDifficulty line may have been read before the custom
        // overrides.
        Result.CheckForCustomDifficulty();

        // Make sure that it's okay to be played in the demo.
        string DescriptionTopString = Language.Current.GetValue( "ContainsNonTrialContent" ) + Environment.NewLine + Environment.NewLine;
        // In trial mode, restricted content shows a popup whose confirm and cancel both restore
        // the last window, and the load returns null. Callers must handle a null board.
        if ( Game.Instance.IsTrialModeEffective && Result.ContainsNonTrialContent( ref DescriptionTopString ) ) {
            Game.Instance.ShowMenuRegardlessOfWindowState = true;
            ConfirmPopup.Instance.Show( DescriptionTopString, delegate {
                Game.Instance.ShowMenuRegardlessOfWindowState = false;
                ZenmevelGUIManager.Instance.ShowWindow( ZenmevelGUIManager.Instance.LastShownWindow );
            }, delegate {
                Game.Instance.ShowMenuRegardlessOfWindowState = false;
                ZenmevelGUIManager.Instance.ShowWindow( ZenmevelGUIManager.Instance.LastShownWindow );
            } );
            return null;
        }

        return Result;
    }

    /// <summary>This is only called by the Level Editor immediately after loaded, and by the Level Editor's save event</summary>
    public void Save( bool ShowPopup ) {
        string path = Configuration.CurrentDirectory + this.BoardPath;
        StringBuilder sb = this.SaveToStringBuilder();
        if ( File.Exists( path ) )
            File.Delete( path );
        this.LastPreFinishLoadStateString = sb.ToString();
        Configuration.AppendTextToFile( path, this.LastPreFinishLoadStateString );
        if ( ShowPopup )
            GameDisplay.Instance.ShowInternalPopup( "", Language.Current.GetValue( "Board_Saved" ) );
    }

    /// <summary>
    /// Writes the format LoadFromLines reads. Size is written before walls and blocks, and
    /// EmbeddedItemList after BlockList, because the loader depends on that order. Defaults are
    /// left out where the loader would reproduce them.
    /// </summary>
    public StringBuilder SaveToStringBuilder() {
        StringBuilder sb = new StringBuilder();
        // Version 3 keeps the loader from applying the version-0 colour shift.
        sb.AppendLine( "Version:3" );
        sb.AppendLine( "Size:" + this.Width + "|" + this.Height );
        if ( this.ThemeFolder != "" )
            sb.AppendLine( "ThemeFolder:" + this.ThemeFolder );
        if ( this.GameStyles.Count > 0 ) {
            sb.Append( "GameStyle:" );
            for ( int i = 0; i < this.GameStyles.Count; i++ ) {
                if ( i > 0 )
                    sb.Append( "," );
                sb.Append( ( (int)this.GameStyles[i] ).ToString() );
            }
            sb.AppendLine();
        }
        // Non-positive limits are omitted, so they load back as -1.
        if ( this.TimeLimit > 0 )
            sb.AppendLine( "TimeLimit:" + this.TimeLimit );
        if ( this.SkipObjectivesFromGameStyles )
            sb.AppendLine( "SkipObjectivesFromGameStyles:1" );
        if ( this.IsQuickGame )
            sb.AppendLine( "IsQuickGame:1" );
        // The two chance values are saved only for custom games.
        if ( this.IsCustomGame ) {
            sb.AppendLine( "IsCustomGame:1" );
            sb.AppendLine( "ChanceForSpecialBlock:" + this.ChanceForSpecialBlock );
            sb.AppendLine( "ChanceForEmbeddedItem:" + this.ChanceForEmbeddedItem );
        }
        if ( this.IsAdventureGame )
            sb.AppendLine( "IsAdventureGame:1" );
        // Always written, even at default values.
        sb.AppendLine( "ActionDifficulty:" + this.ActionDifficulty );
        sb.AppendLine( "AIDifficulty:" + this.AIDifficulty );
        sb.AppendLine( "PlayerRelationship:" + (int)this.PlayerRelationship );
        if ( this.MoveLimit > 0 )
            sb.AppendLine( "MoveLimit:" + this.MoveLimit );
        if ( this.HasTutorialFriendlyLoss )
            sb.AppendLine( "HasTutorialFriendlyLoss:1" );
        if ( this.DuringPlayText != "" ) {
            sb.Append( "DuringPlayText:" );
            sb.AppendLine( Compressor.CompressStringBZip( this.DuringPlayText ) );
        }
        if ( this.AfterWinText != "" ) {
            sb.Append( "AfterWinText:" );
            sb.AppendLine( Compressor.CompressStringBZip( this.AfterWinText ) );
        }
        if ( this.AfterLossText != "" ) {
            sb.Append( "AfterLossText:" );
            sb.AppendLine( Compressor.CompressStringBZip( this.AfterLossText ) );
        }
        if ( this.DisplayName != "" ) {
            sb.Append( "DisplayName:" );
            sb.AppendLine( Compressor.CompressStringBZip( this.DisplayName ) );
        }
        if ( this.AuthorName != "" ) {
            sb.Append( "AuthorName:" );
            sb.AppendLine( Compressor.CompressStringBZip( this.AuthorName ) );
        }
        // For walls and blocks, empty actually means a header has already been written. Each later
        // entry is then preceded by '|'.
        bool empty = false;
        foreach ( GameBoardTile tile in this.Tiles ) {
            // Skips tiles beyond the current Width or Height. These can differ from the array
            // bounds only if the fields changed after FinishSizeSet.
            if ( tile.Row >= this.Height || tile.Col >= this.Width )
                continue;
            if ( tile.IsWall ) {
                if ( empty )
                    sb.Append( "|" );
                else {
                    sb.Append( "WallList:" );
                }
                empty = true;
                sb.Append( tile.Col + "," + tile.Row );
            }
        }
        if ( empty )
            sb.AppendLine();
        empty = false;
        foreach ( Block b in this.Blocks ) {
            Block block = (Block)b;
            if ( empty )
                sb.Append( "|" );
            else {
                sb.Append( "BlockList:" );
            }
            empty = true;
            // Positions are stored in whole cells, rounded down, so a YSim of 100000 saves as row
            // 2. A missing colour is written as -1.
            sb.Append( block.XSim / 47000 + "," + block.YSim / 47000 + "," + ( block.BlockColor == null ? "-1" : block.BlockColor.ColorIndex.ToString() ) + "," + (int)block.Direction + "," + ( (int)block.Special ) + "," + Configuration.WriteBool( block.IsDirectionLocked ) + "," + Configuration.WriteBool( block.IsBoardedUp ) );
        } if ( empty )
            sb.AppendLine();
        // Here the flag is reversed: true means no EmbeddedItemList header has been written yet.
        empty = true;
        foreach ( Block b in this.Blocks ) {
            Block block = (Block)b;
            if ( block.EmbeddedItem != null ) {
                if ( !empty )
                    sb.Append( "|" );
                else {
                    sb.Append( "EmbeddedItemList:" );
                }
                empty = false;
                // The cell comes first and is then separated from the item by ';', matching the
                // loader's split.
                sb.Append( block.XSim / 47000 + "," + block.YSim / 47000 + ";" + block.EmbeddedItem.SerializeToString() );
            }
        }
        if ( !empty )
            sb.AppendLine();
        // Objectives are written only when present, so an empty collection loads back as the
        // default.
        if ( this.SpecialWinObjective.HasObjectives ) {
            sb.Append( "SpecialWinObjective:" );
            this.SpecialWinObjective.SerializeToStringBuilder( sb );
            sb.AppendLine();
        }
        if ( this.SpecialLossObjective.HasObjectives ) {
            sb.Append( "SpecialLossObjective:" );
            this.SpecialLossObjective.SerializeToStringBuilder( sb );
            sb.AppendLine();
        }
        if ( this.AllowedItemTypes != null && this.AllowedItemTypes.Count > 0 ) {
            sb.Append( "AllowedItemTypes:" );
            for ( int i = 0; i < this.AllowedItemTypes.Count; i++ ) {
                if ( i > 0 )
                    sb.Append( "," );
                sb.Append( ( (int)this.AllowedItemTypes[i] ).ToString() );
            }
            sb.AppendLine();
        }
        if ( this.AllowedSpecialBlocksFull != null && this.AllowedSpecialBlocksFull.Count > 0 ) {
            sb.Append( "AllowedSpecialBlocks:" );
            for ( int i = 0; i < this.AllowedSpecialBlocksFull.Count; i++ ) {
                if ( i > 0 )
                    sb.Append( "," );
                sb.Append( ((int)this.AllowedSpecialBlocksFull[i].Type).ToString() );
            }
            sb.AppendLine();
        }
        // Only a non-default colour count is saved, since the loader's board already starts at 6.
        if ( this.NumberOfDistinctColors != 6 )
            sb.Append( "NumberOfDistinctColors:" ).AppendLine( this.NumberOfDistinctColors.ToString() );
        if ( this.SpecialBlockTypeFrequencies != null ) {
            empty = true;
            // Starts at index 1, leaving out the None slot, and writes every remaining slot
            // including zeros.
            for ( int i = 1; i < this.SpecialBlockTypeFrequencies.Length; i++ ) {
                if ( empty )
                    sb.Append( "SpecialBlockTypeFrequencies:" );
                else
                    sb.Append( "|" );
                empty = false;
                sb.Append( i.ToString() ).Append( ";" ).Append( this.SpecialBlockTypeFrequencies[i].ToString() );
            }
            if ( !empty )
                sb.AppendLine();
        }
        if ( this.ColorFrequencies != null ) {
            empty = true;
            // All nine colour slots are written, including white at index 0.
            for ( int i = 0; i < this.ColorFrequencies.Length; i++ ) {
                if ( empty )
                    sb.Append( "ColorFrequencies:" );
                else
                    sb.Append( "|" );
                empty = false;
                sb.Append( i.ToString() ).Append( ";" ).Append( this.ColorFrequencies[i].ToString() );
            }
            if ( !empty )
                sb.AppendLine();
        }
        if ( this.BlockSpecialStateFrequencies != null ) {
            empty = true;
            for ( int i = 0; i < this.BlockSpecialStateFrequencies.Length; i++ ) {
                if ( empty )
                    sb.Append( "BlockSpecialStateFrequencies:" );
                else
                    sb.Append( "|" );
                empty = false;
                sb.Append( i.ToString() ).Append( ";" ).Append( this.BlockSpecialStateFrequencies[i].ToString() );
            }
            if ( !empty )
                sb.AppendLine();
        }
        // Only non-zero item frequencies are saved, each keyed by the item's serialised string,
        // which the loader maps back to a slot.
        if ( this.EmbeddedItemFrequencies != null ) {
            empty = true;
            for ( int i = 0; i < this.EmbeddedItemFrequencies.Length; i++ ) {
                if ( this.EmbeddedItemFrequencies[i] != 0 ) {
                    UsableItemDefinition item = UsableItemTypeData.NonCoOpDefinitionList[i];
                    if ( empty )
                        sb.Append( "EmbeddedItemFrequencies:" );
                    else
                        sb.Append( "|" );
                    empty = false;
                    sb.Append( item.SerializeToString() );
                    sb.Append( ";" );
                    sb.Append( this.EmbeddedItemFrequencies[i] );
                }
            }
            if ( !empty )
                sb.AppendLine();
        }
        // Saved only together with the Water style, matching the condition used when loading.
        if ( this.GameStyles.Contains( GameStyle.Water ) && this.InitialWaterLevel != 0 )
            sb.Append( "InitialWaterLevel:" ).AppendLine( this.InitialWaterLevel.ToString() );
        empty = true;
        for ( int i = 0; i < this.ItemsInPalette.Length; i++ ) {
            if ( this.ItemsInPalette[i] != null ) {
                if ( empty )
                    sb.Append( "ItemsInPalette:" );
                else {
                    sb.Append( "|" );
                }
                empty = false;
                sb.Append( this.ItemsInPalette[i].SerializeToString() );
            }
        }
        if ( !empty )
            sb.AppendLine();
        if ( this.CustomDifficulty_StartingFreeRows != -1 )
            sb.Append( "CustomDifficulty_StartingFreeRows:" ).AppendLine( this.CustomDifficulty_StartingFreeRows.ToString() );
        if ( this.CustomDifficulty_MaxFreeRows != -1 )
            sb.Append( "CustomDifficulty_MaxFreeRows:" ).AppendLine( this.CustomDifficulty_MaxFreeRows.ToString() );
        if ( this.CustomDifficulty_BlockInterval != -1 )
            sb.Append( "CustomDifficulty_BlockInterval:" ).AppendLine( this.CustomDifficulty_BlockInterval.ToString() );
        if ( this.CustomDifficulty_AutoDisappearAfter != -1 )
            sb.Append( "CustomDifficulty_AutoDisappearAfter:" ).AppendLine( this.CustomDifficulty_AutoDisappearAfter.ToString() );
        // A ranked scoreboard or demo flag causes the whole text to be packed into a single
        // CompressedData line. The loader finds that as the first line and unpacks it before
        // parsing.
        bool canCompress = false;
        if ( this.RankedScoreboard != "" ) {
            sb.Append( "RankedScoreboard:" ).AppendLine( Compressor.CompressStringBZip( this.RankedScoreboard ) );
            canCompress = true;
        }
        if ( this.CanBePlayedInDemo ) {
            sb.AppendLine( "CanBePlayedInDemo:1" );
            canCompress = true;
        }
        if ( canCompress ) {
            string compressed = Compressor.CompressStringBZip( sb.ToString() );
            sb = new StringBuilder();
            sb.AppendLine( "CompressedData:" + compressed );
        }
        return sb;
    }

    /// <summary>
    /// Clamps the size, derives simulation and display sizes, and rebuilds Tiles and
    /// ColumnDireLevels. Width 3 becomes 5. Height 12 gives SimPixelHeight 564000 and a display
    /// height of 564.
    /// </summary>
    public void FinishSizeSet() {
        if ( this.Width < 5 )
            this.Width = 5;
        if ( this.Width > 12 )
            this.Width = 12;
        if ( this.Height < 7 )
            this.Height = 7;
        if ( this.Height > 12 )
            this.Height = 12;

        this.SimPixelWidth = 47000 * this.Width;
        this.SimPixelHeight = 47000 * this.Height;
        this.BaseDisplayPixelWidth = (int)(47 * this.Width);
        this.BaseDisplayPixelHeight = (int)(47 * this.Height) ;

        this.EffectiveDisplayPixelWidth = this.BaseDisplayPixelWidth;
        this.EffectiveDisplayPixelHeight = this.BaseDisplayPixelHeight;

        // A new array, so walls set before this call are lost.
        this.Tiles = new GameBoardTile[this.Width, this.Height];
        this.ColumnDireLevels = new byte[this.Width];
        for ( int x = 0; x < this.Width; x++ ) {
            for ( int y = 0; y < this.Height; y++ ) {
                Tiles[x, y] = new GameBoardTile( this, x, y );
            }
            this.ColumnDireLevels[x] = 5; //this seems to be the max for a 12 row board at least; may need adjusting if any other screen size configs are changed
        }
    }

    /// <summary>
    /// Guards FinishLoad so that a second call does nothing.
    /// </summary>
    private bool hasFinishedLoad = false;
    public string LastPreFinishLoadStateString = "";
    /// <summary>
    /// Turns a parsed level into a playable board. It fixes up styles from the relationship, adds
    /// style objectives and display strings, replaces RandomBlock placeholders, fills the starting
    /// rows and settles the blocks. It also finds the next level and finally re-seeds both
    /// generators.
    /// </summary>
    public void FinishLoad( int NextStartingRandomSeed ) {
        if ( this.hasFinishedLoad ) return;
        this.hasFinishedLoad = true;
        // Taken before any of the changes below, so it reflects the level as loaded.
        this.LastPreFinishLoadStateString = this.SaveToStringBuilder().ToString();
        // First seeding. Placeholder replacement and the row fill below draw from these
        // generators.
        this.InitializeBoardSpecificRandoms( NextStartingRandomSeed );
        // Tutorial status comes from the folder names in BoardPath.
        this.IsTutorialLevel = this.BoardPath.Contains( "_Advanced Tutorials" ) || this.BoardPath.Contains( "_Basic Tutorials" ) || this.BoardPath.Contains( "_Special Block Tutorials" );
        // VSEndurance always speeds up and has no time limit. VSRace only drops the time limit.
        switch ( this.PlayerRelationship ) {
            case PlayerRelationship.VSEndurance:
                if ( !this.GameStyles.Contains( GameStyle.SpeedUp ) )
                    this.GameStyles.Add( GameStyle.SpeedUp );
                this.TimeLimit = -1;
                break;
            case PlayerRelationship.VSRace:
                this.TimeLimit = -1;
                break;
        }
        // ItemSurvival sets a 10-in-25 (40 percent) embedded-item chance and makes sure the beans
        // item is in the palette.
        if ( this.GameStyles.Contains( GameStyle.ItemSurvival ) ) {
            this.ChanceForEmbeddedItem = 25;
            if ( !this.UsableItemIsAvailable( UsableItemTypeData.BasicTargetedDictionary[UsableItemType.CanOBeans] ) )
                this.AddUsableItem( UsableItemTypeData.BasicTargetedDictionary[UsableItemType.CanOBeans] );
        }
        // Easier levels start with more apples. Level 1 gets the golden apple and four apples,
        // five items in all, while level 4 gets three apples and level 10 none. AddUsableItem
        // drops anything beyond the five palette slots.
        if ( this.GameStyles.Contains( GameStyle.Eater ) ) {
            if ( !( this.ActionDifficulty > 1 ) ) this.AddUsableItem( UsableItemTypeData.SpecialBlockDictionary[SpecialBlockType.AppleGolden] );
            if ( !( this.ActionDifficulty > 3 ) ) this.AddUsableItem( UsableItemTypeData.SpecialBlockDictionary[SpecialBlockType.Apple] );
            if ( !( this.ActionDifficulty > 5 ) ) this.AddUsableItem( UsableItemTypeData.SpecialBlockDictionary[SpecialBlockType.Apple] );
            if ( !( this.ActionDifficulty > 7 ) ) this.AddUsableItem( UsableItemTypeData.SpecialBlockDictionary[SpecialBlockType.Apple] );
            if ( !( this.ActionDifficulty > 9 ) ) this.AddUsableItem( UsableItemTypeData.SpecialBlockDictionary[SpecialBlockType.Apple] );
        }

        if ( !this.SkipObjectivesFromGameStyles ) {
            // Skipped along with the style objectives, so AllowedItems stays empty when
            // SkipObjectivesFromGameStyles is set.
            this.AllowedItems.AddRange( UsableItemTypeData.GetAllowedDefinitionsForAllowedTypes( this.AllowedItemTypes, this.GameStyles.Contains( GameStyle.ItemSurvival ), this.AI != null ) );
            if ( this.GameStyles.Contains( GameStyle.Solitaire ) ) {
                bool hasDropCount = false;
                foreach ( LevelObjective objective in this.SpecialWinObjective.GetObjectives() ) {
                    if ( objective.ObjectiveType == LevelObjectiveType.X_BLOCKS_DROPPED ) {
                        hasDropCount = true;
                        break;
                    }
                }
                if ( !hasDropCount ) {
                    // A drop-count win objective is added unless one exists. Level 3 needs (3 + 1)
                    // * 100 = 400 blocks.
                    this.SpecialWinObjective.AddObjective( new BlockDropCountObjective( ( this.ActionDifficulty + 1 ) * FRAMES_TO_WAIT_AFTER_COMBO_TO_CHECK ) );
                }
            }
            if ( this.GameStyles.Contains( GameStyle.Eater ) ) {
                bool hasClearAllGoldObjective = false;
                foreach ( LevelObjective objective in this.SpecialLossObjective.GetObjectives() ) {
                    if ( objective.ObjectiveType == LevelObjectiveType.ALL_BLOCKS_OF_SPECIAL_TYPE_CLEARED ) {
                        ClearAllBlocksOfSpecialTypeObjective clearObjective = (ClearAllBlocksOfSpecialTypeObjective)objective;
                        // Looks for an existing objective with the same settings as the one added
                        // below, so loading twice never adds a duplicate.
                        if ( clearObjective.SpecialType == SpecialBlockType.AppleGolden && clearObjective.RequiredNumberRemaining == 1 && clearObjective.AllowLessThan && !clearObjective.AllowEqualTo && !clearObjective.AllowGreaterThan ) {
                            hasClearAllGoldObjective = true;
                            break;
                        }
                    }
                }
                if ( !hasClearAllGoldObjective ) {
                    // Loss once fewer than one golden apple remains.
                    this.SpecialLossObjective.AddObjective( new ClearAllBlocksOfSpecialTypeObjective( SpecialBlockType.AppleGolden, 1, true, false, false ) );
                }
            }
        }
        // These strings only describe conditions. The checks themselves are made elsewhere, for
        // example in CheckTimer.
        if ( !this.GameStyles.Contains( GameStyle.Zen ) && !this.GameStyles.Contains( GameStyle.LightUp ) && !this.GameStyles.Contains( GameStyle.Puzzle ) )
            this.SpecialLossObjective.extraDisplayStrings.Add( Language.Current.GetValue( "OBJ_BLOCK_LANDS_ABOVE" ) );
        if ( this.GameStyles.Contains( GameStyle.ItemSurvival ) )
            this.SpecialLossObjective.extraDisplayStrings.Add( Language.Current.GetValue( "OBJ_NO_MORE_ITEMS" ) );
        if ( this.MoveLimit > 0 )
            this.SpecialLossObjective.extraDisplayStrings.Add( Language.Current.GetValue( "OBJ_MOVE_LIMIT" ) + this.MoveLimit );
        if ( this.GameStyles.Contains( GameStyle.LimitedStreams ) )
            this.SpecialLossObjective.extraDisplayStrings.Add( Language.Current.GetValue( "OBJ_NO_MORE_STREAM_CREDITS" ) );
        switch ( this.PlayerRelationship ) {
            case PlayerRelationship.VSGarbage:
            case PlayerRelationship.VSFreeform:
            case PlayerRelationship.VSEndurance:
                this.SpecialWinObjective.extraDisplayStrings.Add( Language.Current.GetValue( "OBJ_VERSUS_GENERAL" ) );
                break;
            case PlayerRelationship.VSRace:
                this.SpecialWinObjective.extraDisplayStrings.Add( Language.Current.GetValue( "OBJ_VERSUS_RACE" ) + ( this.ActionDifficultyData == null ? "" : this.ActionDifficultyData.VSRace_ScoreTarget.ToString( "#,##0" ) ) );
                break;
        }
        if ( this.GameStyles.Contains( GameStyle.Puzzle ) && !this.SpecialWinObjective.HasObjectives )
            this.SpecialWinObjective.extraDisplayStrings.Add( Language.Current.GetValue( "OBJ_CLEAR_PUZZLE" ) );
        // A timer shows as a loss condition when a win objective exists or the board is a puzzle,
        // and otherwise as the win condition. CheckTimer likewise ends with winFulfilled, which is
        // true when there are no win objectives.
        if ( this.TimeLimit > 0 ) {
            if ( this.SpecialWinObjective.HasObjectives || this.GameStyles.Contains( GameStyle.Puzzle ) )
                this.SpecialLossObjective.extraDisplayStrings.Add( Language.Current.GetValue( "OBJ_TIMER_EXPIRED" ) );
            else
                this.SpecialWinObjective.extraDisplayStrings.Add( Language.Current.GetValue( "OBJ_TIMER_EXPIRED" ) );
        }
        // Puzzle has no handicap
        if ( this.GameStyles.Contains( GameStyle.Puzzle ) ) {
            this.HandicapPositiveMultiplier = Mat.Zero;
            this.HandicapNegativeMultiplier = Mat.Zero;
            this.HandicapPercent = 0;
        }

        // Example on a 12-row board: if the lowest block top is at 611000, moveAmount is 611000 -
        // 564000 + 47000 = 94000, so every block moves up two rows. If it is at 517000, the result
        // is 0 and nothing moves.
        int moveAmount = 0;
        int highestY = 0;
        // This moves all blocks up off the screen to vertically center them if there is extra space at the bottom.
        // For whatever reason some levels save without being centered (usually weirdly shaped ones).
        foreach ( Block b in this.Blocks ) {
            Block block = (Block)b;
            if ( block.YSim > highestY )
                highestY = block.YSim;

            // This also is hacky.
            // Because the blocks are set to drop on the first frame, the stream targets are always placed on bogus blocks.
            // e.g. a block which will eventually fall on the board from its original position in the level editor, or from
            // above the island.  If the original position is blocked by a block falling into it, then the stream can't hit
            // anything.  This is resolved by setting an internal flag that says we don't want any normal behavior on the
            // board-finish block, and to just place it exactly where we want to.  It's only used once, so it shouldn't be
            // an issue regardless.
            block.SkipsFormation = true;
        }
        moveAmount = highestY - this.SimPixelHeight + 47000;
        if ( moveAmount > 0 ) {
            foreach ( Block b in this.Blocks ) {
                Block block = (Block)b;
                block.SetY( block.YSim - moveAmount, true );
            }
        }

        //give them adjacency
        foreach ( GameBoardTile t in this.Tiles ) {
            // Adjacency depends on walls and block positions, so it is recalculated after the
            // shift.
            t.RecalculateAdjacencies();
        }

        // Outside the editor, RandomBlock placeholders are replaced by generated blocks. They are
        // collected first because the replacement removes blocks, and a List cannot be changed
        // while foreach enumerates it.
        if ( Game.Instance.GameMode != GameMode.LevelEditor ) {
            List<Block> blocksToBeRemoved = new List<Block>();
            foreach ( Block b in this.Blocks ) {
                Block block = (Block)b;
                if ( block.Special == SpecialBlockType.RandomBlock ) {
                    blocksToBeRemoved.Add( block );
                }
            }
            foreach ( Block b in blocksToBeRemoved ) {
                Block block = (Block)b;
                int column = block.Column;
                int row = block.Row;
                bool isBottomRow = block.Row == this.Height - 1;
                bool isUnderWater = this.GameStyles.Contains( GameStyle.Water ) && row >= this.Height - this.WaterLevel;
                // Initial-creation filters apply, and the bottom row uses its own allowed list.
                Block newBlock = this.CreateRandomBlockInColumn( column, null, true, isBottomRow, isUnderWater, isBottomRow ? this.AllowedSpecialBlocksForStartForBottomRow : this.AllowedSpecialBlocksForStart );
                if ( newBlock != null ) {
                    GameBoardTile claimedTile = block.ClaimedTile;
                    // When the placeholder's tile is claimed, the claiming block is removed and
                    // the new block takes over the claim. Otherwise only the placeholder is
                    // removed.
                    if ( claimedTile != null && claimedTile.ClaimedBlock != null ) {
                        claimedTile.ClaimedBlock.Remove( true );
                        newBlock.ClaimedTile = claimedTile;
                        claimedTile.ClaimedBlock = newBlock;
                    } else {
                        block.Remove( true );
                    }
                    // The generator places blocks above the column's stack, so they are snapped to
                    // the placeholder's row unless they were placed at or below the floor.
                    if ( newBlock.YSim < this.SimPixelHeight )
                        newBlock.SetY( row * 47000, true );
                    if ( this.GameStyles.Contains( GameStyle.Eater ) && row == this.Height - 1 )
                        newBlock.SetBlockDesc( SpecialBlockType.AppleGolden, null );
                    // A new block at exactly the same simulation position as an existing one is
                    // discarded instead of added.
                    bool overlap = false;
                    foreach ( Block c in this.Blocks ) {
                        Block checkBlock = (Block)c;
                        if ( checkBlock.XSim == newBlock.XSim && checkBlock.YSim == newBlock.YSim ) {
                            overlap = true;
                            break;
                        }
                    }
                    if ( overlap )
                        newBlock.Remove( true );
                    else
                        this.AddBlock( newBlock, false, false );
                }
            }

            //give them adjacency
            foreach ( GameBoardTile t in this.Tiles ) {
                t.RecalculateAdjacencies();
            }
        }

        // Fills every free cell from row StartingFreeRows down to the bottom, so with Height 12
        // and 5 free rows, rows 5 to 11 are filled. Zen and LightUp fill every row without gaps.
        // Puzzles and the editor skip the fill.
        if ( !this.GameStyles.Contains( GameStyle.Puzzle ) && Game.Instance.GameMode != GameMode.LevelEditor ) {
            int Minimum = this.ActionDifficultyData.StartingFreeRows;
            bool DoBlockDensity = true;
            if ( this.GameStyles.Contains( GameStyle.Zen ) || this.GameStyles.Contains( GameStyle.LightUp ) ) {
                Minimum = 0;
                DoBlockDensity = false;
            }

            // Smallest row index among existing blocks. Random gaps are only left above it.
            int topMostRow = this.Height - 1;
            foreach ( Block b in this.Blocks ) {
                Block block = (Block)b;
                if ( block.Row < topMostRow )
                    topMostRow = block.Row;
            }

            bool overlap = false;
            for ( int active = Minimum; active < this.Height; active++ ) {
                if ( active < 0 )
                    continue;
                bool isBottomRow = active == this.Height - 1;
                bool isUnderWater = this.GameStyles.Contains( GameStyle.Water ) && active >= this.Height - this.WaterLevel;
                for ( int x = 0; x < this.Width; x++ ) {
                    if ( this.Tiles[x, active].IsWall || this.Tiles[x, active].ClaimedBlock != null )
                        continue;
                    // 10 in 80 (12.5 percent) of cells above the existing blocks are left empty.
                    // This draw comes from Random, which is re-seeded at the end of FinishLoad.
                    if ( DoBlockDensity && active < topMostRow && this.Random.Next( 0, 80 ) < 10 ) {
                        continue;
                    }
                    Block BlockToAdd = this.CreateRandomBlockInColumn( x, 
                        null, 
                        true, 
                        isBottomRow, 
                        isUnderWater, 
                        isBottomRow ? this.AllowedSpecialBlocksForStartForBottomRow : this.AllowedSpecialBlocksForStart
                    );
                    if ( BlockToAdd != null ) {
                        if ( BlockToAdd.YSim < this.SimPixelHeight )
                            BlockToAdd.SetY( active * 47000, true );
                        if ( this.GameStyles.Contains( GameStyle.Eater ) && active == this.Height - 1 )
                            BlockToAdd.SetBlockDesc( SpecialBlockType.AppleGolden, null );
                        overlap = false;
                        foreach ( Block c in this.Blocks ) {
                            Block checkBlock = (Block)c;
                            if ( checkBlock.XSim == BlockToAdd.XSim && checkBlock.YSim == BlockToAdd.YSim ) {
                                overlap = true;
                                break;
                            }
                        }
                        if ( overlap )
                            BlockToAdd.Remove( true );
                        else
                            this.AddBlock( BlockToAdd, false, false );
                    }
                }
            }
        }

        // Lets blocks fall and settle before the first frame.
        if ( !( Game.Instance.GameMode == GameMode.LevelEditor ) )
            MoveAllBlocksAtLoad();

        this.IsHintsMode = Game.Instance.GameSettings.DefaultToHintsMode;

        // Picks the first .dat file after this one in natural sort order, skipping candidates
        // whose relative path begins with "_". This happens only outside an adventure and when the
        // board has a path.
        if ( Game.Instance.CurrentAdventure == null && this.BoardPath != "" ) { //find the next file, but dont show it if its in a folder that begins with an underscore
            string MyPath = Configuration.CurrentDirectory + this.BoardPath;
            string dir = Path.GetDirectoryName( MyPath );
            string[] files = Directory.GetFiles( dir, "*.dat" );
            Array.Sort( files, new AlphanumComparator() );
            bool found = false;
            foreach ( string file in files ) {
                if ( found ) {
                    this.NextBoardPath = file.Replace( Configuration.CurrentDirectory, "" ).Replace( "\\", "/" );
                    if ( !this.NextBoardPath.StartsWith( "_" ) )
                        break;
                    this.NextBoardPath = "";
                } else if ( file.Replace( "\\", "/" ) == MyPath )
                    found = true;
            }
        }

        // EmptyBlock and RandomBlock markers never remain in play. Each removal steps the index
        // back so that, as Remove shortens Blocks, the block moved into slot i is still checked.
        if ( !( Game.Instance.GameMode == GameMode.LevelEditor ) ) {
            for ( int i = 0; i < this.Blocks.Count; i++ ) {
                Block block = this.Blocks[i];
                if ( block.Special == SpecialBlockType.EmptyBlock || block.Special == SpecialBlockType.RandomBlock ) {
                    block.Remove( true );
                    i--;
                }
            }
        }

        // Re-seeding puts both generators back to their starting state, so play begins the same
        // way however many numbers the setup used.
        this.InitializeBoardSpecificRandoms( NextStartingRandomSeed );
    }

    /// <summary>
    /// Runs 200 movement steps so loaded and generated blocks reach rest. Blocks whose
    /// DyingCountRemaining reaches 0 are removed after each step, and in puzzles Bubble, Eater and
    /// PitMonster blocks are left where the level placed them.
    /// </summary>
    private void MoveAllBlocksAtLoad() {
        for ( int i = 0; i < 200; i++ ) {
            this.blocksToBeRemoved.Clear();
            foreach ( Block b in this.Blocks ) {
                Block block = (Block)b;
                if ( this.GameStyles.Contains( GameStyle.Puzzle ) ) {
                    switch ( block.Special ) {
                        //special handling for puzzle
                        case SpecialBlockType.Bubble:
                        case SpecialBlockType.Eater:
                        case SpecialBlockType.PitMonster:
                            break;
                        default:
                            block.Move( false, true );
                            break;
                    }
                 } else block.Move( false, true );
                if ( block.DyingCountRemaining == 0 )
                    this.blocksToBeRemoved.Add( block );
            }
            foreach ( Block b in this.blocksToBeRemoved ) {
                Block block = (Block)b;
                block.Remove( true );
            }
            this.blocksToBeRemoved.Clear();
        }
    }

    /// <summary>
    /// Makes one block for a column without adding it to the board, and returns null when nothing
    /// is chosen. If any frequency table exists, a weighted roll picks the colour or special and
    /// the Color argument is ignored. Otherwise the older chance chain is used. Either way, the
    /// block is then placed on top of the column's stack, or for bubbles and fish in water below
    /// its lowest block.
    /// </summary>
    public Block CreateRandomBlockInColumn( int Column, BlockColor Color, bool IsForInitialCreation, bool IsForInitialBottomRow, bool IsForInitialUnderWater, List<SpecialBlockGroupData> AllowedSpecialBlocks ) {
        SpecialBlockGroupData Special = null;
        SpecialBlockType SpecialType = SpecialBlockType.None;
        bool CreateNormal = true;
        Block NewBlock = null;

        UsableItemDefinition EmbeddedItem = null;

        if ( this.SpecialBlockTypeFrequencies != null || this.ColorFrequencies != null ) {
            // New logic for making blocks based off of frequency arrays.
            BlockColor color = null;
            // Compares against the NonSpecialColumn property, which rescans all blocks on each
            // read.
            bool isNonSpecialColumn = ( Column == this.NonSpecialColumn );
            int totalColorFrequency = 0;
            int totalBlockTypeFrequency = 0;

            if ( this.ColorFrequencies != null ) {
                for ( int i = 0; i < this.ColorFrequencies.Length; i++ )
                    totalColorFrequency += this.ColorFrequencies[i];
            }

            if ( this.SpecialBlockTypeFrequencies != null ) {
                // Only specials that pass the filters add weight. The lookup loop below uses the
                // same filters, so the roll and the walk agree on which specials count.
                for ( int b = 1; b < this.SpecialBlockTypeFrequencies.Length; b++ ) {
                    SpecialBlockGroupData group = SpecialBlockGroupData.GetGroupDataForType( (SpecialBlockType)b );
                    if ( IsForInitialCreation ) {
                        if ( !group.CanBePlacedAtStart )
                            continue;
                        if ( IsForInitialBottomRow && !group.CanBePlacedAtStartOnBottomRow )
                            continue;
                        if ( IsForInitialUnderWater && !group.CanBeSeededUnderWater )
                            continue;
                        if ( ( this.WaterLevel > 0 || this.GameStyles.Contains( GameStyle.Water ) ) && !group.CanBeSeededWhenThereIsAnyWaterAtAll )
                            continue;
                    }
                    if ( isNonSpecialColumn && !group.CanBeInNonSpecialColumn ) { //under this setup, empty and random blocks won't be allowed in the highlighted column.
                        continue;
                    }
                    totalBlockTypeFrequency += this.SpecialBlockTypeFrequencies[b];
                }
            }

            int finalFrequency = totalColorFrequency + totalBlockTypeFrequency;
            // Example: colours total 600 and eligible specials 400. A roll of 0 to 599 picks a
            // colour and 600 to 999 a special. If neither matches, NewBlock stays null.
            int num = this.RandomForGeneratingBlocks.Next( 0, finalFrequency ); //Random only occurs once, and it is not bound by the caller to specific colors or blocks.
            int limit = 0;
            bool foundAValue = false;
            if ( this.ColorFrequencies != null ) {
                for ( int i = 0; i < 9; i++ ) {
                    int freq = this.ColorFrequencies[i];
                    limit += freq;
                    if ( num < limit ) {
                        foundAValue = true;
                        color = BlockColor.AllColors[i];
                        break;
                    }
                }
            }
            if ( !foundAValue && this.SpecialBlockTypeFrequencies != null ) {
                for ( SpecialBlockType s = SpecialBlockType.Glass; s < SpecialBlockType.Length; s++ ) {
                    int freq = this.SpecialBlockTypeFrequencies[(int)s];
                    if ( freq <= 0 )
                        continue;
                    SpecialBlockGroupData group = SpecialBlockGroupData.GetGroupDataForType( s );
                    if ( IsForInitialCreation ) {
                        if ( !group.CanBePlacedAtStart )
                            continue;
                        if ( IsForInitialBottomRow && !group.CanBePlacedAtStartOnBottomRow )
                            continue;
                        if ( IsForInitialUnderWater && !group.CanBeSeededUnderWater )
                            continue;
                        if ( ( this.WaterLevel > 0 || this.GameStyles.Contains( GameStyle.Water ) ) && !group.CanBeSeededWhenThereIsAnyWaterAtAll )
                            continue;
                    }
                    if ( isNonSpecialColumn && !group.CanBeInNonSpecialColumn ) {
                        continue;
                    }
                    limit += freq;
                    if ( num < limit ) {
                        foundAValue = true;
                        SpecialType = s;
                        CreateNormal = false;
                        break;
                    }
                }
            }

            if ( foundAValue ) {
                //make a block with the appropriate type and color.
                NewBlock = Block.GetNextFree( this );
                NewBlock.SetBlockDesc( SpecialType, color );
                // Only coloured blocks get a random direction, with Next(1, 7) yielding 1 to 6.
                if ( color != null ) NewBlock.SetDirection( (BlockDirection)this.Random.Next( 1, 7 ), false );

                //now apply block special state adjustments
                if ( BlockSpecialStateFrequencies != null ) {
                    for ( int i = 0; i < BlockSpecialStateFrequencies.Length; i++ ) {
                        BlockSpecialStateData state = BlockSpecialStateData.Instances[i];
                        int freq = BlockSpecialStateFrequencies[i];
                        int randy = this.Random.Next( 0, MAXIMUM_OF_ALL_FREQUENCIES );
                        if ( randy < freq ) {
                            state.ApplyTo( NewBlock );
                        }
                    }
                }


                if ( this.EmbeddedItemFrequencies != null ) {
                    // Frequencies summing below 1000 leave room for no item. With [30, 20], rolls
                    // 0 to 29 give the first item, 30 to 49 the second and 50 to 999 none.
                    int num2 = this.RandomForGeneratingBlocks.Next( 0, MAXIMUM_OF_ALL_FREQUENCIES ); //All item freqs must add up to 1000!
                    int limit2 = 0;
                    for ( int i = 0; i < this.EmbeddedItemFrequencies.Length; i++ ) {
                        UsableItemDefinition item = UsableItemTypeData.NonCoOpDefinitionList[i];
                        int freq = this.EmbeddedItemFrequencies[i];
                        limit2 += freq;
                        if ( num2 < limit2 ) {
                            NewBlock.EmbeddedItem = item;
                            break;
                        }
                    }
                }
            }
        } else {
            //this is the old pre-frequency-array logic
            bool isNonSpecialColumn = ( Column == this.NonSpecialColumn );
            // The checks below are exclusive and short-circuit, so how many
            // RandomForGeneratingBlocks draws a call makes depends on styles and earlier outcomes.
            // Water picks from 100000: under 7000 fish, under 35000 sponge, under 70000 water
            // balloon, otherwise bubble. Initial underwater cells keep only water balloons.
            if ( this.GameStyles.Contains( GameStyle.Water ) && this.RandomForGeneratingBlocks.Next( 0, 3000 ) < this.ActionDifficultyData.WaterMode_ChanceForSpecial && !isNonSpecialColumn ) {
                int num = this.RandomForGeneratingBlocks.Next( 0, 100000 );
                SpecialBlockGroup sbg = SpecialBlockGroup.Length;
                if ( num < 7000 ) {
                    if ( !IsForInitialUnderWater )
                        sbg = SpecialBlockGroup.WaterFish;
                } else if ( num < 35000 ) {
                    if ( !IsForInitialUnderWater )
                        sbg = SpecialBlockGroup.Sponge;
                } else if ( num < 70000 ) {
                    sbg = SpecialBlockGroup.WaterBalloon;
                } else {
                    if ( !IsForInitialUnderWater )
                        sbg = SpecialBlockGroup.Bubble;
                }
                if ( sbg != SpecialBlockGroup.Length ) {
                    Special = SpecialBlockGroupData.Dictionary[sbg];
                    CreateNormal = Special.CreateBlockAsNormal;
                }
            } else if ( this.GameStyles.Contains( GameStyle.Eater ) && !IsForInitialCreation && this.RandomForGeneratingBlocks.Next( 0, 4000 ) < this.ActionDifficultyData.EaterMode_ChanceForSpecial ) {
                int num = this.RandomForGeneratingBlocks.Next( 0, 100000 );
                SpecialBlockGroup sbg;
                if ( num < 8000 )
                    sbg = SpecialBlockGroup.Apple;
                else if ( num < 10000 )
                    sbg = SpecialBlockGroup.AppleGolden;
                else
                    sbg = SpecialBlockGroup.Eater;
                Special = SpecialBlockGroupData.Dictionary[sbg];
                CreateNormal = Special.CreateBlockAsNormal;
            } else if ( this.GameStyles.Contains( GameStyle.SunAndMoon ) && this.RandomForGeneratingBlocks.Next( 0, 1500 ) < this.ActionDifficultyData.SunMoonMode_ChanceForStone && !isNonSpecialColumn ) {
                Special = SpecialBlockGroupData.Dictionary[SpecialBlockGroup.Stone];
                CreateNormal = Special.CreateBlockAsNormal;
            } else if ( AllowedSpecialBlocks.Count > 0 && this.RandomForGeneratingBlocks.Next( 0, this.ChanceForSpecialBlock ) < 10 ) {
                Special = AllowedSpecialBlocks[this.RandomForGeneratingBlocks.Next( 0, AllowedSpecialBlocks.Count )];
                CreateNormal = Special.CreateBlockAsNormal;
                if ( isNonSpecialColumn ) {
                    if ( Special != null && !Special.CanBeInNonSpecialColumn ) {
                        Special = null;
                        CreateNormal = true;
                    }
                }
            }

            // Water below level 5 can carry a safety pin. Eater mode carries a golden apple 4
            // percent of the time and otherwise an apple.
            if ( this.GameStyles.Contains( GameStyle.Water ) && this.ActionDifficulty < 5 && this.RandomForGeneratingBlocks.Next( 0, 6000 ) < this.ActionDifficultyData.WaterMode_ChanceForSpecial )
                EmbeddedItem = UsableItemTypeData.BasicTargetedDictionary[UsableItemType.SafetyPin];
            else if ( this.GameStyles.Contains( GameStyle.Eater ) && this.RandomForGeneratingBlocks.Next( 0, 8000 ) < this.ActionDifficultyData.EaterMode_ChanceForSpecial ) {
                int num = this.RandomForGeneratingBlocks.Next( 0, 100000 );
                if ( num < 4000 )
                    EmbeddedItem = UsableItemTypeData.SpecialBlockDictionary[SpecialBlockType.AppleGolden];
                else
                    EmbeddedItem = UsableItemTypeData.SpecialBlockDictionary[SpecialBlockType.Apple];
            }
            // Frequency tables take priority over AllowedItems. AllowedItems is used at 10 in
            // ChanceForEmbeddedItem.
            if ( EmbeddedItem == null ) {
                if ( this.EmbeddedItemFrequencies != null ) {
                    int num2 = this.RandomForGeneratingBlocks.Next( 0, MAXIMUM_OF_ALL_FREQUENCIES ); //note: this has no preference for args being generated!
                    int limit2 = 0;
                    for ( int i = 0; i < this.EmbeddedItemFrequencies.Length; i++ ) {
                        UsableItemDefinition item = UsableItemTypeData.NonCoOpDefinitionList[i];
                        int freq = this.EmbeddedItemFrequencies[i];
                        limit2 += freq;
                        if ( num2 < limit2 ) {
                            EmbeddedItem = item;
                            break;
                        }
                    }
                } else if ( this.AllowedItems.Count > 0 && this.RandomForGeneratingBlocks.Next( 0, this.ChanceForEmbeddedItem ) < 10 ) {
                    EmbeddedItem = this.AllowedItems[this.RandomForGeneratingBlocks.Next( 0, this.AllowedItems.Count )];
                }
            }

            if ( CreateNormal ) {
                // Co-op Sun/Moon first rolls for the board's own colour. Sun and Moon rolls for
                // white, else colour 7 or 8, overriding any caller colour. Other boards use the
                // caller's colour, or when there is none, white or colour 1 to
                // NumberOfDistinctColors.
                if ( this.PlayerRelationship == PlayerRelationship.CoOpSunOrMoon && this.RandomForGeneratingBlocks.Next( 0, 1500 ) < this.ActionDifficultyData.SunMoonMode_ChanceForStone ) {
                    //the player relationship Co-Op as Sun or Moon is essentially quadrapuple-marbles setup, with each player defines one color as their own
                    //and they are generally allied together vs. the AIs (if any) or side objectives (if any)
                    if ( this.BoardIndex == 0 )
                        Color = BlockColor.AllColors[7];
                    else
                        Color = BlockColor.AllColors[8];
                } else if ( this.GameStyles.Contains( GameStyle.SunAndMoon ) )
                    Color = ( this.Random.Next( 0, this.ActionDifficultyData.GetChanceForWhiteBlock( this ) ) < 10 ? BlockColor.AllColors[0] : BlockColor.AllColors[this.RandomForGeneratingBlocks.Next( 7, 9 )] );
                else if ( Color == null )
                    Color = ( this.Random.Next( 0, this.ActionDifficultyData.GetChanceForWhiteBlock( this ) ) < 10 ? BlockColor.AllColors[0] : BlockColor.AllColors[this.RandomForGeneratingBlocks.Next( 1, 1 + this.NumberOfDistinctColors )] );
                NewBlock = Block.GetNextFree( this );
                NewBlock.SetBlockDesc( SpecialBlockType.None, Color );
                NewBlock.SetDirection( (BlockDirection)this.Random.Next( 1, 7 ), false );

                if ( this.BlockSpecialStateFrequencies != null ) {
                    for ( int i = 0; i < this.BlockSpecialStateFrequencies.Length; i++ ) {
                        BlockSpecialStateData state = BlockSpecialStateData.Instances[i];
                        int freq = this.BlockSpecialStateFrequencies[i];
                        int randy = this.Random.Next( 0, MAXIMUM_OF_ALL_FREQUENCIES );
                        if ( randy < freq ) {
                            state.ApplyTo( NewBlock );
                        }
                    }
                }
            } else {
                // A group with no special types produces no block here.
                if ( Special.SpecialTypes.Count > 0 ) {
                    NewBlock = Block.GetNextFree( this );
                    NewBlock.SetDirection( BlockDirection.Up, false ); //have to do this first, so that it has both color and direction
                    NewBlock.SetBlockDesc( Special.SpecialTypes[this.RandomForGeneratingBlocks.Next( 0, Special.SpecialTypes.Count )], null );
                }
            }

            NewBlock.EmbeddedItem = EmbeddedItem;
            // Adds the lock or boarding flags implied by the group.
            if ( NewBlock != null && Special != null ) this.ApplySpecialBlockLogic( NewBlock, Special.Type );
        }
        // In multi-player, non-versus, non-puzzle games a block without an item may get a co-op
        // item. With a white-block chance of 600, CoOpItemBuddies gives 10 in 50 (20 percent) and
        // other relationships 10 in 200 (5 percent).
        if ( NewBlock != null ) {
            if ( NewBlock.EmbeddedItem == null && !this.GameStyles.Contains( GameStyle.Puzzle ) && 
                 ( NetworkHandling.Instance.IsNetworkPlay || Game.Instance.NumberLocalPlayers > 1 ) &&
                 this.PlayerRelationshipData != null && !this.PlayerRelationshipData.IsVs
            ) {
                int val = this.PlayerRelationship == PlayerRelationship.CoOpItemBuddies ? 12 : 3;
                if ( this.Random.Next( 0, this.ActionDifficultyData.GetChanceForWhiteBlock( null ) / val ) < 10 ) {
                    NewBlock.EmbeddedItem = UsableItemTypeData.CoOpDefinitionList[this.Random.Next( 0,UsableItemTypeData.CoOpDefinitionList.Count )];
                }
                // The roll is still made so the Random sequence stays the same, and then the item
                // is cleared for boards that do not get co-op items.
                if ( !this.GetsCoOpItems && this.PlayerRelationship != PlayerRelationship.CoOpItemBuddies )
                    NewBlock.EmbeddedItem = null;
            }

            // Default placement: the top of the column's stack is found among blocks that overlap
            // the column horizontally, and the block goes one cell above it. An empty column gives
            // -47000, and a top block at 235000 gives 188000. Bubbles and fish in water start at
            // the floor, or at the bottom of the column's lowest block if that is deeper.
            bool bubble = false;
            int lowestBlockFound = 0;
            switch ( NewBlock.Special ) {
                case SpecialBlockType.Bubble:
                case SpecialBlockType.WaterFish:
                    if ( this.GameStyles.Contains( GameStyle.Water ) ) {
                        bubble = true;
                        lowestBlockFound = this.SimPixelHeight;
                    }
                    break;
            }
            int xLocation = Column * 47000;
            foreach ( Block b in this.Blocks ) {
                Block block = (Block)b;
                if ( block.XSim + 47000 <= xLocation || block.XSim >= xLocation + 47000 )
                    continue;
                if ( bubble ) {
                    if ( lowestBlockFound < block.BottomSim ) lowestBlockFound = block.BottomSim;
                } else {
                    if ( lowestBlockFound > block.YSim ) lowestBlockFound = block.YSim;
                }
            }
            if ( !bubble ) lowestBlockFound -= 47000;
            NewBlock.SetX( xLocation, true );
            NewBlock.SetY( lowestBlockFound, true );
        }
        return NewBlock;
    }

    /// <summary>
    /// Places a block of a random type from the group at exact simulation coordinates, then applies
    /// the group's flags. Column is not used.
    /// </summary>
    public Block CreateSpecialBlock( int X, int Y, int Column, SpecialBlockGroup SpecialGroup ) {
        SpecialBlockGroupData Special = SpecialBlockGroupData.Dictionary[SpecialGroup];
        Block NewBlock = null;

        if ( Special.SpecialTypes.Count > 0 ) {
            NewBlock = Block.GetNextFree( this );
            NewBlock.SetX( X, true );
            NewBlock.SetY( Y, true );
            NewBlock.SetDirection( BlockDirection.Up, false ); //have to do this first, so that it has both color and direction
            NewBlock.SetBlockDesc( Special.SpecialTypes[this.RandomForGeneratingBlocks.Next( 0, Special.SpecialTypes.Count )], null );
        }
        if ( NewBlock != null && Special != null ) this.ApplySpecialBlockLogic( NewBlock, Special.Type );
        return NewBlock;
    }

    /// <summary>
    /// Direction-locked and boarded-up exclude each other, so setting one clears the other. Other
    /// groups are left unchanged.
    /// </summary>
    public void ApplySpecialBlockLogic( Block B, SpecialBlockGroup SpecialGroup ) {
        if ( B == null )
            return;
        switch ( SpecialGroup ) {
            case SpecialBlockGroup.DirectionLocked:
                B.IsDirectionLocked = true;
                B.IsBoardedUp = false;
                break;
            case SpecialBlockGroup.BoardedUp:
                B.IsBoardedUp = true;
                B.IsDirectionLocked = false;
                break;
        }
    }

    /// <summary>
    /// Counts dying blocks, those with DyingCountRemaining of 0 or more, whose XSim falls within
    /// (column * 47000 - 46000, column * 47000 + 46000]. For column 2 that is 48000 &lt; X &lt;=
    /// 140000.
    /// </summary>
    public int GetBlockDyingCountInColumn( int Column ) {
        int PixelLocation = Column * 47000;
        int PixelMin = PixelLocation - 46000;
        int PixelMax = PixelLocation + 46000;
        int blocksInColumn = 0;
        foreach ( Block b in this.Blocks ) {
            Block block = (Block)b;
            if ( block.XSim > PixelMin && block.XSim <= PixelMax ) {
                if ( block.DyingCountRemaining >= 0 )
                    blocksInColumn++;
            }
        }
        return blocksInColumn;
    }

    /// <summary>
    /// Counts on-board blocks in the column, optionally including dying ones. A wall, or a block
    /// floating in the water, acts as a floor: blocks below the highest such block are dropped, and
    /// every row from it down counts as filled. For a floor at row 9 of 12 with blocks at rows 7
    /// and 8, the kept list is those three, giving 3 + (12 - 9) = 6.
    /// </summary>
    public int GetBlockCountInColumn( int Column, bool IncludeDyingBlocks ) {
        int PixelLocation = Column * 47000;
        int PixelMin = PixelLocation - 46000;
        int PixelMax = PixelLocation + 46000;
        bool foundSolidBlock = false;
        int highestSolidPos = 0;
        this.GetBlockCountInColumn_blocksInColumn.Clear();
        foreach ( Block b in this.Blocks ) {
            Block block = (Block)b;
            if ( !IncludeDyingBlocks && block.DyingCountRemaining >= 0 )
                continue;
            // Blocks at or below the floor, such as those spawned beneath it, are not counted.
            if (!( block.YSim < this.SimPixelHeight )) {
                continue;
            }
            if ( block.XSim > PixelMin && block.XSim <= PixelMax ) { // Block directly in column
                this.GetBlockCountInColumn_blocksInColumn.Add( block );
                if ( block.Special == SpecialBlockType.WallPassable || block.Special == SpecialBlockType.WallSolid ) {
                    if ( !foundSolidBlock || highestSolidPos > block.YSim ) {
                        foundSolidBlock = true;
                        highestSolidPos = block.YSim;
                    }
                } else if ( ( this.WaterLevel > 0 ) && ( ( block.SpecialGroupData != null ) && ( block.SpecialGroupData.FloatsInWater ) ) && ( ( block.BottomSim / 47000 ) >= ( this.Height - this.WaterLevel ) ) ) {
                    if ( !foundSolidBlock || highestSolidPos > block.YSim ) {
                        foundSolidBlock = true;
                        highestSolidPos = block.YSim;
                    }
                }
            }
        }
        if ( foundSolidBlock ) {
            for ( int i = 0; i < this.GetBlockCountInColumn_blocksInColumn.Count; i++ ) {
                if ( this.GetBlockCountInColumn_blocksInColumn[i].YSim > highestSolidPos ) {
                    this.GetBlockCountInColumn_blocksInColumn.RemoveAt( i );
                    i--;
                }
            }
            return this.GetBlockCountInColumn_blocksInColumn.Count + ( this.Height - ( highestSolidPos / 47000 ) ); //outputs exactly how many tiles: 96000/47000 is 2, and 3 tiles would be 141000.
        } else {
            return this.GetBlockCountInColumn_blocksInColumn.Count;
        }
    }
    /// <summary>
    /// Reused by GetBlockCountInColumn to avoid allocating a list on each call.
    /// </summary>
    private readonly List<Block> GetBlockCountInColumn_blocksInColumn = new List<Block>();

    /// <summary>
    /// Returns the block with the smallest YSim among blocks overlapping the column horizontally,
    /// or null for an empty column.
    /// </summary>
    public Block GetTopBlockInColumn( int Column ) {
        int PixelLocation = Column * 47000;
        Block topBlock = null;
        foreach ( Block b in this.Blocks ) {
            Block block = (Block)b;
            if ( block.XSim + 47000 <= PixelLocation || block.XSim >= PixelLocation + 47000 )
                continue;
            if ( topBlock == null || topBlock.YSim > block.YSim )
                topBlock = block;
        }
        return topBlock;
    }

    /// <summary>
    /// Among blocks overlapping the cell on both axes, picks the one whose top-left offsets from
    /// the cell centre sum closest to zero in absolute value. Returns null if none overlap.
    /// </summary>
    public Block GetPrimaryBlockOnCell( int Row, int Column ) {
        int PixelLocationY = Row * 47000;
        int PixelLocationX = Column * 47000;
        Block closestBlock = null;
        int closestBlockDistance = 0;
        foreach ( Block b in this.Blocks ) {
            Block block = (Block)b;
            if ( block.XSim + 47000 <= PixelLocationX || block.XSim >= PixelLocationX + 47000 )
                continue;
            if ( block.YSim + 47000 <= PixelLocationY || block.YSim >= PixelLocationY + 47000 )
                continue;
            int distance = ( block.YSim - PixelLocationY - ( 47000 / 2 ) ) + ( block.XSim - PixelLocationX - ( 47000 / 2 ) );
            if ( distance < 0 )
                distance = -distance;
            if ( closestBlock == null || distance < closestBlockDistance ) {
                closestBlock = block;
                closestBlockDistance = distance;
            }
        }
        return closestBlock;
    }

    /// <summary>
    /// NextBlockCounter counts down to the next drop, and NextBlockAddColumn cycles through the
    /// columns. The last two colours are kept so new drops avoid repeating them.
    /// </summary>
    public int NextBlockCounter = 0;
    public int NextBlockAddColumn = 0;
    public BlockColor priorColor1 = null;
    public BlockColor priorColor2 = null;
    private bool wasFastForwarding = false;
    private bool wasUltraFastForwarding = false;
    /// <summary>
    /// Called per simulation step to drop new blocks. Nothing is added in puzzles or during a fence
    /// item mode. In normal styles nothing is added while a chain is resolving or a block is dying,
    /// unless fast-forwarding. When the counter runs out, the current column is topped up and the
    /// pointer moves to the next column without a wall.
    /// </summary>
    public void CheckForBlockAdd() {
        if ( this.GameStyles.Contains( GameStyle.Puzzle ) )
            return;
        if (this.CurrentGlobalItemMode == UsableItemType.Fence || this.CurrentGlobalItemMode == UsableItemType.CoOp_Fence) {
            return;
        }
        bool blockHasImmediate = false; //indicates if the normal gameplay is maneuvering anything (this suppresses normal block adding in normal mode)
        if ( this.GameStyles.Contains( GameStyle.Zen ) || this.GameStyles.Contains( GameStyle.LightUp ) )
            blockHasImmediate = false;
        else if ( !this.IsFastForwarding ) { //special animation and block add stuff should stop from happening according to normal gameplay conventions
            foreach ( BoardStream s in this.Streams ) {
                BoardStream stream = s;
                if ( stream.Chain != null && stream.Chain.BlocksInChainCount >= stream.Chain.MinChainSize ) {
                    blockHasImmediate = true;
                    break;
                }
            }
            foreach ( Block b in this.Blocks ) {
                Block block = (Block)b;
                if ( block.DyingCountRemaining >= 0 ) {
                    blockHasImmediate = true;
                    break;
                }
            }
        }
        if ( blockHasImmediate )
            return;
        // Counting speed per call is 1, 6 when fast-forwarding, 26 when ultra, and 31 with both.
        int subtractAmount = 1;
        if ( this.IsFastForwarding ) subtractAmount += 5;
        if ( this.IsUltraFastForwarding ) subtractAmount += 25;
        // On switching into a fast mode, the whole counter is taken at once so a block drops
        // immediately.
        if ( ( this.IsFastForwarding || this.IsUltraFastForwarding ) && ( this.IsFastForwarding != this.wasFastForwarding || this.IsUltraFastForwarding != this.wasUltraFastForwarding ) ) {
            subtractAmount = this.NextBlockCounter; //this gets re-adjusted at the bottom of this function and should ensure that we don't add two blocks in a row because we moved from FF to non-FF
        }
        this.wasFastForwarding = this.IsFastForwarding;
        this.wasUltraFastForwarding = this.IsUltraFastForwarding;
        // Solitaire adds blocks only while fast-forwarding, when subtractAmount is above 1.
        if ( this.GameStyles.Contains( GameStyle.Solitaire ) && subtractAmount == 1 )
            return;
        // Frenzy triples the speed, so 1 becomes 3.
        if ( this.GameStyles.Contains( GameStyle.Frenzy ) ) subtractAmount += subtractAmount + subtractAmount;
        this.NextBlockCounter -= subtractAmount;
        if ( this.NextBlockCounter > 0 ) return;
        // Example: the counter at 0 gets an interval of 100, and a SpeedUp increase of 95 leaves
        // 5, raised to the floor of 10.
        this.NextBlockCounter += this.ActionDifficultyData.GetBlockInterval(this);

        if ( this.BlockFallSpeedIncrease > 0 ) {
            this.NextBlockCounter -= this.BlockFallSpeedIncrease;
            if ( this.NextBlockCounter < 10 )
                this.NextBlockCounter = 10;
        }

        if ( this.NextBlockAddColumn >= this.Width ) this.NextBlockAddColumn = 0;

        // Skips columns whose top cell is a wall and wraps at the right edge.
        while ( this.Tiles[this.NextBlockAddColumn, 0].IsWall ) {
            this.NextBlockAddColumn++;
            if ( this.NextBlockAddColumn >= this.Width )
                this.NextBlockAddColumn = 0;
        }

        int TimesCreated = 0;
        bool checkExisting = true;
        // Height 12 with MaxFreeRows 4 gives a minimum of 8. A column holding 6 gets two blocks.
        // Outside Zen and LightUp at least one block is always added. Zen and LightUp fill the
        // column to full height, add nothing to a full column, and zero the counter so the next
        // call acts at once.
        int BlockCountMinimum = this.Height - this.ActionDifficultyData.MaxFreeRows;
        if ( this.GameStyles.Contains( GameStyle.Zen ) || this.GameStyles.Contains( GameStyle.LightUp ) ) {
            BlockCountMinimum = this.Height;
            checkExisting = false;
            this.NextBlockCounter = 0;
        }

        int blocksInColumn = this.GetBlockCountInColumn( this.NextBlockAddColumn, true );
        int existingBlockCount = this.Blocks.Count;
        // Blocks.Count minus the starting count tracks blocks added in this call, since AddBlock
        // appends to Blocks.
        while ( ( blocksInColumn + ( this.Blocks.Count - existingBlockCount ) ) < BlockCountMinimum || ( checkExisting && TimesCreated == 0 ) ) {
            BlockColor color = null;
            Block block = null;
            //color forcing removed for DiRE phase one, because in phase one we can deal with "spammy" rows after blocks are just constantly added in
            int watchdog = 0;
            // Picks white at the white-block chance. Otherwise it redraws until the colour differs
            // from the last two, up to 21 draws, after which the last colour drawn is kept. With
            // two or fewer colours, the repeat can only end that way.
            while ( color == null ) {
                if ( this.Random.Next( 0, this.ActionDifficultyData.GetChanceForWhiteBlock( this ) ) < 10 ) {
                    color = BlockColor.AllColors[0];
                    break;
                }
                color = BlockColor.AllColors[this.RandomForGeneratingBlocks.Next( 1, 1 + this.NumberOfDistinctColors )];
                watchdog++;
                if ( watchdog > 20 ) {
                    break; //if somehow a player got into an endless block add loop, get out of it
                }
                if ( this.priorColor1 == color || this.priorColor2 == color ) color = null;
            }
            this.priorColor2 = this.priorColor1;
            this.priorColor1 = color;
            block = null;
            while ( block == null ) block = this.CreateRandomBlockInColumn( this.NextBlockAddColumn, color, false, false, false, this.AllowedSpecialBlocksFull );
            TimesCreated++;

            // Dropped blocks count toward score (except LineClear) and the drop objective.
            this.AddBlock( block, true, true );
        }

        // Moves to the next column without a wall, so drops rotate across the board.
        this.NextBlockAddColumn++;
        if ( this.NextBlockAddColumn >= this.Width )
            this.NextBlockAddColumn = 0;

        while ( this.Tiles[this.NextBlockAddColumn, 0].IsWall ) {
            this.NextBlockAddColumn++;
            if ( this.NextBlockAddColumn >= this.Width )
                this.NextBlockAddColumn = 0;
        }
    }

    /// <summary>
    /// True if any plain block, or any special that player actions can destroy, remains.
    /// </summary>
    public bool GetHasRemainingBlocks() {
        foreach ( Block b in this.Blocks ) {
            Block block = (Block)b;
            if ( block.Special == SpecialBlockType.None )
                return true;
            if ( block.SpecialData != null && block.SpecialData.CanBeDestroyedByPlayerActions )
                return true;
        }
        return false;
    }

    /// <summary>
    /// One counter per AllColors index, reused for each check.
    /// </summary>
    private int[] colorCounts = new int[9];
    private int CheckIfCanBeWon_HadOngoingComboThisManyChecksAgo = FRAMES_TO_WAIT_AFTER_COMBO_TO_CHECK;
    /// <summary>
    /// Ends the board as a loss once no more progress is possible, and never declares a win.
    /// ItemSurvival loses when the palette is empty and nothing is moving or dying. Puzzles without
    /// win objectives are judged only after 100 quiet calls following a combo.
    /// </summary>
    public void CheckIfCanBeWon() { 
        if ( this.IsGameOver )
            return;
        if ( this.GameStyles.Contains( GameStyle.ItemSurvival ) ) {
            if ( !this.AnyUsableItemIsAvailable() ) {
                if ( this.Streams.Count > 0 )
                    return;
                foreach ( Block b in this.Blocks ) {
                    Block block = (Block)b;
                    if ( block.DyingCountRemaining >= 0 || block.WillHaveHardLanding )
                        return;
                }
                this.SetGameOver( false );
            }
        } else if ( this.GameStyles.Contains( GameStyle.Puzzle ) ) {
            if ( this.SpecialWinObjective.HasObjectives )
                return;
            // Any ongoing combo restarts the 100-call wait.
            if ( this.HasOngoingCombo ) {
                this.CheckIfCanBeWon_HadOngoingComboThisManyChecksAgo = 0;
            } else if ( this.CheckIfCanBeWon_HadOngoingComboThisManyChecksAgo < FRAMES_TO_WAIT_AFTER_COMBO_TO_CHECK ) {
                this.CheckIfCanBeWon_HadOngoingComboThisManyChecksAgo++;
            } else {
                if ( this.AnyUsableItemIsAvailable() )
                    return;
                for ( int i = 0; i < this.colorCounts.Length; i++ ) this.colorCounts[i] = 0;
                bool specialColorMatch = false;
                bool plusFiveRedPossible = false;
                foreach ( Block b in this.Blocks ) {
                    Block block = (Block)b;
                    // An embedded item, an eater, or a palette item still available leaves the
                    // board undecided.
                    if ( block.EmbeddedItem != null ) //if there is an embedded item, it's possible that this will clear the whole board, so we can't win
                        return;
                    if ( block.SpecialData != null ) { //handling either color-match blocks, or items, that can be used on the board mode as an extra color to complete the chains
                        switch ( block.SpecialData.Type ) {
                            case SpecialBlockType.Reactive1:
                            case SpecialBlockType.Reactive2:
                            case SpecialBlockType.Reactive3:
                            case SpecialBlockType.Reactive4:
                            case SpecialBlockType.Reactive5:
                            case SpecialBlockType.Reactive6:
                                // Reactive blocks count toward the colour they match.
                                this.colorCounts[block.SpecialData.MatchesColorIndex]++;
                                break;
                            case SpecialBlockType.Fire:
                            case SpecialBlockType.Charred:
                                plusFiveRedPossible = true;
                                break;
                            case SpecialBlockType.Eater:
                                return;
                        }
                    } else if ( block.BlockColor != null ) {
                        this.colorCounts[block.BlockColor.ColorIndex]++;
                        // A colour that emits a different index also counts toward that index.
                        if ( block.BlockColor.EmitsColorIndex != block.BlockColor.ColorIndex ) //since emits col is always same or lighter, this should not cause a double count
                            this.colorCounts[block.BlockColor.EmitsColorIndex]++;
                    }
                }
                if ( !specialColorMatch ) {
                    int WhiteBlockCount = this.colorCounts[0];
                    int NumberOfMatchColors = 0;
                    bool foundSolid = false;
                    bool foundInsolid = false;
                    for ( int i = 1; i < this.colorCounts.Length; i++ ) {
                        NumberOfMatchColors = this.colorCounts[i];
                        if ( NumberOfMatchColors > 0 ) {
                            // White blocks join any colour. With two reds and one white, 3 is
                            // compared against BaseMinChainSize.
                            if ( ( NumberOfMatchColors + WhiteBlockCount ) >= Configuration.BaseMinChainSize )
                                foundSolid = true;
                            else
                                foundInsolid = true;
                        }
                    }
                    if ( foundSolid && plusFiveRedPossible ) //without this, it can claim a win even on a 5-red chain, even though it's rare for the player and you could make another win in an emergency
                        return;
                    if ( foundInsolid )
                        specialColorMatch = true; //a bit of a hack, but this will then cancel out the section that would set Game Over if false
                }
                // Loss when at least one colour cannot reach chain size. This only happens if the
                // check above did not return because a full chain exists while Fire or Charred
                // blocks are present.
                if ( specialColorMatch )
                    this.SetGameOver( false );
            }
        }
    }

    /// <summary>
    /// Does not set IsGameOver. It sends SetGameOver commands to the board host for execution. A
    /// co-op puzzle loss on a multi-board game applies only to this board. Otherwise every board
    /// gets a command: in versus the others receive the opposite result, so board 0 winning means
    /// board 1 loses, while in co-op all boards share the result.
    /// </summary>
    public void SetGameOver( bool HasWon ) {
        bool AppliesToAllBoards = true;
        if ( !HasWon && Game.Instance.GameBoards.Count > 1 && this.PlayerRelationshipData != null && !this.PlayerRelationshipData.IsVs && this.GameStyles.Contains( GameStyle.Puzzle ) ) {
            //this is a "dumb" design, because it doesn't handling co-op mode at all, but it currently mainly just works for DiRE Co-Op boards currently so im leaving it
            //we just need to handle both-lose scenarios in that case...we don't need to page up the the parent class design just yet
            AppliesToAllBoards = false; //one board losing doesn't necessarily end the game in co-op mode
        }
        if ( AppliesToAllBoards ) {
            bool vsMode = this.PlayerRelationshipData != null && this.PlayerRelationshipData.IsVs;
            foreach ( GameBoard gb in Game.Instance.GameBoards ) {
                if ( gb == this || !vsMode ) {
                    GameCommand command = GameCommand.Create( GameCommandType.SetGameOver, -1, gb.BoardIndex, gb.GameSessionIndex );
                    command.FillBool( HasWon, AppliesToAllBoards );
                    NetworkHandling.Instance.SendGameCommandToBoardHost( command );
                } else {
                    GameCommand command = GameCommand.Create( GameCommandType.SetGameOver, -1, gb.BoardIndex, gb.GameSessionIndex );
                    command.FillBool( !HasWon, AppliesToAllBoards );
                    NetworkHandling.Instance.SendGameCommandToBoardHost( command );
                }
            }
        } else {
            GameCommand command = GameCommand.Create( GameCommandType.SetGameOver, -1, this.BoardIndex, this.GameSessionIndex );
            command.FillBool( HasWon, AppliesToAllBoards );
            NetworkHandling.Instance.SendGameCommandToBoardHost( command );
        }
    }

    /// <summary>
    /// Runs after the game ends. It records any unfinished combo, starts the victory countdown and
    /// adventure rewards, records statistics, and shakes the background and shows the popup for the
    /// local board.
    /// </summary>
    public void AfterGameOver( bool AppliesToAllBoards, bool ForceShowAfterGameoverPopup ) {
        this.CountCurrentComboForClearingObjectives();

        bool isLocal = this.BoardIndex == NetworkHandling.Instance.LocalPlayerNumber;

        if ( this.IsVictory ) {
            this.VictoryCountRemaining = 59;
            if ( isLocal )
                this.CheckVictoryForAdventureImplications();
        }

        // Every board's score is recorded, not only this board's.
        if ( this.IsEligibleForAchievementsNonSim ) {
            bool vsMode = this.PlayerRelationshipData != null && this.PlayerRelationshipData.IsVs;
            StatisticSet.RecordGame(this.RankedScoreboard, this.IsVictory, Game.Instance.GameBoards.Count == 1, Game.Instance.GameBoards.Count > 1 && !vsMode, Game.Instance.GameBoards.Count > 1 && vsMode);
            foreach ( GameBoard gb in Game.Instance.GameBoards )
                StatisticSet.RecordBoardScore( gb.BoardScore );
        }

        if ( isLocal ) {
            if ( this.IsVictory )
                GameDisplay.Instance.CurrentBackgroundShaker = new Shaker( 59, 3 );
            else {
                // A tutorial-friendly loss does not shake the background.
                if ( !this.HasTutorialFriendlyLoss )
                    GameDisplay.Instance.CurrentBackgroundShaker = new Shaker( 59, 3 );
            }
            // Not shown when testing from the editor. Otherwise it is shown when the result
            // applies to every board or is forced.
            if ( ( AppliesToAllBoards || ForceShowAfterGameoverPopup ) && Game.Instance.GameMode != GameMode.LevelEditorTest )
                GameOverPopup.Instance.Show( null, true );
            if ( Game.Instance.CurrentAdventureState != null && Game.Instance.CurrentAdventureState.MostRecentBatchOfCollectibles != null )
                Game.Instance.CurrentAdventureState.MostRecentBatchOfCollectibles.Clear();
            Achievement.RecentlyUnlockedAchievements.Clear();
        }
    }

    /// <summary>
    /// Launches six particles in the colour's stream image: two fast upward diagonals, two slower
    /// upward diagonals and two fast sideways ones drifting down. Negative Y is up because rows
    /// count downward from 0.
    /// </summary>
    public void ExplodeAtPoint( int LocationCenterXSim, int LocationCenterYSim, BlockColor Color ) {
        int fullSpeed = Configuration.StreamExplosionFullSpeedSim;
        int partSpeed = Configuration.StreamExplosionPartSpeedSim;
        this.DropStreamExplosionAtPoint( LocationCenterXSim, LocationCenterYSim, -fullSpeed, -fullSpeed, Color );
        this.DropStreamExplosionAtPoint( LocationCenterXSim, LocationCenterYSim, fullSpeed, -fullSpeed, Color );
        this.DropStreamExplosionAtPoint( LocationCenterXSim, LocationCenterYSim, -partSpeed, -partSpeed, Color );
        this.DropStreamExplosionAtPoint( LocationCenterXSim, LocationCenterYSim, partSpeed, -partSpeed, Color );
        this.DropStreamExplosionAtPoint( LocationCenterXSim, LocationCenterYSim, -fullSpeed, partSpeed, Color );
        this.DropStreamExplosionAtPoint( LocationCenterXSim, LocationCenterYSim, fullSpeed, partSpeed, Color );
    }

    public void DropStreamExplosionAtPoint( int LocationCenterXSim, int LocationCenterYSim, int XChangeSim, int YChangeSim, BlockColor Color ) {
        BoardStreamExplosion explosion = new BoardStreamExplosion( LocationCenterXSim, LocationCenterYSim, this, Color.streamImage, Color.streamImageShader );
        explosion.XChangeSim = XChangeSim;
        explosion.YChangeSim = YChangeSim;
        // Rotation uses PermanentRandom, leaving the board's two generators untouched.
        explosion.RotationDegrees = Configuration.PermanentRandom.Next( 0, 360 );
        this.StreamExplosions.Add( explosion );
    }

    /// <summary>
    /// Takes out the remote string stored for the current cycle, or uses an empty one, and sends
    /// the cycle-ending message with it.
    /// </summary>
    private void SyncAtCycle( bool IsLocal, bool IsNetwork ) {
        string remoteCycleString = "";
        if ( this.RemoteCycleStrings != null && this.RemoteCycleStrings.ContainsKey( this.GameCycle ) ) {
            remoteCycleString = this.RemoteCycleStrings[this.GameCycle];
            this.RemoteCycleStrings.Remove( this.GameCycle );
        }
        NetworkHandling.Instance.SendCycleEnding( this, remoteCycleString, IsLocal, IsNetwork );
    }

    private int gameOverSkipCount = 0;
    private bool isWaitingOnOtherboard = false;
    /// <summary>
    /// Advances the board one step per call. It returns false when over, waiting or not advanced,
    /// and true otherwise. A move-limit board with unsettled blocks returns true before the
    /// objective checks run.
    /// </summary>
    public bool CheckTimer() {
        bool isNetworkPlay = NetworkHandling.Instance.IsNetworkPlay;
        bool isLocal = this.BoardIndex == NetworkHandling.Instance.LocalPlayerNumber;

        if ( this.IsGameOver ) {
            // In co-op, a finished non-victorious board takes victory when any other board has
            // won, and the local one shows the popup again.
            if ( this.PlayerRelationshipData != null && !this.PlayerRelationshipData.IsVs && !this.IsVictory ) {
                foreach ( GameBoard gb in Game.Instance.GameBoards ) {
                    if ( gb.IsVictory && gb.IsGameOver ) {
                        this.IsVictory = true;
                        if ( isLocal ) {
                            bool forceShowPopup = GameOverPopup.Instance.IsVisible || this.GameStyles.Contains( GameStyle.Puzzle );
                            GameOverPopup.Instance.IsVisible = false;
                            this.AfterGameOver( true, forceShowPopup );
                        }
                        break;
                    }
                }
            }
            return false;
        }

        if ( isNetworkPlay ) {
            if ( isLocal ) {
                // The local network board takes all three input slots.
                if ( InputHandling.Instance.BoardMouse != this )
                    InputHandling.Instance.BoardMouse = this;
                if ( InputHandling.Instance.BoardSecondaryKeyboard != this )
                    InputHandling.Instance.BoardSecondaryKeyboard = this;
                if ( InputHandling.Instance.BoardTertiaryKeyboard != this )
                    InputHandling.Instance.BoardTertiaryKeyboard = this;
                // Each local board checks in once. The server broadcasts it, while a client sends
                // it to the server.
                if ( !this.HasCheckedIn ) {
                    this.HasCheckedIn = true;
                    if ( NetworkServerWrapper.Instance.IsServerRunning )
                        NetworkServerWrapper.Instance.SendGlobalMessage( true, NetworkMessageType.C_BoardStartCheckIn, this.BoardIndex.ToString() );
                    else if ( NetworkClientWrapper.Instance.IsClientRunning )
                        NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_BoardStartCheckIn, this.BoardIndex.ToString() );
                }
                foreach ( GameBoard gb in Game.Instance.GameBoards ) {
                    if ( !gb.HasCheckedIn )
                        return false;
                }
                this.MaxAllowedCycle = -1;
                // Lockstep with hysteresis: once any board is 32 or more cycles behind, this board
                // waits until every board has fully caught up. At cycle 100 a board at 68 triggers
                // the wait, which lasts until that board reaches 100.
                if ( this.isWaitingOnOtherboard ) {
                    this.isWaitingOnOtherboard = false;
                    foreach ( GameBoard gb in Game.Instance.GameBoards ) {
                        if ( gb.GameCycle < this.GameCycle ) {
                            this.isWaitingOnOtherboard = true;
                            return false;
                        }
                    }
                } else {
                    foreach ( GameBoard gb in Game.Instance.GameBoards ) {
                        if ( gb.GameCycle <= this.GameCycle - 32 ) {
                            this.isWaitingOnOtherboard = true;
                            return false;
                        }
                    }
                }
            } else {
                // A remote board releases input and advances only while MaxAllowedCycle exceeds
                // GameCycle.
                if ( this.MaxAllowedCycle < 0 )
                    this.MaxAllowedCycle = 0;
                if ( InputHandling.Instance.BoardMouse == this )
                    InputHandling.Instance.BoardMouse = null;
                if ( InputHandling.Instance.BoardSecondaryKeyboard == this )
                    InputHandling.Instance.BoardSecondaryKeyboard = null;
                if ( InputHandling.Instance.BoardTertiaryKeyboard == this )
                    InputHandling.Instance.BoardTertiaryKeyboard = null;
            }
        }

        bool isAuthorized = true;
        if ( this.MustAuthorizeCycleCount > 0 ) {
            if ( this.AuthorizedCycles > 0 )
                this.AuthorizedCycles--;
            else
                isAuthorized = false;
        }
        bool hasAdvanced = false;
        // A sync call leaves GameCycle unchanged but still counts as advanced, so the timed steps
        // below still run.
        if ( isAuthorized && ( this.MaxAllowedCycle < 0 || this.MaxAllowedCycle > this.GameCycle ) ) {
            if ( this.GameCyclesSinceSync < 7 ) {
                this.GameCyclesSinceSync++;
                this.GameCycle++;
            } else
                this.SyncAtCycle( isLocal, isNetworkPlay );
            hasAdvanced = true;
        }
        if ( !hasAdvanced )
            return false;

        if ( this.RemainingGlobalItemModeCycles > 0 )
            this.RemainingGlobalItemModeCycles--;
        else if ( this.CurrentGlobalItemMode != UsableItemType.Length )
            this.CurrentGlobalItemMode = UsableItemType.Length;

        // Every SpeedUp skip count of cycles the fall speed increase grows by one. Without
        // difficulty data the skip count is 177.
        if ( this.GameStyles.Contains( GameStyle.SpeedUp ) ) {
            this.BlockFallSpeedSkipCount--;
            if ( this.BlockFallSpeedSkipCount <= 0 ) {
                this.BlockFallSpeedIncrease++;
                if ( this.ActionDifficultyData != null )
                    this.BlockFallSpeedSkipCount = this.ActionDifficultyData.SpeedUpMode_SkipCount;
                else
                    this.BlockFallSpeedSkipCount = 177;
            }
        }
        // Credits refill to 11 minus the difficulty, at least 1, and are capped at 20. Level 4
        // refills to 7, and level 12 to 1.
        if ( this.GameStyles.Contains( GameStyle.LimitedStreams ) ) {
            if ( this.StreamCredits <= 0 ) {
                this.StreamCredits = 11 - this.ActionDifficulty;
                if ( this.StreamCredits < 1 )
                    this.StreamCredits = 1;
            }
            if ( this.StreamCredits > 20 )
                this.StreamCredits = 20;
        }

        if ( this.WindDuration > 0 )
            this.WindDuration--;
        // Wind picks a speed of 6 to 15, negative when the roll exceeds 50 (49 in 100), lasting
        // 590 to 2654 cycles. Without the style, wind stops once its duration runs out.
        if ( this.GameStyles.Contains( GameStyle.Wind ) ) {
            if ( this.WindDuration <= 0 || this.WindSpeedSim == 0 ) {
                int windSpeed = this.Random.Next( 6, 16 );
                if ( this.Random.Next( 0, 100 ) > 50 )
                    windSpeed = -windSpeed;
                this.SetWindSpeedDisp( windSpeed );
                this.WindDuration = this.Random.Next( 590, 2655 );
            }
        } else if ( this.WindDuration <= 0 && this.WindSpeedSim != 0 )
            this.SetWindSpeedDisp( 0 );

        // Runs every command for this cycle and hands each to GameCommand.Release. A command left
        // from an earlier cycle throws a desync exception.
        for ( int i = 0; i < this.QueuedGameCommands.Count; i++ ) {
            GameCommand queuedCommand = this.QueuedGameCommands[i];
            if ( queuedCommand.GameCycleToExecute == this.GameCycle ) {
                queuedCommand.Execute( this );
                this.QueuedGameCommands.RemoveAt( i );
                GameCommand.Release( queuedCommand );
                this.ExecutedCommandCount++;
                i--;
            } else if ( queuedCommand.GameCycleToExecute < this.GameCycle )
                throw new System.Exception( "Desync: queuedCommand.GameCycleToExecute = " + queuedCommand.GameCycleToExecute + ", this.GameCycle = " + this.GameCycle + ", this.BoardIndex = " + this.BoardIndex );
        }

        if ( this.PlayerRelationship == PlayerRelationship.VSRace && this.ActionDifficultyData != null ) {
            // Winning needs a score strictly above the target.
            if ( this.BoardScore > this.ActionDifficultyData.VSRace_ScoreTarget )
                this.SetGameOver( true );
        }

        // A command may have ended the game, in which case the board syncs and stops here.
        if ( this.IsGameOver ) {
            this.SyncAtCycle( isLocal, isNetworkPlay );
            return false;
        }

        this.GameSecondCycleCount++;
        if ( this.GameSecondCycleCount >= 59 ) {
            this.GameSecondCycleCount = 0;
            this.GameSecond++;
            if ( this.IsEligibleForAchievementsNonSim )
                StatisticSet.RecordSecondPlayed( 1 );
            if ( Game.Instance.CurrentGameBoard == this )
                Game.Instance.TotalInGameSeconds++;
        }

        // No objectives counts as fulfilled. Puzzles check objectives against this board, while
        // other boards use the collection's own IsFulfilled.
        bool winFulfilled = !this.SpecialWinObjective.HasObjectives;
        if ( !winFulfilled ) {
            if ( this.GameStyles.Contains( GameStyle.Puzzle ) )
                winFulfilled = this.SpecialWinObjective.GetIsFulfilledForBoard( this );
            else
                winFulfilled = this.SpecialWinObjective.IsFulfilled;
        }
        bool lossFulfilled = !this.SpecialLossObjective.HasObjectives;
        if ( !lossFulfilled ) {
            if ( this.GameStyles.Contains( GameStyle.Puzzle ) )
                lossFulfilled = this.SpecialLossObjective.GetIsFulfilledForBoard( this );
            else
                lossFulfilled = this.SpecialLossObjective.IsFulfilled;
        }

        // When time runs out the result is winFulfilled, so boards without win objectives win by
        // surviving.
        if ( this.TimeLimit > 0 && this.GameSecond >= this.TimeLimit ) {
            if ( !this.IsGameOver )
                this.SetGameOver( winFulfilled );
        }
        // A cleared puzzle wins if the objectives are met. Otherwise it loses after 61 more
        // cycles, counted in the gameOverSkipCount shared with the move limit.
        if ( !this.GetHasRemainingBlocks() && this.GameStyles.Contains( GameStyle.Puzzle ) ) {
            if ( !this.IsGameOver ) {
                if ( winFulfilled )
                    this.SetGameOver( true );
                else {
                    this.gameOverSkipCount++;
                    if ( this.gameOverSkipCount > 60 )
                        this.SetGameOver( false );
                }
            }
        }
        // The move-limit loss waits until no streams exist and every block has claimed a tile. Any
        // unsettled block resets the wait and returns.
        if ( this.MoveLimit > 0 && this.MoveLimit <= this.NumberOfMoves ) {
            if ( this.Streams.Count == 0 ) {
                foreach ( Block block in this.Blocks ) {
                    if ( block.ClaimedTile == null ) {
                        this.gameOverSkipCount = 0;
                        return true;
                    }
                }
                this.gameOverSkipCount++;
                if ( this.gameOverSkipCount > 60 ) {
                    if ( !this.IsGameOver )
                        this.SetGameOver( false );
                }
            }
        }
        // Loss is checked before win, so when both are fulfilled in the same cycle the board
        // loses.
        if ( !this.IsGameOver ) {
            if ( this.SpecialLossObjective.HasObjectives && lossFulfilled )
                this.SetGameOver( false );
            else if ( this.SpecialWinObjective.HasObjectives && winFulfilled )
                this.SetGameOver( true );
        }
        return true;
    }

    private void CheckVictoryForAdventureImplications() {
        // A node's level is played in GameMode.Normal (the map shows in GameMode.Adventure), so
        // the board's own flag tells an adventure level.
        if ( this.IsAdventureGame && Game.Instance.CurrentAdventure != null ) {
            AdventureMapNode victoryNode = null;
            if ( this.BoardPath != "" ) { //mark this level as visited
                // The adventure node is found by file name, not by full path.
                victoryNode = Game.Instance.CurrentAdventure.GetNodeByLevelFileName( this.FileName );
                if ( victoryNode != null )
                    victoryNode.HasBeenCompleted = true;
            }

            Game.Instance.CurrentAdventureState.StartNewBatchOfCollectibles();

            if ( victoryNode != null && victoryNode.GivesFinalLevelCollectible ) {
                Game.Instance.CurrentAdventureState.AddToCollectibleType( AdventureCollectibleTypeData.FinalLevelCollectibleType, 1, true );
            } else {
                // Makes 1 to 3 types but loops 0 to that number inclusive, so 2 gives three
                // grants. Each is 10 to 499 divided by 2, that is 5 to 249. The same type may come
                // up more than once.
                int NumberOfTypesToGetThisTime = Configuration.PermanentRandom.Next( 1, 4 );
                for ( int i = 0; i <= NumberOfTypesToGetThisTime; i++ ) {
                    AdventureCollectibleType act = Game.Instance.CurrentAdventure.GenerallyAvailableAdventureCollectibleTypes[Configuration.PermanentRandom.Next( 0, Game.Instance.CurrentAdventure.GenerallyAvailableAdventureCollectibleTypes.Count )];
                    int amountToGive = Configuration.PermanentRandom.Next( 10, 500 );
                    amountToGive /= NumberOfTypesToGetThisTime; //lower the total amount of collectibles you get in any given round; this should even it out if you get multiple types
                    Game.Instance.CurrentAdventureState.AddToCollectibleType( act, amountToGive, true );
                }
            }

            Game.Instance.CurrentAdventureState.Save();
        }
    }

    /// <summary>
    /// Registers a block. A null block is ignored, and a repeated GameBoardBlockID replaces the
    /// earlier map entry while the list gains another element. Bubbles outside water skip
    /// formation.
    /// </summary>
    public void AddBlock( Block B, bool AddToScore, bool CountForBlockDroppedObjective ) {
        if ( B == null )
            return;
        this.BlocksByID[B.GameBoardBlockID] = B;
        this.Blocks.Add( B );
        switch ( B.Special ) {
            case SpecialBlockType.MagnetBlue:
            case SpecialBlockType.MagnetRed:
                this.Magnets.Add( B );
                break;
            case SpecialBlockType.Bubble:
                if ( !this.GameStyles.Contains( GameStyle.Water ) )
                    B.SkipsFormation = true;
                break;
        }
        if ( CountForBlockDroppedObjective )
            B.ShouldBeCountedForBlockDropping = true;
        if ( AddToScore && !this.GameStyles.Contains( GameStyle.LineClear ) )
            B.ShouldBeCountedForBlockAddedScoring = true;
        if ( this.IsEligibleForAchievementsNonSim )
            StatisticSet.RecordBlockAddedToBoard();
    }

    /// <summary>
    /// True only for the player's own non-tutorial board with no AI, outside the level editor and
    /// editor testing.
    /// </summary>
    public bool IsEligibleForAchievementsNonSim {
        get {
            return !this.IsTutorialLevel && Game.Instance.GameMode != GameMode.LevelEditorTest && Game.Instance.GameMode != GameMode.LevelEditor && this.AI == null &&
                ( !NetworkHandling.Instance.IsNetworkPlay || this.BoardIndex == NetworkHandling.Instance.LocalPlayerNumber );
        }
    }

    /// <summary>
    /// Quick games are always allowed, custom games never, and other games follow
    /// CanBePlayedInDemo. The description argument is left unchanged.
    /// </summary>
    public bool ContainsNonTrialContent( ref string DescriptionOfSpecificContentFound ) {
        if ( this.IsQuickGame )
            return false;
        if ( this.IsCustomGame )
            return true;
        return !this.CanBePlayedInDemo;
    }

    /// <summary>
    /// Plain colour, special and group counts are seeded in the constructor. The by-method
    /// dictionaries are created on first use.
    /// </summary>
    public Dictionary<BlockClearingMethod, int> BlockClearCountsByMethod = new Dictionary<BlockClearingMethod, int>();
    public Dictionary<BlockColor, int> BlockClearCountsByColor = new Dictionary<BlockColor, int>();
    public Dictionary<BlockColor, Dictionary<BlockClearingMethod, int>> BlockClearCountsByColorAndMethod = new Dictionary<BlockColor, Dictionary<BlockClearingMethod, int>>();
    public Dictionary<SpecialBlockType, int> BlockClearCountsBySpecialType = new Dictionary<SpecialBlockType, int>();
    public Dictionary<SpecialBlockType, Dictionary<BlockClearingMethod, int>> BlockClearCountsBySpecialTypeAndMethod = new Dictionary<SpecialBlockType, Dictionary<BlockClearingMethod, int>>();
    public Dictionary<SpecialBlockGroup, int> BlockClearCountsBySpecialGroup = new Dictionary<SpecialBlockGroup, int>();
    public Dictionary<SpecialBlockGroup, Dictionary<BlockClearingMethod, int>> BlockClearCountsBySpecialGroupAndMethod = new Dictionary<SpecialBlockGroup, Dictionary<BlockClearingMethod, int>>();

    public int TotalBlocksCured = 0;
    public int TotalBlocksSickened = 0;

    public int TotalBlocksUncharred = 0;
    public int TotalBlocksCharred = 0;

    public int TotalChains = 0;
    public Dictionary<int, int> ChainsByBlockCount = new Dictionary<int, int>();

    public int TotalCombosOfMoreThanOneChain = 0;
    public Dictionary<int, int> CombosByBlockCount = new Dictionary<int, int>();
    public Dictionary<int, int> CombosByChainCount = new Dictionary<int, int>();
    public Dictionary<int, int> CombosByDepth = new Dictionary<int, int>();
    public Dictionary<int, int> LineClearsBySimultaneousLineCount = new Dictionary<int, int>();

    /// <summary>
    /// Adds to the counts of the block's own board, which need not be this one. Blocks with no
    /// board are ignored. Method-specific counts are kept only when the clearing method is known.
    /// </summary>
    public void CountBlockForClearingObjectives( Block block ) {
        if ( block.Board == null )
            return; //this is an edit mode block...check for null in case of the test level loaded in edit mode; those can do some weird things
        SpecialBlockGroup? specialGroup = SpecialBlockGroupData.GetGroupForType( block.Special );
        block.Board.TotalBlocksCleared++;
        if ( block.MethodByWhichIWasCleared.HasValue ) {
            if ( !block.Board.BlockClearCountsByMethod.ContainsKey( block.MethodByWhichIWasCleared.Value ) )
                block.Board.BlockClearCountsByMethod[block.MethodByWhichIWasCleared.Value] = 1;
            else {
                int count = block.Board.BlockClearCountsByMethod[block.MethodByWhichIWasCleared.Value];
                block.Board.BlockClearCountsByMethod[block.MethodByWhichIWasCleared.Value] = count + 1;
            }
            if ( block.BlockColor != null ) {
                if ( !block.Board.BlockClearCountsByColorAndMethod.ContainsKey( block.BlockColor ) )
                    block.Board.BlockClearCountsByColorAndMethod[block.BlockColor] = new Dictionary<BlockClearingMethod, int>();
                if ( !block.Board.BlockClearCountsByColorAndMethod[block.BlockColor].ContainsKey( block.MethodByWhichIWasCleared.Value ) )
                    block.Board.BlockClearCountsByColorAndMethod[block.BlockColor][block.MethodByWhichIWasCleared.Value] = 1;
                else {
                    int count = block.Board.BlockClearCountsByColorAndMethod[block.BlockColor][block.MethodByWhichIWasCleared.Value];
                    block.Board.BlockClearCountsByColorAndMethod[block.BlockColor][block.MethodByWhichIWasCleared.Value] = count + 1;
                }
            }
            if ( block.Special != SpecialBlockType.None && block.Special != SpecialBlockType.Length ) {
                if ( !block.Board.BlockClearCountsBySpecialTypeAndMethod.ContainsKey( block.Special ) )
                    block.Board.BlockClearCountsBySpecialTypeAndMethod[block.Special] = new Dictionary<BlockClearingMethod, int>();
                if ( !block.Board.BlockClearCountsBySpecialTypeAndMethod[block.Special].ContainsKey( block.MethodByWhichIWasCleared.Value ) )
                    block.Board.BlockClearCountsBySpecialTypeAndMethod[block.Special][block.MethodByWhichIWasCleared.Value] = 1;
                else {
                    int count = block.Board.BlockClearCountsBySpecialTypeAndMethod[block.Special][block.MethodByWhichIWasCleared.Value];
                    block.Board.BlockClearCountsBySpecialTypeAndMethod[block.Special][block.MethodByWhichIWasCleared.Value] = count + 1;
                }
                if ( specialGroup != null ) {
                    if ( !block.Board.BlockClearCountsBySpecialGroupAndMethod.ContainsKey( (SpecialBlockGroup)specialGroup ) )
                         block.Board.BlockClearCountsBySpecialGroupAndMethod[(SpecialBlockGroup)specialGroup] = new Dictionary<BlockClearingMethod, int>();
                    if ( !block.Board.BlockClearCountsBySpecialGroupAndMethod[(SpecialBlockGroup)specialGroup].ContainsKey( block.MethodByWhichIWasCleared.Value ) )
                        block.Board.BlockClearCountsBySpecialGroupAndMethod[(SpecialBlockGroup)specialGroup][block.MethodByWhichIWasCleared.Value] = 1;
                    else {
                        int count = block.Board.BlockClearCountsBySpecialGroupAndMethod[(SpecialBlockGroup)specialGroup][block.MethodByWhichIWasCleared.Value];
                        block.Board.BlockClearCountsBySpecialGroupAndMethod[(SpecialBlockGroup)specialGroup][block.MethodByWhichIWasCleared.Value] = count + 1;
                    }
                }
            }
        }
        if ( block.BlockColor != null ) {
            // Reads with the indexer, relying on the constructor having seeded every colour.
            int colorCount = block.Board.BlockClearCountsByColor[block.BlockColor];
            block.Board.BlockClearCountsByColor[block.BlockColor] = colorCount + 1;
        }
        if ( block.Special != SpecialBlockType.None && block.Special != SpecialBlockType.Length ) {
            int specialCount = block.Board.BlockClearCountsBySpecialType[block.Special];
            block.Board.BlockClearCountsBySpecialType[block.Special] = specialCount + 1;
            if ( specialGroup != null ) {
                int specialGroupCount = block.Board.BlockClearCountsBySpecialGroup[(SpecialBlockGroup)specialGroup];
                block.Board.BlockClearCountsBySpecialGroup[(SpecialBlockGroup)specialGroup] = specialGroupCount + 1;
            }
        }
        if ( this.IsEligibleForAchievementsNonSim )
            StatisticSet.RecordBlockClear( block.BlockColor, block.Special, block.MethodByWhichIWasCleared );
    }

    /// <summary>
    /// Records a cleared chain. The first chain of a combo saves the starting score and depth, and
    /// later chains raise the depth if deeper.
    /// </summary>
    public void CountChainForClearingObjectives( Chain Chain ) {
        this.TotalChains++;
        if ( this.ChainsByBlockCount.ContainsKey( Chain.BlocksInChainCount ) ) {
            int blocksInChainCount = Chain.BlocksInChainCount;
            this.ChainsByBlockCount[blocksInChainCount] = this.ChainsByBlockCount[blocksInChainCount] + 1;
        } else {
            this.ChainsByBlockCount[Chain.BlocksInChainCount] = 1;
        }
        this.BlocksInCurrentCombo += Chain.BlocksInChainCount;
        this.ChainsInCurrentCombo.Add( Chain );
        if ( !this.HasOngoingCombo ) {
            this.ScoreAtBeginningOfCombo = this.BoardScore;
            this.GreatestDepthInCurrentCombo = Chain.ChainNumberWithoutBonuses;
            this.HasOngoingCombo = true;
        } else {
            if ( this.GreatestDepthInCurrentCombo < Chain.ChainNumberWithoutBonuses )
                this.GreatestDepthInCurrentCombo = Chain.ChainNumberWithoutBonuses;
        }
        if ( this.IsEligibleForAchievementsNonSim )
            StatisticSet.RecordChain( Chain.BlocksInChainCount, true );
    }
    private int BlocksInCurrentCombo = 0;
    private List<Chain> ChainsInCurrentCombo = new List<Chain>();
    public bool HasOngoingCombo = false;
    public long ScoreAtBeginningOfCombo = 0;
    public int GreatestDepthInCurrentCombo = 0;
    /// <summary>
    /// Records the finished combo's block, chain and depth counts plus its score gain, then resets
    /// the combo. Depth without bonuses goes into the histogram, while the deepest depth including
    /// bonuses goes only to statistics.
    /// </summary>
    public void CountCurrentComboForClearingObjectives() {
        if ( !this.HasOngoingCombo )
            return;
        if ( this.ChainsInCurrentCombo.Count > 1 )
            this.TotalCombosOfMoreThanOneChain++;

        int numberOfChainsInThisCombo = 0;
        int greatestDepthInThisCombo = 0;
        int greatestTotalDepthInThisCombo = 0;
        foreach ( Chain c in this.ChainsInCurrentCombo ) {
            numberOfChainsInThisCombo++;
            if ( greatestDepthInThisCombo < c.ChainNumberWithoutBonuses )
                greatestDepthInThisCombo = c.ChainNumberWithoutBonuses;
            if ( greatestTotalDepthInThisCombo < c.ChainNumber ) //because this DOES include bonuses
                greatestTotalDepthInThisCombo = c.ChainNumber;
        }
        if ( this.CombosByBlockCount.ContainsKey( this.BlocksInCurrentCombo ) )
            this.CombosByBlockCount[this.BlocksInCurrentCombo] = this.CombosByBlockCount[this.BlocksInCurrentCombo] + 1;
        else
            this.CombosByBlockCount[this.BlocksInCurrentCombo] = 1;
        if ( this.CombosByChainCount.ContainsKey( numberOfChainsInThisCombo ) )
            this.CombosByChainCount[numberOfChainsInThisCombo] = this.CombosByChainCount[numberOfChainsInThisCombo] + 1;
        else
            this.CombosByChainCount[numberOfChainsInThisCombo] = 1;
        if ( this.CombosByDepth.ContainsKey( greatestDepthInThisCombo ) )
            this.CombosByDepth[greatestDepthInThisCombo] = this.CombosByDepth[greatestDepthInThisCombo] + 1;
        else
            this.CombosByDepth[greatestDepthInThisCombo] = 1;
        if ( this.IsEligibleForAchievementsNonSim )
            StatisticSet.RecordCombo( this.BlocksInCurrentCombo, numberOfChainsInThisCombo, greatestDepthInThisCombo, this.BoardScore - this.ScoreAtBeginningOfCombo, 0, greatestTotalDepthInThisCombo );
        this.BlocksInCurrentCombo = 0;
        this.ChainsInCurrentCombo.Clear();
        this.HasOngoingCombo = false;
    }

    private int numberOfFramesWithOngoingComboAndNoIndicationThatItWillContinue = 0;
    /// <summary>
    /// Closes the combo once no streams remain and no block is falling hard or dying for more than
    /// COMBO_INACTIVITY_THRESHOLD consecutive calls. While streams exist the counter is neither
    /// advanced nor reset.
    /// </summary>
    public void CheckCurrentCombo() {
        if ( !this.HasOngoingCombo ) {
            this.numberOfFramesWithOngoingComboAndNoIndicationThatItWillContinue = 0;
            return;
        }
        if ( this.Streams.Count == 0 ) { //no streams
            foreach ( Block b in this.Blocks ) {
                Block block = (Block)b;
                if ( block.WillHaveHardLanding || block.DyingCountRemaining >= 0 ) {
                    this.numberOfFramesWithOngoingComboAndNoIndicationThatItWillContinue = 0;
                    return;
                }
            }
            this.numberOfFramesWithOngoingComboAndNoIndicationThatItWillContinue++;
            if ( this.numberOfFramesWithOngoingComboAndNoIndicationThatItWillContinue > COMBO_INACTIVITY_THRESHOLD ) { //let some time pass to give it a chance
                this.CountCurrentComboForClearingObjectives();
                this.numberOfFramesWithOngoingComboAndNoIndicationThatItWillContinue = 0;
            }
            
        }
    }

    /// <summary>
    /// Fills the first empty slot. When all five are full, the item is dropped without notice.
    /// </summary>
    public void AddUsableItem( UsableItemDefinition ItemDefinition ) {
        for ( int i = 0; i < MAX_ITEM_PALETTE_SIZE; i++ )
            if ( this.ItemsInPalette[i] == null ) {
                this.ItemsInPalette[i] = ItemDefinition;
                break;
            }
    }

    /// <summary>
    /// Shifts later items left and clears the last slot, so [A, B, C, -, -] with index 1 becomes
    /// [A, C, -, -, -]. Out-of-range indices do nothing.
    /// </summary>
    public void RemoveUsableItem( int PaletteIndex ) {
        if ( PaletteIndex < 0 || PaletteIndex >= MAX_ITEM_PALETTE_SIZE )
            return;
        for ( int i = PaletteIndex; i >= 0 && i < MAX_ITEM_PALETTE_SIZE - 1; i++ ) {
            this.ItemsInPalette[i] = this.ItemsInPalette[i + 1];
        }
        this.ItemsInPalette[MAX_ITEM_PALETTE_SIZE - 1] = null;
    }

    /// <summary>
    /// Matches on serialised strings, so separate definitions with identical content count as the
    /// same item.
    /// </summary>
    public bool UsableItemIsAvailable( UsableItemDefinition ItemDefinition ) {
        if ( ItemDefinition == null ) return false;
        string CheckString = ItemDefinition.SerializeToString();
        for ( int i = 0; i < MAX_ITEM_PALETTE_SIZE; i++ ) {
            if ( this.ItemsInPalette[i] == null ) {
                continue;
            }
            if ( this.ItemsInPalette[i].SerializeToString() == CheckString ) return true;
        }
        return false;
    }

    public bool AnyUsableItemIsAvailable() {
        for ( int i = 0; i < MAX_ITEM_PALETTE_SIZE; i++ )
            if ( this.ItemsInPalette[i] != null )
                return true;
        return false;
    }


    private static Color gridColorNormal = Color.white;
    private static Color gridColorEditor = Color.yellow;
    private static Color gridColorWin = ColorMath.LightGreen;
    private static Color gridColorLose = Color.red;
    private static Color gridColorLoseTutorial = Color.yellow;
    /// <summary>
    /// Green for victory, yellow for a tutorial-friendly loss or the editor, red for other losses,
    /// white otherwise.
    /// </summary>
    public Color GridColor {
        get {
            if ( this.IsGameOver ) {
                if ( this.IsVictory )
                    return gridColorWin;
                else if ( this.HasTutorialFriendlyLoss )
                    return gridColorLoseTutorial;
                else
                    return gridColorLose;
            } else {
                switch ( Game.Instance.GameMode ) {
                    case GameMode.LevelEditor:
                        return gridColorEditor;
                    default:
                        return gridColorNormal;
                }
            }
        }
    }


    public ZenmevelPoint MouseCursorZenmevelPointSim;
    public ZenmevelPoint PriorDragMouseCursorZenmevelPointSim;
    private static ZenmevelButtonClickDelegate cornerButtonResultDelegateUp;
    private static ZenmevelButtonClickDelegate cornerButtonResultDelegateDown;



    /// <summary>
    /// Picks after-win, after-loss or during-play text by the board's state and reports whether it
    /// is non-empty.
    /// </summary>
    public bool HasLevelTextForCurrentState {
        get {
            if ( this.IsGameOver ) {
                if ( this.IsVictory )
                    return this.AfterWinText != "";
                else
                    return this.AfterLossText != "";
            } else
                return this.DuringPlayText != "";
        }
    }
}
