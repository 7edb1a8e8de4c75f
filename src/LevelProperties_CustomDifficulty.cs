/*
 * Edits the current board's four custom difficulty values (starting free rows, maximum free rows,
 * block interval and auto-disappear time) in integer textboxes. SubclassInit builds the controls;
 * SubclassPreShow copies the board's values into the textboxes when the window is shown.
 * ProcessClick_Save converts them back, saves the board, restarts play in the current mode and
 * closes all windows. Every field starts as "-1" and allows -1 as its lowest value.
 */
using UnityEngine;
using System;
using System.Text;

public class LevelProperties_CustomDifficulty : AbstractZenmevelWindow
{
    public static LevelProperties_CustomDifficulty Instance = new LevelProperties_CustomDifficulty();

    /// <summary>
    /// Null until SubclassInit has run; the constructor creates no controls.
    /// </summary>
    private ZenmevelTextbox startingFreeRowsTextbox = null;

    private ZenmevelTextbox maxFreeRowsTextbox = null;

    private ZenmevelTextbox blockIntervalTextbox = null;

    private ZenmevelTextbox autoDisappearAfterTextbox = null;

    private LevelProperties_CustomDifficulty()
    {

    }

    protected override void SubclassInit()
    {
        this.CountsAsMainMenuWindow = false;

        this.ToolbarText = Language.Current.GetValue("LevelProperties_CustomDifficulty");



        this.AddLabel(184, 20, Language.Current.GetValue("CustomDifficulty_StartingFreeRows"));
        this.startingFreeRowsTextbox = AddTextbox(170, 26, "-1");
        // The tooltip is rebuilt on each mouseover: a localized heading, a blank line, then one
        // "index : value" line per entry in ActionDifficultyData.AllDifficulties. For example, the
        // first line reads "0 : " followed by that entry's StartingFreeRows; the other three
        // tooltips follow the same pattern.
        this.startingFreeRowsTextbox.SetMouseoverDelegate(delegate()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(Language.Current.GetValue("CustomDifficulty_ValuesFromNormalDifficultyLevels"));
            builder.AppendLine();
            for (Int32 i = 0; i < ActionDifficultyData.AllDifficulties.Length; ++i)
            {
                builder.AppendLine(i + " : " + ActionDifficultyData.AllDifficulties[i].StartingFreeRows);
            }
            ZenmevelGUIManager.Instance.AddToolTipLine(builder.ToString());
        });
        startingFreeRowsTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        // Accepted range is -1 to 12; the maximum free rows field shares this range.
        startingFreeRowsTextbox.MinimumValueDelegate = delegate(ZenmevelTextbox Box)
        {
            return -1;
        };
        startingFreeRowsTextbox.MaximumValueDelegate = delegate(ZenmevelTextbox Box)
        {
            return 12;
        };



