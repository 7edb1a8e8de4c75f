using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// Vertical list of checkboxes, one per item, allowing any number to be selected at once.
/// selectionStates is parallel to items, index for index.
/// </summary>
public class ZenmevelMutiSelectToggleSet<ItemType> : AbstractZenmevelControl {
    private List<ItemType> items = new List<ItemType>();
    private List<Boolean> selectionStates = new List<Boolean>();

    private Int32 heightPerItem = -1;

    private ZenmevelMultiSelectionChangedDelegate<ItemType> selectionChangedDelegate = null;
    private ZenmevelItemToGUIContentDelegate<ItemType> itemToGUIContentDelegate = null;
    private ZenmevelItemMouseoverDelegate<ItemType> itemMouseoverDelegate = null;

    public ZenmevelMutiSelectToggleSet(){

    }

    /// <summary>
    /// The items to use for selection options.  This must be set each time the window closes, so they need to be redisplayed.
    /// </summary>
    /// <param name="Items"></param>
    public void SetItems(IEnumerable<ItemType> Items) {
        // Replacing the items clears every selection, so selections must be reapplied after
        // SetItems.
        items.Clear();
        selectionStates.Clear();
        foreach (ItemType item in Items) {
            items.Add(item);
            selectionStates.Add(false);
        }
    }

    /// <summary>
    /// Compares with Equals, so every item equal to the argument gets selected. An item that isn't
    /// in the list is ignored. A null items[i] would throw here.
    /// </summary>
    public void AddSelectedItem(ItemType NewSelectedItem)
    {
        for( Int32 i = 0; i < items.Count; i++)
            if( items[i].Equals(NewSelectedItem) )
                selectionStates[i] = true;
    }

    public void AddSelectedItems(IEnumerable<ItemType> NewSelectedItem)
    {
        foreach (ItemType item in NewSelectedItem)
            AddSelectedItem( item );
    }

    public void RemoveSelectedItem(ItemType NewSelectedItem)
    {
        for (Int32 i = 0; i < items.Count; i++)
            if (items[i].Equals(NewSelectedItem))
                selectionStates[i] = false;
    }

    public void ClearSelection()
    {
        for (Int32 i = 0; i < items.Count; i++)
            selectionStates[i] = false;
    }

    public void RandomizeSelection()
    {
        for (Int32 i = 0; i < items.Count; i++)
            selectionStates[i] = Configuration.PermanentRandom.NextBool();
    }

    /// <summary>
    /// An enumerator of the items which are currently selected
    /// </summary>
    /// <returns></returns>
    public IEnumerable<ItemType> GetSelectedItems() {
        // Lazy enumeration that reads the live state, so changes made before iteration finishes
        // show up in the results.
        for (Int32 i = 0; i < items.Count; i++)
            if (selectionStates[i])
                yield return items[i];
    }

    /// <summary>
    /// The number of selected items
    /// </summary>
    /// <returns></returns>
    public Int32 SelectedItemCount {
        get
        {
            Int32 count = 0;
            for (Int32 i = 0; i < items.Count; i++)
                if (selectionStates[i])
                    count++;
            return count;
        }
    }

    /// <summary>
    /// Pass how many pixels to show per item (note: all items are shown!)
    /// </summary>
    /// <param name="HeightPerItem"></param>
    public void SetHeightPerItem(Int32 HeightPerItem) {
        this.heightPerItem = HeightPerItem;
    }

    /// <summary>
    /// Optionally, define a delegate for any time the selection changes
    /// </summary>
    /// <param name="NewSelectionChangedDelegate"></param>
    public void SetSelectionChangedDelegate(ZenmevelMultiSelectionChangedDelegate<ItemType> NewSelectionChangedDelegate) {
        this.selectionChangedDelegate = NewSelectionChangedDelegate;
    }

    /// <summary>
    /// Optionally, define a delegate that will be used to convert each item into the string for display
    /// </summary>
    /// <param name="NewItemToGUIContentDelegate"></param>
    public void SetItemToGUIContentDelegate(ZenmevelItemToGUIContentDelegate<ItemType> NewItemToGUIContentDelegate) {
        this.itemToGUIContentDelegate = NewItemToGUIContentDelegate;
    }

    /// <summary>
    /// Optionally, define a delegate that will show mouseover text for each item
    /// </summary>
    /// <param name="NewItemMouseoverDelegate"></param>
    public void SetItemMouseoverDelegate(ZenmevelItemMouseoverDelegate<ItemType> NewItemMouseoverDelegate) {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }

    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft) {
		Rect renderBounds = GetBounds(ParentBounds);

        Rect boundRelativeToParent = GetBounds(ParentBounds);
        Single baseX = renderBounds.x;
        Single origX = baseX;
        Single currentY = renderBounds.y;

        Single currentX = origX;

        Boolean updateOccurred = false;
        for (Int32 i = 0; i < items.Count; i++)
        {
            ItemType item = items[i];
            GUIContent displayItem = null;
            if (itemToGUIContentDelegate == null)
                displayItem = ZenmevelGUIManager.Instance.GetNextFreeGUIContent(item.ToString());
            else
                displayItem = this.itemToGUIContentDelegate(item);

            // Every item is laid out in full, with no clipping or scrolling. heightPerItem starts
            // at -1, so SetHeightPerItem must be called before rendering for rows to have a usable
            // height.
            Rect itemBox = new Rect(currentX, currentY, renderBounds.width, this.heightPerItem  );

            Boolean current = this.selectionStates[i];
            this.selectionStates[i] = GUI.Toggle(itemBox, current, displayItem);
            updateOccurred = updateOccurred || (this.selectionStates[i] != current);


            currentY += itemBox.height;

            // The content is released after use. A content supplied by the delegate is released
            // the same way.
            if( displayItem != null )
                ZenmevelGUIManager.Instance.ReleaseGUIContent(displayItem);

            // The box is shifted into absolute coordinates only for the hit test, because the
            // mouse position is measured from the top-left of the screen.
            itemBox.x += boundRelativeToParent.x;
            itemBox.y += boundRelativeToParent.y;
            if (itemMouseoverDelegate != null
                &&
                itemBox.Contains(MousePositionFromTopLeft))
                itemMouseoverDelegate(item);
        }

        // The change callback fires at most once per render, even if several toggles changed.
        if ( updateOccurred
         &&  selectionChangedDelegate != null)
            selectionChangedDelegate(GetSelectedItems());
    }
}
