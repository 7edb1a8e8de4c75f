/*
 * Shows the first-launch settings window and, where the platform allows in-game resolution
 * changes, lets the player pick a fullscreen resolution, a refresh rate, fullscreen on or off and
 * a windowed size. SubclassInit builds the controls once, and SubclassPreShow fills them from the
 * saved settings each time the window opens. Both buttons call ProcessClick_Save, which checks the
 * windowed size, writes the values to the game settings, saves them and applies them. Passing true
 * also marks the first run as done and moves on to the license, guided tour or main menu window.
 * On other platforms the window shows only a message and two buttons: continue, or close the game.
 */
using System.Collections.Generic;
using UnityEngine;

public class FirstRunBareMinimumSettingsMenu : AbstractZenmevelWindow
{ 
	#region Instance and Setup
    /// <summary>
    /// Single shared instance; the constructor is private, so every caller goes through this field.
    /// </summary>
    public static FirstRunBareMinimumSettingsMenu Instance = new FirstRunBareMinimumSettingsMenu();
    private FirstRunBareMinimumSettingsMenu()
        : base()
    {
		this.IsCenteredDarkness = true;
    }

    #endregion

    /// <summary>
    /// These control fields stay null when the platform does not allow in-game resolution changes,
    /// because SubclassInit creates them only in that branch; SubclassPreShow and ProcessClick_Save
    /// test the same flag before touching them.
    /// </summary>
    private ZenmevelToggle isFullscreenToggle = null;
    private ZenmevelSingleSelectDropdown<ScreenResolutionData> fullscreenResolutionDropdown = null;
    /// <summary>
    /// Holds the dropdown choice. The dropdown's change delegate sets it, and SubclassPreShow
    /// resets it. When it is null on save, the stored fullscreen width and height are left
    /// unchanged.
    /// </summary>
    private ScreenResolutionData currentlySelectedFullscreenResolutionData = null;
    private ZenmevelHorizontalSlider<int> fullscreenRefreshSlider = null;
    private ZenmevelTextbox windowedWidthTextbox = null;
    private ZenmevelTextbox windowedHeightTextbox = null;
    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue("Settings");

		// Empty labels here and below act as vertical spacers in the layout.
		AddLabel(40, 40, "");

