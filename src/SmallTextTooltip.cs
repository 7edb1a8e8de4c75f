/*
 * Shows a one-line text tooltip that takes no mouse input. It is placed next to a button, next to
 * a label, or in the bottom-left corner. ShowDataFor rebuilds the content as a single autosized
 * label and positions it. SubclassPreRender resizes and repositions the tooltip every frame, and
 * SubclassPostRender clears ShouldBeDrawnNextGUIFrame after each render. The tooltip therefore
 * stays up only while something, such as ShowDataFor, sets that flag again each frame.
 */
using UnityEngine;

public class SmallTextTooltip : AbstractZenmevelWindow
{
  public static SmallTextTooltip Instance = new SmallTextTooltip();
  /// <summary>
  /// The value FadeInAmount is reset to when a new game starts.
  /// </summary>
  public const float STARTING_FADE_IN_AMOUNT = 1f;
  public const int MAIN_WIDTH = 650;
  public const int EXTENDED_WIDTH = 700;
  public const float WAIT_TIME = 0f;

  /// <summary>
  /// Anchor targets. A button takes precedence over a label in DoWindowPlacement, and with neither
  /// set the tooltip goes to the bottom-left corner.
  /// </summary>
  public ZenmevelLabel LabelToAlignTo;
  public ZenmevelButton ButtonToAlignTo;
  public AnchorLocation ButtonAnchorType;

  public string ParentString = string.Empty;

  private ZenmevelLabel parentTextLabel;

  private SmallTextTooltip()
  {
    this.IsPaletteStyleWindow = true;
    this.AllowsDragging = false;
    this.DrawLayer = DrawLayer.GUI_TooltipSpecial;
    this.CanBeAutoClosed = false;
    this.OverrideBackgroundStyle = Game.defPanelTextDarker;

    this.ToolbarTextCharacterSize = 14f;
    this.ToolbarTextFont = BitmapFontType.ZektonWhiteBold;
    this.ShouldConsumeMouseClicksWithinThemBeforeGameDoes = false;

    this.CanReceiveMouseInput = false;
    this.FadeInSpeed = 3.0f;

    this.OverrideBackgroundStyle = Game.defPanelTextDarker;
  }

  private static readonly ZenmevelCharacterDoubleBuffer entityMissionEffectsBuffer = new ZenmevelCharacterDoubleBuffer();

  protected override void SubclassReinitializeForNewGame()
  {
    this.ParentString = string.Empty;
    this.ButtonToAlignTo = null;
    this.LabelToAlignTo = null;
    this.FadeInAmount = STARTING_FADE_IN_AMOUNT;
  }

  protected override void SubclassInit()
  {
  }

  public void ShowDataFor(string ParentString)
  {
    // The public overload clears both anchors, so the tooltip lands in the bottom-left corner
    // unless an anchor is set afterwards.
    this.LabelToAlignTo = null;
    this.ButtonToAlignTo = null;
    ShowDataFor( ParentString, AnchorLocation.DownRight );
  }

  private void ShowDataFor( string ParentString, AnchorLocation ButtonAnchorType )
  {
    // When the HUD is hidden or the mouse is outside the game window, the current visibility is
    // left as it is.
    if ( !Game.Instance.ShowGameHUD )
      return;
    if ( !ZenmevelMouseInput.Instance.InsideGameWindow )
      return;
    this.ShouldBeDrawnNextGUIFrame = true;
    // An empty string hides the tooltip instead of showing an empty box.
    if ( ParentString == string.Empty )
    {
      this.ShouldBeDrawnNextGUIFrame = false;
      return;
    }
    this.ParentString = ParentString;
    this.ButtonAnchorType = ButtonAnchorType;
    // The content is rebuilt from scratch on each call, so the window holds one label.
    this.ClearAndResetWindowContent();

    this.parentTextLabel = this.AddAutosizedOneLineLabel(
        26, this.ParentString, BitmapFontType.ZektonWhiteBold, 15f );

    this.SetFromControls();
    this.DoWindowPlacement();
  }

