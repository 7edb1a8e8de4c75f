/// <summary>
/// This is a predefined-size button that looks the same everywhere in the game.
/// </summary>
public class ZenmevelButton : AbstractZenmevelControl
{
    /// <summary>
    /// Width of a default 'tab' style button
    /// </summary>
    public const int DEFAULT_TAB_WIDTH = 140;
    /// <summary>
    /// Height of a default 'tab' style button
    /// </summary>
    public const int DEFAULT_TAB_HEIGHT = 26;
    /// <summary>
    /// Height of a default 'line' style button
    /// </summary>
    public const int DEFAULT_LINE_HEIGHT = 26;
    /// <summary>
    /// Height of a default 'partial' style button
    /// </summary>
    public const int DEFAULT_PARTIAL_HEIGHT = 34;
    /// <summary>
    /// Width of a default 'full' style button
    /// </summary>
    public const int DEFAULT_FULL_BUTTON_WIDTH = 190;
    /// <summary>
    /// Height of a default 'full' style button
    /// </summary>
    public const int DEFAULT_FULL_BUTTON_HEIGHT = 40;
    /// <summary>
    /// Width of any button you might create yourself, on a one-off basis -- this is 45, or 134 * 1/3 (which is the tempalte top size) rounded up
    /// </summary>
    public const int FREESTANDING_SPACER_X = 45;
    /// <summary>
    /// Height of any button you might create yourself, on a one-off basis -- this is 15, or 44 * 1/3 (which is the template left/right size)
    /// </summary>
    public const int FREESTANDING_SPACER_Y = 15;
    /// <summary>
    /// Width of a 'large' freestanding button
    /// </summary>
    public const int FREESTANDING_LARGE_WIDTH = 200;
    /// <summary>
    /// Height of a 'large' freestanding button
    /// </summary>
    public const int FREESTANDING_LARGE_HEIGHT = 60;
    /// <summary>
    /// Width of a 'small' freestanding button
    /// </summary>
    public const int FREESTANDING_SMALL_WIDTH = 134;
    /// <summary>
    /// Height of a 'small' freestanding button
    /// </summary>
    public const int FREESTANDING_SMALL_HEIGHT = 44;

    /// <summary>
    /// Main label, read by both render passes. Change it through SetText so that the cached
    /// measurement in FontDrawOffset is reset.
    /// </summary>
    private string text;
    /// <summary>
    /// Cache of the text wrapped to the button width. Only RenderNonGUI fills it, when
    /// IsMainTextWordWrapped is set and it finds the offset sentinel; it is null until then.
    /// </summary>
    private string wordWrappedText;

