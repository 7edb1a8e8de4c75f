/*
 * Draws a scrollable list of labelled horizontal bars. The list is sorted so the largest value
 * comes first, and each bar's length is scaled against that largest value. Callers fill it through
 * AddItem. Each RenderNonGUI pass sorts the items, lays out one row per item, writes every row's
 * on-screen rectangle into its data point, and passes the total content height to the embedded
 * scrollbar on the next pass. OnInput then hit-tests the mouse against those recorded rows and
 * queues the click delegate through the GUI manager, while mouse-over calls fire directly from the
 * render pass.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
///   For monitoring things like health and mana, mostly.
/// </summary>
public class ZenmevelHorizontalBarGraph : AbstractZenmevelControl {
    /// <summary>
    /// Re-sorted in place by every draw. Data points are class instances, so each draw writes row
    /// bounds straight into the caller's objects.
    /// </summary>
    private List<BarGraphDataPoint> items = new List<BarGraphDataPoint>();
    public int LabelAreaWidth;
    public Sprite9PartMeshDefinition Style;
    /// <summary>
    /// Vertical gap above the first row. It is also added to the content height used for scrolling.
    /// </summary>
    public int TopOffsetY = 12;
    public bool NeverShowScrollbar;
    /// <summary>
    /// One-shot request that the next draw honours and clears, and only while the scrollbar is
    /// allowed.
    /// </summary>
    public bool ScrollToBottomOnNextDraw;

    private ZenmevelButtonSetItemClicked<BarGraphDataPoint> itemClickedDelegate;
    private ZenmevelButtonSetItemMouseoverDelegate<BarGraphDataPoint> itemMouseoverDelegate;

    private bool resetScrollPositionNext;
    public ZenmevelScrollbarVertical Scrollbar;

    public ZenmevelHorizontalBarGraph() {
        this.Scrollbar = new ZenmevelScrollbarVertical();
    }
    public void AddItem( BarGraphDataPoint NewItem ) { items.Add( NewItem ); }
    public void ClearItems() { items.Clear(); }
    public void SetItemClickedDelegate( ZenmevelButtonSetItemClicked<BarGraphDataPoint> NewItemClickedDelegate ) {
        itemClickedDelegate = NewItemClickedDelegate;
    }
    public void SetItemMouseoverDelegate( ZenmevelButtonSetItemMouseoverDelegate<BarGraphDataPoint> NewItemMouseoverDelegate ) {
        itemMouseoverDelegate = NewItemMouseoverDelegate;
    }
    public void ResetScrollPosition() {
        resetScrollPositionNext = true; //due to some wacky timing, this has to be set at the start of the next draw call
    }

    /// <summary>
    /// Time.time of the last click that landed on a row; a second hit within 0.3 seconds of it is
    /// reported as a double click.
    /// </summary>
    private float lastClicked = 0f;
    public override void OnPreShow() {
        Scrollbar.OnPreShow();
    }
    public override void OnInput( Vector3 MousePositionFromTopLeft ) {
        // A click counts only on a mouse-down inside the bounds recorded by the last draw, and
        // only when a click delegate is set.
        if ( this.CanReceiveMouseInput && this.IsEnabled && ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse && this.itemClickedDelegate != null && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.mouseDown && lastAdjustedScreenBounds.Contains( MousePositionFromTopLeft ) ) {
            bool double_click = false;
            if ( Time.time - lastClicked < 0.3f ) { //don't count it as a double click if it's been too long
                double_click = true;
            }
            bool click_hit = false;
            // Every row whose recorded bounds contain the mouse queues the delegate. The last flag
            // passed is true for a right click.
            for ( int i = 0, count = items.Count; i < count; i++ ) {
                BarGraphDataPoint data = items[i];
                if ( data.LastAdjustedScreenBounds.Contains( MousePositionFromTopLeft ) ) {
                    click_hit = true;
                    ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled<BarGraphDataPoint>( this.itemClickedDelegate, data, double_click,
                        ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right );
                }
            }
            if ( click_hit )
                lastClicked = Time.time;
        }
        // The scrollbar receives input even when no click delegate is set.
        if ( !this.NeverShowScrollbar )
            Scrollbar.OnInput( MousePositionFromTopLeft );
    }
    public override void HandleMouseWheel( float MouseWheelDelta ) {
        Scrollbar.HandleMouseWheel( MouseWheelDelta );
    }

    public int OverridingHeightForEmptyLines = 0;
    /// <summary>
    /// Content height built by the last draw (rows plus TopOffsetY twice), read at the start of the
    /// next draw to size the scroll range.
    /// </summary>
    public float LastMaxInnerY = 0f;
    public Rect lastAdjustedScreenBounds;
    public override void RenderNonGUI( UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
        DelayedRenderer.RegisterControlForInputInLayer( DrawLayer, this );

        Rect innerRect = this.GetBounds( ParentBounds );
        lastAdjustedScreenBounds = innerRect;
        bool includes_mouse = lastAdjustedScreenBounds.Contains( MousePositionFromTopLeft );

        if ( this.Style != null )
            R.Draw9PartSprite( this.Style, Mathf.RoundToInt( innerRect.x ), Mathf.RoundToInt( innerRect.y ), Mathf.RoundToInt( innerRect.width ), Mathf.RoundToInt( innerRect.height ),
                              true, DrawIn.ScreenUnits, DrawColor, DrawLayer );
        // lastX and lastY below stay offsets inside the control, since they are later added to
        // innerRect.x and innerRect.y.
        float scrollbarWidth = 0;
        float rectY = 0;
        if ( !NeverShowScrollbar ) {
            if ( ScrollToBottomOnNextDraw ) {
                this.Scrollbar.CurrentScrollingOffset = this.Scrollbar.MaxScrollingOffset;
                ScrollToBottomOnNextDraw = false;
            }
            if ( resetScrollPositionNext ) {
                this.Scrollbar.CurrentScrollingOffset = 0;
                resetScrollPositionNext = false;
            }

            // Uses the height from the previous draw, since LastMaxInnerY is rebuilt below. For
            // example, ten 20-pixel rows with TopOffsetY 12 give 12 + 200 + 12 = 224, so a
            // 150-pixel-tall control can scroll 74 pixels. A result of zero or less means all rows
            // fit.
            Scrollbar.MaxScrollingOffset = LastMaxInnerY - this.childBounds.height;
            this.Scrollbar.RenderNonGUI( R, DrawLayer, DrawColor, lastAdjustedScreenBounds, EffectiveScrollPosition, MousePositionFromTopLeft );
        }
        rectY += TopOffsetY;

        float lastX = scrollbarWidth;
        float lastY = rectY;
        float width = innerRect.width - 26;

        LastMaxInnerY = 0f;

        float MinScrollingAreaY = innerRect.y + TopOffsetY;
        float MaxScrollingAreaY = innerRect.yMax;

        // Sorts by descending Value so that items[0] holds the largest value, which the bar
        // lengths below are scaled against. Equal values are ordered by their position in the
        // list.
        items.Sort( ( BarGraphDataPoint Left, BarGraphDataPoint Right ) => {
            if ( Left.Value != Right.Value )
                return Right.Value.CompareTo( Left.Value );
            return items.IndexOf( Left ).CompareTo( items.IndexOf( Right ) );
        } );
        // When the largest value is 0 or below, the maxValue > 0 test further down draws
        // zero-width bars instead of dividing by it.
        int maxValue = items.Count > 0 ? items[0].Value : 0;
        int index = 0;
        for ( int i = 0; i < items.Count; i++ ) {
            BarGraphDataPoint data = items[i];
            string label = data.Label;
            ZenmevelSize size = R.MeasureSpriteText( label, data.LabelFont, data.LabelFontSize );
            // Each row is as tall as its LineImage sprite, and rows stack with no gap.
            Rect worldBoundingRect = new Rect( innerRect.x + lastX, innerRect.y + lastY, width, data.LineImage.SpriteHeight );
            // Recorded before the scroll shift, so it measures unscrolled content height.
            LastMaxInnerY = lastY + worldBoundingRect.height;
            if ( !NeverShowScrollbar )
                worldBoundingRect.y -= Scrollbar.CurrentScrollingOffset;
            float topItself = worldBoundingRect.xMin;
            float leftItself = worldBoundingRect.yMin;
            float halfHeight = worldBoundingRect.height / 2f;
            if ( halfHeight > 18f )
                halfHeight = 18f; //If this is too big, it has a very bad fade alpha
            // Rows whose top lies more than halfHeight outside the visible band are not drawn, but
            // their bounds are still recorded below.
            if ( Scrollbar.CalculateShouldDrawElementAtAll( leftItself, halfHeight, MinScrollingAreaY, MaxScrollingAreaY ) ) {
                Color textColor = ColorMath.White;
                textColor.a = Scrollbar.CalculateFadeColorAlpha( leftItself, halfHeight, MinScrollingAreaY, MaxScrollingAreaY );

                // Labels end at LabelAreaWidth, so they are right-aligned using the width measured
                // with the row's font and size.
                if ( label.Length > 0 )
                    R.DrawSpriteText( label, Mathf.RoundToInt( topItself + this.LabelAreaWidth - size.Width ), Mathf.RoundToInt( leftItself ), data.LabelFontSize, ColorMath.White, data.LabelFont, DrawIn.ScreenUnits, DrawLayer );

                // Bar length is Value over maxValue times the space right of the label area. For
                // example, a value of 50 with a max of 200, a 300-wide control and a 100-wide
                // label area gives 0.25 × 200 = 50 pixels.
                int lineWidth = maxValue > 0 ? Mathf.RoundToInt( ((float)data.Value / (float)maxValue) * ( childBounds.width - LabelAreaWidth ) ) : 0;
                R.DrawImage(data.LineImage, Mathf.RoundToInt(topItself + this.LabelAreaWidth), Mathf.RoundToInt( leftItself ), ColorMath.White, ShaderType.Normal, 0, 0, false, false, 0, 0, lineWidth, data.LineImage.SpriteHeight, false, UVUseType.ExtendedStretched, DrawFrom.UpperLeftScreen, DrawLayer);
            }

            index++;
            lastY += worldBoundingRect.height;

            // OnInput hit-tests against these scrolled bounds, so clicks follow what was last
            // drawn.
            data.LastAdjustedScreenBounds = worldBoundingRect;

            // Fires during drawing, once per draw for each row under the mouse.
            if ( CanReceiveMouseInput && includes_mouse && itemMouseoverDelegate != null && worldBoundingRect.Contains( MousePositionFromTopLeft ) ) {
                itemMouseoverDelegate( data );
            }
        }
        // Adds the top offset a second time as bottom padding.
        LastMaxInnerY += TopOffsetY;
    }

    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) { }

    /// <summary>
    /// Scrolls and returns true only when the mouse is inside the last drawn bounds; otherwise it
    /// returns false without scrolling.
    /// </summary>
    public override bool HandleMouseWheel( float MouseWheelDelta, UnityEngine.Vector2 MousePositionFromTopLeftIncludingScrollOffsetCurrent ) {
        if ( !lastAdjustedScreenBounds.Contains( MousePositionFromTopLeftIncludingScrollOffsetCurrent ) )
            return false;

        this.Scrollbar.HandleMouseWheel( MouseWheelDelta );
        return true;
    }
}

/// <summary>
/// One bar row. Value sets its rank and bar length, LineImage supplies the bar sprite and the row
/// height, and LastAdjustedScreenBounds is rewritten by each draw for hit-testing.
/// </summary>
public class BarGraphDataPoint {
    public Rect LastAdjustedScreenBounds;
    public string Label;
    public BitmapFontType LabelFont;
    public float LabelFontSize;
    public Color InnerColor;
    public object Tag;
    public int Value;
    public GameImage LineImage;
}
