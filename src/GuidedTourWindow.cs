
/// <summary>
/// Full-screen guided tour window that shows one of two groups of controls depending on the saved
/// GuidedTourStage. Stage 1 offers the basic tutorials or a skip; stage 2 offers an adventure, the
/// demo puzzles, the sampler and two ways to stop the tour. SubclassInit creates every control once
/// and records it in the list for its stage. SubclassPreRender then sets visibility from the
/// current stage on every render, so changing the setting switches groups without rebuilding
/// anything. Any stage other than 1 or 2 leaves every control hidden, and each button hides all
/// windows before sending the player on.
/// </summary>
public class GuidedTourWindow : AbstractZenmevelWindow
{
    #region Instance and Setup
    public static GuidedTourWindow Instance = new GuidedTourWindow();
    private GuidedTourWindow()
        : base()
    {
    }

    #endregion

    private const int WINDOW_WIDTH = 640;
    private const int WINDOW_HEIGHT = 480;

    /// <summary>
    /// Wrap width shared by every multi-line description label.
    /// </summary>
    private const int LABEL_WIDTH = 250;

    /// <summary>
    /// Each control is added to the list for its stage as it is created; SubclassPreRender walks
    /// these lists to show or hide whole groups at once.
    /// </summary>
    private readonly System.Collections.Generic.List<AbstractZenmevelControl> stage1Controls = new System.Collections.Generic.List<AbstractZenmevelControl>();
    private readonly System.Collections.Generic.List<AbstractZenmevelControl> stage2Controls = new System.Collections.Generic.List<AbstractZenmevelControl>();

