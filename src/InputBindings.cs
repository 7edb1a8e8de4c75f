/*
 * Holds one table of input bindings: each KeyBind maps to an InputKeyBinding with up to two
 * keyboard keys, two modifiers, a mouse button, a joystick button and an analog axis, plus the
 * context in which it may fire. CreateDefaultInputBindings builds the default table.
 * ReassignBinding and the capture branch of CheckKeys change it, and GetKeyCodeText and
 * GetHumanReadableDescription turn it into display text. Once per step CheckKeys skips bindings
 * whose InputContext flag is off in the static ActiveInputContexts array and hands axis binds to
 * CustomAxisData. It fires mouse and joystick binds directly and collects held keyboard binds into
 * a shared list, where a more specific key set or a higher-ranked context on a shared key
 * suppresses the other binding. Polling keys also marks Game.Instance.ActiveKeyboardKeyCodes as a
 * side effect, and the key lists, scratch lists, context flags and label mode are static and
 * shared by every instance.
 */
using System;
using System.Collections.Generic;
using Ionic.Zlib;
using UnityEngine;


/// <summary>
/// Names which slot of CurrentMapping the next captured input is written to while CheckKeys is in
/// capture mode. None and Length have no case in either capture switch, so with them a capture pass
/// does nothing and the mapping stays open.
/// </summary>
public enum KeyBindMappingType : byte
{
    Length = 255,
    None =  0,
    Keyboard1 = 1,
    Keyboard2 = 2,
    KeyboardModifier1 = 3,
    KeyboardModifier2 = 4,
    Mouse = 5,
    JoystickOrAxis = 6
}

/// <summary>
/// Defines where a bound action works.
/// </summary>
public enum InputContext : byte
{
    /// <summary>
    /// Length counts the five distinct contexts 0–4 and sizes both ActiveInputContexts and the
    /// relationship table. The aliases further down reuse those values and add no slots.
    /// </summary>
    Length = 5,
    /// <summary>
    /// These work anywhere
    /// </summary>
    UtilityAnytime = 0,
    /// <summary>
    /// These only work while in the game
    /// </summary>
    InGame = 1,
    /// <summary>
    /// This is above InGame in precedence, meaning things bound to these will suppress things on InGame
    /// </summary>
    InGameEvenWhileOnKeyboardNavigableMenu = 2,
    /// <summary>
    /// GetInputContextRelationshipInner ranks this context above InGame and
    /// InGameEvenWhileOnKeyboardNavigableMenu, below InGameOrOnMultiplayerServer, and neutral with
    /// UtilityAnytime.
    /// </summary>
    OnKeyboardNavigableMenu = 3,
    /// <summary>
    /// On a shared key this context overrides every other one, UtilityAnytime included, because
    /// GetInputContextRelationshipInner ranks it highest.
    /// </summary>
    InGameOrOnMultiplayerServer = 4,
    // Names the per-frame context switch (Game.CheckInput) uses for the contexts above.
    Fixed = UtilityAnytime,
    Textbox = OnKeyboardNavigableMenu,
    Running = InGameEvenWhileOnKeyboardNavigableMenu,
    RunningWithoutTextbox = InGame,
    DirectControl = InGameOrOnMultiplayerServer
}

/// <summary>
/// Result of GetInputContextRelationship(subject, object). OverridedBy means the subject binding
/// yields to the object's binding on a shared key. Overrides means the subject suppresses the
/// object, and None lets both fire.
/// </summary>
public enum InputContextRelationship : byte
{
    Length = 255,
    None = 0,
    OverridedBy = 1,
    Overrides = 2
}

/// <summary>
/// One instance holds a full binding table. The constructor is private, so instances come from
/// CreateDefaultInputBindings.
/// </summary>
public class InputBindings
{
    /// <summary>
    /// Every input source that can trigger one KeyBind. A slot left at KeyCode.None or
    /// CustomAxis.None is unbound and is skipped both by CheckKeys and by the description builders.
    /// </summary>
    public class InputKeyBinding
    {
        public readonly KeyBind Bind;
        public KeyCode KeyboardKey1;
        public KeyCode KeyboardKey2;
        public KeyCode KeyboardModifierKey1;
        public KeyCode KeyboardModifierKey2;
        public KeyCode JoystickKey;
        public KeyCode MouseKey;
        public CustomAxis Axis;
        /// <summary>
        /// Passed to CustomAxisData.CheckStatusForKeyBind together with Axis. 10 is also the value
        /// ReassignBinding restores when PreventNonMouseBinding is set.
        /// </summary>
        public int AxisNoiseCancelingIndex = 10;
        /// <summary>
        /// InGame applies to any bind whose case in CreateDefaultInputBindings sets no context and
        /// that the forcing check after the switch does not change.
        /// </summary>
        public InputContext InputContext = InputContext.InGame;
        /// <summary>
        /// Length is a sentinel for "not chosen yet". CreateDefaultInputBindings replaces it with
        /// InGameBasics or UtilityAnytime, based on the binding's final InputContext.
        /// </summary>
        public InputVisibleContext InputVisibleContext = InputVisibleContext.Length;
        /// <summary>
        /// In this class it is read only by GetIsThisEqualToTheBindingFor.
        /// </summary>
        public bool TriesToAutoCloseContextMenu;
        /// <summary>
        /// When false, CheckKeys skips this binding entirely while a textbox window is open, so its
        /// mouse and joystick inputs are dropped along with its keyboard ones.
        /// </summary>
        public bool HappensEvenWhenTextboxVisible;

        /// <summary>
        /// When set, ReassignBinding stores KeyCode.None as MouseKey whatever it is given, and
        /// mouse capture in CheckKeys returns without finishing.
        /// </summary>
        public bool PreventMouseBinding;
        /// <summary>
        /// When set, ReassignBinding clears both keyboard keys, both modifiers, the joystick key
        /// and the axis, and resets the noise index to 10. Keyboard and joystick/axis capture in
        /// CheckKeys then do nothing.
        /// </summary>
        public bool PreventNonMouseBinding;

        public InputKeyBinding( KeyBind Bind )
        {
            this.Bind = Bind;
        }

        /// <summary>
        /// Builds the text by letting each Inner helper append its part to one shared string with
        /// its own separators. With ShouldObeyControlMode false or a control mode other than
        /// GamepadAction, the order is Keyboard1, Keyboard2, Mouse, Gamepad; otherwise Gamepad
        /// comes first. GetFirstOnly returns after the first helper that left any text. Example:
        /// Pause (Space and P) gives the localized Space text followed by " / P".
        /// </summary>
        public string GetHumanReadableDescription( bool GetFirstOnly, bool GetMouseAndGamepadOnly, BindingDisplayPurpose BindingDisplayPurpose, bool ShouldObeyControlMode, ResponseType ResponseType )
        {
            string result = string.Empty;
            // Game.Instance.GameSettings is read only when ShouldObeyControlMode is true, because
            // the || short-circuits first.
            if ( !ShouldObeyControlMode || Game.Instance.GameSettings.CurrentControlMode != ControlMode.GamepadAction )
            {
                // The helpers return the same string they write through ref, and only the ref
                // value is used here.
                GetHumanReadableDescriptionInner_Keyboard1( GetFirstOnly, GetMouseAndGamepadOnly, BindingDisplayPurpose, ResponseType, ref result );
                if ( result != string.Empty && GetFirstOnly )
                    return result;

                GetHumanReadableDescriptionInner_Keyboard2( GetFirstOnly, GetMouseAndGamepadOnly, BindingDisplayPurpose, ResponseType, ref result );
                if ( result != string.Empty && GetFirstOnly )
                    return result;

                GetHumanReadableDescriptionInner_Mouse( GetFirstOnly, BindingDisplayPurpose, ResponseType, ref result );
                if ( result != string.Empty && GetFirstOnly )
                    return result;

                GetHumanReadableDescriptionInner_Gamepad( GetFirstOnly, BindingDisplayPurpose, ResponseType, ref result );
                if ( result != string.Empty && GetFirstOnly )
                    return result;
            }
            else
            {
                GetHumanReadableDescriptionInner_Gamepad( GetFirstOnly, BindingDisplayPurpose, ResponseType, ref result );
                if ( result != string.Empty && GetFirstOnly )
                    return result;

                GetHumanReadableDescriptionInner_Keyboard1( GetFirstOnly, GetMouseAndGamepadOnly, BindingDisplayPurpose, ResponseType, ref result );
                if ( result != string.Empty && GetFirstOnly )
                    return result;

                GetHumanReadableDescriptionInner_Keyboard2( GetFirstOnly, GetMouseAndGamepadOnly, BindingDisplayPurpose, ResponseType, ref result );
                if ( result != string.Empty && GetFirstOnly )
                    return result;

                GetHumanReadableDescriptionInner_Mouse( GetFirstOnly, BindingDisplayPurpose, ResponseType, ref result );
                if ( result != string.Empty && GetFirstOnly )
                    return result;
            }
            
            
            // Without GetFirstOnly this is every part joined together. With it, reaching this line
            // means no helper produced text, so result is string.Empty.
            return result;
        }

