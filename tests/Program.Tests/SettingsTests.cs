/*
 * Drives the running program through its settings, key bindings, players, profile, licence, help
 * and update windows, and checks what each writes under the work folder's RuntimeData, mostly by
 * reading the file back through GameSettings.LoadFromDisk as a new start would. ClickControl
 * clicks a control at the centre of the rectangle it was last drawn in. Field pulls private
 * controls out of the window singletons. TypeInto clears a textbox and types into it, and the
 * multiplayer tests use it too. All tests share one running program and its files, so several of
 * them put back the settings file, window size or screenshot key they change.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

/// <summary>Settings, input bindings, profiles, licence key, help, screenshots and updates.</summary>
public class SettingsTests
{
    /// <summary>
    /// The name may carry a subfolder, as in "Save/Tester.profile"; Path.Combine keeps it as given.
    /// </summary>
    static string Data(string file) { return Path.Combine(ProgramDriver.WorkFolder, "RuntimeData", file); }

    static void ClickControl(AbstractZenmevelControl control)
    {
        // Reads the rectangle the control was last drawn in by reflection on the control's runtime
        // type, so any control type can be passed.
        FieldInfo bounds = control.GetType().GetField("lastAdjustedScreenBounds", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        // The width stays 0 until the control has been drawn, so this waits up to 10 frames for a
        // first draw instead of clicking at the origin.
        Assert.True(ProgramDriver.RunUntil(() => ((UnityEngine.Rect)bounds.GetValue(control)).width > 0, 10), "control was never drawn");
        UnityEngine.Rect r = (UnityEngine.Rect)bounds.GetValue(control);
        // Clicks the centre: a rect at x=100, y=50, width 40, height 20 gives a click at (120,
        // 60).
        HostLoop.Click(r.x + r.width / 2, r.y + r.height / 2);
        // Two frames after the click let its effect show before the caller reads any state.
        HostLoop.RunFrames(2);
    }

    static void OpenSettings()
    {
        ProgramDriver.ToMainMenu();
        // The null check comes first because the button may not exist yet; the wait allows up to
        // 30 frames.
        Assert.True(ProgramDriver.RunUntil(() => GameDisplay.Instance.btnSettings != null && GameDisplay.Instance.btnSettings.IsVisible, 30));
        ProgramDriver.Click(GameDisplay.Instance.btnSettings);
        Assert.True(SettingsMenu.Instance.IsVisible);
    }

    static T Field<T>(object owner, string name)
    {
        // Only non-public instance fields are looked up; a wrong name gives a null FieldInfo and a
        // NullReferenceException here.
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }

    /// <summary>A toggle changed on the settings window's audio tab and saved is in the file a new start reads.</summary>
    [Fact]
    public void ASettingSavedInTheSettingsWindowIsReadBackAtTheNextStart()
    {
        OpenSettings();
        // The test flips whatever value the run starts with, so it passes either way.
        bool before = Game.Instance.GameSettings.DisableMusic;
        ProgramDriver.ClickButton(SettingsMenu.Instance, "SettingsWindowTab_Audio");
        ClickControl(Field<ZenmevelToggle>(SettingsMenu.Instance, "disableMusicToggle"));
        ProgramDriver.ClickButton(SettingsMenu.Instance, "Save");
        Assert.True(ProgramDriver.RunUntil(() => MainMenu.Instance.IsVisible, 10));
        Assert.Equal(!before, Game.Instance.GameSettings.DisableMusic);
        // LoadFromDisk reads the file again, so this proves the saved file, not the in-memory
        // settings.
        Assert.Equal(!before, GameSettings.LoadFromDisk().DisableMusic);
        Assert.False(GameSettings.LoadFromDisk().GameHasNotBeenRunBefore);
    }
    /// <summary>Starts a quick game: bound keys act in play (on the title screen Game.ShouldDisableInput holds them back).</summary>
    static void StartQuickGame()
    {
        ProgramDriver.ToMainMenu();
        ProgramDriver.ClickButton(MainMenu.Instance, "MainMenuSinglePlayer");
        ProgramDriver.ClickButton(SinglePlayerMenu.Instance, "SinglePlayer_QuickGame");
        ProgramDriver.ClickButton(QuickGameMenu.Instance, "Play");
        // A quick game can take many frames to build, hence the 300-frame limit.
        Assert.True(ProgramDriver.RunUntil(() => Game.Instance.CurrentGameBoard != null && Game.Instance.RunStatus == RunStatus.Running, 300), "no running board");
    }

    /// <summary>
    /// A missing folder counts as 0, so a count taken before the first screenshot still works.
    /// </summary>
    static int Screenshots() { return Directory.Exists(Data("Screenshots")) ? Directory.GetFiles(Data("Screenshots"), "*.png").Length : 0; }

    /// <summary>
    /// The bindings window rebinds the screenshot key (captured from the keyboard; Cancel puts the old key
    /// back), Save writes the bindings, the new key works, and that file kept as a set under SavedInputBindingSets/ loads back.
    /// </summary>
    [Fact]
    public void AKeyRebindIsSavedWorksAndLoadsBackAsASet()
    {
        OpenSettings();
        ProgramDriver.ClickButton(SettingsMenu.Instance, "Settings_KeyBindingsH");
        Assert.True(InputBindingsMenu.Instance.IsVisible);
        InputBindings bindings = Game.Instance.GameSettings.Bindings;
        InputBindings.InputKeyBinding binding = bindings.Bindings[KeyBind.TakeScreenshot];
        // The binding's tab is the visible context whose list holds it; its key gives the tab
        // button's name.
        var list = bindings.BindingsByVisibleContext.First(kv => kv.Value.Contains(binding));
        ProgramDriver.ClickButton(InputBindingsMenu.Instance, "InputBindingsWindowTab_Name_" + list.Key);
        // The tab shows bindings in pages of 15, so ">" is clicked index/15 times: index 32 takes
        // 2 clicks, to the page holding rows 30 to 44.
        for (int i = 0; i < list.Value.IndexOf(binding) / 15; i++)
            ProgramDriver.Click(ProgramDriver.Controls(InputBindingsMenu.Instance).OfType<ZenmevelButton>().First(b => b.GetText() == ">"));
        // Only the rows of the page now shown are in this list, which is why the paging above
        // comes first.
        var row = Field<IList>(InputBindingsMenu.Instance, "visibleInputBindingControlSets").Cast<InputBindingLineItemControlSet>().First(r => r.Binding == binding);
        UnityEngine.KeyCode original = binding.KeyboardKey1;
        ProgramDriver.Click(row.OpenBindEditorWindowButton);
        ProgramDriver.Click(Field<ZenmevelButton>(EditInputBindingWindow.Instance, "primaryKeyboardChangeButton"));
        // F10 is captured into the editor, then Cancel must restore the key that was there before.
        HostLoop.Key("F10");
        ProgramDriver.ClickButton(EditInputBindingWindow.Instance, "Cancel");
        Assert.Equal(original, binding.KeyboardKey1);
        ProgramDriver.Click(row.OpenBindEditorWindowButton);
        ProgramDriver.Click(Field<ZenmevelButton>(EditInputBindingWindow.Instance, "primaryKeyboardChangeButton"));
        HostLoop.Key("F11");
        // The captured key is on the binding at once, before Save.
        Assert.Equal(UnityEngine.KeyCode.F11, binding.KeyboardKey1);
        ProgramDriver.ClickButton(EditInputBindingWindow.Instance, "Save");
        // Bindings are stored one per line, as "KeyBinding:" name "|" key "|" and further fields.
        Assert.Contains("KeyBinding:TakeScreenshot|F11|", File.ReadAllText(Data("InputBindings.dat")));
        Assert.Equal(UnityEngine.KeyCode.F11, GameSettings.LoadFromDisk().Bindings.Bindings[KeyBind.TakeScreenshot].KeyboardKey1);

        Directory.CreateDirectory(Data("SavedInputBindingSets"));
        // A copy of the saved file becomes a named set the Load Saved Bindings button can offer.
        File.Copy(Data("InputBindings.dat"), Data("SavedInputBindingSets/Mine.dat"), true);
        ProgramDriver.ClickButton(InputBindingsMenu.Instance, "Back");
        ProgramDriver.ClickButton(SettingsMenu.Instance, "Cancel");
        StartQuickGame();
        int before = Screenshots();
        HostLoop.Key("F11");
        // Five frames are enough for the rebound key to write a file while the game runs.
        Assert.True(ProgramDriver.RunUntil(() => Screenshots() > before, 5), "F11 took no screenshot");

        // The key is moved to F12 in memory only, so loading the saved set has to change it back
        // to F11 to pass.
        bindings.ReassignBinding(KeyBind.TakeScreenshot, UnityEngine.KeyCode.F12, binding.KeyboardKey2, binding.KeyboardModifierKey1, binding.KeyboardModifierKey2, binding.MouseKey, binding.JoystickKey, binding.Axis, binding.AxisNoiseCancelingIndex);
        OpenSettings();
        ProgramDriver.ClickButton(SettingsMenu.Instance, "Settings_KeyBindingsH");
        ProgramDriver.ClickButton(InputBindingsMenu.Instance, "LoadSavedBindings");
        ProgramDriver.ClickButton(ConfirmPopup.Instance, "OK");
        Assert.Equal(UnityEngine.KeyCode.F11, binding.KeyboardKey1);
        // Leaves the screenshot key on F12 in memory, the key F12WritesAScreenshot presses.
        bindings.ReassignBinding(KeyBind.TakeScreenshot, UnityEngine.KeyCode.F12, binding.KeyboardKey2, binding.KeyboardModifierKey1, binding.KeyboardModifierKey2, binding.MouseKey, binding.JoystickKey, binding.Axis, binding.AxisNoiseCancelingIndex);
    }

    /// <summary>F12 in play writes a PNG under Screenshots/.</summary>
    [Fact]
    public void F12WritesAScreenshot()
    {
        StartQuickGame();
        // Clearing the folder first makes the count exactly one screenshot.
        if (Directory.Exists(Data("Screenshots"))) Directory.Delete(Data("Screenshots"), true);
        HostLoop.Key("F12");
        Assert.Equal(1, Screenshots());
        byte[] png = File.ReadAllBytes(Directory.GetFiles(Data("Screenshots"))[0]);
        // These four bytes open every PNG file.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4).ToArray());
    }
    internal static void TypeInto(AbstractZenmevelControl textbox, string text)
    {
        ClickControl(textbox);
        // Twenty-one backspaces clear up to 21 characters; longer text already in the box would
        // keep its start.
        for (int i = 0; i < 21; i++) HostLoop.Key("Backspace");
        HostLoop.Type(text);
        // One frame lets the box take the typed text before the caller reads or saves it.
        HostLoop.RunFrames(1);
    }

    /// <summary>A key the licence check refuses leaves trial mode on with the refusal popup; Buy opens the vendor address.</summary>
    [Fact]
    public void ARefusedLicenceKeyLeavesTrialModeOn()
    {
        ProgramDriver.ToMainMenu();
        Assert.True(ProgramDriver.RunUntil(() => GameDisplay.Instance.btnLicenseKey.IsVisible, 30));
        ProgramDriver.Click(GameDisplay.Instance.btnLicenseKey);
        Assert.True(LicenseKeyMenu.Instance.IsVisible);
        TypeInto(Field<ZenmevelTextbox>(LicenseKeyMenu.Instance, "licenseKeyTextbox"), "1234-5678-9012-3456");
        ProgramDriver.ClickButton(LicenseKeyMenu.Instance, "UnlockFullVersion");
        // A refused key keeps trial mode on and stores no key at all.
        Assert.True(Game.Instance.IsTrialModeLocal);
        Assert.Equal("", Game.Instance.GameSettings.LicenseKey);
        // The refusal may show in any window, so every visible window's labels are searched for
        // the localized text.
        Assert.True(ProgramDriver.RunUntil(() => ProgramDriver.VisibleWindows().Any(w => ProgramDriver.Controls(w).OfType<ZenmevelLabel>().Any(l => l.GetText() == Language.Current.GetValue("InvalidLicenseKeyB"))), 10));
        ProgramDriver.ToMainMenu();
        ProgramDriver.Click(GameDisplay.Instance.btnLicenseKey);
        ProgramDriver.ClickButton(LicenseKeyMenu.Instance, "BuyFullVersion");
        // Buy opens the vendor address through the engine host, whose last opened URL is checked.
        Assert.Equal(Startup.VendorURL, UnityEngine.EngineHost.OpenedUrls.Last());
    }

    /// <summary>The players window saves a name, a handicap and the board assignment into the settings file.</summary>
    [Fact]
    public void ThePlayersWindowSavesNamesAndHandicaps()
    {
        ProgramDriver.ToMainMenu();
        Assert.True(ProgramDriver.RunUntil(() => GameDisplay.Instance.btnNumberOfPlayers.IsVisible, 30));
        ProgramDriver.Click(GameDisplay.Instance.btnNumberOfPlayers);
        Assert.True(PlayerPreferencesMenu.Instance.IsVisible);
        // The '|' typed here is not in the saved name; '|' separates fields in the stored
        // preferences, as "Ann|1|-20|0" below shows.
        TypeInto(Field<ZenmevelTextbox>(PlayerPreferencesMenu.Instance, "primaryPlayerName"), "Zed|");
        Field<ZenmevelHorizontalSlider<int>>(PlayerPreferencesMenu.Instance, "primaryPlayerHandicap").SetSelectedItem(-50);
        ClickControl(Field<ZenmevelToggle>(PlayerPreferencesMenu.Instance, "mouseAssignedToLeftBoardToggle"));
        // The toggle's state is read after the click, so the expected value holds whatever the
        // start state was.
        bool mouseLeft = Field<ZenmevelToggle>(PlayerPreferencesMenu.Instance, "mouseAssignedToLeftBoardToggle").GetIsOn();
        ProgramDriver.ClickButton(PlayerPreferencesMenu.Instance, "Save");
        PlayerPreferences saved = GameSettings.LoadFromDisk().PlayerPreferencesList[0];
        Assert.Equal("Zed", saved.PlayerName);
        Assert.Equal(-50, saved.HandicapPercent);
        Assert.Equal(mouseLeft, GameSettings.LoadFromDisk().MouseAssignedToLeftBoard);
        // The saved list holds two entries, the primary player and the secondary one.
        Assert.Equal(2, GameSettings.LoadFromDisk().PlayerPreferencesList.Count);
    }

    /// <summary>
    /// The profile window (nothing in the program opens it) adds a profile under Save/, lists it
    /// from the same folder, loads it and deletes it.
    /// </summary>
    [Fact]
    public void AProfileIsAddedListedLoadedAndDeleted()
    {
        ProgramDriver.ToMainMenu();
        // The window is shown by setting it visible directly, with two frames for it to draw.
        LoadProfileWindow.Instance.IsVisible = true;
        HostLoop.RunFrames(2);
        // The name popup may already be up when the window shows; otherwise AddNew opens it.
        if (!TextboxInputPopupDark.Instance.IsVisible) ProgramDriver.ClickButton(LoadProfileWindow.Instance, "AddNew");
        TypeInto(Field<ZenmevelTextbox>(TextboxInputPopupDark.Instance, "txtInput"), "Tester");
        ProgramDriver.ClickButton(TextboxInputPopupDark.Instance, "OK");
        Assert.True(File.Exists(Data("Save/Tester.profile")));
        Assert.Equal("Tester", GameSettings.LoadFromDisk().LastProfileNameSelected);

        // Clearing the current profile makes the later NotNull check prove that Load set it.
        Game.Instance.CurrentLocalPlayerProfile = null;
        LoadProfileWindow.Instance.IsVisible = true;
        HostLoop.RunFrames(2);
        var list = Field<ZenmevelButtonToggleSet<string>>(LoadProfileWindow.Instance, "profileToggleSet");
        Assert.Contains("Tester", list.GetItems());
        // The profile is selected in the toggle set directly rather than by a click.
        list.AddSelectedItem("Tester");
        ProgramDriver.ClickButton(LoadProfileWindow.Instance, "Load");
        Assert.NotNull(Game.Instance.CurrentLocalPlayerProfile);

        LoadProfileWindow.Instance.IsVisible = true;
        HostLoop.RunFrames(2);
        list.AddSelectedItem("Tester");
        ProgramDriver.ClickButton(LoadProfileWindow.Instance, "Delete");
        // Deleting asks for confirmation first; only OK removes the file.
        ProgramDriver.ClickButton(ConfirmPopup.Instance, "OK");
        Assert.False(File.Exists(Data("Save/Tester.profile")));
    }

    /// <summary>The help window opens the wiki address, and says so when the manual file is missing.</summary>
    [Fact]
    public void HelpOpensTheWikiAndReportsAMissingManual()
    {
        ProgramDriver.ToMainMenu();
        ProgramDriver.ClickButton(MainMenu.Instance, "MainMenuTutorials");
        ProgramDriver.ClickButton(TutorialsMenu.Instance, "TutorialsMenu_OtherHelp");
        ProgramDriver.ClickButton(OtherHelpMenu.Instance, "OtherHelpMenu_OnlineWiki");
        Assert.StartsWith("http://wiki.example/", UnityEngine.EngineHost.OpenedUrls.Last());
        ProgramDriver.ClickButton(OtherHelpMenu.Instance, "OtherHelpMenu_GameManual");
        // With no manual file in the work folder, the menu shows its error label instead of
        // opening one.
        Assert.True(ProgramDriver.RunUntil(() => ProgramDriver.VisibleWindows().Any(w => ProgramDriver.Controls(w).OfType<ZenmevelLabel>().Any(l => l.GetText() == Language.Current.GetValue("OtherHelpMenu_GameManualError"))), 10));
    }

    /// <summary>A numbered zip in RuntimeData/updates/ (as the start-up scan lists it) is unpacked over the base folder and removed.</summary>
    [Fact]
    public void AnUpdateZipIsUnpackedAndRemoved()
    {
        ProgramDriver.ToMainMenu();
        // The update is named by its number, 7, in the updates folder.
        string zip = Configuration.CurrentParentGameUpdatesDirectory + "7.zip";
        using (var archive = System.IO.Compression.ZipFile.Open(zip, System.IO.Compression.ZipArchiveMode.Create))
        using (var writer = new StreamWriter(archive.CreateEntry("UpdateProof.txt").Open()))
            writer.Write("v7");
        // Adding the number to the list stands for the start-up scan finding the file; the program
        // then unpacks and deletes it within 60 frames.
        Configuration.CurrentUpdatesListIndexes.Add(7);
        Assert.True(ProgramDriver.RunUntil(() => !File.Exists(zip), 60), "zip not unpacked");
        // Entries land at the work folder's root, not in RuntimeData.
        Assert.Equal("v7", File.ReadAllText(Path.Combine(ProgramDriver.WorkFolder, "UpdateProof.txt")));
    }

    /// <summary>
    /// "1", "True" and "true" read as true; every other text here, "yes" included, reads as false.
    /// </summary>
    [Theory]
    [InlineData("1", true)]
    [InlineData("True", true)]
    [InlineData("true", true)]
    [InlineData("0", false)]
    [InlineData("False", false)]
    [InlineData("yes", false)]
    public void ReadBoolTakesBothForms(string text, bool expected)
    {
        Assert.Equal(expected, Configuration.ReadBool(text));
    }

    /// <summary>What the serializer writes reads back; a line that cannot be read drops the file, and loading then falls back to defaults.</summary>
    [Fact]
    public void SettingsRoundTripAndABadFileFallsBackToDefaults()
    {
        ProgramDriver.ToMainMenu();
        // Every value set here differs from a default, so a field the reader dropped would show in
        // the text compare below.
        GameSettings g = new GameSettings { LicenseKey = "abc", GuidedTourStage = -1, NetworkPort = 4000, BattleSpeed = 1.5f, LastProfileNameSelected = "P" };
        g.PlayerPreferencesList.Add(PlayerPreferences.DeserializeFromString("Ann|1|-20|0"));
        g.LastSelectedGameStyles.Add((GameStyle)1);
        g.OptOutStatuses[2] = true;
        var sb = new System.Text.StringBuilder();
        g.WriteStateToStringBuilder(sb);
        // Splitting on '\n' and trimming '\r' makes this read either line ending.
        GameSettings r = GameSettings.DeserializeFromLines(sb.ToString().Split('\n').Select(l => l.TrimEnd('\r')).ToArray());
        // Writing the read-back settings gives the same text, so every written field was read
        // back.
        Assert.Equal(sb.ToString(), WriteState(r));
        Assert.Equal("Ann", r.PlayerPreferencesList.Single().PlayerName);

        // A line the reader cannot take makes the whole result null rather than partial settings.
        Assert.Null(GameSettings.DeserializeFromLines(new[] { "NetworkPort2:many" }));
        string path = Data("Settings.dat"), kept = File.ReadAllText(path);
        File.WriteAllText(path, "GuidedTourStage:x");
        // With an unreadable file, loading gives default settings, whose guided tour stage is 1.
        Assert.Equal(1, GameSettings.LoadFromDisk().GuidedTourStage);
        // The real settings file is put back for the tests that follow.
        File.WriteAllText(path, kept);
    }

    static string WriteState(GameSettings g) { var sb = new System.Text.StringBuilder(); g.WriteStateToStringBuilder(sb); return sb.ToString(); }

    /// <summary>The name typed after the multiplayer menu's "Change name" is the one that menu shows and the settings keep.</summary>
    [Fact]
    public void TheNameTypedFromTheMultiplayerMenuIsTheNetworkName()
    {
        ProgramDriver.ToMainMenu();
        ProgramDriver.ClickButton(MainMenu.Instance, "MainMenuMultiplayer");
        ProgramDriver.ClickButton(MultiplayerMenu.Instance, "MultiplayerMenuChangeName");
        TypeInto(Field<ZenmevelTextbox>(PlayerPreferencesMenu.Instance, "primaryPlayerName"), "Ada");
        ProgramDriver.ClickButton(PlayerPreferencesMenu.Instance, "Save");
        Assert.True(MultiplayerMenu.Instance.IsVisible);
        // The label is the localized prefix followed by the name.
        Assert.Equal(Language.Current.GetValue("MultiplayerMenuPlayerName") + "Ada", MultiplayerMenu.Instance.lblNetworkPlayerName.GetText());
        Assert.Equal("Ada", GameSettings.LoadFromDisk().NetworkPlayerName);
    }

    /// <summary>A second local player saved in the players window is there when a start reads that file: title button and two boards.</summary>
    [Fact]
    public void ASavedSecondLocalPlayerIsThereAfterARestart()
    {
        ProgramDriver.ToMainMenu();
        string twoPlayers = null;
        // The first pass saves two players and keeps that file; the second saves one, so the run
        // goes on with one player.
        foreach (bool on in new[] { true, false }) // saved with two players, then this run goes back to one
        {
            Assert.True(ProgramDriver.RunUntil(() => GameDisplay.Instance.btnNumberOfPlayers.IsVisible, 30));
            ProgramDriver.Click(GameDisplay.Instance.btnNumberOfPlayers);
            ZenmevelToggle second = Field<ZenmevelToggle>(PlayerPreferencesMenu.Instance, "secondaryPlayerIsEnabled");
            // The toggle is clicked only when its state differs from the one wanted for this pass.
            if (second.GetIsOn() != on) ClickControl(second);
            ProgramDriver.ClickButton(PlayerPreferencesMenu.Instance, "Save");
            if (on) twoPlayers = File.ReadAllText(Data("Settings.dat"));
        }
        string onePlayer = File.ReadAllText(Data("Settings.dat"));
        try
        {
            File.WriteAllText(Data("Settings.dat"), twoPlayers);
            // Reloading and assigning the settings is how a new start would take this file.
            Game.Instance.GameSettings = GameSettings.LoadFromDisk(); // as Startup loads it
            // The title button's text follows the loaded settings within 10 frames.
            Assert.True(ProgramDriver.RunUntil(() => GameDisplay.Instance.btnNumberOfPlayers.GetText() == Language.MainMenuPlayers2Local, 10));
            StartQuickGame();
            // Two local players give two boards in a quick game.
            Assert.Equal(2, Game.Instance.GameBoards.Count);
        }
        finally
        {
            // The one-player file and settings come back even if an assertion above failed.
            File.WriteAllText(Data("Settings.dat"), onePlayer);
            Game.Instance.GameSettings = GameSettings.LoadFromDisk();
        }
    }

    /// <summary>The windowed size typed in the settings window is applied and read back at the next start.</summary>
    [Fact]
    public void TheWindowedSizeIsKeptInTheSettingsFile()
    {
        OpenSettings();
        ProgramDriver.ClickButton(SettingsMenu.Instance, "SettingsWindowTab_Graphics");
        TypeInto(Field<ZenmevelTextbox>(SettingsMenu.Instance, "gameWindowWidthTextbox"), "1100");
        TypeInto(Field<ZenmevelTextbox>(SettingsMenu.Instance, "gameWindowHeightTextbox"), "700");
        ProgramDriver.ClickButton(SettingsMenu.Instance, "Save");
        try
        {
            // Save applies the typed size to the running window at once.
            Assert.Equal(1100, UnityEngine.Screen.width);
            Assert.Equal(700, GameSettings.LoadFromDisk().WindowedWindowHeight);
            Assert.Equal(1100, GameSettings.LoadFromDisk().WindowedWindowWidth);
        }
        finally
        {
            // The window is put back to 1024 by 768 and applied again so later tests draw at that
            // size.
            Game.Instance.GameSettings.WindowedWindowWidth = 1024;
            Game.Instance.GameSettings.WindowedWindowHeight = 768;
            Game.Instance.GameSettings.SaveToDisk();
            Startup.SetScreenResolution();
        }
    }
}
