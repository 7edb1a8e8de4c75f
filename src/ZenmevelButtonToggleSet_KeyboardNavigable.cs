/*
 * Shows a list of items as a grid of toggle buttons and tracks which items are selected, keeping
 * one ZenmevelButtonToggle_KeyboardNavigable per item in SubControls. Items are loaded with
 * SetItems or AddItem, and the selection methods find items by value: null matches null, anything
 * else matches by Equals. RenderNonGUI lays the buttons out left to right with row wrapping, draws
 * each one from the GUI content its item maps to, records the grid height in LastMaxInnerY and
 * registers the set for input on its draw layer. OnInput toggles an item only when the GUI
 * manager's pending keyboard confirm press targets that item's subcontrol and the click delegate
 * accepts the change.
 */
using System;
using Zenmevel.Universal;
using UnityEngine;
using System.Collections.Generic;

public class ZenmevelButtonToggleSet_KeyboardNavigable<ItemType> : AbstractZenmevelControl {
    /// <summary>
    /// Holds one subcontrol per listed item, in display order; each subcontrol stores both the item
    /// and its IsSelected flag, so the list is the only record of items and selection.
    /// </summary>
    public readonly List<ZenmevelButtonToggle_KeyboardNavigable<ItemType>> SubControls = new List<ZenmevelButtonToggle_KeyboardNavigable<ItemType>>();
    private ZenmevelButtonSetItemClickedReversible<ItemType> itemClickedDelegate;
    private ZenmevelButtonSetItemToGUIContentDelegate<ItemType> itemToGUIContentDelegate;
    private ZenmevelSize sizePerItem = ZenmevelSize.Create(0,0);
    private ZenmevelButtonSetItemMouseoverDelegate<ItemType> itemMouseoverDelegate;
    /// <summary>
    /// When false, selecting an item through AddSelectedItem or a confirm press first clears every
    /// other selection.
    /// </summary>
    public bool AllowMultiSelect = true;
    /// <summary>
    /// Vertical gap above the first row, in pixels; RenderNonGUI also adds it to LastMaxInnerY, so
    /// it is counted twice in the reported height.
    /// </summary>
    public int TopOffsetY = 12;
    private float lastClicked;
    /// <summary>
    /// Bottom of the lowest rendered button relative to the set's top edge, plus TopOffsetY; reset
    /// and recomputed on each RenderNonGUI call.
    /// </summary>
    public float LastMaxInnerY;
    private Rect lastAdjustedScreenBounds;

    /// <summary>
    /// Call SetItems each time you need items modified
    /// </summary>
    /// <param name="Items"></param>
    public void SetItems( IEnumerable<ItemType> Items ) {
        // SetItem also clears IsSelected, so any selection from before SetItems is lost, even for
        // items that appear again.
        for ( int i = 0; i < this.SubControls.Count; i++ ) {
            this.SubControls[ i ].SetItem( default( ItemType ) );
        }

        // A null list leaves every existing subcontrol in place, each holding the default item,
        // rather than removing them.
        if ( Items != null ) {
            int controlIndex = 0;
            foreach ( ItemType item in Items ) {
                // Existing subcontrols are reused in order and new ones are appended only when the
                // list runs out.
                if ( controlIndex >= this.SubControls.Count ) {
                    this.SubControls.Add( new ZenmevelButtonToggle_KeyboardNavigable<ItemType>() );
                }
                ZenmevelButtonToggle_KeyboardNavigable<ItemType> control = this.SubControls[ controlIndex ];
                control.SetItem( item );
                controlIndex++;
            }
            // Trims subcontrols beyond the new item count; with 5 existing and 3 items, indices 4
            // and 3 are removed, in that order.
            for ( int i = this.SubControls.Count - 1; i >= controlIndex; i-- ) {
                this.SubControls.RemoveAt( i );
            }
        }
    }

