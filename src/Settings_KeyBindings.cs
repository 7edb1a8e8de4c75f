/// <summary>
/// Singleton settings window listing every KeyBind from Escape up to Length in a scrollable grid,
/// one row per bind, with dropdowns for the keyboard key, two modifiers and a mouse key.
/// SubclassInit builds the controls and the dropdown array; SubclassPreShow then loads the current
/// bindings into them, so it depends on the array already existing. Save writes every row back and
/// saves the settings to disk, while Back returns without saving; both reopen the settings menu.
/// </summary>
public class Settings_KeyBindings : AbstractZenmevelWindow {
    public const int Function_Width = 330;
    public const int KeyboardKey_Width = 105;
    public const int KeyboardMod1_Width = 105;
    public const int KeyboardMod2_Width = 105;
    public const int MouseKey_Width = 90;
    public const int JoystickKey_Width = 130;


    #region Initialization and Data Loading
    private Settings_KeyBindings() {}
    private const int RowHeight = ZenmevelButton.DEFAULT_LINE_HEIGHT, RowMargin = 2;

    protected override void SubclassInit() {
        ToolbarText = Language.Current.GetValue("Settings_KeyBindingsH");
        SetBounds(new UnityEngine.Rect(0, 0, 790, 550));

        BeginRow();
            AddLabel(Settings_KeyBindings.Function_Width, RowHeight, Language.Current.GetValue("Function"));
            AddLabel(Settings_KeyBindings.KeyboardKey_Width, RowHeight, Language.Current.GetValue("KeyboardKey"));
            AddLabel(Settings_KeyBindings.KeyboardMod1_Width, RowHeight, Language.Current.GetValue("KeyboardMod1"));
            AddLabel(Settings_KeyBindings.KeyboardMod2_Width, RowHeight, Language.Current.GetValue("KeyboardMod2"));
            AddLabel(Settings_KeyBindings.MouseKey_Width, RowHeight, Language.Current.GetValue("MouseKey"));
        EndRow();
        // Rows are indexed (int)bind - 1 and the array holds Length-1 rows, so the loops starting
        // at Escape fill exactly those rows, one per bind.
        keyBindingSelects = new ZenmevelSingleSelectDropdown<UnityEngine.KeyCode>[(int)KeyBind.Length - 1, (int)KeyBindingPart.Length];

        int Height = RowHeight;
        int RowsHeight = Height + RowMargin;
        int YPos = RowHeight;
        // Content height reserves Length+1 rows of RowHeight plus the 2-pixel margin, so a Length
        // of 20 reserves 21 rows.
        BeginVerticallyScrollableArea(0, RowHeight, 786, 410, ((int)KeyBind.Length + 1) * RowsHeight);
            for(KeyBind i = KeyBind.Escape; i < KeyBind.Length; i++) {
                BeginRow();
                    ZenmevelLabel l = AddLabel(Function_Width, Height, Language.Current.GetValue("KB_" + i.ToString()));
                    // The key is built as a fresh local on each pass, so every label's delegate
                    // keeps its own bind's tooltip key; nothing shows if the language lacks that
                    // key.
                    string locaStringForDelegate = "KB_" + i.ToString() + "_ToolTip";
                    l.SetMouseoverDelegate(delegate() {
                        if(Language.Current.Contains(locaStringForDelegate)) ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue(locaStringForDelegate));
                    });
                    keyBindingSelects[(int)i - 1, (int)KeyBindingPart.KEYBOARD_KEY] = AddSingleSelect(Settings_KeyBindings.KeyboardKey_Width, YPos, InputBindings.KeyboardKeys, null, InputBindings.GetKeyCodeText);
                    keyBindingSelects[(int)i - 1, (int)KeyBindingPart.KEYBOARD_MODIFIER_1] = AddSingleSelect(Settings_KeyBindings.KeyboardMod1_Width, YPos, InputBindings.KeyboardModifierKeys, null, InputBindings.GetKeyCodeText);
                    keyBindingSelects[(int)i - 1, (int)KeyBindingPart.KEYBOARD_MODIFIER_2] = AddSingleSelect(Settings_KeyBindings.KeyboardMod2_Width, YPos, InputBindings.KeyboardModifierKeys, null, InputBindings.GetKeyCodeText);
                    keyBindingSelects[(int)i - 1, (int)KeyBindingPart.MOUSE_KEY] = AddSingleSelect(Settings_KeyBindings.MouseKey_Width, YPos, InputBindings.MouseKeys, null, InputBindings.GetKeyCodeText);
                EndRow();
            }
        EndVerticallyScrollableArea();

