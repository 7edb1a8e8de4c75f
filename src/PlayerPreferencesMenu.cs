/*
 * Edits the first two player-preference entries in the game settings, plus the mouse and keyboard
 * left-board assignments. The window content is rebuilt on every show. Missing entries are created
 * with random names, and the controls are filled from the stored values. The second-player column
 * and the device toggles are left out during network play or when ForceOnlyOnePlayer is set. Save
 * writes the controls back, strips delimiter characters from names and writes the settings to
 * disk. It then reopens the windows recorded by ShowAndReturnToCurrentWindowWhenDone, or the main
 * menu if none were recorded.
 */
using System;
using System.Collections.Generic;

public class PlayerPreferencesMenu : AbstractZenmevelWindow
{
    public static PlayerPreferencesMenu Instance = new PlayerPreferencesMenu();
    /// <summary>
    /// When true, the second-player column and the device toggles are not built, and saving turns
    /// the second player off.
    /// </summary>
    public bool ForceOnlyOnePlayer = false;

    private ZenmevelTextbox primaryPlayerName = null;
    private ZenmevelHorizontalSlider<int> primaryPlayerHandicap = null;
    private ZenmevelToggle primaryPlayerGetsCoOpItems = null;

    /// <summary>
    /// These stay null whenever a second player can't be added, and ProcessClick_Save checks each
    /// one for null before reading it.
    /// </summary>
    private ZenmevelTextbox secondaryPlayerName = null;
    private ZenmevelToggle secondaryPlayerIsEnabled = null;
    private ZenmevelHorizontalSlider<int> secondaryPlayerHandicap = null;
    private ZenmevelToggle secondaryPlayerGetsCoOpItems = null;

    /// <summary>
    /// The mouse toggle sits in the first column and the keyboard toggle in the second. Both exist
    /// only when a second player can be added.
    /// </summary>
    private ZenmevelToggle mouseAssignedToLeftBoardToggle = null;
    private ZenmevelToggle keyboardAssignedToLeftBoardToggle = null;

    private ZenmevelButton btnCancel = null;
    private ZenmevelButton btnSave = null;

    private PlayerPreferencesMenu()
    {
    }

    protected override void SubclassInit()
    {

    }

    /// <summary>
    /// Windows to reopen on Cancel or Save. ShowAndReturnToCurrentWindowWhenDone fills it, and it
    /// is cleared after those windows are shown again.
    /// </summary>
    private readonly List<AbstractZenmevelWindow> windowsVisibleOnLastShow = new List<AbstractZenmevelWindow>();
    protected override void SubclassPreShow()
    {
        // The layout is built here on each show rather than in the empty SubclassInit, so the
        // network and ForceOnlyOnePlayer checks use current values.
        ClearAndResetWindowContent();
        ToolbarText = Language.Current.GetValue("PlayerPreferences");

        List<int> handicapList = new List<int>();
        // Handicap choices run from -300 to 300 in steps of 10, which gives 61 values.
        for (int i = -300; i <= 300; i += 10)
            handicapList.Add(i);

        // These steps guarantee at least two entries, so indexes 0 and 1 below are valid. Each new
        // entry gets a random name chosen with the current list passed in.
        if (Game.Instance.GameSettings.PlayerPreferencesList == null)
        {
            Game.Instance.GameSettings.PlayerPreferencesList = new List<PlayerPreferences>();
        }
        if (Game.Instance.GameSettings.PlayerPreferencesList.Count == 0)
        {
            PlayerPreferences primaryPlayerPreferences = PlayerPreferences.CreateDefaultPrimaryPlayerPreferences();
            primaryPlayerPreferences.AssignRandomName(Game.Instance.GameSettings.PlayerPreferencesList);
            Game.Instance.GameSettings.PlayerPreferencesList.Add(primaryPlayerPreferences);
        }
        if (Game.Instance.GameSettings.PlayerPreferencesList.Count == 1)
        {
            PlayerPreferences secondaryPlayerPreferences = PlayerPreferences.CreateDefaultSecondaryPlayerPreferences();
            secondaryPlayerPreferences.AssignRandomName(Game.Instance.GameSettings.PlayerPreferencesList);
            Game.Instance.GameSettings.PlayerPreferencesList.Add(secondaryPlayerPreferences);
        }

        PlayerPreferences primaryPlayer = Game.Instance.GameSettings.PlayerPreferencesList[0];
        PlayerPreferences secondaryPlayer = Game.Instance.GameSettings.PlayerPreferencesList[1];

        AddLabel(250, 20, Language.Current.GetValue("PrimaryPlayer"));
        AddLabel(250, 20, Language.Current.GetValue("PlayerName"));
        primaryPlayerName = AddTextbox(250, 26, "");
        primaryPlayerName.MaxTextLength = 20;
        AddLabel(250, 20, "");

        AddLabel(250, 20, Language.Current.GetValue("PlayerHandicap"));
        primaryPlayerHandicap = AddHorizontalSlider(250, 20, 50, handicapList,
            null,
            item => item.ToString() + "%");
        primaryPlayerHandicap.SetMouseoverDelegate(delegate
        {
            ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("PlayerHandicap_ToolTip"));
        });

