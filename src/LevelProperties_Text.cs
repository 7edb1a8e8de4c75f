using System.Linq;


/// <summary>
/// Displays a set of textboxes to set miscellaneous properties for the level
/// </summary>
public class LevelProperties_Text : AbstractZenmevelWindow
{
	private LevelProperties_Text( ) { }//just to make sure nothing else calls this

	ZenmevelMultilineTextbox duringPlayTextMTextbox = null;
	ZenmevelMultilineTextbox afterWinTextMTextbox = null;
	ZenmevelMultilineTextbox afterLossTextMTextbox = null;

	/// <summary>
	/// Builds three text boxes side by side, each in its own vertical group so its label sits above
	/// it. They start empty and are filled from the current board on every show.
	/// </summary>
	protected override void SubclassInit( )
	{
		ToolbarText = Language.Current.GetValue( "EditBoardH" )/*Edit Board, from ~/Display.txt*/;

		CountsAsMainMenuWindow = false;

		BeginRow( );
		{
			BeginVerticalGroupWithinRow( );
			AddLabel( 200, 26, Language.Current.GetValue( "LevelProperties_DuringPlayText" )/*During Play Text, from ~/Display.txt*/ );
			duringPlayTextMTextbox = AddMultilineTextbox( 200, 200, "" );
			EndVerticalGroupWithinRow( );

			BeginVerticalGroupWithinRow( );
			AddLabel( 200, 26, Language.Current.GetValue( "LevelProperties_AfterWinText" )/*After Win Text, from ~/Display.txt*/ );
			afterWinTextMTextbox = AddMultilineTextbox( 200, 200, "" );
			EndVerticalGroupWithinRow( );

			BeginVerticalGroupWithinRow( );
			AddLabel( 200, 26, Language.Current.GetValue( "LevelProperties_AfterLossText" )/*After Loss Text, from ~/Display.txt*/ );
			afterLossTextMTextbox = AddMultilineTextbox( 200, 200, "" );
			EndVerticalGroupWithinRow( );
		}
		EndRow( );

		AddLabel( 100, 50, "" );//blank label for spacing

		BeginRow();
		{
			// Back hides the window without copying the boxes to the board. Unsaved edits are
			// dropped and the boxes are reloaded from the board on the next show.
			AddButton( 70, 26, Language.Current.GetValue( "Back" )/*Back, from ~/Display.txt*/, delegate
			{
				ZenmevelGUIManager.Instance.HideAllWindows( );
			} );
			AddButton( 70, 26, Language.Current.GetValue( "Save" )/*Save, from ~/Display.txt*/, _ => this.ProcessClick_Save() );
		}
		EndRow( );

		SetFromControls( );
		CenterWindow( );
	}

	/// <summary>
	/// Runs before every show. With no current board, the boxes keep whatever they last held.
	/// </summary>
	protected override void SubclassPreShow( )
	{
		if ( Game.Instance.CurrentGameBoard == null )
			return;

		duringPlayTextMTextbox.SetText( Game.Instance.CurrentGameBoard.DuringPlayText );
		afterWinTextMTextbox.SetText( Game.Instance.CurrentGameBoard.AfterWinText );
		afterLossTextMTextbox.SetText( Game.Instance.CurrentGameBoard.AfterLossText );
	}

	/// <summary>
	/// Copies the three texts onto the board, writes it, then restarts play in the same game mode
	/// so the running board uses the new texts.
	/// </summary>
	private void ProcessClick_Save()
	{
		if ( Game.Instance.CurrentGameBoard == null )
			return;

		Game.Instance.CurrentGameBoard.DuringPlayText = duringPlayTextMTextbox.GetText();
		Game.Instance.CurrentGameBoard.AfterWinText = afterWinTextMTextbox.GetText();
		Game.Instance.CurrentGameBoard.AfterLossText = afterLossTextMTextbox.GetText();

		Game.Instance.CurrentGameBoard.Save( false );
		Game.Instance.PlayAgain( Game.Instance.GameMode );
		ZenmevelGUIManager.Instance.HideAllWindows( );
	}

	public static LevelProperties_Text Instance = new LevelProperties_Text();
}