  public void DoWindowPlacement()
  {
    if ( this.ButtonToAlignTo != null )
    {
      switch ( this.ButtonAnchorType )
      {
        case AnchorLocation.Down:
          // Down keeps the anchor's left edge and places the tooltip 12 pixels below it. For
          // example, a button spanning y 100 to 126 puts the tooltip at y 138.
          this.SetX( Mathf.RoundToInt(this.ButtonToAlignTo.lastAdjustedScreenBounds.x ));
          this.SetY( Mathf.RoundToInt(this.ButtonToAlignTo.lastAdjustedScreenBounds.yMax + 6f + 6f ));
          break;
        case AnchorLocation.Right:
          this.SetX( Mathf.RoundToInt(this.ButtonToAlignTo.lastAdjustedScreenBounds.xMax + 6f + 6f ));
          this.SetY( Mathf.RoundToInt(this.ButtonToAlignTo.lastAdjustedScreenBounds.y ));
          break;
        case AnchorLocation.DownRight:
          this.SetX( Mathf.RoundToInt(this.ButtonToAlignTo.lastAdjustedScreenBounds.xMax + 6f + 6f ));
          this.SetY( Mathf.RoundToInt(this.ButtonToAlignTo.lastAdjustedScreenBounds.yMax + 6f + 6f ));
          break;
      }
      // After anchoring, the tooltip is pulled back onto the screen with a 6-pixel margin. For
      // example, a 300-wide tooltip that would pass the right edge of a 1920-wide screen moves to
      // x 1614.
      if ( this.windowBoxBounds.xMax > Game.Instance.ActualWidth )
        this.SetX( Game.Instance.ActualWidth - Mathf.RoundToInt(this.windowBoxBounds.width ) - 6 );
      if ( this.windowBoxBounds.yMax > Game.Instance.ActualHeight )
        this.SetY( Game.Instance.ActualHeight - Mathf.RoundToInt(this.windowBoxBounds.height ) - 6 );
    }
    else if ( this.LabelToAlignTo != null )
    {
      switch ( this.ButtonAnchorType )
      {
        case AnchorLocation.Down:
          this.SetX( Mathf.RoundToInt(this.LabelToAlignTo.lastAdjustedScreenBounds.x ));
          this.SetY( Mathf.RoundToInt(this.LabelToAlignTo.lastAdjustedScreenBounds.yMax + 6f + 6f ));
          break;
        case AnchorLocation.Right:
          this.SetX( Mathf.RoundToInt(this.LabelToAlignTo.lastAdjustedScreenBounds.xMax + 6f + 6f ));
          this.SetY( Mathf.RoundToInt(this.LabelToAlignTo.lastAdjustedScreenBounds.y ));
          break;
        case AnchorLocation.DownRight:
          this.SetX( Mathf.RoundToInt(this.LabelToAlignTo.lastAdjustedScreenBounds.xMax + 6f + 6f ));
          this.SetY( Mathf.RoundToInt(this.LabelToAlignTo.lastAdjustedScreenBounds.yMax + 6f + 6f ));
          break;
      }
      // The same on-screen pull-back as for buttons, applied to label anchors.
      if ( this.windowBoxBounds.xMax > Game.Instance.ActualWidth )
        this.SetX( Game.Instance.ActualWidth - Mathf.RoundToInt(this.windowBoxBounds.width ) - 6 );
      if ( this.windowBoxBounds.yMax > Game.Instance.ActualHeight )
        this.SetY( Game.Instance.ActualHeight - Mathf.RoundToInt(this.windowBoxBounds.height ) - 6 );
    }
    else
    {
      // Offsets of 10 pixels from the bottom-left corner.
      this.CenterBottomLeftWindow( 10, 10 );
    }

  }

  protected override bool SubclassPreRender()
  {
    // Measures and anchors the tooltip again each frame, so it follows the anchor's last screen
    // bounds.
    this.SetFromControls();
    this.DoWindowPlacement();
    return true;
  }

  public override void SubclassUpdateNonSim( bool ShouldBeDrawnNextGUIFrame )
  {
  }

  protected override void SubclassPostRender()
  {
    this.ShouldBeDrawnNextGUIFrame = false;
  }


}
