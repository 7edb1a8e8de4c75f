/*
 * Represents a queued game action made of a command type, the game cycle it targets, a board
 * index, a session index and up to four payload arrays. Create and CreateFromStateString take
 * instances from one static pool, callers attach arguments with the Fill methods, and Release
 * hands the instance back for reuse. Execute applies the command to a board by switching on Type
 * and reading that case's arguments from the payload arrays; when the needed array is missing or
 * too short, the case does nothing. CreateStateString and CreateFromStateString convert a command
 * to and from a '|'-separated text form, with '#' between array elements.
 */
using System;
using System.Text;

public class GameCommand {

    public GameCommandType Type;

    /// <summary>
    /// Carried and serialized with the command; Execute itself never reads it.
    /// </summary>
    public int GameCycleToExecute = 0;
    /// <summary>
    /// Stored as a byte, so a serialized value outside 0 to 255 fails to parse in
    /// CreateFromStateString.
    /// </summary>
    public byte BoardIndex = 0;
    public int GameSessionIndex = 0;

    /// <summary>
    /// Payload arrays stay null unless filled. Each case in Execute expects its own layout and
    /// ignores the command when its array is null or too short.
    /// </summary>
    public bool[] BoolData = null;
    public string[] StringData = null;
    public int[] IntData = null;
    public long[] LongData = null;

    public GameCommand() { }

    /// <summary>
    /// One pool shared by every GameCommand: Create and CreateFromStateString draw from it, and
    /// Release returns instances to it.
    /// </summary>
    private static readonly GameCommandAllocationPool pool = new GameCommandAllocationPool();
    /// <summary>
    /// Sets only the header fields. The payload arrays come back null from the pool, so callers
    /// attach arguments afterwards with FillBool, FillInt, FillLong or FillString.
    /// </summary>
    public static GameCommand Create( GameCommandType Type, int GameCycleToExecute, byte BoardIndex,
                                      int GameSessionIndex ) {
        GameCommand GC = pool.GetNextFreeItem();
        GC.Type = Type;
        GC.GameCycleToExecute = GameCycleToExecute;
        GC.BoardIndex = BoardIndex;
        GC.GameSessionIndex = GameSessionIndex;

        return GC;
    }

    /// <summary>
    /// After release the pool may hand the same instance out again with all fields reset, so the
    /// caller must drop its reference.
    /// </summary>
    public static void Release( GameCommand command ) {
        pool.Release( command );
    }

