/// <summary>
/// Full-screen single-player menu: quick game, custom game, puzzles, new or continued adventure
/// and what's new, as freestanding buttons laid out from the bottom right, or back to the main
/// menu.
/// </summary>
public class SinglePlayerMenu : AbstractZenmevelWindow
{
    /// <summary>
    /// Single shared instance; the constructor is private, so every caller reaches the menu through
    /// this field.
    /// </summary>
    public static SinglePlayerMenu Instance = new SinglePlayerMenu();

    private SinglePlayerMenu()
    {
        this.AllowsTitleScreenWindowOpeningButtons = true;
    }

    protected override void SubclassInit()
    {
        AddLabel(200, 20, Language.Current.GetValue("MainMenuSinglePlayer"), FontType.BlackSemiSmall);
        // Labels are looked up in the current language when the menu is initialised; the six menu
        // entries all pass 2 and orange, and only Back differs, with 3 and royal blue.
        AddFreestandingButton(Language.Current.GetValue("SinglePlayer_QuickGame"), 2, ColorMath.FreeButtonOrange,
            delegate { this.OpenWindow(QuickGameMenu.Instance); });
        AddFreestandingButton(Language.Current.GetValue("SinglePlayer_CustomGame"), 2, ColorMath.FreeButtonOrange,
            delegate { this.OpenWindow(CustomGameMenu.Instance); });
        AddFreestandingButton(Language.Current.GetValue("SinglePlayer_Puzzles"), 2, ColorMath.FreeButtonOrange,
            delegate { this.OpenWindow(PuzzleFolderSelection.Instance); });
        AddFreestandingButton(Language.Current.GetValue("SinglePlayer_NewAdventure"), 2, ColorMath.FreeButtonOrange,
            delegate
            {
                // All windows are hidden before the adventure menu either starts the only
                // adventure or shows itself, so this menu is closed in both cases.
                ZenmevelGUIManager.Instance.HideAllWindows();
                NewAdventureMenu.Instance.IfOnlyOneAdventureStartThatOneOtherwiseShow();
            });
        AddFreestandingButton(Language.Current.GetValue("SinglePlayer_ContinueAdventure"), 2, ColorMath.FreeButtonOrange,
            delegate { this.OpenWindow(ContinueAdventureMenu.Instance); });
        AddFreestandingButton(Language.Current.GetValue("WhatsNew"), 2, ColorMath.FreeButtonOrange,
            delegate { this.OpenWindow(WhatsNew.Instance); });
        AddFreestandingButton(Language.Current.GetValue("Back"), 3, ColorMath.RoyalBlue,
            delegate
            {
                // Leaving a paused or finished game for the title: the start state again.
                Game.Instance.ClearEntireGame(PlayerResetType.JustBoardData, true, AdventureClear.Clear, GameMode.Normal, false);
                // The game is cleared first and the run status reset next, so the main menu opens
                // on the start state rather than on the old board.
                Game.Instance.SetRunStatus(RunStatus.GameStart, false, true);
                this.OpenWindow(MainMenu.Instance);
            });

        // No window background is drawn, so the freestanding buttons appear directly over what
        // lies behind the menu.
        this.IsWindowBackgroundDrawn = false;
        FillScreen();
    }

    protected override bool SubclassPreRender()
    {
        // The window is re-fitted and the buttons re-staggered on every pre-render, measured from
        // the display's current bottom button line, so the layout keeps up if the screen or that
        // line changes.
        this.FillScreen();
        this.StaggerControlsFromBottomBottomRight(GameDisplay.Instance.bottomButtonMinY, 600,
            130, 45, 15, 200, 60, true, false, false);
        return true;
    }

    private void OpenWindow(AbstractZenmevelWindow Window)
    {
        // Everything is hidden first, so the chosen window replaces this menu instead of opening
        // on top of it.
        ZenmevelGUIManager.Instance.HideAllWindows();
        ZenmevelGUIManager.Instance.ShowWindow(Window);
    }
}
