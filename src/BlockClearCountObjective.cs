/*
 * Tracks progress toward clearing a required number of blocks, counting only clears made by
 * allowed methods. Each board's count comes from its BlockClearCountsByMethod, filtered by the
 * allowedClearTypes flags, and the overall check sums these counts over all boards. In multi-board
 * games whose first board is not Puzzle, the overall target is multiplied by the board count;
 * per-board checks and the editor use the stored target. The objective serializes as type, target
 * and an optional list of allowed method indices.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// An objective to clear a specified number of blocks
/// </summary>
public class BlockClearCountObjective : LevelObjective {
	/// <summary>
	/// The required number of blocks to clear.
	/// </summary>
	private int requiredClearCount;
	/// <summary>
	/// With 3 boards and a first board that is not Puzzle, a stored target of 40 becomes 120. A
	/// single board, or a Puzzle first board, keeps 40.
	/// </summary>
	private int RequiredClearCount {
		get {
			if ( Game.Instance.GameBoards.Count > 1 && !Game.Instance.GameBoards[0].GameStyles.Contains( GameStyle.Puzzle ) ) return this.requiredClearCount * Game.Instance.GameBoards.Count;
			return this.requiredClearCount;
		}
	}

	private readonly bool[] allowedClearTypes;

	/// <summary>
	/// A null array allows every method below BlockClearingMethod.Length; otherwise the given array
	/// is kept as the flags.
	/// </summary>
	public BlockClearCountObjective( int requiredClearCount, bool[] allowedClearMethods )
		: base( LevelObjectiveType.BLOCK_CLEAR_COUNT ) {
		this.requiredClearCount = requiredClearCount;
		if ( allowedClearMethods == null ) {
			this.allowedClearTypes = new bool[(int)BlockClearingMethod.Length];
			for ( int i = 0; i < this.allowedClearTypes.Length; i++ )
				this.allowedClearTypes[i] = true;
		} else
			this.allowedClearTypes = allowedClearMethods;
	}

	/// <summary>
	/// This list is reused on every progress call, so callers receive the same list and item each
	/// time.
	/// </summary>
	private List<ObjectiveProgressDescription> tempResult = new List<ObjectiveProgressDescription>();

	/// <summary>
	/// Adds the count of each allowed method from Chain up to Length. A method that has no entry on
	/// the board adds nothing.
	/// </summary>
	private int GetBlocksClearedForBoard( GameBoard Board ) {
		int cleared = 0;
		for ( BlockClearingMethod method = BlockClearingMethod.Chain; method < BlockClearingMethod.Length; method++ )
			if ( this.allowedClearTypes[(int)method] )
				if ( Board.BlockClearCountsByMethod.ContainsKey( method ) )
					cleared += Board.BlockClearCountsByMethod[method];
		return cleared;
	}
	private int GetTotalBlocksCleared() {
		int cleared = 0;
		foreach ( GameBoard board in Game.Instance.GameBoards ) {
			cleared += GetBlocksClearedForBoard( board );
		}
		return cleared;
	}

	public override bool IsFulfilled {
		get { return GetTotalBlocksCleared() >= this.RequiredClearCount; }
	}
	/// <summary>
	/// Uses the unscaled target, so each board must reach the stored count on its own.
	/// </summary>
	public override bool GetIsFulfilledForBoard( GameBoard Board ) {
		return GetBlocksClearedForBoard( Board ) >= this.requiredClearCount;
	}

	public override string ObjectiveDescription {
		get {
			return Language.Current.GetValue( "LevelObjective_Clear" ) + " " + this.RequiredClearCount + " " + ( this.RequiredClearCount == 1 ? Language.Current.GetValue( "LevelObjective_Block" ) : Language.Current.GetValue( "LevelObjective_Blocks" ) ) + LevelObjective.GetProgressStringSuffixForClearMethods( this.allowedClearTypes );
		}
	}

	public override List<ObjectiveProgressDescription> ProgressDescription {
		get {
			return ProgressDescription_Helper( this.GetTotalBlocksCleared() );
		}
	}

	/// <summary>
	/// The shown count is capped at the target, so 130 cleared against 120 reads as 120 of 120. The
	/// completion flag compares after the cap, which gives the same result as comparing before it.
	/// </summary>
	private List<ObjectiveProgressDescription> ProgressDescription_Helper( int clearedCount ) {
		if ( clearedCount > this.RequiredClearCount )
			clearedCount = this.RequiredClearCount;
		if ( this.tempResult.Count == 0 )
			this.tempResult.Add( new ObjectiveProgressDescription() );
		this.tempResult[0].Text = Language.Current.GetValue( "LevelObjective_Cleared" ) + " " + clearedCount + " " +
			( this.RequiredClearCount == 1 ? Language.Current.GetValue( "LevelObjective_Block" ) : Language.Current.GetValue( "LevelObjective_Blocks" ) ) + " " +
			Language.Current.GetValue( "LevelObjective_Of" ) + " " + this.RequiredClearCount +
			LevelObjective.GetProgressStringSuffixForClearMethods( this.allowedClearTypes );
		this.tempResult[0].IsComplete = ( clearedCount >= this.RequiredClearCount );
		return this.tempResult;
	}
	public override List<ObjectiveProgressDescription> GetProgressDescriptionForBoard( GameBoard Board ) {
		return ProgressDescription_Helper( this.GetBlocksClearedForBoard( Board ) );
	}

	/// <summary>
	/// Writes type;target, then appends the allowed indices only when some but not all methods are
	/// allowed. For example, a target of 40 with methods 0 and 2 gives ";40;0,2" after the type.
	/// </summary>
	public override void SerializeToStringBuilder( StringBuilder builder ) {
		builder.Append( (int)this.ObjectiveType );
		builder.Append( ";" ).Append( this.requiredClearCount );
		bool allSelected = true;
		bool someSelected = false;
		for ( int i = 0; i < this.allowedClearTypes.Length; i++ ) {
			if ( !this.allowedClearTypes[i] )
				allSelected = false;
			else
				someSelected = true;
		}
		if ( someSelected && !allSelected ) {
			builder.Append( ";" );
			bool firstOne = true;
			for ( int i = 0; i < this.allowedClearTypes.Length; i++ ) {
				if ( this.allowedClearTypes[i] ) {
					if ( firstOne ) firstOne = false;
					else builder.Append( "," );
					builder.Append( i.ToString() );
				}
			}
		}
	}

	/// <summary>
	/// Token 1 is the target. An optional token 2 is the comma list: each index in it turns that
	/// method on and all others stay off. Without token 2, the constructor allows every method.
	/// </summary>
	public static BlockClearCountObjective DeserializeFromString( string[] dataTokens ) {
		bool[] allowedClearTypes = null;
		if ( dataTokens.Length > 2 ) {
			allowedClearTypes = new bool[(int)BlockClearingMethod.Length];
			string[] allowedClearTypeStrings = dataTokens[2].Split( new char[] { ',' } );
			foreach ( string methodTypeString in allowedClearTypeStrings )
				allowedClearTypes[Convert.ToInt32( methodTypeString )] = true;
		}
		BlockClearCountObjective result = new BlockClearCountObjective( Convert.ToInt32( dataTokens[1] ), allowedClearTypes );
		return result;
	}

	public override void PopulateControlSetFromState( ObjectiveEditorControlSet ControlSet ) {
		ControlSet.Textbox1.IsVisible = true;
		// This shows the unscaled target. PopulateStateFromControlSet writes the
		// textbox back into the unscaled field.
		ControlSet.Textbox1.SetText( this.requiredClearCount.ToString() );
		ControlSet.Textbox1Label.IsVisible = true;
		ControlSet.Textbox1Label.SetText( Language.Current.GetValue( "LevelObjective_RequiredClearCount" ), FontType.BlackSmall );
		ControlSet.BlockClearingMethodMultiSelect.IsVisible = true;
		// Only allowed methods that are also eligible for objectives appear as selected.
		for ( int i = 0; i < this.allowedClearTypes.Length; i++ ) {
			if ( this.allowedClearTypes[i] ) {
				BlockClearingMethodData methodData = BlockClearingMethodData.Dictionary[(BlockClearingMethod)i];
				if ( methodData.IsEligibleForUseInObjective ) {
					ControlSet.BlockClearingMethodMultiSelect.AddSelectedItem( methodData );
				}
			}
		}
		ControlSet.BlockClearingMethodMultiSelectLabel.IsVisible = true;
		ControlSet.BlockClearingMethodMultiSelectLabel.SetText( Language.Current.GetValue( "LevelObjective_AllowedClearMethods" ), FontType.BlackSmall );
	}
	/// <summary>
	/// Clears every flag, then sets only those picked in the multi-select. Non-numeric textbox text
	/// makes Convert.ToInt32 throw before any flag changes.
	/// </summary>
	public override void PopulateStateFromControlSet( ObjectiveEditorControlSet ControlSet ) {
		this.requiredClearCount = Convert.ToInt32( ControlSet.Textbox1.GetText() );
		for ( int i = 0; i < this.allowedClearTypes.Length; i++ )
			this.allowedClearTypes[i] = false;
		foreach ( BlockClearingMethodData methodData in ControlSet.BlockClearingMethodMultiSelect.GetSelectedItems() ) {
			this.allowedClearTypes[(int)methodData.Type] = true;
		}
	}
}
