/*
 * Singleton progress window holding a wide blank label and a Cancel button whose only effect is to
 * hide the window. On show, the label is emptied, the button is placed 10 px below it and then
 * centred on the width from SetFromControls. The window recentres itself on every frame.
 */
using Zenmevel.Universal;
using UnityEngine;
public class UpdateProgress : AbstractZenmevelWindow
{

    ZenmevelLabel label;
    ZenmevelButton btnCancel;

    string lastLabelText = string.Empty;
    private UpdateProgress( )
    {
        this.AllowsDragging = false;

    }

    static public UpdateProgress Instance = new UpdateProgress();
    protected override void SubclassReinitializeForNewGame()
    {
    }
    protected override void SubclassInit()
    {
        this.label = AddLabel( 450, 75, string.Empty );
        this.CanBeAutoClosed = false;
        // Cancel only hides the window; no callback or other state is touched.
        this.btnCancel = AddButton( 200, 26, Language.Current.GetValue( "Cancel" ), new ZenmevelButtonClickDelegate( ( bool WasRightClick ) => {
            this.ShouldBeDrawnNextGUIFrame = false; //close out this dialog
        } ) );
        this.SetFromControls();
        this.CenterWindow();
    }

    protected override void SubclassPreShow()
    {
        this.label.SetText( string.Empty , BitmapFontType.ZektonWhiteSmall, 14 );

        this.btnCancel.childBounds.y = this.label.childBounds.yMax + 10;
        this.btnCancel.childBounds.x = this.label.childBounds.x;

        this.SetFromControls();
        // Centres the 200-wide button: in a 450-wide window, x = (450 - 200) / 2 = 125.
        this.btnCancel.childBounds.x = ( this.Bounds.width - this.btnCancel.childBounds.width ) / 2;
    }
    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        // Always reports true instead of using the base result.
        return true;
    }





}
