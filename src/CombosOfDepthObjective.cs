/*
 * Defines a level objective that requires a number of combos whose depth passes a configurable
 * comparison against a target depth. Each board's CombosByDepth histogram is summed over the
 * depths that pass, with one extra count for an in-progress combo in one case. The total over all
 * boards is checked against RequiredComboCount, which scales with the board count outside puzzle
 * mode. Progress text is built in a reused list, and the settings are serialized as a
 * semicolon-separated string and mirrored to and from the editor controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class CombosOfDepthObjective : LevelObjective
{
    private int requiredComboCount;
    private int requiredDepth;
    private bool allowLessThan;
    private bool allowEqualTo;
    private bool allowGreaterThan;
    
    public int RequiredComboCount
    {
        get
        {
            // With several boards outside puzzle mode the target is multiplied by the board count,
            // so 3 combos on 2 boards needs 6 in total; only the first board's styles are checked.
            if (Game.Instance.GameBoards.Count > 1 &&
                !Game.Instance.GameBoards[0].GameStyles.Contains(GameStyle.Puzzle))
                return requiredComboCount * Game.Instance.GameBoards.Count;
            else
                return requiredComboCount;
        }
    }
    public int RequiredDepth { get { return requiredDepth; } }
    public bool AllowLessThan { get { return allowLessThan; } }
    public bool AllowEqualTo { get { return allowEqualTo; } }
    public bool AllowGreaterThan { get { return allowGreaterThan; } }

    private List<ObjectiveProgressDescription> tempResult = new List<ObjectiveProgressDescription>(); //avoid GC by tracking it ourselves

    public CombosOfDepthObjective(int requiredComboCount, int requiredDepth, bool allowLessThan, bool allowEqualTo, bool allowGreaterThan)
        : base(LevelObjectiveType.X_COMBOS_OF_GTE_Y_DEPTH)
    {
        this.requiredComboCount = requiredComboCount;
        this.requiredDepth = requiredDepth;
        this.allowLessThan = allowLessThan;
        this.allowEqualTo = allowEqualTo;
        this.allowGreaterThan = allowGreaterThan;
    } // Ctr

    private int GetEligibleItemsForBoard(GameBoard Board)
    {
        int count = 0;

        // Adds the stored count for each depth that passes; with CombosByDepth {2: 4, 3: 1, 5: 2},
        // target depth 3 and equal plus greater allowed, the result is 1 + 2 = 3.
        foreach (int depth in Board.CombosByDepth.Keys)
            if (LevelObjective.GetOperatorResult(depth, RequiredDepth, AllowLessThan, AllowEqualTo, AllowGreaterThan))
                count += Board.CombosByDepth[depth];
        if (Board.HasOngoingCombo &&
            !AllowLessThan && AllowGreaterThan) //is the 1 depth block, since it doesn't count for gravity until the combo fully completes
            if (LevelObjective.GetOperatorResult(Board.GreatestDepthInCurrentCombo, RequiredDepth, AllowLessThan, AllowEqualTo, AllowGreaterThan))
                count++;

        return count;
    } // GetEligibleItemsForBoard

    private int GetCountOfEligibleItems()
    {
        int count = 0;
        foreach (GameBoard board in Game.Instance.GameBoards)
            count += GetEligibleItemsForBoard(board);
        return count;
    } // GetCountOfEligibleItems

    public override bool IsFulfilled
    {
        get
        {
            // Uses the scaled target, so the combos from every board pool toward one total.
            return GetCountOfEligibleItems() >= RequiredComboCount;
        }
    } // IsFulfilled

    public override bool GetIsFulfilledForBoard(GameBoard Board)
    {
        // Like the count objective, a single board is measured against the per-board count.
        return GetEligibleItemsForBoard(Board) >= requiredComboCount;
    } // GetIsFulfilledForBoard

    public override string ObjectiveDescription
    {
        get
        {
            return Language.Current.GetValue("LevelObjective_Make") + " " + RequiredComboCount + " " +
                   (RequiredComboCount == 1 ? Language.Current.GetValue("LevelObjective_Combo") : Language.Current.GetValue("LevelObjective_Combos")) + " " +
                   Language.Current.GetValue("LevelObjective_OfBeforeEquality") + " " + LevelObjective.GetOperatorString(AllowLessThan, AllowEqualTo, AllowGreaterThan) + " " +
                   RequiredDepth + " " + Language.Current.GetValue("LevelObjective_Depth");
        }
    } // ObjectiveDescription

    public override List<ObjectiveProgressDescription> ProgressDescription
    {
        get
        {
            return ProgressDescription_Helper(GetCountOfEligibleItems());
        }
    } // ProgressDescription

    private List<ObjectiveProgressDescription> ProgressDescription_Helper(int current)
    {
        // Clamps the shown count to the target, so 8 against a target of 6 reads 6 of 6;
        // completion is then current >= target.
        if (current > RequiredComboCount)
            current = RequiredComboCount;
        // Creates the single entry once; later calls overwrite it and return the same list.
        if (tempResult.Count == 0)
            tempResult.Add(new ObjectiveProgressDescription());
        tempResult[0].Text = current + " " + Language.Current.GetValue("LevelObjective_Of") + " " + RequiredComboCount + " " +
            (RequiredComboCount == 1 ? Language.Current.GetValue("LevelObjective_Combo") : Language.Current.GetValue("LevelObjective_Combos")) + " " +
            Language.Current.GetValue("LevelObjective_OfBeforeEquality") + " " + LevelObjective.GetOperatorString(AllowLessThan, AllowEqualTo, AllowGreaterThan) + " " +
            RequiredDepth + " " + Language.Current.GetValue("LevelObjective_Depth");
        tempResult[0].IsComplete = (current >= RequiredComboCount);
        return tempResult;
    } // ProgressDescription_Helper

    public override List<ObjectiveProgressDescription> GetProgressDescriptionForBoard(GameBoard Board)
    {
        return ProgressDescription_Helper(GetEligibleItemsForBoard(Board));
    } // GetProgressDescriptionForBoard

    public override void SerializeToStringBuilder(StringBuilder builder)
    {
        builder.Append((int)this.ObjectiveType);
        // Writes type;count;depth;less;equal;greater, using the unscaled count field.
        builder.Append(";").Append(requiredComboCount).Append(";").Append(requiredDepth);
        builder.Append(";").Append(Configuration.WriteBool(allowLessThan));
        builder.Append(";").Append(Configuration.WriteBool(allowEqualTo));
        builder.Append(";").Append(Configuration.WriteBool(allowGreaterThan));
    } // SerializeToStringBuilder

    public static CombosOfDepthObjective DeserializeFromString(string[] dataTokens)
    {
        // Strings with five or fewer tokens carry no operator flags and default to equal or
        // greater, that is, a depth of at least RequiredDepth.
        bool allowLessThan = false, allowEqualTo = true, allowGreaterThan = true;
        //we changed the spec to add compare operators, with older files we just need to assume defaults
        if (dataTokens.Length > 5)
        {
            allowLessThan = Configuration.ReadBool(dataTokens[3]);
            allowEqualTo = Configuration.ReadBool(dataTokens[4]);
            allowGreaterThan = Configuration.ReadBool(dataTokens[5]);
        }
        // Tokens 1 and 2 hold the count and the depth, and they are read whatever the token count.
        CombosOfDepthObjective result = new CombosOfDepthObjective(Convert.ToInt32(dataTokens[1]), Convert.ToInt32(dataTokens[2]),
            allowLessThan, allowEqualTo, allowGreaterThan);
        return result;
    } // DeserializeFromString

    public override void PopulateControlSetFromState(ObjectiveEditorControlSet ControlSet)
    {
        ControlSet.Textbox1.IsVisible = true;
        // Shows the raw count, which saving writes back as raw, as in the other count objectives.
        ControlSet.Textbox1.SetText(requiredComboCount.ToString());
        ControlSet.Textbox1Label.IsVisible = true;
        ControlSet.Textbox1Label.SetText(Language.Current.GetValue("LevelObjective_Combos"), FontType.BlackSmall);

        ControlSet.Textbox2.IsVisible = true;
        ControlSet.Textbox2.SetText(RequiredDepth.ToString());
        ControlSet.Textbox2Label.IsVisible = true;
        ControlSet.Textbox2Label.SetText(Language.Current.GetValue("LevelObjective_Depth"), FontType.BlackSmall);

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
        // Convert.ToInt32 throws a FormatException on non-numeric text; the count is parsed first,
        // so a bad depth leaves the new count stored and the rest unchanged.
        requiredComboCount = Convert.ToInt32(ControlSet.Textbox1.GetText());
        requiredDepth = Convert.ToInt32(ControlSet.Textbox2.GetText());
        allowLessThan = ControlSet.Toggle1.GetIsOn();
        allowEqualTo = ControlSet.Toggle2.GetIsOn();
        allowGreaterThan = ControlSet.Toggle3.GetIsOn();
    } // PopulateStateFromControlSet
} // CombosOfDepthObjective
