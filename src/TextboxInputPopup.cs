/*
 * Asks the user for a line of text in a popup with a prompt, a textbox, and Cancel and OK buttons.
 * Show stores the prompt, the starting text and two callbacks, and focuses the textbox.
 * SubclassPreShow wraps the prompt to 450 pixels, then stacks the label, the textbox and the
 * centered buttons beneath it. OK passes the text to the submit callback and closes only when that
 * callback returns true. If no callback was given, OK simply closes.
 */
using UnityEngine;

public class TextboxInputPopup : AbstractZenmevelWindow
{
  public static TextboxInputPopup Instance = new TextboxInputPopup();
  private ZenmevelLabel label;
  private ZenmevelTextbox txtInput;
  private ZenmevelButton btnConfirm;
  private ZenmevelButton btnCancel;

  public string Content = string.Empty;

  private ZenmevelProcessStringInputDelegate InputSubmittedDelegate;
  private ZenmevelButtonClickDelegate CancelClickedDelegate;

  private TextboxInputPopup()
  {
    this.IsPaletteStyleWindow = true;
    this.AllowsDragging = false;
    this.DrawLayer = DrawLayer.GUI_LesserPopups;
  }

  protected override void SubclassReinitializeForNewGame()
  {
    Content = string.Empty;
    // Callbacks are cleared, so none from the previous game survives into a new one.
    InputSubmittedDelegate = null;
    CancelClickedDelegate = null;
  }

  protected override void SubclassInit()
  {
    this.AddLabel(10, 10, Content);

    this.label = AddLabel(20, 20, Content);
    this.CanBeAutoClosed = false;  //if you've got this window open, we want to stick around
    AddLabel(10, 10, Content);

    txtInput = AddTextbox(300, 26, string.Empty);
    txtInput.ShouldAlwaysBecomeActiveTextboxWhenVisible = true;
    BeginRow();
    btnCancel = AddButton(200, 26, Language.Current.GetValue("Cancel"), TextboxInputPopup_Cancel );
    btnConfirm = AddButton(200, 26, Language.Current.GetValue("OK"), TextboxInputPopup_OK);
    EndRow();
    SetFromControls();
    CenterWindow();
  }

  public void TextboxInputPopup_Cancel( bool WasRightClick )
  {
    // Hides the popup first, then calls the cancel callback with the click flag.
    ShouldBeDrawnNextGUIFrame = false;

    if ( this.CancelClickedDelegate != null )
      this.CancelClickedDelegate( WasRightClick );
  }

  public void TextboxInputPopup_OK( bool WasRightClick )
  {
    if ( this.InputSubmittedDelegate != null )
    {
      // A false result keeps the popup open, which lets the caller reject the input.
      if ( this.InputSubmittedDelegate( this.txtInput.GetText() ) )
        ShouldBeDrawnNextGUIFrame = false;
    }
    else
      ShouldBeDrawnNextGUIFrame = false;
  }

  protected override void SubclassPreShow()
  {
    string reverseWrapped = Content;
    ZenmevelSize actualSizeLabel = Game.Instance.renderer.MeasureAndWordWrapSpriteText(ref reverseWrapped,
        450f, BitmapFontType.ZektonWhiteBold, 15f );
    label.childBounds.width = actualSizeLabel.Width;
    label.childBounds.height = actualSizeLabel.Height;
    label.SetText( reverseWrapped, BitmapFontType.ZektonWhiteBold, 15f );

    // The textbox sits 10 pixels below the wrapped prompt, and the buttons sit 10 pixels below the
    // textbox.
    this.txtInput.childBounds.y = this.label.childBounds.yMax + 10;
    txtInput.childBounds.x = label.childBounds.x;

    this.btnCancel.childBounds.y = txtInput.childBounds.yMax + 10;

    btnConfirm.childBounds.y = txtInput.childBounds.yMax + 10;
    // The window size is set from the controls first, so the centering below can use Bounds.width.
    SetFromControls();
    txtInput.childBounds.x = (Bounds.width - txtInput.childBounds.width) / 2;
    float unifiedWidth = this.btnCancel.childBounds.width
        + 10
        + this.btnConfirm.childBounds.width;
    // With two 200-wide buttons and a 10-pixel gap, unifiedWidth is 410. In a 470-wide window,
    // Cancel lands at x 30 and OK at x 240.
    this.btnCancel.childBounds.x = (this.Bounds.width - unifiedWidth) / 2;

    btnConfirm.childBounds.x = btnCancel.childBounds.xMax + 10;
  }

  protected override bool SubclassPreRender()
  {
    CenterWindow();

    return base.SubclassPreRender();
  }

  public void Show( string Content, string StartingText, ZenmevelProcessStringInputDelegate InputSubmittedDelegate, ZenmevelButtonClickDelegate CancelDelegate )
  {
    // A second Show while the popup is visible is ignored, so the first caller's callbacks stay in
    // place.
    if ( this.ShouldBeDrawnNextGUIFrame )
      return;

    if ( !this.HasInitialized )
      this.PreShow();

    ShouldBeDrawnNextGUIFrame = true;

    this.Content = Content;
    txtInput.SetText(StartingText);
    txtInput.SetFocus();

    this.InputSubmittedDelegate = InputSubmittedDelegate;
    this.CancelClickedDelegate = CancelDelegate;
    txtInput.SetFocus();

    SetFocus();
  }

}