        // The reset runs only after the confirm popup is accepted; the null third argument gives
        // no action on cancel.
        AddButton(200, RowHeight, Language.Current.GetValue("Settings_KeyBindings_ResetToDefaults"), delegate {
            ConfirmPopup.Instance.Show(Language.Current.GetValue("Confirm_ResetKeyBindingsToDefault"), delegate {
                // Replaces the bindings object directly and saves nothing to disk; the dropdowns
                // are refreshed to show the defaults.
                Game.Instance.GameSettings.Bindings = InputBindings.CreateDefaultInputBindings();
                SubclassPreShow();
            }, null);
        });
        BeginRow();
        AddButton(70, RowHeight, Language.Current.GetValue("Back"), delegate {
            ZenmevelGUIManager.Instance.HideAllWindows();
            // Set before showing so the settings menu keeps its current state instead of
            // rebuilding.
            SettingsMenu.Instance.DoNotReinitializeOnNextPreShow = true;
            ZenmevelGUIManager.Instance.ShowWindow(SettingsMenu.Instance);
        });
        AddButton(70, RowHeight, Language.Current.GetValue("Save"), delegate {
            for(KeyBind i = KeyBind.Escape; i < KeyBind.Length; i++) {
                // Selections are read back with the same index layout that SubclassInit filled and
                // SubclassPreShow set.
                UnityEngine.KeyCode key = keyBindingSelects[(int)i - 1, (int)KeyBindingPart.KEYBOARD_KEY].GetSelectedItem();
                UnityEngine.KeyCode keyModifier1 = keyBindingSelects[(int)i - 1, (int)KeyBindingPart.KEYBOARD_MODIFIER_1].GetSelectedItem();
                UnityEngine.KeyCode keyModifier2 = keyBindingSelects[(int)i - 1, (int)KeyBindingPart.KEYBOARD_MODIFIER_2].GetSelectedItem();
                UnityEngine.KeyCode mouseKey = keyBindingSelects[(int)i - 1, (int)KeyBindingPart.MOUSE_KEY].GetSelectedItem();

                // Every bind is rewritten, including unchanged ones; the parts this window does not
                // show (second key, joystick, axis) keep their current values.
                InputBindings.InputKeyBinding current = Game.Instance.GameSettings.Bindings.Bindings[i];
                Game.Instance.GameSettings.Bindings.ReassignBinding(i, key, current.KeyboardKey2, keyModifier1, keyModifier2, mouseKey, current.JoystickKey, current.Axis, current.AxisNoiseCancelingIndex);
            }
            // Saved once, after every bind has been reassigned.
            Game.Instance.GameSettings.SaveToDisk();
            ZenmevelGUIManager.Instance.HideAllWindows();
            SettingsMenu.Instance.DoNotReinitializeOnNextPreShow = true;
            ZenmevelGUIManager.Instance.ShowWindow(SettingsMenu.Instance);
        });
        EndRow();
        CenterWindow();
    }

    /// <summary>
    /// Runs on each show and after a reset, so any unsaved dropdown edits are replaced by the
    /// values in Bindings.
    /// </summary>
    protected override void SubclassPreShow() {
        for(KeyBind i = KeyBind.Escape; i < KeyBind.Length; i++) {
            InputBindings.InputKeyBinding keyBinding = Game.Instance.GameSettings.Bindings.Bindings[i];

            keyBindingSelects[(int)i - 1, (int)KeyBindingPart.KEYBOARD_KEY].SetSelectedItem(keyBinding.KeyboardKey1);
            keyBindingSelects[(int)i - 1, (int)KeyBindingPart.KEYBOARD_MODIFIER_1].SetSelectedItem(keyBinding.KeyboardModifierKey1);
            keyBindingSelects[(int)i - 1, (int)KeyBindingPart.KEYBOARD_MODIFIER_2].SetSelectedItem(keyBinding.KeyboardModifierKey2);
            keyBindingSelects[(int)i - 1, (int)KeyBindingPart.MOUSE_KEY].SetSelectedItem(keyBinding.MouseKey);
        }
    }
    #endregion

    #region Members
    /// <summary>
    /// Created eagerly through the private constructor; all access goes through this instance.
    /// </summary>
    public static Settings_KeyBindings Instance = new Settings_KeyBindings();
    private ZenmevelSingleSelectDropdown<UnityEngine.KeyCode>[,] keyBindingSelects = null;
    /// <summary>
    /// Length is not a real part; it gives the column count of keyBindingSelects.
    /// </summary>
    private enum KeyBindingPart {
        KEYBOARD_KEY,
        KEYBOARD_MODIFIER_1,
        KEYBOARD_MODIFIER_2,
        MOUSE_KEY,
        Length
    }

    #endregion
}
