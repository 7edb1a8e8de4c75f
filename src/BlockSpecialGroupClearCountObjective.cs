/*
 * Defines a level objective that is met once enough blocks of one special group have been cleared
 * by any of a chosen set of clearing methods. Clear counts are read from each board's
 * BlockClearCountsBySpecialGroupAndMethod table, summed per board and then across all boards, and
 * compared with a target that grows with the board count in non-puzzle multiplayer. A
 * fourteen-entry bool array indexed by clearing method decides which methods count. It is shared
 * by the counting, description, serialization and editor code. The objective round-trips through a
 * semicolon-separated string and through the objective editor's control set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class BlockSpecialGroupClearCountObjective : LevelObjective
{
    /// <summary>
    /// Unscaled per-board target, as stored and edited; RequiredClearCount derives the game-wide
    /// target from it.
    /// </summary>
    private int requiredClearCount;
    public int RequiredClearCount
    {
        get
        {
            // With several boards whose first board is not a Puzzle style, the target is
            // multiplied by the board count, so a stored 5 on 3 boards becomes 15. A single board,
            // or a puzzle game, uses the stored value unchanged.
            if ( Game.Instance.GameBoards.Count > 1 && !Game.Instance.GameBoards[0].GameStyles.Contains( GameStyle.Puzzle ) )
                return this.requiredClearCount * Game.Instance.GameBoards.Count;
            else
                return this.requiredClearCount;
        }
    }
    public SpecialBlockGroup SpecialGroup;
    /// <summary>
    /// Indexed by (int)BlockClearingMethod; a true entry means clears by that method count toward
    /// the objective.
    /// </summary>
    private readonly bool[] allowedClearTypes;

    public BlockSpecialGroupClearCountObjective( int RequiredClearCount, SpecialBlockGroup SpecialGroup, bool[] AllowedClearMethods ) : base( LevelObjectiveType.SPECIAL_BLOCK_GROUP_CLEAR_COUNT )
    {
        this.requiredClearCount = RequiredClearCount;
        this.SpecialGroup = SpecialGroup;
        // A null array means every method is allowed, so a fresh fourteen-entry array is filled
        // with true.
        if ( AllowedClearMethods == null )
        {
            this.allowedClearTypes = new bool[14];
            for ( int i = 0; i < this.allowedClearTypes.Length; i++ )
                this.allowedClearTypes[i] = true;
        }
        else
            this.allowedClearTypes = AllowedClearMethods;
    }

    /// <summary>
    /// Used by deserialization. An ordinal outside 0 to 39 is ignored, leaving SpecialGroup at the
    /// enum's default value.
    /// </summary>
    public BlockSpecialGroupClearCountObjective( int RequiredClearCount, int GroupOrdinal, bool[] AllowedClearMethods ) : base( LevelObjectiveType.SPECIAL_BLOCK_GROUP_CLEAR_COUNT )
    {
        this.requiredClearCount = RequiredClearCount;
        if ( GroupOrdinal >= 0 && GroupOrdinal < 40 )
            this.SpecialGroup = (SpecialBlockGroup)GroupOrdinal;
        if ( AllowedClearMethods == null )
        {
            this.allowedClearTypes = new bool[14];
            for ( int i = 0; i < this.allowedClearTypes.Length; i++ )
                this.allowedClearTypes[i] = true;
        }
        else
            this.allowedClearTypes = AllowedClearMethods;
    }

    /// <summary>
    /// Sums this board's clears for the objective's group over each allowed method. A group or
    /// method missing from the nested dictionaries adds nothing instead of throwing.
    /// </summary>
    private int GetBlocksClearedForBoard( GameBoard Board )
    {
        int totalCount = 0;
        // Walks method values from Chain upward while the integer value stays below 14, matching
        // the length of allowedClearTypes.
        for ( BlockClearingMethod method = BlockClearingMethod.Chain; (int)method < 14; method++ )
        {
            if ( this.allowedClearTypes[(int)method] )
                if (Board.BlockClearCountsBySpecialGroupAndMethod.ContainsKey( this.SpecialGroup ) && Board.BlockClearCountsBySpecialGroupAndMethod[this.SpecialGroup].ContainsKey( method ))
                    totalCount += Board.BlockClearCountsBySpecialGroupAndMethod[this.SpecialGroup][method];
        }

        return totalCount;
    }

    private int GetTotalBlocksCleared()
    {
        int totalCount = 0;
        foreach ( GameBoard board in Game.Instance.GameBoards )
            totalCount += this.GetBlocksClearedForBoard( board );

        return totalCount;
    }

    public override bool IsFulfilled
    {
        get
        {
            // Compares the sum over all boards with the scaled target, while
            // GetIsFulfilledForBoard compares one board with the unscaled target.
            return this.GetTotalBlocksCleared() >= this.RequiredClearCount;
        }
    }

    public override bool GetIsFulfilledForBoard( GameBoard Board )
    {
        return this.GetBlocksClearedForBoard( Board ) >= this.requiredClearCount;
    }

    public override string ObjectiveDescription
    {
        get
        {
            return Language.Current.GetValue( "LevelObjective_Clear" ) + " " + this.RequiredClearCount + " " + Language.Current.GetValue( "SBG_" + this.SpecialGroup.ToString() ) + " " + ( this.RequiredClearCount == 1 ? Language.Current.GetValue( "LevelObjective_Block" ) : Language.Current.GetValue( "LevelObjective_Blocks" ) ) + LevelObjective.GetProgressStringSuffixForClearMethods( this.allowedClearTypes );
        }
    }

    /// <summary>
    /// One reusable result list; every call to ProgressDescription_Helper overwrites its single
    /// entry and returns this same instance.
    /// </summary>
    private List<ObjectiveProgressDescription> tempResult = new List<ObjectiveProgressDescription>();
    public override List<ObjectiveProgressDescription> ProgressDescription
    {
        get
        {
            return this.ProgressDescription_Helper( this.GetTotalBlocksCleared() );
        }
    }

    private List<ObjectiveProgressDescription> ProgressDescription_Helper( int ClearedCount )
    {
        // Clamps the shown count, so 17 clears against a target of 15 reads "15 of 15".
        if ( ClearedCount > this.RequiredClearCount )
            ClearedCount = this.RequiredClearCount;

        if ( this.tempResult.Count == 0 )
            this.tempResult.Add( new ObjectiveProgressDescription() );
        this.tempResult[0].Text = Language.Current.GetValue( "LevelObjective_Cleared" ) + " " + ClearedCount + " " + Language.Current.GetValue( "SBG_" + this.SpecialGroup.ToString() ) + " " + ( this.RequiredClearCount == 1 ? Language.Current.GetValue( "LevelObjective_Block" ) : Language.Current.GetValue( "LevelObjective_Blocks" ) ) + " " + Language.Current.GetValue( "LevelObjective_Of" ) + " " + this.RequiredClearCount + LevelObjective.GetProgressStringSuffixForClearMethods( this.allowedClearTypes );
        this.tempResult[0].IsComplete = ( ClearedCount >= this.RequiredClearCount );

        return this.tempResult;
    }
    public override List<ObjectiveProgressDescription> GetProgressDescriptionForBoard( GameBoard Board )
    {
        return this.ProgressDescription_Helper( this.GetBlocksClearedForBoard( Board ) );
    }

    /// <summary>
    /// Writes "type;count;groupOrdinal", then an optional fourth token listing allowed method
    /// indices, which DeserializeFromString reads back.
    /// </summary>
    public override void SerializeToStringBuilder( StringBuilder builder )
    {
        builder.Append( (int)this.ObjectiveType );
        builder.Append( ";" ).Append( this.requiredClearCount );
        builder.Append( ";" ).Append( (int)this.SpecialGroup );
        // anyFalse starts true and is cleared by the first disallowed entry, so the list below is
        // written only when the array mixes allowed and disallowed methods. An all-true array
        // omits it and deserializes back to all-true.
        bool anyFalse = true;
        bool anyTrue = false;
        for ( int i = 0; i < this.allowedClearTypes.Length; i++ )
        {
            if ( this.allowedClearTypes[i] == false )
                anyFalse = false;
            else
                anyTrue = true;
        }

        //save space if we can
        if ( anyTrue && !anyFalse )
        {
            builder.Append( ";" );
            bool first = true;
            for ( int i = 0; i < this.allowedClearTypes.Length; i++ )
            {
                if ( this.allowedClearTypes[i] == true )
                {
                    if ( first )
                        first = false;
                    else
                        builder.Append( "," );

                    builder.Append( i.ToString() );
                }
            }
        }
    }
    public static BlockSpecialGroupClearCountObjective DeserializeFromString( string[] DataTokens )
    {
        bool[] allowedClearMethods = null;
        // Only the listed indices become true; every other method stays false. Convert.ToInt32
        // throws on a non-numeric token.
        if ( DataTokens.Length > 3 )
        {
            allowedClearMethods = new bool[14];
            string[] allowedStrings = DataTokens[3].Split( ',' );
            foreach ( string s in allowedStrings )
                allowedClearMethods[Convert.ToInt32( s )] = true;
        }

        BlockSpecialGroupClearCountObjective toReturn = new BlockSpecialGroupClearCountObjective( Convert.ToInt32( DataTokens[1] ), Convert.ToInt32( DataTokens[2] ), allowedClearMethods );

        return toReturn;
    }

    public override void PopulateControlSetFromState( ObjectiveEditorControlSet ControlSet )
    {
        ControlSet.Textbox1.IsVisible = true;
        ControlSet.Textbox1.SetText( this.requiredClearCount.ToString() );
        ControlSet.Textbox1Label.IsVisible = true;
        ControlSet.Textbox1Label.SetText( Language.Current.GetValue( "LevelObjective_RequiredClearCount" ), FontType.BlackSmall );

        //Allow class selection
        ControlSet.BlockClearingMethodMultiSelect.IsVisible = true;
        // Only methods whose BlockClearingMethodData is marked eligible for objectives appear as
        // selected in the editor.
        for ( int i = 0; i < this.allowedClearTypes.Length; i++ )
        {
            if ( this.allowedClearTypes[i] )
            {
                BlockClearingMethodData data = BlockClearingMethodData.Dictionary[(BlockClearingMethod)i];
                if ( data.IsEligibleForUseInObjective )
                    ControlSet.BlockClearingMethodMultiSelect.AddSelectedItem( data );
            }
        }
        ControlSet.BlockClearingMethodMultiSelectLabel.IsVisible = true;
        ControlSet.BlockClearingMethodMultiSelectLabel.SetText( Language.Current.GetValue( "LevelObjective_AllowedClearMethods" ), FontType.BlackSmall );

        //SpecialGroup
        ControlSet.SpecialGroupSelect.IsVisible = true;
        ControlSet.SpecialGroupSelect.SetSelectedItem( this.SpecialGroup );
        ControlSet.SpecialGroupSelect.SetSelectionToFirstItemIfCurrentlyNull();
        ControlSet.SpecialGroupSelectLabel.IsVisible = true;
        ControlSet.SpecialGroupSelectLabel.SetText( Language.Current.GetValue( "LevelObjective_SpecialGroup" ), FontType.BlackSmall );
    }

    public override void PopulateStateFromControlSet( ObjectiveEditorControlSet ControlSet )
    {
        // Reads the unscaled per-board count; non-numeric text makes Convert.ToInt32 throw.
        this.requiredClearCount = Convert.ToInt32( ControlSet.Textbox1.GetText() );

        //Allow classes
        for ( int i = 0; i < this.allowedClearTypes.Length; i++ )
            this.allowedClearTypes[i] = false;
        foreach ( BlockClearingMethodData data in ControlSet.BlockClearingMethodMultiSelect.GetSelectedItems() )
            this.allowedClearTypes[(int)data.Type] = true;

        this.SpecialGroup = ControlSet.SpecialGroupSelect.GetSelectedItem();
    }
}
