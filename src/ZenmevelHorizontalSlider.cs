/*
 * Lets the user pick one entry from a list by dragging a thumb along a horizontal track, with the
 * chosen entry's text shown to its right. The selection is an index into the item list, where -1
 * means none. RenderNonGUI clamps that index into range, lays out the track and text areas and
 * stores their screen rectangles. While the button is held, OnInput maps the mouse x position
 * against those stored rectangles to a new index. The control must be drawn once before it reacts
 * to input, and lists of fewer than two items are never drawn.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Your standard arrow-dragged horizontal slider, that goes from one spot to another. Requires an item type, you can pass anything in.
/// </summary>
/// <typeparam name="ItemType">Whatever you want the slider slot values to represent</typeparam>
public class ZenmevelHorizontalSlider<ItemType> : AbstractZenmevelControl {
    private readonly List<ItemType> items = new List<ItemType>();
    /// <summary>
    /// -1 means no selection; drawing clamps the value into the valid index range.
    /// </summary>
    private int selectedIndex = -1;
    /// <summary>
    /// Track height in pixels; taller bounds centre the track vertically.
    /// </summary>
    public const float ONLY_SLIDER_HEIGHT = 12;
    /// <summary>
    /// Width reserved at the right for the value text.
    /// </summary>
    private int sliderValueDisplayWidth = 30;
    
    private ZenmevelHorizontalSliderSelectionChangedDelegate<ItemType> selectionChangedDelegate;
    private ZenmevelHorizontalSliderItemDelegate<ItemType> itemDelegate;

    private Rect lastAdjustedScreenBoundsSliderPlusText;
    private Rect lastAdjustedScreenBoundsSlider;

    public ZenmevelHorizontalSlider() { }

    public void SetItems( IEnumerable<ItemType> Items ) {
        items.Clear();
        if ( Items != null )
            items.AddRange( Items );
    }

    /// <summary>
    /// Looks the item up by equality, so the first equal entry is chosen. An item not in the list
    /// clears the selection.
    /// </summary>
    public void SetSelectedItem( ItemType NewSelectedItem ) {
        if ( items.Contains( NewSelectedItem ) ) {
            this.selectedIndex = items.IndexOf( NewSelectedItem );
        } else {
            this.selectedIndex = -1;
        }
    }
    public void SetSelectedItemToRandom() {
        if ( items.Count == 0 )
            return;
        // The upper bound of Next is exclusive here, so passing the count lets every item be
        // chosen, and a single-item list always gets index 0.
        this.selectedIndex = Configuration.PermanentRandom.Next( 0, items.Count );
    }
    public void SetSelectionToFirstItemIfCurrentlyNull() {
        if ( this.selectedIndex == -1 && this.items.Count > 0 )
            this.selectedIndex = 0;
    }
    /// <summary>
    /// Returns default(ItemType) when nothing is selected or the index is past the end of the
    /// current list.
    /// </summary>
    public ItemType GetSelectedItem() {
        if ( selectedIndex == -1 || selectedIndex >= items.Count )
            return default( ItemType );
        return items[selectedIndex];
    }
    public bool HasSelection() { return !( selectedIndex == -1 ); }

    /// <summary>
    /// Highest selectable index: -1 for an empty list, 0 for one item.
    /// </summary>
    private int MaxScrollingOffset {
        get {
            return items.Count - 1;
        }
    }

    public void SetValueDisplayWidth( int NewValueDisplayWidth ) {
        sliderValueDisplayWidth = NewValueDisplayWidth;
    }

    public void SetSelectionChangedDelegate( ZenmevelHorizontalSliderSelectionChangedDelegate<ItemType> NewSelectionChangedDelegate ) {
        selectionChangedDelegate = NewSelectionChangedDelegate;
    }
    public void SetItemDelegate( ZenmevelHorizontalSliderItemDelegate<ItemType> NewItemDelegate ) {
        itemDelegate = NewItemDelegate;
    }

    private bool IsMouseDown = false;
    private Vector3 dragStartMousePositionFromTopLeft;
    private int dragStartSelectedIndex;

    public override void OnPreShow() {
        IsMouseDown = false;
    }

    public override void OnInput( Vector3 MousePositionFromTopLeft ) {
        if ( !this.IsVisible ) return;
        if ( lastAdjustedScreenBoundsSlider.width == 0 )
            return;
        if ( this.IsEnabled ) {
            // A drag starts with a mouse-down on the track or the value text and lasts until a
            // mouse-up.
            if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.mouseDown && !this.IsMouseDown && lastAdjustedScreenBoundsSliderPlusText.Contains( MousePositionFromTopLeft ) ) {
                IsMouseDown = true;
            }
            if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.mouseUp && this.IsMouseDown ) {
                IsMouseDown = false;
            }
            if ( IsMouseDown ) {
                // Position along the track, less 6 pixels, is scaled to an index. With a 200-wide
                // track and five items (highest index 4), an offset of 106 gives (100 / 200) × 4 =
                // 2, and results outside the range are clamped.
                float currentMouseOffset = MousePositionFromTopLeft.x - lastAdjustedScreenBoundsSlider.x;
                int newIndex = Mathf.RoundToInt( ( ( currentMouseOffset - 6 ) / lastAdjustedScreenBoundsSlider.width ) * MaxScrollingOffset );
                if ( newIndex < 0 ) newIndex = 0;
                if ( newIndex > MaxScrollingOffset ) newIndex = MaxScrollingOffset;

                // The mouse-down is consumed on every input pass while dragging.
                ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();
                // The delegate fires only when the index actually changes.
                if ( this.IsEnabled && newIndex != selectedIndex && newIndex >= 0 && newIndex < items.Count ) {
                    SetSelectedItem( items[newIndex] );
                    if ( this.selectionChangedDelegate != null )
                        this.selectionChangedDelegate.Invoke( items[selectedIndex] );
                }
            }
        } else { IsMouseDown = false; }
        // Mouse-over is tested even when the control is disabled, with the flag then false.
        TryMouseoverEvent( lastAdjustedScreenBoundsSliderPlusText, MousePositionFromTopLeft, this.CanReceiveMouseInput && this.IsEnabled );
    }

    public override void RenderNonGUI( UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
        DelayedRenderer.RegisterControlForInputInLayer( DrawLayer, this );
        if ( !this.IsVisible ) return;

        // Clamping runs before the item-count test. An empty list therefore leaves selectedIndex
        // at 0, and a -1 selection becomes 0 once the slider is drawn with items.
        if ( selectedIndex > MaxScrollingOffset ) selectedIndex = MaxScrollingOffset;
        if ( selectedIndex < 0 ) selectedIndex = 0;
        // With one or no items there is nothing to slide, so nothing is drawn and the stored
        // bounds keep their earlier values.
        if ( MaxScrollingOffset <= 0 ) return;

        Rect innerRect = this.GetBounds( ParentBounds );

        Rect sliderBounds;
        Rect valueTextBounds;

        sliderBounds = new Rect( innerRect.xMin, innerRect.yMin, innerRect.width - sliderValueDisplayWidth, innerRect.height );
        // The text area starts 10 pixels past the end of the track.
        valueTextBounds = new Rect( sliderBounds.xMax +10, sliderBounds.yMin +1, sliderValueDisplayWidth -2, sliderBounds.height );
        
        // The union is the area where a mouse-down starts a drag; the track alone is the range
        // mapped to indices.
        this.lastAdjustedScreenBoundsSliderPlusText = ZenmevelRectangle.UnityRect_Union( sliderBounds, valueTextBounds );
        this.lastAdjustedScreenBoundsSlider = sliderBounds;

        Rect UsedBounds = sliderBounds;
        // For example, 20-pixel-tall bounds give a 12-pixel track moved down by 4.
        if ( UsedBounds.height != ONLY_SLIDER_HEIGHT ) {
            UsedBounds.height = ONLY_SLIDER_HEIGHT;
            UsedBounds.y += ( sliderBounds.height - UsedBounds.height ) / 2;
        }
        R.Draw9PartSprite( Game.defHorizontalSlider, Mathf.RoundToInt( UsedBounds.x ), Mathf.RoundToInt( UsedBounds.y ), Mathf.RoundToInt( UsedBounds.width ), Mathf.RoundToInt( UsedBounds.height ), true, DrawIn.ScreenUnits, DrawColor, DrawLayer );
        // The thumb sits at the selected fraction of the track; for example, index 2 of 4 on a
        // 200-wide track is 100 pixels in.
        float thumbX = UsedBounds.x + UsedBounds.width * ((float)selectedIndex / (float)MaxScrollingOffset);
        R.DrawImage( IsMouseDown ? Game.guiHorizontalSliderThumbActive : Game.guiHorizontalSliderThumb,
            Mathf.RoundToInt( thumbX ), Mathf.RoundToInt( UsedBounds.y - 4 ), DrawFrom.UpperLeftScreen, DrawLayer );

        // Text comes from the item delegate when one is set, otherwise from ToString.
        string shownStringValue;
        if ( selectedIndex == -1 || selectedIndex >= items.Count ) {
            shownStringValue = Language.NoneSelected;
        } else {
            if ( this.itemDelegate == null ) {
                shownStringValue = items[selectedIndex].ToString();
            } else {
                shownStringValue = this.itemDelegate( items[selectedIndex] );
            }
        }
        R.DrawSpriteText( shownStringValue, Mathf.RoundToInt( valueTextBounds.x ) +5, Mathf.RoundToInt( valueTextBounds.y ) -5, 14, ColorMath.White, BitmapFontType.ZektonWhiteSmall, DrawIn.ScreenUnits, DrawLayer );
    }

    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) { }
}
