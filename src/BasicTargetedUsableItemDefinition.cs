/*
 * Builds a targeted usable item from its type, with a localized name and tooltip, and applies its
 * effect to the board that owns the chosen tile. UseTargeted first turns QuestionMark into a
 * random other type, then switches on the type. Most cases gather the affected blocks through one
 * of the Fill helpers into a static list that every instance shares, then act on those blocks. A
 * case returns false when it has nothing to act on or a precondition fails; otherwise its own
 * sound, if any, plays along with the general item sound, and it returns true. Serialization
 * writes only the type number, and reading it back returns the shared definition from the
 * UsableItemTypeData dictionaries.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A class to handle items that have a very basic behavior that just acts on a single targeted tile or arbitrary tile.
/// </summary>
public class BasicTargetedUsableItemDefinition : UsableItemDefinition {
	private readonly string name;
	private readonly string tooltip;

	public BasicTargetedUsableItemDefinition( UsableItemType Type )
		: base( Type, "" ) {
		string typeText = Type.ToString();
		// CoOp variants reuse the localization keys of their base type. For example, "CoOp_Extend"
		// loses its five-character prefix and becomes "Extend", so the name is the ItemCoOp text,
		// a space, then the UIT_Extend text.
		if ( typeText.StartsWith( "CoOp_" ) ) {
			typeText = typeText.Substring( 5 );
			this.name = Language.Current.GetValue( "ItemCoOp" ) + " ";
		} else
			this.name = "";
		this.name += Language.Current.GetValue( "UIT_" + typeText );
		// The tooltip is the full name, a blank line, then the UIT_..._ToolTip text of the base
		// type.
		this.tooltip = name + Environment.NewLine + Environment.NewLine + Language.Current.GetValue( "UIT_" + typeText + "_ToolTip" );
	}

	public override string Name { get { return this.name; } }
	public override string Tooltip { get { return this.tooltip; } }
	public override bool IsTargeted { get { return true; } }

	/// <summary>
	/// Everything happens on the tile's own board; depending on the effect, the tile's position,
	/// row, column or claimed block decides which blocks are reached.
	/// </summary>
	public override bool UseTargeted( GameBoardTile Tile ) {
		if ( Tile == null || Tile.Board == null ) return false;
		UsableItemType type = this.Type;

		// QuestionMark picks uniformly among the other basic targeted types that this board
		// allows. If the board allows none, it falls back to all of them. If even that list is
		// empty, the type stays QuestionMark, matches no case, and still reaches the general sound
		// and returns true.
		if ( type == UsableItemType.QuestionMark ) {
			workingItemTypes.Clear();
			foreach ( UsableItemType otherType in UsableItemTypeData.BasicTargetedDictionary.Keys ) {
				if ( otherType == UsableItemType.QuestionMark ) continue; //no point in one question mark randomly selecting another one
				if ( !Tile.Board.AllowedItemTypes.Contains( otherType ) ) continue; //if this board doesn't support an item type, then don't consider it!
				workingItemTypes.Add( otherType );
			}
			if ( workingItemTypes.Count == 0 ) {
				foreach ( UsableItemType otherType in UsableItemTypeData.BasicTargetedDictionary.Keys ) {
					if ( otherType == UsableItemType.QuestionMark ) continue; //no point in one question mark randomly selecting another one
					workingItemTypes.Add( otherType );
				}
			}
			if ( workingItemTypes.Count > 0 )
				type = workingItemTypes[Tile.Board.Random.Next( 0, workingItemTypes.Count )];
		}

		// Paired base and CoOp types run the same body.
		switch ( type ) {
			case UsableItemType.CanOBeans:
			case UsableItemType.CoOp_CanOBeans:
				// A radius of 1 gathers the living blocks within one block size of the tile, plus
				// the helper's margin; each of them is killed as an item use.
				FillWorkingBlocksWithAdjacentToTileNonDying( Tile, false, 1 );
				if ( workingBlocks.Count == 0 ) return false;
				foreach ( Block block in workingBlocks ) {
					block.KillBlock( false, false, 0, true, BlockClearingMethod.ItemUse );
				}
				Game.Instance.PlaySound( "Beans" );
				break;
			case UsableItemType.Extend:
			case UsableItemType.CoOp_Extend:
				FillWorkingBlocksWithAdjacentToTileNonDying( Tile, false, 1 );
				if ( workingBlocks.Count == 0 ) return false;
				foreach ( Block block in workingBlocks ) {
					if ( block.SpecialData != null ) continue; //can't apply to specials
					// Only arrow directions (those below UpDown) change, each to a random line
					// direction from UpDown up to but not including Length. Line blocks and
					// specials are left alone.
					if ( block.Direction < BlockDirection.UpDown ) //only extend if it's not already
						block.SetDirection( (BlockDirection)Tile.Board.Random.Next( (int)BlockDirection.UpDown, (int)BlockDirection.Length ), false );
				}
				Game.Instance.PlaySound( "Extend" );
				break;
			case UsableItemType.Constrain:
				// Constrain reaches two block sizes out instead of one. It does the reverse of
				// Extend: each line direction becomes a random arrow direction from Up up to but
				// not including UpDown.
				FillWorkingBlocksWithAdjacentToTileNonDying( Tile, false, 2 );
				if ( workingBlocks.Count == 0 ) return false;
				foreach ( Block block in workingBlocks ) {
					if ( block.SpecialData != null ) continue; //can't apply to specials
					if ( block.Direction >= BlockDirection.UpDown ) //only constrain if it's not already
						block.SetDirection( (BlockDirection)Tile.Board.Random.Next( (int)BlockDirection.Up, (int)BlockDirection.UpDown ), false );
				}
				Game.Instance.PlaySound( "Constrain" );
				break;
			case UsableItemType.Crystal:
			case UsableItemType.CoOp_Crystal:
				FillWorkingBlocksWithAdjacentToTileNonDying( Tile, false, 1 );
				if ( workingBlocks.Count == 0 ) return false;
				foreach ( Block block in workingBlocks ) {
					// A block is killed by Crystalliziation only after it has become an item on
					// the board. Blocks are skipped and stay alive if they are specials that
					// cannot be crystalized, have no dictionary entry for their special or color,
					// or have neither a special nor a color.
					if ( block.SpecialData != null ) {
						//crystallize this special
						if ( !block.SpecialData.CanBeCrystalized ) continue;
						if ( !UsableItemTypeData.SpecialBlockDictionary.ContainsKey( block.Special ) ) continue;
						Tile.Board.AddUsableItem( UsableItemTypeData.SpecialBlockDictionary[block.Special] );
					} else if ( block.BlockColor != null ) {
						//crystallize this block color
						if ( block.Direction == BlockDirection.LeftRight || block.Direction == BlockDirection.UpDown ) {
							if ( !UsableItemTypeData.BidirectionalBlockColorDictionary.ContainsKey( block.BlockColor ) ) continue;
							Tile.Board.AddUsableItem( UsableItemTypeData.BidirectionalBlockColorDictionary[block.BlockColor] );
						} else {
							if ( !UsableItemTypeData.BlockColorDictionary.ContainsKey( block.BlockColor ) ) continue;
							Tile.Board.AddUsableItem( UsableItemTypeData.BlockColorDictionary[block.BlockColor] );
						}
					} else continue; //don't crystal odd stuff
					block.KillBlock( false, true, 0, true, BlockClearingMethod.Crystalliziation );
				}
				Game.Instance.PlaySound( "CrystalBreak" );
				break;
			case UsableItemType.Lightning:
				// Every living block in the tile's column is marked to turn Charred rather than
				// changed at once.
				FillWorkingBlocksWithSameColumnAsTileNonDying( Tile, false );
				if ( workingBlocks.Count == 0 ) return false;
				foreach ( Block block in workingBlocks ) {
					block.WillBecomeSpecial = SpecialBlockType.Charred;
				}
				Game.Instance.PlaySound( "Lightning" );
				break;
			case UsableItemType.QuakeHammer:
				// At least two blocks are needed. Each block in turn swaps with a randomly picked
				// block, which may be the block itself.
				if ( Tile.Board.Blocks.Count < 2 ) return false;
				Block randomBlock = null;
				foreach ( Block block in Tile.Board.Blocks ) {
					randomBlock = Tile.Board.Blocks[Tile.Board.Random.Next( 0, Tile.Board.Blocks.Count )];
					block.SwapWithBlock( randomBlock );
				}
				Game.Instance.PlaySound( "QuakeHammer" );
				break;
			case UsableItemType.Scrambler:
				// This case has no empty check, so it succeeds on any board. Arrows are rerolled
				// among arrow directions and line blocks among line directions, so each block
				// keeps its kind; directions at or above Length are left untouched.
				foreach ( Block block in Tile.Board.Blocks ) {
					if ( block.SpecialData != null ) continue; //scrambler does not effect specials
					if ( block.Direction < BlockDirection.UpDown ) //only randomize it if it's already an arrow or a line block
						block.SetDirection( (BlockDirection)Tile.Board.Random.Next( (int)BlockDirection.Up, (int)BlockDirection.UpDown ), false );
					else if ( block.Direction < BlockDirection.Length )
						block.SetDirection( (BlockDirection)Tile.Board.Random.Next( (int)BlockDirection.UpDown, (int)BlockDirection.Length ), false );
				}
				break;
			case UsableItemType.HugeBoulder:
				// One Stone special is created per column, at x equal to the column times
				// Block.SIZE_SIM and at the fixed y shown. With Width 6, that adds six blocks in
				// columns 0 to 5.
				for ( int col = 0; col < Tile.Board.Width; col++ )
					Tile.Board.AddBlock( Tile.Board.CreateSpecialBlock( col * Block.SIZE_SIM, -141000, col, SpecialBlockGroup.Stone ), false, true );
				break;
			case UsableItemType.Rainbow:
			case UsableItemType.CoOp_Rainbow:
				FillWorkingBlocksWithAllNonDying( Tile, false );
				if ( workingBlocks.Count == 0 ) return false;
				// The count is a fixed-point 0.3 share of the living blocks, so 20 blocks give 6.
				// If the product comes out as 0 on a small board, one block is still recolored.
				int numberOfBlocks = ( FInt.FromParts( 0, 300 ) * workingBlocks.Count ).IntValue; //we roll about 30% of the blocks
				if ( numberOfBlocks < 1 ) numberOfBlocks = 1;
				//we're going to randomize the array several times to make sure it's really random rather than what it comes delivered as from the dictionary
				Configuration.Randomize( workingBlocks, Tile.Board.Random );
				Configuration.Randomize( workingBlocks, Tile.Board.Random );
				Configuration.Randomize( workingBlocks, Tile.Board.Random );
				// The first numberOfBlocks entries of the shuffled list lose any special and take
				// the first color in BlockColor.AllColors.
				for ( int j = 0; j < workingBlocks.Count && j < numberOfBlocks; j++ ) 
					workingBlocks[j].SetBlockDesc( SpecialBlockType.None, BlockColor.AllColors[0] );
				break;
			case UsableItemType.Flood:
			case UsableItemType.CoOp_Flood:
				// Uses the primary block on the tile's cell. That block must be alive
				// (DyingCountRemaining below zero), outside any chain, and able to emit.
				Block block0 = Tile.Board.GetPrimaryBlockOnCell( Tile.Row, Tile.Col );
				if ( block0 == null ) return false;
				if ( block0.DyingCountRemaining >= 0 ) return false;
				if ( block0.CurrentChain != null ) return false;
				if ( !block0.CanTryEmit( false ) ) return false;
				// The emission cycle is recorded before EmitStream runs, so it stays set even when
				// the emission fails and the method returns false.
				block0.Board.LastEmissionGameCycle = block0.Board.GameCycle;
				if ( block0.EmitStream( null, null, false, false, true, type, BlockMatchType.FullMatch, null ) ) {
					block0.Board.NumberOfMoves++; //to prevent hints
					Game.Instance.PlaySound( "BlockPlacement" );
				} else
					return false;
				break;
			case UsableItemType.Icer:
				FillWorkingBlocksWithAdjacentToTileNonDying( Tile, false, 1 );
				if ( workingBlocks.Count == 0 ) return false;
				foreach ( Block block in workingBlocks ) {
					if ( block.SpecialData == null )
						block.IsDirectionLocked = true;
				}
				Game.Instance.PlaySound( "Ice" );
				break;
			case UsableItemType.Turnipalooza:
				// Every living block in the tile's row is marked to become a Turnip.
				FillWorkingBlocksWithSameRowAsTileNonDying( Tile, false );
				if ( workingBlocks.Count == 0 ) return false;
				foreach ( Block block in workingBlocks ) {
					block.WillBecomeSpecial = SpecialBlockType.Turnip;
				}
				break;
			case UsableItemType.ColorPopper:
			case UsableItemType.CoOp_ColorPopper:
				// Gathers the living blocks that share the exact color object of the tile's
				// claimed block. The helper returns none when the claimed block is missing,
				// colorless, special or match-all, and then the use fails.
				FillWorkingBlocksWithSameColorAsTileNonDying( Tile, false );
				if ( workingBlocks.Count == 0 ) return false;
				foreach ( Block block in workingBlocks ) {
					block.KillBlock( false, false, 0, true, BlockClearingMethod.ItemUse );
				}
				break;
			case UsableItemType.SafetyPin:
				// Looks up the block under the centre of the tile, half a block size in from its
				// sim position. Only a WaterBalloon, WaterFish or Bubble found there can be
				// popped.
				Block block2 = Game.Instance.GetBlockAtZenmevelPointSim( Tile.Board, Tile.XSim + ( Block.SIZE_SIM / 2 ), Tile.YSim + ( Block.SIZE_SIM / 2 ) );
				if ( block2 == null || ( block2.Special != SpecialBlockType.WaterBalloon && block2.Special != SpecialBlockType.WaterFish && block2.Special != SpecialBlockType.Bubble ) ) return false;
				block2.KillBlock( false, false, 0, true, BlockClearingMethod.ItemUse );
				break;
			case UsableItemType.WindBurst:
				// Tiles in the left half set the wind to -15 and the rest to 15. With Width 7,
				// Width / 2 is 3, so columns 0 to 2 give -15 and columns 3 to 6 give 15.
				if ( Tile.Col < Tile.Board.Width / 2 )
					Tile.Board.SetWindSpeedDisp( -15 );
				else
					Tile.Board.SetWindSpeedDisp( 15 );
				Tile.Board.WindDuration = 1770;
				break;
			case UsableItemType.Fence:
			case UsableItemType.Hourglass:
			case UsableItemType.RunningShoes:
			case UsableItemType.CoOp_Fence:
			case UsableItemType.CoOp_Hourglass:
				// Only one global item mode can be set at a time, and Length marks that none is
				// active, so these items fail while another mode is set. These five types run for
				// 885 cycles.
				if ( Tile.Board.CurrentGlobalItemMode != UsableItemType.Length ) return false;
				Tile.Board.CurrentGlobalItemMode = type;
				Tile.Board.RemainingGlobalItemModeCycles = 885;
				break;
			case UsableItemType.Feather:
			case UsableItemType.Barbell:
			case UsableItemType.UTurn:
			case UsableItemType.InstaStreams:
			case UsableItemType.MolassesStreams:
			case UsableItemType.CoOp_InstaStreams:
				// Same rule as above, but these modes last 1770 cycles, twice as long.
				if ( Tile.Board.CurrentGlobalItemMode != UsableItemType.Length ) return false;
				Tile.Board.CurrentGlobalItemMode = type;
				Tile.Board.RemainingGlobalItemModeCycles = 1770;
				break;
		}
		// Plays after every case that did not return early, on top of any case-specific sound.
		Game.Instance.PlaySound( "GeneralItem" );
		return true;
	}
	/// <summary>
	/// These scratch lists are static, so every instance shares them. Each Fill helper clears
	/// workingBlocks first, and its result only holds until the next fill.
	/// </summary>
	private static List<UsableItemType> workingItemTypes = new List<UsableItemType>();
	private static List<Block> workingBlocks = new List<Block>();
	/// <summary>
	/// Selects living blocks whose sim position lies inside a square around the tile's position,
	/// with inclusive bounds. The square reaches NumberBlocks block sizes plus the fixed 23500
	/// margin on each side; with NumberBlocks 2, the half-width is 2 * Block.SIZE_SIM + 23500.
	/// NonChainOnly also drops blocks already in a chain.
	/// </summary>
	private void FillWorkingBlocksWithAdjacentToTileNonDying( GameBoardTile Tile, bool NonChainOnly, int NumberBlocks ) {
		int zenmevelOffset = NumberBlocks * Block.SIZE_SIM;
		int minTileX = Tile.XSim - zenmevelOffset - 23500;
		int minTileY = Tile.YSim - zenmevelOffset - 23500;
		int maxTileX = Tile.XSim + zenmevelOffset + 23500;
		int maxTileY = Tile.YSim + zenmevelOffset + 23500;

		workingBlocks.Clear();
		foreach ( Block block in Tile.Board.Blocks ) {
			if ( block.DyingCountRemaining >= 0 ) continue;
			if ( NonChainOnly && block.CurrentChain != null ) continue;
			if ( block.XSim >= minTileX && block.XSim <= maxTileX &&
				block.YSim >= minTileY && block.YSim <= maxTileY )
				workingBlocks.Add( block );
		}
	}
	/// <summary>
	/// Same living and chain filtering as the square search, matching the block's Column against
	/// the tile's Col.
	/// </summary>
	private void FillWorkingBlocksWithSameColumnAsTileNonDying( GameBoardTile Tile, bool NonChainOnly ) {
		workingBlocks.Clear();
		foreach ( Block block in Tile.Board.Blocks ) {
			if ( block.DyingCountRemaining >= 0 ) continue;
			if ( NonChainOnly && block.CurrentChain != null ) continue;
			if ( block.Column == Tile.Col )
				workingBlocks.Add( block );
		}
	}
	private void FillWorkingBlocksWithSameRowAsTileNonDying( GameBoardTile Tile, bool NonChainOnly ) {
		workingBlocks.Clear();
		foreach ( Block block in Tile.Board.Blocks ) {
			if ( block.DyingCountRemaining >= 0 ) continue;
			if ( NonChainOnly && block.CurrentChain != null ) continue;
			if ( block.Row == Tile.Row )
				workingBlocks.Add( block );
		}
	}
	/// <summary>
	/// Takes every living block on the board, optionally leaving out chained ones.
	/// </summary>
	private void FillWorkingBlocksWithAllNonDying( GameBoardTile Tile, bool NonChainOnly ) {
		workingBlocks.Clear();
		foreach ( Block block in Tile.Board.Blocks ) {
			if ( block.DyingCountRemaining >= 0 ) continue;
			if ( NonChainOnly && block.CurrentChain != null ) continue;
			workingBlocks.Add( block );
		}
	}
	private void FillWorkingBlocksWithSameColorAsTileNonDying( GameBoardTile Tile, bool NonChainOnly ) {
		workingBlocks.Clear();
		if ( Tile.ClaimedBlock == null || Tile.ClaimedBlock.BlockColor == null
			|| Tile.ClaimedBlock.SpecialData != null || Tile.ClaimedBlock.BlockColor.MatchesAll ) return;
		BlockColor color = Tile.ClaimedBlock.BlockColor;
		foreach ( Block block in Tile.Board.Blocks ) {
			if ( block.DyingCountRemaining >= 0 ) continue;
			if ( NonChainOnly && block.CurrentChain != null ) continue;
			// Colors are compared by reference, so two distinct color objects with equal contents
			// do not match.
			if ( (object)block.BlockColor == (object)color ) workingBlocks.Add( block );
		}
	}

	/// <summary>
	/// Only the type number is written, and DeserializeFromTokens reads it back from the first
	/// token.
	/// </summary>
	public override string SerializeToString() {
		return ( (int)this.Type ).ToString();
	}
	/// <summary>
	/// Returns the shared definition for the type, trying the basic targeted dictionary first and
	/// then the CoOp one. Any other type gives null, and a non-numeric token makes Convert.ToInt32
	/// throw.
	/// </summary>
	public static UsableItemDefinition DeserializeFromTokens( string[] Tokens ) {
		UsableItemType type = (UsableItemType)Convert.ToInt32( Tokens[0] );
		if ( UsableItemTypeData.BasicTargetedDictionary.ContainsKey( type ) )
			return UsableItemTypeData.BasicTargetedDictionary[type];
		else if ( UsableItemTypeData.CoOpTargetedDictionary.ContainsKey( type ) )
			return UsableItemTypeData.CoOpTargetedDictionary[type];
		else
			return null;
	}

	/// <summary>
	/// Two definitions are equal when their types match; the name and tooltip are derived from the
	/// type alone.
	/// </summary>
	protected override bool AreDefinitionsEqual_SubClass( UsableItemDefinition OtherDefinition ) {
		return OtherDefinition != null && Type == OtherDefinition.Type;
	}
}
