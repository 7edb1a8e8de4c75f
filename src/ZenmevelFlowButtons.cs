/*
 * Lays out a list of TextLine items as fixed-size cells that flow left to right and wrap into
 * rows, over a background box with a vertical scrollbar. RenderNonGUI positions every cell, draws
 * those in view with box, text, secondary text, image and overlay, fires the mouseover delegate
 * for the hovered cell and stores each cell's screen rectangle on its item. OnInput hit-tests
 * clicks against those stored rectangles, so input uses the layout from the previous render. The
 * content height measured in one render sets the scrollbar range at the start of the next.
 */
using UnityEngine;  // For Unity engine functions/structs like Rect, Color, etc.
using System;

//Left aligns in flows of width ItemWidth.  So it's good with a continuous list of symbols for capturing clicks, or just as a generic
//group of number of items.  Use SecondaryFont to specify a song name that should be right-aligned with the Normal Font.  Everything else will be consumed by the first.
public class ZenmevelFlowButtons : AbstractZenmevelControl{

    public bool CenterTextVertically = false;

    public bool RightAlignSecondaryText = false;

    public bool NeverShowScrollbar;

    public bool ScrollToBottomOnNextDraw;

    public Sprite9PartMeshDefinition BackgroundStyle = Game.defPanelTextWhite;

    public Sprite9PartMeshDefinition HighlightedItemStyle = Game.defButtonClear;

    public Sprite9PartMeshDefinition NonHighlightedItemStyle = Game.defButtonClear;

    /// <summary>
    /// Index into the item list drawn with the highlighted style; -1, or any index outside the
    /// list, highlights nothing.
    /// </summary>
    public int HighlightedIndex = -1;

    private ZenmevelButtonSetItemClicked<TextLine> itemClickedDelegate;
    private ZenmevelButtonSetItemMouseoverDelegate<TextLine> itemMouseoverDelegate;
    private ZenmevelLackOfMouseoverActivityDelegate lackOfMouseoverActivityDelegate;
    /// <summary>
    /// Set by ResetScrollPosition and consumed at the start of the next RenderNonGUI.
    /// </summary>
    private bool resetScrollPositionNext;

    private readonly System.Collections.Generic.List<TextLine> items = new System.Collections.Generic.List<TextLine> ();
    public ZenmevelScrollbarVertical Scrollbar;
    public int SpacingBetweenRowsY = 0;
    public ZenmevelPoint TextOffset = ZenmevelPoint.ZeroZeroPoint;
    public ZenmevelPoint SecondaryTextOffset = ZenmevelPoint.ZeroZeroPoint;
    public ZenmevelPoint ImageOffset = ZenmevelPoint.ZeroZeroPoint;
    public float ImageScale = 1f;

    public BitmapFontType SecondaryFontType = BitmapFontType.ZektonWhiteBold;
    public float SecondaryFontCharacterSize = 12f;
    public bool CenterTextHorizontally = true;
    public bool CenterSecondaryTextHorizontally = true;
    public bool CenterSecondaryTextVertically = true;
    /// <summary>
    /// Every cell uses ItemWidth by ItemHeight; a row holds as many cells as fit in the control
    /// width minus 26 for the scrollbar.
    /// </summary>
    public int ItemWidth = 64;
    public int ItemHeight = 64;
    /// <summary>
    /// Space above the first row; it is added once more to LastMaxInnerY at the end of each render.
    /// </summary>
    public int TopOffsetY = 12;
    public int OverridingHeightForEmptyLines = 0;
    /// <summary>
    /// With TopOffsetY 12 and two 64-high rows without spacing this ends a render as 12 + 128 + 12
    /// = 152.
    /// </summary>
    public float LastMaxInnerY = 0;
    /// <summary>
    /// Time.time of the last click that hit an item, for double-click detection.
    /// </summary>
    private float lastClicked;
    /// <summary>
    /// Bounds from the last RenderNonGUI; OnInput and the bounded HandleMouseWheel test the pointer
    /// against it.
    /// </summary>
    private Rect lastAdjustedScreenBounds;

    public ZenmevelFlowButtons(){
        this.Scrollbar = new ZenmevelScrollbarVertical();
    }

    /// <summary>
    /// Copies the given items into the control's own list, with null giving an empty list; images
    /// and overlays of items set here are asked to load, which AddItem does not do.
    /// </summary>
    public void SetItems( System.Collections.Generic.IEnumerable<TextLine> Items ) {
        this.items.Clear();
        if ( Items != null ) {
            this.items.AddRange( Items );
        }

        for ( int i = 0; i < this.items.Count; i++ ) {
            TextLine t = this.items[ i ];
            if ( t.Image != null ) {
                t.Image.CheckIfNeedsToLoad();
            }
            if ( t.OverlayImage != null ) {
                t.OverlayImage.CheckIfNeedsToLoad();
            }
        }
    }

