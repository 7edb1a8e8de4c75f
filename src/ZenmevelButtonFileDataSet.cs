using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is used to take an individual button and render it used in various ways, e.g. in an inventory, campaign map, forge site, &c
/// </summary>
public class ZenmevelButtonFileDataSet : AbstractZenmevelControl {
    /// <summary>
    /// This is used to remember ONLY the selection states (no other state) of a previous switch to this object, if it presents similar data
    /// e.g if you were looking at a save game set that had no contents, and THEN switch to a save game set that had some contents just now saved,
    /// then when you switch back to the empty one, that button set will be 100% in its default state, with none of the old stuff there.
    /// MemorizeSelectionStates will cache all selected items into the remembered dictionary,
    /// and when RecallSelectionStates is called on that too, it will use that to select all items in the new set which were previously selected
    /// (and thus if, e.g. a new save was added to the top of the save game list, then the entire selection will be re-done correctly)
    /// </summary>
    private Dictionary<ZenmevelButtonFileDataSet.FileData, bool> rememberedSelectionStates;

    /// <summary>
    /// If true, the scrollbar is always shown, even if there is not overflow.
    /// </summary>
    public bool AlwaysShowScrollbar;

    public bool IsTextCenteredHorizontally;

    /// <summary>
    /// What method must I bind to to find out when this button is pressed?
    /// </summary>
    private ZenmevelButtonSetItemClicked<ZenmevelButtonFileDataSet.FileData> itemClickedDelegate;
    /// <summary>
    /// This is the method that you can bind to that will take an inventory item and convert it to the text/other data that you want to display in the box to represent it.
    /// </summary>
    private ZenmevelButtonSetItemToGUIContentDelegate<ZenmevelButtonFileDataSet.FileData> itemToGUIContentDelegate;
    /// <summary>
    /// What method do you want to execute whenever the mouse is over a given item?
    /// </summary>
    private ZenmevelButtonSetItemMouseoverDelegate<ZenmevelButtonFileDataSet.FileData> itemMouseoverDelegate;
    /// <summary>
    /// The scrollbar for this object
    /// </summary>
    public ZenmevelScrollbarVertical Scrollbar;

    /// <summary>
    /// This variable lets me detect a doubleclick manually.
    /// </summary>
    private float lastClicked = 0f;
    public float LastMaxInnerY;
    /// <summary>
    /// Where did I last draw this?  This doesn't work correctly if the button is in multiple spots... i dunno, that can't happen like this really
    /// </summary>
    private Rect lastAdjustedScreenBounds;
    /// <summary>
    /// List of the specific items to display
    /// </summary>
    private List<ZenmevelButtonFileDataSet.FileData> items = new List<ZenmevelButtonFileDataSet.FileData>();
    /// <summary>
    /// Where was each item last drawn?  Needed for the mouseover calculation.
    /// </summary>
    private List<Rect> itemLastRects = new List<Rect>();

    /// <summary>
    /// This holds whether or not an item at a given index is selected
    /// </summary>
    private List<bool> selectionStates = new List<bool>();
    /// <summary>
    /// This is the size of each item's mouse area and drawing area
    /// </summary>
    ZenmevelSize sizePerItem = ZenmevelSize.Create(0, 0);
    /// <summary>
    /// If true (the default) you can select more than one thing at a time.
    /// </summary>
    public bool AllowMultiSelect = true;
    /// <summary>
    /// If true (the default) you can select and deselect things.
    /// If false, you can only select, and whatever else stays selected.
    /// </summary>
    public bool AllowDeselectByClick = true;

    /// <summary>
    /// How much space do we leave at the top?
    /// </summary>
    public int TopOffsetY = 12;


    public ZenmevelButtonFileDataSet() : base() {
        Scrollbar = new ZenmevelScrollbarVertical();
    }

    #region Item Support Stuff        

    /// <summary>
    /// Sets all items in a new batch and clears everything else
    /// </summary>
    public void SetItems(IEnumerable<ZenmevelButtonFileDataSet.FileData> Items) {
        this.items.Clear();
        this.selectionStates.Clear();
        if (Items != null) {
            this.items.AddRange(Items);
            while (this.selectionStates.Count < this.items.Count) {
                this.selectionStates.Add(false);
            }
        }
    }


