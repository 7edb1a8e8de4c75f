/*
 * Defines a usable item that places a plain block of a given color, either one-way or
 * bidirectional, on a targeted board tile. Using it builds a new block at the tile. It then
 * removes any existing primary block or claimed wall block and adds the new block to the board,
 * but refuses tiles whose block carries special data. Serialization writes the type, color index
 * and bidirectional flag. Deserialization returns the matching shared instance from the
 * UsableItemTypeData dictionaries rather than constructing a new definition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlaceColorBlockUsableItemDefinition : UsableItemDefinition
{
    public readonly BlockColor Color;
    public readonly bool Bidirectional;

    private readonly string name;
    private readonly string tooltip;

    /// <summary>
    /// The key passed to the base is the color index with a "B" suffix when bidirectional, so color
    /// index 3 gives "3B" and "3" for the two variants.
    /// </summary>
    public PlaceColorBlockUsableItemDefinition( BlockColor Color, bool Bidirectional ) : base( UsableItemType.PlaceColorBlock, Color.ColorIndex.ToString() + (Bidirectional ? "B" : "") )
    {
        this.Color = Color;
        this.Bidirectional = Bidirectional;
        // Name and tooltip are built once at construction from the current language.
        this.name = Language.Current.GetValue( "Items_Place" ) + (Bidirectional ? " " + Language.Current.GetValue( "Items_Bidirectional" ) : "" ) + " " + Color.ColorName( ColorContext.BeforeBlockPlural ) + " " + Language.Current.GetValue( "Items_Block" );
        this.tooltip = this.name + Environment.NewLine + Environment.NewLine + Color.GetColorTooltip();
    }

    public override string Name
    {
        get
        {
            return this.name;
        }
    }

    public override string Tooltip
    {
        get
        {
            return this.tooltip;
        }
    }

    public override bool IsTargeted
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Returns false without changing the board when the tile is null or its block holds special
    /// data; otherwise it places the block and returns true.
    /// </summary>
    public override bool UseTargeted( GameBoardTile Tile )
    {
        if ( Tile == null )
            return false;

        Block existingBlock = Tile.Board.GetPrimaryBlockOnCell( Tile.Row, Tile.Col );
        if ( existingBlock != null )
        {
            //Don't overwrite items, but can overwrite other stuff
            if ( existingBlock.SpecialData != null )
                return false;
        }

        // The new block is taken and configured before the old one is removed, and it is only
        // added to the board at the end.
        Block newBlock = Block.GetNextFree( Tile.Board );
        newBlock.SetX( Tile.XSim, true );
        newBlock.SetY( Tile.YSim, true );
        newBlock.SetBlockDesc( SpecialBlockType.None, this.Color );
        if ( this.Bidirectional )
            newBlock.SetDirection( BlockDirection.UpDown, false );
        else
            newBlock.SetDirection( BlockDirection.Up, false );

        // An existing primary block is removed; only when the cell has none is a claimed block on
        // the tile replaced and its claim handed to the new block.
        if ( existingBlock != null )
        {
            existingBlock.Remove( true );
        }
        else
        {
            //Handle walls
            if ( Tile.ClaimedBlock != null )
            {
                Tile.ClaimedBlock.Remove( true );
                newBlock.ClaimedTile = Tile;
                Tile.ClaimedBlock = newBlock;
            }
        }

        Tile.Board.AddBlock( newBlock, false , true );
        return true;
    }

    public override string SerializeToString()
    {
        // Produces "type,colorIndex,flag", matching the token order DeserializeFromTokens reads.
        return (int)this.Type + "," + this.Color.ColorIndex + "," + Configuration.WriteBool( this.Bidirectional );
    }
    
    public static UsableItemDefinition DeserializeFromTokens( string[] Tokens )
    {
        int colorIndex = Convert.ToInt32( Tokens[1] );
        BlockColor color = BlockColor.AllColors[colorIndex];

        // A missing third token means one-way, which matches how data without the flag is read.
        bool bidirectional = false;
        if ( Tokens.Length > 2 )
            bidirectional = Configuration.ReadBool( Tokens[2] );
            
        if ( bidirectional )
        {
            if ( UsableItemTypeData.BidirectionalBlockColorDictionary.ContainsKey( color ) )
                return UsableItemTypeData.BidirectionalBlockColorDictionary[color];
        }
        else
        {
            if ( UsableItemTypeData.BlockColorDictionary.ContainsKey( color ) )
                return UsableItemTypeData.BlockColorDictionary[color];
        }

        // Returns null when no shared definition exists for that color and direction.
        return null;
    }

    protected override bool AreDefinitionsEqual_SubClass( UsableItemDefinition OtherDefinition )
    {
        if ( OtherDefinition == null )
            return false;
        else if ( this.Type != OtherDefinition.Type )
            return false;
        else if ( !( OtherDefinition is PlaceColorBlockUsableItemDefinition ) )
            return false;
        else
        {
            PlaceColorBlockUsableItemDefinition other = (PlaceColorBlockUsableItemDefinition)OtherDefinition;

            // Two definitions are equal only when both color and bidirectional flag match.
            return this.Color == other.Color && this.Bidirectional == other.Bidirectional;
        }
    }
}