        /// <summary>
        /// Appends the joystick button label and then the axis name, each after " / " when text
        /// already exists. Nothing is added for AbilityBarMouseBind. With GetFirstOnly a bound
        /// button returns before the axis is looked at.
        /// </summary>
        string GetHumanReadableDescriptionInner_Gamepad( bool GetFirstOnly, BindingDisplayPurpose BindingDisplayPurpose, ResponseType ResponseType, ref string result )
        {
            if ( BindingDisplayPurpose != BindingDisplayPurpose.AbilityBarMouseBind )
            {
                if ( JoystickKey != KeyCode.None )
                {
                    if ( result.Length != 0 )
                        result += " / ";
                    result += InputBindings.GetKeyCodeText( JoystickKey, ResponseType, BindingDisplayPurpose );

                    if ( GetFirstOnly )
                        return result;
                }

                // An axis-only binding, such as SmoothZoomIn's scroll-wheel axis, shows up here
                // through the axis's own name, not through GetKeyCodeText.
                if ( Axis != CustomAxis.None )
                {
                    if ( result.Length != 0 )
                        result += " / ";
                    // Axis indexes CustomAxisData.Lookup by its numeric value, so Lookup needs an
                    // entry at that index for every axis that can be bound.
                    result += CustomAxisData.Lookup[(int)Axis].GetName( ResponseType );

                    if ( GetFirstOnly )
                        return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Appends the mouse button label after " / " when earlier text exists. For
        /// AbilityBarMouseBind only Mouse0–Mouse2 are shown, and they use GetKeyCodeText's short
        /// LClick/RClick/MClick keys; a binding on Mouse3 or higher adds nothing there.
        /// </summary>
        string GetHumanReadableDescriptionInner_Mouse( bool GetFirstOnly, BindingDisplayPurpose BindingDisplayPurpose, ResponseType ResponseType, ref string result )
        {
            if ( MouseKey != KeyCode.None )
            {
                if ( BindingDisplayPurpose != BindingDisplayPurpose.AbilityBarMouseBind || 
                     (MouseKey == KeyCode.Mouse0 || MouseKey == KeyCode.Mouse1 || MouseKey == KeyCode.Mouse2) )
                {
                    if ( result.Length != 0 )
                        result += " / ";
                    result += InputBindings.GetKeyCodeText( MouseKey, ResponseType, BindingDisplayPurpose);
                    if ( GetFirstOnly )
                        return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Appends the modifiers and KeyboardKey2. The first part is joined to earlier text with "
        /// / ", and later parts with " + " once a modifier has been written. Example: earlier text
        /// "A", modifier LeftShift and KeyboardKey2 B give "A / LeftShift + B". Unlike Keyboard1,
        /// SecondaryKeyboardDisplay does not suppress it; it is skipped when KeyboardKey2 is None
        /// or GetMouseAndGamepadOnly is set.
        /// </summary>
        string GetHumanReadableDescriptionInner_Keyboard2( bool GetFirstOnly, bool GetMouseAndGamepadOnly, BindingDisplayPurpose BindingDisplayPurpose, ResponseType ResponseType, ref string result )
        {
            if ( KeyboardKey2 != KeyCode.None && !GetMouseAndGamepadOnly )
            {
                bool wasPreviousKeyAModifier = false;
                if ( KeyboardModifierKey1 != KeyCode.None )
                {
                    if ( result.Length != 0 )
                        result += " / ";
                    result += InputBindings.GetKeyCodeText( KeyboardModifierKey1, ResponseType, BindingDisplayPurpose );
                    wasPreviousKeyAModifier = true;
                }
                if ( KeyboardModifierKey2 != KeyCode.None )
                {
                    if ( result.Length != 0 )
                        result += ( wasPreviousKeyAModifier ? " + " : " / " );
                    result += InputBindings.GetKeyCodeText( KeyboardModifierKey2, ResponseType, BindingDisplayPurpose );
                    wasPreviousKeyAModifier = true;
                }

                if ( result.Length != 0 )
                    result += ( wasPreviousKeyAModifier ? " + " : " / " );
                result += InputBindings.GetKeyCodeText( KeyboardKey2, ResponseType, BindingDisplayPurpose);
                if ( GetFirstOnly )
                    return result;
            }
            return result;
        }

        /// <summary>
        /// Joins modifier 1, modifier 2 and KeyboardKey1 with " + ". Example: ToggleGhostMode
        /// (modifier LeftControl, key G) gives "LeftControl + G", because GetKeyCodeText falls back
        /// to the KeyCode name for both. It is skipped for SecondaryKeyboardDisplay, for
        /// GetMouseAndGamepadOnly, or when KeyboardKey1 is None.
        /// </summary>
        string GetHumanReadableDescriptionInner_Keyboard1( bool GetFirstOnly, bool GetMouseAndGamepadOnly, BindingDisplayPurpose BindingDisplayPurpose, ResponseType ResponseType, ref string result )
        {
            if ( KeyboardKey1 != KeyCode.None && !GetMouseAndGamepadOnly 
                && BindingDisplayPurpose != BindingDisplayPurpose.SecondaryKeyboardDisplay )
            {
                if ( KeyboardModifierKey1 != KeyCode.None )
                {
                    result += InputBindings.GetKeyCodeText( KeyboardModifierKey1, ResponseType, BindingDisplayPurpose );
                }
                if ( KeyboardModifierKey2 != KeyCode.None )
                {
                    if ( result.Length != 0 )
                        result += " + ";
                    result += InputBindings.GetKeyCodeText( KeyboardModifierKey2, ResponseType, BindingDisplayPurpose );
                }
                if ( result.Length != 0 )
                    result += " + ";
                result += InputBindings.GetKeyCodeText( KeyboardKey1, ResponseType, BindingDisplayPurpose );
                if ( GetFirstOnly )
                    return result;
            }
            return result;
        }
        
        /// <summary>
        /// Fills the list with those of this binding's four keyboard codes that are held right now,
        /// sorted by KeyCode value, for the subset tests in CheckKeys. A key held on the mirror
        /// side still adds the code stored in the binding, because CheckInputForKeyboardKey accepts
        /// the twin. Each check also marks Game.Instance.ActiveKeyboardKeyCodes. The mouse button
        /// and joystick inputs are not included.
        /// </summary>
        public void FillDistinctKeyCodeListOperativeAtThisMoment( List<KeyCode> ListToFill )
        {
            // The list passed in is one of CheckKeys' shared scratch lists, so contents from the
            // previous comparison must be dropped first.
            ListToFill.Clear();

            // Example: a Shift+Tab binding with only Tab and RightShift held yields {Tab,
            // LeftShift}, because the stored modifier code is added when its twin is down.
            if ( KeyboardKey1 != KeyCode.None && InputBindings.CheckInputForKeyboardKey( KeyboardKey1 ) )
                ListToFill.Add( KeyboardKey1 );

            if ( KeyboardKey2 != KeyCode.None && InputBindings.CheckInputForKeyboardKey( KeyboardKey2 ) )
                ListToFill.Add( KeyboardKey2 );

            if ( KeyboardModifierKey1 != KeyCode.None && InputBindings.CheckInputForKeyboardKey( KeyboardModifierKey1 ) )
                ListToFill.Add( KeyboardModifierKey1 );

            if ( KeyboardModifierKey2 != KeyCode.None && InputBindings.CheckInputForKeyboardKey( KeyboardModifierKey2 ) )
                ListToFill.Add( KeyboardModifierKey2 );

            // Sorting puts equal sets into equal order. Helper_GetIsListSubsetOfOther uses
            // Contains, so the subset tests do not depend on it.
            ListToFill.Sort();
        }
    }

    /// <summary>
    /// The binding being edited. While it is non-null, CheckKeys fires no binds at all and instead
    /// captures the next input into the slot named by CurrentMappingType.
    /// </summary>
    public InputKeyBinding CurrentMapping = null;
    public KeyBindMappingType CurrentMappingType = KeyBindMappingType.None;

    /// <summary>
    /// Static log of the joystick, axis and noise-index changes made by ReassignBinding, one line
    /// per change prefixed with the bind name. This class only appends to it.
    /// </summary>
    public static ZenmevelCharacterBuffer tempReassignBindingBuffer = new ZenmevelCharacterBuffer();

    /// <summary>
    /// CheckKeys sets this when any connected joystick name contains "XBOX 360", and GetKeyCodeText
    /// then labels generic buttons 0–9 with that pad's names. This class only ever sets it to true.
    /// </summary>
    public static bool IsCurrentlyXBox360LabelMode = false;

    /// <summary>
    /// Public and replaceable. CheckKeys iterates it every step, and ReassignBinding adds entries
    /// for binds it does not yet hold.
    /// </summary>
    public Dictionary<KeyBind, InputKeyBinding> Bindings = new Dictionary<KeyBind, InputKeyBinding>();
    /// <summary>
    /// Bindings grouped by InputVisibleContext, filled only by CreateDefaultInputBindings. Bindings
    /// that ReassignBinding creates later are not added here.
    /// </summary>
    public readonly Dictionary<InputVisibleContext, List<InputKeyBinding>> BindingsByVisibleContext = new Dictionary<InputVisibleContext, List<InputKeyBinding>>();

    /// <summary>
    /// Keyboard bindings that have survived override resolution so far in the current CheckKeys
    /// pass. It is static and reused, and is cleared at the start of each keyboard pass.
    /// </summary>
    public static readonly List<KeyValuePair<KeyBind, InputKeyBinding>> CheckKeys_keyboardBindingsToFire = new List<KeyValuePair<KeyBind, InputKeyBinding>>();
    /// <summary>
    /// Binds that were taken off the fire list during this pass because a more specific or
    /// higher-context binding claimed their keys.
    /// </summary>
    public static readonly List<KeyBind> CheckKeys_keyBindsSuppressedByOverridingSpecificityOrContextBindingThisCall = new List<KeyBind>();
    /// <summary>
    /// Scratch sets of held keys: list 1 for the binding under test, list 2 for the already
    /// accepted binding it is compared with.
    /// </summary>
    static readonly List<KeyCode> CheckKeys_ListOfDistinctKeyCodesForBinding1 = new List<KeyCode>();
    static readonly List<KeyCode> CheckKeys_ListOfDistinctKeyCodesForBinding2 = new List<KeyCode>();

    /// <summary>
    /// Filled by the static constructor with the keyboard list followed by the mouse list. Joystick
    /// buttons are not copied in.
    /// </summary>
    public static readonly List<KeyCode> AllKeyCodes = new List<KeyCode>();
    /// <summary>
    /// Each category list starts with KeyCode.None, ahead of its real keys.
    /// </summary>
    public static readonly List<KeyCode> KeyboardKeys = new List<KeyCode>();
    public static readonly List<KeyCode> KeyboardModifierKeys = new List<KeyCode>();
    public static readonly List<KeyCode> MouseKeys = new List<KeyCode>();
    public static readonly List<KeyCode> JoystickKeys = new List<KeyCode>();
    /// <summary>
    /// Per-instance cache indexed by button number 0–19. Each entry holds the four KeyCodes for
    /// that button (generic and joysticks 1–3) and is built on first use by GetJoystickKeyCodeList.
    /// </summary>
    KeyCode[][] keyCodeListByIndex = new KeyCode[20][];

    /// <summary>
    /// One flag per InputContext value. CheckKeys ignores every binding whose context flag is
    /// false, for axis, mouse, joystick and keyboard alike. Nothing in this class writes these
    /// flags.
    /// </summary>
    public static bool[] ActiveInputContexts = new bool[(int)InputContext.Length];
    /// <summary>
    /// A 5×5 table indexed [subject, object], built on first use by GetInputContextRelationship.
    /// </summary>
    private static InputContextRelationship[,] inputContextRelationships = null;

    private InputBindings()
    {
    }

    /// <summary>
    /// Builds the static key lists once for the type. It adds keyboard keys (including both sides
    /// of Shift, Control and Alt, and Print), mouse buttons 0–6, and generic plus joystick 1–3
    /// buttons 0–19, then copies keyboard and mouse into AllKeyCodes.
    /// </summary>
    static InputBindings() //static constructor
    {
        if ( AllKeyCodes.Count > 0 )
            return; //already done!

        KeyboardKeys.Add(KeyCode.None);
        KeyboardModifierKeys.Add(KeyCode.None);
        MouseKeys.Add(KeyCode.None);
        JoystickKeys.Add(KeyCode.None);

        KeyboardKeys.Add(KeyCode.Backspace);
        KeyboardKeys.Add(KeyCode.Tab);
        KeyboardKeys.Add(KeyCode.Clear);
        KeyboardKeys.Add(KeyCode.Return);
        KeyboardKeys.Add(KeyCode.Pause);
        KeyboardKeys.Add(KeyCode.Escape);
        KeyboardKeys.Add(KeyCode.Space);
        KeyboardKeys.Add(KeyCode.Exclaim);
        KeyboardKeys.Add(KeyCode.DoubleQuote);
        KeyboardKeys.Add(KeyCode.Hash);
        KeyboardKeys.Add(KeyCode.Dollar);
        KeyboardKeys.Add(KeyCode.Ampersand);
        KeyboardKeys.Add(KeyCode.Quote);
        KeyboardKeys.Add(KeyCode.LeftParen);
        KeyboardKeys.Add(KeyCode.RightParen);
        KeyboardKeys.Add(KeyCode.Asterisk);
        KeyboardKeys.Add(KeyCode.Plus);
        KeyboardKeys.Add(KeyCode.Comma);
        KeyboardKeys.Add(KeyCode.Minus);
        KeyboardKeys.Add(KeyCode.Period);
        KeyboardKeys.Add(KeyCode.Slash);
        KeyboardKeys.Add(KeyCode.Alpha0);
        KeyboardKeys.Add(KeyCode.Alpha1);
        KeyboardKeys.Add(KeyCode.Alpha2);
        KeyboardKeys.Add(KeyCode.Alpha3);
        KeyboardKeys.Add(KeyCode.Alpha4);
        KeyboardKeys.Add(KeyCode.Alpha5);
        KeyboardKeys.Add(KeyCode.Alpha6);
        KeyboardKeys.Add(KeyCode.Alpha7);
        KeyboardKeys.Add(KeyCode.Alpha8);
        KeyboardKeys.Add(KeyCode.Alpha9);
        KeyboardKeys.Add(KeyCode.Colon);
        KeyboardKeys.Add(KeyCode.Semicolon);
        KeyboardKeys.Add(KeyCode.Less);
        KeyboardKeys.Add(KeyCode.Equals);
        KeyboardKeys.Add(KeyCode.Greater);
        KeyboardKeys.Add(KeyCode.Question);
        KeyboardKeys.Add(KeyCode.At);
        KeyboardKeys.Add(KeyCode.LeftBracket);
        KeyboardKeys.Add(KeyCode.Backslash);
        KeyboardKeys.Add(KeyCode.RightBracket);
        KeyboardKeys.Add(KeyCode.Caret);
        KeyboardKeys.Add(KeyCode.Underscore);
        KeyboardKeys.Add(KeyCode.BackQuote);
        KeyboardKeys.Add(KeyCode.A);
        KeyboardKeys.Add(KeyCode.B);
        KeyboardKeys.Add(KeyCode.C);
        KeyboardKeys.Add(KeyCode.D);
        KeyboardKeys.Add(KeyCode.E);
        KeyboardKeys.Add(KeyCode.F);
        KeyboardKeys.Add(KeyCode.G);
        KeyboardKeys.Add(KeyCode.H);
        KeyboardKeys.Add(KeyCode.I);
        KeyboardKeys.Add(KeyCode.J);
        KeyboardKeys.Add(KeyCode.K);
        KeyboardKeys.Add(KeyCode.L);
        KeyboardKeys.Add(KeyCode.M);
        KeyboardKeys.Add(KeyCode.N);
        KeyboardKeys.Add(KeyCode.O);
        KeyboardKeys.Add(KeyCode.P);
        KeyboardKeys.Add(KeyCode.Q);
        KeyboardKeys.Add(KeyCode.R);
        KeyboardKeys.Add(KeyCode.S);
        KeyboardKeys.Add(KeyCode.T);
        KeyboardKeys.Add(KeyCode.U);
        KeyboardKeys.Add(KeyCode.V);
        KeyboardKeys.Add(KeyCode.W);
        KeyboardKeys.Add(KeyCode.X);
        KeyboardKeys.Add(KeyCode.Y);
        KeyboardKeys.Add(KeyCode.Z);
        KeyboardKeys.Add(KeyCode.Delete);

        KeyboardKeys.Add(KeyCode.Keypad0);
        KeyboardKeys.Add(KeyCode.Keypad1);
        KeyboardKeys.Add(KeyCode.Keypad2);
        KeyboardKeys.Add(KeyCode.Keypad3);
        KeyboardKeys.Add(KeyCode.Keypad4);
        KeyboardKeys.Add(KeyCode.Keypad5);
        KeyboardKeys.Add(KeyCode.Keypad6);
        KeyboardKeys.Add(KeyCode.Keypad7);
        KeyboardKeys.Add(KeyCode.Keypad8);
        KeyboardKeys.Add(KeyCode.Keypad9);
        KeyboardKeys.Add(KeyCode.KeypadPeriod);
        KeyboardKeys.Add(KeyCode.KeypadDivide);
        KeyboardKeys.Add(KeyCode.KeypadMultiply);
        KeyboardKeys.Add(KeyCode.KeypadMinus);
        KeyboardKeys.Add(KeyCode.KeypadPlus);
        KeyboardKeys.Add(KeyCode.KeypadEnter);
        KeyboardKeys.Add(KeyCode.KeypadEquals);

        KeyboardKeys.Add(KeyCode.UpArrow);
        KeyboardKeys.Add(KeyCode.DownArrow);
        KeyboardKeys.Add(KeyCode.RightArrow);
        KeyboardKeys.Add(KeyCode.LeftArrow);
        KeyboardKeys.Add(KeyCode.Insert);
        KeyboardKeys.Add(KeyCode.Home);
        KeyboardKeys.Add(KeyCode.End);
        KeyboardKeys.Add(KeyCode.PageUp);
        KeyboardKeys.Add(KeyCode.PageDown);

        KeyboardKeys.Add(KeyCode.F1);
        KeyboardKeys.Add(KeyCode.F2);
        KeyboardKeys.Add(KeyCode.F3);
        KeyboardKeys.Add(KeyCode.F4);
        KeyboardKeys.Add(KeyCode.F5);
        KeyboardKeys.Add(KeyCode.F6);
        KeyboardKeys.Add(KeyCode.F7);
        KeyboardKeys.Add(KeyCode.F8);
        KeyboardKeys.Add(KeyCode.F9);
        KeyboardKeys.Add(KeyCode.F10);
        KeyboardKeys.Add(KeyCode.F11);
        KeyboardKeys.Add(KeyCode.F12);
        KeyboardKeys.Add(KeyCode.F13);
        KeyboardKeys.Add(KeyCode.F14);
        KeyboardKeys.Add(KeyCode.F15);

        KeyboardKeys.Add(KeyCode.LeftShift);
        KeyboardKeys.Add(KeyCode.RightShift);
        KeyboardKeys.Add(KeyCode.LeftControl);
        KeyboardKeys.Add(KeyCode.RightControl);
        KeyboardKeys.Add(KeyCode.LeftAlt);
        KeyboardKeys.Add(KeyCode.RightAlt);
        KeyboardKeys.Add(KeyCode.Print);

        MouseKeys.Add(KeyCode.Mouse0);
        MouseKeys.Add(KeyCode.Mouse1);
        MouseKeys.Add(KeyCode.Mouse2);
        MouseKeys.Add(KeyCode.Mouse3);
        MouseKeys.Add(KeyCode.Mouse4);
        MouseKeys.Add(KeyCode.Mouse5);
        MouseKeys.Add(KeyCode.Mouse6);

        JoystickKeys.Add(KeyCode.JoystickButton0);
        JoystickKeys.Add(KeyCode.JoystickButton1);
        JoystickKeys.Add(KeyCode.JoystickButton2);
        JoystickKeys.Add(KeyCode.JoystickButton3);
        JoystickKeys.Add(KeyCode.JoystickButton4);
        JoystickKeys.Add(KeyCode.JoystickButton5);
        JoystickKeys.Add(KeyCode.JoystickButton6);
        JoystickKeys.Add(KeyCode.JoystickButton7);
        JoystickKeys.Add(KeyCode.JoystickButton8);
        JoystickKeys.Add(KeyCode.JoystickButton9);
        JoystickKeys.Add(KeyCode.JoystickButton10);
        JoystickKeys.Add(KeyCode.JoystickButton11);
        JoystickKeys.Add(KeyCode.JoystickButton12);
        JoystickKeys.Add(KeyCode.JoystickButton13);
        JoystickKeys.Add(KeyCode.JoystickButton14);
        JoystickKeys.Add(KeyCode.JoystickButton15);
        JoystickKeys.Add(KeyCode.JoystickButton16);
        JoystickKeys.Add(KeyCode.JoystickButton17);
        JoystickKeys.Add(KeyCode.JoystickButton18);
        JoystickKeys.Add(KeyCode.JoystickButton19);

        JoystickKeys.Add(KeyCode.Joystick1Button0);
        JoystickKeys.Add(KeyCode.Joystick1Button1);
        JoystickKeys.Add(KeyCode.Joystick1Button2);
        JoystickKeys.Add(KeyCode.Joystick1Button3);
        JoystickKeys.Add(KeyCode.Joystick1Button4);
        JoystickKeys.Add(KeyCode.Joystick1Button5);
        JoystickKeys.Add(KeyCode.Joystick1Button6);
        JoystickKeys.Add(KeyCode.Joystick1Button7);
        JoystickKeys.Add(KeyCode.Joystick1Button8);
        JoystickKeys.Add(KeyCode.Joystick1Button9);
        JoystickKeys.Add(KeyCode.Joystick1Button10);
        JoystickKeys.Add(KeyCode.Joystick1Button11);
        JoystickKeys.Add(KeyCode.Joystick1Button12);
        JoystickKeys.Add(KeyCode.Joystick1Button13);
        JoystickKeys.Add(KeyCode.Joystick1Button14);
        JoystickKeys.Add(KeyCode.Joystick1Button15);
        JoystickKeys.Add(KeyCode.Joystick1Button16);
        JoystickKeys.Add(KeyCode.Joystick1Button17);
        JoystickKeys.Add(KeyCode.Joystick1Button18);
        JoystickKeys.Add(KeyCode.Joystick1Button19);
        
        JoystickKeys.Add(KeyCode.Joystick2Button0);
        JoystickKeys.Add(KeyCode.Joystick2Button1);
        JoystickKeys.Add(KeyCode.Joystick2Button2);
        JoystickKeys.Add(KeyCode.Joystick2Button3);
        JoystickKeys.Add(KeyCode.Joystick2Button4);
        JoystickKeys.Add(KeyCode.Joystick2Button5);
        JoystickKeys.Add(KeyCode.Joystick2Button6);
        JoystickKeys.Add(KeyCode.Joystick2Button7);
        JoystickKeys.Add(KeyCode.Joystick2Button8);
        JoystickKeys.Add(KeyCode.Joystick2Button9);
        JoystickKeys.Add(KeyCode.Joystick2Button10);
        JoystickKeys.Add(KeyCode.Joystick2Button11);
        JoystickKeys.Add(KeyCode.Joystick2Button12);
        JoystickKeys.Add(KeyCode.Joystick2Button13);
        JoystickKeys.Add(KeyCode.Joystick2Button14);
        JoystickKeys.Add(KeyCode.Joystick2Button15);
        JoystickKeys.Add(KeyCode.Joystick2Button16);
        JoystickKeys.Add(KeyCode.Joystick2Button17);
        JoystickKeys.Add(KeyCode.Joystick2Button18);
        JoystickKeys.Add(KeyCode.Joystick2Button19);
        
        JoystickKeys.Add(KeyCode.Joystick3Button0);
        JoystickKeys.Add(KeyCode.Joystick3Button1);
        JoystickKeys.Add(KeyCode.Joystick3Button2);
        JoystickKeys.Add(KeyCode.Joystick3Button3);
        JoystickKeys.Add(KeyCode.Joystick3Button4);
        JoystickKeys.Add(KeyCode.Joystick3Button5);
        JoystickKeys.Add(KeyCode.Joystick3Button6);
        JoystickKeys.Add(KeyCode.Joystick3Button7);
        JoystickKeys.Add(KeyCode.Joystick3Button8);
        JoystickKeys.Add(KeyCode.Joystick3Button9);
        JoystickKeys.Add(KeyCode.Joystick3Button10);
        JoystickKeys.Add(KeyCode.Joystick3Button11);
        JoystickKeys.Add(KeyCode.Joystick3Button12);
        JoystickKeys.Add(KeyCode.Joystick3Button13);
        JoystickKeys.Add(KeyCode.Joystick3Button14);
        JoystickKeys.Add(KeyCode.Joystick3Button15);
        JoystickKeys.Add(KeyCode.Joystick3Button16);
        JoystickKeys.Add(KeyCode.Joystick3Button17);
        JoystickKeys.Add(KeyCode.Joystick3Button18);
        JoystickKeys.Add(KeyCode.Joystick3Button19);

        // AllKeyCodes keeps insertion order: KeyboardKeys first, then MouseKeys. KeyCode.None
        // therefore sits at index 0 and again where the mouse entries begin.
        foreach ( KeyCode key in KeyboardKeys )
            AllKeyCodes.Add( key );
        foreach ( KeyCode key in MouseKeys )
            AllKeyCodes.Add( key );
    }

    /// <summary>
    /// Creates a fresh binding for each KeyBind from TakeScreenshot up to Length, so enum values
    /// ordered before TakeScreenshot get no entry. A bind without a case keeps every input at None
    /// and the context InGame. After the switch, the forced context and then the visible-context
    /// default are applied, and the binding is grouped under its InputVisibleContext. It reads
    /// Game.Instance.IsDeveloperMode and the platform, so Game.Instance must exist before the call.
    /// </summary>
    public static InputBindings CreateDefaultInputBindings()
    {
        InputBindings result = new InputBindings();
        InputKeyBinding binding;
        for ( KeyBind bind = KeyBind.TakeScreenshot; bind < KeyBind.Length; bind++ )
        {
            binding = new InputKeyBinding( bind );
            // The dictionary holds a reference to this object, so the switch below fills in the
            // stored binding directly.
            result.Bindings[bind] = binding;
            switch ( bind )
            {
                #region debug
                #region network stuff
                case KeyBind.DebugNetwork:
                    binding.KeyboardKey1 = KeyCode.F2;
                    binding.InputContext = InputContext.UtilityAnytime;
                    binding.HappensEvenWhenTextboxVisible = true;
                    break;
                #endregion
                #region misc stuff
                case KeyBind.Debug:
                    binding.KeyboardKey1 = KeyCode.F3;
                    binding.InputContext = InputContext.UtilityAnytime;
                    binding.HappensEvenWhenTextboxVisible = true;
                    break;
                case KeyBind.ToggleHueShiftingMode:
                    binding.KeyboardKey1 = KeyCode.F7;
                    binding.InputContext = InputContext.UtilityAnytime;
                    // CheckKeys does not read InputVisibleContext, so CurrentlyHidden changes only
                    // how the binding is grouped, not whether F7 fires.
                    if ( !Game.Instance.IsDeveloperMode )
                        binding.InputVisibleContext = InputVisibleContext.CurrentlyHidden;
                    binding.HappensEvenWhenTextboxVisible = true;
                    break;
                case KeyBind.DoBalanceExport:
                    binding.KeyboardKey1 = KeyCode.F11;
                    binding.KeyboardModifierKey1 = KeyCode.LeftControl;
                    binding.InputContext = InputContext.UtilityAnytime;
                    binding.HappensEvenWhenTextboxVisible = true;
                    break;
                // It has a context but no input, so it cannot fire until a key is assigned through
                // ReassignBinding or capture.
                case KeyBind.ToggleGUI:
                    binding.InputContext = InputContext.UtilityAnytime;
                    binding.HappensEvenWhenTextboxVisible = true;
                    break;
                case KeyBind.ExportEventsSpreadsheet:
                    binding.KeyboardKey1 = KeyCode.F8;
                    binding.InputContext = InputContext.UtilityAnytime;
                    binding.HappensEvenWhenTextboxVisible = true;
                    break;
                case KeyBind.Debug_IncrementKerningX:
                    binding.KeyboardKey1 = KeyCode.Equals;
                    binding.InputContext = InputContext.UtilityAnytime;
                    if ( !Game.Instance.IsDeveloperMode )
                        binding.InputVisibleContext = InputVisibleContext.CurrentlyHidden;
                    binding.HappensEvenWhenTextboxVisible = true;
                    break;
                case KeyBind.Debug_DecrementKerningX:
                    binding.KeyboardKey1 = KeyCode.Minus;
                    binding.InputContext = InputContext.UtilityAnytime;
                    if ( !Game.Instance.IsDeveloperMode )
                        binding.InputVisibleContext = InputVisibleContext.CurrentlyHidden;
                    binding.HappensEvenWhenTextboxVisible = true;
                    break;
                case KeyBind.Debug_IncrementKerningY:
                    binding.KeyboardKey1 = KeyCode.Equals;
                    binding.KeyboardModifierKey1 = KeyCode.LeftShift;
                    binding.InputContext = InputContext.UtilityAnytime;
                    if ( !Game.Instance.IsDeveloperMode )
                        binding.InputVisibleContext = InputVisibleContext.CurrentlyHidden;
                    binding.HappensEvenWhenTextboxVisible = true;
                    break;
                case KeyBind.Debug_DecrementKerningY:
                    binding.KeyboardKey1 = KeyCode.Minus;
                    binding.KeyboardModifierKey1 = KeyCode.LeftShift;
                    binding.InputContext = InputContext.UtilityAnytime;
                    if ( !Game.Instance.IsDeveloperMode )
                        binding.InputVisibleContext = InputVisibleContext.CurrentlyHidden;
                    binding.HappensEvenWhenTextboxVisible = true;
                    break;
                case KeyBind.StartStopPerFrameDebugger:
                    binding.KeyboardKey1 = KeyCode.F10;
                    binding.InputContext = InputContext.UtilityAnytime;
                    if ( !Game.Instance.IsDeveloperMode )
                        binding.InputVisibleContext = InputVisibleContext.CurrentlyHidden;
                    binding.HappensEvenWhenTextboxVisible = true;
                    break;
                case KeyBind.ToggleGhostMode:
                    binding.KeyboardKey1 = KeyCode.G;
                    binding.KeyboardModifierKey1 = KeyCode.LeftControl;
                    binding.InputContext = InputContext.UtilityAnytime;
                    if ( !Game.Instance.IsDeveloperMode )
                        binding.InputVisibleContext = InputVisibleContext.CurrentlyHidden;
                    binding.HappensEvenWhenTextboxVisible = true;
                    break;
                case KeyBind.NextFrameInPerFrameDebugger:
                    binding.KeyboardKey1 = KeyCode.F11;
                    binding.InputContext = InputContext.UtilityAnytime;
                    if ( !Game.Instance.IsDeveloperMode )
                        binding.InputVisibleContext = InputVisibleContext.CurrentlyHidden;
                    binding.HappensEvenWhenTextboxVisible = true;
                    break;
                case KeyBind.DebugDoMemoryProfilingSample:
                    binding.KeyboardKey1 = KeyCode.F9;
                    binding.InputContext = InputContext.UtilityAnytime;
                    if ( !Game.Instance.IsDeveloperMode )
                        binding.InputVisibleContext = InputVisibleContext.CurrentlyHidden;
                    binding.HappensEvenWhenTextboxVisible = true;
                    break;
                case KeyBind.MarkAllLocalMessagesAsNew:
                    binding.KeyboardKey1 = KeyCode.BackQuote;
                    binding.InputContext = InputContext.UtilityAnytime;
                    binding.HappensEvenWhenTextboxVisible = true;
                    break;
                case KeyBind.TakeScreenshot:
                    binding.KeyboardKey1 = KeyCode.F12;
                    binding.InputContext = InputContext.UtilityAnytime;
                    binding.HappensEvenWhenTextboxVisible = true;
                    break;
                case KeyBind.OpenChatPopup_UKB3:
                    binding.KeyboardKey1 = KeyCode.Return;
                    binding.InputContext = InputContext.InGameOrOnMultiplayerServer;
                    binding.HappensEvenWhenTextboxVisible = true;
                    binding.InputVisibleContext = InputVisibleContext.UtilityAnytime;
                    break;
                #endregion
                #region combat ones for development use
                case KeyBind.Debug_RegenerateGameAndMission:
                    binding.KeyboardKey1 = KeyCode.K;
                    binding.KeyboardModifierKey1 = KeyCode.LeftControl;
                    binding.InputContext = InputContext.InGameOrOnMultiplayerServer;
                    if ( !Game.Instance.IsDeveloperMode )
                        binding.InputVisibleContext = InputVisibleContext.CurrentlyHidden;
                    binding.InputVisibleContext = InputVisibleContext.UtilityAnytime;
                    break;
                case KeyBind.DebugClearGraphicalEffects:
                    binding.KeyboardKey1 = KeyCode.None;
                    binding.InputContext = InputContext.InGameOrOnMultiplayerServer;
                    binding.InputVisibleContext = InputVisibleContext.UtilityAnytime;
                    break;
                case KeyBind.DebugReloadParticlePatterns:
                    binding.KeyboardKey1 = KeyCode.F4;
                    binding.KeyboardModifierKey1 = KeyCode.LeftControl;
                    binding.InputContext = InputContext.UtilityAnytime;
                    binding.HappensEvenWhenTextboxVisible = true;
                    break;
                case KeyBind.DebugReloadLanguageFiles:
                    binding.KeyboardKey1 = KeyCode.F5;
                    binding.KeyboardModifierKey1 = KeyCode.LeftControl;
                    binding.InputContext = InputContext.UtilityAnytime;
                    binding.HappensEvenWhenTextboxVisible = true;
                    break;
                case KeyBind.OpenDebugMenu:
                    binding.KeyboardKey1 = KeyCode.L;
                    binding.InputContext = InputContext.UtilityAnytime;
                    if ( !Game.Instance.IsDeveloperMode )
                        binding.InputVisibleContext = InputVisibleContext.CurrentlyHidden;
                    break;
                #endregion
                #endregion
                #region normal aliased GUI ones
                // PageUp and the scroll-wheel axis both drive this bind. The axis goes through
                // CustomAxisData in CheckKeys and takes no part in the keyboard override rules.
                case KeyBind.SmoothZoomIn:
                    binding.KeyboardKey1 = KeyCode.PageUp;
                    binding.Axis = CustomAxis.ScrollwheelUp;
                    binding.InputContext = InputContext.InGame;
                    binding.InputVisibleContext = InputVisibleContext.InGameBasics;
                    break;
                case KeyBind.SmoothZoomOut:
                    binding.KeyboardKey1 = KeyCode.PageDown;
                    binding.Axis = CustomAxis.ScrollwheelDown;
                    binding.InputContext = InputContext.InGame;
                    binding.InputVisibleContext = InputVisibleContext.InGameBasics;
                    break;
                case KeyBind.ShowMovementWayPointsAndSetNewWaypoints:
                    binding.KeyboardKey1 = KeyCode.LeftControl;
                    binding.InputContext = InputContext.InGame;
                    binding.InputVisibleContext = InputVisibleContext.UtilityAnytime;
                    break;
                // This shares LeftControl with ShowMovementWayPointsAndSetNewWaypoints in the same
                // context. Their held-key sets are equal and the relationship is None, so both
                // fire together.
                case KeyBind.ZoomAtDoubleSpeed:
                    binding.KeyboardKey1 = KeyCode.LeftControl;
                    binding.InputContext = InputContext.InGame;
                    binding.InputVisibleContext = InputVisibleContext.UtilityAnytime;
                    break;
                case KeyBind.OpenMenuSlashCancel:
                    binding.KeyboardKey1 = KeyCode.Escape;
                    binding.InputContext = InputContext.UtilityAnytime;
                    binding.InputVisibleContext = InputVisibleContext.UtilityAnytime;
                    break;
                case KeyBind.Ingame_ConfirmOrAction2_UKB1:
                    binding.KeyboardKey1 = KeyCode.S;
                    binding.KeyboardKey2 = KeyCode.Return;
                    binding.InputContext = InputContext.UtilityAnytime;
                    binding.InputVisibleContext = InputVisibleContext.UtilityAnytime;
                    break;
                #endregion
                #region game UI
                case KeyBind.Pause:
                    binding.KeyboardKey1 = KeyCode.Space;
                    binding.KeyboardKey2 = KeyCode.P;
                    binding.InputContext = InputContext.InGame;
                    break;
                case KeyBind.FastForward:
                    binding.KeyboardKey1 = KeyCode.F;
                    binding.InputContext = InputContext.InGame;
                    break;
                // Only the macOS player or editor gets a default key (LeftApple); every other
                // platform starts with this bind unbound.
                case KeyBind.SwapLeftAndRightMouseButtons:
                    {
                        binding.InputContext = InputContext.UtilityAnytime;
                        RuntimePlatform platform = Configuration.GetApplicationPlatform();
                        if ( platform == RuntimePlatform.OSXPlayer || platform == RuntimePlatform.OSXEditor )
                        {
                            binding.KeyboardKey1 = KeyCode.LeftApple;
                        }
                        else
                        {
                            binding.KeyboardKey1 = KeyCode.None;
                        }
                        binding.InputVisibleContext = InputVisibleContext.UtilityAnytime;
                        break;
                    }
                #region center home fleet
                case KeyBind.Ingame_MoveHomeFleetUp_UKB1:
                        binding.KeyboardKey1 = KeyCode.W;
                        binding.InputContext = InputContext.UtilityAnytime;
                        binding.InputVisibleContext = InputVisibleContext.InGameBasics;
                        break;
                case KeyBind.Ingame_MoveHomeFleetLeft_UKB1:
                        binding.KeyboardKey1 = KeyCode.A;
                        binding.InputContext = InputContext.UtilityAnytime;
                        binding.InputVisibleContext = InputVisibleContext.InGameBasics;
                        break;
                case KeyBind.Ingame_MoveHomeFleetRight_UKB1:
                        binding.KeyboardKey1 = KeyCode.D;
                        binding.InputContext = InputContext.UtilityAnytime;
                        binding.InputVisibleContext = InputVisibleContext.InGameBasics;
                        break;
                // S is also KeyboardKey1 of Ingame_ConfirmOrAction2_UKB1 in the same
                // UtilityAnytime context. With only S held, both sets are {S} and the relationship
                // is None, so both binds fire.
                case KeyBind.Ingame_MoveHomeFleetDown_UKB1:
                        binding.KeyboardKey1 = KeyCode.S;
                        binding.InputContext = InputContext.UtilityAnytime;
                        binding.InputVisibleContext = InputVisibleContext.InGameBasics;
                        break;
                case KeyBind.Ingame_StopMovement_UKB1:
                        binding.KeyboardKey1 = KeyCode.Q;
                        binding.InputContext = InputContext.UtilityAnytime;
                        binding.InputVisibleContext = InputVisibleContext.InGameBasics;
                        break;
                #endregion
                case KeyBind.UseSpecialAbility1_UKB1:
                    binding.KeyboardKey1 = KeyCode.Alpha1;
                    binding.InputContext = InputContext.InGame;
                    binding.InputVisibleContext = InputVisibleContext.InGameCombat;
                    break;
                case KeyBind.UseSpecialAbility2_UKB1:
                    binding.KeyboardKey1 = KeyCode.Alpha2;
                    binding.InputContext = InputContext.InGame;
                    binding.InputVisibleContext = InputVisibleContext.InGameCombat;
                    break;
                case KeyBind.UseSpecialAbility3_UKB1:
                    binding.KeyboardKey1 = KeyCode.Alpha3;
                    binding.InputContext = InputContext.InGame;
                    binding.InputVisibleContext = InputVisibleContext.InGameCombat;
                    break;
                case KeyBind.UseSpecialAbility4_UKB1:
                    binding.KeyboardKey1 = KeyCode.Alpha4;
                    binding.InputContext = InputContext.InGame;
                    binding.InputVisibleContext = InputVisibleContext.InGameCombat;
                    break;
                case KeyBind.UseSpecialAbility5_UKB1:
                    binding.KeyboardKey1 = KeyCode.Alpha5;
                    binding.InputContext = InputContext.InGame;
                    binding.InputVisibleContext = InputVisibleContext.InGameCombat;
                    break;
                case KeyBind.UseSpecialAbility6_UKB1:
                    binding.KeyboardKey1 = KeyCode.Alpha6;
                    binding.InputContext = InputContext.InGame;
                    binding.InputVisibleContext = InputVisibleContext.InGameCombat;
                    break;
                case KeyBind.ShowRanges:
                    binding.KeyboardKey1 = KeyCode.Z;
                    binding.InputContext = InputContext.InGame;
                    binding.InputVisibleContext = InputVisibleContext.InGameCombat;
                    break;
                case KeyBind.SuppressShowRangesFilter:
                    binding.KeyboardKey1 = KeyCode.X;
                    binding.InputContext = InputContext.InGame;
                    binding.InputVisibleContext = InputVisibleContext.InGameCombat;
                    break;
                // With Shift held, this binding's set {Tab, LeftShift} is a strict superset of
                // CycleWeaponRight_UKB1's {Tab}. CheckKeys therefore fires only this one, in
                // either processing order.
                case KeyBind.CycleWeaponLeft_UKB1:
                    binding.KeyboardKey1 = KeyCode.Tab;
                    binding.KeyboardModifierKey1 = KeyCode.LeftShift;
                    binding.InputContext = InputContext.InGame;
                    binding.InputVisibleContext = InputVisibleContext.InGameCombat;
                    break;
                case KeyBind.CycleWeaponRight_UKB1:
                    binding.KeyboardKey1 = KeyCode.Tab;
                    binding.InputContext = InputContext.InGame;
                    binding.InputVisibleContext = InputVisibleContext.InGameCombat;
                    break;
                case KeyBind.ShowShipDetailedStats:
                    binding.KeyboardKey1 = KeyCode.I;
                    binding.InputContext = InputContext.InGame;
                    binding.InputVisibleContext = InputVisibleContext.InGameBasics;
                    break;
                case KeyBind.SlowMotion:
                    binding.KeyboardKey1 = KeyCode.T;
                    binding.InputContext = InputContext.InGame;
                    binding.InputVisibleContext = InputVisibleContext.InGameCombat;
                    break;
                case KeyBind.SuperFastForward:
                    binding.KeyboardKey1 = KeyCode.G;
                    binding.InputContext = InputContext.InGame;
                    binding.InputVisibleContext = InputVisibleContext.InGameBasics;
                    break;
                case KeyBind.ToggleMinimapSize:
                    binding.KeyboardKey1 = KeyCode.M;
                    binding.InputContext = InputContext.InGame;
                    binding.InputVisibleContext = InputVisibleContext.InGameCombat;
                    break;
                case KeyBind.ToggleMinimapMode:
                    binding.KeyboardKey1 = KeyCode.M;
                    binding.KeyboardModifierKey1 = KeyCode.LeftShift;
                    binding.InputContext = InputContext.InGame;
                    binding.InputVisibleContext = InputVisibleContext.InGameCombat;
                    break;
                // While Shift+Tab or Shift+M is held, this binding's set {LeftShift} is a strict
                // subset of that bind's set, so CheckKeys suppresses it for that pass.
                case KeyBind.SlowFlagshipToHalfSpeed_UKB1:
                        binding.KeyboardKey1 = KeyCode.LeftShift;
                        binding.InputContext = InputContext.InGame;
                        binding.InputVisibleContext = InputVisibleContext.InGameCombat;
                        break;
                #region solar system planets screen
                case KeyBind.SolarMap_TogglePlanetOverlays:
                    binding.KeyboardKey1 = KeyCode.Y;
                    binding.InputContext = InputContext.InGame;
                    binding.InputVisibleContext = InputVisibleContext.InGameSolarMap;
                    break;
                case KeyBind.SolarMap_TogglePlanetSidebar:
                    binding.KeyboardKey1 = KeyCode.U;
                    binding.InputContext = InputContext.InGame;
                    binding.InputVisibleContext = InputVisibleContext.InGameSolarMap;
                    break;
                case KeyBind.BuyRepairs:
                    binding.KeyboardKey1 = KeyCode.H;
                    binding.InputContext = InputContext.InGame;
                    binding.InputVisibleContext = InputVisibleContext.InGameSolarMap;
                    break;
                #endregion
                #endregion
                #region puzzle board (mouse, secondary and tertiary keyboard cursors)
                // The cases from here on set keys only. Context and visible context are filled in
                // after the switch.
                case KeyBind.Escape:
                    binding.KeyboardKey1 = KeyCode.Escape;
                    break;
                case KeyBind.Control:
                    binding.KeyboardKey1 = KeyCode.LeftControl;
                    binding.KeyboardKey2 = KeyCode.RightControl;
                    break;
                case KeyBind.HintsModeToggle:
                    binding.KeyboardKey1 = KeyCode.H;
                    break;
                case KeyBind.ReviveBoard:
                    binding.KeyboardKey1 = KeyCode.R;
                    break;
                case KeyBind.TertiaryReviveBoard:
                    binding.KeyboardKey1 = KeyCode.KeypadMultiply;
                    break;
                case KeyBind.SimSpeedPlus:
                    binding.KeyboardKey1 = KeyCode.KeypadPlus;
                    binding.KeyboardKey2 = KeyCode.Equals;
                    break;
                case KeyBind.SimSpeedMinus:
                    binding.KeyboardKey1 = KeyCode.KeypadMinus;
                    binding.KeyboardKey2 = KeyCode.Minus;
                    break;
                case KeyBind.DebugAuthCycles:
                    binding.KeyboardKey1 = KeyCode.LeftBracket;
                    break;
                case KeyBind.DebugMustAuthCyclesIncrement:
                    binding.KeyboardKey1 = KeyCode.RightBracket;
                    break;
                case KeyBind.MouseManuallyMarkBlock_4:
                    binding.KeyboardKey1 = KeyCode.V;
                    break;
                case KeyBind.UseItemPaletteSlot_1:
                    binding.KeyboardKey1 = KeyCode.Alpha1;
                    break;
                case KeyBind.UseItemPaletteSlot_2:
                    binding.KeyboardKey1 = KeyCode.Alpha2;
                    break;
                case KeyBind.UseItemPaletteSlot_3:
                    binding.KeyboardKey1 = KeyCode.Alpha3;
                    break;
                case KeyBind.UseItemPaletteSlot_4:
                    binding.KeyboardKey1 = KeyCode.Alpha4;
                    break;
                case KeyBind.UseItemPaletteSlot_5:
                    binding.KeyboardKey1 = KeyCode.Alpha5;
                    break;
                case KeyBind.SwitchSecondaryCursorBoard:
                    binding.KeyboardKey1 = KeyCode.Tab;
                    break;
                case KeyBind.SecondaryCursorMoveUp:
                    binding.KeyboardKey1 = KeyCode.UpArrow;
                    break;
                case KeyBind.SecondaryCursorMoveDown:
                    binding.KeyboardKey1 = KeyCode.DownArrow;
                    break;
                case KeyBind.SecondaryCursorMoveLeft:
                    binding.KeyboardKey1 = KeyCode.LeftArrow;
                    break;
                case KeyBind.SecondaryCursorMoveRight:
                    binding.KeyboardKey1 = KeyCode.RightArrow;
                    break;
                case KeyBind.SecondarySetDirectionUp:
                    binding.KeyboardKey1 = KeyCode.I;
                    break;
                case KeyBind.SecondarySetDirectionDown:
                    binding.KeyboardKey1 = KeyCode.K;
                    break;
                case KeyBind.SecondarySetDirectionLeft:
                    binding.KeyboardKey1 = KeyCode.J;
                    break;
                case KeyBind.SecondarySetDirectionRight:
                    binding.KeyboardKey1 = KeyCode.L;
                    break;
                case KeyBind.SecondaryBlockDrag:
                    binding.KeyboardKey1 = KeyCode.LeftShift;
                    break;
                case KeyBind.SecondaryBlockReverseDrag:
                    binding.KeyboardKey1 = KeyCode.LeftAlt;
                    break;
                case KeyBind.SecondaryBlockEmit:
                    binding.KeyboardKey1 = KeyCode.Space;
                    break;
                case KeyBind.SecondaryClearMarks:
                    binding.KeyboardKey1 = KeyCode.B;
                    break;
                case KeyBind.SecondaryManuallyMarkBlock:
                    binding.KeyboardKey1 = KeyCode.Z;
                    break;
                case KeyBind.SecondaryManuallyMarkBlock_2:
                    binding.KeyboardKey1 = KeyCode.X;
                    break;
                case KeyBind.SecondaryManuallyMarkBlock_3:
                    binding.KeyboardKey1 = KeyCode.C;
                    break;
                case KeyBind.SwitchTertiaryCursorBoard:
                    binding.KeyboardKey1 = KeyCode.KeypadDivide;
                    break;
                case KeyBind.TertiaryCursorMoveUp:
                    binding.KeyboardKey1 = KeyCode.Keypad8;
                    break;
                case KeyBind.TertiaryCursorMoveDown:
                    binding.KeyboardKey1 = KeyCode.Keypad2;
                    break;
                case KeyBind.TertiaryCursorMoveLeft:
                    binding.KeyboardKey1 = KeyCode.Keypad4;
                    break;
                case KeyBind.TertiaryCursorMoveRight:
                    binding.KeyboardKey1 = KeyCode.Keypad6;
                    break;
                case KeyBind.TertiarySetDirectionUp:
                    binding.KeyboardKey1 = KeyCode.Home;
                    break;
                case KeyBind.TertiarySetDirectionDown:
                    binding.KeyboardKey1 = KeyCode.End;
                    break;
                case KeyBind.TertiarySetDirectionLeft:
                    binding.KeyboardKey1 = KeyCode.Delete;
                    break;
                case KeyBind.TertiarySetDirectionRight:
                    binding.KeyboardKey1 = KeyCode.PageDown;
                    break;
                case KeyBind.TertiaryBlockDrag:
                    binding.KeyboardKey1 = KeyCode.Insert;
                    break;
                case KeyBind.TertiaryBlockReverseDrag:
                    binding.KeyboardKey1 = KeyCode.PageUp;
                    break;
                case KeyBind.TertiaryBlockEmit:
                    binding.KeyboardKey1 = KeyCode.Keypad0;
                    binding.KeyboardKey2 = KeyCode.KeypadEnter;
                    break;
                case KeyBind.TertiaryClearMarks:
                    binding.KeyboardKey1 = KeyCode.KeypadPeriod;
                    break;
                case KeyBind.TertiaryManuallyMarkBlock:
                    binding.KeyboardKey1 = KeyCode.Keypad7;
                    break;
                case KeyBind.TertiaryManuallyMarkBlock_2:
                    binding.KeyboardKey1 = KeyCode.Keypad9;
                    break;
                case KeyBind.TertiaryManuallyMarkBlock_3:
                    binding.KeyboardKey1 = KeyCode.Keypad1;
                    break;
                case KeyBind.TertiaryUseItemPaletteSlot_1:
                    binding.KeyboardKey1 = KeyCode.Alpha6;
                    break;
                case KeyBind.TertiaryUseItemPaletteSlot_2:
                    binding.KeyboardKey1 = KeyCode.Alpha7;
                    break;
                case KeyBind.TertiaryUseItemPaletteSlot_3:
                    binding.KeyboardKey1 = KeyCode.Alpha8;
                    break;
                case KeyBind.TertiaryUseItemPaletteSlot_4:
                    binding.KeyboardKey1 = KeyCode.Alpha9;
                    break;
                case KeyBind.TertiaryUseItemPaletteSlot_5:
                    binding.KeyboardKey1 = KeyCode.Alpha0;
                    break;
                case KeyBind.LevelEditor_ClearBlock:
                    binding.KeyboardKey1 = KeyCode.Backspace;
                    break;
                // Shift+Z is a strict superset of SecondaryManuallyMarkBlock's Z, so holding Shift
                // suppresses the plain mark bind for that pass.
                case KeyBind.SecondaryGoBackToLastMark_1:
                    binding.KeyboardKey1 = KeyCode.Z;
                    binding.KeyboardModifierKey1 = KeyCode.LeftShift;
                    break;
                case KeyBind.SecondaryGoBackToLastMark_2:
                    binding.KeyboardKey1 = KeyCode.X;
                    binding.KeyboardModifierKey1 = KeyCode.LeftShift;
                    break;
                case KeyBind.SecondaryGoBackToLastMark_3:
                    binding.KeyboardKey1 = KeyCode.C;
                    binding.KeyboardModifierKey1 = KeyCode.LeftShift;
                    break;
                case KeyBind.SecondaryGoBackToLastMark_4:
                    binding.KeyboardKey1 = KeyCode.V;
                    binding.KeyboardModifierKey1 = KeyCode.LeftShift;
                    break;
                // Keypad5 acts as the modifier here. It has no twin in CheckInputForKeyboardKey,
                // so only Keypad5 itself satisfies it.
                case KeyBind.TertiaryGoBackToLastMark_1:
                    binding.KeyboardKey1 = KeyCode.Keypad7;
                    binding.KeyboardModifierKey1 = KeyCode.Keypad5;
                    break;
                case KeyBind.TertiaryGoBackToLastMark_2:
                    binding.KeyboardKey1 = KeyCode.Keypad9;
                    binding.KeyboardModifierKey1 = KeyCode.Keypad5;
                    break;
                case KeyBind.TertiaryGoBackToLastMark_3:
                    binding.KeyboardKey1 = KeyCode.Keypad1;
                    binding.KeyboardModifierKey1 = KeyCode.Keypad5;
                    break;
                case KeyBind.TertiaryGoBackToLastMark_4:
                    binding.KeyboardKey1 = KeyCode.Keypad3;
                    binding.KeyboardModifierKey1 = KeyCode.Keypad5;
                    break;
                case KeyBind.EditorSave:
                    binding.KeyboardKey1 = KeyCode.S;
                    binding.KeyboardModifierKey1 = KeyCode.LeftControl;
                    break;
                case KeyBind.ExportDynamicTextForTranslation:
                    binding.KeyboardKey1 = KeyCode.F8;
                    binding.KeyboardModifierKey1 = KeyCode.LeftControl;
                    break;
                #endregion
            }
            // The puzzle game's binds and the chat key act on the board beside its HUD windows, and
            // on a shared key they win over the in-game binds above.
            if ( bind >= KeyBind.Escape || bind == KeyBind.FastForward || bind == KeyBind.SuperFastForward || bind == KeyBind.OpenChatPopup )
                binding.InputContext = InputContext.InGameEvenWhileOnKeyboardNavigableMenu;

            // Binds still at the Length sentinel get a visible context from their final
            // InputContext. All five contexts are covered, so no binding leaves this step with the
            // sentinel. Example: FastForward is forced to InGameEvenWhileOnKeyboardNavigableMenu
            // above and lands in InGameBasics.
            if ( binding.InputVisibleContext == InputVisibleContext.Length )
            {
                switch ( binding.InputContext )
                {
                    case InputContext.InGame:
                    case InputContext.InGameEvenWhileOnKeyboardNavigableMenu:
                    case InputContext.InGameOrOnMultiplayerServer:
                        binding.InputVisibleContext = InputVisibleContext.InGameBasics;
                        break;
                    case InputContext.UtilityAnytime:
                    case InputContext.OnKeyboardNavigableMenu:
                        binding.InputVisibleContext = InputVisibleContext.UtilityAnytime;
                        break;
                }
            }

            // A list is created the first time a visible context appears, and bindings are
            // appended in KeyBind order.
            if ( !result.BindingsByVisibleContext.ContainsKey( binding.InputVisibleContext ) )
                result.BindingsByVisibleContext.Add( binding.InputVisibleContext, new List<InputKeyBinding>() );
            result.BindingsByVisibleContext[ binding.InputVisibleContext ].Add( binding );
        }
        return result;
    }

    /// <summary>
    /// Returns CustomAxis.None when the bind has no entry, so callers need no ContainsKey check.
    /// </summary>
    public CustomAxis GetCustomAxisForBinding( KeyBind Bind )
    {
        if ( !Bindings.ContainsKey( Bind ) )
            return CustomAxis.None;
        return Bindings[Bind].Axis;
    }
    /// <summary>
    /// A missing bind reports 5, while a newly created InputKeyBinding starts at 10.
    /// </summary>
    public int GetCustomAxisNoiseCancelingIndexForBinding( KeyBind Bind )
    {
        if ( !Bindings.ContainsKey( Bind ) )
            return 5;
        return Bindings[Bind].AxisNoiseCancelingIndex;
    }

    /// <summary>
    /// Overwrites every input slot of one bind from the arguments, then replaces any slot its
    /// Prevent flags block with None. InputContext, InputVisibleContext and the flags themselves
    /// are left as they were.
    /// </summary>
    public void ReassignBinding( KeyBind BindToReassign, KeyCode KeyboardKey1, KeyCode KeyboardKey2, KeyCode KeyboardModifierKey1, KeyCode KeyboardModifierKey2, KeyCode MouseKey, KeyCode JoystickKey, CustomAxis Axis, int AxisNoiseCancelingIndex )
    {
        InputKeyBinding binding = null;
        // A missing bind gets a fresh InputKeyBinding with the class defaults (context InGame,
        // visible context Length). It is not added to BindingsByVisibleContext.
        if ( !this.Bindings.ContainsKey( BindToReassign ) )
        {
            binding = new InputKeyBinding( BindToReassign );
            this.Bindings[BindToReassign] = binding;
        }
        binding = Bindings[BindToReassign];

        if ( binding.PreventNonMouseBinding )
        {
            //this is for ones that you don't want to have bound except for the mouse, for a sort of logical purpose
            binding.KeyboardKey1 = KeyCode.None;
            binding.KeyboardKey2 = KeyCode.None;
            binding.KeyboardModifierKey1 = KeyCode.None;
            binding.KeyboardModifierKey2 = KeyCode.None;
        }
        else
        {
            binding.KeyboardKey1 = KeyboardKey1;
            binding.KeyboardKey2 = KeyboardKey2;
            binding.KeyboardModifierKey1 = KeyboardModifierKey1;
            binding.KeyboardModifierKey2 = KeyboardModifierKey2;
        }
        // PreventMouseBinding and PreventNonMouseBinding act independently, so a binding with both
        // set ends up with no inputs.
        if ( binding.PreventMouseBinding )
        {
            binding.MouseKey = KeyCode.None;
        }
        else
        {
            binding.MouseKey = MouseKey;
        }

        #region bind logging
        // Each comparison runs before its assignment, so the log records the requested value even
        // when PreventNonMouseBinding then stores None. Changes to the keyboard and mouse slots
        // are not logged. Example: setting Pause's joystick key from None to JoystickButton0
        // appends "\nPause:JoystickKey=>JoystickButton0".
        bool reportChanges = true;
        if (binding.JoystickKey != JoystickKey) {
            if (reportChanges) tempReassignBindingBuffer.Add('\n').Add(BindToReassign.ToString());
            tempReassignBindingBuffer.Add(":JoystickKey=>").Add(JoystickKey.ToString());
        }
        if ( binding.PreventNonMouseBinding )
        {
            //this is for ones that you don't want to have bound except for the mouse, for a sort of logical purpose
            binding.JoystickKey = KeyCode.None;
        }
        else
        {
            binding.JoystickKey = JoystickKey;
        }
        // CustomAxis.ToString gives the enum name here, e.g. "\nSmoothZoomIn:Axis=>None" when an
        // axis is cleared.
        if ( binding.Axis != Axis ) {
            if (reportChanges) tempReassignBindingBuffer.Add('\n').Add(BindToReassign.ToString());
            tempReassignBindingBuffer.Add(":Axis=>").Add(Axis.ToString());
        }
        if ( binding.PreventNonMouseBinding )
        {
            //this is for ones that you don't want to have bound except for the mouse, for a sort of logical purpose
            binding.Axis = CustomAxis.None;
        }
        else
        {
            binding.Axis = Axis;
        }
        // The noise index is logged by its numeric text. With PreventNonMouseBinding it is reset
        // to 10 whatever value was passed.
        if ( binding.AxisNoiseCancelingIndex != AxisNoiseCancelingIndex ) {
            if (reportChanges) tempReassignBindingBuffer.Add('\n').Add(BindToReassign.ToString());
            tempReassignBindingBuffer.Add(":AxisNoiseCancelingIndex=>").Add(AxisNoiseCancelingIndex.ToString());
        }
        if ( binding.PreventNonMouseBinding )
        {
            //this is for ones that you don't want to have bound except for the mouse, for a sort of logical purpose
            binding.AxisNoiseCancelingIndex = 10;
        }
        else
        {
            binding.AxisNoiseCancelingIndex = AxisNoiseCancelingIndex;
        }
        #endregion
    }

    /// <summary>
    /// Runs one input step. It first clears the previous step's key-downs. It then returns at once
    /// if a key only brought the GUI back. With no binding being edited, it polls axes, mouse and
    /// joystick binds, resolves keyboard binds against each other and fires the survivors; with
    /// CurrentMapping set, it captures one input into that binding instead.
    /// </summary>
    public void CheckKeys()
    {
        Game.Instance.ClearKeyDownsForBeginningOfNewStep();

        {
            // The key-downs have already been cleared, so the frame that brings the GUI back
            // reports no key events at all.
            if ( !ZenmevelGUIManager.Instance.ShouldRenderAnyGUI && Input.anyKeyDown )
            {
                ZenmevelGUIManager.Instance.ShouldRenderAnyGUI = true;
                return; //never handle any keys at all when the menu wasn't visible
            }

            // This only turns the label mode on. Once a matching pad is seen, the mode stays on
            // for later frames in this code.
            string[] joystickNames = Input.GetJoystickNames();
            int jsLen = joystickNames.Length;
            for ( int i = 0; i < jsLen; i++ )
            {
                if ( joystickNames[i].IndexOf( "XBOX 360" ) >= 0 ) {
                    IsCurrentlyXBox360LabelMode = true;
                    break;
                }
            }

            // Read once per step, so every binding in this pass sees the same textbox state.
            bool textboxVisible = ZenmevelGUIManager.Instance.GetHasOpenTextboxWindow();
            if ( CurrentMapping == null ) //do standard checking
            {
                // Called for any key, including ones that match no binding.
                if ( Input.anyKeyDown )
                    Game.Instance.OnAnyKeyDown();

                // Axis state is refreshed once before the axis binds are checked. Axis binds are
                // filtered by context only, not by textbox visibility like the loop below.
                CustomAxisInternalData.CheckAllAxes();
                foreach ( KeyValuePair<KeyBind, InputKeyBinding> kvp in Bindings )
                {
                    if ( !InputBindings.ActiveInputContexts[(int)kvp.Value.InputContext] )
                        continue;
                    if ( kvp.Value.Axis != CustomAxis.None ) {
                        CustomAxisData.CheckStatusForKeyBind(kvp.Value.Axis, kvp.Value.Bind, kvp.Value.AxisNoiseCancelingIndex);
                    }
                }

                // The keyboard pass runs only while some key or button is held, or when GUI
                // aliases from the last frame are waiting. The alias count is included so those
                // binds fire even on a frame with nothing held.
                if ( Input.anyKey || Game.Instance.KeyBindsActivatedByGUIAliasLastFrame.Count > 0 )
                {
                    CheckKeys_keyboardBindingsToFire.Clear();
                    CheckKeys_keyBindsSuppressedByOverridingSpecificityOrContextBindingThisCall.Clear();
                    foreach ( KeyValuePair<KeyBind, InputKeyBinding> kvp in Bindings )
                    {
                        KeyBind bind = kvp.Key;
                        InputKeyBinding binding = kvp.Value;
                        // A skipped binding is neither fired nor added to the fire list, so it
                        // also cannot suppress any other binding this pass.
                        if ( textboxVisible && !binding.HappensEvenWhenTextboxVisible )
                            continue;

                        if ( !InputBindings.ActiveInputContexts[(int)binding.InputContext] )
                            continue;

                        // Joystick and mouse inputs fire here directly and take no part in the
                        // keyboard override rules; they fire even if the keyboard test below
                        // rejects the same binding. OnKeyDownFirst is called only on the frame the
                        // button went down, LogKeyDown on every frame it is held, with weight 1.
                        if ( binding.JoystickKey != KeyCode.None && CheckInputForJoystickKey( binding.JoystickKey ) )
                        {
                            if ( CheckInputForJoystickKeyDown( binding.JoystickKey ) )
                                Game.Instance.OnKeyDownFirst( bind, InputSource.Gamepad );
                            Game.Instance.LogKeyDown( bind, InputSource.Gamepad, 1f );
                        }
                        // Mouse buttons use Input.GetKey directly, so there is no mirror-side or
                        // multi-joystick fallback for them.
                        if ( binding.MouseKey != KeyCode.None )
                        {
                            if ( Input.GetKey( binding.MouseKey ) )
                            {
                                //we also need to do the down check
                                if ( Input.GetKeyDown( binding.MouseKey ) )
                                    Game.Instance.OnKeyDownFirst( bind, InputSource.Mouse );
                                Game.Instance.LogKeyDown( bind, InputSource.Mouse, 1f );
                            }
                        }
                        // A keyboard binding qualifies when either main key is held (the mirror
                        // side counts) and every assigned modifier is held. Extra keys held beyond
                        // those do not disqualify it; the subset rules below settle which binding
                        // wins.
                        if ( ( binding.KeyboardKey1 != KeyCode.None && CheckInputForKeyboardKey( binding.KeyboardKey1 ) ) ||
                             ( binding.KeyboardKey2 != KeyCode.None && CheckInputForKeyboardKey( binding.KeyboardKey2 ) ) )
                        {
                            //also need to make sure that the modifiers are right
                            if ( binding.KeyboardModifierKey1 != KeyCode.None && !CheckInputForKeyboardKey( binding.KeyboardModifierKey1 ) )
                                continue;
                            if ( binding.KeyboardModifierKey2 != KeyCode.None && !CheckInputForKeyboardKey( binding.KeyboardModifierKey2 ) )
                                continue;

                            //step 1: get the list of KeyCodes that are operative for this for this moment
                            kvp.Value.FillDistinctKeyCodeListOperativeAtThisMoment( CheckKeys_ListOfDistinctKeyCodesForBinding1 );
                            bool willNotFireBecauseSomethingElseOverrodesInContext = false;
                            // Walks the accepted list backward so that RemoveAt(i) does not shift
                            // the entries still to be visited.
                            for ( int i = CheckKeys_keyboardBindingsToFire.Count - 1; i >= 0; i-- )
                            {
                                KeyValuePair<KeyBind, InputKeyBinding> other = CheckKeys_keyboardBindingsToFire[i];
                                InputKeyBinding otherBinding = other.Value;
                                // Accepted entries come from Bindings, where a null value would be
                                // skipped here as well as in the firing loop.
                                if ( otherBinding == null ) continue;
                                //step 2: get the list of KeyCodes that are operative for this for this moment
                                otherBinding.FillDistinctKeyCodeListOperativeAtThisMoment( CheckKeys_ListOfDistinctKeyCodesForBinding2 );

                                bool subordinatedByFiringResult = false;
                                //step 3: check to see if one is the same set as the other, or is an overriding set of the other
                                bool isObject1NonconflictingWithObject2 = Helper_GetIsListSubsetOfOther( CheckKeys_ListOfDistinctKeyCodesForBinding1, CheckKeys_ListOfDistinctKeyCodesForBinding2 );
                                bool isObject2NonconflictingWithObject1 = Helper_GetIsListSubsetOfOther( CheckKeys_ListOfDistinctKeyCodesForBinding2, CheckKeys_ListOfDistinctKeyCodesForBinding1 );
                                if ( isObject1NonconflictingWithObject2 || isObject2NonconflictingWithObject1 )
                                {
                                    if ( isObject1NonconflictingWithObject2 && isObject2NonconflictingWithObject1 )
                                    {
                                        //these lists are the same
                                        subordinatedByFiringResult = true;
                                    }
                                    else
                                    {
                                        //one of them is a strict superset of the other, so the larger completely preempts the lesser, regardless of the input context
                                        if ( isObject2NonconflictingWithObject1 ) //a <= b
                                        {
                                            CheckKeys_keyboardBindingsToFire.RemoveAt( i );
                                            CheckKeys_keyBindsSuppressedByOverridingSpecificityOrContextBindingThisCall.Add( otherBinding.Bind );
                                            continue; //keep going
                                        }
                                        else //a>b aka b<a
                                        {
                                            //the other has more criteria, and thus completely preempts this one, so we can halt the check now
                                            willNotFireBecauseSomethingElseOverrodesInContext = true;
                                            // Breaking here leaves any earlier removals in this
                                            // scan in place, even though this binding itself will
                                            // not fire.
                                            break;
                                        }
                                    }
                                }

                                // With no subset relation, the two still collide when a main key
                                // of one equals the other's same-numbered main key or one of its
                                // modifiers. KeyboardKey1 is never compared with KeyboardKey2 in
                                // this expression.
                                if ( !subordinatedByFiringResult )
                                {
                                    //step 3: check to see if they even fire on the same key
                                    subordinatedByFiringResult = ( kvp.Value.KeyboardKey1 != KeyCode.None && ( kvp.Value.KeyboardKey1 == otherBinding.KeyboardKey1 || kvp.Value.KeyboardKey1 == otherBinding.KeyboardModifierKey1 || kvp.Value.KeyboardKey1 == otherBinding.KeyboardModifierKey2 ) ) ||
                                                                 ( otherBinding.KeyboardKey1 != KeyCode.None && ( otherBinding.KeyboardKey1 == kvp.Value.KeyboardKey1   || otherBinding.KeyboardKey1 == kvp.Value.KeyboardModifierKey1   || otherBinding.KeyboardKey1 == kvp.Value.KeyboardModifierKey2 ) )   ||
                                                                 ( kvp.Value.KeyboardKey2 != KeyCode.None && ( kvp.Value.KeyboardKey2 == otherBinding.KeyboardKey2   || kvp.Value.KeyboardKey2 == otherBinding.KeyboardModifierKey1   || kvp.Value.KeyboardKey2 == otherBinding.KeyboardModifierKey2 ) )   ||
                                                                 ( otherBinding.KeyboardKey2 != KeyCode.None && ( otherBinding.KeyboardKey2 == kvp.Value.KeyboardKey2   || otherBinding.KeyboardKey2 == kvp.Value.KeyboardModifierKey1   || otherBinding.KeyboardKey2 == kvp.Value.KeyboardModifierKey2 ) );
                                }
                                
                                //step 4: if they do, then do the standard override checking
                                if ( subordinatedByFiringResult )
                                {
                                    // Relates this binding's context (subject) to the accepted
                                    // one's. OverridedBy drops this binding, Overrides removes the
                                    // accepted one, and None keeps both. Example: two binds on
                                    // Space alone, one InGame and one
                                    // InGameEvenWhileOnKeyboardNavigableMenu; in either order,
                                    // only the second context's binding survives.
                                    switch ( GetInputContextRelationship( kvp.Value.InputContext, otherBinding.InputContext ) )
                                    {
                                        case InputContextRelationship.None:
                                            {
                                            } break;
                                        case InputContextRelationship.OverridedBy:  //so, I might be overridden
                                            {
                                                willNotFireBecauseSomethingElseOverrodesInContext = true;
                                            } break;
                                        case InputContextRelationship.Overrides:  //so, I might suppress the other guy
                                            {
                                                // After a removal the scan goes on, so one binding
                                                // can suppress several accepted ones in a single
                                                // pass.
                                                CheckKeys_keyboardBindingsToFire.RemoveAt( i );
                                                CheckKeys_keyBindsSuppressedByOverridingSpecificityOrContextBindingThisCall.Add( otherBinding.Bind );
                                            } break;
                                    }
                                    // Only the OverridedBy case sets this flag, so None and
                                    // Overrides continue comparing against the remaining accepted
                                    // bindings.
                                    if ( willNotFireBecauseSomethingElseOverrodesInContext )
                                        break;
                                }
                            }

                            if ( willNotFireBecauseSomethingElseOverrodesInContext )
                                continue;
                            else //then this would be allowed to fire
                                CheckKeys_keyboardBindingsToFire.Add( kvp );
                        }
                    }
                    //ok, now I've processed all of them, so I now need to fire any keys remaining in the list
                    for ( int index = 0; index < CheckKeys_keyboardBindingsToFire.Count; index++ )
                    {
                        // Every surviving binding is logged as held this frame before any key-down
                        // is raised, so all the LogKeyDown calls come before the OnKeyDownFirst
                        // calls.
                        KeyValuePair<KeyBind, InputKeyBinding> kvp = CheckKeys_keyboardBindingsToFire[index];
                        KeyBind bind = kvp.Key;
                        Game.Instance.LogKeyDown( bind, InputSource.Keyboard, 1f );
                    }
                    for ( int index = 0; index < CheckKeys_keyboardBindingsToFire.Count; index++ )
                    {
                        KeyValuePair<KeyBind, InputKeyBinding> kvp = CheckKeys_keyboardBindingsToFire[index];
                        KeyBind bind = kvp.Key;
                        InputKeyBinding binding = kvp.Value;
                        if ( binding == null ) continue;

                        // OnKeyDownFirst fires only for a main key that went down this frame; a
                        // binding held from an earlier frame is only logged. A modifier pressed
                        // while the main key is already held raises no key-down. The KeyboardKey2
                        // != KeyboardKey1 test stops one code from raising the event twice.
                        if ( binding.KeyboardKey1 != KeyCode.None && Input.GetKeyDown( binding.KeyboardKey1 ) )
                        {
                            Game.Instance.ActiveKeyboardKeyCodes[(int)binding.KeyboardKey1] = true;
                            Game.Instance.OnKeyDownFirst( bind, InputSource.Keyboard );
                        }
                        if ( binding.KeyboardKey2 != KeyCode.None && binding.KeyboardKey2 != binding.KeyboardKey1 && Input.GetKeyDown( binding.KeyboardKey2 ) )
                        {
                            Game.Instance.ActiveKeyboardKeyCodes[(int)binding.KeyboardKey2] = true;
                            Game.Instance.OnKeyDownFirst( bind, InputSource.Keyboard );
                        }
                    }

                    //now deal with any GUI aliased ones

                    foreach ( KeyBind bind in Game.Instance.KeyBindsActivatedByGUIAliasLastFrame )
                    {
                        // Aliased binds are reported as keyboard input and bypass the context,
                        // textbox and override checks above.
                        Game.Instance.OnKeyDownFirst( bind, InputSource.Keyboard );
                    }
                    // Clearing after firing makes each alias fire once, on the step after it was
                    // recorded.
                    Game.Instance.KeyBindsActivatedByGUIAliasLastFrame.Clear();
                }
            }
            else //if we are mapping
            {
                // Capture mode. Each captured input ends mapping through
                // EditInputBindingWindow.Instance.FinishMappingSelection. When the binding's
                // Prevent flag blocks the slot, the capture returns without finishing, so mapping
                // stays open.
                if ( Input.anyKeyDown )
                {
                    switch ( CurrentMappingType )
                    {
                        case KeyBindMappingType.Keyboard1:
                        case KeyBindMappingType.Keyboard2:
                        case KeyBindMappingType.KeyboardModifier1:
                        case KeyBindMappingType.KeyboardModifier2:
                            {
                                if ( CurrentMapping.PreventNonMouseBinding )
                                    return; //do nothing!

                                // Scans every code below Mouse0, the keyboard range of Unity's
                                // KeyCode, and takes the lowest code that went down this frame.
                                // Escape is captured here like any other key.
                                for ( KeyCode key = KeyCode.None; key < KeyCode.Mouse0; key++ )
                                {
                                    if ( Input.GetKeyDown( key ) )
                                    {
                                        // Marking the key active records it for this step, as a
                                        // normal key press would.
                                        Game.Instance.ActiveKeyboardKeyCodes[(int)key] = true;
                                        switch ( CurrentMappingType )
                                        {
                                            case KeyBindMappingType.Keyboard1:
                                                CurrentMapping.KeyboardKey1 = key;
                                                EditInputBindingWindow.Instance.FinishMappingSelection();
                                                break;
                                            case KeyBindMappingType.Keyboard2:
                                                CurrentMapping.KeyboardKey2 = key;
                                                EditInputBindingWindow.Instance.FinishMappingSelection();
                                                break;
                                            case KeyBindMappingType.KeyboardModifier1:
                                                CurrentMapping.KeyboardModifierKey1 = key;
                                                EditInputBindingWindow.Instance.FinishMappingSelection();
                                                break;
                                            case KeyBindMappingType.KeyboardModifier2:
                                                CurrentMapping.KeyboardModifierKey2 = key;
                                                EditInputBindingWindow.Instance.FinishMappingSelection();
                                                break;
                                        }
                                        return;
                                    }
                                }
                            } break;
                        case KeyBindMappingType.Mouse:
                            {
                                if ( CurrentMapping.PreventMouseBinding )
                                    return; //do nothing!

                                // Mouse0–Mouse6 are checked first. Escape then clears the mouse
                                // slot and finishes, which is how a mouse binding is removed.
                                for ( KeyCode key = KeyCode.Mouse0; key <= KeyCode.Mouse6; key++ )
                                {
                                    if ( Input.GetKeyDown( key ) )
                                    {
                                        {
                                            CurrentMapping.MouseKey = key;
                                            EditInputBindingWindow.Instance.FinishMappingSelection();
                                            return;
                                        }
                                    }
                                }
                                if ( Input.GetKeyDown( KeyCode.Escape ) )
                                {
                                    CurrentMapping.MouseKey = KeyCode.None;
                                    EditInputBindingWindow.Instance.FinishMappingSelection();
                                    return;
                                }
                            } break;
                        case KeyBindMappingType.JoystickOrAxis:
                            {
                                if ( CurrentMapping.PreventNonMouseBinding )
                                    return; //do nothing!

                                // JoystickButton0 through Joystick3Button19 is one contiguous
                                // KeyCode range. The captured code is stored in generic
                                // JoystickButtonN form and the axis is cleared, so a binding holds
                                // a button or an axis, not both. Example: pressing
                                // Joystick2Button3 stores JoystickButton3.
                                for ( KeyCode key = KeyCode.JoystickButton0; key <= KeyCode.Joystick3Button19; key++ )
                                {
                                    if ( Input.GetKeyDown( key ) )
                                    {
                                        CurrentMapping.JoystickKey = GetJoystickKeyCode( key );
                                        CurrentMapping.Axis = CustomAxis.None;
                                        EditInputBindingWindow.Instance.FinishMappingSelection();
                                        return;
                                    }
                                }
                            } break;
                    }
                }
                else //if nothing was pressed this frame, and you are mapping
                {
                    // Axes are captured only on a frame with no key-down, so a button pressed on
                    // the same frame as an axis movement takes precedence.
                    switch ( CurrentMappingType )
                    {
                        case KeyBindMappingType.Keyboard1:
                        case KeyBindMappingType.Keyboard2:
                        case KeyBindMappingType.KeyboardModifier1:
                        case KeyBindMappingType.KeyboardModifier2:
                            {
                            } break;
                        case KeyBindMappingType.Mouse:
                            {
                            } break;
                        case KeyBindMappingType.JoystickOrAxis:
                            {
                                if ( CurrentMapping.PreventNonMouseBinding )
                                    return; //do nothing!

                                CustomAxisInternalData.CheckAllAxes();
                                // The first axis from Left upward that is past the 0.5 threshold
                                // is taken. Axis capture clears JoystickKey.
                                for ( CustomAxis axis = CustomAxis.Left; axis < CustomAxis.Length; axis++ )
                                {
                                    if ( CustomAxisData.Lookup[(int)axis].GetIsCurrentlyActivated( 0.5f ) )
                                    {
                                        CurrentMapping.JoystickKey = KeyCode.None;
                                        CurrentMapping.Axis = axis;
                                        EditInputBindingWindow.Instance.FinishMappingSelection();
                                        return;
                                    }
                                }
                            } break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true when every code in List is also in Other, i.e. List is a subset of Other; an
    /// empty List gives true. Contains is linear, so the cost is List.Count × Other.Count, which is
    /// at most 4 × 4 for the held-key sets.
    /// </summary>
    private bool Helper_GetIsListSubsetOfOther( List<KeyCode> List, List<KeyCode> Other )
    {
        for ( int i = 0; i < List.Count; i++ )
        {
            KeyCode code = List[i];
            if ( Other.Contains( code ) )
                continue;
            //otherwise, if not present in the other one, then the other one cannot be a superset now, so we can stop
            return false;
        }
        return true;
    }

    /// <summary>
    /// Maps any of the four codes for button N (generic or joysticks 1–3) to a cached array of all
    /// four; the array is built on the first request and reused after that. Codes that are not
    /// joystick buttons 0–19 give null. Example: Joystick2Button5 returns {JoystickButton5,
    /// Joystick1Button5, Joystick2Button5, Joystick3Button5}.
    /// </summary>
    private KeyCode[] GetJoystickKeyCodeList( KeyCode keyToCheck )
    {
        switch ( keyToCheck )
        {
            case KeyCode.JoystickButton0:
            case KeyCode.Joystick1Button0:
            case KeyCode.Joystick2Button0:
            case KeyCode.Joystick3Button0:
            {
                if ( keyCodeListByIndex[0] == null )
                {
                    keyCodeListByIndex[0] = new KeyCode[]{ KeyCode.JoystickButton0
                                                          ,KeyCode.Joystick1Button0
                                                          ,KeyCode.Joystick2Button0
                                                          ,KeyCode.Joystick3Button0 };
                }
                return keyCodeListByIndex[0];
            }

            case KeyCode.JoystickButton1:
            case KeyCode.Joystick1Button1:
            case KeyCode.Joystick2Button1:
            case KeyCode.Joystick3Button1:
            {
                if ( keyCodeListByIndex[1] == null )
                {
                    keyCodeListByIndex[1] = new KeyCode[]{ KeyCode.JoystickButton1
                                                          ,KeyCode.Joystick1Button1
                                                          ,KeyCode.Joystick2Button1
                                                          ,KeyCode.Joystick3Button1 };
                }
                return keyCodeListByIndex[1];
            }

            case KeyCode.JoystickButton2:
            case KeyCode.Joystick1Button2:
            case KeyCode.Joystick2Button2:
            case KeyCode.Joystick3Button2:
            {
                if ( keyCodeListByIndex[2] == null )
                {
                    keyCodeListByIndex[2] = new KeyCode[]{ KeyCode.JoystickButton2
                                                          ,KeyCode.Joystick1Button2
                                                          ,KeyCode.Joystick2Button2
                                                          ,KeyCode.Joystick3Button2 };
                }
                return keyCodeListByIndex[2];
            }

            case KeyCode.JoystickButton3:
            case KeyCode.Joystick1Button3:
            case KeyCode.Joystick2Button3:
            case KeyCode.Joystick3Button3:
            {
                if ( keyCodeListByIndex[3] == null )
                {
                    keyCodeListByIndex[3] = new KeyCode[]{ KeyCode.JoystickButton3
                                                          ,KeyCode.Joystick1Button3
                                                          ,KeyCode.Joystick2Button3
                                                          ,KeyCode.Joystick3Button3 };
                }
                return keyCodeListByIndex[3];
            }

            case KeyCode.JoystickButton4:
            case KeyCode.Joystick1Button4:
            case KeyCode.Joystick2Button4:
            case KeyCode.Joystick3Button4:
            {
                if ( keyCodeListByIndex[4] == null )
                {
                    keyCodeListByIndex[4] = new KeyCode[]{ KeyCode.JoystickButton4
                                                          ,KeyCode.Joystick1Button4
                                                          ,KeyCode.Joystick2Button4
                                                          ,KeyCode.Joystick3Button4 };
                }
                return keyCodeListByIndex[4];
            }

            case KeyCode.JoystickButton5:
            case KeyCode.Joystick1Button5:
            case KeyCode.Joystick2Button5:
            case KeyCode.Joystick3Button5:
            {
                if ( keyCodeListByIndex[5] == null )
                {
                    keyCodeListByIndex[5] = new KeyCode[]{ KeyCode.JoystickButton5
                                                          ,KeyCode.Joystick1Button5
                                                          ,KeyCode.Joystick2Button5
                                                          ,KeyCode.Joystick3Button5 };
                }
                return keyCodeListByIndex[5];
            }

            case KeyCode.JoystickButton6:
            case KeyCode.Joystick1Button6:
            case KeyCode.Joystick2Button6:
            case KeyCode.Joystick3Button6:
            {
                if ( keyCodeListByIndex[6] == null )
                {
                    keyCodeListByIndex[6] = new KeyCode[]{ KeyCode.JoystickButton6
                                                          ,KeyCode.Joystick1Button6
                                                          ,KeyCode.Joystick2Button6
                                                          ,KeyCode.Joystick3Button6 };
                }
                return keyCodeListByIndex[6];
            }

            case KeyCode.JoystickButton7:
            case KeyCode.Joystick1Button7:
            case KeyCode.Joystick2Button7:
            case KeyCode.Joystick3Button7:
            {
                if ( keyCodeListByIndex[7] == null )
                {
                    keyCodeListByIndex[7] = new KeyCode[]{ KeyCode.JoystickButton7
                                                          ,KeyCode.Joystick1Button7
                                                          ,KeyCode.Joystick2Button7
                                                          ,KeyCode.Joystick3Button7 };
                }
                return keyCodeListByIndex[7];
            }

            case KeyCode.JoystickButton8:
            case KeyCode.Joystick1Button8:
            case KeyCode.Joystick2Button8:
            case KeyCode.Joystick3Button8:
            {
                if ( keyCodeListByIndex[8] == null )
                {
                    keyCodeListByIndex[8] = new KeyCode[]{ KeyCode.JoystickButton8
                                                          ,KeyCode.Joystick1Button8
                                                          ,KeyCode.Joystick2Button8
                                                          ,KeyCode.Joystick3Button8 };
                }
                return keyCodeListByIndex[8];
            }

            case KeyCode.JoystickButton9:
            case KeyCode.Joystick1Button9:
            case KeyCode.Joystick2Button9:
            case KeyCode.Joystick3Button9:
            {
                if ( keyCodeListByIndex[9] == null )
                {
                    keyCodeListByIndex[9] = new KeyCode[]{ KeyCode.JoystickButton9
                                                          ,KeyCode.Joystick1Button9
                                                          ,KeyCode.Joystick2Button9
                                                          ,KeyCode.Joystick3Button9 };
                }
                return keyCodeListByIndex[9];
            }

            case KeyCode.JoystickButton10:
            case KeyCode.Joystick1Button10:
            case KeyCode.Joystick2Button10:
            case KeyCode.Joystick3Button10:
            {
                if ( keyCodeListByIndex[10] == null )
                {
                    keyCodeListByIndex[10] = new KeyCode[]{ KeyCode.JoystickButton10
                                                          ,KeyCode.Joystick1Button10
                                                          ,KeyCode.Joystick2Button10
                                                          ,KeyCode.Joystick3Button10 };
                }
                return keyCodeListByIndex[10];
            }

            case KeyCode.JoystickButton11:
            case KeyCode.Joystick1Button11:
            case KeyCode.Joystick2Button11:
            case KeyCode.Joystick3Button11:
            {
                if ( keyCodeListByIndex[11] == null )
                {
                    keyCodeListByIndex[11] = new KeyCode[]{ KeyCode.JoystickButton11
                                                          ,KeyCode.Joystick1Button11
                                                          ,KeyCode.Joystick2Button11
                                                          ,KeyCode.Joystick3Button11 };
                }
                return keyCodeListByIndex[11];
            }

            case KeyCode.JoystickButton12:
            case KeyCode.Joystick1Button12:
            case KeyCode.Joystick2Button12:
            case KeyCode.Joystick3Button12:
            {
                if ( keyCodeListByIndex[12] == null )
                {
                    keyCodeListByIndex[12] = new KeyCode[]{ KeyCode.JoystickButton12
                                                          ,KeyCode.Joystick1Button12
                                                          ,KeyCode.Joystick2Button12
                                                          ,KeyCode.Joystick3Button12 };
                }
                return keyCodeListByIndex[12];
            }

            case KeyCode.JoystickButton13:
            case KeyCode.Joystick1Button13:
            case KeyCode.Joystick2Button13:
            case KeyCode.Joystick3Button13:
            {
                if ( keyCodeListByIndex[13] == null )
                {
                    keyCodeListByIndex[13] = new KeyCode[]{ KeyCode.JoystickButton13
                                                          ,KeyCode.Joystick1Button13
                                                          ,KeyCode.Joystick2Button13
                                                          ,KeyCode.Joystick3Button13 };
                }
                return keyCodeListByIndex[13];
            }

            case KeyCode.JoystickButton14:
            case KeyCode.Joystick1Button14:
            case KeyCode.Joystick2Button14:
            case KeyCode.Joystick3Button14:
            {
                if ( keyCodeListByIndex[14] == null )
                {
                    keyCodeListByIndex[14] = new KeyCode[]{ KeyCode.JoystickButton14
                                                          ,KeyCode.Joystick1Button14
                                                          ,KeyCode.Joystick2Button14
                                                          ,KeyCode.Joystick3Button14 };
                }
                return keyCodeListByIndex[14];
            }

            case KeyCode.JoystickButton15:
            case KeyCode.Joystick1Button15:
            case KeyCode.Joystick2Button15:
            case KeyCode.Joystick3Button15:
            {
                if ( keyCodeListByIndex[15] == null )
                {
                    keyCodeListByIndex[15] = new KeyCode[]{ KeyCode.JoystickButton15
                                                          ,KeyCode.Joystick1Button15
                                                          ,KeyCode.Joystick2Button15
                                                          ,KeyCode.Joystick3Button15 };
                }
                return keyCodeListByIndex[15];
            }

            case KeyCode.JoystickButton16:
            case KeyCode.Joystick1Button16:
            case KeyCode.Joystick2Button16:
            case KeyCode.Joystick3Button16:
            {
                if ( keyCodeListByIndex[16] == null )
                {
                    keyCodeListByIndex[16] = new KeyCode[]{ KeyCode.JoystickButton16
                                                          ,KeyCode.Joystick1Button16
                                                          ,KeyCode.Joystick2Button16
                                                          ,KeyCode.Joystick3Button16 };
                }
                return keyCodeListByIndex[16];
            }

            case KeyCode.JoystickButton17:
            case KeyCode.Joystick1Button17:
            case KeyCode.Joystick2Button17:
            case KeyCode.Joystick3Button17:
            {
                if ( keyCodeListByIndex[17] == null )
                {
                    keyCodeListByIndex[17] = new KeyCode[]{ KeyCode.JoystickButton17
                                                          ,KeyCode.Joystick1Button17
                                                          ,KeyCode.Joystick2Button17
                                                          ,KeyCode.Joystick3Button17 };
                }
                return keyCodeListByIndex[17];
            }

            case KeyCode.JoystickButton18:
            case KeyCode.Joystick1Button18:
            case KeyCode.Joystick2Button18:
            case KeyCode.Joystick3Button18:
            {
                if ( keyCodeListByIndex[18] == null )
                {
                    keyCodeListByIndex[18] = new KeyCode[]{ KeyCode.JoystickButton18
                                                          ,KeyCode.Joystick1Button18
                                                          ,KeyCode.Joystick2Button18
                                                          ,KeyCode.Joystick3Button18 };
                }
                return keyCodeListByIndex[18];
            }
            case KeyCode.JoystickButton19:
            case KeyCode.Joystick1Button19:
            case KeyCode.Joystick2Button19:
            case KeyCode.Joystick3Button19:
            {
                if ( keyCodeListByIndex[19] == null )
                {
                    keyCodeListByIndex[19] = new KeyCode[]{ KeyCode.JoystickButton19
                                                          ,KeyCode.Joystick1Button19
                                                          ,KeyCode.Joystick2Button19
                                                          ,KeyCode.Joystick3Button19 };
                }
                return keyCodeListByIndex[19];
            }
            default:
            {
                return null;
            }
        }
    }
    
    /// <summary>
    /// Folds joystick 1–3 button codes into the generic JoystickButtonN. Generic codes and any
    /// other KeyCode pass through unchanged. Example: Joystick3Button12 becomes JoystickButton12.
    /// </summary>
    private KeyCode GetJoystickKeyCode( KeyCode keyToCheck )
    {
        switch ( keyToCheck )
        {
            case KeyCode.Joystick1Button0:
            case KeyCode.Joystick2Button0:
            case KeyCode.Joystick3Button0:
            {
                keyToCheck = KeyCode.JoystickButton0;
            } break;

            case KeyCode.Joystick1Button1:
            case KeyCode.Joystick2Button1:
            case KeyCode.Joystick3Button1:
            {
                keyToCheck = KeyCode.JoystickButton1;
            } break;

            case KeyCode.Joystick1Button2:
            case KeyCode.Joystick2Button2:
            case KeyCode.Joystick3Button2:
            {
                keyToCheck = KeyCode.JoystickButton2;
            } break;

            case KeyCode.Joystick1Button3:
            case KeyCode.Joystick2Button3:
            case KeyCode.Joystick3Button3:
            {
                keyToCheck = KeyCode.JoystickButton3;
            } break;

            case KeyCode.Joystick1Button4:
            case KeyCode.Joystick2Button4:
            case KeyCode.Joystick3Button4:
            {
                keyToCheck = KeyCode.JoystickButton4;
            } break;

            case KeyCode.Joystick1Button5:
            case KeyCode.Joystick2Button5:
            case KeyCode.Joystick3Button5:
            {
                keyToCheck = KeyCode.JoystickButton5;
            } break;

            case KeyCode.Joystick1Button6:
            case KeyCode.Joystick2Button6:
            case KeyCode.Joystick3Button6:
            {
                keyToCheck = KeyCode.JoystickButton6;
            } break;

            case KeyCode.Joystick1Button7:
            case KeyCode.Joystick2Button7:
            case KeyCode.Joystick3Button7:
            {
                keyToCheck = KeyCode.JoystickButton7;
            } break;

            case KeyCode.Joystick1Button8:
            case KeyCode.Joystick2Button8:
            case KeyCode.Joystick3Button8:
            {
                keyToCheck = KeyCode.JoystickButton8;
            } break;

            case KeyCode.Joystick1Button9:
            case KeyCode.Joystick2Button9:
            case KeyCode.Joystick3Button9:
            {
                keyToCheck = KeyCode.JoystickButton9;
            } break;

            case KeyCode.Joystick1Button10:
            case KeyCode.Joystick2Button10:
            case KeyCode.Joystick3Button10:
            {
                keyToCheck = KeyCode.JoystickButton10;
            } break;

            case KeyCode.Joystick1Button11:
            case KeyCode.Joystick2Button11:
            case KeyCode.Joystick3Button11:
            {
                keyToCheck = KeyCode.JoystickButton11;
            } break;

            case KeyCode.Joystick1Button12:
            case KeyCode.Joystick2Button12:
            case KeyCode.Joystick3Button12:
            {
                keyToCheck = KeyCode.JoystickButton12;
            } break;

            case KeyCode.Joystick1Button13:
            case KeyCode.Joystick2Button13:
            case KeyCode.Joystick3Button13:
            {
                keyToCheck = KeyCode.JoystickButton13;
            } break;

            case KeyCode.Joystick1Button14:
            case KeyCode.Joystick2Button14:
            case KeyCode.Joystick3Button14:
            {
                keyToCheck = KeyCode.JoystickButton14;
            } break;

            case KeyCode.Joystick1Button15:
            case KeyCode.Joystick2Button15:
            case KeyCode.Joystick3Button15:
            {
                keyToCheck = KeyCode.JoystickButton15;
            } break;

            case KeyCode.Joystick1Button16:
            case KeyCode.Joystick2Button16:
            case KeyCode.Joystick3Button16:
            {
                keyToCheck = KeyCode.JoystickButton16;
            } break;

            case KeyCode.Joystick1Button17:
            case KeyCode.Joystick2Button17:
            case KeyCode.Joystick3Button17:
            {
                keyToCheck = KeyCode.JoystickButton17;
            } break;

            case KeyCode.Joystick1Button18:
            case KeyCode.Joystick2Button18:
            case KeyCode.Joystick3Button18:
            {
                keyToCheck = KeyCode.JoystickButton18;
            } break;
            case KeyCode.Joystick1Button19:
            case KeyCode.Joystick2Button19:
            case KeyCode.Joystick3Button19:
            {
                keyToCheck = KeyCode.JoystickButton19;
            } break;
        }
        return keyToCheck;
    }

    /// <summary>
    /// Reports the button as held on any joystick. The code is normalized, all four variants are
    /// polled, and the first held one marks the generic code in ActiveKeyboardKeyCodes. It needs a
    /// joystick button code, since other codes get a null list from GetJoystickKeyCodeList.
    /// </summary>
    private bool CheckInputForJoystickKey( KeyCode KeyCode )
    {
        KeyCode = GetJoystickKeyCode( KeyCode );
        KeyCode[] list = GetJoystickKeyCodeList( KeyCode );
        for ( int i = 0; i < list.Length; i++ )
        {
            KeyCode key = list[i];
            if ( Input.GetKey( key ) )
            {
                Game.Instance.ActiveKeyboardKeyCodes[(int)KeyCode] = true;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same lookup as CheckInputForJoystickKey, but it tests for the press frame and marks nothing
    /// in ActiveKeyboardKeyCodes.
    /// </summary>
    private bool CheckInputForJoystickKeyDown( KeyCode KeyCode )
    {
        KeyCode = GetJoystickKeyCode( KeyCode );
        KeyCode[] list = GetJoystickKeyCodeList( KeyCode );
        for ( int i = 0; i < list.Length; i++ )
        {
            KeyCode key = list[i];
            if ( Input.GetKeyDown( key ) )
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A held key marks its own slot in ActiveKeyboardKeyCodes and returns true. Otherwise a Shift,
    /// Control, Alt or Apple key falls back to its twin on the other side, so a binding on
    /// LeftControl is met by RightControl; the twin's slot is marked, not the bound key's.
    /// </summary>
    public static bool CheckInputForKeyboardKey( KeyCode KeyCode )
    {
        //first do the basic check
        bool result = Input.GetKey( KeyCode );
        if ( result )
        {
            Game.Instance.ActiveKeyboardKeyCodes[(int)KeyCode] = true;
            return true;
        }

        //otherwise check the matching key on the other side of the keyboard
        KeyCode alternate = KeyCode.None;
        switch ( KeyCode )
        {
            case KeyCode.LeftShift:
            {
                alternate = KeyCode.RightShift;
            } break;
            case KeyCode.RightShift:
            {
                alternate = KeyCode.LeftShift;
            } break;
            case KeyCode.RightApple:
            {
                alternate = KeyCode.LeftApple;
            } break;
            case KeyCode.LeftApple:
            {
                alternate = KeyCode.RightApple;
            } break;
            case KeyCode.RightControl:
            {
                alternate = KeyCode.LeftControl;
            } break;
            case KeyCode.LeftControl:
            {
                alternate = KeyCode.RightControl;
            } break;
            case KeyCode.RightAlt:
            {
                alternate = KeyCode.LeftAlt;
            } break;
            case KeyCode.LeftAlt:
            {
                alternate = KeyCode.RightAlt;
            } break;
        }

        // Keys outside the four left/right pairs have no twin, so an unheld key of any other kind
        // returns false here.
        if ( alternate == KeyCode.None )
            return false;

        bool result2 = Input.GetKey( alternate );
        if ( result2 )
            Game.Instance.ActiveKeyboardKeyCodes[(int)alternate] = true;
        return result2;
    }

    /// <summary>
    /// Uses Normal length and no special display purpose, giving the longest mouse and keypad
    /// wording.
    /// </summary>
    public static string GetKeyCodeText( KeyCode keyCode )
    {
        return GetKeyCodeText( keyCode, ResponseType.Normal, BindingDisplayPurpose.None );
    }
    /// <summary>
    /// Turns a KeyCode into label text. Mouse buttons, backquote, Apple keys and Space come from
    /// Language.Current. Main-row digits are plain digits, keypad digits and arrows get shorter
    /// when ResponseType is Short or above, and every other key uses its KeyCode name, with generic
    /// joystick buttons rewritten further down.
    /// </summary>
    public static string GetKeyCodeText( KeyCode keyCode, ResponseType ResponseType, BindingDisplayPurpose BindingDisplayPurpose )
    {
        switch ( keyCode )
        {
            case KeyCode.Mouse0:
            {
                // For the three main buttons, AbilityBarMouseBind takes precedence over
                // ResponseType.
                if ( BindingDisplayPurpose == BindingDisplayPurpose.AbilityBarMouseBind )
                    return Language.Current.GetValue( "LClick" );
                if ( ResponseType >= ResponseType.Short )
                    return Language.Current.GetValue( "LeftClick" );
                else
                    return Language.Current.GetValue( "LeftMouseButton" );
            }
            case KeyCode.Mouse1:
            {
                if ( BindingDisplayPurpose == BindingDisplayPurpose.AbilityBarMouseBind )
                    return Language.Current.GetValue( "RClick" );
                if ( ResponseType >= ResponseType.Short )
                    return Language.Current.GetValue( "RightClick" );
                else
                    return Language.Current.GetValue( "RightMouseButton" );
            }
            case KeyCode.Mouse2:
            {
                if ( BindingDisplayPurpose == BindingDisplayPurpose.AbilityBarMouseBind )
                    return Language.Current.GetValue( "MClick" );
                if ( ResponseType >= ResponseType.Short )
                    return Language.Current.GetValue( "MiddleClick" );
                else
                    return Language.Current.GetValue( "MiddleMouseButton" );
            }
            // Mouse3 is the fourth button, so the number formatted into the text is the code's
            // digit plus one: Mouse3 gives 4 and Mouse6 gives 7.
            case KeyCode.Mouse3:
            {
                if ( ResponseType >= ResponseType.Short )
                    return string.Format( Language.Current.GetValue( "MouseClick" ), 4 );
                else
                    return string.Format( Language.Current.GetValue( "MouseButton" ), 4 );
            }
            case KeyCode.Mouse4:
            {
                if ( ResponseType >= ResponseType.Short )
                    return string.Format( Language.Current.GetValue( "MouseClick" ), 5 );
                else
                    return string.Format( Language.Current.GetValue( "MouseButton" ), 5 );
            }
            case KeyCode.Mouse5:
            {
                if ( ResponseType >= ResponseType.Short )
                    return string.Format( Language.Current.GetValue( "MouseClick" ), 6 );
                else
                    return string.Format( Language.Current.GetValue( "MouseButton" ), 6 );
            }
            case KeyCode.Mouse6:
            {
                if ( ResponseType >= ResponseType.Short )
                    return string.Format( Language.Current.GetValue( "MouseClick" ), 7 );
                else
                    return string.Format( Language.Current.GetValue( "MouseButton" ), 7 );
            }
            case KeyCode.BackQuote:
            {
                return Language.Current.GetValue( "TildeLocalization" );
            }
            case KeyCode.LeftApple:
            {
                return Language.Current.GetValue( "LeftAppleLocalization" );
            }
            case KeyCode.RightApple:
            {
                return Language.Current.GetValue( "RightAppleLocalization" );
            }
            case KeyCode.Space:
            {
                return Language.Current.GetValue( "SpaceLocalization" );
            }
            case KeyCode.Alpha0:
                return "0";
            case KeyCode.Alpha1:
                return "1";
            case KeyCode.Alpha2:
                return "2";
            case KeyCode.Alpha3:
                return "3";
            case KeyCode.Alpha4:
                return "4";
            case KeyCode.Alpha5:
                return "5";
            case KeyCode.Alpha6:
                return "6";
            case KeyCode.Alpha7:
                return "7";
            case KeyCode.Alpha8:
                return "8";
            case KeyCode.Alpha9:
                return "9";
            case KeyCode.Keypad0:
            {
                // Short and longer-than-short ResponseTypes show the bare digit; only the shorter
                // ones use the localized keypad wording.
                if ( ResponseType >= ResponseType.Short )
                    return "0";
                else
                    return string.Format( Language.Current.GetValue( "KeypadNumber" ), 0 );
            }
            case KeyCode.Keypad1:
            {
                if ( ResponseType >= ResponseType.Short )
                    return "1";
                else
                    return string.Format( Language.Current.GetValue( "KeypadNumber" ), 1 );
            }
            case KeyCode.Keypad2:
            {
                if ( ResponseType >= ResponseType.Short )
                    return "2";
                else
                    return string.Format( Language.Current.GetValue( "KeypadNumber" ), 2 );
            }
            case KeyCode.Keypad3:
            {
                if ( ResponseType >= ResponseType.Short )
                    return "3";
                else
                    return string.Format( Language.Current.GetValue( "KeypadNumber" ), 3 );
            }
            case KeyCode.Keypad4:
            {
                if ( ResponseType >= ResponseType.Short )
                    return "4";
                else
                    return string.Format( Language.Current.GetValue( "KeypadNumber" ), 4 );
            }
            case KeyCode.Keypad5:
            {
                if ( ResponseType >= ResponseType.Short )
                    return "5";
                else
                    return string.Format( Language.Current.GetValue( "KeypadNumber" ), 5 );
            }
            case KeyCode.Keypad6:
            {
                if ( ResponseType >= ResponseType.Short )
                    return "6";
                else
                    return string.Format( Language.Current.GetValue( "KeypadNumber" ), 6 );
            }
            case KeyCode.Keypad7:
            {
                if ( ResponseType >= ResponseType.Short )
                    return "7";
                else
                    return string.Format( Language.Current.GetValue( "KeypadNumber" ), 7 );
            }
            case KeyCode.Keypad8:
            {
                if ( ResponseType >= ResponseType.Short )
                    return "8";
                else
                    return string.Format( Language.Current.GetValue( "KeypadNumber" ), 8 );
            }
            case KeyCode.Keypad9:
            {
                if ( ResponseType >= ResponseType.Short )
                    return "9";
                else
                    return string.Format( Language.Current.GetValue( "KeypadNumber" ), 9 );
            }
            // Short forms are fixed English words. The longer form is the KeyCode name, e.g.
            // "UpArrow".
            case KeyCode.UpArrow:
            {
                if ( ResponseType >= ResponseType.Short )
                    return "Up";
                else
                    return keyCode.ToString();
            }
            case KeyCode.DownArrow:
            {
                if ( ResponseType >= ResponseType.Short )
                    return "Down";
                else
                    return keyCode.ToString();
            }
            case KeyCode.LeftArrow:
            {
                if ( ResponseType >= ResponseType.Short )
                    return "Left";
                else
                    return keyCode.ToString();
            }
            case KeyCode.RightArrow:
            {
                if ( ResponseType >= ResponseType.Short )
                    return "Right";
                else
                    return keyCode.ToString();
            }
            default:
            {
                // Only names that start with JoystickButton are rewritten; Joystick1Button3 and
                // the like keep their KeyCode name. Example: JoystickButton0 becomes "Gamepad 1"
                // for Normal, "GP1" for Short and "1" for any other ResponseType.
                string descr = keyCode.ToString();
                if ( descr.StartsWith( "JoystickButton" ) )
                {
                    descr = descr.Replace( "JoystickButton", string.Empty );
                    try
                    {
                        int joystickButton = Convert.ToInt32( descr );

                        //now turn that into the correct label, under the assumption of having a 360 controller connected
                        if ( InputBindings.IsCurrentlyXBox360LabelMode )
                        {
                            // In label mode, buttons 0–9 get pad names: the long form for Normal
                            // and the short form for every other ResponseType. Buttons 10–19 fall
                            // through to the numbered label.
                            switch ( joystickButton )
                            {
                                case 0:
                                    if (ResponseType == ResponseType.Normal) return "XBOX A";
                                    else return "A";
                                case 1:
                                    if (ResponseType == ResponseType.Normal) return "XBOX B";
                                    else return "B";
                                case 2:
                                    if (ResponseType == ResponseType.Normal) return "XBOX X";
                                    else return "X";
                                case 3:
                                    if (ResponseType == ResponseType.Normal) return "XBOX Y";
                                    else return "Y";
                                case 4:
                                    if (ResponseType == ResponseType.Normal) return "XBOX LB";
                                    else return "LB";
                                case 5:
                                    if (ResponseType == ResponseType.Normal) return "XBOX RB";
                                    else return "RB";
                                case 6:
                                    if (ResponseType == ResponseType.Normal) return "XBOX Back";
                                    else return "Back";
                                case 7:
                                    if (ResponseType == ResponseType.Normal) return "XBOX Start";
                                    else return "Start";
                                case 8:
                                    if (ResponseType == ResponseType.Normal) return "Analog 1 Click";
                                    else return "A1 Click";
                                case 9:
                                    if (ResponseType == ResponseType.Normal) return "Analog 2 Click";
                                    else return "A2 Click";
                            }
                        }
                        // Button numbers are shown 1-based, so JoystickButton9 outside label mode
                        // reads as 10.
                        descr = ( joystickButton + 1 ).ToString();
                    }
                    catch { } //nothing, we want the default behavior to carry the day
                    // If the suffix did not parse, descr still holds the stripped text and gets
                    // the same Gamepad or GP prefix.
                    if ( ResponseType == ResponseType.Normal )
                        return "Gamepad " + descr;
                    else if ( ResponseType == ResponseType.Short )
                        return "GP" + descr;
                }
                return descr;
            }
        }
    }

    /// <summary>
    /// This indicates how the binding context of the subject relates to that of the object.
    /// </summary>
    public static InputContextRelationship GetInputContextRelationship( InputContext Subject, InputContext Object )
    {
        // The table is built once, on the first call, from GetInputContextRelationshipInner for
        // all 5×5 pairs, and only read after that. Subject and Object must be values 0–4, which
        // the aliases also are.
        if ( inputContextRelationships == null )
        {
            int rCount = (int)InputContext.Length;
            inputContextRelationships = new InputContextRelationship[rCount,rCount];
            for ( int x = 0; x < rCount; x++ )
            {
                for ( int y = 0; y < rCount; y++ )
                {
                    inputContextRelationships[x, y] = GetInputContextRelationshipInner( (InputContext)x, (InputContext)y );
                }
            }
        }
        return inputContextRelationships[(int)Subject, (int)Object];
    }

    /// <summary>
    /// Equal contexts give None. A pair with Subject above Object is answered by swapping the two
    /// and inverting the result, so only pairs with Subject below Object reach the switch. The
    /// resulting ranking: InGame, InGameEvenWhileOnKeyboardNavigableMenu, OnKeyboardNavigableMenu
    /// and InGameOrOnMultiplayerServer each override every lower one of the four, while
    /// UtilityAnytime is neutral with the middle three and is overridden only by
    /// InGameOrOnMultiplayerServer.
    /// </summary>
    private static InputContextRelationship GetInputContextRelationshipInner( InputContext Subject, InputContext Object )
    {
        if ( Subject == Object )
            return InputContextRelationship.None;
        if ( Subject > Object )
        {
            // Example: (OnKeyboardNavigableMenu, InGame) is looked up as (InGame,
            // OnKeyboardNavigableMenu), which gives OverridedBy, so the answer becomes Overrides.
            InputContextRelationship relationship = GetInputContextRelationshipInner( Object, Subject );
            switch ( relationship )
            {
                case InputContextRelationship.None:
                    return InputContextRelationship.None;
                case InputContextRelationship.OverridedBy:
                    return InputContextRelationship.Overrides;
                case InputContextRelationship.Overrides:
                    return InputContextRelationship.OverridedBy;
            }
        }

        // Length is only a placeholder; each branch of the switch below assigns a real value
        // before it is returned.
        InputContextRelationship relationshipFound = InputContextRelationship.Length;
        switch ( Subject )
        {
            case InputContext.UtilityAnytime:
                {
                    switch ( Object )
                    {
                        case InputContext.InGame:
                        case InputContext.InGameEvenWhileOnKeyboardNavigableMenu:
                        case InputContext.OnKeyboardNavigableMenu:
                            relationshipFound = InputContextRelationship.None;
                            break;
                        default:
                            relationshipFound = InputContextRelationship.OverridedBy;
                            break;
                    }
                } break;
            case InputContext.InGame:
                {
                    switch ( Object )
                    {
                        case InputContext.OnKeyboardNavigableMenu:
                            relationshipFound = InputContextRelationship.OverridedBy;
                            break;
                        default:
                            relationshipFound = InputContextRelationship.OverridedBy;
                            break;
                    }
                } break;
            case InputContext.InGameEvenWhileOnKeyboardNavigableMenu:
                {
                    switch ( Object )
                    {
                        case InputContext.OnKeyboardNavigableMenu:
                            relationshipFound = InputContextRelationship.OverridedBy;
                            break;
                        default:
                            relationshipFound = InputContextRelationship.OverridedBy;
                            break;
                    }
                } break;
            case InputContext.OnKeyboardNavigableMenu:
                {
                    switch ( Object )
                    {
                        default:
                            relationshipFound = InputContextRelationship.OverridedBy;
                            break;
                    }
                } break;
            default:
                throw new Exception( "Undefined result for GetInputContextRelationshipInner(" + Subject.ToString() + "," + Object.ToString() + ")" );
        }
        return relationshipFound;
    }

    /// <summary>
    /// Compares Binding field by field with the stored binding for Bind in
    /// Game.Instance.GameSettings.Bindings; two nulls count as equal. AxisNoiseCancelingIndex, the
    /// Prevent flags and Bind itself are not compared. The dictionary indexer throws
    /// KeyNotFoundException when Bind has no entry there.
    /// </summary>
    public static bool GetIsThisEqualToTheBindingFor( InputKeyBinding Binding, KeyBind Bind )
    {
        InputKeyBinding validation = Game.Instance.GameSettings.Bindings.Bindings[Bind];
        // True when exactly one side is null: one null and one non-null binding count as
        // different.
        if ( ( Binding == null ) != ( validation == null ) )
            return false;
        if ( Binding == null )
            return true;
        if ( Binding.HappensEvenWhenTextboxVisible != validation.HappensEvenWhenTextboxVisible )
            return false;
        if ( Binding.InputContext != validation.InputContext )
            return false;
        if ( Binding.InputVisibleContext != validation.InputVisibleContext )
            return false;
        if ( Binding.JoystickKey != validation.JoystickKey )
            return false;
        if ( Binding.Axis != validation.Axis )
            return false;
        if ( Binding.KeyboardKey1 != validation.KeyboardKey1 )
            return false;
        if ( Binding.KeyboardKey2 != validation.KeyboardKey2 )
            return false;
        if ( Binding.KeyboardModifierKey1 != validation.KeyboardModifierKey1 )
            return false;
        if ( Binding.KeyboardModifierKey2 != validation.KeyboardModifierKey2 )
            return false;
        if ( Binding.MouseKey != validation.MouseKey )
            return false;
        if ( Binding.TriesToAutoCloseContextMenu != validation.TriesToAutoCloseContextMenu )
            return false;
        return true;
    }
}
