/*
 * Shows either text taken from a character double buffer or a single image inside an optional
 * nine-part box, and treats clicks on it as a button press. The sizing methods copy the buffer's
 * text into a pending string, word-wrap and measure it, and write the size into childBounds. The
 * next RenderNonGUI draws that pending string once and clears it; otherwise it draws straight from
 * the buffer and resets it. RenderNonGUI also records the screen bounds that OnInput hit-tests
 * later, so clicks are checked against where the label was last drawn.
 */
using UnityEngine;

public class ZenmevelDoubleBufferedLabel : AbstractZenmevelControl {
    public bool ScrollToBottomOnNextDraw;
    public bool CenterHorizontally;
    public bool CenterVertically;
    /// <summary>
    /// When set, RenderNonGUI draws this image instead of any text.
    /// </summary>
    private IGameImage image;
    public int TextureOffsetX;
    public int TextureOffsetY;
    private BitmapFontType fType;
    private float characterSize;
    public Sprite9PartMeshDefinition CustomBoxStyle;
    /// <summary>
    /// Rebuilt from the local bounds on every RenderNonGUI, then shifted by the text or image
    /// offsets before drawing.
    /// </summary>
    private Rect innerRect;
    private ZenmevelButtonClickDelegate clickDelegate;
    public bool IsMouseDown;
    public bool OmitMouseSupport;
    /// <summary>
    /// Bounds from the most recent RenderNonGUI; until the first render it is an empty rectangle,
    /// so no mouse-down can hit the label.
    /// </summary>
    private Rect lastAdjustedScreenBounds;
    public Color InnerColor = ColorMath.MenuTextColor;
    public ZenmevelCharacterDoubleBuffer Buffer = new ZenmevelCharacterDoubleBuffer();
    public ZenmevelPoint TextOffset = ZenmevelPoint.ZeroZeroPoint;
    /// <summary>
    /// Wrapped text from the last sizing call, waiting to be drawn; drawing clears it, so wrapped
    /// text shows only on the render right after a sizing call.
    /// </summary>
    private string sizedStringToShow = string.Empty;

    public void SetFontType(BitmapFontType NewFontType, float NewCharacterSize) {
        this.fType = NewFontType;
        this.characterSize = NewCharacterSize;
    }

    public BitmapFontType FontType => this.fType;
    public float CharacterSize => this.characterSize;

    public IGameImage GetImage() {
        return this.image;
    }

    public void SetImage(IGameImage NewImage) {
        this.image = NewImage;
    }

    /// <summary>
    /// Takes the buffer text and resets the buffer, then sets only the width to the unwrapped
    /// measured width; the height is left as it was.
    /// </summary>
    public void SizeWidthToString() {
        // Creates the shared renderer on demand so measuring works before anything has been drawn.
        if (Game.Instance.renderer == null) {
            Game.Instance.renderer = new UnityRenderer();
        }
        this.sizedStringToShow = this.Buffer.GetStringAndResetForNextUpdate();
        this.childBounds.width = Game.Instance.renderer.MeasureSpriteText(this.sizedStringToShow, this.fType, this.characterSize).Width;
    }

    /// <summary>
    /// Wraps without resetting the buffer, at the parent width minus 20: a parent 300 wide wraps
    /// lines at 280. The wrapped text replaces the pending string through the ref argument.
    /// </summary>
    public ZenmevelSize SizeTextLabel(Rect ParentBounds) {
        if (Game.Instance.renderer == null) {
            Game.Instance.renderer = new UnityRenderer();
        }
        this.sizedStringToShow = this.Buffer.GetStringWithoutResettingForNextUpdate();
        ZenmevelSize result =
            Game.Instance.renderer.MeasureAndWordWrapSpriteText(ref this.sizedStringToShow, (int) ParentBounds.width - 20, this.fType, this.characterSize);
        this.childBounds.width = result.Width;
        this.childBounds.height = result.Height;
        return result;
    }

    /// <summary>
    /// Like the overload above, but a wrapped width below MinWidth is raised to MinWidth; the
    /// height still comes from wrapping at the parent width minus 20.
    /// </summary>
    public ZenmevelSize SizeTextLabel(Rect ParentBounds, int MinWidth) {
        if (Game.Instance.renderer == null) {
            Game.Instance.renderer = new UnityRenderer();
        }
        this.sizedStringToShow = this.Buffer.GetStringWithoutResettingForNextUpdate();
        ZenmevelSize result =
            Game.Instance.renderer.MeasureAndWordWrapSpriteText(ref this.sizedStringToShow, (int) ParentBounds.width - 20, this.fType, this.characterSize);
        if (result.Width < MinWidth) {
            result.Width = MinWidth;
        }
        this.childBounds.width = result.Width;
        this.childBounds.height = result.Height;
        return result;
    }

    /// <summary>
    /// Wraps at MaxWidth with no 20-pixel margin, then applies MinWidth: with limits 50 and 200,
    /// text measuring 120 keeps 120, text measuring 30 becomes 50.
    /// </summary>
    public ZenmevelSize SizeTextLabel(int MinWidth, int MaxWidth) {
        if (Game.Instance.renderer == null) {
            Game.Instance.renderer = new UnityRenderer();
        }
        this.sizedStringToShow = this.Buffer.GetStringWithoutResettingForNextUpdate();
        ZenmevelSize result = Game.Instance.renderer.MeasureAndWordWrapSpriteText(ref this.sizedStringToShow, MaxWidth, this.fType, this.characterSize);
        if (result.Width < MinWidth) {
            result.Width = MinWidth;
        }
        this.childBounds.width = result.Width;
        this.childBounds.height = result.Height;
        return result;
    }

