/*
 * Checks how many blocks of one special type remain, either across every board or on one board.
 * That count is compared against a target number under three flags that allow fewer than, equal
 * to, or more than the target. The same flags decide the wording of the objective description,
 * which also serves as the progress text. The objective serializes as type, special ordinal,
 * target and the three flags; data with fewer than six tokens falls back to a target of 0 with
 * only equal-to allowed. The editor methods copy these values to and from the control set's
 * selector, textbox and three toggles.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// An objective to clear all of one type of special blocks
/// </summary>
public class ClearAllBlocksOfSpecialTypeObjective : LevelObjective {
	private SpecialBlockType specialType;
	/// <summary>
	/// The type of special that is being targeted: i.e. all Clones must be destroyed
	/// </summary>
	public SpecialBlockType SpecialType { get { return this.specialType; } }

	private int requiredNumberRemaining;
	/// <summary>
	/// The target number of clear counts that is required.
	/// If AllowLessThan is true, then less than this is OK; default is that we need ALL cleared
	/// </summary>
	public int RequiredNumberRemaining { get { return this.requiredNumberRemaining; } }

	private bool allowLessThan;
	/// <summary>
	/// Whether less than the RequiredNumberRemaining is considered OK. By default, we need ALL of the types cleared.
	/// </summary>
	public bool AllowLessThan { get { return this.allowLessThan; } }

	private bool allowEqualTo;
	/// <summary>
	/// Whether being equal to the RequiredNumberRemaining is considered OK. By default, we need ALL of the types cleared.
	/// </summary>
	public bool AllowEqualTo { get { return this.allowEqualTo; } }

	private bool allowGreaterThan;
	/// <summary>
	/// Whether more than the RequiredNumberRemaining is considered OK. By default, we need ALL of the types cleared.
	/// </summary>
	public bool AllowGreaterThan { get { return this.allowGreaterThan; } }

	public ClearAllBlocksOfSpecialTypeObjective( SpecialBlockType specialType, int RequiredNumberRemaining, bool AllowLessThan,
		bool AllowEqualTo, bool AllowGreaterThan )
		: base( LevelObjectiveType.ALL_BLOCKS_OF_SPECIAL_TYPE_CLEARED ) {
		this.specialType = specialType;
		this.requiredNumberRemaining = RequiredNumberRemaining;
		this.allowLessThan = AllowLessThan;
		this.allowEqualTo = AllowEqualTo;
		this.allowGreaterThan = AllowGreaterThan;
	}
	/// <summary>
	/// An ordinal outside 0 up to SpecialBlockType.Length leaves specialType at its default, the
	/// enum member numbered zero.
	/// </summary>
	public ClearAllBlocksOfSpecialTypeObjective( int typeOrdinal, int RequiredNumberRemaining, bool AllowLessThan,
		bool AllowEqualTo, bool AllowGreaterThan )
		: base( LevelObjectiveType.ALL_BLOCKS_OF_SPECIAL_TYPE_CLEARED ) {
		if ( typeOrdinal >= 0 && typeOrdinal < (int)SpecialBlockType.Length )
			this.specialType = (SpecialBlockType)typeOrdinal;
		this.requiredNumberRemaining = RequiredNumberRemaining;
		this.allowLessThan = AllowLessThan;
		this.allowEqualTo = AllowEqualTo;
		this.allowGreaterThan = AllowGreaterThan;
	}

	private List<ObjectiveProgressDescription> tempResult = new List<ObjectiveProgressDescription>();

	/// <summary>
	/// Counts the blocks whose Special equals the type. Dying blocks are not filtered out, so they
	/// count while they remain in Board.Blocks.
	/// </summary>
	private int GetBlocksRemainingForBoard( GameBoard Board ) {
		int remaining = 0;
		foreach ( Block block in Board.Blocks ) {
			if ( block.Special == this.specialType )
				remaining++;
		}
		return remaining;
	}
	private int GetTotalBlocksRemaining() {
		int remaining = 0;
		foreach ( GameBoard board in Game.Instance.GameBoards ) {
			remaining += GetBlocksRemainingForBoard( board );
		}
		return remaining;
	}

	/// <summary>
	/// Passes the total across all boards, the target and the three flags to
	/// LevelObjective.GetOperatorResult.
	/// </summary>
	public override bool IsFulfilled {
		get {
			return LevelObjective.GetOperatorResult( GetTotalBlocksRemaining(), this.RequiredNumberRemaining,
				this.AllowLessThan, this.AllowEqualTo, this.AllowGreaterThan );
		}
	}
	public override bool GetIsFulfilledForBoard( GameBoard Board ) {
		return LevelObjective.GetOperatorResult( GetBlocksRemainingForBoard( Board ), this.RequiredNumberRemaining,
			this.AllowLessThan, this.AllowEqualTo, this.AllowGreaterThan );
	}

	public override string ObjectiveDescription {
		get {
			// For a target of 0 or below: less-than or equal-to without greater-than reads as
			// clearing all, and greater-than alone reads as at least one remaining. All three
			// flags on, or none, gives an empty string.
			if ( this.RequiredNumberRemaining <= 0 ) {
				if ( this.AllowLessThan || this.AllowEqualTo ) {
					if ( this.AllowGreaterThan )
						return "";
					else
						return Language.Current.GetValue( "LevelObjective_ClearAll" ) + " " + Language.Current.GetValue( "SBT_" + this.SpecialType.ToString() ) + " " + Language.Current.GetValue( "LevelObjective_Blocks" );
				} else if ( this.AllowGreaterThan ) {
					return Language.Current.GetValue( "LevelObjective_AtLeastOne" ) + " " + Language.Current.GetValue( "SBT_" + this.SpecialType.ToString() ) + " " + Language.Current.GetValue( "LevelObjective_Block" ) + " " + Language.Current.GetValue( "LevelObjective_Remains" );
				} else
					return ""; //should never have a selection with all off. Somebody could edit the level data in a text editor though...
			} else {
				// Positive targets fold equal-to into the strict wording. With a target of 3,
				// fewer-than plus equal-to reads "fewer than 4" and more-than plus equal-to reads
				// "more than 2". Fewer and more without equal reads "something other than 3", and
				// equal alone reads "exactly 3".
				if ( this.AllowLessThan ) {
					if ( this.AllowGreaterThan ) {
						if ( this.AllowEqualTo )
							return "";
						else
							return Language.Current.GetValue( "LevelObjective_SomethingOtherThan" ) + " " + ( this.RequiredNumberRemaining ) + " " + Language.Current.GetValue( "SBT_" + this.SpecialType.ToString() ) + " " + Language.Current.GetValue( "LevelObjective_Blocks" ) + " " + Language.Current.GetValue( "LevelObjective_Remaining" );
					} else {
						return Language.Current.GetValue( "LevelObjective_FewerThan" ) + " " + ( this.RequiredNumberRemaining + ( this.AllowEqualTo ? 1 : 0 ) ) + " " + Language.Current.GetValue( "SBT_" + this.SpecialType.ToString() ) + " " + Language.Current.GetValue( "LevelObjective_Blocks" ) + " " + Language.Current.GetValue( "LevelObjective_Remaining" );
					}
				} else if ( this.AllowGreaterThan ) {
					return Language.Current.GetValue( "LevelObjective_MoreThan" ) + " " + ( this.RequiredNumberRemaining - ( this.AllowEqualTo ? 1 : 0 ) ) + " " + Language.Current.GetValue( "SBT_" + this.SpecialType.ToString() ) + " " + Language.Current.GetValue( "LevelObjective_Blocks" ) + " " + Language.Current.GetValue( "LevelObjective_Remaining" );
				} else if ( this.AllowEqualTo ) {
					return Language.Current.GetValue( "LevelObjective_Exactly" ) + " " + ( this.RequiredNumberRemaining ) + " " + Language.Current.GetValue( "SBT_" + this.SpecialType.ToString() ) + " " + Language.Current.GetValue( "LevelObjective_Blocks" ) + " " + Language.Current.GetValue( "LevelObjective_Remaining" );
				} else
					return ""; //should never have a selection with all off. Somebody could edit the level data in a text editor though...
			}
		}
	}

	/// <summary>
	/// The text is the objective description rather than a count, and completion is the overall
	/// result. The list and its item are reused on each call.
	/// </summary>
	public override List<ObjectiveProgressDescription> ProgressDescription {
		get {
			if ( this.tempResult.Count == 0 )
				this.tempResult.Add( new ObjectiveProgressDescription() );
			this.tempResult[0].Text = this.ObjectiveDescription;
			this.tempResult[0].IsComplete = this.IsFulfilled;
			return this.tempResult;
		}
	}
	/// <summary>
	/// Every board gets the overall description and completion, not a per-board count.
	/// </summary>
	public override List<ObjectiveProgressDescription> GetProgressDescriptionForBoard( GameBoard Board ) {
		return ProgressDescription;
	}
	/// <summary>
	/// Written as type;special ordinal;target;less;equal;greater, with the flags in Configuration's
	/// bool form.
	/// </summary>
	public override void SerializeToStringBuilder( StringBuilder builder ) {
		builder.Append( (int)this.ObjectiveType );
		builder.Append( ";" ).Append( (int)this.specialType );
		builder.Append( ";" ).Append( this.requiredNumberRemaining );
		builder.Append( ";" ).Append( Configuration.WriteBool( this.allowLessThan ) );
		builder.Append( ";" ).Append( Configuration.WriteBool( this.allowEqualTo ) );
		builder.Append( ";" ).Append( Configuration.WriteBool( this.allowGreaterThan ) );
	}

	/// <summary>
	/// Token 1 is the special ordinal. Tokens 2 to 5 are read only when all of them are present;
	/// otherwise the target is 0 with only equal-to allowed, which reads as clearing all of the
	/// type.
	/// </summary>
	public static ClearAllBlocksOfSpecialTypeObjective DeserializeFromString( string[] dataTokens ) {
		//0 is the objective type
		int required = 0;
		bool allowLow = false;
		bool allowSame = true;
		bool allowHigh = false;
		if ( dataTokens.Length > 5 ) {
			required = Convert.ToInt32( dataTokens[2] );
			allowLow = Configuration.ReadBool( dataTokens[3] );
			allowSame = Configuration.ReadBool( dataTokens[4] );
			allowHigh = Configuration.ReadBool( dataTokens[5] );
		}
		ClearAllBlocksOfSpecialTypeObjective result = new ClearAllBlocksOfSpecialTypeObjective( Convert.ToInt32( dataTokens[1] ), required, allowLow, allowSame, allowHigh );
		return result;
	}

	public override void PopulateControlSetFromState( ObjectiveEditorControlSet ControlSet ) {
		ControlSet.SpecialTypeSelect.IsVisible = true;
		ControlSet.SpecialTypeSelect.SetSelectedItem( this.SpecialType );
		// Falls back to the first special in the list when no item is selected.
		ControlSet.SpecialTypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
		ControlSet.SpecialTypeSelectLabel.IsVisible = true;
		ControlSet.SpecialTypeSelectLabel.SetText( Language.Current.GetValue( "LevelObjective_SpecialType" ), FontType.BlackSmall );

		ControlSet.Textbox1.IsVisible = true;
		ControlSet.Textbox1.SetText( this.RequiredNumberRemaining.ToString() );
		ControlSet.Textbox1Label.IsVisible = true;
		ControlSet.Textbox1Label.SetText( Language.Current.GetValue( "LevelObjective_RequiredNumberRemaining" ), FontType.BlackSmall );

		// Toggle1, Toggle2 and Toggle3 carry less-than, equal-to and greater-than, and
		// PopulateStateFromControlSet reads them back in that order.
		ControlSet.Toggle1.IsVisible = true;
		ControlSet.Toggle1.SetLabelText( Language.Current.GetValue( "LevelObjective_AllowLessThan" ) );
		ControlSet.Toggle1.SetIsOn( this.AllowLessThan );
		ControlSet.Toggle2.IsVisible = true;
		ControlSet.Toggle2.SetLabelText( Language.Current.GetValue( "LevelObjective_AllowEqualTo" ) );
		ControlSet.Toggle2.SetIsOn( this.AllowEqualTo );
		ControlSet.Toggle3.IsVisible = true;
		ControlSet.Toggle3.SetLabelText( Language.Current.GetValue( "LevelObjective_AllowGreaterThan" ) );
		ControlSet.Toggle3.SetIsOn( this.AllowGreaterThan );
	}
	public override void PopulateStateFromControlSet( ObjectiveEditorControlSet ControlSet ) {
		this.specialType = ControlSet.SpecialTypeSelect.GetSelectedItem();
		// Non-numeric textbox text makes Convert.ToInt32 throw after the special type has already
		// been stored.
		this.requiredNumberRemaining = Convert.ToInt32( ControlSet.Textbox1.GetText() );
		this.allowLessThan = ControlSet.Toggle1.GetIsOn();
		this.allowEqualTo = ControlSet.Toggle2.GetIsOn();
		this.allowGreaterThan = ControlSet.Toggle3.GetIsOn();
	}
}