    /// <summary>
    /// Cases that look up a block ID return at once when the ID is absent from Board.BlocksByID. A
    /// Type with no case, such as None, does nothing.
    /// </summary>
    public void Execute( GameBoard Board ) {
        //now we execute the item itself
        switch ( Type ) {

            // IntData holds one SpecialBlockGroup value per block. Blocks are created above the
            // board in consecutive columns starting from a random column and wrapping to column 0.
            // Each time placement comes back round to the start column, the following blocks go
            // one 47000 step higher. Example with Width 6, start column 4 and eight entries:
            // columns 4, 5, 0, 1, 2 and 3 at Y -141000, then columns 4 and 5 at Y -188000.
            case GameCommandType.GarbageDrops: {
                    if ( IntData != null && IntData.Length >= 1 ) {
                        int randomStartCol = Board.RandomForGeneratingBlocks.Next( 0, Board.Width );
                        int posY = -141000;
                        int posX = randomStartCol;
                        for ( int i = 0; i < IntData.Length; i++ ) {
                            // The X position is the column times 47000, and the same column is
                            // passed as the block's column.
                            Board.AddBlock( Board.CreateSpecialBlock( posX * 47000, posY, posX, (SpecialBlockGroup)IntData[i] ), false, true );
                            posX++;
                            if ( posX >= Board.Width ) posX = 0;
                            if ( posX == randomStartCol ) {
                                posY -= 47000;
                            }
                        }
                    }
                }
                break;

            // IntData[0] is added to the fall speed increase and may be negative; the result is
            // clamped so it never drops below 1. Example: a current value of 3 and an entry of -5
            // give -2, which is raised to 1.
            case GameCommandType.SpeedUp: {
                    if ( IntData != null && IntData.Length >= 1 ) {
                        Board.BlockFallSpeedIncrease += IntData[0];
                        if ( Board.BlockFallSpeedIncrease < 1 ) Board.BlockFallSpeedIncrease = 1;
                    }
                }
                break;

            // IntData holds indexes into BlockColor.AllColors. Out-of-range indexes are skipped,
            // and each valid entry explodes at most one block of that color.
            case GameCommandType.VaporizeByColor: {
                    if ( IntData != null && IntData.Length >= 1 ) {
                        int colorIndex = 0;
                        Block lowestBlock = null;
                        for ( int i = 0; i < IntData.Length; i++ ) {
                            colorIndex = IntData[i];
                            if ( colorIndex < 0 || colorIndex >= BlockColor.AllColors.Count ) {
                                continue;
                            }
                            BlockColor Color = BlockColor.AllColors[colorIndex];

                            lowestBlock = null;
                            foreach ( Block block in Board.Blocks ) {
                                // A candidate must not already be dying (DyingCountRemaining below
                                // 0), must not be in a chain, must have the wanted color and must
                                // not be special.
                                if ( block.DyingCountRemaining >= 0 || block.CurrentChain != null ||
                                     block.BlockColor != Color ||
                                     block.Special != SpecialBlockType.None ) {
                                    continue;
                                }
                                if ( lowestBlock == null ) {
                                    lowestBlock = block;
                                    continue;
                                }
                                // A candidate replaces the current pick when its column's dire
                                // level is lower than the pick's, or otherwise when its YSim is
                                // lower.
                                if ( Board.ColumnDireLevels[block.Column] < Board.ColumnDireLevels[lowestBlock.Column] ) {
                                    lowestBlock = block;
                                } else if ( block.YSim < lowestBlock.YSim ) {
                                    lowestBlock = block;
                                }
                            }
                            if ( lowestBlock != null ) {
                                // Setting 0 marks the block as dying, so the filter above skips it
                                // afterwards. A repeated color index in IntData therefore picks a
                                // different block.
                                lowestBlock.DyingCountRemaining = 0;
                                lowestBlock.Explode();
                            }
                        }
                    }
                }
                break;

            // Each valid color index adds one place-color-block item to Board, so a repeated index
            // grants that item more than once. Out-of-range indexes are skipped.
            case GameCommandType.AddItemsPlaceColorBlock: {
                    if ( IntData != null && IntData.Length >= 1 ) {
                        int colorIndex = 0;
                        for ( int i = 0; i < IntData.Length; i++ ) {
                            colorIndex = IntData[i];
                            if ( colorIndex < 0 || colorIndex >= BlockColor.AllColors.Count ) {
                                continue;
                            }
                            BlockColor Color = BlockColor.AllColors[colorIndex];

                            Board.AddUsableItem( new PlaceColorBlockUsableItemDefinition( Color, false ) );
                        }
                    }
                }
                break;

            // IntData[0] is the target BlockDirection and IntData[1] is the block ID. SetDirection
            // is called only when the direction actually changes.
            case GameCommandType.BlockChangedDirection: {
                    if ( IntData != null && IntData.Length >= 2 ) {
                        int blockID = IntData[1];
                        if ( !Board.BlocksByID.ContainsKey( blockID ) ) return;
                        Block Block = Board.BlocksByID[blockID];
                        BlockDirection goalDirection = (BlockDirection)IntData[0];
                        if ( Block.Direction != goalDirection ) {
                            Block.SetDirection( goalDirection, false );
                        }
                    }
                }
                break;
            // IntData[0] is the ID of the block whose emission is triggered.
            case GameCommandType.BlockEmission: {
                    if ( IntData != null && IntData.Length >= 1 ) {
                        int blockID = IntData[0];
                        if ( !Board.BlocksByID.ContainsKey( blockID ) ) return;
                        Block Block = Board.BlocksByID[blockID];
                        Block.DoPlayerEmission();
                    }
                }
                break;
            // IntData[0] is the block ID.
            case GameCommandType.BlockJump: {
                    if ( IntData != null && IntData.Length >= 1 ) {
                        int blockID = IntData[0];
                        if ( !Board.BlocksByID.ContainsKey( blockID ) ) return;
                        Block Block = Board.BlocksByID[blockID];

                        //don't do a jump if the block is already doing something
                        if ( Block.LastYSim == Block.YSim ) {
                            Block.CurrentFallRate = 0;
                            Block.CurrentJumpRate = 11750;
                            Block.CurrentJumpRemaining = 94000;
                        }
                    }
                }
                break;
            // IntData[0] is the block ID; the command passes no direction, only the block.
            case GameCommandType.BlockSwap: {
                    if ( IntData != null && IntData.Length >= 1 ) {
                        int blockID = IntData[0];
                        if ( !Board.BlocksByID.ContainsKey( blockID ) ) return;
                        Block Block = Board.BlocksByID[blockID];

                        Block.TrySwapByDirection();
                    }
                }
                break;

            // IntData holds the owning board's index, the item's slot index, and the x and y tile
            // coordinates on Board. StringData[0] is the serialized item definition. The owning
            // board can differ from Board, which is where the item is used.
            case GameCommandType.ItemUse: {
                    //actually use the item, if it is still there
                    if ( IntData == null || IntData.Length < 4 ) return;
                    if ( StringData == null || StringData.Length < 1 ) return;
                    int boardIndex = IntData[0];
                    // The owning board index must lie within Game.Instance.GameBoards, and x and y
                    // must fall inside Board.Tiles; anything out of range drops the command.
                    if ( boardIndex < 0 || boardIndex >= Game.Instance.GameBoards.Count ) return;
                    GameBoard itemBoard = Game.Instance.GameBoards[boardIndex];
                    int itemIndex = IntData[1];
                    int x = IntData[2];
                    int y = IntData[3];
                    if ( x < 0 || x >= Board.Tiles.GetLength( 0 ) || y < 0 || y >= Board.Tiles.GetLength( 1 ) ) return;
                    string definitionString = StringData[0];

                    UsableItemDefinition definition = UsableItemDefinition.DeserializeFromString( definitionString );
                    if ( definition == null ) return; //we got garbage data somehow

                    // The item must still be available on the owning board. It is removed by its
                    // slot index only when UseTargeted reports it was consumed, so a use that
                    // fails leaves the item in place.
                    if ( itemBoard.UsableItemIsAvailable( definition ) ) {
                        if ( definition.IsCoopItem ) {
                            //don't attempt to use a coop item that you yourself sent across the network
                            if ( Board.BoardIndex == itemBoard.BoardIndex ) return;
                        }
                        bool itemWasConsumed = definition.UseTargeted( Board.Tiles[x, y] );
                        if ( itemWasConsumed ) {
                            itemBoard.RemoveUsableItem( itemIndex );
                        }
                    }
                }
                break;

            // BoolData[0] and BoolData[1] go to SetIsFastForwarding as the two fast-forward flags,
            // with "GC" as the third argument.
            case GameCommandType.SetFastForwards: {
                    if ( BoolData != null && BoolData.Length >= 2 ) {
                        bool NewIsFastForwarding = BoolData[0];
                        bool NewIsFastForwardingRespectingSoundEffects = BoolData[1];
                        Board.SetIsFastForwarding( NewIsFastForwarding, NewIsFastForwardingRespectingSoundEffects, "GC", false );
                    }
                }
                break;

            // BoolData[0] is the victory flag handed to Board.SetGameOver.
            case GameCommandType.ClaimVictoryOrDefeat: {
                    if ( BoolData != null && BoolData.Length >= 1 ) {
                        bool IsVictory = BoolData[0];
                        Board.SetGameOver( IsVictory );
                    }
                }
                break;

            // BoolData[0] is the win flag and BoolData[1] is the from-network flag. Unlike
            // ClaimVictoryOrDefeat, this case sets the game-over fields directly and returns if
            // the board is already over, so only the first such command on a board takes effect.
            case GameCommandType.SetGameOver: {
                    if ( BoolData != null && BoolData.Length >= 2 ) {
                        bool ToWin = BoolData[0];
                        bool FromNetwork = BoolData[1];
                        if ( Board.IsGameOver ) return;
                        Board.IsGameOver = true;
                        Board.IsVictory = ToWin;
                        Board.AfterGameOver( FromNetwork, false );
                    }
                }
                break;

        }
    }

