/*
 * Defines a level objective that is met once enough chains of a qualifying block count have been
 * made, where the three allow flags decide which chain sizes qualify relative to
 * RequiredBlockCount. All counting goes through GetEligibleItemsForBoard, which sums a board's
 * ChainsByBlockCount entries whose size passes GetOperatorResult. The whole-game checks add those
 * sums over every board and compare them against the scaled RequiredChainCount. The same fields
 * round-trip through a semicolon-separated string and through an editor control set.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class ChainsOfBlockCountObjective : LevelObjective {
    private int requiredChainCount;
    private int requiredBlockCount;
    /// <summary>
    /// Passed together to GetOperatorResult and GetOperatorString to decide which chain sizes,
    /// compared with requiredBlockCount, are eligible and how that rule is worded.
    /// </summary>
    private bool allowLessThan, allowEqualTo, allowGreaterThan;
    public int RequiredChainCount {
        get {
            // The target scales with board count when there is more than one board and the game is
            // not puzzle style: 3 required chains on 2 boards gives 6. Only the first board's
            // styles are checked. A single board or a puzzle game uses the stored value.
            if (Game.Instance.GameBoards.Count > 1 &&
                !Game.Instance.GameBoards[0].GameStyles.Contains(GameStyle.Puzzle)) return requiredChainCount * Game.Instance.GameBoards.Count;
            else return requiredChainCount;
        }
    }
    public int RequiredBlockCount { get { return requiredBlockCount; } }
    public bool AllowLessThan { get { return allowLessThan; } }
    public bool AllowEqualTo { get { return allowEqualTo; } }
    public bool AllowGreaterThan { get { return allowGreaterThan; } }

    /// <summary>
    /// Reused by ProgressDescription_Helper. Every call rewrites and returns this same list and its
    /// single entry, so a caller holding an earlier result sees it change.
    /// </summary>
    private List<ObjectiveProgressDescription> tempResult = new List<ObjectiveProgressDescription>();
    public ChainsOfBlockCountObjective( int requiredChainCount, int requiredBlockCount, bool allowLessThan, bool allowEqualTo, bool allowGreaterThan ) : base( LevelObjectiveType.X_CHAINS_OF_GTE_Y_BLOCKS ) {
        this.requiredChainCount = requiredChainCount;
        this.requiredBlockCount = requiredBlockCount;
        this.allowLessThan = allowLessThan;
        this.allowEqualTo = allowEqualTo;
        this.allowGreaterThan = allowGreaterThan;
    }

    /// <summary>
    /// Sums the counts stored under each chain size that passes the operator check. With {3: 2, 4:
    /// 1, 5: 1} and a check that accepts sizes 4 and 5, the result is 2. An empty dictionary gives
    /// 0.
    /// </summary>
    private int GetEligibleItemsForBoard( GameBoard Board ) {
        int count = 0;
        foreach ( int size in Board.ChainsByBlockCount.Keys ) {
            if ( GetOperatorResult( size, RequiredBlockCount, AllowLessThan, AllowEqualTo, AllowGreaterThan ) ) {
                count += Board.ChainsByBlockCount[ size ];
            }
        }
        return count;
    }
    private int GetCountOfEligibleItems() {
        int count = 0;
        foreach ( GameBoard Board in Game.Instance.GameBoards ) count += GetEligibleItemsForBoard( Board );
        return count;
    }

    public override bool IsFulfilled {
        // Totals over all boards and compares against the scaled target, so in a two-board
        // non-puzzle game the boards together must reach twice the stored count.
        get { return GetCountOfEligibleItems() >= RequiredChainCount; }
    }

    public override bool GetIsFulfilledForBoard( GameBoard Board ) {
        // Compares against the unscaled field rather than RequiredChainCount, so each board alone
        // must reach the stored count.
        return GetEligibleItemsForBoard( Board ) >= requiredChainCount; ;
    }

    public override string ObjectiveDescription {
        // Singular or plural word forms are chosen by whether the count is exactly 1. The chain
        // count shown is the scaled one.
        get { return Language.Current.GetValue( "LevelObjective_Make" ) + " " + RequiredChainCount + " "
                + ( RequiredChainCount == 1 ? Language.Current.GetValue( "LevelObjective_Chain" ) : Language.Current.GetValue( "LevelObjective_Chains" ) ) + " "
                + Language.Current.GetValue( "LevelObjective_OfBeforeEquality" ) + " "
                + GetOperatorString( AllowLessThan, AllowEqualTo, AllowGreaterThan ) + " " + RequiredBlockCount + " "
                + ( RequiredBlockCount == 1 ? Language.Current.GetValue( "LevelObjective_Block" ) : Language.Current.GetValue( "LevelObjective_Blocks" ) ); }
    }

    public override List<ObjectiveProgressDescription> ProgressDescription {
        get { return ProgressDescription_Helper( GetCountOfEligibleItems() ); }
    }
    private List<ObjectiveProgressDescription> ProgressDescription_Helper( int current ) {
        // Progress is capped at the target, so 7 made against a target of 6 reads as 6 of 6.
        if ( current > RequiredChainCount ) current = RequiredChainCount;
        // The single entry is created on the first call and reused afterwards.
        if ( tempResult.Count == 0 ) tempResult.Add( new ObjectiveProgressDescription() );
        tempResult[ 0 ].Text = current + " " + Language.Current.GetValue( "LevelObjective_Of" ) + " " + RequiredChainCount + " "
            + ( RequiredChainCount == 1 ? Language.Current.GetValue( "LevelObjective_Chain" ) : Language.Current.GetValue( "LevelObjective_Chains" ) ) + " "
            + Language.Current.GetValue( "LevelObjective_OfBeforeEquality" ) + " "
            + GetOperatorString( AllowLessThan, AllowEqualTo, AllowGreaterThan ) + " " + RequiredBlockCount + " "
            + ( RequiredBlockCount == 1 ? Language.Current.GetValue( "LevelObjective_Block" ) : Language.Current.GetValue( "LevelObjective_Blocks" ) );
        tempResult[ 0 ].IsComplete = current >= RequiredChainCount;
        return tempResult;
    }
    public override List<ObjectiveProgressDescription> GetProgressDescriptionForBoard( GameBoard Board ) {
        return ProgressDescription_Helper( GetEligibleItemsForBoard( Board ) );
    }

    public override void SerializeToStringBuilder( StringBuilder builder ) {
        // Token order is what DeserializeFromString reads: type, chain count, block count, then
        // the three flags. The raw field is written, not the board-scaled value.
        builder.Append( (int)ObjectiveType );
        builder.Append( ";" ).Append( this.requiredChainCount );
        builder.Append( ";" ).Append( this.requiredBlockCount );
        builder.Append( ";" ).Append( Configuration.WriteBool( this.allowLessThan ) );
        builder.Append( ";" ).Append( Configuration.WriteBool( this.allowEqualTo ) );
        builder.Append( ";" ).Append( Configuration.WriteBool( this.allowGreaterThan ) );
    }
    public static ChainsOfBlockCountObjective DeserializeFromString( string[] dataTokens ) {
        // These defaults apply when the flags are absent: less-than is off, while equal and
        // greater are on.
        bool allowLessThan = false; bool allowEqualTo = true; bool allowGreaterThan = true;
        // The flags are read only when all three are present, which means more than five tokens
        // including the type.
        if ( dataTokens.Length > 5 ) {
            allowLessThan = Configuration.ReadBool( dataTokens[ 3 ] );
            allowEqualTo = Configuration.ReadBool( dataTokens[ 4 ] );
            allowGreaterThan = Configuration.ReadBool( dataTokens[ 5 ] );
        }
        // Convert.ToInt32 throws FormatException on a non-numeric token. Fewer than three tokens
        // throws on indexing.
        ChainsOfBlockCountObjective result = new ChainsOfBlockCountObjective( Convert.ToInt32( dataTokens[ 1 ] ), Convert.ToInt32( dataTokens[ 2 ] ), allowLessThan, allowEqualTo, allowGreaterThan );
        return result;
    }


    public override void PopulateControlSetFromState( ObjectiveEditorControlSet ControlSet ) {
        ControlSet.Textbox1.IsVisible = true;
        // The editor shows and edits the stored, unscaled chain count.
        ControlSet.Textbox1.SetText( this.requiredChainCount.ToString() );
        ControlSet.Textbox1Label.IsVisible = true;
        ControlSet.Textbox1Label.SetText( Language.Current.GetValue( "LevelObjective_Chains" ), FontType.BlackSmall );

        ControlSet.Textbox2.IsVisible = true;
        ControlSet.Textbox2.SetText( this.RequiredBlockCount.ToString() );
        ControlSet.Textbox2Label.IsVisible = true;
        ControlSet.Textbox2Label.SetText( Language.Current.GetValue( "LevelObjective_Blocks" ), FontType.BlackSmall );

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
        // Convert.ToInt32 throws on non-numeric text. If the second textbox fails,
        // requiredChainCount has already been replaced.
        this.requiredChainCount = Convert.ToInt32( ControlSet.Textbox1.GetText() );
        this.requiredBlockCount = Convert.ToInt32( ControlSet.Textbox2.GetText() );
        this.allowLessThan = ControlSet.Toggle1.GetIsOn();
        this.allowEqualTo = ControlSet.Toggle2.GetIsOn();
        this.allowGreaterThan = ControlSet.Toggle3.GetIsOn();
    }
}
