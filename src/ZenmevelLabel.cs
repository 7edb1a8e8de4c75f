/*
 * Shows text, an image, or both inside its bounds, and can act as a clickable button. Text comes
 * in two kinds: sprite text in a bitmap font, drawn in RenderNonGUI, or outlined text in a GUI
 * font, drawn in Render. Setting new text of one kind switches off the other. RenderNonGUI records
 * the bounds that OnInput hit-tests, so clicks match the last draw, and a click queues the click
 * delegate through the GUI manager. The sizing helpers measure or word-wrap the stored text with
 * the renderer and resize the control to fit.
 */
using System;

using UnityEngine;

/// <summary>
/// The general text label.
/// </summary>
public class ZenmevelLabel : AbstractZenmevelControl {
    private string text;
    public bool ScrollToBottomOnNextDraw;
    public IGameImage Image;
    public int TextureOffsetX;
    public int TextureOffsetY;
    private BitmapFontType fType;
    private float characterSize;
    public bool CenterHorizontally;
    public bool CenterVertically;
    public int TextOffsetX;
    public int TextOffsetY;
    /// <summary>
    /// Tint for text and images. A non-white DrawColor is multiplied into it for sprite text and
    /// images, while GUI-font text uses it unchanged.
    /// </summary>
    public Color InnerColor = ColorMath.MenuTextColor;
    public bool ShouldDrawTextEvenWhenImageNotNull;
    public Sprite9PartMeshDefinition CustomBoxStyle;
    public float TextureScale = 1;
    public bool UseTextureScale;
    /// <summary>
    /// Pixels added to the text area's width when drawing sprite text.
    /// </summary>
    public float AllowedOverflowWidthBuffer = 10;

    public ZenmevelLabel() { }

    /// <summary>
    /// Keeps the current sprite font and size. Unchanged text returns early, which also leaves a
    /// GUI font in place; new text switches back to sprite text.
    /// </summary>
    public void SetText( string NewText ) {
        if ( this.text == NewText )
            return; //no need to redo it

        SetText( NewText, fType, characterSize );
    }
    public void SetText( string NewText, BitmapFontType FType, float CharacterSize ) {
        this.text = NewText;
        this.fType = FType;
        this.characterSize = CharacterSize;
        this.guiFontType = null;
    }
    /// <summary>
    /// Text in one of the GUI fonts: drawn in the GUI pass (Render), InnerColor outlined in
    /// OuterColor by BorderOffset pixels, in place of the sprite text.
    /// </summary>
    public void SetText( string NewText, FontType FType ) {
        this.text = NewText;
        this.guiFontType = FType;
    }
    /// <summary>
    /// Non-null selects GUI-font text: RenderNonGUI then skips the sprite text and Render draws it
    /// instead.
    /// </summary>
    private FontType? guiFontType;
    public Color OuterColor = ColorMath.AlmostBlack;
    public int BorderOffset = 1;
    public bool UseScrolling;
    /// <summary>
    /// Scroll position for Render, carried across frames through the value GUI.BeginScrollView
    /// returns.
    /// </summary>
    private Vector2 scrollPosition;
    public void ResetScrolling() { scrollPosition = Vector2.zero; }
    private Texture2D texture;
    /// <summary>
    /// A texture drawn (GUI pass) at the label's upper left; null removes it.
    /// </summary>
    public void SetTexture( Texture2D NewTexture ) { texture = NewTexture; }
    /// <summary>
    /// Measures with the sprite font and size, even when a GUI font is set.
    /// </summary>
    public void SetSizeToText() {
        ZenmevelSize size = Game.Instance.renderer.MeasureSpriteText( this.text, FontType, CharacterSize );
        SetWidth( size.Width );
        SetHeight( size.Height );
    }
    /// <summary>
    /// Rewrites text in place with line breaks so it fits the current width.
    /// </summary>
    public void WordWrap() { Game.Instance.renderer.MeasureAndWordWrapSpriteText( ref text, this.childBounds.width, FontType, CharacterSize ); }
    public void SetHeightToTextAndWordWrap() {
        ZenmevelSize size = Game.Instance.renderer.MeasureAndWordWrapSpriteText( ref text, this.childBounds.width, FontType, CharacterSize );
        SetHeight( size.Height );
    }

