/*
 * Draws a checkbox with an optional label and flips its on state when it is clicked or receives a
 * keyboard confirm press. Each flip is offered to the changed delegate, which can refuse it; a
 * refusal restores the old state and plays the buzz sound. Mouse hit tests use the bounds stored
 * by the last RenderNonGUI call, and an IsMouseDown latch stops repeat toggles until MouseUp.
 * While a click happens or the latch is held, the mouse-down event is consumed.
 */
using System;
using Zenmevel.Universal;
using UnityEngine;

/// <summary>
/// Represents a checkboxed option in the GUI
/// </summary>
public class ZenmevelToggle : AbstractZenmevelControl {
    private bool isOn = false;
    private ZenmevelToggleChangedDelegate changedDelegate;
    public BitmapFontType FontType = BitmapFontType.ZektonWhiteBold;
    public float CharacterSize = 14;
    public int CharacterYOffset = -5;
    private string labelText = string.Empty;
    private Rect lastAdjustedScreenBounds;
    private bool IsMouseDown = false;

    public ZenmevelToggle() {

    }

    public void SetIsOn( bool NewValue ) {
        this.isOn = NewValue;
    }
    public bool GetIsOn() {
        return this.isOn;
    }


    public void SetLabelText( string NewLabelText ) {
        this.labelText = NewLabelText;
    }

    public void SetChangedDelegate( ZenmevelToggleChangedDelegate NewChangedDelegate ) {
        this.changedDelegate = NewChangedDelegate;
    }

    public override void OnPreShow() {
        this.IsMouseDown = false;
    }

    public override void OnInput( Vector3 MousePositionFromTopLeft) {
        // A hidden toggle ignores all input, including a pending confirm press aimed at it.
        if ( this.IsVisible == false ) return;
        bool click = false;
        if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse &&
                ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown && !this.IsMouseDown) {
            click = lastAdjustedScreenBounds.Contains( MousePositionFromTopLeft );
        }
        click = this.CanReceiveMouseInput && click;

        //check and see if this control is set to receive a "keyboard" confirmation press...not actually keyboard, but meh
        if ( ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress == this ) {
            // A confirm press bypasses CanReceiveMouseInput but is still subject to IsEnabled
            // below.
            click = true;
            ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress = null;
        }
        
        click = this.IsEnabled && click;
        // Consuming the event while the latch is held keeps other controls from acting on
        // mouse-downs until the button is released; a keyboard confirm sets the latch too, so
        // mouse-downs are swallowed until the next MouseUp.
        if ( click || this.IsMouseDown ) ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();
        if ( click ) {
            this.IsMouseDown = true;
            // The state flips before the delegate runs, so the delegate sees the new value; a
            // false return flips it back. With no delegate, every click is accepted.
            this.isOn = !this.isOn;
            if (this.changedDelegate != null && !this.changedDelegate(this.isOn)) {
                this.isOn = !this.isOn;
                Game.Instance.PlaySound("Buzz", SoundType.Interface);
            }
        }
        else if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseUp ) {
            this.IsMouseDown = false;
        }

        // Hover is reported as actionable when the toggle accepts mouse input and is enabled.
        if ( this.CanReceiveMouseInput )
            this.TryMouseoverEvent( this.lastAdjustedScreenBounds, MousePositionFromTopLeft, CanReceiveMouseInput && this.IsEnabled );
    }


    public override void RenderNonGUI( UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
        DelayedRenderer.RegisterControlForInputInLayer(DrawLayer, this);
        Rect bounds = GetBounds( ParentBounds );
        this.lastAdjustedScreenBounds = bounds;
        // The image is chosen from the current state; the label is drawn 20 pixels to its right
        // and moved vertically by CharacterYOffset, which is -5 by default, so the text sits
        // slightly above the box's top edge.
        R.DrawImage( this.isOn ? Game.guiToggleOn : Game.guiToggle, Mathf.RoundToInt(bounds.x), Mathf.RoundToInt(bounds.y), DrawFrom.UpperLeftScreen, DrawLayer);
        if (this.labelText != null && this.labelText != string.Empty) {
            R.DrawSpriteText(this.labelText, Mathf.RoundToInt(bounds.x + 20), Mathf.RoundToInt(bounds.y) + this.CharacterYOffset, this.CharacterSize, ColorMath.MenuTextColor * DrawColor, this.FontType, DrawIn.ScreenUnits, DrawLayer);
        }
    }

    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft) { 
        //Nothing: handled above
    }
}