		if(Game.Instance.PlatformSupportsInGameResolutionChanges)
		{
			this.AddLabel(450, 78, Language.Current.GetValue("FirstRunResolutionPromptMessage"));

			this.AddLabel(30, 10, "");
			this.AddLabel(300, 26, Language.Current.GetValue("Settings_FullscreenResolution"));
			fullscreenResolutionDropdown = AddSingleSelect<ScreenResolutionData>(270, 26, null, new ZenmevelSingleSelectSelectionChangedDelegate<ScreenResolutionData>( delegate( ScreenResolutionData NewSelection ) {
				currentlySelectedFullscreenResolutionData = NewSelection;
			}), new ZenmevelSingleSelectItemDelegate<ScreenResolutionData>( delegate( ScreenResolutionData Item ) {
				return Item.Name;
			}));
			this.AddLabel(300, 26, Language.Current.GetValue("Settings_FullscreenRefresh"));
			// The slider offers every integer from 0 to 299, so the selected item is the refresh
			// rate itself; for example, position 60 yields 60.
			int[] values = new int[300];
			for (int i = 0; i < values.Length; i++)
				values[i] = i;
			fullscreenRefreshSlider = AddHorizontalSlider<int>( 300, 20, 50, values, null, null );
			fullscreenRefreshSlider.SetMouseoverDelegate( delegate() {
				ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue("Settings_FullscreenRefresh_Tooltip") );
			} );
			isFullscreenToggle = AddToggle( 300, 20, Language.Current.GetValue("Settings_chkIsFullscreen"), null );
			isFullscreenToggle.SetMouseoverDelegate( delegate() {
				ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue("Settings_chkIsFullscreen_ToolTip") );
			} );
			this.AddLabel(300, 26, Language.Current.GetValue("Settings_WindowedResolution"));
			this.BeginRow();
			windowedWidthTextbox = AddTextbox( 100, 26, "" );
			windowedWidthTextbox.SetMouseoverDelegate( delegate() {
				ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue("Settings_WindowedWidthRecommended") );
			} );
			this.AddLabel(20, 26, "x");
			windowedHeightTextbox = AddTextbox( 100, 26, "");
			windowedHeightTextbox.SetMouseoverDelegate( delegate() {
				ZenmevelGUIManager.Instance.AddToolTipLine( Language.Current.GetValue("Settings_WindowedHeightRecommended") );
			} );
			this.EndRow();


			AddLabel(100, 10, "");
			// Passes false, so the settings are applied but the window stays open and another
			// combination can be tried.
			this.AddButton(250, 26, 
				Language.Current.GetValue("TryTheseResolutionSettings"), 
				delegate {
					ProcessClick_Save(false);
				});
			AddLabel(100, 10, "");
			this.AddButton(250, 26, 
				Language.Current.GetValue("OnToTheGame"), 
				delegate {
					ProcessClick_Save(true);
				});

			AddLabel(100, 10, "");
			AddAutosizedMultiLineLabel(Language.Current.GetValue("FirstRunResolutionSuffixMessage"), FontType.LightNormal, 450);
		}
		else
		{
			AddAutosizedMultiLineLabel(Language.Current.GetValue("PlatformDoesNotSupportInGameResolutionChanges"), FontType.LightNormal, 500);
			AddLabel(100, 10, "");
			this.AddButton(475, 26, 
				Language.Current.GetValue("OnToTheGame_PlatformDoesNotSupportInGameResolutionChanges"), 
				delegate {
					ProcessClick_Save(true);
				});
			AddLabel(100, 10, "");
			AddButton( 475, 26, 
				Language.Current.GetValue("NeedToChangeResolutionExternally"), 
				delegate {
					// Closes the game without clearing GameHasNotBeenRunBefore.
					Game.Instance.ForceClose();
				});
		}
		SetFromControls();
        CenterWindow();
    }

    protected override void SubclassPreShow()
    {
		if(Game.Instance.PlatformSupportsInGameResolutionChanges)
		{
			isFullscreenToggle.SetIsOn( Game.Instance.GameSettings.IsFullscreen );
			// The dropdown entry is picked in two passes: first the saved fullscreen size, then
			// the size the display is actually running at. For example, with 1920x1080 saved and
			// present in ScreenResolutionData.List, that entry is chosen; if it is missing, the
			// current display size is tried; if neither matches, null is selected.
			currentlySelectedFullscreenResolutionData = null;
			foreach( ScreenResolutionData findSelected in ScreenResolutionData.List )
			{
				if( Game.Instance.GameSettings.FullscreenWidth == findSelected.Width && Game.Instance.GameSettings.FullscreenHeight == findSelected.Height )
				{
					currentlySelectedFullscreenResolutionData = findSelected;
					break;
				}
			}
            if (currentlySelectedFullscreenResolutionData == null)
            {
                foreach (ScreenResolutionData findSelected in ScreenResolutionData.List)
                {
                    if (GameDisplay.Instance.ActualWidth == findSelected.Width && GameDisplay.Instance.ActualHeight == findSelected.Height)
                    {
                        currentlySelectedFullscreenResolutionData = findSelected;
                        break;
                    }
                }
            }
			fullscreenResolutionDropdown.SetItems( ScreenResolutionData.List );
			fullscreenResolutionDropdown.SetSelectedItem( currentlySelectedFullscreenResolutionData );
			fullscreenRefreshSlider.SetSelectedItem( Game.Instance.GameSettings.FullscreenPreferredRefreshRate );
			windowedWidthTextbox.SetText( Game.Instance.GameSettings.WindowedWindowWidth.ToString() );
			windowedHeightTextbox.SetText( Game.Instance.GameSettings.WindowedWindowHeight.ToString() );
		}
		CenterWindow();
    }
	private void ProcessClick_Save(bool CloseWindow)
    {
		if(Game.Instance.PlatformSupportsInGameResolutionChanges)
		{
			int parsedWidth = 0;
			// The windowed size must parse as an integer and be at least 800 by 600; for example,
			// "1024" passes, while "799" or "abc" shows the width error. Each failure returns
			// before any setting is changed, so a bad height leaves even a valid width unsaved.
			if( false == int.TryParse( windowedWidthTextbox.GetText(), out parsedWidth) )
			{
				GameDisplay.Instance.ShowInternalPopup( Language.Current.GetValue("Err_GeneralH"),
				Language.Current.GetValue("Settings_WindowedWidthInvalid") );
				return;
			}
			else
			{
				if( parsedWidth < 800 )
				{
					GameDisplay.Instance.ShowInternalPopup( Language.Current.GetValue("Err_GeneralH"),
					Language.Current.GetValue("Settings_WindowedWidthInvalid") );
					return;
				}
			}
			int parsedHeight = 0;
			if( false == int.TryParse( windowedHeightTextbox.GetText(), out parsedHeight) )
			{
				GameDisplay.Instance.ShowInternalPopup( Language.Current.GetValue("Err_GeneralH"),
				Language.Current.GetValue("Settings_WindowedHeightInvalid") );
				return;
			}
			else
			{
				if( parsedHeight < 600 )
				{
					GameDisplay.Instance.ShowInternalPopup( Language.Current.GetValue("Err_GeneralH"),
					Language.Current.GetValue("Settings_WindowedHeightInvalid") );
					return;
				}
			}
			if( currentlySelectedFullscreenResolutionData != null )
			{
				Game.Instance.GameSettings.FullscreenWidth = currentlySelectedFullscreenResolutionData.Width;
				Game.Instance.GameSettings.FullscreenHeight = currentlySelectedFullscreenResolutionData.Height;
			}
			Game.Instance.GameSettings.WindowedWindowWidth = parsedWidth;
			Game.Instance.GameSettings.WindowedWindowHeight = parsedHeight;
			Game.Instance.GameSettings.FullscreenPreferredRefreshRate = fullscreenRefreshSlider.GetSelectedItem();
			Game.Instance.GameSettings.IsFullscreen = isFullscreenToggle.GetIsOn();
			
			//save to disk
			Game.Instance.GameSettings.SaveToDisk();

			//now change window size
			Startup.SetScreenResolution();
		}
		// Runs on both platform branches, so the window is centred again after a possible
		// resolution change.
		CenterWindow();

		if( CloseWindow )
		{
			// This flag is cleared and saved even on platforms that skipped the save above; there,
			// this is the only write to disk.
			Game.Instance.GameSettings.GameHasNotBeenRunBefore = false;
			Game.Instance.GameSettings.SaveToDisk();
			
			// Local trial mode takes priority over the guided tour. A GuidedTourStage of 0 or
			// below, including the -1 set by stopping the tour for good, goes to the main menu.
			// LicenseKeyMenu is opened directly rather than through
			// ShowAndReturnToCurrentWindowWhenDone, so this path records no windows for it to
			// restore.
			if(Game.Instance.IsTrialModeLocal)
				ZenmevelGUIManager.Instance.ShowWindow( LicenseKeyMenu.Instance );
			else if(Game.Instance.GameSettings.GuidedTourStage > 0)
				ZenmevelGUIManager.Instance.ShowWindow(GuidedTourWindow.Instance);
			else
		        ZenmevelGUIManager.Instance.ShowWindow(MainMenu.Instance);
		}
	}
}
