/*
 * Checks how many blocks of one color remain and compares that count with a target number, using
 * three flags that allow a count below, equal to or above the target. The level-wide check adds up
 * the counts over every board in Game.Instance.GameBoards, while the per-board check counts on one
 * board only. The description text is chosen from the flag combination, and progress is reported
 * through one cached list entry. The state is written as semicolon-separated tokens that
 * DeserializeFromString reads back by position, and it is copied to and from the editor's control
 * set.
 */
using System.Collections.Generic;
using System;
using System.Text;

public class ClearAllBlocksOfColorObjective : LevelObjective
{
    BlockColor color;
    int requiredNumberRemaining;
    bool allowLessThan;
    bool allowEqualTo;
    bool allowGreaterThan;

    public BlockColor Color { get { return color; } }
    public int RequiredNumberRemaining { get { return requiredNumberRemaining; } }
    public bool AllowLessThan { get { return allowLessThan; } }
    public bool AllowEqualTo { get { return allowEqualTo; } }
    public bool AllowGreaterThan { get { return allowGreaterThan; } }

    /// <summary>
    /// Shared list returned by ProgressDescription; each read overwrites its single entry, so every
    /// caller gets the same list instance.
    /// </summary>
    List<ObjectiveProgressDescription> tempResult = new List<ObjectiveProgressDescription>();

    public ClearAllBlocksOfColorObjective(BlockColor color, int RequiredNumberRemaining, bool AllowLessThan, bool AllowEqualTo, bool AllowGreaterThan) :
        base(LevelObjectiveType.ALL_BLOCKS_OF_COLOR_CLEARED)
    {
        this.color = color;
        this.requiredNumberRemaining = RequiredNumberRemaining;
        this.allowLessThan = AllowLessThan;
        this.allowEqualTo = AllowEqualTo;
        this.allowGreaterThan = AllowGreaterThan;
    }

    public ClearAllBlocksOfColorObjective(int colorOrdinal, int RequiredNumberRemaining, bool AllowLessThan, bool AllowEqualTo, bool AllowGreaterThan) :
        base(LevelObjectiveType.ALL_BLOCKS_OF_COLOR_CLEARED)
    {
        // An out-of-range ordinal leaves color at its default value, and the block counts are then
        // made against that value.
        if (colorOrdinal >= 0 && colorOrdinal < BlockColor.AllColors.Count)
            color = BlockColor.AllColors[colorOrdinal];
        this.requiredNumberRemaining = RequiredNumberRemaining;
        this.allowLessThan = AllowLessThan;
        this.allowEqualTo = AllowEqualTo;
        this.allowGreaterThan = AllowGreaterThan;
    }

    int GetBlocksRemainingForBoard(GameBoard Board)
    {
        int result = 0;
        // Counts blocks by equality with color; a board with no matching blocks contributes 0.
        foreach (Block b in Board.Blocks)
            if (b.BlockColor == color)
                result++;
        return result;
    }

    int GetTotalBlocksRemaining()
    {
        int result = 0;
        // Totals are summed over every board, so the objective concerns the whole level rather
        // than any single board.
        foreach (var board in Game.Instance.GameBoards)
            result += GetBlocksRemainingForBoard(board);
        return result;
    }

    public override bool IsFulfilled
    {
        get
        {
            // The count is recomputed on every read; nothing is cached between reads.
            int blocksRemainingInLevel = GetTotalBlocksRemaining();
            return
                LevelObjective.GetOperatorResult(blocksRemainingInLevel, requiredNumberRemaining, allowLessThan, allowEqualTo, allowGreaterThan);
        }
    }

    public override bool GetIsFulfilledForBoard(GameBoard Board)
    {
        return
            LevelObjective.GetOperatorResult(GetBlocksRemainingForBoard(Board),
            requiredNumberRemaining, allowLessThan, allowEqualTo, allowGreaterThan);
    }