    public void AddSelectedItem( ItemType NewSelectedItem ) {
        // In single-select mode the clear comes first, but every subcontrol whose item matches is
        // still selected, so duplicate items can all end up selected.
        if ( !this.AllowMultiSelect ) {
            ClearSelection();
        }

        for ( int i = 0; i < this.SubControls.Count; i++ ) {
            // Null matches only null; otherwise Equals decides, so a type with value equality
            // selects every equal entry.
            if ( ( this.SubControls[ i ].Item == null && NewSelectedItem == null ) || ( this.SubControls[ i ].Item != null && NewSelectedItem != null && this.SubControls[ i ].Item.Equals( NewSelectedItem ) ) ) {
                this.SubControls[ i ].IsSelected = true;
            }
        }
    }

    public void AddSelectedItems( IEnumerable<ItemType> NewSelectedItem ) {
        foreach ( ItemType item in NewSelectedItem ) {
            AddSelectedItem( item );
        }
    }

    public void RemoveSelectedItem( ItemType NewSelectedItem ) {
        for ( int i = 0; i < this.SubControls.Count; i++ ) {
            if ( ( this.SubControls[ i ].Item == null && NewSelectedItem == null ) || ( this.SubControls[ i ].Item != null && NewSelectedItem != null && this.SubControls[ i ].Item.Equals( NewSelectedItem ) ) ) {
                this.SubControls[ i ].IsSelected = false;
            }
        }
    }

    public void ClearSelection() {
        for ( int i = 0; i < this.SubControls.Count; i++ ) {
            this.SubControls[ i ].IsSelected = false;
        }
    }
    public void SetAllSelected() {
        for ( int i = 0; i < this.SubControls.Count; i++ ) {
            this.SubControls[ i ].IsSelected = true;
        }
    }

    public void ClearItems() {
        for ( int i = 0; i < this.SubControls.Count; i++ ) {
            this.SubControls[ i ].SetItem( default( ItemType ) );
        }

        this.SubControls.Clear();
    }

    public void AddItem( ItemType Item ) {
        ZenmevelButtonToggle_KeyboardNavigable<ItemType> control = new ZenmevelButtonToggle_KeyboardNavigable<ItemType>();
        this.SubControls.Add( control );
        control.SetItem( Item );
    }

    /// <summary>
    /// Tells you whether the specific item is selected or not, returns false if this item isn't listed at all
    /// </summary>
    /// <param name="Item"></param>
    public bool GetIsItemSelected( ItemType Item ) {
        for ( int i = 0; i < this.SubControls.Count; i++ ) {
            // Returns the flag of the first matching entry only; a duplicate later in the list is
            // not consulted.
            if ( ( this.SubControls[ i ].Item == null && Item == null ) || ( this.SubControls[ i ].Item != null && Item != null && this.SubControls[ i ].Item.Equals( Item ) ) ) {
                return this.SubControls[ i ].IsSelected;
            }
        }
        return false;
    }

    public IEnumerable<ItemType> GetSelectedItems() {
        for ( int i = 0; i < this.SubControls.Count; i++ ) {
            if ( this.SubControls[ i ].IsSelected ) {
                yield return this.SubControls[ i ].Item;
            }
        }
    }
    /// <summary>
    /// For a value type, the default value is returned when nothing is selected, which cannot be
    /// told apart from a selected default item.
    /// </summary>
    public ItemType GetFirstSelectedItemOrNull() {
        for ( int i = 0; i < this.SubControls.Count; i++ ) {
            if ( this.SubControls[ i ].IsSelected ) {
                return this.SubControls[ i ].Item;
            }
        }
        return default( ItemType );
    }
    public int SelectedItemCount {
        get {
            int toReturn = 0;
            for ( int i = 0; i < this.SubControls.Count; i++ ) {
                if ( this.SubControls[ i ].IsSelected ) {
                    toReturn++;
                }
            }
            return toReturn;
        }
    }

    public int TotalItemCount {
        get {
            return this.SubControls.Count;
        }
    }

    public void SetSizePerItem( ZenmevelSize SizePerItem ) {
        this.sizePerItem = SizePerItem;
    }

