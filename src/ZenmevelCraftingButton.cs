/*
 * Draws a clickable panel button with an icon at the left, a title and optional error line beside
 * it, and secondary text. RenderNonGUI picks the style from keyboard focus, stores the bounds it
 * drew at and registers the button for input on its draw layer. OnInput hit-tests mouse-downs
 * against those stored bounds, so the button must be rendered before mouse clicks can land. A
 * keyboard confirm press aimed at the button also counts as a click. IsMouseDown latches after a
 * click until MouseUp arrives or OnPreShow resets it.
 */
using System;
using Zenmevel.Universal;
using UnityEngine;


/// <summary>
/// A button that renders an icon on the left, a title in a largish font on top, and then a subtitle in a smaller font.  Typically used in the crafting panel.
/// </summary>
public class ZenmevelCraftingButton : AbstractZenmevelControl {
    public IGameImage Image;
    public string MainText = string.Empty;
    public Sprite9PartMeshDefinition SelectedStyle = Game.defButtonHighlighted;
    public Sprite9PartMeshDefinition UnselectedStyle = Game.defButton;
    public string SecondaryText = string.Empty;
    public string ErrorText = string.Empty;
    public BitmapFontType MainTextFont = BitmapFontType.ZektonWhiteBold;
    public float MainTextCharacterSize = 14.5f;
    public UnityEngine.Color ErrorColor = ColorMath.LightRed;
    public BitmapFontType SecondaryTextFont = BitmapFontType.ZektonWhiteBold;
    public float SecondaryTextCharacterSize = 14.5f;
    private ZenmevelButtonClickDelegate clickDelegate;
    private Rect lastAdjustedScreenBounds;
    public bool IsMouseDown;
    /// <summary>
    /// Values of zero or below mean the image is drawn at its own size; positive values scale it.
    /// </summary>
    public float ImageScale = -1;
    public int MainTextXOffset;
    public int SecondaryTextXOffset;
    public bool OmitMouseSupport;

    public void SetClickDelegate( ZenmevelButtonClickDelegate NewClickDelegate ) {
        this.clickDelegate = NewClickDelegate;
    }

    public override void OnPreShow() {
        this.IsMouseDown = false;
    }

    public override void OnInput( Vector3 MousePositionFromTopLeft) {
        bool click = false;
        // Only a fresh mouse-down counts; while the latch is set, further mouse-downs are ignored
        // until a MouseUp clears it.
        if ( !this.OmitMouseSupport && ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse &&
                ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown && !this.IsMouseDown) {
            // Before the first render these bounds are an empty default Rect, which contains no
            // point, so no mouse click registers.
            click = lastAdjustedScreenBounds.Contains( MousePositionFromTopLeft );
        }
        click = this.CanReceiveMouseInput && click;

        //check and see if this control is set to receive a "keyboard" confirmation press...not actually keyboard, but meh
        if ( ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress == this ) {
            // The confirm press is set after the mouse-input gate, so it bypasses
            // CanReceiveMouseInput and OmitMouseSupport but is still subject to IsEnabled below.
            click = true;
            ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress = null;
        }
        
        click = this.IsEnabled && click;
        if ( click) {
            this.IsMouseDown = true;
            // The delegate is handed to the manager to be called later, together with a flag that
            // is true when the event's button is 1, the right mouse button in Unity's numbering; a
            // click with no delegate plays the buzz sound instead.
            if (this.clickDelegate != null)
                ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled(this.clickDelegate, ZenmevelMouseInput.Instance.ExtendedUseEvent.button == 1);
            else
                Game.Instance.PlaySound("Buzz", SoundType.Interface);
        }
        else if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseUp ) {
            // Only a MouseUp without a click on the same event releases the latch.
            this.IsMouseDown = false;
        }

