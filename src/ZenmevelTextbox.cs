/*
 * A single-line text field, drawn as a sprite box with text when inactive and as a Unity
 * immediate-mode text or password field when it is the GUI manager's active textbox. OnInput
 * activates it on a click inside its last bounds, drops it on a click outside, and gives up
 * activation while any dropdown is expanded. Render checks each edit against the chosen validation
 * type before storing it; a rejected edit is not stored, so the field shows the old text on the
 * next pass. OnChangeDelegate receives the old and new text after a change is accepted.
 */
using UnityEngine;

public class ZenmevelTextbox : AbstractZenmevelControl {
    /// <summary>
    /// 0 or less means no limit. Otherwise accepted text stays strictly shorter than this, so 10
    /// allows at most 9 characters.
    /// </summary>
    public int MaxTextLength = 0;
    private string content = string.Empty;
    private ZenmevelTextboxValidationType validationType;
    private ZenmevelIntegerForTextboxDelegate minimumValueDelegate = null;
    private ZenmevelIntegerForTextboxDelegate maximumValueDelegate = null;
    public bool IsPasswordField = false;
    public OnChangeDelegate OnChangeDelegate = null;

    public ZenmevelTextbox() {
    }

    /// <summary>
    /// One control name serves every textbox, which works because only the active one creates a
    /// field.
    /// </summary>
    private static string CurrentActiveTextboxName = "onlytextbox";
    public void SetText( string NewText ) {
        this.content = NewText;
    }

    public string GetText() {
        // For integer boxes, text that does not parse, such as an empty box or a lone '-', reads
        // as "0"; valid numbers come back normalized, so "007" reads as "7".
        if ( this.ValidationType == ZenmevelTextboxValidationType.INTEGER ) {
            int result;
            if ( int.TryParse( content, out result ) )
                return result.ToString();
            else
                return "0";
        } else if ( this.ValidationType == ZenmevelTextboxValidationType.SERIALIZATION_SAFE_TEXT ) {
            return this.content;
        } else {
            return this.content;
        }
    }

    public ZenmevelTextboxValidationType ValidationType {
        get {
            return this.validationType;
        }
        set {
            this.validationType = value;
        }
    }

    public ZenmevelIntegerForTextboxDelegate MinimumValueDelegate {
        get {
            return this.minimumValueDelegate;
        }
        set {
            this.minimumValueDelegate = value;
        }
    }

    public ZenmevelIntegerForTextboxDelegate MaximumValueDelegate {
        get {
            return this.maximumValueDelegate;
        }
        set {
            this.maximumValueDelegate = value;
        }
    }
    private bool ShouldSetFocusOnNextRender;
    public void SetFocus() {
        this.ShouldSetFocusOnNextRender = true;
    }
    /// <summary>
    /// Counts down the renders during which the cursor is pushed to the end of the text.
    /// </summary>
    private int SetCursorToEndOfControlOnNextNumberOfRenders;
    public bool ShouldAlwaysBecomeActiveTextboxWhenVisible = false;

    public override void OnPreShow() {
        
    }

    public override void OnInput( Vector3 MousePositionFromTopLeft ) {
        // While a dropdown is expanded, this textbox gives up being active and ignores the mouse.
        if ( ZenmevelGUIManager.Instance.ExpandedDropdown != null ) {
            if ( ZenmevelGUIManager.Instance.ActiveTextbox == this )
                ZenmevelGUIManager.Instance.ActiveTextbox = null;
            return;
        }
        if ( this.lastAdjustedScreenBounds.Contains( MousePositionFromTopLeft ) ) {
            if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown
                && ZenmevelGUIManager.Instance.ActiveTextbox != this ) {
                this.SetAsActiveTextbox();
            }
        } else {
            // A box flagged to always be active keeps its focus when the user clicks elsewhere.
            if ( !this.ShouldAlwaysBecomeActiveTextboxWhenVisible && ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown
                 && ZenmevelGUIManager.Instance.ActiveTextbox == this ) {
                ZenmevelGUIManager.Instance.ActiveTextbox = null;
            }
        }