    public void SetItemClickedDelegate( ZenmevelButtonSetItemClickedReversible<ItemType> NewItemClickedDelegate ) {
        this.itemClickedDelegate = NewItemClickedDelegate;
    }

    public void SetItemToGUIContentDelegate( ZenmevelButtonSetItemToGUIContentDelegate<ItemType> NewItemToGUIContentDelegate ) {
        this.itemToGUIContentDelegate = NewItemToGUIContentDelegate;
    }

    public void SetItemMouseoverDelegate( ZenmevelButtonSetItemMouseoverDelegate<ItemType> NewItemMouseoverDelegate ) {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }
    public override void OnPreShow() {
        //Nothing, we don't have special pre-show stuff to do
    }

    public override void OnInput( Vector3 MousePositionFromTopLeft ) {
        for ( int i = 0; i < this.SubControls.Count; i++ ) {
            ZenmevelButtonToggle_KeyboardNavigable<ItemType> control = this.SubControls[ i ];
            bool wasClicked = false;
            // The manager's confirm press is consumed by the subcontrol it names, so only one item
            // can toggle per confirm press.
            if ( ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress == control ) {
                wasClicked = true;
                ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress = null;
            }
            if ( wasClicked ) {
                // The delegate receives the item and the state it would change to, and its return
                // value decides whether the toggle happens; a false return leaves the selection as
                // it was.
                wasClicked = itemClickedDelegate( control.Item, !control.IsSelected );
            }
            if ( wasClicked ) {
                // Clearing happens only when turning an item on; deselecting in single-select mode
                // leaves the others untouched, though at most one should be on there.
                if ( !this.AllowMultiSelect && !control.IsSelected ) {
                    ClearSelection();
                }
                control.IsSelected = !control.IsSelected;
            }
        }
    }