        this.AddLabel(184, 20, Language.Current.GetValue("CustomDifficulty_MaxFreeRows"));
        this.maxFreeRowsTextbox = AddTextbox(170, 26, "-1");
        this.maxFreeRowsTextbox.SetMouseoverDelegate(delegate()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(Language.Current.GetValue("CustomDifficulty_ValuesFromNormalDifficultyLevels"));
            builder.AppendLine();
            for (Int32 i = 0; i < ActionDifficultyData.AllDifficulties.Length; ++i)
            {
                builder.AppendLine(i + " : " + ActionDifficultyData.AllDifficulties[i].MaxFreeRows);
            }
            ZenmevelGUIManager.Instance.AddToolTipLine(builder.ToString());
        });
        this.maxFreeRowsTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        this.maxFreeRowsTextbox.MinimumValueDelegate = delegate(ZenmevelTextbox Box)
        {
            return -1;
        };
        this.maxFreeRowsTextbox.MaximumValueDelegate = delegate(ZenmevelTextbox Box)
        {
            return 12;
        };



        this.AddLabel(184, 20, Language.Current.GetValue("CustomDifficulty_BlockInterval"));
        this.blockIntervalTextbox = AddTextbox(170, 26, "-1");
        blockIntervalTextbox.SetMouseoverDelegate(delegate()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(Language.Current.GetValue("CustomDifficulty_ValuesFromNormalDifficultyLevels"));
            builder.AppendLine();
            for (Int32 i = 0; i < ActionDifficultyData.AllDifficulties.Length; ++i)
            {
                builder.AppendLine(i + " : " + ActionDifficultyData.AllDifficulties[i].BlockInterval);
            }
            ZenmevelGUIManager.Instance.AddToolTipLine(builder.ToString());
        });
        this.blockIntervalTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        // Block interval and auto-disappear accept a much wider range, -1 to 9999.
        this.blockIntervalTextbox.MinimumValueDelegate = delegate(ZenmevelTextbox Box)
        {
            return -1;
        };
        this.blockIntervalTextbox.MaximumValueDelegate = delegate(ZenmevelTextbox Box)
        {
            return 9999;
        };



        this.AddLabel(184, 20, Language.Current.GetValue("CustomDifficulty_AutoDisappearAfter"));
        this.autoDisappearAfterTextbox = AddTextbox(170, 26, "-1");
        autoDisappearAfterTextbox.SetMouseoverDelegate(delegate()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(Language.Current.GetValue("CustomDifficulty_ValuesFromNormalDifficultyLevels"));
            builder.AppendLine();
            for (Int32 i = 0; i < ActionDifficultyData.AllDifficulties.Length; ++i)
            {
                builder.AppendLine(i + " : " + ActionDifficultyData.AllDifficulties[i].AutoDisappearAfter);
            }
            ZenmevelGUIManager.Instance.AddToolTipLine(builder.ToString());
        });
        this.autoDisappearAfterTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        this.autoDisappearAfterTextbox.MinimumValueDelegate = delegate(ZenmevelTextbox Box)
        {
            return -1;
        };
        this.autoDisappearAfterTextbox.MaximumValueDelegate = delegate(ZenmevelTextbox Box)
        {
            return 9999;
        };


        //Save or cancel buttons
        this.AddLabel(100, 50, "");
        // BeginRow and EndRow bracket the Back and Save buttons as one row.
        this.BeginRow();
        // Back closes every window without writing the textboxes to the board; their text is
        // replaced from the board the next time the window is shown.
        this.AddButton(70, 26, Language.Current.GetValue("Back"), delegate
        {
            ZenmevelGUIManager.Instance.HideAllWindows();
        });
        // The lambda ignores the delegate's argument and only runs the save.
        this.AddButton(70, 26, Language.Current.GetValue("Save"), _ => ProcessClick_Save());
        this.EndRow();

        this.SetFromControls();

        this.CenterWindow();
    }

    protected override void SubclassPreShow()
    {
        // With no current board the textboxes keep whatever text they last held.
        if (Game.Instance.CurrentGameBoard == null)
            return;

        startingFreeRowsTextbox.SetText( Game.Instance.CurrentGameBoard.CustomDifficulty_StartingFreeRows.ToString() );
        maxFreeRowsTextbox.SetText( Game.Instance.CurrentGameBoard.CustomDifficulty_MaxFreeRows.ToString() );
        blockIntervalTextbox.SetText( Game.Instance.CurrentGameBoard.CustomDifficulty_BlockInterval.ToString() );
        autoDisappearAfterTextbox.SetText( Game.Instance.CurrentGameBoard.CustomDifficulty_AutoDisappearAfter.ToString() );
    }

    /// <summary>
    /// Does nothing, and leaves the window open, when there is no current board. The fields are
    /// written before Save(false) so the saved board holds the new values, and PlayAgain then
    /// restarts with the same GameMode.
    /// </summary>
    private void ProcessClick_Save()
    {
        if (Game.Instance.CurrentGameBoard == null)
            return;

        // Convert.ToInt32 throws FormatException on text that is not a whole number, so this
        // relies on each textbox holding integer text; a throw skips the save and the restart.
        Game.Instance.CurrentGameBoard.CustomDifficulty_StartingFreeRows = Convert.ToInt32(startingFreeRowsTextbox.GetText());
        Game.Instance.CurrentGameBoard.CustomDifficulty_MaxFreeRows = Convert.ToInt32(maxFreeRowsTextbox.GetText());
        Game.Instance.CurrentGameBoard.CustomDifficulty_BlockInterval = Convert.ToInt32(blockIntervalTextbox.GetText());
        Game.Instance.CurrentGameBoard.CustomDifficulty_AutoDisappearAfter = Convert.ToInt32(autoDisappearAfterTextbox.GetText());

        Game.Instance.CurrentGameBoard.Save(false);
        Game.Instance.PlayAgain(Game.Instance.GameMode);
        

        ZenmevelGUIManager.Instance.HideAllWindows();
    }
}
