/// <summary>
/// Full-screen title menu with buttons that open the basic, advanced and special-block tutorial
/// level sets in the puzzle menu, show a further help window, or go back to the main menu after
/// clearing the game. If a tutorial set is null, the button plays a buzz sound and the menu stays
/// open. The controls are staggered again from the bottom right before every render.
/// </summary>
public class TutorialsMenu : AbstractZenmevelWindow
{
    public static TutorialsMenu Instance = new TutorialsMenu();

    private TutorialsMenu()
    {
        this.AllowsTitleScreenWindowOpeningButtons = true;
    }

    protected override void SubclassInit()
    {
        AddLabel(200, 20, Language.Current.GetValue("TutorialsMenuH"),
            FontType.BlackSemiSmall);
        AddFreestandingButton(Language.Current.GetValue("TutorialsMenu_Basic"),
            2, ColorMath.FreeButtonOrange, delegate
            {
                this.ProcessClick_Basic();
            });
        AddFreestandingButton(Language.Current.GetValue("TutorialsMenu_Advanced"),
            2, ColorMath.FreeButtonOrange, delegate
            {
                this.ProcessClick_Advanced();
            });
        AddFreestandingButton(Language.Current.GetValue("TutorialsMenu_SpecialBlocks"),
            2, ColorMath.FreeButtonOrange, delegate
            {
                this.ProcessClick_SpecialBlocks();
            });
        AddFreestandingButton(Language.Current.GetValue("TutorialsMenu_OtherHelp"),
            2, ColorMath.FreeButtonOrange, delegate
            {
                // Opens the help window on top without hiding this menu, unlike the tutorial
                // buttons, which hide all windows first.
                OtherHelpMenu.Instance.IsVisible = true;
            });
        AddFreestandingButton(Language.Current.GetValue("Back"),
            3, ColorMath.RoyalBlue, delegate
            {
                this.ProcessClick_Back();
            });

        // No window background is drawn, so only the freestanding buttons and the heading show.
        this.IsWindowBackgroundDrawn = false;
        FillScreen();
    }
    protected override bool SubclassPreRender()
    {
        // Runs before every render, so the button positions always follow the current
        // bottomButtonMinY.
        this.FillScreen();
        this.StaggerControlsFromBottomBottomRight(GameDisplay.Instance.bottomButtonMinY, 600,
            130, 45, 15, 200, 60, true, false, false);
        return true;
    }

    #region Click Handling
    private void ProcessClick_Basic()
    {
        // A null set plays "Buzz" and returns before any windows are hidden, so the player stays
        // on this menu.
        if (GameLevelSet.TutorialsBasic == null)
        {
            Game.Instance.PlaySound("Buzz");
            return;
        }
        ZenmevelGUIManager.Instance.HideAllWindows();
        PuzzleMenu.Instance.Show(GameLevelSet.TutorialsBasic);
    }
    private void ProcessClick_Advanced()
    {
        if (GameLevelSet.TutorialsAdvanced == null)
        {
            Game.Instance.PlaySound("Buzz");
            return;
        }
        ZenmevelGUIManager.Instance.HideAllWindows();
        PuzzleMenu.Instance.Show(GameLevelSet.TutorialsAdvanced);
    }
    private void ProcessClick_SpecialBlocks()
    {
        if (GameLevelSet.TutorialsSpecialBlock == null)
        {
            Game.Instance.PlaySound("Buzz");
            return;
        }
        ZenmevelGUIManager.Instance.HideAllWindows();
        PuzzleMenu.Instance.Show(GameLevelSet.TutorialsSpecialBlock);
    }
    private void ProcessClick_Back()
    {
        // Clears board data and the adventure, returns to normal mode and resets the run status
        // before the main menu is shown.
        Game.Instance.ClearEntireGame(PlayerResetType.JustBoardData, true, AdventureClear.Clear, GameMode.Normal, false);
        Game.Instance.SetRunStatus(RunStatus.GameStart, false, true);
        ZenmevelGUIManager.Instance.HideAllWindows();
        ZenmevelGUIManager.Instance.ShowWindow(MainMenu.Instance);
    }
    #endregion

    protected override void SubclassPreShow()
    {
    }
}