    public IGameImage UnderlayImage;
    public IGameImage UnderlayImageToUseWhenHighlighted;
    public IGameImage MiddleImage;
    public IGameImage MiddleImage2;
    public IGameImage MiddleImage3;
    public IGameImage MiddleImage4;
    public IGameImage OverlayImage;
    public IGameImage OverlayImage2;
    public IGameImage OverlayImageToUseWhenHighlighted;
    public bool OverlayImageCenterBeforeOffset = false;
    public bool SkipAllDrawing = false;
    public bool IsMainTextWordWrapped = false;
    public bool SuppressNormalFontDrawOffset = false;
    /// <summary>
    /// When true, OnInput queues the click delegate on every accepted press. It never calls
    /// OnReleaseDelegate and does not react to keyboard confirm presses.
    /// </summary>
    public bool IsRepeatButton = false;
    private string overlayText = string.Empty;
    public UnityEngine.Color OverlayTextColor = ColorMath.MenuTextColor;
    public ZenmevelPoint OverlayTextOffset = ZenmevelPoint.Create( 0, 0 );
    /// <summary>
    /// Uses the same -100000 sentinel as FontDrawOffset: an X of -100000 means the overlay text is
    /// unmeasured, so RenderNonGUI measures and centers it on its next call. SetOverlayText resets
    /// it.
    /// </summary>
    private ZenmevelPoint OverlayFontDrawOffset = ZenmevelPoint.Create( -100000, -100000 );
    private ZenmevelSize OverlayTextSize = ZenmevelSize.Create( 0, 0 );
    public BitmapFontType OverlayFontType = BitmapFontType.ZektonWhiteBold;
    public float OverlayCharacterSize = 14;
    public bool OverlayTextUsesDrawColorAlso = true;
    /// <summary>
    /// Set by an accepted press. It is cleared by the matching MouseUp, by OnPreShow, or at once
    /// for repeat buttons whose event reads Used. While it is true, new MouseDown events are not
    /// hit-tested.
    /// </summary>
    public bool IsMouseDown = false;
    /// <summary>
    /// Private so that presses are wired through SetClickDelegate; the bool passed to it is true
    /// when the mouse button index was 1.
    /// </summary>
    private ZenmevelButtonClickDelegate clickDelegate;
    public ZenmevelButtonClickDelegate OnReleaseDelegate;
    public bool OmitMouseSupport = false;
    /// <summary>
    /// Screen rectangle from the most recent Render or RenderNonGUI. OnInput hit-tests against it,
    /// so before the first draw it is a zero-size Rect that contains no point.
    /// </summary>
    public UnityEngine.Rect lastAdjustedScreenBounds;
    public ZenmevelPoint UnderlayImageOffset = ZenmevelPoint.ZeroZeroPoint;
    public ZenmevelPoint UnderlayImageToUseWhenHighlightedOffset = ZenmevelPoint.ZeroZeroPoint;
    public bool IsMiddleImageCentered = true;
    public ZenmevelPoint MiddleImageOffset = ZenmevelPoint.ZeroZeroPoint;
    public bool IsMiddleImage2Centered = true;
    public ZenmevelPoint MiddleImage2Offset = ZenmevelPoint.ZeroZeroPoint;
    public bool IsMiddleImage3Centered = true;
    public ZenmevelPoint MiddleImage3Offset = ZenmevelPoint.ZeroZeroPoint;
    public bool IsMiddleImage4Centered = true;
    public ZenmevelPoint MiddleImage4Offset = ZenmevelPoint.ZeroZeroPoint;
    public ZenmevelPoint OverlayImageOffset = ZenmevelPoint.ZeroZeroPoint;
    public ZenmevelPoint OverlayImage2Offset = ZenmevelPoint.ZeroZeroPoint;
    /// <summary>
    /// Only values above zero switch the overlay image to DrawImageScaled; the default of -1 keeps
    /// it at native size.
    /// </summary>
    public float OverlayImageScale = -1;
    /// <summary>
    /// Forces the highlighted background style, underlay and overlay regardless of keyboard focus.
    /// </summary>
    public bool OverridingIsHighlighted = false;
    public UnityEngine.Color DiffuseColor = new UnityEngine.Color( 1f, 1f, 1f, 1f );
    public Sprite9PartMeshDefinition SelectedStyle = Game.defButtonHighlighted;
    public Sprite9PartMeshDefinition UnselectedStyle = Game.defButton;
    public UnityEngine.Color TextColor = ColorMath.MenuTextColor;
    public ZenmevelPoint TextOffset = ZenmevelPoint.Create( 0, 0 );
    public bool IsMainTextCentered = true;
    /// <summary>
    /// An X of -100000 marks the text as unmeasured. SetText and SetFont reset it. Assigning
    /// FontType, CharacterSize, TextOffset or IsMainTextCentered directly leaves the old
    /// measurement and position in place.
    /// </summary>
    private ZenmevelPoint FontDrawOffset = ZenmevelPoint.Create( -100000, -100000 );
    private ZenmevelSize TextSize = ZenmevelSize.Create( 0, 0 );
    public BitmapFontType FontType = BitmapFontType.ZektonWhiteBold;
    public float CharacterSize = 14;
    /// <summary>
    /// Skin style for the GUI pass; when set, Render draws the box and the text in GUIFontType,
    /// outlined in TextBorderColor, instead of the sprite text.
    /// </summary>
    public UnityEngine.GUIStyle Style;
    public FontType GUIFontType = global::FontType.BlackSemiSmall;
    public bool DoesFontIncludeCorners = false;
    public int FontBorderOffset = 1;
    public UnityEngine.Color TextBorderColor = ColorMath.AlmostBlack;