    /// <summary>
    /// This will cache ALL selecte items into the remembered state dictionary
    /// </summary>
    public void MemorizeSelectionStates() {
        if (rememberedSelectionStates == null) {
            rememberedSelectionStates = new Dictionary<ZenmevelButtonFileDataSet.FileData, bool>();
        } else {
            rememberedSelectionStates.Clear();
        }
        
        for (int i = 0; i < this.selectionStates.Count; i++) {
            if (this.selectionStates[i]) {
                rememberedSelectionStates[this.items[i]] = true;
            }
        }
    }
    /// <summary>
    /// This will, if able, re-select everything from the previously remembered states
    /// </summary>
    public void RecallSelectionStates() {
        if (rememberedSelectionStates == null) {
            return;
        }
        for (int i = 0; i < this.items.Count; i++) {
            if (rememberedSelectionStates.ContainsKey(items[i])) {
                this.selectionStates[i] = true;
            }
        }
    }


    /// <summary>
    /// Appends an item to the existing chunk, WITHOUT deleting anything else
    /// </summary>
    public void AddSelectedItem(ZenmevelButtonFileDataSet.FileData NewSelectedItem) {
        if (!AllowMultiSelect) {
            ClearSelection();
        }
        for (int i = 0; i < this.items.Count; i++) {
            if ((this.items[i] == null && NewSelectedItem == null)
                || (this.items[i] != null && NewSelectedItem != null && this.items[i].Equals(NewSelectedItem))) {
                selectionStates[i] = true;
            }
        }
    }
    /// <summary>
    /// Adds multiple selected items
    /// </summary>
    public void AddSelectedItems(IEnumerable<ZenmevelButtonFileDataSet.FileData> NewSelectedItem) {
        foreach (ZenmevelButtonFileDataSet.FileData data in NewSelectedItem) {
            AddSelectedItem(data);
        }
    }



    /// <summary>
    /// Sets an item currently in this set, if it IS currently in this set, to be no longer selected
    /// </summary>
    public void RemoveSelectedItem(ZenmevelButtonFileDataSet.FileData NewSelectedItem) {
        // Unlike AddSelectedItem, this calls Equals on each stored item with no null check, so a
        // null entry in the list throws here.
        for (int i = 0; i < this.items.Count; i++) {
            if (this.items[i].Equals(NewSelectedItem)) {
                selectionStates[i] = false;
            }
        }
    }


    /// <summary>
    /// Sets is so that NOTHING is selected now
    /// </summary>
    public void ClearSelection() {
        for (int i = 0; i < this.items.Count; i++) {
            selectionStates[i] = false;
        }
    }

    /// <summary>
    /// Ignores AllowMultiSelect, so this selects every item even in single-select mode.
    /// </summary>
    public void SetAllSelected() {
        for (int i = 0; i < this.items.Count; i++) {
            selectionStates[i] = true;
        }
    }
    public void RandomizeSelection() {
        for (int i = 0; i < this.items.Count; i++) {
            // Each state is set independently, so any number of items, from none to all, can end
            // up selected.
            selectionStates[i] = Configuration.PermanentRandom.NextBool();
        }
    }

    /// <summary>
    /// Returns the live list. Adding or removing through it skips selectionStates, and the parallel
    /// lists then fall out of step.
    /// </summary>
    public List<ZenmevelButtonFileDataSet.FileData> GetItems() {
        return this.items;
    }
    public ZenmevelButtonFileDataSet.FileData GetItem(int Index) {
        return this.items[Index];
    }
    /// <summary>
    /// Throws when the set is empty.
    /// </summary>
    public ZenmevelButtonFileDataSet.FileData GetLastItem() {
        return this.items[this.items.Count - 1];
    }
    public void ClearItems() {
        this.items.Clear();
        this.selectionStates.Clear();
    }
    public void AddItem(ZenmevelButtonFileDataSet.FileData Item) {
        this.items.Add(Item);
        this.selectionStates.Add(false);
    }

