/*
 * Draws the expanded list for one dropdown and turns clicks on its rows into selections.
 * RenderNonGUI sizes the panel from the owner's per-row height and item count, places it below or
 * above the owner's last recorded bounds, and records each row's rectangle. OnInput then hit-tests
 * against those rectangles, so a row's clickable area is wherever it was last drawn. The item list
 * is the owner's own instance, and selection, delegates and closing all go back through the owner
 * and the GUI manager. A vertical scrollbar offsets the rows and decides, row by row, whether each
 * is drawn and how faded.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZenmevelSingleSelectDropdownPopup<ItemType> : AbstractZenmevelControl {
    /// <summary>
    /// Same instance as the owner's list, so changes made there show up here without any copy.
    /// </summary>
    private List<ItemType> items;
    private ZenmevelSingleSelectDropdown<ItemType> Dropdown;
    
    private ZenmevelScrollbarVertical Scrollbar;
    /// <summary>
    /// Height of the clear row plus all item rows; set against the visible height, it decides how
    /// far the scrollbar can scroll.
    /// </summary>
    private int maxPossibleHeight = 0;
    private Rect popupBounds;
    private Rect clearButtonRect;
    /// <summary>
    /// Row rectangles from the last render, indexed like items. The list only grows, and OnInput
    /// stops at items.Count, so entries left over from a longer list are ignored.
    /// </summary>
    private List<Rect> itemLastRects = new List<Rect>();
    public ZenmevelSingleSelectDropdownPopup( ZenmevelSingleSelectDropdown<ItemType> Dropdown, List<ItemType> items ) {
        this.Dropdown = Dropdown;
        this.items = items;
        Scrollbar = new ZenmevelScrollbarVertical();
    }

    public override void OnPreShow() {
        Scrollbar.OnPreShow();
    }

    public override void OnInput( Vector3 MousePositionFromTopLeft ) {
        // The scrollbar sees input first, even outside the panel. Everything else needs the mouse
        // inside the panel, which also keeps rows scrolled out of view from taking clicks.
        Scrollbar.OnInput( MousePositionFromTopLeft );
        if ( !popupBounds.Contains( MousePositionFromTopLeft ) )
            return;
        
        if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown ) {
            // The clear row is checked before the items. Both clearing and picking notify the
            // owner's delegate, close the expanded dropdown and consume the mouse-down.
            if ( clearButtonRect.Contains( MousePositionFromTopLeft ) ) {
                Dropdown.ClearSelectedItem();
                if ( Dropdown.selectionChangedDelegate != null )
                    ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( Dropdown.selectionChangedDelegate, default(ItemType) );

                ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
                ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();
                return;
            } else {
                for ( int i = 0; i < items.Count; i++ ) {
                    ItemType item = items[i];
                    // Rows that have not been rendered yet have no rectangle and are skipped.
                    if ( this.itemLastRects.Count <= i )
                        continue;
                    Rect lastRect = this.itemLastRects[i];
                    if ( lastRect.Contains( MousePositionFromTopLeft ) ) {
                        // Selection goes through the owner's SetSelectedItem, so with duplicate
                        // items the first equal one is chosen even when a later row was clicked.
                        Dropdown.SetSelectedItem( item );
                        if ( Dropdown.selectionChangedDelegate != null )
                            ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( Dropdown.selectionChangedDelegate, item );

                        ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
                        ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();
                        return;
                    }
                }

            }
        }
        // Every row under the mouse gets the mouseover delegate on each input pass, not only when
        // the mouse first enters the row.
        if ( Dropdown.itemMouseoverDelegate != null ) {
            for ( int i = 0; i < items.Count; i++ ) {
                ItemType item = items[i];
                if ( this.itemLastRects.Count <= i )
                    continue;
                Rect lastRect = this.itemLastRects[i];
                if ( lastRect.Contains( MousePositionFromTopLeft ) ) {
                    Dropdown.itemMouseoverDelegate( item );
                }
            }
        }
        // A mouse-down anywhere inside the panel is consumed even when it hit no row.
        if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown )
            ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();
    }
    public override void RenderNonGUI( UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
        DelayedRenderer.RegisterControlForInputInLayer( DrawLayer, this );
        int minSpaceBetween = 12;
        // Example: 5 items at 30 pixels plus a clear row give 180 pixels; the panel is then
        // widened by 26 plus the owner's extra width.
        this.maxPossibleHeight = Dropdown.heightPerItemPopup * items.Count + (Dropdown.IncludeClearingButtonInDropdown ? Dropdown.heightPerItemPopup : 0);
        this.popupBounds = Dropdown.lastAdjustedScreenBounds;
        this.popupBounds.height = this.maxPossibleHeight;
        this.popupBounds.width += 26 + Dropdown.AmountToAddToPopupWidth;

        // The panel is never taller than the screen height minus 30.
        if (this.popupBounds.height > Game.Instance.ActualHeight - 30)
            this.popupBounds.height = Game.Instance.ActualHeight - 30;

        // Placement keeps a 12-pixel gap from the label. With a screen height of 720 and a label
        // from 570 to 600, roomBelow is 108 and roomAbove is 558, so a 180-high panel goes above
        // at y 378. If it fits on neither side, it takes the larger side and is cut to fit that
        // room.
        int roomBelow = Game.Instance.ActualHeight - ( (int)Dropdown.lastAdjustedScreenBounds.yMax + minSpaceBetween );
        int roomAbove = (int)Dropdown.lastAdjustedScreenBounds.yMin - minSpaceBetween;
        if ( this.popupBounds.height < roomBelow ) {
            this.popupBounds.y = Dropdown.lastAdjustedScreenBounds.yMax + minSpaceBetween;
        } else if ( this.popupBounds.height < roomAbove ) {
            this.popupBounds.y = Dropdown.lastAdjustedScreenBounds.yMin - minSpaceBetween - this.popupBounds.height;
        } else if ( roomBelow > roomAbove ) {
            // Below: the height shrinks to end 12 pixels short of the screen bottom. In the else
            // branch the panel starts at y 12 and ends at the label's top.
            this.popupBounds.y = Dropdown.lastAdjustedScreenBounds.yMax + minSpaceBetween;
            this.popupBounds.height = Game.Instance.ActualHeight - minSpaceBetween - this.popupBounds.yMin;
        } else {
            this.popupBounds.y = minSpaceBetween;
            this.popupBounds.height = Dropdown.lastAdjustedScreenBounds.yMin - minSpaceBetween;
        }

        // A panel that passes the right screen edge is shifted left so its right side meets the
        // edge.
        if ( popupBounds.xMax > Game.Instance.ActualWidth )
            popupBounds.x = Game.Instance.ActualWidth - popupBounds.width;
        // -1 means no limit; otherwise the panel is cut so it ends at that Y.
        if ( RestrictExpandedDropdownToBeAboveThisY != -1 && popupBounds.yMax > RestrictExpandedDropdownToBeAboveThisY )
            popupBounds.height = RestrictExpandedDropdownToBeAboveThisY - popupBounds.y;

        // The window bounds reported to the manager add a 6-pixel margin on every side.
        ZenmevelGUIManager.Instance.ExpandedDropdownWindowBounds = new Rect( this.popupBounds.x - 6.0f, this.popupBounds.y - 6.0f, this.popupBounds.width + 12.0f, this.popupBounds.height + 12.0f );
        // The panel covers the 20-pixel scrollbar strip only when the scrollbar rendered on its
        // last attempt; the rows always leave that strip out, as ourRect shows.
        R.Draw9PartSprite( Game.defPanelTextWhite, Mathf.RoundToInt( popupBounds.x ), Mathf.RoundToInt( popupBounds.y ), Mathf.RoundToInt( popupBounds.width - ( Scrollbar.DidRenderOnLastAttempt ? 0 : 20 ) ), Mathf.RoundToInt( popupBounds.height ), true, DrawIn.ScreenUnits, DrawColor, DrawLayer );

        // The scroll range is content height minus visible height, for example 180 - 108 = 72.
        this.Scrollbar.MaxScrollingOffset = maxPossibleHeight - this.popupBounds.height;
        this.Scrollbar.RenderNonGUI( R, DrawLayer, DrawColor, this.popupBounds, Vector2.zero, MousePositionFromTopLeft );
        Rect ourRect = popupBounds;
        ourRect.width -= 20.0f;

        float sideMoveDistance = this.popupBounds.y;
        float maxHeight = this.popupBounds.yMax;
        // Half a row height, passed along with the panel's top and bottom to the scrollbar calls
        // that decide whether each row is drawn and with what alpha.
        float hoverDistance = this.Dropdown.heightPerItemPopup / 2f;
        float currentRenderY = 0.0f;
        object current;
        GameImage singleImagingSymbol = null;
        GameImage[] managedImagingSymbol = null;
        Rect rectToDrawWith;
        Color fadeColor = ColorMath.White;

        if (Dropdown.IncludeClearingButtonInDropdown) {
            // Rows stack from the panel's top by currentRenderY and move up by the scroll offset.
            // The clear row comes first, so items start one row lower when it is on.
            rectToDrawWith = new Rect( this.popupBounds.x, this.popupBounds.y + currentRenderY - Scrollbar.CurrentScrollingOffset, ourRect.width, (float)Dropdown.heightPerItemPopup );
            // Stored before the visibility check, so the clear row can be clicked wherever it lies
            // inside the panel.
            this.clearButtonRect = rectToDrawWith;
            if ( Scrollbar.CalculateShouldDrawElementAtAll( rectToDrawWith.y, hoverDistance, sideMoveDistance, maxHeight ) ) {
                fadeColor.a = Scrollbar.CalculateFadeColorAlpha( rectToDrawWith.y, hoverDistance, sideMoveDistance, maxHeight );

                R.Draw9PartSprite( Game.defSingleSelectEntry, Mathf.RoundToInt( rectToDrawWith.x ), Mathf.RoundToInt( rectToDrawWith.y ), Mathf.RoundToInt( rectToDrawWith.width ), Mathf.RoundToInt( rectToDrawWith.height ), true, DrawIn.ScreenUnits, DrawColor * fadeColor, DrawLayer );
                
                if ( !Dropdown.CenterHorizontally )
                    rectToDrawWith.x += Dropdown.NonCenteredLeftOffset;
                ZenmevelGUIManager.Instance.DrawSpriteTextNowrapViaRenderer( rectToDrawWith, Language.Current.GetValue( "ClearSelection" ), BitmapFontType.ZektonWhiteBold, 13f, Dropdown.CenterHorizontally, true, DrawColor * fadeColor, DrawLayer );
            }
            // Advances even for rows that are not drawn, so later rows keep their positions while
            // scrolling.
            currentRenderY += rectToDrawWith.height;
        }

        // Counts items only, so it always equals j and keys ItemTextColors by item index,
        // unaffected by the clear row.
        int indexOfItemsNotNecessarilyIncludingClearingButton = -1;
        for ( int j = 0; j < this.items.Count; j++ ) {
            ItemType item = this.items[j];
            current = null;
            singleImagingSymbol = null;
            managedImagingSymbol = null;
            indexOfItemsNotNecessarilyIncludingClearingButton++;
            // Without a popup delegate each row shows the item's ToString; the main delegate plays
            // no part in the popup.
            if ( this.Dropdown.itemDelegatePopup == null )
                current = item.ToString();
            else {
                current = this.Dropdown.itemDelegatePopup( item );
                if ( current is GameImage ) {
                    singleImagingSymbol = (GameImage)current;
                } else if ( current is GameImage[] ) {
                    managedImagingSymbol = (GameImage[])current;
                }
            }

            rectToDrawWith = new Rect( this.popupBounds.x, this.popupBounds.y + currentRenderY - Scrollbar.CurrentScrollingOffset, ourRect.width, (float)Dropdown.heightPerItemPopup );
            // Every row's rectangle is stored, drawn or not, for OnInput's hit tests.
            if ( this.itemLastRects.Count <= j )
                itemLastRects.Add( rectToDrawWith );
            else
                itemLastRects[j] = rectToDrawWith;

            if ( Scrollbar.CalculateShouldDrawElementAtAll( rectToDrawWith.y, hoverDistance, sideMoveDistance, maxHeight ) ) {
                fadeColor.a = Scrollbar.CalculateFadeColorAlpha( rectToDrawWith.y, hoverDistance, sideMoveDistance, maxHeight );

                R.Draw9PartSprite( Game.defSingleSelectEntry, Mathf.RoundToInt( rectToDrawWith.x ), Mathf.RoundToInt( rectToDrawWith.y ), Mathf.RoundToInt( rectToDrawWith.width ), Mathf.RoundToInt( rectToDrawWith.height ), true, DrawIn.ScreenUnits, DrawColor * fadeColor, DrawLayer );
                
                if ( singleImagingSymbol != null )
                    Game.Instance.renderer.DrawImage( singleImagingSymbol, Mathf.RoundToInt( rectToDrawWith.xMin + 2.0f + this.Dropdown.InternalContentDrawingOffsetX ),
                        Mathf.RoundToInt( rectToDrawWith.yMin + 2.0f + this.Dropdown.InternalContentDrawingOffsetY ),
                        DrawColor * fadeColor, ShaderType.Normal, 0.0f, 0.0f, DrawFrom.UpperLeftScreen, DrawLayer );
                else if ( managedImagingSymbol != null ) {
                    float drawX = rectToDrawWith.xMin + 2.0f;
                    foreach ( GameImage picElement in managedImagingSymbol ) {
                        Game.Instance.renderer.DrawImage( picElement, Mathf.RoundToInt( drawX ), Mathf.RoundToInt( rectToDrawWith.yMin + 2.0f ),
                            DrawColor * fadeColor, ShaderType.Normal, 0.0f, 0.0f, DrawFrom.UpperLeftScreen, DrawLayer );
                        if ( picElement.Texture != null ) {
                            drawX += picElement.Texture.width;
                        }
                    }
                }
                // The text color is the item's own or the menu default, multiplied by DrawColor
                // and the row's fade.
                if ( current is string ) {
                    Color textColor = ColorMath.MenuTextColor;
                    if ( this.Dropdown.ItemTextColors != null && this.Dropdown.ItemTextColors.ContainsKey( indexOfItemsNotNecessarilyIncludingClearingButton ) )
                        textColor = this.Dropdown.ItemTextColors[indexOfItemsNotNecessarilyIncludingClearingButton];
                    if ( !Dropdown.CenterHorizontally )
                        rectToDrawWith.x += Dropdown.NonCenteredLeftOffset;
                    ZenmevelGUIManager.Instance.DrawSpriteTextNowrapViaRenderer( rectToDrawWith, current.ToString(),
                        BitmapFontType.ZektonWhiteBold, 13f,
                        Dropdown.CenterHorizontally, true, textColor * DrawColor * fadeColor, DrawLayer );
                }
            }
            currentRenderY += rectToDrawWith.height;
        }
    }

    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
        return;
    }

    public override void HandleMouseWheel( float MouseWheelDelta ) {
        // The mouse wheel scrolls the popup's scrollbar.
        Scrollbar.HandleMouseWheel( MouseWheelDelta );
    }
}
