/*
 * Title-screen menu with buttons for three editors and a Back button. Each editor button hides
 * every window and shows that editor's window. Back also resets the game to its start state before
 * showing the main menu.
 */
using UnityEngine;

public class EditorsMenu : AbstractZenmevelWindow
{
	public static EditorsMenu Instance = new EditorsMenu();

	private EditorsMenu()
	{
		this.AllowsTitleScreenWindowOpeningButtons = true;
	}

	protected override void SubclassInit()
	{
		this.AddLabel(200, 20, Language.Current.GetValue("Editors"), FontType.BlackSemiSmall);

		this.AddFreestandingButton(Language.Current.GetValue("EditorsLevelEditor"), 2, ColorMath.FreeButtonOrange, new ZenmevelButtonClickDelegate(_ => this.ProcessClick_LevelEditor()));
		this.AddFreestandingButton(Language.Current.GetValue("EditorsAdventureEditor"), 2, ColorMath.FreeButtonOrange, new ZenmevelButtonClickDelegate(_ => this.ProcessClick_AdventureEditor()));
		this.AddFreestandingButton(Language.Current.GetValue("EditorsThemeEditor"), 2, ColorMath.FreeButtonOrange, new ZenmevelButtonClickDelegate(_ => this.ProcessClick_ThemeEditor()));
		this.AddFreestandingButton(Language.Current.GetValue("Back"), 3, ColorMath.RoyalBlue, new ZenmevelButtonClickDelegate(_ => this.ProcessClick_Back()));

		this.AddLabel(200, 60, "", FontType.BlackSemiSmall);

		// With no background drawn, the window fills the screen and the buttons stand on their
		// own.
		this.IsWindowBackgroundDrawn = false;
		this.FillScreen();
	}

	/// <summary>
	/// Screen filling and the staggered layout are redone before every render, not once in
	/// SubclassInit. Button positions therefore follow the current screen and the current
	/// bottomButtonMinY.
	/// </summary>
	protected override bool SubclassPreRender()
	{
		this.FillScreen();
		this.StaggerControlsFromBottomBottomRight(GameDisplay.Instance.bottomButtonMinY, 600, 130, 45, 15, 200, 60, true, false, false);
		return true;
	}

	private void ProcessClick_LevelEditor()
	{
		ZenmevelGUIManager.Instance.HideAllWindows();
		ZenmevelGUIManager.Instance.ShowWindow(LevelEditorFolderSelection.Instance);
	}

	private void ProcessClick_AdventureEditor()
	{
		ZenmevelGUIManager.Instance.HideAllWindows();
		ZenmevelGUIManager.Instance.ShowWindow(AdventureEditorMenu.Instance);
	}

	private void ProcessClick_ThemeEditor()
	{
		ZenmevelGUIManager.Instance.HideAllWindows();
		ZenmevelGUIManager.Instance.ShowWindow(ThemeEditorMenu.Instance);
	}

	private void ProcessClick_Back()
	{
		// Leaving an edited board for the title: the start state again.
		Game.Instance.ClearEntireGame(PlayerResetType.JustBoardData, true, AdventureClear.Clear, GameMode.Normal, false);
		// Resets the run status after the clear and before the main menu is shown.
		Game.Instance.SetRunStatus(RunStatus.GameStart, false, true);
		ZenmevelGUIManager.Instance.HideAllWindows();
		ZenmevelGUIManager.Instance.ShowWindow(MainMenu.Instance);
	}
}
