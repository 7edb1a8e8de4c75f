/*
 * Shows a short message in an interrupt popup that blocks other input, with a callback for confirm
 * and another for cancel. Show stores the text and both delegates. SubclassPreShow wraps the text
 * to 450 pixels and sizes the window around the label. HandleConfirmClick and HandleCancelClick
 * each run their stored delegate, if one is set, and then hide the window.
 */
using UnityEngine;

public class QuickConfirmPopup : AbstractZenmevelWindow
{
  public static QuickConfirmPopup Instance = new QuickConfirmPopup();
  private ZenmevelLabel label;
  public string Content = string.Empty;

  private ZenmevelButtonClickDelegate ConfirmClickedDelegate;
  private ZenmevelButtonClickDelegate CancelClickedDelegate;

  private QuickConfirmPopup()
  {
    this.IsPopupAndShouldPreventOtherInput = true;
    this.IsPaletteStyleWindow = true;
    this.IsInterruptWindow = true;
    this.ShouldDrawUnderlyingBox = true;
    this.DrawLayer = DrawLayer.GUI_ConfirmPopups;
    this.OverrideBackgroundStyle = Game.defPanelTextDarker;
  }

  protected override void SubclassReinitializeForNewGame()
  {
    Content = string.Empty;
  }

  protected override void SubclassInit()
  {
    label = AddLabel( 20, 20, Content );
    this.SetFromControls();
    this.CenterWindow();
  }



  protected override void SubclassPreShow()
  {
    // The wrap works on a local copy passed by ref, so remainingContent receives the wrapped text
    // while Content keeps the original.
    string remainingContent = Content;
    ZenmevelSize actualSizeLabel = Game.Instance.renderer.MeasureAndWordWrapSpriteText(ref remainingContent,
        450, BitmapFontType.ZektonWhiteBold, 13f );

    label.childBounds.x = 20;
    label.childBounds.y = 20;
    label.childBounds.width = actualSizeLabel.Width;
    label.childBounds.height = actualSizeLabel.Height;
    label.SetText(remainingContent, BitmapFontType.ZektonWhiteBold, 13f );

    SetFromControls( 20, 20, true );
  }

  protected override bool SubclassPreRender()
  {
    // Recenters on every frame, so the window stays centered when its size changes.
    CenterWindow();

    return base.SubclassPreRender();
  }

  public void Show(string Content, ZenmevelButtonClickDelegate ConfirmClickedDelegate, ZenmevelButtonClickDelegate CancelClickedDelegate)
  {
    if ( this.ShouldBeDrawnNextGUIFrame )
      return;

    if ( !this.HasInitialized )
      this.PreShow();

    // Content is set after the first PreShow has run, so SubclassPreShow is called again below to
    // lay out the new text.
    this.Content = Content;

    this.ConfirmClickedDelegate = ConfirmClickedDelegate;
    this.CancelClickedDelegate = CancelClickedDelegate;

    ShouldBeDrawnNextGUIFrame = true;

    if (HasInitialized)
      SubclassPreShow();
  }

  public void HandleConfirmClick()
  {
    // Clicks that arrive while the popup is hidden are ignored, so a delegate cannot run again
    // after the popup has closed, until Show is called again.
    if ( !this.ShouldBeDrawnNextGUIFrame ) return;

    if ( this.ConfirmClickedDelegate != null )
      this.ConfirmClickedDelegate( false );
    ShouldBeDrawnNextGUIFrame = false;
  }

  public void HandleCancelClick()
  {
    if ( !this.ShouldBeDrawnNextGUIFrame ) return;

    if ( this.CancelClickedDelegate != null )
      this.CancelClickedDelegate( false );
   ShouldBeDrawnNextGUIFrame = false;
  }
}
