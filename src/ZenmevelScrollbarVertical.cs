/*
 * Draws a vertical track with a thumb near the right edge of its parent. Dragging and mouse-wheel
 * input become CurrentScrollingOffset, which is clamped between 0 and MaxScrollingOffset in
 * content pixels. The owner sets MaxScrollingOffset and reads the offset back. RenderNonGUI sizes
 * the thumb from the ratio of visible to total height and stores the thumb's travel and the input
 * rectangle that OnInput uses, so a drag works only after a draw. Two helpers let owners decide
 * whether a scrolled element should be drawn at all and how much to fade it near the edges.
 */
using System;

using UnityEngine;

/// <summary>
/// Vertical bar that you can drag patches up and down.
/// </summary>
public class ZenmevelScrollbarVertical : AbstractZenmevelControl {
    public bool IsMouseDown = false;
    public float CurrentScrollingOffset;
    public float MaxScrollingOffset;

    public ZenmevelScrollbarVertical() {
        // Default track width 2 and top inset 6; the draw pass sets x and height itself.
        this.childBounds.width = 2;
        this.childBounds.y = 6;
    }
    public override void OnPreShow() {
        IsMouseDown = false;
    }

    private Vector3 dragStartMousePositionFromTopLeft;
    private float dragStartCurrentScrollingOffset;
    public override void OnInput( Vector3 MousePositionFromTopLeft ) {
        if (!this.IsEnabled || !this.IsVisible)
            return;
        // Nothing to scroll, so no drag starts.
        if ( this.MaxScrollingOffset <= 0 ) return; //can't draw at all, don't waste time

        if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.mouseDown && !this.IsMouseDown && this.lastAdjustedScreenBoundsForInput.Contains( MousePositionFromTopLeft ) ) {
            IsMouseDown = true;
            dragStartMousePositionFromTopLeft = MousePositionFromTopLeft;
            dragStartCurrentScrollingOffset = this.CurrentScrollingOffset;
        }
        if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.mouseUp && this.IsMouseDown ) {
            IsMouseDown = false;
        }
        if ( this.IsMouseDown ) {
            float currentMouseOffset = MousePositionFromTopLeft.y - this.dragStartMousePositionFromTopLeft.y;
            // Mouse travel is scaled from thumb pixels to content pixels. With 100 pixels of thumb
            // travel and a maximum of 400, dragging 25 pixels adds 100.
            this.CurrentScrollingOffset = dragStartCurrentScrollingOffset + currentMouseOffset / this.lastMaxThumbOffset * this.MaxScrollingOffset;
            
            if ( this.CurrentScrollingOffset < 0 ) this.CurrentScrollingOffset = 0;
            if ( this.CurrentScrollingOffset > this.MaxScrollingOffset ) this.CurrentScrollingOffset = this.MaxScrollingOffset;

            ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();
        }
    }

    public override void HandleMouseWheel( float MouseWheelDelta ) {
        // Each wheel unit moves 30 pixels, and a positive delta scrolls toward the top.
        this.CurrentScrollingOffset -= MouseWheelDelta * 30;
        if ( this.CurrentScrollingOffset < 0 ) this.CurrentScrollingOffset = 0;
        if ( this.CurrentScrollingOffset > this.MaxScrollingOffset ) this.CurrentScrollingOffset = this.MaxScrollingOffset;
    }

    public bool DidRenderOnLastAttempt = false;
    private Rect lastAdjustedScreenBoundsForInput;
    private float lastMaxThumbOffset = 0f;
    public override void RenderNonGUI( UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
        DidRenderOnLastAttempt = false;
        if ( !this.IsEnabled || !this.IsVisible )
            return;

        // Clamping comes first, so the offset stays valid even when the bar is not drawn. A
        // maximum of zero or less leaves the offset at 0.
        if ( this.CurrentScrollingOffset > this.MaxScrollingOffset ) this.CurrentScrollingOffset = this.MaxScrollingOffset;
        if ( this.CurrentScrollingOffset < 0 ) this.CurrentScrollingOffset = 0;
        if ( this.MaxScrollingOffset <= 0 || ParentBounds.height <= 0 ) return; //can't draw at all, don't waste time

        // The bar sits 6 pixels in from the parent's right edge and is 12 pixels shorter than the
        // parent.
        this.childBounds.x = ParentBounds.width - this.childBounds.width - 6;
        this.childBounds.height = ParentBounds.height - 6 - 6;
        Rect worldBoundingRect = this.GetBounds(ParentBounds);
        this.lastAdjustedScreenBoundsForInput = worldBoundingRect;
        // The input area reaches 6 pixels beyond the drawn track on either side.
        this.lastAdjustedScreenBoundsForInput.x -= 6;
        this.lastAdjustedScreenBoundsForInput.width += 12;

        R.Draw9PartSprite( Game.defVerticalScrollbar, Mathf.RoundToInt( worldBoundingRect.x ), Mathf.RoundToInt( worldBoundingRect.y ), Mathf.RoundToInt( worldBoundingRect.width ), Mathf.RoundToInt( worldBoundingRect.height ),
                          true, DrawIn.ScreenUnits, DrawColor, DrawLayer );
        worldBoundingRect.y += 1;
        worldBoundingRect.height -= 2;
        worldBoundingRect.width -= 1;
        // The thumb's share of the track equals visible height over total content height. For
        // example, a 200-tall parent with a maximum of 200 gives a thumb half the track's height.
        float percentageTall = ParentBounds.height / ( this.MaxScrollingOffset + ParentBounds.height );
        float thumbHeight = worldBoundingRect.height * percentageTall;
        // Stored so that OnInput can scale drags.
        this.lastMaxThumbOffset = worldBoundingRect.height - thumbHeight;
        float thumbOffset = this.lastMaxThumbOffset * ( CurrentScrollingOffset / MaxScrollingOffset );
        if ( thumbOffset > this.lastMaxThumbOffset )
            thumbOffset = this.lastMaxThumbOffset;
        R.Draw9PartSprite( Game.defVerticalScrollbarThumb, Mathf.RoundToInt( worldBoundingRect.x ), Mathf.RoundToInt( worldBoundingRect.y + thumbOffset ),
                Mathf.RoundToInt( worldBoundingRect.width ), Mathf.RoundToInt( thumbHeight ),
                true, DrawIn.ScreenUnits, DrawColor, DrawLayer );
        DidRenderOnLastAttempt = true;
    }

    //Used in cases like the bullet list on a ship tooltip, where we know that either we're going to fade the text out and not draw it at all,
    //or not bother drawing the fading text at all
    public bool CalculateShouldDrawElementAtAll( float buttonRectY, float HalfHeight, float MinScrollingAreaY, float MaxScrollingAreaY ) {
        // True when the element's top lies within HalfHeight of the visible band.
        return buttonRectY + HalfHeight > MinScrollingAreaY &&
            buttonRectY - HalfHeight < MaxScrollingAreaY;
    }
    /// <summary>
    /// Alpha drops linearly over HalfHeight as an element crosses an edge, and at the bottom the
    /// element's full height of two half heights is measured against the band's end. With
    /// HalfHeight 10 and the band starting at 100, a top at 95 gives (10 − 5) / 10 = 0.5.
    /// </summary>
    public float CalculateFadeColorAlpha( float buttonRectY, float HalfHeight, float MinScrollingAreaY, float MaxScrollingAreaY ) {
        if ( buttonRectY < MinScrollingAreaY ) {
            return ( HalfHeight - ( MinScrollingAreaY - buttonRectY ) ) / HalfHeight;
        } else if ( buttonRectY + HalfHeight + HalfHeight > MaxScrollingAreaY ) {
            return ( HalfHeight - ( buttonRectY + HalfHeight + HalfHeight - MaxScrollingAreaY ) ) / HalfHeight;
        }
        return 1;
    }

    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) { }
}
