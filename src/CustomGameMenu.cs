/*
 * Lets the player set up and launch a custom game: board size, theme, time limit, action and AI
 * difficulty, colour count, special block and item frequencies, player relationship, game styles,
 * special block groups and usable items. SubclassInit builds every control once, in two layout
 * columns, and stores them in the fields. SubclassPreShow reloads each control from the
 * GameSettings "Last..." values every time the window is shown. Changing the player relationship
 * shows or hides the AI controls, and SetAIDependentItems swaps the three toggle sets between AI
 * and non-AI lists. ProcessClick_Start writes the controls back into GameSettings, saves them to
 * disk and starts the game.
 */
using System;
using System.Collections.Generic;

public class CustomGameMenu : AbstractZenmevelWindow
{
	/// <summary>
	/// Single shared window instance; the constructor is private, so no other instance can be
	/// created.
	/// </summary>
	public static CustomGameMenu Instance = new CustomGameMenu();

	#region Controls
	/// <summary>
	/// Time limits in minutes. The value -1 is the endless option: the slider shows it as
	/// "TimeEndless", and ProcessClick_Start passes it through as -1 seconds instead of multiplying
	/// it.
	/// </summary>
	int[] validTimeLimits = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, -1 };
	/// <summary>
	/// Shared by the action difficulty and AI difficulty sliders (0 to 10), and both format it
	/// through Configuration.GetActionDifficultyString.
	/// </summary>
	int[] validActionDifficulties = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
	/// <summary>
	/// Shared by the special block and embedded item frequency sliders. SubclassPreShow falls back
	/// to the first entry when a saved frequency is not in this list.
	/// </summary>
	int[] validFrequencies = new int[] { 1000, 666, 500, 400, 333, 250, 200, 166, 142, 125, 111, 100 };

	//Intentionally left uninit so I don't accidentally SetFromControls prematurely
	ZenmevelHorizontalSlider<int> widthSlider = null;
	ZenmevelHorizontalSlider<int> heightSlider = null;
	ZenmevelSingleSelectDropdown<GameTheme> themeSelect = null;
	ZenmevelSingleSelectDropdown<PlayerRelationship> playerRelationshipSelect = null;
	ZenmevelHorizontalSlider<int> timeLimitSlider = null;
	ZenmevelHorizontalSlider<int> actionDifficultySlider = null;
	/// <summary>
	/// The IsVisible state of this label is the flag SetAIDependentItems reads to choose between
	/// the AI and non-AI item lists.
	/// </summary>
	ZenmevelLabel aiDifficultyLabel = null;
	/// <summary>
	/// Shown or hidden by the player relationship selection handler, never by the user directly.
	/// </summary>
	ZenmevelHorizontalSlider<int> aiDifficultySlider = null;
	ZenmevelHorizontalSlider<int> numberOfDistinctColorsSlider = null;
	ZenmevelHorizontalSlider<int> specialBlockFrequencySlider = null;
	ZenmevelHorizontalSlider<int> embeddedItemFrequencySlider = null;
	ZenmevelButtonToggleSet<GameStyleData> gameStyleButtonToggleSet = null;
	ZenmevelButtonToggleSet<SpecialBlockGroupData> specialBlockTypeButtonToggleSet = null;
	ZenmevelButtonToggleSet<UsableItemType> useableItemButtonToggleSet = null;

	#endregion

	/// <summary>
	/// Only reachable through Instance; the window is flagged unavailable in trial mode.
	/// </summary>
	private CustomGameMenu()
	{
		this.IsUnavailableInTrialMode = true;
	}

	/// <summary>
	/// Builds the whole layout. The order of the Add calls sets the on-screen order, and every
	/// control field is assigned here, so SubclassPreShow depends on this having run first.
	/// </summary>
	protected override void SubclassInit()
	{
		this.ToolbarText = Language.Current.GetValue("StartCustomGameH");

		#region Prepare items

		GameStyle[] gameStyles = new GameStyle[GameStyleData.SelectableList.Count];
		for ( int i = 0; i < GameStyleData.SelectableList.Count; i++ )
			gameStyles[i] = GameStyleData.SelectableList[i].Type;

		// Board widths 5 to 12 (5 + 0 up to 5 + 7).
		int[] widthList = new int[8];
		for ( int i = 0; i < widthList.Length; i++ )
			widthList[i] = 5 + i;

		// Board heights 7 to 12.
		int[] heightList = new int[6];
		for ( int i = 0; i < heightList.Length; i++ )
			heightList[i] = 7 + i;

		// Colour counts 1 to 6; i indexes the array while j supplies the value, so index 0 holds
		// 1.
		int[] numDistinctColors = new int[6];
		for ( int i = 0, j = 1; j <= 6; i++, j++ )
			numDistinctColors[i] = j;

		#endregion

		// Two vertical groups inside one row put the width and height sliders side by side.
		this.BeginRow();

		this.BeginVerticalGroupWithinRow();
		this.AddLabel( 110, 20, Language.Current.GetValue( "EditBoardWidth" ) );
		this.widthSlider = this.AddHorizontalSlider<int>( Width: 100, Height: 20, Items: widthList, ValueDisplayWidth: 20 );
		this.widthSlider.SetMouseoverDelegate( delegate
		{
			ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditBoardWidth_ToolTip" ) );

		} );
		this.EndVerticalGroupWithinRow();


		this.BeginVerticalGroupWithinRow();
		this.AddLabel( 110, 20, Language.Current.GetValue( "EditBoardHeight" ) );
		this.heightSlider = this.AddHorizontalSlider<int>( Width: 100, Height: 20, Items: heightList, ValueDisplayWidth: 20 );
		this.heightSlider.SetMouseoverDelegate( delegate
		{
			ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditBoardHeight_ToolTip" ) );

		} );
		this.EndVerticalGroupWithinRow();

		this.EndRow();

		this.AddLabel( 184, 20, Language.Current.GetValue( "EditBoardTheme" ) );
		// Created with no items, because the theme list depends on adventure-mode progress and is
		// filled in SubclassPreShow. A null item is the random-theme entry and is drawn as text; a
		// real theme shows its icon texture, or the loading image until that texture exists.
		this.themeSelect = this.AddSingleSelect<GameTheme>( Width: 184, Height: 52, Items: null, SelectionChangedDelegate: null, ItemDelegate: delegate ( GameTheme Item )
		{
			if ( Item == null )
				return Language.Current.GetValue( "EditBoardThemeRandom" );
			else if ( Item.Icon != null && Item.Icon.Texture != null )
				return Item.Icon.Texture;
			else
				return Language.LoadingImage;

		} );
		this.themeSelect.SetMouseoverDelegate( delegate
		{
			ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditBoardTheme_ToolTip" ) );

		} );
		// The null random entry gets no per-item tooltip; real themes show their display name.
		this.themeSelect.SetItemMouseoverDelegate( delegate ( GameTheme Item )
		{
			if ( Item != null )
				ZenmevelGUIManager.Instance.AddToolTipLine( Configuration.GetThemeName( Item.ThemeFolder ), false, false );

		} );
		this.themeSelect.SetHeightPerItem( 52 );



		this.AddLabel( 184, 20, Language.Current.GetValue( "EditBoardTimeLimit" ) );
		// Labels read "1" plus the singular unit, any other count plus the plural unit, and -1 as
		// endless.
		this.timeLimitSlider = this.AddHorizontalSlider<int>( Width: 170, Height: 20, Items: this.validTimeLimits, ValueDisplayWidth: 100, ItemToStringDelegate: delegate ( int Item )
		{
			if ( Item == -1 )
				return Language.Current.GetValue( "TimeEndless" );
			else if ( Item == 1 )
				return Item.ToString() + " " + Language.Current.GetValue( "TimeMinute" );
			else
				return Item.ToString() + " " + Language.Current.GetValue( "TimeMinutes" );
		} );
		this.timeLimitSlider.SetMouseoverDelegate( delegate
		{
			ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditBoardTimeLimit_ToolTip_Minutes" ) );

		} );



		this.AddLabel( 184, 20, Language.Current.GetValue( "EditBoardActionDifficulty" ) );
		this.actionDifficultySlider = this.AddHorizontalSlider<int>( Width: 170, Height: 20, Items: this.validActionDifficulties, ValueDisplayWidth: 100, ItemToStringDelegate: delegate ( int Item )
		{
			return Configuration.GetActionDifficultyString( Item );
		} );
		this.actionDifficultySlider.SetMouseoverDelegate( delegate
		{
			ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditBoardActionDifficulty_ToolTip" ) );

		} );

		
		
		this.AddLabel( 184, 20, Language.Current.GetValue( "EditBoardNumberOfDistinctColors" ) );
		this.numberOfDistinctColorsSlider = this.AddHorizontalSlider<int>( Width: 170, Height: 20, Items: numDistinctColors, ValueDisplayWidth: 100 );
		this.numberOfDistinctColorsSlider.SetMouseoverDelegate( delegate
		{
			ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditBoardNumberOfDistinctColors_ToolTip" ) );

		} );



		this.AddLabel( 184, 20, Language.Current.GetValue( "SpecialBlockFrequency" ) );
		// This slider and the embedded item slider use the same value list and the same name
		// formatter.
		this.specialBlockFrequencySlider = this.AddHorizontalSlider<int>( Width: 220, Height: 20, Items: this.validFrequencies, ValueDisplayWidth: 150, ItemToStringDelegate: delegate ( int Item )
		{
			return Configuration.GetSpecialBlockFrequencyName( Item );
		} );
		this.specialBlockFrequencySlider.SetMouseoverDelegate( delegate
		{
			ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "SpecialBlockFrequency_ToolTip" ) );

		} );



		this.AddLabel( 184, 20, Language.Current.GetValue( "EmbeddedItemFrequency" ) );
		this.embeddedItemFrequencySlider = this.AddHorizontalSlider<int>( Width: 220, Height: 20, Items: this.validFrequencies, ValueDisplayWidth: 150, ItemToStringDelegate: delegate ( int Item )
		{
			return Configuration.GetSpecialBlockFrequencyName( Item );
		} );
		this.embeddedItemFrequencySlider.SetMouseoverDelegate( delegate
		{
			ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EmbeddedItemFrequency_ToolTip" ) );

		} );



		// Initial items come from the full relationship list; SubclassPreShow replaces them with
		// the one-player or two-player list.
		PlayerRelationship[] playerRelationships = new PlayerRelationship[PlayerRelationshipData.FullList.Count];
		for ( int i = 0; i < PlayerRelationshipData.FullList.Count; i++ )
			playerRelationships[i] = PlayerRelationshipData.FullList[i].Type;

		this.AddLabel( 184, 20, Language.Current.GetValue( "EditBoardPlayerRelationship" ) );
		// This handler dereferences aiDifficultySlider and aiDifficultyLabel, which are assigned
		// further below, so it must not run before they exist.
		this.playerRelationshipSelect = this.AddSingleSelect<PlayerRelationship>( Width: 180, Height: 26, Items: playerRelationships,
			SelectionChangedDelegate: delegate ( PlayerRelationship NewSelection )
			{
				// With more than one local player the AI slider is always hidden. Otherwise it is
				// shown only if the relationship's data has IsVs set, and an unknown relationship
				// hides it.
				if ( Game.Instance.NumberLocalPlayers > 1 )
					this.aiDifficultySlider.IsVisible = false;
				else
				{
					PlayerRelationshipData data;
					if (PlayerRelationshipData.Dictionary.TryGetValue(NewSelection, out data))
					{
						this.aiDifficultySlider.IsVisible = data.IsVs;
					}
					else
						this.aiDifficultySlider.IsVisible = false;
				}
				// The label still holds the old visibility, so a mismatch means the AI state
				// really changed. Only then are the toggle lists swapped, with memory, so current
				// selections survive the swap.
				if (this.aiDifficultyLabel.IsVisible != this.aiDifficultySlider.IsVisible)
				{
					this.aiDifficultyLabel.IsVisible = this.aiDifficultySlider.IsVisible;
					this.SetAIDependentItems( true );
				}

			}, ItemDelegate: delegate ( PlayerRelationship Item )
			{
				// Display text is looked up as "PR_" followed by the enum name.
				return Language.Current.GetValue( "PR_" + Item );

			} );
		this.playerRelationshipSelect.SetMouseoverDelegate( delegate
		{
			// Appends the tooltip of the selected relationship, if any, to the general tooltip.
			ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditBoardPlayerRelationship_ToolTip" ) + ( playerRelationshipSelect.HasSelectedItem() ? Language.Current.GetValue( "PR_" + playerRelationshipSelect.GetSelectedItem() + "_ToolTip" ) : "" ) );

		} );
		this.playerRelationshipSelect.SetItemMouseoverDelegate( delegate( PlayerRelationship item )
		{
			// The per-item tooltip is skipped while some other dropdown is expanded; it shows when
			// no dropdown or this one is expanded.
			if ( ZenmevelGUIManager.Instance.ExpandedDropdown != null && ZenmevelGUIManager.Instance.ExpandedDropdown != playerRelationshipSelect )
				return;

			ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "PR_" + item + "_ToolTip" ), true, false );

		} );



		this.aiDifficultyLabel = this.AddLabel( 184, 20, Language.Current.GetValue( "EditBoardAIDifficulty" ) );
		this.aiDifficultySlider = this.AddHorizontalSlider<int>( Width: 170, Height: 20, Items: this.validActionDifficulties, ValueDisplayWidth: 100, ItemToStringDelegate: delegate ( int Item )
		{
			return Configuration.GetActionDifficultyString( Item );
		} );
		this.aiDifficultySlider.SetMouseoverDelegate( delegate
		{
			ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditBoardAIDifficulty_ToolTip" ) );

		} );


		//Blank row for spacing
		this.AddLabel( 15, 20, "" );

		// Randomizes every slider, the theme and all three toggle sets; the player relationship is
		// left as it is.
		this.AddButton( 150, 26, Language.Current.GetValue( "CustomGameRandomize" ), delegate
		{
			this.widthSlider.SetSelectedItemToRandom();
			this.heightSlider.SetSelectedItemToRandom();

			this.themeSelect.SetSelectedItemToRandom();

			this.gameStyleButtonToggleSet.RandomizeSelection();

			this.timeLimitSlider.SetSelectedItemToRandom();
			this.actionDifficultySlider.SetSelectedItemToRandom();
			this.aiDifficultySlider.SetSelectedItemToRandom();

			this.numberOfDistinctColorsSlider.SetSelectedItemToRandom();
			this.specialBlockFrequencySlider.SetSelectedItemToRandom();
			this.specialBlockTypeButtonToggleSet.RandomizeSelection();
			this.embeddedItemFrequencySlider.SetSelectedItemToRandom();
			this.useableItemButtonToggleSet.RandomizeSelection();

		} );


		//Blank row for spacing
		this.AddLabel( 184, 20, "" );

		this.BeginRow();
		// Back returns to SinglePlayerMenu after hiding all windows.
		this.AddButton( 70, 26, Language.Current.GetValue( "Back" ), delegate
		{
			ZenmevelGUIManager.Instance.HideAllWindows();
			ZenmevelGUIManager.Instance.ShowWindow( SinglePlayerMenu.Instance );
		} );

		// The click argument is ignored; Play always runs ProcessClick_Start.
		this.AddButton( 70, 26, Language.Current.GetValue( "Play" ), new ZenmevelButtonClickDelegate( _ => ProcessClick_Start() ) );
		this.EndRow();

		#region Column 2

		// Everything after this goes into the right-hand column.
		this.EndLayoutColumnAndStartAnother();

		// Passed as the Width of each of the three toggle sets, so they line up at the same width.
		int rightColumnY = 426;

		this.AddLabel( 184, 20, Language.Current.GetValue( "EditBoardGameStyle" ) ).SetMouseoverDelegate( delegate
		{
			ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditBoardGameStyle_ToolTip" ) );

		} );
		// Items stay empty here; SetAIDependentItems fills them. Each button shows the style's
		// texture once it is loaded; until then the image is queued for loading and the style name
		// is shown as text.
		this.gameStyleButtonToggleSet = this.AddButtonToggleSet<GameStyleData>( Width: rightColumnY, Height: 68, SizePerItem: ZenmevelSize.Create( 34, 34 ), Items: null, ItemClickedDelegate: null, ItemToGUIContentDelegate:
			( GameStyleData Item ) =>
			{
				GameImage gi;

				gi = Item.Image;
				if ( gi != null )
				{
					if ( gi.Texture != null )
						return ZenmevelGUIManager.Instance.GetNextFreeGUIContent( gi.Texture );

					gi.QueueForLoading();
				}

				return ZenmevelGUIManager.Instance.GetNextFreeGUIContent( Item.Name );

			} );
		this.gameStyleButtonToggleSet.AlwaysShowScrollbar = false;
		this.gameStyleButtonToggleSet.SetItemMouseoverDelegate( delegate ( GameStyleData item )
		{
			ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "GS_" + item.Type + "_ToolTip" ) );

		} );



		this.BeginRow();
		this.AddLabel( 184, 20, Language.Current.GetValue( "SpecialBlocks" ) ).SetMouseoverDelegate( delegate
		{
			ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "SpecialBlocks_ToolTip" ) );

		} );
		// Toggles all special block groups: if every item is selected (for example 5 of 5) it
		// clears them, otherwise (for example 3 of 5) it selects all of them.
		ZenmevelButton button = this.AddButton(100, 26, Language.Current.GetValue("ToggleAll"), delegate
			{
				if ( this.specialBlockTypeButtonToggleSet.SelectedItemCount == this.specialBlockTypeButtonToggleSet.TotalItemCount )
					this.specialBlockTypeButtonToggleSet.ClearSelection();
				else
					this.specialBlockTypeButtonToggleSet.SetAllSelected();
			} );
		this.EndRow();

		this.specialBlockTypeButtonToggleSet = this.AddButtonToggleSet<SpecialBlockGroupData>( Width: rightColumnY, Height: 232, SizePerItem: ZenmevelSize.Create( 58, 58 ), Items: null, ItemClickedDelegate: null, ItemToGUIContentDelegate:
			( SpecialBlockGroupData Item ) =>
			{
				GameImage gi;

				gi = Item.Image;
				if ( gi != null )
				{
					if ( gi.Texture != null )
						return ZenmevelGUIManager.Instance.GetNextFreeGUIContent( gi.Texture );

					gi.QueueForLoading();
				}

				return ZenmevelGUIManager.Instance.GetNextFreeGUIContent( Item.Name );

			} );
		this.specialBlockTypeButtonToggleSet.AlwaysShowScrollbar = false;
		this.specialBlockTypeButtonToggleSet.SetItemMouseoverDelegate( delegate ( SpecialBlockGroupData item )
		{
			ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "SBG_" + item.Type + "_ToolTip" ) );

		} );
		// Runs after the toggle set is added so its bounds exist, and right-aligns the button with
		// the set. If the set ends at x = 500, the 100-wide button starts at x = 400.
		button.childBounds.x = specialBlockTypeButtonToggleSet.childBounds.xMax - button.childBounds.width;

		this.BeginRow();
		this.AddLabel( 184, 20, Language.Current.GetValue( "Items" ) ).SetMouseoverDelegate( delegate
		{
			ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "Items_ToolTip" ) );

		} );
		// Reuses the button variable for the items row, so its bounds can be aligned the same way
		// below.
		button = this.AddButton(100, 26, Language.Current.GetValue("ToggleAll"), delegate
			{
				if ( this.useableItemButtonToggleSet.SelectedItemCount == this.useableItemButtonToggleSet.TotalItemCount )
					this.useableItemButtonToggleSet.ClearSelection();
				else
					this.useableItemButtonToggleSet.SetAllSelected();
			} );
		this.EndRow();

		this.useableItemButtonToggleSet = this.AddButtonToggleSet<UsableItemType>( Width: rightColumnY, Height: 126, SizePerItem: ZenmevelSize.Create( 42, 42 ), Items: null, ItemClickedDelegate: null, ItemToGUIContentDelegate:
			( UsableItemType Item ) =>
			{
				// Only the image half of the pair is used. With no image the item falls back to
				// its enum name as text.
				PairC<GameImage,string> gi = UsableItemTypeData.GetImageAndOverlayForType( Item );

				if ( gi != null && gi.LeftItem != null )
				{
					if ( gi.LeftItem.Texture != null )
						return ZenmevelGUIManager.Instance.GetNextFreeGUIContent( gi.LeftItem.Texture);

					gi.LeftItem.QueueForLoading();
				}

				return ZenmevelGUIManager.Instance.GetNextFreeGUIContent( Item.ToString() );

			} );
		this.useableItemButtonToggleSet.AlwaysShowScrollbar = false;
		this.useableItemButtonToggleSet.SetItemMouseoverDelegate( delegate ( UsableItemType item )
		{
			ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "UIT_" + item + "_ToolTip" ) );
		} );
		button.childBounds.x = this.useableItemButtonToggleSet.childBounds.xMax - button.childBounds.width;


		#endregion

		// Called only after every control field above has been assigned.
		this.SetFromControls();

		// Centering comes last, once every control has been added.
		this.CenterWindow();
	}

	/// <summary>
	/// Runs on each show and loads every control from the saved settings, so the screen reflects
	/// the last game started.
	/// </summary>
	protected override void SubclassPreShow()
	{
		this.widthSlider.SetSelectedItem( Game.Instance.GameSettings.LastBoardWidth );
		this.heightSlider.SetSelectedItem( Game.Instance.GameSettings.LastBoardHeight );

		// The leading null is the random-theme entry. Hidden themes are added only after their
		// folder has been met in adventure mode.
		List<GameTheme> themes = new List<GameTheme>();
		themes.Add( null );
		foreach ( GameTheme theme in GameTheme.InGameThemeList )
		{
			if ( !theme.IsHiddenUntilFoundInAdventureMode || Game.Instance.GameSettings.ThemesEncounteredInAdventureMode.Contains( theme.ThemeFolder ) ) //Hide hidden themes that we've not yet seen
				themes.Add( theme );
		}
		this.themeSelect.SetItems( themes );
		GameTheme selectedTheme = null;
		// Searches the full ThemeList rather than the filtered list; if no folder matches,
		// selectedTheme stays null and the random entry is selected.
		for ( int i = 0; i < GameTheme.ThemeList.Count; i++ )
			if ( GameTheme.ThemeList[i].ThemeFolder == Game.Instance.GameSettings.LastSelectedThemeFolder )
				selectedTheme = GameTheme.ThemeList[i];
		this.themeSelect.SetSelectedItem( selectedTheme );

		this.timeLimitSlider.SetSelectedItem( Game.Instance.GameSettings.LastSelectedTimeLimit );
		this.actionDifficultySlider.SetSelectedItem( Game.Instance.GameSettings.LastSelectedActionDifficulty );
		this.aiDifficultySlider.SetSelectedItem( Game.Instance.GameSettings.LastSelectedAIDifficulty );
		this.numberOfDistinctColorsSlider.SetSelectedItem( Game.Instance.GameSettings.LastNumberOfDistinctColors );

		// The item set depends on the local player count. If the saved relationship is not in that
		// set, Normal is used. The event is then fired explicitly, so the AI visibility logic runs
		// even when the selection is unchanged.
		if ( Game.Instance.NumberLocalPlayers > 1 )
			this.playerRelationshipSelect.SetItems(PlayerRelationshipData.TwoPlayerTypes);
		else
			this.playerRelationshipSelect.SetItems(PlayerRelationshipData.OnePlayerTypes);
		this.playerRelationshipSelect.SetSelectedItem( Game.Instance.GameSettings.LastSelectedPlayerRelationship );
		if ( !this.playerRelationshipSelect.HasSelectedItem() )
			this.playerRelationshipSelect.SetSelectedItem( PlayerRelationship.Normal );
		this.playerRelationshipSelect.FireSelectionChangedEvent();

		// The first frequency is selected first and replaced only if the saved value is in the
		// list. A saved 333 selects 333, while a saved 300 leaves 1000 selected.
		this.specialBlockFrequencySlider.SetSelectedItem( this.validFrequencies[0] );
		foreach ( int frequency in this.validFrequencies )
		{
			if ( frequency == Game.Instance.GameSettings.LastSelectedSpecialBlockFrequency )
			{
				this.specialBlockFrequencySlider.SetSelectedItem( frequency );
				break;
			}
		}

		this.embeddedItemFrequencySlider.SetSelectedItem( this.validFrequencies[0] );
		foreach ( int frequency in this.validFrequencies )
		{
			if ( frequency == Game.Instance.GameSettings.LastSelectedEmbeddedItemFrequency )
			{
				this.embeddedItemFrequencySlider.SetSelectedItem( frequency );
				break;
			}
		}

		// Passing false rebuilds the toggle selections from the saved settings rather than from
		// memorized states.
		this.SetAIDependentItems( false );
	}

	/// <summary>
	/// Fills the three toggle sets with AI or non-AI lists, depending on
	/// aiDifficultyLabel.IsVisible. When UseMemory is true, selections are memorized before
	/// SetItems and recalled after it. When false, they are rebuilt from GameSettings.
	/// </summary>
	public void SetAIDependentItems(bool UseMemory)
	{
		if ( UseMemory )
		{
			this.gameStyleButtonToggleSet.MemorizeSelectionStates();
			this.useableItemButtonToggleSet.MemorizeSelectionStates();
			this.specialBlockTypeButtonToggleSet.MemorizeSelectionStates();

		}
		this.gameStyleButtonToggleSet.SetItems( this.aiDifficultyLabel.IsVisible ? GameStyleData.SelectableAIList : GameStyleData.SelectableList );
		this.useableItemButtonToggleSet.SetItems( this.aiDifficultyLabel.IsVisible ? UsableItemTypeData.AINonPuzzleTypeList : UsableItemTypeData.NonPuzzleTypeList );
		this.specialBlockTypeButtonToggleSet.SetItems( this.aiDifficultyLabel.IsVisible ? SpecialBlockGroupData.ListNonPuzzleAI : SpecialBlockGroupData.ListNonPuzzle );

		if ( UseMemory )
		{
			this.gameStyleButtonToggleSet.RecallSelectionStates();
			this.useableItemButtonToggleSet.RecallSelectionStates();
			this.specialBlockTypeButtonToggleSet.RecallSelectionStates();
		}
		else
		{
			this.gameStyleButtonToggleSet.ClearSelection();
			// Saved styles with no GameStyleData entry are skipped; usable items below are added
			// without such a check.
			foreach ( GameStyle type in Game.Instance.GameSettings.LastSelectedGameStyles )
			{
				if ( GameStyleData.Dictionary.ContainsKey( type ) )
					this.gameStyleButtonToggleSet.AddSelectedItem( GameStyleData.Dictionary[type] );
			}

			foreach ( UsableItemType type in Game.Instance.GameSettings.LastIncludedUseableItemTypes )
				this.useableItemButtonToggleSet.AddSelectedItem( type );

			// A null saved list means all non-puzzle groups. That default is written back into
			// GameSettings, so ProcessClick_Start can later clear the list safely.
			if ( Game.Instance.GameSettings.LastIncludedSpecialBlocks == null )
			{
				//Default to all.
				Game.Instance.GameSettings.LastIncludedSpecialBlocks = new List<SpecialBlockGroup>();
				foreach ( SpecialBlockGroupData blockType in SpecialBlockGroupData.ListNonPuzzle )
					Game.Instance.GameSettings.LastIncludedSpecialBlocks.Add( blockType.Type );
			}

			foreach ( SpecialBlockGroup blockType in Game.Instance.GameSettings.LastIncludedSpecialBlocks )
			{
				if ( SpecialBlockGroupData.Dictionary.ContainsKey( blockType ) )
					this.specialBlockTypeButtonToggleSet.AddSelectedItem( SpecialBlockGroupData.Dictionary[blockType] );
			}
		}
	}

	void ProcessClick_Back()
	{
		ZenmevelGUIManager.Instance.HideAllWindows();
		ZenmevelGUIManager.Instance.ShowWindow( MainMenu.Instance );
	}

	/// <summary>
	/// Copies every control into GameSettings, converts the time limit to seconds, resolves a
	/// random theme, saves, then starts the game.
	/// </summary>
	void ProcessClick_Start()
	{
		Game.Instance.GameSettings.LastBoardWidth = this.widthSlider.GetSelectedItem();
		Game.Instance.GameSettings.LastBoardHeight = this.heightSlider.GetSelectedItem();
		// The random entry is stored as an empty folder name.
		if ( this.themeSelect.GetSelectedItem() == null )
			Game.Instance.GameSettings.LastSelectedThemeFolder = "";
		else
			Game.Instance.GameSettings.LastSelectedThemeFolder = this.themeSelect.GetSelectedItem().ThemeFolder;
		Game.Instance.GameSettings.LastSelectedGameStyles.Clear();
		IEnumerable<GameStyleData> gameStyles = this.gameStyleButtonToggleSet.GetSelectedItems();
		foreach ( GameStyleData data in gameStyles )
			Game.Instance.GameSettings.LastSelectedGameStyles.Add( data.Type );
		Game.Instance.GameSettings.LastSelectedTimeLimit = this.timeLimitSlider.GetSelectedItem();
		Game.Instance.GameSettings.LastSelectedActionDifficulty = this.actionDifficultySlider.GetSelectedItem();
		Game.Instance.GameSettings.LastSelectedAIDifficulty = this.aiDifficultySlider.GetSelectedItem();
		Game.Instance.GameSettings.LastSelectedPlayerRelationship = this.playerRelationshipSelect.GetSelectedItem();
		// These three values are stored only when their slider has a selection; otherwise the
		// previous saved value is kept.
		if ( numberOfDistinctColorsSlider.HasSelection() )
			Game.Instance.GameSettings.LastNumberOfDistinctColors = this.numberOfDistinctColorsSlider.GetSelectedItem();
		if ( specialBlockFrequencySlider.HasSelection() )
			Game.Instance.GameSettings.LastSelectedSpecialBlockFrequency = this.specialBlockFrequencySlider.GetSelectedItem();
		if ( embeddedItemFrequencySlider.HasSelection() )
			Game.Instance.GameSettings.LastSelectedEmbeddedItemFrequency = this.embeddedItemFrequencySlider.GetSelectedItem();

		// Not null here, because SubclassPreShow's call to SetAIDependentItems(false) assigns the
		// list if it was missing.
		Game.Instance.GameSettings.LastIncludedSpecialBlocks.Clear();
		IEnumerable<SpecialBlockGroupData> blockTypes = this.specialBlockTypeButtonToggleSet.GetSelectedItems();
		foreach ( SpecialBlockGroupData data in blockTypes )
			Game.Instance.GameSettings.LastIncludedSpecialBlocks.Add( data.Type );

		Game.Instance.GameSettings.LastIncludedUseableItemTypes.Clear();
		IEnumerable<UsableItemType> useableItems = this.useableItemButtonToggleSet.GetSelectedItems();
		foreach ( UsableItemType useableItem in useableItems )
			Game.Instance.GameSettings.LastIncludedUseableItemTypes.Add(useableItem);



		// Minutes become seconds (5 becomes 300), and endless stays -1.
		int seconds;
		if ( Game.Instance.GameSettings.LastSelectedTimeLimit == -1 )
			seconds = -1;
		else
			seconds = Game.Instance.GameSettings.LastSelectedTimeLimit * 60;

		// For the random entry, one theme is picked from the dropdown's current items with the
		// null entry removed, so hidden themes not yet met are never chosen.
		GameTheme theme = themeSelect.GetSelectedItem();
		if ( theme == null )
		{
			themePickList.Clear();
			List<GameTheme> allThemes = themeSelect.GetItems();
			foreach ( GameTheme theme1 in allThemes )
				if ( theme1 != null )
					themePickList.Add( theme1 );
			theme = themePickList[Configuration.PermanentRandom.Next( 0, themePickList.Count )];
		}

		// Settings are written to disk before the game starts.
		Game.Instance.GameSettings.SaveToDisk();
		Startup.StartCustomGame( seconds, theme );
	}

	/// <summary>
	/// Reused on every Play click and cleared before each fill.
	/// </summary>
	private readonly List<GameTheme> themePickList = new List<GameTheme>();
}
