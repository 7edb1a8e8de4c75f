/*
 * Provides a singleton editor window for board properties that apply only to certain game styles;
 * at present that is the initial water level for Water-style boards. SubclassInit builds the
 * slider and the Back and Save buttons once. SubclassPreShow then shows or hides the slider for
 * the current board and loads its value each time the window opens. Saving writes the value to the
 * board, persists it and restarts play in the current mode.
 */
using System;
using System.Linq;
using UnityEngine;

public class LevelModeSpecificProperties : AbstractZenmevelWindow
{
    public static LevelModeSpecificProperties Instance = new LevelModeSpecificProperties();

    ZenmevelLabel initialWaterLevelSliderLabel = null;
    ZenmevelHorizontalSlider<int> initialWaterLevelSlider = null;

    private LevelModeSpecificProperties()
    {
    }

    protected override void SubclassInit()
    {
        this.CountsAsMainMenuWindow = false;

        this.ToolbarText = Language.Current.GetValue( "EditBoardModeSpecificPropertiesH" );

        // Slider choices are the integers 0 through 12.
        int[] initialWaterLevelOptions = new int[13];
        for ( int i = 0; i < initialWaterLevelOptions.Length; i++ )
            initialWaterLevelOptions[i] = i;
        this.initialWaterLevelSliderLabel = this.AddLabel( 200, 20, Language.Current.GetValue( "EditBoard_InitialWaterLevel" ) );
        this.initialWaterLevelSlider = this.AddHorizontalSlider( 100, 20, 20, initialWaterLevelOptions );
        this.initialWaterLevelSlider.SetMouseoverDelegate( new ZenmevelControlMouseoverDelegate( () =>
                {
                    ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue( "EditBoard_InitialWaterLevel_ToolTip" ) );
                } ) );
        
        this.AddLabel( 100, 50, "" );        // spacing

        this.BeginRow();
        this.AddButton( 70, 26, Language.Current.GetValue( "Back" ), new ZenmevelButtonClickDelegate( _ => ZenmevelGUIManager.Instance.HideAllWindows() ) );
        this.AddButton( 70, 26, Language.Current.GetValue( "Save" ), new ZenmevelButtonClickDelegate( _ =>
        {
            // Without a current board there is nothing to save, and the window stays open.
            if ( Game.Instance.CurrentGameBoard == null )
                return;

            // Only water boards receive the slider value; other boards are saved unchanged.
            if ( Game.Instance.CurrentGameBoard.GameStyles.Contains( GameStyle.Water ) )
                Game.Instance.CurrentGameBoard.InitialWaterLevel = this.initialWaterLevelSlider.GetSelectedItem();

            Game.Instance.CurrentGameBoard.Save( false );
            // Restarts play in the current game mode after the board is saved.
            Game.Instance.PlayAgain( Game.Instance.GameMode );
            ZenmevelGUIManager.Instance.HideAllWindows();
        } ) );
        this.EndRow();

        this.SetFromControls();
        this.CenterWindow();
    }

    protected override void SubclassPreShow()
    {
        // The slider is hidden first, so it stays hidden for non-water boards and when there is no
        // current board.
        this.initialWaterLevelSliderLabel.IsVisible = false;
        this.initialWaterLevelSlider.IsVisible = false;
        
        if ( Game.Instance.CurrentGameBoard == null )
            return;

        if ( Game.Instance.CurrentGameBoard.GameStyles.Contains( GameStyle.Water ) )
        {
            this.initialWaterLevelSliderLabel.IsVisible = true;
            this.initialWaterLevelSlider.IsVisible = true;
            this.initialWaterLevelSlider.SetSelectedItem( Game.Instance.CurrentGameBoard.InitialWaterLevel );
        }
    }
}
