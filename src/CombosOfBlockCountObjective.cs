/*
 * Defines a level objective that counts combos whose block count satisfies a configurable
 * less-than, equal-to or greater-than comparison against a block threshold. Each board's
 * CombosByBlockCount table, keyed by block count, is filtered through
 * LevelObjective.GetOperatorResult and summed. Those per-board sums are added across boards and
 * compared with a combo target that is multiplied by the board count in non-puzzle multiplayer.
 * The objective serializes to a six-token semicolon-separated string and reads and writes its
 * fields through the objective editor's control set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class CombosOfBlockCountObjective : LevelObjective
{
    /// <summary>
    /// Stored unscaled; RequiredComboCount derives the game-wide target from it.
    /// </summary>
    private int requiredComboCount;
    public int RequiredComboCount
    {
        get
        {
            // In multi-board non-puzzle games the target scales with board count, so a stored 3 on
            // 2 boards becomes 6.
            if ( Game.Instance.GameBoards.Count > 1 && !Game.Instance.GameBoards[0].GameStyles.Contains( GameStyle.Puzzle ) )
                return this.requiredComboCount * Game.Instance.GameBoards.Count;
            else
                return this.requiredComboCount;
        }
    }

    private int requiredBlockCount;
    public int RequiredBlockCount { get { return this.requiredBlockCount; } }

    /// <summary>
    /// The three flags together form the comparison applied to a combo's block count; for example,
    /// equal-to plus greater-than means "at least RequiredBlockCount".
    /// </summary>
    private bool allowLessThan;
    public bool AllowLessThan { get { return this.allowLessThan; } }
    private bool allowEqualTo;
    public bool AllowEqualTo { get { return this.allowEqualTo; } }
    private bool allowGreaterThan;
    public bool AllowGreaterThan { get { return this.allowGreaterThan; } }

    public CombosOfBlockCountObjective( int requiredComboCount, int requiredBlockCount, bool allowLessThan, bool allowEqualTo, bool allowGreaterThan ) : base( LevelObjectiveType.X_COMBOS_OF_GTE_Y_BLOCKS )
    {
        this.requiredComboCount = requiredComboCount;
        this.requiredBlockCount = requiredBlockCount;
        this.allowLessThan = allowLessThan;
        this.allowEqualTo = allowEqualTo;
        this.allowGreaterThan = allowGreaterThan;
    }

    /// <summary>
    /// Adds the stored combo totals for every block count that passes the comparison. For example,
    /// with a threshold of 4, equal and greater allowed, and entries 3→2, 4→1, 6→2, the result is
    /// 3.
    /// </summary>
    private int GetEligibleItemsForBoard( GameBoard Board )
    {
        int totalCount = 0;

        foreach ( int blockCount in Board.CombosByBlockCount.Keys )
        {
            if ( LevelObjective.GetOperatorResult( blockCount, this.RequiredBlockCount, this.AllowLessThan, this.AllowEqualTo, this.AllowGreaterThan ) )
                totalCount += Board.CombosByBlockCount[blockCount];
        }

        return totalCount;
    }

    private int GetCountOfEligibleItems()
    {
        int totalCount = 0;
        foreach ( GameBoard board in Game.Instance.GameBoards )
            totalCount += this.GetEligibleItemsForBoard( board );

        return totalCount;
    }

    public override bool IsFulfilled
    {
        get
        {
            // Uses the sum over all boards against the scaled target.
            return this.GetCountOfEligibleItems() >= this.RequiredComboCount;
        }
    }

    /// <summary>
    /// The per-board check uses the unscaled target, so on 2 boards a single board needs 3, not
    /// 6.
    /// </summary>
    public override bool GetIsFulfilledForBoard( GameBoard Board )
    {
        return this.GetEligibleItemsForBoard( Board ) >= this.requiredComboCount;
    }

    public override string ObjectiveDescription
    {
        get
        {
            return Language.Current.GetValue( "LevelObjective_Make" ) + " " + this.RequiredComboCount + " " + ( this.RequiredComboCount == 1 ? Language.Current.GetValue( "LevelObjective_Combo" ) : Language.Current.GetValue( "LevelObjective_Combos" ) ) + " " + Language.Current.GetValue( "LevelObjective_OfBeforeEquality" ) + " " + LevelObjective.GetOperatorString( this.AllowLessThan, this.AllowEqualTo, this.AllowGreaterThan ) + " " + this.RequiredBlockCount + " " + Language.Current.GetValue( "LevelObjective_Blocks" );
        }
    }

    /// <summary>
    /// One reusable result list; each call overwrites its single entry and returns the same
    /// instance.
    /// </summary>
    private List<ObjectiveProgressDescription> tempResult = new List<ObjectiveProgressDescription>();
    public override List<ObjectiveProgressDescription> ProgressDescription
    {
        get
        {
            return this.ProgressDescription_Helper( this.GetCountOfEligibleItems() );
        }
    }

    private List<ObjectiveProgressDescription> ProgressDescription_Helper( int current )
    {
        // Clamps the displayed progress so it never exceeds the scaled target.
        if ( current > this.RequiredComboCount )
            current = this.RequiredComboCount;

        if ( this.tempResult.Count == 0 )
            this.tempResult.Add( new ObjectiveProgressDescription() );
        this.tempResult[0].Text = current.ToString() + " " + Language.Current.GetValue( "LevelObjective_Of" ) + " " + this.RequiredComboCount + " " + ( this.RequiredComboCount == 1 ? Language.Current.GetValue( "LevelObjective_Combo" ) : Language.Current.GetValue( "LevelObjective_Combos" ) ) + " " + Language.Current.GetValue( "LevelObjective_OfBeforeEquality" ) + " " + LevelObjective.GetOperatorString( this.AllowLessThan, this.AllowEqualTo, this.AllowGreaterThan ) + " " + this.RequiredBlockCount + " " + Language.Current.GetValue( "LevelObjective_Blocks" );
        this.tempResult[0].IsComplete = ( current >= this.RequiredComboCount );

        return this.tempResult;
    }
    public override List<ObjectiveProgressDescription> GetProgressDescriptionForBoard( GameBoard Board )
    {
        return this.ProgressDescription_Helper( this.GetEligibleItemsForBoard( Board ) );
    }

    public override void SerializeToStringBuilder( StringBuilder builder )
    {
        builder.Append( (int)this.ObjectiveType );
        // Produces "type;combos;blocks;lt;eq;gt", six tokens in the order DeserializeFromString
        // reads them.
        builder.Append( ";" ).Append( this.requiredComboCount ).Append( ";" ).Append( this.requiredBlockCount );
        builder.Append( ";" ).Append( Configuration.WriteBool( this.allowLessThan ));
        builder.Append( ";" ).Append( Configuration.WriteBool( this.allowEqualTo ));
        builder.Append( ";" ).Append( Configuration.WriteBool( this.allowGreaterThan ));
    }
    public static CombosOfBlockCountObjective DeserializeFromString( string[] dataTokens )
    {
        // Defaults used when the operator tokens are absent: equal-to and greater-than, meaning at
        // least the given block count.
        bool allowLessThan = false;
        bool allowEqualTo = true;
        bool allowGreaterThan = true;
        // All three flags are read only when more than five tokens exist; shorter data keeps the
        // defaults.
        if ( dataTokens.Length > 5 )
        {
            allowLessThan = Configuration.ReadBool( dataTokens[3] );
            allowEqualTo = Configuration.ReadBool( dataTokens[4] );
            allowGreaterThan = Configuration.ReadBool( dataTokens[5] );
        }

        CombosOfBlockCountObjective toReturn = new CombosOfBlockCountObjective( Convert.ToInt32( dataTokens[1] ), Convert.ToInt32( dataTokens[2] ), allowLessThan, allowEqualTo, allowGreaterThan );

        return toReturn;
    }

        public override void PopulateControlSetFromState( ObjectiveEditorControlSet ControlSet )
        {
            //Combos
            ControlSet.Textbox1.IsVisible = true;
            // The editor shows the unscaled stored target. Saving it back stores that value as the
            // unscaled field.
            ControlSet.Textbox1.SetText( this.requiredComboCount.ToString() );
            ControlSet.Textbox1Label.IsVisible = true;
            ControlSet.Textbox1Label.SetText( Language.Current.GetValue( "LevelObjective_Combos" ), FontType.BlackSmall );

            //Blocks
            ControlSet.Textbox2.IsVisible = true;
            // Shows RequiredBlockCount, which is not scaled by board count, unlike the combo
            // target.
            ControlSet.Textbox2.SetText( this.RequiredBlockCount.ToString() );
            ControlSet.Textbox2Label.IsVisible = true;
            ControlSet.Textbox2Label.SetText( Language.Current.GetValue( "LevelObjective_Blocks" ), FontType.BlackSmall );

            //Less Than
            ControlSet.Toggle1.IsVisible = true;
            ControlSet.Toggle1.SetLabelText( Language.Current.GetValue( "LevelObjective_AllowLessThan" ) );
            ControlSet.Toggle1.SetIsOn( this.AllowLessThan );

            //Equal To
            ControlSet.Toggle2.IsVisible = true;
            ControlSet.Toggle2.SetLabelText( Language.Current.GetValue( "LevelObjective_AllowEqualTo" ) );
            ControlSet.Toggle2.SetIsOn( this.AllowEqualTo );

            //Greater Than
            ControlSet.Toggle3.IsVisible = true;
            ControlSet.Toggle3.SetLabelText( Language.Current.GetValue( "LevelObjective_AllowGreaterThan" ) );
            ControlSet.Toggle3.SetIsOn( this.AllowGreaterThan );
        }

        /// <summary>
        /// Non-numeric text in either textbox makes Convert.ToInt32 throw before the remaining
        /// fields are updated.
        /// </summary>
        public override void PopulateStateFromControlSet( ObjectiveEditorControlSet ControlSet )
        {
            //Combos
            this.requiredComboCount = Convert.ToInt32( ControlSet.Textbox1.GetText() );

            //Blocks
            this.requiredBlockCount = Convert.ToInt32( ControlSet.Textbox2.GetText() );

            //Operators
            this.allowLessThan = ControlSet.Toggle1.GetIsOn();
            this.allowEqualTo = ControlSet.Toggle2.GetIsOn();
            this.allowGreaterThan = ControlSet.Toggle3.GetIsOn();
        }
}
