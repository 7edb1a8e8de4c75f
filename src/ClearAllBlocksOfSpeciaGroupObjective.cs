/*
 * Defines a level objective that counts the blocks belonging to one special group and compares
 * that count with a target. The comparison can be any mix of less-than, equal-to and greater-than.
 * The count is recomputed from Board.Blocks on every query, either for all boards or for a single
 * one, and LevelObjective.GetOperatorResult applies the comparison. The same five settings are
 * turned into player-facing text, written to and read back from a semicolon-separated string, and
 * copied to and from the level editor's controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

//clear all block of a special group
public class ClearAllBlocksOfSpeciaGroupObjective : LevelObjective
{
    private SpecialBlockGroup specialGroup;
    private int requiredNumberRemaining;
    private bool allowLessThan;
    private bool allowEqualTo;
    private bool allowGreaterThan;

    public SpecialBlockGroup SpecialGroup { get { return specialGroup; } }
    public int RequiredNumberRemaining { get { return requiredNumberRemaining; } }
    public bool AllowLessThan { get { return allowLessThan; } }
    public bool AllowEqualTo { get { return allowEqualTo; } }
    public bool AllowGreaterThan { get { return allowGreaterThan; } }

    private List<ObjectiveProgressDescription> tempResult = new List<ObjectiveProgressDescription>(); //avoid GC by tracking it ourselves

    public ClearAllBlocksOfSpeciaGroupObjective(SpecialBlockGroup specialGroup, int RequiredNumberRemaining,
        bool AllowLessThan, bool AllowEqualTo, bool AllowGreaterThan)
        : base(LevelObjectiveType.X_BLOCKS_OF_SPECIAL_GROUP_REMAINING)
    {
        this.specialGroup = specialGroup;
        this.requiredNumberRemaining = RequiredNumberRemaining;
        this.allowLessThan = AllowLessThan;
        this.allowEqualTo = AllowEqualTo;
        this.allowGreaterThan = AllowGreaterThan;
    } // Ctr

    public ClearAllBlocksOfSpeciaGroupObjective(int typeOrdinal, int RequiredNumberRemaining,
        bool AllowLessThan, bool AllowEqualTo, bool AllowGreaterThan)
        : base(LevelObjectiveType.X_BLOCKS_OF_SPECIAL_GROUP_REMAINING)
    {
        // Ordinals outside 0 to 39 are not cast, and specialGroup keeps its default value.
        if (typeOrdinal >= 0 && typeOrdinal < 40)
            this.specialGroup = (SpecialBlockGroup)(typeOrdinal);
        this.requiredNumberRemaining = RequiredNumberRemaining;
        this.allowLessThan = AllowLessThan;
        this.allowEqualTo = AllowEqualTo;
        this.allowGreaterThan = AllowGreaterThan;
    } // Ctr

    private int GetBlocksRemainingForBoard(GameBoard Board)
    {
        int count = 0;

        // Blocks with no SpecialGroupData are never counted, whatever the group.
        foreach (Block block in Board.Blocks)
            if (block.SpecialGroupData != null &&
                block.SpecialGroupData.Type == specialGroup)
                count++;

        return count;
    } // GetBlocksRemainingForBoard

    private int GetTotalBlocksRemaining()
    {
        int result = 0;
        foreach (GameBoard board in Game.Instance.GameBoards)
            result += GetBlocksRemainingForBoard(board);
        return result;
    } // GetTotalBlocksRemaining

    public override bool IsFulfilled
    {
        get
        {
            // Compares the total over all boards against the unscaled target; for example, 2
            // blocks left on one board and 1 on another give 3, which fails an exactly-0 target.
            return LevelObjective.GetOperatorResult(GetTotalBlocksRemaining(), RequiredNumberRemaining,
                AllowLessThan, AllowEqualTo, AllowGreaterThan);
        }
    } // IsFulfilled

    public override bool GetIsFulfilledForBoard(GameBoard Board)
    {
        return LevelObjective.GetOperatorResult(GetBlocksRemainingForBoard(Board), RequiredNumberRemaining,
                AllowLessThan, AllowEqualTo, AllowGreaterThan);
    } // GetIsFulfilledForBoard

    public override string ObjectiveDescription
    {
        get
        {
            // Targets of zero or below get wording with no number: less or equal without greater
            // reads as clearing every block of the group, greater alone reads as at least one
            // remaining, and the remaining mixes give empty text.
            if (RequiredNumberRemaining <= 0)
            {
                if (AllowLessThan || AllowEqualTo)
                {
                    if (AllowGreaterThan)
                        return "";
                    else
                        return
                            Language.Current.GetValue("LevelObjective_ClearAll") + " " + Language.Current.GetValue("SBG_" + SpecialGroup.ToString()) + " " + Language.Current.GetValue("LevelObjective_Blocks");
                }
                else
                {
                    if (AllowGreaterThan)
                        return
                            Language.Current.GetValue("LevelObjective_AtLeastOne") + " " + Language.Current.GetValue("SBG_" + SpecialGroup.ToString()) + " " + Language.Current.GetValue("LevelObjective_Block") + " " + Language.Current.GetValue("LevelObjective_Remains");
                    else
                        return "";
                }
            }
            else
            {
                // For positive targets the flags fold into one phrase: with a target of 3, less
                // plus greater without equal reads as other than 3, and equal alone reads as
                // exactly 3; all three flags, or none, give empty text.
                if (AllowLessThan)
                {
                    if (AllowGreaterThan)
                    {
                        if (AllowEqualTo)
                            return "";
                        else
                            return
                                Language.Current.GetValue("LevelObjective_SomethingOtherThan") + " " + RequiredNumberRemaining + " " + Language.Current.GetValue("SBG_" + SpecialGroup.ToString()) + " " + Language.Current.GetValue("LevelObjective_Blocks") + " " + Language.Current.GetValue("LevelObjective_Remaining");
                    }
                    else
                    {
                        // Adding 1 turns at most N into fewer than N + 1, so less plus equal on 3
                        // reads as fewer than 4.
                        return
                            Language.Current.GetValue("LevelObjective_FewerThan") + " " + (RequiredNumberRemaining + (AllowEqualTo ? 1 : 0)) + " " + Language.Current.GetValue("SBG_" + SpecialGroup.ToString()) + " " + Language.Current.GetValue("LevelObjective_Blocks") + " " + Language.Current.GetValue("LevelObjective_Remaining");
                    }
                }
                else
                {
                    // Subtracting 1 turns at least N into more than N - 1, so greater plus equal
                    // on 3 reads as more than 2.
                    if (AllowGreaterThan)
                        return
                            Language.Current.GetValue("LevelObjective_MoreThan") + " " + (RequiredNumberRemaining - (AllowEqualTo ? 1 : 0)) + " " + Language.Current.GetValue("SBG_" + SpecialGroup.ToString()) + " " + Language.Current.GetValue("LevelObjective_Blocks") + " " + Language.Current.GetValue("LevelObjective_Remaining");
                    else
                    {
                        if (AllowEqualTo)
                            return
                                Language.Current.GetValue("LevelObjective_Exactly") + " " + RequiredNumberRemaining + " " + Language.Current.GetValue("SBG_" + SpecialGroup.ToString()) + " " + Language.Current.GetValue("LevelObjective_Blocks") + " " + Language.Current.GetValue("LevelObjective_Remaining");
                        else
                            return "";
                    }
                }
            }
        }
    } // ObjectiveDescription

    public override List<ObjectiveProgressDescription> ProgressDescription
    {
        get
        {
            // The single entry is created once and then overwritten, so every caller gets the same
            // list instance, and its contents change on the next call.
            if (tempResult.Count == 0)
                tempResult.Add(new ObjectiveProgressDescription());
            tempResult[0].Text = ObjectiveDescription;
            tempResult[0].IsComplete = IsFulfilled;
            return tempResult;
        }
    } // ProgressDescription

    public override List<ObjectiveProgressDescription> GetProgressDescriptionForBoard(GameBoard Board)
    {
        // Per-board progress returns the combined text and status for all boards, not a count for
        // this board alone.
        return ProgressDescription;
    } // GetProgressDescriptionForBoard

    public override void SerializeToStringBuilder(StringBuilder builder)
    {
        // Writes type;group;remaining;less;equal;greater, with the group as its integer ordinal
        // and each flag through Configuration.WriteBool.
        builder.Append((int)this.ObjectiveType);
        builder.Append(";").Append((int)specialGroup);
        builder.Append(";").Append(requiredNumberRemaining);
        builder.Append(";").Append(Configuration.WriteBool(allowLessThan));
        builder.Append(";").Append(Configuration.WriteBool(allowEqualTo));
        builder.Append(";").Append(Configuration.WriteBool(allowGreaterThan));
    } // SerializeToStringBuilder

    public static ClearAllBlocksOfSpeciaGroupObjective DeserializeFromString(string[] dataTokens)
    {
        // Strings with five or fewer tokens carry only the group, so they default to exactly zero
        // remaining, which reads as clearing every block of the group.
        int requiredNumberRemaining = 0;
        bool allowLessThan = false, allowEqualTo = true, allowGreaterThan = false;
        //we changed the spec to add compare operators, with older files we just need to assume defaults
        if (dataTokens.Length > 5)
        {
            requiredNumberRemaining = Convert.ToInt32(dataTokens[2]);
            allowLessThan = Configuration.ReadBool(dataTokens[3]);
            allowEqualTo = Configuration.ReadBool(dataTokens[4]);
            allowGreaterThan = Configuration.ReadBool(dataTokens[5]);
        }
        // Token 1 is the group ordinal and goes through the range-checked constructor; token 0,
        // the type, is not read here.
        ClearAllBlocksOfSpeciaGroupObjective result = new ClearAllBlocksOfSpeciaGroupObjective(Convert.ToInt32(dataTokens[1]), requiredNumberRemaining,
            allowLessThan, allowEqualTo, allowGreaterThan);
        return result;
    } // DeserializeFromString

    public override void PopulateControlSetFromState(ObjectiveEditorControlSet ControlSet)
    {
        ControlSet.SpecialGroupSelect.IsVisible = true;
        ControlSet.SpecialGroupSelect.SetSelectedItem(SpecialGroup);
        ControlSet.SpecialGroupSelect.SetSelectionToFirstItemIfCurrentlyNull();
        ControlSet.SpecialGroupSelectLabel.IsVisible = true;
        ControlSet.SpecialGroupSelectLabel.SetText(Language.Current.GetValue("LevelObjective_SpecialGroup"), FontType.BlackSmall);

        ControlSet.Textbox1.IsVisible = true;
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
    } // PopulateControlSetFromState

    public override void PopulateStateFromControlSet(ObjectiveEditorControlSet ControlSet)
    {
        specialGroup = ControlSet.SpecialGroupSelect.GetSelectedItem();
        // Convert.ToInt32 throws a FormatException on non-numeric text; by then specialGroup is
        // already updated, while the three flags keep their old values.
        requiredNumberRemaining = Convert.ToInt32(ControlSet.Textbox1.GetText());
        allowLessThan = ControlSet.Toggle1.GetIsOn();
        allowEqualTo = ControlSet.Toggle2.GetIsOn();
        allowGreaterThan = ControlSet.Toggle3.GetIsOn();
    } // PopulateStateFromControlSet
} // ClearAllBlocksOfSpeciaGroupObjective
