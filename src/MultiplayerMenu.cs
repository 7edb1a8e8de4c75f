/*
 * Provides the singleton multiplayer menu window. It shows the network player name and offers
 * buttons for hosting or stopping a hosted game, finding LAN games, internet play, direct
 * connection and network settings. SubclassInit builds the controls once. SubclassPreShow
 * refreshes the host state and the name label each time the window opens. The host button's click
 * handler reads IsCurrentlyHost, so it relies on that refresh having happened. StartHost is
 * public, so hosting can also be started from outside the menu.
 */
using UnityEngine;

public class MultiplayerMenu : AbstractZenmevelWindow
{
    public static MultiplayerMenu Instance = new MultiplayerMenu();
    
    public ZenmevelLabel lblNetworkPlayerName;
    public ZenmevelButton btnChangeName;
    public ZenmevelButton btnHost;

    /// <summary>
    /// Cached from NetworkServerWrapper when the window is shown; it decides whether the host
    /// button stops or starts hosting.
    /// </summary>
    public bool IsCurrentlyHost = false;

    private MultiplayerMenu()
    {
        this.AllowsTitleScreenWindowOpeningButtons = true;
    }

    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue( "MainMenuMultiplayer" );

        this.BeginRow();
        this.lblNetworkPlayerName = this.AddLabel( 400, 26, Language.Current.GetValue( "MultiplayerMenuPlayerName" ) );
        // ForceOnlyOnePlayer limits the preferences menu to a single player before it is shown,
        // and that menu returns here when closed.
        this.btnChangeName = this.AddButton( 150, 26, Language.Current.GetValue( "MultiplayerMenuChangeName" ), new ZenmevelButtonClickDelegate( _ =>
        {
            PlayerPreferencesMenu.Instance.ForceOnlyOnePlayer = true;
            PlayerPreferencesMenu.Instance.ShowAndReturnToCurrentWindowWhenDone();
        } ) );
        this.EndRow();

        this.AddLabel( 100, 15, "" );        // spacing

        this.btnHost = this.AddButton( 550, 26, Language.Current.GetValue( "MultiplayerMenuHost" ), new ZenmevelButtonClickDelegate( _ =>
        {
            MainMenu.Instance.IsVisible = true;
            // The same button toggles: it disconnects while hosting and starts hosting otherwise.
            if ( this.IsCurrentlyHost )
                NetworkHandling.Instance.DisconnectNetworking( NetworkDisonnectionPopupType.WeDisonnectedIntentionally );
            else
                this.StartHost( true );
        } ) );

        this.AddLabel( 100, 15, "" );        // spacing

        this.AddButton( 550, 26, Language.Current.GetValue( "MultiplayerMenuFindLAN" ), new ZenmevelButtonClickDelegate( _ =>
        {
            FindLANGames.Instance.IsVisible = true;
        } ) );

        this.AddLabel( 100, 5, "" );        // spacing

        this.AddButton( 550, 26, Language.Current.GetValue( "MultiplayerMenuFindInternet" ), new ZenmevelButtonClickDelegate( _ =>
        {
            // In effective trial mode internet play is refused with a popup and no windows change.
            if ( Game.Instance.IsTrialModeEffective )
            {
                GameDisplay.Instance.ShowInternalPopup( Language.Current.GetValue( "TrialNotAvailabledH" ), Language.Current.GetValue( "TrialNotAvailableB" ) );
                return;
            }
            ZenmevelGUIManager.Instance.HideAllWindows();
            ZenmevelGUIManager.Instance.ShowWindow( InternetGamePreferencesMenu.Instance );
        } ) );

        this.AddLabel( 100, 5, "" );        // spacing

        this.AddButton( 550, 26, Language.Current.GetValue( "MultiplayerMenuDirectConnect" ), new ZenmevelButtonClickDelegate( _ =>
        {
            GotoServerManually.Instance.IsVisible = true;
        } ) );

        this.AddLabel( 100, 15, "" );        // spacing

        this.AddButton( 550, 26, Language.Current.GetValue( "MultiplayerMenuNetworkSettings" ), new ZenmevelButtonClickDelegate( _ =>
        {
            // Network settings cannot be opened while network play is active.
            if ( NetworkHandling.Instance.IsNetworkPlay )
                GameDisplay.Instance.ShowInternalPopup( Language.Current.GetValue( "Err_GeneralH" ), Language.Current.GetValue( "YouCannotEditNetworkSettings" ) );
            else
            {
                NetworkSettingsMenu.Instance.IsVisible = true;
            }
        } ) );

        this.AddLabel( 100, 15, "" );        // spacing

        this.AddButton( 100, 26, Language.Current.GetValue( "Back" ), new ZenmevelButtonClickDelegate( _ =>
        {
            ZenmevelGUIManager.Instance.HideAllWindows();
            ZenmevelGUIManager.Instance.ShowWindow( MainMenu.Instance );
        } ) );

        this.SetFromControls();
        this.CenterWindow();
    }

    protected override void SubclassPreShow()
    {
        this.IsCurrentlyHost = NetworkServerWrapper.Instance.IsServerRunning;
        if ( this.IsCurrentlyHost )
            this.btnHost.SetText( Language.Current.GetValue( "MultiplayerMenuStopHost" ) );
        else
            this.btnHost.SetText( Language.Current.GetValue( "MultiplayerMenuHost" ) );

        // An empty name is replaced by a generated one built from "Player" and a block color name;
        // Next(1, 7) excludes 7, so the color suffix is 1 through 6.
        if ( Game.Instance.GameSettings.NetworkPlayerName == "" )
            Game.Instance.GameSettings.NetworkPlayerName = Language.Current.GetValue( "Player" ) + " " + Language.Current.GetValue( "BlockColor_" + Configuration.PermanentRandom.Next( 1, 7 ) );

        this.lblNetworkPlayerName.SetText( Language.Current.GetValue( "MultiplayerMenuPlayerName" ) + Game.Instance.GameSettings.NetworkPlayerName, FontType.LightNormal );
    }

    public void StartHost( bool ShowPopup )
    {
        // The server is started before NetworkHandling is told that hosting began.
        NetworkServerWrapper.Instance.StartServer();
        NetworkHandling.Instance.OnHostingStarted();

        if ( ShowPopup )
            GameDisplay.Instance.ShowInternalPopup( Language.Current.GetValue( "MessageHeader" ), Language.Current.GetValue( "NetworkHostStarted" ) );
    }
}