    public override string ObjectiveDescription
    {
        get
        {
            // Picks wording from the flags so the sentence states the same condition. For example,
            // with target 3, AllowLessThan and AllowEqualTo, it shows "fewer than 4", since at
            // most 3 is the same as fewer than 4. With AllowGreaterThan and AllowEqualTo it shows
            // "more than 2". All three flags give an empty string, because any count passes, and
            // no flags also give an empty string.
            if (RequiredNumberRemaining > 0)
            {
                if (AllowLessThan)
                    if (AllowGreaterThan)
                        if (AllowEqualTo)
                            return "";
                        else
                            return Language.Current.GetValue("LevelObjective_SomethingOtherThan") + " " + RequiredNumberRemaining + " " + Color.ColorName(ColorContext.BeforeBlockPlural) + " " + Language.Current.GetValue("LevelObjective_Blocks") + " " + Language.Current.GetValue("LevelObjective_Remaining");
                    else
                        return Language.Current.GetValue("LevelObjective_FewerThan") + " " + (RequiredNumberRemaining + (AllowEqualTo ? 1 : 0)) + " " + Color.ColorName(ColorContext.BeforeBlockPlural) + " " + Language.Current.GetValue("LevelObjective_Blocks") + " " + Language.Current.GetValue("LevelObjective_Remaining");
                else
                    if (AllowGreaterThan)
                    return Language.Current.GetValue("LevelObjective_MoreThan") + " " + (RequiredNumberRemaining - (AllowEqualTo ? 1 : 0)) + " " + Color.ColorName(ColorContext.BeforeBlockPlural) + " " + Language.Current.GetValue("LevelObjective_Blocks") + " " + Language.Current.GetValue("LevelObjective_Remaining");
                else
                        if (AllowEqualTo)
                    return Language.Current.GetValue("LevelObjective_Exactly") + " " + RequiredNumberRemaining + " " + Color.ColorName(ColorContext.BeforeBlockPlural) + " " + Language.Current.GetValue("LevelObjective_Blocks") + " " + Language.Current.GetValue("LevelObjective_Remaining");
                else
                    return "";
            }
            else
            {
                // With a target of 0 or less, allowing less-than or equal without greater-than
                // reads as clear all, while greater-than alone reads as at least one block
                // remains.
                if (AllowLessThan || AllowEqualTo)
                    if (AllowGreaterThan)
                        return "";
                    else
                        return Language.Current.GetValue("LevelObjective_ClearAll") + " " + Color.ColorName(ColorContext.BeforeBlockPlural) + " " + Language.Current.GetValue("LevelObjective_Blocks");
                else
                    if (AllowGreaterThan)
                    return Language.Current.GetValue("LevelObjective_AtLeastOne") + " " + Color.ColorName(ColorContext.BeforeBlock) + " " + Language.Current.GetValue("LevelObjective_Block") + " " + Language.Current.GetValue("LevelObjective_Remains");
                else
                    return "";
            }
        }
    }

    public override List<ObjectiveProgressDescription> ProgressDescription
    {
        get
        {
            // Creates the single entry on first use; later reads reuse it.
            if (tempResult.Count == 0)
                tempResult.Add(new ObjectiveProgressDescription());
            tempResult[0].Text = ObjectiveDescription;
            tempResult[0].IsComplete = IsFulfilled;
            return tempResult;
        }
    }

    public override List<ObjectiveProgressDescription> GetProgressDescriptionForBoard(GameBoard Board)
    {
        // Ignores Board and reports the level-wide progress, so every board shows the same text
        // and completion.
        return ProgressDescription;
    }

    public override void SerializeToStringBuilder(System.Text.StringBuilder builder)
    {
        // Token layout is type;colorIndex;required;less;equal;greater, six tokens at indices 0 to
        // 5, in the order DeserializeFromString reads them.
        builder.Append((int)ObjectiveType);
        builder.Append(";" + color.ColorIndex);
        builder.Append(";" + requiredNumberRemaining);
        builder.Append(";" + Configuration.WriteBool(allowLessThan));
        builder.Append(";" + Configuration.WriteBool(allowEqualTo));
        builder.Append(";" + Configuration.WriteBool(allowGreaterThan));
    }

