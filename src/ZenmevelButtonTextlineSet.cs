using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// A vertical list of text lines. Each line keeps its own last drawn rect, which is used for
/// clicks. Hover is checked while drawing.
/// </summary>
public class ZenmevelButtonTextlineSet : AbstractZenmevelControl {

    /// <summary>
    /// The style for this object
    /// </summary>
    public Sprite9PartMeshDefinition Style;

    public bool CenterTextHorizontally = true;
    public bool CenterTextVertically;
    public bool CenterSecondaryTextHorizontally = true;
    public bool CenterSecondaryTextVertically = true;

    public int SpacingBetweenItems = 0;

    /// <summary>
    /// For use in cases where we want text, and don't want ANY scrollbar involved at all, except to artificially constrain ourselves pot-and-kettle style
    /// </summary>
    public bool NeverShowScrollbar = false;
    
    public bool ScrollToBottomOnNextDraw = false;

    public Vector2 ImageOffset = new Vector2(0f, 0f);
    public Vector2 TextOffset = new Vector2(0f, 0f);
    public Vector2 SecondaryTextOffset = new Vector2(0f, 0f);

    public int TopOffsetY = 12;
    
    /// <summary>
    /// What method must I bind to to find out when this button is pressed?
    /// </summary>
    private ZenmevelButtonSetItemClicked<TextLine> itemClickedDelegate;

    /// <summary>
    /// What method do you want to execute whenever the mouse is over a given item?
    /// </summary>
    private ZenmevelButtonSetItemMouseoverDelegate<TextLine> itemMouseoverDelegate;

    private bool resetScrollPositionNext = false;

    /// <summary>
    /// The scrollbar for this object
    /// </summary>
    public ZenmevelScrollbarVertical Scrollbar;

    /// <summary>
    /// This variable lets me detect a doubleclick manually.
    /// </summary>
    private float lastClicked = 0f;
    
    /// <summary>
    /// When this is non-zero, it replaces the measured height of lines with empty text. Zero keeps
    /// the measured height.
    /// </summary>
    public int OverridingHeightForEmptyLines = 0;

    public float LastMaxInnerY;

    /// <summary>
    /// Where did I last draw this?  This doesn't work correctly if the button is in multiple spots... i dunno, that can't happen like this really
    /// </summary>
    public Rect lastAdjustedScreenBounds;

    /// <summary>
    /// List of the specific items to display
    /// </summary>
    private List<TextLine> items = new List<TextLine>();

    public ZenmevelButtonTextlineSet() : base() {
        Scrollbar = new ZenmevelScrollbarVertical();
    }

    #region Item Support Stuff        

    /// <summary>
    /// Sets all items in a new batch and clears everything else
    /// </summary>
    public void SetItems(IEnumerable<TextLine> Items) {
        this.items.Clear();
        if (Items != null) {
            this.items.AddRange(Items);
        }
    }

    public List<TextLine> GetItems() {
        return this.items;
    }
    
    public void AddItem(TextLine NewItem) {
        this.items.Add(NewItem);
    }
    public void PrependItem(TextLine NewItem) {
        this.items.Insert(0, NewItem);
    }
    public void ClearItems() {
        this.items.Clear();
    }

    public void RemoveItem(TextLine ItemToRemove) {
        if (this.items.Contains(ItemToRemove)) {
            this.items.Remove(ItemToRemove);
        }
    } 



    /// <summary>
    /// Sets the delegate to be called when an individual items is clicked
    /// </summary>
    public void SetItemClickedDelegate(ZenmevelButtonSetItemClicked<TextLine> NewItemClickedDelegate) {
        this.itemClickedDelegate = NewItemClickedDelegate;
    }

    /// <summary>
    /// Sets the delegate that is called when an individual item is moused over
    /// </summary>
    public void SetItemMouseoverDelegate(ZenmevelButtonSetItemMouseoverDelegate<TextLine> NewItemMouseoverDelegate) {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }
    #endregion

    #region Implementation of AbstractZenmevelControl

    /// <summary>
    /// Scrolls back to the top on next draw
    /// </summary>
    public void ResetScrollPosition() {
        resetScrollPositionNext = true;
    }
    public override void OnPreShow() {
        this.Scrollbar.OnPreShow();
    }
    public override void OnInput(Vector3 MousePositionFromTopLeft) {
        // Clicks are only processed when a click delegate is set. Without one the double-click
        // timer never changes.
        if (this.CanReceiveMouseInput
          && this.IsEnabled
          && ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse
          && this.itemClickedDelegate != null
          && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown
          && this.lastAdjustedScreenBounds.Contains( MousePositionFromTopLeft )) {
            bool isDoubleClick = false;
            if (Time.time - this.lastClicked < 0.3f) {
                isDoubleClick = true;
            }

            bool foundOne = false;
            // Uses each line's rect from the last draw. If the same line object appears twice,
            // both hits fire.
            foreach (TextLine item in this.items) {
                if (item.LastAdjustedScreenBounds.Contains(MousePositionFromTopLeft)) {
                    foundOne = true;
                    ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled<TextLine>(
                        this.itemClickedDelegate,
                        item,
                        isDoubleClick,
                        ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right);
                }
            }
            if (foundOne) {
                this.lastClicked = Time.time;
            }
        }
        if (!this.NeverShowScrollbar) {
            this.Scrollbar.OnInput(MousePositionFromTopLeft);
        }
    }

    /// <summary>
    /// This version of the wheel handler does not check the bounds; the overload taking a position
    /// does.
    /// </summary>
    public override void HandleMouseWheel(float MouseWheelDelta) {
        this.Scrollbar.HandleMouseWheel( MouseWheelDelta );
    }

