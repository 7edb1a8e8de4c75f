/*
 * Title-screen main menu that fills the screen with four mode buttons and hides itself whenever
 * the game is busy or another window wants to draw. SubclassInit adds the buttons. Each button
 * hides every window through OpenWindow and then shows one mode menu. PerformPreGUILogic
 * recomputes visibility each frame from the run status, the loading state, LoadingWindow's draw
 * flag and every other window's draw flag. SubclassPreRender re-lays out the buttons above the
 * title screen's bottom buttons.
 */
using Zenmevel.Universal;
using Zenmevel.HotM.Core;
using UnityEngine;

public class MainMenu : AbstractZenmevelWindow
{
    /// <summary>
    /// Private, so Instance is the only MainMenu. With dragging off and no underlying box, it acts
    /// as a full-screen backdrop.
    /// </summary>
    private MainMenu()
    {
        this.AllowsDragging = false;
        this.IsWindowBackgroundDrawn = true;
        this.ShouldDrawUnderlyingBox = false;
        this.AllowsTitleScreenWindowOpeningButtons = true;
    }
    public static MainMenu Instance = new MainMenu();
    public const int WindowPaddingHorizontal = 24;

    string betaStatusString = string.Empty;
    ZenmevelSize betaStatusSize = ZenmevelSize.ZeroZeroInstance;

    protected override void SubclassReinitializeForNewGame()
    {
    }
    public bool IsLeftPanelInStartGameMode = false;
    /// <summary>
    /// Sets the fade fully in. Screen.fullScreen is written only when it differs from the saved
    /// setting, so calling this with matching values does not touch the display mode.
    /// </summary>
    public void SetMenuDisplay()
    {
        this.FadeInAmount = 1f;
        if ( Screen.fullScreen != Game.Instance.GameSettings.IsFullscreen )
        {
            Screen.fullScreen = Game.Instance.GameSettings.IsFullscreen;
        }
    }
    protected override void SubclassInit()
    {
        int buttonWidth = 240;
        int standardDistance = buttonWidth + buttonWidth;

        // One button per mode; each menu's Back button returns here.
        this.AddFreestandingButton( Language.Current.GetValue( "MainMenuSinglePlayer" ), 2, ColorMath.FreeButtonOrange, delegate { this.OpenWindow( SinglePlayerMenu.Instance ); } );
        this.AddFreestandingButton( Language.Current.GetValue( "MainMenuTutorials" ), 2, ColorMath.FreeButtonOrange, delegate { this.OpenWindow( TutorialsMenu.Instance ); } );
        this.AddFreestandingButton( Language.Current.GetValue( "MainMenuMultiplayer" ), 2, ColorMath.FreeButtonOrange, delegate { this.OpenWindow( MultiplayerMenu.Instance ); } );
        this.AddFreestandingButton( Language.Current.GetValue( "MainMenuEditors" ), 2, ColorMath.FreeButtonOrange, delegate { this.OpenWindow( EditorsMenu.Instance ); } );
        // Sizes the window to the screen before SetMenuDisplay runs.
        this.FillScreen();

        this.SetMenuDisplay();
    }

    /// <summary>
    /// Hides every window first, so the chosen menu ends up as the only one shown.
    /// </summary>
    private void OpenWindow( AbstractZenmevelWindow Window )
    {
        ZenmevelGUIManager.Instance.HideAllWindows();
        ZenmevelGUIManager.Instance.ShowWindow( Window );
    }

    string lastSavegameChecked = string.Empty;
    public bool lastSavegameExisted;
    
    public override void PerformPreGUILogic()
    {
        // Any one of these keeps the menu hidden: a run that is not New, a multi-stage process,
        // items still loading, the loading window due to draw, or init not yet started.
        // LoadingWindow's flag is read as it was last set.
        bool waitingOnStuff = Game.Instance.RunStatus != RunStatus.New ||
                Game.Instance.CurrentMultiStageProcess != MultiStageProcessType.None ||
                Game.Instance.LoadingItems > 0 ||
                LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame ||
                !Game.Instance.HasStartedInit;

        bool stuffThatWouldObstructShowingThis = false;

        bool trulyShouldBeShownNow = this.ShouldBeDrawnNextGUIFrame;
        if ( waitingOnStuff )
        {
            trulyShouldBeShownNow = false; //don't show this while waiting on stuff
        }
        else
        {
            trulyShouldBeShownNow = true;

            if ( !stuffThatWouldObstructShowingThis ) //check directly here, rather than through a 'was shown' flag, because other windows might want to hide themselves based on whether this one would have been shown
            {
                // Any other window due to draw hides this menu, except windows flagged
                // DoesNotImpactOtherWindows, such as MessagesWindow. One match is enough, so the
                // loop stops there.
                foreach ( AbstractZenmevelWindow subWindow in ZenmevelGUIManager.Instance.AllWindows )
                {
                    if ( subWindow == this )
                        continue;

                    if ( subWindow.ShouldBeDrawnNextGUIFrame && !subWindow.DoesNotImpactOtherWindows )
                    {
                        trulyShouldBeShownNow = false; //hide this if another window is trying to be shown
                        break;
                    }
                }
            }
        }

        // The flag is written only when the computed value differs from the current one.
        if ( trulyShouldBeShownNow != this.ShouldBeDrawnNextGUIFrame )
            this.ShouldBeDrawnNextGUIFrame = trulyShouldBeShownNow;
    }

    protected override void SubclassPreShow()
    {
        if ( Game.Instance.RunStatus != RunStatus.New )
            return;
    }
    
    protected override bool SubclassPreRender()
    {
        // Laid out like the mode menus, above the title screen's bottom buttons.
        this.FillScreen();
        // Repeated every frame so the buttons follow the current screen fill and GameDisplay's
        // bottomButtonMinY.
        this.StaggerControlsFromBottomBottomRight( GameDisplay.Instance.bottomButtonMinY, 600, 130, 45, 15, 200, 60, true, false, false );
        return base.SubclassPreRender();
    }

    /// <summary>
    /// Places a button at the given X and Y and moves the running Y down by the button's height
    /// plus 4, but only for visible buttons. Hidden ones take no space. Example: Y 100 with a
    /// 30-high visible button leaves Y at 134.
    /// </summary>
    private void AlignButton( ZenmevelButton ButtonToBeAligned, float ButtonX, ref float ButtonY )
    {
        ButtonToBeAligned.childBounds.x = ButtonX;
        ButtonToBeAligned.childBounds.y = ButtonY;
        if ( ButtonToBeAligned.IsVisible )
            ButtonY += ButtonToBeAligned.childBounds.height + 4;
    }
}
