/*
 * Single modal message popup with an OK button and an optional OK-and-opt-out button. Show returns
 * false without showing if the world reports that opt-out type as opted out. Otherwise it closes
 * and resets any open popup, stores caption, body, callback and opt-out type, and lays the content
 * out at once through SubclassPreShow. Clicking OK marks the opt-out for this session, runs the
 * callback, and closes unless the callback set SuppressAutoCloseFromClick. Closing can chain into
 * one queued follow-up held in the NextToShowOnClose fields. Keyboard navigation covers the
 * visible buttons, and cancel acts on whichever is selected.
 */
using Zenmevel.HotM.Core;
using Zenmevel.Universal;

public class Popup : AbstractZenmevelWindow
{
    private Popup()
    {
        this.IsPopupAndShouldPreventOtherInput = true;
        this.IsPaletteStyleWindow = true;
        this.IsInterruptWindow = true;
        this.ShouldDrawUnderlyingBox = true;
        this.AllowsKeyboardNavigation = true;
        this.DrawLayer = DrawLayer.GUI_MainPopupOnly;
        this.OverrideBackgroundStyle = Game.defPanelDark;
    }
    public static Popup Instance = new Popup();

    /// <summary>
    /// Also used by Close through ReinitializeForNewGame, so every close clears the caption, body,
    /// opt-out type and draw flag.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
        this.ToolbarText = string.Empty;
        this.content = string.Empty;
        this.ShouldBeDrawnNextGUIFrame = false;
        this.ShouldApplyDoNotWorryConditions = false;
        this.OptOutType = OptOutType.None;
    }

    ZenmevelLabel label;
    ZenmevelButton btnOK;
    ZenmevelButton btnOKAndOptOut;
    public bool ShouldApplyDoNotWorryConditions;
    private string content = string.Empty;
    /// <summary>
    /// The body text laid out on the next PreShow.
    /// </summary>
    public string Content { get { return content; } set { content = value; } }
    private OptOutType OptOutType = OptOutType.None;
    private ZenmevelButtonClickDelegate OkClickedDelegate;
    protected override void SubclassInit()
    {
        this.label = this.AddLabel( 20, 20, content );
        this.label.childBounds.y = 40;
        this.btnOK = this.AddButton( 200, 30, Language.Current.GetValue( "OK" ), HandleOKClick );
        this.btnOKAndOptOut = this.AddButton( 100, 30, Language.Current.GetValue( "OptOutAndOKButton" ), HandleOKAndOptOutClick );
        // The opt-out button is sized to its measured text plus 40.
        this.btnOKAndOptOut.SetWidth( ZenmevelGUIManager.Instance.MeasureSpriteTextViaRenderer( Language.Current.GetValue( "OptOutAndOKButton" ), this.btnOKAndOptOut.FontType, this.btnOKAndOptOut.CharacterSize ).Width + 40 );
        this.SetFromControls();
        this.CenterWindow();

        this.KeyboardNavigationMap = this.GetKeyboardNavigationMap();
    }
    
    public OptOutType NextToShowOnClose_OptOutType = OptOutType.None;
    public string NextToShowOnClose_Header = string.Empty;
    public string NextToShowOnClose_Body = string.Empty;
    public bool SuppressAutoCloseFromClick = false;
    protected override void SubclassPreShow()
    {
        string adjContent = this.content;
        // Wraps the body at 550 wide into a copy, so content keeps the unwrapped text. The label
        // is then sized to the wrapped result at 20, 20, with the buttons 10 below it.
        ZenmevelSize labelSize = Game.Instance.renderer.MeasureAndWordWrapSpriteText( ref adjContent, 550, BitmapFontType.ZektonWhiteBoldForParagraphs, 14f );
        this.label.childBounds.x = 20;
        this.label.childBounds.y = 20;
        this.label.childBounds.width = labelSize.Width;
        this.label.childBounds.height = labelSize.Height;
        this.label.SetText( adjContent, BitmapFontType.ZektonWhiteBoldForParagraphs, 14 );
        this.btnOK.childBounds.y = this.label.childBounds.yMax + 10;
        this.btnOK.childBounds.x = this.label.childBounds.x;
        this.btnOKAndOptOut.IsEnabled = this.btnOKAndOptOut.IsVisible = !(this.OptOutType == OptOutType.None );
        if ( this.btnOKAndOptOut.IsVisible )
        {
            // Centers the button pair with a 10 gap, using the window width from before the
            // SetFromControls below. Example: width 500, OK 200, opt-out 140 puts OK at 75 and
            // opt-out at 285.
            this.btnOK.childBounds.x = ( this.Bounds.width - this.btnOK.childBounds.width - this.btnOKAndOptOut.childBounds.width - 10 ) / 2;
            this.btnOKAndOptOut.childBounds.y = this.btnOK.childBounds.y;
            this.btnOKAndOptOut.childBounds.x = this.btnOK.childBounds.xMax + 10;
        }
        else
            this.btnOK.childBounds.x = ( this.Bounds.width - this.btnOK.childBounds.width ) / 2;
        this.SetFromControls(20, 20, true);

        // Rebuilt here because the opt-out button's visibility can change between shows.
        this.KeyboardNavigationMap = this.GetKeyboardNavigationMap();
    }

    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        // Clears any active textbox on every frame this popup renders.
        if ( ZenmevelGUIManager.Instance.ActiveTextbox != null )
            ZenmevelGUIManager.Instance.ActiveTextbox = null;
        return base.SubclassPreRender();
    }

    public bool Show( string Caption, string Content )
    {
        return this.Show( Caption, Content, false, OptOutType.None );
    }

    public bool Show( string Caption, string Content, bool ApplyDoNotWorryConditions, OptOutType OptOutType )
    {
        return this.Show( Caption, Content, ApplyDoNotWorryConditions, OptOutType, null, null, false );
    }

    public bool Show( string Caption, string Content, bool ApplyDoNotWorryConditions, OptOutType OptOutType, ZenmevelButtonClickDelegate OkClickedDelegate )
    {
        return this.Show( Caption, Content, ApplyDoNotWorryConditions, OptOutType, OkClickedDelegate, null, false );
    }

    public bool Show( string Caption, string Content, bool ApplyDoNotWorryConditions, OptOutType OptOutType,
                      ZenmevelButtonClickDelegate OkClickedDelegate, string OkButtonText, bool OmitMouseSupport )
    {
        // An opted-out type returns before anything changes, so an already open popup stays as it
        // is.
        if ( OptOutType != OptOutType.None && World.Instance.GetOptOut( OptOutType ) )
            return false;

        // Close(false) resets the previous popup without starting its queued follow-up.
        this.Close(false);
            
        // btnOK and btnOKAndOptOut are created in SubclassInit, so an uninitialized popup goes
        // through PreShow before they are used below.
        if ( !this.HasInitialized )
        {
            this.PreShow();
        }
        this.ToolbarText = Caption;
        this.content = Content;
        this.OkClickedDelegate = OkClickedDelegate;
        this.ShouldBeDrawnNextGUIFrame = true;
        this.ShouldApplyDoNotWorryConditions = ApplyDoNotWorryConditions;
        this.OptOutType = OptOutType;
        this.btnOK.OmitMouseSupport = OmitMouseSupport;
        this.btnOKAndOptOut.OmitMouseSupport = OmitMouseSupport;
        if ( OkButtonText == null )
            this.btnOK.SetText( Language.Current.GetValue( "OK" ) );
        else
            this.btnOK.SetText( OkButtonText );
        // Lays out the new content right away instead of waiting for the next show.
        this.SubclassPreShow();
        return true;
    }

    public void Close( bool AllowNext )
    {
        this.ReinitializeForNewGame();
        if ( Game.Instance.currentAmbientTrack != null )
        {
            Game.Instance.currentAmbientTrack.Destroy();
            Game.Instance.currentAmbientTrack = null;
        }
        // The follow-up is shown before the queue is cleared. Its own Show calls Close(false),
        // which does not chain, so only one follow-up runs.
        if ( AllowNext && this.NextToShowOnClose_Header != string.Empty )
        {
            this.Show( NextToShowOnClose_Header, NextToShowOnClose_Body, false, this.NextToShowOnClose_OptOutType );
            this.NextToShowOnClose_Header = string.Empty;
            this.NextToShowOnClose_Body = string.Empty;
            this.NextToShowOnClose_OptOutType = OptOutType.None;
        }
    }

    public void HandleOKClick( bool WasRightClick )
    {
        if ( this.OptOutType != OptOutType.None )
        {
            // This marks the opt-out only for this session. The persistent setting is written only
            // by HandleOKAndOptOutClick.
            World.Instance.ThisSessionOptOutStatuses[(int)this.OptOutType] = true;
        }
        // Cleared before the callback so that only the callback can stop the close below.
        this.SuppressAutoCloseFromClick = false;
        if ( this.OkClickedDelegate != null )
        {
            this.OkClickedDelegate( WasRightClick );
        }
        if ( !this.SuppressAutoCloseFromClick ) //check again after, in case OkClickedDelegate set it
            Popup.Instance.Close(true);
    }

    public void HandleOKAndOptOutClick( bool WasRightClick )
    {
        // With no opt-out type this behaves exactly like OK.
        if ( this.OptOutType == OptOutType.None )
        {
            this.HandleOKClick( WasRightClick );
            return;
        }

        // Settings are saved to disk only when the stored status actually changes.
        if ( !Game.Instance.GameSettings.OptOutStatuses[ (int)this.OptOutType ] )
        {
            Game.Instance.GameSettings.OptOutStatuses[ (int)this.OptOutType ] = true;
            Game.Instance.GameSettings.SaveToDisk();
        }
        this.HandleOKClick( WasRightClick );
    }

    private WindowKeyNavigationMap GetKeyboardNavigationMap()
    {
        WindowKeyNavigationMap toReturn = WindowKeyNavigationMap.Create();
        toReturn.AddControl( this.btnOK, 0, 0, 1, 1, true );
        // OK is always in the map. The opt-out button joins only while visible.
        if ( this.btnOKAndOptOut.IsVisible )
        {
            toReturn.AddControl( this.btnOKAndOptOut, 1, 0, 1, 1, false );
        }
        return toReturn;
    }
    protected override bool CustomHandleKeyboard( KeyBind Bind )
    {
        switch ( Bind )
        {
            // Cancel presses whichever button is selected. With no selection, it presses OK.
            case KeyBind.OpenMenuSlashCancel:
                {
                    AbstractZenmevelControl currControl = this.KeyboardNavigationMap.GetCurrentControl();
                    if ( currControl == null )
                        this.HandleOKClick( false );
                    else if ( currControl == this.btnOKAndOptOut )
                        this.HandleOKAndOptOutClick( false );
                    else
                        this.HandleOKClick( false );
                }
                return true;
        }
        // Every other key binding is left unhandled.
        return false;
    }
}