    protected override void SubclassInit()
    {
        this.IsWindowBackgroundDrawn = false;
        // Also repeated in SubclassPreRender, so the window covers the screen on every render.
        this.FillScreen();

        stage1Controls.Add(this.AddLabel(100, 20, ""));
        stage1Controls.Add(this.AddLabel(200, 20, Language.Current.GetValue("GuidedTour"), FontType.BlackSemiSmall));

        stage1Controls.Add(this.AddAutosizedMultiLineLabel(Language.Current.GetValue("GuidedTour_BasicTutorialsLabel"), FontType.BlackSmall, LABEL_WIDTH));
        stage1Controls.Add(this.AddFreestandingButton(Language.Current.GetValue("GuidedTour_BasicTutorialsButton"), 2, ColorMath.FreeButtonOrange, delegate {

            // The set may be null, and its file list may be empty until ResetLevels fills it. The
            // level is loaded only if the first entry is non-empty; otherwise the click does
            // nothing. The path is built from the folder and the name, so folder F and name N give
            // Logic/LevelFolders/F/N.dat.
            GameLevelSet set = GameLevelSet.TutorialsBasic;
            if (set == null)
                return;

            if (set.levelFileNamesAll.Count == 0)
                set.ResetLevels();
            if (set.levelFileNamesAll.Count > 0 &&
                set.levelFileNamesAll[0] != "")
            {
                //get rid of ourselves
                ZenmevelGUIManager.Instance.HideAllWindows();
                //load up the first level of the set, putting the player straight into the game
                Game.Instance.LoadLevelForPlay("Logic/LevelFolders/" + set.LevelSetFolder + "/" + set.levelFileNamesAll[0] + ".dat", false, GameMode.Normal, AdventureClear.Clear);
                // Stores on PuzzleMenu's instance which set this game was started from, after the
                // level has been loaded.
                PuzzleMenu.Instance.LevelSetLastUsedToActuallyStartGame = set;
            }

        }));

        stage1Controls.Add(this.AddAutosizedMultiLineLabel(Language.Current.GetValue("GuidedTour_SkipTutorialsLabel"), FontType.BlackSmall, LABEL_WIDTH));
        stage1Controls.Add(this.AddFreestandingButton(Language.Current.GetValue("GuidedTour_SkipTutorialsButton"), 2, ColorMath.FreeButtonOrange, delegate {

            // Skipping moves straight to stage 2 and saves it. Hiding everything and showing this
            // window again lets the next render display the stage-2 group instead.
            Game.Instance.GameSettings.GuidedTourStage = 2;
            Game.Instance.GameSettings.SaveToDisk();
            ZenmevelGUIManager.Instance.HideAllWindows();
			ZenmevelGUIManager.Instance.ShowWindow(this);

        }));

        // These empty labels only reserve space in the stage-1 layout.
        stage1Controls.Add(this.AddLabel(100, 20, ""));
        stage1Controls.Add(this.AddLabel(200, 60, "", FontType.BlackSemiSmall));

        stage1Controls.Add(this.AddLabel(100, 20, ""));
        stage1Controls.Add(this.AddLabel(134, 44, "", FontType.BlackSemiSmall));

        stage1Controls.Add(this.AddLabel(100, 20, ""));
        stage1Controls.Add(this.AddLabel(134, 44, "", FontType.BlackSemiSmall));

        stage2Controls.Add(this.AddLabel(100, 20, ""));
        stage2Controls.Add(this.AddLabel(200, 20, Language.Current.GetValue("GuidedTour"), FontType.BlackSemiSmall));

        stage2Controls.Add(this.AddAutosizedMultiLineLabel(Language.Current.GetValue("GuidedTour_AdventureLabel"), FontType.BlackSmall, LABEL_WIDTH));
        stage2Controls.Add(this.AddFreestandingButton(Language.Current.GetValue("GuidedTour_AdventureButton"), 2, ColorMath.FreeButtonOrange, delegate {

            // If saved adventures exist, the player goes to the continue menu; with none,
            // NewAdventureMenu's IfOnlyOneAdventureStartThatOneOtherwiseShow takes over.
            if (SavedAdventureState.InstanceList.Count > 0)
            {
                //get rid of ourselves
                ZenmevelGUIManager.Instance.HideAllWindows();
                ZenmevelGUIManager.Instance.ShowWindow(ContinueAdventureMenu.Instance);
            }
            else
            {
                //get rid of ourselves
                ZenmevelGUIManager.Instance.HideAllWindows();
                NewAdventureMenu.Instance.IfOnlyOneAdventureStartThatOneOtherwiseShow();
            }

        }));

        stage2Controls.Add(this.AddAutosizedMultiLineLabel(Language.Current.GetValue("GuidedTour_PuzzleLabel"), FontType.BlackSmall, LABEL_WIDTH));
        stage2Controls.Add(this.AddFreestandingButton(Language.Current.GetValue("GuidedTour_PuzzleButton"), 2, ColorMath.FreeButtonOrange, delegate {

            // Uses the same null and empty-list guard as the tutorial button, but the player lands
            // in PuzzleMenu for the set instead of a loaded level. The sampler button below works
            // the same way with GameLevelSet.Sampler.
            GameLevelSet set = GameLevelSet.DemoPuzzles;
            if (set == null)
                return;

            if (set.levelFileNamesAll.Count == 0)
                set.ResetLevels();
            if (set.levelFileNamesAll.Count > 0 &&
                set.levelFileNamesAll[0] != "")
            {
                //get rid of ourselves
                ZenmevelGUIManager.Instance.HideAllWindows();
                //put the player at the puzzle menu for the set
                PuzzleMenu.Instance.Show(set);
            }

        }));

        stage2Controls.Add(this.AddAutosizedMultiLineLabel(Language.Current.GetValue("GuidedTour_SamplerLabel"), FontType.BlackSmall, LABEL_WIDTH));
        stage2Controls.Add(this.AddFreestandingButton(Language.Current.GetValue("GuidedTour_SamplerButton"), 2, ColorMath.FreeButtonOrange, delegate {

            GameLevelSet set = GameLevelSet.Sampler;
            if (set == null)
                return;

            if (set.levelFileNamesAll.Count == 0)
                set.ResetLevels();
            if (set.levelFileNamesAll.Count > 0 &&
                set.levelFileNamesAll[0] != "")
            {
                //get rid of ourselves
                ZenmevelGUIManager.Instance.HideAllWindows();
                //put the player at the puzzle menu for the set
                PuzzleMenu.Instance.Show(set);
            }

        }));

        stage2Controls.Add(this.AddAutosizedMultiLineLabel(Language.Current.GetValue("GuidedTour_StopGuidedTourLabel"), FontType.BlackSmall, LABEL_WIDTH));
        stage2Controls.Add(this.AddFreestandingButton(Language.Current.GetValue("GuidedTour_StopGuidedTour"), 3, ColorMath.RoyalBlue, delegate {

			// Leaves GuidedTourStage as it is, so the tour comes back on later launches; only the
			// next button ends it permanently. A played tour level is left for the start state.
			Game.Instance.ClearEntireGame(PlayerResetType.JustBoardData, true, AdventureClear.Clear, GameMode.Normal, false);
			Game.Instance.SetRunStatus(RunStatus.GameStart, false, true);
			ZenmevelGUIManager.Instance.HideAllWindows();
			ZenmevelGUIManager.Instance.ShowWindow(MainMenu.Instance);

        }));

        stage2Controls.Add(this.AddAutosizedMultiLineLabel(Language.Current.GetValue("GuidedTour_StopGuidedTourForGoodLabel"), FontType.BlackSmall, LABEL_WIDTH));
        stage2Controls.Add(this.AddFreestandingButton(Language.Current.GetValue("GuidedTour_StopGuidedTourForGood"), 3, ColorMath.RoyalBlue, delegate {

            // -1 is not above 0, so the first-run and license windows route to the main menu
            // instead of this tour, and neither control group would be visible here.
            Game.Instance.GameSettings.GuidedTourStage = -1;
            Game.Instance.GameSettings.SaveToDisk();
            // After saving, the board is cleared and the run status reset in the same way as the
            // stop-for-now button.
            Game.Instance.ClearEntireGame(PlayerResetType.JustBoardData, true, AdventureClear.Clear, GameMode.Normal, false);
            Game.Instance.SetRunStatus(RunStatus.GameStart, false, true);
            ZenmevelGUIManager.Instance.HideAllWindows();
            ZenmevelGUIManager.Instance.ShowWindow(MainMenu.Instance);

        }));

        this.CenterWindow();
    }

    protected override bool SubclassPreRender()
    {
        this.FillScreen();

        // Visibility is recomputed on every render from the live setting, so the skip button's
        // change to stage 2 takes effect without reinitialising.
        foreach (AbstractZenmevelControl control in stage1Controls)
            control.IsVisible = Game.Instance.GameSettings.GuidedTourStage == 1;

        foreach (AbstractZenmevelControl control in stage2Controls)
            control.IsVisible = Game.Instance.GameSettings.GuidedTourStage == 2;

        // Layout runs after visibility is set and places the controls from the bottom-right,
        // relative to GameDisplay.Instance.bottomButtonMinY.
        this.StaggerControlsFromBottomBottomRight(GameDisplay.Instance.bottomButtonMinY, 600, 130, 45, 15, 200, 60, true, true, true);
        return true;
    }
    /// <summary>
    /// Nothing to prepare here, since stage visibility is handled on every render.
    /// </summary>
    protected override void SubclassPreShow()
    {
    }
}
