/*
 * Shows a centered loading overlay whose visibility and text are recomputed every frame from the
 * game's load state. PerformPreGUILogic first decides whether the window would be shown. It then
 * gives way to a confirm popup, the license keys window or the connection status window.
 * SubclassPreRender picks the label text in priority order: a running multi-stage process, then
 * the remaining-item count, then the chunk-generation wait, then a generic message. The last*
 * fields cache what the label shows, so the multi-stage and item-count texts are rebuilt only when
 * their inputs change.
 */
using Zenmevel.Universal;
using Zenmevel.HotM.Core;

public class LoadingWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Private, so the static Instance below is the only LoadingWindow that exists.
    /// </summary>
    private LoadingWindow()
    {
        this.IsInterruptWindow = true;
        this.ShouldDrawUnderlyingDarkness = true;
        this.ShouldDrawUnderlyingBox = false;
        this.IsPaletteStyleWindow = true;
    }
    public static LoadingWindow Instance = new LoadingWindow();
    
    protected override void SubclassReinitializeForNewGame()
    {
    }
    
    private ZenmevelLabel label;
    /// <summary>
    /// Holds the outcome of the load-state checks alone. ShouldBeDrawnNextGUIFrame copies it only
    /// when no blocking window is due to draw.
    /// </summary>
    public bool WouldBeShownIfNotBlocked;
    protected override void SubclassInit()
    {
        // The label starts blank and gets a fixed 450x75 box. Its text is filled in per frame by
        // SubclassPreRender.
        this.label = this.AddLabel( 450, 75, "" );
        this.label.CenterHorizontally = true;
        this.label.CenterVertically = true;
        this.CanBeAutoClosed = false;
        this.SetFromControls();
        this.CenterWindow();
    }
    protected override void SubclassPreShow()
    {
        this.label.SetText( "", BitmapFontType.EarthADGradient, 15f );
        this.SetFromControls();
    }

    public override void PerformPreGUILogic()
    {
        int remaining = Game.Instance.RemainingItems;
        // Example: with no multi-stage process and 50 items left, the window shows only if the
        // wait-for-assets flag is set or the run status is New. With 150 items left it shows
        // regardless.
        if ( Game.Instance.CurrentMultiStageProcess != MultiStageProcessType.None ||
                remaining > 100 ||
                ( remaining > 0 && Game.Instance.WaitUntilAllAssetsAreLoadedBeforeTryingToDraw ) ||
                ( remaining > 0 && Game.Instance.RunStatus == RunStatus.New ) )
        {
            this.WouldBeShownIfNotBlocked = true;
        }
        else
        {
            this.WouldBeShownIfNotBlocked = false;
        }
        // A cross-chunk exit clears the result of the checks above, but the fading-out check below
        // can still turn it back on.
        if ( Game.Instance.IsCrossChunkEffectExit )
        {
            this.WouldBeShownIfNotBlocked = false;
        }

        // After the last cross-chunk effect finished fading out more than 1 time unit ago, the
        // window is forced on even if every check above said no.
        if ( CrossChunkEffect.TimeSinceWasLastFinished > 1f && CrossChunkEffect.LastWasFadingOut )
            this.WouldBeShownIfNotBlocked = true;

        // Any of these three windows due to draw hides this one, but WouldBeShownIfNotBlocked
        // keeps the unblocked answer.
        if ( ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame || LicenseKeysWindow.Instance.ShouldBeDrawnNextGUIFrame || ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame )
            this.ShouldBeDrawnNextGUIFrame = false;
        else
            this.ShouldBeDrawnNextGUIFrame = this.WouldBeShownIfNotBlocked;
    }
    
    /// <summary>
    /// These fields cache what the label last showed. The multi-stage and item-count branches
    /// rebuild text only when these differ from the game's current values.
    /// </summary>
    private MultiStageProcessType lastMultiStageProcess;
    /// <summary>
    /// Starts at -1 so the first multi-stage frame rebuilds the label unless the game also reports
    /// step -1.
    /// </summary>
    private int lastMultiStageProcessStep = -1;
    private int lastRemainingItems = 0;
    private string lastLabelText = string.Empty;
    protected override bool SubclassPreRender()
    {
        if ( Game.Instance.CurrentMultiStageProcess != MultiStageProcessType.None )
        {
            if ( this.lastLabelText != Game.Instance.CurrentMultiStageProcessMessage ||
                    this.lastMultiStageProcess != Game.Instance.CurrentMultiStageProcess ||
                    this.lastMultiStageProcessStep != Game.Instance.CurrentMultiStageProcessStep )
            {
                this.lastLabelText = Game.Instance.CurrentMultiStageProcessMessage;
                this.lastMultiStageProcess = Game.Instance.CurrentMultiStageProcess;
                this.lastMultiStageProcessStep = Game.Instance.CurrentMultiStageProcessStep;
                // Example: message "A", process P, step 3 gives "A", a line break, then "P (3 -
                // <time>)". An empty message leaves only the second line. The time is taken when
                // the text is rebuilt, so it marks when that message, process or step began.
                string labelText = ( this.lastLabelText != string.Empty ? this.lastLabelText + "\n" : string.Empty )
                    + this.lastMultiStageProcess + " (" + this.lastMultiStageProcessStep + " - " + System.DateTime.Now + ")";
                // Outside the Unity editor, each rebuilt label is also written to the debug log.
                if ( !UnityEngine.Application.isEditor )
                {
                    ZenmevelDebugging.ZenmevelDebugLogSingleLine( labelText, Verbosity.Silent );
                }
                this.label.SetText( labelText, BitmapFontType.EarthADGradient, 15f );
            }
        }
        else if ( Game.Instance.RemainingItems > 0 )
        {
            // The text is rebuilt only when the count changes. This branch does not touch the
            // multi-stage cache.
            if ( this.lastRemainingItems != Game.Instance.RemainingItems )
            {
                this.lastRemainingItems = Game.Instance.RemainingItems;
                this.label.SetText( Language.Current.GetValue( "Start_LoadingItemFromDisk" ) + Game.Instance.RemainingItems, BitmapFontType.EarthADGradient, 15f );
            }
        }
        else if ( CrossChunkEffect.TimeSinceWasLastFinished > 1f && CrossChunkEffect.LastWasFadingOut )
        {
            // Same condition that forces the window on in PerformPreGUILogic, so a forced show
            // gets this text unless items are still loading.
            this.label.SetText( Language.Current.GetValue( "Start_WaitingOnChunkGen" ), BitmapFontType.EarthADGradient, 15f );
        }
        else
        {
            this.label.SetText( Language.Current.GetValue( "Start_LoadingGeneric" ), BitmapFontType.EarthADGradient, 15f );
        }
        // Recentered after every text update so the window stays in the middle of the screen.
        this.CenterWindow();
        return true;
    }
}
