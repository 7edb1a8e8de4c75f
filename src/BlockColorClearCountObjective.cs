/*
 * An objective met by clearing a set number of blocks of one color, counting only clears made by
 * allowed clearing methods. Counts are read from each board's BlockClearCountsByColorAndMethod.
 * They are summed over all boards for the overall result, while per-board checks compare against
 * the stored count unscaled. The objective is written as a semicolon-separated string, read back
 * by DeserializeFromString, and kept in step with the level editor's controls through the two
 * PopulateXxx methods.
 */
using System;
using System.Collections.Generic;

public class BlockColorClearCountObjective : LevelObjective
{
    /// <summary>
    /// The target as entered, serialized and used for per-board checks; overall checks read it
    /// through RequiredClearCount.
    /// </summary>
    private int requiredClearCount;
    /// <summary>
    /// Indexed by BlockClearingMethod cast to int; a true entry means clears by that method count
    /// toward the objective.
    /// </summary>
    private readonly bool[] allowedClearTypes;
    public int RequiredClearCount
    {
        get
        {
            // With 10 required and two boards whose first board is not Puzzle style, the overall
            // target becomes 20; puzzle games and single boards keep 10.
            if (Game.Instance.GameBoards.Count > 1 && !Game.Instance.GameBoards[0].GameStyles.Contains(GameStyle.Puzzle))
                return requiredClearCount * Game.Instance.GameBoards.Count;
            return requiredClearCount;
        }
    }

    private BlockColor color;
    public BlockColor Color
    {
        get
        {
            return color;
        }
    }

    public BlockColorClearCountObjective(int requiredClearCount, BlockColor color, bool[] allowedClearMethods)
        : base(LevelObjectiveType.SPECIFIC_COLOR_BLOCK_CLEAR_COUNT)
    {
        this.requiredClearCount = requiredClearCount;
        this.color = color;
        // The array is stored without copying, so PopulateStateFromControlSet later rewrites the
        // caller's array; null means every method is allowed.
        if (allowedClearMethods != null)
            allowedClearTypes = allowedClearMethods;
        else
        {
            allowedClearTypes = new bool[(int)BlockClearingMethod.Length];
            for (int i = 0; i < allowedClearTypes.Length; i++)
                allowedClearTypes[i] = true;
        }
    }

    public BlockColorClearCountObjective(int requiredClearCount, int colorOrdinal, bool[] allowedClearMethods)
        : base(LevelObjectiveType.SPECIFIC_COLOR_BLOCK_CLEAR_COUNT)
    {
        this.requiredClearCount = requiredClearCount;
        // An ordinal outside AllColors leaves color unassigned.
        if (colorOrdinal >= 0 && colorOrdinal < BlockColor.AllColors.Count)
            color = BlockColor.AllColors[colorOrdinal];
        if (allowedClearMethods != null)
            allowedClearTypes = allowedClearMethods;
        else
        {
            allowedClearTypes = new bool[(int)BlockClearingMethod.Length];
            for (int i = 0; i < allowedClearTypes.Length; i++)
                allowedClearTypes[i] = true;
        }
    }

    private int GetBlocksClearedForBoard(GameBoard Board)
    {
        int count = 0;
        // Sums counts for each allowed method from Chain up to Length; the ContainsKey checks make
        // a color or method with no entry count as zero.
        for (BlockClearingMethod method = BlockClearingMethod.Chain; method < BlockClearingMethod.Length; method++)
            if (allowedClearTypes[(int)method])
                if (Board.BlockClearCountsByColorAndMethod.ContainsKey(color) && Board.BlockClearCountsByColorAndMethod[color].ContainsKey(method))
                    count += Board.BlockClearCountsByColorAndMethod[color][method];
        return count;
    }

    private int GetTotalBlocksCleared()
    {
        int total = 0;
        foreach (GameBoard gameBoard in Game.Instance.GameBoards)
            total += GetBlocksClearedForBoard(gameBoard);
        return total;
    }

    public override bool IsFulfilled
    {
        get
        {
            // The total over all boards is compared with the possibly scaled target.
            return GetTotalBlocksCleared() >= RequiredClearCount;
        }
    }

    public override bool GetIsFulfilledForBoard(GameBoard Board)
    {
        // Per board, the unscaled count applies, so 10 required means 10 on this board.
        return GetBlocksClearedForBoard(Board) >= requiredClearCount;
    }

    public override string ObjectiveDescription
    {
        get
        {
            // Produces text such as the localized "Clear", the count, the color name and "blocks",
            // using singular forms when the target is 1 and adding the clear-method suffix.
            return string.Concat(new object[] { Language.Current.GetValue("LevelObjective_Clear"), " ", RequiredClearCount, " ", color.ColorName(RequiredClearCount == 1 ? ColorContext.BeforeBlock : ColorContext.BeforeBlockPlural), " ", RequiredClearCount == 1 ? Language.Current.GetValue("LevelObjective_Block") : Language.Current.GetValue("LevelObjective_Blocks"), GetProgressStringSuffixForClearMethods(allowedClearTypes) });
        }
    }

    /// <summary>
    /// A single-element list reused by every progress call, so each call overwrites and returns the
    /// same list instance.
    /// </summary>
    List<ObjectiveProgressDescription> tempResult = new List<ObjectiveProgressDescription>();
    public override List<ObjectiveProgressDescription> ProgressDescription
    {
        get
        {
            return ProgressDescription_Helper(GetTotalBlocksCleared());
        }
    }

