using System;

public class PlaceSpecialBlockUsableItemDefinition : UsableItemDefinition {

    public readonly SpecialBlockType SpecialType;

    private readonly string name;
    private readonly string tooltip;

    /// <summary>
    /// Name and tooltip are built once from the language current at construction and do not follow
    /// later language changes.
    /// </summary>
    public PlaceSpecialBlockUsableItemDefinition( SpecialBlockType SpecialType )
        : base( UsableItemType.PlaceSpecialBlock, SpecialType.ToString() ) {
        this.SpecialType = SpecialType;

        name = Language.Current.GetValue( "Items_Place" ) + " " + Language.Current.GetValue( "SBT_" + SpecialType.ToString() ) + " " + Language.Current.GetValue( "Items_Block" );
        tooltip = name + Environment.NewLine + Environment.NewLine + SpecialBlockGroupData.GetGroupDataForType( SpecialType ).Tooltip;
    }

    public override string Name {
        get {
            return name;
        }
    }

    public override string Tooltip {
        get {
            return tooltip;
        }
    }

    public override bool IsTargeted {
        get {
            return true;
        }
    }

    public override bool UseTargeted( GameBoardTile Tile ) {
        // Returning false means the item is not consumed, so it stays in the owner's list.
        if ( Tile == null ) return false;

        Block boardBlock = Tile.Board.GetPrimaryBlockOnCell( Tile.Row, Tile.Col );
        if ( boardBlock != null ) {
            //if there is a block here and it has special state, it cannot be upgraded
            if ( boardBlock.SpecialData != null ) return false;
        }

        //create a new block in the grid position of Tile.
        Block newBlock = Block.GetNextFree( Tile.Board );
        newBlock.SetX( Tile.XSim, true );
        newBlock.SetY( Tile.YSim, true );
        //we leave the block's grid cell unassigned at the moment, because it strangely gets assigned at some point later

        //make sure block is with the correct type and colour
        newBlock.SetBlockDesc( SpecialType, null );
        //the new item should always be facing the default direction the user would expect - up
        newBlock.SetDirection( BlockDirection.Up, false );

        // A block other than the tile's claimed block is simply removed. If the tile has a claimed
        // block, including when it is the block found here, that block is removed and the new one
        // takes over the claim.
        if ( boardBlock != null && ( Tile.ClaimedBlock == null || boardBlock != Tile.ClaimedBlock ) ) {
            //remove the block here, to get it out of the way
            boardBlock.Remove( true );
        } else if ( Tile.ClaimedBlock != null ) {
            //for now, swap with rather than overwrite claimed blocks - it involves a few more steps!
            Tile.ClaimedBlock.Remove( true );

            bool continueToAssignSwap = true;
            // On the bottom row, a type that cannot survive there leaves the tile unclaimed
            // instead.
            if ( Tile.Row == Tile.Board.Height - 1 ) {
                SpecialBlockGroupData gData = SpecialBlockGroupData.GetGroupDataForType( SpecialType );
                if ( gData != null && !gData.CanSurviveOnBottomRow ) {
                    continueToAssignSwap = false;
                }
            }
            if ( continueToAssignSwap ) {
                newBlock.ClaimedTile = Tile;
                Tile.ClaimedBlock = newBlock;
            }
        }

        Tile.Board.AddBlock( newBlock, false, true );

        // Always reports the item as consumed once placement reaches this point.
        return true;
    }

    /// <summary>
    /// Writes "type,specialType" as integers, which DeserializeFromTokens reads back.
    /// </summary>
    public override string SerializeToString() {
        return ( (int)Type ) + "," + ( (int)SpecialType );
    }

    public static UsableItemDefinition DeserializeFromTokens( string[] Tokens ) {
        SpecialBlockType SpecialType = (SpecialBlockType)Convert.ToInt32( Tokens[1] );
        // Returns the shared instance from the dictionary rather than a new one. An unregistered
        // type gives null.
        if ( UsableItemTypeData.SpecialBlockDictionary.ContainsKey( SpecialType ) ) {
            return UsableItemTypeData.SpecialBlockDictionary[SpecialType];
        }
        return null;
    }

    /// <summary>
    /// Two definitions match when they share both Type and SpecialType.
    /// </summary>
    protected override bool AreDefinitionsEqual_SubClass( UsableItemDefinition OtherDefinition ) {
        return
            OtherDefinition != null &&
            Type == OtherDefinition.Type &&
            OtherDefinition is PlaceSpecialBlockUsableItemDefinition &&
            SpecialType == ( (PlaceSpecialBlockUsableItemDefinition)OtherDefinition ).SpecialType;
    }

}
