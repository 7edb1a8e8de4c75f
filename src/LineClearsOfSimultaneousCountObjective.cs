/*
 * A level objective that counts line clears whose simultaneous line count passes a comparison
 * against RequiredSimultaneousLinesPerDistinctClear, where the three allow flags select less than,
 * equal to and greater than. Per-board counts come from each GameBoard's
 * LineClearsBySimultaneousLineCount, keyed by line count, and are summed over all boards for the
 * overall goal. With more than one board and a first board not in puzzle style, the overall goal
 * is multiplied by the board count, while per-board checks keep the unscaled goal. The objective
 * also round-trips through a ';'-separated string and through the editor's control set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class LineClearsOfSimultaneousCountObjective : LevelObjective {

    private int requiredDistinctClearsCount;
    /// <summary>
    /// Only GameBoards[0] is checked for the puzzle style. Example: a stored goal of 3 with two
    /// non-puzzle boards gives 6; with one board, or with a puzzle first board, it stays 3.
    /// </summary>
    public int RequiredDistinctClearsCount {
        get {
            if ( Game.Instance.GameBoards.Count > 1 &&
                 !Game.Instance.GameBoards[0].GameStyles.Contains( GameStyle.Puzzle ) ) {
                return requiredDistinctClearsCount * Game.Instance.GameBoards.Count;
            }
            return requiredDistinctClearsCount;
        }
    }
    private int requiredSimultaneousLinesPerDistinctClear;
    public int RequiredSimultaneousLinesPerDistinctClear {
        get {
            return requiredSimultaneousLinesPerDistinctClear;
        }
    }
    private bool allowLessThan;
    public bool AllowLessThan {
        get {
            return allowLessThan;
        }
    }
    private bool allowEqualTo;
    public bool AllowEqualTo {
        get {
            return allowEqualTo;
        }
    }
    private bool allowGreaterThan;
    public bool AllowGreaterThan {
        get {
            return allowGreaterThan;
        }
    }

    public LineClearsOfSimultaneousCountObjective( int requiredDistinctClearsCount, int requiredSimultaneousLinesPerDistinctClear, bool allowLessThan, bool allowEqualTo, bool allowGreaterThan )
     : base( LevelObjectiveType.X_DISTINCT_LINE_CLEARS_OF_GTE_Y_SIMULTANEOUS_LINES ) {
        this.requiredDistinctClearsCount = requiredDistinctClearsCount;
        this.requiredSimultaneousLinesPerDistinctClear = requiredSimultaneousLinesPerDistinctClear;
        this.allowLessThan = allowLessThan;
        this.allowEqualTo = allowEqualTo;
        this.allowGreaterThan = allowGreaterThan;
    }

    /// <summary>
    /// Adds up the clear counts of every line-count key that passes GetOperatorResult. Example:
    /// with entries 2 → 5 and 4 → 1, where only key 4 passes, the result is 1.
    /// </summary>
    private int GetEligibleItemsForBoard( GameBoard Board ) {
        int count = 0;
        foreach ( int key in Board.LineClearsBySimultaneousLineCount.Keys ) {
            if ( GetOperatorResult( key, RequiredSimultaneousLinesPerDistinctClear, AllowLessThan,
                                    AllowEqualTo, AllowGreaterThan ) ) {
                count += Board.LineClearsBySimultaneousLineCount[key];
            }
        }
        return count;
    }

    private int GetCountOfEligibleItems() {
        int count = 0;
        foreach ( GameBoard board in Game.Instance.GameBoards ) {
            count += GetEligibleItemsForBoard( board );
        }
        return count;
    }

    /// <summary>
    /// Compares the sum over all boards with the scaled goal.
    /// </summary>
    public override bool IsFulfilled {
        get {
            return GetCountOfEligibleItems() >= RequiredDistinctClearsCount;
        }
    }

    /// <summary>
    /// Uses the unscaled stored goal, since one board is measured on its own.
    /// </summary>
    public override bool GetIsFulfilledForBoard( GameBoard Board ) {
        return GetEligibleItemsForBoard( Board ) >= requiredDistinctClearsCount;
    }

    public override string ObjectiveDescription {
        get {
            return
                Language.Current.GetValue( "LevelObjective_Make" ) + " " +
                RequiredDistinctClearsCount + " " +
                ( RequiredDistinctClearsCount == 1 ? Language.Current.GetValue( "LevelObjective_LineClear" ) : Language.Current.GetValue( "LevelObjective_LineClears" ) ) + " " +
                Language.Current.GetValue( "LevelObjective_OfBeforeEquality" ) + " " +

                GetOperatorString( AllowLessThan, AllowEqualTo, AllowGreaterThan ) + " " + RequiredSimultaneousLinesPerDistinctClear + " " +
                Language.Current.GetValue( "LevelObjective_Lines" );
        }
    }

    /// <summary>
    /// Reports progress summed over all boards against the scaled goal.
    /// </summary>
    public override List<ObjectiveProgressDescription> ProgressDescription {
        get {
            return ProgressDescription_Helper( GetCountOfEligibleItems() );
        }
    }

    /// <summary>
    /// A single reused list: every call returns this same instance and overwrites its one entry, so
    /// a caller holding an earlier result sees it change.
    /// </summary>
    private List<ObjectiveProgressDescription> tempResult = new List<ObjectiveProgressDescription>();
    private List<ObjectiveProgressDescription> ProgressDescription_Helper( int current ) {
        return ProgressDescription_Helper( current, RequiredDistinctClearsCount );
    }

    private List<ObjectiveProgressDescription> ProgressDescription_Helper( int current, int required ) {
        // Progress is clamped to the goal for display, so 7 clears against a goal of 6 reads as 6
        // of 6 and is marked complete.
        if ( current > required ) current = required;
        if ( tempResult.Count == 0 ) tempResult.Add( new ObjectiveProgressDescription() );
        tempResult[0].Text = current + " " + Language.Current.GetValue( "LevelObjective_Of" ) + " " + required + " " + ( required == 1 ? Language.Current.GetValue( "LevelObjective_LineClear" ) : Language.Current.GetValue( "LevelObjective_LineClears" ) ) + " " +
                             Language.Current.GetValue( "LevelObjective_OfBeforeEqualityLevelObjective_OfBeforeEquality" ) + " " + GetOperatorString( AllowLessThan, AllowEqualTo, AllowGreaterThan ) + " " + RequiredSimultaneousLinesPerDistinctClear + " " + Language.Current.GetValue( "LevelObjective_Lines" );
        tempResult[0].IsComplete = ( current >= required );
        return tempResult;
    }

    public override List<ObjectiveProgressDescription> GetProgressDescriptionForBoard( GameBoard Board ) {
        return ProgressDescription_Helper( GetEligibleItemsForBoard( Board ), requiredDistinctClearsCount );
    }

    /// <summary>
    /// Writes type;distinctClears;lines;lessThan;equalTo;greaterThan, using the stored, unscaled
    /// goal.
    /// </summary>
    public override void SerializeToStringBuilder( StringBuilder builder ) {
        builder.Append( (int)ObjectiveType );
        builder.Append( ";" ).Append( requiredDistinctClearsCount ).Append( ";" ).Append( requiredSimultaneousLinesPerDistinctClear );
        builder.Append( ";" ).Append( Configuration.WriteBool( allowLessThan ) );
        builder.Append( ";" ).Append( Configuration.WriteBool( allowEqualTo ) );
        builder.Append( ";" ).Append( Configuration.WriteBool( allowGreaterThan ) );
    }

    /// <summary>
    /// Token 0 holds the objective type and is skipped. With six or more tokens the three flags are
    /// read from tokens 3 to 5; shorter input keeps equal-to and greater-than on and less-than off.
    /// Tokens 1 and 2 are always parsed, so fewer than three tokens throws.
    /// </summary>
    public static LineClearsOfSimultaneousCountObjective DeserializeFromString( string[] dataTokens ) {
        bool lessThan = false;
        bool equalTo = true;
        bool greaterThan = true;
        if ( dataTokens.Length > 5 ) {
            lessThan = Configuration.ReadBool( dataTokens[3] );
            equalTo = Configuration.ReadBool( dataTokens[4] );
            greaterThan = Configuration.ReadBool( dataTokens[5] );
        }
        LineClearsOfSimultaneousCountObjective Objective = new LineClearsOfSimultaneousCountObjective( Convert.ToInt32( dataTokens[1] ), Convert.ToInt32( dataTokens[2] ), lessThan, equalTo, greaterThan );
        return Objective;
    }

    /// <summary>
    /// Shows the stored, unscaled goal in Textbox1 and the line threshold in Textbox2, with Toggle1
    /// to Toggle3 mirroring the less-than, equal-to and greater-than flags.
    /// </summary>
    public override void PopulateControlSetFromState( ObjectiveEditorControlSet ControlSet ) {
        ControlSet.Textbox1.IsVisible = true;
        ControlSet.Textbox1.SetText( requiredDistinctClearsCount.ToString() );
        ControlSet.Textbox1Label.IsVisible = true;
        ControlSet.Textbox1Label.SetText( Language.Current.GetValue( "LevelObjective_LineClears" ), FontType.BlackSmall );
        ControlSet.Textbox2.IsVisible = true;
        ControlSet.Textbox2.SetText( RequiredSimultaneousLinesPerDistinctClear.ToString() );
        ControlSet.Textbox2Label.IsVisible = true;
        ControlSet.Textbox2Label.SetText( Language.Current.GetValue( "LevelObjective_Lines" ), FontType.BlackSmall );
        ControlSet.Toggle1.IsVisible = true;
        ControlSet.Toggle1.SetLabelText( Language.Current.GetValue( "LevelObjective_AllowLessThan" ) );
        ControlSet.Toggle1.SetIsOn( AllowLessThan );
        ControlSet.Toggle2.IsVisible = true;
        ControlSet.Toggle2.SetLabelText( Language.Current.GetValue( "LevelObjective_AllowEqualTo" ) );
        ControlSet.Toggle2.SetIsOn( AllowEqualTo );
        ControlSet.Toggle3.IsVisible = true;
        ControlSet.Toggle3.SetLabelText( Language.Current.GetValue( "LevelObjective_AllowGreaterThan" ) );
        ControlSet.Toggle3.SetIsOn( AllowGreaterThan );
    }

    /// <summary>
    /// Reads back the same controls. Convert.ToInt32 throws if either textbox holds text that is
    /// not a whole number.
    /// </summary>
    public override void PopulateStateFromControlSet( ObjectiveEditorControlSet ControlSet ) {
        requiredDistinctClearsCount = Convert.ToInt32( ControlSet.Textbox1.GetText() );
        requiredSimultaneousLinesPerDistinctClear = Convert.ToInt32( ControlSet.Textbox2.GetText() );
        allowLessThan = ControlSet.Toggle1.GetIsOn();
        allowEqualTo = ControlSet.Toggle2.GetIsOn();
        allowGreaterThan = ControlSet.Toggle3.GetIsOn();
    }

}
