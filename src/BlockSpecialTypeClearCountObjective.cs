/*
 * Counts the blocks of one special type cleared by an allowed set of clearing methods and compares
 * that count with a target. Each board keeps counts in a nested dictionary, keyed first by special
 * type and then by clearing method. Those counts are filtered by the allowed-method flags and
 * summed over Game.Instance.GameBoards. In multi-board play that is not puzzle style, the target
 * is multiplied by the number of boards. The objective round-trips through a semicolon-delimited
 * string and through an editor control set, and progress text reuses a single cached list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class BlockSpecialTypeClearCountObjective : LevelObjective
{
    #region Private Data
    /// <summary>
    /// The unscaled target for one board; serialization and the editor read and write this raw
    /// value, not RequiredClearCount.
    /// </summary>
    private int requiredClearCount;
    /// <summary>
    /// Indexed by BlockClearingMethod ordinal, and true means clears by that method count; the
    /// array reference is fixed but its contents are rewritten by PopulateStateFromControlSet.
    /// </summary>
    private readonly bool[] allowedClearTypes;
    private SpecialBlockType specialType;
    #endregion
    #region Non-static Members
    #region Public Properties
    public int RequiredClearCount
    {
        get
        {
            // Only the first board's styles are checked; for example, a base of 10 with 3
            // non-puzzle boards gives 30, while a single board or a puzzle game keeps 10.
            if (Game.Instance.GameBoards.Count > 1 && !Game.Instance.GameBoards[0].GameStyles.Contains(GameStyle.Puzzle))
            {
                return requiredClearCount * Game.Instance.GameBoards.Count;
            }
            else
            {
                return requiredClearCount;
            }
        }
    }

    public SpecialBlockType SpecialType
    {
        get { return this.specialType; }
    }
    #endregion
    #region Constructors
    /// <summary>
    /// One shared list that ProgressDescription_Helper refills on each call, so every caller
    /// receives the same instance, and a later call overwrites the text an earlier caller got.
    /// </summary>
    private List<ObjectiveProgressDescription> tempResult = new List<ObjectiveProgressDescription>();
    /// <summary>
    /// A non-null allowedClearMethods array is stored by reference, not copied, so later changes
    /// the caller makes to it change which clears count.
    /// </summary>
    public BlockSpecialTypeClearCountObjective(int requiredClearCount, SpecialBlockType specialType, bool[] allowedClearMethods)
        : base(LevelObjectiveType.SPECIFIC_SPECIAL_BLOCK_CLEAR_COUNT)
    {
        this.requiredClearCount = requiredClearCount;
        this.specialType = specialType;
        if (allowedClearMethods == null)
        {
            // A null argument means every clear method is allowed. The array is sized to
            // BlockClearingMethod.Length so it can be indexed by any method ordinal.
            this.allowedClearTypes = new bool[(int)BlockClearingMethod.Length];
            for (int i = 0; i < allowedClearTypes.Length; ++i)
                allowedClearTypes[i] = true;
        }
        else
            this.allowedClearTypes = allowedClearMethods;
    }

    /// <summary>
    /// Used by deserialization and by blank creation; an out-of-range ordinal is ignored and
    /// specialType keeps its default enum value.
    /// </summary>
    public BlockSpecialTypeClearCountObjective(int requiredClearCount, int typeOrdinal, bool[] allowedClearMethods)
        : base(LevelObjectiveType.SPECIFIC_SPECIAL_BLOCK_CLEAR_COUNT)
    {
        this.requiredClearCount = requiredClearCount;
        if(typeOrdinal >= 0 && typeOrdinal < (int)SpecialBlockType.Length)
            this.specialType = (SpecialBlockType)typeOrdinal;
        if (allowedClearMethods == null)
        {
            this.allowedClearTypes = new bool[(int)BlockClearingMethod.Length];
            for (int i = 0; i < allowedClearTypes.Length; ++i)
                allowedClearTypes[i] = true;
        }
        else
            this.allowedClearTypes = allowedClearMethods;
    }
    #endregion
    #region Status Checking Methods
    /// <summary>
    /// Boolean indicating if the condition is 100% fulfilled
    /// </summary>
    public override bool IsFulfilled
    {
        get
        {
            // Compares the sum over all boards with the scaled target, so 3 boards with a base of
            // 10 need 30 clears between them.
            return GetTotalBlocksCleared() >= RequiredClearCount;
        }
    }

    private int GetBlocksClearedForBoard(GameBoard Board)
    {
        int result = 0;
        // Indexes allowedClearTypes by every ordinal from Chain up to BlockClearingMethod.Length -
        // 1, so the array must be at least that long; the null-argument path and deserialization
        // both size it to Length.
        for (BlockClearingMethod blockClearingType = BlockClearingMethod.Chain; blockClearingType < BlockClearingMethod.Length; blockClearingType++)
            if (this.allowedClearTypes[(int)blockClearingType])
            {
                // A special type or method with no entry yet counts as zero instead of throwing a
                // key lookup error.
                if (Board.BlockClearCountsBySpecialTypeAndMethod.ContainsKey(this.SpecialType)
                                && (Board.BlockClearCountsBySpecialTypeAndMethod[this.SpecialType].ContainsKey(blockClearingType)))
                    result += Board.BlockClearCountsBySpecialTypeAndMethod[this.SpecialType][blockClearingType];
            }
        return result;
    }

    private int GetTotalBlocksCleared()
    {
        int result = 0;
        // For example, boards with 4 and 7 qualifying clears give 11.
        foreach (GameBoard Board in Game.Instance.GameBoards)
            result += this.GetBlocksClearedForBoard(Board);
        return result;
    }

    public override bool GetIsFulfilledForBoard(GameBoard Board)
    {
        // The unscaled target is compared against one board's count here, so each board only
        // needs to reach its own share.
        return this.GetBlocksClearedForBoard(Board) >= requiredClearCount;
    }
    #endregion
    #region Descriptor Methods
    /// <summary>
    /// A short description string
    /// </summary>
    public override string ObjectiveDescription
    {
        get
        {
            // Uses the scaled target and picks the singular block label only when that target is
            // exactly 1; the suffix is empty when every eligible method, or none, is allowed.
            return Language.Current.GetValue("LevelObjective_Clear") + " " + this.RequiredClearCount + " "
                + Language.Current.GetValue("SBT_" + this.SpecialType.ToString()) + " " + (this.RequiredClearCount == 1 ? Language.Current.GetValue("LevelObjective_Block") : Language.Current.GetValue("LevelObjective_Blocks"))
                + GetProgressStringSuffixForClearMethods(this.allowedClearTypes);
        }
    }

    /// <summary>
    /// Returns a list of descriptions indicating progress towards each sub-objective
    /// </summary>
    public override List<ObjectiveProgressDescription> ProgressDescription
    {
        get
        {
            return this.ProgressDescription_Helper(this.GetTotalBlocksCleared());
        }
    }

    private List<ObjectiveProgressDescription> ProgressDescription_Helper(int clearedCount)
    {
        // Clamps the value shown, so 35 cleared against a target of 30 reads as 30 of 30.
        if (clearedCount > RequiredClearCount)
            clearedCount = RequiredClearCount;
        // Creates the single entry on first use, and later calls only update it.
        if (this.tempResult.Count == 0)
            this.tempResult.Add(new ObjectiveProgressDescription());
        this.tempResult[0].Text = Language.Current.GetValue("LevelObjective_Cleared") + " " + clearedCount + " "
            + Language.Current.GetValue("SBT_" + this.SpecialType.ToString()) + " " + (this.RequiredClearCount == 1 ? Language.Current.GetValue("LevelObjective_Block") : Language.Current.GetValue("LevelObjective_Blocks"))
            + " " + Language.Current.GetValue("LevelObjective_Of") + " " + this.RequiredClearCount + GetProgressStringSuffixForClearMethods(allowedClearTypes);
        // Set after clamping, so it is true exactly when the cleared count has reached the target.
        this.tempResult[0].IsComplete = clearedCount >= RequiredClearCount;
        return tempResult;
    }

    public override List<ObjectiveProgressDescription> GetProgressDescriptionForBoard(GameBoard Board)
    {
        // Runs through the same helper as the total, so it overwrites the shared cached entry.
        return ProgressDescription_Helper(this.GetBlocksClearedForBoard(Board));
    }
    #endregion
    #region State Management Methods
    /// <summary>
    /// Serializes this object to a string builder
    /// </summary>
    /// <param name="builder"></param>
    public override void SerializeToStringBuilder(StringBuilder builder)
    {
        // Output has the form type;baseCount;specialOrdinal, optionally followed by ;i,j,...
        // listing the allowed method ordinals.
        builder.Append((int)ObjectiveType);
        builder.Append(";").Append(requiredClearCount);
        builder.Append(";").Append((int)SpecialType);
        bool allTrue = true;
        bool anyTrue = false;
        for (int i = 0; i < allowedClearTypes.Length; ++i)
        {
            if (!allowedClearTypes[i])
                allTrue = false;
            else
                anyTrue = true;
        }
        // The method list is written only for a partial selection; for example, flags
        // [true,false,true] append ";0,2". When every flag is true the token is left out, and
        // deserialization reads a missing token as all methods allowed.
        if (anyTrue && !allTrue)
        {
            builder.Append(";");
            bool isFirst = true;
            for (int i = 0; i < allowedClearTypes.Length; ++i)
                if (allowedClearTypes[i])
                {
                    if (isFirst)
                        isFirst = false;
                    else
                        builder.Append(",");
                    builder.Append(i.ToString());
                }
        }
    }

    /// <summary>
    /// Deserializes an instance of a LevelObjective from given data tokens
    /// </summary>
    /// <param name="dataTokens"></param>
    /// <returns></returns>
    public static BlockSpecialTypeClearCountObjective DeserializeFromString(string[] dataTokens)
    {
        bool[] allowedClearTypes = null;
        // A fourth token switches to an explicit list in which only the listed ordinals are true;
        // a non-numeric entry makes Convert.ToInt32 throw, and an ordinal of Length or above
        // throws an index exception.
        if (dataTokens.Length > 3)
        {
            allowedClearTypes = new bool[(int)BlockClearingMethod.Length];
            string[] allowedClearMethodTokens = dataTokens[3].Split(new char[] { ',' });
            foreach (string s in allowedClearMethodTokens)
                allowedClearTypes[Convert.ToInt32(s)] = true;
        }
        // Goes through the ordinal constructor, so a special type ordinal outside the enum range
        // is ignored rather than cast.
        BlockSpecialTypeClearCountObjective result = new BlockSpecialTypeClearCountObjective(Convert.ToInt32(dataTokens[1]), Convert.ToInt32(dataTokens[2]), allowedClearTypes);
        return result;
    }
    #endregion
    #region Editor Methods
    /// <summary>
    /// Populates an objective editor UI control set according to the state of the objective
    /// </summary>
    /// <param name="ControlSet"></param>
    public override void PopulateControlSetFromState(ObjectiveEditorControlSet ControlSet)
    {
        ControlSet.Textbox1.IsVisible = true;
        // The textbox shows the stored, unscaled count, which PopulateStateFromControlSet
        // saves back as the base.
        ControlSet.Textbox1.SetText(this.requiredClearCount.ToString());
        ControlSet.Textbox1Label.IsVisible = true;
        ControlSet.Textbox1Label.SetText(Language.Current.GetValue("LevelObjective_RequiredClearCount"), FontType.BlackSmall);

        ControlSet.BlockClearingMethodMultiSelect.IsVisible = true;
        // Only methods that are both allowed and eligible for objectives are pre-selected. Because
        // PopulateStateFromControlSet clears every flag before applying the selection, allowed but
        // ineligible methods become false after a save.
        for (int i = 0; i < allowedClearTypes.Length; ++i)
            if (allowedClearTypes[i])
            {
                BlockClearingMethodData D = BlockClearingMethodData.Dictionary[(BlockClearingMethod)i];
                if (D.IsEligibleForUseInObjective)
                    ControlSet.BlockClearingMethodMultiSelect.AddSelectedItem(D);
            }
        ControlSet.BlockClearingMethodMultiSelectLabel.IsVisible = true;
        ControlSet.BlockClearingMethodMultiSelectLabel.SetText(Language.Current.GetValue("LevelObjective_AllowedClearMethods"), FontType.BlackSmall);

        ControlSet.SpecialTypeSelect.IsVisible = true;
        ControlSet.SpecialTypeSelect.SetSelectedItem(this.SpecialType);
        // Keeps the selector from being left empty when the stored type is not one of its items.
        ControlSet.SpecialTypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
        ControlSet.SpecialTypeSelectLabel.IsVisible = true;
        ControlSet.SpecialTypeSelectLabel.SetText(Language.Current.GetValue("LevelObjective_SpecialType"), FontType.BlackSmall);
    }

    /// <summary>
    /// Populates the state of the objective object based on a populated UI control set
    /// </summary>
    /// <param name="ControlSet"></param>
    public override void PopulateStateFromControlSet(ObjectiveEditorControlSet ControlSet)
    {
        // Stored as the unscaled base; text that is not an integer makes Convert.ToInt32 throw
        // before any other state changes.
        this.requiredClearCount = Convert.ToInt32(ControlSet.Textbox1.GetText());
        // Resets every flag first, so methods deselected in the editor end up false rather than
        // keeping their old value.
        for (int i = 0; i < allowedClearTypes.Length; ++i)
            allowedClearTypes[i] = false;
        foreach (BlockClearingMethodData D in ControlSet.BlockClearingMethodMultiSelect.GetSelectedItems())
            allowedClearTypes[(int)D.Type] = true;
        this.specialType = ControlSet.SpecialTypeSelect.GetSelectedItem();
    }
    #endregion
    #endregion
}