        this.TryMouseoverEvent( this.lastAdjustedScreenBounds, MousePositionFromTopLeft, false );
    }

    /// <summary>
    /// Does nothing while a dropdown is expanded. Otherwise it takes over the manager's active slot
    /// and has Render move the cursor to the end over the next 20 renders.
    /// </summary>
    public void SetAsActiveTextbox() {
        if ( ZenmevelGUIManager.Instance.ActiveTextbox == this )
            return;
        if ( ZenmevelGUIManager.Instance.ExpandedDropdown != null )
            return;
        ZenmevelGUIManager.Instance.ActiveTextbox = this;
        this.ShouldSetFocusOnNextRender = true;
        this.SetCursorToEndOfControlOnNextNumberOfRenders = 20;
    }

    /// <summary>
    /// Set in RenderNonGUI and used both for click tests and to place the immediate-mode field.
    /// </summary>
    private Rect lastAdjustedScreenBounds;
    public override void RenderNonGUI( UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
        DelayedRenderer.RegisterControlForInputInLayer( DrawLayer, this );

        Rect bounds = this.GetBounds( ParentBounds );
        this.lastAdjustedScreenBounds = bounds;

        // The active box draws nothing here, because Render shows it as a live text field instead.
        // Password text is masked with one asterisk per character.
        if ( ZenmevelGUIManager.Instance.ActiveTextbox != this ) {
            R.Draw9PartSprite( Game.defTextbox, Mathf.RoundToInt( bounds.x + 7f ), Mathf.RoundToInt( bounds.y + 8f ), Mathf.RoundToInt( bounds.width - 16f ), Mathf.RoundToInt( bounds.height - 16f ), true, DrawIn.ScreenUnits, DrawColor, DrawLayer );
            Game.Instance.renderer.DrawSpriteText( this.IsPasswordField ? new string( '*', this.content.Length ) : this.content, (int)Mathf.Round( bounds.x + 6 ), (int)Mathf.Round( bounds.y - 2 ), 14f, ColorMath.MenuTextColor * DrawColor, BitmapFontType.ZektonWhiteSmall, DrawIn.ScreenUnits, DrawLayer );
        }
    }
    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
        if ( ZenmevelGUIManager.Instance.ActiveTextbox == this ) {
            // Naming the next control lets the focus check below find this field.
            GUI.SetNextControlName( CurrentActiveTextboxName );
            string previousContent = this.content;
            string interimContent = string.Empty;

            if ( this.IsPasswordField ) {
                interimContent = GUI.PasswordField( this.lastAdjustedScreenBounds, this.content, '*' );
            } else {
                interimContent = GUI.TextField( this.lastAdjustedScreenBounds, this.content );
            }

            string focusedTextbox = GUI.GetNameOfFocusedControl();
            // If focus has moved away, it is forced back and the cursor-to-end countdown restarts
            // at 20.
            if ( focusedTextbox != CurrentActiveTextboxName ) {
                GUI.FocusControl( CurrentActiveTextboxName );
                this.SetCursorToEndOfControlOnNextNumberOfRenders = 20;
            }

            this.ShouldSetFocusOnNextRender = false;
            if ( this.SetCursorToEndOfControlOnNextNumberOfRenders > 0 ) {
                // The editor state for the keyboard-focused control is fetched and its cursor
                // moved to the end, once per render until the countdown reaches 0.
                TextEditor textEditor = (TextEditor)GUIUtility.GetStateObject( typeof( TextEditor ), GUIUtility.keyboardControl );
                if ( textEditor != null ) {
                    textEditor.MoveTextEnd();
                }
                this.SetCursorToEndOfControlOnNextNumberOfRenders--;
            }

            // Disabled boxes still draw the field but never store edits.
            if ( this.IsEnabled ) {
                switch ( this.ValidationType ) {
                    case ZenmevelTextboxValidationType.NONE:
                        if ( this.MaxTextLength <= 0 || interimContent.Length < this.MaxTextLength )
                            this.content = interimContent;
                        break;
                    // Empty text and '-' are stored so the user can clear the box or start a
                    // negative number. A parsed value outside the delegate bounds is dropped, and
                    // any other value is stored in normalized form, so "-012" becomes "-12".
                    case ZenmevelTextboxValidationType.INTEGER: {
                            if ( interimContent == string.Empty ) {
                                this.content = string.Empty;
                            } else if ( interimContent == "-" ) {
                                this.content = "-";
                            }
                            int result;
                            if ( int.TryParse( interimContent, out result ) ) {
                                if ( this.MinimumValueDelegate != null && result < this.MinimumValueDelegate( this ) )
                                    break;
                                if ( this.MaximumValueDelegate != null && result > this.MaximumValueDelegate( this ) )
                                    break;
                                this.content = result.ToString();
                            }
                        }
                        break;
                    case ZenmevelTextboxValidationType.SERIALIZATION_SAFE_TEXT: {
                            // Accepts only letters, digits (as char.IsLetterOrDigit sees them, so
                            // non-Latin letters count), space, hyphen and underscore. A single
                            // other character rejects the whole edit: "my_name 2" is stored but
                            // "a.b" is not.
                            if ( this.MaxTextLength <= 0 || interimContent.Length < this.MaxTextLength ) {
                                char c;
                                bool failed = false;
                                for ( int i = 0; i < interimContent.Length; i++ ) {
                                    c = interimContent[i];
                                    if ( !char.IsLetterOrDigit( c ) ) {
                                        switch ( c ) {
                                            case ' ':
                                            case '-':
                                            case '_':
                                                break;
                                            default:
                                                failed = true;
                                                break;
                                        }
                                    }
                                    if ( failed )
                                        break;
                                }
                                if ( !failed )
                                    this.content = interimContent;
                            }
                        }
                        break;
                }
            }
            // Fires only when the stored text changed, so a rejected edit raises nothing.
            if ( previousContent != this.content && this.OnChangeDelegate != null ) {
                this.OnChangeDelegate( previousContent, this.content );
            }
        } else if (this.ShouldAlwaysBecomeActiveTextboxWhenVisible && !Popup.Instance.ShouldBeDrawnNextGUIFrame ) {
            this.SetAsActiveTextbox();
        }
    }
}
