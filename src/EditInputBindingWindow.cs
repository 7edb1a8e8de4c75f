/*
 * Edits one input binding in a dialog that has one button per key slot, a capture mode shared
 * through the game settings' Bindings, and Save and Cancel buttons. Show stores the binding and
 * snapshots its values. SubclassPreShow then rebuilds every control through SetUpControls, because
 * which rows exist depends on the binding's context and axis. Clicking a slot button sets
 * Bindings.CurrentMapping and CurrentMappingType to mark that slot as being captured; clicking it
 * again ends the capture, and a right click also clears the slot. SubclassPreRender refreshes
 * button texts and the prompt every frame from the binding itself.
 */
using System;
using UnityEngine;

public class EditInputBindingWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// The single shared instance, created through the private constructor.
    /// </summary>
    public static EditInputBindingWindow Instance = new EditInputBindingWindow();

    /// <summary>
    /// The binding being edited, changed in place as keys are captured. Show must set it before
    /// SetUpControls runs, because that method reads it without a null check.
    /// </summary>
    public InputBindings.InputKeyBinding bindingToEdit;

    private ZenmevelLabel bindingNameLabel;
    private ZenmevelLabel bindingDescriptionLabel;
    private ZenmevelButton primaryKeyboardChangeButton;
    private ZenmevelButton alternateKeyboardChangeButton;
    private ZenmevelButton keybordModifier1ChangeButton;
    private ZenmevelButton keybordModifier2ChangeButton;
    private ZenmevelButton mouseChangeButton;
    private ZenmevelButton joystickChangeButton;
    private ZenmevelButton axisChangeButton;
    private ZenmevelHorizontalSlider<int> axisNoiseCancelingIndexSlider;
    /// <summary>
    /// The prompt label is visible only while CurrentMapping is this binding; SubclassPreRender
    /// picks its text.
    /// </summary>
    private ZenmevelLabel changingMessageLabel;

    /// <summary>
    /// Values captured in Show that Cancel restores; a finished capture, which calls SubclassPreShow
    /// again, leaves them as they were when the dialog opened.
    /// </summary>
    private KeyCode temporaryKeyboardModifier1;
    private KeyCode temporaryKeyboardModifier2;
    private KeyCode temporaryPrimaryKey;
    private KeyCode temporaryAlternateKey;
    private KeyCode temporaryMouseKey;
    private KeyCode temporaryJoystickKey;
    private CustomAxis temporaryAxis;
    private int temporaryAxisNoiseCancelingIndex;

    private EditInputBindingWindow()
    {
        this.AllowsDragging = false;
        this.SuppressesGameHUD = true;
    }

    /// <summary>
    /// The time the last capture ended. The mouse button ignores clicks within 500 ms of it.
    /// </summary>
    private DateTime LastMappingEnded = DateTime.Now;

    protected override void SubclassReinitializeForNewGame()
    {
    }

    /// <summary>
    /// No controls are built here. Which rows appear depends on the binding, so SetUpControls
    /// rebuilds them on every SubclassPreShow.
    /// </summary>
    protected override void SubclassInit() {
    }

    private void SetUpControls()
    {
        // Clears the previous layout first, so a rebuild after a capture, or for another binding,
        // does not stack controls.
        this.ClearAndResetWindowContent();
        this.ToolbarText = Language.Current.GetValue("WindowHeader_EditInputBinding");
        this.bindingNameLabel = this.AddLabel(700, 20, string.Empty, BitmapFontType.ZektonWhiteBold, 14f);
        this.bindingNameLabel.InnerColor = ColorMath.LightYellow;
        this.bindingDescriptionLabel = this.AddLabel(700, 180, string.Empty, BitmapFontType.ZektonWhiteBold, 12f);
        this.AddLabel(20, 30, string.Empty);
        this.BeginRow();
        this.AddLabel(200, 20, Language.Current.GetValue("EditInputBinding_PrimaryKey"), BitmapFontType.ZektonWhiteBold, 14f);
        this.primaryKeyboardChangeButton = this.AddButton(200, 26, string.Empty, delegate(bool a)
        {
            // Slot buttons do nothing when there is no binding or when the binding forbids
            // non-mouse keys.
            if (this.bindingToEdit == null || this.bindingToEdit.PreventNonMouseBinding)
            {
                return;
            }

            // A second click on the slot already being captured ends the capture; a right click
            // first sets the key to None. Example: while Keyboard1 is captured, right-clicking
            // this button sets KeyboardKey1 to None, then FinishMappingSelection rebuilds the
            // dialog.
            if (Game.Instance.GameSettings.Bindings.CurrentMapping == this.bindingToEdit && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.Keyboard1)
            {
                if (ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right)
                {
                    this.bindingToEdit.KeyboardKey1 = KeyCode.None;
                }

                this.FinishMappingSelection();
            }
            else
            {
                // Otherwise the click moves the shared capture to this binding and slot, replacing
                // any capture in progress.
                Game.Instance.GameSettings.Bindings.CurrentMapping = this.bindingToEdit;
                Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.Keyboard1;
            }
        });
        this.EndRow();
        this.BeginRow();
        this.AddLabel(200, 20, Language.Current.GetValue("EditInputBinding_AlternateKey"), BitmapFontType.ZektonWhiteBold, 14f);
        // Same click protocol as the primary button, applied to KeyboardKey2 and the Keyboard2
        // capture type.
        this.alternateKeyboardChangeButton = this.AddButton(200, 26, string.Empty, delegate(bool a)
        {
            if (this.bindingToEdit == null || this.bindingToEdit.PreventNonMouseBinding)
            {
                return;
            }

            if (Game.Instance.GameSettings.Bindings.CurrentMapping == this.bindingToEdit && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.Keyboard2)
            {
                if (ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right)
                {
                    this.bindingToEdit.KeyboardKey2 = KeyCode.None;
                }

                this.FinishMappingSelection();
            }
            else
            {
                Game.Instance.GameSettings.Bindings.CurrentMapping = this.bindingToEdit;
                Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.Keyboard2;
            }
        });
        this.EndRow();
        
        // Modifier rows exist only for bindings in the InGame context.
        if ( this.bindingToEdit.InputContext == InputContext.InGame )
        {
            this.BeginRow();
            this.AddLabel(200, 20, Language.Current.GetValue("EditInputBinding_Modifier1"), BitmapFontType.ZektonWhiteBold, 14f);
            // The modifier buttons follow the same protocol for KeyboardModifierKey1 and
            // KeyboardModifierKey2.
            this.keybordModifier1ChangeButton = this.AddButton(200, 26, string.Empty, delegate(bool a)
            {
                if (this.bindingToEdit == null || this.bindingToEdit.PreventNonMouseBinding)
                {
                    return;
                }

                if (Game.Instance.GameSettings.Bindings.CurrentMapping == this.bindingToEdit && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.KeyboardModifier1)
                {
                    if (ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right)
                    {
                        this.bindingToEdit.KeyboardModifierKey1 = KeyCode.None;
                    }

                    this.FinishMappingSelection();
                }
                else
                {
                    Game.Instance.GameSettings.Bindings.CurrentMapping = this.bindingToEdit;
                    Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.KeyboardModifier1;
                }
            });
            this.EndRow();
            this.BeginRow();
            this.AddLabel(200, 20, Language.Current.GetValue("EditInputBinding_Modifier2"), BitmapFontType.ZektonWhiteBold, 14f);
            this.keybordModifier2ChangeButton = this.AddButton(200, 26, string.Empty, delegate(bool a)
            {
                if (this.bindingToEdit == null || this.bindingToEdit.PreventNonMouseBinding)
                {
                    return;
                }

                if (Game.Instance.GameSettings.Bindings.CurrentMapping == this.bindingToEdit && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.KeyboardModifier2)
                {
                    if (ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right)
                    {
                        this.bindingToEdit.KeyboardModifierKey2 = KeyCode.None;
                    }

                    this.FinishMappingSelection();
                }
                else
                {
                    Game.Instance.GameSettings.Bindings.CurrentMapping = this.bindingToEdit;
                    Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.KeyboardModifier2;
                }
            });
            this.EndRow();
        }
        else
        {
            // The nulls let SubclassPreRender skip modifier buttons this layout does not have.
            this.keybordModifier1ChangeButton = null;
            this.keybordModifier2ChangeButton = null;
        }

        // The mouse row exists only for bindings outside the InGame context.
        if (this.bindingToEdit.InputContext != InputContext.InGame)
        {
            this.BeginRow();
            this.AddLabel(200, 20, Language.Current.GetValue("EditInputBinding_MouseKey"), BitmapFontType.ZektonWhiteBold, 14f);
            this.mouseChangeButton = this.AddButton(200, 26, string.Empty, delegate(bool a)
            {
                // The mouse slot checks PreventMouseBinding, not PreventNonMouseBinding like the
                // other slots.
                if (this.bindingToEdit == null || this.bindingToEdit.PreventMouseBinding)
                {
                    return;
                }

                // This button has no right-click clearing; a second click only ends the capture.
                if (Game.Instance.GameSettings.Bindings.CurrentMapping == this.bindingToEdit && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.Mouse)
                {
                    this.FinishMappingSelection();
                }
                else
                {
                    // A new mouse capture starts only when more than 500 ms have passed since the
                    // last capture ended. Example: a click 300 ms after FinishMappingSelection is
                    // ignored.
                    if ((DateTime.Now-LastMappingEnded).TotalMilliseconds>500)
                    {
                        Game.Instance.GameSettings.Bindings.CurrentMapping = this.bindingToEdit;
                        Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.Mouse;
                    }
                }
            });
            this.EndRow();
        }
        else
        {
            // Null, so SubclassPreRender skips the mouse button text.
            this.mouseChangeButton = null;
        }

        // Bindings with no axis get a joystick button row. Bindings with an axis get an axis
        // button and a noise-canceling slider instead.
        if ( this.bindingToEdit.Axis == CustomAxis.None )
        {
            this.BeginRow();
            this.AddLabel(200, 20, Language.Current.GetValue("EditInputBinding_JoystickKey"), BitmapFontType.ZektonWhiteBold, 14f);
            this.joystickChangeButton = this.AddButton(200, 26, string.Empty, delegate(bool a)
            {
                if (this.bindingToEdit == null || this.bindingToEdit.PreventNonMouseBinding)
                {
                    return;
                }

                if (Game.Instance.GameSettings.Bindings.CurrentMapping == this.bindingToEdit && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.JoystickOrAxis)
                {
                    // A right click clears both JoystickKey and Axis, because both share the
                    // JoystickOrAxis capture type.
                    if (ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right)
                    {
                        this.bindingToEdit.JoystickKey = KeyCode.None;
                        this.bindingToEdit.Axis = CustomAxis.None;
                    }

                    this.FinishMappingSelection();
                }
                else
                {
                    Game.Instance.GameSettings.Bindings.CurrentMapping = this.bindingToEdit;
                    Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.JoystickOrAxis;
                }
            });
            this.EndRow();
        }
        else
        {
            this.BeginRow();
            this.AddLabel(200, 20, Language.Current.GetValue("EditInputBinding_Axis"), BitmapFontType.ZektonWhiteBold, 14f);
            this.axisChangeButton = this.AddButton(200, 26, string.Empty, delegate(bool a)
            {
                if (this.bindingToEdit == null || this.bindingToEdit.PreventNonMouseBinding)
                {
                    return;
                }

                // Same protocol as the joystick button. If a right click clears Axis to None, the
                // rebuild in FinishMappingSelection replaces this row with the joystick row.
                if (Game.Instance.GameSettings.Bindings.CurrentMapping == this.bindingToEdit && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.JoystickOrAxis)
                {
                    if (ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right)
                    {
                        this.bindingToEdit.JoystickKey = KeyCode.None;
                        this.bindingToEdit.Axis = CustomAxis.None;
                    }

                    this.FinishMappingSelection();
                }
                else
                {
                    Game.Instance.GameSettings.Bindings.CurrentMapping = this.bindingToEdit;
                    Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.JoystickOrAxis;
                }
            });
            this.EndRow();
            this.BeginRow();
            this.AddLabel(200, 20, Language.Current.GetValue("EditInputBinding_AxisNoiseCanceling"), BitmapFontType.ZektonWhiteBold, 14f);
            // The slider's choices are indices 0 to 19, displayed as index times 0.05: index 10
            // shows 0.5 and index 19 shows 0.95.
            int[] items = new int[20];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = i;
            }

            this.axisNoiseCancelingIndexSlider = this.AddHorizontalSlider<int>(300, 20, 50, items, delegate(int value)
            {
                if (this.bindingToEdit != null)
                {
                    // The value is written to the binding at once; Cancel puts back the snapshot
                    // taken in Show.
                    this.bindingToEdit.AxisNoiseCancelingIndex = value;
                }
            },delegate(int value)
            {
                return (value * 0.05f).ToString();
            });
            this.axisNoiseCancelingIndexSlider.SetMouseoverDelegate(delegate()
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(
                    Language.Current.GetValue("EditInputBinding_AxisNoiseCanceling_Tooltip"),
                    TooltipLinePriorityType.Normal);
            });
            this.EndRow();
        }

        this.AddLabel(20, 30, string.Empty);
        // Holds the "press a key" prompt that SubclassPreRender fills while a capture is active.
        this.changingMessageLabel = this.AddLabel(350, 50, string.Empty);
        this.AddLabel(20, 30, string.Empty);

        this.BeginRow();
        this.AddButton(150, 26, Language.Current.GetValue("Cancel"), delegate(bool a)
        {
            // Ends any capture before restoring the values the binding had when the dialog opened.
            this.FinishMappingSelection();
            this.bindingToEdit.KeyboardKey1 = this.temporaryPrimaryKey;
            this.bindingToEdit.KeyboardKey2 = this.temporaryAlternateKey;
            this.bindingToEdit.KeyboardModifierKey1 = this.temporaryKeyboardModifier1;
            this.bindingToEdit.KeyboardModifierKey2 = this.temporaryKeyboardModifier2;

            // When mouse binding is prevented, MouseKey is forced to None instead of restored.
            if ( this.bindingToEdit.PreventMouseBinding )
            {
                this.bindingToEdit.MouseKey = KeyCode.None;
            }
            else
            {
                this.bindingToEdit.MouseKey = this.temporaryMouseKey;
            }

            this.bindingToEdit.JoystickKey = this.temporaryJoystickKey;
            this.bindingToEdit.Axis = this.temporaryAxis;
            this.bindingToEdit.AxisNoiseCancelingIndex = this.temporaryAxisNoiseCancelingIndex;
            this.ShouldBeDrawnNextGUIFrame = false;
            // Closing hands control back to the input bindings menu.
            InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        });
        this.AddLabel(20, 20, string.Empty);
        this.AddButton(150, 26, Language.Current.GetValue("Save"), delegate(bool a)
        {
            // Ends any capture first, so no slot is left pending when settings are written.
            this.FinishMappingSelection();

            // Moves a lone second modifier into the first slot. Example: Modifier1 None and
            // Modifier2 LeftShift become LeftShift and None.
            if ( this.bindingToEdit.KeyboardModifierKey1 == KeyCode.None && this.bindingToEdit.KeyboardModifierKey2 != KeyCode.None )
            {
                this.bindingToEdit.KeyboardModifierKey1 = this.bindingToEdit.KeyboardModifierKey2;
                this.bindingToEdit.KeyboardModifierKey2 = KeyCode.None;
            }
            // Writes all game settings, including the edited binding; the snapshot is not used.
            Game.Instance.GameSettings.SaveToDisk();
            this.ShouldBeDrawnNextGUIFrame = false;
            InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        });
        this.EndRow();
        this.SetFromControls();
    }

    protected override void SubclassPreShow()
    {
        // Controls are rebuilt before the labels are filled, because SetUpControls creates new
        // label objects.
        this.SetUpControls();
        KeyBindData keyBindData = KeyBindData.GetDataForBind(this.bindingToEdit.Bind);
        this.bindingNameLabel.SetText(keyBindData.Name);
        this.bindingDescriptionLabel.SetText(keyBindData.Description);
    }

    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        // Button texts are read from the binding every frame, so a captured key shows without a
        // rebuild.
        this.primaryKeyboardChangeButton.SetText(InputBindings.GetKeyCodeText(this.bindingToEdit.KeyboardKey1));
        this.alternateKeyboardChangeButton.SetText(InputBindings.GetKeyCodeText(this.bindingToEdit.KeyboardKey2));
        if (this.keybordModifier1ChangeButton != null)
        {
            this.keybordModifier1ChangeButton.SetText(InputBindings.GetKeyCodeText(this.bindingToEdit.KeyboardModifierKey1));
        }

        if (this.keybordModifier2ChangeButton != null)
        {
            this.keybordModifier2ChangeButton.SetText(InputBindings.GetKeyCodeText(this.bindingToEdit.KeyboardModifierKey2));
        }
        if (this.mouseChangeButton != null)
        {
            this.mouseChangeButton.SetText(InputBindings.GetKeyCodeText(this.bindingToEdit.MouseKey));
        }

        if (this.joystickChangeButton != null)
        {
            this.joystickChangeButton.SetText(InputBindings.GetKeyCodeText(this.bindingToEdit.JoystickKey));
        }

        if (this.axisChangeButton != null)
        {
            // The axis name is looked up by the enum's integer value in CustomAxisData.Lookup.
            this.axisChangeButton.SetText(CustomAxisData.Lookup[(int)this.bindingToEdit.Axis].GetName(ResponseType.Normal));
        }
        if ( this.axisNoiseCancelingIndexSlider != null )
        {
            // Keeps the slider matched to the binding's stored index.
            this.axisNoiseCancelingIndexSlider.SetSelectedItem( this.bindingToEdit.AxisNoiseCancelingIndex );
        }

        // The prompt shows for any capture of this binding, whichever slot is being captured.
        this.changingMessageLabel.IsVisible = Game.Instance.GameSettings.Bindings.CurrentMapping == this.bindingToEdit;
        if (this.changingMessageLabel.IsVisible)
        {
            // Joystick/axis and mouse captures get their own prompts; every keyboard and modifier
            // slot shares the keyboard prompt.
            if (Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.JoystickOrAxis)
            {
                this.changingMessageLabel.SetText(Language.Current.GetValue("EditInputBinding_PressDesiredJoystickKey"));
            }
            else if (Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.Mouse)
            {
                this.changingMessageLabel.SetText(Language.Current.GetValue("EditInputBinding_PressDesiredMouseKey"));
            }
            else
            {
                this.changingMessageLabel.SetText(Language.Current.GetValue("EditInputBinding_PressDesiredKeyboardKey"));
            }
            
        }
        return base.SubclassPreRender();
    }

    public void Show(InputBindings.InputKeyBinding BindingToEdit)
    {
        // Call this before the window shows. It stores the binding and snapshots every slot so
        // Cancel can restore them.
        this.ShouldBeDrawnNextGUIFrame = true;
        this.bindingToEdit = BindingToEdit;
        this.temporaryPrimaryKey = this.bindingToEdit.KeyboardKey1;
        this.temporaryAlternateKey = this.bindingToEdit.KeyboardKey2;
        this.temporaryKeyboardModifier1 = this.bindingToEdit.KeyboardModifierKey1;
        this.temporaryKeyboardModifier2 = this.bindingToEdit.KeyboardModifierKey2;
        this.temporaryMouseKey = this.bindingToEdit.MouseKey;
        this.temporaryJoystickKey = this.bindingToEdit.JoystickKey;
        this.temporaryAxis = this.bindingToEdit.Axis;
        this.temporaryAxisNoiseCancelingIndex = this.bindingToEdit.AxisNoiseCancelingIndex;
    }

    /// <summary>
    /// Clears the shared capture state and refreshes the controls; it is called on every
    /// finished capture and by both Save and Cancel.
    /// </summary>
    public void FinishMappingSelection()
    {
        // Starts the 500 ms period in which the mouse button ignores clicks.
        LastMappingEnded = DateTime.Now;
        Game.Instance.GameSettings.Bindings.CurrentMapping = null;
        Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.None;
        // Rebuilds the layout so the rows follow any change to Axis, then refills the name and
        // description.
        this.SubclassPreShow();
    }
}