    /// <summary>
    /// Returns the live list, so changes made through it show in the next render and hit test.
    /// </summary>
    public System.Collections.Generic.List<TextLine> GetItems() {
        return this.items;
    }

    public void AddItem( TextLine NewItem ) {
        this.items.Add( NewItem );
    }

    public void ClearItems() {
        this.items.Clear();
    }

    /// <summary>
    /// Removes only the first matching entry if the item appears more than once.
    /// </summary>
    public void RemoveItem( TextLine ItemToRemove ) {
        if ( this.items.Contains( ItemToRemove ) ) {
            this.items.Remove( ItemToRemove );
        }
    }

    public void SetItemClickedDelegate(ZenmevelButtonSetItemClicked<TextLine> NewItemClickedDelegate) {
        this.itemClickedDelegate = NewItemClickedDelegate;
    }

    public void SetItemMouseoverDelegate(ZenmevelButtonSetItemMouseoverDelegate<TextLine> NewItemMouseoverDelegate) {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }

    public void SetLackOfMouseoverActivityDelegate(ZenmevelLackOfMouseoverActivityDelegate NewDelegate) {
        this.lackOfMouseoverActivityDelegate = NewDelegate;
    }

    public void ResetScrollPosition() {
        this.resetScrollPositionNext = true;
    }

    public override void OnPreShow() {
        this.Scrollbar.OnPreShow();
    }

    public override void OnInput(Vector3 MousePositionFromTopLeft) {
        // A disabled control ignores clicks and also forwards no input to the scrollbar.
        if ( !this.IsEnabled ) return;
        // The mouse-down must land inside the control, which keeps out cells scrolled fully
        // outside it, whose stored rectangles lie beyond its bounds.
        if ( this.CanReceiveMouseInput &&
                 ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse &&
                 this.itemClickedDelegate != null && 
                 ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown && 
                 this.lastAdjustedScreenBounds.Contains( MousePositionFromTopLeft ) 
            ) {
            bool isDoubleClick = false;
            // Clicks at 10.0 and 10.2 seconds count as a double click; at 10.0 and 10.4 they do
            // not.
            if ( Time.time - this.lastClicked < 0.3 ) {
                isDoubleClick = true;
            }

            bool isMouseOver = false;
            // Each item whose stored rectangle contains the pointer gets its own queued delegate
            // call.
            for ( int i = 0; i < this.items.Count; i++ ) {
                TextLine t = this.items[ i ];
                if ( t.LastAdjustedScreenBounds.Contains( MousePositionFromTopLeft ) ) {
                    isMouseOver = true;
                    ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( this.itemClickedDelegate, t, isDoubleClick,
                        ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right );
                }
            }
            // The timer restarts only when an item was hit, so clicks on gaps between cells do not
            // start a double click.
            if ( isMouseOver ) {
                this.lastClicked = Time.time;
            }
        }

        if ( !this.NeverShowScrollbar ) {
            this.Scrollbar.OnInput(MousePositionFromTopLeft);
        }
    }

