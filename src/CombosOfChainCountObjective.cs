using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

/// <summary>
/// This object represents the requirement to earn X combos whose chain count compares 
/// to Y by the allowed operators (less than, equal to, greater than).
/// </summary>
public class CombosOfChainCountObjective : LevelObjective
{
    /// <summary>
    /// The number of combos that must occur, before adjusting for the number of boards.
    /// </summary>
    private int requiredComboCount;
    /// <summary>
    /// The number of chains that a combo is compared against.
    /// </summary>
    private int requiredChainCount;

    /// <summary>
    /// Each flag enables one comparison of a combo's chain count against requiredChainCount;
    /// several may be on at once, so less-than plus equal-to means "at most".
    /// </summary>
    private bool allowLessThan;
    private bool allowEqualTo;
    private bool allowGreaterThan;

    /// <summary>
    /// When there is more than one board and the game is not in Puzzle mode, the stored 
    /// combo count is multiplied by the number of boards.
    /// </summary>
    public int RequiredComboCount
    {
        get
        {
            // Only board 0's styles decide Puzzle mode. Example: stored 3, two boards, not Puzzle,
            // gives 6 required.
            if (Game.Instance.GameBoards.Count > 1 &&
                !Game.Instance.GameBoards[0].GameStyles.Contains(GameStyle.Puzzle))
                return this.requiredComboCount * Game.Instance.GameBoards.Count;
            else
                return this.requiredComboCount;
        }
    }
    /// <summary>
    /// Compared against each combo's chain count using the allowed operators.
    /// </summary>
    public int RequiredChainCount
    {
        get
        {
            return this.requiredChainCount;
        }
    }
    public bool AllowLessThan
    {
        get
        {
            return this.allowLessThan;
        }
    }
    public bool AllowEqualTo
    {
        get
        {
            return this.allowEqualTo;
        }
    }
    public bool AllowGreaterThan
    {
        get
        {
            return this.allowGreaterThan;
        }
    }

    /// <summary>
    /// Convenience holder for this object, to avoid allocations.
    /// 
    /// This should only ever be returned from "ProgressDescription", ie not exposed to 
    /// other classes.
    /// </summary> 
    private List<ObjectiveProgressDescription> tempResult = new List<ObjectiveProgressDescription>();

    /// <summary>
    /// The objective type passed to the base is the same for every operator mix; the flags alone
    /// say which comparisons count.
    /// </summary>
    public CombosOfChainCountObjective(int requiredComboCount, int requiredChainCount, bool allowLessThan, bool allowEqualTo, bool allowGreaterThan)
        : base(LevelObjectiveType.X_COMBOS_OF_GTE_Y_CHAINS)
    {
        this.requiredComboCount = requiredComboCount;
        this.requiredChainCount = requiredChainCount;
        this.allowLessThan = allowLessThan;
        this.allowEqualTo = allowEqualTo;
        this.allowGreaterThan = allowGreaterThan;
    }

