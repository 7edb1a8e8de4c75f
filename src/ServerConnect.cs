using System.Linq;

public class ServerConnect : AbstractZenmevelWindow
{
	private ServerConnect() { }//just to make sure nothing else calls this

	/// <summary>
	/// Adds a centered label and a cancel button. SetFromControls has to come after the Add calls
	/// so the window is sized to fit both before it is centered.
	/// </summary>
	protected override void SubclassInit( )
	{
		//We want this window centered and not to have the first row indented like normal
		AddLabel( 300, 20, Language.Current.GetValue( "ConnectingToServer" )/*Connecting To Server: from ~/Display.txt*/ );
		AddButton( 300, 26, Language.Current.GetValue( "CancelConnect" )/*Cancel Connect from ~/Display.txt*/, _ => this.ProcessClick_CancelConnect() );

		SetFromControls( );
		CenterWindow( );
	}

	public void ProcessClick_Back( )
	{
		ZenmevelGUIManager.Instance.HideAllWindows( );
		ZenmevelGUIManager.Instance.ShowWindow( MainMenu.Instance );
	}

	/// <summary>
	/// Shuts down both the client and the server wrappers, so a join attempt started from either
	/// side stops before the multiplayer menu returns.
	/// </summary>
	public void ProcessClick_CancelConnect()
	{
		//end connection threads and the like
		NetworkClientWrapper.Instance.ShutDown( false, false );
		NetworkServerWrapper.Instance.ShutDown( false );

		//return us to the multiplayer window
		ZenmevelGUIManager.Instance.HideAllWindows( );
		ZenmevelGUIManager.Instance.ShowWindow( MultiplayerMenu.Instance );
	}

	public static ServerConnect Instance = new ServerConnect( );
}