    /// <summary>
    /// This is useful for later clipping of a big string.
    /// </summary>
    public void SetSizeToTextForSingleLineDisplay() {
        // A 10000-pixel wrap width keeps ordinary text on one line while still taking its size
        // from the wrapping call.
        ZenmevelSize size = Game.Instance.renderer.MeasureAndWordWrapSpriteText( ref text, 10000, FontType, CharacterSize );
        SetWidth( size.Width );
        SetHeight( size.Height );
    }
    public void SetWidthToTextForSingleLineDisplay() {
        ZenmevelSize size = Game.Instance.renderer.MeasureAndWordWrapSpriteText( ref text, 10000, FontType, CharacterSize );
        SetWidth( size.Width );
    }
    public string GetText() { return this.text; }
    public BitmapFontType FontType { get { return this.fType; } }
    public float CharacterSize { get { return this.characterSize; } }
    /// <summary>
    /// Measures with whichever font kind is active.
    /// </summary>
    public ZenmevelSize GetTextSize() {
        if ( guiFontType != null )
            return Game.Instance.renderer.MeasureGUIText( this.text, guiFontType.Value, BorderOffset );
        return ZenmevelGUIManager.Instance.MeasureSpriteTextViaRenderer( this.text, this.fType, this.characterSize );
    }
    /// <summary>
    /// A null image collapses the control to 0 × 0.
    /// </summary>
    public void AutosizeToImage() {
        if ( this.Image == null ) {
            this.childBounds.width = 0;
            this.childBounds.height = 0;
        } else {
            this.childBounds.width = this.Image.SpriteWidth;
            this.childBounds.height = this.Image.SpriteHeight;
        }
    }
    public override void OnPreShow() {
        IsMouseDown = false;
    }

    /// <summary>
    /// When null, a click plays the interface Buzz sound instead.
    /// </summary>
    private ZenmevelButtonClickDelegate clickDelegate;
    public void SetClickDelegate( ZenmevelButtonClickDelegate NewClickDelegate ) {
        this.clickDelegate = NewClickDelegate;
    }

    

    /// <summary>
    /// Set on a click's mouse-down and cleared on the next mouse-up. While it is set, mouse-downs
    /// are consumed and no new click starts.
    /// </summary>
    public bool IsMouseDown;
    /// <summary>
    /// Working rectangle written by both draw passes. After RenderNonGUI with an image it holds the
    /// image's drawn rectangle, and Render replaces it with the GUI text's wrapped size at 0,0.
    /// </summary>
    public Rect innerRect;
    public bool OmitMouseSupport;
    public override void OnInput( Vector3 MousePositionFromTopLeft ) {
        bool triggers_click = false;

        // A new click needs a mouse-down inside the last drawn bounds while no press is already
        // held.
        if ( !this.OmitMouseSupport && ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.mouseDown && !this.IsMouseDown ) {
            triggers_click = lastAdjustedScreenBounds.Contains( MousePositionFromTopLeft );
        }
        triggers_click = this.CanReceiveMouseInput && triggers_click;

        
        // A keyboard confirm aimed at this label counts as a click, and the confirm is cleared so
        // it fires once.
        if ( ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress == this ) {
            triggers_click = true;
            ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress = null;
        }

        triggers_click = this.IsEnabled && triggers_click; //moved this to after the control has read the confirm button, otherwise keyboard buttons get stuck :(
        if ( triggers_click || this.IsMouseDown )
            ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();
        
        if ( triggers_click ) {
            IsMouseDown = true;
            // The delegate is queued rather than run here, with mouse button 1 passed on as the
            // right-click flag.
            if ( clickDelegate != null )
                ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( clickDelegate, ZenmevelMouseInput.Instance.ExtendedUseEvent.button == 1 );
            else
                Game.Instance.PlaySound( "Buzz", SoundType.Interface );
        } else if (ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.mouseUp) {
            IsMouseDown = false;
        }
        // Mouse-over runs on every input pass, always with the flag false.
        TryMouseoverEvent( this.lastAdjustedScreenBounds, MousePositionFromTopLeft, false );
    }