    public static ClearAllBlocksOfColorObjective DeserializeFromString(string[] dataTokens)
    {
        // These defaults apply when the extra fields are absent, so target 0 with only equal-to
        // allowed means every block of the color must be gone.
        int requiredNumberRemaining = 0;
        bool allowLessThan = false;
        bool allowEqualTo = true;
        bool allowGreaterThan = false;

        // initial version of this objective did not include these fields
        if (dataTokens.Length > 5)
        {
            // Convert.ToInt32 throws on non-numeric text, so a malformed token stops
            // deserialization.
            requiredNumberRemaining = Convert.ToInt32(dataTokens[2]);
            allowLessThan = Configuration.ReadBool(dataTokens[3]);
            allowEqualTo = Configuration.ReadBool(dataTokens[4]);
            allowGreaterThan = Configuration.ReadBool(dataTokens[5]);
        }

        // Token 1 is passed to the ordinal constructor, which looks it up by position in
        // BlockColor.AllColors.
        ClearAllBlocksOfColorObjective result =
            new ClearAllBlocksOfColorObjective(Convert.ToInt32(dataTokens[1]),
                requiredNumberRemaining, allowLessThan, allowEqualTo, allowGreaterThan);

        return result;
    }

    public override void PopulateControlSetFromState(ObjectiveEditorControlSet ControlSet)
    {
        ControlSet.ColorSelect.IsVisible = true;
        // Shows the stored color first; the following call then adjusts the selection if it is
        // still empty.
        ControlSet.ColorSelect.SetSelectedItem(Color);
        ControlSet.ColorSelect.SetSelectionToFirstItemIfCurrentlyNull();

        ControlSet.ColorSelectLabel.IsVisible = true;
        ControlSet.ColorSelectLabel.SetText(Language.Current.GetValue("LevelObjective_Color"), FontType.BlackSmall);

        ControlSet.Textbox1.IsVisible = true;
        // The target number is edited as free text and parsed back in PopulateStateFromControlSet.
        ControlSet.Textbox1.SetText(RequiredNumberRemaining.ToString());
        ControlSet.Textbox1Label.IsVisible = true;
        ControlSet.Textbox1Label.SetText(Language.Current.GetValue("LevelObjective_RequiredNumberRemaining"), FontType.BlackSmall);

        ControlSet.Toggle1.IsVisible = true;
        ControlSet.Toggle1.SetLabelText(Language.Current.GetValue("LevelObjective_AllowLessThan"));
        ControlSet.Toggle1.SetIsOn(AllowLessThan);

        ControlSet.Toggle2.IsVisible = true;
        ControlSet.Toggle2.SetLabelText(Language.Current.GetValue("LevelObjective_AllowEqualTo"));
        ControlSet.Toggle2.SetIsOn(AllowEqualTo);

        ControlSet.Toggle3.IsVisible = true;
        ControlSet.Toggle3.SetLabelText(Language.Current.GetValue("LevelObjective_AllowGreaterThan"));
        ControlSet.Toggle3.SetIsOn(AllowGreaterThan);
    }

    public override void PopulateStateFromControlSet(ObjectiveEditorControlSet ControlSet)
    {
        // Fields are assigned in order, so if parsing the textbox throws, color has already
        // changed while the count and flags keep their old values.
        color = ControlSet.ColorSelect.GetSelectedItem();
        requiredNumberRemaining = Convert.ToInt32(ControlSet.Textbox1.GetText());
        allowLessThan = ControlSet.Toggle1.GetIsOn();
        allowEqualTo = ControlSet.Toggle2.GetIsOn();
        allowGreaterThan = ControlSet.Toggle3.GetIsOn();
    }
}
