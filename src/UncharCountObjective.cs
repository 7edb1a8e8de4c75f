/*
 * Defines a level objective that requires a number of blocks to be uncharred, or charred when
 * charInstead is set. Each board's TotalBlocksUncharred or TotalBlocksCharred is summed over all
 * boards and compared with the scaled RequiredCount, while a single board is compared with the raw
 * requiredCount. Progress text is built in a reused one-entry list, and the two settings
 * round-trip through a semicolon-separated string and the editor controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

//wanna char lots
public class UncharCountObjective : LevelObjective
{
    private int requiredCount;
    private bool charInstead;

    /// <summary>
    /// In multi-board games other than puzzle mode, the target scales with board count. For
    /// example, 50 on 3 boards needs 150 in total, and 50 on each single board.
    /// </summary>
    private int RequiredCount
    {
        get
        {
            if (Game.Instance.GameBoards.Count > 1 &&
                !Game.Instance.GameBoards[0].GameStyles.Contains(GameStyle.Puzzle))
                return requiredCount * Game.Instance.GameBoards.Count;
            else
                return requiredCount;
        }
    }

    private List<ObjectiveProgressDescription> tempResult = new List<ObjectiveProgressDescription>(); //avoid GC by tracking it ourselves

    public UncharCountObjective(int RequiredCount, bool CharInstead) : base(LevelObjectiveType.UNCHAR_COUNT)
    {
        this.requiredCount = RequiredCount;
        this.charInstead = CharInstead;
    } // Ctr

    private int GetBlocksClearedForBoard(GameBoard Board)
    {
        // The flag picks which of the board's two running totals is read; nothing is counted here.
        if (charInstead)
            return Board.TotalBlocksCharred;
        else
            return Board.TotalBlocksUncharred;
    } // GetBlocksClearedForBoard

    private int GetTotalBlocksCleared()
    {
        int result = 0;
        foreach (GameBoard board in Game.Instance.GameBoards)
            result += GetBlocksClearedForBoard(board);
        return result;
    } // GetTotalBlocksCleared

    public override bool IsFulfilled
    {
        get
        {
            return GetTotalBlocksCleared() >= RequiredCount;
        }
    } // IsFulfilled

    public override bool GetIsFulfilledForBoard(GameBoard Board)
    {
        // Each board is compared against the per-board requiredCount, not the scaled total.
        return GetBlocksClearedForBoard(Board) >= requiredCount;
    } // GetIsFulfilledForBoard

    public override string ObjectiveDescription
    {
        get
        {
            return Language.Current.GetValue(charInstead ? "LevelObjective_Char" : "LevelObjective_Unchar") + " " + RequiredCount + " " + Language.Current.GetValue(RequiredCount == 1 ? "LevelObjective_Block" : "LevelObjective_Blocks");
        }
    } // ObjectiveDescription

    public override List<ObjectiveProgressDescription> ProgressDescription
    {
        get
        {
            return ProgressDescription_Helper(GetTotalBlocksCleared());
        }
    } // ProgressDescription

    private List<ObjectiveProgressDescription> ProgressDescription_Helper(int clearedCount)
    {
        // Clamps the shown count to the scaled RequiredCount, so 70 against 50 reads 50 of 50;
        // per-board calls use the same scaled value, so 50 on one of three boards reads 50 of 150.
        if (clearedCount > RequiredCount)
            clearedCount = RequiredCount;
        // Creates the single entry once; later calls overwrite it and return the same list.
        if (tempResult.Count == 0)
            tempResult.Add(new ObjectiveProgressDescription());
        tempResult[0].Text = Language.Current.GetValue(charInstead ? "LevelObjective_Charred" : "LevelObjective_Uncharred") + " " + clearedCount + " " +
            Language.Current.GetValue(clearedCount == 1 ? "LevelObjective_Block" : "LevelObjective_Blocks") + " " + Language.Current.GetValue("LevelObjective_Of") +
            " " + RequiredCount;
        tempResult[0].IsComplete = (clearedCount >= RequiredCount);
        return tempResult;
    } // ProgressDescription_Helper

    public override List<ObjectiveProgressDescription> GetProgressDescriptionForBoard(GameBoard Board)
    {
        return ProgressDescription_Helper(GetBlocksClearedForBoard(Board));
    } // GetProgressDescriptionForBoard

    public override void SerializeToStringBuilder(StringBuilder builder)
    {
        // Writes type;count;charInstead, using the unscaled count field.
        builder.Append((int)this.ObjectiveType);
        builder.Append(";").Append(requiredCount);
        builder.Append(";").Append(Configuration.WriteBool(charInstead));
    } // SerializeToStringBuilder

    public static UncharCountObjective DeserializeFromString(string[] dataTokens)
    {
        // Token 1 is the count and token 2 the flag, read through Configuration.ReadBool.
        UncharCountObjective result = new UncharCountObjective(
            Convert.ToInt32(dataTokens[1]), Configuration.ReadBool(dataTokens[2]));
        return result;
    } // DeserializeFromString

    public override void PopulateControlSetFromState(ObjectiveEditorControlSet ControlSet)
    {
        ControlSet.Textbox1.IsVisible = true;
        // The editor shows the raw requiredCount, which PopulateStateFromControlSet writes back.
        ControlSet.Textbox1.SetText(requiredCount.ToString());
        ControlSet.Textbox1Label.IsVisible = true;
        ControlSet.Textbox1Label.SetText(Language.Current.GetValue("LevelObjective_RequiredClearCount"), FontType.BlackSmall);

        ControlSet.Toggle1.IsVisible = true;
        ControlSet.Toggle1.SetLabelText(Language.Current.GetValue("LevelObjective_CharInstead"));
        ControlSet.Toggle1.SetIsOn(charInstead);
    } // PopulateControlSetFromState

    public override void PopulateStateFromControlSet(ObjectiveEditorControlSet ControlSet)
    {
        // Convert.ToInt32 throws a FormatException on non-numeric text, before charInstead is
        // updated.
        requiredCount = Convert.ToInt32(ControlSet.Textbox1.GetText());
        charInstead = ControlSet.Toggle1.GetIsOn();
    } // PopulateStateFromControlSet
} // UncharCountObjective