    public Rect lastAdjustedScreenBounds;
    public override void RenderNonGUI( UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
        DelayedRenderer.RegisterControlForInputInLayer( DrawLayer, this );
        Rect bounds = this.GetBounds(ParentBounds);
        lastAdjustedScreenBounds = bounds;
        if ( this.CustomBoxStyle != null )
            R.Draw9PartSprite( this.CustomBoxStyle, Mathf.RoundToInt( bounds.x ), Mathf.RoundToInt( bounds.y ), Mathf.RoundToInt( bounds.width ), Mathf.RoundToInt( bounds.height ),
                              true, DrawIn.ScreenUnits, DrawColor, DrawLayer );
        innerRect = bounds;
        Color shownColor = InnerColor;
        // White leaves the tint unchanged, so the multiply is skipped.
        if ( DrawColor != ColorMath.White )
            shownColor *= DrawColor;

        // An image hides the text unless ShouldDrawTextEvenWhenImageNotNull is set.
        if ( Image == null || this.ShouldDrawTextEvenWhenImageNotNull) {
            if ( !string.IsNullOrEmpty( this.text ) && guiFontType == null ) {
                // Text offsets are applied for the text only and then removed, so the image below
                // starts from the unshifted position.
                innerRect.y += TextOffsetY;
                innerRect.x += TextOffsetX;
                innerRect.width += this.AllowedOverflowWidthBuffer; //avoid cutting off text that's higher than the predicted size
                ZenmevelGUIManager.Instance.DrawSpriteTextViaRenderer( innerRect, text, fType, characterSize, CenterHorizontally, CenterVertically, shownColor, DrawLayer );
                innerRect.y -= TextOffsetY;
                innerRect.x -= TextOffsetX;
            }
        }
        
        if ( Image != null ) {
            float spriteWidth = Image.SpriteWidth;
            float spriteHeight = Image.SpriteHeight;
            // Scaling changes the size used for centring as well as the drawn size.
            if ( UseTextureScale ) {
                spriteHeight *= TextureScale;
                spriteWidth *= TextureScale;
            }
            // Centring splits the spare space evenly; for example, a 100-wide label and a 40-wide
            // sprite move the image 30 pixels in.
            if ( CenterHorizontally ) {
                innerRect.x += ( innerRect.width - spriteWidth ) / 2;
            }
            if ( CenterVertically ) {
                innerRect.y += ( innerRect.height - spriteHeight ) / 2;
            }
            innerRect.x += TextureOffsetX;
            innerRect.y += TextureOffsetY;
            innerRect.width = spriteWidth;
            innerRect.height = spriteHeight;

            if ( UseTextureScale ) {
                Game.Instance.renderer.DrawImageScaled( this.Image, Mathf.RoundToInt( innerRect.x ), Mathf.RoundToInt( innerRect.y ), shownColor, ShaderType.Normal,
                            0, 0, TextureScale, DrawFrom.UpperLeftScreen, DrawLayer );
            } else {
                // Unscaled images are drawn at sprite size with tiled UVs.
                Game.Instance.renderer.DrawImage( this.Image, Mathf.RoundToInt( innerRect.x ), Mathf.RoundToInt( innerRect.y ), shownColor, ShaderType.Normal,
                            0, 0, false, false, 0, 0, innerRect.width, innerRect.height, false, UVUseType.ExtendedTiled, DrawFrom.UpperLeftScreen, DrawLayer );
            }
        }
    }

    /// <summary>
    /// Draws the texture and the GUI-font text. innerRect gets the text's full wrapped height; with
    /// UseScrolling a taller text scrolls within the label's bounds.
    /// </summary>
    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
        // The texture is drawn at its own pixel size, shifted by the texture offsets.
        Rect bounds = this.GetBounds( ParentBounds );
        if ( texture != null )
            GUI.DrawTexture( new Rect( bounds.x + TextureOffsetX, bounds.y + TextureOffsetY, texture.width, texture.height ), texture );
        if ( guiFontType == null || string.IsNullOrEmpty( this.text ) )
            return;
        // Measured with wrapping at the width of the bounds.
        ZenmevelSize size = Game.Instance.renderer.MeasureGUIText( text, Mathf.RoundToInt( bounds.width ), guiFontType.Value, BorderOffset );
        innerRect = new Rect( 0, 0, bounds.width, size.Height );
        int x = BorderOffset + TextOffsetX, y = BorderOffset + TextOffsetY;
        // Inside the scroll view, coordinates start at the view's corner, so x and y are offsets
        // only. The content is 20 pixels narrower than the bounds and as tall as the wrapped text.
        if ( UseScrolling ) {
            scrollPosition = GUI.BeginScrollView( bounds, scrollPosition, new Rect( 0, 0, bounds.width - 20, size.Height ), false, false );
            Game.Instance.renderer.DrawGUITextBorderedOffset( text, x, y, Mathf.RoundToInt( bounds.width - 20 ), size.Height, InnerColor, OuterColor, guiFontType.Value, false, BorderOffset );
            GUI.EndScrollView();
        } else {
            // Centring uses the measured text size; for example, 60-wide text in 100-wide bounds
            // shifts right by 20.
            if ( CenterHorizontally ) x += Mathf.RoundToInt( ( bounds.width - size.Width ) / 2 );
            if ( CenterVertically ) y += Mathf.RoundToInt( ( bounds.height - size.Height ) / 2 );
            Game.Instance.renderer.DrawGUITextBorderedOffset( text, Mathf.RoundToInt( bounds.x ) + x, Mathf.RoundToInt( bounds.y ) + y, Mathf.RoundToInt( bounds.width ), Mathf.RoundToInt( bounds.height ), InnerColor, OuterColor, guiFontType.Value, false, BorderOffset );
        }
    }
}