    public override void RenderNonGUI(UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft) {
        DelayedRenderer.RegisterControlForInputInLayer( DrawLayer, this );

        Rect adjustedScreenBounds = this.GetBounds(ParentBounds);
        this.lastAdjustedScreenBounds = adjustedScreenBounds;
        bool includeMouseoverCode = lastAdjustedScreenBounds.Contains(MousePositionFromTopLeft);

        if (this.Style != null) {
            R.Draw9PartSprite(
                this.Style,
                Mathf.RoundToInt(adjustedScreenBounds.x),
                Mathf.RoundToInt(adjustedScreenBounds.y),
                Mathf.RoundToInt(adjustedScreenBounds.width),
                Mathf.RoundToInt(adjustedScreenBounds.height),
                true,
                DrawIn.ScreenUnits,
                DrawColor,
                DrawLayer);
        }

        // Offsets inside the control: its position is added once, when building innerRect.
        float scrollbarOffsetX = 0f;
        float scrollbarOffsetY = 0f;
        if (!this.NeverShowScrollbar) {
            // Scroll-to-bottom uses the MaxScrollingOffset from the previous frame. If both flags
            // are set, the reset to the top runs second and wins.
            if (ScrollToBottomOnNextDraw) {
                Scrollbar.CurrentScrollingOffset = Scrollbar.MaxScrollingOffset;
                ScrollToBottomOnNextDraw = false;
            }
            if (resetScrollPositionNext) {
                Scrollbar.CurrentScrollingOffset = 0;
                resetScrollPositionNext = false;
            }
            this.Scrollbar.MaxScrollingOffset = this.LastMaxInnerY - this.childBounds.height;
            this.Scrollbar.RenderNonGUI(R, DrawLayer, DrawColor, lastAdjustedScreenBounds, EffectiveScrollPosition, MousePositionFromTopLeft);
        }

        scrollbarOffsetY += this.TopOffsetY;
        float drawX = scrollbarOffsetX;
        float drawY = scrollbarOffsetY;


        float width = adjustedScreenBounds.width - 26;

        this.LastMaxInnerY = 0;

        float scrollYTop = adjustedScreenBounds.y + this.TopOffsetY;
        float scrollYBottom = adjustedScreenBounds.yMax;

        int count = 0;
        
        Rect innerRect;

        float x, y;
        TextLine item;
        int actualHeightOfItem;
        float innerElementHalfHeight;
        Color tempColor = ColorMath.White;


        for (int i = 0; i < this.items.Count; i++) {
            item = this.items[i];

            // Lines with empty text still take up height and advance drawY, but they are not
            // drawn.
            if (item.DrawnText != null && item.DrawnText.Length > 0) {
                actualHeightOfItem = item.TextSize.Height;
            } else if ( this.OverridingHeightForEmptyLines != 0 ) {
                actualHeightOfItem = this.OverridingHeightForEmptyLines;
            } else {
                actualHeightOfItem = item.TextSize.Height;
            }
            innerRect = new Rect(
                adjustedScreenBounds.x + drawX, 
                adjustedScreenBounds.y + drawY, 
                width, 
                (float)actualHeightOfItem );

            // Assigned rather than compared, since lines only move downward. The last line sets
            // the extent.
            this.LastMaxInnerY = drawY + innerRect.height;

            if (!this.NeverShowScrollbar) {
                innerRect.y -= this.Scrollbar.CurrentScrollingOffset;
            }

            if (item.DrawnText != null && item.DrawnText != string.Empty) {

                x = innerRect.xMin + this.TextOffset.x;
                y = innerRect.yMin + this.TextOffset.y;

                innerElementHalfHeight = innerRect.height / 2;
                if (innerElementHalfHeight > 18) {
                    innerElementHalfHeight = 18;
                }
                if (this.Scrollbar.CalculateShouldDrawElementAtAll(y, innerElementHalfHeight, scrollYTop, scrollYBottom)) {

                    tempColor.a = this.Scrollbar.CalculateFadeColorAlpha(y, innerElementHalfHeight, scrollYTop, scrollYBottom);
                    ZenmevelGUIManager.Instance.DrawSpriteTextViaRenderer(
                        new Rect(x, y, innerRect.width + 10, (float)innerRect.height), item.DrawnText,
                        item.DrawnFontType,
                        (float)item.DrawnFontCharacterSize,
                        this.CenterTextHorizontally,
                        this.CenterTextVertically,
                        item.InnerColor * DrawColor * tempColor,
                        DrawLayer);
                }
            }
            count++;

            drawY += innerRect.height + SpacingBetweenItems;
            // Stores the rect with the scroll shift applied, for drawn and empty lines alike.
            item.LastAdjustedScreenBounds = innerRect;
            if (this.CanReceiveMouseInput
              && includeMouseoverCode
              && this.itemMouseoverDelegate != null
              && innerRect.Contains(MousePositionFromTopLeft)) {
                this.itemMouseoverDelegate.Invoke(item);
            }
        }
        this.LastMaxInnerY += this.TopOffsetY;
    }

    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft) {

    }

    public override bool HandleMouseWheel(float MouseWheelDelta, Vector2 MousePositionFromTopLeftIncludingScrollOffsetCurrent) {
        if (!this.lastAdjustedScreenBounds.Contains(MousePositionFromTopLeftIncludingScrollOffsetCurrent)) {
            return false;
        }
        this.Scrollbar.HandleMouseWheel(MouseWheelDelta);
        return true;
    }
    #endregion
}
