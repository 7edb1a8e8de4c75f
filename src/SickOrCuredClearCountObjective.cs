/*
 * A level objective met by clearing enough blocks of the Sick or Cured special types, counting
 * only clears made by the allowed clearing methods. Counts come from each board's
 * BlockClearCountsBySpecialTypeAndMethod table. The whole-game check sums all boards against a
 * target that grows with the number of boards, while the per-board check uses the unscaled target.
 * The target and allowed methods are written to a semicolon token string, read back by
 * DeserializeFromString, and moved to and from the level editor's control set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class SickOrCuredClearCountObjective : LevelObjective
{
    int requiredClearCount = 0;
    /// <summary>
    /// Multi-board games that are not Puzzle scale the target by the board count, so 10 with two
    /// boards gives 20. Puzzle and single-board games use the stored value.
    /// </summary>
    public int RequiredClearCount { get { if(Game.Instance.GameBoards.Count > 1 && !Game.Instance.GameBoards[0].GameStyles.Contains(GameStyle.Puzzle))	return requiredClearCount * Game.Instance.GameBoards.Count; else return requiredClearCount; } }

    /// <summary>
    /// One flag per BlockClearingMethod, indexed by the method's int value.
    /// </summary>
    bool[] allowedClearTypes;

    List<SpecialBlockType> eligibleSpecialTypes = new List<SpecialBlockType>();

    public SickOrCuredClearCountObjective(int requiredClearCount, bool[] allowedClearMethods) : base(LevelObjectiveType.SICK_OR_CURED_CLEAR_COUNT)
    {
        this.requiredClearCount = requiredClearCount;

        // A null array means every method counts.
        if (allowedClearMethods == null)
        {
            allowedClearTypes = new bool[(int)BlockClearingMethod.Length];
            for (int i = 0; i < allowedClearTypes.Length; i++)
            {
                allowedClearTypes[i] = true;
            }
        }
        else
        {
            allowedClearTypes = allowedClearMethods;
        }

		this.eligibleSpecialTypes.Add(SpecialBlockType.Sick);
		this.eligibleSpecialTypes.Add(SpecialBlockType.Cured);
    }

    /// <summary>
    /// Sums the board's recorded clear counts over both special types and each allowed method from
    /// Chain up to Length. A missing type or method entry adds nothing.
    /// </summary>
    int GetBlocksClearedForBoard(GameBoard Board)
    {
        int totalMatched = 0;
		foreach(SpecialBlockType type in this.eligibleSpecialTypes)
		{
			for (BlockClearingMethod method = BlockClearingMethod.Chain; method < BlockClearingMethod.Length; method++)
			{
				if (this.allowedClearTypes[(int)method])
				{
					if (Board.BlockClearCountsBySpecialTypeAndMethod.ContainsKey(type) && Board.BlockClearCountsBySpecialTypeAndMethod[type].ContainsKey(method))
						totalMatched += Board.BlockClearCountsBySpecialTypeAndMethod[type][method];
				}
			}
		}
        return totalMatched;
    }

    private int GetTotalBlocksCleared()
    {
        int cleared = 0;
        // The total covers every board, which is then compared with the scaled target.
        foreach (GameBoard board in Game.Instance.GameBoards) cleared += GetBlocksClearedForBoard(board);
        return cleared;
    }

    public override bool IsFulfilled
    {
        get
        {
            return GetTotalBlocksCleared() >= RequiredClearCount;
        }
    }

    public override bool GetIsFulfilledForBoard(GameBoard Board)
    {
        // Compares one board against the per-board target, not the total scaled for the whole game.
        return GetBlocksClearedForBoard(Board) >= requiredClearCount;
    }

    public override string ObjectiveDescription
    {
        get
        {
            return Language.Current.GetValue("LevelObjective_Clear") + " " + RequiredClearCount + " "
				+ Language.Current.GetValue("SBT_Sick") + " " + Language.Current.GetValue("LevelObjective_Or") + " " + Language.Current.GetValue("SBT_Cured") + " "
				+ (RequiredClearCount ==  1 ? Language.Current.GetValue("LevelObjective_Block") : Language.Current.GetValue("LevelObjective_Blocks")) + LevelObjective.GetProgressStringSuffixForClearMethods(this.allowedClearTypes);
        }
    }

    public override List<ObjectiveProgressDescription> ProgressDescription
    {
        get
        {
            return this.ProgressDescription_Helper(this.GetTotalBlocksCleared());
        }
    }

    /// <summary>
    /// One cached list with a single entry is reused, so every call returns the same object and
    /// overwrites its text.
    /// </summary>
    private List<ObjectiveProgressDescription> tempResult = new List<ObjectiveProgressDescription>();

    private List<ObjectiveProgressDescription> ProgressDescription_Helper(int clearedCount)
    {
        // The count is capped at the target for display, so 25 cleared of 20 shows 20 of 20 and
        // counts as complete. Both whole-game and per-board progress use the scaled
        // RequiredClearCount as the target.
        if (clearedCount > this.RequiredClearCount) clearedCount = this.RequiredClearCount;
        if (tempResult.Count == 0) tempResult.Add(new ObjectiveProgressDescription());
		tempResult[0].Text = Language.Current.GetValue("LevelObjective_Cleared") + " " +
			clearedCount + " " + Language.Current.GetValue("SBT_Sick") + " " + Language.Current.GetValue("LevelObjective_Or") + " " + Language.Current.GetValue("SBT_Cured") + " "
            + (this.RequiredClearCount == 1 ? Language.Current.GetValue("LevelObjective_Block") : Language.Current.GetValue("LevelObjective_Blocks")) + " "
            + Language.Current.GetValue("LevelObjective_Of") + " "
            + this.RequiredClearCount + LevelObjective.GetProgressStringSuffixForClearMethods(this.allowedClearTypes);
        tempResult[0].IsComplete = clearedCount >= this.RequiredClearCount;
        return tempResult;
    }

    public override List<ObjectiveProgressDescription> GetProgressDescriptionForBoard(GameBoard Board)
    {
        return this.ProgressDescription_Helper(this.GetBlocksClearedForBoard(Board));
    }

    public override void SerializeToStringBuilder(StringBuilder builder)
    {
        // Writes the type and the unscaled count, then a third token listing allowed method
        // indices only when some, but not all, methods are allowed.
        builder.Append((int)this.ObjectiveType);
        builder.Append(";").Append(requiredClearCount);
        bool anyTrue = true;
        bool anyFalse = false;
        for (int i = 0; i < this.allowedClearTypes.Length; i++)
        {
            if (!this.allowedClearTypes[i]) anyTrue = false; 
            else anyFalse = true;
        }

        // anyTrue ends true only when every entry is true, and anyFalse ends true when any entry
        // is true. With every method allowed, or none, no list is written, so
        // DeserializeFromString passes null, which allows all methods.
        if (anyFalse && !anyTrue)
        {
            builder.Append(";");
            bool first = true;
            for (int i = 0; i < this.allowedClearTypes.Length; i++)
            {
                if (this.allowedClearTypes[i])
                {
                    if (first) first = false; 
                    else builder.Append(",");

                    builder.Append(i.ToString());
                }
            }
        }
    }


    /// <summary>
    /// Token 1 is the count and token 2, when present, is a comma list of method indices to allow.
    /// A third token of 0,2 allows methods 0 and 2 only.
    /// </summary>
    public static SickOrCuredClearCountObjective DeserializeFromString(string[] dataTokens)
    {

        bool[] allowedMethods = null;

        if (dataTokens.Length > 2)
        {
            allowedMethods = new bool[(int)BlockClearingMethod.Length];
            foreach (string allowedMethod in dataTokens[2].Split(new char[] { ',' }))
            {
                allowedMethods[Convert.ToInt32(allowedMethod)] = true;
            }
        }

        SickOrCuredClearCountObjective result = new SickOrCuredClearCountObjective(Convert.ToInt32(dataTokens[1]), allowedMethods);
        return result;
    }

    public override void PopulateControlSetFromState(ObjectiveEditorControlSet ControlSet)
    {
        ControlSet.Textbox1.IsVisible = true;
        ControlSet.Textbox1.SetText(this.requiredClearCount.ToString());
        ControlSet.Textbox1Label.IsVisible = true;
        ControlSet.Textbox1Label.SetText(Language.Current.GetValue("LevelObjective_RequiredClearCount"), FontType.BlackSmall);

        ControlSet.BlockClearingMethodMultiSelect.IsVisible = true;

        // Only allowed methods that are eligible for objectives are shown as selected.
        for (int i = 0; i < this.allowedClearTypes.Length; i++)
        {
            if (this.allowedClearTypes[i])
            {
                BlockClearingMethodData methodData = BlockClearingMethodData.Dictionary[(BlockClearingMethod)i];
                if (methodData.IsEligibleForUseInObjective)
                    ControlSet.BlockClearingMethodMultiSelect.AddSelectedItem(methodData);
            }
        }


        ControlSet.BlockClearingMethodMultiSelectLabel.IsVisible = true;
        ControlSet.BlockClearingMethodMultiSelectLabel.SetText(Language.Current.GetValue("LevelObjective_AllowedClearMethods"), FontType.BlackSmall);
    }

    public override void PopulateStateFromControlSet(ObjectiveEditorControlSet ControlSet)
    {
        // Non-numeric text makes Convert.ToInt32 throw before the methods are changed.
        this.requiredClearCount = Convert.ToInt32(ControlSet.Textbox1.GetText());

        // The flags are rebuilt inside the existing array, so any method not selected ends up
        // disallowed.
        for (int i = 0; i < allowedClearTypes.Length; i++) allowedClearTypes[i] = false;
        foreach (BlockClearingMethodData caseData in ControlSet.BlockClearingMethodMultiSelect.GetSelectedItems())
        {
            allowedClearTypes[(int)caseData.Type] = true;
        }

    }

}
