/*
 * Multiplayer entry window with three stacked buttons: direct connect, LAN search and cancel.
 * While trial mode is in effect, both connect buttons show a popup instead. Otherwise they hand
 * off by hiding this window and flagging DirectConnectWindow or FindLANGameWindow to draw. Cancel
 * flags the main menu instead. The window is recentered every frame.
 */
using Zenmevel.HotM.Core;
using Zenmevel.Universal;
using UnityEngine;

public class MultiplayerWindow : AbstractZenmevelWindow
{
    private MultiplayerWindow()
    {
        this.AllowsDragging = false;
    }
    public static MultiplayerWindow Instance = new MultiplayerWindow();
    
    protected override void SubclassReinitializeForNewGame()
    {
    }
    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue( "MainMen_btnMultiPlayer" );
        int buttonWidth = 300;
        int buttonHeight = 60;
        this.AddButton( buttonWidth, buttonHeight, Language.Current.GetValue( "MainMen_btnMultiPlayerServerDirectConnect" ), BitmapFontType.ZektonWhiteBold, delegate( bool _ignored )
            {
                // Trial mode is checked at click time. The refusal popup has no opt-out type, so
                // it always shows and this window stays up.
                if ( Game.Instance.IsTrialModeEffective )
                {
                    Popup.Instance.Show( Language.Current.GetValue( "NoMultiplayerInTrialMode_Header" ),
                                         Language.Current.GetValue( "NoMultiplayerInTrialMode_Explanation" ),
                                         false, OptOutType.None );
                }
                else
                {
                    // Only draw flags change here. The windows swap on the next GUI frame.
                    this.ShouldBeDrawnNextGUIFrame = false;
                                DirectConnectWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
                }
            } );

        this.AddButton( buttonWidth, buttonHeight, Language.Current.GetValue( "MainMen_btnMultiPlayerServerOnLAN" ), BitmapFontType.ZektonWhiteBold, delegate( bool _ignored )
            {
                if ( Game.Instance.IsTrialModeEffective )
                {
                    Popup.Instance.Show( Language.Current.GetValue( "NoMultiplayerInTrialMode_Header" ),
                                         Language.Current.GetValue( "NoMultiplayerInTrialMode_Explanation" ),
                                         false, OptOutType.None );
                }
                else
                {
                    this.ShouldBeDrawnNextGUIFrame = false;
                                FindLANGameWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
                }
            } );

        this.AddButton( buttonWidth, buttonHeight, Language.Current.GetValue( "Cancel" ), BitmapFontType.ZektonWhiteBold, delegate( bool _ignored )
            {
                // This only requests the main menu. MainMenu's own PerformPreGUILogic still hides
                // it while the game is busy or another window is showing.
                this.ShouldBeDrawnNextGUIFrame = false;
                MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
            } );

        this.SetFromControls();
    }

    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        return true;
    }
}
