/*
 * Builds and runs the quick-game setup window as a singleton. Its controls are created once in
 * SubclassInit and refilled from the saved game settings in SubclassPreShow each time the window
 * is shown. The player-relationship selection decides whether the AI difficulty row is visible.
 * That visibility in turn decides, through SetAIDependentItems, whether the game-style buttons
 * list the AI set or the normal set. Pressing Play copies every control back into the settings,
 * saves them to disk, resolves a random theme if none was chosen and starts the game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuickGameMenu : AbstractZenmevelWindow {
    public static QuickGameMenu Instance = new QuickGameMenu();
    /// <summary>
    /// Minutes offered on the time slider. The -1 entry is the endless option, as timeItemToString
    /// displays it.
    /// </summary>
    private int[] validTimeLimitsFull = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, -1 };
    /// <summary>
    /// Offered instead of the full list while trial mode is in effect.
    /// </summary>
    private int[] validTimeLimitsTrial = new int[] { 1, 2 };
    /// <summary>
    /// Shared by both the action and the AI difficulty sliders.
    /// </summary>
    private int[] validActionDifficulties = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
    private ZenmevelSingleSelectDropdown<GameTheme> themeSelect = null;
    private ZenmevelButtonToggleSet<GameStyleData> gameStyleButtonToggleSet = null;
    private ZenmevelSingleSelectDropdown<PlayerRelationship> playerRelationshipSelect = null;
    private ZenmevelHorizontalSlider<int> timeLimitSlider = null;
    private ZenmevelHorizontalSlider<int> actionDifficultySlider = null;
    private ZenmevelLabel aiDifficultyLabel = null;
    private ZenmevelHorizontalSlider<int> aiDifficultySlider = null;

    private static readonly ZenmevelSingleSelectItemDelegate<GameTheme> displayTheme = ( GameTheme Item ) => {
        // The null item is the random-theme entry. A theme whose icon texture is not loaded yet
        // shows the loading image until a later draw.
        if ( Item == null ) return Language.Current.GetValue( "EditBoardThemeRandom" );
        else if ( Item.Icon != null && Item.Icon.Texture != null ) return Item.Icon.Texture;
        else return Language.LoadingImage;
    };
    private static readonly ZenmevelControlMouseoverDelegate mouseoverOnTheme = () => {
        ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditBoardTheme_ToolTip" ) );
    };
    private static readonly ZenmevelSingleSelectItemMouseoverDelegate<GameTheme> mouseoverOnThemeItem = ( GameTheme item ) => {
        if ( item != null ) ZenmevelGUIManager.Instance.AddToolTipLine( Configuration.GetThemeName( item.ThemeFolder ), false, false );
    };
    private static readonly ZenmevelHorizontalSliderItemDelegate<int> timeItemToString = ( int Item ) => {
        if ( Item == -1 ) return Language.Current.GetValue( "TimeEndless" );
        else if ( Item == 1 ) return Item.ToString() + " " + Language.Current.GetValue( "TimeMinute" );
        else return Item.ToString() + " " + Language.Current.GetValue( "TimeMinutes" );
    };
    private static readonly ZenmevelControlMouseoverDelegate mouseoverOnTime = () => {
        ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditBoardTimeLimit_ToolTip_Minutes" ) );
    };
    private static readonly ZenmevelHorizontalSliderItemDelegate<int> actionDifficultyItemToString = ( int Item ) => {
        return Configuration.GetActionDifficultyString( Item );
    };
    private static readonly ZenmevelControlMouseoverDelegate mouseoverOnActionDifficulty = () => {
        ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditBoardActionDifficulty_ToolTip" ) );
    };
    private static readonly ZenmevelControlMouseoverDelegate mouseoverOnAIDifficulty = () => {
        ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditBoardAIDifficulty_ToolTip" ) );
    };
    private static readonly ZenmevelSingleSelectItemDelegate<PlayerRelationship> playerRelationshipItemToString = (PlayerRelationship Item) => {
        return Language.Current.GetValue( "PR_" + Item.ToString() );
    };
    private static readonly ZenmevelControlMouseoverDelegate mouseoverOnPlayerRelationship = () => {
        // Appends the selected relationship's own tooltip after the general one. It reads the
        // dropdown through Instance, so it depends on the singleton's controls having been
        // created.
        ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditBoardPlayerRelationship_ToolTip" ) +
            ( Instance.playerRelationshipSelect.HasSelectedItem() ? Language.Current.GetValue( "PR_" + Instance.playerRelationshipSelect.GetSelectedItem().ToString() + "_ToolTip" ) : "" ) );
    };
    private static readonly ZenmevelSingleSelectItemMouseoverDelegate<PlayerRelationship> mouseoverOnPlayerRelationshipItem = ( PlayerRelationship item ) => {
        // Returns early while some other dropdown is expanded, so this list's item tooltips don't
        // appear over another open list.
        if ( ZenmevelGUIManager.Instance.ExpandedDropdown != null && ZenmevelGUIManager.Instance.ExpandedDropdown != Instance.playerRelationshipSelect ) return;
        ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "PR_" + item.ToString() + "_ToolTip" ), true, false );
    };
    private static readonly ZenmevelButtonSetItemToGUIContentDelegate<GameStyleData> displayGameStyleData = ( GameStyleData Item ) => {
        // When the image exists but its texture isn't loaded, loading is queued and the style's
        // name is shown for now. A later draw picks up the texture.
        GameImage image = Item.Image;
        if ( image != null ) {
            if ( image.Texture != null ) return ZenmevelGUIManager.Instance.GetNextFreeGUIContent( image.Texture );
            else image.QueueForLoading();
        }
        return ZenmevelGUIManager.Instance.GetNextFreeGUIContent( Item.Name );
    };
    private static readonly ZenmevelButtonSetItemMouseoverDelegate<GameStyleData> mouseoverOnGameStyleData = ( GameStyleData item ) => {
        ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "GS_" + item.Type + "_ToolTip" ) );
    };

    private QuickGameMenu() {
    }
    protected override void SubclassInit() {
        // Records which time list the slider is built with, so SubclassPreShow can tell when trial
        // mode has changed.
        lastWasTrial = Game.Instance.IsTrialModeEffective;

        GameStyle[] allGameStyles = new GameStyle[GameStyleData.SelectableList.Count];
        for ( int i = 0; i < GameStyleData.SelectableList.Count; i++ ) allGameStyles[i] = GameStyleData.SelectableList[i].Type;

        this.ToolbarText = Language.Current.GetValue( "StartQuickGameH" );

        this.BeginRow(); {
            this.BeginVerticalGroupWithinRow();
            this.AddLabel( 210, 20, Language.Current.GetValue( "EditBoardTheme" ) );
            // Items are left empty here and filled in SubclassPreShow, because the listed themes
            // depend on adventure-mode progress.
            themeSelect = this.AddSingleSelect<GameTheme>( 184, 52, null, null, displayTheme );
            themeSelect.SetMouseoverDelegate( mouseoverOnTheme );
            themeSelect.SetItemMouseoverDelegate( mouseoverOnThemeItem );

            this.AddLabel( 184, 20, Language.Current.GetValue( "EditBoardTimeLimit" ) );
            timeLimitSlider = this.AddHorizontalSlider<int>( 170, 20, 100, Game.Instance.IsTrialModeEffective ? validTimeLimitsTrial : validTimeLimitsFull, null, timeItemToString );
            timeLimitSlider.SetMouseoverDelegate( mouseoverOnTime );
            this.EndVerticalGroupWithinRow();

            this.BeginVerticalGroupWithinRow();
            this.AddLabel( 184, 20, Language.Current.GetValue( "EditBoardActionDifficulty" ) );
            actionDifficultySlider = this.AddHorizontalSlider<int>( 170, 20, 100, validActionDifficulties, null, actionDifficultyItemToString );
            actionDifficultySlider.SetMouseoverDelegate( mouseoverOnActionDifficulty );
            PlayerRelationship[] allPlayerRelationships = new PlayerRelationship[PlayerRelationshipData.FullList.Count];
            for ( int i = 0; i < PlayerRelationshipData.FullList.Count; i++ ) allPlayerRelationships[i] = PlayerRelationshipData.FullList[i].Type;

            this.AddLabel( 184, 20, Language.Current.GetValue( "EditBoardPlayerRelationship" ) );
            // The callback reads aiDifficultySlider and aiDifficultyLabel when it runs. Those
            // fields are assigned further down, so the callback must not fire before that.
            playerRelationshipSelect = this.AddSingleSelect<PlayerRelationship>( 180, 26, allPlayerRelationships, ( PlayerRelationship NewSelection ) => {
                // With several local players or network play, the AI row is hidden. Otherwise it
                // shows only for a relationship whose data is marked IsVs, and a relationship
                // missing from the dictionary hides it.
                if ( Game.Instance.NumberLocalPlayers > 1 || NetworkHandling.Instance.IsNetworkPlay ) aiDifficultySlider.IsVisible = false;
                else {
                    if ( PlayerRelationshipData.Dictionary.ContainsKey( NewSelection ) ) {
                        PlayerRelationshipData prd = PlayerRelationshipData.Dictionary[NewSelection];
                        aiDifficultySlider.IsVisible = prd.IsVs;
                    } else aiDifficultySlider.IsVisible = false;
                }
                // The style list is swapped only when visibility actually changes, and the memory
                // path keeps the user's current style picks.
                if ( aiDifficultyLabel.IsVisible != aiDifficultySlider.IsVisible ) {
                    aiDifficultyLabel.IsVisible = aiDifficultySlider.IsVisible;
                    SetAIDependentItems( true );
                }
            }, playerRelationshipItemToString );
            playerRelationshipSelect.SetMouseoverDelegate( mouseoverOnPlayerRelationship );
            playerRelationshipSelect.SetItemMouseoverDelegate( mouseoverOnPlayerRelationshipItem );

            aiDifficultyLabel = this.AddLabel( 184, 20, Language.Current.GetValue( "EditBoardAIDifficulty" ) );
            aiDifficultySlider = this.AddHorizontalSlider<int>( 170, 20, 100, validActionDifficulties, null, actionDifficultyItemToString );
            aiDifficultySlider.SetMouseoverDelegate( mouseoverOnAIDifficulty );
            aiDifficultyLabel.IsVisible = aiDifficultySlider.IsVisible = false; // the relationship's selection event, which runs after PreShow, shows them
            this.EndVerticalGroupWithinRow();
        } this.EndRow();

        this.AddLabel( 184, 20, Language.Current.GetValue( "EditBoardGameStyle" ) ).SetMouseoverDelegate( () => {
            ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditBoardGameStyle_ToolTip" ) );
        } );
        {
            int width = 426;
            gameStyleButtonToggleSet = this.AddButtonToggleSet<GameStyleData>( width, 68, ZenmevelSize.Create( 34, 34 ), null, null,
                displayGameStyleData );
            gameStyleButtonToggleSet.AlwaysShowScrollbar = false;
            // Only one game style can be selected at a time.
            gameStyleButtonToggleSet.AllowMultiSelect = false;
            gameStyleButtonToggleSet.SetItemMouseoverDelegate( mouseoverOnGameStyleData );
            // Starts with the non-AI list. SetAIDependentItems replaces it when the AI row is
            // shown.
            gameStyleButtonToggleSet.SetItems( GameStyleData.SelectableList );
        }

        this.BeginRow(); {
            // Back hides every window before showing the single-player menu.
            this.AddButton( 70, 26, Language.Current.GetValue( "Back" ), _ => {
                ZenmevelGUIManager.Instance.HideAllWindows();
                ZenmevelGUIManager.Instance.ShowWindow( SinglePlayerMenu.Instance );
            } );
            this.AddButton( 70, 26, Language.Current.GetValue( "Play" ), _ => ProcessClick_Start() );
        } EndRow();

        this.SetFromControls();
        CenterWindow();
    }

    private bool lastWasTrial = false;
    protected override void SubclassPreShow() {
        //check for changes to trial mode
        if ( lastWasTrial != Game.Instance.IsTrialModeEffective ) {
            // lastWasTrial is updated together with the list, so the swap happens once per change
            // in trial mode.
            lastWasTrial = Game.Instance.IsTrialModeEffective;
            this.timeLimitSlider.SetItems( Game.Instance.IsTrialModeEffective ? validTimeLimitsTrial : validTimeLimitsFull );
        }

        List<GameTheme> themeItems = new List<GameTheme>();
        // A null first entry stands for a random theme.
        themeItems.Add( null );
        foreach ( GameTheme theme in GameTheme.InGameThemeList ) {
            // A theme hidden until found in adventure mode is listed only after it has been
            // encountered there.
            if ( !theme.IsHiddenUntilFoundInAdventureMode || 
                    Game.Instance.GameSettings.ThemesEncounteredInAdventureMode.Contains( theme.ThemeFolder ) ) themeItems.Add( theme );
        }
        this.themeSelect.SetItems( themeItems );
        GameTheme selectedTheme = null;
        // The saved folder is looked up in the full ThemeList. No match leaves null, which selects
        // the random entry, and if several themes match, the last one wins.
        for ( int i = 0; i < GameTheme.ThemeList.Count; i++ ) if ( GameTheme.ThemeList[i].ThemeFolder == Game.Instance.GameSettings.LastSelectedThemeFolder ) selectedTheme = GameTheme.ThemeList[i];
        themeSelect.SetSelectedItem( selectedTheme );

        int timeLimit = Game.Instance.GameSettings.LastSelectedTimeLimit;
        if ( Game.Instance.IsTrialModeEffective ) {
            // Trial mode allows only 1 or 2 minutes. Any other saved value, including -1 for
            // endless, becomes 2.
            if ( timeLimit < 1 || timeLimit > 2 ) timeLimit = 2;
        }
        timeLimitSlider.SetSelectedItem( timeLimit );
        actionDifficultySlider.SetSelectedItem( Game.Instance.GameSettings.LastSelectedActionDifficulty );
        aiDifficultySlider.SetSelectedItem( Game.Instance.GameSettings.LastSelectedAIDifficulty );
        // The player count and network play decide which relationship list is offered.
        if ( Game.Instance.NumberLocalPlayers > 1 || NetworkHandling.Instance.IsNetworkPlay )
            this.playerRelationshipSelect.SetItems( PlayerRelationshipData.TwoPlayerTypes );
        else this.playerRelationshipSelect.SetItems( PlayerRelationshipData.OnePlayerTypes );
        this.playerRelationshipSelect.SetSelectedItem( Game.Instance.GameSettings.LastSelectedPlayerRelationship );
        // A saved relationship that is not in the current list falls back to Normal.
        if ( !this.playerRelationshipSelect.HasSelectedItem() ) this.playerRelationshipSelect.SetSelectedItem( PlayerRelationship.Normal );
        // Fired explicitly so the visibility callback runs even when the selection did not change,
        // which sets the AI row for this showing.
        this.playerRelationshipSelect.FireSelectionChangedEvent();

        // Runs after the event, so the saved styles replace whatever selection the callback's
        // memory path kept.
        SetAIDependentItems( false );
    }

    /// <summary>
    /// Switches the style buttons between the AI and normal lists according to the AI label's
    /// visibility. With UseMemory, the current selection is memorized before the swap and recalled
    /// after it. Without it, the selection is cleared and rebuilt from the saved styles, skipping
    /// any style that is missing from GameStyleData.Dictionary.
    /// </summary>
    public void SetAIDependentItems( bool UseMemory ) {
        if ( UseMemory ) {
            gameStyleButtonToggleSet.MemorizeSelectionStates();
        }
        gameStyleButtonToggleSet.SetItems( aiDifficultyLabel.IsVisible ? GameStyleData.SelectableAIList : GameStyleData.SelectableList );
        if ( UseMemory ) {
            gameStyleButtonToggleSet.RecallSelectionStates();
        } else {
            gameStyleButtonToggleSet.ClearSelection();
            foreach ( GameStyle style in Game.Instance.GameSettings.LastSelectedGameStyles )
            {
                if ( GameStyleData.Dictionary.ContainsKey( style ) )
                    gameStyleButtonToggleSet.AddSelectedItem( GameStyleData.Dictionary[style] );
            }
        }
    }

    private readonly List<GameTheme> themePickList = new List<GameTheme>();
    private void ProcessClick_Start() {
        GameTheme theme = this.themeSelect.GetSelectedItem();
        // An empty folder is saved to mean the random choice. SubclassPreShow then finds no match
        // and selects null again.
        if ( theme == null ) Game.Instance.GameSettings.LastSelectedThemeFolder = "";
        else Game.Instance.GameSettings.LastSelectedThemeFolder = theme.ThemeFolder;
        Game.Instance.GameSettings.LastSelectedGameStyles.Clear();
        IEnumerable<GameStyleData> selectedStyles = gameStyleButtonToggleSet.GetSelectedItems();
        foreach ( GameStyleData selected in selectedStyles ) Game.Instance.GameSettings.LastSelectedGameStyles.Add( selected.Type );
        Game.Instance.GameSettings.LastSelectedTimeLimit = this.timeLimitSlider.GetSelectedItem();
        Game.Instance.GameSettings.LastSelectedActionDifficulty = this.actionDifficultySlider.GetSelectedItem();
        Game.Instance.GameSettings.LastSelectedAIDifficulty = this.aiDifficultySlider.GetSelectedItem();
        Game.Instance.GameSettings.LastSelectedPlayerRelationship = this.playerRelationshipSelect.GetSelectedItem();
        int timeLimit = this.timeLimitSlider.GetSelectedItem();
        // Minutes become seconds, so 5 becomes 300. The value -1 stays -1 for endless.
        if ( timeLimit == -1 ) timeLimit = -1;
        else timeLimit *= 60;
        // A random choice picks uniformly from the non-null listed themes, since Next's upper
        // bound is exclusive. This needs at least one theme listed besides the random entry.
        if ( theme == null ) {
            themePickList.Clear();
            List<GameTheme> themes = themeSelect.GetItems();
            foreach ( GameTheme item in themes ) if ( item != null ) themePickList.Add( item );
            theme = themePickList[ Configuration.PermanentRandom.Next( 0, themePickList.Count ) ];
        }

        // Settings are written to disk before the game starts, so the choices made here persist.
        Game.Instance.GameSettings.SaveToDisk();
        Startup.StartQuickGame( timeLimit, theme );
    }
}
