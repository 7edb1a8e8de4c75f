/*
 * Checks how many blocks remain, summed over every board, against one required number. The three
 * flags pick which comparisons count as success. The same fields drive the check, the description
 * text, the editor controls and the ";"-separated serialized form. ProgressDescription hands back
 * one reused list, so it wraps IsFulfilled and ObjectiveDescription instead of building a new list
 * each time.
 */
using System.Collections.Generic;
using System;
using System.Text;

/// <summary>
/// Goal on how many blocks of any kind remain on the boards; the three flags pick which comparisons
/// against the required number count as success (0 with "equal to" means clear every block).
/// </summary>
public class ClearAllBlocksObjective : LevelObjective
{
    int requiredNumberRemaining;
    bool allowLessThan;
    bool allowEqualTo;
    bool allowGreaterThan;

    /// <summary>
    /// Reused on every read of ProgressDescription, so each caller gets the same list with its
    /// single entry overwritten. A result kept from an earlier read changes when the property is
    /// read again.
    /// </summary>
    List<ObjectiveProgressDescription> tempResult = new List<ObjectiveProgressDescription>();

    public ClearAllBlocksObjective(int RequiredNumberRemaining, bool AllowLessThan, bool AllowEqualTo, bool AllowGreaterThan) :
        base(LevelObjectiveType.ALL_BLOCKS_CLEARED)
    {
        this.requiredNumberRemaining = RequiredNumberRemaining;
        this.allowLessThan = AllowLessThan;
        this.allowEqualTo = AllowEqualTo;
        this.allowGreaterThan = AllowGreaterThan;
    }

    /// <summary>
    /// Adds Blocks.Count for each board in Game.Instance.GameBoards. With no boards the total is 0.
    /// </summary>
    int GetTotalBlocksRemaining()
    {
        int result = 0;
        foreach (GameBoard board in Game.Instance.GameBoards)
            result += board.Blocks.Count;
        return result;
    }

    public override bool IsFulfilled
    {
        // Uses the total over every board, while GetIsFulfilledForBoard uses only the given
        // board's count.
        get { return LevelObjective.GetOperatorResult(GetTotalBlocksRemaining(), requiredNumberRemaining, allowLessThan, allowEqualTo, allowGreaterThan); }
    }

    public override bool GetIsFulfilledForBoard(GameBoard Board)
    {
        return LevelObjective.GetOperatorResult(Board.Blocks.Count, requiredNumberRemaining, allowLessThan, allowEqualTo, allowGreaterThan);
    }

    public override string ObjectiveDescription
    {
        get
        {
            string blocksRemaining = " " + Language.Current.GetValue("LevelObjective_Blocks") + " " + Language.Current.GetValue("LevelObjective_Remaining");
            // Handles a required number of 0 or below when more is not allowed. With the default
            // (0, false, true, false) it returns the "clear all blocks" text; with neither lower
            // nor equal allowed it returns an empty string.
            if (requiredNumberRemaining <= 0 && !allowGreaterThan)
                return (allowLessThan || allowEqualTo) ? Language.Current.GetValue("LevelObjective_ClearAll") + " " + Language.Current.GetValue("LevelObjective_Blocks") : "";
            if (allowLessThan && allowGreaterThan)
                return allowEqualTo ? "" : Language.Current.GetValue("LevelObjective_SomethingOtherThan") + " " + requiredNumberRemaining + blocksRemaining;
            // "At most" is shown as "fewer than" one more: required 5 with equal allowed reads
            // "fewer than 6 blocks remaining".
            if (allowLessThan)
                return Language.Current.GetValue("LevelObjective_FewerThan") + " " + (requiredNumberRemaining + (allowEqualTo ? 1 : 0)) + blocksRemaining;
            // "At least" is shown as "more than" one less: required 5 with equal allowed reads
            // "more than 4 blocks remaining".
            if (allowGreaterThan)
                return Language.Current.GetValue("LevelObjective_MoreThan") + " " + (requiredNumberRemaining - (allowEqualTo ? 1 : 0)) + blocksRemaining;
            return allowEqualTo ? Language.Current.GetValue("LevelObjective_Exactly") + " " + requiredNumberRemaining + blocksRemaining : "";
        }
    }

