/*
 * Lists the puzzles of one level set by display name and starts the one the user picks. Show
 * stores the level set and, in trial mode, blocks any set other than tutorials, the demo puzzles
 * and the sampler. The pre-show step then sets the title, loads the set's levels if its
 * name-to-file map is empty, and puts the display names into the button set. Clicking a name maps
 * it to a file, loads that level for play and remembers the set so the menu can reopen on it
 * later. Hovering a name shows a preview of its board beside the window.
 */
using UnityEngine;

public class PuzzleMenu : AbstractZenmevelWindow {
	public static PuzzleMenu Instance = new PuzzleMenu();

	private GameLevelSet levelSet = null;
	private ZenmevelButtonSet<string> puzzleFilenames = null;
	/// <summary>
	/// Set only when a puzzle is actually started from this menu;
	/// ShowUsingLevelSetLastUsedToActuallyStartGame reopens the menu on it.
	/// </summary>
	public GameLevelSet LevelSetLastUsedToActuallyStartGame = null;

	private PuzzleMenu()
	{
		this.AllowsSettingsButton = true;
	}
	
	const int minimumButtonWidth = 10;
	const int maximumButtonWidth = 280;
	
	protected override void SubclassInit() {
		this.ToolbarText = Language.Current.GetValue( "SinglePlayer_Puzzles" );
		this.AddButton( 100, 26, Language.Current.GetValue( "Back" ), delegate {
			ZenmevelGUIManager.Instance.HideAllWindows();
			// During the guided tour, backing out of the sampler or the demo puzzles returns to
			// the tour window. Otherwise tutorial sets go back to the tutorials menu and other
			// sets go to folder selection.
			if ( Game.Instance.GameSettings.GuidedTourStage > 0 && ( this.levelSet == GameLevelSet.Sampler || this.levelSet == GameLevelSet.DemoPuzzles ) )
			{
				if ( Game.Instance.GameSettings.GuidedTourStage > 0 ) ZenmevelGUIManager.Instance.ShowWindow( GuidedTourWindow.Instance );
				else ZenmevelGUIManager.Instance.ShowWindow( MainMenu.Instance );
			}
			else
			{
				if ( this.levelSet.IsTutorial ) ZenmevelGUIManager.Instance.ShowWindow( TutorialsMenu.Instance );
				else ZenmevelGUIManager.Instance.ShowWindow( PuzzleFolderSelection.Instance );
			}
		} );
		this.AddLabel( 100, 20, "" );
		this.puzzleFilenames = this.AddButtonSet<string>( 400, 520, 26, null, delegate ( string item, bool IsDoubleClick, bool IsRightClick ) {
			if ( item == null ) return;
			// Names missing from the map are ignored rather than looked up.
			if ( !this.levelSet.levelDisplayNamesToFilenameMapping.ContainsKey( item ) ) return;
			// For example, folder F and file name N load "Logic/LevelFolders/F/N.dat" in normal
			// mode.
			Game.Instance.LoadLevelForPlay( "Logic/LevelFolders/" + this.levelSet.LevelSetFolder + "/" + this.levelSet.levelDisplayNamesToFilenameMapping[item] + ".dat", false, GameMode.Normal, AdventureClear.Clear );
			this.LevelSetLastUsedToActuallyStartGame = this.levelSet;
		}, delegate ( string item ) {
			return ZenmevelGUIManager.Instance.GetNextFreeGUIContent( item );
		} );
		// Completed levels are drawn with the skin's first custom style; other levels return null
		// and keep the default style.
		this.puzzleFilenames.SetGetGUIStyleForItemDelegate( delegate ( string item ) {
			if ( item == null ) return null;
			else if ( !this.levelSet.levelDisplayNamesToFilenameMapping.ContainsKey( item ) ) return null;
			else if ( Game.Instance.GameSettings.HasCompletedLevel( this.levelSet.LevelSetFolder, this.levelSet.levelDisplayNamesToFilenameMapping[item] ) )
			{
				return MainCameraLogic.Instance.CurrentSkin.customStyles[0];
			}
			else
			{
				return null;
			}
		} );
		this.puzzleFilenames.SetItemMouseoverDelegate( delegate ( string Item ) {
			if ( Item == null ) return;
			// Skipped while a popup blocks input, so the preview does not appear over the popup.
			if ( ZenmevelGUIManager.Instance.GetIsPopupBlockingOtherInput() ) return;
			if ( this.levelSet == null ) return;
			if ( !this.levelSet.levelDisplayNamesToFilenameMapping.ContainsKey( Item ) ) return;
			string filename = this.levelSet.levelDisplayNamesToFilenameMapping[ Item ];
			if ( filename == null || filename == "" ) return;
			// The filename is stored even when the preview below is not rebuilt.
			InputHandling.Instance.LevelFileNameForLevelPreviewTooltip = filename;
			// A board is loaded only while no preview is showing, so hovering another name while
			// the preview is visible only updates the stored filename.
			if ( !AdventureMapNodeTooltipDisplay.Instance.IsVisible )
			{
				string path = levelSet.GetLevelFilePathRelativeToApplicationDataFolder( filename );
				if ( path == null || path == "" ) return;
				GameBoard board = GameBoard.Load( 0, path, false, false );
				if ( board == null ) return;
				// Places the preview 30 pixels to the right of the window's right edge, level with
				// the window's top.
				AdventureMapNodeTooltipDisplay.Instance.Show( null, board, (int) this.Bounds.xMax + 30, (int) this.Bounds.y );
			}
		} );

		this.SetFromControls();
		this.CenterWindow();
	}
	
	public void Show( GameLevelSet LevelSet ) {
		this.levelSet = LevelSet;
		// In trial mode, a null set or any set other than tutorials, the demo puzzles and the
		// sampler shows a popup instead of the menu.
		if ( Game.Instance.IsTrialModeEffective && ( LevelSet == null || ( !LevelSet.IsTutorial && LevelSet != GameLevelSet.DemoPuzzles && LevelSet != GameLevelSet.Sampler ) ) )
		{
			GameDisplay.Instance.ShowInternalPopup( Language.Current.GetValue( "TrialNotAvailabledH" ), Language.Current.GetValue( "TrialNotAvailableB" ) );
			return;
		}
		// Outside trial mode, a null set leaves the menu hidden.
		if ( LevelSet == null ) return;
		this.IsVisible = true;
	}

	public void ShowUsingLevelSetLastUsedToActuallyStartGame()
	{
		// Falls back to folder selection when no puzzle has been started from this menu yet.
		if ( this.LevelSetLastUsedToActuallyStartGame == null )
		{
			ZenmevelGUIManager.Instance.ShowWindow( PuzzleFolderSelection.Instance );
		}
		else
		{
			this.Show( LevelSetLastUsedToActuallyStartGame );
		}
	}
	
	protected override void SubclassPreShow() {
		// Dereferences levelSet, so Show must have stored a non-null set first; Show only makes
		// the window visible in that case.
		if ( this.levelSet.IsTutorial ) this.ToolbarText = Language.Current.GetValue( "TutorialsMenuH" );
		else this.ToolbarText = Language.Current.GetValue( "SinglePlayer_Puzzles" );
		// An empty map is treated as levels not yet loaded; ResetLevels fills it before the names
		// are listed.
		if ( this.levelSet.levelDisplayNamesToFilenameMapping.Count == 0 )
		{
			this.levelSet.ResetLevels();
		}
		this.puzzleFilenames.SetItems( this.levelSet.levelDisplayNamesForDisplay );
	}
}
