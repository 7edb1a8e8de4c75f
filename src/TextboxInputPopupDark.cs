/*
 * Singleton popup that asks for a line of text under a word-wrapped message, with Cancel and OK
 * buttons. Show stores the message, starting text and both callbacks, and does nothing while the
 * popup is already visible. SubclassPreShow wraps the message to 450 px, stacks the textbox and
 * buttons 10 px apart below it, then centres them on the window width that SetFromControls
 * recalculates. OK hands the text to the submit callback and closes only if that returns true.
 */
using Zenmevel.Universal;
using UnityEngine;

public class TextboxInputPopupDark : AbstractZenmevelWindow
{

    ZenmevelLabel label;
    ZenmevelTextbox txtInput;
    ZenmevelButton btnConfirm, btnCancel;

    ZenmevelProcessStringInputDelegate InputSubmittedDelegate;
    ZenmevelButtonClickDelegate CancelClickedDelegate;
    /// <summary>
    /// Read by SubclassPreShow to wrap and size the label; cleared on a new game along with both
    /// callbacks.
    /// </summary>
    public string Content = string.Empty; //we need this to set the label size, since that's not a thing for C# for some reason
    private TextboxInputPopupDark()
    { 
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.DrawLayer = DrawLayer.GUI_LesserPopups;
    }

    static public TextboxInputPopupDark Instance = new TextboxInputPopupDark();
    protected override void SubclassReinitializeForNewGame()
    {
        Content = string.Empty;
        InputSubmittedDelegate = null;
        CancelClickedDelegate = null;
    }
    protected override void SubclassInit()
    {

        AddLabel( 10, 10, Content );
        // Only this label is kept in a field, so it is the one SubclassPreShow resizes and fills
        // with the wrapped message.
        this.label = AddLabel( 20, 20, Content );
        this.CanBeAutoClosed = false;
        AddLabel( 10, 10, Content );
        this.txtInput = AddTextbox( 300, 26, string.Empty );
        this.txtInput.ShouldAlwaysBecomeActiveTextboxWhenVisible = true;

        BeginRow(  );
        this.btnCancel = AddButton( 200, 26, Language.Current.GetValue( "Cancel" ), new ZenmevelButtonClickDelegate( TextboxInputPopupDark_Cancel ) );
        this.btnConfirm = AddButton( 200, 26, Language.Current.GetValue( "OK" ), new ZenmevelButtonClickDelegate( TextboxInputPopupDark_OK ) );
        EndRow(  );
        this.SetFromControls( );
        this.CenterWindow( );
    }

    public void TextboxInputPopupDark_Cancel( bool WasRightClick )
    {
        // The popup is hidden before the callback runs, so a callback that calls Show again gets
        // past the visibility check in Show.
        this.ShouldBeDrawnNextGUIFrame = false; //close out this dialog
        if ( this.CancelClickedDelegate != null )
        {
            this.CancelClickedDelegate( WasRightClick );
        }
    }

    public void TextboxInputPopupDark_OK( bool WasRightClick )
    {
        if ( this.InputSubmittedDelegate != null )
        {
            // A false return keeps the popup open with its text, so the caller can reject the
            // input and the user can edit and retry.
            if( this.InputSubmittedDelegate( txtInput.GetText( ) ) )
                this.ShouldBeDrawnNextGUIFrame = false; //close out this dialog
        }
        else
        {
            this.ShouldBeDrawnNextGUIFrame = false; //close out this dialog
        }
    }

    protected override void SubclassPreShow()
    {
        //Need to manually set those because C# can't do word-wrapping
        string tempString = Content;
        // tempString comes back holding the wrapped text, and size holds its measured width and
        // height at a 450 px limit and font size 15.
        ZenmevelSize size = Game.Instance.renderer.MeasureAndWordWrapSpriteText(ref tempString, 450, BitmapFontType.ZektonWhiteBold, 15);
        this.label.childBounds.width = size.Width;
        this.label.childBounds.height = size.Height;
        this.label.SetText( tempString, BitmapFontType.ZektonWhiteBold, 15 );

        this.txtInput.childBounds.y = this.label.childBounds.yMax + 10;
        this.txtInput.childBounds.x = this.label.childBounds.x;

        this.btnCancel.childBounds.y = this.txtInput.childBounds.yMax + 10;
        this.btnConfirm.childBounds.y = this.txtInput.childBounds.yMax + 10;

        this.SetFromControls();
        // SetFromControls runs first so Bounds.width reflects the new layout; a 420-wide window
        // and the 300-wide textbox give x = 60.
        this.txtInput.childBounds.x = (this.Bounds.width - this.txtInput.childBounds.width) / 2;
        // Centres both 200-wide buttons plus their 10 px gap: in a 450-wide window, Cancel goes to
        // (450 - 410) / 2 = 20 and OK to 20 + 200 + 10 = 230.
        this.btnCancel.childBounds.x = ( this.Bounds.width - this.btnConfirm.childBounds.width - this.btnCancel.childBounds.width - 10 ) / 2;
        this.btnConfirm.childBounds.x = this.btnCancel.childBounds.xMax + 10;
    }
    protected override bool SubclassPreRender()
    {
        // Recentred every frame, so size changes from SubclassPreShow never leave the window
        // off-centre.
        this.CenterWindow();
        return base.SubclassPreRender();
    }

    public void Show(string Content, string StartingText, ZenmevelProcessStringInputDelegate InputSubmittedDelegate, ZenmevelButtonClickDelegate CancelDelegate)
    {
        // While the popup is visible, a second call is ignored and the first caller's callbacks
        // stay in place.
        if (!this.ShouldBeDrawnNextGUIFrame)
        {
            // PreShow runs here only the first time, before txtInput is used below.
            if( !this.HasInitialized )
                this.PreShow();
            this.ShouldBeDrawnNextGUIFrame = true;
            this.Content = Content;
            this.txtInput.SetText(StartingText);
            this.txtInput.SetFocus();
            this.InputSubmittedDelegate = InputSubmittedDelegate;
            this.CancelClickedDelegate = CancelDelegate;

            this.txtInput.SetFocus();
            this.SetFocus();
        }
    }


}
