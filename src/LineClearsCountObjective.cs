/*
 * Tracks a level goal of clearing a number of lines, where each board's tally of line clears is
 * weighted by how many lines each clear removed. The whole-game target is multiplied by the board
 * count unless the first board is in puzzle style, while the per-board checks use the stored,
 * unscaled count. Progress text is written into one reused list entry. The objective is saved to
 * and read from a semicolon-separated string and the editor's first textbox.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class LineClearsCountObjective : LevelObjective
{
    private int requiredLineCount;
    public int RequiredLineCount
    {
        get
        {
            // With more than one board and the first board not in Puzzle style, the target is
            // multiplied by the board count: a stored 10 across 2 boards becomes 20. With one
            // board, or in puzzle play, it stays 10.
            if (Game.Instance.GameBoards.Count > 1 && !Game.Instance.GameBoards[0].GameStyles.Contains(GameStyle.Puzzle))
                return requiredLineCount * Game.Instance.GameBoards.Count;
            else
                return requiredLineCount;
        }
    }

    /// <summary>
    /// Reused across calls: ProgressDescription_Helper overwrites its single entry each time, so
    /// every caller gets the same list instance back.
    /// </summary>
    private List<ObjectiveProgressDescription> tempResult = new List<ObjectiveProgressDescription>();

    public LineClearsCountObjective(int requiredLineCount) : base(LevelObjectiveType.X_LINE_CLEARS)
    {
        this.requiredLineCount = requiredLineCount;
    }

    private int GetEligibleItemsForBoard(GameBoard Board)
    {
        int result = 0;
        // Keys are how many lines one clear removed and values are how often that happened, so
        // {1:3, 4:2} gives 3*1 + 2*4 = 11 lines.
        foreach (int simultaneousLinesCleared in Board.LineClearsBySimultaneousLineCount.Keys)
        {
            result += Board.LineClearsBySimultaneousLineCount[simultaneousLinesCleared]
                * simultaneousLinesCleared;
        }
        return result;
    }
    private int GetCountOfEligibleItems()
    {
        int result = 0;
        foreach (GameBoard myBoard in Game.Instance.GameBoards)
        {
            result += this.GetEligibleItemsForBoard(myBoard);
        }
        return result;
    }
    public override bool IsFulfilled
    {
        get
        {
            // Sums every board and compares the total with the scaled RequiredLineCount, not the
            // per-board count.
            return this.GetCountOfEligibleItems() >= this.RequiredLineCount;
        }
    }
    /// <summary>
    /// Compares one board's lines with the per-board target.
    /// </summary>
    public override bool GetIsFulfilledForBoard(GameBoard Board)
    {
        return this.GetEligibleItemsForBoard(Board) >= requiredLineCount;
    }

    public override string ObjectiveDescription
    {
        get
        {
            return Language.Current.GetValue("LevelObjective_Clear")
                + " " + this.RequiredLineCount
                + " " + (this.RequiredLineCount == 1 ? Language.Current.GetValue("LevelObjective_Line") : Language.Current.GetValue("LevelObjective_Lines"));
        }
    }

    public override List<ObjectiveProgressDescription> ProgressDescription
    {
        get
        {
            return this.ProgressDescription_Helper(this.GetCountOfEligibleItems());
        }
    }
    private List<ObjectiveProgressDescription> ProgressDescription_Helper(int current)
    {
        return this.ProgressDescription_Helper(current, this.RequiredLineCount);
    }
    private List<ObjectiveProgressDescription> ProgressDescription_Helper(int current, int target)
    {
        // Clamping keeps the text from reading "12 of 10". IsComplete is still true once current
        // reaches the target.
        if (current > target)
            current = target;
        // The single entry is created on first use only and then rewritten in place.
        if (tempResult.Count == 0)
            tempResult.Add(new ObjectiveProgressDescription());
        tempResult[0].Text = current
            + " " + Language.Current.GetValue("LevelObjective_Of")
            + " " + target
            + " " + (target == 1 ? Language.Current.GetValue("LevelObjective_Line") : Language.Current.GetValue("LevelObjective_Lines"));
        tempResult[0].IsComplete = (current >= target);
        return tempResult;
    }
    public override List<ObjectiveProgressDescription> GetProgressDescriptionForBoard(GameBoard Board)
    {
        // Passes the unscaled per-board count, so the board's text and completeness ignore the
        // multi-board multiplier.
        return this.ProgressDescription_Helper(this.GetEligibleItemsForBoard(Board), requiredLineCount);
    }

    public override void SerializeToStringBuilder(StringBuilder builder)
    {
        // The format is "<objective type as integer>;<per-board line count>", and
        // DeserializeFromString reads the count back from token 1.
        builder.Append((Int32)ObjectiveType);

        // The unscaled count is written, so the board-count multiplier is applied again after
        // loading.
        builder.Append(";").Append(requiredLineCount);
    }
    public static LineClearsCountObjective DeserializeFromString(string[] dataTokens)
    {
        // Expects the tokens already split, with the count at index 1. A non-numeric token makes
        // Convert.ToInt32 throw.
        LineClearsCountObjective result = new LineClearsCountObjective(Convert.ToInt32(dataTokens[1]));

        return result;
    }

    public override void PopulateControlSetFromState(ObjectiveEditorControlSet ControlSet)
    {
        ControlSet.Textbox1.IsVisible = true;
        // The editor shows and stores the per-board count.
        ControlSet.Textbox1.SetText(requiredLineCount.ToString());
        ControlSet.Textbox1Label.IsVisible = true;
        ControlSet.Textbox1Label.SetText(Language.Current.GetValue("LevelObjective_Lines"),
            FontType.BlackSmall);
    }
    public override void PopulateStateFromControlSet(ObjectiveEditorControlSet ControlSet)
    {
        // Non-numeric text makes Convert.ToInt32 throw before the assignment, so the previous
        // count stays.
        this.requiredLineCount = Convert.ToInt32(ControlSet.Textbox1.GetText());
    }
}