    /// <summary>
    /// Returns the sum of all combos on the given board whose chain count passes the 
    /// comparison against RequiredChainCount.
    /// </summary>
    private int GetEligibleItemsForBoard(GameBoard Board)
    {
        int toReturn = 0;
        // CombosByChainCount maps chain count to how many combos reached it, so matching keys add
        // their counts, not 1 each.
        foreach (int combo in Board.CombosByChainCount.Keys)
        {
            if (LevelObjective.GetOperatorResult(combo, this.RequiredChainCount,
                this.AllowLessThan, this.AllowEqualTo, this.AllowGreaterThan))
                toReturn += Board.CombosByChainCount[combo];
        }

        return toReturn;
    }
    private int GetCountOfEligibleItems()
    {
        int toReturn = 0;
        foreach (GameBoard board in Game.Instance.GameBoards)
            toReturn += this.GetEligibleItemsForBoard(board);
        return toReturn;
    }
    /// <summary>
    /// The combined count across all boards is tested against the board-scaled requirement, so with
    /// two boards in a non-Puzzle game the boards share the doubled target.
    /// </summary>
    public override bool IsFulfilled
    {
        get
        {
            return this.GetCountOfEligibleItems() >= this.RequiredComboCount;
        }
    }
    /// <summary>
    /// A single board is compared against the stored per-board value, not the scaled
    /// RequiredComboCount that IsFulfilled uses.
    /// </summary>
    public override bool GetIsFulfilledForBoard(GameBoard Board)
    {
        return this.GetEligibleItemsForBoard(Board) >= this.requiredComboCount;
    }
    public override string ObjectiveDescription
    {
        get
        {
            return Language.Current.GetValue("LevelObjective_Make") + " " + this.RequiredComboCount + 
                " " + (this.RequiredComboCount == 1 ? Language.Current.GetValue("LevelObjective_Combo") : Language.Current.GetValue("LevelObjective_Combos")) + 
                " " + Language.Current.GetValue("LevelObjective_OfBeforeEquality") + " " + LevelObjective.GetOperatorString(this.AllowLessThan, this.AllowEqualTo, this.AllowGreaterThan) + " " + this.RequiredChainCount + " " + Language.Current.GetValue("LevelObjective_Chains");
        }
    }
    /// <summary>
    /// Describes the current status of this objective: the number of combos that have happened 
    /// of the needed size, and how many are required.
    /// </summary>
    public override List<ObjectiveProgressDescription> ProgressDescription
    {
        get
        {
            return this.ProgressDescription_Helper(
                this.GetCountOfEligibleItems());
        }
    }
    private List<ObjectiveProgressDescription> ProgressDescription_Helper(int current)
    {
        // Progress is capped at the requirement, so the text never reads "7 of 5". Example: 7
        // eligible with 5 required shows "5 of 5".
        if (current > this.RequiredComboCount)
            current = this.RequiredComboCount;

        // The one cached entry is reused and overwritten on every call, so an earlier returned
        // list changes on the next call.
        if (this.tempResult.Count == 0)
            this.tempResult.Add(new ObjectiveProgressDescription());
        tempResult[0].Text = current.ToString() + " " + Language.Current.GetValue("LevelObjective_Of") + " " + RequiredComboCount + " " +
            (this.RequiredComboCount == 1 ? Language.Current.GetValue("LevelObjective_Combo") : Language.Current.GetValue("LevelObjective_Combos")) + " " +
            Language.Current.GetValue("LevelObjective_OfBeforeEquality") + " " + LevelObjective.GetOperatorString(this.AllowLessThan, this.AllowEqualTo, this.AllowGreaterThan) + " " + this.RequiredChainCount + " " + Language.Current.GetValue("LevelObjective_Chains");
        // This compares the capped value, which still equals the requirement whenever the real
        // count met it.
        tempResult[0].IsComplete = current >= this.RequiredComboCount;

        return this.tempResult;
    }
    public override List<ObjectiveProgressDescription> GetProgressDescriptionForBoard(GameBoard Board)
    {
        return this.ProgressDescription_Helper(this.GetEligibleItemsForBoard(Board));
    }
    /// <summary>
    /// Outputs the contents of this object to a format that may be saved to a string,
    /// or to a file.  To read this data back, see:
    /// 
    ///  CombosOfChainCountObjective.DeserializeFromString
    /// 
    /// $TYPE;$REQUIREDCOMBOS;$REQUIREDCHAINS;$ALLOWLESSTHAN;$ALLOWEQUALTO;$ALLOWGREATERTHAN
    /// </summary>
    public override void SerializeToStringBuilder(StringBuilder builder)
    {
        // The raw stored combo count is written, not RequiredComboCount, so the board multiplier
        // is never saved into the file.
        builder.Append((int)this.ObjectiveType);
        builder.Append(";").Append(this.requiredComboCount).Append(";").Append(this.requiredChainCount);
        builder.Append(";").Append(Configuration.WriteBool(this.allowLessThan));
        builder.Append(";").Append(Configuration.WriteBool(this.allowEqualTo));
        builder.Append(";").Append(Configuration.WriteBool(this.allowGreaterThan));
    }
    public static CombosOfChainCountObjective DeserializeFromString(string[] dataTokens)
    {
        // These defaults reproduce greater-than-or-equal, the behaviour of data written before the
        // three flags existed.
        bool allowLessThan = false;
        bool allowEqualTo = true;
        bool allowGreaterThan = true;
        // Old data has only type, combos and chains (three tokens), so the flag tokens are read
        // only when present.
        if (dataTokens.Length > 5) // backwards compatibility
        {
            allowLessThan = Configuration.ReadBool(dataTokens[3]);
            allowEqualTo = Configuration.ReadBool(dataTokens[4]);
            allowGreaterThan = Configuration.ReadBool(dataTokens[5]);
        }

        CombosOfChainCountObjective toReturn = new CombosOfChainCountObjective(
            Convert.ToInt32(dataTokens[1]), Convert.ToInt32(dataTokens[2]), allowLessThan, allowEqualTo, allowGreaterThan);
        return toReturn;
    }
    public override void PopulateControlSetFromState(ObjectiveEditorControlSet ControlSet)
    {
        ControlSet.Textbox1.IsVisible = true;
        // The textbox shows the raw stored count, which PopulateStateFromControlSet stores back
        // as the raw count, so the board multiplier is never applied to the stored value.
        ControlSet.Textbox1.SetText(this.requiredComboCount.ToString());
        ControlSet.Textbox1Label.IsVisible = true;
        ControlSet.Textbox1Label.SetText(Language.Current.GetValue("LevelObjective_Combos"), FontType.BlackSmall);

        ControlSet.Textbox2.IsVisible = true;
        ControlSet.Textbox2.SetText(this.RequiredChainCount.ToString());
        ControlSet.Textbox2Label.IsVisible = true;
        ControlSet.Textbox2Label.SetText(Language.Current.GetValue("LevelObjective_Chains"), FontType.BlackSmall);

        ControlSet.Toggle1.IsVisible = true;
        ControlSet.Toggle1.SetLabelText(Language.Current.GetValue("LevelObjective_AllowLessThan"));
        ControlSet.Toggle1.SetIsOn(this.AllowLessThan);

        ControlSet.Toggle2.IsVisible = true;
        ControlSet.Toggle2.SetLabelText(Language.Current.GetValue("LevelObjective_AllowEqualTo"));
        ControlSet.Toggle2.SetIsOn(this.AllowEqualTo);

        ControlSet.Toggle3.IsVisible = true;
        ControlSet.Toggle3.SetLabelText(Language.Current.GetValue("LevelObjective_AllowGreaterThan"));
        ControlSet.Toggle3.SetIsOn(this.AllowGreaterThan);
    }
    public override void PopulateStateFromControlSet(ObjectiveEditorControlSet ControlSet)
    {
        // Convert.ToInt32 throws a FormatException on empty or non-numeric textbox text, leaving
        // later fields unchanged.
        this.requiredComboCount = Convert.ToInt32(ControlSet.Textbox1.GetText());
        this.requiredChainCount = Convert.ToInt32(ControlSet.Textbox2.GetText());

        this.allowLessThan = ControlSet.Toggle1.GetIsOn();
        this.allowEqualTo = ControlSet.Toggle2.GetIsOn();
        this.allowGreaterThan = ControlSet.Toggle3.GetIsOn();
    }
}