    //used by the constructor methods to quickly fill these fields
    public void FillBool( params bool[] FillData ) {
        // The params array is stored as is, not copied. FillInt(1, 2) stores a fresh array, but
        // passing an existing array shares it with the caller, so later changes to that array
        // change the command.
        this.BoolData = FillData;
    }

    public void FillString( params string[] FillData ) {
        this.StringData = FillData;
    }

    public void FillInt( params int[] FillData ) {
        this.IntData = FillData;
    }

    public void FillLong( params long[] FillData ) {
        this.LongData = FillData;
    }

    /// <summary>
    /// These getters do no bounds or null check: the array must have been filled and the index must
    /// be valid, or the access throws.
    /// </summary>
    public bool GetBool( int index ) {
        bool result = BoolData[index];
        return result;
    }

    public int GetInt( int index ) {
        return IntData[index];
    }

    public string GetString( int index ) {
        return StringData[index];
    }

    /// <summary>
    /// Builds Type|GameCycleToExecute|BoardIndex|bools|ints|longs|strings|GameSessionIndex, with
    /// '#' between array elements and an empty section for a null or empty array. Example: a
    /// SpeedUp command (type 12) for cycle 300 on board 1, with IntData {5} and session 2, becomes
    /// "12|300|1||5|||2".
    /// </summary>
    public string CreateStateString() {
        // When BoolData, IntData and StringData are all null, the result is the empty string,
        // which CreateFromStateString turns back into null.
        if ( BoolData == null && IntData == null && StringData == null )
            return "";
        //the 0 element will be the command's type
        StringBuilder result = new StringBuilder();
        result.Append( ( (ushort)this.Type ).ToString() );
        result.Append( "|" );

        //the 1 element will be the command's execution frame
        result.Append( this.GameCycleToExecute );
        result.Append( "|" );
        //the 2 element will be the board index
        result.Append( this.BoardIndex );
        result.Append( "|" );

        bool first;
        //the 3 element will be the contents of the BoolData list
        if ( BoolData != null ) {
            first = true;
            foreach ( bool val in BoolData ) {
                if ( first ) first = false;
                else result.Append( "#" );
                result.Append( Configuration.WriteBool( val ) );
            }
        }
        result.Append( "|" );

        //the 4 element will be the contents of the IntData list
        if ( IntData != null ) {
            first = true;
            foreach ( int val in IntData ) {
                if ( first ) first = false;
                else result.Append( "#" );
                result.Append( val.ToString() );
            }
        }
        result.Append( "|" );

        //the 5 element will be the contents of the LongData list
        if ( LongData != null ) {
            first = true;
            foreach ( long val in LongData ) {
                if ( first ) first = false;
                else result.Append( "#" );
                result.Append( val.ToString() );
            }
        }
        result.Append( "|" );

        //the 6 element will be the contents of the StringData list
        if ( StringData != null ) {
            first = true;
            foreach ( string val in StringData ) {
                if ( first ) first = false;
                else result.Append( "#" );
                // Strings are written unescaped, so a value containing '|' or '#' would be split
                // apart when read back.
                result.Append( val );
            }
        }
        result.Append( "|" );

        //the 7 element will be the GameSessionIndex
        result.Append( this.GameSessionIndex );

        return result.ToString();
    }