    public override void RenderNonGUI( UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft) {
        // Registration happens during rendering, so the set only takes part in input on the draw
        // layer it was last drawn to.
        DelayedRenderer.RegisterControlForInputInLayer( DrawLayer, this );
        Rect bounds = GetBounds( ParentBounds );
        this.lastAdjustedScreenBounds = bounds;
        float innerWidth = bounds.width;
        // Offsets are relative to the set's bounds; the x offset is added at once when building
        // each button rect, and the y offset is added after LastMaxInnerY is updated.
        float currentInnerYOffset = TopOffsetY;
        float currentInnerXOffset = 0;
        bool isSelected = false;

        Color FontColor = ColorMath.Yellow;

        this.LastMaxInnerY = 0;
        for ( int i = 0; i < this.SubControls.Count; i++ ) {
            ItemType item = this.SubControls[ i ].Item;
            ZenmevelGUIContent content;
            // With no content delegate, the item's ToString becomes the label, or an empty string
            // for a null item.
            if ( itemToGUIContentDelegate == null ) {
                content = ZenmevelGUIContent.GetNextFree( item != null ? item.ToString() : string.Empty );
            }
            else {
                content = ZenmevelGUIContent.GetNextFree( itemToGUIContentDelegate( item ) );
            }

            // Highlighting follows keyboard focus on the subcontrol, not its IsSelected flag, so a
            // selected item that lacks focus is drawn with the normal style and text colour.
            isSelected = ZenmevelGUIManager.Instance.GetDoesThisControlHaveKeyboardFocus( this.SubControls[ i ] );

            // An explicit style from the content wins; otherwise the focused button gets the
            // highlighted style and every other button gets the default one.
            Sprite9PartMeshDefinition style = null;
            if ( content.Style != null ) {
                style = content.Style;
            }
            else if ( isSelected ) {
                style = Game.defButtonHighlighted;
            }
            else {
                style = Game.defButton;
            }
            // The y here is still relative, so LastMaxInnerY is measured from the set's top edge
            // before bounds.y is added below.
            Rect innerBounds = new Rect( bounds.x + currentInnerXOffset, currentInnerYOffset, sizePerItem.Width, sizePerItem.Height );
            if ( this.LastMaxInnerY < innerBounds.yMax )
                this.LastMaxInnerY = innerBounds.yMax;
            innerBounds.y += bounds.y;

            float zoomedSize = innerBounds.height / 2;
            if ( zoomedSize > 18.0f ) {
                zoomedSize = 18.0f;
            }
            if ( style != null ) {
                R.Draw9PartSprite( style, Mathf.RoundToInt( innerBounds.x ), Mathf.RoundToInt( innerBounds.y ), Mathf.RoundToInt( innerBounds.width ), Mathf.RoundToInt( innerBounds.height ), true, DrawIn.ScreenUnits, DrawColor, DrawLayer);
            }

            if ( content.BottomImage != null ) {
                // Centres the image in the button using its unscaled sprite size; a 100-pixel-wide
                // button with a 40-pixel sprite puts the image 30 pixels in, before
                // BottomImageOffset is added.
                float imageX = innerBounds.x + ( innerBounds.width - content.BottomImage.SpriteWidth ) / 2;
                float imageY = innerBounds.y + ( innerBounds.height - content.BottomImage.SpriteHeight ) / 2;

                // Any scale other than exactly 1 goes through the scaled draw call; the centring
                // above still uses the unscaled size.
                if ( content.BottomImageScale != 1.0f ) {
                    Game.Instance.renderer.DrawImageScaled( content.BottomImage, Mathf.RoundToInt( imageX + content.BottomImageOffset.X ), Mathf.RoundToInt( imageY + content.BottomImageOffset.Y ), DrawColor, ShaderType.Normal, 0.0f, 0.0f, content.BottomImageScale, DrawFrom.UpperLeftScreen, DrawLayer);
                }
                else {
                    Game.Instance.renderer.DrawImage( content.BottomImage, Mathf.RoundToInt( imageX + content.BottomImageOffset.X ), Mathf.RoundToInt( imageY + content.BottomImageOffset.Y ), DrawColor, ShaderType.Normal, 0.0f, 0.0f, DrawFrom.UpperLeftScreen, DrawLayer);
                }
            }

            // Empty or null text is skipped, so an item can show only an image.
            if ( content.Text != null && content.Text != string.Empty ) {
                Rect textRect = innerBounds;
                textRect.x += content.TextOffset.X;
                textRect.y += content.TextOffset.Y;
                // The final colour multiplies the content's own colour by yellow when focused or
                // the menu text colour otherwise, and then by the draw colour that is passed in.
                ZenmevelGUIManager.Instance.DrawSpriteTextViaRenderer( textRect, content.Text, content.TextFont, content.TextSize, true, true, content.TextColor * ( isSelected ? FontColor : ColorMath.MenuTextColor ) * DrawColor, DrawLayer);
            }
            if ( content.SecondaryText != null && content.SecondaryText != string.Empty ) {
                Rect textRect = innerBounds;
                textRect.x += content.SecondaryTextOffset.X;
                textRect.y += content.SecondaryTextOffset.Y;
                ZenmevelGUIManager.Instance.DrawSpriteTextViaRenderer( textRect, content.SecondaryText, content.SecondaryTextFont, content.SecondaryTextSize, true, true, content.SecondaryTextColor * ( isSelected ? FontColor : ColorMath.MenuTextColor ) * DrawColor, DrawLayer);
            }
            // Moves to the next column and wraps when another button would not fit; with a width
            // of 300 and 100-pixel buttons, the offset goes 100, then 200, then 300, which wraps
            // because 300 + 100 > 300, so three buttons fit per row.
            currentInnerXOffset += sizePerItem.Width;
            if ( currentInnerXOffset + sizePerItem.Width > innerWidth ) {
                currentInnerXOffset = 0;
                currentInnerYOffset += sizePerItem.Height;
            }
        }
        // Example: with TopOffsetY 12, 40-pixel rows and two rows, the lowest yMax is 12 + 80 =
        // 92, so the reported height is 104.
        this.LastMaxInnerY += TopOffsetY;
    }

    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
        //nothing;handled above
    }

}