        // Hover counts as actionable only when the button accepts mouse input, is enabled and has
        // a click delegate.
        if ( !this.OmitMouseSupport )
            TryMouseoverEvent( this.lastAdjustedScreenBounds, MousePositionFromTopLeft, CanReceiveMouseInput && this.IsEnabled && clickDelegate != null );
    }


    public override void RenderNonGUI( UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
        DelayedRenderer.RegisterControlForInputInLayer(DrawLayer, this);

        Rect bounds = GetBounds( ParentBounds );
        this.lastAdjustedScreenBounds = bounds;
        bool isSelected;
        if ( ZenmevelGUIManager.Instance.GetDoesThisControlHaveKeyboardFocus( this ) ) {
            isSelected = true;
        }
        else {
            isSelected = false;
        }
        // Either style may be null, in which case no background is drawn.
        Sprite9PartMeshDefinition style = isSelected ? this.SelectedStyle : this.UnselectedStyle;

        if ( style != null ) {
            R.Draw9PartSprite(style, Mathf.RoundToInt(bounds.x), Mathf.RoundToInt( bounds.y ), Mathf.RoundToInt( bounds.width ), Mathf.RoundToInt( bounds.height ), true, DrawIn.ScreenUnits, DrawColor, DrawLayer);
        }

        if ( this.Image != null ) {
            if ( ImageScale > 0 ) {
                // Centres the scaled image vertically; with a height of 64, a 32-pixel sprite and
                // a scale of 1.5, the offset is 32 - 24 = 8.
                float imageY = childBounds.height / 2 - this.Image.SpriteHeight * ImageScale / 2;
                Game.Instance.renderer.DrawImageScaled( this.Image, Mathf.RoundToInt( bounds.x + 10 ), Mathf.RoundToInt( bounds.y + imageY ), ColorMath.White, ShaderType.Normal, 0f, 0f, ImageScale, DrawFrom.UpperLeftScreen, DrawLayer);
            }
            else {
                float imageY = childBounds.height / 2 - this.Image.SpriteHeight / 2;
                Game.Instance.renderer.DrawImage( this.Image, Mathf.RoundToInt( bounds.x + 10 ), Mathf.RoundToInt( bounds.y + imageY ), DrawFrom.UpperLeftScreen, DrawLayer);
            }
        }

        // The error line is drawn 30 pixels below the title and only when a title exists; an error
        // on a button with no title is not shown.
        if ( this.MainText != string.Empty ) {
            // Text starts 72 pixels in, past the icon column, and wraps within the width minus 82,
            // leaving 10 pixels on the right.
            Game.Instance.renderer.DrawSpriteText( this.MainText, (int)Mathf.Round( bounds.x + 72 ) + MainTextXOffset, (int)Mathf.Round( bounds.y + 16 ), Mathf.RoundToInt( bounds.width - 82 ), 100000, this.MainTextCharacterSize, ColorMath.MenuTextColor, this.MainTextFont, DrawIn.ScreenUnits, DrawLayer);
            if ( this.ErrorText != string.Empty ) {
                Game.Instance.renderer.DrawSpriteText( this.ErrorText, (int)Mathf.Round( bounds.x + 72 ) + MainTextXOffset, (int)Mathf.Round( bounds.y + 46 ), Mathf.RoundToInt( bounds.width - 82 ), 100000, 11, this.ErrorColor, BitmapFontType.ZektonWhiteBold, DrawIn.ScreenUnits, DrawLayer);
            }
        }
        if ( this.SecondaryText != string.Empty ) {
            // Drawn at the same origin as the title, at y + 16, shifted only by its own x offset.
            Game.Instance.renderer.DrawSpriteText( this.SecondaryText, (int)Mathf.Round( bounds.x + 72 ) + SecondaryTextXOffset, (int)Mathf.Round( bounds.y + 16 ), Mathf.RoundToInt( bounds.width - 82 ), 100000, this.SecondaryTextCharacterSize, ColorMath.MenuTextColor, this.SecondaryTextFont, DrawIn.ScreenUnits, DrawLayer);
        }
    }

    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
        //nothing; handled above
    }
}