    /// <summary>
    /// Both limits are the current width, so text wraps at that width and a narrower result is
    /// raised back to it, leaving mainly the height to change.
    /// </summary>
    public void AutosizeHeightForString() {
        this.SizeTextLabel(Mathf.RoundToInt(this.childBounds.width), Mathf.RoundToInt(this.childBounds.width));
    }

    /// <summary>
    /// Drops any press left from an earlier showing so a fresh mouse-down is accepted.
    /// </summary>
    public override void OnPreShow() {
        this.IsMouseDown = false;
    }

    public void SetClickDelegate(ZenmevelButtonClickDelegate NewClickDelegate) {
        this.clickDelegate = NewClickDelegate;
    }

    public override void OnInput(Vector3 MousePositionFromTopLeft) {
        bool MouseIsOverThisButton = false;
        if (!this.OmitMouseSupport && ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse &&
            ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown && this.IsMouseDown == false) {
            MouseIsOverThisButton = this.lastAdjustedScreenBounds.Contains(MousePositionFromTopLeft);
        }
        // The mouse hit needs CanReceiveMouseInput, but the keyboard confirm below is applied
        // afterwards and bypasses it; IsEnabled, checked later, gates both.
        MouseIsOverThisButton = this.CanReceiveMouseInput && MouseIsOverThisButton;

        if (ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress == this) {
            MouseIsOverThisButton = true;
            // Clearing the marker makes a keyboard confirm fire only once; it is cleared even if
            // the label turns out to be disabled.
            ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress = null;
        }

        MouseIsOverThisButton = this.IsEnabled && MouseIsOverThisButton;
        // While a press is held, mouse-downs are consumed so controls underneath do not react
        // until a MouseUp releases it.
        if (MouseIsOverThisButton || this.IsMouseDown) {
            ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();
        }
        if (MouseIsOverThisButton) {
            this.IsMouseDown = true;

            if (this.clickDelegate != null) {
                // Queued with the GUI manager rather than called here; the flag is true when the
                // event reports button 1, the right mouse button.
                ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled(this.clickDelegate,
                    ZenmevelMouseInput.Instance.ExtendedUseEvent.button == 1);
            }
            else {
                // Without a click delegate the click is still consumed but only plays the buzz
                // sound.
                Game.Instance.PlaySound("Buzz", SoundType.Interface);
            }
        }
        else if (ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseUp) {
            this.IsMouseDown = false;
        }
        this.TryMouseoverEvent(this.lastAdjustedScreenBounds, MousePositionFromTopLeft, false);
    }

    public override void RenderNonGUI( UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft) {
        DelayedRenderer.RegisterControlForInputInLayer(DrawLayer, this);
        Rect LocalBounds = this.GetBounds(ParentBounds);
        this.lastAdjustedScreenBounds = LocalBounds;
        this.innerRect = LocalBounds;
        if (this.CustomBoxStyle != null) {
            R.Draw9PartSprite(this.CustomBoxStyle, Mathf.RoundToInt(LocalBounds.x),
                Mathf.RoundToInt(LocalBounds.y), Mathf.RoundToInt(LocalBounds.width),
                Mathf.RoundToInt(LocalBounds.height), true, DrawIn.ScreenUnits, DrawColor, DrawLayer);
        }
        if (this.image == null) {
            // Text uses TextOffset; the image branch uses TextureOffsetX and TextureOffsetY
            // instead.
            this.innerRect.x += this.TextOffset.X;
            this.innerRect.y += this.TextOffset.Y;
            this.innerRect.width += 10f; //when this went bad, it still didn't change very much for laying out... so just to more more snugly off the right size, we'll just add 10 artificially
            if (this.sizedStringToShow != string.Empty) {
                //The labels that resize often need to be wider than the autosizing would lead us to believe -- due to that double character correction stuff... roughly 2 pixels per error.  Let's just hard-coded bump it up
                ZenmevelGUIManager.Instance.DrawSpriteTextViaRenderer(this.innerRect, this.sizedStringToShow,
                    this.fType, this.characterSize, this.CenterHorizontally, this.CenterVertically, this.InnerColor, DrawLayer);
                this.sizedStringToShow = string.Empty;
            }
            else if (!this.Buffer.GetIsEmpty()) {
                // With no pending wrapped text, the buffer is drawn unwrapped and reset in the
                // same call.
                ZenmevelGUIManager.Instance.DrawSpriteTextViaRenderer(this.innerRect, this.Buffer.GetStringAndResetForNextUpdate(),
                    this.fType, this.characterSize, this.CenterHorizontally, this.CenterVertically, this.InnerColor, DrawLayer);
            }
        }
        else {
            if (this.CenterHorizontally) {
                // Bounds 100 wide and a sprite 40 wide move x by 30; the texture offsets are added
                // after centering.
                this.innerRect.x += (this.innerRect.width - this.image.SpriteWidth)/2f;
            }
            if (this.CenterVertically) {
                this.innerRect.y += (this.innerRect.height - this.image.SpriteHeight)/2f;
            }
            this.innerRect.x += this.TextureOffsetX;
            this.innerRect.y += this.TextureOffsetY;
            // Only the rounded top-left corner of this sprite-sized rectangle is passed to
            // DrawImage.
            this.innerRect.height = this.image.SpriteHeight;
            this.innerRect.width = this.image.SpriteWidth;
            Game.Instance.renderer.DrawImage(this.image,
                Mathf.RoundToInt(this.innerRect.x), Mathf.RoundToInt(this.innerRect.y),
                ColorMath.White, ShaderType.Normal, 0f, 0f, DrawFrom.UpperLeftScreen, DrawLayer);
        }
    }

    /// <summary>
    /// Left empty; all drawing goes through RenderNonGUI.
    /// </summary>
    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft) {
    }
}
