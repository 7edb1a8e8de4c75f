/*
 * Defines a level objective that is met once enough blocks have been cured, or sickened when the
 * flag is set, summed across every game board. One selector reads each board's count, and that
 * count feeds the overall and per-board fulfilment checks and the progress text. The goal is
 * stored unscaled, and the RequiredCount property scales it for multi-board play. State
 * round-trips through a semicolon-separated string and through an editor control set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CureCountObjective : LevelObjective
{
    //------------------------------
    private int requiredCount;
    private bool sickenInstead;

    //------------------------------
    private int RequiredCount
    {
        get
        {
            // With more than one board and the first board not in puzzle style, the total target
            // multiplies by the board count: a stored 10 with 3 boards gives 30. With one board,
            // or in puzzle style, the stored value is kept.
            if ((Game.Instance.GameBoards.Count > 1) && !Game.Instance.GameBoards[0].GameStyles.Contains(GameStyle.Puzzle))
                return requiredCount * Game.Instance.GameBoards.Count;
            else
                return requiredCount;
        }
    }

    //------------------------------
    private List<ObjectiveProgressDescription> tempResult = new List<ObjectiveProgressDescription>();

    //------------------------------
    public CureCountObjective(int RequiredCount, bool SickenInstead) : base(LevelObjectiveType.CURE_COUNT)
    {
        requiredCount = RequiredCount;
        sickenInstead = SickenInstead;
    }

    //------------------------------
    private int GetBlocksClearedForBoard(GameBoard Board)
    {
        // The flag picks which board counter counts toward the goal.
        if (sickenInstead)
            return Board.TotalBlocksSickened;
        else
            return Board.TotalBlocksCured;
    }

    //------------------------------
    private int GetTotalBlocksCleared()
    {
        int totalBlocksCured = 0;
        // Sums the chosen counter over all boards; with no boards the total is 0.
        foreach (GameBoard board in Game.Instance.GameBoards)
            totalBlocksCured += GetBlocksClearedForBoard(board);

        return totalBlocksCured;
    }

    //------------------------------
    public override bool IsFulfilled { get { return GetTotalBlocksCleared() >= RequiredCount; } }

    //------------------------------
    public override bool GetIsFulfilledForBoard(GameBoard Board)
    {
        // Compares one board against the unscaled stored count, not the scaled total.
        return GetBlocksClearedForBoard(Board) >= requiredCount;
    }

    //------------------------------
    public override string ObjectiveDescription
    {
        get
        {
            return Language.Current.GetValue(sickenInstead ? "LevelObjective_Sicken" : "LevelObjective_Cure") + " " +
                (RequiredCount) + " " +
                Language.Current.GetValue((RequiredCount == 1) ? "LevelObjective_Block" :
                "LevelObjective_Blocks");
        }
    }

    //------------------------------
    public override List<ObjectiveProgressDescription> ProgressDescription
    {
        get
        {
            return ProgressDescription_Helper(GetTotalBlocksCleared());
        }
    }

    //------------------------------
    private List<ObjectiveProgressDescription> ProgressDescription_Helper(int clearedCount)
    {
        // Clamps so progress never reads past the goal, e.g. 12 cleared of 10 shows 10 of 10.
        if (clearedCount > RequiredCount)
            clearedCount = RequiredCount;

        // Reuses one cached entry, so every call returns the same list with its text overwritten.
        // A caller holding an earlier result sees it change.
        if (tempResult.Count == 0)
            tempResult.Add(new ObjectiveProgressDescription());

        tempResult[0].Text = 
            Language.Current.GetValue(sickenInstead ? "LevelObjective_Sickened" : "LevelObjective_Cured")  + " " +
            (clearedCount) + " " +
            Language.Current.GetValue((clearedCount == 1) ? "LevelObjective_Block" :
            "LevelObjective_Blocks") + " " + 
            Language.Current.GetValue("LevelObjective_Of") + " " + 
            (RequiredCount);

        tempResult[0].IsComplete = clearedCount >= RequiredCount;

        return tempResult;
    }

    //------------------------------
    public override List<ObjectiveProgressDescription> GetProgressDescriptionForBoard(GameBoard Board)
    {
        return ProgressDescription_Helper(GetBlocksClearedForBoard(Board));
    }

    //------------------------------
    public override void SerializeToStringBuilder(StringBuilder builder)
    {
        // Writes type;count;flag, the token order that DeserializeFromString reads back from
        // indexes 1 and 2.
        builder.Append((int)ObjectiveType);
        builder.Append(";").Append(requiredCount);
        builder.Append(";").Append(Configuration.WriteBool(sickenInstead));
    }

    //------------------------------
    public static CureCountObjective DeserializeFromString(string[] dataTokens)
    {
        // Token 0 holds the objective type and is skipped here; Convert.ToInt32 throws on
        // non-numeric text.
        CureCountObjective result = new CureCountObjective(
            Convert.ToInt32(dataTokens[1]),
            Configuration.ReadBool(dataTokens[2]));

        return result;
    }

    //------------------------------
    public override void PopulateControlSetFromState(ObjectiveEditorControlSet ControlSet)
    {
        // The first textbox carries the count and the first toggle carries the flag, matching what
        // PopulateStateFromControlSet reads back.
        ControlSet.Textbox1.IsVisible = true;
        ControlSet.Textbox1.SetText(requiredCount.ToString());
        ControlSet.Textbox1Label.IsVisible = true;
        ControlSet.Textbox1Label.SetText(Language.Current.GetValue("LevelObjective_RequiredClearCount"),
            FontType.BlackSmall);

        ControlSet.Toggle1.IsVisible = true;
        ControlSet.Toggle1.SetLabelText(Language.Current.GetValue("LevelObjective_SickenInstead"));
        ControlSet.Toggle1.SetIsOn(sickenInstead);
    }

    //------------------------------
    public override void PopulateStateFromControlSet(ObjectiveEditorControlSet ControlSet)
    {
        // Stores the typed value unscaled; non-numeric text makes Convert.ToInt32 throw before
        // either field changes.
        requiredCount = Convert.ToInt32(ControlSet.Textbox1.GetText());
        sickenInstead = ControlSet.Toggle1.GetIsOn();
    }
}