    /// <summary>
    /// Reverses CreateStateString using a pooled instance. The input needs at least eight '|'
    /// pieces or the indexing throws, and Convert throws on numbers that do not parse. An empty
    /// section leaves its array null, so a command saved with an empty array reads back with null
    /// there.
    /// </summary>
    public static GameCommand CreateFromStateString( string StateString ) {
        if ( StateString == "" ) return null;

        string[] pieces = StateString.Split( '|' );
        GameCommand currentCommand = pool.GetNextFreeItem();
        // The type number is not checked against GameCommandType; a value with no case in Execute
        // does nothing there.
        currentCommand.Type = (GameCommandType)Convert.ToUInt16( pieces[0] );
        currentCommand.GameCycleToExecute = Convert.ToInt32( pieces[1] );
        currentCommand.BoardIndex = Convert.ToByte( pieces[2] );

        string[] commandPieces = null;
        if ( pieces[3].Length > 0 ) {
            //then we have some items in there
            commandPieces = pieces[3].Split( '#' );
            currentCommand.BoolData = new bool[commandPieces.Length];
            for ( int i = 0; i < commandPieces.Length; i++ ) currentCommand.BoolData[i] = Configuration.ReadBool( commandPieces[i] );
        }
        if ( pieces[4].Length > 0 ) {
            //then we have some items in there
            commandPieces = pieces[4].Split( '#' );
            currentCommand.IntData = new int[commandPieces.Length];
            for ( int i = 0; i < commandPieces.Length; i++ ) currentCommand.IntData[i] = Convert.ToInt32( commandPieces[i] );
        }
        if ( pieces[5].Length > 0 ) {
            //then we have some items in there
            commandPieces = pieces[5].Split( '#' );
            currentCommand.LongData = new long[commandPieces.Length];
            for ( int i = 0; i < commandPieces.Length; i++ ) currentCommand.LongData[i] = Convert.ToInt64( commandPieces[i] );
        }
        if ( pieces[6].Length > 0 ) {
            //then we have some items in there
            currentCommand.StringData = pieces[6].Split( '#' );
        }
        // An empty final piece leaves GameSessionIndex at the 0 the pool set.
        if ( pieces[7].Length > 0 ) {
            //then we have some items in there
            currentCommand.GameSessionIndex = Convert.ToInt32( pieces[7] );
        }
        return currentCommand;
    }


}

/// <summary>
/// Backed by ushort, matching the cast CreateStateString uses for the type number. Length sits
/// last, so its value, 13, is the number of members before it.
/// </summary>
public enum GameCommandType : ushort {
    None,
    GarbageDrops,
    BlockChangedDirection,
    BlockEmission,
    ItemUse,
    VaporizeByColor,
    AddItemsPlaceColorBlock,
    SetFastForwards,
    SetGameOver,
    BlockJump,
    BlockSwap,
    ClaimVictoryOrDefeat,
    SpeedUp,

    Length
}
