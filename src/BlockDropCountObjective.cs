/*
 * A level objective that is met once enough blocks have dropped, counted across every game board.
 * The required count scales with the number of boards outside puzzle style, while the serialized
 * and editor value stays the unscaled base count. Progress text comes from one helper that reuses
 * a single cached entry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using UnityEngine;

public class BlockDropCountObjective : LevelObjective
{
	private int requiredDropCount;
	public int RequiredDropCount
	{
		get
		{
			// With more than one board and the first board not in Puzzle style, each board adds
			// its own share: a base of 20 on 3 boards requires 60.
			if (Game.Instance.GameBoards.Count > 1 && !Game.Instance.GameBoards[0].GameStyles.Contains(GameStyle.Puzzle))
				return this.requiredDropCount * Game.Instance.GameBoards.Count;
			else
				return this.requiredDropCount;
		}
	}
	private List<ObjectiveProgressDescription> tempResult = new List<ObjectiveProgressDescription>();
	
	public BlockDropCountObjective(int requiredDropCount) : base(LevelObjectiveType.X_BLOCKS_DROPPED)
	{
		this.requiredDropCount = requiredDropCount;
	}

	/// <summary>
	/// Counts dropped blocks by summing TotalBlocksDropped over all boards.
	/// </summary>
	private int GetTotalBlocksCleared()
	{
		int totalCounter = 0;
		foreach (GameBoard gameBoard in Game.Instance.GameBoards)
			totalCounter += gameBoard.TotalBlocksDropped;

		return totalCounter;
	}

	public override bool IsFulfilled
	{
		get
		{
			return GetTotalBlocksCleared() >= this.RequiredDropCount;
		}
	}

	public override bool GetIsFulfilledForBoard( GameBoard Board )
	{
		// The per-board check compares against the base count, not the scaled total.
		return Board.TotalBlocksDropped >= this.requiredDropCount;
	}

	public override string ObjectiveDescription
	{
		get
		{
			return Language.Current.GetValue("LevelObjective_Drop") + " " +
 				   this.RequiredDropCount + " " +
				  (this.RequiredDropCount == 1 ? Language.Current.GetValue("LevelObjective_Block")
  					: Language.Current.GetValue("LevelObjective_Blocks"));
		}
	}

	public override List<ObjectiveProgressDescription> ProgressDescription
	{
		get
		{
			return ProgressDescription_Helper(GetTotalBlocksCleared());
		}
	}

	/// <summary>
	/// The count is capped at the required total, so the text never reads 25 of 20. The same list
	/// and entry come back on every call, so a caller's result is overwritten by the next call.
	/// </summary>
	private List<ObjectiveProgressDescription> ProgressDescription_Helper(int clearedCount)
	{
		if (clearedCount > this.RequiredDropCount)
			clearedCount = this.RequiredDropCount;
		if (this.tempResult.Count == 0)
			this.tempResult.Add(new ObjectiveProgressDescription());
		this.tempResult[0].Text = clearedCount + " "+Language.Current.GetValue("LevelObjective_Of")+" " + this.RequiredDropCount + " " + (
			this.RequiredDropCount == 1 ? Language.Current.GetValue("LevelObjective_Block") : Language.Current.GetValue("LevelObjective_Blocks")) + " " + Language.Current.GetValue("LevelObjective_Dropped");
		this.tempResult[0].IsComplete = clearedCount >= this.RequiredDropCount;
		return this.tempResult;
	}

	public override List<ObjectiveProgressDescription> GetProgressDescriptionForBoard( GameBoard Board )
	{
		// Passes only this board's count, but the helper compares it against the scaled
		// RequiredDropCount.
		return ProgressDescription_Helper( Board.TotalBlocksDropped );
	}

	public override void SerializeToStringBuilder(StringBuilder builder)
	{
		// Writes the objective type and the base count as "type;count"; DeserializeFromString
		// reads the count back from token 1.
		builder.Append((int)this.ObjectiveType);
		builder.Append(";").Append(this.requiredDropCount);
	}

	public static BlockDropCountObjective DeserializeFromString(string[] dataTokens)
	{
		BlockDropCountObjective result = new BlockDropCountObjective(Convert.ToInt32(dataTokens[1]));
		return result;
	}

	public override void PopulateControlSetFromState(ObjectiveEditorControlSet ControlSet)
    {
        ControlSet.Textbox1.IsVisible = true;
        // Shows the base count, which saving writes back as the base count, so it stays the
        // same on every round trip.
        ControlSet.Textbox1.SetText(this.requiredDropCount.ToString());
        ControlSet.Textbox1Label.IsVisible = true;
        ControlSet.Textbox1Label.SetText(Language.Current.GetValue("LevelObjective_RequiredClearCount"), FontType.BlackSmall);
    }

    public override void PopulateStateFromControlSet(ObjectiveEditorControlSet ControlSet)
    {
		// Convert.ToInt32 throws a FormatException if the textbox holds non-numeric text.
		this.requiredDropCount = Convert.ToInt32(ControlSet.Textbox1.GetText());
    }
}