    public override List<ObjectiveProgressDescription> ProgressDescription
    {
        get
        {
            if (tempResult.Count == 0)
                tempResult.Add(new ObjectiveProgressDescription());
            tempResult[0].Text = ObjectiveDescription;
            tempResult[0].IsComplete = IsFulfilled;
            return tempResult;
        }
    }

    /// <summary>
    /// Board is not used here, so this returns the same all-boards progress as ProgressDescription.
    /// </summary>
    public override List<ObjectiveProgressDescription> GetProgressDescriptionForBoard(GameBoard Board)
    {
        return ProgressDescription;
    }

    /// <summary>
    /// Tokens are read back by position in DeserializeFromString.
    /// </summary>
    public override void SerializeToStringBuilder(StringBuilder builder)
    {
        builder.Append((int)ObjectiveType);
        builder.Append(";" + requiredNumberRemaining);
        builder.Append(";" + Configuration.WriteBool(allowLessThan));
        builder.Append(";" + Configuration.WriteBool(allowEqualTo));
        builder.Append(";" + Configuration.WriteBool(allowGreaterThan));
    }

    /// <summary>
    /// A bare type token (no further fields) means "clear every block".
    /// </summary>
    public static ClearAllBlocksObjective DeserializeFromString(string[] dataTokens)
    {
        // Only a type token plus four value tokens are read. Any shorter token list, including one
        // with two to four tokens, falls back to the default objective, and a non-numeric count
        // throws.
        if (dataTokens.Length > 4)
            return new ClearAllBlocksObjective(Convert.ToInt32(dataTokens[1]), Configuration.ReadBool(dataTokens[2]),
                Configuration.ReadBool(dataTokens[3]), Configuration.ReadBool(dataTokens[4]));
        return new ClearAllBlocksObjective(0, false, true, false);
    }

    public override void PopulateControlSetFromState(ObjectiveEditorControlSet ControlSet)
    {
        ControlSet.Textbox1.IsVisible = true;
        ControlSet.Textbox1.SetText(requiredNumberRemaining.ToString());
        ControlSet.Textbox1Label.IsVisible = true;
        ControlSet.Textbox1Label.SetText(Language.Current.GetValue("LevelObjective_RequiredNumberRemaining"), FontType.BlackSmall);

        ControlSet.Toggle1.IsVisible = true;
        ControlSet.Toggle1.SetLabelText(Language.Current.GetValue("LevelObjective_AllowLessThan"));
        ControlSet.Toggle1.SetIsOn(allowLessThan);
        ControlSet.Toggle2.IsVisible = true;
        ControlSet.Toggle2.SetLabelText(Language.Current.GetValue("LevelObjective_AllowEqualTo"));
        ControlSet.Toggle2.SetIsOn(allowEqualTo);
        ControlSet.Toggle3.IsVisible = true;
        ControlSet.Toggle3.SetLabelText(Language.Current.GetValue("LevelObjective_AllowGreaterThan"));
        ControlSet.Toggle3.SetIsOn(allowGreaterThan);
    }

    public override void PopulateStateFromControlSet(ObjectiveEditorControlSet ControlSet)
    {
        // Convert.ToInt32 throws on non-numeric or empty text before any of the three flags below
        // are updated.
        requiredNumberRemaining = Convert.ToInt32(ControlSet.Textbox1.GetText());
        allowLessThan = ControlSet.Toggle1.GetIsOn();
        allowEqualTo = ControlSet.Toggle2.GetIsOn();
        allowGreaterThan = ControlSet.Toggle3.GetIsOn();
    }
}