    public ZenmevelButton()
    {
    }
    public void SetFont( BitmapFontType NewFontType, float NewCharacterSize )
    {
        this.FontType = NewFontType;
        CharacterSize = NewCharacterSize;
        this.FontDrawOffset = ZenmevelPoint.Create( -100000, -100000 );
    }

    public string GetText()
    {
        return text;
    }
    public void SetText( string NewText )
    {
        text = NewText;
        this.FontDrawOffset = ZenmevelPoint.Create( -100000, -100000 );
    }
    public void SetOverlayText( string NewText )
    {
        overlayText = NewText;
        this.OverlayFontDrawOffset = ZenmevelPoint.Create( -100000, -100000 );
    }

    /// <summary>
    /// Sets AlmostWhite, not the MenuTextColor that TextColor starts with.
    /// </summary>
    public void RevertTextColorToDefault()
    {
        TextColor = ColorMath.AlmostWhite;
    }

    /// <summary>
    /// Clears a press that never saw its MouseUp, since IsMouseDown left true blocks the MouseDown
    /// hit test in OnInput.
    /// </summary>
    public override void OnPreShow()
    {
        IsMouseDown = false;
    }

    /// <summary>
    /// The mouse position is measured from the top left, the same space as
    /// lastAdjustedScreenBounds. Repeat buttons act on the press only. Normal buttons act on the
    /// press and then watch for the MouseUp that ends it. In both cases the delegate is handed to
    /// ZenmevelGUIManager to call later, except during a cutscene or narrative.
    /// </summary>
    public override void OnInput( UnityEngine.Vector3 MousePositionFromTopLeft )
    {
        if (IsRepeatButton)
        {
            bool IsDownMouseEventInBounds = false;
            // Hit-tests only a fresh mouse press, with mouse support on and the button not already
            // held; any other event leaves the flag false.
            if ( !OmitMouseSupport && ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == UnityEngine.EventType.MouseDown && !IsMouseDown )
                IsDownMouseEventInBounds = lastAdjustedScreenBounds.Contains( MousePositionFromTopLeft );

            if ( IsEnabled && CanReceiveMouseInput && IsDownMouseEventInBounds )
            {
                ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();
                IsMouseDown = true;
                if ( clickDelegate != null )
                    ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( clickDelegate, ZenmevelMouseInput.Instance.ExtendedUseEvent.button == 1 );
                // Checked after ConsumeMouseDownEvent. When the event type reads Used, IsMouseDown
                // is cleared at once, so the next press passes the !IsMouseDown test and queues
                // the delegate again.
                if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.type == UnityEngine.EventType.Used )
                    IsMouseDown = false;
            }
        }
        else {
            bool IsDownMouseEventInBounds = false;
            if ( !OmitMouseSupport && ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == UnityEngine.EventType.MouseDown && !IsMouseDown )
                IsDownMouseEventInBounds = lastAdjustedScreenBounds.Contains( MousePositionFromTopLeft );

            // CanReceiveMouseInput is applied before the keyboard check, so a keyboard confirm
            // press still fires a control that refuses mouse input. IsEnabled is applied
            // afterwards and blocks both.
            IsDownMouseEventInBounds = CanReceiveMouseInput && IsDownMouseEventInBounds;

            // A keyboard confirm aimed at this button counts as a press; the manager field is
            // cleared so that it fires only once.
            if ( ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress == this )
            {
                IsDownMouseEventInBounds = true;
                ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress = null;
            }

            IsDownMouseEventInBounds = IsEnabled && IsDownMouseEventInBounds;

            // The MouseDown event is consumed while the button is held, not only on the press
            // itself.
            if ( IsDownMouseEventInBounds || this.IsMouseDown )
                ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();

            if ( IsDownMouseEventInBounds )
            {
                IsMouseDown = true;
                if ( clickDelegate != null )
                {
                    // During a cutscene or narrative the delegate runs immediately inside OnInput
                    // instead of being queued.
                    if ( Game.Instance.GetIsCutsceneOrNarrativeActive() )
                        clickDelegate( ZenmevelMouseInput.Instance.ExtendedUseEvent.button == 1 );
                    else
                        ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( clickDelegate, ZenmevelMouseInput.Instance.ExtendedUseEvent.button == 1 );
                }
            }
            else if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.type == UnityEngine.EventType.MouseUp && IsMouseDown )
            {
                if ( OnReleaseDelegate != null )
                    ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( OnReleaseDelegate, ZenmevelMouseInput.Instance.ExtendedUseEvent.button == 1 );
                IsMouseDown = false;
            }
        }
        // The mouseover is reported as clickable only when input is accepted, the button is
        // enabled and a click delegate is set.
        if ( !OmitMouseSupport )
            TryMouseoverEvent( lastAdjustedScreenBounds, MousePositionFromTopLeft, (CanReceiveMouseInput && IsEnabled && this.clickDelegate != null) );
    }
    /// <summary>
    /// Draw order is the 9-part background, then the underlay, the four middle images, the main
    /// sprite text, the overlay image, the second overlay image and the overlay text. Each step is
    /// skipped when its image or text is null or empty, and SkipAllDrawing skips the whole pass.
    /// Positions are Bounds plus offsets, rounded to whole pixels.
    /// </summary>
    public override void RenderNonGUI( UnityRenderer R, DrawLayer DrawLayer, UnityEngine.Color DrawColor, UnityEngine.Rect ParentBounds, UnityEngine.Vector2 EffectiveScrollPosition, UnityEngine.Vector3 MousePositionFromTopLeft )
    {
        if ( this.SkipAllDrawing )
            return;

        // Multiplying by white changes nothing, so the check only skips a no-op multiply.
        if ( DiffuseColor != UnityEngine.Color.white )
            DrawColor *= DiffuseColor;

        DelayedRenderer.RegisterControlForInputInLayer( DrawLayer, this );

        UnityEngine.Rect Bounds = GetBounds(ParentBounds);
        // Saved for the hit test in OnInput, as Render also does.
        lastAdjustedScreenBounds = Bounds;
        bool ShouldBeConsideredHighlighted;
        // Highlight comes from keyboard focus or from OverridingIsHighlighted, never from the
        // mouse hovering.
        if ( ZenmevelGUIManager.Instance.GetDoesThisControlHaveKeyboardFocus( this ) )
            ShouldBeConsideredHighlighted = true;
        else
            ShouldBeConsideredHighlighted = false;
        if ( OverridingIsHighlighted )
            ShouldBeConsideredHighlighted = true;
        Sprite9PartMeshDefinition Style;
        if ( ShouldBeConsideredHighlighted )
            Style = this.SelectedStyle;
        else
            Style = this.UnselectedStyle;
        // A null style draws no background; each edge is rounded to whole pixels.
        if ( Style != null )
            R.Draw9PartSprite( Style, UnityEngine.Mathf.RoundToInt( Bounds.x ), UnityEngine.Mathf.RoundToInt( Bounds.y ), UnityEngine.Mathf.RoundToInt( Bounds.width ), UnityEngine.Mathf.RoundToInt( Bounds.height ), true, DrawIn.ScreenUnits, DrawColor, DrawLayer );

        IGameImage UnderlayImageToUse;
        ZenmevelPoint UseThisOffset;
        // Unlike the overlay, the highlighted underlay has no fallback: a null
        // UnderlayImageToUseWhenHighlighted draws no underlay while the button is highlighted.
        if ( ShouldBeConsideredHighlighted )
        {
            UnderlayImageToUse = this.UnderlayImageToUseWhenHighlighted;
            UseThisOffset = this.UnderlayImageToUseWhenHighlightedOffset;
        } else {
            UnderlayImageToUse = this.UnderlayImage;
            UseThisOffset = this.UnderlayImageOffset;
        }
        if ( UnderlayImageToUse != null )
        {
            float XOffset = UseThisOffset.X;
            float YOffset = UseThisOffset.Y;
            Game.Instance.renderer.DrawImage( UnderlayImageToUse, UnityEngine.Mathf.RoundToInt( Bounds.x + XOffset ), UnityEngine.Mathf.RoundToInt( Bounds.y + YOffset ), DrawFrom.UpperLeftScreen, DrawLayer );
        }
        if ( MiddleImage != null )
        {
            // Centering uses childBounds, not Bounds. For a 140 by 26 child area and a 32 by 16
            // sprite, the image sits at Bounds plus (54, 5) before MiddleImageOffset is added. The
            // other three middle images follow the same rule.
            float XOffset = (IsMiddleImageCentered ? (this.childBounds.width / 2f) - (MiddleImage.SpriteWidth / 2) : 0) + MiddleImageOffset.X;
            float YOffset = (IsMiddleImageCentered ? (this.childBounds.height / 2f) - (MiddleImage.SpriteHeight / 2) : 0) + MiddleImageOffset.Y;
            Game.Instance.renderer.DrawImage( MiddleImage, UnityEngine.Mathf.RoundToInt( Bounds.x + XOffset ), UnityEngine.Mathf.RoundToInt( Bounds.y + YOffset ), DrawFrom.UpperLeftScreen, DrawLayer );
        }
        if ( MiddleImage2 != null )
        {
            float XOffset = (IsMiddleImage2Centered ? (this.childBounds.width / 2f) - (MiddleImage2.SpriteWidth / 2) : 0) + MiddleImage2Offset.X;
            float YOffset = (IsMiddleImage2Centered ? (this.childBounds.height / 2f) - (MiddleImage2.SpriteHeight / 2) : 0) + MiddleImage2Offset.Y;
            Game.Instance.renderer.DrawImage( MiddleImage2, UnityEngine.Mathf.RoundToInt( Bounds.x + XOffset ), UnityEngine.Mathf.RoundToInt( Bounds.y + YOffset ), DrawFrom.UpperLeftScreen, DrawLayer );
        }
        if ( MiddleImage3 != null )
        {
            float XOffset = (IsMiddleImage3Centered ? (this.childBounds.width / 2f) - (MiddleImage3.SpriteWidth / 2) : 0) + MiddleImage3Offset.X;
            float YOffset = (IsMiddleImage3Centered ? (this.childBounds.height / 2f) - (MiddleImage3.SpriteHeight / 2) : 0) + MiddleImage3Offset.Y;
            Game.Instance.renderer.DrawImage( MiddleImage3, UnityEngine.Mathf.RoundToInt( Bounds.x + XOffset ), UnityEngine.Mathf.RoundToInt( Bounds.y + YOffset ), DrawFrom.UpperLeftScreen, DrawLayer );
        }
        if ( MiddleImage4 != null )
        {
            float XOffset = (IsMiddleImage4Centered ? (this.childBounds.width / 2f) - (MiddleImage4.SpriteWidth / 2) : 0) + MiddleImage4Offset.X;
            float YOffset = (IsMiddleImage4Centered ? (this.childBounds.height / 2f) - (MiddleImage4.SpriteHeight / 2) : 0) + MiddleImage4Offset.Y;
            Game.Instance.renderer.DrawImage( MiddleImage4, UnityEngine.Mathf.RoundToInt( Bounds.x + XOffset ), UnityEngine.Mathf.RoundToInt( Bounds.y + YOffset ), DrawFrom.UpperLeftScreen, DrawLayer );
        }

        // Sprite text is drawn only for unstyled buttons; with a Style set, the GUI pass in Render
        // draws the label.
        if ( text != null && text.Length > 0 && this.Style == null )
        {
            // For wrapped text this is the cached wrap, which stays null until the measuring
            // branch below fills it.
            string ToDraw = ( this.IsMainTextWordWrapped ? this.wordWrappedText : this.text );
            if ( this.FontDrawOffset.X == -100000 )
            {
                if (this.IsMainTextWordWrapped )
                {
                    ToDraw = this.text;
                    // Wraps the original text 20 px narrower than Bounds; the call rewrites ToDraw
                    // with the wrapped copy and returns its size.
                    this.TextSize = Game.Instance.renderer.MeasureAndWordWrapSpriteText( ref ToDraw, UnityEngine.Mathf.RoundToInt( Bounds.width ) - 20, this.FontType, this.CharacterSize );
                    this.wordWrappedText = ToDraw;
                    // Centering example: a childBounds of 190 by 40, a zero TextOffset and text
                    // measured at 100 by 14 give an offset of (45, 13). With IsMainTextCentered
                    // false, X is 0 but Y is still centered.
                    this.FontDrawOffset = ZenmevelPoint.Create( this.IsMainTextCentered ? (int)UnityEngine.Mathf.Round( ( childBounds.width - TextOffset.X - this.TextSize.Width ) / 2f ) : 0, (int)UnityEngine.Mathf.Round( ( (childBounds.height - TextOffset.Y) - TextSize.Height ) / 2f ) );
                }
                else {
                    this.TextSize = Game.Instance.renderer.MeasureSpriteText( ToDraw, this.FontType, this.CharacterSize );
                    this.FontDrawOffset = ZenmevelPoint.Create( this.IsMainTextCentered ? (int)UnityEngine.Mathf.Round( ( childBounds.width - TextOffset.X - this.TextSize.Width ) / 2f ) : 0, (int)UnityEngine.Mathf.Round( ( ( childBounds.height - TextOffset.Y ) - TextSize.Height ) / 2f ) );
                }
            }
            // SuppressNormalFontDrawOffset discards the centering, so the text starts at Bounds
            // plus TextOffset.
            ZenmevelPoint FontDrawOffsetToUse = (SuppressNormalFontDrawOffset?ZenmevelPoint.ZeroZeroPoint:FontDrawOffset);
            // The text is moved two extra pixels down on every button whose child height is not
            // exactly 26, which is the tab and line height. TextColor is tinted by DrawColor.
            Game.Instance.renderer.DrawSpriteText( ToDraw, (int)UnityEngine.Mathf.Round( Bounds.x + FontDrawOffsetToUse.X + TextOffset.X ), (int)UnityEngine.Mathf.Round( Bounds.y + FontDrawOffsetToUse.Y + TextOffset.Y + ( childBounds.height == DEFAULT_TAB_HEIGHT ? 0 : 2 ) ), this.CharacterSize, this.TextColor * DrawColor, this.FontType, DrawIn.ScreenUnits, DrawLayer );
        }

        IGameImage OverlayImageToUse = this.OverlayImage;
        // Falls back to OverlayImage when no highlighted overlay is set.
        if ( ShouldBeConsideredHighlighted && OverlayImageToUseWhenHighlighted != null )
            OverlayImageToUse = this.OverlayImageToUseWhenHighlighted;
        if ( OverlayImageToUse != null )
        {
            float XOffset = this.OverlayImageOffset.X;
            float YOffset = this.OverlayImageOffset.Y;
            // Centering is added on top of OverlayImageOffset, so the offset moves the image away
            // from the center rather than from the corner.
            if ( this.OverlayImageCenterBeforeOffset )
            {
                XOffset += (childBounds.width / 2f) - (OverlayImageToUse.SpriteWidth / 2);
                YOffset += (childBounds.height / 2f) - (OverlayImageToUse.SpriteHeight / 2);
            }
            if ( this.OverlayImageScale > 0 )
                Game.Instance.renderer.DrawImageScaled( OverlayImageToUse, UnityEngine.Mathf.RoundToInt( Bounds.x + XOffset ), UnityEngine.Mathf.RoundToInt( Bounds.y + YOffset ), DrawColor, ShaderType.Normal, 0.0f, 0.0f, OverlayImageScale, DrawFrom.UpperLeftScreen, DrawLayer );
            else
                Game.Instance.renderer.DrawImage( OverlayImageToUse, UnityEngine.Mathf.RoundToInt( Bounds.x + XOffset ), UnityEngine.Mathf.RoundToInt( Bounds.y + YOffset ), DrawColor, ShaderType.Normal, 0.0f, 0.0f, DrawFrom.UpperLeftScreen, DrawLayer );
        }
        if ( OverlayImage2 != null )
        {
            float XOffset = this.OverlayImage2Offset.X;
            float YOffset = this.OverlayImage2Offset.Y;
            // OverlayImage2 ignores highlight, centering and scale.
            Game.Instance.renderer.DrawImage( OverlayImage2, UnityEngine.Mathf.RoundToInt( Bounds.x + XOffset ), UnityEngine.Mathf.RoundToInt( Bounds.y + YOffset ), DrawColor, ShaderType.Normal, 0.0f, 0.0f, DrawFrom.UpperLeftScreen, DrawLayer );
        }

        if ( overlayText != null && overlayText.Length > 0 )
        {
            string ToDraw = overlayText;
            if ( this.OverlayFontDrawOffset.X == -100000 )
            {
                OverlayTextSize = Game.Instance.renderer.MeasureSpriteText( ToDraw, this.OverlayFontType, this.OverlayCharacterSize );
                // Overlay text is always centered in childBounds. OverlayTextOffset is added only
                // when drawing, so changing it needs no new measurement.
                OverlayFontDrawOffset = ZenmevelPoint.Create( (int)UnityEngine.Mathf.Round( ( childBounds.width - OverlayTextSize.Width ) / 2f ), (int)UnityEngine.Mathf.Round( ( childBounds.height - OverlayTextSize.Height ) / 2f ) );
            }
            // With OverlayTextUsesDrawColorAlso false, the overlay text keeps its own color and
            // ignores the tint and DiffuseColor.
            Game.Instance.renderer.DrawSpriteText( ToDraw, (int)UnityEngine.Mathf.Round( Bounds.x + OverlayFontDrawOffset.X + OverlayTextOffset.X ), (int)UnityEngine.Mathf.Round( Bounds.y + OverlayFontDrawOffset.Y + OverlayTextOffset.Y ), this.OverlayCharacterSize, this.OverlayTextUsesDrawColorAlso ? OverlayTextColor * DrawColor : OverlayTextColor, this.OverlayFontType, DrawIn.ScreenUnits, DrawLayer );
        }
    }

    /// <summary>
    /// Also decides whether a mouseover reports the button as clickable.
    /// </summary>
    public void SetClickDelegate( ZenmevelButtonClickDelegate NewClickDelegate )
    {
        this.clickDelegate = NewClickDelegate;
    }

    /// <summary>
    /// Drawing happens in RenderNonGUI, except for buttons given a skin Style.
    /// </summary>
    public override void Render( UnityEngine.Rect ParentBounds, UnityEngine.Vector2 EffectiveScrollPosition, UnityEngine.Vector3 MousePositionFromTopLeft )
    {
        if ( this.SkipAllDrawing ) return;
        UnityEngine.Rect Bounds = GetBounds( ParentBounds );
        lastAdjustedScreenBounds = Bounds; // floating buttons are drawn here only, and OnInput hit-tests these bounds
        if ( this.Style != null ) UnityEngine.GUI.Box( Bounds, string.Empty, this.Style ); // unstyled buttons (map buttons) still get text and input
        // TextOffset shifts the whole label rectangle, and the outline uses TextBorderColor with
        // FontBorderOffset.
        if ( text != null && text.Length > 0 )
            ZenmevelGUIManager.Instance.DrawTextViaRenderer( new UnityEngine.Rect( Bounds.x + TextOffset.X, Bounds.y + TextOffset.Y, Bounds.width, Bounds.height ), text, GUIFontType, IsMainTextCentered, true, DoesFontIncludeCorners, TextColor, TextBorderColor, FontBorderOffset );
    }
}