    private List<ObjectiveProgressDescription> ProgressDescription_Helper(int clearedCount)
    {
        // Caps the displayed count at the target, so 25 cleared of 20 shows 20 of 20.
        if (clearedCount > RequiredClearCount)
            clearedCount = RequiredClearCount;
        if (tempResult.Count == 0)
            tempResult.Add(new ObjectiveProgressDescription());
        tempResult[0].Text = string.Concat(new object[] { Language.Current.GetValue("LevelObjective_Cleared"), " ", clearedCount, " ", color.ColorName(RequiredClearCount == 1 ? ColorContext.BeforeBlock : ColorContext.BeforeBlockPlural), " ", RequiredClearCount == 1 ? Language.Current.GetValue("LevelObjective_Block") : Language.Current.GetValue("LevelObjective_Blocks"), " ", Language.Current.GetValue("LevelObjective_Of"), " ", RequiredClearCount, LevelObjective.GetProgressStringSuffixForClearMethods(allowedClearTypes) });
        tempResult[0].IsComplete = clearedCount >= RequiredClearCount;
        return tempResult;
    }

    public override List<ObjectiveProgressDescription> GetProgressDescriptionForBoard(GameBoard Board)
    {
        return ProgressDescription_Helper(GetBlocksClearedForBoard(Board));
    }

    public override void SerializeToStringBuilder(System.Text.StringBuilder builder)
    {
        // The format is type;count;colorIndex, plus an optional list of allowed method indices,
        // such as "…;12;3;0,2" when only methods 0 and 2 are allowed.
        builder.Append(((int)ObjectiveType).ToString());
        builder.Append(";").Append(requiredClearCount.ToString());
        builder.Append(";").Append(color.ColorIndex.ToString());
        bool all = true;
        bool any = false;
        for (int index = 0; index < allowedClearTypes.Length; index++)
        {
            if (!allowedClearTypes[index])
                all = false;
            else any = true;
        }
        // The method list is written only when some, but not all, methods are allowed.
        if (any && !all)
        {
            builder.Append(";");
            bool first = true;
            for (int index = 0; index < allowedClearTypes.Length; index++)
                if (allowedClearTypes[index])
                {
                    if (first)
                        first = false;
                    else builder.Append(",");
                    builder.Append(index.ToString());
                }
        }
    }

    public static BlockColorClearCountObjective DeserializeFromString(string[] dataTokens)
    {
        bool[] allowedClearMethods = null;
        // A fourth token marks only the listed indices as allowed; without it, null is passed and
        // the constructor allows every method.
        if (dataTokens.Length > 3)
        {
            allowedClearMethods = new bool[(int)BlockClearingMethod.Length];
            string[] methodTokens = dataTokens[3].Split(new char[] { ',' });
            foreach (string methodToken in methodTokens)
                allowedClearMethods[Convert.ToInt32(methodToken)] = true;
        }
        // Token 0 is the objective type, already read by the caller; token 1 is the count and
        // token 2 the color ordinal.
        BlockColorClearCountObjective newObjective = new BlockColorClearCountObjective(Convert.ToInt32(dataTokens[1]), Convert.ToInt32(dataTokens[2]), allowedClearMethods);
        return newObjective;
    }

    public override void PopulateControlSetFromState(ObjectiveEditorControlSet ControlSet)
    {
        ControlSet.Textbox1.IsVisible = true;
        ControlSet.Textbox1.SetText(requiredClearCount.ToString());
        ControlSet.Textbox1Label.IsVisible = true;
        ControlSet.Textbox1Label.SetText(Language.Current.GetValue("LevelObjective_RequiredClearCount"), FontType.BlackSmall);
        ControlSet.BlockClearingMethodMultiSelect.IsVisible = true;
        // Only allowed methods flagged IsEligibleForUseInObjective are preselected in the editor.
        for (int index = 0; index < allowedClearTypes.Length; index++)
            if (allowedClearTypes[index])
            {
                BlockClearingMethodData dataForMethod = BlockClearingMethodData.Dictionary[(BlockClearingMethod)index];
                if (dataForMethod.IsEligibleForUseInObjective)
                    ControlSet.BlockClearingMethodMultiSelect.AddSelectedItem(dataForMethod);
            }
        ControlSet.BlockClearingMethodMultiSelectLabel.IsVisible = true;
        ControlSet.BlockClearingMethodMultiSelectLabel.SetText(Language.Current.GetValue("LevelObjective_AllowedClearMethods"), FontType.BlackSmall);
        ControlSet.ColorSelect.IsVisible = true;
        ControlSet.ColorSelect.SetSelectedItem(Color);
        // Falls back to the first color when Color is unset.
        ControlSet.ColorSelect.SetSelectionToFirstItemIfCurrentlyNull();
        ControlSet.ColorSelectLabel.IsVisible = true;
        ControlSet.ColorSelectLabel.SetText(Language.Current.GetValue("LevelObjective_Color"), FontType.BlackSmall);
    }

    public override void PopulateStateFromControlSet(ObjectiveEditorControlSet ControlSet)
    {
        requiredClearCount = Convert.ToInt32(ControlSet.Textbox1.GetText());
        // Every method is cleared first, so any method not selected in the control ends up
        // disallowed; the array is changed in place.
        for (int i = 0; i < allowedClearTypes.Length; i++)
            allowedClearTypes[i] = false;
        foreach (BlockClearingMethodData data in ControlSet.BlockClearingMethodMultiSelect.GetSelectedItems())
            allowedClearTypes[(int)data.Type] = true;
        color = ControlSet.ColorSelect.GetSelectedItem();
    }
}
