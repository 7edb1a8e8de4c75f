/*
 * Host-side window for renaming and kicking players. SubclassInit builds one ManagePlayersLineItem
 * per LastMaxConnectedPlayers slot, so the row count is fixed when the window initializes.
 * SubclassPreShow fills each row from World.Instance.AllPlayerAccounts by index and hides rows
 * that have no account. Save checks every row first and refuses on duplicate names or an edited
 * connected player. Only then does it queue a RenamePlayer ability for each changed, disconnected
 * account. PerformPreGUILogic keeps the window hidden on multiplayer clients.
 */
using System.Collections.Generic;
using Zenmevel.HotM.Core;
using Zenmevel.Universal;

public class ManagePlayersMenu : AbstractZenmevelWindow
{
    private ManagePlayersMenu()
    {
        this.AllowsDragging = false;
        this.SuppressesGameHUD = true;
    }
    public static ManagePlayersMenu Instance = new ManagePlayersMenu();

    protected override void SubclassReinitializeForNewGame()
    {
    }

    readonly List<ManagePlayersLineItem> lineItems = new List<ManagePlayersLineItem>();
    protected override void SubclassInit()
    {
        this.AddLabel( 300, 20, Language.Current.GetValue( "ManagePlayers" ) );
        this.AddLabel( 300, 90, Language.Current.GetValue( "ManagePlayersInstructions" ) );
        // The row count comes from the setting at init time. Accounts at an index past the last
        // row get no row in the window.
        for ( int i = 0; i < Game.Instance.GameSettings.LastMaxConnectedPlayers; i++ )
        {
            this.BeginRow();
            this.lineItems.Add( new ManagePlayersLineItem( this, i ) );
            this.EndRow();
        }
        this.BeginRow();
        // An empty 76-wide label pads the Cancel and Save buttons in from the left edge of the
        // row.
        this.AddLabel( 76, 20, string.Empty );
        this.AddButton( 100, 40, Language.Current.GetValue( "Cancel" ), delegate( bool _ignored )
            {
                this.ShouldBeDrawnNextGUIFrame = false;
            } );
        this.AddButton( 100, 40, Language.Current.GetValue( "Save" ), delegate( bool _ignored )
            {
                bool hasDupeNames = false;
                bool hasTriedToRenameConnectedPlayer = false;
                string triedToRenamePlayerName = string.Empty;
                string triedToRenamePlayerTargetString = string.Empty;
                
                // Only the keys matter here, so observedNames works as a set of names already
                // seen.
                Dictionary<string, bool> observedNames = new Dictionary<string, bool>();
                Dictionary<UnityEngine.Color, bool> observedColors = new Dictionary<UnityEngine.Color, bool>();
                // Walks only indices that have both a row and an account.
                for ( int i = 0; i < this.lineItems.Count && i < World.Instance.AllPlayerAccounts.Count; i++ )
                {
                    PlayerAccount account = World.Instance.AllPlayerAccounts[ i ];
                    ManagePlayersLineItem lineItem = this.lineItems[ i ];
                    string name = lineItem.NameTextbox.GetText();
                    // Names are compared exactly: two rows of "Ann" count as duplicates, while
                    // "Ann" and "ann" do not.
                    if ( observedNames.ContainsKey( name ) )
                        hasDupeNames = true;
                    observedNames[ lineItem.NameTextbox.GetText() ] = true;

                    // Only the first connected player whose textbox no longer matches their name
                    // is reported. That textbox is reset to the current name, so it will not trip
                    // the check on the next Save.
                    if ( !hasTriedToRenameConnectedPlayer &&
                            account.Username != name &&
                            account.DoNotReferenceOnClient_IsConnected )
                    {
                        hasTriedToRenameConnectedPlayer = true;
                        triedToRenamePlayerName = account.Username;
                        triedToRenamePlayerTargetString = name;

                        lineItem.NameTextbox.SetText( account.Username ); //reset it, for cleanness
                    }
                }

                // Both checks run before any rename is queued, so a refused Save changes nothing.
                if ( hasDupeNames )
                {
                    Game.Instance.ShowModelessPopup( Language.Current.GetValue( "ManagePlayers_DupeNamesHeader" ),
                                                     Language.Current.GetValue( "ManagePlayers_DupeNamesText" ) );
                    return;
                }
                if ( hasTriedToRenameConnectedPlayer )
                {
                    Game.Instance.ShowModelessPopup( Language.Current.GetValue( "ManagePlayers_TriedToRenameConnectedPlayerHeader" ),
                                                     string.Format( Language.Current.GetValue( "ManagePlayers_TriedToRenameConnectedPlayerText" ),
                                                                    triedToRenamePlayerName,
                                                                    triedToRenamePlayerTargetString ) );
                    return;
                }
                for ( int i = 0; i < this.lineItems.Count && i < World.Instance.AllPlayerAccounts.Count; i++ )
                {
                    PlayerAccount account = World.Instance.AllPlayerAccounts[ i ];
                    ManagePlayersLineItem lineItem = this.lineItems[ i ];

                    // Connected players are never renamed. Their rows were already checked above,
                    // and SubclassPreShow disables their textboxes.
                    if ( account.DoNotReferenceOnClient_IsConnected )
                        continue;

                    string newName = lineItem.NameTextbox.GetText();

                    if ( newName == account.Username )
                        continue;
                    // Each rename is queued as an ability targeted by the account's
                    // PlayerPrimaryKeyID rather than by row index. Unchanged names queue nothing.
                    QueuedAbilityUse rename = QueuedAbilityUse.Create( AbilityType.RenamePlayer );
                    rename.TargetPlayerAccountID = account.PlayerPrimaryKeyID;
                    rename.StringValueToActOn = newName;
                    Game.Instance.QueueAbilityUse( rename );
                }

                this.ShouldBeDrawnNextGUIFrame = false;
            } );
        this.EndRow();
        this.SetFromControls();
    }

    public override void PerformPreGUILogic()
    {
        // A multiplayer client can never see this window. It is forced hidden every frame.
        if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            return;
        }
    }

    protected override void SubclassPreShow()
    {
        PlayerAccount account;
        ManagePlayersLineItem lineItem;
        bool hasLine;
        for ( int i = 0; i < this.lineItems.Count; i++ )
        {
            lineItem = this.lineItems[ i ];
            hasLine = i < World.Instance.AllPlayerAccounts.Count;
            // The chained assignments give visible and enabled the same value. Rows without an
            // account are hidden and disabled.
            lineItem.NameTextbox.IsVisible = lineItem.NameTextbox.IsEnabled = hasLine;
            lineItem.KickButton.IsVisible = lineItem.KickButton.IsEnabled = hasLine;
            if ( hasLine )
            {
                account = World.Instance.AllPlayerAccounts[ i ];
                lineItem.NameTextbox.SetText( account.Username );
                // A connected player's name is shown but cannot be edited.
                lineItem.NameTextbox.IsEnabled = !account.DoNotReferenceOnClient_IsConnected;
                // Kick appears only for connected players other than the local player.
                lineItem.KickButton.IsEnabled = lineItem.KickButton.IsVisible = account.DoNotReferenceOnClient_IsConnected && account.PlayerPrimaryKeyID != Game.Instance.LocalPlayerAccount.PlayerPrimaryKeyID;
            }
        }
    }

    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        return base.SubclassPreRender();
    }
}