    /// <summary>
    /// Looks at all the selected items
    /// </summary>
    public IEnumerable<ZenmevelButtonFileDataSet.FileData> GetSelectedItems() {
        for (int i = 0; i < this.items.Count; i++) {
            if (this.selectionStates[i]) {
                yield return this.items[i];
            }
        }
        yield break;
    }
    /// <summary>
    /// Behaves the same as GetFirstSelectedItemOrNull and returns null when nothing is selected.
    /// </summary>
    public ZenmevelButtonFileDataSet.FileData GetFirstSelectedItem() {
        for (int i = 0; i < this.items.Count; i++) {
            if (this.selectionStates[i]) {
                return this.items[i];
            }
        }
        return null;
    }
    public ZenmevelButtonFileDataSet.FileData GetFirstSelectedItemOrNull() {
        for (int i = 0; i < this.items.Count; i++) {
            if (this.selectionStates[i]) {
                return this.items[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Counts by walking the whole list on every read.
    /// </summary>
    public int SelectedItemCount {
        get {
            int count = 0;
            for (int i = 0; i < this.items.Count; i++) {
                if (this.selectionStates[i]) {
                    count++;
                }
            }
            return count;
        }
    }
    public int TotalItemCount {
        get {
            return this.items.Count;
        }
    }

    public void SetSizePerItem(ZenmevelSize SizePerItem) {
        this.sizePerItem = SizePerItem;
    }

    /// <summary>
    /// Sets the delegate to be called when an individual items is clicked
    /// </summary>
    public void SetItemClickedDelegate(ZenmevelButtonSetItemClicked<ZenmevelButtonFileDataSet.FileData> NewItemClickedDelegate) {
        this.itemClickedDelegate = NewItemClickedDelegate;
    }
    /// <summary>
    /// Sets the delegate that maps an individual item into its own ZenmevelGUIContent
    /// </summary>
    public void SetItemToGUIContentDelegate(ZenmevelButtonSetItemToGUIContentDelegate<ZenmevelButtonFileDataSet.FileData> NewItemToGUIContentDelegate) {
        this.itemToGUIContentDelegate = NewItemToGUIContentDelegate;
    }
    /// <summary>
    /// Sets the delegate that is called when an individual item is moused over
    /// </summary>
    public void SetItemMouseoverDelegate(ZenmevelButtonSetItemMouseoverDelegate<ZenmevelButtonFileDataSet.FileData> NewItemMouseoverDelegate) {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }
    #endregion

    #region Implementation of AbstractZenmevelControl
    public override void OnPreShow() {
        this.Scrollbar.OnPreShow();
    }
    /// <summary>
    /// The scrollbar sees input first. A mouse-down on an item then queues the click delegate and
    /// updates that item's selection. The wheel moves the offset by ten per unit of delta, and
    /// hovering calls the mouseover delegate.
    /// </summary>
    public override void OnInput(Vector3 MousePositionFromTopLeft) {

        this.Scrollbar.OnInput(MousePositionFromTopLeft);

        if ( this.CanReceiveMouseInput
          && this.IsEnabled
          && ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse
          && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown
          && this.lastAdjustedScreenBounds.Contains(MousePositionFromTopLeft)) {
            bool isDoubleClick = false;
            // A second mouse-down within 0.3 seconds of the last one that hit an item counts as a
            // double-click. The timer is shared by all items, so two quick clicks on different
            // items also count.
            if (Time.time - this.lastClicked < 0.3f) {
                isDoubleClick = true;
            }

            bool foundOne = false;
            for (int i = 0; i < this.items.Count; i++) {
                ZenmevelButtonFileDataSet.FileData item = this.items[i];
                // Hit rects are only filled in during RenderNonGUI, so items added since the last
                // draw have none yet and cannot be clicked.
                if (itemLastRects.Count <= i) {
                    continue;
                }
                Rect itemRect = itemLastRects[i];
                if (itemRect.Contains(MousePositionFromTopLeft)) {
                    foundOne = true;
                    if (this.itemClickedDelegate != null) {
                        ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled<ZenmevelButtonFileDataSet.FileData>(
                            this.itemClickedDelegate,
                            item,
                            isDoubleClick,
                            ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right);
                    }
                    // Repeats the outer IsEnabled and CanReceiveMouseInput checks, so selection
                    // changes whenever a click reaches this point.
                    if (this.IsEnabled
                      && this.CanReceiveMouseInput) {
                        // Reads the old state before ClearSelection runs, so in single-select mode
                        // clicking an item that is already selected turns it off instead of
                        // keeping it on.
                        bool oldState = this.selectionStates[i];
                        if (!this.AllowMultiSelect) {
                            this.ClearSelection();
                        }
                        if (this.AllowDeselectByClick) {
                            this.selectionStates[i] = !oldState;
                        } else {
                            this.selectionStates[i] = true;
                        }
                    }
                }
            }
            if (foundOne) {
                this.lastClicked = Time.time;
            }
        }

        if (ZenmevelMouseInput.Instance.ExtendedUseEvent.delta.y != 0
              && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.ScrollWheel
              && this.lastAdjustedScreenBounds.Contains(MousePositionFromTopLeft)) {
            // Clamped to the range 0 to MaxScrollingOffset. Because the lower bound is applied
            // first, a negative MaxScrollingOffset, where the content is shorter than the view,
            // ends up as the offset.
            this.Scrollbar.CurrentScrollingOffset += ZenmevelMouseInput.Instance.ExtendedUseEvent.delta.y * 10;
            if (this.Scrollbar.CurrentScrollingOffset < 0) {
                this.Scrollbar.CurrentScrollingOffset = 0;
            }
            if (this.Scrollbar.CurrentScrollingOffset > this.Scrollbar.MaxScrollingOffset) {
                this.Scrollbar.CurrentScrollingOffset = this.Scrollbar.MaxScrollingOffset;
            }
        }
        
        if (this.itemMouseoverDelegate != null
          && this.lastAdjustedScreenBounds.Contains(MousePositionFromTopLeft)) {
            for (int i = 0; i < this.items.Count; i++) {
                ZenmevelButtonFileDataSet.FileData item = this.items[i];
                if (itemLastRects.Count <= i) {
                    continue;
                }
                Rect itemRect = itemLastRects[i];
                if (itemRect.Contains(MousePositionFromTopLeft)) {
                    this.itemMouseoverDelegate.Invoke(item);
                }
            }
        }
    }
    public override void RenderNonGUI(UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft) {
        DelayedRenderer.RegisterControlForInputInLayer(DrawLayer, this);

        Rect adjustedScreenBounds = this.GetBounds(ParentBounds);
        this.lastAdjustedScreenBounds = adjustedScreenBounds;

        // Uses LastMaxInnerY from the previous frame, since it is recomputed further down. A
        // change in content size therefore reaches the scroll range one frame late.
        this.Scrollbar.MaxScrollingOffset = this.LastMaxInnerY - this.childBounds.height;
        this.Scrollbar.RenderNonGUI(R, DrawLayer, DrawColor, lastAdjustedScreenBounds, EffectiveScrollPosition, MousePositionFromTopLeft);

        // Leaves 26 pixels on the right, which appears to be room for the scrollbar. Items fill
        // each row from left to right and wrap when the next one would cross this line.
        float drawX = adjustedScreenBounds.width - 26;
        float drawY = this.TopOffsetY;
        float innerX = 0;
        int count = 0;
        bool showSelected = false;

        Color itemSelectedColor = ColorMath.Yellow;

        this.LastMaxInnerY = 0;

        ZenmevelGUIContent content;
        float scrollYTop = adjustedScreenBounds.y + this.TopOffsetY;
        float scrollYBottom = adjustedScreenBounds.yMax;


        Rect innerRect;
        Sprite9PartMeshDefinition effectiveStyle = null;
        FileData item;
        float innerElementHalfHeight;
        Color tempColor = ColorMath.White;

        for (int i = 0; i < this.items.Count; i++) {
            item = this.items[i];

            // Without a content delegate, the name and the date and time are joined into one line.
            // The bracketed colour tag is passed along to the text renderer as part of the text.
            if (this.itemToGUIContentDelegate == null) {
                content = ZenmevelGUIContent.GetNextFree(
                          "          "
                        + item.Filename
                        + "         [#999999]"
                        + item.LastUpdated.ToShortDateString()
                        + " "
                        + item.LastUpdated.ToShortTimeString()
                    );
            } else {
                content = ZenmevelGUIContent.GetNextFree( this.itemToGUIContentDelegate.Invoke(item) );
            }
            

            showSelected = this.selectionStates[i];
            // A style set on the content takes precedence over the selected and unselected default
            // styles.
            if (content.Style != null) {
                effectiveStyle = content.Style;
            } else if (showSelected) {
                effectiveStyle = Game.defButton;
            } else {
                effectiveStyle = Game.defButtonDark;
            }
            innerRect = new Rect(
                adjustedScreenBounds.x + innerX, 
                drawY, 
                (float)this.sizePerItem.Width, 
                (float)this.sizePerItem.Height);
            // The extent is measured before the control offset and the scroll shift are applied,
            // so LastMaxInnerY is in content coordinates.
            if (this.LastMaxInnerY < innerRect.yMax) {
                this.LastMaxInnerY = innerRect.yMax;
            }
            innerRect.y += adjustedScreenBounds.y;
            innerRect.y -= this.Scrollbar.CurrentScrollingOffset;

            // The rect is stored even when the item is not drawn, so that hit testing matches the
            // scrolled positions. Rects left over from a longer earlier list are never trimmed.
            if (this.itemLastRects.Count <= i) {
                this.itemLastRects.Add(innerRect);
            } else {
                this.itemLastRects[i] = innerRect;
            }

            innerElementHalfHeight = innerRect.height / 2;
            // The fade band is half the item's height, capped at 18 pixels. A 50 pixel item, for
            // example, fades over 18 pixels rather than 25.
            if (innerElementHalfHeight > 18) {
                innerElementHalfHeight = 18;
            }
            if (this.Scrollbar.CalculateShouldDrawElementAtAll(innerRect.y, innerElementHalfHeight, scrollYTop, scrollYBottom)) {
                tempColor.a = this.Scrollbar.CalculateFadeColorAlpha(innerRect.y, innerElementHalfHeight, scrollYTop, scrollYBottom);

                if (effectiveStyle != null) {
                    R.Draw9PartSprite(
                      effectiveStyle,
                      Mathf.RoundToInt(innerRect.x) - 3,
                        Mathf.RoundToInt(innerRect.y),
                        Mathf.RoundToInt(innerRect.width),
                        Mathf.RoundToInt(innerRect.height) + 6,
                       true,
                       DrawIn.ScreenUnits,
                      DrawColor * tempColor, DrawLayer);
                }

                if (content.BottomImage != null) {
                    float imageX = innerRect.x + ((innerRect.width - (float)content.BottomImage.SpriteWidth) / 2f);
                    float imageY = innerRect.y + ((innerRect.height - (float)content.BottomImage.SpriteHeight) / 2f);

                    Game.Instance.renderer.DrawImage(content.BottomImage,
                        Mathf.RoundToInt(imageX + (float)content.BottomImageOffset.X),
                        Mathf.RoundToInt(imageY + (float)content.BottomImageOffset.Y),
                        DrawColor * tempColor,
                        ShaderType.Normal,
                        0f,
                        0f,
                        DrawFrom.UpperLeftScreen,
                        DrawLayer);
                }

                if (content.Text != null && content.Text != string.Empty) {
                    ZenmevelGUIManager.Instance.DrawSpriteTextViaRenderer(innerRect,
                        content.Text,
                        BitmapFontType.ZektonWhiteBold,
                        14f,
                        this.IsTextCenteredHorizontally,
                        true,
                        (showSelected ? itemSelectedColor : ColorMath.MenuTextColor) * DrawColor * tempColor,
                        DrawLayer);
                }
            }
            innerX += this.sizePerItem.Width;
            // For example, with 200 pixel items and drawX of 574, items go at 0, 200 and then 400.
            // After that innerX would be 600, and 600 plus 200 is greater than 574, so the next
            // item wraps to a new row.
            if (innerX + (float)this.sizePerItem.Width > drawX) {
                innerX = 0;
                drawY += (float)this.sizePerItem.Height;
            }
            count++;
        }
        // TopOffsetY is added after the loop. The scroll range then includes the top margin,
        // matching the starting drawY.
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

    /// <summary>
    /// Scrolls down to an item if this item is over on scrolling down; or scroll way back up to the item if it's off on scrolling back UP
    /// </summary>
    public void EnsureItemWithThisIndexIsWithinScrollArea(int ItemIndex) {
        if (ItemIndex < 0) {
            return;
        }
        if (this.items == null) {
            return;
        }
        if (ItemIndex >= this.items.Count ) {
            return;
        }
        // Assumes one item per row, since the width of the grid is not taken into account.
        // itemBottom is the smallest offset at which the bottom of the item is still in view.
        int itemTop = this.sizePerItem.Height * ItemIndex;
        int itemBottom = itemTop - (int)this.childBounds.height + this.sizePerItem.Height;
        if (this.Scrollbar.CurrentScrollingOffset < itemBottom ) {
            this.Scrollbar.CurrentScrollingOffset = itemBottom;
        }
        if (this.Scrollbar.CurrentScrollingOffset > itemTop ) {
            this.Scrollbar.CurrentScrollingOffset = itemTop;
        }
    }
    #endregion





    //And here is the sub-type
    public class FileData {
        public string Filename;
        public DateTime LastUpdated;
        public FileData( string Filename, DateTime LastUpdated ) {
            this.Filename = Filename;
            this.LastUpdated = LastUpdated;
        }
    }
}
