/*
 * One row of the manage-players window: a name textbox and a Kick button bound to a fixed index
 * into World.Instance.AllPlayerAccounts. At click time the kick handler re-checks the index and
 * the player's connection. It then hides the parent window while a confirm popup asks. Confirming
 * kicks the player; cancelling shows the parent again.
 */
using Zenmevel.HotM.Core;
using Zenmevel.Universal;

public class ManagePlayersLineItem
{
    public readonly ZenmevelTextbox NameTextbox;
    public readonly ZenmevelButton KickButton;

    public ManagePlayersLineItem( AbstractZenmevelWindow ParentWindow, int Index )
    {
        this.NameTextbox = ParentWindow.AddTextbox( 150, 27, string.Empty );
        this.KickButton = ParentWindow.AddButton( 150, 26, Language.Current.GetValue( "Kick" ), delegate( bool _ignored )
            {
                // The row keeps only its index, so the account is looked up again at click time. A
                // row past the current account count, or one for a player who is not connected,
                // does nothing.
                if ( Index < 0 || Index >= World.Instance.AllPlayerAccounts.Count )
                    return;
                PlayerAccount player = World.Instance.AllPlayerAccounts[ Index ];
                if ( !player.DoNotReferenceOnClient_IsConnected )
                    return;

                // The parent stays hidden while the confirm popup is up. After a confirmed kick it
                // stays hidden; after a cancel it is flagged to draw again.
                ParentWindow.ShouldBeDrawnNextGUIFrame = false;
                ConfirmPopup.Instance.Show( Language.Current.GetValue( "ConfirmKickHeader" ),
                                            string.Format( Language.Current.GetValue( "ConfirmKickContent" ), player.Username ),
                                            delegate( bool _ignored2 )
                                            {
                                                player.KickPlayer( false );
                                                ParentWindow.ShouldBeDrawnNextGUIFrame = false;
                                            },
                                            delegate( bool _ignored2 )
                                            {
                                                ParentWindow.ShouldBeDrawnNextGUIFrame = true;
                                                return;
                                            } );
            } );
        this.KickButton.childBounds.y += 1;
    }
}