        primaryPlayerGetsCoOpItems = AddToggle(300, 20, Language.Current.GetValue("PlayerGetsCoOpItems"), null);
        primaryPlayerGetsCoOpItems.SetMouseoverDelegate(delegate
        {
            ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("PlayerGetsCoOpItems_ToolTip"));
        });

        primaryPlayerName.SetText(primaryPlayer.PlayerName);
        primaryPlayerHandicap.SetSelectedItem(primaryPlayer.HandicapPercent);
        primaryPlayerGetsCoOpItems.SetIsOn(primaryPlayer.GetsCoOpItems);

        // Network play and ForceOnlyOnePlayer each remove both the second-player column and the
        // device-mapping toggles.
        bool cantAddSecondPlayer = NetworkHandling.Instance.IsNetworkPlay || ForceOnlyOnePlayer;
        if (!cantAddSecondPlayer)
        {
            //no mapping toggles on a network
            mouseAssignedToLeftBoardToggle = AddToggle(300, 20, Language.Current.GetValue("MouseAssignedToLeftBoard"),
                NewValue => CheckNewValueOfDeviceToBoardMappingToggle(mouseAssignedToLeftBoardToggle));
        }

        if (cantAddSecondPlayer)
        {
            // The fields outlive a single show, so they are nulled here to drop controls left over
            // from an earlier, two-player layout.
            secondaryPlayerName = null;
            secondaryPlayerIsEnabled = null;
            secondaryPlayerHandicap = null;
            secondaryPlayerGetsCoOpItems = null;
        }
        else
        {
            EndLayoutColumnAndStartAnother();
            AddLabel(250, 20, Language.Current.GetValue("SecondaryPlayer"));
            AddLabel(250, 20, Language.Current.GetValue("PlayerName"));
            secondaryPlayerName = AddTextbox(250, 26, "");
            secondaryPlayerName.MaxTextLength = 20;
            secondaryPlayerIsEnabled = AddToggle(380, 20, Language.Current.GetValue("PlayerIsEnabled"), null);
            secondaryPlayerIsEnabled.SetMouseoverDelegate(delegate
            {
                ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("PlayerIsEnabled_ToolTip"));
            });

            AddLabel(250, 20, Language.Current.GetValue("PlayerHandicap"));
            secondaryPlayerHandicap = AddHorizontalSlider(250, 20, 50, handicapList,
                null,
                item => item.ToString() + "%");
            secondaryPlayerHandicap.SetMouseoverDelegate(delegate
            {
                ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("PlayerHandicap_ToolTip"));
            });

            secondaryPlayerGetsCoOpItems = AddToggle(300, 20, Language.Current.GetValue("PlayerGetsCoOpItems"), null);
            secondaryPlayerGetsCoOpItems.SetMouseoverDelegate(delegate
            {
                ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("PlayerGetsCoOpItems_ToolTip"));
            });

            secondaryPlayerName.SetText(secondaryPlayer.PlayerName);
            secondaryPlayerIsEnabled.SetIsOn(secondaryPlayer.IsEnabled);
            secondaryPlayerHandicap.SetSelectedItem(secondaryPlayer.HandicapPercent);
            secondaryPlayerGetsCoOpItems.SetIsOn(secondaryPlayer.GetsCoOpItems);

            keyboardAssignedToLeftBoardToggle = AddToggle(300, 20, Language.Current.GetValue("KeyboardAssignedToLeftBoard"),
                NewValue => CheckNewValueOfDeviceToBoardMappingToggle(keyboardAssignedToLeftBoardToggle));

            // Both stored values are applied only after both toggles exist, because
            // CheckNewValueOfDeviceToBoardMappingToggle reads both toggles.
            mouseAssignedToLeftBoardToggle.SetIsOn(Game.Instance.GameSettings.MouseAssignedToLeftBoard);
            keyboardAssignedToLeftBoardToggle.SetIsOn(Game.Instance.GameSettings.KeyboardAssignedToLeftBoard);
        }


        //this forces an empty line
        AddLabel(100, 20, "");

        BeginRow();
        btnCancel = AddButton(100, 26, Language.Current.GetValue("Cancel"), _ => ProcessClick_Back());
        btnSave = AddButton(100, 26, Language.Current.GetValue("Save"), _ => ProcessClick_Save());
        EndRow();

        // The buttons are repositioned after SetFromControls and before CenterWindow.
        SetFromControls();

        // Two columns: the button pair ends 10 units left of the window's middle. For a width of
        // 600 and 100-wide buttons, Cancel sits at x=90 and Save at x=200.
        if (secondaryPlayerName != null)
        {
            btnCancel.childBounds.x = (this.Bounds.width / 2) -
                (btnCancel.childBounds.width + 10f + btnSave.childBounds.width);
            btnSave.childBounds.x = btnCancel.childBounds.xMax
                + 10f;
        }
        else
        {
            // One column: the pair is right-aligned 10 units in from the window's right edge. For
            // a width of 300, Save sits at x=190 and Cancel at x=80.
            btnSave.childBounds.x = Bounds.width - 10f -
                btnSave.childBounds.width;
            btnCancel.childBounds.x = btnSave.childBounds.x - 10f -
                btnCancel.childBounds.width;
        }

        CenterWindow();
    }

    public void ShowAndReturnToCurrentWindowWhenDone()
    {
        // Records every other visible window before hiding them all, so Cancel or Save can bring
        // them back.
        windowsVisibleOnLastShow.Clear();
        foreach (AbstractZenmevelWindow window in ZenmevelGUIManager.Instance.AllWindows)
        {
            if (window.IsVisible && window != this)
                windowsVisibleOnLastShow.Add(window);
        }

        ZenmevelGUIManager.Instance.HideAllWindows();
        ZenmevelGUIManager.Instance.ShowWindow(this);
    }
    private void ProcessClick_Back()
    {
        ZenmevelGUIManager.Instance.HideAllWindows();
        // Nothing from the controls is written back. Entries added to the preference list during
        // the show stay in memory, though.
        if (windowsVisibleOnLastShow.Count > 0)
        {
            foreach (AbstractZenmevelWindow window in windowsVisibleOnLastShow)
            {
                ZenmevelGUIManager.Instance.ShowWindow(window);
            }
            windowsVisibleOnLastShow.Clear();
        }
        else
        {
            ZenmevelGUIManager.Instance.ShowWindow(MainMenu.Instance);
        }
    }

    /// <summary>
    /// Writes the controls back into preferences 0 and 1 (the first name is also the network name)
    /// and saves to disk; the second entry's IsEnabled gives the local player count.
    /// </summary>
    private void ProcessClick_Save()
    {
        PlayerPreferences primaryPlayer = Game.Instance.GameSettings.PlayerPreferencesList[0];
        PlayerPreferences secondaryPlayer = Game.Instance.GameSettings.PlayerPreferencesList[1];

        //remove all of our delimiters from names
        string tempName = primaryPlayerName.GetText();
        // The same four characters are stripped from the secondary name below.
        tempName = tempName.Replace("|", "");
        tempName = tempName.Replace(",", "");
        tempName = tempName.Replace(";", "");
        tempName = tempName.Replace("#", "");
        primaryPlayer.PlayerName = tempName;
        Game.Instance.GameSettings.NetworkPlayerName = tempName;
        primaryPlayer.SetHandicapPercent(primaryPlayerHandicap.GetSelectedItem());
        primaryPlayer.GetsCoOpItems = primaryPlayerGetsCoOpItems.GetIsOn();

        if (secondaryPlayerName != null)
        {
            tempName = secondaryPlayerName.GetText();
            tempName = tempName.Replace("|", "");
            tempName = tempName.Replace(",", "");
            tempName = tempName.Replace(";", "");
            tempName = tempName.Replace("#", "");
            secondaryPlayer.PlayerName = tempName;
        }
        // The second player is turned off in network play, in forced one-player mode, or when its
        // toggle was never built. Otherwise the toggle decides.
        if (NetworkHandling.Instance.IsNetworkPlay || secondaryPlayerIsEnabled == null || this.ForceOnlyOnePlayer)
            secondaryPlayer.IsEnabled = false;
        else
            secondaryPlayer.IsEnabled = secondaryPlayerIsEnabled.GetIsOn();
        if (secondaryPlayerHandicap != null)
            secondaryPlayer.SetHandicapPercent(secondaryPlayerHandicap.GetSelectedItem());
        if (secondaryPlayerGetsCoOpItems != null)
            secondaryPlayer.GetsCoOpItems = secondaryPlayerGetsCoOpItems.GetIsOn();

        if (mouseAssignedToLeftBoardToggle != null)
            Game.Instance.GameSettings.MouseAssignedToLeftBoard = mouseAssignedToLeftBoardToggle.GetIsOn();
        if (keyboardAssignedToLeftBoardToggle != null)
            Game.Instance.GameSettings.KeyboardAssignedToLeftBoard = keyboardAssignedToLeftBoardToggle.GetIsOn();

        // Settings reach disk before the windows switch, and network data is updated only after
        // that.
        Game.Instance.GameSettings.SaveToDisk();

        ZenmevelGUIManager.Instance.HideAllWindows();
        if (windowsVisibleOnLastShow.Count > 0)
        {
            foreach (AbstractZenmevelWindow window in windowsVisibleOnLastShow)
            {
                ZenmevelGUIManager.Instance.ShowWindow(window);
            }
            windowsVisibleOnLastShow.Clear();
        }
        else
        {
            ZenmevelGUIManager.Instance.ShowWindow(MainMenu.Instance);
        }

        // In network play, the changed local player data is passed to NetworkHandling after
        // saving.
        if (NetworkHandling.Instance.IsNetworkPlay)
            NetworkHandling.Instance.UpdateLocalPlayerData(false);

    }

    /// <summary>
    /// Keeps the two device toggles opposite each other. Whichever one changed, the other is
    /// flipped if it now holds the same value, so one device is on the left board and the other is
    /// not. Always returns true.
    /// </summary>
    private bool CheckNewValueOfDeviceToBoardMappingToggle(ZenmevelToggle ToggleToCheck)
    {
        bool newValue = ToggleToCheck.GetIsOn();
        if (ToggleToCheck != mouseAssignedToLeftBoardToggle && mouseAssignedToLeftBoardToggle.GetIsOn() == newValue)
            mouseAssignedToLeftBoardToggle.SetIsOn(!newValue);
        if (ToggleToCheck != keyboardAssignedToLeftBoardToggle && keyboardAssignedToLeftBoardToggle.GetIsOn() == newValue)
            keyboardAssignedToLeftBoardToggle.SetIsOn(!newValue);
        return true;
    }
}
