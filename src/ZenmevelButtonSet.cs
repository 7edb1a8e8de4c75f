using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//this will give you a set of selectable buttons, almost like a toggle selection list, except each button is clickable on its own without requiring the 
// others to get toggled in any way at all.
#if DUPLICATE_DEFINITION
public delegate void ZenmevelButtonSetItemClicked<ItemType>( ItemType ClickedItem );
#endif
public delegate GUIContent ZenmevelButtonSetItemToGUIContentDelegate<ItemType>( ItemType Item );
#if DUPLICATE_DEFINITION
public delegate void ZenmevelButtonSetItemMouseoverDelegate<ItemType>( ItemType Item );
public delegate GUIStyle ZenmevelGetGUIStyleForItemDelegate<ItemType>( ItemType Item );
#endif
public class ZenmevelButtonSet<ItemType> : AbstractZenmevelControl
{
    private Rect scrollViewRect;
    private Vector2 scrollPosition;
    private List<ItemType> items = new List<ItemType>();
    public bool CenterTextHorizontally = true;
    public int ItemBorderOffset = 1;
    public bool ItemBorderIncludeCorners = false;
    /// <summary>
    /// Stays -1 until SetHeightPerItem is called; Render multiplies it by the item count and uses
    /// it as each row height, so it must be set first.
    /// </summary>
    private int heightPerItem = -1;
    public bool AlwaysShowScrollbar = true;
    private ZenmevelButtonSetItemClicked<ItemType> itemClickedDelegate = null;
    private ZenmevelButtonSetItemToGUIContentDelegate<ItemType> itemToGUIContentDelegate = null;
    private ZenmevelButtonSetItemMouseoverDelegate<ItemType> itemMouseoverDelegate = null;
    private ZenmevelGetGUIStyleForItemDelegate<ItemType> getGUIStyleForItemDelegate = null;
    private List<ItemType> clickedItems = new List<ItemType>();

    public void SetItems( IEnumerable<ItemType> Items )
    {
        this.items.Clear();
        if ( Items != null )
            this.items.AddRange( Items );
    }
    public List<ItemType> GetItems()
    {
        return this.items;
    }
    public void AddItem( ItemType NewItem )
    {
        this.items.Add(NewItem);
    }

    public void ClearItems()
    {
        this.items.Clear();
    }
    public void RemoveItem( ItemType ItemToRemove )
    {
        // Removes only the first equal entry; duplicates stay.
        if ( this.items.Contains(ItemToRemove) )
            this.items.Remove(ItemToRemove);
    }



    public void SetHeightPerItem( int HeightPerItem )
    {
        this.heightPerItem = HeightPerItem;
    }

    public void SetItemClickedDelegate( ZenmevelButtonSetItemClicked<ItemType> NewItemClickedDelegate )
    {
        this.itemClickedDelegate = NewItemClickedDelegate;
    }

    public void SetItemToGUIContentDelegate(ZenmevelButtonSetItemToGUIContentDelegate<ItemType> NewItemToGUIContentDelegate)
    {
        this.itemToGUIContentDelegate = NewItemToGUIContentDelegate;
    }
    public void SetItemMouseoverDelegate(ZenmevelButtonSetItemMouseoverDelegate<ItemType> NewItemMouseoverDelegate)
    {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }

    public void SetGetGUIStyleForItemDelegate(ZenmevelGetGUIStyleForItemDelegate<ItemType> NewGetGUIStyleForItemDelegate)
    {
        this.getGUIStyleForItemDelegate = NewGetGUIStyleForItemDelegate;
    }

    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
        Rect bounds1 = this.GetBounds(ParentBounds);
        Rect absoluteBounds = this.GetBounds(ParentBounds);
        this.scrollViewRect.width = (this.childBounds.width - 20f);
        // Content height is rows times row height, e.g. 12 items at 24 pixels gives 288; if that
        // is less than the view, it is raised to the view height so nothing scrolls.
        this.scrollViewRect.height = (float) (this.heightPerItem * this.items.Count);
        if ( this.scrollViewRect.height < bounds1.height )
            this.scrollViewRect.height = bounds1.height;
        this.scrollPosition = GUI.BeginScrollView(bounds1, this.scrollPosition, this.scrollViewRect,
            false, this.AlwaysShowScrollbar);
        float width = bounds1.width - 20f;//-20 for the scrollbar
        float yMin = 0.0f;
        // Clicks are only collected during drawing and fired after EndScrollView.
        this.clickedItems.Clear();
        foreach ( ItemType item in this.items )
        {
            ItemType itemType = item;
            GUIContent guiContent = null;
            Texture itemImage = null;
            if ( itemToGUIContentDelegate == null )
                guiContent = ZenmevelGUIManager.Instance.GetNextFreeGUIContent(itemType.ToString());
            else
            {
                // The delegate must not return null, since its image and text are read below.
                guiContent = this.itemToGUIContentDelegate(itemType);
                if (guiContent.image != null)
                {
                    itemImage = guiContent.image;
                    // The image is taken out of the content and drawn separately at native size, 4
                    // pixels in from the row's corner.
                    guiContent.image = null;
                }
            }
            GUIStyle guiStyle;
            if ( getGUIStyleForItemDelegate == null )
                guiStyle = null;
            else
                guiStyle = this.getGUIStyleForItemDelegate(itemType);
            // Row rects are in scroll-view content space: row i starts at y = i * heightPerItem.
            Rect position = new Rect(0.0f, yMin, width, (float) this.heightPerItem);
            if (guiStyle == null)
            {
                if ( GUI.Button(position, "") )
                    this.clickedItems.Add( itemType );
            }
            else
            {
                if ( GUI.Button(position, "", guiStyle) )
                    this.clickedItems.Add(itemType);
            }


            if ( itemImage != null )
                GUI.DrawTexture(new Rect(position.xMin + 4, position.yMin + 4, itemImage.width, itemImage.height), itemImage, ScaleMode.ScaleAndCrop, true);

            if ( guiContent.text != null && guiContent.text != "" )
            {
                float xMin = position.xMin + 5f;
                float num1 = position.yMin;
                //+2 and -2 are both fudge factors to make it line up properly; no idea why it's off, did a lot of research but found no answer; possibly related to how the height of the actual text doesn't scale with the font size?
                ZenmevelGUIManager.Instance.DrawTextViaRenderer(new Rect(xMin, num1 - 2f, position.width, position.height), guiContent.text, FontType.LightNormal, this.CenterTextHorizontally, true, this.ItemBorderIncludeCorners, ColorMath.AlmostWhite, ColorMath.AlmostBlack, this.ItemBorderOffset);
            }
            yMin += position.height;

            // Released whether it came from the pool or from the delegate.
            if (guiContent != null)
                ZenmevelGUIManager.Instance.ReleaseGUIContent(guiContent);

            // Moved to screen space for the mouse test only, after yMin has advanced: a row at 48,
            // control at 100 and scroll at 30 gives 118.
            position.x += absoluteBounds.x;
            position.y += absoluteBounds.y - scrollPosition.y;

            if ( itemMouseoverDelegate != null && position.Contains( MousePositionFromTopLeft ) )
                itemMouseoverDelegate( itemType );
        }
        GUI.EndScrollView();

        foreach ( ItemType item in this.clickedItems )
        {
            ItemType itemType = item;
            if ( itemClickedDelegate != null )
                itemClickedDelegate(itemType, false, false); //do this afterwards in case it destroys the control it's on, since that's a natural thing to do
        }
    }
}
