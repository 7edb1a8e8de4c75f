/*
 * Decides whether every column on every game board has a block count that passes a configurable
 * height comparison, and describes that objective as text. GetIsFulfilledForBoard counts blocks
 * per column into a reused array and tests each column against RequiredHeight using the three
 * comparison flags. IsFulfilled and ProgressDescription apply that test to all boards. The same
 * four values are written to and read from a semicolon-separated string, and copied to and from an
 * editor control set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;

public class AllColumnsOfHeightObjective : LevelObjective 
{
	#region Properties
	
	int requiredHeight;
	public int RequiredHeight
	{
		get
		{
			return requiredHeight;
		}
	}
	
	bool allowLessThan;
	public bool AllowLessThan
	{
		get
		{
			return allowLessThan;
		}
	}

	bool allowEqualTo;
	public bool AllowEqualTo
	{
		get
		{
			return allowEqualTo;
		}
	}
	
	bool allowGreaterThan;
	public bool AllowGreaterThan
	{
		get
		{
			return allowGreaterThan;
		}
	}
	
	#endregion
	
	#region Functions

    /// <summary>
    /// Scratch counts shared by every GetIsFulfilledForBoard call. Its length of 12 caps which
    /// columns are counted and checked, so blocks in column 12 or beyond are ignored.
    /// </summary>
    int[] TempCountByColumn = new int[12];


	 /// <summary>
	 /// Single-entry list cached for ProgressDescription. The same instance and entry are
	 /// overwritten on every read, so a caller holding it sees later updates.
	 /// </summary>
	 List<ObjectiveProgressDescription> tempResult = new List<ObjectiveProgressDescription>();

	
	public AllColumnsOfHeightObjective(int requiredHeight, bool allowLessThan, bool allowEqualTo, bool allowGreaterThan)
		: base (LevelObjectiveType.ALL_COLUMNS_OF_X_HEIGHT)
	{
		this.requiredHeight = requiredHeight;
		this.allowLessThan = allowLessThan;
		this.allowEqualTo = allowEqualTo;
		this.allowGreaterThan = allowGreaterThan;
	}
	#endregion
	public override bool IsFulfilled
	{
		get
		{
			// Every board must pass. With no boards the loop never runs and the objective counts
			// as fulfilled.
			foreach (GameBoard board in Game.Instance.GameBoards)
				if (!GetIsFulfilledForBoard(board))
					return false;
			
			return true;
	
		}
	}
	
	public override bool GetIsFulfilledForBoard(GameBoard Board)
	{
		// Reset column counts.
		for (int i = 0; i < TempCountByColumn.Length; i++)
		    TempCountByColumn[i] = 0;
        
        // Count blocks in each column.
        foreach (Block b in Board.Blocks)
        {
            int col = b.Column;
            // Blocks with a negative column or a column of 12 or more are skipped instead of
            // indexing out of range.
            if (col < 0 || col >= TempCountByColumn.Length)
                continue;
            
            TempCountByColumn[col]++;
        }
        
        // Check each column.
        for (int i = 0; i < TempCountByColumn.Length && i < Board.Width; i++)
        {
            // The three flags go straight into the shared comparison, so the height rule is
            // whatever combination of less, equal and greater was configured.
            if (!GetOperatorResult(TempCountByColumn[i], RequiredHeight, AllowLessThan, AllowEqualTo, AllowGreaterThan))
                return false;
        }
        
        // All ok.
        return true;
    }
	
	public override string ObjectiveDescription
	{
		get
		{
			return Language.Current.GetValue("LevelObjective_MakeAllColumns") + " "+
				LevelObjective.GetOperatorString(AllowLessThan, AllowEqualTo, AllowGreaterThan) + " " +
				RequiredHeight + " " + Language.Current.GetValue("LevelObjective_Tall");
		}
	}
	
	public override List<ObjectiveProgressDescription> ProgressDescription
	{
		get
		{
			// The entry is created once, on the first read.
			if (tempResult.Count == 0)
				tempResult.Add(new ObjectiveProgressDescription());
			
			tempResult[0].Text = ObjectiveDescription;
			tempResult[0].IsComplete = IsFulfilled;
			return tempResult;
		}
	}
	
	public override List<ObjectiveProgressDescription> GetProgressDescriptionForBoard(GameBoard Board)
	{
		// Board is ignored; the result reflects all boards together through IsFulfilled.
		return ProgressDescription;
	}

	public override void SerializeToStringBuilder(StringBuilder builder)
	{
		// Writes "type;height;less;equal;greater", the token order DeserializeFromString reads
		// back.
		builder.Append((int)ObjectiveType);
		builder.Append(";").Append(RequiredHeight);
		builder.Append(";").Append(Configuration.WriteBool(AllowLessThan));
		builder.Append(";").Append(Configuration.WriteBool(AllowEqualTo));
		builder.Append(";").Append(Configuration.WriteBool(AllowGreaterThan));
	}
	public static AllColumnsOfHeightObjective DeserializeFromString(string[] dataTokens)
	{
		// assumes the first token is ObjectiveType
		bool allowLessThan = Configuration.ReadBool(dataTokens[2]);
		// Token 0 is skipped. Tokens 1 to 4 must exist, and a non-integer token 1 makes
		// Convert.ToInt32 throw.
		bool allowEqualTo = Configuration.ReadBool(dataTokens[3]);
		bool allowGreaterThan = Configuration.ReadBool(dataTokens[4]);
		AllColumnsOfHeightObjective objective = new AllColumnsOfHeightObjective(
			Convert.ToInt32(dataTokens[1]), allowLessThan, allowEqualTo, allowGreaterThan);
		return objective;
	}
	
	public override void PopulateControlSetFromState(ObjectiveEditorControlSet ControlSet)
	{
		ControlSet.Textbox1.IsVisible = true;
		ControlSet.Textbox1.SetText(RequiredHeight.ToString());
		
		ControlSet.Textbox1Label.IsVisible = true;
		ControlSet.Textbox1Label.SetText(Language.Current.GetValue("LevelObjective_Height"), FontType.BlackSmall);
		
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
		// Convert.ToInt32 throws on non-integer text before any field changes, so the flags also
		// keep their old values then.
		requiredHeight = Convert.ToInt32(ControlSet.Textbox1.GetText());
		allowLessThan = ControlSet.Toggle1.GetIsOn();
		allowEqualTo = ControlSet.Toggle2.GetIsOn();
		allowGreaterThan = ControlSet.Toggle3.GetIsOn();
	}
	
}