    /// <summary>
    /// Only this method updates the control bounds, item rectangles and content height, so OnInput
    /// can hit nothing before it has run.
    /// </summary>
    public override void RenderNonGUI( UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft) {
        bool render = false;
		DelayedRenderer.RegisterControlForInputInLayer(DrawLayer, this);
        Rect LocalBounds = this.GetBounds(ParentBounds);
        this.lastAdjustedScreenBounds = LocalBounds;
        bool MouseIsOverThis = this.lastAdjustedScreenBounds.Contains(MousePositionFromTopLeft);
        float x = 0;
        float y = 0;
        // Uses the range from the previous render, since MaxScrollingOffset is updated further
        // down; if both flags are set, the reset to 0 below wins because it runs second.
        if ( this.ScrollToBottomOnNextDraw ) {
            this.Scrollbar.CurrentScrollingOffset = this.Scrollbar.MaxScrollingOffset;
            this.ScrollToBottomOnNextDraw = false;
            ZenmevelDebugging.ZenmevelDebugLogSingleLine( "reset 1", Verbosity.Displayed );
        }
        if ( this.resetScrollPositionNext ) {
            this.Scrollbar.CurrentScrollingOffset = 0;
            this.resetScrollPositionNext = false;
            ZenmevelDebugging.ZenmevelDebugLogSingleLine( "reset 2", Verbosity.Displayed );
        }
        if ( this.BackgroundStyle != null ) {
            R.Draw9PartSprite( this.BackgroundStyle, Mathf.RoundToInt(LocalBounds.x), Mathf.RoundToInt(LocalBounds.y), 
                     Mathf.RoundToInt(LocalBounds.width), Mathf.RoundToInt(LocalBounds.height), true, DrawIn.ScreenUnits, DrawColor, DrawLayer );
        }
        // Content height from the last render minus the visible height: 152 of content in a
        // control 100 high gives a range of 52.
        this.Scrollbar.MaxScrollingOffset = this.LastMaxInnerY - this.childBounds.height;
        this.Scrollbar.RenderNonGUI( R, DrawLayer, DrawColor, lastAdjustedScreenBounds, EffectiveScrollPosition, MousePositionFromTopLeft );
        y += this.TopOffsetY;
        float initialOffsetX = x;
        float initialOffsetY = y;
        float researchNetworkWidthMinusScrollbarSize =
            LocalBounds.width - 26; //26 is the size of the scrollbar...  Eventually we should make this an actual element of the scrollbar.
		this.LastMaxInnerY = 0;
        // Edges passed to the scrollbar, which decides from them whether each cell is drawn and
        // how faded.
        float topBorder = LocalBounds.y + this.TopOffsetY;
        float bottomBorder = LocalBounds.yMax;
        int row = 0;
        Rect itemRect;
        TextLine item;
        Color fadeColor = ColorMath.White;
        for ( int i = 0; i < this.items.Count; i++ ) {
            item = this.items[ i ];
            itemRect = new Rect(LocalBounds.x + x, LocalBounds.y + y, this.ItemWidth, this.ItemHeight);
            // Taken before the scroll offset is applied, so after the loop it holds the bottom of
            // the last cell in content coordinates.
            this.LastMaxInnerY = y + itemRect.height;
            if (!this.NeverShowScrollbar)
            {
                itemRect.y -= this.Scrollbar.CurrentScrollingOffset;
            }
            // Cells fully above or below the control are not drawn but still get their rectangle
            // stored and mouseover checked below.
            if (lastAdjustedScreenBounds.y <= itemRect.yMax && lastAdjustedScreenBounds.yMax > itemRect.yMin ) {
                float halfHeight = itemRect.height/2;
                if (this.Scrollbar.CalculateShouldDrawElementAtAll(itemRect.y, halfHeight, topBorder, bottomBorder)) {
                    fadeColor.a = this.Scrollbar.CalculateFadeColorAlpha(itemRect.y, halfHeight, topBorder, bottomBorder);
                    // An item's own highlighted or normal style overrides the control-wide one;
                    // with neither set, the cell gets no box.
                    if ( this.HighlightedIndex == i && ( this.HighlightedItemStyle != null || item.defHighlighted != null ) ) {
                        R.Draw9PartSprite(item.defHighlighted == null ? this.HighlightedItemStyle : item.defHighlighted,
                            Mathf.RoundToInt(itemRect.x), Mathf.RoundToInt(itemRect.y),
                            Mathf.RoundToInt(itemRect.width), Mathf.RoundToInt(itemRect.height),
                            true, DrawIn.ScreenUnits, DrawColor * fadeColor, DrawLayer);
                    }
                    else {
                        if (this.NonHighlightedItemStyle != null || item.defNormal != null)
                        {
							R.Draw9PartSprite(item.defNormal == null ? this.NonHighlightedItemStyle : item.defNormal,
									Mathf.RoundToInt(itemRect.x), Mathf.RoundToInt(itemRect.y),
									Mathf.RoundToInt(itemRect.width), Mathf.RoundToInt(itemRect.height),
									true, DrawIn.ScreenUnits, DrawColor * fadeColor, DrawLayer);
                        } 
                    }

                    if (item.DrawnText != string.Empty && item.DrawnText != null) {
                        //Artificially decreasing the size by a few pixels overall because we aren't entirely sure how to shrink the symbols that we ARE having trouble getting accurately measured
                        ZenmevelGUIManager.Instance.DrawSpriteTextViaRenderer(
                            new Rect(itemRect.x + this.TextOffset.X, itemRect.y + this.TextOffset.Y, itemRect.width - 2,
                                itemRect.height),
                            item.DrawnText, item.DrawnFontType, item.DrawnFontCharacterSize,
                            this.CenterTextHorizontally, this.CenterTextVertically, item.InnerColor * DrawColor * fadeColor, DrawLayer);
                    }

                    if (item.SecondaryText.Length > 0) {
                        float secX = itemRect.x + this.SecondaryTextOffset.X;
                        // The text ends 20 pixels before the cell's right edge: a cell ending at
                        // 164 with text 30 wide starts it at 114, and horizontal centering is
                        // turned off.
                        if ( this.RightAlignSecondaryText ) {
                            ZenmevelSize measureVal = R.MeasureSpriteText( item.SecondaryText,
                                this.SecondaryFontType, this.SecondaryFontCharacterSize );
                            secX =  itemRect.xMax - measureVal.Width - 20;

                        }

                        ZenmevelGUIManager.Instance.DrawSpriteTextViaRenderer(
                            new Rect(secX, itemRect.y + this.SecondaryTextOffset.Y, itemRect.width - 2,
                                itemRect.height),
                            item.SecondaryText, this.SecondaryFontType, this.SecondaryFontCharacterSize,
                            this.CenterTextHorizontally && !this.RightAlignSecondaryText, this.CenterTextVertically, item.InnerColor * DrawColor * fadeColor, DrawLayer);
                    }

                    if (item.Image != null) {
                        // The image is centered on an axis only when the primary text is centered
                        // on that axis, then shifted by ImageOffset and scaled by ImageScale.
                        float imgXOffset = this.CenterTextHorizontally ? (itemRect.width / 2) - (item.Image.SpriteWidth / 2) : 0;
                        float imgYOffset = this.CenterTextVertically ? (itemRect.height / 2) - (item.Image.SpriteHeight / 2) : 0;
                        // A positive HueShift selects the hue-shift shader for this image; zero or
                        // below draws it normally.
                        if (item.HueShift > 0)
                        {
                            R.NextHueShift = item.HueShift;
                        }
                        Game.Instance.renderer.DrawImageScaled(item.Image, Mathf.RoundToInt(itemRect.x + imgXOffset + this.ImageOffset.X), Mathf.RoundToInt(itemRect.y + imgYOffset + this.ImageOffset.Y), DrawColor * fadeColor, item.HueShift > 0 ? ShaderType.HueShift : ShaderType.Normal, 0, 0, this.ImageScale, DrawFrom.UpperLeftScreen,DrawLayer );
                    }
                    if (item.OverlayImage != null) {
                        // Centered horizontally like the image, but always at the cell's top and
                        // without ImageOffset.
                        float imgXOffset = this.CenterTextHorizontally ? (itemRect.width / 2) - (item.OverlayImage.SpriteWidth / 2) : 0;
                        float imgYOffset = 0;
                        Game.Instance.renderer.DrawImageScaled(item.OverlayImage, Mathf.RoundToInt(itemRect.x + imgXOffset), Mathf.RoundToInt(itemRect.y + imgYOffset), DrawColor * fadeColor, ShaderType.Normal, 0, 0, this.ImageScale, DrawFrom.UpperLeftScreen, DrawLayer);
                    }
                }
            }
            x += itemRect.width;
            // With a control 226 wide the limit is 200: after three 64-wide cells x + 64 = 256
            // reaches it, so rows hold three; a row always gets at least one cell, since the check
            // follows placement.
            if ( x + itemRect.width >= researchNetworkWidthMinusScrollbarSize ) {
                x = initialOffsetX;
                row++;
                y += itemRect.height;
                y += this.SpacingBetweenRowsY;
            }
            // Includes the scroll offset, so OnInput hit-tests where the cell was drawn.
            item.LastAdjustedScreenBounds = itemRect;
            // Fires only while the pointer is also inside the control; any hit marks this render
            // as having mouseover activity.
            if ( this.CanReceiveMouseInput && MouseIsOverThis && this.itemMouseoverDelegate != null && itemRect.Contains(MousePositionFromTopLeft) ) {
                itemMouseoverDelegate.Invoke(item);
                render = true;
            }
        }
        // Runs on each render with no hovered cell, including every render when no mouseover
        // delegate is set.
        if (render == false && this.lackOfMouseoverActivityDelegate != null) {
            this.lackOfMouseoverActivityDelegate.Invoke();
        }

        this.LastMaxInnerY += this.TopOffsetY;
        }

    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft) {
        
    }

    /// <summary>
    /// Scrolls only when the pointer is inside the last drawn bounds, and returns whether it did.
    /// </summary>
    public override bool HandleMouseWheel( float MouseWheelDelta, Vector2 MousePositionFromTopLeftIncludingScrollOffsetCurrent) {
		if (!this.lastAdjustedScreenBounds.Contains(MousePositionFromTopLeftIncludingScrollOffsetCurrent)) {
			return false;
		}
		this.Scrollbar.HandleMouseWheel (MouseWheelDelta);
		return true;
	}

    /// <summary>
    /// Scrolls wherever the pointer is.
    /// </summary>
    public override void HandleMouseWheel( float MouseWheelDelta ) {
		this.Scrollbar.HandleMouseWheel (MouseWheelDelta);
	}
}
