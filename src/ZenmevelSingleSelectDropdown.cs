/*
 * Holds a list of items and a selected index, and draws the selection as a framed label. While it
 * is the GUI manager's expanded dropdown, it also draws a popup list of every item. The popup is
 * built once in the constructor and shares this very list instance, which is changed in place and
 * never replaced, so both always see the same items. RenderNonGUI records the on-screen bounds
 * that OnInput and the popup later use for hit tests and placement, so a render has to come before
 * clicks can land. Item delegates turn an item into a string, a GameImage or a GameImage array for
 * display.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ZenmevelSingleSelectDropdown<ItemType> : AbstractZenmevelControl {
    /// <summary>
    /// Shared by reference with the popup, which reads it on every render and input pass; every
    /// method here changes it in place.
    /// </summary>
    private List<ItemType> items = new List<ItemType>();
    private ZenmevelSingleSelectDropdownPopup<ItemType> Popup;
    /// <summary>
    /// Left inset in pixels for text when CenterHorizontally is false, applied to the main label
    /// and to every popup row.
    /// </summary>
    public int NonCenteredLeftOffset = 8;
    /// <summary>
    /// Extra popup width on top of the fixed 26 pixels the popup always adds to the label width.
    /// </summary>
    public int AmountToAddToPopupWidth = 0;
    public bool CenterHorizontally;
    /// <summary>
    /// Optional text colors keyed by item index; a missing key falls back to the default text
    /// color.
    /// </summary>
    public Dictionary<int, Color> ItemTextColors = null;
    /// <summary>
    /// Drawn before the selected text on the main label only; popup rows show the bare text.
    /// </summary>
    public string PrefixForNonPopup = string.Empty;
    
    /// <summary>
    /// -1 means no selection. Other values index into items but are not checked against its count
    /// when set, so every reader bounds-checks.
    /// </summary>
    private int selectedIndex = -1;
    private bool autoSizesWidthToItems = false;
    internal int heightPerItemMain = -1;
    /// <summary>
    /// The popup sizes each row and its total height from this. It starts at -1, so a caller needs
    /// to set a positive value with SetHeightPerItem or SetHeightPerItemPopup before the popup is
    /// shown.
    /// </summary>
    internal int heightPerItemPopup = -1;

    /// <summary>
    /// When true, the popup draws an extra clear row above the items, and clicking that row sets
    /// the selection to none.
    /// </summary>
    public bool IncludeClearingButtonInDropdown = false;
    internal ZenmevelSingleSelectSelectionChangedDelegate<ItemType> selectionChangedDelegate = null;
    internal ZenmevelSingleSelectItemDelegate<ItemType> itemDelegateMain = null;
    internal ZenmevelSingleSelectItemDelegate<ItemType> itemDelegatePopup = null;
    internal ZenmevelSingleSelectItemMouseoverDelegate<ItemType> itemMouseoverDelegate = null;
    
    public ZenmevelSingleSelectDropdown() {
        // Runs after the field initializers, so items is already a list here and the popup keeps
        // this same instance.
        this.Popup = new ZenmevelSingleSelectDropdownPopup<ItemType>( this, items );
        this.IsDropdown = true;
    }

    public void AddItem( ItemType Item ) {
        this.items.Add( Item );
    }

    /// <summary>
    /// Replaces the contents in place, which keeps the list the popup shares, and always resets the
    /// selection to none, so callers re-select afterwards. A null argument just empties the list.
    /// </summary>
    public void SetItems( IEnumerable<ItemType> Items ) {
        this.items.Clear();
        if ( Items != null )
            this.items.AddRange( Items );
        this.selectedIndex = -1;

        // With auto-sizing, the control is resized to the widest width and tallest height found
        // among the items, each taken on its own; an empty list yields 0 by 0. For example, items
        // measuring 60x14 and 40x18 give 60 by 18.
        if ( this.AutoSizesToItems ) {
            object current;
            ZenmevelSize size;
            float maxItemWidth = 0.0f;
            float maxItemHeight = 0.0f;
            for ( int j = 0; j < this.items.Count; j++ ) {
                ItemType item = this.items[j];
                if ( this.itemDelegateMain != null ) {
                    // Measurement uses the main delegate's display value when one is set,
                    // otherwise the item's text; null values are skipped.
                    current = this.itemDelegateMain( item );
                } else
                    current = item == null ? null : item.ToString();
                if ( current == null )
                    continue;
                Texture2D newTexture = current as Texture2D;
                if ( newTexture != null ) {
                    if ( maxItemWidth < newTexture.width ) {
                        maxItemWidth = newTexture.width;
                    }
                    if ( maxItemHeight < (double)newTexture.height ) {
                        maxItemHeight = newTexture.height;
                    }
                } else {
                    GameImage[] managedImagingSymbolArray;
                    if ( ( managedImagingSymbolArray = current as GameImage[] ) != null ) {
                        GameImage[] managedImagingSymbolArray2 = managedImagingSymbolArray;
                        if ( managedImagingSymbolArray.Length > 0 && managedImagingSymbolArray2[0].Texture != null ) {
                            // An image row is measured as the first image's width times the count,
                            // and its height, so three 16x16 images count as 48 wide and 16 high.
                            float managedImagingSymbolItemWidth = ( (Texture)managedImagingSymbolArray2[0].Texture ).width * managedImagingSymbolArray.Length;
                            float managedImagingSymbolItemHeight = ( (Texture)managedImagingSymbolArray2[0].Texture ).height;
                            if ( maxItemWidth < (double)managedImagingSymbolItemWidth ) {
                                maxItemWidth = managedImagingSymbolItemWidth;
                            }
                            if ( maxItemHeight < (double)managedImagingSymbolItemHeight ) {
                                maxItemHeight = managedImagingSymbolItemHeight;
                            }
                        }
                    } else if ( current is string ) {
                        // Text is measured in the small font at size 14. Results that are neither
                        // a Texture2D, a GameImage array nor a string add nothing to the size.
                        size = Game.Instance.renderer.MeasureSpriteText( current.ToString(), BitmapFontType.ZektonWhiteSmall, 14f );
                        if ( maxItemWidth < (double)size.Width ) {
                            maxItemWidth = size.Width;
                        }
                        if ( maxItemHeight < (double)size.Height ) {
                            maxItemHeight = size.Height;
                        }
                    }
                }
            }
            this.SetWidth( maxItemWidth );
            this.SetHeight( maxItemHeight );
        }
    }

    public List<ItemType> GetItems() {
        return this.items;
    }

    /// <summary>
    /// Selects the first equal item, so with duplicates a later copy maps to the earlier index; an
    /// item not in the list clears the selection.
    /// </summary>
    public void SetSelectedItem( ItemType NewSelectedItem ) {
        if ( this.items.Contains( NewSelectedItem ) )
            this.selectedIndex = this.items.IndexOf( NewSelectedItem );
        else
            this.selectedIndex = -1;
    }

    /// <summary>
    /// Stores the index unchecked. GetSelectedItem returns default for indexes past the end, while
    /// HasSelectedItem still reports true for them.
    /// </summary>
    public void SetSelectedItemByIndex( int NewIndex ) {
        this.selectedIndex = NewIndex;
    }

    public void SetSelectedItemToRandom() {
        if ( this.items.Count == 0 )
            return;
        // The upper bound passed to Next is exclusive, so with this call any item can be
        // picked, and a single-item list always gets index 0.
        this.selectedIndex = Configuration.PermanentRandom.Next( 0, this.items.Count );
    }

    public void SetSelectionToFirstItemIfCurrentlyNull()
    {
        if ( this.selectedIndex == -1 && this.items.Count > 0)
            this.selectedIndex = 0;
    }

    public void ClearSelectedItem() {
        this.selectedIndex = -1;
    }

    /// <summary>
    /// Returns default(ItemType) both for no selection and for an index at or past the count, such
    /// as index 3 with three items.
    /// </summary>
    public ItemType GetSelectedItem() {
        if (this.selectedIndex == -1 || this.selectedIndex >= this.items.Count )
            return default(ItemType);
        return this.items[this.selectedIndex];
    }

    public int GetIndexOfSelection() {
        return this.selectedIndex;
    }

    public bool HasSelectedItem() {
        return this.selectedIndex != -1;
    }
    
    public void SetHeightPerItem( int HeightPerItem ) {
        SetHeightPerItemMain( HeightPerItem );
        SetHeightPerItemPopup( HeightPerItem );
    }
    public void SetHeightPerItemMain( int HeightPerItemMain ) {
        this.heightPerItemMain = HeightPerItemMain;
    }

    public void SetHeightPerItemPopup( int HeightPerItemPopup ) {
        this.heightPerItemPopup = HeightPerItemPopup;
    }

    public bool AutoSizesToItems {
        get {
            return this.autoSizesWidthToItems;
        }
        set {
            this.autoSizesWidthToItems = value;
        }
    }

    public void SetSelectionChangedDelegate( ZenmevelSingleSelectSelectionChangedDelegate<ItemType> NewSelectionChangedDelegate ) {
        this.selectionChangedDelegate = NewSelectionChangedDelegate;
    }
    
    /// <summary>
    /// Hands the selected item, or default when the index is out of range, to the GUI manager
    /// instead of invoking the delegate now; nothing happens without a delegate.
    /// </summary>
    public void FireSelectionChangedEvent() {
        if ( this.selectionChangedDelegate != null ) {
            if (this.selectedIndex >= 0 && this.selectedIndex < this.items.Count)
                ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( this.selectionChangedDelegate, this.items[this.selectedIndex] );
            else
                ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( this.selectionChangedDelegate, default(ItemType) );
        }
    }

    public void SetItemDelegateMain( ZenmevelSingleSelectItemDelegate<ItemType> NewItemDelegateMain ) {
        this.itemDelegateMain = NewItemDelegateMain;
    }

    public void SetItemDelegatePopup( ZenmevelSingleSelectItemDelegate<ItemType> NewItemDelegatePopup ) {
        this.itemDelegatePopup = NewItemDelegatePopup;
    }

    public void SetItemMouseoverDelegate( ZenmevelSingleSelectItemMouseoverDelegate<ItemType> NewItemMouseoverDelegate ) {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }

    private Vector3 lastMousePositionFromTopLeft;
    private bool IsMouseDown;
    internal Rect lastAdjustedScreenBounds;

    public override void OnPreShow() {
        IsMouseDown = false;
        Popup.OnPreShow();
    }
    public override void OnInput( Vector3 MousePositionFromTopLeft ) {

        // Only a fresh mouse-down inside the bounds recorded by the last RenderNonGUI counts as a
        // click on the label.
        bool isClickDown = false;
        if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown
             && !this.IsMouseDown
            ) {
            isClickDown = this.lastAdjustedScreenBounds.Contains( MousePositionFromTopLeft );
        }
        if ( isClickDown || this.IsMouseDown ) {
            // The mouse-down is consumed on a label click, and also whenever IsMouseDown is set.
            ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();
        }

        if (isClickDown && this.IsEnabled) {
            // A click toggles. If this dropdown is already expanded, or the last recorded expand
            // change was under 200 ms ago, the expanded dropdown is closed; otherwise this one
            // becomes expanded and the time is stamped. A second click 150 ms after opening
            // therefore closes it rather than reopening it.
            if ( ZenmevelGUIManager.Instance.ExpandedDropdown == this || ( DateTime.Now - ZenmevelGUIManager.Instance.LastDropdownExpandedChangedTime ).TotalMilliseconds < 200)
                ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
            else {
                ZenmevelGUIManager.Instance.ExpandedDropdown = this;
                ZenmevelGUIManager.Instance.LastDropdownExpandedChangedTime = DateTime.Now;
            }
        }
        else if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseUp )
            this.IsMouseDown = false;

        if (this.TryMouseoverEvent( this.lastAdjustedScreenBounds, MousePositionFromTopLeft, this.CanReceiveMouseInput && this.IsEnabled ) ) {
            // The mouseover delegate gets the selected item only while the mouse is over the
            // label, the selection is valid and no dropdown is expanded.
            if (this.itemMouseoverDelegate != null && this.lastAdjustedScreenBounds.Contains( MousePositionFromTopLeft ) 
                && this.selectedIndex > -1 && this.selectedIndex < this.items.Count && ZenmevelGUIManager.Instance.ExpandedDropdown == null )
                this.itemMouseoverDelegate( this.items[this.selectedIndex] );
        }
    }
    public int InternalContentDrawingOffsetX = 0;
    public int InternalContentDrawingOffsetY = 0;
    public bool DebugThis;
    public override void RenderNonGUI( UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
        // Registers for the given layer before drawing; the popup registers itself separately on
        // the expanded-dropdown layer.
        DelayedRenderer.RegisterControlForInputInLayer( DrawLayer, this );

        Rect bounds = this.GetBounds( ParentBounds );
        // Kept for OnInput hit tests and for the popup, which places itself relative to these
        // bounds.
        this.lastAdjustedScreenBounds = bounds;
        this.lastMousePositionFromTopLeft = MousePositionFromTopLeft;

        R.Draw9PartSprite( Game.defSingleSelectLabel, Mathf.RoundToInt( bounds.x ), Mathf.RoundToInt( bounds.y ), Mathf.RoundToInt( bounds.width ), Mathf.RoundToInt( bounds.height ), true, DrawIn.ScreenUnits, DrawColor, DrawLayer );
        
        object current = null;
        GameImage singleImagingSymbol = null;
        GameImage[] managedImagingSymbol = null;
        // The label shows the no-selection text for -1 or an out-of-range index; without a main
        // delegate it shows the item's ToString.
        if ( this.selectedIndex == -1 || this.selectedIndex >= this.items.Count )
            current = Language.NoneSelected;
        else if ( this.itemDelegateMain == null )
            current = items[this.selectedIndex].ToString();
        else {
            current = this.itemDelegateMain( items[this.selectedIndex] );
            if ( current is GameImage ) {
                singleImagingSymbol = (GameImage)current;
            } else if ( current is GameImage[] ) {
                managedImagingSymbol = (GameImage[])current;
            }
        }

        if ( DebugThis ) {
            Game.Instance.DebugText = ( singleImagingSymbol == null ) + string.Empty;
        }

        // Only a string, a single GameImage or a GameImage array is drawn on the label; any other
        // delegate result leaves just the frame.
        if ( current is string ) {
            Color colorToUse = ColorMath.DropdownTextColor;
            // Colors are looked up by the selected index and multiplied with DrawColor.
            if ( this.ItemTextColors != null && this.ItemTextColors.ContainsKey( this.selectedIndex ) )
                colorToUse = this.ItemTextColors[this.selectedIndex];
            Rect textRect = bounds;
            if ( !this.CenterHorizontally )
                textRect.x += this.NonCenteredLeftOffset;

            ZenmevelGUIManager.Instance.DrawSpriteTextNowrapViaRenderer( textRect, this.PrefixForNonPopup + current.ToString(),
                BitmapFontType.ZektonWhiteBold, 13f, this.CenterHorizontally, true,
                colorToUse * DrawColor, DrawLayer );
        }

        if (singleImagingSymbol != null)
            Game.Instance.renderer.DrawImage( singleImagingSymbol, Mathf.RoundToInt( bounds.xMin + 2.0f + this.InternalContentDrawingOffsetX ),
                Mathf.RoundToInt( bounds.yMin + 2.0f + this.InternalContentDrawingOffsetY ), DrawFrom.UpperLeftScreen, DrawLayer );
        else if (managedImagingSymbol != null) {
            // Images in an array are laid out left to right from a 2-pixel inset, each one
            // advancing by its texture width. One with no texture draws in place without moving
            // the next. Three 16-wide images land at +2, +18 and +34.
            float drawX = bounds.xMin + 2.0f;
            foreach ( GameImage picElement in managedImagingSymbol ) {
                Game.Instance.renderer.DrawImage( picElement, Mathf.RoundToInt( drawX ), Mathf.RoundToInt( bounds.yMin + 2.0f ), DrawFrom.UpperLeftScreen, DrawLayer );
                if ( picElement.Texture != null ) {
                    drawX += picElement.Texture.width;
                }
            }
        }

        // The popup draws only while this dropdown is the manager's expanded one, and it uses the
        // expanded-dropdown layer rather than the label's layer.
        if ( ZenmevelGUIManager.Instance.ExpandedDropdown == this )
            this.Popup.RenderNonGUI( R, global::DrawLayer.GUI_ExpandedDropdown, DrawColor, ParentBounds, EffectiveScrollPosition, MousePositionFromTopLeft );
    }

    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
        // All drawing happens in RenderNonGUI, so the immediate-mode pass has nothing to do.
        return;
    }

    /// <summary>
    /// Sorts in place without moving selectedIndex, so the selection then names whichever item
    /// lands at that index. For example, selecting index 0 of [b, a] and then sorting leaves a
    /// selected.
    /// </summary>
    public void SortItems( Comparison<ItemType> Sorter ) {
        this.items.Sort( Sorter );
    }
    
    /// <summary>
    /// Wheel input goes to the popup, which passes it on to its scrollbar.
    /// </summary>
    public override void HandleMouseWheel( float MouseWheelDelta ) {
        Popup.HandleMouseWheel( MouseWheelDelta );
    }
}
