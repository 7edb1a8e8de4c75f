/*
 * Builds and runs the level-properties editor window, a single shared instance whose controls edit
 * the board currently loaded in the game. SubclassInit creates every control once and stores it in
 * the fields, using the value tables below as slider items. SubclassPreShow then copies the
 * current board's values into those controls each time the window is shown, so it depends on
 * SubclassInit having already run. ProcessClick_Save checks the file name and display name first,
 * writes every control's value back onto the board only if both checks pass, replaces the board
 * file on disk and restarts play.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;


/// <summary>
/// Displays a set of textboxes to set miscellaneous properties for the level
/// </summary>
public class LevelProperties : AbstractZenmevelWindow
{
	private LevelProperties() { }//just to make sure nothing else calls this
	/// <summary>
	/// The one shared window; the private constructor keeps any other instance from being made.
	/// </summary>
	public static LevelProperties Instance = new LevelProperties();

	/// <summary>
	/// Left null here so SubclassInit fills it only once from the editor's game-style list; later
	/// calls see it non-null and skip the rebuild.
	/// </summary>
	private GameStyle[] validGameStyles = null;
	private int[] validBoardWidths;
	private int[] validBoardHeights;
	/// <summary>
	/// Slider items for action difficulty, 0 through 10; each is shown through
	/// Configuration.GetActionDifficultyString.
	/// </summary>
	private int[] validActionDifficulties = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
	/// <summary>
	/// Slider items for the move limit; the last entry, -1, is shown as the unlimited text by the
	/// slider's display delegate.
	/// </summary>
	private int[] validMoveLimits = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, -1 };

	ZenmevelTextbox displayNameTextbox = null;
	ZenmevelTextbox fileNameTextbox = null;
	ZenmevelTextbox authorNameTextbox = null;

	ZenmevelHorizontalSlider<int> widthSlider = null;
	ZenmevelHorizontalSlider<int> heightSlider = null;

	ZenmevelSingleSelectDropdown<GameTheme> themeSelect = null;
	ZenmevelMutiSelectToggleSet<GameStyle> gameStyleSelect = null;

	ZenmevelTextbox timeLimitTextbox = null;

	ZenmevelHorizontalSlider<int> actionDifficultySlider = null;
	ZenmevelHorizontalSlider<int> numberOfDistinctColorsSlider = null;
	ZenmevelHorizontalSlider<int> moveLimitSlider = null;

	ZenmevelToggle hasTutorialFriendlyLossToggle = null;
	ZenmevelToggle skipObjectivesFromGameStylesToggle = null;

	ZenmevelToggle canBePlayedInDemoToggle = null;
	ZenmevelTextbox rankedScoreboardTextbox = null;

	/// <summary>
	/// Item list reused for the theme dropdown on every showing; it is cleared and refilled in
	/// SubclassPreShow, with a leading null entry that stands for a random theme.
	/// </summary>
	private List<GameTheme> tempThemes = new List<GameTheme>();

	protected override void SubclassInit()
	{
		CountsAsMainMenuWindow = false;
		ToolbarText = Language.Current.GetValue( "EditBoardH" )/*Edit Board, from ~/Display.txt*/;

		int i;
		// Copies only the Type of each entry in GameStyleData.EditorList, keeping the same order,
		// so the toggle set shows the styles in list order.
		if ( validGameStyles == null )
		{
			validGameStyles = new GameStyle[GameStyleData.EditorList.Count];
			for ( i = 0; i < GameStyleData.EditorList.Count; i++ )
				validGameStyles[i] = GameStyleData.EditorList[i].Type;
		}

		if ( validBoardWidths == null )
		{
			// Eight widths built as 5 + i: i = 0 gives 5 and i = 7 gives 12.
			validBoardWidths = new int[8];
			for ( i = 0; i < validBoardWidths.Length; i++ )
				validBoardWidths[i] = 5 + i;//min 5 max 12
		}
		if ( validBoardHeights == null )
		{
			// Six heights built as 7 + i, so they run from 7 to 12.
			validBoardHeights = new int[6];
			for ( i = 0; i < validBoardHeights.Length; i++ )
				validBoardHeights[i] = 7 + i;//min 7 max 12
		}

		// Built fresh on every init and used only by the colour-count slider, so it is not kept in
		// a field; j runs 1 to 6 while i indexes 0 to 5.
		int[] validNumberOfDistinctColors = new int[6];
		i = 0;
		for ( int j = 1; j <= 6; j++, i++ )
			validNumberOfDistinctColors[i] = j;//min 1 max 6


		AddLabel( 200, 20, Language.Current.GetValue( "EditDisplayName" )/*Display Name, from ~/Display.txt*/ );
		displayNameTextbox = AddTextbox( 300, 26, "" );

		AddLabel( 200, 20, Language.Current.GetValue( "EditFileName" )/*File Name, from ~/Display.txt*/ );
		fileNameTextbox = AddTextbox( 300, 26, "" );

		AddLabel( 200, 20, Language.Current.GetValue( "EditAuthorName" )/*Author Name, from ~/Display.txt*/ );
		authorNameTextbox = AddTextbox( 300, 26, "" );


		BeginRow();
		{
			BeginVerticalGroupWithinRow( );
			AddLabel( 100, 20, Language.Current.GetValue( "EditBoardWidth" )/*Board Width, from ~/Display.txt*/ );
			widthSlider = AddHorizontalSlider<int>( 100, 20, 20, validBoardWidths, null, null );
			widthSlider.SetMouseoverDelegate( delegate()
			{
				ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditBoardWidth_ToolTip" )/*Determines how wide the board should be, min 5 max 12*/ );
			} );
			EndVerticalGroupWithinRow( );

			BeginVerticalGroupWithinRow( );
			AddLabel( 100, 20, Language.Current.GetValue( "EditBoardHeight" )/*Board Height, from ~/Display.txt*/ );
			heightSlider = AddHorizontalSlider<int>( 100, 20, 20, validBoardHeights, null, null );
			heightSlider.SetMouseoverDelegate( delegate()
			{
				ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditBoardHeight_ToolTip" )/*Determines how tall the board should be, min 7 max 12*/ );
			} );
			EndVerticalGroupWithinRow( );
		}
		EndRow();

		AddLabel( 200, 20, Language.Current.GetValue( "EditBoardTheme" )/*Board Theme, from ~/Display.txt*/ );
		// The display delegate returns the random-theme text for the null entry and the theme's
		// icon texture once it is available; before that it returns the loading image.
		themeSelect = AddSingleSelect<GameTheme>( 184, 52, null, null, delegate( GameTheme Item )
		{
			if ( Item == null )
				return Language.Current.GetValue( "EditBoardThemeRandom" )/*[random]*/;
			else if ( Item.Icon != null && Item.Icon.Texture != null )
				return Item.Icon.Texture;

			return Language.LoadingImage;
		} );
		themeSelect.SetMouseoverDelegate( delegate()
		{
			ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditBoardTheme_ToolTip" )/*Determines the appearance of the current level*/);
		} );

		themeSelect.SetHeightPerItem( 52 );

		AddLabel( 184, 20, Language.Current.GetValue( "EditBoardTimeLimit" )/*Time Limit (Seconds), from ~/Display.txt*/ );
		// Starts at "-1"; integer validation plus the minimum and maximum delegates below hold the
		// entry between -1 and 999999.
		timeLimitTextbox = AddTextbox( 170, 26, "-1" );
		timeLimitTextbox.SetMouseoverDelegate( delegate() 
		{ 
			//units is seconds so do not translate to HandleSecondsOrMinutes()
			ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditBoardTimeLimit_ToolTip_Seconds" ) );
		} );
		timeLimitTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
		timeLimitTextbox.MinimumValueDelegate = delegate( ZenmevelTextbox a )
		{
			return -1;
		};
		timeLimitTextbox.MaximumValueDelegate = delegate( ZenmevelTextbox a )
		{
			//min -1 max 999999
			return 999999;
		};

		AddLabel( 184, 20, Language.Current.GetValue( "EditBoardActionDifficulty" )/*Action Difficulty, from ~/Display.txt*/ );
		actionDifficultySlider = AddHorizontalSlider<int>( 170, 20, 100, validActionDifficulties, null, delegate( int Item )
		{
			return Configuration.GetActionDifficultyString( Item );
		});
		actionDifficultySlider.SetMouseoverDelegate( delegate()
		{
			ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditBoardActionDifficulty_ToolTip" )/*Determines the speed of piece
																									  dropping and swap animations,
																									  Min 0 - Max 10*/);
		} );


		BeginRow();
		{
			BeginVerticalGroupWithinRow();

			AddLabel( 170, 20, Language.Current.GetValue( "EditBoardNumberOfDistinctColors" )/*Number Of Colors, from ~/Display.txt*/ );
			// Uses the local colour table built above, so the only selectable counts are 1 to 6.
			numberOfDistinctColorsSlider = AddHorizontalSlider<int>( 170, 20, 100, validNumberOfDistinctColors, null, null );
			numberOfDistinctColorsSlider.SetMouseoverDelegate( delegate()
			{
				ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditBoardNumberOfDistinctColors_ToolTip" )/*Determines the number of
																											distinct block colors within the
																											board, min 1 max 6*/);
			} );

			EndVerticalGroupWithinRow();


			BeginVerticalGroupWithinRow();

			AddLabel( 170, 20, Language.Current.GetValue( "EditBoardMoveLimit" )/*Move Limit, from ~/Display.txt*/ );
			// The display delegate turns the -1 entry into the localized unlimited label and
			// prints every other limit as its number.
			moveLimitSlider = AddHorizontalSlider<int>( 170, 20, 100, validMoveLimits, null, delegate( int Item )
			{
				if ( Item == -1 )
					return Language.Current.GetValue( "MoveLimitUnlimited" )/*Unlimited, from ~/Display.txt*/;
				else
					return Item.ToString();
			} );
			moveLimitSlider.SetMouseoverDelegate( delegate()
			{
				ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditBoardMoveLimit_ToolTip" )/*Determines how many moves the player 
																											is allowed to perfom,
																											-1 means unlimited
																											min 1 max 20*/);
			} );

			EndVerticalGroupWithinRow();
		}
		EndRow();



		BeginRow();
		{
			skipObjectivesFromGameStylesToggle = AddToggle( 300, 20, Language.Current.GetValue( "EditSkipObjectivesFromGameStyles" )/*Don't add game styles' default
																									 objectives, from ~/Display.txt*/, null );
			skipObjectivesFromGameStylesToggle.SetMouseoverDelegate( delegate()
			{
				ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditSkipObjectivesFromGameStyles_ToolTip" )/*If true, objectives
																														   from game styles are not 
																														   included in the level*/ );
			} );
		}
		EndRow();

		BeginRow();
		{
			hasTutorialFriendlyLossToggle = AddToggle( 300, 20, Language.Current.GetValue( "EditHasTutorialFriendlyLoss" )/*Tutorial friendly loss
																									  from ~/Display.txt */, null );
			hasTutorialFriendlyLossToggle.SetMouseoverDelegate( delegate()
			{
				ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditHasTutorialFriendlyLoss_ToolTip" ) );
			} );
		}
		EndRow();

		// These two controls are created only when AutoMuteSound is set at the moment the window
		// is built; otherwise both fields stay null, and SubclassPreShow and ProcessClick_Save
		// check for null before using them.
		if ( Game.Instance.GameSettings.AutoMuteSound )
		{
			// Label text here is literal rather than looked up in Language.
			canBePlayedInDemoToggle = AddToggle( 300, 20, "Can Be Played In Demo?", null );

			AddLabel( 300, 20, "Ranked Scoreboard Name" );
			rankedScoreboardTextbox = AddTextbox( 300, 26, "" );
		}

		AddLabel( 100, 50, "" );//blank label for spacing
		BeginRow();
		{
			AddButton( 70, 26, Language.Current.GetValue( "Back" )/*Back, from ~/Display.txt*/, delegate
			{
				ZenmevelGUIManager.Instance.HideAllWindows();
			} );
			AddButton( 70, 26, Language.Current.GetValue( "Save" )/*Save, from ~/Display.txt*/, _ => this.ProcessClick_Save() );
		}
		EndRow();


		//make a new layout column for mulitselect
		EndLayoutColumnAndStartAnother();
		AddLabel( 184, 20, Language.Current.GetValue( "EditBoardGameStyle" )/*Board Game Style, from ~/Display.txt*/ );
		// The control height is 20 per valid style, so five styles give 100; each style's label
		// and tooltip come from the "GS_" + enum name keys and from those keys with "_ToolTip"
		// added.
		gameStyleSelect = AddZenmevelMultiSelectToggleSet<GameStyle>( 100, 20 * this.validGameStyles.Length, 20, validGameStyles, null, delegate( GameStyle Item )
		{
			return ZenmevelGUIManager.Instance.GetNextFreeGUIContent( Language.Current.GetValue( "GS_" + Item.ToString() ) );
		}, delegate( GameStyle item )
		{
			ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "GS_" + item.ToString() + "_ToolTip" ), false, false );
		}
		);
		gameStyleSelect.SetMouseoverDelegate( delegate()
		{
			ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue("EditBoardGameStyle_ToolTip")/*Determines the game rules for clearing blocks
																			 and the objective tracker*/);
		} );


		// Runs after every control is added.
		SetFromControls();
		CenterWindow();
	}

	protected override void SubclassPreShow()
	{
		// With no board loaded, the controls keep whatever they showed last time.
		if ( Game.Instance.CurrentGameBoard == null )
			return;

		displayNameTextbox.SetText( Game.Instance.CurrentGameBoard.DisplayName );
		fileNameTextbox.SetText( Game.Instance.CurrentGameBoard.FileName );
		authorNameTextbox.SetText( Game.Instance.CurrentGameBoard.AuthorName );		
		widthSlider.SetSelectedItem( Game.Instance.CurrentGameBoard.Width );
		heightSlider.SetSelectedItem( Game.Instance.CurrentGameBoard.Height );

		tempThemes.Clear();
		// The null entry added first is what the display delegate renders as the random option.
		tempThemes.Add( null );
		tempThemes.AddRange( GameTheme.InGameThemeList );
		themeSelect.SetItems( tempThemes );

		// An empty ThemeFolder on the board maps to the null random entry. Otherwise the matching
		// theme is selected, and if no theme matches, this code does not change the selection.
		if ( Game.Instance.CurrentGameBoard.ThemeFolder == "" )
			themeSelect.SetSelectedItem( null );
		else
		{
			for ( int i = 0; i < GameTheme.ThemeList.Count; i++ )
				if ( GameTheme.ThemeList[i].ThemeFolder == Game.Instance.CurrentGameBoard.ThemeFolder )
					themeSelect.SetSelectedItem( GameTheme.ThemeList[i] );
		}

		// Cleared first so that styles from a previously shown board do not remain selected next
		// to the current board's styles.
		gameStyleSelect.ClearSelection();
		gameStyleSelect.AddSelectedItems( Game.Instance.CurrentGameBoard.GameStyles );

		timeLimitTextbox.SetText( Game.Instance.CurrentGameBoard.TimeLimit.ToString() );
		actionDifficultySlider.SetSelectedItem( Game.Instance.CurrentGameBoard.ActionDifficulty );
		numberOfDistinctColorsSlider.SetSelectedItem( Game.Instance.CurrentGameBoard.NumberOfDistinctColors );
		moveLimitSlider.SetSelectedItem( Game.Instance.CurrentGameBoard.MoveLimit );
		skipObjectivesFromGameStylesToggle.SetIsOn( Game.Instance.CurrentGameBoard.SkipObjectivesFromGameStyles );
		hasTutorialFriendlyLossToggle.SetIsOn( Game.Instance.CurrentGameBoard.HasTutorialFriendlyLoss );

		if ( canBePlayedInDemoToggle != null )
			canBePlayedInDemoToggle.SetIsOn( Game.Instance.CurrentGameBoard.CanBePlayedInDemo );

		if ( rankedScoreboardTextbox != null )
			rankedScoreboardTextbox.SetText( Game.Instance.CurrentGameBoard.RankedScoreboard );
	}

	private void ProcessClick_Save()
	{
		// Each check below returns with a popup before anything is assigned, so a rejected save
		// leaves the board and its file untouched.
		if ( Game.Instance.CurrentGameBoard == null )
			return;

		string DisplayName = displayNameTextbox.GetText();
		string FileName = fileNameTextbox.GetText();
		string AuthorName = authorNameTextbox.GetText();
		char[] invalidPathChars = Path.GetInvalidFileNameChars();
		foreach ( char c in invalidPathChars )
		{
			// Checks the file name against every character the platform forbids in file names; the
			// first one found is named in the popup, for example 'new?level' reports '?'.
			if ( FileName.Contains( c.ToString() ) )
			{
				GameDisplay.Instance.ShowInternalPopup( Language.Current.GetValue( "Err_GeneralH" )/*General Error, from ~/Display.txt*/, Language.Current.GetValue( "EditBoardErrInvalidChar" )/*File name invalid, from ~/Display.txt*/ + " '" + c + "'." );
				return;
			}
		}

		// Captured while BoardPath still holds the old name, so the delete near the end removes
		// the file under its previous name.
		string boardFilePath = Configuration.CurrentDirectory + Game.Instance.CurrentGameBoard.BoardPath;
		// For a BoardPath of "Levels/Set1/old.dat" this gives "Levels/Set1", which is then reused
		// to build the new path.
		string pathFolder = Path.GetDirectoryName( Game.Instance.CurrentGameBoard.BoardPath );

		// Compared case-insensitively, so changing only the letter case, as in "Old" to "old",
		// skips the overwrite check.
		if ( Game.Instance.CurrentGameBoard.FileName.ToLower() != FileName.ToLower() )
		{
			// With the folder above and a file name of "new", this checks CurrentDirectory +
			// "Levels/Set1/new.dat".
			string newBoardFilePath = Configuration.CurrentDirectory + pathFolder + "/" + FileName + ".dat";
			if ( File.Exists( newBoardFilePath ) )// make sure we're not overwriting anything
			{
				GameDisplay.Instance.ShowInternalPopup( Language.Current.GetValue( "Err_GeneralH" )/*General Error, from ~/Display.txt*/, Language.Current.GetValue( "CannotOverwriteExistingFile" ) );
				return;
			}
		}

		// Uniqueness is checked only when the display name actually changes, and only against the
		// level set found under the board's LevelFolderName; a board with no registered set skips
		// the check.
		if ( Game.Instance.CurrentGameBoard.DisplayName != DisplayName )
		{
			if ( GameLevelSet.LevelSetDictionary.ContainsKey( Game.Instance.CurrentGameBoard.LevelFolderName ) )
			{
				GameLevelSet currentSet = GameLevelSet.LevelSetDictionary[Game.Instance.CurrentGameBoard.LevelFolderName];
				if ( currentSet != null )
				{
					// ResetLevels is called before the lookup, so the name check runs against the
					// set's state after the reset.
					currentSet.ResetLevels();

					if ( currentSet.levelDisplayNamesAll.Contains( DisplayName ) )
					{
						GameDisplay.Instance.ShowInternalPopup( Language.Current.GetValue( "Err_GeneralH" )/*General Error, from ~/Display.txt*/, Language.Current.GetValue( "CannotRenameToDisplayNameAlreadyUsedInLevelSet" ) );
						return;
					}
				}
			}
		}



		// Reached only after both name checks have passed, and from here every field is
		// overwritten from the controls.
		Game.Instance.CurrentGameBoard.DisplayName = DisplayName;
		Game.Instance.CurrentGameBoard.AuthorName = AuthorName;

		Game.Instance.CurrentGameBoard.FileName = FileName;
		// The path is rebuilt from the folder kept earlier and the new file name, with a ".dat"
		// extension.
		Game.Instance.CurrentGameBoard.BoardPath = pathFolder + "/" + Game.Instance.CurrentGameBoard.FileName + ".dat";

		if ( Game.Instance.CurrentGameBoard.Width != widthSlider.GetSelectedItem() )
			Game.Instance.CurrentGameBoard.Width = widthSlider.GetSelectedItem();
		if ( Game.Instance.CurrentGameBoard.Height != heightSlider.GetSelectedItem() )
			Game.Instance.CurrentGameBoard.Height = heightSlider.GetSelectedItem();

		// A null selection is the random entry and is stored as an empty ThemeFolder, the same
		// value that SubclassPreShow maps back to null.
		if ( themeSelect.GetSelectedItem() == null )
			Game.Instance.CurrentGameBoard.ThemeFolder = "";
		else
		{
			if ( Game.Instance.CurrentGameBoard.ThemeFolder != themeSelect.GetSelectedItem().ThemeFolder )
				Game.Instance.CurrentGameBoard.ThemeFolder = themeSelect.GetSelectedItem().ThemeFolder;
		}

		// The board's style list is replaced with the toggle set's current selection rather than
		// merged with it.
		Game.Instance.CurrentGameBoard.GameStyles.Clear();
		Game.Instance.CurrentGameBoard.GameStyles.AddRange( gameStyleSelect.GetSelectedItems() );

		// Parses the text of a textbox whose validation type was set to integer in SubclassInit.
		Game.Instance.CurrentGameBoard.TimeLimit = Convert.ToInt32( timeLimitTextbox.GetText() );

		Game.Instance.CurrentGameBoard.ActionDifficulty = actionDifficultySlider.GetSelectedItem();
		Game.Instance.CurrentGameBoard.NumberOfDistinctColors = numberOfDistinctColorsSlider.GetSelectedItem();
		Game.Instance.CurrentGameBoard.MoveLimit = moveLimitSlider.GetSelectedItem();
		Game.Instance.CurrentGameBoard.SkipObjectivesFromGameStyles = skipObjectivesFromGameStylesToggle.GetIsOn();
		Game.Instance.CurrentGameBoard.HasTutorialFriendlyLoss = hasTutorialFriendlyLossToggle.GetIsOn();

		// When the optional controls were never created, the board is reset to false and to an
		// empty scoreboard name instead of keeping its old values.
		if ( canBePlayedInDemoToggle == null )
			Game.Instance.CurrentGameBoard.CanBePlayedInDemo = false;
		else
			Game.Instance.CurrentGameBoard.CanBePlayedInDemo = canBePlayedInDemoToggle.GetIsOn();

		if ( rankedScoreboardTextbox == null )
			Game.Instance.CurrentGameBoard.RankedScoreboard = "";
		else
			Game.Instance.CurrentGameBoard.RankedScoreboard = rankedScoreboardTextbox.GetText();

		// The old file is deleted first and Save then writes the board under its new BoardPath;
		// when the name has not changed, both paths are the same file.
		if ( File.Exists( boardFilePath ) )
			File.Delete( boardFilePath );

		Game.Instance.CurrentGameBoard.Save( false );
		// Play restarts in the current game mode after the save.
		Game.Instance.PlayAgain( Game.Instance.GameMode );
		ZenmevelGUIManager.Instance.HideAllWindows();
	}
}
